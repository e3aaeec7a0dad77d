/*
 * Hosts the notebook control panel as a WPF user control that a main frame loads. The constructor
 * identifies the machine model from WMI and registry data, fills the shared ComHeader.ComData
 * settings, builds a capability descriptor and wires events between the child pages. The host
 * window forwards its messages to Message_handler, which decodes HID hotkeys, power-source
 * changes, resume, suspend, display changes and device arrivals, then passes them to the pages or
 * to short-lived worker threads. RGB synchronisation from the main frame enters through SyncDevice
 * and SyncRGB, which share the myRgbNew/myRgbOld pair with background loops and async workers that
 * push colours to the keyboard and light bar. DispatcherTimers supply one-shot delays and
 * debouncing, and a BackgroundWorker adds up power-on time once a minute and writes it back
 * through WMI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.Management;
using CrossSolution;
using ucNotebook.Helper;
using ucNotebook.Service;
using System.IO;
using GBT_Comm_Fun;
using Microsoft.Win32;
using ucNotebook.Views;
using System.Diagnostics;
using System.ComponentModel;
using ucNotebook.Service.Lightbar;
using GCC_Main_COMM_Fun;

namespace ucNotebook
{
    public partial class NB_Controler : System.Windows.Controls.UserControl, IGBT_Usercontrol_Interface, Global.IGetSetData
    {
        #region "Initial Component Variable"
        
        /// <summary>
        /// Callback that the host hands in through Ini_UI. ReturnMainFrame and UpdateResult raise
        /// it with descriptor lists to request a page change or to report update results.
        /// </summary>
        public event GBT_Comm_Fun.GBT_Capability_Event_delegate UI_Event;
        /// <summary>
        /// Raised by devicePlugEvent with a newly built single-descriptor list for the notebook
        /// body.
        /// </summary>
        public event GBT_Comm_Fun.GBT_Capability_Event_delegate device_Plug_Event;
        /// <summary>
        /// Capability descriptors this control exposes. The constructor sets it to null when the
        /// model is unsupported; otherwise it holds the one body descriptor built there, and Ini_UI
        /// replaces it with the host's list.
        /// </summary>
        public List<Device_Capability_Desp> lstEventArgs { get; set; }

        public static Object rm = null;
        /// <summary>
        /// Fires once, 30 seconds after construction, because OnTickCloudMatrix stops it on the
        /// first tick.
        /// </summary>
        private DispatcherTimer _timerCloudMatrix = new DispatcherTimer();
        /// <summary>
        /// Debounce flag for the PD reset hotkey. A hotkey handler sets it and starts pd_patch, and
        /// PdPatchOnTick clears it 5 seconds later, so repeated presses inside that window are
        /// ignored.
        /// </summary>
        private bool pd_flag = new bool();
        /// <summary>
        /// Five-second one-shot timer that re-arms the PD reset hotkey. Its Tick is wired only when
        /// ComData.PDReset is set.
        /// </summary>
        private DispatcherTimer pd_patch = new DispatcherTimer();
        /// <summary>
        /// Worker loop for keyboards of the Classic generation. SyncRGB starts it only while it is
        /// null, and OnTickRgb or SyncDevice aborts it and sets it back to null.
        /// </summary>
        private Thread rgbApiThread;
        /// <summary>
        /// Settings page that Get_Setting_Page returns. It is created only when ComData.bAiBoost is
        /// true at construction and stays null otherwise.
        /// </summary>
        private nbSetting NbSetting;
        /// <summary>
        /// Driver update helper. It exists only when the Update capability survived the model
        /// checks, and its result event is relayed to the host by UpdateResult.
        /// </summary>
        private ucNotebook.Helper.DriversUpdate d_update;
        /// <summary>
        /// Power-on time as five bytes in the order years, months, days, hours, minutes, matching
        /// the indexes BkTimeCounter_DoWork writes. CWMI.GetPowerOnTime fills it first, and the
        /// worker rewrites it once a minute.
        /// </summary>
        public static byte[] PowerOnTime = new byte[5];
        /// <summary>
        /// Static worker that runs BkTimeCounter_DoWork. It is created only when the power-on time
        /// could be read at construction.
        /// </summary>
        private static System.ComponentModel.BackgroundWorker bkTimeCounter;
        
        #endregion

        #region "AC/DC Power Plug/UnPlug Param"

        /// <summary>
        /// Power value from the most recent power-setting notification. For AC/DC notifications
        /// above 1 it is replaced by the ComData line status; for battery notifications it receives
        /// the percentage.
        /// </summary>
        private int pwrSource = new int();
        /// <summary>
        /// The AC and DC worker threads hand over to each other. Message_handler starts a new one
        /// only when the opposite thread is null or has finished, so at most one of the pair does
        /// work at a time.
        /// </summary>
        private Thread powerACthread;
        private Thread powerDCthread;
        /// <summary>
        /// Called with a null class name, so the main window is found by its title alone. It
        /// returns IntPtr.Zero when no window has that title.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        /// <summary>
        /// Used to post the 0x00FF handshake to the host window, which OnTickFindParent sends and
        /// Message_handler recognises.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// UserACFeq or UserDCFeq at 0 means no user rate has been recorded for that power source
        /// yet. The refresh-rate workers re-read panel info while either is 0, and the
        /// display-change handler fills them.
        /// </summary>
        public PanelInfo panelInfo = new PanelInfo { name = "", bActive = true, ACFrequency = 0, DCFrequency = 0, UserACFeq = 0, UserDCFeq = 0 };
        /// <summary>
        /// Handle of the host window. It stays IntPtr.Zero until FindWindow succeeds, and it is
        /// static, so AutoRefreshRateEnabled and OnTickFindParent fill the same value.
        /// </summary>
        private static IntPtr ptrMain = IntPtr.Zero;
        /// <summary>
        /// Last channel values parsed by the RGB worker loops; -1 means none yet.
        /// allWhiteRgbApiThreadMain resets xHiRgb to -1 on every pass.
        /// </summary>
        int xHiRgb = -1;
        int xHi2Rgb = -1;
        int xHi3Rgb = -1;
        /// <summary>
        /// Second-resolution timestamps ("MM/dd/yyyy HH:mm:ss") of the latest SyncRGB call and of
        /// the last watchdog check. OnTickRgb compares them to detect 15 idle seconds.
        /// </summary>
        private string timerRgbNew;
        private string timerRgbOld = string.Empty;
        /// <summary>
        /// Fifteen-second idle watchdog for the Classic worker thread. SyncRGB starts it together
        /// with the thread.
        /// </summary>
        private DispatcherTimer _timerRgbSynch = new DispatcherTimer();
        /// <summary>
        /// Retries every 300 ms to find the host window and post the handshake. Message_handler
        /// stops it when the handshake comes back.
        /// </summary>
        private DispatcherTimer _timerFindWindow = new DispatcherTimer();
        /// <summary>
        /// Power state read once at construction and overwritten with ps.Data on each AC/DC
        /// power-source notification.
        /// </summary>
        private int pwr = CoreX14.GetPower();
        /// <summary>
        /// FIFO queue of SetRefresh_Thread workers. Each worker waits for the one before it, and
        /// the head removes itself when done, so refresh-rate changes run one at a time in arrival
        /// order.
        /// </summary>
        private List<Thread> rateThread = new List<Thread>();
        /// <summary>
        /// Handshake between refresh-rate changes and display-change messages. A DC switch with a
        /// power gear clears it before changing the rate; the next WM_DISPLAYCHANGE then only sets
        /// it back to true; the workers wait on it.
        /// </summary>
        public static bool bRefreshDone = true;
        #endregion

        #region "AiBoost Synchronization"
        /// <summary>
        /// Light-bar loop that OnTickRgb and SyncDevice abort together with rgbApiThread.
        /// </summary>
        private Thread rgbApiThreadLightbar;
        /// <summary>
        /// Set once a keyboard answers and never cleared afterwards. While it is false, SyncRGB
        /// drops colours.
        /// </summary>
        private bool isExistKeyboard = new bool();
        /// <summary>
        /// One-second one-shot timer whose tick clears isDoingWave.
        /// </summary>
        private DispatcherTimer _timerRgbSynchWave = new DispatcherTimer();
        /// <summary>
        /// 38-second one-shot timer started when a wave code arrives on a NewGen keyboard without a
        /// light bar. It is stopped by its own tick, by the next non-wave colour, or when syncing
        /// ends.
        /// </summary>
        private DispatcherTimer _timerRgbSynchWaveRepeat = new DispatcherTimer();
        /// <summary>
        /// Re-entrancy guard around the keyboard initialisation in SyncRGB. A call that arrives
        /// during initialisation returns without effect.
        /// </summary>
        private bool isChecking = new bool();
        /// <summary>
        /// myRgbNew holds the latest colour as eight lowercase hex digits, and myRgbOld the last
        /// one applied. The loops use "11111111" as a sentinel, and string.Empty forces the next
        /// colour to be applied even if it repeats.
        /// </summary>
        private string myRgbOld = string.Empty;
        private string myRgbNew = string.Empty;
        /// <summary>
        /// Set when the one-time probe in SyncRGB finds a light bar. It selects the light-bar
        /// variants of the async workers.
        /// </summary>
        private bool isExistLightBar = new bool();
        /// <summary>
        /// True while the keyboard plays a wave effect started by a "45" colour. The worker loops
        /// skip colour writes while it is set.
        /// </summary>
        private bool isDoingWave = new bool();
        /// <summary>
        /// Set by the NewGen light-bar probe when the device ID matches the one compared in
        /// SyncRGB. It routes colours to the peripherals light-bar call.
        /// </summary>
        private bool isPeripheralsNb = new bool();
        #endregion

        /// <summary>
        /// Makes the light-bar probe in SyncRGB run only once per control instance, whether or not
        /// a light bar was found.
        /// </summary>
        private bool initLightbar = new bool();
        /// <summary>
        /// Counts idle 10 ms passes in the worker loops. After more than 80 passes the current
        /// colour is re-sent, and the counter wraps to 0 after 9,000,000.
        /// </summary>
        private int mySynchCount = new int();
        /// <summary>
        /// Hex substrings of the three channel bytes that the worker loops parsed most recently.
        /// </summary>
        private string mx1 = string.Empty;
        private string mx2 = string.Empty;
        private string mx3 = string.Empty;
        
        /// <summary>
        /// True between a SyncDevice call with devices and one without. The SC_CLOSE handler reads
        /// it to turn syncing off on close.
        /// </summary>
        private bool isSyncing = new bool();
        /// <summary>
        /// Last colour sent to the light bar, kept apart from myRgbOld so that the light-bar loops
        /// compare against their own copy.
        /// </summary>
        private string myRgbOldLightbar = string.Empty;
        /// <summary>
        /// Twenty-second one-shot timer started when syncing begins on a NewGen keyboard. Its tick
        /// switches the keyboard's one-minute backlight mode to 1 if the saved mode was 0.
        /// </summary>
        private DispatcherTimer _timerPowerSwitchDuringSyncing = new DispatcherTimer();
        /// <summary>
        /// Keyboard power on/off mode saved when syncing starts. When it was 0, the one-minute mode
        /// is set back to 0 once syncing stops or the window closes.
        /// </summary>
        private int myPowerSwitchMode = new int();
        /// <summary>
        /// Millisecond counter from winmm, returned as uint, so it wraps after about 49.7 days.
        /// </summary>
        [DllImport("winmm")]
        private static extern uint timeGetTime();

        #region "Main Function"
        /// <summary>
        /// Everything after GetModelString reads the ComData it fills, so it must run first. An
        /// unsupported model returns before InitializeComponent, leaving no UI, timers or event
        /// wiring. The wiring follows InitializeComponent because the named page elements exist
        /// only after it.
        /// </summary>
        public NB_Controler()
        {
            Loggin.Save_to_Log("[NB]Common MSG", "Component Initial Start");
            GetModelString();
            CoreX14.FolderClean();
            // For an unsupported model, lstEventArgs set to null is the only outcome;
            // SetMultiLang, timers and the power-on worker never start.
            if ((int)ComHeader.ComData.ModelName == (int)ComHeader.ENUM_MODEL_NAME.ModelnotSupport)
            {
                Loggin.Save_to_Log("[NB]Common MSG", "Not Support.");
                this.lstEventArgs = null;
                return;
            }
            Loggin.Save_to_Log("[NB]Common MSG", "Model Support.");
            CoreX14.GNSexecute();
            lstEventArgs = new List<Device_Capability_Desp>();
           Device_Capability_Desp newDevice = new Device_Capability_Desp();
           // Starting flag set for every supported model. Later checks add bits with OR or remove
           // them with XOR, and the ComData.NbCapabilities flags are kept in step with the bits.
           newDevice.Support_Flag = (int)(Capability_Keys.General | Capability_Keys.Dashboard | Capability_Keys.FanControl | Capability_Keys.Recovery | Capability_Keys.Update);
           ComHeader.ComData.NbCapabilities.Dashboard = true;
           ComHeader.ComData.NbCapabilities.FanControl = true;
           ComHeader.ComData.NbCapabilities.Recovery = true;
           ComHeader.ComData.NbCapabilities.Update = true;
            // NbSetting has to exist before the AiRestoreEvent and AiPowerGearRestoreEvent
            // subscriptions further down.
            if (ComHeader.ComData.bAiBoost)
            {
                NbSetting = new nbSetting();
            }
            if ((int)ComHeader.ComData.ModelName == (int)ComHeader.ENUM_MODEL_NAME.AORUS_15K_SE3)
            {
                // XOR clears the three bits because they were all set just above. For example,
                // 0b11111 with the mask 0b11100 becomes 0b00011. A bit that was not set would be
                // turned on instead.
                newDevice.Support_Flag = newDevice.Support_Flag ^ (int)(Capability_Keys.FanControl | Capability_Keys.Recovery | Capability_Keys.Update);
                ComHeader.ComData.NbCapabilities.FanControl = false;
                ComHeader.ComData.NbCapabilities.Recovery = false;
                ComHeader.ComData.NbCapabilities.Update = false;
            }
            if (ComHeader.ComData.KeyboardValue.Macro)
            {
                newDevice.Support_Flag = newDevice.Support_Flag | (int)(Capability_Keys.Keyboard_Tool | Capability_Keys.Macro);
                ComHeader.ComData.NbCapabilities.Macro = true;
                ComHeader.ComData.NbCapabilities.KeyboardTool = true;
            }
            if (!ComHeader.ComData.KeyboardValue.OnlyWhite)
            {
                newDevice.Support_Flag = newDevice.Support_Flag | (int)Capability_Keys.RGB_Fusion;
                ComHeader.ComData.NbCapabilities.RgbFusion = true;
            }
            // A non-null AiNexusValue, which GetModelString creates only for some model branches,
            // is what enables the AiNexus capability.
            if (ComHeader.ComData.AiNexusValue != null)
            {
                newDevice.Support_Flag = newDevice.Support_Flag | (int)Capability_Keys.AiNexus;
                ComHeader.ComData.NbCapabilities.AiNexus = true;
            }
            if (ComHeader.ComData.NbCapabilities.Update)
            {
                d_update = new Helper.DriversUpdate();
            }

            newDevice.Device_Category_ID = (int)Category_ID.BODY;
            newDevice.Device_ID = 0x1;
            newDevice.Device_Desp_Name = ComHeader.ComData.sBiosModelName;
            newDevice.Ext_Desp = new Dictionary<string, string>();
            newDevice.Ext_Desp.Add("NB EXT", "1");
            lstEventArgs.Add(newDevice);
            // Builds the XAML-named pages (GeneralVD, Dashboard, FanControl, RGBPage and the
            // others) that the wiring below subscribes to.
            InitializeComponent();

            // Runs after InitializeComponent because it pushes the culture into the pages, which
            // do not exist before it.
            SetMultiLang();

            // The power plan event is wired for every supported model. The fan status event needs
            // both the General and FanControl capabilities.
            GeneralVD.PowerPlanEvent += new EventHandler(Dashboard.powerplan);
            if (ComHeader.ComData.NbCapabilities.General && ComHeader.ComData.NbCapabilities.FanControl)
            {
                GeneralVD.FanStatusEvent += new EventHandler(FanControl.AcceptFanStatusChange);
            }            
            GeneralVD.KeyboardLedFunction += new EventHandler<ComHeader.KeyboardLedEventArgs>(RGBPage.AiBoostKeyboardLedControl);
            GeneralVD.PageTransferEvent += new EventHandler(ReturnMainFrame);

            // The fan page notifies the dashboard of mode changes and can switch off the general
            // page's boost state.
            if (ComHeader.ComData.NbCapabilities.FanControl)
            {
                FanControl.FanStatusNotify += new EventHandler(Dashboard.FanMode);
                FanControl.TurnOffAiBoost += new EventHandler(GeneralVD.AiBoostAcceptStatusChange);
            }

            // Temperature readings flow from the dashboard to the fan page only when both pages
            // are enabled.
            if (ComHeader.ComData.NbCapabilities.Dashboard && ComHeader.ComData.NbCapabilities.FanControl)
            {
                Dashboard.TempertureEvent += new EventHandler(FanControl.TempertureChange);
            }

            tab_Main.SelectionChanged += new SelectionChangedEventHandler(Tab_Main_SelectionChanged);

            // Subscribes on the NbSetting instance created above when bAiBoost is true.
            if (ComHeader.ComData.NbCapabilities.General && ComHeader.ComData.bAiBoost)
            {
                NbSetting.AiRestoreEvent += new EventHandler(RestoreAiProfileSetting);
            }

            // Also subscribes on NbSetting; the AiNexus capability comes from the model branch,
            // while NbSetting comes from bAiBoost.
            if (ComHeader.ComData.NbCapabilities.AiNexus)
            {
                NbSetting.AiPowerGearRestoreEvent += new EventHandler(RestoreAiPowerGearSetting);
            }

            // The update helper reports through UpdateResult, which relays the list to the host
            // unchanged.
            if (ComHeader.ComData.NbCapabilities.Update)
            {
                d_update.ResultReturnEvent += new System.EventHandler(UpdateResult);
            }
            
            // The general page's fan control follows the fan page only when all three capabilities
            // are present.
            if (ComHeader.ComData.NbCapabilities.FanControl && ComHeader.ComData.NbCapabilities.General && ComHeader.ComData.NbCapabilities.AiNexus)
            {
                //Original Fan Control
                FanControl.NotifyGeneralFan += new EventHandler(GeneralVD.GeneralFanControl);
            }

            // Two-way wiring: the general page announces boost changes to the AI center, and the
            // AI center sends toggles, controller values, mode resets and page-change requests
            // back to the general page and to ReturnMainFrame.
            if (ComHeader.ComData.NbCapabilities.AiNexus)
            {
                //General Page.
                GeneralVD.BoostNotifyEvent += new EventHandler(TabAiCenter.AcceptBoostStatus);

                //Ai Center Page.
                TabAiCenter.ReturnBoostToggle += new EventHandler(GeneralVD.ReceiveBoostToggleChange);
                TabAiCenter.ReturnBoostStatus += new EventHandler(GeneralVD.ReceiveBoostChange);
                TabAiCenter.BoostControllerEvent += new EventHandler(GeneralVD.ReceiveBoostControllerValueChange);
                TabAiCenter.PageTransferEvent += new EventHandler(ReturnMainFrame);
                TabAiCenter.AiModeResetToGeneral += new EventHandler(GeneralVD.ReceiveModeReset);

                GeneralVD.ResetVisibilityNotifyEvent += new EventHandler(TabAiCenter.ReceiveResetVisibilityChange);
            }

            // Thirty-second one-shot timer; OnTickCloudMatrix stops it before doing its check.
            _timerCloudMatrix.Tick += new EventHandler(OnTickCloudMatrix);
            _timerCloudMatrix.Interval = TimeSpan.FromSeconds(30);
            _timerCloudMatrix.Start();

            // Only the tick handler is wired here. The PD hotkey handlers start the timer, and
            // they also check PDReset.
            if (ComHeader.ComData.PDReset)
            {
                pd_patch.Tick += new EventHandler(PdPatchOnTick);
                pd_patch.Interval = TimeSpan.FromSeconds(5);
            }

            // The RGB timers are only configured here. SyncRGB starts _timerRgbSynch and the
            // wave-repeat timer when needed.
            _timerRgbSynch.Tick += new EventHandler(OnTickRgb);
            _timerRgbSynch.Interval = TimeSpan.FromSeconds(15);

            _timerRgbSynchWave.Tick += new EventHandler(OnTickRgbWave);
            _timerRgbSynchWave.Interval = TimeSpan.FromSeconds(1);

            _timerRgbSynchWaveRepeat.Tick += new EventHandler(OnTickRgbWaveRepeat);
            _timerRgbSynchWaveRepeat.Interval = TimeSpan.FromMilliseconds(38000);

            // Starts right away and repeats every 300 ms until Message_handler receives the
            // handshake the tick posts.
            _timerFindWindow.Tick += new EventHandler(OnTickFindParent);
            _timerFindWindow.Interval = TimeSpan.FromMilliseconds(300);
            _timerFindWindow.Start();

            // Charge mode 1 is set at each startup. BkTimeCounter_DoWork switches to mode 0 once
            // the accumulated power-on time passes its threshold.
            ucNotebook.Helper.CWMI.SetChargeMode(1);
            // The counter runs only when the stored power-on time could be read, so PowerOnTime
            // starts from real values.
            if (ucNotebook.Helper.CWMI.GetPowerOnTime(ref PowerOnTime))
            {
                // Cancellation and progress are enabled, but the DoWork loop below never checks
                // for cancellation and never reports progress.
                bkTimeCounter = new BackgroundWorker()
                {
                    WorkerReportsProgress = true,
                    WorkerSupportsCancellation = true
                };
                bkTimeCounter.DoWork += BkTimeCounter_DoWork;
                bkTimeCounter.RunWorkerAsync(this);
            }

            // Twenty-second delay, started by SyncDevice when syncing begins on a NewGen keyboard.
            _timerPowerSwitchDuringSyncing.Tick += new EventHandler(OnTickPowerSwitchDuringSyncing);
            _timerPowerSwitchDuringSyncing.Interval = TimeSpan.FromSeconds(20);


            Loggin.Save_to_Log("[NB]Common MSG", "Component Initial End");
        }

        /// <summary>
        /// Endless loop on the worker thread. Once a minute it adds the measured elapsed minutes to
        /// PowerOnTime, normalises the five fields, saves them through WMI, and past the threshold
        /// marks the registry and sets charge mode 0. BackgroundWorker catches any exception thrown
        /// here, which ends the loop.
        /// </summary>
        private static void BkTimeCounter_DoWork(object sender, DoWorkEventArgs e)
        {
            uint current = 0;
            uint past = 0;
            int sec = 0;
            while (true)
            {
                // The elapsed time is measured instead of assuming exactly 60 seconds. Unsigned
                // subtraction stays correct across a single wrap: 4294960000 followed by 2704
                // gives 10000 ms.
                current = timeGetTime();
                System.Threading.Thread.Sleep(60000);
                past = timeGetTime() - current;
                // The cast applies to past before the division, so this is whole seconds, and
                // leftover milliseconds are dropped; 60015 ms adds 60. Because sec is reset every
                // pass, any remainder under a minute is lost as well.
                sec += (int)past / 1000;
                // Total minutes, with years counted as 365 days and months as 30 days. For
                // [0,1,2,3,4] plus 60 seconds: 43200 + 2880 + 180 + 4 + 1 = 46265.
                int min = (int)(PowerOnTime[0] * 365 * 24 * 60 + PowerOnTime[1] * 30 * 24 * 60 + PowerOnTime[2] * 24 * 60 + PowerOnTime[3] * 60 + PowerOnTime[4] + sec / 60);

                // The split uses 30-day months and 12 months per year. 46265 gives minute 5, 771
                // hours giving hour 3, 32 days giving day 2, month 1 and year 0, so [0,1,2,3,5] is
                // saved.
                int realMin = (int)(min % 60);
                int realHours = (int)(min / 60) % 24;
                int realDays = (int)((min / 60) / 24) % 30;
                int realMonths = (int)((min / 60 / 24) / 30) % 12;
                int realYears = (int)((min / 60 / 24 / 30 / 12));
                PowerOnTime[4] = (byte)realMin;
                PowerOnTime[3] = (byte)realHours;
                PowerOnTime[2] = (byte)realDays;
                PowerOnTime[1] = (byte)realMonths;
                PowerOnTime[0] = (byte)realYears;
                // The normalised bytes go back to firmware through WMI every minute, so a restart
                // continues from the last full minute.
                ucNotebook.Helper.CWMI.SavePowerOnTime(PowerOnTime);

                // 43200 minutes is 30 × 24 × 60, that is 30 days of the day unit used above.
                if (min > 43200)
                {
                    // Opens the machine-wide key writable. If the key is missing it is skipped,
                    // and a denied open throws, which ends the worker.
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(ComHeader.ComData.regPath, true);
                    if (key != null)
                    {
                        // The marker is written only once, and an existing value is left as it is.
                        if (key.GetValue("PowerOn3Months") == null)
                        {
                            UInt32 dwNbCount = 1;
                            key.SetValue("PowerOn3Months", dwNbCount, RegistryValueKind.DWord);
                        }
                        key.Close();
                    }
                    // Past the threshold this call repeats every minute.
                    ucNotebook.Helper.CWMI.SetChargeMode(0);
                }

                // sec only carries the current minute's measurement, so it is cleared before the
                // next pass.
                sec = 0;
            }
        }

        /// <summary>
        /// Runs every 300 ms until the handshake returns. Each pass looks up the host window by
        /// title, passes the handle to keyboard setup, registers power notifications on it, posts
        /// the handshake and refreshes panel info.
        /// </summary>
        private void OnTickFindParent(object sender, EventArgs e)
        {
            ptrMain = FindWindow(null, "NORRANO CONTROL CENTER");
            init_Hid_Keyboard(ptrMain);
            ucNotebook.Helper.CPOWERAPI.RegisterForPowerNotifications(ptrMain, 15);

            // Marker message whose wParam and lParam are both 0xFF8C0000. When the host forwards
            // it back to Message_handler, _timerFindWindow stops.
            PostMessage(ptrMain, 0x00FF, (IntPtr)0xFF8C0000, (IntPtr)0xFF8C0000);

            InitPanelInfo(ptrMain);



            // The power mode handler is subscribed only on models whose settings include
            // PowerMode.
            if (ComHeader.ComData.SettingValue.PowerMode)
            {
                ucNotebook.Helper.CPOWERAPI.PowerModeEventHandler += new EventHandler(GeneralVD.PowerModeNotify);
            }
        }

        /// <summary>
        /// Queries the panel through CCCDAPI with the host handle. It copies the active flag and,
        /// only when the query returned a non-empty product name, the name, so an earlier name is
        /// kept.
        /// </summary>
        private void InitPanelInfo(IntPtr ptrMain)
        {
            string name = string.Empty;
            bool active = false;
            int acfreq = 0, dcfreq = 0, userfreq = 0;
            string product = string.Empty;
            ucNotebook.Helper.CCCDAPI.GetPanelInfo(ptrMain, out active, out acfreq, out dcfreq, out userfreq, out product);
            panelInfo.bActive = active;
            if (product != string.Empty)
            {
                panelInfo.name = product;
            }
        }

        /// <summary>
        /// SelectionChanged is a routed event that also bubbles up from selectors inside the tabs,
        /// such as combo boxes. The Source check keeps only the tab control's own changes.
        /// </summary>
        private void Tab_Main_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl tab = sender as TabControl;
            if (e.Source is TabControl)
            {
                if (this.IsLoaded)
                {
                    TabItem result = (TabItem)tab.SelectedItem;
                }
            }
        }

        #endregion

        #region "User Control Interface"
        /// <summary>
        /// Host entry point. It stores the host's list and callback, reloads the control's XAML
        /// into this instance, and when a callback is given adds a fixed body descriptor and raises
        /// UI_Event with the list. Any exception is written to the console and turns the result
        /// into false.
        /// </summary>
        public bool Ini_UI(List<GBT_Comm_Fun.Device_Capability_Desp> mEventargs, GBT_Capability_Event_delegate mUI_Event)
        {
            bool bResult = true;
            try
            {
                this.lstEventArgs = mEventargs;
                this.UI_Event = mUI_Event;
                // LoadComponent with a relative pack URI loads the compiled XAML resource of this
                // assembly into the existing object.
                Uri resourceLocater = new Uri("/ucNotebook;component/NB_Controler.xaml", System.UriKind.Relative);
                Application.LoadComponent(this, resourceLocater);
                if (UI_Event != null)
                {
                    string keys = "";

                   Device_Capability_Desp newDevice = new Device_Capability_Desp();
                    newDevice.Ext_Desp.TryGetValue("NB EXT", out keys);
                    // This descriptor uses a fixed flag set and a fixed display name, unlike the
                    // constructor, which derives both from the detected model.
                    newDevice.Support_Flag = (int)(Capability_Keys.Dashboard | Capability_Keys.FanControl | Capability_Keys.RGB_Fusion | Capability_Keys.Recovery | Capability_Keys.Update | Capability_Keys.Macro);

                    newDevice.Device_Category_ID = (int)Category_ID.BODY;
                    newDevice.Device_ID = 0x1;
                    newDevice.Device_Desp_Name = "Aero 15 Classic XA";
                    newDevice.Ext_Desp = new Dictionary<string, string>();
                    newDevice.Ext_Desp.Add("NB EXT", "1");
                    lstEventArgs.Add(newDevice);
                    UI_Event(lstEventArgs);
                }

                return bResult;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Decides which model this is and fills the shared ComData. WMI supplies the family,
        /// system type and model, a registry value can override model and family, and a chain of
        /// exact string matches then sets model-specific flags and the ModelName enum. For
        /// supported models it then applies panel-ID exceptions, prepares registry and folders, and
        /// works out automatic refresh-rate support.
        /// </summary>
        public void GetModelString()
        {
            CReg reg = new CReg();
            string modelName = string.Empty;
            string family = null;
            string regModel = string.Empty;
            // The test-key result turns on the preview generator and SSD cooling flags in several
            // AI branches below.
            bool bTestKey = CoreX14.IsTestKeyExist();
            // If the query returns several instances, the last non-null value of each property
            // wins. SystemType goes straight into ComData.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM win32_computersystem", new EnumerationOptions(null, TimeSpan.MaxValue, 1, true, false, true, true, false, true, true));
            foreach (ManagementObject obj in searcher.Get())
            {
                if (obj["SystemFamily"] != null)
                {
                    family = obj["SystemFamily"].ToString().Trim();
                }
                if (obj["SystemType"] != null)
                {
                    ComHeader.ComData.sys_bit = obj["SystemType"].ToString().Trim();
                }
                if (obj["Model"] != null)
                {
                    modelName = obj["Model"].ToString().Trim();
                }
            }
            searcher.Dispose();

            // The registry value overrides WMI. Its form is "model, family", split at the first
            // comma; without a comma the whole value is the model and the family is set to a fixed
            // string.
            object regValue = reg.BlueRead("SOFTWARE\\GCC", "ModelName");
            if (regValue != null)
            {
                regModel = Convert.ToString(regValue);
                int comma = regModel.IndexOf(',');
                if (comma == -1)
                {
                    modelName = regModel;
                    family = "AORUS";
                }
                else
                {
                    // Only the family part is trimmed. The model part is used as it stands, so it
                    // must match the literals below exactly, with no trailing space.
                    modelName = regModel.Substring(0, comma);
                    // "AERO 16 YE5, AORUS" gives the family "AORUS".
                    family = regModel.Substring(comma + 1, regModel.Length - comma - 1).Trim();
                }
            }
            else
            {
                // Second read of the same value and name. Its no-comma fallback picks the other
                // family string.
                object regValueRetry = reg.BlueRead("SOFTWARE\\GCC", "ModelName");
                if (regValueRetry != null)
                {
                    regModel = Convert.ToString(regValueRetry);
                    int comma = regModel.IndexOf(',');
                    if (comma == -1)
                    {
                        modelName = regModel;
                        family = "AERO";
                    }
                    else
                    {
                        modelName = regModel.Substring(0, comma);
                        family = regModel.Substring(comma + 1, regModel.Length - comma - 1).Trim();
                    }
                }
            }

            // Only an exact match with that family string selects the first enum member; null or
            // any other text selects the second.
            ComHeader.ComData.Family = family == "AORUS" ? ComHeader.ENUM_FAMILY.AORUS : ComHeader.ENUM_FAMILY.AERO;
            ComHeader.ComData.regPath = "SOFTWARE\\GCC";
            // NotSupport is the starting value. Many branches set Support, and the panel-ID list
            // further down can also enable it.
            ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.NotSupport;
            ComHeader.ComData.sBiosModelName = modelName;
            ComHeader.ComData.i9Exist = Helper.Boost.i9_exist();
            // A model string whose last character is "4" sets bDDR5 to false; any other last
            // character sets it to true. An empty model string would make Substring throw here.
            ComHeader.ComData.bDDR5 = ComHeader.ComData.sBiosModelName.Substring(ComHeader.ComData.sBiosModelName.Length - 1, 1) != "4";

            // Each branch assigns only some ComData fields. Fields a branch does not touch keep
            // the values ComData already had.
            if (modelName == "AERO 5 YE" || modelName == "AERO 5 WE" || modelName == "AERO 5 XE" || modelName == "AERO 5 SE" || modelName == "AERO 5 KE")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel15;
                ComHeader.ComData.PDReset = true;
                ComHeader.ComData.bPantone = true;
                ComHeader.ComData.SettingValue.EyeCare = false;
                ComHeader.ComData.SettingValue.DragonTool = true;
                ComHeader.ComData.KeyboardValue.OnlyWhite = true;
                ComHeader.ComData.KeyboardValue.Macro = false;
                // In these nine-character strings index 7 is the letter right after the second
                // space. A letter not listed leaves ModelName unchanged.
                switch (modelName.Substring(7, 1))
                {
                    case "Y": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_5_YE; break;
                    case "W": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_5_WE; break;
                    case "X": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_5_XE; break;
                    case "S": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_5_SE; break;
                    case "K": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_5_KE; break;
                }
            }
            else if (modelName == "AORUS 5 YE" || modelName == "AORUS 5 WE" || modelName == "AORUS 5 XE" || modelName == "AORUS 5 SE" || modelName == "AORUS 5 KE" || modelName == "AORUS 5 ME" || modelName == "AORUS 5 GE")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel15;
                ComHeader.ComData.PDReset = true;
                ComHeader.ComData.SettingValue.EyeCare = false;
                ComHeader.ComData.SettingValue.DragonTool = true;
                ComHeader.ComData.KeyboardValue.ThreeZoneKb = true;
                // One character longer prefix, so the distinguishing letter sits at index 8.
                switch (modelName.Substring(8, 1))
                {
                    case "Y": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_5_YE; break;
                    case "W": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_5_WE; break;
                    case "X": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_5_XE; break;
                    case "S": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_5_SE; break;
                    case "K": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_5_KE; break;
                    case "M": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_5_ME; break;
                    case "G": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_5_GE; break;
                }
            }
            else if (modelName == "AERO 17 YE5" || modelName == "AERO 17 XE5" || modelName == "AERO 17 KE5")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel17;
                ComHeader.ComData.PDReset = true;
                ComHeader.ComData.bPantone = true;
                ComHeader.ComData.KeyboardValue.OnlyWhite = true;
                ComHeader.ComData.KeyboardValue.Macro = false;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                // Index 8 picks the first suffix letter. The two non-K suffixes also enable
                // bNvPowerCfg.
                switch (modelName.Substring(8, 1))
                {
                    case "Y":
                        ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_17_YE5;
                        ComHeader.ComData.bNvPowerCfg = true;
                        break;
                    case "X":
                        ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_17_XE5;
                        ComHeader.ComData.bNvPowerCfg = true;
                        break;
                    case "K":
                        ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_17_KE5;
                        break;
                }
            }
            else if (modelName == "AERO 16 YE5" || modelName == "AERO 16 XE5" || modelName == "AERO 16 KE5" || modelName == "AERO 16 YE4" || modelName == "AERO 16 XE4" || modelName == "AERO 16 KE4")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel16;
                ComHeader.ComData.PDReset = true;
                ComHeader.ComData.bPantone = true;
                ComHeader.ComData.KeyboardValue.OnlyWhite = true;
                ComHeader.ComData.KeyboardValue.Macro = false;
                // Substring(8, 3) takes the whole three-character suffix, so the trailing digit
                // separates the two generations.
                switch (modelName.Substring(8, 3))
                {
                    case "YE5":
                        ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_16_YE5;
                        ComHeader.ComData.bNvPowerCfg = true;
                        break;
                    case "XE5":
                        ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_16_XE5;
                        ComHeader.ComData.bNvPowerCfg = true;
                        break;
                    case "KE5":
                        ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_16_KE5;
                        break;
                    case "YE4":
                        ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_16_YE4;
                        ComHeader.ComData.bNvPowerCfg = true;
                        break;
                    case "XE4":
                        ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_16_XE4;
                        ComHeader.ComData.bNvPowerCfg = true;
                        break;
                    case "KE4":
                        ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_16_KE4;
                        break;
                }
            }
            else if (modelName == "AORUS 17 YE5" || modelName == "AORUS 17 XE5" || modelName == "AORUS 17 KE5" || modelName == "AORUS 17 YE4" || modelName == "AORUS 17 XE4" || modelName == "AORUS 17 KE4")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel17;
                ComHeader.ComData.PDReset = true;
                ComHeader.ComData.SettingValue.DragonTool = true;
                // The longer prefix moves the suffix to index 9. All six cases share the flags set
                // above and differ only in ModelName.
                switch (modelName.Substring(9, 3))
                {
                    case "YE5": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_17_YE5; break;
                    case "XE5": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_17_XE5; break;
                    case "KE5": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_17_KE5; break;
                    case "YE4": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_17_YE4; break;
                    case "XE4": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_17_XE4; break;
                    case "KE4": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_17_KE4; break;
                }
            }
            else if (modelName == "AORUS 17 YES" || modelName == "AORUS 17 XES")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel17;
                ComHeader.ComData.SettingValue.DragonTool = true;
                ComHeader.ComData.SettingValue.MuxSwitch = true;
                // Index 9 is the first suffix letter, and both suffixes also enable MuxSwitch.
                switch (modelName.Substring(9, 1))
                {
                    case "Y": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_17_YES; break;
                    case "X": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_17_XES; break;
                }
            }
            else if (modelName == "AORUS 15 YE5" || modelName == "AORUS 15 WE5" || modelName == "AORUS 15 XE5" || modelName == "AORUS 15 SE5" || modelName == "AORUS 15 KE5" || modelName == "AORUS 15 YE4" || modelName == "AORUS 15 WE4" || modelName == "AORUS 15 XE4" || modelName == "AORUS 15 SE4" || modelName == "AORUS 15 KE4")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel15;
                ComHeader.ComData.PDReset = true;
                ComHeader.ComData.SettingValue.DragonTool = true;
                // Ten suffixes, selected by the three characters from index 9.
                switch (modelName.Substring(9, 3))
                {
                    case "YE5": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_15_YE5; break;
                    case "WE5": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_15_WE5; break;
                    case "XE5": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_15_XE5; break;
                    case "SE5": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_15_SE5; break;
                    case "KE5": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_15_KE5; break;
                    case "YE4": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_15_YE4; break;
                    case "WE4": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_15_WE4; break;
                    case "XE4": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_15_XE4; break;
                    case "SE4": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_15_SE4; break;
                    case "KE4": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_15_KE4; break;
                }
            }
            else if (modelName == "AORUS 17X AZF" || modelName == "AORUS 17X AXF" || modelName == "AORUS 17X ASF" || modelName == "AORUS 17X AKF")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel17;
                ComHeader.ComData.SettingValue.DragonTool = true;
                ComHeader.ComData.bDynamicRefreshRate = true;
                // The keyboard power-saving generation is detected here through CoreX14; later
                // branches assign the literal 1 or 2 instead.
                ComHeader.ComData.bNewKbPowerSaving = CoreX14.NewGenKeyboardPowerSaving();
                ComHeader.ComData.SettingValue.KBPowerSave = true;
                ComHeader.ComData.bThermalTpp = true;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                ComHeader.ComData.SettingValue.DolbyAccess = CoreFrame.Helper.DolbyProcess();
                // Index 11 is the middle letter of the three-letter suffix. The first two suffixes
                // get four fans and the last two get three, each with its own duty assignment.
                switch (modelName.Substring(11, 1))
                {
                    case "Z":
                        ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_17X_AZF;
                        // Fan_Number and the per-fan duty enums tell the fan page how many fans to
                        // drive and which duty curve each one follows.
                        ComHeader.ComData.fanAssign.Fan_Number = 4;
                        ComHeader.ComData.fanAssign.Fan1Duty = ComHeader.ENUM_FAN_DUTY.Duty1;
                        ComHeader.ComData.fanAssign.Fan2Duty = ComHeader.ENUM_FAN_DUTY.Duty1;
                        ComHeader.ComData.fanAssign.Fan3Duty = ComHeader.ENUM_FAN_DUTY.Duty2;
                        ComHeader.ComData.fanAssign.Fan4Duty = ComHeader.ENUM_FAN_DUTY.Duty2;
                        break;
                    case "X":
                        ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_17X_AXF;
                        ComHeader.ComData.fanAssign.Fan_Number = 4;
                        ComHeader.ComData.fanAssign.Fan1Duty = ComHeader.ENUM_FAN_DUTY.Duty1;
                        ComHeader.ComData.fanAssign.Fan2Duty = ComHeader.ENUM_FAN_DUTY.Duty1;
                        ComHeader.ComData.fanAssign.Fan3Duty = ComHeader.ENUM_FAN_DUTY.Duty2;
                        ComHeader.ComData.fanAssign.Fan4Duty = ComHeader.ENUM_FAN_DUTY.Duty2;
                        break;
                    case "S":
                        ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_17X_ASF;
                        ComHeader.ComData.fanAssign.Fan_Number = 3;
                        ComHeader.ComData.fanAssign.Fan1Duty = ComHeader.ENUM_FAN_DUTY.Duty1;
                        ComHeader.ComData.fanAssign.Fan2Duty = ComHeader.ENUM_FAN_DUTY.Duty1;
                        ComHeader.ComData.fanAssign.Fan3Duty = ComHeader.ENUM_FAN_DUTY.Duty2;
                        break;
                    case "K":
                        ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_17X_AKF;
                        ComHeader.ComData.fanAssign.Fan_Number = 3;
                        ComHeader.ComData.fanAssign.Fan1Duty = ComHeader.ENUM_FAN_DUTY.Duty1;
                        ComHeader.ComData.fanAssign.Fan2Duty = ComHeader.ENUM_FAN_DUTY.Duty1;
                        ComHeader.ComData.fanAssign.Fan3Duty = ComHeader.ENUM_FAN_DUTY.Duty2;
                        break;
                }
            }
            else if (modelName == "AORUS 17H BXF")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_17H_BXF;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel17;
                ComHeader.ComData.bNvPowerCfg = true;
                ComHeader.ComData.SettingValue.DragonTool = true;
                ComHeader.ComData.SettingValue.MuxSwitch = true;
                ComHeader.ComData.bDynamicRefreshRate = true;
                ComHeader.ComData.SettingValue.KBPowerSave = true;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
            }
            else if (modelName == "AORUS 15X ASF" || modelName == "AORUS 15X AKF")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel15;
                ComHeader.ComData.SettingValue.DragonTool = true;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                ComHeader.ComData.bDynamicRefreshRate = true;
                ComHeader.ComData.bNewKbPowerSaving = CoreX14.NewGenKeyboardPowerSaving();
                ComHeader.ComData.SettingValue.KBPowerSave = true;
                ComHeader.ComData.SettingValue.DolbyAccess = CoreFrame.Helper.DolbyProcess();
                // Of the two accepted strings, only one contains "SF", so Contains is enough to
                // tell them apart.
                ComHeader.ComData.ModelName = modelName.Contains("SF") ? ComHeader.ENUM_MODEL_NAME.AORUS_15X_ASF : ComHeader.ENUM_MODEL_NAME.AORUS_15X_AKF;
            }
            else if (modelName == "AORUS 15 BSF" || modelName == "AORUS 15 BKF" || modelName == "AORUS 15 BMF" || modelName == "AORUS 15 9SF" || modelName == "AORUS 15 9KF" || modelName == "AORUS 15 9MF")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel15;
                ComHeader.ComData.bDynamicRefreshRate = true;
                ComHeader.ComData.SettingValue.DragonTool = true;
                ComHeader.ComData.SettingValue.MuxSwitch = true;
                ComHeader.ComData.SettingValue.KBPowerSave = true;
                ComHeader.ComData.KeyboardValue.ThreeZoneKb = true;
                ComHeader.ComData.bS0ixS4Time = true;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                // In these six strings "B" appears only in the B-series suffix, so only those
                // models get an AiNexusValue and, through it, the AiNexus capability in the
                // constructor.
                if (modelName.Contains("B"))
                {
                    ComHeader.ComData.AiNexusValue = new ComHeader.AiNexus();
                    ComHeader.ComData.AiNexusValue.PowerGear = ComHeader.ENUM_POWER_GEAR.Auto;
                    ComHeader.ComData.AiNexusValue.Boost = true;
                    ComHeader.ComData.AiNexusValue.Generator = true;
                    ComHeader.ComData.AiNexusValue.Generator_SD = true;
                }
                // Length - 2 is the middle suffix letter whatever the prefix length, and a "9"
                // anywhere in the string marks the other series.
                switch (modelName.Substring(modelName.Length - 2, 1))
                {
                    case "S":
                        ComHeader.ComData.ModelName = modelName.Contains("9") ? ComHeader.ENUM_MODEL_NAME.AORUS_15_9SF : ComHeader.ENUM_MODEL_NAME.AORUS_15_BSF;
                        break;
                    case "K":
                        ComHeader.ComData.ModelName = modelName.Contains("9") ? ComHeader.ENUM_MODEL_NAME.AORUS_15_9KF : ComHeader.ENUM_MODEL_NAME.AORUS_15_BKF;
                        break;
                    case "M":
                        ComHeader.ComData.ModelName = modelName.Contains("9") ? ComHeader.ENUM_MODEL_NAME.AORUS_15_9MF : ComHeader.ENUM_MODEL_NAME.AORUS_15_BMF;
                        break;
                }
            }
            else if (modelName == "AORUS 17 BSF" || modelName == "AORUS 17 BKF" || modelName == "AORUS 17 BMF" || modelName == "AORUS 17 9SF" || modelName == "AORUS 17 9KF" || modelName == "AORUS 17 9MF")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel17;
                ComHeader.ComData.bDynamicRefreshRate = true;
                ComHeader.ComData.SettingValue.DragonTool = true;
                ComHeader.ComData.SettingValue.MuxSwitch = true;
                ComHeader.ComData.KeyboardValue.ThreeZoneKb = true;
                ComHeader.ComData.SettingValue.KBPowerSave = true;
                ComHeader.ComData.bS0ixS4Time = true;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                ComHeader.ComData.fanAssign.Fan_Number = 3;
                ComHeader.ComData.fanAssign.Fan1Duty = ComHeader.ENUM_FAN_DUTY.Duty1;
                ComHeader.ComData.fanAssign.Fan2Duty = ComHeader.ENUM_FAN_DUTY.Duty1;
                ComHeader.ComData.fanAssign.Fan3Duty = ComHeader.ENUM_FAN_DUTY.Duty2;
                // Same B-series test as the 15-inch branch. The "9" test below is safe because
                // "17" contains no 9.
                if (modelName.Contains("B"))
                {
                    ComHeader.ComData.AiNexusValue = new ComHeader.AiNexus();
                    ComHeader.ComData.AiNexusValue.PowerGear = ComHeader.ENUM_POWER_GEAR.Auto;
                    ComHeader.ComData.AiNexusValue.Boost = true;
                    ComHeader.ComData.AiNexusValue.Generator = true;
                    ComHeader.ComData.AiNexusValue.Generator_SD = true;
                }
                switch (modelName.Substring(modelName.Length - 2, 1))
                {
                    case "S":
                        ComHeader.ComData.ModelName = modelName.Contains("9") ? ComHeader.ENUM_MODEL_NAME.AORUS_17_9SF : ComHeader.ENUM_MODEL_NAME.AORUS_17_BSF;
                        break;
                    case "K":
                        ComHeader.ComData.ModelName = modelName.Contains("9") ? ComHeader.ENUM_MODEL_NAME.AORUS_17_9KF : ComHeader.ENUM_MODEL_NAME.AORUS_17_BKF;
                        break;
                    case "M":
                        ComHeader.ComData.ModelName = modelName.Contains("9") ? ComHeader.ENUM_MODEL_NAME.AORUS_17_9MF : ComHeader.ENUM_MODEL_NAME.AORUS_17_BMF;
                        break;
                }
            }
            else if (modelName == "AERO 14 OLED BMF" || modelName == "AERO 14 OLED BKF" || modelName == "AERO 14 OLED BSF" || modelName == "AERO 14 OLED BGF" || modelName == "AERO 14 OLED 9MF" || modelName == "AERO 14 OLED 9GF")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel14;
                ComHeader.ComData.bPantone = true;
                ComHeader.ComData.bCpuConfigDown = true;
                ComHeader.ComData.SettingValue.Xrite = true;
                ComHeader.ComData.KeyboardValue.OnlyWhite = true;
                ComHeader.ComData.KeyboardValue.Macro = false;
                ComHeader.ComData.bOnboardRam = true;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                ComHeader.ComData.bDynamicRefreshRate = true;
                ComHeader.ComData.bNewKbPowerSaving = CoreX14.NewGenKeyboardPowerSaving();
                ComHeader.ComData.SettingValue.KBPowerSave = true;
                ComHeader.ComData.SettingValue.OledCare = true;
                ComHeader.ComData.bEyeOffset5 = 5u;
                ComHeader.ComData.bS0ixS4Time = true;
                // In these 16-character strings index 13 is the series character and index 14 the
                // middle suffix letter. The K and S suffixes exist only in the B series, so they
                // skip the series test.
                bool bSeriesB = modelName.Substring(13, 1) == "B";
                switch (modelName.Substring(14, 1))
                {
                    case "G":
                        ComHeader.ComData.ModelName = bSeriesB ? ComHeader.ENUM_MODEL_NAME.AERO_14_OLED_BGF : ComHeader.ENUM_MODEL_NAME.AERO_14_OLED_9GF;
                        break;
                    case "M":
                        ComHeader.ComData.ModelName = bSeriesB ? ComHeader.ENUM_MODEL_NAME.AERO_14_OLED_BMF : ComHeader.ENUM_MODEL_NAME.AERO_14_OLED_9MF;
                        break;
                    case "K":
                        ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_14_OLED_BKF;
                        break;
                    case "S":
                        ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_14_OLED_BSF;
                        break;
                }
            }
            else if (modelName == "AERO 16 OLED BMF" || modelName == "AERO 16 OLED BKF" || modelName == "AERO 16 OLED BSF")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel16;
                ComHeader.ComData.bPantone = true;
                ComHeader.ComData.SettingValue.Xrite = true;
                ComHeader.ComData.KeyboardValue.OnlyWhite = true;
                ComHeader.ComData.KeyboardValue.Macro = false;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                ComHeader.ComData.bDynamicRefreshRate = true;
                ComHeader.ComData.bNewKbPowerSaving = CoreX14.NewGenKeyboardPowerSaving();
                ComHeader.ComData.SettingValue.OledCare = true;
                ComHeader.ComData.SettingValue.KBPowerSave = true;
                ComHeader.ComData.SettingValue.MuxSwitch = true;
                ComHeader.ComData.bNvPowerCfg = true;
                ComHeader.ComData.bPatchP6PB115W = true;
                ComHeader.ComData.bS0ixS4Time = true;
                // Index 14 is the middle suffix letter, as in the 14-inch branch.
                switch (modelName.Substring(14, 1))
                {
                    case "M": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_16_OLED_BMF; break;
                    case "K": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_16_OLED_BKF; break;
                    case "S": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AERO_16_OLED_BSF; break;
                }
            }
            else if (modelName == "AORUS 16 BSF" || modelName == "AORUS 16 BKF" || modelName == "AORUS 16 BMF")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel16;
                ComHeader.ComData.bDynamicRefreshRate = true;
                ComHeader.ComData.SettingValue.DragonTool = true;
                ComHeader.ComData.SettingValue.MuxSwitch = true;
                ComHeader.ComData.KeyboardValue.ThreeZoneKb = true;
                ComHeader.ComData.SettingValue.KBPowerSave = true;
                ComHeader.ComData.fanAssign.Fan_Number = 4;
                ComHeader.ComData.fanAssign.Fan1Duty = ComHeader.ENUM_FAN_DUTY.Duty1;
                ComHeader.ComData.fanAssign.Fan2Duty = ComHeader.ENUM_FAN_DUTY.Duty2;
                ComHeader.ComData.fanAssign.Fan3Duty = ComHeader.ENUM_FAN_DUTY.Duty3;
                ComHeader.ComData.fanAssign.Fan4Duty = ComHeader.ENUM_FAN_DUTY.Duty4;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                // Only B-series strings are accepted here, so the middle letter alone selects
                // ModelName.
                switch (modelName.Substring(modelName.Length - 2, 1))
                {
                    case "S": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_16_BSF; break;
                    case "K": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_16_BKF; break;
                    case "M": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_16_BMF; break;
                }
            }
            else if (modelName == "AORUS 7 9KF" || modelName == "AORUS 7 9MF" || modelName == "AORUS 7 9GF" || modelName == "AORUS 7 BKF" || modelName == "AORUS 7 BMF" || modelName == "AORUS 7 BGF")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel17;
                ComHeader.ComData.bNvPowerCfg = true;
                ComHeader.ComData.bDynamicRefreshRate = true;
                ComHeader.ComData.SettingValue.EyeCare = false;
                ComHeader.ComData.SettingValue.MuxSwitch = true;
                ComHeader.ComData.KeyboardValue.ThreeZoneKb = true;
                ComHeader.ComData.SettingValue.KBPowerSave = true;
                ComHeader.ComData.bS0ixS4Time = true;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                // Middle suffix letter plus the "9" test pick one of six members. The "7" in the
                // prefix is not a 9, so the test only hits the suffix.
                switch (modelName.Substring(modelName.Length - 2, 1))
                {
                    case "K":
                        ComHeader.ComData.ModelName = modelName.Contains("9") ? ComHeader.ENUM_MODEL_NAME.AORUS_7_9KF : ComHeader.ENUM_MODEL_NAME.AORUS_7_BKF;
                        break;
                    case "M":
                        ComHeader.ComData.ModelName = modelName.Contains("9") ? ComHeader.ENUM_MODEL_NAME.AORUS_7_9MF : ComHeader.ENUM_MODEL_NAME.AORUS_7_BMF;
                        break;
                    case "G":
                        ComHeader.ComData.ModelName = modelName.Contains("9") ? ComHeader.ENUM_MODEL_NAME.AORUS_7_9GF : ComHeader.ENUM_MODEL_NAME.AORUS_7_BGF;
                        break;
                }
            }
            else if (modelName == "AORUS 17X AZG" || modelName == "AORUS 17X AXG")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel17;
                ComHeader.ComData.bDynamicRefreshRate = true;
                // Literal generation values from here on, instead of the detection call used by
                // earlier branches.
                ComHeader.ComData.bNewKbPowerSaving = 1;
                ComHeader.ComData.AiNexusValue = new ComHeader.AiNexus();
                ComHeader.ComData.AiNexusValue.PowerGear = ComHeader.ENUM_POWER_GEAR.Auto;
                ComHeader.ComData.AiNexusValue.Boost = true;
                ComHeader.ComData.AiNexusValue.Generator = true;
                ComHeader.ComData.AiNexusValue.Generator_SD = true;
                // The preview generator and SSD cooling follow the test-key check made at the
                // start.
                ComHeader.ComData.AiNexusValue.Generator_SDWebUI = bTestKey;
                ComHeader.ComData.bThermalTpp = true;
                ComHeader.ComData.SettingValue.KBPowerSave = true;
                ComHeader.ComData.SettingValue.DolbyAccess = true;
                CoreFrame.Component.DolbyAccess = true;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                ComHeader.ComData.bS0ixS4Time = true;
                // Only one of the two accepted strings contains "ZG".
                ComHeader.ComData.ModelName = modelName.Contains("ZG") ? ComHeader.ENUM_MODEL_NAME.AORUS_17X_AZG : ComHeader.ENUM_MODEL_NAME.AORUS_17X_AXG;
                ComHeader.ComData.fanAssign.Fan_Number = 4;
                ComHeader.ComData.fanAssign.Fan1Duty = ComHeader.ENUM_FAN_DUTY.Duty1;
                ComHeader.ComData.fanAssign.Fan2Duty = ComHeader.ENUM_FAN_DUTY.Duty1;
                ComHeader.ComData.fanAssign.Fan3Duty = ComHeader.ENUM_FAN_DUTY.Duty2;
                ComHeader.ComData.fanAssign.Fan4Duty = ComHeader.ENUM_FAN_DUTY.Duty2;
                ComHeader.ComData.bSSDCooling = bTestKey;
            }
            else if (modelName == "AORUS 15X ASG" || modelName == "AORUS 15X AKG")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel15;
                ComHeader.ComData.bNvPowerCfg = true;
                ComHeader.ComData.bDynamicRefreshRate = true;
                ComHeader.ComData.bNewKbPowerSaving = 1;
                // This branch leaves PowerGear at whatever new AiNexus() gives it, while its
                // sibling branches set it to Auto.
                ComHeader.ComData.AiNexusValue = new ComHeader.AiNexus();
                ComHeader.ComData.AiNexusValue.Boost = true;
                ComHeader.ComData.AiNexusValue.Generator = true;
                ComHeader.ComData.AiNexusValue.Generator_SD = true;
                ComHeader.ComData.AiNexusValue.Generator_SDWebUI = bTestKey;
                ComHeader.ComData.SettingValue.KBPowerSave = true;
                ComHeader.ComData.SettingValue.DolbyAccess = true;
                CoreFrame.Component.DolbyAccess = true;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                ComHeader.ComData.bS0ixS4Time = true;
                ComHeader.ComData.ModelName = modelName.Contains("SG") ? ComHeader.ENUM_MODEL_NAME.AORUS_15X_ASG : ComHeader.ENUM_MODEL_NAME.AORUS_15X_AKG;
            }
            else if (modelName == "AORUS 17 BSG" || modelName == "AORUS 17 BKG")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel17;
                ComHeader.ComData.bDynamicRefreshRate = true;
                ComHeader.ComData.bNewKbPowerSaving = 2;
                ComHeader.ComData.bNvPowerCfg = true;
                ComHeader.ComData.AiNexusValue = new ComHeader.AiNexus();
                ComHeader.ComData.AiNexusValue.PowerGear = ComHeader.ENUM_POWER_GEAR.Auto;
                ComHeader.ComData.AiNexusValue.Boost = true;
                ComHeader.ComData.AiNexusValue.Generator = true;
                ComHeader.ComData.AiNexusValue.Generator_SD = true;
                ComHeader.ComData.AiNexusValue.Generator_SDWebUI = bTestKey;
                ComHeader.ComData.SettingValue.DolbyAccess = true;
                CoreFrame.Component.DolbyAccess = true;
                ComHeader.ComData.SettingValue.KBPowerSave = true;
                ComHeader.ComData.KeyboardValue.ThreeZoneKb = true;
                ComHeader.ComData.bS0ixS4Time = true;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                ComHeader.ComData.fanAssign.Fan_Number = 3;
                ComHeader.ComData.fanAssign.Fan1Duty = ComHeader.ENUM_FAN_DUTY.Duty1;
                ComHeader.ComData.fanAssign.Fan2Duty = ComHeader.ENUM_FAN_DUTY.Duty1;
                ComHeader.ComData.fanAssign.Fan3Duty = ComHeader.ENUM_FAN_DUTY.Duty2;
                ComHeader.ComData.ModelName = modelName.Contains("SG") ? ComHeader.ENUM_MODEL_NAME.AORUS_17_BSG : ComHeader.ENUM_MODEL_NAME.AORUS_17_BKG;
                ComHeader.ComData.bSSDCooling = bTestKey;
            }
            else if (modelName == "AORUS 15 BSG" || modelName == "AORUS 15 BKG" || modelName == "AORUS 15 BMG")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel15;
                ComHeader.ComData.bDynamicRefreshRate = true;
                ComHeader.ComData.bNewKbPowerSaving = 2;
                ComHeader.ComData.bNvPowerCfg = true;
                ComHeader.ComData.AiNexusValue = new ComHeader.AiNexus();
                ComHeader.ComData.AiNexusValue.PowerGear = ComHeader.ENUM_POWER_GEAR.Auto;
                ComHeader.ComData.AiNexusValue.Boost = true;
                ComHeader.ComData.AiNexusValue.Generator = true;
                ComHeader.ComData.AiNexusValue.Generator_SD = true;
                ComHeader.ComData.AiNexusValue.Generator_SDWebUI = bTestKey;
                ComHeader.ComData.SettingValue.DolbyAccess = true;
                CoreFrame.Component.DolbyAccess = true;
                ComHeader.ComData.SettingValue.KBPowerSave = true;
                ComHeader.ComData.KeyboardValue.ThreeZoneKb = true;
                ComHeader.ComData.bS0ixS4Time = true;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                // Index 10 is the middle suffix letter in these 12-character strings.
                switch (modelName.Substring(10, 1))
                {
                    case "S": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_15_BSG; break;
                    case "K": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_15_BKG; break;
                    case "M": ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_15_BMG; break;
                }
                ComHeader.ComData.bSSDCooling = bTestKey;
            }
            else if (modelName == "AORUS 16X ASG" || modelName == "AORUS 16X AKG" || modelName == "AORUS 16X 9SG" || modelName == "AORUS 16X 9KG")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel16;
                ComHeader.ComData.bNvPowerCfg = true;
                ComHeader.ComData.bDynamicRefreshRate = true;
                ComHeader.ComData.bNewKbPowerSaving = 2;
                ComHeader.ComData.AiNexusValue = new ComHeader.AiNexus();
                ComHeader.ComData.AiNexusValue.PowerGear = ComHeader.ENUM_POWER_GEAR.Auto;
                ComHeader.ComData.AiNexusValue.Boost = true;
                ComHeader.ComData.AiNexusValue.Generator = true;
                ComHeader.ComData.AiNexusValue.Generator_SD = true;
                ComHeader.ComData.AiNexusValue.Generator_SDWebUI = bTestKey;
                ComHeader.ComData.SettingValue.EyeCare = false;
                ComHeader.ComData.SettingValue.KBPowerSave = true;
                ComHeader.ComData.SettingValue.DolbyAccess = true;
                CoreFrame.Component.DolbyAccess = true;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                ComHeader.ComData.KeyboardValue.Macro = true;
                ComHeader.ComData.KeyboardValue.ThreeZoneKb = true;
                ComHeader.ComData.bS0ixS4Time = true;
                // Index 10 is the series character ("A" or "9"), and "SG" separates the two
                // suffixes within a series.
                if (modelName.Substring(10, 1) == "A")
                {
                    ComHeader.ComData.ModelName = modelName.Contains("SG") ? ComHeader.ENUM_MODEL_NAME.AORUS_16X_ASG : ComHeader.ENUM_MODEL_NAME.AORUS_16X_AKG;
                }
                else if (modelName.Substring(10, 1) == "9")
                {
                    ComHeader.ComData.ModelName = modelName.Contains("SG") ? ComHeader.ENUM_MODEL_NAME.AORUS_16X_9SG : ComHeader.ENUM_MODEL_NAME.AORUS_16X_9KG;
                }
                ComHeader.ComData.bSSDCooling = bTestKey;
            }
            else if (modelName == "AORUS 16X 2SG" || modelName == "AORUS 16X 2KG")
            {
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel16;
                ComHeader.ComData.bNvPowerCfg = true;
                ComHeader.ComData.bDynamicRefreshRate = true;
                ComHeader.ComData.bNewKbPowerSaving = 2;
                ComHeader.ComData.AiNexusValue = new ComHeader.AiNexus();
                ComHeader.ComData.AiNexusValue.Boost = true;
                ComHeader.ComData.AiNexusValue.Generator = true;
                ComHeader.ComData.AiNexusValue.Generator_SD = true;
                ComHeader.ComData.SettingValue.EyeCare = false;
                ComHeader.ComData.SettingValue.KBPowerSave = true;
                ComHeader.ComData.SettingValue.DolbyAccess = true;
                CoreFrame.Component.DolbyAccess = true;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                ComHeader.ComData.bS0ixS4Time = true;
                ComHeader.ComData.ModelName = modelName.Contains("SG") ? ComHeader.ENUM_MODEL_NAME.AORUS_16X_2SG : ComHeader.ENUM_MODEL_NAME.AORUS_16X_2KG;
            }
            else if (modelName == "Lunar 14")
            {
                // This branch turns off bAiBoost before the constructor reads it, so no settings
                // page is created. It maps to the ModelName member for which the constructor
                // clears the fan, recovery and update capabilities.
                CoreX14.ReScanDevs();
                ComHeader.ComData.Manufacture = ComHeader.MANUFACTURE.Default;
                ComHeader.ComData.PanelSize = ComHeader.ENUM_PANEL.Panel14;
                ComHeader.ComData.bAiBoost = false;
                ComHeader.ComData.bPantone = false;
                ComHeader.ComData.bCpuConfigDown = true;
                ComHeader.ComData.KeyboardValue.OnlyWhite = true;
                ComHeader.ComData.KeyboardValue.Macro = false;
                ComHeader.ComData.bOnboardRam = true;
                ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                ComHeader.ComData.bNewKbPowerSaving = CoreX14.NewGenKeyboardPowerSaving();
                ComHeader.ComData.SettingValue.ChargeMode = false;
                ComHeader.ComData.SettingValue.KBPowerSave = true;
                ComHeader.ComData.SettingValue.EyeCare = false;
                ComHeader.ComData.SettingValue.Bluetooth = false;
                ComHeader.ComData.SettingValue.NVCtrlPanel = false;
                ComHeader.ComData.SettingValue.OledCare = true;
                ComHeader.ComData.SettingValue.Wireless = false;
                ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.AORUS_15K_SE3;
            }
            else
            {
                // Any model string not matched exactly above ends here, and the constructor stops
                // right after GetModelString.
                ComHeader.ComData.ModelName = ComHeader.ENUM_MODEL_NAME.ModelnotSupport;
            }

            if (ComHeader.ComData.ModelName != ComHeader.ENUM_MODEL_NAME.ModelnotSupport)
            {
                // Makes sure the per-user settings key exists before later code reads or writes
                // it.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(ComHeader.ComData.regPath);
                if (key == null)
                {
                    Registry.CurrentUser.CreateSubKey(ComHeader.ComData.regPath).Close();
                }
                else
                {
                    key.Close();
                }

                // CColor fills PanelHwID through the ref parameter; the checks below compare it
                // with fixed panel IDs.
                new CColor(ref ComHeader.ComData.PanelHwID);
                if (ComHeader.ComData.bPantone)
                {
                    // On the listed panels bPantone is turned off again even though the model
                    // branch enabled it.
                    if (ComHeader.ComData.PanelHwID == "AUO229C" || ComHeader.ComData.PanelHwID == "AUOA19D" || ComHeader.ComData.PanelHwID == "CMNAD01")
                    {
                        ComHeader.ComData.bPantone = false;
                    }
                }

                // The listed panels get FnF6 support even when their model branch left it
                // unsupported. A branch that already set Support is not affected.
                if (ComHeader.ComData.FnF6 == ComHeader.FUNCTION_FN_F6.NotSupport && new string[] { "SDCA029", "SDC4143", "SDC416B", "SDC415C", "SDC415F", "AUOA19D", "CMNAD01" }.Contains(ComHeader.ComData.PanelHwID))
                {
                    ComHeader.ComData.FnF6 = ComHeader.FUNCTION_FN_F6.Support;
                }

                // The boost folder next to the executable is deleted with all its contents when
                // boost is off for this model.
                string boostPath = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\Lib\\GBT_Notebook\\boost";
                if (!ComHeader.ComData.bAiBoost && Directory.Exists(boostPath))
                {
                    DirectoryInfo boostDir = new DirectoryInfo(boostPath);
                    boostDir.Delete(true);
                }

                // AutoRefreshRateEnabled may wait up to about 61 seconds for the host window, and
                // that wait happens inside the constructor.
                ComHeader.ComData.SettingValue.AutoPanelRefreshRate = AutoRefreshRateEnabled();
            }
            Loggin.Save_to_Log("[NB]Initial Done", ComHeader.ComData.sBiosModelName);
        }

        /// <summary>
        /// Called by the host to show a capability page. Dispatcher.Invoke runs the switch on the
        /// UI thread and blocks the caller until it finishes. Each page case sets the grid margin,
        /// selects the tab and calls MonitorResource so that hardware monitoring matches the
        /// visible page.
        /// </summary>
        public void SyncUI(UI_Ini_Device_Args_Class DevInfo)
        {
            Dispatcher.Invoke(new Action(delegate 
            {
                switch (DevInfo.FunctionPage)
                {
                    case Capability_Keys.General:
                        {
                            nb_grid.Margin = new System.Windows.Thickness(-152, 5, 0, 0);
                            tab_Main.SelectedIndex = (int)TABPage.General;
                            MonitorResource(tab_Main.SelectedIndex);
                            if (ComHeader.ComData.NbCapabilities.AiNexus)
                            {
                                // When PowerGear holds 32677 the audio check is skipped; the same
                                // test appears in the power handlers.
                                if ((int)ComHeader.ComData.AiNexusValue.PowerGear != 32677)
                                {
                                    GeneralVD.checkInboxAudioForAiPowerGear();
                                }
                            }
                        } break;
                    case Capability_Keys.Dashboard:
                        {
                            nb_grid.Margin = new System.Windows.Thickness(-152, 5, 0, 0);
                            tab_Main.SelectedIndex = (int)TABPage.Performance;
                            MonitorResource(tab_Main.SelectedIndex);
                        } break;
                    case Capability_Keys.FanControl:
                        {
                            nb_grid.Margin = new System.Windows.Thickness(5, 0, 0, 0);
                            tab_Main.SelectedIndex = (int)TABPage.FanControl;
                            MonitorResource(tab_Main.SelectedIndex);
                        } break;
                    case Capability_Keys.RGB_Fusion:
                        {
                            nb_grid.Margin = new System.Windows.Thickness(28, 0, 0, 0);
                            tab_Main.SelectedIndex = (int)TABPage.RGBFusion;
                            MonitorResource(tab_Main.SelectedIndex);
                            // The RGB page gets its link to the general page the first time it is
                            // shown, and never again.
                            if (!RGBPage.initGeneral)
                            {
                                RGBPage.initGeneral = true;
                                RGBPage.SetGeneralUI(GeneralVD);
                            }
                        } break;
                    case Capability_Keys.Recovery:
                        {
                            // The disk list is rebuilt before the recovery tab appears, so drives
                            // plugged in meanwhile show up.
                            RecoveryPage.UpdateDiskComboList();
                            nb_grid.Margin = new System.Windows.Thickness(-152, 5, 0, 0);
                            tab_Main.SelectedIndex = (int)TABPage.Recovery;
                            MonitorResource(tab_Main.SelectedIndex);
                        } break;
                    case Capability_Keys.Keyboard_Tool:
                        {
                            nb_grid.Margin = new System.Windows.Thickness(11, 5, 0, 0);
                            tab_Main.SelectedIndex = (int)TABPage.KeyboardTool;
                            MonitorResource(tab_Main.SelectedIndex);
                            KbToolPage.doInitMatrix();
                        } break;
                    case Capability_Keys.Macro:
                        {
                            nb_grid.Margin = new System.Windows.Thickness(11, 5, 0, 0);
                            tab_Main.SelectedIndex = (int)TABPage.Macro;
                            MonitorResource(tab_Main.SelectedIndex);
                            // The macro page is initialised and given this control as its owner
                            // only on its first visit.
                            if (!MacroCenterPage.getInit())
                            {
                                MacroCenterPage.doInit();
                                MacroCenterPage.setNbMain(this);
                            }
                        } break;
                    // No tab change here. MonitorResource with the General index stops hardware
                    // monitoring. The request must carry a "Cap_Update" entry, because the
                    // Dictionary indexer throws when it is missing.
                    case Capability_Keys.Update:
                        {
                            MonitorResource((int)TABPage.General);
                            if (DevInfo.Ext_Desp["Cap_Update"] == "Query")
                            {
                                if (d_update != null)
                                {
                                    d_update.SendUpdateList();
                                }
                            }
                        } break;
                    case Capability_Keys.AiNexus:
                        {
                            // An AiNexus request may carry a "change" entry, such as the values
                            // ReturnMainFrame produces, which tells the AI center which side to
                            // show.
                            if (DevInfo.Ext_Desp.Count != 0)
                            {
                                if (DevInfo.Ext_Desp.ContainsKey("change"))
                                {
                                    TabAiCenter.LeftSideStatus(DevInfo.Ext_Desp["change"]);
                                }
                            }
                            nb_grid.Margin = new System.Windows.Thickness(-152, 5, 0, 0);
                            tab_Main.SelectedIndex = (int)TABPage.AiCenter;
                            MonitorResource(tab_Main.SelectedIndex);
                        } break;
                    default: break;
                }
            }));
        }

        /// <summary>
        /// Starts hardware monitoring and re-initialises the dashboard on the Performance and
        /// FanControl tabs, and stops it on any other tab. The AI center tab also refreshes its
        /// game list.
        /// </summary>
        private void MonitorResource(int idx)
        {
            if (idx == (int)TABPage.Performance || idx == (int)TABPage.FanControl)
            {
                Dashboard.startHardwareMonitor();
                Dashboard.doInit();
            }
            else
            {
                Dashboard.stopHardwareMointor();
            }

            if (idx == (int)TABPage.AiCenter)
            {
                TabAiCenter.updateGameList();
            }
        }

        /// <summary>
        /// The query text does not change the answer. The result is the selected tab index as
        /// decimal text, for example "2".
        /// </summary>
        public string GetData(string myQuery)
        {
            string RetVal = string.Empty;

            RetVal = tab_Main.SelectedIndex.ToString();
            return RetVal;
        }

        /// <summary>
        /// Null when bAiBoost was false at construction.
        /// </summary>
        public System.Windows.Controls.Page Get_Setting_Page()
        {
            return NbSetting;
        }

        #endregion

        #region "Cloud Matrix"
        /// <summary>
        /// Stopping first makes this a one-time check.
        /// </summary>
        private void OnTickCloudMatrix(object sender, EventArgs e)
        {
            _timerCloudMatrix.Stop();
            if (CloudMatrixService.read_DataSend_registry() != 1) //確認是否有同意使用條款
            {
                CloudMatrixService.query_cloudmatrix_interval2023(false);  //確認版本號
            }

        }
        #endregion

        #region "Triger Plug in Event"
        /// <summary>
        /// The local list shadows the lstEventArgs property, so the stored descriptors stay
        /// unchanged; only the new list goes to device_Plug_Event.
        /// </summary>
        private void devicePlugEvent()
        {
            List<Device_Capability_Desp> lstEventArgs = new List<Device_Capability_Desp>();
           Device_Capability_Desp newDevice = new Device_Capability_Desp();
            newDevice.Support_Flag = (int)(Capability_Keys.General | Capability_Keys.Dashboard | Capability_Keys.FanControl | Capability_Keys.RGB_Fusion | Capability_Keys.Update | Capability_Keys.Macro);
            newDevice.Device_Category_ID = (int)Category_ID.BODY;
            newDevice.Device_ID = 0x1;
            newDevice.Device_Desp_Name = ComHeader.ComData.sBiosModelName;
            newDevice.Ext_Desp = new Dictionary<string, string>();
            newDevice.Ext_Desp.Add("NB EXT", "1");
            lstEventArgs.Add(newDevice);

            device_Plug_Event(lstEventArgs);
        }
        #endregion

        #region "RGB Synchronization"
        /// <summary>
        /// Entry point for each colour the main frame sends while syncing. Colours are dropped
        /// until a keyboard answers; then the path depends on the keyboard generation. NewGen
        /// keyboards use async workers with optional light bar, Classic keyboards use a dedicated
        /// thread guarded by a watchdog, and other keyboards use the NB workers.
        /// </summary>
        public void SyncRGB(uint uiColor)
        {
            #region "Check Keyboard Existence"
            // When no keyboard object exists yet, one initialisation is attempted, and isChecking
            // turns away overlapping callers while it runs. Otherwise, until a keyboard has been
            // found, each call asks whether one answers. Once found, isExistKeyboard stays true.
            if (KeyboardDomainLogic.FusionController.myIteKeyBoard == null && KeyboardDomainLogic.FusionController.myIoneKeyBoard == null)
            {
                if (isChecking)
                {
                    return;
                }
                else
                {
                    isChecking = true;
                    if (KeyboardDomainLogic.FusionController.InitKeyboard())
                    {
                        isExistKeyboard = true;
                    }
                    isChecking = false;
                }
            }
            else if (!isExistKeyboard)
            {
                isExistKeyboard = KeyboardDomainLogic.FusionController.ExistIteOrIoneKeyboard();
            }

            if (!isExistKeyboard)
            {
                return;
            }

            #endregion

            // Eight lowercase hex digits, high byte first. 0x45FF8000 becomes "45ff8000": the
            // first pair is a mode marker and the next three pairs are the channel bytes the
            // workers parse.
            myRgbNew = uiColor.ToString("x8");
            // Second-resolution timestamp. OnTickRgb compares it with timerRgbOld to see whether
            // any colour arrived within the last 15 seconds.
            timerRgbNew = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");

            #region "New Gen. Lu Rgb Control"
            if (KeyboardDomainLogic.FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.NewGen)
            {
                // A "45" high byte starts the keyboard's wave effect instead of a static colour.
                // The value is stored in myRgbOld so that the next different colour counts as a
                // change.
                if (myRgbNew.Substring(0, 2) == "45")
                {
                    myRgbOld = myRgbNew;
                    RGBPage.myDiViewModel.AiBoostKeyboardLedControl(-1, -1);
                    isDoingWave = true;
                    if (!KeyboardDomainLogic.FusionController.ExistLightBar())
                    {
                        // Without a light bar, the 38-second repeat timer runs while the wave
                        // plays.
                        _timerRgbSynchWaveRepeat.Start();
                    }
                    return;
                }
                else
                {
                    // Any ordinary colour ends the wave state and stops the repeat timer.
                    if (isDoingWave == true)
                    {
                        _timerRgbSynchWaveRepeat.Stop();
                        isDoingWave = false;
                    }
                }

                #region "LightBar Check"
                // The light bar is probed once. When one exists it is initialised, and the device
                // ID decides whether the peripherals variant is used.
                if (initLightbar == false)
                {
                    initLightbar = true;
                    if (KeyboardDomainLogic.FusionController.ExistLightBar())
                    {
                        isExistLightBar = true;
                        LightbarService.initLightbar();
                        if (KeyboardDomainLogic.FusionController.GetDeviceId().ToUpper() == "7A5A")
                        {
                            isPeripheralsNb = true;
                        }
                    }
                }
                #endregion

                // Only a colour different from the last applied one is sent. The worker task is
                // not awaited, so this call returns at once, and the worker reads myRgbNew when it
                // runs, picking up any newer colour.
                if (myRgbNew != myRgbOld)
                {
                    if (isPeripheralsNb == true)
                    {
                        DoWorkAsyncPeripheralsNb();
                    }
                    else if (isExistLightBar == true)
                    {
                        DoWorkAsyncZoneRgbLightbar();
                    }
                    else
                    {
                        DoWorkAsyncZoneRgb();
                    }
                }
            }
            #endregion

            #region "All White Keyboard control"
            else if (KeyboardDomainLogic.FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.Classic)
            {
                // A Classic keyboard gets one worker thread, which polls myRgbNew; later calls
                // only update the shared fields. The watchdog starts with it, and its first
                // comparison point is set to this call's timestamp.
                if (rgbApiThread == null)
                {
                    rgbApiThread = new Thread(new ThreadStart(allWhiteRgbApiThreadMain));
                    rgbApiThread.Name = "MyNewThread3";
                    // A foreground thread keeps the process alive until it is aborted, which
                    // OnTickRgb or SyncDevice does.
                    rgbApiThread.IsBackground = false;
                    rgbApiThread.Priority = ThreadPriority.Highest;
                    rgbApiThread.Start();

                    _timerRgbSynch.Start();
                    timerRgbOld = timerRgbNew;
                }
            }
            #endregion

            #region "Non YE Control"
            else
            {
                
                // Same one-time light-bar probe as on NewGen keyboards, without the device-ID
                // check.
                if (initLightbar == false)
                {
                    initLightbar = true;
                    if (KeyboardDomainLogic.FusionController.ExistLightBar())
                    {
                        isExistLightBar = true;
                        LightbarService.initLightbar();
                    }
                }

                // Here a "45" value triggers the wave once per distinct value and sets no wave
                // state or timer.
                if (myRgbNew.Substring(0, 2) == "45")
                {
                    if (myRgbNew != myRgbOld)
                    {
                        myRgbOld = myRgbNew;
                        RGBPage.myDiViewModel.AiBoostKeyboardLedControl(-1, -1);
                    }
                }
                else
                {
                    // NB workers use zone argument 1, while the NewGen workers use 10.
                    if (myRgbNew != myRgbOld)
                    {
                        if (isExistLightBar == true)
                        {
                            DoWorkAsyncNbKbLightbar();
                        }
                        else
                        {
                            DoWorkAsyncNbKb();
                        }
                    }
                }

            }
            #endregion
        }

        //NB-KB ASYNC
        private async Task DoWorkAsyncNbKb()
        {
            await Task.Run(() =>
            {
                int xHi1 = Convert.ToInt32(myRgbNew.Substring(2, 2), 16);
                int xHi2 = Convert.ToInt32(myRgbNew.Substring(4, 2), 16);
                int xHi3 = Convert.ToInt32(myRgbNew.Substring(6, 2), 16);

                myRgbOld = myRgbNew;
                RGBPage.setSynchZoneColor(1, xHi1, xHi2, xHi3, 50);
            });
        }

        //NB-KB ASYNC w Lightbar
        private async Task DoWorkAsyncNbKbLightbar()
        {
            await Task.Run(() =>
            {
                int xHi1 = Convert.ToInt32(myRgbNew.Substring(2, 2), 16);
                int xHi2 = Convert.ToInt32(myRgbNew.Substring(4, 2), 16);
                int xHi3 = Convert.ToInt32(myRgbNew.Substring(6, 2), 16);

                myRgbOld = myRgbNew;
                RGBPage.setSynchZoneColor(1, xHi1, xHi2, xHi3, 50);
                LightbarService.SetZoneColorsLightBar_Nb(xHi1, xHi2, xHi3);
            });
        }

        //ZONERGB ASYNC
        private async Task DoWorkAsyncZoneRgb()
        {
            await Task.Run(() =>
            {
                int xHi1 = Convert.ToInt32(myRgbNew.Substring(2, 2), 16);
                int xHi2 = Convert.ToInt32(myRgbNew.Substring(4, 2), 16);
                int xHi3 = Convert.ToInt32(myRgbNew.Substring(6, 2), 16);

                myRgbOld = myRgbNew;
                RGBPage.setSynchZoneColor(10, xHi1, xHi2, xHi3, 50);

            });
        }

        //ZONERGB ASYNC w Lightbar
        private async Task DoWorkAsyncZoneRgbLightbar()
        {
            await Task.Run(() =>
            {
                int xHi1 = Convert.ToInt32(myRgbNew.Substring(2, 2), 16);
                int xHi2 = Convert.ToInt32(myRgbNew.Substring(4, 2), 16);
                int xHi3 = Convert.ToInt32(myRgbNew.Substring(6, 2), 16);

                myRgbOld = myRgbNew;
                RGBPage.setSynchZoneColor(10, xHi1, xHi2, xHi3, 50);
                LightbarService.SetZoneColorsLightBar(xHi1, xHi2, xHi3);

            });
        }
        //Peripherals Nb ASYNC
        private async Task DoWorkAsyncPeripheralsNb()
        {
            await Task.Run(() =>
            {
                int xHi1 = Convert.ToInt32(myRgbNew.Substring(2, 2), 16);
                int xHi2 = Convert.ToInt32(myRgbNew.Substring(4, 2), 16);
                int xHi3 = Convert.ToInt32(myRgbNew.Substring(6, 2), 16);

                myRgbOld = myRgbNew;
                RGBPage.setSynchZoneColor(10, xHi1, xHi2, xHi3, 50);
                LightbarService.SetZoneColorsLightBar_Peripherals(xHi1, xHi2, xHi3);
            });
        }
            
        /// <summary>
        /// One-second timer tick that ends the wave state and stops the timer, so it runs once per
        /// start.
        /// </summary>
        private void OnTickRgbWave(object sender, EventArgs e)
        {
            _timerRgbSynchWave.Stop();
            isDoingWave = false;
        }

        /// <summary>
        /// The tick only stops the timer.
        /// </summary>
        private void OnTickRgbWaveRepeat(object sender, EventArgs e)
        {
            _timerRgbSynchWaveRepeat.Stop();
        }

        /// <summary>
        /// Sends the parsed colour to the light bar through FusionLightService. It leaves myRgbOld
        /// untouched, so it does not count as applying the colour.
        /// </summary>
        private async Task DoWorkAsync()
        {
            await Task.Run(() =>
            {
                int xHi1 = Convert.ToInt32(myRgbNew.Substring(2, 2), 16);
                int xHi2 = Convert.ToInt32(myRgbNew.Substring(4, 2), 16);
                int xHi3 = Convert.ToInt32(myRgbNew.Substring(6, 2), 16);
                KeyboardDomainLogic.FusionLightService.SetZoneColorsLightBar(xHi1, xHi2, xHi3);
            });
        }

        /// <summary>
        /// Polling loop that runs every 10 ms. A changed colour is sent to zone 10 unless a wave is
        /// playing. After more than 80 idle passes the colour is sent again: black is sent once and
        /// then parked on the "11111111" sentinel, while other colours are re-sent along with the
        /// light bar. Exceptions are caught per pass so the loop keeps running.
        /// </summary>
        private void zoneRgbApiThreadMain()
        {
            while (true)
            {
                try
                {
                    if (myRgbNew != myRgbOld)
                    {
                        // A real change restarts the idle count, so the refresh below only fires
                        // after about 0.8 s without new colours.
                        mySynchCount = 0;
                        mx1 = myRgbNew.Substring(2, 2);
                        int xHi1 = Convert.ToInt32(mx1, 16);
                        mx2 = myRgbNew.Substring(4, 2);
                        int xHi2 = Convert.ToInt32(mx2, 16);
                        mx3 = myRgbNew.Substring(6, 2);
                        int xHi3 = Convert.ToInt32(mx3, 16);

                        if (isDoingWave == false)
                        {
                            RGBPage.setSynchZoneColor(10, xHi1, xHi2, xHi3, 50);
                        }
                        myRgbOld = myRgbNew;
                    }


                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }

                mySynchCount++;

                System.Threading.Thread.Sleep(10);

                // More than 80 idle passes, about 0.8 s plus the time of the calls.
                if (mySynchCount > 80)
                {
                    // Black is sent once. Setting both fields to the sentinel stops further
                    // changes and refreshes until a new colour arrives, because the refresh below
                    // skips when myRgbOld is the sentinel.
                    if (myRgbNew == "00000000")
                    {
                        try
                        {
                            RGBPage.setSynchZoneColor(10, 0, 0, 0, 50);
                            mySynchCount = 0;
                            myRgbNew = "11111111";
                            myRgbOld = myRgbNew;
                        }
                        catch { }
                    }
                    else
                    {
                        try
                        {
                            // Setting myRgbOld to the sentinel makes the very next pass see a
                            // change, so each refresh sends the keyboard colour twice about 10 ms
                            // apart and resets the counter again.
                            if (isDoingWave == false && myRgbOld != "11111111")
                            {
                                mx1 = myRgbNew.Substring(2, 2);
                                int xHi1 = Convert.ToInt32(mx1, 16);
                                mx2 = myRgbNew.Substring(4, 2);
                                int xHi2 = Convert.ToInt32(mx2, 16);
                                mx3 = myRgbNew.Substring(6, 2);
                                int xHi3 = Convert.ToInt32(mx3, 16);
                                RGBPage.setSynchZoneColor(10, xHi1, xHi2, xHi3, 50);
                                mySynchCount = 0;
                                myRgbOld = "11111111";

                                if (isPeripheralsNb == true)
                                {
                                    LightbarService.SetZoneColorsLightBar_Peripherals(xHi1, xHi2, xHi3);
                                }
                                else if (FusionService.doLightbarSynch == true)
                                {
                                    LightbarService.SetZoneColorsLightBar(xHi1, xHi2, xHi3);
                                }
                                myRgbOldLightbar = myRgbNew;
                            }
                        }
                        catch
                        {

                        }
                    }


                }

                // The counter only grows this far while refreshes are skipped, for example during
                // a wave or after black; wrapping keeps it from overflowing.
                if (mySynchCount > 9000000)
                {
                    mySynchCount = 0;
                }
            }
        }

        /// <summary>
        /// Light-bar loop that runs every 20 ms. It compares against myRgbOldLightbar, so it moves
        /// independently of the keyboard loops and sends each new colour to the standard light bar
        /// once.
        /// </summary>
        private void zoneRgbApiThreadMainLightbar()
        {
            while (true)
            {
                try
                {
                    if (myRgbNew != myRgbOldLightbar)
                    {
                        mx1 = myRgbNew.Substring(2, 2);
                        int xHi1 = Convert.ToInt32(mx1, 16);
                        mx2 = myRgbNew.Substring(4, 2);
                        int xHi2 = Convert.ToInt32(mx2, 16);
                        mx3 = myRgbNew.Substring(6, 2);
                        int xHi3 = Convert.ToInt32(mx3, 16);
                        LightbarService.SetZoneColorsLightBar(xHi1, xHi2, xHi3);
                        myRgbOldLightbar = myRgbNew;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }

                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Same loop as zoneRgbApiThreadMainLightbar, sending through the NB light-bar call.
        /// </summary>
        private void zoneRgbApiThreadMainLightbar_Nb()
        {
            while (true)
            {
                try
                {
                    if (myRgbNew != myRgbOldLightbar)
                    {
                        mx1 = myRgbNew.Substring(2, 2);
                        int xHi1 = Convert.ToInt32(mx1, 16);
                        mx2 = myRgbNew.Substring(4, 2);
                        int xHi2 = Convert.ToInt32(mx2, 16);
                        mx3 = myRgbNew.Substring(6, 2);
                        int xHi3 = Convert.ToInt32(mx3, 16);
                        LightbarService.SetZoneColorsLightBar_Nb(xHi1, xHi2, xHi3);
                        myRgbOldLightbar = myRgbNew;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }

                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Same loop again, using the peripherals light-bar call.
        /// </summary>
        private void zoneRgbApiThreadMainLightbar_Peripherals()
        {
            while (true)
            {
                try
                {
                    if (myRgbNew != myRgbOldLightbar)
                    {
                        mx1 = myRgbNew.Substring(2, 2);
                        int xHi1 = Convert.ToInt32(mx1, 16);
                        mx2 = myRgbNew.Substring(4, 2);
                        int xHi2 = Convert.ToInt32(mx2, 16);
                        mx3 = myRgbNew.Substring(6, 2);
                        int xHi3 = Convert.ToInt32(mx3, 16);
                        LightbarService.SetZoneColorsLightBar_Peripherals(xHi1, xHi2, xHi3);
                        myRgbOldLightbar = myRgbNew;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }

                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Classic loop that runs every 10 ms. Only the third channel byte is used, as the level
        /// for zone 1 with the other arguments at 0: "00000080" becomes setSynchZoneColor(1, 0, 0,
        /// 128, 0). The first two bytes are still parsed into the shared fields.
        /// </summary>
        private void allWhiteRgbApiThreadMain()
        {
            while (true)
            {
                try
                {
                    if (xHiRgb != -1)
                    {
                        xHiRgb = -1;
                    }

                    if (myRgbNew != myRgbOld)
                    {
                        mx1 = myRgbNew.Substring(2, 2);
                        int xHi1 = Convert.ToInt32(mx1, 16);
                        xHiRgb = xHi1;
                        mx2 = myRgbNew.Substring(4, 2);
                        int xHi2 = Convert.ToInt32(mx2, 16);
                        xHi2Rgb = xHi2;
                        mx3 = myRgbNew.Substring(6, 2);
                        int xHi3 = Convert.ToInt32(mx3, 16);
                        xHi3Rgb = xHi3;
                        RGBPage.setSynchZoneColor(1, 0, 0, xHi3Rgb, 0);
                        myRgbOld = myRgbNew;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Same structure as zoneRgbApiThreadMain but for zone 1. Black is sent to the zone index
        /// FusionService holds, and refreshes re-send the stored channel fields and update the NB
        /// light bar.
        /// </summary>
        private void RgbApiThreadMain()
        {
            while (true)
            {
                try
                {
                    if (myRgbNew != myRgbOld)
                    {
                        mySynchCount = 0;
                        mx1 = myRgbNew.Substring(2, 2);
                        int xHi1 = Convert.ToInt32(mx1, 16);
                        xHiRgb = xHi1;
                        mx2 = myRgbNew.Substring(4, 2);
                        int xHi2 = Convert.ToInt32(mx2, 16);
                        xHi2Rgb = xHi2;
                        mx3 = myRgbNew.Substring(6, 2);
                        int xHi3 = Convert.ToInt32(mx3, 16);
                        xHi3Rgb = xHi3;
                        RGBPage.setSynchZoneColor(1, xHiRgb, xHi2Rgb, xHi3Rgb, 50);
                        myRgbOld = myRgbNew;
                    }


                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }

                mySynchCount++;

                System.Threading.Thread.Sleep(10);

                if (mySynchCount > 80)
                {
                    if (myRgbNew == "00000000")
                    {
                        try
                        {
                            RGBPage.setSynchZoneColor((int)ucNotebook.Service.FusionService.myZoneRgbIndex, 0, 0, 0, 50);

                            mySynchCount = 0;
                            myRgbNew = "11111111";
                            myRgbOld = myRgbNew;
                        }
                        catch { }
                    }
                    else
                    {
                        try
                        {
                            if (isDoingWave == false && myRgbOld != "11111111")
                            {
                                mx1 = myRgbNew.Substring(2, 2);
                                int xHi1 = Convert.ToInt32(mx1, 16);
                                mx2 = myRgbNew.Substring(4, 2);
                                int xHi2 = Convert.ToInt32(mx2, 16);
                                mx3 = myRgbNew.Substring(6, 2);
                                int xHi3 = Convert.ToInt32(mx3, 16);
                                RGBPage.setSynchZoneColor(1, xHiRgb, xHi2Rgb, xHi3Rgb, 50);
                                mySynchCount = 0;
                                myRgbOld = "11111111";
                                LightbarService.SetZoneColorsLightBar_Nb(xHi1, xHi2, xHi3);
                                myRgbOldLightbar = myRgbNew;
                            }
                        }
                        catch
                        {

                        }
                    }
                }

                if (mySynchCount > 9000000)
                {
                    mySynchCount = 0;
                }
            }
        }

        /// <summary>
        /// Runs every 15 seconds while the Classic worker exists. If no SyncRGB call changed the
        /// timestamp since the last tick, the timer stops and the worker threads are aborted;
        /// otherwise the new timestamp becomes the comparison point. Example: a colour at second 0
        /// starts everything, a colour at second 7 keeps it alive at second 15, and with no further
        /// colours it stops at second 30.
        /// </summary>
        private void OnTickRgb(object sender, EventArgs e)
        {
            if (timerRgbOld == timerRgbNew)
            {
                this._timerRgbSynch.Stop();
                if (rgbApiThread != null)
                {
                    rgbApiThread.Abort();
                    rgbApiThread = null;
                    if (rgbApiThreadLightbar != null)
                    {
                        rgbApiThreadLightbar.Abort();
                        rgbApiThreadLightbar = null;
                    }
                }
            }
            else
            {
                timerRgbOld = timerRgbNew;
            }

        }

        /// <summary>
        /// A non-empty list starts syncing and an empty list stops it. On a NewGen keyboard,
        /// starting saves the keyboard power mode and schedules the 20-second adjustment. Stopping
        /// undoes that adjustment, switches RGBPage sync off and ends the Classic threads.
        /// </summary>
        public void SyncDevice(List<GBT_Comm_Fun.Device_Sync_Info> ltDevInfo)
        {
            bool isSync = false;
            foreach (GBT_Comm_Fun.Device_Sync_Info synDevInfo in ltDevInfo)
            {
                Console.WriteLine("Device: " + synDevInfo.Device_Category_ID.ToString() + ";  Function: " + synDevInfo.Support_Flag.ToString() + ";  Device ID: " + synDevInfo.Device_ID.ToString());
                isSync = true;
            }
            if (isSync == true)
            {
                if (KeyboardDomainLogic.FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.NewGen)	
                {
                    myPowerSwitchMode = KeyboardDomainLogic.FusionController.GetKeyboardModePowerOnOff();
                    _timerPowerSwitchDuringSyncing.Start();
                }
                RGBPage.SynchOnOff(true);
                isSyncing = true;
            }
            else
            {
                isSyncing = false;
                _timerRgbSynchWaveRepeat.Stop();
                RGBPage.SynchOnOff(false);
                if (KeyboardDomainLogic.FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.NewGen)	
                {                    
                    _timerPowerSwitchDuringSyncing.Stop();
                    if (myPowerSwitchMode == 0)
                    {
                        // Puts the one-minute backlight mode back to 0 if
                        // OnTickPowerSwitchDuringSyncing may have set it to 1 while syncing.
                        KeyboardDomainLogic.FusionController.SetKeyboardBackLightOneMinuteMode(0);
                    }

                }
                try
                {
                    if (rgbApiThread != null)
                    {
                        rgbApiThread.Abort();
                        rgbApiThread = null;
                        if (rgbApiThreadLightbar != null)
                        {
                            rgbApiThreadLightbar.Abort();
                            rgbApiThreadLightbar = null;
                        }
                    }
                    // Clearing the last-applied values makes the first colour of a new sync
                    // session apply even if it equals the last one.
                    myRgbOld = string.Empty;
                    myRgbOldLightbar = string.Empty;

                }
                catch { }
            }
        }
        /// <summary>
        /// One-time tick. If the keyboard's saved power mode was 0, the one-minute backlight mode
        /// is switched to 1 for the rest of the sync session.
        /// </summary>
        private void OnTickPowerSwitchDuringSyncing(object sender, EventArgs e)
        {
            _timerPowerSwitchDuringSyncing.Stop();
            if (myPowerSwitchMode == 0)
            {
                KeyboardDomainLogic.FusionController.SetKeyboardBackLightOneMinuteMode(1);
            }
        }
        #endregion

        #region "Usb/Plug in Event"
        /// <summary>
        /// Returns false and a null descriptor whatever the path, so this control claims no USB
        /// device.
        /// </summary>
        public bool CheckUSBDeviceOwner(out GBT_Comm_Fun.Device_Capability_Desp devInfo, string devpath)
        {
            bool bResult = false;
            devInfo = null;

            return bResult;
        }

        /// <summary>
        /// Runs the recovery page's USB refresh on a thread-pool task; the WM_DEVICECHANGE handler
        /// calls it without awaiting.
        /// </summary>
        public async Task USBDeviceChange()
        {
            await Task.Factory.StartNew(() =>
            {
                RecoveryPage.usbChange();
            });
        }
        #endregion

        /// <summary>
        /// Maps the UI language to a supported culture. Unlisted languages and "ro" fall back to
        /// "en-US", and Chinese keeps the full culture name, such as "zh-TW", so that regional
        /// variants stay apart.
        /// </summary>
        private void SetMultiLang()
        {
            string culture = "en-US";
            switch (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
            {
                case "ko":
                    culture = "ko-KR";
                    break;
                case "ja":
                    culture = "ja-JP";
                    break;
                case "fr":
                    culture = "fr-FR";
                    break;
                case "de":
                    culture = "de-DE";
                    break;
                case "ro":
                    culture = "en-US";
                    break;
                case "ru":
                    culture = "ru-RU";
                    break;
                case "es":
                    culture = "es-ES";
                    break;
                case "en":
                    culture = "en-US";
                    break;
                case "zh":
                    culture = System.Globalization.CultureInfo.CurrentUICulture.Name;
                    break;
                default:
                    culture = "en-US";
                    break;

            }
            UICulture(culture);
        }
        /// <summary>
        /// Sends the culture to each enabled page. Some pages are skipped when their m_Lang already
        /// matches, so calling this again with the same culture does not reload them.
        /// </summary>
        public void UICulture(string CurrentUICulture)
        {
            if (ComHeader.ComData.NbCapabilities.General)
            {
                GeneralVD.UICulture(CurrentUICulture);
            }

            if (ComHeader.ComData.NbCapabilities.Dashboard)
            {
                Dashboard.UICulture(CurrentUICulture);
            }

            if (ComHeader.ComData.NbCapabilities.FanControl)
            {
                if (FanControl.m_Lang != CurrentUICulture)
                    FanControl.UICulture(CurrentUICulture);
            }

            if (ComHeader.ComData.NbCapabilities.Recovery)
            {
                if (RecoveryPage.m_Lang != CurrentUICulture)
                    RecoveryPage.UICulture(CurrentUICulture);
            }

            if (ComHeader.ComData.NbCapabilities.RgbFusion)
            {
                RGBPage.UICulture(CurrentUICulture);
            }

            if (ComHeader.ComData.NbCapabilities.Macro)
            {
                MacroCenterPage.UICulture(CurrentUICulture);
            }

            if (ComHeader.ComData.NbCapabilities.KeyboardTool)
            {
                KbToolPage.UICulture(CurrentUICulture);
            }

            if (NbSetting != null)
            {
                if (NbSetting.m_Lang != CurrentUICulture)
                    NbSetting.UICulture(CurrentUICulture);
            }

            if (ComHeader.ComData.NbCapabilities.AiNexus)
            {
                if (TabAiCenter.m_Lang != CurrentUICulture)
                {
                    TabAiCenter.UICulture(CurrentUICulture);
                }
                
            }

        }

        #region "IXTELIO_IKB_API64.dll"
        /// <summary>
        /// Gives the general page the host window handle for its keyboard setup; OnTickFindParent
        /// calls this on every tick.
        /// </summary>
        public void init_Hid_Keyboard(IntPtr iptrHandel)
        {
            GeneralVD.initKeyboard(iptrHandel);
        }
        #endregion

        /// <summary>
        /// Worker queued by the display-change handler. A thread other than the first joins the
        /// thread before it, and only the head of rateThread does the work and then removes itself,
        /// so queued refresh changes run one after another. On AC the refresh rate is set for AC.
        /// On DC with a power gear, bRefreshDone is cleared first and the gear waits up to 6
        /// seconds for the display change.
        /// </summary>
        private void SetRefresh_Thread(object oPwrSource)
        {
            SetRefreshParameter refPara = (SetRefreshParameter)oPwrSource;
            int iPwrSource = refPara.powerSource;

            for (int i = 0; i < rateThread.Count; i++)
            {
                if (Thread.CurrentThread.ManagedThreadId == rateThread[i].ManagedThreadId && i > 0)
                {
                    rateThread[i - 1].Join();
                    break;
                }
            }
            // After its predecessor removed itself, this thread is the new head. A thread that is
            // not the head at this point does nothing and stays in the list.
            if (Thread.CurrentThread.ManagedThreadId == rateThread[0].ManagedThreadId)
            {
                if (refPara.bBoost2p0 && iPwrSource == 0) //AC
                {
                    tab_Main.Dispatcher.Invoke(new Action(() =>
                    {
                        MonitorResource(tab_Main.SelectedIndex);
                    }));
                    if (ComHeader.ComData.NbCapabilities.AiNexus)
                    {
                        if ((int)ComHeader.ComData.AiNexusValue.PowerGear != 32677)
                        {
                            TabAiCenter.Dispatcher.Invoke(new Action(() =>
                            {
                                TabAiCenter.autoPowerGearAcDc(iPwrSource);
                            }));
                        }
                    }
                }
                if (ComHeader.ComData.bDynamicRefreshRate && GeneralVD.IsPanelRate)
                {
                    if (panelInfo.UserACFeq == 0 || panelInfo.UserDCFeq == 0)
                    {
                        InitPanelInfo(ptrMain);
                    }
                    if (iPwrSource == 0)
                    {
                        ucNotebook.Helper.CCCDAPI.SetMonitorRate(false, ptrMain);
                    }
                    else
                    {
                        if (refPara.bPowerGear)
                        {
                            // Cleared so that the WM_DISPLAYCHANGE caused by the rate switch only
                            // sets it back to true instead of being handled again.
                            bRefreshDone = false;
                        }
                        ucNotebook.Helper.CCCDAPI.SetMonitorRate(true, ptrMain);
                    }
                }
                if (refPara.bBoost2p0 && iPwrSource != 0 && ComHeader.ComData.NbCapabilities.AiNexus && (int)ComHeader.ComData.AiNexusValue.PowerGear != 32677)
                {
                    if (refPara.bDynamicRate)
                    {
                        // Waits up to 20 × 300 ms = 6 s for the display change to set
                        // bRefreshDone, then switches the gear anyway.
                        for (int i = 0; i < 20; i++)
                        {
                            if (bRefreshDone)
                            {
                                break;
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(300);
                            }
                        }
                    }
                    TabAiCenter.Dispatcher.Invoke(new Action(() =>
                    {
                        TabAiCenter.autoPowerGearAcDc(iPwrSource);
                    }));
                }
                rateThread.RemoveAt(0);
            }
        }

        /// <summary>
        /// True when the model supports dynamic refresh and either the "PanelRate" registry value
        /// exists or the panel offers more than one rate. Without that value, it first polls for
        /// the host window once a second, up to 61 tries, about 61 seconds.
        /// </summary>
        private bool AutoRefreshRateEnabled()
        {
            bool bResult = false;
            if (ComHeader.ComData.bDynamicRefreshRate)
            {
                if (!Helper.RegiRdWt.KeyExist(ComHeader.ComData.regPath, "PanelRate"))
                {
                    if (ptrMain == IntPtr.Zero)
                    {
                        int count = 0;
                        while (ptrMain == IntPtr.Zero)
                        {
                            if (count > 60)
                            {
                                break;
                            }
                            // Fills the static ptrMain, which OnTickFindParent also sets.
                            ptrMain = FindWindow(null, "NORRANO CONTROL CENTER");
                            System.Threading.Thread.Sleep(1000);
                            count++;
                        }
                    }
                    if (ucNotebook.Helper.CCCDAPI.MonitorRateMoreThan1(ptrMain))
                    {
                        bResult = true;
                    }
                }
                else
                {
                    bResult = true;
                }
            }
            return bResult;
        }

        #region "Message Collector Function"
        /// <summary>
        /// Receives the host window's messages. It decodes HID hotkeys from WM_INPUT (0x00FF),
        /// power notifications (0x218), display changes (0x7E), device changes (0x219) and the
        /// 0xF060 close code, and passes each to the pages. Every branch logs its own exceptions
        /// instead of letting them reach the host.
        /// </summary>
        public void Message_handler(int message, System.IntPtr wParam, IntPtr lParam)
        {
            if (message == 0x00FF)
            {
                #region "KEYBOARD"
                try
                {
                    // The returning handshake from OnTickFindParent stops the window search. The
                    // same message then continues through the raw-input decoding below.
                    if (_timerFindWindow != null && wParam == (IntPtr)0xFF8C0000 && lParam == (IntPtr)0xFF8C0000)
                    {
                        _timerFindWindow.Stop();
                    }
                    Win32Hid.RAWINPUT1 rawInput;
                    int size = 0;
                    // Two-call pattern: the first call, with a null buffer, only reports the
                    // header size, and a size of 0 ends handling.
                    Helper.Win32Call.GetRawInputData(lParam, Helper.Win32Hid.DataCommand.RID_HEADER, IntPtr.Zero, ref size, Marshal.SizeOf(typeof(Helper.Win32Hid.RawInputHeader)));
                    if (size == 0)
                    {
                        return;
                    }

                    Helper.Win32Call.GetRawInputData(lParam, Helper.Win32Hid.DataCommand.RID_HEADER, out rawInput, ref size, Marshal.SizeOf(typeof(Helper.Win32Hid.RawInputHeader)));

                    if (size == 0)
                    {
                        return;
                    }

                    uint pcbSize = 0;
                    // First call asks for the device name length, second call fills the buffer.
                    Helper.Win32Call.GetRawInputDeviceInfo(rawInput.Header.hDevice, Helper.Win32Call.RawInputDeviceInformationCommand.RIDI_DEVICENAME, IntPtr.Zero, ref pcbSize);
                    if (pcbSize != 0)
                    {
                        // For RIDI_DEVICENAME the length is in characters, so twice that many
                        // bytes holds the UTF-16 name.
                        IntPtr pData = Marshal.AllocHGlobal((int)pcbSize * 2);
                        Helper.Win32Call.GetRawInputDeviceInfo(rawInput.Header.hDevice, Helper.Win32Call.RawInputDeviceInformationCommand.RIDI_DEVICENAME, pData, ref pcbSize);
                        string sR = Marshal.PtrToStringAuto(pData);
                        // Takes "VID_" or "PID_" with four hex digits from the device path. A name
                        // without these markers makes Substring throw, and the outer catch logs
                        // it.
                        int vid_i = sR.IndexOf("VID");
                        string vid = sR.Substring(vid_i, 8).ToUpper();
                        int pid_i = sR.IndexOf("PID");
                        string pid = sR.Substring(pid_i, 8).ToUpper();
                        // Only listed vendor and product pairs go on to hotkey decoding. Input
                        // from any other device frees the buffer and returns. When the name length
                        // is 0 this filter is skipped.
                        if (vid == "VID_1044" || vid == "VID_0414")
                        {
                            if (pid != "PID_7A38" && pid != "PID_7A39" && pid != "PID_7A3A" && pid != "PID_7A3B" && pid != "PID_7A3F" && pid != "PID_7A40" && pid != "PID_7A41" && pid != "PID_7A44" && pid != "PID_7A5A" && pid != "PID_7A45"
                                && pid != "PID_8000" && pid != "PID_8001" && pid != "PID_8002" && pid != "PID_8003" && pid != "PID_8004" && pid != "PID_8005" && pid != "PID_8006" && pid != "PID_8007" && pid != "PID_8008" && pid != "PID_8009"
                                && pid != "PID_8100" && pid != "PID_8101" && pid != "PID_8102" && pid != "PID_8103" && pid != "PID_8104" && pid != "PID_8105")
                            {
                                Marshal.FreeHGlobal(pData);
                                return;
                            }
                        }
                        else if (vid == "VID_04D9")
                        {
                            if (pid != "PID_8008")
                            {
                                Marshal.FreeHGlobal(pData);
                                return;
                            }
                        }
                        else
                        {
                            Marshal.FreeHGlobal(pData);
                            return;
                        }
                        Marshal.FreeHGlobal(pData);
                    }//end-if-getpcbSize

                    uint lParam_Message = 0;
                    size = 0;
                    // Size query for the full input record, which both vendor branches read next.
                    Helper.Win32Call.GetRawInputData(lParam, Helper.Win32Hid.DataCommand.RID_INPUT, IntPtr.Zero, ref size, Marshal.SizeOf(typeof(Helper.Win32Hid.RawInputHeader)));
                    if (ComHeader.ComData.Keyboard_Vender == ComHeader.ENUM_KEYBOARD_VENDER.KB_ITE)
                    {
                        int tmp = size;

                        Helper.Win32Call.GetRawInputData(lParam, Helper.Win32Hid.DataCommand.RID_INPUT, out rawInput, ref size, Marshal.SizeOf(typeof(Helper.Win32Hid.RawInputHeader)));

                        #region "ITE Keyboard Type"

                        lParam_Message = rawInput.Data.Keyboard.Message;
                        // dwType 2 is RIM_TYPEHID. A Makecode of 4 marks the hotkey reports, and
                        // the hotkey code is read from the Message field.
                        if (rawInput.Header.dwType == 2 && rawInput.Data.Keyboard.Makecode == 4)
                        {
                            if (rawInput.Data.Keyboard.Message == (uint)0x84000004)//HKEY_FAN-SPEED
                            {
                                if (ComHeader.ComData.NbCapabilities.FanControl)
                                {
                                    FanControl.Handle_Hokey_event();
                                }

                            }
                            else if (rawInput.Data.Keyboard.Message == (uint)0x7C000004)  //HKEY_WIFI
                            {
                                if (ComHeader.ComData.SettingValue.Wireless)
                                {
                                    GeneralVD.WiFi_HotKey();
                                }
                            }
                            else if (rawInput.Data.Keyboard.Message == (uint)0x7D000004 || rawInput.Data.Keyboard.Message == (uint)0x7E000004)  //HKEY_EYECARE
                            {
                                if (ComHeader.ComData.SettingValue.EyeCare)
                                {
                                    GeneralVD.DisableEyeCare();
                                }
                            }
                            else if (rawInput.Data.Keyboard.Message == (uint)0x80000004)  //HKEY_LCDOFF MUTE
                            {
                                if (ComHeader.ComData.FnF6 == ComHeader.FUNCTION_FN_F6.Support)
                                {
                                    // Locking the workstation runs through the UI dispatcher;
                                    // models without FnF6 support turn the panel off through WMI
                                    // instead.
                                    Dispatcher.Invoke(new Action(() =>
                                    {
                                        Helper.Win32Call.LockWorkStation();
                                    }));
                                }
                                else
                                {
                                    SwitchLCDPower();
                                }
                            }
                            else if (rawInput.Data.Keyboard.Message == (uint)0x90000004)//HKEY_PD_PATCH
                            {
                                // The warm reset runs at most once per 5-second pd_patch window,
                                // because pd_flag stays set until PdPatchOnTick.
                                if (ComHeader.ComData.PDReset && !pd_flag)
                                {
                                    pd_flag = true;
                                    Dispatcher.Invoke(new Action(() =>
                                    {
                                        Helper.CoreX14.PDWarmReset();
                                    }));
                                    this.pd_patch.Start();
                                }
                            }
                            else if (rawInput.Data.Keyboard.Message == (uint)0x00020904 || rawInput.Data.Keyboard.Message == (uint)0x00000104
                                || rawInput.Data.Keyboard.Message == (uint)0x01020904 || rawInput.Data.Keyboard.Message == (uint)0x00200104
                                || rawInput.Data.Keyboard.Message == (uint)0x00190104 || rawInput.Data.Keyboard.Message == (uint)0x00180104
                                || rawInput.Data.Keyboard.Message == (uint)0x02020904 || rawInput.Data.Keyboard.Message == (uint)0x00320104)
                            {
                                // Five of the eight codes map to a backlight level: 0x00320104 to
                                // 100, 0x00200104 to 67, 0x00190104 to 50, 0x00180104 to 30 and
                                // 0x00000104 to 0. The other three pass this check but set
                                // nothing.
                                if (ComHeader.ComData.bAiBoost)
                                {
                                    if (rawInput.Data.Keyboard.Message == (uint)0x00320104)
                                    {
                                        GeneralVD.KeyBacklightSyncHotkey(100);
                                    }
                                    else if (rawInput.Data.Keyboard.Message == (uint)0x00200104)
                                    {
                                        GeneralVD.KeyBacklightSyncHotkey(67);
                                    }
                                    else if (rawInput.Data.Keyboard.Message == (uint)0x00190104)
                                    {
                                        GeneralVD.KeyBacklightSyncHotkey(50);
                                    }
                                    else if (rawInput.Data.Keyboard.Message == (uint)0x00180104)
                                    {
                                        GeneralVD.KeyBacklightSyncHotkey(30);
                                    }
                                    else if (rawInput.Data.Keyboard.Message == (uint)0x00000104)
                                    {
                                        GeneralVD.KeyBacklightSyncHotkey(0);
                                    }
                                }
                            }

                        }
                        #endregion

                    }
                    else if (ComHeader.ComData.Keyboard_Vender == ComHeader.ENUM_KEYBOARD_VENDER.KB_CHICONY)
                    {
                        int tmp1 = size;

                        Helper.Win32Call.GetRawInputData(lParam, Helper.Win32Hid.DataCommand.RID_INPUT, out rawInput, ref size, Marshal.SizeOf(typeof(Helper.Win32Hid.RawInputHeader)));

                        #region "Chicony Keyboard Type"

                        lParam_Message = rawInput.Data.Keyboard.Message;
                        // Same report test as the first vendor branch, but the code is taken apart
                        // byte by byte.
                        if (rawInput.Header.dwType == 2 && rawInput.Data.Keyboard.Makecode == 4)
                        {
                            // BitConverter uses the machine's byte order, little-endian on x86 and
                            // x64, so tx[0] is the lowest byte: 0x84000004 gives {04, 00, 00, 84},
                            // the same fan code the first branch compares whole.
                            byte[] tx = BitConverter.GetBytes(lParam_Message);
                            if (tx[0] == 0x4)
                            {
                                if (tx[1] == 0x00)
                                {
                                    if (tx[2] == 0x00)
                                    {
                                        if (tx[3] == 0x84) //Fan speed.
                                        {
                                            if (ComHeader.ComData.NbCapabilities.FanControl)
                                            {
                                                FanControl.Handle_Hokey_event();
                                            }
                                        }
                                        else if (tx[3] == 0x7c) //Wlan
                                        {
                                            if (ComHeader.ComData.SettingValue.Wireless)
                                            {
                                                GeneralVD.WiFi_HotKey();
                                            }
                                        }
                                        else if (tx[3] == 0x7d || tx[3] == 0x7e) //Hue
                                        {
                                            if (ComHeader.ComData.SettingValue.EyeCare)
                                            {
                                                GeneralVD.DisableEyeCare();
                                            }
                                        }
                                        else if (tx[3] == 0x80) //F6
                                        {
                                            if (ComHeader.ComData.FnF6 == ComHeader.FUNCTION_FN_F6.Support)
                                            {
                                                Dispatcher.Invoke(new Action(() =>
                                                {
                                                    Helper.Win32Call.LockWorkStation();
                                                }));
                                            }
                                            else
                                            {
                                                SwitchLCDPower();
                                            }
                                        }
                                        else if (tx[3] == 0x88)//F7
                                        {
                                            if (ComHeader.ComData.bAiBoost)
                                            {
                                                GeneralVD.HKeyLoop();
                                            }
                                        }
                                        else if (tx[3] == 0x90)//F8
                                        {
                                            if (ComHeader.ComData.PDReset)
                                            {
                                                if (!pd_flag)
                                                {
                                                    pd_flag = true;
                                                    Dispatcher.Invoke(new Action(() =>
                                                    {
                                                        Helper.CoreX14.PDWarmReset();
                                                    }));
                                                    this.pd_patch.Start();
                                                }
                                            }
                                        }

                                    }
                                }
                                else if (tx[1] == 0x01)
                                {
                                    if (ComHeader.ComData.bAiBoost)
                                    {
                                        // The level comes from the third byte; a value not in the
                                        // table stays 0. For 0x00190104, tx is {04, 01, 19, 00}
                                        // and the level is 50.
                                        int value = 0;
                                        switch (tx[2])
                                        {
                                            case 0x00: value = 0; break;
                                            case 0x18: value = 30; break;
                                            case 0x19: value = 50; break;
                                            case 0x20: value = 67; break;
                                            case 0x32: value = 100; break;
                                        }
                                        GeneralVD.KeyBacklightSyncHotkey(value);
                                    }
                                }
                                else if (tx[1] == 0xa0)
                                {
                                    if (tx[2] == 0x00)
                                    {
                                        if (ComHeader.ComData.bAiBoost)
                                        {
                                            int value = 0;
                                            switch (tx[3])
                                            {
                                                case 0x00: value = 0; break;
                                                case 0x18: value = 30; break;
                                                case 0x20: value = 67; break;
                                                case 0x32: value = 100; break;
                                            }
                                            GeneralVD.KeyBacklightSyncHotkey(value);
                                        }
                                    }
                                }
                                else if (tx[1] == 0xa5 || tx[1] == 0xa6)
                                {
                                    if (tx[2] == 0x00)
                                    {
                                        if (ComHeader.ComData.bAiBoost)
                                        {
                                            // The level is the fourth byte times ten, so tx[3] = 7
                                            // gives 70.
                                            int value = tx[3] * 10;
                                            GeneralVD.KeyBacklightSyncHotkey(value);
                                        }
                                    }
                                }
                                else if (tx[1] == 0xa1)
                                {
                                    // tx[3] equal to 3 switches the keyboard effect sync on; any
                                    // other value switches it off.
                                    bool bstatus = tx[3] == 3;
                                    GeneralVD.SyncKbEffectWithHhotkey(bstatus);
                                }
                            }
                            // Every hotkey report of this branch is passed on to the RGB page as
                            // eight hex digits, whether or not a case above matched.
                            RGBPage.SynchHotkey(lParam_Message.ToString("x8"));
                        }
                        #endregion

                    }
                }
                catch (Exception ex)
                {                    
                    Loggin.Save_to_Log("[NB] WM_INPUT error", ex.ToString());
                }

                #endregion
            }

            if (message == 0x218)
            {
                #region "POWERBROADCAST"
                // These power notifications are accepted and ignored.
                if (wParam.ToInt64() == 10 || wParam.ToInt64() == 0 || wParam.ToInt64() == 1)
                {
                    //WM_POWERBROADCAST_BATTERY_CAPACITY_CHANGED_;_WM_POWERSETTINGCHANGE_PERSONALITY_INDEX_CHANGED_;_WM_POWERSETTINGCHANGE_WAKE_UP_IDLE_STATE;
                }
                else if (wParam.ToInt64() == 7 || wParam.ToInt64() == 8)
                {
                    try
                    {                        
                        Loggin.Save_to_Log("[NB] RESUME", "GET");
                        // The resume work runs on a thread-pool task, and DoResume marshals it
                        // back to the UI thread; the task is not awaited.
                        ReasumProcedure();
                    }
                    catch (Exception ex)
                    {
                        Loggin.Save_to_Log("[NB] WM_RESUME error", ex.ToString());
                    }
                }
                else if (wParam.ToInt64() == 0x8013) //WM_POWERBROADCAST_ACDC_POWER_SOURCE_/BATTERY_PERCENTAGE_REMAINING_
                {
                    // lParam points to a POWERBROADCAST_SETTING, whose Data field holds the value
                    // for the setting named by its GUID.
                    ComHeader.POWERBROADCAST_SETTING ps = (ComHeader.POWERBROADCAST_SETTING)Marshal.PtrToStructure(lParam, typeof(ComHeader.POWERBROADCAST_SETTING));
                    // Set before the GUID is checked, so a battery-percentage notification also
                    // leaves the percentage here.
                    pwrSource = ps.Data;
                    if (ps.PowerSetting == CPOWERAPI.GUID_ACDC_POWER_SOURCE)//AC DC
                    {
                        try
                        {
                            if (ComHeader.ComData.NbCapabilities.AiNexus)
                            {
                                if (TabAiCenter != null)
                                {
                                    TabAiCenter.power = pwrSource;
                                }
                            }
                            GeneralVD.power = pwrSource;
                            GeneralVD.AiPowerStatus();
                            if (ComHeader.ComData.NbCapabilities.AiNexus)
                            {
                                FanControl.power = pwrSource;
                                FanControl.PowerTransistion(pwrSource);
                                // With AiNexus the tab's monitoring is re-evaluated after the fan
                                // page has taken the new power source.
                                MonitorResource(tab_Main.SelectedIndex);
                            }

                            SetRefreshParameter paraPack;
                            // For values above 1, the line status from GetPowerSource decides
                            // between AC and DC.
                            if (ps.Data > 1) //if no AC line and no battery, return 0.
                            {
                                CPOWERAPI.SystemPowerStatus sysStatus = new CPOWERAPI.SystemPowerStatus();
                                CPOWERAPI.GetPowerSource(ref sysStatus);

                                if (sysStatus.PowerLineStatus == ComHeader.PowerLineStatus.Online)
                                {
                                    pwrSource = ComHeader.ComData.linePowerStatus.AC;
                                }
                                else
                                {
                                    pwrSource = ComHeader.ComData.linePowerStatus.DC;
                                }
                            }
                            pwr = ps.Data;                            

                            paraPack = new SetRefreshParameter();
                            paraPack.powerSource = pwrSource;
                            paraPack.bPowerGear = false;
                            paraPack.bBoost2p0 = false;
                            paraPack.bDynamicRate = false;

                            if (ComHeader.ComData.bDynamicRefreshRate && GeneralVD.IsPanelRate)
                            {
                                paraPack.bDynamicRate = true;
                            }

                            if (ComHeader.ComData.NbCapabilities.AiNexus)
                            {
                                paraPack.bBoost2p0 = true;
                                if ((int)ComHeader.ComData.AiNexusValue.PowerGear != 32677)
                                {
                                    paraPack.bPowerGear = true;
                                }
                            }

                            // Starting on AC: if a DC worker is still alive the notification is
                            // dropped, and an AC worker that is still running is not started
                            // again. A finished DC worker is cleared first. The worker itself
                            // re-checks the line when it ends and hands over to the DC worker if
                            // power changed meanwhile.
                            if (paraPack.powerSource == ComHeader.ComData.linePowerStatus.AC)
                            {
                                if (powerDCthread == null)
                                {
                                    if (powerACthread == null)
                                    {
                                        powerACthread = new Thread(new ParameterizedThreadStart(powerAC_thread));
                                        powerACthread.Start(paraPack);
                                    }
                                    else if (!powerACthread.IsAlive)
                                    {
                                        powerACthread = new Thread(new ParameterizedThreadStart(powerAC_thread));
                                        powerACthread.Start(paraPack);
                                    }
                                }
                                else if (!powerDCthread.IsAlive)
                                {
                                    powerDCthread = null;
                                    if (powerACthread == null)
                                    {
                                        powerACthread = new Thread(new ParameterizedThreadStart(powerAC_thread));
                                        powerACthread.Start(paraPack);
                                    }
                                    else if (!powerACthread.IsAlive)
                                    {
                                        powerACthread = new Thread(new ParameterizedThreadStart(powerAC_thread));
                                        powerACthread.Start(paraPack);
                                    }
                                }
                            }
                            else
                            {
                                // Mirror of the AC case: a running AC worker blocks a DC start,
                                // and a finished one is cleared first.
                                if (powerACthread == null)
                                {
                                    if (powerDCthread == null)
                                    {
                                        powerDCthread = new Thread(new ParameterizedThreadStart(powerDC_thread));
                                        powerDCthread.Start(paraPack);
                                    }
                                    else if (!powerDCthread.IsAlive)
                                    {
                                        powerDCthread = new Thread(new ParameterizedThreadStart(powerDC_thread));
                                        powerDCthread.Start(paraPack);
                                    }
                                }
                                else if (!powerACthread.IsAlive)
                                {
                                    powerACthread = null;
                                    if (powerDCthread == null)
                                    {
                                        powerDCthread = new Thread(new ParameterizedThreadStart(powerDC_thread));
                                        powerDCthread.Start(paraPack);
                                    }
                                    else if (!powerDCthread.IsAlive)
                                    {
                                        powerDCthread = new Thread(new ParameterizedThreadStart(powerDC_thread));
                                        powerDCthread.Start(paraPack);
                                    }
                                }
                            }

                            // After the first AC/DC notification the AI center's FirstTime flag is
                            // cleared.
                            if (ComHeader.ComData.NbCapabilities.AiNexus)
                            {
                                if (TabAiCenter != null)
                                {
                                    TabAiCenter.FirstTime = false;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Loggin.Save_to_Log("[NB] WM_POWERBROADCAST_ACDC_POWER_SOURCE_ error", ex.ToString());
                        }

                    }
                    else if (ps.PowerSetting == CPOWERAPI.GUID_BATTERY_PERCENTAGE_REMAINING)
                    {
                        try
                        {
                            // For this GUID pwrSource holds the remaining battery percentage.
                            Dashboard.BatteryLevel(pwrSource);
                        }
                        catch (Exception ex)
                        {
                            Loggin.Save_to_Log("[NB] WM_POWERBROADCAST_BATTERY_REMAINING_ error", ex.ToString());
                        }
                    }
                    
                }
                #endregion

                else if (wParam.ToInt64() == 0x0004)
                {
                    #region "SUSPEND"
                    try
                    {
                        Loggin.Save_to_Log("[NB] SUSPEND", "GET");
                        // The suspend work runs synchronously on the UI thread, so the page
                        // finishes before this handler returns.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            GeneralVD.SetSuspend();
                        }));
                    }
                    catch (Exception ex)
                    {
                        Loggin.Save_to_Log("[NB] WM_SUSPEND error", ex.ToString());
                    }
                    #endregion
                }

            }

            if (message == 0x7E)
            {
                #region "DISPLAYCHANGE"
                try
                {                    
                    Loggin.Save_to_Log("[NB] DISPLAYCHANGE", "GET");
                    // A display change caused by the rate switch made by a DC worker only sets
                    // bRefreshDone back to true. Other display changes refresh eye care and, with
                    // dynamic refresh enabled, either queue a rate worker or store the user's
                    // chosen rate.
                    if (bRefreshDone)
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            CPOWERAPI.SystemPowerStatus sysStatus = new CPOWERAPI.SystemPowerStatus();
                            GeneralVD.EyeCareStatus();
                            CPOWERAPI.GetPowerSource(ref sysStatus);
                            SetRefreshParameter paraPack = new SetRefreshParameter();
                            paraPack.bPowerGear = false;
                            paraPack.bBoost2p0 = false;
                            paraPack.bDynamicRate = false;

                            if (ComHeader.ComData.bDynamicRefreshRate && GeneralVD.IsPanelRate)
                            {
                                // If no valid panel info was seen, a refresh worker for the
                                // current power line is queued and started.
                                if (panelInfo.bActive == false)
                                {
                                    //Test whether there is a valid actual panel information after APP is running. if not, all panel rates are 60Hz.abs
                                    rateThread.Add(new Thread(new ParameterizedThreadStart(SetRefresh_Thread)));
                                    if (sysStatus.PowerLineStatus == ComHeader.PowerLineStatus.Online)
                                    {
                                        paraPack.powerSource = ComHeader.ComData.linePowerStatus.AC;
                                        rateThread.Last().Start(paraPack);
                                    }
                                    else
                                    {
                                        paraPack.powerSource = ComHeader.ComData.linePowerStatus.DC;
                                        rateThread.Last().Start(paraPack);
                                    }
                                    // Leaves only the dispatched delegate, not Message_handler.
                                    return;
                                }
                                else
                                {
                                    Dictionary<string, string> newRate = new Dictionary<string, string>();
                                    // If "ACTIVE" or "RATE" is missing or "RATE" is not a number,
                                    // the exception passes through Dispatcher.Invoke to the outer
                                    // catch and is logged.
                                    Helper.CCCDAPI.GetPanelInformation(out newRate);
                                    RegistryKey rKey = Registry.CurrentUser.CreateSubKey(ComHeader.ComData.regPath);
                                    // The current rate is stored as the user's rate for the active
                                    // power source, both in panelInfo and in the per-user registry
                                    // key.
                                    if (newRate["ACTIVE"] == "1")
                                    {
                                        panelInfo.bActive = true;
                                        if (sysStatus.PowerLineStatus == ComHeader.PowerLineStatus.Online)
                                        {
                                            panelInfo.UserACFeq = Int32.Parse(newRate["RATE"]);
                                            rKey.SetValue("UserACRate", panelInfo.UserACFeq);
                                        }
                                        else
                                        {
                                            panelInfo.UserDCFeq = Int32.Parse(newRate["RATE"]);
                                            rKey.SetValue("UserDCRate", panelInfo.UserDCFeq);
                                        }
                                    }
                                    else
                                    {
                                        panelInfo.bActive = false;
                                    }
                                }
                            }
                        }));
                    }
                    else
                    {
                        bRefreshDone = true;
                    }
                }
                catch (Exception ex)
                {
                    Loggin.Save_to_Log("[NB] WM_DISPLAYCHANGE error", ex.ToString());
                }
                #endregion
            }

            if (message == 0x0219) //WM_DEVICECHANGE
            {
                if (ComHeader.ComData.NbCapabilities.Recovery)
                {
                    #region "DEVICECHANGE"
                    try
                    {
                        Loggin.Save_to_Log("[NB] DEVICECHANGE", "GET");
                        Usb_Device_Class.DEV_BROADCAST_HDR bh = (Usb_Device_Class.DEV_BROADCAST_HDR)Marshal.PtrToStructure(lParam, typeof(Usb_Device_Class.DEV_BROADCAST_HDR));
                        // Only device-interface arrivals and removals trigger the recovery page's
                        // USB refresh; other device types are ignored.
                        if (bh.dbch_devicetype == (uint)Usb_Device_Class.DBT_DEVTYP.DBT_DEVTYP_DEVICEINTERFACE)
                        {
                            Usb_Device_Class.DEV_BROADCAST_DEVICEINTERFACE di = (Usb_Device_Class.DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(lParam, typeof(Usb_Device_Class.DEV_BROADCAST_DEVICEINTERFACE));
                            USBDeviceChange();
                        }
                    }
                    catch (Exception ex)
                    {
                        Loggin.Save_to_Log("[NB] WM_WM_DEVICECHANGE error", ex.ToString());
                    }
                    #endregion
                }
            }

            // Releases the pages' monitoring and resources and, if syncing, turns sync off and
            // restores the one-minute backlight mode the same way SyncDevice does.
            if (message == 0xF060)
            {
                #region "SC_Close"
                try
                {
                    Dashboard.stopHardwareMointor();
                    FanControl.DisabledAllResource();
                    GeneralVD.DisabledAllResource();

                    if (isSyncing)
                    {
                        RGBPage.isGccTrayClose = true;
                        RGBPage.SynchOnOff(false);
                        if (KeyboardDomainLogic.FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.NewGen)	
                        {
                            _timerPowerSwitchDuringSyncing.Stop();
                            if (myPowerSwitchMode == 0)
                            {
                                KeyboardDomainLogic.FusionController.SetKeyboardBackLightOneMinuteMode(0);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Loggin.Save_to_Log("[NB] WM_SC_CLOSE error", ex.ToString());
                }

                #endregion
            }
        }
        #endregion

        /// <summary>
        /// True when any Win32_VideoController has a Description containing the searched vendor
        /// word, in any letter case. The power workers poll it to wait for that adapter to appear
        /// or disappear.
        /// </summary>
        public bool getDisplayAdapters_Nvidia()
        {
            bool bResult = false;
            string name;
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController");
            string _result = string.Empty;
            string Status = string.Empty;
            foreach (ManagementObject obj in searcher.Get())
            {
                name = string.Empty;
                Status = string.Empty;
                foreach (PropertyData prop in obj.Properties)
                {
                    if (prop.Name == "Description" && prop.Value.ToString().ToLower().Contains("nvidia"))
                    {
                        name = prop.Value.ToString();
                        bResult = true;
                        break;
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// AC worker. With boost it re-evaluates tab monitoring and switches the AI power gear to
        /// AC. In the AdvancedOptimus mode it then waits up to 40 × 300 ms = 12 s for the adapter
        /// to appear, and it sets the AC refresh rate when dynamic refresh is on.
        /// </summary>
        public void powerAC_thread(Object obj)
        {
            if (((SetRefreshParameter)obj).bBoost2p0)//AC..
            {
                tab_Main.Dispatcher.Invoke(new Action(() =>
                {
                    MonitorResource(tab_Main.SelectedIndex);
                }));
                if (ComHeader.ComData.NbCapabilities.AiNexus)
                {
                    if ((int)ComHeader.ComData.AiNexusValue.PowerGear != 32677)
                    {
                        TabAiCenter.Dispatcher.Invoke(new Action(() =>
                        {
                            TabAiCenter.autoPowerGearAcDc(ComHeader.ComData.linePowerStatus.AC);
                        }));
                        //Wait VGA ready.
                        if ((int)AiCenter.myMode == (int)AiCenter.AiPowerMode.AdvancedOptimus)
                        {
                            for (int i = 0; i < 40; i++)
                            {
                                if (getDisplayAdapters_Nvidia())
                                {
                                    break;
                                }
                                else
                                {
                                    System.Threading.Thread.Sleep(300);
                                }
                            }
                        }
                    }
                }
            }
            if (ComHeader.ComData.bDynamicRefreshRate && GeneralVD.IsPanelRate)
            {
                if (panelInfo.UserACFeq == 0 || panelInfo.UserDCFeq == 0)
                {
                    InitPanelInfo(ptrMain);
                }
                ucNotebook.Helper.CCCDAPI.SetMonitorRate(false, ptrMain);
            }

            //check line powerline to avoid switch power line too fast
            CPOWERAPI.SystemPowerStatus sysStatus = new CPOWERAPI.SystemPowerStatus();
            CPOWERAPI.GetPowerSource(ref sysStatus);
            // If power went to DC while this worker ran, it hands over directly to a new DC worker
            // with the same parameters; otherwise it clears its own field so Message_handler can
            // start the next one.
            if (sysStatus.PowerLineStatus == ComHeader.PowerLineStatus.Offline)
            {
                powerACthread = null;
                powerDCthread = new Thread(new ParameterizedThreadStart(powerDC_thread)); ;
                powerDCthread.Start(obj);
            }
            else
            {
                powerACthread = null;
            }
        }

        /// <summary>
        /// DC worker. It sets the DC refresh rate, clearing bRefreshDone first when a power gear is
        /// involved, waits up to 6 s for the display change, switches the gear to DC, and in the
        /// AdvancedOptimus mode waits up to 12 s for the adapter to disappear.
        /// </summary>
        public void powerDC_thread(Object obj)
        {
            SetRefreshParameter refPara = (SetRefreshParameter)obj; 

            if (ComHeader.ComData.bDynamicRefreshRate && GeneralVD.IsPanelRate)
            {
                if (panelInfo.UserACFeq == 0 || panelInfo.UserDCFeq == 0)
                {
                    InitPanelInfo(ptrMain);
                }
                if (refPara.bPowerGear)
                {
                    bRefreshDone = false;
                }
                ucNotebook.Helper.CCCDAPI.SetMonitorRate(true, ptrMain);
            }

            if (refPara.bBoost2p0 && ComHeader.ComData.NbCapabilities.AiNexus && (int)ComHeader.ComData.AiNexusValue.PowerGear != 32677)
            {
                if (refPara.bDynamicRate)
                {
                    for (int i = 0; i < 20; i++)
                    {
                        if (bRefreshDone)
                        {
                            break;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(300);
                        }
                    }
                }
                TabAiCenter.Dispatcher.Invoke(new Action(() =>
                {
                    TabAiCenter.autoPowerGearAcDc(ComHeader.ComData.linePowerStatus.DC);
                }));
                if ((int)AiCenter.myMode == (int)AiCenter.AiPowerMode.AdvancedOptimus)
                {
                    for (int i = 0; i < 40; i++)
                    {
                        if (!getDisplayAdapters_Nvidia())
                        {
                            break;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(300);
                        }
                    }
                }
            }

            CPOWERAPI.SystemPowerStatus sysStatus = new CPOWERAPI.SystemPowerStatus();
            CPOWERAPI.GetPowerSource(ref sysStatus);
            // Same handover as the AC worker: a return to AC while this ran starts the AC worker
            // with the same parameters.
            if (sysStatus.PowerLineStatus == ComHeader.PowerLineStatus.Online)
            {
                powerDCthread = null;
                powerACthread = new Thread(new ParameterizedThreadStart(powerAC_thread));
                powerACthread.Start(obj);

            }
            else
            {
                powerDCthread = null;
            }
        }

        /// <summary>
        /// async void lets the hotkey handler start the WMI call without waiting; LCDOnOff catches
        /// its own exceptions.
        /// </summary>
        public async void SwitchLCDPower()
        {
            await LCDOnOff();
        }

        /// <summary>
        /// Calls SetBrightnessOff with Data = 1 on the first GB_WMIACPI_Set instance in root\WMI,
        /// with privileges and impersonation enabled. Failures go to the console, and the task
        /// always yields true.
        /// </summary>
        public Task<bool> LCDOnOff()
        {
            return Task.Run(() =>
            {
                ConnectionOptions options = new ConnectionOptions();
                options.EnablePrivileges = true;
                options.Impersonation = ImpersonationLevel.Impersonate;

                ManagementScope scope = new ManagementScope(@"root\WMI", options);

                ManagementPath path = new ManagementPath();
                path.ClassName = "GB_WMIACPI_Set";

                ManagementClass _GB_WMIACPI_Set = new ManagementClass(scope, path, null);
                try
                {
                    ManagementBaseObject wipar1 = _GB_WMIACPI_Set.Methods["SetBrightnessOff"].InParameters;
                    ushort command = 1;
                    wipar1["Data"] = command;
                    foreach (ManagementObject mc in _GB_WMIACPI_Set.GetInstances())
                    {
                        mc.InvokeMethod("SetBrightnessOff", wipar1, null);
                        break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }

                return true;
            });
        }

        /// <summary>
        /// Moves resume handling off the message thread; DoResume then blocks its task until the UI
        /// thread has finished.
        /// </summary>
        public async Task ReasumProcedure()
        {
            await Task.Factory.StartNew(() =>
            {
                DoResume();
            });
        }

        /// <summary>
        /// Restores the enabled pages after resume on the UI thread: fan records, boost state,
        /// keyboard lighting and the AI center.
        /// </summary>
        private void DoResume()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (ComHeader.ComData.NbCapabilities.FanControl)
                {
                    FanControl.GetRecordFromKey();
                }
                if (ComHeader.ComData.bAiBoost)
                {
                    GeneralVD.BoostResume();
                }

                if (ComHeader.ComData.NbCapabilities.RgbFusion)
                {
                    RGBPage.KeyboardResume();
                }

                if (ComHeader.ComData.NbCapabilities.AiNexus)
                {
                    TabAiCenter.doResume();
                }

            }));
        }

        /// <summary>
        /// Turns a page request from a child page into a host event. "3" asks for the update page,
        /// "4" for fan control, and "Power", "Boost" or "Creator" for the AI center with that value
        /// as the "change" entry. Any other text sends a descriptor with no change entry and the
        /// default flag.
        /// </summary>
        private void ReturnMainFrame(object sender, EventArgs e)
        {
            string result = sender.ToString();
            List<GBT_Comm_Fun.Device_Capability_Desp> lstEventArgs = new List<GBT_Comm_Fun.Device_Capability_Desp>();
            GBT_Comm_Fun.Device_Capability_Desp deviceNodes = new GBT_Comm_Fun.Device_Capability_Desp();

            deviceNodes.Device_Category_ID = (int)Category_ID.BODY;
            deviceNodes.Device_ID = 0x1;
            deviceNodes.Device_Desp_Name = ComHeader.ComData.sBiosModelName;
            deviceNodes.Ext_Desp = new Dictionary<string, string>();
            if (result == "3")
            {
                deviceNodes.Support_Flag = (int)GBT_Comm_Fun.Capability_Keys.Update;
                deviceNodes.Ext_Desp.Add("change", "Update");
            }
            else if (result == "4")
            {
                deviceNodes.Support_Flag = (int)GBT_Comm_Fun.Capability_Keys.FanControl;
                deviceNodes.Ext_Desp.Add("change", "FanControl");
            }
            else if (result == "Power" || result == "Boost" || result == "Creator")
            {
                deviceNodes.Support_Flag = (int)GBT_Comm_Fun.Capability_Keys.AiNexus;
                deviceNodes.Ext_Desp.Add("change", result.ToString());
            }
            lstEventArgs.Add(deviceNodes);
            UI_Event(lstEventArgs);
        }

        /// <summary>
        /// The update helper sends the finished descriptor list as sender, and it goes to the host
        /// unchanged.
        /// </summary>
        private void UpdateResult(object sender, EventArgs e)
        {
            List<GBT_Comm_Fun.Device_Capability_Desp> lstEventArgs = (List<GBT_Comm_Fun.Device_Capability_Desp>)sender;
            UI_Event(lstEventArgs);
        }

        /// <summary>
        /// Ends the 5-second PD reset lockout, letting the hotkey reset again.
        /// </summary>
        private void PdPatchOnTick(object sender, EventArgs e)
        {
            pd_patch.Stop();
            pd_flag = false;
        }

        #region For Main Frame
        /// <summary>
        /// Lets the main frame ask whether the keyboard is white-only.
        /// </summary>
        public bool checkAllWhiteKeyboard()
        {
            return ComHeader.ComData.KeyboardValue.OnlyWhite;
        }

        /// <summary>
        /// After syncing, restores the effect saved in the registry, for one keyboard chipset only.
        /// </summary>
        public void UnSynchRgb()
        {
            if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.ITE)
            {
                KeyboardDomainLogic.FusionLightService.SetLightEffectByName(KeyboardDomainLogic.FusionLightService.ConvertTypeString(KeyboardDomainLogic.RgbHelper.readCurrentFusionLightEffectTypeOfRegistry()));
            }
        }

        /// <summary>
        /// Restarts monitoring only on the Performance tab, unlike MonitorResource, which also
        /// covers the fan tab.
        /// </summary>
        public void ResumeDashboardFunction()
        {
            if (tab_Main.SelectedIndex == (int)TABPage.Performance)
            {
                Dashboard.startHardwareMonitor();
            }
        }

        /// <summary>
        /// Handler for NbSetting.AiRestoreEvent; the general page restores its boost profile.
        /// </summary>
        public void RestoreAiProfileSetting(object sender, EventArgs e)
        {
            GeneralVD.RestoreAiBoost();
        }

        /// <summary>
        /// Handler for NbSetting.AiPowerGearRestoreEvent; the general page restores its audio
        /// setting.
        /// </summary>
        public void RestoreAiPowerGearSetting(object sender, EventArgs e)
        {
            GeneralVD.restoreNvAudio();
        }
        #endregion
    }
}
