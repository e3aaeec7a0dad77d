/*
 * Runs the power-mode buttons of a notebook settings view. Each click checks its preconditions: a
 * support flag, two mux registry values, the count of active monitors and the current myMode. It
 * then either shows a localized warning or starts one of several timers, and their Tick handlers
 * finish the switch. Changes are recorded in myMode and myStage, written to an "AutoPowerGear"
 * registry value and broadcast through FusionEventAggregator under command id 20. Hardware is
 * driven through WMI (GB_WMIACPI_Set, Win32_VideoController, WmiMonitorBasicDisplayParams),
 * through DeviceHelper enable/disable calls, and in some paths ends in a forced restart via
 * shutdown.exe, while the AiPowerGuard element is shown during a transition and collapsed on every
 * early exit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Management;
using System.Threading;
using System.Security.Cryptography;
using System.Linq;
using ComHeader;
using ucNotebook.Service;

namespace ucNotebook.Views
{
    ///
    /// Interaction logic for GeneralVD.xaml
    /// 
    public partial class GeneralVD : UserControl,System.ComponentModel.INotifyPropertyChanged,ucNotebook.Global.BrightnessLightType_Interface
    {
        /// <summary>
        /// Command id sent as the first argument of every FusionEventAggregator.BroadCast in this
        /// file, always converted to the string "20".
        /// </summary>
        private const int ReportCommandId = 20;

        /// <summary>
        /// Handler for the power-saving button. It shows the guard first, then collapses it and
        /// returns on any unmet precondition: the feature is unsupported; on the listed models in
        /// Normal BIOS mode, muxState is 2 while muxAutoMode is 0; or a second monitor is active,
        /// unless auto mux mode is on, checkDdsMonitor passes and listGpuAppId is non-empty.
        /// Otherwise it acts on myMode. Optimus defers to OnCheckDdsMonitor_Tick, Gpu only warns,
        /// and AdvancedOptimus starts _timerEco.
        /// </summary>
        private void btnEcoClicked(object sender, RoutedEventArgs e)
        {
            AiPowerGuard.Visibility = Visibility.Visible;
            if (!isAiPowerCtlSupport)
            {
                // Message text is chosen by m_Lang: only "zh-TW" gets the translated string, and
                // every other value falls back to English.
                string msg = "Warning: BIOS does not support this functionality.";
                if (m_Lang == "zh-TW")
                    msg = "警告：BIOS 不支援此功能。";
                MessageBox.Show(msg, "", MessageBoxButton.OK, MessageBoxImage.Warning);
                // Collapsing before returning keeps the guard set visible at the top of the
                // handler from staying shown after the warning.
                AiPowerGuard.Visibility = Visibility.Collapsed;
                return;
            }
            // isAutoMode stays false for models outside the list and for BIOS modes other than
            // Normal, so on those machines the external-monitor branch below always shows the
            // dialog and returns.
            bool isAutoMode = false;
            if ((ComData.ModelName == ENUM_MODEL_NAME.P563) ||
                    (ComData.ModelName == ENUM_MODEL_NAME.P963) ||
                    (ComData.ModelName == ENUM_MODEL_NAME.P370) ||
                    (ComData.ModelName == ENUM_MODEL_NAME.P170) ||
                    (ComData.ModelName == ENUM_MODEL_NAME.P375) ||
                    (ComData.ModelName == ENUM_MODEL_NAME.P375v2) ||
                    (ComData.ModelName == ENUM_MODEL_NAME.N871) ||
                    (ComData.ModelName == ENUM_MODEL_NAME.Hybrid) )
            {
                if(myBiosMode == BiosDisplayMode.Normal)
                {
                    // Both values come from the same registry helper. Only the pair muxState 2
                    // with muxAutoMode 0 blocks. For example, muxState 2 with muxAutoMode 1 passes
                    // and also sets isAutoMode to true.
                    int muxState = Helpers.ReadRegistryAdvancedOptimus("InternalMuxState");
                    int muxAutoMode = Helpers.ReadRegistryAdvancedOptimus("InternalMuxIsAutomaticMode");

                    if (muxAutoMode == 1)
                        isAutoMode = true;

                    if ((muxState == 2) && (muxAutoMode == 0))
                    {
                        if (m_Lang == "zh-TW")
                        {
                            MessageBox.Show("目前不支援 Power Saving 模式，" +
                        "原因如下： NVIDIA 控制面板應用程式中的顯示模式選項未設定為 Auto。", "", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        else
                        {
                            MessageBox.Show("Power Saving Mode is currently not supported due to the following: " +
                        "The Display Mode option in the NVIDIA Control Panel application is not set to Auto.", "", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        // MessageBox.Show blocks until the user closes it, so this broadcast of
                        // target "nvcontrolpanel" with value "1" is sent only after the warning is
                        // dismissed.
                        ucNotebook.Service.FusionEventAggregator.BroadCast(
                        ReportCommandId.ToString(), "nvcontrolpanel", "1");
                        AiPowerGuard.Visibility = Visibility.Collapsed;
                        return;
                    }
                }
            }


            // checkExternalMonitor is true when more than one monitor is active. With auto mux
            // mode on, the switch can still go ahead when checkDdsMonitor is true and the GPU
            // process query leaves listGpuAppId non-empty.
            if (checkExternalMonitor())
            {
                if (isAutoMode)
                {
                    if (!checkDdsMonitor())
                    {
                        showExternalDialog();
                        AiPowerGuard.Visibility = Visibility.Collapsed;
                        return;
                    }
                    else
                    {
                        try
                        {
                            // Any exception from the process query is swallowed here. Whatever
                            // state listGpuAppId is left in then decides the branch, and a count
                            // of zero shows the dialog.
                            doNvidiaSMI_getProcess();
                        }
                        catch { }
                        if (listGpuAppId.Count == 0)
                        {
                            showExternalDialog();
                            AiPowerGuard.Visibility = Visibility.Collapsed;
                            return;
                        }
                    }
                   
                }
                else
                {
                    showExternalDialog();
                    AiPowerGuard.Visibility = Visibility.Collapsed;
                    return;
                }
            }

            // From here on the guard stays visible unless one of the mode branches below collapses
            // it.
            AiPowerGuard.Visibility = Visibility.Visible;

            // getDisplayAdapters fills myNvidiaName and myNvidiaPath from the first matching
            // adapter. It runs only while the name is still empty and leaves both fields unchanged
            // when no adapter matches.
            if (myNvidiaName == string.Empty)
                getDisplayAdapters();


            // In Optimus mode button 3 is enabled and button 2 disabled, and the monitor and
            // service check is deferred to OnCheckDdsMonitor_Tick instead of being done inline.
            if (myMode == AiPowerMode.Optimus)
            {
                AiBtnPower3.IsEnabled = true;
                AiBtnPower2.IsEnabled = false;

                //Check switching monitor
                _timerCheckDdsMonitor.Start();
            }
            else if (myMode == AiPowerMode.Gpu)
            {
                AiPowerGuard.Visibility = Visibility.Collapsed;
                if (m_Lang == "zh-TW")
                    MessageBox.Show("目前不支援 Power Saving 模式，原因如下： Power Gear選項未設定為 Balanced。", "", MessageBoxButton.OK, MessageBoxImage.Warning);
                else
                    MessageBox.Show("Power Saving Mode is currently not supported due to the following: The Display Mode option is not set to Balanced mode.", "", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            else if (myMode == AiPowerMode.AdvancedOptimus)
            {
                //DDS monitor
                if (checkDdsMonitor())
                {
                    // The service status is compared with the literal "Running". Any other
                    // returned string aborts and collapses the guard.
                    if (CheckNvServiceStatus() != "Running")
                    {
                        AiPowerGuard.Visibility = Visibility.Collapsed;
                        return;
                    }
                }

                AiBtnPower4.IsEnabled = true;
                AiBtnPower2.IsEnabled = false;

                _timerEco.Start();
                // Writes "0", the same value OnDds2Optimus_Tick and OnGpuOnlyMode_Tick write; the
                // transitions into AdvancedOptimus write "1".
                KeyboardDomainLogic.RgbHelper.writeCurrentData2Registry("AutoPowerGear", "0");
            }
        }

        /// <summary>
        /// One-shot: the timer is stopped first, so each Start gives exactly one check. If
        /// checkDdsMonitor passes but the service is not "Running", it disables button 3, enables
        /// button 2 (the reverse of what btnEcoClicked set) and collapses the guard. In every other
        /// case it starts _timerEco, the same timer the AdvancedOptimus branch of btnEcoClicked
        /// starts.
        /// </summary>
        private void OnCheckDdsMonitor_Tick(object sender, EventArgs e)
        {
            _timerCheckDdsMonitor.Stop();
            if (checkDdsMonitor())
            {
                if (CheckNvServiceStatus() != "Running")
                {
                    AiBtnPower3.IsEnabled = false;
                    AiBtnPower2.IsEnabled = true;
                    AiPowerGuard.Visibility = Visibility.Collapsed;
                    return;
                }
            }

            _timerEco.Start();
        }
        /// <summary>
        /// If the session started in GPU-only mode, the user must first confirm a reboot; declining
        /// returns with nothing changed. On confirmation a model-specific WMI call is made:
        /// setWmiDynamic for the first model list, setWmiOptimusVF for the second, setWmiOptimus
        /// for all others. A one-second reboot timer is then armed. The mode switch below runs
        /// afterwards in either case.
        /// </summary>
        private void btnStandardClicked(object sender, RoutedEventArgs e)
        {
            if (initModeIsGpuOnly)
            {
                if (showRebootDialog())
                {
                    if ((ComData.ModelName == ENUM_MODEL_NAME.P563) ||
                        (ComData.ModelName == ENUM_MODEL_NAME.P963) ||
                        (ComData.ModelName == ENUM_MODEL_NAME.P370) ||
                        (ComData.ModelName == ENUM_MODEL_NAME.P170) ||
                        (ComData.ModelName == ENUM_MODEL_NAME.P375) ||
                        (ComData.ModelName == ENUM_MODEL_NAME.P375v2) ||
                        (ComData.ModelName == ENUM_MODEL_NAME.N871) ||
                        (ComData.ModelName == ENUM_MODEL_NAME.Hybrid))
                        setWmiDynamic();
                    else if ((ComData.ModelName == ENUM_MODEL_NAME.X573FL) ||
                             (ComData.ModelName == ENUM_MODEL_NAME.X581FL) ||
                             (ComData.ModelName == ENUM_MODEL_NAME.X582FL) ||
                             (ComData.ModelName == ENUM_MODEL_NAME.X583FL) ||
                             (ComData.ModelName == ENUM_MODEL_NAME.X591FL) ||
                             (ComData.ModelName == ENUM_MODEL_NAME.X592FL) ||
                             (ComData.ModelName == ENUM_MODEL_NAME.X593FL) ||
                             (ComData.ModelName == ENUM_MODEL_NAME.X651FL) ||
                             (ComData.ModelName == ENUM_MODEL_NAME.X663FL) ||
                             (ComData.ModelName == ENUM_MODEL_NAME.X671FL) ||
                             (ComData.ModelName == ENUM_MODEL_NAME.X681FL) ||
                             (ComData.ModelName == ENUM_MODEL_NAME.X691FL) )
                        setWmiOptimusVF();
                    else
                        setWmiOptimus();
                    // OnReboot_Tick stops the timer and calls DoReboot, so the forced restart runs
                    // on the first tick, one second after Start.
                    _timerReboot.Tick += new EventHandler(OnReboot_Tick);
                    _timerReboot.Interval = TimeSpan.FromSeconds(1);
                    _timerReboot.Start();
                }
                else
                {
                    return;
                }
            }

            // Both myStage and myMode are set before _timerOptimus_stage1 starts, so its Tick
            // handler already sees stage Cpu2Optimus.
            if (myMode == AiPowerMode.Cpu || myMode == AiPowerMode.CpuInit)
            {
                AiBtnPower3.IsEnabled = false;
                AiBtnPower2.IsEnabled = true;

                // Value "2" accompanies the move to Optimus, here and in OnDds2Optimus_Tick; "3"
                // accompanies the move to AdvancedOptimus.
                ucNotebook.Service.FusionEventAggregator.BroadCast(
                                   ReportCommandId.ToString(), "aicenter", "2");
                AiPowerGuard.Visibility = Visibility.Visible;
                myStage = AiPowerStage.Cpu2Optimus;
                myMode = AiPowerMode.Optimus;
                _timerOptimus_stage1.Start();
                return;
            }
            else if (myMode == AiPowerMode.AdvancedOptimus)
            {
                // myMode is not changed here. OnDds2Optimus_Tick sets it to Optimus when
                // _timerDds2Optimus fires.
                AiBtnPower3.IsEnabled = false;
                AiBtnPower4.IsEnabled = true;

                _timerDds2Optimus.Start();
                return;
            }
        }
        /// <summary>
        /// From Optimus, after the same mux check as btnEcoClicked but with its own message, it
        /// starts _timerOptimus2Dds, whose tick completes the move to AdvancedOptimus. From Gpu it
        /// only warns. From Cpu or CpuInit it switches to AdvancedOptimus at once, persists "1" and
        /// broadcasts "3". It then starts _timerOptimus_stage1 only on AC power, and on battery it
        /// leaves the guard as it was.
        /// </summary>
        private void btnOptimizedClicked(object sender, RoutedEventArgs e)
        {
            if (myMode == AiPowerMode.Optimus)
            {
                if ((ComData.ModelName == ENUM_MODEL_NAME.P563) ||
                    (ComData.ModelName == ENUM_MODEL_NAME.P963) ||
                    (ComData.ModelName == ENUM_MODEL_NAME.P370) ||
                    (ComData.ModelName == ENUM_MODEL_NAME.P170) ||
                    (ComData.ModelName == ENUM_MODEL_NAME.P375) ||
                    (ComData.ModelName == ENUM_MODEL_NAME.P375v2) ||
                    (ComData.ModelName == ENUM_MODEL_NAME.N871) ||
                    (ComData.ModelName == ENUM_MODEL_NAME.Hybrid))
                {
                    if (myBiosMode == BiosDisplayMode.Normal)
                    {
                        int muxState = Helpers.ReadRegistryAdvancedOptimus("InternalMuxState");
                        int muxAutoMode = Helpers.ReadRegistryAdvancedOptimus("InternalMuxIsAutomaticMode");

                        // Unlike btnEcoClicked, muxAutoMode sets no flag here. It only blocks the
                        // switch, in the combination muxState 2 with muxAutoMode 0.
                        if ((muxState == 2) && (muxAutoMode == 0))
                        {
                            if (m_Lang == "zh-TW")
                            {
                                MessageBox.Show("目前不支援AI自動排檔模式，" +
                        "原因如下： NVIDIA 控制面板應用程式中的顯示模式選項未設定為 Optimus。", "", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                            else
                            {
                                MessageBox.Show("AI Power Gear Mode is currently not supported due to the following: " +
                        "The Display Mode option in the NVIDIA Control Panel application is not set to Optimus.", "", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                            ucNotebook.Service.FusionEventAggregator.BroadCast(
                            ReportCommandId.ToString(), "nvcontrolpanel", "1");
                            return;
                        }
                    }
                }

                AiBtnPower3.IsEnabled = true;
                AiBtnPower4.IsEnabled = false;
                AiPowerGuard.Visibility = Visibility.Visible;

                _timerOptimus2Dds.Start();
                return;
            }
            else if (myMode == AiPowerMode.Gpu)
            {
                AiPowerGuard.Visibility = Visibility.Collapsed;
                if (m_Lang == "zh-TW")
                    MessageBox.Show("目前不支援AI自動排檔模式，原因如下： 顯示模式選項未設定為平衡模式。", "", MessageBoxButton.OK, MessageBoxImage.Warning);
                else
                    MessageBox.Show("AI Power Gear Mode is currently not supported due to the following: The Display Mode option is not set to Balanced mode.", "", MessageBoxButton.OK, MessageBoxImage.Warning);

                return;
            }
            else if (myMode == AiPowerMode.Cpu || myMode == AiPowerMode.CpuInit)
            {
                AiBtnPower2.IsEnabled = true;
                AiBtnPower4.IsEnabled = false;
                myMode = AiPowerMode.AdvancedOptimus;
                KeyboardDomainLogic.RgbHelper.writeCurrentData2Registry("AutoPowerGear", "1");
                ucNotebook.Service.FusionEventAggregator.BroadCast(
                                   ReportCommandId.ToString(), "aicenter", "3");

                // The power line status is compared by its enum name, so Offline and Unknown both
                // count as not on AC power.
                if (System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus.ToString() == "Online")
                {
                    AiPowerGuard.Visibility = Visibility.Visible;
                    _timerOptimus_stage1.Start();
                }
            }
        }
        /// <summary>
        /// The previous mode is saved, "gpu" is broadcast and myMode is set to Gpu before any
        /// confirmation. From AdvancedOptimus the rest is deferred to OnGpuOnlyMode_Tick. Otherwise
        /// the user confirms a reboot. From Cpu or CpuInit the Cpu2GpuOnly stage starts; from other
        /// modes it powers on via WMI, sets SetPEG2orSG2 to 1 and arms the reboot. Declining
        /// restores the previous mode and broadcasts "cpu" or "optimus"; CpuInit and other modes
        /// send nothing.
        /// </summary>
        private void btnGpuOnlyClicked(object sender, RoutedEventArgs e)
        {
            AiPowerMode myPrevMode = myMode;

            ucNotebook.Service.FusionEventAggregator.BroadCast(
                                ReportCommandId.ToString(), "gpuOnly", "gpu");

            
            //Set my mode now
            myMode = AiPowerMode.Gpu;
            AiPowerGuard.Visibility = Visibility.Visible;
            if (myPrevMode == AiPowerMode.AdvancedOptimus)
            {
                _timerGpuOnlyMode.Start();
            }
            else
            {
                if (showRebootDialog())
                {
                    AiPowerGuard.Visibility = Visibility.Visible;
                    if (myPrevMode == AiPowerMode.Cpu || myPrevMode == AiPowerMode.CpuInit)
                    {
                        //snap to nvidia
                        myStage = AiPowerStage.Cpu2GpuOnly;
                        _timerOptimus_stage1.Start();
                    }
                    else
                    {
                        PowerOnClicked();
                        // The sleeps block the thread running this handler: 500 ms here plus
                        // PowerOnClicked's 1000 ms, about 1.5 s before setWmiDiscrete runs, not
                        // counting the WMI calls.
                        Thread.Sleep(500);
                        setWmiDiscrete();
                        _timerReboot.Tick += new EventHandler(OnReboot_Tick);
                        _timerReboot.Interval = TimeSpan.FromSeconds(1);
                        _timerReboot.Start();
                    }
                }
                else
                {
                    myMode = myPrevMode;
                    AiPowerGuard.Visibility = Visibility.Collapsed;
                    if (myMode == AiPowerMode.Cpu)
                    {
                        ucNotebook.Service.FusionEventAggregator.BroadCast(
                                            ReportCommandId.ToString(), "gpuOnly", "cpu");
                    }
                    else if (myMode == AiPowerMode.Optimus)
                    {
                        ucNotebook.Service.FusionEventAggregator.BroadCast(
                                           ReportCommandId.ToString(), "gpuOnly", "optimus");
                    }
                }
            }
        }

        /// <summary>
        /// One-shot continuation of btnGpuOnlyClicked when it started from AdvancedOptimus. On
        /// confirmation it writes "0" and starts _timerGpuOnlyMode2 to poll. On decline myMode,
        /// already set to Gpu, goes back to AdvancedOptimus and "dds" is broadcast, followed by
        /// "on" on AC power or "off" otherwise. The battery path also sets the guard visible.
        /// </summary>
        private void OnGpuOnlyMode_Tick(object sender, EventArgs e)
        {
            _timerGpuOnlyMode.Stop();
            if(showRebootDialog())
            {
                KeyboardDomainLogic.RgbHelper.writeCurrentData2Registry("AutoPowerGear", "0");
                _timerGpuOnlyMode2.Start();
            }
            else
            {
                myMode = AiPowerMode.AdvancedOptimus;

                ucNotebook.Service.FusionEventAggregator.BroadCast(
                 ReportCommandId.ToString(), "gpuOnly", "dds");
                if (System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus.ToString() == "Online")
                {
                    ucNotebook.Service.FusionEventAggregator.BroadCast(
                         ReportCommandId.ToString(), "gpuOnly", "on");
                }
                else
                {
                    AiPowerGuard.Visibility = Visibility.Visible;
                    ucNotebook.Service.FusionEventAggregator.BroadCast(
                        ReportCommandId.ToString(), "gpuOnly", "off");
                }
            }

            
        }

        /// <summary>
        /// Polling tick: it keeps firing while FusionService.isDogingGpuOff reads true, and stops
        /// on the first tick where it is false. The rest follows btnGpuOnlyClicked: with no
        /// matching adapter the Cpu2GpuOnly stage starts; otherwise it powers on, sets SetPEG2orSG2
        /// to 1 and reboots.
        /// </summary>
        private void OnGpuOnlyMode2_Tick(object sender, EventArgs e)
        {
            if(!ucNotebook.Service.FusionService.isDogingGpuOff)
            {
                _timerGpuOnlyMode2.Stop();
                // getDisplayAdapters_Nvidia returns an empty string when no Win32_VideoController
                // description contains "nv".
                if (getDisplayAdapters_Nvidia() == string.Empty)
                {
                    myStage = AiPowerStage.Cpu2GpuOnly;
                    _timerOptimus_stage1.Start();
                }
                else
                {
                    PowerOnClicked();
                    Thread.Sleep(500);
                    setWmiDiscrete();
                    _timerReboot.Tick += new EventHandler(OnReboot_Tick);
                    _timerReboot.Interval = TimeSpan.FromSeconds(1);
                    _timerReboot.Start();
                }
            }
        }

        /// <summary>
        /// Completes the AdvancedOptimus to Optimus switch started by btnStandardClicked: it sets
        /// the mode, writes "0" and broadcasts "2". The guard and the stage1 timer are started only
        /// when no matching adapter is listed; otherwise the guard is left untouched.
        /// </summary>
        private void OnDds2Optimus_Tick(object sender, EventArgs e)
        {
            _timerDds2Optimus.Stop();
            myMode = AiPowerMode.Optimus;
            KeyboardDomainLogic.RgbHelper.writeCurrentData2Registry("AutoPowerGear", "0");
            ucNotebook.Service.FusionEventAggregator.BroadCast(
                                ReportCommandId.ToString(), "aicenter", "2");
            if (getDisplayAdapters_Nvidia() == string.Empty)
            {
                AiPowerGuard.Visibility = Visibility.Visible;
                _timerOptimus_stage1.Start();
            }
            return;
        }

        /// <summary>
        /// Completes the Optimus to AdvancedOptimus switch started by btnOptimizedClicked.
        /// isBalanced2Dds is cleared first and set true only when _timerEco_AdvancedOptimus is
        /// started. That happens on battery, with a matching adapter listed and no second active
        /// monitor; every earlier exit collapses the guard.
        /// </summary>
        private void OnOptimus2Dds_Tick(object sender, EventArgs e)
        {
            _timerOptimus2Dds.Stop();
            isBalanced2Dds = false;
            myMode = AiPowerMode.AdvancedOptimus;
            KeyboardDomainLogic.RgbHelper.writeCurrentData2Registry("AutoPowerGear", "1");
            ucNotebook.Service.FusionEventAggregator.BroadCast(
                               ReportCommandId.ToString(), "aicenter", "3");

            // On AC power the switch ends here with the guard hidden. The AdvancedOptimus eco
            // timer is only reached on battery.
            if (System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus.ToString() == "Online")
            {
                AiPowerGuard.Visibility = Visibility.Collapsed;
                return;
            }
            else if (getDisplayAdapters_Nvidia() == string.Empty)
            {
                AiPowerGuard.Visibility = Visibility.Collapsed;
                return;
            }

            if (myMode == AiPowerMode.AdvancedOptimus)
            {
                if (checkExternalMonitor())
                {
                    AiPowerGuard.Visibility = Visibility.Collapsed;
                    return;
                }

                isBalanced2Dds = true;
                _timerEco_AdvancedOptimus.Start();
            }
        }

        /// <summary>
        /// Scans every Win32_VideoController and returns the Description of the last controller
        /// whose lower-cased description contains "nvidia" or "nv". The break only leaves that
        /// controller's property loop, so a later match overwrites an earlier one. It returns
        /// string.Empty when nothing matches.
        /// </summary>
        public string getDisplayAdapters_Nvidia()
        {
            string myAdapterName = string.Empty;
            // Search for Nvidia dedicated graphic card
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController");
            foreach (ManagementObject mo in searcher.Get())
            {
                foreach (PropertyData property in mo.Properties)
                {
                    // Getting adapter info.
                    if (property.Name == "Description")
                    {
                        if (property.Value.ToString().ToLower().Contains("nvidia") || property.Value.ToString().ToLower().Contains("nv"))
                        {
                            myAdapterName = property.Value.ToString();
                            break;
                        }
                    }
                }

            }

            return myAdapterName;
        }

        /// <summary>
        /// Acts only from Cpu or CpuInit: it sets stage Cpu2GpuOnly, starts stage1 and returns
        /// true. In every other mode nothing changes and it returns false.
        /// </summary>
        private bool doGpuOnlyFromGeneralMainUi()
        {
            if (myMode == AiPowerMode.Cpu || myMode == AiPowerMode.CpuInit)
            {
                //snap to nvidia
                myStage = AiPowerStage.Cpu2GpuOnly;
                _timerOptimus_stage1.Start();
                return true;
            }
            else
                return false;
        }

        #region NvidiaPlatform
        /// <summary>
        /// One-shot. A GPU-only start takes precedence over myStage and only enables the platform
        /// device. Cpu2Optimus enables it; Cpu2Gpu disables it and resets myMode to Cpu. Both of
        /// those stop the fan timer and the progress bar. Any other stage only stops this timer.
        /// </summary>
        private void OnNvidiaPlatform_Tick(object sender, EventArgs e)
        {
            _timerNvidiaPlatform.Stop();
            if (initModeIsGpuOnly)
            {
                EnableNvidia_Platform(true);
            }
            else if (myStage == AiPowerStage.Cpu2Optimus)
            {
                EnableNvidia_Platform(true);
                _timerInitDeepFan.Stop();
                stopProgressbar();
            }
            else if (myStage == AiPowerStage.Cpu2Gpu)
            {
                EnableNvidia_Platform(false);
                myMode = AiPowerMode.Cpu;
                _timerInitDeepFan.Stop();
                stopProgressbar();
            }
        }
        #endregion

        /// <summary>
        /// Calls SetNvPowerConfig with Data 3 on the GB_WMIACPI_Set class in root\WMI, with
        /// privileges enabled and impersonation. The break means only the first instance is called,
        /// and with no instances nothing is invoked. Any exception is swallowed. PowerOnClicked
        /// uses this as its fallback when its own call throws.
        /// </summary>
        private void PowerOffClicked()
        {
            ConnectionOptions connection = new ConnectionOptions();
            connection.EnablePrivileges = true;
            connection.Impersonation = System.Management.ImpersonationLevel.Impersonate;

            ManagementScope scope = new ManagementScope(@"root\WMI", connection);
            ManagementPath path = new System.Management.ManagementPath("GB_WMIACPI_Set");
            ManagementClass cls = new ManagementClass(scope, path, null);
            try
            {
                ManagementBaseObject inParams = cls.Methods["SetNvPowerConfig"].InParameters;
                inParams["Data"] = 3;
                foreach (ManagementBaseObject outBios in cls.GetInstances())
                {
                    ((ManagementObject)outBios).InvokeMethod("SetNvPowerConfig", inParams, null);
                    break;
                }
            }
            catch 
            {
            }

        }


        /// <summary>
        /// Stopping first means the timer does not fire again while the restart is being requested.
        /// </summary>
        private void OnReboot_Tick(object sender, EventArgs e)
        {
            _timerReboot.Stop();
            DoReboot();
           
        }
        /// <summary>
        /// Runs shutdown.exe with /r /f /t 0, a restart that forces applications closed with no
        /// delay, and waits for the process to exit. A failure to start it is caught and ignored,
        /// so callers cannot tell whether a restart was requested.
        /// </summary>
        public void DoReboot()
        {
            ProcessStartInfo info = new ProcessStartInfo();
            info.CreateNoWindow = false;
            info.UseShellExecute = false;
            info.FileName = "shutdown.exe";
            info.WindowStyle = ProcessWindowStyle.Hidden;
            info.Arguments = " /r /f /t 0";
            try
            {
                using (Process exeProcess = Process.Start(info))
                {
                    exeProcess.WaitForExit();
                }
            }
            catch { }

        }

        /// <summary>
        /// Same WMI pattern as PowerOffClicked, calling SetPEG2orSG2 with Data 1. The GPU-only
        /// paths call it just before arming the reboot timer.
        /// </summary>
        private void setWmiDiscrete()
        {
            ConnectionOptions connection = new ConnectionOptions();
            connection.EnablePrivileges = true;
            connection.Impersonation = System.Management.ImpersonationLevel.Impersonate;

            ManagementScope scope = new ManagementScope(@"root\WMI", connection);
            ManagementPath path = new System.Management.ManagementPath("GB_WMIACPI_Set");
            ManagementClass cls = new ManagementClass(scope, path, null);
            try
            {
                ManagementBaseObject inParams = cls.Methods["SetPEG2orSG2"].InParameters;
                inParams["Data"] = 1;
                foreach (ManagementBaseObject outBios in cls.GetInstances())
                {
                    ((ManagementObject)outBios).InvokeMethod("SetPEG2orSG2", inParams, null);
                    break;
                }
            }
            catch { }
        }
        /// <summary>
        /// Identical to setWmiDiscrete except that it passes Data 0. btnStandardClicked calls it
        /// for its first model list before rebooting; exceptions are swallowed.
        /// </summary>
        private void setWmiDynamic()
        {
            ConnectionOptions connection = new ConnectionOptions();
            connection.EnablePrivileges = true;
            connection.Impersonation = System.Management.ImpersonationLevel.Impersonate;

            ManagementScope scope = new ManagementScope(@"root\WMI", connection);
            ManagementPath path = new System.Management.ManagementPath("GB_WMIACPI_Set");
            ManagementClass cls = new ManagementClass(scope, path, null);
            try
            {
                ManagementBaseObject inParams = cls.Methods["SetPEG2orSG2"].InParameters;
                inParams["Data"] = 0;
                foreach (ManagementBaseObject outBios in cls.GetInstances())
                {
                    ((ManagementObject)outBios).InvokeMethod("SetPEG2orSG2", inParams, null);
                    break;
                }
            }
            catch { }
        }
        /// <summary>
        /// Uses the myNvidiaPath field when getDisplayAdapters has filled it from PNPDeviceID, and
        /// otherwise the fixed instance path. It then asks DeviceHelper to enable or disable that
        /// device under the display class GUID. Unlike the platform and HDA variants, it does not
        /// catch exceptions.
        /// </summary>
        public void EnableNvidia_Gpu(bool enable)
        {
            // 4d36e968-e325-11ce-bfc1-08002be10318 -> Display device service control ID            
            // Counter part to match with DisplayDevice.InstanceID
            Guid myClassGuid;
            string myNvidiaPath = "PCI\\VEN_10DE&DEV_27E0&SUBSYS_95001458&REV_A1\\4&2021F5B&0&0008";
            // The local variable shadows the field of the same name, so this. is what selects the
            // field here.
            if (this.myNvidiaPath != string.Empty)
                myNvidiaPath = this.myNvidiaPath;

            myClassGuid = new Guid("{4d36e968-e325-11ce-bfc1-08002be10318}"); 
            DisableDevice.DeviceHelper.SetDeviceEnabled(myClassGuid, myNvidiaPath, enable);
        }
        /// <summary>
        /// One-shot that only hides the progress animation, the same cleanup OnNvidiaPlatform_Tick
        /// does when it stops this timer early.
        /// </summary>
        private void OnInitDeepFan_Tick(object sender, EventArgs e)
        {
            _timerInitDeepFan.Stop();
            stopProgressbar();
        }

        /// <summary>
        /// Does nothing while barThread is set, so repeated calls start only one animation thread.
        /// gridProgress is changed directly on the calling thread, which therefore has to be the UI
        /// thread; the worker then updates the bars through Dispatcher.Invoke.
        /// </summary>
        public void runProgessbar()
        {
            if (barThread == null)
            {
                gridProgress.Visibility = Visibility.Visible;
                gridProgress.Opacity = 1;
                barThread = new Thread(new ThreadStart(barThreadMain));
                barThread.Name = "MyGpuThread";
                // A background thread does not keep the process alive after the application exits.
                barThread.IsBackground = true;
                barThread.Start();
            }
        }
        /// <summary>
        /// Loops forever: every 200 ms it shows exactly one of bar0, bar1 and bar2 and advances
        /// barCount through 0, 1, 2, 0, so one full cycle takes 600 ms. Dispatcher.Invoke is
        /// synchronous, so the sleep starts after each UI update. A barCount outside 0 to 2 matches
        /// no case but still wraps; for example 5 becomes 6 and then 0.
        /// </summary>
        private void barThreadMain()
        {
            while (true)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        switch (barCount)
                        {
                            case 0:
                                bar0.Opacity = 1;
                                bar1.Opacity = 0;
                                bar2.Opacity = 0;
                                
                                break;
                            case 1:
                                bar0.Opacity = 0;
                                bar1.Opacity = 1;
                                bar2.Opacity = 0;
                               
                                break;
                            case 2:
                                bar0.Opacity = 0;
                                bar1.Opacity = 0;
                                bar2.Opacity = 1;
                              
                                break;
                        }
                        barCount++;
                        if (barCount > 2)
                            barCount = 0;

                    }
                    catch (System.Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                    }
                }));
                Thread.Sleep(200);
            }
        }
       
        /// <summary>
        /// Does nothing when no thread is running. The thread is aborted and the field cleared so
        /// runProgessbar can start a new one. The grid is then hidden on the UI thread and barCount
        /// reset to 0, so the next run starts at bar0.
        /// </summary>
        public void stopProgressbar()
        {
            if (barThread != null)
            {
                barThread.Abort();
                barThread = null;
                Dispatcher.Invoke(new Action(() =>
                {
                    gridProgress.Visibility = Visibility.Collapsed;
                    gridProgress.Opacity = 0;
                    barCount = 0;
                }));
            }
        }

        /// <summary>
        /// Enables or disables the fixed ACPI instance path under the platform class GUID.
        /// Exceptions go to the console and doLog and are not rethrown, so OnNvidiaPlatform_Tick
        /// carries on with its cleanup.
        /// </summary>
        public void EnableNvidia_Platform(bool enable)
        {
            try
            {
                // 4d36e968-e325-11ce-bfc1-08002be10318 -> Display device service control ID            
                // Counter part to match with DisplayDevice.InstanceID

                Guid myClassGuid;
                string myNvidiaPath = "ACPI\\NVDA0820\\NPCF";


                myClassGuid = new Guid("{62f9c741-b25a-46ce-b54c-9bccce08b6f2}"); // nv platform
                DisableDevice.DeviceHelper.SetDeviceEnabled(myClassGuid, myNvidiaPath, enable);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.ToString());
                doLog("enable nv platform error: " + ex.ToString());
            }
        }
        /// <summary>
        /// Same pattern for the audio function, preferring FusionService.myNvAudioPath over the
        /// fixed path when it is non-empty. A marker is written to "0.txt" before and after the
        /// attempt, and since exceptions are caught and logged, the second marker is written
        /// whether or not the call failed.
        /// </summary>
        public void EnableNvidia_HDA(bool enable)
        {
            DisableDevice.Helpers.printLog("0.txt", "EnableNvidia_HDA-1");
            try
            {
                // 4d36e968-e325-11ce-bfc1-08002be10318 -> Display device service control ID            
                // Counter part to match with DisplayDevice.InstanceID

                Guid myClassGuid;
                string myPath = "HDAUDIO\\FUNC_01&VEN_10DE&DEV_00A5&SUBSYS_14589500&REV_1001\\5&AE3991E&0&0001";
                if (ucNotebook.Service.FusionService.myNvAudioPath != string.Empty)
                    myPath = ucNotebook.Service.FusionService.myNvAudioPath;

                myClassGuid = new Guid("{4d36e96c-e325-11ce-bfc1-08002be10318}"); // nv hda
                DisableDevice.DeviceHelper.SetDeviceEnabled(myClassGuid, myPath, enable);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                doLog("enable nv hda error: " + ex.ToString());
            }
            DisableDevice.Helpers.printLog("0.txt", "EnableNvidia_HDA-2");
        }

        /// <summary>
        /// Calls SetNvPowerConfig with Data 4 on the first GB_WMIACPI_Set instance. On any
        /// exception it calls PowerOffClicked (Data 3) and returns, skipping the reboot and
        /// notification steps. On success it starts _timerReboot when the stage is Cpu2Optimus and
        /// the session started GPU-only, using whatever interval and handler the timer already has.
        /// It then waits 1 s and calls DeviceManagerNotify.
        /// </summary>
        private void PowerOnClicked()
        {
            ConnectionOptions connection = new ConnectionOptions();
            connection.EnablePrivileges = true;
            connection.Impersonation = System.Management.ImpersonationLevel.Impersonate;

            ManagementScope scope = new ManagementScope(@"root\WMI", connection);
            ManagementPath path = new System.Management.ManagementPath("GB_WMIACPI_Set");
            ManagementClass cls = new ManagementClass(scope, path, null);
            try
            {
                ManagementBaseObject inParams = cls.Methods["SetNvPowerConfig"].InParameters;
                inParams["Data"] = 4;
                foreach (ManagementBaseObject outBios in cls.GetInstances())
                {
                    ((ManagementObject)outBios).InvokeMethod("SetNvPowerConfig", inParams, null);
                    break;
                }
            }
            catch
            {
                PowerOffClicked();
                return;
            }

            if(myStage == AiPowerStage.Cpu2Optimus)
            {
                if(initModeIsGpuOnly)
                {
                    _timerReboot.Start();
                }
            }

            Thread.Sleep(1000);
            DeviceManagerNotify();
        }
        /// <summary>
        /// Retry variant: up to 5 attempts, 1 s apart, leaving the loop on the first attempt that
        /// does not throw; no instances also counts as success. success is never set back to true,
        /// so success on the third try still returns false. Sleep: two failures then success give 2
        /// s plus the final 1 s, and five failures give 6 s. Unlike PowerOnClicked, there is no
        /// PowerOffClicked fallback, and the reboot check and DeviceManagerNotify run even after
        /// five failures.
        /// </summary>
        private bool PowerOnClickedNew()
        {
            bool success = true;
            for(int i = 0;i < 5;i++)
            {
                ConnectionOptions connection = new ConnectionOptions();
                connection.EnablePrivileges = true;
                connection.Impersonation = System.Management.ImpersonationLevel.Impersonate;

                ManagementScope scope = new ManagementScope(@"root\WMI", connection);
                ManagementPath path = new System.Management.ManagementPath("GB_WMIACPI_Set");
                ManagementClass cls = new ManagementClass(scope, path, null);
                try
                {
                    ManagementBaseObject inParams = cls.Methods["SetNvPowerConfig"].InParameters;
                    inParams["Data"] = 4;
                    foreach (ManagementBaseObject outBios in cls.GetInstances())
                    {
                        ((ManagementObject)outBios).InvokeMethod("SetNvPowerConfig", inParams, null);
                        break;
                    }
                    break;
                }
                catch
                {
                    success = false;
                }
                Thread.Sleep(1000);
            }

            if (myStage == AiPowerStage.Cpu2Optimus)
            {
                if (initModeIsGpuOnly)
                {
                    _timerReboot.Start();
                }
            }

            Thread.Sleep(1000);
            DeviceManagerNotify();
            return success;
        }

        /// <summary>
        /// Counts WmiMonitorBasicDisplayParams instances whose Active flag is true and returns true
        /// when the count is above one. For example, the built-in panel plus one external display
        /// gives 2 and true, while the panel alone gives 1 and false. It does not tell internal
        /// from external displays.
        /// </summary>
        private bool checkExternalMonitor()
        {
            bool bRet = false;

            int myMatchOnBoardMonitorCount = 0;
            string strQuery = "select * from WmiMonitorBasicDisplayParams";
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"\root\wmi", strQuery))
            {
                foreach(ManagementObject o in searcher.Get())
                {
                    if ((bool)o["Active"])
                        myMatchOnBoardMonitorCount++;
                }
            }

            if (myMatchOnBoardMonitorCount > 1)
                bRet = true;

            return bRet;
        }

        /// <summary>
        /// Reads Description and PNPDeviceID for each controller and stops at the first whose
        /// description contains "nvidia" or "nv", storing both in myNvidiaName and myNvidiaPath.
        /// Unlike getDisplayAdapters_Nvidia, it keeps the first match. If none match, both fields
        /// are left untouched.
        /// </summary>
        private void getDisplayAdapters()
        {
            // Search for Nvidia dedicated graphic card
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController");
            string myAdapterName = string.Empty;
            string hardwareId = string.Empty;
            foreach (ManagementObject mo in searcher.Get())
            {
                // Resetting per controller keeps a controller without a PNPDeviceID from
                // inheriting the previous controller's id.
                myAdapterName = string.Empty;
                hardwareId = string.Empty;
                foreach (PropertyData property in mo.Properties)
                {
                    // Getting adapter info.
                    if (property.Name == "Description")
                    {
                        myAdapterName = property.Value.ToString();
                    }
                    else if (property.Name == "PNPDeviceID")
                    {
                        hardwareId = property.Value.ToString();
                    }
                }
                if (myAdapterName.ToLower().Contains("nvidia") || myAdapterName.ToLower().Contains("nv"))
                {
                    myNvidiaName = myAdapterName;
                    myNvidiaPath = hardwareId;
                    break;
                }
            }
        }
    }
}
