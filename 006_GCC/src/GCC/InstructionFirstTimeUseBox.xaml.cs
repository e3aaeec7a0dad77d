/*
 * Shows a first-use prompt in the embedded instruction message box and passes its close button on
 * as this control's own bubbling CloseButtonClick event. On Loaded it sets the button text, caps
 * the message box value at 1, and applies the prompt's position, tail and localized text. The
 * ValueChanged handler applies the same prompt again when the value becomes 1. All text comes from
 * TryFindLanguageText, which builds a language reader on first use unless LanguageReader was
 * assigned first. Built-in English is used whenever a lookup returns null.
 */
using System.Windows;
using System.Windows.Controls;
using GCC_Main_COMM_Fun;

namespace GCC
{
    /// <summary>
    /// InstructionFirstTimeUseBox.xaml 的互動邏輯
    /// </summary>
    public partial class InstructionFirstTimeUseBox : UserControl
    {
        #region "Properties"

        //'''''''''''''''
        //Dependency Event
        //'''''''''''''''
        public static readonly RoutedEvent CloseButtonClickEvent =
            EventManager.RegisterRoutedEvent("CloseButtonClick", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(InstructionFirstTimeUseBox));

        /// <summary>
        /// Handlers are kept by the routed-event system rather than a delegate field, so an
        /// ancestor element can also listen, because the event bubbles.
        /// </summary>
        public event RoutedEventHandler CloseButtonClick
        {
            add { AddHandler(CloseButtonClickEvent, value); }
            remove { RemoveHandler(CloseButtonClickEvent, value); }
        }

        //'''''''''''''''
        //Normal Property
        //'''''''''''''''
        private GCC_Main_COMM_Fun.Lang m_languageReader;
        /// <summary>
        /// The constructor resets the backing field to null after InitializeComponent, so a reader
        /// only takes effect if it is assigned after construction and before the first lookup.
        /// </summary>
        public GCC_Main_COMM_Fun.Lang LanguageReader
        {
            get { return m_languageReader; }
            set { m_languageReader = value; }
        }

        private Nav_Class m_navigationStatus;
        public Nav_Class NavigationStatus
        {
            get { return m_navigationStatus; }
            set { m_navigationStatus = value; }
        }

        #endregion

        #region "Method"

        public InstructionFirstTimeUseBox()
        {
            this.InitializeComponent();
            this.m_languageReader = null;
            this.m_navigationStatus = null;

            // Setup waits for Loaded, so properties assigned after construction are already in
            // place when text is looked up.
            this.Loaded += InstructionFirstTimeUseBox_Loaded;
        }

        /********************************************
         * User define event trigger functions
         * ******************************************/
        protected void RaiseOnCloseButtonClick()
        {
            // The event carries this control's own routed event, so listeners see it as coming
            // from this control rather than from the inner message box.
            RoutedEventArgs arg = new RoutedEventArgs(InstructionFirstTimeUseBox.CloseButtonClickEvent);
            this.RaiseEvent(arg);
        }

        private void InstructionFirstTimeUseBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Button text first, then the value cap, then the prompt. The last step is the same
            // one ValueChanged repeats for value 1.
            ChangeButtonContent();
            ChangeMaximizeValue2MessageBox(this.NavigationStatus);
            ShowFunctionBar2MessageBox();
        }

        /*
         * Synchronous modification of maximization value in message box
         */
        private void ChangeMaximizeValue2MessageBox(Nav_Class navigationStatus)
        {

            // The cap is fixed at 1, which matches the only value the ValueChanged handler reacts
            // to.
            int newValue = 1;
            // Comparing first avoids re-assigning an equal value to the message box.
            if (this.UcInstructionMessageBox.MaximizeValue != newValue) this.UcInstructionMessageBox.MaximizeValue = newValue;
        }

        /********************************************************
         * Method that modify display of MessageBox for guidance on different 
         * navigation messages
         ********************************************************/
        private void ShowFunctionBar2MessageBox()
        {

            Thickness arrowUpMargin = new Thickness(0.0, 40.0, 0.0, 0.0);
            Visibility arrowUpVisibility = Visibility.Collapsed;

            Thickness arrowLeftMargin = new Thickness(0.0, 0.0, 40.0, 0.0);
            Visibility arrowLeftVisibility = Visibility.Visible;
            HorizontalAlignment arrowLeftHorizontalAlignment = HorizontalAlignment.Right;


            // The description stays empty for this prompt, so only the title and subtitle carry
            // text.
            string title = string.Empty;
            string subTitle = string.Empty;
            string description = string.Empty;

            // These are the Canvas.Left and Canvas.Top values that ChangePosition2MessageBox gives
            // the message box.
            double left = 1550.0;
            double top = 20.0;

            this.ChangePosition2MessageBox(left, top);
            this.ChangeTailPosition2MessageBox(arrowLeftVisibility, arrowLeftMargin, 
                arrowLeftHorizontalAlignment, 
                arrowUpVisibility, arrowUpMargin);

            // The English text is used only when the lookup returns null. An empty string from the
            // reader is shown as it is.
            title = this.TryFindLanguageText("FirstTimeHere");
            if (title == null) title = "First time here?";

            subTitle = this.TryFindLanguageText("PressStartTutorial");
            if (subTitle == null) subTitle = "Press to start the tutorial";
            this.ChangeText2MessageBox(title, subTitle, description);

        }

