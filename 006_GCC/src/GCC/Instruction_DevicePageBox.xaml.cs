/*
 * Runs a three-step device-page tutorial in the embedded instruction message box and passes its
 * close button on as this control's bubbling CloseButtonClick event. On Loaded it localizes the
 * Skip and Finish buttons, caps the message box value from NavigationStatus.Current_Page_Nav, and
 * shows the first step's position, tail and text. After that, the message box's ValueChanged
 * drives everything: values 1 to 3 each pick a prompt method and a size and place for the
 * highlight border. NavigationStatus must be set before Loaded, because the cap is read from it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace GCC
{
    public partial class InstructionDevicePageBox : UserControl
    {
       #region "Properties"

        //'''''''''''''''
        //Dependency Event
        //'''''''''''''''
        public static readonly RoutedEvent CloseButtonClickEvent =
            EventManager.RegisterRoutedEvent("CloseButtonClick", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(InstructionDevicePageBox));

        /// <summary>
        /// Handlers go through AddHandler and RemoveHandler, so an ancestor can also listen while
        /// the event bubbles up.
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
        /// Cleared by the constructor, so a reader only takes effect if it is assigned after
        /// construction and before Loaded runs the first lookup. Otherwise TryFindLanguageText
        /// builds its own.
        /// </summary>
        public GCC_Main_COMM_Fun.Lang LanguageReader
        {
            get { return m_languageReader; }
            set { m_languageReader = value; }
        }

        private Nav_Class m_navigationStatus;

        /// <summary>
        /// Must be non-null by the time Loaded fires. The constructor leaves it null, and
        /// ChangeMaximizeValue2MessageBox reads Current_Page_Nav from it.
        /// </summary>
        public Nav_Class NavigationStatus
        {
            get { return m_navigationStatus; }
            set { m_navigationStatus = value; }
        }

       #endregion "Properties"

       #region "Methods"

        public InstructionDevicePageBox()
        {
            InitializeComponent();

            m_languageReader = null;
            m_navigationStatus = null;

            // Work waits for Loaded, so LanguageReader and NavigationStatus can be set after
            // construction.
            this.Loaded += InstructionDevicePageBox_Loaded;
        }

        //**********************************
        //user define event trigger function
        //**********************************

        protected void RaiseOnCloseButtonClick()
        {
            // Raised with this control's own routed event, so listeners see this control as the
            // source.
            RoutedEventArgs arg = new RoutedEventArgs(InstructionDevicePageBox.CloseButtonClickEvent);
            this.RaiseEvent(arg);
        }

        private void InstructionDevicePageBox_Loaded(object sender, RoutedEventArgs e)
        {
            // The first prompt is shown directly, but ShowHighlightBorder is not called here. The
            // highlight border keeps its XAML state until ValueChanged reports 1, 2 or 3.
            ChangeButtonContent();
            ChangeMaximizeValue2MessageBox(this.NavigationStatus);
            ShowFunctionBar2MessageBox();
        }

        /*
         * Synchronous modification of maximization value in message box
         */
        private void ChangeMaximizeValue2MessageBox(Nav_Class navigationStatus) {

            // The starting 0 is always replaced: Cap_Page gives 3, Cap_Page_2 gives 2 and every
            // other page gives 3. With 2, the product-panel step that ValueChanged handles for
            // value 3 lies above the cap.
            int newValue = 0;

            switch (navigationStatus.Current_Page_Nav) {
                case Nav_Class.Page_Nav_enum.Cap_Page:
                    newValue = 3;
                    break;
                case Nav_Class.Page_Nav_enum.Cap_Page_2:
                    newValue = 2;
                    break;
                default:
                    newValue = 3;
                    break;
            }


            // The maximum is assigned only when it differs from the current one.
            if (this.UcInstructionMessageBox.MaximizeValue != newValue) this.UcInstructionMessageBox.MaximizeValue = newValue;
        }

        /********************************************************
         * Method that modify display of MessageBox for guidance on different 
         * navigation messages
         ********************************************************/
        private void ShowFunctionBar2MessageBox() {

            Thickness arrowUpMargin = new Thickness(0.0, 40.0, 0.0, 0.0);
            Visibility arrowUpVisibility = Visibility.Collapsed;

            Thickness arrowLeftMargin = new Thickness(40.0, 0.0, 0.0, 0.0);
            Visibility arrowLeftVisibility = Visibility.Visible;

            string title = string.Empty;
            string subTitle = string.Empty;
            string description = string.Empty;

            // Steps 1 and 2 share the position (125, 105) and the tail settings. Their prompts
            // differ only in the description key and its fallback.
            this.ChangePosition2MessageBox(125.0, 105.0);
            this.ChangeTailPosition2MessageBox(arrowLeftVisibility, arrowLeftMargin, arrowUpVisibility, arrowUpMargin);

            // The title combines the localized "Tutorial" and "Device Page" texts through
            // TryFindTitle.
            title = this.TryFindTitle();

            // The English text is used only when the lookup returns null. An empty string is shown
            // as it is.
            subTitle = this.TryFindLanguageText("FunctionMenu");
            if(subTitle == null) subTitle = "Function Menu";

            description = this.TryFindLanguageText("FunctionMenuDescription");
            if(description == null) description = "All installed functions will be listed here. You can use mouse wheel or press the buttons to scroll the menu bar.";
            this.ChangeText2MessageBox(title, subTitle, description);

        }

        /********************************************************
         * Method that modify display of MessageBox for guidance on different 
         * navigation messages
         ********************************************************/
        private void ShowFunctionButton2MessageBox()
        {

            Thickness arrowUpMargin = new Thickness(0.0, 40.0, 0.0, 0.0);
            Visibility arrowUpVisibility = Visibility.Collapsed;

            Thickness arrowLeftMargin = new Thickness(40.0, 0.0, 0.0, 0.0);
            Visibility arrowLeftVisibility = Visibility.Visible;

            string title = string.Empty;
            string subTitle = string.Empty;
            string description = string.Empty;

            this.ChangePosition2MessageBox(125.0, 105.0);
            this.ChangeTailPosition2MessageBox(arrowLeftVisibility, arrowLeftMargin, arrowUpVisibility, arrowUpMargin);

            title = this.TryFindTitle();

            subTitle = this.TryFindLanguageText("FunctionMenu");
            if (subTitle == null) subTitle = "Function Menu";

            // This is the second function-menu description key, so steps 1 and 2 keep the same
            // subtitle but show different body text.
            description = this.TryFindLanguageText("FunctionMenuDescription2");
            if (description == null) description = "Chose the function you want.";
            this.ChangeText2MessageBox(title, subTitle, description);

        }

        /********************************************************
        * Method that modify display of MessageBox for guidance on different 
        * navigation messages
        ********************************************************/
        private void ShowProductPanel2MessageBox() {

            Thickness arrowUpMargin = new Thickness(0.0, 40.0, 0.0, 0.0);
            Visibility arrowUpVisibility = Visibility.Visible;

            Thickness arrowLeftMargin = new Thickness(40.0, 0.0, 0.0, 0.0);
            Visibility arrowLeftVisibility = Visibility.Collapsed;

            string title = string.Empty;
            string subTitle = string.Empty;
            string description = string.Empty;

            // Step 3 moves the box down to (320, 360) and reverses which tail flag is visible
            // compared with steps 1 and 2.
            double left = 320.0;
            double top = 360.0;

            this.ChangePosition2MessageBox(left, top);
            this.ChangeTailPosition2MessageBox(arrowLeftVisibility, arrowLeftMargin, arrowUpVisibility, arrowUpMargin);

            title = this.TryFindTitle();

            subTitle = this.TryFindLanguageText("ProductList");
            if (subTitle == null) subTitle = "Product List";

            description = this.TryFindLanguageText("ProductListDescription2");
            if (description == null) description = "Select the produt to adjust.";
            this.ChangeText2MessageBox(title, subTitle, description);

        }
          

        /********************************************************
         * Method to change MessageBox position
         * ******************************************************/
        private void ChangePosition2MessageBox(double newLeft, double newTop) {

            // Canvas.Left and Canvas.Top only place the box when its parent is a Canvas.
            Canvas.SetLeft(this.UcInstructionMessageBox, newLeft);
            Canvas.SetTop(this.UcInstructionMessageBox, newTop);

        }

        /********************************************************
        * Method to adjust arrow tail of MessageBox
        * ******************************************************/
        private void ChangeTailPosition2MessageBox(Visibility arrowUpVisibility, Thickness arrowUpMargin,
            Visibility arrowLeftVisibility, Thickness arrowLeftMargin) {
            
            // The up tail is handled first, then the left tail. Each write happens only on a
            // change. A margin is applied only when its tail is visible, so a collapsed tail keeps
            // its previous margin.
            if (this.UcInstructionMessageBox.ArrowUpTailVisibility != arrowUpVisibility) this.UcInstructionMessageBox.ArrowUpTailVisibility = arrowUpVisibility;
            if(arrowUpVisibility == Visibility.Visible && this.UcInstructionMessageBox.ArrowUpTailMargin != arrowUpMargin) this.UcInstructionMessageBox.ArrowUpTailMargin = arrowUpMargin;

            if (this.UcInstructionMessageBox.ArrowLeftTailVisibility != arrowLeftVisibility) this.UcInstructionMessageBox.ArrowLeftTailVisibility = arrowLeftVisibility;
            if(arrowLeftVisibility == Visibility.Visible && this.UcInstructionMessageBox.ArrowLeftTailMargin != arrowLeftMargin) this.UcInstructionMessageBox.ArrowLeftTailMargin = arrowLeftMargin;
        }

        /********************************************************
         * Methods to adjust title and content of the MessageBox
         * ******************************************************/
        private void ChangeText2MessageBox(string newTitle, string newSubTitle, string newText) {

            // All three texts are overwritten on every call, so text from the previous step never
            // stays behind.
            this.UcInstructionMessageBox.Title = newTitle;
            this.UcInstructionMessageBox.SubTitle = newSubTitle;
            this.UcInstructionMessageBox.Text = newText;

        }

        /********************************************************
        * Method that toggle the Silver and yellow boarder to highlight what is currently described
        * ******************************************************/
        private void ShowHighlightBorder(int newIndex) {

            // The border starts as visible with zero geometry. Values 1 to 3 give it a rectangle,
            // and any other value switches it to Collapsed.
            Visibility newVisibility = Visibility.Visible;
            double newWidth = 0.0;
            double newHeight = 0.0;
            double newLeft = 0.0;
            double newTop = 0.0;

            switch (newIndex) {
                case 1:
                    // Works out to 2700 wide by 100 high, placed at (100, 0).
                    newWidth = 180.0 * 15.0; //180's device headder * 15 buttons
                    newHeight = 100.0; 
                    newLeft = 100.0; //100.0's LeftSidedMenuBar
                    newTop = 0.0;
                    break;
                case 2:
                    // The same top band as step 1 but narrower: 570 by 100 at (100, 0).
                    newWidth = 570.0;
                    newHeight = 100.0; //100.0's LeftSidedMenuBar
                    newLeft = 100.0;
                    newTop = 0.0;
                    break;
                case 3:
                    // A tall strip, 200 by 1300, that starts at (100, 100), just below the
                    // 100-high band used by steps 1 and 2.
                    newWidth = 200.0; //200's pannel width
                    newHeight = 1300.0; //1300's pannel height
                    newLeft = 100.0;
                    newTop = 100.0;
                    break;
                default:
                    newVisibility = Visibility.Collapsed;
                    break;
            }

            // Geometry is written only for a visible border, so a collapsed border keeps its last
            // size and place.
            if(newVisibility == Visibility.Visible) {
                Canvas.SetLeft(this.HighlightUserControlBorder, newLeft);
                Canvas.SetTop(this.HighlightUserControlBorder, newTop);
                this.HighlightUserControlBorder.Width = newWidth;
                this.HighlightUserControlBorder.Height = newHeight;
            }

            // Visibility changes last, after the new rectangle is in place, and only when it
            // differs.
            if (this.HighlightUserControlBorder.Visibility != newVisibility) this.HighlightUserControlBorder.Visibility = newVisibility;


        }

        /**************************************************
         * Method to change the display of button content (text) according to status
         ************************************************/
        private void ChangeButtonContent() {
            string newContent;
            // Both button labels come straight from the lookup with no English fallback, so a null
            // result is assigned as it is.
            newContent = this.TryFindLanguageText("Skip");
            this.UcInstructionMessageBox.SkipButtonContent = newContent;

            newContent = this.TryFindLanguageText("Finish");
            this.UcInstructionMessageBox.FinishButtonContent = newContent;
        }

        /************************************
         * Event Handlers
         ************************************/
        private void UcInstructionMessageBox_CloseButtonClick(object sender, RoutedEventArgs e) {
            // Passes the close on under this control's own event, so owners need not know about
            // the inner message box.
            this.RaiseOnCloseButtonClick();
        }

        private void UcInstructionMessageBox_ValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e) {

            // Changes raised by anything other than an InstructionMessageBox are ignored.
            if (!(sender is InstructionMessageBox)) return;

            // Each step first rebuilds the message box content and then moves the highlight for
            // the same value. Values outside 1 to 3 leave both as they were.
            switch (e.NewValue) {
                case 1:
                    this.ShowFunctionBar2MessageBox();
                    this.ShowHighlightBorder(e.NewValue);
                    break;
                case 2:
                    this.ShowFunctionButton2MessageBox();
                    this.ShowHighlightBorder(e.NewValue);
                    break;
                case 3:
                    this.ShowProductPanel2MessageBox();
                    this.ShowHighlightBorder(e.NewValue);
                    break;
                default:
                    break;
            }

        }

        /************************************
        * Method to try find the title of instruction (considering whether to show "Tutorial" or not)
        ************************************/
        private string TryFindTitle() {

            string firstRowText = string.Empty;
            string secondRowText = string.Empty;
            string returnText = string.Empty;

            // Each half falls back on its own. For example, a found "Tutorial" text with no
            // "DevicePage" entry gives the found text followed by " - Device Page".
            firstRowText = this.TryFindLanguageText("Tutorial");
            if (firstRowText == null) firstRowText = "Tutorial";

            secondRowText = this.TryFindLanguageText("DevicePage");
            if(secondRowText == null) secondRowText = "Device Page";

            return string.Format("{0} - {1}", firstRowText, secondRowText);
        }

        /*****************************************
         * Method to find text in language resource by specified key. (resource file content, language)
         * *************************************/
        private string TryFindLanguageText(string resourceKey) {

            string returnString = string.Empty;
            string systemLanguage = string.Empty;

            // A null or empty key returns string.Empty at once, before any reader is created.
            if (string.IsNullOrEmpty(resourceKey) || string.IsNullOrEmpty(resourceKey)) return returnString;

            // Created once per control from the system language and the "WELMELIO" resource set.
            // Later lookups reuse it.
            if (this.m_languageReader == null) {
                systemLanguage = GCC_Main_COMM_Fun.Tool_Fun.Get_System_Lang();
                this.m_languageReader = new GCC_Main_COMM_Fun.Lang();
                this.m_languageReader.Set_Lang_File_Resource(systemLanguage, "WELMELIO");
            }

            // The reader's result is returned unchanged, whatever it is. The callers' null checks
            // work on this value.
            returnString = this.m_languageReader.Get_Lang(resourceKey);
            return returnString;

        }

        #endregion
    }
}
