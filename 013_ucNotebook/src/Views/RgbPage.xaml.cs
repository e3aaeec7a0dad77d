/*
 * Builds the RGB lighting page for a notebook keyboard and its optional light bar. The constructor
 * initializes the keyboard through FusionController if needed. It then picks one IRgbViewModel
 * implementation from the chipset, keyboard generation, light-bar presence, device id and vendor
 * id, adjusts the matching visuals, and binds that model as DataContext. Public methods called by
 * the host (culture, sync, hotkey, resume, AI boost, color) mostly forward to that model. Three
 * one-shot DispatcherTimers defer work: culture titles, post-sync restore and keyboard resume.
 * Profile add and rename share one text box, shown by the profile controls and committed with
 * Enter.
 */
using ComHeader;
using KeyboardDomainLogic;
using KeyboardModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ucNotebook.Global;
using ucNotebook.Service;
using ucNotebook.ViewModels;
using ucNotebook.UserControls;
using System.Windows.Threading;
using Color_Setting_Usercontrol;

namespace ucNotebook.Views
{
    /// <summary>
    /// Attached bool property that moves keyboard focus to an element when the property becomes
    /// true, so bindings can drive focus.
    /// </summary>
    public static class FocusExtension
    {
        /// <summary>
        /// Get/Set accessors follow the WPF naming pattern that lets XAML use the attached property
        /// "IsFocused".
        /// </summary>
        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        /// <summary>
        /// Defaults to false. The callback runs only when the value actually changes, so focusing
        /// the same element again needs the value to go back to false first.
        /// </summary>
        public static readonly DependencyProperty IsFocusedProperty =
         DependencyProperty.RegisterAttached(
         "IsFocused", typeof(bool), typeof(FocusExtension),
         new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));

