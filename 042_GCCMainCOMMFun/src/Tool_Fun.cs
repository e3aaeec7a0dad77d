using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using Microsoft.Win32;

namespace GCC_Main_COMM_Fun
{
    /// <summary>
    /// Shared helpers of the host: language, run folder, the settings under HKCU\SOFTWARE\GCC,
    /// processes and the download addresses.
    /// </summary>
    public static class Tool_Fun
    {
        public const string Key_Path = "SOFTWARE\\GCC";
        private const string Runonce_Path = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnce";

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>Software download server (setting "Web_Addr_SW", ends with "/").</summary>
        public static string Web_Addr_SW
        {
            get { return Get_From_Key("Web_Addr_SW", Download_Lib_Class.Get_DL_Server_Addr()); }
        }

        /// <summary>BIOS download folder (setting "Web_Addr_BIOS", ends with "/").</summary>
        public static string Web_Addr_BIOS
        {
            get { return Get_From_Key("Web_Addr_BIOS", Web_Addr_SW + "BIOS/"); }
        }

        /// <summary>Culture name such as "en-US"; "en-US" when the system gives none.</summary>
        public static string Get_System_Lang()
        {
            string Lang_Str = CultureInfo.CurrentUICulture.Name;
            return Lang_Str.Length == 0 ? "en-US" : Lang_Str;
        }

        /// <summary>The program's folder, without a trailing separator.</summary>
        public static string Get_Current_Run_Path()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        }

        public static void Reset_Current_Dir()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        public static string Get_From_Key(string Key_Name, string Default_Value)
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(Key_Path))
                return Convert.ToString(rk.GetValue(Key_Name, Default_Value));
        }

        public static int Get_From_Key(string Key_Name, int Default_Value)
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(Key_Path))
                return Convert.ToInt32(rk.GetValue(Key_Name, Default_Value));
        }

        public static void Save_To_Key(string Key_Name, string Value)
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(Key_Path))
                rk.SetValue(Key_Name, Value, RegistryValueKind.String);
        }

        public static void Save_To_Key(string Key_Name, int Value)
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(Key_Path))
                rk.SetValue(Key_Name, Value, RegistryValueKind.DWord);
        }

        /// <summary>True when another process of that name runs (this one is not counted).</summary>
        public static bool Check_Program(string Process_Name)
        {
            int Self_Id = Process.GetCurrentProcess().Id;
            foreach (Process mProcess in Process.GetProcessesByName(Process_Name))
            {
                if (mProcess.Id != Self_Id)
                    return true;
            }
            return false;
        }

        /// <summary>Kills every process of that name and waits for it to end; this process only with Kill_Self.</summary>
        public static void Kill_Process(string Process_Name, bool Kill_Self)
        {
            int Self_Id = Process.GetCurrentProcess().Id;
            foreach (Process mProcess in Process.GetProcessesByName(Process_Name))
            {
                if (mProcess.Id == Self_Id)
                    continue;
                try
                {
                    mProcess.Kill();
                    mProcess.WaitForExit(5000);
                }
                catch (Exception ex)
                {
                    Log_Fun.Save_to_Log("Kill_Process", ex.Message);
                }
            }
            if (Kill_Self)
                Process.GetCurrentProcess().Kill();
        }

        /// <summary>Removes the program's run-once start entry (value "GCC").</summary>
        public static void Delete_Runonce()
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(Runonce_Path, true))
                rk?.DeleteValue("GCC", false);
        }

        /// <summary>SID of the signed-in user running the program ("S-1-5-21-..."), the name of
        /// that user's branch under HKEY_USERS.</summary>
        public static string GetActiveUserSid()
        {
            return WindowsIdentity.GetCurrent().User.Value;
        }

        public static string Get_Size_Str(int Size_Byte)
        {
            if (Size_Byte > (1024 * 1024))
                return (Size_Byte / (1024 * 1024)).ToString() + "MB";
            if (Size_Byte > 1024)
                return (Size_Byte / 1024).ToString() + "KB";
            return Size_Byte.ToString() + "Byte";
        }
    }
}
