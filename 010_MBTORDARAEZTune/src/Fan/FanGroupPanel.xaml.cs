using GBT_Comm_Fun;
using Norrano;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
using Norrano.Engine.EnvironmentControl.HardwareMonitor;
using Norrano.Engine.ServiceProcess;
using Norrano.HardwareMonitor.Hardware;
using Norrano.HardwareMonitor.Hardware.GraphicsCard;
using Norrano.IC.Engine.EnvironmentControl.Mainboard;
using Norrano.IC.Profile;
using Norrano.OxyPlotGCC.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary.AMD;
using Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary;
using Norrano.SIV.UnifiedManagement;
using Norrano.SIV.UnifiedManagement.CoolingDevice.Fan;
using Norrano.SystemManagement;
using MB.TORDARA.EZTune;
using MB.TORDARA.EZTune.Fan;
using MB.TORDARA.EZTune.Languages;
using MB.TORDARA.EZTune.Utilities;
using MB.TORDARA.EZTune.Utilities.Fan;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CoordinateSystemDepositary = Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;

namespace MB.TORDARA.EZTune.Fan
{
    public partial class FanGroupPanel : UserControl, IGBT_Usercontrol_Interface, IDisposable
    {
        #region Constants
        /// <summary>
        /// Delays in milliseconds for the one-shot timers that stage setup: construction work waits
        /// 500 ms, and starting the engine service and initializing objects each wait 200 ms.
        /// </summary>
        private const double    VAL_DELAY_CONSTRUCT_INTERVAL                    = 500;
        private const double    VAL_DELAY_START_SERVICE_INTERVAL                = 200;
        private const double    VAL_DELAY_INIT_OBJECT_INTERVAL                  = 200;
        /// <summary>
        /// Passed unchanged as the timeout argument of the manager's Start call in
        /// StartEasyTuneService.
        /// </summary>
        private const double    VAL_START_SERVICE_TIMEOUT                       = 1;
        /// <summary>
        /// Sentinel for UpdateFanSettingInSIO meaning the channel's temperature input is left as it
        /// is. It differs from VAL_INVALID (-1), which RetrieveFanTitle returns when no module is
        /// available, although UpdateFanSettingInSIO skips every negative index anyway.
        /// </summary>
        private const int       VAL_SKIP_TEMPERATURE_INPUT_INDEX                = -2;
        private const int       VAL_INVALID                                     = -1;
        /// <summary>
        /// Results of CheckSameFanAmountFromSIO: SAME when the given count equals the live channel
        /// count, MORE when it is larger and LESS when it is smaller.
        /// </summary>
        private const int       VAL_FILE_FAN_SAME                               = 0;
        private const int       VAL_FILE_FAN_MORE                               = 1;
        private const int       VAL_FILE_FAN_LESS                               = -1;
        /// <summary>
        /// DeltaTemperature written into default curves. RetrieveDefaultConfig and
        /// RetrieveConfigByLevel give the CPU curve 3 and the system curve 1, while the Ex variants
        /// set 1 on both.
        /// </summary>
        private const int       VAL_DEFAULT_DELTATEMPERATURE                    = 3;
        private const int       VAL_DEFAULT_DELTATEMPERATURE_EX                 = 1;
        /// <summary>
        /// Device index stamped on the single GPU temperature entry built in
        /// RetrieveGpuHardwareMonitorDatas.
        /// </summary>
        private const int       VAL_DEFAULT_DEVICEINDEX                         = 0;
        /// <summary>
        /// Level whose curves the find-location feature borrows: the located fan gets this level's
        /// CPU-usage curve, and every other Manual or Smart fan gets a quiet copy of its system
        /// curve.
        /// </summary>
        private const SmartFanLevels VAL_DEFAULT_DEFINE_LEVEL                   = SmartFanLevels.Single4Users;
        #endregion

        #region Variables

        /// <summary>
        /// Created only when the engine service is not running at construction time. Its Running
        /// and Stopped events drive initialization and teardown, and it is released again after
        /// InitObjectsTriggerByRunningEvent finishes.
        /// </summary>
        private EasyTuneEngineServiceAsynchronizeManagement         m_easyTuneEngineManager;
        /// <summary>
        /// InitFanObjects creates at most one of the two fan modules, chosen by the fan-control
        /// generation. RetrieveModuleInterface hands out m_fanAdvancedTweaker first and falls back
        /// to this one; FreeObjects disposes and nulls both.
        /// </summary>
        private SmartGuardianFanControlModuleEx                     m_2ndfanAdvancedTweaker;
        private SmartGuardianFanControlCoordinateSystemModule       m_fanAdvancedTweaker;

        /// <summary>
        /// Created lazily by the first RetrieveHardwareMonitorDatas call and switched to the
        /// Asynchronous source type. FreeObjects disposes it, so the next read builds a fresh one.
        /// </summary>
        private Norrano.Engine.EnvironmentControl.HardwareMonitor.HardwareMonitorControlModule        m_hardwareMonitorControlManager;

        /// <summary>
        /// Profile store for per-fan curve configurations, created once by InitProfileIndexTable;
        /// the profile helpers below return empty or false while it is null.
        /// </summary>
        private ICFunctionPreference<CoordinateSystemDepositary.SmartFanDataPointConfig>               m_profileManager;
        /// <summary>
        /// Store for the last applied operating mode; each setup-mode helper creates it on first
        /// use.
        /// </summary>
        private ICFunctionModePreference<MB.TORDARA.EZTune.Utilities.Fan.FanModeConfig>                   m_profileModeManager;
        /// <summary>
        /// Store for the per-fan position list, created by InitFanPositionInFile with JSON format
        /// under the location key.
        /// </summary>
        private ICFunctionModePreference<List<FanPositions>>                                            m_profilePositionManager;

        private SystemInfoManagement                                                m_systemInfoManager;

        /// <summary>
        /// Polling timer, created on first start and reused afterwards. Each tick stops it and
        /// restarts it only after the readings have succeeded.
        /// </summary>
        private DispatcherTimer             m_hardwareMonitorTimer;
        /// <summary>
        /// Created on the first UICulture call and kept for later calls.
        /// </summary>
        private CulturesHelper              m_culturesHelper;

        /// <summary>
        /// Created lazily on the first GPU read and kept for the control's lifetime; FreeObjects
        /// does not release it.
        /// </summary>
        private GraphicsCardThermistorMonitor   m_graphicsCardThermistorMonitor;

        /// <summary>
        /// Assigned in the constructor after the designer check; the Log helpers do nothing while
        /// it is null.
        /// </summary>
        private NLog.Logger                 m_loger;

        #endregion

        #region Properties

        #region Public
        /// <summary>
        /// Becomes true on the first HandleOnVisible call, which is how the first display is told
        /// apart from later ones when choosing the monitor timer rule.
        /// </summary>
        public bool                                                                 HasLoaded                       { get; set; }

        /// <summary>
        /// Holds the locale key last returned by CulturesHelper.ToFileName. UICulture compares
        /// against it to skip reloading the same language, and only the class itself can set it.
        /// </summary>
        public static readonly DependencyProperty           LocaleNameProperty          = DependencyProperty.Register("LocaleName", typeof(string), typeof(FanGroupPanel), new PropertyMetadata(string.Empty));
        public string                                       LocaleName
        {
            get { return (string)GetValue(LocaleNameProperty); }
            private set { SetValue(LocaleNameProperty, value); }
        }

        #endregion Public

        #region Protected
        /// <summary>
        /// Set by Dispose(bool) so that a second Dispose call skips the cleanup.
        /// </summary>
        public bool                                                     IsDisposed                                      { get; protected set; }

        /// <summary>
        /// Evaluation flags the constructor checks to decide whether to stop before any setup is
        /// scheduled.
        /// </summary>
        public EZTuneEvaluateRules                                      CheckItem                                       { get; protected set; }
        
        #region Hardware Monitor

        /// <summary>
        /// Steady polling period. HardwareMonitorTimer_Tick copies it into the timer on every tick,
        /// so the interval chosen by EZTuneHwMonitorTimeManager when the timer starts only governs
        /// the first tick.
        /// </summary>
        public TimeSpan                                                 HwMonitorInterval                               { get; protected set; }
        #endregion Hardware monitor

        #endregion Protected

        #region Private
        #region IGBT_Usercontrol_Interface
        /// <summary>
        /// UI_Event is raised by OnUIEvent with the fan capability list once initialization has
        /// succeeded.
        /// </summary>
        public event GBT_Capability_Event_delegate                      device_Plug_Event;
        public event GBT_Capability_Event_delegate                      UI_Event;

        /// <summary>
        /// Capability list sent through UI_Event; NotifyOnUIEvent fills it on first use and treats
        /// a non-null value as already sent.
        /// </summary>
        public static readonly DependencyProperty       lstEventArgsProperty        = DependencyProperty.Register("lstEventArgs", typeof(List<GBT_Comm_Fun.Device_Capability_Desp>), typeof(FanGroupPanel), new PropertyMetadata(null));
        public List<GBT_Comm_Fun.Device_Capability_Desp>                                lstEventArgs
        {
            get
            {
                return (List<GBT_Comm_Fun.Device_Capability_Desp>)GetValue(lstEventArgsProperty);
            }
            set
            {
                SetValue(lstEventArgsProperty, value);
            }
        }

        #endregion IGBT_Usercontrol_Interface

        #endregion Private
        #endregion
        #region Constructor & Destructor
        /// <summary>
        /// Only cheap setup happens here: fields are reset, the control starts disabled, and after
        /// the legacy-app and hardware checks the real work is deferred to DelayConstruction_Tick.
        /// When either check fails, the method returns with no timer scheduled, so the control
        /// stays disabled.
        /// </summary>
        public FanGroupPanel() {
            // Required to initialize variables
            InitializeComponent();
            // Design mode returns before any field, logger or timer is touched, so nothing in the
            // designer contacts hardware or services.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            m_easyTuneEngineManager         = null;
            m_2ndfanAdvancedTweaker         = null;
            m_fanAdvancedTweaker            = null;
            m_hardwareMonitorTimer          = null;
            m_profileManager                = null;
            m_profileModeManager            = null;
            m_profilePositionManager        = null;
            m_systemInfoManager             = null;
            m_hardwareMonitorControlManager = null;
            m_graphicsCardThermistorMonitor = null;
            m_loger = null;

            HasLoaded                       = false;
            IsDisposed                      = false;

            CheckItem                       = EZTuneEvaluateRules.None;

            // Poll every 3 seconds once the first tick has passed.
            HwMonitorInterval               = TimeSpan.FromSeconds(3);

            // initialize status
            this.IsEnabled                  = false; // 尚未連線 EasyTune service 前先不啟用

            m_loger = EZTuneLogManager.Instance.GetCurrentClassLogger();
            LogInfo("Fan UserControl is creating.");

            // Returning here leaves the control disabled and without timers.
            if(CheckItem.HasFlag(EZTuneEvaluateRules.HideIfLegacyAppExist) && AppInspect.Instance.IsInstall(AppFunctions.SIV)) 
            {
                return;
            }
            // Boards outside the supported set return before DelayConstruction, so no service or
            // hardware access is scheduled.
            if(false == CommonIdentifier.IsSupportHardware()) {
                LogDebug("This motherboard is not supported.");
                return;
            }

            // Schedules DelayConstruction_Tick 500 ms later on the dispatcher instead of checking
            // the service inside the constructor.
            DelayConstruction();
        }

        #endregion

        #region Public Methods
        //Actived
        public void SyncDevice(List<GBT_Comm_Fun.Device_Sync_Info> lsDevInfo)
        {
        }

        //Actived
        public void SyncUI(GBT_Comm_Fun.UI_Ini_Device_Args_Class DevInfo)
        {
        }

        //Actived
        public void SyncRGB(uint uiColor)
        {
        }

        //Actived
        public bool CheckUSBDeviceOwner(
            out GBT_Comm_Fun.Device_Capability_Desp devInfo, 
            string devpath
        ) {
            // Claims no USB device: devInfo is null and the result is false.
            bool result = false;

            devInfo = null;

            return result;
        }

        //Actived
        public void UICulture(string CurrentUICulture) {

            // CulturesHelper maps CurrentUICulture to a locale key and a resource file name. The
            // key decides whether anything changes, and the file name is what gets loaded.
            CultureInfo usCulture = new CultureInfo("en-US");
            string localeStr = string.Empty;
            string localeName = string.Empty;

            #region 檢查目前是否支援此語系
            if(null == m_culturesHelper) m_culturesHelper = new CulturesHelper();
            m_culturesHelper.ToFileName(CurrentUICulture, out localeStr, out localeName); // 取得對應的 fan language 檔名稱與名稱
            #endregion 檢查目前是否支援此語系

            #region Language was the same. So do nothing
            // Case-sensitive comparison under the en-US culture. When the key matches LocaleName,
            // for example on a second call with the same culture, nothing is reloaded and the
            // plots are left alone.
            if(string.Compare(localeStr, LocaleName, false, usCulture) == 0) return;
            #endregion Language was the same. So do nothing

            // set the value for the dependency property to fire a round of change notifications
            LocaleName = localeStr;

            // Replaces merged dictionary 0, so the XAML must declare at least one merged
            // dictionary or the indexer throws; LocaleName has already been updated before this
            // call.
            LoadLanguageFile(localeName);

            UcFanPreviewPanel.InvalidatePlot(true); // Plot 需通知更新再顯示
            UcFanAdvancedPanel.InvalidatePlot(true); // Plot 需通知更新再顯示
        }

        public void Message_handler(
            int     message, 
            IntPtr  wParam, 
            IntPtr  lParam
        ) {
            // Only power-broadcast messages are examined; any other message returns at once.
            const int VAL_WM_POWERBROADCAST         = 0x0218; // WM_POWERBROADCAST

            if(VAL_WM_POWERBROADCAST != message) return;
            int powerEvnet = wParam.ToInt32();

            string infoMessage = string.Format("power event = {0}", powerEvnet);

            const int   VAL_PBT_APMRESUMEAUTOMATIC  = 0x00000012;   // PBT_APMRESUMEAUTOMATIC
            const int   VAL_RESUME_DELAY_MS         = 1000;
            // On automatic resume the fan settings are reapplied after a one-second delay, through
            // the same timer path that SystemEvents_PowerModeChanged uses; other power events are
            // ignored.
            if(VAL_PBT_APMRESUMEAUTOMATIC == powerEvnet) {
                StartPowerResumeTimer(TimeSpan.FromMilliseconds(VAL_RESUME_DELAY_MS));
            }
        }

