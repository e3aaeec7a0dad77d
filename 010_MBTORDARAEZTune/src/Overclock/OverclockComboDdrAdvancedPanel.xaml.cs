/*
 * A WPF user control that puts a memory ratio tuning child panel (UcOverclockDdrTuningPanel) and a
 * memory timing tuning child panel (UcOverclockDdrTimingTuningPanel) together with Default, Reset
 * and Apply buttons. Hosts supply data through dependency properties: Configurations and
 * TimingConfigurations are passed to the children's InitialConfig, DeviceInfo goes through a
 * black-list parser to set DisableFunctionFlags, and LocaleName relabels the buttons. Commands run
 * only on the children whose PanelSelection bit is in PanelFlags, and Apply writes the children's
 * values back into the shared lists in place. When either child raises Changed, its change type is
 * merged with the other child's state, the buttons are re-enabled to match, and this control's own
 * bubbling Changed event is raised. The first time the control becomes visible, it disables itself
 * and resets both children from the stored lists on a one-second timer tick.
 */
using Norrano;
using Norrano.EasyTune.Common;
using Norrano.EasyTune.Common.Overclock.Memory;
using MahApps.Metro.Controls;
using MB.TORDARA.EZTune.Languages;
using MB.TORDARA.EZTune.Overclock.BlackList;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MB.TORDARA.EZTune.Overclock
{
    /// <summary>
    /// OverclockComboDdrAdvancedPanel.xaml 的互動邏輯
    /// </summary>
    public partial class OverclockComboDdrAdvancedPanel : System.Windows.Controls.UserControl
    {
        #region Delegation

        #region RegisterRouteValues

        /// <summary>
        /// Bubbling event whose arguments carry both a change type and a command button type; it is
        /// raised only through OnChanged, after one of the child panels reports a change.
        /// </summary>
        public static readonly System.Windows.RoutedEvent ChangedEvent = System.Windows.EventManager.RegisterRoutedEvent("Changed", System.Windows.RoutingStrategy.Bubble, typeof(OverclockConfigurationChangedRoutedEventHandler), typeof(OverclockComboDdrAdvancedPanel));
        /// <summary>
        /// Raised by OnApplyButtonClick. The Apply button's click handler only raises this event
        /// and never calls ApplyConfig, so values are written back only when something calls
        /// ChangeConfig with an Apply type.
        /// </summary>
        public static readonly System.Windows.RoutedEvent ApplyButtonClickEvent = System.Windows.EventManager.RegisterRoutedEvent("ApplyButtonClick", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(OverclockComboDdrAdvancedPanel));
        /// <summary>
        /// Raised by OnDefaultButtonClick. The Default button's own click handler calls
        /// ChangeConfig directly instead, so clicking it does not raise this event.
        /// </summary>
        public static readonly System.Windows.RoutedEvent DefaultButtonClickEvent = System.Windows.EventManager.RegisterRoutedEvent("DefaultButtonClick", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(OverclockComboDdrAdvancedPanel));
        /// <summary>
        /// Raised by OnResetButtonClick. As with Default, the Reset button's click handler goes
        /// straight to ChangeConfig and does not raise this event.
        /// </summary>
        public static readonly System.Windows.RoutedEvent ResetButtonClickEvent = System.Windows.EventManager.RegisterRoutedEvent("ResetButtonClick", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(OverclockComboDdrAdvancedPanel));

        #endregion

        #region Declare event architecture

        // Provide CLR accessors for the event 
        public event OverclockConfigurationChangedRoutedEventHandler Changed
        {
            // Handlers are stored through AddHandler on the routed event, so subscribing here is
            // the same as attaching a handler for ChangedEvent on this element, and ancestors can
            // also catch it as it bubbles.
            add { AddHandler(OverclockComboDdrAdvancedPanel.ChangedEvent, value); }
            remove { RemoveHandler(OverclockComboDdrAdvancedPanel.ChangedEvent, value); }
        }

        // Provide CLR accessors for the event 
        public event RoutedEventHandler ApplyButtonClick
        {
            // https://msdn.microsoft.com/en-us/library/bb188303(v=vs.100).aspx 
            add { AddHandler(OverclockComboDdrAdvancedPanel.ApplyButtonClickEvent, value); }
            remove { RemoveHandler(OverclockComboDdrAdvancedPanel.ApplyButtonClickEvent, value); }
        }

        // Provide CLR accessors for the event
        public event RoutedEventHandler DefaultButtonClick
        {
            // https://msdn.microsoft.com/en-us/library/bb188303(v=vs.100).aspx 
            add { this.AddHandler(OverclockComboDdrAdvancedPanel.DefaultButtonClickEvent, value); }
            remove { this.RemoveHandler(OverclockComboDdrAdvancedPanel.DefaultButtonClickEvent, value); }
        }

        // Provide CLR accessors for the event
        public event RoutedEventHandler ResetButtonClick
        {
            // https://msdn.microsoft.com/en-us/library/bb188303(v=vs.100).aspx 
            add { this.AddHandler(OverclockComboDdrAdvancedPanel.ResetButtonClickEvent, value); }
            remove { this.RemoveHandler(OverclockComboDdrAdvancedPanel.ResetButtonClickEvent, value); }
        }

        #endregion

        #endregion

        #region Properties

        #region Overclock Tuning Profiles

        /// <summary>
        /// Shared list of ratio and voltage tuning entries. The SyncConfig overloads change its
        /// elements in place, and that never runs the property-changed callback; only assigning a
        /// different list instance pushes data into the ratio child through InitialConfig.
        /// </summary>
        public List<TuningConfigData> Configurations
        {
            get { return (List<TuningConfigData>)GetValue(ConfigurationsProperty); }
            set { SetValue(ConfigurationsProperty, value); }
        }

        /// <summary>
        /// Casts the new value and forwards it to the instance handler. Any exception, including a
        /// failed cast, is caught and dropped here, so nothing reaches the code that set the
        /// property.
        /// </summary>
        private static void OnConfigurationsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockComboDdrAdvancedPanel lUcOverclockComboDdrAdvancedPanel = null;
            List<TuningConfigData> lConfigurations = null;

            lUcOverclockComboDdrAdvancedPanel = obj as OverclockComboDdrAdvancedPanel;
            if (lUcOverclockComboDdrAdvancedPanel == null) { return; }

            try
            {
                lConfigurations = (List<TuningConfigData>)args.NewValue;
                lUcOverclockComboDdrAdvancedPanel.HandleOnConfigurationsPropertyChanged(lConfigurations);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The metadata default is null, but outside design mode the constructor assigns an empty
        /// list. That assignment runs this callback, and the handler returns early on the empty
        /// list without touching the child.
        /// </summary>
        public static readonly DependencyProperty ConfigurationsProperty = DependencyProperty.Register("Configurations", typeof(List<TuningConfigData>), typeof(OverclockComboDdrAdvancedPanel), new PropertyMetadata(null, OnConfigurationsPropertyChanged));

        /// <summary>
        /// Timing entries used as the baseline by ReadModifiedConfig and updated by the timing
        /// SyncConfig overload. Its handler also sets the timing child's visibility: a null or
        /// empty list collapses that child.
        /// </summary>
        public List<MemoryTimingConfigData> TimingConfigurations
        {
            get { return (List<MemoryTimingConfigData>)GetValue(TimingConfigurationsProperty); }
            set { SetValue(TimingConfigurationsProperty, value); }
        }

        /// <summary>
        /// Follows the same pattern as OnConfigurationsPropertyChanged: the value is cast,
        /// forwarded, and any exception is swallowed.
        /// </summary>
        private static void OnTimingConfigurationsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockComboDdrAdvancedPanel lUcOverclockComboDdrAdvancedPanel = null;
            List<MemoryTimingConfigData> lConfigurations = null;

            lUcOverclockComboDdrAdvancedPanel = obj as OverclockComboDdrAdvancedPanel;
            if (lUcOverclockComboDdrAdvancedPanel == null) { return; }

            try
            {
                lConfigurations = (List<MemoryTimingConfigData>)args.NewValue;
                lUcOverclockComboDdrAdvancedPanel.HandleOnTimingConfigurationsPropertyChanged(lConfigurations);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The constructor changes this from null to an empty list, which runs the callback with
        /// Count 0. A newly built panel therefore starts with the timing child collapsed until a
        /// non-empty list is assigned.
        /// </summary>
        public static readonly DependencyProperty TimingConfigurationsProperty = DependencyProperty.Register("TimingConfigurations", typeof(List<MemoryTimingConfigData>), typeof(OverclockComboDdrAdvancedPanel), new PropertyMetadata(null, OnTimingConfigurationsPropertyChanged));

        /// <summary>
        /// A plain CLR flag, not a dependency property. IsVisibleChanged sets it true the first
        /// time the control becomes visible, so the delayed reset timer is started once per
        /// instance unless something sets the flag back to false.
        /// </summary>
        public bool HasLoaded { get; set; }

        #endregion

        /// <summary>
        /// Acts mainly as a trigger. The handler never reads the new string; it passes this control
        /// to CulturesHelper.GetCommandButtonText to fetch the button captions.
        /// </summary>
        public string LocaleName
        {
            get { return (string)GetValue(LocaleNameProperty); }
            set { SetValue(LocaleNameProperty, value); }
        }

        /// <summary>
        /// Same cast-and-forward pattern as the other callbacks, with exceptions discarded.
        /// </summary>
        private static void OnLocaleNamePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockComboDdrAdvancedPanel lUcOverclockComboDdrAdvancedPanel = null;
            string lLocaleName = null;

            lUcOverclockComboDdrAdvancedPanel = obj as OverclockComboDdrAdvancedPanel;
            if (lUcOverclockComboDdrAdvancedPanel == null) { return; }

            try
            {
                lLocaleName = (string)args.NewValue;
                lUcOverclockComboDdrAdvancedPanel.HandleOnLocaleNamePropertyChanged(lLocaleName);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The default is "en-US", and WPF does not run the change callback for a default value.
        /// The buttons keep their XAML captions until LocaleName is set to a different string.
        /// Setting it to "en-US" again counts as no change and runs nothing.
        /// </summary>
        public static readonly DependencyProperty LocaleNameProperty = DependencyProperty.Register("LocaleName", typeof(string), typeof(OverclockComboDdrAdvancedPanel), new PropertyMetadata("en-US", OnLocaleNamePropertyChanged));


        /// <summary>
        /// Has no change callback. Every command checks it with HasFlag against each child's
        /// PanelSelection, and by default it selects both Memory and MemoryTiming. It does not
        /// change visibility, and ResetTimer_Tick resets both children whatever it holds.
        /// </summary>
        public OverclockTuningPanelTypes PanelFlags
        {
            get { return (OverclockTuningPanelTypes)GetValue(PanelFlagsProperty); }
            set { SetValue(PanelFlagsProperty, value); }
        }

        public static readonly DependencyProperty PanelFlagsProperty = DependencyProperty.Register("PanelFlags", typeof(OverclockTuningPanelTypes), typeof(OverclockComboDdrAdvancedPanel), new PropertyMetadata(OverclockTuningPanelTypes.Memory | OverclockTuningPanelTypes.MemoryTiming));

        /// <summary>
        /// Setting this to a non-null value runs the black-list parser and may update
        /// DisableFunctionFlags, which then enables or disables the children.
        /// </summary>
        public OverclockMbDeviceInfo DeviceInfo
        {
            get { return (OverclockMbDeviceInfo)GetValue(DeviceInfoProperty); }
            set { SetValue(DeviceInfoProperty, value); }
        }

        /// <summary>
        /// Uses 'as', so a value of another type arrives as null, and the handler returns false
        /// without doing anything.
        /// </summary>
        private static void OnDeviceInfoPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockComboDdrAdvancedPanel lUcOverclockComboDdrAdvancedPanel = null;
            OverclockMbDeviceInfo lDeviceInfo = null;

            lUcOverclockComboDdrAdvancedPanel = obj as OverclockComboDdrAdvancedPanel;
            if (lUcOverclockComboDdrAdvancedPanel == null) { return; }

            try
            {
                lDeviceInfo = args.NewValue as OverclockMbDeviceInfo;
                lUcOverclockComboDdrAdvancedPanel.HandleOnDeviceInfoPropertyChanged(lDeviceInfo);
            }
            catch (Exception)
            {

            }
        }

        public static readonly DependencyProperty DeviceInfoProperty =
             DependencyProperty.Register("DeviceInfo",
                                         typeof(OverclockMbDeviceInfo),
                                         typeof(OverclockComboDdrAdvancedPanel),
                                         new PropertyMetadata(
                                             null,
                                             new PropertyChangedCallback(OnDeviceInfoPropertyChanged)
                                             ));


        /// <summary>
        /// The DDRRatio and DDRTiming bits lock the matching child's IsEnabled. The Enable helpers
        /// refuse to change a child whose bit is set unless they are told to ignore the flags.
        /// </summary>
        public OverclockDisableFunctions DisableFunctionFlags
        {
            get { return (OverclockDisableFunctions)GetValue(DisableFunctionFlagsProperty); }
            set { SetValue(DisableFunctionFlagsProperty, value); }
        }

        /// <summary>
        /// Forwards the new flags to HandleOnDisableFunctionFlagsChanged, which forces each child's
        /// IsEnabled to match them; exceptions are dropped.
        /// </summary>
        private static void OnDisableFunctionFlagsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockComboDdrAdvancedPanel lUcOverclockComboDdrAdvancedPanel = null;
            OverclockDisableFunctions lDisableFunctionFlags = OverclockDisableFunctions.None;

            lUcOverclockComboDdrAdvancedPanel = obj as OverclockComboDdrAdvancedPanel;
            if (lUcOverclockComboDdrAdvancedPanel == null) { return; }

            try
            {
                lDisableFunctionFlags = (OverclockDisableFunctions)args.NewValue;
                lUcOverclockComboDdrAdvancedPanel.HandleOnDisableFunctionFlagsChanged(lDisableFunctionFlags);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The default None never runs the callback, so both children keep their XAML enabled state
        /// until the flags change or ResetTimer_Tick applies them explicitly.
        /// </summary>
        public static readonly DependencyProperty DisableFunctionFlagsProperty =
             DependencyProperty.Register("DisableFunctionFlags",
                                         typeof(OverclockDisableFunctions),
                                         typeof(OverclockComboDdrAdvancedPanel),
                                         new PropertyMetadata(
                                             OverclockDisableFunctions.None,
                                             new PropertyChangedCallback(OnDisableFunctionFlagsChanged)
                                             ));

        #endregion

        #region Constructors

        public OverclockComboDdrAdvancedPanel()
        {
            InitializeComponent();

            // In the designer the constructor stops after InitializeComponent. No lists are
            // created and no events are hooked, so Configurations stays null there.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            HasLoaded = false;

            // Both assignments go through the dependency properties and run their callbacks. The
            // empty Configurations makes its handler return without calling InitialConfig, and the
            // empty TimingConfigurations collapses the timing child.
            Configurations = new List<TuningConfigData>();
            TimingConfigurations = new List<MemoryTimingConfigData>();

            // Hook
            Loaded += OverclockComboDdrAdvancedPanel_Loaded;
            Unloaded += OverclockComboDdrAdvancedPanel_Unloaded;

            // The one-time initial reset is started from IsVisibleChanged rather than Loaded; the
            // Loaded and Unloaded handlers are empty.
            IsVisibleChanged += OverclockComboDdrAdvancedPanel_IsVisibleChanged;
        }

        #endregion

        #region Custom public functions

        /// <summary>
        /// Runs exactly one action per exact enum value: Reset goes to ResetConfig, Apply and
        /// Apply4SyncCurrentValue go to ApplyConfig, and Default goes to ResetDefaultConfig. The
        /// combined Reset|Default value is matched and ignored. Any other value, such as None or
        /// Apply|Reset, matches no case and does nothing.
        /// </summary>
        public void ChangeConfig(CommandButtonTypes newCommandButtonType)
        {
            switch (newCommandButtonType)
            {
                case CommandButtonTypes.Reset:
                    ResetConfig();
                    break;
                case CommandButtonTypes.Apply:
                case CommandButtonTypes.Apply4SyncCurrentValue:
                    ApplyConfig(newCommandButtonType);
                    break;
                case CommandButtonTypes.Reset | CommandButtonTypes.Default:
                    break;
                case CommandButtonTypes.Default:
                    ResetDefaultConfig();
                    break;
            }
        }

        /// <summary>
        /// Short-circuits in order. If the ratio child is selected and not at defaults, it returns
        /// false at once. Otherwise, if the timing child is selected, its answer is returned. If
        /// neither child's PanelSelection bit is in PanelFlags, the result stays true.
        /// </summary>
        public bool IsDefaultParameters()
        {
            bool bDefault = true;

            #region Overclocking.DDR_Ratio

            if (PanelFlags.HasFlag(UcOverclockDdrTuningPanel.PanelSelection))
            {
                bDefault = UcOverclockDdrTuningPanel.IsDefaultParameters();

                if (bDefault == false)
                {
                    return bDefault;
                }
            }

            #endregion

            #region Overclocking.DDR_Timings

            if (PanelFlags.HasFlag(UcOverclockDdrTimingTuningPanel.PanelSelection))
            {
                bDefault = UcOverclockDdrTimingTuningPanel.IsDefaultParameters();

                return bDefault;
            }

            #endregion

            return bDefault;
        }

        /// <summary>
        /// ORs the selected children's IsChanged results. Both branches add the same
        /// FrequencyChanged bit, so the out value only tells Original apart from changed, not which
        /// child changed. With no child selected, it returns false and Original.
        /// </summary>
        public bool IsChanged(out OverclockConfigChangedTypes pCurrentChangedType)
        {
            bool bChanged = false;

            pCurrentChangedType = OverclockConfigChangedTypes.Original;

            #region Overclocking.DDR_Ratio

            if (PanelFlags.HasFlag(UcOverclockDdrTuningPanel.PanelSelection))
            {
                bChanged = UcOverclockDdrTuningPanel.IsChanged();

                if (bChanged)
                {
                    pCurrentChangedType |= OverclockConfigChangedTypes.FrequencyChanged;
                }
            }

            #endregion

            #region Overclocking.DDR_Timings

            if (PanelFlags.HasFlag(UcOverclockDdrTimingTuningPanel.PanelSelection))
            {
                bChanged |= UcOverclockDdrTimingTuningPanel.IsChanged();

                if (bChanged)
                {
                    pCurrentChangedType |= OverclockConfigChangedTypes.FrequencyChanged;
                }
            }

            #endregion

            return bChanged;
        }



        /// <summary>
        /// Fills the caller's list with timing entries whose current values differ from
        /// TimingConfigurations, found by MemoryTimingConfigDataConverter.FindDifferent. Only the
        /// timing child is consulted, so ratio and voltage edits never show up here. A null list
        /// makes this a no-op.
        /// </summary>
        public void ReadModifiedConfig(ref List<MemoryTimingConfigData> pModifiedConfigs)
        {
            List<ControlMemoryTimingConfigData> lCurrentConfigs = null;
            List<MemoryTimingConfigData> lPreviousConfigs = null;

            if (pModifiedConfigs == null) { return; }
            // Clearing first means that when the timing child is not selected,
            // TimingConfigurations is empty, or nothing differs, the caller gets an empty list
            // rather than entries left over from an earlier call.
            if (pModifiedConfigs.Count > 0) { pModifiedConfigs.Clear(); }

            if (PanelFlags.HasFlag(UcOverclockDdrTimingTuningPanel.PanelSelection) && TimingConfigurations.Count > 0)
            {
                lCurrentConfigs = new List<ControlMemoryTimingConfigData>();
                // The child writes its current control values into this fresh list. If the list
                // comes back empty, no comparison is made and the output stays empty.
                UcOverclockDdrTimingTuningPanel.ReadModifiedConfig(ref lCurrentConfigs);

                if (lCurrentConfigs.Count > 0)
                {
                    lPreviousConfigs = TimingConfigurations;
                    new MemoryTimingConfigDataConverter().FindDifferent(lPreviousConfigs, lCurrentConfigs, ref pModifiedConfigs);
                }
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Wraps the merged change type and the originating button type in a ChangedEvent argument
        /// and raises it from this element; the button type defaults to None.
        /// </summary>
        internal void OnChanged(OverclockConfigChangedTypes newChangeType, CommandButtonTypes newCommandButtonType = CommandButtonTypes.None)
        {
            OverclockConfigurationChangedRoutedEventArgs lCurrentRoutedEventArgs = new OverclockConfigurationChangedRoutedEventArgs(ChangedEvent, newChangeType, newCommandButtonType);
            RaiseEvent(lCurrentRoutedEventArgs);
        }

        /// <summary>
        /// Ignores its sender and arguments and raises a new ApplyButtonClickEvent from this
        /// control.
        /// </summary>
        internal void OnApplyButtonClick(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs lCurrentRoutedEventArgs = new RoutedEventArgs(ApplyButtonClickEvent);
            RaiseEvent(lCurrentRoutedEventArgs);
        }

        internal void OnDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs lCurrentRoutedEventArgs = new RoutedEventArgs(DefaultButtonClickEvent);
            RaiseEvent(lCurrentRoutedEventArgs);
        }

        internal void OnResetButtonClick(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs lCurrentRoutedEventArgs = new RoutedEventArgs(ResetButtonClickEvent);
            RaiseEvent(lCurrentRoutedEventArgs);
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Copies each selected child's current values into Configurations and
        /// TimingConfigurations. For plain Apply it then tells the children to apply too. With
        /// Apply4SyncCurrentValue, only CurrentValue and IsEditable are copied, ActiveValue is left
        /// alone, and the children are not notified.
        /// </summary>
        private void ApplyConfig(CommandButtonTypes newCommandButtonType)
        {
            CommandButtonTypes lButtonType = CommandButtonTypes.Apply;
            bool bSyncActiveValue = false;

            // ChangeConfig already filters these values, but this guard also returns for any other
            // type, so only the two Apply variants reach the sync steps.
            if (newCommandButtonType != CommandButtonTypes.Apply4SyncCurrentValue && newCommandButtonType != CommandButtonTypes.Apply)
            {
                return;
            }

            // Example: Apply gives true, so ActiveValue follows CurrentValue;
            // Apply4SyncCurrentValue gives false, so ActiveValue keeps its old value.
            bSyncActiveValue = (newCommandButtonType == CommandButtonTypes.Apply);

            if (PanelFlags.HasFlag(UcOverclockDdrTuningPanel.PanelSelection))
            {
                // Frequency entries and voltage entries are synced into the same Configurations
                // list, each matched by Type and ApplicationId.
                SyncConfig(UcOverclockDdrTuningPanel.FrequencyConfigs, bSyncActiveValue);
                SyncConfig(UcOverclockDdrTuningPanel.VoltageConfigs, bSyncActiveValue);
            }

            if (PanelFlags.HasFlag(UcOverclockDdrTimingTuningPanel.PanelSelection))
            {
                SyncConfig(UcOverclockDdrTimingTuningPanel.Configs, bSyncActiveValue);
            }

            // This runs only after both lists are synced, so the children are told to apply once
            // the shared lists already hold the new values.
            if (bSyncActiveValue)
            {
                if (PanelFlags.HasFlag(UcOverclockDdrTuningPanel.PanelSelection))
                { UcOverclockDdrTuningPanel.ChangeConfig(lButtonType, true, true); }

                if (PanelFlags.HasFlag(UcOverclockDdrTimingTuningPanel.PanelSelection))
                { UcOverclockDdrTimingTuningPanel.ChangeConfig(lButtonType, true, true); }
            }
        }

        /// <summary>
        /// Hands Reset to each selected child with both boolean arguments true. Configurations and
        /// TimingConfigurations are not modified here.
        /// </summary>
        private void ResetConfig()
        {
            CommandButtonTypes lButtonType = CommandButtonTypes.Reset;

            if (PanelFlags.HasFlag(UcOverclockDdrTuningPanel.PanelSelection))
            {
                UcOverclockDdrTuningPanel.ChangeConfig(lButtonType, true, true);
            }

            if (PanelFlags.HasFlag(UcOverclockDdrTimingTuningPanel.PanelSelection))
            {
                UcOverclockDdrTimingTuningPanel.ChangeConfig(lButtonType, true, true);
            }
        }

        /// <summary>
        /// Same as ResetConfig but with Default, again limited to the children selected by
        /// PanelFlags.
        /// </summary>
        private void ResetDefaultConfig()
        {
            CommandButtonTypes lButtonType = CommandButtonTypes.Default;

            if (PanelFlags.HasFlag(UcOverclockDdrTuningPanel.PanelSelection))
            {
                UcOverclockDdrTuningPanel.ChangeConfig(lButtonType, true, true);
            }

            if (PanelFlags.HasFlag(UcOverclockDdrTimingTuningPanel.PanelSelection))
            {
                UcOverclockDdrTimingTuningPanel.ChangeConfig(lButtonType, true, true);
            }
        }

        /// <summary>
        /// Loads profile values: first it writes each profile entry's CurrentValue into both
        /// CurrentValue and ActiveValue of the matching Configurations entry, then it passes the
        /// stored lists to the selected children with the given command. TimingConfigurations is
        /// passed along unchanged. A null or empty list, or None, returns early.
        /// </summary>
        private void SyncConfigPanel(CommandButtonTypes newCommandButtonType, List<OverclockProfileData> newConfigs)
        {
            if (newConfigs == null || newConfigs.Count == 0) { return; }
            if (newCommandButtonType == CommandButtonTypes.None) { return; }

            SyncConfig(newConfigs);

            if (PanelFlags.HasFlag(UcOverclockDdrTuningPanel.PanelSelection))
            { UcOverclockDdrTuningPanel.ChangeConfig(newCommandButtonType, Configurations); }

            if (PanelFlags.HasFlag(UcOverclockDdrTimingTuningPanel.PanelSelection))
            { UcOverclockDdrTimingTuningPanel.ChangeConfig(newCommandButtonType, TimingConfigurations); }
        }

        /// <summary>
        /// Writes a child's control entries back into Configurations. The converter gets a new
        /// collection of clones rather than the child's own collection, along with the previous
        /// list as context. Each result updates the first Configurations entry with the same Type
        /// and ApplicationId. Results with no match are dropped.
        /// </summary>
        private void SyncConfig(ControlConfigDataCollection sourceConfigDatas, bool bSyncActiveValue)
        {
            List<SaveTunningConfigData> lCurrentItems = null;
            List<TuningConfigData> lPreviousConfigs = null;
            ControlConfigDataCollection lConfigDatas = null;

            if (sourceConfigDatas == null || sourceConfigDatas.Count == 0) { return; }

            lConfigDatas = new ControlConfigDataCollection();
            foreach (ControlConfigData lConfigData in sourceConfigDatas)
            {
                lConfigDatas.Add((ControlConfigData)lConfigData.Clone());
            }

            TuningConfigDataConverter lConverter = new TuningConfigDataConverter();
            lCurrentItems = new List<SaveTunningConfigData>();
            lPreviousConfigs = Configurations;
            // The converter fills lCurrentItems. If it produces nothing, Configurations is left
            // untouched.
            lConverter.ToSaveTunningConfigData(ref lPreviousConfigs, ref lConfigDatas, ref lCurrentItems);

            if (lCurrentItems.Count == 0) { return; }

            foreach (SaveTunningConfigData lSaveTunningConfigData in lCurrentItems)
            {
                foreach (TuningConfigData lPreviousConfigData in Configurations)
                {
                    // Type and ApplicationId together form the key. The break below means that if
                    // Configurations holds duplicate keys, only the first is updated.
                    if (lSaveTunningConfigData.Type == lPreviousConfigData.Type && lSaveTunningConfigData.ApplicationId == lPreviousConfigData.ApplicationId)
                    {
                        if (lPreviousConfigData.IsEditable != lSaveTunningConfigData.IsEditable)
                        {
                            lPreviousConfigData.IsEditable = lSaveTunningConfigData.IsEditable;
                        }

                        if (lPreviousConfigData.CurrentValue != lSaveTunningConfigData.CurrentValue)
                        {
                            lPreviousConfigData.CurrentValue = lSaveTunningConfigData.CurrentValue;
                        }

                        // Example: a result with CurrentValue 3200 against a stored ActiveValue of
                        // 3000 sets ActiveValue to 3200 under Apply, but leaves it at 3000 under
                        // Apply4SyncCurrentValue.
                        if (bSyncActiveValue && lPreviousConfigData.ActiveValue != lSaveTunningConfigData.CurrentValue)
                        {
                            lPreviousConfigData.ActiveValue = lSaveTunningConfigData.CurrentValue;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Timing counterpart of the overload above. Entries are converted straight from the
        /// child's collection without cloning, matched only by Register, and the first match gets
        /// IsEditable and CurrentValue. ActiveValue is not written in this overload.
        /// </summary>
        private void SyncConfig(ControlMemoryTimingConfigDataCollection sourceConfigDatas, bool bSyncActiveValue)
        {
            List<MemoryTimingConfigData> lCurrentItems = null;

            if (sourceConfigDatas == null || sourceConfigDatas.Count == 0) { return; }

            MemoryTimingConfigDataConverter lConverter = new MemoryTimingConfigDataConverter();
            lCurrentItems = new List<MemoryTimingConfigData>();
            // The child's collection is passed by reference to the converter, which writes
            // MemoryTimingConfigData items into lCurrentItems.
            lConverter.ToSaveTunningConfigData(ref sourceConfigDatas, ref lCurrentItems);

            foreach (MemoryTimingConfigData lSaveTunningConfigData in lCurrentItems)
            {
                foreach (MemoryTimingConfigData lPreviousConfigData in TimingConfigurations)
                {
                    if (lSaveTunningConfigData.Register == lPreviousConfigData.Register)
                    {
                        if (lPreviousConfigData.IsEditable != lSaveTunningConfigData.IsEditable)
                        {
                            lPreviousConfigData.IsEditable = lSaveTunningConfigData.IsEditable;
                        }

                        if (lPreviousConfigData.CurrentValue != lSaveTunningConfigData.CurrentValue)
                        {
                            lPreviousConfigData.CurrentValue = lSaveTunningConfigData.CurrentValue;
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Single-entry form of the collection overload. An entry with Type None is skipped;
        /// otherwise one clone is wrapped in a collection and goes through the same convert, match
        /// and copy steps.
        /// </summary>
        private void SyncConfig(ControlConfigData sourceConfigData, bool bSyncActiveValue)
        {
            List<SaveTunningConfigData> lCurrentItems = null;
            List<TuningConfigData> lPreviousConfigs = null;
            ControlConfigDataCollection lConfigDatas = null;

            if (sourceConfigData == null || sourceConfigData.Type == TuningConfigDataType.None) { return; }

            lConfigDatas = new ControlConfigDataCollection();
            lConfigDatas.Add((ControlConfigData)sourceConfigData.Clone());

            TuningConfigDataConverter lConverter = new TuningConfigDataConverter();
            lCurrentItems = new List<SaveTunningConfigData>();
            lPreviousConfigs = Configurations;
            lConverter.ToSaveTunningConfigData(ref lPreviousConfigs, ref lConfigDatas, ref lCurrentItems);

            if (lCurrentItems.Count == 0) { return; }

            foreach (SaveTunningConfigData lSaveTunningConfigData in lCurrentItems)
            {
                foreach (TuningConfigData lPreviousConfigData in Configurations)
                {
                    if (lSaveTunningConfigData.Type == lPreviousConfigData.Type && lSaveTunningConfigData.ApplicationId == lPreviousConfigData.ApplicationId)
                    {
                        if (lPreviousConfigData.IsEditable != lSaveTunningConfigData.IsEditable)
                        {
                            lPreviousConfigData.IsEditable = lSaveTunningConfigData.IsEditable;
                        }

                        if (lPreviousConfigData.CurrentValue != lSaveTunningConfigData.CurrentValue)
                        {
                            lPreviousConfigData.CurrentValue = lSaveTunningConfigData.CurrentValue;
                        }

                        if (bSyncActiveValue && lPreviousConfigData.ActiveValue != lSaveTunningConfigData.CurrentValue)
                        {
                            lPreviousConfigData.ActiveValue = lSaveTunningConfigData.CurrentValue;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Works on profile data directly without a converter. Each profile entry updates the first
        /// Configurations entry with the same Type and ApplicationId, setting both CurrentValue and
        /// ActiveValue to the profile's CurrentValue. IsEditable is not touched, and profile
        /// entries with no match are ignored.
        /// </summary>
        private void SyncConfig(List<OverclockProfileData> sourceConfigDatas)
        {
            TuningConfigDataConverter lConverter = null;
            List<SaveTunningConfigData> lCurrentItems = null;
            List<TuningConfigData> lPreviousConfigDatas = null;

            if (sourceConfigDatas == null || sourceConfigDatas.Count == 0) { return; }

            lConverter = new TuningConfigDataConverter();
            lCurrentItems = new List<SaveTunningConfigData>();
            lPreviousConfigDatas = Configurations;

            foreach (OverclockProfileData lSourceConfigData in sourceConfigDatas)
            {
                foreach (TuningConfigData lPreviousConfigData in Configurations)
                {
                    if (lSourceConfigData.Type == lPreviousConfigData.Type && lSourceConfigData.ApplicationId == lPreviousConfigData.ApplicationId)
                    {
                        if (lPreviousConfigData.CurrentValue != lSourceConfigData.CurrentValue)
                        {
                            lPreviousConfigData.CurrentValue = lSourceConfigData.CurrentValue;
                        }

                        if (lPreviousConfigData.ActiveValue != lSourceConfigData.CurrentValue)
                        {
                            lPreviousConfigData.ActiveValue = lSourceConfigData.CurrentValue;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reset and Apply are enabled exactly when the merged change type is not Original.
        /// Example: MemoryTimingChanged with button None enables both, and Default is then enabled
        /// only if IsDefaultParameters returns false.
        /// </summary>
        private void EnableButton(OverclockConfigChangedTypes newFanConfigChangedType, CommandButtonTypes newCommandButtonType)
        {
            bool isButtonEnabledChanged = false;

            #region ResetButton

            ResetButton.IsEnabled = (newFanConfigChangedType != OverclockConfigChangedTypes.Original);

            #endregion

            #region DefaultButton

            // Right after a Default command the Default button is disabled without asking the
            // children; for any other button type it follows IsDefaultParameters.
            if ((int)newCommandButtonType != 0 && newCommandButtonType == CommandButtonTypes.Default)
            {
                DefaultButton.IsEnabled = false;
            }
            else
            {
                DefaultButton.IsEnabled = !IsDefaultParameters();
            }
            #endregion

            #region ApplyButton

            isButtonEnabledChanged = (newFanConfigChangedType != OverclockConfigChangedTypes.Original);

            ApplyButton.IsEnabled = isButtonEnabledChanged;

            #endregion
        }

        /// <summary>
        /// Shows the timing child or collapses it so it takes no layout space. The property is only
        /// written when the value actually changes.
        /// </summary>
        private void ShowOverclockDdrTimingTuningPanel(bool bShowUserControl)
        {
            Visibility lVisibleFlag = (bShowUserControl) ? Visibility.Visible : Visibility.Collapsed;

            if (UcOverclockDdrTimingTuningPanel.Visibility != lVisibleFlag)
            {
                UcOverclockDdrTimingTuningPanel.Visibility = lVisibleFlag;
            }
        }

        /// <summary>
        /// If DDRRatio is in DisableFunctionFlags and the flags are not being ignored, this returns
        /// without change. That is why ResetTimer_Tick's enable-true call cannot re-enable a
        /// black-listed ratio child.
        /// </summary>
        private void EnableDdrRatioUserControl(bool bEnable, bool bIgnoreDisableFunctionFlags = false)
        {
            OverclockDisableFunctions lFuntionFlag = OverclockDisableFunctions.DDRRatio;

            if (bIgnoreDisableFunctionFlags == false && DisableFunctionFlags.HasFlag(lFuntionFlag))
            {
                return;
            }

            if (UcOverclockDdrTuningPanel.IsEnabled != bEnable)
            {
                UcOverclockDdrTuningPanel.IsEnabled = bEnable;
            }
        }

        /// <summary>
        /// Timing version of EnableDdrRatioUserControl, guarded by the DDRTiming bit.
        /// </summary>
        private void EnableDdrTimingUserControl(bool bEnable, bool bIgnoreDisableFunctionFlags = false)
        {
            OverclockDisableFunctions lFuntionFlag = OverclockDisableFunctions.DDRTiming;

            if (bIgnoreDisableFunctionFlags == false && DisableFunctionFlags.HasFlag(lFuntionFlag))
            {
                return;
            }

            if (UcOverclockDdrTimingTuningPanel.IsEnabled != bEnable)
            {
                UcOverclockDdrTimingTuningPanel.IsEnabled = bEnable;
            }
        }

        /// <summary>
        /// A null or empty list leaves the ratio child untouched and returns false. Otherwise the
        /// list goes to InitialConfig, and an exception there turns into a false result.
        /// </summary>
        private bool HandleOnConfigurationsPropertyChanged(List<TuningConfigData> newTuningConfigDatas)
        {
            bool bHandleResult = false;

            if (newTuningConfigDatas == null || newTuningConfigDatas.Count == 0)
            {
                return bHandleResult;
            }

            try
            {
                UcOverclockDdrTuningPanel.InitialConfig(newTuningConfigDatas);

                bHandleResult = true;
            }
            catch (Exception)
            {
                bHandleResult = false;
            }

            return bHandleResult;
        }

        private bool HandleOnTimingConfigurationsPropertyChanged(List<MemoryTimingConfigData> newTuningConfigDatas)
        {
            bool bHandleResult = false;

            // No timing data means there is nothing to tune, so the timing child is collapsed
            // rather than shown empty.
            if (newTuningConfigDatas == null || newTuningConfigDatas.Count == 0)
            {
                ShowOverclockDdrTimingTuningPanel(false);
                return bHandleResult;
            }

            try
            {
                // The child is made visible before InitialConfig runs, so it stays visible even if
                // InitialConfig throws and the handler returns false.
                ShowOverclockDdrTimingTuningPanel(true);

                UcOverclockDdrTimingTuningPanel.InitialConfig(newTuningConfigDatas);

                bHandleResult = true;
            }
            catch (Exception)
            {
                bHandleResult = false;
            }

            return bHandleResult;
        }

        /// <summary>
        /// Fetches localized captions into a dictionary and sets the Default, Reset and Apply
        /// button captions. A missing key leaves that button's caption as it was, and any exception
        /// makes the handler return false.
        /// </summary>
        private bool HandleOnLocaleNamePropertyChanged(string newLocaleName)
        {
            bool bHandleResult = false;

            Dictionary<string, string> lCommandButtonText = null;
            string lFieldKey = string.Empty;
            string lFieldText = string.Empty;

            try
            {
                lCommandButtonText = new Dictionary<string, string>();
                CulturesHelper.GetCommandButtonText(this, ref lCommandButtonText);

                lFieldKey = "COMMON_DEFAULT";
                if (lCommandButtonText.TryGetValue(lFieldKey, out lFieldText) == true)
                {
                    DefaultButton.Content = lFieldText;
                }

                lFieldKey = "COMMON_RESET";
                if (lCommandButtonText.TryGetValue("COMMON_RESET", out lFieldText) == true)
                {
                    ResetButton.Content = lFieldText;
                }

                lFieldKey = "COMMON_APPLY";
                if (lCommandButtonText.TryGetValue("COMMON_APPLY", out lFieldText) == true)
                {
                    ApplyButton.Content = lFieldText;
                }

                bHandleResult = true;
            }
            catch (Exception)
            {
                bHandleResult = false;
            }

            return bHandleResult;
        }

        /// <summary>
        /// Enables each child exactly when its bit is absent and passes ignore=true, so the helpers
        /// apply the result even to a child whose bit is set. Example: flags of DDRTiming alone
        /// enable the ratio child and disable the timing child.
        /// </summary>
        private void HandleOnDisableFunctionFlagsChanged(OverclockDisableFunctions newDisableFuntionFlags)
        {
            bool bEnableDdrRatio = false;
            bool bEnableDdrTiming = false;
            bool bIgnoreDisableFunctionFlags = true;
            #region Overclocking.DDR_Ratio

            if (!newDisableFuntionFlags.HasFlag(OverclockDisableFunctions.DDRRatio))
            {
                bEnableDdrRatio = true;
            }

            EnableDdrRatioUserControl(bEnableDdrRatio, bIgnoreDisableFunctionFlags);

            #endregion

            #region Overclocking.DDR_Timings
            if (!newDisableFuntionFlags.HasFlag(OverclockDisableFunctions.DDRTiming))
            {
                bEnableDdrTiming = true;
            }

            EnableDdrTimingUserControl(bEnableDdrTiming, bIgnoreDisableFunctionFlags);

            #endregion
        }

        /// <summary>
        /// A null DeviceInfo returns false with no change. Otherwise the parser's flags decide
        /// DisableFunctionFlags, and an exception from the parser makes the handler return false.
        /// </summary>
        private bool HandleOnDeviceInfoPropertyChanged(OverclockMbDeviceInfo newDeviceInfo)
        {
            bool bHandleResult = false;

            OverclockDisableFunctions lDisableFunctionFlags = OverclockDisableFunctions.None;
            OverclockDisableFunctions lDisableFunctionFlags4CurrentSelection = OverclockDisableFunctions.None;

            if (newDeviceInfo == null)
            {
                return bHandleResult;
            }

            try
            {
                OverclockMbBlackListParsor.Get(newDeviceInfo, out lDisableFunctionFlags);

                #region Overclocking.DDR_Ratio

                if (lDisableFunctionFlags.HasFlag(OverclockDisableFunctions.DDRRatio))
                {
                    lDisableFunctionFlags4CurrentSelection = OverclockDisableFunctions.DDRRatio;
                }

                #endregion

                #region Overclocking.DDR_Timings

                if (lDisableFunctionFlags.HasFlag(OverclockDisableFunctions.DDRTiming))
                {
                    lDisableFunctionFlags4CurrentSelection |= OverclockDisableFunctions.DDRRatio;
                }

                #endregion

                // Assigning DisableFunctionFlags runs its property-changed callback, which
                // immediately updates both children's IsEnabled.
                if (DisableFunctionFlags != lDisableFunctionFlags4CurrentSelection)
                {
                    DisableFunctionFlags = lDisableFunctionFlags;
                }

                bHandleResult = true;
            }
            catch (Exception)
            {
                bHandleResult = false;
            }

            return bHandleResult;
        }

        #endregion

        #region Generated event

        private void OverclockComboDdrAdvancedPanel_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Acts only on the first change to visible while HasLoaded is false. The whole control
        /// stays disabled until the timer's tick has reset both children.
        /// </summary>
        private void OverclockComboDdrAdvancedPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true && HasLoaded == false)
            {
                HasLoaded = true;

                if (IsEnabled)
                {
                    IsEnabled = false;
                }

                // The timer is held only locally. Its Tick handler gets it back through sender to
                // stop it, and the one-second interval repeats until a tick finds the control
                // visible.
                DispatcherTimer lResetTimer = new DispatcherTimer();
                lResetTimer.Interval = TimeSpan.FromSeconds(1);

                lResetTimer.Tick += ResetTimer_Tick;

                lResetTimer.Start();
            }
        }

        /// <summary>
        /// If the control is no longer visible at a tick, nothing happens and the timer fires again
        /// a second later. Otherwise the timer stops and the one-time reset runs.
        /// </summary>
        private void ResetTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer lDispatcherTimer = null;
            lDispatcherTimer = sender as DispatcherTimer;
            if (lDispatcherTimer == null) { return; }

            // Unlike ResetConfig, this resets both children from the stored lists whatever
            // PanelFlags says. Each child is disabled during its reset and re-enabled afterwards,
            // unless its disable bit blocks the helper.
            if (IsVisible)
            {
                lDispatcherTimer.Stop();

                EnableDdrRatioUserControl(false);
                UcOverclockDdrTuningPanel.ChangeConfig(CommandButtonTypes.Reset, Configurations);
                EnableDdrRatioUserControl(true);

                EnableDdrTimingUserControl(false);
                UcOverclockDdrTimingTuningPanel.ChangeConfig(CommandButtonTypes.Reset, TimingConfigurations);
                EnableDdrTimingUserControl(true);

                IsEnabled = true;

                // DisableFunctionFlags may never have run its callback, for example if it still
                // holds the default None. This call applies the flags explicitly so each child
                // ends enabled or disabled to match them.
                HandleOnDisableFunctionFlagsChanged(DisableFunctionFlags);
            }
        }

        private void OverclockComboDdrAdvancedPanel_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Only raises ApplyButtonClick; the host decides whether to call ChangeConfig with an
        /// Apply type.
        /// </summary>
        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            OnApplyButtonClick(sender, e);
        }

        /// <summary>
        /// Runs the Default command on the selected children directly, without raising
        /// DefaultButtonClick.
        /// </summary>
        private void DefaultButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeConfig(CommandButtonTypes.Default);
        }

        /// <summary>
        /// Runs the Reset command on the selected children directly, without raising
        /// ResetButtonClick.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeConfig(CommandButtonTypes.Reset);
        }

        /// <summary>
        /// Returns MemoryChanged when the ratio child reports a change, and Original otherwise. The
        /// timing child's change handler merges this result.
        /// </summary>
        private OverclockConfigChangedTypes CheckOutChanged4OverclockDdrTuningPanel()
        {
            OverclockConfigChangedTypes lChangedFlags = OverclockConfigChangedTypes.Original;

            if (UcOverclockDdrTuningPanel.IsChanged())
            {
                lChangedFlags = OverclockConfigChangedTypes.MemoryChanged;
            }

            return lChangedFlags;
        }

        /// <summary>
        /// When the ratio child changes, the timing child's own state is ORed into the change type,
        /// so Reset and Apply stay enabled while the other child still has edits. Example: the
        /// timing child is edited (MemoryTimingChanged) and the ratio event reports Original,
        /// giving MemoryTimingChanged, so the buttons stay enabled.
        /// </summary>
        private void UcOverclockDdrTuningPanel_Changed(object sender, OverclockConfigurationChangedRoutedEventArgs e)
        {
            OverclockConfigChangedTypes lCurrentChangeType = OverclockConfigChangedTypes.Original;
            OverclockConfigChangedTypes lOutRangeChangeType = OverclockConfigChangedTypes.Original;

            // Only events whose sender is an OverclockDdrTuningPanel are handled; any other sender
            // is ignored.
            if (!(sender is OverclockDdrTuningPanel)) { return; }

            lCurrentChangeType = CheckOutChanged4OverclockDdrTimingTuningPanel();

            lOutRangeChangeType = e.ChangeType;

            lCurrentChangeType |= lOutRangeChangeType;
            EnableButton(lCurrentChangeType, e.ButtonType);
            // Raises this control's Changed with the merged type and the child's button type, so
            // listeners see one combined state for both children.
            OnChanged(lCurrentChangeType, e.ButtonType);
        }

        /// <summary>
        /// Returns MemoryTimingChanged when the timing child reports a change, and Original
        /// otherwise. The ratio child's change handler merges this result.
        /// </summary>
        private OverclockConfigChangedTypes CheckOutChanged4OverclockDdrTimingTuningPanel()
        {
            OverclockConfigChangedTypes lChangedFlags = OverclockConfigChangedTypes.Original;

            if (UcOverclockDdrTimingTuningPanel.IsChanged())
            {
                lChangedFlags = OverclockConfigChangedTypes.MemoryTimingChanged;
            }

            return lChangedFlags;
        }

        /// <summary>
        /// Mirror of the ratio handler: the ratio child's state is merged with this timing event
        /// before the buttons are updated and Changed is raised again.
        /// </summary>
        private void UcOverclockDdrTimingTuningPanel_Changed(object sender, OverclockConfigurationChangedRoutedEventArgs e)
        {
            OverclockConfigChangedTypes lCurrentChangeType = OverclockConfigChangedTypes.Original;
            OverclockConfigChangedTypes lOutRangeChangeType = OverclockConfigChangedTypes.Original;

            if (!(sender is OverclockDdrTimingTuningPanel)) { return; }

            lOutRangeChangeType = e.ChangeType;

            lCurrentChangeType = CheckOutChanged4OverclockDdrTuningPanel();

            lCurrentChangeType |= lOutRangeChangeType;
            EnableButton(lCurrentChangeType, e.ButtonType);
            OnChanged(lCurrentChangeType, e.ButtonType);
        }

        #endregion
    }
}
