/*
 * Runs a three-step home-page tutorial in the embedded instruction message box and passes its
 * close button on as this control's bubbling CloseButtonClick event. Loaded localizes the Skip and
 * Finish buttons and shows the navigation-bar prompt; no cap is set on the message box value here.
 * After that, the message box's ValueChanged picks a prompt for values 1 to 3 and shows exactly
 * one of three highlight borders for that step. Text comes from a language reader that is created
 * when first needed, with built-in English used whenever a lookup returns null.
 */
using System.Windows;
using System.Windows.Controls;

namespace GCC
{
    public partial class InstructionHomePageBox : UserControl
    {
    #region "Properties"

        //'''''''''''''''
        //Dependency Event
        //'''''''''''''''
        public static readonly RoutedEvent CloseButtonClickEvent =
            EventManager.RegisterRoutedEvent("CloseButtonClick", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(InstructionHomePageBox));

        /// <summary>
        /// Handlers are stored by the routed-event system, so ancestors can also catch the bubbling
        /// event.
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
        /// The constructor clears the backing field, so a reader only takes effect if it is
        /// assigned after construction and before Loaded triggers the first lookup.
        /// </summary>
        public GCC_Main_COMM_Fun.Lang LanguageReader
        {
            get { return m_languageReader; }
            set { m_languageReader = value; }
        }

    #endregion "Properties"

    #region "Methods"

        public InstructionHomePageBox()
        {
            InitializeComponent();

            // Cleared after InitializeComponent so that TryFindLanguageText builds its own reader
            // unless one is assigned later.
            this.m_languageReader = null;

            //'''''''''''''''''''
            //user define event
            //'''''''''''''''''''
            this.Loaded += InstructionHomePageBox_Loaded;
        }

        //**********************************
        //user define event trigger function
        //**********************************

        protected void RaiseOnCloseButtonClick()
        {
            // Raised with this control's own routed event, so listeners see this control as the
            // source rather than the inner message box.
            RoutedEventArgs arg = new RoutedEventArgs(InstructionHomePageBox.CloseButtonClickEvent);
            this.RaiseEvent(arg);
        }

        private void InstructionHomePageBox_Loaded(object sender, RoutedEventArgs e)
        {
            // The step-1 prompt is shown directly, without ShowHighlightBorder, so no highlight
            // border changes until ValueChanged reports a step.
            this.ChangeButtonContent();
            this.ShowNavigationBar2MessageBox();
        }

       

        /********************************************************
         * Method that modify display of MessageBox for guidance on different 
         * navigation messages
         ********************************************************/
        private void ShowNavigationBar2MessageBox() {

            Thickness arrowUpMargin = new Thickness(0.0, 40.0, 0.0, 0.0);
            Visibility arrowUpVisibility = Visibility.Visible;

            Thickness arrowLeftMargin = new Thickness(40.0, 0.0, 0.0, 0.0);
            Visibility arrowLeftVisibility = Visibility.Collapsed;

            string title = string.Empty;
            string subTitle = string.Empty;
            string description = string.Empty;

            // Steps 1 and 2 share the position (115, 80) and the tail settings. Step 3 moves
            // elsewhere.
            this.ChangePosition2MessageBox(115.0, 80.0);
            this.ChangeTailPosition2MessageBox(arrowLeftVisibility, arrowLeftMargin, arrowUpVisibility, arrowUpMargin);

            // A found "Tutorial" text is used alone as the title. Only the English fallback
            // includes " - Navigation", while ShowHomePageButton2MessageBox formats both parts.
            title = this.TryFindLanguageText("Tutorial");
            if(title == null) title = "Tutorial - Navigation";

            subTitle = this.TryFindLanguageText("Navigation");
            if (subTitle == null) subTitle = "Home Page";

            description = this.TryFindLanguageText("NavigationDescription");
            if (description == null) description = "The device will be listed here after you have installed the relative function pack.";
            this.ChangeText2MessageBox(title, subTitle, description);

        }

