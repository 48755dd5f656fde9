using System;
using System.IO;
using System.Windows.Forms;

namespace ECG
{
    /// <summary>
    /// Summary description for TestListPatient.
    /// </summary>
    public static class TestListPatient
    {
        /// <summary>
        /// Returns the path of a newly dated patient folder, or null when the limit is not reached
        /// or the user cancels; any IO failure is rethrown wrapped.
        /// </summary>
        public static string testCountPatient(string currentDB, int nMaxPatientDB)
        {
            string lastDB = null;
            // проверяем сколько обследований в текущей базе. Если их уже больше (настройками), то создать
            try
            {
                DirectoryInfo curDB = new DirectoryInfo(currentDB);
                DirectoryInfo[] totPatient = curDB.GetDirectories();
                // Counts only subfolders, one per examination, so loose files never trigger the
                // limit; a limit of zero or less asks every time.
                if (totPatient.Length >= nMaxPatientDB)
                {
                    DialogResult resAsk = MessageBox.Show("Объем текущей БД пациентов превышает максимальный,\n\rустановленный в настройках.\n\rСоздать новую БД ?",
						"Контроль объема БД", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                    if (resAsk == DialogResult.OK)
                    {
                        // создать директорию новой БД
                        // корневой каталог БД пациентов
                        int pos = currentDB.LastIndexOf(Path.DirectorySeparatorChar);
                        // Drops the trailing part after the last separator; a path ending with a
                        // separator loses only that separator here.
                        string dirPDB = currentDB.Substring(0, pos);
                        // откусываем БД-х
                        pos = dirPDB.LastIndexOf(Path.DirectorySeparatorChar);
                        // текущая дата.
                        DateTime currentDate = DateTime.Today;
                        string currDate = currentDate.ToString("yyyyMMdd");
                        // последний каталог БД пациентов
                        lastDB = dirPDB.Substring(0, pos) + "\\" + currDate + "\\";
                        if (!Directory.Exists(lastDB))
                        {
                            Directory.CreateDirectory(lastDB);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
				throw new SystemException("Ошибка создания новой базы.", ex);
            }
            return lastDB;
        }
    }
}
