/*
 * A WPF panel that shows and edits base clock and CPU ratio settings, held as ControlConfigData
 * items whose CurrentIndex, ActiveIndex and DefaultIndex select among each item's Parameters.
 * InitialConfig filters and converts incoming TuningConfigData, picks an Intel or AMD layout by
 * processor vendor, and fills the combo boxes from the converted items. Selection handlers write
 * the user's choice back into the items and raise the bubbling Changed event. ChangeConfig
 * applies, resets or restores defaults on the items and then pushes their indices back into the
 * controls, with SyncUserInterfaceFlag raised so the handlers return early instead of writing
 * values back. One ratio entry can be split off as m_atomCoresConfig; it stays inside
 * CoreRatioConfigs but is skipped whenever logical core positions are counted.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Norrano.EasyTune.Common;
using Norrano.EnvironmentControl.Common;
using Norrano.Processor;
using MB.TORDARA.EZTune.Languages;
using MB.TORDARA.EZTune.Overclock.BlackList;
using MB.TORDARA.EZTune.Overclock.Rules;

namespace MB.TORDARA.EZTune.Overclock
{
    /// <summary>
    /// Interaction logic for OverclockFrequencyTuningPanel.xaml
    /// </summary>
    public partial class OverclockFrequencyTuningPanel : UserControl
    {
        #region -  Ctors -
        /// <summary>
        /// Ctor
        /// </summary>
        public OverclockFrequencyTuningPanel()
        {
            InitializeComponent();

            // m_atomCoresConfig starts null, so until InitialConfig splits off an entry no ratio
            // item is skipped and the atom combo box is left out of every sync.
            m_atomCoresConfig = null;
            HasLoaded = false;
            SyncUserInterfaceFlag = false;
            // Each panel gets its own config objects here because the registered defaults for
            // these three properties are null; any code reading them before this point would get
            // null.
            BaseClockConfig = new ControlConfigData();
            CoreRatioConfigs = new ControlConfigDataCollection();
            UnCoreRatioConfigs = new ControlConfigDataCollection();

            // HasLoaded becomes true only through this handler, so it stays false until WPF raises
            // Loaded for the panel.
            Loaded += OverclockFrequencyTuningPanel_Loaded;
        }
        #endregion ~Ctors

        #region -  Events  -
        /// <summary>
        /// 當設定項目之設定值有被改變時會發生
        /// </summary>
        public event OverclockConfigurationChangedRoutedEventHandler Changed
        {
            // The handlers go through the routed event system, so Changed bubbles from this panel
            // up through its ancestors, which can also listen with AddHandler on ChangedEvent.
            add { AddHandler(ChangedEvent, value); }
            remove { RemoveHandler(ChangedEvent, value); }
        }
        #endregion ~Events

        #region -  Constants  -
        /// <summary>
        /// 當設定項目之設定值有被改變時會發生
        /// </summary>
        public static readonly RoutedEvent ChangedEvent =
            EventManager.RegisterRoutedEvent("Changed",
                                            RoutingStrategy.Bubble, typeof(OverclockConfigurationChangedRoutedEventHandler), typeof(OverclockFrequencyTuningPanel));
        #endregion ~Constants

        #region -  Dependency Properties -
        /// <summary>
        /// 設定面板的標題
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header",
                                        typeof(string), typeof(OverclockFrequencyTuningPanel), new PropertyMetadata("Frequency"));


        /// <summary>
        /// 基礎時脈之設定項目
        /// </summary>
        public static readonly DependencyProperty BaseClockConfigProperty =
            DependencyProperty.Register("BaseClockConfig",
                                        typeof(ControlConfigData), typeof(OverclockFrequencyTuningPanel), new PropertyMetadata(null));

        /// <summary>
        /// CPU倍頻之項目集合
        /// </summary>
        public static readonly DependencyProperty CoreRatioConfigsProperty =
            DependencyProperty.Register("CoreRatioConfigs",
                                        typeof(ControlConfigDataCollection), typeof(OverclockFrequencyTuningPanel), new PropertyMetadata(null));

        /// <summary>
        /// Uncore倍頻之項目集合
        /// </summary>
        public static readonly DependencyProperty UnCoreRatioConfigsProperty =
            DependencyProperty.Register("UnCoreRatioConfigs",
                                        typeof(ControlConfigDataCollection), typeof(OverclockFrequencyTuningPanel), new PropertyMetadata(null));

        /// <summary>
        /// 區域資訊名稱
        /// </summary>
        public static readonly DependencyProperty LocaleNameProperty =
            DependencyProperty.Register("LocaleName",
                                        typeof(string), typeof(OverclockFrequencyTuningPanel), new PropertyMetadata("en-US", OnLocaleNameChanged));

        /// <summary>
        /// 面板類型選擇
        /// </summary>
        public static readonly DependencyProperty PanelSelectionProperty =
            DependencyProperty.Register("PanelSelection",
                                        typeof(OverclockTuningPanelTypes), typeof(OverclockFrequencyTuningPanel), new PropertyMetadata(OverclockTuningPanelTypes.Frequency));

        /// <summary>
        /// 設定功能停用旗標
        /// </summary>
        public static readonly DependencyProperty DisableFunctionFlagsProperty =
          DependencyProperty.Register("DisableFunctionFlags",
                                       typeof(OverclockDisableFunctions), typeof(OverclockFrequencyTuningPanel), new PropertyMetadata(OverclockDisableFunctions.None, OnDisableFunctionFlagsChanged));
        #endregion ~Dependency Properties

        #region -  Properties  -
        /// <summary>
        /// 面板名稱
        /// </summary>
        public string Header
        {
            // Header keeps the registered default "Frequency" until a LocaleName change finds a
            // "PERFORMANCE_CATEGORY_FREQUENCY" text and replaces it.
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// 面板中設定項目中，基礎時脈之設定項目
        /// </summary>
        public ControlConfigData BaseClockConfig
        {
            // InitialConfig replaces this with a clone of the converted first frequency entry;
            // apply, reset, default, sync and the change checks all dereference it directly.
            get { return (ControlConfigData)GetValue(BaseClockConfigProperty); }
            set { SetValue(BaseClockConfigProperty, value); }
        }

        /// <summary>
        /// 面板中設定項目中，CPU倍頻之集合
        /// </summary>
        public ControlConfigDataCollection CoreRatioConfigs
        {
            // Holds one item per core ratio entry, possibly including the split-off item
            // referenced by m_atomCoresConfig; positions shown in RatioCoreIndexComboBox count
            // only items whose ApplicationId differs from that item's.
            get { return (ControlConfigDataCollection)GetValue(CoreRatioConfigsProperty); }
            set { SetValue(CoreRatioConfigsProperty, value); }
        }

        /// <summary>
        /// 面板中設定項目中，Uncore倍頻之集合
        /// </summary>
        public ControlConfigDataCollection UnCoreRatioConfigs
        {
            // InitialConfig never fills this collection, so unless a caller assigns it the uncore
            // loops in apply, reset, default and the change checks run over the empty collection
            // made in the constructor.
            get { return (ControlConfigDataCollection)GetValue(UnCoreRatioConfigsProperty); }
            set { SetValue(UnCoreRatioConfigsProperty, value); }
        }


        /// <summary>
        /// 面板是否已載入
        /// </summary>
        public bool HasLoaded
        {
            // Set true by the first Loaded event; the setter is public, so other code may also
            // change it.
            get;
            set;
        }

        /// <summary>
        /// 面板同步UI操作旗標
        /// </summary>
        public bool SyncUserInterfaceFlag
        {
            // True only while SyncUserInterfaceByPropertyCurrentIndex runs; the core index, ratio,
            // atom and base clock selection handlers return at once when it is set, so
            // programmatic selection changes made during a sync are neither written back into the
            // items nor reported through Changed.
            get;
            private set;
        }

        /// <summary>
        /// 區域資訊名稱
        /// </summary>
        public string LocaleName
        {
            // Setting a different value runs OnLocaleNameChanged; a dependency property callback
            // fires only on a change, so leaving the default "en-US" in place performs no
            // localization pass.
            get { return (string)GetValue(LocaleNameProperty); }
            set { SetValue(LocaleNameProperty, value); }
        }

        /// <summary>
        /// 面板類型選擇
        /// </summary>
        public OverclockTuningPanelTypes PanelSelection
        {
            get { return (OverclockTuningPanelTypes)GetValue(PanelSelectionProperty); }
            private set { SetValue(PanelSelectionProperty, value); }
        }

        /// <summary>
        /// 設定功能停用旗標
        /// </summary>
        public OverclockDisableFunctions DisableFunctionFlags
        {
            // Setting a different value runs OnDisableFunctionFlagsChanged, which enables or
            // disables the ratio and base clock controls from the CPURatio and CPUBclk bits.
            get { return (OverclockDisableFunctions)GetValue(DisableFunctionFlagsProperty); }
            set { SetValue(DisableFunctionFlagsProperty, value); }
        }
        #endregion ~Properties

        #region -  Public Methods  -
        /// <summary>
        /// 初始化用戶控制項
        /// </summary>
        /// <param name="newConfigs">
        /// 頻率設定值集合
        /// </param>
        public void InitialConfig(List<TuningConfigData> newConfigs)
        {
            List<TuningConfigData> frequencyConfigs = null;
            List<TuningConfigData> coreRatioConfigs = null;
            List<TuningConfigData> unCoreRatioConfigs = null;
            OverclockDataFilter overclockDataFilter = null;

            // An empty list leaves every setting and control as it was; when called from
            // ChangeConfig for an import, the Changed event is still raised afterwards.
            if (newConfigs.Count == 0)
            {
                return;
            }

            // The filter decides which entries are dropped; its second argument is true for base
            // clock entries and false for CPU ratio entries.
            overclockDataFilter = OverclockDataFilter.Instance;

            frequencyConfigs = new List<TuningConfigData>();
            coreRatioConfigs = new List<TuningConfigData>();
            unCoreRatioConfigs = new List<TuningConfigData>();

            // Entries are sorted by Type; Uncore_Ratio entries and any other type are passed over,
            // so the uncore list handed on is always empty.
            foreach (TuningConfigData config in newConfigs)
            {
                switch (config.Type)
                {
                    case TuningConfigDataType.Host_BCLK:
                        {
                            if (!overclockDataFilter.IsIgnoreFrequencyData(config, true))
                            {
                                // The lists passed on hold Clone() results rather than the
                                // caller's instances, so later edits in the panel work on the
                                // clones.
                                TuningConfigData newConfig = (TuningConfigData)config.Clone();
                                frequencyConfigs.Add(newConfig);
                            }

                            break;
                        }

                    case TuningConfigDataType.CPU_Ratio:
                        {
                            if (!overclockDataFilter.IsIgnoreFrequencyData(config, false))
                            {
                                coreRatioConfigs.Add((TuningConfigData)config.Clone());
                            }

                            break;
                        }

                    case TuningConfigDataType.Uncore_Ratio:
                        break;
                }
            }

            // The vendor-specific overload below decides how these lists become panel state and
            // controls.
            InitialConfig(frequencyConfigs, coreRatioConfigs, unCoreRatioConfigs);
        }

        /// <summary>
        /// 初始化用戶控制項
        /// </summary>
        /// <param name="newFrequencyConfigs">
        /// 頻率設定值集合
        /// </param>
        /// <param name="newCoreRatioConfigs">
        /// CPU倍頻設定值集合
        /// </param>
        /// <param name="newUnCoreRatioConfigs">
        /// UnCore倍頻設定值集合
        /// </param>
        public void InitialConfig(List<TuningConfigData> newFrequencyConfigs, List<TuningConfigData> newCoreRatioConfigs, List<TuningConfigData> newUnCoreRatioConfigs)
        {
            // Intel is only a starting value; RetrieveCPUVendor overwrites it. For a vendor that
            // is neither Intel nor AMD the switch does nothing and the panel keeps its previous
            // state.
            ProcessorVendors processorVendor = ProcessorVendors.Intel;

            RetrieveCPUVendor(out processorVendor);
            switch (processorVendor)
            {
                case ProcessorVendors.Intel:
                    InitialConfig4IntelPlatform(newFrequencyConfigs, newCoreRatioConfigs, newUnCoreRatioConfigs);
                    break;

                case ProcessorVendors.AMD:
                    InitialConfig4AmdPlatform(newFrequencyConfigs, newCoreRatioConfigs, newUnCoreRatioConfigs);
                    break;
            }
        }

        /// <summary>
        /// 面板中之設定值選項有改變時執所使用（使用者自行連動）
        /// </summary>
        /// <param name="newCommandButtonType">
        /// 命令按鈕類型
        /// </param>
        /// <param name="bCheckIsEditable4Rest">
        /// 重設時（Reset）是否要判斷設定項目是否可編輯
        /// </param>
        /// <param name="bTriggerChangedEvent">
        /// 是否要觸發通知事件
        /// </param>
        public void ChangeConfig(CommandButtonTypes newCommandButtonType, bool bCheckIsEditable4Rest = true, bool bTriggerChangedEvent = true)
        {
            // Only Apply, Reset and Default are handled; other button types, including the import
            // types, do nothing in this overload and raise no event.
            switch (newCommandButtonType)
            {
                case CommandButtonTypes.Apply:
                    ApplyConfig(bTriggerChangedEvent);
                    break;

                case CommandButtonTypes.Reset:
                    ResetConfig(bCheckIsEditable4Rest, bTriggerChangedEvent);
                    break;

                case CommandButtonTypes.Default:
                    ResetDefaultConfig(bTriggerChangedEvent);
                    break;
            }
        }

        /// <summary>
        /// 面板中之設定值選項有改變時執所使用（配合命令按鈕之連動）
        /// </summary>
        /// <param name="newCommandButtonType">
        /// 命令按鈕類型
        /// </param>
        /// <param name="newConfigs">
        /// 設定值集合
        /// </param>
        public void ChangeConfig(CommandButtonTypes newCommandButtonType, List<TuningConfigData> newConfigs)
        {
            OverclockConfigChangedTypes resultFlags = OverclockConfigChangedTypes.Original;

            // An import rebuilds the panel from the list and reports FrequencyChanged only when
            // IsChanged finds a difference; for both import types the event fires even when the
            // list was empty and nothing was rebuilt.
            if (newCommandButtonType == CommandButtonTypes.Import || newCommandButtonType == CommandButtonTypes.ImportInternal)
            {
                InitialConfig(newConfigs);

                if (IsChanged())
                {
                    resultFlags = OverclockConfigChangedTypes.FrequencyChanged;
                }

                OnChanged(resultFlags, newCommandButtonType);
            }
        }

        /// <summary>
        /// 檢查是否為預設參數
        /// </summary>
        /// <returns>
        /// true：為預設參數，false：非預設參數
        /// </returns>
        public bool IsDefaultParameters()
        {
            // Compares DefaultIndex with CurrentIndex for the base clock, then core, then uncore
            // items, returning false at the first mismatch; unlike IsChanged, items that are not
            // editable are compared too. Example: base clock at default but a core item with
            // CurrentIndex 7 and DefaultIndex 5 gives false.
            bool bIsDefault = true;

            // Base Clock
            bIsDefault = (BaseClockConfig.DefaultIndex == BaseClockConfig.CurrentIndex);
            if (!bIsDefault)
            {
                return bIsDefault;
            }

            // CPU Core Ratio
            for (int configIndex = 0; configIndex < CoreRatioConfigs.Count; configIndex++)
            {
                if (CoreRatioConfigs[configIndex].DefaultIndex != CoreRatioConfigs[configIndex].CurrentIndex)
                {
                    bIsDefault = false;
                    break;
                }
            }

            if (!bIsDefault)
            {
                return bIsDefault;
            }

            // uncore Ratio
            for (int configIndex = 0; configIndex < UnCoreRatioConfigs.Count; configIndex++)
            {
                if (UnCoreRatioConfigs[configIndex].DefaultIndex != UnCoreRatioConfigs[configIndex].CurrentIndex)
                {
                    bIsDefault = false;
                    break;
                }
            }

            return bIsDefault;
        }

        /// <summary>
        /// 是否有改變
        /// </summary>
        /// <returns>
        /// true：有，false:無
        /// </returns>
        public bool IsChanged()
        {
            bool bIsChanged = false;

            // The base clock counts whenever its own IsChanged is true, while the two ratio checks
            // consider only editable items; evaluation stops at the first group that reports a
            // change.
            bIsChanged = CheckChange4BaseClockConfigs();
            if (bIsChanged)
            {
                return bIsChanged;
            }

            bIsChanged = CheckChange4CoreRatioConfigs();
            if (bIsChanged)
            {
                return bIsChanged;
            }

            bIsChanged = CheckChange4UnCoreRatioConfigs();
            return bIsChanged;
        }

        /// <summary>
        /// 初始設定值，Only for Debug
        /// </summary>
        /// <remarks>
        /// Testing purpose
        /// </remarks>
        public void InitialDummyConfig()
        {
            // Builds a single Host_BCLK entry with one value range and empty core and uncore
            // lists, then goes through the normal vendor dispatch, so the numbers given here reach
            // the converter unchanged.
            TuningConfigData baseClockConfig = null;
            List<TuningConfigData> frequencyConfigs = null;
            List<TuningConfigData> coreRatioConfigs = null;
            List<TuningConfigData> uncoreRatioConfigs = null;

            baseClockConfig = new TuningConfigData()
            {
                ApplicationId = 1,
                ApplicationId4Relative = 0,
                Title = "Host BCLK",
                ActiveValue = 10000,
                CurrentValue = 10000,
                DefaultValue = 10000,
                Unit = "MHz",
                Type = TuningConfigDataType.Host_BCLK
            };

            baseClockConfig.ValueRanges.Add(new TuningValueRange()
            {
                BaseValue = 10000,
                MaximumValue = 10000,
                Increment = 1,
                Precision = 100
            });

            frequencyConfigs = new List<TuningConfigData>();
            frequencyConfigs.Add(baseClockConfig);

            coreRatioConfigs = new List<TuningConfigData>();
            uncoreRatioConfigs = new List<TuningConfigData>();

            InitialConfig(frequencyConfigs, coreRatioConfigs, uncoreRatioConfigs);
        }
        #endregion ~Public Methods

        #region -  Internal Methods  -
        /// <summary>
        /// Raises the <see cref="OverclockFrequencyTuningPanel.Changed"/> routed event.
        /// </summary>
        /// <param name="newChangeType">
        /// 改變類型
        /// </param>
        /// <param name="newCommandButtonType">
        /// 命令按鈕類型
        /// </param>
        internal void OnChanged(OverclockConfigChangedTypes newChangeType, CommandButtonTypes newCommandButtonType = CommandButtonTypes.None)
        {
            // The event args carry both the change type and the button that caused it; calls from
            // selection handlers leave the button as None.
            OverclockConfigurationChangedRoutedEventArgs newEventArgs = new OverclockConfigurationChangedRoutedEventArgs(ChangedEvent, newChangeType, newCommandButtonType);
            RaiseEvent(newEventArgs);
        }
        #endregion ~Internal Methods

        #region -  Private Methods  -
        /// <summary>
        /// 初始化用戶控制項（Intel平台專用）
        /// </summary>
        /// <param name="newFrequencyConfigs">
        /// 頻率設定值集合
        /// </param>
        /// <param name="newCoreRatioConfigs">
        /// CPU倍頻設定值集合
        /// </param>
        /// <param name="newUnCoreRatioConfigs">
        /// UnCore倍頻設定值集合
        /// </param>
        private void InitialConfig4IntelPlatform(List<TuningConfigData> newFrequencyConfigs, List<TuningConfigData> newCoreRatioConfigs, List<TuningConfigData> newUnCoreRatioConfigs)
        {
            TuningConfigDataConverter tuningConfigConverter = null;

            TuningConfigData newFrequencyConfig = null;
            ControlConfigData newBaseClockConfig = null;

            ControlConfigDataCollection newCoreRatioConfigs_Converted = null;

            int atomeCoresConfigIndex = -1;
            int maxCoreRatioCount = 0;
            int coreIndex = 0;
            int newSkipApplicationId = -1;

            bool bCpuRtioUserControlIsEnabled = false;
            CPURatioSetupModes cpuRatioSetupMode = CPURatioSetupModes.Unknown;
            bool isEditable = false;

            tuningConfigConverter = new TuningConfigDataConverter();

            #region -  Initial Base Clock user control -
            // Only the first frequency entry is used; with none, the base clock combo box is
            // disabled and BaseClockConfig keeps whatever value it had.
            if (newFrequencyConfigs.Count > 0)
            {
                newFrequencyConfig = newFrequencyConfigs[0];
                newBaseClockConfig = new ControlConfigData();
                // A null, empty or whitespace Unit is replaced with "MHz" on the incoming entry
                // itself before conversion.
                if (string.IsNullOrEmpty(newFrequencyConfig.Unit) == true || string.IsNullOrWhiteSpace(newFrequencyConfig.Unit) == true)
                {
                    newFrequencyConfig.Unit = "MHz";
                }
                tuningConfigConverter.ToControlConfigData(ref newFrequencyConfig, ref newBaseClockConfig);

                // The panel keeps a clone of the converted item; the combo box lists its
                // Parameters, selects its CurrentIndex and is enabled only when the item is
                // editable.
                BaseClockConfig = (ControlConfigData)newBaseClockConfig.Clone();
                BaseClockSetupComboBox.ItemsSource = BaseClockConfig.Parameters;
                BaseClockSetupComboBox.SelectedIndex = BaseClockConfig.CurrentIndex;
                BaseClockSetupComboBox.IsEnabled = BaseClockConfig.IsEditable;
            }
            else
            {
                BaseClockSetupComboBox.IsEnabled = false;
            }
            #endregion ~Initial Base Clock user control

            #region -  Initial CPU Core Ratio user control -
            // The conversion target starts as the panel's own CoreRatioConfigs; the code after
            // this reads CoreRatioConfigs while taking positions from the converted collection, so
            // both must refer to the same items.
            newCoreRatioConfigs_Converted = CoreRatioConfigs;
            tuningConfigConverter.ToControlConfigData(ref newCoreRatioConfigs, ref newCoreRatioConfigs_Converted);

            // Searches the converted ratios for the entry matched by 96; when one is found it gets
            // the atom combo box, and its ApplicationId becomes the id skipped whenever logical
            // core positions are counted.
            atomeCoresConfigIndex = FindData.IndexOf(96, ref newCoreRatioConfigs_Converted);
            if (atomeCoresConfigIndex >= 0)
            {
                m_atomCoresConfig = CoreRatioConfigs[atomeCoresConfigIndex];
                newSkipApplicationId = m_atomCoresConfig.ApplicationId;
                AtomCoreSetupComboBox.ItemsSource = m_atomCoresConfig.Parameters;
                AtomCoreSetupComboBox.SelectedIndex = m_atomCoresConfig.CurrentIndex;

                ShowAtomeCoreUserControl(true);
            }
            else
            {
                m_atomCoresConfig = null;
                ShowAtomeCoreUserControl(false);
            }

            if (m_atomCoresConfig != null)
            {
                // The split-off item is not a selectable core position. Example: 9 ratio items
                // with one split off give maxCoreRatioCount 8, so RatioCoreIndexComboBox lists 0
                // to 7.
                maxCoreRatioCount = CoreRatioConfigs.Count - 1;
            }
            else
            {
                maxCoreRatioCount = CoreRatioConfigs.Count;
            }

            if (maxCoreRatioCount > 0)
            {
                // Logical position 0 is the first non-skipped item; its Parameters and
                // CurrentIndex fill RatioSetupComboBox, whose enabled state follows that item's
                // IsEditable and stays false when there are no core positions.
                coreIndex = IndexOfCoreRatioConfigs(0, newSkipApplicationId);
                if (coreIndex < CoreRatioConfigs.Count)
                {
                    RatioSetupComboBox.ItemsSource = CoreRatioConfigs[coreIndex].Parameters;
                    RatioSetupComboBox.SelectedIndex = CoreRatioConfigs[coreIndex].CurrentIndex;
                    isEditable = CoreRatioConfigs[coreIndex].IsEditable;
                }
            }
            RatioSetupComboBox.IsEnabled = isEditable;

            // The all-core or per-core choice is only offered for more than one core position;
            // with a single position the mode panel is collapsed.
            bCpuRtioUserControlIsEnabled = (maxCoreRatioCount > 1);
            RatioCoreIndexComboBox.Items.Clear();
            for (int coreRatioIndex = 0; coreRatioIndex < maxCoreRatioCount; coreRatioIndex++)
            {
                RatioCoreIndexComboBox.Items.Add(coreRatioIndex);
            }

            if (RatioCoreIndexComboBox.Items.Count > 0)
            {
                // Selecting position 0 keeps the core index box in step with the item that was
                // just shown in RatioSetupComboBox.
                RatioCoreIndexComboBox.SelectedIndex = 0;
            }

            // Without the IntelTurboBoost3dot0 rule the mode panel is hidden and AllCores is
            // selected; with it, the mode comes from whether the non-skipped items share one
            // CurrentIndex.
            if (OverclockDataFilter.Instance.Rules.HasFlag(OverclockDataFilterRules.IntelTurboBoost3dot0))
            {
                cpuRatioSetupMode = ToCPURatioSetupMode(CoreRatioConfigs, newSkipApplicationId);
            }
            else
            {
                bCpuRtioUserControlIsEnabled = false;
                cpuRatioSetupMode = CPURatioSetupModes.AllCores;
            }
            ShowRatioSetupModeUserControl(bCpuRtioUserControlIsEnabled, cpuRatioSetupMode);
            #endregion ~Initial CPU Core Ratio user control
        }

        /// <summary>
        /// 初始化用戶控制項（AMD平台專用）
        /// </summary>
        /// <param name="newFrequencyConfigs">
        /// 頻率設定值集合
        /// </param>
        /// <param name="newCoreRatioConfigs">
        /// CPU倍頻設定值集合
        /// </param>
        /// <param name="newUnCoreRatioConfigs">
        /// UnCore倍頻設定值集合
        /// </param>
        private void InitialConfig4AmdPlatform(List<TuningConfigData> newFrequencyConfigs, List<TuningConfigData> newCoreRatioConfigs, List<TuningConfigData> newUnCoreRatioConfigs)
        {
            TuningConfigDataConverter tuningConfigConverter = null;

            TuningConfigData newFrequencyConfig = null;
            ControlConfigData newBaseClockConfig = null;

            ControlConfigDataCollection newCoreRatioConfigs_Converted = null;

            int maxCoreRatioCount = 0;
            int coreIndex = 0;
            int newSkipApplicationId = -1;
            bool bCpuRtioUserControlIsEnabled = false;
            CPURatioSetupModes cpuRatioSetupMode = CPURatioSetupModes.Unknown;
            bool isEditable = false;

            // This path has no split-off entry, so the atom controls are hidden and
            // newSkipApplicationId stays -1, which IndexOfCoreRatioConfigs matches only against an
            // item whose ApplicationId is itself -1.
            m_atomCoresConfig = null;
            ShowAtomeCoreUserControl(false);

            tuningConfigConverter = new TuningConfigDataConverter();

            #region -  Initial Base Clock user control -
            if (newFrequencyConfigs.Count > 0)
            {
                newFrequencyConfig = newFrequencyConfigs[0];
                newBaseClockConfig = new ControlConfigData();
                // The Unit is converted as given here, without the "MHz" fallback applied on the
                // Intel path.
                tuningConfigConverter.ToControlConfigData(ref newFrequencyConfig, ref newBaseClockConfig);

                BaseClockConfig = (ControlConfigData)newBaseClockConfig.Clone();
                BaseClockSetupComboBox.ItemsSource = BaseClockConfig.Parameters;
                BaseClockSetupComboBox.SelectedIndex = BaseClockConfig.CurrentIndex;
                BaseClockSetupComboBox.IsEnabled = BaseClockConfig.IsEditable;
            }
            else
            {
                BaseClockSetupComboBox.IsEnabled = false;
            }
            #endregion ~Initial Base Clock user control

            #region -  Initial CPU Core Ratio user control -
            newCoreRatioConfigs_Converted = CoreRatioConfigs;
            tuningConfigConverter.ToControlConfigData(ref newCoreRatioConfigs, ref newCoreRatioConfigs_Converted);

            // Every converted item counts as a core position; unlike the Intel path, the mode
            // panel shows whenever there are at least two positions, with no filter rule check.
            maxCoreRatioCount = newCoreRatioConfigs_Converted.Count;
            if (maxCoreRatioCount > 0)
            {
                coreIndex = IndexOfCoreRatioConfigs(0, newSkipApplicationId);
                if (coreIndex < CoreRatioConfigs.Count)
                {
                    RatioSetupComboBox.ItemsSource = CoreRatioConfigs[coreIndex].Parameters;
                    RatioSetupComboBox.SelectedIndex = CoreRatioConfigs[coreIndex].CurrentIndex;
                    isEditable = CoreRatioConfigs[coreIndex].IsEditable;
                }
            }
            RatioSetupComboBox.IsEnabled = isEditable;

            bCpuRtioUserControlIsEnabled = (maxCoreRatioCount > 1);
            RatioCoreIndexComboBox.Items.Clear();
            for (int coreRatioIndex = 0; coreRatioIndex < maxCoreRatioCount; coreRatioIndex++)
            {
                RatioCoreIndexComboBox.Items.Add(coreRatioIndex);
            }

            if (RatioCoreIndexComboBox.Items.Count > 0)
            {
                RatioCoreIndexComboBox.SelectedIndex = 0;
            }

            cpuRatioSetupMode = ToCPURatioSetupMode(CoreRatioConfigs, newSkipApplicationId);
            ShowRatioSetupModeUserControl(bCpuRtioUserControlIsEnabled, cpuRatioSetupMode);
            #endregion ~Initial CPU Core Ratio user control
        }

        /// <summary>
        /// 套用設定
        /// </summary>
        /// <param name="bTriggerChangedEvent">
        /// 是否要觸發通知事件
        /// </param>
        private void ApplyConfig(bool bTriggerChangedEvent = false)
        {
            // Commits pending selections by copying CurrentIndex into ActiveIndex for each
            // editable item; items that are not editable keep their ActiveIndex, and no control is
            // touched.
            if (BaseClockConfig.IsEditable)
            {
                BaseClockConfig.ActiveIndex = BaseClockConfig.CurrentIndex;
            }

            for (int coreIndex = 0; coreIndex < CoreRatioConfigs.Count; coreIndex++)
            {
                if (CoreRatioConfigs[coreIndex].IsEditable)
                {
                    CoreRatioConfigs[coreIndex].ActiveIndex = CoreRatioConfigs[coreIndex].CurrentIndex;
                }
            }

            for (int coreIndex = 0; coreIndex < UnCoreRatioConfigs.Count; coreIndex++)
            {
                if (UnCoreRatioConfigs[coreIndex].IsEditable)
                {
                    UnCoreRatioConfigs[coreIndex].ActiveIndex = UnCoreRatioConfigs[coreIndex].CurrentIndex;
                }
            }

            // Apply is reported with change type Original and button Apply.
            if (bTriggerChangedEvent)
            {
                OnChanged(OverclockConfigChangedTypes.Original, CommandButtonTypes.Apply);
            }
        }

        /// <summary>
        /// 重設設定
        /// </summary>
        /// <param name="bCheckIsEditable">
        /// 是否要判斷設定項目是否可編輯
        /// </param>
        /// <param name="bTriggerChangedEvent">
        /// 是否要觸發通知事件
        /// </param>
        private void ResetConfig(bool bCheckIsEditable, bool bTriggerChangedEvent = false)
        {
            // Base Clock
            if (!bCheckIsEditable || BaseClockConfig.IsEditable)
            {
                // With bCheckIsEditable false every item is reverted, editable or not;
                // ChangeConfig passes true unless its caller says otherwise.
                if (BaseClockConfig.CurrentIndex != BaseClockConfig.ActiveIndex)
                {
                    BaseClockConfig.CurrentIndex = BaseClockConfig.ActiveIndex;
                }
            }

            // CPU Core Ratio
            for (int configIndex = 0; configIndex < CoreRatioConfigs.Count; configIndex++)
            {
                if (bCheckIsEditable && CoreRatioConfigs[configIndex].IsEditable == false)
                {
                    continue;
                }

                // ActiveIndex
                if (CoreRatioConfigs[configIndex].CurrentIndex != CoreRatioConfigs[configIndex].ActiveIndex)
                {
                    CoreRatioConfigs[configIndex].CurrentIndex = CoreRatioConfigs[configIndex].ActiveIndex;
                }
                else if (CoreRatioConfigs[configIndex].CurrentIndex == CoreRatioConfigs[configIndex].ActiveIndex)
                {
                    // When CurrentIndex already equals ActiveIndex the value is moved one step
                    // away and back, so it ends where it started; index 0 goes up first instead of
                    // down. Example: 4 becomes 3 then 4; 0 becomes 1 then 0.
                    if (CoreRatioConfigs[configIndex].CurrentIndex > 0)
                    {
                        CoreRatioConfigs[configIndex].CurrentIndex = (CoreRatioConfigs[configIndex].CurrentIndex - 1);
                        CoreRatioConfigs[configIndex].CurrentIndex = (CoreRatioConfigs[configIndex].CurrentIndex + 1);
                    }
                    else
                    {
                        CoreRatioConfigs[configIndex].CurrentIndex = (CoreRatioConfigs[configIndex].CurrentIndex + 1);
                        CoreRatioConfigs[configIndex].CurrentIndex = (CoreRatioConfigs[configIndex].CurrentIndex - 1);

                    }

                    continue;
                }
            }

            // Atom Ratio
            if ((m_atomCoresConfig != null) && (AtomCoreSetupComboBox.SelectedIndex != m_atomCoresConfig.ActiveIndex))
            {
                // The atom selection is reverted through its combo box, before
                // SyncUserInterfaceFlag is raised; since m_atomCoresConfig is one of
                // CoreRatioConfigs, the loop above has already reverted its CurrentIndex unless
                // editability was checked and it is not editable.
                AtomCoreSetupComboBox.SelectedIndex = m_atomCoresConfig.ActiveIndex;
            }

            // UnCore Ratio
            for (int configIndex = 0; configIndex < UnCoreRatioConfigs.Count; configIndex++)
            {
                if (bCheckIsEditable && UnCoreRatioConfigs[configIndex].IsEditable == false)
                {
                    continue;
                }

                if (UnCoreRatioConfigs[configIndex].CurrentIndex != UnCoreRatioConfigs[configIndex].ActiveIndex)
                {
                    UnCoreRatioConfigs[configIndex].CurrentIndex = UnCoreRatioConfigs[configIndex].ActiveIndex;
                }

            }

            // After all items are reverted, the controls are brought in line with the items'
            // CurrentIndex values under SyncUserInterfaceFlag.
            SyncUserInterfaceByPropertyCurrentIndex();

            if (bTriggerChangedEvent)
            {
                OnChanged(OverclockConfigChangedTypes.Original, CommandButtonTypes.Reset);
            }
        }

        /// <summary>
        /// 還原為預設值（Default）
        /// </summary>
        /// <param name="bTriggerChangedEvent">
        /// 是否要觸發通知事件
        /// </param>
        /// <param name="bIgnoreEditable">
        /// 是否忽略設定項目是否可編輯之判斷
        /// </param>
        private void ResetDefaultConfig(bool bTriggerChangedEvent = false, bool bIgnoreEditable = true)
        {
            // Base Clock;
            if (bIgnoreEditable || BaseClockConfig.IsEditable)
            {
                // bIgnoreEditable defaults to true and ChangeConfig does not pass it, so Default
                // restores every item, including those that are not editable.
                if (BaseClockConfig.CurrentIndex != BaseClockConfig.DefaultIndex)
                {
                    BaseClockConfig.CurrentIndex = BaseClockConfig.DefaultIndex;
                }
            }

            // CPU Core Ratio
            for (int configIndex = 0; configIndex < CoreRatioConfigs.Count; configIndex++)
            {
                if (bIgnoreEditable == false && CoreRatioConfigs[configIndex].IsEditable == false)
                {
                    continue;
                }

                if (CoreRatioConfigs[configIndex].CurrentIndex != CoreRatioConfigs[configIndex].DefaultIndex)
                {
                    CoreRatioConfigs[configIndex].CurrentIndex = CoreRatioConfigs[configIndex].DefaultIndex;
                }
            }

            // UnCore Ratio
            for (int configIndex = 0; configIndex < UnCoreRatioConfigs.Count; configIndex++)
            {
                if (bIgnoreEditable == false && UnCoreRatioConfigs[configIndex].IsEditable == false)
                {
                    continue;
                }

                if (UnCoreRatioConfigs[configIndex].CurrentIndex != UnCoreRatioConfigs[configIndex].DefaultIndex)
                {
                    UnCoreRatioConfigs[configIndex].CurrentIndex = UnCoreRatioConfigs[configIndex].DefaultIndex;
                }
            }

            SyncUserInterfaceByPropertyCurrentIndex();

            if (bTriggerChangedEvent)
            {
                // Default always reports FrequencyChanged, without checking whether any value
                // moved.
                OnChanged(OverclockConfigChangedTypes.FrequencyChanged, CommandButtonTypes.Default);
            }
        }

        /// <summary>
        /// 檢查基礎時脈是否有改變
        /// </summary>
        /// <returns>
        /// 改變了回傳true，反之回傳false
        /// </returns>
        private bool CheckChange4BaseClockConfigs()
        {
            // Uses the item's own IsChanged; editability is not considered for the base clock.
            return BaseClockConfig.IsChanged;
        }

        /// <summary>
        /// 檢查CPU倍頻是否有改變
        /// </summary>
        /// <returns>
        /// 改變了回傳true，反之回傳false
        /// </returns>
        private bool CheckChange4CoreRatioConfigs()
        {
            bool bIsChanged = false;

            // Returns true at the first editable item that reports IsChanged, and false for an
            // empty collection; the split-off atom item is included because it is one of
            // CoreRatioConfigs.
            foreach (ControlConfigData config in CoreRatioConfigs)
            {
                if (config.IsEditable && config.IsChanged)
                {
                    bIsChanged = true;
                    break;
                }
            }

            return bIsChanged;
        }

        /// <summary>
        /// 檢查Uncore倍頻是否有改變
        /// </summary>
        /// <returns>
        /// 改變了回傳true，反之回傳false
        /// </returns>
        private bool CheckChange4UnCoreRatioConfigs()
        {
            bool bIsChanged = false;

            // Same rule as for core ratios, applied to the uncore items.
            foreach (ControlConfigData config in UnCoreRatioConfigs)
            {
                if (config.IsEditable && config.IsChanged)
                {
                    bIsChanged = true;
                    break;
                }
            }

            return bIsChanged;
        }

        /// <summary>
        /// 檢查設定項目集合是否有改變
        /// </summary>
        /// <returns>
        /// 改變了回傳true，反之回傳false
        /// </returns>
        private bool CheckChange(ControlConfigDataCollection targetConfigs)
        {
            bool bIsChanged = false;

            foreach (ControlConfigData config in targetConfigs)
            {
                if (config.IsEditable && config.IsChanged)
                {
                    bIsChanged = true;
                    break;
                }
            }

            return bIsChanged;
        }


        /// <summary>
        /// 顯示倍頻設定模式選項用戶控制項在前端或隱藏
        /// </summary>
        /// <param name="bShowUserControl">
        /// true:顯示用戶控制項，false：隱藏用戶控制項
        /// </param>
        /// <param name="ratioSetupMode">
        /// RatioModes
        /// </param>
        private void ShowRatioSetupModeUserControl(bool bShowUserControl, CPURatioSetupModes ratioSetupMode)
        {
            // The visibility flag affects only the mode panel; a radio button is checked either
            // way, and Unknown or any mode other than AllCores checks PerCore.
            Visibility newVisibility = bShowUserControl ? Visibility.Visible : Visibility.Collapsed;

            RatioSetupModeStackPanel.Visibility = newVisibility;
            switch (ratioSetupMode)
            {
                case CPURatioSetupModes.AllCores:
                    RatioAllCoreRadioButton.IsChecked = true;
                    break;

                case CPURatioSetupModes.PerCore:
                default:
                    RatioPerCoreRadioButton.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// 顯示小核用戶控制項在前端或隱藏
        /// </summary>
        /// <param name="bShowUserControl">
        /// true:顯示用戶控制項，false：隱藏用戶控制項
        /// </param>
        private void ShowAtomeCoreUserControl(bool bShowUserControl)
        {
            // Label and combo box are collapsed together, so they take no layout space when there
            // is no split-off entry.
            Visibility newVisibility = bShowUserControl ? Visibility.Visible : Visibility.Collapsed;

            AtomCoreTitleLabel.Visibility = newVisibility;
            AtomCoreSetupComboBox.Visibility = newVisibility;
        }

        /// <summary>
        /// 取得倍頻設定模式
        /// </summary>
        /// <param name="cpuRatioSetupModeSelection">
        /// out target variable
        /// </param>
        private void RetrieveRatioSetupModeViaRadioButton(out CPURatioSetupModes cpuRatioSetupModeSelection)
        {
            // Unknown is returned when neither radio button is checked;
            // RatioSetupComboBox_SelectionChanged then drops the selection.
            cpuRatioSetupModeSelection = CPURatioSetupModes.Unknown;

            if (RatioAllCoreRadioButton.IsChecked == true)
            {
                cpuRatioSetupModeSelection = CPURatioSetupModes.AllCores;
            }
            else if (RatioPerCoreRadioButton.IsChecked == true)
            {
                cpuRatioSetupModeSelection = CPURatioSetupModes.PerCore;
            }
        }

        /// <summary>
        /// 取得CPU Core索引與CPU倍頻
        /// </summary>
        /// <param name="coreIndex">
        /// CPU Core索引
        /// out target variable
        /// </param>
        /// <param name="coreRatio">
        /// CPU倍頻
        /// out target variable
        /// </param>
        private void RetrieveCurrentCoreRatioViaComboxBox(out int coreIndex, out int coreRatio)
        {
            string newCoreRatioSelectedValue = string.Empty;

            coreIndex = -1;
            coreRatio = 0;

            coreIndex = RatioCoreIndexComboBox.SelectedIndex;
            if (RatioSetupComboBox.SelectedIndex >= 0)
            {
                // The ratio is parsed from the selected item only when that item is a string; any
                // other item type, or text that is not an integer, leaves coreRatio at 0.
                int.TryParse(RatioSetupComboBox.SelectedItem as string, out coreRatio);
            }
        }

        /// <summary>
        /// 取得CPU Core索引與CPU倍頻設定項目索引
        /// </summary>
        /// <param name="coreIndex">
        /// CPU Core索引
        /// out target variable
        /// </param>
        /// <param name="coreRatioSelectedIndex">
        /// CPU倍頻設定項目索引
        /// out target variable
        /// </param>
        private void RetrieveCoreRatioSelectViaComboxBox(out int coreIndex, out int coreRatioSelectedIndex)
        {
            string newCoreRatioSelectedValue = string.Empty;

            coreIndex = -1;
            coreRatioSelectedIndex = 0;

            // Either value is -1 when its combo box has no selection;
            // ChangeCoreRatioConfigBySetupMode treats that as an error.
            coreIndex = RatioCoreIndexComboBox.SelectedIndex;
            coreRatioSelectedIndex = RatioSetupComboBox.SelectedIndex;
        }

        /// <summary>
        /// 取得目前CPU Core索引
        /// </summary>
        /// <param name="coreIndex">
        /// CPU Core索引
        /// out target variable
        /// </param>
        private void RetrieveCoreRatioSelectedIndexViaComboxBox(out int coreIndex)
        {
            string newCoreRatioSelectedValue = string.Empty;

            coreIndex = -1;

            // The value is a logical core position that counts only non-skipped items, not an
            // index into CoreRatioConfigs.
            coreIndex = RatioCoreIndexComboBox.SelectedIndex;
        }

        /// <summary>
        /// 依設定模式改變CPU Ratio設定項目配置
        /// </summary>
        /// <param name="setupModeSelection">
        /// 設定模式選擇項目
        /// </param>
        private void ChangeCoreRatioConfigBySetupMode(CPURatioSetupModes setupModeSelection)
        {
            int newCoreIndex = 0;
            int newCoreRatioSelectedIndex = 0;

            RetrieveCoreRatioSelectViaComboxBox(out newCoreIndex, out newCoreRatioSelectedIndex);

            // With no core position or no ratio selected the method throws; each caller shown
            // wraps the call in a catch-all, so the selection is not stored and no Changed event
            // is queued.
            if (newCoreIndex == -1 || newCoreRatioSelectedIndex == -1)
            {
                throw new IndexOutOfRangeException();
            }

            // Per-core mode writes the selected ratio index to one logical position; any other
            // mode writes it to every non-skipped item.
            if (setupModeSelection == CPURatioSetupModes.PerCore)
            {
                ChangeCoreRatioConfigs4CurrentIndexByPerCore(newCoreIndex, newCoreRatioSelectedIndex);
            }
            else
            {
                ChangeCoreRatioConfigs4CurrentIndexByAllCoresMode(newCoreRatioSelectedIndex);
            }
        }

        /// <summary>
        /// 依OverclockDataWrapper之設定值改變正在顯示之設定值
        /// </summary>
        private void SyncUserInterfaceByPropertyCurrentIndex()
        {
            CPURatioSetupModes cpuRatioSetupModeSelection = CPURatioSetupModes.Unknown;
            int newSkipApplicationId = -1;

            int displayCoreIndex = 0;
            int newRatioConfigIndex = 0;

            try
            {
                // Raised before any control is touched and cleared in finally, so handlers skip
                // write-back even if a step throws; an exception ends the sync silently with the
                // remaining steps undone.
                SyncUserInterfaceFlag = true;

                if ((m_atomCoresConfig != null) && (AtomCoreSetupComboBox.SelectedIndex != m_atomCoresConfig.CurrentIndex))
                {
                    AtomCoreSetupComboBox.SelectedIndex = m_atomCoresConfig.CurrentIndex;
                }

                // Selected indices are assigned only when they differ, so controls already in line
                // are left alone.
                if (BaseClockSetupComboBox.SelectedIndex != BaseClockConfig.CurrentIndex)
                {
                    BaseClockSetupComboBox.SelectedIndex = BaseClockConfig.CurrentIndex;
                }

                // The mode is recomputed from the items rather than read from the radio buttons,
                // so a reset that makes all core ratios equal switches the display to AllCores.
                // Example: items at 5, 5, 5 give AllCores; 5, 6, 5 give PerCore.
                RetrieveSkipApplicationForCoreRatioConfig(out newSkipApplicationId);
                cpuRatioSetupModeSelection = ToCPURatioSetupMode(CoreRatioConfigs, newSkipApplicationId);

                switch (cpuRatioSetupModeSelection)
                {
                    case MB.TORDARA.EZTune.Overclock.CPURatioSetupModes.AllCores:
                        displayCoreIndex = 0;

                        // In AllCores mode all non-skipped items share one index, so position 0
                        // stands for all of them; a result of -1, meaning no such position, leaves
                        // the combo box untouched.
                        RetrieveCurrentIndex4CoreRatioConfig(displayCoreIndex, out newRatioConfigIndex);

                        if ((newRatioConfigIndex >= 0) &&
                            (newRatioConfigIndex != RatioSetupComboBox.SelectedIndex))
                        {
                            RatioSetupComboBox.SelectedIndex = newRatioConfigIndex;
                        }

                        RatioAllCoreRadioButton.IsChecked = true;
                        break;

                    case MB.TORDARA.EZTune.Overclock.CPURatioSetupModes.PerCore:
                        // In PerCore mode the core already chosen in RatioCoreIndexComboBox stays
                        // chosen and the ratio box shows that core's CurrentIndex; with no core
                        // selected nothing changes, not even the radio button.
                        RetrieveCoreRatioSelectedIndexViaComboxBox(out displayCoreIndex);

                        if (displayCoreIndex >= 0)
                        {
                            RatioPerCoreRadioButton.IsChecked = true;

                            RetrieveCurrentIndex4CoreRatioConfig(displayCoreIndex, out newRatioConfigIndex);

                            if ((newRatioConfigIndex >= 0) &&
                                (newRatioConfigIndex != RatioSetupComboBox.SelectedIndex))
                            {
                                RatioSetupComboBox.SelectedIndex = newRatioConfigIndex;
                            }
                        }
                        break;
                }
            }

            catch (Exception)
            {

            }
            finally
            {
                SyncUserInterfaceFlag = false;
            }
        }

        /// <summary>
        /// 啟用或停用倍頻之用戶控制項
        /// </summary>
        /// <param name="bEnable">
        /// true:啟用，false:停用
        /// </param>
        private void EnableRatioUserControl(bool bEnable)
        {
            // All three ratio-side controls are switched together.
            RatioSetupModeStackPanel.IsEnabled = bEnable;
            RatioSetupComboBox.IsEnabled = bEnable;
            AtomCoreSetupComboBox.IsEnabled = bEnable;
        }

        /// <summary>
        /// 啟用或停用基礎時脈之用戶控制項
        /// </summary>
        /// <param name="bEnable">
        /// true:啟用，false:停用
        /// </param>
        private void EnableBaseClockUserControl(bool bEnable, bool bForceEnable = false)
        {
            // The combo box is changed only when the item is editable or bForceEnable is set; the
            // only caller shown passes no force, so the disable flags never enable or disable a
            // non-editable base clock control.
            if (BaseClockConfig.IsEditable || bForceEnable)
            {
                BaseClockSetupComboBox.IsEnabled = bEnable;
            }
        }

        /// <summary>
        /// LocaleName改變時要執行的動作
        /// </summary>
        /// <param name="newLocaleName">
        /// 欲改變之LocaleName
        /// </param>
        private void HandleOnLocaleNameChangedChanged(string newLocaleName)
        {
            Dictionary<string, string> localizationTexts = null;
            string localizedText = string.Empty;

            // A null, empty or whitespace name ends the handler without touching any text.
            if (string.IsNullOrEmpty(newLocaleName) == true || string.IsNullOrWhiteSpace(newLocaleName) == true)
            {
                return;
            }

            localizationTexts = new Dictionary<string, string>();

            // The texts come from CulturesHelper, which is given the panel itself rather than
            // newLocaleName; an empty result leaves every label as it was.
            CulturesHelper.GetOverclockFrequencyText(this, ref localizationTexts);

            if (localizationTexts.Count == 0)
            {
                return;
            }

            // Each key is applied independently; a missing key leaves that label, or the Header,
            // unchanged.
            if (localizationTexts.TryGetValue("PERFORMANCE_CATEGORY_FREQUENCY", out localizedText) == true)
            {
                Header = localizedText;
            }

            if (localizationTexts.TryGetValue("PERFORMANCE_TITLE_CPU_RATIO", out localizedText) == true)
            {
                RatioTitleLabel.Content = localizedText;
            }

            if (localizationTexts.TryGetValue("PERFORMANCE_TITLE_CPU_ATOM_RATIO", out localizedText) == true)
            {
                AtomCoreTitleLabel.Content = localizedText;
            }

            if (localizationTexts.TryGetValue("PERFORMANCE_TITLE_CPU_BCLK", out localizedText) == true)
            {
                BaseClockTitleLabel.Content = localizedText;
            }
        }

        /// <summary>
        /// 功能停用旗標改變時要執行的動作
        /// </summary>
        /// <param name="newDisableFuntionFlags">
        /// 欲改變之功能停用旗標
        /// </param>
        private void HandleOnDisableFunctionFlagsChanged(OverclockDisableFunctions newDisableFuntionFlags)
        {
            bool cpuRatioControlAllowChange = false;
            bool cpuBClkControlAllowChange = false;

            OverclockDisableFunctions currentDisableFunctions = OverclockDisableFunctions.None;

            // Each bit is tested separately. Example: CPURatio set and CPUBclk clear disables the
            // ratio controls and enables the base clock box if its item is editable; None enables
            // both groups.
            currentDisableFunctions = OverclockDisableFunctions.CPURatio;
            if (newDisableFuntionFlags.HasFlag(currentDisableFunctions) == false)
            {
                cpuRatioControlAllowChange = true;
            }
            EnableRatioUserControl(cpuRatioControlAllowChange);


            currentDisableFunctions = OverclockDisableFunctions.CPUBclk;
            if (newDisableFuntionFlags.HasFlag(currentDisableFunctions) == false)
            {
                cpuBClkControlAllowChange = true;
            }
            EnableBaseClockUserControl(cpuBClkControlAllowChange);
        }
        #endregion ~Private Methods

        #region -  Event Handlers  -
        private void OverclockFrequencyTuningPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the first Loaded event changes HasLoaded; WPF can raise Loaded again after the
            // panel is re-attached, and those later events change nothing.
            if (HasLoaded == false)
            {
                HasLoaded = true;
            }
        }

        private void RatioCoreIndexComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox target = null;

            int newCoreIndex = 0;
            int newConfigsIndex = -1;

            target = sender as ComboBox;
            if (target == null)
            {
                return;
            }

            if (SyncUserInterfaceFlag)
            {
                return;
            }

            // Picking another core position only shows that core's stored ratio index; nothing is
            // written to the items and no Changed event is raised, and a position with no item
            // leaves the ratio box as is.
            newCoreIndex = target.SelectedIndex;

            RetrieveCurrentIndex4CoreRatioConfig(newCoreIndex, out newConfigsIndex);

            if (newConfigsIndex >= 0 && newConfigsIndex != RatioSetupComboBox.SelectedIndex)
            {
                RatioSetupComboBox.SelectedIndex = newConfigsIndex;
            }
        }

        private void RatioAllCoreRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            OverclockConfigChangedTypes resultFlags = OverclockConfigChangedTypes.Original;
            CPURatioSetupModes cpuRatioSetupMode = CPURatioSetupModes.AllCores;

            if ((sender as RadioButton) == null)
            {
                return;
            }

            if (SyncUserInterfaceFlag)
            {
                return;
            }

            try
            {
                // Switching to all-cores writes the ratio currently shown to every non-skipped
                // item. Example: per-core indices 5, 6, 7 with the second core shown (6) all
                // become 6.
                ChangeCoreRatioConfigBySetupMode(cpuRatioSetupMode);

                // The change check and Changed event are posted to the dispatcher, so they run
                // after this handler returns; the lambda updates the captured resultFlags before
                // raising the event.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                            new Action(() =>
                                                            {
                                                                if (CheckChange4CoreRatioConfigs() == true)
                                                                {
                                                                    resultFlags = OverclockConfigChangedTypes.FrequencyChanged;
                                                                }

                                                                OnChanged(resultFlags);
                                                            }));
            }
            catch (Exception)
            {
            }
        }

        private void RatioPerCoreRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            OverclockConfigChangedTypes resultFlags = OverclockConfigChangedTypes.Original;
            CPURatioSetupModes cpuRatioSetupMode = CPURatioSetupModes.PerCore;

            if ((sender as RadioButton) == null)
            {
                return;
            }

            if (SyncUserInterfaceFlag)
            {
                return;
            }

            try
            {
                // Only the selected core gets the shown ratio; if that core's CurrentIndex already
                // equals it, the item is left as is.
                ChangeCoreRatioConfigBySetupMode(cpuRatioSetupMode);

                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                            new Action(() =>
                                                            {
                                                                if (CheckChange4CoreRatioConfigs() == true)
                                                                {
                                                                    resultFlags = OverclockConfigChangedTypes.FrequencyChanged;
                                                                }

                                                                OnChanged(resultFlags);
                                                            }));
            }
            catch (Exception)
            {
            }
        }

        private void RatioSetupComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OverclockConfigChangedTypes resultFlags = OverclockConfigChangedTypes.Original;
            CPURatioSetupModes cpuRatioSetupMode = CPURatioSetupModes.Unknown;

            if ((sender as ComboBox) == null)
            {
                return;
            }

            if (SyncUserInterfaceFlag)
            {
                return;
            }

            try
            {
                // The checked radio button decides whether the new ratio goes to one core or to
                // all; with neither checked the selection is dropped.
                RetrieveRatioSetupModeViaRadioButton(out cpuRatioSetupMode);

                if (CPURatioSetupModes.Unknown == cpuRatioSetupMode)
                {
                    return;
                }

                ChangeCoreRatioConfigBySetupMode(cpuRatioSetupMode);

                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                            new Action(() =>
                                                            {
                                                                if (CheckChange4CoreRatioConfigs() == true)
                                                                {
                                                                    resultFlags = OverclockConfigChangedTypes.FrequencyChanged;
                                                                }

                                                                OnChanged(resultFlags);
                                                            }));
            }
            catch (Exception)
            {
            }
        }

        private void AtomCoresComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox target = null;
            OverclockConfigChangedTypes resultFlags = OverclockConfigChangedTypes.Original;

            target = sender as ComboBox;
            if (target == null)
            {
                return;
            }

            if (SyncUserInterfaceFlag)
            {
                return;
            }

            if (m_atomCoresConfig == null)
            {
                return;
            }

            // The atom item is one of CoreRatioConfigs, so the core ratio check queued below sees
            // this change when that item is editable.
            m_atomCoresConfig.CurrentIndex = target.SelectedIndex;

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                        new Action(() =>
                                                        {
                                                            if (CheckChange4CoreRatioConfigs() == true)
                                                            {
                                                                resultFlags = OverclockConfigChangedTypes.FrequencyChanged;
                                                            }

                                                            OnChanged(resultFlags);
                                                        }));
        }

        private void FrequencyComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox target = null;
            OverclockConfigChangedTypes resultFlags = OverclockConfigChangedTypes.Original;

            target = sender as ComboBox;
            if (target == null)
            {
                return;
            }

            if (SyncUserInterfaceFlag)
            {
                return;
            }

            // The base clock is updated and Changed is raised synchronously, unlike the ratio
            // handlers, which post their event through the dispatcher.
            BaseClockConfig.CurrentIndex = target.SelectedIndex;

            if (CheckChange4BaseClockConfigs() == true)
            {
                resultFlags = OverclockConfigChangedTypes.FrequencyChanged;
            }
            OnChanged(resultFlags);
        }

        private void UncoreComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OverclockConfigChangedTypes resultFlags = OverclockConfigChangedTypes.Original;

            if ((sender as ComboBox) == null)
            {
                return;
            }

            // This handler stores no selection and does not check SyncUserInterfaceFlag; it only
            // reports whether any editable uncore item already differs.
            if (CheckChange4UnCoreRatioConfigs() == true)
            {
                resultFlags = OverclockConfigChangedTypes.FrequencyChanged;
            }

            OnChanged(resultFlags);
        }
        #endregion ~Event Handlers

        #region -  Helper Methods  -
        private void ChangeCoreRatioConfigs4CurrentIndexByAllCoresMode(int newCoreRatioSelectedIndex)
        {
            int newSkipApplicationId = -1;

            RetrieveSkipApplicationForCoreRatioConfig(out newSkipApplicationId);

            // Example: skip id 7 and items with ApplicationId 5, 7, 9; selecting index 3 sets
            // items 5 and 9 to 3 while item 7 keeps its own index. With no split-off entry the id
            // is -1 and every item is set.
            foreach (ControlConfigData coreRatioConfig in CoreRatioConfigs)
            {
                if ((newSkipApplicationId >= 0) && (coreRatioConfig.ApplicationId == newSkipApplicationId))
                {
                    continue;
                }

                if (coreRatioConfig.CurrentIndex != newCoreRatioSelectedIndex)
                {
                    coreRatioConfig.CurrentIndex = newCoreRatioSelectedIndex;
                }
            }
        }

        private void ChangeCoreRatioConfigs4CurrentIndexByPerCore(int newCoreIndex, int newCoreRatioSelectedIndex)
        {
            int newSkipApplicationId = -1;
            int coreCounter = -1;

            if (newCoreIndex < 0)
            {
                return;
            }

            RetrieveSkipApplicationForCoreRatioConfig(out newSkipApplicationId);

            // Counts only non-skipped items until the counter reaches newCoreIndex; a position
            // past the last item changes nothing. Example: ids 5, 7, 9 with skip 7 and position 1
            // update the item with id 9.
            foreach (ControlConfigData coreRatioConfig in CoreRatioConfigs)
            {
                if ((newSkipApplicationId >= 0) && (coreRatioConfig.ApplicationId == newSkipApplicationId))
                {
                    continue;
                }

                coreCounter++;
                if (coreCounter == newCoreIndex)
                {
                    if (coreRatioConfig.CurrentIndex == newCoreRatioSelectedIndex)
                    {
                        break;
                    }

                    coreRatioConfig.CurrentIndex = newCoreRatioSelectedIndex;
                    break;
                }
            }
        }

        private void RetrieveCPUVendor(out ProcessorVendors cpuVendor)
        {
            uint family = 0;

            cpuVendor = ProcessorVendors.Intel;
            // The out parameter replaces the Intel default; the family value is discarded.
            ProcessorInterpretor.GetManuature(out cpuVendor, out family);
        }

        private void RetrieveCurrentIndex4CoreRatioConfig(int logicalCoreIndex, out int coreRatioCurrentIndex)
        {
            int newSkipApplicationId = -1;
            int tableIndex = -1;

            coreRatioCurrentIndex = -1;

            RetrieveSkipApplicationForCoreRatioConfig(out newSkipApplicationId);
            // The logical position is translated to a CoreRatioConfigs index first; -1 means no
            // item sits at that position and the out value stays -1.
            tableIndex = IndexOfCoreRatioConfigs(logicalCoreIndex, newSkipApplicationId);
            if (tableIndex == -1)
            {
                return;
            }

            coreRatioCurrentIndex = CoreRatioConfigs[tableIndex].CurrentIndex;
        }

        private void RetrieveSkipApplicationForCoreRatioConfig(out int skipApplicationId)
        {
            skipApplicationId = -1;
            // -1 when no entry was split off, which the all-cores, per-core and mode helpers treat
            // as skipping nothing.
            if (m_atomCoresConfig == null)
            {
                return;
            }

            skipApplicationId = m_atomCoresConfig.ApplicationId;
        }

        private int IndexOfCoreRatioConfigs(int logicalCoreIndex, int skipApplicationId)
        {
            int tableIndex = -1;
            int coreIndex = -1;

            if (CoreRatioConfigs.Count == 0)
            {
                return tableIndex;
            }

            // Example: ApplicationIds 5, 7, 9 with skip 7 and logical index 1; index 0 counts as
            // position 0, index 1 is skipped, index 2 becomes position 1 and is returned. No match
            // returns -1.
            for (int ratioIndex = 0; ratioIndex < CoreRatioConfigs.Count; ratioIndex++)
            {
                if (CoreRatioConfigs[ratioIndex].ApplicationId == skipApplicationId)
                {
                    continue;
                }

                coreIndex++;
                if (coreIndex == logicalCoreIndex)
                {
                    tableIndex = ratioIndex;
                    break;
                }
            }

            return tableIndex;
        }

        private CPURatioSetupModes ToCPURatioSetupMode(ControlConfigDataCollection targetDatas, int skipApplicationId)
        {
            CPURatioSetupModes newSetupMode = CPURatioSetupModes.AllCores;
            int dataCount = 0;
            int ratioIndex = -1;

            // Items matching skipApplicationId are ignored only when it is 0 or more; the first
            // remaining CurrentIndex is the reference and any later different value gives PerCore.
            // Example: 4, 4, 4 gives AllCores; 4, 4, 6 gives PerCore at the third item, and an
            // empty or single-item list gives AllCores.
            if (targetDatas.Count < 1)
            {
                return newSetupMode;
            }

            dataCount = targetDatas.Count;
            for (int dataIndex = 0; dataIndex < dataCount; dataIndex++)
            {
                if (skipApplicationId >= 0)
                {
                    if (targetDatas[dataIndex].ApplicationId == skipApplicationId)
                    {
                        continue;
                    }
                }

                if (ratioIndex == -1)
                {
                    ratioIndex = targetDatas[dataIndex].CurrentIndex;
                }
                else if (ratioIndex != targetDatas[dataIndex].CurrentIndex)
                {
                    newSetupMode = CPURatioSetupModes.PerCore;
                    break;
                }
            }

            return newSetupMode;
        }
        #endregion ~Helper Methods

        #region -  Dependency Property Call Back Methods  -
        /// <summary>
        /// LocaleName改變時的改變實體
        /// </summary>
        /// <param name="obj">
        /// DependencyObject
        /// </param>
        /// <param name="args">
        /// 改變事件實體
        /// </param>
        private static void OnLocaleNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockFrequencyTuningPanel target = null;
            string newLocaleName = string.Empty;

            target = obj as OverclockFrequencyTuningPanel;
            if (target == null)
            {
                return;
            }

            // The static callback forwards to the instance, and any exception from the
            // localization pass is swallowed here instead of reaching the property setter.
            try
            {
                newLocaleName = (string)args.NewValue;
                target.HandleOnLocaleNameChangedChanged(newLocaleName);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 功能停用旗標改變時的改變實體
        /// </summary>
        /// <param name="obj">
        /// DependencyObject
        /// </param>
        /// <param name="args">
        /// 改變事件實體
        /// </param>
        private static void OnDisableFunctionFlagsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockFrequencyTuningPanel target = null;
            OverclockDisableFunctions disableFunctions = OverclockDisableFunctions.None;

            target = obj as OverclockFrequencyTuningPanel;
            if (target == null)
            {
                return;
            }

            // The static callback forwards to the instance, and any exception while enabling or
            // disabling controls is swallowed here.
            try
            {
                disableFunctions = (OverclockDisableFunctions)args.NewValue;
                target.HandleOnDisableFunctionFlagsChanged(disableFunctions);
            }
            catch (Exception)
            {

            }
        }
        #endregion ~Dependency Property Call Back Methods

        /// <summary>
        /// The ratio item split off on Intel, held by reference as one of CoreRatioConfigs, or null
        /// when none was found or on AMD; its ApplicationId is the skip id for all logical core
        /// mapping.
        /// </summary>
        private ControlConfigData m_atomCoresConfig;
    }
}
