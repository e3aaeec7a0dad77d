/*
 * Lists memory timing settings. Each row is bound to a ControlMemoryTimingConfigData and holds a
 * combo box, and edits are reported through the bubbling Changed routed event. Every item carries
 * an ActiveIndex and a CurrentIndex. ApplyConfig copies CurrentIndex into ActiveIndex, ResetConfig
 * copies ActiveIndex back into CurrentIndex, and IsChanged checks whether any editable item has
 * its IsChanged flag set. InitialConfig fills Configs and binds it on first use, and afterwards
 * passes new data to a sync step against the items already bound. The header text follows
 * LocaleName through a localized dictionary lookup.
 */
using Norrano.ControlHelpers;
using Norrano.EasyTune.Common;
using Norrano.EasyTune.Common.Overclock;
using Norrano.EasyTune.Common.Overclock.Memory;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MB.TORDARA.EZTune.Overclock
{
    public partial class OverclockDdrTimingTuningPanel : UserControl
    {
        #region  Constructor

        public OverclockDdrTimingTuningPanel()
        {
            InitializeComponent();

            // Outside the designer each panel gets its own Configs collection. The registered
            // default is null, so in design mode Configs stays null.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) return;
            HasLoaded = false;
            Configs = new ControlMemoryTimingConfigDataCollection();
            Loaded += this.OverclockDdrTimingTuningPanel_Loaded;
            Unloaded += this.OverclockDdrTimingTuningPanel_Unloaded;
        }

        #endregion

        #region Class Event
        /// <summary>
        /// Raises when the configuration is changed.
        /// </summary>
        public event OverclockConfigurationChangedRoutedEventHandler Changed
        {
            // Handlers go through the routed event system, and the event is registered with bubble
            // routing, so listeners on ancestor elements also receive Changed.
            add { AddHandler(ChangedEvent, value); }
            remove { RemoveHandler(ChangedEvent, value); }
        }
        /// <summary>
        /// Registers routed events related to the configuration change
        /// </summary>
        public static readonly RoutedEvent ChangedEvent =
            EventManager.RegisterRoutedEvent("Changed",
            RoutingStrategy.Bubble,
            typeof(OverclockConfigurationChangedRoutedEventHandler),
            typeof(OverclockDdrTimingTuningPanel));
        #endregion

        #region Class Properties
        /// <summary>
        /// Gets or sets a value of a header.
        /// </summary>
        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
        /// <summary>
        /// Raises when the configuration property "Header" is changed
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header",
            typeof(string),
            typeof(OverclockDdrTimingTuningPanel),
            new PropertyMetadata("Memory Timing"));

        /// <summary>
        /// Gets or sets a configuration for memory timing.
        /// </summary>
        public ControlMemoryTimingConfigDataCollection Configs
        {
            get { return (ControlMemoryTimingConfigDataCollection)GetValue(ConfigsProperty); }
            set { SetValue(ConfigsProperty, value); }
        }
        /// <summary>
        /// Raises when the configuration property "Configs" is changed
        /// </summary>
        public static readonly DependencyProperty ConfigsProperty =
            DependencyProperty.Register("Configs",
            typeof(ControlMemoryTimingConfigDataCollection),
            typeof(OverclockDdrTimingTuningPanel),
            new PropertyMetadata(null));

        /// <summary>
        /// Set to true by the first Loaded event and never reset here, not even on Unloaded.
        /// </summary>
        public bool HasLoaded { get; set; }

        public string LocaleName
        {
            get { return (string)GetValue(LocaleNameProperty); }
            set { SetValue(LocaleNameProperty, value); }
        }

        /// <summary>
        /// Each later change of LocaleName runs OnLocaleNameChanged, which refreshes Header from
        /// localized text. The "en-US" default itself does not raise the callback.
        /// </summary>
        public static readonly DependencyProperty LocaleNameProperty = DependencyProperty.Register("LocaleName", typeof(string), typeof(OverclockDdrTimingTuningPanel), new PropertyMetadata("en-US", OnLocaleNameChanged));

        public OverclockTuningPanelTypes PanelSelection
        {
            get { return (OverclockTuningPanelTypes)GetValue(PanelSelectionProperty); }
            // The setter is private, so outside code can only read the selection, which starts as
            // MemoryTiming.
            private set { SetValue(PanelSelectionProperty, value); }
        }

        public static readonly DependencyProperty PanelSelectionProperty = DependencyProperty.Register("PanelSelection",
            typeof(OverclockTuningPanelTypes),
            typeof(OverclockDdrTimingTuningPanel),
            new PropertyMetadata(OverclockTuningPanelTypes.MemoryTiming));
        #endregion

        #region Class Method

        public void InitialConfig(List<MemoryTimingConfigData> newConfigs)
        {
            // The ItemsSource check tells a first fill from a refresh. The first call converts
            // into Configs and binds it. Later calls convert into a separate collection and sync
            // it against the bound one, so the ListView's source object is not replaced.
            if (this.FrequencyListView.ItemsSource == null)
            {
                this.InitialConfigEx(newConfigs);
            }
            else
            {
                this.InitialConfigEx2(newConfigs);

            }
        }

        /// <summary>
        /// Invokes when the configuration is changed.
        /// </summary>
        /// <param name="newChangeType"></param>
        internal void OnChanged(OverclockConfigChangedTypes newChangeType, CommandButtonTypes newCommandButtonType = CommandButtonTypes.None)
        {
            // The event is raised from this panel, so handlers see the panel as its source. The
            // command type defaults to None for plain selection edits.
            var newChangeEventArg = new OverclockConfigurationChangedRoutedEventArgs(ChangedEvent, newChangeType, newCommandButtonType);
            RaiseEvent(newChangeEventArg);
        }

        public void ChangeConfig(CommandButtonTypes newCommandButtonType, bool bCheckIsEditable4Rest = true, bool bTriggerChangedEvent = true)
        {
            // Command types other than Reset, Apply and Default are ignored. bCheckIsEditable4Rest
            // only matters for Reset: when it is false, non-editable items are reset too.
            switch (newCommandButtonType)
            {
                case CommandButtonTypes.Reset:
                    {
                        this.ResetConfig(bCheckIsEditable4Rest, bTriggerChangedEvent);
                        break;
                    }
                case CommandButtonTypes.Apply:
                    {
                        this.ApplyConfig(bTriggerChangedEvent);

                        break;
                    }
                case CommandButtonTypes.Default:
                    {
                        this.ResetDefaultConfig(bTriggerChangedEvent, true);

                        break;
                    }
            }
        }

        /// <summary>
        /// To control every commands.
        /// </summary>
        /// <param name="newCommandButtonType"></param>
        public void ChangeConfig(CommandButtonTypes newCommandButtonType, List<MemoryTimingConfigData> newConfigs)
        {
            var newChangeType = OverclockConfigChangedTypes.Original;
            // Reset reloads the data without raising Changed. Import and ImportInternal reload and
            // then raise Changed, with MemoryChanged if any editable item is marked changed and
            // Original otherwise. Other command types do nothing.
            switch (newCommandButtonType)
            {
                case CommandButtonTypes.Reset:
                    {
                        this.InitialConfig(newConfigs);
                        break;
                    }
                case CommandButtonTypes.Import:
                case CommandButtonTypes.ImportInternal:
                    {
                        this.InitialConfig(newConfigs);
                        if (IsChanged())
                        {
                            newChangeType = OverclockConfigChangedTypes.MemoryChanged;
                        }

                        this.OnChanged(newChangeType, newCommandButtonType);
                        break;
                    }
            }
        }

        public bool IsDefaultParameters()
        {
            return CheckDefault(Configs);
        }

        public bool IsChanged()
        {
            var result = false;
            result = CheckChange(Configs);
            return result;
        }

        public void ReadModifiedConfig(ref List<ControlMemoryTimingConfigData> pModifiedConfigs)
        {
            // A null list is left as is. Otherwise its old content is cleared and replaced by
            // clones of the items that are both editable and changed, not by the bound objects
            // themselves.
            if (pModifiedConfigs == null)
                return;
            if (pModifiedConfigs.Count > 0)
            {

                pModifiedConfigs.Clear();
            }
            var newMemoryTimingConfigDataConverter = new MemoryTimingConfigDataConverter();

            foreach (var newItem in this.Configs)
            {
                if (newItem.IsEditable && newItem.IsChanged)
                {
                    pModifiedConfigs.Add((ControlMemoryTimingConfigData)newItem.Clone());
                }
            }
        }
        #endregion

        #region Private Method

        private void InitialConfigEx(List<MemoryTimingConfigData> newConfigs)
        {
            var currentControlConfigs = this.Configs;
            var newConverter = new MemoryTimingConfigDataConverter();

            // The converter is given the current Configs as its target rather than a new
            // collection.
            newConverter.ToControlConfigDataALL(ref newConfigs, ref currentControlConfigs);
            RefreshVisibility();
            // Binding happens only when there are items. After an empty first load ItemsSource
            // stays null, so the next InitialConfig call takes this path again instead of the sync
            // path.
            if (Configs.Count > 0 && this.FrequencyListView.ItemsSource == null)
            {
                this.FrequencyListView.ItemsSource = Configs;
            }
        }

        private void InitialConfigEx2(List<MemoryTimingConfigData> newConfigs)
        {
            var oldControlConfigs = this.Configs;
            var newVirtualControlConfigs = new ControlMemoryTimingConfigDataCollection();
            var newConverter = new MemoryTimingConfigDataConverter();

            // The new data goes into a separate collection. That collection and the old one are
            // passed to SyncIndex, and Configs itself is not replaced, so the ListView keeps its
            // bound items.
            newConverter.ToControlConfigDataALL(ref newConfigs, ref newVirtualControlConfigs);

            OverclockSyncData.SyncIndex(newVirtualControlConfigs, oldControlConfigs);
        }

        private void RefreshVisibility()
        {
            // Collapsed rather than Hidden, so an empty list takes no layout space.
            this.FrequencyListView.Visibility = this.Configs.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ApplyConfig(bool bTriggerChangedEvent = false)
        {
            for (int index = 0; index < Configs.Count; index++)
            {
                // Only editable items whose CurrentIndex differs are written. Afterwards
                // ActiveIndex equals CurrentIndex for every editable item.
                if (Configs[index].IsEditable && Configs[index].ActiveIndex != Configs[index].CurrentIndex)
                {
                    Configs[index].ActiveIndex = Configs[index].CurrentIndex;
                }
            }
            if (bTriggerChangedEvent)
                this.OnChanged(OverclockConfigChangedTypes.Original, CommandButtonTypes.Apply);
        }

        private void ResetConfig(bool bCheckIsEditable, bool bTriggerChangedEvent = false)
        {
            for (int index = 0; index < Configs.Count; index++)
            {
                // With bCheckIsEditable false, non-editable items are reverted as well. Either way
                // CurrentIndex is set back to ActiveIndex, which undoes picks that were not
                // applied.
                if ((!bCheckIsEditable) || Configs[index].IsEditable)
                {
                    if (Configs[index].CurrentIndex != Configs[index].ActiveIndex)
                    {
                        Configs[index].CurrentIndex = Configs[index].ActiveIndex;
                    }
                }
            }

            if (bTriggerChangedEvent)
                this.OnChanged(OverclockConfigChangedTypes.Original, CommandButtonTypes.Reset);
        }

        private void ResetDefaultConfig(bool bTriggerChangedEvent = false, bool bIgnoreEditable = true)
        {
        }

        private bool CheckChange(ControlMemoryTimingConfigDataCollection targetConfigs)
        {
            var result = false;
            foreach (var item in targetConfigs)
            {
                // The first editable, changed item decides the result. Non-editable items are
                // ignored even when changed, and an empty collection gives false.
                if (item.IsEditable && item.IsChanged)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        public bool CheckDefault(ControlMemoryTimingConfigDataCollection targetConfigs)
        {
            var result = true;
            return result;
        }

        private void RefreshTitle4FrequencyTuningConfigData(ref List<MemoryTimingConfigData> targetConfigs)
        {
        }

        private void RefreshTitle4FrequencyListView(Dictionary<string, string> keyValuePairs)
        {
        }

        private void HandleOnLocaleNameChangedChanged(string newLocaleName)
        {
            var oMemoryTimingDictionary = null as Dictionary<string, string>;
            var memoryTimingKey = string.Empty;
            var memoryTimingValue = string.Empty;
            // Null, empty or whitespace-only locale names are ignored and leave Header unchanged.
            if (string.IsNullOrEmpty(newLocaleName) || string.IsNullOrWhiteSpace(newLocaleName))
            {
                return;
            }
            oMemoryTimingDictionary = new Dictionary<string, string>();
            Languages.CulturesHelper.GetOverclockMemoryTimingCategoryText(this, ref oMemoryTimingDictionary);
            // An empty dictionary or a missing key also leaves Header as it was, so the "Memory
            // Timing" default or an earlier translation stays.
            if (oMemoryTimingDictionary.Count == 0) return;
            memoryTimingKey = "PERFORMANCE_CATEGORY_MEMORY_TIMING";
            if (oMemoryTimingDictionary.TryGetValue(memoryTimingKey, out memoryTimingValue))
            {
                this.Header = memoryTimingValue;
            }
        }
        #endregion

        #region Event
        #region Class Events
        private void OverclockDdrTimingTuningPanel_Loaded(object sender, RoutedEventArgs e)
        {
            if (!HasLoaded)
            {
                HasLoaded = true;
            }
        }
        private void OverclockDdrTimingTuningPanel_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void ListViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            var comboBox = null as ComboBox;
            var sourceAsListViewItem = sender as ListViewItem;

            // Only rows whose data is a ControlMemoryTimingConfigData get the handler. The combo
            // box is found by searching the row's visual children.
            if (sourceAsListViewItem == null || !(sourceAsListViewItem.DataContext is ControlMemoryTimingConfigData)) return;
            comboBox = VisualControlHelper.GetVisualChild<ComboBox>(sourceAsListViewItem);
            if (comboBox != null)
            {
                // Loaded can fire again when a row is reattached, so ListViewItem_Unloaded removes
                // this handler to keep it from being attached twice.
                comboBox.SelectionChanged += FrequencyComboBox_SelectionChanged;
            }
        }

        private void ListViewItem_Unloaded(object sender, RoutedEventArgs e)
        {
            var comboBox = null as ComboBox;
            var sourceAsListViewItem = sender as ListViewItem;

            if (sourceAsListViewItem == null || !(sourceAsListViewItem.DataContext is ControlMemoryTimingConfigData)) return;
            comboBox = VisualControlHelper.GetVisualChild<ComboBox>(sourceAsListViewItem);
            if (comboBox != null)
            {
                comboBox.SelectionChanged -= FrequencyComboBox_SelectionChanged;
            }
        }

        private void FrequencyComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var newChangeType = OverclockConfigChangedTypes.Original;
            var source = sender as ComboBox;
            if (source == null)
                return;
            // Selection changes while the panel is disabled raise nothing.
            if (!this.IsEnabled)
                return;
            // While the panel is enabled, Changed is raised on every selection change. It carries
            // MemoryTimingChanged if any editable item is marked changed and Original otherwise,
            // so a return to a state with no marked items is reported too.
            if (CheckChange(Configs))
            {
                newChangeType = OverclockConfigChangedTypes.MemoryTimingChanged;
            }
            OnChanged(newChangeType);
        }
        #endregion

        #region Class Helper
        #endregion

        #region Property Events
        private static void OnLocaleNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var panel = obj as OverclockDdrTimingTuningPanel;
            var newLocaleName = string.Empty;

            if (panel == null) return;
            // A failed cast or an error during the locale update is swallowed, so a bad locale
            // value cannot break the property change.
            try
            {
                newLocaleName = (string)args.NewValue;
                panel.HandleOnLocaleNameChangedChanged(newLocaleName);
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region Property Helpers

        #endregion
        #endregion
    }

}
