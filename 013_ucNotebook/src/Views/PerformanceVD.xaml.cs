/*
 * Builds a dashboard panel that shows CPU, GPU and memory load, temperatures, fan speeds, storage
 * health and battery state, and keeps them refreshed. When the dashboard capability is on, the
 * constructor starts a static BackgroundWorker. Every 3 seconds it scans physical disks through
 * WMI and device queries and pushes the results to the UI through the Dispatcher. Host code must
 * call doInit once. That starts a one-shot 2-second timer; its tick loads the sensor library,
 * starts a polling thread and starts a 3-second DispatcherTimer that reads the sensors and raises
 * TempertureEvent.
 */
using GBT_Comm_Fun;
using KeyboardDomainLogic;
using ucNotebook.Service;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Management;
using System.IO;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using ucNotebook.Helper;

using GbtNbSensorMonitor;
using System.Windows.Controls.Primitives;
using System.Diagnostics.Eventing;
using System.Threading.Tasks;

namespace ucNotebook.Views
{
    /// <summary>
    /// A kind of user control to display performance
    /// </summary>
    public partial class PerformanceVD : UserControl
    {
        #region  Member
        /// <summary>
        /// Static, so each new PerformanceVD replaces this reference. The constructor creates and
        /// starts the worker, and its loop runs until cancellation is requested.
        /// </summary>
        private static BackgroundWorker backgroundWorker;
        /// <summary>
        /// The polling thread, created by initHardwareMonitorLib or startHardwareMonitor.
        /// stopHardwareMointor sets it back to null so that startHardwareMonitor knows to create a
        /// new one.
        /// </summary>
        private Thread cpuApiThread;
        /// <summary>
        /// Set by doInit. Stop and start calls do nothing until it is true, and it keeps doInit
        /// from running its setup twice.
        /// </summary>
        private bool isInit;
        private PersistentSettings settings;
        /// <summary>
        /// Created once and kept. initHardwareMonitorLib opens its opcode only when it is not
        /// already open.
        /// </summary>
        private GbtNbSensorMonitorToolbox myToolbox;
        /// <summary>
        /// Group objects are rebuilt on each initHardwareMonitorLib call with the loaded settings.
        /// The polling thread calls getData and gpuTest on them.
        /// </summary>
        private CPUGroup myGroup;
        private CPUGroup2 myIntelCpu;
        private NvidiaGroup myGpu;
        /// <summary>
        /// Localized battery health texts, filled from resources in UICulture and
        /// GetBatteryCapacity. After reading battery health, the disk worker shows one of the four.
        /// </summary>
        private string batteryStatus0;
        private string batteryStatus1;
        private string batteryStatus2;
        private string batteryStatus3;// Battery adaptor is not installed
        /// <summary>
        /// Becomes true once the disk worker has filled the second storage panel.
        /// StorageInfoChange_Click ignores clicks until then.
        /// </summary>
        public bool ssdMoreThan1 = false;
        Thread checkEcToolThread;
        /// <summary>
        /// Three-second UI-thread timer that drives CpuApiTimer_Tick. Its interval and handler are
        /// attached in initHardwareMonitorLib, not here.
        /// </summary>
        private DispatcherTimer _cpuApiTimer = new DispatcherTimer();
        /// <summary>
        /// One-shot delay timer. The constructor sets a 2-second interval, doInit starts it, and
        /// OnTick stops it before loading the sensor library.
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer();
        private string GpuInfo = string.Empty;
        /// <summary>
        /// True until GetFanModeInitial first runs, so the registry fan mode is read only once.
        /// </summary>
        private bool codeini = true;

        string myFansInfo = string.Empty;
        /// <summary>
        /// Holds the first line of gpuinfo.txt once it has been read. While it is empty, doInit and
        /// each timer tick look for the file again.
        /// </summary>
        string myLocalGpuInfo = string.Empty;        

        #endregion
        /// <summary>
        /// An event to request E-Temperture data change in main window with a string array
        /// </summary>
        public event EventHandler TempertureEvent;



