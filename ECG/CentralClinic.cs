/*
 * Edits the settings for sending ECGs: the central clinic name, the list of mail recipients, which
 * patient fields are sent, a list of pathology kinds, and a three-level list of regions, FAPs and
 * assistants. That list lives in one DataSet. Table 0 holds the region names, each region R has a
 * table "tablefap_R" of FAP names, and each FAP F of R has a table "tableassist_R_F" with the
 * columns "Передал" and "Способ". The grids move between tables by building these names from the
 * selected cell, and renames and deletes in the grids rename or remove the matching tables. Load
 * fills the controls and the DataSet from saved files or defaults, and OK writes everything back.
 * Under Mono, extra grid handlers keep each grid's current list in its Tag.
 */
#undef DEBUG

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Data;
using DiagnostMessage;

namespace ECG
{
    /// <summary>
    /// Описывает окно настройки параметров отправки ЭКГ в ЦЛ
    /// </summary>
    public class CentralClinic : Form
    {
        #region Поля
        List<DataRegionSend> listPointsSend = new List<DataRegionSend>(); /*<см. класс DataRegionSend в файле PointsSend.cs>*/
        /// <summary>
        /// Name of the older assistant list file; it is read in Load only when the saved DataSet
        /// file is absent.
        /// </summary>
        string sNameFileAssist; /* имя файла с данными о районе ФАП и AIST (см. структуру structMedicAssist)*/
        /// <summary>
        /// Replaced by the object read from the older assistant file; each entry of its listR
        /// becomes a FAP row in the first region.
        /// </summary>
        massPointsSendECG PointsSend; //информация о пункте, который производит отправку ЭКГ
        Dictionary<string, Dictionary<string, Dictionary<string, string>>> listRegion = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
        bool flInitGridOver = false; /*  - для того, чтобы при инициалтзации грида успеть сделать все необходимые действия без 
                                        учета действия "SelectionChanged" */
        int flEditNameRegion = 0; //<0-нет редактирования,1-добавлен новый регион для отправки,2-изменение имени региона>
        /// <summary>
        /// Pre-edit text of the region or FAP cell being renamed, shared by both grids' edit
        /// handlers; read by the CellEndEdit handlers when their flag is 2.
        /// </summary>
        string sOldNameTable;
        int flEditNameFap = 0; //<0-нет редактирования,1-добавлен новый ФАП,2-изменение имени ФАП>
        /// <summary>
        /// Current mode of the pathology tab; every call of SetPatTabState in this class assigns it
        /// in the argument, so the field and the enabled buttons agree.
        /// </summary>
        PathologiesTabState _ptsState;
        /// <summary>
        /// Pathology picked in lbPatList, or null; Edit, Save changes and Delete act on this
        /// object.
        /// </summary>
        Pathology _selectedPat;
        /// <summary>
        /// Replaced as a whole in LoadPathologies and by the defaults button, so nothing else
        /// should keep a reference to the old list.
        /// </summary>
        ListOfPathology _pathologies = new ListOfPathology();
        #endregion

        #region Элементы формы
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TextBox textBoxNameClinicForMail;
        private System.Windows.Forms.TextBox textBoxAdressClinicForMail;
        private System.Windows.Forms.ListBox listBoxClinicForMail;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TextBox textBoxClinic;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox listBoxFAP;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.ListBox listBox2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.CheckBox checkBoxNameFAP;
        private System.Windows.Forms.CheckBox checkBoxNameAssistant;
        private System.Windows.Forms.CheckBox checkBoxHeight;
        private System.Windows.Forms.CheckBox checkBoxWeight;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnDeleteadressMail;
        private System.Windows.Forms.Button btnAddadresMail;
        private System.Windows.Forms.Button buttonRestAll;
        private System.Windows.Forms.Button buttonSetAll;
        private System.Windows.Forms.TabPage tpPathologies;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox txtPatName;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ListBox lbPatList;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.GroupBox gbPatAddNew;
        private System.Windows.Forms.NumericUpDown nudPatCode;
        private System.Windows.Forms.RichTextBox rtbPatDescription;
        private System.Windows.Forms.Label lbPatDescription;
        private System.Windows.Forms.Label lbPatName;
        private System.Windows.Forms.Label lbPatCode;
        private System.Windows.Forms.GroupBox gbPatList;
        public System.Windows.Forms.Button btPatAddSave;
        public System.Windows.Forms.Button btPatEdit;
        public System.Windows.Forms.Button btPatDelete;
        public System.Windows.Forms.Button btSetDefaultPats;
        private System.Windows.Forms.CheckBox checkBoxArterPress;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelDataRegionSendECG;
        private System.Windows.Forms.Button buttonAddRegion;
        /// <summary>
        /// Holds every region, FAP and assistant table; loading from a file or an import replaces
        /// the instance, after which all three grids are bound again to the new one.
        /// </summary>
        private System.Data.DataSet dataSet1;
        /// <summary>
        /// The region table, Tables[0], with its single column "Район"; reassigned whenever
        /// dataSet1 is replaced so it keeps pointing at table 0.
        /// </summary>
        private System.Data.DataTable dataTable1;
        private System.Data.DataColumn dataColumnRegion;
        private System.Windows.Forms.DataGridView dataGridViewRegion;
        private System.Windows.Forms.DataGridView dataGridViewFAP;
        private System.Windows.Forms.DataGridView dataGridViewAssist;
        private System.Windows.Forms.Button buttonImportDataRegion;
        private System.Windows.Forms.Button buttonExportDataRegion;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        #endregion

        #region Методы


        /// <summary>
        /// Конструктор класса
        /// </summary>
        public CentralClinic()
		{
            // Must run first: it creates dataSet1 with its region table, which the Load fallbacks
            // add rows to.
            InitializeComponent();
            // Empty default, kept when no older assistant file exists.
            PointsSend = new massPointsSendECG();
            sNameFileAssist = "AssistSend.lst";
            // Type.GetType("Mono.Runtime") returns non-null only when running on Mono, so the
            // handlers below are hooked up only there.
            if (Type.GetType("Mono.Runtime") != null)
                foreach (DataGridView grid in new DataGridView[] { dataGridViewRegion, dataGridViewFAP, dataGridViewAssist })
                {
                    // Both binding changes go to the same handler, so the Tag always follows the
                    // grid's current list; the other two handlers read that Tag.
                    grid.DataSourceChanged += DetachPreviousList;
                    grid.DataMemberChanged += DetachPreviousList;
                    grid.UserAddedRow += DropBlankAddedRow;
                    grid.CellEndEdit += CommitNewRow;
                }
        }

