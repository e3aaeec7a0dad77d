/*
 * Hosts the performance page as a WPF user control. It waits for the tuning engine service, then
 * builds four panels (information, CPU tuning, DDR tuning and system alert) and moves their
 * settings between the panels, the engine objects, the saved profile files and the hardware.
 * Construction runs as a chain of one-shot DispatcherTimers (500 ms, then 200 ms) that check the
 * service and start it if needed. The chain ends in InitObjectsTriggerByRunningEvent on a
 * thread-pool task, and every UI update from that task is queued back through
 * Application.Current.Dispatcher. The m_* fields hold engine and file managers that are created
 * lazily and shared by the read, apply, profile and resume paths. While the control is visible, a
 * repeating hardware-monitor timer refreshes whichever panel the menu bar shows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.Remoting;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using GBT_Comm_Fun;
using Norrano.EasyTune.Common;
using Norrano.EasyTune.Common.Overclock;
using Norrano.EasyTune.Common.Overclock.Memory;
using Norrano.EasyTune.Common.Overclock.QuickBoost;
using Norrano.EasyTune.Common.Overclock.Voltage;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.Engine.EasyTune.Overclock;
using Norrano.Engine.EnvironmentControl.HardwareMonitor;
using Norrano.Engine.ServiceProcess;
using Norrano.IC.Engine.EnvironmentControl.Mainboard;
using Norrano.IC.Engine.Overclock;
using Norrano.IC.Profile;
using MB.TORDARA.EZTune.Languages;
using MB.TORDARA.EZTune.Overclock.BlackList;
using MB.TORDARA.EZTune.Overclock.Rules;
using MB.TORDARA.EZTune.Utilities;
using MB.TORDARA.EZTune.Utilities.Performance;
using Norrano.Processor;
using Norrano.SIV.Profile;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert;
using Norrano.SIV.UnifiedManagement.HardwareMonitor.Alert;
using Norrano.SystemInformation.Mainboard;
using Norrano.SystemManagement;
using EasyTune = Norrano.EasyTune;

namespace MB.TORDARA.EZTune.Overclock
{
    /// <summary>
    /// OverclockGroupPanel.xaml 的互動邏輯
    /// </summary>
    public partial class OverclockGroupPanel : UserControl, IGBT_Usercontrol_Interface, IDisposable
    {
        #region " Constants "

        /// <summary>
        /// 啟動 UserControl 整體建構的間隔秒數 (毫秒)
        /// </summary>
        private const double VAL_DELAY_CONSTRUCT_INTERVAL = 500;

        /// <summary>
        /// 啟動 EasyTune 服務的間隔秒數 (毫秒)
        /// </summary>
        private const double VAL_DELAY_START_SERVICE_INTERVAL = 200;

        /// <summary>
        /// 啟動元件物件初始化的間隔秒數 (毫秒)
        /// </summary>
        private const double VAL_DELAY_INIT_OBJECT_INTERVAL = 200;

        /// <summary>
        /// 啟動 EasyTune 服務的等待秒數
        /// </summary>
        private const double VAL_START_SERVICE_TIMEOUT = 1;

        /// <summary>
        /// 重新取得 HardwareMonitor 資訊的間隔秒數 (毫秒)
        /// </summary>
        private const double VAL_HARDWARE_MONITOR_INTERVAL_MILLISECOND = 3 * 1000;

        /// <summary>
        /// Performance 頁面的 Page Code
        /// </summary>
        private const int VAL_PAGE_PERFORMANCE = 4;

        /// <summary>
        /// 系統控制訊息的 Page Code
        /// </summary>
        private const int VAL_PAGE_SYS_CONTROL = 536;

        /// <summary>
        /// 系統由休眠/睡眠恢復的模式值
        /// </summary>
        private const int VAL_SYSTEM_MODE_RESUME = 7;

        /// <summary>
        /// System Alert 預設的偵測週期
        /// </summary>
        private const int VAL_SYSTEM_ALERT_DEFAULT_CYCLE = 3;

        /// <summary>
        /// System Alert 設定檔的名稱
        /// </summary>
        private const string VAL_SYSTEM_ALERT_FILE_NAME = "SystemAlertConfig";

        /// <summary>
        /// Individual PPT limit 的 application flag
        /// </summary>
        private const int VAL_APP_FLAG_INDIVIDUAL_PPT_LIMIT = 0x8005;

        /// <summary>
        /// TVRM temperature 的 application flag
        /// </summary>
        private const int VAL_APP_FLAG_TVRM_TEMPERATURE = 5;

        /// <summary>
        /// Imax clamp current 的 application flag
        /// </summary>
        private const int VAL_APP_FLAG_IMAX_CLAMP_CURRENT = 6;

        /// <summary>
        /// PPT limit 的預設值
        /// </summary>
        private const uint VAL_PPT_LIMIT_DEFAULT_VALUE = 0x80000000u;
        #endregion

        #region " Dependency Properties "

        /// <summary>
        /// SyncDevice, SyncUI, SyncRGB 都會存取此屬性, for IGBT_Usercontrol_Interface 使用. 
        /// </summary>
        public static readonly DependencyProperty LocaleNameProperty =
            DependencyProperty.Register("LocaleName", typeof(string), typeof(OverclockGroupPanel), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 使用 "IGBT_Usercontrol_Interface" 時需要實作此屬性
        /// </summary>
        public static readonly DependencyProperty lstEventArgsProperty =
            DependencyProperty.Register("lstEventArgs", typeof(List<Device_Capability_Desp>), typeof(OverclockGroupPanel), new PropertyMetadata(null));

        /// <summary>
        /// For IGBT_Usercontrol_Interface 使用. 
        /// </summary>
        public List<Device_Capability_Desp> lstEventArgs
        {
            get
            {
                return (List<Device_Capability_Desp>)GetValue(lstEventArgsProperty);
            }
            set
            {
                SetValue(lstEventArgsProperty, value);
            }
        }
        #endregion

        #region " Events Defined "

        /// <summary>
        /// for IGBT_Usercontrol_Interface 使用. 
        /// <para>一旦觸發設定 (Set) 相對應得設備參數功能時, 便向 Application 發送事件, 參數攜帶新的設定值.</para>
        /// <para>Application 可接此訊息, 再判斷目前選取的設備是否與觸發此事件的設備符合, 予以操控相對應得 UI 介面.</para>
        /// </summary>
        public event GBT_Capability_Event_delegate device_Plug_Event;

        /// <summary>
        /// 當此 UserControl 發生 Click 動作時, 將觸發本事件, 通知管理者 (MainWindow).
        /// <para>亦可用來通知/取得設定值.</para>
        /// </summary>
        public event GBT_Capability_Event_delegate UI_Event;
        #endregion

        #region " Properties "

        /// <summary>
        /// 此 UserControl 完成所有初始化動作
        /// </summary>
        public bool HasLoaded { get; protected set; }

        /// <summary>
        /// UI 主程式所設定的地區內容指標大小寫不分, 合法值為: "zh-TW", "en-US" (Default) 和 "ja-JP"
        /// </summary>
        public string LocaleName
        {
            get
            {
                return (string)GetValue(LocaleNameProperty);
            }
            private set
            {
                SetValue(LocaleNameProperty, value);
            }
        }

        /// <summary>
        /// 檢查物件是否被呼叫 Dispose 或 Close.
        /// <para>(False, default): 尚未</para>
        /// <para>(True): 已經</para>
        /// </summary>
        public bool IsDisposed { get; protected set; }

        /// <summary>
        /// 是否需要判斷 EZTune App 存在. (Default: None).
        /// </summary>
        public EZTuneEvaluateRules CheckItem { get; protected set; }

        /// <summary>
        /// Enable Core Isolation 的警示狀態
        /// </summary>
        public OverclockWarningStages WarningStage { get; protected set; }

        /// <summary>
        /// Setup Profile 的處理原則
        /// </summary>
        private SetupProfilePolicyTypes SetupProfilePolicy { get; set; }

        /// <summary>
        /// 在 Overclock Advanced Panel 中 Apply 按鈕被按下的計數.
        /// </summary>
        public int ApplyButtonCount { get; protected set; }

        /// <summary>
        /// 系統啟動執行 MainWindow 響應 UI 的檢查旗標.
        /// </summary>
        public bool ResponseSyncUiFlag { get; protected set; }
        #endregion

        #region " Constructors And Destructor "

        /// <summary>
        /// 初始化屬性的 Constructor 
        /// </summary>
        public OverclockGroupPanel()
        {
            InitializeComponent();
            // In the designer the control stops right after InitializeComponent, so no flags,
            // logger, timers or service checks are set up there.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // InitializeFlags must run first. It creates the logger that LogDebug below relies on,
            // and it leaves IsEnabled false, which InitObjectsTriggerByRunningEvent later reads as
            // "initialization has not succeeded yet".
            this.InitializeFlags();
            // When CheckItem carries HideIfLegacyAppExist and AppInspect reports the legacy app
            // installed, construction ends here and the control stays disabled with no timers
            // running.
            if (CheckItem.HasFlag(EZTuneEvaluateRules.HideIfLegacyAppExist))
            {
                if (AppInspect.Instance.IsInstall(AppFunctions.EasyTune))
                {
                    return;
                }
            }

            // Unsupported hardware ends construction before any timer or event handler is
            // attached, so the control remains disabled and its panels stay empty.
            if (!CommonIdentifier.IsSupportHardware())
            {
                LogDebug("This motherboard is not supported.");
                return;
            }

            // DelayConstruction only schedules work. The service check, the optional service start
            // and all object creation happen later on the dispatcher, after the constructor has
            // returned.
            DelayConstruction();
        }
        #endregion

        #region " Interface related methods "

        /// <summary>
        /// 當 MainWindow 收到訊息時, 判斷是否與 Device (Mouse/Keyboard/Headset/etc...) Plug/Unplug 有關, 
        /// main application 會分發訊息該訊息給相關的 UserControl.
        /// </summary>
        /// <param name="lsDevInfo"></param>
        public void SyncDevice(List<Device_Sync_Info> lsDevInfo)
        {
        }

        /// <summary>
        /// 由 MainWindow 傳入與此 UserControl 相關之 Device 的參數
        /// <para>DevInfo.FunctionPage</para>
        /// <para>DevInfo.CapabilityBOOL</para>
        /// <para>DevInfo.CapabilityUINT</para>
        /// <para>DevInfo.CapabilityVCHAR</para>
        /// <para>DevInfo.CapabilityULONG</para>
        /// <para>DevInfo.CapabilityUSHORT</para>
        /// <para>DevInfo.CapabilityUChar</para>
        /// </summary>
        /// <param name="DevInfo"></param>
        public void SyncUI(UI_Ini_Device_Args_Class DevInfo)
        {
            // Only messages for the performance page (VAL_PAGE_PERFORMANCE) matter here; calls for
            // other function pages leave the flag untouched.
            if ((int)DevInfo.FunctionPage != VAL_PAGE_PERFORMANCE)
            {
                return;
            }

            // Once the warning dialog has been handled, WarningStage is no longer Normal, so later
            // SyncUI calls no longer raise the flag.
            if (WarningStage != OverclockWarningStages.Normal)
            {
                return;
            }

            // The flag is read and cleared by ShowWarningMessageBoxByResponseSyncUiFlag on the
            // first Loaded event, which then chooses between the core isolation dialog and the
            // overclock warning.
            this.ResponseSyncUiFlag = true;
        }

        /// <summary>
        /// 若需要回應系統的 RGB 位元資訊時, 實作此方法.
        /// 目前此專案已改為直接向 EasyTune Engine 取得, 所以已不需要透過 MainWindow 溝通.
        /// </summary>
        /// <param name="uiColor"></param>
        public void SyncRGB(uint uiColor)
        {
        }

        /// <summary>
        /// 透過 USB .conf 設定的 DeviceDesp.dll (predefined Device description class), 取得目前支援的 USB devices.
        /// </summary>
        /// <param name="devInfo"></param>
        /// <param name="devpath"></param>
        /// <returns></returns>
        public bool CheckUSBDeviceOwner(out Device_Capability_Desp devInfo, string devpath)
        {
            // No USB device belongs to this control, so the result is always false with devInfo
            // null.
            bool bFounded = false;
            devInfo = null;
            return bFounded;
        }

        /// <summary>
        /// 由 MainWindow 通知切換 UI 語系, 並載入相對應的語系檔案
        /// </summary>
        /// <param name="CurrentUICulture"></param>
        public void UICulture(string CurrentUICulture)
        {
            // aCulture only supplies the comparison rules for the name check below; it is not
            // applied to the UI.
            CultureInfo aCulture = new CultureInfo("en-US");
            string sResName = string.Empty;
            string sFileName = string.Empty;

            // The helper is created on first use and kept, so later culture changes reuse the same
            // instance.
            if (m_culturesHelper == null)
            {
                m_culturesHelper = new CulturesHelper();
            }

            // ToFileName maps the requested culture to a resource name, which is kept in
            // LocaleName, and to the dictionary file that is loaded.
            m_culturesHelper.ToFileName(CurrentUICulture, out sResName, out sFileName);

            // Case-sensitive comparison under en-US culture rules: "en-us" against "en-US" loads
            // the file again.
            if (string.Compare(sResName, LocaleName, false, aCulture) == 0)
            {
                return;
            }

            // The dictionary is loaded before LocaleName changes. If loading throws, LocaleName
            // still names the previous language, and a later call with the same culture tries the
            // load again instead of returning early.
            LoadLanguageFile(sFileName);

            LocaleName = sResName;
        }

        /// <summary>
        /// 注意, 需透過 MainWindow 的轉送才會到這裡.
        /// 而此專案來源可能是 GCCEZTuneService.exe 轉送而來.
        /// <para>message 所在之 Page Code</para>
        /// <para>wParam 系統運作模式(數值)</para>
        /// </summary>
        /// <param name="message"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        public void Message_handler(int message, System.IntPtr wParam, nint lParam)
        {
            // Only the system-control page code (VAL_PAGE_SYS_CONTROL) carries a power-mode value
            // in wParam; every other message is ignored.
            if (message != VAL_PAGE_SYS_CONTROL)
            {
                return;
            }

            // A resume value schedules a one-shot 1000 ms timer that calls
            // SetupOverclockSettingsByPowerResume. Each resume message creates its own timer, so
            // two messages within one second lead to two re-apply passes.
            if (wParam.ToInt32() == VAL_SYSTEM_MODE_RESUME)
            {
                StartPowerResumeTimer(TimeSpan.FromMilliseconds(1000));
            }
        }

        /// <summary>
        /// 請實作此 Method 以獲取與此相對應的 Setting Page.
        /// 而 MainWindow 需實作 btnInitialandSetting_Click() 事件來容納並顯示該頁面.
        /// </summary>
        /// <returns></returns>
        public Page Get_Setting_Page()
        {
            // No setting page is provided, so the host receives null.
            return null;
        }

        /// <summary>
        /// 產生 Performance 的 Capability 清單, 並通知 MainWindow
        /// </summary>
        protected void NotifyOnUIEvent()
        {
            List<Device_Capability_Desp> capabilityDesps = null;

            // lstEventArgs doubles as a sent-once marker. After the first call it is non-null, and
            // the capability list is never rebuilt or sent again.
            if (this.lstEventArgs != null)
            {
                return;
            }

            // The new list is stored in the dependency property first and then filled through the
            // local reference, so the property and the event carry the same list object.
            this.lstEventArgs = new List<Device_Capability_Desp>();
            capabilityDesps = this.lstEventArgs;
            // GeneratePerformance fills the list passed by ref with the performance capabilities
            // that are sent to MainWindow.
            UserControlConverter.GeneratePerformance(ref capabilityDesps);
            this.OnUIEvent(capabilityDesps);
        }

        /// <summary>
        /// 發送 UI_Event 給 MainWindow
        /// </summary>
        /// <param name="newDeviceCapabilityDesp"></param>
        protected void OnUIEvent(List<Device_Capability_Desp> newDeviceCapabilityDesp)
        {
            // A null or empty list is not sent, and without subscribers the event is skipped, so
            // MainWindow never receives an empty capability set.
            if (newDeviceCapabilityDesp == null || newDeviceCapabilityDesp.Count == 0)
            {
                return;
            }

            if (this.UI_Event == null)
            {
                return;
            }

            this.LogInfo("Send IGBT_Usercontrol_Interface.UI_Event to MainWindow");
            this.UI_Event(newDeviceCapabilityDesp);
        }
        #endregion

        #region " Disposing Methods "

        /// <summary>
        /// Applications TSD Request to Shutdown
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 實際執行 Dispose 清理物件.
        /// </summary>
        /// <param name="bDisposing"> (False) this call is from runtime finalizer, do not touch other objects! </param>
        protected virtual void Dispose(bool bDisposing)
        {
            // IsDisposed is set once; later calls find it already true and change nothing.
            if (!this.IsDisposed)
            {
                this.IsDisposed = true;
            }
        }
        #endregion

        #region " .NET Designer generated code "
        #endregion

        #region " Private APIs "

        /// <summary>
        /// Service watcher that is created only when the service was not running at the first
        /// check. It raises Running and Stopped, and FreeEasyTuneEngineServiceMonitor unsubscribes
        /// and disposes it after the first initialization attempt.
        /// </summary>
        private EasyTuneEngineServiceAsynchronizeManagement m_easyTuneEngineManager = null;

        /// <summary>
        /// CPU tuning engine object. Its IsSupported result decides whether the CPU panel
        /// initializes, and its Get and Set calls carry every read and write of generic tuning
        /// data.
        /// </summary>
        private OverclockAdvancedTweak m_overclockAdvancedTweaker = null;

        /// <summary>
        /// 取得目前或設定 Quick Boost 的 Intertor. [Not support to boost level, at 22 Nov, 2021]
        /// </summary>
        private OverclockBoostTweak m_overclockBoostTweaker = null;

        /// <summary>
        /// Memory timing module. InitMemoryTiimingObjects creates it lazily, and IsSupported is
        /// checked before each timing read or write.
        /// </summary>
        private MemoryTimingControlModule m_memTimingMgr = null;

        /// <summary>
        /// Power Protection (PPT, Vdroop, Current, Temperature) 的設定物件.
        /// </summary>
        private PowerProtectionControlModule m_powerprotectMgr = null;

        /// <summary>
        /// Profile table manager for the performance app type. InitProfileIndexTable creates it,
        /// and the profile methods return false or an empty list while it is null.
        /// </summary>
        private ICFunctionPreference<EasyTune.Common.OverclockProfileData> m_profileManager = null;

        /// <summary>
        /// Stores the operate mode (Manual or Quick) in a file. It is shared by the three
        /// setup-mode methods, and whichever of them creates it first decides the app type it is
        /// bound to.
        /// </summary>
        private ICFunctionModePreference<OverclockModeConfig> m_profileModeManager = null;

        /// <summary>
        /// 用來判別目前系統 Mainboard, CPU, 以及 Memory 的資訊
        /// </summary>
        private SystemInfoManagement m_systemInfoManager = null;

        /// <summary>
        /// Single repeating timer reused across visibility changes. Its Tick handler is attached
        /// only when it is created, so restarting it never adds a second handler.
        /// </summary>
        private DispatcherTimer m_hardwareMonitorTimer = null;

        private CulturesHelper m_culturesHelper = null;

        /// <summary>
        /// Assigned in InitializeFlags; the Log* helpers drop messages while it is null.
        /// </summary>
        private NLog.Logger m_loger = null;

        /// <summary>
        /// Hardware monitor source for the alert page and for building alert profiles.
        /// RetrieveHardwareMonitorDatas creates it on first use.
        /// </summary>
        private HardwareMonitorControlModule m_hardwareMonitorControlManager = null;

        /// <summary>
        /// Reads and writes the user system alert profile file. The read and delete methods create
        /// it on first need, and WriteProfile4SystemAlert does nothing until one of them has run.
        /// </summary>
        private SystemAlertDataConfigSimpleStream m_systemAlertDataConfigManager = null;

        /// <summary>
        /// 要等待相關 local 變數都建立完成才可以執行此 method
        /// </summary>
        private void InitializeFlags()
        {
            // Starts in the not-loaded, disabled state. IsEnabled false is what lets
            // InitObjectsTriggerByRunningEvent perform its initialization exactly when it has not
            // yet succeeded.
            this.HasLoaded = false;
            this.WarningStage = OverclockWarningStages.Normal;
            this.IsDisposed = false;
            this.CheckItem = EZTuneEvaluateRules.None;
            this.IsEnabled = false;
            // ReadSetting means startup shows the values read from the hardware and clears the
            // profile selection, instead of writing a stored profile to the hardware.
            this.SetupProfilePolicy = SetupProfilePolicyTypes.ReadSetting;
            this.ApplyButtonCount = 0;
            this.ResponseSyncUiFlag = false;
            this.m_easyTuneEngineManager = null;
            this.m_overclockAdvancedTweaker = null;
            this.m_overclockBoostTweaker = null;
            this.m_profileModeManager = null;
            this.m_profileManager = null;
            this.m_systemInfoManager = null;
            this.m_hardwareMonitorTimer = null;
            this.m_culturesHelper = null;
            this.m_loger = null;
            // The logger is obtained before the first LogInfo, so the creation message is written.
            this.m_loger = EZTuneLogManager.Instance.GetCurrentClassLogger();
            this.LogInfo("Performance UserControl is creating.");
            this.m_hardwareMonitorControlManager = null;
            this.m_systemAlertDataConfigManager = null;
        }

        /// <summary>
        /// 啟動一個延遲 500 毫秒執行的 DispatcherTimer, 以等待主畫面/系統資源初始完成, 
        /// 然後判斷服務是否存在並啟動服務.
        /// </summary>
        private void DelayConstruction()
        {
            // The 500 ms delay gives the host window time to finish its own start-up before the
            // service is queried. DelayConstruction_Tick stops the timer, so it fires once.
            DispatcherTimer tmrDelayConstruction = new DispatcherTimer();
            tmrDelayConstruction.Interval = TimeSpan.FromMilliseconds(VAL_DELAY_CONSTRUCT_INTERVAL);
            tmrDelayConstruction.Tick += this.DelayConstruction_Tick;
            tmrDelayConstruction.Start();
        }

        /// <summary>
        /// 啟動一個延遲 200 毫秒執行的 DispatcherTimer, 若是服務已啟動則重新偵測 Service Status,
        /// 然後建立/初始系統資源物件.
        /// </summary>
        /// <param name="eztServiceStatus">
        /// <para>Running - The service is running. </para>
        /// <para>StartPending - The service is starting. </para>
        /// <para>Paused - The service is paused. </para>
        /// <para>PausePending - The service is pausing. </para>
        /// <para>Continuepending - The service is resuming from a paused state. </para>
        /// <para>Stopped - The service is not running. </para>
        /// <para>StopPending - The service is stopping. </para>
        /// </param>
        private void StartDelayInitObjsDispatcherTimer(ServiceControllerStatus eztServiceStatus)
        {
            DispatcherTimer tmrDelayInitObjs = new DispatcherTimer();
            tmrDelayInitObjs.Interval = TimeSpan.FromMilliseconds(VAL_DELAY_INIT_OBJECT_INTERVAL);
            // A lambda carries the status seen in DelayConstruction_Tick into the tick handler,
            // which stops the timer itself so it fires once.
            tmrDelayInitObjs.Tick += (sender, e) =>
            {
                this.DelayInitObjs_Tick(sender, e, eztServiceStatus);
            };
            tmrDelayInitObjs.Start();
        }

        /// <summary>
        /// 啟動一個延遲 200 毫秒執行的 DispatcherTimer, 開始啟動 EasyTune 服務.
        /// </summary>
        private void DelayStartEasyTuneService()
        {
            // One-shot 200 ms timer; DelayStartService_Tick stops it and asks the service watcher
            // to start the service.
            DispatcherTimer tmrDelayStartService = new DispatcherTimer();
            tmrDelayStartService.Interval = TimeSpan.FromMilliseconds(VAL_DELAY_START_SERVICE_INTERVAL);
            tmrDelayStartService.Tick += this.DelayStartService_Tick;
            tmrDelayStartService.Start();
        }

        /// <summary>
        /// 在 EZTune Engine 完成啟動後進行初始化.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="eztServiceStatus"></param>
        private async void DelayInitObjs_Tick(object sender, EventArgs e, ServiceControllerStatus eztServiceStatus)
        {
            DispatcherTimer tmrDelayInitObjs = null;
            // IsEnabled and IsVisible are read here on the UI thread, because dependency
            // properties cannot be read from the thread-pool task that performs the
            // initialization.
            bool bThisEnabled = this.IsEnabled;
            bool bThisVisible = this.IsVisible;
            string dbgTxt = null;

            // Stopping the sender turns the repeating DispatcherTimer into a one-shot call.
            tmrDelayInitObjs = sender as DispatcherTimer;
            if (tmrDelayInitObjs == null)
            {
                return;
            }

            tmrDelayInitObjs.Stop();

            // Waiting for the completion of "EZTune Engine" initialization.
            if (eztServiceStatus == ServiceControllerStatus.Running)
            {
                dbgTxt = $"EasyTuneEngineService is ServiceControllerStatus.{eztServiceStatus.ToString()}.";
                this.LogInfo(dbgTxt);
                // Initialization runs on a pool thread, so reading hardware, profiles and alert
                // files does not block the UI. The await resumes this handler on the UI thread
                // when the task ends.
                await Task.Run(() =>
                {
                    this.InitObjectsTriggerByRunningEvent(bThisEnabled, bThisVisible);
                });
            }
            else
            {
                // Any other status is only logged, and nothing on this path retries
                // initialization.
                dbgTxt = $"ServiceControllerStatus.{eztServiceStatus.ToString()} is not implemented in the {nameof(DelayInitObjs_Tick)} function";
                this.LogInfo(dbgTxt);
            }
        }

        /// <summary>
        /// 啟動 EasyTune Engine 服務
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DelayStartService_Tick(object sender, EventArgs e)
        {
            DispatcherTimer tmrDelayStartService = null;

            tmrDelayStartService = sender as DispatcherTimer;
            if (tmrDelayStartService == null)
            {
                return;
            }

            tmrDelayStartService.Stop();

            // Reached only after InitEasyTuneEngineServiceMonitor has created
            // m_easyTuneEngineManager for a service that was not running. Initialization then
            // waits for the watcher's Running event.
            this.StartEasyTuneService(true);
        }

        /// <summary>
        /// 確認元件物件是否已經建立
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DelayConstruction_Tick(object sender, EventArgs e)
        {
            DispatcherTimer tmrDelayStartService = null;
            ServiceControllerStatus eztServiceStatus = ServiceControllerStatus.Stopped;
            string dbgTxt = String.Empty;

            tmrDelayStartService = sender as DispatcherTimer;
            if (tmrDelayStartService == null)
            {
                return;
            }

            // Stopping the sender makes this construction step run once.
            tmrDelayStartService.Stop();

            // 判斷 EasyTune Engine Service 是否存在, 以及設置 object 的 methods
            if (this.InitEasyTuneEngineServiceMonitor(out eztServiceStatus) == false)
            {
                // Without an installed service the control never attaches its Loaded or visibility
                // handlers and stays disabled.
                dbgTxt = "Initial EasyTune engine service is failed.";
                this.LogInfo(dbgTxt);
                return;
            }

            // OverclockGroupPanel.IsVisibleChanged can't be handled on IGBT_Usercontrol_Slider.
            // 所以把 Event Hanlder 放在這裡.
            this.Loaded += this.OverclockGroupPanel_Loaded;
            this.Unloaded += this.OverclockGroupPanel_Unloaded;
            this.IsVisibleChanged += this.OverclockGroupPanel_IsVisibleChanged;

            // A running service leads straight to object initialization after 200 ms. Otherwise a
            // 200 ms timer starts the service, and initialization waits for the watcher's Running
            // event.
            if (eztServiceStatus == ServiceControllerStatus.Running)
            {
                dbgTxt = "Create a timer for init objects.";
                this.LogInfo(dbgTxt);
                this.StartDelayInitObjsDispatcherTimer(eztServiceStatus);
            }
            else
            {
                dbgTxt = "Create a timer for starting EZTune service.";
                this.LogInfo(dbgTxt);
                this.DelayStartEasyTuneService();
            }
        }

        /// <summary>
        /// 在確保 EasyTune Engine 啟動後, 初始相關物件執行權
        /// </summary>
        /// <returns></returns>
        private bool InitObjects()
        {
            bool bSuccess = false;
            bool bSuccess4Cpu = false;
            bool bSuccess4Ddr = false;
            bool bSuccess4SysAlert = false;
            bool bEnableCoreIso = false;

            OverclockFunctionTypes orgMask = OverclockFunctionTypes.None;
            OverclockFunctionTypes funMask = OverclockFunctionTypes.None;
            OverclockFunctionTypes finalFunFlags = OverclockFunctionTypes.None;
            OverclockFunctionTypes disMask = OverclockFunctionTypes.None;

            try
            {
                // This runs on the pool thread. InitOverclockComboInfoPanel reads system
                // information here and queues its own UI update.
                this.InitOverclockComboInfoPanel();

                // With Windows core isolation (memory integrity) enabled, none of the CPU, DDR or
                // alert objects are created, and those menu entries are removed below.
                bEnableCoreIso = this.CheckEnableCoreIsolationInWindowsSecurity();
                if (!bEnableCoreIso)
                {
                    bSuccess4Cpu = this.InitObjects4OverclockComboCpuAdvancedPanel();
                    // DDR availability mirrors CPU success here. The DDR panel's own data loads
                    // lazily the first time its menu entry is chosen.
                    bSuccess4Ddr = bSuccess4Cpu;
                    bSuccess4SysAlert = this.InitObjects4OverclockComboSystemAlertPanel();
                }

                // Menu flags are read and written on the UI thread, so the mask computation is
                // queued there. The captured success flags are already final when it runs.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    this.RetrieveFunctionFlags4MenuBar(out orgMask);

                    if (!bEnableCoreIso)
                    {
                        if (bSuccess4SysAlert == true)
                        {
                            orgMask |= OverclockFunctionTypes.Alert;
                        }

                        if (bSuccess4Cpu == false)
                        {
                            disMask |= OverclockFunctionTypes.CPU;
                        }

                        // DDR is removed only when both CPU and alert setup failed. Example: with
                        // menu flags Information|CPU|DDR, a failed CPU and a working alert, Alert
                        // is added, disMask is CPU, and the result is Information|DDR|Alert.
                        if (!bSuccess4Ddr && !bSuccess4SysAlert)
                        {
                            disMask |= OverclockFunctionTypes.DDR;
                        }

                        // ~(int)disMask has every bit set except the disabled ones, so ANDing it
                        // with orgMask clears exactly those bits and leaves the others as they
                        // were.
                        funMask = (OverclockFunctionTypes)~(int)disMask;
                        finalFunFlags = orgMask & funMask;
                    }
                    else if (bEnableCoreIso)
                    {
                        // Core isolation clears CPU, DDR and Alert together, leaving entries such
                        // as Information untouched.
                        disMask = OverclockFunctionTypes.CPU | OverclockFunctionTypes.DDR | OverclockFunctionTypes.Alert;
                        funMask = (OverclockFunctionTypes)~(int)disMask;
                        finalFunFlags = orgMask & funMask;
                    }

                    this.ChangeFunctionFlags4MenuBar(finalFunFlags);
                }));

                // True only means no exception escaped. A failed CPU or alert setup shows up in
                // the menu mask, not in this result.
                bSuccess = true;
            }
            catch (Exception)
            {
                // Any exception makes InitObjectsTriggerByRunningEvent keep the control disabled.
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// 控制此 UserControl 是否可用 (Enable/Disable)
        /// </summary>
        /// <param name="bEnable"></param>
        private void EnableUserControl(bool bEnable)
        {
            // Equal values are skipped, so assigning the current state does no work.
            if (this.IsEnabled == bEnable)
            {
                return;
            }

            this.IsEnabled = bEnable;
        }

        /// <summary>
        /// 確認此 UserControl 是否可用
        /// </summary>
        /// <returns></returns>
        private bool CheckEnableUserControl()
        {
            return this.IsEnabled;
        }

        /// <summary>
        /// 載入語系相關的 Language ResourceDictionary 物件
        /// </summary>
        /// <param name="languagefileName"></param>
        private void LoadLanguageFile(string languagefileName)
        {
            // This replaces slot 0 of MergedDictionaries, so the XAML must declare at least one
            // merged dictionary there. Other merged dictionaries keep their place.
            this.Resources.MergedDictionaries[0] = new ResourceDictionary
            {
                Source = new Uri(languagefileName, UriKind.RelativeOrAbsolute)
            };
        }

        /// <summary>
        /// 當此 UserControl 被觸發 visible = true 時呼叫
        /// </summary>
        private void HandleOnVisible()
        {
            // The monitor timer starts only while the service reports running. Otherwise the
            // control is disabled instead, since every panel refresh needs the service.
            if (EZTuneServiceAssistant.IsRunning())
            {
                this.StartHardwareMonitorTimer(TimeSpan.FromMilliseconds(VAL_HARDWARE_MONITOR_INTERVAL_MILLISECOND));
            }
            else
            {
                this.EnableUserControl(false);
            }
        }

        /// <summary>
        /// 當此 UserControl 被觸發 visible = false 時呼叫
        /// </summary>
        private void HandleOnInvisible()
        {
            // Hiding stops the refresh timer and sends Reset to the CPU, DDR and alert panels, the
            // same command the menu handler sends to a panel it leaves.
            this.StopHardwareMonitorTimer();
            this.UcOverclockAdvancedPanel.ChangeConfig(CommandButtonTypes.Reset);
            this.UcOverclockComboDdrAdvancedPanel.ChangeConfig(CommandButtonTypes.Reset);
            this.UcOverclockComboSystemAlertPanel.ChangeConfig(CommandButtonTypes.Reset);
        }

        /// <summary>
        /// 只會在 Universal.Start() -> AssignListToUserControls() 時呼叫本事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OverclockGroupPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once as the control is added to a visual tree, so
            // HasLoaded limits the warning check to the first time.
            if (this.HasLoaded == false)
            {
                this.HasLoaded = true;
                this.ShowWarningMessageBoxByResponseSyncUiFlag();
            }
        }

        /// <summary>
        /// 只會在 ShellMainWindow.Close() -> AssignListToUserControls() 時呼叫本事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OverclockGroupPanel_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 當 UserControl 發生 Visibility 變動, 會觸發此事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OverclockGroupPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is the new IsVisible value: true starts monitoring, false stops it and
            // resets the panels.
            bool bTriggerOnVisible = (bool)e.NewValue;
            if (bTriggerOnVisible)
            {
                this.HandleOnVisible();
            }
            else
            {
                this.HandleOnInvisible();
            }
        }

        /// <summary>
        /// 延遲啟動 Power Source Resume 的中斷管理計時器
        /// </summary>
        /// <param name="newInterval"></param>
        private void StartPowerResumeTimer(TimeSpan newInterval)
        {
            DispatcherTimer tmrHardwareMonitor = null;

            // Each call creates a fresh timer, and PowerModeResumeTimer_Tick stops it so it fires
            // once.
            tmrHardwareMonitor = new DispatcherTimer();
            tmrHardwareMonitor.Tick += this.PowerModeResumeTimer_Tick;
            tmrHardwareMonitor.Interval = newInterval;
            tmrHardwareMonitor.Start();
        }

        /// <summary>
        /// 取得當 Power Mode 的變化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PowerModeResumeTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer tmrHardwareMonitor = null;

            tmrHardwareMonitor = sender as DispatcherTimer;
            if (tmrHardwareMonitor == null)
            {
                return;
            }

            tmrHardwareMonitor.Stop();

            // The re-apply result is not examined here.
            this.SetupOverclockSettingsByPowerResume();
        }

        /// <summary>
        /// 送出 Timer 訊息給行程改變 Frequency 相關的 Label 資訊
        /// </summary>
        /// <param name="newInterval"></param>
        private void StartHardwareMonitorTimer(TimeSpan newInterval)
        {
            // The first call creates the timer and attaches the tick handler; later calls only
            // restart it, possibly with a new interval.
            if (this.m_hardwareMonitorTimer == null)
            {
                this.m_hardwareMonitorTimer = new DispatcherTimer();
                this.m_hardwareMonitorTimer.Tick += this.HardwareMonitorTimer_Tick;
                this.m_hardwareMonitorTimer.Interval = newInterval;
            }
            else
            {
                // Stopping before changing Interval and starting again restarts the countdown from
                // zero.
                if (this.m_hardwareMonitorTimer.IsEnabled)
                {
                    this.m_hardwareMonitorTimer.Stop();
                }

                this.m_hardwareMonitorTimer.Interval = newInterval;
            }

            this.m_hardwareMonitorTimer.Start();
        }

        /// <summary>
        /// 關閉 HardwareMonitor 資訊更新計時器
        /// </summary>
        private void StopHardwareMonitorTimer()
        {
            // Does nothing before the timer exists. The instance is kept for the next
            // StartHardwareMonitorTimer.
            if (this.m_hardwareMonitorTimer != null)
            {
                if (this.m_hardwareMonitorTimer.IsEnabled)
                {
                    this.m_hardwareMonitorTimer.Stop();
                }
            }
        }

        /// <summary>
        /// 確認 HardwareMonitor 資訊更新的計時器是否已啟動
        /// </summary>
        /// <returns></returns>
        private bool CheckHardwareMonitorTimerRunning()
        {
            bool bRunning = false;

            // A timer that was never created counts as not running.
            if (this.m_hardwareMonitorTimer == null)
            {
                return bRunning;
            }

            bRunning = this.m_hardwareMonitorTimer.IsEnabled;

            return bRunning;
        }

        /// <summary>
        /// 依目前顯示的頁面, 更新 HardwareMonitor 資訊
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HardwareMonitorTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer tmrHardwareMonitor = null;
            List<HardwareMonitoredData> hwmDatas = null;
            HardwareMonitoredDataCollection hwmCollection = null;
            bool bServiceLost = false;

            tmrHardwareMonitor = sender as DispatcherTimer;
            if (tmrHardwareMonitor == null)
            {
                return;
            }

            // The timer is paused while data is read, so a slow read never overlaps the next tick.
            // It is restarted at the end unless the service was lost.
            tmrHardwareMonitor.Stop();

            try
            {
                hwmDatas = new List<HardwareMonitoredData>();

                // Only the panel shown by the menu bar is refreshed. With DDR selected no case
                // matches, and the tick just restarts the timer.
                switch (this.UcOverclockFunctionMenuBar.FunctionValue)
                {
                    case OverclockFunctionTypes.CPU:
                        // The CPU and Information panels both use the processor monitor data from
                        // the system information manager.
                        this.RetrieveProcessorHardwareMonitor(ref hwmDatas);
                        this.UcOverclockAdvancedPanel.RefreshHardwareMonitor(hwmDatas);
                        break;

                    case OverclockFunctionTypes.Information:
                        this.RetrieveProcessorHardwareMonitor(ref hwmDatas);
                        this.UcOverclockComboInfoPanel.RefreshHardwareMonitor(hwmDatas);
                        break;

                    case OverclockFunctionTypes.Alert:
                        // The alert page uses the full monitored collection from the hardware
                        // monitor module instead.
                        hwmCollection = new HardwareMonitoredDataCollection();
                        this.RetrieveHardwareMonitorDatas(ref hwmCollection);
                        this.UcOverclockComboSystemAlertPanel.RefreshHardwareMonitor(hwmCollection.ToList());
                        break;
                }
            }
            catch (RemotingException)
            {
                // A RemotingException means the connection to the service is gone. The control is
                // disabled, and the timer stays stopped until HandleOnVisible starts it again.
                bServiceLost = true;
                this.EnableUserControl(false);
            }
            catch (Exception)
            {
            }

            // Other exceptions are ignored and the timer keeps running, so one failed read only
            // skips one refresh.
            if (!bServiceLost)
            {
                tmrHardwareMonitor.Start();
            }
        }

        /// <summary>
        /// 重置指定的 UserControl 內的 Config
        /// </summary>
        /// <param name="targetUserControl"></param>
        private void ResetConfig4UserControl(OverclockFunctionTypes targetUserControl)
        {
            CommandButtonTypes cmdBtnType = CommandButtonTypes.Reset;

            // Information has no editable configuration, so it falls to the default case and
            // nothing is reset.
            switch (targetUserControl)
            {
                case OverclockFunctionTypes.CPU:
                    this.UcOverclockAdvancedPanel.ChangeConfig(cmdBtnType);
                    break;

                case OverclockFunctionTypes.DDR:
                    this.UcOverclockComboDdrAdvancedPanel.ChangeConfig(cmdBtnType);
                    break;

                case OverclockFunctionTypes.Alert:
                    this.UcOverclockComboSystemAlertPanel.ChangeConfig(cmdBtnType);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 取得目前顯示的 UserControl 是哪一個 Panel
        /// </summary>
        /// <param name="currentUserControl"></param>
        private void RetrieveCurrentUserControl(out OverclockFunctionTypes currentUserControl)
        {
            Visibility vSetupVisibility = Visibility.Visible;

            currentUserControl = OverclockFunctionTypes.None;

            // Panels are checked in the order Information, CPU, DDR, Alert, and the first visible
            // one wins. If none is visible, the result stays None.
            if (this.UcOverclockComboInfoPanel.Visibility == vSetupVisibility)
            {
                currentUserControl = OverclockFunctionTypes.Information;
                return;
            }

            if (this.UcOverclockAdvancedPanel.Visibility == vSetupVisibility)
            {
                currentUserControl = OverclockFunctionTypes.CPU;
                return;
            }

            if (this.UcOverclockComboDdrAdvancedPanel.Visibility == vSetupVisibility)
            {
                currentUserControl = OverclockFunctionTypes.DDR;
                return;
            }

            if (this.UcOverclockComboSystemAlertPanel.Visibility == vSetupVisibility)
            {
                currentUserControl = OverclockFunctionTypes.Alert;
                return;
            }
        }

        /// <summary>
        /// 取得目前的 FunctionFlags 狀態
        /// </summary>
        /// <param name="currentFunctionFlags"></param>
        private void RetrieveFunctionFlags4MenuBar(out OverclockFunctionTypes currentFunctionFlags)
        {
            currentFunctionFlags = this.UcOverclockFunctionMenuBar.FunctionFlags;
        }

        /// <summary>
        /// 變更 FunctionFlags 狀態
        /// </summary>
        /// <param name="newFunctionFlags"></param>
        private void ChangeFunctionFlags4MenuBar(OverclockFunctionTypes newFunctionFlags)
        {
            this.UcOverclockFunctionMenuBar.FunctionFlags = newFunctionFlags;
        }

        /// <summary>
        /// 更新 FunctionMenuBar 相關的系統資訊
        /// </summary>
        /// <param name="newMotherboardInfo"></param>
        private void RefreshInfo4MenuBar(MotherboardInfo newMotherboardInfo)
        {
            Visibility vModel = Visibility.Hidden;

            if (newMotherboardInfo != null)
            {
                // The model label is shown only for a non-blank model. With null info or a blank
                // model it is hidden, and the previous Model text is left in place.
                if (!string.IsNullOrEmpty(newMotherboardInfo.Model) && !string.IsNullOrWhiteSpace(newMotherboardInfo.Model))
                {
                    this.UcOverclockFunctionMenuBar.Model = newMotherboardInfo.Model;
                    vModel = Visibility.Visible;
                }
            }

            if (this.UcOverclockFunctionMenuBar.ModelVisibility != vModel)
            {
                this.UcOverclockFunctionMenuBar.ModelVisibility = vModel;
            }
        }

        /// <summary>
        /// 選取不同的 Menu 功能時, 會觸發本事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void UcOverclockFunctionMenuBar_SelectionChanged(object sender, RoutedEventArgs e)
        {
            RoutedPropertyChangedEventArgs<OverclockFunctionTypes> rpcArgs = null;
            Visibility vInfo = Visibility.Hidden;
            Visibility vCpu = Visibility.Hidden;
            Visibility vDdr = Visibility.Hidden;
            Visibility vAlert = Visibility.Hidden;
            OverclockFunctionTypes currentUC = OverclockFunctionTypes.None;
            string dbgTxt = null;

            // Only events from the menu bar that carry the typed old and new selection are
            // handled.
            if (!(sender is OverclockFunctionMenuBar))
            {
                return;
            }

            rpcArgs = e as RoutedPropertyChangedEventArgs<OverclockFunctionTypes>;
            if (rpcArgs == null)
            {
                return;
            }

            // Old
            RetrieveCurrentUserControl(out currentUC);
            // Without a currently visible panel the switch is abandoned, and no panel visibility
            // changes. Otherwise the old panel receives Reset before the new one is shown.
            if (currentUC == OverclockFunctionTypes.None)
            {
                return;
            }

            // Reset objects's config data in the old panel
            this.ResetConfig4UserControl(currentUC);

            // New
            if (rpcArgs.NewValue == (OverclockFunctionTypes.Information))
            {
                vInfo = Visibility.Visible;
            }
            else if (rpcArgs.NewValue == (OverclockFunctionTypes.CPU))
            {
                vCpu = Visibility.Visible;
            }
            else if (rpcArgs.NewValue == (OverclockFunctionTypes.DDR))
            {
                vDdr = Visibility.Visible;
                // The DDR panel is filled lazily. The first time DDR is chosen with an empty
                // Configurations list, InitObjects4OverclockComboDdrAdvancedPanel runs on a pool
                // thread, and this handler waits for it before changing any visibility.
                if (this.UcOverclockComboDdrAdvancedPanel.Configurations == null || this.UcOverclockComboDdrAdvancedPanel.Configurations.Count == 0)
                {
                    dbgTxt = $"{DateTime.Now:HH:mm:ss} Before running {nameof(InitObjects4OverclockComboDdrAdvancedPanel)} task.";
                    await Task.Run(() =>
                    {
                        bool bStatus = false;
                        bStatus = this.InitObjects4OverclockComboDdrAdvancedPanel();
                        dbgTxt = $"{DateTime.Now:HH:mm:ss} The status of {nameof(InitObjects4OverclockComboDdrAdvancedPanel)} is {bStatus}";
                    });
                    dbgTxt = $"{DateTime.Now:HH:mm:ss} After running {nameof(InitObjects4OverclockComboDdrAdvancedPanel)} task.";
                }
            }
            else if (rpcArgs.NewValue == (OverclockFunctionTypes.Alert))
            {
                vAlert = Visibility.Visible;
            }

            // Each visibility is written only when it differs. All four are set, so exactly one
            // panel stays visible, or none for a selection outside the four.
            if (this.UcOverclockComboInfoPanel.Visibility != vInfo)
            {
                this.UcOverclockComboInfoPanel.Visibility = vInfo;
            }

            if (this.UcOverclockAdvancedPanel.Visibility != vCpu)
            {
                this.UcOverclockAdvancedPanel.Visibility = vCpu;
            }

            if (this.UcOverclockComboDdrAdvancedPanel.Visibility != vDdr)
            {
                dbgTxt = $"{DateTime.Now:HH:mm:ss} Change {nameof(this.UcOverclockComboDdrAdvancedPanel)}.Visibility = {vDdr}.";
                this.UcOverclockComboDdrAdvancedPanel.Visibility = vDdr;
            }

            if (this.UcOverclockComboSystemAlertPanel.Visibility != vAlert)
            {
                this.UcOverclockComboSystemAlertPanel.Visibility = vAlert;
            }
        }

        /// <summary>
        /// 讀取並建置 InfoPanel 上的資訊
        /// </summary>
        /// <description>
        /// Time Usage: 4ms
        /// </description>
        private void InitOverclockComboInfoPanel()
        {
            MotherboardInfo mbInfo = null;
            ProcessorInfo cpuInfo = null;
            MemorySummary mSummary = null;
            List<MemoryInfo> mInfos = null;
            string dbgTxt = null;
            Stopwatch aWatch = null;

            // This shares m_systemInfoManager with InitSystemInfoObject and the Retrieve*Info
            // methods, so whichever runs first creates it.
            if (this.m_systemInfoManager == null)
            {
                this.m_systemInfoManager = new SystemInfoManagement();
            }

            aWatch = Stopwatch.StartNew();
            // All three reads happen on the calling pool thread; only DisplayInfo is sent to the
            // UI thread.
            this.m_systemInfoManager.GetMotherboardInfo(out mbInfo);
            this.m_systemInfoManager.GetProcessorInfo(out cpuInfo);
            this.m_systemInfoManager.GetMemoryInfo(out mSummary);

            // An empty per-module memory list is passed, so the panel receives only the summary.
            mInfos = new List<MemoryInfo>();

            dbgTxt = $"Read system information is spent {aWatch.ElapsedMilliseconds}ms in {nameof(InitOverclockComboInfoPanel)}";
            this.LogInfo(dbgTxt);

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                // The same stopwatch is restarted on the UI thread, so DisplayInfo is timed
                // separately from the reads.
                aWatch.Restart();
                this.UcOverclockComboInfoPanel.DisplayInfo(mbInfo, cpuInfo, mSummary, mInfos);
                aWatch.Stop();
                dbgTxt = $"Refresh is spent {aWatch.ElapsedMilliseconds}ms in UcOverclockMotherboardInfoPanel";
                this.LogInfo(dbgTxt);
            }));

            return;
        }

        /// <summary>
        /// 初始化 CPU 資訊, Profile 資訊, Application 需使用的資訊物件
        /// </summary>
        /// <returns></returns>
        private bool InitObjects4OverclockComboCpuAdvancedPanel()
        {
            bool bSuccess = false;
            List<ICFileInfoIndex> userFileInfoIndex = null;
            List<EasyTune.Common.TuningConfigData> customizeConfigurations = null;
            OverclockOperateModes originalSetupMode = OverclockOperateModes.None;
            OverclockOperateModes supportedMode = OverclockOperateModes.None;
            OverclockOperateModes currentMode = OverclockOperateModes.None;

            MotherboardInfo mbInfo = null;
            ProcessorInfo cpuInfo = null;
            MemorySummary mSummary = null;
            string dbgTxt = string.Empty;

            // Everything profile-related depends on the CPU tuning object reporting support.
            // Without it only the system-info part below runs, and the method returns false.
            bSuccess = this.InitOverclockObjects();
            if (bSuccess)
            {
                // The boost, power protection and memory timing objects are created here so
                // RetrieveOverclockSettings can merge their data. Their support results are not
                // checked at this point.
                this.InitOverclockBoostObject();
                this.InitPowerProtectionObjects();
                this.InitMemoryTiimingObjects();

                this.InitProfileIndexTable();

                // The index table read from disk includes which profile is currently selected.
                userFileInfoIndex = new List<ICFileInfoIndex>();

                // 取得 dat 檔中的 File Info Table, 因為它有包含「目前已選取」的 File Info.
                this.RetrieveProfileIndexTable(ref userFileInfoIndex);

                // 當 mb uuid 改變, 更新「系統組態圖」和 OverclockProfile 的文字
                if (userFileInfoIndex.Count > 0)
                {
                    // When CommonIdentifier reports a change, every stored profile is removed, the
                    // identity file is updated and the alert profile is deleted. The empty list
                    // then makes the code below generate a default profile from the current
                    // hardware.
                    CommonIdentifier commonIdentify = new CommonIdentifier(FunctionTypes.Performance);
                    if (commonIdentify.IsChange())
                    {
                        this.RemoveProfileIndexTable(userFileInfoIndex);
                        userFileInfoIndex.Clear();
                        commonIdentify.UpdateFileContent();
                        this.DeleteSystemAlertFile();
                    }
                }

                customizeConfigurations = new List<EasyTune.Common.TuningConfigData>();

                // This covers the first run and the reset above. A default profile is built from
                // the current hardware, the table is read again so it contains the new entry, and
                // Manual is stored as the mode.
                if (userFileInfoIndex.Count == 0)
                {
                    bSuccess = this.GenerateProfile(ref customizeConfigurations);
                    this.RetrieveProfileIndexTable(ref userFileInfoIndex);
                    originalSetupMode = OverclockOperateModes.Manual;

                    // Flush setup mode into file
                    this.UpdateSetupModeInFile(originalSetupMode);
                }
                else
                {
                    // RetrieveSetupModeInFile falls back to Manual when the file holds None.
                    this.RetrieveSetupModeInFile(out originalSetupMode);
                    dbgTxt = $"Performance Mode is {originalSetupMode.ToString()}";

                    if (this.SetupProfilePolicy == SetupProfilePolicyTypes.SetupFromProfile)
                    {
                        // SetupFromProfile writes the selected profile to the hardware first, then
                        // reads the hardware back combined with that profile for display. A failed
                        // write is only recorded in dbgTxt.
                        bSuccess = this.SetupOverclockSettings(originalSetupMode, userFileInfoIndex, false);
                        if (bSuccess == false)
                        {
                            dbgTxt = $"{nameof(this.SetupOverclockSettings)} is failed.(Mode = {originalSetupMode.ToString()}, profile count = {userFileInfoIndex.Count})";
                        }
                        this.RetrieveOverclockSettingsSyncWithProfile(userFileInfoIndex, ref customizeConfigurations);
                    }
                    else if (this.SetupProfilePolicy == SetupProfilePolicyTypes.ReadSetting)
                    {
                        // ReadSetting shows the hardware values as they are, forces Manual and
                        // clears IsSelected on the in-memory entries, so the profile box opens
                        // with nothing selected. The table on disk is not rewritten here.
                        originalSetupMode = OverclockOperateModes.Manual;
                        this.RetrieveOverclockSettings(ref customizeConfigurations);
                        this.UnselectFileInfoIndexTable(ref userFileInfoIndex);
                    }
                }

                // The lists are handed to the UI thread once this method has finished filling
                // them, and nothing on this thread touches them afterwards.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // An empty profile list disables the whole control inside
                    // RefreshProfile4OverclockAdvancedPanel.
                    this.RefreshProfile4OverclockAdvancedPanel(userFileInfoIndex);
                    this.Refresh4OverclockAdvancedPanel(customizeConfigurations);
                    this.RetrieveOverclockBoostLevel(out supportedMode, out currentMode);
                }));
            }

            // InitSystemInfoObject reuses the manager that InitOverclockComboInfoPanel created
            // earlier in InitObjects.
            if (this.InitSystemInfoObject())
            {
                this.RetrieveMotherboardInfo(out mbInfo);
                this.RetrieveProcessorInfo(out cpuInfo);
                this.RetrieveMemoryInfo(out mSummary);

                // The model and CPU name reach the CPU and DDR panels through one shared
                // OverclockMbDeviceInfo instance.
                OverclockMbDeviceInfo deviceInfo = new OverclockMbDeviceInfo()
                {
                    Model = mbInfo.Model,
                    CPUName = cpuInfo.Name
                };

                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    this.UcOverclockAdvancedPanel.DeviceInfo = deviceInfo;
                    this.UcOverclockComboDdrAdvancedPanel.DeviceInfo = deviceInfo;
                    this.RefreshInfo4MenuBar(mbInfo);
                    this.RefreshInfo4OverclockAdvancedPanel(cpuInfo, mSummary);
                }));
            }

            // Panel layout flags are applied on every call, even when the CPU tuning object is
            // unsupported.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.SetupPanelFlags4OverclockAdvancedPanel();
            }));

            // The result reflects CPU support and, on a first run, GenerateProfile. InitObjects
            // also uses it as the DDR result.
            return bSuccess;
        }

        /// <summary>
        /// 依目前的 setting 產生一份使用者的組態, 並寫入到檔案 (ex: Default_YYYYMMDDhhmmss.dat) 中
        /// <para>./Profiles/Performance/User/...dat (ex: ./Profiles/Performance/User/Default_YYYYMMDDhhmmss.dat)</para>
        /// </summary>
        /// <param name="pCurrentConfigs">The source configuration</param>
        /// <returns>
        /// <para>讀取目前的組態資訊:</para>
        /// <para>(True): 成功</para>
        /// <para>(False): 失敗.</para>
        /// </returns>
        private bool GenerateProfile(ref List<EasyTune.Common.TuningConfigData> pCurrentConfigs)
        {
            bool bSuccess = false;
            List<EasyTune.Common.TuningConfigData> sourceConfigs = null;
            List<EasyTune.Common.SaveTunningConfigData> privateConfigs = null;
            List<EasyTune.Common.OverclockProfileData> destinationConfigs = null;
            TuningConfigDataConverter converter = null;
            ICFileInfoIndex targetFileInfoIndex = null;
            string defaultDesp = null;

            // A null list cannot be filled, so no profile is generated.
            if (pCurrentConfigs == null)
            {
                return bSuccess;
            }

            if (pCurrentConfigs.Count > 0)
            {
                pCurrentConfigs.Clear();
            }

            // sourceConfigs and pCurrentConfigs name the same list. The hardware values read next
            // are therefore converted into the profile and also returned to the caller for
            // display.
            sourceConfigs = pCurrentConfigs;
            this.RetrieveOverclockSettings(ref pCurrentConfigs);
            // Without readable settings no profile file is written.
            if (sourceConfigs.Count == 0)
            {
                return bSuccess;
            }

            converter = new TuningConfigDataConverter();
            privateConfigs = new List<EasyTune.Common.SaveTunningConfigData>();
            // Both flags true tell the converter to ignore editability and the active/current
            // comparison, so every value read goes into the profile, not only the changed ones.
            converter.ToSaveTunningConfigData(ref sourceConfigs, ref privateConfigs, true, true);
            if (privateConfigs.Count == 0)
            {
                return bSuccess;
            }

            destinationConfigs = new List<EasyTune.Common.OverclockProfileData>();
            converter.ToProfileData(ref privateConfigs, ref destinationConfigs);

            // KeyIndex 0 with the localized default description makes this the default profile,
            // and IsSelected makes it the active choice in the table.
            targetFileInfoIndex = new ICFileInfoIndex();
            targetFileInfoIndex.KeyIndex = 0;
            targetFileInfoIndex.APPIndex = ICAPPTypes.Performance;
            CulturesHelper.GetProfileDefaultDescription(targetFileInfoIndex.KeyIndex, out defaultDesp);
            targetFileInfoIndex.Description = defaultDesp;
            targetFileInfoIndex.IsSelected = true;

            bSuccess = this.AddNewProfileIndexTable(targetFileInfoIndex, destinationConfigs);

            return bSuccess;
        }

        /// <summary>
        /// 更新 "效能" ≫ "CPU" 的 Profile ComboBox
        /// </summary>
        /// <param name="newUserConfiguration">Profile file</param>
        private void RefreshProfile4OverclockAdvancedPanel(List<ICFileInfoIndex> newUserConfiguration)
        {
            // Without any profile the control is disabled rather than showing an empty profile
            // box.
            if (newUserConfiguration.Count == 0)
            {
                this.EnableUserControl(false);
                return;
            }

            this.UcOverclockAdvancedPanel.RefreshProfileInfos(newUserConfiguration);
        }

        /// <summary>
        /// 更新效能相關頁面 "超頻" ≫ "CPU" 的資訊
        /// </summary>
        /// <param name="newTuningConfigDatas"></param>
        /// <description>
        /// Time Usage: 1ms
        /// </description>
        private void Refresh4OverclockAdvancedPanel(List<EasyTune.Common.TuningConfigData> newTuningConfigDatas)
        {
            // The previous list is emptied in place before the new one is assigned, so any other
            // holder of the old list sees it empty.
            if (this.UcOverclockAdvancedPanel.Configurations.Count > 0)
            {
                this.UcOverclockAdvancedPanel.Configurations.Clear();
            }

            this.UcOverclockAdvancedPanel.Configurations = newTuningConfigDatas;
        }

        /// <summary>
        /// 更新 "超頻" ≫ "CPU" 的資訊
        /// </summary>
        /// <param name="newProcessorInfo"></param>
        /// <param name="newMemorySummary"></param>
        private void RefreshInfo4OverclockAdvancedPanel(ProcessorInfo newProcessorInfo, MemorySummary newMemorySummary)
        {
            this.UcOverclockAdvancedPanel.InitSummary(newProcessorInfo, newMemorySummary);
        }

        /// <summary>
        /// 檢查 "超頻" ≫ "CPU" 的設定是否為預設值.
        /// </summary>
        /// <param name="newFanConfigChangedType">
        /// <para>Original: 由系統設定產生的預設值(components list count = 0), 通常此型態是指 "入門" 的狀態, 不會提供變更自訂選項.</para>
        /// <para>User: 由程式設定產生的回復為預設值的使用者選項</para>
        /// </param>
        /// <returns>
        /// (True): Current Value 與 Default Value 相同
        /// (False): 不盡相同
        /// </returns>
        private bool CheckDefaultProfile4OverclockAdvancedPanel(OverclockConfigChangedTypes newFanConfigChangedType = OverclockConfigChangedTypes.Original)
        {
            return this.UcOverclockAdvancedPanel.IsDefaultParameters();
        }

        /// <summary>
        /// "超頻" ≫ "CPU 電壓" 的 "Reset" 按鈕
        /// </summary>
        private void Reset4OverclockAdvancedPanel()
        {
            this.UcOverclockAdvancedPanel.ChangeConfig(CommandButtonTypes.Reset);
        }

        /// <summary>
        /// "超頻" ≫ "CPU" 的 "Default" 按鈕
        /// </summary>
        private void Default4OverclockAdvancedPanel()
        {
            this.UcOverclockAdvancedPanel.ChangeConfig(CommandButtonTypes.Default);
        }

        /// <summary>
        /// 套用目前 UI 的設定.
        /// </summary>
        /// <param name="pbRebootSystem">True for requesting re-boot to system, otherwise false.</param>
        /// <returns>
        /// <para>Apply目前的組態:</para>
        /// <para>(True): 成功</para>
        /// <para>(False): 失敗.</para>
        /// </returns>
        private bool Apply4OverclockAdvancedPanel(out bool pbRebootSystem)
        {
            bool bSuccess = false;
            OverclockOperateModes setupMode = OverclockOperateModes.Manual;
            CommandButtonTypes commandButtonSelection = CommandButtonTypes.Apply4SyncCurrentValue;

            pbRebootSystem = false;
            // The hardware is written first. The profile and the mode file are updated only after
            // that succeeds, so a failed write leaves the stored profile as it was.
            bSuccess = this.SetupOverclockSettingsByOverclockAdvancedPanel(commandButtonSelection, out pbRebootSystem);
            if (!bSuccess)
            {
                return bSuccess;
            }

            // A failed profile write returns false although the hardware already holds the new
            // values, and the mode file is then left unchanged.
            bSuccess = this.WriteOverclockSettingsProfileByOverclockAdvancedPanel();
            if (!bSuccess)
            {
                return bSuccess;
            }

            // Every successful apply from this panel records Manual as the operate mode.
            this.UpdateSetupModeInFile(setupMode);

            return bSuccess;
        }

        /// <summary>
        /// 從 "超頻" ≫ "CPU" 來 Apply overclcok 的設定 (CPU 和 PowerProtection)
        /// </summary>
        /// <param name="commandButtonSelection">Command button type</param>
        /// <param name="pbRebootSystem">True for requesting re-boot to system, otherwise false.</param>
        /// <returns>Setup singal overclock settings to system</returns>
        private bool SetupOverclockSettingsByOverclockAdvancedPanel(CommandButtonTypes commandButtonSelection, out bool pbRebootSystem)
        {
            bool bSuccess = false;
            pbRebootSystem = false;

            // An empty panel has nothing to apply and reports failure.
            if (this.UcOverclockAdvancedPanel.Configurations == null || this.UcOverclockAdvancedPanel.Configurations.Count == 0)
            {
                return bSuccess;
            }

            // The panel receives the command before its list is read. Both flags false then keep
            // only entries whose current value differs from the active value, plus the whole
            // NBFrequency group when any of it changed.
            this.UcOverclockAdvancedPanel.ChangeConfig(commandButtonSelection);
            bSuccess = this.SetupOverclockSettingsByDataType(this.UcOverclockAdvancedPanel.Configurations, false, false, out pbRebootSystem);

            return bSuccess;
        }

        /// <summary>
        /// 當 Power Source Resume 時, 會觸發本事件來設定效能參數
        /// </summary>
        /// <returns></returns>
        private bool SetupOverclockSettings4PowerResumeByOverclockAdvancedPanel()
        {
            bool bSuccess = false;
            CommandButtonTypes commandButtonSelection = CommandButtonTypes.Reset;
            List<EasyTune.Common.TuningConfigData> localData = null;
            List<EasyTune.Common.TuningConfigData> changedOcData = null;
            bool bReboot = false;

            if (this.UcOverclockAdvancedPanel.Configurations == null || this.UcOverclockAdvancedPanel.Configurations.Count == 0)
            {
                return bSuccess;
            }

            // Reset is sent to the panel, then the hardware is read again, so the comparison uses
            // what the system holds after resume.
            this.UcOverclockAdvancedPanel.ChangeConfig(commandButtonSelection);

            localData = new List<EasyTune.Common.TuningConfigData>();
            this.RetrieveOverclockSettings(ref localData);

            if (localData.Count == 0)
            {
                return bSuccess;
            }

            changedOcData = new List<EasyTune.Common.TuningConfigData>();
            // FilterDifferent compares the hardware list with the panel list and collects the
            // entries to restore. When it finds none, there is nothing to write and the result is
            // true.
            OverclockFind.FilterDifferent(localData, this.UcOverclockAdvancedPanel.Configurations, ref changedOcData, true);

            if (changedOcData.Count == 0)
            {
                bSuccess = true;
                return bSuccess;
            }

            // The third argument true turns off the current/active comparison, so every entry in
            // changedOcData is sent.
            bSuccess = this.SetupOverclockSettingsByDataType(changedOcData, false, true, out bReboot);

            return bSuccess;
        }

        /// <summary>
        /// 從 "超頻" ≫ "CPU" 寫入 Profile 的 method
        /// </summary>
        /// <returns>
        /// True for success, otherwise return False
        /// </returns>
        private bool WriteOverclockSettingsProfileByOverclockAdvancedPanel()
        {
            List<EasyTune.Common.SaveTunningConfigData> privateConfigs = null;
            List<EasyTune.Common.OverclockProfileData> destinationConfigs = null;
            ICFileInfoIndex targetFileInfoIndex = null;
            List<EasyTune.Common.TuningConfigData> writeOnlyData = null;
            bool bIsDefault = false;
            OverclockDataFilter dataFilter = null;

            // The panel receives Apply before its values are saved.
            this.UcOverclockAdvancedPanel.ChangeConfig(CommandButtonTypes.Apply);

            // With no profile selected the hardware write is the whole apply. Nothing is saved,
            // and the apply still counts as successful.
            if (this.UcOverclockAdvancedPanel.ProfileGroupSelection == null)
            {
                return true;
            }

            // 由於 panel 的資料會涵蓋 MemorySetting 的參數, 所以要 catch 掉它.
            targetFileInfoIndex = this.UcOverclockAdvancedPanel.ProfileGroupSelection;
            // RetrieveDataFilter adds the rules parsed from the panel data to the shared filter
            // before the loop asks it which entries to drop.
            this.RetrieveDataFilter(this.UcOverclockAdvancedPanel.Configurations, out dataFilter);

            writeOnlyData = new List<EasyTune.Common.TuningConfigData>();

            foreach (EasyTune.Common.TuningConfigData eachOne in this.UcOverclockAdvancedPanel.Configurations)
            {
                bIsDefault = false;

                // Frequency, power/VRM and memory-frequency entries that the filter marks as
                // ignorable are left out of the profile. Entries of every other type are always
                // saved.
                switch (eachOne.Type)
                {
                    case EasyTune.Common.TuningConfigDataType.CoreFrequency:
                    case EasyTune.Common.TuningConfigDataType.NBFrequency:
                        if (dataFilter.IsIgnoreFrequencyData(eachOne, true))
                        {
                            bIsDefault = true;
                        }
                        break;

                    case EasyTune.Common.TuningConfigDataType.CorePower:
                    case EasyTune.Common.TuningConfigDataType.TempVRMLevel:
                        if (dataFilter.IsIgnorePowerAndVoltageData(eachOne))
                        {
                            bIsDefault = true;
                        }
                        break;

                    case EasyTune.Common.TuningConfigDataType.MemFrequency:
                        if (dataFilter.IsIgnoreMemoryData(eachOne))
                        {
                            bIsDefault = true;
                        }
                        break;
                }

                if (bIsDefault == false)
                {
                    writeOnlyData.Add(eachOne);
                }
            }

            privateConfigs = new List<EasyTune.Common.SaveTunningConfigData>();
            // Both flags true convert every remaining entry regardless of editability or change,
            // so the profile stores the full set, not just the latest edits.
            this.ToSaveData(writeOnlyData, ref privateConfigs, true, true);

            destinationConfigs = new List<EasyTune.Common.OverclockProfileData>();
            this.ToProfileData(privateConfigs, ref destinationConfigs);

            // UpdateProfileIndexTable refuses the write when the stored table has no selected
            // entry.
            return this.UpdateProfileIndexTable(targetFileInfoIndex, destinationConfigs);
        }

        /// <summary>
        /// EZTune v1.0.1, 所有有關 Performance UI 的佈局資訊統一用本 method 來設定
        /// </summary>
        private void SetupPanelFlags4OverclockAdvancedPanel()
        {
            OverclockTuningPanelTypes panelFlags = OverclockTuningPanelTypes.None;
            OverclockTuningPanelManager ucConfigFlags = new OverclockTuningPanelManager();

            // The layout flags come from OverclockTuningPanelManager and are assigned only when
            // they differ from the panel's current flags.
            ucConfigFlags.ReadFlags(out panelFlags);
            if (this.UcOverclockAdvancedPanel.PanelFlags != panelFlags)
            {
                this.UcOverclockAdvancedPanel.PanelFlags = panelFlags;
            }
        }

        private void UcOverclockAdvancedPanel_Changed(object sender, OverclockConfigurationChangedRoutedEventArgs e)
        {
            // Nothing to do...
        }

        /// <summary>
        /// Edit/Save the mode with each combination on the ProfileComboBox.SelectedItem's event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcOverclockAdvancedPanel_ProfileComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ICFileInfoIndex selectedItem = null;
            List<OverclockProfileData> targetConfigs = null;

            // Only selection changes raised by the CPU tuning panel are handled.
            if (!(sender is OverclockComboCpuAdvancedPanel))
            {
                return;
            }

            // A cleared selection has no added item and leaves the panel as it is.
            if (e.AddedItems.Count == 0)
            {
                return;
            }

            selectedItem = e.AddedItems[0] as ICFileInfoIndex;
            if (selectedItem == null)
            {
                return;
            }

            // The event is marked handled before loading, so it stops here even when loading fails
            // below.
            e.Handled = true;

            targetConfigs = new List<OverclockProfileData>();
            // An unreadable or empty profile leaves the panel values untouched.
            if (!this.RetrieveProfileConfig(selectedItem, ref targetConfigs))
            {
                return;
            }

            if (targetConfigs.Count == 0)
            {
                return;
            }

            // The import is queued on the dispatcher, so it runs after this handler has returned.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.UcOverclockAdvancedPanel.ChangeConfig(CommandButtonTypes.ImportInternal, targetConfigs);
            }));
        }

        /// <summary>
        /// Edit/Save the description with each combination on the ProfileComboBoxEditButton.Click's event handler. (⁂)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcOverclockAdvancedPanel_ProfileComboBoxEditButtonClick(object sender, ProfileEditButtonClickRoutedEventArgs e)
        {
            if (!(sender is OverclockComboCpuAdvancedPanel))
            {
                return;
            }

            if (e.NewItem == null)
            {
                return;
            }

            // The edited item is passed to UpdateGroup, and Handled is set only after that call
            // returns.
            this.UpdateDescription4ProfileIndexTable(e.NewItem);

            e.Handled = true;
        }

        /// <summary>
        /// Copy the profile on the ProfileComboBoxAddButton.Click's event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcOverclockAdvancedPanel_ProfileComboBoxAddButtonClick(object sender, ProfileAddButtonClickRoutedEventArgs e)
        {
            if (!(sender is OverclockComboCpuAdvancedPanel))
            {
                return;
            }

            if (e.SourceItem == null || e.DestinationItem == null)
            {
                return;
            }

            // Both the source and the destination item go to CopyGroup, and its result is not
            // examined.
            this.CopyProfileIndexTable(e.SourceItem, e.DestinationItem);

            e.Handled = true;
        }

        /// <summary>
        /// Remove item(s) on the ProfileComboBox's event handler. (⁂)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcOverclockAdvancedPanel_ProfileComboBoxRemoveButtonClick(object sender, ProfileRemoveButtonClickRoutedEventArgs e)
        {
            if (!(sender is OverclockComboCpuAdvancedPanel))
            {
                return;
            }

            if (e.CurrentItem == null)
            {
                return;
            }

            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // After the removals the panel's current item is marked selected and stored, so a
            // selection remains.
            this.RemoveProfileIndexTable(e.CurrentItem, e.RemovedItems);

            e.Handled = true;
        }

        /// <summary>
        /// Apply is handled, if user doest not request cancel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcOverclockAdvancedPanel_ApplyButtonClick(object sender, RoutedEventArgs e)
        {
            OverclockComboCpuAdvancedPanel owner = null;
            bool bStatus = false;
            bool reboot = false;
            string msgCaption = string.Empty;
            string msgText = string.Empty;
            string dbgTxt = string.Empty;

            owner = sender as OverclockComboCpuAdvancedPanel;
            if (owner == null)
            {
                return;
            }

            // Clicks from a hidden panel are ignored, so only the page the user sees can apply.
            if (owner.Visibility != Visibility.Visible)
            {
                return;
            }

            bStatus = this.Apply4OverclockAdvancedPanel(out reboot);
            if (bStatus)
            {
                // Only successful applies from this panel are counted.
                // SetupOverclockSettingsByPowerResume skips re-applying while the count is still
                // zero.
                this.ApplyButtonCount += 1;

                if (reboot)
                {
                    // The reboot prompt uses localized text. On Yes the system restarts at once;
                    // on any other result nothing further happens.
                    OverclockCulturesHelper.GetMemoryRebootText(this, out msgCaption, out msgText);

                    if (this.ShowMessageBox(msgText, msgCaption, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        this.RebootSystemNow();
                    }
                }
            }
            else
            {
                // A failure is only logged, and no message is shown to the user.
                dbgTxt = $"Overclock is failed in the APPLY button procedure.";
                this.LogWarn(dbgTxt);
            }
        }

        private void UcOverclockAdvancedPanel_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
        }

        private void UcOverclockAdvancedPanel_ResetButtonClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 讀取並初始 Object 供 "DDR" 頁面使用
        /// </summary>
        /// <returns></returns>
        private bool InitObjects4OverclockComboDdrAdvancedPanel()
        {
            List<EasyTune.Common.TuningConfigData> mReadList = null;
            List<MemoryTimingConfigData> mBoxList = null;
            bool bIgnoreCheckIsSupported = true;
            bool bSuccess = false;
            // Passing true skips the support check, so bSuccess is always true here, and the DDR
            // values are read whatever the CPU tuning object reports.
            bSuccess = this.InitOverclockObjects(bIgnoreCheckIsSupported);
            if (bSuccess)
            {
                mReadList = new List<EasyTune.Common.TuningConfigData>();
                // Reads all tuning values and keeps the memory, core frequency and core power
                // entries that the filter does not exclude.
                this.RetrieveOverclockDdrSettings(ref mReadList);
                if (mReadList.Count > 0)
                {
                    // 更新 ddr overclock 相關元件
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        // This runs on the UI thread, because the menu handler calls this method
                        // from a pool thread.
                        this.Refresh4OverclockComboDdrAdvancedPanel(mReadList);
                    }));
                }
            }

            // Timing values come from a separate module and are shown only when it reports support
            // and returns at least one entry.
            if (this.InitMemoryTiimingObjects())
            {
                mBoxList = new List<MemoryTimingConfigData>();
                this.RetrieveOverclockDdrTimingSettings(ref mBoxList);
                if (mBoxList.Count > 0)
                {
                    // 更新 ddr overclock 相關元件
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        this.Refresh4OverclockComboDdrAdvancedPanel(mBoxList);
                    }));
                }
            }

            // The timing result does not affect the return value.
            return bSuccess;
        }

        /// <summary>
        /// 更新效能相關頁面 "超頻" ≫ "DDR" 的資訊
        /// </summary>
        /// <param name="newTuningConfigDatas"></param>
        private void Refresh4OverclockComboDdrAdvancedPanel(List<EasyTune.Common.TuningConfigData> newTuningConfigDatas)
        {
            if (this.UcOverclockComboDdrAdvancedPanel.Configurations.Count > 0)
            {
                this.UcOverclockComboDdrAdvancedPanel.Configurations.Clear();
            }

            this.UcOverclockComboDdrAdvancedPanel.Configurations = newTuningConfigDatas;
        }

        /// <summary>
        /// 更新效能相關頁面 "超頻" ≫ "DDR" 的 Timing 資訊
        /// </summary>
        /// <param name="newTuningConfigDatas"></param>
        private void Refresh4OverclockComboDdrAdvancedPanel(List<MemoryTimingConfigData> newTuningConfigDatas)
        {
            if (this.UcOverclockComboDdrAdvancedPanel.TimingConfigurations.Count > 0)
            {
                this.UcOverclockComboDdrAdvancedPanel.TimingConfigurations.Clear();
            }

            this.UcOverclockComboDdrAdvancedPanel.TimingConfigurations = newTuningConfigDatas;
        }

        /// <summary>
        /// Apply overclock config
        /// </summary>
        /// <param name="pbRebootSystem">True for requesting re-boot to system, otherwise false.</param>
        /// <returns></returns>
        private bool Apply4OverclockComboDdrAdvancedPanel(out bool pbRebootSystem)
        {
            CommandButtonTypes commandButtonSelection = CommandButtonTypes.Apply4SyncCurrentValue;

            pbRebootSystem = false;
            return this.SetupOverclockSettingsByOverclockComboDdrAdvancedPanel(commandButtonSelection, out pbRebootSystem);
        }

        /// <summary>
        /// 從 "超頻" ≫ "DDR" 來 Apply overclock 的設定 (Memory 和 Memory Timing)
        /// </summary>
        /// <param name="commandButtonSelection">Command button type</param>
        /// <param name="pbRebootSystem">True for requesting re-boot to system, otherwise false.</param>
        /// <returns>Setup singal overclock settings to system</returns>
        private bool SetupOverclockSettingsByOverclockComboDdrAdvancedPanel(CommandButtonTypes commandButtonSelection, out bool pbRebootSystem)
        {
            bool bSuccess = false;
            bool bSuccess1 = false;
            bool bSuccess2 = false;
            List<SaveTunningConfigData> writeMemConfigurations = null;
            List<MemoryTimingConfigData> writeMemTimingConfigurations = null;

            pbRebootSystem = false;

            // Get the lastest data from UI
            writeMemTimingConfigurations = new List<MemoryTimingConfigData>();
            // Modified timing entries are collected before the panel receives the command.
            this.UcOverclockComboDdrAdvancedPanel.ReadModifiedConfig(ref writeMemTimingConfigurations);

            this.UcOverclockComboDdrAdvancedPanel.ChangeConfig(commandButtonSelection);

            writeMemConfigurations = new List<SaveTunningConfigData>();
            // Both flags false: only entries whose current value differs from the active value,
            // plus the whole NBFrequency group when any of it changed, become save records.
            this.ToSaveData4OCDdr(this.UcOverclockComboDdrAdvancedPanel.Configurations, ref writeMemConfigurations, false, false);
            if (writeMemConfigurations.Count > 0)
            {
                // Only the memory-settings write can request a reboot; the timing write does not
                // report one.
                bSuccess1 = this.SetupOverclockSettings(writeMemConfigurations, out pbRebootSystem);
            }
            else
            {
                // An empty change list counts as success for its part.
                bSuccess1 = true;
            }

            if (writeMemTimingConfigurations.Count > 0)
            {
                bSuccess2 = this.SetupOverclockDdrTimingSettings(writeMemTimingConfigurations);
            }
            else
            {
                bSuccess2 = true;
            }

            // Apply is sent to the panel whether or not the writes succeeded.
            this.UcOverclockComboDdrAdvancedPanel.ChangeConfig(CommandButtonTypes.Apply);

            // The result is true when either part succeeded, and also when neither part had
            // anything to write.
            if (bSuccess1 || bSuccess2)
            {
                bSuccess = true;
            }

            return bSuccess;
        }

        private void UcOverclockComboDdrAdvancedPanel_Changed(object sender, OverclockConfigurationChangedRoutedEventArgs e)
        {
            // Nothing to do...
        }

        /// <summary>
        /// DDR Overclock 頁面, Apply Button (split)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcOverclockComboDdrAdvancedPanel_ApplyButtonClick(object sender, RoutedEventArgs e)
        {
            OverclockComboDdrAdvancedPanel owner;
            bool bStatus = false;
            bool reboot = false;
            string msgCaption = string.Empty;
            string msgText = string.Empty;

            owner = sender as OverclockComboDdrAdvancedPanel;
            if (owner == null)
            {
                return;
            }

            if (owner.Visibility != Visibility.Visible)
            {
                return;
            }

            // DDR applies do not increase ApplyButtonCount, so they alone do not lead to a
            // re-apply after resume.
            bStatus = this.Apply4OverclockComboDdrAdvancedPanel(out reboot);
            if (bStatus == true)
            {
                if (reboot)
                {
                    OverclockCulturesHelper.GetMemoryRebootText(this, out msgCaption, out msgText);

                    if (this.ShowMessageBox(msgText, msgCaption, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        this.RebootSystemNow();
                    }
                    else
                    {
                        // Declining the reboot disables the DDR panel, so no further DDR edits can
                        // be made until it is enabled again.
                        if (owner.IsEnabled)
                        {
                            owner.IsEnabled = false;
                        }
                    }
                }
            }
        }

        private void UcOverclockComboDdrAdvancedPanel_ResetButtonClick(object sender, RoutedEventArgs e)
        {
        }

        private void UcOverclockComboDdrAdvancedPanel_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 讀取並初始 Object 供 "Alert" 頁面使用
        /// </summary>
        /// <returns></returns>
        private bool InitObjects4OverclockComboSystemAlertPanel()
        {
            bool bSuccess = false;
            int cycleDetection = VAL_SYSTEM_ALERT_DEFAULT_CYCLE;
            ulong uiMbGroupNumber = 0;

            // 目前 profile 的設定
            List<SystemAlertDataConfig> tarCurrentFreqConfigs = null;
            List<SystemAlertDataConfig> tarVoltConfigs = null;
            List<SystemAlertDataConfig> tarTempConfigs = null;
            List<SystemAlertDataConfig> tarFanConfigs = null;
            List<SystemAlertDataConfig> tarCurrentPowerConfigs = null;
            List<SystemAlertDataConfig> tarCurrentSoundConfigs = null;

            // 預設 profile 的設定
            List<SystemAlertDataConfig> tempCurrentFreqConfigs = null;
            List<SystemAlertDataConfig> tarDefaultVoltConfigs = null;
            List<SystemAlertDataConfig> tarDefaultTempConfigs = null;
            List<SystemAlertDataConfig> tarDefaultFanConfigs = null;
            List<SystemAlertDataConfig> tempCurrentPowerConfigs = null;
            List<SystemAlertDataConfig> tempCurrentSoundConfigs = null;

            // A group number of 0 stops initialization, and InitObjects then does not add Alert to
            // the menu flags.
            this.RetrieveGroupNumber(out uiMbGroupNumber);
            if (uiMbGroupNumber == 0)
            {
                return bSuccess;
            }

            try
            {
                tempCurrentFreqConfigs = new List<SystemAlertDataConfig>();
                tempCurrentPowerConfigs = new List<SystemAlertDataConfig>();
                tempCurrentSoundConfigs = new List<SystemAlertDataConfig>();

                tarDefaultVoltConfigs = new List<SystemAlertDataConfig>();
                tarDefaultTempConfigs = new List<SystemAlertDataConfig>();
                tarDefaultFanConfigs = new List<SystemAlertDataConfig>();

                // The default profile is rebuilt from the current hardware monitor data on every
                // call. Frequency, power and sound lists are filled as well, but only voltage,
                // temperature and fan are compared below.
                this.ReadDefaultProfile4SystemAlert(ref cycleDetection,
                    ref tempCurrentFreqConfigs, ref tarDefaultVoltConfigs, ref tarDefaultFanConfigs, ref tarDefaultTempConfigs,
                    ref tempCurrentPowerConfigs, ref tempCurrentSoundConfigs);
                // Without any voltage, temperature or fan defaults the alert page is not
                // initialized.
                if (tarDefaultVoltConfigs.Count > 0 || tarDefaultTempConfigs.Count > 0 || tarDefaultFanConfigs.Count > 0)
                {
                    bSuccess = true;
                }

                if (bSuccess == false)
                {
                    return bSuccess;
                }

                // 讀取 Hardware Monitor 的集合以及 Local Profile 然後比較出不同的部分
                bSuccess = false; // default for goto step
                tarCurrentFreqConfigs = new List<SystemAlertDataConfig>();
                tarCurrentPowerConfigs = new List<SystemAlertDataConfig>();
                tarCurrentSoundConfigs = new List<SystemAlertDataConfig>();

                tarVoltConfigs = new List<SystemAlertDataConfig>();
                tarTempConfigs = new List<SystemAlertDataConfig>();
                tarFanConfigs = new List<SystemAlertDataConfig>();

                // Reads the user profile, creating it from the same hardware data when the file
                // does not exist yet.
                this.ReadProfile4SystemAlert(ref cycleDetection,
                    ref tarCurrentFreqConfigs, ref tarVoltConfigs, ref tarFanConfigs, ref tarTempConfigs,
                    ref tarCurrentPowerConfigs, ref tarCurrentSoundConfigs);
                if (tarVoltConfigs.Count > 0 || tarTempConfigs.Count > 0 || tarFanConfigs.Count > 0)
                {
                    // A differing count in any category means the user file no longer matches the
                    // sensors. Example: 5 voltage defaults against 4 saved entries deletes the
                    // file, writes the defaults as the new user profile and shows clones of the
                    // defaults.
                    if (tarVoltConfigs.Count != tarDefaultVoltConfigs.Count
                        || tarFanConfigs.Count != tarDefaultFanConfigs.Count
                        || tarTempConfigs.Count != tarDefaultTempConfigs.Count)
                    {
                        this.DeleteSystemAlertFile();

                        this.WriteProfile4SystemAlert(cycleDetection, tempCurrentFreqConfigs, tarDefaultVoltConfigs, tarDefaultFanConfigs, tarDefaultTempConfigs,
                            tempCurrentPowerConfigs, tempCurrentSoundConfigs);

                        this.CloneValue(tarDefaultVoltConfigs, ref tarVoltConfigs);
                        this.CloneValue(tarDefaultFanConfigs, ref tarFanConfigs);
                        this.CloneValue(tarDefaultTempConfigs, ref tarTempConfigs);

                        if (tarVoltConfigs.Count > 0 || tarTempConfigs.Count > 0 || tarFanConfigs.Count > 0)
                        {
                            bSuccess = true;
                        }
                    }
                    else
                    {
                        // The counts match, so the saved user values are kept as they are.
                        bSuccess = true;
                    }
                }

                // 依照比較出不同部分顯示在 panel 上
                if (bSuccess)
                {
                    // Panel setup is queued on the UI thread, and this method does not touch the
                    // captured lists again.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        this.Init4OverclockComboSystemAlertPanel(tarVoltConfigs, tarDefaultVoltConfigs, tarTempConfigs, tarDefaultTempConfigs, tarFanConfigs, tarDefaultFanConfigs);
                    }));
                }
            }
            catch (Exception)
            {
                // Any exception reports false, so InitObjects does not add Alert to the menu
                // flags.
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// 根據 Engin, panel, hw monitor, profile 同步比較後, 更新相關 UI 資訊
        /// </summary>
        /// <param name="voltageConfigs"></param>
        /// <param name="voltageDefaultConfigs"></param>
        /// <param name="temperatureConfigs"></param>
        /// <param name="temperatureDefaultConfigs"></param>
        /// <param name="fanConfigs"></param>
        /// <param name="fanDefaultConfigs"></param>
        private void Init4OverclockComboSystemAlertPanel(List<SystemAlertDataConfig> voltageConfigs, List<SystemAlertDataConfig> voltageDefaultConfigs,
            List<SystemAlertDataConfig> temperatureConfigs, List<SystemAlertDataConfig> temperatureDefaultConfigs,
            List<SystemAlertDataConfig> fanConfigs, List<SystemAlertDataConfig> fanDefaultConfigs)
        {
            // Each category is assigned only when it has entries, so an empty category leaves the
            // panel's existing lists in place.
            if (voltageConfigs.Count > 0)
            {
                this.UcOverclockComboSystemAlertPanel.VoltageConfigurations = voltageConfigs;
                this.UcOverclockComboSystemAlertPanel.VoltageDefaultConfigurations = voltageDefaultConfigs;
            }

            if (temperatureConfigs.Count > 0)
            {
                this.UcOverclockComboSystemAlertPanel.TemperatureConfigurations = temperatureConfigs;
                this.UcOverclockComboSystemAlertPanel.TemperatureDefaultConfigurations = temperatureDefaultConfigs;
            }

            if (fanConfigs.Count > 0)
            {
                this.UcOverclockComboSystemAlertPanel.FanConfigurations = fanConfigs;
                this.UcOverclockComboSystemAlertPanel.FanDefaultConfigurations = fanDefaultConfigs;
            }
        }

        /// <summary>
        /// Apply system alert UI 上的資訊
        /// </summary>
        /// <returns></returns>
        private bool Apply4OverclockComboSystemAlertPanel()
        {
            bool bSuccess = false;
            string dbgTxt = string.Empty;

            // 將 UI 的資訊寫入到 profile
            bSuccess = this.WriteProfileByOverclockComboSystemAlertPanel();
            // A failed profile write stops here, and the sensor agent is not started.
            if (bSuccess == false)
            {
                return bSuccess;
            }

            // The sensor agent is launched after the new profile is on disk. RunMbSensord itself
            // skips the launch when no alert item is enabled.
            this.RunMbSensord();

            return bSuccess;
        }

        /// <summary>
        /// 從 panel 更新 profile 資訊
        /// </summary>
        /// <returns></returns>
        private bool WriteProfileByOverclockComboSystemAlertPanel()
        {
            bool bSuccess = false;
            CommandButtonTypes commandButtonSelection = CommandButtonTypes.Apply;
            List<SystemAlertDataConfig> freqConfigs = null;
            List<SystemAlertDataConfig> voltConfigs = null;
            List<SystemAlertDataConfig> fanConfigs = null;
            List<SystemAlertDataConfig> tempConfigs = null;
            List<SystemAlertDataConfig> powerConfigs = null;
            List<SystemAlertDataConfig> soundConfigs = null;

            try
            {
                // Apply is sent to the panel before its lists are read.
                this.UcOverclockComboSystemAlertPanel.ChangeConfig(commandButtonSelection);

                // Frequency, power and sound alerts are not edited on this page and are written as
                // empty lists. The cycle written is always VAL_SYSTEM_ALERT_DEFAULT_CYCLE.
                freqConfigs = new List<SystemAlertDataConfig>();
                voltConfigs = this.UcOverclockComboSystemAlertPanel.VoltageConfigurations;

                fanConfigs = this.UcOverclockComboSystemAlertPanel.FanConfigurations;
                tempConfigs = this.UcOverclockComboSystemAlertPanel.TemperatureConfigurations;

                powerConfigs = new List<SystemAlertDataConfig>();
                soundConfigs = new List<SystemAlertDataConfig>();

                this.WriteProfile4SystemAlert(VAL_SYSTEM_ALERT_DEFAULT_CYCLE, freqConfigs,
                    voltConfigs, fanConfigs, tempConfigs, powerConfigs, soundConfigs);

                bSuccess = true;
            }
            catch (Exception)
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        private void UcOverclockComboSystemAlertPanel_Changed(object sender, OverclockConfigurationChangedRoutedEventArgs e)
        {
            // Nothing to do...
        }

        /// <summary>
        /// System Alert 頁面, Apply Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcOverclockComboSystemAlertPanel_ApplyButtonClick(object sender, RoutedEventArgs e)
        {
            OverclockComboSystemAlertPanel owner;

            owner = sender as OverclockComboSystemAlertPanel;
            if (owner == null)
            {
                return;
            }

            if (owner.Visibility != Visibility.Visible)
            {
                return;
            }

            if (this.Apply4OverclockComboSystemAlertPanel())
            {
                if (owner.IsEnabled == false)
                {
                    owner.IsEnabled = false;
                }
            }
            else
            {
                // A failed write disables the alert panel.
                if (owner.IsEnabled)
                {
                    owner.IsEnabled = false;
                }
            }
        }

        private void UcOverclockComboSystemAlertPanel_ResetButtonClick(object sender, RoutedEventArgs e)
        {
        }

        private void UcOverclockComboSystemAlertPanel_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 偵測 EasyTune Engine Service 是否存在, 並判斷是否需要啟動服務
        /// </summary>
        /// <param name="pCurrentServiceStatus"></param>
        /// <returns></returns>
        private bool InitEasyTuneEngineServiceMonitor(out ServiceControllerStatus pCurrentServiceStatus)
        {
            bool bSuccess = false;
            bool bToRunAsyncEvent = false;

            pCurrentServiceStatus = ServiceControllerStatus.Stopped;
            // If the service is not installed, the status reads Stopped and false ends the whole
            // delayed construction.
            if (EZTuneServiceAssistant.IsInstall() == false)
            {
                return bSuccess;
            }

            pCurrentServiceStatus = EZTuneServiceAssistant.GetStatus();
            // If the service is already running, no watcher is created, and
            // FreeEasyTuneEngineServiceMonitor later finds nothing to release.
            if (pCurrentServiceStatus == ServiceControllerStatus.Running)
            {
                bSuccess = true;
                return bSuccess;
            }

            var currentEngineStatus = pCurrentServiceStatus;
            if (this.m_easyTuneEngineManager == null)
            {
                // The watcher is created once, and bToRunAsyncEvent limits event subscription to
                // that first creation.
                this.m_easyTuneEngineManager = new EasyTuneEngineServiceAsynchronizeManagement();
                bToRunAsyncEvent = true;
            }

            bSuccess = true;
            // The returned status is read again from the watcher. If it already reports Running,
            // DelayConstruction_Tick takes the direct initialization path and no events are
            // subscribed.
            pCurrentServiceStatus = this.m_easyTuneEngineManager.Status;

            if (bToRunAsyncEvent)
            {
                if (this.m_easyTuneEngineManager.Status != ServiceControllerStatus.Running)
                {
                    this.m_easyTuneEngineManager.Running += this.EasyTuneEngineService_Running;
                    this.m_easyTuneEngineManager.Stopped += this.EasyTuneEngineService_Stopped;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// 啟動與關閉 EasyTune 服務
        /// </summary>
        /// <param name="bStartService">True is to start service, otherwise is to stop service</param>
        private bool StartEasyTuneService(bool bStartService)
        {
            bool bSuccess = true;

            if (bStartService)
            {
                // VAL_START_SERVICE_TIMEOUT is passed as the start wait. The method reports true
                // whatever the outcome, and initialization waits for the Running event.
                this.m_easyTuneEngineManager.Start(VAL_START_SERVICE_TIMEOUT);
            }
            else
            {
                this.m_easyTuneEngineManager.Stop();
            }

            return bSuccess;
        }

        private void FreeEasyTuneEngineServiceMonitor()
        {
            // Handlers are removed before Dispose, so no Running or Stopped event reaches this
            // control afterwards. The field is set to null, so a second call does nothing.
            if (this.m_easyTuneEngineManager != null)
            {
                this.m_easyTuneEngineManager.Running -= this.EasyTuneEngineService_Running;
                this.m_easyTuneEngineManager.Stopped -= this.EasyTuneEngineService_Stopped;
                this.m_easyTuneEngineManager.Dispose();
                this.m_easyTuneEngineManager = null;
            }
        }

        /// <summary>
        /// 啟動一個延遲 200 毫秒執行的 DispatcherTimer, 等待與 EZTune Engine 溝通的事件相關物件準備完畢, 
        /// 再來釋放 EZTune Engine Service 資源與事件.
        /// </summary>
        private void FreeEasyTuneEngineServiceMonitorAsync()
        {
            // Release is deferred through a one-shot 200 ms DispatcherTimer instead of happening
            // directly inside the initialization call.
            var tmrDelayFreeRes = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(200)
            };

            tmrDelayFreeRes.Tick += this.FreeEasyTuneEngineServiceMonitor_Tick;
            tmrDelayFreeRes.Start();
        }

        /// <summary>
        /// 初始物件觸發條件來自於與 EZTune Engine 進行溝通時通知狀態的事件
        /// </summary>
        /// <param name="bMyUserControlIsEnabled"></param>
        /// <param name="MyUserControlIsVisible"></param>
        private void InitObjectsTriggerByRunningEvent(bool bMyUserControlIsEnabled, bool MyUserControlIsVisible)
        {
            bool bSuccess = false;
            bool bEnableUC = false;
            Stopwatch aWatch = null;
            string dbgTxt = null;

            // IsEnabled false means initialization has not yet succeeded. A success enables the
            // control, so later Running events skip this block.
            if (bMyUserControlIsEnabled == false)
            {
                aWatch = Stopwatch.StartNew();
                // This runs on a pool thread, and InitObjects queues all of its UI work.
                bSuccess = this.InitObjects();
                dbgTxt = $"The status of {nameof(this.InitObjects)} is {bSuccess} and spent {aWatch.ElapsedMilliseconds}ms in the {nameof(this.InitObjectsTriggerByRunningEvent)} function";
                this.LogInfo(dbgTxt);

                if (bSuccess)
                {
                    bEnableUC = true;

                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        // 要開啟此 UC = true, Visible 為 true 才會觸發 SetVisible(true) 事件 -> HandleOnVisible() 然後要 start hw monitor timer
                        // 此事件是透過主視窗 go to page for the first time or initial setting triggerd 
                        if (MyUserControlIsVisible && !this.CheckHardwareMonitorTimerRunning())
                        {
                            // Starts monitoring for a control that was already visible when
                            // initialization began, unless the timer is already running.
                            this.StartHardwareMonitorTimer(TimeSpan.FromMilliseconds(VAL_HARDWARE_MONITOR_INTERVAL_MILLISECOND));
                        }

                        // The sensor agent is launched after InitObjects has prepared the alert
                        // profile. NotifyOnUIEvent then sends the capability list to MainWindow,
                        // once per control.
                        this.RunMbSensord();

                        // MainWindow will push message into UI
                        this.NotifyOnUIEvent();
                    }));
                }
                else
                {
                    bEnableUC = false;
                }

                // Dispatcher items of the same priority run in order, so the enable state is
                // applied after the panel updates that InitObjects queued.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    this.EnableUserControl(bEnableUC);
                }));

                // The service watcher is released after the first initialization attempt, whether
                // it succeeded or not.
                this.FreeEasyTuneEngineServiceMonitorAsync();

                aWatch.Stop();
                dbgTxt = $"{nameof(this.InitObjectsTriggerByRunningEvent)} is spent {aWatch.ElapsedMilliseconds}ms";
                this.LogInfo(dbgTxt);
            }
        }

        /// <summary>
        /// 啟動一個延遲 200 毫秒執行的 DispatcherTimer, 當訊息通知 Service 為 Running 的狀態時, 
        /// 可以釋放物件資源. (要在主畫面完成 UI 後再處理)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FreeEasyTuneEngineServiceMonitor_Tick(object sender, EventArgs e)
        {
            DispatcherTimer tmrDelayFreeRes = null;

            tmrDelayFreeRes = sender as DispatcherTimer;
            if (tmrDelayFreeRes == null)
            {
                return;
            }

            tmrDelayFreeRes.Stop();

            this.FreeEasyTuneEngineServiceMonitor();
        }

        private async void EasyTuneEngineService_Running(object sender, EventArgs e)
        {
            // IsEnabled and IsVisible are read before Task.Run, because the pool thread cannot
            // read dependency properties.
            bool bThisEnabled = this.IsEnabled;
            bool bThisVisible = this.IsVisible;
            string dbgTxt = $"EasyTuneEngineService is running.";
            this.LogInfo(dbgTxt);

            await Task.Run(() =>
            {
                this.InitObjectsTriggerByRunningEvent(bThisEnabled, bThisVisible);
            });
        }

        private void EasyTuneEngineService_Stopped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// InitOverclock
        /// </summary>
        /// <param name="bIgnoreCheckIsSupported"></param>
        /// <description>
        /// Time Usage: 1ms
        /// </description>
        private bool InitOverclockObjects(bool bIgnoreCheckIsSupported = false)
        {
            bool bSupported = false;

            // The tuning object is kept across calls. With bIgnoreCheckIsSupported the result is
            // true without asking IsSupported, as the DDR page does.
            if (this.m_overclockAdvancedTweaker == null)
            {
                this.m_overclockAdvancedTweaker = new OverclockAdvancedTweak();
            }

            if (!bIgnoreCheckIsSupported)
            {
                bSupported = this.m_overclockAdvancedTweaker.IsSupported;
            }
            else
            {
                bSupported = true;
            }

            return bSupported;
        }

        private bool InitMemoryTiimingObjects()
        {
            // Created once and kept; the support result is asked again on every call.
            if (this.m_memTimingMgr == null)
            {
                this.m_memTimingMgr = new MemoryTimingControlModule();
            }

            return this.m_memTimingMgr.IsSupported;
        }

        private bool InitPowerProtectionObjects()
        {
            // Created once; IsSupport is asked again on every call.
            if (this.m_powerprotectMgr == null)
            {
                this.m_powerprotectMgr = new PowerProtectionControlModule();
            }

            return this.m_powerprotectMgr.IsSupport();
        }

        /// <summary>
        /// 1. InitOverclock; 2. GetConfig()
        /// </summary>
        /// <param name="pCurrentOverclockConfigs"></param>
        private void RetrieveOverclockDdrSettings(ref List<EasyTune.Common.TuningConfigData> pCurrentOverclockConfigs)
        {
            List<EasyTune.Common.TuningConfigData> destinationConfigs = null;
            OverclockDataFilter dataFilter = null;

            if (pCurrentOverclockConfigs == null)
            {
                return;
            }

            if (pCurrentOverclockConfigs.Count > 0)
            {
                pCurrentOverclockConfigs.Clear();
            }

            destinationConfigs = new List<EasyTune.Common.TuningConfigData>();
            // All tuning values are read through the same path as the CPU page and then narrowed
            // below.
            this.RetrieveOverclockSettings(ref destinationConfigs);

            if (destinationConfigs.Count == 0)
            {
                return;
            }

            // The shared filter's rules are extended with the rules parsed from this data before
            // any entry is tested.
            this.RetrieveDataFilter(destinationConfigs, out dataFilter);

            foreach (EasyTune.Common.TuningConfigData eachOne in destinationConfigs)
            {
                if (dataFilter.IsIgnoreMemoryData(eachOne))
                {
                    continue;
                }

                // MemFrequency, CoreFrequency and CorePower entries are kept as clones; every
                // other type is dropped.
                switch (eachOne.Type)
                {
                    case EasyTune.Common.TuningConfigDataType.MemFrequency:
                    case EasyTune.Common.TuningConfigDataType.CoreFrequency:
                    case EasyTune.Common.TuningConfigDataType.CorePower:
                        pCurrentOverclockConfigs.Add(eachOne.Clone() as EasyTune.Common.TuningConfigData);
                        break;
                }
            }
        }

        /// <summary>
        /// 1. InitOverclock; 2. GetConfig()
        /// <para>small function (v1.0.1 load: 42; get: 3)</para>
        /// <para>big function (v1.0.1 load: 16; get: 23)</para>
        /// </summary>
        /// <param name="pCurrentOverclockConfigs"></param>
        private void RetrieveOverclockSettings(ref List<EasyTune.Common.TuningConfigData> pCurrentOverclockConfigs)
        {
            List<EasyTune.Common.TuningConfigData> mbConfigs = null;
            List<EasyTune.Common.TuningConfigData> tempTypeConfigs = null;

            if (pCurrentOverclockConfigs == null)
            {
                return;
            }

            // The caller's list is reused: it is cleared here and then refilled by CopyByRule.
            if (pCurrentOverclockConfigs.Count > 0)
            {
                pCurrentOverclockConfigs.Clear();
            }

            mbConfigs = new List<EasyTune.Common.TuningConfigData>();
            tempTypeConfigs = new List<EasyTune.Common.TuningConfigData>();

            try
            {
                if (this.m_overclockAdvancedTweaker != null)
                {
                    // Generic tuning values are read first, and the three power protection groups
                    // are appended to the same list.
                    this.m_overclockAdvancedTweaker.Get(ref mbConfigs);
                }

                if (this.m_powerprotectMgr != null)
                {
                    // 以下為外部銜接的設定資訊,
                    // 把 private type 轉成 generic type.
                    this.m_powerprotectMgr.GetData(PowerProtectionTypes.LowTemperatureVoltageDroop, ref tempTypeConfigs);
                    // Each GetData result is converted to generic tuning data and appended to
                    // mbConfigs by AddToSource.
                    OverclockDataConverter.AddToSource(tempTypeConfigs, ref mbConfigs);

                    this.m_powerprotectMgr.GetData(PowerProtectionTypes.ExpectImaxCurrent, ref tempTypeConfigs);
                    OverclockDataConverter.AddToSource(tempTypeConfigs, ref mbConfigs);

                    this.m_powerprotectMgr.GetData(PowerProtectionTypes.ExpectTvrmTemperature, ref tempTypeConfigs);
                    OverclockDataConverter.AddToSource(tempTypeConfigs, ref mbConfigs);
                }

                // CopyByRule decides which of the collected entries end up in the caller's list.
                OverclockDataConverter.CopyByRule(mbConfigs, ref pCurrentOverclockConfigs);
            }
            catch
            {
                // Exceptions from the engine reach the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// 取得目前的 DDR Timing 設定
        /// </summary>
        /// <param name="pCurrentOverclockConfigs"></param>
        private void RetrieveOverclockDdrTimingSettings(ref List<MemoryTimingConfigData> pCurrentOverclockConfigs)
        {
            // The caller's list is left untouched when the module is missing or unsupported;
            // otherwise it is cleared and filled by GetConfig.
            if (this.m_memTimingMgr == null || this.m_memTimingMgr.IsSupported == false)
            {
                return;
            }

            if (pCurrentOverclockConfigs == null)
            {
                return;
            }

            if (pCurrentOverclockConfigs.Count > 0)
            {
                pCurrentOverclockConfigs.Clear();
            }

            this.m_memTimingMgr.GetConfig(ref pCurrentOverclockConfigs);
        }

        /// <summary>
        /// 設定 DDR Timing 到系統
        /// </summary>
        /// <param name="newConfigs"></param>
        /// <returns></returns>
        private bool SetupOverclockDdrTimingSettings(List<MemoryTimingConfigData> newConfigs)
        {
            bool bSuccess = false;

            // Fails without a supported module or with nothing to write, and any exception from
            // SetConfig becomes false.
            if (this.m_memTimingMgr == null || this.m_memTimingMgr.IsSupported == false)
            {
                return bSuccess;
            }

            if (newConfigs == null || newConfigs.Count == 0)
            {
                return bSuccess;
            }

            try
            {
                this.m_memTimingMgr.SetConfig(ref newConfigs);
                bSuccess = true;
            }
            catch (Exception)
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Apply overclock settings.
        /// </summary>
        /// <param name="newOperateMode"></param>
        /// <returns>True for success, otherwise return False.</returns>
        private bool SetupByModeSelection(OverclockOperateModes newOperateMode)
        {
            bool bSuccess = false;
            QuickBoostLevels boostLevelByMode = QuickBoostLevels.None;

            if (this.m_overclockBoostTweaker == null || !this.m_overclockBoostTweaker.IsSupported)
            {
                return bSuccess;
            }

            // Only Quick mode changes the boost level; Manual and every other mode return false
            // here.
            if (newOperateMode == OverclockOperateModes.Quick)
            {
                // ToLibLevel maps the operate mode to a boost level. None means there is no
                // mapping, so nothing is set.
                boostLevelByMode = OverclockDataConverter.ToLibLevel(newOperateMode);
                if (boostLevelByMode != QuickBoostLevels.None)
                {
                    this.m_overclockBoostTweaker.SetLevel(boostLevelByMode);
                    bSuccess = true;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// 設定目前 usercontrol 某一項超頻設定資訊到 Engine (Setup singal overclock settings to system).
        /// </summary>
        /// <param name="targetConfigurations">User interface configurations.</param>
        /// <param name="bIgnoreIsEditable">True to ignore the setting of CurrentValue.</param>
        /// <param name="bIgnoreCompareActiveAndCurrentIndex">
        /// True to ignore the Active == Current comparison item, otherwise skip the setting data's comparison procedure.
        /// </param>
        /// <returns>True for success, otherwise return False.</returns>
        private bool SetupOverclockSettingsByDataType(List<EasyTune.Common.TuningConfigData> targetConfigurations, bool bIgnoreIsEditable, bool bIgnoreCompareActiveAndCurrentIndex, out bool pbRebootSystem)
        {
            bool bSuccess = false;
            bool bStatus = false;
            bool bReboot = false;
            List<EasyTune.Common.TuningConfigDataType> supportDataTypes = new List<EasyTune.Common.TuningConfigDataType>();
            Dictionary<EasyTune.Common.TuningConfigDataType, bool> statusList = null;
            Dictionary<EasyTune.Common.TuningConfigDataType, bool> rebootList = null;

            pbRebootSystem = false;

            if (targetConfigurations == null || targetConfigurations.Count == 0)
            {
                return bSuccess;
            }

            // 再調整順序
            supportDataTypes.Add(EasyTune.Common.TuningConfigDataType.CorePower);
            // Types are written one at a time in this order: core power, VRM temperature, the
            // three power protection types, then core and NB frequency.
            supportDataTypes.Add(EasyTune.Common.TuningConfigDataType.TempVRMLevel);
            supportDataTypes.Add(EasyTune.Common.TuningConfigDataType.IATCurrent);
            supportDataTypes.Add(EasyTune.Common.TuningConfigDataType.NBPower);
            supportDataTypes.Add(EasyTune.Common.TuningConfigDataType.SOCPower);

            supportDataTypes.Add(EasyTune.Common.TuningConfigDataType.CoreFrequency);
            supportDataTypes.Add(EasyTune.Common.TuningConfigDataType.NBFrequency);

            statusList = new Dictionary<EasyTune.Common.TuningConfigDataType, bool>();
            rebootList = new Dictionary<EasyTune.Common.TuningConfigDataType, bool>();
            foreach (EasyTune.Common.TuningConfigDataType eachDataType in supportDataTypes)
            {
                // Each type is filtered, converted and written separately. A type with nothing to
                // write reports false, so each dictionary holds one result per type.
                bStatus = this.SetupOverclockSettingsByDataType(eachDataType, targetConfigurations, bIgnoreIsEditable, bIgnoreCompareActiveAndCurrentIndex, out bReboot);
                statusList.Add(eachDataType, bStatus);
                rebootList.Add(eachDataType, bReboot);
            }

            // Success if any single type was written, and a reboot if any type asked for one.
            // Example: if only CoreFrequency has changes, six types report false and one true, and
            // the result is true.
            bSuccess = OverclockFind.IsAnyTrueByDictionary(statusList);
            pbRebootSystem = OverclockFind.IsAnyTrueByDictionary(rebootList);

            return bSuccess;
        }

        /// <summary>
        /// 設定指定的超頻設定資訊到 Engine (Setup singal overclock settings to system).
        /// </summary>
        /// <param name="targetConfigDataType">Target type.</param>
        /// <param name="targetConfigurations">User interface configurations.</param>
        /// <param name="bIgnoreIsEditable">True to ignore the setting of CurrentValue.</param>
        /// <param name="bIgnoreCompareActiveAndCurrentIndex">
        /// True to ignore the Active == Current comparison item, otherwise skip the setting data's comparison procedure.
        /// </param>
        /// <returns>True for success, otherwise return False.</returns>
        private bool SetupOverclockSettingsByDataType(EasyTune.Common.TuningConfigDataType targetConfigDataType, List<EasyTune.Common.TuningConfigData> targetConfigurations, bool bIgnoreIsEditable, bool bIgnoreCompareActiveAndCurrentIndex, out bool pbRebootSystem)
        {
            bool bSuccess = false;
            EasyTune.Common.TuningConfigDataType destinationType = EasyTune.Common.TuningConfigDataType.None;
            List<SaveTunningConfigData> newSaveTunningConfigDatas = null;

            pbRebootSystem = false;

            if (targetConfigurations == null || targetConfigurations.Count == 0)
            {
                return bSuccess;
            }

            if (targetConfigDataType == EasyTune.Common.TuningConfigDataType.None)
            {
                return bSuccess;
            }

            destinationType = targetConfigDataType;

            newSaveTunningConfigDatas = new List<SaveTunningConfigData>();
            // ToSaveData chooses the conversion for the type and keeps only the entries that pass
            // the change check.
            this.ToSaveData(destinationType, targetConfigurations, ref newSaveTunningConfigDatas, bIgnoreIsEditable, bIgnoreCompareActiveAndCurrentIndex);
            if (newSaveTunningConfigDatas.Count == 0)
            {
                // No entry of this type to write counts as failure for this type.
                return bSuccess;
            }

            bSuccess = this.SetupOverclockSettings(newSaveTunningConfigDatas, out pbRebootSystem);

            return bSuccess;
        }

        /// <summary>
        /// 為了解決 "(Core Frequency / Core Speed) 分支行為" 及 "Apply profile 後值會回跳" 問題
        /// 所以把這些項目的資料堆回來, 才能順利同步數值.
        /// </summary>
        /// <param name="targetConfigurations"></param>
        /// <param name="pbRebootSystem"></param>
        /// <returns></returns>
        private bool SetupOverclockSettingsByMixDataType(List<EasyTune.Common.TuningConfigData> targetConfigurations, out bool pbRebootSystem)
        {
            bool bSuccess = false;
            EasyTune.Common.TuningConfigDataType destinationType = EasyTune.Common.TuningConfigDataType.None;
            List<EasyTune.Common.TuningConfigDataType> destinationTypes = new List<EasyTune.Common.TuningConfigDataType>();
            List<SaveTunningConfigData> writeOnlyData = null;
            List<SaveTunningConfigData> tempCpcSaveData = null;

            pbRebootSystem = false;

            if (targetConfigurations == null || targetConfigurations.Count == 0)
            {
                return bSuccess;
            }

            // Frequency entries are collected first, then core power and VRM temperature, and all
            // of them go to the engine in one SetupOverclockSettings call instead of one call per
            // type.
            destinationTypes.Add(EasyTune.Common.TuningConfigDataType.CoreFrequency);
            destinationTypes.Add(EasyTune.Common.TuningConfigDataType.NBFrequency);
            destinationTypes.Add(EasyTune.Common.TuningConfigDataType.CorePower);
            destinationTypes.Add(EasyTune.Common.TuningConfigDataType.TempVRMLevel);

            writeOnlyData = new List<SaveTunningConfigData>();
            tempCpcSaveData = new List<SaveTunningConfigData>();

            for (int idx = 0; idx < destinationTypes.Count; idx++)
            {
                destinationType = destinationTypes[idx];
                // ToSaveData clears its destination, so clones are appended to writeOnlyData to
                // keep each round's entries while the temporary list is refilled.
                tempCpcSaveData.Clear();

                // Both flags false: only changed entries, plus the whole NBFrequency group when
                // any of it changed, are included.
                this.ToSaveData(destinationType, targetConfigurations, ref tempCpcSaveData, false, false);

                foreach (SaveTunningConfigData eachOne in tempCpcSaveData)
                {
                    writeOnlyData.Add(eachOne.Clone() as SaveTunningConfigData);
                }
            }

            bSuccess = this.SetupOverclockSettings(writeOnlyData, out pbRebootSystem);

            return bSuccess;
        }

        /// <summary>
        /// Setup singal overclock settings to system.
        /// </summary>
        /// <param name="newSaveTunningConfigDatas">The configuration to be submitted to overclock.</param>
        /// <returns>True for success, otherwise return False.</returns>
        private bool SetupOverclockSettings(List<SaveTunningConfigData> newSaveTunningConfigDatas, out bool pbRebootSystem)
        {
            bool bSuccess = false;
            bool bSuccess1 = false;
            bool bSuccess2 = false;
            List<SaveTunningConfigData> tempConfigs = null;
            List<SaveTunningConfigData> targetConfigs = null;

            pbRebootSystem = false;

            if (newSaveTunningConfigDatas == null || newSaveTunningConfigDatas.Count == 0)
            {
                return bSuccess;
            }

            // 設定 overclock 設定資訊
            tempConfigs = new List<SaveTunningConfigData>();
            // Entries for the generic tuning object are split off first and written with Set,
            // which may request a reboot.
            OverclockDataConverter.Copy2GenericType(newSaveTunningConfigDatas, ref tempConfigs);
            if (tempConfigs.Count > 0)
            {
                bSuccess1 = this.SetupOverclockGenericSettings(tempConfigs, out pbRebootSystem);
            }

            // 設定 power protection 設定資訊
            targetConfigs = new List<SaveTunningConfigData>();
            // Power protection entries are written separately, and their reboot flag is ORed with
            // the generic one.
            OverclockDataConverter.Copy2PowerProtectionType(newSaveTunningConfigDatas, ref targetConfigs);
            if (targetConfigs.Count > 0)
            {
                bSuccess2 = this.SetupOverclockPowerProtectionSettings(targetConfigs, out bool bRebootPowerProtection);
                pbRebootSystem = pbRebootSystem || bRebootPowerProtection;
            }

            // Success when either part was written. Example: a list with only power protection
            // entries gives bSuccess1 false and bSuccess2 true, so the result is true.
            if (bSuccess1 || bSuccess2)
            {
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// 設定 overclock 設定資訊
        /// </summary>
        /// <param name="newSaveTunningConfigDatas"></param>
        /// <returns></returns>
        private bool SetupOverclockGenericSettings(List<SaveTunningConfigData> newSaveTunningConfigDatas, out bool pbRebootSystem)
        {
            bool bSuccess = false;
            pbRebootSystem = false;

            if (this.m_overclockAdvancedTweaker == null)
            {
                return bSuccess;
            }

            if (newSaveTunningConfigDatas == null || newSaveTunningConfigDatas.Count == 0)
            {
                return bSuccess;
            }

            try
            {
                // Any exception from Set becomes a false result.
                this.m_overclockAdvancedTweaker.Set(newSaveTunningConfigDatas, out pbRebootSystem);
                bSuccess = true;
            }
            catch (Exception)
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// 設定 power protection 設定資訊
        /// </summary>
        /// <param name="newSaveTunningConfigDatas"></param>
        /// <returns></returns>
        private bool SetupOverclockPowerProtectionSettings(List<SaveTunningConfigData> newSaveTunningConfigDatas, out bool pbRebootSystem)
        {
            bool bSuccess = false;
            List<SaveTunningConfigData> privateConfigs0 = null;
            List<SaveTunningConfigData> privateConfigs1 = null;
            List<SaveTunningConfigData> privateConfigs2 = null;
            EasyTune.Common.TuningConfigDataType destinationType = EasyTune.Common.TuningConfigDataType.None;
            PowerProtectionTypes newType = PowerProtectionTypes.ExpectTvrmTemperature;

            pbRebootSystem = false;
            // This path never requests a reboot, so pbRebootSystem stays false.
            if (this.m_powerprotectMgr == null || !this.m_powerprotectMgr.IsSupport())
            {
                return bSuccess;
            }

            if (newSaveTunningConfigDatas == null || newSaveTunningConfigDatas.Count == 0)
            {
                return bSuccess;
            }

            // 只能逐一搬移記憶體或使用 LINQ 來執行.
            destinationType = EasyTune.Common.TuningConfigDataType.IATCurrent;
            // Each of the three data types is copied into its own list, because SetData takes one
            // protection group per call.
            privateConfigs0 = new List<SaveTunningConfigData>();
            OverclockDataConverter.Copy2TypeSelection(newSaveTunningConfigDatas, ref privateConfigs0, destinationType);

            destinationType = EasyTune.Common.TuningConfigDataType.NBPower;
            privateConfigs1 = new List<SaveTunningConfigData>();
            OverclockDataConverter.Copy2TypeSelection(newSaveTunningConfigDatas, ref privateConfigs1, destinationType);

            destinationType = EasyTune.Common.TuningConfigDataType.SOCPower;
            privateConfigs2 = new List<SaveTunningConfigData>();
            OverclockDataConverter.Copy2TypeSelection(newSaveTunningConfigDatas, ref privateConfigs2, destinationType);

            try
            {
                if (privateConfigs0.Count > 0)
                {
                    // Mapping used here: IATCurrent entries go to LowTemperatureVoltageDroop,
                    // NBPower to ExpectImaxCurrent and SOCPower to ExpectTvrmTemperature, the same
                    // three groups RetrieveOverclockSettings reads.
                    newType = PowerProtectionTypes.LowTemperatureVoltageDroop;
                    this.m_powerprotectMgr.SetData(newType, ref privateConfigs0);
                }

                if (privateConfigs1.Count > 0)
                {
                    newType = PowerProtectionTypes.ExpectImaxCurrent;
                    this.m_powerprotectMgr.SetData(newType, ref privateConfigs1);
                }

                if (privateConfigs2.Count > 0)
                {
                    newType = PowerProtectionTypes.ExpectTvrmTemperature;
                    this.m_powerprotectMgr.SetData(newType, ref privateConfigs2);
                }

                // Success needs at least one non-empty group and no exception.
                if (privateConfigs0.Count > 0 || privateConfigs1.Count > 0 || privateConfigs2.Count > 0)
                {
                    bSuccess = true;
                }
            }
            catch (Exception)
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Setup signal profile config to system.
        /// </summary>
        /// <param name="currentMode">Target operate mode.</param>
        /// <param name="currentProfiles">Profile index table.</param>
        /// <param name="bPowerResume">True for power-resume, otherwise false.</param>
        /// <returns>True for success, otherwise return False.</returns>
        private bool SetupOverclockSettings(OverclockOperateModes currentMode, List<ICFileInfoIndex> currentProfiles, bool bPowerResume)
        {
            bool bSuccess = false;
            int useProfileIdx = -1;
            List<EasyTune.Common.OverclockProfileData> currentConfigs = null;
            List<EasyTune.Common.SaveTunningConfigData> newSaveTunningConfigDatas = null;
            bool bReboot = false;
            int profileDataIndex = -1;
            ProcessorVendors vendor = ProcessorVendors.Unknown;
            uint manufature = 0;

            // None means no mode was stored or chosen, so nothing is applied.
            if (currentMode == OverclockOperateModes.None)
            {
                return bSuccess;
            }

            if (currentMode == OverclockOperateModes.Quick)
            {
                // Quick mode only sets the boost level; profile contents are not applied.
                bSuccess = this.SetupByModeSelection(currentMode);
            }
            else
            {
                if (currentProfiles != null && currentProfiles.Count > 0)
                {
                    // The selected profile is used; with a single profile, or with none marked
                    // selected, index 0 is used. Example: three profiles with the second one
                    // selected gives index 1.
                    if (currentProfiles.Count > 1)
                    {
                        useProfileIdx = ICFileInfoIndex.IndexOfSelection(currentProfiles);
                    }
                    else
                    {
                        useProfileIdx = 0;
                    }

                    if (useProfileIdx < 0)
                    {
                        useProfileIdx = 0;
                    }

                    currentConfigs = new List<EasyTune.Common.OverclockProfileData>();
                    bSuccess = this.RetrieveProfileConfig(currentProfiles[useProfileIdx], ref currentConfigs);
                    if (bSuccess)
                    {
                        if (currentConfigs.Count > 0)
                        {

                            // The block below changes only what is applied after resume; a startup
                            // apply sends the profile unchanged.
                            if (bPowerResume)
                            {
                                // GetManuature returns the vendor, and the adjustment applies only
                                // to the vendor tested below.
                                ProcessorInterpretor.GetManuature(out vendor, out manufature);

                                // [Ryzen 3 & 5 X400] AMD CPU Windows 11 重啟與超頻問題
                                if (vendor == ProcessorVendors.AMD)
                                {
                                    // Looks for the individual PPT limit entry among the CorePower
                                    // entries by its application flag.
                                    profileDataIndex = this.InnerIndexOf(VAL_APP_FLAG_INDIVIDUAL_PPT_LIMIT,
                                        EasyTune.Common.TuningConfigDataType.CorePower, currentConfigs);
                                    if (profileDataIndex >= 0)
                                    {
                                        // Only while that entry still holds
                                        // VAL_PPT_LIMIT_DEFAULT_VALUE are it and the TVRM
                                        // temperature and Imax clamp entries dropped. A profile
                                        // with a custom PPT limit is applied in full.
                                        if (currentConfigs[profileDataIndex].CurrentValue == VAL_PPT_LIMIT_DEFAULT_VALUE)
                                        {
                                            // Workaround to prevent "over power-limitation", 
                                            // the issue is disappeared when VDROOP and IATC not set to default.
                                            currentConfigs.RemoveAt(profileDataIndex);

                                            // Not use TVRM
                                            profileDataIndex = this.InnerIndexOf(VAL_APP_FLAG_TVRM_TEMPERATURE,
                                                EasyTune.Common.TuningConfigDataType.CorePower, currentConfigs);
                                            // Each index is searched for again after a RemoveAt,
                                            // because removing an entry shifts every later entry
                                            // down by one.
                                            if (profileDataIndex >= 0)
                                            {
                                                currentConfigs.RemoveAt(profileDataIndex);
                                            }

                                            // Not use IMAXC
                                            profileDataIndex = this.InnerIndexOf(VAL_APP_FLAG_IMAX_CLAMP_CURRENT,
                                                EasyTune.Common.TuningConfigDataType.CorePower, currentConfigs);
                                            if (profileDataIndex >= 0)
                                            {
                                                currentConfigs.RemoveAt(profileDataIndex);
                                            }
                                        }
                                    }
                                }
                            }

                            // The remaining profile entries are converted and written through the
                            // same split as panel applies. The reboot request is not used on this
                            // path.
                            newSaveTunningConfigDatas = new List<EasyTune.Common.SaveTunningConfigData>();
                            this.ToSaveData(currentConfigs, ref newSaveTunningConfigDatas);
                            bSuccess = this.SetupOverclockSettings(newSaveTunningConfigDatas, out bReboot);
                        }
                    }
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// 在 CorePower 類型的設定中, 找出指定 application ID 的索引
        /// </summary>
        /// <param name="applicationID"></param>
        /// <param name="applicationType"></param>
        /// <param name="targetConfigs"></param>
        /// <returns></returns>
        private int InnerIndexOf(int applicationID, EasyTune.Common.TuningConfigDataType applicationType, List<OverclockProfileData> targetConfigs)
        {
            int targetIndex = -1;

            if (targetConfigs == null || targetConfigs.Count == 0)
            {
                return targetIndex;
            }

            // Returns the first CorePower entry with the given application ID, or -1 when none
            // matches.
            for (int index = 0; index < targetConfigs.Count; index++)
            {
                if (targetConfigs[index].Type == EasyTune.Common.TuningConfigDataType.CorePower)
                {
                    if (targetConfigs[index].ApplicationId == applicationID)
                    {
                        targetIndex = index;
                        break;
                    }
                }
            }

            return targetIndex;
        }

        /// <summary>
        /// Setup signal overclock profile config to system when power source is resume.
        /// </summary>
        /// <returns></returns>
        private bool SetupOverclockSettingsByPowerResume()
        {
            bool bSuccess = false;
            List<ICFileInfoIndex> userFileInfoIndex = null;
            OverclockOperateModes originalSetupMode = OverclockOperateModes.None;

            userFileInfoIndex = new List<ICFileInfoIndex>();
            this.RetrieveProfileIndexTable(ref userFileInfoIndex);
            // Without stored profiles nothing is re-applied and false is returned.
            if (userFileInfoIndex.Count == 0)
            {
                return bSuccess;
            }

            // Nothing was applied from the CPU panel in this session, so resume leaves the
            // hardware alone and reports success.
            if (this.ApplyButtonCount == 0)
            {
                bSuccess = true;
                return bSuccess;
            }

            // With core isolation enabled, tuning is off, so resume is skipped and counted as
            // success.
            if (this.CheckEnableCoreIsolationInWindowsSecurity())
            {
                bSuccess = true;
                return bSuccess;
            }

            this.RetrieveSetupModeInFile(out originalSetupMode);
            // Manual mode without a selected profile restores the panel values. Otherwise the
            // stored mode and the selected profile are applied with the resume adjustment enabled.
            if (originalSetupMode == OverclockOperateModes.Manual && this.UcOverclockAdvancedPanel.ProfileGroupSelection == null)
            {
                bSuccess = this.SetupOverclockSettings4PowerResumeByOverclockAdvancedPanel();
                return bSuccess;
            }

            bSuccess = this.SetupOverclockSettings(originalSetupMode, userFileInfoIndex, true);

            return bSuccess;
        }

        /// <summary>
        /// Initial boost object's instance.
        /// </summary>
        private bool InitOverclockBoostObject()
        {
            // Kept across calls; SetupByModeSelection and RetrieveOverclockBoostLevel check it for
            // null and for support.
            if (this.m_overclockBoostTweaker == null)
            {
                this.m_overclockBoostTweaker = new OverclockBoostTweak();
            }

            return this.m_overclockBoostTweaker.IsSupported;
        }

        /// <summary>
        /// Only support "Manual (or CPU OC)" and "Quick Boost" mode.
        /// </summary>
        /// <param name="pSupportedOperateMode"></param>
        /// <param name="pCurrentOperateMode"></param>
        private void RetrieveOverclockBoostLevel(out OverclockOperateModes pSupportedOperateMode, out OverclockOperateModes pCurrentOperateMode)
        {
            pSupportedOperateMode = OverclockOperateModes.None;
            pCurrentOperateMode = OverclockOperateModes.None;

            // Both results stay None unless the CPU tuning object exists and is supported.
            if (this.m_overclockAdvancedTweaker == null)
            {
                return;
            }

            if (this.m_overclockAdvancedTweaker.IsSupported == false)
            {
                return;
            }

            // Manual is always available once tuning is supported.
            pSupportedOperateMode = OverclockOperateModes.Manual;
            pCurrentOperateMode = OverclockOperateModes.Manual;

            if (this.m_overclockBoostTweaker != null)
            {
                if (this.m_overclockBoostTweaker.IsSupported)
                {
                    // Quick is added as a second flag when boost is supported, and it becomes the
                    // current mode only while the boost level is OC. Example: supported boost at
                    // level OC gives supported Manual|Quick and current Quick.
                    pSupportedOperateMode = pSupportedOperateMode | OverclockOperateModes.Quick;
                    if (this.m_overclockBoostTweaker.CurrentLevel == QuickBoostLevels.OC)
                    {
                        pCurrentOperateMode = OverclockOperateModes.Quick;
                    }
                    else
                    {
                        pCurrentOperateMode = OverclockOperateModes.Manual;
                    }
                }
            }
        }

        /// <summary>
        /// 檢查並初始系統資訊物件
        /// </summary>
        /// <returns></returns>
        private bool InitSystemInfoObject()
        {
            bool bGenerated = true;

            // An existing manager is reused. A construction exception returns false and leaves the
            // field null.
            if (this.m_systemInfoManager != null)
            {
                return bGenerated;
            }

            try
            {
                this.m_systemInfoManager = new SystemInfoManagement();
                bGenerated = true;
            }
            catch (Exception)
            {
                bGenerated = false;
            }

            return bGenerated;
        }

        /// <summary>
        /// 取得目前系統的 Mainboard 資訊
        /// </summary>
        /// <param name="pCurrentMotherboardInfo"></param>
        private void RetrieveMotherboardInfo(out MotherboardInfo pCurrentMotherboardInfo)
        {
            pCurrentMotherboardInfo = null;

            // Without the manager the out value stays null.
            if (this.m_systemInfoManager == null)
            {
                return;
            }

            this.m_systemInfoManager.GetMotherboardInfo(out pCurrentMotherboardInfo);
        }

        /// <summary>
        /// 取得目前系統的 Memory 資訊
        /// </summary>
        /// <param name="pCurrentMemorySummary"></param>
        private void RetrieveMemoryInfo(out MemorySummary pCurrentMemorySummary)
        {
            pCurrentMemorySummary = null;

            if (this.m_systemInfoManager == null)
            {
                return;
            }

            this.m_systemInfoManager.GetMemoryInfo(out pCurrentMemorySummary);
        }

        /// <summary>
        /// 取得目前系統的 Processor 資訊
        /// </summary>
        /// <param name="pCurrentProcessorInfo"></param>
        private void RetrieveProcessorInfo(out ProcessorInfo pCurrentProcessorInfo)
        {
            pCurrentProcessorInfo = null;

            if (this.m_systemInfoManager == null)
            {
                return;
            }

            this.m_systemInfoManager.GetProcessorInfo(out pCurrentProcessorInfo);
        }

        /// <summary>
        /// 取得目前系統的 Processor HardwareMonitor 資訊
        /// </summary>
        /// <param name="pCurrentHwmDatas"></param>
        private void RetrieveProcessorHardwareMonitor(ref List<HardwareMonitoredData> pCurrentHwmDatas)
        {
            // The list is left untouched when the manager has not been created.
            if (this.m_systemInfoManager == null)
            {
                return;
            }

            this.m_systemInfoManager.GetHardwareMonitor(ref pCurrentHwmDatas);
        }

        /// <summary>
        /// 取得目前系統的 Hardware Monitor 資訊
        /// </summary>
        /// <param name="pCurrentHardwareMonitoredDatas"></param>
        private void RetrieveHardwareMonitorDatas(ref HardwareMonitoredDataCollection pCurrentHardwareMonitoredDatas)
        {
            // For EZTune (HW Monitor)
            if (pCurrentHardwareMonitoredDatas == null)
            {
                return;
            }

            // The collection is cleared first, so a failed read leaves it empty rather than
            // holding old values.
            if (pCurrentHardwareMonitoredDatas.Count > 0)
            {
                pCurrentHardwareMonitoredDatas.Clear();
            }

            try
            {
                // The module is created once, and it is switched to the service as its source if
                // it starts with another source.
                if (this.m_hardwareMonitorControlManager == null)
                {
                    this.m_hardwareMonitorControlManager = new HardwareMonitorControlModule();
                    if (this.m_hardwareMonitorControlManager.SourceType != HardwareMonitorSourceTypes.EZTuneService)
                    {
                        this.m_hardwareMonitorControlManager.Initialize(HardwareMonitorSourceTypes.EZTuneService);
                    }
                }

                this.m_hardwareMonitorControlManager.GetCurrentMonitoredData(ref pCurrentHardwareMonitoredDatas, false, false);
            }
            catch (RemotingException)
            {
                // A RemotingException is rethrown so HardwareMonitorTimer_Tick can disable the
                // control; other errors only empty the collection.
                throw;
            }
            catch (Exception)
            {
                if (pCurrentHardwareMonitoredDatas.Count > 0)
                {
                    pCurrentHardwareMonitoredDatas.Clear();
                }
            }
        }

        /// <summary>
        /// 取得目前系統的 GroupNumber
        /// </summary>
        /// <param name="pMotherboardGroupNumber"></param>
        private void RetrieveGroupNumber(out ulong pMotherboardGroupNumber)
        {
            // Preset to 0; InitObjects4OverclockComboSystemAlertPanel treats 0 as no alert
            // support.
            pMotherboardGroupNumber = 0;
            MotherboardGroupNumber.Instance.GetGroupNumber(out pMotherboardGroupNumber);
        }

        /// <summary>
        /// 讀取目前的組態資訊: (True): 成功; (False): 失敗.
        /// </summary>
        /// <param name="sourceFileInfoIndex"></param>
        /// <param name="destinationData"></param>
        /// <description>
        /// Time Usage: 3ms+ 
        /// </description>
        private bool RetrieveOverclockSettingsSyncWithProfile(List<ICFileInfoIndex> sourceFileInfoIndex, ref List<EasyTune.Common.TuningConfigData> destinationData)
        {
            bool bSuccess = false;
            List<OverclockProfileData> temporaryData = null;
            string dbgInfo = string.Empty;

            // Without profiles or a target list nothing is read.
            if (sourceFileInfoIndex == null || sourceFileInfoIndex.Count == 0)
            {
                return bSuccess;
            }

            if (destinationData == null)
            {
                return bSuccess;
            }

            if (destinationData.Count > 0)
            {
                destinationData.Clear();
            }

            temporaryData = new List<OverclockProfileData>();
            // The selected profile is read first, and its result is not examined.
            this.RetrieveProfileConfig(sourceFileInfoIndex, ref temporaryData);

            // The hardware values form the base list; with none, false is returned.
            this.RetrieveOverclockSettings(ref destinationData);
            if (destinationData.Count == 0)
            {
                return bSuccess;
            }

            TuningConfigDataConverter dataConverter = new TuningConfigDataConverter();
            // ToConfigData combines the profile entries with the hardware list held in
            // destinationData.
            dataConverter.ToConfigData(ref temporaryData, ref destinationData, true);

            bSuccess = true;

            return bSuccess;
        }

        /// <summary>
        /// Transfer the setting data to the save/write data type from Tuning data config type (General type).
        /// </summary>
        /// <param name="targetConfigDataType">The TuningConfigData type's value.</param>
        /// <param name="sourceConfigurations">The source of TuningConfigData type.</param>
        /// <param name="destinationConfigurations">The destination of SaveTunningConfigData type.</param>
        /// <param name="bIgnoreIsEditable">True to ignore the setting of CurrentValue.</param>
        /// <param name="bIgnoreCompareActiveAndCurrentIndex">
        /// True to ignore the Active == Current comparison item, otherwise skip the setting data's comparison procedure.
        /// </param>
        private void ToSaveData(EasyTune.Common.TuningConfigDataType targetConfigDataType, List<EasyTune.Common.TuningConfigData> sourceConfigurations, ref List<SaveTunningConfigData> destinationConfigurations, bool bIgnoreIsEditable, bool bIgnoreCompareActiveAndCurrentIndex)
        {
            // The destination is always cleared first, so callers can reuse one list across types.
            if (destinationConfigurations == null)
            {
                return;
            }

            if (destinationConfigurations.Count > 0)
            {
                destinationConfigurations.Clear();
            }

            if (sourceConfigurations == null || sourceConfigurations.Count == 0)
            {
                return;
            }

            if (targetConfigDataType == EasyTune.Common.TuningConfigDataType.None)
            {
                return;
            }

            // CorePower goes through the voltage conversion via ControlConfigDataCollection; every
            // other type uses the simple per-type filter.
            if (targetConfigDataType == EasyTune.Common.TuningConfigDataType.CorePower)
            {
                this.ToSaveData4OCVoltage(sourceConfigurations, ref destinationConfigurations, bIgnoreIsEditable, bIgnoreCompareActiveAndCurrentIndex);
            }
            else
            {
                this.ToSaveDataByDataType(targetConfigDataType, sourceConfigurations, ref destinationConfigurations, bIgnoreIsEditable, bIgnoreCompareActiveAndCurrentIndex);
            }
        }

        /// <summary>
        /// Transfer the setting data to the save/write data type from Tuning data config type (General type).
        /// </summary>
        /// <param name="sourceConfigurations">The source of TuningConfigData type.</param>
        /// <param name="destinationConfigurations">The destination of SaveTunningConfigData type.</param>
        /// <param name="bIgnoreIsEditable">True to ignore the setting of CurrentValue.</param>
        /// <param name="bIgnoreCompareActiveAndCurrentIndex">
        /// True to ignore the Active == Current comparison item, otherwise skip the setting data's comparison procedure.
        /// </param>
        private void ToSaveData(List<EasyTune.Common.TuningConfigData> sourceConfigurations, ref List<SaveTunningConfigData> destinationConfigurations, bool bIgnoreIsEditable, bool bIgnoreCompareActiveAndCurrentIndex)
        {
            List<EasyTune.Common.TuningConfigData> targetConfigs = null;
            EasyTune.Common.TuningConfigDataType dstType = EasyTune.Common.TuningConfigDataType.NBFrequency;
            bool saneFlag = false;

            if (destinationConfigurations == null)
            {
                return;
            }

            if (destinationConfigurations.Count > 0)
            {
                destinationConfigurations.Clear();
            }

            if (sourceConfigurations == null || sourceConfigurations.Count == 0)
            {
                return;
            }

            // saneFlag is true when OverclockFind.IsAnyChange reports a change among the
            // NBFrequency entries. In that case every NBFrequency entry is sent, even the
            // unchanged ones.
            saneFlag = OverclockFind.IsAnyChange(dstType, sourceConfigurations);
            targetConfigs = new List<EasyTune.Common.TuningConfigData>();
            foreach (EasyTune.Common.TuningConfigData subItem in sourceConfigurations)
            {
                if (saneFlag && subItem.Type == dstType)
                {
                    //
                    // Chicken-Egg, 談到 SaneAmdVmin, 屏除以 "CurrentValue != ActiveValue" 為判斷基準,
                    // 強制表示改變: SORT_ORDER_CPU_OC_VOLTAGE_ACTIVE_BIT_FLAG 選項.
                    //
                    targetConfigs.Add(subItem.Clone() as EasyTune.Common.TuningConfigData);
                    continue;
                }

                // With the comparison turned off, every entry is taken.
                if (bIgnoreCompareActiveAndCurrentIndex)
                {
                    targetConfigs.Add(subItem.Clone() as EasyTune.Common.TuningConfigData);
                    continue;
                }

                // Otherwise only entries whose CurrentValue differs from ActiveValue are kept.
                // Example: A (current 100, active 100) and B (current 120, active 100), neither of
                // them NBFrequency: only B is converted.
                if (subItem.CurrentValue != subItem.ActiveValue)
                {
                    targetConfigs.Add(subItem.Clone() as EasyTune.Common.TuningConfigData);
                }
            }

            if (targetConfigs.Count == 0)
            {
                return;
            }

            // The filtered clones, not the caller's entries, are passed to the converter.
            TuningConfigDataConverter dataConverter = new TuningConfigDataConverter();
            dataConverter.ToSaveTunningConfigData(
                ref targetConfigs,
                ref destinationConfigurations,
                bIgnoreIsEditable, bIgnoreCompareActiveAndCurrentIndex);
        }

        /// <summary>
        /// Conver tthe setting data into the target of save data with Overclock.
        /// </summary>
        /// <param name="sourceConfigurations">The source of TuningConfigData type.</param>
        /// <param name="destinationConfigurations">The destination of SaveTunningConfigData type.</param>
        /// <param name="bIgnoreIsEditable">True to ignore the setting of CurrentValue.</param>
        /// <param name="bIgnoreCompareActiveAndCurrentIndex">
        /// True to ignore the Active == Current comparison item, otherwise skip the setting data's comparison procedure.
        /// </param>
        private void ToSaveData4OCDdr(List<EasyTune.Common.TuningConfigData> sourceConfigurations, ref List<SaveTunningConfigData> destinationConfigurations, bool bIgnoreIsEditable, bool bIgnoreCompareActiveAndCurrentIndex)
        {
            TuningConfigDataConverter dataConverter = null;
            List<EasyTune.Common.TuningConfigData> targetConfigs = null;
            ControlConfigDataCollection cDataCollection = null;
            EasyTune.Common.TuningConfigDataType dstType = EasyTune.Common.TuningConfigDataType.NBFrequency;
            bool saneFlag = false;

            if (destinationConfigurations == null)
            {
                return;
            }

            if (destinationConfigurations.Count > 0)
            {
                destinationConfigurations.Clear();
            }

            if (sourceConfigurations == null || sourceConfigurations.Count == 0)
            {
                return;
            }

            // Same change filter as ToSaveData over all types, including the NBFrequency rule.
            saneFlag = OverclockFind.IsAnyChange(dstType, sourceConfigurations);
            targetConfigs = new List<EasyTune.Common.TuningConfigData>();
            foreach (EasyTune.Common.TuningConfigData subItem in sourceConfigurations)
            {
                if (saneFlag && subItem.Type == dstType)
                {
                    //
                    // Chicken-Egg, 談到 SaneAmdVmin, 屏除以 "CurrentValue != ActiveValue" 為判斷基準,
                    // 強制表示改變: SORT_ORDER_CPU_OC_VOLTAGE_ACTIVE_BIT_FLAG 選項.
                    //
                    targetConfigs.Add(subItem.Clone() as EasyTune.Common.TuningConfigData);
                    continue;
                }

                if (bIgnoreCompareActiveAndCurrentIndex)
                {
                    targetConfigs.Add(subItem.Clone() as EasyTune.Common.TuningConfigData);
                    continue;
                }

                if (subItem.CurrentValue != subItem.ActiveValue)
                {
                    targetConfigs.Add(subItem.Clone() as EasyTune.Common.TuningConfigData);
                }
            }

            if (targetConfigs.Count == 0)
            {
                return;
            }

            // Transfer the setting data into the save tuning data
            dataConverter = new TuningConfigDataConverter();
            cDataCollection = new ControlConfigDataCollection();
            // Unlike the generic overload, conversion goes through a ControlConfigDataCollection,
            // and nothing is produced when that collection comes back empty.
            dataConverter.ToControlConfigData(ref targetConfigs, ref cDataCollection);

            if (cDataCollection.Count > 0)
            {
                dataConverter.ToSaveTunningConfigData(ref targetConfigs, ref cDataCollection, ref destinationConfigurations);
            }
        }

        /// <summary>
        /// Transfer the setting data to the save/write data type from Tuning data config type (General type).
        /// </summary>
        /// <param name="targetConfigDataType">The TuningConfigData type's value.</param>
        /// <param name="sourceConfigurations">The source of TuningConfigData type.</param>
        /// <param name="destinationConfigurations">The destination of SaveTunningConfigData type.</param>
        /// <param name="bIgnoreIsEditable">True to ignore the setting of CurrentValue.</param>
        /// <param name="bIgnoreCompareActiveAndCurrentIndex">
        /// True to ignore the Active == Current comparison item, otherwise skip the setting data's comparison procedure.
        /// </param>
        private void ToSaveDataByDataType(EasyTune.Common.TuningConfigDataType targetConfigDataType, List<EasyTune.Common.TuningConfigData> sourceConfigurations, ref List<SaveTunningConfigData> destinationConfigurations, bool bIgnoreIsEditable, bool bIgnoreCompareActiveAndCurrentIndex)
        {
            List<EasyTune.Common.TuningConfigData> temporaryData = null;
            EasyTune.Common.TuningConfigDataType dstType = EasyTune.Common.TuningConfigDataType.NBFrequency;
            bool saneFlag = false;

            if (destinationConfigurations == null)
            {
                return;
            }

            if (destinationConfigurations.Count > 0)
            {
                destinationConfigurations.Clear();
            }

            if (sourceConfigurations == null || sourceConfigurations.Count == 0)
            {
                return;
            }

            saneFlag = OverclockFind.IsAnyChange(dstType, sourceConfigurations);
            temporaryData = new List<EasyTune.Common.TuningConfigData>();
            foreach (EasyTune.Common.TuningConfigData subItem in sourceConfigurations)
            {
                // Only entries of the requested type are considered. Within that type the rules
                // match ToSaveData: the whole NBFrequency group when any of it changed, everything
                // when comparison is off, otherwise changed entries only.
                if (subItem.Type == targetConfigDataType)
                {
                    if (saneFlag && subItem.Type == dstType)
                    {
                        temporaryData.Add(subItem.Clone() as EasyTune.Common.TuningConfigData);
                    }
                    else if (bIgnoreCompareActiveAndCurrentIndex)
                    {
                        temporaryData.Add(subItem.Clone() as EasyTune.Common.TuningConfigData);
                    }
                    else if (subItem.CurrentValue != subItem.ActiveValue)
                    {
                        temporaryData.Add(subItem.Clone() as EasyTune.Common.TuningConfigData);
                    }
                }
            }

            if (temporaryData.Count == 0)
            {
                return;
            }

            TuningConfigDataConverter dataConverter = null;

            dataConverter = new TuningConfigDataConverter();
            dataConverter.ToSaveTunningConfigData(
                ref temporaryData,
                ref destinationConfigurations,
                bIgnoreIsEditable, bIgnoreCompareActiveAndCurrentIndex);
        }

        /// <summary>
        /// Conver tthe setting data into the target of save data with Overclock.
        /// </summary>
        /// <param name="sourceConfigurations">The source of TuningConfigData type.</param>
        /// <param name="destinationConfigurations">The destination of SaveTunningConfigData type.</param>
        /// <param name="bIgnoreIsEditable">True to ignore the setting of CurrentValue.</param>
        /// <param name="bIgnoreCompareActiveAndCurrentIndex">
        /// True to ignore the Active == Current comparison item, otherwise skip the setting data's comparison procedure.
        /// </param>
        private void ToSaveData4OCVoltage(List<EasyTune.Common.TuningConfigData> sourceConfigurations, ref List<SaveTunningConfigData> destinationConfigurations, bool bIgnoreIsEditable, bool bIgnoreCompareActiveAndCurrentIndex)
        {
            TuningConfigDataConverter dataConverter = null;
            List<EasyTune.Common.TuningConfigData> targetConfigs = null;
            EasyTune.Common.TuningConfigDataType prmType = EasyTune.Common.TuningConfigDataType.CorePower;
            ControlConfigDataCollection cDataCollection = null;

            if (destinationConfigurations == null)
            {
                return;
            }

            if (destinationConfigurations.Count > 0)
            {
                destinationConfigurations.Clear();
            }

            if (sourceConfigurations == null || sourceConfigurations.Count == 0)
            {
                return;
            }

            // Returns with an empty destination when IsAnyChange reports no CorePower change, even
            // if bIgnoreCompareActiveAndCurrentIndex is true.
            if (OverclockFind.IsAnyChange(prmType, sourceConfigurations) == false)
            {
                return;
            }

            targetConfigs = new List<EasyTune.Common.TuningConfigData>();
            foreach (EasyTune.Common.TuningConfigData subItem in sourceConfigurations)
            {
                // Only CorePower entries are kept: all of them when comparison is off, otherwise
                // those whose CurrentValue differs from ActiveValue.
                if (subItem.Type == prmType)
                {
                    if (bIgnoreCompareActiveAndCurrentIndex)
                    {
                        targetConfigs.Add(subItem.Clone() as EasyTune.Common.TuningConfigData);
                    }
                    else
                    {
                        if (subItem.CurrentValue != subItem.ActiveValue)
                        {
                            targetConfigs.Add(subItem.Clone() as EasyTune.Common.TuningConfigData);
                        }
                    }
                }
            }

            if (targetConfigs.Count == 0)
            {
                return;
            }

            dataConverter = new TuningConfigDataConverter();
            cDataCollection = new ControlConfigDataCollection();
            dataConverter.ToControlConfigData(ref targetConfigs, ref cDataCollection);

            if (cDataCollection.Count > 0)
            {
                dataConverter.ToSaveTunningConfigData(ref targetConfigs, ref cDataCollection, ref destinationConfigurations);
            }
        }

        /// <summary>
        /// Transfer the overclock data to the save/write data type from profile data type.
        /// </summary>
        /// <param name="sourceConfigurations">The source of OverclockProfileData type.</param>
        /// <param name="destinationConfigurations">The destination of SaveTunningConfigData type.</param>
        private void ToSaveData(List<EasyTune.Common.OverclockProfileData> sourceConfigurations, ref List<SaveTunningConfigData> destinationConfigurations)
        {
            TuningConfigDataConverter dataConverter = null;

            if (destinationConfigurations == null)
            {
                return;
            }

            if (destinationConfigurations.Count > 0)
            {
                destinationConfigurations.Clear();
            }

            if (sourceConfigurations == null)
            {
                return;
            }

            if (sourceConfigurations.Count == 0)
            {
                return;
            }

            // Profile entries are converted straight to save records with no change filter, so
            // every stored value is written.
            dataConverter = new TuningConfigDataConverter();
            dataConverter.ToSaveTunningConfigData(
                ref sourceConfigurations,
                ref destinationConfigurations);
        }

        /// <summary>
        /// Transfer the setting data to the profile data (Overclock profile config type) type from save/write data type.
        /// </summary>
        /// <param name="sourceConfigurations">The source of SaveTunningConfigData type.</param>
        /// <param name="destinationConfigurations">The destination of OverclockProfileData type.</param>
        private void ToProfileData(List<EasyTune.Common.SaveTunningConfigData> sourceConfigurations, ref List<EasyTune.Common.OverclockProfileData> destinationConfigurations)
        {
            TuningConfigDataConverter dataConverter = null;

            if (destinationConfigurations == null)
            {
                return;
            }

            if (destinationConfigurations.Count > 0)
            {
                destinationConfigurations.Clear();
            }

            // Null or empty input leaves the already cleared destination empty.
            if (sourceConfigurations == null)
            {
                return;
            }

            if (sourceConfigurations.Count == 0)
            {
                return;
            }

            dataConverter = new TuningConfigDataConverter();
            dataConverter.ToProfileData(
                ref sourceConfigurations,
                ref destinationConfigurations);
        }

        /// <summary>
        /// Transfer the setting data to the profile data (Overclock profile config type) type from tuning data config type (General type).
        /// </summary>
        /// <param name="sourceConfigurations">The source of TuningConfigData type.</param>
        /// <param name="destinationConfigurations">The destination of OverclockProfileData type.</param>
        private void ToProfileDataEx(List<EasyTune.Common.TuningConfigData> sourceConfigurations, ref List<EasyTune.Common.OverclockProfileData> destinationConfigurations)
        {
            TuningConfigDataConverter dataConverter = null;
            List<EasyTune.Common.SaveTunningConfigData> privateConfigurations = null;

            if (destinationConfigurations == null)
            {
                return;
            }

            if (destinationConfigurations.Count > 0)
            {
                destinationConfigurations.Clear();
            }

            if (sourceConfigurations == null)
            {
                return;
            }

            if (sourceConfigurations.Count == 0)
            {
                return;
            }

            dataConverter = new TuningConfigDataConverter();
            privateConfigurations = new List<SaveTunningConfigData>();
            // Two-step conversion: tuning data becomes save records with both ignore flags set,
            // then save records become profile entries. An empty intermediate list ends with an
            // empty destination.
            dataConverter.ToSaveTunningConfigData(ref sourceConfigurations, ref privateConfigurations, true, true);

            if (privateConfigurations.Count == 0)
            {
                return;
            }

            dataConverter.ToProfileData(ref privateConfigurations, ref destinationConfigurations);
        }

        /// <summary>
        /// Find index within the target configurations.
        /// </summary>
        /// <param name="targetType">TuningConfigDataType.</param>
        /// <param name="targetApplicationId">Application flag, or encorde index.</param>
        /// <param name="targetDatas">Configuration of data.</param>
        /// <returns>
        /// <para>-1: index not found</para>
        /// <para>Greater or equal to zero: index of targetIndex</para>
        /// </returns>
        private int IndexOfSaveTunningConfigData(EasyTune.Common.TuningConfigDataType targetType, int targetApplicationId, List<EasyTune.Common.SaveTunningConfigData> targetDatas)
        {
            int targetIndex = -1;
            int idx = 0;

            if (targetType == EasyTune.Common.TuningConfigDataType.None)
            {
                return targetIndex;
            }

            if (targetDatas == null || targetDatas.Count == 0)
            {
                return targetIndex;
            }

            // The first entry matching both type and application ID wins; a None type or empty
            // input gives -1.
            for (idx = 0; idx < targetDatas.Count; idx++)
            {
                if (targetDatas[idx].Type == targetType)
                {
                    if (targetDatas[idx].ApplicationId == targetApplicationId)
                    {
                        targetIndex = idx;
                        break;
                    }
                }
            }

            return targetIndex;
        }

        /// <summary>
        /// Remove all profiles
        /// </summary>
        private void RemoveAllProfileFiles()
        {
            string sProfilePath = ICFilePath.ToDirectoryPath(ICAPPTypes.Performance, false);

            if (!Directory.Exists(sProfilePath))
            {
                return;
            }

            // Deletes every file directly inside the performance profile directory. Subdirectories
            // are not touched, and a delete error propagates to the caller.
            string[] sStarFiles = Directory.GetFiles(sProfilePath);
            foreach (string sStarFile in sStarFiles)
                File.Delete(sStarFile);
        }

        /// <summary>
        /// Unselect all of the file info index.
        /// </summary>
        /// <param name="targetUserConfiguration">Collection of ICFileInfoIndex.</param>
        private void UnselectFileInfoIndexTable(ref List<ICFileInfoIndex> targetUserConfiguration)
        {
            int listCount = 0;

            if (targetUserConfiguration == null)
            {
                return;
            }

            listCount = targetUserConfiguration.Count;
            // Only the in-memory entries change; nothing is written to the profile table.
            for (int idx = 0; idx < listCount; idx++)
            {
                if (targetUserConfiguration[idx].IsSelected)
                {
                    targetUserConfiguration[idx].IsSelected = false;
                }
            }
        }

        /// <summary>
        /// 檢查並初始 profile file table manager 的物件
        /// </summary>
        private void InitProfileIndexTable()
        {
            if (this.m_profileManager != null)
            {
                return;
            }

            // Bound to the performance app type, created once and reused by all profile table
            // methods.
            this.m_profileManager = new ICFunctionPreference<EasyTune.Common.OverclockProfileData>(ICAPPTypes.Performance);
        }

        /// <summary>
        /// 擷取 profile index table 資料清單
        /// </summary>
        /// <description>
        /// Time Usage: 1ms
        /// </description>
        private void RetrieveProfileIndexTable(ref List<ICFileInfoIndex> pUserConfiguration)
        {
            if (pUserConfiguration == null)
            {
                return;
            }

            if (pUserConfiguration.Count > 0)
            {
                pUserConfiguration.Clear();
            }

            // The list is cleared before the null check, so a missing manager yields an empty
            // table.
            if (this.m_profileManager == null)
            {
                return;
            }

            this.m_profileManager.Read(ref pUserConfiguration);
        }

        /// <summary>
        /// 增加許多 profile items 到目前的穩定組態中
        /// </summary>
        /// <param name="newFileInfoIndex">New item to new profile to user configuration</param>
        /// <param name="newConfigs">Profile Content</param>
        /// <returns>If True, add to disk drive is success.</returns>
        private bool AddNewProfileIndexTable(ICFileInfoIndex newFileInfoIndex, List<EasyTune.Common.OverclockProfileData> newConfigs)
        {
            bool bSuccess = false;

            // Empty content is never stored.
            if (newConfigs == null || newConfigs.Count == 0)
            {
                return bSuccess;
            }

            if (this.m_profileManager == null)
            {
                return bSuccess;
            }

            bSuccess = this.m_profileManager.Add(newFileInfoIndex, newConfigs);

            return bSuccess;
        }

        /// <summary>
        /// Update profile items from the current stable user configuration.
        /// </summary>
        /// <param name="targetFileInfoIndex">Target item to new profile to user configuration.</param>
        /// <param name="newConfigs">Profile content.</param>
        /// <returns>True for success.</returns>
        private bool UpdateProfileIndexTable(ICFileInfoIndex targetFileInfoIndex, List<EasyTune.Common.OverclockProfileData> newConfigs)
        {
            bool bSuccess = false;
            List<ICFileInfoIndex> preLoadFileInfoIndex = null;

            preLoadFileInfoIndex = new List<ICFileInfoIndex>();
            // Reads the stored table to confirm that a profile is selected. An empty table or no
            // selection returns false without writing anything.
            this.RetrieveProfileIndexTable(ref preLoadFileInfoIndex);
            if (preLoadFileInfoIndex.Count == 0)
            {
                return bSuccess;
            }

            if (ICFileInfoIndex.IndexOfSelection(preLoadFileInfoIndex) == -1)
            {
                return bSuccess;
            }

            // The content goes to the profile manager through Add together with the selected item.
            bSuccess = this.m_profileManager.Add(targetFileInfoIndex, newConfigs);

            return bSuccess;
        }

        /// <summary>
        /// Remove profile from the current stable user configuration
        /// </summary>
        /// <param name="currentItem">Current file info item</param>
        /// <param name="removeItems">
        /// <para>Testing: 額外要考慮 user selected 項目被移除時的 state 是否與目前的行為相容(compatible)?</para>
        /// <para>1. 沒有它, 就隨便挑一個並選中.</para>
        /// <para>2. 有它, 先移除, 然後隨便挑一個並選中.</para>
        /// <para>3. 自己只有一個, 要保留並 selected.</para>
        /// </param>
        /// <returns></returns>
        private bool RemoveProfileIndexTable(ICFileInfoIndex currentItem, System.Collections.Generic.IList<ICFileInfoIndex> removeItems)
        {
            bool bSuccess = false;

            if (currentItem == null || removeItems == null || removeItems.Count == 0)
            {
                return bSuccess;
            }

            if (this.m_profileManager == null)
            {
                return bSuccess;
            }

            foreach (ICFileInfoIndex eachOne in removeItems)
            {
                this.m_profileManager.RemoveGroup(eachOne);
            }

            // The current item is marked selected and saved after the removals, so a selection
            // remains even if the selected profile was among those removed.
            currentItem.IsSelected = true;

            bSuccess = this.m_profileManager.UpdateGroup(currentItem);

            return bSuccess;
        }

        /// <summary>
        /// Remove profile from the current stable user configuration.
        /// </summary>
        /// <param name="removeItems"></param>
        /// <returns></returns>
        private bool RemoveProfileIndexTable(System.Collections.Generic.IList<ICFileInfoIndex> removeItems)
        {
            bool bSuccess = false;

            if (removeItems == null || removeItems.Count == 0)
            {
                return bSuccess;
            }

            if (this.m_profileManager == null)
            {
                return bSuccess;
            }

            foreach (ICFileInfoIndex eachOne in removeItems)
            {
                this.m_profileManager.RemoveGroup(eachOne);
            }

            // The RemoveGroup results are not collected; true only means the loop finished.
            bSuccess = true;

            return bSuccess;
        }

        /// <summary>
        /// Update profile's description in the current stable user configuration
        /// </summary>
        /// <param name="targetItem">Current file info item</param>
        /// <returns></returns>
        private bool UpdateDescription4ProfileIndexTable(ICFileInfoIndex targetItem)
        {
            bool bSuccess = false;

            if (targetItem == null)
            {
                return bSuccess;
            }

            bSuccess = this.m_profileManager.UpdateGroup(targetItem);

            return bSuccess;
        }

        /// <summary>
        /// Copy a profile into a new profile item.
        /// </summary>
        /// <param name="sourceItem"></param>
        /// <param name="destinationItem"></param>
        /// <returns></returns>
        private bool CopyProfileIndexTable(ICFileInfoIndex sourceItem, ICFileInfoIndex destinationItem)
        {
            bool bSuccess = false;

            if (sourceItem == null || destinationItem == null)
            {
                return bSuccess;
            }

            if (this.m_profileManager == null)
            {
                return bSuccess;
            }

            bSuccess = this.m_profileManager.CopyGroup(sourceItem, destinationItem);

            return bSuccess;
        }

        /// <summary>
        /// Get the selected item configuration from the current stable user configuration
        /// </summary>
        /// <param name="currentProfiles">Current file info items.</param>
        /// <param name="pCurrentConfigs"> Target configurations.</param>
        /// <returns></returns>
        private bool RetrieveProfileConfig(List<ICFileInfoIndex> currentProfiles, ref List<EasyTune.Common.OverclockProfileData> pCurrentConfigs)
        {
            bool bSuccess = false;
            int targetIndex = -1;

            if (currentProfiles == null || currentProfiles.Count == 0)
            {
                return bSuccess;
            }

            if (pCurrentConfigs == null)
            {
                return bSuccess;
            }

            if (pCurrentConfigs.Count > 0)
            {
                pCurrentConfigs.Clear();
            }

            // Same selection rule as SetupOverclockSettings: the selected entry, or index 0 for a
            // single entry or when none is selected.
            if (currentProfiles.Count > 1)
            {
                targetIndex = ICFileInfoIndex.IndexOfSelection(currentProfiles);
            }
            else
            {
                targetIndex = 0;
            }

            if (targetIndex < 0)
            {
                targetIndex = 0;
            }

            bSuccess = this.RetrieveProfileConfig(currentProfiles[targetIndex], ref pCurrentConfigs);

            return bSuccess;
        }

        /// <summary>
        /// Get new added item configuration from the current stable user configuration
        /// </summary>
        /// <param name="sourceItem">Current file info item.</param>
        /// <param name="pCurrentConfigs"> Target configurations.</param>
        /// <returns></returns>
        private bool RetrieveProfileConfig(ICFileInfoIndex sourceItem, ref List<EasyTune.Common.OverclockProfileData> pCurrentConfigs)
        {
            bool bSuccess = false;

            if (pCurrentConfigs == null)
            {
                return bSuccess;
            }

            // The target list is cleared before any other check, so every failure returns an empty
            // list.
            if (pCurrentConfigs.Count > 0)
            {
                pCurrentConfigs.Clear();
            }

            if (sourceItem == null)
            {
                return bSuccess;
            }

            if (this.m_profileManager == null)
            {
                return bSuccess;
            }

            bSuccess = this.m_profileManager.ReadProfile(sourceItem, ref pCurrentConfigs);

            return bSuccess;
        }

        /// <summary>
        /// Note: 這裡是定製化流程.
        /// </summary>
        /// <param name="newSetupMode">New setup mode to save into file system</param>
        private void UpdateSetupModeInFile(OverclockOperateModes newSetupMode)
        {
            OverclockModeConfig newConfig = null;

            if (this.m_profileModeManager == null)
            {
                this.m_profileModeManager = new ICFunctionModePreference<OverclockModeConfig>(ICAPPTypes.Performance);
            }

            // An unsupported mode store throws NotSupportedException instead of returning.
            if (!this.m_profileModeManager.IsSupported)
            {
                throw new System.NotSupportedException();
            }

            // None is not stored, so the file keeps its previous mode.
            if (newSetupMode == OverclockOperateModes.None)
            {
                return;
            }

            newConfig = new OverclockModeConfig();
            newConfig.Mode = newSetupMode;

            this.m_profileModeManager.Write(newConfig);
        }

        private void RetrieveSetupModeInFile(out OverclockOperateModes pOriginalSetupMode)
        {
            OverclockModeConfig currentConfig = null;

            pOriginalSetupMode = OverclockOperateModes.Manual;
            if (this.m_profileModeManager == null)
            {
                this.m_profileModeManager = new ICFunctionModePreference<OverclockModeConfig>(ICAPPTypes.Performance);
            }

            if (!this.m_profileModeManager.IsSupported)
            {
                throw new System.NotSupportedException();
            }

            currentConfig = new OverclockModeConfig();
            this.m_profileModeManager.Read(ref currentConfig);

            // Manual stays the result whenever the stored mode is None.
            if (currentConfig.Mode != OverclockOperateModes.None)
            {
                pOriginalSetupMode = currentConfig.Mode;
            }
        }

        private bool CheckChangedSetupModeInFile(OverclockOperateModes currentSetupMode)
        {
            bool bSelectionChanged = false;
            OverclockModeConfig currentConfig = null;

            if (currentSetupMode == OverclockOperateModes.None)
            {
                return bSelectionChanged;
            }

            // If this method is the first to create the shared manager, it binds it to
            // AppCenterAndSystemManagement, and the other two mode methods then use that same
            // instance.
            if (this.m_profileModeManager == null)
            {
                this.m_profileModeManager = new ICFunctionModePreference<OverclockModeConfig>(ICAPPTypes.AppCenterAndSystemManagement);
            }

            if (!this.m_profileModeManager.IsSupported)
            {
                throw new System.NotSupportedException();
            }

            currentConfig = new OverclockModeConfig();
            this.m_profileModeManager.Read(ref currentConfig);
            // True when the stored mode differs from the given one; None is never compared and
            // gives false.
            bSelectionChanged = currentConfig.Mode == currentSetupMode ? false : true;

            return bSelectionChanged;
        }

        /// <summary>
        /// 讀取 System Alert 的 profile.
        /// <para>IF file exist → Read File Content</para>
        /// <para>ELSE Not file exist → Create Default Value from BIOS</para>
        /// </summary>
        /// <param name="cycleDetection"></param>
        /// <param name="pFrequencyAlertConfigs"></param>
        /// <param name="pVoltageAlertConfigs"></param>
        /// <param name="pFanAlertConfigs"></param>
        /// <param name="pTemperatureAlertConfigs"></param>
        /// <param name="pPowerAlertConfigs"></param>
        /// <param name="pSoundAlertConfigs"></param>
        private void ReadProfile4SystemAlert(ref int cycleDetection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs,
            ref List<SystemAlertDataConfig> pPowerAlertConfigs, ref List<SystemAlertDataConfig> pSoundAlertConfigs)
        {
            ulong uiMbGroupNumber = 0;
            HardwareMonitoredDataCollection sourceConfigs = null;
            string basePath = string.Empty;

            // The cycle is reset to the default first; Read or CreateNew may then overwrite it.
            cycleDetection = VAL_SYSTEM_ALERT_DEFAULT_CYCLE;

            // Only non-null lists are cleared, and all six are then passed on to the stream.
            if (pFrequencyAlertConfigs != null && pFrequencyAlertConfigs.Count > 0)
            {
                pFrequencyAlertConfigs.Clear();
            }

            if (pVoltageAlertConfigs != null && pVoltageAlertConfigs.Count > 0)
            {
                pVoltageAlertConfigs.Clear();
            }

            if (pFanAlertConfigs != null && pFanAlertConfigs.Count > 0)
            {
                pFanAlertConfigs.Clear();
            }

            if (pTemperatureAlertConfigs != null && pTemperatureAlertConfigs.Count > 0)
            {
                pTemperatureAlertConfigs.Clear();
            }

            if (pPowerAlertConfigs != null && pPowerAlertConfigs.Count > 0)
            {
                pPowerAlertConfigs.Clear();
            }

            if (pSoundAlertConfigs != null && pSoundAlertConfigs.Count > 0)
            {
                pSoundAlertConfigs.Clear();
            }

            // The user profile stream is created lazily and kept in the field for the write and
            // delete methods.
            if (this.m_systemAlertDataConfigManager == null)
            {
                // Performance ≫ System Alert ≫ Cycle detection ≫ Seconds
                basePath = SAStructure.GetSystemAlertDirectory(true);
                this.m_systemAlertDataConfigManager = new SystemAlertDataConfigSimpleStream(ProfileSaveTypes.Local, basePath);
            }

            // With no profile file, a new one is created from the board group number and the
            // currently monitored sensors; otherwise the saved file is read.
            if (this.m_systemAlertDataConfigManager.IsExist() == false)
            {
                // 盤點系統中有支援的元件清單
                this.RetrieveGroupNumber(out uiMbGroupNumber);
                sourceConfigs = new HardwareMonitoredDataCollection();
                this.RetrieveHardwareMonitorDatas(ref sourceConfigs);
                this.m_systemAlertDataConfigManager.CreateNew(uiMbGroupNumber, sourceConfigs, ref cycleDetection,
                    ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs,
                    ref pPowerAlertConfigs, ref pSoundAlertConfigs);
            }
            else
            {
                this.m_systemAlertDataConfigManager.Read(ref cycleDetection,
                    ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs,
                    ref pPowerAlertConfigs, ref pSoundAlertConfigs);
            }
        }

        /// <summary>
        /// 寫入相關的 profile 檔案資訊
        /// </summary>
        /// <param name="cycleDetection"></param>
        /// <param name="newFrequencyAlertConfigs"></param>
        /// <param name="newVoltageAlertConfigs"></param>
        /// <param name="newFanAlertConfigs"></param>
        /// <param name="newTemperatureAlertConfigs"></param>
        /// <param name="newPowerAlertConfigs"></param>
        /// <param name="newSoundAlertConfigs"></param>
        private void WriteProfile4SystemAlert(int cycleDetection,
            List<SystemAlertDataConfig> newFrequencyAlertConfigs, List<SystemAlertDataConfig> newVoltageAlertConfigs, List<SystemAlertDataConfig> newFanAlertConfigs, List<SystemAlertDataConfig> newTemperatureAlertConfigs,
            List<SystemAlertDataConfig> newPowerAlertConfigs, List<SystemAlertDataConfig> newSoundAlertConfigs)
        {
            int pipeCycle = 0;

            // Nothing is written until ReadProfile4SystemAlert or DeleteSystemAlertFile has
            // created the stream.
            if (this.m_systemAlertDataConfigManager == null)
            {
                return;
            }

            // Performance ≫ System Alert ≫ Cycle detection ≫ Seconds
            if (cycleDetection == 0)
            {
                // A cycle of 0 is replaced by VAL_SYSTEM_ALERT_DEFAULT_CYCLE.
                pipeCycle = VAL_SYSTEM_ALERT_DEFAULT_CYCLE;
            }
            else
            {
                pipeCycle = cycleDetection;
            }

            this.m_systemAlertDataConfigManager.Write(pipeCycle,
                newFrequencyAlertConfigs, newVoltageAlertConfigs, newFanAlertConfigs, newTemperatureAlertConfigs,
                newPowerAlertConfigs, newSoundAlertConfigs);
        }

        /// <summary>
        /// 刪除 SA 相關的 profile 檔案資訊
        /// </summary>
        private void DeleteSystemAlertFile()
        {
            string basePath = string.Empty;

            // The stream is created if needed, so the file can be deleted even before any read. A
            // missing file is not deleted.
            if (this.m_systemAlertDataConfigManager == null)
            {
                // Performance ≫ System Alert ≫ Cycle detection ≫ Seconds
                basePath = SAStructure.GetSystemAlertDirectory(true);
                this.m_systemAlertDataConfigManager = new SystemAlertDataConfigSimpleStream(ProfileSaveTypes.Local, basePath);
            }

            if (this.m_systemAlertDataConfigManager.IsExist())
            {
                this.m_systemAlertDataConfigManager.Delete();
            }
        }

        /// <summary>
        /// Get profile from BIOS
        /// </summary>
        /// <param name="cycleDetection"></param>
        /// <param name="pVoltageAlertConfigs"></param>
        /// <param name="pFanAlertConfigs"></param>
        /// <param name="pTemperatureAlertConfigs"></param>
        private void ReadDefaultProfile4SystemAlert(ref int cycleDetection, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            // Frequency, power and sound defaults are read into local lists and then dropped; only
            // voltage, fan and temperature reach the caller.
            List<SystemAlertDataConfig> tarFreqConfigs = new List<SystemAlertDataConfig>();
            List<SystemAlertDataConfig> tarPowerConfigs = new List<SystemAlertDataConfig>();
            List<SystemAlertDataConfig> tarSoundConfigs = new List<SystemAlertDataConfig>();

            this.ReadDefaultProfile4SystemAlert(ref cycleDetection, ref tarFreqConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref tarPowerConfigs, ref tarSoundConfigs);
        }

        /// <summary>
        /// 移除 SA 的 default profile, 取得 profile from BIOS 設定到 default profile
        /// </summary>
        /// <returns></returns>
        private void ReadDefaultProfile4SystemAlert(ref int cycleDetection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs,
            ref List<SystemAlertDataConfig> pPowerAlertConfigs, ref List<SystemAlertDataConfig> pSoundAlertConfigs)
        {
            ulong uiMbGroupNumber = 0;
            HardwareMonitoredDataCollection sourceConfigs = null;
            string basePath = null;
            SystemAlertDataConfigSimpleStream tempManager = null;
            string defaultFile = null;
            string targetFile = null;

            cycleDetection = VAL_SYSTEM_ALERT_DEFAULT_CYCLE;

            if (pVoltageAlertConfigs != null && pVoltageAlertConfigs.Count > 0)
            {
                pVoltageAlertConfigs.Clear();
            }

            if (pFanAlertConfigs != null && pFanAlertConfigs.Count > 0)
            {
                pFanAlertConfigs.Clear();
            }

            if (pTemperatureAlertConfigs != null && pTemperatureAlertConfigs.Count > 0)
            {
                pTemperatureAlertConfigs.Clear();
            }

            // Performance ≫ System Alert ≫ Cycle detection ≫ Seconds
            basePath = SAStructure.GetSystemAlertDirectory(true);

            // clear default profile file
            defaultFile = string.Format("{0}.Default", VAL_SYSTEM_ALERT_FILE_NAME);
            tempManager = new SystemAlertDataConfigSimpleStream(ProfileSaveTypes.Local, basePath);
            // The default file path is the user profile path with each occurrence of
            // VAL_SYSTEM_ALERT_FILE_NAME replaced by that name plus ".Default".
            targetFile = tempManager.ProfileFilePath.Replace(VAL_SYSTEM_ALERT_FILE_NAME, defaultFile);
            tempManager.ProfileFilePath = targetFile;
            // An existing default file is deleted first, so CreateNew always builds it from the
            // current sensors.
            if (tempManager.IsExist())
            {
                tempManager.Delete();
            }

            // create default profile file
            this.RetrieveGroupNumber(out uiMbGroupNumber);
            sourceConfigs = new HardwareMonitoredDataCollection();
            this.RetrieveHardwareMonitorDatas(ref sourceConfigs);
            // CreateNew fills the caller's lists from the current monitor data and writes the new
            // default file.
            tempManager.CreateNew(uiMbGroupNumber, sourceConfigs, ref cycleDetection,
                ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs,
                ref pPowerAlertConfigs, ref pSoundAlertConfigs);
            // This stream is temporary and is disposed here; m_systemAlertDataConfigManager is not
            // affected.
            tempManager.Dispose();
        }

        /// <summary>
        /// 複製 source item's value to destination item
        /// </summary>
        /// <param name="sourceConfigs">Source item</param>
        /// <param name="destinationConfigs">Target item</param>
        private void CloneValue(List<SystemAlertDataConfig> sourceConfigs, ref List<SystemAlertDataConfig> destinationConfigs)
        {
            if (destinationConfigs == null)
            {
                return;
            }

            // The destination is emptied and refilled with each source item's Clone; a null
            // destination is left as it is.
            if (destinationConfigs.Count > 0)
            {
                destinationConfigs.Clear();
            }

            foreach (SystemAlertDataConfig eachOne in sourceConfigs)
            {
                destinationConfigs.Add(eachOne.Clone() as SystemAlertDataConfig);
            }
        }
        #endregion

        #region " Dialog related methods "

        /// <summary>
        /// 確認在 "Windows 安全性" 功能清單中的 "記憶體整合性"是否已啟動
        /// </summary>
        /// <returns></returns>
        private bool CheckEnableCoreIsolationInWindowsSecurity()
        {
            // Nothing is cached; every call asks a new MsDeviceSecurity.
            MsDeviceSecurity deviceSecurity = new MsDeviceSecurity();
            return deviceSecurity.IsEnableCoreIsolation();
        }

        /// <summary>
        /// 嘗試啟動/關閉 "Windows 安全性" 功能清單中的 "記憶體整合性"
        /// </summary>
        /// <param name="bEnable"></param>
        private void EnableCoreIsolationInWindowsSecurity(bool bEnable)
        {
            MsDeviceSecurity deviceSecurity = new MsDeviceSecurity();
            deviceSecurity.EnableCoreIsolation(bEnable);
        }

        /// <summary>
        /// 顯示 Overclock "記憶體整合性" 訊息對話盒通知使用者需要 Disable Core Isolation
        /// </summary>
        /// <returns></returns>
        private MessageBoxResult ShowDisableCoreIsolationMessageBox()
        {
            MessageBoxResult eResult = MessageBoxResult.No;
            MemoryIntegrityText text = null;

            // Every paragraph copies the header paragraph's margin, font size and brush, so the
            // dialog text looks uniform.
            List<Paragraph> stacks = new List<Paragraph>();
            Paragraph hdrParagraph = new Paragraph();
            hdrParagraph.Margin = new Thickness(0);
            hdrParagraph.FontSize = 32;
            hdrParagraph.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0xAD, 0xB5, 0xB8));

            Paragraph messagerParagraph = new Paragraph();
            messagerParagraph.Margin = hdrParagraph.Margin;
            messagerParagraph.FontSize = hdrParagraph.FontSize;
            messagerParagraph.Foreground = hdrParagraph.Foreground;

            Paragraph linkUrlParagraph = new Paragraph();
            linkUrlParagraph.Margin = hdrParagraph.Margin;
            linkUrlParagraph.FontSize = hdrParagraph.FontSize;
            linkUrlParagraph.Foreground = hdrParagraph.Foreground;

            Paragraph rebootLinkUrlParagraph = new Paragraph();
            rebootLinkUrlParagraph.Margin = hdrParagraph.Margin;
            rebootLinkUrlParagraph.FontSize = hdrParagraph.FontSize;
            rebootLinkUrlParagraph.Foreground = hdrParagraph.Foreground;

            Hyperlink hyperLinkAddress;

            Window owner = null;
            CommonMessageBox messageBox = null;
            Nullable<bool> bRet = null;

            string sDesp = null;

            // Get message box
            OverclockCulturesHelper.GetMemoryIntegrityText(this, out text);
            // Without localized text no dialog is shown and the result is No.
            if (text == null)
            {
                return eResult;
            }

            // Message
            messagerParagraph.Inlines.Add(text.Message);
            stacks.Add(messagerParagraph);

            // Link URL
            if (!string.IsNullOrEmpty(text.LinkUrl) && !string.IsNullOrWhiteSpace(text.LinkUrl))
            {
                // The link paragraph is added only for a non-blank URL, and clicking the link
                // hands the address to Process.Start.
                hyperLinkAddress = new Hyperlink();
                hyperLinkAddress.IsEnabled = true;
                hyperLinkAddress.Inlines.Add(text.LinkUrl);
                hyperLinkAddress.NavigateUri = new System.Uri(text.LinkUrl);

                hyperLinkAddress.RequestNavigate += (sender, args) =>
                {
                    Process.Start(args.Uri.ToString());
                };

                linkUrlParagraph.Inlines.Add(hyperLinkAddress);
                stacks.Add(linkUrlParagraph);
            }

            // Reboot Link URL
            rebootLinkUrlParagraph.Inlines.Add(text.RebootText);
            // The reboot text is always the last paragraph.
            stacks.Add(rebootLinkUrlParagraph);

            // Create a message box
            messageBox = new CommonMessageBox();

            // Setup attributes
            owner = Window.GetWindow(this);

            // With an owner window the dialog is centered on it; otherwise it is centered on the
            // screen.
            if (owner != null)
            {
                messageBox.Owner = owner;
            }

            messageBox.WindowStartupLocation = (owner != null) ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            messageBox.Header = text.Title;
            messageBox.DisplayButton = MessageBoxButton.YesNo;

            // Button captions come from the localized table; a missing entry keeps the dialog's
            // default caption.
            if (text.ButtonTable.TryGetValue(MessageBoxResult.Yes, out sDesp))
            {
                messageBox.YesContent = sDesp;
            }

            if (text.ButtonTable.TryGetValue(MessageBoxResult.No, out sDesp))
            {
                messageBox.NoContent = sDesp;
            }

            messageBox.AddText(stacks);

            bRet = messageBox.ShowDialog();
            // ShowDialog returning true maps to Yes; false, or null when the dialog is closed
            // without a choice, maps to No.
            if (bRet == true)
            {
                eResult = MessageBoxResult.Yes;
            }
            else
            {
                eResult = MessageBoxResult.No;
            }

            return eResult;
        }

        /// <summary>
        /// 重新啟動系統
        /// </summary>
        private void RebootSystemNow()
        {
            ComputerControl computerMgr = null;

            computerMgr = new ComputerControl();
            computerMgr.Reboot(true);
        }

        /// <summary>
        /// 顯示訊息對話盒
        /// </summary>
        /// <param name="messageBoxText"></param>
        /// <param name="caption"></param>
        /// <param name="button"></param>
        /// <param name="icon"></param>
        /// <returns></returns>
        private MessageBoxResult ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            List<Paragraph> stacks = new List<Paragraph>();
            Paragraph messageParagraph = new Paragraph();
            messageParagraph.Margin = new Thickness(0);
            messageParagraph.FontSize = 32;
            messageParagraph.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0xAD, 0xB5, 0xB8));

            Window owner = null;
            CommonMessageBox messageBox = null;
            Nullable<bool> bRet = null;

            messageParagraph.Inlines.Add(messageBoxText);
            stacks.Add(messageParagraph);
            messageBox = new CommonMessageBox();
            owner = Window.GetWindow(this);

            if (owner != null)
            {
                messageBox.Owner = owner;
            }

            messageBox.WindowStartupLocation = (owner != null) ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            messageBox.Header = caption;
            messageBox.DisplayButton = button;
            // Localized Yes/No captions are looked up only for YesNo dialogs, under the keys
            // COMMON_YES and COMMON_NO.
            if (button == MessageBoxButton.YesNo)
            {
                Dictionary<string, string> yesNoButton = new Dictionary<string, string>();
                CulturesHelper.GetYesNoText(this, ref yesNoButton);

                string sKey = null;
                string sDesp;

                sKey = "COMMON_YES";
                if (yesNoButton.TryGetValue(sKey, out sDesp))
                {
                    messageBox.YesContent = sDesp;
                }

                sKey = "COMMON_NO";
                if (yesNoButton.TryGetValue(sKey, out sDesp))
                {
                    messageBox.NoContent = sDesp;
                }
            }

            messageBox.AddText(stacks);

            bRet = messageBox.ShowDialog();
            // Only a true dialog result becomes Yes, so callers that reboot on Yes do nothing when
            // the box is closed.
            if (bRet == true)
            {
                return MessageBoxResult.Yes;
            }
            else
            {
                return MessageBoxResult.No;
            }
        }

        /// <summary>
        /// 開啟 "Overclock 警告訊息對話盒"
        /// </summary>
        private void ShowWarningMessageBoxByResponseSyncUiFlag()
        {
            OverclockWarningStages wStatus = OverclockWarningStages.Normal;

            // Runs only if SyncUI raised the flag before the first Loaded; the flag is cleared so
            // the check is not repeated.
            if (this.ResponseSyncUiFlag)
            {
                this.ResponseSyncUiFlag = false;

                if (this.WarningStage == OverclockWarningStages.Normal)
                {
                    // WarningStage moves to Closed before the dialog is shown, which also stops
                    // SyncUI from raising the flag again.
                    this.WarningStage = OverclockWarningStages.Closed;

                    // InvokeOnUI = false, 設定 UI 屬性(或更新控件), 需要用 .Dispatcher 註冊
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        // "Windows Security" -> "Core Isolation" -> "Memory Integrity" (本段只有在 Win10 1709 之後才能顯示使用)
                        if (this.CheckEnableCoreIsolationInWindowsSecurity())
                        {
                            // When memory integrity is on, Yes opens the Windows Security core
                            // isolation page; No disables the whole control if the CPU entry is in
                            // the menu flags.
                            if (this.ShowDisableCoreIsolationMessageBox() == MessageBoxResult.Yes)
                            {
                                Process.Start("windowsdefender://coreisolation/");
                            }
                            else
                            {
                                if (this.UcOverclockFunctionMenuBar.FunctionFlags.HasFlag(OverclockFunctionTypes.CPU))
                                {
                                    this.EnableUserControl(false);
                                }
                            }
                        }
                        else
                        {
                            // With memory integrity off, the stored choice decides whether the
                            // overclock warning appears; a stored NeverShowAgain suppresses it.
                            this.ReadWarningStagesFromFile(out wStatus);
                            this.ShowWarningMessageBox(wStatus);
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// 顯示 Overclock 警告訊息對話盒
        /// </summary>
        /// <param name="newUserSelection"></param>
        private void ShowWarningMessageBox(OverclockWarningStages newUserSelection)
        {
            OverclockWarningStages wStatus = OverclockWarningStages.Normal;
            OverclockWarningComboString text = null;
            OverclockWarningMessageBox msgbox = null;
            Window owner = null;

            // Only the Normal stage shows the dialog; any other stage returns without UI.
            if (newUserSelection == OverclockWarningStages.Normal)
            {
                msgbox = new OverclockWarningMessageBox();

                // Create a message box
                CulturesHelper.GetOverclockWarningText(this, out text);

                // Setup attributes
                owner = Window.GetWindow(this);
                if (owner != null)
                {
                    msgbox.Owner = owner;
                    msgbox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    msgbox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }

                // Topmost keeps the warning above other windows.
                msgbox.Topmost = true;

                // Each text is copied only when it is non-blank, leaving the dialog's own default
                // otherwise.
                if (text != null)
                {
                    if (!string.IsNullOrEmpty(text.Header) && !string.IsNullOrWhiteSpace(text.Header))
                    {
                        msgbox.Header = text.Header;
                    }

                    if (!string.IsNullOrEmpty(text.Summary) && !string.IsNullOrWhiteSpace(text.Summary))
                    {
                        msgbox.Summary = text.Summary;
                    }

                    if (!string.IsNullOrEmpty(text.Description) && !string.IsNullOrWhiteSpace(text.Description))
                    {
                        msgbox.Description = text.Description;
                    }

                    if (!string.IsNullOrEmpty(text.DoNotShowAgainContent) && !string.IsNullOrWhiteSpace(text.DoNotShowAgainContent))
                    {
                        msgbox.DoNotShowAgainContent = text.DoNotShowAgainContent;
                    }

                    if (!string.IsNullOrEmpty(text.CloseContent) && !string.IsNullOrWhiteSpace(text.CloseContent))
                    {
                        msgbox.CloseContent = text.CloseContent;
                    }
                }

                Nullable<bool> bRet = msgbox.ShowDialog();
                // A true result is taken as "do not show again"; any other result keeps Normal,
                // and the choice is written to the file either way.
                if (bRet == true)
                {
                    wStatus = OverclockWarningStages.NeverShowAgain;
                }
                else
                {
                    wStatus = OverclockWarningStages.Normal;
                }

                this.WriteWarningStagesToFile(wStatus);
            }
        }

        /// <summary>
        /// 讀取 Overlock 警告對話盒的檔案狀態
        /// </summary>
        /// <param name="pCurrentUserSelection"></param>
        private void ReadWarningStagesFromFile(out OverclockWarningStages pCurrentUserSelection)
        {
            pCurrentUserSelection = OverclockWarningStages.Normal;

            OverclockUserInterfaceConfig currentConfig = null;
            this.ReadFile4OverclockUserInterfaceConfig(out currentConfig);

            // A missing or unreadable config counts as Normal, so the warning is shown.
            if (currentConfig == null)
            {
                return;
            }

            if (currentConfig.WarningConfig.NeverShowAgain)
            {
                pCurrentUserSelection = OverclockWarningStages.NeverShowAgain;
            }
            else
            {
                pCurrentUserSelection = OverclockWarningStages.Normal;
            }

            return;
        }

        /// <summary>
        /// 寫入 Overlock 警告對話盒的檔案狀態
        /// </summary>
        /// <param name="newUserSelection"></param>
        private void WriteWarningStagesToFile(OverclockWarningStages newUserSelection)
        {
            OverclockUserInterfaceConfig newConfig = null;

            try
            {
                // The existing config is loaded first, so its other settings survive the rewrite.
                this.ReadFile4OverclockUserInterfaceConfig(out newConfig);

                if (newConfig == null)
                {
                    newConfig = new OverclockUserInterfaceConfig();
                }

                // NeverShowAgain is stored only for that exact stage; every other stage clears it.
                if (newUserSelection > OverclockWarningStages.Closed && newUserSelection == OverclockWarningStages.NeverShowAgain)
                {
                    newConfig.WarningConfig.NeverShowAgain = true;
                }
                else
                {
                    newConfig.WarningConfig.NeverShowAgain = false;
                }

                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // The finally block writes the config on both the normal and the exception path
                // whenever one was loaded or created.
                if (newConfig != null)
                {
                    this.WriteFile4OverclockUserInterfaceConfig(newConfig);
                }
            }
        }

        /// <summary>
        /// 寫入 OverclockUserInterfaceConfig 至 file system
        /// </summary>
        /// <param name="newConfig"></param>
        private void WriteFile4OverclockUserInterfaceConfig(OverclockUserInterfaceConfig newConfig)
        {
            string sFilePath = String.Empty;

            if (newConfig == null)
            {
                throw new ArgumentNullException();
            }

            try
            {
                sFilePath = OverclockUserInterfaceConfig.GetFilePath();
                // The old file is deleted before serializing, and the new file is marked hidden
                // afterwards. Any failure is swallowed, so the write can fail without notice.
                if (File.Exists(sFilePath))
                {
                    File.Delete(sFilePath);
                }

                ICXmlGenerater.SerializeObjectToXML<OverclockUserInterfaceConfig>(newConfig, sFilePath);

                File.SetAttributes(sFilePath, File.GetAttributes(sFilePath) | FileAttributes.Hidden);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 讀取 OverclockUserInterfaceConfig
        /// </summary>
        /// <param name="currentConfig"></param>
        private void ReadFile4OverclockUserInterfaceConfig(out OverclockUserInterfaceConfig currentConfig)
        {
            string sFilePath = String.Empty;

            currentConfig = null;

            try
            {
                sFilePath = OverclockUserInterfaceConfig.GetFilePath();
                // A missing file and a deserialization error both leave currentConfig null.
                if (File.Exists(sFilePath))
                {
                    currentConfig = ICXmlGenerater.SerializeObjectFromXML<OverclockUserInterfaceConfig>(sFilePath);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region " EZTune Evaluation "

        /// <summary>
        /// Retrieve OverclockDataFilter instance.
        /// </summary>
        /// <param name="targetData">Input data.</param>
        /// <param name="currentDataFilter">Result of filter.</param>
        private void RetrieveDataFilter(List<EasyTune.Common.TuningConfigData> targetData, out OverclockDataFilter currentDataFilter)
        {
            OverclockDataFilter tempFilter = null;
            OverclockDataFilterRules newRule = OverclockDataFilterRules.None;

            currentDataFilter = null;

            // The filter is a shared instance, so rules added here stay in effect for later calls
            // from both the CPU and DDR paths.
            tempFilter = OverclockDataFilter.Instance;
            newRule = OverclockDataFilter.ParseRule(targetData);

            // Rules only accumulate. Example: Rules None plus parsed rule R1 gives R1; a later
            // parse of R2 gives R1|R2; parsing R1 again changes nothing.
            if (tempFilter.Rules == OverclockDataFilterRules.None)
            {
                tempFilter.Rules |= newRule;
            }
            else
            {
                if (!tempFilter.Rules.HasFlag(newRule))
                {
                    tempFilter.Rules |= newRule;
                }
            }

            currentDataFilter = tempFilter;
        }
        #endregion

        #region " System Alert V2.0 "

        /// <summary>
        /// Run system alert agent (ex: GCCMbSensord.exe).
        /// </summary>
        private bool RunMbSensord()
        {
            bool bSuccess = false;
            string fileFolder = string.Empty;
            string exePath = string.Empty;
            string dbgTxt = string.Empty;

            // The alert folder and the agent path are logged before any check, so the log shows
            // which folder and executable were used.
            fileFolder = SAStructure.GetSystemAlertDirectory(true);
            dbgTxt = $"SystemAlert file is saved in \"{fileFolder}\".";
            this.LogInfo(dbgTxt);

            exePath = MbSensordLauncher.GetFilePath();
            dbgTxt = $"EXE Path: \"{exePath}\".";
            this.LogInfo(dbgTxt);

            // 依selection, 判斷是否啟動 Mb Sensord
            if (ControlSystemAlertFileManagement.IsEnable(fileFolder) == false)
            {
                // The agent is not launched when the alert folder shows no enabled item.
                dbgTxt = $"GCCMbSensord.exe is stoppped, because user did not select item(s) in system alert page.";
                this.LogInfo(dbgTxt);
                return bSuccess;
            }

            // A missing agent executable is logged as a warning and reported as false.
            if (!MbSensordLauncher.Exists())
            {
                dbgTxt = $"GCCMbSensord.exe file is not exist.";
                this.LogWarn(dbgTxt);
                return bSuccess;
            }

            // The launch result is logged and returned.
            bSuccess = MbSensordLauncher.Run();
            if (bSuccess)
            {
                dbgTxt = "GCCMbSensord.exe is started.";
            }
            else
            {
                dbgTxt = "Failed to launch GCCMbSensord.exe.";
            }

            this.LogInfo(dbgTxt);

            return bSuccess;
        }
        #endregion

        #region " Logging methods "

        /// <summary>
        /// EZ1-LoggingManager
        /// </summary>
        /// <param name="message"></param>
        private void LogInfo(string message)
        {
            // All three log helpers drop the message while m_loger is null.
            if (this.m_loger == null)
            {
                return;
            }

            this.m_loger.Info(message);
        }

        /// <summary>
        /// EZ1-LoggingManager
        /// </summary>
        /// <param name="message"></param>
        private void LogDebug(string message)
        {
            if (this.m_loger == null)
            {
                return;
            }

            this.m_loger.Debug(message);
        }

        /// <summary>
        /// EZ1-LoggingManager
        /// </summary>
        /// <param name="message"></param>
        private void LogWarn(string message)
        {
            if (this.m_loger == null)
            {
                return;
            }

            this.m_loger.Warn(message);
        }
        #endregion
    }
}
