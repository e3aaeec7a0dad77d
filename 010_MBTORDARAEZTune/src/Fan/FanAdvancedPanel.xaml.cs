/*
 * Declares the public face of the fan tuning panel: the bubbling routed events it raises, the
 * dependency properties that hold fan configs, positions, profile state and display texts, and the
 * public methods a host calls. Data comes in through Configurations, Positions, RefreshTitle,
 * RefreshProfileInfos, RefreshFanPosition and RefreshHardwareMonitor. Changes to Configurations
 * and FanControlVersion are routed by static callbacks into instance handlers. ChangeConfig with
 * Apply writes the child controls' edits back into Configurations, and Reset rolls the controls
 * back to it. Each of these ChangeConfig paths ends by raising Changed.
 */
using System;
using System.Collections.Generic;

using Norrano.IC.Profile;

using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;

namespace MB.TORDARA.EZTune.Fan
{
    #region Declaration
    public partial class FanAdvancedPanel : System.Windows.Controls.UserControl
    {
        #region Routed Events
        /// <summary>
        /// Bubbles up with the combined FanConfigChangedTypes flags and the command that caused
        /// them. It is raised only through OnChanged.
        /// </summary>
        public static readonly System.Windows.RoutedEvent ChangedEvent
            = System.Windows.EventManager.RegisterRoutedEvent(
                "Changed", System.Windows.RoutingStrategy.Bubble,
                typeof(FanConfigurationChangedRoutedEventHandler), typeof(FanAdvancedPanel));

        /// <summary>
        /// The profile picker's events are raised again under this panel's own routed events, so
        /// hosts can listen on the panel itself.
        /// </summary>
        public static readonly System.Windows.RoutedEvent ProfileComboBoxSelectionChangedEvent
            = System.Windows.EventManager.RegisterRoutedEvent(
                "ProfileComboBoxSelectionChanged", System.Windows.RoutingStrategy.Bubble,
                typeof(System.Windows.Controls.SelectionChangedEventHandler), typeof(FanAdvancedPanel));

        public static readonly System.Windows.RoutedEvent ProfileComboBoxEditButtonClickEvent
            = System.Windows.EventManager.RegisterRoutedEvent(
                "ProfileComboBoxEditButtonClick", System.Windows.RoutingStrategy.Bubble,
                typeof(ProfileEditButtonClickRoutedEventHandler), typeof(FanAdvancedPanel));

        public static readonly System.Windows.RoutedEvent ProfileComboBoxAddButtonClickEvent
            = System.Windows.EventManager.RegisterRoutedEvent(
                "ProfileComboBoxAddButtonClick", System.Windows.RoutingStrategy.Bubble,
                typeof(ProfileAddButtonClickRoutedEventHandler), typeof(FanAdvancedPanel));

        public static readonly System.Windows.RoutedEvent ProfileComboBoxRemoveButtonClickEvent
            = System.Windows.EventManager.RegisterRoutedEvent(
                "ProfileComboBoxRemoveButtonClick", System.Windows.RoutingStrategy.Bubble,
                typeof(ProfileRemoveButtonClickRoutedEventHandler), typeof(FanAdvancedPanel));

        /// <summary>
        /// Raised with the fan index and the find-location mode each time the mode is toggled or
        /// sent again.
        /// </summary>
        public static readonly System.Windows.RoutedEvent FindLocationButtonClickEvent
            = System.Windows.EventManager.RegisterRoutedEvent(
                "FindLocationButtonClick", System.Windows.RoutingStrategy.Bubble,
                typeof(FindLocationButtonClickRoutedEventHandler), typeof(FanAdvancedPanel));
        #endregion Routed Events

        #region Dependency Properties
        /// <summary>
        /// Setting a new list reference runs OnConfigurationsPropertyChanged, which reloads the
        /// picked fan; changing items inside the same list does not. The default list is a single
        /// instance held in metadata, shared by every panel that has not set its own.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ConfigurationsProperty
            = System.Windows.DependencyProperty.Register(
                "Configurations", typeof(List<SmartFanDataPointConfig>), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata(new List<SmartFanDataPointConfig>(),
                    new System.Windows.PropertyChangedCallback(OnConfigurationsPropertyChanged)));

        /// <summary>
        /// Import or ImportInternal here adds ProfileImportChanged to change reports until another
        /// stage is set. SyncConfigPanel sets it.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ProfileGroupSelectionStatusProperty
            = System.Windows.DependencyProperty.Register(
                "ProfileGroupSelectionStatus", typeof(ProfileStages), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata(ProfileStages.None));

        /// <summary>
        /// -1 means no profile has been applied yet. RefreshProfileInfos fills it on its first
        /// call, and Apply moves it to the current pick.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ProfileGroupOriginalSelectedIndexProperty
            = System.Windows.DependencyProperty.Register(
                "ProfileGroupOriginalSelectedIndex", typeof(int), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata(-1));

        public static readonly System.Windows.DependencyProperty HealthNumberProperty
            = System.Windows.DependencyProperty.Register(
                "HealthNumber", typeof(ulong), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata(0ul));

        /// <summary>
        /// Fan positions indexed by fan, read alongside Configurations. Like Configurations, the
        /// default list is one instance held in metadata.
        /// </summary>
        public static readonly System.Windows.DependencyProperty PositionsProperty
            = System.Windows.DependencyProperty.Register(
                "Positions", typeof(List<FanPositions>), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata(new List<FanPositions>()));

        public static readonly System.Windows.DependencyProperty LocaleNameProperty
            = System.Windows.DependencyProperty.Register(
                "LocaleName", typeof(string), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata("en-US"));

