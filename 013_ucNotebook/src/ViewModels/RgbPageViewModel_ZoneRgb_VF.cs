/*
 * Drives a lighting settings page for a keyboard and an optional lightbar. Bindable properties
 * hold the effect list index, brightness, speed, direction and many panel visibilities. Their
 * setters and the color and profile commands turn UI changes into commands through
 * FusionLightService and FusionController, persist them with RgbHelper registry writes, and save
 * profiles through Helpers. Aggregator messages and host calls (GetData, AI, profile and sync
 * methods) load state back, mostly by writing fields and raising PropertyChanged by hand. Most
 * device state is shared through static service fields, one-shot DispatcherTimers delay lightbar
 * and panel updates, and beforeSynch must run before afterSynch.
 */
using KeyboardDomainLogic;
using Helpers = KeyboardDomainLogic.Helpers;
using KeyboardModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using ucNotebook.Global;
using ucNotebook.Model;
using ucNotebook.Service;
using System.Windows.Threading;

namespace ucNotebook.ViewModels
{
    /// <summary>
    /// View model whose two checkbox flags route most color, speed and brightness changes. With
    /// only the lightbar checked, a change goes to SetLightEffect_LightBar_100. With the keyboard
    /// checked, it goes to the zone effect. With both checked, the keyboard command carries action
    /// byte 2 and the lightbar is refreshed a second later through _timerLightbar. Much of the
    /// effect state lives in static FusionLightService and FusionService fields, so other views
    /// read and change the same values this class writes.
    /// </summary>
    public class RgbPageViewModel_ZoneRgb_VF: INotifyPropertyChanged, IRgbViewModel
    {
        /// <summary>
        /// Effect tiles shown in the list; a tile's position is the _ledIndex value. The order here
        /// is 0 RGB, 1 RGB Pulse, 2 RGB Wave, 3 Static, 4 Pulse, 5 Rainbow Wave, 6 Cycle, 7 Custom.
        /// The index mappings in this class and the list rebuilt by setUICulture both depend on
        /// this order.
        /// </summary>
        private ObservableCollection<LedType> _ledGroup = new ObservableCollection<LedType>();
        /// <summary>
        /// One-shot timer started after keyboard-side changes while the lightbar is checked;
        /// OnTickLightbar stops it and resends the lightbar effect about one second later, so the
        /// lightbar follows the keyboard.
        /// </summary>
        private DispatcherTimer _timerLightbar = new DispatcherTimer();
        /// <summary>
        /// Started once by the constructor; three seconds later OnTickGeneralLedUi pushes the light
        /// type and brightness to myBrightGeneral, but only if SetGeneralUI has supplied it by
        /// then.
        /// </summary>
        private DispatcherTimer _timerGeneralInitLedUi = new DispatcherTimer();
        /// <summary>
        /// Handled by OnTickChangeLightBarBrightness, which stops the timer and resends the
        /// lightbar effect with the current speed and brightness one second after a start.
        /// </summary>
        private DispatcherTimer _timerChangeLightBarBrightness = new DispatcherTimer();
        /// <summary>
        /// Handled by OnTickAiLightEffect after one second; the kbBrightnessOnly flag decides
        /// whether that tick updates the keyboard or the lightbar.
        /// </summary>
        private DispatcherTimer _timerAiLightEffect = new DispatcherTimer();
        /// <summary>
        /// Handled by OnTickImport three seconds after a start; the tick puts the panels back to
        /// the keyboard view and selects list index 3.
        /// </summary>
        private DispatcherTimer _timerImport = new DispatcherTimer();
        /// <summary>
        /// Selected position in LedGroup; -1 means no tile is selected, either because a custom
        /// slot is active or while setUICulture swaps the list. Many paths write this field
        /// directly and raise LedIndex by hand, so the setter's device commands only run for real
        /// UI selections.
        /// </summary>
        private int _ledIndex = 0;
        /// <summary>
        /// Keyboard brightness as shown in the UI. The constructor rounds the stored value down to
        /// a multiple of 10, while message, reset and sync loaders copy the service value as it is.
        /// </summary>
        private int _ledBrightness = 0;
        /// <summary>
        /// Keyboard speed; every lightbar command built in this class also takes its speed from
        /// here.
        /// </summary>
        private int _ledSpeed = 0;
        /// <summary>
        /// Zero-based UI direction. changeLedType stores GetLightDirection() minus 1, and the ITE
        /// path of LedDirection adds 1 back, so hardware direction 2 appears here as 1.
        /// </summary>
        private int _ledDirection;
        /// <summary>
        /// Two-state direction toggle. changeLedType derives 0 from hardware directions 1 and 3 and
        /// 1 from any other direction. The setter writes it back as direction 1 or 2 on ITE, or as
        /// 4 or 5 on other chipsets.
        /// </summary>
        private int _ledDirectionClock;
        /// <summary>
        /// Keyboard color code used in combined keyboard-and-lightbar commands. The color setters
        /// write 1 red, 2 green, 3 yellow, 4 blue, 5 orange, 6 purple and 7 white.
        /// </summary>
        private int _ledColor = 1;
        /// <summary>
        /// Custom slot number 1 to 5, or 0 when none is active; a positive value pushed through the
        /// setter forces _ledIndex to -1.
        /// </summary>
        private int _ledCustom = 0;

        /// <summary>
        /// Snapshot of _ledIndex taken by beforeSynch, which stores -1 as 0. While it stays -1,
        /// afterSynch restores the custom slot instead of an effect.
        /// </summary>
        private int beforeSynchLedIndex = -1;
        /// <summary>
        /// Custom slot that afterSynch writes back in its fallback branch, when no effect index was
        /// snapshotted.
        /// </summary>
        private int beforeSynchLedCustomIndex = -1;
        /// <summary>
        /// Lightbar type, speed and color captured by beforeSynch, then replayed by afterSynch,
        /// doLightbarAfterSync and OnTickLightbar. These initial values only matter if afterSynch
        /// runs without a preceding beforeSynch.
        /// </summary>
        private int beforeSynchLightbarLedType = 1;
        private int beforeSynchLightbarLedSpeed = 100;
        private int beforeSynchLightbarLedColor = 1;
        private int BeforeSynchLightbarLedBrightness = 100;

        /// <summary>
        /// Lightbar checkbox. Together with _isCheckedKeyboard it selects the target device for
        /// color, speed and brightness changes, and its setter persists it under the registry key
        /// checkLightbar.
        /// </summary>
        private bool _isCheckedLightBar;
        /// <summary>
        /// Keyboard checkbox; the setter mirrors it into FusionService.bIsCheckedZoneRgbKb and
        /// persists it under checkKb.
        /// </summary>
        private bool _isCheckedKeyboard;
        /// <summary>
        /// Bound flags that OnMessageReceived sets to true when the profile editor opens, so the
        /// name box takes focus and selects its text.
        /// </summary>
        private bool _isSelectText;
        private bool _isFocusText;

        /// <summary>
        /// Text of the profile-name editor. SetProfileOk reads its Length, so it must hold a
        /// string, not null, whenever ProfileOkCommand runs.
        /// </summary>
        private string _editProfileName;

        /// <summary>
        /// Backing fields for the AdvancedFormat* panel properties. Most code here sets the field
        /// and raises the property name itself, so a field change without a matching
        /// OnPropertyChange call is not seen by the view.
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
        /// Keeps the ExistLightbar broadcast in IsCheckedLightBar to the first real change of that
        /// checkbox in this instance.
        /// </summary>
        private bool isInitLightbar = false;

        /// <summary>
        /// Front-end callback passed to the constructor. The LedIndex setter calls GetData on it
        /// without a null check, so it must be supplied.
        /// </summary>
        IGetSetData myFontView;
        /// <summary>
        /// General brightness and light-type panel, set through SetGeneralUI after construction;
        /// most callers test it for null because it may still be missing when they run.
        /// </summary>
        public BrightnessLightType_Interface myBrightGeneral;

        /// <summary>
        /// Set by afterSynch just before doLightbarAfterSync clears it again. A lightbar tick that
        /// sees it true resends the saved pre-sync lightbar type and color instead of the current
        /// ones.
        /// </summary>
        private bool isAfterSynchLightbar = false;
        /// <summary>
        /// Set by changeLedType to 2 when both devices are checked and the selected effect converts
        /// to Breathing, Wave, Neon or DTS, and to 0 otherwise.
        /// </summary>
        private int _ledSynch = 0;


        /// <summary>
        /// Focus-and-select flag for the profile name box; raises a change only when the value
        /// actually differs.
        /// </summary>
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
        /// Unlike the other properties here, this setter raises a change even when the new text
        /// equals the old one.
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
        /// Selecting an effect tile: changeLedType loads and applies the stored settings for the
        /// new index, then the custom slot is cleared and the general panel gets a light-type code.
        /// </summary>
        public int LedIndex
        {
            get
            {
                return _ledIndex;
            }
            set
            {
                if (_ledIndex != value)
                {
                    _ledIndex = value;
                    OnPropertyChange("LedIndex");
                    // Runs first so that speed, brightness and direction for the new index are
                    // loaded. changeLedType raises those properties from fields, so the LedSpeed
                    // and LedBrightness setters and their commands do not fire.
                    changeLedType();
                    // Written through the field, not the LedCustom setter, so _ledIndex is not
                    // pushed back to -1.
                    _ledCustom = 0;
                    OnPropertyChange("LedCustom");

                    // Light-type code for the general panel: index 2 gives 0; index 3 gives 1 when
                    // the keyboard color code is 7 (the code SetWhiteColor writes) and 2
                    // otherwise; any other index gives 2. For example, picking Static (3) with
                    // color code 4 sends type 2.
                    int myType = 0;
                    if (_ledIndex == 2)
                    {
                        myType = 0;
                    }
                    else if (_ledIndex == 3)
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
                    {
                        myType = 2;
                    }
                    // The general panel may not be registered yet; the sync is skipped in that
                    // case and happens later through OnTickGeneralLedUi or another update.
                    if (myBrightGeneral != null)
                    {
                        myBrightGeneral.SynchLightTypeUi(myType);
                        myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                    }

                    // Tells the front end the list lost focus; the string it returns is ignored.
                    myFontView.GetData("ListBoxLostFocus");
                }
            }
        }


        /// <summary>
        /// Choosing a custom slot: a positive value deselects the effect list by storing -1 and
        /// tells the general panel type 2 with the current brightness. A value of 0 or less only
        /// updates the field. This path calls myBrightGeneral without a null check, so SetGeneralUI
        /// must already have run when a positive value arrives.
        /// </summary>
        public int LedCustom
        {
            get
            {
                return _ledCustom;
            }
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
        /// Brightness goes to the lightbar alone when only the lightbar box is checked. Otherwise
        /// the keyboard is updated, persisted and synced to the general panel, and a checked
        /// lightbar follows one timer tick later. The byte casts pass values 0 to 255 unchanged.
        /// </summary>
        public int LedBrightness
        {
            get
            {
                return _ledBrightness;
            }
            set
            {
                if (_ledBrightness != value)
                {
                    _ledBrightness = value;
                    OnPropertyChange("LedBrightness");
                    // Lightbar only: resend the current lightbar type and color with the new
                    // brightness, keeping speed and direction, then broadcast action 11 with no
                    // data.
                    if (!_isCheckedKeyboard && _isCheckedLightBar)
                    {
                        FusionLightbarEffect lightbarType = FusionLightService.myLightbarType;
                        int getLightBarColor = FusionLightService.GetLightbarColor();
                        FusionLightService.SetLightEffect_LightBar_100((byte)lightbarType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)getLightBarColor, (byte)_ledDirection, (byte)0);
                        int myAction_ChangeBrightness = 11;
                        FusionEventAggregator.BroadCast(myAction_ChangeBrightness.ToString(), null, null);
                    }
                    else
                    {
                        // Keyboard path: the service stores the brightness first, so the color
                        // read, the effect command and the registry write below all see the new
                        // value.
                        FusionLightService.UpdateLightBrightness(_ledBrightness);
                        int myEffectType = (int)FusionLightService.myLightTypeZoneRgb;
                        int myKbAction = 0;
                        int myColor = FusionLightService.GetLightColor();
                        // Action byte 2 is sent only when both boxes are checked; keyboard-only
                        // and neither-checked send 0.
                        if (_isCheckedKeyboard && _isCheckedLightBar)
                        {
                            myKbAction = 2;
                        }
                        // For this zone effect no effect command is sent. Instead the shared zone
                        // RGB stash is reset to 0,255,0 and the left, center and right zone colors
                        // to red, green and blue before the registry write below.
                        if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash)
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
                            FusionLightService.SetLightEffect_100((byte)myEffectType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)myKbAction);
                        }
                        // The zone effect state is persisted on both branches of the Flash test.
                        RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                        if (myBrightGeneral != null)
                        {
                            myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                        }

                        // With the lightbar also checked, the new brightness reaches it about one
                        // second later through OnTickLightbar.
                        if (_isCheckedLightBar)
                        {
                            this._timerLightbar.Start();

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same routing as LedBrightness. Lightbar-only sends one lightbar command. Otherwise the
        /// keyboard speed is stored, the effect is resent unless it is Flash, the state is
        /// persisted and a checked lightbar follows through the timer. Speed changes broadcast
        /// nothing and do not sync the general panel.
        /// </summary>
        public int LedSpeed
        {
            get
            {
                return _ledSpeed;
            }
            set
            {
                if (_ledSpeed != value)
                {
                    _ledSpeed = value;
                    OnPropertyChange("LedSpeed");
                    // Lightbar only: current lightbar type and color, with the new speed and the
                    // keyboard's brightness and direction.
                    if (!_isCheckedKeyboard && _isCheckedLightBar)
                    {
                        FusionLightbarEffect lightbarType = FusionLightService.myLightbarType;
                        int getLightBarColor = FusionLightService.GetLightbarColor();
                        FusionLightService.SetLightEffect_LightBar_100((byte)lightbarType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)getLightBarColor, (byte)_ledDirection, (byte)0);
                    }
                    else
                    {
                        FusionLightService.UpdateLightSpeed(_ledSpeed);
                        int myEffectTypeIte = (int)FusionLightService.myLightTypeZoneRgb;
                        int myKbAction = 0;
                        int myColor = FusionLightService.GetLightColor();
                        if (_isCheckedKeyboard && _isCheckedLightBar)
                        {
                            myKbAction = 2;
                        }
                        // For Flash only the stored speed and the registry change; no effect
                        // command is built here.
                        if (FusionLightService.myLightTypeZoneRgb != FusionLightEffectZoneRgb.Flash)
                        {
                            FusionLightService.SetLightEffect_100((byte)myEffectTypeIte, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)myKbAction);
                        }
                        RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                       
                        // The lightbar picks up the new speed on the next OnTickLightbar.
                        if (_isCheckedLightBar)
                        {
                            this._timerLightbar.Start();
                        }
                    }  
                }
            }
        }