        /// <summary>
        /// Rebuilds the control's merged resource dictionaries for the given culture and re-applies
        /// every localized label. The base style always loads. A culture style loads only for
        /// cultures other than en-US, and if setting its Source throws, the language file falls
        /// back to en-US. For "fr-FR" the merge order is UIStyle.xaml, then UIStyle_fr-FR.xaml,
        /// then Langs/fr-FR.xaml, and later dictionaries win on duplicate keys.
        /// </summary>
        public void UICulture(string CurrentUICulture)
        {
            // Clearing first keeps repeated calls from stacking dictionaries on top of each other.
            this.Resources.MergedDictionaries.Clear();
            ResourceDictionary dict = new ResourceDictionary();
            dict.Source = new Uri("/ucNotebook;component/Styles/UIStyle.xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(dict);

            ResourceDictionary dictUi = new ResourceDictionary();

            if (CurrentUICulture != "en-US")
            {
                try
                {
                    dictUi.Source = new Uri("/ucNotebook;component/Styles/UIStyle_" + CurrentUICulture + ".xaml", UriKind.Relative);
                    this.Resources.MergedDictionaries.Add(dictUi);
                }
                catch
                {
                    // Only the language file name changes here. The base style is already merged,
                    // so the control keeps its look and gets English text.
                    CurrentUICulture = "en-US";
                }
            }

            ResourceDictionary dictLang = new ResourceDictionary();
            dictLang.Source = new Uri("/ucNotebook;component/Langs/" + CurrentUICulture + ".xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(dictLang);

            // FindResource throws when a key is missing, so each key used below must exist in the
            // merged language dictionary.
            txtCPUUtilization.Text = this.FindResource("strCPUUtilization") as string;
            txtCPUTemperature.Text = this.FindResource("strCPUTemperature") as string;
            txtMemUtilization.Text = this.FindResource("strMemUtilization") as string;
            txtGPUUtilization.Text = this.FindResource("strGPUUtilization") as string;
            txtGPUTemperature.Text = this.FindResource("strGPUTemperature") as string;

            txtStorage.Text = this.FindResource("strStorage") as string;
            cb1.ToolTip = this.FindResource("strSSD") as string + "1";
            cb2.ToolTip = this.FindResource("strSSD") as string + "2";
            txtEstimateLife.Text = this.FindResource("strEstimateLife") as string;
            txtBatteryTitle.Text = this.FindResource("strBattery") as string;
            txtBatteryStatus.Text = this.FindResource("strBatteryStatus") as string;
            txtSSDTemperature.Text = this.FindResource("strTemperature1") as string;
            // Refreshing these texts here lets the disk worker's next battery update use the new
            // language.
            batteryStatus0 = this.FindResource("strBattery0") as string;
            batteryStatus1 = this.FindResource("strBattery1") as string;
            batteryStatus2 = this.FindResource("strBattery2") as string;
            batteryStatus3 = this.FindResource("strBattery3") as string;
            txtPwrPlan.Text = this.FindResource("strPowerMode") as string;
            txtFanTitle.Text = this.FindResource("strFanTitle") as string;
            txtFanMode.Text = this.FindResource("strFanMode") as string;
            // After the first call this does nothing, so the fan mode label is retranslated only
            // when FanMode next runs.
            GetFanModeInitial();
            txtRPM1.Text = this.FindResource("strRPM") as string + " 1";
            txtRPM2.Text = this.FindResource("strRPM") as string + " 2";
            // Fans 1 and 2 are always labeled. Groups 3 and 4 are made visible only for a fan
            // count of 3 or 4, and any other count leaves them as the XAML declares them.
            if (ComHeader.ComData.fanAssign.Fan_Number == 3)
            {
                txtRPM3.Text = this.FindResource("strRPM") as string + " 3";
                FanGroup3.Visibility = Visibility.Visible;
            }
            else if (ComHeader.ComData.fanAssign.Fan_Number == 4)
            {
                txtRPM3.Text = this.FindResource("strRPM") as string + " 3";
                txtRPM4.Text = this.FindResource("strRPM") as string + " 4";
                FanGroup3.Visibility = Visibility.Visible;
                FanGroup4.Visibility = Visibility.Visible;
            }

            string strUsed = this.FindResource("strUsed") as string;
            string strTotal = this.FindResource("strTotal") as string;
            // GetRAMInfo fills the summary text and the used and total slot counts through its ref
            // arguments.
            SMBIOS smbios = new SMBIOS();
            string ramInfo = string.Empty;
            ushort usedSlots = 0;
            ushort totalSlots = 0;
            smbios.GetRAMInfo(ref ramInfo, ref usedSlots, ref totalSlots);
            // For socketed memory the slot use is appended. A summary of "16GB" with 1 of 2 slots
            // used becomes "16GB(" + strUsed + " 1, " + strTotal + " 2)".
            if (!ComHeader.ComData.bOnboardRam)
            {
                ramInfo = ramInfo + "(" + strUsed + " " + usedSlots.ToString() + ", " + strTotal + " " + totalSlots.ToString() + ")";
            }
            txtRam.Text = ramInfo;
        }



        #region "Constructors"
        /// <summary>
        /// Constructor
        /// </summary>
        public PerformanceVD()
        {
            // All setup, including InitializeComponent, runs only when the dashboard capability
            // flag is set. Otherwise no timer is configured and no worker starts.
            if (ComHeader.ComData.NbCapabilities.Dashboard)
            {
                Helper.Loggin.Save_to_Log("[NB]Common MSG", "Dashboard Initial Start");
                InitializeComponent();
                initUI();
                // Must run after InitializeComponent, since it writes to pbBattery and reads
                // resources.
                GetBatteryCapacity();
                txtModelName.Text = ComHeader.ComData.sBiosModelName;
                // The tick handler is attached here, but the timer only starts in doInit.
                _timer.Tick += new EventHandler(OnTick);
                _timer.Interval = TimeSpan.FromSeconds(2);

                backgroundWorker = new BackgroundWorker();
                backgroundWorker.WorkerReportsProgress = false;
                backgroundWorker.WorkerSupportsCancellation = true;
                backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
                backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
                // The control itself is passed as the worker argument, because
                // backgroundWorker_DoWork is static and needs it to reach the Dispatcher and the
                // UI elements.
                backgroundWorker.RunWorkerAsync(this);
                Helper.Loggin.Save_to_Log("[NB]Common MSG", "Dashboard Initial End");
            }
        }
        /// <summary>
        /// To initialize UI item
        /// </summary>
        private void initUI()
        {
            // ML51/52, remove GPU info.
            if (ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.ML51_52)
            {
                // remove GPU info
                gpu_tb0.Visibility = Visibility.Collapsed;
                gpu_grid0.Visibility = Visibility.Collapsed;
                gpu_grid1.Visibility = Visibility.Collapsed;
                gpu_grid2.Visibility = Visibility.Collapsed;
                // Adjust RAM info
                ram_tb0.Margin = gpu_tb0.Margin;
                // Margins are copied from the now collapsed GPU elements, so the RAM block takes
                // the GPU column's position. The fan and battery sections are then collapsed and
                // the power mode block is moved.
                ram_grid0.Margin = gpu_grid0.Margin;
                cpu_grid1.Margin = new System.Windows.Thickness(70, 264, 0, 0);
                cpu_grid2.Margin = new System.Windows.Thickness(454, 264, 0, 0);
                ram_grid1.Margin = new System.Windows.Thickness(843, 264, 0, 0);
                // Hide Fan info
                GridSplit2.Visibility = Visibility.Collapsed;
                FanIcon.Visibility = Visibility.Collapsed;
                txtFanTitle.Visibility = Visibility.Collapsed;
                fan_dp0.Visibility = Visibility.Collapsed;
                fan_grid0.Visibility = Visibility.Collapsed;
                FanGroup1.Visibility = Visibility.Collapsed;
                FanGroup2.Visibility = Visibility.Collapsed;
                // Hide Battery info
                BatteryIcon.Visibility = Visibility.Collapsed;
                txtBatteryTitle.Visibility = Visibility.Collapsed;
                txtBatteryStatus.Visibility = Visibility.Collapsed;
                battery_grid0.Visibility = Visibility.Collapsed;
                pbBattery.Visibility = Visibility.Collapsed;
                battery_tb0.Visibility = Visibility.Collapsed;
                battery_tb1.Visibility = Visibility.Collapsed;
                battery_tb2.Visibility = Visibility.Collapsed;
                GridSplit1.Visibility = Visibility.Collapsed;
                // Modify power mode content location
                PowerIcon.Margin = new System.Windows.Thickness(559, 56, 0, 0);
                txtPwrPlan.Margin = new System.Windows.Thickness(648, 71, 0, 0);
                txtPowerPlan.Margin = new System.Windows.Thickness(559, 145, 0, 0);
            }

            #region SSD Display Mode
            // Hidden, unlike Collapsed, keeps each element's layout space, so swapping between SSD
            // temperature and estimated life leaves the panel layout unchanged.
            if (ComHeader.ComData.bSSDCooling == true)//coolgear
            {
                txtEstimateLife.Visibility = Visibility.Hidden;//strEstimateLife
                GridEstimateLife.Visibility = Visibility.Hidden;//txtSSDLife1
                EstimateLifeUnit.Visibility = Visibility.Hidden;//%

                txtSSDTemperature.Visibility = Visibility.Visible;
                GridSSDTemperature.Visibility = Visibility.Visible;
                SSDTemperatureUnit.Visibility = Visibility.Visible;
            }
            else if (ComHeader.ComData.bSSDCooling == false)//Life time
            {
                txtEstimateLife.Visibility = Visibility.Visible;//strEstimateLife
                GridEstimateLife.Visibility = Visibility.Visible;//txtSSDLife1
                EstimateLifeUnit.Visibility = Visibility.Visible;//%

                txtSSDTemperature.Visibility = Visibility.Hidden;
                GridSSDTemperature.Visibility = Visibility.Hidden;
                SSDTemperatureUnit.Visibility = Visibility.Hidden;
            }
            #endregion
        }

        /// <summary>
        /// to get battery capacity
        /// </summary>
        private void GetBatteryCapacity()
        {
            //To show battery percentage
            System.Windows.Forms.PowerStatus pw = System.Windows.Forms.SystemInformation.PowerStatus;
            // The value comes from Windows Forms PowerStatus.BatteryLifePercent. BatteryLevel
            // later overwrites it with whatever level its caller passes.
            pbBattery.Value = Convert.ToDouble(pw.BatteryLifePercent);

            // These repeat the loads in UICulture, so the battery texts exist even if UICulture
            // has not run yet.
            batteryStatus0 = this.FindResource("strBattery0") as string;
            batteryStatus1 = this.FindResource("strBattery1") as string;
            batteryStatus2 = this.FindResource("strBattery2") as string;
            batteryStatus3 = this.FindResource("strBattery3") as string;// Battery adaptor is not installed
        }

        /// <summary>
        /// To get initial of fan mode
        /// </summary>
        private void GetFanModeInitial()
        {
            if (codeini == true)//Initial only need one time, thread will not initial again
            {
                CReg reg = new CReg();
                // The FANMODE value under the configured registry path selects the label. A null
                // value, or any value outside 1 to 6, leaves txtFan unchanged.
                object regData = reg.BlueRead(ComHeader.ComData.regPath, "FANMODE");
                if (regData != null)
                {
                    switch (Convert.ToInt32(regData))
                    {
                        case 1://Game
                            {
                                txtFan.Text = this.FindResource("strFanGame1") as string;
                                break;
                            }
                        case 2://Silent
                            {
                                txtFan.Text = this.FindResource("strFanECO1") as string;
                                break;
                            }
                        case 3://Normal
                            {
                                txtFan.Text = this.FindResource("strFanNormal1") as string;
                                break;
                            }
                        case 4://Turbo
                            {
                                txtFan.Text = this.FindResource("strFanTurbo1") as string;
                                break;
                            }
                        case 5://FixedMax
                            {
                                txtFan.Text = this.FindResource("strFanFixed1") as string;
                                break;
                            }
                        case 6://Dynamic
                            {
                                txtFan.Text = this.FindResource("strFanDynamic1") as string;
                                break;
                            }
                        default://None
                            {
                                break;
                            }
                    }
                }
            }
            // Cleared even when the registry read found nothing, so a missing value is not
            // retried.
            codeini = false;
        }

        /// <summary>
        /// Stopping the timer first makes this a one-shot, so the sensor library loads once, 2
        /// seconds after doInit.
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            _timer.Stop();
            initHardwareMonitorLib();
        }

        /// <summary>
        /// Called by host code, and the isInit guard makes repeat calls do nothing. It shows memory
        /// load and cached CPU and GPU names at once. That way the panel has text before the
        /// delayed sensor load in OnTick replaces it.
        /// </summary>
        public void doInit()
        {
            if (isInit == false)
            {
                isInit = true;
                ucNotebook.Service.Helpers.getMemoryUsage();
                txtMemLoad.Text = GPULOADDATA.MEMORYLOAD;

                #region "Initialize Display Setting"

                // Shows names cached in the registry by an earlier run; initHardwareMonitorLib
                // writes localCpuInfo. An empty string means nothing was cached.
                string tempGpuInfo = KeyboardDomainLogic.RgbHelper.readCurrentDataOfRegistry("localGpuInfo");
                if (tempGpuInfo != string.Empty)
                {
                    txtGpuName.Text = tempGpuInfo;
                }
                string tempCpuInfo = KeyboardDomainLogic.RgbHelper.readCurrentDataOfRegistry("localCpuInfo");
                if (tempCpuInfo != string.Empty)
                {
                    txtCpuName.Text = tempCpuInfo;
                }

                if (myLocalGpuInfo == string.Empty)
                {
                    // The path is relative, so gpuinfo.txt is looked up in the process's current
                    // working directory. Only its first line is used.
                    if (System.IO.File.Exists("gpuinfo.txt"))
                    {
                        using (System.IO.StreamReader sr = new System.IO.StreamReader("gpuinfo.txt"))
                        {
                            myLocalGpuInfo = sr.ReadLine();
                            txtGpuName.Text = myLocalGpuInfo;
                        }
                    }
                }


                _timer.Start();


                #endregion
            }//End of if
        }

        /// <summary>
        /// Pauses polling after init by aborting the sensor thread and stopping the 3-second timer.
        /// The empty catch in cpuApiThreadMain does not swallow the abort, because
        /// ThreadAbortException is raised again at the end of each catch block.
        /// </summary>
        public void stopHardwareMointor()
        {
            if (isInit)
            {
                if ((cpuApiThread != null) && (cpuApiThread.IsAlive))
                {
                    cpuApiThread.Abort();
                    cpuApiThread = null;
                    // The timer is stopped again below, so it also stops when the thread had
                    // already ended.
                    _cpuApiTimer.Stop();
                }
                if ((checkEcToolThread != null) && (checkEcToolThread.IsAlive))
                {
                    checkEcToolThread.Abort();
                    checkEcToolThread = null;
                }
                _cpuApiTimer.Stop();
            }
        }

        /// <summary>
        /// Resumes polling only after init, and only if stopHardwareMointor cleared the thread; a
        /// running thread is left alone. The tick handler attached in initHardwareMonitorLib is
        /// still in place, so starting the timer is enough to resume ticks.
        /// </summary>
        public void startHardwareMonitor()
        {
            if (isInit)
            {
                if (cpuApiThread == null)
                {
                    cpuApiThread = new Thread(cpuApiThreadMain);
                    cpuApiThread.Name = "MyNewThread3";
                    // A foreground thread keeps the process alive while it runs. In this code it
                    // ends only through stopHardwareMointor's Abort.
                    cpuApiThread.IsBackground = false;
                    cpuApiThread.Priority = ThreadPriority.Highest;
                    cpuApiThread.Start();
                    _cpuApiTimer.Start();
                }
            }
        }
        #endregion

        #region "Local Methods"

        /// <summary>
        /// to initialize Hardware monitor library
        /// </summary>
        private void initHardwareMonitorLib()
        {
            // Loads SystemGauge.config from a relative path. The settings object is passed to each
            // sensor group created below.
            settings = new PersistentSettings();
            settings.Load("SystemGauge.config");
            if (myToolbox == null)
            {
                myToolbox = new GbtNbSensorMonitorToolbox();
            }
            if (!myToolbox.IsOpcodeOpen())
            {
                myToolbox.OpenOpcode();
            }
            myIntelCpu = new CPUGroup2(settings);
            myGroup = new CPUGroup(settings);
            myGpu = new NvidiaGroup(settings);
            // The GPU temperature is copied from GlobalData at once, before the first timer tick.
            txtGpuTemp.Text = GlobalData.GpuTemperature;


            /////////////////////////////////Temp
            if (cpuApiThread == null)
            {
                // The thread is created here only if startHardwareMonitor has not already made
                // one.
                cpuApiThread = new Thread(cpuApiThreadMain);
                cpuApiThread.Name = "MyNewThread3";
                cpuApiThread.IsBackground = false;
                cpuApiThread.Priority = ThreadPriority.Highest;
                cpuApiThread.Start();
            }
            // Emptying CPULOAD makes the first tick show "0" until the first one-second CPU sample
            // finishes.
            GPULOADDATA.CPULOAD = string.Empty;
            _cpuApiTimer.Interval = TimeSpan.FromSeconds(3);
            // The handler is added on every call, so this method relies on OnTick running only
            // once.
            _cpuApiTimer.Tick += new EventHandler(CpuApiTimer_Tick);
            _cpuApiTimer.Start();
            /////////////////////////////////Temp
            txtCpuName.Text = ucNotebook.Service.GccWmiTool.getCpuInfo();
            KeyboardDomainLogic.RgbHelper.writeCurrentData2Registry("localCpuInfo", txtCpuName.Text);
            // GetDeviceId is compared after ToUpper, so case does not matter. A match sets is7a5a,
            // which changes how fans 3 and 4 are filled in CpuApiTimer_Tick.
            if(KeyboardDomainLogic.FusionController.GetDeviceId().ToUpper() == "7A5A")
            {
                is7a5a = true;
            }          
        }

        /// <summary>
        /// Set in initHardwareMonitorLib. When it is true and four fans are configured, fans 3 and
        /// 4 are derived from fan 1 instead of being read.
        /// </summary>
        private bool is7a5a;
        /// <summary>
        /// To get sensor value by a thread
        /// </summary>
        private void cpuApiThreadMain()
        {
            // Loops on this dedicated thread, polling every 3 seconds. Each exception from a pass
            // is swallowed so polling goes on. The GPU group is queried only while FusionService
            // reports the GPU as powered on.
            while (true)
            {
                try
                {
                    if (myGpu != null)
                    {
                        if(ucNotebook.Service.FusionService.isGpuPowerOn)
                           myGpu.gpuTest();
                    }
                    if (myIntelCpu != null)
                    {
                        myIntelCpu.getData();
                    }
                }
                catch { }
                Thread.Sleep(3000);
            }//End of while
        }

        /// <summary>
        /// The model flags are worked out on the first timer tick and cached, so the model checks
        /// run once.
        /// </summary>
        private bool isVgSeltevia17Init;
        private bool isVgSeltevia17;
        private bool isVgSeltevia16;
        private bool isVfSeltevia15;
        /// <summary>
        /// Runs on the UI thread every 3 seconds after initHardwareMonitorLib starts the timer. The
        /// fan, RAM, CPU load and flagged-model CPU temperature reads are started without being
        /// awaited. Each result therefore lands only after this handler returns, so any text box
        /// read later in the same tick still holds the previous result.
        /// </summary>
        private void CpuApiTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (isVgSeltevia17Init == false)
                {
                    isVgSeltevia17Init = true;
                    if (ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.VG_SELTEVIA_17_9KF ||
                                ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.VG_SELTEVIA_17_9KF_RS)
                    {
                        isVgSeltevia17 = true;
                    }
                    else if (ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.VG_SELTEVIA_16_9KG ||//RL
                                ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.VG_SELTEVIA_16_9KG_RS ||//RS
                                ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.VG_SELTEVIA_16_9KG_A7_P ||//P
                                ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.VG_SELTEVIA_16_9KG_A7_S ||
                                ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.VG_SELTEVIA_16_9KG_A7_P_Vtuber ||//P
                                ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.VG_SELTEVIA_16_9KG_A7_S_Vtuber)
                    {
                        isVgSeltevia16 = true;
                    }
                    else if (ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.VF_GENERAL ||
                                ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.VF_A7)
                    {
                        isVfSeltevia15 = true;
                    }
                }

                if (myIntelCpu != null)
                {
                    // For the three flagged model groups the CPU temperature comes from GccWmiTool
                    // through doCpuTemp. For every other model it is copied from
                    // GlobalData.CpuTemperature.
                    if (isVgSeltevia17 || isVgSeltevia16 || isVfSeltevia15)//for igcl getter frequent will be crash issue;reset to wmi
                    {
                        doCpuTemp();
                    }
                    else
                    {
                        txtCpuTemp.Text = GlobalData.CpuTemperature;
                    }
                }

                /////////////////////////////////Temp
                GetCpuUsage();
                // GetCpuUsage takes about one second, so this reads the value stored by the
                // previous tick. CPULOAD is empty only before the first sample finishes.
                if (GPULOADDATA.CPULOAD == string.Empty)
                {
                    txtCpuLoad.Text = "0";
                }
                else
                {
                    txtCpuLoad.Text = GPULOADDATA.CPULOAD;
                }
                if (myGpu != null)
                {
                    txtGpuLoad.Text = GlobalData.GpuLoad;
                    txtGpuTemp.Text = GlobalData.GpuTemperature;
                    // Keeps trying gpuinfo.txt until a line is read, so a file that appears later
                    // is still picked up.
                    if (myLocalGpuInfo == string.Empty)
                    {
                        if (System.IO.File.Exists("gpuinfo.txt"))
                        {
                            using (System.IO.StreamReader sr = new System.IO.StreamReader("gpuinfo.txt"))
                            {
                                myLocalGpuInfo = sr.ReadLine();
                                txtGpuName.Text = myLocalGpuInfo;
                            }
                        }
                    }
                }
                // The array is sent as the event sender, with CPU text at index 0 and GPU text at
                // index 1. When doCpuTemp is used, index 0 holds the previous tick's reading.
                string[] strTemperture = new string[2]; //CPU and GPU  
                strTemperture[0] = txtCpuTemp.Text;
                strTemperture[1] = txtGpuTemp.Text;
                OnTempertureChange(strTemperture);
                doFan1();
                doFan2();
                //Fan3 and Fan4
                if (ComHeader.ComData.fanAssign.Fan_Number == 3)
                {
                    doFan3();
                }
                else if (ComHeader.ComData.fanAssign.Fan_Number == 4)
                {
                    // Fans 3 and 4 are scaled from fan 1's text with integer math: 4000 becomes
                    // 4000 * 100 / 80 = 5000. Because doFan1 has not finished yet, this uses the
                    // previous tick's fan 1 value. Non-numeric text makes Convert throw, and the
                    // empty catch leaves fans 3 and 4 unchanged.
                    if(is7a5a == true)
                    {
                        //Get the other fan value by Fan1
                        try
                        {
                            int rpm = Convert.ToInt32(txtFan1.Text);
                            rpm = (rpm * 100) / 80;
                            txtFan3.Text = rpm.ToString();
                            txtFan4.Text = rpm.ToString();
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        doFan3();
                        doFan4();
                    }
                }    
                /////////////////////////////////Temp
                doRamLoad();
            }
            catch
            {
                // Only exceptions thrown synchronously in this handler reach here. A failure
                // inside one of the un-awaited tasks stays in that task and leaves its text box
                // unchanged.
                txtGpuName.Text = "error";
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot wait for it. The sample is capped at 100 because
        /// the "% Processor Utility" counter can report more than 100. The integer result is stored
        /// as text in GPULOADDATA.CPULOAD for the next timer tick.
        /// </summary>
        public async void GetCpuUsage()
        {
            int result = await DoWorkAsyncCpuLoad();
            if (result > 100)
            {
                result = 100;
            }
            GPULOADDATA.CPULOAD = result.ToString();
        }
        private async Task<int> DoWorkAsyncCpuLoad()
        {
            return await Task.Run(() =>
            {
                // A new counter is made on each call. Its first NextValue only sets a baseline, so
                // the one-second sleep sets the measured interval. The int cast drops the
                // fraction, so 37.8 becomes 37.
                PerformanceCounter myCounterProcessLoad = new PerformanceCounter("Processor Information", "% Processor Utility", "_Total", true);
                myCounterProcessLoad.NextValue();
                System.Threading.Thread.Sleep(1000);
                return (int)myCounterProcessLoad.NextValue();
            });
        }
        /// <summary>
        /// The await resumes on the UI thread because it starts from the dispatcher, so the text
        /// box can be set directly. The same holds for each wrapper below.
        /// </summary>
        private async Task doRamLoad()
        {
            txtMemLoad.Text = await DoWorkAsync_RamLoad();
        }
        private async Task doFan1()
        {
            txtFan1.Text = await DoWorkAsync_Fan1();
        }
        private async Task doFan2()
        {
            txtFan2.Text = await DoWorkAsync_Fan2();
        }
        private async Task doFan3()
        {
            txtFan3.Text = await DoWorkAsync_Fan3();
        }
        private async Task doFan4()
        {
            txtFan4.Text = await DoWorkAsync_Fan4();
        }
        /// <summary>
        /// The integer reading is shown as plain digits.
        /// </summary>
        private async Task doCpuTemp()
        {
            int temp = await DoWorkAsync_CpuTemp();
            txtCpuTemp.Text = temp.ToString();
        }

        /// <summary>
        /// getMemoryUsage stores its result in GPULOADDATA.MEMORYLOAD, which is then read back.
        /// doInit also refreshes this shared field on the UI thread.
        /// </summary>
        private async Task<string> DoWorkAsync_RamLoad()
        {
            return await Task.Run(() =>
            {
                ucNotebook.Service.Helpers.getMemoryUsage();
                return GPULOADDATA.MEMORYLOAD;
            });
        }

        /// <summary>
        /// The fan index is passed straight to GccWmiTool.GetFanSpeed, and its string result is
        /// shown as is. The four fan wrappers differ only in that index.
        /// </summary>
        private async Task<string> DoWorkAsync_Fan1()
        {
            return await Task.Run(() =>
            {
                return ucNotebook.Service.GccWmiTool.GetFanSpeed(1);
            });
        }
        private async Task<string> DoWorkAsync_Fan2()
        {
            return await Task.Run(() =>
            {
                return ucNotebook.Service.GccWmiTool.GetFanSpeed(2);
            });
        }
        private async Task<string> DoWorkAsync_Fan3()
        {
            return await Task.Run(() =>
            {
                return ucNotebook.Service.GccWmiTool.GetFanSpeed(3);
            });
        }
        private async Task<string> DoWorkAsync_Fan4()
        {
            return await Task.Run(() =>
            {
                return ucNotebook.Service.GccWmiTool.GetFanSpeed(4);
            });
        }
        private async Task<int> DoWorkAsync_CpuTemp()
        {
            return await Task.Run(() =>
            {
                return ucNotebook.Service.GccWmiTool.getCpuTemperature();
            });
        }

        /// <summary>
        /// Sequential layout with Pack = 1 and fixed char arrays of 40, 8 and 8 elements. The
        /// worker builds it through PtrToStructure and then uses it as a managed record. Later
        /// assignments replace these arrays with arrays of any length.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DISKINFO
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public char[] Model;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] Status;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] InterFace;

