/*
 * Manages the GPU side of a notebook settings view by running the nvidia-smi, pnputil and WMI
 * tools and parsing what they return. GPU process lists are filled by doNvidiaSMI_getProcess and
 * later used by killClicked, so the list must be built before the kill runs. The HD audio flow
 * starts with a driver check (checkNvidiaAudio). It then asks the user and stores the answer as
 * "box" or "nvidia" in AskUseInboxAudio.txt, and finally uninstalls or reinstalls the driver from
 * timer ticks. The class also holds bound properties that copy values into ComData.AiStatus or the
 * registry and raise PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Management;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Win32;
using ucNotebook.Service;
using ucNotebook.UserControls;
using ucNotebook.Helper;
using KeyboardDomainLogic;
using ComHeader;
using static ComHeader.ComData;

namespace ucNotebook.Views
{
    public partial class GeneralVD : UserControl, INotifyPropertyChanged, Global.BrightnessLightType_Interface
    {

        /// <summary>
        /// Rebuilds three parallel lists from the nvidia-smi process table: listGpuAppId,
        /// listGpuAppPath and listGpuAppTitle, all at the same index. It also records in thisAppNo
        /// which index belongs to this program, so killClicked can skip it.
        /// </summary>
        private void doNvidiaSMI_getProcess()
        {
            if (listGpuAppId.Count > 0)
            {
                listGpuAppId.Clear();
                listGpuAppTitle.Clear();
                listGpuAppPath.Clear();
            }

            // -1 means no listed process matched "GCC"; killClicked then skips none of the
            // processes.
            thisAppNo = -1;
            ProcessStartInfo p_info = new ProcessStartInfo(@"C:\Windows\System32\nvidia-smi.exe");
            p_info.UseShellExecute = false;
            p_info.RedirectStandardOutput = true;
            p_info.CreateNoWindow = true;
            using (StreamReader reader = Process.Start(p_info).StandardOutput)
            {
            
                string output = string.Empty;
                while ((output = reader.ReadLine()) != null)
                {
                    // Only rows holding "N/A" are considered, which in practice are the
                    // per-process rows of the table rather than the header lines.
                    if (output.IndexOf("N/A") > -1)
                    {
                        // Splitting on runs of spaces turns a row such as "|    0   N/A  N/A
                        // 1234    C   app.exe   N/A |" into "|", "0", "N/A", "N/A", "1234", "C",
                        // and so on. The PID is then at index 4 and the process type at index 5.
                        string[] outSplite = Regex.Split(output, " +");

                        if (outSplite.Length > 5)
                        {
                            string myState = outSplite[5];
                            // Only compute ("C") and compute+graphics ("C+G") processes are
                            // collected; pure graphics ("G") rows are ignored.
                            if (myState == "C" || myState == "C+G")
                            {
                                // Convert.ToInt32 throws if index 4 is not numeric, and nothing in
                                // this method catches it.
                                myProcess = Convert.ToInt32(outSplite[4]);
                                listGpuAppId.Add(myProcess);
                            }
                        }
                    }
                }

                if (listGpuAppId.Count > 0)
                {

                    // 啟用了GPU, 取得主機模式下所有使用"GPU"的的進程
                    int no = 0;
                    foreach (int id in listGpuAppId)
                    {
                        string _apppath = string.Empty;
                        try
                        {
                            // Reading MainModule can fail for exited or protected processes; the
                            // path then stays empty so all three lists keep the same length.
                            _apppath = Process.GetProcessById(id).MainModule.FileName;
                        }
                        catch { }
                        listGpuAppPath.Add(_apppath);
                        // With an empty path, LastIndexOf returns -1 and Substring(0) gives an
                        // empty title, so the entry is still added.
                        int _darashSecond = _apppath.LastIndexOf(@"\");
                        string _appName = _apppath.Substring(_darashSecond + 1);
                        // Titles are stored lowercase without ".exe", e.g. "C:\Apps\Foo.EXE" gives
                        // "foo".
                        listGpuAppTitle.Add(_appName.ToLower().Replace(".exe", ""));


                       // The comparison is case-insensitive because both sides are uppercase, so
                       // any file name containing "gcc" marks this program's index.
                       if (_appName.ToUpper().Contains("GCC"))
                       {
                            thisAppNo = no;
                        }

                        no++;

                    }
                }
            }
        }

        private void doNvidiaSMI_getProcess_Before_GpuOff() {

            ProcessStartInfo p_info = new ProcessStartInfo(@"C:\Windows\System32\nvidia-smi.exe");
            p_info.UseShellExecute = false;
            p_info.RedirectStandardOutput = true;
            p_info.CreateNoWindow = true;
            using (StreamReader reader = Process.Start(p_info).StandardOutput)
            {

                string output = string.Empty;
                while ((output = reader.ReadLine()) != null)
                {
                    if (output.IndexOf("N/A") > -1)
                    {
                        string[] outSplite = Regex.Split(output, " +");

                        if (outSplite.Length > 5)
                        {
                            if (outSplite[5] == "C")
                            {
                            }
                            else if (outSplite[5] == "C+G")
                            {
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns true as soon as any output line contains the substring "0%"; lines showing "10%"
        /// or "100%" also satisfy this test.
        /// </summary>
        private bool doNvidiaSMI_getProcess_CheckLoading_0()
        {
            bool isFind = false;
            ProcessStartInfo p_info = new ProcessStartInfo(@"C:\Windows\System32\nvidia-smi.exe");
            p_info.UseShellExecute = false;
            p_info.RedirectStandardOutput = true;
            p_info.CreateNoWindow = true;
            using (StreamReader reader = Process.Start(p_info).StandardOutput)
            {
                string output = string.Empty;
                while ((output = reader.ReadLine()) != null)
                {
                    if (output.IndexOf("0%") > -1)
                    {
                        isFind = true;
                        break;
                    }
                }
            }
            return isFind;
        }

        /// <summary>
        /// Finds the first line naming the adapter (containing both "nvidia" and "geforce",
        /// case-insensitively) and reads the line right after it. It returns the fourth
        /// space-separated field of that line. For a line like "| N/A 45C P8 ..." the tokens are
        /// "|", "N/A", "45C", "P8", so "P8" is returned.
        /// </summary>
        private string doNvidiaSMI_getProcess_CheckLoading_stage()
        {
            string stage = string.Empty;
            ProcessStartInfo p_info = new ProcessStartInfo(@"C:\Windows\System32\nvidia-smi.exe");
            p_info.UseShellExecute = false;
            p_info.RedirectStandardOutput = true;
            p_info.CreateNoWindow = true;
            using (StreamReader reader = Process.Start(p_info).StandardOutput)
            {
                string output = string.Empty;
                while ((output = reader.ReadLine()) != null)
                {
                    if (output.ToLower().IndexOf("nvidia") > -1 && output.ToLower().IndexOf("geforce") > -1) {
                        // The value sits on the row below the adapter name, so a second ReadLine
                        // is needed before splitting.
                        output = reader.ReadLine();
                        string[] outSplite = Regex.Split(output, " +");
                        if (outSplite.Length > 5)
                        {
                            DisableDevice.Helpers.printLog("0.txt", outSplite[3]);
                            stage = outSplite[3];
                        }
                        else
                        {
                            break;
                        }

                        // Only the first matching adapter is used; the method stops reading
                        // whether or not the field was found.
                        break;
                    }
                }
            }
            return stage;
        }

        /// <summary>
        /// Asks pnputil to rescan for hardware and blocks the calling thread until the scan process
        /// exits.
        /// </summary>
        private void DeviceManagerNotify()
        {
            var procStart = new Process
            {
                StartInfo = {
                    FileName = @"C:\Windows\System32\pnputil.exe",
                    Arguments = " /scan-devices",
                    UseShellExecute = false,
                    CreateNoWindow = true
                }
            };
            procStart.Start();
            procStart.WaitForExit();
        }



        /// <summary>
        /// Kills every process collected by doNvidiaSMI_getProcess except the one at index
        /// thisAppNo, which keeps this program alive. Kill errors (already exited, access denied)
        /// are ignored per process.
        /// </summary>
        private void killClicked()
        {
            if (listGpuAppId.Count > 0)
            {
                // 關閉"這個程式" 以下所有 使用GPU的程式
                int no = 0;
                foreach (int id in listGpuAppId)
                {
                    if (no != thisAppNo)
                    {
                        try
                        {
                            Process.GetProcessById(id).Kill();
                        }
                        catch { }
                    }

                    no++;
                }

                // The two-second pause runs only when something was listed, giving the killed
                // processes time to end before the caller continues.
                Thread.Sleep(2000);
            }
        }
        
        /// <summary>
        /// The WMI timer is started only when myStage reports the GPU as on after the disable
        /// request.
        /// </summary>
        private void GpuDevDisClicked()
        {
            EnableNvidia_Gpu(false);

            if (myStage == GpuPowerStage.on)
            {
                _timerWmiCall.Start();
            }
        }

      

        /*************************************  手動切換  ***************************************/
        private void setWmiOptimus()
        {
            ConnectionOptions op = new ConnectionOptions()
            {
                EnablePrivileges = true,
                Impersonation = ImpersonationLevel.Impersonate
            };

            ManagementScope scope = new ManagementScope(@"root\WMI", op);
            ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass cls =
                            new ManagementClass(scope, path, null);

            try
            {
                ManagementBaseObject inP = cls.Methods["SetPEG2orSG2"].InParameters;
                inP["Data"] = 2;

                // The break means only the first instance receives the call, even if WMI returns
                // several.
                foreach (ManagementBaseObject cl in cls.GetInstances())
                {
                    ((ManagementObject)cl).InvokeMethod("SetPEG2orSG2", inP, null);
                    break;
                }
            }
            catch
            {

            }
        }

        /*************************************  手動切換 VF ***************************************/
        private void setWmiOptimusVF()
        {
            ConnectionOptions op = new ConnectionOptions()
            {
                EnablePrivileges = true,
                Impersonation = ImpersonationLevel.Impersonate
            };

            ManagementScope scope = new ManagementScope(@"root\WMI", op);
            ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass cls =
                            new ManagementClass(scope, path, null);

            try
            {
                ManagementBaseObject inP = cls.Methods["SetPEG2orSG2"].InParameters;
                inP["Data"] = 0;

                foreach (ManagementBaseObject cl in cls.GetInstances())
                {
                    ((ManagementObject)cl).InvokeMethod("SetPEG2orSG2", inP, null);
                    break;
                }
            }
            catch
            {

            }
        }

        /*************************************  鍵盤復電 ***************************************/
        public void KeyboardResume()
        {
            _timerResume.Tick += new EventHandler(OnTickResume);
            _timerResume.Interval = TimeSpan.FromSeconds(4);
            _timerResume.Start();
        }

        private void OnTickResume(object sender, EventArgs e)
        {
            _timerResume.Stop();
            FusionController.InitKeyboardResume();
        }

        /// <summary>
        /// Logging is opt-in: messages are appended only if log.txt already exists in the current
        /// directory. Otherwise nothing is written and no file is created.
        /// </summary>
        private void doLog(string msg)
        {
            bool isLogEnabled = File.Exists("log.txt");

            if (isLogEnabled == true)
            {
                FileInfo fi = new FileInfo("log.txt");
                using (StreamWriter sw = fi.AppendText())
                {
                    sw.WriteLine(msg);
                }
            }
        }

        /// <summary>
        /// Looks up and caches the hosting window once. initMainWindow stays false until a window
        /// is found, so calls made before the control is in a window tree simply retry later.
        /// </summary>
        private void setMainWindow()
        {
            if (initMainWindow) return;
            this.parentWindow = GeneralVD.FindParentWindow(this);
            if (parentWindow == null) return;
            initMainWindow = true;
        }

        /// <summary>
        /// Walks up the visual tree recursively until it meets a Window. It returns null when the
        /// chain ends first, for example while the control is not yet attached.
        /// </summary>
        public static Window FindParentWindow(DependencyObject child)
        {
            DependencyObject parentDepObj = VisualTreeHelper.GetParent(child);
            if (parentDepObj == null) return null;

            Window parent = parentDepObj as Window;
            if (parent != null)
		        return parent;
            else
            {
               return FindParentWindow(parentDepObj);
            }
        }


        /// <summary>
        /// Checks whether an open Device Manager window lists a display adapter whose name contains
        /// "nv" (case-insensitive). It finds the MMC frame by its localized title, then uses UI
        /// Automation to locate the tree view and the display-adapter category. It expands that
        /// category and scans its children. It returns false when the window, tree or category is
        /// not found.
        /// </summary>
        private bool getDeviceManagerNvidiaStatus()
        {
            bool isFind = false;
            string nv_text = "Display adapters";
            string window_name = "Device Manager";
            // The category label and window title must match the OS language exactly; any m_Lang
            // not listed keeps the English defaults.
            if (m_Lang == "zh-TW")
            {
                nv_text = "顯示卡";
                window_name = "裝置管理員";
            }
            else if (m_Lang == "zh-CN")
            {
                nv_text = "显示适配器";
                window_name = "设备管理器";
            }
            else if (m_Lang == "de-DE")
            {
                nv_text = "Grafikkarten";
                window_name = "Device Manager";
            }
            else if (m_Lang == "es-ES")
            {
                nv_text = "Adaptadores de pantalla";
                window_name = "Device Manager";
            }
            else if (m_Lang == "fr-FR")
            {
                nv_text = "Cartes graphiques";
                window_name = "Device Manager";
            }
            else if (m_Lang == "ja-JP")
            {
                nv_text = "ディスプレイ アダプター";
                window_name = "Device Manager";
            }
            else if (m_Lang == "ko-KR")
            {
                nv_text = "디스플레이 어댑터";
                window_name = "장치 관리자";
            }
            else if (m_Lang == "ru-RU")
            {
                nv_text = "Видеоадаптеры";
                window_name = "Device Manager";
            }
            else if (m_Lang == "en-GB")
            {
                nv_text = "Display adaptors";
                window_name = "Device Manager";
            }

            IntPtr dm = FindWindow("MMCMainFrame", window_name);
            // Falls back to the English title, which covers the languages above that keep "Device
            // Manager" and systems whose UI language differs from m_Lang.
            if(dm.Equals(IntPtr.Zero)) {
                dm = FindWindow("MMCMainFrame", "Device Manager");
            }


            if(!dm.Equals(IntPtr.Zero))
            {
                AutomationElement element = AutomationElement.FromHandle(dm);
                AutomationElement elementA = element.FindFirst(TreeScope.Subtree,
               new PropertyCondition(AutomationElement.ClassNameProperty, "SysTreeView32"));
                if (elementA == null) return isFind;
                AutomationElement nvidia = elementA.FindFirst(TreeScope.Subtree,
               new PropertyCondition(AutomationElement.NameProperty, nv_text));
                if (nvidia == null) return isFind;

                // Our window is kept on top while the tree is being expanded and is lowered again
                // once the children are scanned.
                if (initMainWindow) this.parentWindow.Topmost = true;

                ExpandCollapsePattern expandCollapsePattern = (ExpandCollapsePattern)nvidia.GetCurrentPattern(ExpandCollapsePattern.Pattern);
                // Children are searched only after Expand; a collapsed tree node may not expose
                // its child items to UI Automation.
                expandCollapsePattern.Expand();

                foreach (AutomationElement item in nvidia.FindAll(TreeScope.Children, System.Windows.Automation.Condition.TrueCondition))
                {
                    if (item.Current.Name.ToLower().Contains("nvidia") || item.Current.Name.ToLower().Contains("nv"))
                    {
                        isFind = true;
                        break;
                    }
                }
                if (initMainWindow) this.parentWindow.Topmost = false;
            }

            return isFind;
        }


        /// <summary>
        /// Returns true if any process named "mmc" is running; this covers any MMC console, not
        /// only Device Manager.
        /// </summary>
        private bool getProcessDeviceManager()
        {
            bool isFind = false;
            foreach (Process p in Process.GetProcesses())
            {
                if (p.ProcessName.ToLower() == "mmc")
                {
                    isFind = true;
                    break;
                }
            }
            return isFind;
        }

        /// <summary>
        /// Fills listMonitorTitle with each monitor's Caption and listMonitorId with every
        /// HardwareID string reported for each monitor entity. One monitor can therefore add
        /// several IDs.
        /// </summary>
        private void getMonitorsInfo()
        {
            listMonitorTitle.Clear();
            listMonitorId.Clear();

            ManagementObjectSearcher Searcher = new ManagementObjectSearcher("Select * From Win32_PnPEntity WHERE Service = 'monitor'");

            foreach (ManagementObject Queryobj in Searcher.Get())
            {
                foreach (PropertyData Prop in Queryobj.Properties)
                {
                    if (Prop.Name == "Caption")
                    {
                        if (Prop.Value != null)
                        {
                            string tmpMonitorTitle = Prop.Value.ToString();
                            listMonitorTitle.Add(tmpMonitorTitle);

                        }
                    }
                    else if (Prop.Name == "HardwareID")
                    {
                        // HardwareID is a string array in Win32_PnPEntity; every entry is added,
                        // not just the first.
                        string[] hardId = (string[])Prop.Value;
                        foreach (string item in hardId)
                        {
                            Console.WriteLine(item);
                            listMonitorId.Add(item);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Reports the dual-screen case only when exactly two hardware IDs were collected and they
        /// are equal. For example, two monitors each reporting one identical ID give true, while
        /// three IDs or two different ones give false.
        /// </summary>
        private bool checkDdsMonitor()
        {
            bool isDds = false;
            try
            { 
                // Query failures are ignored; the lists then hold whatever was collected before
                // the failure, which is empty if the query failed at once.
                getMonitorsInfo();
            }
            catch {
            }

            if (listMonitorId.Count == 2)
            {
                if(listMonitorId[0] == listMonitorId[1]) {
                    isDds = true;
                }
            }

            return isDds;
        }

        /// <summary>
        /// Returns the fourth space-separated field of the first line containing both "%" and
        /// "Default", the GPU status row of nvidia-smi. It returns empty if no such line exists or
        /// the row has five or fewer fields.
        /// </summary>
        private string doNvidiaSMI_get_PState()
        {
            string stage = string.Empty;
            ProcessStartInfo p_info = new ProcessStartInfo(@"C:\Windows\System32\nvidia-smi.exe");
            p_info.UseShellExecute = false;
            p_info.RedirectStandardOutput = true;
            p_info.CreateNoWindow = true;
            using (StreamReader reader = Process.Start(p_info).StandardOutput)
            {
                string output = string.Empty;
                while ((output = reader.ReadLine()) != null)
                {
                    if (output.IndexOf("%") > -1 && output.IndexOf("Default") > -1)
                    {
                        string[] outSplite = Regex.Split(output, " +");
                        if (outSplite.Length > 5)
                        {
                            stage = outSplite[3];
                        }
                        else
                        {
                            break;
                        }
                        break;
                    }
                }
            }

            return stage;

        }


        /// <summary>
        /// Looks up the signed-driver entry whose DeviceName is exactly "NVIDIA High Definition
        /// Audio" and remembers its INF name in myNvAudioInf for uninstallNvAudio.
        /// </summary>
        private bool checkNvidiaAudio()
        {
            bool isFindNv = false;
            // Cleared first so a failed lookup leaves uninstallNvAudio with nothing to remove.
            myNvAudioInf = string.Empty;

            ManagementObjectSearcher Searcher = new ManagementObjectSearcher("select * from win32_PnPSignedDriver where DeviceName = 'NVIDIA High Definition Audio'");

            foreach (ManagementObject Queryobj in Searcher.Get())
            {
                foreach (PropertyData pd in Queryobj.Properties)
                {
                    if (pd.Name == "InfName")
                    {
                        if (pd.Value != null)
                        {
                            string _inf = pd.Value.ToString();
                            myNvAudioInf = _inf;
                            isFindNv = true;
                            // This break leaves only the property loop; if several devices match,
                            // the last one's InfName is kept.
                            break;
                        }
                    }
                }
            }

            return isFindNv;
        }




        /// <summary>
        /// Defers the uninstall by one second through _timerNvAudio; the tick stops the timer, so
        /// the uninstall runs once per start.
        /// </summary>
        private void useInboxAudio()
        {
            _timerNvAudio.Tick += new EventHandler(OnNvAudio_Tick);
            _timerNvAudio.Interval = TimeSpan.FromSeconds(1);
            _timerNvAudio.Start();
        }

        private void OnNvAudio_Tick(object sender, EventArgs e)
        {
            _timerNvAudio.Stop();
            uninstallNvAudio();

        }

        /// <summary>
        /// Removes the audio driver package named in myNvAudioInf with pnputil (/uninstall /force)
        /// and waits for it to finish. It then offers a reboot: accepting reboots, declining
        /// switches the layout to the reduced power-gear view and hides the guard overlay.
        /// </summary>
        private void uninstallNvAudio()
        {
            // Without an INF name from checkNvidiaAudio there is nothing to delete, so no dialog
            // is shown either.
            if (myNvAudioInf == string.Empty) return;

            var procStart = new Process
            {
                StartInfo = {
                    FileName = @"C:\Windows\System32\pnputil.exe",
                    Arguments = " /delete-driver " + myNvAudioInf + " /uninstall /force",
                    UseShellExecute = false,
                    CreateNoWindow = true
                }
            };
            procStart.Start();
            procStart.WaitForExit();
            Console.WriteLine("uninstall Nv audio success !");
            Thread.Sleep(500);
            stopProgressbar();

            if (showRebootDialog2())
            {
                Thread.Sleep(1000);
                DoReboot();
            }
            else
            {
                HiAiPowerGear();
                this.AiPowerGuard.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Starts the inbox-audio check one second later, but only once: isCheckInboxInit blocks
        /// repeat scheduling until OnResetStep2_Tick clears it. Nothing is scheduled when the power
        /// gear is already hiai.
        /// </summary>
        public void checkInboxAudioForAiPowerGear()
        {
            if (ComData.AiNexusValue.PowerGear == ENUM_POWER_GEAR.hiai) return;
            if (isCheckInboxInit == false)
            {
                isCheckInboxInit = true;
                _timerNvAudioDialog.Tick += new EventHandler(OnNvAudioDialog_Tick);
                _timerNvAudioDialog.Interval = TimeSpan.FromSeconds(1);
                _timerNvAudioDialog.Start();
            }
        }

        private void OnNvAudioDialog_Tick(object sender, EventArgs e)
        {
            _timerNvAudioDialog.Stop();
            initCheckInboxAudio();
        }

        /// <summary>
        /// Decides for models S96 and S966 whether to replace the vendor HD audio driver with the
        /// inbox one. The decision uses the answer remembered in AskUseInboxAudio.txt, or asks the
        /// user when no answer is stored. A "box" choice shows the progress overlay and leads
        /// through useInboxAudio to uninstallNvAudio; an "nvidia" choice switches the UI to the
        /// hiai layout.
        /// </summary>
        private void initCheckInboxAudio()
        {
            if (ComData.ModelName == ENUM_MODEL_NAME.S96 || ComData.ModelName == ENUM_MODEL_NAME.S966)
            {
                // fireUp is set once the user accepts on first run, so later calls in the same
                // session do nothing until OnResetStep2_Tick clears it.
                if (this.fireUp) return;
                bool isOpen = false;

                if (File.Exists("AskUseInboxAudio.txt") == true)
                {
                    string cmd = string.Empty;
                    using (StreamReader reader = new StreamReader("AskUseInboxAudio.txt"))
                    {
                        cmd = reader.ReadLine();

                    }


                    // A stored "nvidia" answer, or a missing driver, skips the dialog; isOpen
                    // stays false and the overlay is hidden below.
                    if (cmd == "box" && checkNvidiaAudio())
                    {
                        // cwR is non-null only while the reboot dialog from showRebootDialog2 is
                        // open, so no second dialog is stacked on top of it.
                        if (cwR != null)
                        {
                            _timerNvAudioDialog.Stop();
                            stopProgressbar();
                            return;
                        }

                        if (showAskNvDialog())
                        {
                            isOpen = true;
                            this.runProgessbar();
                            AiPowerGuard.Visibility = Visibility.Visible;
                            using (StreamWriter outputFile = new StreamWriter("AskUseInboxAudio.txt"))
                            {
                                outputFile.WriteLine("box");
                            }

                        }
                        else
                        {
                            using (StreamWriter outputFile = new StreamWriter("AskUseInboxAudio.txt"))
                            {
                                outputFile.WriteLine("nvidia");
                            }
                            HiAiPowerGear();
                        }


                    }
                }
                else
                {
                    // With no stored answer: if the vendor driver exists, the user is asked;
                    // otherwise the inbox driver is already in use, "box" is saved and the method
                    // ends.
                    if (checkNvidiaAudio())
                    {
                        if (showAskNvDialog())
                        {
                            this.fireUp = true;
                            isOpen = true;
                            this.runProgessbar();
                            AiPowerGuard.Visibility = Visibility.Visible;
                            using (StreamWriter outputFile = new StreamWriter("AskUseInboxAudio.txt"))
                            {
                                outputFile.WriteLine("box");
                            }
                            // Setting hiai here makes checkInboxAudioForAiPowerGear and
                            // patch17xAiPowerGearUi bail out for the rest of the session.
                            ComData.AiNexusValue.PowerGear = ENUM_POWER_GEAR.hiai;
                        }
                        else
                        {
                            using (StreamWriter outputFile = new StreamWriter("AskUseInboxAudio.txt"))
                            {
                                outputFile.WriteLine("nvidia");
                            }
                            HiAiPowerGear();
                        }
                    }
                    else
                    {
                        Console.WriteLine("exist Inbox audio !");
                        stopProgressbar();
                        AiPowerGuard.Visibility = Visibility.Collapsed;

                        using (StreamWriter outputFile = new StreamWriter("AskUseInboxAudio.txt"))
                        {
                            outputFile.WriteLine("box");
                        }
                        return;

                    }
                }
                if (isOpen)
                {
                    AiPowerGuard.Visibility = Visibility.Visible;
                    // The driver is checked again just before scheduling the uninstall; if it has
                    // gone meanwhile, the overlay is dismissed instead.
                    if (checkNvidiaAudio())
                    {
                        Console.WriteLine("exist Nv audio !");
                        useInboxAudio();
                    }
                    else
                    {
                        Console.WriteLine("exist Inbox audio !");
                        stopProgressbar();
                        AiPowerGuard.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    AiPowerGuard.Visibility = Visibility.Collapsed;
                    stopProgressbar();
                    
                }
            }
        }

        /// <summary>
        /// Returns whether the power-gear UI should be treated as in the inbox-audio state. The
        /// result is false when the gear is already hiai. When the preference file exists, it is
        /// true only if the file's first line is "box". A missing file gives true.
        /// </summary>
        private bool patch17xAiPowerGearUi()
        {
            if (ComData.AiNexusValue.PowerGear == ENUM_POWER_GEAR.hiai)
            {
                return false;
            }
                bool isOpen = false;
                if (File.Exists("AskUseInboxAudio.txt"))
                {
                    string cmd = string.Empty;
                    using (StreamReader reader = new StreamReader("AskUseInboxAudio.txt"))
                    {
                        cmd = reader.ReadLine();
                    }
                    if (cmd == "box")
                    {
                        isOpen = true;
                    }
                    else
                    {
                        isOpen = false;
                    }
                }
                else
                {
                    isOpen = true;
                }
                return isOpen;

        }

        /// <summary>
        /// Switches to the compact layout: marks the power gear as hiai, swaps the background to
        /// nexus_bg1 and shrinks the grid to 636. It hides both power-gear borders and moves the AI
        /// boost and generator panels up. It then broadcasts HideUI to the other views.
        /// </summary>
        private void HiAiPowerGear()
        {
            ComData.AiNexusValue.PowerGear = ENUM_POWER_GEAR.hiai;

            GridNexus.Background = new ImageBrush(new BitmapImage(new Uri(BaseUriHelper.GetBaseUri(this), @"..\Assets\VD\general\png\default\nexus_bg1.png")));
            this.GridNexus.Height = 636;

            this.border_powergear.Visibility = Visibility.Collapsed;
            this.border_powergear_gpu_status.Visibility = Visibility.Collapsed;
            this.border_aiboost.Margin = new Thickness(192, 191, 0, 0);
            this.border_aiboost.Height = 266;
            BtnAiBoostSetting.Margin = new Thickness(282, 20, 0, 0);
            AiToogle2p0.Margin = new Thickness(41, 110, 0, 0);
            AiToogleDC.Margin = new Thickness(41, 110, 0, 0);
            this.ai_boost_line.Margin = new Thickness(168.5, 83.5, 0, 0);
            this.ai_boost_mode_gp.Margin = new Thickness(194, 66, 0, 0);


            this.border_aigenerator.Margin = new Thickness(569, 191, 0, 0);
            this.border_aigenerator.Height = 266;
            BtnAiCreatorSetting.Margin = new Thickness(282, 20, 0, 0);
            this.stable_diffusion_txt.Margin = new Thickness(99, 115, 0, 0);
            this.BtnOpenStableDiffusion.Margin = new Thickness(109, 186, 0, 0);
            this.GridNexusFan.Margin = new Thickness(0, 576, 0, 0);

            FusionEventAggregator.BroadCast(20.ToString(),"HideUI","1");
        }

        /// <summary>
        /// Restores the full layout (nexus_bg0, height 923, power-gear borders visible). It moves
        /// back only the outer panel margins; the heights and inner button margins set by
        /// HiAiPowerGear are left as they are.
        /// </summary>
        private void ShowAiPowerGear()
        {
            GridNexus.Background = new ImageBrush(new BitmapImage(new Uri(BaseUriHelper.GetBaseUri(this), @"..\Assets\VD\general\png\default\nexus_bg0.png")));
            this.GridNexus.Height = 923;
            this.border_powergear.Visibility = Visibility.Visible;
            this.border_powergear_gpu_status.Visibility = Visibility.Visible;
            this.border_aiboost.Margin = new Thickness(192, 565, 0, 0);
            this.border_aigenerator.Margin = new Thickness(569, 565, 0, 0);
            this.GridNexusFan.Margin = new Thickness(0, 863, 0, 0);
        }
        /// <summary>
        /// Shows the audio choice dialog modally; a null or false result (closed without
        /// confirming) counts as no.
        /// </summary>
        private bool showAskNvDialog()
        {
            AskNvAudioDialog anad = new AskNvAudioDialog();
            anad.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            anad.Topmost = true;

            anad.setLanguage(m_Lang);
            bool? result = anad.ShowDialog();
            if (result == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Keeps the dialog in cwR while it is open so initCheckInboxAudio can detect it, then
        /// clears the field after it closes. It returns true only for a confirmed result.
        /// </summary>
        private bool showRebootDialog2()
        {
            bool isRestore = false;
            cwR = new RebootDialog2();
            cwR.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            cwR.Topmost = true;
            cwR.setLanguage(m_Lang);
            bool? result = cwR.ShowDialog();
            if (result == true)
            {
                isRestore = true;
            }
            cwR = null;
            return isRestore;
        }

        /***************** reset to default  ********************* */


        public void restoreNvAudio()
        {
            doRestoreNvAudio();
        }

        /// <summary>
        /// Extracts the bundled HDAudio.zip from Lib\GBT_Notebook under the current directory into
        /// a new folder under Public Downloads, named with the current date and time. It then
        /// installs the driver from there. If the archive is missing, the progress window is closed
        /// and nothing is installed.
        /// </summary>
        private void OnReset_Tick(object sender, EventArgs e)
        {
            _timerReset.Stop();
            extractPath = @"C:\Users\Public\Downloads\" + DateTime.Now.ToString("yyyyMMddhmmss");
            string folder = string.Empty;
            folder = Directory.GetCurrentDirectory() + "\\Lib\\GBT_Notebook\\HDAudio.zip";
            if (File.Exists(folder))
            {
                ZipFile.ExtractToDirectory(folder, extractPath);
                installNvAudioDriver();
            }
            else
            {
                hideSetDefaultProgressbar();
            }
        }

        /// <summary>
        /// Entry for resetting audio to default. If the vendor driver is still present, only the UI
        /// and preference state are reset (OnResetStep2_Tick). Otherwise the driver is reinstalled
        /// (OnReset_Tick). Both run after 2.5 seconds behind the progress window.
        /// </summary>
        public void doRestoreNvAudio()
        {
            if (checkNvidiaAudio())
            {
                showSetDefaultProgressbar();
                // Removing the handler before adding it keeps exactly one subscription, so
                // repeated resets do not run the step several times per tick.
                _timerResetStep2.Tick -= new EventHandler(OnResetStep2_Tick);
                _timerResetStep2.Tick += new EventHandler(OnResetStep2_Tick);
                _timerResetStep2.Interval = TimeSpan.FromMilliseconds(2500);
                _timerResetStep2.Start();
            }
            else
            {
                showSetDefaultProgressbar();
                _timerReset.Tick -= new EventHandler(OnReset_Tick);
                _timerReset.Tick += new EventHandler(OnReset_Tick);
                _timerReset.Interval = TimeSpan.FromMilliseconds(2500);
                _timerReset.Start();
            }
        }

        /// <summary>
        /// Installs nvhda.inf from the extracted folder with pnputil and deletes the stored audio
        /// choice so the question is asked again. If getDisplayAdapters_Nvidia returns empty, it
        /// powers the GPU on, rescans devices and enables the platform, pausing one second between
        /// steps. It finally offers a reboot.
        /// </summary>
        private void installNvAudioDriver()
        {
            // Without the INF in the extracted archive nothing can be installed, so the progress
            // window is closed and the method returns.
            if (!File.Exists(extractPath + "\\nvhda.inf"))
            {
                hideSetDefaultProgressbar();
                return;
            }
            string driver_path = extractPath + "\\nvhda.inf";

            var procStart = new Process
            {
                StartInfo = {
                    FileName = @"C:\Windows\System32\pnputil.exe",
                    Arguments = " /add-driver " + driver_path + " /install",
                    UseShellExecute = false,
                    CreateNoWindow = true
                }
            };
            procStart.Start();
            procStart.WaitForExit();

            try
            {
                File.Delete("AskUseInboxAudio.txt");
            }
            catch { }


            if (getDisplayAdapters_Nvidia() == string.Empty)
            {
                PowerOnClicked();
                System.Threading.Thread.Sleep(1000);
                DeviceManagerNotify();
                System.Threading.Thread.Sleep(1000);
                EnableNvidia_Platform(true);
                System.Threading.Thread.Sleep(1000);
            }

            if(myMode == AiPowerMode.AdvancedOptimus ) {
                RgbHelper.writeCurrentData2Registry("AutoPowerGear", "0");
            }

            
            FusionEventAggregator.BroadCast(20.ToString(), "resetProgressbar", "2");
            if (showRebootDialog2())
            {
                System.Threading.Thread.Sleep(1000);
                // setWmiDynamic runs only when the initial mode was GPU-only, and always before
                // DoReboot so it is applied across the restart.
                if (initModeIsGpuOnly) setWmiDynamic();
                DoReboot();
            }

        }

        /// <summary>
        /// Second reset path, used when the vendor driver is present: it forgets the stored choice,
        /// re-enables the one-time inbox check, sets the gear back to normal and restores the full
        /// layout. Each step sits inside the try, so an exception skips the remaining resets, but
        /// stopProgressbar still runs afterwards.
        /// </summary>
        private void OnResetStep2_Tick(object sender, EventArgs e)
        {
            _timerResetStep2.Stop();
            try
            {
                File.Delete("AskUseInboxAudio.txt");
                isCheckInboxInit = false;
                ComData.AiNexusValue.PowerGear = ENUM_POWER_GEAR.normal;
                ShowAiPowerGear();
                this.fireUp = false;
                hideSetDefaultProgressbar();
            }
            catch { }
            stopProgressbar();
        }

        /// <summary>
        /// Reuses the existing progress window if one is held and shows it modelessly, so the
        /// caller continues at once.
        /// </summary>
        private void showSetDefaultProgressbar()
        {
            if (cwDefault == null)
            {
                cwDefault = new PowerGearProgressBar();
            }
            cwDefault.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            cwDefault.Topmost = true;
            cwDefault.runProgessbar();
            cwDefault.Show();
        }

        /// <summary>
        /// Stops the progress window and drops the reference, so the next show creates a fresh
        /// instance.
        /// </summary>
        private void hideSetDefaultProgressbar()
        {
            if (cwDefault != null)
            {
                cwDefault.stopProgressbar();
                cwDefault = null;
            }
        }

        /// <summary>
        /// Kills every running process named StableDiffusionGui.
        /// </summary>
        private void killStableDiffusion()
        {
            foreach (var process in Process.GetProcessesByName("StableDiffusionGui"))
            {
                process.Kill();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChange(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Each set copies the value into ComData.AiStatus.Mode before notifying bindings.
        /// </summary>
        private int Mode
        {
            get { return _Mode; }
            set
            {
                _Mode = value;
                ComData.AiStatus.Mode = _Mode;
                NotifyPropertyChange("Mode");
            }
        }

        /// <summary>
        /// Stores the flag in ComData.AiStatus.IsOn and in the registry as "Boost" (DWORD 1 for
        /// true, 0 for false) before notifying.
        /// </summary>
        public bool boost
        {
            get { return _boost; }
            set
            {
                _boost = value;
                int Status = _boost ? 1 : 0;

                ComData.AiStatus.IsOn = _boost;
                RegiRdWt.wKey(regPath, "Boost", Status, RegistryValueKind.DWord);

                NotifyPropertyChange("boost");
            }
        }

        public bool BoostEnable
        {
            get { return _boostenable; }
            set
            {
                _boostenable = value;
                ComData.AiStatus.IsEnabled = _boostenable;
                NotifyPropertyChange("BoostEnable");
            }
        }

        /// <summary>
        /// Like kblightvalue and panelidx, it copies the value into ComData.AiStatus and calls
        /// BoostChange(2) before raising PropertyChanged.
        /// </summary>
        public int kbeffectidx
        {
            get { return _kbeffectidx; }
            set
            {
                _kbeffectidx = value;
                ComData.AiStatus.KbEffectIdx = _kbeffectidx;
                BoostChange(2);
                NotifyPropertyChange("kbeffectidx");
            }
        }

        public double kblightvalue
        {
            get { return _kblightvalue; }
            set
            {
                _kblightvalue = value;
                ComData.AiStatus.KbLightValue = _kblightvalue;
                BoostChange(2);
                NotifyPropertyChange("kblightvalue");
            }
        }

        public int panelidx
        {
            get { return _panelidx; }
            set
            {
                _panelidx = value;
                ComData.AiStatus.PanelIdx = _panelidx;
                BoostChange(2);
                NotifyPropertyChange("panelidx");
            }
        }

        public string AcMsg
        {
            get { return _AcMsg; }
            set
            {
                _AcMsg = value;
                NotifyPropertyChange("AcMsg");
            }
        }

        /// <summary>
        /// Each set also persists the value under regPath as DWORD "acL"; dcBrightness does the
        /// same with "dcL".
        /// </summary>
        public uint acBrightness
        {
            get { return _acBrightness; }
            set
            {
                _acBrightness = value;
                RegiRdWt.wKey(regPath, "acL", _acBrightness, RegistryValueKind.DWord);
                NotifyPropertyChange("acBrightness");
            }
        }

        public uint dcBrightness
        {
            get { return _dcBrightness; }
            set
            {
                _dcBrightness = value;
                RegiRdWt.wKey(regPath, "dcL", _dcBrightness, RegistryValueKind.DWord);
                NotifyPropertyChange("dcBrightness");
            }
        }

        /// <summary>
        /// Besides persisting "EyeCare" as 1 or 0, turning eye care off disables the EyeOsd control
        /// so its option cannot be changed.
        /// </summary>
        public bool IsEyeCare
        {
            get { return _IsEyeCare; }
            set
            {
                _IsEyeCare = value;
                int sts = _IsEyeCare ? 1 : 0;
                EyeOsd.IsEnabled = value;
                RegiRdWt.wKey(regPath, "EyeCare", sts, RegistryValueKind.DWord);
                NotifyPropertyChange("IsEyeCare");
            }
        }


        public bool IsEyeOsd
        {
            get { return _IsEyeOsd; }
            set
            {
                _IsEyeOsd = value;
                int sts = _IsEyeOsd ? 1 : 0;
                RegiRdWt.wKey(regPath, "EyeOsd", sts, RegistryValueKind.DWord);
                NotifyPropertyChange("IsEyeOsd");
            }
        }



        /// <summary>
        /// Where the value is stored depends on bNewKbPowerSaving. With 0 it goes to the single
        /// "KBPowerSave" key. With 1 or 2 it goes to "KBPowerSaveAc" when power is 0, or to
        /// "KBPowerSaveDc" when power is 1, and the matching field is updated too. For example,
        /// bNewKbPowerSaving = 2 and power = 1 writes "KBPowerSaveDc". Any other combination writes
        /// nothing but still notifies.
        /// </summary>
        public bool IsKbPowerSave
        {
            get { return _IsKbPowerSave; }
            set
            {
                _IsKbPowerSave = value;
                int sts = _IsKbPowerSave ? 1 : 0;
                if (bNewKbPowerSaving == 0)
                {
                    RegiRdWt.wKey(regPath, "KBPowerSave", sts, RegistryValueKind.DWord);
                }
                else if (bNewKbPowerSaving == 1 || bNewKbPowerSaving == 2)
                {
                    if (power == 0)
                    {
                        KBPowerSaveAc = _IsKbPowerSave;
                        RegiRdWt.wKey(regPath, "KBPowerSaveAc", sts, RegistryValueKind.DWord);
                    }
                    else if (power == 1)
                    {
                        KBPowerSaveDc = _IsKbPowerSave;
                        RegiRdWt.wKey(regPath, "KBPowerSaveDc", sts, RegistryValueKind.DWord);
                    }
                }
                NotifyPropertyChange("IsKbPowerSave");
            }
        }

    }
}