        /// <summary>
        /// Defaults to Gen3. The callback does not run for the default, so the plot's options
        /// change only when this is set. Apply picks its write-back path from this value.
        /// </summary>
        public static readonly System.Windows.DependencyProperty FanControlVersionProperty
            = System.Windows.DependencyProperty.Register(
                "FanControlVersion", typeof(FanControlGenerations), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata(FanControlGenerations.Gen3,
                    new System.Windows.PropertyChangedCallback(OnFanControlVersionPropertyChanged)));

        public static readonly System.Windows.DependencyProperty TemperatureUnitProperty
            = System.Windows.DependencyProperty.Register(
                "TemperatureUnit", typeof(Norrano.Globalization.Temperature.TemperatureUnits), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata(Norrano.Globalization.Temperature.TemperatureUnits.Celsius));

        /// <summary>
        /// Holds the find-location state that ReadTag4FindLocationButton and
        /// WriteTag4FindLocationButton use instead of the button text.
        /// </summary>
        public static readonly System.Windows.DependencyProperty FindLocationButtonModeProperty
            = System.Windows.DependencyProperty.Register(
                "FindLocationButtonMode", typeof(FanUserOperationModes), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata(FanUserOperationModes.Normal));

        /// <summary>
        /// The display texts that follow have English defaults that a host may replace.
        /// </summary>
        public static readonly System.Windows.DependencyProperty FanTitleProperty
            = System.Windows.DependencyProperty.Register(
                "FanTitle", typeof(string), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata("Fan"));

        public static readonly System.Windows.DependencyProperty AutoFanStopTitleProperty
            = System.Windows.DependencyProperty.Register(
                "AutoFanStopTitle", typeof(string), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata("Auto Fan Stop"));

        public static readonly System.Windows.DependencyProperty TemperatureTitleProperty
            = System.Windows.DependencyProperty.Register(
                "TemperatureTitle", typeof(string), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata("Temperature"));

        public static readonly System.Windows.DependencyProperty FanPositionTextProperty
            = System.Windows.DependencyProperty.Register(
                "FanPositionText", typeof(string), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata("The selected fan will spin at the maximum speed while the others stop or spin at lowest RPM. Please select the location on the photos to setup."));

        public static readonly System.Windows.DependencyProperty SlopeModeContentProperty
            = System.Windows.DependencyProperty.Register(
                "SlopeModeContent", typeof(string), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata("Slope Mode"));

        public static readonly System.Windows.DependencyProperty StairModeContentProperty
            = System.Windows.DependencyProperty.Register(
                "StairModeContent", typeof(string), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata("Stair Mode"));

        public static readonly System.Windows.DependencyProperty FixedModeContentProperty
            = System.Windows.DependencyProperty.Register(
                "FixedModeContent", typeof(string), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata("Fixed Mode"));

        public static readonly System.Windows.DependencyProperty TemperatureAxisTitleProperty
            = System.Windows.DependencyProperty.Register(
                "TemperatureAxisTitle", typeof(string), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata("Temperature"));

        public static readonly System.Windows.DependencyProperty WorkloadAxisTitleProperty
            = System.Windows.DependencyProperty.Register(
                "WorkloadAxisTitle", typeof(string), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata("Workload"));

        public static readonly System.Windows.DependencyProperty MonitoringPointTitleProperty
            = System.Windows.DependencyProperty.Register(
                "MonitoringPointTitle", typeof(string), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata("Monitoring Point"));

        public static readonly System.Windows.DependencyProperty FanLocationTitleProperty
            = System.Windows.DependencyProperty.Register(
                "FanLocationTitle", typeof(string), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata("Fan Location"));

        public static readonly System.Windows.DependencyProperty FanLocationFindTitleProperty
            = System.Windows.DependencyProperty.Register(
                "FanLocationFindTitle", typeof(string), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata("Setup"));

        public static readonly System.Windows.DependencyProperty FanFullSpeedTextProperty
            = System.Windows.DependencyProperty.Register(
                "FanFullSpeedText", typeof(string), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata("Full Speed"));

        public static readonly System.Windows.DependencyProperty TemperatureIntervalTitleProperty
            = System.Windows.DependencyProperty.Register(
                "TemperatureIntervalTitle", typeof(string), typeof(FanAdvancedPanel),
                new System.Windows.PropertyMetadata("Δ-Temperature Interval"));
        #endregion Dependency Properties

        /// <summary>
        /// In design mode, construction stops after InitializeComponent, so no handlers or table
        /// are set up. The temperature name table is created once and also assigned to the
        /// temperature input panel. HasLoaded gates the one-time setup in the Loaded handler.
        /// </summary>
        public FanAdvancedPanel()
        {
            InitializeComponent();

            if (true == System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                return;

            this.HasLoaded              = false;
            this.TemperatureInTextPairs = new Dictionary<int, string>();
            this.UcFanPositionTemperatureInPanel.TemperatureInputs = this.TemperatureInTextPairs;

            this.Loaded                 += FanAdvancedPanel_Loaded;
            this.Unloaded               += FanAdvancedPanel_Unloaded;
        }
    }
    #endregion Declaration

    #region Events
    public partial class FanAdvancedPanel
    {
        public event FanConfigurationChangedRoutedEventHandler Changed
        {
            add     { this.AddHandler(ChangedEvent, value); }
            remove  { this.RemoveHandler(ChangedEvent, value); }
        }

        public event System.Windows.Controls.SelectionChangedEventHandler ProfileComboBoxSelectionChanged
        {
            add     { this.AddHandler(ProfileComboBoxSelectionChangedEvent, value); }
            remove  { this.RemoveHandler(ProfileComboBoxSelectionChangedEvent, value); }
        }

