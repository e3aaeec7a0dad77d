/*
 * Implements a WPF user control that lists profile entries (ICFileInfoIndex items) in an inner
 * combo box and offers edit, add, remove, import and export actions, each reported to the host as
 * a bubbling routed event carrying the affected items or a path chosen in a file dialog.
 * Configurations is backed by m_fileInfoIndexTable, which is also the combo box's ItemsSource, and
 * the handlers keep IsSelected on the real entries in step with the combo selection. When
 * IsEnabledAddButton turns on, a dummy entry is appended to the list; picking it inserts a new
 * entry copied from the previously selected profile just before the dummy, selects it and opens an
 * inline description editor. The editor's Tag records whether a commit adds or renames: Enter
 * commits directly, while keyboard focus loss and left clicks in the hosting window are turned
 * into LostFocus events on the editor. Every dependency property callback forwards to an instance
 * Handle method and swallows any exception it throws.
 */
namespace MB.TORDARA
{
    using Norrano.IC.Profile;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using MB.TORDARA.Languages;

    /// <summary>
    /// ProfileComboBox.xaml 的互動邏輯
    /// </summary>
    public partial class ProfileComboBox : UserControl
    {
        /// <summary>
        /// Fallback text for the dummy ADD entry and the default of AddButtonContent;
        /// HandleOnIsEnabledAddButtonChanged keeps it when AddButtonContent is null or whitespace.
        /// </summary>
        private const string TXT_ADD_DOT3 = "ADD...";
        /// <summary>
        /// Backing list for Configurations and the combo box's ItemsSource. The getter reads this
        /// field rather than the dependency property, so both the setter and
        /// OnConfigurationsChanged write it. It stays null in design mode, because the constructor
        /// returns before creating it.
        /// </summary>
        private ObservableCollection<ICFileInfoIndex> m_fileInfoIndexTable;

        /// <summary>
        /// 選用了另一個 Profile 組態。
        /// </summary>
        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof(SelectionChangedEventHandler), typeof(ProfileComboBox));

        /// <summary>
        /// 觸發匯出動作。
        /// </summary>
        public static readonly RoutedEvent ExportButtonClickEvent = EventManager.RegisterRoutedEvent("ExportButtonClick", RoutingStrategy.Bubble, typeof(ProfileExportButtonClickRoutedEventHandler), typeof(ProfileComboBox));

        /// <summary>
        /// 觸發匯入動作。
        /// </summary>
        public static readonly RoutedEvent ImportButtonClickEvent = EventManager.RegisterRoutedEvent("ImportButtonClick", RoutingStrategy.Bubble, typeof(ProfileImportButtonClickRoutedEventHandler), typeof(ProfileComboBox));

        /// <summary>
        /// 觸發編輯動作。
        /// </summary>
        public static readonly RoutedEvent EditButtonClickEvent = EventManager.RegisterRoutedEvent("EditButtonClick", RoutingStrategy.Bubble, typeof(ProfileEditButtonClickRoutedEventHandler), typeof(ProfileComboBox));

        /// <summary>
        /// 觸發加入新的 Profile 組態的動作。
        /// </summary>
        public static readonly RoutedEvent AddButtonClickEvent = EventManager.RegisterRoutedEvent("AddButtonClick", RoutingStrategy.Bubble, typeof(ProfileAddButtonClickRoutedEventHandler), typeof(ProfileComboBox));

        /// <summary>
        /// 觸發刪除指定 Profile 組態的動作。
        /// </summary>
        public static readonly RoutedEvent RemoveButtonClickEvent = EventManager.RegisterRoutedEvent("RemoveButtonClick", RoutingStrategy.Bubble, typeof(ProfileRemoveButtonClickRoutedEventHandler), typeof(ProfileComboBox));

        /// <summary>
        /// Identifies the <see cref="HeaderProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(ProfileComboBox), new PropertyMetadata("Profiles"));

        /// <summary>
        /// Identifies the <see cref="PrefixToFileNameProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PrefixToFileNameProperty = DependencyProperty.Register("PrefixToFileName", typeof(string), typeof(ProfileComboBox), new PropertyMetadata("FAN"));

        /// <summary>
        /// 檔案型態的副檔名。
        /// </summary>
        public static readonly DependencyProperty DefaultExtProperty = DependencyProperty.Register("DefaultExt", typeof(string), typeof(ProfileComboBox), new PropertyMetadata(".xml"));

        /// <summary>
        /// 檔案型態的支援清單。
        /// </summary>
        public static readonly DependencyProperty FilterProperty = DependencyProperty.Register("Filter", typeof(string), typeof(ProfileComboBox), new PropertyMetadata("XML documents (.xml)|*.xml"));

        /// <summary>
        /// Identifies the <see cref="IsEnabledEditButtonProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsEnabledEditButtonProperty = DependencyProperty.Register("IsEnabledEditButton", typeof(bool), typeof(ProfileComboBox), new PropertyMetadata(true));

        /// <summary>
        /// Identifies the <see cref="IsEnabledExportButtonProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsEnabledExportButtonProperty = DependencyProperty.Register("IsEnabledExportButton", typeof(bool), typeof(ProfileComboBox), new PropertyMetadata(true));

        /// <summary>
        /// 啟用/禁止 ADD 按鈕。
        /// </summary>
        public static readonly DependencyProperty IsEnabledAddButtonProperty = DependencyProperty.Register("IsEnabledAddButton", typeof(bool), typeof(ProfileComboBox), new PropertyMetadata(false, OnIsEnabledAddButtonChanged));

        /// <summary>
        /// ADD 按鈕的顯示內容。
        /// </summary>
        public static readonly DependencyProperty AddButtonContentProperty = DependencyProperty.Register("AddButtonContent", typeof(string), typeof(ProfileComboBox), new PropertyMetadata(TXT_ADD_DOT3, OnAddButtonContentChanged));

        /// <summary>
        /// 允許對編輯方塊進行焦點為零的綁定。
        /// </summary>
        public static readonly DependencyProperty BindOnLostKeyboardFocusProperty = DependencyProperty.Register("BindOnLostKeyboardFocus", typeof(bool), typeof(ProfileComboBox), new PropertyMetadata(false, OnBindOnLostKeyboardFocusChanged));

        /// <summary>
        /// Identifies the <see cref="Configurations"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ConfigurationsProperty = DependencyProperty.Register("Configurations", typeof(ObservableCollection<ICFileInfoIndex>), typeof(ProfileComboBox), new PropertyMetadata(null, OnConfigurationsChanged));

        /// <summary>
        /// Identifies the <see cref="LocaleNameProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LocaleNameProperty = DependencyProperty.Register("LocaleName", typeof(string), typeof(ProfileComboBox), new PropertyMetadata("en-US", OnLocaleNameChanged));