        /********************************************************
        * Method that modify display of MessageBox for guidance on different 
        * navigation messages
        ********************************************************/
        private void ShowHomePageButton2MessageBox()
        {

            Thickness arrowUpMargin = new Thickness(0.0, 40.0, 0.0, 0.0);
            Visibility arrowUpVisibility = Visibility.Visible;

            Thickness arrowLeftMargin = new Thickness(40.0, 0.0, 0.0, 0.0);
            Visibility arrowLeftVisibility = Visibility.Collapsed;

            string title = string.Empty;
            string subTitle = string.Empty;
            string description = string.Empty;

            // secondRow is reused for three lookups in turn. Each result is copied out before the
            // next lookup replaces it.
            string firstRow = string.Empty;
            string secondRow = string.Empty;

            this.ChangePosition2MessageBox(115.0, 80.0);
            this.ChangeTailPosition2MessageBox(arrowLeftVisibility, arrowLeftMargin, arrowUpVisibility, arrowUpMargin);

            firstRow = this.TryFindLanguageText("Tutorial");
            if(firstRow == null) firstRow = "Tutorial";

            secondRow = this.TryFindLanguageText("Navigation");
            if(secondRow == null) secondRow = "Navigation";
            // With no entries found, for example, this gives "Tutorial - Navigation".
            title = string.Format("{0} - {1}", firstRow, secondRow);

            secondRow = this.TryFindLanguageText("HomePage");
            if(secondRow == null) secondRow = "Home Page";
            subTitle = secondRow;

            secondRow = this.TryFindLanguageText("HomePageDescription");
            if(secondRow == null) secondRow = "The device will be listed here after you have installed the relative function pack.";
            description = secondRow;

            this.ChangeText2MessageBox(title, subTitle, description);

        }

       

        /********************************************************
        * Method that modify display of MessageBox for guidance on different 
        * navigation messages
        ********************************************************/
        private void ShowProductbutton2MessageBox() {

            Thickness arrowUpMargin = new Thickness(0.0, 40.0, 0.0, 0.0);
            Visibility arrowUpVisibility = Visibility.Collapsed;

            Thickness arrowLeftMargin = new Thickness(40.0, 0.0, 0.0, 0.0);
            Visibility arrowLeftVisibility = Visibility.Visible;

            string title = string.Empty;
            string subTitle = string.Empty;
            string description = string.Empty;

            string firstRow = string.Empty;
            string secondRow = string.Empty;

            // Step 3 moves the box to (201, 671) and reverses which tail flag is visible compared
            // with steps 1 and 2.
            this.ChangePosition2MessageBox(201.0, 671.0);
            this.ChangeTailPosition2MessageBox(arrowLeftVisibility, arrowLeftMargin, arrowUpVisibility, arrowUpMargin);

            firstRow = this.TryFindLanguageText("Tutorial");
            if(firstRow == null) firstRow = "Tutorial";

            secondRow = this.TryFindLanguageText("HomePage");
            if(secondRow == null) secondRow = "Home Page";
            // This title names the home page rather than navigation, for example "Tutorial - Home
            // Page" when neither key is found.
            title = string.Format("{0} - {1}", firstRow, secondRow);

            secondRow = this.TryFindLanguageText("ProductList");
            if(secondRow == null) secondRow = "Produc tList";
            subTitle = secondRow;

            secondRow = this.TryFindLanguageText("ProductListDescription");
            if(secondRow == null) secondRow = "The buttons listed below the products can help you direct jump to the dedicated function page of each product.";
            description = secondRow;

            this.ChangeText2MessageBox(title, subTitle, description);

        }

        /********************************************************
         * Method to change MessageBox position
         * ******************************************************/
        private void ChangePosition2MessageBox(double newLeft, double newTop) {

            // These attached properties only place the message box inside a Canvas parent.
            Canvas.SetLeft(this.UcInstructionMessageBox, newLeft);
            Canvas.SetTop(this.UcInstructionMessageBox, newTop);

        }

        /********************************************************
        * Method to adjust arrow tail of MessageBox
        * ******************************************************/
        private void ChangeTailPosition2MessageBox(Visibility arrowUpVisibility, Thickness arrowUpMargin,
            Visibility arrowLeftVisibility, Thickness arrowLeftMargin) {
            
            // Each tail property is written only on a change. A margin is applied only to a
            // visible tail, so a collapsed tail keeps its old margin.
            if (this.UcInstructionMessageBox.ArrowUpTailVisibility != arrowUpVisibility) this.UcInstructionMessageBox.ArrowUpTailVisibility = arrowUpVisibility;
            if(arrowUpVisibility == Visibility.Visible && this.UcInstructionMessageBox.ArrowUpTailMargin != arrowUpMargin) this.UcInstructionMessageBox.ArrowUpTailMargin = arrowUpMargin;

            if (this.UcInstructionMessageBox.ArrowLeftTailVisibility != arrowLeftVisibility) this.UcInstructionMessageBox.ArrowLeftTailVisibility = arrowLeftVisibility;
            if(arrowLeftVisibility == Visibility.Visible && this.UcInstructionMessageBox.ArrowLeftTailMargin != arrowLeftMargin) this.UcInstructionMessageBox.ArrowLeftTailMargin = arrowLeftMargin;
        }