            /// <summary>
            /// Life is the health percentage shown as text. DiskNumber holds the last character of
            /// the WMI DeviceID and picks the matching entry in the drive letter list.
            /// </summary>
            public byte Life;
            public char DiskNumber;
            public ulong PowerOnCount;
            public ulong PowerOnHours;
            public bool bIsSsd;
            /// <summary>
            /// Set from the drive letter list in the second pass, or to "None" when there is no
            /// entry. "None" makes the UI show the unallocated label.
            /// </summary>
            public string DriverLetter;
            public ulong TotalSize;
            public ulong UsedSize;
            public ulong Temperature;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DISKINFO_ARRAY
        {
            /// <summary>
            /// PtrToStructure creates exactly three slots, which is why the WMI loop stops once i
            /// passes 2.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public DISKINFO[] DiskInfo;

            /// <summary>
            /// The number of slots filled, at most 3. It bounds the drive letter pass and decides
            /// which panels are updated.
            /// </summary>
            public int diskcount;
        }


        /// <summary>
        /// Runs on a worker thread and loops with a 3-second pause until cancellation is requested.
        /// Each pass builds up to three disk records from WMI and device queries and adds drive
        /// letters and usage. It then picks which two to show and, in one Dispatcher.Invoke,
        /// updates both storage panels and the battery health text. Errors in a pass are logged,
        /// and the next pass starts from a fresh structure.
        /// </summary>
        private static void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = (BackgroundWorker)sender;
            while (!bw.CancellationPending)
            {
                // The control that the constructor passed to RunWorkerAsync. It is needed because
                // this method is static.
                PerformanceVD pfVD = (PerformanceVD)e.Argument;
                // Filled by GetDriverLetterList. Entry k is read as the letter entry for physical
                // disk k.
                var driverletter = new string[26];
                DISKINFO_ARRAY disks = new DISKINFO_ARRAY();
                // The unmanaged block exists only to produce a zeroed structure. Copying zeros
                // into it and marshaling back gives a DISKINFO_ARRAY whose DiskInfo holds three
                // default records, so the index writes below never meet a null array.
                IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(disks));
                try
                {

                VolumeDeviceIoControl.GetDriverLetterList(ref driverletter);

                var temp = new byte[Marshal.SizeOf(disks)];
                Array.Clear(temp, 0, Marshal.SizeOf(disks));
                Marshal.Copy(temp, 0, ptr, temp.Length);
                disks = (DISKINFO_ARRAY)Marshal.PtrToStructure(ptr, typeof(DISKINFO_ARRAY));

                ManagementScope scope = new ManagementScope(@"\root\cimv2");

                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_Diskdrive"); // Win32_PhysicalMedia
                // With ReturnImmediately false, Get blocks until WMI has built the whole
                // collection. The timeout is TimeSpan.MaxValue, so the call waits as long as WMI
                // takes.
                var options = new EnumerationOptions(null, System.TimeSpan.MaxValue, 1
                                                           , true, false, true, true, false, true, true);
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query, options);
                ManagementObjectCollection diskQueryCollection = searcher.Get();
                int i = 0;
                foreach (ManagementObject dm in diskQueryCollection)
                {
                    // Stops after three disks to match the fixed DiskInfo length. Any further
                    // disks are ignored.
                    if (i > 2) break;
                    string model = Convert.ToString(dm["Model"]);
                    string pnpdeviceid = Convert.ToString(dm["PNPDeviceID"]);
                    string deviceid = Convert.ToString(dm["DeviceID"]);
                    string status = Convert.ToString(dm["Status"]);
                    string itype = Convert.ToString(dm["InterfaceType"]);
                    string mediatype = Convert.ToString(dm["MediaType"]);
                    // Integer division runs before the float conversion, so only whole decimal
                    // norranos are kept. For example, 512110190592 bytes gives 512, which is
                    // shown below as "512.0 GB".
                    float size = Convert.ToUInt64(dm["Size"]) / 1000 / 1000 / 1000;

                    // A drive with no model name is marked "Bad". Its model text is the DeviceID
                    // minus its first four characters, so "\\.\PHYSICALDRIVE1" shows as
                    // "PHYSICALDRIVE1" with DiskNumber '1'.
                    if (model == string.Empty)
                    {
                        disks.DiskInfo[i].Status = "Bad".ToCharArray();
                        disks.DiskInfo[i].Model = deviceid.Remove(0, 4).ToCharArray();
                        disks.DiskInfo[i].PowerOnCount = 0;
                        disks.DiskInfo[i].PowerOnHours = 0;
                        disks.DiskInfo[i].Life = 0;
                        disks.DiskInfo[i].DiskNumber = deviceid.Last();
                        i += 1;
                    }
                    else if (model.ToLower().Contains("optane")|| model.ToLower().Contains("raid"))
                    {
                        disks.DiskInfo[i].Status = "OK".ToCharArray();
                        disks.DiskInfo[i].Model = (model.Trim() + " " + String.Format("{0:f1} GB", size)).ToCharArray();
                        disks.DiskInfo[i].PowerOnCount = 0;
                        disks.DiskInfo[i].PowerOnHours = 0;
                        disks.DiskInfo[i].Life = 100;
                        disks.DiskInfo[i].DiskNumber = deviceid.Last();
                        if (i == 0)
                        {
                            // Invoke blocks until the UI thread has run the lambda, so reading i
                            // inside it sees the current slot, not a later value.
                            pfVD.Dispatcher.Invoke(() =>
                            {
                                int life = disks.DiskInfo[i].Life;
                                pfVD.txtSSDLife1.Text = life.ToString();
                                string ssdStatus = new string(disks.DiskInfo[i].Status);
                                pfVD.txtSSDHealthy1.Text = ssdStatus;
                                string str1 = (pfVD.FindResource("strDrvHealthy") as string) + "(" + disks.DiskInfo[i].DriverLetter + ")";
                                pfVD.DrvLetter1.Text = str1;
                                pfVD.txtSSDtemperature1.Tag = model;//id of panel
                            });
                        }
                        else if (i == 1)
                        {
                            pfVD.Dispatcher.Invoke(() =>
                            {
                                int life = disks.DiskInfo[i].Life;
                                pfVD.txtSSDLife2.Text = life.ToString();
                                string ssdStatus = new string(disks.DiskInfo[i].Status);
                                pfVD.txtSSDHealthy2.Text = ssdStatus;
                                string str1 = (pfVD.FindResource("strDrvHealthy") as string) + "(" + disks.DiskInfo[i].DriverLetter + ")";
                                pfVD.DrvLetter2.Text = str1;
                                pfVD.txtSSDtemperature2.Tag = model;//id of panel
                            });
                        }
                        else 
                        {
                            pfVD.Dispatcher.Invoke(() =>
                            {
                                int life = disks.DiskInfo[i].Life;
                                pfVD.txtSSDLife2.Text = life.ToString();
                                string ssdStatus = new string(disks.DiskInfo[i].Status);
                                pfVD.txtSSDHealthy2.Text = ssdStatus;
                                string str1 = (pfVD.FindResource("strDrvHealthy") as string) + "(" + disks.DiskInfo[i].DriverLetter + ")";
                                pfVD.DrvLetter2.Text = str1;
                            });
                        }
                        i += 1;
                    }
                    else
                    {
                        // Only internal fixed disks count. USB devices and other media types are
                        // skipped without using a slot, so i can stay below the number of WMI
                        // results.
                        if (!itype.Contains("USB") && mediatype.Equals("Fixed hard disk media"))
                        {
                            disks.DiskInfo[i].DiskNumber = deviceid.Last();
                            disks.DiskInfo[i].Status = status.ToCharArray();
                            // PNPDeviceID chooses between the NVMe path, which also yields a
                            // temperature, and the ATA path, which leaves Temperature at 0.
                            if (pnpdeviceid.ToUpper().Contains("NVME"))
                            {
                                disks.DiskInfo[i].InterFace = "NVMe".ToCharArray();
                                disks.DiskInfo[i].bIsSsd = true;
                                UInt64 PowerOnHour = 0, PowerOnCount = 0, temperature = 0;
                                byte life = 0;
                                string name = string.Empty;
                                // Two identify methods are tried in turn, and the one that
                                // succeeds decides which SMART reader is retried. If both fail,
                                // name stays empty and the model reads like " 512.0 GB" with a
                                // leading space.
                                if (VolumeDeviceIoControl.DoIdentifyDeviceNVMeStorageQuery(deviceid, ref name))
                                {
                                    int retry = 0;
                                    // Makes up to 20 attempts. Each attempt starts diskpart.exe
                                    // with redirected input, runs the SMART query while it is
                                    // open, then sends "exit" and waits for it to end. A
                                    // successful query stops the loop. If every attempt fails,
                                    // life, hours, count and temperature stay 0.
                                    while (retry < 20)
                                    {
                                        ProcessStartInfo startInfo;
                                        Process process = new Process();
                                        string result = string.Empty;
                                        startInfo = new ProcessStartInfo("diskpart.exe");
                                        startInfo.CreateNoWindow = true;
                                        startInfo.WindowStyle = ProcessWindowStyle.Normal;
                                        startInfo.UseShellExecute = false;
                                        startInfo.RedirectStandardOutput = true;
                                        startInfo.RedirectStandardInput = true;
                                        process.StartInfo = startInfo;
                                        process = Process.Start(startInfo);
                                        if (VolumeDeviceIoControl.GetSmartAttributeNVMeStorageQuery(deviceid, ref life, ref PowerOnHour, ref PowerOnCount, ref temperature))
                                        {
                                            process.StandardInput.WriteLine("exit");
                                            process.WaitForExit();
                                            break;
                                        }
                                        process.StandardInput.WriteLine("exit");
                                        process.WaitForExit();
                                        retry++;
                                    }
                                }
                                else if (VolumeDeviceIoControl.DoIdentifyDeviceNVMeSamsung(deviceid, ref name))
                                {
                                    // Same 20-attempt pattern for the second identify method,
                                    // counted by y instead of retry.
                                    for (int y = 0; y < 20; y++)
                                    {
                                        ProcessStartInfo startInfo;
                                        Process process = new Process();
                                        string result = string.Empty;
                                        startInfo = new ProcessStartInfo("diskpart.exe");
                                        startInfo.CreateNoWindow = true;
                                        startInfo.WindowStyle = ProcessWindowStyle.Normal;
                                        startInfo.UseShellExecute = false;
                                        startInfo.RedirectStandardOutput = true;
                                        startInfo.RedirectStandardInput = true;
                                        process.StartInfo = startInfo;
                                        process = Process.Start(startInfo);
                                        if (VolumeDeviceIoControl.GetSmartAttributeNVMeSamsung(deviceid, ref life, ref PowerOnHour, ref PowerOnCount, ref temperature))
                                        {
                                            process.StandardInput.WriteLine("exit");
                                            process.WaitForExit();
                                            break;
                                        }
                                        process.StandardInput.WriteLine("exit");
                                        process.WaitForExit();
                                    }
                                }
                                // Written whether or not a SMART read succeeded, so a failed read
                                // shows life 0 with the status still set to the WMI Status text.
                                disks.DiskInfo[i].Model = (name.Trim() + " " + String.Format("{0:f1} GB", size)).ToCharArray();
                                disks.DiskInfo[i].PowerOnCount = PowerOnCount;
                                disks.DiskInfo[i].PowerOnHours = PowerOnHour;
                                disks.DiskInfo[i].Life = life;
                                disks.DiskInfo[i].Temperature = temperature;
                            }
                            else
                            {
                                disks.DiskInfo[i].DiskNumber = deviceid.Last();
                                disks.DiskInfo[i].InterFace = "ATA".ToCharArray();
                                UInt64 PowerOnHour = 0, PowerOnCount = 0;
                                UInt32 life = 0;
                                string name = string.Empty;
                                // If identify fails, Model and Life keep their defaults and Status
                                // keeps the WMI text.
                                if (VolumeDeviceIoControl.DoIdentifyDevicePd(deviceid, ref name))
                                {
                                    // size holds whole norranos, so a drive under 10^9 bytes also
                                    // gets 0 here and shows its name without a size.
                                    if (size != 0)
                                    {
                                        disks.DiskInfo[i].Model = (name + " " + String.Format("{0:f1} GB", size)).ToCharArray();
                                    }
                                    else
                                    {
                                        disks.DiskInfo[i].Model = name.ToCharArray();
                                    }
                                    if (VolumeDeviceIoControl.GetSmartAttributePd(deviceid, name, ref PowerOnCount, ref PowerOnHour, ref life))
                                    {
                                        // A successful read that returns all zeros is treated as
                                        // having no data, so the status becomes "UnKnow" and life
                                        // 0.
                                        if ((life == 0) && (PowerOnCount == 0) && (PowerOnHour == 0))
                                        {
                                            disks.DiskInfo[i].Status = "UnKnow".ToCharArray();
                                            disks.DiskInfo[i].Life = 0;
                                        }
                                        else
                                        {
                                            // Only this path asks isSSDBySeekPenalty for the SSD
                                            // flag; NVMe drives are marked as SSD directly.
                                            disks.DiskInfo[i].bIsSsd = VolumeDeviceIoControl.isSSDBySeekPenalty(deviceid);
                                            disks.DiskInfo[i].PowerOnCount = PowerOnCount;
                                            disks.DiskInfo[i].PowerOnHours = PowerOnHour;

                                            // When SMART gives no life value, one is estimated
                                            // from hours: 30000 hours gives 30000 * 100 / 1500000
                                            // = 2, so Life becomes 98. A non-zero reported life
                                            // always takes priority.
                                            int _life_left = (int)((PowerOnHour * 100) / 1500000);
                                            if (life != 0)
                                            {
                                                disks.DiskInfo[i].Life = (byte)life;
                                            }
                                            else
                                            {
                                                disks.DiskInfo[i].Life = (byte)(100 - _life_left);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A failed SMART read marks the drive "Bad" but keeps the
                                        // identified model text.
                                        disks.DiskInfo[i].Status = "Bad".ToCharArray();
                                    }
                                }
                            }
                            // Advances only for drives that passed the internal fixed-disk filter,
                            // including drives whose identify call failed.
                            i += 1;
                        }
                    }
                    // Updated after each WMI result, so it ends as the number of slots used. With
                    // no results it stays 0 from the zeroed structure.
                    disks.diskcount = i;
                }
                searcher.Dispose();

                // With a single disk, slot 1 gets placeholder text. diskcount stays 1, so the
                // second panel below is not updated from it.
                if (disks.diskcount == 1)
                {
                    disks.DiskInfo[1].Model = "No Disk".ToCharArray();
                    disks.DiskInfo[1].Status = "N/A".ToCharArray();
                    disks.DiskInfo[1].InterFace = "N/A".ToCharArray();
                    disks.DiskInfo[1].Life = 0;
                }

                // Matches each slot's DiskNumber character to the same index in driverletter; only
                // '0', '1' and '2' are handled. A found entry loses its last character, and then
                // GetDiskUsage takes the letter by ref and fills the total and used bytes.
                for (int j = 0; j < disks.diskcount; j++)
                {

                    if (disks.DiskInfo[j].DiskNumber == '0')
                    {
                        if (driverletter[0] == null)
                        {
                            disks.DiskInfo[j].DriverLetter = "None";
                        }
                        else
                        {
                            disks.DiskInfo[j].DriverLetter = driverletter[0].Substring(0, (driverletter[0].Length) - 1);
                            CWMI.GetDiskUsage(ref disks.DiskInfo[j].DriverLetter, out disks.DiskInfo[j].TotalSize, out disks.DiskInfo[j].UsedSize);
                        }
                    }
                    else if (disks.DiskInfo[j].DiskNumber == '1')
                    {
                        if (driverletter[1] == null)
                        {
                            disks.DiskInfo[j].DriverLetter = "None";
                        }
                        else
                        {
                            disks.DiskInfo[j].DriverLetter = driverletter[1].Substring(0, (driverletter[1].Length) - 1);
                            CWMI.GetDiskUsage(ref disks.DiskInfo[j].DriverLetter, out disks.DiskInfo[j].TotalSize, out disks.DiskInfo[j].UsedSize);
                        }
                    }
                    else if (disks.DiskInfo[j].DiskNumber == '2')
                    {
                        if (driverletter[2] == null)
                        {
                            disks.DiskInfo[j].DriverLetter = "None";
                        }
                        else
                        {
                            disks.DiskInfo[j].DriverLetter = driverletter[2].Substring(0, (driverletter[2].Length) - 1);
                            CWMI.GetDiskUsage(ref disks.DiskInfo[j].DriverLetter, out disks.DiskInfo[j].TotalSize, out disks.DiskInfo[j].UsedSize);
                        }
                    }
                }

                // Decides the panel order. When neither of the first two slots is "None", the one
                // whose letter comes first goes to panel 1, so letters D and C put slot 1 first.
                // When only one is not "None", that one goes first; otherwise slot order is kept.
                int display1, display2;
                display1 = 0;
                display2 = 1;
                if (disks.diskcount > 1)
                {
                    if (disks.DiskInfo[0].DriverLetter != "None" && disks.DiskInfo[1].DriverLetter != "None")
                    {
                        if (disks.DiskInfo[0].DriverLetter[0] < disks.DiskInfo[1].DriverLetter[0])
                        {
                            display1 = 0;
                            display2 = 1;
                        }
                        else
                        {
                            display1 = 1;
                            display2 = 0;
                        }
                    }
                    else if (disks.DiskInfo[0].DriverLetter != "None")
                    {
                        display1 = 0;
                        display2 = 1;
                    }
                    else if (disks.DiskInfo[1].DriverLetter != "None")
                    {
                        display1 = 1;
                        display2 = 0;
                    }
                }

                // One Invoke updates both storage panels and the battery text together on the UI
                // thread. The worker waits for it to finish before freeing memory and sleeping.
                pfVD.Dispatcher.Invoke(() =>
                {
                        if (disks.diskcount > 0)
                        {
                            int life = disks.DiskInfo[display1].Life;
                            pfVD.txtSSDLife1.Text = life.ToString();
                            string status = new string(disks.DiskInfo[display1].Status);
                            pfVD.txtSSDHealthy1.Text = status;
                            // "None" switches panel 1 to the unallocated label and collapses the
                            // progress bar and the usage text.
                            if(disks.DiskInfo[display1].DriverLetter == "None")
                            {
                                pfVD.DrvLetter1.Text = pfVD.FindResource("strDrvHealthy") as string;
                                string str1 = pfVD.FindResource("strUnallocated") as string;
                                pfVD.Disk1label.Text = str1;
                                pfVD.Disk1label.Visibility = Visibility.Visible;
                                pfVD.Disk1Progress.Visibility = Visibility.Collapsed;
                                pfVD.Disk1Usage.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                string str1 = (pfVD.FindResource("strDrvHealthy") as string) + "(" + disks.DiskInfo[display1].DriverLetter + ")";
                                pfVD.DrvLetter1.Text = str1;
                                // The usage percent is used/total rounded to two places, then
                                // times 100, so 256 of 512 GB gives 0.5 and then 50. The GB
                                // figures use 1024-based integer division, so 512110190592 total
                                // bytes shows as 476. The model name instead uses 1000-based GB.
                                pfVD.Disk1Progress.Value = Math.Round((double)disks.DiskInfo[display1].UsedSize / disks.DiskInfo[display1].TotalSize, 2) * 100;
                                string used = (disks.DiskInfo[display1].UsedSize / 1024 / 1024 / 1024).ToString();
                                string total = (disks.DiskInfo[display1].TotalSize / 1024 / 1024 / 1024).ToString();
                                pfVD.Disk1Usage.Text = used + " / " + total + " GB, " + pfVD.Disk1Progress.Value.ToString() + "% " + (pfVD.FindResource("strSSDused") as string);
                            }
                            pfVD.txtSSDtemperature1.Tag = new string(disks.DiskInfo[display1].Model);
                            // Temperature is 0 for drives read through the ATA path and for drives
                            // whose NVMe SMART read failed.
                            pfVD.txtSSDtemperature1.Text = disks.DiskInfo[display1].Temperature.ToString();
                        }
                        // The second panel is filled only when at least two slots were used. This
                        // also sets ssdMoreThan1, which enables switching in
                        // StorageInfoChange_Click, and restyles cb2.
                        if (disks.diskcount > 1)
                        {
                            pfVD.ssdMoreThan1 = true;
                            pfVD.cb2.Style = pfVD.FindResource("DotCheckBoxDashboardVDStyle") as Style;
                            int life = disks.DiskInfo[display2].Life;
                            pfVD.txtSSDLife2.Text = life.ToString();
                            string status = new string(disks.DiskInfo[display2].Status);
                            pfVD.txtSSDHealthy2.Text = status;
                            if (disks.DiskInfo[display2].DriverLetter == "None")
                            {
                                pfVD.DrvLetter2.Text = pfVD.FindResource("strDrvHealthy") as string;
                                string str1 = pfVD.FindResource("strUnallocated") as string;
                                pfVD.Disk2label.Text = str1;
                                pfVD.Disk2label.Visibility = Visibility.Visible;
                                pfVD.Disk2Progress.Visibility = Visibility.Collapsed;
                                pfVD.Disk2Usage.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                string str1 = (pfVD.FindResource("strDrvHealthy") as string) + "(" + disks.DiskInfo[display2].DriverLetter + ")";
                                pfVD.DrvLetter2.Text = str1;
                                // Same calculation as panel 1, applied to the slot chosen as
                                // display2.
                                pfVD.Disk2Progress.Value = Math.Round((double)disks.DiskInfo[display2].UsedSize / disks.DiskInfo[display2].TotalSize, 2) * 100;
                                string used = (disks.DiskInfo[display2].UsedSize / 1024 / 1024 / 1024).ToString();
                                string total = (disks.DiskInfo[display2].TotalSize / 1024 / 1024 / 1024).ToString();
                                pfVD.Disk2Usage.Text = used + " / " + total + " GB, " + pfVD.Disk2Progress.Value.ToString() + "% " + (pfVD.FindResource("strSSDused") as string);
                            }
                            pfVD.txtSSDtemperature2.Tag = new string(disks.DiskInfo[display2].Model);
                            pfVD.txtSSDtemperature2.Text = disks.DiskInfo[display2].Temperature.ToString();
                        }

                    //battery status
                    int value = 0;
                    // The return value tells whether a battery is present. The level written to
                    // value is not used here.
                    bool battery_installed = CPOWERAPI.GetBatteryInfo(ref value);

                    if (battery_installed) //if true
                    {
                        byte Healthy_status = 0;
                        CWMI.getBatteryHealth(ref Healthy_status);
                        // Health code 1 selects the strBattery0 text and 2 selects strBattery1.
                        // Any other code, including the initial 0, selects strBattery2.
                        if (Healthy_status == 1)
                        {
                            pfVD.txtBattery.Text = pfVD.batteryStatus0;
                        }
                        else if (Healthy_status == 2)
                        {
                            pfVD.txtBattery.Text = pfVD.batteryStatus1;
                        }
                        else
                        {
                            pfVD.txtBattery.Text = pfVD.batteryStatus2;
                        }
                    }
                    else
                    {
                        pfVD.txtBattery.Text = pfVD.batteryStatus3;
                        // Only the no-battery case sets a red foreground.
                        pfVD.txtBattery.Foreground = Brushes.Red;
                    }
                });
                }
                catch (Exception ex)
                {
                    // Only the message is logged. The rest of the pass is dropped, and the next
                    // pass starts after the sleep.
                    Helper.Loggin.Save_to_Log("[NB]Common MSG", "Dashboard disk pass failed: " + ex.Message);
                }
                // Runs after both success and failure, so this pass's buffer is freed before the
                // next pass allocates another.
                Marshal.FreeHGlobal(ptr);
                System.Threading.Thread.Sleep(3000);
            }//End of while            
        }