        private static void OnIsFocusedPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast requires the property to be attached to a UIElement; any other
            // DependencyObject throws InvalidCastException here.
            var uie = (UIElement)d;
            // Only a change to true acts; a change to false leaves focus where it is.
            if ((bool)e.NewValue)
            {
                uie.Focus();
            }
        }

    }

    public partial class RgbPage : UserControl, IGetSetData
    {
        /// <summary>
        /// Stays null when no keyboard is found. Only OnTick, ProfileChangeEvent,
        /// EditProfileEvent and AiBoostKeyboardLedControl test it before use.
        /// </summary>
        public IRgbViewModel myDiViewModel = null;
        public RgbPageViewModel myRgbModel { get; set; }

        /// <summary>
        /// One-shot delay started at the end of UICulture; OnTick stops it, then pushes the
        /// localized titles to the view model.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// The order of Add calls in UICulture fixes each title's index in this list, and the same
        /// list instance is handed to FusionService.
        /// </summary>
        private List<String> rgbTitles = new List<string>();
        private string uiLanguage = String.Empty;
        public bool initGeneral = false;

        /// <summary>
        /// Set only in the constructor; when false, no view model is created and DataContext is not
        /// assigned.
        /// </summary>
        private bool isExistKeyboard = false;

        /// <summary>
        /// Started when sync is switched off outside the tray-close case; OnTickSynch stops it
        /// after one tick.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timerSynch = new System.Windows.Threading.DispatcherTimer();
        private System.Windows.Threading.DispatcherTimer _timerResume = new System.Windows.Threading.DispatcherTimer();
        
        /// <summary>
        /// Chooses how SynchOnOff(false) restores lighting: immediately after a short sleep when
        /// true, or through the one-second timer when false.
        /// </summary>
        public bool isGccTrayClose = false;
        /// <summary>
        /// Makes UICulture run once per page instance.
        /// </summary>
        private bool isInitCulture = false;
        /// <summary>
        /// Set by SynchOnOff(true) so that a later SynchOnOff(false) calls afterSynch only after a
        /// matching beforeSynch.
        /// </summary>
        private bool isSynching = false;
        /// <summary>
        /// Last value received from the color picker, passed on as hex text.
        /// </summary>
        private uint _Color = 0x00ffff00;

        public RgbPage()
        {
            InitializeComponent();

            // When neither keyboard object exists yet, this attempts initialization. If either
            // object already exists, a keyboard is treated as present without calling InitKeyboard
            // again.
            if (FusionController.myIteKeyBoard == null && FusionController.myIoneKeyBoard == null)
            {
                if (FusionController.InitKeyboard())
                {
                    isExistKeyboard = true;
                }
            }
            else
            {
                isExistKeyboard = true;
            }


            // Selection tree: ITE chipset, then generation, then light bar, then device id.
            // Example: ITE, Gen2, light bar present, id "8005" gives
            // RgbPageViewModel_ZoneRgb_16X_VG plus the 16X image swaps. Any non-ITE chipset gives
            // RgbPageViewModel_Ione.
            if (isExistKeyboard) {
                if (FusionController.myChipSet == FusionController.ChipSet.ITE)
                {
                    if (FusionController.myYE == FusionController.YEKeyboard.Gen2)
                    {
                        if (FusionController.ExistLightBar())
                        {
                            string pid = FusionController.GetDeviceId();
                            // Ids are uppercased before comparing, so lowercase hex from
                            // GetDeviceId still matches.
                            if (pid.ToUpper() == "7A5A")
                            {
                                myDiViewModel = new RgbPageViewModel_ZoneRgb_NbLightbar(this);
                                // These margin changes are applied only for this device id.
                                lb1.Margin = new Thickness(32, -20 , -32, 20);
                                grid7A5A.Margin = new Thickness(0, 0, 0, 0);
                                txtSelectEffect.Margin = new Thickness(-5, 0, 5, 0);
                            }
                            else if (pid.ToUpper() == "8003" || pid.ToUpper() == "8004" || pid.ToUpper() == "8005" || pid.ToUpper() == "8008" || pid.ToUpper() == "8009")
                            {
                                // Of the five accepted ids, only "8005" gets the 16X model and the
                                // image and visibility swaps; the other four get the VG model.
                                if (pid.ToUpper() == "8005")
                                {
                                    myDiViewModel = new RgbPageViewModel_ZoneRgb_16X_VG(this);
                                    // Images load from relative URIs at fixed pixel sizes. The
                                    // code then hides the default bar and checkbox and shows the
                                    // 16X bar, checkbox and logo.
                                    seltevia16xBarDefault.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../Assets/Rgb/default/light-bar_seltevia-16x.png", UriKind.Relative));
                                    seltevia16xBarDefault.Width = 677;
                                    seltevia16xBarDefault.Height = 61;
                                    seltevia16xDefault.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../Assets/Rgb/default/seltevia-16x-01.png", UriKind.Relative));
                                    seltevia16xDefault.Width = 896;
                                    seltevia16xDefault.Height = 429;
                                    notaorus16xBar.Visibility = Visibility.Collapsed;
                                    notaorus16xBar.Opacity = 0;
                                    seltevia16xBar.Visibility = Visibility.Visible;
                                    chkSeltevia7E9.Visibility = Visibility.Collapsed;
                                    chkSeltevia7E916x.Visibility = Visibility.Visible;
                                    seltevia16xLogo.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    myDiViewModel = new RgbPageViewModel_ZoneRgb_VG(this);
                                }
                                // Reads the light-bar firmware version for both models in this id
                                // group.
                                FusionController.GetLightBarFirmwareVersion();
                            }
                            else
                            {
                                myDiViewModel = new RgbPageViewModel_ZoneRgb_VF(this);
                                FusionController.GetLightBarFirmwareVersion();

                                // Prints the version fields that GetLightBarFirmwareVersion just
                                // filled.
                                Console.WriteLine("lightbar version bit2 :" + FusionController.lightbarVersionBit2.ToString());
                                Console.WriteLine("lightbar version bit3 :" + FusionController.lightbarVersionBit3.ToString());
                            }
                            btnApply.Visibility = Visibility.Visible;
                            btnDefault.Visibility = Visibility.Visible;
                            btnReset.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            // Gen2 without a light bar: id "7A41" is split further by vendor id,
                            // "7A45" always gets the Gen2_VE model, and any other id gets the base
                            // model.
                            string devId = FusionController.GetDeviceId();
                            if (devId.ToUpper() == "7A41")
                            {
                                if (FusionController.GetVendorId().ToUpper() == "1044")
                                {
                                    myDiViewModel = new RgbPageViewModel(this);
                                    sliderBrightness.resetTipFrequencyNew(4);
                                    btnApply.Visibility = Visibility.Visible;
                                    btnDefault.Visibility = Visibility.Visible;
                                    btnReset.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    myDiViewModel = new RgbPageViewModel_ZoneRgb_Gen2_VE(this);
                                    // Hidden through opacity instead of Visibility, so the
                                    // checkbox keeps its layout space.
                                    chkSeltevia7E9.Opacity = 0;
                                }
                            }
                            else if (devId.ToUpper() == "7A45")
                            {
                                myDiViewModel = new RgbPageViewModel_ZoneRgb_Gen2_VE(this);
                                chkSeltevia7E9.Opacity = 0;
                                btnApply.Visibility = Visibility.Visible;
                                btnDefault.Visibility = Visibility.Visible;
                                btnReset.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                myDiViewModel = new RgbPageViewModel(this);
                            }

                        }

                    }
                    else //支援vf5g1 重新控制燈條與鍵盤
                    {
                        // Non-Gen2 ITE keyboards: the light-bar branch reads the firmware version
                        // before choosing VG for four ids and VF for the rest.
                        if (FusionController.ExistLightBar())
                        {
                            FusionController.GetLightBarFirmwareVersion();
                            string pid2 = FusionController.GetDeviceId();
                            Console.WriteLine("---------- pid ---------" + pid2);
                            if (pid2.ToUpper() == "8001" || pid2.ToUpper() == "8002" || pid2.ToUpper() == "8006" || pid2.ToUpper() == "8007"){
                                myDiViewModel = new RgbPageViewModel_15X17X_VG(this);
                            }
                            else {
                                myDiViewModel = new RgbPageViewModel_15X17X_VF(this);
                            }
                            btnApply.Visibility = Visibility.Visible;
                            btnDefault.Visibility = Visibility.Visible;
                            btnReset.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            // Without a light bar, the bar image is made transparent and the base
                            // view model is used.
                            vfBar.Opacity = 0;
                            myDiViewModel = new RgbPageViewModel(this);
                            btnApply.Visibility = Visibility.Visible;
                            btnDefault.Visibility = Visibility.Visible;
                            btnReset.Visibility = Visibility.Visible;
                        }
                    }
                }
                else
                {
                    myDiViewModel = new RgbPageViewModel_Ione(this);
                }
            }
            
            // Bindings get a view model only when a keyboard was found; otherwise DataContext is
            // left as inherited.
            if (isExistKeyboard) {
                DataContext = myDiViewModel;
            }
            // The BIOS model name is shown whether or not a keyboard exists.
            string modelName = ComHeader.ComData.sBiosModelName;
            this.txtModelName.Text = modelName;

            // Profile edit and profile change buttons route into the handlers below, which open
            // the name text box.
            myProfileEdit.InnerButtonClick += new ProfileEditGroup.UserControlClickHandler(EditProfileEvent);
            rgbProfile.InnerButtonClick += new ProfileComboBox.UserControlClickHandler(ProfileChangeEvent);
            // Timers are only configured here. Each is started later by UICulture, SynchOnOff or
            // KeyboardResume and stops itself on its first tick.
            _timer.Tick += OnTick;
            _timer.Interval = TimeSpan.FromSeconds(2);

            _timerSynch.Tick += OnTickSynch;
            _timerSynch.Interval = TimeSpan.FromSeconds(1);

            _timerResume.Tick += OnTickResume;
            _timerResume.Interval = TimeSpan.FromSeconds(4);

        }

        public void KeyboardResume()
        {
            // Delays keyboard re-initialization by four seconds after resume.
            _timerResume.Start();
        }

        private void OnTickResume(object sender, EventArgs e)
        {
            // Stopping first makes this a one-shot. The view model is asked to check keyboard and
            // light bar again only after InitKeyboardResume.
            _timerResume.Stop();
            FusionController.InitKeyboardResume();
            myDiViewModel.GetData("checkKbLightbar");
        }

        /// <summary>
        /// The argument is ignored. Each call sets the hidden text to "ok", focuses focusBtn and
        /// returns an empty string.
        /// </summary>
        public String GetData(String myData)
        {
            focusBtn.Text = "ok";
            focusBtn.Focus();
            return String.Empty;
        }

        public void SetGeneralUI(BrightnessLightType_Interface myGeneralUI)
        {
            myDiViewModel.SetGeneralUI(myGeneralUI);
        }


        public void UICulture(String CurrentUICulture)
        {
            // Later calls are ignored, even with a different culture string.
            if (isInitCulture) return;
            isInitCulture = true;

            uiLanguage = CurrentUICulture;
            // Clearing removes every merged dictionary, so only the language dictionary added
            // below remains.
            this.Resources.MergedDictionaries.Clear();

            // Add in newly loaded Resource Dictionary

            ResourceDictionary langRd = new ResourceDictionary();
            // Setting Source loads the dictionary. For example, "fr-FR" loads
            // "/ucNotebook;component/Langs/fr-FR.xaml", and if that load throws, the en-US
            // dictionary is used instead.
            try
            {
                langRd.Source = new Uri("/ucNotebook;component/Langs/" + CurrentUICulture + ".xaml", UriKind.Relative);


            }
            catch
            {
                langRd.Source = new Uri("/ucNotebook;component/Langs/en-US.xaml", UriKind.Relative);
            }

            this.Resources.MergedDictionaries.Add(langRd);

            // FindResource throws if a key is absent. The "as string" cast yields null when the
            // resource is not a string.
            txtSelectEffect.Text = this.FindResource("strSelectLedEffect") as string;
            txtProfiles.Text = this.FindResource("strProfiles") as string;
            
      txtColor.Text = this.FindResource("strColor") as string;
            txtBright.Text = this.FindResource("strBrightness") as string;
            txtSpeeds.Text = this.FindResource("strSpeed") as string;
            
            txtMaxSpeed.Text = this.FindResource("strMax") as string;
            txtMinSpeed.Text = this.FindResource("strMin") as string;
            txtMaxBrightness.Text = this.FindResource("strMax") as string;
            txtMinBrightness.Text = this.FindResource("strMin") as string;
            
             txtDirection.Text = this.FindResource("strDirection") as string;

            txtDirection2.Text = this.FindResource("strDirection") as string;
            txtBrightCustom.Text = this.FindResource("strBrightness") as string;
            txtMinBrightnessCustom.Text = this.FindResource("strMin") as string;
            txtMaxBrightnessCustom.Text = this.FindResource("strMax") as string;


            // RGB tab
            rgbTitles.Add(this.FindResource("strStatic") as string);
            // Together with strStatic above, these entries take indexes 0 to 12 in this order:
            // static 0, pulse 1, wave 2, reactive 3, marquee 4, circle 5, rainbow 6, ripple 7,
            // cycle 8, droplet 9, hedge 10, spiral 11, customize 12.
            rgbTitles.Add(this.FindResource("strPulse") as string);
            rgbTitles.Add(this.FindResource("strWave") as string);
            rgbTitles.Add(this.FindResource("strReactive") as string);
            rgbTitles.Add(this.FindResource("strMarquee") as string);
            // If the resource value were null, "?." gives null, the concatenation treats it as
            // empty, and the title becomes "Circle ".
            rgbTitles.Add("Circle " +
            this.FindResource("strMarquee")?.ToString());
            rgbTitles.Add("Rainbow " +
            this.FindResource("strMarquee")?.ToString()); 
            rgbTitles.Add(this.FindResource("strRipple") as string);
            rgbTitles.Add(this.FindResource("strCycle") as string);
            rgbTitles.Add(this.FindResource("strDroplet") as string);
            rgbTitles.Add(this.FindResource("strHedge") as string);
            rgbTitles.Add(this.FindResource("strSpiral") as string);
            rgbTitles.Add(this.FindResource("strCustomize") as string);

            // Button labels are set between title additions but do not affect list indexes.
            btnApply.FuncText = this.FindResource("strApply") as string;
            btnDefault.FuncText = this.FindResource("strDefault") as string;
            btnReset.FuncText = this.FindResource("strAiResetBtnText") as string;

            // add for 16X
            rgbTitles.Add(this.FindResource("strCurtain") as string);
            // The 16X titles follow at indexes 13 to 15: curtain, comet, chase.
            rgbTitles.Add(this.FindResource("strComet") as string);
            rgbTitles.Add(this.FindResource("strChase") as string);

            // add for paramono mode
            rgbTitles.Add(this.FindResource("strAddProfile") as string);
            // The profile and position titles take indexes 16 to 19.
            rgbTitles.Add(this.FindResource("strLeft") as string);
            rgbTitles.Add(this.FindResource("strCenter") as string);
            rgbTitles.Add(this.FindResource("strRight") as string);

            // These four entries, at indexes 20 to 23, go through ToString and "?? \"\"", so a
            // null resource value becomes an empty string rather than a null entry.
            rgbTitles.Add(this.FindResource("strRainbowMarquee")?.ToString() ?? "");
            rgbTitles.Add(this.FindResource("strCircleMarquee")?.ToString() ?? "");

            rgbTitles.Add(this.FindResource("strRgbStatic")?.ToString() ?? "");
            rgbTitles.Add(this.FindResource("strRgbWave")?.ToString() ?? "");

            // FusionService receives a reference to this same list, not a copy.
            FusionService.rgbTitles = rgbTitles;

            // The view model gets the titles two seconds later in OnTick, not during this call.
            _timer.Start();
        }
        private void OnTick(object sender, EventArgs e)
        {
            // One-shot: the titles are sent at most once per UICulture start.
            _timer.Stop();
            if (myDiViewModel != null)
            {
                myDiViewModel.setUICulture(rgbTitles);
            }
        }

        private void CheckBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }


        private void ProfileChangeEvent(object sender, EventArgs e)
        {
            // When the view model returns true the event is fully handled here. Otherwise the name
            // box opens for a new profile, prefilled with the current profile name and fully
            // selected so typing replaces it.
            if(myDiViewModel == null || myDiViewModel.ProfileChangeEvent())
            {
                return;
            }

            rgbProfile.setEditMode();
            gridtxtProfile.Visibility = Visibility.Visible;
            txtProfile.Focus();
            txtProfile.Text = FusionService.myProfileName;
            txtProfile.SelectAll();


        }

        private void EditProfileEvent(object sender, RoutedEventArgs e)
        {
                // Same flow as ProfileChangeEvent, but prefilled with the name of the profile
                // being edited. An empty edit name cancels before edit mode is set.
                if (myDiViewModel == null || myDiViewModel.EditProfileEvent())
                {
                    return;
                }
                String profileName = rgbProfile.getEditProfileName();
                if (profileName == string.Empty) return;

                rgbProfile.setEditMode();
                gridtxtProfile.Visibility = Visibility.Visible;
                txtProfile.Focus();
                txtProfile.Text = profileName;
                txtProfile.SelectAll();


        }


        private void profileSet(object sender, RoutedEventArgs e)
        {
        }

        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {

            // Only Enter acts. It always hides the box, an empty name is discarded, and edit mode
            // is checked before add mode.
            if (e.Key == Key.Return)
            {
                gridtxtProfile.Visibility = Visibility.Collapsed;
                if (txtProfile.Text.Length > 0)
                {
                    if (myDiViewModel.checkProfileEditMode())
                    {

                        // A rename updates both the view model and the combo box under the same
                        // profile id, then leaves edit mode.
                        String profileId = rgbProfile.getEditProfileId();
                        myDiViewModel.updateProfileName(profileId, txtProfile.Text);
                        rgbProfile.updateProfileName(profileId, txtProfile.Text);
                        rgbProfile.resetEditMode();
                    }
                    else if (myDiViewModel.checkProfileAddMode())
                    {
                        // An added profile is given to the view model and to the combo box using
                        // the typed name.
                        myDiViewModel.addNewProfile(txtProfile.Text);
                        rgbProfile.addProfileData(txtProfile.Text);
                    }
                }

            }
        }

        private void colorButtons_Click(object sender, System.Windows.RoutedEventArgs e)
        {
         
        }

        #region for aiboost use kb
        public void AiBoostKeyboardLedControl(object sender, KeyboardLedEventArgs e)
        {
            try
            {
                if (myDiViewModel != null)
                {
                    // The sender object is converted to an int and passed as the second argument,
                    // and Brightness is truncated to int. Any exception from conversion or from
                    // the model is swallowed.
                    myDiViewModel.AiBoostKeyboardLedControl((int)(e.Brightness), Convert.ToInt32(sender));
                }
            }
            catch
            {
            }
        }
		#endregion


		#region Synch function

		/// <summary>
		/// Switching on stores the flag and calls beforeSynch. Switching off acts only when a sync
		/// is active, so repeated off calls do nothing.
		/// </summary>
		public void SynchOnOff(bool isSynch)
        {
            if (isSynch)
            {
                isSynching = true;
                myDiViewModel.beforeSynch();
            }
            else
            {
                if (isSynching)
                {
                    isSynching = false;
                    if (isGccTrayClose)
                    {
                        // In the tray-close case the calling thread blocks for 300 ms, then
                        // restores at once; otherwise the restore runs one second later from
                        // OnTickSynch.
                        System.Threading.Thread.Sleep(300);
                        myDiViewModel.afterSynch();
                    }
                    else
                    {
                        _timerSynch.Start();
                    }
                }
            }
        }

        private void OnTickSynch(object sender, EventArgs e)
        {
            // One-shot: afterSynch runs once per timer start.
            _timerSynch.Stop();
            myDiViewModel.afterSynch();
        }

		public void forceSynchOff()
		{
			// The FusionService flag is set before afterSynch runs. Unlike SynchOnOff, this
			// ignores isSynching and leaves it unchanged.
			FusionService.isForceAfterSynch = true;
			myDiViewModel.afterSynch();
		}

        public void setSynchZoneColor(int myZone, int myRed, int myGreen, int myBlue, int myBrightLevel)
        {
            myDiViewModel.setSynchZoneColor(myZone, myRed, myGreen, myBlue, myBrightLevel);
        }

        #endregion

        private void UserControl1_OnColorChange(object sender, ColorEvent e)
        {
            _Color = e.Color_Value;

            // "x8" formats the value as eight lowercase hex digits with leading zeros; for
            // example, 255 becomes "000000ff".
            myDiViewModel.setNewCustomColor(_Color.ToString("x8"));

        }

        public void SynchHotkey(String myData)
        {
            // The data is sent with a "hotkey|" prefix; for example, "X" becomes "hotkey|X".
            myDiViewModel.GetData("hotkey|" + myData);
        }
    }
}