        /********************************************************
         * Methods to adjust title and content of the MessageBox
         * ******************************************************/
        private void ChangeText2MessageBox(string newTitle, string newSubTitle, string newText) {

            // Title, subtitle and text are all replaced on every call, so nothing carries over
            // from the previous step.
            this.UcInstructionMessageBox.Title = newTitle;
            this.UcInstructionMessageBox.SubTitle = newSubTitle;
            this.UcInstructionMessageBox.Text = newText;

        }

        /********************************************************
        * Method that toggle the Silver and yellow boarder to highlight what is currently described
        * ******************************************************/
        private void ShowHighlightBorder(int newIndex) {

            // For values 1 to 3 exactly one of the three borders is visible, and any other value
            // collapses all three. Each border is assigned every time, with no compare first.
            this.HighlightUserControlBorder.Visibility = (newIndex == 1) ? Visibility.Visible : Visibility.Collapsed;
            this.HighlightButtonBorder.Visibility = (newIndex == 2) ? Visibility.Visible : Visibility.Collapsed;
            this.HighlighProductListBorder.Visibility = (newIndex == 3) ? Visibility.Visible : Visibility.Collapsed;

        }

        /**************************************************
         * Method to change the display of button content (text) according to status
         ************************************************/
        private void ChangeButtonContent() {
            string newContent;
            // The labels take the lookup result as it is, with no English fallback, so a null
            // result is assigned unchanged.
            newContent = this.TryFindLanguageText("Skip");
            this.UcInstructionMessageBox.SkipButtonContent = newContent;

            newContent = this.TryFindLanguageText("Finish");
            this.UcInstructionMessageBox.FinishButtonContent = newContent;
        }

        /************************************
         * Event Handlers
         ************************************/
        private void UcInstructionMessageBox_CloseButtonClick(object sender, RoutedEventArgs e) {
            // Passes the close on under this control's own event, so owners never deal with the
            // inner message box.
            this.RaiseOnCloseButtonClick();
        }

        private void UcInstructionMessageBox_ValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e) {

            // Ignores changes not raised by an InstructionMessageBox.
            if (!(sender is InstructionMessageBox)) return;

            // Each step rebuilds the message box content before switching the highlight. Values
            // outside 1 to 3 leave both unchanged.
            switch (e.NewValue) {
                case 1:
                    this.ShowNavigationBar2MessageBox();
                    this.ShowHighlightBorder(e.NewValue);
                    break;
                case 2:
                    this.ShowHomePageButton2MessageBox();
                    this.ShowHighlightBorder(e.NewValue);
                    break;
                case 3:
                    this.ShowProductbutton2MessageBox();
                    this.ShowHighlightBorder(e.NewValue);
                    break;
                default:
                    break;
            }

        }

        /*****************************************
         * Method to find text in language resource by specified key. (resource file content, language)
         * *************************************/
        private string TryFindLanguageText(string resourceKey) {

            string returnString = string.Empty;
            string systemLanguage = string.Empty;

            // A null or empty key returns string.Empty at once, before any reader is built.
            if (string.IsNullOrEmpty(resourceKey) || string.IsNullOrEmpty(resourceKey)) return returnString;

            // Reader created once per control from the system language and the "WELMELIO" resource
            // set. Later lookups reuse it.
            if (this.m_languageReader == null) {
                systemLanguage = GCC_Main_COMM_Fun.Tool_Fun.Get_System_Lang();
                this.m_languageReader = new GCC_Main_COMM_Fun.Lang();
                this.m_languageReader.Set_Lang_File_Resource(systemLanguage, "WELMELIO");
            }

            // The result from Get_Lang is passed back unchanged, and the callers' null checks
            // decide whether English is used instead.
            returnString = this.m_languageReader.Get_Lang(resourceKey);
            return returnString;

        }

    #endregion
    }
}