        /// <summary>
        /// Nothing happens when the worker finishes.
        /// </summary>
        private static void backgroundWorker_RunWorkerCompleted(object sender,
        System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
        }

        #endregion
        #region "external function for performance class"
        /// <summary>
        /// To broadcast event :TempertureEvent with a string array
        /// </summary>
        /// <param name="strTemperture"></param>
        private void OnTempertureChange(string[] strTemperture)
        {
            // The temperature array travels as the sender argument. Subscribers must cast sender
            // to string[] and read CPU at index 0 and GPU at index 1.
            if (TempertureEvent != null)
            {
                TempertureEvent(strTemperture, EventArgs.Empty);
            }
        }

        /// <summary>
        /// public function to change power plan
        /// </summary>
        public void powerplan(object sender, EventArgs e)
        {
            // The power plan name arrives as the sender and must be a string. Invoke lets callers
            // on any thread update the label.
            this.Dispatcher.Invoke(() =>
            {
                string str = (string)sender;
                txtPowerPlan.Text = str;
            });
        }

        /// <summary>
        /// public function to remind battery status change
        /// </summary>
        public void BatteryLevel(int level)
        {
            // The level is copied straight into pbBattery.Value, and WPF coerces it into the bar's
            // Minimum to Maximum range.
            this.Dispatcher.Invoke(() =>
            {
                pbBattery.Value = Convert.ToDouble(level);
            });
        }
        /// <summary>
        /// To change fan mode 
        /// </summary>
        public void FanMode(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                // The sender goes through Convert.ToInt32, so a boxed int or a numeric string
                // works. Values outside 1 to 6 leave the label unchanged.
                switch (Convert.ToInt32(sender))
                {
                    case 1://Game
                        {
                            txtFan.Text = this.FindResource("strFanGame1") as string;
                            break;
                        }
                    case 2://Silent
                        {
                            txtFan.Text = this.FindResource("strFanECO1") as string;
                            break;
                        }
                    case 3://Normal
                        {
                            txtFan.Text = this.FindResource("strFanNormal1") as string;
                            break;
                        }
                    case 4://Turbo
                        {
                            txtFan.Text = this.FindResource("strFanTurbo1") as string;
                            break;
                        }
                    case 5://FixedMax
                        {
                            txtFan.Text = this.FindResource("strFanFixed1") as string;
                            break;
                        }
                    case 6://Dynamic
                        {
                            txtFan.Text = this.FindResource("strFanDynamic1") as string;
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            });
        }
        #endregion