        /********************************************************
        * Method to change MessageBox position
        * ******************************************************/
        private void ChangePosition2MessageBox(double newLeft, double newTop)
        {

            // These attached properties only place the message box when its parent is a Canvas.
            Canvas.SetLeft(this.UcInstructionMessageBox, newLeft);
            Canvas.SetTop(this.UcInstructionMessageBox, newTop);

        }

        /********************************************************
        * Method to adjust arrow tail of MessageBox
        * ******************************************************/
        private void ChangeTailPosition2MessageBox(Visibility arrowUpVisibility, Thickness arrowUpMargin, 
            HorizontalAlignment arrowUpHorizontalAlignment,
            Visibility arrowLeftVisibility, Thickness arrowLeftMargin)
        {

            // Each property is written only when it differs. Margin and alignment are applied only
            // to a tail that is to be shown, so a hidden tail keeps whatever margin it had before.
            if (this.UcInstructionMessageBox.ArrowLeftTailVisibility != arrowLeftVisibility) this.UcInstructionMessageBox.ArrowLeftTailVisibility = arrowLeftVisibility;
            if (arrowLeftVisibility == Visibility.Visible && this.UcInstructionMessageBox.ArrowLeftTailMargin != arrowLeftMargin) this.UcInstructionMessageBox.ArrowLeftTailMargin = arrowLeftMargin;

            if (this.UcInstructionMessageBox.ArrowUpTailVisibility != arrowUpVisibility) this.UcInstructionMessageBox.ArrowUpTailVisibility = arrowUpVisibility;
            if (arrowUpVisibility == Visibility.Visible && this.UcInstructionMessageBox.ArrowUpTailMargin != arrowUpMargin) this.UcInstructionMessageBox.ArrowUpTailMargin = arrowUpMargin;
            // Alignment is set on the ArrowUpTail element itself, not through a property of the
            // message box.
            if (arrowUpVisibility == Visibility.Visible && this.UcInstructionMessageBox.ArrowUpTail.HorizontalAlignment != arrowUpHorizontalAlignment) this.UcInstructionMessageBox.ArrowUpTail.HorizontalAlignment = arrowUpHorizontalAlignment;

        }

        /********************************************************
         * Methods to adjust title and content of the MessageBox
         * ******************************************************/
        private void ChangeText2MessageBox(string newTitle, string newSubTitle, string newText)
        {

            // All three are overwritten on every call, so an empty string clears any text left
            // from an earlier prompt.
            this.UcInstructionMessageBox.Title = newTitle;
            this.UcInstructionMessageBox.SubTitle = newSubTitle;
            this.UcInstructionMessageBox.Text = newText;

        }

        /********************************************************
        * Method that toggle the Silver and yellow boarder to highlight what is currently described
        * ******************************************************/
        private void ShowHighlightBorder(int newIndex)
        {

        }

        /**************************************************
         * Method to change the display of button content (text) according to status
         ************************************************/
        private void ChangeButtonContent()
        {
            string newContent;

            // Only FinishButtonContent is set here, and it receives the "Skip" lookup. A null
            // result is assigned unchanged, with no English fallback.
            newContent = this.TryFindLanguageText("Skip");
            this.UcInstructionMessageBox.FinishButtonContent = newContent;
        }

        /************************************
         * Event Handlers
         ************************************/
        private void UcInstructionMessageBox_CloseButtonClick(object sender, RoutedEventArgs e)
        {
            // Passes the close on under this control's own event, so owners never handle the inner
            // message box directly.
            this.RaiseOnCloseButtonClick();
        }

        private void UcInstructionMessageBox_ValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {

            // Ignores the change unless it was raised by an InstructionMessageBox.
            if (!(sender is InstructionMessageBox)) return;

            // Only value 1 is handled. Any other value leaves the prompt as it is.
            switch (e.NewValue)
            {
                case 1:
                    this.ShowFunctionBar2MessageBox();
                    this.ShowHighlightBorder(e.NewValue);
                    break;
                default:
                    break;
            }

        }

        /*****************************************
         * Method to find text in language resource by specified key. (resource file content, language)
         * *************************************/
        private string TryFindLanguageText(string resourceKey)
        {

            // A null or empty key returns string.Empty at once, before any reader is created.
            // Otherwise the result of Get_Lang is returned unchanged, and callers test it for
            // null.
            string returnString = string.Empty;
            string systemLanguage = string.Empty;

            if (string.IsNullOrEmpty(resourceKey) || string.IsNullOrEmpty(resourceKey)) return returnString;

            // Built once per control from the system language and the "WELMELIO" resource set,
            // unless LanguageReader was assigned first.
            if (this.m_languageReader == null)
            {
                systemLanguage = GCC_Main_COMM_Fun.Tool_Fun.Get_System_Lang();
                this.m_languageReader = new GCC_Main_COMM_Fun.Lang();
                this.m_languageReader.Set_Lang_File_Resource(systemLanguage, "WELMELIO");
            }

            returnString = this.m_languageReader.Get_Lang(resourceKey);
            return returnString;

        }

        #endregion
    }
}
