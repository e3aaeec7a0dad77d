/*
 * Drives an RGB lighting page by mirroring the keyboard's effect, brightness, speed, direction and
 * colour from FusionLightService into bindable properties and Visibility flags. User changes go
 * back to the device through FusionLightService or FusionController and are stored in the registry
 * through RgbHelper. Two check flags, IsCheckedKeyboard and IsCheckedLightBar, decide whether a
 * change targets the keyboard, the light bar or both. When both are set, the change is deferred to
 * a one-second DispatcherTimer whose tick copies the keyboard settings to the light bar with a
 * sync value. Profile save, rename, reset, import and export arrive as numeric-string messages
 * through FusionEventAggregator and are persisted through Helpers. Most code edits backing fields
 * directly and then raises PropertyChanged by name, so property setters and their device side
 * effects do not run again.
 */
namespace ucNotebook.ViewModels
{
    using KeyboardDomainLogic;
    using Helpers = KeyboardDomainLogic.Helpers;
    using KeyboardModel;

    using ucNotebook.Model;
    using ucNotebook.Service;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Threading;

    using MessageUi = ucNotebook.Global.MessageUi;


    /// <summary>
    /// Needs an IGetSetData in the constructor. myBrightGeneral should be supplied through
    /// SetGeneralUI before the LedBrightness setter or a colour command runs with _ledIndex 0,
    /// because those paths call it without a null check.
    /// </summary>
    public class RgbPageViewModel_15X17X_VF : INotifyPropertyChanged, ucNotebook.Global.IRgbViewModel
    {


        /// <summary>
        /// Position in LedGroup, 0 to 11, in the list order built by the constructor. It is -1
        /// while a custom picture effect is active, and convertLedIndexByUi turns it back into a
        /// FusionLightEffect value.
        /// </summary>
        private int _ledIndex = 0;
        /// <summary>
        /// Keyboard brightness as the slider shows it. The constructor rounds it down to a multiple
        /// of 10, while later reloads take the service value as is.
        /// </summary>
        private int _ledBrightness = 0;
        private int _ledSpeed = 0;
        /// <summary>
        /// Zero-based direction index. The keyboard service stores directions one higher, so reads
        /// subtract 1 and ITE writes add 1.
        /// </summary>
        private int _ledDirection = 0;
        /// <summary>
        /// Rotation sense shown only for ROTATING: CLOCK or COUNTERCLOCK as an int. ChipSet0 writes
        /// it as ITE direction 1 or 2; other chipsets write it as direction 4 or 5.
        /// </summary>
        private int _ledDirectionClock = 0;
        /// <summary>
        /// Colour code sent to the light bar by the timer tick and by UpdateEffectSynchAllWave. It
        /// is refreshed from GetLightColor when an effect changes and overwritten by each colour
        /// command while both targets are checked.
        /// </summary>
        private int _ledColor = 1;
        /// <summary>
        /// Custom picture slot: 0 means no custom effect, 1 to 5 select light types 51 to 55,
        /// computed as 51 + slot - 1.
        /// </summary>
        private int _ledCustom = 0;
        /// <summary>
        /// With _isCheckedKeyboard, selects the target of each change: neither flag or keyboard
        /// only means the keyboard, light bar only means the light bar, both means the keyboard now
        /// and the light bar on the next timer tick.
        /// </summary>
        private bool _isCheckedLightBar;
        private bool _isCheckedKeyboard;
        private bool _isSelectText;
        private bool _isFocusText;
        /// <summary>
        /// Text of the profile-name editor. SetProfileOk reads its Length, so it has to hold a
        /// string before that command runs.
        /// </summary>
        private string _editProfileName;

        /// <summary>
        /// Backing fields for the Visibility flags the view binds to. Most writers assign these
        /// fields directly and notify by name afterwards, instead of going through the setters.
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
        private Visibility _advancedFormatCustomKb_uk;
        private Visibility _advancedFormatCustomKb_us;
        private Visibility _advancedFormatCustomKb_jp;

        private Visibility _advancedFormatKbVFZoneX5;

        private Visibility _advancedFormatX5LX7LVFLightbar;


        /// <summary>
        /// Both are set to true by the Save_Profile_01 message, so that the view can focus the name
        /// box and select its text. They notify only on an actual change.
        /// </summary>
        public bool IsSelectText { get { return _isSelectText; } set { if (_isSelectText != value) { _isSelectText = value; OnPropertyChange("IsSelectText"); } } }
        public bool IsFocusText { get { return _isFocusText; } set { if (_isFocusText != value) { _isFocusText = value; OnPropertyChange("IsFocusText"); } } }
        /// <summary>
        /// Unlike most setters here, it raises PropertyChanged even when the value is unchanged.
        /// </summary>
        public string EditProfileName { get { return _editProfileName; } set { _editProfileName = value; OnPropertyChange("EditProfileName"); } }

        public int LedIndex
        {
            set
            {
                // Runs only on a real change, so selecting the already selected effect does not
                // reapply it to the device.
                if (_ledIndex != value)
                {
                    _ledIndex = value;
                    OnPropertyChange("LedIndex");
                    // Applies the chosen effect to the keyboard, reloads its stored speed,
                    // brightness and direction, and recomputes which option panels are visible,
                    // before the custom slot is cleared.
                    this.changeLedType();

                    // The slot is cleared through the field and not through LedCustom, because the
                    // LedCustom setter with a positive value would set _ledIndex back to -1.
                    _ledCustom = 0;
                    OnPropertyChange("LedCustom");

                    // Chooses the light-type code for the brightness panel. Index 2 (wave) gives
                    // 0. Index 0 (static) gives 1 when the keyboard colour code is 7, which is the
                    // same value SetWhiteColor sends, and 2 otherwise. Every other index gives 2.
                    // Example: choosing static while the colour code is 3 gives 2.
                    int myType = 0;
                    if (_ledIndex == 2)
                        myType = 0;
                    else if (_ledIndex == 0)
                    {
                        if (FusionLightService.GetLightColor() == 7)
                        {
                            myType = 1;
                        }
                        else
                        {
                            myType = 2;
                        }
                    }
                    else
                        myType = 2;

                    // The brightness panel is optional here. If it has not been attached through
                    // SetGeneralUI yet, the sync is skipped.
                    if (this.myBrightGeneral != null)
                    {
                        myBrightGeneral.SynchLightTypeUi(myType);
                        myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                    }

                    // Tells the owning view that the list lost focus, through the IGetSetData
                    // callback passed to the constructor.
                    myFontView.GetData("ListBoxLostFocus");



                }
            }
            get
            {
                return _ledIndex;
            }
        }