        /// <summary>
        /// ITE chipsets store the zero-based UI value plus 1 as myIteDirection, send the effect
        /// with that direction and action byte 0, and save the effect record. Other chipsets hand
        /// the zero-based value to FusionController and write the Ione record. Example: UI value 1
        /// on ITE sends direction 2.
        /// </summary>
        public int LedDirection
        {
            get
            {
                return _ledDirection;
            }
            set
            {
                if (_ledDirection != value)
                {
                    _ledDirection = value;
                    OnPropertyChange("LedDirection");
                    if (FusionController.myChipSet == FusionController.ChipSet.ITE)
                    {
                        FusionLightService.myIteDirection = (byte)(_ledDirection + 1);
                        FusionLightEffectZoneRgb myEffectType = FusionLightService.myLightTypeZoneRgb;
                        int mykb = 0;
                        int myColor = FusionLightService.GetLightColor();
                        FusionLightService.SetLightEffect_100((byte)myEffectType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)(_ledDirection + 1), (byte)mykb);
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
        /// Maps the two-state toggle to a hardware direction. Toggle 0 becomes direction 1 on ITE
        /// or 4 elsewhere, and any other value becomes 2 or 5. On ITE the service re-sends the
        /// effect from its own stored state instead of building a command here.
        /// </summary>
        public int LedDirectionClock
        {
            get
            {
                return _ledDirectionClock;
            }
            set
            {
                if (_ledDirectionClock != value)
                {
                    _ledDirectionClock = value;
                    OnPropertyChange("LedDirectionClock");
                    if (FusionController.myChipSet == FusionController.ChipSet.ITE)
                    {
                        // Any non-zero toggle value counts as the second direction.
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
        }

        /// <summary>
        /// Representative of the panel visibility properties below: each setter raises a change
        /// only when the value differs, while most of this class writes the backing field and
        /// raises the name directly.
        /// </summary>
        public Visibility AdvancedFormatLed
        {
            get
            {
                return _advancedFormatLed;
            }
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
            get
            {
                return _advancedFormatLedLightbar;
            }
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
            get
            {
                return _advancedFormatLedLightbarZoneRgb;
            }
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
            get
            {
                return _advancedFormatColorPicker;
            }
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
            get
            {
                return _advancedFormatZoneRgb;
            }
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
            get
            {
                return _advancedFormatEditProfile;
            }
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
            get
            {
                return _advancedFormatCustomIone;
            }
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
            get
            {
                return _advancedFormatCustomKb;
            }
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
            get
            {
                return _advancedFormatBlackColor;
            }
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
            get
            {
                return _advancedFormatColorsAllWhite;
            }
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
            get
            {
                return _advancedFormatKbVE;
            }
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
            get
            {
                return _advancedFormatDirectionClock;
            }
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
            get
            {
                return _advancedFormatColors;
            }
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
            get
            {
                return _advancedFormatSpeed;
            }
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
            get
            {
                return _advancedFormatDirection;
            }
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
            get
            {
                return _advancedFormatCustom;
            }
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
            get
            {
                return _advancedFormatProfile;
            }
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
            get
            {
                return _advancedFormatBrightness;
            }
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
            get
            {
                return _advancedFormatStaticKb;
            }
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
            get
            {
                return _advancedFormatKbVF;
            }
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
            get
            {
                return _advancedFormatKbVFZoneX5;
            }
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
            get
            {
                return _advancedFormatX5LX7LVFLightbar;
            }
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
        /// Lightbar checkbox. The panels are rearranged; lightbar-only mode shows the lightbar
        /// option set for the current lightbar type and broadcasts LightbarOnly. checkLightbar is
        /// written to the registry on every set, even when the value did not change.
        /// </summary>
        public bool IsCheckedLightBar
        {
            get
            {
                return _isCheckedLightBar;
            }
            set
            {
                if (_isCheckedLightBar != value)
                {
                    _isCheckedLightBar = value;

                    // The ExistLightbar broadcast goes out once per instance, on the first real
                    // change of this box.
                    if (!isInitLightbar)
                    {
                        isInitLightbar = true;
                        int myAction = (int)RgbStaticClass.FusionEventAction.ExistLightbar;
                        FusionEventAggregator.BroadCast(myAction.ToString(), null, null);
                    }

                    if (_isCheckedLightBar)
                    {
                        Console.WriteLine("--- LightBar is check : true");
                        // Both boxes checked: hide the zone picker and show brightness. The Led
                        // and Custom values set here are replaced by the shared assignments just
                        // after this if/else.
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
                            // Lightbar only: the option panels follow the lightbar's current type
                            // through ShowHideOptionUi_Lightbar; type 3, for instance, shows speed
                            // and hides colors.
                            _advancedFormatLed = Visibility.Collapsed;
                            _advancedFormatCustom = Visibility.Collapsed;
                            int mLightbarType = FusionLightService.GetLightbarType();
                            ShowHideOptionUi_Lightbar(mLightbarType);

                            // Broadcasts LightbarOnly with no data after the lightbar panels are
                            // set.
                            int myAction = (int)RgbStaticClass.FusionEventAction.LightbarOnly;
                            FusionEventAggregator.BroadCast(myAction.ToString(), null, null);
                        }
                        // These assignments apply to both checked cases: the combined
                        // zone/lightbar panel is shown and the keyboard, lightbar and custom
                        // panels are hidden, so AdvancedFormatLed ends Collapsed even with the
                        // keyboard checked.
                        _advancedFormatLedLightbar = Visibility.Collapsed;
                        _advancedFormatLedLightbarZoneRgb = Visibility.Visible;
                        _advancedFormatLed = Visibility.Collapsed;
                        _advancedFormatCustom = Visibility.Collapsed;

                    }
                    else
                    {
                        Console.WriteLine("--- LightBar is check : flase");
                        // Unchecked: back to the keyboard panel, with the option panels recomputed
                        // from the keyboard's current zone effect.
                        _advancedFormatLedLightbarZoneRgb = Visibility.Collapsed;
                        _advancedFormatCustom = Visibility.Collapsed;
                        _advancedFormatLedLightbar = Visibility.Collapsed;
                        _advancedFormatLed = Visibility.Visible;
                        ShowHideOptionUi();
                    }
                    // Raised after all fields are set, so bindings read a consistent panel state.
                    OnPropertyChange("IsCheckedLightBar");
                    OnPropertyChange("AdvancedFormatLed");
                    OnPropertyChange("AdvancedFormatLedLightbar");
                    OnPropertyChange("AdvancedFormatCustom");
                    OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
                    // Direction options are hidden after every real change of this box.
                    _advancedFormatDirection = Visibility.Collapsed;
                    if (_isCheckedLightBar && !_isCheckedKeyboard)
                    {
                        int mLightbarType = FusionLightService.GetLightbarType();
                    }
                    OnPropertyChange("AdvancedFormatDirection");
                }
                // Runs outside the change test, so repeated sets of the same value still rewrite
                // the registry entry.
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
        /// Mirrors the keyboard box into FusionService.bIsCheckedZoneRgbKb for shared code, then
        /// sets the panels for the four checkbox combinations. Unlike IsCheckedLightBar it neither
        /// recomputes option panels nor broadcasts. checkKb is written to the registry on every
        /// set.
        /// </summary>
        public bool IsCheckedKeyboard
        {
            get
            {
                return _isCheckedKeyboard;
            }
            set
            {
                if (_isCheckedKeyboard != value)
                {
                    _isCheckedKeyboard = value;
                    FusionService.bIsCheckedZoneRgbKb = _isCheckedKeyboard;
                    OnPropertyChange("IsCheckedKeyboard");


                    // Both checked: combined panel shown, lightbar and custom panels hidden;
                    // AdvancedFormatLed keeps whatever value it already had.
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
                        // Lightbar only: combined panel shown, keyboard and custom panels hidden;
                        // AdvancedFormatLedLightbar keeps its value.
                        _advancedFormatLedLightbarZoneRgb = Visibility.Visible;
                        _advancedFormatLed = Visibility.Collapsed;
                        _advancedFormatCustom = Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");
                    }
                    else if (!_isCheckedLightBar && !_isCheckedKeyboard)
                    {
                        // Lightbar unchecked, here and in the next case: the keyboard panel is
                        // shown and the combined panel stays as it was.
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
                    // Direction options are hidden after every real change, as in
                    // IsCheckedLightBar.
                    _advancedFormatDirection = Visibility.Collapsed;
                    if (_isCheckedLightBar && !_isCheckedKeyboard)
                    {
                        int mLightbarType = FusionLightService.GetLightbarType();
                    }
                    OnPropertyChange("AdvancedFormatDirection");
                }
                // Written on every set, including sets that leave the value unchanged.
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

        /// <summary>
        /// setUICulture replaces the whole collection by field and raises LedGroup itself, so this
        /// setter is not needed for that path.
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
        /// Color commands run the Set*Color methods and profile commands run SetProfileOk,
        /// SetProfileCancel, SetApplyProfile, SetDefaultProfile and SetResetProfile; all are
        /// created in the constructor and never replaced.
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
        /// Builds the default list and panel layout, wires the commands, reads the stored zone
        /// effect to choose the list index, then wires the timers and the aggregator subscription.
        /// myFront is stored first because the LedIndex setter calls it. The general-UI timer is
        /// the only timer started here.
        /// </summary>
        public RgbPageViewModel_ZoneRgb_VF(IGetSetData myFront)
        {
            myFontView = myFront;
           // English tile names; setUICulture later swaps in localized ones in the same order.
           _ledGroup = new ObservableCollection<LedType>()
            {
                new LedType(){Name="RGB",PictureIcon = "../Assets/Rgb/default/button_merge.png",PictureIconClick = "../Assets/Rgb/click/button_merge.png",PictureIconHover = "../Assets/Rgb/hover/button_merge.png"},
                new LedType(){Name="RGB Pulse",PictureIcon = "../Assets/Rgb/default/button_comet.png",PictureIconClick = "../Assets/Rgb/click/button_comet.png",PictureIconHover = "../Assets/Rgb/hover/button_comet.png"},
                new LedType(){Name="RGB Wave",PictureIcon = "../Assets/Rgb/default/button_curtain.png",PictureIconClick = "../Assets/Rgb/click/button_curtain.png",PictureIconHover = "../Assets/Rgb/hover/button_curtain.png"},
                new LedType(){Name="Static",PictureIcon = "../Assets/Rgb/default/button_STATIC.png",PictureIconClick = "../Assets/Rgb/click/button_STATIC.png",PictureIconHover = "../Assets/Rgb/hover/button_STATIC.png"},
                new LedType(){Name="Pulse",PictureIcon = "../Assets/Rgb/default/button_PULSE.png",PictureIconClick = "../Assets/Rgb/click/button_PULSE.png" ,PictureIconHover = "../Assets/Rgb/hover/button_PULSE.png"},
                new LedType(){Name="Rainbow Wave",PictureIcon = "../Assets/Rgb/default/button_WAVE.png",PictureIconClick = "../Assets/Rgb/click/button_WAVE.png" ,PictureIconHover = "../Assets/Rgb/hover/button_WAVE.png"},
                new LedType(){Name="Cycle",PictureIcon = "../Assets/Rgb/default/button_CYCLE.png",PictureIconClick = "../Assets/Rgb/click/button_CYCLE.png" ,PictureIconHover = "../Assets/Rgb/hover/button_CYCLE.png"},
                new LedType(){Name="Custom",PictureIcon = "../Assets/Rgb/default/button_firework.png",PictureIconClick = "../Assets/Rgb/click/button_firework.png" ,PictureIconHover = "../Assets/Rgb/hover/button_firework.png"}
            };

            // Initial layout: keyboard panel and the VF/X5 zone and lightbar panels visible,
            // everything else collapsed. No handler can be attached to PropertyChanged before the
            // constructor returns, so these raises reach nobody.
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

            // Each command wraps a parameterless method; the second RelayCommand argument is null
            // for all of them.
            RedColorCommand = new RelayCommand(new System.Action(SetRedColor), null);
            GreenColorCommand = new RelayCommand(new System.Action(SetGreenColor), null);
            BlueColorCommand = new RelayCommand(new System.Action(SetBlueColor), null);
            OrangeColorCommand = new RelayCommand(new System.Action(SetOrangeColor), null);
            YellowColorCommand = new RelayCommand(new System.Action(SetYellowColor), null);
            PurpleColorCommand = new RelayCommand(new System.Action(SetPurpleColor), null);
            WhiteColorCommand = new RelayCommand(new System.Action(SetWhiteColor), null);
            BlackColorCommand = new RelayCommand(new System.Action(SetBlackColor), null);
            ProfileOkCommand = new RelayCommand(new System.Action(SetProfileOk), null);
            ProfileCancelCommand = new RelayCommand(new System.Action(SetProfileCancel), null);
            ApplyProfileCommand = new RelayCommand(new System.Action(SetApplyProfile), null);
            DefaultProfileCommand = new RelayCommand(new System.Action(SetDefaultProfile), null);
            ResetProfileCommand = new RelayCommand(new System.Action(SetResetProfile), null);

            // Loads the stored zone effect into the service before its type code is read on the
            // next line.
            FusionLightService.GetLightEffectZoneRgb();
            int myEffectType = FusionLightService.GetLightTypeZoneRgb();
            // Maps the zone effect code to a list position: 1→3, 2→4, 3→5, 4→6, 5→0, 6→1, 7→2,
            // 9→7. Any other code leaves _ledIndex at its initial 0.
            switch (myEffectType)
            {
                case 1:
                    _ledIndex = 3;//static;
                    break;
                case 2:
                    _ledIndex = 4; //"breathing";
                    break;
                case 3:
                    _ledIndex = 5; // "wave";
                    break;
                case 4:
                    _ledIndex = 6;//"neon";
                    break;
                case 5:
                    _ledIndex = 0;//"sunset";
                    break;
                case 6:
                    _ledIndex = 1;//"sunset breathing";
                    break;
                case 7:
                    _ledIndex = 2; //"sunset neon";
                    break;
                case 9:
                    _ledIndex = 7;//"Flash";
                    break;
            }

            // Integer division rounds down to a multiple of 10, for example 47 / 10 * 10 = 40.
            _ledBrightness = FusionLightService.GetFusionBrightness()/10 * 10;
            _ledSpeed = FusionLightService.GetFusionSpeed();
            // Must follow the index mapping, because ShowHideOptionUi picks zone picker versus
            // brightness panel by _ledIndex.
            ShowHideOptionUi();

            // Both boxes start unchecked; GetData("checkKbLightbar") can later restore them from
            // the registry.
            _isCheckedLightBar = false;
            _isCheckedKeyboard = false;
            FusionService.bIsCheckedZoneRgbKb = _isCheckedKeyboard;

            // One-second lightbar refresh, started by color, speed, brightness and effect changes.
            _timerLightbar.Tick += OnTickLightbar;
            _timerLightbar.Interval = TimeSpan.FromSeconds(1);

            // OnMessageReceived handles profile, focus, registry and lightbar messages from other
            // parts of the app.
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;

            // Refreshes the service's lightbar effect state before any lightbar getter is used.
            FusionLightService.GetLightBarEffect();

            _timerChangeLightBarBrightness.Tick += OnTickChangeLightBarBrightness;
            _timerChangeLightBarBrightness.Interval = TimeSpan.FromSeconds(1);

            // Three-second delayed sync of the general panel, started just below.
            _timerGeneralInitLedUi.Tick += OnTickGeneralLedUi;
            _timerGeneralInitLedUi.Interval = TimeSpan.FromSeconds(3);

            _timerAiLightEffect.Tick += OnTickAiLightEffect;
            _timerAiLightEffect.Interval = TimeSpan.FromSeconds(1);

            // OnTickGeneralLedUi runs once, three seconds after construction.
            _timerGeneralInitLedUi.Start();

            _timerImport.Tick += OnTickImport;
            _timerImport.Interval = TimeSpan.FromSeconds(3);
        }

        /// <summary>
        /// One-shot: stops itself, shows the keyboard panel and selects Static (index 3) through
        /// the field, so none of the LedIndex setter's device commands run.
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
        /// One-shot: resends the current lightbar type and color with the keyboard's speed,
        /// brightness and direction.
        /// </summary>
        private void OnTickChangeLightBarBrightness(object sender, EventArgs e)
        {
            _timerChangeLightBarBrightness.Stop();
            FusionLightbarEffect lightbarType = FusionLightService.myLightbarType;
            int getLightBarColor = FusionLightService.GetLightbarColor();
            FusionLightService.SetLightEffect_LightBar_100((byte)lightbarType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)getLightBarColor, (byte)_ledDirection, (byte)0);
        }


        /// <summary>
        /// One-shot sync of the general panel after startup; it does nothing visible if
        /// SetGeneralUI has not been called by then.
        /// </summary>
        private void OnTickGeneralLedUi(object sender, EventArgs e)
        {
            _timerGeneralInitLedUi.Stop();
            int mMyIndex = 0;
            // Index 5 gives type 0; index 3 gives 1 for color code 7 and 2 otherwise; every other
            // index, including -1, gives 2.
            if (_ledIndex == 5)
            {
                mMyIndex = 0;
            }
            else if (_ledIndex == 3)
            {
                if (FusionLightService.GetLightColor() == 7)
                {
                    mMyIndex = 1;
                }
                else
                {
                    mMyIndex = 2;
                }
            }
            else
            {
                mMyIndex = 2;
            }
            if (myBrightGeneral != null)
            {
                myBrightGeneral.SynchLightTypeUi(mMyIndex);
                myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
            }
        }

        /// <summary>
        /// One-shot lightbar refresh that uses the keyboard's speed, brightness and direction.
        /// Thread.Sleep inside it blocks the dispatcher thread for the wait.
        /// </summary>
        private void OnTickLightbar(object sender, EventArgs e)
        {
            _timerLightbar.Stop();
            // After a sync, replay the saved lightbar type and color twice, 500 ms apart, and
            // clear the flag so later ticks use the current lightbar state.
            if (isAfterSynchLightbar)
            {
                isAfterSynchLightbar = false;
                int myType = beforeSynchLightbarLedType;
                int myBright = _ledBrightness;
                int mySpeed = _ledSpeed;
                int myColor = beforeSynchLightbarLedColor;
                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)0);
                Thread.Sleep(500);
                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)0);
            }
            else
            {
                // Normal case: the lightbar type and color currently held by the service.
                FusionLightbarEffect lightbarType = FusionLightService.myLightbarType;
                int getLightBarColor = FusionLightService.GetLightbarColor();
                FusionLightService.SetLightEffect_LightBar_100((byte)lightbarType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)getLightBarColor, (byte)_ledDirection, (byte)0);
            }
        }

        /// <summary>
        /// Dispatches aggregator messages by numeric action code. message must parse as an int, or
        /// Convert.ToInt32 throws. data and data2 are only read for ReadReg and UpdateLightbar.
        /// </summary>
        private void OnMessageReceived(string message, string data, string data2)
        {
            int mAction = Convert.ToInt32(message);
            if (mAction == (int)RgbStaticClass.FusionEventAction.appTitleEditProfile)
            {
                Console.WriteLine("------ edit proflei --------" + FusionService.editProfileName);
                // An empty name leaves the editor closed; a null name would throw on Length.
                if (FusionService.editProfileName.Length < 1)
                {
                    return;
                }
                _advancedFormatEditProfile = Visibility.Visible;
                OnPropertyChange("AdvancedFormatEditProfile");
                Console.WriteLine("----- profile name ---" + FusionService.editProfileName);
                _editProfileName = FusionService.editProfileName;
                OnPropertyChange("EditProfileName");

                // Focus and select-all are set through fields and raised, so the view selects the
                // whole name when the editor appears.
                _isFocusText = true;
                OnPropertyChange("IsFocusText");
                _isSelectText = true;
                OnPropertyChange("IsSelectText");
                
            }
            else if (mAction == (int)RgbStaticClass.FusionEventAction.windowFocus)
            {
                // Window focus runs the import or export step for the current profile mode.
                EditProfileEvent();
            }
            else if (mAction == (int)RgbStaticClass.FusionEventAction.windowFocusImport)
            {
                // Import focus goes through the same handler as ordinary window focus.
                EditProfileEvent();
            }
            else if (mAction == (int)RgbStaticClass.FusionEventAction.windowFocusAdd)
            {
                // Add flow: the name comes from FusionService.myProfileName and the mode is forced
                // to Add. SetProfileOk then resets to the default effect and saves the new
                // profile, and the selection date is updated for the id now stored in the
                // registry.
                _editProfileName = FusionService.myProfileName;
                FusionService.myProfileMode = ProfileMode.Add;
                SetProfileOk();
                FusionController.UpdateProfileSelectedDateXml(RgbHelper.readCurrentProfileOfRegistry());
            }
            else if (mAction == (int)RgbStaticClass.FusionEventAction.appTitleAdvanced)
            {
                // The mode becomes Add even when no profile change is pending.
                FusionService.myProfileMode = ProfileMode.Add; 
                // Reload only when a profile change is pending; a null profileChange also passes
                // this test.
                if (FusionService.profileChange != string.Empty)
                {
                    string myCurrentProfile = RgbHelper.readCurrentProfileOfRegistry();
                    // With no current profile id, nothing is loaded and the index is rebuilt from
                    // whatever the service already holds.
                    if (myCurrentProfile != string.Empty)
                    {
                        // BR keyboards use the loader that restores keyboard and lightbar
                        // together; other keyboards use the generic loader.
                        if (FusionController.myYE == FusionController.YEKeyboard.BR)
                        {
                            Helpers.LoadProfileLightEffectZoneRgb_KbLightbar(Convert.ToInt32(myCurrentProfile));
                        }
                        else
                        {
                            Helpers.LoadProfileLightEffect(Convert.ToInt32(myCurrentProfile));
                        }
                    }
                    // Same code-to-index mapping as the constructor; unknown codes keep the
                    // current _ledIndex.
                    int myEffectType = FusionLightService.GetLightTypeZoneRgb();
                    switch (myEffectType)
                    {
                        case 1:
                            _ledIndex = 3;//static;
                            break;
                        case 2:
                            _ledIndex = 4; //"breathing";
                            break;
                        case 3:
                            _ledIndex = 5; // "wave";
                            break;
                        case 4:
                            _ledIndex = 6;//"neon";
                            break;
                        case 5:
                            _ledIndex = 0;//"sunset";
                            break;
                        case 6:
                            _ledIndex = 1;//"sunset breathing";
                            break;
                        case 7:
                            _ledIndex = 2; //"sunset neon";
                            break;
                        case 9:
                            _ledIndex = 7;// "Flash";
                            break;
                    }
                    // Brightness is copied as stored here, without the constructor's rounding to
                    // tens.
                    _ledBrightness = FusionLightService.GetFusionBrightness();
                    _ledSpeed = FusionLightService.GetFusionSpeed();
                    OnPropertyChange("LedIndex");
                    OnPropertyChange("LedBrightness");
                    OnPropertyChange("LedSpeed");
                    ShowHideOptionUi();
                    // Uses the id read above, which may be empty.
                    FusionController.UpdateProfileSelectedDateXml(myCurrentProfile);
                    // Broadcasts ImportProfile with no data once the view reflects the loaded
                    // profile.
                    int mShowVf = (int)RgbStaticClass.FusionEventAction.ImportProfile;
                    FusionEventAggregator.BroadCast(mShowVf.ToString(), null, null);
                    // The checkboxes are cleared through their fields, so no registry write,
                    // broadcast or bIsCheckedZoneRgbKb update happens here, unlike in
                    // EditProfileEvent.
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
            else if (mAction == (int)RgbStaticClass.FusionEventAction.ReadReg)
            {
                // ReadReg: data is the lightbar type as an integer string, and Convert throws on
                // anything else. data2, when not empty, names the keyboard effect; an unknown name
                // leaves _ledIndex unchanged but LedIndex is still raised.
                ShowHideOptionUi_Lightbar(Convert.ToInt32(data));
                if (data2 != string.Empty)
                {
                    if (data2 == "static")
                    {
                        _ledIndex = 3;
                    } else if (data2 == "breathing")
                    {
                        _ledIndex = 4;
                    } else if (data2 == "wave")
                    {
                        _ledIndex = 5;
                    } else if (data2 == "neon")
                    {
                        _ledIndex = 6;
                    } else if (data2 == "sunset")
                    {
                        _ledIndex = 0;
                    } else if (data2 == "sunsetbreathing")
                    {
                        _ledIndex = 1;
                    } else if (data2 == "sunsetneon")
                    {
                        _ledIndex = 2;
                    }
                    OnPropertyChange("LedIndex");
                }
            }
            else if (mAction == (int)RgbStaticClass.FusionEventAction.UpdateLightbar)
            {
                // UpdateLightbar: data is forwarded to the general panel as a light-type code, if
                // that panel is registered.
                if (myBrightGeneral != null)
                {
                    myBrightGeneral.SynchLightTypeUi(Convert.ToInt32(data));
                }
            }
        }

        /// <summary>
        /// Confirms the profile editor. Edit mode renames the profile whose id is in the registry
        /// and broadcasts UpdateProfile. Add mode resets to the default effect, saves a new profile
        /// with that state and broadcasts AddProfile with the name. Other modes, or an empty name,
        /// do nothing.
        /// </summary>
        private void SetProfileOk()
        {
            if (_editProfileName.Length > 0)
            {
                if (FusionService.myProfileMode == ProfileMode.Edit)
                {
                    string myProfile = RgbHelper.readCurrentProfileOfRegistry();
                    updateProfileName(myProfile, _editProfileName);

                    // Payload is "id|name", for example "3|Gaming" for profile 3 renamed to
                    // Gaming.
                    string myActionData = myProfile + "|" + _editProfileName;
                    int mAction = (int)RgbStaticClass.FusionEventAction.UpdateProfile;
                    FusionEventAggregator.BroadCast(mAction.ToString(), myActionData, null);
                    _advancedFormatEditProfile = Visibility.Collapsed;
                    OnPropertyChange("AdvancedFormatEditProfile");
                }
                else if (FusionService.myProfileMode == ProfileMode.Add)
                {
                    // a new profile starts from the default effect
                    changeLedType_ProfileNewDefault();

                    // addNewProfile reads the live service state, so it has to come after the
                    // reset above to store the defaults.
                    addNewProfile(_editProfileName);
                    FusionService.editProfileName = _editProfileName;
                    _advancedFormatEditProfile = Visibility.Collapsed;
                    OnPropertyChange("AdvancedFormatEditProfile");
                    // Broadcasts AddProfile with the new name as data.
                    int mActionAdd = (int)RgbStaticClass.FusionEventAction.AddProfile;
                    FusionEventAggregator.BroadCast(mActionAdd.ToString(), _editProfileName, null);
                }
            }
        }

        /// <summary>
        /// Resets to the default effect: list index 2 with speed and brightness 100. The effect
        /// goes to the keyboard with action byte 2 and to the lightbar with the same effect code,
        /// then DefaultProfile is broadcast and the lightbar settings are saved. Fields are written
        /// directly, so the LedSpeed and LedBrightness setters do not run.
        /// </summary>
        private void changeLedType_ProfileNewDefault()
        {
            _ledIndex = 2;
            OnPropertyChange("LedIndex");
            _ledSpeed = 100;
            _ledBrightness = 100;
            // Selects the effect for index 2 in the service without sending it, so
            // GetLightTypeZoneRgb on the next line returns the new code.
            FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
            int effect = FusionLightService.GetLightTypeZoneRgb();
            // _ledColor still holds the previous color at this point; it is refreshed from the
            // service only after this call.
            FusionLightService.SetLightEffect_100((byte)effect, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);
            OnPropertyChange("LedDirection");
            OnPropertyChange("LedSpeed");
            OnPropertyChange("LedBrightness");
            RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();
            // Panels follow the newly selected effect.
            ShowHideOptionUi();
            int myDefaultColor = FusionLightService.GetLightColor();
            _ledColor = myDefaultColor;

            // The lightbar gets the same effect code, now with the refreshed color.
            FusionLightService.SetLightEffect_LightBar_100((byte)effect, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)0);

            int myActionImportSynch = (int)RgbStaticClass.FusionEventAction.DefaultProfile;
            FusionEventAggregator.BroadCast(myActionImportSynch.ToString(), null, null);

            // Stores the lightbar's resulting settings in the registry.
            UpdateLightbarSettingsOfRegistry();
        }

        /// <summary>
        /// Saves the lightbar's color, brightness, speed and direction under a key built from the
        /// lightbar enum name. For example, key "lightbarFlash" gets the value "4|100|50|1". An
        /// undefined enum value formats as its number.
        /// </summary>
        private void UpdateLightbarSettingsOfRegistry()
        {
            int myLightbarColor = FusionLightService.GetLightbarColor();
            int myLightbarSpeed = FusionLightService.GetLightbarSpeed();
            int myLightbarDirection = FusionLightService.GetLightbarDirection();
            int myLightbarBrightness = FusionLightService.GetLightbarBrightness();
            RgbHelper.writeFusionLightEffect2RegistryLightbar("lightbar" + FusionLightService.myLightbarType.ToString("g"), myLightbarColor.ToString() + "|" + myLightbarBrightness.ToString() + "|" + myLightbarSpeed.ToString() + "|" + myLightbarDirection.ToString());
        }

        /// <summary>
        /// Saves the current effect into the profile whose id is in the registry.
        /// </summary>
        private void SetApplyProfile()
        {
            updateProfileXml();
        }

        /// <summary>
        /// Same reset as creating a profile, without saving a new one.
        /// </summary>
        private void SetDefaultProfile()
        {
            changeLedType_ProfileNewDefault();
        }

        /// <summary>
        /// Discards unsaved changes by reloading the current profile with the
        /// keyboard-plus-lightbar loader, whatever the keyboard type. The list index and brightness
        /// are rebuilt from the service, both devices' state is persisted and ImportProfile is
        /// broadcast.
        /// </summary>
        private void SetResetProfile()
        {
            string myProfile = RgbHelper.readCurrentProfileOfRegistry();
            // With no current profile the service keeps its present state, and the rest still
            // runs.
            if (myProfile != string.Empty)
            {
                Helpers.LoadProfileLightEffectZoneRgb_KbLightbar(Convert.ToInt32(myProfile));
            }
            // Same code-to-index mapping as the constructor.
            int myEffectType = FusionLightService.GetLightTypeZoneRgb();
            switch (myEffectType)
            {
                case 1:
                    _ledIndex = 3;//static;
                    break;
                case 2:
                    _ledIndex = 4; //"breathing";
                    break;
                case 3:
                    _ledIndex = 5; // "wave";
                    break;
                case 4:
                    _ledIndex = 6;//"neon";
                    break;
                case 5:
                    _ledIndex = 0;//"sunset";
                    break;
                case 6:
                    _ledIndex = 1;//"sunset breathing";
                    break;
                case 7:
                    _ledIndex = 2; //"sunset neon";
                    break;
                case 9:
                    _ledIndex = 7;// "Flash";
                    break;
            }
            // Brightness is reloaded into the field; the speed field is left as it was.
            _ledBrightness = FusionLightService.GetFusionBrightness();
            OnPropertyChange("LedIndex");
            OnPropertyChange("LedBrightness");
            ShowHideOptionUi();
            RgbHelper.writeFusionLightEffect2RegistryZoneRgb();

            UpdateLightbarSettingsOfRegistry();
            // Tells other listeners the profile state was reapplied, with no data.
            int myActionImportSynch = (int)RgbStaticClass.FusionEventAction.ImportProfile;
            FusionEventAggregator.BroadCast(myActionImportSynch.ToString(), null, null);
        }

        /// <summary>
        /// Hides the editor and broadcasts action 5 with no data.
        /// </summary>
        private void SetProfileCancel()
        {
            _advancedFormatEditProfile = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatEditProfile");
            int myActionProfile = 5;
            FusionEventAggregator.BroadCast(myActionProfile.ToString(), null, null);
        }

        /// <summary>
        /// Colors follow the checkboxes. Lightbar-only sends one lightbar command and returns. A
        /// Flash zone effect with the lightbar unchecked paints only the selected zone. Otherwise
        /// the keyboard gets color code 1, combined with the lightbar when both are checked. With
        /// both boxes checked, Flash is not special-cased. The other color commands repeat this
        /// shape with their own values.
        /// </summary>
        private void SetRedColor()
        {
            bool mAllBlue = false;
            // The lightbar-only and single-zone paths can apply only when at least one box is
            // unchecked.
            if (!_isCheckedKeyboard || !_isCheckedLightBar)
            {
                // Lightbar-only returns early, so nothing is written to the registry and the
                // lightbar timer is not started.
                if (!_isCheckedKeyboard && _isCheckedLightBar)
                {
                    int lightbarType = (int)FusionLightService.myLightbarType;
                    int myColor = (int)FusionLightColor.Red;
                    Console.WriteLine("--- set red ---" + lightbarType.ToString() + "|" + myColor.ToString());
                    FusionLightService.SetLightEffect_LightBar_100((byte)lightbarType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)0);
                    return;
                }
                else if (_isCheckedKeyboard && !_isCheckedLightBar && (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash))
                {
                    // Sets the flag that selects the single-zone path below.
                    mAllBlue = true;
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar && (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash))
                {
                    mAllBlue = true;
                }
            }
            // Zone path: store the RGB in FusionService, paint the zone at myZoneRgbIndex plus 2
            // at half the UI brightness, record that zone's color enum and persist.
            if (mAllBlue)
            {
                FusionService.myZoneRed = 255;
                FusionService.myZoneGreen = 0;
                FusionService.myZoneBlue = 0;
                // Half brightness by integer division: 100 gives 50 and 45 gives 22.
                FusionLightService.SetZoneColors((int)FusionService.myZoneRgbIndex + 2, 255, 0, 0, _ledBrightness / 2);
                // Any zone other than Left and Center falls to the last branch.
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
            }
            else if (_isCheckedKeyboard)
            {
                // Keyboard checked: color code 1 goes to the service first. Then either a combined
                // command with action byte 2 is sent, when the lightbar is also checked, or the
                // zone effect is refreshed.
                FusionLightService.UpdateLightColor(1);
                if (_isCheckedLightBar)
                {
                    FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = 1;
                    FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);
                }
                else
                {
                    FusionLightService.UpdateLightEffectZoneRgb();
                }
                // Persists the keyboard effect record for both keyboard branches.
                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                // Neither box checked and no Flash: same keyboard update as keyboard-only.
                FusionLightService.UpdateLightColor(1);
                FusionLightService.UpdateLightEffectZoneRgb();
                RgbHelper.writeFusionLightEffect2Registry();
            }

            // The lightbar color is only stored here; OnTickLightbar sends it about one second
            // later.
            if (_isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Red;
                this._timerLightbar.Start();
            }
        }

        /// <summary>
        /// Same routing as SetRedColor, with RGB 0,255,0, zone color Green and keyboard code 2.
        /// </summary>
        private void SetGreenColor()
        {
            bool mAllBlue = false;
            if (!_isCheckedKeyboard || !_isCheckedLightBar)
            {
                // Lightbar-only: one lightbar command with Green, then return without persisting.
                if (!_isCheckedKeyboard && _isCheckedLightBar)
                {
                    int lightbarType = (int)FusionLightService.myLightbarType;
                    int myColor = (int)FusionLightColor.Green;
                    Console.WriteLine("--- set green ---" + lightbarType.ToString() + "|" + myColor.ToString());
                    FusionLightService.SetLightEffect_LightBar_100((byte)lightbarType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)0);
                    return;
                }
                else if (_isCheckedKeyboard && !_isCheckedLightBar && (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash))
                {
                    mAllBlue = true;
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar && (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash))
                {
                    mAllBlue = true;
                }
            }
            if (mAllBlue)
            {
                FusionService.myZoneRed = 0;
                FusionService.myZoneGreen = 255;
                FusionService.myZoneBlue = 0;
                // Zone painted green at half brightness; brightness 80 gives level 40.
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
            }
            else if (_isCheckedKeyboard)
            {
                // Keyboard code 2, combined with the lightbar when both boxes are checked.
                FusionLightService.UpdateLightColor(2);
                if (_isCheckedLightBar)
                {
                    FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = 2;
                    FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);
                }
                else
                {
                    FusionLightService.UpdateLightEffectZoneRgb();
                }
                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor(2);
                FusionLightService.UpdateLightEffectZoneRgb();
                RgbHelper.writeFusionLightEffect2Registry();
            }

            // Stored lightbar color is sent by the next lightbar tick.
            if (_isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Green;
                this._timerLightbar.Start();
            }
        }

        /// <summary>
        /// Same routing as SetRedColor, with RGB 0,0,255, zone color Blue and keyboard code 4.
        /// </summary>
        private void SetBlueColor()
        {
            bool mAllBlue = false;
            if (!_isCheckedKeyboard || !_isCheckedLightBar)
            {
                // Lightbar-only: one lightbar command with Blue, then return without persisting or
                // logging.
                if (!_isCheckedKeyboard && _isCheckedLightBar)
                {
                    FusionLightbarEffect lightbarType = FusionLightService.myLightbarType;
                    int myColor = (int)FusionLightColor.Blue;
                    FusionLightService.SetLightEffect_LightBar_100((byte)lightbarType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)0);
                    return;
                }
                else if (_isCheckedKeyboard && !_isCheckedLightBar && (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash))
                {
                    mAllBlue = true;
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar && (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash))
                {
                    mAllBlue = true;
                }
            }
            if (mAllBlue)
            {
                FusionService.myZoneRed = 0;
                FusionService.myZoneGreen = 0;
                FusionService.myZoneBlue = 255;
                // Zone painted blue at half the UI brightness.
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
            }
            else if (_isCheckedKeyboard)
            {
                // Keyboard code 4, combined with the lightbar when both boxes are checked.
                FusionLightService.UpdateLightColor(4);
                if (_isCheckedLightBar)
                {
                    FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = 4;
                    FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);
                }
                else
                {
                    FusionLightService.UpdateLightEffectZoneRgb();
                }
                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor(4);
                FusionLightService.UpdateLightEffectZoneRgb();
                RgbHelper.writeFusionLightEffect2Registry();
            }

