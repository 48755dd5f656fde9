/*
 * Finds the serial port of an attached device and keeps its name and description in static
 * properties. It gets the system's port names, then searches registry keys under
 * HKEY_LOCAL_MACHINE for device entries whose key names contain a product-id mask, and matches
 * each entry's "Device Parameters" PortName against the port list. Three masks are tried in a
 * fixed order and the first match wins; if none matches, COM1 is used when it exists, otherwise
 * null. SearchNameCurrentPort sets the shared statics rk and sKey before FindPID and TestKeysUSB
 * read them, so calling those two directly needs the same setup.
 */
using System;
using Microsoft.Win32;
using System.Collections;
using System.IO.Ports;

namespace DataConvert
{
    /// <summary>
    /// Класс поиска активного порта
    /// </summary>
    public class SearchComPort
    {
        #region nameCurrentPort
        private static String sNameCurrentPort = null;
        public static String NameCurrentPort
        {
            get { return sNameCurrentPort; }
            // Lets callers replace the name that SearchNameCurrentPort found.
            set { sNameCurrentPort = (String)value; }
        }
        #endregion

        #region Manufactore
        static private String sManufactore = null;
        public static string Manufactore
        {
            get { return sManufactore; }
        } 
        #endregion

        #region sNamesComPorts
        /// <summary>
        /// Filled by SearchNameCurrentPort. TestKeysUSB accepts only registry port names that
        /// appear in this list.
        /// </summary>
        public static String[] sNamesComPorts;
        #endregion

        #region sKeyUSB
        public static string sKeyUSB = "SYSTEM\\CurrentControlSet\\Enum\\USB";
        #endregion
        #region sKeyUSB_FTDI
        public static string sKeyUSB_FTDI = "SYSTEM\\CurrentControlSet\\Enum\\FTDIBUS";
        #endregion

        #region FindMask
        /// <summary>
        /// Выбор по маске
        /// </summary>
        /// <param name="sPid"></param>
        /// <returns></returns>
        static public ArrayList FindPID(string sPid)
        {
            // Needs rk and sKey to be set already. Subkey names are lowercased before the Contains
            // test, so sPid must be lowercase, and the returned names are lowercase. Any exception
            // clears the list, so a failure looks the same as no match.
            string  s1;
            ArrayList sSelect = new ArrayList();            
            try
            {
                subrk = rk.OpenSubKey(sKey);
                if (subrk != null)
                {
                    String[] sKeys = subrk.GetSubKeyNames();
                    if (sKeys.Length > 0)
                    {
                        foreach (String sb in sKeys)
                        {
                            s1 = sb.ToLower();
                            if ( s1.Contains(sPid) )
                            {
                                sSelect.Add(s1);
                            }
                        }
                    }
                }
            }
            catch
            {
                sSelect.Clear(); 
            }
            return sSelect;
        } 
        #endregion

        #region TestSettingDriverUSBExpress
        public static bool TestSettingDriverUSBExpress()
        {
            // The result is true only when a subkey name contains both "SIUSBXP" and "EA61". A
            // missing key or an unset rk throws inside the try, and the method returns false.
            bool flError = false;
            string sKeyDriverUsbExpress =
                "SOFTWARE\\Silicon Laboratories, Inc.\\Silicon Laboratories Driver Installations\\USBXpress";
             try
            {
               subrk = rk.OpenSubKey(sKeyDriverUsbExpress);
               String[] s = subrk.GetSubKeyNames();
               if (s.Length > 0)
               {
                   foreach (String sb in s)
                   {
                       if (sb.Contains("SIUSBXP") && sb.Contains("EA61"))
                       {
                           flError = true;
                           break;
                       }
                   }
               }
            }
            catch
            {} 
            return flError;
        } 
        #endregion