        /// <summary>
        /// 初始化 <see cref="ProfileComboBox"/> 實例。
        /// </summary>
        public ProfileComboBox() : base()
        {
            // This call is required by the designer.
            InitializeComponent();
            // In the designer the constructor stops here, so no list, input method setting or
            // handler is set up and Configurations reads null.
            if (DesignerProperties.GetIsInDesignMode(this) == true)
            {
                return;
            }

            // Starts with an empty list, so Configurations is not null at run time until a caller
            // assigns null.
            m_fileInfoIndexTable = new ObservableCollection<ICFileInfoIndex>();
            // The list becomes ItemsSource only when the markup has not already given the combo
            // box one.
            if (this.SelectionComboBox.ItemsSource == null)
            {
                this.SelectionComboBox.ItemsSource = m_fileInfoIndexTable;
            }

            #region Disable Chinese Input
            // Turns the input method off for the description box, so typed keys reach it directly
            // without composition.
            InputMethod.SetIsInputMethodEnabled(this.EditDescriptionTextBox, false);
            InputMethod.SetPreferredImeState(this.EditDescriptionTextBox, InputMethodState.Off);
            #endregion

            //Add the event handler explicitly
            this.EditDescriptionTextBox.MaxLength = 20;
            // The property defaults to false, so this change runs
            // OnBindOnLostKeyboardFocusChanged, which attaches
            // EditDescriptionTextBox2_LostKeyboardFocus to the description box. Setting true again
            // later attaches nothing more, because an unchanged value raises no callback.
            this.BindOnLostKeyboardFocus = true;
            this.Loaded += ProfileComboBox_Loaded;
            this.Unloaded += ProfileComboBox_Unloaded;

            // Tracks when the inline editor appears or disappears, so the click handler on the
            // hosting window is attached only while the editor is visible.
            this.EditDescriptionTextBox.IsVisibleChanged += EditDescriptionTextBox_IsVisibleChanged;
        }

        /// <summary>
        /// Occurs when a different item is selected, or when the overall selection changes.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged
        {
            // The CLR event only wraps the routed event, so handlers added here and handlers added
            // with AddHandler on SelectionChangedEvent receive the same raises; the other five
            // events follow the same pattern.
            add
            {
                this.AddHandler(ProfileComboBox.SelectionChangedEvent, value);
            }
            remove
            {
                this.RemoveHandler(ProfileComboBox.SelectionChangedEvent, value);
            }
        }

        /// <summary>
        /// Occurs when the Export button has been clicked.
        /// </summary>
        public event ProfileExportButtonClickRoutedEventHandler ExportButtonClick
        {
            add
            {
                this.AddHandler(ProfileComboBox.ExportButtonClickEvent, value);
            }
            remove
            {
                this.RemoveHandler(ProfileComboBox.ExportButtonClickEvent, value);
            }
        }

        /// <summary>
        /// Occurs when the Import button has been clicked.
        /// </summary>
        public event ProfileImportButtonClickRoutedEventHandler ImportButtonClick
        {
            add
            {
                this.AddHandler(ProfileComboBox.ImportButtonClickEvent, value);
            }
            remove
            {
                this.RemoveHandler(ProfileComboBox.ImportButtonClickEvent, value);
            }
        }

        /// <summary>
        /// Occurs when the Edit button has been clicked.
        /// </summary>
        public event ProfileEditButtonClickRoutedEventHandler EditButtonClick
        {
            add
            {
                this.AddHandler(ProfileComboBox.EditButtonClickEvent, value);
            }
            remove
            {
                this.RemoveHandler(ProfileComboBox.EditButtonClickEvent, value);
            }
        }

        /// <summary>
        /// Occurs when the Add button has been clicked.
        /// </summary>
        public event ProfileAddButtonClickRoutedEventHandler AddButtonClick
        {
            add
            {
                this.AddHandler(ProfileComboBox.AddButtonClickEvent, value);
            }
            remove
            {
                this.RemoveHandler(ProfileComboBox.AddButtonClickEvent, value);
            }
        }

        /// <summary>
        /// Occurs when the Remove button has been clicked.
        /// </summary>
        public event ProfileRemoveButtonClickRoutedEventHandler RemoveButtonClick
        {
            add
            {
                this.AddHandler(ProfileComboBox.RemoveButtonClickEvent, value);
            }
            remove
            {
                this.RemoveHandler(ProfileComboBox.RemoveButtonClickEvent, value);
            }
        }

        /// <summary>
        /// Gets or sets PC part discription.
        /// </summary>
        public string Header
        {
            get
            {
                return (string)GetValue(ProfileComboBox.HeaderProperty);
            }
            set
            {
                this.SetValue(ProfileComboBox.HeaderProperty, value);
            }
        }

        /// <summary>
        /// 建立檔案時所需的前綴字。
        /// </summary>
        public string PrefixToFileName
        {
            get
            {
                return (string)GetValue(ProfileComboBox.PrefixToFileNameProperty);
            }
            set
            {
                this.SetValue(ProfileComboBox.PrefixToFileNameProperty, value);
            }
        }

        /// <summary>
        /// 表示跨所有 Profile 的清單集合。
        /// </summary>
        public ObservableCollection<ICFileInfoIndex> Configurations
        {
            // Returns the field, not GetValue; the two agree only because both the setter and
            // OnConfigurationsChanged assign the field.
            get
            {
                return m_fileInfoIndexTable;
            }
            set
            {
                // The field and ItemsSource are updated before SetValue. When the value differs,
                // OnConfigurationsChanged repeats both assignments and then selects the entry
                // IndexOfSelection reports; assigning the same instance again skips that callback.
                m_fileInfoIndexTable = value;
                this.SelectionComboBox.ItemsSource = value;
                this.SetValue(ProfileComboBox.ConfigurationsProperty, value);
            }
        }