            // Stored lightbar color is sent by the next lightbar tick.
            if (_isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Blue;
                this._timerLightbar.Start();
            }
        }

        /// <summary>
        /// Same routing as SetRedColor, with RGB 255,165,0, zone color Orange and keyboard code 5.
        /// </summary>
        private void SetOrangeColor()
        {
            bool mAllBlue = false;
            if (!_isCheckedKeyboard || !_isCheckedLightBar)
            {
                // Lightbar-only: one lightbar command with Orange, then return.
                if (!_isCheckedKeyboard && _isCheckedLightBar)
                {
                    FusionLightbarEffect lightbarType = FusionLightService.myLightbarType;
                    int myColor = (int)FusionLightColor.Orange;
                    FusionLightService.SetLightEffect_LightBar_100((byte)lightbarType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)0);
                    return;
                }
                else if (_isCheckedKeyboard && !_isCheckedLightBar && (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash))
                {
                    mAllBlue = true;
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar && (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash))
                {
                    mAllBlue = true;
                }
            }
            if (mAllBlue)
            {
                FusionService.myZoneRed = 255;
                FusionService.myZoneGreen = 165;
                FusionService.myZoneBlue = 0;
                // Zone painted orange at half brightness; brightness 60 gives level 30.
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
            }
            else if (_isCheckedKeyboard)
            {
                // Keyboard code 5, combined with the lightbar when both boxes are checked.
                FusionLightService.UpdateLightColor(5);
                if (_isCheckedLightBar)
                {
                    FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = 5;
                    FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);
                }
                else
                {
                    FusionLightService.UpdateLightEffectZoneRgb();
                }
                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor(5);
                FusionLightService.UpdateLightEffectZoneRgb();
                RgbHelper.writeFusionLightEffect2Registry();
            }

            // Stored lightbar color is sent by the next lightbar tick.
            if (_isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Orange;
                this._timerLightbar.Start();
            }
        }

        /// <summary>
        /// Same routing as SetRedColor, with RGB 255,255,0, zone color Yellow and keyboard code 3.
        /// </summary>
        private void SetYellowColor()
        {
            bool mAllBlue = false;
            if (!_isCheckedKeyboard || !_isCheckedLightBar)
            {
                // Lightbar-only: one lightbar command with Yellow, then return.
                if (!_isCheckedKeyboard && _isCheckedLightBar)
                {
                    FusionLightbarEffect lightbarType = FusionLightService.myLightbarType;
                    int myColor = (int)FusionLightColor.Yellow;
                    FusionLightService.SetLightEffect_LightBar_100((byte)lightbarType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)0);
                    return;
                }
                else if (_isCheckedKeyboard && !_isCheckedLightBar && (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash))
                {
                    mAllBlue = true;
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar && (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash))
                {
                    mAllBlue = true;
                }
            }
            if (mAllBlue)
            {
                FusionService.myZoneRed = 255;
                FusionService.myZoneGreen = 255;
                FusionService.myZoneBlue = 0;
                // Zone painted yellow at half the UI brightness.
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
            }
            else if (_isCheckedKeyboard)
            {
                // Keyboard code 3, combined with the lightbar when both boxes are checked.
                FusionLightService.UpdateLightColor(3);
                if (_isCheckedLightBar)
                {
                    FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = 3;
                    FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);
                }
                else
                {
                    FusionLightService.UpdateLightEffectZoneRgb();
                }
                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor(3);
                FusionLightService.UpdateLightEffectZoneRgb();
                RgbHelper.writeFusionLightEffect2Registry();
            }

            // Stored lightbar color is sent by the next lightbar tick.
            if (_isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Yellow;
                this._timerLightbar.Start();
            }
        }

        /// <summary>
        /// Same routing as SetRedColor, with RGB 128,0,128, zone color Purple and keyboard code 6.
        /// </summary>
        private void SetPurpleColor()
        {
            bool mAllBlue = false;
            if (!_isCheckedKeyboard || !_isCheckedLightBar)
            {
                // Lightbar-only: one lightbar command with Purple, then return.
                if (!_isCheckedKeyboard && _isCheckedLightBar)
                {
                    FusionLightbarEffect lightbarType = FusionLightService.myLightbarType;
                    int myColor = (int)FusionLightColor.Purple;
                    FusionLightService.SetLightEffect_LightBar_100((byte)lightbarType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)0);
                    return;
                }
                else if (_isCheckedKeyboard && !_isCheckedLightBar && (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash))
                {
                    mAllBlue = true;
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar && (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash))
                {
                    mAllBlue = true;
                }
            }
            if (mAllBlue)
            {
                FusionService.myZoneRed = 128;
                FusionService.myZoneGreen = 0;
                FusionService.myZoneBlue = 128;
                // Zone painted purple at half brightness; brightness 100 gives 128,0,128 at level
                // 50.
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
            }
            else if (_isCheckedKeyboard)
            {
                // Keyboard code 6, combined with the lightbar when both boxes are checked.
                FusionLightService.UpdateLightColor(6);
                if (_isCheckedLightBar)
                {
                    FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = 6;
                    FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);
                }
                else
                {
                    FusionLightService.UpdateLightEffectZoneRgb();
                }
                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor(6);
                FusionLightService.UpdateLightEffectZoneRgb();
                RgbHelper.writeFusionLightEffect2Registry();
            }

            // Stored lightbar color is sent by the next lightbar tick.
            if (_isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.Purple;
                this._timerLightbar.Start();
            }
        }

        /// <summary>
        /// Same routing as SetRedColor, with RGB 255,255,255, zone color White and keyboard code 7,
        /// the code that LedIndex and OnTickGeneralLedUi test for.
        /// </summary>
        private void SetWhiteColor()
        {
            bool mAllBlue = false;
            if (!_isCheckedKeyboard || !_isCheckedLightBar)
            {
                // Lightbar-only: one lightbar command with White, then return.
                if (!_isCheckedKeyboard && _isCheckedLightBar)
                {
                    FusionLightbarEffect lightbarType = FusionLightService.myLightbarType;
                    int myColor = (int)FusionLightColor.White;
                    FusionLightService.SetLightEffect_LightBar_100((byte)lightbarType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)0);
                    return;
                }
                else if (_isCheckedKeyboard && !_isCheckedLightBar && (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash))
                {
                    mAllBlue = true;
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar && (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash))
                {
                    mAllBlue = true;
                }
            }
            if (mAllBlue)
            {
                FusionService.myZoneRed = 255;
                FusionService.myZoneGreen = 255;
                FusionService.myZoneBlue = 255;
                // Zone painted white at half the UI brightness.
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
            }
            else if (_isCheckedKeyboard)
            {
                // Keyboard code 7, combined with the lightbar when both boxes are checked.
                FusionLightService.UpdateLightColor(7);
                if (_isCheckedLightBar)
                {
                    FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                    _ledColor = 7;
                    FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);
                }
                else
                {
                    FusionLightService.UpdateLightEffectZoneRgb();
                }
                RgbHelper.writeFusionLightEffect2Registry();
            }
            else if (!_isCheckedKeyboard && !_isCheckedLightBar)
            {
                FusionLightService.UpdateLightColor(7);
                FusionLightService.UpdateLightEffectZoneRgb();
                RgbHelper.writeFusionLightEffect2Registry();
            }

            // Stored lightbar color is sent by the next lightbar tick.
            if (_isCheckedLightBar)
            {
                FusionLightService.myLightbarColor = FusionLightColor.White;
                this._timerLightbar.Start();
            }
        }

        private void SetBlackColor()
        {
        }

        /// <summary>
        /// Applies the effect for the current _ledIndex from its saved registry settings: the
        /// service selects the effect, the stored record is read back, direction, speed and
        /// brightness are copied into fields and raised, and the effect is re-sent. With -1
        /// (custom) this block is skipped, but panels and color are still refreshed. With both
        /// boxes checked the lightbar follows one tick later.
        /// </summary>
        private void changeLedType()
        {
            // Only real list positions select an effect; -1 leaves the service effect alone.
            if (_ledIndex >-1)
            {
                FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
                // Reads the saved settings of the effect just selected, so it must follow the
                // selection call.
                RgbHelper.readFusionLightEffectOfRegistry(RgbHelper.getCurrentLightEffectZoneRgb());
                // Hardware direction minus 1 gives the zero-based UI direction, for example 2
                // becomes 1.
                _ledDirection = FusionLightService.GetLightDirection() - 1;
                OnPropertyChange("LedDirection");
                _ledSpeed = FusionLightService.GetFusionSpeed();
                OnPropertyChange("LedSpeed");
                _ledBrightness = FusionLightService.GetFusionBrightness();
                OnPropertyChange("LedBrightness");
                // Example: hardware direction 3 gives toggle 0, and direction 2 gives toggle 1.
                if ((FusionLightService.GetLightDirection() == 1) || (FusionLightService.GetLightDirection() == 3))
                {
                    _ledDirectionClock = 0;
                    OnPropertyChange("LedDirectionClock");
                }
                else
                {
                    _ledDirectionClock = 1;
                    OnPropertyChange("LedDirectionClock");
                }

                // Applies the loaded settings to the device, then records the current effect type
                // in the registry.
                FusionLightService.ChangeLightEffectByRegistryZoneRgb();
                RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();

                // Flash starts with a green zone stash, and zones 3, 4 and 5 are set through the
                // Gen2 call at level 50.
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash)
                {
                    FusionService.myZoneRed = 0;
                    FusionService.myZoneGreen = 255;
                    FusionService.myZoneBlue = 0;
                    FusionLightService.SetZoneColorsGen2(3, 50);
                    FusionLightService.SetZoneColorsGen2(4, 50);
                    FusionLightService.SetZoneColorsGen2(5, 50);
                }
            }          
            // Runs for -1 as well, so a custom slot still gets the brightness panel.
            ShowHideOptionUi();

            // Keeps the combined keyboard-and-lightbar commands in step with the service's color.
            int myColotColor = FusionLightService.GetLightColor();
            _ledColor = myColotColor;
            
            _ledSynch = 0;
            if (_isCheckedKeyboard && _isCheckedLightBar)
            {
                // Index 4, 5 or 6 converts to Breathing, Wave or Neon and sets synch 2 with
                // direction 1; convertLedIndexByUi returns DTS only for index 10.
                int myType = convertLedIndexByUi();
                if (myType == (int)FusionLightEffect.Breathing || myType == (int)FusionLightEffect.Wave || myType == (int)FusionLightEffect.Neon)
                {
                    _ledSynch = 2;
                    _ledDirection = 1;
                }
                if (myType == (int)FusionLightEffect.DTS)
                {
                    _ledSynch = 2;
                }
                Console.WriteLine("---- my type ----" + myType.ToString());

                // Both boxes checked: the lightbar follows the new effect about one second later.
                _timerLightbar.Start();
            }
        }

        /// <summary>
        /// Applies a loaded profile's index and brightness through fields, so no device command
        /// runs. For -1 the custom slot comes from FusionLightService.myLightType, where
        /// CustomSetting_1 to CustomSetting_5 give 1 to 5; other types leave _ledCustom as it was.
        /// The panels are then recomputed for the new index.
        /// </summary>
        public void UpdateProfileEffect(int myType, int myBrightness)
        { 
            _ledIndex = myType;
            _ledBrightness = myBrightness;
            OnPropertyChange("LedIndex");
            OnPropertyChange("LedBrightness");
            // -1 is the custom marker produced by ProfileChangeEvent's mapping.
            if (myType == -1)
            {
                if (FusionLightService.myLightType == FusionLightEffect.CustomSetting_1)
                {
                    _ledCustom = 1;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CustomSetting_2)
                {
                    _ledCustom = 2;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CustomSetting_3)
                {
                    _ledCustom = 3;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CustomSetting_4)
                {
                    _ledCustom = 4;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CustomSetting_5)
                {
                    _ledCustom = 5;
                }
                OnPropertyChange("LedCustom");
            }
            ShowHideOptionUi();
        }

        /// <summary>
        /// Converts the list position to a FusionLightEffect: 0 Sunset, 1 SunsetBreathing, 2
        /// SunsetNeon, 3 Static, 4 Breathing, 5 Wave, 6 Neon, 7 Flash, 8 CPU, 9 GPU, 10 DTS, 11
        /// Debug. -1 and any other index fall back to Sunset.
        /// </summary>
        private int convertLedIndexByUi()
        {
            int mType = (int)FusionLightEffect.Sunset;
            switch (_ledIndex)
            {
                case 0:
                    mType = (int)FusionLightEffect.Sunset;
                    break;
                case 1:
                    mType = (int)FusionLightEffect.SunsetBreathing;
                    break;
                case 2:
                    mType = (int)FusionLightEffect.SunsetNeon;
                    break;
                case 3:
                    mType = (int)FusionLightEffect.Static;
                    break;
                case 4:
                    mType = (int)FusionLightEffect.Breathing;
                    break;
                case 5:
                    mType = (int)FusionLightEffect.Wave;
                    break;
                case 6:
                    mType = (int)FusionLightEffect.Neon;
                    break;
                case 7:
                    mType = (int)FusionLightEffect.Flash;
                    break;
                case 8:
                    mType = (int)FusionLightEffect.CPU;
                    break;
                case 9:
                    mType = (int)FusionLightEffect.GPU;
                    break;
                case 10:
                    mType = (int)FusionLightEffect.DTS;
                    break;
                case 11:
                    mType = (int)FusionLightEffect.Debug;
                    break;
                default:
                    break;
            }
            return mType;
        }

        /// <summary>
        /// Recomputes the option panels from the service's zone effect code, then the index test at
        /// the end decides zone picker versus brightness. Speed shows for codes 2, 3, 4, 6 and 7.
        /// Colors show for 1, 2 and 9 and for unlisted codes. Direction, clock direction, custom,
        /// static-keyboard and the other extras end Collapsed in every case.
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
            // Only codes 1 to 7 and 9 have their own layout; other codes keep the defaults above.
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
                           
            }
            // The static-keyboard panel ends hidden whatever the switch chose.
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
         
            // Indices below 7, including -1, show brightness and hide the zone picker; 7 and above
            // show the zone picker and hide brightness. For example, the last tile (index 7) shows
            // only the zone picker.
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
        /// Lightbar counterpart: options follow lightbar type 1 to 7 with the same speed and color
        /// table as the keyboard codes. The zone picker stays hidden and brightness is shown for
        /// every type. Other values keep the defaults, with colors shown and speed hidden.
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
            // No case for type 9 here, so a lightbar type outside 1 to 7 gets the default layout.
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
            // An open profile editor stays visible; any other state of that panel becomes
            // Collapsed.
            if (_advancedFormatEditProfile != Visibility.Visible)
            {
                _advancedFormatEditProfile = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatEditProfile");
            }
            _advancedFormatCustom = Visibility.Collapsed;
            _advancedFormatCustomIone = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatCustom");
            OnPropertyChange("AdvancedFormatCustomIone");
            // The lightbar view shows brightness unconditionally, unlike the index-based choice in
            // ShowHideOptionUi.
            _advancedFormatBrightness = Visibility.Visible;
            OnPropertyChange("AdvancedFormatBrightness");
        }

        /// <summary>
        /// Parses device reports and one restore command. In a report, characters 4 and 5 of the
        /// second '|' field choose the kind, and characters 0-1 or 2-3 hold a hex value. Fields are
        /// written directly and then the service is updated, so nothing is sent back through the
        /// setters. The second field needs at least six characters or Substring throws.
        /// </summary>
        public string GetData(string myData)
        {
            // A '|' guarantees Split yields at least two parts, so index 1 exists.
            if (myData.IndexOf("|") > -1)
            {
                string[] myQuery = myData.Split('|');
                string myKey = myQuery[1].Substring(4, 2);
                if (myKey == "01")
                {
                    //  0x15 = 21 -> 21 x 2 = 42
                    int mMyIndex = Convert.ToInt32(myQuery[1].Substring(2, 2), 16);
                    // Brightness is twice the hex byte at characters 2-3; for example "32" (50)
                    // gives 100.
                    _ledBrightness = mMyIndex * 2;
                    OnPropertyChange("LedBrightness");
                    FusionLightService.UpdateLightBrightness(_ledBrightness);
                }
                else if (myKey.ToLower() == "a7")
                {
                    int mMyIndex = Convert.ToInt32(myQuery[1].Substring(0, 2), 16);
                    int mySpeedGroup = 50;
                    // Speed byte 1 gives 100, and other values give 10 * (10 - n): 3 gives 70, 9
                    // gives 10, 0 gives 100, and 12 gives -20.
                    if (mMyIndex == 1) mySpeedGroup = 100;
                    else mySpeedGroup = 10 * (10 - mMyIndex);
                    _ledSpeed = mySpeedGroup;
                    OnPropertyChange("LedSpeed");
                    FusionLightService.UpdateLightSpeed(_ledSpeed);
                }
                else if (myKey.ToLower() == "a1")
                {
                    // Effect code maps to the list index as in the constructor, 1→3 through 7→2.
                    // Code 9 and unknown codes leave the index as it was, and LedIndex is raised
                    // anyway.
                    int mMyIndex = Convert.ToInt32(myQuery[1].Substring(0, 2), 16);
                    switch (mMyIndex)
                    {
                        case 1:
                            _ledIndex = 3;//static;
                            break;
                        case 2:
                            _ledIndex = 4; //"breathing";
                            break;
                        case 3:
                            _ledIndex = 5; // "wave";
                            break;
                        case 4:
                            _ledIndex = 6;//"neon";
                            break;
                        case 5:
                            _ledIndex = 0;//"sunset";
                            break;
                        case 6:
                            _ledIndex = 1;//"sunset breathing";
                            break;
                        case 7:
                            _ledIndex = 2; //"sunset neon";
                            break;
                    }
                    OnPropertyChange("LedIndex");
                    // Selects the effect in the service without sending it back to the device.
                    FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
                }
                else if (myKey.ToLower() == "a3")
                {
                    // Codes 1 to 7 are copied; any other code keeps the previous _ledColor, which
                    // is still written to myColor below.
                    int mMyIndex = Convert.ToInt32(myQuery[1].Substring(0, 2), 16);
                    switch (mMyIndex)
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
                    // The int is cast straight to FusionLightColor, so color codes and enum values
                    // are assumed to line up.
                    FusionLightService.myColor = (FusionLightColor)_ledColor;
                }
            }
            else if (myData == "checkKbLightbar")
            {
                // Restores checkbox states saved by the setters. Only true is restored, so a box
                // already checked stays checked when the registry holds 0. The setters' side
                // effects (panels, broadcasts, bIsCheckedZoneRgbKb) do not run.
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
        /// Registers the general panel that LedIndex, LedCustom, LedBrightness, the timers and
        /// UpdateLightbar messages sync; until then their null-checked calls are skipped.
        /// </summary>
        public void SetGeneralUI(BrightnessLightType_Interface myGeneralUI)
        {
            myBrightGeneral = myGeneralUI;
        }

        /// <summary>
        /// Makes setUICulture run only on its first call.
        /// </summary>
        private bool uiCultureInit = false;
        /// <summary>
        /// Rebuilds the effect list with localized names, once. titles needs at least 13 entries,
        /// because indices 0, 1, 2, 8 and 12 are read; fewer entries throw
        /// ArgumentOutOfRangeException. The first three tiles put "RGB " before titles 0 to 2, so
        /// tile 0 reads "RGB " plus titles[0].
        /// </summary>
        public void setUICulture(List<string> titles)
        {
            if (uiCultureInit == false)
            {
                uiCultureInit = true;
            }
            else
            {
                return;
            }
            // Deselects first, so the list drops its selection before the collection is swapped.
            // The saved index is restored after LedGroup is raised. Both steps use the field, so
            // no effect is re-sent.
            int myLedIndex = _ledIndex;
            _ledIndex = -1;
            OnPropertyChange("LedIndex");
            // Empties the old collection for anything still bound to it before the field points to
            // the new one.
            _ledGroup.Clear();
            _ledGroup = new ObservableCollection<LedType>()
            {
                new LedType(){Name="RGB "+titles[0],PictureIcon = "../Assets/Rgb/default/button_merge.png",PictureIconClick = "../Assets/Rgb/click/button_merge.png",PictureIconHover = "../Assets/Rgb/hover/button_merge.png"},
                new LedType(){Name="RGB "+titles[1],PictureIcon = "../Assets/Rgb/default/button_comet.png",PictureIconClick = "../Assets/Rgb/click/button_comet.png",PictureIconHover = "../Assets/Rgb/hover/button_comet.png"},
                new LedType(){Name="RGB "+titles[2],PictureIcon = "../Assets/Rgb/default/button_curtain.png",PictureIconClick = "../Assets/Rgb/click/button_curtain.png",PictureIconHover = "../Assets/Rgb/hover/button_curtain.png"},
                new LedType(){Name=titles[0],PictureIcon = "../Assets/Rgb/default/button_STATIC.png",PictureIconClick = "../Assets/Rgb/click/button_STATIC.png",PictureIconHover = "../Assets/Rgb/hover/button_STATIC.png"},
                new LedType(){Name=titles[1],PictureIcon = "../Assets/Rgb/default/button_PULSE.png",PictureIconClick = "../Assets/Rgb/click/button_PULSE.png" ,PictureIconHover = "../Assets/Rgb/hover/button_PULSE.png"},
                new LedType(){Name=titles[2],PictureIcon = "../Assets/Rgb/default/button_WAVE.png",PictureIconClick = "../Assets/Rgb/click/button_rainbow.png" ,PictureIconHover = "../Assets/Rgb/hover/button_WAVE.png"},
                new LedType(){Name=titles[8],PictureIcon = "../Assets/Rgb/default/button_CYCLE.png",PictureIconClick = "../Assets/Rgb/click/button_CYCLE.png" ,PictureIconHover = "../Assets/Rgb/hover/button_CYCLE.png"},
                new LedType(){Name=titles[12],PictureIcon = "../Assets/Rgb/default/button_firework.png",PictureIconClick = "../Assets/Rgb/click/button_firework.png" ,PictureIconHover = "../Assets/Rgb/hover/button_firework.png"},

            };
            // Raised by hand because the field, not the LedGroup setter, was assigned.
            OnPropertyChange("LedGroup");
            _ledIndex = myLedIndex;
            OnPropertyChange("LedIndex");

            // Broadcasts action 18 with no data once the list is rebuilt.
            int myActionCulture = 18;
            FusionEventAggregator.BroadCast(myActionCulture.ToString(), null, null);
        }


        /// <summary>
        /// When a profile change is pending, loads the current registry profile, maps the service's
        /// FusionLightEffect to a list index and applies it through UpdateProfileEffect with
        /// brightness 100. Returns true only in that case. The mode is set to Add first either way.
        /// </summary>
        public bool ProfileChangeEvent()
        {
            bool mAction = false;
            FusionService.myProfileMode = ProfileMode.Add;
            // A null profileChange also counts as pending here.
            if (FusionService.profileChange != string.Empty)
            {
                string myCurrentProfile = RgbHelper.readCurrentProfileOfRegistry();
                if (myCurrentProfile != string.Empty)
                {
                    // BR keyboards use the zone-RGB loader; other keyboards use the generic one.
                    if (FusionController.myYE == FusionController.YEKeyboard.BR)
                    {
                        Helpers.LoadProfileLightEffectZoneRgb(Convert.ToInt32(myCurrentProfile));
                    }
                    else
                    {
                        Helpers.LoadProfileLightEffect(Convert.ToInt32(myCurrentProfile));
                    }
                }
                // Starts from the raw type, which the switch replaces for each listed effect.
                // Cycle and Static both give 3, CPU 6, GPU 7, DTS 8, Debug 9, and CustomSetting_1
                // to CustomSetting_5 give -1 so UpdateProfileEffect picks a custom slot.
                int myEffectType = FusionLightService.GetLightType();
                switch (FusionLightService.myLightType)
                {
                    case FusionLightEffect.Sunset:
                        myEffectType = 0;
                        break;
                    case FusionLightEffect.SunsetBreathing:
                        myEffectType = 1;
                        break;
                    case FusionLightEffect.SunsetNeon:
                        myEffectType = 2;
                        break;
                    case FusionLightEffect.Cycle:
                        myEffectType = 3;
                        break;
                    case FusionLightEffect.Breathing:
                        myEffectType = 4;
                        break;
                    case FusionLightEffect.Static:
                        myEffectType = 3;
                        break;
                    case FusionLightEffect.Wave:
                        myEffectType = 5;
                        break;
                    case FusionLightEffect.Neon:
                        myEffectType = 6;
                        break;
                    case FusionLightEffect.Flash:
                        myEffectType = 7;
                        break;
                    case FusionLightEffect.CPU:
                        myEffectType = 6;
                        break;
                    case FusionLightEffect.GPU:
                        myEffectType = 7;
                        break;
                    case FusionLightEffect.DTS:
                        myEffectType = 8;
                        break;
                    case FusionLightEffect.Debug:
                        myEffectType = 9;
                        break;
                    case FusionLightEffect.CustomSetting_1:
                        myEffectType = -1;
                        break;
                    case FusionLightEffect.CustomSetting_2:
                        myEffectType = -1;
                        break;
                    case FusionLightEffect.CustomSetting_3:
                        myEffectType = -1;
                        break;
                    case FusionLightEffect.CustomSetting_4:
                        myEffectType = -1;
                        break;
                    case FusionLightEffect.CustomSetting_5:
                        myEffectType = -1;
                        break;

                }
                // Brightness is fixed at 100 here rather than read from the profile.
                UpdateProfileEffect(myEffectType, 100);
                mAction = true;
            }
            return mAction;
        }

        /// <summary>
        /// Runs the pending import or export for FusionService.profileName. Import loads the file
        /// into the service, maps the zone effect to a list index, applies it, broadcasts
        /// ImportProfile and unchecks both boxes. Export reads keyboard state from the service and
        /// lightbar state from the ITE keyboard, then writes "keyboard|lightbar" pairs. Returns
        /// true for Import or Export and false for any other mode.
        /// </summary>
        public bool EditProfileEvent()
        {
            bool mAction = false;
            if (FusionService.myProfileMode == ProfileMode.Import)
            {
                // Tries the importer that includes lightbar sync first; if it reports false, the
                // Gen2 keyboard-only importer runs.
                if (Helpers.ImportProfileLightEffectZoneRgb_Gen2_Lightbar_sync(FusionService.profileName) == false)
                {
                    Helpers.ImportProfileLightEffectZoneRgb_Gen2(FusionService.profileName);
                }

                // Falls back to the raw zone code when none of the listed effects matches.
                int myEffectType = FusionLightService.GetLightTypeZoneRgb();
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Static)
                {
                    myEffectType = 3;//static;
                }
                else if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Breathing)
                {
                    myEffectType = 4; //"breathing";
                }
                else if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Wave)
                {
                    myEffectType = 5; // "wave";
                }
                else if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Neon)
                {
                    myEffectType = 6;//"neon";
                }
                else if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash)
                {
                    myEffectType = 7;//"Flash";
                }
                else if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Sunset)
                {
                    myEffectType = 0;//"sunset";
                }
                else if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Sunset_Breathing)
                {
                    myEffectType = 1;//"sunset breathing";
                }
                else if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Sunset_Neon)
                {
                    myEffectType = 2; //"sunset neon";
                }
                Console.WriteLine("----- my index -----" + myEffectType.ToString());
                // Profile brightness is taken unrounded from the service.
                int myBright = FusionLightService.GetFusionBrightness();

                UpdateProfileEffect(myEffectType, myBright);
                int myActionImportSynch = (int)RgbStaticClass.FusionEventAction.ImportProfile;
                FusionEventAggregator.BroadCast(myActionImportSynch.ToString(), null, null);

                // Besides clearing both boxes, this path also resets
                // FusionService.bIsCheckedZoneRgbKb and hides the combined panel.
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
                Console.WriteLine("----- my index -----" + myEffectType.ToString());
                mAction = true;
            }
            else if (FusionService.myProfileMode == ProfileMode.Export)
            {
                // Effect name in the enum's general format, for example "Static"; an undefined
                // code formats as its number.
                string myEffectType = ((FusionLightEffectZoneRgb)FusionLightService.GetLightTypeZoneRgb()).ToString("g");
                int myColor = FusionLightService.GetLightColor();
                int mySpeed = FusionLightService.GetFusionSpeed();
                int myBrightness = FusionLightService.GetFusionBrightness();
                int myDirection = FusionLightService.GetLightDirection();
                string myColorPallete = string.Empty;
                // A case-insensitive match on "custom" adds the zone color palette to the export.
                if (myEffectType.ToLower().Contains("custom"))
                {
                    myColorPallete = Helpers.GetZoneRgbColorsSettingGen2();
                }

                // Asks the keyboard for its lightbar effect and waits 500 ms on this thread before
                // reading bytes 3 to 7 of its byte array.
                FusionController.myIteKeyBoard.GetLightBarEffect();
                System.Threading.Thread.Sleep(500);
                // Byte 3 is the lightbar type, later named through FusionLightEffectZoneRgb.
                int kbType = FusionController.myIteKeyBoard.GetByteInByteArray(3);
                int myspeedLightbar = FusionController.myIteKeyBoard.GetByteInByteArray(4);
                // Byte 5 doubled gives brightness, for example 25 becomes 50.
                int myBrightnessLightbar = FusionController.myIteKeyBoard.GetByteInByteArray(5) * 2;
                int myColorLightbar = FusionController.myIteKeyBoard.GetByteInByteArray(6);
                int myDirectionLightbar = FusionController.myIteKeyBoard.GetByteInByteArray(7);
                // Same speed conversion as GetData: 1 gives 100, and n gives 10 * (10 - n), so 4
                // gives 60.
                if (myspeedLightbar == 1) myspeedLightbar = 100;
                else myspeedLightbar = 10 * (10 - myspeedLightbar);

                // Each argument pairs the keyboard and lightbar values as "kb|lightbar", for
                // example brightness "80|50".
                Helpers.ExportProfileXml_Kb_Lightbar(FusionService.profileName,
                    myEffectType + "|" + ((FusionLightEffectZoneRgb)kbType).ToString("g"),
                    myColor.ToString() + "|" + myColorLightbar.ToString(),
                    myBrightness.ToString() + "|" + myBrightnessLightbar.ToString(),
                    mySpeed.ToString() + "|" + myspeedLightbar.ToString(),
                    myDirection.ToString() + "|" + myDirectionLightbar.ToString(),
                    myColorPallete);
                mAction = true;
            }
            return mAction;
        }

        public bool checkProfileEditMode()
        {
            if (FusionService.myProfileMode == ProfileMode.Edit)
            {
                return true;
            }
            return false;
        }

        public void updateProfileName(string id, string name)
        {
            Helpers.UpdateProfileName(id, name);
        }

        /// <summary>
        /// Creates a profile entry, saves the live state into it and makes it the current profile
        /// in the registry. The keyboard part uses the service's type and color with this view's
        /// brightness, speed and direction. The lightbar part is read after refreshing the
        /// service's lightbar state. Values are joined as "kb|lightbar", for example type "9|3".
        /// </summary>
        public void addNewProfile(string myTitle)
        {
            // The returned id must be numeric; Convert.ToInt32 below throws otherwise.
            string myLatestId = Helpers.WriteProfileXml(myTitle);
            string myType = ((int)FusionLightService.myLightTypeZoneRgb).ToString();
            int myColor = FusionLightService.GetLightColor();
            // Refreshed before the lightbar getters so they report the current lightbar.
            FusionLightService.GetLightBarEffect();
            int myLightbarType = FusionLightService.GetLightbarType();
            int myLightbarColor = FusionLightService.GetLightbarColor();
            int myLightbarBrightness = FusionLightService.GetLightbarBrightness();
            int myLightbarSpeed = FusionLightService.GetLightbarSpeed();
            int myLightbarDirection = FusionLightService.GetLightbarDirection();
            string myColorPalllet = string.Empty;
            
            // Only the Flash effect stores a zone palette; other effects save an empty string.
            if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash)
            {
                myColorPalllet = Helpers.GetZoneRgbColorsSettingGen2();
            }
            
            Helpers.saveCurrentProfileLightEffect_ZoneRgbLightbar(myType + "|" + myLightbarType.ToString(), myColor.ToString() + "|" + myLightbarColor.ToString(), _ledBrightness.ToString() + "|" + myLightbarBrightness.ToString(), _ledSpeed.ToString() + "|" + myLightbarSpeed.ToString(), _ledDirection.ToString() + "|" + myLightbarDirection.ToString(), myColorPalllet, Convert.ToInt32(myLatestId));
            
            // The new id becomes current, so later apply and reset act on this profile.
            RgbHelper.writeCurrentProfile2Registry(myLatestId);
        }
        public bool checkProfileAddMode()
        {
            if (FusionService.myProfileMode == ProfileMode.Add)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// One-shot AI update. With kbBrightnessOnly, the keyboard effect is resent at the current
        /// brightness with action byte 0. Otherwise the lightbar gets the keyboard's zone effect
        /// code and FusionLightService.myColor.
        /// </summary>
        private void OnTickAiLightEffect(object sender, EventArgs e)
        {
            _timerAiLightEffect.Stop();
            if (kbBrightnessOnly)
            {
                FusionLightService.UpdateLightBrightness(_ledBrightness);
                FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                int myColor = FusionLightService.GetLightColor();
                FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)0);
            }
            else
            {
                FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                int myColor = (int)FusionLightService.myColor;
                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)0);
            }
        }

        /// <summary>
        /// Applies an AI-chosen effect by list index. The effect is selected in the service, the
        /// brightness stored, the panels refreshed and the type persisted. Commands go out only for
        /// inputs 0 and 2.
        /// </summary>
        public void UpdateAiEffect(int myType, int myBrightness)
        {
            // Input 0 becomes index 3 and 2 stays 2; any other value is used as the index
            // directly.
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

            // Selects the effect without sending it, so the commands below read the new type.
            FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);

            _ledBrightness = myBrightness;
            _ledCustom = 0;
            FusionLightService.UpdateLightBrightness(_ledBrightness);

            OnPropertyChange("LedIndex");
            OnPropertyChange("LedCustom");
            OnPropertyChange("LedBrightness");
            ShowHideOptionUi();
            // Persists through the generic effect-type writer, not the zone-RGB one.
            RgbHelper.writeCurrentFusionLightEffectType2Registry();

            // For inputs 0 and 2, the keyboard gets the zone effect with action byte 2, and the
            // lightbar gets the same zone code with FusionLightService.myColor.
            if (myType == 0 || myType == 2)
            {
                FusionLightEffectZoneRgb myEffectType = FusionLightService.myLightTypeZoneRgb;
                int myColor = FusionLightService.GetLightColor();
                FusionLightService.SetLightEffect_100((byte)myEffectType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)2);
                FusionLightEffectZoneRgb myTypeLightbar = FusionLightService.myLightTypeZoneRgb;
                int myColorLightbar = (int)FusionLightService.myColor;
                FusionLightService.SetLightEffect_LightBar_100((byte)myTypeLightbar, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColorLightbar, (byte)_ledDirection, (byte)0);
            }

        }

        /// <summary>
        /// Set by AiBoostKeyboardLedControl: true only after a type-2 call, so that
        /// OnTickAiLightEffect updates the keyboard rather than the lightbar.
        /// </summary>
        private bool kbBrightnessOnly = false;
        /// <summary>
        /// Entry point for AI lighting. Brightness -1 resets both devices to the fixed sync-wave
        /// effect. Type 2 applies the raw brightness to keyboard and lightbar at once. Otherwise
        /// the level becomes a percentage and the type picks the effect through UpdateAiEffect.
        /// </summary>
        public void AiBoostKeyboardLedControl(int aiBrightness, int aiType)
        {
            // -1 ignores aiType and returns after the sync-wave reset.
            if (aiBrightness == -1)
            {
                UpdateEffectSynchAllWave(2, 100);
                return;
            }
             

            kbBrightnessOnly = false;
            // Type 2: the raw brightness goes to the keyboard's zone effect and to the lightbar's
            // current type and color, both with action byte 0.
            if (aiType == 2)
            {
                _ledBrightness = aiBrightness;
                FusionLightbarEffect lightbarType = FusionLightService.myLightbarType;
                int getLightBarColor = FusionLightService.GetLightbarColor();
                OnPropertyChange("LedBrightness");
                kbBrightnessOnly = true;
                FusionLightService.UpdateLightBrightness(_ledBrightness);
                FusionLightEffectZoneRgb myEffectType = FusionLightService.myLightTypeZoneRgb;
                int myColor = FusionLightService.GetLightColor();
                FusionLightService.SetLightEffect_100((byte)myEffectType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)0);
                FusionLightService.SetLightEffect_LightBar_100((byte)lightbarType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)getLightBarColor, (byte)_ledDirection, (byte)0);
                return;
            }
            
            // Levels 1 to 9 count down in tens (1→90, 5→50, 9→10), 0 and 10 give 0, and any other
            // value, including 30, 67 and 100, is used as a percentage.
            int myValueBrightness = 100;
            Console.WriteLine("------- my YE --------", ((int)FusionController.myYE).ToString());
            switch (aiBrightness)
            {
                case 0:
                    myValueBrightness = 0;
                    break;
                case 1:
                    myValueBrightness = 90;
                    break;
                case 2:
                    myValueBrightness = 80;
                    break;
                case 3:
                    myValueBrightness = 70;
                    break;
                case 4:
                    myValueBrightness = 60;
                    break;
                case 5:
                    myValueBrightness = 50;
                    break;
                case 6:
                    myValueBrightness = 40;
                    break;
                case 7:
                    myValueBrightness = 30;
                    break;
                case 8:
                    myValueBrightness = 20;
                    break;
                case 9:
                    myValueBrightness = 10;
                    break;
                case 10:
                    myValueBrightness = 0;
                    break;
                case 30:
                    myValueBrightness = 30;
                    break;
                case 67:
                    myValueBrightness = 67;
                    break;
                case 100:
                    myValueBrightness = 100;
                    break;
                default:
                    myValueBrightness = aiBrightness;
                    break;
            }
            
            

            // myType is the input to UpdateAiEffect: 0 selects index 3 and 2 selects index 2.
            int myType = 0;
            switch (aiType)
            {
                // Type 0 selects list index 2 and resets the Ione direction to its default value.
                case 0:
                    myType = 2;
                    FusionLightService.myIoneDirection = default(IoneDirection);
                    break;

                // Type 1 selects Static (index 3) in white, with color code 7 and RGB 255,255,255.
                // Any unlisted type also keeps myType 0, which selects index 3.
                case 1:
                    myType = 0; //  static
                    FusionLightService.UpdateLightColor(7);
                    FusionLightService.myRed = 255;
                    FusionLightService.myGreen = 255;
                    FusionLightService.myBlue = 255;
                    break;
                case 2:
                    myType = GetCurrentLedTypeFromRegistry();
                    FusionLightService.myRed = 255;
                    FusionLightService.myGreen = 66;
                    FusionLightService.myBlue = 0;
                    break;
                    
            }
            // Passes the percentage computed above, not the raw level.
            UpdateAiEffect(myType, myValueBrightness);
        }

        /// <summary>
        /// Maps the effect name stored in the registry, upper-cased, to a list index: STATIC 3,
        /// BREATHING 4, WAVE 5, NEON 6, SUNSET 0, SUNSETBREATHING 1, SUNSETNEON 2, CUSTOM 7, and 0
        /// for anything else. It also updates the service's effect type as it goes.
        /// </summary>
        private int GetCurrentLedTypeFromRegistry()
        {
            int myAiType = 0;
            string myCurrentEffect = RgbHelper.readCurrentFusionLightEffectTypeOfRegistry().ToUpper();
            if (myCurrentEffect == "STATIC")
            {
                FusionLightService.myLightTypeZoneRgb = FusionLightEffectZoneRgb.Static;
                myAiType = 3; // static
            }
            else if (myCurrentEffect == "BREATHING")
            {
                FusionLightService.myLightTypeZoneRgb = FusionLightEffectZoneRgb.Breathing;
                myAiType = 4; // pulse
            }
            else if (myCurrentEffect == "WAVE")
            {
                FusionLightService.myLightTypeZoneRgb = FusionLightEffectZoneRgb.Wave;
                myAiType = 5; // wave
            }
            else if (myCurrentEffect == "NEON")
            {
                FusionLightService.myLightTypeZoneRgb = FusionLightEffectZoneRgb.Neon;
                myAiType = 6;
            }
            else if (myCurrentEffect == "SUNSET")
            {
                FusionLightService.myLightTypeZoneRgb = FusionLightEffectZoneRgb.Sunset;
                myAiType = 0;
            }
            else if (myCurrentEffect == "SUNSETBREATHING")
            {
                FusionLightService.myLightType = FusionLightEffect.Debug;
                myAiType = 1;
            }
            else if (myCurrentEffect == "SUNSETNEON")
            {
                FusionLightService.myLightType = FusionLightEffect.CustomSetting_1;
                myAiType = 2;
            }
            else if (myCurrentEffect == "CUSTOM")
            {
                FusionLightService.myLightType = FusionLightEffect.CustomSetting_2;
                myAiType = 7; // custom
            }
            
            // An unmatched name leaves myAiType at 0 and the service type unchanged.
            return myAiType;
        }


        /// <summary>
        /// Sync-all mode. On ITE with a lightbar, both devices get the fixed wave command and
        /// _ledIndex becomes 5. On ITE without a lightbar, zones 1 to 3 are painted white for type
        /// 0, or red, green and blue for type 2, at a bucketed level. Other chipsets go through
        /// FusionController. The view is then refreshed and the type persisted.
        /// </summary>
        public void UpdateEffectSynchAllWave2(int myType, int myBrightness)
        {
            _ledIndex = myType;
            _ledBrightness = myBrightness;
            _ledCustom = 0;
            if (FusionController.myChipSet == FusionController.ChipSet.ITE)
            {
                // Brightness buckets: 0 gives 0, 1 to 30 gives 24, 31 to 67 gives 32, and above 67
                // gives 50; for example 50 gives 32.
                int mMyBright = 0;
                if (_ledBrightness ==0)
                {
                    mMyBright = 0;
                } else if (_ledBrightness <= 30)
                {
                    mMyBright = 24;
                }
                else if (_ledBrightness <= 67)
                {
                    mMyBright = 32;
                }
                else
                {
                    mMyBright = 50;
                }

                if (FusionController.ExistLightBar())
                {
                    _ledIndex = 5;
                    FusionLightService.UpdateLightBrightness(_ledBrightness);
                    // Fixed command bytes: effect 3, speed 50, brightness 100, color 1, direction
                    // 1 and action 0, identical for keyboard and lightbar.
                    FusionLightService.SetLightEffect_100((byte)3, (byte)50, (byte)100, (byte)1, (byte)1, (byte)0);
                    FusionLightService.SetLightEffect_LightBar_100((byte)3, (byte)50, (byte)100, (byte)1, (byte)1, (byte)0);
                }
                else
                {
                    // Types other than 0 and 2 paint nothing.
                    if (myType == 0)
                    {
                        FusionLightService.SetZoneColors(1, 255, 255, 255, mMyBright);
                        FusionLightService.SetZoneColors(2, 255, 255, 255, mMyBright);
                        FusionLightService.SetZoneColors(3, 255, 255, 255, mMyBright);
                    } else if (myType == 2)
                    {
                        FusionLightService.SetZoneColors(1, 255, 0, 0, mMyBright);
                        FusionLightService.SetZoneColors(2, 0, 255, 0, mMyBright);
                        FusionLightService.SetZoneColors(3, 0, 0, 255, mMyBright);
                    }
                   
                }
            }
            else
            {
                // Non-ITE chipsets re-apply the current list index through FusionController.
                FusionController.UpdateIoneLightType(_ledIndex);
                FusionController.changeLightEffect_Details((byte)0,"effectName");
            }
            OnPropertyChange("LedIndex");
            OnPropertyChange("LedCustom");
            OnPropertyChange("LedBrightness");
            // Raised values come from the fields set at the top, including any index change on the
            // ITE lightbar path.
            ShowHideOptionUi();
            RgbHelper.writeCurrentFusionLightEffectType2Registry();
        }

        /// <summary>
        /// ITE: the fixed effect (3, speed 50, brightness 100, color 1, direction 1) goes to the
        /// keyboard with action byte 2, then after a 500 ms wait the same values go to the
        /// lightbar. Other chipsets re-send the current list index through FusionController.
        /// </summary>
        public void UpdateEffectSynchAllWave(int myType, int myBrightness)
        {
            if (FusionController.myChipSet == FusionController.ChipSet.ITE)
            {
                FusionLightService.SetLightEffect_100((byte)3, (byte)50, (byte)100, (byte)1, (byte)1, (byte)2);
                // Blocks the calling thread for half a second between the two commands.
                Thread.Sleep(500);
                FusionLightService.SetLightEffect_LightBar_100((byte)3, (byte)50, (byte)100, (byte)1, (byte)1, (byte)0);
            }
            else
            {
                FusionController.UpdateIoneLightType(_ledIndex);
                FusionController.changeLightEffect_Details((byte)0, "effectName");
            }           
        }

        /// <summary>
        /// Snapshot before an external sync takes over the lights: persists the zone effect, then
        /// saves the list index and the lightbar type, color and speed that afterSynch restores.
        /// Custom (-1) is saved as 0, so after this has run afterSynch always takes its restore
        /// branch.
        /// </summary>
        public void beforeSynch()
        {
            // Writes the current zone state first, so afterSynch can read it back from the
            // registry.
            RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
            if (_ledIndex > -1)
            {
                beforeSynchLedIndex = _ledIndex;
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
        /// Restores the pre-sync state. The saved index is reselected (except in CPU lightbar
        /// mode), its registry settings are reloaded into fields, and the effect is re-applied in
        /// one of three ways. Forced restores apply at brightness 0 and bring brightness back
        /// afterwards. Finally the lightbar type and color are put back and resent twice after a
        /// 500 ms wait.
        /// </summary>
        public void afterSynch()
        {
            if (beforeSynchLedIndex > -1)
            {
                _ledIndex = beforeSynchLedIndex;
                // CPU lightbar mode skips reselection here; the branches below choose the effect
                // instead.
                if (beforeSynchLightbarLedType != (int)FusionLightbarEffect.CPU)
                {
                    FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
                }            
                // Reloads the saved settings of the selected effect before they are copied into
                // fields.
                RgbHelper.readFusionLightEffectOfRegistry(RgbHelper.getCurrentLightEffectZoneRgb());
                _ledDirection = FusionLightService.GetLightDirection() - 1;
                OnPropertyChange("LedDirection");
                _ledSpeed = FusionLightService.GetFusionSpeed();
                OnPropertyChange("LedSpeed");
                _ledBrightness = FusionLightService.GetFusionBrightness();
                OnPropertyChange("LedBrightness");

                // Forced restore: CPU lightbar mode selects index 3, and brightness stays at 0
                // until the effect has been re-applied below.
                if (FusionService.isForceAfterSynch)
                {
                    if (beforeSynchLightbarLedType == (int)FusionLightbarEffect.CPU)
                    {
                        FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(3);
                    }
                    FusionLightService.UpdateLightBrightness(0);
                }
                else
                {
                    // Normal restore with CPU lightbar mode selects list index 7.
                    if (beforeSynchLightbarLedType == (int)FusionLightbarEffect.CPU)
                    {
                        _ledIndex = 7;
                        FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
                    }
                }

                // Flash gets a green zone stash and zones 3, 4 and 5 set at level 50 instead of a
                // registry re-apply.
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash)
                {
                    FusionService.myZoneRed = 0;
                    FusionService.myZoneGreen = 255;
                    FusionService.myZoneBlue = 0;
                    FusionLightService.SetZoneColorsGen2(3, 50);
                    FusionLightService.SetZoneColorsGen2(4, 50);
                    FusionLightService.SetZoneColorsGen2(5, 50);
                }
                else if ((beforeSynchLedIndex == 2) && (beforeSynchLightbarLedType == (int)FusionLightbarEffect.Flash))
                {
                    // Saved index 2 with a Flash lightbar uses the sync variant: argument 2 when
                    // speed is unchanged since beforeSynch, and 0 otherwise.
                    if (_ledSpeed == beforeSynchLightbarLedSpeed)
                    {
                        FusionLightService.ChangeLightEffectByRegistryZoneRgb_synch(2);
                    }
                    else
                    {
                        FusionLightService.ChangeLightEffectByRegistryZoneRgb_synch(0);
                    }
                } else
                {
                    FusionLightService.ChangeLightEffectByRegistryZoneRgb();
                }

                // Brightness comes back only after the effect was applied at 0, and the force flag
                // is cleared so the next restore is a normal one.
                if (FusionService.isForceAfterSynch)
                {
                    FusionService.isForceAfterSynch = false;
                    FusionLightService.UpdateLightBrightness(_ledBrightness);
                }
                

                RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();

                OnPropertyChange("LedIndex");
                // The saved lightbar type and color go back into the service before they are
                // resent.
                FusionLightService.myLightbarType = (FusionLightbarEffect)beforeSynchLightbarLedType;
                FusionLightService.myLightbarColor = (FusionLightColor)beforeSynchLightbarLedColor;
                
                // The flag is set, then cleared right away by doLightbarAfterSync, which resends
                // after a 500 ms pause that blocks the calling thread.
                isAfterSynchLightbar = true;
                Thread.Sleep(500);
                doLightbarAfterSync();
            }
            else
            {
                // No snapshot (beforeSynch has not run): only the custom slot field is written,
                // and no property change is raised.
                _ledCustom = beforeSynchLedCustomIndex;
            }
        }
        /// <summary>
        /// Sends the saved lightbar type and color twice, 500 ms apart. Speed, brightness and
        /// direction come from the keyboard fields rather than from the snapshot.
        /// </summary>
        private void doLightbarAfterSync()
        {
            isAfterSynchLightbar = false;
            int myType = beforeSynchLightbarLedType;
            int myBright = _ledBrightness;
            int mySpeed = _ledSpeed;
            int myColor = beforeSynchLightbarLedColor;
            FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)0);
            Thread.Sleep(500);
            FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)0);
        }


        /// <summary>
        /// Zone 100 routes the RGB to the lightbar and ignores the brightness level; any other zone
        /// number is passed to SetZoneColors unchanged.
        /// </summary>
        public void setSynchZoneColor(int myZone, int myRed, int myGreen, int myBlue, int myBrightLevel)
        {

            if (myZone == 100)
            {
                 setSynchLightbar(myRed, myGreen, myBlue);
            }
            else
            {
                FusionLightService.SetZoneColors(myZone, myRed, myGreen, myBlue, myBrightLevel);
            }
            
        }

        public void setSynchLightbar(int rColor, int gColor, int bColor)
        {
            FusionLightService.SetZoneColorsLightBar(rColor, gColor, bColor);
        }

        public void setNewCustomColor(string myRgbNew)
        {

        }

        /// <summary>
        /// Saves the live state into the current registry profile, using the same "kb|lightbar"
        /// layout as addNewProfile. Nothing is saved when no profile is current or while the name
        /// editor is open.
        /// </summary>
        private void updateProfileXml()
        {
            string myProfile = RgbHelper.readCurrentProfileOfRegistry();
            if (myProfile != string.Empty)
            {
                // An open name editor means a profile edit is in progress, so the save is skipped.
                if (_advancedFormatEditProfile == Visibility.Visible)
                {
                    return;
                }
                string myId = myProfile;
                string myType = ((int)FusionLightService.myLightTypeZoneRgb).ToString();
                int myColor = FusionLightService.GetLightColor();
                // Refreshed before the lightbar getters so the saved lightbar values are current.
                FusionLightService.GetLightBarEffect();
                int myLightbarType = FusionLightService.GetLightbarType();
                int myLightbarColor = FusionLightService.GetLightbarColor();
                int myLightbarBrightness = FusionLightService.GetLightbarBrightness();
                int myLightbarSpeed = FusionLightService.GetLightbarSpeed();
                int myLightbarDirection = FusionLightService.GetLightbarDirection();
                string myColorPalllet = string.Empty;

                // Only the Flash effect stores a zone palette; other effects save an empty string.
                if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.Flash)
                {
                    myColorPalllet = Helpers.GetZoneRgbColorsSettingGen2();
                }

                // The current profile id from the registry must be numeric for Convert.ToInt32.
                Helpers.saveCurrentProfileLightEffect_ZoneRgbLightbar(myType + "|" + myLightbarType.ToString(), myColor.ToString() + "|" + myLightbarColor.ToString(), _ledBrightness.ToString() + "|" + myLightbarBrightness.ToString(), _ledSpeed.ToString() + "|" + myLightbarSpeed.ToString(), _ledDirection.ToString() + "|" + myLightbarDirection.ToString(), myColorPalllet, Convert.ToInt32(myId));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name. Names are plain strings, so a name without a
        /// matching property updates no binding.
        /// </summary>
        public void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
