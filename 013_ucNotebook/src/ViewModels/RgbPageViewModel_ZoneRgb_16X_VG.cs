/*
 * Runs the lighting page for a keyboard with RGB zones and an attached light bar, and keeps the
 * page's bound values in step with the lights. Two check boxes, IsCheckedKeyboard and
 * IsCheckedLightBar, decide which device a change of brightness, speed or colour is written to.
 * Property setters and command handlers push values through the static FusionLightService and
 * FusionController, save them through RgbHelper, then re-run ShowHideOptionUi or
 * ShowHideOptionUi_Lightbar to reset the many Visibility properties. Messages from other pages
 * arrive as integer codes in OnMessageReceived, and replies go out through
 * FusionEventAggregator.BroadCast. Light bar writes after a keyboard change are delayed by
 * one-shot DispatcherTimers, and beforeSynch must run before afterSynch so there is a saved state
 * to restore.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using KeyboardDomainLogic;
using Helpers = KeyboardDomainLogic.Helpers;
using KeyboardModel;
using ucNotebook.Global;
using ucNotebook.Model;
using ucNotebook.Service;


namespace ucNotebook.ViewModels
{
    /// <summary>
    /// Bound view model for the zone-RGB page. Most state is split between the private fields here
    /// and static fields on FusionService and FusionLightService, so a maintainer must update both
    /// sides together, as the setters below do.
    /// </summary>
    public class RgbPageViewModel_ZoneRgb_16X_VG : INotifyPropertyChanged, IRgbViewModel
    {
        /// <summary>
        /// Position in LedGroup of the selected keyboard effect, or -1 when a custom layout is
        /// chosen through LedCustom. Effect types map as sunset 0, sunsetbreathing 1, sunsetneon 2,
        /// comet 3, wave 4, curtain 5, neon 6, custom 7, and the same table is repeated in the
        /// constructor, OnMessageReceived, SetResetProfile and EditProfileEvent.
        /// </summary>
        private int _ledIndex;
        /// <summary>
        /// Brightness as sent to the device, normally a multiple of 10 up to 100. Every write casts
        /// it to byte, so it must stay within 0 to 255.
        /// </summary>
        private int _ledBrightness;
        private int _ledSpeed;
        /// <summary>
        /// Zero-based direction. changeLedType and afterSynch load it as GetLightDirection() minus
        /// one, and the ITE branch of LedDirection adds one back before sending.
        /// </summary>
        private int _ledDirection;
        /// <summary>
        /// Two-state rotation choice: 0 is counter-clockwise and any other value is clockwise, as
        /// LedDirectionClock and changeLedType use it.
        /// </summary>
        private int _ledDirectionClock;
        /// <summary>
        /// Custom layout number. A value above zero means a custom layout is active and forces
        /// _ledIndex to -1. UpdateProfileEffect fills it with 1 to 5 from the custom effect kinds.
        /// </summary>
        private int _ledCustom;
        /// <summary>
        /// Light bar check box. Together with _isCheckedKeyboard it gives four routing cases that
        /// every setter and colour handler tests in the same way.
        /// </summary>
        private bool _isCheckedLightBar;
        private bool _isCheckedKeyboard;
        /// <summary>
        /// Raised together with _isFocusText when the edit-profile box opens, so the view focuses
        /// the name field and selects its text.
        /// </summary>
        private bool _isSelectText;
        private bool _isFocusText;
        private string _editProfileName;


        /// <summary>
        /// The Visibility backing fields are often written directly and then announced with
        /// explicit OnPropertyChange calls. This lets a method change several panels at once and
        /// notify only at the end.
        /// </summary>
        private Visibility _advancedFormatLed;
        private Visibility _advancedFormatLedLightbar;
        private Visibility _advancedFormatLedLightbarZoneRgb;
        private Visibility _advancedFormatColorPicker;
        private Visibility _advancedFormatZoneRgb;
        private Visibility _advancedFormatEditProfile;
        private Visibility _advancedFormatCustomIone;
        private Visibility _advancedFormatCustomKb;
        private Visibility _advancedFormatBlackColor;
        private Visibility _advancedFormatColorsAllWhite;
        private Visibility _advancedFormatKbVE;

        private Visibility _advancedFormatDirection;
        private Visibility _advancedFormatColors;
        private Visibility _advancedFormatSpeed;
        private Visibility _advancedFormatDirectionClock;
        private Visibility _advancedFormatCustom;
        private Visibility _advancedFormatProfile;
        private Visibility _advancedFormatBrightness;
        private Visibility _advancedFormatStaticKb;
        private Visibility _advancedFormatKbVF;
        private Visibility _advancedFormatKbVFZoneX5;
        private Visibility _advancedFormatX5LX7LVFLightbar;

        /// <summary>
        /// Effect list bound to the view. The constructor fills it with eight entries, and
        /// setUICulture rebuilds it once with translated names. The entry positions must match the
        /// _ledIndex table.
        /// </summary>
        private ObservableCollection<LedType> _ledGroup = new ObservableCollection<LedType>();
        /// <summary>
        /// One-shot guard for the SyntchFromlightbarToKb broadcast. Either the first
        /// IsCheckedLightBar change or OnTickInitUi sets it, so the broadcast goes out only once
        /// from those two places.
        /// </summary>
        private bool isInitLightbar = false;
        /// <summary>
        /// 500 ms timer that writes the light bar after a keyboard-side change. OnTickLightbar
        /// stops it first, so each Start gives exactly one delayed write.
        /// </summary>
        private DispatcherTimer _timerLightbar = new DispatcherTimer();
        /// <summary>
        /// Started in the constructor. After 3 s it tells the general page which brightness level
        /// and light type apply, giving that page time to be attached through SetGeneralUI.
        /// </summary>
        private DispatcherTimer _timerGeneralInitLedUi = new DispatcherTimer();
        /// <summary>
        /// Callback into the owning view. The LedIndex setter calls it without a null check, so the
        /// constructor argument must not be null.
        /// </summary>
        private Global.IGetSetData myFontView;
        /// <summary>
        /// Optional link to the general page's brightness and light-type controls. It stays null
        /// until SetGeneralUI runs, which is why every use is guarded.
        /// </summary>
        public BrightnessLightType_Interface myBrightGeneral;
        /// <summary>
        /// One-second timer whose tick re-sends the light bar effect with the current type, colour,
        /// speed and brightness.
        /// </summary>
        private DispatcherTimer _timerChangeLightBarBrightness = new DispatcherTimer();
        /// <summary>
        /// One-second timer whose tick applies the AI lighting result. Its kind depends on
        /// kbBrightnessOnly.
        /// </summary>
        private DispatcherTimer _timerAiLightEffect = new DispatcherTimer();
        private DispatcherTimer _timerImport = new DispatcherTimer();
        /// <summary>
        /// Tells OnTickLightbar to restore the saved pre-sync light bar type and colour instead of
        /// reading the current ones. afterSynch sets it and doLightbarAfterSync clears it.
        /// </summary>
        private bool isAfterSynchLightbar = false;
        /// <summary>
        /// changeLedType sets this to 0, or to 2 for some mapped effects when both devices are
        /// checked.
        /// </summary>
        private int _ledSynch = 0;

        /// <summary>
        /// Colour code last sent to the keyboard. It starts at 1, and GetData's a3 message sets
        /// values 1 to 7.
        /// </summary>
        private int _ledColor = 1;
        /// <summary>
        /// Started by the constructor only when the light bar starts out matched to the keyboard.
        /// After 3 s OnTickInitUi sends the lightbar-to-keyboard sync broadcast.
        /// </summary>
        private DispatcherTimer _timerInitUi = new DispatcherTimer();
        /// <summary>
        /// Keyboard effect index saved by beforeSynch, which never stores a negative value. It
        /// stays -1 only when beforeSynch has not run, and afterSynch then takes its custom branch.
        /// </summary>
        private int beforeSynchLedIndex = -1;
        private int beforeSynchLedCustomIndex = -1;
        /// <summary>
        /// Light bar type, colour and speed saved by beforeSynch. afterSynch and
        /// doLightbarAfterSync write them back to FusionLightService and the device.
        /// </summary>
        private int beforeSynchLightbarLedType = 1;
        private int beforeSynchLightbarLedSpeed = 100;
        private int beforeSynchLightbarLedColor = 1;
        private int BeforeSynchLightbarLedBrightness = 100;
        /// <summary>
        /// Makes setUICulture rebuild the effect list only on its first call.
        /// </summary>
        private bool uiCultureInit = false;

        /// <summary>
        /// Set by the audio path of AiBoostKeyboardLedControl. OnTickAiLightEffect then writes only
        /// the keyboard brightness and leaves the light bar alone.
        /// </summary>
        private bool kbBrightnessOnly = false;
        /// <summary>
        /// Notifies only on a real change, so assigning the same value again does not re-trigger
        /// the view's text selection.
        /// </summary>
        public bool IsSelectText
        {
            get
            {
                return this._isSelectText;
            }
            set
            {
                if (this._isSelectText != value)
                {
                    this._isSelectText = value;
                    OnPropertyChange("IsSelectText");
                }
            }
        }
        public bool IsFocusText
        {
            get
            {
                return this._isFocusText;
            }
            set
            {
                if (this._isFocusText != value)
                {
                    this._isFocusText = value;
                    OnPropertyChange("IsFocusText");
                }
            }
        }
        /// <summary>
        /// Unlike most setters this notifies even when the value does not change. SetProfileOk
        /// reads its Length, so it must hold a string before the OK command runs.
        /// </summary>
        public string EditProfileName
        {
            get
            {
                return _editProfileName;
            }
            set
            {
                _editProfileName = value;
                OnPropertyChange("EditProfileName");
            }
        }
        /// <summary>
        /// Choosing a new effect from the list applies it through changeLedType. That call reloads
        /// direction, speed and brightness from the registry before the custom layout is cleared,
        /// so the brightness passed to the general page below is the newly loaded one.
        /// </summary>
        public int LedIndex
        {
            get { return _ledIndex; }
            set
            {
                if (_ledIndex != value)
                {
                    _ledIndex = value;
                    OnPropertyChange("LedIndex");
                    changeLedType();
                    _ledCustom = 0;
                    OnPropertyChange("LedCustom");
                    // The level sent to the general page depends on the effect. Index 2 gives 0.
                    // Index 3 gives 1 when the keyboard colour reads 7 and 2 for any other colour.
                    // Every other index gives 2. Example: choosing index 3 with colour 7 sends
                    // SynchLightTypeUi(1).
                    int myLevel = 0;
                    if (_ledIndex == 2)
                    {
                        myLevel = 0;
                    }
                    else if (_ledIndex == 3)
                    {
                        if (FusionLightService.GetLightColor() == 7)
                        {
                            myLevel = 1;
                        }
                        else
                        {
                            myLevel = 2;
                        }
                    }
                    else
                    {
                        myLevel = 2;
                    }
                    if (myBrightGeneral != null)
                    {
                        myBrightGeneral.SynchLightTypeUi(myLevel);
                        myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                    }

                    // Tells the owning view that the effect list should give up focus. This runs
                    // after every real change of LedIndex.
                    myFontView.GetData("ListBoxLostFocus");
                }


            }
        }
        /// <summary>
        /// A positive value selects a custom layout. It sets _ledIndex to -1 through the field, so
        /// changeLedType does not run, and the general page is moved to level 2. A value of zero is
        /// only stored and announced.
        /// </summary>
        public int LedCustom
        {
            get { return this._ledCustom; }
            set
            {
                if (_ledCustom != value)
                {
                    _ledCustom = value;
                    OnPropertyChange("LedCustom");
                    if (_ledCustom > 0)
                    {
                        _ledIndex = -1;
                        OnPropertyChange("LedIndex");

                        if (myBrightGeneral != null)
                        {
                            myBrightGeneral.SynchLightTypeUi(2);
                            myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Brightness changes go to different places by check-box state. With only the light bar
        /// checked, the light bar effect is rewritten and kbBrightness is broadcast. In every other
        /// case the keyboard is updated and saved, and the light bar follows 500 ms later through
        /// _timerLightbar, except when only the keyboard is checked.
        /// </summary>
        public int LedBrightness
        {
            get { return this._ledBrightness; }
            set
            {
                if (_ledBrightness != value)
                {
                    _ledBrightness = value;
                    OnPropertyChange("LedBrightness");


                    // Light-bar-only case: keeps the light bar's own type and colour and changes
                    // only brightness. The level argument is 0 here.
                    if (!this._isCheckedKeyboard && this._isCheckedLightBar)
                    {

                        var type = FusionLightService.myLightbarType;
                        int color = FusionLightService.GetLightbarColor();

                        FusionLightService.SetLightEffect_LightBar_100((byte)(int)type, (byte)_ledSpeed, (byte)this._ledBrightness, (byte)color, (byte)_ledDirection, 0);
                        int iportChange = (int)IportChange.kbBrightness;
                        FusionEventAggregator.BroadCast(iportChange.ToString());//for brightness
                    }
                    else
                    {

                        // The level argument is 2 when both boxes or neither box is checked, and 0
                        // when only the keyboard is checked. Example: keyboard checked and light
                        // bar unchecked gives level 0.
                        FusionLightService.UpdateLightBrightness(_ledBrightness);
                        var effect = FusionLightService.myLightTypeZoneRgb;
                        int color = FusionLightService.GetLightColor();
                        int level = 0;
                        if (_isCheckedKeyboard && _isCheckedLightBar)
                        {
                            level = 2;
                        }
                        else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                        {
                            level = 2;
                        }

                        // For the custom effect no effect write is sent. Instead the shared zone
                        // values are reset to green for the picker and red, green and blue for the
                        // left, center and right zones, and then saved with the rest of the
                        // zone-RGB settings.
                        if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                        {
                            FusionService.myZoneRed = 0;
                            FusionService.myZoneGreen = 255;
                            FusionService.myZoneBlue = 0;
                            FusionLightService.myZoneLeft = FusionLightColor.Red;
                            FusionLightService.myZoneCenter = FusionLightColor.Green;
                            FusionLightService.myZoneRight = FusionLightColor.Blue;
                        }
                        else
                        {
                            FusionLightService.SetLightEffect_100((byte)effect, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, (byte)level);
                        }

                        // Saves the zone-RGB effect settings on every path of this branch,
                        // including the custom one, so the stored brightness matches what was
                        // applied.
                        RgbHelper.writeFusionLightEffect2RegistryZoneRgb();

                        if (myBrightGeneral != null)
                        {
                            myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                        }

                        // The else-if repeats a case already excluded by the outer test, so in
                        // practice the timer starts when both boxes or neither box is checked.
                        if (_isCheckedLightBar)
                        {

                            this._timerLightbar.Start();
                        }
                        else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                        {

                            this._timerLightbar.Start();
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Mirrors LedBrightness: light-bar-only changes the light bar alone, and other cases
        /// update the keyboard, save it and schedule the light bar. Unlike brightness, this setter
        /// sends no broadcast and does not update the general page, and a custom effect only skips
        /// the effect write.
        /// </summary>
        public int LedSpeed
        {
            get { return this._ledSpeed; }
            set
            {
                if (_ledSpeed != value)
                {
                    _ledSpeed = value;
                    OnPropertyChange("LedSpeed");

                    if (!this._isCheckedKeyboard && this._isCheckedLightBar)
                    {

                        var type = FusionLightService.myLightbarType;
                        int color = FusionLightService.GetLightbarColor();

                        FusionLightService.SetLightEffect_LightBar_100((byte)(int)type, (byte)_ledSpeed, (byte)this._ledBrightness, (byte)color, (byte)_ledDirection, 0);
                    }
                    else
                    {

                        FusionLightService.UpdateLightSpeed(_ledSpeed);
                        var effect = FusionLightService.myLightTypeZoneRgb;
                        int color = FusionLightService.GetLightColor();
                        int level = 0;
                        if (_isCheckedKeyboard && _isCheckedLightBar)
                        {
                            level = 2;
                        }
                        else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                        {
                            level = 2;
                        }

                        if (FusionLightService.myLightTypeZoneRgb != FusionLightEffectZoneRgb.custom)
                        {
                            FusionLightService.SetLightEffect_100((byte)effect, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, (byte)level);
                        }

                        RgbHelper.writeFusionLightEffect2RegistryZoneRgb();

                        if (_isCheckedLightBar)
                        {

                            this._timerLightbar.Start();
                        }
                        else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                        {

                            this._timerLightbar.Start();
                        }

                    }

                }
            }
        }
        /// <summary>
        /// On the ITE chip set the zero-based value is sent one-based, so 0 becomes direction 1,
        /// with level 0 and the current keyboard colour. Any other chip set gets the zero-based
        /// value through FusionController and is saved under the Ione registry settings.
        /// </summary>
        public int LedDirection
        {
            get { return this._ledDirection; }
            set
            {
                if (_ledDirection != value)
                {
                    _ledDirection = value;
                    OnPropertyChange("LedDirection");
                    if (FusionController.myChipSet == FusionController.ChipSet.ITE)
                    {
                        FusionLightService.myIteDirection = (byte)(_ledDirection + 1);
                        FusionLightEffectZoneRgb type = FusionLightService.myLightTypeZoneRgb;
                        int level = 0;
                        int color = FusionLightService.GetLightColor();
                        FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)(_ledDirection + 1), (byte)level);
                        RgbHelper.writeFusionLightEffect2Registry();

                    }
                    else
                    {
                        FusionController.setNewDirection(_ledDirection);
                        RgbHelper.writeFusionLightEffect2RegistryIone();
                    }
                }
            }
        }
        /// <summary>
        /// Clock choice: 0 maps to ITE direction 1 or Ione Counterclockwise, and any other value
        /// maps to ITE direction 2 or Ione Clockwise. On ITE the stored direction is changed first
        /// and then applied with UpdateLightEffect.
        /// </summary>
        public int LedDirectionClock
        {
            get { return this._ledDirectionClock; }
            set
            {
                if (_ledDirectionClock != value)
                {
                    _ledDirectionClock = value;
                    OnPropertyChange("LedDirectionClock");
                    if (FusionController.myChipSet == FusionController.ChipSet.ITE)
                    {
                        if (_ledDirectionClock == 0)
                        {
                            FusionLightService.myIteDirection = 1;
                        }
                        else
                        {
                            FusionLightService.myIteDirection = 2;
                        }

                        FusionLightService.UpdateLightEffect();
                        RgbHelper.writeFusionLightEffect2Registry();
                    }
                    else
                    {

                        if (_ledDirectionClock == 0)
                        {
                            FusionController.setNewDirection((int)IoneDirection.Counterclockwise);
                        }
                        else
                        {
                            FusionController.setNewDirection((int)IoneDirection.Clockwise);
                        }
                        RgbHelper.writeFusionLightEffect2RegistryIone();
                    }

                }
            }
        }

        /// <summary>
        /// The AdvancedFormat properties are bound Visibility values that show or hide groups of
        /// controls. Their setters only notify on change, but most code in this class writes the
        /// fields directly and raises the names itself.
        /// </summary>
        public Visibility AdvancedFormatLed
        {
            get { return this._advancedFormatLed; }
            set
            {
                if (_advancedFormatLed != value)
                {
                    _advancedFormatLed = value;
                    OnPropertyChange("AdvancedFormatLed");
                }
            }
        }

        public Visibility AdvancedFormatLedLightbar
        {
            get { return this._advancedFormatLedLightbar; }
            set
            {
                if (_advancedFormatLedLightbar != value)
                {
                    _advancedFormatLedLightbar = value;
                    OnPropertyChange("AdvancedFormatLedLightbar");
                }
            }
        }

        public Visibility AdvancedFormatLedLightbarZoneRgb
        {
            get { return this._advancedFormatLedLightbarZoneRgb; }
            set
            {
                if (_advancedFormatLedLightbarZoneRgb != value)
                {
                    _advancedFormatLedLightbarZoneRgb = value;
                    OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
                }
            }
        }

        public Visibility AdvancedFormatColorPicker
        {
            get { return this._advancedFormatColorPicker; }
            set
            {
                if (_advancedFormatColorPicker != value)
                {
                    _advancedFormatColorPicker = value;
                    OnPropertyChange("AdvancedFormatColorPicker");
                }
            }
        }
        public Visibility AdvancedFormatZoneRgb
        {
            get { return this._advancedFormatZoneRgb; }
            set
            {
                if (_advancedFormatZoneRgb != value)
                {
                    _advancedFormatZoneRgb = value;
                    OnPropertyChange("AdvancedFormatZoneRgb");
                }
            }
        }
        public Visibility AdvancedFormatEditProfile
        {
            get { return this._advancedFormatEditProfile; }
            set
            {
                if (_advancedFormatEditProfile != value)
                {
                    _advancedFormatEditProfile = value;
                    OnPropertyChange("AdvancedFormatEditProfile");
                }
            }
        }
        public Visibility AdvancedFormatCustomIone
        {
            get { return this._advancedFormatCustomIone; }
            set
            {
                if (_advancedFormatCustomIone != value)
                {
                    _advancedFormatCustomIone = value;
                    OnPropertyChange("AdvancedFormatCustomIone");
                }
            }
        }

        public Visibility AdvancedFormatCustomKb
        {
            get { return this._advancedFormatCustomKb; }
            set
            {
                if (_advancedFormatCustomKb != value)
                {
                    _advancedFormatCustomKb = value;
                    OnPropertyChange("AdvancedFormatCustomKb");
                }
            }
        }
        public Visibility AdvancedFormatBlackColor
        {
            get { return this._advancedFormatBlackColor; }
            set
            {
                if (_advancedFormatBlackColor != value)
                {
                    _advancedFormatBlackColor = value;
                    OnPropertyChange("AdvancedFormatBlackColor");
                }
            }
        }
        public Visibility AdvancedFormatColorsAllWhite
        {
            get { return this._advancedFormatColorsAllWhite; }
            set
            {
                if (_advancedFormatColorsAllWhite != value)
                {
                    _advancedFormatColorsAllWhite = value;
                    OnPropertyChange("AdvancedFormatColorsAllWhite");
                }
            }
        }

        public Visibility AdvancedFormatKbVE
        {
            get { return this._advancedFormatKbVE; }
            set
            {
                if (_advancedFormatKbVE != value)
                {
                    _advancedFormatKbVE = value;
                    OnPropertyChange("AdvancedFormatKbVE");
                }
            }
        }

        public Visibility AdvancedFormatDirectionClock
        {
            get { return this._advancedFormatDirectionClock; }
            set
            {
                if (_advancedFormatDirectionClock != value)
                {
                    _advancedFormatDirectionClock = value;
                    OnPropertyChange("AdvancedFormatDirectionClock");
                }
            }
        }
        public Visibility AdvancedFormatColors
        {
            get { return this._advancedFormatColors; }
            set
            {
                if (_advancedFormatColors != value)
                {
                    _advancedFormatColors = value;
                    OnPropertyChange("AdvancedFormatColors");
                }
            }
        }
        public Visibility AdvancedFormatSpeed
        {
            get { return this._advancedFormatSpeed; }
            set
            {
                if (_advancedFormatSpeed != value)
                {
                    _advancedFormatSpeed = value;
                    OnPropertyChange("AdvancedFormatSpeed");
                }
            }
        }
        public Visibility AdvancedFormatDirection
        {
            get { return this._advancedFormatDirection; }
            set
            {
                if (_advancedFormatDirection != value)
                {
                    _advancedFormatDirection = value;
                    OnPropertyChange("AdvancedFormatDirection");
                }
            }
        }
        public Visibility AdvancedFormatCustom
        {
            get { return this._advancedFormatCustom; }
            set
            {
                if (_advancedFormatCustom != value)
                {
                    _advancedFormatCustom = value;
                    OnPropertyChange("AdvancedFormatCustom");
                }
            }
        }
        public Visibility AdvancedFormatProfile
        {
            get { return this._advancedFormatProfile; }
            set
            {
                if (_advancedFormatProfile != value)
                {
                    _advancedFormatProfile = value;
                    OnPropertyChange("AdvancedFormatProfile");
                }
            }
        }
        public Visibility AdvancedFormatBrightness
        {
            get { return this._advancedFormatBrightness; }
            set
            {
                if (_advancedFormatBrightness != value)
                {
                    _advancedFormatBrightness = value;
                    OnPropertyChange("AdvancedFormatBrightness");
                }
            }
        }

        public Visibility AdvancedFormatStaticKb
        {
            get { return this._advancedFormatStaticKb; }
            set
            {
                if (_advancedFormatStaticKb != value)
                {
                    _advancedFormatStaticKb = value;
                    OnPropertyChange("AdvancedFormatStaticKb");
                }
            }
        }
        public Visibility AdvancedFormatKbVF
        {
            get { return this._advancedFormatKbVF; }
            set
            {
                if (_advancedFormatKbVF != value)
                {
                    _advancedFormatKbVF = value;
                    OnPropertyChange("AdvancedFormatKbVF");
                }
            }
        }
        public Visibility AdvancedFormatKbVFZoneX5
        {
            get { return this._advancedFormatKbVFZoneX5; }
            set
            {
                if (_advancedFormatKbVFZoneX5 != value)
                {
                    _advancedFormatKbVFZoneX5 = value;
                    OnPropertyChange("AdvancedFormatKbVFZoneX5");
                }
            }
        }

        public Visibility AdvancedFormatX5LX7LVFLightbar
        {
            get { return this._advancedFormatX5LX7LVFLightbar; }
            set
            {
                if (_advancedFormatX5LX7LVFLightbar != value)
                {
                    _advancedFormatX5LX7LVFLightbar = value;
                    OnPropertyChange("AdvancedFormatX5LX7LVFLightbar");
                }
            }
        }
        /// <summary>
        /// Toggling the light bar mirrors the flag into FusionService.bIsCheckedZoneRgbLightbar,
        /// sends the one-time sync broadcast, and rebuilds the panel layout for the new pair of
        /// check-box states. The registry key checkLightbar is written on every set, including an
        /// unchanged value.
        /// </summary>
        public bool IsCheckedLightBar
        {
            get { return this._isCheckedLightBar; }
            set
            {
                if (_isCheckedLightBar != value)
                {
                    _isCheckedLightBar = value;
                    FusionService.bIsCheckedZoneRgbLightbar = _isCheckedLightBar;

                    // The first change of either check box, or OnTickInitUi, sets isInitLightbar.
                    // After that, toggling the box no longer asks other pages to sync the light
                    // bar to the keyboard.
                    if (isInitLightbar == false)
                    {
                        isInitLightbar = true;

                        int iportChange = (int)IportChange.SyntchFromlightbarToKb;
                        FusionEventAggregator.BroadCast(iportChange.ToString());
                    }

                    if (_isCheckedLightBar)
                    {
                        System.Console.WriteLine("--- LightBar is check : true");
                        // Both boxes checked: the keyboard list is shown, the zone-RGB picker is
                        // hidden and brightness is shown. The lines after this if/else then hide
                        // the keyboard list again in favour of the combined list.
                        if (_isCheckedKeyboard)
                        {
                            _advancedFormatLedLightbar = Visibility.Collapsed;
                            _advancedFormatLed = Visibility.Visible;

                            _advancedFormatCustom = Visibility.Collapsed;

                            _advancedFormatZoneRgb = Visibility.Collapsed;
                            OnPropertyChange("AdvancedFormatZoneRgb");

                            _advancedFormatBrightness = Visibility.Visible;
                            OnPropertyChange("AdvancedFormatBrightness");
                        }
                        else
                        {
                            // Light bar checked alone: the options follow the current light bar
                            // effect type, and other pages are asked to copy its colour to the
                            // zone-RGB view.
                            _advancedFormatLed = Visibility.Collapsed;
                            _advancedFormatCustom = Visibility.Collapsed;

                            int myType = FusionLightService.GetLightbarType();
                            ShowHideOptionUi_Lightbar(myType);
                            int iportChanged = (int)IportChange.synchColorToZoneRgb;
                            FusionEventAggregator.BroadCast(iportChanged.ToString());//color
                        }

                        // These assignments run for both checked cases and override the branch
                        // above. After them the combined light bar and zone-RGB list is visible
                        // and the plain keyboard list is hidden.
                        _advancedFormatLedLightbar = Visibility.Collapsed;
                        _advancedFormatLedLightbarZoneRgb = Visibility.Visible;
                        _advancedFormatLed = Visibility.Collapsed;
                        _advancedFormatCustom = Visibility.Collapsed;

                    }
                    else
                    {
                        System.Console.WriteLine("--- LightBar is check : flase");
                        // Unchecking with the keyboard also unchecked shows the combined list with
                        // brightness. Unchecking while the keyboard stays checked returns to the
                        // keyboard list and recomputes its options from the keyboard effect.
                        if (!_isCheckedKeyboard)
                        {
                            _advancedFormatLedLightbar = Visibility.Collapsed;
                            _advancedFormatLed = Visibility.Collapsed;
                            _advancedFormatCustom = Visibility.Collapsed;
                            _advancedFormatLedLightbarZoneRgb = Visibility.Visible;
                            _advancedFormatZoneRgb = Visibility.Collapsed;
                            OnPropertyChange("AdvancedFormatZoneRgb");

                            _advancedFormatBrightness = Visibility.Visible;
                            OnPropertyChange("AdvancedFormatBrightness");
                        }
                        else
                        {
                            _advancedFormatLedLightbarZoneRgb = Visibility.Collapsed;
                            _advancedFormatCustom = Visibility.Collapsed;
                            _advancedFormatLedLightbar = Visibility.Collapsed;
                            _advancedFormatLed = Visibility.Visible;
                            ShowHideOptionUi();
                        }
                    }

                    OnPropertyChange("IsCheckedLightBar");
                    OnPropertyChange("AdvancedFormatLed");
                    OnPropertyChange("AdvancedFormatLedLightbar");
                    OnPropertyChange("AdvancedFormatCustom");
                    OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");

                    // The direction panel is hidden after every real toggle, whatever the final
                    // state.
                    _advancedFormatDirection = Visibility.Collapsed;

                    if (_isCheckedLightBar && (!_isCheckedKeyboard))
                    {
                        FusionLightService.GetLightbarType();
                    }

                    OnPropertyChange("AdvancedFormatDirection");

                }
                if (_isCheckedLightBar)
                {
                    RgbHelper.writeCurrentData2Registry("checkLightbar", "1");
                }
                else
                {
                    RgbHelper.writeCurrentData2Registry("checkLightbar", "0");
                }
            }
        }

        /// <summary>
        /// Same four-way layout as IsCheckedLightBar, keyed on the new pair of flags. The flag is
        /// mirrored into FusionService.bIsCheckedZoneRgbKb, and the registry key checkKb is
        /// rewritten on every set.
        /// </summary>
        public bool IsCheckedKeyboard
        {
            get { return this._isCheckedKeyboard; }
            set
            {
                if (_isCheckedKeyboard != value)
                {
                    _isCheckedKeyboard = value;
                    FusionService.bIsCheckedZoneRgbKb = _isCheckedKeyboard;
                    OnPropertyChange("IsCheckedKeyboard");
                    if (_isCheckedLightBar && _isCheckedKeyboard)
                    {

                        // Both checked: the combined list is shown. _advancedFormatLed keeps
                        // whatever value it had, although its name is raised.
                        _advancedFormatLedLightbar = Visibility.Collapsed;
                        _advancedFormatLedLightbarZoneRgb = Visibility.Visible;
                        _advancedFormatCustom = Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");

                    }
                    else if (_isCheckedLightBar && !_isCheckedKeyboard)
                    {
                        _advancedFormatLedLightbarZoneRgb = Visibility.Visible;
                        _advancedFormatLed = Visibility.Collapsed;
                        _advancedFormatCustom = Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");

                    }
                    else if (!_isCheckedLightBar && !_isCheckedKeyboard)
                    {
                        _advancedFormatLed = Visibility.Collapsed;
                        _advancedFormatLedLightbar = Visibility.Collapsed;
                        _advancedFormatLedLightbarZoneRgb = Visibility.Visible;
                        _advancedFormatCustom = Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");

                        System.Console.WriteLine("kb-false, lightbar-false");
                    }
                    else if (!_isCheckedLightBar && _isCheckedKeyboard)
                    {
                        // Keyboard checked alone is the only case that hides the combined list and
                        // shows the plain keyboard list.
                        _advancedFormatLedLightbar = Visibility.Collapsed;
                        _advancedFormatLed = Visibility.Visible;
                        _advancedFormatCustom = Visibility.Collapsed;
                        _advancedFormatLedLightbarZoneRgb = Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");


                        System.Console.WriteLine("kb-true, lightbar-false");
                    }
                    OnPropertyChange("AdvancedFormatLedZoneRgb");
                    OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");

                    _advancedFormatDirection = Visibility.Collapsed;

                    if (_isCheckedLightBar && (!_isCheckedKeyboard))
                    {
                        FusionLightService.GetLightbarType();
                    }

                    OnPropertyChange("AdvancedFormatDirection");

                }
                if (_isCheckedKeyboard)
                {
                    RgbHelper.writeCurrentData2Registry("checkKb", "1");
                }
                else
                {
                    RgbHelper.writeCurrentData2Registry("checkKb", "0");
                }
            }
        }
        public ObservableCollection<LedType> LedGroup
        {
            get { return _ledGroup; }
            set
            {
                _ledGroup = value;
                OnPropertyChange("LedGroup");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public RelayCommand RedColorCommand { get; private set; }
        public RelayCommand GreenColorCommand { get; private set; }
        public RelayCommand BlueColorCommand { get; private set; }

        public RelayCommand OrangeColorCommand { get; private set; }
        public RelayCommand YellowColorCommand { get; private set; }
        public RelayCommand PurpleColorCommand { get; private set; }
        public RelayCommand WhiteColorCommand { get; private set; }
        public RelayCommand BlackColorCommand { get; private set; }

        public RelayCommand ProfileOkCommand { get; private set; }
        public RelayCommand ProfileCancelCommand { get; private set; }
        public RelayCommand ApplyProfileCommand { get; private set; }
        public RelayCommand DefaultProfileCommand { get; private set; }
        public RelayCommand ResetProfileCommand { get; private set; }


        /// <summary>
        /// The order of steps matters here. The list and panel defaults are set first, then the
        /// current keyboard effect is read from the device so _ledIndex and the option panels start
        /// out matching the hardware. After that the timers and message handler are wired, and
        /// finally the keyboard box is checked and the light bar box only if the light bar matches.
        /// </summary>
        public RgbPageViewModel_ZoneRgb_16X_VG(Global.IGetSetData myFront)
        {
            

            myFontView = myFront;
            _ledGroup = new ObservableCollection<LedType>
            {
                new LedType {Name = "RGB", PictureIcon = "../Assets/Rgb/default/button_merge.png", PictureIconClick = "../Assets/Rgb/click/button_merge.png", PictureIconHover = "../Assets/Rgb/hover/button_merge.png"},
                new LedType {Name = "RGB Pulse", PictureIcon = "../Assets/Rgb/default/button_comet.png", PictureIconClick = "../Assets/Rgb/click/button_comet.png", PictureIconHover = "../Assets/Rgb/hover/button_comet.png"},
                new LedType {Name = "RGB Wave", PictureIcon = "../Assets/Rgb/default/button_curtain.png", PictureIconClick = "../Assets/Rgb/click/button_curtain.png", PictureIconHover = "../Assets/Rgb/hover/button_curtain.png"},
                new LedType {Name = "Static", PictureIcon = "../Assets/Rgb/default/button_STATIC.png", PictureIconClick = "../Assets/Rgb/click/button_STATIC.png", PictureIconHover = "../Assets/Rgb/hover/button_STATIC.png"},
                new LedType {Name = "Pulse", PictureIcon = "../Assets/Rgb/default/button_PULSE.png", PictureIconClick = "../Assets/Rgb/click/button_PULSE.png", PictureIconHover = "../Assets/Rgb/hover/button_PULSE.png"},
                new LedType {Name = "Rainbow Wave", PictureIcon = "../Assets/Rgb/default/button_WAVE.png", PictureIconClick = "../Assets/Rgb/click/button_WAVE.png", PictureIconHover = "../Assets/Rgb/hover/button_WAVE.png"},
                new LedType {Name = "Cycle", PictureIcon = "../Assets/Rgb/default/button_CYCLE.png", PictureIconClick = "../Assets/Rgb/click/button_CYCLE.png", PictureIconHover = "../Assets/Rgb/hover/button_CYCLE.png"},
                new LedType {Name = "Custom", PictureIcon = "../Assets/Rgb/default/button_firework.png", PictureIconClick = "../Assets/Rgb/click/button_firework.png", PictureIconHover = "../Assets/Rgb/hover/button_firework.png"},
            };

            #region Advanced Format Layout
            _advancedFormatLed = Visibility.Visible;
            _advancedFormatLedLightbar = Visibility.Collapsed;
            _advancedFormatLedLightbarZoneRgb = Visibility.Collapsed;
            _advancedFormatColorPicker = Visibility.Collapsed;
            _advancedFormatZoneRgb = Visibility.Collapsed;
            _advancedFormatEditProfile = Visibility.Collapsed;
            _advancedFormatCustomIone = Visibility.Collapsed;
            _advancedFormatCustomKb = Visibility.Collapsed;
            _advancedFormatBlackColor = Visibility.Collapsed;
            _advancedFormatColorsAllWhite = Visibility.Collapsed;
            _advancedFormatKbVE = Visibility.Collapsed;
            _advancedFormatCustom = Visibility.Collapsed;

            // This one goes through the property setter and the rest through fields. The explicit
            // OnPropertyChange calls below announce all of them either way.
            AdvancedFormatStaticKb = Visibility.Collapsed;
            _advancedFormatKbVFZoneX5 = Visibility.Visible;
            OnPropertyChange("AdvancedFormatStaticKb");
            OnPropertyChange("AdvancedFormatKbVFZoneX5");
            OnPropertyChange("AdvancedFormatLedLightbar");
            OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
            OnPropertyChange("AdvancedFormatColorPicker");
            OnPropertyChange("AdvancedFormatZoneRgb");
            OnPropertyChange("AdvancedFormatEditProfile");
            OnPropertyChange("AdvancedFormatCustomIone");
            OnPropertyChange("AdvancedFormatCustomKb");
            OnPropertyChange("AdvancedFormatBlackColor");
            OnPropertyChange("AdvancedFormatColorsAllWhite");
            OnPropertyChange("AdvancedFormatKbVE");
            OnPropertyChange("AdvancedFormatCustom");
            _advancedFormatKbVF = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatKbVF");
            _advancedFormatX5LX7LVFLightbar = Visibility.Visible;
            OnPropertyChange("AdvancedFormatX5LX7LVFLightbar");
            #endregion

            #region Setting Custom Color
            RedColorCommand = new RelayCommand(SetRedColor);
            GreenColorCommand = new RelayCommand(SetGreenColor);
            BlueColorCommand = new RelayCommand(SetBlueColor);
            OrangeColorCommand = new RelayCommand(SetOrangeColor);
            YellowColorCommand = new RelayCommand(SetYellowColor);
            PurpleColorCommand = new RelayCommand(SetPurpleColor);
            WhiteColorCommand = new RelayCommand(SetWhiteColor);
            BlackColorCommand = new RelayCommand(SetBlackColor);
            #endregion

            #region Setting Save profile Custom
            ProfileOkCommand = new RelayCommand(SetProfileOk);
            ProfileCancelCommand = new RelayCommand(SetProfileCancel);

            ApplyProfileCommand = new RelayCommand(SetApplyProfile);
            DefaultProfileCommand = new RelayCommand(SetDefaultProfile);
            ResetProfileCommand =new RelayCommand(SetResetProfile);
            #endregion

            // Reads the live keyboard effect, then maps its type to a list position. A type not in
            // the table leaves _ledIndex at its default of 0.
            FusionLightService.GetLightEffectZoneRgb();
            int myType = FusionLightService.GetLightTypeZoneRgb();
            switch (myType)
            {
                case (int)FusionLightEffectZoneRgb.comet:
                    this._ledIndex = 3;
                    break;
                case (int)FusionLightEffectZoneRgb.wave:
                    this._ledIndex = 4;
                    break;
                case (int)FusionLightEffectZoneRgb.curtain:
                    this._ledIndex = 5;
                    break;
                case (int)FusionLightEffectZoneRgb.neon:
                    this._ledIndex = 6;
                    break;
                case (int)FusionLightEffectZoneRgb.sunset:
                    this._ledIndex = 0;
                    break;
                case (int)FusionLightEffectZoneRgb.sunsetbreathing:
                    this._ledIndex = 1;
                    break;
                case (int)FusionLightEffectZoneRgb.sunsetneon:
                    this._ledIndex = 2;
                    break;
                case (int)FusionLightEffectZoneRgb.custom:
                    this._ledIndex = 7;
                    break;
            }

            // Integer division rounds brightness down to a multiple of 10. Example: a device value
            // of 87 becomes 8 × 10 = 80.
            _ledBrightness = (FusionLightService.GetFusionBrightness() / 10) * 10;
            _ledSpeed = FusionLightService.GetFusionSpeed();

            ShowHideOptionUi();
            // Both flags are cleared through the fields, which skips the setters' registry writes,
            // broadcasts and layout changes while the object is being built.
            _isCheckedLightBar = false;
            _isCheckedKeyboard = false;
            FusionService.bIsCheckedZoneRgbKb = _isCheckedKeyboard;

            this._timerLightbar.Tick += OnTickLightbar;
            _timerLightbar.Interval = TimeSpan.FromMilliseconds(500);


            // From here on, codes broadcast by other pages reach OnMessageReceived on this
            // instance.
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
            //=======================For gerneral page===================================
            FusionLightService.GetLightBarEffect();
            
            this._timerChangeLightBarBrightness.Tick += OnTickChangeLightBarBrightness;
            _timerChangeLightBarBrightness.Interval = TimeSpan.FromSeconds(1);

           
            this._timerGeneralInitLedUi.Tick += OnTickGeneralLedUi;
            _timerGeneralInitLedUi.Interval = TimeSpan.FromSeconds(3);

            this._timerAiLightEffect.Tick += OnTickAiLightEffect;
            _timerAiLightEffect.Interval = TimeSpan.FromSeconds(1);
            // The only timer started unconditionally. It reports the starting level to the general
            // page after 3 s.
            _timerGeneralInitLedUi.Start();

            this._timerImport.Tick += OnTickImport;
            _timerImport.Interval = TimeSpan.FromSeconds(3);

            this._timerInitUi.Tick += OnTickInitUi;
            _timerInitUi.Interval = TimeSpan.FromSeconds(3);

            // The keyboard box starts checked. Writing the field keeps the checkKb registry value
            // and the panel layout chosen above unchanged.
            _isCheckedKeyboard = true;
            FusionService.bIsCheckedZoneRgbKb = _isCheckedKeyboard;
            OnPropertyChange("IsCheckedKeyboard");

            int myTypeLightbar = FusionLightService.GetLightbarTypeZoneRgb();
            // The light bar starts checked when its effect type matches the keyboard's, or when
            // the light bar type reads 32. In that case the combined list is shown and the sync
            // broadcast is delayed 3 s through _timerInitUi.
            if (FusionLightService.GetLightTypeZoneRgb() == FusionLightService.GetLightbarTypeZoneRgb() || myTypeLightbar == 32)
            {
                _isCheckedLightBar = true;
                OnPropertyChange("IsCheckedLightBar");
                _advancedFormatLed = Visibility.Collapsed;
                _advancedFormatLedLightbar = Visibility.Collapsed;
                _advancedFormatLedLightbarZoneRgb = Visibility.Visible;
                _advancedFormatCustom = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatLed");
                OnPropertyChange("AdvancedFormatLedLightbar");
                OnPropertyChange("AdvancedFormatCustom");
                OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");

                _timerInitUi.Start();
            }

            // Mirrors the final light bar state into the shared service flag once both flags are
            // settled.
            FusionService.bIsCheckedZoneRgbLightbar = _isCheckedLightBar;
        }

        /// <summary>
        /// One-shot: stops itself, marks the light bar as initialised so IsCheckedLightBar does not
        /// repeat the broadcast, and asks other pages to sync from the light bar to the keyboard.
        /// </summary>
        private void OnTickInitUi(object sender, EventArgs e)
        {
            _timerInitUi.Stop();
            isInitLightbar = true;
            int iportChange = (int)IportChange.SyntchFromlightbarToKb;
            FusionEventAggregator.BroadCast(iportChange.ToString());
        }

        /// <summary>
        /// Switches back to the keyboard list and selects index 3 through the field. Because the
        /// setter is skipped, changeLedType does not run and no effect is sent to the device.
        /// </summary>
        private void OnTickImport(object sender, EventArgs e)
        {
            _timerImport.Stop();
            Console.WriteLine("---------- tick import --------");
            _advancedFormatLedLightbar = Visibility.Collapsed;
            _advancedFormatLed = Visibility.Visible;
            OnPropertyChange("AdvancedFormatLed");
            OnPropertyChange("AdvancedFormatLedLightbar");

            _ledIndex = 3;
            OnPropertyChange("LedIndex");
        }

        /// <summary>
        /// Re-sends the light bar effect with its stored type and colour and this page's speed,
        /// brightness and direction, using level 0.
        /// </summary>
        private void OnTickChangeLightBarBrightness(object sender, EventArgs e)
        {
            _timerChangeLightBarBrightness.Stop();


            var type = FusionLightService.myLightbarType;
            int color = FusionLightService.GetLightbarColor();

            FusionLightService.SetLightEffect_LightBar_100((byte)(int)type, (byte)_ledSpeed, (byte)this._ledBrightness, (byte)color, (byte)_ledDirection, 0);
        }

        /// <summary>
        /// Reports the level for the current effect to the general page. Index 5 gives 0, index 3
        /// gives 1 when the keyboard colour reads 7 and 2 otherwise, and any other index gives 2.
        /// </summary>
        private void OnTickGeneralLedUi(object sender, EventArgs e)
        {

            _timerGeneralInitLedUi.Stop();
            int myLevel = 0;
            if (_ledIndex == 5)
            {
                myLevel = 0;
            }
            else if (_ledIndex == 3)
            {
                if (FusionLightService.GetLightColor() == 7)
                {
                    myLevel = 1;
                }
                else
                {
                    myLevel = 2;
                }
            }
            else
            {
                myLevel = 2;
            }
            if (myBrightGeneral != null)
            {
                myBrightGeneral.SynchLightTypeUi(myLevel);
                myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
            }


        }
        /// <summary>
        /// Delayed light bar write. After a sync, the saved type and colour are sent twice with a
        /// 500 ms Thread.Sleep between them, which blocks the UI thread for that time. Otherwise
        /// the light bar's current type and colour are sent with level 2.
        /// </summary>
        private void OnTickLightbar(object sender, EventArgs e)
        {
            _timerLightbar.Stop();
            if (isAfterSynchLightbar == true)
            {
                isAfterSynchLightbar = false;
                int myLedType = beforeSynchLightbarLedType;


                FusionLightService.SetLightEffect_LightBar_100((byte)myLedType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)beforeSynchLightbarLedColor, (byte)_ledDirection, 0);
                Thread.Sleep(500);
                FusionLightService.SetLightEffect_LightBar_100((byte)myLedType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)beforeSynchLightbarLedColor, (byte)_ledDirection, 0);

            }
            else
            {
                var type = FusionLightService.myLightbarType;
                int color = FusionLightService.GetLightbarColor();

                FusionLightService.SetLightEffect_LightBar_100((byte)(int)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, 2);
            }

        }
        /// <summary>
        /// Handles codes broadcast by other pages. The message must be decimal integer text,
        /// because Convert.ToInt32 throws on anything else. data and data2 carry extra values only
        /// for some codes.
        /// </summary>
        private void OnMessageReceived(string message, string data, string data2)
        {

            int myTransmitted = Convert.ToInt32(message);
            if (myTransmitted == (int)IportChange.editProfile)
            {
                Console.WriteLine("------ edit proflei --------" + FusionService.editProfileName);
                // An empty edit name is ignored. Otherwise the edit box opens with the name filled
                // in, focused and selected.
                if (FusionService.editProfileName.Length < 1)
                {
                    return;
                }
                _advancedFormatEditProfile = Visibility.Visible;
                OnPropertyChange("AdvancedFormatEditProfile");

                Console.WriteLine("----- profile name ---" + FusionService.editProfileName);
                _editProfileName = FusionService.editProfileName;
                OnPropertyChange("EditProfileName");

                _isFocusText = true;
                OnPropertyChange("IsFocusText");

                _isSelectText = true;
                OnPropertyChange("IsSelectText");
            }
            else if (myTransmitted == (int)IportChange.profileImport
            || myTransmitted == (int)IportChange.profileExport) {
                // Import and export are both handled by EditProfileEvent, which reads
                // FusionService.myProfileMode to tell them apart.
                EditProfileEvent();
            } 
            else if (myTransmitted == (int)IportChange.profileDefaultInit)
            {
                // Creates a default profile named after FusionService.myProfileName. Add mode
                // makes SetProfileOk reset the lights to defaults and write a new profile, and the
                // profile now stored in the registry is then marked selected in the XML.
                _editProfileName = FusionService.myProfileName;
                FusionService.myProfileMode = ProfileMode.Add;
                SetProfileOk();

                FusionController.UpdateProfileSelectedDateXml(RgbHelper.readCurrentProfileOfRegistry());

            }
            else if (myTransmitted == (int)IportChange.profilePowerSaving)
            {

                // Reloads the registry's current profile and refreshes the page, but only when
                // FusionService.profileChange is non-empty. The y7000 keyboard uses the zone-RGB
                // plus light bar loader, and every other model uses the generic one.
                FusionService.myProfileMode = ProfileMode.Add;
                if (FusionService.profileChange != string.Empty)
                {
                    var myCurrentProfileName = RgbHelper.readCurrentProfileOfRegistry();
                    if (myCurrentProfileName != string.Empty)
                    {
                        if (FusionController.myYE == FusionController.YEKeyboard.y7000)
                        {
                            Helpers.LoadProfileLightEffectZoneRgb_KbLightbar(
                               Convert.ToInt32(myCurrentProfileName));
                        }
                        else
                        {
                            Helpers.LoadProfileLightEffect(
                               Convert.ToInt32(myCurrentProfileName));
                        }

                    }

                    // Same type-to-index table as the constructor. Brightness here is taken as
                    // read, without rounding to a multiple of 10.
                    int myType = FusionLightService.GetLightTypeZoneRgb();
                    switch (myType)
                    {
                        case (int)FusionLightEffectZoneRgb.comet:
                            this._ledIndex = 3;
                            break;
                        case (int)FusionLightEffectZoneRgb.wave:
                            this._ledIndex = 4;
                            break;
                        case (int)FusionLightEffectZoneRgb.curtain:
                            this._ledIndex = 5;
                            break;
                        case (int)FusionLightEffectZoneRgb.neon:
                            this._ledIndex = 6;
                            break;
                        case (int)FusionLightEffectZoneRgb.sunset:
                            this._ledIndex = 0;
                            break;
                        case (int)FusionLightEffectZoneRgb.sunsetbreathing:
                            this._ledIndex = 1;
                            break;
                        case (int)FusionLightEffectZoneRgb.sunsetneon:
                            this._ledIndex = 2;
                            break;
                        case (int)FusionLightEffectZoneRgb.custom:
                            this._ledIndex = 7;
                            break;
                    }
                    this._ledBrightness = FusionLightService.GetFusionBrightness();
                    this._ledSpeed = FusionLightService.GetFusionSpeed();


                    OnPropertyChange("LedIndex");
                    OnPropertyChange("LedBrightness");
                    OnPropertyChange("LedSpeed");

                    ShowHideOptionUi();

                    FusionController.UpdateProfileSelectedDateXml(myCurrentProfileName);

                    FusionEventAggregator.BroadCast(((int)IportChange.replaceCurrentRegistry).ToString());

                    // Both boxes are cleared through the fields, so the registry values checkKb
                    // and checkLightbar and the shared service flags keep their previous values.
                    _isCheckedLightBar = false;
                    _isCheckedKeyboard = false;
                    OnPropertyChange("IsCheckedLightBar");
                    OnPropertyChange("IsCheckedKeyboard");

                    _advancedFormatLedLightbar = Visibility.Collapsed;
                    _advancedFormatLed = Visibility.Visible;
                    _advancedFormatCustom = Visibility.Collapsed;
                    OnPropertyChange("AdvancedFormatLed");
                    OnPropertyChange("AdvancedFormatLedLightbar");
                    OnPropertyChange("AdvancedFormatCustom");

                }
            }
            else if (myTransmitted == (int)IportChange.syntchFromKbtoZoneRgbLightbar)
            {
                // data holds the light bar effect type as an integer string and decides which
                // options show. data2 names the keyboard effect, or is empty when only the light
                // bar changed.
                ShowHideOptionUi_Lightbar(Convert.ToInt32(data));

                if (data2 != string.Empty)
                {
                    // Effect names map to static 3, breathing 4, wave 5, neon 6, sunset 0,
                    // sunsetbreathing 1 and sunsetneon 2. An unknown name leaves _ledIndex
                    // unchanged but still raises it and reloads the keyboard values.
                    if (data2 == "static")
                    {
                        _ledIndex = 3;
                    }
                    else if (data2 == "breathing")
                    {
                        _ledIndex = 4;
                    }
                    else if (data2 == "wave")
                    {
                        _ledIndex = 5;
                    }
                    else if (data2 == "neon")
                    {
                        _ledIndex = 6;
                    }
                    else if (data2 == "sunset")
                    {
                        _ledIndex = 0;
                    }
                    else if (data2 == "sunsetbreathing")
                    {
                        _ledIndex = 1;
                    }
                    else if (data2 == "sunsetneon")
                    {
                        _ledIndex = 2;
                    }
                    OnPropertyChange("LedIndex");

                    _ledBrightness = FusionLightService.GetFusionBrightness();
                    _ledSpeed = FusionLightService.GetFusionSpeed();
                    OnPropertyChange("LedBrightness");
                    OnPropertyChange("LedSpeed");
                }
                else
                {
                    // Without a keyboard effect name, the sliders show the light bar's own
                    // brightness and speed.
                    _ledBrightness = FusionLightService.GetLightbarBrightness();
                    _ledSpeed = FusionLightService.GetLightbarSpeed();
                    OnPropertyChange("LedBrightness");
                    OnPropertyChange("LedSpeed");
                }
            }
            else if (myTransmitted == (int)IportChange.UpdateGenralUi) {
                // Forwards a light-type level from another page to the general page when that page
                // is attached. data must be an integer string.
                if (myBrightGeneral != null) {
                    myBrightGeneral.SynchLightTypeUi(Convert.ToInt32(data));
                }
                
            }
        }

        /// <summary>
        /// Confirms the edit-profile box. In Edit mode it renames the registry's current profile
        /// and broadcasts old and new names. In Add mode it resets the lights to default settings,
        /// saves a new profile and broadcasts its name. An empty name does nothing, and the box
        /// stays open.
        /// </summary>
        private void SetProfileOk()
        {
            if (_editProfileName.Length > 0)
            {
                if (FusionService.myProfileMode == ProfileMode.Edit)
                {
                    var myCurrentProfileName = RgbHelper.readCurrentProfileOfRegistry();
                    updateProfileName(myCurrentProfileName, _editProfileName);
                    // The change payload is old id and new name joined by a pipe. Example: current
                    // profile 3 renamed to Gaming gives "3|Gaming".
                    var myChangeData = myCurrentProfileName + "|" + _editProfileName;

                    FusionEventAggregator.BroadCast(((int)IportChange.profileChange).ToString(), myChangeData);
                    this._advancedFormatEditProfile = Visibility.Collapsed;
                    OnPropertyChange("AdvancedFormatEditProfile");
                }
                else if (FusionService.myProfileMode == ProfileMode.Add)
                {
                    // Defaults must be applied before addNewProfile, because that method reads the
                    // live effect values into the new profile.
                    changeLedType_ProfileNewDefault();
                    addNewProfile(_editProfileName);
                    FusionService.editProfileName = _editProfileName;
                    this._advancedFormatEditProfile = Visibility.Collapsed;
                    OnPropertyChange("AdvancedFormatEditProfile");
                    FusionEventAggregator.BroadCast(((int)IportChange.profileAdd).ToString(), _editProfileName);
                }
            }
        }

        /// <summary>
        /// Applies the default settings to both devices: keyboard effect index 5 with speed and
        /// brightness 100, written with the current _ledColor at level 2. The same effect type then
        /// goes to the light bar with the colour re-read from the keyboard. Both devices' settings
        /// are saved, and profileNewDefault is broadcast.
        /// </summary>
        private void changeLedType_ProfileNewDefault()
        {
            _ledIndex = 5;
            OnPropertyChange("LedIndex");

            _ledSpeed = 100;
            _ledBrightness = 100;
            // Selects the effect by index without sending it, so that GetLightTypeZoneRgb below
            // returns the type to write.
            FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
            var myType = FusionLightService.GetLightTypeZoneRgb();
            FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);

            // Direction is raised for the view but not changed; it keeps its previous value.
            OnPropertyChange("LedDirection");
            OnPropertyChange("LedSpeed");
            OnPropertyChange("LedBrightness");
            RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();

            ShowHideOptionUi();

            // _ledColor is refreshed only after the keyboard write, so the keyboard got the
            // previous colour and the light bar gets the colour read back from the device.
            var color = FusionLightService.GetLightColor();
            _ledColor = color;
            FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);

            FusionEventAggregator.BroadCast(((int)IportChange.profileNewDefault).ToString());

            UpdateLightbarSettingsOfRegistry();
        }

        /// <summary>
        /// Saves the light bar's live settings under a key built from "lightbar" and the effect
        /// name. The "g" format gives the enum name, or the number for an undefined value. The
        /// value is colour, brightness, speed and direction joined by pipes, for example
        /// "1|100|50|0".
        /// </summary>
        private void UpdateLightbarSettingsOfRegistry()
        {
            var myColor_lightbar = FusionLightService.GetLightbarColor();
            var mySpeed_lightbar = FusionLightService.GetLightbarSpeed();
            var myDirection_lightbar = FusionLightService.GetLightbarDirection();
            var myBrightness_lightbar = FusionLightService.GetLightbarBrightness();
            RgbHelper.writeFusionLightEffect2RegistryLightbar(
                "lightbar" + FusionLightService.myLightbarType.ToString("g"), 
                myColor_lightbar.ToString() + "|" + 
                myBrightness_lightbar.ToString() + "|" + 
                mySpeed_lightbar.ToString() + "|" + 
                myDirection_lightbar.ToString());
        }

        /// <summary>
        /// Apply writes the current keyboard and light bar settings into the stored profile, but
        /// only under updateProfileXml's conditions.
        /// </summary>
        private void SetApplyProfile()
        {


            updateProfileXml();

        }

        /// <summary>
        /// Reset-to-default applies the default effect but writes no profile.
        /// </summary>
        private void SetDefaultProfile()
        {
            changeLedType_ProfileNewDefault();
        }

        /// <summary>
        /// Reloads the registry's current profile with the zone-RGB plus light bar loader for every
        /// model, then maps the effect back to the list. Only brightness is refreshed; speed keeps
        /// its page value. Both devices' settings are saved, and other pages are told to reload
        /// from the registry.
        /// </summary>
        private void SetResetProfile()
        {
            string myCurrentProfileName = RgbHelper.readCurrentProfileOfRegistry();
            if (myCurrentProfileName != string.Empty)
            {

                Helpers.LoadProfileLightEffectZoneRgb_KbLightbar(
               Convert.ToInt32(myCurrentProfileName));
            }

            int myType = FusionLightService.GetLightTypeZoneRgb();
            switch (myType)
            {
                case (int)FusionLightEffectZoneRgb.comet:
                    this._ledIndex = 3;
                    break;
                case (int)FusionLightEffectZoneRgb.wave:
                    this._ledIndex = 4;
                    break;
                case (int)FusionLightEffectZoneRgb.curtain:
                    this._ledIndex = 5;
                    break;
                case (int)FusionLightEffectZoneRgb.neon:
                    this._ledIndex = 6;
                    break;
                case (int)FusionLightEffectZoneRgb.sunset:
                    this._ledIndex = 0;
                    break;
                case (int)FusionLightEffectZoneRgb.sunsetbreathing:
                    this._ledIndex = 1;
                    break;
                case (int)FusionLightEffectZoneRgb.sunsetneon:
                    this._ledIndex = 2;
                    break;
                case (int)FusionLightEffectZoneRgb.custom:
                    this._ledIndex = 7;
                    break;
            }
            this._ledBrightness = FusionLightService.GetFusionBrightness();


            OnPropertyChange("LedIndex");
            OnPropertyChange("LedBrightness");

            ShowHideOptionUi();
            RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
            UpdateLightbarSettingsOfRegistry();
            FusionEventAggregator.BroadCast(((int)IportChange.replaceCurrentRegistry).ToString());
        }

        /// <summary>
        /// Closes the edit box without saving and broadcasts changeStatus.
        /// </summary>
        private void SetProfileCancel()
        {
            this._advancedFormatEditProfile = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatEditProfile");
            FusionEventAggregator.BroadCast(((int)IportChange.changeStatus).ToString());
        }

        /// <summary>
        /// Colour button handler; the other colour handlers below follow the same steps with their
        /// own values. With the light bar checked alone, only the light bar is recoloured. With the
        /// custom effect and the light bar unchecked, only the selected zone changes. Otherwise the
        /// keyboard colour is updated and saved, and when both are checked the light bar follows
        /// through the timer.
        /// </summary>
        private void SetRedColor()
        {
            bool isZoneRgb_KB = false;
            if (!this._isCheckedKeyboard || !this._isCheckedLightBar)
            {
                // Light-bar-only case writes the colour straight to the light bar with level 0 and
                // returns. FusionLightService.myLightbarColor is not updated on this path.
                if (!this._isCheckedKeyboard && this._isCheckedLightBar)
                {
                    int led_type = (int)FusionLightService.myLightbarType;
                    int led_color = (int)FusionLightColor.Red;
                    System.Console.WriteLine("--- set red ---" + led_type.ToString() + "|" + led_color.ToString());
                    FusionLightService.SetLightEffect_LightBar_100((byte)led_type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)led_color, (byte)_ledDirection, 0);
                    return;
                }
                else if (this._isCheckedKeyboard && !this._isCheckedLightBar)
                {
                    // A custom keyboard effect means the picker edits one zone rather than the
                    // whole keyboard. This applies when the keyboard is checked alone or neither
                    // box is checked.
                    if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                    {
                        isZoneRgb_KB = true;
                    }
                }
                else if (!this._isCheckedKeyboard && !this._isCheckedLightBar)
                {
                    if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                    {
                        isZoneRgb_KB = true;
                    }
                }
            }

            if (isZoneRgb_KB)
            {
                FusionService.myZoneRed = 255;
                FusionService.myZoneGreen = 0;
                FusionService.myZoneBlue = 0;
                // The zone number passed is the ZoneRgb value plus 2, and the zone's brightness is
                // half the page brightness. Example: brightness 80 gives level 40. Any zone index
                // other than Left or Center is recorded as Right.
                FusionLightService.SetZoneColors((int)FusionService.myZoneRgbIndex + 2, 255, 0, 0, _ledBrightness / 2);
                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                {
                    FusionLightService.myZoneLeft = FusionLightColor.Red;
                }
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                {
                    FusionLightService.myZoneCenter = FusionLightColor.Red;
                }
                else
                {
                    FusionLightService.myZoneRight = FusionLightColor.Red;
                }
                RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                return;
            }
            // Keyboard checked: the colour is stored first. With both boxes checked the full
            // effect is rewritten at level 2; with the keyboard alone, UpdateLightEffectZoneRgb
            // applies the stored colour.
            if (this._isCheckedKeyboard)
            {
                FusionLightService.UpdateLightColor((int)FusionLightColor.Red);
                if (this._isCheckedLightBar)
                {
                    var type = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = (int)FusionLightColor.Red;

                    FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);

                }
                else
                {
                    FusionLightService.UpdateLightEffectZoneRgb();
                }

                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!this._isCheckedKeyboard && !this._isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor((int)FusionLightColor.Red);
                var type = FusionLightService.myLightTypeZoneRgb;
                _ledColor = (int)FusionLightColor.Red;

                FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);
                RgbHelper.writeFusionLightEffect2Registry();
            }

            // Only the both-checked case reaches this with the light bar checked, because the
            // light-bar-only case returned earlier. The colour is recorded so that OnTickLightbar
            // sends it 500 ms later.
            if (this._isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Red;
                this._timerLightbar.Start();
            }
        }

        /// <summary>
        /// Same flow as SetRedColor with green, and zone components 0, 255, 0.
        /// </summary>
        private void SetGreenColor()
        {
            bool isZoneRgb_KB = false;
            if (!this._isCheckedKeyboard || !this._isCheckedLightBar)
            {
                if (!this._isCheckedKeyboard && this._isCheckedLightBar)
                {
                    int led_type = (int)FusionLightService.myLightbarType;
                    int led_color = (int)FusionLightColor.Green;
                    System.Console.WriteLine("--- set green ---" + led_type.ToString() + "|" + led_color.ToString());
                    FusionLightService.SetLightEffect_LightBar_100((byte)led_type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)led_color, (byte)_ledDirection, 0);
                    return;
                }
                else if (this._isCheckedKeyboard && !this._isCheckedLightBar)
                {
                    if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                    {
                        isZoneRgb_KB = true;
                    }
                }
                else if (!this._isCheckedKeyboard && !this._isCheckedLightBar)
                {
                    if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                    {
                        isZoneRgb_KB = true;
                    }
                }
            }

            if (isZoneRgb_KB)
            {
                FusionService.myZoneRed = 0;
                FusionService.myZoneGreen = 255;
                FusionService.myZoneBlue = 0;

                FusionLightService.SetZoneColors((int)FusionService.myZoneRgbIndex + 2, 0, 255, 0, _ledBrightness / 2);
                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                {
                    FusionLightService.myZoneLeft = FusionLightColor.Green;
                }
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                {
                    FusionLightService.myZoneCenter = FusionLightColor.Green;
                }
                else
                {
                    FusionLightService.myZoneRight = FusionLightColor.Green;
                }
                RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                return;
            }
            if (this._isCheckedKeyboard)
            {
                FusionLightService.UpdateLightColor((int)FusionLightColor.Green);
                if (this._isCheckedLightBar)
                {
                    var type = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = (int)FusionLightColor.Green;

                    FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);

                }
                else
                {
                    FusionLightService.UpdateLightEffectZoneRgb();
                }

                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!this._isCheckedKeyboard && !this._isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor((int)FusionLightColor.Green);
                var type = FusionLightService.myLightTypeZoneRgb;
                _ledColor = (int)FusionLightColor.Green;

                FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);
                RgbHelper.writeFusionLightEffect2Registry();
            }


            if (this._isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Green;
                this._timerLightbar.Start();
            }

        }

        /// <summary>
        /// Same flow as SetRedColor with blue, and zone components 0, 0, 255.
        /// </summary>
        private void SetBlueColor()
        {
            bool isZoneRgb_KB = false;
            if (!this._isCheckedKeyboard || !this._isCheckedLightBar)
            {
                if (!this._isCheckedKeyboard && this._isCheckedLightBar)
                {
                    var type = FusionLightService.myLightbarType;
                    int color = (int)FusionLightColor.Blue;
                    FusionLightService.SetLightEffect_LightBar_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, 0);
                    return;
                }
                else if (this._isCheckedKeyboard && !this._isCheckedLightBar)
                {
                    if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                    {
                        isZoneRgb_KB = true;
                    }
                }
                else if (!this._isCheckedKeyboard && !this._isCheckedLightBar)
                {
                    if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                    {
                        isZoneRgb_KB = true;
                    }
                }
            }

            if (isZoneRgb_KB)
            {
                FusionService.myZoneRed = 0;
                FusionService.myZoneGreen = 0;
                FusionService.myZoneBlue = 255;
                FusionLightService.SetZoneColors((int)FusionService.myZoneRgbIndex + 2, 0, 0, 255, _ledBrightness / 2);
                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                {
                    FusionLightService.myZoneLeft = FusionLightColor.Blue;
                }
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                {
                    FusionLightService.myZoneCenter = FusionLightColor.Blue;
                }
                else
                {
                    FusionLightService.myZoneRight = FusionLightColor.Blue;
                }
                RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                return;
            }
            if (this._isCheckedKeyboard)
            {
                FusionLightService.UpdateLightColor((int)FusionLightColor.Blue);
                if (this._isCheckedLightBar)
                {

                    var type = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = (int)FusionLightColor.Blue;

                    FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);

                }
                else
                {
                    FusionLightService.UpdateLightEffectZoneRgb();
                }

                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!this._isCheckedKeyboard && !this._isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor((int)FusionLightColor.Blue);
                var type = FusionLightService.myLightTypeZoneRgb;
                _ledColor = (int)FusionLightColor.Blue;

                FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);
                RgbHelper.writeFusionLightEffect2Registry();
            }

            if (this._isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Blue;
                this._timerLightbar.Start();
            }

        }

        /// <summary>
        /// Same flow as SetRedColor with orange, and zone components 255, 165, 0.
        /// </summary>
        private void SetOrangeColor()
        {
            bool isZoneRgb_KB = false;
            if (!this._isCheckedKeyboard || !this._isCheckedLightBar)
            {
                if (!this._isCheckedKeyboard && this._isCheckedLightBar)
                {
                    var type = FusionLightService.myLightbarType;
                    int color = (int)FusionLightColor.Orange;
                    FusionLightService.SetLightEffect_LightBar_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, 0);

                    return;
                }
                else if (this._isCheckedKeyboard && !this._isCheckedLightBar)
                {
                    if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                    {
                        isZoneRgb_KB = true;
                    }
                }
                else if (!this._isCheckedKeyboard && !this._isCheckedLightBar)
                {
                    if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                    {
                        isZoneRgb_KB = true;
                    }
                }
            }

            if (isZoneRgb_KB)
            {
                FusionService.myZoneRed = 255;
                FusionService.myZoneGreen = 165;
                FusionService.myZoneBlue = 0;
                FusionLightService.SetZoneColors((int)FusionService.myZoneRgbIndex + 2, 255, 165, 0, _ledBrightness / 2);
                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                {
                    FusionLightService.myZoneLeft = FusionLightColor.Orange;
                }
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                {
                    FusionLightService.myZoneCenter = FusionLightColor.Orange;
                }
                else
                {
                    FusionLightService.myZoneRight = FusionLightColor.Orange;
                }
                RgbHelper.writeFusionLightEffect2RegistryZoneRgb();

                return;
            }
            if (this._isCheckedKeyboard)
            {
                FusionLightService.UpdateLightColor((int)FusionLightColor.Orange);
                if (this._isCheckedLightBar)
                {
                    var type = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = (int)FusionLightColor.Orange;

                    FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);

                }
                else
                {
                    FusionLightService.UpdateLightEffectZoneRgb();
                }

                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!this._isCheckedKeyboard && !this._isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor((int)FusionLightColor.Orange);
                var type = FusionLightService.myLightTypeZoneRgb;
                _ledColor = (int)FusionLightColor.Orange;

                FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);
                RgbHelper.writeFusionLightEffect2Registry();
            }

            if (this._isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Orange;
                this._timerLightbar.Start();
            }
        }

        /// <summary>
        /// Same flow as SetRedColor with yellow, and zone components 255, 255, 0.
        /// </summary>
        private void SetYellowColor()
        {
            bool isZoneRgb_KB = false;
            if (!this._isCheckedKeyboard || !this._isCheckedLightBar)
            {
                if (!this._isCheckedKeyboard && this._isCheckedLightBar)
                {
                    var type = FusionLightService.myLightbarType;
                    int color = (int)FusionLightColor.Yellow;

                    FusionLightService.SetLightEffect_LightBar_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, 0);
                    return;
                }
                else if (this._isCheckedKeyboard && !this._isCheckedLightBar)
                {
                    if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                    {
                        isZoneRgb_KB = true;
                    }
                }
                else if (!this._isCheckedKeyboard && !this._isCheckedLightBar)
                {
                    if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                    {
                        isZoneRgb_KB = true;
                    }
                }
            }
            if (isZoneRgb_KB)
            {
                FusionService.myZoneRed = 255;
                FusionService.myZoneGreen = 255;
                FusionService.myZoneBlue = 0;
                FusionLightService.SetZoneColors((int)FusionService.myZoneRgbIndex + 2, 255, 255, 0, _ledBrightness / 2);
                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                {
                    FusionLightService.myZoneLeft = FusionLightColor.Yellow;
                }
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                {
                    FusionLightService.myZoneCenter = FusionLightColor.Yellow;
                }
                else
                {
                    FusionLightService.myZoneRight = FusionLightColor.Yellow;
                }
                RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                return;
            }
            if (this._isCheckedKeyboard)
            {
                FusionLightService.UpdateLightColor((int)FusionLightColor.Yellow);
                if (this._isCheckedLightBar)
                {
                    var type = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = (int)FusionLightColor.Yellow;

                    FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);

                }
                else
                {
                    FusionLightService.UpdateLightEffectZoneRgb();
                }

                RgbHelper.writeFusionLightEffect2Registry();

            }
            else if (!this._isCheckedKeyboard && !this._isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor((int)FusionLightColor.Yellow);
                var type = FusionLightService.myLightTypeZoneRgb;
                _ledColor = (int)FusionLightColor.Yellow;

                FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);
                RgbHelper.writeFusionLightEffect2Registry();
            }

            if (this._isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Yellow;
                this._timerLightbar.Start();
            }


        }

        /// <summary>
        /// Same flow as SetRedColor with purple, and zone components 128, 0, 128.
        /// </summary>
        private void SetPurpleColor()
        {
            bool isZoneRgb_KB = false;
            if (!this._isCheckedKeyboard || !this._isCheckedLightBar)
            {
                if (!this._isCheckedKeyboard && this._isCheckedLightBar)
                {
                    var type = FusionLightService.myLightbarType;
                    int color = (int)FusionLightColor.Purple;
                    FusionLightService.SetLightEffect_LightBar_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, 0);

                    return;
                }
                else if (this._isCheckedKeyboard && !this._isCheckedLightBar)
                {
                    if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                    {
                        isZoneRgb_KB = true;
                    }
                }
                else if (!this._isCheckedKeyboard && !this._isCheckedLightBar)
                {
                    if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                    {
                        isZoneRgb_KB = true;
                    }
                }
            }

            if (isZoneRgb_KB)
            {
                FusionService.myZoneRed = 128;
                FusionService.myZoneGreen = 0;
                FusionService.myZoneBlue = 128;
                FusionLightService.SetZoneColors((int)FusionService.myZoneRgbIndex + 2, 128, 0, 128, _ledBrightness / 2);
                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                {
                    FusionLightService.myZoneLeft = FusionLightColor.Purple;
                }
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                {
                    FusionLightService.myZoneCenter = FusionLightColor.Purple;
                }
                else
                {
                    FusionLightService.myZoneRight = FusionLightColor.Purple;
                }

                RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                return;
            }
            if (this._isCheckedKeyboard)
            {
                FusionLightService.UpdateLightColor((int)FusionLightColor.Purple);
                if (this._isCheckedLightBar)
                {
                    var type = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = (int)FusionLightColor.Purple;

                    FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);

                }
                else
                {
                    FusionLightService.UpdateLightEffectZoneRgb();
                }

                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!this._isCheckedKeyboard && !this._isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor((int)FusionLightColor.Purple);
                var type = FusionLightService.myLightTypeZoneRgb;
                _ledColor = (int)FusionLightColor.Purple;

                FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);
                RgbHelper.writeFusionLightEffect2Registry();
            }

            if (this._isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Purple;
                this._timerLightbar.Start();
            }

        }

        /// <summary>
        /// Same flow as SetRedColor with white, and zone components 255, 255, 255.
        /// </summary>
        private void SetWhiteColor()
        {
            bool isZoneRgb_KB = false;
            if (!this._isCheckedKeyboard || !this._isCheckedLightBar)
            {
                if (!this._isCheckedKeyboard && this._isCheckedLightBar)
                {
                    var type = FusionLightService.myLightbarType;
                    int color = (int)FusionLightColor.White;

                    FusionLightService.SetLightEffect_LightBar_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, 0);

                    return;
                }
                else if (this._isCheckedKeyboard && !this._isCheckedLightBar)
                {
                    if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                    {
                        isZoneRgb_KB = true;
                    }
                }
                else if (!this._isCheckedKeyboard && !this._isCheckedLightBar)
                {
                    if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                    {
                        isZoneRgb_KB = true;
                    }
                }
            }

            if (isZoneRgb_KB)
            {
                FusionService.myZoneRed = 255;
                FusionService.myZoneGreen = 255;
                FusionService.myZoneBlue = 255;
                FusionLightService.SetZoneColors((int)FusionService.myZoneRgbIndex + 2, 255, 255, 255, _ledBrightness / 2);
                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                {
                    FusionLightService.myZoneLeft = FusionLightColor.White;
                }
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                {
                    FusionLightService.myZoneCenter = FusionLightColor.White;
                }
                else
                {
                    FusionLightService.myZoneRight = FusionLightColor.White;
                }
                RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                return;
            }
            if (this._isCheckedKeyboard)
            {
                FusionLightService.UpdateLightColor((int)FusionLightColor.White);
                if (this._isCheckedLightBar)
                {
                    var type = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = (int)FusionLightColor.White;

                    FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);

                }
                else
                {
                    FusionLightService.UpdateLightEffectZoneRgb();
                }

                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!this._isCheckedKeyboard && !this._isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor((int)FusionLightColor.White);
                var type = FusionLightService.myLightTypeZoneRgb;
                _ledColor = (int)FusionLightColor.White;

                FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);
                RgbHelper.writeFusionLightEffect2Registry();
            }

            if (this._isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.White;
                this._timerLightbar.Start();
            }
        }

        private void SetBlackColor() { }

        /// <summary>
        /// Applies the effect at _ledIndex to the keyboard and reloads that effect's stored
        /// direction, speed and brightness into the page. When the light bar reads type 32, it is
        /// re-sent with its own colour, brightness and speed so the keyboard change does not
        /// replace them. The options and colour are then refreshed, and with both boxes checked the
        /// light bar is rescheduled.
        /// </summary>
        private void changeLedType()
        {
            if (_ledIndex > -1)
            {
                FusionLightService.GetLightBarEffect();
                var myLightbarType_current = FusionLightService.GetLightbarTypeZoneRgb();
                bool isLightbarExist = false;
                int myColor = -1;
                int myColor_lightbar = (int)FusionLightColor.Red;
                int myBrightness_lightbar = 100;
                int mySpeed_lightbar = 50;

                // The values captured here come before the index switch below. myColor therefore
                // holds the keyboard effect type that was active before the change, and it is
                // reused as the light bar type later.
                if (myLightbarType_current == 32)
                {
                    isLightbarExist = true;

                    myColor = FusionLightService.GetLightTypeZoneRgb();
                    myColor_lightbar = (int)FusionLightService.myLightbarColor;
                    myBrightness_lightbar = FusionLightService.GetLightbarBrightness();
                    mySpeed_lightbar = FusionLightService.GetLightbarSpeed();
                }

                // Selects the effect without sending it, then loads the registry entry for that
                // effect so the Get calls below return its stored values.
                FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
                RgbHelper.readFusionLightEffectOfRegistry(RgbHelper.getCurrentLightEffectZoneRgb());
                _ledDirection = FusionLightService.GetLightDirection() - 1;
                OnPropertyChange("LedDirection");
                _ledSpeed = FusionLightService.GetFusionSpeed();
                OnPropertyChange("LedSpeed");

                _ledBrightness = FusionLightService.GetFusionBrightness();
                OnPropertyChange("LedBrightness");

                // Direction values 1 and 3 show as counter-clockwise (0), and every other value
                // shows as clockwise (1).
                if (FusionLightService.GetLightDirection() == 1 || FusionLightService.GetLightDirection() == 3)
                {
                    _ledDirectionClock = 0;
                    OnPropertyChange("LedDirectionClock");
                }
                else
                {
                    _ledDirectionClock = 1;
                    OnPropertyChange("LedDirectionClock");
                }

                // The effect is applied from the registry values just loaded, and its type is
                // saved as the current one.
                FusionLightService.ChangeLightEffectByRegistryZoneRgb();
                RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                {
                    // The custom effect starts with green in the picker fields, and zones 3, 4 and
                    // 5 are written with brightness level 50.
                    FusionService.myZoneRed = 0;
                    FusionService.myZoneGreen = 255;
                    FusionService.myZoneBlue = 0;

                    FusionLightService.SetZoneColorsGen2(3, 50);
                    FusionLightService.SetZoneColorsGen2(4, 50);
                    FusionLightService.SetZoneColorsGen2(5, 50);
                }
               
                // Runs only when the light bar read type 32 and a keyboard type was captured. The
                // light bar keeps its colour, brightness and speed and gets the earlier keyboard
                // type.
                if (isLightbarExist && myColor > -1)
                {
                    FusionLightService.SetLightEffect_LightBar_100((byte)myColor, (byte)mySpeed_lightbar,
                        (byte)myBrightness_lightbar, (byte)myColor_lightbar, (byte)_ledDirection, 0);
                }


            }


            // Runs for every index, including -1, so the option panels and _ledColor always match
            // the device after this call.
            ShowHideOptionUi();

            var myCurrentColor = FusionLightService.GetLightColor();
            _ledColor = myCurrentColor;
            _ledSynch = 0;

            if (_isCheckedKeyboard && _isCheckedLightBar)
            {
                // The list index is converted to another numbering first. Example: index 5
                // converts to 11, so _ledSynch becomes 2 and _ledDirection becomes 1 without a
                // property notification. Converted value 12 sets only _ledSynch.
                int myIndex = convertLedIndexByUi();
                if (myIndex == 5 || myIndex == 11 || myIndex == 9)
                {
                    _ledSynch = 2;
                    _ledDirection = 1;
                }

                if (myIndex == 12)
                {
                    _ledSynch = 2;
                }
                System.Console.WriteLine("---- my type ----" + myIndex.ToString());
                this._timerLightbar.Start();
            }
        }

        /// <summary>
        /// Shows an effect loaded from a profile without sending anything to the device. A type of
        /// -1 means a custom layout, and the five custom effect kinds map to LedCustom 1 to 5. Any
        /// other effect leaves LedCustom as it was.
        /// </summary>
        public void UpdateProfileEffect(int myType, int myBrightness)
        {
            this._ledIndex = myType;
            this._ledBrightness = myBrightness;

            OnPropertyChange("LedIndex");
            OnPropertyChange("LedBrightness");

            if (myType == -1)
            {

                if (FusionLightService.myLightType == FusionLightEffect.customIone26Zone)
                {
                    this._ledCustom = 1;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.customIone48Zone)
                {
                    this._ledCustom = 2;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.customIone15Zone)
                {
                    this._ledCustom = 3;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.customHorizontalIone15Zone)
                {
                    this._ledCustom = 4;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.customCirlceIone24Zone)
                {
                    this._ledCustom = 5;
                }
                OnPropertyChange("LedCustom");
            }

            ShowHideOptionUi();
        }

        /// <summary>
        /// Converts a list index to a second numbering used by changeLedType. Example: 3 gives 7
        /// and 5 gives 11. Any index outside 0 to 11, including -1, gives 1.
        /// </summary>
        private int convertLedIndexByUi()
        {
            int myLedIndex = 1;
            switch (_ledIndex)
            {
                case 0: myLedIndex = 1;
                    break;
                case 1: myLedIndex = 2;
                    break;
                case 2: myLedIndex = 3;
                    break;
                case 3: myLedIndex = 7;
                    break;
                case 4: myLedIndex = 5;
                    break;
                case 5: myLedIndex = 11; //this point it means Rainbow Wave
                    break;
                case 6: myLedIndex = 9;
                    break;
                case 7: myLedIndex = 6;
                    break;
                case 8: myLedIndex = 8;
                    break;
                case 9: myLedIndex = 10;
                    break;
                case 10: myLedIndex = 12;
                    break;
                case 11: myLedIndex = 13;
                    break;
            }
            return myLedIndex;
        }

        /// <summary>
        /// Recomputes which keyboard option panels show for the current keyboard effect. Defaults
        /// are set first, then adjusted per effect type. The static panel is always hidden at the
        /// end. The final step replaces the per-type zone-RGB choice: the zone picker shows only
        /// for index 7 or above, and brightness shows otherwise.
        /// </summary>
        private void ShowHideOptionUi()
        {
            _advancedFormatZoneRgb = Visibility.Collapsed;
            _advancedFormatDirection = Visibility.Collapsed;
            _advancedFormatColors = Visibility.Visible;
            _advancedFormatSpeed = Visibility.Collapsed;
            _advancedFormatDirectionClock = Visibility.Collapsed;
            _advancedFormatCustom = Visibility.Collapsed;
            _advancedFormatColorsAllWhite = Visibility.Collapsed;
            _advancedFormatZoneRgb = Visibility.Visible;//select color of default
            _advancedFormatStaticKb = Visibility.Visible;//aggregator new color
            _advancedFormatCustomKb = Visibility.Collapsed;//select custom color
            _advancedFormatProfile = Visibility.Visible;//profile
            _advancedFormatBlackColor = Visibility.Collapsed;
            _advancedFormatColorPicker = Visibility.Collapsed;//color-pick

            // An effect type not listed keeps the defaults: colours visible, speed hidden.
            switch (FusionLightService.GetLightTypeZoneRgb())
            {
                case (int)FusionLightEffectZoneRgb.comet:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Collapsed;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffectZoneRgb.wave:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffectZoneRgb.curtain:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffectZoneRgb.neon:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffectZoneRgb.sunset:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Collapsed;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffectZoneRgb.sunsetbreathing:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffectZoneRgb.sunsetneon:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffectZoneRgb.custom:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Collapsed;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Visible;
                    break;
            }

            _advancedFormatStaticKb = Visibility.Collapsed;

            OnPropertyChange("AdvancedFormatDirection");
            OnPropertyChange("AdvancedFormatColors");
            OnPropertyChange("AdvancedFormatSpeed");
            OnPropertyChange("AdvancedFormatDirectionClock");
            OnPropertyChange("AdvancedFormatCustom");
            OnPropertyChange("AdvancedFormatColorsAllWhite");
            OnPropertyChange("AdvancedFormatZoneRgb");
            OnPropertyChange("AdvancedFormatStaticKb");
            OnPropertyChange("AdvancedFormatCustomKb");
            OnPropertyChange("AdvancedFormatProfile");
            OnPropertyChange("AdvancedFormatBlackColor");
            OnPropertyChange("AdvancedFormatColorPicker");

            _advancedFormatCustom = Visibility.Collapsed;
            _advancedFormatCustomIone = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatCustom");
            OnPropertyChange("AdvancedFormatCustomIone");

            // Index -1, the custom-layout case, is below 7, so it also gets the brightness slider
            // and no zone picker.
            if (this._ledIndex < 7)
            {
                _advancedFormatZoneRgb = Visibility.Collapsed;
                _advancedFormatBrightness = Visibility.Visible;//no rgb-kb selecte equal brightness
            }
            else
            {
                _advancedFormatZoneRgb = Visibility.Visible;
                _advancedFormatBrightness = Visibility.Collapsed;//rgb-kb equal brightness is show
            }

            OnPropertyChange("AdvancedFormatZoneRgb");
            OnPropertyChange("AdvancedFormatBrightness");
        }

        //show lightbar ui
        private void ShowHideOptionUi_Lightbar(int myTypeLightbar)
        {
        _advancedFormatZoneRgb = Visibility.Collapsed;
        _advancedFormatDirection = Visibility.Collapsed;
        _advancedFormatColors = Visibility.Visible;
        _advancedFormatSpeed = Visibility.Collapsed;
        _advancedFormatDirectionClock = Visibility.Collapsed;
        _advancedFormatCustom = Visibility.Collapsed;
        _advancedFormatColorsAllWhite = Visibility.Collapsed;
        _advancedFormatZoneRgb = Visibility.Collapsed;//select color of default
        _advancedFormatStaticKb = Visibility.Visible;//aggregator new color
        _advancedFormatCustomKb = Visibility.Collapsed;//select custom color
        _advancedFormatProfile = Visibility.Visible;//profile
        _advancedFormatBlackColor = Visibility.Collapsed;
        _advancedFormatColorPicker = Visibility.Collapsed;//color-pick

        // normal shows colours only, singleBreathe shows colours and speed, dynamic shows neither,
        // and wave, staticRainbow, pulseRainbow and random show speed only. An unlisted type keeps
        // the defaults.
        switch (myTypeLightbar)
        {
            case (int)FusionLightbarEffect.normal:
                _advancedFormatDirection = Visibility.Collapsed;
                _advancedFormatColors = Visibility.Visible;
                _advancedFormatSpeed = Visibility.Collapsed;
                _advancedFormatDirectionClock = Visibility.Collapsed;
                break;
            case (int)FusionLightbarEffect.singleBreathe:
                _advancedFormatDirection = Visibility.Collapsed;
                _advancedFormatColors = Visibility.Visible;
                _advancedFormatSpeed = Visibility.Visible;
                _advancedFormatDirectionClock = Visibility.Collapsed;
                _advancedFormatZoneRgb = Visibility.Collapsed;
                break;
            case (int)FusionLightbarEffect.wave:
                _advancedFormatDirection = Visibility.Collapsed;
                _advancedFormatColors = Visibility.Collapsed;
                _advancedFormatSpeed = Visibility.Visible;
                _advancedFormatDirectionClock = Visibility.Collapsed;
                _advancedFormatZoneRgb = Visibility.Collapsed;
                break;
            case (int)FusionLightbarEffect.staticRainbow:
                _advancedFormatDirection = Visibility.Collapsed;
                _advancedFormatColors = Visibility.Collapsed;
                _advancedFormatSpeed = Visibility.Visible;
                _advancedFormatDirectionClock = Visibility.Collapsed;
                _advancedFormatZoneRgb = Visibility.Collapsed;
                break;
            case (int)FusionLightbarEffect.dynamic:
                _advancedFormatDirection = Visibility.Collapsed;
                _advancedFormatColors = Visibility.Collapsed;
                _advancedFormatSpeed = Visibility.Collapsed;
                _advancedFormatDirectionClock = Visibility.Collapsed;
                _advancedFormatZoneRgb = Visibility.Collapsed;
                break;
            case (int)FusionLightbarEffect.pulseRainbow:
                _advancedFormatDirection = Visibility.Collapsed;
                _advancedFormatColors = Visibility.Collapsed;
                _advancedFormatSpeed = Visibility.Visible;
                _advancedFormatDirectionClock = Visibility.Collapsed;
                _advancedFormatZoneRgb = Visibility.Collapsed;
                break;
            case (int)FusionLightbarEffect.random:
                _advancedFormatDirection = Visibility.Collapsed;
                _advancedFormatColors = Visibility.Collapsed;
                _advancedFormatSpeed = Visibility.Visible;
                _advancedFormatDirectionClock = Visibility.Collapsed;
                _advancedFormatZoneRgb = Visibility.Collapsed;
                break;
        }

        _advancedFormatStaticKb = Visibility.Collapsed;

        OnPropertyChange("AdvancedFormatDirection");
        OnPropertyChange("AdvancedFormatColors");
        OnPropertyChange("AdvancedFormatSpeed");
        OnPropertyChange("AdvancedFormatDirectionClock");
        OnPropertyChange("AdvancedFormatCustom");
        OnPropertyChange("AdvancedFormatColorsAllWhite");
        OnPropertyChange("AdvancedFormatZoneRgb");
        OnPropertyChange("AdvancedFormatStaticKb");
        OnPropertyChange("AdvancedFormatCustomKb");
        OnPropertyChange("AdvancedFormatProfile");
        OnPropertyChange("AdvancedFormatBlackColor");
        OnPropertyChange("AdvancedFormatColorPicker");

        // A visible edit box stays open. Any other value, Hidden included, becomes Collapsed.
        if (this._advancedFormatEditProfile != Visibility.Visible)
        {
            this._advancedFormatEditProfile = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatEditProfile");
        }

        _advancedFormatCustom = Visibility.Collapsed;
        _advancedFormatCustomIone = Visibility.Collapsed;
        OnPropertyChange("AdvancedFormatCustom");
        OnPropertyChange("AdvancedFormatCustomIone");

        _advancedFormatBrightness = Visibility.Visible;//no rgb-kb selecte equal brightness
        OnPropertyChange("AdvancedFormatBrightness");
    }

        /// <summary>
        /// Handles raw data and commands from the owning view. A string with a pipe is parsed from
        /// its second field. Characters 4 and 5 are a type code, and characters 0 and 1 or 2 and 3
        /// are hex values. That field must be at least six characters long, or Substring throws.
        /// Callers get the same reply string for every input.
        /// </summary>
        public string GetData(string myData)
        {
            if(myData.IndexOf("|") > -1)
            {
                String[] myDatas = myData.Split('|');
                var myType = myDatas[1].Substring(4, 2);
                // Type 01 takes characters 2 and 3 as hex and doubles them. Example: "003201"
                // gives 0x32 = 50, so brightness is 100.
                if (myType == "01")
                {
                    int myRealData = Convert.ToInt32(myDatas[1].Substring(2, 2), 16);
                    this._ledBrightness = myRealData * 2;
                    OnPropertyChange("LedBrightness");

                    FusionLightService.UpdateLightBrightness(_ledBrightness);
                }
                else if (myType.ToLower() == "a7" || myType.ToLower() == "a8")
                {
                    // Types a7 and a8 turn a hex key into speed as 10 × (11 − key). Example: key 3
                    // gives 80 and key 1 gives 100.
                    int realKey = Convert.ToInt32(myDatas[1].Substring(0, 2), 16);
                    int mySpeed = 50;
                    mySpeed = 10 * (11 - realKey);
                    this._ledSpeed = mySpeed;
                    OnPropertyChange("LedSpeed");

                    FusionLightService.UpdateLightSpeed(_ledSpeed);
                }
                else if (myType.ToLower() == "a1")//change kb effect
                {
                    // Type a1 selects an effect: keys 1 to 7 map to indexes 3, 4, 5, 6, 0, 1, 2.
                    // Another key keeps the current index, which is still applied. The effect is
                    // stored without being sent, and the index is passed on to the light bar page
                    // when both boxes or neither box is checked.
                    int realKey = Convert.ToInt32(myDatas[1].Substring(0, 2), 16);
                    switch (realKey)
                    {
                        case 1:
                            this._ledIndex = 3;
                            break;
                        case 2:
                            this._ledIndex = 4;
                            break;
                        case 3:
                            this._ledIndex = 5;
                            break;
                        case 4:
                            this._ledIndex = 6;
                            break;
                        case 5:
                            this._ledIndex = 0;
                            break;
                        case 6:
                            this._ledIndex = 1;
                            break;
                        case 7:
                            this._ledIndex = 2;
                            break;
                    }
                    OnPropertyChange("LedIndex");
                    FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);

                    if ((!this._isCheckedKeyboard) && (!this._isCheckedLightBar))
                    {
                        int myPort = (int)IportChange.changeKbIndexToLightbarIndex;
                        FusionEventAggregator.BroadCast(myPort.ToString(), _ledIndex.ToString());
                    }
                    else if (this._isCheckedKeyboard && this._isCheckedLightBar)
                    {
                        int myPort = (int)IportChange.changeKbIndexToLightbarIndex;
                        FusionEventAggregator.BroadCast(myPort.ToString(), _ledIndex.ToString());
                    }

                }
                else if (myType.ToLower() == "a3")  //change kb color 
                {
                    // Type a3 stores a colour code of 1 to 7 in both _ledColor and
                    // FusionLightService.myColor, without writing to the device. Other codes leave
                    // _ledColor unchanged.
                    int realRed = Convert.ToInt32(myDatas[1].Substring(0, 2), 16);
                    switch (realRed)
                    {
                        case 1:
                            this._ledColor = 1;
                            break;
                        case 2:
                            this._ledColor = 2;
                            break;
                        case 3:
                            this._ledColor = 3;
                            break;
                        case 4:
                            this._ledColor = 4;
                            break;
                        case 5:
                            this._ledColor = 5;
                            break;
                        case 6:
                            this._ledColor = 6;
                            break;
                        case 7:
                            this._ledColor = 7;
                            break;
                    }
                    FusionLightService.myColor = (FusionLightColor)this._ledColor;
                }
                else if (myType.ToLower() == "a5" || myType.ToLower() == "a6")  //change brightness
                {
                    // Types a5 and a6 set brightness to key × 10. Example: key 0x08 gives 80.
                    int realKey = Convert.ToInt32(myDatas[1].Substring(0, 2), 16);
                    this._ledBrightness = realKey * 10;
                    OnPropertyChange("LedBrightness");

                    FusionLightService.UpdateLightBrightness(_ledBrightness);
                }
            }
            else if (myData == "checkKbLightbar")
            {
                // Restores check-box state from the registry through the fields, skipping the
                // setters' side effects. Only "1" changes anything, so a stored "0" does not
                // uncheck a box that is already checked.
                if (RgbHelper.readCurrentDataOfRegistry("checkKb") == "1")
                {
                    _isCheckedKeyboard = true;
                    OnPropertyChange("IsCheckedKeyboard");
                }

                if (RgbHelper.readCurrentDataOfRegistry("checkLightbar") == "1")
                {
                    _isCheckedLightBar = true;
                    OnPropertyChange("IsCheckedLightBar");
                }
            }

            return "test";
        }

        /// <summary>
        /// Attaches the general page. Until this runs, level and brightness updates meant for that
        /// page are skipped.
        /// </summary>
        public void SetGeneralUI(BrightnessLightType_Interface myGeneralUI)
        {
           
            myBrightGeneral = myGeneralUI;
        }

        /// <summary>
        /// Replaces the effect names with translated titles, on the first call only. titles must
        /// have at least 24 entries, since indexes up to 23 are read. The selection is set to -1
        /// and raised before the list is swapped, then restored to its old index, so the view does
        /// not keep a selection that points into the old collection.
        /// </summary>
        public void setUICulture(List<string> titles)
        {
            if (!uiCultureInit)
            {
                uiCultureInit = true;
            }
            else
            {
                return;
            }

            int myLedIndex = _ledIndex;
            _ledIndex = -1;
           OnPropertyChange("LedIndex");

            _ledGroup.Clear();
                _ledGroup = new ObservableCollection<LedType>
            {
                new LedType {Name = "RGB", PictureIcon = "../Assets/Rgb/default/button_merge.png", PictureIconClick = "../Assets/Rgb/click/button_merge.png", PictureIconHover = "../Assets/Rgb/hover/button_merge.png"},
                new LedType {Name = "RGB " + titles[1], PictureIcon = "../Assets/Rgb/default/button_comet.png", PictureIconClick = "../Assets/Rgb/click/button_comet.png", PictureIconHover = "../Assets/Rgb/hover/button_comet.png"},
                new LedType {Name = titles[23], PictureIcon = "../Assets/Rgb/default/button_curtain.png", PictureIconClick = "../Assets/Rgb/click/button_curtain.png", PictureIconHover = "../Assets/Rgb/hover/button_curtain.png"},
                new LedType {Name = titles[22], PictureIcon = "../Assets/Rgb/default/button_STATIC.png", PictureIconClick = "../Assets/Rgb/click/button_STATIC.png", PictureIconHover = "../Assets/Rgb/hover/button_STATIC.png"},
                new LedType {Name = titles[1], PictureIcon = "../Assets/Rgb/default/button_PULSE.png", PictureIconClick = "../Assets/Rgb/click/button_PULSE.png", PictureIconHover = "../Assets/Rgb/hover/button_PULSE.png"},
                new LedType {Name = titles[2], PictureIcon = "../Assets/Rgb/default/button_WAVE.png", PictureIconClick = "../Assets/Rgb/click/button_rainbow.png", PictureIconHover = "../Assets/Rgb/hover/button_WAVE.png"},
                new LedType {Name = titles[8], PictureIcon = "../Assets/Rgb/default/button_CYCLE.png", PictureIconClick = "../Assets/Rgb/click/button_CYCLE.png", PictureIconHover = "../Assets/Rgb/hover/button_CYCLE.png"},
                new LedType {Name = titles[12], PictureIcon = "../Assets/Rgb/default/button_firework.png", PictureIconClick = "../Assets/Rgb/click/button_firework.png", PictureIconHover = "../Assets/Rgb/hover/button_firework.png"},
            };

            OnPropertyChange("LedGroup");

            _ledIndex = myLedIndex;
            OnPropertyChange("LedIndex");

            FusionEventAggregator.BroadCast(((int)IportChange.otherUipdate).ToString());
        }

        /// <summary>
        /// Reloads the registry's current profile into the page when FusionService.profileChange is
        /// non-empty, and returns whether it did. Mode is set to Add either way. The y7000 keyboard
        /// uses the zone-RGB loader, and other models use the generic one.
        /// </summary>
        public bool ProfileChangeEvent()
        {
            bool isOkToUpdateUi = false;

            FusionService.myProfileMode = ProfileMode.Add;
            if (FusionService.profileChange != string.Empty)
            {
                var myCurrentProfileName = RgbHelper.readCurrentProfileOfRegistry();
                if (myCurrentProfileName != string.Empty)
                {
                    if (FusionController.myYE == FusionController.YEKeyboard.y7000)
                    {
                        Helpers.LoadProfileLightEffectZoneRgb(Convert.ToInt32(myCurrentProfileName));
                    }
                    else
                    {
                        Helpers.LoadProfileLightEffect(
                          Convert.ToInt32(myCurrentProfileName));
                    }
                }

                // This table differs from the zone-RGB one: wave 0, comet 1, and so on up to
                // audioSync 9, with every custom kind mapped to -1. An unlisted effect keeps the
                // raw GetLightType value. The page then shows it at brightness 100.
                int myType = FusionLightService.GetLightType();
                switch (FusionLightService.myLightType)
                {
                    case FusionLightEffect.wave:
                        myType = 0;
                        break;
                    case FusionLightEffect.comet:
                        myType = 1;
                        break;
                    case FusionLightEffect.curtain:
                        myType = 2;
                        break;
                    case FusionLightEffect.neon:
                        myType = 3;
                        break;
                    case FusionLightEffect.sunset:
                        myType = 4;
                        break;
                    case FusionLightEffect.sunsetBreath:
                        myType = 5;
                        break;
                    case FusionLightEffect.sunsetSwirl:
                        myType = 6;
                        break;
                    case FusionLightEffect.cycle:
                        myType = 7;
                        break;
                    case FusionLightEffect.ripple:
                        myType = 8;
                        break;
                    case FusionLightEffect.audioSync:
                        myType = 9;
                        break;
                    case FusionLightEffect.customIone26Zone:
                    case FusionLightEffect.customIone48Zone:
                    case FusionLightEffect.customIone15Zone:
                    case FusionLightEffect.customHorizontalIone15Zone:
                    case FusionLightEffect.customCirlceIone24Zone:
                        myType = -1;//custom mode, so  custom > 1
                        break;
                }
                UpdateProfileEffect(myType, 100);
                isOkToUpdateUi = true;
            }
            return isOkToUpdateUi;
        }

        /// <summary>
        /// Finishes an import or export chosen elsewhere and returns true only for those two modes.
        /// Import loads the named profile, refreshes the page and clears both check boxes. Export
        /// reads the live keyboard and light bar settings and writes them to the named profile.
        /// </summary>
        public bool EditProfileEvent()
        {
            bool isOkToUpdateUi = false;
            //update current profile data and update ui
            if (FusionService.myProfileMode == ProfileMode.Import)
            {
                // The light bar sync importer is tried first. Only if it returns false is the
                // plain zone-RGB XML importer used.
                if (!Helpers.ImportProfileLightEffectZoneRgb_Gen2_Lightbar_sync(
                    FusionService.profileName))
                {
                    Helpers.ImportProfileLightEffectZoneRgb_Gen2(
                        FusionService.profileName);//xml
                }

                // Same zone-RGB type-to-index table as elsewhere. An unmatched type keeps the raw
                // value read from the service.
                int myLightType = FusionLightService.GetLightTypeZoneRgb();
                if (FusionLightService.myLightTypeZoneRgb
                    == FusionLightEffectZoneRgb.comet)
                {
                    myLightType = 3;
                }
                else if (FusionLightService.myLightTypeZoneRgb
                    == FusionLightEffectZoneRgb.wave)
                {
                    myLightType = 4;
                }
                else if (FusionLightService.myLightTypeZoneRgb
                    == FusionLightEffectZoneRgb.curtain)
                {
                    myLightType = 5;
                }
                else if (FusionLightService.myLightTypeZoneRgb
                    == FusionLightEffectZoneRgb.neon)
                {
                    myLightType = 6;
                }
                else if (FusionLightService.myLightTypeZoneRgb
                    == FusionLightEffectZoneRgb.custom)
                {
                    myLightType = 7;
                }
                else if (FusionLightService.myLightTypeZoneRgb
                    == FusionLightEffectZoneRgb.sunset)
                {
                    myLightType = 0;
                }
                else if (FusionLightService.myLightTypeZoneRgb
                    == FusionLightEffectZoneRgb.sunsetbreathing)
                {
                    myLightType = 1;
                }
                else if (FusionLightService.myLightTypeZoneRgb
                    == FusionLightEffectZoneRgb.sunsetneon)
                {
                    myLightType = 2;
                }
                System.Console.WriteLine("----- my index -----" + myLightType.ToString());
                int myBrightness = FusionLightService.GetFusionBrightness();
                UpdateProfileEffect(myLightType, myBrightness);
                FusionEventAggregator.BroadCast(((int)IportChange.replaceCurrentRegistry).ToString());

                // After an import, both boxes are cleared and the plain keyboard list is shown.
                // The keyboard flag is mirrored into FusionService, but the light bar flag is not.
                _isCheckedLightBar = false;
                _isCheckedKeyboard = false;
                OnPropertyChange("IsCheckedLightBar");
                OnPropertyChange("IsCheckedKeyboard");
                FusionService.bIsCheckedZoneRgbKb = false;
                _advancedFormatLedLightbarZoneRgb = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
                _advancedFormatLedLightbar = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatLedLightbar");
                _advancedFormatLed = Visibility.Visible;
                OnPropertyChange("AdvancedFormatLed");

                System.Console.WriteLine("----- my index -----" + myLightType.ToString());


                isOkToUpdateUi = true;
            }
            else if (FusionService.myProfileMode == ProfileMode.Export)
            {
                // The keyboard effect is exported by its enum name. A name containing "custom"
                // also exports the zone colours.
                string myType = ((FusionLightEffectZoneRgb)FusionLightService.GetLightTypeZoneRgb()).ToString("g");
                int myColor = FusionLightService.GetLightColor();
                int mySpeed = FusionLightService.GetFusionSpeed();
                int myBrightness = FusionLightService.GetFusionBrightness();
                int myDirection = FusionLightService.GetLightDirection();
                string myRgbColors = string.Empty;
                if (myType.ToLower().Contains("custom"))
                {
                    myRgbColors = Helpers.GetZoneRgbColorsSettingGen2();
                }
                // The light bar values come from the ITE keyboard's reply buffer after a 500 ms
                // blocking wait. Bytes 3 to 7 hold type, speed, brightness, colour and direction,
                // and the brightness byte is doubled.
                FusionController.myIteKeyBoard.GetLightBarEffect();
                Thread.Sleep(500);
                int ledType_KB = FusionController.myIteKeyBoard.GetByteInByteArray(3);
                int ledSpeed_KB = FusionController.myIteKeyBoard.GetByteInByteArray(4);
                int ledBrightness_KB = FusionController.myIteKeyBoard.GetByteInByteArray(5) * 2;
                int ledColor_KB = FusionController.myIteKeyBoard.GetByteInByteArray(6);
                int ledDirection_KB = FusionController.myIteKeyBoard.GetByteInByteArray(7);

                // A speed byte of 1 becomes 100, and any other byte b becomes 10 × (10 − b).
                // Example: 3 gives 70.
                if (ledSpeed_KB == 1)
                {
                    ledSpeed_KB = 100;
                }
                else
                {
                    ledSpeed_KB = 10 * (10 - ledSpeed_KB);
                }

                // Each setting is saved as a keyboard|light bar pair, such as "curtain|wave" for
                // the types.
                Helpers.ExportProfileXml_Kb_Lightbar(
                    FusionService.profileName, 
                    myType + "|" + ((FusionLightEffectZoneRgb)ledType_KB).ToString("g"), 
                    myColor + "|" + ledColor_KB,
                    myBrightness + "|" + ledBrightness_KB, 
                    mySpeed + "|" + ledSpeed_KB, 
                    myDirection + "|" + ledDirection_KB, 
                    myRgbColors);

                isOkToUpdateUi = true;
            }

            return isOkToUpdateUi;
        }
        #region Add Profile
        public bool checkProfileEditMode()
        {
            if (FusionService.myProfileMode == ProfileMode.Edit)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Renames the profile with the given id in the profile store.
        /// </summary>
        public void updateProfileName(string id, string name)
        {
            Helpers.UpdateProfileName(id, name);
        }

        //write new profile data eg. lightbar....
        public void addNewProfile(String myTitle)
        {
            var myProfileId = Helpers.WriteProfileXml(myTitle);
            // The keyboard type is saved as its integer value, while brightness, speed and
            // direction come from this page's fields rather than from the device.
            var myType = ((int)FusionLightService.myLightTypeZoneRgb).ToString();
            var myColor = FusionLightService.GetLightColor();
            FusionLightService.GetLightBarEffect();
            var myLightbarType = FusionLightService.GetLightbarType();
            var myColor_lightbar = FusionLightService.GetLightbarColor();
            var myBrightness_lightbar = FusionLightService.GetLightbarBrightness();
            var mySpeed_lightbar = FusionLightService.GetLightbarSpeed();
            var myDirection_lightbar = FusionLightService.GetLightbarDirection();
            var myRgbColors = string.Empty;

            if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
            {
                myRgbColors = Helpers.GetZoneRgbColorsSettingGen2();
            }


            Helpers.saveCurrentProfileLightEffect_ZoneRgbLightbar(myType + "|" + myLightbarType.ToString(), 
                myColor + "|" + myColor_lightbar.ToString(),
                _ledBrightness + "|" +  myBrightness_lightbar.ToString(),
                _ledSpeed + "|" + mySpeed_lightbar.ToString(),
                _ledDirection + "|" + myDirection_lightbar.ToString(),
                myRgbColors,
                Convert.ToInt32(myProfileId));

            //update registry with the current profile
            RgbHelper.writeCurrentProfile2Registry(myProfileId);
        }

        public bool checkProfileAddMode()
        {
            if (FusionService.myProfileMode == ProfileMode.Add)
            {
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// AI tick, run once. In brightness-only mode it rewrites the keyboard with its current
        /// effect and colour at level 0. Otherwise it sends the keyboard's effect type and
        /// FusionLightService.myColor to the light bar.
        /// </summary>
        private void OnTickAiLightEffect(object sender, EventArgs e)
        {
            _timerAiLightEffect.Stop();
            if (kbBrightnessOnly)
            {
                FusionLightService.UpdateLightBrightness(_ledBrightness);
                var effect = FusionLightService.myLightTypeZoneRgb;
                int color = FusionLightService.GetLightColor();
                FusionLightService.SetLightEffect_100((byte)effect, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, 0);
                return;
            }
            int appColor;
            var type = FusionLightService.myLightTypeZoneRgb;
            appColor = (int)FusionLightService.myColor;
            FusionLightService.SetLightEffect_LightBar_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)appColor, (byte)_ledDirection, 0);
        }

        /// <summary>
        /// Applies an AI-chosen effect. Type 0 maps to index 3, type 2 to index 2, and any other
        /// type is used as the index. Both devices are written only for types 0 and 2. Example:
        /// type 3 also gives index 3, but only the page and registry are updated.
        /// </summary>
        public void UpdateAiEffect(int myType, int myBrightness)
        {
            if (myType == 0)
            {
                _ledIndex = 3;
            }
            else if (myType == 2)
            {
                _ledIndex = 2;
            }
            else
            {
                _ledIndex = myType;
            }

            FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
            _ledBrightness = myBrightness;
            _ledCustom = 0;
            FusionLightService.UpdateLightBrightness(_ledBrightness);//for lightbar
            OnPropertyChange("LedIndex");
            OnPropertyChange("LedCustom");
            OnPropertyChange("LedBrightness");
            ShowHideOptionUi();

            RgbHelper.writeCurrentFusionLightEffectType2Registry();

            //strong synch lightbar effect and kb effect
            if (_ledIndex == 3 
                || _ledIndex == 2)
            {
                if (myType == 0  || myType == 2)
                {
                    var type = FusionLightService.myLightTypeZoneRgb;
                    int color = FusionLightService.GetLightColor();
                    FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, 2);

                    int appColor = (int)FusionLightService.myColor;
                    FusionLightService.SetLightEffect_LightBar_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)appColor, (byte)_ledDirection, 0);

                }
            }
        }


        /// <summary>
        /// Turns an AI result into lighting. Brightness -1 runs the all-wave sync and stops. aiType
        /// 2 sets brightness on both devices directly. Any other aiType maps brightness and picks
        /// an effect for UpdateAiEffect.
        /// </summary>
        public void AiBoostKeyboardLedControl(int aiBrightness, int aiType)
        {
            Console.WriteLine("aitype :" + aiType.ToString() + "--" + aiBrightness.ToString());


            if (aiBrightness == -1)
            {
                UpdateEffectSynchAllWave(2, 100);
                return;
            }
            kbBrightnessOnly = false;
            if (aiType == 2)//audio only brightness
            {

                _ledBrightness = aiBrightness;

                var appTypeLightbar = FusionLightService.myLightbarType;
                int appColorLightbar = FusionLightService.GetLightbarColor();

                OnPropertyChange("LedBrightness");

                kbBrightnessOnly = true;
                FusionLightService.UpdateLightBrightness(_ledBrightness);
                var appType = FusionLightService.myLightTypeZoneRgb;
                int appColor = FusionLightService.GetLightColor();
                FusionLightService.SetLightEffect_100((byte)appType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)appColor, (byte)_ledDirection, 0);
                FusionLightService.SetLightEffect_LightBar_100((byte)appTypeLightbar, (byte)_ledSpeed, (byte)_ledBrightness, (byte)appColorLightbar, (byte)_ledDirection, 0);

                return;
            }
            else
            {
                int myBrightness = 100;
                Console.WriteLine("------- my YE --------"
                    , ((int)FusionController.myYE).ToString());
                // Steps 1 to 10 map to 90 down to 0 in tens (1 gives 90, 9 gives 10), and 0 also
                // gives 0. Any other value, including 30, 67 and 100, is used as it is.
                switch (aiBrightness)
                {
                    case 0:
                        myBrightness = 0;
                        break;
                    case 1:
                        myBrightness = 90;
                        break;
                    case 2:
                        myBrightness = 80;
                        break;
                    case 3:
                        myBrightness = 70;
                        break;
                    case 4:
                        myBrightness = 60;
                        break;
                    case 5:
                        myBrightness = 50;
                        break;
                    case 6:
                        myBrightness = 40;
                        break;
                    case 7:
                        myBrightness = 30;
                        break;
                    case 8:
                        myBrightness = 20;
                        break;
                    case 9:
                        myBrightness = 10;
                        break;
                    case 10:
                        myBrightness = 0;
                        break;
                    case 30:
                        myBrightness = 30;
                        break;
                    case 67:
                        myBrightness = 67;
                        break;
                    case 100:
                        myBrightness = 100;
                        break;
                    default:
                        myBrightness = aiBrightness;
                        break;
                }

                int myIndex = 0;


                // aiType 0 passes 2, which UpdateAiEffect keeps as index 2, and sets an Ione
                // direction. aiType 1 passes 0, which becomes index 3 with colour 7 and full white
                // RGB. Any other aiType passes 0 and so also gets index 3.
                switch (aiType)
                {
                    case 0:
                        myIndex = 2;
                        FusionLightService.myIoneDirection = IoneDirection.Ione_AX5_rtoL;
                        break;
                    case 1:
                        myIndex = 0;
                        FusionLightService.UpdateLightColor(7);
                        FusionLightService.myRed = 255;
                        FusionLightService.myGreen = 255;
                        FusionLightService.myBlue = 255;
                        break;
                    case 2:
                        myIndex = GetCurrentLedTypeFromRegistry();
                        FusionLightService.myRed = 255;
                        FusionLightService.myGreen = 66;
                        FusionLightService.myBlue = 0;
                        break;
                }

                UpdateAiEffect(myIndex, myBrightness);
            }
        }

        /// <summary>
        /// Maps the effect-type name saved in the registry, compared in upper case, to a list index
        /// and sets the matching service effect. An unknown name gives index 0.
        /// </summary>
        private int GetCurrentLedTypeFromRegistry()
        {
            int myType = 0;
            var myColor = RgbHelper.readCurrentFusionLightEffectTypeOfRegistry().ToUpper();
            if (myColor == "STATIC") {
                FusionLightService.myLightTypeZoneRgb = FusionLightEffectZoneRgb.comet;
                myType = 3;
            }
            else if (myColor == "BREATHING")
            {
                FusionLightService.myLightTypeZoneRgb = FusionLightEffectZoneRgb.wave;
                myType = 4;
            }
            else if (myColor == "WAVE")
            {
                FusionLightService.myLightTypeZoneRgb = FusionLightEffectZoneRgb.curtain;
                myType = 5;
            }
            else if (myColor == "NEON")
            {
                FusionLightService.myLightTypeZoneRgb = FusionLightEffectZoneRgb.neon;
                myType = 6;
            }
            else if (myColor == "SUNSET")
            {
                FusionLightService.myLightTypeZoneRgb = FusionLightEffectZoneRgb.sunset;
                myType = 0;
            }
            else if (myColor == "SUNSETBREATHING")
            {
                FusionLightService.myLightType = FusionLightEffect.audioSync;
                myType = 1;
            }
            else if (myColor == "SUNSETNEON")
            {
                FusionLightService.myLightType = FusionLightEffect.customIone26Zone;
                myType = 2;
            }
            else if (myColor == "CUSTOM")
            {
                FusionLightService.myLightType = FusionLightEffect.customIone48Zone;
                myType = 7;
            }

            return myType;
        }

        /// <summary>
        /// Sets index and brightness, clears the custom layout, then writes the lights. On ITE the
        /// brightness becomes a zone level: 0 gives 0, up to 30 gives 24, up to 67 gives 32, and
        /// anything higher gives 50. Example: 50 gives 32. Other chip sets apply the index through
        /// FusionController.
        /// </summary>
        public void UpdateEffectSynchAllWave2(int myType, int myBrightness)
        {
            this._ledIndex = myType;
            this._ledBrightness = myBrightness;
            this._ledCustom = 0;
            if (FusionController.myChipSet == FusionController.ChipSet.ITE)
            {
                int myLevel = 0;
                if (_ledBrightness == 0)
                {
                    myLevel = 0;
                }
                else if (_ledBrightness <= 30)
                {
                    myLevel = 24;
                }
                else if (_ledBrightness <= 67)
                {
                    myLevel = 32;
                }
                else
                {
                    myLevel = 50;
                }

                // With a light bar present, both devices get the curtain effect with fixed speed
                // 50, brightness 100, red and direction 1, and _ledIndex becomes 5. Without one,
                // type 0 makes all three zones white and type 2 makes them red, green and blue at
                // the computed level.
                if (FusionController.ExistLightBar())
                {
                    _ledIndex = 5;
                    FusionLightService.UpdateLightBrightness(_ledBrightness);

                    FusionLightService.SetLightEffect_100((byte)FusionLightEffectZoneRgb.curtain, 50, 100, (byte)FusionLightColor.Red, 1, (byte)0);

                    FusionLightService.SetLightEffect_LightBar_100((byte)FusionLightEffectZoneRgb.curtain, 50, 100, (byte)FusionLightColor.Red, 1, (byte)0);
                }
                else if (myType == 0)
                {
                    FusionLightService.SetZoneColors((int)ZoneRgbColor.Left, 255, 255, 255, myLevel);
                    FusionLightService.SetZoneColors((int)ZoneRgbColor.Center, 255, 255, 255, myLevel);
                    FusionLightService.SetZoneColors((int)ZoneRgbColor.Right, 255, 255, 255, myLevel);
                }
                else if (myType == 2)
                {
                    FusionLightService.SetZoneColors((int)ZoneRgbColor.Left, 255, 0, 0, myLevel);
                    FusionLightService.SetZoneColors((int)ZoneRgbColor.Center, 0, 255, 0, myLevel);
                    FusionLightService.SetZoneColors((int)ZoneRgbColor.Right, 0, 0, 255, myLevel);
                }
            }
            else
            {
                FusionController.UpdateIoneLightType(_ledIndex);
                FusionController.changeLightEffect_Details(0, "effectName");
            }


            OnPropertyChange("LedIndex");
            OnPropertyChange("LedCustom");
            OnPropertyChange("LedBrightness");
            ShowHideOptionUi();

            RgbHelper.writeCurrentFusionLightEffectType2Registry();
        }

        /// <summary>
        /// Sends the curtain effect to the keyboard and then, after a blocking 500 ms wait, to the
        /// light bar. The page fields are left as they are. Other chip sets re-apply the current
        /// index through FusionController.
        /// </summary>
        public void UpdateEffectSynchAllWave(int myType, int myBrightness)
        {

            if (FusionController.myChipSet == FusionController.ChipSet.ITE)
            {
                FusionLightService.SetLightEffect_100((byte)FusionLightEffectZoneRgb.curtain, 50, 100, 1, 1, 2);
                Thread.Sleep(500);
                FusionLightService.SetLightEffect_LightBar_100((byte)FusionLightEffectZoneRgb.curtain, 50, 100, 1, 1, 0);
            }
            else
            {
                FusionController.UpdateIoneLightType(_ledIndex);
                FusionController.changeLightEffect_Details(0, "effectName");
            }


        }

        #region synch: sunset and lightbar
        //area synch
        public void beforeSynch()
        {
            RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
            if (this._ledIndex > -1)
            {
                beforeSynchLedIndex = this._ledIndex;
            }
            else
            {
                beforeSynchLedIndex = 0;
            }

            beforeSynchLightbarLedType = FusionLightService.GetLightbarType();
            beforeSynchLightbarLedColor = FusionLightService.GetLightbarColor();
            beforeSynchLightbarLedSpeed = FusionLightService.GetLightbarSpeed();
        }

        /// <summary>
        /// Restores the state saved by beforeSynch: the keyboard effect and its stored values
        /// first, then the light bar type and colour. The light bar is written twice with pauses in
        /// between. Without a saved index it only copies the saved custom number into _ledCustom.
        /// </summary>
        public void afterSynch()
        {
            if (beforeSynchLedIndex > -1)
            {
                this._ledIndex = beforeSynchLedIndex;
                // A saved light bar type of 9 skips selecting the saved index here. Later steps
                // select index 3 in the forced case, or index 7 otherwise.
                if (beforeSynchLightbarLedType != 9)
                {
                    FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
                }

                RgbHelper.readFusionLightEffectOfRegistry(RgbHelper.getCurrentLightEffectZoneRgb());
                _ledDirection = FusionLightService.GetLightDirection() - 1;
                OnPropertyChange("LedDirection");
                _ledSpeed = FusionLightService.GetFusionSpeed();
                OnPropertyChange("LedSpeed");

                _ledBrightness = FusionLightService.GetFusionBrightness();
                OnPropertyChange("LedBrightness");


                // In the forced case, brightness is set to 0 before the effect is applied and
                // restored from the loaded value afterwards. The flag is cleared so the next call
                // runs normally.
                if (FusionService.isForceAfterSynch)
                {
                    if (beforeSynchLightbarLedType == 9)
                    {
                        FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(3);
                    }

                    FusionLightService.UpdateLightBrightness(0);
                }
                else if (beforeSynchLightbarLedType == 9)
                {
                    _ledIndex = 7;
                    FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
                }

                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                {
                    FusionService.myZoneRed = 0;
                    FusionService.myZoneGreen = 255;
                    FusionService.myZoneBlue = 0;

                    FusionLightService.SetZoneColorsGen2(3, 50);
                    FusionLightService.SetZoneColorsGen2(4, 50);
                    FusionLightService.SetZoneColorsGen2(5, 50);
                }
                else if (beforeSynchLedIndex == 2
                    && beforeSynchLightbarLedType == 7)
                {
                    if (_ledSpeed == beforeSynchLightbarLedSpeed)
                    {
                        FusionLightService.ChangeLightEffectByRegistryZoneRgb_synch(2);
                    }    
                    else
                    {
                        FusionLightService.ChangeLightEffectByRegistryZoneRgb_synch(0);
                    }
                }
                else
                {

                    FusionLightService.ChangeLightEffectByRegistryZoneRgb();
                }

                if (FusionService.isForceAfterSynch)
                {
                    FusionService.isForceAfterSynch = false;
                    FusionLightService.UpdateLightBrightness(_ledBrightness);
                }

                RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();

                OnPropertyChange("LedIndex");

                // The service's light bar type and colour are restored before the delayed writes,
                // because other handlers read them from there.
                FusionLightService.myLightbarType = (FusionLightbarEffect)beforeSynchLightbarLedType;
                FusionLightService.myLightbarColor = (FusionLightColor)beforeSynchLightbarLedColor;
                
                //synch lightbar effect after sunset effect
                isAfterSynchLightbar = true;

                Thread.Sleep(500);
                doLightbarAfterSync();
            }
            else
            {
                //custom
                _ledCustom = beforeSynchLedCustomIndex;
            }
        }

        /// <summary>
        /// Writes the saved light bar type and colour with the page's speed, brightness and
        /// direction twice, 500 ms apart. This blocks the calling thread during the wait.
        /// </summary>
        private void doLightbarAfterSync()
        {
            //synch lightbar effect after sunset effect
            isAfterSynchLightbar = false;
            int myLedType = beforeSynchLightbarLedType;
            FusionLightService.SetLightEffect_LightBar_100((byte)myLedType, 
                (byte)_ledSpeed, (byte)_ledBrightness, 
                (byte)beforeSynchLightbarLedColor, (byte)_ledDirection, 0);

            Thread.Sleep(500);
            FusionLightService.SetLightEffect_LightBar_100((byte)myLedType,
                (byte)_ledSpeed, (byte)_ledBrightness,
                (byte)beforeSynchLightbarLedColor, (byte)_ledDirection, 0);
        }

        //lightbar-synch
        public void setSynchZoneColor(int myZone, int myRed, int myGreen, int myBlue, int myBrightLevel)
        {

            if (myZone == 100)
            {//lightbar
                setSynchLightbar(myRed, myGreen, myBlue);
                return;
            }
            FusionLightService.SetZoneColors(myZone, myRed, myGreen, myBlue, myBrightLevel);
        }

        public void setSynchLightbar(int rColor, int gColor, int bColor)
        {
            FusionLightService.SetZoneColorsLightBar(rColor, gColor, bColor);

        }
        #endregion

        public void setNewCustomColor(string myRgbNew)
        {

        }


        #region oem
        /// <summary>
        /// Saves the live keyboard and light bar settings into the registry's current profile. It
        /// runs only when a profile id is stored and the edit box is not visible, so an unfinished
        /// rename never saves settings. Zone colours are included only for the custom effect.
        /// </summary>
        private void updateProfileXml()
        {
            var myProfileId = RgbHelper.readCurrentProfileOfRegistry();
            if (myProfileId != string.Empty)
            {
                if (_advancedFormatEditProfile != Visibility.Visible)
                {
                    var myProfileName = myProfileId;
                    var myType = ((int)FusionLightService.myLightTypeZoneRgb).ToString();
                    var myColor = FusionLightService.GetLightColor();
                    FusionLightService.GetLightBarEffect();
                    var myLightbarType = FusionLightService.GetLightbarType();
                    var myColor_lightbar = FusionLightService.GetLightbarColor();
                    var myBrightness_lightbar = FusionLightService.GetLightbarBrightness();
                    var mySpeed_lightbar = FusionLightService.GetLightbarSpeed();
                    var myDirection_lightbar = FusionLightService.GetLightbarDirection();

                    string myRgbColors = string.Empty;
                    if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.custom)
                    {
                        myRgbColors = Helpers.GetZoneRgbColorsSettingGen2();
                    }

                    Helpers.saveCurrentProfileLightEffect_ZoneRgbLightbar(myType + "|" + myLightbarType.ToString(), 
                        myColor + "|" + myColor_lightbar.ToString(),
                          _ledBrightness + "|" + myBrightness_lightbar.ToString(),
                          _ledSpeed + "|" + mySpeed_lightbar.ToString(),
                         _ledDirection + "|" + myDirection_lightbar.ToString(), 
                        myRgbColors,
                        Convert.ToInt32(myProfileName));//zone-rgb lightbar
                }
            }
        }
        #endregion

        /// <summary>
        /// Raises PropertyChanged for bindings. The null check covers the time before any view has
        /// subscribed.
        /// </summary>
        public void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