        public event ProfileEditButtonClickRoutedEventHandler ProfileComboBoxEditButtonClick
        {
            add     { this.AddHandler(ProfileComboBoxEditButtonClickEvent, value); }
            remove  { this.RemoveHandler(ProfileComboBoxEditButtonClickEvent, value); }
        }

        public event ProfileAddButtonClickRoutedEventHandler ProfileComboBoxAddButtonClick
        {
            add     { this.AddHandler(ProfileComboBoxAddButtonClickEvent, value); }
            remove  { this.RemoveHandler(ProfileComboBoxAddButtonClickEvent, value); }
        }

        public event ProfileRemoveButtonClickRoutedEventHandler ProfileComboBoxRemoveButtonClick
        {
            add     { this.AddHandler(ProfileComboBoxRemoveButtonClickEvent, value); }
            remove  { this.RemoveHandler(ProfileComboBoxRemoveButtonClickEvent, value); }
        }

        public event FindLocationButtonClickRoutedEventHandler FindLocationButtonClick
        {
            add     { this.AddHandler(FindLocationButtonClickEvent, value); }
            remove  { this.RemoveHandler(FindLocationButtonClickEvent, value); }
        }

        /// <summary>
        /// Raises Changed from this panel, with None as the default command.
        /// </summary>
        internal void OnChanged(FanConfigChangedTypes newChangeType, CommandButtonTypes newCommandButtonType = CommandButtonTypes.None)
        {
            FanConfigurationChangedRoutedEventArgs newEventArgs
                = new FanConfigurationChangedRoutedEventArgs(ChangedEvent, newChangeType, newCommandButtonType);

            this.RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Copies the inner pick's added and removed items into new args tied to this panel's
        /// event.
        /// </summary>
        private void OnProfileComboBoxSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            System.Windows.Controls.SelectionChangedEventArgs newEventArgs
                = new System.Windows.Controls.SelectionChangedEventArgs(ProfileComboBoxSelectionChangedEvent, e.RemovedItems, e.AddedItems);

            this.RaiseEvent(newEventArgs);
        }

        internal void OnProfileComboBoxEditButtonClick(ProfileEditButtonClickRoutedEventArgs e)
        {
            ProfileEditButtonClickRoutedEventArgs newEventArgs
                = new ProfileEditButtonClickRoutedEventArgs(ProfileComboBoxEditButtonClickEvent, e.NewItem);

            this.RaiseEvent(newEventArgs);
        }

        internal void OnProfileComboBoxAddButtonClick(ProfileAddButtonClickRoutedEventArgs e)
        {
            ProfileAddButtonClickRoutedEventArgs newEventArgs
                = new ProfileAddButtonClickRoutedEventArgs(ProfileComboBoxAddButtonClickEvent, e.SourceItem, e.DestinationItem);

            this.RaiseEvent(newEventArgs);
        }

        internal void OnProfileComboBoxRemoveButtonClick(ProfileRemoveButtonClickRoutedEventArgs e)
        {
            ProfileRemoveButtonClickRoutedEventArgs newEventArgs
                = new ProfileRemoveButtonClickRoutedEventArgs(ProfileComboBoxRemoveButtonClickEvent, e.CurrentItem, e.RemovedItems);

            this.RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Used both for a toggle and for sending the mode again from the temperature radio button.
        /// </summary>
        internal void OnFindLocationButtonClick(int fanControlIndex, FanUserOperationModes newFanUserOperationMode)
        {
            FindLocationButtonClickRoutedEventArgs newEventArgs
                = new FindLocationButtonClickRoutedEventArgs(FindLocationButtonClickEvent, fanControlIndex, newFanUserOperationMode);

            this.RaiseEvent(newEventArgs);
        }
    }
    #endregion Events

    #region Properties
    public partial class FanAdvancedPanel
    {
        /// <summary>
        /// Set true by the first Loaded event, so later Loaded events skip the setup.
        /// </summary>
        public bool HasLoaded
        {
            get;
            set;
        }

        public List<SmartFanDataPointConfig> Configurations
        {
            get { return (List<SmartFanDataPointConfig>)this.GetValue(ConfigurationsProperty); }
            set { this.SetValue(ConfigurationsProperty, value); }
        }

        public ProfileStages ProfileGroupSelectionStatus
        {
            get { return (ProfileStages)this.GetValue(ProfileGroupSelectionStatusProperty); }
            set { this.SetValue(ProfileGroupSelectionStatusProperty, value); }
        }

        public int ProfileGroupOriginalSelectedIndex
        {
            get { return (int)this.GetValue(ProfileGroupOriginalSelectedIndexProperty); }
            set { this.SetValue(ProfileGroupOriginalSelectedIndexProperty, value); }
        }

        /// <summary>
        /// The profile entry picked in the profile combo box, or null when none is picked.
        /// </summary>
        public ICFileInfoIndex ProfileGroupSelection
        {
            get
            {
                int selectedIndex   = 0;

                selectedIndex       = this.UcProfileComboBox.SelectedIndex;

                if (0 > selectedIndex)
                    return null;

                return this.UcProfileComboBox.Configurations[selectedIndex];
            }
        }

        public int ProfileGroupSelectionIndex
        {
            get { return this.UcProfileComboBox.SelectedIndex; }
            set { this.UcProfileComboBox.SelectedIndex = value; }
        }

        public ulong HealthNumber
        {
            get { return (ulong)this.GetValue(HealthNumberProperty); }
            set { this.SetValue(HealthNumberProperty, value); }
        }

        public List<FanPositions> Positions
        {
            get { return (List<FanPositions>)this.GetValue(PositionsProperty); }
            set { this.SetValue(PositionsProperty, value); }
        }

        /// <summary>
        /// The fan index in the fan picker, -1 when nothing is picked. Every change check and Apply
        /// or Reset uses this index.
        /// </summary>
        public int ControlIndex
        {
            get { return this.FanSelectionComboBox.SelectedIndex; }
            set { this.FanSelectionComboBox.SelectedIndex = value; }
        }

