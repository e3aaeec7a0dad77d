/*
 * Switches the notebook's graphics between power-saving CPU mode, Optimus and advanced Optimus,
 * driven mostly by single-shot timer ticks and by messages from FusionEventAggregator. A switch to
 * power saving first looks for processes on the NVIDIA GPU through nvidia-smi. If any are found,
 * it prompts the user with a list and stops there. If none are found, it launches the helper exe,
 * disables the NVIDIA platform, and either powers the GPU off at once or hands off to a
 * loading-check or retry timer. The guard timers then keep the AiPowerGuard overlay up until the
 * adapter or Device Manager shows the change, and the methods coordinate through the shared fields
 * myMode, myStage, listGpuAppId, isBalanced2Dds, isSaveDataYes and several tick counters.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Timers;
using System.ComponentModel;
using System.Management;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Windows.Automation;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ucNotebook.Services;
using ucNotebook.Models;
using ucNotebook.Global;
using ucNotebook.UserControls;
using ucNotebook.Service;
using KeyboardDomainLogic;
using System.Net.Http;
using System.Windows.Threading;
using ComHeader;
using System.Windows.Media.Animation;

namespace ucNotebook.Views
{
    public partial class GeneralVD : System.Windows.Controls.UserControl, INotifyPropertyChanged, BrightnessLightType_Interface
    {
        /// <summary>
        /// Shows the external-display dialog centred and topmost in the current language, and
        /// returns true only when ShowDialog returns true, so a dialog closed without a result
        /// (null) counts as false.
        /// </summary>
        private bool showExternalDialog()
        { 
            var dialog = new ucNotebook.UserControls.ExternalDisplay() {WindowStartupLocation = WindowStartupLocation.CenterScreen, Topmost = true};
            dialog.setLanguage(m_Lang);
            if (dialog.ShowDialog() == true)
            {
                return true;
            }
            else
            {
                return false;
            }           
        }

        /// <summary>
        /// Same pattern as showExternalDialog for the reboot dialog: true only on an explicit true
        /// DialogResult, false for false or null.
        /// </summary>
        private bool showRebootDialog()
        {
            var dialog = new ucNotebook.UserControls.RebootDialog() { WindowStartupLocation = WindowStartupLocation.CenterScreen, Topmost = true };
            dialog.setLanguage(m_Lang);
            if (dialog.ShowDialog() == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true for either argument and touches no device, so every caller's isFind check
        /// takes its success path.
        /// </summary>
        private bool do17xDisableNvHda(bool isEnable)
        {
            return true;
        }

        //省電模式
        private void OnEco_Tick(object sender, System.EventArgs e)
        {
            // Stopped first so the tick runs once per Start; every exit path that needs a later
            // check restarts a timer explicitly.
            _timerEco.Stop();

            killStableDiffusion();

            setMainWindow();

            // Refreshes listGpuAppId; if any GPU process remains after the kills above, the user
            // gets the list and nothing is powered down.
            doNvidiaSMI_getProcess();                      

            if (listGpuAppId.Count > 0)
            {
                showGpuUsageApps();
                return;
            }

            // Cleared before the mode branches, so the shared flag reads as off even when a later
            // step defers power-off to _timerCheckLoading.
            FusionService.isGpuPowerOn = false;

            //no GPU programs and GPU is on
            if (myMode == AiPowerMode.AdvancedOptimus) //balanced to eco
            {
                string deviceId = getDisplayAdapters_Nvidia();
                // No NVIDIA display adapter means there is nothing to power off, so the mode just
                // becomes Cpu and the guard timer takes over.
                if (deviceId == string.Empty)
                {
                    myMode = AiPowerMode.Cpu;
                    _timerGuard.Start();
                    return;
                }

                synchNorranoShortcut("eco");
                killClicked();

                myMode = AiPowerMode.Cpu;                
                bool isFind = do17xDisableNvHda(false);                
                EnableNvidia_Platform(false);

                // A zero GPU load lets power-off happen now; otherwise it is left to
                // _timerCheckLoading, with myLoading recording which path started it and
                // loadingCount restarted at 0.
                if (doNvidiaSMI_getProcess_CheckLoading_0())
                {
                    PowerOffClicked();
                    FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "aicenter", "1");
                    // Storing "0" for AutoPowerGear goes together with leaving advanced Optimus;
                    // the decline paths below store "1" when they stay in it.
                    RgbHelper.writeCurrentData2Registry("AutoPowerGear", "0");
                    _timerGuard.Start();
                    return;
                }

                myLoading = GpuOffLoadingTimer.EcoDds;
                loadingCount = 0;
                _timerCheckLoading.Start();
            }
            else //balanced to eco
            {
                synchNorranoShortcut("eco");
                // The stage is set before killClicked and the platform change so stage-driven
                // timer handlers such as OnWmiCall_Tick see Optimus2Cpu.
                myStage = AiPowerStage.Optimus2Cpu;

                killClicked();

                bool isFind = do17xDisableNvHda(false);
                if (!isFind)
                {                    
                    AiBtnPower3.IsEnabled = false;
                    AiBtnPower2.IsEnabled = true;
                    _timerGuard.Start();
                    return;
                }
                FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "aicenter", "1");
                // The service state is read before the platform is disabled, so the later
                // "NvService" "off" broadcast is sent only if the service was running beforehand.
                string status = CheckNvServiceStatus();
                doLog("Nv Service: " + status);
                myMode = AiPowerMode.Cpu;
                doLog("disable nv platform");
                EnableNvidia_Platform(false);
                doLog("wmi gpu power off");                

                if (doNvidiaSMI_getProcess_CheckLoading_0())
                {
                    PowerOffClicked();
                    // isFromEco with guardCount 0 tells OnGuard_Tick to keep watching the adapter
                    // and Device Manager instead of hiding the overlay on its first tick.
                    isFromEco = true;
                    guardCount = 0;
                    _timerGuard.Start();
                    if (status == "Running")
                    {
                        FusionEventAggregator.BroadCast(( (int)MsgEnum.AICenter).ToString(), "NvService", "off");
                    }
                    
                    return;
                }
                else
                {                    
                    myLoading = GpuOffLoadingTimer.EcoOptimus;
                    loadingCount = 0;
                    _timerCheckLoading.Start();
                }
            }
        }

        #region stress test
        //***** Stress CPU ******//

        /// <summary>
        /// Stops the stress all the cpu cores
        /// </summary>
        private static void stressCpuOff()
        {
            // Clears the shared flag polled by burn, so each spinning thread leaves its loop and
            // ends.
            running = false;
        }

        /// <summary>
        /// Stress the CPU with three busy threads
        /// </summary>
        private static void stressCpu()
        {
            // Set before any thread starts; otherwise a new thread could see false and exit at
            // once.
            running = true;

            ThreadStart starter = new ThreadStart(burn);

            // Three threads are started no matter how many cores the machine has. They are
            // foreground threads, so the process keeps running until stressCpuOff clears the flag.
            for (int i = 0; i < 3; i++)
            {
                Thread t = new Thread(starter);
                t.Start();
            }
        }

        private string stressGpu()
        {
            // Returns whatever stage string the nvidia-smi load check produces; no GPU work is
            // started here.
            return doNvidiaSMI_getProcess_CheckLoading_stage();
        }

        private static void burn()
        {
            // Busy-waits with an empty body until running is cleared, which keeps one core fully
            // loaded.
            do { } while (running);
        }
        #endregion

        private void OnEco_AdvancedOptimus_Tick(object sender, System.EventArgs e)
        {
            // Single-shot handler for the power-saving switch when the DDS or advanced path is
            // involved; the overlay is shown before the slow nvidia-smi query runs.
            _timerEco_AdvancedOptimus.Stop();

            AiPowerGuard.Visibility = Visibility.Visible;

            doNvidiaSMI_getProcess();
            //check HQAH
            bool isHqah = false;

            if (listGpuAppId.Count == 1 && listGpuAppId.Count > 0)
            {
                foreach (int id in listGpuAppId)
                {
                    // GetProcessById and MainModule can throw for a process that has exited or
                    // cannot be opened; the empty catch skips such ids.
                    try
                    {
                        string filepath = Process.GetProcessById(id).MainModule.FileName;
                        int lastSeparatorIndex = filepath.LastIndexOf("\\");
                        string fileName = filepath.Substring(lastSeparatorIndex + 1);

                        _ = fileName.ToUpper().Contains("GCC");
                    }
                    catch
                    {
                    }
                }
            }

            // More than three GPU processes stop the switch. In advanced Optimus mode the user
            // gets the list; in any other mode a warning says power saving is unavailable and the
            // UI is set back to Optimus.
            if (listGpuAppId.Count > 3)
            {
                AiPowerGuard.Visibility = Visibility.Hidden;
                if (myMode == AiPowerMode.AdvancedOptimus) 
                {                    
                    AiPowerGuard.Visibility = Visibility.Hidden;
                    FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "guard", "off");
                    showGpuUsageApps();
                    return;
                }
                else
                {
                    // The Chinese text is used only for m_Lang "zh-TW"; every other language gets
                    // the English message.
                    if (m_Lang == "zh-TW")
                    {
                        System.Windows.MessageBox.Show("目前不支援省電模式，原因如下： NVIDIA 控制面板應用程式中的顯示模式選項未設定為 Optimus。",
                                           "", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Power Saving Mode is currently not supported due to the following: The Display Mode option in the NVIDIA Control Panel application is not set to Optimus.",
                                            "", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                   
                    // AiBtnPower3 is disabled to mark Optimus as active, which matches the
                    // "aicenter" "2" broadcast and the AutoPowerGear value of "0".
                    AiBtnPower3.IsEnabled = false;
                    AiBtnPower4.IsEnabled = true;
                    RgbHelper.writeCurrentData2Registry("AutoPowerGear", "0");
                    FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "aicenter", "2");
                    return;
                }                                           
            }

            //show using gpu apps prompt
            if (!isHqah)
            {
                // One to three GPU processes get a prompt; checkDdsMonitor selects the DDS variant
                // of the list dialog.
                if (listGpuAppId.Count > 0)
                {
                    if (checkDdsMonitor())
                    {                                               
                        showGpuUsageAppsDds();      
                    }
                    else
                    {
                        showGpuUsageApps();
                    }

                    return;
                }                
            }           

            FusionService.isGpuPowerOn = false;

            //no GPU programs and GPU is on
            if (myMode == AiPowerMode.AdvancedOptimus) //balanced to eco
            {              
                // From here the GPU has no listed processes, and the two branches mirror
                // OnEco_Tick but use the EcoDdsDds and EcoDdsOptimus loading values.
                synchNorranoShortcut("eco");
                if (!isHqah) 
                {
                    killClicked();
                }
                
                bool isFind = do17xDisableNvHda(false);                
                EnableNvidia_Platform(false);
                
                if (doNvidiaSMI_getProcess_CheckLoading_0())
                {
                    PowerOffClicked();
                    _timerGuard.Start();
                    return;
                }

                myLoading = GpuOffLoadingTimer.EcoDdsDds;
                loadingCount = 0;
                _timerCheckLoading.Start();
            }
            else //balanced to eco
            {
                synchNorranoShortcut("eco");
                myStage = AiPowerStage.Optimus2Cpu;

                killClicked();

                // Unlike the advanced branch above, this branch sets the mode to Cpu before the
                // platform is disabled, and it announces Cpu through "general" "1" once power-off
                // succeeds.
                myMode = AiPowerMode.Cpu;
                bool isFind = do17xDisableNvHda(false);                
                EnableNvidia_Platform(false);
                
                if (doNvidiaSMI_getProcess_CheckLoading_0())
                {                   
                    PowerOffClicked();
                    FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "general", "1");
                    _timerGuard.Start();
                    return;
                }

                myLoading = GpuOffLoadingTimer.EcoDdsOptimus;
                loadingCount = 0;
                _timerCheckLoading.Start();                
            }
        }

        private void OnEco()
        {
            // Clears the shared file list before the GPU process query runs.
            AiCenter._myFiles.Clear();
            try
            {
                // An nvidia-smi failure is only logged, so the switch goes on without process
                // information.
                doNvidiaSMI_getProcess();
            }
            catch
            {
                doLog("nvidia smi fail");
            }

            FusionService.isGpuPowerOn = false;

            //no GPU programs and GPU is on
            if (myMode == AiPowerMode.AdvancedOptimus) //balanced to eco
            {
                string deviceId = getDisplayAdapters_Nvidia();
                if (deviceId == string.Empty)
                {
                    myMode = AiPowerMode.Cpu;
                    _timerGuard.Start();
                    return;
                }

                // Launching the helper with "eco" also sets nGPUstatus to false, even when the
                // helper exe is missing.
                synchNorranoShortcut("eco");

                killClicked();

                //display second display
                bool isHdmiNotActive = checkDdsMonitor();
                
                if (isHdmiNotActive)
                {
                    if (CheckNvServiceStatus() != "Running")
                    {
                        AiBtnPower3.IsEnabled = true;
                        AiBtnPower2.IsEnabled = true;
                        AiBtnPower4.IsEnabled = false;
                        AiPowerGuard.Visibility = Visibility.Hidden;
                        return;
                    }
                }

                // When the user accepted the save-data prompt on a balanced-to-DDS switch, myMode
                // stays AdvancedOptimus. In every other case it becomes Cpu. Example:
                // isSaveDataYes true and isBalanced2Dds true leaves AdvancedOptimus in place.
                if (!isSaveDataYes || !isBalanced2Dds)
                { 
                    myMode = AiPowerMode.Cpu;   
                }
                
                bool isFind = do17xDisableNvHda(false);                
                EnableNvidia_Platform(false);
                // With a DDS monitor, power-off is retried by _timerTryKill5 (up to five ticks)
                // instead of being checked here.
                if (isHdmiNotActive)
                {                    
                    // The accepted save-data flag is used once: it is cleared here and the
                    // "aicenter" "1" broadcast is skipped.
                    if (isSaveDataYes && isBalanced2Dds)
                    {
                        isSaveDataYes = false;
                    }
                    else
                    {
                        FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "aicenter", "1");
                    }                

                    tryKillCounter = 0;
                    _timerTryKill5.Start();

                    return;
                }                

                // On Scorpio2 and Scorpio2Pro the handler pauses one second before the GPU load
                // check.
                if (ComData.ModelName == ENUM_MODEL_NAME.Scorpio2 || ComData.ModelName == ENUM_MODEL_NAME.Scorpio2Pro)
                {
                    System.Threading.Thread.Sleep(1000);
                }

                if (doNvidiaSMI_getProcess_CheckLoading_0())
                {
                    PowerOffClicked();
                    
                    if (isSaveDataYes && isBalanced2Dds)
                    {
                        isSaveDataYes = false;
                    }
                    else
                    {
                        FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "aicenter", "1");
                    }
                    
                    _timerGuard.Start();

                    return;
                }

                // Nonzero load defers power-off to _timerCheckLoading, tagged SaveDataDds; the
                // Optimus branch below uses SaveDataOptimus.
                myLoading = GpuOffLoadingTimer.SaveDataDds;
                loadingCount = 0;
                _timerCheckLoading.Start();
            }
            else //balanced to eco
            {
                synchNorranoShortcut("eco");
                myStage = AiPowerStage.Optimus2Cpu;

                killClicked();

                // In this branch "aicenter" "1" is broadcast before the DDS and service checks, so
                // it goes out even when the early return below is taken.
                FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "aicenter", "1");
                string status = CheckNvServiceStatus();
                doLog("Nv Service: " + status);

                //display second display
                bool isHdmiNotActive = checkDdsMonitor();

                if (isHdmiNotActive)
                {                    
                    if (CheckNvServiceStatus() != "Running")
                    {
                        // Returning here keeps the Optimus button layout (AiBtnPower3 disabled),
                        // because myMode has not been changed yet.
                        AiBtnPower3.IsEnabled = false;
                        AiBtnPower2.IsEnabled = true;
                        AiBtnPower4.IsEnabled = true;
                        AiPowerGuard.Visibility = Visibility.Hidden;
                        return;
                    }
                }

                myMode = AiPowerMode.Cpu;
                bool isFind = do17xDisableNvHda(false);
                doLog("disable nv platform");
                EnableNvidia_Platform(false);
                doLog("wmi gpu power off");

                if (isHdmiNotActive)
                {                    
                    tryKillCounter = 0;
                    _timerTryKill5.Start();
                    return;
                }

                if (ComData.ModelName == ENUM_MODEL_NAME.Scorpio2 || ComData.ModelName == ENUM_MODEL_NAME.Scorpio2Pro)
                {
                    System.Threading.Thread.Sleep(1000);
                }

                if (doNvidiaSMI_getProcess_CheckLoading_0())
                {
                    PowerOffClicked();
                    _timerGuard.Start();

                    if (status == "Running")
                    {
                        FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "NvService", "off");
                    }
                    return;                    
                }
                else
                {
                    myLoading = GpuOffLoadingTimer.SaveDataOptimus;
                    loadingCount = 0;
                    _timerCheckLoading.Start();
                }
            }
        }

        private void doGpuOff()
        {
            doLog("doGpuOff--");
            // The two-second pause runs on the calling thread before the WMI power-off; afterwards
            // the mode is announced as Cpu and the guard timer starts.
            System.Threading.Thread.Sleep(2000);
            PowerOffClicked();
            doLog("doGpuOff--2");
            FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "general", "1");
            _timerGuard.Start();
        }

        private void OnTryKill5_Tick(object sender, EventArgs e)
        {
            _timerTryKill5.Stop();
            // tryKillCounter is reset to 0 by the callers, so while a DDS monitor is still present
            // the timer restarts on ticks 1 to 4 and powers off on tick 5.
            tryKillCounter++;

            if (checkDdsMonitor())
            {
                doLog("exist dds mointor");
                if (tryKillCounter > 4)
                {
                    _timerTryKill5.Stop();

                    System.Threading.Thread.Sleep(2000);
                    PowerOffClicked();
                    doLog("doGpuOff-ok");
                    _timerGuard.Start();
                    // The advanced-Optimus registry values are written right after power-off and
                    // again once from OnWriteReg_Tick.
                    Service.Helpers.WriteRegistryAdvancedOptimus();
                    _timerWriteReg.Start();
                    return;
                }
                else
                {
                    _timerTryKill5.Start();
                    return;
                }
            }
            else
            {
                // With no DDS monitor the GPU is powered off on the first tick, after the registry
                // read and a two-second pause.
                Service.Helpers.ReadRegistryAdvancedOptimus("InternalMuxIsAutomaticMode");
                System.Threading.Thread.Sleep(2000);
                PowerOffClicked();
                doLog("doGpuOff-ok");
                _timerGuard.Start();
                Service.Helpers.WriteRegistryAdvancedOptimus();
                _timerWriteReg.Start();
                return;
            }
        }

        private void OnWriteReg_Tick(object sender, EventArgs e)
        {
            // One-shot second write of the advanced-Optimus registry values, started by
            // OnTryKill5_Tick.
            _timerWriteReg.Stop();            
            Service.Helpers.WriteRegistryAdvancedOptimus();
        }

        private string CheckNvServiceStatus()
        {           
            try
            {
                // Queries the Windows service named NVDisplay.ContainerLocalSystem; callers
                // compare only against "Running".
                ServiceController sc = new ServiceController("NVDisplay.ContainerLocalSystem");

                switch (sc.Status)
                {
                    case ServiceControllerStatus.Running:
                        return "Running";
                    case ServiceControllerStatus.Stopped:
                        return "Stopped";
                    case ServiceControllerStatus.Paused:
                        return "Paused";
                    case ServiceControllerStatus.StopPending:
                        return "Stopping";
                    case ServiceControllerStatus.StartPending:
                        return "Starting";
                    // ContinuePending and PausePending fall through to "Status Changing".
                    default:
                        return "Status Changing";                    
                }               
            }
            catch
            {
                // Any failure, such as a service that is not installed, gives an empty string,
                // which callers treat as not running.
                return string.Empty;
            }
        }

        private bool synchNorranoShortcut(string myModeType)
        {
            // "eco" sets nGPUstatus to false and any other mode string sets it to true. This
            // happens before the exe check, so the flag changes even when false is returned.
            if (myModeType == "eco")
            {
                nGPUstatus = false;
            }
            else
            {
                nGPUstatus = true;
            }

            Process myProcess = new System.Diagnostics.Process();

            // The path is built from the current working directory, not the executable's folder,
            // so a different working directory makes the exe appear missing.
            string appPath = System.Environment.CurrentDirectory;
            string exePath = appPath + @"\Lib\GBT_Notebook\Ai Power Gear.exe";

            myProcess.StartInfo.FileName = exePath;
            if (!File.Exists(myProcess.StartInfo.FileName))
            {
                return false;
            }

            myProcess.StartInfo.Arguments = myModeType;
            myProcess.StartInfo.UseShellExecute = false;
            myProcess.StartInfo.CreateNoWindow = true;
            // Starts the helper with the mode string as its argument and no window, and does not
            // wait for it; true means only that the process was started.
            myProcess.Start();

            return true;
        }

        /// <summary>
        /// Like synchNorranoShortcut, this returns false only when the exe is missing and does not
        /// wait for the process.
        /// </summary>
        private bool callAiPowerGearService(string myModeType)
        {         
            Process myProcess = new System.Diagnostics.Process();          

            string appPath = System.Environment.CurrentDirectory;         
            // Unlike synchNorranoShortcut, this leaves nGPUstatus unchanged.
            string exePath = appPath + @"\Lib\GBT_Notebook\AiPowerGearService.exe";

            myProcess.StartInfo.FileName = exePath;
            if (!File.Exists(myProcess.StartInfo.FileName))
            {                
                return false;
            }

            myProcess.StartInfo.Arguments = myModeType;
            myProcess.StartInfo.UseShellExecute = false;
            myProcess.StartInfo.CreateNoWindow = true;
            myProcess.Start();

            return true;
        }


        private void OnGuardCheckDeviceManager_Tick(object sender, EventArgs e)
        {
            // Runs on a repeating timer. It stops as soon as Device Manager is not found or no
            // longer reports the NVIDIA status; while both hold it stops once DvCheckCount exceeds
            // 5. Because DvCheckCount starts at 0 and increments after each check, that happens on
            // the seventh tick.
            if (getProcessDeviceManager())
            {
                if (getDeviceManagerNvidiaStatus())
                {
                    if (DvCheckCount > 5)
                    {
                        _timerGuardCheckDeviceManager.Stop();
                        AiPowerGuard.Visibility = Visibility.Hidden;
                        guardCount = 0;
                        isFromEco = false;
                    }
                }
                else
                {
                    _timerGuardCheckDeviceManager.Stop();
                    // A one-second pause comes before the overlay is hidden when the NVIDIA status
                    // turns false.
                    System.Threading.Thread.Sleep(1000);
                    AiPowerGuard.Visibility = Visibility.Hidden;
                    guardCount = 0;
                    isFromEco = false;
                }
            }
            else
            {
                _timerGuardCheckDeviceManager.Stop();
                AiPowerGuard.Visibility = Visibility.Hidden;
                guardCount = 0;
                isFromEco = false;
            }
            DvCheckCount++;
        }

        private void OnGuard_Tick(object sender, EventArgs e)
        {
            // Runs after every switch. Outside a power-saving switch it just hides the overlay and
            // stops the stress threads.
            _timerGuard.Stop();
            if (isFromEco)
            {
                // While the NVIDIA adapter is still listed, guardCount rises once per tick. On the
                // fourth such tick (count 4 > 3) the overlay is hidden and isFromEco cleared, and
                // the timer is restarted anyway, so the following tick takes the non-eco branch.
                if (getDisplayAdapters_Nvidia() != string.Empty)
                {
                    guardCount++;
                    if ( guardCount > 3 )
                    {
                        guardCount = 0;
                        _timerGuard.Stop();
                        AiPowerGuard.Visibility = Visibility.Hidden;
                        isFromEco = false;
                    }
                    _timerGuard.Start();
                }
                else
                {

                    // Once the adapter is gone, the handler waits two seconds and then checks
                    // Device Manager. A found process with a true NVIDIA status hands off to
                    // _timerGuardCheckDeviceManager with DvCheckCount reset; otherwise the guard
                    // ends here.
                    System.Threading.Thread.Sleep(2000);

                    if (getProcessDeviceManager())
                    {
                        if (getDeviceManagerNvidiaStatus())
                        {
                            DvCheckCount = 0;
                            _timerGuardCheckDeviceManager.Start();
                            return;
                        }
                        else
                        {
                            AiPowerGuard.Visibility = Visibility.Hidden;
                            guardCount = 0;
                            isFromEco = false;
                            return;
                        }
                    }
                    else
                    {
                        AiPowerGuard.Visibility = Visibility.Hidden;
                        guardCount = 0;
                        isFromEco = false;
                        return;
                    }
                } 
            }
            else
            {
                AiPowerGuard.Visibility = Visibility.Hidden;
            }
            // Reached only through the adapter-still-present path or the non-eco path; the Device
            // Manager branches return before it.
            stressCpuOff();
        }

        //receive msg
        private void OnMessageReceived(string message, string data, string data2)
        {
            // Convert.ToInt32 throws on a non-numeric message. Only the AICenter id is handled,
            // and data picks the command.
            if (Convert.ToInt32(message) == ((int)MsgEnum.AICenter))
            {
                if (data == "general")
                {
                    // 1, 2 and 3 select Cpu, Optimus and advanced Optimus; 0 and any other number
                    // change nothing. The disabled button marks the active mode: AiBtnPower2 for
                    // Cpu, AiBtnPower3 for Optimus, AiBtnPower4 for advanced.
                    int b = Convert.ToInt32(data2);

                    switch (b)
                    {
                        case 0:  //initial 
                            break;

                        case 1:  //Cpu
                            AiBtnPower3.IsEnabled = true;
                            AiBtnPower2.IsEnabled = false;
                            AiBtnPower4.IsEnabled = true;
                            myMode = AiPowerMode.Cpu;
                            nGPUstatus = false;
                            break;

                        case 2:   //Optimus
                            AiBtnPower3.IsEnabled = false;
                            AiBtnPower2.IsEnabled = true;
                            AiBtnPower4.IsEnabled = true;
                            myMode = AiPowerMode.Optimus;
                            nGPUstatus = true;
                            break;

                        case 3:  //Advanced
                            AiBtnPower3.IsEnabled = true;
                            AiBtnPower2.IsEnabled = true;
                            AiBtnPower4.IsEnabled = false;
                            myMode = AiPowerMode.AdvancedOptimus;
                            // In advanced mode nGPUstatus is true only on AC power; Offline and
                            // Unknown both give false.
                            if (SystemInformation.PowerStatus.PowerLineStatus.ToString() == "Online")
                            {
                                nGPUstatus = true;
                            }
                            else
                            {
                                nGPUstatus = false;
                            }
                            break;                        
                    }
                }
                else if (data == "hdmi")
                {
                    int input = Convert.ToInt32(data2);

                    // 1 switches for a second display at once, 2 defers it to _timerSecondDisplay,
                    // and other values do nothing.
                    switch (input)
                    {
                        case 1:
                            doSecondDisplay();                           
                            break;
                        case 2:
                            _timerSecondDisplay.Start();
                            break;                        
                    }
                }
                else if (data == "bios")
                {
                    int input = Convert.ToInt32(data2);
                    // Maps 0, 1 and 2 to Dynamic, Discrete and MsHybrid; other values leave
                    // myBiosMode unchanged.
                    switch(input)
                    {
                        case 0:
                            myBiosMode = BiosDisplayMode.Dynamic;
                            break;
                        case 1:
                            myBiosMode = BiosDisplayMode.Discrete;
                            break;
                        case 2:
                            myBiosMode = BiosDisplayMode.MsHybrid;
                            break;
                    }                    
                }
                else if (data == "guard")
                {
                    // Any value other than "on" hides the overlay.
                    if (data2 == "on")
                    {
                        AiPowerGuard.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        AiPowerGuard.Visibility = Visibility.Hidden;
                    }
                }
                else if (data == "startProgress")
                {
                    runProgessbar();
                    AiPowerGuard.Visibility = Visibility.Visible;                 
                }
                else if (data == "stopProgress")
                {
                    stopProgressbar();
                    AiPowerGuard.Visibility = Visibility.Hidden;                    
                }
                else if (data == "gpuDialog")
                {
                    // "no" rolls the UI back the same way as the decline branch of
                    // OnSaveData_Tick, so the two blocks must be changed together. Any other value
                    // runs the save-data prompt through _timerSaveData.
                    if (data2 == "no")
                    {
                        if (isBalanced2Dds)
                        {
                            FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "guard", "off");
                            AiBtnPower2.IsEnabled = true;
                            AiBtnPower3.IsEnabled = false;
                            AiBtnPower4.IsEnabled = true;
                            myMode = AiPowerMode.Optimus;
                            RgbHelper.writeCurrentData2Registry("AutoPowerGear", "0");
                            FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "aicenter", "2");
                            AiPowerGuard.Visibility = Visibility.Hidden;
                            isBalanced2Dds = false;
                        }
                        else
                        {
                            if (myMode == AiPowerMode.Optimus)
                            {
                                AiBtnPower3.IsEnabled = false;
                                AiBtnPower2.IsEnabled = true;
                                AiBtnPower4.IsEnabled = true;
                                AiPowerGuard.Visibility = Visibility.Hidden;
                            }
                            else if (myMode == AiPowerMode.AdvancedOptimus)
                            {
                                FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "guard", "off");
                                AiBtnPower2.IsEnabled = true;
                                AiBtnPower3.IsEnabled = true;
                                AiBtnPower4.IsEnabled = false;
                                RgbHelper.writeCurrentData2Registry("AutoPowerGear", "1");
                                AiPowerGuard.Visibility = Visibility.Hidden;
                            }
                        }  
                    }
                    else
                    {
                        _timerSaveData.Start();                        
                    }
                }
                else if (data == "GpuOnOff")
                {
                    // Mirrors the nGPUstatus rule of synchNorranoShortcut: "eco" means off and
                    // anything else means on.
                    if (data2 == "eco")
                    {
                        nGPUstatus = false;
                    }
                    else
                    {
                        nGPUstatus = true;
                    }
                }
                else if (data == "gpuDialogDds")
                {
                    
                }
                else if (data == "resetProgressbar")
                {
                    hideSetDefaultProgressbar();       
                }
            }
        }

        private void OnSaveData_Tick(object sender, EventArgs e)
        {
            _timerSaveData.Stop();

            // Reset before the prompt so a declined dialog never leaves an earlier acceptance in
            // place for OnEco.
            isSaveDataYes = false;

            if (showSaveData())
            {
                if (isBalanced2Dds)
                {
                    // Set only for a balanced-to-DDS switch; OnEco reads it to keep advanced mode
                    // and then clears it.
                    isSaveDataYes = true;                
                }         
                
                OnEco();
            }
            else
            {
                // On decline, a balanced-to-DDS switch falls back to Optimus and clears
                // isBalanced2Dds; otherwise the buttons are restored for the current Optimus or
                // advanced mode, and Cpu mode gets no UI change.
                if (isBalanced2Dds)
                {
                    FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "guard", "off");
                    AiBtnPower2.IsEnabled = true;
                    AiBtnPower3.IsEnabled = false;
                    AiBtnPower4.IsEnabled = true;
                    myMode = AiPowerMode.Optimus;
                    RgbHelper.writeCurrentData2Registry("AutoPowerGear", "0");
                    FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "aicenter", "2");
                    AiPowerGuard.Visibility = Visibility.Hidden;
                    isBalanced2Dds = false;
                }
                else
                {
                    if (myMode == AiPowerMode.Optimus)
                    {
                        AiBtnPower3.IsEnabled = false;
                        AiBtnPower2.IsEnabled = true;
                        AiBtnPower4.IsEnabled = true;
                        AiPowerGuard.Visibility = Visibility.Hidden;
                    }
                    else if (myMode == AiPowerMode.AdvancedOptimus)
                    {
                        FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "guard", "off");
                        AiBtnPower2.IsEnabled = true;
                        AiBtnPower3.IsEnabled = true;
                        AiBtnPower4.IsEnabled = false;
                        RgbHelper.writeCurrentData2Registry("AutoPowerGear", "1");
                        AiPowerGuard.Visibility = Visibility.Hidden;
                    }
                }                
            }
        }

        private void doSecondDisplay()
        {            
            // Outside advanced mode the UI and state move to Optimus with stage Cpu2Optimus. In
            // every case the overlay is shown and _timerOptimus_stage1 starts with
            // secondDisplayCount reset.
            if (myMode != AiPowerMode.AdvancedOptimus)
            {
                AiBtnPower3.IsEnabled = false;
                AiBtnPower2.IsEnabled = true;
                FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "aicenter", "2");
                myStage = AiPowerStage.Cpu2Optimus;
                myMode = AiPowerMode.Optimus;
            }
            AiPowerGuard.Visibility = Visibility.Visible;
            _timerOptimus_stage1.Start();
            secondDisplayCount = 0;
        }

        private void OnPowerUiInit_Tick(object sender, EventArgs e)
        {
            // A value of -9 stops polling without setting up the UI or isAiPowerCtlSupport, and -1
            // keeps polling until the service reports a mode.
            if (FusionService.myAiPowerMode == -9)
            {
                _timerPowerUiInit.Stop();
                return;
            }
            if (FusionService.myAiPowerMode != -1)
            {                
                _timerPowerUiInit.Stop();
                // The cast is unchecked and the switch below goes by raw numbers, so the order of
                // AiPowerMode members must stay Cpu=0, Gpu=1, Optimus=2, AdvancedOptimus=3,
                // CpuInit=4; 4 is handled like 0.
                myMode = (AiPowerMode)FusionService.myAiPowerMode;
                switch ((int)myMode)
                {
                    case 0:
                        AiBtnPower2.IsEnabled = false;
                        nGPUstatus = false;
                        break;
                    case 1:
                        // GPU-only start disables AiBtnPower1, greys out the eco and auto buttons,
                        // and sets initModeIsGpuOnly, which OnWmiCall_Tick later reads.
                        AiBtnPower1.IsEnabled = false;
                        initModeIsGpuOnly = true;
                        grayEco.Visibility = Visibility.Visible;
                        grayAuto.Visibility = Visibility.Visible;
                        AiBtnPower2.Opacity = 0.5;
                        AiBtnPower4.Opacity = 0.5;
                        nGPUstatus = true;
                        break;
                    case 4:
                        AiBtnPower2.IsEnabled = false;
                        nGPUstatus = false;
                        break;
                    case 2:
                        AiBtnPower3.IsEnabled = false;
                        nGPUstatus = true;
                        break;
                    case 3:
                        AiBtnPower4.IsEnabled = false;
                        if (SystemInformation.PowerStatus.PowerLineStatus.ToString() == "Online")
                        {
                            nGPUstatus = true;
                        }
                        else
                        {
                            nGPUstatus = false;
                        }
                        break;
                }
                // The NVIDIA name and path are copied from the service only after a valid mode has
                // arrived.
                myNvidiaName = FusionService.myNvidiaName;
                myNvidiaPath = FusionService.myNvidiaPath;
                isAiPowerCtlSupport = true;
            }            
        }

        private void OnEnableGpu_Tick(object sender, EventArgs e)
        {
            _timerEnableGpu.Stop();
            // Acts only in stage Cpu2Optimus, enabling the GPU device and then starting the
            // platform timer; in other stages the tick only stops itself.
            if (myStage == AiPowerStage.Cpu2Optimus)
            {
                EnableNvidia_Gpu(true);
                _timerNvidiaPlatform.Start();
            }
        }

        private void OnDisableGpu_Tick(object sender, EventArgs e)
        {
            _timerDisableGpu.Stop();          
            // Single-shot: the GPU device is disabled through GpuDevDisClicked.
            GpuDevDisClicked();
        }

        private void OnWmiCall_Tick(object sender, EventArgs e)
        {
            _timerWmiCall.Stop();
            // Dispatches on myStage: Optimus2Cpu powers off and starts the platform timer, and
            // Cpu2Optimus powers on. Any other stage apart from Cpu2GpuOnly does nothing.
            if (myStage == AiPowerStage.Optimus2Cpu)
            {              
                PowerOffClicked();
                _timerNvidiaPlatform.Start();                   
            }
            else if (myStage == AiPowerStage.Cpu2Optimus)
            {
                // After a GPU-only start the progress bar is left running; otherwise it is stopped
                // once power-on is issued.
                if (initModeIsGpuOnly)
                {
                    PowerOnClicked();
                }
                else
                {
                    PowerOnClicked();
                    stopProgressbar();
                }                   
            }
            else if (myStage == AiPowerStage.Cpu2GpuOnly)
            {
                PowerOnClicked();
                // Waits half a second after power-on before setting the discrete display mode
                // through WMI, then schedules OnReboot_Tick one second later.
                System.Threading.Thread.Sleep(500);
                setWmiDiscrete();

                //shutdown
                _timerReboot.Tick += new EventHandler(OnReboot_Tick);
                _timerReboot.Interval = TimeSpan.FromSeconds(1);
                _timerReboot.Start();
            }
        }
    }
}
