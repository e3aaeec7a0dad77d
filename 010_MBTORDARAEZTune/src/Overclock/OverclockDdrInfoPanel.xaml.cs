/*
 * Displays details of one memory module at a time (serial number, type, size, maximum bandwidth,
 * maker and date) in a WPF user control, with a slot combo box choosing which entry of the Infos
 * list is shown. Assigning a new Infos list rebuilds SlotIndexTable with one index string per
 * entry and selects the first slot if nothing is selected. The selection change handler then
 * copies that entry's fields into the value properties, or resets them to "N/A". Title properties
 * start as English defaults and are replaced from a localized text dictionary whenever LocaleName
 * changes. All change callbacks are static and forward to instance handlers, and they run only
 * when a property receives a new value, not when an existing collection is edited in place.
 */
using Norrano.EnvironmentControl.Common.Mainboard;
using MB.TORDARA.EZTune.Languages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MB.TORDARA.EZTune.Overclock
{
    public partial class OverclockDdrInfoPanel : UserControl
    {
        #region Dependency Properties
        #region Header
        /// <summary>
        /// Each title/value pair below is a string dependency property whose static field is
        /// registered in the static constructor; titles default to English labels and values to
        /// "N/A".
        /// </summary>
        public static readonly DependencyProperty HeaderProperty;
        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
        #endregion

        #region SlotTitle
        public static readonly DependencyProperty SlotTitleProperty;
        public string SlotTitle
        {
            get { return (string)GetValue(SlotTitleProperty); }
            set { SetValue(SlotTitleProperty, value); }
        }
        #endregion
        #region SlotValue
        public static readonly DependencyProperty SlotValueProperty;
        public string SlotValue
        {
            get { return (string)GetValue(SlotValueProperty); }
            set { SetValue(SlotValueProperty, value); }
        }
        #endregion

        #region SerialNumberTitle
        public static readonly DependencyProperty SerialNumberTitleProperty;
        public string SerialNumberTitle
        {
            get { return (string)GetValue(SerialNumberTitleProperty); }
            set { SetValue(SerialNumberTitleProperty, value); }
        }
        #endregion
        #region SerialNumberValue
        public static readonly DependencyProperty SerialNumberValueProperty;
        public string SerialNumberValue
        {
            get { return (string)GetValue(SerialNumberValueProperty); }
            set { SetValue(SerialNumberValueProperty, value); }
        }
        #endregion

        #region TypeTitle
        public static readonly DependencyProperty TypeTitleProperty;
        public string TypeTitle
        {
            get { return (string)GetValue(TypeTitleProperty); }
            set { SetValue(TypeTitleProperty, value); }
        }
        #endregion
        #region TypeValue
        public static readonly DependencyProperty TypeValueProperty;
        public string TypeValue
        {
            get { return (string)GetValue(TypeValueProperty); }
            set { SetValue(TypeValueProperty, value); }
        }
        #endregion

        #region ModuleSizeTitle
        public static readonly DependencyProperty ModuleSizeTitleProperty;
        public string ModuleSizeTitle
        {
            get { return (string)GetValue(ModuleSizeTitleProperty); }
            set { SetValue(ModuleSizeTitleProperty, value); }
        }
        #endregion
        #region ModuleSizeValue
        public static readonly DependencyProperty ModuleSizeValueProperty;
        public string ModuleSizeValue
        {
            get { return (string)GetValue(ModuleSizeValueProperty); }
            set { SetValue(ModuleSizeValueProperty, value); }
        }
        #endregion

        #region MaxBandwidthTitle
        public static readonly DependencyProperty MaxBandwidthTitleProperty;
        public string MaxBandwidthTitle
        {
            get { return (string)GetValue(MaxBandwidthTitleProperty); }
            set { SetValue(MaxBandwidthTitleProperty, value); }
        }
        #endregion
        #region MaxBandwidthValue
        public static readonly DependencyProperty MaxBandwidthValueProperty;
        public string MaxBandwidthValue
        {
            get { return (string)GetValue(MaxBandwidthValueProperty); }
            set { SetValue(MaxBandwidthValueProperty, value); }
        }
        #endregion

        #region ManufactureTitle
        public static readonly DependencyProperty ManufactureTitleProperty;
        public string ManufactureTitle
        {
            get { return (string)GetValue(ManufactureTitleProperty); }
            set { SetValue(ManufactureTitleProperty, value); }
        }
        #endregion
        #region ManufactureValue
        public static readonly DependencyProperty ManufactureValueProperty;
        public string ManufactureValue
        {
            get { return (string)GetValue(ManufactureValueProperty); }
            set { SetValue(ManufactureValueProperty, value); }
        }
        #endregion

        #region ManufactureDateTitle
        public static readonly DependencyProperty ManufactureDateTitleProperty;
        public string ManufactureDateTitle
        {
            get { return (string)GetValue(ManufactureDateTitleProperty); }
            set { SetValue(ManufactureDateTitleProperty, value); }
        }
        #endregion
        #region ManufactureDateValue
        public static readonly DependencyProperty ManufactureDateValueProperty;
        public string ManufactureDateValue
        {
            get { return (string)GetValue(ManufactureDateValueProperty); }
            set { SetValue(ManufactureDateValueProperty, value); }
        }
        #endregion

        #region SlotIndexTable
        /// <summary>
        /// Holds the slot index strings "0" to "n-1" built from Infos; only replacing the whole
        /// collection invokes OnSlotIndexTableChanged, while adding or clearing its items does not.
        /// </summary>
        public static readonly DependencyProperty SlotIndexTableProperty;

        public ObservableCollection<string> SlotIndexTable
        {
            get { return (ObservableCollection<string>)GetValue(SlotIndexTableProperty); }
            set
            {
                SetValue(SlotIndexTableProperty, value);
            }
        }
        #endregion
        #region Infos
        /// <summary>
        /// Replacing this with a new list reruns HandleOnInfosChanged; adding modules to the
        /// current list in place does not rebuild the slot table.
        /// </summary>
        public static readonly DependencyProperty InfosProperty;
        #endregion
        public List<MemoryInfo> Infos
        {
            get { return (List<MemoryInfo>)GetValue(InfosProperty); }
            set
            {
                SetValue(InfosProperty, value);
            }
        }

        #region LocaleName
        /// <summary>
        /// Culture name whose change reloads every title text through
        /// HandleOnLocaleNameChangedChanged.
        /// </summary>
        public static readonly DependencyProperty LocaleNameProperty;
        public string LocaleName
        {
            get { return (string)GetValue(LocaleNameProperty); }
            set
            {
                SetValue(LocaleNameProperty, value);
            }
        }
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Registers every dependency property once for the type; only Infos, SlotIndexTable and
        /// LocaleName have change callbacks, so setting a title or value property has no further
        /// effect inside this class.
        /// </summary>
        static OverclockDdrInfoPanel()
        {
            HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(OverclockDdrInfoPanel), new PropertyMetadata("Memory - SPD"));
            SlotTitleProperty = DependencyProperty.Register("SlotTitle", typeof(string), typeof(OverclockDdrInfoPanel), new PropertyMetadata("Slot"));
            SlotValueProperty = DependencyProperty.Register("SlotValue", typeof(string), typeof(OverclockDdrInfoPanel), new PropertyMetadata("N/A"));
            SerialNumberTitleProperty = DependencyProperty.Register("SerialNumberTitle", typeof(string), typeof(OverclockDdrInfoPanel), new PropertyMetadata("Serial Number"));
            SerialNumberValueProperty = DependencyProperty.Register("SerialNumberValue", typeof(string), typeof(OverclockDdrInfoPanel), new PropertyMetadata("N/A"));
            TypeTitleProperty = DependencyProperty.Register("TypeTitle", typeof(string), typeof(OverclockDdrInfoPanel), new PropertyMetadata("Type"));
            TypeValueProperty = DependencyProperty.Register("TypeValue", typeof(string), typeof(OverclockDdrInfoPanel), new PropertyMetadata("N/A"));
            ModuleSizeTitleProperty = DependencyProperty.Register("ModuleSizeTitle", typeof(string), typeof(OverclockDdrInfoPanel), new PropertyMetadata("Module Size"));
            ModuleSizeValueProperty = DependencyProperty.Register("ModuleSizeValue", typeof(string), typeof(OverclockDdrInfoPanel), new PropertyMetadata("N/A"));
            MaxBandwidthTitleProperty = DependencyProperty.Register("MaxBandwidthTitle", typeof(string), typeof(OverclockDdrInfoPanel), new PropertyMetadata("Max. Bandwidth"));
            MaxBandwidthValueProperty = DependencyProperty.Register("MaxBandwidthValue", typeof(string), typeof(OverclockDdrInfoPanel), new PropertyMetadata("N/A"));
            ManufactureTitleProperty = DependencyProperty.Register("ManufactureTitle", typeof(string), typeof(OverclockDdrInfoPanel), new PropertyMetadata("Manufacture"));
            ManufactureValueProperty = DependencyProperty.Register("ManufactureValue", typeof(string), typeof(OverclockDdrInfoPanel), new PropertyMetadata("N/A"));
            ManufactureDateTitleProperty = DependencyProperty.Register("ManufactureDateTitle", typeof(string), typeof(OverclockDdrInfoPanel), new PropertyMetadata("Manufacture Date"));
            ManufactureDateValueProperty = DependencyProperty.Register("ManufactureDateValue", typeof(string), typeof(OverclockDdrInfoPanel), new PropertyMetadata("N/A"));
            // Defaults to null, so the callback first runs when the instance constructor assigns
            // an empty list.
            InfosProperty = DependencyProperty.Register("Infos", typeof(List<MemoryInfo>), typeof(OverclockDdrInfoPanel),
                                            new PropertyMetadata(null, OnInfosChanged));
            SlotIndexTableProperty = DependencyProperty.Register("SlotIndexTable", typeof(ObservableCollection<string>), typeof(OverclockDdrInfoPanel),
                                            new PropertyMetadata(null, OnSlotIndexTableChanged));
            // The callback runs only when the effective value changes, so the English default
            // titles stay until LocaleName receives a value other than "en-US".
            LocaleNameProperty = DependencyProperty.Register("LocaleName", typeof(string), typeof(OverclockDdrInfoPanel), new PropertyMetadata("en-US", OnLocaleNameChanged));
        }
        public OverclockDdrInfoPanel()
        {
            this.InitializeComponent();

            // In the designer the control stops after loading its XAML, leaving Infos and
            // SlotIndexTable null and no Loaded or Unloaded handlers attached.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            //Initial Infos, and SlotIndexTable object.
            Infos = new List<MemoryInfo>();
            // Order matters: Infos was assigned first while SlotIndexTable was still null, so
            // HandleOnInfosChanged returned right after its combo box step. This assignment then
            // runs HandleOnSlotIndexTableChanged with an empty table, which sets the selection to
            // -1.
            SlotIndexTable = new ObservableCollection<string>();
            this.Loaded += OverclockDdrInfoPanel_Loaded;
            this.Unloaded += OverclockDdrInfoPanel_Unloaded;
        }
        #endregion

        #region Auxiliary functions
        /// <summary>
        /// True when Infos has no entries; expects Infos to be non-null.
        /// </summary>
        bool CheckInfoEmpty()
        {
            return Infos.Count == 0;
        }

        /// <summary>
        /// Clear all of the DDR information values to N/A.
        /// </summary>
        void ClearValue()
        {
            // Only the module value fields are reset; SlotValue, every title and the date row's
            // visibility keep their current state.
            SerialNumberValue = "N/A";
            TypeValue = "N/A";
            ModuleSizeValue = "N/A";
            MaxBandwidthValue = "N/A";
            ManufactureValue = "N/A";
            ManufactureDateValue = "N/A";
        }

        /// <summary>
        /// Refresh the views of all values to assigned slot index.
        /// </summary>
        /// <param name="newSlotIndex">The new slot DDR information</param>
        void RefreshValue(int newSlotIndex)
        {
            //Default value of visibility for manufature date is visible.
            Visibility newVisibility = Visibility.Visible;
            // An index outside 0 to Infos.Count-1 resets all values to "N/A" and leaves
            // ManufactureDateGrid's visibility as it was. For example, index 2 with two modules is
            // out of range.
            if (newSlotIndex < 0 || newSlotIndex >= Infos.Count)
            {
                //slotindex outflow need clear all of value
                ClearValue();
                return;
            }

            // Fields are copied as given, with no "N/A" substitution, so an empty field in
            // MemoryInfo stays empty here.
            SerialNumberValue = Infos[newSlotIndex].SerialNumber;
            TypeValue = Infos[newSlotIndex].Type;
            ModuleSizeValue = Infos[newSlotIndex].Capacity;
            MaxBandwidthValue = Infos[newSlotIndex].MaxFrequency;
            ManufactureValue = Infos[newSlotIndex].Manufacture;
            ManufactureDateValue = Infos[newSlotIndex].Date;

            //Visible/Collapsed only needed to see the Manufacture Date, and let all other infomation is visible.
            if (string.IsNullOrEmpty(Infos[newSlotIndex].Date) || string.IsNullOrWhiteSpace(Infos[newSlotIndex].Date))
            {
                // A null, empty or whitespace-only Date collapses the date row. Any other Date
                // keeps the default Visible, so switching to a slot with a date shows the row
                // again.
                newVisibility = System.Windows.Visibility.Collapsed;
            }
            // Writes the grid's visibility only when it actually differs from the computed value.
            if (ManufactureDateGrid.Visibility != newVisibility) ManufactureDateGrid.Visibility = newVisibility;
        }


        /// <summary>
        /// An empty table clears the combo box selection. A non-empty table gets slot 0 selected
        /// only when nothing was selected, so an existing selection is left alone. Expects a
        /// non-null table.
        /// </summary>
        void HandleOnSlotIndexTableChanged(ObservableCollection<string> newIndexTable)
        {
            if (newIndexTable.Count == 0)
            {
                SlotComboBox.SelectedIndex = -1;
                return;
            }
            if (SlotComboBox.SelectedIndex == -1)
            {
                SlotComboBox.SelectedIndex = 0;
            }
        }
        void HandleOnInfosChanged(List<MemoryInfo> newMemoryInfos)
        {
            // Empties the combo box's own Items collection before the slot table is rebuilt.
            if (SlotComboBox.Items.Count > 0) SlotComboBox.Items.Clear();
            // Without a table nothing more happens; this is the path taken during construction,
            // when Infos is set before SlotIndexTable.
            if (SlotIndexTable == null) return;
            // The table is cleared and refilled in place, which does not raise
            // OnSlotIndexTableChanged.
            if (SlotIndexTable.Count > 0) SlotIndexTable.Clear();
            for (int i = 0; i < newMemoryInfos.Count; ++i)
            {
                // One entry per module, by position: three modules give "0", "1" and "2".
                SlotIndexTable.Add(i.ToString());
            }

            //Prepare index - 0 to combo box - Slot.
            if (SlotIndexTable.Count > 0 && SlotComboBox.SelectedIndex == -1)
            {
                // Setting SelectedIndex to 0 raises the combo box's SelectionChanged, through
                // which the first module's values can be shown. An existing non-negative selection
                // is not changed here.
                SlotComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Ignores null, empty or whitespace-only names. The helper is given this control and a
        /// dictionary from text keys to localized strings, and each title is replaced only when its
        /// key is present, so titles with missing keys keep their previous text.
        /// </summary>
        void HandleOnLocaleNameChangedChanged(string newLocaleName)
        {
            if (string.IsNullOrEmpty(newLocaleName) || string.IsNullOrWhiteSpace(newLocaleName)) return;
            Dictionary<string, string> localeDic = null;
            localeDic = new Dictionary<string, string>();
            CulturesHelper.GetPerformanceDdrInfoText(this, ref localeDic);
            // After the helper call, an empty dictionary leaves every title unchanged.
            if (localeDic.Count == 0) return;
            string source = "";
            string target = string.Empty;
            source = "PERFORMANCE_CATEGORY_MEMORY_SPD";
            // PERFORMANCE_CATEGORY_MEMORY_SPD maps to Header; each PERFORMANCE_TITLE_DDR_* key
            // that follows maps to exactly one title property.
            if (localeDic.TryGetValue(source, out target)) { Header = target; }
            source = "PERFORMANCE_TITLE_DDR_SLOT";
            if (localeDic.TryGetValue(source, out target)) { SlotTitle = target; }
            source = "PERFORMANCE_TITLE_DDR_SN";
            if (localeDic.TryGetValue(source, out target)) { SerialNumberTitle = target; }
            source = "PERFORMANCE_TITLE_DDR_TYPE";
            if (localeDic.TryGetValue(source, out target)) { TypeTitle = target; }
            source = "PERFORMANCE_TITLE_DDR_SIZE";
            if (localeDic.TryGetValue(source, out target)) { ModuleSizeTitle = target; }
            source = "PERFORMANCE_TITLE_DDR_MAX_BANDWIDTH";
            if (localeDic.TryGetValue(source, out target)) { MaxBandwidthTitle = target; }
            source = "PERFORMANCE_TITLE_DDR_MANUFACTURE";
            if (localeDic.TryGetValue(source, out target)) { ManufactureTitle = target; }
            source = "PERFORMANCE_TITLE_DDR_MANUFACTURE_DATE";
            if (localeDic.TryGetValue(source, out target)) { ManufactureDateTitle = target; }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handle while DDR Information control is loaded.
        /// </summary>
        /// <param name="sender">source of corresponding event</param>
        /// <param name="e">arguments of RouterEvent</param>
        private void OverclockDdrInfoPanel_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void OverclockDdrInfoPanel_Unloaded(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Acts only when the sender is a ComboBox. A selection of -1, as after an empty slot
        /// table, resets the values. Any non-negative index goes to RefreshValue, which itself
        /// handles indexes beyond the end of Infos.
        /// </summary>
        private void SlotComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null) return;
            if (comboBox.SelectedIndex >= 0)
            {
                RefreshValue(comboBox.SelectedIndex);
            }
            else
            {
                ClearValue();
            }
        }
        #endregion

        #region Dependency properties handler
        /// <summary>
        /// The handler of property changed on SlotIndexTable
        /// </summary>
        /// <param name="obj">The dependency object of changing.</param>
        /// <param name="args">The event args.</param>
        private static void OnSlotIndexTableChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Ignores objects that are not this control and forwards the new collection to the
            // instance handler.
            OverclockDdrInfoPanel control = obj as OverclockDdrInfoPanel;
            if (control == null) return;
            ObservableCollection<string> newIndexTable = (ObservableCollection<string>)args.NewValue;
            control.HandleOnSlotIndexTableChanged(newIndexTable);
        }
        /// <summary>
        /// The handler of property changed on Infos
        /// </summary>
        /// <param name="obj">The dependency object of changing.</param>
        /// <param name="args">The event args.</param>
        private static void OnInfosChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockDdrInfoPanel control = obj as OverclockDdrInfoPanel;
            if (control == null) return;
            // Forwards the new list to the instance handler, which rebuilds the slot table from
            // its length.
            List<MemoryInfo> newMemoryInfos = (List<MemoryInfo>)args.NewValue;
            control.HandleOnInfosChanged(newMemoryInfos);
        }

        /// <summary>
        /// The handler of property changed on LocaleName
        /// </summary>
        /// <param name="obj">The dependency object of changing.</param>
        /// <param name="args">The event args.</param>
        private static void OnLocaleNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockDdrInfoPanel control = obj as OverclockDdrInfoPanel;
            if (control == null) return;
            // Any exception from reading the new name, the locale lookup or the title updates is
            // caught and ignored. Titles set before the failure keep their new text, and the rest
            // keep their old text.
            try
            {
                string newLocaleName = (string)args.NewValue;
                control.HandleOnLocaleNameChangedChanged(newLocaleName);
            }
            catch { }
        }
        #endregion
    }
}
