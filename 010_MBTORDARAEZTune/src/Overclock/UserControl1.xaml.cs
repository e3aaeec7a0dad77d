namespace MB.TORDARA.EZTune.Overclock
{
    /// <summary>
    /// OverclockComboCpuAdvancedPanel.xaml 的 UI 邏輯
    /// </summary>
    public partial class OverclockComboCpuAdvancedPanel : System.Windows.Controls.UserControl
    {
        // Routed Event
        public static readonly System.Windows.RoutedEvent ChangedEvent = System.Windows.EventManager.RegisterRoutedEvent("Changed", System.Windows.RoutingStrategy.Bubble, typeof(OverclockConfigurationChangedRoutedEventHandler), typeof(OverclockComboCpuAdvancedPanel));
        /// <summary>
        /// Each event bubbles with this panel as its owner type, so a host can listen on this panel
        /// or any ancestor of it. Child events are raised again under these identifiers.
        /// </summary>
        public static readonly System.Windows.RoutedEvent ProfileComboBoxSelectionChangedEvent = System.Windows.EventManager.RegisterRoutedEvent( "ProfileComboBoxSelectionChanged", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.Controls.SelectionChangedEventHandler), typeof(OverclockComboCpuAdvancedPanel));
        public static readonly System.Windows.RoutedEvent ProfileComboBoxEditButtonClickEvent = System.Windows.EventManager.RegisterRoutedEvent( "ProfileComboBoxEditButtonClick", System.Windows.RoutingStrategy.Bubble, typeof(ProfileEditButtonClickRoutedEventHandler), typeof(OverclockComboCpuAdvancedPanel));
        public static readonly System.Windows.RoutedEvent ProfileComboBoxAddButtonClickEvent = System.Windows.EventManager.RegisterRoutedEvent( "ProfileComboBoxAddButtonClick", System.Windows.RoutingStrategy.Bubble, typeof(ProfileAddButtonClickRoutedEventHandler), typeof(OverclockComboCpuAdvancedPanel));
        public static readonly System.Windows.RoutedEvent ProfileComboBoxRemoveButtonClickEvent = System.Windows.EventManager.RegisterRoutedEvent( "ProfileComboBoxRemoveButtonClick", System.Windows.RoutingStrategy.Bubble, typeof(ProfileRemoveButtonClickRoutedEventHandler), typeof(OverclockComboCpuAdvancedPanel));
        public static readonly System.Windows.RoutedEvent ApplyButtonClickEvent = System.Windows.EventManager.RegisterRoutedEvent("ApplyButtonClick", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(OverclockComboCpuAdvancedPanel));
        public static readonly System.Windows.RoutedEvent DefaultButtonClickEvent = System.Windows.EventManager.RegisterRoutedEvent("DefaultButtonClick", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(OverclockComboCpuAdvancedPanel));
        public static readonly System.Windows.RoutedEvent ResetButtonClickEvent = System.Windows.EventManager.RegisterRoutedEvent("ResetButtonClick", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(OverclockComboCpuAdvancedPanel));

        // Constructor
        public OverclockComboCpuAdvancedPanel()
        {
            InitializeComponent();

            // Skips the runtime settings in the designer.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this) == true)
            {
                // Inside the designer, Loaded and Unloaded are never attached, so the delayed
                // setup does not run there.
                return;
            }

            // This must be false before Loaded first fires for the one-time setup to run.
            HasLoaded = false;
            this.Loaded += OverclockComboCpuAdvancedPanel_Loaded;
            this.Unloaded += OverclockComboCpuAdvancedPanel_Unloaded;
        }

        // Routed Event Instance
        public event OverclockConfigurationChangedRoutedEventHandler Changed
        {
            add
            {
                AddHandler(ChangedEvent, value);
            }

            remove
            {
                RemoveHandler(ChangedEvent, value);
            }
        }

        public event System.Windows.Controls.SelectionChangedEventHandler ProfileComboBoxSelectionChanged
        {
            add
            {
                AddHandler(OverclockComboCpuAdvancedPanel.ProfileComboBoxSelectionChangedEvent, value);
            }
            remove
            {
                RemoveHandler(OverclockComboCpuAdvancedPanel.ProfileComboBoxSelectionChangedEvent, value);
            }
        }

        public event ProfileEditButtonClickRoutedEventHandler ProfileComboBoxEditButtonClick
        {
            add
            {
                AddHandler(OverclockComboCpuAdvancedPanel.ProfileComboBoxEditButtonClickEvent, value);
            }
            remove
            {
                RemoveHandler(OverclockComboCpuAdvancedPanel.ProfileComboBoxEditButtonClickEvent, value);
            }
        }

        public event ProfileAddButtonClickRoutedEventHandler ProfileComboBoxAddButtonClick
        {
            add
            {
                AddHandler(OverclockComboCpuAdvancedPanel.ProfileComboBoxAddButtonClickEvent, value);
            }
            remove
            {
                RemoveHandler(OverclockComboCpuAdvancedPanel.ProfileComboBoxAddButtonClickEvent, value);
            }
        }

        public event ProfileRemoveButtonClickRoutedEventHandler ProfileComboBoxRemoveButtonClick
        {
            add
            {
                AddHandler(OverclockComboCpuAdvancedPanel.ProfileComboBoxRemoveButtonClickEvent, value);
            }
            remove
            {
                RemoveHandler(OverclockComboCpuAdvancedPanel.ProfileComboBoxRemoveButtonClickEvent, value);
            }
        }

        public event System.Windows.RoutedEventHandler ApplyButtonClick
        {
            add
            {
                AddHandler(OverclockComboCpuAdvancedPanel.ApplyButtonClickEvent, value);
            }
            remove
            {
                RemoveHandler(OverclockComboCpuAdvancedPanel.ApplyButtonClickEvent, value);
            }
        }

        public event System.Windows.RoutedEventHandler DefaultButtonClick
        {
            add
            {
                AddHandler(OverclockComboCpuAdvancedPanel.DefaultButtonClickEvent, value);
            }
            remove
            {
                RemoveHandler(OverclockComboCpuAdvancedPanel.DefaultButtonClickEvent, value);
            }
        }

        public event System.Windows.RoutedEventHandler ResetButtonClick
        {
            add
            {
                AddHandler(OverclockComboCpuAdvancedPanel.ResetButtonClickEvent, value);
            }
            remove
            {
                RemoveHandler(OverclockComboCpuAdvancedPanel.ResetButtonClickEvent, value);
            }
        }

        // Dependency Properties

        // Dependency Property
        public static readonly System.Windows.DependencyProperty ConfigurationsProperty = System.Windows.DependencyProperty.Register("Configurations", typeof(System.Collections.Generic.List<Norrano.EasyTune.Common.TuningConfigData>), typeof(OverclockComboCpuAdvancedPanel), new System.Windows.PropertyMetadata(
                                            new System.Collections.Generic.List<Norrano.EasyTune.Common.TuningConfigData>(),
                                            new System.Windows.PropertyChangedCallback(OnConfigurationsPropertyChanged)));
        // Dependency Property CLR
        public System.Collections.Generic.List<Norrano.EasyTune.Common.TuningConfigData> Configurations
        {
            // If the property was never set, this returns the list given as the metadata default.
            // That single instance is shared by every panel of this type, and its callback never
            // ran.
            get { return (System.Collections.Generic.List<Norrano.EasyTune.Common.TuningConfigData>)GetValue(ConfigurationsProperty); }
            // The change callback runs only when a different list reference is set. Adding,
            // removing or editing items in the existing list, as SyncConfig does, does not run it
            // again.
            set { SetValue(ConfigurationsProperty, value); }
        }

        // Returns the currently used Group Selection.
        /// <summary>
        /// Represents the selected profile instance in the UcProfileComboBox.
        /// </summary>
        /// <value>The selected profile instance in the UcProfileComboBox.</value>
        public Norrano.IC.Profile.ICFileInfoIndex ProfileGroupSelection
        {
            get
            {
                int selectedIndex = 0;

                // Gets the current selected index.
                selectedIndex = UcProfileComboBox.SelectedIndex;
                // SelectedIndex is -1 when nothing is selected, which is reported as null instead
                // of being used as an index.
                if (selectedIndex < 0)
                {
                    return null;
                }

                // The selected index is applied directly to the combo box's own Configurations, so
                // its items must be in the same positions as that list.
                return UcProfileComboBox.Configurations[selectedIndex];
            }
        }

        public bool HasLoaded { get; set; }

        // Dependency Property
        public static readonly System.Windows.DependencyProperty LocaleNameProperty = System.Windows.DependencyProperty.Register( "LocaleName", typeof(string), typeof(OverclockComboCpuAdvancedPanel), new System.Windows.PropertyMetadata(
                                            "en-US",
                                            new System.Windows.PropertyChangedCallback(OnLocaleNamePropertyChanged)));
        // Dependency Property CLR
        public string LocaleName
        {
            // The locale callback fires only when the value changes from its "en-US" default. The
            // button captions are loaded only after LocaleName has been set at least once.
            get { return (string)GetValue(LocaleNameProperty); }
            set { SetValue(LocaleNameProperty, value); }
        }

        // Dependency Property
        public static readonly System.Windows.DependencyProperty PanelFlagsProperty = System.Windows.DependencyProperty.Register("PanelFlags", typeof(OverclockTuningPanelTypes), typeof(OverclockComboCpuAdvancedPanel), new System.Windows.PropertyMetadata(
                                            OverclockTuningPanelTypes.Status | OverclockTuningPanelTypes.Frequency | OverclockTuningPanelTypes.Power | OverclockTuningPanelTypes.Voltage));
        // Dependency Property CLR
        public OverclockTuningPanelTypes PanelFlags
        {
            get { return (OverclockTuningPanelTypes)GetValue(PanelFlagsProperty); }
            set { SetValue(PanelFlagsProperty, value); }
        }

        // Dependency Property
        public static readonly System.Windows.DependencyProperty StatusHeaderProperty = System.Windows.DependencyProperty.Register("StatusHeader", typeof(string), typeof(OverclockComboCpuAdvancedPanel), new System.Windows.PropertyMetadata(
                                            "STATUS"));
        // Dependency Property CLR
        public string StatusHeader
        {
            get { return (string)GetValue(StatusHeaderProperty); }
            set { SetValue(StatusHeaderProperty, value); }
        }

        // Dependency Property
        public static readonly System.Windows.DependencyProperty CPUTitleProperty = System.Windows.DependencyProperty.Register("CPUTitle", typeof(string), typeof(OverclockComboCpuAdvancedPanel), new System.Windows.PropertyMetadata(
                                            "CPU"));
        // Dependency Property CLR
        public string CPUTitle
        {
            get { return (string)GetValue(CPUTitleProperty); }
            set { SetValue(CPUTitleProperty, value); }
        }

        // Dependency Property
        public static readonly System.Windows.DependencyProperty CPUClockTitleProperty = System.Windows.DependencyProperty.Register("CPUClockTitle", typeof(string), typeof(OverclockComboCpuAdvancedPanel), new System.Windows.PropertyMetadata(
                                            "CPU CORE CLOCK"));
        // Dependency Property CLR
        public string CPUClockTitle
        {
            get { return (string)GetValue(CPUClockTitleProperty); }
            set { SetValue(CPUClockTitleProperty, value); }
        }

        // Dependency Property
        public static readonly System.Windows.DependencyProperty CPUVoltageTitleProperty = System.Windows.DependencyProperty.Register("CPUVoltageTitle", typeof(string), typeof(OverclockComboCpuAdvancedPanel), new System.Windows.PropertyMetadata(
                                            "CPU CORE VOLTAGE"));
        // Dependency Property CLR
        public string CPUVoltageTitle
        {
            get { return (string)GetValue(CPUVoltageTitleProperty); }
            set { SetValue(CPUVoltageTitleProperty, value); }
        }

        // Dependency Property
        public static readonly System.Windows.DependencyProperty MemoryTitleProperty = System.Windows.DependencyProperty.Register("MemoryTitle", typeof(string), typeof(OverclockComboCpuAdvancedPanel), new System.Windows.PropertyMetadata(
                                            "MEMORY"));
        // Dependency Property CLR
        public string MemoryTitle
        {
            get { return (string)GetValue(MemoryTitleProperty); }
            set { SetValue(MemoryTitleProperty, value); }
        }

        // Dependency Property
        public static readonly System.Windows.DependencyProperty WarningParagraphTextVisibilityProperty = System.Windows.DependencyProperty.Register("WarningParagraphTextVisibility", typeof(System.Windows.Visibility), typeof(OverclockComboCpuAdvancedPanel), new System.Windows.PropertyMetadata(
                                            System.Windows.Visibility.Visible));
        // Dependency Property CLR
        public System.Windows.Visibility WarningParagraphTextVisibility
        {
            get { return (System.Windows.Visibility)GetValue(WarningParagraphTextVisibilityProperty); }
            set { SetValue(WarningParagraphTextVisibilityProperty, value); }
        }

        // Dependency Property
        public static readonly System.Windows.DependencyProperty WarningParagraphTextProperty = System.Windows.DependencyProperty.Register("WarningParagraphText", typeof(string), typeof(OverclockComboCpuAdvancedPanel), new System.Windows.PropertyMetadata(
                                            "Altering clock frequency and/Or voltage may cause damage to the system, please make sure you have saved all important data before operating."));
        // Dependency Property CLR
        public string WarningParagraphText
        {
            get { return (string)GetValue(WarningParagraphTextProperty); }
            set { SetValue(WarningParagraphTextProperty, value); }
        }

        // Dependency Property
        public static readonly System.Windows.DependencyProperty WarningUndervoltProtectionParagraphTextProperty = System.Windows.DependencyProperty.Register("WarningUndervoltProtectionParagraphText", typeof(string), typeof(OverclockComboCpuAdvancedPanel), new System.Windows.PropertyMetadata(
                                            "Undervolt Protection is enabled and will prevent voltage from being set below the boot-time voltage."));
        // Dependency Property CLR
        public string WarningUndervoltProtectionParagraphText
        {
            get { return (string)GetValue(WarningUndervoltProtectionParagraphTextProperty); }
            set { SetValue(WarningUndervoltProtectionParagraphTextProperty, value); }
        }

        // Dependency Property
        public static readonly System.Windows.DependencyProperty DeviceInfoProperty = System.Windows.DependencyProperty.Register("DeviceInfo", typeof(BlackList.OverclockMbDeviceInfo), typeof(OverclockComboCpuAdvancedPanel), new System.Windows.PropertyMetadata(
                                            null,
                                            new System.Windows.PropertyChangedCallback(OnDeviceInfoPropertyChanged)));
        // Dependency Property CLR
        public BlackList.OverclockMbDeviceInfo DeviceInfo
        {
            get { return (BlackList.OverclockMbDeviceInfo)GetValue(DeviceInfoProperty); }
            set { SetValue(DeviceInfoProperty, value); }
        }

        // Public Methods

        /// <summary>
        /// Initializes the summary.
        /// </summary>
        /// <param name="newProcessorInfo">The new processor information.</param>
        /// <param name="newMemorySummary">The new memory summary.</param>
        public void InitSummary(Norrano.EnvironmentControl.Common.Mainboard.ProcessorInfo newProcessorInfo, Norrano.EnvironmentControl.Common.Mainboard.MemorySummary newMemorySummary)
        {
            // A null argument keeps the summary shown before.
            if (newProcessorInfo != null)
            {
                // Converts all Processor information.
                UcOverclockCpuInfoPanel.CPUInfo = newProcessorInfo;
            }

            if (newMemorySummary != null)
            {
                // Converts all Memory information.
                UcOverclockCpuInfoPanel.DDRSummary = newMemorySummary;
            }
        }

        public void RefreshProfileInfos(System.Collections.Generic.List<Norrano.IC.Profile.ICFileInfoIndex> newUserConfiguration)
        {
            int foundIndex = 0;
            int selectedIndex = 0;
            int lastInsertIndex = 0;

            // An empty list changes neither the profiles nor the selection. A null list is not
            // tested and throws at Count.
            if (newUserConfiguration.Count == 0)
            {
                return;
            }

            // Skips inserting the ProfileInfos instances one by one, if the System Settings instnace cannot be null.
            if (UcProfileComboBox.Configurations.Count > 0)
            {
                foreach (Norrano.IC.Profile.ICFileInfoIndex fileInfo in newUserConfiguration)
                {
                    // Copies the content to the existing ProfileInfos instance.
                    foundIndex = Norrano.IC.Profile.ICFileInfoIndex.IndexOfPrimaryKey(UcProfileComboBox.Configurations, fileInfo);
                    if (foundIndex >= 0)
                    {
                        // Only fields that differ are written, so unchanged entries are not
                        // assigned to.
                        if (UcProfileComboBox.Configurations[foundIndex].KeyIndex != fileInfo.KeyIndex)
                        {
                            UcProfileComboBox.Configurations[foundIndex].KeyIndex = fileInfo.KeyIndex;
                        }
                        if (UcProfileComboBox.Configurations[foundIndex].APPIndex != fileInfo.APPIndex)
                        {
                            UcProfileComboBox.Configurations[foundIndex].APPIndex = fileInfo.APPIndex;
                        }
                        if (string.Compare(UcProfileComboBox.Configurations[foundIndex].Description, fileInfo.Description) != 0)
                        {
                            UcProfileComboBox.Configurations[foundIndex].Description = fileInfo.Description;
                        }
                        if (System.DateTime.Compare(UcProfileComboBox.Configurations[foundIndex].CreatedTime, fileInfo.CreatedTime) != 0)
                        {
                            UcProfileComboBox.Configurations[foundIndex].CreatedTime = fileInfo.CreatedTime;
                        }
                        if (UcProfileComboBox.Configurations[foundIndex].IsSelected != fileInfo.IsSelected)
                        {
                            UcProfileComboBox.Configurations[foundIndex].IsSelected = fileInfo.IsSelected;
                        }
                    }
                    else
                    {
                        // New profiles always go in just before the current last entry, so that
                        // entry stays last. Several new profiles keep their relative order: [A, B,
                        // N] plus X and Y gives [A, B, X, N] and then [A, B, X, Y, N].
                        lastInsertIndex = UcProfileComboBox.Configurations.Count - 1;

                        // Insert the file information before the NewItem item at the last index instance.
                        UcProfileComboBox.Configurations.Insert( lastInsertIndex, (Norrano.IC.Profile.ICFileInfoIndex)fileInfo.Clone());
                    }
                }
            }
            else
            {
                // An empty combo box gets every profile appended in order, with nothing kept at
                // the end.
                foreach (Norrano.IC.Profile.ICFileInfoIndex fileInfo in newUserConfiguration)
                {
                    // Copies the content to the existing ProfileInfos instance.
                    UcProfileComboBox.Configurations.Add((Norrano.IC.Profile.ICFileInfoIndex)fileInfo.Clone());
                }
            }

            // Gets the selected FileInfo instance index.
            selectedIndex = Norrano.IC.Profile.ICFileInfoIndex.IndexOfSelection(newUserConfiguration);
            // The index is counted over newUserConfiguration but set on the combo box as it is.
            // The two lists must therefore be in the same order for the intended profile to be
            // selected. The comparison avoids raising SelectionChanged when the selection already
            // matches.
            if (UcProfileComboBox.SelectedIndex != selectedIndex)
            {
                UcProfileComboBox.SelectedIndex = selectedIndex;
            }
        }

        public void RefreshHardwareMonitor(System.Collections.Generic.List<Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredData> newHardwareMonitoredDatas)
        {
            int tempIndex = 0;

            if (newHardwareMonitoredDatas == null || newHardwareMonitoredDatas.Count == 0)
            {
                return;
            }

            tempIndex = Norrano.EnvironmentControl.Common.FindData.IndexOf(Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.VID, 0, newHardwareMonitoredDatas);
            // A sensor missing from the list, or a reading of zero or below, keeps the value shown
            // before.
            if (tempIndex >= 0 && newHardwareMonitoredDatas[tempIndex].Value > 0)
            {
                UcOverclockCpuInfoPanel.CPUVoltage = newHardwareMonitoredDatas[tempIndex].Value;
            }

            // The second argument picks which Clock reading to use and is passed on as it stands.
            tempIndex = Norrano.EnvironmentControl.Common.FindData.IndexOf(Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Clock, 256, newHardwareMonitoredDatas);
            if (tempIndex >= 0 && newHardwareMonitoredDatas[tempIndex].Value > 0)
            {
                UcOverclockCpuInfoPanel.CPUFrequency = newHardwareMonitoredDatas[tempIndex].Value;
            }

            tempIndex = Norrano.EnvironmentControl.Common.FindData.IndexOf(Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Clock, 259, newHardwareMonitoredDatas);
            if (tempIndex >= 0 && newHardwareMonitoredDatas[tempIndex].Value > 0)
            {
                UcOverclockCpuInfoPanel.DDRFrequency = newHardwareMonitoredDatas[tempIndex].Value;
            }
        }

        public void ChangeConfig(CommandButtonTypes newCommandButtonType)
        {
            // Commands other than Reset, Apply, Apply4SyncCurrentValue and Default are ignored by
            // this overload.
            switch (newCommandButtonType)
            {
                case CommandButtonTypes.Reset:
                    this.ResetConfig();
                    break;
                case CommandButtonTypes.Apply:
                case CommandButtonTypes.Apply4SyncCurrentValue:
                    this.ApplyConfig(newCommandButtonType);
                    break;
                case CommandButtonTypes.Default:
                    this.ResetDefaultConfig();
                    break;
            }
        }

        public void ChangeConfig(CommandButtonTypes newCommandButtonType, System.Collections.Generic.List<Norrano.EasyTune.Common.OverclockProfileData> newConfigs)
        {
            // Only ImportInternal is acted on. Any exception during the sync is swallowed, which
            // can leave some panels updated and others not.
            try
            {
                // Determines whether the command is an internal import or not.
                if (newCommandButtonType == CommandButtonTypes.ImportInternal)
                {
                    // Syncs the configurations to the panels.
                    this.SyncConfigPanel(newCommandButtonType, newConfigs);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Panels whose flag is missing from PanelFlags count as default. The check stops at the
        /// first enabled panel that is not at its defaults. With no flags set the result is true.
        /// </summary>
        public bool IsDefaultParameters()
        {
            bool result = true;

            // Determines whether the frequency panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockFrequencyTuningPanel.PanelSelection) == true)
            {
                result = UcOverclockFrequencyTuningPanel.IsDefaultParameters();
                if (result == false)
                    return result;
            }

            // Determines whether the power panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockPowerTuningPanel.PanelSelection) == true)
            {
                result = UcOverclockPowerTuningPanel.IsDefaultParameters();
                if (result == false)
                    return result;
            }

            // Determines whether the voltage panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockVoltageTuningPanel.PanelSelection) == true)
            {
                result = UcOverclockVoltageTuningPanel.IsDefaultParameters();
                return result;
            }

            return result;

        }

        public void InitialDummyConfig()
        {
            UcOverclockFrequencyTuningPanel.InitialDummyConfig();
            UcOverclockCpuInfoPanel.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// The out value starts as Original and gains one flag for each enabled panel whose
        /// IsChanged is true. Disabled panels never add a flag.
        /// </summary>
        public bool IsChanged(out OverclockConfigChangedTypes pCurrentChangedType)
        {
            bool result = false;
            pCurrentChangedType = OverclockConfigChangedTypes.Original;

            // Determines whether the frequency panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockFrequencyTuningPanel.PanelSelection) == true)
            {
                result = UcOverclockFrequencyTuningPanel.IsChanged();
                if (result == true)
                {
                    pCurrentChangedType |= OverclockConfigChangedTypes.FrequencyChanged;
                }
            }

            // Determines whether the power panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockPowerTuningPanel.PanelSelection) == true)
            {
                result = UcOverclockPowerTuningPanel.IsChanged();
                if (result == true)
                {
                    pCurrentChangedType |= OverclockConfigChangedTypes.PowerChanged;
                }
            }

            // Determines whether the voltage panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockVoltageTuningPanel.PanelSelection) == true)
            {
                result = UcOverclockVoltageTuningPanel.IsChanged();
                if (result == true)
                {
                    pCurrentChangedType |= OverclockConfigChangedTypes.VoltageChanged;
                }
            }

            return pCurrentChangedType != OverclockConfigChangedTypes.Original;
        }

        // Raise Routed Event

        internal void OnChanged(OverclockConfigChangedTypes newChangeType, CommandButtonTypes newCommandButtonType = CommandButtonTypes.None)
        {
            // The command type defaults to None when the caller gives none. EnableButton treats
            // None like any command other than Default.
            OverclockConfigurationChangedRoutedEventArgs newEventArgs = new OverclockConfigurationChangedRoutedEventArgs(OverclockComboCpuAdvancedPanel.ChangedEvent, newChangeType, newCommandButtonType);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Raises the ProfileComboBox event.SelectionChanged
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnProfileComboBoxSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Creates an instance with desired settings.
            System.Windows.Controls.SelectionChangedEventArgs newEventArgs = new System.Windows.Controls.SelectionChangedEventArgs( OverclockComboCpuAdvancedPanel.ProfileComboBoxSelectionChangedEvent, e.RemovedItems, e.AddedItems);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Raises the ProfileComboBox event.EditButtonClick.
        /// </summary>
        /// <param name="e">The <see cref="ProfileEditButtonClickRoutedEventArgs"/> instance containing the event data.</param>
        internal void OnProfileComboBoxEditButtonClick(ProfileEditButtonClickRoutedEventArgs e)
        {
            // Creates an instance with desired settings.
            ProfileEditButtonClickRoutedEventArgs newEventArgs = new ProfileEditButtonClickRoutedEventArgs(OverclockComboCpuAdvancedPanel.ProfileComboBoxEditButtonClickEvent, e.NewItem);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Raises the ProfileComboBox event.AddButtonClick.
        /// </summary>
        /// <param name="e">The <see cref="ProfileAddButtonClickRoutedEventArgs"/> instance containing the event data.</param>
        internal void OnProfileComboBoxAddButtonClick(ProfileAddButtonClickRoutedEventArgs e)
        {
            // Creates an instance with desired settings.
            ProfileAddButtonClickRoutedEventArgs newEventArgs = new ProfileAddButtonClickRoutedEventArgs(OverclockComboCpuAdvancedPanel.ProfileComboBoxAddButtonClickEvent, e.SourceItem, e.DestinationItem);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Raises the ProfileComboBox event.RemoveButtonClick.
        /// </summary>
        /// <param name="e">The <see cref="ProfileRemoveButtonClickRoutedEventArgs"/> instance containing the event data.</param>
        internal void OnProfileComboBoxRemoveButtonClick(ProfileRemoveButtonClickRoutedEventArgs e)
        {
            // Creates an instance with desired settings.
            ProfileRemoveButtonClickRoutedEventArgs newEventArgs = new ProfileRemoveButtonClickRoutedEventArgs(OverclockComboCpuAdvancedPanel.ProfileComboBoxRemoveButtonClickEvent, e.CurrentItem, e.RemovedItems);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Raises the apply button click event.
        /// </summary>
        /// <param name="sender">The <see cref="System.Object"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        internal void OnApplyButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.RoutedEventArgs newEventArgs = new System.Windows.RoutedEventArgs(ApplyButtonClickEvent);
            this.RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Raises the default button click event.
        /// </summary>
        /// <param name="sender">The <see cref="System.Object"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        internal void OnDefaultButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            var newEventArgs = new System.Windows.RoutedEventArgs( OverclockComboCpuAdvancedPanel.DefaultButtonClickEvent);
            this.RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Raises the reset button click event.
        /// </summary>
        /// <param name="sender">The <see cref="System.Object"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        internal void OnResetButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            var newEventArgs = new System.Windows.RoutedEventArgs(OverclockComboCpuAdvancedPanel.ResetButtonClickEvent);
            this.RaiseEvent(newEventArgs);
        }

        // Non-Public Methods

        private void ApplyConfig(CommandButtonTypes newCommandButtonType)
        {
            CommandButtonTypes tempCommandButtonType = CommandButtonTypes.Apply;
            bool bSyncActiveValue = false;

            if (newCommandButtonType != CommandButtonTypes.Apply4SyncCurrentValue && newCommandButtonType != CommandButtonTypes.Apply)
            {
                return;
            }

            // Apply copies CurrentValue into ActiveValue and then has the panels apply.
            // Apply4SyncCurrentValue only refreshes CurrentValue and IsEditable.
            bSyncActiveValue = newCommandButtonType == CommandButtonTypes.Apply;

            // Determines whether the frequency panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockFrequencyTuningPanel.PanelSelection) == true)
            {
                // The frequency panel holds three sources that all feed Configurations: one base
                // clock entry and two collections.
                SyncConfig(UcOverclockFrequencyTuningPanel.BaseClockConfig, bSyncActiveValue);
                SyncConfig(UcOverclockFrequencyTuningPanel.CoreRatioConfigs, bSyncActiveValue);
                SyncConfig(UcOverclockFrequencyTuningPanel.UnCoreRatioConfigs, bSyncActiveValue);
            }

            // Determines whether the power panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockPowerTuningPanel.PanelSelection) == true)
            {
                SyncConfig(UcOverclockPowerTuningPanel.PowerConfigs, bSyncActiveValue);
            }

            // Determines whether the voltage panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockVoltageTuningPanel.PanelSelection) == true)
            {
                // Updates the settings to panel.
                SyncConfig(UcOverclockVoltageTuningPanel.VoltageConfigs, bSyncActiveValue);
            }

            // Every SyncConfig call into Configurations has finished before any panel gets
            // ChangeConfig. The panels are therefore told to apply only after Configurations holds
            // the new values. Apply4SyncCurrentValue stops here: it updates Configurations without
            // telling the panels.
            if (bSyncActiveValue == true)
            {
                // Determines whether the frequence panel is visible or not.
                if (PanelFlags.HasFlag(UcOverclockFrequencyTuningPanel.PanelSelection) == true)
                {
                    UcOverclockFrequencyTuningPanel.ChangeConfig(tempCommandButtonType, true, true);
                }

                // Determines whether the power panel is visible or not.
                if (PanelFlags.HasFlag(UcOverclockPowerTuningPanel.PanelSelection) == true)
                {
                    UcOverclockPowerTuningPanel.ChangeConfig(tempCommandButtonType, true, true);
                }

                // Determines whether the voltage panel is visible or not.
                if (PanelFlags.HasFlag(UcOverclockVoltageTuningPanel.PanelSelection) == true)
                {
                    UcOverclockVoltageTuningPanel.ChangeConfig(tempCommandButtonType, true, true);
                }
            }
        }

        private void ResetConfig()
        {
            CommandButtonTypes tempCommandButtonType = CommandButtonTypes.Reset;

            // Determines whether the frequence panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockFrequencyTuningPanel.PanelSelection) == true)
            {
                UcOverclockFrequencyTuningPanel.ChangeConfig(tempCommandButtonType, true, true);
            }

            // Determines whether the power panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockPowerTuningPanel.PanelSelection) == true)
            {
                UcOverclockPowerTuningPanel.ChangeConfig(tempCommandButtonType, true, true);
            }

            // Determines whether the voltage panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockVoltageTuningPanel.PanelSelection) == true)
            {
                UcOverclockVoltageTuningPanel.ChangeConfig(tempCommandButtonType, true, true);
            }
        }

        private void ResetDefaultConfig()
        {
            CommandButtonTypes tempCommandButtonType = CommandButtonTypes.Default;

            // Determines whether the frequence panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockFrequencyTuningPanel.PanelSelection) == true)
            {
                UcOverclockFrequencyTuningPanel.ChangeConfig(tempCommandButtonType, true, true);
            }

            // Determines whether the power panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockPowerTuningPanel.PanelSelection) == true)
            {
                UcOverclockPowerTuningPanel.ChangeConfig(tempCommandButtonType, true, true);
            }

            // Determines whether the voltage panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockVoltageTuningPanel.PanelSelection) == true)
            {
                UcOverclockVoltageTuningPanel.ChangeConfig(tempCommandButtonType, true, true);
            }
        }

        private void SyncConfigPanel(CommandButtonTypes newCommandButtonType, System.Collections.Generic.List<Norrano.EasyTune.Common.OverclockProfileData> newConfigs)
        {
            if (newConfigs == null || newConfigs.Count == 0)
            {
                return;
            }

            // Configurations is updated first, and the enabled panels then reload from
            // this.Configurations, so they show the synced values.
            if (newCommandButtonType == CommandButtonTypes.None)
            {
                return;
            }

            SyncConfig(newCommandButtonType, newConfigs);

            // Determines whether the frequence panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockFrequencyTuningPanel.PanelSelection) == true)
            {
                UcOverclockFrequencyTuningPanel.ChangeConfig(newCommandButtonType, this.Configurations);
            }

            // Determines whether the power panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockPowerTuningPanel.PanelSelection) == true)
            {
                UcOverclockPowerTuningPanel.ChangeConfig(newCommandButtonType, this.Configurations);
            }

            // Determines whether the voltage panel is visible or not.
            if (PanelFlags.HasFlag(UcOverclockVoltageTuningPanel.PanelSelection) == true)
            {
                UcOverclockVoltageTuningPanel.ChangeConfig(newCommandButtonType, this.Configurations);
            }
        }

        private void SyncConfig(Norrano.EasyTune.Common.ControlConfigDataCollection sourceConfigDatas, bool bSyncActiveValue)
        {
            System.Collections.Generic.List<Norrano.EasyTune.Common.SaveTunningConfigData> tuningConfigDatas = null;

            if (sourceConfigDatas == null || sourceConfigDatas.Count == 0)
            {
                return;
            }

            tuningConfigDatas = new System.Collections.Generic.List<Norrano.EasyTune.Common.SaveTunningConfigData>();
            OverclockDataConverter.BaseToSaveTunningConfigData(Configurations, sourceConfigDatas, ref tuningConfigDatas);
            if(tuningConfigDatas.Count == 0)
            {
                return;
            }

            foreach (Norrano.EasyTune.Common.SaveTunningConfigData saveData in tuningConfigDatas)
            {
                foreach (Norrano.EasyTune.Common.TuningConfigData config in this.Configurations)
                {
                    // Entries are matched on both Type and ApplicationId, and only the first match
                    // in Configurations is updated. Save data with no match is dropped.
                    if (saveData.Type == config.Type && saveData.ApplicationId == config.ApplicationId)
                    {
                        if (config.IsEditable != saveData.IsEditable)
                        {
                            config.IsEditable = saveData.IsEditable;
                        }
                        if (config.CurrentValue != saveData.CurrentValue)
                        {
                            config.CurrentValue = saveData.CurrentValue;
                        }
                        if (bSyncActiveValue && config.ActiveValue != saveData.CurrentValue)
                        {
                            config.ActiveValue = saveData.CurrentValue;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A single config is wrapped in a new collection holding its Clone result, so it can go
        /// through the same converter as the collection overload. Type None is treated as nothing
        /// to sync.
        /// </summary>
        private void SyncConfig(Norrano.EasyTune.Common.ControlConfigData sourceConfigData, bool bSyncActiveValue)
        {
            System.Collections.Generic.List<Norrano.EasyTune.Common.SaveTunningConfigData> tuningConfigDatas = null;
            Norrano.EasyTune.Common.ControlConfigDataCollection sourceConfigDatas = null;

            if (sourceConfigData == null || sourceConfigData.Type == Norrano.EasyTune.Common.TuningConfigDataType.None)
            {
                return;
            }

            sourceConfigDatas = new Norrano.EasyTune.Common.ControlConfigDataCollection();
            // The converter receives the Clone result rather than sourceConfigData itself.
            sourceConfigDatas.Add((Norrano.EasyTune.Common.ControlConfigData)sourceConfigData.Clone());

            tuningConfigDatas = new System.Collections.Generic.List<Norrano.EasyTune.Common.SaveTunningConfigData>();
            OverclockDataConverter.BaseToSaveTunningConfigData(Configurations, sourceConfigDatas, ref tuningConfigDatas);
            if (tuningConfigDatas.Count == 0)
            {
                return;
            }

            foreach (Norrano.EasyTune.Common.SaveTunningConfigData saveData in tuningConfigDatas)
            {
                foreach (Norrano.EasyTune.Common.TuningConfigData config in this.Configurations)
                {
                    if (saveData.Type == config.Type && saveData.ApplicationId == config.ApplicationId)
                    {
                        if (config.IsEditable != saveData.IsEditable)
                        {
                            config.IsEditable = saveData.IsEditable;
                        }
                        if (config.CurrentValue != saveData.CurrentValue)
                        {
                            config.CurrentValue = saveData.CurrentValue;
                        }
                        if (bSyncActiveValue && config.ActiveValue != saveData.CurrentValue)
                        {
                            config.ActiveValue = saveData.CurrentValue;
                        }
                        break;
                    }
                }
            }
        }

        private void SyncConfig(CommandButtonTypes newCommandButtonType, System.Collections.Generic.List<Norrano.EasyTune.Common.OverclockProfileData> sourceConfigDatas)
        {
            bool bSyncActiveValue = false;

            if (newCommandButtonType == CommandButtonTypes.None)
            {
                return;
            }

            if (sourceConfigDatas == null || sourceConfigDatas.Count == 0)
            {
                return;
            }

            // Only Apply copies into ActiveValue. Import and ImportInternal change CurrentValue
            // alone, so imported values stay pending until an Apply. IsEditable is left as it is
            // in this overload.
            bSyncActiveValue = newCommandButtonType == CommandButtonTypes.Apply;
            foreach (Norrano.EasyTune.Common.OverclockProfileData sourceData in sourceConfigDatas)
            {
                foreach (Norrano.EasyTune.Common.TuningConfigData config in this.Configurations)
                {
                    if (sourceData.Type == config.Type && sourceData.ApplicationId == config.ApplicationId)
                    {
                        if (config.CurrentValue != sourceData.CurrentValue)
                        {
                            config.CurrentValue = sourceData.CurrentValue;
                        }
                        if (bSyncActiveValue && config.ActiveValue != sourceData.CurrentValue)
                        {
                            config.ActiveValue = sourceData.CurrentValue;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Enables the button.
        /// </summary>
        /// <param name="newFanConfigChangedType">New fan configuration changed type.</param>
        /// <param name="newCommandButtonType">New command button type.</param>
        private void EnableButton(OverclockConfigChangedTypes newFanConfigChangedType, CommandButtonTypes newCommandButtonType)
        {
            bool newEnable = false;

            // Reset and Apply are enabled exactly when some change flag is set.
            // newFanConfigChangedType holds the combined panel flags with the no-selection flag
            // already removed.
            ResetButton.IsEnabled = newFanConfigChangedType != OverclockConfigChangedTypes.Original ? true : false;
            // Right after a Default command, Default is disabled without querying the panels.
            // Otherwise it is enabled only while an enabled panel is away from its defaults.
            if (newCommandButtonType != CommandButtonTypes.None && newCommandButtonType == CommandButtonTypes.Default)
            {
                this.DefaultButton.IsEnabled = false;
            }
            else
            {
                this.DefaultButton.IsEnabled = !(IsDefaultParameters());
            }
            newEnable = (newFanConfigChangedType != OverclockConfigChangedTypes.Original ? true : false);
            ApplyButton.IsEnabled = newEnable;

        }

        private bool HandleOnConfigurationsPropertyChanged(System.Collections.Generic.List<Norrano.EasyTune.Common.TuningConfigData> newTuningConfigDatas)
        {
            bool result = false;

            // A null or empty list leaves every panel with its previous config. All three panels
            // are initialized whatever PanelFlags says. If one panel throws, the panels before it
            // keep the new config and the ones after it keep the old one.
            if (newTuningConfigDatas == null || newTuningConfigDatas.Count == 0)
            {
                return result;
            }
            try
            {
                // Updates the settings to panel.
                UcOverclockFrequencyTuningPanel.InitialConfig(newTuningConfigDatas);

                // Updates the settings to panel.
                UcOverclockPowerTuningPanel.InitialConfig(newTuningConfigDatas);

                // Updates the settings to panel.
                UcOverclockVoltageTuningPanel.InitialConfig(newTuningConfigDatas);

                result = true;
            }
            catch (System.Exception)
            {
                result = false;
            }
            return result;
        }

        private bool HandleOnLocaleNamePropertyChanged(string newLocaleName)
        {
            bool result = false;
            System.Collections.Generic.Dictionary<string, string> cultureMessages = null;
            string cultureKey = string.Empty;
            string tempMessage = string.Empty;

            try
            {
                // Creates the storage instance.
                cultureMessages = new System.Collections.Generic.Dictionary<string, string>();

                // Gets all message content from resource file.
                Languages.CulturesHelper.GetCommandButtonText(this, ref cultureMessages);

                // A missing key leaves that button's caption as it was. The captions come from the
                // helper for this control, not from newLocaleName itself.
                cultureKey = "COMMON_DEFAULT";
                if (cultureMessages.TryGetValue(cultureKey, out tempMessage) == true)
                {
                    this.DefaultButton.Content = tempMessage;
                }
                cultureKey = "COMMON_RESET";
                if (cultureMessages.TryGetValue(cultureKey, out tempMessage) == true)
                {
                    this.ResetButton.Content = tempMessage;
                }
                cultureKey = "COMMON_APPLY";
                if (cultureMessages.TryGetValue(cultureKey, out tempMessage) == true)
                {
                    this.ApplyButton.Content = tempMessage;
                }
                result = true;
            }
            catch (System.Exception)
            {
                result = false;
            }
            return result;
        }

        private bool HandleOnDeviceInfoPropertyChanged(BlackList.OverclockMbDeviceInfo newDeviceInfo)
        {
            bool result = false;
            BlackList.OverclockDisableFunctions disableFunctions = BlackList.OverclockDisableFunctions.None;

            BlackList.OverclockDisableFunctions cpuFrequencyFunctions = BlackList.OverclockDisableFunctions.None;
            BlackList.OverclockDisableFunctions voltageFunctions = BlackList.OverclockDisableFunctions.None;
            BlackList.OverclockDisableFunctions cpuLevelEdgeFunctions = BlackList.OverclockDisableFunctions.None;

            if (newDeviceInfo == null)
            {
                return result;
            }

            // A parse result of None leaves the panel's current DisableFunctionFlags as they are
            // instead of clearing them. Flags are written only when they differ from the panel's
            // value. The frequency, voltage and power panels each get their own parsed subset. The
            // returned bool is not read by the callback that calls this method.
            try
            {
                // Gets the value if exist in the black listed.
                BlackList.OverclockMbBlackListParsor.Get(newDeviceInfo, out disableFunctions);

                // Parses the data.
                BlackList.OverclockMbBlackListHelper.ParseCPUFrequency(disableFunctions, out cpuFrequencyFunctions);

                // Determines whether the current filtered object has set flags or not.
                if (cpuFrequencyFunctions != BlackList.OverclockDisableFunctions.None)
                {
                    // Checks if the values is changed, because it will only happened while changing the mainboard.
                    if (this.UcOverclockFrequencyTuningPanel.DisableFunctionFlags != cpuFrequencyFunctions)
                    {

                        // Updates the change data content since it has been clear while switching the main tab items.
                        this.UcOverclockFrequencyTuningPanel.DisableFunctionFlags = cpuFrequencyFunctions;
                    }
                }

                // Parses the data.
                BlackList.OverclockMbBlackListHelper.ParseVoltage(disableFunctions, out voltageFunctions);

                // Determines whether the current filtered object has set flags or not.
                if (voltageFunctions != BlackList.OverclockDisableFunctions.None)
                {
                    // Checks if the values is changed, because it will only happened while changing the mainboard.
                    if (this.UcOverclockVoltageTuningPanel.DisableFunctionFlags != voltageFunctions)
                    {
                        // Updates the change data content since it has been clear while switching the main tab items.
                        this.UcOverclockVoltageTuningPanel.DisableFunctionFlags = voltageFunctions;
                    }
                }

                // Parses the data.
                BlackList.OverclockMbBlackListHelper.ParsePowerProtection(disableFunctions, out cpuLevelEdgeFunctions);

                // Determines whether the current filtered object has set flags or not.
                if (cpuLevelEdgeFunctions != BlackList.OverclockDisableFunctions.None)
                {
                    // Checks if the values is changed, because it will only happened while changing the mainboard.
                    if (this.UcOverclockPowerTuningPanel.DisableFunctionFlags != cpuLevelEdgeFunctions)
                    {
                        // Updates the change data content since it has been clear while switching the main tab items.
                        this.UcOverclockPowerTuningPanel.DisableFunctionFlags = cpuLevelEdgeFunctions;
                    }
                }

                result = true;
            }
            catch (System.Exception)
            {
                result = false;
            }
            return result;
        }

        // C.2. Event Handlers

        // C.2.1. User Control
        /// <summary>
        /// Handles the OnLoaded event of the OverclockComboCpuAdvancedPanel control.
        /// </summary>
        /// <param name="sender">The <see cref="Panel"/> that raises the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OverclockComboCpuAdvancedPanel_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Loaded can be raised again each time the control re-enters the visual tree.
            // HasLoaded makes the delayed setup run only for the first Loaded.
            if (HasLoaded == false)
            {
                HasLoaded = true;

                // The control is disabled so that the user cannot act on panels whose setup has
                // not yet run.
                if (this.IsEnabled == true)
                {
                    this.IsEnabled = false;
                }

                // Creates the delay to initialize the panel settings since the VoltageControl and BaseControl widget needs more time to initialize.
                var resetTimer = new System.Windows.Threading.DispatcherTimer();
                resetTimer.Interval = System.TimeSpan.FromSeconds(1);
                resetTimer.Tick += ResetTimer_Tick;
                // The timer ticks every second until a tick finds the control visible with
                // Configurations filled, and only then does it stop for good. The control stays
                // disabled until that tick finishes the delayed setup. DispatcherTimer ticks run
                // on the UI thread, so the tick can touch the panels directly.
                resetTimer.Start();
            }
        }

        private void ResetTimer_Tick(object sender, System.EventArgs e)
        {
            System.Windows.Threading.DispatcherTimer tempTimer = null;

            tempTimer = sender as System.Windows.Threading.DispatcherTimer;
            // The tick handler is attached only to the timer created in Loaded. Any other sender
            // is ignored.
            if (tempTimer == null)
            {
                return;
            }

            // Determines whether the panel is visible or not.
            if (this.IsVisible == true)
            {
                // Stops the timer; it is started again below while Configurations is empty.
                tempTimer.Stop();

                // Needs to set to enable for refreshed the binding settings includes the name of configurations.
                if (this.UcOverclockFrequencyTuningPanel.IsEnabled == false)
                {
                    this.UcOverclockFrequencyTuningPanel.IsEnabled = true;
                }

                // Initialize the power information.
                UcOverclockPowerTuningPanel.IsEnabled = false;
                // Each of these panels is disabled while it reloads with Reset from
                // Configurations, and enabled again once the reload returns.
                UcOverclockPowerTuningPanel.ChangeConfig(CommandButtonTypes.Reset, this.Configurations);
                UcOverclockPowerTuningPanel.IsEnabled = true;

                // Initialize the voltage information.
                UcOverclockVoltageTuningPanel.IsEnabled = false;
                UcOverclockVoltageTuningPanel.ChangeConfig(CommandButtonTypes.Reset, this.Configurations);
                UcOverclockVoltageTuningPanel.IsEnabled = true;

                // If Configurations is still empty, the timer is started again so that a later
                // tick can finish the setup and enable the control.
                if (Configurations.Count > 0 && this.IsEnabled == false)
                {
                    this.IsEnabled = true;
                }
                else if (Configurations.Count == 0)
                {
                    tempTimer.Start();
                }
            }
        }

        /// <summary>
        /// Handles the OnUnloaded event of the OverclockComboCpuAdvancedPanel control.
        /// </summary>
        /// <param name="sender">The <see cref="Panel"/> that raises the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OverclockComboCpuAdvancedPanel_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the Click event of the ApplyButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ApplyButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Apply is only reported to listeners through ApplyButtonClick. Default and Reset
            // change the panels directly and raise no event from here.
            this.OnApplyButtonClick(sender, e);
        }

        /// <summary>
        /// Handles the Click event of the DefaultButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void DefaultButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The Default command goes straight to the enabled panels. Configurations is not
            // changed here.
            this.ChangeConfig(CommandButtonTypes.Default);
        }

        /// <summary>
        /// Handles the Click event of the ResetButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ResetButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ChangeConfig(CommandButtonTypes.Reset);
        }

        // C.2.2. Components
        private OverclockConfigChangedTypes CheckOutChanged4ProfileComboBox()
        {
            OverclockConfigChangedTypes result = OverclockConfigChangedTypes.Original;

            // A negative index means no profile is selected. That is reported with its own flag so
            // it can block Add and Export without enabling Reset and Apply.
            if (UcProfileComboBox.SelectedIndex < 0)
            {
                result = OverclockConfigChangedTypes.ProfileIndexNoItemSelected;
            }
            return result;
        }

        /// <summary>
        /// Add and Export are enabled only when nothing has changed and a profile is selected. Any
        /// change flag, including no selection, disables both.
        /// </summary>
        private void EnableExportButton(OverclockConfigChangedTypes newChangedFlag)
        {
            if (newChangedFlag == OverclockConfigChangedTypes.Original)
            {
                UcProfileComboBox.IsEnabledAddButton = true;
                UcProfileComboBox.IsEnabledExportButton = true;
            }
            else
            {
                UcProfileComboBox.IsEnabledAddButton = false;
                UcProfileComboBox.IsEnabledExportButton = false;
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the UcProfileComboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void UcProfileComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            string tempMessage = string.Empty;

            ProfileComboBox profileComboBox = sender as ProfileComboBox;
            if (profileComboBox == null)
            {
                return;
            }

            // Determines whether the profile configurations has no settings.
            if (Configurations.Count == 0)
            {
                // A selection made before Configurations has entries is not forwarded to
                // listeners.
                return;
            }

            // Raises the changed event.
            OnProfileComboBoxSelectionChanged(e);
        }

        /// <summary>
        /// Handles the ExportButtonClick event of the UcProfileComboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ProfileExportButtonClickRoutedEventArgs"/> instance containing the event data.</param>
        private void UcProfileComboBox_ExportButtonClick(object sender, ProfileExportButtonClickRoutedEventArgs e)
        {
            System.Collections.Generic.List<Norrano.EasyTune.Common.SaveTunningConfigData> saveConfigurations = null;
            System.Collections.Generic.List<Norrano.EasyTune.Common.OverclockProfileData> profileConfigurations = null;
            string caption = string.Empty;
            string messageBoxText = string.Empty;

            ProfileComboBox profileComboBox = sender as ProfileComboBox;
            if (profileComboBox == null)
            {
                return;
            }

            // Creates the storage instance.
            saveConfigurations = new System.Collections.Generic.List<Norrano.EasyTune.Common.SaveTunningConfigData>();

            // Converts the setting content.
            this.InternalToSaveData(this.Configurations, ref saveConfigurations, true, true);

            // Creates the storage instance.
            profileConfigurations = new System.Collections.Generic.List<Norrano.EasyTune.Common.OverclockProfileData>();

            // Converts the setting content.
            this.InternalToProfileData(saveConfigurations, ref profileConfigurations);

            try
            {
                // A false return and any exception both set the export-failed text, which the
                // finally block then shows.
                if (OverclockConfigFileManagement.Instance.Export(e.NewFilePath, profileConfigurations) == false)
                {
                    Languages.OverclockCulturesHelper.GetErrorExportFailedText(this, out caption, out messageBoxText);
                }
            }
            catch (System.ArgumentNullException)
            {
                Languages.OverclockCulturesHelper.GetErrorExportFailedText(this, out caption, out messageBoxText);
                return;
            }
            catch (System.InvalidOperationException)
            {
                Languages.OverclockCulturesHelper.GetErrorExportFailedText(this, out caption, out messageBoxText);
                return;
            }
            catch (System.NotSupportedException)
            {
                Languages.OverclockCulturesHelper.GetErrorExportFailedText(this, out caption, out messageBoxText);
                return;
            }
            catch (System.Exception)
            {
                Languages.OverclockCulturesHelper.GetErrorExportFailedText(this, out caption, out messageBoxText);
                return;
            }
            finally
            {
                if (string.IsNullOrEmpty(messageBoxText) == false && string.IsNullOrEmpty(messageBoxText) == false)
                {
                    ShowMessageBox(messageBoxText, caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                }
            }
        }

        /// <summary>
        /// Handles the ImportButtonClick event of the UcProfileComboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ProfileImportButtonClickRoutedEventArgs"/> instance containing the event data.</param>
        private void UcProfileComboBox_ImportButtonClick(object sender, ProfileImportButtonClickRoutedEventArgs e)
        {
            System.Collections.Generic.List<Norrano.EasyTune.Common.OverclockProfileData> saveConfigurations = null;
            CommandButtonTypes tempCommandButtonType = CommandButtonTypes.Import;
            string caption = string.Empty;
            string messageBoxText = string.Empty;

            ProfileComboBox profileComboBox = sender as ProfileComboBox;
            if (profileComboBox == null)
            {
                return;
            }

            try
            {
                // Creates the storage instance.
                saveConfigurations = new System.Collections.Generic.List<Norrano.EasyTune.Common.OverclockProfileData>();

                if (OverclockConfigFileManagement.Instance.Import(e.NewFilePath, ref saveConfigurations) == true)
                {
                    // Syncs the configurations to the panel.
                    this.SyncConfigPanel(tempCommandButtonType, saveConfigurations);
                }
                else
                {
                    Languages.OverclockCulturesHelper.GetErrorImportFailedIncorrectFormatText(this, out caption, out messageBoxText);
                }
            }
            catch (System.ArgumentNullException)
            {
                return;
            }
            catch (System.InvalidOperationException)
            {
                return;
            }
            catch (System.PlatformNotSupportedException ex)
            {
                // The finally block still runs after this return. It shows the incompatible-file
                // caption, but with the exception's own message as the text.
                Languages.OverclockCulturesHelper.GetErrorImportFailedIncompatibleText(this, out caption, out messageBoxText);
                messageBoxText = ex.Message;
                return;
            }
            catch (System.Exception)
            {
                return;
            }
            finally
            {
                // A message is shown only when the import returned false or was not supported.
                // Other exceptions leave the text empty, so they end silently.
                if (string.IsNullOrEmpty(messageBoxText) == false && string.IsNullOrEmpty(messageBoxText) == false)
                {
                    ShowMessageBox(messageBoxText, caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                }
            }
        }

        /// <summary>
        /// Handles the EditButtonClick event of the UcProfileComboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ProfileEditButtonClickRoutedEventArgs"/> instance containing the event data.</param>
        private void UcProfileComboBox_EditButtonClick(object sender, ProfileEditButtonClickRoutedEventArgs e)
        {
            string tempMessage = string.Empty;

            ProfileComboBox profileComboBox = sender as ProfileComboBox;
            if (profileComboBox == null)
            {
                return;
            }

            // Checks the setting content.
            if (e.NewItem == null)
            {
                // An edit with no item is not forwarded.
                return;
            }

            // Debug
            tempMessage = string.Format("Profile Description = {0}", e.NewItem.Description);

            // Raises the changed event.
            OnProfileComboBoxEditButtonClick(e);
        }

        /// <summary>
        /// Handles the AddButtonClick event of the UcProfileComboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ProfileAddButtonClickRoutedEventArgs"/> instance containing the event data.</param>
        private void UcProfileComboBox_AddButtonClick(object sender, ProfileAddButtonClickRoutedEventArgs e)
        {
            string tempMessage = string.Empty;

            ProfileComboBox profileComboBox = sender as ProfileComboBox;
            if (profileComboBox == null)
            {
                return;
            }

            // Raises the changed event.
            OnProfileComboBoxAddButtonClick(e);
        }

        /// <summary>
        /// Handles the RemoveButtonClick event of the UcProfileComboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ProfileRemoveButtonClickRoutedEventArgs"/> instance containing the event data.</param>
        private void UcProfileComboBox_RemoveButtonClick(object sender, ProfileRemoveButtonClickRoutedEventArgs e)
        {
            string tempMessage = string.Empty;

            ProfileComboBox profileComboBox = sender as ProfileComboBox;
            if (profileComboBox == null)
            {
                return;
            }

            // Determines whether the removed items has no settings.
            if (e.RemovedItems.Count == 0)
            {
                // A remove with nothing removed is not forwarded.
                return;
            }

            // Raises the changed event.
            OnProfileComboBoxRemoveButtonClick(e);
        }

        private OverclockConfigChangedTypes CheckOutChanged4OverclockFrequencyTuningPanel()
        {
            OverclockConfigChangedTypes result = OverclockConfigChangedTypes.Original;

            // Each check returns one flag at most, and the handlers combine them with OR.
            if (this.UcOverclockFrequencyTuningPanel.IsChanged() == true)
            {
                result = OverclockConfigChangedTypes.FrequencyChanged;
            }

            return result;
        }

        /// <summary>
        /// Handles the Changed event of the UcOverclockFrequencyTuningPanel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="OverclockConfigurationChangedRoutedEventArgs"/> instance containing the event data.</param>
        private void UcOverclockFrequencyTuningPanel_Changed(object sender, OverclockConfigurationChangedRoutedEventArgs e)
        {
            OverclockConfigChangedTypes newChangedType = OverclockConfigChangedTypes.Original;
            OverclockConfigChangedTypes tempPanel4Power = OverclockConfigChangedTypes.Original;
            OverclockConfigChangedTypes tempPanel4Voltage = OverclockConfigChangedTypes.Original;
            OverclockConfigChangedTypes tempPanel4ProfileComboBox = OverclockConfigChangedTypes.Original;

            OverclockFrequencyTuningPanel tuningPanel = sender as OverclockFrequencyTuningPanel;
            if(tuningPanel == null)
            {
                return;
            }

            // The sender's own change type is taken from the event instead of being queried again.
            // The other panels are asked directly.
            OverclockConfigChangedTypes tempPanel4Frequency = e.ChangeType;

            // Gets the changed flag from power trigger panel.
            tempPanel4Power = CheckOutChanged4OverclockPowerTuningPanel();

            // Gets the changed flag from voltage & boost clock trigger panel.
            tempPanel4Voltage = CheckOutChanged4OverclockVoltageTuningPanel();

            // Gets the changed flag from top selection trigger panel.
            tempPanel4ProfileComboBox = CheckOutChanged4ProfileComboBox();

            // Gets all panel changed flags to a flag variable.
            newChangedType = tempPanel4Frequency | tempPanel4Power | tempPanel4Voltage | tempPanel4ProfileComboBox;

            // Enables the "Export" setting button.
            EnableExportButton(newChangedType);

            // Skips the empty select problem to disable the reset and apply setting button.
            if (newChangedType.HasFlag(OverclockConfigChangedTypes.ProfileIndexNoItemSelected) == true)
            {
                // EnableExportButton has already seen the no-selection flag at this point, so Add
                // and Export stay off while no profile is selected. The flag is cleared only after
                // that, so that EnableButton does not treat "nothing selected" as a pending change
                // and switch on Reset and Apply.
                newChangedType &= ~OverclockConfigChangedTypes.ProfileIndexNoItemSelected;
            }
            EnableButton(newChangedType, e.ButtonType);

            // Raises the Changed event.
            OnChanged(newChangedType, e.ButtonType);
        }

        private OverclockConfigChangedTypes CheckOutChanged4OverclockPowerTuningPanel()
        {
            OverclockConfigChangedTypes result = OverclockConfigChangedTypes.Original;

            if (this.UcOverclockPowerTuningPanel.IsChanged() == true)
            {
                result = OverclockConfigChangedTypes.PowerChanged;
            }

            return result;
        }

        private OverclockConfigChangedTypes CheckOutChanged4OverclockVoltageTuningPanel()
        {
            OverclockConfigChangedTypes result = OverclockConfigChangedTypes.Original;

            if (this.UcOverclockVoltageTuningPanel.IsChanged() == true)
            {
                result = OverclockConfigChangedTypes.VoltageChanged;
            }

            return result;
        }

        /// <summary>
        /// Handles the Changed event of the UcOverclockPowerTuningPanel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="OverclockConfigurationChangedRoutedEventArgs"/> instance containing the event data.</param>
        private void UcOverclockPowerTuningPanel_Changed(object sender, OverclockConfigurationChangedRoutedEventArgs e)
        {
            OverclockConfigChangedTypes tempChangedType = OverclockConfigChangedTypes.Original;
            OverclockConfigChangedTypes tempPanel4Frequency = OverclockConfigChangedTypes.Original;
            OverclockConfigChangedTypes tempPanel4Power = OverclockConfigChangedTypes.Original;
            OverclockConfigChangedTypes tempPanel4Voltage = OverclockConfigChangedTypes.Original;
            OverclockConfigChangedTypes tempPanel4ProfileComboBox = OverclockConfigChangedTypes.Original;

            // The power and voltage panels are the same control type, so this cast accepts either
            // one. Which slot e.ChangeType fills depends on which handler is attached.
            OverclockPowerAndVoltageTuningPanel ucPowerPanel = sender as OverclockPowerAndVoltageTuningPanel;
            if (ucPowerPanel == null)
            {
                return;
            }

            // Gets the changed flag from frequence trigger panel.
            tempPanel4Frequency = CheckOutChanged4OverclockFrequencyTuningPanel();

            // Gets the changed flag from power level panel.
            tempPanel4Power = e.ChangeType;

            // Gets the changed flag from voltage & boost clock triggers panel.
            tempPanel4Voltage = CheckOutChanged4OverclockVoltageTuningPanel();

            // Gets the changed flag from top selection triggers panel.
            tempPanel4ProfileComboBox = CheckOutChanged4ProfileComboBox();

            // Gets all panel changed flags to a flag variable.
            tempChangedType = tempPanel4Frequency | tempPanel4Power | tempPanel4Voltage | tempPanel4ProfileComboBox;

            // Enables the "Export" setting button.
            EnableExportButton(tempChangedType);

            // Skips the empty select problem to disable the reset and apply setting button.
            if (tempChangedType.HasFlag(OverclockConfigChangedTypes.ProfileIndexNoItemSelected) == true)
            {
                // The no-selection flag is cleared here for the same reason as in the frequency
                // handler: it blocks Add and Export only, not Reset and Apply.
                tempChangedType &= ~OverclockConfigChangedTypes.ProfileIndexNoItemSelected;
            }
            EnableButton(tempChangedType, e.ButtonType);

            // Raises the Changed event.
            OnChanged(tempChangedType, e.ButtonType);
        }

        /// <summary>
        /// Handles the Changed event of the UcOverclockVoltageTuningPanel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="OverclockConfigurationChangedRoutedEventArgs"/> instance containing the event data.</param>
        private void UcOverclockVoltageTuningPanel_Changed(object sender, OverclockConfigurationChangedRoutedEventArgs e)
        {
            OverclockConfigChangedTypes tempChangedType = OverclockConfigChangedTypes.Original;
            OverclockConfigChangedTypes tempPanel4Frequency = OverclockConfigChangedTypes.Original;
            OverclockConfigChangedTypes tempPanel4Power = OverclockConfigChangedTypes.Original;
            OverclockConfigChangedTypes tempPanel4Voltage = OverclockConfigChangedTypes.Original;
            OverclockConfigChangedTypes tempPanel4ProfileComboBox = OverclockConfigChangedTypes.Original;

            OverclockPowerAndVoltageTuningPanel ucVoltagePanel = sender as OverclockPowerAndVoltageTuningPanel;
            if (ucVoltagePanel == null)
            {
                return;
            }

            // Gets the changed flag from frequence trigger panel.
            tempPanel4Frequency = CheckOutChanged4OverclockFrequencyTuningPanel();

            // Gets the changed flag from power level panel.
            tempPanel4Power = CheckOutChanged4OverclockPowerTuningPanel();

            // Gets the changed flag from voltage & boost clock triggers panel.
            tempPanel4Voltage = e.ChangeType;

            // Gets the changed flag from top selection triggers panel.
            tempPanel4ProfileComboBox = CheckOutChanged4ProfileComboBox();

            // Gets all panel changed flags to a flag variable.
            tempChangedType = tempPanel4Frequency | tempPanel4Power | tempPanel4Voltage | tempPanel4ProfileComboBox;

            // Enables the "Export" setting button.
            EnableExportButton(tempChangedType);

            // Skips the empty select problem to disable the reset and apply setting button.
            if ((tempChangedType & Overclock.OverclockConfigChangedTypes.ProfileIndexNoItemSelected) == Overclock.OverclockConfigChangedTypes.ProfileIndexNoItemSelected)
            {
                // This clears the same flag as the other two handlers, written with a bit mask
                // instead of HasFlag. The effect is the same: Reset and Apply depend only on real
                // panel changes.
                tempChangedType = tempChangedType & ~Overclock.OverclockConfigChangedTypes.ProfileIndexNoItemSelected;
            }
            EnableButton(tempChangedType, e.ButtonType);

            // Raises the Changed event.
            OnChanged(tempChangedType, e.ButtonType);
        }

        // Non-Public Methods

        /// <summary>
        /// Internals to save data.
        /// </summary>
        /// <param name="sourceConfigurations">The source configurations.</param>
        /// <param name="destinationConfigurations">The destination configurations.</param>
        /// <param name="bIgnoreIsEditable">if set to <c>true</c> [b ignore is editable].</param>
        /// <param name="bIgnoreCompareActiveAndCurrentIndex">The b ignore compare active and current index.</param>
        private void InternalToSaveData(System.Collections.Generic.List<Norrano.EasyTune.Common.TuningConfigData> sourceConfigurations, ref System.Collections.Generic.List<Norrano.EasyTune.Common.SaveTunningConfigData> destinationConfigurations, bool bIgnoreIsEditable, bool bIgnoreCompareActiveAndCurrentIndex)
        {
            Norrano.EasyTune.Common.TuningConfigDataConverter tuningDataConverter = null;

            // With a null destination there is nothing to fill. Otherwise the destination is
            // cleared before the source is checked, so a null or empty source leaves it empty.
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

            tuningDataConverter = new Norrano.EasyTune.Common.TuningConfigDataConverter();
            // The source is passed by ref to match the converter's signature.
            tuningDataConverter.ToSaveTunningConfigData(ref sourceConfigurations, ref destinationConfigurations, bIgnoreIsEditable, bIgnoreCompareActiveAndCurrentIndex);

        }

        /// <summary>
        /// Internals to profile data.
        /// </summary>
        /// <param name="sourceConfigurations">The source configurations.</param>
        /// <param name="destinationConfigurations">The destination configurations.</param>
        private void InternalToProfileData(System.Collections.Generic.List<Norrano.EasyTune.Common.SaveTunningConfigData> sourceConfigurations, ref System.Collections.Generic.List<Norrano.EasyTune.Common.OverclockProfileData> destinationConfigurations)
        {
            Norrano.EasyTune.Common.TuningConfigDataConverter tuningDataConverter = null;

            // This follows the same order as InternalToSaveData: the destination is emptied first,
            // and the converter runs only for a non-empty source.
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

            tuningDataConverter = new Norrano.EasyTune.Common.TuningConfigDataConverter();
            tuningDataConverter.ToProfileData(ref sourceConfigurations, ref destinationConfigurations);
        }

        private System.Windows.MessageBoxResult ShowMessageBox(string messageBoxText, string caption, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon)
        {
            // Stores the messages into a storage.
            System.Collections.Generic.List<System.Windows.Documents.Paragraph> tempParagraphMeesages = new System.Collections.Generic.List<System.Windows.Documents.Paragraph>();

            // Creates the instance.
            System.Windows.Documents.Paragraph tempParagraphMeesage = new System.Windows.Documents.Paragraph();

            // Sets some useful settings to the paragraph instance.
            tempParagraphMeesage.Margin = new System.Windows.Thickness(0);
            // Every message paragraph uses this fixed size and colour with no margin, whatever
            // text it holds.
            tempParagraphMeesage.FontSize = 32;
            tempParagraphMeesage.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 173, 181, 184));

            // Sets the setting default value.
            System.Windows.Window tempMainWindow = null;
            CommonMessageBox tempMessageBox = null;
            System.Nullable<bool> dialogResult = false;

            // Adds some content into the message instance.
            tempParagraphMeesage.Inlines.Add(messageBoxText);
            tempParagraphMeesages.Add(tempParagraphMeesage);


            // Creates the message box instance.
            tempMessageBox = new CommonMessageBox();

            // Sets some useful settings to the CommonMessageBox window instance.
            tempMessageBox.DisplayButton = button;
            tempMessageBox.DisplayIcon = icon;

            // Determines whether the main window instance has exist or not.
            tempMainWindow = System.Windows.Window.GetWindow(this);
            // Inside a window, the box is owned by that window and centered on it. Without a
            // window it is centered on the screen.
            if (tempMainWindow != null)
            {
                // Sets the parent handle.
                tempMessageBox.Owner = tempMainWindow;
            }
            tempMessageBox.WindowStartupLocation = tempMainWindow != null ? System.Windows.WindowStartupLocation.CenterOwner : System.Windows.WindowStartupLocation.CenterScreen;

            // Sets the header message.
            tempMessageBox.Header = caption;

            // Adds the message content.
            tempMessageBox.AddText(tempParagraphMeesages);

            // Shows the message box.
            dialogResult = tempMessageBox.ShowDialog();
            // Only a true dialog result maps to Yes. False and null both give No.
            if (dialogResult == true) // Yes
            {
                return System.Windows.MessageBoxResult.Yes;
            }
            else
            {
                return System.Windows.MessageBoxResult.No;
            }
        }

        // Dependency Property Callbacks

        private static void OnConfigurationsPropertyChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            OverclockComboCpuAdvancedPanel userControl = null;
            System.Collections.Generic.List<Norrano.EasyTune.Common.TuningConfigData> newTuningConfigDatas = null;

            // Skips if the reference casting is invalid.
            userControl = obj as OverclockComboCpuAdvancedPanel;
            if (userControl == null)
            {
                return;
            }

            try
            {
                // Syncs the new data content to the public interface.
                newTuningConfigDatas = (System.Collections.Generic.List<Norrano.EasyTune.Common.TuningConfigData>)args.NewValue;

                // A hard cast is used, so a null value passes through to the handler, which
                // ignores it. Exceptions are swallowed, so a failed update leaves the panels as
                // they were.
                userControl.HandleOnConfigurationsPropertyChanged(newTuningConfigDatas);
            }
            catch (System.Exception)
            {
            }
        }

        private static void OnLocaleNamePropertyChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            OverclockComboCpuAdvancedPanel userControl = null;
            string newLocaleName = null;

            // Skips if the reference casting is invalid.
            userControl = obj as OverclockComboCpuAdvancedPanel;
            if (userControl == null)
            {
                return;
            }

            try
            {
                // Syncs the new data content to the public interface.
                newLocaleName = (string)args.NewValue;

                // Exceptions are swallowed here, so a failed lookup leaves the button captions
                // unchanged.
                userControl.HandleOnLocaleNamePropertyChanged(newLocaleName);
            }
            catch (System.Exception)
            {
            }
        }

        private static void OnDeviceInfoPropertyChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            OverclockComboCpuAdvancedPanel userControl = null;
            BlackList.OverclockMbDeviceInfo newDeviceInfo = null;

            // Skips if the reference casting is invalid.
            userControl = obj as OverclockComboCpuAdvancedPanel;
            if (userControl == null)
            {
                return;
            }

            try
            {
                // Syncs the new data content to the public interface.
                newDeviceInfo = args.NewValue as BlackList.OverclockMbDeviceInfo;

                // A value of another type becomes null through "as", and the handler returns
                // without touching the panels.
                userControl.HandleOnDeviceInfoPropertyChanged(newDeviceInfo);
            }
            catch (System.Exception)
            {
            }
        }
    }
}
