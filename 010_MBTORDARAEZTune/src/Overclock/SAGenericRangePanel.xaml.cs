using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Norrano.Maths;
using Norrano.ControlHelpers;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.SIV.Profile;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert;

namespace MB.TORDARA.EZTune.Overclock
{
    /// <summary>
    /// Interaction logic for SAGenericRangePanel.xaml
    /// </summary>
	public partial class SAGenericRangePanel : UserControl
    {
        #region Public Events
        /// <summary>
        /// Bubbles, so any ancestor element can handle Changed from this panel.
        /// </summary>
        public static readonly RoutedEvent ChangedEvent = EventManager.RegisterRoutedEvent("Changed", RoutingStrategy.Bubble, typeof(OverclockConfigurationChangedRoutedEventHandler), typeof(SAGenericRangePanel));
        public event OverclockConfigurationChangedRoutedEventHandler Changed
        {
            add { this.AddHandler(ChangedEvent, value); }
            remove { this.RemoveHandler(ChangedEvent, value); }
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Default header text shown until a locale lookup supplies a title.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
          DependencyProperty.Register("Header", typeof(string), typeof(SAGenericRangePanel), new PropertyMetadata("Fan"));
        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public bool HasLoaded { get; set; } = false;

        /// <summary>
        /// The callback runs only when LocaleName actually changes, so a panel left at the default
        /// en-US keeps the default Header.
        /// </summary>
        public static readonly DependencyProperty LocaleNameProperty =
            DependencyProperty.Register("LocaleName", typeof(string), typeof(SAGenericRangePanel), new PropertyMetadata("en-US", OnLocaleNameChanged));
        public string LocaleName
        {
            get { return (string)GetValue(LocaleNameProperty); }
            set { SetValue(LocaleNameProperty, value); }
        }

        public static readonly DependencyProperty PanelSelectionProperty =
            DependencyProperty.Register("PanelSelection", typeof(OverclockTuningPanelTypes), typeof(SAGenericRangePanel), new PropertyMetadata(OverclockTuningPanelTypes.FanAlert));
        public OverclockTuningPanelTypes PanelSelection
        {
            get { return (OverclockTuningPanelTypes)GetValue(PanelSelectionProperty); }
            set { SetValue(PanelSelectionProperty, value); }
        }

        public static readonly DependencyProperty OriginalConfigsProperty =
            DependencyProperty.Register("OriginalConfigs", typeof(List<SystemAlertDataConfig>), typeof(SAGenericRangePanel), new PropertyMetadata(null));
        public List<SystemAlertDataConfig> OriginalConfigs
        {
            get { return (List<SystemAlertDataConfig>)GetValue(OriginalConfigsProperty); }
            set { SetValue(OriginalConfigsProperty, value); }
        }

        /// <summary>
        /// The callback fires only when a different list is assigned; Clear or Add on the current
        /// list raises nothing. The empty list assigned in the constructor returns early without an
        /// event.
        /// </summary>
        public static readonly DependencyProperty DefaultConfigsProperty =
            DependencyProperty.Register("DefaultConfigs", typeof(List<SystemAlertDataConfig>), typeof(SAGenericRangePanel), new PropertyMetadata(null, OnDefaultConfigsChanged));
        public List<SystemAlertDataConfig> DefaultConfigs
        {
            get { return (List<SystemAlertDataConfig>)GetValue(DefaultConfigsProperty); }
            set { SetValue(DefaultConfigsProperty, value); }
        }

        public static readonly DependencyProperty ConfigsProperty =
            DependencyProperty.Register("Configs", typeof(SystemAlertControlDataConfigCollection), typeof(SAGenericRangePanel), new PropertyMetadata(null));
        public SystemAlertControlDataConfigCollection Configs
        {
            get { return (SystemAlertControlDataConfigCollection)GetValue(ConfigsProperty); }
            set { SetValue(ConfigsProperty, value); }
        }
        #endregion
        #region Public Constructors
        public SAGenericRangePanel()
        {
            this.InitializeComponent();

            // In the designer the collections below are never created and stay null.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            this.HasLoaded = false;
            // The collections are created per instance here; a reference-type default in
            // PropertyMetadata would be shared by every panel.
            this.Configs = new SystemAlertControlDataConfigCollection();
            this.OriginalConfigs = new List<SystemAlertDataConfig>();
            this.DefaultConfigs = new List<SystemAlertDataConfig>();
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Fills or updates Configs from newConfigs, then makes newConfigs the saved baseline that
        /// IsChanged, Reset and Apply work against. A null or empty newConfigs leaves Configs and
        /// OriginalConfigs as they were.
        /// </summary>
        public void InitialConfig(List<SystemAlertDataConfig> newConfigs)
        {
            //
            //  For UI controls that will alter the control's childs (eg. item-controls, eg. RangeControlGridView), need to consider the timing to initalize the config.
            //  Because we can't accurately know if the UI controls has been updated its child UI controls or not.
            //  Therefore, we decide to distinguish:
            //  If the LayoutControl has not been defoned content, then we will consider it has not been initialized yet, and it will try to directly bind the configs to RangeControlGridView.ItemSource.
            //  If the LayoutControl has been defoned content, then we will update the config to RangeControlGridView.ItemSource.
            //
            if (this.RangeListView.ItemsSource == null)
            {
                // The list is not bound yet, so the full conversion runs and binds Configs.
                InitialConfigEx(newConfigs);
            }
            else
            {
                // The list is already bound; only limits are merged into the existing items.
                InitialConfigEx2(newConfigs);
            }

            //  Synchronize the original config.
            SyncOriginalConfig(newConfigs);
        }


        public void RefreshHardwareMonitor(List<HardwareMonitoredData> newHardwareMonitoredDatas)
        {
            int iConfigIndex = 0;
            SystemAlertControlDataConfigCollection thisConfigs = null;
            SystemAlertControlDataConfig newConfig = null;
            SensorTypes targetType = 0;

            if((newHardwareMonitoredDatas == null) || (newHardwareMonitoredDatas.Count == 0))
            {
                return;
            }

            // A panel with neither the Fan nor the Temperature flag takes no readings.
            targetType = ToSensorType(this.PanelSelection);
            if (targetType == SensorTypes.NA)
            {
                return;
            }

            thisConfigs = this.Configs;
            foreach (var item in newHardwareMonitoredDatas)
            {
                // Only readings of the panel's sensor type are used, and devices not in Configs
                // are skipped.
                if (item.Type == targetType)
                {
                    iConfigIndex = SystemAlertControlDataConfigCollection.IndexOf(item.DeviceUUID, ref thisConfigs);
                    if (iConfigIndex != -1)
                    {
                        newConfig = thisConfigs[iConfigIndex];

                        // The title is replaced only by non-blank text that differs ignoring case,
                        // so a case-only difference keeps the current title.
                        if ((!string.IsNullOrEmpty(item.Title) && !string.IsNullOrWhiteSpace(item.Title)) && (string.Compare(newConfig.Title, item.Title, ignoreCase: true, culture: System.Globalization.CultureInfo.InvariantCulture) != 0))
                        {
                            newConfig.Title = item.Title;
                        }
                        newConfig.HardwareMonitorValue = item.Value;
                    }
                }
            }
        }

        public void ChangeConfig(CommandButtonTypes newCommandButtonType, bool bCheckIsEditable4Rest = true, bool bTriggerChangedEvent = true)
        {
            // Import needs a list and is handled by the other overload; it does nothing here.
            switch (newCommandButtonType)
            {
                case CommandButtonTypes.Reset:
                    ResetConfig(bCheckIsEditable4Rest, bTriggerChangedEvent);
                    break;

                case CommandButtonTypes.Apply:
                    ApplyConfig(bTriggerChangedEvent);
                    break;

                case CommandButtonTypes.Default:
                    ResetDefaultConfig(bTriggerChangedEvent);
                    break;

                default:
                    break;
            }
        }

        public void ChangeConfig(CommandButtonTypes newCommandButtonType, List<SystemAlertDataConfig> newConfigs)
        {
            OverclockConfigChangedTypes changeType = OverclockConfigChangedTypes.Original;
            switch (newCommandButtonType)
            {
                case CommandButtonTypes.Reset:
                    // Reset with a list only reloads it and raises no event; command types other
                    // than Reset and Import do nothing here.
                    InitialConfig(newConfigs);
                    break;

                case CommandButtonTypes.Import:
                case CommandButtonTypes.ImportInternal:
                    InitialConfig(newConfigs);

                    // IsChanged compares against the OriginalConfigs just rebuilt from newConfigs,
                    // so a change is reported only when Configs still differs from the import
                    // after the merge. The kind follows the first imported entry's type.
                    if (this.IsChanged() && ((newConfigs != null) && (newConfigs.Count > 0)))
                    {
                        if (newConfigs[0].Type == SensorTypes.Temperature)
                        {
                            changeType = OverclockConfigChangedTypes.SATemperatureChanged;
                        }
                        else
                        {
                            changeType = OverclockConfigChangedTypes.SAFanChanged;
                        }
                    }
                    // Import always raises Changed, with Original when nothing differs.
                    this.OnChanged(changeType, newCommandButtonType);
                    break;
            }
        }

        /// <summary>
        /// Check current configs are same as default configs or not.
        /// </summary>
        /// <returns>
        ///     If return value is true, that is, current configs are same as default configs.
        ///     If return value is false, that is, current configs are different to default configs.
        /// </returns>
        public bool IsDefaultParameters()
        {
            // Returns true when Configs matches DefaultConfigs with EnableAudio ignored.
            return this.CheckDefault(this.Configs);
        }

        /// <summary>
        /// Check current configs are changed or not.
        /// </summary>
        /// <returns>
        ///     If return value is true, that is, current configs are changed.
        ///     If return value is false, that is, current configs are not changed.
        /// </returns>
        public bool IsChanged()
        {
            bool bIsChanged = false;

            // Compares against OriginalConfigs, the values last loaded or applied.
            bIsChanged = CheckChange(this.Configs);

            return bIsChanged;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Occurs when configs are changed.
        /// </summary>
        /// <param name="newChangeType">
        ///     Current changes are
        /// </param>
        /// <param name="newCommandButtonType">
        ///     Current changes are handled by which command button.
        /// </param>
        internal void OnChanged(OverclockConfigChangedTypes newChangeType, CommandButtonTypes newCommandButtonType = CommandButtonTypes.None)
        {
            OverclockConfigurationChangedRoutedEventArgs e = new OverclockConfigurationChangedRoutedEventArgs(SAGenericRangePanel.ChangedEvent, newChangeType, newCommandButtonType);
            this.RaiseEvent(e);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Update the configs to the listview.
        /// </summary>
        /// <param name="newConfigs">
        ///     A <see cref="List<SystemAlertDataConfig/>" /> that represents the system alert configs.
        /// </param>
        private void InitialConfigEx(List<SystemAlertDataConfig> newConfigs)
        {
            SystemAlertControlDataConfigCollection targetConfigs = null;

            if ((newConfigs == null) || (newConfigs.Count == 0))
            {
                return;
            }

            if (this.Configs == null)
            {
                return;
            }

            targetConfigs = this.Configs;
            SystemAlertConverter.ToControlDataConfig(ref newConfigs, ref targetConfigs);

            // Binding happens only once the conversion produced items. If Configs stays empty,
            // ItemsSource remains null and the next InitialConfig takes this path again.
            if ((this.Configs.Count > 0) && (this.RangeListView.ItemsSource == null))
            {
                this.RangeListView.ItemsSource = this.Configs;
            }
        }

        /// <summary>
        /// Update the configs to the listview.
        /// </summary>
        /// <param name="newConfigs">
        ///     A <see cref="List<SystemAlertDataConfig/>" /> that represents the system alert configs.
        /// </param>
        /// <remarks>
        ///     The main differene with InitialConfigEx;
        ///         Append initialize to defined content.
        /// </remarks>
        private void InitialConfigEx2(List<SystemAlertDataConfig> newConfigs)
        {
            int iCompare2Index = 0;
            SystemAlertControlDataConfigCollection targetConfigs = null;
            SystemAlertControlDataConfigCollection compareToConfigs = null;

            if ((newConfigs == null) || (newConfigs.Count == 0))
            {
                return;
            }

            if (this.Configs == null)
            {
                return;
            }

            targetConfigs = this.Configs;
            compareToConfigs = new SystemAlertControlDataConfigCollection();
            SystemAlertConverter.ToControlDataConfig(ref newConfigs, ref compareToConfigs);

            for (int i = 0; i < targetConfigs.Count; i++)
            {
                // Items are matched by DeviceUUID, and only LimitValue is copied, so the bound item
                // instances stay the same. Devices missing from newConfigs keep their limit, and
                // devices found only in newConfigs are not added.
                iCompare2Index = SystemAlertControlDataConfigCollection.IndexOf(targetConfigs[i].DeviceUUID, ref compareToConfigs);
                if (iCompare2Index != -1)
                {
                    this.Configs[i].LimitValue = compareToConfigs[iCompare2Index].LimitValue;
                }
            }
        }

        /// <summary>
        /// Synchronize the configs to the original configs.
        /// </summary>
        /// <param name="newConfigs">
        ///     A <see cref="List<SystemAlertDataConfig/> that represents new configs.
        /// </param>
        private void SyncOriginalConfig(List<SystemAlertDataConfig> newConfigs)
        {
            if ((newConfigs == null) || (newConfigs.Count == 0))
            {
                return;
            }

            if (this.OriginalConfigs == null)
            {
                return;
            }

            // The list is cleared and refilled rather than replaced, so the instance held by
            // OriginalConfigs stays the same.
            if (this.OriginalConfigs.Count > 0)
            {
                this.OriginalConfigs.Clear();
            }
            foreach (var config in newConfigs)
            {
                this.OriginalConfigs.Add((SystemAlertDataConfig)config.Clone());
            }
        }

        /// <summary>
        /// Synchhronize the changed config to the original config.
        /// </summary>
        /// <param name="bTriggerChangedEvent">
        ///     If true, trigger changed event; Otherwise, do not trigger.
        /// </param>
        private void ApplyConfig(bool bTriggerChangedEvent = false)
        {
            SystemAlertControlDataConfigCollection newConfigs = null;
            List<SystemAlertDataConfig> targetConfigs = null;

            newConfigs = this.Configs;
            targetConfigs = this.OriginalConfigs;
            // Writes the current values into OriginalConfigs, making them the baseline for
            // IsChanged and Reset.
            SystemAlertConverter.ToDataConfig(ref newConfigs, ref targetConfigs);

            if (bTriggerChangedEvent)
            {
                this.OnChanged(OverclockConfigChangedTypes.Original, CommandButtonTypes.Apply);
            }
        }

        /// <summary>
        /// Reset configs based on original configs.
        /// </summary>
        /// <param name="bCheckIsEditable">
        ///     Not used.
        /// </param>
        /// <param name="bTriggerChangedEvent">
        ///     If true, trigger changed event; Otherwise, do not trigger.
        /// </param>
        private void ResetConfig(bool bCheckIsEditable, bool bTriggerChangedEvent = false)
        {
            OverclockConfigChangedTypes changedType = OverclockConfigChangedTypes.Original;
            CommandButtonTypes commandButtonType = CommandButtonTypes.Reset;

            if ((this.OriginalConfigs == null) || (this.OriginalConfigs.Count == 0))
            {
                return;
            }

            // Values go back to the saved ones, so the event always reports Original.
            ResetConfig(commandButtonType, this.OriginalConfigs);
            if (bTriggerChangedEvent)
            {
                this.OnChanged(changedType, commandButtonType);
            }
        }

        /// <summary>
        /// Reset configs based on default configs.
        /// </summary>
        /// <param name="bTriggerChangedEvent">
        ///     If true, trigger changed event; Otherwise, do not trigger.
        /// </param>
        private void ResetDefaultConfig(bool bTriggerChangedEvent = false)
        {
            OverclockConfigChangedTypes changedType = OverclockConfigChangedTypes.Original;
            CommandButtonTypes commandButtonType = CommandButtonTypes.Default;

            if ((this.DefaultConfigs == null) || (this.DefaultConfigs.Count == 0))
            {
                return;
            }

            ResetConfig(commandButtonType, this.DefaultConfigs);
            if (bTriggerChangedEvent)
            {
                // The change is measured against OriginalConfigs, not DefaultConfigs, so restoring
                // defaults reports a change only when they differ from the saved values.
                if (IsChanged() && (this.Configs.Count > 0))
                {
                    // The event kind follows the first item's type; anything but Temperature
                    // reports SAFanChanged.
                    switch (Configs[0].Type)
                    {
                        case SensorTypes.Temperature:
                            changedType = OverclockConfigChangedTypes.SATemperatureChanged;
                            break;
                        case SensorTypes.Fan:
                        default:
                            changedType = OverclockConfigChangedTypes.SAFanChanged;
                            break;
                    }
                }
                this.OnChanged(changedType, commandButtonType);
            }
        }

        /// <summary>
        /// Reset configs based on user selection related configs.
        /// </summary>
        /// <param name="commandButtonSelection">
        ///     A enumeration value that highlight which command button current action related to.
        /// </param>
        /// <param name="referenceConfigs">
        ///     A <see cref="List<SystemAlertDataConfig/> that represents reference configs.
        /// </param>
        private void ResetConfig(CommandButtonTypes commandButtonSelection, List<SystemAlertDataConfig> referenceConfigs)
        {
            int iCompare2Index = 0;
            List<SystemAlertDataConfig> compareToConfigs = null;
            float limitValue = 0.0f;

            if ((referenceConfigs == null) || (referenceConfigs.Count == 0))
            {
                return;
            }

            //
            //  Check control datas.
            //
            if ((this.Configs == null) || (this.Configs.Count == 0))
            {
                return;
            }

            //
            //  Check reference datas.
            //
            compareToConfigs = referenceConfigs;

            //
            //  Loop all configs.
            //  Apply the reference values to each matching config.
            //  
            foreach (SystemAlertControlDataConfig configData in this.Configs)
            {
                // Devices are matched by DeviceUUID; a device without a reference entry is left as
                // it is.
                iCompare2Index = SystemAlertDataConfig.IndexOf(configData.DeviceUUID, ref compareToConfigs);
                if (iCompare2Index != -1)
                {
                    // Only Reset restores DisplayItem and EnableAudio; Default restores just the
                    // limit.
                    SystemAlertDataConfig compareToData = compareToConfigs[iCompare2Index];
                    //
                    //  Restore the display and audio settings.
                    //
                    if (commandButtonSelection == CommandButtonTypes.Reset)
                    {
                        if (compareToData.DisplayItem != configData.DisplayItem)
                        {
                            configData.DisplayItem = compareToData.DisplayItem;
                        }

                        if (compareToData.EnableAudio!= configData.EnableAudio)
                        {
                            configData.EnableAudio = compareToData.EnableAudio;
                        }
                    }

                    // The limit comes from the range end named by SelectingRangeType, scaled by
                    // Precision; as a plain quotient, LowerValue 450 with Precision 10 gives 45.
                    // None, both flags together or any other value keep the current limit.
                    limitValue = 0.0f;
                    switch (compareToData.SelectingRangeType)
                    {
                        case TuningSelectingRangeTypes.Lower:
                            limitValue = BasicMath.Division(compareToData.SelectionRange.LowerValue, compareToData.SelectionRange.Precision);
                            break;

                        case TuningSelectingRangeTypes.Upper:
                            limitValue = BasicMath.Division(compareToData.SelectionRange.UpperValue, compareToData.SelectionRange.Precision);
                            break;

                        case TuningSelectingRangeTypes.None:
                        case TuningSelectingRangeTypes.Lower | TuningSelectingRangeTypes.Upper:
                        default:
                            limitValue = configData.LimitValue;
                            break;
                    }

                    // Only a differing value is written back.
                    if (limitValue != configData.LimitValue)
                    {
                        configData.LimitValue = limitValue;
                    }
                }
            }
        }

        /// <summary>
        /// Check the configs are changed or not.
        /// </summary>
        /// <param name="targetConfigs">
        ///     A <see cref="SystemAlertControlDataConfigCollection" /> that represents the target configs.
        /// </param>
        /// <returns>
        ///     If return value is true, that represents the target configs are different to the original confgsi.
        ///     Otherwise, that represents the target configs are same as the original configs.
        /// </returns>
        private bool CheckChange(SystemAlertControlDataConfigCollection targetConfigs)
        {
            return this.CheckChange(targetConfigs, this.OriginalConfigs);
        }

        /// <summary>
        /// Check the configs are changed or not.
        /// </summary>
        /// <param name="targetConfigs">
        ///     A <see cref="SystemAlertControlDataConfigCollection" /> that represents the target configs.
        /// </param>
        /// <param name="compareConfigs">
        ///     A <see cref="List<SystemAlertDataConfig>" /> that represents the reference of compare configs.
        /// </param>
        /// <param name="bSyncCompare2EnableAudio">
        ///     If true, synchornize compare configs with target configs base on item, EnableAudio.
        /// </param>
        /// <returns>
        ///     If return value is true, that represents the target configs are different to the original confgsi.
        ///     Otherwise, that represents the target configs are same as the original configs.
        /// </returns>
        private bool CheckChange(SystemAlertControlDataConfigCollection targetConfigs, List<SystemAlertDataConfig> compareConfigs, bool bSyncCompare2EnableAudio = false)
        {
            bool bIsSame = false;
            int iCompare2Index = 0;
            List<SystemAlertDataConfig> compareToConfigs = null;

            if (targetConfigs == null)
            {
                return bIsSame;
            }

            if (compareConfigs == null)
            {
                return bIsSame;
            }

            if (compareConfigs.Count == 0)
            {
                //
                //  Then trace that the configs are same if the target configs are empty too.
                //
                bIsSame = (compareConfigs.Count == targetConfigs.Count);

                return (bIsSame == false);
            }

            // A null target or reference list reports no change; the empty-reference case is
            // handled just above.
            compareToConfigs = compareConfigs;
            // The loop stops at the first device whose config differs. An empty targetConfigs
            // never enters it, so bIsSame stays false and a change is reported against a non-empty
            // reference.
            foreach (var targetConfig in targetConfigs)
            {
                iCompare2Index = 0;
                iCompare2Index = SystemAlertDataConfig.IndexOf(targetConfig.DeviceUUID, ref compareToConfigs);
                if (iCompare2Index == -1)
                {
                    bIsSame = true;
                    continue;
                }

                var compareToConfig = compareToConfigs[iCompare2Index];
                // With bSyncCompare2EnableAudio set, the reference entry takes the target's
                // EnableAudio before comparing, so audio never counts as a difference. This writes
                // into the reference list itself.
                if (bSyncCompare2EnableAudio && (compareToConfig.EnableAudio != targetConfig.EnableAudio))
                {
                    compareToConfig.EnableAudio = targetConfig.EnableAudio;
                }

                bIsSame = SystemAlertControlDataConfig.CompareDataConfig(compareToConfig, targetConfig);

                if (bIsSame == false)
                {
                    break;
                }
            }

            return (bIsSame == false);
        }

        /// <summary>
        /// Check the config of a device is changed or not.
        /// </summary>
        /// <param name="deviceUUID">
        ///     The device UUID of the config to check.
        /// </param>
        /// <returns>
        ///     If return value is true, that represents the config is different to the original config.
        ///     Otherwise, that represents the config is same as the original config.
        /// </returns>
        private bool CheckChange(ushort deviceUUID)
        {
            bool bIsSame = false;
            ushort currDeviceUUID = 0;

            int thisCofigIndex = 0;
            SystemAlertControlDataConfigCollection thisConfigs = null;

            int originalCofigIndex = 0;
            List<SystemAlertDataConfig> originalConfigs = null;

            // Returns true only when the device exists in both Configs and OriginalConfigs and the
            // two configs differ. A zero UUID or a missing entry counts as unchanged.
            if (deviceUUID == 0)
            {
                return bIsSame;
            }

            currDeviceUUID = deviceUUID;

            thisConfigs = this.Configs;
            thisCofigIndex = SystemAlertControlDataConfigCollection.IndexOf(currDeviceUUID, ref thisConfigs);
            if (thisCofigIndex == -1)
            {
                return bIsSame;
            }

            originalConfigs = this.OriginalConfigs;
            originalCofigIndex = SystemAlertDataConfig.IndexOf(currDeviceUUID, ref originalConfigs);
            if (originalCofigIndex == -1)
            {
                return bIsSame;
            }
            
            if (SystemAlertControlDataConfig.CompareDataConfig(this.OriginalConfigs[originalCofigIndex], thisConfigs[thisCofigIndex]) == false)
            {
                bIsSame = true;
            }

            return bIsSame;
        }

        /// <summary>
        /// Check default configs is changed or not.
        /// </summary>
        /// <param name="targetConfigs">
        ///     A <see cref="SystemAlertControlDataConfigCollection" /> that represents the target configs.
        /// </param>
        /// <returns>
        ///     If return value is true, that represents the target configs are same as the default configgsi.
        ///     Otherwise, that represents the target configs are different to the default configs.
        /// </returns>
        private bool CheckDefault(SystemAlertControlDataConfigCollection targetConfigs)
        {
            // An empty panel or missing defaults counts as default.
            if ((targetConfigs == null) || (targetConfigs.Count == 0))
            {
                return true;
            }

            if ((this.DefaultConfigs == null) || (this.DefaultConfigs.Count == 0))
            {
                return true;
            }

            // Passing true makes the default check ignore EnableAudio and copies each current
            // EnableAudio into the matching DefaultConfigs entry. Calling IsDefaultParameters
            // therefore alters those stored default entries.
            return (this.CheckChange(targetConfigs, this.DefaultConfigs, true) == false);
        }

        /// <summary>
        /// Convert SAGenericRangePanel.PanelSelection to SensorType.
        /// </summary>
        /// <param name="targetPanelType">
        ///     A enumeration value that represents a SAGenericRangePanel.PanelSelection
        /// </param>
        /// <returns>
        ///     A enumeration value that represents a SensorType.
        /// </returns>
        private SensorTypes ToSensorType(OverclockTuningPanelTypes targetPanelType)
        {
            SensorTypes sensorType = SensorTypes.NA;

            // FanAlert is tested first, so a value carrying both flags maps to Fan. The locale
            // handler uses the same order.
            if (targetPanelType.HasFlag(OverclockTuningPanelTypes.FanAlert))
            {
                sensorType = SensorTypes.Fan;
            }
            else if (targetPanelType.HasFlag(OverclockTuningPanelTypes.TemperatureAlert))
            {
                sensorType = SensorTypes.Temperature;
            }

            return sensorType;
        }

        private void HandleOnLocaleNameChangedChanged(string newLocaleName)
        {
            Dictionary<string, string> targetLangItems = null;

            string textKey = string.Empty;
            string itemText = string.Empty;


            // A blank locale name leaves Header unchanged.
            if (String.IsNullOrEmpty(newLocaleName) || String.IsNullOrWhiteSpace(newLocaleName))
            {
                return;
            }

            targetLangItems = new Dictionary<string, string>();

            if (this.PanelSelection.HasFlag(OverclockTuningPanelTypes.FanAlert))
            {
                Languages.CulturesHelper.GetOverclockFanCategoryText(this, ref targetLangItems);
                textKey = "FAN_TITLE_FAN";
            }
            else if (this.PanelSelection.HasFlag(OverclockTuningPanelTypes.TemperatureAlert))
            {
                Languages.CulturesHelper.GetOverclockTemperatureCategoryText(this, ref targetLangItems);
                textKey = "FAN_TITLE_TEMPERATURE";
            }

            // No texts for this panel type, or neither flag set, leaves Header unchanged.
            if (targetLangItems.Count == 0)
            {
                return;
            }

            if (targetLangItems.TryGetValue(textKey, out itemText))
            {
                Header = itemText;
            }
        }


        private void HandleOnDefaultConfigsChanged(List<SystemAlertDataConfig> newConfigs)
        {
            OverclockConfigChangedTypes changedType = OverclockConfigChangedTypes.Original;
            CommandButtonTypes commandButtonType = CommandButtonTypes.None;

            if ((newConfigs == null) || (newConfigs.Count == 0))
            {
                return;
            }

            // Assigning a non-empty default list raises Changed with Original and no command
            // button.
            this.OnChanged(changedType, commandButtonType);
        }
        #endregion
        #region Event Attached Methods
        /// <summary>
        /// Handles the Loaded event of the SAGenericRangePanel instance.
        /// </summary>
        /// <param name="sender">
        ///     The source of the event.
        /// </param>
        /// <param name="e">
        ///     The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.
        /// </param>
        private void SAGenericRangePanel_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.HasLoaded == false)
            {
                this.HasLoaded = true;
            }
        }

        /// <summary>
        /// Handles the Unloaded event of the SAGenericRangePanel instance.
        /// </summary>
        /// <param name="sender">
        ///     The source of the event.
        /// </param>
        /// <param name="e">
        ///     The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.
        /// </param>
        private void SAGenericRangePanel_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the Loaded event of the FanAlertListView instance.
        /// </summary>
        /// <param name="sender">
        ///     The source of the event.
        /// </param>
        /// <param name="e">
        ///     The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.
        /// </param>
        private void FanAlertListView_Loaded(object sender, RoutedEventArgs e)
        {
            ListView targetControl = null;

            targetControl = sender as ListView;
            if (targetControl == null) return;

            for (int z = 0; z < targetControl.Items.Count; z++)
            {
                var dataItem = targetControl.Items[z] as SystemAlertControlDataConfig;
                if (dataItem != null)
                {
                    // ContainerFromItem returns null for items that have no generated container
                    // yet, such as virtualized ones.
                    var listviewItem = (ListViewItem)targetControl.ItemContainerGenerator.ContainerFromItem(dataItem);
                    if (listviewItem != null)
                    {
                        listviewItem.Loaded += new RoutedEventHandler(FanAlertListViewItem_Loaded);
                    }
                }
            }
        }

        /// <summary>
        /// Paired with FanAlertListViewItem_Unloaded, which removes the same handlers when the
        /// container unloads.
        /// </summary>
        private void FanAlertListViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            Slider targetControl = null;
            List<ToggleButton> targetControls = null;

            ListViewItem thisListViewItem = null;

            thisListViewItem = sender as ListViewItem;
            if (thisListViewItem == null) return;

            // Only the first Slider is hooked, and an item without a Slider gets no toggle
            // handlers either.
            targetControl = VisualControlHelper.GetVisualChild<Slider>(thisListViewItem);
            if (targetControl == null) return;
            targetControl.ValueChanged += new RoutedPropertyChangedEventHandler<double>(FanAlertSlider_ValueChanged);

            targetControls = VisualControlHelper.GetVisualChildCollection<ToggleButton>(thisListViewItem);
            if (targetControls.Count == 0) return;
            foreach (var item in targetControls)
            {
                item.Checked += new RoutedEventHandler(CommonCheckBox_Checked);
                item.Unchecked += new RoutedEventHandler(CommonCheckBox_Unchecked);
            }
        }

        private void FanAlertListViewItem_Unloaded(object sender, RoutedEventArgs e)
        {
            Slider targetControl = null;
            List<ToggleButton> targetControls = null;

            ListViewItem thisListViewItem = null;

            thisListViewItem = sender as ListViewItem;
            if (thisListViewItem == null) return;

            targetControl = VisualControlHelper.GetVisualChild<Slider>(thisListViewItem);
            if (targetControl == null) return;
            // Removing a newly created delegate works because delegates compare equal by target
            // and method.
            targetControl.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(FanAlertSlider_ValueChanged);

            targetControls = VisualControlHelper.GetVisualChildCollection<ToggleButton>(thisListViewItem);
            if (targetControls.Count == 0) return;
            foreach (var item in targetControls)
            {
                item.Checked -= new RoutedEventHandler(CommonCheckBox_Checked);
                item.Unchecked -= new RoutedEventHandler(CommonCheckBox_Unchecked);
            }
        }

        /// <summary>
        /// Handles the ValueChanged event of the FanAlertSlider.
        /// </summary>
        /// <param name="sender">
        ///     The source of the event.
        /// </param>
        /// <param name="e">
        ///     The <see cref="RoutedPropertyChangedEventArgs{System.Double}" /> instance containing the event data.
        /// </param>
        private void FanAlertSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider thisSlider = null;
            ushort deviceUUID = 0;
            OverclockConfigChangedTypes changedType = OverclockConfigChangedTypes.Original;


            thisSlider = sender as Slider;
            if (thisSlider == null) return;

            // Tag carries the device UUID. A null Tag converts to 0, which CheckChange treats as
            // unchanged; a Tag that is not a number in the ushort range makes Convert throw.
            deviceUUID = Convert.ToUInt16(thisSlider.Tag);

            // Only this slider's device is compared, and the change kind is SAFanChanged whatever
            // PanelSelection is.
            if (CheckChange(deviceUUID))
            {
                changedType = OverclockConfigChangedTypes.SAFanChanged;
            }
            this.OnChanged(changedType);
        }