        //Actived
        public System.Windows.Controls.Page Get_Setting_Page()
        {
            // For BLANK page
            return null;
        }
        #region IDisposable
        // This code added to correctly implement the disposable pattern.
        public void Dispose(
        ) {
            // Do not change this code.  Put cleanup code in Dispose(bool bDisposing).
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stops the polling timer and disposes the module objects only on the first call with
        /// bDisposing true. IsDisposed is set afterwards in every case, so later calls do nothing.
        /// </summary>
        protected virtual void Dispose(
          bool bDisposing
        ) {
            if(!IsDisposed) {
                if(bDisposing)
                {
                    // Dispose managed resources.
                    StopHardwareMonitorTimer();
                    FreeObjects();
                }

                // There are no unmanaged resources to release, but
                // if we add them, they need to be released here.
            }

            IsDisposed = true;
        }
        #endregion IDisposable
        #endregion Public Methods

        #region Protected
        /// <summary>
        /// One-shot notification: the first call creates lstEventArgs, lets
        /// UserControlConverter.GenerateFan fill it and raises UI_Event. Later calls see the
        /// non-null list and return.
        /// </summary>
        protected void NotifyOnUIEvent(
        ) {
            List<GBT_Comm_Fun.Device_Capability_Desp> newDeviceCapabilityDesp = null;

            if(null != lstEventArgs) return;

            lstEventArgs = new List<GBT_Comm_Fun.Device_Capability_Desp>();
            // newDeviceCapabilityDesp starts as the same list object held by lstEventArgs, so
            // entries GenerateFan adds through it also appear in the property.
            newDeviceCapabilityDesp = lstEventArgs;

            UserControlConverter.GenerateFan(ref newDeviceCapabilityDesp);
            OnUIEvent(newDeviceCapabilityDesp);
        }

        protected void OnUIEvent(
            List<GBT_Comm_Fun.Device_Capability_Desp> newDeviceCapabilityDesp
        ) {
            // Nothing is sent for a null or empty list, or when no handler is attached.
            if(null == newDeviceCapabilityDesp || newDeviceCapabilityDesp.Count == 0) return;

            if(null == UI_Event) return;

            LogInfo("Send IGBT_Usercontrol_Interface.UI_Event to MainWindow");
            UI_Event(newDeviceCapabilityDesp);
        }
        #endregion Protected

        #region Private
        /// <summary>
        /// Each call creates a fresh timer that is not stored. The lambda captures the service
        /// status, and DelayInitObjs_Tick stops the timer, so it fires once.
        /// </summary>
        private void StartDelayInitObjsDispatcherTimer(ServiceControllerStatus eztServiceStatus) {

            DispatcherTimer newTimer = new DispatcherTimer();
            newTimer.Interval = TimeSpan.FromMilliseconds(VAL_DELAY_INIT_OBJECT_INTERVAL);
            newTimer.Tick += (sender, e) => { DelayInitObjs_Tick(sender, e, eztServiceStatus); };
            newTimer.Start();
        }

        /// <summary>
        /// Fires DelayStartService_Tick once after 200 ms. That tick relies on
        /// m_easyTuneEngineManager, which InitEasyTuneEngineServiceMonitor creates whenever the
        /// service was not running.
        /// </summary>
        private void DelayStartEasyTuneService() {

            DispatcherTimer newTimer = new DispatcherTimer();
            newTimer.Interval = TimeSpan.FromMilliseconds(VAL_DELAY_START_SERVICE_INTERVAL);
            newTimer.Tick += DelayStartService_Tick;
            newTimer.Start();
        }

        /// <summary>
        /// One-shot 500 ms timer for DelayConstruction_Tick. A DispatcherTimer ticks on the
        /// dispatcher of the thread that created it, which is the UI thread here because the
        /// constructor makes this call.
        /// </summary>
        private void DelayConstruction(
        ) {
            DispatcherTimer newTimer = new DispatcherTimer();
            newTimer.Interval   = TimeSpan.FromMilliseconds(VAL_DELAY_CONSTRUCT_INTERVAL);
            newTimer.Tick      += DelayConstruction_Tick;
            newTimer.Start();
        }

        private void ChangeTemperatureUnit(Norrano.Globalization.Temperature.TemperatureUnits newTemperatureUnit) {
            Norrano.Globalization.Temperature.TemperatureUnits  targetTemperatureUnit       = Norrano.Globalization.Temperature.TemperatureUnits.Celsius;

            targetTemperatureUnit = newTemperatureUnit;
            // Unknown falls back to Celsius. Each panel is assigned only when its unit differs, so
            // repeated calls with the same unit change nothing.
            if(Norrano.Globalization.Temperature.TemperatureUnits.Unknown == targetTemperatureUnit) targetTemperatureUnit = Norrano.Globalization.Temperature.TemperatureUnits.Celsius;

            if(UcFanAdvancedPanel.TemperatureUnit != targetTemperatureUnit){
                UcFanAdvancedPanel.TemperatureUnit = targetTemperatureUnit;
            }
            if(UcFanPreviewPanel.TemperatureUnit != targetTemperatureUnit) {
                UcFanPreviewPanel.TemperatureUnit = targetTemperatureUnit;
            }
        }

        #region Objects
        /// <summary>
        /// Runs on a worker thread (InitObjectsTriggerByRunningEvent via Task.Run), so it only
        /// talks to hardware and files and posts every panel update in one BeginInvoke at the end.
        /// It returns false when no fan module is supported or a stored profile is empty;
        /// pbRunGCCGpuSensord tells the caller whether to launch the GPU sensor helper.
        /// </summary>
        private bool InitObjects(out bool pbRunGCCGpuSensord) {
            bool                                                        bSuccess        = true;
            List<ICFileInfoIndex>                                       fileInfoTbl     = null;
            List<CoordinateSystemDepositary.SmartFanDataPointConfig>    cusCfgs         = null;
            List<CoordinateSystemDepositary.SmartFanDataPointConfig>    selCfgs         = null;
            List<string>                                                titleTbl        = null;
            List<string>                                                titleRefTbl     = null;
            ulong                                                       mbGrpNum        = 0;
            MotherboardInfo                                             mbInfo          = null;
            FanOperateModes                                             supMode         = FanOperateModes.Unknown;
            FanOperateModes                                             curMode         = FanOperateModes.Unknown;
            List<FanPositions>                                          posTbl          = new List<FanPositions>();
            FanControlGenerations                                       fcPeriod        = FanControlGenerations.Unknown;
            List<SmartFanDataPointSet>                                  sioCfgs         = null;
            string                                                      debugMessage    = null;

            pbRunGCCGpuSensord = false;

            debugMessage = string.Format("{0:HH:mm:ss} FanGroupPanel.InitObjects is enter", DateTime.Now);
            LogInfo(debugMessage);

            // InitFanObjects creates the module for this board's generation. On false the whole
            // block below is skipped, and false is returned with no UI update posted.
            bSuccess = InitFanObjects();
            debugMessage = string.Format("The status of InitFanObjects is {0}", bSuccess);
            LogInfo(debugMessage);

            // The position store is created even when the fan module failed, so later position
            // reads and writes have a store to use.
            InitFanPositionInFile();

            if(bSuccess) {
                titleTbl = new List<string>();
                // One title per hardware fan channel; titleTbl.Count is the fan count the hardware
                // expects, and it is compared with the stored profile below.
                RetrieveFanTitle(ref titleTbl);

                InitProfileIndexTable();

                fileInfoTbl = new List<ICFileInfoIndex>();
                RetrieveProfileIndexTable(ref fileInfoTbl);

                // When profiles exist but the stored identity for the fan function no longer
                // matches, every profile is removed and the identity is rewritten. That sends the
                // code down the empty-table branch, which rebuilds profiles from the hardware.
                if(fileInfoTbl.Count > 0) {
                    CommonIdentifier newIdentifier = new CommonIdentifier(FunctionTypes.Fan);
                    if(newIdentifier.IsChange()) {
                        RemoveProfileIndexTable(fileInfoTbl);
                        fileInfoTbl.Clear();
                        newIdentifier.UpdateFileContent();
                    }
                }

                // The group number comes from the module's hardware info and is 0 when no module
                // is available; the generation is derived from it.
                RetrieveGroupNumber(out mbGrpNum);
                RetrieveFanGeneration(mbGrpNum, out fcPeriod);

                // First run, or after the reset above: a default profile is built from the live
                // channel settings and saved as the selected entry, then the index is re-read so
                // fileInfoTbl holds it. If GenerateProfile fails, the table stays empty and
                // RefreshProfile4FanAdvancedPanel later disables the control.
                if(fileInfoTbl.Count == 0) {
                    cusCfgs = new List<CoordinateSystemDepositary.SmartFanDataPointConfig>();
                    bSuccess = GenerateProfile(fcPeriod, ref cusCfgs);
                    RetrieveProfileIndexTable(ref fileInfoTbl);

                    curMode = FanOperateModes.Unknown;
                    // UpdateSetupModeInFile writes nothing for Unknown, so this call only creates
                    // the mode store, which throws NotSupportedException if the store is
                    // unsupported.
                    UpdateSetupModeInFile(curMode);

                    // A fresh position list is derived from the generated configs: fan 0 is
                    // Processor and the rest are Unknown.
                    GenerateFanPositionInFile(cusCfgs, ref posTbl);
                    UpdateFanPositionInFile(posTbl);
                }
                else {
                    RetrieveSetupModeInFile(out curMode);
                    debugMessage = string.Format("Fan Mode: {0}", curMode);
                    LogInfo(debugMessage);

                    cusCfgs = new List<CoordinateSystemDepositary.SmartFanDataPointConfig>();
                    RetrieveProfile(fileInfoTbl, ref cusCfgs);

                    // An empty stored profile ends initialization with false before any UI update
                    // is posted, and the caller then leaves the control disabled.
                    if(cusCfgs.Count == 0) {
                        debugMessage = "Fan config is empty in profile.";
                        LogInfo(debugMessage);
                        bSuccess = false;
                        return bSuccess;
                    }

                    // Example: the profile holds 4 fans but the board reports 6 titles. The live
                    // settings are read, and only if exactly 6 channels come back are the missing
                    // 2 entries generated and appended; otherwise the 4 stored entries are used as
                    // they are.
                    if(cusCfgs.Count < titleTbl.Count) {
                        debugMessage = string.Format("The amount of detected fans does not meet the hardware spec.(expected find = {0}, find = {1})", titleTbl.Count, cusCfgs.Count);
                        LogInfo(debugMessage);

                        sioCfgs = new List<SmartFanDataPointSet>();
                        RetrieveFanSettingsFromSIO(ref sioCfgs);

                        if(titleTbl.Count == sioCfgs.Count) {
                            debugMessage = string.Format("Re-write fan configs in the selected file.(sio find = {0})", sioCfgs.Count);
                            LogInfo(debugMessage);

                            selCfgs = new List<CoordinateSystemDepositary.SmartFanDataPointConfig>();
                            // selCfgs is a second read of the selected profile, kept as the
                            // original part while MakeupProfile rebuilds cusCfgs.
                            RetrieveProfile(fileInfoTbl, ref selCfgs);

                            // MakeupProfile clears cusCfgs before filling it, so on failure the
                            // selected profile is read into it again. On success, the other
                            // profiles are padded to the same count.
                            if(MakeupProfile(fcPeriod, sioCfgs, fileInfoTbl, selCfgs, ref cusCfgs)) {
                                if(fileInfoTbl.Count > 1) {
                                    debugMessage = "Re-write fan configs in the unselected file.";
                                    LogInfo(debugMessage);
                                    MakeupUnselectProfile(fcPeriod, sioCfgs, fileInfoTbl);
                                }
                            }
                            else {
                                RetrieveProfile(fileInfoTbl, ref cusCfgs);
                            }
                        }
                        else {
                            debugMessage = string.Format("The actual fan amount is less than hardware spec.(expected find = {0}, sio find = {1})", titleTbl.Count, sioCfgs.Count);
                            LogInfo(debugMessage);
                        }
                    }

                    // Applies only when the chip reports external temperature input and a fan on
                    // the second Super I/O channel follows the graphics temperature. Without the
                    // GPU helper or a video controller, that fan is switched to the last (system)
                    // temperature input in memory only; otherwise the caller is told to launch the
                    // helper.
                    if(ControlFanChipAssistant.CreateInstance(mbGrpNum).ExternapTemperatureInStatus && CheckAnyExternalTemperatureInProfileConfig(mbGrpNum, cusCfgs)) {
                        if(false == CheckGpuCardExist()) {
                            ChangeExternalTemperature2SystemInProfileConfig(mbGrpNum, ref cusCfgs);
                        }
                        else {
                            pbRunGCCGpuSensord = true;
                        }
                    }

                    // Pushes the stored mode and the selected profile to the hardware. A stored
                    // mode of Unknown makes SetupFanSettings return false at once, which counts as
                    // success here.
                    bSuccess = SetupFanSettings(curMode, fileInfoTbl);
                    if(false == bSuccess) {
                        if(FanOperateModes.Unknown == curMode) {
                            debugMessage = "Skip SetupFanSettings function, because fist time use GCC.";
                            bSuccess = true;
                        }
                        else {
                            debugMessage = "SetupFanSettings is failed.";
                        }
                        LogInfo(debugMessage);
                    }

                    // Positions are regenerated and saved when none are stored or their count
                    // differs from the config count, for example 4 stored positions against 6
                    // configs.
                    RetrieveFanPositionInFile(ref posTbl);
                    if(posTbl.Count == 0 || posTbl.Count != cusCfgs.Count) {
                        GenerateFanPositionInFile(cusCfgs, ref posTbl);
                        UpdateFanPositionInFile(posTbl);
                    }
                }

                RetrieveMotherboardInfo(out mbInfo);

                // All panel updates run later on the UI thread. The lambda reads the locals
                // captured from this method, which do not change after it returns.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => {
                    RefreshHealthNumber4FanAdvancedPanel(mbGrpNum);
                    RefreshFanControlVersion4FanAdvancedPanel(fcPeriod);

                    titleRefTbl = new List<string>();
                    // Titles are trimmed to the config count; an empty result disables the control
                    // in RefreshTitleComboBox4FanAdvancedPanel.
                    RetrieveFanTitle(cusCfgs.Count, titleTbl, ref titleRefTbl);
                    RefreshTitleComboBox4FanAdvancedPanel(titleRefTbl);

                    RefreshProfile4FanAdvancedPanel(fileInfoTbl);
                    Refresh4FanAdvancedPanel(cusCfgs);
                    RefreshPositionProfile4FanAdvancedPanel(posTbl);
                    RefreshTemperatureTitle4FanAdvancedPanel(mbGrpNum);

                    // The four modes offered in the menu bar; InitFanMenuBar shows Normal when the
                    // stored mode is Unknown.
                    supMode = FanOperateModes.Normal | FanOperateModes.Fixed | FanOperateModes.QuietBySdsControl | FanOperateModes.ManualByEzSpeedControl;
                    InitFanMenuBar(supMode, curMode);

                    // On first run no mode has been applied yet, so the button bar is set up for
                    // Normal mode.
                    if(FanOperateModes.Unknown == curMode) {
                        EnableButton(FanOperateModes.Normal);
                        bSuccess = true;
                    }

                    if(null != mbInfo) RefreshInfo4FanMenuBar(mbInfo);
                }));
            }

