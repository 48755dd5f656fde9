/*
 * Keeps two libraries for this dialog: diagnostic phrases, stored as key/text pairs, and single
 * terms. Both are stored with BinaryFormatter as files in SettingApp.WorkDirectory. On Load both
 * files are read into the lists, and the lists are copied into the two list boxes. Every add or
 * delete changes the in-memory list, refreshes its list box and rewrites the whole file. Terms can
 * be merged in from another file, either picked on disk or fetched through the update form. The
 * text box content is handed back to the caller through sResult when OK is pressed. Every file
 * read goes through LibraryBinder, so only string lists and arrays can come out of it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DiagnostMessage;
using WebDataBase;

namespace ECG
{
    public partial class FormLibraryDiagn : Form
    {
        /// <summary>
        /// Used only when medical_term.dat does not exist in the work directory; they are shown but
        /// not written to disk until some term action saves the list.
        /// </summary>
        private string[] sDefault = new string[] { "норма", "синдром", "синусовый", "ритм", "нарушение", "ЭОС", "влево", "вправо", "гипертрофия", "мерцательная", "аритмия" };
        /// <summary>
        /// Each element is a two-item array: [0] is the phrase key shown in listBox1 and [1] is the
        /// phrase text. Records are added to listBox1 in list order and that box is not sorted, so
        /// a listBox1 index is also a listObj index.
        /// </summary>
        List<String[]> listObj;
        /// <summary>
        /// Not kept in display order: listBoxTermin is sorted, so its indexes do not match this
        /// list.
        /// </summary>
        List<String> ListTermins;
        /// <summary>
        /// Stays null unless the OK button is clicked; the caller reads it after the dialog closes.
        /// </summary>
        public string sResult;

        public FormLibraryDiagn()
        {
            InitializeComponent();
            // Both lists start empty, so a missing or unreadable file leaves an empty library
            // rather than a null reference.
            listObj = new List<string[]>();
            ListTermins = new List<string>();
        }//конструктор класса
        private void FormLibraryDiagn_Load(object sender, EventArgs e)
        {
            // Phrases load first, then terms; each loader fills its own list box.
            LoadBasaDiagn();
            LoadBasaTermins();
        }//Load
        private void LoadBasaDiagn()
        {
            //загрузка массива данных из фала репозитозий
            if (File.Exists(SettingApp.WorkDirectory + "medical_certificate.dat"))
            {
                Stream openFileStreamRead = null;
                try
                {
                    openFileStreamRead = File.OpenRead(SettingApp.WorkDirectory + "medical_certificate.dat");
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter deserializerObj = new BinaryFormatter();//сериализация файла
                    deserializerObj.Binder = new LibraryBinder();
                    // If Deserialize throws, listObj keeps the empty list from the constructor.
                    listObj = (List<String[]>)deserializerObj.Deserialize(openFileStreamRead);//запись сериализованных данных в 
                }
                catch (Exception e)
                {
                    DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                    MessageBox.Show(e.Message + "\n\r" + e.StackTrace);
                }
                finally
                {
                    if (openFileStreamRead != null)
                        openFileStreamRead.Close();
                    // Runs in finally, so the box is rebuilt even when reading failed; when the
                    // file is absent nothing is shown.
                    FillListBoxKey();
                }
            }
        }//LoadBasaDiagn()
        
        private void LoadBasaTermins()
        {
            //загрузка массива данных из фала репозитозий
            if (File.Exists(SettingApp.WorkDirectory + "medical_term.dat"))
            {
                Stream openFileStreamRead = null;
                try
                {
                    openFileStreamRead = File.OpenRead(SettingApp.WorkDirectory + "medical_term.dat");
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter deserializerObj = new BinaryFormatter();//сериализация файла
                    deserializerObj.Binder = new LibraryBinder();
                    ListTermins = (List<String>)deserializerObj.Deserialize(openFileStreamRead);//запись сериализованных данных в 
                }
                catch (Exception e)
                {
                    DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                    MessageBox.Show(e.Message + "\n\r" + e.StackTrace);
                }
                finally
                {
                    if (openFileStreamRead != null)
                        openFileStreamRead.Close();
                }
            }
            else
            {
                // Defaults apply only when the file is missing; an existing file that fails to
                // deserialize leaves the list empty.
                ListTermins.AddRange(sDefault);
            }
            // Runs in both branches, so the term box is always filled after loading.
            FillListBoxTerm();
        }//LoadBasaTermins()
        private void SaveMassiveCertificate()
        {
            Stream openFileStreamWrite = null;
            try
            {
                openFileStreamWrite = File.OpenWrite(SettingApp.WorkDirectory + "medical_certificate.dat");
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializerObj = new BinaryFormatter();//инициализация исполняющего сериализующего класса
                // Writes the entire phrase list each time; no binder is set because LibraryBinder
                // only matters when reading.
                serializerObj.Serialize(openFileStreamWrite, this.listObj);//сериализация
            }
            catch (Exception e)
            {
                DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(e.Message + "\n\r" + e.StackTrace);
            }
            finally
            {
                if (openFileStreamWrite != null)
                    openFileStreamWrite.Close();
            }
        }//SaveMassiveCertificate()
        private void toolStripButtonAddRecord_Click(object sender, EventArgs e)
        {
            // An empty key is refused, because the key is what identifies the record in listBox1.
            if (toolStripTextBoxKey.Text != "")
            {
                try
                {
                    // A new key appends a record. An existing key overwrites only that record's
                    // text. For example, with keys "A" and "B", saving "B" again gives IndexOf 1,
                    // and listObj[1][1] is replaced.
                    if (!listBox1.Items.Contains(toolStripTextBoxKey.Text))
                    {
                        string[] newrecord = new string[2];
                        newrecord[0] = toolStripTextBoxKey.Text;
                        newrecord[1] = richTextBoxShow.Text;
                        listObj.Add(newrecord);
                        // The list box is rebuilt only for a new key; in the overwrite branch the
                        // key set does not change.
                        FillListBoxKey();
                    }
                    else
                    {
                        int iIndex = listBox1.Items.IndexOf(toolStripTextBoxKey.Text);
                        listObj[iIndex][1] = richTextBoxShow.Text;
                    }
                    // Saved in both branches, so the file always matches listObj after a
                    // successful add.
                    SaveMassiveCertificate();
                }
                catch (Exception Ex)
                {
                    DiagnosticLog.WriteEntry(Ex.Message + "\n\r" + Ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                    MessageBox.Show(Ex.Message + "\n\r" + Ex.StackTrace);
                }
            }
            else
            {
                MessageBox.Show("Необходимо указать ключ добавляемой записи.");
            }
        }//toolStripButtonAddRecord_Click()
        private void FillListBoxKey()
        {
            // Clearing the items leaves no selection, so the check below always selects the first
            // record after a rebuild.
            listBox1.Items.Clear();
            if (listObj.Count > 0)
            {
                foreach (string[] record in listObj)
                {
                    listBox1.Items.Add(record[0]);
                }
                if (listBox1.SelectedIndex < 0)
                {
                    // Setting the index also raises SelectedIndexChanged, which loads the key and
                    // the text; the next line sets the text directly as well.
                    listBox1.SelectedIndex = 0;
                    richTextBoxShow.Text = listObj[listBox1.SelectedIndex][1];
                }
            }
        }//FillListBoxKey()

        private void toolStripButtonDeleteRecord_Click(object sender, EventArgs e)
        {
            try
            {
                int iTemp = listBox1.SelectedIndex;
                // With no selection the index is -1 and RemoveAt throws; the catch logs and shows
                // the error, and nothing is saved.
                listObj.RemoveAt(listBox1.SelectedIndex);
                if (iTemp > 0)
                {
                    listBox1.SelectedIndex = iTemp - 1;
                }
                else listBox1.SelectedIndex = 0;
                // The rebuild clears the box, so the first remaining record ends up selected and
                // shown; saving comes after the in-memory list and box are updated.
                FillListBoxKey();
                SaveMassiveCertificate();
            }
            catch (Exception Ex)
            {
                DiagnosticLog.WriteEntry(Ex.Message + "\n\r" + Ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(Ex.Message + "\n\r" + Ex.StackTrace);
            }
        }//toolStripButtonDeleteRecord_Click()

        private void toolStripButtonNewRecord_Click(object sender, EventArgs e)
        {
            // Clears the editor and the key, so the next add uses whatever new key is typed and
            // appends a record.
            richTextBoxShow.Clear();
            toolStripTextBoxKey.Clear();
        }//toolStripButtonNewRecord_Click

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The handler also fires when the box is cleared during a rebuild, leaving index
                // -1; returning here avoids indexing listObj with it.
                if (listBox1.SelectedIndex < 0) return;
                toolStripTextBoxKey.Text = listObj[listBox1.SelectedIndex][0];
                richTextBoxShow.Text = listObj[listBox1.SelectedIndex][1];
            }
            catch (Exception Ex)
            {
                DiagnosticLog.WriteEntry(Ex.Message + "\n\r" + Ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(Ex.Message + "\n\r" + Ex.StackTrace);
            }
        }//listBox1_SelectedIndexChanged

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The button's DialogResult is OK, so the form closes right after this handler and the
            // caller picks up the text.
            sResult = richTextBoxShow.Text;
        }

        private void SaveMassiveTermin()
        {
            Stream openFileStreamWrite = null;
            try
            {
                openFileStreamWrite = File.OpenWrite(SettingApp.WorkDirectory + "medical_term.dat");
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializerObj = new BinaryFormatter();//инициализация исполняющего сериализующего класса
                // Writes the whole term list in its current (unsorted) order.
                serializerObj.Serialize(openFileStreamWrite, this.ListTermins);//сериализация
            }
            catch (Exception e)
            {
                DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(e.Message + "\n\r" + e.StackTrace);
            }
            finally
            {
                if (openFileStreamWrite != null)
                    openFileStreamWrite.Close();
            }
        }//SaveMassiveTermin()

        private void ButtonDelTermin_Click(object sender, EventArgs e)
        {
            try
            {
                // The box is sorted, so the selected term is looked up by its text in ListTermins.
                // For example, with ListTermins ["ритм","аритмия"] the box shows "аритмия" first;
                // selecting it gives IndexOf 1. With no selection Items[-1] throws, and the catch
                // reports it.
                string sSelect = (string)listBoxTermin.Items[listBoxTermin.SelectedIndex];
                int iTemp = ListTermins.IndexOf(sSelect);
                ListTermins.RemoveAt(iTemp);
                if (listBoxTermin.SelectedIndex > 0)
                {
                    listBoxTermin.SelectedIndex = iTemp - 1;
                }
                else listBoxTermin.SelectedIndex = 0;

                // The file is written before the box is rebuilt; the rebuild then selects the
                // first sorted term.
                SaveMassiveTermin();
                FillListBoxTerm();
            }
            catch (Exception Ex)
            {
                DiagnosticLog.WriteEntry(Ex.Message + "\n\r" + Ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(Ex.Message + "\n\r" + Ex.StackTrace);
            }
        }

        private void ButtonAddTermin_Click(object sender, EventArgs e)
        {
            if (TextBoxTermin.Text != "")
            {
                try
                {
                    // The duplicate check is an exact string match against the shown items; a
                    // duplicate is ignored silently, with no message.
                    if (!listBoxTermin.Items.Contains(TextBoxTermin.Text))
                    {
                        ListTermins.Add(TextBoxTermin.Text);
                        FillListBoxTerm();
                        SaveMassiveTermin();
                    }
                }
                catch (Exception Ex)
                {
                    DiagnosticLog.WriteEntry(Ex.Message + "\n\r" + Ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                    MessageBox.Show(Ex.Message + "\n\r" + Ex.StackTrace);
                }
            }
            else
            {
                MessageBox.Show("Отсутствует текст для добавления в список терминов.");
            }
        }

        private void buttonInsertTermin_Click(object sender, EventArgs e)
        {
            try
            {
                // The term goes through the clipboard so that Paste inserts it at the caret,
                // replacing any selected text. This also replaces whatever the user had on the
                // clipboard. With no term selected the cast gives null and the call fails into the
                // catch.
                Clipboard.SetDataObject((string)listBoxTermin.SelectedItem);
                richTextBoxShow.Paste();
            }
            catch (Exception Ex)
            {
                DiagnosticLog.WriteEntry(Ex.Message + "\n\r" + Ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(Ex.Message + "\n\r" + Ex.StackTrace);
            }
        }

        private void FillListBoxTerm()
        {
            listBoxTermin.Items.Clear();
            if (ListTermins.Count > 0)
            {
                foreach (string Termin in ListTermins)
                {
                    // The box sorts items as they are added, so item 0 below is the alphabetically
                    // first term, not ListTermins[0].
                    listBoxTermin.Items.Add(Termin);
                }
                if (listBoxTermin.SelectedIndex < 0)
                {
                    listBoxTermin.SelectedIndex = 0;
                }

            }
        }//FillListBoxTerm()
        private void MenuItemImportDisk_Click(object sender, EventArgs e)
        {
            string sNameF = null;
            try
            {
                // Only a file named exactly medical_term.dat is accepted; picking any other name
                // does nothing, without a message.
                if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK && openFileDialog1.SafeFileName == "medical_term.dat")
                {
                    sNameF = openFileDialog1.FileName;
                    AddTerminsFromFile(sNameF);
                }
            }           
             catch (Exception Ex)
            {
                DiagnosticLog.WriteEntry(Ex.Message + "\n\r" + Ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(Ex.Message + "\n\r" + Ex.StackTrace);
            }
        }//MenuItemImportDisk_Click

        /// <summary>
        /// Merges terms from another serialized term file into ListTermins. Existing terms are kept
        /// and only missing ones are appended: current ["ритм"] plus file ["ритм","ЭОС"] gives
        /// ["ритм","ЭОС"]. An empty file list changes nothing and saves nothing.
        /// </summary>
        private void AddTerminsFromFile(string sNameF)
        {
            Stream openFileStreamRead = null;
            try
            {
                openFileStreamRead = File.OpenRead(sNameF);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter deserializerObj = new BinaryFormatter();//сериализация файла
                // The same binder as on load, so a file holding any other type fails with
                // SerializationException and is reported by the catch.
                deserializerObj.Binder = new LibraryBinder();
                List<String> NewList = (List<String>)deserializerObj.Deserialize(openFileStreamRead);//запись сериализованных данных в 
                if (NewList.Count > 0)
                {
                    foreach (String sNew in NewList)
                    {
                        if (!ListTermins.Contains(sNew)) ListTermins.Add(sNew);
                    }
                    FillListBoxTerm();
                    SaveMassiveTermin();
                }
            }
            catch (Exception Ex)
            {
                DiagnosticLog.WriteEntry(Ex.Message + "\n\r" + Ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(Ex.Message + "\n\r" + Ex.StackTrace);
            }
            finally
            {
                if (openFileStreamRead != null)
                    openFileStreamRead.Close();
            }
        }//AddTerminsFromFile
        private void MenuItemImportWeb_Click(object sender, EventArgs e)
        {
            // Server settings, a local temporary path and the remote file name are passed to the
            // update form. The temporary file is read only when that form returns OK.
            FormUpdateExpert formUpdate = new FormUpdateExpert(SettingApp.set.FtpServer, SettingApp.set.FtpDir, SettingApp.set.FtpUser, SettingApp.set.FtpPassword, SettingApp.WorkDirectory+"medical_term.tmp", "medical_term.dat");
            DialogResult res = formUpdate.ShowDialog();
            if (res == DialogResult.OK)
            {
                AddTerminsFromFile(SettingApp.WorkDirectory + "medical_term.tmp");
            }
        }//MenuItemImportWeb_Click

        private void MenuItemExport_Click(object sender, EventArgs e)
        {
            int iCount = 0;
            string sFolder = null;
            try
            {
                // Nothing is exported if the local term file does not exist or the folder dialog
                // is cancelled; both cases end in the "nothing written" warning.
                if (System.IO.File.Exists(SettingApp.WorkDirectory + "medical_term.dat") && folderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK) 
                {
                    sFolder = folderBrowserDialog1.SelectedPath;
                    try
                    {
                        // File.Copy without an overwrite flag throws when the target exists, so an
                        // old copy is deleted first.
                        if (System.IO.File.Exists(sFolder + "\\medical_term.dat"))
                            System.IO.File.Delete(sFolder + "\\medical_term.dat");
                        System.IO.File.Copy(SettingApp.WorkDirectory + "medical_term.dat", sFolder + "\\medical_term.dat");
                        iCount++;
                    }
                    catch (Exception e1)
                    {
                        // A copy failure is only shown here. iCount stays 0, so the warning
                        // message is shown afterwards too.
                        MessageBox.Show(e1.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                // iCount is 1 only after a successful copy; only the term file is copied.
                if (iCount > 0)
                {
                    MessageBox.Show("Библиотека терминов и фраз успешно скопирована в\n\r" + sFolder, "Выполнено", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                    MessageBox.Show("Ничего не записано на диск", "Отмена", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception Ex)
            {
                DiagnosticLog.WriteEntry(Ex.Message + "\n\r" + Ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(Ex.Message + "\n\r" + Ex.StackTrace);
            }
        }

        //допускает при чтении файлов библиотеки только списки строк
        private sealed class LibraryBinder : SerializationBinder
        {
            /// <summary>
            /// Type.GetType with false returns null for a type it cannot find; null matches none of
            /// the allowed types, so an unknown type is rejected too. Only string, string arrays
            /// (one or two levels) and string lists pass; anything else stops deserialization with
            /// SerializationException.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == typeof(List<String>) || type == typeof(List<String[]>) || type == typeof(String) || type == typeof(String[]) || type == typeof(String[][]))
                    return type;
                throw new SerializationException("Недопустимый тип данных в файле библиотеки: " + typeName);
            }
        }//LibraryBinder
    }//FormLibraryDiagn
}//namespace ECG