        private void CommonCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton thisControl = null;
            OverclockConfigChangedTypes changedType = OverclockConfigChangedTypes.Original;

            thisControl = sender as ToggleButton;
            if (thisControl == null) return;

            ushort deviceUUID = Convert.ToUInt16(thisControl.Tag);
            // A toggle compares the whole collection against the saved values, not only its own
            // device.
            if (CheckChange(Configs))
            {
                changedType = OverclockConfigChangedTypes.SAFanChanged;
            }
            this.OnChanged(changedType);
        }

        private void CommonCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ToggleButton thisControl = null;
            OverclockConfigChangedTypes changedType = OverclockConfigChangedTypes.Original;

            thisControl = sender as ToggleButton;
            if (thisControl == null) return;

            ushort deviceUUID = Convert.ToUInt16(thisControl.Tag);
            // Same rule as the Checked handler: the whole collection is compared.
            if (CheckChange(Configs))
            {
                changedType = OverclockConfigChangedTypes.SAFanChanged;
            }
            this.OnChanged(changedType);
        }


        private static void OnLocaleNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            SAGenericRangePanel targetControl = null;
            string newLocaleName = string.Empty;

            targetControl = obj as SAGenericRangePanel;
            if (targetControl == null)
            {
                return;
            }
            // Exceptions are swallowed, so a failing text lookup leaves Header as it was.
            try
            {
                newLocaleName = (string)args.NewValue;
                targetControl.HandleOnLocaleNameChangedChanged(newLocaleName);
            }
            catch (Exception)
            {

            }
        }

        private static void OnDefaultConfigsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            SAGenericRangePanel targetControl = null;
            List<SystemAlertDataConfig> newConfigs = null;

            targetControl = obj as SAGenericRangePanel;
            if (targetControl == null)
            {
                return;
            }
            // Exceptions, including a failed cast of the new value, are swallowed and no event is
            // raised.
            try
            {
                newConfigs = (List<SystemAlertDataConfig>)args.NewValue;
                targetControl.HandleOnDefaultConfigsChanged(newConfigs);
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