            return bSuccess;
        }

        /// <summary>
        /// Fills lstEventArgs through UserControlConverter.GenerateFan without raising UI_Event,
        /// and returns true because VAL_FAKE_ENABLED is a constant true.
        /// </summary>
        private bool InitFakeObjects() {
            const bool  VAL_FAKE_ENABLED    = true;

            bool        result              = VAL_FAKE_ENABLED;
            List<GBT_Comm_Fun.Device_Capability_Desp> newDeviceCapabilityDesp = null;

            if(result) {
                newDeviceCapabilityDesp = lstEventArgs;
                UserControlConverter.GenerateFan(ref newDeviceCapabilityDesp);
            }

            return result;
        }

        /// <summary>
        /// Disposes and nulls the two fan modules, the system info manager and the hardware monitor
        /// module; the profile stores, the GPU monitor and the engine service manager are left as
        /// they are. Nulling lets the lazy creators rebuild objects later. Meanwhile
        /// RetrieveModuleInterface returns null, so the fan helpers do nothing.
        /// </summary>
        private void FreeObjects() {
            if(null != m_fanAdvancedTweaker) {
                m_fanAdvancedTweaker.Dispose();
                m_fanAdvancedTweaker = null;
            }

            if(null != m_2ndfanAdvancedTweaker) {
                m_2ndfanAdvancedTweaker.Dispose();
                m_2ndfanAdvancedTweaker = null;
            }

            if(null != m_systemInfoManager) {
                m_systemInfoManager.Dispose();
                m_systemInfoManager = null;
            }

            if(null != m_hardwareMonitorControlManager) {
                m_hardwareMonitorControlManager.Dispose();
                m_hardwareMonitorControlManager = null;
            }
        }

        private void LoadLanguageFile(string languagefileName) {
            // Replaces merged dictionary 0 in place; the Uri may be relative or absolute.
            this.Resources.MergedDictionaries[0] = new ResourceDictionary() { Source = new Uri(languagefileName, UriKind.RelativeOrAbsolute) };
        }

        /// <summary>
        /// Builds the first profile from the live channel settings: it generates one config per
        /// fan, creates index key 0 with the default description marked as selected, and saves
        /// both. Returns false for a null list, no live channel data, or no generated configs.
        /// </summary>
        private bool GenerateProfile(
            FanControlGenerations fanControlPeriod,
            ref List<CoordinateSystemDepositary.SmartFanDataPointConfig> pCurrentConfigs
        ) {
            bool                        result              = false;
            List<SmartFanDataPointSet>  fanSioConfigs       = null;
            ICFileInfoIndex             newFileInfoIndex    = null;
            string                      defaultDescription  = null;

            if(null == pCurrentConfigs) return result;
            if(pCurrentConfigs.Count > 0) pCurrentConfigs.Clear();

            fanSioConfigs = new List<SmartFanDataPointSet>();
            RetrieveFanSettingsFromSIO(ref fanSioConfigs);
            if(fanSioConfigs.Count == 0) return result;

            GenerateProfileByDataPointSet(fanControlPeriod, fanSioConfigs, ref pCurrentConfigs);
            if(pCurrentConfigs.Count == 0) return result;

            newFileInfoIndex                = new ICFileInfoIndex();
            newFileInfoIndex.KeyIndex       = 0;
            newFileInfoIndex.APPIndex       = ICAPPTypes.EasyTune;
            CulturesHelper.GetProfileDefaultDescription(newFileInfoIndex.KeyIndex, out defaultDescription);
            newFileInfoIndex.Description    = defaultDescription;
            newFileInfoIndex.IsSelected     = true;

            result = AddNewProfileIndexTable(newFileInfoIndex, pCurrentConfigs);
            return result;
        }

        /// <summary>
        /// Builds one config per live channel, titled from the module and in Manual mode. Each
        /// holds a Manual copy, a Smart copy (added only when the generation compares at or above
        /// V5_2) and the fixed-mode curve. The loop stops at the first channel without data points:
        /// with 3 channels whose second is empty, only the first config is produced.
        /// </summary>
        private void GenerateProfileByDataPointSet(
            FanControlGenerations fanControlPeriod,
            List<SmartFanDataPointSet> fanControlSIoConfigs,
            ref List<CoordinateSystemDepositary.SmartFanDataPointConfig> pCurrentConfigs
        ) {
            SmartFanDataPointSet            fixedModeConfig     = null;
            List<SmartFanDataPointSet>      sourceConfigs       = null;
            int                             fanAmount           = 0;
            string                          fanTitle            = string.Empty;
            int                             temperatureInIndex  = 0;

            if(null == pCurrentConfigs) return;
            if(pCurrentConfigs.Count > 0) pCurrentConfigs.Clear();

            if(null == fanControlSIoConfigs || fanControlSIoConfigs.Count == 0) return;

            sourceConfigs   = fanControlSIoConfigs;
            fanAmount       = sourceConfigs.Count;

            // One fixed-mode curve is fetched for all fans, and that same instance goes into every
            // config's ModeSettings; it is null when no profile modulator matches the generation.
            GenerateProfile4FixedMode(out fixedModeConfig);

            for(int fanIndex = 0; fanIndex < fanAmount; fanIndex++) { // Loop for fan amount
                CoordinateSystemDepositary.SmartFanDataPointConfig  newConfig       = null;
                SmartFanDataPointSet                                manualConfig    = null;
                SmartFanDataPointSet                                smartConfig     = null;

                GenerateProfile(sourceConfigs[fanIndex], FanConfigMode.Manual, out manualConfig);
                if(null == manualConfig) break;

                GenerateProfile(sourceConfigs[fanIndex], FanConfigMode.Smart, out smartConfig);
                if(null == smartConfig) break;

                // Reads the channel's title and its current temperature input, so the new config
                // keeps what the hardware uses now.
                RetrieveFanTitle(fanIndex, out fanTitle, out temperatureInIndex);

                newConfig = new CoordinateSystemDepositary.SmartFanDataPointConfig() {
                    Title                       = fanTitle,
                    ControlMode                 = default(FanSpeedControlModes),
                    TemperatureInputSelection   = temperatureInIndex,
                    Mode                        = FanConfigMode.Manual
                };

                newConfig.ModeSettings.Add(manualConfig);
                if(fanControlPeriod >= FanControlGenerations.V5_2) {
                    newConfig.ModeSettings.Add(smartConfig);
                }
                newConfig.ModeSettings.Add(fixedModeConfig);

                pCurrentConfigs.Add(newConfig);
            }
        }

        /// <summary>
        /// Copies a channel curve under the requested mode. destinationValue stays null when the
        /// source is null or has no data points, which makes the caller's loop stop.
        /// </summary>
        private void GenerateProfile(
            SmartFanDataPointSet sourceValue,
            FanConfigMode targetConfigMode,
            out SmartFanDataPointSet destinationValue
        ) {
            destinationValue = null;

            if(null == sourceValue || sourceValue.DataPoints.Count == 0) return;

            destinationValue = (SmartFanDataPointSet)sourceValue.Clone();
            if(destinationValue.Mode != targetConfigMode) {
                destinationValue.Mode = targetConfigMode;
            }
        }

        /// <summary>
        /// Regenerates full configs from the live channels and merges them into the selected
        /// profile. Returns false, with destinationValue left empty, when there is nothing to
        /// merge, nothing was generated or no profile is selected.
        /// </summary>
        private bool MakeupProfile(
            FanControlGenerations fanControlPeriod,
            List<SmartFanDataPointSet> fanControlSIoConfigs,
            List<ICFileInfoIndex> sourceFileIndexTable,
            List<CoordinateSystemDepositary.SmartFanDataPointConfig> sourceValue,
            ref List<CoordinateSystemDepositary.SmartFanDataPointConfig> destinationValue
        ) {
            bool                                                        result              = false;
            List<SmartFanDataPointSet>                                  sourceConfigs       = null;
            List<CoordinateSystemDepositary.SmartFanDataPointConfig>    generatedConfigs    = null;
            int                                                         selGroupIndex       = 0;

            if(null == destinationValue) return result;
            if(destinationValue.Count > 0) destinationValue.Clear();

            if(null == sourceValue || sourceValue.Count == 0) return result;
            if(null == fanControlSIoConfigs || fanControlSIoConfigs.Count == 0) return result;

            sourceConfigs       = fanControlSIoConfigs;
            generatedConfigs    = new List<CoordinateSystemDepositary.SmartFanDataPointConfig>();
            GenerateProfileByDataPointSet(fanControlPeriod, sourceConfigs, ref generatedConfigs);
            if(generatedConfigs.Count == 0) return result;

            selGroupIndex = ICFileInfoIndex.IndexOfSelection(sourceFileIndexTable);
            if(-1 == selGroupIndex) return result;

            result = MakeupProfile(sourceFileIndexTable[selGroupIndex], generatedConfigs, sourceValue, ref destinationValue);
            return result;
        }

        /// <summary>
        /// Keeps clones of every original entry and appends clones of generated entries for the
        /// indices the original lacks, then saves the result under sourceFileIndex. Example: 4
        /// originals and 6 generated give originals 0 to 3 plus generated 4 and 5; when the
        /// original is longer, nothing is appended.
        /// </summary>
        private bool MakeupProfile(
            ICFileInfoIndex sourceFileIndex,
            List<CoordinateSystemDepositary.SmartFanDataPointConfig> sourceGenerateValue,
            List<CoordinateSystemDepositary.SmartFanDataPointConfig> sourceOriginalValue,
            ref List<CoordinateSystemDepositary.SmartFanDataPointConfig> destinationValue
        ) {
            bool        result      = false;

            if(null == destinationValue) return result;
            if(destinationValue.Count > 0) destinationValue.Clear();

            if(null == sourceGenerateValue || sourceGenerateValue.Count == 0) return result;
            if(null == sourceOriginalValue || sourceOriginalValue.Count == 0) return result;
            if(null == sourceFileIndex) return result;

            // 保留原本設定
            for(int fanIndex = 0; fanIndex < sourceOriginalValue.Count; fanIndex++) {
                destinationValue.Add((CoordinateSystemDepositary.SmartFanDataPointConfig)sourceOriginalValue[fanIndex].Clone());
            }

            // 補上不足的風扇設定
            for(int fanIndex = sourceOriginalValue.Count; fanIndex < sourceGenerateValue.Count; fanIndex++) {
                destinationValue.Add((CoordinateSystemDepositary.SmartFanDataPointConfig)sourceGenerateValue[fanIndex].Clone());
            }

            result = UpdateProfileIndexTable(sourceFileIndex, destinationValue);
            return result;
        }

        /// <summary>
        /// Pads each unselected profile whose fan count differs from the live count, using the same
        /// merge as for the selected one. Returns true for a single profile or when at least one
        /// padded profile was saved, and false otherwise.
        /// </summary>
        private bool MakeupUnselectProfile(
            FanControlGenerations fanControlPeriod,
            List<SmartFanDataPointSet> fanControlSIoConfigs,
            List<ICFileInfoIndex> sourceFileIndexTable
        ) {
            bool                                                        result              = false;
            List<SmartFanDataPointSet>                                  sourceConfigs       = null;
            List<CoordinateSystemDepositary.SmartFanDataPointConfig>    generatedConfigs    = null;
            List<CoordinateSystemDepositary.SmartFanDataPointConfig>    originalConfigs     = null;
            List<CoordinateSystemDepositary.SmartFanDataPointConfig>    newConfigs          = null;
            int                                                         selGroupIndex       = 0;

            if(null == fanControlSIoConfigs || fanControlSIoConfigs.Count == 0) return result;
            if(null == sourceFileIndexTable || sourceFileIndexTable.Count == 0) return result;

            if(sourceFileIndexTable.Count == 1) {
                result = true;
                return result;
            }

            sourceConfigs       = fanControlSIoConfigs;
            generatedConfigs    = new List<CoordinateSystemDepositary.SmartFanDataPointConfig>();
            GenerateProfileByDataPointSet(fanControlPeriod, sourceConfigs, ref generatedConfigs);
            if(generatedConfigs.Count == 0) return result;

            selGroupIndex = ICFileInfoIndex.IndexOfSelection(sourceFileIndexTable);
            if(-1 == selGroupIndex) return result;

            originalConfigs     = new List<CoordinateSystemDepositary.SmartFanDataPointConfig>();
            newConfigs          = new List<CoordinateSystemDepositary.SmartFanDataPointConfig>();

            for(int fileIndex = 0; fileIndex < sourceFileIndexTable.Count; fileIndex++) {
                if(fileIndex == selGroupIndex) continue;

                // RetrieveProfileConfig clears originalConfigs before reading, so the list can be
                // reused for each profile; profiles that already match the live count are left
                // untouched.
                RetrieveProfileConfig(sourceFileIndexTable[fileIndex], ref originalConfigs);
                if(originalConfigs.Count != generatedConfigs.Count) {
                    if(MakeupProfile(sourceFileIndexTable[fileIndex], generatedConfigs, originalConfigs, ref newConfigs)) {
                        if(false == result) result = true;
                    }
                }
            }

            return result;
        }
        #endregion Objects

        #region Buttons
        /// <summary>
        /// Hidden, not Collapsed, so the button row keeps its layout space while invisible.
        /// </summary>
        private void ShowButton(bool bShowButton) {
            Visibility      newVisibility       = Visibility.Hidden;

            newVisibility = bShowButton ? Visibility.Visible : Visibility.Hidden;
            BottonLayoutStackPanel.Visibility = newVisibility;
        }

        /// <summary>
        /// Preset modes disable Reset, Default and Apply. Any other mode disables Reset, enables
        /// Apply, and enables Default only when the selected fan's stored curve differs from the
        /// default. Unknown changes nothing.
        /// </summary>
        private void EnableButton(FanOperateModes newSetupMode) {
            if(FanOperateModes.Unknown == newSetupMode) return;

            switch(newSetupMode) {
                case FanOperateModes.Fixed:
                case FanOperateModes.QuietBySdsControl:
                case FanOperateModes.ManualByEzSpeedControl:
                    ResetButton.IsEnabled       = false;
                    DefaultButton.IsEnabled     = false;
                    ApplyButton.IsEnabled       = false;
                    break;
                default:
                    ResetButton.IsEnabled       = false;
                    DefaultButton.IsEnabled     = !CheckDefaultProfile4FanAdvancedPanel(FanConfigChangedTypes.Original);
                    ApplyButton.IsEnabled       = true;
                    break;
            }
        }

        /// <summary>
        /// Recomputes the three buttons after an advanced panel change, and preset modes disable
        /// all three. Reset is off right after Reset, stays off when the change includes a profile
        /// import, and is otherwise on for any change other than Original. Default is off right
        /// after Default, otherwise on when the edited curve differs from the default. Apply is off
        /// right after Apply, otherwise on when the menu mode differs from the applied one or the
        /// change is not Original. Example: a curve edit with no button press turns Reset and Apply
        /// on.
        /// </summary>
        private void EnableButton(FanOperateModes newSetupMode, FanConfigChangedTypes newFanConfigChangedType, CommandButtonTypes newCommandButtonType) {
            bool    bResetEnabled       = false;
            bool    bApplyEnabled       = false;

            if(FanOperateModes.Unknown == newSetupMode) return;

            switch(newSetupMode) {
                case FanOperateModes.Fixed:
                case FanOperateModes.QuietBySdsControl:
                case FanOperateModes.ManualByEzSpeedControl:
                    ResetButton.IsEnabled       = false;
                    DefaultButton.IsEnabled     = false;
                    ApplyButton.IsEnabled       = false;
                    return;
                default:
                    break;
            }

            if(CommandButtonTypes.Reset == newCommandButtonType) {
                bResetEnabled = false;
            }
            else if(false == newFanConfigChangedType.HasFlag(FanConfigChangedTypes.ProfileImportChanged)) {
                bResetEnabled = (FanConfigChangedTypes.Original != newFanConfigChangedType);
            }
            ResetButton.IsEnabled = bResetEnabled;

            if(default(CommandButtonTypes) != newCommandButtonType && CommandButtonTypes.Default == newCommandButtonType) {
                DefaultButton.IsEnabled = false;
            }
            else {
                DefaultButton.IsEnabled = !CheckDefaultProfile4FanAdvancedPanel(newFanConfigChangedType);
            }

            if(CommandButtonTypes.Apply != newCommandButtonType) {
                if(CheckChange4FanMenuBar()) {
                    bApplyEnabled = true;
                }
                else {
                    bApplyEnabled = (FanConfigChangedTypes.Original != newFanConfigChangedType);
                }
            }
            ApplyButton.IsEnabled = bApplyEnabled;
        }

        /// <summary>
        /// While a fan is being located, the menu bar and button row are disabled; Normal
        /// re-enables them, and other values leave both as they are.
        /// </summary>
        private void EnableControl4FindLocationButton(FanUserOperationModes newFanUserOperationMode) {
            bool    bEnable     = false;
            bool    bHandled    = true;

            switch(newFanUserOperationMode) {
                case FanUserOperationModes.Normal:
                    bEnable = true;
                    break;
                case FanUserOperationModes.FindLocationInCase:
                    bEnable = false;
                    break;
                default:
                    bHandled = false;
                    break;
            }

            if(false == bHandled) return;

            UcFanMenuBar.IsEnabled              = bEnable;
            BottonLayoutStackPanel.IsEnabled    = bEnable;
        }
        #endregion Buttons
        #endregion Private

        #region Event handler

        /// <summary>
        /// Stops its one-shot timer, then reads IsEnabled and IsVisible on the UI thread, because
        /// the worker started by Task.Run must not touch dependency properties. Only a Running
        /// status leads to initialization; any other status is logged and ignored.
        /// </summary>
        private async void DelayInitObjs_Tick(
            object  sender,
            EventArgs e,
            ServiceControllerStatus eztServiceStatus
        ) {
            DispatcherTimer eventConnector = null;

            bool                bThisEnabled                = this.IsEnabled;
            bool                bThisVisible                = this.IsVisible;

            string              debugMessage                = null;
            eventConnector = sender as DispatcherTimer;

            if(null == eventConnector) return;

            eventConnector.Stop();

            if(ServiceControllerStatus.Running == eztServiceStatus) {
                debugMessage = string.Format("EasyTuneEngineService is ServiceControllerStatus.{0}.", eztServiceStatus.ToString());

                LogInfo(debugMessage);

                await Task.Run(() =>
                {
                    InitObjectsTriggerByRunningEvent(bThisEnabled, bThisVisible);
                });
            }
            else {
                debugMessage = string.Format("ServiceControllerStatus.{0} is not implemented in the DelayInitObjs_Tick function", eztServiceStatus.ToString());
                LogInfo(debugMessage);
            }
        }

        /// <summary>
        /// Fires once and asks the manager to start the service. Initialization then follows from
        /// the manager's Running event rather than from this tick.
        /// </summary>
        private void DelayStartService_Tick(object sender, EventArgs e) {
            const bool  VAL_DEFAULT_STOP = false;
            const bool  VAL_DEFAULT_START = true;

            bool        newStartServiceState        = VAL_DEFAULT_STOP;
            DispatcherTimer eventConnector = null;

            eventConnector = sender as DispatcherTimer;

            if(null == eventConnector) return;

            eventConnector.Stop();

            newStartServiceState = VAL_DEFAULT_START;
            StartEasyTuneService(newStartServiceState);
        }

        /// <summary>
        /// Second construction stage, on the UI thread: checks the service, hooks the Loaded,
        /// Unloaded and IsVisibleChanged events, and applies the current temperature unit. A
        /// running service schedules object initialization; otherwise a start of the service is
        /// scheduled.
        /// </summary>
        private void DelayConstruction_Tick(object sender, EventArgs e) {
            DispatcherTimer eventConnector      = null;

            ServiceControllerStatus eztServiceStatus    = ServiceControllerStatus.Stopped;

            Stopwatch   newTimer                        = null;

            bool        bInitEngineMonitorSuccess       = false;

            string      debugMessage                    = string.Empty;

            eventConnector = sender as DispatcherTimer;
            if(null == eventConnector) return;

            eventConnector.Stop();

            // Initial EasyTune engine service monitor
            newTimer = Stopwatch.StartNew();

            // False only when the service is not installed. The method then returns before hooking
            // the visibility events, so the control stays disabled and visibility changes are not
            // handled.
            bInitEngineMonitorSuccess = InitEasyTuneEngineServiceMonitor(out eztServiceStatus);
            if(false == bInitEngineMonitorSuccess) {
                debugMessage = "Initial EasyTune engine service is failed.";
                LogInfo(debugMessage);
                return;
            }

            this.Loaded += new RoutedEventHandler(FanGroupPanel_Loaded);
            this.Unloaded += new RoutedEventHandler(FanGroupPanel_Unloaded);
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(FanGroupPanel_IsVisibleChanged);

            newTimer.Stop();

            debugMessage = string.Format("UserControl DelayConstruction is spent {0}ms.", newTimer.ElapsedMilliseconds);
            LogInfo(debugMessage);

            if(ServiceControllerStatus.Running == eztServiceStatus) {
                debugMessage = "Create a timer for init objects.";
                LogInfo(debugMessage);
                StartDelayInitObjsDispatcherTimer(eztServiceStatus);
            }
            else {
                debugMessage = "Create a timer for starting EZTune service.";
                LogInfo(debugMessage);
                DelayStartEasyTuneService();
            }

            // ------------------------------------------------------------
            ChangeTemperatureUnit(CommonRegionInfo.CurrentTemperatureUnit);
        }

        private void FanGroupPanel_Loaded(object sender, RoutedEventArgs e) {

        }

        private void FanGroupPanel_Unloaded(object sender, RoutedEventArgs e) {

        }

        /// <summary>
        /// Showing the control starts polling; hiding it stops polling and discards unapplied
        /// edits.
        /// </summary>
        private void FanGroupPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            bool    eventArgNewValue    = (bool)e.NewValue;

            if(eventArgNewValue) {
                HandleOnVisible();
            }
            else {
                HandleOnInvisible();
            }
        }

        private void Dispatcher_ShutdownStarted(object sender, EventArgs e) {
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e) {
            string      debugMessage        = null;
            PowerModes  powerStatus         = PowerModes.Suspend;
            int         VAL_RESUME_DELAY_MS = 0;

            powerStatus                 = e.Mode;
            debugMessage                = string.Format("SystemEvents, power mode = {0}", powerStatus);

            if(PowerModes.Resume == powerStatus) {
                VAL_RESUME_DELAY_MS = 1000;

                // fan settings recovery after OS resume issue
                // 在 OS resume 時會先觸發內建 SDS，然後再執行 EasyTune engine service 復原使用者設定，但差異太小造成可能會衝突，先延遲後再設定 fan 相關設定
                StartPowerResumeTimer(TimeSpan.FromMilliseconds(VAL_RESUME_DELAY_MS));
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e) {
            // Reset acts only in Normal mode with the advanced panel showing; in preset modes the
            // button row is hidden anyway.
            if(FanOperateModes.Normal != UcFanMenuBar.Level) return;
            if(Visibility.Visible != UcFanAdvancedPanel.Visibility) return;

            Reset4FanAdvancedPanel();
        }

        private void DefaultButton_Click(object sender, RoutedEventArgs e) {
            if(FanOperateModes.Normal != UcFanMenuBar.Level) return;
            if(Visibility.Visible != UcFanAdvancedPanel.Visibility) return;

            Default4FanAdvancedPanel();
        }

        private void ApplyButton_Click(object sender, RoutedEventArgs e) {
            if(FanOperateModes.Normal != UcFanMenuBar.Level) return;
            if(Visibility.Visible != UcFanAdvancedPanel.Visibility) return;

            // OriginalLevel is the mode currently applied. Passing it lets Apply4FanAdvancedPanel
            // write every fan when switching back from a preset mode.
            Apply4FanAdvancedPanel(UcFanMenuBar.OriginalLevel);
        }

        private void SwitchTemperatureButton_Click(object sender, RoutedEventArgs e) {
            const string VAL_CELSIUS    = "C";
            const string VAL_FAHRENHEIT = "F";

            Button                  senderButton            = null;

            senderButton = sender as Button;
            if(null == senderButton) return;

            // The button shows the unit it switches to. Content C means a press selects Celsius
            // and relabels the button F; anything else selects Fahrenheit and relabels it C.
            // Content must be a string or null, since it is cast directly.
            if(string.Compare((string)senderButton.Content, VAL_CELSIUS, StringComparison.InvariantCultureIgnoreCase) == 0) {
                senderButton.Content        = VAL_FAHRENHEIT;

                ChangeTemperatureUnit(Norrano.Globalization.Temperature.TemperatureUnits.Celsius);
            }
            else {
                senderButton.Content        = VAL_CELSIUS;

                ChangeTemperatureUnit(Norrano.Globalization.Temperature.TemperatureUnits.Fahrenheit);
            }
        }

        private void StartPowerResumeTimer(TimeSpan newInterval) {
            // Each call creates its own one-shot timer, so if both the window message and
            // SystemEvents report the same resume, two timers run and the settings are applied
            // twice.
            DispatcherTimer newTimer = new DispatcherTimer();
            newTimer.Tick += PowerModeResumeTimer_Tick;
            newTimer.Interval = newInterval;
            newTimer.Start();
        }

        private void PowerModeResumeTimer_Tick(object sender, EventArgs e) {
            DispatcherTimer eventConnector = null;

            eventConnector = sender as DispatcherTimer;
            if(null == eventConnector) return;

            eventConnector.Stop();

            // Reapplies the stored mode and the selected profile.
            SetupFanSettingsByPowerResume();
        }

        #region HardwareMonitor Timer

        /// <summary>
        /// The first-load flag selects a timer rule, and the rule selects an interval; a zero
        /// interval leaves the timer stopped.
        /// </summary>
        private void StartHardwareMonitorTimer(bool bFirstLoadUserControl) {
            EZTuneHwMonitorTimeRules    hwTimerRule = EZTuneHwMonitorTimeRules.Normal;
            hwTimerRule     = EZTuneHwMonitorTimeManager.ToRule(bFirstLoadUserControl);
            StartHardwareMonitorTimer(hwTimerRule);
        }

        private void StartHardwareMonitorTimer(EZTuneHwMonitorTimeRules timeRule) {
            TimeSpan hwMonitorInterval = TimeSpan.Zero;
            hwMonitorInterval = EZTuneHwMonitorTimeManager.ToInterval(timeRule);
            StartHardwareMonitorTimer(hwMonitorInterval);
        }

        /// <summary>
        /// Reuses one timer: stops it if running, updates the interval and starts it again, which
        /// restarts the countdown even when the interval is unchanged.
        /// </summary>
        private void StartHardwareMonitorTimer(TimeSpan newInterval) {
            if(TimeSpan.Zero == newInterval) return;

            if(null == m_hardwareMonitorTimer) {
                m_hardwareMonitorTimer = new DispatcherTimer();
                m_hardwareMonitorTimer.Tick  += new EventHandler(HardwareMonitorTimer_Tick);
            }
            else {
                if(m_hardwareMonitorTimer.IsEnabled) m_hardwareMonitorTimer.Stop();
            }

            // When interval changed start new timer.
            if(m_hardwareMonitorTimer.Interval != newInterval)
                m_hardwareMonitorTimer.Interval = newInterval;

            m_hardwareMonitorTimer.Start();
        }

        private void StopHardwareMonitorTimer() {
            if(null != m_hardwareMonitorTimer && m_hardwareMonitorTimer.IsEnabled) {
                m_hardwareMonitorTimer.Stop();
            }
        }

        /// <summary>
        /// False when the timer has not been created or is stopped.
        /// </summary>
        private bool CheckHardwareMonitorTimerRunning() {
            bool result = false;

            if(null == m_hardwareMonitorTimer) return result;
            result = m_hardwareMonitorTimer.IsEnabled;

            return result;
        }

        /// <summary>
        /// Stops the timer while working and restarts it at the end, so the next tick is measured
        /// from the end of this one. A RemotingException from the service leaves the timer stopped
        /// and disables the control; polling resumes only through a later start call such as
        /// HandleOnVisible.
        /// </summary>
        private void HardwareMonitorTimer_Tick(object sender, EventArgs e) {
            DispatcherTimer eventConnector = null;

            float       newCpuFanSpeed                  = 0f;
            float       newCpuTemperature               = 0f;

            HardwareMonitoredDataCollection newHardwareMonitoredData    = null;

            bool        newServiceIsNotRunning          = false;

            bool        bDeviceExist                    = false;
            float       currentValue                    = 0f;

            eventConnector = sender as DispatcherTimer;
            if(null == eventConnector) return;

            eventConnector.Stop();

            // From the first tick on, the interval becomes HwMonitorInterval, whatever interval
            // the start rule chose.
            if(eventConnector.Interval != HwMonitorInterval) {
                eventConnector.Interval = HwMonitorInterval;
            }

            try {
                FanOperateModes originalMode    = FanOperateModes.Normal;
                originalMode    = UcFanMenuBar.Level;
                switch (originalMode) {
                    case FanOperateModes.Fixed:
                    case FanOperateModes.QuietBySdsControl:
                    // Preset modes show the preview panel, so only the CPU fan speed, the
                    // temperature reading, the noise level and, when its table is visible, the
                    // per-fan RPM list are read.
                    case FanOperateModes.ManualByEzSpeedControl:
                        // Read cpu fan speed and temperature
                        RetrieveCPUFan4SpeedAndTemperature(out newCpuFanSpeed, out newCpuTemperature);
                        UcFanPreviewPanel.TemperatureInValue = newCpuTemperature;
                        UcFanPreviewPanel.FanSpeedValue = newCpuFanSpeed;

                        // The noise row is shown only when a matching sensor exists; otherwise it
                        // is collapsed and the value is 0.
                        RetrieveNoiseLevel(out bDeviceExist, out currentValue);
                        UcFanPreviewPanel.NoiseLevelVisibility = bDeviceExist ? Visibility.Visible : Visibility.Collapsed;
                        UcFanPreviewPanel.NoiseLevelValue = currentValue;
                        
                        if(Visibility.Visible == UcFanPreviewPanel.FanSpeedValueTableVisibility) {

                            newHardwareMonitoredData = new HardwareMonitoredDataCollection();

                            const SensorTypes   VAL_TARGET_SENSOR_TYPE4RPM = SensorTypes.Fan;

                            RetrieveHardwareMonitorDatas(VAL_TARGET_SENSOR_TYPE4RPM, ref newHardwareMonitoredData);
                            // An empty read keeps the previous RPM table instead of blanking it.
                            if(newHardwareMonitoredData.Count > 0) {
                                UcFanPreviewPanel.FanSpeedValueTable = newHardwareMonitoredData;
                            }
                        }
                        break;
                    default:
                        // Read current monitored datas
                        newHardwareMonitoredData = new HardwareMonitoredDataCollection();
                        RetrieveHardwareMonitorDatas(ref newHardwareMonitoredData);
                        // Passing false keeps the motherboard readings and appends at most one GPU
                        // entry after them.
                        RetrieveGpuHardwareMonitorDatas(false, ref newHardwareMonitoredData);

                        UcFanAdvancedPanel.RefreshHardwareMonitor(newHardwareMonitoredData);
                        break;
                }

            }
            catch(System.Runtime.Remoting.RemotingException) {
                // When fan control service status was stoped, the exception will be cached
                newServiceIsNotRunning = true;
                EnableUserControl(false);
            }

            if(false == newServiceIsNotRunning) {
                eventConnector.Start();
            }
        }
        #endregion HardwareMonitor Timer

        /// <summary>
        /// An Unknown stored mode is shown as Normal while OriginalLevel stays Unknown.
        /// CheckChange4FanMenuBar then sees Normal against Unknown, so Apply stays enabled until
        /// something is applied.
        /// </summary>
        private void InitFanMenuBar(FanOperateModes supportMode, FanOperateModes currentMode) {
            UcFanMenuBar.LevelFlags     = supportMode;

            if(FanOperateModes.Unknown == currentMode) {
                UcFanMenuBar.Level = FanOperateModes.Normal;
            }
            else {
                UcFanMenuBar.Level = currentMode;
            }

            UcFanMenuBar.OriginalLevel  = currentMode;

            if(false == UcFanMenuBar.IsEnabled) UcFanMenuBar.IsEnabled = true;
        }

        /// <summary>
        /// Updates the displayed mode and the applied mode independently, each only when LevelFlags
        /// contains it and the value actually changes.
        /// </summary>
        private void SetLevel4FanMenuBar(FanOperateModes currentMode, FanOperateModes originalMode) {

            if(UcFanMenuBar.LevelFlags.HasFlag(currentMode)) {
                if(UcFanMenuBar.Level != currentMode) UcFanMenuBar.Level = currentMode;
            }

            if(UcFanMenuBar.LevelFlags.HasFlag(originalMode)) {
                if(UcFanMenuBar.OriginalLevel != originalMode) UcFanMenuBar.OriginalLevel = originalMode;
            }
        }

        private void RefreshInfo4FanMenuBar(MotherboardInfo newMotherboardInfo) {
            UcFanMenuBar.Model = newMotherboardInfo.Model;
        }

        private bool CheckChange4FanMenuBar() {
            // True when the mode selected in the menu differs from the applied one.
            return !(UcFanMenuBar.Level == UcFanMenuBar.OriginalLevel);
        }

        /// <summary>
        /// Preset modes show the preview. When the control's Visibility is Visible and the pick
        /// differs from the applied OriginalLevel, the mode is applied to the hardware, saved and
        /// marked as applied at once. Any other mode shows the advanced panel and waits for Apply.
        /// The button row is shown only with the advanced panel.
        /// </summary>
        private void UcFanMenuBar_SelectionChanged(object sender, RoutedEventArgs e) {
            FanMenuBar                              currentSender       = null;
            FanSelectionChangedRoutedEventArgs      currentFanArgs      = null;

            Visibility                      fanPreviewVisibility        = Visibility.Hidden;
            Visibility                      fanAdvancePanelVisibility   = Visibility.Hidden;

            currentSender = sender as FanMenuBar;
            if(null == currentSender) return;

            currentFanArgs = e as FanSelectionChangedRoutedEventArgs;
            if(null == currentFanArgs) return;

            switch(currentFanArgs.NewSelection) {
                case FanOperateModes.Fixed:
                case FanOperateModes.QuietBySdsControl:
                case FanOperateModes.ManualByEzSpeedControl:
                    fanPreviewVisibility        = Visibility.Visible;
                    fanAdvancePanelVisibility   = Visibility.Hidden;

                    if(Visibility.Visible == this.Visibility) {
                        // Comparing with OriginalLevel skips the hardware write when the selection
                        // returns to the mode already applied, as when HandleOnInvisible restores
                        // Level to OriginalLevel, if that assignment raises this event.
                        if(currentSender.OriginalLevel != currentFanArgs.NewSelection) {
                            SetupByModeSelection(currentFanArgs.NewSelection);
                            UpdateSetupModeInFile(currentFanArgs.NewSelection);
                            currentSender.OriginalLevel = currentFanArgs.NewSelection;
                        }
                    }

                    break;
                default:
                    fanPreviewVisibility        = Visibility.Hidden;
                    fanAdvancePanelVisibility   = Visibility.Visible;

                    EnableButton(FanOperateModes.Normal);

                    break;
            }

            UcFanPreviewPanel.Visibility        = fanPreviewVisibility;
            UcFanAdvancedPanel.Visibility       = fanAdvancePanelVisibility;

            ShowButton((Visibility.Visible == fanAdvancePanelVisibility));
        }
        #region FanAdvancePanel Methods
        // Data refresh
        private void RefreshProfile4FanAdvancedPanel(
            List<ICFileInfoIndex> newUserConfiguration
        ) {
            // An empty profile table disables the whole control instead of showing an empty list.
            if(newUserConfiguration.Count == 0) {
                EnableUserControl(false);
                return;
            }

            UcFanAdvancedPanel.RefreshProfileInfos(newUserConfiguration);

        }

        private void Refresh4FanAdvancedPanel(
            List<CoordinateSystemDepositary.SmartFanDataPointConfig> newTuningConfigDatas
        ) {
            // The panel's current list is cleared before the new one is assigned. Callers must
            // therefore pass a different list object, or the new configurations would be wiped.
            if(UcFanAdvancedPanel.Configurations.Count > 0) UcFanAdvancedPanel.Configurations.Clear();

            UcFanAdvancedPanel.Configurations = newTuningConfigDatas;
        }

        private void RefreshTitleComboBox4FanAdvancedPanel(
            List<string> newFanTitles
        ) {
            // No titles means no fan can be selected, so the control is disabled.
            if(newFanTitles.Count == 0) {
                EnableUserControl(false);
                return;
            }
            UcFanAdvancedPanel.RefreshTitle(newFanTitles);
        }

        private void RefreshHealthNumber4FanAdvancedPanel(
            ulong newGroupNumber
        ) {
            UcFanAdvancedPanel.HealthNumber = newGroupNumber;
        }

        private void RefreshFanControlVersion4FanAdvancedPanel(
            FanControlGenerations newFanControlGeneration
        ) {
            UcFanAdvancedPanel.FanControlVersion = newFanControlGeneration;
        }

        private void RefreshPositionProfile4FanAdvancedPanel(
            List<FanPositions> newFanPositions
        ) {
            UcFanAdvancedPanel.RefreshFanPosition(newFanPositions);
        }

        private void RefreshTemperatureTitle4FanAdvancedPanel(
            ulong   newGroupNumber
        ) {
            MotherboardGroupIdentificationBasicDescription               mbGroupDescription               = null;
            Dictionary<int, string>                                     newTemperatureTitle             = null;

            // Runs once per control: group number 0 (no module) or already filled pairs skip the
            // rebuild.
            if(0 == newGroupNumber) return;
            if(UcFanAdvancedPanel.TemperatureInTextPairs.Count > 0) return;

            MotherboardGroupBasicParser.ToDescription(newGroupNumber, out mbGroupDescription);

            if(null == mbGroupDescription) return;

            newTemperatureTitle = new Dictionary<int, string>();
            // Titles for inputs 0 to count minus 1 plus the separate CPU key; an empty result
            // leaves the existing pairs alone.
            RetrieveTemperatureTitle(mbGroupDescription.TemperatureInputCount, ref newTemperatureTitle);

            if(newTemperatureTitle.Count == 0) return;

            if(UcFanAdvancedPanel.TemperatureInTextPairs.Count > 0) UcFanAdvancedPanel.TemperatureInTextPairs.Clear();

            foreach(KeyValuePair<int, string> newTemperatureTitlePair in newTemperatureTitle) {
                UcFanAdvancedPanel.TemperatureInTextPairs.Add(newTemperatureTitlePair.Key, newTemperatureTitlePair.Value);
            }
        }

        private void Reset4FanAdvancedPanel() {
            UcFanAdvancedPanel.ChangeConfig(CommandButtonTypes.Reset);
        }

        /// <summary>
        /// True means the selected fan already holds the default curve, which disables Default.
        /// Original compares the stored Manual curve in Configurations; other change types compare
        /// the curve being edited in the panel.
        /// </summary>
        private bool CheckDefaultProfile4FanAdvancedPanel(FanConfigChangedTypes newFanConfigChangedType = FanConfigChangedTypes.Original) {
            bool        result      = true;

            if(FanConfigChangedTypes.Original == newFanConfigChangedType) {
                result = CheckDefaultProfileSame4FanAdvancedPanel();
            }
            else {
                result = CheckDefaultProfileDifferent4FanAdvancedPanel();
            }

            return result;
        }

        /// <summary>
        /// Returns true (treated as default) when there are no configs, no selection or no edited
        /// curve. Returns false when the curve is not Manual or the fan title is blank. Otherwise,
        /// a fan whose title marks it as CPU is compared with the converted CPU default, and any
        /// other fan with the converted system default.
        /// </summary>
        private bool CheckDefaultProfileDifferent4FanAdvancedPanel() {
            bool                    result              = true;
            int                     controlIndex        = 0;
            SmartFanDataPointSet    cpuFanConfig        = null;
            SmartFanDataPointSet    systemFanConfig     = null;
            SmartFanDataPointSet    currentConfig       = null;
            bool                    bCpuFan             = false;

            if(UcFanAdvancedPanel.Configurations.Count == 0) return result;
            if(-1 == UcFanAdvancedPanel.ControlIndex) return result;

            controlIndex = UcFanAdvancedPanel.ControlIndex;

            UcFanAdvancedPanel.GetConfig(out currentConfig);
            if(null == currentConfig) return result;

            result = false;
            if(FanConfigMode.Manual != currentConfig.Mode) return result;

            if(string.IsNullOrEmpty(UcFanAdvancedPanel.Configurations[controlIndex].Title) || string.IsNullOrWhiteSpace(UcFanAdvancedPanel.Configurations[controlIndex].Title)) return result;

            bCpuFan = FanTextConverter.IsCPUByIndexOf(UcFanAdvancedPanel.Configurations[controlIndex].Title);

            RetrieveDefaultConfigEx(out cpuFanConfig, out systemFanConfig);

            if(bCpuFan) {
                result = cpuFanConfig.Equals(currentConfig);
            }
            else {
                result = systemFanConfig.Equals(currentConfig);
            }

            return result;
        }

        /// <summary>
        /// Same decision as the edited-curve check, but it reads the stored ModeSettings entry that
        /// matches the fan's mode. An out-of-range selection returns true and a missing entry
        /// returns false.
        /// </summary>
        private bool CheckDefaultProfileSame4FanAdvancedPanel() {
            bool                    result              = true;
            bool                    bCpuFan             = false;
            int                     controlIndex        = 0;
            FanConfigMode           currentConfigMode   = default(FanConfigMode);
            SmartFanDataPointSet    cpuFanConfig        = null;
            SmartFanDataPointSet    systemFanConfig     = null;
            SmartFanDataPointSet    currentConfig       = null;
            int                     indexOfFanMode      = 0;
            string                  fanTitle            = null;

            if(UcFanAdvancedPanel.Configurations.Count == 0) return result;
            if(-1 == UcFanAdvancedPanel.ControlIndex) return result;

            controlIndex = UcFanAdvancedPanel.ControlIndex;
            if(controlIndex >= UcFanAdvancedPanel.Configurations.Count) return result;

            result = false;
            if(FanConfigMode.Manual != UcFanAdvancedPanel.Configurations[controlIndex].Mode) return result;

            currentConfigMode   = UcFanAdvancedPanel.Configurations[controlIndex].Mode;
            fanTitle            = UcFanAdvancedPanel.Configurations[controlIndex].Title;

            if(string.IsNullOrEmpty(fanTitle) || string.IsNullOrWhiteSpace(fanTitle)) return result;

            bCpuFan = FanTextConverter.IsCPUByIndexOf(fanTitle);

            RetrieveDefaultConfigEx(out cpuFanConfig, out systemFanConfig);

            indexOfFanMode = UcFanAdvancedPanel.Configurations[controlIndex].IndexOfModeSettings(currentConfigMode);
            if(indexOfFanMode >= 0 && indexOfFanMode < UcFanAdvancedPanel.Configurations[controlIndex].ModeSettings.Count) {
                currentConfig = UcFanAdvancedPanel.Configurations[controlIndex].ModeSettings[indexOfFanMode];
            }

            if(null == currentConfig) return result;

            if(bCpuFan) {
                result = cpuFanConfig.Equals(currentConfig);
            }
            else {
                result = systemFanConfig.Equals(currentConfig);
            }

            return result;
        }

        /// <summary>
        /// Loads the plain default curves, not the converted Ex ones, and hands the CPU or system
        /// curve to the panel as a Default change. An empty list or an out-of-range selection
        /// disables the control. The curve reaches the hardware only on Apply.
        /// </summary>
        private void Default4FanAdvancedPanel() {
            SmartFanDataPointSet    cpuFanConfig        = null;
            SmartFanDataPointSet    systemFanConfig     = null;
            int                     controlIndex        = 0;
            CommandButtonTypes      buttonType          = CommandButtonTypes.Default;
            bool                    bCpuFan             = false;

            if(UcFanAdvancedPanel.Configurations.Count == 0) {
                EnableUserControl(false);
                return;
            }

            controlIndex = UcFanAdvancedPanel.ControlIndex;
            if(controlIndex >= UcFanAdvancedPanel.Configurations.Count) {
                EnableUserControl(false);
                return;
            }

            RetrieveDefaultConfig(out cpuFanConfig, out systemFanConfig);

            bCpuFan = FanTextConverter.IsCPUByIndexOf(UcFanAdvancedPanel.Configurations[controlIndex].Title);

            if(bCpuFan) {
                UcFanAdvancedPanel.ChangeConfig(buttonType, cpuFanConfig);
                return;
            }

            UcFanAdvancedPanel.ChangeConfig(buttonType, systemFanConfig);
        }

        /// <summary>
        /// Applies the panel to the hardware, then saves the profile, positions and mode. All fans
        /// are written when the applied mode was not Normal or a profile was imported or switched;
        /// otherwise only the selected fan is written, followed by the auto-stop settings for every
        /// fan. Afterwards both menu levels become Normal, and the GPU helper is launched if any
        /// second-channel fan uses the graphics temperature.
        /// </summary>
        private void Apply4FanAdvancedPanel(FanOperateModes SourceFanMenuBarOriginalLevel) {
            int                 controlIndex            = 0;
            int                 indexOfFanMode          = 0;
            FanOperateModes     newSetupMode            = FanOperateModes.Normal;
            ICFileInfoIndex     selectedFileInfoIndex   = null;
            bool                bApplyAll               = false;

            if(FanOperateModes.Normal != SourceFanMenuBarOriginalLevel) {
                bApplyAll = true;
            }
            else {
                switch(UcFanAdvancedPanel.ProfileGroupSelectionStatus) {
                    case ProfileStages.Import:
                    case ProfileStages.IndexChanged:
                        bApplyAll = true;
                        break;
                    default:
                        bApplyAll = false;
                        break;
                }
            }

            // Called before Configurations is read, so whatever the panel does on Apply is in
            // place before values go to the hardware and the file.
            UcFanAdvancedPanel.ChangeConfig(CommandButtonTypes.Apply);

            if(false == bApplyAll) {
                controlIndex    = UcFanAdvancedPanel.ControlIndex;
                indexOfFanMode  = UcFanAdvancedPanel.Configurations[controlIndex].IndexOfModeSettings(UcFanAdvancedPanel.Configurations[controlIndex].Mode);
                // When the fan's mode has no ModeSettings entry, nothing is written to the
                // hardware, but the profile below is still saved.
                if(indexOfFanMode >= 0) {
                    UpdateFanSettingInSIO(controlIndex, UcFanAdvancedPanel.Configurations[controlIndex].ModeSettings[indexOfFanMode], UcFanAdvancedPanel.Configurations[controlIndex].TemperatureInputSelection);
                    EnableFanAutoStop(UcFanAdvancedPanel.Configurations);
                }
            }
            else {
                // newSetupMode is Normal, so this writes every fan from the panel's configs; the
                // profile stage then returns to Normal.
                SetupFanSettings(newSetupMode, UcFanAdvancedPanel.Configurations);
                if(ProfileStages.Normal != UcFanAdvancedPanel.ProfileGroupSelectionStatus) UcFanAdvancedPanel.ProfileGroupSelectionStatus = ProfileStages.Normal;
            }

            selectedFileInfoIndex = UcFanAdvancedPanel.ProfileGroupSelection;
            UpdateProfileIndexTable(selectedFileInfoIndex, UcFanAdvancedPanel.Configurations);
            UpdateFanPositionInFile(UcFanAdvancedPanel.Positions);
            UpdateSetupModeInFile(newSetupMode);
            SetLevel4FanMenuBar(newSetupMode, newSetupMode);

            if(CheckAnyExternalTemperatureInProfileConfig(UcFanAdvancedPanel.Configurations)) {
                RunGpuSensord();
            }
        }

        /// <summary>
        /// Preset modes apply their built-in curves and ignore the profiles. Any other mode reads
        /// the selected profile, or the first one when there is a single profile or none is marked,
        /// and writes it to the hardware. Unknown, null or empty profiles return false.
        /// </summary>
        private bool SetupFanSettings(FanOperateModes currentMode, List<ICFileInfoIndex> currentProfiles) {
            bool                                                        result          = false;
            int                                                         selGroupIndex   = -1;
            List<CoordinateSystemDepositary.SmartFanDataPointConfig>    newConfigs      = null;

            if(FanOperateModes.Unknown == currentMode) return result;

            newConfigs = new List<CoordinateSystemDepositary.SmartFanDataPointConfig>();

            switch(currentMode) {
                case FanOperateModes.Fixed:
                case FanOperateModes.QuietBySdsControl:
                case FanOperateModes.ManualByEzSpeedControl:
                    result = SetupFanSettings(currentMode, newConfigs);
                    break;
                default:
                    if(null != currentProfiles && currentProfiles.Count > 0) {
                        if(currentProfiles.Count > 1) {
                            selGroupIndex = ICFileInfoIndex.IndexOfSelection(currentProfiles);
                        }
                        else {
                            selGroupIndex = 0;
                        }

                        // IndexOfSelection gives -1 when nothing is selected, which falls back to
                        // the first profile.
                        if(selGroupIndex < 0) selGroupIndex = 0;

                        result = RetrieveProfileConfig(currentProfiles[selGroupIndex], ref newConfigs);
                        if(result) {
                            result = SetupFanSettings(currentMode, newConfigs);
                        }
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// For non-preset modes, writes the active curve and temperature input of the first
        /// FanControlCount configs, then the auto-stop settings. Example: with 6 hardware channels
        /// and a 4-fan profile, fans 0 to 3 are written, indexing fan 4 throws, the exception is
        /// caught, and false is returned without the auto-stop write. With no module the count is
        /// 0, and the result is true with nothing written.
        /// </summary>
        private bool SetupFanSettings(FanOperateModes currentMode, List<CoordinateSystemDepositary.SmartFanDataPointConfig> currentConfigs) {
            bool        result              = false;
            int         indexOfFanMode      = 0;
            int         fanControlCount     = 0;

            if(FanOperateModes.Unknown == currentMode) return result;

            switch(currentMode) {
                case FanOperateModes.Fixed:
                case FanOperateModes.QuietBySdsControl:
                case FanOperateModes.ManualByEzSpeedControl:
                    result = SetupByModeSelection(currentMode);
                    break;
                default:
                    try {
                        if(null != currentConfigs && currentConfigs.Count > 0) {
                            RetrieveFanCount(out fanControlCount);
                            if(fanControlCount > 0) {
                                for(int fanIndex = 0; fanIndex < fanControlCount; fanIndex++) {
                                    indexOfFanMode = currentConfigs[fanIndex].IndexOfModeSettings(currentConfigs[fanIndex].Mode);
                                    if(indexOfFanMode >= 0) {
                                        UpdateFanSettingInSIO(fanIndex, currentConfigs[fanIndex].ModeSettings[indexOfFanMode], currentConfigs[fanIndex].TemperatureInputSelection);
                                    }
                                }
                                EnableFanAutoStop(currentConfigs);
                            }
                            result = true;
                        }
                    }
                    catch(Exception) {
                        result = false;
                    }
                    break;
            }

            return result;
        }
        #endregion FanAdvancePanel Methods

        private void UcFanAdvancedPanel_Changed(object sender, FanConfigurationChangedRoutedEventArgs e) {
            FanAdvancedPanel currentPanel   = null;

            currentPanel = sender as FanAdvancedPanel;
            if(null == currentPanel) return;

            // Recomputes the buttons from the current menu mode and the change the panel reports.
            EnableButton(UcFanMenuBar.Level, e.ChangeType, e.ButtonType);
        }
        /// <summary>
        /// Saves a renamed profile entry; Handled stops the routed event from bubbling further once
        /// it is saved.
        /// </summary>
        private void UcFanAdvancedPanel_ProfileComboBoxEditButtonClick(object sender, ProfileEditButtonClickRoutedEventArgs e) {
            FanAdvancedPanel  currentPanel  = null;

            currentPanel = sender as FanAdvancedPanel;
            if(null == currentPanel) return;

            if(null == e.NewItem) return;

            UpdateDescription4ProfileIndexTable(e.NewItem);

            e.Handled = true;
        }

        /// <summary>
        /// Copies the source profile into the new destination entry in the store.
        /// </summary>
        private void UcFanAdvancedPanel_ProfileComboBoxAddButtonClick(object sender, ProfileAddButtonClickRoutedEventArgs e) {
            FanAdvancedPanel  currentPanel  = null;

            currentPanel = sender as FanAdvancedPanel;
            if(null == currentPanel) return;

            if(null == e.SourceItem || null == e.DestinationItem) return;

            CopyProfileIndexTable(e.SourceItem, e.DestinationItem);

            e.Handled = true;
        }

        /// <summary>
        /// Removes every listed entry, then marks CurrentItem as selected and saves it, so a
        /// selection remains after deletion.
        /// </summary>
        private void UcFanAdvancedPanel_ProfileComboBoxRemoveButtonClick(object sender, ProfileRemoveButtonClickRoutedEventArgs e) {
            FanAdvancedPanel  currentPanel  = null;

            currentPanel = sender as FanAdvancedPanel;
            if(null == currentPanel) return;

            if(null == e.CurrentItem) return;
            if(e.RemovedItems.Count == 0) return;

            RemoveProfileIndexTable(e.CurrentItem, e.RemovedItems);

            e.Handled = true;
        }

        /// <summary>
        /// Entering find-location drives the chosen fan with a strong curve and the others with a
        /// quiet one; leaving it restores what was applied. For Normal and SmartByEzProLite, the
        /// panel's curves and auto-stop are rewritten; for preset modes, the preset is applied
        /// again; any other applied mode leaves the controls disabled.
        /// </summary>
        private void UcFanAdvancedPanel_FindLocationButtonClick(object sender, FindLocationButtonClickRoutedEventArgs e) {
            FanAdvancedPanel  currentPanel  = null;

            currentPanel = sender as FanAdvancedPanel;
            if(null == currentPanel) return;

            switch(e.NewUserOperationMode) {
                case FanUserOperationModes.Normal:
                    switch(UcFanMenuBar.OriginalLevel) {
                        case FanOperateModes.Normal:
                        case FanOperateModes.SmartByEzProLiteControl:
                            Rerstore4FindLocationButton(currentPanel.Configurations);
                            EnableControl4FindLocationButton(e.NewUserOperationMode);
                            break;
                        case FanOperateModes.Fixed:
                        case FanOperateModes.QuietBySdsControl:
                        case FanOperateModes.ManualByEzSpeedControl:
                            SetupByModeSelection(UcFanMenuBar.OriginalLevel);
                            EnableControl4FindLocationButton(e.NewUserOperationMode);
                            break;
                        default:
                            break;
                    }
                    break;
                case FanUserOperationModes.FindLocationInCase:
                    Setup4FindLocationButton(UcFanMenuBar.OriginalLevel, e.Index, currentPanel.Configurations);
                    EnableControl4FindLocationButton(e.NewUserOperationMode);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handled is set before the read, so the event stops here even when loading fails; a
        /// failed or empty read leaves the panel unchanged. The import is posted with BeginInvoke
        /// so it runs after the current selection change has finished.
        /// </summary>
        private void UcFanAdvancedPanel_ProfileComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e) {

            ICFileInfoIndex     newFileInfoIndex    = null;
            List<CoordinateSystemDepositary.SmartFanDataPointConfig>   newConfig   = null;

            if(!(sender is FanAdvancedPanel)) return;
            if(e.AddedItems.Count == 0) return;

            newFileInfoIndex = e.AddedItems[0] as ICFileInfoIndex;
            if(null == newFileInfoIndex) return;

            e.Handled = true;
            newConfig = new List<CoordinateSystemDepositary.SmartFanDataPointConfig>();

            if(false == RetrieveProfileConfig(newFileInfoIndex, ref newConfig)) return;
            if(0 == newConfig.Count) return;

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => {
                UcFanAdvancedPanel.ChangeConfig(CommandButtonTypes.ImportInternal, newConfig);
            }));
        }

        // Refresh PreView panel
        private void Refresh4FanPreviewPanel(Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPointSet newConfig) {
            // Ignores null. The preview receives a clone through BeginInvoke, because
            // SetupByModeSelection can run on the worker thread during InitObjects and may keep
            // using the original.
            if(null == newConfig) return;

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => {
                UcFanPreviewPanel.Configuration = (SmartFanDataPointSet)newConfig.Clone();
            }));
        }

        private void Setup4FindLocationButton(FanOperateModes fanMenuBarOriginalLevel, int fanControlIndex, List<CoordinateSystemDepositary.SmartFanDataPointConfig> fanAdvancedPanelConfigurations) {

            // Normal and SmartByEzProLite keep auto-stop in sync with the temporary curves, preset
            // modes only write curves, and other modes do nothing.
            switch(fanMenuBarOriginalLevel) {
                case FanOperateModes.Normal:
                case FanOperateModes.SmartByEzProLiteControl:
                    Setup4FindLocationButtonWithFanAutoStop(fanControlIndex, fanAdvancedPanelConfigurations);
                    break;
                case FanOperateModes.Fixed:
                case FanOperateModes.QuietBySdsControl:
                case FanOperateModes.ManualByEzSpeedControl:
                    Setup4FindLocationButtonWithoutFanAutoStop(fanControlIndex, fanAdvancedPanelConfigurations);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fetches the curves of VAL_DEFAULT_DEFINE_LEVEL, switches both to Smart and derives a
        /// quiet copy of the system curve. Every Manual or Smart fan gets the CPU curve if it is
        /// the located one and the quiet curve otherwise, written without touching temperature
        /// inputs. Clones of the configs carry the same replacement so the auto-stop settings
        /// match; the panel's own configs are unchanged.
        /// </summary>
        private void Setup4FindLocationButtonWithFanAutoStop(int fanControlIndex, List<CoordinateSystemDepositary.SmartFanDataPointConfig> sourceConfigurations) {
            int             configAmount            = 0;
            FanConfigMode   configLevel             = default(FanConfigMode);

            SmartFanDataPointSet                    newConfig           = null;
            SmartFanDataPointSet                    refConfig           = null;
            SmartFanDataPointSet                    newConfig4Quiet     = null;

            bool        bEnableFanAutoStopResult        = true;

            List<CoordinateSystemDepositary.SmartFanDataPointConfig>   newConfigs  = null;

            FanConfigMode   newConfigMode           = FanConfigMode.Smart;

            int indexOfFanMode  = -1;

            if(null == sourceConfigurations || sourceConfigurations.Count == 0) return;
            if(fanControlIndex < 0 || fanControlIndex >= sourceConfigurations.Count) return;

            configAmount = sourceConfigurations.Count;

            #region 取得定義檔內指定模式的設定資料
            RetrieveConfigByLevel(VAL_DEFAULT_DEFINE_LEVEL, out newConfig, out refConfig);
            newConfig.Mode      = newConfigMode;
            refConfig.Mode      = newConfigMode;
            // If the modulator or the quiet copy is missing, UpdateFanSettingInSIO ignores the
            // null curves.
            ToQuietConfig(refConfig, out newConfig4Quiet);
            #endregion 取得定義檔內指定模式的設定資料

            newConfigs = new List<CoordinateSystemDepositary.SmartFanDataPointConfig>();
            for(int fanIndex = 0; fanIndex < configAmount; fanIndex++) { // Loop for fan amount

                CoordinateSystemDepositary.SmartFanDataPointConfig  newData = (CoordinateSystemDepositary.SmartFanDataPointConfig)sourceConfigurations[fanIndex].Clone();

                configLevel = sourceConfigurations[fanIndex].Mode;
                if(configLevel == FanConfigMode.Manual || configLevel == FanConfigMode.Smart) {
                    if(newData.Mode != newConfigMode) {
                        newData.Mode = newConfigMode;
                    }

                    // The existing Smart entry is removed before the replacement is added, so only
                    // one Smart entry remains for the auto-stop conversion.
                    indexOfFanMode = newData.IndexOfModeSettings(newConfig.Mode);
                    if(indexOfFanMode >= 0) {
                        newData.ModeSettings.RemoveAt(indexOfFanMode);
                    }

                    if(fanIndex == fanControlIndex) {
                        UpdateFanSettingInSIO(fanIndex, newConfig, VAL_SKIP_TEMPERATURE_INPUT_INDEX);
                        newData.ModeSettings.Add(newConfig);
                    }
                    else {
                        UpdateFanSettingInSIO(fanIndex, newConfig4Quiet, VAL_SKIP_TEMPERATURE_INPUT_INDEX);
                        newData.ModeSettings.Add(newConfig4Quiet);
                    }
                }

                newConfigs.Add(newData);
            }
            if(bEnableFanAutoStopResult && newConfigs != null && newConfigs.Count > 0) EnableFanAutoStop(newConfigs);
        }

        /// <summary>
        /// Same temporary curves as the auto-stop variant, but written straight to the hardware
        /// without building configs or touching auto-stop.
        /// </summary>
        private void Setup4FindLocationButtonWithoutFanAutoStop(int fanControlIndex, List<CoordinateSystemDepositary.SmartFanDataPointConfig> sourceConfigurations) {
            int             configAmount                = 0;
            FanConfigMode   configLevel                 = default(FanConfigMode);

            SmartFanDataPointSet                    newConfig           = null;
            SmartFanDataPointSet                    refConfig           = null;
            SmartFanDataPointSet                    newConfig4Quiet     = null;

            FanConfigMode   newConfigMode               = FanConfigMode.Smart;

            if(null == sourceConfigurations || sourceConfigurations.Count == 0) return;
            if(fanControlIndex < 0 || fanControlIndex >= sourceConfigurations.Count) return;

            configAmount = sourceConfigurations.Count;

            #region 取得定義檔內指定模式的設定資料
            RetrieveConfigByLevel(VAL_DEFAULT_DEFINE_LEVEL, out newConfig, out refConfig);
            newConfig.Mode      = newConfigMode;
            refConfig.Mode      = newConfigMode;
            ToQuietConfig(refConfig, out newConfig4Quiet);
            #endregion 取得定義檔內指定模式的設定資料

            for(int fanIndex = 0; fanIndex < configAmount; fanIndex++) { // Loop for fan amount

                configLevel = sourceConfigurations[fanIndex].Mode;
                if(configLevel == FanConfigMode.Manual || configLevel == FanConfigMode.Smart) {
                    if(fanIndex == fanControlIndex) {
                        UpdateFanSettingInSIO(fanIndex, newConfig, VAL_SKIP_TEMPERATURE_INPUT_INDEX);
                    }
                    else {
                        UpdateFanSettingInSIO(fanIndex, newConfig4Quiet, VAL_SKIP_TEMPERATURE_INPUT_INDEX);
                    }
                }
            }

        }

        /// <summary>
        /// Writes each Manual or Smart fan's own active curve back, keeping the temperature inputs,
        /// then rewrites auto-stop from the same configs.
        /// </summary>
        private void Rerstore4FindLocationButton(List<CoordinateSystemDepositary.SmartFanDataPointConfig> sourceConfigurations) {
            int             configAmount            = 0;
            FanConfigMode   configLevel             = default(FanConfigMode);

            int             indexOfFanMode          = 0;

            if(null == sourceConfigurations || sourceConfigurations.Count == 0) return;

            configAmount = sourceConfigurations.Count;

            for(int fanIndex = 0; fanIndex < configAmount; fanIndex++) { // Loop for fan amount

                configLevel = sourceConfigurations[fanIndex].Mode;
                if(configLevel == FanConfigMode.Manual || configLevel == FanConfigMode.Smart) {
                    indexOfFanMode = sourceConfigurations[fanIndex].IndexOfModeSettings(configLevel);
                    if(indexOfFanMode >= 0) {
                        UpdateFanSettingInSIO(fanIndex, sourceConfigurations[fanIndex].ModeSettings[indexOfFanMode], VAL_SKIP_TEMPERATURE_INPUT_INDEX);
                    }
                }
            }
            EnableFanAutoStop(sourceConfigurations);
        }

        #endregion Event handler

        #region Power Resume
        /// <summary>
        /// Does nothing when the stored mode is Unknown or no profiles exist, for example when
        /// initialization did not create the profile store. Otherwise it refreshes the auto-stop
        /// buffer and writes the stored mode and selected profile again.
        /// </summary>
        private bool SetupFanSettingsByPowerResume(
        ) {
            bool        result                  = false;
            List<ICFileInfoIndex>         newProfiles                          = null;

            FanOperateModes newOriginalSetupMode = FanOperateModes.Unknown;

            RetrieveSetupModeInFile(out newOriginalSetupMode);
            if(FanOperateModes.Unknown == newOriginalSetupMode) return result;

            newProfiles = new List<ICFileInfoIndex>();
            RetrieveProfileIndexTable(ref newProfiles);
            if(0 == newProfiles.Count) return result;

            RefreshFanAutoStopBuffer();
            result = SetupFanSettings(newOriginalSetupMode, newProfiles);
            return result;
        }
        #endregion Power Resume
        #region EnableUserControl

        /// <summary>
        /// Assigns IsEnabled only when the value changes.
        /// </summary>
        private void EnableUserControl(bool bEnable) {
            if(this.IsEnabled != bEnable) {
                this.IsEnabled = bEnable;
            }
        }

        /// <summary>
        /// Polling starts only when the service is running. The first display passes true so the
        /// start rule can differ from later displays, and a stopped service disables the control.
        /// </summary>
        private void HandleOnVisible() {
            bool            bFirstLoadUserControl       = false;

            if(false == HasLoaded) {
                HasLoaded                   = true;
                bFirstLoadUserControl       = true;
            }

            if(EZTuneServiceAssistant.IsRunning()) {
                StartHardwareMonitorTimer(bFirstLoadUserControl);
            }
            else {
                EnableUserControl(false);
            }
        }

        /// <summary>
        /// Stops polling and, when the advanced panel is showing, drops unapplied edits. An
        /// imported profile is replaced by the original selection's stored curves, a switched
        /// selection goes back to the original index or is reset, and plain edits are reset.
        /// Afterwards an applied preset mode is restored in the menu, while an applied Normal or
        /// Unknown mode leaves the menu on the user's last pick.
        /// </summary>
        private void HandleOnInvisible() {
            List<CoordinateSystemDepositary.SmartFanDataPointConfig>   newSelectedConfiguration   = null;
            List<ICFileInfoIndex>             newUserConfiguration        = null;

            int                         goBackWithIndex             = -1;

            FanOperateModes             newMenuBarOriginalLevel     = FanOperateModes.Unknown;

            StopHardwareMonitorTimer();

            if(Visibility.Visible == UcFanAdvancedPanel.Visibility) {
                #region Check Profile Select Status
                newSelectedConfiguration    = new List<CoordinateSystemDepositary.SmartFanDataPointConfig>();
                newUserConfiguration        = new List<ICFileInfoIndex>();

                switch(UcFanAdvancedPanel.ProfileGroupSelectionStatus) {
                    case ProfileStages.Import:
                        if(ProfileStages.Normal != UcFanAdvancedPanel.ProfileGroupSelectionStatus) UcFanAdvancedPanel.ProfileGroupSelectionStatus = ProfileStages.Normal;

                        // Restore the old profile
                        RetrieveProfileIndexTable(ref newUserConfiguration);
                        // ProfileGroupOriginalSelectedIndex must be a valid index into the re-read
                        // table; an empty table makes this indexer throw.
                        RetrieveProfileConfig(newUserConfiguration[UcFanAdvancedPanel.ProfileGroupOriginalSelectedIndex], ref newSelectedConfiguration);
                        Refresh4FanAdvancedPanel(newSelectedConfiguration);
                        break;
                    case ProfileStages.IndexChanged:
                        if(ProfileStages.Normal != UcFanAdvancedPanel.ProfileGroupSelectionStatus) UcFanAdvancedPanel.ProfileGroupSelectionStatus = ProfileStages.Normal;

                        RetrieveProfileIndexTable(ref newUserConfiguration);

                        goBackWithIndex = UcFanAdvancedPanel.ProfileGroupSelectionIndex;
                        if(goBackWithIndex < 0) break; // 防止例外產生
                        // When the current index already equals the original one, a Reset is
                        // enough; otherwise the selection index is moved back to the original.
                        if(goBackWithIndex == UcFanAdvancedPanel.ProfileGroupOriginalSelectedIndex) {
                            UcFanAdvancedPanel.ChangeConfig(CommandButtonTypes.Reset);
                        }
                        else {
                            UcFanAdvancedPanel.ProfileGroupSelectionIndex = UcFanAdvancedPanel.ProfileGroupOriginalSelectedIndex;
                        }
                        break;
                    case ProfileStages.Normal:
                    default:
                        if(ProfileStages.Normal != UcFanAdvancedPanel.ProfileGroupSelectionStatus) UcFanAdvancedPanel.ProfileGroupSelectionStatus = ProfileStages.Normal;

                        UcFanAdvancedPanel.ChangeConfig(CommandButtonTypes.Reset);
                        break;
                }

                #endregion Check Profile Select Status
            }

            newMenuBarOriginalLevel     = UcFanMenuBar.OriginalLevel;
            if(FanOperateModes.Unknown != newMenuBarOriginalLevel && FanOperateModes.Normal != newMenuBarOriginalLevel) {
                if(UcFanMenuBar.Level != newMenuBarOriginalLevel) {
                    UcFanMenuBar.Level = newMenuBarOriginalLevel;
                }
            }
        }

        #endregion EnableUserControl
        #region EasyTune Engine Service

        /// <summary>
        /// Returns false only when the service is not installed. A running service returns true
        /// with its status and no manager is created. Otherwise a manager is created, the status is
        /// re-read from it and, if the service is still not running, the Running and Stopped
        /// handlers are attached. Handlers are attached only when this call created the manager, so
        /// repeated calls do not subscribe twice.
        /// </summary>
        private bool InitEasyTuneEngineServiceMonitor(out ServiceControllerStatus pCurrentServiceStatus) {
            bool                result                              = false;

            bool                bCreateInstance                     = false;

            pCurrentServiceStatus   = ServiceControllerStatus.Stopped;
            if(false == EZTuneServiceAssistant.IsInstall()) {
                return result;
            }
            pCurrentServiceStatus = EZTuneServiceAssistant.GetStatus();

            if(ServiceControllerStatus.Running == pCurrentServiceStatus) {
                result = true;
                return result;
            }

            if(null == m_easyTuneEngineManager) {
                m_easyTuneEngineManager = new EasyTuneEngineServiceAsynchronizeManagement();
                bCreateInstance         = true;
            }

            result = true;

            // The manager may report Running by now; in that case no handlers are attached and
            // DelayConstruction_Tick goes straight to object initialization.
            pCurrentServiceStatus   = m_easyTuneEngineManager.Status;

            if(bCreateInstance && m_easyTuneEngineManager.Status != ServiceControllerStatus.Running) {
                m_easyTuneEngineManager.Running += new EventHandler(EasyTuneEngineService_Running);
                m_easyTuneEngineManager.Stopped += new EventHandler(EasyTuneEngineService_Stopped);

                return result;
            }

            return result;
        }

        /// <summary>
        /// Starts the service with the configured timeout, or stops it. Returns true in both cases
        /// and requires m_easyTuneEngineManager to exist.
        /// </summary>
        private bool StartEasyTuneService(bool bStartService) {
            bool        result                      = false;

            if(bStartService) {
                m_easyTuneEngineManager.Start(VAL_START_SERVICE_TIMEOUT);

                result = true;

                return result;
            }

            m_easyTuneEngineManager.Stop();

            result = true;

            return result;
        }

        /// <summary>
        /// The function will be unbinding events and disposing.
        /// </summary>
        private void FreeEasyTuneEngineServiceMonitor() {
            if(null != m_easyTuneEngineManager) {
                // Removing a newly created EventHandler works because delegate equality compares
                // target and method, so these lines remove the handlers added in
                // InitEasyTuneEngineServiceMonitor.
                m_easyTuneEngineManager.Running -= new EventHandler(EasyTuneEngineService_Running);
                m_easyTuneEngineManager.Stopped -= new EventHandler(EasyTuneEngineService_Stopped);

                m_easyTuneEngineManager.Dispose();
                m_easyTuneEngineManager  = null;
            }
        }

        private void FreeEasyTuneEngineServiceMonitorAsync() {
            // Defers FreeEasyTuneEngineServiceMonitor by 200 ms through a one-shot timer created
            // on the calling thread's dispatcher.
            const double    VAL_DELAY_DISPATCH_INTERVAL  = 200d;

            DispatcherTimer newTimer = new DispatcherTimer();
            newTimer.Interval = TimeSpan.FromMilliseconds(VAL_DELAY_DISPATCH_INTERVAL);
            newTimer.Tick += FreeEasyTuneEngineServiceMonitor_Tick;
            newTimer.Start();
        }

        
        /// <summary>
        /// Run this method in another thread, because of the method will hangup the main thread events.
        /// </summary>
        private void InitObjectsTriggerByRunningEvent(bool bMyUserControlIsEnabled, bool MyUserControlIsVisible) {
            // Does the work only when the control was disabled at the time of the event; an
            // enabled control has already been initialized, so repeated Running events do nothing.
            // The two BeginInvoke calls share Normal priority and run in the order posted, so the
            // timer start, GPU helper and UI_Event come before the control is enabled.
            string debugMessage = null;
            bool bInitialObjectResult = false;
            bool bEnableUC = false;
            bool newExecGpuSensord          = false;

            Stopwatch newtimer = null;

            if(false == bMyUserControlIsEnabled) {

                newtimer = Stopwatch.StartNew();

                // Blocking hardware and file access, which is why this runs on a worker thread.
                bInitialObjectResult = InitObjects(out newExecGpuSensord);

                debugMessage = string.Format("The status of InitObjects is {0} and spent {1}ms in the InitObjectsTriggerByRunningEvent function", bInitialObjectResult, newtimer.ElapsedMilliseconds);
                LogInfo(debugMessage);

                if(bInitialObjectResult) {
                    bEnableUC = true;
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => {
                        if(MyUserControlIsVisible) {
                            // The timer is started only when the control was visible at capture
                            // time and no timer is running yet, so this path and HandleOnVisible
                            // do not restart each other.
                            if(false == CheckHardwareMonitorTimerRunning())
                                StartHardwareMonitorTimer(true);
                        }

                        if(newExecGpuSensord) RunGpuSensord();

                        NotifyOnUIEvent();
                    }));
                }
                else {
                    // A failed initialization leaves the control disabled.
                    bEnableUC = false;
                }

                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => {
                    EnableUserControl(bEnableUC);
                }));

                // The service monitor is released whatever the result.
                FreeEasyTuneEngineServiceMonitorAsync();
            }
        }

        private void FreeEasyTuneEngineServiceMonitor_Tick(object sender, EventArgs e) {
            DispatcherTimer eventConnector = null;

            eventConnector = sender as DispatcherTimer;
            if(null == eventConnector) return;

            eventConnector.Stop();

            FreeEasyTuneEngineServiceMonitor();
        }

        /// <summary>
        /// Same pattern as DelayInitObjs_Tick: the control state is captured before the worker
        /// starts, and initialization runs inside Task.Run.
        /// </summary>
        private async void EasyTuneEngineService_Running(object sender, EventArgs e) {
            string      debugMessage                = null;

            bool        bThisEnabled                = this.IsEnabled;
            bool        bThisVisible                = this.IsVisible;

            debugMessage = "EasyTuneEngineService is running.";
            LogInfo(debugMessage);

            await Task.Run(() => {
                InitObjectsTriggerByRunningEvent(bThisEnabled, bThisVisible);
            });
        }

        /// <summary>
        /// Disables the control, stops polling and releases the module objects. The profile stores
        /// stay, so a later initialization reuses them.
        /// </summary>
        private void EasyTuneEngineService_Stopped(object sender, EventArgs e) {
            EnableUserControl(false);

            if(CheckHardwareMonitorTimerRunning()) {
                StopHardwareMonitorTimer();
            }

            FreeObjects();
        }
        #endregion EasyTune Engine Service
        #region Fan Control

        /// <summary>
        /// Chooses the module from the board's group number: T5_2 uses
        /// SmartGuardianFanControlModuleEx, V5_2 uses the coordinate-system module, and any other
        /// generation returns false without creating either.
        /// </summary>
        private bool InitFanObjects() {
            bool                                    result          = true;
            FanControlGenerations                   newFanGeneration        = FanControlGenerations.Unknown;

            RetrieveFanGeneration(out newFanGeneration);

            switch(newFanGeneration) {
                case FanControlGenerations.T5_2:
                    result = InitFan2ndObjects();
                    break;
                case FanControlGenerations.V5_2:
                    result = InitFan3rdObjects();
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        private bool InitFan2ndObjects() {
            // Created once; IsSupported tells whether the board actually has this fan controller.
            if(null == m_2ndfanAdvancedTweaker) {
                m_2ndfanAdvancedTweaker  = new SmartGuardianFanControlModuleEx();
            }
            return m_2ndfanAdvancedTweaker.IsSupported;
        }

        private bool InitFan3rdObjects() {
            if(null == m_fanAdvancedTweaker) {
                m_fanAdvancedTweaker  = new SmartGuardianFanControlCoordinateSystemModule();
            }
            return m_fanAdvancedTweaker.IsSupported;
        }

        /// <summary>
        /// Compares a caller's fan count with the live channel count; for example, 4 against 6 live
        /// channels gives VAL_FILE_FAN_LESS.
        /// </summary>
        private int CheckSameFanAmountFromSIO(int fanControlCount) {
            int                             result  = VAL_FILE_FAN_SAME;
            List<SmartFanDataPointSet>      fanSioConfigs           = new List<SmartFanDataPointSet>();

            RetrieveFanSettingsFromSIO(ref fanSioConfigs);

            if(fanControlCount == fanSioConfigs.Count) {
                result = VAL_FILE_FAN_SAME;
            }
            else if(fanControlCount > fanSioConfigs.Count) {
                result = VAL_FILE_FAN_MORE;
            }
            else if(fanControlCount < fanSioConfigs.Count) {
                result = VAL_FILE_FAN_LESS;
            }

            return result;
        }

        /// <summary>
        /// Both module types serve the same interface. The result is null when neither exists, such
        /// as after FreeObjects, and the helpers below then return their defaults.
        /// </summary>
        private ISmartGuardianFanControlCoordinateSystem RetrieveModuleInterface(
        ) {
            ISmartGuardianFanControlCoordinateSystem result = null;
            if(null != m_fanAdvancedTweaker) {
                result = m_fanAdvancedTweaker;
            }
            else if(null != m_2ndfanAdvancedTweaker) {
                result = m_2ndfanAdvancedTweaker;
            }

            return result;
        }

        /// <summary>
        /// Reads the group number straight from the system, so it works before any fan module
        /// exists, which InitFanObjects needs.
        /// </summary>
        private void RetrieveFanGeneration(
            out FanControlGenerations pFanGeneration
        ) {
            ulong                   newGroupNumber = 0;

            pFanGeneration  = FanControlGenerations.Unknown;

            Norrano.SystemInformation.Mainboard.MotherboardGroupNumber.Instance.GetGroupNumber(out newGroupNumber);
            pFanGeneration = FanControlPlatformAnalyst.Interpret(newGroupNumber);
        }

        /// <summary>
        /// Maps an already known group number to its generation.
        /// </summary>
        private void RetrieveFanGeneration(
            ulong currentGroupNumber,
            out FanControlGenerations pFanGeneration
        ) {
            pFanGeneration  = FanControlGenerations.Unknown;
            pFanGeneration = FanControlPlatformAnalyst.Interpret(currentGroupNumber);
        }

        /// <summary>
        /// Leaves an empty title and VAL_INVALID as the temperature input when no supported module
        /// exists.
        /// </summary>
        private void RetrieveFanTitle(int fanControlIndex, out string fanControlTitle, out int temperatureInIndex) {
            ISmartGuardianFanControlCoordinateSystem                moduleForCPUFan4SpeedandTemperature       = null;

            const SensorTypes   VAL_SENSORT_TYPE = SensorTypes.Fan;

            fanControlTitle     = string.Empty;
            temperatureInIndex  = VAL_INVALID;

            moduleForCPUFan4SpeedandTemperature = RetrieveModuleInterface();
            if(null == moduleForCPUFan4SpeedandTemperature) return;
            if(false == moduleForCPUFan4SpeedandTemperature.IsSupported) return;

            moduleForCPUFan4SpeedandTemperature.GetTemperatureInputSelection(fanControlIndex, out temperatureInIndex);
            moduleForCPUFan4SpeedandTemperature.GetSensorTitle(VAL_SENSORT_TYPE, fanControlIndex, out fanControlTitle);
        }

        private void RetrieveSensorTitle(Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes sensorType, int sensorIndex, out string sensorTitle) {
            ISmartGuardianFanControlCoordinateSystem                module       = null;

            sensorTitle         = string.Empty;

            module = RetrieveModuleInterface();
            if(null == module) return;
            if(false == module.IsSupported) return;

            module.GetSensorTitle(sensorType, sensorIndex, out sensorTitle);
        }

        /// <summary>
        /// One title per hardware fan channel, in channel order; an unsupported or missing module
        /// leaves the list empty.
        /// </summary>
        private void RetrieveFanTitle(ref List<string> pCurrentFanTitles) {
            ISmartGuardianFanControlCoordinateSystem                moduleForCPUFan4SpeedandTemperature       = null;

            int         fanControlCount     = 0;
            string      subFanTitle         = string.Empty;

            if(null == pCurrentFanTitles) return;
            if(pCurrentFanTitles.Count > 0) pCurrentFanTitles.Clear();

            moduleForCPUFan4SpeedandTemperature = RetrieveModuleInterface();
            if(null == moduleForCPUFan4SpeedandTemperature) return;
            if(false == moduleForCPUFan4SpeedandTemperature.IsSupported) return;

            fanControlCount = moduleForCPUFan4SpeedandTemperature.HardwareInfo.FanControlCount;

            for(int fanControlIndex = 0; fanControlIndex < fanControlCount; fanControlIndex++) {

                moduleForCPUFan4SpeedandTemperature.GetSensorTitle(SensorTypes.Fan, fanControlIndex, out subFanTitle);

                pCurrentFanTitles.Add(subFanTitle);
            }

        }

        /// <summary>
        /// Copies the first fanConfigCount titles when there are at least that many. Example: 6
        /// titles with 4 configs yields titles 0 to 3, while 4 titles with 6 configs leaves
        /// finalCount at 0 and the list empty.
        /// </summary>
        private void RetrieveFanTitle(
            int fanConfigCount,
            List<string>    sourceFanTitles,
            ref List<string>    destinationFanTitles
        ) {
            int     sourceFanTitleCount = 0;

            int     finalCount          = 0;

            if(null == destinationFanTitles) return;
            if(destinationFanTitles.Count > 0) destinationFanTitles.Clear();
            if(null == sourceFanTitles || sourceFanTitles.Count == 0) return;

            sourceFanTitleCount = sourceFanTitles.Count;

            if(fanConfigCount == 0) return;

            if(fanConfigCount == sourceFanTitleCount) {
                finalCount = fanConfigCount;
            }
            else if(fanConfigCount < sourceFanTitleCount) {
                finalCount = fanConfigCount;
            }

            if(finalCount == 0) return;
            for(int fanControlIndex = 0; fanControlIndex < finalCount; fanControlIndex++) {
                destinationFanTitles.Add(sourceFanTitles[fanControlIndex]);
            }

        }

        /// <summary>
        /// Reads every channel's current curve into a new set per channel. The output is cleared
        /// only after the module checks pass, so callers pass a fresh list.
        /// </summary>
        private void RetrieveFanSettingsFromSIO(ref List<SmartFanDataPointSet> pCurrentConfigs) {
            ISmartGuardianFanControlCoordinateSystem                moduleForCPUFan4SpeedandTemperature       = null;

            int                         fanControlCount     = 0;

            moduleForCPUFan4SpeedandTemperature = RetrieveModuleInterface();
            if(null == moduleForCPUFan4SpeedandTemperature) return;
            if(false == moduleForCPUFan4SpeedandTemperature.IsSupported) return;

            if(null == pCurrentConfigs) return;
            if(pCurrentConfigs.Count > 0) pCurrentConfigs.Clear();

            fanControlCount     = moduleForCPUFan4SpeedandTemperature.HardwareInfo.FanControlCount;
            for(int fanControlIndex = 0; fanControlIndex < fanControlCount; fanControlIndex++) {

                SmartFanDataPointSet            newConfig           = new SmartFanDataPointSet();

                moduleForCPUFan4SpeedandTemperature.Get(fanControlIndex, ref newConfig);

                pCurrentConfigs.Add(newConfig);
            }
        }

        /// <summary>
        /// Takes the first fan-speed reading and the third temperature reading (index 2, used only
        /// when at least three exist); anything missing stays 0. RemotingException is rethrown so
        /// the timer tick can detect a lost service, and other exceptions leave the zeros.
        /// </summary>
        private void RetrieveCPUFan4SpeedAndTemperature(out float pCurrentFanSpeed, out float pCurrentTemperature) {
            ISmartGuardianFanControlCoordinateSystem                moduleForCPUFan4SpeedandTemperature       = null;
            List<float>                                             hwMonitoredTemperature              = null;
            List<float>                                             hwMonitoredFanSpeed                 = null;

            pCurrentFanSpeed    = 0f;
            pCurrentTemperature = 0f;

            moduleForCPUFan4SpeedandTemperature = RetrieveModuleInterface();
            if(null == moduleForCPUFan4SpeedandTemperature) return;
            if(false == moduleForCPUFan4SpeedandTemperature.IsSupported) return;

            try {

                hwMonitoredFanSpeed                 = new List<float>();
                hwMonitoredTemperature              = new List<float>();

                moduleForCPUFan4SpeedandTemperature.GetHardwareMonitorDatas(ref hwMonitoredFanSpeed, ref hwMonitoredTemperature);

                if(hwMonitoredFanSpeed.Count > 0) {
                    pCurrentFanSpeed = hwMonitoredFanSpeed[0];
                }

                if(hwMonitoredTemperature.Count >= 3) {
                    pCurrentTemperature = hwMonitoredTemperature[2];
                }
            }
            catch(System.Runtime.Remoting.RemotingException) {
                throw;
            }
            catch(Exception) {
                // The exception was caused by undistinguished FIC on the system.
            }
        }
        /// <summary>
        /// Searches the FrequencyGHztypes readings for the entry titled Noise Level; a match sets
        /// the value and marks the device as present.
        /// </summary>
        private void RetrieveNoiseLevel(out bool pbDeviceExist, out float pCurrentValue) {
            const string VAL_SENSOR_TITLE_NOISELEVEL = "Noise Level";
            HardwareMonitoredDataCollection newHardwaredMonitoredData = null;
            int indexOfNoise = 0;

            pbDeviceExist = false;
            pCurrentValue = 0f;

            newHardwaredMonitoredData = new HardwareMonitoredDataCollection();
            RetrieveHardwareMonitorDatas(SensorTypes.FrequencyGHztypes, ref newHardwaredMonitoredData);

            // Noise Level - NLevel
            if(newHardwaredMonitoredData.Count == 0) return;
            indexOfNoise = FindData.IndexOf(SensorTypes.FrequencyGHztypes, VAL_SENSOR_TITLE_NOISELEVEL, ref newHardwaredMonitoredData);
            if(indexOfNoise >= 0) {
                pCurrentValue = newHardwaredMonitoredData[indexOfNoise].Value;
                pbDeviceExist = true;
            }
            
        }

        /// <summary>
        /// Reads all monitored sensors into the list, creating the monitor module on first use.
        /// RemotingException propagates to the tick handler; any other failure returns an empty
        /// list.
        /// </summary>
        private void RetrieveHardwareMonitorDatas(ref HardwareMonitoredDataCollection pCurrentHardwareMonitoredDatas) {
            const bool      VAL_CLEAR_OUTPUT        = false;
            const bool      VAL_RENEW_INSTANCE      = false;

            if(null == pCurrentHardwareMonitoredDatas) return;
            if(pCurrentHardwareMonitoredDatas.Count > 0) pCurrentHardwareMonitoredDatas.Clear();

            try {

                if(null == m_hardwareMonitorControlManager) {
                    m_hardwareMonitorControlManager = new Norrano.Engine.EnvironmentControl.HardwareMonitor.HardwareMonitorControlModule();

                    if(m_hardwareMonitorControlManager.SourceType != Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitorSourceTypes.Asynchronous) {
                        m_hardwareMonitorControlManager.Initialize(Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitorSourceTypes.Asynchronous);
                    }
                }

                m_hardwareMonitorControlManager.GetCurrentMonitoredData(ref pCurrentHardwareMonitoredDatas, VAL_CLEAR_OUTPUT, VAL_RENEW_INSTANCE);
            }
            catch(System.Runtime.Remoting.RemotingException) {
                throw;
            }
            catch(Exception) {
                // The exception was caused by undistinguished FIC on the system.
                if(pCurrentHardwareMonitoredDatas.Count > 0) pCurrentHardwareMonitoredDatas.Clear();
            }
        }

        /// <summary>
        /// Same as the full read, but filtered to one sensor type.
        /// </summary>
        private void RetrieveHardwareMonitorDatas(
            Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes targetSensorType, 
            ref HardwareMonitoredDataCollection pCurrentHardwareMonitoredDatas
        ) {
            if(null == pCurrentHardwareMonitoredDatas) return;
            if(pCurrentHardwareMonitoredDatas.Count > 0) pCurrentHardwareMonitoredDatas.Clear();

            try {

                if(null == m_hardwareMonitorControlManager) {
                    m_hardwareMonitorControlManager = new HardwareMonitorControlModule();

                    if(m_hardwareMonitorControlManager.SourceType != Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitorSourceTypes.Asynchronous) {
                        m_hardwareMonitorControlManager.Initialize(Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitorSourceTypes.Asynchronous);
                    }
                }

                m_hardwareMonitorControlManager.GetCurrentMonitoredData(targetSensorType, ref pCurrentHardwareMonitoredDatas);
            }
            catch(System.Runtime.Remoting.RemotingException) {
                throw;
            }
            catch(Exception) {
                // The exception was caused by undistinguished FIC on the system.
                if(pCurrentHardwareMonitoredDatas.Count > 0) pCurrentHardwareMonitoredDatas.Clear();
            }

        }

        /// <summary>
        /// 0 when no supported module exists; callers treat 0 as unknown and skip group-dependent
        /// work.
        /// </summary>
        private void RetrieveGroupNumber(out ulong pMotherboardGroupNumber) {
            ISmartGuardianFanControlCoordinateSystem                moduleForCPUFan4SpeedandTemperature       = null;

            pMotherboardGroupNumber = 0;

            moduleForCPUFan4SpeedandTemperature = RetrieveModuleInterface();
            if(null == moduleForCPUFan4SpeedandTemperature) return;
            if(false == moduleForCPUFan4SpeedandTemperature.IsSupported) return;


            pMotherboardGroupNumber = moduleForCPUFan4SpeedandTemperature.HardwareInfo.GroupNumber;
        }

        /// <summary>
        /// Hardware fan channel count, or 0 without a supported module.
        /// </summary>
        private void RetrieveFanCount(
            out int pCurrentFanCount
        ) {
            ISmartGuardianFanControlCoordinateSystem                moduleForCPUFan4SpeedandTemperature       = null;

            pCurrentFanCount    = 0;

            moduleForCPUFan4SpeedandTemperature = RetrieveModuleInterface();
            if(null == moduleForCPUFan4SpeedandTemperature) return;
            if(false == moduleForCPUFan4SpeedandTemperature.IsSupported) return;

            pCurrentFanCount = moduleForCPUFan4SpeedandTemperature.HardwareInfo.FanControlCount;
        }

        /// <summary>
        /// Applies a preset mode. The preset level's CPU and system curves are fetched, and every
        /// live channel up to the smaller of title count and channel count is switched to Manual
        /// and refilled: CPU-titled channels get the CPU curve and delta, the rest get the system
        /// ones. All live sets are written back, auto-stop is disabled, and the preview shows
        /// channel 0. Returns false for non-preset modes or when no curve is available.
        /// </summary>
        private bool SetupByModeSelection(FanOperateModes newFanOperateMode) {
            bool                            result                  = false;
            SmartFanLevels                  sioFixedModeConfigLevel     = default(SmartFanLevels);
            SmartFanDataPointSet            newConfig                   = null;
            SmartFanDataPointSet            refConfig                   = null;
            List<SmartFanDataPointSet>      fanSioConfigs               = null;
            List<string>                    fanTitles                   = null;

            int fanControlCount     = 0;

            string debugMessage = string.Format("SetupByModeSelection mode = {0}", newFanOperateMode.ToString());

            switch(newFanOperateMode) {
                case FanOperateModes.Fixed:
                case FanOperateModes.QuietBySdsControl:
                case FanOperateModes.ManualByEzSpeedControl:
                    sioFixedModeConfigLevel  = ToLibLevel(newFanOperateMode);
                    RetrieveConfigByLevel(sioFixedModeConfigLevel, out newConfig, out refConfig);
                    break;
                default:
                    break;
            }

            if(null == newConfig) return result;

            fanSioConfigs = new List<SmartFanDataPointSet>();
            RetrieveFanSettingsFromSIO(ref fanSioConfigs);

            fanTitles = new List<string>();
            RetrieveFanTitle(ref fanTitles);

            fanControlCount = fanTitles.Count;
            // Example: 6 titles but 5 live sets limits the rewrite to 5 channels; any channels
            // beyond that are written back unchanged.
            if(fanControlCount > fanSioConfigs.Count)
                fanControlCount = fanSioConfigs.Count;

            for(int fanConfigIndex = 0; fanConfigIndex < fanControlCount; fanConfigIndex++) { // Loop for fan amount

                if(fanSioConfigs[fanConfigIndex].Mode != FanConfigMode.Manual) {
                    fanSioConfigs[fanConfigIndex].Mode  = FanConfigMode.Manual;
                }

                if(fanSioConfigs[fanConfigIndex].DataPoints.Count > 0) {
                    fanSioConfigs[fanConfigIndex].DataPoints.Clear();
                }

                if(FanTextConverter.IsCPU(fanTitles[fanConfigIndex])) {
                    for(int newConfigIndex = 0; newConfigIndex < newConfig.DataPoints.Count; newConfigIndex++) {
                        // Data points are added by reference from the preset curve, not copied.
                        fanSioConfigs[fanConfigIndex].DataPoints.Add(newConfig.DataPoints[newConfigIndex]);
                    }
                    if(fanSioConfigs[fanConfigIndex].DeltaTemperature != newConfig.DeltaTemperature) {
                        fanSioConfigs[fanConfigIndex].DeltaTemperature = newConfig.DeltaTemperature;
                    }
                }
                else {
                    for(int newConfigIndex = 0; newConfigIndex < refConfig.DataPoints.Count; newConfigIndex++) {
                        fanSioConfigs[fanConfigIndex].DataPoints.Add(refConfig.DataPoints[newConfigIndex]);
                    }
                    if(fanSioConfigs[fanConfigIndex].DeltaTemperature != refConfig.DeltaTemperature) {
                        fanSioConfigs[fanConfigIndex].DeltaTemperature = refConfig.DeltaTemperature;
                    }
                }
            }

            if(fanSioConfigs.Count > 0) {
                Refresh4FanPreviewPanel(fanSioConfigs[0]);
            }

            UpdateFanSettingInSIO(fanSioConfigs);

            DisableFanAutoStop();

            result = true;
            return result;
        }
        /// <summary>
        /// Maps menu modes to library levels: Fixed to Silent, QuietBySdsControl to Advanced,
        /// ManualByEzSpeedControl to Single4Users, and anything else to Balance.
        /// </summary>
        private SmartFanLevels ToLibLevel(FanOperateModes newFanOperateMode) {
            SmartFanLevels result = default(SmartFanLevels);
            switch(newFanOperateMode) {
                case FanOperateModes.Fixed:
                    result = SmartFanLevels.Silent;
                    break;
                case FanOperateModes.QuietBySdsControl:
                    result = SmartFanLevels.Advanced;
                    break;
                case FanOperateModes.ManualByEzSpeedControl:
                    result = SmartFanLevels.Single4Users;
                    break;
                default:
                    result = SmartFanLevels.Balance;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Writes set i to channel i for every entry in the list; skipped when there is no
        /// supported module or no sets.
        /// </summary>
        private void UpdateFanSettingInSIO(
            List<SmartFanDataPointSet> newConfigs
        ) {
            ISmartGuardianFanControlCoordinateSystem                module       = null;
            int         fanControlCount     = 0;

            module = RetrieveModuleInterface();
            if(null == module) return;
            if(false == module.IsSupported) return;

            if(null == newConfigs || newConfigs.Count == 0) return;

            fanControlCount = newConfigs.Count;

            for(int fanIndex = 0; fanIndex < fanControlCount; fanIndex++) {
                module.Set(fanIndex, newConfigs[fanIndex]);
            }

        }

        /// <summary>
        /// Writes one channel's curve, ignoring null or empty curves, then writes its temperature
        /// input only for a non-negative index. Example: -2 or -1 leave the input as it is, while 3
        /// selects input 3.
        /// </summary>
        private void UpdateFanSettingInSIO(int fanControlIndex, SmartFanDataPointSet newConfig, int newTemperatureInIndex) {
            ISmartGuardianFanControlCoordinateSystem                                module              = null;
            int                                                                     tempIndex           = 0;

            module = RetrieveModuleInterface();
            if(null == module) return;
            if(false == module.IsSupported) return;

            if(null == newConfig || newConfig.DataPoints.Count == 0) return;

            // update fan speed data
            module.Set(fanControlIndex, newConfig);

            // when the index of newTemperatureInIndex is negative, the function will skip it
            if(VAL_SKIP_TEMPERATURE_INPUT_INDEX != newTemperatureInIndex && newTemperatureInIndex >= 0) {

                module.GetTemperatureInputSelection(fanControlIndex, out tempIndex);
                module.SetTemperatureInputSelection(fanControlIndex, newTemperatureInIndex);

            }

        }

        /// <summary>
        /// Converts each fan config to an auto-stop setting and writes them all; returns false for
        /// null or empty input.
        /// </summary>
        private bool EnableFanAutoStop(List<CoordinateSystemDepositary.SmartFanDataPointConfig> newConfigs) {
            bool        result                      = false;
            List<AutoFanStopConfig>      newAutoFanStopConfig        = null;

            if(null == newConfigs || newConfigs.Count == 0) return result;

            newAutoFanStopConfig        = new List<AutoFanStopConfig>();
            FanDataConverter.ToAutoFanStopConfig(newConfigs, ref newAutoFanStopConfig);
            result = EnableFanAutoStop(newAutoFanStopConfig);
            return result;
        }

        private bool EnableFanAutoStop(List<AutoFanStopConfig> newConfigs) {
            bool        result                  = false;

            // False for null or empty input; otherwise the wrapper's Write result.
            if(null == newConfigs || newConfigs.Count == 0) return result;

            result = FanAutoStopWrapper.Instance.Write(newConfigs);

            return result;
        }

        /// <summary>
        /// Clones every auto-stop setting, turning enabled ones off and resetting their minimum
        /// temperature to 0. Returns true without writing when none was enabled, false when the
        /// wrapper holds no settings, and the write result otherwise.
        /// </summary>
        private bool DisableFanAutoStop() {
            const int   VAL_DEFAULT_HARDWARE_DEADZONE       = 0;
            bool result = false;

            FanAutoStopWrapper                              newAutoFanStopWrapper   = null;
            List<AutoFanStopConfig>                         newAutoFanStopConfig    = null;

            bool        bAnyChanged                         = false;

            newAutoFanStopWrapper   = FanAutoStopWrapper.Instance;

            newAutoFanStopConfig    = new List<AutoFanStopConfig>();
            for(int ConfigIndex = 0; ConfigIndex < newAutoFanStopWrapper.Configures.Count; ConfigIndex++) {
                AutoFanStopConfig    newData    = null;
                newData = (AutoFanStopConfig)newAutoFanStopWrapper.Configures[ConfigIndex].Clone();

                if(newData.IsEnabled) {
                    newData.IsEnabled                      = false; // NORMAL or QUIET, AFS修改成 disable
                    newData.TemperatureInputConfig.MinimumValue     = VAL_DEFAULT_HARDWARE_DEADZONE;

                    if(false == bAnyChanged)
                        bAnyChanged = true;
                }

                newAutoFanStopConfig.Add(newData);
            }

            if(newAutoFanStopConfig.Count == 0) return result;

            if(false == bAnyChanged) {
                result = true;
                return result;
            }

            result = newAutoFanStopWrapper.Write(newAutoFanStopConfig);
            return result;
        }

        private void RefreshFanAutoStopBuffer() {
            // Reloads the wrapper's cached settings.
            FanAutoStopWrapper.Instance.Refresh();
        }
        #endregion Fan Control
        #region SysInfo
        /// <summary>
        /// Creates the system info manager once; a constructor that throws yields false.
        /// </summary>
        private bool InitSystemInfoObject() {
            bool result = true;
            if(null != m_systemInfoManager) return result;

            try {
                m_systemInfoManager     = new SystemInfoManagement();
                result                  = true;
            }
            catch(Exception) {
                result  = false;
            }

            return result;
        }

        private void RetrieveMotherboardInfo(out MotherboardInfo pCurrentMotherboardInfo) {
            pCurrentMotherboardInfo = null;

            // Created on demand; pCurrentMotherboardInfo stays null unless GetMotherboardInfo sets
            // it.
            if(null == m_systemInfoManager)
                m_systemInfoManager = new SystemInfoManagement();

            m_systemInfoManager.GetMotherboardInfo(out pCurrentMotherboardInfo);
        }
        #endregion SysInfo

        #region Profile Index
        private void InitProfileIndexTable() {
            // Created once, with the app type used by every store in this control.
            if(null != m_profileManager) return;
            m_profileManager = new ICFunctionPreference<CoordinateSystemDepositary.SmartFanDataPointConfig>(ICAPPTypes.EasyTune);
        }

        /// <summary>
        /// Clears the output before reading; without a store, the result is an empty list.
        /// </summary>
        private void RetrieveProfileIndexTable(ref List<ICFileInfoIndex> pUserConfiguration) {
            if(null == pUserConfiguration) return;
            if(pUserConfiguration.Count > 0) {
                pUserConfiguration.Clear();
            }

            if(null == m_profileManager) return;
            m_profileManager.Read(ref pUserConfiguration);
        }

        /// <summary>
        /// Saves a new index entry with its configs; returns false for empty configs or a missing
        /// store.
        /// </summary>
        private bool AddNewProfileIndexTable(ICFileInfoIndex newFileInfoIndex, List<CoordinateSystemDepositary.SmartFanDataPointConfig> newConfigs) {
            bool        result = false;

            if(null == newConfigs || newConfigs.Count == 0) return result;
            if(null == m_profileManager) return result;

            result = m_profileManager.Add(newFileInfoIndex, newConfigs);

            return result;
        }

        /// <summary>
        /// Saves configs under targetFileInfoIndex, skipping the write only when the target is the
        /// selected entry and its stored configs equal the new ones. Returns false when the index
        /// is empty or nothing is selected. A non-empty index implies m_profileManager exists,
        /// since RetrieveProfileIndexTable returns an empty list without it.
        /// </summary>
        private bool UpdateProfileIndexTable(
            ICFileInfoIndex                     targetFileInfoIndex,
            List<CoordinateSystemDepositary.SmartFanDataPointConfig>   newConfigs
        ) {
            bool result = false;

            List<ICFileInfoIndex>     newGroupIndexTable      = null;

            int     selGroupIndex           = 0;

            List<CoordinateSystemDepositary.SmartFanDataPointConfig>   originalConfigs = null;

            bool    bSelectGroup            = false;

            newGroupIndexTable = new List<ICFileInfoIndex>();
            RetrieveProfileIndexTable(ref newGroupIndexTable);

            if(newGroupIndexTable.Count == 0) return result;

            selGroupIndex = ICFileInfoIndex.IndexOfSelection(newGroupIndexTable);
            if(-1 == selGroupIndex) return result;

            bSelectGroup = newGroupIndexTable[selGroupIndex].Equals(targetFileInfoIndex);

            originalConfigs = new List<CoordinateSystemDepositary.SmartFanDataPointConfig>();
            result      = m_profileManager.ReadProfile(targetFileInfoIndex, ref originalConfigs);

            if(result) {
                if(false == CheckDifferent(originalConfigs, newConfigs)) {
                    // 檔案不變且 target 是已經被作用的檔案索引時，不需要重新寫入。
                    if(bSelectGroup) {
                        result = true;
                        return result;
                    }
                }
            }

            result      = m_profileManager.Add(targetFileInfoIndex, newConfigs);

            return result;
        }

        /// <summary>
        /// Removes every listed group, then marks currentItem as selected and saves it; the result
        /// is that save's result.
        /// </summary>
        private bool RemoveProfileIndexTable(ICFileInfoIndex currentItem, IList<ICFileInfoIndex> removeItems) {
            bool            result          = false;

            if(null == currentItem || null == removeItems || removeItems.Count == 0) return result;

            if(null == m_profileManager) return result;

            foreach(ICFileInfoIndex removeItem in removeItems) {
                m_profileManager.RemoveGroup(removeItem);
            }

            currentItem.IsSelected = true;

            result      = m_profileManager.UpdateGroup(currentItem);
            return result;
        }

        /// <summary>
        /// Removes every listed group and returns true; initialization uses it when the stored
        /// identity has changed.
        /// </summary>
        private bool RemoveProfileIndexTable(IList<ICFileInfoIndex> removeItems) {
            bool            result          = false;

            if(null == removeItems || removeItems.Count == 0) return result;

            if(null == m_profileManager) return result;

            foreach(ICFileInfoIndex removeItem in removeItems) {
                m_profileManager.RemoveGroup(removeItem);
            }

            result      = true;
            return result;
        }

        /// <summary>
        /// Saves the entry's changed fields; m_profileManager must already exist.
        /// </summary>
        private bool UpdateDescription4ProfileIndexTable(ICFileInfoIndex targetItem) {
            bool result = false;

            if(null == targetItem) return result;

            result = m_profileManager.UpdateGroup(targetItem);
            return result;
        }

        private bool CopyProfileIndexTable(ICFileInfoIndex sourceItem, ICFileInfoIndex destinationItem) {
            bool        result      = false;

            if(null == sourceItem || null == destinationItem) return result;
            if(null == m_profileManager) return result;

            // 複製 index item
            result = m_profileManager.CopyGroup(sourceItem, destinationItem);
            return result;
        }

        /// <summary>
        /// Reads the selected profile's configs; when nothing is selected, the list stays empty.
        /// </summary>
        private void RetrieveProfile(List<ICFileInfoIndex> sourceValue, ref List<CoordinateSystemDepositary.SmartFanDataPointConfig> destinationValue) {
            int         sourceGroupIndex            = 0;

            if(null == destinationValue) return;
            if(destinationValue.Count > 0) destinationValue.Clear();
            if(null == sourceValue || sourceValue.Count == 0) return;

            sourceGroupIndex        = ICFileInfoIndex.IndexOfSelection(sourceValue);
            if(sourceGroupIndex < 0) return;

            RetrieveProfileConfig(sourceValue[sourceGroupIndex], ref destinationValue);
        }

        /// <summary>
        /// Clears the output, then reads the profile; returns false when the store is missing or
        /// the read fails.
        /// </summary>
        private bool RetrieveProfileConfig(ICFileInfoIndex newFileInfoIndex, ref List<CoordinateSystemDepositary.SmartFanDataPointConfig> pOriginalConfigs) {
            bool        result = false;

            if(null == pOriginalConfigs) return result;
            if(pOriginalConfigs.Count > 0) pOriginalConfigs.Clear();

            if(null == m_profileManager) return result;

            result      = m_profileManager.ReadProfile(newFileInfoIndex, ref pOriginalConfigs);

            return result;
        }

        /// <summary>
        /// True when either list is null or empty, the counts differ, or any pair is unequal by
        /// Equals. For example, two 4-fan lists that match entry by entry give false.
        /// </summary>
        private bool CheckDifferent(List<CoordinateSystemDepositary.SmartFanDataPointConfig> originalConfigs, List<CoordinateSystemDepositary.SmartFanDataPointConfig> newConfigs) {
            bool        result              = true;
            int         originalAmount      = 0;
            int         newAmount           = 0;

            if(null == originalConfigs || originalConfigs.Count == 0) return result;
            originalAmount  = originalConfigs.Count;

            if(null == newConfigs || newConfigs.Count == 0) return result;
            newAmount       = newConfigs.Count;

            if(originalAmount != newAmount) return result;

            result  = false;
            for(int fanIndex = 0; fanIndex < originalAmount; fanIndex++) {
                if(!(originalConfigs[fanIndex].Equals(newConfigs[fanIndex]))){
                    result = true;
                    break;
                }
            }

            return result;
        }


        /// <summary>
        /// Convenience overload that reads the group number from the module first.
        /// </summary>
        private bool CheckAnyExternalTemperatureInProfileConfig(
            List<CoordinateSystemDepositary.SmartFanDataPointConfig>    targetValue
        ) {
            ulong   hwGroupNumber   = 0;

            RetrieveGroupNumber(out hwGroupNumber);
            return CheckAnyExternalTemperatureInProfileConfig(hwGroupNumber, targetValue);
        }

        /// <summary>
        /// True when some fan located on the second Super I/O channel uses the temperature input of
        /// the first graphics device. False for group 0, an empty list, or when the converter has
        /// no such input (-1).
        /// </summary>
        private bool CheckAnyExternalTemperatureInProfileConfig(
            ulong motherboardGroupNumber,
            List<CoordinateSystemDepositary.SmartFanDataPointConfig>    targetValue
        ) {
            bool    result              = false;
            int     destTemperature     = -1;
            int     count               = 0;

            if(0 == motherboardGroupNumber) return result;
            if(null == targetValue || targetValue.Count == 0) return result;

            count               = targetValue.Count;

            destTemperature =   SmartFanMultiCurveConfigConverter.ToTemperatureInputSelection(Norrano.EnvironmentControl.Common.ProductDeviceTypes.Graphics, 0);
            if(destTemperature == -1) return result;

            Norrano.SIV.UnifiedManagement.CoolingDevice.Fan.ControlFanChipAssistant    newFanAssistant     = Norrano.SIV.UnifiedManagement.CoolingDevice.Fan.ControlFanChipAssistant.CreateInstance(motherboardGroupNumber);
            {
                SuperIoChannelLocations  sioChipLocation    = SuperIoChannelLocations.Unknown;

                for(int fanIndex = 0; fanIndex < count; fanIndex++) {

                    newFanAssistant.GetLocation(fanIndex, out sioChipLocation);
                    if(sioChipLocation == SuperIoChannelLocations.SuperIO2 &&
                        targetValue[fanIndex].TemperatureInputSelection == destTemperature) {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Moves the first fan on the second Super I/O channel that uses the graphics temperature
        /// input to the last temperature input, for example index 6 when the chip has 7 inputs, and
        /// returns after that fan. Only the in-memory list changes.
        /// </summary>
        private void ChangeExternalTemperature2SystemInProfileConfig(
            ulong motherboardGroupNumber,
            ref List<CoordinateSystemDepositary.SmartFanDataPointConfig>    targetValue
        ) {
            int     targetTemperatureIndex  = -1;
            int     count                   = 0;
            int     systemTemperatureIndex  = -1;

            Norrano.SIV.UnifiedManagement.CoolingDevice.Fan.ControlFanChipAssistant    newFanAssistant     = null;
            Norrano.SIV.UnifiedManagement.SuperIoChannelLocations                      sioChipLocation     = SuperIoChannelLocations.Unknown;

            if(0 == motherboardGroupNumber) return;
            if(null == targetValue || targetValue.Count == 0) return;

            count                       = targetValue.Count;

            targetTemperatureIndex =   SmartFanMultiCurveConfigConverter.ToTemperatureInputSelection(Norrano.EnvironmentControl.Common.ProductDeviceTypes.Graphics, 0);
            if(targetTemperatureIndex == -1) return;

            newFanAssistant                     = ControlFanChipAssistant.CreateInstance(motherboardGroupNumber);
            systemTemperatureIndex = newFanAssistant.HardwareInfo.TemperatureInputCount - 1;

            if(systemTemperatureIndex == -1) return;

            for(int fanIndex = 0; fanIndex < count; fanIndex++) {

                newFanAssistant.GetLocation(fanIndex, out sioChipLocation);
                if(sioChipLocation == SuperIoChannelLocations.SuperIO2 &&
                    targetValue[fanIndex].TemperatureInputSelection == targetTemperatureIndex) {
                    
                    // 切換為 System 溫度來源
                    targetValue[fanIndex].TemperatureInputSelection = systemTemperatureIndex;

                    return;
                }
            }
        }

        /// <summary>
        /// Creates the mode store on demand and throws NotSupportedException when it is
        /// unsupported, even for Unknown. Unknown and an unchanged mode write nothing.
        /// </summary>
        private void UpdateSetupModeInFile(FanOperateModes newSetupMode) {
            MB.TORDARA.EZTune.Utilities.Fan.FanModeConfig   newFanModeConfig        = null;
            MB.TORDARA.EZTune.Utilities.Fan.FanModeConfig   newFanModeConfig4set    = null;


            if(null == m_profileModeManager) m_profileModeManager = new ICFunctionModePreference<MB.TORDARA.EZTune.Utilities.Fan.FanModeConfig>(ICAPPTypes.EasyTune);
            if(false == m_profileModeManager.IsSupported) throw new NotSupportedException(); // Should not be run.

            if(newSetupMode == FanOperateModes.Unknown) return;

            newFanModeConfig    = new MB.TORDARA.EZTune.Utilities.Fan.FanModeConfig();
            m_profileModeManager.Read(ref newFanModeConfig);


            if(newFanModeConfig.Mode == newSetupMode) return; // 沒改變時，程式不動作

            newFanModeConfig4set    = new MB.TORDARA.EZTune.Utilities.Fan.FanModeConfig(){ Mode = newSetupMode};
            m_profileModeManager.Write(newFanModeConfig4set);
        }

        /// <summary>
        /// Unknown is returned unless the read sets another mode; callers treat Unknown as first
        /// use.
        /// </summary>
        private void RetrieveSetupModeInFile(out FanOperateModes pOriginalSetupMode) {
            MB.TORDARA.EZTune.Utilities.Fan.FanModeConfig   newFanModeConfig        = null;

            pOriginalSetupMode  = FanOperateModes.Unknown;

            if(null == m_profileModeManager) m_profileModeManager = new ICFunctionModePreference<MB.TORDARA.EZTune.Utilities.Fan.FanModeConfig>(ICAPPTypes.EasyTune);
            if(false == m_profileModeManager.IsSupported) throw new NotSupportedException(); // Should not be run.

            newFanModeConfig = new MB.TORDARA.EZTune.Utilities.Fan.FanModeConfig();
            m_profileModeManager.Read(ref newFanModeConfig);

            pOriginalSetupMode = newFanModeConfig.Mode;
        }

        /// <summary>
        /// True when a known mode differs from the stored one; Unknown returns false without
        /// reading.
        /// </summary>
        private bool CheckChangedSetupModeInFile(FanOperateModes currentSetupMode) {
            bool            result              = false;

            MB.TORDARA.EZTune.Utilities.Fan.FanModeConfig   newFanModeConfig        = null;

            if(currentSetupMode == FanOperateModes.Unknown) return result;

            if(null == m_profileModeManager) m_profileModeManager = new ICFunctionModePreference<MB.TORDARA.EZTune.Utilities.Fan.FanModeConfig>(ICAPPTypes.EasyTune);
            if(false == m_profileModeManager.IsSupported) throw new NotSupportedException(); // Should not be run.

            newFanModeConfig    = new MB.TORDARA.EZTune.Utilities.Fan.FanModeConfig();
            m_profileModeManager.Read(ref newFanModeConfig);

            result = !(newFanModeConfig.Mode == currentSetupMode);
            return result;
        }

        /// <summary>
        /// Created once, with JSON format under the location key.
        /// </summary>
        private void InitFanPositionInFile() {
            if(null == m_profilePositionManager) {
                m_profilePositionManager = new ICFunctionModePreference<List<FanPositions>>(ICAPPTypes.EasyTune, ICDataFormats.Json, "location");
            }
        }

        /// <summary>
        /// Marks fan 0 as Processor and the rest as Unknown; for example, 3 configs give Processor,
        /// Unknown, Unknown, and empty configs give an empty list.
        /// </summary>
        private void GenerateFanPositionInFile(List<CoordinateSystemDepositary.SmartFanDataPointConfig> sourceConfigs, ref List<FanPositions> pCurrenFanPositionTable) {
            int         fanAmount       = 0;

            if(null == pCurrenFanPositionTable) return;
            if(pCurrenFanPositionTable.Count > 0) pCurrenFanPositionTable.Clear();

            if(null == sourceConfigs || sourceConfigs.Count == 0) return;

            fanAmount = sourceConfigs.Count;

            for(int fanIndex = 0; fanIndex < fanAmount; fanIndex++) {
                if(fanIndex == 0) {
                    pCurrenFanPositionTable.Add(FanPositions.Processor);
                }
                else {
                    pCurrenFanPositionTable.Add(FanPositions.Unknown);
                }
            }
        }

        /// <summary>
        /// Cleared first; a missing or unsupported store leaves it empty.
        /// </summary>
        private void RetrieveFanPositionInFile(ref List<FanPositions> pCurrenFanPositionTable) {
            if(null == pCurrenFanPositionTable) return;
            if(pCurrenFanPositionTable.Count > 0) pCurrenFanPositionTable.Clear();

            if(null == m_profilePositionManager || false == m_profilePositionManager.IsSupported) return;
            m_profilePositionManager.Read(ref pCurrenFanPositionTable);
        }

        /// <summary>
        /// Writes only when the stored list differs in length or in any element; an empty input or
        /// a missing store writes nothing.
        /// </summary>
        private void UpdateFanPositionInFile(List<FanPositions> newFanPositionTable) {
            List<FanPositions>      cmpFanPositionTable     = null;
            int                     fanAmount               = 0;
            bool                    bDefinationSame         = true;

            if(null == newFanPositionTable || newFanPositionTable.Count == 0) return;

            if(null == m_profilePositionManager || false == m_profilePositionManager.IsSupported) return;

            fanAmount               = newFanPositionTable.Count;
            bDefinationSame         = false;

            cmpFanPositionTable      = new List<FanPositions>();
            m_profilePositionManager.Read(ref cmpFanPositionTable);

            if(cmpFanPositionTable.Count > 0 && cmpFanPositionTable.Count == fanAmount) {
                bDefinationSame = true;
                for(int fanIndex = 0; fanIndex < fanAmount; fanIndex++) {

                    if(newFanPositionTable[fanIndex] != cmpFanPositionTable[fanIndex]) {
                        bDefinationSame = false;
                        break;
                    }
                }
            }

            if(bDefinationSame) return;
            m_profilePositionManager.Write(newFanPositionTable);
        }
        #endregion Profile Index


        #region Fan Depositary

        /// <summary>
        /// Picks the profile modulator for the generation: T5_2 gets the multi-curve modulator,
        /// V5_2 gets a coordinate-system one chosen by processor vendor, and other generations get
        /// null, which makes the curve helpers return null. A new object is created on every call.
        /// </summary>
        private object RetrieveProfileModulatorObject() {
            object                      result          = null;
            FanControlGenerations       newFanGeneration = FanControlGenerations.Unknown;

            Norrano.Processor.ProcessorVendors processorVendor = Norrano.Processor.ProcessorVendors.Intel;
            uint  cpuSignature = 0;

            RetrieveFanGeneration(out newFanGeneration);
            switch(newFanGeneration) {
                case FanControlGenerations.T5_2:
                    result = new SmartFanMultiCurveConfigProfileModulatorEx();
                    break;
                case FanControlGenerations.V5_2:

                    Norrano.Processor.ProcessorInterpretor.GetManuature(out processorVendor, out cpuSignature);

                    switch(processorVendor) {
                        case Norrano.Processor.ProcessorVendors.AMD:
                            result = RetrieveProfileModulatorObject4AmdGen3(cpuSignature);
                            break;
                        default:
                            result = new SmartFanCoordinateSystemProfileModulatorEx();
                            break;
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// The socket type parsed from the CPU signature decides: the matching socket gets its
        /// socket-specific modulator, and any other socket gets the general coordinate-system
        /// modulator.
        /// </summary>
        private object RetrieveProfileModulatorObject4AmdGen3(uint cpuSignature) {
            object result = null;

            Norrano.Processor.Amd.AmdCodeNames cpuCodeName    = Norrano.Processor.Amd.AmdCodeNames.Unknown;
            Norrano.Processor.Amd.AmdSocketTypes cpuSocketType  = Norrano.Processor.Amd.AmdSocketTypes.Unknown;
            Norrano.Processor.Amd.AmdCPUParser.ToCodeName(cpuSignature, out cpuCodeName, out cpuSocketType);
            if(cpuSocketType == Norrano.Processor.Amd.AmdSocketTypes.AM5) {
                result = new AmdAm5SmartFanCoordinateSystemProfileModulator();
            }
            else {
                result = new SmartFanCoordinateSystemProfileModulatorEx();
            }
            return result;
        }

        /// <summary>
        /// Reads the user's default levels from FanDefaultModeSwitch, falling back to Silent and
        /// Balance when it has no instance. Fetches the CPU curve under FanUsageTypes.System and
        /// the system curve under Anotherparts, with deltas 3 and 1. Both outputs stay null without
        /// a modulator.
        /// </summary>
        private void RetrieveDefaultConfig(
            out SmartFanDataPointSet cpuFanConfig,
            out SmartFanDataPointSet systemFanConfig
        ) {
            ISmartFanCoordinateSystemProfile            newFanProfile       = null;

            SmartFanLevels  osLevel                     = SmartFanLevels.Silent;
            SmartFanLevels  bmcLevel                    = SmartFanLevels.Balance;

            cpuFanConfig      = null;
            systemFanConfig   = null;

            newFanProfile = RetrieveProfileModulatorObject() as ISmartFanCoordinateSystemProfile;
            if(null == newFanProfile) return;

            FanDefaultModeSwitch    newPersonalLevelManager = FanDefaultModeSwitch.Instance;

            if(null != newPersonalLevelManager) {
                osLevel     = newPersonalLevelManager.CpuLevel;
                bmcLevel    = newPersonalLevelManager.SystemLevel;
            }

            newFanProfile.GetProfile(osLevel, FanUsageTypes.System, out cpuFanConfig);
            newFanProfile.GetProfile(bmcLevel, FanUsageTypes.Anotherparts, out systemFanConfig);

            cpuFanConfig.DeltaTemperature       = VAL_DEFAULT_DELTATEMPERATURE;
            systemFanConfig.DeltaTemperature    = VAL_DEFAULT_DELTATEMPERATURE_EX; // 固定值 1
        }

        /// <summary>
        /// Like RetrieveDefaultConfig, but with one given level for both curves.
        /// </summary>
        private void RetrieveConfigByLevel(
            SmartFanLevels newLevel, 
            out SmartFanDataPointSet cpuFanConfig, 
            out SmartFanDataPointSet systemFanConfig
        ) {
            ISmartFanCoordinateSystemProfile            newFanProfile       = null;

            cpuFanConfig        = null;
            systemFanConfig     = null;

            newFanProfile = RetrieveProfileModulatorObject() as ISmartFanCoordinateSystemProfile;
            if(null == newFanProfile) return;

            newFanProfile.GetProfile(newLevel, FanUsageTypes.System, out cpuFanConfig);
            newFanProfile.GetProfile(newLevel, FanUsageTypes.Anotherparts, out systemFanConfig);

            cpuFanConfig.DeltaTemperature       = VAL_DEFAULT_DELTATEMPERATURE;
            systemFanConfig.DeltaTemperature    = VAL_DEFAULT_DELTATEMPERATURE_EX; // 固定值 1
        }

        /// <summary>
        /// Converts each default curve to workload-temperature pairs and back into a Manual data
        /// point list on a clone, with delta 1 for both; the default checks compare against this
        /// form. A null source curve leaves its output null.
        /// </summary>
        private void RetrieveDefaultConfigEx(
            out SmartFanDataPointSet cpuFanConfig,
            out SmartFanDataPointSet systemFanConfig
        ) {
            const FanConfigMode configModeType = FanConfigMode.Manual;

            SmartFanDataPointSet capabilityCpuFanConfig         = null;
            SmartFanDataPointSet capabilitySystemFanConfig      = null;

            List<WorkloadTemperaturePair>   newPairValue = null;

            cpuFanConfig        = null;
            systemFanConfig     = null;

            RetrieveDefaultConfig(out capabilityCpuFanConfig, out capabilitySystemFanConfig);

            newPairValue = new List<WorkloadTemperaturePair>();

            if(null != capabilityCpuFanConfig) {
                WorkloadTemperaturePairConverter.To(configModeType, capabilityCpuFanConfig, true, ref newPairValue);
                cpuFanConfig = (SmartFanDataPointSet)capabilityCpuFanConfig.Clone();
                cpuFanConfig.DataPoints.Clear();
                WorkloadTemperaturePairConverter.To(configModeType, newPairValue, ref cpuFanConfig);
                cpuFanConfig.DeltaTemperature        = VAL_DEFAULT_DELTATEMPERATURE_EX;
            }

            if(null != capabilitySystemFanConfig) {
                newPairValue.Clear();
                WorkloadTemperaturePairConverter.To(configModeType, capabilitySystemFanConfig, false, ref newPairValue);
                systemFanConfig = (SmartFanDataPointSet)capabilitySystemFanConfig.Clone();
                systemFanConfig.DataPoints.Clear();
                WorkloadTemperaturePairConverter.To(configModeType, newPairValue, ref systemFanConfig);

                systemFanConfig.DeltaTemperature     = VAL_DEFAULT_DELTATEMPERATURE_EX; // 固定值 1
            }
        }

        /// <summary>
        /// Level-based version of RetrieveDefaultConfigEx.
        /// </summary>
        private void RetrieveConfigByLevelEx(
            SmartFanLevels newLevel, 
            out SmartFanDataPointSet cpuFanConfig, 
            out SmartFanDataPointSet systemFanConfig
        ){
            const FanConfigMode configModeType = FanConfigMode.Manual;

            SmartFanDataPointSet capabilityCpuFanConfig         = null;
            SmartFanDataPointSet capabilitySystemFanConfig      = null;

            List<WorkloadTemperaturePair>   newPairValue = null;

            cpuFanConfig        = null;
            systemFanConfig     = null;

            RetrieveConfigByLevel(newLevel, out capabilityCpuFanConfig, out capabilitySystemFanConfig);

            newPairValue = new List<WorkloadTemperaturePair>();

            if(null != capabilityCpuFanConfig) {
                WorkloadTemperaturePairConverter.To(configModeType, capabilityCpuFanConfig, true, ref newPairValue);
                cpuFanConfig = (SmartFanDataPointSet)capabilityCpuFanConfig.Clone();
                cpuFanConfig.DataPoints.Clear();
                WorkloadTemperaturePairConverter.To(configModeType, newPairValue, ref cpuFanConfig);
                cpuFanConfig.DeltaTemperature        = VAL_DEFAULT_DELTATEMPERATURE_EX;
            }

            if(null != capabilitySystemFanConfig) {
                newPairValue.Clear();
                WorkloadTemperaturePairConverter.To(configModeType, capabilitySystemFanConfig, false, ref newPairValue);
                systemFanConfig = (SmartFanDataPointSet)capabilitySystemFanConfig.Clone();
                systemFanConfig.DataPoints.Clear();
                WorkloadTemperaturePairConverter.To(configModeType, newPairValue, ref systemFanConfig);

                systemFanConfig.DeltaTemperature     = VAL_DEFAULT_DELTATEMPERATURE_EX; // 固定值 1
            }

        }

        /// <summary>
        /// Copies the curve and sets Y to 2 on every point except the last. Example: with 4 points,
        /// points 0 to 2 get Y 2 and point 3 is unchanged; fewer than 2 points give null.
        /// </summary>
        private void ToQuietConfig(SmartFanDataPointSet sourceConfig, out SmartFanDataPointSet destinationConfig) {
            int     count   = 0;

            destinationConfig   = null;

            if(null == sourceConfig) return;
            if(sourceConfig.DataPoints.Count == 0) return;

            count = sourceConfig.DataPoints.Count - 1;

            if(count <= 0) return;

            destinationConfig   = (SmartFanDataPointSet)sourceConfig.Clone();

            for(int index = 0; index < count; index++) {
                destinationConfig.DataPoints[index].Y   = 2;
            }

        }

        /// <summary>
        /// Fixed-mode curve from the current modulator; null when none matches.
        /// </summary>
        private void GenerateProfile4FixedMode(out SmartFanDataPointSet destinationValue) {
            ISmartFanCoordinateSystemProfile            newFanProfile       = null;

            destinationValue    = null;

            newFanProfile = RetrieveProfileModulatorObject() as ISmartFanCoordinateSystemProfile;
            if(null == newFanProfile) return;

            newFanProfile.GetFixedModeProfile(out destinationValue);
        }

        /// <summary>
        /// Adds a title for each input from 0 to count minus 1, plus the extra key 32 defined for
        /// CPU. Example: count 3 gives keys 0, 1, 2 and 32; a count of 0 or less gives nothing.
        /// </summary>
        private void RetrieveTemperatureTitle(int temperatureInputCount, ref Dictionary<int, string> destinationPairs) {
            const int temperatureInputIndex4CPU = 32;
            string      temperature4CPU         = string.Empty;

            if(null == destinationPairs) return;
            if(destinationPairs.Count > 0) destinationPairs.Clear();
            if(temperatureInputCount <= 0) return;

            for(int temperatureInputIndex = 0; temperatureInputIndex < temperatureInputCount; temperatureInputIndex++) {

                string temperatureTitle = string.Empty;
                RetrieveTemperatureTitlebyDeviceType(temperatureInputIndex, out temperatureTitle);

                destinationPairs.Add(temperatureInputIndex, temperatureTitle);
            }

            RetrieveTemperatureTitlebyDeviceType(temperatureInputIndex4CPU, out temperature4CPU);
            destinationPairs.Add(temperatureInputIndex4CPU, temperature4CPU);
        }

        /// <summary>
        /// Starts from the title CPU and replaces it with the module's temperature sensor title for
        /// motherboard inputs, or with VGA for graphics inputs; other device types keep CPU.
        /// </summary>
        private void RetrieveTemperatureTitlebyDeviceType(int temperatureInputIndex, out string pTitle) {
            Norrano.EnvironmentControl.Common.ProductDeviceTypes deviceType = Norrano.EnvironmentControl.Common.ProductDeviceTypes.None;

            pTitle = "CPU";
            deviceType = SmartFanMultiCurveConfigConverter.ToProductDeviceType(temperatureInputIndex);

            switch(deviceType) {
                case Norrano.EnvironmentControl.Common.ProductDeviceTypes.Motherboard:
                    RetrieveSensorTitle(Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Temperature, temperatureInputIndex, out pTitle);
                    break;
                case Norrano.EnvironmentControl.Common.ProductDeviceTypes.Graphics:
                    pTitle = "VGA";
                    break;
            }

        }
        #endregion

        #region GPU
        /// <summary>
        /// Requires the GPU sensor launcher to exist and then a video controller reported through
        /// WMI.
        /// </summary>
        private bool CheckGpuCardExist(
            ) {
            bool        result      = false;

            result = GpuSensordLauncher.Exists();
            if(false == result) return result;

            // 確認是否有安裝顯示卡
            result = new WmiVideoControllerCheck().IsAnyExist();

            return result;
        }

        /// <summary>
        /// Reads the graphics card temperature sensors and adds one entry titled VGA for the
        /// hottest sensor, or the only one when there is a single sensor. Exceptions are swallowed,
        /// and the output is cleared only when the caller asks for it.
        /// </summary>
        private void RetrieveGpuHardwareMonitorDatas(bool bClearOutputValue, ref HardwareMonitoredDataCollection pOutputValue) {
            List<TemperatureSensorData> newGpuSensors   = null;

            HardwareMonitoredData       maxOne          = null;
            int                         maxIndex        = -1;

            if(null == pOutputValue) return;
            if(bClearOutputValue && pOutputValue.Count > 0) pOutputValue.Clear();


            if(null == m_graphicsCardThermistorMonitor) {
                m_graphicsCardThermistorMonitor = new GraphicsCardThermistorMonitor();
            }

            try {
                newGpuSensors   = new List<TemperatureSensorData>();

                m_graphicsCardThermistorMonitor.Read(ref newGpuSensors);

                if(0 == newGpuSensors.Count) return;

                maxIndex        = 0;
                if(newGpuSensors.Count > 1) {
                    // IndexOfMax is needed only when there is more than one sensor.
                    maxIndex        = FindSensorData.IndexOfMax(newGpuSensors);
                }

                if(maxIndex >= 0) {
                    maxOne  = new HardwareMonitoredData();

                    TemperatureSensorDataConverter.To(DateTime.Now, VAL_DEFAULT_DEVICEINDEX, newGpuSensors[maxIndex], ref maxOne);
                    maxOne.Title    = "VGA";

                    pOutputValue.Add(maxOne);
                }
            }
            catch(Exception) {
                if(bClearOutputValue && pOutputValue.Count > 0) pOutputValue.Clear();
            }

        }

        private void RunGpuSensord() {
            GpuSensordLauncher.Run();
        }
        #endregion

        #region Security

        /// <summary>
        /// Returns whether core isolation is enabled in Windows Security.
        /// </summary>
        private bool CheckEnableCoreIsolationInWindowsSecurity() {
            MsDeviceSecurity newMsDsInspector = new MsDeviceSecurity();

            return newMsDsInspector.IsEnableCoreIsolation();
        }

        #endregion

        #region Log
        /// <summary>
        /// The logging helpers do nothing until the constructor has created the logger.
        /// </summary>
        private void LogInfo(string message) {
            if(null == m_loger) return;

            m_loger.Info(message);
        }

        private void LogDebug(string message) {
            if(null == m_loger) return;

            m_loger.Debug(message);
        }

        private void LogWarn(string message) {
            if(null == m_loger) return;

            m_loger.Warn(message);
        }
        #endregion Log
    }
}
