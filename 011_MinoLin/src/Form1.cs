/*
 * A hidden, fully transparent form that works as a command-line switch dispatcher: the constructor
 * that takes a string passes it to IXTELIOFun, which runs a fixed sequence of Helper calls for
 * that switch and then ends the process. The parameterless constructor exits at once. For
 * "-assign" and "-reassign", the CodeName returned by Helper.ModelBoost decides whether files in
 * Helper.ProfileFolder are moved into a newly created Helper.ProfilePath. Most switches swallow
 * exceptions, but "-assign" does not.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace MinoLin {
    public class Form1 : Form {
        /// <summary>
        /// Filled by Helper.ModelBoost through an out parameter; null and "skip" each select a
        /// different path in the switch below.
        /// </summary>
        string CodeName;
        /// <summary>
        /// Result of Helper.Identity(CodeName); it picks the one ProfileFolder subfolder whose XML
        /// files are migrated.
        /// </summary>
        string identity;
        private IContainer components;
        public Form1() {
            InitializeComponent();
            // Started without a switch, the process ends before doing any work.
            Environment.Exit(Environment.ExitCode);
        }
        public Form1(string parameter) {
            InitializeComponent();
            // Does not return normally, because IXTELIOFun always ends with Environment.Exit.
            IXTELIOFun(parameter);
        }
        /// <summary>
        /// The match is exact and case-sensitive, so "-Assign" or any unknown value falls to
        /// default and only exits.
        /// </summary>
        private void IXTELIOFun(string paramenter) {
            switch (paramenter) {
                case "-RS":
                    Helper.RestoreToDefault();
                    break;
                case "-assign":
                    // NB() true takes the notebook path; otherwise the desktop cleanup sequence
                    // below runs instead.
                    if (Helper.NB() == true) {
                        Helper.WimRestore();
                        // CodeName must be set here before RemoveItetool receives it.
                        Helper.ModelBoost(out CodeName);
                        Helper.RemoveItetool(CodeName);
                        // A notebook with no CodeName is treated like a desktop and gets the same
                        // removal sequence.
                        if (CodeName != null) {
                            Helper.WmiSetting((Application.StartupPath + "\\" + "acpimof.dll"));
                            // An existing ProfilePath acts as the marker that migration already
                            // ran, so a rerun moves nothing and skips RemoveProfile.
                            if (Directory.Exists(Helper.ProfilePath) == false) {
                                // "skip" creates no folder and moves no files, but RemoveProfile
                                // still runs.
                                if (CodeName != "skip") {
                                    Directory.CreateDirectory(Helper.ProfilePath);
                                    identity = Helper.Identity(CodeName);
                                    //Version.xml移動
                                    if (File.Exists(Helper.ProfileFolder + "ver.xml") == true) {
                                        // ProfileFolder is joined without a separator, so it must
                                        // end with a backslash; ProfilePath gets one added.
                                        FileInfo moveVerFileTo = new FileInfo(Helper.ProfileFolder + "ver.xml");
                                        // Moving ver.xml first keeps it out of the file list read
                                        // on the next lines.
                                        moveVerFileTo.MoveTo(Helper.ProfilePath + "\\" + "ver.xml");
                                    }
                                    //standard,custom置移
                                    string[] files = Directory.GetFiles(Helper.ProfileFolder);
                                    for (int i = 0; i < files.Length; i++) {
                                        FileInfo moveFileTo = new FileInfo(files[i]);
                                        moveFileTo.MoveTo(Helper.ProfilePath + "\\" + moveFileTo.Name);
                                    }
                                    //profiles 其他設定模式檔(若有要複製的資料夾，則複製檔案到新目錄)
                                    foreach (DirectoryInfo origin in new DirectoryInfo(Helper.ProfileFolder).GetDirectories()) {
                                        if (origin.Name == identity) {
                                            files = Directory.GetFiles(origin.FullName, "*.xml");
                                            foreach (var file in files) {
                                                FileInfo moveFileTo = new FileInfo(file);
                                                moveFileTo.MoveTo(Helper.ProfilePath + "\\" + moveFileTo.Name);
                                            }
                                        }
                                    }
                                }
                                // Runs after the migration, so the source files are gone from
                                // ProfileFolder before profile removal.
                                Helper.RemoveProfile();
                            }
                            Helper.NotBelongNB();
                            Helper.SettingNB();
                            Helper.SDpatch();
                            Helper.ImgResetPatch();
                            Helper.NewPantone();
                            // Called with true here; "-K2" calls it with false.
                            Helper.GprocSrvc(true);
                        }
                        else {
                            Helper.RemoveProfile();
                            Helper.RemoveColor();
                            Helper.RemoveOSD();
                            Helper.NotBelongDT();
                            Helper.SettingDT();
                        }
                        // Runs for both notebook outcomes, but not on the non-notebook path.
                        Helper.PatchHDR();
                    }
                    else {
                        Helper.RemoveProfile();
                        Helper.RemoveColor();
                        Helper.RemoveOSD();
                        Helper.NotBelongDT();
                        Helper.SettingDT();
                    }
                    // Runs at the end of every "-assign" path.
                    Helper.RemoveGen1Wim();
                    break;
                case "-ATSK":
                    try {
                        // The task definition is read from the executable's folder and the task is
                        // registered under the name GCC.
                        string temp_path = Application.StartupPath + "\\" + "GCCTSK.xml";
                        Process schtask = Process.Start("schtasks", "/create /xml " + "\"" + temp_path + "\"" + " /tn GCC");
                        // Waiting keeps the XML file in place until schtasks has finished reading
                        // it; it is deleted whatever the result.
                        schtask.WaitForExit();
                        if (File.Exists(temp_path) == true) {
                            File.Delete(temp_path);
                        }
                    }
                    catch { }
                    break;
                case "-agree":
                    Helper.ImgPacking();
                    break;
                // Repeats the "-assign" migration without WimRestore, RemoveItetool or the
                // settings calls, with all errors swallowed.
                case "-reassign":
                    if (Helper.NB()) {
                        try {
                            Helper.ModelBoost(out CodeName);
                            // Both conditions must hold: a CodeName exists and no migrated profile
                            // folder exists yet.
                            if (CodeName != null && !Directory.Exists(Helper.ProfilePath)) {
                                if (CodeName != "skip") {
                                    Directory.CreateDirectory(Helper.ProfilePath);
                                    identity = Helper.Identity(CodeName);
                                    //Version.xml移動
                                    if (File.Exists(Helper.ProfileFolder + "ver.xml")) {
                                        FileInfo moveVerFileTo = new FileInfo(Helper.ProfileFolder + "ver.xml");
                                        moveVerFileTo.MoveTo(Helper.ProfilePath + "\\" + "ver.xml");
                                    }
                                    //standard,custom置移
                                    string[] files = Directory.GetFiles(Helper.ProfileFolder);
                                    for (int i = 0; i < files.Length; i++) {
                                        FileInfo moveFileTo = new FileInfo(files[i]);
                                        moveFileTo.MoveTo(Helper.ProfilePath + "\\" + moveFileTo.Name);
                                    }
                                    //profiles 其他設定模式檔(若有要複製的資料夾，則複製檔案到新目錄)
                                    foreach (DirectoryInfo origin in new DirectoryInfo(Helper.ProfileFolder).GetDirectories()) {
                                        if (origin.Name == identity) {
                                            files = Directory.GetFiles(origin.FullName, "*.xml");
                                            foreach (var file in files) {
                                                FileInfo moveFileTo = new FileInfo(file);
                                                moveFileTo.MoveTo(Helper.ProfilePath + "\\" + moveFileTo.Name);
                                            }
                                        }
                                    }
                                }
                                Helper.RemoveProfile();
                            }
                        }
                        catch { }
                    }
                    break;
                case "-fileremove":
                    if (Helper.NB() == true) {
                        try {
                            Helper.RemoveProfile();
                        }
                        catch { }
                    }
                    break;
                case "-K2":
                    try {
                        // The two processes are stopped before their OSD data is removed and
                        // GprocSrvc is turned off.
                        Helper.KillProcess("OSDwindow");
                        Helper.KillProcess("IxtelioFd");
                        Helper.RemoveOSD();
                        Helper.GprocSrvc(false);
                    }
                    catch { }
                    break;
                case "-K3":
                    try {
                        Helper.KillProcess("GCC");
                        Helper.WimBackup();
                    }
                    catch { }
                    break;
                case "-K4":
                    try {
                        // Same work as "-K3", but only when IsPelmezoExist reports true.
                        if (Helper.IsPelmezoExist()) {
                            Helper.KillProcess("GCC");
                            Helper.WimBackup();
                        }
                    }
                    catch { }
                    break;
                case "-B1":
                    Helper.WimBackup();
                    break;
                case "-work":
                    try {
                        Helper.WmiSetting((Application.StartupPath + "\\" + "acpimof.dll"));
                        // "-t 0" restarts Windows with no delay right after the WMI setting is
                        // applied.
                        Process.Start("shutdown.exe", "-r -t 0");
                    }
                    catch { }
                    break;
                case "-RP":
                    try {
                        Helper.PG_Key();
                    }
                    catch { }
                    break;
                case "-HDR":
                    Helper.PatchHDR();
                    break;
                case "-PR":
                    try {
                        Helper.ProfileReset();
                    }
                    catch { }
                    break;
                default:
                    break;
            }
            // Every switch, including unknown ones, ends the process here.
            Environment.Exit(Environment.ExitCode);
        }
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Zero opacity, no border and no taskbar entry keep the form invisible while a switch
        /// runs.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(13F, 24F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(114, 78);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "Form1";
            this.Opacity = 0D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "MinoLin";
            this.ResumeLayout(false);
        }
    }
}