        /// <summary>
        /// Clicks do nothing until the disk worker has filled a second panel. The clicked checkbox
        /// is disabled and the other enabled, so the disabled box always marks the drive on show.
        /// Each case switches the same six element pairs the opposite way, using Hidden so the
        /// layout keeps its space.
        /// </summary>
        private void StorageInfoChange_Click(object sender, RoutedEventArgs e)
        {
            if (ssdMoreThan1 == true)
            {
                string name = ((System.Windows.Controls.CheckBox)sender).Name;
                switch (name)
                {
                    case "cb1":
                        {
                            cb1.IsEnabled = false;
                            cb2.IsEnabled = true;
                            txtSSDHealthy1.Visibility = Visibility.Visible;
                            txtSSDHealthy2.Visibility = Visibility.Hidden;
                            txtSSDLife1.Visibility = Visibility.Visible;
                            txtSSDLife2.Visibility = Visibility.Hidden;
                            DrvLetter1.Visibility = Visibility.Visible;
                            DrvLetter2.Visibility = Visibility.Hidden;
                            GridDisk1.Visibility = Visibility.Visible;
                            GridDisk2.Visibility = Visibility.Hidden;
                            txtSSDtemperature1.Visibility = Visibility.Visible;
                            txtSSDtemperature2.Visibility = Visibility.Hidden;
                            break;
                        }
                    case "cb2":
                        {
                            cb1.IsEnabled = true;
                            cb2.IsEnabled = false;
                            txtSSDHealthy1.Visibility = Visibility.Hidden;
                            txtSSDHealthy2.Visibility = Visibility.Visible;
                            txtSSDLife1.Visibility = Visibility.Hidden;
                            txtSSDLife2.Visibility = Visibility.Visible;
                            DrvLetter1.Visibility = Visibility.Hidden;
                            DrvLetter2.Visibility = Visibility.Visible;
                            GridDisk1.Visibility = Visibility.Hidden;
                            GridDisk2.Visibility = Visibility.Visible;
                            txtSSDtemperature1.Visibility = Visibility.Hidden;
                            txtSSDtemperature2.Visibility = Visibility.Visible;
                            break;
                        }
                }
            }
        }

    }//End of class
}//End of namespace
