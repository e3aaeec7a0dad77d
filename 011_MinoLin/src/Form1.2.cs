/*
 * Hidden form that dispatches on one command-line switch: the string constructor passes the switch
 * to IXTELIOFun, which runs a fixed sequence of Helper calls for that switch and then ends the
 * process. The parameterless constructor ends the process right after building the form, so only
 * the string constructor does any work. Cases -K2, -K3, -K4, -ATSK, -work, -RP and -PR swallow any
 * exception in an empty catch, so the process still exits normally. Cases -RS, -assign, -agree,
 * -B1 and -HDR have no such catch.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;


using System.IO;
using Microsoft.Win32;

namespace MinoLin
{
    public class Form1 : Form
    {
        String identity;
        private IContainer components;
        public Form1()
        {
            InitializeComponent();
            // Exits with the current exit code straight after building the form, so nothing runs
            // without a switch.
            Environment.Exit(Environment.ExitCode);
        }

        /// <summary>
        /// Filled only by Helper.ModelBoost in the -assign path; a null value there selects the
        /// second sequence of calls.
        /// </summary>
        String CodeName;
        public Form1(String parameter)
        {
            InitializeComponent();
            IXTELIOFun(parameter);
        }

        /// <summary>
        /// Any switch not listed, including null, matches no case and goes straight to the process
        /// exit at the end.
        /// </summary>
        private void IXTELIOFun(String paramenter)
        {
            switch (paramenter)
            {
                case "-RS":
                    Helper.RestoreToDefault();
                    break; 
                case "-assign":
                    
                    // When NB() is false, the second sequence of calls runs without the WimRestore
                    // or ModelBoost steps.
                    if (Helper.NB())
                    {

                        #region 判断入口
                        Helper.WimRestore(); 
                        Helper.ModelBoost(out CodeName);

                        // Runs before the null check, so it receives CodeName even when ModelBoost
                        // left it null.
                        Helper.RemoveItetool(CodeName);

                        if (CodeName != null)
                        {
                            Helper.WmiSetting(Application.StartupPath + @"\acpimof.dll");
                            Helper.NotBelongNB();
                            Helper.SettingNB();

                            Helper.SDpatch();
                            Helper.ImgResetPatch();
                            Helper.NewPantone();
                            Helper.GprocSrvc(true);
                        }
                        else
                        {
                            Helper.RemoveColor(); 
                            Helper.RemoveOSD();
                            Helper.NotBelongDT();
                            Helper.SettingDT();
                        }
                        // Runs on both CodeName branches, but only when NB() is true; the else
                        // branch of NB() skips it.
                        Helper.PatchHDR();
                        #endregion

                    }
                    else
                    {
                        Helper.RemoveColor();
                        Helper.RemoveOSD( );
                        Helper.NotBelongDT(); 
                        Helper.SettingDT();
                    }

                    // Runs after every -assign outcome, whichever branch was taken.
                    Helper.RemoveGen1Wim();

                    break;

                case "-ATSK":
                    try
                    {
                        String taskPath = Application.StartupPath + @"\GCCTSK.xml";

                        // The path is wrapped in quotes so that a startup folder containing spaces
                        // stays one argument to schtasks.
                        Process process = Process.Start("schtasks", @"/create /xml " + '"' + taskPath + '"' + " /tn GCC");

                        // Waiting keeps the XML file in place until schtasks has finished with it;
                        // deleting it earlier could make the import fail.
                        process.WaitForExit();

                        // The file is deleted whatever exit code schtasks returned.
                        if (File.Exists(taskPath))
                        {
                            File.Delete(taskPath);
                        }
                    }
                    catch { }
                    break;
               
                case "-agree":
                    Helper.ImgPacking();
                    break;

                case "-K2":
                    try
                    {
                        Helper.KillProcess("OSDwindow");
                        Helper.KillProcess("IxtelioFd");

                        Helper.RemoveOSD();

                        Helper.GprocSrvc(false);
                    }
                    catch
                    {

                    }
                    break;

                case "-K3":
                    try
                    {
                        Helper.KillProcess("GCC");
                        Helper.WimBackup();
                    }
                    catch
                    {
                    }

                    break;

                case "-K4":
                    try
                    {
                        // Same as -K3, but only when IsPelmezoExist() is true.
                        if (Helper.IsPelmezoExist())
                        {
                            Helper.KillProcess("GCC");
                            Helper.WimBackup();
                        }
                    }
                    catch
                    {
                    }
                    break;

                case "-B1":
                    Helper.WimBackup();
                    break;

                case "-work":
                    

                    try
                    {
                        Helper.WmiSetting(Application.StartupPath + @"\acpimof.dll");
                        // The restart is issued only if WmiSetting returns without throwing; an
                        // exception skips it.
                        Process.Start("shutdown.exe", "-r -t 0");
                    }
                    catch
                    {
                    }
                    break;

                case "-RP":
                    try
                    {
                        Helper.PG_Key();
                    }
                    catch
                    {
                    }
                    break;

                case "-HDR":
                    Helper.PatchHDR();
                    break;

                case "-PR":
                    try
                    {
                        Helper.ProfileReset();
                    }
                    catch
                    { 
                        
                    }
                    break;
            }

           

            // Every case ends here, so the form is never shown and no message loop keeps the
            // process alive.
            Environment.Exit(Environment.ExitCode);
        }


        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in the code shown, so this check stays false here and
            // only the base disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(13F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(114, 78);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form1";
            this.Opacity = 0D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MinoLin";
            this.ResumeLayout(false);

        }

        #endregion






    }

   





}