        /// <summary>
        /// Maps a temperature input index to a sensor name, used to find temperature readings and
        /// shared with the temperature input panel.
        /// </summary>
        public Dictionary<int, string> TemperatureInTextPairs
        {
            get;
            set;
        }

        public string LocaleName
        {
            get { return (string)this.GetValue(LocaleNameProperty); }
            set { this.SetValue(LocaleNameProperty, value); }
        }

        public FanControlGenerations FanControlVersion
        {
            get { return (FanControlGenerations)this.GetValue(FanControlVersionProperty); }
            set { this.SetValue(FanControlVersionProperty, value); }
        }

        public Norrano.Globalization.Temperature.TemperatureUnits TemperatureUnit
        {
            get { return (Norrano.Globalization.Temperature.TemperatureUnits)this.GetValue(TemperatureUnitProperty); }
            set { this.SetValue(TemperatureUnitProperty, value); }
        }

        public FanUserOperationModes FindLocationButtonMode
        {
            get { return (FanUserOperationModes)this.GetValue(FindLocationButtonModeProperty); }
            set { this.SetValue(FindLocationButtonModeProperty, value); }
        }

        public string FanTitle
        {
            get { return (string)this.GetValue(FanTitleProperty); }
            set { this.SetValue(FanTitleProperty, value); }
        }

        public string AutoFanStopTitle
        {
            get { return (string)this.GetValue(AutoFanStopTitleProperty); }
            set { this.SetValue(AutoFanStopTitleProperty, value); }
        }

        public string TemperatureTitle
        {
            get { return (string)this.GetValue(TemperatureTitleProperty); }
            set { this.SetValue(TemperatureTitleProperty, value); }
        }

        public string FanPositionText
        {
            get { return (string)this.GetValue(FanPositionTextProperty); }
            set { this.SetValue(FanPositionTextProperty, value); }
        }

        public string SlopeModeContent
        {
            get { return (string)this.GetValue(SlopeModeContentProperty); }
            set { this.SetValue(SlopeModeContentProperty, value); }
        }

        public string StairModeContent
        {
            get { return (string)this.GetValue(StairModeContentProperty); }
            set { this.SetValue(StairModeContentProperty, value); }
        }

        public string FixedModeContent
        {
            get { return (string)this.GetValue(FixedModeContentProperty); }
            set { this.SetValue(FixedModeContentProperty, value); }
        }

        public string TemperatureAxisTitle
        {
            get { return (string)this.GetValue(TemperatureAxisTitleProperty); }
            set { this.SetValue(TemperatureAxisTitleProperty, value); }
        }

        public string WorkloadAxisTitle
        {
            get { return (string)this.GetValue(WorkloadAxisTitleProperty); }
            set { this.SetValue(WorkloadAxisTitleProperty, value); }
        }

        public string TemperatureIntervalTitle
        {
            get { return (string)this.GetValue(TemperatureIntervalTitleProperty); }
            set { this.SetValue(TemperatureIntervalTitleProperty, value); }
        }

        public string MonitoringPointTitle
        {
            get { return (string)this.GetValue(MonitoringPointTitleProperty); }
            set { this.SetValue(MonitoringPointTitleProperty, value); }
        }

        public string FanLocationTitle
        {
            get { return (string)this.GetValue(FanLocationTitleProperty); }
            set { this.SetValue(FanLocationTitleProperty, value); }
        }

        public string FanLocationFindTitle
        {
            get { return (string)this.GetValue(FanLocationFindTitleProperty); }
            set { this.SetValue(FanLocationFindTitleProperty, value); }
        }

        public string FanFullSpeedText
        {
            get { return (string)this.GetValue(FanFullSpeedTextProperty); }
            set { this.SetValue(FanFullSpeedTextProperty, value); }
        }

