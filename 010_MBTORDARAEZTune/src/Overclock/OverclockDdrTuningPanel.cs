/*
 * A WPF panel that shows memory frequency and memory voltage tuning rows from two bindable
 * collections and raises a bubbling Changed routed event when they change. InitialConfig filters
 * incoming tuning data and hands it to one of two paths. The first fill converts the data straight
 * into the collections and binds the list views. Later fills build scratch rows and sync their
 * indexes into the existing rows. Each row carries CurrentIndex (the selection), ActiveIndex (the
 * applied value) and DefaultIndex: apply copies current to active, reset copies active back to
 * current, and default copies default to current. Combo box handlers are attached per row when it
 * loads and detached when it unloads, and a locale change reloads the localized header and row
 * titles.
 */
namespace MB.TORDARA.EZTune.Overclock
{
    using Norrano;
    using Norrano.ControlHelpers;
    using Norrano.EasyTune.Common;
    using MB.TORDARA.EZTune.Languages;
    using MB.TORDARA.EZTune.Overclock.Rules;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    public partial class OverclockDdrTuningPanel : UserControl
    {
        /// <summary>
        /// Bubbles, so any ancestor element can handle Changed from this panel without subscribing
        /// to it directly.
        /// </summary>
        public static readonly RoutedEvent ChangedEvent = EventManager.RegisterRoutedEvent("Changed", RoutingStrategy.Bubble, typeof(OverclockConfigurationChangedRoutedEventHandler), typeof(OverclockDdrTuningPanel));
        /// <summary>
        /// The "Memory" default is replaced by localized text when LocaleName changes and the text
        /// table has the header key.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(OverclockDdrTuningPanel), new PropertyMetadata("Memory"));
        public static readonly DependencyProperty FrequencyConfigsProperty = DependencyProperty.Register("FrequencyConfigs", typeof(ControlConfigDataCollection), typeof(OverclockDdrTuningPanel), new PropertyMetadata(null));
        /// <summary>
        /// ResetConfig reads these rows by position when the collection is non-empty, so it must
        /// then hold at least as many rows as FrequencyConfigs, in the same order.
        /// </summary>
        public static readonly DependencyProperty FrequencyOriginalConfigsProperty = DependencyProperty.Register("FrequencyOriginalConfigs", typeof(ControlConfigDataCollection), typeof(OverclockDdrTuningPanel), new PropertyMetadata(null));
        public static readonly DependencyProperty VoltageConfigsProperty = DependencyProperty.Register("VoltageConfigs", typeof(ControlConfigDataCollection), typeof(OverclockDdrTuningPanel), new PropertyMetadata(null));
        /// <summary>
        /// The callback fires only when the value actually changes, so the initial "en-US" default
        /// does not load any localized text by itself.
        /// </summary>
        public static readonly DependencyProperty LocaleNameProperty = DependencyProperty.Register("LocaleName", typeof(string), typeof(OverclockDdrTuningPanel), new PropertyMetadata("en-US", new PropertyChangedCallback(OnLocaleNameChanged)));
        // Using a DependencyProperty as the backing store for PanelSelection.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PanelSelectionProperty = DependencyProperty.Register("PanelSelection", typeof(OverclockTuningPanelTypes), typeof(OverclockDdrTuningPanel), new PropertyMetadata(OverclockTuningPanelTypes.Memory));

        /// <summary>
        /// The collections are created here for each instance rather than as PropertyMetadata
        /// defaults, because a reference-type metadata default would be one object shared by every
        /// panel.
        /// </summary>
        public OverclockDdrTuningPanel()
        {
            this.InitializeComponent();
            // In the designer it returns right after InitializeComponent, so the collections stay
            // null and the Loaded and Unloaded handlers are not attached.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            this.HasLoaded = false;
            this.FrequencyConfigs = new Norrano.EasyTune.Common.ControlConfigDataCollection();
            this.FrequencyOriginalConfigs = new Norrano.EasyTune.Common.ControlConfigDataCollection();
            this.VoltageConfigs = new Norrano.EasyTune.Common.ControlConfigDataCollection();
            base.Loaded += new RoutedEventHandler(this.OverclockDdrTuningPanel_Loaded);
            base.Unloaded += new RoutedEventHandler(this.OverclockDdrTuningPanel_Unloaded);
        }

        /// <summary>
        /// CLR wrapper that adds and removes handlers on the routed ChangedEvent.
        /// </summary>
        public event OverclockConfigurationChangedRoutedEventHandler Changed
        {
            add
            {
                base.AddHandler(ChangedEvent, value);
            }
            remove
            {
                base.RemoveHandler(ChangedEvent, value);
            }
        }

        public string Header
        {
            get
            {
                return (string)base.GetValue(HeaderProperty);
            }
            set
            {
                base.SetValue(HeaderProperty, value);
            }
        }

        public ControlConfigDataCollection FrequencyConfigs
        {
            get
            {
                return (ControlConfigDataCollection)base.GetValue(FrequencyConfigsProperty);
            }
            set
            {
                base.SetValue(FrequencyConfigsProperty, value);
            }
        }

        public ControlConfigDataCollection FrequencyOriginalConfigs
        {
            get
            {
                return (ControlConfigDataCollection)base.GetValue(FrequencyOriginalConfigsProperty);
            }
            set
            {
                base.SetValue(FrequencyOriginalConfigsProperty, value);
            }
        }

        public ControlConfigDataCollection VoltageConfigs
        {
            get
            {
                return (ControlConfigDataCollection)base.GetValue(VoltageConfigsProperty);
            }
            set
            {
                base.SetValue(VoltageConfigsProperty, value);
            }
        }

        /// <summary>
        /// False after construction and set to true on the first Loaded event.
        /// </summary>
        public bool HasLoaded { get; set; }

        public string LocaleName
        {
            get
            {
                return (string)base.GetValue(LocaleNameProperty);
            }
            set
            {
                base.SetValue(LocaleNameProperty, value);
            }
        }

        /// <summary>
        /// The setter is private, so outside code can only read the value, which defaults to
        /// Memory.
        /// </summary>
        public OverclockTuningPanelTypes PanelSelection
        {
            get
            {
                return (OverclockTuningPanelTypes)base.GetValue(PanelSelectionProperty);
            }
            private set
            {
                base.SetValue(PanelSelectionProperty, value);
            }
        }

        /// <summary>
        /// Keeps only entries that OverclockDataFilter does not ignore and whose type is
        /// FrequencyMemory or FrequencyMemoryMultiplier, passes each through Clone, and forwards
        /// them with an empty voltage list. An empty input returns at once and leaves the current
        /// rows as they are, so an Import with no data still raises Changed based on the existing
        /// rows.
        /// </summary>
        public void InitialConfig(System.Collections.Generic.List<Norrano.EasyTune.Common.TuningConfigData> newConfigs)
        {
            List<Norrano.EasyTune.Common.TuningConfigData> frequencyConfigs = null;
            List<Norrano.EasyTune.Common.TuningConfigData> voltageConfigs = null;
            OverclockDataFilter instance = null;

            if (newConfigs.Count == 0)
            {
                return;
            }
            instance = OverclockDataFilter.Instance;
            frequencyConfigs = new List<Norrano.EasyTune.Common.TuningConfigData>();
            voltageConfigs = new List<Norrano.EasyTune.Common.TuningConfigData>();
            foreach (Norrano.EasyTune.Common.TuningConfigData tuningConfig in newConfigs)
            {
                // Entries the filter reports as ignored are skipped before the type is checked.
                // Types other than the two frequency cases fall through the switch and are
                // dropped.
                if (!instance.IsIgnoreMemoryData(tuningConfig))
                {
                    switch (tuningConfig.Type)
                    {
                        case Norrano.EasyTune.Common.TuningConfigDataType.FrequencyMemory:
                            frequencyConfigs.Add((TuningConfigData)tuningConfig.Clone());
                            break;

                        case Norrano.EasyTune.Common.TuningConfigDataType.FrequencyMemoryMultiplier:
                            frequencyConfigs.Add((TuningConfigData)tuningConfig.Clone());
                            break;
                    }
                }
            }
            this.InitialConfig(frequencyConfigs, voltageConfigs);
        }

        /// <summary>
        /// The first-fill path runs when the frequency list has never been bound or holds no rows.
        /// Otherwise the rows already bound to the view are updated in place through index syncing.
        /// </summary>
        public void InitialConfig(System.Collections.Generic.List<Norrano.EasyTune.Common.TuningConfigData> newFrequencyConfigs, System.Collections.Generic.List<Norrano.EasyTune.Common.TuningConfigData> newVoltageConfigs)
        {
            if (this.FrequencyListView.ItemsSource == null || this.FrequencyConfigs.Count == 0)
            {
                this.InitialConfigEx(newFrequencyConfigs, newVoltageConfigs);
            }
            else
            {
                this.InitialConfigEx2(newFrequencyConfigs, newVoltageConfigs);
            }
        }

        /// <summary>
        /// Dispatches Reset, Apply and Default and ignores any other button type. Apply always
        /// copies current to active for frequency rows too. Default passes bIgnoreEditable as true,
        /// so every row returns to its default whether or not it is editable.
        /// </summary>
        public void ChangeConfig(CommandButtonTypes newCommandButtonType, bool bCheckIsEditable4Rest = true, bool bTriggerChangedEvent = true)
        {
            switch (newCommandButtonType)
            {
                case CommandButtonTypes.Reset:
                    this.ResetConfig(bCheckIsEditable4Rest, bTriggerChangedEvent);
                    break;

                case CommandButtonTypes.Apply:
                    this.ApplyConfig(true, bTriggerChangedEvent);
                    break;

                case CommandButtonTypes.Default:
                    this.ResetDefaultConfig(bTriggerChangedEvent, true);
                    break;
            }
        }

        /// <summary>
        /// Import and ImportInternal reload the rows and then raise Changed. The type is
        /// MemoryChanged when any editable row reports IsChanged, and Original otherwise. Reset
        /// only reloads and raises nothing. Any other button type does nothing.
        /// </summary>
        public void ChangeConfig(CommandButtonTypes newCommandButtonType, System.Collections.Generic.List<Norrano.EasyTune.Common.TuningConfigData> newConfigs)
        {
            OverclockConfigChangedTypes newChangeType = OverclockConfigChangedTypes.Original;
            switch (newCommandButtonType)
            {
                case CommandButtonTypes.Import:
                case CommandButtonTypes.ImportInternal:
                    this.InitialConfig(newConfigs);
                    if (this.IsChanged())
                    {
                        newChangeType = OverclockConfigChangedTypes.MemoryChanged;
                    }
                    this.OnChanged(newChangeType, newCommandButtonType);
                    break;

                case CommandButtonTypes.Reset:
                    this.InitialConfig(newConfigs);
                    break;
            }
        }

        /// <summary>
        /// True only when every row in both collections has CurrentIndex equal to DefaultIndex,
        /// editable or not. Voltage is checked first and a mismatch there returns at once. Null or
        /// empty collections count as default.
        /// </summary>
        public bool IsDefaultParameters()
        {
            bool isDefault = CheckDefault(this.VoltageConfigs);
            if (!isDefault)
            {
                return isDefault;
            }
            isDefault = CheckDefault(this.FrequencyConfigs);
            return isDefault;
        }

        /// <summary>
        /// True as soon as any editable row in either collection reports IsChanged; non-editable
        /// rows never count. Frequency rows are checked first.
        /// </summary>
        public bool IsChanged()
        {
            bool changed = CheckChange(this.FrequencyConfigs);
            if (changed)
            {
                return changed;
            }
            changed = CheckChange(this.VoltageConfigs);
            return changed;
        }

        /// <summary>
        /// Raises the event from this element so it bubbles up the tree. The None default marks a
        /// change that no command button caused, such as a combo box selection.
        /// </summary>
        internal void OnChanged(OverclockConfigChangedTypes newChangeType, CommandButtonTypes newCommandButtonType = CommandButtonTypes.None)
        {
            OverclockConfigurationChangedRoutedEventArgs e = new OverclockConfigurationChangedRoutedEventArgs(ChangedEvent, newChangeType, newCommandButtonType);
            base.RaiseEvent(e);
        }

        /// <summary>
        /// First-fill path. Frequency titles are localized in the incoming data before conversion,
        /// so the converted rows carry the localized text. The ItemsSource of each list is set only
        /// when it has rows and is still unbound, which keeps an existing binding in place.
        /// </summary>
        private void InitialConfigEx(System.Collections.Generic.List<Norrano.EasyTune.Common.TuningConfigData> newFrequencyConfigs, System.Collections.Generic.List<Norrano.EasyTune.Common.TuningConfigData> newVoltageConfigs)
        {
            ControlConfigDataCollection outControlConfigs = null;
            TuningConfigDataConverter converter = new TuningConfigDataConverter();
            outControlConfigs = this.FrequencyConfigs;
            // Runs before the converter so the titles it copies are already localized.
            this.RefreshTitle4FrequencyTuningConfigData(ref newFrequencyConfigs);
            converter.ToControlConfigData(ref newFrequencyConfigs, ref outControlConfigs);
            outControlConfigs = this.VoltageConfigs;
            converter.ToControlConfigData(ref newVoltageConfigs, ref outControlConfigs);
            // Collapses any list whose collection ended up empty.
            this.RefreshVisibility();
            if (this.FrequencyConfigs.Count > 0 && this.FrequencyListView.ItemsSource == null)
            {
                this.FrequencyListView.ItemsSource = this.FrequencyConfigs;
            }
            if (this.VoltageConfigs.Count > 0 && this.VoltageListView.ItemsSource == null)
            {
                this.VoltageListView.ItemsSource = this.VoltageConfigs;
            }
        }

        /// <summary>
        /// Refresh path. The new data is converted into a scratch collection and then synced into
        /// the bound collection with OverclockSyncData.SyncIndex, using the same flags for
        /// frequency and voltage. Unlike the first fill, this path neither relocalizes titles nor
        /// recomputes visibility.
        /// </summary>
        private void InitialConfigEx2(System.Collections.Generic.List<Norrano.EasyTune.Common.TuningConfigData> newFrequencyConfigs, System.Collections.Generic.List<Norrano.EasyTune.Common.TuningConfigData> newVoltageConfigs)
        {
            ControlConfigDataCollection outControlConfigs = null;
            ControlConfigDataCollection inOutControlConfigs = null;
            TuningConfigDataConverter converter = new TuningConfigDataConverter();
            outControlConfigs = this.FrequencyConfigs;
            inOutControlConfigs = new ControlConfigDataCollection();
            converter.ToControlConfigData(ref newFrequencyConfigs, ref inOutControlConfigs);
            OverclockSyncData.SyncIndex(inOutControlConfigs, outControlConfigs, true, false, false);
            outControlConfigs = this.VoltageConfigs;
            // The scratch collection is reused, so it is cleared first to keep frequency rows out
            // of the voltage conversion.
            inOutControlConfigs.Clear();
            converter.ToControlConfigData(ref newVoltageConfigs, ref inOutControlConfigs);
            OverclockSyncData.SyncIndex(inOutControlConfigs, outControlConfigs, true, false, false);
        }

        /// <summary>
        /// A list with zero rows is Collapsed and any other list is Visible.
        /// </summary>
        private void RefreshVisibility()
        {
            this.FrequencyListView.Visibility = ((this.FrequencyConfigs.Count <= 0) ? Visibility.Collapsed : Visibility.Visible);
            this.VoltageListView.Visibility = ((this.VoltageConfigs.Count <= 0) ? Visibility.Collapsed : Visibility.Visible);
        }

        /// <summary>
        /// Commits the selection. For example, an editable row with CurrentIndex 3 and ActiveIndex
        /// 1 ends with ActiveIndex 3. Non-editable rows are never touched, and frequency rows are
        /// committed only when bSyncActive4FrequencyConfigs is true. When an event is raised its
        /// type is always Original.
        /// </summary>
        private void ApplyConfig(bool bSyncActive4FrequencyConfigs, bool bTriggerChangedEvent = false)
        {
            CommandButtonTypes newCommandButtonType = CommandButtonTypes.Apply;
            OverclockConfigChangedTypes newChangeType = OverclockConfigChangedTypes.Original;

            for (int i = 0; i < this.FrequencyConfigs.Count; i++)
            {
                if (this.FrequencyConfigs[i].IsEditable)
                {
                    // Only differing values are written, so unchanged rows are left untouched.
                    if (bSyncActive4FrequencyConfigs && this.FrequencyConfigs[i].ActiveIndex != this.FrequencyConfigs[i].CurrentIndex)
                    {
                        this.FrequencyConfigs[i].ActiveIndex = this.FrequencyConfigs[i].CurrentIndex;
                    }
                }
            }
            for (int j = 0; j < this.VoltageConfigs.Count; j++)
            {
                if (this.VoltageConfigs[j].IsEditable && this.VoltageConfigs[j].ActiveIndex != this.VoltageConfigs[j].CurrentIndex)
                {
                    this.VoltageConfigs[j].ActiveIndex = this.VoltageConfigs[j].CurrentIndex;
                }
            }
            if (bTriggerChangedEvent)
            {
                this.OnChanged(newChangeType, newCommandButtonType);
            }
        }

        /// <summary>
        /// Reverts the selection to the applied value. When bCheckIsEditable is false, every row is
        /// reverted. Frequency rows take the ActiveIndex of the row at the same position in
        /// FrequencyOriginalConfigs when that collection has rows, and fall back to their own
        /// ActiveIndex otherwise. Voltage rows always use their own ActiveIndex.
        /// </summary>
        private void ResetConfig(bool bCheckIsEditable, bool bTriggerChangedEvent = false)
        {
            CommandButtonTypes newCommandButtonType = CommandButtonTypes.Reset;
            OverclockConfigChangedTypes newChangeType = OverclockConfigChangedTypes.Original;

            for (int i = 0; i < this.FrequencyConfigs.Count; i++)
            {
                if (!bCheckIsEditable || this.FrequencyConfigs[i].IsEditable)
                {
                    // For example, an editable row with CurrentIndex 5 whose matching original row
                    // has ActiveIndex 2 is set back to CurrentIndex 2.
                    if (this.FrequencyOriginalConfigs != null && this.FrequencyOriginalConfigs.Count > 0)
                    {
                        if (this.FrequencyConfigs[i].CurrentIndex != this.FrequencyOriginalConfigs[i].ActiveIndex)
                        {
                            this.FrequencyConfigs[i].CurrentIndex = this.FrequencyOriginalConfigs[i].ActiveIndex;
                        }
                    }
                    else if (this.FrequencyConfigs[i].CurrentIndex != this.FrequencyConfigs[i].ActiveIndex)
                    {
                        this.FrequencyConfigs[i].CurrentIndex = this.FrequencyConfigs[i].ActiveIndex;
                    }
                }
            }
            for (int j = 0; j < this.VoltageConfigs.Count; j++)
            {
                if (!bCheckIsEditable || this.VoltageConfigs[j].IsEditable)
                {
                    if (this.VoltageConfigs[j].CurrentIndex != this.VoltageConfigs[j].ActiveIndex)
                    {
                        this.VoltageConfigs[j].CurrentIndex = this.VoltageConfigs[j].ActiveIndex;
                    }
                }
            }
            if (bTriggerChangedEvent)
            {
                this.OnChanged(newChangeType, newCommandButtonType);
            }
        }

        /// <summary>
        /// Sets CurrentIndex to DefaultIndex on every row when bIgnoreEditable is true (the
        /// default), or on editable rows only otherwise. ActiveIndex is not touched, so the
        /// defaults still need an Apply to be committed.
        /// </summary>
        private void ResetDefaultConfig(bool bTriggerChangedEvent = false, bool bIgnoreEditable = true)
        {
            CommandButtonTypes newCommandButtonType = CommandButtonTypes.Default;
            OverclockConfigChangedTypes newChangeType = OverclockConfigChangedTypes.Original;

            for (int i = 0; i < this.FrequencyConfigs.Count; i++)
            {
                if (bIgnoreEditable || this.FrequencyConfigs[i].IsEditable)
                {
                    if (this.FrequencyConfigs[i].CurrentIndex != this.FrequencyConfigs[i].DefaultIndex)
                    {
                        this.FrequencyConfigs[i].CurrentIndex = this.FrequencyConfigs[i].DefaultIndex;
                    }
                }
            }
            for (int j = 0; j < this.VoltageConfigs.Count; j++)
            {
                if (bIgnoreEditable || this.VoltageConfigs[j].IsEditable)
                {
                    if (this.VoltageConfigs[j].CurrentIndex != this.VoltageConfigs[j].DefaultIndex)
                    {
                        this.VoltageConfigs[j].CurrentIndex = this.VoltageConfigs[j].DefaultIndex;
                    }
                }
            }
            // The event type comes from IsChanged after the reset, so selecting defaults can still
            // report MemoryChanged. The value is computed even when no event will be raised.
            if (this.IsChanged())
            {
                newChangeType = OverclockConfigChangedTypes.MemoryChanged;
            }
            if (bTriggerChangedEvent)
            {
                this.OnChanged(newChangeType, newCommandButtonType);
            }
        }

        /// <summary>
        /// Stops at the first row that is both editable and changed. An empty collection returns
        /// false. Unlike CheckDefault, it needs a non-null collection.
        /// </summary>
        private bool CheckChange(Norrano.EasyTune.Common.ControlConfigDataCollection targetConfigs)
        {
            bool changed = false;
            foreach (ControlConfigData data in targetConfigs)
            {
                if (data.IsEditable && data.IsChanged)
                {
                    changed = true;
                    break;
                }
            }
            return changed;
        }

        /// <summary>
        /// Compares DefaultIndex with CurrentIndex on every row, with no IsEditable filter. For
        /// example, rows with (default, current) of (0,0) and (2,1) return false at the second row.
        /// </summary>
        public bool CheckDefault(Norrano.EasyTune.Common.ControlConfigDataCollection targetConfigs)
        {
            bool isDefault = true;
            if (targetConfigs == null)
            {
                return isDefault;
            }
            if (targetConfigs.Count == 0)
            {
                return isDefault;
            }
            for (int i = 0; i < targetConfigs.Count; i++)
            {
                if (targetConfigs[i].DefaultIndex != targetConfigs[i].CurrentIndex)
                {
                    isDefault = false;
                    break;
                }
            }
            return isDefault;
        }

        /// <summary>
        /// Gets the localized memory text table from CulturesHelper for this panel. It then maps
        /// each entry's ApplicationId to a key and overwrites Title when the table has that key.
        /// Entries with a blank key or no matching entry keep their title, and an empty table
        /// changes nothing.
        /// </summary>
        private void RefreshTitle4FrequencyTuningConfigData(ref System.Collections.Generic.List<TuningConfigData> targetConfigs)
        {
            System.Collections.Generic.Dictionary<string, string> keyValuePairs = null;
            string key = string.Empty;
            string title = string.Empty;
            if ((targetConfigs != null) && (targetConfigs.Count != 0))
            {
                keyValuePairs = new System.Collections.Generic.Dictionary<string, string>();
                CulturesHelper.GetOverclockMemoryText(this, ref keyValuePairs);
                if (keyValuePairs.Count != 0)
                {
                    foreach (TuningConfigData data in targetConfigs)
                    {
                        key = CulturesHelper.ToOverclockMemoryKeyString(data.ApplicationId);
                        // Blank keys are skipped before the dictionary lookup.
                        if (((!string.IsNullOrEmpty(key) && !string.IsNullOrWhiteSpace(key)) && keyValuePairs.TryGetValue(key, out title)))
                        {
                            data.Title = title;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same ApplicationId-to-title lookup to the rows already built. A null or
        /// empty table does nothing. Otherwise the list is bound to FrequencyConfigs afterwards
        /// even if it was unbound before, which changes which path InitialConfig takes next time.
        /// </summary>
        private void RefreshTitle4FrequencyListView(System.Collections.Generic.Dictionary<string, string> keyValuePairs)
        {
            string key = string.Empty;
            string title = string.Empty;
            if (keyValuePairs != null)
            {
                if (keyValuePairs.Count != 0)
                {
                    if (this.FrequencyListView.ItemsSource != null)
                    {
                        // Detaching before the titles change and reattaching afterwards makes the
                        // list view rebuild its item containers from the rows. That also unloads
                        // and reloads each row, which re-runs the handler wiring in
                        // ListViewItem_Loaded and ListViewItem_Unloaded.
                        this.FrequencyListView.ItemsSource = null;
                    }
                    foreach (ControlConfigData data in this.FrequencyConfigs)
                    {
                        key = CulturesHelper.ToOverclockMemoryKeyString(data.ApplicationId);
                        if (((!string.IsNullOrEmpty(key) && !string.IsNullOrWhiteSpace(key)) && keyValuePairs.TryGetValue(key, out title)))
                        {
                            data.Title = title;
                        }
                    }
                    this.FrequencyListView.ItemsSource = this.FrequencyConfigs;
                }
            }
        }

        /// <summary>
        /// A null or whitespace locale is ignored. The locale string itself is not passed on;
        /// CulturesHelper is given this panel to find the text table. Only the header and the
        /// frequency titles are refreshed from that table.
        /// </summary>
        private void HandleOnLocaleNameChangedChanged(string newLocaleName)
        {
            System.Collections.Generic.Dictionary<string, string> keyValuePairs = null;
            string key = string.Empty;
            string header = string.Empty;

            if (!string.IsNullOrEmpty(newLocaleName) && !string.IsNullOrWhiteSpace(newLocaleName))
            {
                keyValuePairs = new System.Collections.Generic.Dictionary<string, string>();
                CulturesHelper.GetOverclockMemoryText(this, ref keyValuePairs);
                if (keyValuePairs.Count != 0)
                {
                    // Lookup key for the header text; if it is missing, Header keeps its current
                    // value.
                    key = "PERFORMANCE_CATEGORY_MEMORY";
                    if (keyValuePairs.TryGetValue(key, out header))
                    {
                        this.Header = header;
                    }
                    this.RefreshTitle4FrequencyListView(keyValuePairs);
                }
            }
        }

        /// <summary>
        /// Only flips the flag; nothing else happens on load.
        /// </summary>
        private void OverclockDdrTuningPanel_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.HasLoaded)
            {
                this.HasLoaded = true;
            }
        }

        private void OverclockDdrTuningPanel_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// When a row container loads, VisualControlHelper finds a ComboBox in its visual tree.
        /// That combo box gets the frequency or voltage selection handler according to the row's
        /// type. Rows of other types, such as FrequencyMemoryMultiplier, get no handler, so their
        /// selection changes raise no event.
        /// </summary>
        private void ListViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            ListViewItem item = null;
            Norrano.EasyTune.Common.ControlConfigData dataContext = null;
            ComboBox visualChild = null;

            item = sender as ListViewItem;
            if (item != null)
            {
                dataContext = item.DataContext as ControlConfigData;
                if (dataContext != null)
                {
                    switch (dataContext.Type)
                    {
                        case Norrano.EasyTune.Common.TuningConfigDataType.FrequencyMemory:
                            visualChild = VisualControlHelper.GetVisualChild<ComboBox>(item);
                            if (visualChild != null)
                            {
                                visualChild.SelectionChanged += new SelectionChangedEventHandler(this.FrequencyComboBox_SelectionChanged);
                            }
                            break;

                        case Norrano.EasyTune.Common.TuningConfigDataType.VoltageMemory:
                            visualChild = VisualControlHelper.GetVisualChild<ComboBox>(item);
                            if (visualChild != null)
                            {
                                visualChild.SelectionChanged += new SelectionChangedEventHandler(this.VoltageComboBox_SelectionChanged);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors ListViewItem_Loaded. Removing with a newly created delegate works because
        /// delegates compare equal when their target and method match, so the handler added on load
        /// is the one removed.
        /// </summary>
        private void ListViewItem_Unloaded(object sender, RoutedEventArgs e)
        {
            ListViewItem item = null;
            Norrano.EasyTune.Common.ControlConfigData dataContext = null;
            ComboBox visualChild = null;

            item = sender as ListViewItem;
            if (item != null)
            {
                dataContext = item.DataContext as ControlConfigData;
                if (dataContext != null)
                {
                    if (dataContext.Type == Norrano.EasyTune.Common.TuningConfigDataType.VoltageMemory)
                    {
                        visualChild = VisualControlHelper.GetVisualChild<ComboBox>(item);
                        if (visualChild != null)
                        {
                            visualChild.SelectionChanged -= new SelectionChangedEventHandler(this.VoltageComboBox_SelectionChanged);
                        }
                    }
                    if (dataContext.Type == Norrano.EasyTune.Common.TuningConfigDataType.FrequencyMemory)
                    {
                        visualChild = VisualControlHelper.GetVisualChild<ComboBox>(item);
                        if (visualChild != null)
                        {
                            visualChild.SelectionChanged -= new SelectionChangedEventHandler(this.FrequencyComboBox_SelectionChanged);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ignored while the panel is disabled. Only frequency rows are checked, so the event
        /// reports MemoryChanged when an editable frequency row has changed and Original otherwise,
        /// whatever the voltage rows hold.
        /// </summary>
        private void FrequencyComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OverclockConfigChangedTypes newChangeType = OverclockConfigChangedTypes.Original;

            if (sender is ComboBox)
            {
                if (this.IsEnabled)
                {
                    if (this.CheckChange(this.FrequencyConfigs))
                    {
                        newChangeType = OverclockConfigChangedTypes.MemoryChanged;
                    }
                    this.OnChanged(newChangeType, CommandButtonTypes.None);
                }
            }
        }

        /// <summary>
        /// Voltage counterpart of the frequency handler. Only the voltage rows decide whether
        /// MemoryChanged or Original is reported.
        /// </summary>
        private void VoltageComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OverclockConfigChangedTypes newChangeType = OverclockConfigChangedTypes.Original;

            if (sender is ComboBox)
            {
                if (this.IsEnabled)
                {
                    if (this.CheckChange(this.VoltageConfigs))
                    {
                        newChangeType = OverclockConfigChangedTypes.MemoryChanged;
                    }
                    this.OnChanged(newChangeType, CommandButtonTypes.None);
                }
            }
        }

        /// <summary>
        /// Static property-changed callback that forwards the new locale to the panel instance.
        /// Exceptions from localization are caught and discarded, so they never propagate out of
        /// the LocaleName setter.
        /// </summary>
        private static void OnLocaleNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockDdrTuningPanel panel = obj as OverclockDdrTuningPanel;
            if (panel != null)
            {
                try
                {
                    panel.HandleOnLocaleNameChangedChanged((string) args.NewValue);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
