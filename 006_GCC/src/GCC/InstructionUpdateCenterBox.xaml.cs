using System.Windows;
using System.Windows.Controls;

namespace GCC
{
    /// <summary>
    /// Tutorial overlay of the update page: one step that points at the update menu button.
    /// </summary>
    public partial class InstructionUpdateCenterBox : UserControl
    {
        public static readonly RoutedEvent CloseButtonClickEvent =
            EventManager.RegisterRoutedEvent("CloseButtonClick", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(InstructionUpdateCenterBox));

        public event RoutedEventHandler CloseButtonClick
        {
            add { AddHandler(CloseButtonClickEvent, value); }
            remove { RemoveHandler(CloseButtonClickEvent, value); }
        }

        /// <summary>When left null, a reader of the system language is built on first use.</summary>
        public GCC_Main_COMM_Fun.Lang LanguageReader { get; set; }

        public Nav_Class NavigationStatus { get; set; }

        public InstructionUpdateCenterBox()
        {
            InitializeComponent();
            this.Loaded += InstructionUpdateCenterBox_Loaded;
        }

        private void InstructionUpdateCenterBox_Loaded(object sender, RoutedEventArgs e)
        {
            UcInstructionMessageBox.FinishButtonContent = TryFindLanguageText("Finish", "Finish");
            UcInstructionMessageBox.MaximizeValue = 1;
            UcInstructionMessageBox.ArrowUpTailVisibility = Visibility.Collapsed;
            UcInstructionMessageBox.ArrowLeftTailVisibility = Visibility.Visible;
            UcInstructionMessageBox.ArrowLeftTailMargin = new Thickness(0.0, 40.0, 0.0, 0.0);
            // Beside the update menu button (row 4 of the menu, below the 60 px title bar).
            Canvas.SetLeft(UcInstructionMessageBox, 105.0);
            Canvas.SetTop(UcInstructionMessageBox, 450.0);
            UcInstructionMessageBox.Title = string.Format("{0} - {1}", TryFindLanguageText("Tutorial", "Tutorial"), TryFindLanguageText("UpdateCenter", "Update Center"));
            UcInstructionMessageBox.SubTitle = TryFindLanguageText("UpdateCenter", "Update Center");
            UcInstructionMessageBox.Text = TryFindLanguageText("UpdateCenterDescription", "The updates for the installed functions and drivers are listed here.");
        }

        private void UcInstructionMessageBox_CloseButtonClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(CloseButtonClickEvent));
        }

        /// <summary>The text of the key, or the English default when the key is absent.</summary>
        private string TryFindLanguageText(string resourceKey, string defaultText)
        {
            if (LanguageReader == null)
            {
                LanguageReader = new GCC_Main_COMM_Fun.Lang();
                LanguageReader.Set_Lang_File_Resource(GCC_Main_COMM_Fun.Tool_Fun.Get_System_Lang(), "GCC");
            }
            return LanguageReader.Get_Lang(resourceKey) ?? defaultText;
        }
    }
}