        /// <summary>
        /// Static callback that passes the new list to the instance handler. Exceptions from the
        /// refresh are only written to debug output.
        /// </summary>
        private static void OnConfigurationsPropertyChanged
            (System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            FanAdvancedPanel targetPanel                = null;
            List<SmartFanDataPointConfig> newConfigs    = null;

            targetPanel = obj as FanAdvancedPanel;

            if (null == targetPanel)
                return;

            try
            {
                newConfigs = args.NewValue as List<SmartFanDataPointConfig>;

                targetPanel.HandleOnConfigurationsPropertyChanged(newConfigs);
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Static callback that passes the new generation to the instance handler. A failed cast or
        /// refresh is written to debug output.
        /// </summary>
        private static void OnFanControlVersionPropertyChanged
            (System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            FanAdvancedPanel targetPanel                    = null;
            FanControlGenerations newFanControlGeneration   = FanControlGenerations.Gen3;

            targetPanel = obj as FanAdvancedPanel;

            if (null == targetPanel)
                return;

            try
            {
                newFanControlGeneration = (FanControlGenerations)args.NewValue;

                targetPanel.HandleOnFanControlVersionPropertyChanged(newFanControlGeneration);
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }
    }
    #endregion Properties

    #region Methods
    public partial class FanAdvancedPanel
    {
        /// <summary>
        /// An empty title list disables the whole panel; otherwise the fan picker is filled.
        /// </summary>
        public void RefreshTitle(List<string> fanTitles)
        {
            if (false == RefreshFanSelectionComboBox(fanTitles))
            {
                this.IsEnabled = false;
            }
        }

        /// <summary>
        /// Merges profile infos into the profile picker. With existing entries, a match by primary
        /// key gets its fields updated, and a new profile is cloned in before the last entry. For
        /// example, with 3 entries it goes in at index 2. An empty picker gets clones of every
        /// profile. The picked entry becomes the one marked selected in the input, or 0.
        /// </summary>
        public void RefreshProfileInfos(List<ICFileInfoIndex> newUserConfiguration)
        {
            int profileIndex        = 0;
            int selectedIndex       = 0;
            int insertIndex         = 0;

            if (0 == newUserConfiguration.Count)
                return;

            if (0 < this.UcProfileComboBox.Configurations.Count)
            {
                foreach (ICFileInfoIndex newProfile in newUserConfiguration)
                {
                    profileIndex = ICFileInfoIndex.IndexOfPrimaryKey(this.UcProfileComboBox.Configurations, newProfile);

                    if (0 <= profileIndex)
                    {
                        if (this.UcProfileComboBox.Configurations[profileIndex].KeyIndex != newProfile.KeyIndex)
                        {
                            this.UcProfileComboBox.Configurations[profileIndex].KeyIndex    = newProfile.KeyIndex;
                        }

                        if (this.UcProfileComboBox.Configurations[profileIndex].APPIndex != newProfile.APPIndex)
                        {
                            this.UcProfileComboBox.Configurations[profileIndex].APPIndex    = newProfile.APPIndex;
                        }

                        if (0 != string.Compare(this.UcProfileComboBox.Configurations[profileIndex].Description, newProfile.Description))
                        {
                            this.UcProfileComboBox.Configurations[profileIndex].Description = newProfile.Description;
                        }

                        if (0 != DateTime.Compare(this.UcProfileComboBox.Configurations[profileIndex].CreatedTime, newProfile.CreatedTime))
                        {
                            this.UcProfileComboBox.Configurations[profileIndex].CreatedTime = newProfile.CreatedTime;
                        }

                        if (this.UcProfileComboBox.Configurations[profileIndex].IsSelected != newProfile.IsSelected)
                        {
                            this.UcProfileComboBox.Configurations[profileIndex].IsSelected  = newProfile.IsSelected;
                        }
                    }
                    else
                    {
                        insertIndex = this.UcProfileComboBox.Configurations.Count - 1;

                        // Inserting at Count - 1 keeps whatever entry is last in the picker at the
                        // end.
                        this.UcProfileComboBox.Configurations.Insert(insertIndex, (ICFileInfoIndex)newProfile.Clone());
                    }
                }
            }
            else
            {
                foreach (ICFileInfoIndex newProfile in newUserConfiguration)
                {
                    this.UcProfileComboBox.Configurations.Add((ICFileInfoIndex)newProfile.Clone());
                }
            }

            selectedIndex = ICFileInfoIndex.IndexOfSelection(newUserConfiguration);

            if (0 > selectedIndex)
            {
                selectedIndex = 0;
            }

            this.UcProfileComboBox.SelectedIndex = selectedIndex;

            // Only the first call records the baseline pick, because later calls find it no longer
            // -1.
            if (-1 == this.ProfileGroupOriginalSelectedIndex)
            {
                this.ProfileGroupOriginalSelectedIndex = selectedIndex;
            }

            // The Add button state is reasserted after the list changes.
            ResetProfileComboBox();
        }

        /// <summary>
        /// Feeds a monitor sample to the plot and the temperature panel for the picked fan. Nothing
        /// happens without data or a picked fan.
        /// </summary>
        public void RefreshHardwareMonitor(HardwareMonitoredDataCollection newHardwareMonitoredDatas)
        {
            int fanControlIndex         = 0;
            int temperatureInputIndex   = 0;

            if (null == newHardwareMonitoredDatas || 0 == newHardwareMonitoredDatas.Count)
                return;

            if (0 > this.FanSelectionComboBox.SelectedIndex)
                return;

            fanControlIndex = this.FanSelectionComboBox.SelectedIndex;

            RetrieveTemperatureInputIndexFromConfigurations(fanControlIndex, out temperatureInputIndex);

            RefreshFanGroupPlotModel4HardwareMonitor
                (fanControlIndex, temperatureInputIndex, newHardwareMonitoredDatas);

            RefreshFanPositionTemperatureInPanell4HardwareMonitor
                (fanControlIndex, newHardwareMonitoredDatas);
        }

        /// <summary>
        /// Copies positions into Positions by index, adding entries past its end and keeping any
        /// extra old ones. For example, 3 stored and 5 new positions overwrite 0 to 2 and add 3 and
        /// 4. The panel then shows the picked fan's position, so the picked index must lie inside
        /// Positions.
        /// </summary>
        public void RefreshFanPosition(List<FanPositions> newFanPositions)
        {
            int fanControlIndex             = 0;
            int newPositionCount            = 0;
            int currentPositionCount        = 0;
            FanPositions currentFanPosition = FanPositions.Unknown;

            if (null == newFanPositions || 0 == newFanPositions.Count)
                return;

            newPositionCount = newFanPositions.Count;

            RetrieveIndexFromFanSelectionComboBox(out fanControlIndex);

            if (0 > fanControlIndex)
                return;

            if (0 < this.Positions.Count)
            {
                currentPositionCount = this.Positions.Count;

                for (int positionIndex = 0; positionIndex < newPositionCount; positionIndex++)
                {
                    if (positionIndex >= currentPositionCount)
                    {
                        this.Positions.Add(newFanPositions[positionIndex]);
                    }
                    else
                    {
                        this.Positions[positionIndex] = newFanPositions[positionIndex];
                    }
                }
            }
            else
            {
                for (int positionIndex = 0; positionIndex < newPositionCount; positionIndex++)
                {
                    this.Positions.Add(newFanPositions[positionIndex]);
                }
            }

            if (currentFanPosition != this.Positions[fanControlIndex])
            {
                currentFanPosition = this.Positions[fanControlIndex];
            }

            Refresh4FanPositionPanel(fanControlIndex, currentFanPosition);
        }

        /// <summary>
        /// Resets or applies the picked fan. Other commands, and an empty config list, do nothing.
        /// </summary>
        public void ChangeConfig(CommandButtonTypes newCommandButtonType)
        {
            int fanControlIndex = 0;

            if (0 == this.Configurations.Count)
                return;

            fanControlIndex = this.ControlIndex;

            switch (newCommandButtonType)
            {
                case CommandButtonTypes.Reset:
                    {
                        ResetConfig(fanControlIndex);
                    }
                    break;
                case CommandButtonTypes.Apply:
                    {
                        ApplyConfig(fanControlIndex);
                    }
                    break;
            }
        }

        /// <summary>
        /// Acts only on ImportInternal, where the list replaces Configurations without merging.
        /// Errors are written to debug output.
        /// </summary>
        public void ChangeConfig(CommandButtonTypes newCommandButtonType, List<SmartFanDataPointConfig> newConfigs)
        {
            try
            {
                if (CommandButtonTypes.ImportInternal == newCommandButtonType)
                {
                    SyncConfigPanel(newCommandButtonType, newConfigs);
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Acts only on Default: the point set is shown as the picked fan's curve without moving
        /// the plot's baseline.
        /// </summary>
        public void ChangeConfig(CommandButtonTypes newCommandButtonType, SmartFanDataPointSet newConfig)
        {
            try
            {
                if (CommandButtonTypes.Default == newCommandButtonType)
                {
                    ChangeConfig(newConfig);
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Gives the curve to save. If the plot reports a change and has points, a new set is built
        /// from its mode, points and rounded delta. Otherwise the result is a clone of the stored
        /// set for the plot's current mode, or null when that mode has no set. The picked fan must
        /// lie inside Configurations for that fallback.
        /// </summary>
        public void GetConfig(out SmartFanDataPointSet pCurrentDataPointSet)
        {
            int fanControlIndex                 = 0;

            List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair> currentCoordinates
                                                = null;

            FanConfigMode currentConfigMode     = FanConfigMode.Undefined;
            int smartFanModeSettingIndex        = 0;

            pCurrentDataPointSet                = null;

            fanControlIndex                     = this.ControlIndex;

            currentCoordinates                  = new List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair>();

            this.UcFanGroupPlotModel.Get(out currentConfigMode, ref currentCoordinates);

            if (true == this.UcFanGroupPlotModel.IsChanged() && 0 < currentCoordinates.Count)
            {
                pCurrentDataPointSet                    = new SmartFanDataPointSet();
                pCurrentDataPointSet.Mode               = currentConfigMode;
                // The delta is rounded half to even by Convert.ToInt32, so 4.5 gives 4.
                pCurrentDataPointSet.DeltaTemperature   = Convert.ToInt32(this.UcFanGroupPlotModel.DeltaTemperatureInterval);

                WorkloadTemperaturePairConverter.To(currentConfigMode, currentCoordinates, ref pCurrentDataPointSet);
            }

            if (null == pCurrentDataPointSet)
            {
                smartFanModeSettingIndex
                    = this.Configurations[fanControlIndex].IndexOfModeSettings(currentConfigMode);

                if (0 <= smartFanModeSettingIndex)
                {
                    pCurrentDataPointSet
                        = (SmartFanDataPointSet)this.Configurations[fanControlIndex].ModeSettings[smartFanModeSettingIndex].Clone();
                }
            }
        }

        /// <summary>
        /// Moves TemperatureValue up by 1.0 and back down, giving the plot two property changes
        /// without new data.
        /// </summary>
        public void InvalidatePlot(bool updateData = true)
        {
            this.UcFanGroupPlotModel.TemperatureValue += 1.0;
            this.UcFanGroupPlotModel.TemperatureValue -= 1.0;
        }

        private bool CheckEmptyFanSelectionComboBox()
        {
            return (0 == this.FanSelectionComboBox.Items.Count);
        }

        /// <summary>
        /// Refreshes the fan titles. A different count clears and refills the list and picks fan 0.
        /// The same count replaces the titles in place and keeps the pick. Returns false for an
        /// empty list.
        /// </summary>
        private bool RefreshFanSelectionComboBox(List<string> fanTitles)
        {
            bool bRefreshed     = false;
            int titleCount      = 0;

            if (0 == fanTitles.Count)
                return bRefreshed;

            titleCount = fanTitles.Count;

            if (this.FanSelectionComboBox.Items.Count != titleCount)
            {
                this.FanSelectionComboBox.Items.Clear();
            }

            if (0 < this.FanSelectionComboBox.Items.Count)
            {
                for (int titleIndex = 0; titleIndex < titleCount; titleIndex++)
                {
                    this.FanSelectionComboBox.Items[titleIndex] = fanTitles[titleIndex];
                }
            }
            else
            {
                for (int titleIndex = 0; titleIndex < titleCount; titleIndex++)
                {
                    this.FanSelectionComboBox.Items.Add(fanTitles[titleIndex]);
                }

                // Picking fan 0 makes FanSelectionComboBox_SelectionChanged load that fan when its
                // handler is attached.
                this.FanSelectionComboBox.SelectedIndex = 0;
            }

            bRefreshed = true;

            return bRefreshed;
        }

        /// <summary>
        /// Applies the picked fan's edits. It records the profile pick as applied, writes back
        /// through the path for the fan control generation, then enables export and raises Changed
        /// as Original with the Apply command. Other generations write nothing but still report.
        /// </summary>
        private void ApplyConfig(int fanControlIndex)
        {
            FanConfigChangedTypes changedFlag                   = FanConfigChangedTypes.Original;
            FanControlGenerations currentFanControlGeneration   = FanControlGenerations.Gen3;

            SyncProfileGroupOriginalSelectedIndexByProfileComboBox();

            currentFanControlGeneration = this.FanControlVersion;

            switch (currentFanControlGeneration)
            {
                case FanControlGenerations.Gen2:
                    {
                        ApplyConfig2ndGeneration(fanControlIndex);
                    }
                    break;
                case FanControlGenerations.Gen3:
                    {
                        ApplyConfig3rdGeneration(fanControlIndex);
                    }
                    break;
            }

            EnableExportButton(changedFlag);

            OnChanged(changedFlag, CommandButtonTypes.Apply);
        }

        /// <summary>
        /// Gen3 write-back. Each section is read from its control only when it differs. An
        /// unchanged curve passes Undefined and an empty list, and an unchanged temperature input
        /// passes -1, which UpdatePropertyConfigurations4SmartFanMode skips.
        /// </summary>
        private void ApplyConfig3rdGeneration(int fanControlIndex)
        {
            int fanCartIndex                    = 0;
            FanConfigMode currentConfigMode     = FanConfigMode.Undefined;

            List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair> currentCoordinates
                                                = null;

            int temperatureInIndex              = -1;
            FanPositions currentFanPosition     = FanPositions.Unknown;
            double deltaTemperatureInterval     = 0.0;

            fanCartIndex = fanControlIndex;

            SyncProfileGroupOriginalSelectedIndexByProfileComboBox();

            currentCoordinates = new List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair>();

            if (FanConfigChangedTypes.Original != CheckOutChanged4FanGroupPlotModel(fanCartIndex))
            {
                RetrieveConfig4FanGroupPlotModel(out currentConfigMode, ref currentCoordinates, out deltaTemperatureInterval);

                // After the edited curve has been read, the plot's Setup(false) runs before the
                // config is written.
                SyncConfig4FanGroupPlotModel(false);
            }

            if (FanConfigChangedTypes.Original != CheckOutChanged4FanPositionTemperatureInPanel(fanCartIndex))
            {
                RetrieveSelectedIndex4FanPositionTemperatureInPanel(out temperatureInIndex);
            }

            if (FanConfigChangedTypes.Original != CheckOutChanged4FanPositionPanel(fanCartIndex))
            {
                RetrieveLocation4FanPositionPanel(out currentFanPosition);
            }

            UpdatePropertyConfigurations4SmartFanMode(fanCartIndex,
                currentConfigMode, currentCoordinates, deltaTemperatureInterval, temperatureInIndex, currentFanPosition);
        }

        /// <summary>
        /// Gen2 write-back. The mode comes from the plot, and both the slope and fixed curves are
        /// read.
        /// </summary>
        private void ApplyConfig2ndGeneration(int fanControlIndex)
        {
            int fanCartIndex                    = 0;
            FanConfigMode currentConfigMode     = FanConfigMode.Undefined;

            List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair> slopeCoordinates
                                                = null;
            List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair> fixedCoordinates
                                                = null;

            int temperatureInIndex              = -1;
            FanPositions currentFanPosition     = FanPositions.Unknown;
            double deltaTemperatureInterval     = 0.0;

            fanCartIndex = fanControlIndex;

            SyncProfileGroupOriginalSelectedIndexByProfileComboBox();

            slopeCoordinates = new List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair>();
            fixedCoordinates = new List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair>();

            if (FanConfigChangedTypes.Original != CheckOutChanged4FanGroupPlotModel(fanCartIndex))
            {
                RetrieveMode4FanGroupPlotModel(out currentConfigMode);

                RetrieveConfig4FanGroupPlotModel(FanConfigMode.Slope_Stepping, ref slopeCoordinates, out deltaTemperatureInterval);
                // Both reads fill deltaTemperatureInterval, so the value from this second read is
                // the one written for both curves.
                RetrieveConfig4FanGroupPlotModel(FanConfigMode.Fixed, ref fixedCoordinates, out deltaTemperatureInterval);

                SyncConfig4FanGroupPlotModel(false);
            }

            if (FanConfigChangedTypes.Original != CheckOutChanged4FanPositionTemperatureInPanel(fanCartIndex))
            {
                RetrieveSelectedIndex4FanPositionTemperatureInPanel(out temperatureInIndex);
            }

            if (FanConfigChangedTypes.Original != CheckOutChanged4FanPositionPanel(fanCartIndex))
            {
                RetrieveLocation4FanPositionPanel(out currentFanPosition);
            }

            UpdatePropertyConfigurations4SmartFanMode(fanCartIndex,
                currentConfigMode, slopeCoordinates, deltaTemperatureInterval, temperatureInIndex, currentFanPosition);

            // The fixed curve is written after the stepping curves.
            UpdatePropertyConfigurations4RpmFixedMode(fanCartIndex, fixedCoordinates, deltaTemperatureInterval);
        }

        /// <summary>
        /// Rolls the controls back to the stored config, section by section, wherever a section
        /// differs. The import stage alone then decides the flags: during an import, Changed
        /// carries ProfileImportChanged with Reset; otherwise it carries Original with None. An
        /// index past Configurations leaves originalConfig null, which the auto fan stop and
        /// temperature checks treat as unchanged.
        /// </summary>
        private void ResetConfig(int fanControlIndex)
        {
            int fanCartIndex                        = 0;
            CommandButtonTypes commandButtonType    = CommandButtonTypes.None;
            FanConfigChangedTypes changedFlags      = FanConfigChangedTypes.Original;
            SmartFanDataPointConfig originalConfig  = null;

            fanCartIndex = fanControlIndex;

            if (fanCartIndex < this.Configurations.Count)
            {
                originalConfig = this.Configurations[fanCartIndex];
            }

            if (true == CheckChanged4AutoFanStopStatus(originalConfig))
            {
                RefreshAutoFanStopStatus(originalConfig);
            }

            if (true == CheckChanged4FanPositionTemperatureInPanel
                            (originalConfig, this.UcFanPositionTemperatureInPanel.SelectedIndex))
            {
                RefreshFanPositionTemperatureInPanell4HardwareMonitor
                    (fanCartIndex, originalConfig.TemperatureInputSelection);
            }

            if (FanConfigChangedTypes.Original != CheckOutChanged4FanPositionPanel(fanCartIndex))
            {
                Reset4FanPositionPanel(fanCartIndex);
            }

            if (FanConfigChangedTypes.Original != CheckOutChanged4FanGroupPlotModel(fanCartIndex))
            {
                ResetFanGroupPlotModel(fanCartIndex);
            }

            changedFlags = CheckOutImportConfigChanged();

            EnableExportButton(changedFlags);

            if (true == changedFlags.HasFlag(FanConfigChangedTypes.ProfileImportChanged))
            {
                commandButtonType = CommandButtonTypes.Reset;
            }
            else
            {
                commandButtonType = CommandButtonTypes.None;
            }

            OnChanged(changedFlags, commandButtonType);
        }

        /// <summary>
        /// Installs an imported config list. Import merges the file's configs into the current ones
        /// through FanDataConverter.CopyTo4ImportFromFile, while ImportInternal takes the list as
        /// it is. Setting Configurations runs the property callback that reloads the picked fan,
        /// and HandleOnImported then reports what differs. Null, empty or None input does nothing.
        /// </summary>
        private void SyncConfigPanel(CommandButtonTypes newCommandButtonType, List<SmartFanDataPointConfig> newConfigs)
        {
            ProfileStages newProfileStage                   = ProfileStages.None;
            List<SmartFanDataPointConfig> importedConfigs   = null;

            if (null == newConfigs || 0 == newConfigs.Count)
                return;

            if (CommandButtonTypes.None == newCommandButtonType)
                return;

            switch (newCommandButtonType)
            {
                case CommandButtonTypes.Import:
                    {
                        newProfileStage = ProfileStages.Import;
                    }
                    break;
                case CommandButtonTypes.ImportInternal:
                    {
                        newProfileStage = ProfileStages.ImportInternal;
                    }
                    break;
                default:
                    {
                        newProfileStage = ProfileStages.None;
                    }
                    break;
            }

            // The stage is set before Configurations, so any change check that runs after this,
            // including HandleOnImported, sees the import stage.
            if (this.ProfileGroupSelectionStatus != newProfileStage)
            {
                this.ProfileGroupSelectionStatus = newProfileStage;
            }

            if (ProfileStages.Import == newProfileStage)
            {
                importedConfigs = new List<SmartFanDataPointConfig>();

                FanDataConverter.CopyTo4ImportFromFile(this.Configurations, newConfigs, ref importedConfigs);

                this.Configurations = importedConfigs;
            }
            else
            {
                this.Configurations = newConfigs;
            }

            HandleOnImported(this.ControlIndex);
        }

        /// <summary>
        /// Handles the Default command. The switch and the plot show the given set while the
        /// originals stay, so the flags show how it differs from the stored config. Changed is
        /// raised with Default, and the export buttons are not updated.
        /// </summary>
        private void ChangeConfig(SmartFanDataPointSet newSmartFanDataPointSet)
        {
            int fanCartIndex                                        = 0;

            FanConfigChangedTypes changedFlags                      = FanConfigChangedTypes.Original;
            FanConfigChangedTypes AutoFanStopChanged                = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanPositionChaned                 = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanPositionTemperatureInChaned    = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanGroupPlotChanged               = FanConfigChangedTypes.Original;

            RefreshAutoFanStopStatus(newSmartFanDataPointSet);

            fanCartIndex = this.ControlIndex;

            RefreshFanGroupPlotModel(fanCartIndex, newSmartFanDataPointSet, false);

            AutoFanStopChanged              = CheckOutChanged4AutoFanStopStatus(fanCartIndex);
            FanPositionChaned               = CheckOutChanged4FanPositionPanel(fanCartIndex);
            FanPositionTemperatureInChaned  = CheckOutChanged4FanPositionTemperatureInPanel(fanCartIndex);
            FanGroupPlotChanged             = CheckOutChanged4FanGroupPlotModel(fanCartIndex);

            changedFlags = (AutoFanStopChanged | FanPositionChaned |
                            FanPositionTemperatureInChaned | FanGroupPlotChanged);

            OnChanged(changedFlags, CommandButtonTypes.Default);
        }

        /// <summary>
        /// Combines all four section flags for a fan. The auto fan stop state is compared against
        /// off rather than against the switch.
        /// </summary>
        private FanConfigChangedTypes CheckOutChanged(int fanControlIndex)
        {
            int fanCartIndex                                        = 0;
            bool bAutoFanStop                                       = false;

            FanConfigChangedTypes AutoFanStopChanged                = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanPositionChaned                 = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanPositionTemperatureInChaned    = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanGroupPlotChanged               = FanConfigChangedTypes.Original;

            fanCartIndex = fanControlIndex;

            AutoFanStopChanged              = CheckOutChanged4AutoFanStopStatus(fanCartIndex, bAutoFanStop);
            FanPositionChaned               = CheckOutChanged4FanPositionPanel(fanCartIndex);
            FanPositionTemperatureInChaned  = CheckOutChanged4FanPositionTemperatureInPanel(fanCartIndex);
            FanGroupPlotChanged             = CheckOutChanged4FanGroupPlotModel(fanCartIndex);

            return (AutoFanStopChanged | FanPositionChaned |
                    FanPositionTemperatureInChaned | FanGroupPlotChanged);
        }
    }
    #endregion Methods
}
