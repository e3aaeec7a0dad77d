/*
 * Drives a WPF lighting page for a keyboard with zone RGB effects and an optional light bar. Bound
 * properties and relay commands turn user choices into FusionLightService calls that push effects
 * to the device, while RgbHelper and Helpers persist them as current settings and profiles. Two
 * flags, IsCheckedKeyboard and IsCheckedLightBar, pick the target: the light bar alone goes
 * through SetLightEffect_LightBar_100, and otherwise the keyboard effect is sent, with synch value
 * 2 when both flags are set. Most state lives in static FusionLightService and FusionService
 * members shared with other code, so setters read back from them instead of relying on local
 * copies. Broadcasts from FusionEventAggregator arrive in OnMessageReceived, self-stopping
 * DispatcherTimers defer light-bar writes and the first UI sync, and beforeSynch must run before
 * afterSynch so the saved effect can be restored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using ucNotebook.Global;
using ucNotebook.Model;
using ucNotebook.Service;
using KeyboardModel;
using KeyboardDomainLogic;
using Helpers = KeyboardDomainLogic.Helpers;

namespace ucNotebook.ViewModels
{
    /// <summary>
    /// View model for the zone RGB page. It implements IRgbViewModel, so the methods near the end
    /// (GetData, UpdateProfileEffect, the AI and synch entry points, the profile checks) are called
    /// from outside as well as through bindings. Most setters assign backing fields and raise
    /// notifications by name through OnPropertyChange instead of going through other setters, which
    /// keeps one property's device writes from triggering another's.
    /// </summary>
    public class RgbPageViewModel_ZoneRgb_VG : INotifyPropertyChanged, IRgbViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Effect list shown to the user. Its position order is fixed: 0 RGB, 1 RGB Pulse, 2 RGB
        /// Wave, 3 Static, 4 Pulse, 5 Rainbow Wave, 6 Cycle, 7 Custom. Every switch in this class
        /// that converts between device type codes and _ledIndex depends on this order, so
        /// reordering the entries breaks all of them.
        /// </summary>
        private ObservableCollection<LedType> _ledGroup = new ObservableCollection<LedType>();

        /// <summary>
        /// Selected position in LedGroup, 0 to 7. -1 means no preset is selected; LedCustom sets it
        /// when a positive custom value is chosen, and setUICulture parks it there briefly while
        /// rebuilding the list.
        /// </summary>
        private int _ledIndex;
        private int _ledBrightness;
        private int _ledSpeed;
        /// <summary>
        /// UI direction, kept as the device direction minus one: changeLedType and afterSynch
        /// subtract one, and the Gen2 path of LedDirection adds it back before sending.
        /// </summary>
        private int _ledDirection;
        /// <summary>
        /// Two-state rotation choice: 0 stands for device direction 1 and 1 for device direction 2
        /// on Gen2; on other chipsets they become setNewDirection(4) and setNewDirection(5).
        /// </summary>
        private int _ledDirectionClock;
        private int _ledCustom;
        /// <summary>
        /// Target flags. Light bar on and keyboard off routes changes only to the light bar; both
        /// on sends the keyboard effect with synch 2 and then lets _timerLightbar update the light
        /// bar a second later.
        /// </summary>
        private bool _isCheckedLightBar;
        private bool _isCheckedKeyboard;


        /// <summary>
        /// Each timer's tick handler stops its own timer first, so every Start produces exactly one
        /// tick after the configured interval.
        /// </summary>
        private DispatcherTimer _timerLightbar = new DispatcherTimer();
        private DispatcherTimer _timerGeneralInitLedUi = new DispatcherTimer();
        private DispatcherTimer _timerChangeLightBarBrightness = new DispatcherTimer();
        private DispatcherTimer _timerAiLightEffect = new DispatcherTimer();
        private DispatcherTimer _timerImport = new DispatcherTimer();

        private bool _isSelectText;
        private bool _isFocusText;

        private string _editProfileName;
        //editProfile
        private Visibility _advancedFormatLed;
        private Visibility _advancedFormatLedLightbar;
        private Visibility _advancedFormatLedLightbarZoneRgb;

        /// <summary>
        /// The Visibility fields below back the AdvancedFormat properties. Methods here usually
        /// assign the fields directly and then raise several names at once, so these writes skip
        /// the equality check in each setter.
        /// </summary>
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
        /// Last colour code sent to the device. The colour commands use 1 red, 2 green, 3 yellow, 4
        /// blue, 5 orange, 6 purple and 7 white, and GetData accepts the same range.
        /// </summary>
        private int _ledColor = 1;
        /// <summary>
        /// Set the first time IsCheckedLightBar changes so the InitLightbarStatus broadcast goes
        /// out only once per instance.
        /// </summary>
        private bool isInitLightbar = false;

        /// <summary>
        /// Front-end object given to the constructor; LedIndex calls its GetData after each change,
        /// so it must not be null.
        /// </summary>
        private IGetSetData myFontView;

        /// <summary>
        /// Brightness and light-type panel attached through SetGeneralUI. Most uses check for null,
        /// but LedCustom dereferences it directly.
        /// </summary>
        public BrightnessLightType_Interface myBrightGeneral;

        /// <summary>
        /// Snapshot written by beforeSynch and read by afterSynch. beforeSynchLedIndex starts at -1
        /// so an afterSynch without a prior beforeSynch takes the branch that only restores
        /// LedCustom.
        /// </summary>
        private int beforeSynchLedIndex = -1;
        private int beforeSynchLedCustomIndex = -1;
        private int beforeSynchLightbarLedType = 1;
        private int beforeSynchLightbarLedSpeed = 100;
        private int beforeSynchLightbarLedColor = 1;
        private int BeforeSynchLightbarLedBrightness = 100;

        public bool IsSelectText
        {
            get { return _isSelectText; }
            set
            {
                if (_isSelectText != value)
                {
                    _isSelectText = value;
                    OnPropertyChange("IsSelectText");
                }
            }
        }

        public bool IsFocusText
        {
            get { return _isFocusText; }
            set
            {
                if (_isFocusText != value)
                {
                    _isFocusText = value;
                    OnPropertyChange("IsFocusText");
                }
            }
        }

        /// <summary>
        /// Raises a notification on every assignment, even when the name is unchanged.
        /// </summary>
        public string EditProfileName
        {
            get { return _editProfileName; }
            set
            {
                _editProfileName = value;
                OnPropertyChange("EditProfileName");
            }
        }

        /// <summary>
        /// Selecting an effect reconfigures the device through changeLedType, clears any custom
        /// selection, and re-syncs the attached brightness panel. The field is written before
        /// changeLedType runs because that method reads _ledIndex and reloads speed, brightness and
        /// direction for the new effect.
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

                    // changeLedType assigns _ledBrightness from the newly loaded effect, so the
                    // SynchBrightnessUi call below reports the new effect's brightness instead of
                    // the old one.
                    changeLedType();

                    // A list selection and a custom selection exclude each other, so the custom
                    // value is reset to 0 here; the mirror rule lives in the LedCustom setter.
                    _ledCustom = 0;
                    OnPropertyChange("LedCustom");

                    // Picks the light-type value for the brightness panel: position 2 gives 0,
                    // position 3 (Static) gives 1 when the colour is 7 (the white code) and 2
                    // otherwise, and every other position gives 2. For example, Static in red
                    // yields 2.
                    int myLedType = 0;
                    if (_ledIndex == 2) { myLedType = 0; }
                    else if (_ledIndex == 3)
                    {
                        if (FusionLightService.GetLightColor() == 7)
                        {
                            myLedType = 1;
                        }
                        else
                        {
                            myLedType = 2;
                        }
                    }
                    else { myLedType = 2; }

                    if (myBrightGeneral != null)
                    {
                        myBrightGeneral.SynchLightTypeUi(myLedType);
                        myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                    }

                    // Tells the front end the list lost focus after each change; myFontView comes
                    // from the constructor and is used without a null check.
                    myFontView.GetData("ListBoxLostFocus");
                }
            }
        }

        /// <summary>
        /// A positive custom value clears the list selection by setting _ledIndex to -1 without
        /// going through LedIndex, so no effect is sent. The brightness panel is switched to light
        /// type 2, and this path expects SetGeneralUI to have already attached myBrightGeneral.
        /// </summary>
        public int LedCustom
        {
            get { return _ledCustom; }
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

                        myBrightGeneral.SynchLightTypeUi(2);
                        myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                    }
                }
            }
        }

        /// <summary>
        /// Brightness changes take one of two routes. When only the light bar is targeted, the
        /// light-bar effect is resent and the keyboard is left alone. Otherwise the keyboard
        /// brightness is updated and the effect is resent (or the zone state is reset for Custom),
        /// the result is persisted, and a light-bar refresh is scheduled when the light bar is also
        /// targeted. The byte casts expect values within 0 to 255; the UI range 0 to 100 fits.
        /// </summary>
        public int LedBrightness
        {
            get { return _ledBrightness; }
            set
            {
                if (_ledBrightness != value)
                {
                    _ledBrightness = value;
                    OnPropertyChange("LedBrightness");

                    // Light-bar-only route: the light bar's current type and colour are combined
                    // with the page's speed and direction, sent with synch 0, and announced with
                    // UpdateLightbarBrightness. The early return skips the keyboard update and all
                    // persistence.
                    if (!_isCheckedKeyboard && _isCheckedLightBar)
                    {
                        FusionLightbarEffect myLightbarType = FusionLightService.myLightbarType;
                        int myLightbarColor = FusionLightService.GetLightbarColor();
                        FusionLightService.SetLightEffect_LightBar_100((byte)myLightbarType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myLightbarColor, (byte)_ledDirection, 0);

                        FusionEventAggregator.BroadCast(((int)MessengeEvent.UpdateLightbarBrightness).ToString(), null);
                        return;
                    }

                    FusionLightService.UpdateLightBrightness(_ledBrightness);

                    int myType = (int)FusionLightService.myLightTypeZoneRgb;
                    int mySynch = 0;
                    int myColor = FusionLightService.GetLightColor();

                    // Synch 2 is used only when both targets are selected; keyboard-only sends 0.
                    if (_isCheckedKeyboard && _isCheckedLightBar)
                    {
                        mySynch = 2;
                    }

                    // Under the Custom zone effect no effect packet is sent. Instead the shared
                    // zone colour is reset to 0/255/0 and left, centre and right to Red, Green and
                    // Blue before the state is persisted.
                    if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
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
                        FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)mySynch);
                    }

                    RgbHelper.writeFusionLightEffect2RegistryZoneRgb();

                    if (myBrightGeneral != null)
                    {
                        myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                    }

                    // With both flags on, the light bar follows one second later through
                    // OnTickLightbar, which sends the current light-bar type with synch 2.
                    if (_isCheckedLightBar)
                    {
                        _timerLightbar.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same routing as LedBrightness, with two differences: the light-bar-only
        /// route sends no broadcast, and under Custom the speed is still stored and persisted but
        /// no effect packet is sent.
        /// </summary>
        public int LedSpeed
        {
            get { return _ledSpeed; }
            set
            {
                if (_ledSpeed != value)
                {
                    _ledSpeed = value;
                    OnPropertyChange("LedSpeed");

                    if (!_isCheckedKeyboard && _isCheckedLightBar)
                    {
                        FusionLightbarEffect myLightbarType = FusionLightService.myLightbarType;
                        int myLightbarColor = FusionLightService.GetLightbarColor();
                        FusionLightService.SetLightEffect_LightBar_100((byte)myLightbarType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myLightbarColor, (byte)_ledDirection, 0);
                        return;
                    }

                    FusionLightService.UpdateLightSpeed(_ledSpeed);

                    int myType = (int)FusionLightService.myLightTypeZoneRgb;
                    int mySynch = 0;
                    int myColor = FusionLightService.GetLightColor();

                    if (_isCheckedKeyboard && _isCheckedLightBar)
                    {
                        mySynch = 2;
                    }

                    if (FusionLightService.myLightTypeZoneRgb != FusionLightEffectZoneRgb.Custom)
                    {
                        FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)mySynch);
                    }

                    RgbHelper.writeFusionLightEffect2RegistryZoneRgb();

                    if (_isCheckedLightBar)
                    {
                        _timerLightbar.Start();
                    }
                }
            }
        }

        /// <summary>
        /// On Gen2 chipsets the device direction is the UI value plus one (UI 0 is sent as 1), the
        /// effect is resent with synch 0, and the general writer persists it. Other chipsets pass
        /// the raw UI value to FusionController.setNewDirection and persist it through the Ione
        /// writer.
        /// </summary>
        public int LedDirection
        {
            get { return _ledDirection; }
            set
            {
                if (_ledDirection != value)
                {
                    _ledDirection = value;
                    OnPropertyChange("LedDirection");

                    if (FusionController.myChipSet == FusionController.ChipSet.Gen2)
                    {
                        // myIteDirection is stored together with the packet so later calls that
                        // rebuild the effect from FusionLightService use the same direction.
                        FusionLightService.myIteDirection = (byte)(_ledDirection + 1);

                        FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                        int mySynch = 0;
                        int myColor = FusionLightService.GetLightColor();
                        FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)(_ledDirection + 1), (byte)mySynch);

                        RgbHelper.writeFusionLightEffect2Registry();
                        return;
                    }

                    FusionController.setNewDirection(_ledDirection);
                    RgbHelper.writeFusionLightEffect2RegistryIone();
                }
            }
        }

        /// <summary>
        /// Rotation toggle: on Gen2, 0 stores device direction 1 and any other value stores 2, then
        /// the service re-applies its effect and persists it. Other chipsets map 0 to
        /// setNewDirection(4) and anything else to setNewDirection(5).
        /// </summary>
        public int LedDirectionClock
        {
            get { return _ledDirectionClock; }
            set
            {
                if (_ledDirectionClock != value)
                {
                    _ledDirectionClock = value;
                    OnPropertyChange("LedDirectionClock");

                    if (FusionController.myChipSet == FusionController.ChipSet.Gen2)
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
                        return;
                    }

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

        /// <summary>
        /// The AdvancedFormat properties share one pattern: they notify only on a real change.
        /// Methods in this class usually bypass them by writing the backing field and raising the
        /// name afterwards.
        /// </summary>
        public Visibility AdvancedFormatLed
        {
            get { return _advancedFormatLed; }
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
            get { return _advancedFormatLedLightbar; }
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
            get { return _advancedFormatLedLightbarZoneRgb; }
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
            get { return _advancedFormatColorPicker; }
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
            get { return _advancedFormatZoneRgb; }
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
            get { return _advancedFormatEditProfile; }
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
            get { return _advancedFormatCustomIone; }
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
            get { return _advancedFormatCustomKb; }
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
            get { return _advancedFormatBlackColor; }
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
            get { return _advancedFormatColorsAllWhite; }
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
            get { return _advancedFormatKbVE; }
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
            get { return _advancedFormatDirectionClock; }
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
            get { return _advancedFormatColors; }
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
            get { return _advancedFormatSpeed; }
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
            get { return _advancedFormatDirection; }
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
            get { return _advancedFormatCustom; }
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
            get { return _advancedFormatProfile; }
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
            get { return _advancedFormatBrightness; }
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
            get { return _advancedFormatStaticKb; }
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
            get { return _advancedFormatKbVF; }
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
            get { return _advancedFormatKbVFZoneX5; }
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
            get { return _advancedFormatX5LX7LVFLightbar; }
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
        /// Switching the light-bar flag reshapes the panels. The first change broadcasts
        /// InitLightbarStatus once. Turning it on with the keyboard flag set shows brightness and
        /// hides the zone panel; turning it on alone sets the option panels from the light bar's
        /// type and broadcasts SwitchLightbarUi. Turning it off restores the general LED panel and
        /// recomputes options from the keyboard effect. The flag is persisted under checkLightbar
        /// on every set, even when the value did not change.
        /// </summary>
        public bool IsCheckedLightBar
        {
            get { return _isCheckedLightBar; }
            set
            {
                if (_isCheckedLightBar != value)
                {
                    _isCheckedLightBar = value;

                    if (!isInitLightbar)
                    {
                        isInitLightbar = true;
                        FusionEventAggregator.BroadCast(((int)MessengeEvent.InitLightbarStatus).ToString(), null);
                    }

                    if (_isCheckedLightBar)
                    {
                        Console.WriteLine("--- LightBar is check : true");

                        // AdvancedFormatZoneRgb and AdvancedFormatBrightness are raised here, in
                        // this branch only; the remaining panel names are raised together after
                        // the if/else.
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
                            _advancedFormatLed = Visibility.Collapsed;
                            _advancedFormatCustom = Visibility.Collapsed;

                            int myTypeLightbar = FusionLightService.GetLightbarType();
                            ShowHideOptionUi_Lightbar(myTypeLightbar);

                            FusionEventAggregator.BroadCast(((int)MessengeEvent.SwitchLightbarUi).ToString(), null);
                        }

                        // Whichever branch ran, these four assignments leave the zone RGB
                        // light-bar panel shown and both the general LED panel and the custom
                        // panel hidden while the light bar is selected.
                        _advancedFormatLedLightbar = Visibility.Collapsed;
                        _advancedFormatLedLightbarZoneRgb = Visibility.Visible;
                        _advancedFormatLed = Visibility.Collapsed;
                        _advancedFormatCustom = Visibility.Collapsed;
                    }
                    else
                    {
                        Console.WriteLine("--- LightBar is check : flase");

                        _advancedFormatLedLightbarZoneRgb = Visibility.Collapsed;
                        _advancedFormatCustom = Visibility.Collapsed;
                        _advancedFormatLedLightbar = Visibility.Collapsed;
                        _advancedFormatLed = Visibility.Visible;

                        ShowHideOptionUi();
                    }

                    OnPropertyChange("IsCheckedLightBar");
                    OnPropertyChange("AdvancedFormatLed");
                    OnPropertyChange("AdvancedFormatLedLightbar");
                    OnPropertyChange("AdvancedFormatCustom");
                    OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");

                    // The direction panel is collapsed in every state that this setter produces.
                    _advancedFormatDirection = Visibility.Collapsed;
                    if (_isCheckedLightBar && !_isCheckedKeyboard)
                    {
                        FusionLightService.GetLightbarType();
                    }
                    OnPropertyChange("AdvancedFormatDirection");
                }

                // Persisted outside the change check, so reapplying the same value still rewrites
                // "1" or "0".
                if (_isCheckedLightBar)
                {
                    RgbHelper.writeCurrentData2Registry("checkLightbar", "1");
                    return;
                }
                RgbHelper.writeCurrentData2Registry("checkLightbar", "0");
            }
        }

        /// <summary>
        /// Mirrors the keyboard flag into FusionService.bIsCheckedZoneRgbKb for other code that
        /// reads the shared service, then sets panel visibility for the four flag combinations. In
        /// short, while the light bar is selected its zone RGB panel is shown, and when it is not,
        /// the general LED panel is shown. The value is persisted under checkKb on every set.
        /// </summary>
        public bool IsCheckedKeyboard
        {
            get { return _isCheckedKeyboard; }
            set
            {
                if (_isCheckedKeyboard != value)
                {
                    _isCheckedKeyboard = value;
                    FusionService.bIsCheckedZoneRgbKb = _isCheckedKeyboard;
                    OnPropertyChange("IsCheckedKeyboard");

                    if (_isCheckedLightBar && _isCheckedKeyboard)
                    {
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
                        _advancedFormatLedLightbar = Visibility.Collapsed;
                        _advancedFormatLed = Visibility.Visible;
                        _advancedFormatCustom = Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");
                    }
                    else if (!_isCheckedLightBar && _isCheckedKeyboard)
                    {
                        _advancedFormatLedLightbar = Visibility.Collapsed;
                        _advancedFormatLed = Visibility.Visible;
                        _advancedFormatCustom = Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");
                    }

                    OnPropertyChange("AdvancedFormatLedZoneRgb");
                    OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");

                    _advancedFormatDirection = Visibility.Collapsed;
                    if (_isCheckedLightBar && !_isCheckedKeyboard)
                    {
                        FusionLightService.GetLightbarType();
                    }
                    OnPropertyChange("AdvancedFormatDirection");
                }

                // As with checkLightbar, this write runs even when the value is unchanged.
                if (_isCheckedKeyboard)
                {
                    RgbHelper.writeCurrentData2Registry("checkKb", "1");
                    return;
                }
                RgbHelper.writeCurrentData2Registry("checkKb", "0");
            }
        }

        /// <summary>
        /// Replacing the collection raises LedGroup unconditionally; setUICulture assigns the field
        /// directly and raises the name itself.
        /// </summary>
        public ObservableCollection<LedType> LedGroup
        {
            get { return _ledGroup; }
            set
            {
                _ledGroup = value;
                OnPropertyChange("LedGroup");
            }
        }

        /// <summary>
        /// Each command wraps a private method with no parameter. The colour commands differ only
        /// in the code and the RGB triple they send.
        /// </summary>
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
        /// Builds the effect list, sets the initial panel visibility, wires the commands, and then
        /// loads the device's current keyboard effect into _ledIndex, brightness and speed. Both
        /// target flags start false. The persisted flags are restored later only when
        /// GetData("checkKbLightbar") is called. Finally it subscribes to aggregator messages and
        /// configures the timers, starting only the three-second UI sync.
        /// </summary>
        public RgbPageViewModel_ZoneRgb_VG(IGetSetData myFront)
        {
            this.myFontView = myFront;
            // Placeholder names in English; setUICulture replaces them once with localised titles
            // while keeping the same order and icons.
            this._ledGroup = new ObservableCollection<LedType>
            {
                new LedType{Name = "RGB", PictureIcon = "../Assets/Rgb/default/button_merge.png", PictureIconClick = "../Assets/Rgb/click/button_merge.png", PictureIconHover = "../Assets/Rgb/hover/button_merge.png"},
                new LedType{Name = "RGB Pulse", PictureIcon = "../Assets/Rgb/default/button_comet.png", PictureIconClick = "../Assets/Rgb/click/button_comet.png", PictureIconHover = "../Assets/Rgb/hover/button_comet.png"},
                new LedType{Name = "RGB Wave", PictureIcon = "../Assets/Rgb/default/button_curtain.png", PictureIconClick = "../Assets/Rgb/click/button_curtain.png", PictureIconHover="../Assets/Rgb/hover/button_curtain.png"},
                new LedType{Name = "Static", PictureIcon = "../Assets/Rgb/default/button_STATIC.png", PictureIconClick = "../Assets/Rgb/click/button_STATIC.png", PictureIconHover = "../Assets/Rgb/hover/button_STATIC.png"},
                new LedType{Name = "Pulse", PictureIcon = "../Assets/Rgb/default/button_PULSE.png", PictureIconClick = "../Assets/Rgb/click/button_PULSE.png", PictureIconHover = "../Assets/Rgb/hover/button_PULSE.png"},
                new LedType{Name = "Rainbow Wave", PictureIcon = "../Assets/Rgb/default/button_WAVE.png", PictureIconClick = "../Assets/Rgb/click/button_WAVE.png", PictureIconHover="../Assets/Rgb/hover/button_WAVE.png"},
                new LedType{Name = "Cycle", PictureIcon = "../Assets/Rgb/default/button_CYCLE.png", PictureIconClick = "../Assets/Rgb/click/button_CYCLE.png", PictureIconHover = "../Assets/Rgb/hover/button_CYCLE.png"},
                new LedType{Name = "Custom", PictureIcon = "../Assets/Rgb/default/button_firework.png", PictureIconClick = "../Assets/Rgb/click/button_firework.png", PictureIconHover = "../Assets/Rgb/hover/button_firework.png"},
            };


            this._advancedFormatLed = Visibility.Visible;
            this._advancedFormatLedLightbar = Visibility.Collapsed;
            this._advancedFormatLedLightbarZoneRgb = Visibility.Collapsed;

            this._advancedFormatColorPicker = Visibility.Collapsed;
            this._advancedFormatZoneRgb = Visibility.Collapsed;
            this._advancedFormatEditProfile = Visibility.Collapsed;
            this._advancedFormatCustomIone = Visibility.Collapsed;
            this._advancedFormatCustomKb = Visibility.Collapsed;
            this._advancedFormatBlackColor = Visibility.Collapsed;
            this._advancedFormatColorsAllWhite = Visibility.Collapsed;
            this._advancedFormatKbVE = Visibility.Collapsed;
            this._advancedFormatCustom = Visibility.Collapsed;
            // This one goes through the property, so it raises a notification right away; the
            // others are set on fields and raised in bulk below.
            AdvancedFormatStaticKb = System.Windows.Visibility.Collapsed  ;

                this._advancedFormatKbVFZoneX5 = Visibility.Visible;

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

                this._advancedFormatKbVF = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatKbVF");

                this._advancedFormatX5LX7LVFLightbar = Visibility.Visible;
                OnPropertyChange("AdvancedFormatX5LX7LVFLightbar");

            this.RedColorCommand = new RelayCommand(this.SetRedColor);
            this.GreenColorCommand = new RelayCommand(this.SetGreenColor);
            this.BlueColorCommand = new RelayCommand(this.SetBlueColor);
            this.OrangeColorCommand = new RelayCommand(this.SetOrangeColor);
            this.YellowColorCommand = new RelayCommand(this.SetYellowColor);
            this.PurpleColorCommand = new RelayCommand(this.SetPurpleColor);
            this.WhiteColorCommand = new RelayCommand(this.SetWhiteColor);
            this.BlackColorCommand = new RelayCommand(this.SetBlackColor);
            this.ProfileOkCommand = new RelayCommand(this.SetProfileOk);
            this.ProfileCancelCommand = new RelayCommand(this.SetProfileCancel);
            this.ApplyProfileCommand = new RelayCommand(this.SetApplyProfile);
            this.DefaultProfileCommand = new RelayCommand(this.SetDefaultProfile);
            this.ResetProfileCommand = new RelayCommand(this.SetResetProfile);

            //读测试
            FusionLightService.GetLightEffectZoneRgb();

            // Converts the device type code to a list position: 1 to 3 (Static), 2 to 4, 3 to 5, 4
            // to 6, 5 to 0, 6 to 1, 7 to 2 and 9 to 7 (Custom). Codes outside the switch, such as
            // 8, leave _ledIndex at its default of 0. The same table appears in OnMessageReceived
            // and SetResetProfile.
            switch (FusionLightService.GetLightTypeZoneRgb())
            {
                case 1: _ledIndex = 3; break;

                case 2: _ledIndex = 4; break;

                case 3: _ledIndex = 5; break;

                case 4: _ledIndex = 6; break;

                case 5: _ledIndex = 0; break;

                case 6: _ledIndex = 1; break;

                case 7: _ledIndex = 2; break;

                case 9: _ledIndex = 7; break;

                default:
                    break;
            }

            // Integer division rounds the device brightness down to a multiple of ten, for example
            // 87 becomes 80 and 100 stays 100. Later reloads from profiles do not round.
            this._ledBrightness = (FusionLightService.GetFusionBrightness()) / 10 * 10;
            this._ledSpeed = FusionLightService.GetFusionSpeed();


            // Runs after _ledIndex is set, because ShowHideOptionUi picks the zone panel or the
            // brightness panel from _ledIndex.
            ShowHideOptionUi();

            // Both targets start unselected, and the service mirror is set to match so other
            // readers do not see a stale value from an earlier page.
            _isCheckedLightBar = false;
            _isCheckedKeyboard = false;

            FusionService.bIsCheckedZoneRgbKb = _isCheckedKeyboard;

            // The light-bar timer is only configured here. Brightness, speed, colour and effect
            // changes start it when the light bar is selected.
            this._timerLightbar.Tick += OnTickLightbar;
            this._timerLightbar.Interval = TimeSpan.FromSeconds(1);

            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;

            FusionLightService.GetLightBarEffect();
            
            this._timerChangeLightBarBrightness.Tick += OnTickChangeLightBarBrightness;
            this._timerChangeLightBarBrightness.Interval = TimeSpan.FromSeconds(1);


            this._timerGeneralInitLedUi.Tick += OnTickGeneralLedUi;
            this._timerGeneralInitLedUi.Interval = TimeSpan.FromSeconds(3);

            this._timerAiLightEffect.Tick += OnTickAiLightEffect;
            this._timerAiLightEffect.Interval = TimeSpan.FromSeconds(1);

            // Three seconds after construction OnTickGeneralLedUi syncs the brightness panel,
            // which leaves time for SetGeneralUI to attach it.
            this._timerGeneralInitLedUi.Start();

            this._timerImport.Tick += OnTickImport;
            this._timerImport.Interval = TimeSpan.FromSeconds(3);
        }

        /// <summary>
        /// Resets the LED panels and selects position 3 (Static) by field, so the UI changes but no
        /// effect is sent to the device.
        /// </summary>
        private void OnTickImport(object sender, EventArgs e)
        {
            _timerImport.Stop();

            Console.WriteLine("---------- tick import --------");

            _advancedFormatLedLightbar = Visibility.Collapsed;
            _advancedFormatLed = Visibility.Visible;


            OnPropertyChange("AdvancedFormatLed");
            OnPropertyChange("AdvancedFormatLedLightbar");

            this._ledIndex = 3;
            OnPropertyChange("LedIndex");
        }

        /// <summary>
        /// Resends the light bar's current type and colour with the page's speed, brightness and
        /// direction, using synch 0.
        /// </summary>
        private void OnTickChangeLightBarBrightness(object sender, EventArgs e)
        {
            _timerChangeLightBarBrightness.Stop();

            FusionLightbarEffect myType = FusionLightService.myLightbarType;
            int myColor = FusionLightService.GetLightbarColor();
            FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, 0);
        }

        /// <summary>
        /// Sends the attached brightness panel its light type and the current brightness. It does
        /// nothing if no panel is attached by the time the three-second timer fires.
        /// </summary>
        private void OnTickGeneralLedUi(object sender, EventArgs e)
        {
            _timerGeneralInitLedUi.Stop();

            int myLedType = 0;
            // Same colour rule as the LedIndex setter, keyed here on position 5: position 5 gives
            // 0, Static gives 1 for colour 7 and 2 otherwise, and everything else gives 2.
            if (_ledIndex == 5) { myLedType = 0; }
            else if (_ledIndex == 3)
            {
                if (FusionLightService.GetLightColor() == 7)
                {
                    myLedType = 1;
                }
                else
                {
                    myLedType = 2;
                }

            }
            else { myLedType = 2; }

            if (myBrightGeneral != null)
            {
                myBrightGeneral.SynchLightTypeUi(myLedType);
                myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
            }
        }

        /// <summary>
        /// Applies a deferred light-bar update. Right after a synch it replays the saved type and
        /// colour twice, 500 ms apart. Otherwise it sends the light bar's current type and colour
        /// with synch 2, which ties it to the keyboard.
        /// </summary>
        private void OnTickLightbar(object sender, EventArgs e)
        {
            _timerLightbar.Stop();

            // isAfterSynchLightbar is set by afterSynch; clearing it here makes the replay happen
            // only once.
            if (isAfterSynchLightbar)
            {
                isAfterSynchLightbar = false;
                int myType = beforeSynchLightbarLedType;
                int myColor = beforeSynchLightbarLedColor;

                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, 0);
                // Thread.Sleep runs on the dispatcher thread, so the UI is unresponsive for the
                // half second between the two identical packets.
                System.Threading.Thread.Sleep(500);
                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, 0);
            }
            else
            {
                FusionLightbarEffect myType = FusionLightService.myLightbarType;
                int myColor = FusionLightService.GetLightbarColor();
                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, 2);
            }
            
        }

        /// <summary>
        /// Handles aggregator broadcasts. message holds the numeric MessengeEvent value as text, so
        /// Convert.ToInt32 throws on a non-numeric message. data and data2 are interpreted per
        /// event, and unknown events are ignored.
        /// </summary>
        private void OnMessageReceived(string message, string data, string data2)
        {
            switch (Convert.ToInt32(message))
            {
                case (int)MessengeEvent.EditProfile:
                    Console.WriteLine("------ edit proflei --------" + FusionService.editProfileName);
                    // An empty shared profile name leaves the editor closed. Otherwise the editor
                    // opens with the name preselected through the focus and selection flags.
                    if (FusionService.editProfileName.Length <1) { break; }
                    _advancedFormatEditProfile = Visibility.Visible;
                    OnPropertyChange("AdvancedFormatEditProfile");

                    Console.WriteLine("----- profile name ---" + FusionService.editProfileName);
                    this._editProfileName = FusionService.editProfileName;
                    OnPropertyChange("EditProfileName");

                    _isFocusText = true;
                    OnPropertyChange("IsFocusText");

                    _isSelectText = true;
                    OnPropertyChange("IsSelectText");


                    break;

                case (int)MessengeEvent.ProfileChange:
                    EditProfileEvent();
                    break;

                case (int)MessengeEvent.ImportExport:
                    EditProfileEvent();
                    break;

                // Creates a profile named from FusionService.myProfileName in Add mode. The
                // selection update runs after SetProfileOk, so when the name is non-empty the
                // profile id read from the registry is the one addNewProfile just stored.
                case (int)MessengeEvent.ProfileFromMainPage:
                    this._editProfileName = FusionService.myProfileName;
                    FusionService.myProfileMode = ProfileMode.Add;
                    SetProfileOk();

                    FusionController.UpdateProfileSelectedDateXml(RgbHelper.readCurrentProfileOfRegistry());
                    break;

                // Reapplies the current profile after a change from the tray. The profile id must
                // be numeric. EC1 keyboards load keyboard and light-bar settings together, and
                // other keyboards use the general loader. Position, brightness and speed are then
                // read back with the shared type-to-position table.
                case (int)MessengeEvent.ProfileFromTray:
                    FusionService.myProfileMode = ProfileMode.Add;

                    if (FusionService.profileChange != string.Empty)
                    {
                        string myData = RgbHelper.readCurrentProfileOfRegistry();
                        if (myData != string.Empty)
                        {
                            if (FusionController.myYE == FusionController.YEKeyboard.EC1)
                            {
                                Helpers.LoadProfileLightEffectZoneRgb_KbLightbar(Convert.ToInt32(myData));
                            }
                            else
                            {
                                Helpers.LoadProfileLightEffect(Convert.ToInt32(myData));
                            }

                        }

                        int myType = FusionLightService.GetLightTypeZoneRgb();
                        switch (myType)
                        {
                            case 1: _ledIndex = 3; break;
                            case 2: _ledIndex = 4; break;
                            case 3: _ledIndex = 5; break;
                            case 4: _ledIndex = 6; break;
                            case 5: _ledIndex = 0; break;
                            case 6: _ledIndex = 1; break;
                            case 7: _ledIndex = 2; break;
                            case 9: _ledIndex = 7; break;
                            default: break;
                        }
                        _ledBrightness = FusionLightService.GetFusionBrightness();
                        _ledSpeed = FusionLightService.GetFusionSpeed();
                        OnPropertyChange("LedIndex");
                        OnPropertyChange("LedBrightness");
                        OnPropertyChange("LedSpeed");

                        ShowHideOptionUi();

                        FusionController.UpdateProfileSelectedDateXml(myData);

                        FusionEventAggregator.BroadCast(((int)MessengeEvent.UpdateProfielTypeGenTheme_Return).ToString(), null);

                        // The flags are cleared through their fields, so neither setter's panel
                        // logic nor its registry write runs; the panels are reset explicitly
                        // below.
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
                    break;

                // data carries the light-bar type number for ShowHideOptionUi_Lightbar, and data2
                // carries a keyboard effect name. An unrecognised name keeps the current position
                // but still raises LedIndex.
                case (int)MessengeEvent.ProfileKbLightbar:

                    ShowHideOptionUi_Lightbar(Convert.ToInt32(data));


                    if (data2 != string.Empty)
                    {
                        if (data2 == "static")
                            this._ledIndex = 3;
                        else if (data2 == "breathing")
                            this._ledIndex = 4;
                        else if (data2 == "wave")
                            this._ledIndex = 5;
                        else if (data2 == "neon")
                            this._ledIndex = 6;
                        else if (data2 == "sunset")
                            this._ledIndex = 0;
                        else if (data2 == "sunsetbreathing")
                            this._ledIndex = 1;
                        else if (data2 == "sunsetneon")
                            this._ledIndex = 2;

                        OnPropertyChange("LedIndex");

                        // With an effect name, brightness and speed come from the keyboard effect.
                        // Without one (the else branch), they come from the light bar's settings.
                        this._ledBrightness = (FusionLightService.GetFusionBrightness());
                        this._ledSpeed = FusionLightService.GetFusionSpeed();
                        OnPropertyChange("LedBrightness");
                        OnPropertyChange("LedSpeed");
                    }
                    else
                    {
                        this._ledBrightness = (FusionLightService.GetLightbarBrightness());
                        this._ledSpeed = FusionLightService.GetLightbarSpeed();
                        OnPropertyChange("LedBrightness");
                        OnPropertyChange("LedSpeed");
                    }

                    break;

                // data is the light-type value forwarded to the brightness panel and must be
                // numeric.
                case (int)MessengeEvent.MainUiInitGetControl:
                    if (myBrightGeneral != null)
                    {
                        myBrightGeneral.SynchLightTypeUi(System.Convert.ToInt32(data));
                    }

                    break;

            }
        }

        /// <summary>
        /// Confirms the profile editor. A null name throws on Length, and an empty name does
        /// nothing. In Edit mode the current profile is renamed and UpdateProfileName is broadcast
        /// as "id|name", for example "3|Gaming". In Add mode the default effect is applied first so
        /// the new profile is saved with it, and the name is broadcast with UpdateProfileName_Add.
        /// </summary>
        private void SetProfileOk()
        {
            if (_editProfileName.Length > 0)
            {
                if ((int)FusionService.myProfileMode == (int)ProfileMode.Edit)
                {
                    string myProfileID = RgbHelper.readCurrentProfileOfRegistry();

                    updateProfileName(myProfileID, _editProfileName);

                    string myID_name = myProfileID + "|" + _editProfileName;
                    FusionEventAggregator.BroadCast(((int)MessengeEvent.UpdateProfileName).ToString(), myID_name);

                    _advancedFormatEditProfile = Visibility.Collapsed;
                    OnPropertyChange("AdvancedFormatEditProfile");
                }//update profile name
                else if (FusionService.myProfileMode == ProfileMode.Add)//add a new profile
                {
                    changeLedType_ProfileNewDefault();
                    addNewProfile(_editProfileName);

                    FusionService.editProfileName = _editProfileName;

                    _advancedFormatEditProfile = Visibility.Collapsed;
                    OnPropertyChange("AdvancedFormatEditProfile");

                    FusionEventAggregator.BroadCast(((int)MessengeEvent.UpdateProfileName_Add).ToString(), _editProfileName);
                }
            }
        }

        /// <summary>
        /// Applies the default for a new profile: position 2 with speed and brightness 100. The
        /// effect is selected in FusionLightService, its numeric type is read back and sent to the
        /// keyboard with synch 2, and the same type and current colour go to the light bar with
        /// synch 2. The effect type is persisted, panels are refreshed, the change is broadcast,
        /// and the light bar's settings are written last. Fields are set directly, so the setters'
        /// device writes do not run.
        /// </summary>
        private void changeLedType_ProfileNewDefault()
        {
            _ledIndex = 2;
            OnPropertyChange("LedIndex");


            _ledSpeed = 100;
            _ledBrightness = 100;

            FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(this._ledIndex);
            int myType = FusionLightService.GetLightTypeZoneRgb();
            FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);

            OnPropertyChange("LedDirection");
            OnPropertyChange("LedSpeed");
            OnPropertyChange("LedBrightness");



            RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();

            ShowHideOptionUi();


            // _ledColor takes the service's current colour before the light-bar send, so the light
            // bar receives the colour already active on the keyboard.
            int myColor = FusionLightService.GetLightColor();
            _ledColor = myColor;
            FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);


            FusionEventAggregator.BroadCast(((int)MessengeEvent.UpdateProfielTypeGenTheme_NewProfile).ToString(), null);




            UpdateLightbarSettingsOfRegistry();




        }

        /// <summary>
        /// Persists the light bar's current settings under a key built from "lightbar" and the enum
        /// name ("g" format, which prints the number for an undefined value). The value has the
        /// form color|brightness|speed|direction, for example "1|100|50|0".
        /// </summary>
        private void UpdateLightbarSettingsOfRegistry()
        {
            int myLightbarColor = FusionLightService.GetLightbarColor();
            int myLightbarSpeed = FusionLightService.GetLightbarSpeed();
            int myLightbarDirection = FusionLightService.GetLightbarDirection();
            int myLightbarBrightness = FusionLightService.GetLightbarBrightness();

            RgbHelper.writeFusionLightEffect2RegistryLightbar("lightbar" + ((FusionLightbarEffect)FusionLightService.myLightbarType).ToString("g"), myLightbarColor + "|" + myLightbarBrightness + "|" + myLightbarSpeed + "|" + myLightbarDirection);



        }

        /// <summary>
        /// Saves the current keyboard and light-bar state into the selected profile through
        /// updateProfileXml.
        /// </summary>
        private void SetApplyProfile()
        {
            updateProfileXml();

        }

        private void SetDefaultProfile()
        {


            changeLedType_ProfileNewDefault();
        }

        /// <summary>
        /// Reloads the selected profile's keyboard and light-bar effect, using the combined loader
        /// whatever the keyboard type, and skips the load when no profile id is stored. It then
        /// refreshes position and brightness with the shared type table, persists both keyboard and
        /// light-bar settings, and broadcasts UpdateProfielTypeGenTheme_Return.
        /// </summary>
        private void SetResetProfile()
        {
            //load selected profile led type & brighness


            string myProfileID = RgbHelper.readCurrentProfileOfRegistry();
            if (myProfileID != string.Empty)
            {
                Helpers.LoadProfileLightEffectZoneRgb_KbLightbar(Convert.ToInt32(myProfileID));
            }


            int myType = FusionLightService.GetLightTypeZoneRgb();
            switch (myType)
            {
                case 1: _ledIndex = 3; break;
                case 2: _ledIndex = 4; break;
                case 3: _ledIndex = 5; break;
                case 4: _ledIndex = 6; break;
                case 5: _ledIndex = 0; break;
                case 6: _ledIndex = 1; break;
                case 7: _ledIndex = 2; break;
                case 9: _ledIndex = 7; break;
                default: break;
            }
            _ledBrightness = (FusionLightService.GetFusionBrightness());

            OnPropertyChange("LedIndex");
            OnPropertyChange("LedBrightness");

            ShowHideOptionUi();

            //special : reset both KB and Lightbar
            RgbHelper.writeFusionLightEffect2RegistryZoneRgb();//Kb
            UpdateLightbarSettingsOfRegistry();

            FusionEventAggregator.BroadCast(((int)MessengeEvent.UpdateProfielTypeGenTheme_Return).ToString(), null);

        }

        /// <summary>
        /// Closes the name editor without saving and broadcasts CancelEditProfileName.
        /// </summary>
        private void SetProfileCancel()
        {
            _advancedFormatEditProfile = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatEditProfile");

            FusionEventAggregator.BroadCast(((int)MessengeEvent.CancelEditProfileName).ToString());

        }



        /// <summary>
        /// Applies red (code 1, RGB 255/0/0). Light bar only: the light bar is resent in red and
        /// the method returns without persisting. Custom zone effect with the light bar off: only
        /// the selected zone is recoloured. Keyboard selected: the colour code is stored, and with
        /// both flags on the effect is sent with synch 2 and a light-bar follow-up is scheduled.
        /// Neither flag with a non-Custom effect: the colour is stored and the zone effect
        /// re-applied. The other colour commands follow the same structure.
        /// </summary>
        private void SetRedColor()
        {
            bool isZoneXChange = false;
            // The both-selected case is left empty on purpose so it falls through to the
            // _isCheckedKeyboard branch below with isZoneXChange still false.
            if (_isCheckedKeyboard && _isCheckedLightBar)
            {
            }
            else if (!_isCheckedKeyboard && _isCheckedLightBar)
            {
                int myLED = (int)FusionLightService.myLightbarType;
                int myColor = 1;
                Console.WriteLine("--- set red ---" + myLED.ToString() + "|" + myColor.ToString());

                FusionLightService.SetLightEffect_LightBar_100((byte)myLED, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, 0);
                return;
            }
            else if (_isCheckedKeyboard && !_isCheckedLightBar)
            {
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                    isZoneXChange = true;
            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                    isZoneXChange = true;
            }

            if (isZoneXChange)
            {
                FusionService.myZoneRed = 255;
                FusionService.myZoneGreen = 0;
                FusionService.myZoneBlue = 0;
                // The zone number sent is the shared zone index plus two, and the level is half
                // the page brightness with integer division: brightness 100 gives 50 and 55 gives
                // 27.
                FusionLightService.SetZoneColors(((int)FusionService.myZoneRgbIndex) + 2, 255, 0, 0, _ledBrightness / 2);

                // Any zone index other than Left or Center is recorded as the right zone.
                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                    FusionLightService.myZoneLeft = FusionLightColor.Red;
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                    FusionLightService.myZoneCenter = FusionLightColor.Red;
                else
                    FusionLightService.myZoneRight = FusionLightColor.Red;

                RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                return;
            }
            
            else if (_isCheckedKeyboard)
            { 
                FusionLightService.UpdateLightColor(1);

                // With the light bar also selected, the keyboard effect is resent with synch 2.
                // With the keyboard alone, the service rebuilds the effect from its stored state.
                if (_isCheckedLightBar)
                {
                    FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = 1;
                    FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);
                }
                else
                    FusionLightService.UpdateLightEffectZoneRgb();

                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor(1);
                FusionLightService.UpdateLightEffectZoneRgb();
                RgbHelper.writeFusionLightEffect2Registry();
            }



            // Reached with the light bar selected only when both flags are on. The colour is
            // recorded in the service and the light bar follows one second later through
            // OnTickLightbar.
            if (_isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Red;
                _timerLightbar.Start();
            }
        }//red

        /// <summary>
        /// Same flow as the red command with code 2 and RGB 0/255/0 for a Custom zone.
        /// </summary>
        private void SetGreenColor()
        {
            bool isZoneXChange = false;

            if (_isCheckedKeyboard && _isCheckedLightBar)
            {
            }
            else if (!_isCheckedKeyboard && _isCheckedLightBar)
            {
                int myLED = (int)FusionLightService.myLightbarType;
                int myColor = 2;
                Console.WriteLine("--- set green ---" + myLED.ToString() + "|" + myColor.ToString());

                FusionLightService.SetLightEffect_LightBar_100((byte)myLED, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, 0);
                return;
            }
            else if (_isCheckedKeyboard && !_isCheckedLightBar)
            {
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                    isZoneXChange = true;

            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                    isZoneXChange = true;
            }

            if (isZoneXChange)
            {
                FusionService.myZoneRed = 0;
                FusionService.myZoneGreen = 255;
                FusionService.myZoneBlue = 0;
                FusionLightService.SetZoneColors(((int)FusionService.myZoneRgbIndex) + 2, 0, 255, 0, _ledBrightness / 2);

                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                    FusionLightService.myZoneLeft = FusionLightColor.Green;
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                    FusionLightService.myZoneCenter = FusionLightColor.Green;
                else
                    FusionLightService.myZoneRight = FusionLightColor.Green;

                RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                return;
            }

            else if (_isCheckedKeyboard)
            {
                FusionLightService.UpdateLightColor(2);

                if (_isCheckedLightBar)
                {
                    FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = 2;
                    FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);
                }
                else
                    FusionLightService.UpdateLightEffectZoneRgb();

                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor(2);
                FusionLightService.UpdateLightEffectZoneRgb();
                RgbHelper.writeFusionLightEffect2Registry();
            }

            if (_isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Green;
                _timerLightbar.Start();
            }
        }//green

        /// <summary>
        /// Same flow as the red command with code 4 and RGB 0/0/255 for a Custom zone.
        /// </summary>
        private void SetBlueColor()
        {
            bool isZoneXChange = false;

            if (_isCheckedKeyboard && _isCheckedLightBar)
            {
            }
            else if (!_isCheckedKeyboard && _isCheckedLightBar)
            {
                int myLED = (int)FusionLightService.myLightbarType;
                int myColor = 4;

                FusionLightService.SetLightEffect_LightBar_100((byte)myLED, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, 0);
                return;
            }
            else if (_isCheckedKeyboard && !_isCheckedLightBar)
            {
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                    isZoneXChange = true;

            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                    isZoneXChange = true;
            }

            if (isZoneXChange)
            {
                FusionService.myZoneRed = 0;
                FusionService.myZoneGreen = 0;
                FusionService.myZoneBlue = 255;
                FusionLightService.SetZoneColors(((int)FusionService.myZoneRgbIndex) + 2, 0, 0, 255, _ledBrightness / 2);

                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                    FusionLightService.myZoneLeft = FusionLightColor.Blue;
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                    FusionLightService.myZoneCenter = FusionLightColor.Blue;
                else
                    FusionLightService.myZoneRight = FusionLightColor.Blue;

                RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                return;
            }

            else if (_isCheckedKeyboard)
            {
                FusionLightService.UpdateLightColor(4);

                if (_isCheckedLightBar)
                {
                    FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = 4;
                    FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);
                }
                else
                    FusionLightService.UpdateLightEffectZoneRgb();

                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor(4);
                FusionLightService.UpdateLightEffectZoneRgb();
                RgbHelper.writeFusionLightEffect2Registry();
            }

            if (_isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Blue;
                _timerLightbar.Start();
            }
        }//blue

        /// <summary>
        /// Same flow as the red command with code 5 and RGB 255/165/0 for a Custom zone.
        /// </summary>
        private void SetOrangeColor()
        {
            bool isZoneXChange = false;
            if (_isCheckedKeyboard && _isCheckedLightBar)
            {
            }
            else if (!_isCheckedKeyboard && _isCheckedLightBar)
            {
                int myLED = (int)FusionLightService.myLightbarType;
                int myColor = 5;
                FusionLightService.SetLightEffect_LightBar_100((byte)myLED, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, 0);
                return;
            }
            else if (_isCheckedKeyboard && !_isCheckedLightBar)
            {
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                    isZoneXChange = true;

            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                    isZoneXChange = true;
            }

            if (isZoneXChange)
            {
                FusionService.myZoneRed = 255;
                FusionService.myZoneGreen = 165;
                FusionService.myZoneBlue = 0;
                FusionLightService.SetZoneColors(((int)FusionService.myZoneRgbIndex) + 2, 255, 165, 0, _ledBrightness / 2);

                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                    FusionLightService.myZoneLeft = FusionLightColor.Orange;
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                    FusionLightService.myZoneCenter = FusionLightColor.Orange;
                else
                    FusionLightService.myZoneRight = FusionLightColor.Orange;

                RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                return;
            }

            else if (_isCheckedKeyboard)
            {
                FusionLightService.UpdateLightColor(5);

                if (_isCheckedLightBar)
                {
                    FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = 5;
                    FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);
                }
                else
                    FusionLightService.UpdateLightEffectZoneRgb();

                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor(5);
                FusionLightService.UpdateLightEffectZoneRgb();
                RgbHelper.writeFusionLightEffect2Registry();
            }

            if (_isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Orange;
                _timerLightbar.Start();
            }
        }//orange

        /// <summary>
        /// Same flow as the red command with code 3 and RGB 255/255/0 for a Custom zone.
        /// </summary>
        private void SetYellowColor()
        {
            bool isZoneXChange = false;
            if (_isCheckedKeyboard && _isCheckedLightBar)
            {
            }
            else if (!_isCheckedKeyboard && _isCheckedLightBar)
            {
                int myLED = (int)FusionLightService.myLightbarType;
                int myColor = 3;
                FusionLightService.SetLightEffect_LightBar_100((byte)myLED, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, 0);
                return;
            }
            else if (_isCheckedKeyboard && !_isCheckedLightBar)
            {
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                    isZoneXChange = true;

            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                    isZoneXChange = true;
            }

            if (isZoneXChange)
            {
                FusionService.myZoneRed = 255;
                FusionService.myZoneGreen = 255;
                FusionService.myZoneBlue = 0;
                FusionLightService.SetZoneColors(((int)FusionService.myZoneRgbIndex) + 2, 255, 255, 0, _ledBrightness / 2);

                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                    FusionLightService.myZoneLeft = FusionLightColor.Yellow;
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                    FusionLightService.myZoneCenter = FusionLightColor.Yellow;
                else
                    FusionLightService.myZoneRight = FusionLightColor.Yellow;

                RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                return;
            }

            else if (_isCheckedKeyboard)
            {
                FusionLightService.UpdateLightColor(3);

                if (_isCheckedLightBar)
                {
                    FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = 3;
                    FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);
                }
                else
                    FusionLightService.UpdateLightEffectZoneRgb();

                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor(3);
                FusionLightService.UpdateLightEffectZoneRgb();
                RgbHelper.writeFusionLightEffect2Registry();
            }

            if (_isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Yellow;
                _timerLightbar.Start();
            }
        }

        /// <summary>
        /// Same flow as the red command with code 6 and RGB 128/0/128 for a Custom zone.
        /// </summary>
        private void SetPurpleColor()
        {
            bool isZoneXChange = false;
            if (_isCheckedKeyboard && _isCheckedLightBar)
            {
            }
            else if (!_isCheckedKeyboard && _isCheckedLightBar)
            {
                int myLED = (int)FusionLightService.myLightbarType;
                int myColor = 6;
                FusionLightService.SetLightEffect_LightBar_100((byte)myLED, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, 0);
                return;
            }
            else if (_isCheckedKeyboard && !_isCheckedLightBar)
            {
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                    isZoneXChange = true;

            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                    isZoneXChange = true;
            }

            if (isZoneXChange)
            {
                FusionService.myZoneRed = 128;
                FusionService.myZoneGreen = 0;
                FusionService.myZoneBlue = 128;
                FusionLightService.SetZoneColors(((int)FusionService.myZoneRgbIndex) + 2, 128, 0, 128, _ledBrightness / 2);

                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                    FusionLightService.myZoneLeft = FusionLightColor.Purple;
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                    FusionLightService.myZoneCenter = FusionLightColor.Purple;
                else
                    FusionLightService.myZoneRight = FusionLightColor.Purple;

                RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                return;
            }

            else if (_isCheckedKeyboard)
            {
                FusionLightService.UpdateLightColor(6);

                if (_isCheckedLightBar)
                {
                    FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = 6;
                    FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);
                }
                else
                    FusionLightService.UpdateLightEffectZoneRgb();

                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor(6);
                FusionLightService.UpdateLightEffectZoneRgb();
                RgbHelper.writeFusionLightEffect2Registry();
            }

            if (_isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Purple;
                _timerLightbar.Start();
            }
        }

        /// <summary>
        /// Same flow as the red command with code 7 and RGB 255/255/255 for a Custom zone. Code 7
        /// is also the value the LedIndex setter and OnTickGeneralLedUi check for Static.
        /// </summary>
        private void SetWhiteColor()
        {
            bool isZoneXChange = false;
            if (_isCheckedKeyboard && _isCheckedLightBar)
            {
            }
            else if (!_isCheckedKeyboard && _isCheckedLightBar)
            {
                int myLED = (int)FusionLightService.myLightbarType;
                int myColor = 7;
                FusionLightService.SetLightEffect_LightBar_100((byte)myLED, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, 0);
                return;
            }
            else if (_isCheckedKeyboard && !_isCheckedLightBar)
            {
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                    isZoneXChange = true;

            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                    isZoneXChange = true;
            }

            if (isZoneXChange)
            {
                FusionService.myZoneRed = 255;
                FusionService.myZoneGreen = 255;
                FusionService.myZoneBlue = 255;
                FusionLightService.SetZoneColors(((int)FusionService.myZoneRgbIndex) + 2, 255, 255, 255, _ledBrightness / 2);

                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                    FusionLightService.myZoneLeft = FusionLightColor.White;
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                    FusionLightService.myZoneCenter = FusionLightColor.White;
                else
                    FusionLightService.myZoneRight = FusionLightColor.White;

                RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                return;
            }

            else if (_isCheckedKeyboard)
            {
                FusionLightService.UpdateLightColor(7);

                if (_isCheckedLightBar)
                {
                    FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = 7;
                    FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);
                }
                else
                    FusionLightService.UpdateLightEffectZoneRgb();

                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor(7);
                FusionLightService.UpdateLightEffectZoneRgb();
                RgbHelper.writeFusionLightEffect2Registry();
            }



            if (_isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.White;
                _timerLightbar.Start();
            }
        }//white

        private void SetBlackColor()
        {
        }

        /// <summary>
        /// Applies the effect at _ledIndex. The effect is selected in the service, its saved
        /// settings are loaded, direction, speed and brightness are refreshed in the UI, the effect
        /// is applied and its type persisted, and panels and colour are updated. A position of -1
        /// skips the device part but still refreshes panels. With both flags on, the synch mode is
        /// derived from the device type and a light-bar follow-up is scheduled.
        /// </summary>
        private void changeLedType()
        {
            if (_ledIndex > -1)
            {
                FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(this._ledIndex);
                RgbHelper.readFusionLightEffectOfRegistry(RgbHelper.getCurrentLightEffectZoneRgb());
                // The device direction is one-based and the UI direction zero-based, so device 1
                // shows as 0.
                _ledDirection = FusionLightService.GetLightDirection() - 1;

                OnPropertyChange("LedDirection");
                _ledSpeed = FusionLightService.GetFusionSpeed();
                OnPropertyChange("LedSpeed");
                _ledBrightness = FusionLightService.GetFusionBrightness();
                OnPropertyChange("LedBrightness");
                // Device directions 1 and 3 map to clock position 0, and any other value maps to
                // 1; for example 2 gives 1.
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

            
                // The effect is sent only after the stored speed, brightness and direction are
                // loaded, so the device receives the saved settings of the new effect.
                FusionLightService.ChangeLightEffectByRegistryZoneRgb();

                RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();

                // Entering Custom resets the shared zone colour to 0/255/0 and sets zones 3, 4 and
                // 5 with SetZoneColorsGen2 at level 50.
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                {
                    FusionService.myZoneRed = 0;
                    FusionService.myZoneGreen = 255;
                    FusionService.myZoneBlue = 0;

                    FusionLightService.SetZoneColorsGen2(3, 50);
                    FusionLightService.SetZoneColorsGen2(4, 50);
                    FusionLightService.SetZoneColorsGen2(5, 50);

                }

            }

            ShowHideOptionUi();


            int myColor = FusionLightService.GetLightColor();
            _ledColor = myColor;
            _ledSynch = 0;

            // Device types 5, 11 and 9 switch to synch 2 with direction 1, and type 12 switches to
            // synch 2 only. For example, position 5 converts to 11 and so forces direction 1.
            if (_isCheckedKeyboard && _isCheckedLightBar)
            {
                int myType = convertLedIndexByUi();
                switch (myType)
                {
                    case 5:
                    case 11:
                    case 9:
                        _ledSynch = 2;
                        _ledDirection = 1;
                        break;

                    case 12:
                        _ledSynch = 2;
                        break;
                    default:
                        break;
                }

                Console.WriteLine("---- my type ----" + myType.ToString());
                _timerLightbar.Start();
            }


        }

        /// <summary>
        /// Sets position and brightness from a profile by field, without sending anything to the
        /// device. Position -1 derives the custom value from FusionLightService.myLightType: Custom
        /// 1, CustomStatusGreen 2, Orange 3, Red 4, Blue 5. Other light types leave the custom
        /// value unchanged, though it is still raised.
        /// </summary>
        public void UpdateProfileEffect(int myType, int myBrightness)
        {
            this._ledIndex = myType;
            this._ledBrightness = myBrightness;
            OnPropertyChange("LedIndex");
            OnPropertyChange("LedBrightness");
            if (myType == -1)
            {
                if (FusionLightService.myLightType == FusionLightEffect.Custom)
                {
                    this._ledCustom = 1;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CustomStatusGreen)
                {
                    this._ledCustom = 2;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CustomStatusOrange)
                {
                    this._ledCustom = 3;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CustomStatusRed)
                {
                    this._ledCustom = 4;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CustomStatusBlue)
                {
                    this._ledCustom = 5;
                }

                OnPropertyChange("LedCustom");
            }

            ShowHideOptionUi();
        }

        /// <summary>
        /// Converts the list position to the device type code used in changeLedType's synch rules,
        /// for example 3 (Static) becomes 7. Any position not in the table, including -1, yields
        /// the default 1.
        /// </summary>
        private int convertLedIndexByUi()
        {
            int myType = 1;

            switch (this._ledIndex)
            {
                case 0: myType = 1; break;
                case 1: myType = 2; break;
                case 2: myType = 3; break;
                case 3: myType = 7; break;
                case 4: myType = 5; break;
                case 5: myType = 11; break;
                case 6: myType = 9; break;
                case 7: myType = 6; break;
                case 8: myType = 8; break;
                case 9: myType = 10; break;
                case 10: myType = 12; break;
                case 11: myType = 13; break;
                default:
                    break;
            }

            return myType;
        }

        /// <summary>
        /// Recomputes which option panels the keyboard effect offers. Everything is first reset to
        /// a baseline (colours shown, speed, direction and custom hidden), then adjusted per device
        /// type, then raised. The zone and brightness panels are settled last from _ledIndex.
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

            _advancedFormatZoneRgb = Visibility.Visible;
            _advancedFormatStaticKb = Visibility.Visible;
            _advancedFormatCustomKb = Visibility.Collapsed;

            _advancedFormatProfile = Visibility.Visible;

            _advancedFormatBlackColor = Visibility.Collapsed;

            _advancedFormatColorPicker = Visibility.Collapsed;

            // Example: type 2 shows colours and speed, type 3 shows speed only, type 5 shows
            // neither, and type 9 shows colours and the zone panel. Codes outside the switch, such
            // as 8, keep the baseline.
            switch (FusionLightService.GetLightTypeZoneRgb())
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
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case 3:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case 4:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case 5:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Collapsed;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case 6:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case 7:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case 9:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Collapsed;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Visible;
                    break;


                default:
                    break;

            }
            // The static-keyboard panel ends up collapsed for every type, whatever the baseline
            // assigned.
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

            // This overrides the zone choice made in the switch above: only position 7 (Custom)
            // shows the zone panel and hides brightness, and every lower position, including -1,
            // shows brightness and hides zones.
            if (_ledIndex < 7)
            {

                _advancedFormatZoneRgb = Visibility.Collapsed;
                _advancedFormatBrightness = Visibility.Visible;
            }
            else
            {
                _advancedFormatZoneRgb = Visibility.Visible;
                _advancedFormatBrightness = Visibility.Collapsed;
            }
            OnPropertyChange("AdvancedFormatZoneRgb");
            OnPropertyChange("AdvancedFormatBrightness");

        }

        /// <summary>
        /// Light-bar counterpart of ShowHideOptionUi for type codes 1 to 7, with the same per-type
        /// table. The zone panel stays collapsed and brightness visible whatever the type. Unknown
        /// types keep the baseline: colours shown, speed hidden.
        /// </summary>
        private void ShowHideOptionUi_Lightbar(int myTypeLightbar)
        {
            _advancedFormatZoneRgb = Visibility.Collapsed;

            _advancedFormatDirection = Visibility.Collapsed;
            _advancedFormatColors = Visibility.Visible;
            _advancedFormatSpeed = Visibility.Collapsed;
            _advancedFormatDirectionClock = Visibility.Collapsed;
            _advancedFormatCustom = Visibility.Collapsed;
            _advancedFormatColorsAllWhite = Visibility.Collapsed;

            _advancedFormatZoneRgb = Visibility.Collapsed;
            _advancedFormatStaticKb = Visibility.Visible;
            _advancedFormatCustomKb = Visibility.Collapsed;

            _advancedFormatProfile = Visibility.Visible;

            _advancedFormatBlackColor = Visibility.Collapsed;

            _advancedFormatColorPicker = Visibility.Collapsed;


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
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case 3:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case 4:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case 5:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Collapsed;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case 6:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case 7:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatZoneRgb = Visibility.Collapsed;
                    break;



                default:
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

            // The editor is changed only when it is not already Visible, so an open rename editor
            // survives this refresh.
            if (_advancedFormatEditProfile != Visibility.Visible)
            {
                _advancedFormatEditProfile = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatEditProfile");

            }

            _advancedFormatCustom = Visibility.Collapsed;
            _advancedFormatCustomIone = Visibility.Collapsed;

            OnPropertyChange("AdvancedFormatCustom");
            OnPropertyChange("AdvancedFormatCustomIone");

            _advancedFormatBrightness = Visibility.Visible;
            OnPropertyChange("AdvancedFormatBrightness");

        }

        /// <summary>
        /// Applies a device report or a control request. A string containing '|' is split, and its
        /// second field is read as hex: characters 4 and 5 select the setting and earlier
        /// characters hold the value. That field needs at least six characters or Substring throws.
        /// The plain text "checkKbLightbar" restores the persisted target flags. Every path returns
        /// the same constant string.
        /// </summary>
        public string GetData(string myData)
        {
            if (myData.IndexOf("|") > -1)
            {
                string[] myList = myData.Split('|');
                string myCodeData = myList[1].Substring(4, 2);

                // Brightness report: characters 2 and 3 hold the value, which is doubled. "003201"
                // gives 0x32 = 50, so brightness 100. This code check is case-sensitive, while the
                // others are lowercased.
                if (myCodeData == "01")//brightness
                {
                    int myBrightness = Convert.ToInt32(myList[1].Substring(2, 2), 16);
                    _ledBrightness = myBrightness*2;
                    OnPropertyChange("LedBrightness");
                    FusionLightService.UpdateLightBrightness(_ledBrightness);
                }
                else if ((myCodeData.ToLower() == "a7") || (myCodeData.ToLower() == "a8"))//speed
                {
                    // Speed report: the device level is inverted to the UI scale as 10 × (11 −
                    // level), so "0300a7" gives 80, level 1 gives 100 and level 10 gives 10.
                    int mySpeed = Convert.ToInt32(myList[1].Substring(0, 2), 16);
                    int convertSpeedByStatic = 50;

                    convertSpeedByStatic = 10 * (11 - mySpeed);

                    _ledSpeed = convertSpeedByStatic;

                    OnPropertyChange("LedSpeed");

                    FusionLightService.UpdateLightSpeed(_ledSpeed);
                }
                else if (myCodeData.ToLower() == "a1")//effect
                {
                    // Effect report: uses the shared type-to-position table without code 9. An
                    // unknown code keeps the current position, but the service and panels are
                    // still updated.
                    int myEffect = Convert.ToInt32(myList[1].Substring(0, 2), 16);

                    switch (myEffect)
                    {
                        case 1: _ledIndex = 3; break;

                        case 2: _ledIndex = 4; break;

                        case 3: _ledIndex = 5; break;

                        case 4: _ledIndex = 6; break;

                        case 5: _ledIndex = 0; break;

                        case 6: _ledIndex = 1; break;

                        case 7: _ledIndex = 2; break;



                        default:
                            break;
                    }

                    OnPropertyChange("LedIndex");

                    FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);

                    ShowHideOptionUi();

                }
                else if (myCodeData.ToLower() == "a3")//color
                {
                    // Colour report: codes 1 to 7 are accepted. Anything else keeps the previous
                    // _ledColor, which is still written to the service.
                    int myColor = Convert.ToInt32(myList[1].Substring(0, 2), 16);
                    switch (myColor)
                    {

                        case 1: _ledColor = 1; break;
                        case 2: _ledColor = 2; break;
                        case 3: _ledColor = 3; break;
                        case 4: _ledColor = 4; break;
                        case 5: _ledColor = 5; break;
                        case 6: _ledColor = 6; break;
                        case 7: _ledColor = 7; break;
                        default:
                            break;
                    }

                    FusionLightService.myColor = (FusionLightColor)_ledColor;
                }
                else if ((myCodeData.ToLower() == "a5") || (myCodeData.ToLower() == "a6"))//brightness
                {
                    // Alternate brightness report with a value scaled by ten, so "0500a5" gives
                    // 50.
                    int myBrightness = Convert.ToInt32(myList[1].Substring(0, 2), 16);
                    _ledBrightness = myBrightness*10;

                    OnPropertyChange("LedBrightness");

                    FusionLightService.UpdateLightBrightness(_ledBrightness);
                }

            }
            else if (myData == "checkKbLightbar")
            {

                // Only stored "1" values set a flag, and they do so through the fields, so the
                // setters' panel changes and registry writes do not run. A "0" leaves the flag as
                // it is.
                string myKb = RgbHelper.readCurrentDataOfRegistry("checkKb");
                if (myKb == "1")
                {
                    _isCheckedKeyboard = true;
                    OnPropertyChange("IsCheckedKeyboard");
                }
                string myLightbar = RgbHelper.readCurrentDataOfRegistry("checkLightbar");
                if (myLightbar == "1")
                {
                    _isCheckedLightBar = true;
                    OnPropertyChange("IsCheckedLightBar");
                }
            }
            return "test";
        }

        /// <summary>
        /// Attaches the brightness and light-type panel used by LedIndex, LedCustom, LedBrightness
        /// and the timers; LedCustom needs it set first.
        /// </summary>
        public void SetGeneralUI(BrightnessLightType_Interface myGeneralUI)
        {
            this.myBrightGeneral = myGeneralUI;
        }

        /// <summary>
        /// Guards setUICulture so localised titles are applied only once per instance.
        /// </summary>
        bool uiCultureInit = false;
        /// <summary>
        /// Rebuilds the effect list with localised names on the first call only. titles must hold
        /// at least 24 entries, because index 23 is read; position 1 becomes "RGB " plus titles[1].
        /// Positions and icons keep the constructor's order.
        /// </summary>
        public void setUICulture(List<string> titles)
        {

            if (uiCultureInit == false){uiCultureInit = true;}
            else  { return;}

            // The selection is parked at -1 while the collection is swapped and then restored.
            // Both steps use the field and a raised name, so the LedIndex setter's device writes
            // are not triggered.
            int myTempIndex = _ledIndex;

                 _ledIndex = -1;
            OnPropertyChange("LedIndex");
            this._ledGroup.Clear();

            this._ledGroup = new ObservableCollection<LedType>
            {
                new LedType{Name = "RGB", PictureIcon = "../Assets/Rgb/default/button_merge.png", PictureIconClick = "../Assets/Rgb/click/button_merge.png", PictureIconHover = "../Assets/Rgb/hover/button_merge.png"},
                new LedType{Name = "RGB " + titles[1], PictureIcon = "../Assets/Rgb/default/button_comet.png", PictureIconClick = "../Assets/Rgb/click/button_comet.png", PictureIconHover = "../Assets/Rgb/hover/button_comet.png"},
                new LedType{Name = titles[23], PictureIcon = "../Assets/Rgb/default/button_curtain.png", PictureIconClick = "../Assets/Rgb/click/button_curtain.png", PictureIconHover="../Assets/Rgb/hover/button_curtain.png"},

                new LedType{Name = titles[0], PictureIcon = "../Assets/Rgb/default/button_STATIC.png", PictureIconClick = "../Assets/Rgb/click/button_STATIC.png", PictureIconHover = "../Assets/Rgb/hover/button_STATIC.png"},
                new LedType{Name = titles[1], PictureIcon = "../Assets/Rgb/default/button_PULSE.png", PictureIconClick = "../Assets/Rgb/click/button_PULSE.png", PictureIconHover = "../Assets/Rgb/hover/button_PULSE.png"},
                new LedType{Name = titles[2], PictureIcon = "../Assets/Rgb/default/button_WAVE.png", PictureIconClick = "../Assets/Rgb/click/button_rainbow.png", PictureIconHover="../Assets/Rgb/hover/button_WAVE.png"},
                new LedType{Name = titles[8], PictureIcon = "../Assets/Rgb/default/button_CYCLE.png", PictureIconClick = "../Assets/Rgb/click/button_CYCLE.png", PictureIconHover = "../Assets/Rgb/hover/button_CYCLE.png"},
                new LedType{Name = titles[12], PictureIcon = "../Assets/Rgb/default/button_firework.png", PictureIconClick = "../Assets/Rgb/click/button_firework.png", PictureIconHover = "../Assets/Rgb/hover/button_firework.png"},
            };

            OnPropertyChange("LedGroup");
            _ledIndex = myTempIndex;
            OnPropertyChange("LedIndex");

            // Broadcasts SetKbLightbarStatus after the list is ready.
            FusionEventAggregator.BroadCast(((int)MessengeEvent.SetKbLightbarStatus).ToString(), null);
        }

        /// <summary>
        /// Reloads the current profile after a profile switch and returns true only when
        /// FusionService.profileChange is non-empty. The profile id must be numeric when present;
        /// an empty id skips loading but still updates the UI. It leaves the mode as Add and shows
        /// the result with brightness 100.
        /// </summary>
        public bool ProfileChangeEvent()
        {
            bool isPassFinish = false;
            FusionService.myProfileMode = ProfileMode.Add;

            if (FusionService.profileChange != string.Empty)
            {
                string myData = RgbHelper.readCurrentProfileOfRegistry();
                if (myData != string.Empty)
                {
                    if (FusionController.myYE == FusionController.YEKeyboard.EC1)
                    {
                        Helpers.LoadProfileLightEffectZoneRgb(Convert.ToInt32(myData));
                    }
                    else
                    {
                        Helpers.LoadProfileLightEffect(Convert.ToInt32(myData));
                    }

                }

                int myType = FusionLightService.GetLightType();
                // Maps FusionLightService.myLightType, not the zone type, to a position. All
                // custom variants map to -1 so UpdateProfileEffect picks the matching custom
                // value, and unlisted types keep the number from GetLightType.
                switch (FusionLightService.myLightType)
                {
                    case FusionLightEffect.Static: myType = 0; break;
                    case FusionLightEffect.Breathing: myType = 1; break;
                    case FusionLightEffect.Wave: myType = 2; break;
                    case FusionLightEffect.Neon: myType = 3; break;
                    case FusionLightEffect.Sunset: myType = 4; break;
                    case FusionLightEffect.SunsetBreathing: myType = 5; break;
                    case FusionLightEffect.SunsetNeon: myType = 6; break;
                    case FusionLightEffect.Cycle: myType = 7; break;
                    case FusionLightEffect.LightBarAwake: myType = 8; break;
                    case FusionLightEffect.AIDynamicLight: myType = 9; break;
                    case FusionLightEffect.Custom:
                    case FusionLightEffect.CustomStatusGreen:
                    case FusionLightEffect.CustomStatusOrange:
                    case FusionLightEffect.CustomStatusRed:
                    case FusionLightEffect.CustomStatusBlue:
                        myType = -1; break;
                    default: break;
                }

                UpdateProfileEffect(myType, 100);
                isPassFinish = true;
            }
            return isPassFinish;
        }

        /// <summary>
        /// Handles import and export for the profile in FusionService.profileName, and returns
        /// false for any other mode. Import tries the synchronised keyboard and light-bar loader
        /// first, falls back to the keyboard-only loader when it returns false, then shows the
        /// effect and clears both targets. Export reads the keyboard effect from the service and
        /// the light bar from the device, and writes each field as a "keyboard|lightbar" pair.
        /// </summary>
        public bool EditProfileEvent()
        {
            bool isPassFinish = false;
            if (FusionService.myProfileMode == ProfileMode.Import)
            {
                if (!Helpers.ImportProfileLightEffectZoneRgb_Gen2_Lightbar_sync(FusionService.profileName))
                {
                    Helpers.ImportProfileLightEffectZoneRgb_Gen2(FusionService.profileName);
                }

                // Converts the imported zone effect to a position: Static 3, Breathing 4, Wave 5,
                // Neon 6, Custom 7, Sunset 0, SunsetBreathing 1, SunsetNeon 2. An unmatched type
                // keeps the numeric code from GetLightTypeZoneRgb.
                int myType = FusionLightService.GetLightTypeZoneRgb();
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Static)
                {
                    myType = 3;
                }
                else if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Breathing)
                {
                    myType = 4;
                }
                else if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Wave)
                {
                    myType = 5;
                }
                else if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Neon)
                {
                    myType = 6;
                }
                else if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                {
                    myType = 7;
                }
                else if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Sunset)
                {
                    myType = 0;
                }
                else if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.SunsetBreathing)
                {
                    myType = 1;
                }
                else if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.SunsetNeon)
                {
                    myType = 2;
                }
                Console.WriteLine("----- my index -----" + myType);
                int myBrightness = FusionLightService.GetFusionBrightness();
                UpdateProfileEffect(myType, myBrightness);


                FusionEventAggregator.BroadCast(((int)MessengeEvent.UpdateProfielTypeGenTheme_Return).ToString(), null);

                // The flags are cleared through their fields and the service mirror is set by
                // hand, so no registry writes happen during an import.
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

                Console.WriteLine("----- my index -----" + myType);
                isPassFinish = true;
            }
            else if (FusionService.myProfileMode == ProfileMode.Export)
            {
                   

                string myEffectType = ((KeyboardModel.FusionLightEffectZoneRgb)FusionLightService.GetLightTypeZoneRgb()).ToString("g");
                int myColor = FusionLightService.GetLightColor();
                int mySpeed = FusionLightService.GetFusionSpeed();
                
                int myBrightness = FusionLightService.GetFusionBrightness();
                int myDirection = FusionLightService.GetLightDirection();

                string mySetZone = string.Empty;

                // Zone colours are exported only when the effect's enum name contains "custom" in
                // any case.
                if (myEffectType.ToLower().Contains("custom"))
                {
                    mySetZone = Helpers.GetZoneRgbColorsSettingGen2();
                }


                // The light bar is queried directly, and bytes 3 to 7 of the response are read
                // after a 500 ms wait that blocks the calling thread.
                FusionController.myIteKeyBoard.GetLightBarEffect();
                System.Threading.Thread.Sleep(500);
                int myTypeLightbar = FusionController.myIteKeyBoard.GetByteInByteArray(3);
                int mySpeedLigbar = FusionController.myIteKeyBoard.GetByteInByteArray(4);
                // The raw brightness byte is doubled to the 0 to 100 scale, so 50 becomes 100.
                int myBrightnessLightbar = FusionController.myIteKeyBoard.GetByteInByteArray(5) * 2;
                int myColorLightbar = FusionController.myIteKeyBoard.GetByteInByteArray(6);
                int myDirectionLightbar = FusionController.myIteKeyBoard.GetByteInByteArray(7);

                // Light-bar speed level 1 maps to 100 and any other level to 10 × (10 − level), so
                // level 4 becomes 60. This differs from the keyboard formula in GetData.
                if (mySpeedLigbar == 1)
                {
                    mySpeedLigbar = 100;
                }
                else
                {
                    mySpeedLigbar = 10 * (10 - mySpeedLigbar);
                }

                // Each argument pairs the keyboard and light-bar value, for example brightness
                // "100|100". The light-bar type is named through the keyboard zone enum.
                Helpers.ExportProfileXml_Kb_Lightbar(FusionService.profileName, myEffectType + "|" + ((KeyboardModel.FusionLightEffectZoneRgb)myTypeLightbar).ToString("g"), myColor.ToString() + "|" + myColorLightbar.ToString(), myBrightness.ToString() + "|" + myBrightnessLightbar.ToString(), mySpeed.ToString() + "|" + mySpeedLigbar.ToString(), myDirection.ToString() + "|" + myDirectionLightbar.ToString(), mySetZone);
                isPassFinish = true;
            }
            return isPassFinish;
        }

        /// <summary>
        /// Lets callers ask whether the shared profile mode is Edit.
        /// </summary>
        public bool checkProfileEditMode()
        {
            if (FusionService.myProfileMode == ProfileMode.Edit)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Renames a profile by id through Helpers.
        /// </summary>
        public void updateProfileName(string id, string name)
        {
            Helpers.UpdateProfileName(id, name);
        }

        /// <summary>
        /// Creates a profile from the current state. WriteProfileXml returns the new index, which
        /// must be numeric. The keyboard part uses this page's brightness, speed and direction
        /// fields, and the light-bar part is read fresh from the service. The new index is stored
        /// as the current profile last, which is how callers such as the ProfileFromMainPage
        /// handler find it.
        /// </summary>
        public void addNewProfile(string myTitle)
        {
            string myProfileIndex = Helpers.WriteProfileXml(myTitle);//write in XML


            string myKBpara = ((int)FusionLightService.myLightTypeZoneRgb).ToString();
            int myColor = FusionLightService.GetLightColor();
            // Refreshes the light-bar state in the service before its type, colour, brightness,
            // speed and direction are read below.
            FusionLightService.GetLightBarEffect();

            int myTypeLightbar = FusionLightService.GetLightbarType();
            int myColorLightbar = FusionLightService.GetLightbarColor();
            int myBrightnessLightbar = FusionLightService.GetLightbarBrightness();
            int mySpeedLightbar = FusionLightService.GetLightbarSpeed();
            int myDirectionLightbar = FusionLightService.GetLightbarDirection();

            string mySetZone = string.Empty;

            // Zone colours are stored only for the Custom keyboard effect; otherwise an empty
            // string is saved.
            if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
            {
                mySetZone = Helpers.GetZoneRgbColorsSettingGen2();
            }

            Helpers.saveCurrentProfileLightEffect_ZoneRgbLightbar(myKBpara + "|" + myTypeLightbar.ToString(), myColor.ToString() + "|" + myColorLightbar.ToString(), _ledBrightness.ToString() + "|" + myBrightnessLightbar.ToString(), _ledSpeed.ToString() + "|" + mySpeedLightbar.ToString(), _ledDirection.ToString() + "|" + myDirectionLightbar.ToString(), mySetZone, System.Convert.ToInt32(myProfileIndex));


            RgbHelper.writeCurrentProfile2Registry(myProfileIndex);//write in registry 

        }

        public bool checkProfileAddMode()
        {
            if (FusionService.myProfileMode == ProfileMode.Add)
            {
                return true;
            }
            return false;
        }

        
        //Ai


        private void OnTickAiLightEffect(object sender, EventArgs e)
        {
            // Handles a deferred AI update. In brightness-only mode the keyboard brightness is
            // updated and its effect resent with synch 0. Otherwise the light bar receives the
            // keyboard's zone type and the service colour.
            _timerAiLightEffect.Stop();
            if (kbBrightnessOnly)
            {
                FusionLightService.UpdateLightBrightness(_ledBrightness);



                FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                int myColor = 0;
                myColor = FusionLightService.GetLightColor();
                FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, 0);

            }
            else
            {

                FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                int myColor = (int)FusionLightService.myColor;

                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, 0);
            }

        }

        /// <summary>
        /// Applies an AI-chosen effect. Type 0 selects Static (position 3), 2 selects position 2,
        /// and any other type is used as the position itself. The effect and brightness are stored,
        /// the UI is refreshed and the type persisted. Only types 0 and 2 send packets: the
        /// keyboard with synch 2, then the light bar with synch 0 using the keyboard's type and
        /// colour.
        /// </summary>
        public void UpdateAiEffect(int myType, int myBrightness)
        {
            if (myType == 0)//I'm static type
            {
                this._ledIndex = 3;
            }
            else if (myType == 2)
            {
                this._ledIndex = 2;
            }
            else
            {
                this._ledIndex = myType;
            }
            FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(this._ledIndex);
            this._ledBrightness = myBrightness;
            this._ledCustom = 0;

            FusionLightService.UpdateLightBrightness(_ledBrightness);

            OnPropertyChange("LedIndex");
            OnPropertyChange("LedCustom");
            OnPropertyChange("LedBrightness");

            ShowHideOptionUi();

            RgbHelper.writeCurrentFusionLightEffectType2Registry();

            if (myType == 0 || myType == 2)
            {
                FusionLightEffectZoneRgb myFLType = FusionLightService.myLightTypeZoneRgb;
                int myColor = 0;
                myColor = FusionLightService.GetLightColor();
                FusionLightService.SetLightEffect_100((byte)myFLType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)2);



                FusionLightEffectZoneRgb myType2 = FusionLightService.myLightTypeZoneRgb;
                int myColor2 = (int)FusionLightService.myColor;
                FusionLightService.SetLightEffect_LightBar_100((byte)myType2, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor2, (byte)_ledDirection, 0);
            }
        }

        /// <summary>
        /// Chooses what OnTickAiLightEffect resends: brightness only, or the full light-bar effect.
        /// </summary>
        bool kbBrightnessOnly=false;
        /// <summary>
        /// AI entry point. Brightness -1 hands off to UpdateEffectSynchAllWave. Type 2 adjusts
        /// brightness alone on keyboard and light bar and returns. Other types convert the
        /// brightness and choose an effect for UpdateAiEffect: type 0 uses position 2 with
        /// direction up, and type 1 uses Static in white.
        /// </summary>
        public void AiBoostKeyboardLedControl(int aiBrightness, int aiType)
        {
            Console.WriteLine("aitype :"+aiType.ToString()+"--" + aiBrightness.ToString());
            if (aiBrightness == -1)
            {
                UpdateEffectSynchAllWave(2, 100);
                return;
            }
            kbBrightnessOnly = false;

            // Brightness-only path: the value is used as given and sent to the keyboard and then
            // the light bar, both with synch 0, keeping their current types and colours.
            if (aiType == 2)
            {
                _ledBrightness = aiBrightness;

                FusionLightbarEffect myType = FusionLightService.myLightbarType;
                int myColor = FusionLightService.GetLightbarColor();

                OnPropertyChange("LedBrightness");

                kbBrightnessOnly = true;

                FusionLightService.UpdateLightBrightness(_ledBrightness);

                FusionLightEffectZoneRgb myTypeSys = FusionLightService.myLightTypeZoneRgb;
                int myColorSys = FusionLightService.GetLightColor();
                FusionLightService.SetLightEffect_100((byte)myTypeSys, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColorSys, (byte)_ledDirection, 0);


                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, 0);
                return;
            }

            int myLedBrightness = 100;
            Console.WriteLine("------- my YE --------" ,((int)FusionController.myYE).ToString());

            // Levels 1 to 9 map inversely to 90 down to 10, and both 0 and 10 give 0. 30, 67 and
            // 100 pass through, as does any other value, for example 45 stays 45.
            switch (aiBrightness)
            {
                case 0: myLedBrightness = 0; break;
                case 1: myLedBrightness = 90; break;
                case 2: myLedBrightness = 80; break;
                case 3: myLedBrightness = 70; break;
                case 4: myLedBrightness = 60; break;
                case 5: myLedBrightness = 50; break;
                case 6: myLedBrightness = 40; break;
                case 7: myLedBrightness = 30; break;
                case 8: myLedBrightness = 20; break;
                case 9: myLedBrightness = 10; break;
                case 10: myLedBrightness = 0; break;

                case 30: myLedBrightness = 30; break;

                case 67: myLedBrightness = 67; break;

                case 100: myLedBrightness = 100; break;

                default: myLedBrightness = aiBrightness; break;
            }

            int myLedType = 0;

            switch (aiType)
            {
                case 0:
                    myLedType = 2;//brighter
                    FusionLightService.myIoneDirection = IoneDirection.up;
                    break;

                case 1:
                    myLedType = 0;

                    FusionLightService.UpdateLightColor(7);
                    FusionLightService.myRed = 255;
                    FusionLightService.myGreen = 255;
                    FusionLightService.myBlue = 255;
                    break;

                case 2:
                    myLedType = GetCurrentLedTypeFromRegistry();
                    FusionLightService.myRed = 255;
                    FusionLightService.myGreen = 66;
                    FusionLightService.myBlue = 0;
                    break;//brighter

                default: break;
            }

            UpdateAiEffect(myLedType, myLedBrightness);
        }

        /// <summary>
        /// Reads the persisted effect name, uppercased, and returns its list position, also setting
        /// the matching type in FusionLightService. An unknown name returns 0 and leaves the
        /// service untouched.
        /// </summary>
        private int GetCurrentLedTypeFromRegistry()
        {
            int myLedType = 0;

            string myData = RgbHelper.readCurrentFusionLightEffectTypeOfRegistry().ToUpper();
            if (myData == "STATIC") { FusionLightService.myLightTypeZoneRgb = FusionLightEffectZoneRgb.Static; myLedType = 3; }
            else if (myData == "BREATHING") { FusionLightService.myLightTypeZoneRgb = FusionLightEffectZoneRgb.Breathing; myLedType = 4; }
            else if (myData == "WAVE") { FusionLightService.myLightTypeZoneRgb = FusionLightEffectZoneRgb.Wave; myLedType = 5; }
            else if (myData == "NEON") { FusionLightService.myLightTypeZoneRgb = FusionLightEffectZoneRgb.Neon; myLedType = 6; }
            else if (myData == "SUNSET") { FusionLightService.myLightTypeZoneRgb = FusionLightEffectZoneRgb.Sunset; myLedType = 0; }
            else if (myData == "SUNSETBREATHING") { FusionLightService.myLightType = FusionLightEffect.AIDynamicLight; myLedType = 1; }
            else if (myData == "SUNSETNEON") { FusionLightService.myLightType = FusionLightEffect.Custom; myLedType = 2; }
            else if (myData == "CUSTOM") { FusionLightService.myLightType = FusionLightEffect.CustomStatusGreen; myLedType = 7; }

            return myLedType;
        }

        /// <summary>
        /// red/green/blue light same time
        /// </summary>
        public void UpdateEffectSynchAllWave2(int myType, int myBrightness)
        {
            // Fields are set directly, so none of the property setters send anything.
            this._ledIndex = myType;
            this._ledBrightness = myBrightness;
            this._ledCustom = 0;


            if (FusionController.myChipSet == FusionController.ChipSet.Gen2)
            {
                int mylevel = 0;

                // Converts brightness to a zone level: 0 gives 0, 1 to 30 gives 24, 31 to 67 gives
                // 32, and above that gives 50. For example, 50 gives 32.
                if (_ledBrightness == 0)
                {
                    mylevel = 0;
                }
                else if (_ledBrightness <= 30)
                {
                    mylevel = 24;
                }
                else if (_ledBrightness <= 67)
                {
                    mylevel = 32;
                }
                else
                {
                    mylevel = 50;
                }

                // With a light bar present, position 5 is selected and a fixed wave (speed 50,
                // brightness 100, colour 1, direction 1, synch 0) is sent to the keyboard and to
                // the light bar.
                if (FusionController.ExistLightBar())
                {
                    this._ledIndex = 5;
                    FusionLightService.UpdateLightBrightness(_ledBrightness);
                    FusionLightService.SetLightEffect_100((int)FusionLightEffectZoneRgb.Wave, 50, 100, 1,1, (byte)0);
                    FusionLightService.SetLightEffect_LightBar_100((int)FusionLightEffectZoneRgb.Wave, 50, 100, 1,1, (byte)0);
                    
                }
                else
                {
                    // Without a light bar, zones 1 to 3 are set directly: all white for type 0, or
                    // red, green and blue for type 2. Other types write no zones.
                    if (myType == 0)
                    {
                        FusionLightService.SetZoneColors(1, 255, 255, 255, mylevel);
                        FusionLightService.SetZoneColors(2, 255, 255, 255, mylevel);
                        FusionLightService.SetZoneColors(3, 255, 255, 255, mylevel);
                    }
                    else if (myType == 2)//full color
                    {
                        FusionLightService.SetZoneColors(1, 255, 0, 0, mylevel);
                        FusionLightService.SetZoneColors(2, 0, 255, 0, mylevel);
                        FusionLightService.SetZoneColors(3, 0, 0, 255, mylevel);

                    }
                }

            }
            else //KbLightbar zone rgb type
            {
                // Non-Gen2 chipsets apply the current position through FusionController instead.
                FusionController.UpdateIoneLightType(_ledIndex);
                FusionController.changeLightEffect_Details((byte)0, "effectName");
            }

            OnPropertyChange("LedIndex");
            OnPropertyChange("LedCustom");
            OnPropertyChange("LedBrightness");

            ShowHideOptionUi();

            RgbHelper.writeCurrentFusionLightEffectType2Registry();


        }




        /// <summary>
        /// normal
        /// </summary>
        public void UpdateEffectSynchAllWave(int myType, int myBrightness)
        {
            // On Gen2 a fixed wave is sent to the keyboard with synch 2, then after a blocking 500
            // ms to the light bar with synch 0. Other chipsets re-apply the current position
            // through FusionController.
            if (FusionController.myChipSet == FusionController.ChipSet.Gen2)
            {
                FusionLightService.SetLightEffect_100((int)FusionLightEffectZoneRgb.Wave, 50, 100, 1, 1, (byte)2);
                System.Threading.Thread.Sleep(500);
                FusionLightService.SetLightEffect_LightBar_100((int)FusionLightEffectZoneRgb.Wave, 50, 100, 1, 1, (byte)0);

            }
            else // KbLightbar types
            {
                FusionController.UpdateIoneLightType(_ledIndex);
                FusionController.changeLightEffect_Details((byte)0, "effectName");

            }
        }

        /// <summary>
        /// Takes the snapshot that afterSynch restores. The keyboard effect is persisted first so
        /// afterSynch can reload it from the registry, and a position of -1 is saved as 0.
        /// </summary>
        public void beforeSynch()
        {

            RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
            if (_ledIndex > -1)//non-AI
            {
                beforeSynchLedIndex = _ledIndex;
            }
            else
            {
                beforeSynchLedIndex = 0;        
            }

            

        // The light bar's type, colour and speed are captured here; afterSynch compares the speed
        // with the reloaded one to pick the SunsetNeon mode.
        beforeSynchLightbarLedType = FusionLightService.GetLightbarType();
        beforeSynchLightbarLedColor = FusionLightService.GetLightbarColor();
        beforeSynchLightbarLedSpeed = FusionLightService.GetLightbarSpeed();
        }

        /// <summary>
        /// Restores the state saved by beforeSynch. The keyboard effect is reloaded from its
        /// persisted settings and re-applied, and the saved light-bar type and colour are then
        /// replayed. Only before any beforeSynch call is beforeSynchLedIndex still -1; in that case
        /// only the LedCustom field is restored, without a notification.
        /// </summary>
        public void afterSynch()
        {
            if (beforeSynchLedIndex > -1)
            {
                this._ledIndex = beforeSynchLedIndex;

                // When the saved light-bar type equals the Custom zone code, the effect is not
                // reselected here; the isForceAfterSynch branches below handle it.
                if (beforeSynchLightbarLedType != (int)FusionLightEffectZoneRgb.Custom)
                {
                    FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(this._ledIndex);
                }

                RgbHelper.readFusionLightEffectOfRegistry(RgbHelper.getCurrentLightEffectZoneRgb());
                _ledDirection = FusionLightService.GetLightDirection() - 1;

                OnPropertyChange("LedDirection");
                _ledSpeed = FusionLightService.GetFusionSpeed();
                OnPropertyChange("LedSpeed");
                _ledBrightness = FusionLightService.GetFusionBrightness();
                OnPropertyChange("LedBrightness");



                // Forced restore: brightness is held at 0 while the effect is re-applied and is
                // restored further down, where the flag is also cleared. A saved Custom type falls
                // back to position 3.
                if (FusionService.isForceAfterSynch)
                {
                    if (beforeSynchLightbarLedType == (int)FusionLightEffectZoneRgb.Custom)
                    {
                        FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(3);
                    }
                    FusionLightService.UpdateLightBrightness(0);
                
                }
                else
                {
                    // Normal restore: a saved Custom type reselects position 7 so its zones can be
                    // reset below.
                    if (beforeSynchLightbarLedType == (int)FusionLightEffectZoneRgb.Custom)
                    {
                        _ledIndex = 7;
                        FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
                    }
                
                }

                // Custom resets the shared zone colour to 0/255/0 and sets zones 3, 4 and 5 at
                // level 50, as changeLedType does.
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                {
                    FusionService.myZoneRed = 0;
                    FusionService.myZoneGreen = 255;
                    FusionService.myZoneBlue = 0;

                    FusionLightService.SetZoneColorsGen2(3, 50);
                    FusionLightService.SetZoneColorsGen2(4, 50);
                    FusionLightService.SetZoneColorsGen2(5, 50);

                }
                else if (beforeSynchLedIndex == 2 && beforeSynchLightbarLedType == (int)FusionLightEffectZoneRgb.SunsetNeon)
                {
                    // SunsetNeon at position 2 is re-applied with mode 2 when the reloaded speed
                    // equals the saved light-bar speed, and with mode 0 otherwise.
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

                // The saved light-bar type and colour are put back into the service before the
                // replay, so later light-bar sends use them.
                FusionLightService.myLightbarType = (FusionLightbarEffect)beforeSynchLightbarLedType;
                FusionLightService.myLightbarColor = (FusionLightColor)beforeSynchLightbarLedColor;

                // The flag is cleared at once by doLightbarAfterSync, and the 500 ms sleep blocks
                // the calling thread before the replay.
                isAfterSynchLightbar = true;
                Thread.Sleep(500);
                doLightbarAfterSync();
            }
            else
            {
                _ledCustom = beforeSynchLedCustomIndex;
            }

        }

        /// <summary>
        /// Replays the saved light-bar type and colour twice, 500 ms apart, with synch 0, using the
        /// keyboard's current speed, brightness and direction.
        /// </summary>
        private void doLightbarAfterSync()
        {
            isAfterSynchLightbar = false;
            int myType = beforeSynchLightbarLedType;
            int myColor = beforeSynchLightbarLedColor;

            FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, 0);
            System.Threading.Thread.Sleep(500);
            FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, 0);


        }

        /// <summary>
        /// Synch mode chosen in changeLedType: 0 by default, 2 for some effects when both targets
        /// are selected.
        /// </summary>
        int _ledSynch = 0;
        /// <summary>
        /// True between afterSynch and the replay; OnTickLightbar also checks it to choose the
        /// replay path.
        /// </summary>
        bool isAfterSynchLightbar = false;

        /// <summary>
        /// Zone 100 routes the red, green and blue values to the light bar and does not use the
        /// level. Any other zone number goes to SetZoneColors with the given level.
        /// </summary>
        public void setSynchZoneColor(int myZone, int myRed, int myGreen, int myBlue, int myBrightLevel)
        {
            if (myZone == 100)//special case only for lightbar
            {
                setSynchLightbar(myRed, myGreen, myBlue);
            }
            else
            {
                FusionLightService.SetZoneColors(myZone, myRed, myGreen, myBlue, myBrightLevel);
            }


        }

        /// <summary>
        /// Sets the light bar to one RGB colour.
        /// </summary>
        public void setSynchLightbar(int rColor, int gColor, int bColor)
        {
            FusionLightService.SetZoneColorsLightBar(rColor, gColor, bColor);

        }

        public void setNewCustomColor(string myRgbNew)
        {
        }

        /// <summary>
        /// Overwrites the current profile with the keyboard and light-bar state, in the same
        /// "keyboard|lightbar" format as addNewProfile. Nothing is saved when no profile id is
        /// stored.
        /// </summary>
        private void updateProfileXml()
        {


            string myProfileID = RgbHelper.readCurrentProfileOfRegistry();


            if (myProfileID != string.Empty)
            {
                // While the rename editor is open the save is skipped, so applying cannot
                // overwrite a profile that is being renamed.
                if (_advancedFormatEditProfile == Visibility.Visible) { return; }

                string myKBpara = ((int)FusionLightService.myLightTypeZoneRgb).ToString();
                int myColor = FusionLightService.GetLightColor();
                FusionLightService.GetLightBarEffect();

                int myTypeLightbar = FusionLightService.GetLightbarType();
                int myColorLightbar = FusionLightService.GetLightbarColor();
                int myBrightnessLightbar = FusionLightService.GetLightbarBrightness();
                int mySpeedLightbar = FusionLightService.GetLightbarSpeed();
                int myDirectionLightbar = FusionLightService.GetLightbarDirection();

                string mySetZone = string.Empty;

                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Custom)
                {
                    mySetZone = Helpers.GetZoneRgbColorsSettingGen2();
                }

                // The profile id from the registry must be numeric for Convert.ToInt32.
                Helpers.saveCurrentProfileLightEffect_ZoneRgbLightbar(myKBpara + "|" + myTypeLightbar.ToString(), myColor.ToString() + "|" + myColorLightbar.ToString(), _ledBrightness.ToString() + "|" + myBrightnessLightbar.ToString(), _ledSpeed.ToString() + "|" + mySpeedLightbar.ToString(), _ledDirection.ToString() + "|" + myDirectionLightbar.ToString(), mySetZone, System.Convert.ToInt32(myProfileID));
                
            }





        }

        /// <summary>
        /// Raises PropertyChanged for the given name, and does nothing when there are no
        /// subscribers. Other classes can call it because it is public.
        /// </summary>
        public void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