        #region SearchNameCurrentPort
        public static String SearchNameCurrentPort()
        {
            // Cleared first, so a search that finds nothing returns null.
            sNameCurrentPort = null;
            sManufactore = null;
            try
            {
                // With no ports listed, or when listing throws, it returns null at once without
                // touching the registry.
                sNamesComPorts = SerialPort.GetPortNames(); // название Com порта
                if (sNamesComPorts.Length == 0)
                    return sNameCurrentPort;
            }
            catch
            {
                return sNameCurrentPort;
            }
            try
            {
                rk = Registry.LocalMachine; // открытие ветки в HKEY_LOCAL_MACHINE
                sKey = sKeyUSB;
                // Masks are tried in order: "pid_ea60", then "pid_2303" under the USB key. It
                // returns as soon as one candidate yields a port.
                ArrayList SelectStr = FindPID("pid_ea60");
                String s;
                if (SelectStr.Count > 0)
                {
                    foreach (Object o in SelectStr)
                    {
                        s = (String)o;
                        TestKeysUSB( s );                        
                        if (sNameCurrentPort != null)
                            return sNameCurrentPort;
                    }
                }
                SelectStr = FindPID("pid_2303");
                if (SelectStr.Count > 0)
                {
                    foreach (Object o in SelectStr)
                    {
                        s = (String)o;
                        TestKeysUSB(s);
                        if (sNameCurrentPort != null)
                            return sNameCurrentPort;
                    }                
                }
                // sKey must change before FindPID and TestKeysUSB, since both read it.
                sKey = sKeyUSB_FTDI;
                SelectStr = FindPID("pid_6001");
                if (SelectStr.Count > 0)
                {
                    foreach (Object o in SelectStr)
                    {
                        s = (String)o;
                        TestKeysUSB(s);
                        if (sNameCurrentPort != null)
                            return sNameCurrentPort;
                    }
                }
            }
            catch (Exception ex)
            {
                // A registry error is logged and shown, the results are reset, and the COM1
                // fallback below still runs.
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                System.Windows.Forms.MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                sNameCurrentPort = null;
                sManufactore = null;
            }
            // The loop does not break, but a port list can match "COM1" only once.
            if (sNameCurrentPort == null)
            {
                foreach (String sPortName in sNamesComPorts)
                {
                    if (sPortName == "COM1")
                    {
                        sNameCurrentPort = sPortName;
                        sManufactore = "Стандартный порт";
                    }
                }
            }
            return sNameCurrentPort;
        } 
        #endregion

        #region TestUSBKeys
        /// <summary>
        /// Walks sKey\s\&lt;instance&gt;, reading DeviceDesc from each instance key and PortName
        /// from its "Device Parameters" subkey. Every instance whose PortName is in sNamesComPorts
        /// overwrites the statics, so the last matching instance under s wins. Subkeys that are
        /// missing are skipped.
        /// </summary>
        public static void TestKeysUSB(String s)
        {
            //Отфильтрованная маской строка
            String sKeyTestPid = sKey + "\\" + s;
            String sDeviceDesc = null;
            subrk = rk.OpenSubKey(sKeyTestPid);
            if (subrk != null)  // Проверка существования ветки
            {
                sKeys1 = subrk.GetSubKeyNames();
                if (sKeys1.Length > 0)
                {
                    foreach (String sSubKey in sKeys1)
                    {
                        sKeyTestPid = sKey + "\\" + s + "\\" + sSubKey;
                        subrk = rk.OpenSubKey(sKeyTestPid);
                        if (subrk != null)  // Проверка существования ветки 
                        {
                            sDeviceDesc = (String)subrk.GetValue("DeviceDesc");
                            sKeyTestPid = sKey + "\\" + s + "\\" + sSubKey + "\\Device Parameters";
                            subrk = rk.OpenSubKey(sKeyTestPid);
                            if (subrk != null)  // Проверка существования ветки 
                            {
                                String sComPortName = (String)subrk.GetValue("PortName");
                                if (sComPortName != null)
                                {
                                    foreach (String sPortName in SearchComPort.sNamesComPorts)
                                    {
                                        if (sComPortName == sPortName)
                                        {
                                            SearchComPort.sNameCurrentPort = sComPortName;
                                            SearchComPort.sManufactore = sDeviceDesc;
                                        }
                                    }
                                }
                            }
                        }
                    }    
                }
            }
        }
        #endregion
        #region Переменные класса
        //Раздел реестра HKLM определен в базовом классе Registry
        public static RegistryKey rk;
        private static RegistryKey subrk = null;
        public static string sKey;
        private static String[] sKeys1 = null;
        #endregion
    }
}
