/*
 * A WPF user control that lists voltage alert ranges, one row per device, each with a range slider
 * and toggle buttons, and reports edits to its host through a bubbling Changed routed event.
 * Callers load rows with InitialConfig. On first use it fills the Configs collection, binds it to
 * RangeListView and stores clones in OriginalConfigs as the baseline; later calls only copy
 * minimum and maximum values onto existing rows. RefreshHardwareMonitor pushes live readings and
 * titles into the rows, matched by DeviceUUID. ChangeConfig turns Reset, Apply, Default and Import
 * commands into writes between Configs, OriginalConfigs and DefaultConfigs, and the CheckChange
 * overloads compare rows against a reference list to choose the change type each event reports.
 * Row controls are wired when each list item loads, and their handlers raise Changed with the
 * result of those comparisons.
 */
using Norrano.ControlHelpers;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.Maths;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert;
using MahApps.Metro.Controls;
using MB.TORDARA.EZTune.Languages;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MB.TORDARA.EZTune.Overclock
{
    /// <summary>
    /// Interaction logic for SASegmentRangePanel.xaml
    /// </summary>
    public partial class SASegmentRangePanel : UserControl
    {
        #region Event Handlers & Custom Event Args

        // Declare the routed event
        public static readonly RoutedEvent ChangedEvent = EventManager.RegisterRoutedEvent(name: "Changed", routingStrategy: RoutingStrategy.Bubble, handlerType: typeof(OverclockConfigurationChangedRoutedEventHandler), ownerType: typeof(SASegmentRangePanel));

        /// <summary>
        /// Bubbling routed event raised only through OnChanged, so hosts higher in the element tree
        /// receive it; its args carry the change type and the command button that caused it.
        /// </summary>
        public event OverclockConfigurationChangedRoutedEventHandler Changed
        {
            add { AddHandler(ChangedEvent, value); }
            remove { RemoveHandler(ChangedEvent, value); }
        }
        #endregion Event Handlers & Custom Event Args

        #region Dependency Properties
        /// <summary>
        /// Panel title text; it starts as the registration default and is replaced from localized
        /// texts when LocaleName changes and the lookup yields the PERFORMANCE_CATEGORY_VOLTAGE
        /// key.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(SASegmentRangePanel), new PropertyMetadata("Voltage"));

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
        #endregion Dependency Properties

        #region Constructor
        /// <summary>
        /// In the designer the constructor returns right after InitializeComponent, so HasLoaded is
        /// never set and Configs, OriginalConfigs and DefaultConfigs keep their null registration
        /// defaults; at run time each instance gets its own empty collections.
        /// </summary>
        public SASegmentRangePanel()
        {
            InitializeComponent();
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            this.HasLoaded = false;

            this.Configs = new SystemAlertRangeSelectionControlDataConfigCollection();
            this.OriginalConfigs = new List<SystemAlertDataConfig>();
            // Assigning an empty DefaultConfigs runs OnDefaultConfigsChanged, but
            // HandleOnDefaultConfigsChanged returns on an empty list, so construction raises no
            // Changed event.
            this.DefaultConfigs = new List<SystemAlertDataConfig>();
        }
        #endregion Constructor

        #region Public Properties
        /// <summary>
        /// Becomes true the first time the control's Loaded handler runs; the Unloaded handler does
        /// not clear it, so it stays true after the control is removed.
        /// </summary>
        public bool HasLoaded
        {
            get; set;
        }

        /// <summary>
        /// Changes go through OnLocaleNameChanged. As with any WPF registration default, the
        /// initial en-US value does not invoke the callback, so Header keeps its default until
        /// LocaleName is set to a different value that is not blank.
        /// </summary>
        public static readonly DependencyProperty LocaleNameProperty = DependencyProperty.Register("LocaleName", typeof(string), typeof(SASegmentRangePanel), new PropertyMetadata("en-US", OnLocaleNameChanged));
        public string LocaleName
        {
            get { return (string)GetValue(LocaleNameProperty); }
            set { SetValue(LocaleNameProperty, value); }
        }

        /// <summary>
        /// Chooses which sensor readings RefreshHardwareMonitor accepts; ToSensorType maps the
        /// VoltageAlert flag to SensorTypes.Voltage.
        /// </summary>
        public static readonly DependencyProperty PanelSelectionProperty = DependencyProperty.Register("PanelSelection", typeof(OverclockTuningPanelTypes), typeof(SASegmentRangePanel), new PropertyMetadata(OverclockTuningPanelTypes.VoltageAlert));
        public OverclockTuningPanelTypes PanelSelection
        {
            get { return (OverclockTuningPanelTypes)this.GetValue(PanelSelectionProperty); }
            set { this.SetValue(PanelSelectionProperty, value); }
        }

        /// <summary>
        /// Baseline that decides whether the rows count as changed; SyncOriginalConfig fills it
        /// with clones on the first InitialConfig, ApplyConfig hands it to the converter, and Reset
        /// restores rows from it.
        /// </summary>
        public static readonly DependencyProperty OriginalConfigsProperty = DependencyProperty.Register("OriginalConfigs", typeof(List<SystemAlertDataConfig>), typeof(SASegmentRangePanel));
        public List<SystemAlertDataConfig> OriginalConfigs
        {
            get { return (List<SystemAlertDataConfig>)this.GetValue(OriginalConfigsProperty); }
            set { this.SetValue(OriginalConfigsProperty, value); }
        }

        /// <summary>
        /// Reference for the Default command and for IsDefaultParameters. Assigning a new non-empty
        /// list raises Changed with Original and None; adding items to the existing list in place
        /// does not run the callback, because WPF calls it only when the property value itself
        /// changes.
        /// </summary>
        public static readonly DependencyProperty DefaultConfigsProperty = DependencyProperty.Register("DefaultConfigs", typeof(List<SystemAlertDataConfig>), typeof(SASegmentRangePanel), new PropertyMetadata(OnDefaultConfigsChanged));
        public List<SystemAlertDataConfig> DefaultConfigs
        {
            get { return (List<SystemAlertDataConfig>)this.GetValue(DefaultConfigsProperty); }
            set { this.SetValue(DefaultConfigsProperty, value); }
        }

        /// <summary>
        /// Rows shown in RangeListView once InitialConfig binds them; every lookup in this class
        /// matches rows to readings and reference entries by DeviceUUID.
        /// </summary>
        public static readonly DependencyProperty ConfigsProperty = DependencyProperty.Register("Configs", typeof(SystemAlertRangeSelectionControlDataConfigCollection), typeof(SASegmentRangePanel));
        public SystemAlertRangeSelectionControlDataConfigCollection Configs
        {
            get { return (SystemAlertRangeSelectionControlDataConfigCollection)GetValue(ConfigsProperty); }
            set { SetValue(ConfigsProperty, value); }
        }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// The ItemsSource check separates the first load from later ones. Example: a first call
        /// with three configs fills Configs, binds it and snapshots OriginalConfigs; a second call
        /// only updates the ranges of rows whose DeviceUUID matches and leaves OriginalConfigs as
        /// it was. If the first call leaves Configs empty, ItemsSource stays null and the next call
        /// is again treated as a first load.
        /// </summary>
        public void InitialConfig(List<SystemAlertDataConfig> newConfigs)
        {
            if (this.RangeListView.ItemsSource == null)
            {
                this.InitialConfigEx(newConfigs: newConfigs);
                this.SyncOriginalConfig(newConfigs: newConfigs);
            }
            else
            {
                this.InitialConfigEx2(newConfigs: newConfigs);
            }
        }

        /// <summary>
        /// Returns early on a null or empty list, or when PanelSelection maps to no sensor type.
        /// Readings of other sensor types, and readings whose DeviceUUID has no row, are skipped;
        /// row values are assigned only when they differ from the reading.
        /// </summary>
        public void RefreshHardwareMonitor(List<HardwareMonitoredData> newHardwareMonitoredDatas)
        {
            int subItemIndex = 0;
            SystemAlertRangeSelectionControlDataConfigCollection pSystemAlertControlDataConfigs = null;
            SystemAlertRangeSelectionControlDataConfig systemAllertItem = null;
            SensorTypes targetSensorType = SensorTypes.None;
            if (newHardwareMonitoredDatas == null || newHardwareMonitoredDatas.Count == 0)
            {
                return;
            }

            targetSensorType = this.ToSensorType(targetPanelType: this.PanelSelection);
            if (targetSensorType == SensorTypes.None)
            {
                return;
            }

            // A local reference is passed because InternalIndexOf takes the collection by ref.
            pSystemAlertControlDataConfigs = this.Configs;
            foreach (HardwareMonitoredData aItem in newHardwareMonitoredDatas)
            {
                if (aItem.Type == targetSensorType)
                {
                    subItemIndex = this.InternalIndexOf(deviceUUID: aItem.DeviceUUID, pSystemAlertControlDataConfigs: ref pSystemAlertControlDataConfigs);
                    if (subItemIndex != -1)
                    {
                        systemAllertItem = pSystemAlertControlDataConfigs[subItemIndex];
                        // A blank or whitespace title never replaces the row's title, and a title
                        // that differs only in letter case counts as equal, so "VCORE" does not
                        // overwrite "VCore".
                        if (string.IsNullOrEmpty(aItem.Title) == false &&
                            string.IsNullOrWhiteSpace(aItem.Title) == false &&
                            string.Compare(systemAllertItem.Title, aItem.Title, true, CultureInfo.InvariantCulture) != 0)
                        {
                            systemAllertItem.Title = aItem.Title;
                        }
                        if (systemAllertItem.HardwareMonitorValue != aItem.Value)
                        {
                            systemAllertItem.HardwareMonitorValue = aItem.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends a command to the matching restore or apply step. The flags decide whether that
        /// step raises Changed, and bCheckIsEditable4Rest is passed on to the Reset path. Commands
        /// other than Reset, Apply and Default do nothing; the combined Reset|Default value has its
        /// own empty case.
        /// </summary>
        public void ChangeConfig(CommandButtonTypes newCommandButtonType, bool bCheckIsEditable4Rest = true, bool bTriggerChangedEvent = true)
        {
            switch (newCommandButtonType)
            {
                case CommandButtonTypes.Reset:
                    this.ResetConfig(bCheckIsEditable: bCheckIsEditable4Rest, bTriggerChangedEvent: bTriggerChangedEvent);
                    break;

                case CommandButtonTypes.Apply:
                    this.ApplyConfig(bTriggerChangedEvent: bTriggerChangedEvent);
                    break;

                case CommandButtonTypes.Default:
                    this.ResetDefaultConfig(bTriggerChangedEvent: bTriggerChangedEvent);
                    break;

                case CommandButtonTypes.Reset | CommandButtonTypes.Default:
                    break;

                case CommandButtonTypes.Export:
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Variant for commands that bring in a new config list. Reset reloads through
        /// InitialConfig without raising Changed. Import and ImportInternal reload and then always
        /// raise Changed, reporting SAFanChanged when the rows now differ from OriginalConfigs and
        /// Original otherwise. All other commands are ignored.
        /// </summary>
        public void ChangeConfig(CommandButtonTypes newCommandButtonType, List<SystemAlertDataConfig> newConfigs)
        {
            OverclockConfigChangedTypes targetChangedType = OverclockConfigChangedTypes.Original;

            switch (newCommandButtonType)
            {
                case CommandButtonTypes.Reset:
                    this.InitialConfig(newConfigs: newConfigs);
                    break;

                case CommandButtonTypes.Import:
                case CommandButtonTypes.ImportInternal:
                    this.InitialConfig(newConfigs: newConfigs);
                    // On a first load OriginalConfigs has just been synced from the same list. On
                    // later loads only the rows' ranges were updated and the baseline was not, so
                    // imported ranges that differ from the baseline make IsChanged true.
                    if (this.IsChanged() == true)
                    {
                        targetChangedType = OverclockConfigChangedTypes.SAFanChanged;
                    }
                    this.OnChanged(newChangeType: targetChangedType, newCommandButtonType: newCommandButtonType);
                    break;

                case CommandButtonTypes.Default:
                case CommandButtonTypes.Apply:
                case CommandButtonTypes.ExportInternal:
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// True when there are no rows or no default configs, or when no row differs from its
        /// DefaultConfigs entry; CheckDefault first copies each row's EnableAudio into
        /// DefaultConfigs.
        /// </summary>
        public bool IsDefaultParameters()
        {
            return this.CheckDefault(targetConfigs: this.Configs);
        }

        /// <summary>
        /// True when at least one row differs from its OriginalConfigs entry, or when there are no
        /// rows but OriginalConfigs has entries; a null Configs gives false.
        /// </summary>
        public bool IsChanged()
        {
            bool bReturn = false;

            bReturn = this.CheckChange(targetConfigs: this.Configs);

            return bReturn;
        }
        #endregion Public Methods

        #region Internal Methods
        /// <summary>
        /// Every Changed event from this control passes through here; the button type defaults to
        /// None for edits made directly in the rows.
        /// </summary>
        internal void OnChanged(OverclockConfigChangedTypes newChangeType, CommandButtonTypes newCommandButtonType = CommandButtonTypes.None)
        {
            OverclockConfigurationChangedRoutedEventArgs newConfigurationChangedRoutedEventArgs = new OverclockConfigurationChangedRoutedEventArgs(ChangedEvent, newChangeType, newCommandButtonType);
            RaiseEvent(newConfigurationChangedRoutedEventArgs);
        }
        #endregion Internal Methods

        #region Private Methods
        /// <summary>
        /// First-load path. The live Configs collection and the new list go to
        /// SystemAlertConverter.ToControlDataConfig, and ItemsSource is set only when Configs then
        /// holds rows and nothing is bound yet. Null or empty input, or a null Configs as in design
        /// mode, leaves everything unchanged.
        /// </summary>
        private void InitialConfigEx(List<SystemAlertDataConfig> newConfigs)
        {
            SystemAlertRangeSelectionControlDataConfigCollection pSystemAlertControlDataConfigs = null;
            if (newConfigs == null || newConfigs.Count == 0)
            {
                return;
            }

            if (this.Configs == null)
            {
                return;
            }
            pSystemAlertControlDataConfigs = this.Configs;

            SystemAlertConverter.ToControlDataConfig(dataConfigs: ref newConfigs, pSystemAlertControlDataConfigs: ref pSystemAlertControlDataConfigs);
            if (this.Configs.Count > 0 && this.RangeListView.ItemsSource == null)
            {
                this.RangeListView.ItemsSource = this.Configs;
            }
        }

        /// <summary>
        /// Converts the new configs into a temporary collection and matches rows by DeviceUUID.
        /// Only MaximumValue and MinimumValue are copied, leaving DisplayItem and EnableAudio as
        /// the user set them. Existing rows with no match are left unchanged, and new entries with
        /// no existing row are dropped.
        /// </summary>
        private void InitialConfigEx2(List<SystemAlertDataConfig> newConfigs)
        {
            SystemAlertRangeSelectionControlDataConfigCollection pSystemAlertControlDataConfigs = null;
            SystemAlertRangeSelectionControlDataConfigCollection pUpdateSystemAlertControlDataConfigs = null;
            int updateItemIndex = 0;

            if (newConfigs == null || newConfigs.Count == 0)
            {
                return;
            }

            if (this.Configs == null)
            {
                return;
            }
            pSystemAlertControlDataConfigs = this.Configs;

            pUpdateSystemAlertControlDataConfigs = new SystemAlertRangeSelectionControlDataConfigCollection();
            SystemAlertConverter.ToControlDataConfig(dataConfigs: ref newConfigs, pSystemAlertControlDataConfigs: ref pUpdateSystemAlertControlDataConfigs);
            for (int i = 0; i < pSystemAlertControlDataConfigs.Count; ++i)
            {
                updateItemIndex = this.InternalIndexOf(deviceUUID: pSystemAlertControlDataConfigs[i].DeviceUUID, pSystemAlertControlDataConfigs: ref pUpdateSystemAlertControlDataConfigs);
                if (updateItemIndex != -1)
                {
                    if (pSystemAlertControlDataConfigs[i].SelectionRange.MaximumValue != pUpdateSystemAlertControlDataConfigs[updateItemIndex].SelectionRange.MaximumValue)
                    {
                        pSystemAlertControlDataConfigs[i].SelectionRange.MaximumValue = pUpdateSystemAlertControlDataConfigs[updateItemIndex].SelectionRange.MaximumValue;
                    }
                    if (pSystemAlertControlDataConfigs[i].SelectionRange.MinimumValue != pUpdateSystemAlertControlDataConfigs[updateItemIndex].SelectionRange.MinimumValue)
                    {
                        pSystemAlertControlDataConfigs[i].SelectionRange.MinimumValue = pUpdateSystemAlertControlDataConfigs[updateItemIndex].SelectionRange.MinimumValue;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the baseline with the Clone result of each new entry rather than the entries
        /// themselves. A null or empty list keeps the previous baseline, and a null OriginalConfigs
        /// skips the sync.
        /// </summary>
        private void SyncOriginalConfig(List<SystemAlertDataConfig> newConfigs)
        {
            if (newConfigs == null || newConfigs.Count == 0)
            {
                return;
            }
            if (this.OriginalConfigs == null)
            {
                return;
            }
            if (this.OriginalConfigs.Count > 0)
            {
                this.OriginalConfigs.Clear();
            }
            foreach (var aNewConfig in newConfigs)
            {
                this.OriginalConfigs.Add((SystemAlertDataConfig)aNewConfig.Clone());
            }
        }

        /// <summary>
        /// Passes the live rows and the OriginalConfigs list to SystemAlertConverter.ToDataConfig
        /// and then, if asked, raises Changed with Original and Apply.
        /// </summary>
        private void ApplyConfig(bool bTriggerChangedEvent = false)
        {
            SystemAlertRangeSelectionControlDataConfigCollection tuningConfigs = null;
            List<SystemAlertDataConfig> originalConfigs = null;

            // Local copies are used because the converter takes both lists by ref.
            tuningConfigs = this.Configs;
            originalConfigs = this.OriginalConfigs;
            SystemAlertConverter.ToDataConfig(pSystemAlertControlDataConfigs: ref tuningConfigs, dataConfigs: ref originalConfigs);

            if (bTriggerChangedEvent)
            {
                this.OnChanged(newChangeType: OverclockConfigChangedTypes.Original, newCommandButtonType: CommandButtonTypes.Apply);
            }
        }

        /// <summary>
        /// Restores rows from OriginalConfigs in Reset mode, so DisplayItem and EnableAudio are
        /// restored along with the ranges. It returns without an event when there is no baseline;
        /// otherwise the event reports Original with Reset.
        /// </summary>
        private void ResetConfig(bool bCheckIsEditable, bool bTriggerChangedEvent = false)
        {
            OverclockConfigChangedTypes targetChangedType = OverclockConfigChangedTypes.Original;
            CommandButtonTypes targetCommandButtonType = CommandButtonTypes.Reset;

            if (this.OriginalConfigs == null || this.OriginalConfigs.Count == 0)
            {
                return;
            }

            this.ResetConfig(commandButtonSelection: targetCommandButtonType, referenceConfigs: this.OriginalConfigs);
            if (bTriggerChangedEvent)
            {
                this.OnChanged(newChangeType: targetChangedType, newCommandButtonType: targetCommandButtonType);
            }
        }

        /// <summary>
        /// Restores rows from DefaultConfigs in Reset mode, so DisplayItem and EnableAudio are
        /// copied as well as the ranges, and the event names Reset as its button. The change type
        /// is judged against OriginalConfigs, not the defaults: if the default ranges differ from
        /// the baseline, the event carries SAVoltageChanged.
        /// </summary>
        private void ResetDefaultConfig(bool bTriggerChangedEvent = false)
        {
            OverclockConfigChangedTypes targetChangedType = OverclockConfigChangedTypes.Original;
            CommandButtonTypes targetCommandButtonType = CommandButtonTypes.Reset;

            if (this.DefaultConfigs == null || this.DefaultConfigs.Count == 0)
            {
                return;
            }

            this.ResetConfig(commandButtonSelection: targetCommandButtonType, referenceConfigs: this.DefaultConfigs);
            if (bTriggerChangedEvent)
            {
                if (this.IsChanged() == true)
                {
                    targetChangedType = OverclockConfigChangedTypes.SAVoltageChanged;
                }
                this.OnChanged(newChangeType: targetChangedType, newCommandButtonType: targetCommandButtonType);
            }
        }

        /// <summary>
        /// Core restore step. Each row looks up the reference entry with the same DeviceUUID, and
        /// rows without one are left untouched. Reset mode also copies DisplayItem and EnableAudio;
        /// any other mode copies only the range. Each property is written only when the new value
        /// differs.
        /// </summary>
        private void ResetConfig(CommandButtonTypes commandButtonSelection, List<SystemAlertDataConfig> referenceConfigs)
        {
            int mappingItemIndex = 0;
            List<SystemAlertDataConfig> pReferenceConfigs = null;
            float targetValue = 0.0f;

            if (referenceConfigs == null || referenceConfigs.Count == 0)
            {
                return;
            }

            if (this.Configs == null || (this.Configs != null && this.Configs.Count == 0))
            {
                return;
            }

            pReferenceConfigs = referenceConfigs;
            foreach (SystemAlertRangeSelectionControlDataConfig aConfig in this.Configs)
            {
                // A result of -1 means the reference list has no entry for this device, and that
                // row is skipped.
                mappingItemIndex = SystemAlertDataConfig.IndexOf(deviceUUID: aConfig.DeviceUUID, dataConfigs: ref pReferenceConfigs);
                if (mappingItemIndex != -1)
                {
                    SystemAlertDataConfig dataConfigTarget = pReferenceConfigs[mappingItemIndex];
                    if (commandButtonSelection == CommandButtonTypes.Reset)
                    {
                        if (dataConfigTarget.DisplayItem != aConfig.DisplayItem)
                        {
                            aConfig.DisplayItem = dataConfigTarget.DisplayItem;
                        }
                        if (dataConfigTarget.EnableAudio != aConfig.EnableAudio)
                        {
                            aConfig.EnableAudio = dataConfigTarget.EnableAudio;
                        }
                    }

                    targetValue = 0.0f;
                    // Reference entries store the range as LowerValue and UpperValue with a
                    // Precision, while rows hold MinimumValue and MaximumValue. Each bound
                    // therefore goes through BasicMath.Division with that Precision before it is
                    // compared and assigned.
                    targetValue = BasicMath.Division(value: dataConfigTarget.SelectionRange.LowerValue, precision: dataConfigTarget.SelectionRange.Precision);
                    if (targetValue != aConfig.SelectionRange.MinimumValue)
                    {
                        aConfig.SelectionRange.MinimumValue = targetValue;
                    }
                    targetValue = BasicMath.Division(value: dataConfigTarget.SelectionRange.UpperValue, precision: dataConfigTarget.SelectionRange.Precision);
                    if (targetValue != aConfig.SelectionRange.MaximumValue)
                    {
                        aConfig.SelectionRange.MaximumValue = targetValue;
                    }
                }
            }
        }

        /// <summary>
        /// Compares the rows against the baseline in OriginalConfigs and leaves EnableAudio
        /// untouched.
        /// </summary>
        private bool CheckChange(SystemAlertRangeSelectionControlDataConfigCollection targetConfigs)
        {
            return this.CheckChange(targetConfigs: targetConfigs, compareConfigs: this.OriginalConfigs);
        }

        /// <summary>
        /// Returns true when a change is found. A true result from CompareDataConfig is read as a
        /// match, as the per-device overload also reads it. The loop stops at the first matched row
        /// that differs and returns true. A row with no entry in compareConfigs sets bReturn, but a
        /// later matched row overwrites it, so unmatched rows alone never yield true. Example: rows
        /// A (equal) and B (no entry) end with bReturn true and return false. An empty
        /// targetConfigs skips the loop and returns true.
        /// </summary>
        private bool CheckChange(SystemAlertRangeSelectionControlDataConfigCollection targetConfigs, List<SystemAlertDataConfig> compareConfigs, bool bSyncCompare2EnableAudio = false)
        {
            bool bReturn = false;
            int mappingItemIndex = 0;
            List<SystemAlertDataConfig> pCompareConfigs = null;

            if (targetConfigs == null)
            {
                return bReturn;
            }
            if (compareConfigs == null)
            {
                return bReturn;
            }
            if (compareConfigs.Count == 0)
            {
                // With an empty compare list, the result is whether OriginalConfigs and
                // targetConfigs differ in count, whichever list was passed as compareConfigs.
                bReturn = this.OriginalConfigs.Count != targetConfigs.Count;
                return bReturn;
            }

            pCompareConfigs = compareConfigs;
            foreach (SystemAlertRangeSelectionControlDataConfig aConfig in targetConfigs)
            {
                mappingItemIndex = 0;
                mappingItemIndex = SystemAlertDataConfig.IndexOf(deviceUUID: aConfig.DeviceUUID, dataConfigs: ref pCompareConfigs);
                if (mappingItemIndex == -1)
                {
                    bReturn = true;
                    continue;
                }
                SystemAlertDataConfig dataConfigTarget = pCompareConfigs[mappingItemIndex];
                // Only CheckDefault turns this on. It copies each row's EnableAudio into the
                // matching compare entry before comparing, which writes into the compare list
                // itself.
                if (bSyncCompare2EnableAudio)
                {
                    if (dataConfigTarget.EnableAudio != aConfig.EnableAudio)
                    {
                        dataConfigTarget.EnableAudio = aConfig.EnableAudio;
                    }
                }

                bReturn = SystemAlertControlDataConfig.CompareDataConfig(config1: dataConfigTarget, config2: aConfig);
                if (bReturn == false)
                {
                    break;
                }
            }

            return !bReturn;
        }

        /// <summary>
        /// Per-row check used by the slider handlers. It returns true only when the device has both
        /// a row and an OriginalConfigs entry and CompareDataConfig reports them different; a
        /// device missing from either side counts as unchanged.
        /// </summary>
        private bool CheckChange(ushort deviceUUID)
        {
            bool bHasChanged = false;
            ushort targetDeviceUUID = 0;
            int targetIndex = 0;
            SystemAlertRangeSelectionControlDataConfigCollection pSystemAlertRangeSelectionControlDataConfigCollection = null;
            int sourceIndex = 0;
            List<SystemAlertDataConfig> pSystemAlertDataConfigs = null;

            targetDeviceUUID = deviceUUID;
            pSystemAlertRangeSelectionControlDataConfigCollection = this.Configs;
            targetIndex = this.InternalIndexOf(deviceUUID: targetDeviceUUID, pSystemAlertControlDataConfigs: ref pSystemAlertRangeSelectionControlDataConfigCollection);
            if (targetIndex == -1)
            {
                return bHasChanged;
            }

            pSystemAlertDataConfigs = this.OriginalConfigs;
            sourceIndex = SystemAlertDataConfig.IndexOf(deviceUUID: targetDeviceUUID, dataConfigs: ref pSystemAlertDataConfigs);
            if (sourceIndex == -1)
            {
                return bHasChanged;
            }

            if (SystemAlertControlDataConfig.CompareDataConfig(config1: this.OriginalConfigs[sourceIndex], config2: pSystemAlertRangeSelectionControlDataConfigCollection[targetIndex]) == false)
            {
                bHasChanged = true;
            }

            return bHasChanged;
        }

        /// <summary>
        /// Returns true when there is nothing to compare: no rows or no default list. Otherwise it
        /// inverts the change check against DefaultConfigs with EnableAudio synced. A row that
        /// differs from its default only in EnableAudio therefore cannot make this false, because
        /// that value is copied into the default entry before the comparison.
        /// </summary>
        private bool CheckDefault(SystemAlertRangeSelectionControlDataConfigCollection targetConfigs)
        {
            if (targetConfigs == null || (targetConfigs != null && targetConfigs.Count == 0))
            {
                return true;
            }

            if (this.DefaultConfigs == null || this.DefaultConfigs.Count == 0)
            {
                return true;
            }

            return !this.CheckChange(targetConfigs: targetConfigs, compareConfigs: this.DefaultConfigs, bSyncCompare2EnableAudio: true);
        }

        /// <summary>
        /// Only the VoltageAlert flag maps to a sensor type; any panel value without it yields
        /// None, and RefreshHardwareMonitor then ignores all readings.
        /// </summary>
        private SensorTypes ToSensorType(OverclockTuningPanelTypes targetPanelType)
        {
            SensorTypes targetSensorType = SensorTypes.None;

            if (targetPanelType.HasFlag(OverclockTuningPanelTypes.VoltageAlert))
            {
                targetSensorType = SensorTypes.Voltage;
            }

            return targetSensorType;
        }

        /// <summary>
        /// Linear search for the first row with the given DeviceUUID. The counter grows only on
        /// mismatches, so at the break it equals the matched position; without a match it is set to
        /// -1. Example: UUIDs 5, 9 and 12 give 1 when searching for 9 and -1 when searching for 7.
        /// Count is read first, so the collection must not be null; the ref parameter is never
        /// reassigned.
        /// </summary>
        private int InternalIndexOf(ushort deviceUUID, ref SystemAlertRangeSelectionControlDataConfigCollection pSystemAlertControlDataConfigs)
        {
            int mappingIndex = 0;
            bool bFind = false;

            if (pSystemAlertControlDataConfigs.Count == 0)
            {
                mappingIndex = -1;
                return mappingIndex;
            }

            foreach (SystemAlertRangeSelectionControlDataConfig aItem in pSystemAlertControlDataConfigs)
            {
                if (aItem.DeviceUUID != deviceUUID)
                {
                    ++mappingIndex;
                }
                else
                {
                    bFind = true;
                    break;
                }
            }
            if (!bFind)
            {
                mappingIndex = -1;
            }

            return mappingIndex;
        }
        #endregion Private Methods

        #region Property Changed Handlers
        /// <summary>
        /// newLocaleName is used only for the blank check; the texts come from CulturesHelper for
        /// this element. Header changes only when the result contains PERFORMANCE_CATEGORY_VOLTAGE,
        /// and an empty result or a missing key leaves it as it was.
        /// </summary>
        private void HandleOnLocaleNameChangedChanged(string newLocaleName)
        {
            Dictionary<string, string> localeTextValues = null;
            string contentKey = string.Empty;
            string contentValue = string.Empty;

            if (string.IsNullOrEmpty(newLocaleName) || string.IsNullOrWhiteSpace(newLocaleName))
            {
                return;
            }
            localeTextValues = new Dictionary<string, string>();

            CulturesHelper.GetOverclockVoltageCategoryText(targetFrameworkElement: this, keyValuePairs: ref localeTextValues);
            if (localeTextValues.Count == 0)
            {
                return;
            }

            contentKey = "PERFORMANCE_CATEGORY_VOLTAGE";
            if (localeTextValues.TryGetValue(contentKey, out contentValue))
            {
                this.Header = contentValue;
            }
        }

        /// <summary>
        /// A new non-empty default list is announced with Original and None; a null or empty list
        /// raises nothing.
        /// </summary>
        private void HandleOnDefaultConfigsChanged(List<SystemAlertDataConfig> newConfigs)
        {
            OverclockConfigChangedTypes targetChangedType = OverclockConfigChangedTypes.Original;
            CommandButtonTypes targetCommandButtonType = CommandButtonTypes.None;

            if (newConfigs == null || newConfigs.Count == 0)
            {
                return;
            }

            this.OnChanged(newChangeType: targetChangedType, newCommandButtonType: targetCommandButtonType);
        }
        #endregion Property Changed Handlers

        #region UI Events
        private void SASegmentRangePanel_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.HasLoaded == false)
            {
                this.HasLoaded = true;
            }
        }

        private void SASegmentRangePanel_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Hooks each row container's Loaded event so the row's controls can be wired. Items that
        /// are not SystemAlertControlDataConfig, or that have no generated container yet, are
        /// skipped, since ContainerFromItem returns null for an item without a container.
        /// </summary>
        private void FanAlertListView_Loaded(object sender, RoutedEventArgs e)
        {
            ListView targetListView = null;

            targetListView = sender as ListView;
            if (targetListView == null)
            {
                return;
            }

            for (int i = 0; i < targetListView.Items.Count; ++i)
            {
                SystemAlertControlDataConfig targetItem = targetListView.Items[i] as SystemAlertControlDataConfig;
                if (targetItem != null)
                {
                    ListViewItem targetListViewItem = (ListViewItem)targetListView.ItemContainerGenerator.ContainerFromItem(targetItem);
                    if (targetListViewItem != null)
                    {
                        targetListViewItem.Loaded += FanAlertListViewItem_Loaded;
                    }
                }
            }
        }

        /// <summary>
        /// Attaches the range handlers to the first RangeSlider found in the row's visual tree,
        /// then Checked and Unchecked to every ToggleButton in it. A row without a RangeSlider
        /// returns before any toggle button is wired.
        /// </summary>
        private void FanAlertListViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            RangeSlider targetRangeSlider = null;
            List<ToggleButton> targetToggleButtons = null;
            ListViewItem targetListViewItem = null;

            targetListViewItem = sender as ListViewItem;
            if (targetListViewItem == null)
            {
                return;
            }

            targetRangeSlider = VisualControlHelper.GetVisualChild<RangeSlider>(targetListViewItem);
            if (targetRangeSlider == null)
            {
                return;
            }
            targetRangeSlider.LowerValueChanged += VoltageAlertRangeSlider_ValueChanged;
            targetRangeSlider.UpperValueChanged += VoltageAlertRangeSlider_ValueChanged;

            targetToggleButtons = VisualControlHelper.GetVisualChildCollection<ToggleButton>(targetListViewItem);
            if (targetToggleButtons.Count == 0)
            {
                return;
            }
            foreach (ToggleButton aToggleButton in targetToggleButtons)
            {
                aToggleButton.Checked += CommonCheckBox_Checked;
                aToggleButton.Unchecked += CommonCheckBox_Unchecked;
            }
        }

        /// <summary>
        /// Mirror of the row Loaded handler: it removes the same handlers, with the same early
        /// exits.
        /// </summary>
        private void FanAlertListViewItem_Unloaded(object sender, RoutedEventArgs e)
        {
            RangeSlider targetRangeSlider = null;
            List<ToggleButton> targetToggleButtons = null;
            ListViewItem targetListViewItem = null;

            targetListViewItem = sender as ListViewItem;
            if (targetListViewItem == null)
            {
                return;
            }

            targetRangeSlider = VisualControlHelper.GetVisualChild<RangeSlider>(targetListViewItem);
            if (targetRangeSlider == null)
            {
                return;
            }
            targetRangeSlider.LowerValueChanged -= VoltageAlertRangeSlider_ValueChanged;
            targetRangeSlider.UpperValueChanged -= VoltageAlertRangeSlider_ValueChanged;

            targetToggleButtons = VisualControlHelper.GetVisualChildCollection<ToggleButton>(targetListViewItem);
            if (targetToggleButtons.Count == 0)
            {
                return;
            }
            foreach (ToggleButton aToggleButton in targetToggleButtons)
            {
                aToggleButton.Checked -= CommonCheckBox_Checked;
                aToggleButton.Unchecked -= CommonCheckBox_Unchecked;
            }
        }

        /// <summary>
        /// The slider's Tag must hold a value Convert.ToUInt16 accepts, as the row's DeviceUUID,
        /// and only that row is compared with the baseline. Changed always fires, with SAFanChanged
        /// when the row differs and Original otherwise, and the button type left as None.
        /// </summary>
        private void VoltageAlertRangeSlider_ValueChanged(object sender, RangeParameterChangedEventArgs e)
        {
            RangeSlider targetRangeSlider = null;
            ushort deviceUUID = 0;
            OverclockConfigChangedTypes targetConfigType = OverclockConfigChangedTypes.Original;

            targetRangeSlider = sender as RangeSlider;
            if (targetRangeSlider == null)
            {
                return;
            }
            deviceUUID = Convert.ToUInt16(targetRangeSlider.Tag);

            if (this.CheckChange(deviceUUID: deviceUUID))
            {
                targetConfigType = OverclockConfigChangedTypes.SAFanChanged;
            }
            this.OnChanged(newChangeType: targetConfigType);
        }

        /// <summary>
        /// Same per-row check as the range handler, for a plain value-change event; a sender that
        /// is not a RangeSlider does nothing.
        /// </summary>
        private void FanAlertSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            RangeSlider targetRangeSlider = null;
            ushort deviceUUID = 0;
            OverclockConfigChangedTypes targetConfigType = OverclockConfigChangedTypes.Original;

            targetRangeSlider = sender as RangeSlider;
            if (targetRangeSlider == null)
            {
                return;
            }
            deviceUUID = Convert.ToUInt16(targetRangeSlider.Tag);

            if (this.CheckChange(deviceUUID: deviceUUID))
            {
                targetConfigType = OverclockConfigChangedTypes.SAFanChanged;
            }
            this.OnChanged(newChangeType: targetConfigType);
        }

        /// <summary>
        /// A toggle compares all rows against OriginalConfigs rather than only the row named by
        /// Tag, so the change type reflects the whole panel.
        /// </summary>
        private void CommonCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton targetCheckBox = null;
            ushort deviceUUID = 0;
            OverclockConfigChangedTypes targetConfigType = OverclockConfigChangedTypes.Original;

            targetCheckBox = sender as ToggleButton;
            if (targetCheckBox == null)
            {
                return;
            }
            deviceUUID = Convert.ToUInt16(targetCheckBox.Tag);

            if (this.CheckChange(targetConfigs: this.Configs))
            {
                targetConfigType = OverclockConfigChangedTypes.SAFanChanged;
            }
            this.OnChanged(newChangeType: targetConfigType);
        }

        /// <summary>
        /// Same whole-panel check as the Checked handler, so checking and then unchecking a box
        /// returns to Original once the rows match the baseline again.
        /// </summary>
        private void CommonCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ToggleButton targetCheckBox = null;
            ushort deviceUUID = 0;
            OverclockConfigChangedTypes targetConfigType = OverclockConfigChangedTypes.Original;

            targetCheckBox = sender as ToggleButton;
            if (targetCheckBox == null)
            {
                return;
            }
            deviceUUID = Convert.ToUInt16(targetCheckBox.Tag);

            if (this.CheckChange(targetConfigs: this.Configs))
            {
                targetConfigType = OverclockConfigChangedTypes.SAFanChanged;
            }
            this.OnChanged(newChangeType: targetConfigType);
        }
        #endregion UI Events

        #region Property Changed Callbacks
        /// <summary>
        /// Exceptions from the cast or from the handler are caught and discarded, so a failed
        /// lookup leaves Header unchanged and does not surface from the LocaleName setter.
        /// </summary>
        private static void OnLocaleNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            SASegmentRangePanel pSender = null;
            string newValue = string.Empty;

            pSender = obj as SASegmentRangePanel;
            if (pSender == null)
            {
                return;
            }
            try
            {
                newValue = (string)args.NewValue;
                pSender.HandleOnLocaleNameChangedChanged(newLocaleName: newValue);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same pattern: a failure while announcing new defaults is swallowed, so assigning
        /// DefaultConfigs never throws from this callback.
        /// </summary>
        private static void OnDefaultConfigsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            SASegmentRangePanel pSender = null;
            List<SystemAlertDataConfig> newValue = null;

            pSender = obj as SASegmentRangePanel;
            if (pSender == null)
            {
                return;
            }
            try
            {
                newValue = (List<SystemAlertDataConfig>)args.NewValue;
                pSender.HandleOnDefaultConfigsChanged(newConfigs: newValue);
            }
            catch (Exception)
            {
            }
        }
        #endregion Property Changed Callbacks
    }
}
