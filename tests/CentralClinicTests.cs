/*
 * Tests for the CentralClinic dialog that drive it through reflection: Field reads its private
 * controls and data objects, Call invokes its private handlers, and clicking btnOK makes it save.
 * The constructor points SettingApp.WorkDirectory and SettingApp.set at a fresh temp folder, so
 * every file the dialog writes on OK lands there, and Dispose restores both and deletes the
 * folder. Each test body runs inside UiThread.Invoke because it creates and shows WinForms
 * controls. A test edits the data, presses OK, then reopens the form or reads the saved file to
 * check what persisted.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Xunit;

namespace ECG.Tests
{
    /// <summary>
    /// The ECG attributes dialog (CentralClinic): the regions file and the pathology list it saves on OK.
    /// Each test works in its own temporary work directory and settings file.
    /// </summary>
    public class CentralClinicTests : IDisposable
    {
        readonly string dir;
        /// <summary>
        /// Field initializers run before the constructor body, so these capture the real values
        /// before the constructor replaces them, and Dispose can put them back.
        /// </summary>
        readonly string oldWorkDirectory = SettingApp.WorkDirectory;
        readonly SettingsECG oldSet = SettingApp.set;

        public CentralClinicTests()
        {
            // The trailing separator is needed because the tests build paths by plain
            // concatenation, such as dir + "settings.txt".
            dir = Path.Combine(Path.GetTempPath(), "ecg-clinic-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            SettingApp.WorkDirectory = dir;
            SettingApp.set = new SettingsECG(dir + "settings.txt");
        }

        public void Dispose()
        {
            SettingApp.WorkDirectory = oldWorkDirectory;
            SettingApp.set = oldSet;
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A misspelled name makes GetField return null, and the call then fails with
        /// NullReferenceException rather than a clear message.
        /// </summary>
        static T Field<T>(CentralClinic f, string name)
        {
            return (T)typeof(CentralClinic).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
        }

        static void Call(CentralClinic f, string name, params object[] args)
        {
            // Arguments are passed in order and must match the private method's parameters; an
            // exception inside it arrives wrapped in TargetInvocationException.
            typeof(CentralClinic).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, args);
        }

        [Fact]
        public void RegionsSavedByOkAreReadBackOnReopen()
        {
            UiThread.Invoke(() => {
            // The regions file is expected in the work directory the constructor set, which is the
            // only place the test looks for it.
            string file = dir + SettingApp.sNameFilePointsSendEKG;
            using (CentralClinic f = new CentralClinic())
            {
                f.Show();
                DataTable regions = Field<DataTable>(f, "dataTable1");
                DataRow r = regions.NewRow();
                r["Район"] = "Север";
                regions.Rows.Add(r);
                // Table names follow the pattern the tests rely on: tablefap_ plus the region, and
                // tableassist_ plus the region, an underscore and the FAP name.
                Call(f, "AddNewTableFap", "tablefap_Север");
                Call(f, "AddRowInTableFap", "tablefap_Север", "ФАП Озёрный");
                Call(f, "AddNewTableAssist", "tableassist_Север_ФАП Озёрный");
                Call(f, "AddRowInTableAssist", "tableassist_Север_ФАП Озёрный", "Иванова А.П.", "телефон");
                // OK is clicked while the form is still open; the using block disposes it
                // afterwards.
                Field<Button>(f, "btnOK").PerformClick();
            }

            using (Stream s = File.OpenRead(file))
            {
                // The form's own binder must accept what its OK wrote (else the reopened form stops on an error box).
                BinaryFormatter bf = new BinaryFormatter();
                // The private nested DataSetBinder is created by Activator, so it must have a
                // parameterless constructor.
                bf.Binder = (System.Runtime.Serialization.SerializationBinder)Activator.CreateInstance(
                    typeof(CentralClinic).GetNestedType("DataSetBinder", BindingFlags.NonPublic));
                bf.Deserialize(s);
            }
            // The appended 200000 zero bytes make the file at least that long, and the length
            // check after the second OK fails unless saving shortens the file.
            using (Stream s = new FileStream(file, FileMode.Append))
                s.Write(new byte[200000], 0, 200000); // an older, longer file: the next OK must not leave its tail

            using (CentralClinic f = new CentralClinic())
            {
                f.Show();
                DataSet ds = Field<DataSet>(f, "dataSet1");
                // Select with no filter returns every row; besides the added region, the test
                // expects the row Район1, which it never added.
                Assert.Equal(new object[] { "Район1", "Север" }, Array.ConvertAll(ds.Tables["Table1"].Select(), row => row["Район"]));
                Assert.Equal(new object[] { "ФАП Озёрный" }, ds.Tables["tablefap_Север"].Rows[0].ItemArray);
                Assert.Equal(new object[] { "Иванова А.П.", "телефон" }, ds.Tables["tableassist_Север_ФАП Озёрный"].Rows[0].ItemArray);
                Assert.Equal("Район1", Field<DataGridView>(f, "dataGridViewRegion").Rows[0].Cells[0].Value);
                Field<Button>(f, "btnOK").PerformClick();
            }
            Assert.True(new FileInfo(file).Length < 200000);
            });
        }

        [Fact]
        public void RegionTypedIntoTheNewRowAndEnterIsSaved()
        {
            UiThread.Invoke(() => {
            using (CentralClinic f = new CentralClinic())
            {
                f.Show();
                DataGridView g = Field<DataGridView>(f, "dataGridViewRegion");
                g.Focus();
                // Editing goes through the new row as a user would: make its cell current, start
                // editing, type into the editing control, then press Enter.
                g.CurrentCell = g.Rows[g.NewRowIndex].Cells[0];
                g.BeginEdit(true);
                g.EditingControl.Text = "Север";
                typeof(DataGridView).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(g, new object[] { Keys.Enter });
                // DoEvents lets queued messages from the Enter key run before OK saves.
                Application.DoEvents();
                Field<Button>(f, "btnOK").PerformClick();
            }
            using (CentralClinic f = new CentralClinic())
            {
                f.Show();
                DataSet ds = Field<DataSet>(f, "dataSet1");
                Assert.Equal(new object[] { "Район1", "Север" }, Array.ConvertAll(ds.Tables["Table1"].Select(), row => row["Район"]));
                // The region typed by hand is expected to get its own FAP table holding ФАП1,
                // which the test never adds.
                Assert.Equal(new object[] { "ФАП1" }, ds.Tables["tablefap_Север"].Rows[0].ItemArray);
            }
            });
        }

        [Fact]
        public void DeletingFapRemovesItsAssistantsTable()
        {
            UiThread.Invoke(() => {
            using (CentralClinic f = new CentralClinic())
            {
                f.Show();
                DataSet ds = Field<DataSet>(f, "dataSet1");
                Call(f, "AddRowInTableFap", "tablefap_Район1", "ФАП2");
                Call(f, "AddNewTableAssist", "tableassist_Район1_ФАП2");
                DataGridView fap = Field<DataGridView>(f, "dataGridViewFAP");
                DataGridViewRow row = null;
                foreach (DataGridViewRow gr in fap.Rows)
                    if ("ФАП2".Equals(gr.Cells[0].Value)) row = gr;

                // The handler is called directly with the grid row found above; if no row matched,
                // it receives null.
                Call(f, "dataGridViewFAP_UserDeletingRow", fap, new DataGridViewRowCancelEventArgs(row));

                Assert.False(ds.Tables.Contains("tableassist_Район1_ФАП2"));
                // Only the deleted FAP's assistants table goes; the other FAP's table in the same
                // region must stay.
                Assert.True(ds.Tables.Contains("tableassist_Район1_ФАП1"));
            }
            });
        }

        [Fact]
        public void AddedPathologyIsSavedToPathologiesXml()
        {
            UiThread.Invoke(() => {
            using (CentralClinic f = new CentralClinic())
            {
                f.Show();
                Field<TabControl>(f, "tabControl1").SelectedTab = Field<TabPage>(f, "tpPathologies");
                // The same button first offers a new entry with a free code, then adds it on the
                // second click.
                f.btPatAddSave.PerformClick(); // «Добавить новую»: a free code is offered
                Field<TextBox>(f, "txtPatName").Text = "Синусовая тахикардия";
                Field<RichTextBox>(f, "rtbPatDescription").Text = "ЧСС выше 90";
                f.btPatAddSave.PerformClick(); // «Добавить»
                Field<Button>(f, "btnOK").PerformClick();
            }

            ListOfPathology list = ListOfPathology.LoadListOfPathologies(dir + "pathologies.xml");
            Pathology p = list.GetPathologyByName("Синусовая тахикардия");
            Assert.NotNull(p);
            // The new entry is expected to get code 12, and the list is expected to hold 12
            // entries in all.
            Assert.Equal(12, p.Code);
            Assert.Equal("ЧСС выше 90", p.Description);
            Assert.Equal(12, list.Pathologies.Count);
            });
        }
    }
}