        /// <summary>
        /// Mono's DataGridView takes a new DataMember before it unbinds, so it goes on listening to the
        /// list it showed before (first the whole dataSet1): a table added to dataSet1 then resets the
        /// grid while Enter is still moving its current cell, and the process ends. Under Mono the grid
        /// is taken off that list here; its own list is kept in Tag.
        /// </summary>
        private void DetachPreviousList(object sender, EventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            CurrencyManager previous = grid.Tag as CurrencyManager;
            // Same BindingContext key as the grid's own binding, so this is the manager the grid
            // now listens to; null once DataSource is cleared, as the import does.
            CurrencyManager current = grid.DataSource == null ? null : (CurrencyManager)grid.BindingContext[grid.DataSource, grid.DataMember];
            if (previous != null && previous != current)
            {
                // A delegate to the same target and method compares equal, so removing a freshly
                // created one unsubscribes the grid's own handler of that name; CreateDelegate
                // throws if the grid has no such method.
                previous.ListChanged -= (System.ComponentModel.ListChangedEventHandler)Delegate.CreateDelegate(typeof(System.ComponentModel.ListChangedEventHandler), grid, "OnListChanged");
                previous.PositionChanged -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), grid, "OnListPositionChanged");
            }
            // Remembered so that the next binding change can detach from this list.
            grid.Tag = current;
        }

        /// <summary>
        /// Entering the new row, Mono's grid adds a data row twice and the first one stays blank
        /// (committed by the second); under Mono that blank row is dropped.
        /// </summary>
        private void DropBlankAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            CurrencyManager list = ((DataGridView)sender).Tag as CurrencyManager;
            // The last item is the row committed by the second add, so the candidate is the one
            // before it; with fewer than two items nothing is checked.
            DataRowView blank = list != null && list.Count > 1 ? list.List[list.Count - 2] as DataRowView : null;
            // Deleted only while still in the Added state with every field DBNull; e.g. with three
            // items, item 1 is removed only if nothing was typed into it.
            if (blank != null && blank.Row.RowState == DataRowState.Added && Array.TrueForAll(blank.Row.ItemArray, v => v == DBNull.Value))
                blank.Delete();
        }

        /// <summary>Mono's grid leaves a row typed into its new row uncommitted after Enter: under Mono it is committed here.</summary>
        private void CommitNewRow(object sender, DataGridViewCellEventArgs e)
        {
            CurrencyManager list = ((DataGridView)sender).Tag as CurrencyManager;
            // Commits the pending edit at the manager's current position, so a newly typed row
            // becomes a real DataRow.
            if (list != null) list.EndCurrentEdit();
        }

        /// <summary>
        /// Событие при загрузке формы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CentralClinic_Load(object sender, EventArgs e)
        {
            #region Загрузка списка видов патологий
            // The list must be loaded before FillListOfPathologies shows it.
            LoadPathologies();

            FillListOfPathologies();
            #endregion

            // Copies stored settings into the controls; btnOK_Click copies them back in the same
            // order.
            textBoxClinic.Text = SettingApp.set.CentralClinic;
            checkBoxNameFAP.Checked = SettingApp.set.flNameFAP;
            checkBoxNameAssistant.Checked = SettingApp.set.flNameAssist;
            checkBoxWeight.Checked = SettingApp.set.flWeight;
            checkBoxHeight.Checked = SettingApp.set.flHeight;
            checkBoxArterPress.Checked = SettingApp.set.flArterialPress;
            Stream fs = null;
            // Three sources in order of preference: the saved DataSet file, then the older
            // assistant file, then built-in defaults.
            if (File.Exists(Path.Combine(SettingApp.WorkDirectory, SettingApp.sNameFilePointsSendEKG)))
            {
                //Восстанавливаем данные для отправки по файлам
                try
                {
                        fs = File.OpenRead(Path.Combine(SettingApp.WorkDirectory, SettingApp.sNameFilePointsSendEKG));
                        BinaryFormatter binFormat = new BinaryFormatter();
                        // The binder limits the types that can be read; any other type raises a
                        // SerializationException, which is caught below.
                        binFormat.Binder = new DataSetBinder();
                        // Replaces the designer's DataSet, so dataTable1 is reassigned below.
                        dataSet1 = (DataSet)binFormat.Deserialize(fs);
                        dataGridViewRegion.DataSource = dataSet1;
                        dataGridViewRegion.DataMember = dataSet1.Tables[0].TableName;

                        dataTable1 = dataSet1.Tables[0];


                        // The FAP table of the first region, e.g. region "Север" gives
                        // "tablefap_Север"; a missing table or an empty table throws and goes to
                        // the catch.
                        string sNameTableFap = "tablefap_" + dataTable1.Rows[0].ItemArray[0].ToString();
                        dataGridViewFAP.DataSource = dataSet1;
                        dataGridViewFAP.DataMember = dataSet1.Tables[sNameTableFap].TableName;

                        // The first FAP of that region picks the assistant table, e.g.
                        // "tableassist_Север_ФАП1".
                        string sNameTableAssist = "tableassist_" + dataTable1.Rows[0].ItemArray[0].ToString() + "_" + dataSet1.Tables[sNameTableFap].Rows[0].ItemArray[0].ToString();
                        dataGridViewAssist.DataSource = dataSet1;
                        dataGridViewAssist.DataMember = dataSet1.Tables[sNameTableAssist].TableName;
                    }
                    catch (Exception ex)
                    {
                        // A failure is shown and logged; grids bound before the failure keep their
                        // bindings.
                        MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
                        DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                    }
                    finally
                    {
                        // Closes the stream on success and on error alike.
                        if (fs != null) fs.Close();
                    }
        }
        else
            {
                if (File.Exists(Path.Combine(SettingApp.WorkDirectory, sNameFileAssist)))
                {
                    //Извлекаем данные по ассистентам и районам ЭКГ
                    try
                    {
                        //Открываем файл
                        fs = File.OpenRead(SettingApp.WorkDirectory + sNameFileAssist);
                        BinaryFormatter binFormat = new BinaryFormatter();
                        // Only PointsSend comes from this file; the region and FAP tables are
                        // built below from its entries.
                        PointsSend = (massPointsSendECG)binFormat.Deserialize(fs);

                        DataRow dataRow1 = dataTable1.NewRow();
                        // The table has only the "Район" column, so index 0 and "Район" are the
                        // same cell and the string written next is what stays.
                        dataRow1[0] = 1;
                        dataRow1["Район"] = "Район1";
                        
                        dataTable1.Rows.Add(dataRow1);
                        // AcceptChanges leaves the row Unchanged, so it is saved as ordinary data.
                        dataTable1.AcceptChanges();

                        dataGridViewRegion.DataSource = dataSet1;
                        dataGridViewRegion.DataMember = dataSet1.Tables[0].TableName;

                        string sNameTableFap = "tablefap_Район1";
                        // The FAP table is created and bound before it gets rows; the Mono block
                        // at the end of Load deals with this order.
                        AddNewTableFap(sNameTableFap);

                        dataGridViewFAP.DataSource = dataSet1;
                        dataGridViewFAP.DataMember = sNameTableFap;
                        // With no entries, the same single FAP and assistant as the no-file
                        // default are created.
                        if (PointsSend.listR.Count == 0)
                        {
                            AddRowInTableFap(sNameTableFap, "ФАП1");

                            string sNameTableAssist = "tableassist_Район1_ФАП1";

                            AddNewTableAssist(sNameTableAssist);
                            AddRowInTableAssist(sNameTableAssist, "ассистент", "неопред.");
                            dataGridViewAssist.DataSource = dataSet1;
                            dataGridViewAssist.DataMember = sNameTableAssist;
                        }
                        else
                        {
                            int iCounter = 1;
                            // Each entry becomes a FAP row of "Район1", and each of its assistant
                            // strings becomes a row in "tableassist_Район1_<FAP>" with method
                            // "неопред.".
                            foreach (structMedicAssist Medic in PointsSend.listR)
                            {
                                AddRowInTableFap(sNameTableFap, Medic.sNamePointSendECG);
                                int iCounter2 = 1;
                                foreach (string sAssist in Medic.sAssistant)
                                {
                                    string sNameTableAssist = "tableassist_Район1_" + Medic.sNamePointSendECG;

                                    // AddNewTableAssist does nothing when the table already
                                    // exists, so all assistants of one FAP land in one table.
                                    AddNewTableAssist(sNameTableAssist);
                                    AddRowInTableAssist(sNameTableAssist, sAssist, "неопред.");
                                    iCounter2 += 1;
                                }
                                iCounter += 1;
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
                        DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                    }
                    finally
                    {
                        if (fs != null) fs.Close();
                    }
                }
                else
                {
                    // No saved data at all: one region "Район1", one FAP "ФАП1" and one assistant
                    // row are built and bound.
                    DataRow dataRow1 = dataTable1.NewRow();
                    dataRow1[0] = 1;
                    dataRow1["Район"] = "Район1";
                    
                    dataTable1.Rows.Add(dataRow1);
                    dataTable1.AcceptChanges();

                    dataGridViewRegion.DataSource = dataSet1;
                    dataGridViewRegion.DataMember = dataSet1.Tables[0].TableName;

                    string sNameTableFap = "tablefap_Район1";
                    AddNewTableFap(sNameTableFap);

                    dataGridViewFAP.DataSource = dataSet1;
                    dataGridViewFAP.DataMember = sNameTableFap;

                    AddRowInTableFap(sNameTableFap, "ФАП1");
 
                    string sNameTableAssist = "tableassist_Район1_ФАП1";

                    AddNewTableAssist(sNameTableAssist);
                    AddRowInTableAssist(sNameTableAssist, "ассистент", "неопред.");
                    dataGridViewAssist.DataSource = dataSet1;
                    dataGridViewAssist.DataMember = sNameTableAssist;
                }
            }

            // Mail recipients are shown as stored; btnOK_Click rebuilds the stored list from this
            // list box.
            if (SettingApp.set.ListAddressMail.Count > 0)
                foreach (string sAddress in SettingApp.set.ListAddressMail)
                    listBoxClinicForMail.Items.Add(sAddress);


            // Mono's CurrencyManager moves to the first row added to an empty list before the grid has
            // it, and the grid starts a new row of its own (the FAP table above is bound before its
            // first row is added): under Mono that row is dropped and each grid is bound again.
            if (Type.GetType("Mono.Runtime") != null)
                foreach (DataGridView grid in new DataGridView[] { dataGridViewRegion, dataGridViewFAP, dataGridViewAssist })
                {
                    CurrencyManager list = grid.Tag as CurrencyManager;
                    // A grid with no Tag was never bound under Mono and is left alone.
                    if (list == null) continue;
                    string member = grid.DataMember;
                    // Drops the row the grid started on its own before rebinding.
                    list.CancelCurrentEdit();
                    // Clearing and then restoring DataMember forces the grid to bind to the same
                    // table again.
                    grid.DataMember = "";
                    grid.DataMember = member;
                }

            // Set last, so the selection events raised while binding above are ignored by the
            // handlers below.
            flInitGridOver = true;
        }


    private void dataGridViewRegion_SelectionChanged(object sender, EventArgs e)
    {
        // Runs only after Load, with a selected row whose first cell has a value.
        if ((flInitGridOver)&&(dataGridViewRegion.SelectedRows.Count > 0)&&(dataGridViewRegion.SelectedRows[0].Cells[0].Value != null))
        {
            // EditedFormattedValue reads the text being typed, so during an edit the lookup uses
            // the new text; when no table has that name the FAP grid keeps its table.
            if (dataSet1.Tables.Contains("tablefap_"+dataGridViewRegion.SelectedRows[0].Cells[0].EditedFormattedValue))
            {
                // e.g. selecting "Район1" shows "tablefap_Район1"; the assistant grid is switched
                // only by the FAP grid's selection handler.
                dataGridViewFAP.DataMember = "tablefap_" + dataGridViewRegion.SelectedRows[0].Cells[0].EditedFormattedValue;
            }
        }
    }

    private void dataGridViewRegion_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
    {
        // Runs before the row is removed and reads the region name from the current row.
        if (dataSet1.Tables.Contains("tablefap_" + (string)dataGridViewRegion.Rows[dataGridViewRegion.CurrentRow.Index].Cells[0].Value))
        {
            foreach ( DataRow dataRow in dataSet1.Tables["tablefap_" + (string)dataGridViewRegion.Rows[dataGridViewRegion.CurrentRow.Index].Cells[0].Value].Rows)
            {
                string sNameTableAssist;
                // Assistant table names are built from the FAP rows, so they are removed while the
                // FAP table still exists; the FAP table goes last.
                sNameTableAssist = "tableassist_" + (string)dataGridViewRegion.Rows[dataGridViewRegion.CurrentRow.Index].Cells[0].Value + "_" + (string)dataRow[0];

                if (dataSet1.Tables.Contains(sNameTableAssist)) dataSet1.Tables.Remove(sNameTableAssist);
            }

            dataSet1.Tables.Remove("tablefap_" + (string)dataGridViewRegion.Rows[dataGridViewRegion.CurrentRow.Index].Cells[0].Value);
        }
    }

        private void dataGridViewRegion_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // An empty value means the user is filling in the new row; any other value means a
            // rename.
            string oldValue = (string)( dataGridViewRegion.Rows[e.RowIndex].Cells[e.ColumnIndex].EditedFormattedValue);
            // Before Load finishes the flag stays 0, so CellEndEdit does nothing.
            flEditNameRegion = 0;
            if (flInitGridOver==true)
            {
                flEditNameRegion = 1; //добавление новой таблицы(региона)
                if(oldValue!="")
                {
                    flEditNameRegion = 2; // изменение имени таблицы
                    // Kept so CellEndEdit can find the tables named after the old region.
                    sOldNameTable = oldValue;
                }
            }
        }

        private void dataGridViewRegion_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            string sNameTableFap;
            // The text just entered, used to name new tables or to rename old ones.
            string newValue = (string)(dataGridViewRegion.Rows[e.RowIndex].Cells[e.ColumnIndex].EditedFormattedValue);

            switch (flEditNameRegion)
            {
                case 0:
                    {
                        return;
                    }
                case 1:
                    {
                        sNameTableFap = "tablefap_" + newValue;
                        // A region name that already has a FAP table gets no new tables.
                        if (dataSet1.Tables.Contains(sNameTableFap)) break;
                        // A new region gets "tablefap_<name>" with "ФАП1" and
                        // "tableassist_<name>_ФАП1" with one default assistant, e.g. "Юг" gives
                        // "tablefap_Юг" and "tableassist_Юг_ФАП1".
                        AddNewTableFap(sNameTableFap);

                        AddRowInTableFap(sNameTableFap, "ФАП1");

                        if (dataSet1.Tables.Contains(sNameTableFap)) dataGridViewFAP.DataMember = sNameTableFap;

                        string sNameTableAssist = "tableassist_" + (string)(dataGridViewRegion.Rows[e.RowIndex].Cells[e.ColumnIndex].EditedFormattedValue) + "_ФАП1";
                        AddNewTableAssist(sNameTableAssist);
                        AddRowInTableAssist(sNameTableAssist, "ассистент", "неопред.");
                        dataGridViewAssist.DataMember = sNameTableAssist;

                        break;
                    }
                case 2:
                    {
                        // Rename: e.g. "Район1" to "Север" turns "tableassist_Район1_ФАП1" into
                        // "tableassist_Север_ФАП1", then "tablefap_Район1" into "tablefap_Север".
                        sNameTableFap = "tablefap_" + sOldNameTable;

                        if (dataSet1.Tables.Contains(sNameTableFap))
                        {
                            string sNameTableAssist;

                            // The assistant tables are renamed first, while their names can still
                            // be built from the old FAP table's rows.
                            foreach (DataRow dataRow in dataSet1.Tables[sNameTableFap].Rows)
                            {
                                sNameTableAssist = "tableassist_" + sOldNameTable + "_" + (string)dataRow[0];
                                if (dataSet1.Tables.Contains(sNameTableAssist)) dataSet1.Tables[sNameTableAssist].TableName = "tableassist_" + newValue + "_" + (string)dataRow[0];
                            }

                            dataSet1.Tables[sNameTableFap].TableName = "tablefap_" + newValue;
                        }
                        // flEditNameRegion is left as it is; the next CellBeginEdit sets it again.
                        break;
                    }
                default:
                    {
                        return;
                    }
            }

        }

        private void buttonExportDataRegion_Click(object sender, EventArgs e)
        {
            saveFileDialog1.Filter = "DAT file(*.dat)|*.dat|All fles(*.*)|*.*";
            // Offers the same file name that OK writes into the work directory.
            saveFileDialog1.FileName = SettingApp.sNameFilePointsSendEKG;
            if(saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // SaveDataRegions logs a failure and returns false; nothing is shown to the user
                // here.
                SaveDataRegions(saveFileDialog1.FileName);
            }

        }

        private void buttonImportDataRegion_Click(object sender, EventArgs e)
        {
            Stream fs = null;
            openFileDialog1.Filter = "DAT file(*.dat)|*.dat|All fles(*.*)|*.*";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if (File.Exists(openFileDialog1.FileName))
                {
                    try
                    {
                        fs = File.OpenRead(openFileDialog1.FileName);
                        BinaryFormatter binFormat = new BinaryFormatter();
                        binFormat.Binder = new DataSetBinder();
                        // Read into a separate DataSet, so the current data stays untouched until
                        // the checks below pass.
                        DataSet dataSetNew = (DataSet)binFormat.Deserialize(fs);
                        // The first region's FAP table must exist and have a row; otherwise
                        // Tables[name] returns null or Rows[0] throws, and the import stops in the
                        // catch.
                        string sNameFapNew = "tablefap_" + dataSetNew.Tables[0].Rows[0].ItemArray[0].ToString();
                        string sNameAssistNew = "tableassist_" + dataSetNew.Tables[0].Rows[0].ItemArray[0].ToString() + "_" + dataSetNew.Tables[sNameFapNew].Rows[0].ItemArray[0].ToString();
                        // Reading TableName throws when the first assistant table is missing, so a
                        // file without the full three levels is rejected here.
                        string sCheckAssist = dataSetNew.Tables[sNameAssistNew].TableName;

                        // Only now, with the new data checked, is the old data cleared and every
                        // grid unbound.
                        dataSet1.Clear();
                        dataGridViewRegion.DataSource = null;
                        dataGridViewFAP.DataSource = null;
                        dataGridViewAssist.DataSource = null;

                        // From here on the form works on the imported set; the grids are bound the
                        // same way as in Load.
                        dataSet1 = dataSetNew;
                        dataGridViewRegion.DataSource = dataSet1;
                        dataGridViewRegion.DataMember = dataSet1.Tables[0].TableName;

                        dataTable1 = dataSet1.Tables[0];


                        string sNameTableFap = "tablefap_" + dataTable1.Rows[0].ItemArray[0].ToString();
                        dataGridViewFAP.DataSource = dataSet1;
                        dataGridViewFAP.DataMember = dataSet1.Tables[sNameTableFap].TableName;

                        string sNameTableAssist = "tableassist_" + dataTable1.Rows[0].ItemArray[0].ToString() + "_" + dataSet1.Tables[sNameTableFap].Rows[0].ItemArray[0].ToString();
                        dataGridViewAssist.DataSource = dataSet1;
                        dataGridViewAssist.DataMember = dataSet1.Tables[sNameTableAssist].TableName;

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
                        DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                    }
                    finally
                    {
                        if (fs != null) fs.Close();
                    }
                }
            }
        }

        private void AddNewTableFap(string sNameTablFap)
        {
            // A FAP table has the single column "ФАП"; Tables.Add throws if the name is already
            // taken, so callers check or use fresh names.
            DataTable dataTable = new DataTable(sNameTablFap);
            DataColumn dataColumn2 = new DataColumn("ФАП");
            dataColumn2.Caption = "ФАП";
            dataTable.Columns.Add(dataColumn2);
            dataSet1.Tables.Add(dataTable);
        }

        private void AddRowInTableFap(string sNameTableFap, string NameFap)
        {
            // The table must already exist, since a missing name gives null here.
            DataRow dataRow = dataSet1.Tables[sNameTableFap].NewRow();
            dataRow[0] = NameFap;

            dataSet1.Tables[sNameTableFap].Rows.Add(dataRow);
            // AcceptChanges marks the new row Unchanged.
            dataSet1.Tables[sNameTableFap].AcceptChanges();
        }

        private void dataGridViewFAP_SelectionChanged(object sender, EventArgs e)
        {
            if ((flInitGridOver) && (dataGridViewRegion.SelectedRows.Count > 0) && (dataGridViewFAP.SelectedRows.Count > 0) && (dataGridViewFAP.CurrentRow != null))
            {
                // The region name is everything after the first '_' of the bound table name, e.g.
                // "tablefap_Север" gives "Север"; names that contain '_' stay whole.
                int iIndex = dataGridViewFAP.DataMember.IndexOf('_');
                string sNameRegion = dataGridViewFAP.DataMember.Substring(iIndex + 1);
                // Typed text counts, so during an edit the lookup uses the new FAP name.
                string sValue = (string)dataGridViewFAP.CurrentRow.Cells[0].EditedFormattedValue;
                string sNameTableAssist = "tableassist_" + sNameRegion + "_" + sValue;
                if (dataSet1.Tables.Contains(sNameTableAssist))
                {
                    dataGridViewAssist.DataMember = sNameTableAssist;
                }
            }
        }

        private void dataGridViewFAP_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            string oldValue = (string)(dataGridViewFAP.Rows[e.RowIndex].Cells[e.ColumnIndex].EditedFormattedValue);
            flEditNameFap = 0;
            // Also needs a selected region row; otherwise the flag stays 0 and CellEndEdit does
            // nothing.
            if (flInitGridOver == true && dataGridViewRegion.SelectedRows.Count>0)
            {
                flEditNameFap = 1; //добавление новой таблицы(ФАП)
                if (oldValue != "")
                {
                    flEditNameFap = 2; // изменение имени таблицы
                    sOldNameTable = oldValue;
                }
            }
        }

        private void dataGridViewFAP_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            string newValue = (string)(dataGridViewFAP.Rows[e.RowIndex].Cells[e.ColumnIndex].EditedFormattedValue);
            string sNameRegion;
            int iIndex;
            
            switch (flEditNameFap)
            {
                case 0:
                    {
                        break;
                    }
                case 1:
                    {
                        iIndex = dataGridViewFAP.DataMember.IndexOf('_');
                        sNameRegion = dataGridViewFAP.DataMember.Substring(iIndex + 1);
                        // при создании новой таблицы проверяем, не совпала ли она по имени с имеющейся
                        string sValue = (string)dataGridViewFAP.CurrentRow.Cells[0].EditedFormattedValue;
                        // The assistant table name for the new FAP comes from the region in the
                        // bound table name and the typed text.
                        string sNameTableAssist = "tableassist_" + sNameRegion + "_" + sValue;

                        if(dataSet1.Tables.Contains(sNameTableAssist))
                        {
                            int iCounter=1;
                            string newSValue = sValue;
                            // The smallest free suffix is taken: if "ФАП1" is taken the FAP
                            // becomes "ФАП1(1)", and if that is taken too, "ФАП1(2)".
                            while( dataSet1.Tables.Contains(sNameTableAssist))
                            {
                                newSValue = sValue + "(" + iCounter.ToString() + ")";
                                sNameTableAssist ="tableassist_" + sNameRegion + "_" + newSValue;
                                iCounter += 1;
                            }
                            // The cell gets the suffixed name so the FAP row matches its assistant
                            // table.
                            dataGridViewFAP.CurrentRow.Cells[0].Value = newSValue;
                        }

                        AddNewTableAssist(sNameTableAssist);
                        AddRowInTableAssist(sNameTableAssist, "ассистент", "неопред.");
                        // DataSource is set here as well as DataMember, so the grid shows the new
                        // table whatever it was bound to before.
                        dataGridViewAssist.DataSource = dataSet1;
                        dataGridViewAssist.DataMember = sNameTableAssist;
                        break;
                    }
                case 2:
                    {
                        iIndex = dataGridViewFAP.DataMember.IndexOf('_');
                        sNameRegion = dataGridViewFAP.DataMember.Substring(iIndex + 1);
                        string sNameTableAssist = "tableassist_" + sNameRegion + "_" + sOldNameTable;
                        // Renaming a FAP renames only its assistant table; the FAP table keeps its
                        // name.
                        if (dataSet1.Tables.Contains(sNameTableAssist))dataSet1.Tables[sNameTableAssist].TableName = "tableassist_" + sNameRegion + "_" + newValue;
                        break;
                    }
            }
            // Reset so that an end-edit with no begin-edit before it changes no tables.
            flEditNameFap = 0;
        }

        private void dataGridViewFAP_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            int iIndex1 = dataGridViewFAP.DataMember.IndexOf('_');
            string sNameRegion = dataGridViewFAP.DataMember.Substring(iIndex1 + 1);

            // Uses the row being deleted; a null value joins as an empty string, and a name with
            // no table changes nothing.
            string sNameTableAssist = "tableassist_" + sNameRegion + "_" + e.Row.Cells[0].Value;
            if (dataSet1.Tables.Contains(sNameTableAssist)) dataSet1.Tables.Remove(sNameTableAssist);
        }

        private void AddNewTableAssist(string sNameTableAssist)
        {
            // Existing tables are kept as they are, so repeated calls with one name are harmless.
            if ((dataSet1.Tables.Contains(sNameTableAssist)) == false)
            {
                DataTable dataTable = new DataTable(sNameTableAssist);
                DataColumn dataColumn1 = new DataColumn("Передал");
                dataColumn1.Caption = "Передал";
                dataTable.Columns.Add(dataColumn1);
                DataColumn dataColumn2 = new DataColumn("Способ");
                dataColumn2.Caption = "Способ";
                dataTable.Columns.Add(dataColumn2);
                dataSet1.Tables.Add(dataTable);
            }
        }

        /// <summary>
        /// The third parameter fills the "Способ" column; the callers in this class pass
        /// "неопред.".
        /// </summary>
        private void AddRowInTableAssist(string tableAssistname, string NameAssist, string telephone)
        {
            DataRow dataRow = dataSet1.Tables[tableAssistname].NewRow();
            dataRow[0] = NameAssist;
            dataRow[1] = telephone;

            dataSet1.Tables[tableAssistname].Rows.Add(dataRow);
            // AcceptChanges marks the new row Unchanged.
            dataSet1.Tables[tableAssistname].AcceptChanges();
        }

        /// <summary>
        /// Нажатие кнопки ОК
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The pathologies are saved first, then the settings, then the regions file; btnOK's
            // DialogResult closes the form after this handler.
            SavePatsToFile();

            SettingApp.set.CentralClinic = textBoxClinic.Text;

            // Rebuilt from the list box, so removed entries disappear from the settings too.
            SettingApp.set.ListAddressMail.Clear();
            if (listBoxClinicForMail.Items.Count > 0)
                foreach (string sAddress in listBoxClinicForMail.Items)
                    SettingApp.set.ListAddressMail.Add(sAddress);

            SettingApp.set.flNameFAP = checkBoxNameFAP.Checked;
            SettingApp.set.flNameAssist = checkBoxNameAssistant.Checked;
            SettingApp.set.flWeight = checkBoxWeight.Checked;
            SettingApp.set.flHeight = checkBoxHeight.Checked;
            SettingApp.set.flArterialPress = checkBoxArterPress.Checked;

            SettingApp.set.Save();

            SaveDataRegions(Path.Combine(SettingApp.WorkDirectory, SettingApp.sNameFilePointsSendEKG));
        }

        private void btnDeleteAdressMail_Click(object sender, EventArgs e)
        {
            string sItem = (string)listBoxClinicForMail.SelectedItem;
            listBoxClinicForMail.Items.Remove(sItem);
        }

        private void btnAddadressMail_Click(object sender, EventArgs e)
        {
            if ((textBoxNameClinicForMail.Text != "") && (textBoxAdressClinicForMail.Text != ""))
            {
                // Both fields must be non-empty and are joined as Name<address>, e.g. "Клиника"
                // and "addr" give "Клиника<addr>"; nothing else is checked.
                string sItemT = textBoxNameClinicForMail.Text + "<" + textBoxAdressClinicForMail.Text + ">";
                listBoxClinicForMail.Items.Add(sItemT);
            }
            else
            {
                MessageBox.Show("Не правильно или вообще не указан адрес эл.почты", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonSetAll_Click(object sender, EventArgs e)
        {
            // Only the check boxes change; the settings get them on OK.
            checkBoxNameFAP.Checked = true;
            checkBoxNameAssistant.Checked = true;
            checkBoxWeight.Checked = true;
            checkBoxHeight.Checked = true;
            checkBoxArterPress.Checked = true;
        }

        private void buttonRestAll_Click(object sender, EventArgs e)
        {
            // Only the check boxes change; the settings get them on OK.
            checkBoxNameFAP.Checked = false;
            checkBoxNameAssistant.Checked = false;
            checkBoxWeight.Checked = false;
            checkBoxHeight.Checked = false;
            checkBoxArterPress.Checked = false;
        }

        //Сохранение данных о отправке
        bool SaveDataRegions(string sFileName)
        {
            // True only when serialization ends without an exception; File.Create overwrites any
            // existing file.
            bool Result = false;
            Stream fs = null;
            try
            {
                fs = File.Create(sFileName);
                BinaryFormatter binFormat = new BinaryFormatter();
                binFormat.Serialize(fs, dataSet1);
                Result = true;
            }
            catch (Exception ex)
            {
                // Failures are logged, not shown; the caller gets false.
                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
            }
            finally
            {
                if (fs != null) fs.Close();
            }

            return Result;
        }

        /// <summary>
        /// Ограничивает типы, допустимые при чтении файла данных регионов
        /// </summary>
        private sealed class DataSetBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // throwOnError is false, so an unknown type gives null and is rejected below.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                // Arrays are checked by their element type, e.g. "System.Int32[]" passes as Int32;
                // for int[][] the element type is int[], which is rejected.
                Type element = (type != null && type.IsArray) ? type.GetElementType() : type;
                // Allowed: types from the assembly that defines DataSet, primitives, string and
                // Version; everything else throws, and Load and the import catch that.
                if (element != null && (element.Assembly == typeof(DataSet).Assembly || element.IsPrimitive || element == typeof(string) || element == typeof(Version)))
                    return type;
                throw new SerializationException("Недопустимый тип данных в файле: " + typeName);
            }
        }
        #endregion

        #region Patologies methods
        private void LoadPathologies()
        {
            // The pathology list is kept in "pathologies.xml" in the work directory;
            // SavePatsToFile writes the same path.
            string filePath = Path.Combine(SettingApp.WorkDirectory, "pathologies.xml");
            if (File.Exists(filePath))
            {
                _pathologies = ListOfPathology.LoadListOfPathologies(filePath);
            }
            else
            {
                _pathologies = new ListOfPathology();
                // With no file, the built-in list is used and is saved on OK.
                _pathologies.LoadDefaultListOfPathologies();
            }
        }

        private void FillListOfPathologies()
        {
            // BeginUpdate and EndUpdate hold off redrawing while the items are replaced; the list
            // box is sorted, so it shows items by their text, not in collection order.
            lbPatList.BeginUpdate();
            lbPatList.Items.Clear();

            foreach (Pathology p in _pathologies.Pathologies)
            {
                lbPatList.Items.Add(p);
            }

            lbPatList.EndUpdate();
        }

        private void btPatEdit_Click(object sender, EventArgs e)
        {
            // Edit mode enables the input group filled by the last selection; btPatAddSave then
            // saves the changes.
            SetPatTabState(_ptsState = PathologiesTabState.Edit);
            txtPatName.Focus();
        }

        private void SetPatTabState(PathologiesTabState pathologiesTabState)
        {
            // Only Edit and AddNew enable the input group, and the same button reads "Добавить
            // новую", "Сохранить изменения" or "Добавить" by mode.
            switch (pathologiesTabState)
            {
                case PathologiesTabState.View:
                    btPatEdit.Enabled = false;
                    btPatDelete.Enabled = false;
                    gbPatAddNew.Enabled = false;
                    btPatAddSave.Text = "Добавить новую";
                    break;
                case PathologiesTabState.Selected:
                    btPatEdit.Enabled = true;
                    btPatDelete.Enabled = true;
                    gbPatAddNew.Enabled = false;
                    btPatAddSave.Text = "Добавить новую";
                    break;
                case PathologiesTabState.Edit:
                    btPatEdit.Enabled = false;
                    btPatDelete.Enabled = true;
                    gbPatAddNew.Enabled = true;
                    btPatAddSave.Text = "Сохранить изменения";
                    break;
                case PathologiesTabState.AddNew:
                    btPatEdit.Enabled = false;
                    btPatDelete.Enabled = false;
                    gbPatAddNew.Enabled = true;
                    btPatAddSave.Text = "Добавить";
                    break;
            }
        }

        private void btPatAddSave_Click(object sender, EventArgs e)
        {
            switch (_ptsState)
            {
                case PathologiesTabState.View:
                case PathologiesTabState.Selected:
                    // ClearSelected raises SelectedIndexChanged, which sets the Selected state;
                    // AddNew is set after it so it is not overwritten.
                    lbPatList.ClearSelected();
                    SetPatTabState(_ptsState = PathologiesTabState.AddNew);
                    // A new entry starts at the first code the list reports as free.
                    nudPatCode.Value = _pathologies.GetTheFirstAvailableCode();
                    rtbPatDescription.Text = "";                    
                    txtPatName.Text = "";
                    txtPatName.Focus();
                    break;
                case PathologiesTabState.Edit:
                    // On a failed check the mode is kept, so the user can correct the input.
                    if(!SavePatChanges())
                    {
                        MessageBox.Show("Проверьте введенные данные, \nкод должен быть уникален, \nназвание должно быть указано обязательно!", 
                            "Неверный ввод данных", MessageBoxButtons.OK, MessageBoxIcon.Error);                    
                        return;
                    }
                    SetPatTabState(_ptsState = PathologiesTabState.View);
                    FillListOfPathologies();
                    lbPatList.Focus();
                    break;
                case PathologiesTabState.AddNew:
                    if (!AddNewPat())
                    {
                        MessageBox.Show("Проверьте введенные данные, \nкод должен быть уникален, \nназвание должно быть указано обязательно!",
                            "Неверный ввод данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // After a successful add the list is rebuilt and the tab returns to View.
                    SetPatTabState(_ptsState = PathologiesTabState.View);
                    FillListOfPathologies();
                    lbPatList.Focus();
                    break;
            }
        }

        private void SavePatsToFile()
        {
            // Called only from btnOK_Click, so changes on this tab are written only on OK.
            _pathologies.SaveToFile(Path.Combine(SettingApp.WorkDirectory, "pathologies.xml"));
        }

        private bool AddNewPat()
        {
            int code = (int)nudPatCode.Value;

            // A new entry needs a non-empty name, and both the name and the code must be unused.
            if (_pathologies.GetPathologyByName(txtPatName.Text) == null &&
                _pathologies.GetPathologyByCode(code) == null &&
                txtPatName.Text != "")
            {
                _pathologies.AddPathology(new Pathology(txtPatName.Text, code, rtbPatDescription.Text));
            }
            else { return false; }

            return true;
        }

        private bool SavePatChanges()
        {
            int code = (int)nudPatCode.Value;

            if (txtPatName.Text != "" &&
                _pathologies.GetPathologyByName(txtPatName.Text, _selectedPat) == null &&
                _pathologies.GetPathologyByCode((int)nudPatCode.Value, _selectedPat) == null)
            {
                // Changes the object in place, so the list box shows the new text once it is
                // refilled.
                _selectedPat.Edit(txtPatName.Text, code, rtbPatDescription.Text);
            }
            else { return false; }

            return true;
        }

        private void btPatDelete_Click(object sender, EventArgs e)
        {
            // Nothing happens unless the user confirms.
            if (MessageBox.Show("Вы точно хотите удалить эту запись?", "Подтверждение удаления", 
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            if (_selectedPat != null)
            {
                _pathologies.RemovePathology(_selectedPat);                
                FillListOfPathologies();
                SetPatTabState(_ptsState = PathologiesTabState.View);
            }
        }

        private void lbPatList_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetPatTabState(_ptsState = PathologiesTabState.Selected);

            _selectedPat = (Pathology)lbPatList.SelectedItem;

            if (_selectedPat != null)
            {
                // A code above the control's Maximum is shown as 0, since NumericUpDown.Value
                // throws for values outside its range.
                nudPatCode.Value = _selectedPat.Code <= nudPatCode.Maximum ? _selectedPat.Code : 0;
                txtPatName.Text = _selectedPat.Name;
                rtbPatDescription.Text = _selectedPat.Description;
            }
        }

        private void btSetDefaultPats_Click(object sender, EventArgs e)
        {
            // Replaces the list with the defaults; the file changes only on OK.
            _pathologies = new ListOfPathology();
            _pathologies.LoadDefaultListOfPathologies();

            FillListOfPathologies();
        }

        #endregion

        private void buttonAddRegion_Click(object sender, EventArgs e)
        {
            listBoxFAP.Items.Clear();
            // Lists every table name in dataSet1: the region table and all FAP and assistant
            // tables.
            foreach ( DataTable dataTable in dataSet1.Tables)
            {
                listBoxFAP.Items.Add(dataTable.TableName);
            }
        }

        #region Код конструктора формы
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: four tabs, the three grids in a table layout, and dataSet1 with table
        /// "Table1" and its column "Район", which Load uses when it builds defaults.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CentralClinic));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnAddadresMail = new System.Windows.Forms.Button();
            this.btnDeleteadressMail = new System.Windows.Forms.Button();
            this.textBoxNameClinicForMail = new System.Windows.Forms.TextBox();
            this.textBoxAdressClinicForMail = new System.Windows.Forms.TextBox();
            this.listBoxClinicForMail = new System.Windows.Forms.ListBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.buttonImportDataRegion = new System.Windows.Forms.Button();
            this.buttonExportDataRegion = new System.Windows.Forms.Button();
            this.buttonAddRegion = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Label();
            this.tableLayoutPanelDataRegionSendECG = new System.Windows.Forms.TableLayoutPanel();
            this.dataGridViewRegion = new System.Windows.Forms.DataGridView();
            this.dataGridViewFAP = new System.Windows.Forms.DataGridView();
            this.dataGridViewAssist = new System.Windows.Forms.DataGridView();
            this.textBoxClinic = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.listBoxFAP = new System.Windows.Forms.ListBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.label2 = new System.Windows.Forms.Label();
            this.tpPathologies = new System.Windows.Forms.TabPage();
            this.btSetDefaultPats = new System.Windows.Forms.Button();
            this.btPatDelete = new System.Windows.Forms.Button();
            this.gbPatList = new System.Windows.Forms.GroupBox();
            this.lbPatList = new System.Windows.Forms.ListBox();
            this.btPatEdit = new System.Windows.Forms.Button();
            this.gbPatAddNew = new System.Windows.Forms.GroupBox();
            this.nudPatCode = new System.Windows.Forms.NumericUpDown();
            this.rtbPatDescription = new System.Windows.Forms.RichTextBox();
            this.txtPatName = new System.Windows.Forms.TextBox();
            this.lbPatCode = new System.Windows.Forms.Label();
            this.lbPatDescription = new System.Windows.Forms.Label();
            this.lbPatName = new System.Windows.Forms.Label();
            this.btPatAddSave = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.checkBoxArterPress = new System.Windows.Forms.CheckBox();
            this.buttonRestAll = new System.Windows.Forms.Button();
            this.buttonSetAll = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBoxHeight = new System.Windows.Forms.CheckBox();
            this.checkBoxWeight = new System.Windows.Forms.CheckBox();
            this.checkBoxNameAssistant = new System.Windows.Forms.CheckBox();
            this.checkBoxNameFAP = new System.Windows.Forms.CheckBox();
            this.dataSet1 = new System.Data.DataSet();
            this.dataTable1 = new System.Data.DataTable();
            this.dataColumnRegion = new System.Data.DataColumn();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.listBox2 = new System.Windows.Forms.ListBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tableLayoutPanelDataRegionSendECG.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRegion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewFAP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAssist)).BeginInit();
            this.tabPage2.SuspendLayout();
            this.tpPathologies.SuspendLayout();
            this.gbPatList.SuspendLayout();
            this.gbPatAddNew.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPatCode)).BeginInit();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnAddadresMail
            // 
            resources.ApplyResources(this.btnAddadresMail, "btnAddadresMail");
            this.btnAddadresMail.Name = "btnAddadresMail";
            this.helpProvider1.SetShowHelp(this.btnAddadresMail, ((bool)(resources.GetObject("btnAddadresMail.ShowHelp"))));
            this.toolTip1.SetToolTip(this.btnAddadresMail, resources.GetString("btnAddadresMail.ToolTip"));
            this.btnAddadresMail.UseVisualStyleBackColor = true;
            this.btnAddadresMail.Click += new System.EventHandler(this.btnAddadressMail_Click);
            // 
            // btnDeleteadressMail
            // 
            resources.ApplyResources(this.btnDeleteadressMail, "btnDeleteadressMail");
            this.btnDeleteadressMail.Name = "btnDeleteadressMail";
            this.helpProvider1.SetShowHelp(this.btnDeleteadressMail, ((bool)(resources.GetObject("btnDeleteadressMail.ShowHelp"))));
            this.toolTip1.SetToolTip(this.btnDeleteadressMail, resources.GetString("btnDeleteadressMail.ToolTip"));
            this.btnDeleteadressMail.UseVisualStyleBackColor = true;
            this.btnDeleteadressMail.Click += new System.EventHandler(this.btnDeleteAdressMail_Click);
            // 
            // textBoxNameClinicForMail
            // 
            resources.ApplyResources(this.textBoxNameClinicForMail, "textBoxNameClinicForMail");
            this.textBoxNameClinicForMail.Name = "textBoxNameClinicForMail";
            // 
            // textBoxAdressClinicForMail
            // 
            resources.ApplyResources(this.textBoxAdressClinicForMail, "textBoxAdressClinicForMail");
            this.textBoxAdressClinicForMail.Name = "textBoxAdressClinicForMail";
            // 
            // listBoxClinicForMail
            // 
            resources.ApplyResources(this.listBoxClinicForMail, "listBoxClinicForMail");
            this.listBoxClinicForMail.FormattingEnabled = true;
            this.listBoxClinicForMail.Name = "listBoxClinicForMail";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            this.label9.Name = "label9";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tpPathologies);
            this.tabControl1.Controls.Add(this.tabPage3);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.Transparent;
            this.tabPage1.Controls.Add(this.buttonImportDataRegion);
            this.tabPage1.Controls.Add(this.buttonExportDataRegion);
            this.tabPage1.Controls.Add(this.buttonAddRegion);
            this.tabPage1.Controls.Add(this.label13);
            this.tabPage1.Controls.Add(this.tableLayoutPanelDataRegionSendECG);
            this.tabPage1.Controls.Add(this.textBoxClinic);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.listBoxFAP);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.helpProvider1.SetShowHelp(this.tabPage1, ((bool)(resources.GetObject("tabPage1.ShowHelp"))));
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // buttonImportDataRegion
            // 
            this.buttonImportDataRegion.Image = global::ECG.Properties.Resources.import1;
            resources.ApplyResources(this.buttonImportDataRegion, "buttonImportDataRegion");
            this.buttonImportDataRegion.Name = "buttonImportDataRegion";
            this.buttonImportDataRegion.UseVisualStyleBackColor = true;
            this.buttonImportDataRegion.Click += new System.EventHandler(this.buttonImportDataRegion_Click);
            // 
            // buttonExportDataRegion
            // 
            this.buttonExportDataRegion.Image = global::ECG.Properties.Resources.export1;
            resources.ApplyResources(this.buttonExportDataRegion, "buttonExportDataRegion");
            this.buttonExportDataRegion.Name = "buttonExportDataRegion";
            this.buttonExportDataRegion.UseVisualStyleBackColor = true;
            this.buttonExportDataRegion.Click += new System.EventHandler(this.buttonExportDataRegion_Click);
            // 
            // buttonAddRegion
            // 
            resources.ApplyResources(this.buttonAddRegion, "buttonAddRegion");
            this.buttonAddRegion.Name = "buttonAddRegion";
            this.buttonAddRegion.UseVisualStyleBackColor = true;
            this.buttonAddRegion.Click += new System.EventHandler(this.buttonAddRegion_Click);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            this.helpProvider1.SetShowHelp(this.label13, ((bool)(resources.GetObject("label13.ShowHelp"))));
            // 
            // tableLayoutPanelDataRegionSendECG
            // 
            resources.ApplyResources(this.tableLayoutPanelDataRegionSendECG, "tableLayoutPanelDataRegionSendECG");
            this.tableLayoutPanelDataRegionSendECG.Controls.Add(this.dataGridViewRegion, 0, 0);
            this.tableLayoutPanelDataRegionSendECG.Controls.Add(this.dataGridViewFAP, 1, 0);
            this.tableLayoutPanelDataRegionSendECG.Controls.Add(this.dataGridViewAssist, 2, 0);
            this.tableLayoutPanelDataRegionSendECG.Name = "tableLayoutPanelDataRegionSendECG";
            // 
            // dataGridViewRegion
            // 
            this.dataGridViewRegion.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewRegion.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dataGridViewRegion, "dataGridViewRegion");
            this.dataGridViewRegion.MultiSelect = false;
            this.dataGridViewRegion.Name = "dataGridViewRegion";
            this.dataGridViewRegion.RowHeadersVisible = false;
            this.dataGridViewRegion.RowTemplate.Height = 24;
            this.dataGridViewRegion.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewRegion.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridViewRegion_CellBeginEdit);
            this.dataGridViewRegion.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewRegion_CellEndEdit);
            this.dataGridViewRegion.SelectionChanged += new System.EventHandler(this.dataGridViewRegion_SelectionChanged);
            this.dataGridViewRegion.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridViewRegion_UserDeletingRow);
            // 
            // dataGridViewFAP
            // 
            this.dataGridViewFAP.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewFAP.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dataGridViewFAP, "dataGridViewFAP");
            this.dataGridViewFAP.MultiSelect = false;
            this.dataGridViewFAP.Name = "dataGridViewFAP";
            this.dataGridViewFAP.RowHeadersVisible = false;
            this.dataGridViewFAP.RowTemplate.Height = 24;
            this.dataGridViewFAP.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewFAP.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridViewFAP_CellBeginEdit);
            this.dataGridViewFAP.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewFAP_CellEndEdit);
            this.dataGridViewFAP.SelectionChanged += new System.EventHandler(this.dataGridViewFAP_SelectionChanged);
            this.dataGridViewFAP.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridViewFAP_UserDeletingRow);
            // 
            // dataGridViewAssist
            // 
            this.dataGridViewAssist.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewAssist.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dataGridViewAssist, "dataGridViewAssist");
            this.dataGridViewAssist.MultiSelect = false;
            this.dataGridViewAssist.Name = "dataGridViewAssist";
            this.dataGridViewAssist.RowHeadersVisible = false;
            // 
            // textBoxClinic
            // 
            this.textBoxClinic.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.textBoxClinic, "textBoxClinic");
            this.textBoxClinic.Name = "textBoxClinic";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.helpProvider1.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
            // 
            // listBoxFAP
            // 
            resources.ApplyResources(this.listBoxFAP, "listBoxFAP");
            this.listBoxFAP.FormattingEnabled = true;
            this.listBoxFAP.Name = "listBoxFAP";
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.Color.Transparent;
            this.tabPage2.Controls.Add(this.btnDeleteadressMail);
            this.tabPage2.Controls.Add(this.btnAddadresMail);
            this.tabPage2.Controls.Add(this.label2);
            this.tabPage2.Controls.Add(this.label9);
            this.tabPage2.Controls.Add(this.textBoxNameClinicForMail);
            this.tabPage2.Controls.Add(this.textBoxAdressClinicForMail);
            this.tabPage2.Controls.Add(this.listBoxClinicForMail);
            this.tabPage2.Controls.Add(this.label8);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.helpProvider1.SetShowHelp(this.tabPage2, ((bool)(resources.GetObject("tabPage2.ShowHelp"))));
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.helpProvider1.SetShowHelp(this.label2, ((bool)(resources.GetObject("label2.ShowHelp"))));
            // 
            // tpPathologies
            // 
            this.tpPathologies.Controls.Add(this.btSetDefaultPats);
            this.tpPathologies.Controls.Add(this.btPatDelete);
            this.tpPathologies.Controls.Add(this.gbPatList);
            this.tpPathologies.Controls.Add(this.btPatEdit);
            this.tpPathologies.Controls.Add(this.gbPatAddNew);
            this.tpPathologies.Controls.Add(this.btPatAddSave);
            this.tpPathologies.Controls.Add(this.label12);
            this.tpPathologies.Controls.Add(this.label10);
            this.tpPathologies.Controls.Add(this.label11);
            resources.ApplyResources(this.tpPathologies, "tpPathologies");
            this.tpPathologies.Name = "tpPathologies";
            this.tpPathologies.UseVisualStyleBackColor = true;
            // 
            // btSetDefaultPats
            // 
            resources.ApplyResources(this.btSetDefaultPats, "btSetDefaultPats");
            this.btSetDefaultPats.Name = "btSetDefaultPats";
            this.helpProvider1.SetShowHelp(this.btSetDefaultPats, ((bool)(resources.GetObject("btSetDefaultPats.ShowHelp"))));
            this.btSetDefaultPats.UseMnemonic = false;
            this.btSetDefaultPats.UseVisualStyleBackColor = true;
            this.btSetDefaultPats.Click += new System.EventHandler(this.btSetDefaultPats_Click);
            // 
            // btPatDelete
            // 
            resources.ApplyResources(this.btPatDelete, "btPatDelete");
            this.btPatDelete.Image = global::ECG.Properties.Resources.delete_24;
            this.btPatDelete.Name = "btPatDelete";
            this.helpProvider1.SetShowHelp(this.btPatDelete, ((bool)(resources.GetObject("btPatDelete.ShowHelp"))));
            this.btPatDelete.UseMnemonic = false;
            this.btPatDelete.UseVisualStyleBackColor = true;
            this.btPatDelete.Click += new System.EventHandler(this.btPatDelete_Click);
            // 
            // gbPatList
            // 
            this.gbPatList.Controls.Add(this.lbPatList);
            resources.ApplyResources(this.gbPatList, "gbPatList");
            this.gbPatList.Name = "gbPatList";
            this.helpProvider1.SetShowHelp(this.gbPatList, ((bool)(resources.GetObject("gbPatList.ShowHelp"))));
            this.gbPatList.TabStop = false;
            // 
            // lbPatList
            // 
            resources.ApplyResources(this.lbPatList, "lbPatList");
            this.lbPatList.FormattingEnabled = true;
            this.lbPatList.Name = "lbPatList";
            this.helpProvider1.SetShowHelp(this.lbPatList, ((bool)(resources.GetObject("lbPatList.ShowHelp"))));
            this.lbPatList.Sorted = true;
            this.lbPatList.SelectedIndexChanged += new System.EventHandler(this.lbPatList_SelectedIndexChanged);
            // 
            // btPatEdit
            // 
            resources.ApplyResources(this.btPatEdit, "btPatEdit");
            this.btPatEdit.Image = global::ECG.Properties.Resources.vidprov_24;
            this.btPatEdit.Name = "btPatEdit";
            this.helpProvider1.SetShowHelp(this.btPatEdit, ((bool)(resources.GetObject("btPatEdit.ShowHelp"))));
            this.btPatEdit.UseMnemonic = false;
            this.btPatEdit.UseVisualStyleBackColor = true;
            this.btPatEdit.Click += new System.EventHandler(this.btPatEdit_Click);
            // 
            // gbPatAddNew
            // 
            this.gbPatAddNew.Controls.Add(this.nudPatCode);
            this.gbPatAddNew.Controls.Add(this.rtbPatDescription);
            this.gbPatAddNew.Controls.Add(this.txtPatName);
            this.gbPatAddNew.Controls.Add(this.lbPatCode);
            this.gbPatAddNew.Controls.Add(this.lbPatDescription);
            this.gbPatAddNew.Controls.Add(this.lbPatName);
            resources.ApplyResources(this.gbPatAddNew, "gbPatAddNew");
            this.gbPatAddNew.Name = "gbPatAddNew";
            this.helpProvider1.SetShowHelp(this.gbPatAddNew, ((bool)(resources.GetObject("gbPatAddNew.ShowHelp"))));
            this.gbPatAddNew.TabStop = false;
            // 
            // nudPatCode
            // 
            resources.ApplyResources(this.nudPatCode, "nudPatCode");
            this.nudPatCode.Name = "nudPatCode";
            // 
            // rtbPatDescription
            // 
            resources.ApplyResources(this.rtbPatDescription, "rtbPatDescription");
            this.rtbPatDescription.Name = "rtbPatDescription";
            // 
            // txtPatName
            // 
            resources.ApplyResources(this.txtPatName, "txtPatName");
            this.txtPatName.Name = "txtPatName";
            this.helpProvider1.SetShowHelp(this.txtPatName, ((bool)(resources.GetObject("txtPatName.ShowHelp"))));
            // 
            // lbPatCode
            // 
            resources.ApplyResources(this.lbPatCode, "lbPatCode");
            this.lbPatCode.Name = "lbPatCode";
            this.helpProvider1.SetShowHelp(this.lbPatCode, ((bool)(resources.GetObject("lbPatCode.ShowHelp"))));
            // 
            // lbPatDescription
            // 
            resources.ApplyResources(this.lbPatDescription, "lbPatDescription");
            this.lbPatDescription.Name = "lbPatDescription";
            this.helpProvider1.SetShowHelp(this.lbPatDescription, ((bool)(resources.GetObject("lbPatDescription.ShowHelp"))));
            // 
            // lbPatName
            // 
            resources.ApplyResources(this.lbPatName, "lbPatName");
            this.lbPatName.Name = "lbPatName";
            this.helpProvider1.SetShowHelp(this.lbPatName, ((bool)(resources.GetObject("lbPatName.ShowHelp"))));
            // 
            // btPatAddSave
            // 
            resources.ApplyResources(this.btPatAddSave, "btPatAddSave");
            this.btPatAddSave.Image = global::ECG.Properties.Resources.add_24;
            this.btPatAddSave.Name = "btPatAddSave";
            this.btPatAddSave.UseMnemonic = false;
            this.btPatAddSave.UseVisualStyleBackColor = true;
            this.btPatAddSave.Click += new System.EventHandler(this.btPatAddSave_Click);
            // 
            // label12
            // 
            this.label12.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            this.helpProvider1.SetShowHelp(this.label12, ((bool)(resources.GetObject("label12.ShowHelp"))));
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            this.helpProvider1.SetShowHelp(this.label10, ((bool)(resources.GetObject("label10.ShowHelp"))));
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            this.helpProvider1.SetShowHelp(this.label11, ((bool)(resources.GetObject("label11.ShowHelp"))));
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.Color.Transparent;
            this.tabPage3.Controls.Add(this.checkBoxArterPress);
            this.tabPage3.Controls.Add(this.buttonRestAll);
            this.tabPage3.Controls.Add(this.buttonSetAll);
            this.tabPage3.Controls.Add(this.label3);
            this.tabPage3.Controls.Add(this.checkBoxHeight);
            this.tabPage3.Controls.Add(this.checkBoxWeight);
            this.tabPage3.Controls.Add(this.checkBoxNameAssistant);
            this.tabPage3.Controls.Add(this.checkBoxNameFAP);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // checkBoxArterPress
            // 
            resources.ApplyResources(this.checkBoxArterPress, "checkBoxArterPress");
            this.checkBoxArterPress.Name = "checkBoxArterPress";
            this.helpProvider1.SetShowHelp(this.checkBoxArterPress, ((bool)(resources.GetObject("checkBoxArterPress.ShowHelp"))));
            this.checkBoxArterPress.UseVisualStyleBackColor = true;
            // 
            // buttonRestAll
            // 
            resources.ApplyResources(this.buttonRestAll, "buttonRestAll");
            this.buttonRestAll.Image = global::ECG.Properties.Resources.removemark_24;
            this.buttonRestAll.Name = "buttonRestAll";
            this.buttonRestAll.UseVisualStyleBackColor = true;
            this.buttonRestAll.Click += new System.EventHandler(this.buttonRestAll_Click);
            // 
            // buttonSetAll
            // 
            resources.ApplyResources(this.buttonSetAll, "buttonSetAll");
            this.buttonSetAll.Image = global::ECG.Properties.Resources.markall_24;
            this.buttonSetAll.Name = "buttonSetAll";
            this.buttonSetAll.UseVisualStyleBackColor = true;
            this.buttonSetAll.Click += new System.EventHandler(this.buttonSetAll_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Navy;
            this.label3.Name = "label3";
            // 
            // checkBoxHeight
            // 
            resources.ApplyResources(this.checkBoxHeight, "checkBoxHeight");
            this.checkBoxHeight.Name = "checkBoxHeight";
            this.helpProvider1.SetShowHelp(this.checkBoxHeight, ((bool)(resources.GetObject("checkBoxHeight.ShowHelp"))));
            this.checkBoxHeight.UseVisualStyleBackColor = true;
            // 
            // checkBoxWeight
            // 
            resources.ApplyResources(this.checkBoxWeight, "checkBoxWeight");
            this.checkBoxWeight.Name = "checkBoxWeight";
            this.helpProvider1.SetShowHelp(this.checkBoxWeight, ((bool)(resources.GetObject("checkBoxWeight.ShowHelp"))));
            this.checkBoxWeight.UseVisualStyleBackColor = true;
            // 
            // checkBoxNameAssistant
            // 
            resources.ApplyResources(this.checkBoxNameAssistant, "checkBoxNameAssistant");
            this.checkBoxNameAssistant.Name = "checkBoxNameAssistant";
            this.helpProvider1.SetShowHelp(this.checkBoxNameAssistant, ((bool)(resources.GetObject("checkBoxNameAssistant.ShowHelp"))));
            this.checkBoxNameAssistant.UseVisualStyleBackColor = true;
            // 
            // checkBoxNameFAP
            // 
            resources.ApplyResources(this.checkBoxNameFAP, "checkBoxNameFAP");
            this.checkBoxNameFAP.Name = "checkBoxNameFAP";
            this.checkBoxNameFAP.UseVisualStyleBackColor = true;
            // 
            // dataSet1
            // 
            this.dataSet1.DataSetName = "NewDataSet";
            this.dataSet1.Tables.AddRange(new System.Data.DataTable[] {
            this.dataTable1});
            // 
            // dataTable1
            // 
            this.dataTable1.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumnRegion});
            this.dataTable1.TableName = "Table1";
            // 
            // dataColumnRegion
            // 
            this.dataColumnRegion.ColumnName = "Район";
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.helpProvider1.SetShowHelp(this.textBox1, ((bool)(resources.GetObject("textBox1.ShowHelp"))));
            // 
            // textBox2
            // 
            resources.ApplyResources(this.textBox2, "textBox2");
            this.textBox2.Name = "textBox2";
            this.helpProvider1.SetShowHelp(this.textBox2, ((bool)(resources.GetObject("textBox2.ShowHelp"))));
            // 
            // listBox1
            // 
            resources.ApplyResources(this.listBox1, "listBox1");
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Name = "listBox1";
            this.helpProvider1.SetShowHelp(this.listBox1, ((bool)(resources.GetObject("listBox1.ShowHelp"))));
            // 
            // helpProvider1
            // 
            resources.ApplyResources(this.helpProvider1, "helpProvider1");
            // 
            // textBox3
            // 
            resources.ApplyResources(this.textBox3, "textBox3");
            this.textBox3.Name = "textBox3";
            this.helpProvider1.SetShowHelp(this.textBox3, ((bool)(resources.GetObject("textBox3.ShowHelp"))));
            // 
            // listBox2
            // 
            resources.ApplyResources(this.listBox2, "listBox2");
            this.listBox2.FormattingEnabled = true;
            this.listBox2.Name = "listBox2";
            this.helpProvider1.SetShowHelp(this.listBox2, ((bool)(resources.GetObject("listBox2.ShowHelp"))));
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.helpProvider1.SetShowHelp(this.btnOK, ((bool)(resources.GetObject("btnOK.ShowHelp"))));
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.InitialDirectory = "c:\\";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.InitialDirectory = "c:\\";
            // 
            // CentralClinic
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "CentralClinic";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.CentralClinic_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tableLayoutPanelDataRegionSendECG.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRegion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewFAP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAssist)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tpPathologies.ResumeLayout(false);
            this.tpPathologies.PerformLayout();
            this.gbPatList.ResumeLayout(false);
            this.gbPatAddNew.ResumeLayout(false);
            this.gbPatAddNew.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPatCode)).EndInit();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
