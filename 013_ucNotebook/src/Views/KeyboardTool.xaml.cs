/*
 * Hosts the keyboard assignment view. The constructor reads the device id and creates one of three
 * view models. It picks which layout control becomes that model's myKeyAssignment from the system
 * language, the keyboard format, the light bar and the panel size, and records the choice in
 * flags. UICulture loads the matching string dictionary once and hands the translated titles to
 * FusionService. doInitMatrix loads the key matrix and starts a one-second one-shot timer, whose
 * OnTick uses the same flags to parse the chosen control's matrix; a three-second timer started by
 * the constructor calls SetGammingMode. GetMacroList fills the macro combo box, and
 * updateCurrentKeyMatrixXml writes the current matrix back to the active profile.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ucNotebook.Views {

    public partial class KeyboardTool : UserControl {
        /// <summary>
        /// Static, so the culture last passed to UICulture is shared by every instance. It holds
        /// the passed code even when no dictionary matches it: "it-IT" is stored here while
        /// eng.xaml is loaded.
        /// </summary>
        public static string sCurrent_lang = "en-US";
        /// <summary>
        /// Once-only guard for doInitMatrix. It is never reset, so later calls on the same instance
        /// do nothing.
        /// </summary>
        private bool doInit = false;
        /// <summary>
        /// Item source of cb_Macro. A plain List raises no change notifications, so GetMacroList
        /// calls Items.Refresh after refilling it.
        /// </summary>
        private List<Student> listOfStudents = new List<Student>();
        /// <summary>
        /// Tag of the key checkbox last checked, or empty after an uncheck. CheckBox_Click keeps
        /// only one tag at a time.
        /// </summary>
        private string myKeyTag = string.Empty;
        /// <summary>
        /// One-shot timer: doInitMatrix starts it and OnTick stops it on its first tick, so the
        /// matrix is parsed once per start.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// The constructor starts this timer unless the keyboard is Cool, and OnTickGameMode stops
        /// it on its first tick.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timerGameMode = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Translated titles in a fixed order, built by UICulture and handed to
        /// FusionService.kbtoolTitles; readers depend on each title's position.
        /// </summary>
        private List<string> kbTitles = new List<string>();
        /// <summary>
        /// The constructor creates only one of these three view models, chosen by device id. The
        /// other two stay null, and isPeripherals and isCopilot tell which one is live.
        /// </summary>
        public ucNotebook.ViewModels.KeyboardToolViewModel myKeyboardModel { get; set; }
        public ucNotebook.ViewModels.KeyboardToolPeripheralsViewModel myKeyboardModelPeripherals { get; set; }
        public ucNotebook.ViewModels.KeyboardToolCopilotViewModel myKeyboardModelCopilot { get; set; }

        /// <summary>
        /// Layout flags set by the constructor and read by OnTick to pick the control whose matrix
        /// is parsed. Each constructor path sets at most one of isJP65, isJP, isUs65 and isUk65.
        /// Paths that pick a plain US, UK or JP control by format code alone set none of them.
        /// </summary>
        private bool isJP65 = false;
        private bool isJP = false;
        private bool isUs65 = false;
        private bool isUk65 = false;
        /// <summary>
        /// These two are mutually exclusive: isPeripherals is set for device id 7A5A and isCopilot
        /// for ids 8005 to 8009. When both are false, the base view model is in use.
        /// </summary>
        private bool isPeripherals = false;
        private bool isCopilot = false;
        /// <summary>
        /// The three branches repeat the same decision tree. They differ in the view model, in the
        /// Copilot US and UK controls, and in which panel sizes and culture checks lead to the 65
        /// layouts.
        /// </summary>
        public KeyboardTool() {
            InitializeComponent();
            // Binds the combo to this list object itself. GetMacroList later changes the same list
            // rather than replacing it, so the binding stays valid.
            cb_Macro.ItemsSource = listOfStudents;

            // Ids are compared after ToUpper, so "7a5a" matches as well. A null id would throw
            // here.
            string mID = KeyboardDomainLogic.FusionController.GetDeviceId();
            if (mID.ToUpper() == "7A5A") {
                isPeripherals = true;
                myKeyboardModelPeripherals = new ViewModels.KeyboardToolPeripheralsViewModel();

                // The format code is read before the language check. In the ja-JP branch it is
                // ignored, and a JP layout is used whatever it says.
                int type = myKeyboardModelPeripherals.GetKeyboardFormat();
                var currentCulture = Service.Helpers.Get_System_Lang();
                // For ja-JP, the JP 65 layout needs a Digital keyboard, a light bar and a 16-inch
                // panel together. Any other combination falls back to the plain JP layout, with
                // isJP set.
                if (currentCulture == "ja-JP")
                {
                    if (KeyboardDomainLogic.FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.Digital)
                    {
                        if (KeyboardDomainLogic.FusionController.ExistLightBar())
                        {
                            if (ComHeader.ComData.PanelSize == ComHeader.ENUM_PANEL._16inch)
                            {
                                myKeyboardModelPeripherals.myKeyAssignment = myAssignmentKbJP65;
                                isJP65 = true;
                            }
                            else
                            {
                                myKeyboardModelPeripherals.myKeyAssignment = myAssignmentKbJP;
                                isJP = true;
                            }
                        }
                        else
                        {
                            myKeyboardModelPeripherals.myKeyAssignment = myAssignmentKbJP;
                            isJP = true;
                        }
                    }
                    else
                    {
                        myKeyboardModelPeripherals.myKeyAssignment = myAssignmentKbJP;
                        isJP = true;
                    }
                }
                else
                {
                    // Format 0 selects myAssignmentKbUS, 1 myAssignmentKbUK and 2
                    // myAssignmentKbJP, and 3 selects US with a possible 65 upgrade. Any other
                    // code assigns nothing here.
                    switch (type)
                    {
                        case 0:
                            myKeyboardModelPeripherals.myKeyAssignment = myAssignmentKbUS;
                            break;
                        case 1:
                            myKeyboardModelPeripherals.myKeyAssignment = myAssignmentKbUK;
                            break;
                        case 2:
                            myKeyboardModelPeripherals.myKeyAssignment = myAssignmentKbJP;
                            break;
                        case 3:
                            // US is assigned first as the fallback. It is replaced only when the
                            // Digital, light bar and 16-inch checks all pass, so a 14-inch panel
                            // keeps the plain US layout with no 65 flag set.
                            myKeyboardModelPeripherals.myKeyAssignment = myAssignmentKbUS;

                            if (KeyboardDomainLogic.FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.Digital)
                            {
                                if (KeyboardDomainLogic.FusionController.ExistLightBar())
                                {
                                    if (ComHeader.ComData.PanelSize == ComHeader.ENUM_PANEL._16inch)
                                    {
                                        // UK 65 is chosen if the system language is en-GB, or else
                                        // if the current region's display name, lowercased, equals
                                        // "united kingdom". Anything else gets the US 65 layout.
                                        if (currentCulture == "en-GB")
                                        {
                                            myKeyboardModelPeripherals.myKeyAssignment = myAssignmentKbUK65;
                                            isUk65 = true;
                                        }
                                        else
                                        {
                                            // Peripherals devices skip the input-language test
                                            // used by the other two branches and go straight to
                                            // the region name.
                                            if (System.Globalization.RegionInfo.CurrentRegion.DisplayName.ToLower() == "united kingdom")
                                            {
                                                myKeyboardModelPeripherals.myKeyAssignment = myAssignmentKbUK65;
                                                isUk65 = true;
                                            }
                                            else
                                            {
                                                myKeyboardModelPeripherals.myKeyAssignment = myAssignmentKbUS65;
                                                isUs65 = true;
                                            }
                                        }
                                    }
                                }
                                
                            }

                            break;
                        default:
                            break;
                    }
                }

                // All three branches set these two buttons the same way: btnDefault shown and
                // btnRestore hidden.
                btnDefault.Visibility = Visibility.Visible;
                btnRestore.Visibility = Visibility.Collapsed;

                // From here on, XAML bindings on this control resolve against the peripherals view
                // model.
                this.DataContext = myKeyboardModelPeripherals;
            }
            else
            {
                // Ids are matched as exact strings, so only these five values select the Copilot
                // view model; "800A", for example, falls through to the base model.
                if (mID.ToUpper() == "8005" || mID.ToUpper() == "8006" || mID.ToUpper() == "8007" || mID.ToUpper() == "8008" || mID.ToUpper() == "8009")
                {
                    isCopilot = true;
                    myKeyboardModelCopilot = new ViewModels.KeyboardToolCopilotViewModel();

                    int type = myKeyboardModelCopilot.GetKeyboardFormat();
                    var currentCulture = Service.Helpers.Get_System_Lang();
                    if (currentCulture == "ja-JP")
                    {
                        if (KeyboardDomainLogic.FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.Digital)
                        {
                            if (KeyboardDomainLogic.FusionController.ExistLightBar())
                            {
                                // Unlike the other two branches, the JP 65 layout here also
                                // accepts a 14-inch panel.
                                if (ComHeader.ComData.PanelSize == ComHeader.ENUM_PANEL._16inch || ComHeader.ComData.PanelSize == ComHeader.ENUM_PANEL._14inch)
                                {
                                    myKeyboardModelCopilot.myKeyAssignment = myAssignmentKbJP65;
                                    isJP65 = true;
                                }
                                else
                                {
                                    myKeyboardModelCopilot.myKeyAssignment = myAssignmentKbJP;
                                    isJP = true;
                                }
                            }
                            else
                            {
                                myKeyboardModelCopilot.myKeyAssignment = myAssignmentKbJP;
                                isJP = true;
                            }
                        }
                        else
                        {
                            myKeyboardModelCopilot.myKeyAssignment = myAssignmentKbJP;
                            isJP = true;
                        }
                    }
                    else
                    {
                        // This uses the same format mapping as the peripherals branch, but formats
                        // 0, 1 and 3 use the Copilot US and UK controls. Format 2 still uses the
                        // shared JP control.
                        switch (type)
                        {
                            case 0:
                                myKeyboardModelCopilot.myKeyAssignment = myAssignmentKbUSCopilot;
                                break;
                            case 1:
                                myKeyboardModelCopilot.myKeyAssignment = myAssignmentKbUKCopilot;
                                break;
                            case 2:
                                myKeyboardModelCopilot.myKeyAssignment = myAssignmentKbJP;
                                break;
                            case 3:
                                myKeyboardModelCopilot.myKeyAssignment = myAssignmentKbUSCopilot;

                                if (KeyboardDomainLogic.FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.Digital)
                                {
                                    if (KeyboardDomainLogic.FusionController.ExistLightBar())
                                    {
                                        if (ComHeader.ComData.PanelSize == ComHeader.ENUM_PANEL._16inch || ComHeader.ComData.PanelSize == ComHeader.ENUM_PANEL._14inch)
                                        {
                                            if (currentCulture == "en-GB")
                                            {
                                                myKeyboardModelCopilot.myKeyAssignment = myAssignmentKbUK65Copilot;
                                                isUk65 = true;
                                            }
                                            else
                                            {
                                                // The UK test has three steps: the system language
                                                // first, then the active input language, and only
                                                // then the region name. The first en-GB or United
                                                // Kingdom match picks the UK 65 Copilot layout.
                                                if (System.Windows.Input.InputLanguageManager.Current.CurrentInputLanguage.ToString() == "en-GB")
                                                {
                                                    myKeyboardModelCopilot.myKeyAssignment = myAssignmentKbUK65Copilot;
                                                    isUk65 = true;
                                                }
                                                else
                                                {
                                                    if (System.Globalization.RegionInfo.CurrentRegion.DisplayName.ToLower() == "united kingdom")
                                                    {
                                                        myKeyboardModelCopilot.myKeyAssignment = myAssignmentKbUK65Copilot;
                                                        isUk65 = true;
                                                    }
                                                    else
                                                    {
                                                        myKeyboardModelCopilot.myKeyAssignment = myAssignmentKbUS65Copilot;
                                                        isUs65 = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                break;
                            default:
                                break;
                        }
                    }

                    btnDefault.Visibility = Visibility.Visible;
                    btnRestore.Visibility = Visibility.Collapsed;

                    // From here on, bindings resolve against the Copilot view model.
                    this.DataContext = myKeyboardModelCopilot;
                }
                else
                {
                    // Fallback for every device id not matched above.
                    myKeyboardModel = new ViewModels.KeyboardToolViewModel();

                    int type = myKeyboardModel.GetKeyboardFormat();
                    var currentCulture = Service.Helpers.Get_System_Lang();
                    if (currentCulture == "ja-JP")
                    {
                        if (KeyboardDomainLogic.FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.Digital)
                        {
                            if (KeyboardDomainLogic.FusionController.ExistLightBar())
                            {
                                // As in the peripherals branch, the JP 65 layout here needs a
                                // 16-inch panel. The US and UK 65 check below also accepts
                                // 14-inch.
                                if (ComHeader.ComData.PanelSize == ComHeader.ENUM_PANEL._16inch)
                                {
                                    myKeyboardModel.myKeyAssignment = myAssignmentKbJP65;
                                    isJP65 = true;
                                }
                                else
                                {
                                    myKeyboardModel.myKeyAssignment = myAssignmentKbJP;
                                    isJP = true;
                                }
                            }
                            else
                            {
                                myKeyboardModel.myKeyAssignment = myAssignmentKbJP;
                                isJP = true;
                            }
                        }
                        else
                        {
                            myKeyboardModel.myKeyAssignment = myAssignmentKbJP;
                            isJP = true;
                        }
                    }
                    else
                    {
                        switch (type)
                        {
                            case 0:
                                myKeyboardModel.myKeyAssignment = myAssignmentKbUS;
                                break;
                            case 1:
                                myKeyboardModel.myKeyAssignment = myAssignmentKbUK;
                                break;
                            case 2:
                                myKeyboardModel.myKeyAssignment = myAssignmentKbJP;
                                break;
                            case 3:
                                myKeyboardModel.myKeyAssignment = myAssignmentKbUS;

                                if (KeyboardDomainLogic.FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.Digital)
                                {
                                    if (KeyboardDomainLogic.FusionController.ExistLightBar())
                                    {
                                        if (ComHeader.ComData.PanelSize == ComHeader.ENUM_PANEL._16inch || ComHeader.ComData.PanelSize == ComHeader.ENUM_PANEL._14inch)
                                        {
                                            if (currentCulture == "en-GB")
                                            {
                                                myKeyboardModel.myKeyAssignment = myAssignmentKbUK65;
                                                isUk65 = true;
                                            }
                                            else
                                            {
                                                // Same three-step UK test as the Copilot branch:
                                                // system language, then input language, then region
                                                // display name.
                                                if (System.Windows.Input.InputLanguageManager.Current.CurrentInputLanguage.ToString() == "en-GB")
                                                {
                                                    myKeyboardModel.myKeyAssignment = myAssignmentKbUK65;
                                                    isUk65 = true;
                                                }
                                                else
                                                {
                                                    if (System.Globalization.RegionInfo.CurrentRegion.DisplayName.ToLower() == "united kingdom")
                                                    {
                                                        myKeyboardModel.myKeyAssignment = myAssignmentKbUK65;
                                                        isUk65 = true;
                                                    }
                                                    else
                                                    {
                                                        myKeyboardModel.myKeyAssignment = myAssignmentKbUS65;
                                                        isUs65 = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                break;
                            default:
                                break;
                        }
                    }

                    btnDefault.Visibility = Visibility.Visible;
                    btnRestore.Visibility = Visibility.Collapsed;

                    // From here on, bindings resolve against the base view model.
                    this.DataContext = myKeyboardModel;
                }
            }

            // The one-second timer is wired here, but only doInitMatrix starts it.
            _timer.Tick += OnTick;
            _timer.Interval = TimeSpan.FromSeconds(1);

            _timerGameMode.Tick += OnTickGameMode;
            _timerGameMode.Interval = TimeSpan.FromSeconds(3);

            // With a Cool keyboard this timer never starts, so OnTickGameMode never runs and never
            // fills the device name text.
            if(KeyboardDomainLogic.FusionController.myYE != KeyboardDomainLogic.FusionController.YEKeyboard.Cool)
            {
                _timerGameMode.Start();
            }
        }

        private bool isInitKbtool = false;
        /// <summary>
        /// The body runs once per instance. A second call, even with a different culture, returns
        /// at once, so the language cannot be switched later and kbTitles is not filled twice.
        /// </summary>
        public void UICulture(string CurrentUICulture) {
            if (isInitKbtool)
                return;
            else isInitKbtool = true;

            // Maps the culture code to a dictionary file name. Any code not listed, such as
            // "it-IT", keeps the eng.xaml default.
            string lang = "eng.xaml";
            if (CurrentUICulture == "en-US") lang = "eng.xaml";
            else if (CurrentUICulture == "zh-CN") lang = "chs.xaml";
            else if (CurrentUICulture == "zh-TW") lang = "cht.xaml";
            else if (CurrentUICulture == "ko-KR") lang = "ko-KR.xaml";
            else if (CurrentUICulture == "ja-JP") lang = "ja-JP.xaml";
            else if (CurrentUICulture == "fr-FR") lang = "fr-FR.xaml";
            else if (CurrentUICulture == "de-DE") lang = "de-DE.xaml";
            else if (CurrentUICulture == "es-ES") lang = "es-ES.xaml";
            else if (CurrentUICulture == "ru-RU") lang = "ru-RU.xaml";

            sCurrent_lang = CurrentUICulture;

            ResourceDictionary dict = new ResourceDictionary();
            // If setting the chosen source throws, the English dictionary is used instead. An
            // exception from the fallback itself is not caught.
            try {
                dict.Source = new Uri("/ucNotebook;component/Langs/KbTool/" + lang, UriKind.Relative);
            }
            catch {
                dict.Source = new Uri("/ucNotebook;component/Langs/KbTool/eng.xaml", UriKind.Relative);
            }
            // The dictionary is merged before the FindResource calls below, which look keys up
            // through this control's resources. FindResource throws when a key is missing, and "as
            // string" yields null if the resource is not a string.
            this.Resources.MergedDictionaries.Add(dict);


            txtSelectEffect.Text = this.FindResource("SELECT FUNCTION") as string;
            txtProfiles.Text = this.FindResource("PROFILES") as string;
            txtApply.Text = this.FindResource("APPLY") as string;
            txtClear.Text = this.FindResource("CLEAR ASSIGNMENT") as string;
            txtDefault.Text = this.FindResource("DEFAULT") as string;
            txtMacro.Text = this.FindResource("MACRO") as string;
            txtDefault0.Text = this.FindResource("DEFAULT") as string;

            // Order matters here. Index 0 holds the default title, 1 the function key title, 2 the
            // macro title, and 3 to 13 the eleven action titles, fourteen entries in all.
            kbTitles.Add(this.FindResource("DEFAULT") as string);
            kbTitles.Add(this.FindResource("FUNCTION KEY") as string);
            kbTitles.Add(this.FindResource("MACRO") as string);

            kbTitles.Add(this.FindResource("MIN") as string);
            kbTitles.Add(this.FindResource("MAX") as string);
            kbTitles.Add(this.FindResource("ZOOMIN") as string);
            kbTitles.Add(this.FindResource("ZOOMOUT") as string);
            kbTitles.Add(this.FindResource("Close the Window") as string);
            kbTitles.Add(this.FindResource("MAGNIFIER") as string);
            kbTitles.Add(this.FindResource("Return to Desktop") as string);
            kbTitles.Add(this.FindResource("PREVIOUSWINDOW") as string);
            kbTitles.Add(this.FindResource("PLAY/PAUSE") as string);
            kbTitles.Add(this.FindResource("PREVIOUS") as string);
            kbTitles.Add(this.FindResource("NEXT") as string);
            // The list instance itself is shared with the service before the broadcast. Any
            // listener that reads kbtoolTitles on FUSION_KEYBOARD_MULTI_LANG_SET therefore sees
            // the filled list; the event id is sent as its numeric value in string form.
            Service.FusionService.kbtoolTitles = kbTitles;
            Service.FusionEventAggregator.BroadCast(((int)Service.FusionEvent.FUSION_KEYBOARD_MULTI_LANG_SET).ToString(), null, null);
        }


        /// <summary>
        /// Stops first, so the parse runs once per Start. The JP flags take priority and also set
        /// FusionController.isJP. Otherwise the format code picks among the layout controls.
        /// </summary>
        void OnTick(Object sender, EventArgs e) {
            _timer.Stop();
            if (isJP65) {
                myAssignmentKbJP65.parseKeyMatrix();
                KeyboardDomainLogic.FusionController.isJP = true;
                return;
            }
            else if (isJP) {
                myAssignmentKbJP.parseKeyMatrix();
                KeyboardDomainLogic.FusionController.isJP = true;
                return;
            }
            else {
                // The format is read again from whichever view model is live, not taken from the
                // constructor, so the parsed control follows the format reported at tick time.
                int type = 0;
                if (isPeripherals)
                    type = myKeyboardModelPeripherals.GetKeyboardFormat();
                else if (isCopilot)
                    type = myKeyboardModelCopilot.GetKeyboardFormat();
                else
                    type = myKeyboardModel.GetKeyboardFormat();
                switch (type)
                {
                    // Peripherals devices use the non-Copilot controls for formats 0 and 1,
                    // because only isCopilot switches to the Copilot ones.
                    case 0:
                        if (isCopilot) myAssignmentKbUSCopilot.parseKeyMatrix();
                        else myAssignmentKbUS.parseKeyMatrix();
                        break;
                    case 1:
                        if (isCopilot) myAssignmentKbUKCopilot.parseKeyMatrix();
                        else myAssignmentKbUK.parseKeyMatrix();
                        break;
                    // Reached only outside ja-JP, since every ja-JP constructor path sets isJP or
                    // isJP65. This parses the same JP control but leaves FusionController.isJP
                    // unchanged.
                    case 2:
                        myAssignmentKbJP.parseKeyMatrix();
                        break;
                    // Case 3 parses the 65 control recorded in the constructor. With neither 65
                    // flag set, each branch parses its own US control.
                    case 3:
                        System.Console.WriteLine("--------- parse key ----------");
                        if (isCopilot)
                        {
                            // isUs65 is tested before isUk65, and the constructor sets at most one
                            // of them.
                            if (isUs65)
                            {
                                myAssignmentKbUS65Copilot.parseKeyMatrix();
                            }
                            else
                            {
                                if (isUk65)
                                {
                                    myAssignmentKbUK65Copilot.parseKeyMatrix();
                                }
                                else
                                {
                                    myAssignmentKbUSCopilot.parseKeyMatrix();
                                }
                            }
                        }
                        else
                        {
                            if (isUs65)
                            {
                                myAssignmentKbUS65.parseKeyMatrix();
                            }
                            else
                            {
                                if (isUk65)
                                {
                                    myAssignmentKbUK65.parseKeyMatrix();
                                }
                                else
                                {
                                    myAssignmentKbUS.parseKeyMatrix();
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Fires once, three seconds after construction. When neither keyboard handle exists,
        /// InitKeyboard runs first, and gaming mode is set only if it returns true; otherwise only
        /// if a keyboard answers. A false result is not retried because the timer has already
        /// stopped.
        /// </summary>
        void OnTickGameMode(Object sender, EventArgs e) {
            _timerGameMode.Stop();
            // Fills the device name label every time this handler runs, whether or not a keyboard
            // handle exists.
            Device_name_text.Text = KeyboardDomainLogic.Helpers.GetModelName();
            if(KeyboardDomainLogic.FusionController.myIteKeyBoard == null && KeyboardDomainLogic.FusionController.myIoneKeyBoard == null) {
                if(KeyboardDomainLogic.FusionController.InitKeyboard() && KeyboardDomainLogic.FusionController.myYE != KeyboardDomainLogic.FusionController.YEKeyboard.Cool) {
                    KeyboardDomainLogic.FusionController.SetGammingMode();
                }
            }
            else if(KeyboardDomainLogic.FusionController.ExistIteOrIoneKeyboard() && KeyboardDomainLogic.FusionController.myYE != KeyboardDomainLogic.FusionController.YEKeyboard.Cool) {
                KeyboardDomainLogic.FusionController.SetGammingMode();
            }
        }

        /// <summary>
        /// Runs once per instance and does nothing for a Cool keyboard. Otherwise the key matrix is
        /// loaded before _timer starts, so OnTick parses the controls at least one second after
        /// LoadKeyMatrixValue returns.
        /// </summary>
        public void doInitMatrix()  //初始化
        {
            if (!doInit) {
                doInit = true;

                if(KeyboardDomainLogic.FusionController.myYE != KeyboardDomainLogic.FusionController.YEKeyboard.Cool) {
                    System.Console.WriteLine("-------- load key matrix --------");
                    KeyboardDomainLogic.FusionController.LoadKeyMatrixValue();
                }

                if(KeyboardDomainLogic.FusionController.myYE != KeyboardDomainLogic.FusionController.YEKeyboard.Cool) {
                    _timer.Start();
                }
            }
        }

        public void GetMacroList() {
            // When MacroDB.xml is absent, the method returns and the combo keeps its previous
            // items. The relative path is resolved against the process's current directory.
            if(!System.IO.File.Exists("MacroDB.xml")) {
                return;
            }

            // The parser's macros and the combo list are both cleared before repopulating, so
            // calling this again does not duplicate entries.
            KeyboardDomainLogic.ParserTool.ClearMacros();
            listOfStudents.Clear();
            KeyboardDomainLogic.ParserTool.PopulateMacros();


            // numbers is cleared before GetList runs. Each entry it then holds becomes one
            // Student, with Name set to that value and Age fixed to "x".
            KeyboardDomainLogic.FusionMacroService.numbers.Clear();
            KeyboardDomainLogic.FusionMacroService.GetList();
            foreach (var value in KeyboardDomainLogic.FusionMacroService.numbers) {
                listOfStudents.Add(new Student() { Name = value, Age = "x" });
            }
            // Refresh is needed because List<T> sends no change notification. SelectedIndex -1
            // leaves nothing selected after the reload.
            cb_Macro.Items.Refresh();
            cb_Macro.SelectedIndex = -1;
        }

        /// <summary>
        /// Writes the current key matrix into the profile XML under the id stored in the registry,
        /// with txtProfile.Text as the profile name. It returns without writing when that id is
        /// empty.
        /// </summary>
        private void updateCurrentKeyMatrixXml() {
            string profileId = KeyboardDomainLogic.RgbHelper.readCurrentMatrixIdOfRegistry();
            if(profileId == string.Empty) return;

            string keymatrix = KeyboardDomainLogic.FusionController.returnCurrentProfileKeyMatrix();

            KeyboardDomainLogic.FusionController.UpdateKeyMatrixProfileXml(profileId,keymatrix,txtProfile.Text);
        }

        /// <summary>
        /// Hides every assignment editor element at once: the hotkey border and text, the three
        /// combos, the function, media and multi-keyboard grids, and the text border.
        /// </summary>
        private void Collapsed_All()
        {
            border_Hotkey.Visibility = Visibility.Collapsed;
            tb_Hotkey.Visibility = Visibility.Collapsed;
            cb_MouseAction.Visibility = Visibility.Collapsed;
            cb_Macro.Visibility = Visibility.Collapsed;
            cb_HotKey.Visibility = Visibility.Collapsed;
            grid_FunctionKey.Visibility = Visibility.Collapsed;
            grid_MediaPlayer.Visibility = Visibility.Collapsed;
            grid_MutilKeyBoard.Visibility = Visibility.Collapsed;
            border_Hotkey.Visibility = Visibility.Collapsed;
            tb_Hotkey.Visibility = Visibility.Collapsed;
            border_text.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Acts only while cb_Select_Function is on index 6. cb_Function indexes 0 to 9 map to
        /// fixed English labels (index 5 shows "Copy"), and any other index, including -1 with
        /// nothing selected, leaves tb_Hotkey unchanged. These labels do not come from the loaded
        /// dictionary.
        /// </summary>
        private void cb_Function_DropDownClosed(object sender, EventArgs e)
        {
            if(cb_Select_Function.SelectedIndex == 6) {
                switch(cb_Function.SelectedIndex) {
                    case 0:
                        tb_Hotkey.Text = "Close the Window";
                        break;
                    case 1:
                        tb_Hotkey.Text = "Return to Desktop";
                        break;
                    case 2:
                        tb_Hotkey.Text = "Next Tab";
                        break;
                    case 3:
                        tb_Hotkey.Text = "Previous Tab";
                        break;
                    case 4:
                        tb_Hotkey.Text = "Restore Default Zoom";
                        break;
                    case 5:
                        tb_Hotkey.Text = "Copy";
                        break;
                    case 6:
                        tb_Hotkey.Text = "Paste";
                        break;
                    case 7:
                        tb_Hotkey.Text = "Cut";
                        break;
                    case 8:
                        tb_Hotkey.Text = "Undo";
                        break;
                    case 9:
                        tb_Hotkey.Text = "Redo";
                        break;
                }
            }
        }

        /// <summary>
        /// sender must be a CheckBox with a non-null Tag, or a NullReferenceException follows.
        /// Unchecking any box clears myKeyTag, even if a different key was checked after it.
        /// </summary>
        private void CheckBox_Click(Object sender, RoutedEventArgs e) {
            CheckBox cb = sender as CheckBox;
            String s = cb.Tag.ToString();
            myKeyTag = s;
            if(cb.IsChecked == true) {
                myKeyTag = s;
            }
            else {
                myKeyTag = string.Empty;
            }

        }

        private void profileSet(Object sender, RoutedEventArgs e) {
        }

        /// <summary>
        /// Calls ShowHideMacroTip with 0 on the layout control myAssignmentKb, not on this class's
        /// private method of that name, once for each tag in keyTitlesTag. It then writes the
        /// matrix back through updateCurrentKeyMatrixXml.
        /// </summary>
        private void clearAllTips() {
            for(int i=0;i<KeyboardDomainLogic.FusionController.keyTitlesTag.Length;i++) {
                string keyTag = KeyboardDomainLogic.FusionController.keyTitlesTag[i];
                myAssignmentKb.ShowHideMacroTip(keyTag, 0);
            }
            updateCurrentKeyMatrixXml();

        }
        private void ShowHideMacroTip(string myTag, int isShow)
        {
        }

        private void cb_Select_Function_DropDownClosed(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Combo item for one macro. GetMacroList creates one per name, with Name carrying the
        /// macro name.
        /// </summary>
        public sealed class Student {
            public string Name { get; set; }
            public string Age { get; set; }
        }
    }
}
