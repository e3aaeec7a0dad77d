/*
 * Runs a lighting settings page for a zone-RGB keyboard and an optional light bar. Bound
 * properties and commands write effect type, brightness, speed, direction and colors into the
 * static FusionLightService and FusionController state, push them to the device and save them
 * through RgbHelper. They also raise PropertyChanged so that many Visibility properties show or
 * hide the matching option panels. The IsCheckedKeyboard and IsCheckedLightBar flags decide where
 * each write goes: light bar only, keyboard only, both, or neither. Profile rename, add, import
 * and export arrive as FusionEventAggregator messages handled in OnMessageReceived, while other
 * views call the public profile, AI boost and sync methods; light bar writes are often deferred by
 * a one-second one-shot DispatcherTimer, and a three-second timer started in the constructor syncs
 * the general brightness panel once SetGeneralUI has supplied it.
 */
namespace ucNotebook.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Threading;
    using System.Collections.ObjectModel;
    using ucNotebook.Global;
    using ucNotebook.Service;
    using ucNotebook.Model;
    using KeyboardDomainLogic;
    using Helpers = KeyboardDomainLogic.Helpers;

    /// <summary>
    /// a view model providing rgb staff view.
    /// </summary>
    public class RgbPageViewModel_ZoneRgb_Gen2_VE : INotifyPropertyChanged, IRgbViewModel
    {
        /// <summary>
        /// Position of the selected effect in LedGroup, from 0 to 7, or -1 while a custom preset
        /// (LedCustom above 0) is selected. Device zone type numbers are translated into it in
        /// several places with the same table: type 1 becomes index 3, 2 becomes 4, 3 becomes 5, 4
        /// becomes 6, 5 becomes 0, 6 becomes 1, 7 becomes 2 and 9 becomes 7. Many methods write
        /// this field directly and raise "LedIndex" themselves, so the setter's registry reload and
        /// device write run only when the view changes the selection.
        /// </summary>
        private int _ledIndex = 0;
        /// <summary>
        /// Brightness as shown in the UI. It is cast to byte for every device call, so only its low
        /// eight bits reach the hardware. The constructor rounds the loaded value down to a
        /// multiple of ten, while profile loads and changeLedType take the stored value unrounded.
        /// </summary>
        private int _ledBrightness = 0;
        /// <summary>
        /// Effect speed on the UI scale. GetData converts a device speed level into this scale,
        /// where level 1 gives 100 and any other level n gives 10 times (10 minus n).
        /// </summary>
        private int _ledSpeed = 0;
        /// <summary>
        /// Zero-based direction from the UI. On ite chipsets one is added before it reaches the
        /// device, and changeLedType subtracts one from the stored direction, so a stored direction
        /// of 1 shows as 0 here.
        /// </summary>
        private int _ledDirection = 0;
        /// <summary>
        /// Two-state direction toggle, 0 or 1. changeLedType sets it to 0 when the stored direction
        /// is 1 or 3 and to 1 for any other stored direction.
        /// </summary>
        private int _ledDirectionClock = 0;
        /// <summary>
        /// Custom preset number, 0 when none is selected. Values above 0 deselect the effect list
        /// by forcing _ledIndex to -1, and UpdateProfileEffect maps the service types default1 to
        /// default5 onto 1 to 5.
        /// </summary>
        private int _ledCustom = 0;
        /// <summary>
        /// Light bar target flag. Together with _isCheckedKeyboard it decides whether brightness,
        /// speed and color writes go to the light bar, the keyboard or both.
        /// </summary>
        private bool _isCheckedLightBar;
        /// <summary>
        /// Keyboard target flag. It is copied into FusionService.bIsCheckedZoneRgbKb at
        /// construction and whenever its setter changes it, so other code can read it there.
        /// </summary>
        private bool _isCheckedKeyboard;

        /// <summary>
        /// Bound to the profile name box so it can select its text when an edit-profile message
        /// opens the rename panel.
        /// </summary>
        private bool _isSelectText;
        /// <summary>
        /// Bound to the profile name box so it can take keyboard focus when the rename panel opens.
        /// </summary>
        private bool _isFocusText;
        /// <summary>
        /// Pending profile name for the rename panel. SetProfileOk reads it to rename or create a
        /// profile, and OnMessageReceived fills it from FusionService.
        /// </summary>
        private string _editProfileName;
        /// <summary>
        /// One-second one-shot timer for light bar writes. Color, speed and brightness changes
        /// start it when the light bar is checked together with the keyboard, and OnTickLightbar
        /// stops it and sends the light bar effect with whatever values are current when it fires.
        /// </summary>
        private DispatcherTimer _timerLightbar = new DispatcherTimer();
        /// <summary>
        /// Three-second one-shot timer started by the constructor. Its tick pushes the light type
        /// and brightness to myBrightGeneral once.
        /// </summary>
        private DispatcherTimer _timerGeneralInitLedUi = new DispatcherTimer();

        /// <summary>
        /// Front view passed to the constructor. The LedIndex setter calls GetData on it without a
        /// null check, so it must be non-null before the view changes the selected effect.
        /// </summary>
        private IGetSetData myFontView;
        /// <summary>
        /// General brightness and light-type panel supplied by SetGeneralUI. It stays null until
        /// then, so the LedIndex and LedBrightness setters and the init timer tick test it before
        /// use.
        /// </summary>
        public BrightnessLightType_Interface myBrightGeneral;
        private int _ledSynch;
        /// <summary>
        /// Set by the first setUICulture call, so later calls return without rebuilding LedGroup.
        /// </summary>
        private bool uiCultureInit;

        /// <summary>
        /// Gets or sets a value indicating whether the profile name text is selected.
        /// </summary>
        public bool IsSelectText
        {
            get
            {
                return this._isSelectText;
            }

            set
            {
                // PropertyChanged is raised only for a real change. OnMessageReceived bypasses
                // this setter and writes the field directly, raising the notification itself.
                if (this._isSelectText != value)
                {
                    this._isSelectText = value;
                    this.OnPropertyChange("IsSelectText");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the profile name text has focus.
        /// </summary>
        public bool IsFocusText
        {
            get
            {
                return this._isFocusText;
            }

            set
            {
                // As with IsSelectText, the edit-profile message writes the field directly, so
                // focus is requested even when the view already reports it.
                if (this._isFocusText != value)
                {
                    this._isFocusText = value;
                    this.OnPropertyChange("IsFocusText");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Profile_Name_String.
        /// </summary>
        public string EditProfileName
        {
            get
            {
                return this._editProfileName;
            }

            set
            {
                // This setter has no equality check, so assigning the same name still raises
                // PropertyChanged. An empty name makes SetProfileOk do nothing.
                this._editProfileName = value;
                this.OnPropertyChange("EditProfileName");
            }
        }

        /// <summary>
        /// Gets or sets the LED_Index_int_Mode_UI.
        /// </summary>
        public int LedIndex
        {
            get
            {
                return this._ledIndex;
            }

            set
            {
                // Only a changed index reaches the device. Re-selecting the current effect does
                // nothing, which is why afterSynch writes the field and calls changeLedType itself
                // to force a reload.
                if (this._ledIndex != value)
                {
                    // The field is stored before changeLedType runs because that method reads
                    // _ledIndex to choose which stored effect to load and apply.
                    this._ledIndex = value;
                    this.OnPropertyChange("LedIndex");
                    // Loads the stored speed, direction and brightness for the newly selected
                    // effect from the registry, applies the effect to the keyboard, and rebuilds
                    // the option panels for its type.
                    changeLedType();
                    // Picking a list effect clears any custom preset. The field is written
                    // directly so that none of the LedCustom setter's logic runs, and the change
                    // is then announced.
                    _ledCustom = 0;
                    this.OnPropertyChange("LedCustom");

                    // Chooses the light-type index for the general panel: index 5 gives 0, index 3
                    // gives 1 when the current light color code is 7 and 2 for any other color,
                    // and every other index gives 2. For example, index 3 with color code 4 gives
                    // 2, and index 0 gives 2. OnTickGeneralLedUi applies the same rule.
                    int synchIndex = 0;
                    if (_ledIndex == 5)
                    {
                        synchIndex = 0;
                    }
                    else if (_ledIndex == 3)
                    {
                        if (KeyboardDomainLogic.FusionLightService.GetLightColor() == 7)
                        {
                            synchIndex = 1;
                        }
                        else
                        { 
                            synchIndex = 2;
                        }
                   }
                    else
                    {
                        synchIndex = 2;
                    }
                    // myBrightGeneral is null until SetGeneralUI runs. The brightness sent is the
                    // value changeLedType has just loaded for the new effect, not the value from
                    // before the change.
                    if (myBrightGeneral != null)
                    {
                        myBrightGeneral.SynchLightTypeUi(synchIndex);
                        myBrightGeneral.SynchBrightnessUi(0, this._ledBrightness);
                    }

                    // Passes the string "ListBoxLostFocus" to myFontView after every effect
                    // change. myFontView must be set here because it is not tested for null.
                    myFontView.GetData("ListBoxLostFocus");
                }
            }
        }

        /// <summary>
        /// Gets or sets the LED_Custom_int.
        /// </summary>
        public int LedCustom
        {
            get
            {
                return this._ledCustom;
            }

            set
            {
                // Equal values do nothing. Assigning 0 only clears the field and does not restore
                // an earlier list index.
                if (this._ledCustom != value)
                {
                    this._ledCustom = value;
                    this.OnPropertyChange("LedCustom");

                    // A positive preset deselects the list: _ledIndex becomes -1 without going
                    // through its setter, so no effect is loaded, and the general panel is
                    // switched to light type 2 with the current brightness. This branch uses
                    // myBrightGeneral without a null test, so it relies on SetGeneralUI having run
                    // first.
                    if (this._ledCustom > 0)
                    {
                        this._ledIndex = -1;
                        this.OnPropertyChange("LedIndex");
                        myBrightGeneral.SynchLightTypeUi(2);
                        myBrightGeneral.SynchBrightnessUi(0, this._ledBrightness);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the LED_Brightness_int.
        /// </summary>
        public int LedBrightness
        {
            get
            {
                return this._ledBrightness;
            }

            set
            {
                // Brightness is applied on every distinct value, so a slider drag sends one device
                // write for each step it passes.
                if (this._ledBrightness != value)
                {
                    this._ledBrightness = value;
                    this.OnPropertyChange("LedBrightness");

                    // Light bar only: the value goes straight to the light bar using the light
                    // bar's own effect type and color, with the current speed and direction and a
                    // last argument of 0. Nothing is written to the keyboard in this case.
                    if ((!_isCheckedKeyboard) && (_isCheckedLightBar))
                    {
                        KeyboardModel.FusionLightbarEffect myType = FusionLightService.myLightbarType;
                        int myColor = FusionLightService.GetLightbarColor();
                        FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)myColor, (byte)this._ledDirection, 0);
                    }
                    else
                    {
                        // Keyboard checked, or neither target checked: the service brightness is
                        // updated first, so the effect written below and later service reads see
                        // the new value.
                        KeyboardDomainLogic.FusionLightService.UpdateLightBrightness(this._ledBrightness);
                        KeyboardModel.FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                        // Last argument of the keyboard effect write. It is 2 when the keyboard
                        // and the light bar are both checked and 0 otherwise.
                        int dataMulti = 0;
                        if ((_isCheckedKeyboard) && (_isCheckedLightBar))
                        {
                            dataMulti = 2;
                        }

                        int myColor = FusionLightService.GetLightColor();
                        // For the custom zone type no effect is resent. Instead, the shared zone
                        // RGB is reset to 0, 255, 0, and the left, center and right zone colors
                        // are set to Red, Green and Blue.
                        if (FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                        {
                            FusionService.myZoneRed = 0;
                            FusionService.myZoneGreen = 255;
                            FusionService.myZoneBlue = 0;

                            KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.Red;
                            KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.Green;
                            KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.Blue;
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)myColor, (byte)this._ledDirection, (byte)dataMulti);
                        }

                        // Keeps the general panel's brightness display in step once it has been
                        // supplied.
                        if (myBrightGeneral != null)
                        {
                            myBrightGeneral.SynchBrightnessUi(0, this._ledBrightness);
                        }

                        // With the light bar checked, this branch is reached only when the
                        // keyboard is checked too. The light bar receives the change one second
                        // later through OnTickLightbar.
                        if (_isCheckedLightBar)
                        {
                            _timerLightbar.Start();
                        }

                    }

                }

            }
        }

        /// <summary>
        /// Gets or sets the LED_Speed_int.
        /// </summary>
        public int LedSpeed
        {
            get
            {
                return this._ledSpeed;
            }

            set
            {
                if (this._ledSpeed != value)
                {
                    this._ledSpeed = value;
                    this.OnPropertyChange("LedSpeed");

                    // Routing matches LedBrightness. With the light bar alone, the light bar
                    // effect is written with its own type and color. Otherwise the service speed
                    // is updated and the keyboard effect is resent.
                    if ((!_isCheckedKeyboard) && (_isCheckedLightBar))
                    {
                        KeyboardModel.FusionLightbarEffect myType = FusionLightService.myLightbarType;
                        int myColor = FusionLightService.GetLightbarColor();
                        FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)myColor, (byte)this._ledDirection, 0);
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightSpeed(this._ledSpeed);
                        KeyboardModel.FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                        // Last argument of the keyboard effect write. It is 2 only when both
                        // targets are checked, the same rule used for brightness.
                        int dataMulti = 0;
                        if ((_isCheckedKeyboard) && (_isCheckedLightBar))
                        {
                            dataMulti = 2;
                        }

                        int myColor = FusionLightService.GetLightColor();
                        // The custom zone type skips the effect write, so for it only the service
                        // speed changes.
                        if (FusionLightService.myLightTypeZoneRgb != KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                        {
                            KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)myColor, (byte)this._ledDirection, (byte)dataMulti);
                        }
                        // With both targets checked, the light bar follows one second later
                        // through OnTickLightbar, picking up the new speed.
                        if (_isCheckedLightBar)
                        {
                            _timerLightbar.Start();
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Gets or sets the LED_Direction_int.
        /// </summary>
        public int LedDirection
        {
            get
            {
                return this._ledDirection;
            }

            set
            {
                if (this._ledDirection != value)
                {
                    this._ledDirection = value;
                    this.OnPropertyChange("LedDirection");

                    // ite chipsets take a one-based direction, so UI direction 0 is sent as 1 and
                    // UI direction 1 as 2. The effect is resent with the current speed, brightness
                    // and color and a last argument of 0, and then saved with
                    // writeFusionLightEffect2Registry.
                    if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.ite)
                    {
                        KeyboardDomainLogic.FusionLightService.myIteDirection = (byte)(this._ledDirection + 1);
                        KeyboardModel.FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                        int dataMulti = 0;

                        int myColor = FusionLightService.GetLightColor();
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)myColor, (byte)(this._ledDirection + 1), (byte)dataMulti);

                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                    }
                    else
                    {

                        // Other chipsets receive the zero-based value unchanged through
                        // FusionController. The result is saved with the Ione registry writer.
                        FusionController.setNewDirection(this._ledDirection);
                        RgbHelper.writeFusionLightEffect2RegistryIone();
                    }
                }
            }
        }

        public int LedDirectionClock
        {
            get
            {
                return this._ledDirectionClock;
            }

            set
            {
                if (this._ledDirectionClock != value)
                {
                    this._ledDirectionClock = value;
                    this.OnPropertyChange("LedDirectionClock");

                    if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.ite)
                    {

                        // ite: 0 stores direction 1 and any other value stores 2.
                        // UpdateLightEffect then resends the current effect before it is saved.
                        if (this._ledDirectionClock == 0)
                        {
                            FusionLightService.myIteDirection = (byte)1;
                        }
                        else
                        {
                            FusionLightService.myIteDirection = (byte)2;
                        }
                        FusionLightService.UpdateLightEffect();
                        RgbHelper.writeFusionLightEffect2Registry();

                    }
                    else
                    {
                        // Other chipsets: 0 sends direction 4 and any other value sends 5 through
                        // setNewDirection. The Ione registry writer then saves the result.
                        if (this._ledDirectionClock == 0)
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
        /// Each Visibility property below has the same shape: its setter raises PropertyChanged
        /// only on change. The code in this class assigns the backing fields directly and raises
        /// the notifications by name afterwards, so renaming a property also means renaming those
        /// string literals.
        /// </summary>
        private Visibility _advancedFormatLed;

        public Visibility AdvancedFormatLed
        {
            get
            {
                return this._advancedFormatLed;
            }

            set
            {
                if (this._advancedFormatLed != value)
                {
                    this._advancedFormatLed = value;
                    this.OnPropertyChange("AdvancedFormatLed");
                }
            }
        }

        private Visibility _advancedFormatLedLightbar;

        public Visibility AdvancedFormatLedLightbar
        {
            get
            {
                return this._advancedFormatLedLightbar;
            }

            set
            {
                if (this._advancedFormatLedLightbar != value)
                {
                    this._advancedFormatLedLightbar = value;
                    this.OnPropertyChange("AdvancedFormatLedLightbar");
                }
            }
        }

        private Visibility _advancedFormatLedLightbarZoneRgb;

        public Visibility AdvancedFormatLedLightbarZoneRgb
        {
            get
            {
                return this._advancedFormatLedLightbarZoneRgb;
            }

            set
            {
                if (this._advancedFormatLedLightbarZoneRgb != value)
                {
                    this._advancedFormatLedLightbarZoneRgb = value;
                    this.OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
                }
            }
        }

        private Visibility _advancedFormatColorPicker;

        public Visibility AdvancedFormatColorPicker
        {
            get
            {
                return this._advancedFormatColorPicker;
            }

            set
            {
                if (this._advancedFormatColorPicker != value)
                {
                    this._advancedFormatColorPicker = value;
                    this.OnPropertyChange("AdvancedFormatColorPicker");
                }
            }
        }

        private Visibility _advancedFormatZoneRgb;

        public Visibility AdvancedFormatZoneRgb
        {
            get
            {
                return this._advancedFormatZoneRgb;
            }

            set
            {
                if (this._advancedFormatZoneRgb != value)
                {
                    this._advancedFormatZoneRgb = value;
                    this.OnPropertyChange("AdvancedFormatZoneRgb");
                }
            }
        }

        private Visibility _advancedFormatEditProfile;

        public Visibility AdvancedFormatEditProfile
        {
            get
            {
                return this._advancedFormatEditProfile;
            }

            set
            {
                if (this._advancedFormatEditProfile != value)
                {
                    this._advancedFormatEditProfile = value;
                    this.OnPropertyChange("AdvancedFormatEditProfile");
                }
            }
        }

        private Visibility _advancedFormatCustomIone;

        public Visibility AdvancedFormatCustomIone
        {
            get
            {
                return this._advancedFormatCustomIone;
            }

            set
            {
                if (this._advancedFormatCustomIone != value)
                {
                    this._advancedFormatCustomIone = value;
                    this.OnPropertyChange("AdvancedFormatCustomIone");
                }
            }
        }

        private Visibility _advancedFormatCustomKb;

        public Visibility AdvancedFormatCustomKb
        {
            get
            {
                return this._advancedFormatCustomKb;
            }

            set
            {
                if (this._advancedFormatCustomKb != value)
                {
                    this._advancedFormatCustomKb = value;
                    this.OnPropertyChange("AdvancedFormatCustomKb");
                }
            }
        }

        private Visibility _advancedFormatBlackColor;

        public Visibility AdvancedFormatBlackColor
        {
            get
            {
                return this._advancedFormatBlackColor;
            }

            set
            {
                if (this._advancedFormatBlackColor != value)
                {
                    this._advancedFormatBlackColor = value;
                    this.OnPropertyChange("AdvancedFormatBlackColor");
                }
            }
        }

        private Visibility _advancedFormatColorsAllWhite;

        public Visibility AdvancedFormatColorsAllWhite
        {
            get
            {
                return this._advancedFormatColorsAllWhite;
            }

            set
            {
                if (this._advancedFormatColorsAllWhite != value)
                {
                    this._advancedFormatColorsAllWhite = value;
                    this.OnPropertyChange("AdvancedFormatColorsAllWhite");
                }
            }
        }

        private Visibility _advancedFormatKbVE;

        public Visibility AdvancedFormatKbVE
        {
            get
            {
                return this._advancedFormatKbVE;
            }

            set
            {
                if (this._advancedFormatKbVE != value)
                {
                    this._advancedFormatKbVE = value;
                    this.OnPropertyChange("AdvancedFormatKbVE");
                }
            }
        }

        private Visibility _advancedFormatDirectionClock;

        public Visibility AdvancedFormatDirectionClock
        {
            get
            {
                return this._advancedFormatDirectionClock;
            }

            set
            {
                if (this._advancedFormatDirectionClock != value)
                {
                    this._advancedFormatDirectionClock = value;
                    this.OnPropertyChange("AdvancedFormatDirectionClock");
                }
            }
        }

        private Visibility _advancedFormatColors;

        public Visibility AdvancedFormatColors
        {
            get
            {
                return this._advancedFormatColors;
            }

            set
            {
                if (this._advancedFormatColors != value)
                {
                    this._advancedFormatColors = value;
                    this.OnPropertyChange("AdvancedFormatColors");
                }
            }
        }

        private Visibility _advancedFormatSpeed;

        public Visibility AdvancedFormatSpeed
        {
            get
            {
                return this._advancedFormatSpeed;
            }

            set
            {
                if (this._advancedFormatSpeed != value)
                {
                    this._advancedFormatSpeed = value;
                    this.OnPropertyChange("AdvancedFormatSpeed");
                }
            }
        }

        private Visibility _advancedFormatDirection;

        public Visibility AdvancedFormatDirection
        {
            get
            {
                return this._advancedFormatDirection;
            }

            set
            {
                if (this._advancedFormatDirection != value)
                {
                    this._advancedFormatDirection = value;
                    this.OnPropertyChange("AdvancedFormatDirection");
                }
            }
        }

        private Visibility _advancedFormatCustom;

        public Visibility AdvancedFormatCustom
        {
            get
            {
                return this._advancedFormatCustom;
            }

            set
            {
                if (this._advancedFormatCustom != value)
                {
                    this._advancedFormatCustom = value;
                    this.OnPropertyChange("AdvancedFormatCustom");
                }
            }
        }
        private Visibility _advancedFormatProfile;

        public Visibility AdvancedFormatProfile
        {
            get
            {
                return this._advancedFormatProfile;
            }

            set
            {
                if (this._advancedFormatProfile != value)
                {
                    this._advancedFormatProfile = value;
                    this.OnPropertyChange("AdvancedFormatProfile");
                }
            }
        }

        private Visibility _advancedFormatBrightness;

        public Visibility AdvancedFormatBrightness
        {
            get
            {
                return this._advancedFormatBrightness;
            }

            set
            {
                if (this._advancedFormatBrightness != value)
                {
                    this._advancedFormatBrightness = value;
                    this.OnPropertyChange("AdvancedFormatBrightness");
                }
            }
        }

        private Visibility _advancedFormatStaticKb;

        public Visibility AdvancedFormatStaticKb
        {
            get
            {
                return this._advancedFormatStaticKb;
            }

            set
            {
                if (this._advancedFormatStaticKb != value)
                {
                    this._advancedFormatStaticKb = value;
                    this.OnPropertyChange("AdvancedFormatStaticKb");
                }
            }
        }

        private Visibility _advancedFormatKbVF;

        public Visibility AdvancedFormatKbVF
        {
            get
            {
                return this._advancedFormatKbVF;
            }

            set
            {
                if (this._advancedFormatKbVF != value)
                {
                    this._advancedFormatKbVF = value;
                    this.OnPropertyChange("AdvancedFormatKbVF");
                }
            }
        }

        private Visibility _advancedFormatKbVFZoneX5;

        public Visibility AdvancedFormatKbVFZoneX5
        {
            get
            {
                return this._advancedFormatKbVFZoneX5;
            }

            set
            {
                if (this._advancedFormatKbVFZoneX5 != value)
                {
                    this._advancedFormatKbVFZoneX5 = value;
                    this.OnPropertyChange("AdvancedFormatKbVFZoneX5");
                }
            }
        }

        private Visibility _advancedFormatX5LX7LVFLightbar;

        public Visibility AdvancedFormatX5LX7LVFLightbar
        {
            get
            {
                return this._advancedFormatX5LX7LVFLightbar;
            }

            set
            {
                if (this._advancedFormatX5LX7LVFLightbar != value)
                {
                    this._advancedFormatX5LX7LVFLightbar = value;
                    this.OnPropertyChange("AdvancedFormatX5LX7LVFLightbar");
                }
            }
        }

        private bool isInitLightbar;
        public bool IsCheckedLightBar
        {
            get
            {
                return this._isCheckedLightBar;
            }

            set
            {
                if (this._isCheckedLightBar != value)
                {
                    // The new flag is stored before the branches below because the direction test
                    // at the end of this setter reads it.
                    this._isCheckedLightBar = value;

                    // The first change of this flag, in either direction, broadcasts a request for
                    // the light bar type options. The matching MsgType_LightbarTypeOption message
                    // is handled in OnMessageReceived, which rebuilds the light bar panels and may
                    // move _ledIndex.
                    if (!isInitLightbar)
                    {
                        isInitLightbar = true;
                        FusionEventAggregator.BroadCast(((int)MessageType.MsgType_GetLightbarTypeOption).ToString(), null, null);
                    }
                    // When checked together with the keyboard, the shared LED panel settings are
                    // kept. When checked alone, the option panels are switched to the light bar's
                    // current type via ShowHideOptionUi_Lightbar.
                    if (this._isCheckedLightBar)
                    {
                        Console.WriteLine("--- LightBar is check : true");
                        if (_isCheckedKeyboard)
                        {
                            this._advancedFormatLedLightbar = Visibility.Collapsed;
                            this._advancedFormatLed = Visibility.Visible;
                            this._advancedFormatCustom = Visibility.Collapsed;
                            
                        }
                        else
                        {
                            this._advancedFormatLed = Visibility.Collapsed;
                            this._advancedFormatCustom = Visibility.Collapsed;
                            int lightbarType = KeyboardDomainLogic.FusionLightService.GetLightbarType();
                            ShowHideOptionUi_Lightbar(lightbarType);

                        }
                        // These assignments run after both inner branches. So once the light bar
                        // is checked, the zone-RGB light bar panel is visible and the LED,
                        // AdvancedFormatLedLightbar and custom panels are collapsed, whatever the
                        // keyboard flag is.
                        this._advancedFormatLedLightbar = Visibility.Collapsed;
                        this._advancedFormatLedLightbarZoneRgb = Visibility.Visible;
                        this._advancedFormatLed = Visibility.Collapsed;
                        this._advancedFormatCustom = Visibility.Collapsed;
                    }
                    else
                    {
                        // Unchecked: the keyboard LED panel returns and the option panels are
                        // rebuilt from the keyboard's zone effect type.
                        Console.WriteLine("--- LightBar is check : flase");
                        this._advancedFormatLedLightbarZoneRgb = Visibility.Collapsed;
                        this._advancedFormatCustom = Visibility.Collapsed;
                        this._advancedFormatLedLightbar = Visibility.Collapsed;
                        this._advancedFormatLed = Visibility.Visible;
                        ShowHideOptionUi();
                    }


                    // Notifications are raised only after every field is final, so bindings never
                    // see a half-updated set of panels.
                    this.OnPropertyChange("IsCheckedLightBar");
                    this.OnPropertyChange("AdvancedFormatLed");
                    this.OnPropertyChange("AdvancedFormatLedLightbar");
                    this.OnPropertyChange("AdvancedFormatCustom");
                    this.OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");

                    // The direction control is shown only for the light bar alone when its type
                    // number is 3. Every other combination collapses it.
                    this._advancedFormatDirection = Visibility.Collapsed;
                    if ((_isCheckedLightBar) && (!_isCheckedKeyboard)  && (KeyboardDomainLogic.FusionLightService.GetLightbarType() == 3))
                    {
                        this._advancedFormatDirection = Visibility.Visible;
                    }
                    
                    this.OnPropertyChange("AdvancedFormatDirection");

                }
            }
        }

        public bool IsCheckedKeyboard
        {
            get
            {
                return this._isCheckedKeyboard;
            }

            set
            {
                if (this._isCheckedKeyboard != value)
                {
                    this._isCheckedKeyboard = value;

                    // The flag is copied to FusionService before any UI work so other code reading
                    // bIsCheckedZoneRgbKb sees the new value immediately.
                    FusionService.bIsCheckedZoneRgbKb = this._isCheckedKeyboard;
                    this.OnPropertyChange("IsCheckedKeyboard");

                    // Four cases follow, one for each combination of the two flags. Light bar
                    // checked, alone or with the keyboard: the light bar zone panel becomes
                    // visible and the custom panel collapses. Keyboard alone or neither: the LED
                    // panel becomes visible, the AdvancedFormatLedLightbar panel collapses, and
                    // the light bar zone panel keeps its previous value.
                    if ((_isCheckedLightBar) && (_isCheckedKeyboard))
                    {
                        // _advancedFormatLed is not assigned in this case, so it keeps the value
                        // IsCheckedLightBar or the constructor left.
                        this._advancedFormatLedLightbar = Visibility.Collapsed;
                        this._advancedFormatLedLightbarZoneRgb = Visibility.Visible;

                        this._advancedFormatCustom = Visibility.Collapsed;


                        this.OnPropertyChange("AdvancedFormatLed");
                        this.OnPropertyChange("AdvancedFormatLedLightbar");
                        this.OnPropertyChange("AdvancedFormatCustom");
                    }
                    else if ((_isCheckedLightBar) && (!_isCheckedKeyboard))
                    {
                        this._advancedFormatLedLightbarZoneRgb = Visibility.Visible;
                        this._advancedFormatLed = Visibility.Collapsed;

                        this._advancedFormatCustom = Visibility.Collapsed;

                        this.OnPropertyChange("AdvancedFormatLed");
                        this.OnPropertyChange("AdvancedFormatLedLightbar");
                        this.OnPropertyChange("AdvancedFormatCustom");
                    }
                    else if ((!_isCheckedLightBar) && (!_isCheckedKeyboard))
                    {
                        this._advancedFormatLedLightbar = Visibility.Collapsed;
                        this._advancedFormatLed = Visibility.Visible;

                        this._advancedFormatCustom = Visibility.Collapsed;
                        this.OnPropertyChange("AdvancedFormatLed");
                        this.OnPropertyChange("AdvancedFormatLedLightbar");
                        this.OnPropertyChange("AdvancedFormatCustom");
                    }
                    else if ((!_isCheckedLightBar) && (_isCheckedKeyboard))
                    {
                        this._advancedFormatLedLightbar = Visibility.Collapsed;
                        this._advancedFormatLed = Visibility.Visible;

                        this._advancedFormatCustom = Visibility.Collapsed;
                        this.OnPropertyChange("AdvancedFormatLed");
                        this.OnPropertyChange("AdvancedFormatLedLightbar");
                        this.OnPropertyChange("AdvancedFormatCustom");
                    }



                    this.OnPropertyChange("AdvancedFormatLedZoneRgb");

                    this.OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");

                    // Same rule as in IsCheckedLightBar: the direction control appears only for
                    // the light bar alone with light bar type number 3.
                    this._advancedFormatDirection = Visibility.Collapsed;
                    if ((_isCheckedLightBar) && (!_isCheckedKeyboard) && (KeyboardDomainLogic.FusionLightService.GetLightbarType() == 3))
                    {
                        this._advancedFormatDirection = Visibility.Visible;
                    }

                    this.OnPropertyChange("AdvancedFormatDirection");

                }
            }
        }

        /// <summary>
        /// The item order gives _ledIndex its meaning. The constructor and setUICulture replace the
        /// whole collection, and the setter raises a change so bound lists rebind to the new
        /// instance.
        /// </summary>
        private ObservableCollection<LedType> _ledGroup = new ObservableCollection<LedType>();
        /// <summary>
        /// Gets or sets the LED_Temporarily_Colors_LedTypes.
        /// </summary>
        public ObservableCollection<LedType> LedGroup
        {
            get
            {
                return this._ledGroup;
            }

            set
            {
                this._ledGroup = value;
                this.OnPropertyChange("LedGroup");
            }
        }

        /// <summary>
        /// Gets the RedColorCommand_command : to set ui red color with preview effect.
        /// </summary>
        public RelayCommand RedColorCommand { get; private set; }

        /// <summary>
        /// Gets the GreenColorCommand_command : to set ui green color with preview effect.
        /// </summary>
        public RelayCommand GreenColorCommand { get; private set; }

        /// <summary>
        /// Gets the BlueColorCommand_command : to set ui blue color with preview effect.
        /// </summary>
        public RelayCommand BlueColorCommand { get; private set; }

        /// <summary>
        /// Gets the OrangeColorCommand_command : to set ui orange color with preview effect.
        /// </summary>
        public RelayCommand OrangeColorCommand { get; private set; }

        /// <summary>
        /// Gets the YellowColorCommand_command : to set ui yellow color with preview effect.
        /// </summary>
        public RelayCommand YellowColorCommand { get; private set; }

        /// <summary>
        /// Gets the PurpleColorCommand_command : to set ui purple color with preview effect.
        /// </summary>
        public RelayCommand PurpleColorCommand { get; private set; }

        /// <summary>
        /// Gets the WhiteColorCommand_command : to set ui white color with preview effect.
        /// </summary>
        public RelayCommand WhiteColorCommand { get; private set; }

        /// <summary>
        /// Gets the BlackColorCommand_command : to set ui black color with preview effect.
        /// </summary>
        public RelayCommand BlackColorCommand { get; private set; }

        /// <summary>
        /// Gets the ProfileOkCommand_command : to Ok profile for ui.
        /// </summary>
        public RelayCommand ProfileOkCommand { get; private set; }

        /// <summary>
        /// Gets the ProfileCancelCommand_command : to cancel profile for ui.
        /// </summary>
        public RelayCommand ProfileCancelCommand { get; private set; }

        /// <summary>
        /// Gets the ApplyProfileCommand_command : to apply profile for ui.
        /// </summary>
        public RelayCommand ApplyProfileCommand { get; private set; }

        /// <summary>
        /// Gets the DefaultProfileCommand_command : to default profile for ui.
        /// </summary>
        public RelayCommand DefaultProfileCommand { get; private set; }

        /// <summary>
        /// Gets the ResetProfileCommand_command : to reset profile for ui.
        /// </summary>
        public RelayCommand ResetProfileCommand { get; private set; }

        /// <summary>
        /// Color code used for previews and for new default profiles. It starts at 1 and is
        /// overwritten by changeLedType and by the color commands when both targets are checked.
        /// </summary>
        private int _ledColor = 1;

        /// <summary>
        /// Raised through OnPropertyChange by every setter and by the many direct field updates in
        /// this class.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// intialize apprarance page view model.
        /// </summary>
        public RgbPageViewModel_ZoneRgb_Gen2_VE(IGetSetData myFront)
        {
            // Stored before anything else because the LedIndex setter later calls it
            // unconditionally.
            myFontView = myFront;

            // The index order is 0 RGB, 1 RGB Pulse, 2 RGB Wave, 3 Static, 4 Pulse, 5 Rainbow
            // Wave, 6 Cycle, 7 Custom. The type-to-index tables throughout the class and the
            // index-7 test in ShowHideOptionUi depend on this order, and setUICulture rebuilds the
            // list in the same order.
            this._ledGroup = new ObservableCollection<LedType>()
            {
                new LedType(){
                    Name="RGB",
                    PictureIcon="../Assets/Rgb/default/button_merge.png",
                    PictureIconClick="../Assets/Rgb/click/button_merge.png",
                    PictureIconHover="../Assets/Rgb/hover/button_merge.png"
                },
                new LedType(){
                    Name="RGB Pulse",
                    PictureIcon="../Assets/Rgb/default/button_comet.png",
                    PictureIconClick="../Assets/Rgb/click/button_comet.png",
                    PictureIconHover="../Assets/Rgb/hover/button_comet.png"
                },
                new LedType(){
                    Name="RGB Wave",
                    PictureIcon="../Assets/Rgb/default/button_curtain.png",
                    PictureIconClick="../Assets/Rgb/click/button_curtain.png",
                    PictureIconHover="../Assets/Rgb/hover/button_curtain.png"
                },
                new LedType(){
                    Name="Static",
                    PictureIcon="../Assets/Rgb/default/button_STATIC.png",
                    PictureIconClick="../Assets/Rgb/click/button_STATIC.png",
                    PictureIconHover="../Assets/Rgb/hover/button_STATIC.png"
                },
                 new LedType(){
                    Name="Pulse",
                    PictureIcon="../Assets/Rgb/default/button_PULSE.png",
                    PictureIconClick="../Assets/Rgb/click/button_PULSE.png",
                    PictureIconHover="../Assets/Rgb/hover/button_PULSE.png"
                },
                new LedType(){
                    Name="Rainbow Wave",
                    PictureIcon="../Assets/Rgb/default/button_WAVE.png",
                    PictureIconClick="../Assets/Rgb/click/button_WAVE.png",
                    PictureIconHover="../Assets/Rgb/hover/button_WAVE.png"
                },
                new LedType(){
                    Name="Cycle",
                    PictureIcon="../Assets/Rgb/default/button_CYCLE.png",
                    PictureIconClick="../Assets/Rgb/click/button_CYCLE.png",
                    PictureIconHover="../Assets/Rgb/hover/button_CYCLE.png"
                },
                new LedType(){
                    Name="Custom",
                    PictureIcon="../Assets/Rgb/default/button_firework.png",
                    PictureIconClick="../Assets/Rgb/click/button_firework.png",
                    PictureIconHover="../Assets/Rgb/hover/button_firework.png"
                }
            };

            // Starting panel set: the keyboard LED panel, the static keyboard options and the KbVE
            // panel are visible, and the other panels named here are collapsed until a flag,
            // effect or message changes them.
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
            this._advancedFormatStaticKb = Visibility.Visible;
            this._advancedFormatKbVFZoneX5 = Visibility.Collapsed;
            this._advancedFormatKbVE = Visibility.Visible;

            this.OnPropertyChange("AdvancedFormatStaticKb");
            this.OnPropertyChange("AdvancedFormatKbVFZoneX5");
            this.OnPropertyChange("AdvancedFormatLedLightbar");
            this.OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
            this.OnPropertyChange("AdvancedFormatColorPicker");
            this.OnPropertyChange("AdvancedFormatZoneRgb");
            this.OnPropertyChange("AdvancedFormatEditProfile");
            this.OnPropertyChange("AdvancedFormatCustomIone");
            this.OnPropertyChange("AdvancedFormatCustomKb");
            this.OnPropertyChange("AdvancedFormatBlackColor");
            this.OnPropertyChange("AdvancedFormatColorsAllWhite");
            this.OnPropertyChange("AdvancedFormatKbVE");
            this.OnPropertyChange("AdvancedFormatCustom");
            this._advancedFormatKbVF = Visibility.Collapsed;
            this.OnPropertyChange("AdvancedFormatKbVF");
            this._advancedFormatX5LX7LVFLightbar = Visibility.Collapsed;
            this.OnPropertyChange("AdvancedFormatX5LX7LVFLightbar");

            // The eight color commands share one routing scheme, described at SetRedColor; they
            // differ only in the RGB values and the named color they store.
            this.RedColorCommand = new RelayCommand(this.SetRedColor);
            this.GreenColorCommand = new RelayCommand(this.SetGreenColor);
            this.BlueColorCommand = new RelayCommand(this.SetBlueColor);
            this.OrangeColorCommand = new RelayCommand(this.SetOrangeColor);
            this.YellowColorCommand = new RelayCommand(this.SetYellowColor);
            this.PurpleColorCommand = new RelayCommand(this.SetPurpleColor);
            this.WhiteColorCommand = new RelayCommand(this.SetWhiteColor);
            this.BlackColorCommand = new RelayCommand(this.SetBlackColor);
            // Profile commands: OK creates or renames a profile depending on
            // FusionService.myProfileMode, Apply saves the current effect into the current
            // profile, Default resets the live effect to index 2 at full speed and brightness, and
            // Reset reloads the saved profile's effect.
            this.ProfileOkCommand = new RelayCommand(this.SetProfileOk);
            this.ProfileCancelCommand = new RelayCommand(this.SetProfileCancel);
            this.ApplyProfileCommand = new RelayCommand(this.SetApplyProfile);
            this.DefaultProfileCommand = new RelayCommand(this.SetDefaultProfile);
           
            this.ResetProfileCommand = new RelayCommand(this.SetResetProfile);

            // Loads the device's current zone effect into the service so that the type, brightness
            // and speed reads below return live values.
            FusionLightService.GetLightEffectZoneRgb();

            // Translates the zone effect type number into a list position. For example, type 3
            // gives index 5 (Rainbow Wave) and type 9 gives 7 (the Custom item). Type 0 and any
            // number without a case leave _ledIndex at its initial 0.
            switch (FusionLightService.GetLightTypeZoneRgb())
            {
                case 0:
                    break;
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
                case 9:
                    this._ledIndex = 7;
                    break;
            }




            // Integer division rounds down to a multiple of ten: a stored 87 becomes 80, and a
            // stored 5 becomes 0.
            int myBright = FusionLightService.GetFusionBrightness();
            this._ledBrightness = (myBright / 10) * 10;



            // Speed is taken as stored, without rounding.
            this._ledSpeed = FusionLightService.GetFusionSpeed();

            // This must run after _ledIndex is set because the index decides whether the
            // brightness panel or the zone panel is shown.
            ShowHideOptionUi();

            // Both targets start unchecked, so the first color and brightness writes go to the
            // keyboard alone.
            this._isCheckedLightBar = false;
            this._isCheckedKeyboard = false;

            Service.FusionService.bIsCheckedZoneRgbKb = this._isCheckedKeyboard;

            // Handlers are attached once here. Later calls to Start only arm the one-shot timers
            // again.
            _timerLightbar.Tick += OnTickLightbar;
            _timerLightbar.Interval = TimeSpan.FromSeconds(1);

            // The static aggregator event keeps a reference to this instance for as long as it
            // stays subscribed.
            Service.FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;

            _timerChangeLightBarBrightness.Tick += OnTickChangeLightBarBrightness;
            _timerChangeLightBarBrightness.Interval = TimeSpan.FromSeconds(1);

            // Three seconds after construction, the general panel is synced once if SetGeneralUI
            // has been called by then; otherwise that sync is skipped.
            _timerGeneralInitLedUi.Tick += OnTickGeneralLedUi;
            _timerGeneralInitLedUi.Interval = TimeSpan.FromSeconds(3);
            _timerGeneralInitLedUi.Start();

        }
        private DispatcherTimer _timerChangeLightBarBrightness = new DispatcherTimer();
        private void OnTickChangeLightBarBrightness(object sender, EventArgs e)
        {
            // Stopping first makes every Start produce exactly one tick. The tick resends the
            // light bar effect with the light bar's own type and color and the current speed,
            // brightness and direction.
            _timerChangeLightBarBrightness.Stop();

            {
                KeyboardModel.FusionLightbarEffect lightbarType = FusionLightService.myLightbarType;
                int lightbarColor = FusionLightService.GetLightbarColor();
                FusionLightService.SetLightEffect_LightBar_100((byte)lightbarType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)lightbarColor, (byte)this._ledDirection, 0);
            }
        }
        private void OnTickGeneralLedUi(object sender, EventArgs e)
        {
            // Runs once, three seconds after construction, and applies the same rule as the
            // LedIndex setter: index 5 gives light type 0, index 3 gives 1 for color code 7 or 2
            // otherwise, and any other index gives 2.
            _timerGeneralInitLedUi.Stop();


            {
                int synchIndex = 0;
                if (_ledIndex == 5)
                {
                    synchIndex = 0;
                }
                else if (_ledIndex == 3)
                {
                    if (KeyboardDomainLogic.FusionLightService.GetLightColor() == 7)
                    {
                        synchIndex = 1;
                    }
                    else
                    {
                        synchIndex = 2;
                    }
                }
                else
                {
                    synchIndex = 2;
                }
                if (myBrightGeneral != null)
                {
                    myBrightGeneral.SynchLightTypeUi(synchIndex);
                    myBrightGeneral.SynchBrightnessUi(0, this._ledBrightness);
                }
            }
        }
        private void OnTickLightbar(object sender, EventArgs e)
        {
            // Deferred light bar write. Type and color are read when the tick fires, so a color
            // command that sets myLightbarColor before starting the timer has that color sent one
            // second later, along with the latest speed, brightness and direction.
            _timerLightbar.Stop();


            {
                KeyboardModel.FusionLightbarEffect lightbarType = FusionLightService.myLightbarType;
                int lightbarColor = FusionLightService.GetLightbarColor();
                FusionLightService.SetLightEffect_LightBar_100((byte)lightbarType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)lightbarColor, (byte)this._ledDirection, 0);
            }
        }

        private void OnMessageReceived(string message, string data, string data2)
        {
            // The message is the numeric MessageType value as text, so a non-numeric string makes
            // Convert.ToInt32 throw FormatException before any branch is chosen.
            int msgType = Convert.ToInt32(message);
            if (msgType == (int)MessageType.MsgType_EditModeForProfile)
            {
                Console.WriteLine("------ edit proflei --------" + FusionService.editProfileName);
                // An empty pending name leaves the rename panel closed; a null name would throw on
                // Length.
                if (FusionService.editProfileName.Length < 1)
                {
                    return;
                }
                // Opens the rename panel, copies in the pending name, and requests focus and text
                // selection. Each field is written directly and its notification raised by name.
                this._advancedFormatEditProfile = Visibility.Visible;
                this.OnPropertyChange("AdvancedFormatEditProfile");

                Console.WriteLine("----- profile name ---" + FusionService.editProfileName);
                this._editProfileName = FusionService.editProfileName;
                this.OnPropertyChange("EditProfileName");

                this._isFocusText = true;
                this.OnPropertyChange("IsFocusText");

                this._isSelectText = true;
                this.OnPropertyChange("IsSelectText");
            }
            else if (msgType == (int)MessageType.MsgType_EditModeForProfileOk)
            {
                // The OK and switch messages both finish an import or export through
                // EditProfileEvent, which acts only in Import or Export mode and otherwise returns
                // false.
                EditProfileEvent();
            }
            else if (msgType == (int)MessageType.MsgType_EditModeForProfileSwitch)
            {
                EditProfileEvent();
            }
            else if (msgType == (int)MessageType.MsgType_ProfileNewName)
            {
                // For a new profile name, the name comes from FusionService.myProfileName and Add
                // mode is forced so SetProfileOk creates a profile. The profile id that
                // addNewProfile wrote to the registry is then marked as selected; the order
                // matters because that id is read back from the registry.
                this._editProfileName = FusionService.myProfileName;

                
                FusionService.myProfileMode = ProfileMode.Add;

                SetProfileOk();

                KeyboardDomainLogic.FusionController.UpdateProfileSelectedDateXml(RgbHelper.readCurrentProfileOfRegistry()); 

            }
            else if (msgType == (int)MessageType.MsgType_ProfileAdd)
            {
                // Runs only when FusionService.profileChange is non-empty. The current profile's
                // light effect is loaded with the zone loader on Gen2 keyboards and the plain
                // loader otherwise. An empty registry id skips the load, and a non-numeric id
                // makes Convert.ToInt32 throw.
                FusionService.myProfileMode = ProfileMode.Add;
                if (FusionService.profileChange != string.Empty)
                {
                    string currentProid = RgbHelper.readCurrentProfileOfRegistry();
                    if (currentProid != string.Empty)
                    {
                        if (KeyboardDomainLogic.FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.Gen2)
                        {
                            Helpers.LoadProfileLightEffectZoneRgb(Convert.ToInt32(currentProid));
                        }
                        else
                        {
                            Helpers.LoadProfileLightEffect(Convert.ToInt32(currentProid));
                        }
                    }


                    // Same type-to-index table as the constructor. Type 0 or an unknown number
                    // keeps the previous index.
                    switch (FusionLightService.GetLightTypeZoneRgb())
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
                        case 9:
                            this._ledIndex = 7;
                            break;
                    }
                    // Brightness and speed are taken as stored, without the constructor's rounding
                    // to tens. Only the UI is refreshed here; nothing is written to the device.
                    this._ledBrightness = FusionLightService.GetFusionBrightness();
                    this._ledSpeed = FusionLightService.GetFusionSpeed();
                    this.OnPropertyChange("LedIndex");
                    this.OnPropertyChange("LedBrightness");
                    this.OnPropertyChange("LedSpeed");

                    ShowHideOptionUi();

                    // Marks the loaded profile as selected. The id may be an empty string when no
                    // current profile is recorded.
                    KeyboardDomainLogic.FusionController.UpdateProfileSelectedDateXml(currentProid);


                }
            }
            else if (msgType == (int)MessageType.MsgType_LightbarTypeOption)
            {
                {
                    // data carries the light bar type number and must be numeric. data2 names the
                    // active effect and moves the list selection: for example, "wave" gives index
                    // 5 and "sunsetneon" gives 2. An unknown name, or a null data2, leaves
                    // _ledIndex unchanged but still raises LedIndex.
                    ShowHideOptionUi_Lightbar(Convert.ToInt32(data));
                    if (data2 != string.Empty)
                    {
                        if (data2 == "static") { _ledIndex = 3; }
                        else if (data2 == "breathing") { _ledIndex = 4; }
                        else if (data2 == "wave") { _ledIndex = 5; }
                        else if (data2 == "neon") { _ledIndex = 6; }
                        else if (data2 == "sunset") { _ledIndex = 0; }
                        else if (data2 == "sunsetbreathing") { _ledIndex = 1; }
                        else if (data2 == "sunsetneon") { _ledIndex = 2; }
                        OnPropertyChange("LedIndex");
                    }
                }
            }
        }

        private void SetProfileOk()
        {
            // An empty name does nothing, and a null name throws on Length. Profile modes other
            // than Edit and Add also leave everything unchanged.
            if (_editProfileName.Length > 0)
            {
                if (FusionService.myProfileMode == ProfileMode.Edit)
                {
                    // Edit mode renames the current profile and broadcasts "id|name", for example
                    // "3|Night" for profile id 3, then closes the rename panel.
                    string currentProid = RgbHelper.readCurrentProfileOfRegistry();
                    updateProfileName(currentProid, _editProfileName);
                    string profileData = currentProid + "|" + _editProfileName;
                    FusionEventAggregator.BroadCast(((int)MessageType.MsgType_EditModeForProfileRename).ToString(), profileData, null);
                    this._advancedFormatEditProfile = Visibility.Collapsed;
                    this.OnPropertyChange("AdvancedFormatEditProfile");
                }
                else if (FusionService.myProfileMode == ProfileMode.Add)
                {
                    // Add mode first resets the effect to the default (index 2, speed and
                    // brightness 100) because addNewProfile saves the current service type and the
                    // UI fields into the new profile. The name is then copied to
                    // FusionService.editProfileName, the panel closes, and the new name is
                    // broadcast.
                    changeLedType_ProfileNewDefault();

                    addNewProfile(_editProfileName);
                    FusionService.editProfileName = _editProfileName;
                    this._advancedFormatEditProfile = Visibility.Collapsed;
                    this.OnPropertyChange("AdvancedFormatEditProfile");

                    FusionEventAggregator.BroadCast(((int)MessageType.MsgType_ProfileNewNameOk).ToString(), _editProfileName, null);
                }
            }
        }

        private void changeLedType_ProfileNewDefault()
        {
            // Index 2 is set directly, so the LedIndex setter's registry reload and myFontView
            // call do not run. The service type is taken from the index without a device write,
            // and the write below follows with explicit values.
            this._ledIndex = 2;
            this.OnPropertyChange("LedIndex");
            FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(this._ledIndex);

            // Speed and brightness become 100, the color is the last _ledColor, and the last
            // argument 2 is sent whatever the target flags are. Direction keeps its current UI
            // value.
            this._ledSpeed = 100;
            this._ledBrightness = 100;
            FusionLightService.SetLightEffect_100((byte)FusionLightService.GetLightTypeZoneRgb(), (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)this._ledColor, (byte)this._ledDirection, 2);

            this.OnPropertyChange("LedDirection");
            this.OnPropertyChange("LedSpeed");
            this.OnPropertyChange("LedBrightness");
            // Saves the new effect type to the registry, then rebuilds the option panels for it.
            RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();
            ShowHideOptionUi();


        }

        private void UpdateLightbarSettingsOfRegistry()
        {
            //save current changes
            int myLightColor = FusionLightService.GetLightbarColor();
            // Saves the light bar settings under a key made of "lightbar" plus the effect's enum
            // name. The value is "color|brightness|speed|direction", for example "1|100|50|0" for
            // color 1, brightness 100, speed 50 and direction 0.
            int myLightSpeed = FusionLightService.GetLightbarSpeed();
            int myLightDirection = FusionLightService.GetLightbarDirection();
            int myLightBrightness = FusionLightService.GetLightbarBrightness();
            RgbHelper.writeFusionLightEffect2RegistryLightbar("lightbar" + FusionLightService.myLightbarType.ToString("g"), myLightColor.ToString() + "|" + myLightBrightness.ToString() + "|" + myLightSpeed.ToString() + "|" + myLightDirection.ToString());
        }

        private void SetApplyProfile()
        {
            // Saves the current effect into the current profile; updateProfileXml decides when
            // nothing is saved.
            updateProfileXml();
        }
        private void SetDefaultProfile()
        {
            // Resets the live effect to the new-profile default without creating or saving a
            // profile.
            changeLedType_ProfileNewDefault();
        }
        private void SetResetProfile()
        {



            // Reverts to the saved profile. Its light effect is reloaded with the zone loader
            // whatever the keyboard generation. An empty id skips the load but still refreshes the
            // UI from the current service state, and a non-numeric id throws.
            string currentProid = RgbHelper.readCurrentProfileOfRegistry();
            if (currentProid != string.Empty)
            {
                Helpers.LoadProfileLightEffectZoneRgb(Convert.ToInt32(currentProid));
            }


            // Same type-to-index table; unknown numbers keep the current index.
            switch (FusionLightService.GetLightTypeZoneRgb())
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
                case 9:
                    this._ledIndex = 7;
                    break;
            }
            // Only brightness is refreshed here, so speed keeps its previous UI value.
            this._ledBrightness = FusionLightService.GetFusionBrightness();
            this.OnPropertyChange("LedIndex");
            this.OnPropertyChange("LedBrightness");

            ShowHideOptionUi();
            // After the panels are rebuilt, the reloaded zone effect is written back to the
            // registry.
            RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
        }
        private void SetProfileCancel()
        {
            // Closes the rename panel and broadcasts the cancel. The pending name in
            // EditProfileName is left as it was.
            this._advancedFormatEditProfile = Visibility.Collapsed;
            this.OnPropertyChange("AdvancedFormatEditProfile");

            FusionEventAggregator.BroadCast(((int)MessageType.MsgType_EditModeForProfileCancel).ToString(), null, null);
        }

        /// <summary>
        /// set ui color to red.
        /// </summary>
        private void SetRedColor()
        {
            // Routing by target. Both checked falls through to the keyboard path, with the light
            // bar following one second later. Light bar alone sends red straight to the light bar
            // and returns. Keyboard alone or neither takes the zone path when the zone effect type
            // is custom, and the keyboard path otherwise.
            bool _customIsZone = false;
            if ((_isCheckedKeyboard) && (_isCheckedLightBar))
            {/** do nothing*/}
            else if ((!_isCheckedKeyboard) && (_isCheckedLightBar))
            {

                // The light bar's current type and the enum value of Red are sent with the current
                // speed, brightness and direction. myLightbarColor is not updated in this branch.
                int myType = (int)KeyboardDomainLogic.FusionLightService.myLightbarType;
                int myColor = (int)KeyboardModel.FusionLightColor.Red;
                Console.WriteLine("--- set red ---" + myType.ToString() + "|" + myColor.ToString());
                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)myColor, (byte)this._ledDirection, 0);
                return;
            }
            else if ((_isCheckedKeyboard) && (!_isCheckedLightBar))
            {
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                {
                    _customIsZone = true;
                }
            }
            else if ((!_isCheckedKeyboard) && (!_isCheckedLightBar))
            {
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                {
                    _customIsZone = true;
                }
            }

          

            // Custom zone effect: red is stored as 255, 0, 0 and written to the selected zone
            // number plus 2 at half brightness (brightness 75 gives 37 by integer division). It is
            // also recorded as that zone's named color, and any zone other than Left and Center is
            // treated as Right. The zone settings are saved and the method returns.
            if (_customIsZone)
            {
                FusionService.myZoneRed = 255;
                FusionService.myZoneGreen = 0;
                FusionService.myZoneBlue = 0;
                KeyboardDomainLogic.FusionLightService.SetZoneColors((int)FusionService.myZoneRgbIndex + 2, 255, 0, 0, this._ledBrightness / 2);

                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.Red;
                }
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.Red;
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.Red;

                }
                KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();

                return;
            }



            
            {
                // Keyboard checked: the color is updated. With the light bar also checked, the
                // effect is resent with last argument 2 and _ledColor becomes red; with the
                // keyboard alone, the zone effect is refreshed. Either way the effect is saved.
                if (_isCheckedKeyboard)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardModel.FusionLightColor.Red);
                    if (_isCheckedLightBar)
                    {
                        KeyboardModel.FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                        this._ledColor = (int)KeyboardModel.FusionLightColor.Red;
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)this._ledColor, (byte)this._ledDirection, 2);
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();


                    }
                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }
                else if ((!_isCheckedKeyboard) && (!_isCheckedLightBar))
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardModel.FusionLightColor.Red);
                    KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();

                }

                // With the light bar checked, only the both-checked case reaches this point. The
                // light bar color is stored now and sent one second later by OnTickLightbar.
                if (_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.myLightbarColor = KeyboardModel.FusionLightColor.Red;
                    _timerLightbar.Start();
                }
            }
        }

        private void SetGreenColor()
        {

            // Same routing as SetRedColor, with green stored as 0, 255, 0 on the zone path and the
            // enum value Green everywhere else.
            bool _customIsZone = false;
            if ((_isCheckedKeyboard) && (_isCheckedLightBar))
            {/** do nothing*/}
            else if ((!_isCheckedKeyboard) && (_isCheckedLightBar))
            {

                int myType = (int)KeyboardDomainLogic.FusionLightService.myLightbarType;
                int myColor = (int)KeyboardModel.FusionLightColor.Green;
                Console.WriteLine("--- set green ---" + myType.ToString() + "|" + myColor.ToString());
                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)myColor, (byte)this._ledDirection, 0);
                return;
            }
            else if ((_isCheckedKeyboard) && (!_isCheckedLightBar))
            {
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                {
                    _customIsZone = true;
                }
            }
            else if ((!_isCheckedKeyboard) && (!_isCheckedLightBar))
            {
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                {
                    _customIsZone = true;
                }
            }


            if (_customIsZone)
            {
                FusionService.myZoneRed = 0;
                FusionService.myZoneGreen = 255;
                FusionService.myZoneBlue = 0;
                // The zone level is half the UI brightness, so brightness 100 gives level 50 and
                // brightness 55 gives 27.
                KeyboardDomainLogic.FusionLightService.SetZoneColors((int)FusionService.myZoneRgbIndex + 2, 0, 255, 0, this._ledBrightness / 2);

                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.Green;
                }
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.Green;
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.Green;

                }
                KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();

                return;
            }
            {
                // Same keyboard path as SetRedColor: the color is updated, then the effect is
                // resent with last argument 2 when both targets are checked, or the zone effect is
                // refreshed for the keyboard alone.
                if (_isCheckedKeyboard)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardModel.FusionLightColor.Green);
                    if (_isCheckedLightBar)
                    {
                        KeyboardModel.FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                        this._ledColor = (int)KeyboardModel.FusionLightColor.Green;
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)this._ledColor, (byte)this._ledDirection, 2);

                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    }

                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }
                else if ((!_isCheckedKeyboard) && (!_isCheckedLightBar))
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardModel.FusionLightColor.Green);
                    KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }
                // Only the both-checked case gets here with the light bar checked; OnTickLightbar
                // sends the green light bar color after one second.
                if (_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.myLightbarColor = KeyboardModel.FusionLightColor.Green;
                    _timerLightbar.Start();
                }
            }
        }

        private void SetBlueColor()
        {

            // Same routing as SetRedColor, with blue stored as 0, 0, 255 on the zone path. This
            // light-bar-only branch does not log to the console.
            bool _customIsZone = false;
            if ((_isCheckedKeyboard) && (_isCheckedLightBar))
            {/** do nothing*/}
            else if ((!_isCheckedKeyboard) && (_isCheckedLightBar))
            {

                KeyboardModel.FusionLightbarEffect myType = FusionLightService.myLightbarType;
                int myColor = (int)KeyboardModel.FusionLightColor.Blue;
                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)myColor, (byte)this._ledDirection, 0);

                return;
            }
            else if ((_isCheckedKeyboard) && (!_isCheckedLightBar))
            {
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                {
                    _customIsZone = true;
                }
            }
            else if ((!_isCheckedKeyboard) && (!_isCheckedLightBar))
            {
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                {
                    _customIsZone = true;
                }
            }


            if (_customIsZone)
            {
                FusionService.myZoneRed = 0;
                FusionService.myZoneGreen = 0;
                FusionService.myZoneBlue = 255;
                // The selected zone number plus 2 picks the zone slot, and half the UI brightness
                // is sent as its level.
                KeyboardDomainLogic.FusionLightService.SetZoneColors((int)FusionService.myZoneRgbIndex + 2, 0, 0, 255, this._ledBrightness / 2);

                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.Blue;
                }
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.Blue;
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.Blue;

                }
                KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();

                return;
            }



            {
                // Keyboard path: the color is updated and the effect resent or refreshed depending
                // on whether the light bar is also checked, then saved.
                if (_isCheckedKeyboard)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardModel.FusionLightColor.Blue);
                    if (_isCheckedLightBar)
                    {
                        KeyboardModel.FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                        this._ledColor = (int)KeyboardModel.FusionLightColor.Blue;
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)this._ledColor, (byte)this._ledDirection, 2);

                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    }

                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }
                else if ((!_isCheckedKeyboard) && (!_isCheckedLightBar))
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardModel.FusionLightColor.Blue);
                    KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }
                // The blue light bar color waits for the one-second timer.
                if (_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.myLightbarColor = KeyboardModel.FusionLightColor.Blue;
                    _timerLightbar.Start();
                }
            }
        }

        private void SetOrangeColor()
        {

            // Same routing as SetRedColor, with orange stored as 255, 165, 0 on the zone path.
            bool _customIsZone = false;
            if ((_isCheckedKeyboard) && (_isCheckedLightBar))
            {/** do nothing*/}
            else if ((!_isCheckedKeyboard) && (_isCheckedLightBar))
            {

                KeyboardModel.FusionLightbarEffect myType = FusionLightService.myLightbarType;
                int myColor = (int)KeyboardModel.FusionLightColor.Orange;
                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)myColor, (byte)this._ledDirection, 0);

                return;
            }
            else if ((_isCheckedKeyboard) && (!_isCheckedLightBar))
            {
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                {
                    _customIsZone = true;
                }
            }
            else if ((!_isCheckedKeyboard) && (!_isCheckedLightBar))
            {
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                {
                    _customIsZone = true;
                }
            }


            if (_customIsZone)
            {
                FusionService.myZoneRed = (int)255;
                FusionService.myZoneGreen = (int)165;
                FusionService.myZoneBlue = 0;
                // The orange RGB goes to the selected zone slot at half the UI brightness.
                KeyboardDomainLogic.FusionLightService.SetZoneColors((int)FusionService.myZoneRgbIndex + 2, 255, 165, 0, this._ledBrightness / 2);

                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.Orange;
                }
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.Orange;
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.Orange;

                }
                KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();

                return;
            }



            {
                // Keyboard path, as in SetRedColor; _ledColor becomes orange only when both
                // targets are checked.
                if (_isCheckedKeyboard)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardModel.FusionLightColor.Orange);
                    if (_isCheckedLightBar)
                    {
                        KeyboardModel.FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                        this._ledColor = (int)KeyboardModel.FusionLightColor.Orange;
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)this._ledColor, (byte)this._ledDirection, 2);

                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    }

                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }
                else if ((!_isCheckedKeyboard) && (!_isCheckedLightBar))
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardModel.FusionLightColor.Orange);
                    KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }
                // The orange light bar color is sent by OnTickLightbar one second later.
                if (_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.myLightbarColor = KeyboardModel.FusionLightColor.Orange;
                    _timerLightbar.Start();
                }
            }



        }

        private void SetYellowColor()
        {

            // Same routing as SetRedColor, with yellow stored as 255, 255, 0 on the zone path.
            bool _customIsZone = false;
            if ((_isCheckedKeyboard) && (_isCheckedLightBar))
            {/** do nothing*/}
            else if ((!_isCheckedKeyboard) && (_isCheckedLightBar))
            {

                KeyboardModel.FusionLightbarEffect myType = FusionLightService.myLightbarType;
                int myColor = (int)KeyboardModel.FusionLightColor.Yellow;
                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)myColor, (byte)this._ledDirection, 0);

                return;
            }
            else if ((_isCheckedKeyboard) && (!_isCheckedLightBar))
            {
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                {
                    _customIsZone = true;
                }
            }
            else if ((!_isCheckedKeyboard) && (!_isCheckedLightBar))
            {
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                {
                    _customIsZone = true;
                }
            }


            if (_customIsZone)
            {
                FusionService.myZoneRed = (int)255;
                FusionService.myZoneGreen = (int)255;
                FusionService.myZoneBlue = 0;
                // The yellow RGB goes to the selected zone slot at half the UI brightness.
                KeyboardDomainLogic.FusionLightService.SetZoneColors((int)FusionService.myZoneRgbIndex + 2, 255, 255, 0, this._ledBrightness / 2);

                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.Yellow;
                }
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.Yellow;
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.Yellow;

                }
                KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();

                return;
            }


            {
                // Keyboard path, as in SetRedColor; _ledColor becomes yellow only when both
                // targets are checked.
                if (_isCheckedKeyboard)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardModel.FusionLightColor.Yellow);
                    if (_isCheckedLightBar)
                    {
                        KeyboardModel.FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                        this._ledColor = (int)KeyboardModel.FusionLightColor.Yellow;
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)this._ledColor, (byte)this._ledDirection, 2);

                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    }

                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }
                else if ((!_isCheckedKeyboard) && (!_isCheckedLightBar))
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardModel.FusionLightColor.Yellow);
                    KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }
                // The yellow light bar color waits for the one-second timer.
                if (_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.myLightbarColor = KeyboardModel.FusionLightColor.Yellow;
                    _timerLightbar.Start();
                }

            }
        }

        private void SetPurpleColor()
        {

            // Same routing as SetRedColor, with purple stored as 128, 0, 128, so the zone receives
            // 128 on red and blue before the separate brightness level is applied.
            bool _customIsZone = false;
            if ((_isCheckedKeyboard) && (_isCheckedLightBar))
            {/** do nothing*/}
            else if ((!_isCheckedKeyboard) && (_isCheckedLightBar))
            {

                KeyboardModel.FusionLightbarEffect myType = FusionLightService.myLightbarType;
                int myColor = (int)KeyboardModel.FusionLightColor.Purple;
                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)myColor, (byte)this._ledDirection, 0);

                return;
            }
            else if ((_isCheckedKeyboard) && (!_isCheckedLightBar))
            {
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                {
                    _customIsZone = true;
                }
            }
            else if ((!_isCheckedKeyboard) && (!_isCheckedLightBar))
            {
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                {
                    _customIsZone = true;
                }
            }



            if (_customIsZone)
            {
                FusionService.myZoneRed = (int)128;
                FusionService.myZoneGreen = (int)0;
                FusionService.myZoneBlue = (int)128;
                // The purple RGB goes to the selected zone slot at half the UI brightness.
                KeyboardDomainLogic.FusionLightService.SetZoneColors((int)FusionService.myZoneRgbIndex + 2, 128, 0, 128, this._ledBrightness / 2);

                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.Purple;
                }
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.Purple;
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.Purple;

                }
                KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();

                return;
            }



            {
                // Keyboard path, as in SetRedColor; _ledColor becomes purple only when both
                // targets are checked.
                if (_isCheckedKeyboard)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardModel.FusionLightColor.Purple);
                    if (_isCheckedLightBar)
                    {
                        KeyboardModel.FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                        this._ledColor = (int)KeyboardModel.FusionLightColor.Purple;
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)this._ledColor, (byte)this._ledDirection, 2);

                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    }

                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }
                else if ((!_isCheckedKeyboard) && (!_isCheckedLightBar))
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardModel.FusionLightColor.Purple);
                    KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }
                // The purple light bar color is sent by OnTickLightbar one second later.
                if (_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.myLightbarColor = KeyboardModel.FusionLightColor.Purple;
                    _timerLightbar.Start();
                }
            }
        }

        private void SetWhiteColor()
        {


            // Same routing as SetRedColor, with white stored as 255, 255, 255 on the zone path.
            bool _customIsZone = false;
            if ((_isCheckedKeyboard) && (_isCheckedLightBar))
            {/** do nothing*/}
            else if ((!_isCheckedKeyboard) && (_isCheckedLightBar))
            {

                KeyboardModel.FusionLightbarEffect myType = FusionLightService.myLightbarType;
                int myColor = (int)KeyboardModel.FusionLightColor.White;
                FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)myColor, (byte)this._ledDirection, 0);

                return;
            }
            else if ((_isCheckedKeyboard) && (!_isCheckedLightBar))
            {
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                {
                    _customIsZone = true;
                }
            }
            else if ((!_isCheckedKeyboard) && (!_isCheckedLightBar))
            {
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                {
                    _customIsZone = true;
                }
            }


            if (_customIsZone)
            {
                FusionService.myZoneRed = 255;
                FusionService.myZoneGreen = 255;
                FusionService.myZoneBlue = 255;
                // The white RGB goes to the selected zone slot at half the UI brightness.
                KeyboardDomainLogic.FusionLightService.SetZoneColors((int)FusionService.myZoneRgbIndex + 2, 255, 255, 255, this._ledBrightness / 2);

                if (FusionService.myZoneRgbIndex == ZoneRgb.Left)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.White;
                }
                else if (FusionService.myZoneRgbIndex == ZoneRgb.Center)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.White;
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.White;

                }
                KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();

                return;
            }




            {
                // Keyboard path, as in SetRedColor; _ledColor becomes white only when both targets
                // are checked.
                if (_isCheckedKeyboard)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardModel.FusionLightColor.White);
                    if (_isCheckedLightBar)
                    {
                        KeyboardModel.FusionLightEffectZoneRgb myType = FusionLightService.myLightTypeZoneRgb;
                        this._ledColor = (int)KeyboardModel.FusionLightColor.White;
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)myType, (byte)this._ledSpeed, (byte)this._ledBrightness, (byte)this._ledColor, (byte)this._ledDirection, 2);

                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    }

                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }
                else if ((!_isCheckedKeyboard) && (!_isCheckedLightBar))
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardModel.FusionLightColor.White);
                    KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }
                // The white light bar color waits for the one-second timer.
                if (_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.myLightbarColor = KeyboardModel.FusionLightColor.White;
                    _timerLightbar.Start();
                }
            }




        }

        private void SetBlackColor()
        {
        }



        private void changeLedType()
        {

            // -1 means a custom preset is selected. In that case no stored effect is loaded, but
            // the panels and preview below still update from the current service state.
            if (this._ledIndex > -1)
            {
                // Converts the list index to the service's zone type without touching the device,
                // then loads that effect's stored settings from the registry into the service so
                // the reads below return them.
                FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(this._ledIndex);
                RgbHelper.readFusionLightEffectOfRegistry(RgbHelper.getCurrentLightEffectZoneRgb());

                // Stored directions are one-based, so a stored 1 shows as UI direction 0 and a
                // stored 2 as 1.
                this._ledDirection = FusionLightService.GetLightDirection() - 1;
                this.OnPropertyChange("LedDirection");
                this._ledSpeed = FusionLightService.GetFusionSpeed();
                this.OnPropertyChange("LedSpeed");
                this._ledBrightness = FusionLightService.GetFusionBrightness();
                this.OnPropertyChange("LedBrightness");
                // The clock toggle comes from the stored direction: 1 or 3 gives 0, and anything
                // else gives 1. For example, a stored 2 gives 1.
                if (FusionLightService.GetLightDirection() == 1)
                {
                    this._ledDirectionClock = 0;
                    this.OnPropertyChange("LedDirectionClock");
                }
                else if (FusionLightService.GetLightDirection() == 3)
                {
                    this._ledDirectionClock = 0;
                    this.OnPropertyChange("LedDirectionClock");

                }
                else
                {
                    this._ledDirectionClock = 1;
                    this.OnPropertyChange("LedDirectionClock");

                }
                // After a sync, isForceAfterSynch makes the effect apply at brightness 0 first.
                // The flag is then cleared and the real brightness is sent, so the forced pass
                // happens once per sync.
                if (Service.FusionService.isForceAfterSynch)
                {
                    FusionLightService.UpdateLightBrightness(0);
                }

                // Applies the effect now held in the service to the device.
                FusionLightService.ChangeLightEffectByRegistryZoneRgb(); //set registry after data convert.

                if (Service.FusionService.isForceAfterSynch)
                {
                    Service.FusionService.isForceAfterSynch = false;
                    FusionLightService.UpdateLightBrightness(this._ledBrightness);
                }


                // Saves the effect type. For the custom zone type, all three zone slots 3, 4 and 5
                // are set to the shared green at level 50.
                RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb(); //set registry
                if (FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                {
                    //Set green color to left, center, right.
                    FusionService.myZoneRed = 0;
                    FusionService.myZoneGreen = 255;
                    FusionService.myZoneBlue = 0;
                    FusionLightService.SetZoneColorsGen2(3, 50);
                    FusionLightService.SetZoneColorsGen2(4, 50);
                    FusionLightService.SetZoneColorsGen2(5, 50);
                }

            }
            // Runs even for index -1, so the panels always follow the service's current zone type.
            ShowHideOptionUi();

            //set some color for preview.
            int myColor = FusionLightService.GetLightColor();
            // _ledColor takes the current color code so later previews and default profiles reuse
            // it.
            this._ledColor = myColor;
            this._ledSynch = 0;
            // Both targets checked: the list index is converted to a light type number. For types
            // 5, 9 and 11 the direction is set to 1 without a notification. The light bar copy is
            // then scheduled one second later. For example, index 4 gives type 5 and direction 1.
            if ((_isCheckedKeyboard) && (_isCheckedLightBar))
            {
                int myType = convertLedIndexByUi();
                if (myType == 5)
                {
                    this._ledSynch = 2;
                    this._ledDirection = 1;
                }
                else if (myType == 9)
                {
                    this._ledSynch = 2;
                    this._ledDirection = 1;
                }
                else if (myType == 11)
                {
                    this._ledSynch = 2;
                    this._ledDirection = 1;
                }
                else if (myType == 12)
                {
                    this._ledSynch = 2;
                }
                Console.WriteLine("---- my type ----" + myType.ToString());
                _timerLightbar.Start();
            }


        }

        public void UpdateProfileEffect(int myType, int myBrightness)
        {
            // Reflects a loaded profile in the UI only: index and brightness are stored and
            // announced without any device write.
            this._ledIndex = myType;
            this._ledBrightness = myBrightness;
            this.OnPropertyChange("LedIndex");
            this.OnPropertyChange("LedBrightness");

            // For -1, the custom preset number comes from the service's myLightType, with default1
            // to default5 giving 1 to 5. Any other type leaves _ledCustom unchanged but still
            // raises LedCustom.
            if (myType == -1)
            {
                if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.default1)
                {
                    this._ledCustom = 1;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.default2)
                {
                    this._ledCustom = 2;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.default3)
                {
                    this._ledCustom = 3;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.default4)
                {
                    this._ledCustom = 4;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.default5)
                {
                    this._ledCustom = 5;
                }

                this.OnPropertyChange("LedCustom");

            }

            // The panels follow the service's zone type. Index -1 counts as below 7 there, so the
            // brightness panel is shown for a custom preset.
            ShowHideOptionUi();
        }
        private int convertLedIndexByUi()
        {
            // Maps the list index to a light type number: 0 to 1, 1 to 2, 2 to 3, 3 to 7, 4 to 5,
            // 5 to 11, 6 to 9, 7 to 6, 8 to 8, 9 to 10, 10 to 12 and 11 to 13. -1 and any other
            // value return the starting 1.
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

        private void ShowHideOptionUi()
        {
            // Baseline first: the colors, static keyboard, profile and zone panels end up visible,
            // and every other panel assigned here is collapsed. The switch then adjusts this per
            // zone type.
            this._advancedFormatZoneRgb = Visibility.Collapsed;
            this._advancedFormatDirection = Visibility.Collapsed;
            this._advancedFormatColors = Visibility.Visible;
            this._advancedFormatSpeed = Visibility.Collapsed;
            this._advancedFormatDirectionClock = Visibility.Collapsed;
            this._advancedFormatCustom = Visibility.Collapsed;
            this._advancedFormatColorsAllWhite = Visibility.Collapsed;
            this._advancedFormatZoneRgb = Visibility.Visible;
            this._advancedFormatStaticKb = Visibility.Visible;
            this._advancedFormatCustomKb = Visibility.Collapsed;
            this._advancedFormatProfile = Visibility.Visible;
            this._advancedFormatBlackColor = Visibility.Collapsed;
            this._advancedFormatColorPicker = Visibility.Collapsed;

            // Types 1 and 2 show colors; types 2, 3, 4, 6 and 7 show speed; type 5 shows neither.
            // A type without a case, such as 9, keeps the baseline. Direction and the clock toggle
            // stay collapsed for every type.
            switch (FusionLightService.GetLightTypeZoneRgb())
            {
                case 1: //zone_rgb_static
                    this._advancedFormatDirection = Visibility.Collapsed;
                    this._advancedFormatColors = Visibility.Visible;
                    this._advancedFormatSpeed = Visibility.Collapsed;
                    this._advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 2: //zone_rgb_breathing
                    this._advancedFormatDirection = Visibility.Collapsed;
                    this._advancedFormatColors = Visibility.Visible;
                    this._advancedFormatSpeed = Visibility.Visible;
                    this._advancedFormatDirectionClock = Visibility.Collapsed;
                    this._advancedFormatZoneRgb = Visibility.Collapsed;

                    break;
                case 3://zone_rgb_wave
                    this._advancedFormatDirection = Visibility.Collapsed;
                    this._advancedFormatColors = Visibility.Collapsed;
                    this._advancedFormatSpeed = Visibility.Visible;
                    this._advancedFormatDirectionClock = Visibility.Collapsed;
                    this._advancedFormatZoneRgb = Visibility.Collapsed;

                    break;
                case 4:  //zone_rgb_neon
                    this._advancedFormatDirection = Visibility.Collapsed;
                    this._advancedFormatColors = Visibility.Collapsed;
                    this._advancedFormatSpeed = Visibility.Visible;
                    this._advancedFormatDirectionClock = Visibility.Collapsed;
                    this._advancedFormatZoneRgb = Visibility.Collapsed;

                    break;

                case 5:  //zone_rgb_sunset
                    this._advancedFormatDirection = Visibility.Collapsed;
                    this._advancedFormatColors = Visibility.Collapsed;
                    this._advancedFormatSpeed = Visibility.Collapsed;
                    this._advancedFormatDirectionClock = Visibility.Collapsed;
                    this._advancedFormatZoneRgb = Visibility.Collapsed;

                    break;
                case 6:  //zone_rgb_sunset_breathing
                    this._advancedFormatDirection = Visibility.Collapsed;
                    this._advancedFormatColors = Visibility.Collapsed;
                    this._advancedFormatSpeed = Visibility.Visible;
                    this._advancedFormatDirectionClock = Visibility.Collapsed;
                    this._advancedFormatZoneRgb = Visibility.Collapsed;

                    break;
                case 7:
                    this._advancedFormatDirection = Visibility.Collapsed;
                    this._advancedFormatColors = Visibility.Collapsed;
                    this._advancedFormatSpeed = Visibility.Visible;
                    this._advancedFormatDirectionClock = Visibility.Collapsed;
                    this._advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
            }
            // These notifications publish the per-type result; the zone panel is announced again
            // below after the final index test.
            this.OnPropertyChange("AdvancedFormatDirection");
            this.OnPropertyChange("AdvancedFormatColors");
            this.OnPropertyChange("AdvancedFormatSpeed");
            this.OnPropertyChange("AdvancedFormatDirectionClock");
            this.OnPropertyChange("AdvancedFormatCustom");
            this.OnPropertyChange("AdvancedFormatColorsAllWhite");
            this.OnPropertyChange("AdvancedFormatZoneRgb");
            this.OnPropertyChange("AdvancedFormatStaticKb");
            this.OnPropertyChange("AdvancedFormatCustomKb");
            this.OnPropertyChange("AdvancedFormatProfile");
            this.OnPropertyChange("AdvancedFormatBlackColor");
            this.OnPropertyChange("AdvancedFormatColorPicker");

            // The custom panels are always closed after the type panels are set.
            this._advancedFormatCustom = Visibility.Collapsed;
            this._advancedFormatCustomIone = Visibility.Collapsed;
            this.OnPropertyChange("AdvancedFormatCustom");
            this.OnPropertyChange("AdvancedFormatCustomIone");

            // This final test decides the zone and brightness panels regardless of what the switch
            // set. Indices below 7, including -1, show brightness and hide the zone panel; index 7
            // (Custom) shows the zone panel and hides brightness.
            if (_ledIndex < 7)
            {
                this._advancedFormatZoneRgb = Visibility.Collapsed;
                this._advancedFormatBrightness = Visibility.Visible;
            }
            else
            {
                this._advancedFormatZoneRgb = Visibility.Visible;
                this._advancedFormatBrightness = Visibility.Collapsed;
            }

            this.OnPropertyChange("AdvancedFormatZoneRgb");
            this.OnPropertyChange("AdvancedFormatBrightness");

        }

        private void ShowHideOptionUi_Lightbar(int myTypeLightbar)
        {
            // Same baseline as ShowHideOptionUi except that the zone panel starts and stays
            // collapsed. The cases test the light bar enum values passed in, not the keyboard zone
            // type.
            this._advancedFormatZoneRgb = Visibility.Collapsed;
            this._advancedFormatDirection = Visibility.Collapsed;
            this._advancedFormatColors = Visibility.Visible;
            this._advancedFormatSpeed = Visibility.Collapsed;
            this._advancedFormatDirectionClock = Visibility.Collapsed;
            this._advancedFormatCustom = Visibility.Collapsed;
            this._advancedFormatColorsAllWhite = Visibility.Collapsed;
            this._advancedFormatZoneRgb = Visibility.Collapsed;
            this._advancedFormatStaticKb = Visibility.Visible;
            this._advancedFormatCustomKb = Visibility.Collapsed;
            this._advancedFormatProfile = Visibility.Visible;
            this._advancedFormatBlackColor = Visibility.Collapsed;
            this._advancedFormatColorPicker = Visibility.Collapsed;

            // Static and breathing show colors; breathing, wave, neon, sunset breathing and sunset
            // neon show speed; sunset shows neither. A number without a case keeps the baseline.
            switch (myTypeLightbar)
            {
                case (int)KeyboardModel.FusionLightbarEffect.lightbar_static: //zone_rgb_static
                    this._advancedFormatDirection = Visibility.Collapsed;
                    this._advancedFormatColors = Visibility.Visible;
                    this._advancedFormatSpeed = Visibility.Collapsed;
                    this._advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case (int)KeyboardModel.FusionLightbarEffect.lightbar_breathing: //zone_rgb_breathing
                    this._advancedFormatDirection = Visibility.Collapsed;
                    this._advancedFormatColors = Visibility.Visible;
                    this._advancedFormatSpeed = Visibility.Visible;
                    this._advancedFormatDirectionClock = Visibility.Collapsed;
                    this._advancedFormatZoneRgb = Visibility.Collapsed;

                    break;
                // Wave is the only light bar type that shows the direction control.
                case (int)KeyboardModel.FusionLightbarEffect.lightbar_wave://zone_rgb_wave
                    this._advancedFormatDirection = Visibility.Visible;
                    this._advancedFormatColors = Visibility.Collapsed;
                    this._advancedFormatSpeed = Visibility.Visible;
                    this._advancedFormatDirectionClock = Visibility.Collapsed;
                    this._advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case (int)KeyboardModel.FusionLightbarEffect.lightbar_neon:  //zone_rgb_neon
                    this._advancedFormatDirection = Visibility.Collapsed;
                    this._advancedFormatColors = Visibility.Collapsed;
                    this._advancedFormatSpeed = Visibility.Visible;
                    this._advancedFormatDirectionClock = Visibility.Collapsed;
                    this._advancedFormatZoneRgb = Visibility.Collapsed;
                    break;

                case (int)KeyboardModel.FusionLightbarEffect.lightbar_sunset:  //zone_rgb_sunset
                    this._advancedFormatDirection = Visibility.Collapsed;
                    this._advancedFormatColors = Visibility.Collapsed;
                    this._advancedFormatSpeed = Visibility.Collapsed;
                    this._advancedFormatDirectionClock = Visibility.Collapsed;
                    this._advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case (int)KeyboardModel.FusionLightbarEffect.lightbar_sunset_breathing:  //zone_rgb_sunset_breathing
                    this._advancedFormatDirection = Visibility.Collapsed;
                    this._advancedFormatColors = Visibility.Collapsed;
                    this._advancedFormatSpeed = Visibility.Visible;
                    this._advancedFormatDirectionClock = Visibility.Collapsed;
                    this._advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
                case (int)KeyboardModel.FusionLightbarEffect.lightbar_sunset_neon:
                    this._advancedFormatDirection = Visibility.Collapsed;
                    this._advancedFormatColors = Visibility.Collapsed;
                    this._advancedFormatSpeed = Visibility.Visible;
                    this._advancedFormatDirectionClock = Visibility.Collapsed;
                    this._advancedFormatZoneRgb = Visibility.Collapsed;
                    break;
            }
            // The static keyboard options are always hidden once light bar panels are shown,
            // whatever the type.
            this._advancedFormatStaticKb = Visibility.Collapsed;

            this.OnPropertyChange("AdvancedFormatDirection");
            this.OnPropertyChange("AdvancedFormatColors");
            this.OnPropertyChange("AdvancedFormatSpeed");
            this.OnPropertyChange("AdvancedFormatDirectionClock");
            this.OnPropertyChange("AdvancedFormatCustom");
            this.OnPropertyChange("AdvancedFormatColorsAllWhite");
            this.OnPropertyChange("AdvancedFormatZoneRgb");
            this.OnPropertyChange("AdvancedFormatStaticKb");
            this.OnPropertyChange("AdvancedFormatCustomKb");
            this.OnPropertyChange("AdvancedFormatProfile");
            this.OnPropertyChange("AdvancedFormatBlackColor");
            this.OnPropertyChange("AdvancedFormatColorPicker");

            // Also closes the rename panel, so a light bar type update dismisses an open edit.
            this._advancedFormatEditProfile = Visibility.Collapsed;
            this.OnPropertyChange("AdvancedFormatEditProfile");

            this._advancedFormatCustom = Visibility.Collapsed;
            this._advancedFormatCustomIone = Visibility.Collapsed;
            this.OnPropertyChange("AdvancedFormatCustom");
            this.OnPropertyChange("AdvancedFormatCustomIone");


        }





        /// <summary>
        /// bind other ui's variable.
        /// </summary>
        public string GetData(string myData)
        {
            // Only input containing '|' is parsed. The part after the first '|' is read as
            // two-character hex bytes and must be at least six characters long, or Substring
            // throws ArgumentOutOfRangeException. The method changes fields and notifications only
            // and never writes to the device.
            if (myData.IndexOf("|") > -1)
            {
                string[] dataString = myData.Split('|');
                // Characters 4 and 5 select the field: "01" for brightness, "a7" for speed and
                // "a1" for light type. "a7" and "a1" match in any letter case, while "01" must
                // match exactly.
                string fields = dataString[1].Substring(4, 2);

                //change brightness
                if (fields == "01")
                {
                    // Brightness is twice the second byte. For example, the part "003201" has byte
                    // 0x32, which is 50, giving brightness 100.
                    int levelMax = Convert.ToInt32(dataString[1].Substring(2, 2), 16);
                    this._ledBrightness = (levelMax * 2);
                    this.OnPropertyChange("LedBrightness");
                }
                else if (fields.ToLower() == "a7") //change speed
                {
                    // Speed comes from the first byte: 1 gives 100, and any other level n gives 10
                    // times (10 minus n). So "0300a7" gives level 3 and speed 70, level 0 gives
                    // 100, and levels above 10 give negative values.
                    int levelMax = Convert.ToInt32(dataString[1].Substring(0, 2), 16);
                    int myLevel = 50;
                    if (levelMax == 1) { myLevel = 100; }
                    else { myLevel = 10 * (10 - levelMax); }

                    this._ledSpeed = myLevel;
                    this.OnPropertyChange("LedSpeed");
                }
                else if (fields.ToLower() == "a1") //change light type
                {
                    // The first byte is the zone type number, mapped with the same table as the
                    // constructor. Types outside 1 to 7 keep the index but still raise LedIndex.
                    int myType = Convert.ToInt32(dataString[1].Substring(0, 2), 16);


                    switch (myType)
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
                    this.OnPropertyChange("LedIndex");



                }



            }
            return "test";
        }

        public void SetGeneralUI(BrightnessLightType_Interface myGeneralUI)
        {
            myBrightGeneral = myGeneralUI;
        }
        public void setUICulture(List<string> titles)
        {
            // Only the first call rebuilds the list; every later call returns at once.
            if (!uiCultureInit)
            {
                uiCultureInit = true;
            }
            else
            {
                return;
            }
            // The selection is parked at -1 while the collection is replaced, so the bound list
            // holds no index into the old items, and then restored. The field is written directly
            // so no effect is reloaded.
            int myIndex = this._ledIndex;
            this._ledIndex = -1;
            this.OnPropertyChange("LedIndex");

            // titles must have at least nine entries because index 8 is read; fewer makes the List
            // indexer throw ArgumentOutOfRangeException. The old collection is emptied before the
            // new one replaces it, so anything still holding it sees an empty list.
            this._ledGroup.Clear();
            this._ledGroup = new ObservableCollection<LedType>()
            {
                new LedType(){
                    Name="RGB",
                    PictureIcon="../Assets/Rgb/default/button_merge.png",
                    PictureIconClick="../Assets/Rgb/click/button_merge.png",
                    PictureIconHover="../Assets/Rgb/hover/button_merge.png"
                },
                new LedType(){
                    Name="RGB " + titles[1],//Play
                    PictureIcon="../Assets/Rgb/default/button_comet.png",
                    PictureIconClick="../Assets/Rgb/click/button_comet.png",
                    PictureIconHover="../Assets/Rgb/hover/button_comet.png"
                },
                new LedType(){
                    Name="RGB " + titles[2], //Shine
                    PictureIcon="../Assets/Rgb/default/button_curtain.png",
                    PictureIconClick="../Assets/Rgb/click/button_curtain.png",
                    PictureIconHover="../Assets/Rgb/hover/button_curtain.png"
                },
                new LedType(){
                    Name=titles[0],  //Static
                    PictureIcon="../Assets/Rgb/default/button_STATIC.png",
                    PictureIconClick="../Assets/Rgb/click/button_STATIC.png",
                    PictureIconHover="../Assets/Rgb/hover/button_STATIC.png"
                },
                 new LedType(){
                    Name=titles[1],//Play
                    PictureIcon="../Assets/Rgb/default/button_PULSE.png",
                    PictureIconClick="../Assets/Rgb/click/button_PULSE.png",
                    PictureIconHover="../Assets/Rgb/hover/button_PULSE.png"
                },
                new LedType(){
                    Name=titles[2],//Shine
                    PictureIcon="../Assets/Rgb/default/button_WAVE.png",
                    PictureIconClick="../Assets/Rgb/click/button_WAVE.png",
                    PictureIconHover="../Assets/Rgb/hover/button_WAVE.png"
                },
                new LedType(){
                    Name=titles[8],//Streaming
                    PictureIcon="../Assets/Rgb/default/button_CYCLE.png",
                    PictureIconClick="../Assets/Rgb/click/button_CYCLE.png",
                    PictureIconHover="../Assets/Rgb/hover/button_CYCLE.png"
                },
                new LedType(){
                    Name="Custom",
                    PictureIcon="../Assets/Rgb/default/button_firework.png",
                    PictureIconClick="../Assets/Rgb/click/button_firework.png",
                    PictureIconHover="../Assets/Rgb/hover/button_firework.png"
                }
            };
            // The rebuilt list keeps the constructor's order, so the restored index keeps its
            // meaning.
            this.OnPropertyChange("LedGroup");

            this._ledIndex = myIndex;
            this.OnPropertyChange("LedIndex");

        }
        public bool ProfileChangeEvent()
        {
            // Always switches the profile mode to Add, even when nothing is loaded. Returns true
            // only when FusionService.profileChange is non-empty.
            bool result = false;
            FusionService.myProfileMode = ProfileMode.Add;
            if (FusionService.profileChange != string.Empty)
            {
                // The profile load matches the MsgType_ProfileAdd handling: Gen2 keyboards use the
                // zone loader, an empty id skips the load, and a non-numeric id throws.
                string currentProid = RgbHelper.readCurrentProfileOfRegistry();
                if (currentProid != string.Empty)
                {
                    if (KeyboardDomainLogic.FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.Gen2)
                    {
                        Helpers.LoadProfileLightEffectZoneRgb(Convert.ToInt32(currentProid));
                    }
                    else
                    {
                        Helpers.LoadProfileLightEffect(Convert.ToInt32(currentProid));
                    }
                }


                // Starts from the raw light type number and replaces it with a list index for
                // known myLightType values. Static left, center and right give 0, 1 and 2;
                // breathing left, center and right give 3 to 5; wave middle, left and right give 6
                // to 8; neon gives 9; and default1 to default5 give -1 for a custom preset.
                int myType = FusionLightService.GetLightType();
                if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.effect_static_left) { myType = 0; }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.effect_static_center) { myType = 1; }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.effect_static_right) { myType = 2; }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.effect_breathing_left) { myType = 3; }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.effect_breathing_center) { myType = 4; }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.effect_breathing_right) { myType = 5; }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.effect_wave_middle) { myType = 6; }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.effect_wave_left) { myType = 7; }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.effect_wave_right) { myType = 8; }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.effect_neon) { myType = 9; }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.default1 ||
                      FusionLightService.myLightType == KeyboardModel.FusionLightEffect.default2 ||
                    FusionLightService.myLightType == KeyboardModel.FusionLightEffect.default3 ||
                     FusionLightService.myLightType == KeyboardModel.FusionLightEffect.default4 ||
                      FusionLightService.myLightType == KeyboardModel.FusionLightEffect.default5)
                {
                    myType = -1; //custom.

                }

                // The UI is updated at brightness 100, whatever brightness the loaded profile
                // holds.
                this.UpdateProfileEffect(myType, 100);
                result = true;
            }
            return result;
        }
        public bool EditProfileEvent()
        {
            bool result = false;
            // Import mode: the named profile is imported into the service and its zone type
            // becomes a list index: sunset 0, sunset breathing 1, sunset neon 2, static 3,
            // breathing 4, wave 5, neon 6, custom 7. An unknown type keeps its raw number as the
            // index. The UI then shows the imported brightness, and nothing is sent to the device
            // here.
            if (FusionService.myProfileMode == ProfileMode.Import)
            {
                    Helpers.ImportProfileLightEffectZoneRgb_Gen2(FusionService.profileName);


                    int myType = FusionLightService.GetLightTypeZoneRgb();
                    if (FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_static)
                    {
                        myType = 3;
                    }
                    else if (FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_breathing)
                    {
                        myType = 4;
                    }
                    else if (FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_wave)
                    {
                        myType = 5;
                    }
                    else if (FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_neon)
                    {
                        myType = 6;
                    }
                    //custom.
                    else if (FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
                    {
                        myType = 7;
                    }
                    else if (FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_sunset)
                    {
                        myType = 0;
                    }
                    else if (FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_sunset_breathing)
                    {
                        myType = 1;
                    }
                    else if (FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_sunset_neon)
                    {
                        myType = 2;
                    }

                    int myBrightness = FusionLightService.GetFusionBrightness();
                    UpdateProfileEffect(myType, myBrightness);
                    result = true;
            }
            else if (FusionService.myProfileMode == ProfileMode.Export)
            {
                // Export mode writes the current zone effect's enum name, color, brightness, speed
                // and direction to the profile named by FusionService.profileName. Custom zone
                // colors are added only when the name contains "custom" in any letter case.
                // Brightness, speed and direction pass through byte casts.
                string myEffectType = ((KeyboardModel.FusionLightEffectZoneRgb)FusionLightService.GetLightTypeZoneRgb()).ToString("g");
                int myLightColor = FusionLightService.GetLightColor();
                int myLightSpeed = FusionLightService.GetFusionSpeed();
                int myLightBrightness = FusionLightService.GetFusionBrightness();
                int myLightDirection = FusionLightService.GetLightDirection();
                string customColors = string.Empty;
                if (myEffectType.ToLower().Contains("custom"))
                {
                    customColors = Helpers.GetZoneRgbColorsSettingGen2();
                }

                Helpers.ExportProfileXml(FusionService.profileName, myEffectType, myLightColor, (byte)myLightBrightness, (byte)myLightSpeed, (byte)myLightDirection, customColors);
                result = true;
            }

            // Modes other than Import and Export return false and change nothing.
            return result;
        }

        public bool checkProfileEditMode()
        {
            // Reports whether the shared profile mode is Edit, the mode in which SetProfileOk
            // renames instead of creating.
            if (FusionService.myProfileMode == ProfileMode.Edit)
            {
                return true;
            }
            return false;

        }
        public void updateProfileName(string id, string name)
        {

           
            // Delegates the rename to Helpers. When called from SetProfileOk, the id is the
            // current profile string read from the registry.
            Helpers.UpdateProfileName(id, name);
          
        }
        public void addNewProfile(string myTitle)
        {
           
          
           
            // WriteProfileXml creates the profile entry and returns its id as text. The current
            // zone effect is then saved under that id, with the type as its number (for example
            // "3"), and with the UI brightness, speed and direction cast to byte. A non-numeric id
            // makes Convert.ToInt32 throw.
            string lastProfileId = Helpers.WriteProfileXml(myTitle);
            string myType = ((int)FusionLightService.myLightTypeZoneRgb).ToString();
            int myColor = FusionLightService.GetLightColor();
            if (FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_custom)
            {
                Helpers.saveCurrentProfileLightEffectZoneRgb(myType, myColor, (byte)this._ledBrightness, (byte)this._ledSpeed, (byte)this._ledDirection, Convert.ToInt32(lastProfileId));
            }
            else
            {
                Helpers.saveCurrentProfileLightEffectZoneRgb(myType, myColor, (byte)this._ledBrightness, (byte)this._ledSpeed, (byte)this._ledDirection, Convert.ToInt32(lastProfileId));
            }
            // The new id becomes the current profile, which the MsgType_ProfileNewName handling
            // reads back right after SetProfileOk returns.
            RgbHelper.writeCurrentProfile2Registry(lastProfileId);


        }


        public bool checkProfileAddMode()
        {
            // Reports whether the shared profile mode is Add, which SetProfileOk,
            // ProfileChangeEvent and the new-name message set.
            if (FusionService.myProfileMode == ProfileMode.Add)
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// update light effect by ai.
        /// </summary>
        /// <param name="myType">effect_type</param>
        /// <param name="myBrightness">effect_brightness</param>
        public void UpdateAiEffect(int myType, int myBrightness)
        {

            // AI type 0 selects index 3 and type 2 selects index 2; any other number is used as
            // the index unchanged.
            if (myType == 0)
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

            // The service type is set from the index without a device write. Brightness reaches
            // the service before the effect call below, so that call uses the boosted value.
            FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(this._ledIndex);

            this._ledBrightness = myBrightness;
            this._ledCustom = 0;


            FusionLightService.UpdateLightBrightness(this._ledBrightness);


            // Per index: 3 sends effect 0, 5 sends effect 2, 2 sends the sunset neon zone effect
            // with color code 1, direction 1 and last argument 0, and any other index is passed to
            // SetLightEffect as is. For example, AI type 0 becomes index 3 and sends effect 0.
            if (this._ledIndex == 3)
            {
                FusionLightService.SetLightEffect(0);
            }
            else if (this._ledIndex == 5)
            {
                FusionLightService.SetLightEffect(2);
            }
            else if (this._ledIndex == 2)
            {
                FusionLightService.SetLightEffect_100((byte)KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_sunset_neon, (byte)this._ledSpeed, (byte)this._ledBrightness, 1, 1, 0);
            }
            else
            {
                FusionLightService.SetLightEffect(this._ledIndex);
            }
            this.OnPropertyChange("LedIndex");
            this.OnPropertyChange("LedCustom");
            this.OnPropertyChange("LedBrightness");

            ShowHideOptionUi();
            // Saves the type with the non-zone registry writer, then the panels already reflect
            // the new index.
            RgbHelper.writeCurrentFusionLightEffectType2Registry();
        }

        /// <summary>
        /// ai boost keyboard type.
        /// </summary>
        /// <param name="aiBrightness">brightness</param>
        /// <param name="aiType">type</param>
        public void AiBoostKeyboardLedControl(int aiBrightness, int aiType)
        {

            // -1 skips the brightness table and switches to the synced wave effect at brightness
            // 100, then returns.
            if (aiBrightness == -1)
            {
                UpdateEffectSynchAllWave(2, 100);
                return;
            }
            int brightnessBoost = 100;

            Console.WriteLine("------- my YE --------" , ((int)KeyboardDomainLogic. FusionController.myYE).ToString());
            {
                // Levels 1 to 9 map to 90 down to 10, and 0 and 10 map to 0; 30, 67 and 100 pass
                // through unchanged, as does any unlisted value. For example, 3 gives 70 and 45
                // gives 45.
                switch (aiBrightness)
                {
                    case 0: brightnessBoost = 0; break;
                    case 1: brightnessBoost = 90; break;
                    case 2: brightnessBoost = 80; break;
                    case 3: brightnessBoost = 70; break;
                    case 4: brightnessBoost = 60; break;
                    case 5: brightnessBoost = 50; break;
                    case 6: brightnessBoost = 40; break;
                    case 7: brightnessBoost = 30; break;
                    case 8: brightnessBoost = 20; break;
                    case 9: brightnessBoost = 10; break;
                    case 10: brightnessBoost = 0; break;
                    case 30: brightnessBoost = 30; break;
                    case 67: brightnessBoost = 67; break;
                    case 100: brightnessBoost = 100; break;
                    default:
                        brightnessBoost = aiBrightness;
                        break;
                }
            }

            int effectType = 0;

            // Type 0 uses effect 2 (index 2) with Ione direction 0. Type 1 uses effect 0 (index 3)
            // with white 255, 255, 255. Type 2 reads the saved effect from the registry and sets
            // orange 255, 66, 0. Any other type keeps effect 0.
            switch (aiType)
            {
                case 0: //none;

                    effectType = 2;
                    FusionLightService.myIoneDirection = 0;
                    break;
                case 1: //static
                    effectType = 0;
                    FusionLightService.UpdateLightColor((int)KeyboardModel.FusionLightColor.White);
                    FusionLightService.myRed = 255;
                    FusionLightService.myGreen = 255;
                    FusionLightService.myBlue = 255;

                    break;
                case 2: //auto, uses the effect stored in the registry.
                    // The list index from the registry is passed to UpdateAiEffect as its type,
                    // where 0 and 2 are remapped again. A saved "WAVE" gives 5 and stays index 5.
                    effectType = GetCurrentLedTypeFromRegistry();

                    FusionLightService.UpdateLightColor((int)KeyboardModel.FusionLightColor.Orange);
                    FusionLightService.myRed = 255;
                    FusionLightService.myGreen = 66;
                    FusionLightService.myBlue = 0;
                    break;
            }


            this.UpdateAiEffect(effectType, brightnessBoost);
        }
        private int GetCurrentLedTypeFromRegistry()
        {
            int effectType = 0;
            // The saved name is compared upper-cased, so "Wave" and "WAVE" both give index 5. Each
            // known name also sets a service type field. An unknown or empty name returns 0 and
            // sets nothing.
            string type = RgbHelper.readCurrentFusionLightEffectTypeOfRegistry().ToUpper();
            if (type=="STATIC")
            {
                FusionLightService.myLightTypeZoneRgb = KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_static;
                effectType = 3;
            }
            else if (type == "BREATHING")
            {
                FusionLightService.myLightTypeZoneRgb = KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_breathing;
                effectType = 4;
            }
            else if (type == "WAVE")
            {
                FusionLightService.myLightTypeZoneRgb = KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_wave;
                effectType = 5;
            }
            else if (type == "NEON")
            {
                FusionLightService.myLightTypeZoneRgb = KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_neon;
                effectType = 6;
            }
            else if (type == "SUNSET")
            {
                FusionLightService.myLightTypeZoneRgb = KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_sunset;
                effectType = 0;
            }
            else if (type == "SUNSETBREATHING")
            {
                FusionLightService.myLightType = KeyboardModel.FusionLightEffect.effect_neon;
                effectType = 1;
            }
            else if (type == "SUNSETNEON")
            {
                FusionLightService.myLightType = KeyboardModel.FusionLightEffect.default1;
                effectType = 2;
            }
            else if (type == "CUSTOM") //custom.
            {
                FusionLightService.myLightType = KeyboardModel.FusionLightEffect.default2;
                effectType = 7;
            }


            return effectType;
        }
        /// <summary>
        /// ui effect of synch wave.
        /// </summary>
        /// <param name="myType">type</param>
        /// <param name="myBrightness">brightness</param>
        public void UpdateEffectSynchAllWave(int myType, int myBrightness)
        {
            // Index, brightness and custom preset are written directly, with the preset cleared to
            // 0.
            this._ledIndex = myType;
            this._ledBrightness = myBrightness;
            this._ledCustom = 0;

            // On ite chipsets the index becomes 5 and the zone wave effect is sent with speed 50,
            // brightness 100, the Red color code and direction 1, whether or not a light bar
            // exists. myBrightness reaches only UpdateLightBrightness.
            if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.ite)
            {
                if (KeyboardDomainLogic.FusionController.ExistLightBar())
                {
                    this._ledIndex = 5;
                    KeyboardDomainLogic.FusionLightService.UpdateLightBrightness(this._ledBrightness);
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_wave, (byte)50, (byte)100, (byte)(int)KeyboardModel.FusionLightColor.Red, (byte)1, 0);
                }
                else
                {
                    this._ledIndex = 5;
                    KeyboardDomainLogic.FusionLightService.UpdateLightBrightness(this._ledBrightness);
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)KeyboardModel.FusionLightEffectZoneRgb.zone_rgb_wave, (byte)50, (byte)100, (byte)(int)KeyboardModel.FusionLightColor.Red, (byte)1, 0);
                }

            }
            else
            {
                // Other chipsets pass the given index to FusionController and apply it through
                // changeLightEffect_Details.
                KeyboardDomainLogic.FusionController.UpdateIoneLightType(this._ledIndex);
                KeyboardDomainLogic.FusionController.changeLightEffect_Details((byte)0, "effectName");

            }

            this.OnPropertyChange("LedIndex");
            this.OnPropertyChange("LedCustom");
            this.OnPropertyChange("LedBrightness");

            // Panels and the saved effect type follow the new index.
            ShowHideOptionUi();
            RgbHelper.writeCurrentFusionLightEffectType2Registry();
        }


        public void beforeSynch()
        {
            // Saves the current effect before a sync changes it, then remembers either the list
            // index or, for a custom preset, the preset number.
            RgbHelper.writeFusionLightEffect2Registry();

            if (this._ledIndex > -1)
            {

                beforeSynchLedIndex = this._ledIndex;
                
            }
            else
            {
                beforeSynchLedIndex = -1;
                beforeSynchLedCustomIndex = this._ledCustom;
            }

        }


        public void afterSynch()
        {
            // A remembered index is restored through changeLedType, which reloads the stored
            // effect and honours FusionService.isForceAfterSynch. A custom preset is restored only
            // in the field, without notification or device write.
            if (beforeSynchLedIndex > -1)
            {
                this._ledIndex = beforeSynchLedIndex;
                this.changeLedType();

                this.OnPropertyChange("LedIndex");
            }
            else
            {
                this._ledCustom = beforeSynchLedCustomIndex;
            }


           
        }

        /// <summary>
        /// Both start at -1, so an afterSynch call before any beforeSynch takes the custom branch
        /// and sets _ledCustom to -1.
        /// </summary>
        private int beforeSynchLedIndex = -1;
        private int beforeSynchLedCustomIndex = -1;


        public void setSynchZoneColor(int myZone, int myRed, int myGreen, int myBlue, int myBrightLevel)
        {

            // Passes one zone color straight to the service; nothing is saved to the registry or a
            // profile.
            KeyboardDomainLogic.FusionLightService.SetZoneColors(myZone, myRed, myGreen, myBlue, myBrightLevel);
        }


        /// <summary>
        /// setNewCustomColor.
        /// </summary>
        /// <param name="myRgbNew">myRgbNew</param>
        public void setNewCustomColor(string myRgbNew)
        {
        }

        /// <summary>
        /// Nothing is saved without a current profile id, or while the edit-profile panel is open.
        /// The stored type name is the KeyboardModel.FusionLightEffect name for the zone type number.
        /// </summary>
        private void updateProfileXml()
        {
            string currentProid = RgbHelper.readCurrentProfileOfRegistry();

            if (currentProid != string.Empty)
            {
                string myType = ((KeyboardModel.FusionLightEffect)FusionLightService.GetLightTypeZoneRgb()).ToString("g");
                int myLightColor = FusionLightService.GetLightColor();
               
                if (_advancedFormatEditProfile != Visibility.Visible)
                {
                    // The UI brightness, speed and direction are saved with byte casts under the
                    // numeric profile id. A non-numeric id makes Convert.ToInt32 throw.
                    Helpers.saveCurrentProfileLightEffectZoneRgb(myType, myLightColor, (byte)this._ledBrightness, (byte)this._ledSpeed, (byte)this._ledDirection, Convert.ToInt32(currentProid));
                }
            }
        }

        /// <summary>
        /// event when a property is changed.
        /// </summary>
        /// <param name="propertyName">property name</param>
        public void OnPropertyChange(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised, which is the case
            // during construction.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
