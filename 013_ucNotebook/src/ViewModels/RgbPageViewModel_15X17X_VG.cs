/*
 * Backs a WPF lighting page for a keyboard and its lightbar, turning bound edits into calls on the
 * static FusionLightService, FusionController and RgbHelper layers. Property setters write each
 * change to the device and the registry at once. The two check boxes decide whether a change
 * reaches the keyboard, the lightbar or both; in the paired case the lightbar follows through a
 * one-shot 20 ms timer. Aggregator messages and profile commands load or save profiles, then
 * rebuild panel visibility through ShowHideOptionUi. Device state lives in static service fields,
 * so a change usually runs as type update, registry load, apply, then registry store.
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
using FusionController = KeyboardDomainLogic.FusionController;
using FusionLightService = KeyboardDomainLogic.FusionLightService;
using Helpers = KeyboardDomainLogic.Helpers;
using KeyboardModel;
using FusionLightEffect = KeyboardModel.FusionLightEffect;
using FusionLightColor = KeyboardModel.FusionLightColor;
using RgbHelper = KeyboardDomainLogic.RgbHelper;

namespace ucNotebook.ViewModels
{
    /// <summary>
    /// The list position in _ledIndex is the hub of this class. The constructor, GetData, the
    /// profile loaders and GetCurrentLedTypeFromRegistry each turn a device effect code into a
    /// position 0–11, or -1 for a custom slot. convertLedIndexByUi turns a position back into an
    /// effect code for lightbar writes. Keep all of these tables in step when an effect is added or
    /// the list is reordered.
    /// </summary>
    public class RgbPageViewModel_15X17X_VG : INotifyPropertyChanged, IRgbViewModel
    {
        /// <summary>
        /// Holds twelve LedType entries whose order defines the list positions. The constructor
        /// fills it, and setUICulture replaces it with translated names in the same order.
        /// </summary>
        private ObservableCollection<LedType> _ledGroup = new ObservableCollection<LedType>();
        /// <summary>
        /// Selected effect position 0–11 in _ledGroup, or -1 while a custom slot is selected.
        /// LedCustom, the profile loaders and setUICulture write the field directly, so the
        /// LedIndex setter's device writes don't run.
        /// </summary>
        private int _ledIndex;
        private int _ledBrightness;
        private int _ledSpeed;
        private int _ledDirection;
        private int _ledDirectionClock;
        /// <summary>
        /// 0 when no custom slot is chosen, otherwise 1–5. Slot n corresponds to device light type
        /// 51 + n - 1, so slot 1 is type 51 and slot 5 is type 55.
        /// </summary>
        private int _ledCustom;
        /// <summary>
        /// Routing flags for edits. With neither box checked, or the keyboard box checked, changes
        /// go to the keyboard. With the lightbar box only, they go straight to the lightbar. With
        /// both, the keyboard is written first and the lightbar then mirrors it with _ledSynch 2.
        /// </summary>
        private bool _isCheckedLightBar;
        private bool _isCheckedKeyboard;
        /// <summary>
        /// One-shot timer: OnTickLightbar stops it before doing anything. Several Start calls
        /// before it fires still produce a single deferred lightbar write.
        /// </summary>
        private DispatcherTimer _timerLightbar = new DispatcherTimer();
        /// <summary>
        /// Timer whose tick performs the same lightbar write as doAiKb, one second after it is
        /// started.
        /// </summary>
        private DispatcherTimer _timerAiLightEffect = new DispatcherTimer();
        /// <summary>
        /// Palette code used for lightbar writes. The colour buttons set red 1, green 2, yellow 3,
        /// blue 4, orange 5, purple 6 and white 7. changeLedType and the default-profile helpers
        /// refresh it from the keyboard's current colour.
        /// </summary>
        private int _ledColor = 1;
        /// <summary>
        /// Last byte of every lightbar write. It is set to 2 whenever both check boxes are checked,
        /// and to 0 on lightbar-only writes and default-profile writes.
        /// </summary>
        private int _ledSynch;

        /// <summary>
        /// Snapshot taken by beforeSynch and consumed by afterSynch. It holds the list position, or
        /// -1 with the custom slot kept in beforeSynchLedCustomIndex.
        /// </summary>
        private int beforeSynchLedIndex = -1;
        private int beforeSynchLedCustomIndex = -1;

        private bool _isSelectText;
        /// <summary>
        /// Bound flag that asks the view to select the text of the profile name box. The
        /// ProfileFocus message sets it together with IsFocusText; other code writes the field and
        /// notifies by hand.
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

        private bool _isFocusText;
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

        private string _editProfileName;
        /// <summary>
        /// Profile name typed in the edit box. SetProfileOk reads it to rename or add, and
        /// OnTickLightbar uses it when it completes an add. Unlike the other setters, this one
        /// raises the change even when the value is unchanged.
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
        /// Effect list selection. A new position reloads that effect's saved settings into the
        /// device through changeLedType, clears any custom slot, and tells the brightness panel
        /// which light type to show.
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
                    // changeLedType must run after the field holds the new position, because it
                    // converts that position to an effect and loads the effect's registry values
                    // into the page.
                    changeLedType();
                    _ledCustom = 0;
                    OnPropertyChange("LedCustom");

                    // Light type for the brightness panel. Position 2 gives 0. Position 0 gives 1
                    // when the keyboard colour code is 7 and 2 otherwise. Every other position
                    // gives 2. Example: Static with colour code 3 sends 2.
                    int bLight = 0;
                    if (_ledIndex == 2)
                    {
                        bLight = 0;
                    }
                    else if (_ledIndex == 0)
                    {
                        if (KeyboardDomainLogic.FusionLightService.GetLightColor() == 7)
                        {
                            bLight = 1;
                        }
                        else
                        {
                            bLight = 2;
                        }
                    }
                    else
                    {
                        bLight = 2;
                    }

                    if (myBrightGeneral != null)
                    {
                        myBrightGeneral.SynchLightTypeUi(bLight);
                        myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                    }

                    // The front view receives the ListBoxLostFocus request once the new effect has
                    // been applied.
                    myFontView.GetData("ListBoxLostFocus");

                }
            }
        }

        /// <summary>
        /// Custom slot selection 1–5. Setting 0 only stores the value and notifies. A positive slot
        /// deselects the effect list and loads that slot's key picture onto the keyboard.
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
                        // The field is written instead of the LedIndex property. That setter would
                        // reset _ledCustom to 0 and reload a built-in effect, undoing this
                        // selection.
                        _ledIndex = -1;
                        OnPropertyChange("LedIndex");

                        changeLedTypeCustom();

                        if (myBrightGeneral != null)
                        {
                            // Custom slots always report light type 2 to the brightness panel,
                            // along with the current brightness.
                            myBrightGeneral.SynchLightTypeUi(2);
                            myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Brightness slider. The keyboard gets the new value when the lightbar box is unchecked or
        /// the keyboard box is checked. The lightbar follows afterwards, through the timer when
        /// both boxes are checked or by a direct write when only the lightbar box is.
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
                    // These two branches do the same keyboard work. Together they cover every
                    // state except lightbar-only, which leaves the keyboard untouched.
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

                    // With both boxes checked the lightbar copies the keyboard. Its colour code is
                    // taken from the keyboard, and OnTickLightbar sends the write 20 ms later with
                    // the current list position.
                    if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
                    {
                        _ledSynch = 2;
                        _ledColor = FusionLightService.GetLightColor();
                        _timerLightbar.Start();
                    }
                    else if (_isCheckedKeyboard == false && _isCheckedLightBar == true)
                    {
                        // Lightbar only: the write goes straight to the lightbar with _ledSynch 0,
                        // without the timer used in the paired case.
                        _ledSynch = 0;
                        int myColor = FusionLightService.GetLightbarColor();
                        int myType = FusionLightService.GetLightbarType();
                        int myBrightness = FusionLightService.GetLightbarBrightness();
                        int myDirection = FusionLightService.GetLightbarDirection();
                        // The lightbar write keeps the lightbar's own effect type, colour and
                        // direction but takes speed and brightness from this page's fields.
                        FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)myDirection, (byte)_ledSynch);
                    }

                    // The brightness panel is updated on every change, whichever device received
                    // it.
                    myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                }
            }
        }

        /// <summary>
        /// Speed slider, routed exactly like LedBrightness. The keyboard is written first when it
        /// is a target, then the lightbar follows through the timer or a direct write.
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
                        // Lightbar only: the lightbar keeps its own type, colour and direction,
                        // and takes both speed and brightness from this page.
                        _ledSynch = 0;
                        int myColor = FusionLightService.GetLightbarColor();
                        int myType = FusionLightService.GetLightbarType();
                        int myBrightness = FusionLightService.GetLightbarBrightness();
                        int myDirection = FusionLightService.GetLightbarDirection();
                        FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)myDirection, (byte)_ledSynch);
                    }
                }
            }
        }

        /// <summary>
        /// Direction choice for effects that show AdvancedFormatDirection. CIO chipsets write
        /// either the lightbar (lightbar box only) or the keyboard's myIteDirection. Other chipsets
        /// go through FusionController.setNewDirection and the Ione registry writer.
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

                    if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.CIO)
                    {
                        if (_isCheckedKeyboard == false && _isCheckedLightBar == true)
                        {
                            int myType = (int)FusionLightService.myLightbarType;
                            int myColor = FusionLightService.GetLightbarColor();
                            // The lightbar swaps the first two values: UI 0 is sent as 1 and UI 1
                            // as 0, and any other value passes through. Example: UI 1 goes out as
                            // direction 0 with synch byte 0.
                            if (_ledDirection == 0)
                            {
                                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)1, (byte)0);
                            }
                            else if (_ledDirection == 1)
                            {
                                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)0, (byte)0);
                            }
                            else
                            {
                                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirection, (byte)0);
                            }
                        }
                        else
                        {
                            // The keyboard takes the UI value plus one, so UI 0 becomes
                            // myIteDirection 1 and UI 1 becomes 2. This matches the minus one
                            // applied when _ledDirection is read back from GetLightDirection.
                            FusionLightService.myIteDirection = (byte)(_ledDirection + 1);
                            FusionLightService.UpdateLightEffect();
                            RgbHelper.writeFusionLightEffect2Registry();
                        }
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
        /// Two-way toggle shown for light type 13. It reaches the device along the same three
        /// routes as LedDirection, each with its own encoding.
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

                    if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.CIO)
                    {
                        if (_isCheckedKeyboard == false && _isCheckedLightBar == true)
                        {
                            int myType = (int)FusionLightService.myLightbarType;
                            int myColor = FusionLightService.GetLightbarColor();
                            // Lightbar: 0 is sent as 1 and 1 as 2; any other value passes through
                            // unchanged.
                            if (_ledDirectionClock == 0)
                            {
                                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)1, (byte)0);
                            }
                            else if (_ledDirectionClock == 1)
                            {
                                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)2, (byte)0);
                            }
                            else
                            {
                                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)_ledDirectionClock, (byte)0);
                            }
                        }
                        else
                        {
                            // Keyboard: 0 becomes myIteDirection 1 and anything else becomes 2.
                            // The constructor and changeLedType read the toggle back as 0 for
                            // device directions 1 or 3, and as 1 otherwise.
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
                    else
                    {
                        // Other chipsets receive 4 for 0 and 5 for anything else through
                        // setNewDirection. The Ione registry writer then stores the result.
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
        /// The page's panel visibility switches follow. Their setters notify only on a real change.
        /// Most code in this class assigns the backing fields directly and raises notifications in
        /// batches, so a new panel must be added both to the field assignments and to the
        /// OnPropertyChange lists that go with them.
        /// </summary>
        private Visibility _advancedFormatLed;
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

        private Visibility _advancedFormatLedLightbar;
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

        private Visibility _advancedFormatLedLightbarZoneRgb;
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

        private Visibility _advancedFormatColorPicker;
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
        private Visibility _advancedFormatZoneRgb;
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

        private Visibility _advancedFormatEditProfile;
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

        private Visibility _advancedFormatCustomIone;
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

        private Visibility _advancedFormatCustomKb;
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

        private Visibility _advancedFormatBlackColor;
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

        private Visibility _advancedFormatColorsAllWhite;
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

        private Visibility _advancedFormatKbVE;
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
        private Visibility _advancedFormatDirection;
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

        private Visibility _advancedFormatColors;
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
        private Visibility _advancedFormatSpeed;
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

        private Visibility _advancedFormatDirectionClock;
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

        private Visibility _advancedFormatCustom;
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

        private Visibility _advancedFormatProfile;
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

        private Visibility _advancedFormatBrightness;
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

        private Visibility _advancedFormatStaticKb;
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

        /// <summary>
        /// The constructor picks one of the three layout panels below from getVeKeyMatrixType: 0
        /// shows the us panel, 1 the uk panel and 2 the jp panel.
        /// </summary>
        private Visibility _advancedFormatCustomKb_uk;
        public Visibility AdvancedFormatCustomKb_uk
        {
            get { return _advancedFormatCustomKb_uk; }
            set
            {
                if (_advancedFormatCustomKb_uk != value)
                {
                    _advancedFormatCustomKb_uk = value;
                    OnPropertyChange("AdvancedFormatCustomKb_uk");
                }
            }
        }

        private Visibility _advancedFormatCustomKb_us;
        public Visibility AdvancedFormatCustomKb_us
        {
            get { return _advancedFormatCustomKb_us; }
            set
            {
                if (_advancedFormatCustomKb_us != value)
                {
                    _advancedFormatCustomKb_us = value;
                    OnPropertyChange("AdvancedFormatCustomKb_us");
                }
            }
        }

        private Visibility _advancedFormatCustomKb_jp;
        public Visibility AdvancedFormatCustomKb_jp
        {
            get { return _advancedFormatCustomKb_jp; }
            set
            {
                if (_advancedFormatCustomKb_jp != value)
                {
                    _advancedFormatCustomKb_jp = value;
                    OnPropertyChange("AdvancedFormatCustomKb_jp");
                }
            }
        }

        private Visibility _advancedFormatKbVFZoneX5;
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

        private Visibility _advancedFormatX5LX7LVFLightbar;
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
        /// Makes IsCheckedLightBar broadcast FunLightBar only on its first change, whichever way
        /// the box goes.
        /// </summary>
        private bool isInitLightbar = false;
        /// <summary>
        /// Lightbar check box. Besides storing the flag, it switches between the keyboard LED panel
        /// and the lightbar panel and refreshes which option rows apply.
        /// </summary>
        public bool IsCheckedLightBar
        {
            get { return _isCheckedLightBar; }
            set
            {
                if (_isCheckedLightBar != value)
                {
                    _isCheckedLightBar = value;

                    if (isInitLightbar == false)
                    {
                        isInitLightbar = true;
                        FusionEventAggregator.BroadCast(MyFunValue.FunLightBar.ToString(), null, null);

                    }

                    if (_isCheckedLightBar == true)
                    {
                        Console.WriteLine("--- LightBar is check : true");
                        // With both boxes checked the keyboard LED panel stays and the custom
                        // section is hidden.
                        if (_isCheckedKeyboard == true)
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

                            //lightbar type
                            int myType = FusionLightService.GetLightbarType();
                            ShowHideOptionUi_Lightbar(myType);
                        }
                    }
                    else
                    {
                        Console.WriteLine("--- LightBar is check : flase");
                        _advancedFormatLedLightbar = Visibility.Collapsed;
                        _advancedFormatCustom = Visibility.Visible;
                        _advancedFormatLed = Visibility.Visible;
                        // Back to keyboard mode. The option rows are rebuilt only when the
                        // keyboard is on a custom type (51 or above), where ShowHideOptionUi hides
                        // the effect rows and shows the key editor.
                        if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
                        {
                            ShowHideOptionUi();
                        }
                    }
                    // Notifications are raised only after every field is set, so bindings see one
                    // consistent state.
                    OnPropertyChange("IsCheckedLightBar");
                    OnPropertyChange("AdvancedFormatLed");
                    OnPropertyChange("AdvancedFormatLedLightbar");
                    OnPropertyChange("AdvancedFormatCustom");
                    OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
                }
            }
        }

        /// <summary>
        /// Keyboard check box. The flag is mirrored into FusionService.bIsCheckedZoneRgbKb. The
        /// four branches below cover every combination of the two boxes, so the three panels are
        /// reset on each change.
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

                    // Panels per combination: both boxes checked shows the LED panel only;
                    // lightbar only shows the lightbar panel only; keyboard only, or neither,
                    // shows the LED and custom panels.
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

        /// <summary>
        /// Each colour command calls a Set…Color method that passes a fixed palette code. The
        /// declaration order is not the code order: yellow is 3, blue 4 and orange 5. Black affects
        /// custom slots only.
        /// </summary>
        public RelayCommand RedColorCommand { get; private set; }
        public RelayCommand GreenColorCommand { get; private set; }
        public RelayCommand BlueColorCommand { get; private set; }
        public RelayCommand OrangeColorCommand { get; private set; }
        public RelayCommand YellowColorCommand { get; private set; }
        public RelayCommand PurpleColorCommand { get; private set; }
        public RelayCommand WhiteColorCommand { get; private set; }
        public RelayCommand BlackColorCommand { get; private set; }
        /// <summary>
        /// ProfileOk and ProfileCancel serve the rename/add box. Apply saves the current state to
        /// the profile named in the registry, Default applies the default wave, and Reset reloads
        /// that profile.
        /// </summary>
        public RelayCommand ProfileOkCommand { get; private set; }
        public RelayCommand ProfileCancelCommand { get; private set; }

        public RelayCommand ApplyProfileCommand { get; private set; }
        public RelayCommand DefaultProfileCommand { get; private set; }
        public RelayCommand ResetProfileCommand { get; private set; }

        private int xHiRgbNow = -1;
        private int xHi2RgbNow = -1;
        private int xHi3RgbNow = -1;
        /// <summary>
        /// mx1–mx3 and xHiRgb–xHi3Rgb keep the hex pairs and values last parsed by
        /// setNewCustomColor.
        /// </summary>
        private string mx1 = string.Empty;
        private string mx2 = string.Empty;
        private string mx3 = string.Empty;
        private int xHiRgb = -1;
        private int xHi2Rgb = -1;
        private int xHi3Rgb = -1;

        /// <summary>
        /// The front view passed to the constructor. This class only calls its GetData, with the
        /// ListBoxLostFocus request after effect and colour changes.
        /// </summary>
        IGetSetData myFontView;
        /// <summary>
        /// Brightness panel attached by SetGeneralUI. It is null until then; LedIndex, LedCustom
        /// and the MAIN_2_BRIGHT_TYPE message skip it while it is null.
        /// </summary>
        public BrightnessLightType_Interface myBrightGeneral;

        /// <summary>
        /// Builds the effect list and reads the keyboard's current effect from the service. It
        /// turns that effect into the page's selection, brightness, speed and direction, picks the
        /// keyboard layout panel, and hooks up the two timers and the aggregator. Both check boxes
        /// start unchecked, so the first edits target the keyboard.
        /// </summary>
        public RgbPageViewModel_15X17X_VG(IGetSetData myFront)
        {
            myFontView = myFront;

            // The order of these twelve entries is the list position used everywhere: 0 Static, 1
            // Pulse, 2 Rainbow Wave, 3 Reactive, 4 Marquee, 5 Circle, 6 Rainbow, 7 Ripple, 8
            // Cycle, 9 Droplet, 10 Hedge, 11 Spiral.
            _ledGroup = new ObservableCollection<LedType>
            {
                new LedType()
                {
                    Name = "Static",
                    PictureIcon = "../Assets/Rgb/default/button_STATIC.png",
                    PictureIconClick = "../Assets/Rgb/click/button_STATIC.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_STATIC.png"

                },

                new LedType()
                {
                    Name = "Pulse",
                    PictureIcon = "../Assets/Rgb/default/button_PULSE.png",
                    PictureIconClick ="../Assets/Rgb/click/button_PULSE.png" ,
                    PictureIconHover = "../Assets/Rgb/hover/button_PULSE.png"
                },

                new LedType()
                {
                    Name = "Rainbow Wave",
                    PictureIcon = "../Assets/Rgb/default/button_WAVE.png",
                    PictureIconClick = "../Assets/Rgb/click/button_WAVE.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_WAVE.png"
                },

                new LedType()
                {
                    Name = "Reactive",
                    PictureIcon = "../Assets/Rgb/default/button_reactive.png",
                    PictureIconClick = "../Assets/Rgb/click/button_reactive-2.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_bloom.png"
                },

                new LedType()
                {
                    Name = "Marquee",
                    PictureIcon = "../Assets/Rgb/default/button_marquee.png",
                    PictureIconClick = "../Assets/Rgb/click/button_marquee.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_marquee.png"
                },

                new LedType()
                {
                    Name = "Circle",
                    PictureIcon = "../Assets/Rgb/default/button_circle.png",
                    PictureIconClick = "../Assets/Rgb/click/button_circle.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_circle.png"
                },

                new LedType()
                {
                    Name = "Rainbow",
                    PictureIcon = "../Assets/Rgb/default/button_rainbow.png",
                    PictureIconClick = "../Assets/Rgb/click/button_rainbow.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_rainbow.png"
                },

                new LedType()
                {
                    Name = "Ripple",
                    PictureIcon = "../Assets/Rgb/default/button_ripple.png",
                    PictureIconClick = "../Assets/Rgb/click/button_ripple-2.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_bloom.png"
                },

                new LedType()
                {
                    Name = "Cycle",
                    PictureIcon = "../Assets/Rgb/default/button_CYCLE.png",
                    PictureIconClick = "../Assets/Rgb/click/button_CYCLE.png" ,
                    PictureIconHover = "../Assets/Rgb/hover/button_CYCLE.png"
                },

                new LedType()
                {
                    Name = "Droplet",
                    PictureIcon = "../Assets/Rgb/default/button_droplet.png",
                    PictureIconClick = "../Assets/Rgb/click/button_droplet.png",
                    PictureIconHover = "../Assets/Rgb/hover/DROPLET_BN_02.png"
                },

                new LedType()
                {
                    Name = "Hedge",
                    PictureIcon = "../Assets/Rgb/default/button_hedge.png",
                    PictureIconClick = "../Assets/Rgb/click/button_hedge.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_hedge.png"
                },

                new LedType()
                {
                    Name = "Spiral",
                    PictureIcon = "../Assets/Rgb/default/button_spiral.png",
                    PictureIconClick = "../Assets/Rgb/click/button_spiral.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_spiral.png"
                },

            };

            // The page starts with the keyboard LED panel visible and every specialised panel
            // collapsed.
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

            RedColorCommand = new RelayCommand(SetRedColor);
            GreenColorCommand = new RelayCommand(SetGreenColor);
            BlueColorCommand = new RelayCommand(SetBlueColor);
            OrangeColorCommand = new RelayCommand(SetOrangeColor);
            YellowColorCommand = new RelayCommand(SetYellowColor);
            PurpleColorCommand = new RelayCommand(SetPurpleColor);
            WhiteColorCommand = new RelayCommand(SetWhiteColor);

            BlackColorCommand = new RelayCommand(SetBlackColor);

            ProfileOkCommand = new RelayCommand(SetProfileOk);
            ProfileCancelCommand = new RelayCommand(SetProfileCancel);

            ApplyProfileCommand = new RelayCommand(SetApplyProfile);
            DefaultProfileCommand = new RelayCommand(SetDefaultProfile);
            ResetProfileCommand = new RelayCommand(SetResetProfile);

            FusionLightService.GetLightEffect();
            // Maps device effect code to list position. The codes are not in list order: 11 maps
            // to 5 (Circle), 9 to 6, 6 to 7 and 8 to 8. A code with no case leaves _ledIndex at
            // its default 0.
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
            // Brightness is rounded down to a multiple of 10 for the slider: 57 becomes 50, and
            // 100 stays 100.
            _ledBrightness = (FusionLightService.GetFusionBrightness() / 10) * 10;
            _ledSpeed = FusionLightService.GetFusionSpeed();
            // Device directions start at 1 and the page's start at 0, so device direction 1 shows
            // as 0 and direction 2 as 1.
            _ledDirection = (int)(FusionLightService.GetLightDirection() - 1);
            // The toggle is derived only for type 13: device direction 1 or 3 gives 0, anything
            // else gives 1. Other types leave it at 0.
            if (FusionLightService.GetLightType() == 13)
            {
                if (FusionLightService.GetLightDirection() == 1 || FusionLightService.GetLightDirection() == 3)
                {
                    _ledDirectionClock = 0;
                }
                else
                {
                    _ledDirectionClock = 1;
                }
            }

            // Types 51 and above are custom slots. Type 53 gives slot 3, and the list selection is
            // cleared with -1.
            if (FusionLightService.GetLightType() < 51)
            {
                _ledCustom = 0;
            }
            else
            {
                _ledCustom = FusionLightService.GetLightType() - 51 + 1;
                _ledIndex = -1;
            }

            int type = KeyboardDomainLogic.FusionController.getVeKeyMatrixType();
            // For 3, or any value without a case, none of the three layout fields is assigned.
            // They keep default(Visibility), which is Visible.
            switch (type)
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
                    //15X17X
                    break;
            }
            OnPropertyChange("AdvancedFormatCustomKb_us");
            OnPropertyChange("AdvancedFormatCustomKb_uk");
            OnPropertyChange("AdvancedFormatCustomKb_jp");
            // The rows are built after _ledCustom is known, because the custom branch in
            // ShowHideOptionUi reads it.
            ShowHideOptionUi();

            _isCheckedLightBar = false;
            _isCheckedKeyboard = false;
            // Each Start of this timer gives exactly one write 20 ms later, because OnTickLightbar
            // stops the timer first.
            _timerLightbar.Tick += OnTickLightbar;
            _timerLightbar.Interval = TimeSpan.FromMilliseconds(20d);

            // From here on, OnMessageReceived handles aggregator messages for this instance.
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;

            FusionLightService.GetLightBarEffect();

            _advancedFormatX5LX7LVFLightbar = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatX5LX7LVFLightbar");


            // This handler sends the same lightbar write as doAiKb, chosen by brightnessOnly.
            _timerAiLightEffect.Tick += OnTickAiLightEffect;
            _timerAiLightEffect.Interval = TimeSpan.FromSeconds(1d);

        }

        /// <summary>
        /// Sends the deferred lightbar write with the page's current list position, speed,
        /// brightness, colour code, direction and synch byte, then announces the effect type
        /// through FunZoneRgb. When changeLedType_ProfileNewDefault has set bDoUpdateLightLedUi, it
        /// also completes the new profile.
        /// </summary>
        private void OnTickLightbar(object sender, EventArgs e)
        {
            _timerLightbar.Stop();

            // A custom selection (-1) converts to STATIC, so in custom mode the lightbar receives
            // a static effect.
            int myType = convertLedIndexByUi();

            FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)_ledSynch);
            FusionEventAggregator.BroadCast(MyFunValue.FunZoneRgb.ToString(), myType.ToString(), null);

            // The flag is cleared first so a later tick can't save the profile again. The lightbar
            // settings go to the registry before the profile is created. The profile then stores
            // both keyboard and lightbar values under the edit-box name, and the box is hidden.
            if (bDoUpdateLightLedUi == true)
            {
                bDoUpdateLightLedUi = false;
                UpdateLightbarSettingsOfRegistry();
                addNewProfile(_editProfileName);
                FusionService.editProfileName = _editProfileName;
                _advancedFormatEditProfile = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatEditProfile");
                FusionEventAggregator.BroadCast(MyFunValue.ProfileDone.ToString(), _editProfileName, null);
            }

        }

        /// <summary>
        /// Dispatches aggregator messages. message must be the numeric value of a MyFunValue,
        /// because Convert.ToInt32 throws on anything else. data carries a number for the
        /// lightbar-type and brightness-type messages.
        /// </summary>
        private void OnMessageReceived(string message, string data, string data2)
        {
            int myType = Convert.ToInt32(message);

            switch (myType)
            {
                case (int)MyFunValue.ProfileFocus:
                    // ProfileFocus with an empty shared name does nothing. Otherwise the edit box
                    // is shown with that name, focused and fully selected.
                    if (FusionService.editProfileName.Length < 1) return;
                    _advancedFormatEditProfile = Visibility.Visible;
                    OnPropertyChange("AdvancedFormatEditProfile");
                    Console.WriteLine("----- profile name ---" + FusionService.editProfileName);
                    _editProfileName = FusionService.editProfileName;
                    OnPropertyChange("EditProfileName");
                    _isFocusText = true; OnPropertyChange("IsFocusText");
                    _isSelectText = true; OnPropertyChange("IsSelectText");
                    break;
                // Import refreshes the page from the imported file, then saves the result into the
                // profile named in the registry.
                case (int)MyFunValue.ProfileImport:
                    EditProfileEvent();
                    updateProfileXml();
                    break;
                case (int)MyFunValue.ProfileExport:
                    EditProfileEvent();
                    break;
                // New takes the name from FusionService.myProfileName and runs the add as if OK
                // had been pressed. The default wave is applied now, and the profile is saved on
                // the next lightbar tick.
                case (int)MyFunValue.ProfileNew:
                    _editProfileName = FusionService.myProfileName;
                    FusionService.myProfileMode = ProfileMode.Add;
                    SetProfileOk();
                    FusionController.UpdateProfileSelectedDateXml(RgbHelper.readCurrentProfileOfRegistry());
                    break;
                // Add: when FusionService.profileChange is set, the profile named in the registry
                // is loaded for both devices and the page is rebuilt from the keyboard's new type.
                // The table uses the same positions as SetResetProfile.
                case (int)MyFunValue.ProfileAdd:
                    FusionService.myProfileMode = ProfileMode.Add;
                    if (FusionService.profileChange != string.Empty)
                    {
                        string myProfileId = RgbHelper.readCurrentProfileOfRegistry();
                        if (myProfileId != string.Empty)
                        {
                            Helpers.LoadProfileLightEffect_KbLightbar(Convert.ToInt32(myProfileId));
                        }

                        // If no branch below matches, myIndex keeps the raw effect code from
                        // GetLightType.
                        int myIndex = FusionLightService.GetLightType();
                        if (FusionLightService.myLightType == FusionLightEffect.STATIC)
                        {
                            myIndex = 0;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.BREATHING)
                        {
                            myIndex = 1;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.WAVE)
                        {
                            myIndex = 2;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.FADE_ON_KEYPRESS)
                        {
                            myIndex = 3;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.MARQUEE)
                        {
                            myIndex = 4;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.CIRCLEMARQUEE)
                        {
                            myIndex = 5;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.RAINBOWMARQUEE)
                        {
                            myIndex = 6;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.RIPPLE)
                        {
                            myIndex = 7;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.NEON)
                        {
                            myIndex = 8;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.RAINDROP)
                        {
                            myIndex = 9;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.HEDGE)
                        {
                            myIndex = 10;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.ROTATE)
                        {
                            myIndex = 11;
                        }
                        else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM1 ||
                            FusionLightService.myLightType == FusionLightEffect.CUSTOM2 ||
                            FusionLightService.myLightType == FusionLightEffect.CUSTOM3 ||
                            FusionLightService.myLightType == FusionLightEffect.CUSTOM4 ||
                            FusionLightService.myLightType == FusionLightEffect.CUSTOM5)
                        {
                            myIndex = -1;
                        }
                        // Custom types leave the list unselected (-1) and pick slot 1–5. Built-in
                        // types clear the slot.
                        if (myIndex < 0)
                        {
                            if (FusionLightService.myLightType == FusionLightEffect.CUSTOM1)
                            {
                                _ledCustom = 1;
                            }
                            else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM2)
                            {
                                _ledCustom = 2;
                            }
                            else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM3)
                            {
                                _ledCustom = 3;
                            }
                            else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM4)
                            {
                                _ledCustom = 4;
                            }
                            else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM5)
                            {
                                _ledCustom = 5;
                            }
                            OnPropertyChange("LedCustom");
                            _ledIndex = myIndex;

                        }
                        else
                        {
                            _ledCustom = 0;
                            _ledIndex = myIndex;
                            OnPropertyChange("LedCustom");
                        }

                        // Unlike in the constructor, brightness is taken unrounded here.
                        _ledBrightness = (FusionLightService.GetFusionBrightness());
                        _ledSpeed = FusionLightService.GetFusionSpeed();
                        OnPropertyChange("LedIndex");
                        OnPropertyChange("LedBrightness");
                        OnPropertyChange("LedSpeed");
                        ShowHideOptionUi();

                        KeyboardDomainLogic.FusionController.UpdateProfileSelectedDateXml(myProfileId);
                    }

                    break;
                // Lightbar-type messages only refresh the option rows. data is the type code as
                // text; for example "3" shows the direction and speed rows.
                case (int)MyFunValue.MY_ACTION_LIGHTBAR_TYPE:
                    int myTypeLightbar = Convert.ToInt32(data);
                    ShowHideOptionUi_Lightbar(myTypeLightbar);
                    break;
                // The brightness panel's light type is forwarded when a panel is attached.
                case (int)MyFunValue.MAIN_2_BRIGHT_TYPE:
                    if (myBrightGeneral != null)
                    {
                        myBrightGeneral.SynchLightTypeUi(Convert.ToInt32(data));
                    }
                    break;
            }
        }

        /// <summary>
        /// Applies the effect at _ledIndex to the keyboard. The service is switched to that effect
        /// without sending it, the effect's saved registry values are loaded, and the page fields
        /// are refreshed from them. Only then is the effect sent and its type stored as current.
        /// With both boxes checked it also schedules the matching lightbar write.
        /// </summary>
        private void changeLedType()
        {
            // With -1 (custom) the device steps are skipped, but the option rows, colour and
            // lightbar sync below still run.
            if (_ledIndex > -1)
            {
                FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffect(_ledIndex);
                RgbHelper.readFusionLightEffectOfRegistry(RgbHelper.getCurrentLightEffect());

                _ledDirection = (int)(FusionLightService.GetLightDirection() - 1);
                OnPropertyChange("LedDirection");
                _ledSpeed = FusionLightService.GetFusionSpeed();
                OnPropertyChange("LedSpeed");
                _ledBrightness = FusionLightService.GetFusionBrightness();
                OnPropertyChange("LedBrightness");
                // Device direction 1 or 3 maps to toggle 0 and any other direction to 1. This
                // happens for every effect, not only type 13.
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

                FusionLightService.ChangeLightEffectByRegistry();
                RgbHelper.writeCurrentFusionLightEffectType2Registry();
            }

            ShowHideOptionUi();
            // The keyboard's colour code becomes the lightbar's colour, so a paired write copies
            // it.
            int myColor = FusionLightService.GetLightColor();
            _ledColor = myColor;
            if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
            {
                int myTypeIndex = convertLedIndexByUi();
                // Converted codes 5, 11 and 9 also set lightbar direction 1. _ledSynch ends up 2
                // whatever the code.
                switch (myTypeIndex)
                {
                    case 5:
                    case 11:
                    case 9:
                        _ledSynch = 2;
                        _ledDirection = 1;
                        break;
                    default:
                        break;
                }
                if (myTypeIndex == 12)
                {
                    _ledSynch = 2;
                }

                _ledSynch = 2;
                Console.WriteLine("---- my type ----" + myTypeIndex.ToString());
                _timerLightbar.Start();
            }
        }

        /// <summary>
        /// Switches the keyboard to the slot in _ledCustom; slot n is type 51 + n - 1, so slot 2 is
        /// type 52. The key picture for that type is loaded, the registry settings read and the
        /// type stored as current. Brightness is then refreshed and the effect applied before the
        /// rows are rebuilt.
        /// </summary>
        private void changeLedTypeCustom()
        {
            FusionLightService.UpdateLightType(51 + _ledCustom - 1);
            FusionLightService.LoadPictureMatrixValue((FusionLightEffect)FusionLightService.GetLightType());
            RgbHelper.readFusionLightEffectOfRegistry(RgbHelper.getCurrentLightEffect());
            RgbHelper.writeCurrentFusionLightEffectType2Registry();

            _ledBrightness = FusionLightService.GetFusionBrightness();
            OnPropertyChange("LedBrightness");
            FusionLightService.UpdateLightEffect();
            ShowHideOptionUi();
        }

        /// <summary>
        /// Sets the list position and brightness from outside, clears any custom slot and reapplies
        /// the keyboard effect with the new brightness. The effect type itself is whatever the
        /// service already holds.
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
        /// Refreshes the page after a profile load. Position -1 means the loaded type is custom,
        /// and the slot is read from FusionLightService.myLightType. For a built-in position,
        /// _ledCustom keeps its value.
        /// </summary>
        public void UpdateProfileEffect(int myType, int myBrightness)
        {
            _ledIndex = myType;
            _ledBrightness = myBrightness;
            OnPropertyChange("LedIndex");
            OnPropertyChange("LedBrightness");
            if (myType == -1)
            {
                if (FusionLightService.myLightType == FusionLightEffect.CUSTOM1)
                {
                    _ledCustom = 1;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM2)
                {
                    _ledCustom = 2;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM3)
                {
                    _ledCustom = 3;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM4)
                {
                    _ledCustom = 4;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM5)
                {
                    _ledCustom = 5;
                }
                OnPropertyChange("LedCustom");
            }
            ShowHideOptionUi();
        }

        /// <summary>
        /// Inverse of the list tables: it turns a list position into a FusionLightEffect code for
        /// lightbar writes. -1 and any value outside 0–11 give STATIC. Position 3 gives
        /// FLASH_ON_KEYPRESS, while the loaders map FADE_ON_KEYPRESS to 3 and GetData maps both
        /// codes 4 and 7 to 3.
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
                    myType = (int)FusionLightEffect.FLASH_ON_KEYPRESS;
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
                    myType = (int)FusionLightEffect.ROTATE;
                    break;
            }
            return myType;
        }

        /// <summary>
        /// Recomputes which option rows apply to the keyboard's current light type. The direction,
        /// colour, speed and toggle rows come from the type code. A code with no case, such as a
        /// custom type, keeps the previous values until the custom block below overrides them.
        /// </summary>
        private void ShowHideOptionUi()
        {

            _advancedFormatZoneRgb = Visibility.Collapsed;
            _advancedFormatCustom = Visibility.Visible;
            _advancedFormatColorsAllWhite = Visibility.Collapsed;
            _advancedFormatProfile = Visibility.Visible;


            // Example: type 3 shows the direction and speed rows and hides colours; type 13 also
            // shows the toggle row.
            int myType = FusionLightService.GetLightType();
            switch (myType)
            {
                case 1:     //STATIC
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Collapsed;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 2:     //BREATHING
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 3:     //WAVE
                    _advancedFormatDirection = Visibility.Visible;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 4:     //FADEONKEYPRESS
                case 7:     //FLASHONKEYPRESS
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Collapsed;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 5:     //MARQUEE
                case 11:    //CIRCLEMARQUEE
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 9:     //RAINBOWMARQUEE
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 6:     //RIPPLE
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 8:     //NEON
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 10:    //RAINDROP
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 13:    //ROTATE
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Visible;
                    break;
                case 12:    //HEDGE
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
            }

            //custom
            if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
            {
                // Only slots 1–5 switch to the key editor. With any other _ledCustom, the rows
                // from the type switch remain.
                int myLightIndex = _ledCustom;
                switch (myLightIndex)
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
                }
                // The field is cleared without the IsCheckedKeyboard setter, so
                // FusionService.bIsCheckedZoneRgbKb and that setter's panel switching are not run
                // here.
                _isCheckedKeyboard = false;
                OnPropertyChange("IsCheckedKeyboard");
            }
            else
            {
                // Built-in types show the static palette and the brightness slider, and hide the
                // key editor, the black button and the picker.
                _advancedFormatStaticKb = Visibility.Visible;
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
        /// Applies the same row rules to the lightbar, keyed by the lightbar's own type code. Codes
        /// 0x40, 0x41 and 0x43 show only the speed row, and codes without a case keep the previous
        /// rows. The colour picker is always hidden. With the lightbar box checked, the static
        /// palette and brightness replace the key editor.
        /// </summary>
        private void ShowHideOptionUi_Lightbar(int myTypeLightbar)
        {
            switch (myTypeLightbar)
            {
                case 0x01:     //STATIC
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Collapsed;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 0x02:     //BREATHING
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 0x03:     //WAVE
                    _advancedFormatDirection = Visibility.Visible;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 0x04:     //FADEONKEYPRESS
                case 0x07:     //FLASHONKEYPRESS
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Collapsed;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 0x05:     //MARQUEE
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 0x0A:     //RAINDROP
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 0x06:     //RIPPLE
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 0x08:    //NEON
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 0x0C:    //HEDGE
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                // Unlike in the keyboard table, 0x0D does not show the toggle row here.
                case 0x0D:    //Roatate
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 0x40:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 0x41:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 0x43:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
            }

            OnPropertyChange("AdvancedFormatDirection");
            OnPropertyChange("AdvancedFormatColors");
            OnPropertyChange("AdvancedFormatSpeed");
            OnPropertyChange("AdvancedFormatDirectionClock");

            _advancedFormatColorPicker = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatColorPicker");

            if (_isCheckedLightBar == true)
            {
                _advancedFormatCustomKb = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatCustomKb");
                _advancedFormatStaticKb = Visibility.Visible;
                OnPropertyChange("AdvancedFormatStaticKb");
                _advancedFormatBrightness = Visibility.Visible;
                OnPropertyChange("AdvancedFormatBrightness");
                _advancedFormatBlackColor = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatBlackColor");
            }

        }

        /// <summary>
        /// Saves the current keyboard and lightbar values into the profile named in the registry.
        /// </summary>
        private void SetApplyProfile()
        {
            updateProfileXml();
        }

        /// <summary>
        /// Applies the default wave effect without creating a profile.
        /// </summary>
        private void SetDefaultProfile()
        {
            changeLedType_ProfileNewDefault_clicked();
        }

        /// <summary>
        /// Reloads the profile named in the registry for keyboard and lightbar and rebuilds the
        /// page from the loaded keyboard type. It then writes the zone-RGB and lightbar registry
        /// entries and broadcasts ProfileReset. With no registry id nothing is loaded, and the page
        /// is rebuilt from the service's current state.
        /// </summary>
        private void SetResetProfile()
        {
            string myProfileId = RgbHelper.readCurrentProfileOfRegistry();
            if (myProfileId != string.Empty)
            {
                Helpers.LoadProfileLightEffect_KbLightbar(Convert.ToInt32(myProfileId));
            }


            // Maps type to list position, in the same order as ProfileAdd. An unmatched type
            // leaves the raw code in myIndex.
            int myIndex = FusionLightService.GetLightType();
            if (FusionLightService.myLightType == FusionLightEffect.STATIC)
            {
                myIndex = 0;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.BREATHING)
            {
                myIndex = 1;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.WAVE)
            {
                myIndex = 2;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.FADE_ON_KEYPRESS)
            {
                myIndex = 3;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.MARQUEE)
            {
                myIndex = 4;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.CIRCLEMARQUEE)
            {
                myIndex = 5;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.RAINBOWMARQUEE)
            {
                myIndex = 6;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.RIPPLE)
            {
                myIndex = 7;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.NEON)
            {
                myIndex = 8;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.RAINDROP)
            {
                myIndex = 9;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.HEDGE)
            {
                myIndex = 10;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.ROTATE)
            {
                myIndex = 11;
            }
            else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM1 ||
                FusionLightService.myLightType == FusionLightEffect.CUSTOM2 ||
                FusionLightService.myLightType == FusionLightEffect.CUSTOM3 ||
                FusionLightService.myLightType == FusionLightEffect.CUSTOM4 ||
                FusionLightService.myLightType == FusionLightEffect.CUSTOM5)
            {
                myIndex = -1;
            }

            if (myIndex < 0)
            {
                if (FusionLightService.myLightType == FusionLightEffect.CUSTOM1)
                {
                    _ledCustom = 1;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM2)
                {
                    _ledCustom = 2;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM3)
                {
                    _ledCustom = 3;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM4)
                {
                    _ledCustom = 4;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM5)
                {
                    _ledCustom = 5;
                }
                OnPropertyChange("LedCustom");
                _ledIndex = myIndex;

            }
            else
            {
                _ledCustom = 0;
                OnPropertyChange("LedCustom");
                _ledIndex = myIndex;
            }

            // Brightness and speed come straight from the service, unrounded.
            _ledBrightness = FusionLightService.GetFusionBrightness();
            _ledSpeed = FusionLightService.GetFusionSpeed();

            OnPropertyChange("LedIndex");
            OnPropertyChange("LedBrightness");
            OnPropertyChange("LedSpeed");
            ShowHideOptionUi();

            RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
            UpdateLightbarSettingsOfRegistry();

            FusionEventAggregator.BroadCast(MyFunValue.ProfileReset.ToString(), null, null);
        }

        /// <summary>
        /// Confirms the name box. Edit mode renames the current profile and broadcasts "id|name",
        /// such as "4|Gaming", through ProfileChange. Add mode applies the default wave and leaves
        /// the save to the next lightbar tick. Other modes, and an empty name, do nothing.
        /// </summary>
        private void SetProfileOk()
        {
            if (_editProfileName.Length > 0)
            {
                if (FusionService.myProfileMode == ProfileMode.Edit)
                {
                    string id = RgbHelper.readCurrentProfileOfRegistry();
                    updateProfileName(id, _editProfileName);
                    string callback = id + "|" + _editProfileName;
                    FusionEventAggregator.BroadCast(MyFunValue.ProfileChange.ToString(), callback, null);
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
        /// Default for a new profile: list position 2 with speed 100, brightness 100 and direction
        /// 0, sent as WAVE with device direction 1. bDoUpdateLightLedUi makes the following
        /// OnTickLightbar create the profile after the lightbar write, so the profile records both
        /// devices.
        /// </summary>
        private void changeLedType_ProfileNewDefault()

        {
            _ledIndex = 2;
            OnPropertyChange("LedIndex");
            _ledSpeed = 100;
            _ledBrightness = 100;
            _ledDirection = 0;
            FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffect(_ledIndex);
            // The send uses the _ledColor held before this call. It is refreshed from the keyboard
            // only afterwards, for the lightbar tick.
            FusionLightService.SetLightEffect_100((byte)FusionLightEffect.WAVE, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)(_ledDirection + 1), 0);

            OnPropertyChange("LedDirection");
            OnPropertyChange("LedSpeed");
            OnPropertyChange("LedBrightness");

            RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();

            ShowHideOptionUi();
            int myColor = FusionLightService.GetLightColor();
            _ledColor = myColor;

            //wave / wave
            _ledSynch = 0;

            // Here the custom slot is cleared after the send, whereas the clicked variant clears
            // it before.
            _ledCustom = 0;
            OnPropertyChange("LedCustom");

            bDoUpdateLightLedUi = true;
            _timerLightbar.Start();
        }


        /// <summary>
        /// Same default as changeLedType_ProfileNewDefault, for the Default button. The custom slot
        /// is cleared first, and no profile is created because bDoUpdateLightLedUi stays unset.
        /// </summary>
        private void changeLedType_ProfileNewDefault_clicked()

        {
            _ledIndex = 2;
            OnPropertyChange("LedIndex");
            _ledCustom = 0;
            OnPropertyChange("LedCustom");
            _ledSpeed = 100;
            _ledBrightness = 100;
            _ledDirection = 0;
            FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffect(_ledIndex);
            FusionLightService.SetLightEffect_100((byte)FusionLightEffect.WAVE, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)(_ledDirection + 1), 0);

            OnPropertyChange("LedDirection");
            OnPropertyChange("LedSpeed");
            OnPropertyChange("LedBrightness");

            RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();

            ShowHideOptionUi();
            int myColor = FusionLightService.GetLightColor();
            _ledColor = myColor;

            //wave / wave
            _ledSynch = 0;

            _timerLightbar.Start();
        }

        /// <summary>
        /// Stores the lightbar's current values under "lightbar" plus the type's enum name, as
        /// colour|brightness|speed|direction. Colour 3, brightness 80, speed 50 and direction 1
        /// give "3|80|50|1". The "g" format yields the name, or the number for a value without a
        /// name.
        /// </summary>
        private void UpdateLightbarSettingsOfRegistry()
        {
            int myColor = FusionLightService.GetLightbarColor();
            int mySpeed = FusionLightService.GetLightbarSpeed();
            int myDirection = FusionLightService.GetLightbarDirection();
            int myBrightness = FusionLightService.GetLightbarBrightness();


            RgbHelper.writeFusionLightEffect2RegistryLightbar("lightbar" + FusionLightService.myLightbarType.ToString("g"), ((int)myColor + "|" + myBrightness + "|" + mySpeed + "|" + myDirection));
        }

        /// <summary>
        /// Hides the name box and tells other listeners through ProfileCancel; nothing is saved.
        /// </summary>
        private void SetProfileCancel()
        {
            _advancedFormatEditProfile = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatEditProfile");

            FusionEventAggregator.BroadCast(MyFunValue.ProfileCancel.ToString(), null, null);
        }

        /// <summary>
        /// The colour buttons share one flow. Lightbar only: the code is broadcast as
        /// MY_ACTION_STATIC_COLOR_LIGHTBAR and nothing else runs. Custom type: the checked keys are
        /// painted and the key picture sent. Otherwise the keyboard colour code is set, applied and
        /// stored, and with both boxes checked the lightbar follows through the timer. Red uses
        /// code 1.
        /// </summary>
        private void SetRedColor()
        {
            if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
            {
                FusionEventAggregator.BroadCast(MyFunValue.MY_ACTION_STATIC_COLOR_LIGHTBAR.ToString(), 1.ToString(), null);
                return;
            }
            if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
            {
                //custom
                if (FusionService.lstCheckedKey.Count < 1) return;
                // At least one key must be checked. The slot's picture is loaded before painting,
                // and the slot byte sent is the type minus 51, so type 53 sends 2.
                int myIndex = FusionLightService.GetLightType();
                FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myIndex);
                SetCustomSingleColor(0xFF, 0, 0);
                FusionLightService.SetPictureMatrix2Device((byte)(((byte)myIndex) - 51));
            }
            else
            {
                FusionLightService.UpdateLightColor(1);
                FusionLightService.UpdateLightEffect();
                RgbHelper.writeFusionLightEffect2Registry();
                // On the Static effect the brightness panel is told light type 2. White sends 1
                // instead, matching the LedIndex setter's rule for colour code 7.
                if (_ledIndex == 0)
                {
                    myBrightGeneral.SynchLightTypeUi(2);
                }
            }

            if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
            {
                _ledColor = 1;
                _ledSynch = 2;
                // The converted code isn't kept; OnTickLightbar converts _ledIndex again when it
                // fires.
                convertLedIndexByUi();
                _timerLightbar.Start();
            }
            // The front view gets ListBoxLostFocus on every path except the lightbar-only return
            // and the custom return with no checked key.
            myFontView.GetData("ListBoxLostFocus");
        }
        /// <summary>
        /// Green follows the same flow with code 2 and paints custom keys 0, 0xFF, 0.
        /// </summary>
        private void SetGreenColor()
        {
            if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
            {
                FusionEventAggregator.BroadCast(MyFunValue.MY_ACTION_STATIC_COLOR_LIGHTBAR.ToString(), 2.ToString(), null);
                return;
            }
            if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
            {
                //custom
                if (FusionService.lstCheckedKey.Count < 1) return;
                int myIndex = FusionLightService.GetLightType();
                FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myIndex);
                SetCustomSingleColor(0, 0xFF, 0);
                FusionLightService.SetPictureMatrix2Device((byte)(((byte)myIndex) - 51));
            }
            else
            {
                FusionLightService.UpdateLightColor(2);
                FusionLightService.UpdateLightEffect();
                RgbHelper.writeFusionLightEffect2Registry();
                if (_ledIndex == 0)
                {
                    myBrightGeneral.SynchLightTypeUi(2);
                }
            }

            if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
            {
                _ledColor = 2;
                _ledSynch = 2;
                convertLedIndexByUi();
                _timerLightbar.Start();
            }
            myFontView.GetData("ListBoxLostFocus");
        }
        /// <summary>
        /// Blue follows the same flow with code 4 and paints custom keys 0, 0, 0xFF.
        /// </summary>
        private void SetBlueColor()
        {
            if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
            {
                FusionEventAggregator.BroadCast(MyFunValue.MY_ACTION_STATIC_COLOR_LIGHTBAR.ToString(), 4.ToString(), null);
                return;
            }
            if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
            {
                //custom
                if (FusionService.lstCheckedKey.Count < 1) return;
                int myIndex = FusionLightService.GetLightType();
                FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myIndex);
                SetCustomSingleColor(0, 0, 0xFF);
                FusionLightService.SetPictureMatrix2Device((byte)(((byte)myIndex) - 51));
            }
            else
            {
                FusionLightService.UpdateLightColor(4);
                FusionLightService.UpdateLightEffect();
                RgbHelper.writeFusionLightEffect2Registry();
                if (_ledIndex == 0)
                {
                    myBrightGeneral.SynchLightTypeUi(2);
                }
            }

            if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
            {
                _ledColor = 4;
                _ledSynch = 2;
                convertLedIndexByUi();
                _timerLightbar.Start();
            }
            myFontView.GetData("ListBoxLostFocus");
        }

        /// <summary>
        /// Orange follows the same flow with code 5.
        /// </summary>
        private void SetOrangeColor()
        {
            if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
            {
                FusionEventAggregator.BroadCast(MyFunValue.MY_ACTION_STATIC_COLOR_LIGHTBAR.ToString(), 5.ToString(), null);
                return;
            }
            if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
            {
                //custom
                if (FusionService.lstCheckedKey.Count < 1) return;
                int myIndex = FusionLightService.GetLightType();
                FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myIndex);
                SetCustomSingleColor(0xFF, 0xFF, 0);
                FusionLightService.SetPictureMatrix2Device((byte)(((byte)myIndex) - 51));
            }
            else
            {
                FusionLightService.UpdateLightColor(5);
                FusionLightService.UpdateLightEffect();
                RgbHelper.writeFusionLightEffect2Registry();
                if (_ledIndex == 0)
                {
                    myBrightGeneral.SynchLightTypeUi(2);
                }
            }

            if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
            {
                _ledColor = 5;
                _ledSynch = 2;
                convertLedIndexByUi();
                _timerLightbar.Start();
            }
            myFontView.GetData("ListBoxLostFocus");
        }
        /// <summary>
        /// Yellow follows the same flow with code 3. Its custom triple is also what
        /// setNewCustomColor paints for a picked 255, 247, 0.
        /// </summary>
        private void SetYellowColor()
        {
            if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
            {
                FusionEventAggregator.BroadCast(MyFunValue.MY_ACTION_STATIC_COLOR_LIGHTBAR.ToString(), 3.ToString(), null);
                return;
            }
            if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
            {
                //custom
                if (FusionService.lstCheckedKey.Count < 1) return;
                int myIndex = FusionLightService.GetLightType();
                FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myIndex);
                SetCustomSingleColor(83, 0xFF, 0);
                FusionLightService.SetPictureMatrix2Device((byte)(((byte)myIndex) - 51));
            }
            else
            {
                FusionLightService.UpdateLightColor(3);
                FusionLightService.UpdateLightEffect();
                RgbHelper.writeFusionLightEffect2Registry();
                if (_ledIndex == 0)
                {
                    myBrightGeneral.SynchLightTypeUi(2);
                }
            }

            if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
            {
                _ledColor = 3;
                _ledSynch = 2;
                convertLedIndexByUi();
                _timerLightbar.Start();
            }
            myFontView.GetData("ListBoxLostFocus");
        }
        /// <summary>
        /// Purple follows the same flow with code 6.
        /// </summary>
        private void SetPurpleColor()
        {
            if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
            {
                FusionEventAggregator.BroadCast(MyFunValue.MY_ACTION_STATIC_COLOR_LIGHTBAR.ToString(), 6.ToString(), null);
                return;
            }
            if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
            {
                //custom
                if (FusionService.lstCheckedKey.Count < 1) return;
                int myIndex = FusionLightService.GetLightType();
                FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myIndex);
                SetCustomSingleColor(64, 0, 0xFF);
                FusionLightService.SetPictureMatrix2Device((byte)(((byte)myIndex) - 51));
            }
            else
            {
                FusionLightService.UpdateLightColor(6);
                FusionLightService.UpdateLightEffect();
                RgbHelper.writeFusionLightEffect2Registry();
                if (_ledIndex == 0)
                {
                    myBrightGeneral.SynchLightTypeUi(2);
                }
            }

            if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
            {
                _ledColor = 6;
                _ledSynch = 2;
                convertLedIndexByUi();
                _timerLightbar.Start();
            }
            myFontView.GetData("ListBoxLostFocus");
        }

        /// <summary>
        /// White follows the same flow with code 7. It reports light type 1 to the brightness panel
        /// on Static, and its custom triple is also what setNewCustomColor paints for a picked 255,
        /// 255, 255.
        /// </summary>
        private void SetWhiteColor()
        {
            if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
            {
                FusionEventAggregator.BroadCast(MyFunValue.MY_ACTION_STATIC_COLOR_LIGHTBAR.ToString(), 7.ToString(), null);
                return;
            }
            if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
            {
                //custom
                if (FusionService.lstCheckedKey.Count < 1) return;
                int myIndex = FusionLightService.GetLightType();
                FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myIndex);
                SetCustomSingleColor(34, 238, 85);
                FusionLightService.SetPictureMatrix2Device((byte)(((byte)myIndex) - 51));
            }
            else
            {
                FusionLightService.UpdateLightColor(7);
                FusionLightService.UpdateLightEffect();
                RgbHelper.writeFusionLightEffect2Registry();
                if (_ledIndex == 0)
                {
                    myBrightGeneral.SynchLightTypeUi(1);
                }
            }

            if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
            {
                _ledColor = 7;
                _ledSynch = 2;
                convertLedIndexByUi();
                _timerLightbar.Start();
            }
            myFontView.GetData("ListBoxLostFocus");
        }

        /// <summary>
        /// Black applies to custom slots only: the checked keys are painted 0, 0, 0 and the picture
        /// is sent. For built-in types, or with no checked key, the button does nothing, and no
        /// front-view request follows.
        /// </summary>
        private void SetBlackColor()
        {
            if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
            {
                //custom
                if (FusionService.lstCheckedKey.Count < 1) return;
                int myIndex = FusionLightService.GetLightType();
                FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myIndex);
                SetCustomSingleColor(0x00, 0, 0);
                FusionLightService.SetPictureMatrix2Device((byte)(((byte)myIndex) - 51));
            }
        }

        /// <summary>
        /// Parses device notifications of the form "prefix|value"; only the part after the first
        /// bar is read. Its characters 4–5 select the field, and the hex bytes update the page and
        /// service state. Page fields are written directly, so the setters' device writes don't
        /// run. Input without a bar, such as "ListBoxLostFocus", is only logged, and the method
        /// always returns "test".
        /// </summary>
        public string GetData(string myData)
        {
            Console.WriteLine("get data" + myData);
            if (myData.IndexOf("|") > -1)
            {
                string[] myTempValue = myData.Split('|');
                // For the value "003201" the selector is "01". A value shorter than six characters
                // makes Substring throw.
                string chipId = myTempValue[1].Substring(4, 2);
                if (chipId == "01")
                {
                    // Selector 01: characters 2–3 hold half the brightness, so "32" (50) gives
                    // 100.
                    int xHi = Convert.ToInt32(myTempValue[1].Substring(2, 2), 16);
                    _ledBrightness = (xHi) * 2;
                    OnPropertyChange("LedBrightness");
                    FusionLightService.UpdateLightBrightness(_ledBrightness);
                }
                else if (chipId.ToLower() == "a7" || chipId.ToLower() == "a8")
                {
                    // Selectors a7/a8: the byte is a speed step, and speed = 10 × (11 − step).
                    // Step 1 gives 100, step 3 gives 80 and step 10 gives 10.
                    int xHi = Convert.ToInt32(myTempValue[1].Substring(0, 2), 16);
                    int mySpeed = 50;
                    mySpeed = 10 * (11 - xHi);
                    _ledSpeed = mySpeed;
                    OnPropertyChange("LedSpeed");
                    FusionLightService.UpdateLightSpeed(_ledSpeed);
                }
                else if (chipId.ToLower() == "a1")
                {
                    int xHi = Convert.ToInt32(myTempValue[1].Substring(0, 2), 16);
                    // Selector a1: maps device effect code to list position as in the constructor,
                    // except that code 7 also maps to 3. An unlisted code leaves _ledIndex
                    // unchanged, and the service is switched without sending the effect.
                    switch (xHi)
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
                            _ledIndex = 7;
                            break;
                        case 7:
                            _ledIndex = 3;
                            break;
                        case 8:
                            _ledIndex = 8;
                            break;
                        case 9:
                            _ledIndex = 6;
                            break;
                        case 10:
                            _ledIndex = 9;
                            break;
                        case 11:
                            _ledIndex = 5;
                            break;
                        case 12:
                            _ledIndex = 10;
                            break;
                        case 13:
                            _ledIndex = 11;
                            break;
                    }
                    OnPropertyChange("LedIndex");
                    FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffect(_ledIndex);
                }
                else if (chipId.ToLower() == "a3")
                {
                    int xHi = Convert.ToInt32(myTempValue[1].Substring(0, 2), 16);
                    // Selector a3: codes 1–7 are copied. Any other value keeps the previous code,
                    // which is still written to myColor.
                    switch (xHi)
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
                else if (chipId.ToLower() == "a5" || chipId.ToLower() == "a6")
                {
                    int xHi = Convert.ToInt32(myTempValue[1].Substring(0, 2), 16);
                    // Selectors a5/a6: the byte is a tenth of the brightness, so "08" gives 80.
                    _ledBrightness = (xHi) * 10;
                    OnPropertyChange("LedBrightness");
                    FusionLightService.UpdateLightBrightness(_ledBrightness);
                }
            }
            return "test";
        }

        /// <summary>
        /// Attaches the brightness panel that the effect and colour changes keep in step.
        /// </summary>
        public void SetGeneralUI(BrightnessLightType_Interface myGeneralUI)
        {
            myBrightGeneral = myGeneralUI;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        bool uiCultureInit = false;
        /// <summary>
        /// Replaces the effect names with translated titles, once per instance. The flag is set
        /// before the empty check, so a first call with an empty list still blocks later calls.
        /// titles must hold at least 23 entries, because index 22 is read.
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
            if (titles.Count < 1) return;

            // The selection is parked at -1 through the field, avoiding the LedIndex setter's
            // device writes, so the list drops its selection before the collection is swapped. It
            // is restored afterwards.
            int myIndex = _ledIndex;
            _ledIndex = -1;
            OnPropertyChange("LedIndex");
            // Clearing the old collection empties any view still bound to it until LedGroup is
            // raised.
            _ledGroup.Clear();
            // Titles are taken out of order (22, 1, 2, 3, 4, 21, 20, 7–11) to keep the list
            // positions. The entry at position 6 uses firework icons here instead of the rainbow
            // ones.
            _ledGroup = new ObservableCollection<LedType>
            {
                new LedType()
                {
                    Name = titles[22], //"Static",
                    PictureIcon = "../Assets/Rgb/default/button_STATIC.png",
                    PictureIconClick = "../Assets/Rgb/click/button_STATIC.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_STATIC.png"

                },

                new LedType()
                {
                    Name =  titles[1],//"Breath",
                    PictureIcon = "../Assets/Rgb/default/button_PULSE.png",
                    PictureIconClick ="../Assets/Rgb/click/button_PULSE.png" ,
                    PictureIconHover = "../Assets/Rgb/hover/button_PULSE.png"
                },

                new LedType()
                {
                    Name = titles[2],//"Rainbow Wave",
                    PictureIcon = "../Assets/Rgb/default/button_WAVE.png",
                    PictureIconClick = "../Assets/Rgb/click/button_rainbow.png",
                    PictureIconHover = "../Assets/Rgb/default/button_WAVE.png"
                },

                new LedType()
                {
                    Name = titles[3],//"Reactive",
                    PictureIcon = "../Assets/Rgb/default/button_reactive.png",
                    PictureIconClick = "../Assets/Rgb/click/button_reactive-2.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_bloom.png"
                },

                new LedType()
                {
                    Name = titles[4],//"Marquee",
                    PictureIcon = "../Assets/Rgb/default/button_marquee.png",
                    PictureIconClick = "../Assets/Rgb/click/button_marquee.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_marquee.png"
                },

                new LedType()
                {
                    Name = titles[21],//"Circle",
                    PictureIcon = "../Assets/Rgb/default/button_circle.png",
                    PictureIconClick = "../Assets/Rgb/click/button_circle.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_circle.png"
                },

                new LedType()
                {
                    Name = titles[20],//"Rainbow",
                    PictureIcon = "../Assets/Rgb/default/button_firework.png",
                    PictureIconClick = "../Assets/Rgb/click/button_firework.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_firework.png"
                },

                new LedType()
                {
                    Name = titles[7],//"Ripple",
                    PictureIcon = "../Assets/Rgb/default/button_ripple.png",
                    PictureIconClick = "../Assets/Rgb/click/button_ripple-2.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_bloom.png"
                },

                new LedType()
                {
                    Name = titles[8],//"Cycle",
                    PictureIcon = "../Assets/Rgb/default/button_CYCLE.png",
                    PictureIconClick = "../Assets/Rgb/click/button_CYCLE.png" ,
                    PictureIconHover = "../Assets/Rgb/hover/button_CYCLE.png"
                },

                new LedType()
                {
                    Name = titles[9],//"Droplet",
                    PictureIcon = "../Assets/Rgb/default/button_droplet.png",
                    PictureIconClick = "../Assets/Rgb/click/button_droplet.png",
                    PictureIconHover = "../Assets/Rgb/hover/DROPLET_BN_02.png"
                },

                new LedType()
                {
                    Name =titles[10],// "Hedge",
                    PictureIcon = "../Assets/Rgb/default/button_hedge.png",
                    PictureIconClick = "../Assets/Rgb/click/button_hedge.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_hedge.png"
                },

                new LedType()
                {
                    Name = titles[11],//"Spiral",
                    PictureIcon = "../Assets/Rgb/default/button_spiral.png",
                    PictureIconClick = "../Assets/Rgb/click/button_spiral.png",
                    PictureIconHover = "../Assets/Rgb/hover/button_spiral.png"
                }
            };
            OnPropertyChange("LedGroup");
            _ledIndex = myIndex;
            OnPropertyChange("LedIndex");

            // AITitleRefresh tells other listeners that the titles changed.
            FusionEventAggregator.BroadCast(MyFunValue.AITitleRefresh.ToString(), null, null);
        }
        /// <summary>
        /// Set by changeLedType_ProfileNewDefault and cleared by OnTickLightbar, which then saves
        /// the new profile.
        /// </summary>
        bool bDoUpdateLightLedUi = false;

        /// <summary>
        /// Switches to another profile. The mode becomes Add. When FusionService.profileChange is
        /// set, the profile named in the registry is loaded (with the zone RGB loader for HS2
        /// keyboards) and the page is refreshed. Returns true only when profileChange was set.
        /// </summary>
        public bool ProfileChangeEvent()
        {

            bool myReturn = false;
            FusionService.myProfileMode = ProfileMode.Add;
            if (FusionService.profileChange != string.Empty)
            {
                string myProfileId = RgbHelper.readCurrentProfileOfRegistry();
                if (myProfileId != string.Empty)
                {
                    if (FusionController.myYE == FusionController.YEKeyboard.HS2)
                    {
                        Helpers.LoadProfileLightEffectZoneRgb(Convert.ToInt32(myProfileId));
                    }
                    else
                    {
                        Helpers.LoadProfileLightEffect(Convert.ToInt32(myProfileId));
                    }
                }

                // This table uses the same twelve-entry order as SetResetProfile. If no branch
                // matches, the raw effect code stays as the position.
                int myIndex = FusionLightService.GetLightType();
                if (FusionLightService.myLightType == FusionLightEffect.STATIC)
                {
                    myIndex = 0;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.BREATHING)
                {
                    myIndex = 1;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.WAVE)
                {
                    myIndex = 2;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.FADE_ON_KEYPRESS)
                {
                    myIndex = 3;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.MARQUEE)
                {
                    myIndex = 4;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CIRCLEMARQUEE)
                {
                    myIndex = 5;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.RAINBOWMARQUEE)
                {
                    myIndex = 6;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.RIPPLE)
                {
                    myIndex = 7;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.NEON)
                {
                    myIndex = 8;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.RAINDROP)
                {
                    myIndex = 9;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.HEDGE)
                {
                    myIndex = 10;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.ROTATE)
                {
                    myIndex = 11;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM1 ||
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM2 ||
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM3 ||
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM4 ||
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM5)
                {
                    myIndex = -1;
                }

                // The page shows brightness 100 here, whatever the loaded profile holds.
                UpdateProfileEffect(myIndex, 100);
                myReturn = true;
            }
            return myReturn;
        }

        /// <summary>
        /// Import loads the named file and refreshes the page using the same table as
        /// ProfileChangeEvent. Export writes the keyboard effect to that file. Any other mode
        /// returns false.
        /// </summary>
        public bool EditProfileEvent()
        {
            bool myReturn = false;
            if (FusionService.myProfileMode == ProfileMode.Import)
            {
                Helpers.ImportProfileLightEffect(FusionService.profileName);
                int myIndex = FusionLightService.GetLightType();
                if (FusionLightService.myLightType == FusionLightEffect.STATIC)
                {
                    myIndex = 0;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.BREATHING)
                {
                    myIndex = 1;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.WAVE)
                {
                    myIndex = 2;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.FADE_ON_KEYPRESS)
                {
                    myIndex = 3;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.MARQUEE)
                {
                    myIndex = 4;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CIRCLEMARQUEE)
                {
                    myIndex = 5;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.RAINBOWMARQUEE)
                {
                    myIndex = 6;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.RIPPLE)
                {
                    myIndex = 7;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.NEON)
                {
                    myIndex = 8;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.RAINDROP)
                {
                    myIndex = 9;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.HEDGE)
                {
                    myIndex = 10;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.ROTATE)
                {
                    myIndex = 11;
                }
                else if (FusionLightService.myLightType == FusionLightEffect.CUSTOM1 ||
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM2 ||
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM3 ||
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM4 ||
                    FusionLightService.myLightType == FusionLightEffect.CUSTOM5)
                {
                    myIndex = -1;
                }

                // Import shows the imported brightness, unlike the fixed 100 in
                // ProfileChangeEvent.
                int myBrightness = FusionLightService.GetFusionBrightness();
                UpdateProfileEffect(myIndex, myBrightness);
                myReturn = true;
            }
            else if (FusionService.myProfileMode == ProfileMode.Export)
            {
                // The type is written by enum name, or by number when the code has no name.
                string myType = ((FusionLightEffect)FusionLightService.GetLightType()).ToString("g");
                int myColor = FusionLightService.GetLightColor();
                int mySpeed = FusionLightService.GetFusionSpeed();
                int myBrightness = FusionLightService.GetFusionBrightness();
                int myDirection = FusionLightService.GetLightDirection();
                string myCustom = string.Empty;
                // Custom types are recognised by an enum name containing "custom", and only then
                // is the key picture exported. Brightness, speed and direction are cast to byte
                // for the file.
                if (myType.ToLower().Contains("custom"))
                {
                    FusionLightService.LoadPictureMatrixValue((FusionLightEffect)FusionLightService.GetLightType());
                    myCustom = FusionLightService.GetPictureMatrixString();
                }

                Helpers.ExportProfileXml(FusionService.profileName, myType, myColor, (byte)myBrightness, (byte)mySpeed, (byte)myDirection, myCustom);
                myReturn = true;
            }
            return myReturn;
        }


        /// <summary>
        /// Reports whether the shared profile mode is Edit.
        /// </summary>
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
        /// Creates a profile with keyboard values only, naming the type by its enum name, and makes
        /// it the current profile in the registry.
        /// </summary>
        public void addNewProfile2(string myTitle)
        {
            string id = Helpers.WriteProfileXml(myTitle);
            string myLight = ((KeyboardModel.FusionLightEffect)FusionLightService.GetLightType()).ToString("g");
            int myColor = FusionLightService.GetLightColor();
            Helpers.saveCurrentProfileLightEffect(myLight, myColor, (byte)_ledBrightness, (byte)_ledSpeed, (byte)_ledDirection, Convert.ToInt32(id));
            RgbHelper.writeCurrentProfile2Registry(id);
        }

        /// <summary>
        /// Creates a profile that holds keyboard and lightbar values side by side. Each field is
        /// "keyboard|lightbar", with types as raw numbers, so type 3 with lightbar type 1 gives
        /// "3|1". The zone field is empty, and the new id becomes the current profile in the
        /// registry.
        /// </summary>
        public void addNewProfile(string myTitle)
        {
            string id = Helpers.WriteProfileXml(myTitle);
            string myLight = FusionLightService.GetLightType().ToString();
            int myColor = FusionLightService.GetLightColor();
            FusionLightService.GetLightBarEffect();
            int type = FusionLightService.GetLightbarType();

            int myLightBarColor = FusionLightService.GetLightbarColor();
            int myLightbarBrightness = FusionLightService.GetLightbarBrightness();

            int myLightBarSpeed = FusionLightService.GetLightbarSpeed();
            int myLightBarDirection = FusionLightService.GetLightbarDirection();
            string myZeroZone1 = string.Empty;

            Helpers.saveCurrentProfileLightEffect_ZoneRgbLightbar((myLight + "|" + type.ToString()), (myColor.ToString() + "|" + myLightBarColor.ToString()),
                (_ledBrightness.ToString() + "|" + myLightbarBrightness.ToString()), (_ledSpeed.ToString() + "|" + myLightBarSpeed.ToString()),
                (_ledDirection.ToString() + "|" + myLightBarDirection.ToString()), myZeroZone1, Convert.ToInt32(id));

            RgbHelper.writeCurrentProfile2Registry(id);
        }

        /// <summary>
        /// Reports whether the shared profile mode is Add.
        /// </summary>
        public bool checkProfileAddMode()
        {
            if (FusionService.myProfileMode == ProfileMode.Add)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does the same lightbar write as doAiKb when the AI timer fires.
        /// </summary>
        private void OnTickAiLightEffect(object sender, EventArgs e)
        {
            _timerAiLightEffect.Stop();

            if (brightnessOnly == true)
            {
                int myType = FusionLightService.GetLightbarColor();
                int myIte = FusionLightService.GetLightbarType();
                int myDirection = FusionLightService.GetLightbarDirection();

                FusionLightService.SetLightEffect_LightBar_100((byte)myIte, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myType, (byte)myDirection, (byte)_ledSynch);
            }
            else
            {

                int myColor = FusionLightService.GetLightColor();
                FusionLightEffect myType = FusionLightService.myLightType;
                int myDirection = 0;
                if (FusionLightService.myIteDirection == 1)
                {
                    myDirection = 1;
                }
                else
                {
                    myDirection = 0;
                }
                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)myDirection, (byte)_ledSynch);
            }
        }

        /// <summary>
        /// Set by AiBoostKeyboardLedControl: true after a QUIET request, false after any other
        /// request that isn't a reset. doAiKb and the AI timer tick use it to choose what the
        /// lightbar receives.
        /// </summary>
        bool brightnessOnly;
        /// <summary>
        /// Applies an AI lighting request. aiBrightness -1 puts both devices on the shared wave and
        /// returns. Otherwise the level becomes a brightness, aiType picks the effect, the keyboard
        /// is updated, and doAiKb mirrors the result to the lightbar.
        /// </summary>
        public void AiBoostKeyboardLedControl(int aiBrightness, int aiType)
        {
            Console.WriteLine("---------- ai keybaord led ----" + aiBrightness.ToString() + "|" + aiType.ToString());

            if (aiBrightness == -1)
            {
                UpdateEffectSynchAllWave(2, 100);
                return;
            }
            else
            {
                brightnessOnly = false;
                int brightness = 100;
                Console.WriteLine("------- my YE --------", ((int)KeyboardDomainLogic.FusionController.myYE).ToString());
                // Levels 0–10 step down by 10 from 100 to 0, so level 3 gives 70. Levels 30, 67
                // and 100 pass through unchanged, and any other level keeps 100.
                switch (aiBrightness)
                {
                    //10 to 100 => 10 percent
                    case 0: brightness = 100; break;
                    case 1: brightness = 90; break;
                    case 2: brightness = 80; break;
                    case 3: brightness = 70; break;
                    case 4: brightness = 60; break;
                    case 5: brightness = 50; break;
                    case 6: brightness = 40; break;
                    case 7: brightness = 30; break;
                    case 8: brightness = 20; break;
                    case 9: brightness = 10; break;
                    case 10: brightness = 0; break;

                    case 30: brightness = 30; break;
                    case 67: brightness = 67; break;
                    case 100: brightness = 100; break;
                }


                int bType = 0;
                // FLASH selects position 2, WAVE and device direction 1. NORMAL selects position 0
                // and STATIC with colour code 7 and full components. QUIET keeps the stored effect
                // and sets fixed components. Any other aiType selects position 0 without changing
                // the service's type.
                switch (aiType)
                {
                    case (int)AiTypeValue.FLASH:
                        bType = 2;
                        FusionLightService.myLightType = FusionLightEffect.WAVE;
                        FusionLightService.myIteDirection = 1;

                        break;
                    case (int)AiTypeValue.NORMAL:
                        bType = 0;
                        FusionLightService.myLightType = FusionLightEffect.STATIC;
                        FusionLightService.UpdateLightColor(7);
                        FusionLightService.myRed = 255;
                        FusionLightService.myGreen = 255;
                        FusionLightService.myBlue = 255;
                        break;
                    case (int)AiTypeValue.QUIET:
                        bType = GetCurrentLedTypeFromRegistry();
                        FusionLightService.myRed = 255;
                        FusionLightService.myGreen = 66;
                        FusionLightService.myBlue = 0;
                        break;
                }

                _ledIndex = bType;
                _ledBrightness = brightness;
                _ledCustom = 0;
                FusionLightService.UpdateLightBrightness(_ledBrightness);
                FusionLightService.UpdateLightEffect();
                OnPropertyChange("LedIndex");
                OnPropertyChange("LedCustom");
                OnPropertyChange("LedBrightness");
                ShowHideOptionUi();
            }

            // QUIET makes doAiKb rewrite the lightbar with its own type, colour and direction,
            // changing only speed and brightness.
            if (aiType == (int)AiTypeValue.QUIET)
            {
                brightnessOnly = true;
            }

            doAiKb();

        }

        /// <summary>
        /// Mirrors the state to the lightbar. With brightnessOnly the lightbar keeps its type,
        /// colour and direction. Otherwise it gets the keyboard's type and colour, with direction 1
        /// only when myIteDirection is 1 and 0 otherwise. Example: FLASH sets myIteDirection 1, so
        /// the lightbar gets WAVE with direction 1.
        /// </summary>
        private void doAiKb()
        {
            if (brightnessOnly == true)
            {
                int myType = FusionLightService.GetLightbarColor();
                int myIte = FusionLightService.GetLightbarType();
                int myDirection = FusionLightService.GetLightbarDirection();

                FusionLightService.SetLightEffect_LightBar_100((byte)myIte, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myType, (byte)myDirection, (byte)_ledSynch);
            }
            else
            {

                int myColor = FusionLightService.GetLightColor();
                FusionLightEffect myType = FusionLightService.myLightType;
                int myDirection = 0;
                if (FusionLightService.myIteDirection == 1)
                {
                    myDirection = 1;
                }
                else
                {
                    myDirection = 0;
                }
                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)myColor, (byte)myDirection, (byte)_ledSynch);
            }
        }

        /// <summary>
        /// Reads the stored effect name, upper-cased and accepted with or without spaces. As a side
        /// effect it sets FusionLightService.myLightType to match, then returns the list position.
        /// Fade and flash both give 3, and custom names give 0. An unknown name gives 0 and leaves
        /// myLightType as it was.
        /// </summary>
        private int GetCurrentLedTypeFromRegistry()
        {
            int myIndex = 0;
            string myType = RgbHelper.readCurrentFusionLightEffectTypeOfRegistry().ToUpper();
            if (myType == "STATIC")
            {
                FusionLightService.myLightType = FusionLightEffect.STATIC;
                myIndex = 0;
            }
            else if (myType == "BREATHING")
            {
                FusionLightService.myLightType = FusionLightEffect.BREATHING;
                myIndex = 1;
            }
            else if (myType == "WAVE")
            {
                FusionLightService.myLightType = FusionLightEffect.WAVE;
                myIndex = 2;
            }
            else if (myType == "FADE ON KEYPRESS" || myType == "FADEONKEYPRESS")
            {
                FusionLightService.myLightType = FusionLightEffect.FADE_ON_KEYPRESS;
                myIndex = 3;
            }
            else if (myType == "MARQUEE")
            {
                FusionLightService.myLightType = FusionLightEffect.MARQUEE;
                myIndex = 4;
            }
            else if (myType == "RIPPLE")
            {
                FusionLightService.myLightType = FusionLightEffect.RIPPLE;
                myIndex = 7;
            }
            else if (myType == "FLASH ON KEYPRESS" || myType == "FLASHONKEYPRESS")
            {
                FusionLightService.myLightType = FusionLightEffect.FLASH_ON_KEYPRESS;
                myIndex = 3;
            }
            else if (myType == "NEON")
            {
                FusionLightService.myLightType = FusionLightEffect.NEON;
                myIndex = 8;
            }
            else if (myType == "RAINBOW MARQUEE" || myType == "RAINBOWMARQUEE")
            {
                FusionLightService.myLightType = FusionLightEffect.RAINBOWMARQUEE;
                myIndex = 6;
            }
            else if (myType == "RAINDROP")
            {
                FusionLightService.myLightType = FusionLightEffect.RAINDROP;
                myIndex = 9;
            }
            else if (myType == "CIRCLE MARQUEE" || myType == "CIRCLEMARQUEE")
            {
                FusionLightService.myLightType = FusionLightEffect.CIRCLEMARQUEE;
                myIndex = 5;
            }
            else if (myType == "HEDGE")
            {
                FusionLightService.myLightType = FusionLightEffect.HEDGE;
                myIndex = 10;
            }
            else if (myType == "ROTATE")
            {
                FusionLightService.myLightType = FusionLightEffect.ROTATE;
                myIndex = 11;
            }
            else if (myType == "CUSTOM 1" || myType == "CUSTOM1")
            {
                FusionLightService.myLightType = FusionLightEffect.CUSTOM1;
                myIndex = 0;
            }
            else if (myType == "CUSTOM 2" || myType == "CUSTOM2")
            {
                FusionLightService.myLightType = FusionLightEffect.CUSTOM2;
                myIndex = 0;
            }
            else if (myType == "CUSTOM 3" || myType == "CUSTOM3")
            {
                FusionLightService.myLightType = FusionLightEffect.CUSTOM3;
                myIndex = 0;
            }
            else if (myType == "CUSTOM 4" || myType == "CUSTOM4")
            {
                FusionLightService.myLightType = FusionLightEffect.CUSTOM4;
                myIndex = 0;
            }
            else if (myType == "CUSTOM 5" || myType == "CUSTOM5")
            {
                FusionLightService.myLightType = FusionLightEffect.CUSTOM5;
                myIndex = 0;
            }
            return myIndex;
        }
        /// <summary>
        /// Puts keyboard and lightbar on the same wave. On CIO chipsets it sends keyboard WAVE at
        /// speed 50, brightness 100, colour 1 and direction 1, waits one second, then sends
        /// lightbar WAVE with the page colour; myBrightness only reaches UpdateLightBrightness, and
        /// no property change is raised. Other chipsets switch the Ione type to myType, refresh the
        /// bindings and store the type.
        /// </summary>
        public void UpdateEffectSynchAllWave(int myType, int myBrightness)
        {
            _ledIndex = myType;
            _ledBrightness = myBrightness;
            _ledCustom = 0;
            if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.CIO)
            {
                FusionLightService.UpdateLightBrightness(_ledBrightness);
                FusionLightService.UpdateLightType(3);
                FusionLightService.SetLightEffect_100((byte)FusionLightEffect.WAVE, (byte)50, (byte)100, 1, (byte)1, 0);
                Thread.Sleep(1000);
                FusionLightService.SetLightEffect_LightBar_100((byte)FusionLightEffect.WAVE, (byte)50, (byte)100, (byte)_ledColor, (byte)1, 0);

            }
            else
            {
                KeyboardDomainLogic.FusionController.UpdateIoneLightType(_ledIndex);
                KeyboardDomainLogic.FusionController.changeLightEffect_Details(0x00, "effectName");


                OnPropertyChange("LedIndex");
                OnPropertyChange("LedCustom");
                OnPropertyChange("LedBrightness");
                ShowHideOptionUi();
                RgbHelper.writeCurrentFusionLightEffectType2Registry();
            }
        }

        /// <summary>
        /// Stores the current effect in the registry and remembers what to restore: the list
        /// position, or -1 plus the custom slot. The custom slot field is updated only in the
        /// custom case.
        /// </summary>
        public void beforeSynch()
        {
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

        /// <summary>
        /// Restores what beforeSynch saved. A list position is reapplied through changeLedType;
        /// after a 600 ms pause the lightbar is rewritten with the restored values. A custom slot
        /// is reloaded through changeLedTypeCustom, and the lightbar follows on the timer. With
        /// both saved fields still -1, the custom branch requests type 51 + (-1) - 1 = 49.
        /// </summary>
        public void afterSynch()
        {
            if (beforeSynchLedIndex > -1)
            {
                _ledIndex = beforeSynchLedIndex;
                changeLedType();
                OnPropertyChange("LedIndex");

                Thread.Sleep(600);

                FusionLightService.SetLightEffect_LightBar_100((byte)convertLedIndexByUi(), (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)_ledSynch);
            }
            else
            {
                _ledCustom = beforeSynchLedCustomIndex;
                changeLedTypeCustom();
                _timerLightbar.Start();

                return;
            }
        }

        /// <summary>
        /// Passes one zone's colour and brightness level straight to the service.
        /// </summary>
        public void setSynchZoneColor(int myZone, int myRed, int myGreen, int myBlue, int myBrightLevel)
        {
            FusionLightService.SetZoneColors(myZone, myRed, myGreen, myBlue, myBrightLevel);
        }

        /// <summary>
        /// Paints every checked key. Each key name is looked up in FusionController.keyTitlesTag,
        /// and the matrix index at the same position in keyMatrixIndexValues is stored in the
        /// shared FusionController.MatrixIndex before modifySingleBtnColor runs. A key with no
        /// match reuses whatever MatrixIndex held before.
        /// </summary>
        private void SetCustomSingleColor(byte r, byte g, byte b)
        {
            foreach (string key in FusionService.lstCheckedKey)
            {
                for (int i = 0; i < KeyboardDomainLogic.FusionController.keyTitlesTag.Length; i++)
                {
                    if (KeyboardDomainLogic.FusionController.keyTitlesTag[i] == key)
                    {
                        KeyboardDomainLogic.FusionController.MatrixIndex = KeyboardDomainLogic.FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }
                FusionLightService.modifySingleBtnColor(KeyboardDomainLogic.FusionController.MatrixIndex, r, g, b);
            }
        }
        /// <summary>
        /// Applies a picked colour to the checked keys of the current custom slot. myRgbNew is read
        /// as hex pairs at offsets 2, 4 and 6, skipping the first two characters, so "FF102030"
        /// gives 16, 32, 48. The exact values 255,255,255 and 255,247,0 are replaced by the triples
        /// the White and Yellow buttons paint. Built-in types, or no checked key, leave everything
        /// unchanged.
        /// </summary>
        public void setNewCustomColor(string myRgbNew)
        {
            if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
            {
                //custom
                if (FusionService.lstCheckedKey.Count < 1) return;
                int myIndex = FusionLightService.GetLightType();
                FusionLightService.LoadPictureMatrixValue((FusionLightEffect)myIndex);
                mx1 = myRgbNew.Substring(2, 2);
                int xHi = Convert.ToInt32(mx1, 16);
                xHiRgb = xHi;
                mx2 = myRgbNew.Substring(4, 2);
                int xHi2 = Convert.ToInt32(mx2, 16);
                xHi2Rgb = xHi2;
                mx3 = myRgbNew.Substring(6, 2);
                int xHi3 = Convert.ToInt32(mx3, 16);
                xHi3Rgb = xHi3;
                if (xHiRgb == 255 && xHi2Rgb == 255 && xHi3Rgb == 255)
                {
                    SetCustomSingleColor(34, 238, 85);
                }
                else if (xHiRgb == 255 && xHi2Rgb == 247 && xHi3Rgb == 0)
                {
                    SetCustomSingleColor(83, 0xFF, 0);
                }
                else
                {
                    SetCustomSingleColor((byte)xHiRgb, (byte)xHi2Rgb, (byte)xHi3Rgb);
                }
                FusionLightService.SetPictureMatrix2Device((byte)(((byte)myIndex) - 51));
            }
        }

        /// <summary>
        /// Overwrites the profile named in the registry with the current keyboard and lightbar
        /// values, in the same "keyboard|lightbar" format as addNewProfile. Keyboard brightness,
        /// speed and direction come from the page fields. With no registry id, nothing is written.
        /// </summary>
        private void updateProfileXml()
        {
            string myProfileId = RgbHelper.readCurrentProfileOfRegistry();
            if (myProfileId != string.Empty)
            {
                string id = myProfileId;

                string myKb = FusionLightService.GetLightType().ToString();
                int myColor = FusionLightService.GetLightColor();

                FusionLightService.GetLightBarEffect();
                int type = FusionLightService.GetLightbarType();

                int myLightbarColor = FusionLightService.GetLightbarColor();

                int myLightbarBrightness = FusionLightService.GetLightbarBrightness();

                int myLightbarSpeed = FusionLightService.GetLightbarSpeed();
                int myLightbarDirection = FusionLightService.GetLightbarDirection();
                string myZeroZone1 = string.Empty;
                Helpers.saveCurrentProfileLightEffect_ZoneRgbLightbar((myKb + "|" + type.ToString()), (myColor.ToString() + "|" + myLightbarColor.ToString()),
                    (_ledBrightness.ToString() + "|" + myLightbarBrightness.ToString()), (_ledSpeed.ToString() + "|" + myLightbarSpeed.ToString()),
                    (_ledDirection.ToString() + "|" + myLightbarDirection.ToString()), myZeroZone1, Convert.ToInt32(id));
                RgbHelper.writeCurrentProfile2Registry(id);
            }
        }

    }
}
