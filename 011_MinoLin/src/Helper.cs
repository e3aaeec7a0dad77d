using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Windows.Forms;
using Microsoft.Win32;

namespace MinoLin {
    /// <summary>
    /// The set-up steps behind Form1's switches. MinoLin.exe lies in the notebook plug-in's folder Lib\GBT_Notebook
    /// of the installed program (013 starts it from there), so what it works on lies beside it: boost (the shipped
    /// mode profiles), a folder named after the machine model (the profiles 013 reads), Recovery (the recovery image
    /// 013 reads), color and Itetool; the alert agent lies in Lib\MB.TORDARA.EZTune.
    /// Settings go to HKCU\SOFTWARE\GCC, the key 013 reads (ComData.regPath). Windows tools are started by name.
    /// </summary>
    static class Helper {
        const string RegPath = "SOFTWARE\\GCC";
        static string Dir => Application.StartupPath;
        static string Recovery => Dir + "\\Recovery";
        // Outside the program folder, so the image outlives an uninstall.
        static string Backup => Environment.GetEnvironmentVariable("ProgramData") + "\\GCC\\Recovery";

        public static string ProfileFolder => Dir + "\\boost\\";
        public static string ProfilePath => Dir + "\\" + Model();

        /// <summary>The model as 013 reads it: HKCU\SOFTWARE\GCC ModelName ("model,family") before WMI's model.</summary>
        static string Model() {
            object reg = Registry.CurrentUser.OpenSubKey(RegPath)?.GetValue("ModelName");
            return reg != null ? reg.ToString().Split(',')[0] : Wmi("Model")?.ToString().Trim();
        }

        static object Wmi(string property) {
            try {
                foreach (ManagementObject obj in new ManagementObjectSearcher("SELECT " + property + " FROM Win32_ComputerSystem").Get())
                    return obj[property];
            }
            catch { }
            return null;
        }

        /// <summary>A notebook model is named under SOFTWARE\GCC, or Windows reports a mobile system.</summary>
        public static bool NB() {
            return Registry.CurrentUser.OpenSubKey(RegPath)?.GetValue("ModelName") != null || Convert.ToInt32(Wmi("PCSystemType")) == 2;
        }

        public static bool IsPelmezoExist() {
            return File.Exists(Dir + "\\Pelmezo.ini");
        }

        /// <summary>The model; null when none is known, "skip" when no profiles were shipped.</summary>
        public static void ModelBoost(out string codeName) {
            codeName = Model();
            if (codeName != null && !Directory.Exists(ProfileFolder)) codeName = "skip";
        }

        /// <summary>The boost subfolder with the model's own mode files is named after the model.</summary>
        public static string Identity(string codeName) {
            return codeName;
        }

        /// <summary>WmiAcpi loads the MOF named here at the next start.</summary>
        public static void WmiSetting(string path) {
            Write(Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\WmiAcpi", "MofImagePath", path);
        }

        public static void KillProcess(string name) {
            foreach (Process p in Process.GetProcessesByName(name)) {
                p.Kill();
                p.WaitForExit();
            }
        }

        /// <summary>The service starts with Windows (2) or is disabled (4).</summary>
        public static void GprocSrvc(bool on) {
            Write(Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\GprocSrvc", "Start", on ? 2 : 4);
        }

        /// <summary>The keyboard tool serves known models only.</summary>
        public static void RemoveItetool(string codeName) {
            if (codeName == null) Delete("Itetool");
        }

        /// <summary>Drops the user's settings, so every page starts from its defaults.</summary>
        public static void RestoreToDefault() {
            Registry.CurrentUser.DeleteSubKeyTree(RegPath, false);
        }

        public static void WimBackup() {
            Export(Recovery, Backup);
        }

        public static void WimRestore() {
            Export(Backup, Recovery);
        }

        /// <summary>The backup of the earlier installation's image.</summary>
        public static void RemoveGen1Wim() {
            if (Directory.Exists(Backup)) Directory.Delete(Backup, true);
        }

        static void Export(string from, string to) {
            if (!Directory.Exists(from)) return;
            Directory.CreateDirectory(to);
            foreach (string wim in Directory.GetFiles(from, "*.wim"))
                Run("dism.exe", "/Export-Image /SourceImageFile:\"" + wim + "\" /SourceIndex:1 /DestinationImageFile:\"" + to + "\\" + Path.GetFileName(wim) + "\"");
        }

        /// <summary>Packs the installed program into the recovery image.</summary>
        public static void ImgPacking() {
            Directory.CreateDirectory(Recovery);
            Run("dism.exe", "/Capture-Image /ImageFile:\"" + Recovery + "\\GCC.wim\" /CaptureDir:\"" + Dir + "\" /Name:GCC");
        }

        /// <summary>Windows' reset uses the recovery image.</summary>
        public static void ImgResetPatch() {
            Run("reagentc.exe", "/setosimage /path \"" + Recovery + "\" /index 1");
        }

        /// <summary>The shipped profiles, once moved into the model's folder.</summary>
        public static void RemoveProfile() {
            Delete("boost");
        }

        /// <summary>The model's profiles go; 013 has them rebuilt from boost (-reassign) at its next start.</summary>
        public static void ProfileReset() {
            string model = Model();
            if (model != null) Delete(model);
        }

        public static void RemoveColor() {
            Delete("color");
        }

        /// <summary>The OSD program; -K2 ends it first.</summary>
        public static void RemoveOSD() {
            Delete("OSDwindow.exe");
        }

        /// <summary>Desktop only: the motherboard system-alert agent, laid out beside the tuning pages.</summary>
        public static void NotBelongNB() {
            Delete("..\\MB.TORDARA.EZTune\\GCCMbSensord.exe");
        }

        /// <summary>Notebook only: the notebook page, which the host then no longer loads.</summary>
        public static void NotBelongDT() {
            Delete("ucNotebook.dll");
        }

        public static void SettingNB() {
            Write(Registry.CurrentUser, RegPath, "Platform", "NB");
        }

        public static void SettingDT() {
            Write(Registry.CurrentUser, RegPath, "Platform", "DT");
        }

        public static void SDpatch() {
            Write(Registry.CurrentUser, RegPath, "SDpatch", 1);
        }

        /// <summary>013 writes its default colour profile (0) at its next start.</summary>
        public static void NewPantone() {
            Registry.CurrentUser.OpenSubKey(RegPath, true)?.DeleteValue("COLORPROFILE", false);
        }

        /// <summary>Windows plays HDR video.</summary>
        public static void PatchHDR() {
            Write(Registry.CurrentUser, "Software\\Microsoft\\Windows\\CurrentVersion\\VideoSettings", "EnableHDRForPlayback", 1);
        }

        /// <summary>Power Gear off, the value 013 writes for off.</summary>
        public static void PG_Key() {
            Write(Registry.CurrentUser, RegPath, "AutoPowerGear", "0");
        }

        static void Write(RegistryKey hive, string key, string name, object value) {
            using (RegistryKey k = hive.CreateSubKey(key)) k.SetValue(name, value);
        }

        static void Delete(string name) {
            string path = Dir + "\\" + name;
            if (Directory.Exists(path)) Directory.Delete(path, true);
            else if (File.Exists(path)) File.Delete(path);
        }

        static void Run(string tool, string arguments) {
            Process.Start(tool, arguments).WaitForExit();
        }
    }
}