        /// <summary>
        /// 獲取或設置選定項目的索引。
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                // Reads the inner combo box directly, so -1 means nothing is selected.
                return this.SelectionComboBox.SelectedIndex;
            }
            set
            {
                // Setting this runs SelectionComboBox_SelectionChanged; choosing the dummy ADD
                // entry's index this way starts an add just as a user pick would.
                this.SelectionComboBox.SelectedIndex = value;
            }
        }

        /// <summary>
        /// 檔案型態的副檔名。
        /// </summary>
        public string DefaultExt
        {
            get
            {
                return (string)GetValue(ProfileComboBox.DefaultExtProperty);
            }
            set
            {
                this.SetValue(ProfileComboBox.DefaultExtProperty, value);
            }
        }

        /// <summary>
        /// 檔案型態的支援清單。
        /// </summary>
        public string Filter
        {
            get
            {
                return (string)GetValue(ProfileComboBox.FilterProperty);
            }
            set
            {
                this.SetValue(ProfileComboBox.FilterProperty, value);
            }
        }

        /// <summary>
        /// 獲取或設置是否啟用 Edit 按鈕的值。
        /// </summary>
        public bool IsEnabledEditButton
        {
            get
            {
                return (bool)GetValue(ProfileComboBox.IsEnabledEditButtonProperty);
            }
            set
            {
                this.SetValue(ProfileComboBox.IsEnabledEditButtonProperty, value);
            }
        }

        /// <summary>
        /// 獲取或設置是否啟用 Export 按鈕的值。
        /// </summary>
        public bool IsEnabledExportButton
        {
            get
            {
                return (bool)GetValue(ProfileComboBox.IsEnabledExportButtonProperty);
            }
            set
            {
                this.SetValue(ProfileComboBox.IsEnabledExportButtonProperty, value);
            }
        }

        /// <summary>
        /// 啟用/禁止 ADD 按鈕。
        /// </summary>
        public bool IsEnabledAddButton
        {
            get
            {
                return (bool)GetValue(ProfileComboBox.IsEnabledAddButtonProperty);
            }
            set
            {
                this.SetValue(ProfileComboBox.IsEnabledAddButtonProperty, value);
            }
        }

        /// <summary>
        /// ADD 按鈕的顯示內容。
        /// </summary>
        public string AddButtonContent
        {
            get
            {
                return (string)GetValue(ProfileComboBox.AddButtonContentProperty);
            }
            set
            {
                this.SetValue(ProfileComboBox.AddButtonContentProperty, value);
            }
        }

        /// <summary>
        /// 允許對編輯方塊進行焦點為零的綁定。
        /// </summary>
        public bool BindOnLostKeyboardFocus
        {
            get
            {
                return (bool)GetValue(ProfileComboBox.BindOnLostKeyboardFocusProperty);
            }
            set
            {
                this.SetValue(ProfileComboBox.BindOnLostKeyboardFocusProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the current locale.
        /// </summary>
        public string LocaleName
        {
            get
            {
                return (string)GetValue(ProfileComboBox.LocaleNameProperty);
            }
            set
            {
                this.SetValue(ProfileComboBox.LocaleNameProperty, value);
            }
        }

        /// <summary>
        /// Called when the selection in this control changes.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Copies the inner combo box's removed and added items into new args tagged with this
            // control's SelectionChangedEvent, so listeners receive the profile items under this
            // control's event.
            RoutedEventArgs newEventArgs = new SelectionChangedEventArgs(
                            ProfileComboBox.SelectionChangedEvent,
                            e.RemovedItems,
                            e.AddedItems);
            this.RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Called when the Export button has been clicked.
        /// </summary>
        /// <param name="newFileName">New file name.</param>
        protected void OnExportButtonClick(string newFileName)
        {
            // The path is the one the save dialog returned; writing the file is left to handlers.
            var newEventArgs = new ProfileExportButtonClickRoutedEventArgs(ProfileComboBox.ExportButtonClickEvent, newFileName);
            this.RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Called when the Import button has been clicked.
        /// </summary>
        /// <param name="userSelecFileName">The file name to be imported.</param>
        protected void OnImportButtonClick(string userSelecFileName)
        {
            // The path is the file the user picked in the open dialog; reading it is left to
            // handlers.
            var newEventArgs = new ProfileImportButtonClickRoutedEventArgs(ProfileComboBox.ImportButtonClickEvent, userSelecFileName);
            this.RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Called when the Edit button has been clicked.
        /// </summary>
        /// <param name="newInfoIndex">The variant of new profile information index.</param>
        protected void OnEditButtonClick(ICFileInfoIndex newInfoIndex)
        {
            ProfileEditButtonClickRoutedEventArgs newEventArgs = null;

            // newInfoIndex is the clone made in SentEditButtonClick, already carrying the new
            // description.
            newEventArgs = new ProfileEditButtonClickRoutedEventArgs(ProfileComboBox.EditButtonClickEvent, newInfoIndex);
            this.RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Called when the Add button has been clicked.
        /// </summary>
        /// <param name="sourceInfoIndex">The current profile information index.</param>
        /// <param name="destinationInfoIndex">The destination profile information index.</param>
        protected void OnAddButtonClick(ICFileInfoIndex sourceInfoIndex, ICFileInfoIndex destinationInfoIndex)
        {
            ProfileAddButtonClickRoutedEventArgs newEventArgs = null;

            // Handlers receive the clone of the profile the new entry was copied from and the new
            // entry itself, which is already in Configurations and selected.
            newEventArgs = new ProfileAddButtonClickRoutedEventArgs(ProfileComboBox.AddButtonClickEvent, sourceInfoIndex, destinationInfoIndex);
            this.RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Called when the Remove button has been clicked.
        /// </summary>
        /// <param name="currentInfoIndex">The current profile information index.</param>
        /// <param name="targetInfoIndex">The target profile information index.</param>
        protected void OnRemoveButtonClick(ICFileInfoIndex currentInfoIndex, ICFileInfoIndex targetInfoIndex)
        {
            ProfileRemoveButtonClickRoutedEventArgs newEventArgs = null;
            List<ICFileInfoIndex> targetIndices = null;

            // The event args take a list of targets, so the single removed profile is wrapped in a
            // one-item list.
            targetIndices = new List<ICFileInfoIndex>();
            targetIndices.Add(targetInfoIndex);

            newEventArgs = new ProfileRemoveButtonClickRoutedEventArgs(ProfileComboBox.RemoveButtonClickEvent, currentInfoIndex, targetIndices);
            this.RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Creates a profile entry from sourceFileInfoIndex and the given description, inserts it
        /// before the last list item, selects it and raises AddButtonClick. It is reached from the
        /// Add editor's commit and from a pick of the dummy entry, where the source is the
        /// previously selected profile and the description is empty. A null source does nothing.
        /// </summary>
        private void SentAddButtonClick(ICFileInfoIndex sourceFileInfoIndex, string newDescription)
        {
            int newKeyIndex = -1;
            ICFileInfoIndex sourceInfoIndex = null;
            ICFileInfoIndex newInfoIndex = null;
            int iSelectedIndex;
            string newDescriptionText = string.Empty;

            if (sourceFileInfoIndex == null)
            {
                return;
            }

            // AddButtonClick carries this Clone() result of the source rather than the list item
            // itself.
            sourceInfoIndex = (ICFileInfoIndex)(sourceFileInfoIndex.Clone());

            // Generate New Key Index
            this.GenerateNewKeyIndex(out newKeyIndex);
            // Generate New Profile Description
            if (!string.IsNullOrEmpty(newDescription) && !string.IsNullOrWhiteSpace(newDescription))
            {
                // Empty or whitespace text falls through to a generated name instead: with a new
                // key of 3 the description becomes "Profile 4".
                newDescriptionText = newDescription;
            }
            else
            {
                this.GenerateNewProfileDescription(newKeyIndex, out newDescriptionText);
            }

            // Only the fresh key, the source's APPIndex, the description and IsSelected are set on
            // the new entry.
            newInfoIndex = new ICFileInfoIndex()
            {
                KeyIndex = newKeyIndex,
                APPIndex = sourceFileInfoIndex.APPIndex,
                Description = newDescriptionText,
                IsSelected = true
            };

            // Inserting at Count - 1 places the entry just before the last item, which is the
            // dummy ADD entry when HandleOnIsEnabledAddButtonChanged appended one: with three
            // profiles plus the dummy, Count is 4, the new entry lands at 3 and the dummy moves to
            // 4. The list must hold at least one item here.
            iSelectedIndex = this.Configurations.Count - 1;
            // 將新的情報項目插入至集合中
            this.Configurations.Insert(iSelectedIndex, newInfoIndex);

            // Sync State
            for (int infoIndex = 0; infoIndex < this.Configurations.Count; infoIndex++)
            {
                // Dummy entries keep their own IsSelected; each real entry becomes true only at
                // the new position and false everywhere else.
                if (this.Configurations[infoIndex].IsDummy == false)
                {
                    this.Configurations[infoIndex].IsSelected = (infoIndex == iSelectedIndex);
                }
            }

            // Setting SelectedIndex re-enters SelectionComboBox_SelectionChanged with the new real
            // item as the added item. After a dummy pick the dummy is among the removed items, which
            // opens the inline description editor for the new profile; after the editor's Add the
            // previous profile is removed and a normal selection event is raised.
            this.SelectionComboBox.SelectedIndex = iSelectedIndex;
            // Raised only after the selection change above and its re-entrant handling have run,
            // so handlers see the new entry already selected.
            this.OnAddButtonClick(sourceInfoIndex, newInfoIndex);
        }

        /// <summary>
        /// Renames the currently selected profile and raises EditButtonClick; null, empty or
        /// whitespace text leaves everything unchanged. The description is written to the live
        /// entry first, and a clone of it is what handlers receive.
        /// </summary>
        private void SentEditButtonClick(string newDescription)
        {
            int iSelectedIndex = 0;
            ICFileInfoIndex newInfoIndex = null;

            #region New Parameters Validation
            if (string.IsNullOrEmpty(newDescription) || string.IsNullOrWhiteSpace(newDescription))
            {
                return;
            }
            #endregion

            // IndexOfSelection runs on a List copy, but the index is used on Configurations
            // itself, which holds the same items in the same order.
            iSelectedIndex = ICFileInfoIndex.IndexOfSelection(this.Configurations.ToList());
            this.Configurations[iSelectedIndex].Description = newDescription;

            // Handlers get a Clone() of the updated entry, not the entry stored in the list.
            newInfoIndex = (ICFileInfoIndex)(this.Configurations[iSelectedIndex].Clone());
            this.OnEditButtonClick(newInfoIndex);

        }

        /// <summary>
        /// Opens the description editor on an entry already in the list, tagged Edit rather than
        /// Add, so committing it renames that entry through SentEditButtonClick instead of
        /// inserting another. SelectionComboBox_SelectionChanged calls it when the selection moves
        /// off the dummy ADD entry onto the newly inserted one.
        /// </summary>
        private void ShowAddDescriptionTextBox(ICFileInfoIndex sourceItem)
        {
            CustomButtonTypes buttonType = CustomButtonTypes.Edit;
            string descriptionText = string.Empty;

            if (sourceItem == null)
            {
                return;
            }

            descriptionText = sourceItem.Description;
            this.RefreshEditDescriptionTextBox(buttonType, descriptionText);
            this.ShowSelectionComboBox(buttonType);
        }

        /// <summary>
        /// Switches between the combo box and the inline editor: Edit and Add show the editor and
        /// hide the combo box, and every other type, None and Export included, does the reverse.
        /// </summary>
        private void ShowSelectionComboBox(CustomButtonTypes selectButton)
        {
            Visibility textVisibility = Visibility.Collapsed;
            Visibility stackVisibility = Visibility.Collapsed;

            switch (selectButton)
            {
                case CustomButtonTypes.Edit:
                case CustomButtonTypes.Add:
                    textVisibility = Visibility.Collapsed;
                    stackVisibility = Visibility.Visible;
                    break;

                case CustomButtonTypes.Export:
                case CustomButtonTypes.None:
                default:
                    textVisibility = Visibility.Visible;
                    stackVisibility = Visibility.Collapsed;
                    break;
            }

            this.ShowSelectionComboBox(textVisibility);
            // Besides the visibility, this focuses the box and selects its text on show, or clears
            // its text and Tag on hide, and sets the button panel to the opposite of the editor's
            // state.
            this.ShowEditDescriptionTextBox(stackVisibility);
        }

        /// <summary>
        /// Show the selection combobox.
        /// </summary>
        /// <param name="newVisibility">The value of <see cref="Visibility"/></param>
        private void ShowSelectionComboBox(Visibility newVisibility)
        {
            if (this.SelectionComboBox.Visibility != newVisibility)
            {
                this.SelectionComboBox.Visibility = newVisibility;
            }
        }

        /// <summary>
        /// Show the editable description text block.
        /// </summary>
        /// <param name="newVisibility">The value of <see cref="Visibility"/></param>
        private void ShowEditDescriptionTextBox(Visibility newVisibility)
        {
            bool isEnabled = false;

            if (this.EditDescriptionTextBox.Visibility != newVisibility)
            {
                this.EditDescriptionTextBox.Visibility = newVisibility;
            }
            // While the editor is visible the button panel is disabled, so no other action can
            // start until the edit is committed.
            if (newVisibility == Visibility.Visible)
            {
                // Focus Editable TextBox
                this.EditDescriptionTextBox.Focus();
                this.EditDescriptionTextBox.SelectAll();
                isEnabled = false;
            }
            else
            {
                // Hiding clears the text and resets the Tag to None;
                // EditDescriptionTextBox_LostFocus returns early on None, so a later focus loss
                // commits nothing.
                this.EditDescriptionTextBox.Text = string.Empty;
                this.EditDescriptionTextBox.Tag = CustomButtonTypes.None;
                isEnabled = true;
            }
            this.EnableButtonStackPanel(isEnabled);
        }

        /// <summary>
        /// The Tag holds the pending action, which EditDescriptionTextBox_KeyDown and
        /// EditDescriptionTextBox_LostFocus read to choose between add and rename.
        /// </summary>
        private void RefreshEditDescriptionTextBox(CustomButtonTypes buttonType, string profileDescription)
        {
            this.EditDescriptionTextBox.Text = profileDescription;
            this.EditDescriptionTextBox.Tag = buttonType;
        }

        /// <summary>
        /// The default name is the key plus one, so key 0 gives "Profile 1".
        /// </summary>
        private void GenerateNewProfileDescription(int newKeyIndex, out string pNewProfileDescription)
        {
            int newProfileIndex = 0;

            newProfileIndex = newKeyIndex + 1;
            pNewProfileDescription = string.Format("Profile {0}", newProfileIndex);
        }

        /// <summary>
        /// Delegates to ICFileInfoIndex.GetNewKeyIndex over Configurations. AddButton_Click and
        /// SentAddButtonClick each call it, so the key behind the Add editor's suggested name is
        /// computed again at commit.
        /// </summary>
        private void GenerateNewKeyIndex(out int pNewKeyIndex)
        {
            ICFileInfoIndex.GetNewKeyIndex(this.Configurations, out pNewKeyIndex);
        }

        private void EnableButtonStackPanel(bool bEnable)
        {
            if (this.ButtonStackPanel.IsEnabled != bEnable)
            {
                this.ButtonStackPanel.IsEnabled = bEnable;
            }
        }

        /// <summary>
        /// Selects the entry IndexOfSelection reports in a newly assigned collection; an empty list
        /// or a negative index leaves the combo box selection untouched.
        /// </summary>
        private void HandleOnConfigurationsChanged(List<ICFileInfoIndex> newConfigurations)
        {
            int selectedIndex = 0;

            #region New Parameters Validation
            if (newConfigurations.Count == 0)
            {
                return;
            }
            #endregion

            selectedIndex = ICFileInfoIndex.IndexOfSelection(newConfigurations);
            if (selectedIndex < 0)
            {
                return;
            }

            // This assignment runs SelectionComboBox_SelectionChanged, which can raise this
            // control's SelectionChanged for the selection found in the new list.
            this.SelectionComboBox.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// Adds or removes the dummy ADD entry at the end of Configurations to follow
        /// IsEnabledAddButton. An empty list is left alone, so enabling the button before any
        /// profile exists adds no dummy, and a collection assigned afterwards gets one only if the
        /// property changes again.
        /// </summary>
        private void HandleOnIsEnabledAddButtonChanged(bool bEnabledAddButton)
        {
            ICFileInfoIndex dummyFileInfoIndex = null;
            int dummyIndex = -1;
            ICAPPTypes appType = default(ICAPPTypes);          // Dummy Value

            if (this.Configurations.Count == 0)
            {
                return;
            }

            // Checking for an existing dummy keeps this method from adding a second one, such as
            // when the assigned collection already contains a dummy.
            dummyIndex = ICFileInfoIndex.IndexOfDummyKey(this.Configurations);

            // Add the dummy item
            if (bEnabledAddButton)
            {
                if (dummyIndex < 0)
                {
                    // 取得清單集合中起始的 APPIndex 應用程式類型
                    appType = this.Configurations[0].APPIndex;
                    // 建立虛擬的 ADD 項目
                    dummyFileInfoIndex = new ICFileInfoIndex()
                    {
                        APPIndex = appType,
                        Description = TXT_ADD_DOT3,
                        IsSelected = true,
                        KeyIndex = -1,
                        IsDummy = true
                    };

                    // A null, empty or whitespace AddButtonContent keeps the TXT_ADD_DOT3 text set
                    // just above.
                    if (!string.IsNullOrEmpty(this.AddButtonContent) && !string.IsNullOrWhiteSpace(this.AddButtonContent))
                    {
                        dummyFileInfoIndex.Description = this.AddButtonContent;
                    }

                    // Appended last, the position SentAddButtonClick relies on when it inserts new
                    // entries at Count - 1.
                    this.Configurations.Add(dummyFileInfoIndex);
                }
            }
            else
            {
                if (dummyIndex >= 0)
                {
                    // Removes only the dummy, at the position IndexOfDummyKey found; real entries
                    // are untouched.
                    this.Configurations.RemoveAt(dummyIndex);
                }
            }
        }

        /// <summary>
        /// Relabels the existing dummy entry when AddButtonContent changes, including through a
        /// locale change. A null, empty or whitespace value, a null or empty list, or a list
        /// without a dummy leaves the label as it was.
        /// </summary>
        private void HandleOnAddButtonContentChanged(string newAddButtonContent)
        {
            int dummyIndex = 0;

            #region New Parameters Validation

            if (this.Configurations == null || this.Configurations.Count == 0)
            {
                return;
            }

            if (string.IsNullOrEmpty(newAddButtonContent) || string.IsNullOrWhiteSpace(newAddButtonContent))
            {
                return;
            }
            #endregion

            dummyIndex = ICFileInfoIndex.IndexOfDummyKey(this.Configurations);
            if (dummyIndex < 0)
            {
                return;
            }
            this.Configurations[dummyIndex].Description = newAddButtonContent;
        }

        /// <summary>
        /// Adds or removes the keyboard-focus bridge on the description box. RemoveHandler finds
        /// the handler through a fresh delegate because delegates to the same method on the same
        /// instance compare equal.
        /// </summary>
        private void HandleOnBindOnLostKeyboardFocusChanged(bool bEnableBindOnLostKeyboardFocus)
        {
            if (bEnableBindOnLostKeyboardFocus)
            {
                this.EditDescriptionTextBox.AddHandler(LostKeyboardFocusEvent, new RoutedEventHandler(EditDescriptionTextBox2_LostKeyboardFocus));
            }
            else
            {
                this.EditDescriptionTextBox.RemoveHandler(LostKeyboardFocusEvent, new RoutedEventHandler(EditDescriptionTextBox2_LostKeyboardFocus));
            }
        }

        /// <summary>
        /// Looks up localized strings for the locale name through CulturesHelper.GetText; a blank
        /// name or a null result changes nothing, otherwise the header, the ADD label and the
        /// button tooltips are replaced.
        /// </summary>
        private void HandleOnLocaleNameChangedChanged(string newLocaleName)
        {
            ProfileComboString comboString = null;

            if (string.IsNullOrEmpty(newLocaleName) || string.IsNullOrWhiteSpace(newLocaleName))
            {
                return;
            }

            Languages.CulturesHelper.GetText(newLocaleName, out comboString);

            if (comboString == null)
            {
                return;
            }

            this.ChangeContent(comboString);
            this.ChangeToolTip(comboString);
        }

        private void ChangeContent(ProfileComboString newComboString)
        {
            // This method has no null check of its own and relies on its caller's; setting
            // AddButtonContent here runs OnAddButtonContentChanged, which also relabels the dummy
            // entry already in the list.
            this.Header = newComboString.Header;
            this.AddButtonContent = newComboString.Add;
        }

        private void ChangeToolTip(ProfileComboString newComboString)
        {
            if (newComboString == null)
            {
                return;
            }

            // Each tooltip is replaced only when its string is non-blank, so a partial set of
            // strings keeps the earlier tooltip for the missing ones.
            if (!string.IsNullOrEmpty(newComboString.Edit) && !string.IsNullOrWhiteSpace(newComboString.Edit))
            {
                this.EditButton.ToolTip = newComboString.Edit;
            }

            if (!string.IsNullOrEmpty(newComboString.Export) && !string.IsNullOrWhiteSpace(newComboString.Export))
            {
                this.ExportButton.ToolTip = newComboString.Export;
            }

            if (!string.IsNullOrEmpty(newComboString.Import) && !string.IsNullOrWhiteSpace(newComboString.Import))
            {
                this.ImportButton.ToolTip = newComboString.Import;
            }
        }

        private void ProfileComboBox_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void ProfileComboBox_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the inline editor on the selected profile's description, tagged Edit; a selection
        /// outside the list's range, -1 included, does nothing.
        /// </summary>
        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            CustomButtonTypes buttonType = CustomButtonTypes.Edit;
            string profileDescription = string.Empty;
            int iSelectedIndex = 0;

            #region New Parameters Validation Condition
            if (!(sender is Button))
            {
                return;
            }
            
            iSelectedIndex = this.SelectionComboBox.SelectedIndex;
            if (iSelectedIndex < 0)
            {
                return;
            }

            if (iSelectedIndex >= this.Configurations.Count)
            {
                return;
            }
            #endregion
            profileDescription = this.Configurations[iSelectedIndex].Description;

            this.RefreshEditDescriptionTextBox(buttonType, profileDescription);
            this.ShowSelectionComboBox(buttonType);
        }

        /// <summary>
        /// Opens the inline editor tagged Add with a suggested name built from the next key.
        /// Nothing is inserted until the editor commits, when SentAddButtonClick uses the combo
        /// box's selected profile as the source.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            CustomButtonTypes buttonType = CustomButtonTypes.Add;
            int newKeyIndex = 0;
            string newProfileDescription = string.Empty;

            #region New Parameters Validation Condition
            if (!(sender is Button))
            {
                return;
            }
            #endregion

            // Generate New Key Index
            this.GenerateNewKeyIndex(out newKeyIndex);
            // Generate New Profile Description
            this.GenerateNewProfileDescription(newKeyIndex, out newProfileDescription);

            this.RefreshEditDescriptionTextBox(buttonType, newProfileDescription);
            this.ShowSelectionComboBox(buttonType);
        }

        private void AddButton_Click2(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Suggests a file name from PrefixToFileName, the current local time and DefaultExt, then
        /// raises ExportButtonClick with the path the save dialog returns.
        /// </summary>
        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            string newFileName = string.Empty;
            CultureInfo enUS = new CultureInfo("en-US");
            SaveFileDialog newDialog = null;

            // The en-US culture decides the AM or PM text produced by tt, and hh gives the 12-hour
            // clock. With the defaults, at 2:05:09 in the afternoon the name is "FAN-", the date
            // as yyyy-MM-dd, then "_02-05-09-PM.xml".
            newFileName = string.Format(enUS,
                                        "{0}-{1:yyyy-MM-dd_hh-mm-ss-tt}{2}",
                                        this.PrefixToFileName,
                                        DateTime.Now,
                                        this.DefaultExt);

            newDialog = new SaveFileDialog();
            newDialog.FileName = newFileName;
            newDialog.DefaultExt = this.DefaultExt;
            newDialog.Filter = this.Filter;

            // Show save file dialog box
            bool? result = newDialog.ShowDialog();
            // Process save file dialog box results
            if (result == false)
            {
                // A cancelled dialog returns false, and no event is raised.
                return;
            }

            this.OnExportButtonClick(newDialog.FileName);
        }

        /// <summary>
        /// Mirrors ExportButton_Click with an open dialog: the generated name only prefills the
        /// dialog, and ImportButtonClick carries the path of the file the user picked.
        /// </summary>
        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            string newFileName = string.Empty;
            string userSelecFileName = string.Empty;
            CultureInfo enUS = new CultureInfo("en-US");
            OpenFileDialog newDialog = null;

            newFileName = string.Format(enUS,
                            "{0}-{1:yyyy-MM-dd_hh-mm-ss-tt}{2}",
                            this.PrefixToFileName,
                            DateTime.Now,
                            this.DefaultExt);

            newDialog = new OpenFileDialog();
            newDialog.FileName = newFileName;
            newDialog.DefaultExt = this.DefaultExt;
            newDialog.Filter = this.Filter;

            // Show open file dialog box
            bool? result = newDialog.ShowDialog();
            // Process open file dialog box results
            if (result == false)
            {
                return;
            }

            userSelecFileName = newDialog.FileName;

            this.OnImportButtonClick(userSelecFileName);
        }

        /// <summary>
        /// Central selection handler for the inner combo box. It syncs IsSelected on the real
        /// entries, then takes one of three paths: a pick of the dummy ADD entry starts an add
        /// copied from the previously selected profile; a move from the dummy onto a real entry
        /// opens the description editor for it without raising SelectionChanged; any other change
        /// is forwarded as this control's SelectionChanged.
        /// </summary>
        private void SelectionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ICFileInfoIndex infoIndex = null;
            int selectedIndex = -1;
            string addButtonContent = string.Empty;

            #region New Parameters Validation
            if (!(sender is ComboBox))
            {
                return;
            }

            // A cleared selection, such as when the selected entry leaves the list, has no added
            // item and stops here with no event raised.
            if (e.AddedItems.Count == 0)
            {
                return;
            }

            infoIndex = e.AddedItems[0] as ICFileInfoIndex;
            if (infoIndex == null)
            {
                return;
            }

            // An item not found in Configurations gives -1, and the loop below then clears
            // IsSelected on every real entry.
            selectedIndex = this.Configurations.IndexOf(infoIndex);
            #endregion

            // Sync State
            for (int infoIndex2 = 0; infoIndex2 < this.Configurations.Count; infoIndex2++)
            {
                if (infoIndex2 == selectedIndex && this.Configurations[infoIndex2].IsDummy == false)
                {
                    this.Configurations[infoIndex2].IsSelected = true;
                }
                else if (this.Configurations[infoIndex2].IsDummy == false)
                {
                    this.Configurations[infoIndex2].IsSelected = false;
                }
            }

            addButtonContent = this.AddButtonContent;
            // Picking the dummy leaves every real entry unselected after the loop above, until
            // SentAddButtonClick selects the new entry. With nothing removed, as when the dummy is
            // the first selection, no add starts and no event is raised.
            if (infoIndex.IsDummy)
            {
                if (e.RemovedItems.Count > 0)
                {
                    // The previously selected profile, taken from RemovedItems, becomes the source
                    // of the new entry, and the empty description makes SentAddButtonClick
                    // generate the default name.
                    this.SentAddButtonClick((ICFileInfoIndex)e.RemovedItems[0], string.Empty);
                }
            }
            else
            {
                //如果要新增 Profile, 清單集合中已存在 Profile,且當前選中項目為新增按鈕
                if (e.AddedItems.Count > 0 && e.RemovedItems.Count > 0)
                {
                    // RemovedItems is copied into a typed list so IndexOfDummyKey can search it;
                    // items that are not ICFileInfoIndex become null entries.
                    List<ICFileInfoIndex> removedInfoIndexs = new List<ICFileInfoIndex>();
                    for (int removedIndex = 0; removedIndex < e.RemovedItems.Count; removedIndex++)
                    {
                        removedInfoIndexs.Add(e.RemovedItems[removedIndex] as ICFileInfoIndex);
                    }

                    // This is the re-entrant case from SentAddButtonClick after a dummy pick: the
                    // selection moved from the dummy to the freshly inserted entry, so the user is
                    // asked to name it. Listeners get AddButtonClick and, after the rename,
                    // EditButtonClick, but no SelectionChanged for this move.
                    if (ICFileInfoIndex.IndexOfDummyKey(removedInfoIndexs) >= 0)
                    {
                        this.ShowAddDescriptionTextBox(e.AddedItems[0] as ICFileInfoIndex);
                        return;
                    }
                }
                // A first selection with nothing removed also reaches this call and is forwarded.
                this.OnSelectionChanged(e);
            }
        }

        /// <summary>
        /// Removes the profile whose key is in the clicked button's Tag and raises
        /// RemoveButtonClick with clones of the selected and the removed entries. A Tag of -1, no
        /// selection, or a key IndexOfPrimaryKey cannot find does nothing.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            Button usedButton = null;
            int removedIndex = -1;
            ICFileInfoIndex originalInfoIndex = null;
            int targetIndex = 0;
            int iSelectedIndex = 0;
            ICFileInfoIndex currentInfoIndex = null;

            #region New Parameters Validation
            usedButton = sender as Button;
            if (usedButton == null)
            {
                return;
            }
            // The Tag is read as a key, not a list position; IndexOfPrimaryKey maps it to the
            // position used below.
            removedIndex = (int)(usedButton.Tag);
            if (removedIndex == -1)
            {
                return;
            }

            if (this.SelectedIndex == -1)
            {
                return;
            }

            targetIndex = ICFileInfoIndex.IndexOfPrimaryKey(this.Configurations, removedIndex);
            if (targetIndex == -1)
            {
                return;
            }
            iSelectedIndex = this.SelectedIndex;
            if (iSelectedIndex < 0)
            {
                return;
            }
            #endregion

            // The selected entry is cloned before the removal, because removing it, or an entry
            // before it, clears or shifts the selection.
            currentInfoIndex = (ICFileInfoIndex)(this.Configurations[iSelectedIndex].Clone());

            // An exception from a RemoveButtonClick handler is swallowed after the entry has
            // already left the list.
            try
            {
                originalInfoIndex = (ICFileInfoIndex)(this.Configurations[targetIndex].Clone());
                // Removing the selected entry itself can make the combo box report a selection
                // change with no added item, which SelectionComboBox_SelectionChanged ignores.
                this.Configurations.RemoveAt(targetIndex);
                this.OnRemoveButtonClick(currentInfoIndex, originalInfoIndex);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Enter commits the inline editor: it hides the box, runs the add or rename its Tag names,
        /// brings back the combo box, resets the Tag and re-enables the buttons. Other keys pass
        /// through untouched.
        /// </summary>
        private void EditDescriptionTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox editableTextBox = null;
            CustomButtonTypes buttonType = CustomButtonTypes.None;

            editableTextBox = sender as TextBox;
            if (editableTextBox == null)
            {
                return;
            }

            if (e.Key == Key.Return)
            {
                // Collapsing the box also makes its IsVisibleChanged handler detach the window
                // click handler.
                editableTextBox.Visibility = Visibility.Collapsed;
                buttonType = (CustomButtonTypes)(editableTextBox.Tag);

                if (buttonType == CustomButtonTypes.Add || buttonType == CustomButtonTypes.Edit)
                {
                    if (buttonType == CustomButtonTypes.Add)
                    {
                        // The source is the combo box's current selection, so the new entry takes
                        // that profile's APPIndex.
                        this.SentAddButtonClick(this.SelectionComboBox.SelectedItem as ICFileInfoIndex, editableTextBox.Text);
                    }
                    else
                    {
                        this.SentEditButtonClick(editableTextBox.Text);
                    }
                    this.ShowSelectionComboBox(Visibility.Visible);
                    // Resetting the Tag to None makes any LostFocus that follows this commit
                    // return early instead of committing a second time.
                    editableTextBox.Tag = CustomButtonTypes.None;
                    // The editor was hidden directly rather than through
                    // ShowEditDescriptionTextBox, so the button panel is re-enabled here and the
                    // box keeps its text until the next refresh.
                    this.EnableButtonStackPanel(true);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Commits the inline editor when focus leaves it, taking the same steps as Enter. A Tag of
        /// None returns at once, which keeps a focus loss after a commit, or with the editor
        /// closed, from doing anything; any tag other than Add runs the rename path.
        /// </summary>
        private void EditDescriptionTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox editableTextBox = null;

            editableTextBox = sender as TextBox;
            if (editableTextBox == null)
            {
                return;
            }

            if ((CustomButtonTypes)(editableTextBox.Tag) == CustomButtonTypes.None)
            {
                return;
            }

            if (editableTextBox.Visibility != Visibility.Collapsed)
            {
                editableTextBox.Visibility = Visibility.Collapsed;
            }

            if ((CustomButtonTypes)(editableTextBox.Tag) == CustomButtonTypes.Add)
            {
                this.SentAddButtonClick(this.SelectionComboBox.SelectedItem as ICFileInfoIndex, editableTextBox.Text);
            }
            else
            {
                this.SentEditButtonClick(editableTextBox.Text);
            }
            this.ShowSelectionComboBox(Visibility.Visible);
            editableTextBox.Tag = CustomButtonTypes.None;
            this.EnableButtonStackPanel(true);
        }

        /// <summary>
        /// Turns each keyboard focus loss on the description box into a LostFocus event on it.
        /// LostFocus follows logical focus, which can stay put when keyboard focus moves to another
        /// focus scope, so this bridge lets such a move end the edit too.
        /// </summary>
        private void EditDescriptionTextBox2_LostKeyboardFocus(object sender, RoutedEventArgs e)
        {
            UIElement target = null;

            target = sender as UIElement;
            if (target == null)
            {
                return;
            }
            target.RaiseEvent(new RoutedEventArgs(UIElement.LostFocusEvent));
        }

        /// <summary>
        /// Attaches Window_MouseLeftButtonDown to the hosting window while the description box is
        /// visible and detaches it when the box hides. Without a hosting window nothing is attached
        /// or detached.
        /// </summary>
        private void EditDescriptionTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool isHandle = false;
            Window newWindow = null;

            if (!(sender is TextBox))
            {
                return;
            }
            
            newWindow = Window.GetWindow(this);
            
            isHandle = (bool)(e.NewValue);
            
            if (newWindow == null)
            {
                return;
            }
            
            if (isHandle)
            {
                newWindow.MouseLeftButtonDown += Window_MouseLeftButtonDown;
            }
            else
            {
                newWindow.MouseLeftButtonDown -= Window_MouseLeftButtonDown;
            }
        }

        /// <summary>
        /// Same pairing as EditDescriptionTextBox_IsVisibleChanged, but the click handler goes on
        /// the nearest UserControl found by walking logical parents up from this control's Parent
        /// instead of on the window.
        /// </summary>
        private void EditDescriptionTextBox4Parent_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool isHandle = false;
            UserControl userControl = null;
            DependencyObject rootVisual = null;

            if (!(sender is TextBox))
            {
                return;
            }

            rootVisual = this.Parent;

            isHandle = (bool)(e.NewValue);

            // The walk starts at Parent, so this control itself is never picked, and it stops at
            // the first ancestor that is a UserControl.
            while (!(rootVisual is UserControl))
            {
                rootVisual = LogicalTreeHelper.GetParent(rootVisual);
            }

            if (rootVisual is UserControl)
            {
                userControl = rootVisual as UserControl;
                if (isHandle)
                {
                    userControl.MouseLeftButtonDown += Window_MouseLeftButtonDown;
                }
                else
                {
                    userControl.MouseLeftButtonDown -= Window_MouseLeftButtonDown;
                }
            }
        }

        /// <summary>
        /// Runs for left clicks that reach the hosting window or ancestor while the editor is
        /// visible.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passes the click's args to this control's base OnMouseLeftButtonDown first.
            base.OnMouseLeftButtonDown(e);

            // Raising LostFocus on the description box lets its LostFocus handling commit the edit
            // as on a real focus loss.
            this.EditDescriptionTextBox.RaiseEvent(new RoutedEventArgs(UIElement.LostFocusEvent));
        }

        private void FileInfoIndexTable_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// 處理當 Profile 組態的清單集合發生變化時。
        /// </summary>
        /// <param name="obj">The dependency property that changed.</param>
        /// <param name="args">The event data.</param>
        private static void OnConfigurationsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ProfileComboBox comboBox = null;
            ObservableCollection<ICFileInfoIndex> newConfigurations = null;

            comboBox = obj as ProfileComboBox;
            if (comboBox == null)
            {
                return;
            }

            // A binding sets the value without the Configurations setter, so the list and the
            // combo box follow the new value here too. ToList throws when the new value is null;
            // the exception is swallowed, leaving nothing selected.
            try
            {
                newConfigurations = (ObservableCollection<ICFileInfoIndex>)(args.NewValue);
                comboBox.m_fileInfoIndexTable = newConfigurations;
                comboBox.SelectionComboBox.ItemsSource = newConfigurations;
                // The list copy goes to HandleOnConfigurationsChanged, which selects the entry
                // IndexOfSelection reports; no dummy ADD entry is added here.
                comboBox.HandleOnConfigurationsChanged(newConfigurations.ToList());
            }
            catch (Exception)
            {
                
            }            
        }

        /// <summary>
        /// 處理啟用/禁止  ADD 按鈕發生變化時。
        /// </summary>
        /// <param name="obj">The dependency property that changed.</param>
        /// <param name="args">The event data.</param>
        private static void OnIsEnabledAddButtonChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ProfileComboBox currentGridControl = null;
            bool bEnabledAddButton = false;

            currentGridControl = obj as ProfileComboBox;
            if (currentGridControl == null)
            {
                return;
            }

            // Any exception from the handler, such as from a null Configurations, is swallowed;
            // the property keeps its new value while the list stays as it was.
            try
            {
                bEnabledAddButton = (bool)(args.NewValue);
                currentGridControl.HandleOnIsEnabledAddButtonChanged(bEnabledAddButton);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// ADD 按鈕的顯示內容發生變化時。
        /// </summary>
        /// <param name="obj">The dependency property that changed.</param>
        /// <param name="args">The event data.</param>
        private static void OnAddButtonContentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ProfileComboBox comboBox = null;
            string newAddButtonContent = string.Empty;

            comboBox = obj as ProfileComboBox;
            if (comboBox == null)
            {
                return;
            }

            // Failures are swallowed, and AddButtonContent keeps the new value even if the dummy
            // label was not updated.
            try
            {
                newAddButtonContent = (string)(args.NewValue);
                comboBox.HandleOnAddButtonContentChanged(newAddButtonContent);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 處理允許對編輯方塊進行焦點為零的綁定發生變化時。
        /// </summary>
        /// <param name="obj">The dependency property that changed.</param>
        /// <param name="args">The event data.</param>
        private static void OnBindOnLostKeyboardFocusChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ProfileComboBox profileComboBox = null;
            bool bEnableBindOnLostKeyboardFocus = false;

            profileComboBox = obj as ProfileComboBox;
            if (profileComboBox == null)
            {
                return;
            }

            // Failures are swallowed, and the property keeps its new value even if the bridge
            // handler was not attached or removed.
            try
            {
                bEnableBindOnLostKeyboardFocus = (bool)(args.NewValue);
                profileComboBox.HandleOnBindOnLostKeyboardFocusChanged(bEnableBindOnLostKeyboardFocus);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Handles when value of the <see cref="ProfileComboBox.LocaleNameProperty"/> changes.
        /// </summary>
        /// <param name="obj">The dependency property that changed.</param>
        /// <param name="args">The event data.</param>
        private static void OnLocaleNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ProfileComboBox profileComboBox = null;
            string newLocaleName = string.Empty;

            profileComboBox = obj as ProfileComboBox;
            if (profileComboBox == null)
            {
                return;
            }

            // A failed lookup or relabel is swallowed: texts already changed before the failure
            // stay changed, the rest keep their earlier values, and LocaleName holds the new name.
            try
            {
                newLocaleName = (string)(args.NewValue);
                profileComboBox.HandleOnLocaleNameChangedChanged(newLocaleName);
            }
            catch (Exception)
            {

            }
        }

    }
}