        public int LedCustom
        {
            set
            {
                // Setting 0 only stores and notifies. A value of 1 to 5 also clears the list
                // selection and applies the custom picture effect.
                if (_ledCustom != value)
                {
                    _ledCustom = value;
                    OnPropertyChange("LedCustom");
                    if (_ledCustom > 0)
                    {
                        // -1 makes the effect list show no selection, and it marks custom mode for
                        // changeLedType, convertLedIndexByUi and beforeSynch.
                        _ledIndex = -1;
                        OnPropertyChange("LedIndex");
                        this.changeLedTypeCustom();

                        if (this.myBrightGeneral != null)
                        {
                            // Custom effects always report light-type code 2 to the brightness
                            // panel.
                            myBrightGeneral.SynchLightTypeUi(2);
                            myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                        }

                    }
                }
            }
            get { return _ledCustom; }
        }
        public int LedBrightness
        {
            set
            {
                if (_ledBrightness != value)
                {
                    _ledBrightness = value;
                    OnPropertyChange("LedBrightness");

                    // With neither target checked, or with the keyboard checked, the new
                    // brightness goes straight to the keyboard and is stored in the registry.
                    if (_isCheckedKeyboard == false && _isCheckedLightBar == false)
                    {
                        FusionLightService.UpdateLightBrightness(_ledBrightness);
                        FusionLightService.UpdateLightEffect();
                        RgbHelper.writeFusionLightEffect2Registry();
                    }
                    else if (_isCheckedKeyboard == true)
                    {
                        FusionLightService.UpdateLightBrightness(_ledBrightness);
                        FusionLightService.UpdateLightEffect();
                        RgbHelper.writeFusionLightEffect2Registry();
                    }
                    // With both targets checked, the light bar is not written here. The colour and
                    // sync 2 are staged and the one-shot timer sends them about a second later
                    // from OnTickLightbar.
                    if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
                    {
                        _ledSynch = 2;
                        _ledColor = FusionLightService.GetLightColor();
                        _timerLightbar.Start();
                    }
                    else if (_isCheckedKeyboard == false && _isCheckedLightBar == true)
                    {
                        _ledSynch = 0;
                        int myColor = FusionLightService.GetLightbarColor();
                        var myType = FusionLightService.GetLightbarType();
                        int myBrightness = FusionLightService.GetLightbarBrightness();
                        int myDirection = FusionLightService.GetLightbarDirection();
                        FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)myDirection, (byte)_ledSynch);
                    }
                    // Dereferences myBrightGeneral without a check, so SetGeneralUI has to run
                    // before the user can move the brightness slider.
                    myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                }
            }
            get { return _ledBrightness; }
        }
        /// <summary>
        /// Led speed.
        /// </summary>
        public int LedSpeed
        {
            set
            {
                if (_ledSpeed != value)
                {
                    _ledSpeed = value;
                    OnPropertyChange("LedSpeed");

                    // Routes the change the same way as the LedBrightness setter does: keyboard
                    // and registry for keyboard or no target, the timer for both targets, and a
                    // direct light bar write for light bar only.
                    if (_isCheckedKeyboard == false && _isCheckedLightBar == false)
                    {
                        FusionLightService.UpdateLightSpeed(_ledSpeed);
                        FusionLightService.UpdateLightEffect();
                        RgbHelper.writeFusionLightEffect2Registry();
                    }
                    else if (_isCheckedKeyboard == true)
                    {
                        FusionLightService.UpdateLightSpeed(_ledSpeed);
                        FusionLightService.UpdateLightEffect();
                        RgbHelper.writeFusionLightEffect2Registry();
                    }
                    if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
                    {
                        _ledSynch = 2;
                        _ledColor = FusionLightService.GetLightColor();
                        _timerLightbar.Start();
                    }
                    else if (_isCheckedKeyboard == false && _isCheckedLightBar == true)
                    {
                        _ledSynch = 0;
                        int myColor = FusionLightService.GetLightbarColor();
                        var myType = FusionLightService.GetLightbarType();
                        int myBrightness = FusionLightService.GetLightbarBrightness();
                        int myDirection = FusionLightService.GetLightbarDirection();
                        FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)myDirection, (byte)_ledSynch);
                    }



                }
            }
            get { return _ledSpeed; }
        }
        /// <summary>
        /// Led direction
        /// </summary>
        public int LedDirection
        {
            set
            {
                if (_ledDirection != value)
                {
                    _ledDirection = value;
                    OnPropertyChange("LedDirection");

                    // ChipSet0 uses the light-bar command or the ITE direction field. Other
                    // chipsets go through FusionController and the Ione registry writer.
                    if (FusionController.myChipSet == FusionController.ChipSet.ChipSet0)
                    {
                        if (_isCheckedKeyboard == false && _isCheckedLightBar == true)
                        {
                            int myTypeLightbar = (int)FusionLightService.myLightbarType;
                            int myColor = FusionLightService.GetLightbarColor();
                            // For the light bar, UI index 0 is sent as direction 1 and index 1 as
                            // direction 0. Higher indices pass through unchanged. Example:
                            // choosing index 1 sends direction byte 0.
                            if (_ledDirection == 0)
                            {
                                FusionLightService.SetLightEffect_LightBar_100((byte)myTypeLightbar, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)1, (byte)0);
                            }
                            else if (_ledDirection == 1)
                            {
                                FusionLightService.SetLightEffect_LightBar_100((byte)myTypeLightbar, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)0, (byte)0);
                            }
                            else
                            {
                                FusionLightService.SetLightEffect_LightBar_100((byte)myTypeLightbar, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)0);
                            }
                        }
                        else
                        {
                            // The keyboard stores directions one higher than the UI index, so
                            // index 0 is written as 1.
                            FusionLightService.myIteDirection = (byte)(_ledDirection + 1);
                            FusionLightService.UpdateLightEffect();
                            RgbHelper.writeFusionLightEffect2Registry();
                        }
                    }
                    else//ione or new kb
                    {
                        // Other chipsets receive the raw zero-based index.
                        FusionController.setNewDirection(_ledDirection);
                        RgbHelper.writeFusionLightEffect2RegistryIone();

                    }
                }
            }
            get { return _ledDirection; }
        }

        /// <summary>
        /// Led direction, clock or counterclock
        /// </summary>
        public int LedDirectionClock
        {
            set
            {
                if (_ledDirectionClock != value)
                {
                    _ledDirectionClock = value;
                    OnPropertyChange("LedDirectionClock");

                    if (FusionController.myChipSet == FusionController.ChipSet.ChipSet0)
                    {
                        if (_isCheckedKeyboard == false && _isCheckedLightBar == true)
                        {
                            int myTypeLightbar = (int)FusionLightService.myLightbarType;
                            int myColor = FusionLightService.GetLightbarColor();
                            // On the light bar, clockwise (0) and counter-clockwise (1) are sent
                            // as direction bytes 1 and 0, the same swap LedDirection uses.
                            if (_ledDirectionClock == 0)
                            {
                                FusionLightService.SetLightEffect_LightBar_100((byte)myTypeLightbar, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)1, (byte)0);
                            }
                            else if (_ledDirectionClock == 1)
                            {
                                FusionLightService.SetLightEffect_LightBar_100((byte)myTypeLightbar, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)0, (byte)0);
                            }
                            else
                            {
                                FusionLightService.SetLightEffect_LightBar_100((byte)myTypeLightbar, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirectionClock, (byte)0);
                            }
                        }
                        else
                        {
                            // On the ChipSet0 keyboard, 0 becomes ITE direction 1 and any other
                            // value becomes 2.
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
                    }
                    else//ione or new kb
                    {
                        // Other chipsets encode rotation as direction 4 for 0 and 5 for anything
                        // else.
                        if (_ledDirectionClock == 0)
                        {
                            FusionController.setNewDirection(4);
                        }
                        else
                        {
                            FusionController.setNewDirection(5);
                        }
                        RgbHelper.writeFusionLightEffect2RegistryIone();

                    }
                }
            }
            get { return _ledDirectionClock; }
        }

        /// <summary>
        /// A flag to show or hide Led
        /// </summary>
        public Visibility AdvancedFormatLed
        {
            set
            {
                // Notifies only on an actual change. This flag shows the keyboard effect panel and
                // is also written directly by both check-flag setters.
                if (_advancedFormatLed != value)
                {
                    _advancedFormatLed = value;
                    OnPropertyChange("AdvancedFormatLed");
                }
            }
            get { return _advancedFormatLed; }
        }
        /// <summary>
        /// A flag to show or hide LedLightbar
        /// </summary>
        public Visibility AdvancedFormatLedLightbar
        {
            set
            {
                // Shows the light bar effect panel. The check-flag setters set it Visible only
                // when the light bar is checked and the keyboard is not.
                if (_advancedFormatLedLightbar != value)
                {
                    _advancedFormatLedLightbar = value;
                    OnPropertyChange("AdvancedFormatLedLightbar");
                }
            }
            get { return _advancedFormatLedLightbar; }
        }

        /// <summary>
        /// A flag to show or hide LedLightbarZoneRgb
        /// </summary>
        public Visibility AdvancedFormatLedLightbarZoneRgb
        {
            set
            {
                // Starts Collapsed. Only IsCheckedLightBar re-notifies it, and no code in this
                // class sets it Visible.
                if (_advancedFormatLedLightbarZoneRgb != value)
                {
                    _advancedFormatLedLightbarZoneRgb = value;
                    OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
                }
            }
            get { return _advancedFormatLedLightbarZoneRgb; }
        }

        /// <summary>
        /// A flag to show or hide ColorPicker
        /// </summary>
        public Visibility AdvancedFormatColorPicker
        {
            set
            {
                // The colour picker is shown only for custom picture slots 1 to 5 in
                // ShowHideOptionUi. ShowHideOptionUi_Lightbar always hides it.
                if (_advancedFormatColorPicker != value)
                {
                    _advancedFormatColorPicker = value;
                    OnPropertyChange("AdvancedFormatColorPicker");
                }
            }
            get { return _advancedFormatColorPicker; }
        }

        /// <summary>
        /// A flag to show or hide ZoneRgb
        /// </summary>
        public Visibility AdvancedFormatZoneRgb
        {
            set
            {
                // ShowHideOptionUi collapses this flag on every call.
                if (_advancedFormatZoneRgb != value)
                {
                    _advancedFormatZoneRgb = value;
                    OnPropertyChange("AdvancedFormatZoneRgb");
                }
            }
            get { return _advancedFormatZoneRgb; }
        }

        /// <summary>
        /// A flag to show or hide ProfileEdit
        /// </summary>
        public Visibility AdvancedFormatEditProfile
        {
            set
            {
                // Shown by the Save_Profile_01 message. It is hidden again by SetProfileOk in New
                // mode, by SetProfileCancel, and by the timer tick that finishes an Add-mode save.
                if (_advancedFormatEditProfile != value)
                {
                    _advancedFormatEditProfile = value;
                    OnPropertyChange("AdvancedFormatEditProfile");
                }
            }
            get { return _advancedFormatEditProfile; }
        }

        /// <summary>
        /// A flag to show or hide CustomIone
        /// </summary>
        public Visibility AdvancedFormatCustomIone
        {
            set
            {
                // Starts Collapsed and is not changed anywhere else in this class.
                if (_advancedFormatCustomIone != value)
                {
                    _advancedFormatCustomIone = value;
                    OnPropertyChange("AdvancedFormatCustomIone");
                }
            }
            get { return _advancedFormatCustomIone; }
        }
        /// <summary>
        /// A flag to show or hide CustomKb
        /// </summary>
        public Visibility AdvancedFormatCustomKb
        {
            set
            {
                // Visible only while a custom picture slot is active and the light bar is
                // unchecked. ShowHideOptionUi_Lightbar collapses it whenever the light bar is
                // checked.
                if (_advancedFormatCustomKb != value)
                {
                    _advancedFormatCustomKb = value;
                    OnPropertyChange("AdvancedFormatCustomKb");
                }
            }
            get { return _advancedFormatCustomKb; }
        }
        /// <summary>
        /// A flag to show or hide BlackColor
        /// </summary>
        public Visibility AdvancedFormatBlackColor
        {
            set
            {
                // Follows the custom keyboard panel: Visible for custom slots 1 to 5, Collapsed
                // for list effects and for light bar mode.
                if (_advancedFormatBlackColor != value)
                {
                    _advancedFormatBlackColor = value;
                    OnPropertyChange("AdvancedFormatBlackColor");
                }
            }
            get { return _advancedFormatBlackColor; }
        }

        /// <summary>
        /// A flag to show or ColorsAllWhite
        /// </summary>
        public Visibility AdvancedFormatColorsAllWhite
        {
            set
            {
                // ShowHideOptionUi collapses this flag on every call without notifying it.
                if (_advancedFormatColorsAllWhite != value)
                {
                    _advancedFormatColorsAllWhite = value;
                    OnPropertyChange("AdvancedFormatColorsAllWhite");
                }
            }
            get { return _advancedFormatColorsAllWhite; }
        }
        /// <summary>
        /// A flag to show or KbVE
        /// </summary>
        public Visibility AdvancedFormatKbVE
        {
            set
            {
                // Starts Collapsed and is not changed anywhere else in this class.
                if (_advancedFormatKbVE != value)
                {
                    _advancedFormatKbVE = value;
                    OnPropertyChange("AdvancedFormatKbVE");
                }
            }
            get { return _advancedFormatKbVE; }
        }
        /// <summary>
        /// ShowHideOptionUi sets this Visible only for ROTATING, the one effect whose direction is
        /// a rotation sense.
        /// </summary>
        public Visibility AdvancedFormatDirectionClock
        {
            set
            {
                if (_advancedFormatDirectionClock != value)
                {
                    _advancedFormatDirectionClock = value;
                    OnPropertyChange("AdvancedFormatDirectionClock");
                }
            }
            get { return _advancedFormatDirectionClock; }
        }
        /// <summary>
        /// Hidden for effects that carry their own colours, such as WAVE, RAINBOWMARQUEE, NEON and
        /// RAINDROP, and for custom slots, which use the colour picker.
        /// </summary>
        public Visibility AdvancedFormatColors
        {
            set
            {
                if (_advancedFormatColors != value)
                {
                    _advancedFormatColors = value;
                    OnPropertyChange("AdvancedFormatColors");
                }
            }
            get { return _advancedFormatColors; }
        }

        /// <summary>
        /// Hidden for STATIC, the keypress effects and custom slots. Shown for animated effects.
        /// </summary>
        public Visibility AdvancedFormatSpeed
        {
            set
            {
                if (_advancedFormatSpeed != value)
                {
                    _advancedFormatSpeed = value;
                    OnPropertyChange("AdvancedFormatSpeed");
                }
            }
            get { return _advancedFormatSpeed; }
        }

        /// <summary>
        /// Among keyboard effects, ShowHideOptionUi shows the direction selector only for WAVE.
        /// </summary>
        public Visibility AdvancedFormatDirection
        {
            set
            {
                if (_advancedFormatDirection != value)
                {
                    _advancedFormatDirection = value;
                    OnPropertyChange("AdvancedFormatDirection");
                }
            }
            get { return _advancedFormatDirection; }
        }


        /// <summary>
        /// Controls the custom-slot selector. It is Visible unless the light bar is checked, and
        /// both check-flag setters rewrite it.
        /// </summary>
        public Visibility AdvancedFormatCustom
        {
            set
            {
                if (_advancedFormatCustom != value)
                {
                    _advancedFormatCustom = value;
                    OnPropertyChange("AdvancedFormatCustom");
                }
            }
            get { return _advancedFormatCustom; }
        }

        public Visibility AdvancedFormatProfile
        {
            set
            {
                if (_advancedFormatProfile != value)
                {
                    _advancedFormatProfile = value;
                    OnPropertyChange("AdvancedFormatProfile");
                }
            }
            get { return _advancedFormatProfile; }
        }

        /// <summary>
        /// Collapsed for custom slots, whose colours are per key, and Visible otherwise. Light bar
        /// mode forces it Visible.
        /// </summary>
        public Visibility AdvancedFormatBrightness
        {
            set
            {
                if (_advancedFormatBrightness != value)
                {
                    _advancedFormatBrightness = value;
                    OnPropertyChange("AdvancedFormatBrightness");
                }
            }
            get { return _advancedFormatBrightness; }
        }

        /// <summary>
        /// The static keyboard picture, the counterpart of AdvancedFormatCustomKb: one of the two
        /// is Visible at a time once ShowHideOptionUi has run.
        /// </summary>
        public Visibility AdvancedFormatStaticKb
        {
            set
            {
                if (_advancedFormatStaticKb != value)
                {
                    _advancedFormatStaticKb = value;
                    OnPropertyChange("AdvancedFormatStaticKb");
                }
            }
            get { return _advancedFormatStaticKb; }
        }
        /// <summary>
        /// The constructor sets the uk, us and jp layout flags from getVeKeyMatrixType. Only one is
        /// shown for matrix types 0 to 2.
        /// </summary>
        public Visibility AdvancedFormatCustomKb_uk
        {
            set
            {
                if (_advancedFormatCustomKb_uk != value)
                {
                    _advancedFormatCustomKb_uk = value;
                    OnPropertyChange("AdvancedFormatCustomKb_uk");
                }
            }
            get { return _advancedFormatCustomKb_uk; }
        }
        public Visibility AdvancedFormatCustomKb_us
        {
            set
            {
                if (_advancedFormatCustomKb_us != value)
                {
                    _advancedFormatCustomKb_us = value;
                    OnPropertyChange("AdvancedFormatCustomKb_us");
                }
            }
            get { return _advancedFormatCustomKb_us; }
        }
        public Visibility AdvancedFormatCustomKb_jp
        {
            set
            {
                if (_advancedFormatCustomKb_jp != value)
                {
                    _advancedFormatCustomKb_jp = value;
                    OnPropertyChange("AdvancedFormatCustomKb_jp");
                }
            }
            get { return _advancedFormatCustomKb_jp; }
        }


        public Visibility AdvancedFormatKbVFZoneX5
        {
            set
            {
                // Collapsed by the constructor, which is its only writer in this class.
                if (this._advancedFormatKbVFZoneX5 != value)
                {
                    this._advancedFormatKbVFZoneX5 = value;
                    this.OnPropertyChange("AdvancedFormatKbVFZoneX5");
                }
            }
            get
            {
                return this._advancedFormatKbVFZoneX5;
            }
        }

        public Visibility AdvancedFormatX5LX7LVFLightbar
        {
            set
            {
                // Collapsed by the constructor after the light bar state is loaded. No other code
                // here changes it.
                if (this._advancedFormatX5LX7LVFLightbar != value)
                {
                    this._advancedFormatX5LX7LVFLightbar = value;
                    this.OnPropertyChange("AdvancedFormatX5LX7LVFLightbar");
                }
            }
            get
            {
                return this._advancedFormatX5LX7LVFLightbar;
            }
        }

        /// <summary>
        /// Makes sure Lightbar_Effect_Change is broadcast only once per instance, on the first
        /// change of the light bar check.
        /// </summary>
        private bool isInitLightbar = false;
        public bool IsCheckedLightBar
        {
            set
            {
                if (this._isCheckedLightBar != value)
                {
                    // The field is written first so that the panel logic below, and
                    // ShowHideOptionUi_Lightbar, see the new value.
                    this._isCheckedLightBar = value;

                    if (isInitLightbar == false)
                    {
                        isInitLightbar = true;
                        FusionEventAggregator.BroadCast(((int)MessageUi.Lightbar_Effect_Change).ToString(), null, null);
                    }

                    if (this._isCheckedLightBar == true)
                    {
                        System.Console.WriteLine("--- LightBar is check : true");
                        // Both checked: the keyboard panel drives both devices, so the light bar
                        // panel and the custom-slot selector are hidden.
                        if (this._isCheckedKeyboard == true)
                        {
                            _advancedFormatLedLightbar = Visibility.Collapsed;
                            _advancedFormatLed = Visibility.Visible;
                            _advancedFormatCustom = Visibility.Collapsed;
                        }
                        else
                        {
                            _advancedFormatLedLightbar = Visibility.Visible;
                            _advancedFormatLed = Visibility.Collapsed;
                            _advancedFormatCustom = Visibility.Collapsed;

                            // Light bar only: option visibility follows the light bar's own effect
                            // type instead of the keyboard's effect.
                            int myTypeLightbar = FusionLightService.GetLightbarType();
                            ShowHideOptionUi_Lightbar(myTypeLightbar);
                        }
                    }
                    else
                    {

                        System.Console.WriteLine("--- LightBar is check : flase");

                        _advancedFormatLedLightbar = Visibility.Collapsed;
                        _advancedFormatCustom = Visibility.Visible;
                        _advancedFormatLed = Visibility.Visible;

                        // When the light bar is unchecked, visibility is rebuilt only if a custom
                        // picture type (51 or above) is active. List effects keep their current
                        // flags.
                        if (FusionLightService.GetLightType() >= 51)
                        {
                            ShowHideOptionUi();
                        }
                    }



                    // Notifications are sent once, after all fields are updated, so bindings never
                    // see a half-changed panel layout.
                    OnPropertyChange("IsCheckedLightBar");
                    OnPropertyChange("AdvancedFormatLed");
                    OnPropertyChange("AdvancedFormatLedLightbar");
                    OnPropertyChange("AdvancedFormatCustom");
                    OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
                }
            }
            get
            {
                return this._isCheckedLightBar;
            }
        }
        public bool IsCheckedKeyboard
        {
            set
            {
                if (this._isCheckedKeyboard != value)
                {
                    this._isCheckedKeyboard = value;
                    // Publishes the keyboard check to the shared FusionService flag for code
                    // outside this view model.
                    FusionService.bIsCheckedZoneRgbKb = this._isCheckedKeyboard;

                    OnPropertyChange("IsCheckedKeyboard");
                    // Covers all four flag combinations. The light bar panel is Visible only for
                    // light bar without keyboard. The custom selector is Visible only when the
                    // light bar is unchecked. The keyboard panel is Collapsed only in the light
                    // bar only case.
                    if (_isCheckedLightBar == true && _isCheckedKeyboard == true)
                    {
                        _advancedFormatLedLightbar = Visibility.Collapsed;
                        _advancedFormatLed = Visibility.Visible;
                        _advancedFormatCustom = Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");
                    }
                    else if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
                    {
                        _advancedFormatLedLightbar = Visibility.Visible;
                        _advancedFormatLed = Visibility.Collapsed;
                        _advancedFormatCustom = Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");
                    }
                    else if (_isCheckedLightBar == false && _isCheckedKeyboard == false)
                    {
                        _advancedFormatLedLightbar = Visibility.Collapsed;
                        _advancedFormatLed = Visibility.Visible;
                        _advancedFormatCustom = Visibility.Visible;
                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");
                    }
                    else if (_isCheckedLightBar == false && _isCheckedKeyboard == true)
                    {
                        _advancedFormatLedLightbar = Visibility.Collapsed;
                        _advancedFormatLed = Visibility.Visible;
                        _advancedFormatCustom = Visibility.Visible;
                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");

                    }




                    OnPropertyChange("AdvancedFormatLedZoneRgb");

                }
            }
            get
            {
                return this._isCheckedKeyboard;
            }
        }

        /// <summary>
        /// Led Object List.
        /// </summary>
        public ObservableCollection<LedType> LedGroup
        {
            // Replacing the collection raises LedGroup, so the view rebinds to the new list.
            // setUICulture assigns the field directly and notifies by hand.
            set
            {
                this._ledGroup = value;
                OnPropertyChange("LedGroup");
            }
            get
            {
                return this._ledGroup;
            }
        }

        /// <summary>
        /// Red Command
        /// </summary>
        public RelayCommand RedColorCommand { get; private set; }
        /// <summary>
        /// Green Command
        /// </summary>
        public RelayCommand GreenColorCommand { get; private set; }
        /// <summary>
        /// Blue Command
        /// </summary>
        public RelayCommand BlueColorCommand { get; private set; }
        /// <summary>
        /// Orange Command
        /// </summary>
        public RelayCommand OrangeColorCommand { get; private set; }
        /// <summary>
        /// Yellow Command
        /// </summary>
        public RelayCommand YellowColorCommand { get; private set; }
        /// <summary>
        /// Purple Command
        /// </summary>
        public RelayCommand PurpleColorCommand { get; private set; }
        /// <summary>
        /// White Command
        /// </summary>
        public RelayCommand WhiteColorCommand { get; private set; }
        /// <summary>
        /// Black Command
        /// </summary>
        public RelayCommand BlackColorCommand { get; private set; }
        /// <summary>
        /// RGB_Profile_Ok Command
        /// </summary>
        public RelayCommand ProfileOkCommand { get; private set; }
        /// <summary>
        /// RGB_Profile_Cancel Command
        /// </summary>
        public RelayCommand ProfileCancelCommand { get; private set; }
        /// <summary>
        /// RGB_Profile_Apply Command
        /// </summary>
        public RelayCommand ApplyProfileCommand { get; private set; }

        /// <summary>
        /// Bound to SetDefaultProfile, which switches the keyboard to the default wave settings
        /// without creating a profile.
        /// </summary>
        public RelayCommand DefaultProfileCommand { get; private set; }

        /// <summary>
        /// Bound to SetResetProfile, which reloads the current profile's stored settings and pushes
        /// them to the keyboard and the light bar.
        /// </summary>
        public RelayCommand ResetProfileCommand { get; private set; }

        /// <summary>
        /// Entry order has to match convertLedIndexByUi and the constructor's light-type switch,
        /// because _ledIndex is a position in this list.
        /// </summary>
        ObservableCollection<LedType> _ledGroup = new ObservableCollection<LedType>();

        /// <summary>
        /// Callback into the owning view, used only to send "ListBoxLostFocus" when the effect
        /// selection changes.
        /// </summary>
        private Global.IGetSetData myFontView;
        /// <summary>
        /// Brightness and light-type panel, attached later through SetGeneralUI. Some paths check
        /// it for null and others do not.
        /// </summary>
        public Global.BrightnessLightType_Interface myBrightGeneral;


        /// <summary>
        /// One-shot delay for copying keyboard settings to the light bar. OnTickLightbar stops it
        /// first, so each Start gives one tick about a second later.
        /// </summary>
        DispatcherTimer _timerLightbar = new DispatcherTimer();
        /// <summary>
        /// Sync byte for the light bar command: 2 when the keyboard and the light bar are driven
        /// together, 0 when the light bar is driven alone or after a default-profile reset.
        /// </summary>
        private int _ledSynch = 0;

        /// <summary>
        /// The order of steps matters: the list and flags first, then commands, then the device
        /// state read into fields, visibility computed from that state, the timer wiring, and
        /// finally the message subscription and the light bar state.
        /// </summary>
        public RgbPageViewModel_15X17X_VF(Global.IGetSetData myFront)
        {
            myFontView = myFront;

            _ledGroup = new ObservableCollection<LedType> {
                new LedType()
                {
                    Name = "Static",
                    PictureIcon = "../Assets/Rgb/default/button_STATIC.png",
                    PictureIconClick ="../Assets/Rgb/click/button_STATIC.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_STATIC.png"
                },
                new LedType()
                {
                    Name = "Pulse",
                    PictureIcon = "../Assets/Rgb/default/button_PULSE.png",
                    PictureIconClick ="../Assets/Rgb/click/button_PULSE.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_PULSE.png"
                },
                new LedType()
                {
                    Name = "Rainbow Wave",
                    PictureIcon = "../Assets/Rgb/default/button_WAVE.png",
                    PictureIconClick ="../Assets/Rgb/click/button_WAVE.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_WAVE.png"

                },
                new LedType()
                {
                    Name = "Reactive",
                    PictureIcon = "../Assets/Rgb/default/button_reactive.png",
                    PictureIconClick ="../Assets/Rgb/click/button_reactive-2.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_bloom.png"
                },
                new LedType()
                {
                    Name = "Marquee",
                    PictureIcon = "../Assets/Rgb/default/button_marquee.png",
                    PictureIconClick ="../Assets/Rgb/click/button_marquee.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_marquee.png"
                },
                new LedType()
                {
                    Name = "Circle",
                    PictureIcon = "../Assets/Rgb/default/button_circle.png",
                    PictureIconClick ="../Assets/Rgb/click/button_circle.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_circle.png"
                },
                new LedType()
                {
                    Name = "Rainbow",
                    PictureIcon = "../Assets/Rgb/default/button_rainbow.png",
                    PictureIconClick ="../Assets/Rgb/click/button_rainbow.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_rainbow.png"
                },
                new LedType()
                {
                    Name = "Ripple",
                    PictureIcon = "../Assets/Rgb/default/button_ripple.png",
                    PictureIconClick ="../Assets/Rgb/click/button_ripple-2.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_bloom.png"
                },
                new LedType()
                {
                    Name = "Cycle",
                    PictureIcon = "../Assets/Rgb/default/button_CYCLE.png",
                    PictureIconClick ="../Assets/Rgb/click/button_CYCLE.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_CYCLE.png"

                },
                new LedType()
                {
                    Name = "Droplet",
                    PictureIcon = "../Assets/Rgb/default/button_droplet.png",
                    PictureIconClick ="../Assets/Rgb/click/button_droplet.png",
                    PictureIconHover ="../Assets/Rgb/hover/DROPLET_BN_02.png"
                },
                new LedType()
                {
                    Name = "Hedge",
                    PictureIcon = "../Assets/Rgb/default/button_hedge.png",
                    PictureIconClick ="../Assets/Rgb/click/button_hedge.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_hedge.png"
                },
                new LedType()
                {
                    Name = "Spiral",
                    PictureIcon = "../Assets/Rgb/default/button_spiral.png",
                    PictureIconClick ="../Assets/Rgb/click/button_spiral.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_spiral.png"
                },
            };

            // Initial layout: only the keyboard effect panel is Visible, and every optional panel
            // starts Collapsed until ShowHideOptionUi runs further down.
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
            _advancedFormatKbVFZoneX5 = Visibility.Collapsed;

            /************************************/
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

            // Each colour command runs the matching Set…Color method, which routes by the two
            // check flags.
            RedColorCommand = new RelayCommand(SetRedColor);
            GreenColorCommand = new RelayCommand(SetGreenColor);
            BlueColorCommand = new RelayCommand(SetBlueColor);
            OrangeColorCommand = new RelayCommand(SetOrangeColor);
            YellowColorCommand = new RelayCommand(SetYellowColor);
            PurpleColorCommand = new RelayCommand(SetPurpleColor);
            WhiteColorCommand = new RelayCommand(SetWhiteColor);
            BlackColorCommand = new RelayCommand(SetBlackColor);

            // Profile editor buttons. Ok and Cancel close the name editor, Apply saves, Default
            // resets to wave, and Reset reloads the stored profile.
            ProfileOkCommand = new RelayCommand(SetProfileOk);
            ProfileCancelCommand = new RelayCommand(SetProfileCancel);
            ApplyProfileCommand = new RelayCommand(SetApplyProfile);
            DefaultProfileCommand = new RelayCommand(SetDefaultProfile);
            ResetProfileCommand = new RelayCommand(SetResetProfile);

            /************************************/
            // Led Type
            FusionLightService.GetLightEffect();
            // Maps the device light type to a list position. The mapping is not sequential: type
            // 11 gives 5, 9 gives 6, 6 gives 7, 8 gives 8, 10 gives 9, 12 gives 10 and 13 gives
            // 11. A type not listed, such as 7, leaves _ledIndex at 0.
            switch (FusionLightService.GetLightType())
            {
                case 1:
                    _ledIndex = 0;
                    break;
                case 2:
                    _ledIndex = 1;
                    break;
                case 3:
                    _ledIndex = 2;
                    break;
                case 4:
                    _ledIndex = 3;
                    break;
                case 5:
                    _ledIndex = 4;
                    break;
                case 11:
                    _ledIndex = 5;
                    break;
                case 9:
                    _ledIndex = 6;
                    break;
                case 6:
                    _ledIndex = 7;
                    break;
                case 8:
                    _ledIndex = 8;
                    break;
                case 10:
                    _ledIndex = 9;
                    break;
                case 12:
                    _ledIndex = 10;
                    break;
                case 13:
                    _ledIndex = 11;
                    break;
            }

            // Integer division rounds brightness down to a multiple of 10. Example: 87 / 10 * 10 =
            // 80.
            _ledBrightness = FusionLightService.GetFusionBrightness() / 10 * 10;
            _ledSpeed = FusionLightService.GetFusionSpeed();
            // The device stores directions from 1, while the UI index starts at 0.
            _ledDirection = FusionLightService.GetLightDirection() - 1;

            if (FusionLightService.GetLightType() == (int)FusionLightEffect.ROTATING)
            {
                // For ROTATING, LEFTTORIGHT or BOTTOMTOTOP means clockwise and any other direction
                // means counter-clockwise. Other effects keep _ledDirectionClock at 0.
                if ((FusionLightService.GetLightDirection() == (int)FusionLightEffectDirection.LEFTTORIGHT) || (FusionLightService.GetLightDirection() == (int)FusionLightEffectDirection.BOTTOMTOTOP))
                {
                    _ledDirectionClock = (int)FusionLightEffectDirectionClock.CLOCK;
                }
                else
                {
                    _ledDirectionClock = (int)FusionLightEffectDirectionClock.COUNTERCLOCK;
                }
            }

            // Custom Type

            if (FusionLightService.GetLightType() < 51)
            {
                // List effects have light types below 51, so no custom slot is selected.
                _ledCustom = 0;
            }
            else
            {
                // Types 51 to 55 are custom slots 1 to 5. Example: type 53 gives slot 53 - 51 + 1
                // = 3, and the list selection is cleared with -1.
                _ledCustom = FusionLightService.GetLightType() - 51 + 1;
                _ledIndex = -1;
            }

            // Picks which keyboard layout picture to show for the custom editor. Matrix type 3 or
            // an unknown value leaves all three flags at Visibility's default value, Visible.
            var myVeKbType = FusionController.getVeKeyMatrixType();
            switch (myVeKbType)
            {
                case 0:
                    _advancedFormatCustomKb_us = Visibility.Visible;
                    _advancedFormatCustomKb_uk = Visibility.Collapsed;
                    _advancedFormatCustomKb_jp = Visibility.Collapsed;
                    break;
                case 1:
                    _advancedFormatCustomKb_us = Visibility.Collapsed;
                    _advancedFormatCustomKb_uk = Visibility.Visible;
                    _advancedFormatCustomKb_jp = Visibility.Collapsed;
                    break;
                case 2:
                    _advancedFormatCustomKb_us = Visibility.Collapsed;
                    _advancedFormatCustomKb_uk = Visibility.Collapsed;
                    _advancedFormatCustomKb_jp = Visibility.Visible;
                    break;
                case 3:
                default:
                    break;
            }

            OnPropertyChange("AdvancedFormatCustomKb_us");
            OnPropertyChange("AdvancedFormatCustomKb_uk");
            OnPropertyChange("AdvancedFormatCustomKb_jp");


            // Computes option visibility from the light type and the custom slot just loaded.
            ShowHideOptionUi();

            /******************************/
            _isCheckedLightBar = false;
            // Starts in keyboard-only mode. The fields are set directly, so the check setters'
            // broadcast and panel logic do not run yet.
            _isCheckedKeyboard = false;

            // Every Start of the timer ends in one OnTickLightbar call about a second later.
            _timerLightbar.Tick += new EventHandler(OnTickLightbar);
            _timerLightbar.Interval = TimeSpan.FromSeconds(1);
            /*****************************/
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;

            /**************************************/
            FusionLightService.GetLightBarEffect();
            // Light bar state is loaded first, so later GetLightbar… calls have values to return.
            _advancedFormatX5LX7LVFLightbar = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatX5LX7LVFLightbar");
        }

        /// <summary>
        /// Sends the keyboard's effect, speed, brightness, staged colour, direction and sync to the
        /// light bar and announces the type. In custom mode _ledIndex is -1, so the STATIC fallback
        /// of convertLedIndexByUi is sent.
        /// </summary>
        private void OnTickLightbar(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot, even though DispatcherTimer would keep
            // ticking on its own.
            _timerLightbar.Stop();

            var myType = convertLedIndexByUi();

            FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)_ledSynch);
            FusionEventAggregator.BroadCast(((int)MessageUi.Set_Light_Bar_Effect).ToString(), myType.ToString(), null);

            // Set only by changeLedType_ProfileNewDefault for an Add-mode save. The new profile is
            // written after the light bar has received the default wave, so addNewProfile stores
            // the updated light bar values.
            if (bDoUpdateLightLedUi == true)
            {
                bDoUpdateLightLedUi = false;
                // The light bar registry entry is written before addNewProfile reads the light bar
                // state for the profile XML.
                UpdateLightbarSettingsOfRegistry();

                addNewProfile(_editProfileName);
                FusionService.editProfileName = _editProfileName;
                _advancedFormatEditProfile = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatEditProfile");
                FusionEventAggregator.BroadCast(((int)MessageUi.Save_Profile_Done).ToString(), _editProfileName, null);
            }
        }

        private void OnMessageReceived(string message, string data, string data2)
        {
            // Messages are MessageUi values sent as decimal strings. A message that is not numeric
            // makes Convert.ToInt32 throw inside the aggregator's callback.
            var reqStatus = Convert.ToInt32(message);
            switch (reqStatus)
            {
                case (int)MessageUi.Save_Profile_01:

                    // An empty shared profile name means there is nothing to edit, so the editor
                    // is not opened.
                    if (FusionService.editProfileName.Length < 1)
                        return;

                    _advancedFormatEditProfile = Visibility.Visible;
                    OnPropertyChange("AdvancedFormatEditProfile");

                    System.Console.WriteLine("----- profile name ---" + FusionService.editProfileName);

                    _editProfileName = FusionService.editProfileName;
                    OnPropertyChange("EditProfileName");

                    // Focus and select-all are set on the fields so the text is ready to be
                    // overwritten. Both are notified even if they were already true.
                    _isFocusText = true;
                    this.OnPropertyChange("IsFocusText");

                    _isSelectText = true;
                    this.OnPropertyChange("IsSelectText");
                    break;
                case (int)MessageUi.Save_Profile_02:// for effect type, speed types

                    // Applies an imported profile or writes an export first, then saves the
                    // resulting keyboard and light bar state into the current profile.
                    EditProfileEvent();
                    updateProfileXml();
                    break;
                case (int)MessageUi.Save_Profile_03:// for profile name

                    EditProfileEvent();
                    break;
                case (int)MessageUi.Save_Profile_04:// for add new profile save to xml

                    // Takes the name from the shared FusionService state and forces Add mode, so
                    // SetProfileOk resets to the default wave and the timer tick creates the
                    // profile.
                    _editProfileName = FusionService.myProfileName;
                    FusionService.myProfileMode = ProfileMode.Add;

                    SetProfileOk();
                    FusionController.UpdateProfileSelectedDateXml(RgbHelper.readCurrentProfileOfRegistry());
                    break;
                case (int)MessageUi.Change_Profile_Set_Effect:
                    FusionService.myProfileMode = ProfileMode.Add;
                    // Runs only when another component has put a profile change into
                    // FusionService.profileChange.
                    if (FusionService.profileChange != string.Empty)
                    {
                        var myCurrentProfileId = RgbHelper.readCurrentProfileOfRegistry();
                        if (myCurrentProfileId != string.Empty)
                        {
                            // Loads the stored keyboard and light bar settings for the registry's
                            // current profile id. If no id is stored, the state already in
                            // FusionLightService is shown.
                            Helpers.LoadProfileLightEffect_KbLightbar(Convert.ToInt32(myCurrentProfileId));
                        }

                        // Maps the effect to its LedGroup position, the same order
                        // convertLedIndexByUi uses, except that FADEONKEYPRESS maps to 3. An
                        // effect outside the chain keeps the raw GetLightType value.
                        var myType = FusionLightService.GetLightType();

                        if (FusionLightService.myLightType == FusionLightEffect.STATIC)
                        {
                            myType = 0;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.BREATHING)
                        {
                            myType = 1;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.WAVE)
                        {
                            myType = 2;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.FADEONKEYPRESS)
                        {
                            myType = 3;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.MARQUEE)
                        {
                            myType = 4;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.CIRCLEMARQUEE)
                        {
                            myType = 5;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.RAINBOWMARQUEE)
                        {
                            myType = 6;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.RIPPLE)
                        {
                            myType = 7;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.NEON)
                        {
                            myType = 8;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.RAINDROP)
                        {
                            myType = 9;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.HEDGE)
                        {
                            myType = 10;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.ROTATING)
                        {
                            myType = 11;
                        }
                        else if
                        (
                            FusionLightService.myLightType == FusionLightEffect.CUSTOM_1 ||
                            FusionLightService.myLightType == FusionLightEffect.CUSTOM_2 ||
                            FusionLightService.myLightType == FusionLightEffect.CUSTOM_3 ||
                            FusionLightService.myLightType == FusionLightEffect.CUSTOM_4 ||
                            FusionLightService.myLightType == FusionLightEffect.CUSTOM_5
                        )
                        {
                            myType = -1;
                        }

                        // Custom effects select slots 1 to 5 and leave the list unselected (-1).
                        // List effects clear the slot.
                        if (myType < 0)
                        {
                            if (FusionLightService.myLightType == FusionLightEffect.CUSTOM_1)
                            {
                                _ledCustom = 1;
                            }
                            else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM_2)
                            {
                                _ledCustom = 2;
                            }
                            else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM_3)
                            {
                                _ledCustom = 3;
                            }
                            else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM_4)
                            {
                                _ledCustom = 4;
                            }
                            else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM_5)
                            {
                                _ledCustom = 5;
                            }
                            OnPropertyChange("LedCustom");

                            _ledIndex = myType;
                        }
                        else
                        {
                            _ledCustom = 0;
                            _ledIndex = myType;
                            OnPropertyChange("LedCustom");
                        }



                        // Unlike the constructor, brightness is taken without rounding to a
                        // multiple of 10.
                        _ledBrightness = FusionLightService.GetFusionBrightness();
                        _ledSpeed = FusionLightService.GetFusionSpeed();

                        OnPropertyChange("LedIndex");
                        OnPropertyChange("LedBrightness");
                        OnPropertyChange("LedSpeed");

                        ShowHideOptionUi();
                        // Records the selection time for the profile read from the registry. This
                        // call is reached even when the id read above is empty.
                        FusionController.UpdateProfileSelectedDateXml(myCurrentProfileId);
                    }

                    break;
                case (int)Global.MessageUi.Set_Keyboard_Lightbar_Effect_Change:
                    // data carries the light bar effect type as a decimal string. It is parsed
                    // without a check.
                    ShowHideOptionUi_Lightbar(Convert.ToInt32(data));
                    break;

                case (int)Global.MessageUi.Lightbar_LightType_Change:
                    if (myBrightGeneral != null)
                    {
                        // Forwards the light bar type to the brightness panel only if one is
                        // attached.
                        myBrightGeneral.SynchLightTypeUi(Convert.ToInt32(data));
                    }
                    break;

            }

        }

        /// <summary>
        /// Applies the list effect at _ledIndex to the keyboard and refreshes the dependent
        /// controls. It also stages a light bar update when both targets are checked.
        /// </summary>
        private void changeLedType()
        {
            if (_ledIndex > -1)
            {
                // Selects the effect in the service without sending it. The registry then supplies
                // that effect's saved settings, before ChangeLightEffectByRegistry sends them.
                FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffect(_ledIndex);
                RgbHelper.readFusionLightEffectOfRegistry(RgbHelper.getCurrentLightEffect());

                // Fields are set directly so the LedDirection, LedSpeed and LedBrightness setters
                // do not resend each value to the device.
                _ledDirection = FusionLightService.GetLightDirection() - 1;
                OnPropertyChange("LedDirection");

                _ledSpeed = FusionLightService.GetFusionSpeed();
                OnPropertyChange("LedSpeed");

                _ledBrightness = FusionLightService.GetFusionBrightness();
                OnPropertyChange("LedBrightness");

                // The rotation sense follows the loaded direction: LEFTTORIGHT or BOTTOMTOTOP
                // means CLOCK.
                if (FusionLightService.GetLightDirection() == (int)FusionLightEffectDirection.LEFTTORIGHT ||
                    FusionLightService.GetLightDirection() == (int)FusionLightEffectDirection.BOTTOMTOTOP)
                {
                    _ledDirectionClock = (int)FusionLightEffectDirectionClock.CLOCK;
                    OnPropertyChange("LedDirectionClock");
                }
                else
                {
                    _ledDirectionClock = (int)FusionLightEffectDirectionClock.COUNTERCLOCK;
                    OnPropertyChange("LedDirectionClock");
                }

                // Sends the effect with the settings just read from the registry. Afterwards the
                // effect type is stored as the current one.
                FusionLightService.ChangeLightEffectByRegistry();

                RgbHelper.writeCurrentFusionLightEffectType2Registry();
            }

            // Runs even for _ledIndex -1, so the visibility also tracks custom mode.
            ShowHideOptionUi();

            var myColorTmp = FusionLightService.GetLightColor();
            _ledColor = myColorTmp;


            // Both targets checked: stages the light bar copy. For the effect values 5, 9 and 11,
            // direction 1 is forced before the tick sends it.
            if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
            {
                var myType = convertLedIndexByUi();

                switch (myType)
                {
                    case 5:
                    case 11:
                    case 9:
                        _ledSynch = 2;
                        _ledDirection = 1;//left to right. or bottom to top
                        break;
                }

                if (myType == 12)
                {
                    _ledSynch = 2;
                }

                // The sync value ends as 2 for every effect on this path, including type 12.
                _ledSynch = 2;

                System.Console.WriteLine("---- my type ----" + myType.ToString());
                // The light bar is updated on the next tick, about a second later, using the
                // fields current at that moment.
                _timerLightbar.Start();
            }
        }


        private void changeLedTypeCustom()
        {
            // Slot n becomes light type 51 + n - 1. Example: slot 2 gives type 52. The picture
            // matrix for that type is then loaded for later edits.
            FusionLightService.UpdateLightType(51 + _ledCustom - 1);
            FusionLightService.LoadPictureMatrixValue((FusionLightEffect)FusionLightService.GetLightType());
            // Loads the saved settings for the custom effect, and marks it as the current effect
            // type, before brightness is read back.
            RgbHelper.readFusionLightEffectOfRegistry(RgbHelper.getCurrentLightEffect());
            RgbHelper.writeCurrentFusionLightEffectType2Registry();

            _ledBrightness = FusionLightService.GetFusionBrightness();
            OnPropertyChange("LedBrightness");

            // Only the keyboard is updated. A light bar copy is started separately by callers such
            // as afterSynch.
            FusionLightService.UpdateLightEffect();
            /**************/
            ShowHideOptionUi();
        }

        /// <summary>
        /// Sets the selection and brightness through fields, so changeLedType and its registry
        /// reload do not run. Only brightness and the effect already chosen in FusionLightService
        /// are sent. myType is used as the list index as given.
        /// </summary>
        public void UpdateAiEffect(int myType, int myBrightness)
        {
            _ledIndex = myType;
            _ledBrightness = myBrightness;
            _ledCustom = 0;

            FusionLightService.UpdateLightBrightness(_ledBrightness);
            FusionLightService.UpdateLightEffect();

            OnPropertyChange("LedIndex");
            OnPropertyChange("LedCustom");
            OnPropertyChange("LedBrightness");

            ShowHideOptionUi();
        }
        /// <summary>
        /// Updates only the view state after a profile load: nothing is sent to the device. A
        /// myType of -1 picks the custom slot from the service's light type, and any other value
        /// leaves _ledCustom unchanged.
        /// </summary>
        public void UpdateProfileEffect(int myType, int myBrightness)
        {
            _ledIndex = myType;
            _ledBrightness = myBrightness;
            OnPropertyChange("LedIndex");
            OnPropertyChange("LedBrightness");
            if (myType == -1)
            {
                if (FusionLightService.myLightType == FusionLightEffect.CUSTOM_1)
                {
                    _ledCustom = 1;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM_2)
                {
                    _ledCustom = 2;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM_3)
                {
                    _ledCustom = 3;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM_4)
                {
                    _ledCustom = 4;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM_5)
                {
                    _ledCustom = 5;
                }
                OnPropertyChange("LedCustom");
            }
            ShowHideOptionUi();
        }
        /// <summary>
        /// Turns the list position into a FusionLightEffect value, following the LedGroup order.
        /// Position 3 gives FLASHONKEYPRESS. -1 or any unknown position falls back to STATIC.
        /// </summary>
        private int convertLedIndexByUi()
        {
            int myType = (int)FusionLightEffect.STATIC;
            switch (_ledIndex)
            {
                case 0:
                    myType = (int)FusionLightEffect.STATIC;
                    break;
                case 1:
                    myType = (int)FusionLightEffect.BREATHING;
                    break;
                case 2:
                    myType = (int)FusionLightEffect.WAVE;
                    break;
                case 3:
                    myType = (int)FusionLightEffect.FLASHONKEYPRESS;
                    break;
                case 4:
                    myType = (int)FusionLightEffect.MARQUEE;
                    break;
                case 5:
                    myType = (int)FusionLightEffect.CIRCLEMARQUEE;
                    break;
                case 6:
                    myType = (int)FusionLightEffect.RAINBOWMARQUEE;
                    break;
                case 7:
                    myType = (int)FusionLightEffect.RIPPLE;
                    break;
                case 8:
                    myType = (int)FusionLightEffect.NEON;
                    break;
                case 9:
                    myType = (int)FusionLightEffect.RAINDROP;
                    break;
                case 10:
                    myType = (int)FusionLightEffect.HEDGE;
                    break;
                case 11:
                    myType = (int)FusionLightEffect.ROTATING;
                    break;
            }
            return myType;
        }
        /// <summary>
        /// Recomputes which keyboard controls are visible from the service's current light type.
        /// The keyboard-layout pictures and the custom editor are chosen by _ledCustom.
        /// </summary>
        private void ShowHideOptionUi()
        {
            // Reset on every call: the zone panel and the all-white colour set are hidden, and the
            // custom selector and profile controls are shown.
            _advancedFormatZoneRgb = Visibility.Collapsed;
            _advancedFormatCustom = Visibility.Visible;
            _advancedFormatColorsAllWhite = Visibility.Collapsed;
            _advancedFormatProfile = Visibility.Visible;



            var myType = FusionLightService.GetLightType();
            // Per-effect table. Example: WAVE shows direction and speed and hides colours.
            // ROTATING is the only effect showing the clockwise selector. An effect not listed
            // keeps the flags from the previous call.
            switch (myType)
            {
                case (int)FusionLightEffect.STATIC:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Collapsed;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffect.BREATHING:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffect.WAVE:
                    _advancedFormatDirection = Visibility.Visible;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffect.FADEONKEYPRESS:
                case (int)FusionLightEffect.FLASHONKEYPRESS:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Collapsed;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffect.MARQUEE:
                case (int)FusionLightEffect.CIRCLEMARQUEE:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffect.RAINBOWMARQUEE:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffect.RIPPLE:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffect.NEON:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffect.RAINDROP:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffect.HEDGE:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case (int)FusionLightEffect.ROTATING:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Visible;
                    break;
            }

            if (FusionLightService.GetLightType() >= 51)
            {
                // Custom slots 1 to 5 hide speed, direction, brightness and preset colours and
                // show the per-key editor, the colour picker and black. Any other slot value keeps
                // the earlier flags.
                var myPictureMatrixType = _ledCustom;
                switch (myPictureMatrixType)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatSpeed = Visibility.Collapsed;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        _advancedFormatStaticKb = Visibility.Collapsed;
                        _advancedFormatCustomKb = Visibility.Visible;
                        _advancedFormatBlackColor = Visibility.Visible;
                        _advancedFormatColorPicker = Visibility.Visible;
                        _advancedFormatColors = Visibility.Collapsed;
                        _advancedFormatBrightness = Visibility.Collapsed;
                        break;
                    default:
                        break;
                }

                /******************************/
                _isCheckedKeyboard = false;
                // The keyboard check is cleared through its field, so
                // FusionService.bIsCheckedZoneRgbKb and the panel flags set by the
                // IsCheckedKeyboard setter keep their values.
                OnPropertyChange("IsCheckedKeyboard");

            }
            else
            {
                /******************************/
                _advancedFormatStaticKb = Visibility.Visible;
                // List effects show the static keyboard picture and brightness and hide the
                // per-key editing controls.
                _advancedFormatCustomKb = Visibility.Collapsed;
                _advancedFormatBlackColor = Visibility.Collapsed;
                _advancedFormatColorPicker = Visibility.Collapsed;
                _advancedFormatBrightness = Visibility.Visible;
            }

            OnPropertyChange("AdvancedFormatBrightness");
            OnPropertyChange("AdvancedFormatDirection");
            OnPropertyChange("AdvancedFormatColors");
            OnPropertyChange("AdvancedFormatSpeed");
            OnPropertyChange("AdvancedFormatDirectionClock");
            OnPropertyChange("AdvancedFormatStaticKb");
            OnPropertyChange("AdvancedFormatCustomKb");
            OnPropertyChange("AdvancedFormatProfile");
            OnPropertyChange("AdvancedFormatBlackColor");
            OnPropertyChange("AdvancedFormatZoneRgb");
            OnPropertyChange("AdvancedFormatEditProfile");
            OnPropertyChange("AdvancedFormatColorPicker");
        }
        /// <summary>
        /// Same idea as ShowHideOptionUi, but keyed by the light bar's own type numbers, 1 to 13
        /// and 64 to 67. Types 9, 11 and 66, and any type not listed, leave the four option flags
        /// unchanged.
        /// </summary>
        private void ShowHideOptionUi_Lightbar(int myTypeLightbar)
        {
            switch (myTypeLightbar)
            {
                case 1:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Collapsed;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 2:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 3:
                    _advancedFormatDirection = Visibility.Visible;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 4:
                case 7:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Collapsed;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 5:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 6:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 8:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;

                case 10:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 13:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 12:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 64:
                    _advancedFormatDirection = Visibility.Collapsed;// Right or Left
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;// CW or CCW
                    break;
                case 65:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 67:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 9:// ripple layout
                case 11:// rotate doesnt support
                case 66:
                    break;
            }

            OnPropertyChange("AdvancedFormatDirection");
            OnPropertyChange("AdvancedFormatColors");
            OnPropertyChange("AdvancedFormatSpeed");
            OnPropertyChange("AdvancedFormatDirectionClock");
            // The light bar has no per-key colours, so the colour picker is always hidden here.
            _advancedFormatColorPicker = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatColorPicker");

            if (_isCheckedLightBar == true)
            {
                /******************************/
                _advancedFormatCustomKb = Visibility.Collapsed;
                // Applied only while the light bar is checked: the keyboard picture returns to
                // static, brightness is shown, and the per-key controls are hidden.
                OnPropertyChange("AdvancedFormatCustomKb");

                _advancedFormatStaticKb = Visibility.Visible;
                OnPropertyChange("AdvancedFormatStaticKb");

                _advancedFormatBrightness = Visibility.Visible;
                OnPropertyChange("AdvancedFormatBrightness");

                _advancedFormatBlackColor = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatBlackColor");
            }

        }
        #region KbLightBar Apply
        /// <summary>
        /// Set only by changeLedType_ProfileNewDefault. The next timer tick clears it and creates
        /// the new profile.
        /// </summary>
        private bool bDoUpdateLightLedUi = false;
        private void SetApplyProfile()
        {
            // Saves the current keyboard and light bar settings into the profile whose id is
            // stored in the registry. Nothing is saved when no id is stored.
            updateProfileXml();
        }
        private void SetDefaultProfile()
        {
            // Resets to the default wave without arming the profile creation that SetProfileOk
            // performs in Add mode.
            changeLedType_ProfileNewDefault_clicked();
        }
        private void SetResetProfile()
        {
            // Reloads the saved effect of the current profile, then shows it with the same index
            // mapping as the Change_Profile_Set_Effect message.
            var myCurrentProfileId = RgbHelper.readCurrentProfileOfRegistry();
            if (myCurrentProfileId != string.Empty)
            {
                Helpers.LoadProfileLightEffect_KbLightbar(Convert.ToInt32(myCurrentProfileId));
            }

            var myType = FusionLightService.GetLightType();
            if (FusionLightService.myLightType == FusionLightEffect.STATIC)
            {
                myType = 0;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.BREATHING)
            {
                myType = 1;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.WAVE)
            {
                myType = 2;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.FADEONKEYPRESS)
            {
                myType = 3;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.MARQUEE)
            {
                myType = 4;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.CIRCLEMARQUEE)
            {
                myType = 5;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.RAINBOWMARQUEE)
            {
                myType = 6;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.RIPPLE)
            {
                myType = 7;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.NEON)
            {
                myType = 8;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.RAINDROP)
            {
                myType = 9;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.HEDGE)
            {
                myType = 10;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.ROTATING)
            {
                myType = 11;
            }
            else if
            (
                FusionLightService.myLightType == FusionLightEffect.CUSTOM_1 ||
                FusionLightService.myLightType == FusionLightEffect.CUSTOM_2 ||
                FusionLightService.myLightType == FusionLightEffect.CUSTOM_3 ||
                FusionLightService.myLightType == FusionLightEffect.CUSTOM_4 ||
                FusionLightService.myLightType == FusionLightEffect.CUSTOM_5
            )
            {
                myType = -1;
            }

            if (myType < 0)
            {
                if (FusionLightService.myLightType == FusionLightEffect.CUSTOM_1)
                {
                    _ledCustom = 1;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM_2)
                {
                    _ledCustom = 2;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM_3)
                {
                    _ledCustom = 3;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM_4)
                {
                    _ledCustom = 4;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM_5)
                {
                    _ledCustom = 5;
                }

                OnPropertyChange("LedCustom");
                _ledIndex = myType;
            }
            else
            {
                _ledCustom = 0;
                OnPropertyChange("LedCustom");
                _ledIndex = myType;
            }

            _ledBrightness = FusionLightService.GetFusionBrightness();
            _ledSpeed = FusionLightService.GetFusionSpeed();

            OnPropertyChange("LedIndex");
            OnPropertyChange("LedBrightness");
            OnPropertyChange("LedSpeed");

            ShowHideOptionUi();
            // Persists the reloaded keyboard state and the light bar's stored values to the
            // registry, then asks other views to resynchronise the light bar.
            RgbHelper.writeFusionLightEffect2RegistryZoneRgb();

            UpdateLightbarSettingsOfRegistry();

            FusionEventAggregator.BroadCast(((int)MessageUi.SynchLightbar).ToString(), null, null);
        }
        private void SetProfileOk()
        {
            // An empty name does nothing. In New mode the current profile is renamed. In Add mode
            // a default wave profile is created on the next timer tick.
            if (_editProfileName.Length > 0)
            {
                if (FusionService.myProfileMode == ProfileMode.New)
                {
                    var myCurrentProfileId = RgbHelper.readCurrentProfileOfRegistry();
                    updateProfileName(myCurrentProfileId, _editProfileName);

                    // Listeners receive "id|name". Example: profile 4 renamed to Gaming gives
                    // "4|Gaming".
                    var myExportProfile = myCurrentProfileId + "|" + _editProfileName;
                    FusionEventAggregator.BroadCast(((int)MessageUi.Set_Profile_Name).ToString(), myExportProfile, null);

                    _advancedFormatEditProfile = Visibility.Collapsed;
                    OnPropertyChange("AdvancedFormatEditProfile");
                }
                else if (FusionService.myProfileMode == ProfileMode.Add)
                {
                    changeLedType_ProfileNewDefault();
                }
            }
        }
        /// <summary>
        /// Sets the default wave on the keyboard: index 2, speed 100, brightness 100 and direction
        /// 0, sent as direction byte 1. It then arms the timer with the flag set, so the light bar
        /// gets the same wave and the profile is saved.
        /// </summary>
        private void changeLedType_ProfileNewDefault()
        {
            _ledIndex = 2;//wave
            OnPropertyChange("LedIndex");

            _ledSpeed = 100;//speed
            _ledBrightness = 100;//brightness
            _ledDirection = 0;//Left to right

            FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffect(_ledIndex);
            // The colour byte sent is the _ledColor held before this call. It is refreshed from
            // GetLightColor only after the keyboard write.
            FusionLightService.SetLightEffect_100((byte)(int)FusionLightEffect.WAVE, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)(_ledDirection + 1), 0);

            OnPropertyChange("LedDirection");
            OnPropertyChange("LedSpeed");
            OnPropertyChange("LedBrightness");

            RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();

            ShowHideOptionUi();

            var myColorTmp = FusionLightService.GetLightColor();
            _ledColor = myColorTmp;
            // Sync 0 is staged for the tick, unlike the sync 2 used when both targets are checked.
            _ledSynch = 0;

            _ledCustom = 0;
            OnPropertyChange("LedCustom");

            bDoUpdateLightLedUi = true;
            _timerLightbar.Start();
        }
        /// <summary>
        /// Same default wave as changeLedType_ProfileNewDefault, except it leaves
        /// bDoUpdateLightLedUi false, so the following tick only updates the light bar and creates
        /// no profile.
        /// </summary>
        private void changeLedType_ProfileNewDefault_clicked()
        {
            _ledIndex = 2;//wave
            OnPropertyChange("LedIndex");

            _ledCustom = 0;
            OnPropertyChange("LedCustom");

            _ledSpeed = 100;//speed
            _ledBrightness = 100;//brightness
            _ledDirection = 0;//Left to right

            FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffect(_ledIndex);
            FusionLightService.SetLightEffect_100((byte)(int)FusionLightEffect.WAVE, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)(_ledDirection + 1), 0);

            OnPropertyChange("LedDirection");
            OnPropertyChange("LedSpeed");
            OnPropertyChange("LedBrightness");

            RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();

            ShowHideOptionUi();

            var myColorTmp = FusionLightService.GetLightColor();
            _ledColor = myColorTmp;
            _ledSynch = 0;

            _timerLightbar.Start();
        }
        #endregion
        #region KbLightBar Save UpdateProfile
        /// <summary>
        /// Stores the light bar's current values under a key formed from "lightbar" and the
        /// effect's enum name. The value is colour|brightness|speed|direction. Example: colour 3,
        /// brightness 80, speed 50 and direction 1 give "3|80|50|1".
        /// </summary>
        private void UpdateLightbarSettingsOfRegistry()
        {
            int myColor = FusionLightService.GetLightbarColor();
            int mySpeed = FusionLightService.GetLightbarSpeed();
            int myDirection = FusionLightService.GetLightbarDirection();
            int myBrightness = FusionLightService.GetLightbarBrightness();

            RgbHelper.writeFusionLightEffect2RegistryLightbar($"lightbar{FusionLightService.myLightbarType.ToString("g")}", myColor + "|" + myBrightness + "|" + mySpeed + "|" + myDirection);
        }
        #endregion
        private void SetProfileCancel()
        {
            // Closes the name editor locally and tells other views to close their profile UI.
            _advancedFormatEditProfile = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatEditProfile");

            FusionEventAggregator.BroadCast(((int)MessageUi.Close_Profile).ToString(), null, null);
        }
        #region SetColor
        /// <summary>
        /// Light bar only: the colour is broadcast for the light bar page to apply. Custom types
        /// (51 and above): the checked keys are painted and the picture matrix is sent. Otherwise
        /// the keyboard colour is set and stored. With both targets checked, the colour is also
        /// staged for the light bar tick.
        /// </summary>
        private void SetRedColor()
        {
            if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
            {
                FusionEventAggregator.BroadCast(((int)MessageUi.Set_Light_Bar_Color_Change).ToString(), ((int)FusionLightColor.RED).ToString(), null);
            }
            else
            {
                if (FusionLightService.GetLightType() >= 51)
                {
                    // Per-key painting needs at least one selected key. Returning here also skips
                    // the light bar staging below.
                    if (FusionService.lstCheckedKey.Count < 1)
                        return;

                    var myType = FusionLightService.GetLightType();
                    FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myType);
                    SetCustomSingleColor(255, 0, 0);
                    // The picture matrix slot number is the light type minus 51. Example: type 52
                    // goes to slot 1.
                    FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
                }
                else
                {
                    FusionLightService.UpdateLightColor((byte)FusionLightColor.RED);
                    FusionLightService.UpdateLightEffect();
                    RgbHelper.writeFusionLightEffect2Registry();


                    // With the static effect, the brightness panel is told that a coloured light
                    // type (code 2) is active.
                    if (_ledIndex == 0)
                    {
                        myBrightGeneral.SynchLightTypeUi(2);
                    }

                }
            }


            // The colour code is staged for OnTickLightbar, which sends it to the light bar a
            // second later with sync 2.
            if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
            {
                _ledColor = (byte)FusionLightColor.RED;
                _ledSynch = 2;

                var myType = convertLedIndexByUi();

                _timerLightbar.Start();
            }
        }
        private void SetGreenColor()
        {
            // Follows the same three routes and the same light bar staging as SetRedColor, with
            // green.
            if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
            {
                FusionEventAggregator.BroadCast(((int)MessageUi.Set_Light_Bar_Color_Change).ToString(), ((int)FusionLightColor.GREEN).ToString(), null);
            }
            else
            {

                if (FusionLightService.GetLightType() >= 51)
                {
                    if (FusionService.lstCheckedKey.Count < 1)
                        return;

                    var myType = FusionLightService.GetLightType();
                    FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myType);
                    SetCustomSingleColor(0, 255, 0);
                    FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
                }
                else
                {

                    FusionLightService.UpdateLightColor((byte)FusionLightColor.GREEN);
                    FusionLightService.UpdateLightEffect();
                    RgbHelper.writeFusionLightEffect2Registry();


                    if (_ledIndex == 0)
                    {
                        myBrightGeneral.SynchLightTypeUi(2);
                    }

                }

            }


            if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
            {
                _ledColor = (byte)FusionLightColor.GREEN;
                _ledSynch = 2;

                var myType = convertLedIndexByUi();

                _timerLightbar.Start();
            }
        }
        private void SetBlueColor()
        {
            // Follows the same three routes as SetRedColor, with blue.
            if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
            {
                FusionEventAggregator.BroadCast(((int)MessageUi.Set_Light_Bar_Color_Change).ToString(), ((int)FusionLightColor.BLUE).ToString(), null);
            }
            else
            {

                if (FusionLightService.GetLightType() >= 51)
                {
                    if (FusionService.lstCheckedKey.Count < 1)
                        return;

                    var myType = FusionLightService.GetLightType();
                    FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myType);
                    SetCustomSingleColor(0, 0, 255);
                    FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
                }
                else
                {

                    FusionLightService.UpdateLightColor((byte)FusionLightColor.BLUE);
                    FusionLightService.UpdateLightEffect();
                    RgbHelper.writeFusionLightEffect2Registry();


                    if (_ledIndex == 0)
                    {
                        myBrightGeneral.SynchLightTypeUi(2);
                    }

                }

            }

            if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
            {
                _ledColor = (byte)FusionLightColor.BLUE;
                _ledSynch = 2;

                var myType = convertLedIndexByUi();

                _timerLightbar.Start();
            }
        }
        private void SetOrangeColor()
        {

            // Follows the same routes as SetRedColor. The per-key RGB triple used for custom slots
            // is listed here.
            if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
            {
                FusionEventAggregator.BroadCast(((int)MessageUi.Set_Light_Bar_Color_Change).ToString(), ((int)FusionLightColor.ORANGE).ToString(), null);
            }
            else
            {

                if (FusionLightService.GetLightType() >= 51)
                {
                    if (FusionService.lstCheckedKey.Count < 1)
                        return;

                    var myType = FusionLightService.GetLightType();
                    FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myType);
                    SetCustomSingleColor(255, 255, 0);
                    FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
                }
                else
                {

                    FusionLightService.UpdateLightColor((byte)FusionLightColor.ORANGE);
                    FusionLightService.UpdateLightEffect();
                    RgbHelper.writeFusionLightEffect2Registry();

                    if (_ledIndex == 0)
                    {
                        myBrightGeneral.SynchLightTypeUi(2);
                    }



                }
            }

            if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
            {
                _ledColor = (byte)FusionLightColor.ORANGE;
                _ledSynch = 2;

                var myType = convertLedIndexByUi();

                _timerLightbar.Start();
            }
        }
        private void SetYellowColor()
        {
            // Follows the same routes as SetRedColor. setNewCustomColor substitutes the same
            // per-key triple when the picker returns 255,247,0.
            if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
            {
                FusionEventAggregator.BroadCast(((int)MessageUi.Set_Light_Bar_Color_Change).ToString(), ((int)FusionLightColor.YELLOW).ToString(), null);
            }
            else
            {

                if (FusionLightService.GetLightType() >= 51)
                {
                    if (FusionService.lstCheckedKey.Count < 1)
                        return;

                    var myType = FusionLightService.GetLightType();
                    FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myType);
                    SetCustomSingleColor(83, 255, 0);
                    FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
                }
                else
                {
                    FusionLightService.UpdateLightColor((byte)FusionLightColor.YELLOW);
                    FusionLightService.UpdateLightEffect();
                    RgbHelper.writeFusionLightEffect2Registry();
                    if (_ledIndex == 0)
                    {
                        myBrightGeneral.SynchLightTypeUi(2);
                    }
                }
            }

            if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
            {
                _ledColor = (byte)FusionLightColor.YELLOW;
                _ledSynch = 2;

                var myType = convertLedIndexByUi();

                _timerLightbar.Start();
            }
        }
        private void SetPurpleColor()
        {

            // Follows the same routes as SetRedColor, with purple.
            if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
            {
                FusionEventAggregator.BroadCast(((int)MessageUi.Set_Light_Bar_Color_Change).ToString(), ((int)FusionLightColor.PURPLE).ToString(), null);
            }
            else
            {
                if (FusionLightService.GetLightType() >= 51)
                {
                    if (FusionService.lstCheckedKey.Count < 1)
                        return;

                    var myType = FusionLightService.GetLightType();
                    FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myType);
                    SetCustomSingleColor(64, 0, 255);
                    FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
                }
                else
                {
                    FusionLightService.UpdateLightColor((byte)FusionLightColor.PURPLE);
                    FusionLightService.UpdateLightEffect();
                    RgbHelper.writeFusionLightEffect2Registry();
                    if (_ledIndex == 0)
                    {
                        myBrightGeneral.SynchLightTypeUi(2);
                    }
                }
            }


            if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
            {
                _ledColor = (byte)FusionLightColor.PURPLE;
                _ledSynch = 2;

                var myType = convertLedIndexByUi();

                _timerLightbar.Start();
            }
        }
        private void SetWhiteColor()
        {

            // Follows the same routes as SetRedColor, but the static effect reports light-type
            // code 1 to the brightness panel. setNewCustomColor substitutes the same per-key
            // triple for a picked 255,255,255.
            if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
            {
                FusionEventAggregator.BroadCast(((int)MessageUi.Set_Light_Bar_Color_Change).ToString(), ((int)FusionLightColor.WHITE).ToString(), null);
            }
            else
            {

                if (FusionLightService.GetLightType() >= 51)
                {
                    if (FusionService.lstCheckedKey.Count < 1)
                        return;

                    var myType = FusionLightService.GetLightType();
                    FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myType);
                    SetCustomSingleColor(34, 238, 85);
                    FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
                }
                else
                {
                    FusionLightService.UpdateLightColor((byte)FusionLightColor.WHITE);
                    FusionLightService.UpdateLightEffect();
                    RgbHelper.writeFusionLightEffect2Registry();
                    if (_ledIndex == 0)
                    {
                        myBrightGeneral.SynchLightTypeUi(1);
                    }
                }

            }

            if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
            {
                _ledColor = (byte)FusionLightColor.WHITE;
                _ledSynch = 2;

                var myType = convertLedIndexByUi();

                _timerLightbar.Start();
            }
        }

        private void SetBlackColor()
        {
            // Black is offered only for per-key custom effects. Any other light type ignores the
            // command.
            if (FusionLightService.GetLightType() >= 51)
            {
                if (FusionService.lstCheckedKey.Count < 1)
                    return;

                var myType = FusionLightService.GetLightType();
                FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myType);
                SetCustomSingleColor(0, 0, 0);
                FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
            }
        }
        #endregion

        #region GetData
        /// <summary>
        /// Parses a "prefix|payload" string where payload characters 4 and 5 choose the field.
        /// Fields and the service are updated without sending an effect. A payload shorter than 6
        /// characters throws. The return value is the fixed string "test".
        /// </summary>
        public string GetData(string myData)
        {
            if (myData.IndexOf("|") > -1)
            {
                string[] words = myData.Split('|');
                string myDataSub = words[1].Substring(4, 2);
                if (myDataSub == "01")
                {
                    // Brightness is payload characters 2 and 3 in hex, doubled. Example: "003201"
                    // gives 0x32 = 50, so brightness 100.
                    var myVal = Convert.ToInt32(words[1].Substring(2, 2), 16);
                    _ledBrightness = myVal * 2;
                    OnPropertyChange("LedBrightness");

                    FusionLightService.UpdateLightBrightness(_ledBrightness);
                }
                else if (myDataSub.ToLower() == "a7")
                {
                    // Speed code from characters 0 and 1: 1 gives 100, any other code v gives 10 ×
                    // (10 − v). Example: 3 gives 70.
                    var myVal = Convert.ToInt32(words[1].Substring(0, 2), 16);
                    int mySpeed = 50;
                    if (myVal == 1)
                        mySpeed = 100;
                    else
                        mySpeed = 10 * (10 - myVal);

                    _ledSpeed = mySpeed;
                    OnPropertyChange("LedSpeed");
                    FusionLightService.UpdateLightSpeed(_ledSpeed);
                }
                else if (myDataSub.ToLower() == "a1")
                {
                    var myVal = Convert.ToInt32(words[1].Substring(0, 2), 16);

                    // Effect codes 1 to 12 map one-to-one onto list positions 0 to 11, unlike the
                    // constructor's light-type table. Other codes keep the current _ledIndex.
                    switch (myVal)
                    {
                        case 1:
                            _ledIndex = 0;
                            break;
                        case 2:
                            _ledIndex = 1;
                            break;
                        case 3:
                            _ledIndex = 2;
                            break;
                        case 4:
                            _ledIndex = 3;
                            break;
                        case 5:
                            _ledIndex = 4;
                            break;
                        case 6:
                            _ledIndex = 5;
                            break;
                        case 7:
                            _ledIndex = 6;
                            break;
                        case 8:
                            _ledIndex = 7;
                            break;
                        case 9:
                            _ledIndex = 8;
                            break;
                        case 10:
                            _ledIndex = 9;
                            break;
                        case 11:
                            _ledIndex = 10;
                            break;

                        case 12:
                            _ledIndex = 11;
                            break;
                    }

                    OnPropertyChange("LedIndex");
                    FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffect(_ledIndex);
                }
                else if (myDataSub.ToLower() == "a3")
                {
                    var myVal = Convert.ToInt32(words[1].Substring(0, 2), 16);

                    // Colour codes 1 to 7 are copied. Any other code keeps the previous _ledColor,
                    // which is still written to the service.
                    switch (myVal)
                    {
                        case 1:
                            _ledColor = 1;
                            break;
                        case 2:
                            _ledColor = 2;
                            break;
                        case 3:
                            _ledColor = 3;
                            break;
                        case 4:
                            _ledColor = 4;
                            break;
                        case 5:
                            _ledColor = 5;
                            break;
                        case 6:
                            _ledColor = 6;
                            break;
                        case 7:
                            _ledColor = 7;
                            break;
                    }

                    FusionLightService.myColor = (FusionLightColor)_ledColor;
                }

            }
            return "test";
        }
        #endregion

        public void SetGeneralUI(Global.BrightnessLightType_Interface myGeneralUI)
        {
            // Attaches the brightness and light-type panel used by several setters and colour
            // commands.
            myBrightGeneral = myGeneralUI;
        }

        #region uiCuture
        private bool uiCultureInit = false;
        public void setUICulture(List<string> titles)
        {
            // Runs only on the first call per instance. Later calls, even with other titles, are
            // ignored.
            if (this.uiCultureInit == false) { this.uiCultureInit = true; }
            else { return; }

            // At least 12 titles are read below. A list with 1 to 11 entries throws when the
            // missing index is read.
            if (titles.Count < 1)
                return;

            // The selection is saved and cleared before the list is replaced, then put back
            // through the field, so changeLedType does not reapply the effect.
            var myIndex = _ledIndex;
            _ledIndex = -1;
            OnPropertyChange("LedIndex");

            _ledGroup.Clear();

            // Same icons and order as the constructor's list, so existing _ledIndex values keep
            // pointing at the same effects.
            _ledGroup = new ObservableCollection<LedType> {
                new LedType()
                {
                    Name = titles[0],
                    PictureIcon = "../Assets/Rgb/default/button_STATIC.png",
                    PictureIconClick ="../Assets/Rgb/click/button_STATIC.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_STATIC.png"
                },
                new LedType()
                {
                    Name = titles[1],
                    PictureIcon = "../Assets/Rgb/default/button_PULSE.png",
                    PictureIconClick ="../Assets/Rgb/click/button_PULSE.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_PULSE.png"
                },
                new LedType()
                {
                    Name = titles[2],
                    PictureIcon = "../Assets/Rgb/default/button_WAVE.png",
                    PictureIconClick ="../Assets/Rgb/click/button_rainbow.png",
                    PictureIconHover ="../Assets/Rgb/default/button_WAVE.png"
                },
                new LedType()
                {
                    Name = titles[3],
                    PictureIcon = "../Assets/Rgb/default/button_reactive.png",
                    PictureIconClick ="../Assets/Rgb/click/button_reactive-2.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_bloom.png"
                },
                new LedType()
                {
                    Name = titles[4],
                    PictureIcon = "../Assets/Rgb/default/button_marquee.png",
                    PictureIconClick ="../Assets/Rgb/click/button_marquee.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_marquee.png"
                },
                new LedType()
                {
                    Name = titles[5],
                    PictureIcon = "../Assets/Rgb/default/button_circle.png",
                    PictureIconClick ="../Assets/Rgb/click/button_circle.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_circle.png"
                },
                new LedType()
                {
                    Name =  titles[6],
                    PictureIcon = "../Assets/Rgb/default/button_rainbow.png",
                    PictureIconClick ="../Assets/Rgb/click/button_rainbow.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_rainbow.png"
                },
                new LedType()
                {
                    Name = titles[7],
                    PictureIcon = "../Assets/Rgb/default/button_ripple.png",
                    PictureIconClick ="../Assets/Rgb/click/button_ripple-2.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_bloom.png"
                },
                new LedType()
                {
                    Name = titles[8],
                    PictureIcon = "../Assets/Rgb/default/button_CYCLE.png",
                    PictureIconClick ="../Assets/Rgb/click/button_CYCLE.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_CYCLE.png"
                },
                new LedType()
                {
                    Name = titles[9],
                    PictureIcon = "../Assets/Rgb/default/button_droplet.png",
                    PictureIconClick ="../Assets/Rgb/click/button_droplet.png",
                    PictureIconHover ="../Assets/Rgb/hover/DROPLET_BN_02.png"
                },
                new LedType()
                {
                    Name = titles[10],
                    PictureIcon = "../Assets/Rgb/default/button_hedge.png",
                    PictureIconClick ="../Assets/Rgb/click/button_hedge.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_hedge.png"
                },
                new LedType()
                {
                    Name = titles[11],
                    PictureIcon = "../Assets/Rgb/default/button_spiral.png",
                    PictureIconClick ="../Assets/Rgb/click/button_spiral.png",
                    PictureIconHover ="../Assets/Rgb/hover/button_spiral.png"
                },
            };

            OnPropertyChange("LedGroup");

            _ledIndex = myIndex;
            OnPropertyChange("LedIndex");

            // Tells other views that the effect names were replaced.
            FusionEventAggregator.BroadCast(((int)MessageUi.Ui_Culture_Changed).ToString(), null, null);
        }
        #endregion

        /// <summary>
        /// Handles a profile switch: forces Add mode, loads the current profile with the ZoneRgb or
        /// the standard loader depending on the keyboard kind, and shows the effect at brightness
        /// 100. Returns true only when FusionService.profileChange was set.
        /// </summary>
        public bool ProfileChangeEvent()
        {
            var bCheckChangeEvent = false;
            FusionService.myProfileMode = ProfileMode.Add;
            if (FusionService.profileChange != string.Empty)
            {
                var myCurrentProfileId = RgbHelper.readCurrentProfileOfRegistry();
                if (myCurrentProfileId != string.Empty)
                {

                    if (FusionController.myYE == FusionController.YEKeyboard.ZoneRgb)
                    {
                        Helpers.LoadProfileLightEffectZoneRgb(Convert.ToInt32(myCurrentProfileId));
                    }
                    else
                    {
                        Helpers.LoadProfileLightEffect(Convert.ToInt32(myCurrentProfileId));
                    }


                }

                // This mapping has no CIRCLEMARQUEE or RAINBOWMARQUEE entries, so RIPPLE maps to 5
                // here but to 7 in the Change_Profile_Set_Effect message mapping.
                var myType = FusionLightService.GetLightType();

                if (FusionLightService.myLightType == FusionLightEffect.STATIC)
                {
                    myType = 0;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.BREATHING)
                {
                    myType = 1;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.WAVE)
                {
                    myType = 2;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.FADEONKEYPRESS)
                {
                    myType = 3;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.MARQUEE)
                {
                    myType = 4;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.RIPPLE)
                {
                    myType = 5;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.NEON)
                {
                    myType = 6;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.RAINDROP)
                {
                    myType = 7;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.HEDGE)
                {
                    myType = 8;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.ROTATING)
                {
                    myType = 9;
                }
                else if
                (
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM_1 ||
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM_2 ||
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM_3 ||
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM_4 ||
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM_5
                )
                {
                    myType = -1;
                }

                // Brightness is fixed at 100 here instead of the profile's stored value.
                UpdateProfileEffect(myType, 100);

                bCheckChangeEvent = true;
            }
            return bCheckChangeEvent;
        }
        /// <summary>
        /// Import loads the named profile file and shows it with the service's brightness. Export
        /// writes the current effect, including the picture matrix string for custom types. Returns
        /// false for any other profile mode.
        /// </summary>
        public bool EditProfileEvent()
        {
            var bCheckChangeEvent = false;
            if (FusionService.myProfileMode == ProfileMode.Import)
            {
                Helpers.ImportProfileLightEffect(FusionService.profileName);

                var myType = FusionLightService.GetLightType();

                if (FusionLightService.myLightType == FusionLightEffect.STATIC)
                {
                    myType = 0;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.BREATHING)
                {
                    myType = 1;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.WAVE)
                {
                    myType = 2;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.FADEONKEYPRESS)
                {
                    myType = 3;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.MARQUEE)
                {
                    myType = 4;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.RIPPLE)
                {
                    myType = 5;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.NEON)
                {
                    myType = 6;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.RAINDROP)
                {
                    myType = 7;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.HEDGE)
                {
                    myType = 8;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.ROTATING)
                {
                    myType = 9;
                }
                else if
                (
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM_1 ||
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM_2 ||
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM_3 ||
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM_4 ||
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM_5
                )
                {
                    myType = -1;
                }

                var myBrightness = FusionLightService.GetFusionBrightness();

                UpdateProfileEffect(myType, myBrightness);

                bCheckChangeEvent = true;
            }
            else if (FusionService.myProfileMode == ProfileMode.Export)
            {
                // The effect is exported by its enum name ("g" format), and the name also decides
                // whether a picture matrix is included.
                var myType = ((FusionLightEffect)FusionLightService.GetLightType()).ToString("g");
                var myColor = FusionLightService.GetLightColor();
                var mySpeed = FusionLightService.GetFusionSpeed();
                var myBrightness = FusionLightService.GetFusionBrightness();
                var myDirection = FusionLightService.GetLightDirection();
                string myPictureString = string.Empty;

                if (myType.ToLower().Contains("custom"))
                {
                    FusionLightService.LoadPictureMatrixValue((FusionLightEffect)FusionLightService.GetLightType());
                    myPictureString = FusionLightService.GetPictureMatrixString();
                }

                Helpers.ExportProfileXml(FusionService.profileName, myType, myColor, (byte)myBrightness, (byte)mySpeed, (byte)myDirection, myPictureString);
                bCheckChangeEvent = true;
            }

            return bCheckChangeEvent;
        }


        #region Profile

        public bool checkProfileEditMode()
        {
            if (FusionService.myProfileMode == ProfileMode.New)
                return true;

            return false;
        }

        /// <summary>
        /// Renames the profile record with the given id through Helpers.
        /// </summary>
        public void updateProfileName(string id, string name)
        {
            Helpers.UpdateProfileName(id, name);
        }
        /// <summary>
        /// Creates a profile record, saves the keyboard effect by enum name with the view's
        /// brightness, speed and direction, and makes it current. The light bar is not saved.
        /// </summary>
        public void addNewProfile2(string myTitle)
        {
            var id = Helpers.WriteProfileXml(myTitle);

            var myType = ((KeyboardModel.FusionLightEffect)FusionLightService.GetLightType()).ToString("g");
            var myColor = FusionLightService.GetLightColor();
            Helpers.saveCurrentProfileLightEffect(myType, myColor, (byte)_ledBrightness, (byte)_ledSpeed, (byte)_ledDirection, Convert.ToInt32(id));

            RgbHelper.writeCurrentProfile2Registry(id);
        }
        /// <summary>
        /// Creates a profile record and saves keyboard|lightbar pairs for type, colour, brightness,
        /// speed and direction. Example: keyboard type 3 with light bar type 5 is stored as "3|5".
        /// The new id becomes the current profile.
        /// </summary>
        public void addNewProfile(string myTitle)
        {
            var id = Helpers.WriteProfileXml(myTitle);

            var myType = FusionLightService.GetLightType().ToString();
            var myColor = FusionLightService.GetLightColor();
            // Refreshes the service's light bar state before its getters are read.
            FusionLightService.GetLightBarEffect();
            var myTypeLightbar = FusionLightService.GetLightbarType();
            var myColorLightbar = FusionLightService.GetLightbarColor();
            var myBrightnessLightbar = FusionLightService.GetLightbarBrightness();
            var mySpeedLightbar = FusionLightService.GetLightbarSpeed();
            var myDirectionLightbar = FusionLightService.GetLightbarDirection();


            var myPictureMatrixString = string.Empty;

            Helpers.saveCurrentProfileLightEffect_ZoneRgbLightbar(myType + "|" + myTypeLightbar, myColor + "|" + myColorLightbar, _ledBrightness + "|" + myBrightnessLightbar, _ledSpeed + "|" + mySpeedLightbar, _ledDirection + "|" + myDirectionLightbar, myPictureMatrixString, Convert.ToInt32(id));

            RgbHelper.writeCurrentProfile2Registry(id);
        }
        public bool checkProfileAddMode()
        {
            if (FusionService.myProfileMode == ProfileMode.Add)
                return true;

            return false;
        }


        #endregion

        #region Ai
        /// <summary>
        /// Maps an AI level and mode to a keyboard effect. Level -1 runs the synchronised wave
        /// instead.
        /// </summary>
        public void AiBoostKeyboardLedControl(int aiBrightness, int aiType)
        {
            if (aiBrightness == -1)
            {
                // for wave ai test
                UpdateEffectSynchAllWave(2, 100);
                return;
            }

            int myBrightness = 100;
            var myYE = FusionController.myYE;
            Console.WriteLine("------- my YE --------", ((int)myYE).ToString());

            // Levels 0 to 10 map to 100 down to 0 in steps of 10. Example: 3 gives 70. Values 30,
            // 67 and 100 pass through, and any other value keeps 100.
            switch (aiBrightness)
            {
                case 0:
                    myBrightness = 100;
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
            }

            var myType = 0;
            // Mode 0 uses wave to the right. Mode 1 uses static white at full RGB. Mode 2 uses the
            // registry's stored effect with orange RGB. Any other mode keeps effect index 0 and
            // the current service state.
            switch (aiType)
            {
                case 0:// only-on
                    myType = (int)FusionLightEffectList._WAVE;
                    FusionLightService.myLightType = FusionLightEffect.WAVE;
                    FusionLightService.myIoneDirection = IoneDirection.RIGHT;
                    break;
                case 1:// always-on
                    myType = (int)FusionLightEffectList._STATIC;
                    FusionLightService.myLightType = FusionLightEffect.STATIC;
                    FusionLightService.UpdateLightColor((byte)FusionLightColor.WHITE);
                    FusionLightService.myRed = 255;
                    FusionLightService.myGreen = 255;
                    FusionLightService.myBlue = 255;
                    break;
                case 2:// manual-on
                    myType = GetCurrentLedTypeFromRegistry();
                    FusionLightService.UpdateLightColor((byte)FusionLightColor.ORANGE);
                    FusionLightService.myRed = 255;
                    FusionLightService.myGreen = 0x42;
                    FusionLightService.myBlue = 0;
                    break;
            }
            // myType is a FusionLightEffectList value and is stored as the list index by
            // UpdateAiEffect.
            UpdateAiEffect(myType, myBrightness);
        }
        #region AiFucnions
        /// <summary>
        /// Reads the stored effect name, case-insensitively and with or without spaces, sets the
        /// service's light type, and returns its FusionLightEffectList value. Custom names and
        /// unknown names return 0. An unknown name leaves the light type unchanged.
        /// </summary>
        private int GetCurrentLedTypeFromRegistry()
        {
            var myType = 0;

            var myStr = RgbHelper.readCurrentFusionLightEffectTypeOfRegistry().ToUpper();
            if (myStr == "STATIC")
            {
                FusionLightService.myLightType = FusionLightEffect.STATIC;
                myType = (int)FusionLightEffectList._STATIC;
            }
            else if (myStr == "BREATHING")
            {
                FusionLightService.myLightType = FusionLightEffect.BREATHING;
                myType = (int)FusionLightEffectList._BREATHING;
            }
            else if (myStr == "WAVE")
            {
                FusionLightService.myLightType = FusionLightEffect.WAVE;
                myType = (int)FusionLightEffectList._WAVE;
            }
            else if (myStr == "FADE ON KEYPRESS" || myStr == "FADEONKEYPRESS")
            {
                FusionLightService.myLightType = FusionLightEffect.FADEONKEYPRESS;
                myType = (int)FusionLightEffectList._FADEONKEYPRESS;
            }
            else if (myStr == "MARQUEE")
            {
                FusionLightService.myLightType = FusionLightEffect.MARQUEE;
                myType = (int)FusionLightEffectList._MARQUEE;
            }
            else if (myStr == "RIPPLE")
            {
                FusionLightService.myLightType = FusionLightEffect.RIPPLE;
                myType = (int)FusionLightEffectList._RIPPLE;
            }
            else if (myStr == "FLASH ON KEYPRESS" || myStr == "FLASHONKEYPRESS")
            {
                FusionLightService.myLightType = FusionLightEffect.FLASHONKEYPRESS;
                // Flash-on-keypress shares the fade-on-keypress list value but keeps its own light
                // type.
                myType = (int)FusionLightEffectList._FADEONKEYPRESS;
            }
            else if (myStr == "NEON")
            {
                FusionLightService.myLightType = FusionLightEffect.NEON;
                myType = (int)FusionLightEffectList._NEON;
            }
            else if (myStr == "RAINBOW MARQUEE" || myStr == "RAINBOWMARQUEE")
            {
                FusionLightService.myLightType = FusionLightEffect.RAINBOWMARQUEE;
                myType = (int)FusionLightEffectList._RAINBOWMARQUEE;
            }
            else if (myStr == "RAINDROP")
            {
                FusionLightService.myLightType = FusionLightEffect.RAINDROP;
                myType = (int)FusionLightEffectList._RAINDROP;
            }
            else if (myStr == "CIRCLE MARQUEE" || myStr == "CIRCLEMARQUEE")
            {
                FusionLightService.myLightType = FusionLightEffect.CIRCLEMARQUEE;
                myType = (int)FusionLightEffectList._CIRCLEMARQUEE;
            }
            else if (myStr == "HEDGE")
            {
                FusionLightService.myLightType = FusionLightEffect.HEDGE;
                myType = (int)FusionLightEffectList._HEDGE;
            }
            else if (myStr == "ROTATE")
            {
                FusionLightService.myLightType = FusionLightEffect.ROTATING;
                myType = (int)FusionLightEffectList._ROTATING;
            }
            else if (myStr == "CUSTOM 1" || myStr == "CUSTOM1")
            {
                FusionLightService.myLightType = FusionLightEffect.CUSTOM_1;
                myType = 0;
            }
            else if (myStr == "CUSTOM 2" || myStr == "CUSTOM2")
            {
                FusionLightService.myLightType = FusionLightEffect.CUSTOM_2;
                myType = 0;
            }
            else if (myStr == "CUSTOM 3" || myStr == "CUSTOM3")
            {
                FusionLightService.myLightType = FusionLightEffect.CUSTOM_3;
                myType = 0;
            }
            else if (myStr == "CUSTOM 4" || myStr == "CUSTOM4")
            {
                FusionLightService.myLightType = FusionLightEffect.CUSTOM_4;
                myType = 0;
            }
            else if (myStr == "CUSTOM 5" || myStr == "CUSTOM5")
            {
                FusionLightService.myLightType = FusionLightEffect.CUSTOM_5;
                myType = 0;
            }

            return myType;
        }
        #endregion

        /// <summary>
        /// On ChipSet0, sends wave with fixed speed 50, brightness 100, colour 1 and direction 1 to
        /// the keyboard. It then blocks the calling thread for one second before sending the same
        /// wave to the light bar. Other chipsets update the effect through FusionController and
        /// refresh the UI.
        /// </summary>
        public void UpdateEffectSynchAllWave(int myType, int myBrightness)
        {
            this._ledIndex = myType;
            this._ledBrightness = myBrightness;
            this._ledCustom = 0;


            if (FusionController.myChipSet == FusionController.ChipSet.ChipSet0)
            {
                FusionLightService.UpdateLightBrightness(_ledBrightness);
                FusionLightService.UpdateLightType((byte)FusionLightEffect.WAVE);
                FusionLightService.SetLightEffect_100((byte)(int)FusionLightEffect.WAVE, 50, 100, 1, 1, 0);

                System.Threading.Thread.Sleep(1000);
                FusionLightService.SetLightEffect_LightBar_100((byte)(int)FusionLightEffect.WAVE, 50, 100, (byte)_ledColor, 1, 0);
            }
            else
            {
                var ret = FusionController.UpdateIoneLightType(_ledIndex);

                FusionController.changeLightEffect_Details((byte)0, "effectName");


                OnPropertyChange("LedIndex");
                OnPropertyChange("LedCustom");
                OnPropertyChange("LedBrightness");

                ShowHideOptionUi();
                RgbHelper.writeCurrentFusionLightEffectType2Registry();
            }
        }
        #endregion

        ///////////////////////////////////
        #region SynchLeds
        public void beforeSynch()
        {
            // Saves the current keyboard effect to the registry and remembers the selection, so
            // afterSynch can restore it.
            RgbHelper.writeFusionLightEffect2Registry();
            if (_ledIndex > -1)
            {
                beforeSynchLedIndex = _ledIndex;
            }
            else
            {
                beforeSynchLedIndex = -1;
                beforeSynchLedCustomIndex = _ledCustom;
            }
        }

        public void afterSynch()
        {


            // A list effect is reapplied through changeLedType. After a 600 ms blocking pause, it
            // is copied to the light bar with the current sync value.
            if (beforeSynchLedIndex > -1)
            {
                _ledIndex = beforeSynchLedIndex;
                changeLedType();
                OnPropertyChange("LedIndex");

                System.Threading.Thread.Sleep(600);

                var myType = convertLedIndexByUi();

                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)_ledSynch);
            }
            else
            {
                // A custom slot is reapplied, and the light bar copy is left to the timer tick.
                _ledCustom = beforeSynchLedCustomIndex;

                changeLedTypeCustom();
                _timerLightbar.Start();
            }
        }
        private int beforeSynchLedIndex = -1;
        private int beforeSynchLedCustomIndex = -1;



        public void setSynchZoneColor(int myZone, int myRed, int myGreen, int myBlue, int myBrightLevel)
        {

            // Passes one zone's colour and brightness level straight to the service.
            FusionLightService.SetZoneColors(myZone, myRed, myGreen, myBlue, myBrightLevel);

        }
        #endregion

        #region SetCustomColor
        /// <summary>
        /// Paints every checked key with one colour. The matrix index is found by the key's tag
        /// position in keyTitlesTag. If a tag is not found, the shared MatrixIndex keeps its
        /// previous value and that key is painted again.
        /// </summary>
        void SetCustomSingleColor(byte r, byte g, byte b)
        {
            foreach (var target in FusionService.lstCheckedKey)
            {
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == target)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }

                FusionLightService.modifySingleBtnColor(FusionController.MatrixIndex, r, g, b);
            }
        }
        /// <summary>
        /// Last hex pairs and values parsed by setNewCustomColor.
        /// </summary>
        string mx1 = string.Empty;
        string mx2 = string.Empty;
        string mx3 = string.Empty;

        int xHiRgbNow = -1;
        int xHi2RgbNow = -1;
        int xHi3RgbNow = -1;

        int xHiRgb = -1;
        int xHi2Rgb = -1;
        int xHi3Rgb = -1;

        /// <summary>
        /// Paints the checked keys of a custom effect with a colour string. Characters 2 to 7 are
        /// read as RR, GG and BB hex pairs, and the first two are skipped. Example: "FF1E90FF"
        /// gives 30, 144, 255. Nothing happens outside custom types or with no checked key.
        /// </summary>
        public void setNewCustomColor(string myRgbNew)
        {


            if (FusionLightService.GetLightType() >= 51)
            {
                if (FusionService.lstCheckedKey.Count < 1)
                    return;

                var myType = FusionLightService.GetLightType();
                FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myType);

                mx1 = myRgbNew.Substring(2, 2);
                var myHex1 = System.Convert.ToInt32(mx1, 16);
                xHiRgb = myHex1;

                mx2 = myRgbNew.Substring(4, 2);
                var myHex2 = System.Convert.ToInt32(mx2, 16);
                xHi2Rgb = myHex2;

                mx3 = myRgbNew.Substring(6, 2);
                var myHex3 = System.Convert.ToInt32(mx3, 16);
                xHi3Rgb = myHex3;

                // Picked 255,255,255 and 255,247,0 are replaced with the same device triples
                // SetWhiteColor and SetYellowColor use.
                if (xHiRgb == 255 && xHi2Rgb == 255 && xHi3Rgb == 255)
                {
                    SetCustomSingleColor(34, 238, 85);
                }
                else if (xHiRgb == 255 && xHi2Rgb == 247 && xHi3Rgb == 0)
                {
                    SetCustomSingleColor(83, 255, 0);
                }
                else
                {
                    SetCustomSingleColor((byte)xHiRgb, (byte)xHi2Rgb, (byte)xHi3Rgb);
                }
                // The painted matrix is sent to slot light type − 51.
                FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));

            }

        }
        #endregion

        #region Update profile       
        /// <summary>
        /// Saves keyboard|lightbar pairs into the current registry profile, in the same format as
        /// addNewProfile, after reloading light bar state. Nothing is saved when no current id is
        /// stored.
        /// </summary>
        private void updateProfileXml()
        {
            var myCurrentProfileId = RgbHelper.readCurrentProfileOfRegistry();
            if (myCurrentProfileId != string.Empty)
            {
                var myId = myCurrentProfileId;

                var myType = FusionLightService.GetLightType().ToString();
                var myColor = FusionLightService.GetLightColor();
                FusionLightService.GetLightBarEffect();
                var myTypeLightbar = FusionLightService.GetLightbarType();
                var myColorLightbar = FusionLightService.GetLightbarColor();
                var myBrightnessLightbar = FusionLightService.GetLightbarBrightness();
                var mySpeedLightbar = FusionLightService.GetLightbarSpeed();
                var myDirectionLightbar = FusionLightService.GetLightbarDirection();

                var myPictureMatrixString = string.Empty;


                Helpers.saveCurrentProfileLightEffect_ZoneRgbLightbar(myType + "|" + myTypeLightbar, myColor + "|" + myColorLightbar, _ledBrightness + "|" + myBrightnessLightbar, _ledSpeed + "|" + mySpeedLightbar, _ledDirection + "|" + myDirectionLightbar, myPictureMatrixString, Convert.ToInt32(myId));

                RgbHelper.writeCurrentProfile2Registry(myId);
            }

        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public so owning views can raise change notifications by name as well. Nothing is raised
        /// while there are no subscribers.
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
