/*
 * Sends lighting settings from one notebook RGB page to the keyboard zones, the lightbar or both.
 * The _isCheckedKeyboard and _isCheckedLightBar flags pick the target. Bound setters push each
 * change to KeyboardDomainLogic.FusionLightService at once and save it through RgbHelper.
 * ShowHideOptionUi and ShowHideOptionUi_Lightbar then recompute which AdvancedFormat* controls are
 * visible for the current effect. Much state sits in static fields of FusionLightService and
 * FusionService, so backing fields are often set directly with a manual OnPropertyChange; this
 * refreshes the view without running setter side effects. Aggregator messages, profile commands
 * and the beforeSynch/afterSynch pair reload that shared state.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Resources;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Collections.ObjectModel;

using System.Collections.Generic;
using ucNotebook.Global;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
    /// <summary>
    /// View model that serves both the keyboard zones and the lightbar through one set of bound
    /// properties. It needs an IGetSetData from the constructor, because the LedIndex setter calls
    /// it without a null test. The brightness panel is optional and is attached later through
    /// SetGeneralUI. Every call on that panel is guarded, so until it is attached those syncs are
    /// skipped.
    /// </summary>
    public class RgbPageViewModel_ZoneRgb_NbLightbar : INotifyPropertyChanged, IRgbViewModel
    {
        #region [ UI Display control ]

        // Mode
        private ObservableCollection<Model.LedType> _ledGroup = new ObservableCollection<Model.LedType>();

        // Color
        private int _ledColor = (int)KeyboardDomainLogic.FusionLightService.LightColor.Red;

        // Brightness
        private int _ledBrightness;

        // Speed
        private int _ledSpeed;

        // Direction, IoneDirection
        private int _ledDirection;

        // Direction, ClockWise
        private int _ledDirectionClock;

        // Custom
        private int _ledCustom;

        // Check Light Bar
        private bool _isCheckedLightBar;
        // Check Keyboard
        private bool _isCheckedKeyboard;

        // Selected index all(all advanced format)
        private int _ledIndex;

        /// <summary>
        /// Backing field for IsSelectText. OnMessageReceived sets it to true directly, together
        /// with the focus flag, when an edit-profile-name message arrives. No other code in this
        /// class resets it.
        /// </summary>
        private bool _isSelectText;
        /// <summary>
        /// Raises the change only when the value differs, so repeated writes of the same value from
        /// the view do not notify again.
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

        /// <summary>
        /// Backing field for IsFocusText. The edit-profile-name message sets it to true directly
        /// and raises the name itself, so the setter's equality test is bypassed there.
        /// </summary>
        private bool _isFocusText;
        /// <summary>
        /// Raises only on a real change, like IsSelectText.
        /// </summary>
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
        /// Profile name being typed in the edit panel. OnMessageReceived fills it from
        /// FusionService before the panel is shown, and ListViewProfileOk copies
        /// FusionService.myProfileName into it. SetProfileOk reads its Length, so it has to hold a
        /// string, not null, by the time the OK command runs.
        /// </summary>
        private string _editProfileName;
        /// <summary>
        /// Unlike most properties in this class, the setter raises EditProfileName on every write,
        /// even when the value is unchanged.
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
        /// Backing fields for the AdvancedFormat* visibility properties. Most code in this class
        /// assigns these fields directly and then raises OnPropertyChange by name, which skips the
        /// setters' equality check. A field changed without a matching raise leaves the view
        /// showing the old state until a later raise for that name.
        /// </summary>
        private System.Windows.Visibility _advancedFormatLed;
        private System.Windows.Visibility _advancedFormatLedLightbar;
        private System.Windows.Visibility _advancedFormatLedLightbarZoneRgb;
        private System.Windows.Visibility _advancedFormatColorPicker;
        private System.Windows.Visibility _advancedFormatZoneRgb;
        private System.Windows.Visibility _advancedFormatEditProfile;
        private System.Windows.Visibility _advancedFormatCustomIone;
        private System.Windows.Visibility _advancedFormatCustomKb;
        private System.Windows.Visibility _advancedFormatBlackColor;
        private System.Windows.Visibility _advancedFormatColorsAllWhite;
        private System.Windows.Visibility _advancedFormatKbVE;
        private System.Windows.Visibility _advancedFormatDirection;
        private System.Windows.Visibility _advancedFormatColors;
        private System.Windows.Visibility _advancedFormatSpeed;
        private System.Windows.Visibility _advancedFormatDirectionClock;
        private System.Windows.Visibility _advancedFormatCustom;
        private System.Windows.Visibility _advancedFormatProfile;
        private System.Windows.Visibility _advancedFormatBrightness;
        private System.Windows.Visibility _advancedFormatStaticKb;
        private System.Windows.Visibility _advancedFormatKbVF;
        private System.Windows.Visibility _advancedFormatKbVFZoneX5;

        /// <summary>
        /// One-second delay between a keyboard effect change and the matching lightbar command.
        /// changeLedType starts it only when both devices are checked. OnTickLightbar stops it
        /// first, so each Start yields a single tick.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timerLightbar = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Started in the constructor with a three-second interval. Its handler stops it and syncs
        /// the brightness panel one time.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timerGeneralInitLedUi = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// One-second timer whose handler stops it and then sends a lightbar command built from
        /// _ledIndex. A Start call is required for that handler to run.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timerChangeLightBarBrightness = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Three-second timer whose handler stops it and saves the current state into the selected
        /// profile through updateProfileXml.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timerUpdateProfile = new System.Windows.Threading.DispatcherTimer();

        // Synch
        private int beforeSynchLedIndex = -1;
        // Synch Ione
        private int beforeSynchLedCustomIndex = -1;
        
        // Synch Lightbar
        private int beforeSynchLightbarLedType = (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.Gradual;
        /// <summary>
        /// Lightbar snapshot taken by beforeSynch and read back by afterSynch and OnTickLightbar.
        /// Without a prior beforeSynch, beforeSynchLedIndex stays -1, so afterSynch takes its
        /// custom-slot branch and these lightbar values are not used.
        /// </summary>
        private int beforeSynchLightbarLedSpeed = (int)KeyboardDomainLogic.FusionLightService.LightSpeed.Fast;
        private int beforeSynchLightbarLedColor = (int)KeyboardDomainLogic.FusionLightService.LightColor.Red;
        private int BeforeSynchLightbarLedBrightness = 100;
        private int BeforeSynchLightbarDirection;

        // Control multiple control (k/b + lightbar)
        private System.Windows.Visibility _advancedFormatX5LX7LVFLightbar;

        // Prevent multiple init()
        bool isInitLightbar = false;

        /// <summary>
        /// Front view passed to the constructor. Its only use is the GetData call at the end of the
        /// LedIndex setter, which has no null check, so the constructor argument must not be null.
        /// </summary>
        private IGetSetData myFontView;
        /// <summary>
        /// Brightness and light-type panel, attached through SetGeneralUI. Every call on it in this
        /// class is preceded by a null test, so until it is attached, type and brightness syncs are
        /// skipped.
        /// </summary>
        public BrightnessLightType_Interface myBrightGeneral;

        /// <summary>
        /// Sync byte computed in changeLedType and OnTickChangeLightBarBrightness. It is 0 by
        /// default and 2 when both devices are checked and the selected position maps to
        /// FadeInChange, BackLightingChange, WaveChange or BreathingSyncChange.
        /// </summary>
        private int _ledSynch;

        /// <summary>
        /// Replacing the collection raises LedGroup so the list control rebinds. setUICulture
        /// instead assigns _ledGroup and raises the name itself.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Model.LedType> LedGroup
        {
            get
            {
                return _ledGroup;
            }
            set
            {
                _ledGroup = value;
                OnPropertyChange("LedGroup");
            }
        }

        /// <summary>
        /// Color commands. The constructor binds each one to its SetXColor method: Red here, then
        /// Green, Blue, Orange, Yellow, Purple, White and Black. Null is passed as the second
        /// RelayCommand argument.
        /// </summary>
        public RelayCommand RedColorCommand
        {
            get;
            private set;
        }

        public RelayCommand GreenColorCommand
        {
            get;
            private set;
        }

        public RelayCommand BlueColorCommand
        {
            get;
            private set;
        }

        public RelayCommand OrangeColorCommand
        {
            get;
            private set;
        }

        public RelayCommand YellowColorCommand
        {
            get;
            private set;
        }

        public RelayCommand PurpleColorCommand
        {
            get;
            private set;
        }

        public RelayCommand WhiteColorCommand
        {
            get;
            private set;
        }

        public RelayCommand BlackColorCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Bound to SetProfileOk, which renames the current profile in Edit mode or creates a new
        /// one in Add mode, depending on FusionService.myProfileMode.
        /// </summary>
        public RelayCommand ProfileOkCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Bound to SetProfileCancel, which collapses the edit panel and broadcasts
        /// ListViewProfileChangeRestore without saving anything.
        /// </summary>
        public RelayCommand ProfileCancelCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Bound to SetApplyProfile, which writes the current keyboard and lightbar state into the
        /// selected profile through updateProfileXml.
        /// </summary>
        public RelayCommand ApplyProfileCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Bound to SetDefaultProfile, which resets both devices to the default effect through
        /// changeLedType_ProfileNewDefault.
        /// </summary>
        public RelayCommand DefaultProfileCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Bound to SetResetProfile, which reloads the selected profile from storage and rebuilds
        /// the view from it.
        /// </summary>
        public RelayCommand ResetProfileCommand
        {
            get;
            private set;
        }
        #endregion

        #region [ UI handling ]

        // Selected index mode
        public int LedIndex
        {
            // Position in LedGroup of the chosen effect, or -1 when a custom slot is active (set
            // by LedCustom and UpdateProfileEffect). The constructor maps keyboard types as
            // StaticChange 0, Diffusion 1, CycleEffect 2, Gradual 3, PulseEffect 4, WaveEffect 5,
            // FadeInEffect 6, AllWhiteEffect 7, and several loaders repeat this table. Much code
            // assigns _ledIndex directly, which moves the selection without applying the effect.
            get
            {
                return _ledIndex;
            }
            // Selecting a new effect applies it to the hardware, clears any custom slot, tells the
            // brightness panel which slider type to show and finally notifies the front view.
            // Writing the same value again does nothing.
            set
            {
                if (_ledIndex != value)
                {
                    _ledIndex = value;
                    OnPropertyChange("LedIndex");
                    // changeLedType reads _ledIndex, so it must run after the assignment above. It
                    // also reloads speed, brightness and direction for the new effect and raises
                    // their names.
                    changeLedType();
                    // The custom slot is cleared through the field rather than the LedCustom
                    // setter. The raise below lets the view deselect it.
                    _ledCustom = 0;
                    OnPropertyChange("LedCustom");

                    // Panel type. Position 5 gives 0. Position 3 gives 1 when the keyboard color
                    // is White and 2 otherwise. Every other position gives 2. For example,
                    // choosing position 3 while GetLightColor reports Red sends type 2.
                    // OnTickGeneralLedUi repeats the same table.
                    int type = 0;
                    if (_ledIndex == 5)
                    {
                        type = 0;
                    }
                    else if (_ledIndex == 3)
                    {
                        if (KeyboardDomainLogic.FusionLightService.GetLightColor() == (int)KeyboardDomainLogic.FusionLightService.LightColor.White)
                        {
                            type = 1;
                        }
                        else
                        {
                            type = 2;
                        }
                    }
                    else
                    {
                        type = 2;
                    }

                    // Skipped when SetGeneralUI has not been called. The brightness sent is the
                    // value changeLedType just reloaded from the service.
                    if (this.myBrightGeneral != null)
                    {
                        myBrightGeneral.SynchLightTypeUi(type);
                        myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                    }

                    // Passes the string ListBoxLostFocus to the front view's GetData. myFontView
                    // is used nowhere else in this class.
                    myFontView.GetData("ListBoxLostFocus");
                }
            }
        }

        // Selected index mode at ione
        public int LedCustom
        {
            get
            {
                return _ledCustom;
            }
            // Custom-slot number, 0 for none. A positive value deselects the effect list by
            // setting _ledIndex to -1 directly, so changeLedType does not run and no effect is
            // sent from here. The brightness panel is told to use type 2. Setting 0 only raises
            // LedCustom.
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

                        if (this.myBrightGeneral != null)
                        {
                            myBrightGeneral.SynchLightTypeUi(2);
                            myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                        }
                    }
                }
            }
        }

        // Brightness
        public int LedBrightness
        {
            get
            {
                return _ledBrightness;
            }
            // A new brightness goes to one of three targets. With the lightbar alone, its effect
            // is resent with the new value and its saved entry rewritten. With the lightbar
            // unchecked, whether or not the keyboard is checked, the keyboard brightness and
            // effect are updated and saved. With both checked, nothing is sent here and the value
            // is broadcast instead.
            set
            {
                if (_ledBrightness != value)
                {
                    _ledBrightness = value;
                    OnPropertyChange("LedBrightness");

                    // Lightbar alone. The type and color come from the service's current lightbar
                    // state, not from this class's fields.
                    if ((!_isCheckedKeyboard && _isCheckedLightBar))
                    {
                        int type = (int)KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
                        int color = KeyboardDomainLogic.FusionLightService.GetLightbarColor();

                        if (_ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left)
                        {
                            // The lightbar gets the opposite of the UI direction: Left is
                            // sent as Right and Right as Left, as the direction setter does.
                            // Other direction values pass through unchanged. Code that reads
                            // the lightbar direction back applies the same swap.
                            KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Right, (byte)0);
                        }
                        else if (_ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                        {
                            KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Left, (byte)0);
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, (byte)0);
                        }

                        // Saved as color|brightness|speed|direction under the key lightbar plus
                        // the enum member name from ToString("g"). For color 3, brightness 80,
                        // speed 50 and UI direction 1 the value is 3|80|50|1. The direction saved
                        // is the UI value, before the swap above. The ListViewSynchToKb handler
                        // splits this string and reads parts 1 to 3.
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryLightbar("lightbar" + KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals.ToString("g"), color.ToString() + "|" + _ledBrightness.ToString() + "|" + _ledSpeed.ToString() + "|" + _ledDirection);
                    }
                    else if (!_isCheckedLightBar)
                    {
                        // Keyboard path, taken whenever the lightbar is unchecked. The service
                        // brightness is updated first, then the effect is resent according to the
                        // current keyboard effect type.
                        KeyboardDomainLogic.FusionLightService.UpdateLightBrightness(_ledBrightness);

                        // The refresh byte stays 0 on this path.
                        byte typeK = (byte)KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb;
                        byte refresh = 0;
                        byte color = (byte)KeyboardDomainLogic.FusionLightService.GetLightColor();

                        // al white 
                        if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                        {
                            // AllWhiteEffect sends no effect command here. It resets the shared
                            // zone values to 0,255,0 and the three zone colors to Red, Green and
                            // Blue. changeLedType and afterSynch write the same 0,255,0 into the
                            // shared zone values for this effect.
                            Service.FusionService.myZoneRed = 0;
                            Service.FusionService.myZoneGreen = 255;
                            Service.FusionService.myZoneBlue = 0;
                            KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.Red;
                            KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.Green;
                            KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.Blue;
                        }
                        else if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.PulseEffect)
                        {
                            // For keyboard PulseEffect the direction is flipped. UI Right is sent
                            // as Left, and anything else is sent as Right, including a value
                            // outside the two.
                            if (_ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                            {
                                KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)typeK, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Left, (byte)refresh);
                            }
                            else
                            {
                                KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)typeK, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Right, (byte)refresh);
                            }
                        }
                        else
                        {
                            // Other keyboard effects receive _ledDirection unchanged.
                            KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)typeK, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, (byte)refresh);
                        }

                        // Saves the keyboard zone settings after the command on every branch of
                        // this path, AllWhiteEffect included.
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();

                        // Only this keyboard path updates the brightness panel. The lightbar and
                        // both-checked paths leave it as it was.
                        if (this.myBrightGeneral != null)
                        {
                            myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                        }
                    }
                    else
                    {
                        // Both checked: mode ListViewNotebookLightBarBrightness is broadcast with
                        // brightness and speed as strings. Neither device is written from this
                        // setter.
                        int mode = (int)ReceivedEvent.ListViewNotebookLightBarBrightness;

                        FusionEventAggregator.BroadCast(mode.ToString(), _ledBrightness.ToString(), _ledSpeed.ToString());
                    }
                }
            }
        }

        // Speed
        public int LedSpeed
        {
            get
            {
                return _ledSpeed;
            }
            // Same three targets as LedBrightness. On the keyboard path the speed goes to
            // UpdateLightSpeed before the effect is resent. With both checked,
            // ListViewNotebookLightBarSpeed is broadcast with speed and direction instead.
            set
            {
                if (_ledSpeed != value)
                {
                    _ledSpeed = value;
                    OnPropertyChange("LedSpeed");
                    if ((!_isCheckedKeyboard && _isCheckedLightBar))
                    {
                        int type = (int)KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
                        int color = KeyboardDomainLogic.FusionLightService.GetLightbarColor();

                        if (_ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left)
                        {
                            KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Right, (byte)0);
                        }
                        else if (_ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                        {
                            KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Left, (byte)0);
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, (byte)0);
                        }

                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryLightbar("lightbar" + KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals.ToString("g"), color.ToString() + "|" + _ledBrightness.ToString() + "|" + _ledSpeed.ToString() + "|" + _ledDirection);
                    }
                    else if (!_isCheckedLightBar)
                    {
                        // Keyboard path for speed, reached only with the lightbar unchecked.
                        KeyboardDomainLogic.FusionLightService.UpdateLightSpeed(_ledSpeed);

                        byte typeK = (byte)KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb;
                        byte refresh = 0;
                        byte color = (byte)KeyboardDomainLogic.FusionLightService.GetLightColor();
                        if (_isCheckedKeyboard && _isCheckedLightBar)
                        {
                            refresh = 2;
                        }
                        // AllWhiteEffect gets no effect command for a speed change. The service
                        // speed was still updated above, and the keyboard settings are still saved
                        // below.
                        if ((int)KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == (int)KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                        {
                        }
                        else
                        {
                            if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.PulseEffect)
                            {
                                if (_ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                                {
                                    KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)typeK, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Left, (byte)refresh);
                                }
                                else
                                {
                                    KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)typeK, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Right, (byte)refresh);
                                }
                            }
                            else
                            {
                                KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)typeK, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, (byte)refresh);
                            }
                        }
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                    }
                    else if (_isCheckedLightBar)
                    {
                        // Both checked: the new speed and the current direction are broadcast as
                        // strings, and no device is written here.
                        int mode = (int)ReceivedEvent.ListViewNotebookLightBarSpeed;

                        FusionEventAggregator.BroadCast(mode.ToString(), _ledSpeed.ToString(), _ledDirection.ToString());
                    }
                }
            }
        }

        // Direction
        public int LedDirection
        {
            get
            {
                return _ledDirection;
            }
            // A new direction goes to the lightbar alone when only it is checked. Otherwise the
            // keyboard direction in myIteDirection is updated and the keyboard effect resent. With
            // both checked, the lightbar also receives the same offset value in sync mode.
            set
            {
                if (_ledDirection != value)
                {
                    _ledDirection = value;
                    OnPropertyChange("LedDirection");

                    if (!_isCheckedKeyboard && _isCheckedLightBar)
                    {
                        // Lightbar alone: Left and Right are swapped, and other values are sent
                        // unchanged.
                        int type = (int)KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
                        int color = KeyboardDomainLogic.FusionLightService.GetLightbarColor();

                        //
                        // Comment : The protocol default value is 0, but pulse not support 0, so now use 1 by default.  
                        //
                        if (_ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left)
                        {
                            KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Right, (byte)0);
                        }
                        else if (_ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                        {
                            KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Left, (byte)0);
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, (byte)0);
                        }

                        // Saves the UI direction, not the swapped value sent above.
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryLightbar("lightbar" + KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals.ToString("g"), color.ToString() + "|" + _ledBrightness.ToString() + "|" + _ledSpeed.ToString() + "|" + _ledDirection);
                    }
                    else
                    {
                        // 是否需要转换 UI <-> J2 Direction? 0 : 1
                        KeyboardDomainLogic.FusionLightService.myIteDirection = (byte)(_ledDirection + 1);

                        // The keyboard effect type and color are read from the service after
                        // myIteDirection was updated above.
                        byte typeK = (byte)KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb;
                        byte color = (byte)KeyboardDomainLogic.FusionLightService.GetLightColor();

                        // The keyboard protocol direction is the UI index plus one: UI 0 is sent
                        // as 1 and UI 1 as 2. changeLedType and afterSynch undo this with
                        // GetLightDirection() - 1, and SetResetProfile with myIteDirection - 1.
                        // myIteDirection above keeps the offset value.
                        if (_isCheckedKeyboard && _isCheckedLightBar)
                        {
                            // Both checked: the keyboard and then the lightbar each get direction
                            // plus one with refresh byte 2. The lightbar gets no Left/Right swap
                            // on this path, and the lightbar entry saved next holds the UI
                            // direction.
                            KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)typeK, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)(_ledDirection + 1), (byte)2);

                            KeyboardModel.FusionLightbarPeripheralsEffect type = KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
                            int typeColor = KeyboardDomainLogic.FusionLightService.GetLightbarColor();

                            KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)typeColor, (byte)(_ledDirection+ 1), (byte)2);
                            KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryLightbar("lightbar" + KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals.ToString("g"), typeColor.ToString() + "|" + _ledBrightness.ToString() + "|" + _ledSpeed.ToString() + "|" + _ledDirection);
                        }
                        else
                        {
                            // Keyboard alone or neither checked: only the keyboard is sent, with
                            // refresh byte 0.
                            KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)typeK, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)(_ledDirection + 1), (byte)0);
                        }

                        // Both saves run in every case of this else branch. The both-checked case
                        // has also saved the lightbar entry above.
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                    }
                }
            }
        }

        // Direction, ClockWise
        public int LedDirectionClock
        {
            get
            {
                return _ledDirectionClock;
            }
            // The clockwise direction is routed by chipset, not by the check flags. On the ITE
            // chipset the lightbar is sent the swapped Left/Right value with its current type and
            // color; other values send and save nothing. On any other chipset, Right selects
            // ClockWise and anything else CounterClockWise, and the result is saved through
            // writeFusionLightEffect2RegistryIone.
            set
            {
                if (_ledDirectionClock != value)
                {
                    _ledDirectionClock = value;
                    OnPropertyChange("LedDirectionClock");

                    if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.ITE)
                    {
                        int type = (int)KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
                        int color = KeyboardDomainLogic.FusionLightService.GetLightbarColor();

                        if (_ledDirectionClock == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left)
                        {
                            KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Right, (byte)0);
                        }
                        else if (_ledDirectionClock == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                        {
                            KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Left, (byte)0);
                        }
                    }
                    else
                    {
                        if (_ledDirectionClock == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                        {
                            KeyboardDomainLogic.FusionController.setNewDirection((int)KeyboardDomainLogic.FusionController.DirectionAxis.ClockWise);
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionController.setNewDirection((int)KeyboardDomainLogic.FusionController.DirectionAxis.CounterClockWise);
                        }

                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryIone();
                    }
                }
            }
        }

        /// <summary>
        /// The visibility properties from here on raise their name only when the value changes.
        /// Code that assigns a backing field directly must raise the name itself.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatLed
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

        /// <summary>
        /// Lightbar-only panel. The checkbox setters show it when just the lightbar is checked and
        /// collapse it in the other three check states.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatLedLightbar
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

        /// <summary>
        /// Combined panel, shown by the checkbox setters when both the keyboard and the lightbar
        /// are checked.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatLedLightbarZoneRgb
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

        /// <summary>
        /// Color picker. ShowHideOptionUi and ShowHideOptionUi_Lightbar both collapse it.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatColorPicker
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

        /// <summary>
        /// Zone picker. ShowHideOptionUi shows it only for list position 7 or higher. The checkbox
        /// setters collapse it when both devices are checked, and ShowHideOptionUi_Lightbar
        /// collapses it on every call.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatZoneRgb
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

        /// <summary>
        /// Edit-name panel, opened by the ListViewEditProfileName message. While it is visible,
        /// updateProfileXml returns without saving.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatEditProfile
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

        /// <summary>
        /// ShowHideOptionUi collapses this panel each time it runs.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatCustomIone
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

        public System.Windows.Visibility AdvancedFormatCustomKb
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

        /// <summary>
        /// Black color button. ShowHideOptionUi collapses it, and so does ShowHideOptionUi_Lightbar
        /// when the lightbar is checked.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatBlackColor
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

        /// <summary>
        /// Collapsed in the constructor and again each time ShowHideOptionUi runs.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatColorsAllWhite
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

        public System.Windows.Visibility AdvancedFormatKbVE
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

        /// <summary>
        /// Collapsed by ShowHideOptionUi for every keyboard effect and by ShowHideOptionUi_Lightbar
        /// for every lightbar type it lists.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatDirectionClock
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

        /// <summary>
        /// Color row. ShowHideOptionUi defaults it to visible before its effect switch. The
        /// checkbox setters show it again for Diffusion and CycleEffect when both devices are
        /// checked.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatColors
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

        /// <summary>
        /// Speed slider. When both devices are checked, the checkbox setters hide it for Diffusion
        /// and CycleEffect, overriding what ShowHideOptionUi chose for those effects.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatSpeed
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

        /// <summary>
        /// Direction selector. Among keyboard effects only WaveEffect shows it, and among lightbar
        /// types only RainbowWaveLight.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatDirection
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

        /// <summary>
        /// Custom button row. Every assignment to it in this class sets Collapsed.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatCustom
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

        /// <summary>
        /// Profile area, set visible by ShowHideOptionUi.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatProfile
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

        /// <summary>
        /// Brightness slider. ShowHideOptionUi hides it for list position 7 and higher and shows it
        /// below that. ShowHideOptionUi_Lightbar and the both-checked branch of IsCheckedLightBar
        /// show it.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatBrightness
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

        /// <summary>
        /// Static keyboard area. It is shown by the constructor, by ShowHideOptionUi, and by
        /// ShowHideOptionUi_Lightbar when the lightbar is checked.
        /// </summary>
        public System.Windows.Visibility AdvancedFormatStaticKb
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

        public System.Windows.Visibility AdvancedFormatKbVF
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

        public System.Windows.Visibility AdvancedFormatKbVFZoneX5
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

        public System.Windows.Visibility AdvancedFormatX5LX7LVFLightbar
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
        /// Lightbar checkbox. The first change in either direction broadcasts NoebookLightBarInit
        /// once for the life of the instance. The new state reloads brightness, speed and direction
        /// from the service into the fields without sending anything, because the fields are
        /// assigned directly rather than through their setters.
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
                    // The flag is stored before anything else because ShowHideOptionUi_Lightbar,
                    // called further down, reads _isCheckedLightBar.
                    _isCheckedLightBar = value;

                    // isInitLightbar is set before the broadcast, so a handler that changes this
                    // property again cannot send the init message a second time.
                    if (!isInitLightbar)
                    {
                        isInitLightbar = true;
                        FusionEventAggregator.BroadCast(((int)ReceivedEvent.NoebookLightBarInit).ToString(), null, null);
                    }

                    if (_isCheckedLightBar)
                    {
                        System.Console.WriteLine("--- LightBar is check : true");

                        // Both devices checked: the combined panel replaces the single-device
                        // panels.
                        if (_isCheckedKeyboard)
                        {
                            _advancedFormatLedLightbar = System.Windows.Visibility.Collapsed;
                            _advancedFormatLed = System.Windows.Visibility.Collapsed;
                            _advancedFormatCustom = System.Windows.Visibility.Collapsed;

                            _advancedFormatLedLightbarZoneRgb = System.Windows.Visibility.Visible;

                            // 1. Brightness
                            _advancedFormatBrightness = System.Windows.Visibility.Visible;
                            OnPropertyChange("AdvancedFormatBrightness");

                            // AllWhiteEffect shows 100 on the slider. Other effects show the
                            // keyboard brightness from the service.
                            if (KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb() == (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.AllWhiteEffect)
                            {
                                _ledBrightness = 100;
                                OnPropertyChange("LedBrightness");
                            }
                            else
                            {
                                _ledBrightness = KeyboardDomainLogic.FusionLightService.GetFusionBrightness();
                                OnPropertyChange("LedBrightness");
                            }

                            // ShowHideOptionUi resets the speed and color rows, so the Diffusion
                            // and CycleEffect overrides below must come after it.
                            ShowHideOptionUi();

                            if (KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb() == (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Diffusion)
                            {
                                _advancedFormatSpeed = System.Windows.Visibility.Collapsed;
                                OnPropertyChange("AdvancedFormatSpeed");

                                _advancedFormatColors = System.Windows.Visibility.Visible;
                                OnPropertyChange("AdvancedFormatColors");
                            }
                            else if (KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb() == (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.CycleEffect)
                            {
                                _advancedFormatSpeed = System.Windows.Visibility.Collapsed;
                                OnPropertyChange("AdvancedFormatSpeed");

                                _advancedFormatColors = System.Windows.Visibility.Visible;
                                OnPropertyChange("AdvancedFormatColors");
                            }

                            // Collapsed after ShowHideOptionUi, which shows it for position 7 and
                            // higher, so the zone picker stays hidden with both devices checked.
                            _advancedFormatZoneRgb = System.Windows.Visibility.Collapsed;
                            OnPropertyChange("AdvancedFormatZoneRgb");

                            // 2. Speed
                            _ledSpeed = KeyboardDomainLogic.FusionLightService.GetFusionSpeed();
                            OnPropertyChange("LedSpeed");

                            // Broadcasts CheckBoxLightBarKeyboard with no data once the combined
                            // state is set up.
                            FusionEventAggregator.BroadCast(((int)ReceivedEvent.CheckBoxLightBarKeyboard).ToString(), null, null);
                        }

                        else
                        {
#region[ Lightbar X1 ]
                            // Lightbar alone: the panel follows the lightbar's own effect type,
                            // and the slider values come from the lightbar, not the keyboard.
                            _advancedFormatLedLightbar = System.Windows.Visibility.Visible;
                            _advancedFormatLed = System.Windows.Visibility.Collapsed;
                            _advancedFormatCustom = System.Windows.Visibility.Collapsed;

                            // The lightbar type decides which rows show. ShowHideOptionUi_Lightbar
                            // sees _isCheckedLightBar already true, so it also shows the
                            // brightness slider and the static area.
                            int type = KeyboardDomainLogic.FusionLightService.GetLightbarType_Peripherals();
                            ShowHideOptionUi_Lightbar(type);

                            _advancedFormatLedLightbarZoneRgb = System.Windows.Visibility.Collapsed;

                            // Brightness and speed come from the lightbar side of the service.
                            _ledBrightness = KeyboardDomainLogic.FusionLightService.GetLightbarBrightness();
                            _ledSpeed = KeyboardDomainLogic.FusionLightService.GetLightbarSpeed();

                            // The lightbar direction is shown swapped: stored Right appears as UI
                            // Left, and any other value as UI Right.
                            if (KeyboardDomainLogic.FusionLightService.GetLightbarDirection() == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                            {
                                _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left;
                            }
                            else
                            {
                                _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right;
                            }

                            OnPropertyChange("LedBrightness");
                            OnPropertyChange("LedSpeed");
                            OnPropertyChange("LedDirection");

#endregion
                        }


                        _advancedFormatCustom = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        // Lightbar unchecked: the keyboard panel returns, and its values are
                        // reloaded from the keyboard side of the service.
                        System.Console.WriteLine("--- LightBar is check : flase");                        

                        _advancedFormatLedLightbarZoneRgb = System.Windows.Visibility.Collapsed;
                        _advancedFormatLedLightbar = System.Windows.Visibility.Collapsed;
                        _advancedFormatCustom = System.Windows.Visibility.Collapsed;
                        _advancedFormatLed = System.Windows.Visibility.Visible;

                        // ShowHideOptionUi reads only the service's effect type and _ledIndex, so
                        // it can run before the keyboard values are reloaded below.
                        ShowHideOptionUi();
                        //
                        // Comment : only for K/B  
                        //

                        _ledBrightness = KeyboardDomainLogic.FusionLightService.GetFusionBrightness();
                        OnPropertyChange("LedBrightness");

                        _ledSpeed = KeyboardDomainLogic.FusionLightService.GetFusionSpeed();
                        OnPropertyChange("LedSpeed");

                        // 0 = Right
                        // 1 = Left
                        // 
                        // Arrowed index : 1 = Right, 0 = Left
                        // Rgb individual index : 0 = Right, 1 = Left 
                        //
                        if (KeyboardDomainLogic.FusionLightService.GetLightDirection() == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                        {
                            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left;
                        }
                        else
                        {
                            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right;
                        }

                        OnPropertyChange("LedDirection");
                    }

                    // Raised after the field work above, so bindings see the final panel state
                    // together with the new check value.
                    OnPropertyChange("IsCheckedLightBar");

                    OnPropertyChange("AdvancedFormatLed");
                    OnPropertyChange("AdvancedFormatLedLightbar");

                    OnPropertyChange("AdvancedFormatCustom");

                    OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
                }
            }
        }

        public bool IsCheckedKeyboard
        {
            get
            {
                return _isCheckedKeyboard;
            }
            // Keyboard checkbox. Unlike IsCheckedLightBar, it raises its own name first and sends
            // no init broadcast. Each of the four check combinations then sets the panels and
            // reloads the direction. It reads the lightbar direction only when the lightbar is
            // checked alone, and the keyboard direction otherwise.
            set
            {
                if (_isCheckedKeyboard != value)
                {
                    _isCheckedKeyboard = value;

                    // The flag is copied into the shared FusionService.bIsCheckedZoneRgbKb. Every
                    // path in this class that clears the keyboard flag also clears that copy.
                    Service.FusionService.bIsCheckedZoneRgbKb = _isCheckedKeyboard;

                    OnPropertyChange("IsCheckedKeyboard");

                    // Both checked: the combined panel is shown and speed comes from the keyboard.
                    // Brightness keeps its current value, unlike in the matching branch of
                    // IsCheckedLightBar.
                    if (_isCheckedLightBar && _isCheckedKeyboard)
                    {
                        _advancedFormatLedLightbar = System.Windows.Visibility.Collapsed;
                        _advancedFormatLed = System.Windows.Visibility.Collapsed;
                        _advancedFormatCustom = System.Windows.Visibility.Collapsed;

                        _advancedFormatLedLightbarZoneRgb = System.Windows.Visibility.Visible;

                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");

                        // ShowHideOptionUi runs before the Diffusion and CycleEffect overrides
                        // below, which it would otherwise reset.
                        ShowHideOptionUi();

                        _advancedFormatZoneRgb = System.Windows.Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatZoneRgb");

                        if (KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb() == (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Diffusion)
                        {
                            _advancedFormatSpeed = System.Windows.Visibility.Collapsed;
                            OnPropertyChange("AdvancedFormatSpeed");

                            _advancedFormatColors = System.Windows.Visibility.Visible;
                            OnPropertyChange("AdvancedFormatColors");
                        }
                        else if (KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb() == (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.CycleEffect)
                        {
                            _advancedFormatSpeed = System.Windows.Visibility.Collapsed;
                            OnPropertyChange("AdvancedFormatSpeed");

                            _advancedFormatColors = System.Windows.Visibility.Visible;
                            OnPropertyChange("AdvancedFormatColors");
                        }

                        if (KeyboardDomainLogic.FusionLightService.GetLightDirection() == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                        {
                            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left;
                        }
                        else
                        {
                            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right;
                        }
                        OnPropertyChange("LedDirection");

                        _ledSpeed = KeyboardDomainLogic.FusionLightService.GetFusionSpeed();
                        OnPropertyChange("LedSpeed");

                        FusionEventAggregator.BroadCast(((int)ReceivedEvent.CheckBoxLightBarKeyboard).ToString(), null, null);
                    }
                    else if (_isCheckedLightBar && !_isCheckedKeyboard)
                    {
                        // Lightbar alone: only the panels and direction change here. Brightness
                        // and speed keep their current values.
                        _advancedFormatLedLightbar = System.Windows.Visibility.Visible;
                        _advancedFormatLedLightbarZoneRgb = System.Windows.Visibility.Collapsed;
                        _advancedFormatLed = System.Windows.Visibility.Collapsed;
                        _advancedFormatCustom = System.Windows.Visibility.Collapsed;

                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");

                        int type = KeyboardDomainLogic.FusionLightService.GetLightbarType_Peripherals();
                        ShowHideOptionUi_Lightbar(type);

                        if (KeyboardDomainLogic.FusionLightService.GetLightbarDirection() == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                        {
                            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left;
                        }
                        else
                        {
                            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right;
                        }

                        OnPropertyChange("LedDirection");
                    }
                    else if (!_isCheckedLightBar && !_isCheckedKeyboard)
                    {
                        // Neither checked and keyboard-only share the same panel layout, and both
                        // read the keyboard direction.
                        _advancedFormatLedLightbar = System.Windows.Visibility.Collapsed;
                        _advancedFormatLedLightbarZoneRgb = System.Windows.Visibility.Collapsed;
                        _advancedFormatLed = System.Windows.Visibility.Visible;
                        _advancedFormatCustom = System.Windows.Visibility.Collapsed;

                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");

                        ShowHideOptionUi();

                        if (KeyboardDomainLogic.FusionLightService.GetLightDirection() == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                        {
                            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left;
                        }
                        else
                        {
                            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right;
                        }

                        OnPropertyChange("LedDirection");
                    }
                    else if (!_isCheckedLightBar && _isCheckedKeyboard)
                    {
                        _advancedFormatLedLightbar = System.Windows.Visibility.Collapsed;
                        _advancedFormatLedLightbarZoneRgb = System.Windows.Visibility.Collapsed;
                        _advancedFormatLed = System.Windows.Visibility.Visible;
                        _advancedFormatCustom = System.Windows.Visibility.Collapsed;

                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");

                        ShowHideOptionUi();

                        if (KeyboardDomainLogic.FusionLightService.GetLightDirection() == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                        {
                            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left;
                        }
                        else
                        {
                            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right;
                        }

                        OnPropertyChange("LedDirection");
                    }

                    OnPropertyChange("AdvancedFormatLedZoneRgb");
                    // Every branch above assigns _advancedFormatLedLightbarZoneRgb without raising
                    // it, so this one raise covers all four cases.
                    OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
                }
            }
        }
        #endregion

        #region [ Methods ]
        /// <summary>
        /// Builds the view state from the service before any binding reads it. The keyboard effect
        /// is read first, so that the list position, rounded brightness, speed and direction can be
        /// derived from it. ShowHideOptionUi runs only after _ledIndex is set. Both checks then
        /// start false, the aggregator subscription is added, the lightbar state is read and the
        /// three-second panel timer starts.
        /// </summary>
        public RgbPageViewModel_ZoneRgb_NbLightbar(IGetSetData myFront)
        {
            this.myFontView = myFront;

            // Default item names. setUICulture replaces the whole list once with translated
            // titles.
            _ledGroup = new ObservableCollection<ucNotebook.Model.LedType>()
            {
                new ucNotebook.Model.LedType() {Name="RGB", PictureIcon="../Assets/Rgb/default/button_merge.png", PictureIconClick="../Assets/Rgb/click/button_merge.png", PictureIconHover="../Assets/Rgb/hover/button_merge.png" },
                new ucNotebook.Model.LedType() {Name="RGB Pulse", PictureIcon="../Assets/Rgb/default/button_comet.png", PictureIconClick="../Assets/Rgb/click/button_comet.png", PictureIconHover="../Assets/Rgb/hover/button_comet.png" },
                new ucNotebook.Model.LedType() {Name="RGB Wave", PictureIcon="../Assets/Rgb/default/button_curtain.png", PictureIconClick="../Assets/Rgb/click/button_curtain.png", PictureIconHover="../Assets/Rgb/hover/button_curtain.png" },

                new ucNotebook.Model.LedType() {Name="Static", PictureIcon="../Assets/Rgb/default/button_STATIC.png", PictureIconClick="../Assets/Rgb/click/button_STATIC.png", PictureIconHover="../Assets/Rgb/hover/button_STATIC.png" },
                new ucNotebook.Model.LedType() {Name="Pulse", PictureIcon="../Assets/Rgb/default/button_PULSE.png", PictureIconClick="../Assets/Rgb/click/button_PULSE.png", PictureIconHover="../Assets/Rgb/hover/button_PULSE.png" },
                new ucNotebook.Model.LedType() {Name="Rainbow Wave", PictureIcon="../Assets/Rgb/default/button_WAVE.png", PictureIconClick="../Assets/Rgb/click/button_WAVE.png", PictureIconHover="../Assets/Rgb/hover/button_WAVE.png" },
                new ucNotebook.Model.LedType() {Name="Cycle", PictureIcon="../Assets/Rgb/default/button_CYCLE.png", PictureIconClick="../Assets/Rgb/click/button_CYCLE.png", PictureIconHover="../Assets/Rgb/hover/button_CYCLE.png" },                
                new ucNotebook.Model.LedType() {Name="Custom", PictureIcon="../Assets/Rgb/default/button_firework.png", PictureIconClick="../Assets/Rgb/click/button_firework.png", PictureIconHover="../Assets/Rgb/hover/button_firework.png" },
            };

            // Initial layout: the keyboard panel is visible, and the other optional panels are
            // collapsed.
            _advancedFormatLed = System.Windows.Visibility.Visible;
            _advancedFormatLedLightbar = System.Windows.Visibility.Collapsed;
            _advancedFormatLedLightbarZoneRgb = System.Windows.Visibility.Collapsed;
            _advancedFormatColorPicker = System.Windows.Visibility.Collapsed;
            _advancedFormatZoneRgb = System.Windows.Visibility.Collapsed;
            _advancedFormatEditProfile = System.Windows.Visibility.Collapsed;
            _advancedFormatCustomIone = System.Windows.Visibility.Collapsed;
            _advancedFormatCustomKb = System.Windows.Visibility.Collapsed;
            _advancedFormatBlackColor = System.Windows.Visibility.Collapsed;
            _advancedFormatColorsAllWhite = System.Windows.Visibility.Collapsed;
            _advancedFormatKbVE = System.Windows.Visibility.Collapsed;
            _advancedFormatCustom = System.Windows.Visibility.Collapsed;


            this.AdvancedFormatStaticKb = System.Windows.Visibility.Visible;
            this.OnPropertyChange("AdvancedFormatStaticKb");


            _advancedFormatKbVFZoneX5 = System.Windows.Visibility.Collapsed;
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

            _advancedFormatX5LX7LVFLightbar = System.Windows.Visibility.Collapsed;            
            this.OnPropertyChange("AdvancedFormatX5LX7LVFLightbar");

            RedColorCommand = new RelayCommand(SetRedColor, null);
            GreenColorCommand = new RelayCommand(SetGreenColor, null);
            BlueColorCommand = new RelayCommand(SetBlueColor, null);
            OrangeColorCommand = new RelayCommand(SetOrangeColor, null);
            YellowColorCommand = new RelayCommand(SetYellowColor, null);
            PurpleColorCommand = new RelayCommand(SetPurpleColor, null);
            WhiteColorCommand = new RelayCommand(SetWhiteColor, null);
            BlackColorCommand = new RelayCommand(SetBlackColor, null);
            ProfileOkCommand = new RelayCommand(SetProfileOk, null);
            ProfileCancelCommand = new RelayCommand(SetProfileCancel, null);
            ApplyProfileCommand = new RelayCommand(SetApplyProfile, null);
            DefaultProfileCommand = new RelayCommand(SetDefaultProfile, null);
            ResetProfileCommand = new RelayCommand(SetResetProfile, null);


            // Called before GetLightTypeZoneRgb is read; its result is not used here.
            KeyboardDomainLogic.FusionLightService.GetLightEffectZoneRgb();
            int type = KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb();
            // Same type-to-position table as the other loaders in this class. A type that is not
            // listed leaves _ledIndex at its default of 0.
            switch (type)
            {
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Gradual:
                    _ledIndex = 3;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.PulseEffect:
                    _ledIndex = 4;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.WaveEffect:
                    _ledIndex = 5;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.FadeInEffect:
                    _ledIndex = 6;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.StaticChange:
                    _ledIndex = 0;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Diffusion:
                    _ledIndex = 1;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.CycleEffect:
                    _ledIndex = 2;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.AllWhiteEffect:
                    _ledIndex = 7;
                    break;

            }

            // Integer division rounds the brightness down to a multiple of ten: 87 becomes 80, and
            // 9 becomes 0. The other loaders in this class take GetFusionBrightness unrounded.
            _ledBrightness = KeyboardDomainLogic.FusionLightService.GetFusionBrightness() / 10 * 10;
            _ledSpeed = KeyboardDomainLogic.FusionLightService.GetFusionSpeed();
            // A myIteDirection equal to IoneDirection.Right shows UI Left. Any other value shows
            // UI Right.
            if (KeyboardDomainLogic.FusionLightService.myIteDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
            {
                _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left; //right->down
            }
            else
            {
                _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right;
            }
            OnPropertyChange("LedDirection");

            ShowHideOptionUi();

            // Both checks start cleared, and the shared copy of the keyboard flag is cleared to
            // match. GetData("checkKbLightbar") can later set the checks from stored values.
            _isCheckedLightBar = false;
            _isCheckedKeyboard = false;

            Service.FusionService.bIsCheckedZoneRgbKb = _isCheckedKeyboard;

            _timerLightbar.Tick += new EventHandler(OnTickLightbar);
            _timerLightbar.Interval = System.TimeSpan.FromSeconds(1);


            // Attaches OnMessageReceived to the static FusionEventAggregator.OnMessageTransmitted
            // event, so aggregator messages reach this instance from here on.
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;



            /////////////////////////////////// lightbar 
            KeyboardDomainLogic.FusionLightService.GetLightBarEffect_Peripherals();

            // The handler stops the timer on each tick, so each Start produces one lightbar
            // command about a second later.
            _timerChangeLightBarBrightness.Tick += new EventHandler(OnTickChangeLightBarBrightness);
            _timerChangeLightBarBrightness.Interval = System.TimeSpan.FromSeconds(1);

            ////////////////////
            _timerGeneralInitLedUi.Tick += new EventHandler(OnTickGeneralLedUi);
            _timerGeneralInitLedUi.Interval = System.TimeSpan.FromSeconds(3);
            // After three seconds, OnTickGeneralLedUi syncs the brightness panel once. If
            // SetGeneralUI has not been called by then, that tick does nothing.
            _timerGeneralInitLedUi.Start();

            AdvancedFormatStaticKb = System.Windows.Visibility.Visible;
            OnPropertyChange("AdvancedFormatStaticKb");
            //////////////////////////

            _timerUpdateProfile.Tick += new EventHandler(OnTickUpdateProfile);
            _timerUpdateProfile.Interval = System.TimeSpan.FromSeconds(3);
        }

        /// <summary>
        /// One-shot lightbar command. The type follows the keyboard list position: 3 gives Gradual,
        /// 5 gives RainbowWaveLight, and any other position keeps the lightbar's current type. The
        /// lightbar color is copied into _ledColor, the sync byte is reset to 0, and the direction
        /// is sent as _ledDirection with no swap.
        /// </summary>
        private void OnTickChangeLightBarBrightness(object sender, EventArgs e)
        {
            _timerChangeLightBarBrightness.Stop();

            int type = (int)KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
            if (_ledIndex == 3)
            {
                type = (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.Gradual;
            }
            else if (_ledIndex == 5)
            {
                type = (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.RainbowWaveLight;
            }
            else
            {
                type = (int)KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
            }

            int color = KeyboardDomainLogic.FusionLightService.GetLightbarColor();
            _ledColor = color;
            _ledSynch = 0;

            KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)_ledSynch);

        }

        /// <summary>
        /// Stops itself, then applies the LedIndex setter's panel-type table: 5 gives 0, 3 gives 1
        /// or 2 depending on White, and anything else gives 2. The type and brightness are pushed
        /// to the panel if one is attached.
        /// </summary>
        private void OnTickGeneralLedUi(object sender, EventArgs e)
        {
            _timerGeneralInitLedUi.Stop();

            int type = 0;
            if (_ledIndex == 5)
            {
                type = 0;
            }
            else if (_ledIndex == 3)
            {
                if (KeyboardDomainLogic.FusionLightService.GetLightColor() == (int)KeyboardDomainLogic.FusionLightService.LightColor.White)
                {
                    type = 1;
                }
                else
                {
                    type = 2;
                }
            }
            else
            {
                type = 2;
            }

            if (this.myBrightGeneral != null)
            {
                myBrightGeneral.SynchLightTypeUi(type);
                myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
            }
        }


        /// <summary>
        /// Set by afterSynch when the keyboard and saved lightbar effects form a matching pair with
        /// equal speed. It is cleared by whichever of afterSynch and OnTickLightbar consumes it
        /// first, so the synced lightbar resend happens once.
        /// </summary>
        private bool doKbLightbarSync = false;
        /// <summary>
        /// Runs once per _timerLightbar start. When doKbLightbarSync is pending, the saved lightbar
        /// type and color are restored into the service and a sync-mode command with byte 2 is
        /// sent. Otherwise the current lightbar effect is resent with refresh 0, swapping
        /// Left/Right only for PulseChange, as doLightbar does.
        /// </summary>
        private void OnTickLightbar(object sender, EventArgs e)
        {
            _timerLightbar.Stop();

            if (this.doKbLightbarSync)
            {
                //
                // Comment : no change color, between lightbar and kb
                //
                this.doKbLightbarSync = false;

                // Read before the restore on the next line, so the command uses the type the
                // service held when the tick fired.
                KeyboardModel.FusionLightbarPeripheralsEffect oldLightbarType = KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;

                KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals = (KeyboardModel.FusionLightbarPeripheralsEffect)this.beforeSynchLightbarLedType;
                KeyboardDomainLogic.FusionLightService.myLightbarColor = (KeyboardModel.FusionLightColor)this.beforeSynchLightbarLedColor;

                KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)oldLightbarType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)KeyboardDomainLogic.FusionLightService.myLightbarColor, (byte)_ledDirection, (byte)2);

                return;
            }

            int type = (int)KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
            int color = KeyboardDomainLogic.FusionLightService.GetLightbarColor();

            if (type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange)
            {
                if (_ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left)
                {
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Right, (byte)0);
                }
                else if (_ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                {
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Left, (byte)0);
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, (byte)0);
                }
            }
            else
            {
                KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, (byte)0);
            }
        }


        /// <summary>
        /// Dispatches aggregator messages by the integer in message, parsed with Convert.ToInt32,
        /// so a non-numeric message throws FormatException. The handled kinds cover the edit-name
        /// panel, import/export parsing, profile OK, profile change, lightbar-to-keyboard sync and
        /// keyboard type changes. Any other kind is ignored.
        /// </summary>
        private void OnMessageReceived(string message, string data, string data2)
        {
            int mode = System.Convert.ToInt32(message);

            if (mode == (int)ReceivedEvent.ListViewEditProfileName)
            {
                System.Console.WriteLine("------ edit proflei --------" + FusionService.editProfileName);
                // An empty edit name leaves the panel closed.
                if (FusionService.editProfileName.Length < 1)
                {
                    return;
                }

                // Opens the edit panel with the stored name and sets the focus and select flags
                // for the text box.
                _advancedFormatEditProfile = System.Windows.Visibility.Visible;

                this.OnPropertyChange("AdvancedFormatEditProfile");
                System.Console.WriteLine("----- profile name ---" + FusionService.editProfileName);

                _editProfileName = FusionService.editProfileName;
                this.OnPropertyChange("EditProfileName");

                _isFocusText = true;
                OnPropertyChange("IsFocusText");

                _isSelectText = true;
                OnPropertyChange("IsSelectText");
            }
            #region [ filter mode :[ change profile mode ]]
            /////////////////////////////////
            //
            // Profile 
            //
            /////////////////////////////////
            else if (mode == (int)ReceivedEvent.ListBoxParseLightBar)
            {
                // Both parse messages go to EditProfileEvent, which acts only in Import or Export
                // mode.
                EditProfileEvent();

            }
            else if (mode == (int)ReceivedEvent.ListViewEditProfileParseUi)
            {
                EditProfileEvent();
            }
            else if (mode == (int)ReceivedEvent.ListViewProfileOk)
            {
                // The name comes from FusionService.myProfileName and Add mode is forced, so
                // SetProfileOk takes its add branch when the name is not empty. That branch
                // applies the defaults, creates the profile and writes its id as current. The date
                // update then reads that current id.
                _editProfileName = FusionService.myProfileName;


                FusionService.myProfileMode = ProfileMode.Add;

                SetProfileOk();
                ////////////////////////
                KeyboardDomainLogic.FusionController.UpdateProfileSelectedDateXml(KeyboardDomainLogic.RgbHelper.readCurrentProfileOfRegistry());

            }
            else if (mode == (int)ReceivedEvent.ProfileChange)
            {
                FusionService.myProfileMode = ProfileMode.Add;

                // With an empty profileChange, the message only switches to Add mode.
                if (FusionService.profileChange != string.Empty)
                {
                    //read for profile add or load
                    string id = KeyboardDomainLogic.RgbHelper.readCurrentProfileOfRegistry();
                    // With no current id nothing is loaded, but the view is still rebuilt from
                    // whatever the service holds.
                    if (id != string.Empty)
                    {
                        // Kb_Lightbar keyboards use the KbLightbar_Peripherals loader, and others
                        // use LoadProfileLightEffect. Convert.ToInt32 needs the id to be numeric.
                        if (KeyboardDomainLogic.FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.Kb_Lightbar)
                        {
                            KeyboardDomainLogic.Helpers.LoadProfileLightEffectZoneRgb_KbLightbar_Peripherals(System.Convert.ToInt32(id));
                        }
                        else
                        {
                            KeyboardDomainLogic.Helpers.LoadProfileLightEffect(System.Convert.ToInt32(id));
                        }
                    }

                    int type = KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb();
                    switch (type)
                    {
                        case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Gradual:
                            _ledIndex = 3;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.PulseEffect:
                            _ledIndex = 4;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.WaveEffect:
                            _ledIndex = 5;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.FadeInEffect:
                            _ledIndex = 6;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.StaticChange:
                            _ledIndex = 0;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Diffusion:
                            _ledIndex = 1;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.CycleEffect:
                            _ledIndex = 2;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.AllWhiteEffect:
                            _ledIndex = 7;
                            break;
                    }

                    // Brightness is taken unrounded here, unlike in the constructor.
                    _ledBrightness = KeyboardDomainLogic.FusionLightService.GetFusionBrightness();//kb / lightbar 
                    OnPropertyChange("LedIndex");

                    OnPropertyChange("LedBrightness");

                    ShowHideOptionUi();

                    // Rewrites the keyboard settings and the lightbar entry from the loaded state,
                    // so the saved per-effect lightbar string matches the profile.
                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                    UpdateLightbarSettingsOfRegistry();

                    // Broadcasts ProfileChangeLoad, then updates the selected date for the id read
                    // above, which may be empty.
                    int mode1 = (int)ReceivedEvent.ProfileChangeLoad;
                    FusionEventAggregator.BroadCast(mode1.ToString(), null, null);

                    KeyboardDomainLogic.FusionController.UpdateProfileSelectedDateXml(id);

                    //radio button 
                    _isCheckedLightBar = false;
                    _isCheckedKeyboard = false;
                    // The check fields are cleared directly, so the checkbox setters' reloads and
                    // init broadcast do not run. The raises just untick both boxes in the view.
                    OnPropertyChange("IsCheckedLightBar");
                    OnPropertyChange("IsCheckedKeyboard");

                    Service.FusionService.bIsCheckedZoneRgbKb = false;


                    // Back to the keyboard-only panel layout, matching the cleared checks.
                    _advancedFormatLedLightbar = System.Windows.Visibility.Collapsed;
                    _advancedFormatLedLightbarZoneRgb = System.Windows.Visibility.Collapsed;
                    _advancedFormatLed = System.Windows.Visibility.Visible;

                    this.OnPropertyChange("AdvancedFormatLed");
                    this.OnPropertyChange("AdvancedFormatLedLightbar");
                    this.OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
                }
            }

            #region [ Auto synch to kb ]
            /////////////////////////////////
            //
            // Auto Synch to Kb 
            //
            /////////////////////////////////
            else if (mode == (int)ReceivedEvent.ListViewSynchToKb)
            {
                ////////////////////////////////////////////  

                ShowHideOptionUi_Lightbar(System.Convert.ToInt32(data));

                // data holds the lightbar type number, already passed to
                // ShowHideOptionUi_Lightbar. For RainbowWaveLight, CyclingLightbarPeripherals,
                // MeteorLightbarPeripherals and PulseChange the direction is shown swapped.
                // PulseChange reads live values from the service, and the other three read the
                // saved entry. All remaining types read the saved entry and show its direction as
                // stored.
                if (KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals == KeyboardModel.FusionLightbarPeripheralsEffect.RainbowWaveLight ||
                    KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals == KeyboardModel.FusionLightbarPeripheralsEffect.CyclingLightbarPeripherals ||
                    KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals == KeyboardModel.FusionLightbarPeripheralsEffect.MeteorLightbarPeripherals ||
                    KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals == KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange)
                {
                    // pulse
                    if (KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals == KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange)
                    {
                        if (KeyboardDomainLogic.FusionLightService.GetLightbarDirection() == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                        {
                            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left;
                        }
                        else
                        {
                            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right;
                        }

                        _ledSpeed = KeyboardDomainLogic.FusionLightService.GetLightbarSpeed();
                        _ledBrightness = KeyboardDomainLogic.FusionLightService.GetLightbarBrightness();

                        OnPropertyChange("LedDirection");
                        OnPropertyChange("LedBrightness");
                        OnPropertyChange("LedSpeed");
                    }
                    else
                    {
                        // other effect can use registry                        
                        string[] arrStr = KeyboardDomainLogic.RgbHelper.readFusionLightEffectOfRegistryLightbar("lightbar" + KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals.ToString("g")).Split(new char[] { '|' });

                        // Uses parts 1 and 2 of the saved color|brightness|speed|direction string:
                        // for 3|80|50|1, brightness is 80 and speed is 50, and part 3 is swapped
                        // below. A saved value with fewer than four parts throws
                        // IndexOutOfRangeException.
                        _ledBrightness = System.Convert.ToInt32(arrStr[1]);
                        _ledSpeed = System.Convert.ToInt32(arrStr[2]);


                        if (System.Convert.ToInt32(arrStr[3]) == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                        {
                            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left;
                        }
                        else
                        {
                            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right;
                        }

                        OnPropertyChange("LedDirection");
                        OnPropertyChange("LedBrightness");
                        OnPropertyChange("LedSpeed");
                    }
                }
                else
                {
                    //
                    // solid color or auto color 
                    //
                    string[] arrStr = KeyboardDomainLogic.RgbHelper.readFusionLightEffectOfRegistryLightbar("lightbar" + KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals.ToString("g")).Split(new char[] { '|' });

                    // Here the stored direction is used as is, without the swap.
                    _ledBrightness = System.Convert.ToInt32(arrStr[1]);
                    _ledSpeed = System.Convert.ToInt32(arrStr[2]);
                    _ledDirection = System.Convert.ToInt32(arrStr[3]);

                    OnPropertyChange("LedDirection");
                    OnPropertyChange("LedBrightness");
                    OnPropertyChange("LedSpeed");
                }
            }
            #endregion
            else if (mode == (int)ReceivedEvent.KeyBoardType)
            {
                // data is the keyboard type number. Only Gradual, PulseEffect, WaveEffect and
                // FadeInEffect map to a position. Any other type keeps the current _ledIndex,
                // though LedIndex is still raised.
                int type = System.Convert.ToInt32(data);

                switch (type)
                {
                    case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Gradual:
                        _ledIndex = 3;
                        break;
                    case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.PulseEffect:
                        _ledIndex = 4;
                        break;
                    case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.WaveEffect:
                        _ledIndex = 5;
                        break;
                    case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.FadeInEffect:
                        _ledIndex = 6;
                        break;
                }
                OnPropertyChange("LedIndex");

                int mydirection = KeyboardDomainLogic.FusionLightService.GetLightDirection();
                // The direction is reloaded only for PulseEffect with the keyboard checked, with
                // stored Right shown as UI Left.
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.PulseEffect)
                {
                    System.Console.WriteLine("----------- 1----------");

                    if (_isCheckedKeyboard)
                    {
                        System.Console.WriteLine("----------- new direction ----------" + mydirection.ToString());

                        if (mydirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                        {
                            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left; //right->down
                        }
                        else
                        {
                            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right;
                        }

                        System.Console.WriteLine("----------- _ledDirection----------" + _ledDirection.ToString());

                        OnPropertyChange("LedDirection");
                    }
                }

                ShowHideOptionUi();
            }
            #endregion
        }

        /// <summary>
        /// Rewrites the lightbar entry for the current lightbar type in the
        /// color|brightness|speed|direction layout. All four values are taken from the service's
        /// lightbar getters, so the direction is GetLightbarDirection's value.
        /// </summary>
        private void UpdateLightbarSettingsOfRegistry()
        {
            int color = KeyboardDomainLogic.FusionLightService.GetLightbarColor();
            int speedbar = KeyboardDomainLogic.FusionLightService.GetLightbarSpeed();
            int directionbar = KeyboardDomainLogic.FusionLightService.GetLightbarDirection();
            int brightbar = KeyboardDomainLogic.FusionLightService.GetLightbarBrightness();
            KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryLightbar("lightbar" + KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals.ToString("g"), color.ToString() + "|" + brightbar.ToString() + "|" + speedbar.ToString() + "|" + directionbar.ToString());
        }

        /// <summary>
        /// Does nothing when the name is empty. In Edit mode the current profile is renamed and the
        /// page receives id|name, for example 4|Work. In Add mode both devices are first reset to
        /// defaults, then the profile is created and its name broadcast. Any other mode does
        /// nothing.
        /// </summary>
        private void SetProfileOk()
        {
            if (_editProfileName.Length > 0)
            {

                if (FusionService.myProfileMode == ProfileMode.Edit)
                {
                    //1. edit 
                    string id = KeyboardDomainLogic.RgbHelper.readCurrentProfileOfRegistry();

                    updateProfileName(id, _editProfileName);


                    string str = id + "|" + _editProfileName;
                    FusionEventAggregator.BroadCast(((int)ReceivedEvent.ListViewProfileChangeText).ToString(), str, null);

                    _advancedFormatEditProfile = System.Windows.Visibility.Collapsed;
                    this.OnPropertyChange("AdvancedFormatEditProfile");
                }
                else if (FusionService.myProfileMode == ProfileMode.Add)
                {
                    // The defaults are applied before addNewProfile reads the service and the
                    // fields, so the new profile stores them.
                    changeLedType_ProfileNewDefault();

                    addNewProfile(_editProfileName);


                    FusionService.editProfileName = _editProfileName;


                    _advancedFormatEditProfile = System.Windows.Visibility.Collapsed;
                    this.OnPropertyChange("AdvancedFormatEditProfile");

                    FusionEventAggregator.BroadCast(((int)ReceivedEvent.ListBoxProfileChange).ToString(), _editProfileName, null);
                }
            }
        }

        private void SetApplyProfile()
        {
            updateProfileXml();
        }

        private void SetDefaultProfile()
        {
            changeLedType_ProfileNewDefault();
        }

        /// <summary>
        /// Reloads the current profile with the KbLightbar_Peripherals loader whatever the keyboard
        /// type. It then rebuilds the list position, brightness and direction, resaves both
        /// devices' entries, broadcasts ProfileChangeLoad and clears both checks without running
        /// their setters. With no current id nothing is loaded, and the view is rebuilt from the
        /// service as it stands.
        /// </summary>
        private void SetResetProfile()
        {
            string id = KeyboardDomainLogic.RgbHelper.readCurrentProfileOfRegistry();
            if (id != string.Empty)
            {
                KeyboardDomainLogic.Helpers.LoadProfileLightEffectZoneRgb_KbLightbar_Peripherals(System.Convert.ToInt32(id));
            }


            // Same type-to-position table as the constructor. Unlisted types keep the previous
            // _ledIndex.
            int type = KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb();
            switch (type)
            {
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Gradual:
                    _ledIndex = 3;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.PulseEffect:
                    _ledIndex = 4;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.WaveEffect:
                    _ledIndex = 5;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.FadeInEffect:
                    _ledIndex = 6;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.StaticChange:
                    _ledIndex = 0;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Diffusion:
                    _ledIndex = 1;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.CycleEffect:
                    _ledIndex = 2;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.AllWhiteEffect:
                    _ledIndex = 7;
                    break;
            }

            _ledBrightness = KeyboardDomainLogic.FusionLightService.GetFusionBrightness();  //kb and lightbar
            ///////////////////////////////////
            _ledDirection = KeyboardDomainLogic.FusionLightService.myIteDirection - 1;
            //////////////////////////////////

            OnPropertyChange("LedIndex");
            OnPropertyChange("LedBrightness");
            OnPropertyChange("LedDirection");

            ShowHideOptionUi();

            KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
            UpdateLightbarSettingsOfRegistry();

            FusionEventAggregator.BroadCast(((int)ReceivedEvent.ProfileChangeLoad).ToString(), null, null);

            //radio button 
            _isCheckedLightBar = false;
            _isCheckedKeyboard = false;
            OnPropertyChange("IsCheckedLightBar");
            OnPropertyChange("IsCheckedKeyboard");

            Service.FusionService.bIsCheckedZoneRgbKb = false;


            _advancedFormatLedLightbar = System.Windows.Visibility.Collapsed;
            _advancedFormatLedLightbarZoneRgb = System.Windows.Visibility.Collapsed;
            _advancedFormatLed = System.Windows.Visibility.Visible;

            this.OnPropertyChange("AdvancedFormatLed");
            this.OnPropertyChange("AdvancedFormatLedLightbar");
            this.OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
        }

        /// <summary>
        /// Applies the default effect: list position 5, speed 100, brightness 100 and UI direction
        /// Right. The keyboard receives it in sync mode (byte 2) with direction plus one, and the
        /// lightbar then receives the same type value, speed, brightness and direction. Afterwards
        /// the state is saved for both devices, ListViewProfileChangeLoad is broadcast and both
        /// checks are cleared directly.
        /// </summary>
        private void changeLedType_ProfileNewDefault()
        {
            //type
            _ledIndex = 5;
            OnPropertyChange("LedIndex");

            _ledSpeed = 100;

            _ledBrightness = 100;

            _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right;//kb

            ///lightbar 
            KeyboardDomainLogic.FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);

            // Position 5 is mapped into the service first, so this reads the resulting keyboard
            // type.
            int type = KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb();

            // _ledColor here still holds its earlier value. It is refreshed from GetLightColor
            // only before the lightbar command below.
            KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)(_ledDirection+1), (byte)2);
            OnPropertyChange("LedDirection");
            OnPropertyChange("LedSpeed");
            OnPropertyChange("LedBrightness");
            KeyboardDomainLogic.RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();
                                                                                 

            ShowHideOptionUi();

            //////////////////////
            int color = KeyboardDomainLogic.FusionLightService.GetLightColor();
            _ledColor = color;

            // The lightbar receives the keyboard type value and the keyboard color read above.
            KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)(_ledDirection+1), (byte)2);

            FusionEventAggregator.BroadCast(((int)ReceivedEvent.ListViewProfileChangeLoad).ToString(), null, null);

            UpdateLightbarSettingsOfRegistry();

            ///////////////////////////////[ radion button for profile change ]//////////
            _isCheckedLightBar = false;
            _isCheckedKeyboard = false;
            OnPropertyChange("IsCheckedLightBar");
            OnPropertyChange("IsCheckedKeyboard");

            Service.FusionService.bIsCheckedZoneRgbKb = false;

            _advancedFormatLedLightbar = System.Windows.Visibility.Collapsed;
            _advancedFormatLedLightbarZoneRgb = System.Windows.Visibility.Collapsed;
            _advancedFormatLed = System.Windows.Visibility.Visible;

            this.OnPropertyChange("AdvancedFormatLed");
            this.OnPropertyChange("AdvancedFormatLedLightbar");
            this.OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
        }




        private void SetProfileCancel()
        {
            _advancedFormatEditProfile = System.Windows.Visibility.Collapsed;

            this.OnPropertyChange("AdvancedFormatEditProfile");

            FusionEventAggregator.BroadCast(((int)ReceivedEvent.ListViewProfileChangeRestore).ToString(), null, null);
        }

        /// <summary>
        /// One-shot: stops the timer, then saves the current state to the selected profile.
        /// </summary>
        private void OnTickUpdateProfile(object sender, EventArgs e)
        {
            _timerUpdateProfile.Stop();

            updateProfileXml();
        }

        /// <summary>
        /// Resends the current lightbar effect with refresh byte 0. Only PulseChange gets the
        /// Left/Right swap; other types send _ledDirection as is.
        /// </summary>
        private void doLightbar()
        {
            int type = (int)KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
            int color = KeyboardDomainLogic.FusionLightService.GetLightbarColor();

            if (type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange)
            {

                if (_ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left)
                {
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Right, (byte)0);
                }
                else if (_ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                {
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Left, (byte)0);
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, (byte)0);
                }
            }
            else
            {

                KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, (byte)0);
            }
        }

        /// <summary>
        /// Red button. With the lightbar alone, red is sent to the lightbar, its entry saved and
        /// the method returns. With the keyboard alone or neither checked, AllWhiteEffect takes the
        /// zone path; other effects update and save the keyboard color. With both checked, the
        /// keyboard color is updated and ListViewColorPick is broadcast. The other color methods
        /// follow this flow with their own values.
        /// </summary>
        private void SetRedColor()
        {
            bool isSetKbColor = false;

            // Entered unless both devices are checked. With both checked, isSetKbColor stays false
            // and the keyboard branch below handles the color.
            if (!_isCheckedKeyboard || !_isCheckedLightBar)
            {
                if (!_isCheckedKeyboard && _isCheckedLightBar)
                {
                    int type = (int)KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
                    int color = (int)KeyboardDomainLogic.FusionLightService.LightColor.Red;

                    System.Console.WriteLine("--- set red ---" + type.ToString() + "|" + color.ToString());

                    // The direction is swapped only for PulseChange, the same rule as doLightbar,
                    // written here as nested conditionals.
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)((int)type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange && _ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left ? (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right : (int)type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange && _ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right ? (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left : _ledDirection), (byte)0);

                    UpdateLightbarSettingsOfRegistry();
                    return;
                }
                else if (_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    // Only AllWhiteEffect takes the per-zone path. Other keyboard effects get the
                    // color through UpdateLightColor further down.
                    if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                    {
                        isSetKbColor = true;
                    }
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                    {
                        isSetKbColor = true;
                    }
                }

            }

            if (isSetKbColor)
            {
                // ZoneRGB.
                Service.FusionService.myZoneRed = 255;
                Service.FusionService.myZoneGreen = 0;
                Service.FusionService.myZoneBlue = 0;
                // The zone argument is myZoneRgbIndex plus two, and the brightness is halved by
                // integer division, so brightness 75 sends 37. Every color method uses the same
                // offset and halving.
                KeyboardDomainLogic.FusionLightService.SetZoneColors((int)Service.FusionService.myZoneRgbIndex + 2, 255, 0, 0, _ledBrightness / 2);
                // Left and Center are matched explicitly. Any other zone index records the color
                // on the right zone.
                if (Service.FusionService.myZoneRgbIndex == Global.ZoneRgb.Left)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.Red;
                }
                else if (Service.FusionService.myZoneRgbIndex == Global.ZoneRgb.Center)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.Red;
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.Red;
                }

                KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
            }
            else
            {
                // Not the zone path: with the keyboard checked, alone or with the lightbar, the
                // keyboard color is updated first.
                if (_isCheckedKeyboard)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardDomainLogic.FusionLightService.LightColor.Red);
                    if (_isCheckedLightBar)
                    {
                        // Both checked: _ledColor records the pick, and ListViewColorPick carries
                        // the color and brightness|speed, such as 80|50. The keyboard save
                        // follows, and the method returns before the lightbar code at the end.
                        _ledColor = (int)KeyboardDomainLogic.FusionLightService.LightColor.Red;

                        FusionEventAggregator.BroadCast(((int)ReceivedEvent.ListViewColorPick).ToString(), _ledColor.ToString(), _ledBrightness.ToString() + "|" + _ledSpeed.ToString());
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                        return;
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                    }
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    // Neither checked: the keyboard is the target, as in the other setters.
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardDomainLogic.FusionLightService.LightColor.Red);
                    KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }

                if (_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.myLightbarColor = KeyboardModel.FusionLightColor.Red;

                    doLightbar();
                }

            }
        }

        /// <summary>
        /// Green variant of SetRedColor; the zone path writes 0,255,0.
        /// </summary>
        private void SetGreenColor()
        {
            bool isSetKbColor = false;

            if (!_isCheckedKeyboard || !_isCheckedLightBar)
            {
                if (!_isCheckedKeyboard && _isCheckedLightBar)
                {
                    int type = (int)KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
                    int color = (int)KeyboardDomainLogic.FusionLightService.LightColor.Green;

                    System.Console.WriteLine("--- set green ---" + type.ToString() + "|" + color.ToString());

                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)((int)type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange && _ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left ? (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right : (int)type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange && _ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right ? (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left : _ledDirection), (byte)0);
                    UpdateLightbarSettingsOfRegistry();
                    return;
                }
                else if (_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                    {
                        isSetKbColor = true;
                    }
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                    {
                        isSetKbColor = true;
                    }
                }
            }

            if (isSetKbColor)
            {
                // ZoneRGB.
                Service.FusionService.myZoneRed = 0;
                Service.FusionService.myZoneGreen = 255;
                Service.FusionService.myZoneBlue = 0;
                KeyboardDomainLogic.FusionLightService.SetZoneColors((int)Service.FusionService.myZoneRgbIndex + 2, 0, 255, 0, _ledBrightness / 2);
                if (Service.FusionService.myZoneRgbIndex == Global.ZoneRgb.Left)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.Green;
                }
                else if (Service.FusionService.myZoneRgbIndex == Global.ZoneRgb.Center)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.Green;
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.Green;
                }

                KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
            }
            else
            {
                if (_isCheckedKeyboard)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardDomainLogic.FusionLightService.LightColor.Green);
                    if (_isCheckedLightBar)
                    {
                        _ledColor = (int)KeyboardDomainLogic.FusionLightService.LightColor.Green;

                        FusionEventAggregator.BroadCast(((int)ReceivedEvent.ListViewColorPick).ToString(), _ledColor.ToString(), _ledBrightness.ToString() + "|" + _ledSpeed.ToString());

                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                        return;
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                    }
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardDomainLogic.FusionLightService.LightColor.Green);
                    KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }

                if (_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.myLightbarColor = KeyboardModel.FusionLightColor.Green;

                    doLightbar();
                }
            }
        }

        /// <summary>
        /// Blue variant of SetRedColor; the zone path writes 0,0,255.
        /// </summary>
        private void SetBlueColor()
        {
            bool isSetKbColor = false;

            if (!_isCheckedKeyboard || !_isCheckedLightBar)
            {
                if (!_isCheckedKeyboard && _isCheckedLightBar)
                {
                    KeyboardModel.FusionLightbarPeripheralsEffect type = KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
                    int color = (int)KeyboardDomainLogic.FusionLightService.LightColor.Blue;

                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)((int)type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange && _ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left ? (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right : (int)type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange && _ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right ? (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left : _ledDirection), (byte)0);
                    this.UpdateLightbarSettingsOfRegistry();
                    return;
                }
                else if (_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                    {
                        isSetKbColor = true;
                    }
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                    {
                        isSetKbColor = true;
                    }
                }

            }

            if (isSetKbColor)
            {
                // ZoneRGB.
                Service.FusionService.myZoneRed = 0;
                Service.FusionService.myZoneGreen = 0;
                Service.FusionService.myZoneBlue = 255;
                KeyboardDomainLogic.FusionLightService.SetZoneColors((int)Service.FusionService.myZoneRgbIndex + 2, 0, 0, 255, _ledBrightness / 2);
                if (Service.FusionService.myZoneRgbIndex == Global.ZoneRgb.Left)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.Blue;
                }
                else if (Service.FusionService.myZoneRgbIndex == Global.ZoneRgb.Center)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.Blue;
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.Blue;
                }

                KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
            }
            else
            {
                if (_isCheckedKeyboard)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardDomainLogic.FusionLightService.LightColor.Blue);
                    if (_isCheckedLightBar)
                    {
                        _ledColor = (int)KeyboardDomainLogic.FusionLightService.LightColor.Blue;

                        FusionEventAggregator.BroadCast(((int)ReceivedEvent.ListViewColorPick).ToString(), _ledColor.ToString(), _ledBrightness.ToString() + "|" + _ledSpeed.ToString());

                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                        return;
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                    }
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardDomainLogic.FusionLightService.LightColor.Blue);
                    KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }

                if (_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.myLightbarColor = KeyboardModel.FusionLightColor.Blue;

                    doLightbar();
                }
            }
        }

        /// <summary>
        /// Orange variant of SetRedColor, with the same branch order and early returns.
        /// </summary>
        private void SetOrangeColor()
        {
            bool isSetKbColor = false;

            if (!_isCheckedKeyboard || !_isCheckedLightBar)
            {
                if (!_isCheckedKeyboard && _isCheckedLightBar)
                {
                    KeyboardModel.FusionLightbarPeripheralsEffect type = KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
                    int color = (int)KeyboardDomainLogic.FusionLightService.LightColor.Orange;

                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)((int)type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange && _ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left ? (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right : (int)type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange && _ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right ? (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left : _ledDirection), (byte)0);
                    UpdateLightbarSettingsOfRegistry();
                    return;
                }
                else if (_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                    {
                        isSetKbColor = true;
                    }
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                    {
                        isSetKbColor = true;
                    }
                }
            }

            if (isSetKbColor)
            {
                //RGB 255 165 0
                Service.FusionService.myZoneRed = 255;
                Service.FusionService.myZoneGreen = 165;
                Service.FusionService.myZoneBlue = 0;
                KeyboardDomainLogic.FusionLightService.SetZoneColors((int)Service.FusionService.myZoneRgbIndex + 2, 255, 165, 0, _ledBrightness / 2);
                if (Service.FusionService.myZoneRgbIndex == Global.ZoneRgb.Left)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.Orange;
                }
                else if (Service.FusionService.myZoneRgbIndex == Global.ZoneRgb.Center)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.Orange;
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.Orange;
                }

                KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
            }
            else
            {
                if (_isCheckedKeyboard)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardDomainLogic.FusionLightService.LightColor.Orange);
                    if (_isCheckedLightBar)
                    {
                        _ledColor = (int)KeyboardDomainLogic.FusionLightService.LightColor.Orange;

                        FusionEventAggregator.BroadCast(((int)ReceivedEvent.ListViewColorPick).ToString(), _ledColor.ToString(), _ledBrightness.ToString() + "|" + _ledSpeed.ToString());

                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                        return;
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                    }
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardDomainLogic.FusionLightService.LightColor.Orange);
                    KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }

                if (_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.myLightbarColor = KeyboardModel.FusionLightColor.Orange;

                    doLightbar();
                }
            }
        }

        /// <summary>
        /// Yellow variant of SetRedColor; the zone path writes 255,255,0.
        /// </summary>
        private void SetYellowColor()
        {
            bool isSetKbColor = false;

            if (!_isCheckedKeyboard || !_isCheckedLightBar)
            {
                if (!_isCheckedKeyboard && _isCheckedLightBar)
                {
                    KeyboardModel.FusionLightbarPeripheralsEffect type = KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
                    int color = (int)KeyboardDomainLogic.FusionLightService.LightColor.Yellow;

                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)((int)type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange && _ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left ? (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right : (int)type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange && _ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right ? (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left : _ledDirection), (byte)0);
                    UpdateLightbarSettingsOfRegistry();
                    return;
                }
                else if (_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                    {
                        isSetKbColor = true;
                    }
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                    {
                        isSetKbColor = true;
                    }
                }
            }

            if (isSetKbColor)
            {
                //RGB 255 255 0
                Service.FusionService.myZoneRed = 255;
                Service.FusionService.myZoneGreen = 255;
                Service.FusionService.myZoneBlue = 0;
                KeyboardDomainLogic.FusionLightService.SetZoneColors((int)Service.FusionService.myZoneRgbIndex + 2, 255, 255, 0, _ledBrightness / 2);
                if (Service.FusionService.myZoneRgbIndex == Global.ZoneRgb.Left)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.Yellow;
                }
                else if (Service.FusionService.myZoneRgbIndex == Global.ZoneRgb.Center)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.Yellow;
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.Yellow;
                }

                KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
            }
            else
            {
                if (_isCheckedKeyboard)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardDomainLogic.FusionLightService.LightColor.Yellow);
                    if (_isCheckedLightBar)
                    {
                        _ledColor = (int)KeyboardDomainLogic.FusionLightService.LightColor.Yellow;

                        FusionEventAggregator.BroadCast(((int)ReceivedEvent.ListViewColorPick).ToString(), _ledColor.ToString(), _ledBrightness.ToString() + "|" + _ledSpeed.ToString());

                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                        return;
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                    }
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardDomainLogic.FusionLightService.LightColor.Yellow);
                    KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }

                if (_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.myLightbarColor = KeyboardModel.FusionLightColor.Yellow;

                    doLightbar();
                }
            }
        }

        /// <summary>
        /// Purple variant of SetRedColor; the zone path writes 128,0,128.
        /// </summary>
        private void SetPurpleColor()
        {
            bool isSetKbColor = false;

            if (!_isCheckedKeyboard || !_isCheckedLightBar)
            {
                if (!_isCheckedKeyboard && _isCheckedLightBar)
                {
                    KeyboardModel.FusionLightbarPeripheralsEffect type = KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
                    int color = (int)KeyboardDomainLogic.FusionLightService.LightColor.Purple;

                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)((int)type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange && _ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left ? (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right : (int)type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange && _ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right ? (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left : _ledDirection), (byte)0);
                    UpdateLightbarSettingsOfRegistry();
                    return;
                }
                else if (_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                    {
                        isSetKbColor = true;
                    }
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                    {
                        isSetKbColor = true;
                    }
                }
            }

            if (isSetKbColor)
            {
                //RGB 128 0 128
                Service.FusionService.myZoneRed = 128;
                Service.FusionService.myZoneGreen = 0;
                Service.FusionService.myZoneBlue = 128;
                KeyboardDomainLogic.FusionLightService.SetZoneColors((int)Service.FusionService.myZoneRgbIndex + 2, 128, 0, 128, _ledBrightness / 2);
                if (Service.FusionService.myZoneRgbIndex == Global.ZoneRgb.Left)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.Purple;
                }
                else if (Service.FusionService.myZoneRgbIndex == Global.ZoneRgb.Center)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.Purple;
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.Purple;
                }

                KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
            }
            else
            {
                if (_isCheckedKeyboard)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardDomainLogic.FusionLightService.LightColor.Purple);
                    if (_isCheckedLightBar)
                    {
                        _ledColor = (int)KeyboardDomainLogic.FusionLightService.LightColor.Purple;

                        FusionEventAggregator.BroadCast(((int)ReceivedEvent.ListViewColorPick).ToString(), _ledColor.ToString(), _ledBrightness.ToString() + "|" + _ledSpeed.ToString());

                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                        return;
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                    }
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardDomainLogic.FusionLightService.LightColor.Purple);
                    KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }

                if (_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.myLightbarColor = KeyboardModel.FusionLightColor.Purple;

                    doLightbar();
                }
            }
        }

        /// <summary>
        /// White variant of SetRedColor; the zone path writes 255,255,255.
        /// </summary>
        private void SetWhiteColor()
        {
            bool isSetKbColor = false;

            if (!_isCheckedKeyboard || !_isCheckedLightBar)
            {
                if (!_isCheckedKeyboard && _isCheckedLightBar)
                {
                    KeyboardModel.FusionLightbarPeripheralsEffect type = KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
                    int color = (int)KeyboardDomainLogic.FusionLightService.LightColor.White;

                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)((int)type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange && _ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left ? (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right : (int)type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange && _ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right ? (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left : _ledDirection), (byte)0);
                    UpdateLightbarSettingsOfRegistry();
                    return;
                }
                else if (_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                    {
                        isSetKbColor = true;
                    }
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                    {
                        isSetKbColor = true;
                    }
                }
            }

            if (isSetKbColor)
            {
                //RGB 255 255 255
                Service.FusionService.myZoneRed = 255;
                Service.FusionService.myZoneGreen = 255;
                Service.FusionService.myZoneBlue = 255;
                KeyboardDomainLogic.FusionLightService.SetZoneColors((int)Service.FusionService.myZoneRgbIndex + 2, 255, 255, 255, _ledBrightness / 2);
                if (Service.FusionService.myZoneRgbIndex == Global.ZoneRgb.Left)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.White;
                }
                else if (Service.FusionService.myZoneRgbIndex == Global.ZoneRgb.Center)
                {
                    KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.White;
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.White;
                }

                KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
            }
            else
            {
                if (_isCheckedKeyboard)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardDomainLogic.FusionLightService.LightColor.White);

                    if (_isCheckedLightBar)
                    {
                        _ledColor = (int)KeyboardDomainLogic.FusionLightService.LightColor.White;

                        FusionEventAggregator.BroadCast(((int)ReceivedEvent.ListViewColorPick).ToString(), _ledColor.ToString(), _ledBrightness.ToString() + "|" + _ledSpeed.ToString());

                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                        return;
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                    }
                }
                else if (!_isCheckedKeyboard && !_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardDomainLogic.FusionLightService.LightColor.White);
                    KeyboardDomainLogic.FusionLightService.UpdateLightEffectZoneRgb();
                    KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                }

                if (_isCheckedLightBar)
                {
                    KeyboardDomainLogic.FusionLightService.myLightbarColor = KeyboardModel.FusionLightColor.White;

                    doLightbar();
                }
            }
        }
        private void SetBlackColor()
        {

        }
        /// <summary>
        /// Applies the effect at _ledIndex to the keyboard and reloads the fields that go with it.
        /// A negative position, meaning a custom slot, skips the effect work, but the panels,
        /// _ledColor and the lightbar sync state are still refreshed. With both devices checked,
        /// _timerLightbar is started so the lightbar follows about a second later.
        /// </summary>
        private void changeLedType()
        {
            if (_ledIndex > -1)
            {
                KeyboardDomainLogic.FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
                // Reads the saved settings of the newly chosen effect, before speed, brightness
                // and direction are taken from the service.
                KeyboardDomainLogic.RgbHelper.readFusionLightEffectOfRegistry(KeyboardDomainLogic.RgbHelper.getCurrentLightEffectZoneRgb());

                // For PulseEffect the direction comes from myIteDirection: Left shows UI Right,
                // and anything else shows UI Left.
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.PulseEffect)
                {
                    if (KeyboardDomainLogic.FusionLightService.myIteDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left)
                    {
                        _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right;
                    }
                    else
                    {
                        _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left;
                    }
                }
                else
                {
                    _ledDirection = KeyboardDomainLogic.FusionLightService.GetLightDirection() - 1;
                }

                OnPropertyChange("LedDirection");

                ////////////////////////

                _ledSpeed = KeyboardDomainLogic.FusionLightService.GetFusionSpeed();
                OnPropertyChange("LedSpeed");

                _ledBrightness = KeyboardDomainLogic.FusionLightService.GetFusionBrightness();
                OnPropertyChange("LedBrightness");

                // Clockwise indicator: a keyboard direction of Left or Down shows Right, and
                // anything else shows Left. The field is set directly, so the LedDirectionClock
                // setter sends nothing.
                if (KeyboardDomainLogic.FusionLightService.GetLightDirection() == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left ||
                    KeyboardDomainLogic.FusionLightService.GetLightDirection() == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Down)
                {
                    _ledDirectionClock = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right;
                    OnPropertyChange("LedDirectionClock");
                }
                else
                {
                    _ledDirectionClock = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left;
                    OnPropertyChange("LedDirectionClock");
                }

                #region [ For about synch from other keyboard ]
                // When isForceAfterSynch is set, brightness is zeroed while the saved effect is
                // reapplied. The flag is then cleared and brightness restored to _ledBrightness.
                if (Service.FusionService.isForceAfterSynch)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightBrightness(0);
                }

                KeyboardDomainLogic.FusionLightService.ChangeLightEffectByRegistryZoneRgb();

                if (Service.FusionService.isForceAfterSynch)
                {
                    Service.FusionService.isForceAfterSynch = false;
                    // Restore  
                    KeyboardDomainLogic.FusionLightService.UpdateLightBrightness(_ledBrightness);
                }
                #endregion

                // Saves which keyboard effect type is now current.
                KeyboardDomainLogic.RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();


                //////////////////////////////////// for ite zone drawback effect
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                {
                    //RGB
                    Service.FusionService.myZoneRed = 0;
                    // AllWhiteEffect: the shared zone values are reset to 0,255,0, and each of the
                    // three zones is rewritten through SetZoneColorsGen2 with 50. The same block
                    // appears in afterSynch.
                    Service.FusionService.myZoneGreen = 255;
                    Service.FusionService.myZoneBlue = 0;

                    KeyboardDomainLogic.FusionLightService.SetZoneColorsGen2((int)KeyboardDomainLogic.FusionLightService.ZoneRgb.Left, 50);
                    KeyboardDomainLogic.FusionLightService.SetZoneColorsGen2((int)KeyboardDomainLogic.FusionLightService.ZoneRgb.Center, 50);
                    KeyboardDomainLogic.FusionLightService.SetZoneColorsGen2((int)KeyboardDomainLogic.FusionLightService.ZoneRgb.Right, 50);
                }
            }

            // Runs for every position, including -1.
            ShowHideOptionUi();

            int color = KeyboardDomainLogic.FusionLightService.GetLightColor();
            _ledColor = color;

            _ledSynch = 0;

            // Both checked: the list position is converted to a LightEffect value. FadeInChange,
            // BackLightingChange and WaveChange (positions 4, 5 and 6) set sync byte 2 and force
            // UI direction Left, and BreathingSyncChange also sets 2. The timer then resends the
            // lightbar.
            if (_isCheckedKeyboard && _isCheckedLightBar)
            {
                int mytype1 = this.convertLedIndexByUi();

                if (mytype1 == (int)KeyboardDomainLogic.FusionLightService.LightEffect.FadeInChange ||
                   mytype1 == (int)KeyboardDomainLogic.FusionLightService.LightEffect.BackLightingChange ||
                   mytype1 == (int)KeyboardDomainLogic.FusionLightService.LightEffect.WaveChange)
                {
                    _ledSynch = 2;
                    _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left;
                }

                if (mytype1 == (int)KeyboardDomainLogic.FusionLightService.LightEffect.BreathingSyncChange)
                {
                    _ledSynch = 2;
                }
                ///////////////////////////////////////////////////////////


                System.Console.WriteLine("---- my type ----" + mytype1.ToString());

                _timerLightbar.Start();

            }
        }

        /// <summary>
        /// Loads a profile's list position and brightness into the fields without sending anything
        /// to the hardware. A value of -1 means a custom slot: the service's current custom type
        /// picks slot 1 to 5, and any other type leaves _ledCustom unchanged.
        /// </summary>
        public void UpdateProfileEffect(int myType, int myBrightness)
        {

            _ledIndex = myType;

            _ledBrightness = myBrightness;

            OnPropertyChange("LedIndex");
            OnPropertyChange("LedBrightness");

            if (myType == -1)
            {
                if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.LightType_IONE_Custom1)
                {
                    _ledCustom = 1;
                }
                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.LightType_IONE_Custom2)
                {
                    _ledCustom = 2;
                }
                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.LightType_IONE_Custom3)
                {
                    _ledCustom = 3;
                }
                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.LightType_IONE_Custom4)
                {
                    _ledCustom = 4;
                }
                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.LightType_IONE_Custom5)
                {
                    _ledCustom = 5;
                }

                OnPropertyChange("LedCustom");
            }

            ShowHideOptionUi();
        }

        /// <summary>
        /// Maps a list position to a LightEffect value: 0 CyclingEffect, 1 RainBow, 2
        /// BreathingChange, 3 GradualChange, 4 FadeInChange, 5 BackLightingChange, 6 WaveChange, 7
        /// GroupChange, and 8 to 11 DropChange, Bonfire, BreathingSyncChange and StaticChange. Any
        /// other value, -1 included, gives CyclingEffect.
        /// </summary>
        private int convertLedIndexByUi()
        {
            int type = (int)KeyboardDomainLogic.FusionLightService.LightEffect.CyclingEffect;
            switch (_ledIndex)
            {
                case 0:
                    type = (int)KeyboardDomainLogic.FusionLightService.LightEffect.CyclingEffect;
                    break;
                case 1:
                    type = (int)KeyboardDomainLogic.FusionLightService.LightEffect.RainBow;
                    break;
                case 2:
                    type = (int)KeyboardDomainLogic.FusionLightService.LightEffect.BreathingChange;
                    break;
                case 3:
                    type = (int)KeyboardDomainLogic.FusionLightService.LightEffect.GradualChange;
                    break;
                case 4:
                    type = (int)KeyboardDomainLogic.FusionLightService.LightEffect.FadeInChange;
                    break;
                case 5:
                    type = (int)KeyboardDomainLogic.FusionLightService.LightEffect.BackLightingChange;
                    break;
                case 6:
                    type = (int)KeyboardDomainLogic.FusionLightService.LightEffect.WaveChange;
                    break;
                case 7:
                    type = (int)KeyboardDomainLogic.FusionLightService.LightEffect.GroupChange;
                    break;
                case 8:
                    type = (int)KeyboardDomainLogic.FusionLightService.LightEffect.DropChange;
                    break;
                case 9:
                    type = (int)KeyboardDomainLogic.FusionLightService.LightEffect.Bonfire;
                    break;
                case 10:
                    type = (int)KeyboardDomainLogic.FusionLightService.LightEffect.BreathingSyncChange;
                    break;
                case 11:
                    type = (int)KeyboardDomainLogic.FusionLightService.LightEffect.StaticChange;
                    break;
            }

            return type;
        }

        /// <summary>
        /// Recomputes the keyboard panels from the service's current keyboard effect. Defaults are
        /// set first, so an unlisted effect shows only the color row. The switch then picks rows:
        /// Gradual shows colors; PulseEffect colors and speed; WaveEffect direction and speed;
        /// FadeInEffect, Diffusion and CycleEffect speed; StaticChange none; AllWhiteEffect colors.
        /// </summary>
        private void ShowHideOptionUi()
        {
            System.Console.WriteLine("------ option ui --------");

            _advancedFormatZoneRgb = System.Windows.Visibility.Collapsed;
            _advancedFormatDirection = System.Windows.Visibility.Collapsed;
            _advancedFormatColors = System.Windows.Visibility.Visible;
            _advancedFormatSpeed = System.Windows.Visibility.Collapsed;
            _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;
            _advancedFormatCustom = System.Windows.Visibility.Collapsed;
            _advancedFormatColorsAllWhite = System.Windows.Visibility.Collapsed;

            _advancedFormatZoneRgb = System.Windows.Visibility.Visible;
            _advancedFormatStaticKb = System.Windows.Visibility.Visible;
            _advancedFormatCustomKb = System.Windows.Visibility.Collapsed;
            _advancedFormatProfile = System.Windows.Visibility.Visible;
            _advancedFormatBlackColor = System.Windows.Visibility.Collapsed;
            _advancedFormatColorPicker = System.Windows.Visibility.Collapsed;

            switch (KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb())
            {
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Gradual:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Visible;
                    _advancedFormatSpeed = System.Windows.Visibility.Collapsed;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.PulseEffect:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Visible;
                    _advancedFormatSpeed = System.Windows.Visibility.Visible;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;

                    _advancedFormatZoneRgb = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.WaveEffect:
                    _advancedFormatDirection = System.Windows.Visibility.Visible;
                    _advancedFormatColors = System.Windows.Visibility.Collapsed;
                    _advancedFormatSpeed = System.Windows.Visibility.Visible;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;

                    _advancedFormatZoneRgb = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.FadeInEffect:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Collapsed;
                    _advancedFormatSpeed = System.Windows.Visibility.Visible;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;

                    _advancedFormatZoneRgb = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.StaticChange:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Collapsed;
                    _advancedFormatSpeed = System.Windows.Visibility.Collapsed;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;

                    _advancedFormatZoneRgb = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Diffusion:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Collapsed;
                    _advancedFormatSpeed = System.Windows.Visibility.Visible;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;

                    _advancedFormatZoneRgb = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.CycleEffect:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Collapsed;
                    _advancedFormatSpeed = System.Windows.Visibility.Visible;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;

                    _advancedFormatZoneRgb = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.AllWhiteEffect:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Visible;
                    _advancedFormatSpeed = System.Windows.Visibility.Collapsed;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;

                    _advancedFormatZoneRgb = System.Windows.Visibility.Visible;
                    break;

            }

            OnPropertyChange("AdvancedFormatDirection");
            OnPropertyChange("AdvancedFormatColors");
            OnPropertyChange("AdvancedFormatSpeed");

            OnPropertyChange("AdvancedFormatDirectionClock");

            OnPropertyChange("AdvancedFormatCustom");

            OnPropertyChange("AdvancedFormatColorsAllWhite");

            OnPropertyChange("AdvancedFormatZoneRgb");

            this.OnPropertyChange("AdvancedFormatStaticKb");
            this.OnPropertyChange("AdvancedFormatCustomKb");
            this.OnPropertyChange("AdvancedFormatProfile");
            this.OnPropertyChange("AdvancedFormatBlackColor");

            OnPropertyChange("AdvancedFormatColorPicker");

            _advancedFormatCustom = System.Windows.Visibility.Collapsed;
            _advancedFormatCustomIone = System.Windows.Visibility.Collapsed;

            OnPropertyChange("AdvancedFormatCustom");
            OnPropertyChange("AdvancedFormatCustomIone");

            System.Console.WriteLine("--- led index ---" + _ledIndex.ToString());

            // The list position decides the zone picker and brightness slider last, replacing the
            // switch's zone choice. Below 7 the slider shows; at 7 or higher the zone picker shows
            // instead and brightness is hidden.
            if (_ledIndex < 7)
            {
                _advancedFormatZoneRgb = System.Windows.Visibility.Collapsed;
                _advancedFormatBrightness = System.Windows.Visibility.Visible;
            }
            else
            {
                _advancedFormatZoneRgb = System.Windows.Visibility.Visible;
                _advancedFormatBrightness = System.Windows.Visibility.Collapsed;
            }

            OnPropertyChange("AdvancedFormatZoneRgb");
            OnPropertyChange("AdvancedFormatBrightness");
        }

        /// <summary>
        /// Recomputes the direction, color and speed rows for a lightbar type. Nothing is reset
        /// first, so unlisted types keep whatever the rows held before. With the lightbar checked,
        /// the static area and brightness slider are shown. The color picker and zone picker are
        /// collapsed in every case.
        /// </summary>
        private void ShowHideOptionUi_Lightbar(int myTypeLightbar)
        {
            switch (myTypeLightbar)
            {
                case (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.Gradual:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Visible;
                    _advancedFormatSpeed = System.Windows.Visibility.Collapsed;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.PulseChange:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Visible;
                    _advancedFormatSpeed = System.Windows.Visibility.Visible;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.RainbowWaveLight:
                    _advancedFormatDirection = System.Windows.Visibility.Visible;
                    _advancedFormatColors = System.Windows.Visibility.Collapsed;
                    _advancedFormatSpeed = System.Windows.Visibility.Visible;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;
                    break;
                // FadeInChange and Bonfire share the speed-only layout.
                case (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.FadeInChange:
                case (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.Bonfire:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Collapsed;
                    _advancedFormatSpeed = System.Windows.Visibility.Visible;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.GradualBackLightingChange:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Visible;
                    _advancedFormatSpeed = System.Windows.Visibility.Visible;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.StaticChange:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Collapsed;
                    _advancedFormatSpeed = System.Windows.Visibility.Collapsed;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.BreathingChange:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Collapsed;
                    _advancedFormatSpeed = System.Windows.Visibility.Visible;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.GroupChange:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Collapsed;
                    _advancedFormatSpeed = System.Windows.Visibility.Visible;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.BreathingSyncChange:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Visible;
                    _advancedFormatSpeed = System.Windows.Visibility.Visible;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.MutilatingChange:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Visible;
                    _advancedFormatSpeed = System.Windows.Visibility.Visible;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.CyclingLightbarPeripherals:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Collapsed;
                    _advancedFormatSpeed = System.Windows.Visibility.Visible;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.PulseLightbarPeripherals:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Collapsed;
                    _advancedFormatSpeed = System.Windows.Visibility.Visible;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;
                    break;
                case (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.StropescopeLightbarPeripherals:
                    _advancedFormatDirection = System.Windows.Visibility.Collapsed;
                    _advancedFormatColors = System.Windows.Visibility.Collapsed;
                    _advancedFormatSpeed = System.Windows.Visibility.Visible;

                    _advancedFormatDirectionClock = System.Windows.Visibility.Collapsed;
                    break;
            }

            OnPropertyChange("AdvancedFormatDirection");
            OnPropertyChange("AdvancedFormatColors");
            OnPropertyChange("AdvancedFormatSpeed");
            OnPropertyChange("AdvancedFormatDirectionClock");

            _advancedFormatColorPicker = System.Windows.Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatColorPicker");

            if (_isCheckedLightBar)
            {
                _advancedFormatCustomKb = System.Windows.Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatCustomKb");

                _advancedFormatStaticKb = System.Windows.Visibility.Visible;
                this.OnPropertyChange("AdvancedFormatStaticKb");

                _advancedFormatBrightness = System.Windows.Visibility.Visible;
                OnPropertyChange("AdvancedFormatBrightness");

                _advancedFormatBlackColor = System.Windows.Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatBlackColor");
            }


            _advancedFormatZoneRgb = System.Windows.Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatZoneRgb");
        }

        /// <summary>
        /// Handles two request shapes. A string containing | uses only its second field: characters
        /// 4 and 5 pick the kind, and hex characters before them carry the value. The exact string
        /// checkKbLightbar restores the two checks from stored values. Any other input changes
        /// nothing.
        /// </summary>
        public string GetData(string myData)
        {
            if (myData.IndexOf("|") > -1)
            {
                //param, brightness, speed,color, colorMode
                string[] arrMyData = myData.Split(new char[] { '|' });

                // The second field needs at least six characters, or Substring throws
                // ArgumentOutOfRangeException.
                string myEffectType = arrMyData[1].Substring(4, 2);

                if (myEffectType == "01")
                {
                    //*brightness*//
                    int brightnessIone = System.Convert.ToInt32(arrMyData[1].Substring(2, 2), 16);
                    // Brightness: characters 2 and 3 are read as hex and doubled. For 001901, 19
                    // hex is 25, giving 50.
                    _ledBrightness = brightnessIone * 2;
                    OnPropertyChange("LedBrightness");
                    KeyboardDomainLogic.FusionLightService.UpdateLightBrightness(_ledBrightness);
                }
                else if (myEffectType.ToLower() == "a7")
                {
                    //*speed*//
                    int iteLightSpeed = System.Convert.ToInt32(arrMyData[1].Substring(0, 2), 16);
                    int mySpeed = 50;
                    // Speed: characters 0 and 1 are read as hex. The Fast code maps to
                    // LightSpeed.Fast, and any other value v gives 10 * (10 - v), so 3 gives 70
                    // and 10 gives 0.
                    if (iteLightSpeed == (int)KeyboardDomainLogic.FusionLightService.IteLightSpeed.Fast)
                    {
                        mySpeed = (int)KeyboardDomainLogic.FusionLightService.LightSpeed.Fast;
                    }
                    else
                    {
                        mySpeed = 10 * (10 - iteLightSpeed);
                    }
                    _ledSpeed = mySpeed;
                    OnPropertyChange("LedSpeed");
                    KeyboardDomainLogic.FusionLightService.UpdateLightSpeed(_ledSpeed);

                }
                else if (myEffectType.ToLower() == "a1")
                {
                    //*param*//
                    int type = System.Convert.ToInt32(arrMyData[1].Substring(0, 2), 16);
                    // Keyboard type to list position, without AllWhiteEffect. An unlisted type
                    // keeps the previous position, which is still applied to the service below.
                    switch (type)
                    {
                        case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Gradual:
                            _ledIndex = 3;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.PulseEffect:
                            _ledIndex = 4;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.WaveEffect:
                            _ledIndex = 5;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.FadeInEffect:
                            _ledIndex = 6;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.StaticChange:
                            _ledIndex = 0;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Diffusion:
                            _ledIndex = 1;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.CycleEffect:
                            _ledIndex = 2;
                            break;
                    }
                    OnPropertyChange("LedIndex");
                    KeyboardDomainLogic.FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);

                }
                else if (myEffectType.ToLower() == "a3")
                {
                    //*colors*//
                    int type = System.Convert.ToInt32(arrMyData[1].Substring(0, 2), 16);
                    // Color: each matched LightColor value becomes 1 to 7 in the order Red, Green,
                    // Yellow, Blue, Orange, Purple, White, and that number is then stored in
                    // FusionLightService.myColor. An unmatched value keeps the previous _ledColor.
                    switch (type)
                    {
                        case (int)KeyboardDomainLogic.FusionLightService.LightColor.Red:
                            _ledColor = 1;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightColor.Green:
                            _ledColor = 2;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightColor.Yellow:
                            _ledColor = 3;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightColor.Blue:
                            _ledColor = 4;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightColor.Orange:
                            _ledColor = 5;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightColor.Purple:
                            _ledColor = 6;
                            break;
                        case (int)KeyboardDomainLogic.FusionLightService.LightColor.White:
                            _ledColor = 7;
                            break;

                    }
                    KeyboardDomainLogic.FusionLightService.myColor = (KeyboardModel.FusionLightColor)_ledColor;
                }
            }
            ////////////////////////////////////////////////////
            else if (myData == "checkKbLightbar")
            {
                //
                // K / B 
                //
                if (KeyboardDomainLogic.RgbHelper.readCurrentDataOfRegistry("checkKb") == "1")
                {
                    // Only a stored 1 sets a check, and only the field is set. The checkbox
                    // setters' panel work, reloads and init broadcast do not run, and a check that
                    // is already set is not cleared here.
                    _isCheckedKeyboard = true;
                    OnPropertyChange("IsCheckedKeyboard");
                }

                //
                // Lightbar 
                //
                if (KeyboardDomainLogic.RgbHelper.readCurrentDataOfRegistry("checkLightbar") == "1")
                {
                    _isCheckedLightBar = true;
                    OnPropertyChange("IsCheckedLightBar");
                }

            }




            return ("test");
        }

        /// <summary>
        /// Attaches the brightness/type panel that the LedIndex and LedCustom setters, the keyboard
        /// brightness path and the startup timer sync.
        /// </summary>
        public void SetGeneralUI(BrightnessLightType_Interface myGeneralUI)
        {
            myBrightGeneral = myGeneralUI;
        }

        bool uiCultureInit = false;
        /// <summary>
        /// Replaces the list names with translated titles once; later calls return at once. The
        /// titles list needs at least 13 entries, since indexes 0, 1, 2, 8 and 12 are read. The
        /// selection is set to -1 and raised before the list is swapped, then restored to the saved
        /// position, all through the field so no effect is sent.
        /// </summary>
        public void setUICulture(List<string> titles)
        {
            if (!this.uiCultureInit) { this.uiCultureInit = true; }
            else { return; }

            int n = _ledIndex;

            _ledIndex = -1;
            OnPropertyChange("LedIndex");
            this._ledGroup.Clear();

            _ledGroup = new ObservableCollection<ucNotebook.Model.LedType>()
            {
                new ucNotebook.Model.LedType() {Name="RGB "+titles[0], PictureIcon="../Assets/Rgb/default/button_merge.png", PictureIconClick="../Assets/Rgb/click/button_merge.png", PictureIconHover="../Assets/Rgb/hover/button_merge.png" },
                new ucNotebook.Model.LedType() {Name="RGB "+titles[1], PictureIcon="../Assets/Rgb/default/button_comet.png", PictureIconClick="../Assets/Rgb/click/button_comet.png", PictureIconHover="../Assets/Rgb/hover/button_comet.png" },
                new ucNotebook.Model.LedType() {Name="RGB "+titles[2], PictureIcon="../Assets/Rgb/default/button_curtain.png", PictureIconClick="../Assets/Rgb/click/button_curtain.png", PictureIconHover="../Assets/Rgb/hover/button_curtain.png" },

                new ucNotebook.Model.LedType() {Name=titles[0], PictureIcon="../Assets/Rgb/default/button_STATIC.png", PictureIconClick="../Assets/Rgb/click/button_STATIC.png", PictureIconHover="../Assets/Rgb/hover/button_STATIC.png" },
                new ucNotebook.Model.LedType() {Name=titles[1], PictureIcon="../Assets/Rgb/default/button_PULSE.png", PictureIconClick="../Assets/Rgb/click/button_PULSE.png", PictureIconHover="../Assets/Rgb/hover/button_PULSE.png" },
                new ucNotebook.Model.LedType() {Name=titles[2], PictureIcon="../Assets/Rgb/default/button_WAVE.png", PictureIconClick="../Assets/Rgb/click/button_WAVE.png", PictureIconHover="../Assets/Rgb/hover/button_WAVE.png" },
                new ucNotebook.Model.LedType() {Name=titles[8], PictureIcon="../Assets/Rgb/default/button_CYCLE.png", PictureIconClick="../Assets/Rgb/click/button_CYCLE.png", PictureIconHover="../Assets/Rgb/hover/button_CYCLE.png" },                
                new ucNotebook.Model.LedType() {Name=titles[12], PictureIcon="../Assets/Rgb/default/button_firework.png", PictureIconClick="../Assets/Rgb/click/button_firework.png", PictureIconHover="../Assets/Rgb/hover/button_firework.png" },
            };

            OnPropertyChange("LedGroup");
            _ledIndex = n;
            OnPropertyChange("LedIndex");

            // Broadcasts ListViewRefreshUi once the translated list and restored selection are in
            // place.
            FusionEventAggregator.BroadCast(((int)ReceivedEvent.ListViewRefreshUi).ToString(), null, null);
        }

        /// <summary>
        /// Loads the current profile for callers outside the message handler. With a non-empty
        /// profileChange, it loads the profile (zone-RGB loader for Kb_Lightbar keyboards) and maps
        /// the service's light type to a CutomUi value. A custom slot becomes -1, and the result
        /// goes to UpdateProfileEffect at brightness 100. Returns false when profileChange is
        /// empty, after still switching to Add mode.
        /// </summary>
        public bool ProfileChangeEvent()
        {
            bool isSuccessed = false;
            FusionService.myProfileMode = ProfileMode.Add;

            if (FusionService.profileChange != string.Empty)
            {
                //read for profile add or load
                string id = KeyboardDomainLogic.RgbHelper.readCurrentProfileOfRegistry();
                if (id != string.Empty)
                {
                    if (KeyboardDomainLogic.FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.Kb_Lightbar)
                    {
                        KeyboardDomainLogic.Helpers.LoadProfileLightEffectZoneRgb(System.Convert.ToInt32(id)); //zone Rgb 
                    }
                    else
                    {
                        KeyboardDomainLogic.Helpers.LoadProfileLightEffect(System.Convert.ToInt32(id));  //normal loading 
                    }
                }

                // GetLightType's own value is kept when none of the cases below match.
                int type = KeyboardDomainLogic.FusionLightService.GetLightType();
                if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.GradualSync)
                {
                    type = (int)KeyboardDomainLogic.FusionController.CutomUi.Gradual; //RGB
                }
                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.PulseEffect)
                {
                    type = (int)KeyboardDomainLogic.FusionController.CutomUi.Pulse; //RGB Pulse
                }
                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.FadeInEffect)
                {
                    type = (int)KeyboardDomainLogic.FusionController.CutomUi.Wave; //RGB wave
                }
                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.ChasingEffect)
                {
                    type = (int)KeyboardDomainLogic.FusionController.CutomUi.Chasing; //Chasing
                }
                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.RainBow)
                {
                    type = (int)KeyboardDomainLogic.FusionController.CutomUi.Rainbow; //Rainbow
                }
                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.CycleEffect)
                {
                    type = (int)KeyboardDomainLogic.FusionController.CutomUi.Cycle;//Cycle
                }

                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.GroupSync)
                {
                    type = (int)KeyboardDomainLogic.FusionController.CutomUi.Steady;//Steady
                }
                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Drop)
                {
                    type = (int)KeyboardDomainLogic.FusionController.CutomUi.Stream;//Stream
                }
                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Bonfire)
                {
                    type = (int)KeyboardDomainLogic.FusionController.CutomUi.Icon;//Icon
                }
                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.BreathingSync)
                {
                    type = (int)KeyboardDomainLogic.FusionController.CutomUi.BreathingSync;//Breathing sync
                }

                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.LightType_IONE_Custom1 ||
                   KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.LightType_IONE_Custom2 ||
                   KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.LightType_IONE_Custom3 ||
                   KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.LightType_IONE_Custom4 ||
                   KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.LightType_IONE_Custom5)
                {
                    type = -1;
                }

                UpdateProfileEffect(type, 100);


                isSuccessed = true;
            }

            return isSuccessed;
        }

        /// <summary>
        /// Handles profile Import and Export. Import rebuilds the view from the imported profile,
        /// clears both checks and returns true; a failed import also returns true. Export writes
        /// both devices' type, color, brightness, speed and direction as keyboard|lightbar pairs
        /// and returns true. Any other mode returns false.
        /// </summary>
        public bool EditProfileEvent()
        {
            bool isSuccessed = false;

            if (FusionService.myProfileMode == ProfileMode.Import)
            {
                if (KeyboardDomainLogic.Helpers.ImportProfileLightEffect_Kb_Lightbar(FusionService.profileName))
                {
                    // Same position table as the constructor, written as an if chain. An unlisted
                    // type keeps _ledIndex.
                    int type = KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb();
                    if (type == (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Gradual)
                    {
                        _ledIndex = 3;
                    }
                    else if (type == (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.PulseEffect)
                    {
                        _ledIndex = 4;
                    }
                    else if (type == (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.WaveEffect)
                    {
                        _ledIndex = 5;
                    }
                    else if (type == (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.FadeInEffect)
                    {
                        _ledIndex = 6;
                    }
                    else if (type == (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.AllWhiteEffect)
                    {
                        _ledIndex = 7;
                    }
                    else if (type == (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.StaticChange)
                    {
                        _ledIndex = 0;
                    }
                    else if (type == (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Diffusion)
                    {
                        _ledIndex = 1;
                    }
                    else if (type == (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.CycleEffect)
                    {
                        _ledIndex = 2;
                    }
                    OnPropertyChange("LedIndex");

                    int mymode = (int)ReceivedEvent.ProfileChangeLoad;
                    FusionEventAggregator.BroadCast(mymode.ToString(), null, null);


                    this.ShowHideOptionUi();

                    if (KeyboardDomainLogic.FusionLightService.GetLightDirection() == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                    {
                        _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left;
                    }
                    else
                    {
                        _ledDirection = (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right;
                    }
                    OnPropertyChange("LedDirection");

                    _ledBrightness = KeyboardDomainLogic.FusionLightService.GetFusionBrightness();
                    OnPropertyChange("LedBrightness");

                    _ledSpeed = KeyboardDomainLogic.FusionLightService.GetFusionSpeed();
                    OnPropertyChange("LedSpeed");

                    // The checks are cleared through the fields, as after the other profile loads,
                    // and the shared keyboard copy follows.
                    _isCheckedLightBar = false;
                    _isCheckedKeyboard = false;
                    OnPropertyChange("IsCheckedLightBar");
                    OnPropertyChange("IsCheckedKeyboard");

                    Service.FusionService.bIsCheckedZoneRgbKb = false;


                    _advancedFormatLedLightbar = System.Windows.Visibility.Collapsed;
                    _advancedFormatLedLightbarZoneRgb = System.Windows.Visibility.Collapsed;
                    _advancedFormatLed = System.Windows.Visibility.Visible;

                    this.OnPropertyChange("AdvancedFormatLed");
                    this.OnPropertyChange("AdvancedFormatLedLightbar");
                    this.OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");


                    return true;
                }
                else
                {
                    isSuccessed = true;
                }
            }
            else if (FusionService.myProfileMode == ProfileMode.Export)
            {
                // ToString("g") gives the member name, or the number when the value is not a
                // defined member. The zone color string is added only when that name contains
                // custom, in any letter case.
                string type = ((KeyboardModel.FusionLightEffectZoneRgb)(KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb())).ToString("g");
                int color = KeyboardDomainLogic.FusionLightService.GetLightColor();
                int speed = KeyboardDomainLogic.FusionLightService.GetFusionSpeed();
                int brightness = KeyboardDomainLogic.FusionLightService.GetFusionBrightness();
                int direction = KeyboardDomainLogic.FusionLightService.GetLightDirection();

                //RGB custom
                string zoneRgb = string.Empty;
                if (type.ToLower().Contains("custom"))
                {
                    zoneRgb = KeyboardDomainLogic.Helpers.GetZoneRgbColorsSettingGen2();
                }

                // The lightbar state is read into the service first, so the lightbar type and
                // color read next are current.
                KeyboardDomainLogic.FusionLightService.GetLightBarEffect_Peripherals();
                string typeBar = ((KeyboardModel.FusionLightbarPeripheralsEffect)(KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals)).ToString("g");
                int colorBar = (int)KeyboardDomainLogic.FusionLightService.myLightbarColor;
                int speedBar = KeyboardDomainLogic.FusionLightService.GetLightbarSpeed();
                int brightnessBar = KeyboardDomainLogic.FusionLightService.GetLightbarBrightness();
                int directionBar = KeyboardDomainLogic.FusionLightService.GetLightbarDirection();
                // Each argument is a keyboard|lightbar pair. For example, a keyboard speed of 50
                // and a lightbar speed of 30 give 50|30.
                KeyboardDomainLogic.Helpers.ExportProfileXml_Kb_Lightbar(FusionService.profileName,
                type + "|" + typeBar, color + "|" + colorBar, brightness + "|" + brightnessBar, speed + "|" + speedBar, direction + "|" + directionBar, zoneRgb);

                return true;
            }
            return isSuccessed;
        }

        public bool checkProfileEditMode()
        {
            if (FusionService.myProfileMode == ProfileMode.Edit) return true;

            return false;
        }

        public void updateProfileName(string id, string name)
        {
            KeyboardDomainLogic.Helpers.UpdateProfileName(id, name);
        }


        /// <summary>
        /// Creates a profile named myTitle and saves both devices into it. WriteProfileXml returns
        /// the new id, which must be numeric for Convert.ToInt32 and is written as the current
        /// profile at the end. Keyboard brightness, speed and direction come from this class's
        /// fields, not from the service.
        /// </summary>
        public void addNewProfile(string myTitle)
        {
            string nb = KeyboardDomainLogic.Helpers.WriteProfileXml(myTitle);

            //// ///////////////zoneRgb
            string myLightType = KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb().ToString();
            int color = KeyboardDomainLogic.FusionLightService.GetLightColor();
            ////////////////////////////   

            #region [ lightbar ]
            KeyboardDomainLogic.FusionLightService.GetLightBarEffect_Peripherals();

            int type = (int)KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
            int colorbar = KeyboardDomainLogic.FusionLightService.GetLightbarColor();
            int brightbar = KeyboardDomainLogic.FusionLightService.GetLightbarBrightness();
            int speedbar = KeyboardDomainLogic.FusionLightService.GetLightbarSpeed();
            int directionbar = KeyboardDomainLogic.FusionLightService.GetLightbarDirection();
            #endregion

            string type2 = myLightType;
            string color2 = color.ToString();
            string brightness2 = _ledBrightness.ToString();            
            string speed2 = _ledSpeed.ToString();
            string direction2 = _ledDirection.ToString();

            // With a StaticChange lightbar, the lightbar half of each pair repeats the keyboard
            // values; otherwise it holds the lightbar's own. For keyboard type 5 and a static
            // lightbar, the type pair is 5|5.
            if (type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.StaticChange)
            {
                type2 = type2 + "|" + myLightType;
                color2 = color2 + "|" + color.ToString();
                brightness2 = brightness2 + "|" + _ledBrightness.ToString(); 
                speed2 = speed2 + "|" + _ledSpeed.ToString();
                direction2 = direction2 + "|" + _ledDirection.ToString();
            }
            else
            {
                type2 = type2 + "|" + type.ToString();
                color2 = color2 + "|" + colorbar.ToString();
                brightness2 = brightness2 + "|" + brightbar.ToString();
                speed2 = speed2 + "|" + speedbar.ToString();
                direction2 = direction2 + "|" + directionbar.ToString();
            }

            System.Console.WriteLine("--------my type kb light bar--------" + type2);

            string myString = string.Empty;
            // Zone colors are saved only for AllWhiteEffect; otherwise an empty string is passed.
            if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
            {
                myString = KeyboardDomainLogic.Helpers.GetZoneRgbColorsSettingGen2();
            }

            KeyboardDomainLogic.Helpers.saveCurrentProfileLightEffect_KbLightbar_Peripherals(type2, color2, brightness2, speed2, direction2, myString, System.Convert.ToInt32(nb));

            KeyboardDomainLogic.RgbHelper.writeCurrentProfile2Registry(nb);
        }

        public bool checkProfileAddMode()
        {
            if (FusionService.myProfileMode == ProfileMode.Add) return true;

            return false;
        }

        /// <summary>
        /// Applies an AI-chosen effect. Steady maps to position 3 and Grow to 2, and any other
        /// value is used as a position directly. Brightness is pushed to the service first.
        /// Position 3 then sets GradualChange, 5 sets StaticChange, and Grow resends the current
        /// keyboard type with the field speed and direction. The custom slot is cleared and the
        /// panels refreshed.
        /// </summary>
        public void UpdateAiEffect(int myType, int myBrightness)
        {
            if (myType == (int)KeyboardDomainLogic.FusionController.CutomUi.Steady) _ledIndex = 3;
            else if (myType == (int)KeyboardDomainLogic.FusionController.CutomUi.Grow) _ledIndex = 2;
            else _ledIndex = myType;

            KeyboardDomainLogic.FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
            _ledBrightness = myBrightness;
            _ledCustom = 0;

            KeyboardDomainLogic.FusionLightService.UpdateLightBrightness(_ledBrightness);
            if (_ledIndex == 3) KeyboardDomainLogic.FusionLightService.SetLightEffect((int)KeyboardDomainLogic.FusionLightService.LightEffect.GradualChange);
            else if (_ledIndex == 5) KeyboardDomainLogic.FusionLightService.SetLightEffect((int)KeyboardDomainLogic.FusionLightService.LightEffect.StaticChange);
            else if (myType == (int)KeyboardDomainLogic.FusionController.CutomUi.Steady || myType == (int)KeyboardDomainLogic.FusionController.CutomUi.Grow)
            {
                KeyboardModel.FusionLightEffectZoneRgb typeL = KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb;

                int color = KeyboardDomainLogic.FusionLightService.GetLightColor();

                KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)typeL, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, (byte)0);
            }

            OnPropertyChange("LedIndex");
            OnPropertyChange("LedCustom");
            OnPropertyChange("LedBrightness");

            this.ShowHideOptionUi();


            KeyboardDomainLogic.RgbHelper.writeCurrentFusionLightEffectType2Registry();
        }

        /// <summary>
        /// Turns AI levels into a brightness and an effect. The RandomColor value short-circuits
        /// into UpdateEffectSynchAllWave with Wave at High100. Otherwise Level0 and Level10 give
        /// Off, and Level1 to Level9 give High90 down to VeryLow10. NumberTaskHight gives Medium30,
        /// Temperature Medium67 and DISK High100. Any other value is used as the brightness itself.
        /// </summary>
        public void AiBoostKeyboardLedControl(int aiBrightness, int aiType)
        {
            if (aiBrightness == (int)KeyboardDomainLogic.FusionController.AiOption.RandomColor)
            {
                //Auto color
                this.UpdateEffectSynchAllWave((int)KeyboardDomainLogic.FusionController.CutomUi.Wave,
                    (int)KeyboardDomainLogic.FusionLightService.LightBrightness.High100);

                return;
            }

            int myBrightness = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.High100;

            System.Console.WriteLine("------- my YE --------",
              ((int)KeyboardDomainLogic.FusionController.myYE).ToString());

            switch (aiBrightness)
            {
                case (int)KeyboardDomainLogic.FusionController.AiBrightness.Level0:
                    myBrightness = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.Off;
                    break;
                case (int)KeyboardDomainLogic.FusionController.AiBrightness.Level1:
                    myBrightness = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.High90;
                    break;
                case (int)KeyboardDomainLogic.FusionController.AiBrightness.Level2:
                    myBrightness = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.High80;
                    break;
                case (int)KeyboardDomainLogic.FusionController.AiBrightness.Level3:
                    myBrightness = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.Medium70;
                    break;
                case (int)KeyboardDomainLogic.FusionController.AiBrightness.Level4:
                    myBrightness = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.Medium60;
                    break;
                case (int)KeyboardDomainLogic.FusionController.AiBrightness.Level5:
                    myBrightness = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.Medium50;
                    break;
                case (int)KeyboardDomainLogic.FusionController.AiBrightness.Level6:
                    myBrightness = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.Low40;
                    break;
                case (int)KeyboardDomainLogic.FusionController.AiBrightness.Level7:
                    myBrightness = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.Low30;
                    break;
                case (int)KeyboardDomainLogic.FusionController.AiBrightness.Level8:
                    myBrightness = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.VeryLow20;
                    break;
                case (int)KeyboardDomainLogic.FusionController.AiBrightness.Level9:
                    myBrightness = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.VeryLow10;
                    break;
                case (int)KeyboardDomainLogic.FusionController.AiBrightness.Level10:
                    myBrightness = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.Off;
                    break;

                case ((int)KeyboardDomainLogic.FusionController.AiBrightness.NumberTaskHight):
                    myBrightness = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.Medium30;
                    break;
                case ((int)KeyboardDomainLogic.FusionController.AiBrightness.Temperature):
                    myBrightness = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.Medium67;
                    break;
                case ((int)KeyboardDomainLogic.FusionController.AiBrightness.DISK):
                    myBrightness = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.High100;
                    break;
                default:
                    myBrightness = aiBrightness;
                    break;
            }

            // aiType picks the effect. Steady also sets the direction to Right. rgb sets white for
            // the keyboard and lightbar and RGB 255,255,255. Grow sets orange with RGB 255,66,0.
            // Any other aiType leaves type 0.
            int type = 0;
            switch (aiType)
            {
                case (int)KeyboardDomainLogic.FusionController.AiOption.Steady:
                    type = (int)KeyboardDomainLogic.FusionController.CutomUi.Steady;
                    KeyboardDomainLogic.FusionLightService.myIoneDirection = KeyboardModel.IoneDirection.Right;
                    break;
                case (int)KeyboardDomainLogic.FusionController.AiOption.rgb:
                    type = (int)KeyboardDomainLogic.FusionController.CutomUi.Gradual;
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardDomainLogic.FusionLightService.LightColor.White);
                    KeyboardDomainLogic.FusionLightService.myLightbarColor = KeyboardModel.FusionLightColor.White;
                    KeyboardDomainLogic.FusionLightService.myRed = 255;
                    KeyboardDomainLogic.FusionLightService.myGreen = 255;
                    KeyboardDomainLogic.FusionLightService.myBlue = 255;
                    break;
                case (int)KeyboardDomainLogic.FusionController.AiOption.Grow:
                    type = (int)KeyboardDomainLogic.FusionController.CutomUi.Gradual;
                    KeyboardDomainLogic.FusionLightService.UpdateLightColor((int)KeyboardDomainLogic.FusionLightService.LightColor.Orange);
                    KeyboardDomainLogic.FusionLightService.myRed = 255;
                    KeyboardDomainLogic.FusionLightService.myGreen = 66;
                    KeyboardDomainLogic.FusionLightService.myBlue = 0;
                    break;
            }

            this.UpdateAiEffect(type, myBrightness);

        }

        /// <summary>
        /// Applies a wave-style effect to all zones. On the ITE chipset, brightness becomes a zone
        /// level: Off stays Off, up to Medium30 gives 24, up to Medium67 gives 32, and higher
        /// values give 50. With a lightbar, both devices get WaveEffect in sync and the level is
        /// not used. Without one, Gradual paints zones 1 to 3 white, and Wave paints them red,
        /// green and blue. Other chipsets go through UpdateIoneLightType.
        /// </summary>
        public void UpdateEffectSynchAllWave(int myType, int myBrightness)
        {
            _ledIndex = myType;
            _ledBrightness = myBrightness;
            _ledCustom = 0;

            if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.ITE)
            {
                //set 50 for ULT 
                int brightLevel = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.Off;
                if (_ledBrightness == (int)KeyboardDomainLogic.FusionLightService.LightBrightness.Off)
                {
                    brightLevel = (int)KeyboardDomainLogic.FusionLightService.LightBrightness.Off;
                }
                else if (_ledBrightness <= (int)KeyboardDomainLogic.FusionLightService.LightBrightness.Medium30)
                {
                    brightLevel = 24;
                }
                else if (_ledBrightness <= (int)KeyboardDomainLogic.FusionLightService.LightBrightness.Medium67)
                {
                    brightLevel = 32;
                }
                else
                {
                    brightLevel = 50;
                }

                //lightbar
                if (KeyboardDomainLogic.FusionController.ExistLightBar())
                {
                    // _ledIndex takes the numeric value of LightEffectZoneRgb.StaticChange here.
                    // Both commands use fixed bytes: speed 50, brightness 100, color 1, direction
                    // 1, sync 2.
                    _ledIndex = (int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.StaticChange;
                    KeyboardDomainLogic.FusionLightService.UpdateLightBrightness(_ledBrightness);
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.WaveEffect, (byte)50, (byte)100, (byte)1, (byte)1, (byte)2);//set in sync
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_100((byte)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.WaveEffect, (byte)50, (byte)100, (byte)1, (byte)1, (byte)2);//set in sync
                }
                else if (myType == (int)KeyboardDomainLogic.FusionController.CutomUi.Gradual)
                {
                    KeyboardDomainLogic.FusionLightService.SetZoneColors(1, 255, 255, 255, brightLevel);
                    KeyboardDomainLogic.FusionLightService.SetZoneColors(2, 255, 255, 255, brightLevel);
                    KeyboardDomainLogic.FusionLightService.SetZoneColors(3, 255, 255, 255, brightLevel);
                }
                else if (myType == (int)KeyboardDomainLogic.FusionController.CutomUi.Wave)
                {
                    KeyboardDomainLogic.FusionLightService.SetZoneColors(1, 255, 0, 0, brightLevel);
                    KeyboardDomainLogic.FusionLightService.SetZoneColors(2, 0, 255, 0, brightLevel);
                    KeyboardDomainLogic.FusionLightService.SetZoneColors(3, 0, 0, 255, brightLevel);
                }
            }
            else
            {
                KeyboardDomainLogic.FusionController.UpdateIoneLightType(_ledIndex);
                KeyboardDomainLogic.FusionController.changeLightEffect_Details((byte)0, "effectName");
            }

            OnPropertyChange("LedIndex");
            OnPropertyChange("LedCustom");
            OnPropertyChange("LedBrightness");
            this.ShowHideOptionUi();
            KeyboardDomainLogic.RgbHelper.writeCurrentFusionLightEffectType2Registry();
        }

        //////////////////synch 
        public void beforeSynch()
        {
            //idone 
            KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();

            // Before a sync, after the keyboard settings are saved, the list position is kept, or
            // -1 plus the slot number for a custom slot. The lightbar type, color, speed,
            // brightness and direction are then copied from the service for afterSynch.
            if (_ledIndex > -1)
            {
                beforeSynchLedIndex = _ledIndex;
            }
            else
            {
                beforeSynchLedIndex = -1;
                beforeSynchLedCustomIndex = _ledCustom;
            }

            beforeSynchLightbarLedType = KeyboardDomainLogic.FusionLightService.GetLightbarType_Peripherals();
            beforeSynchLightbarLedColor = KeyboardDomainLogic.FusionLightService.GetLightbarColor();
            beforeSynchLightbarLedSpeed = KeyboardDomainLogic.FusionLightService.GetLightbarSpeed();
            BeforeSynchLightbarLedBrightness = KeyboardDomainLogic.FusionLightService.GetLightbarBrightness();
            BeforeSynchLightbarDirection = KeyboardDomainLogic.FusionLightService.GetLightbarDirection();
        }

        /// <summary>
        /// Restores the state saved by beforeSynch. With a saved list position, the effect and its
        /// saved settings are reloaded, and a matching keyboard/lightbar effect pair may be
        /// re-synced; the lightbar type and color are then put back and the lightbar resent. With a
        /// custom slot, only _ledCustom is restored, without a raise.
        /// </summary>
        public void afterSynch()
        {
            if (beforeSynchLedIndex > -1)
            {
                //idone 
                _ledIndex = beforeSynchLedIndex;

                // With a static lightbar saved, the position is not reapplied here; the branches
                // below replace it.
                if (beforeSynchLightbarLedType != (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.StaticChange)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
                }
                                
                KeyboardDomainLogic.RgbHelper.readFusionLightEffectOfRegistry( KeyboardDomainLogic.RgbHelper.getCurrentLightEffectZoneRgb());

                _ledDirection = KeyboardDomainLogic.FusionLightService.GetLightDirection() - 1;
                OnPropertyChange("LedDirection");

                _ledSpeed = KeyboardDomainLogic.FusionLightService.GetFusionSpeed();
                OnPropertyChange("LedSpeed");

                _ledBrightness = KeyboardDomainLogic.FusionLightService.GetFusionBrightness();
                OnPropertyChange("LedBrightness");

                #region [ For about synch from other keyboard ]
                // Forced sync: a static lightbar switches the keyboard to the GroupEffect value,
                // and brightness is zeroed until the restore below. Without the force flag, a
                // static lightbar moves the keyboard to position 7.
                if (Service.FusionService.isForceAfterSynch)
                {
                    if (beforeSynchLightbarLedType == (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.StaticChange)
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb((int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.GroupEffect);
                    }

                    KeyboardDomainLogic.FusionLightService.UpdateLightBrightness(0);
                }
                else
                {
                    if (beforeSynchLightbarLedType == (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.StaticChange)
                    {
                        _ledIndex = 7;
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
                    }
                }

                //al white 
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                {
                    //RGB
                    Service.FusionService.myZoneRed = 0;
                    Service.FusionService.myZoneGreen = 255;
                    Service.FusionService.myZoneBlue = 0;

                    KeyboardDomainLogic.FusionLightService.SetZoneColorsGen2((int)KeyboardDomainLogic.FusionLightService.ZoneRgb.Left, 50);
                    KeyboardDomainLogic.FusionLightService.SetZoneColorsGen2((int)KeyboardDomainLogic.FusionLightService.ZoneRgb.Center, 50);
                    KeyboardDomainLogic.FusionLightService.SetZoneColorsGen2((int)KeyboardDomainLogic.FusionLightService.ZoneRgb.Right, 50);
                }
                #endregion
                else
                {
                    // Pairs: CyclingEffect with CyclingLightbarPeripherals gives CycleEffect or
                    // PulseEffect; BreathingChange with RainbowWaveLight gives RainBow or
                    // PulseEffect; the GroupChange pair gives GroupEffect or Gradual; FadeInChange
                    // gives Diffusion or Gradual; StaticChange gives StaticChange or Gradual. The
                    // first effect needs the keyboard speed to equal the saved lightbar speed and
                    // sets doKbLightbarSync; the second is the fallback. The saved position is
                    // compared with LightEffect values directly.
                    if (beforeSynchLedIndex == (int)KeyboardDomainLogic.FusionLightService.LightEffect.CyclingEffect && beforeSynchLightbarLedType == (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.CyclingLightbarPeripherals)
                    {
                        if (this._ledSpeed == this.beforeSynchLightbarLedSpeed)
                        {
                            KeyboardDomainLogic.FusionLightService.ChangeLightEffectByRegistryZoneRgb_synch((int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.CycleEffect);
                            this.doKbLightbarSync = true;
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.ChangeLightEffectByRegistryZoneRgb_synch((int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.PulseEffect);
                        }

                    }
                    else if (beforeSynchLedIndex == (int)KeyboardDomainLogic.FusionLightService.LightEffect.BreathingChange && beforeSynchLightbarLedType == (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.RainbowWaveLight)
                    {
                        if (this._ledSpeed == this.beforeSynchLightbarLedSpeed)
                        {
                            KeyboardDomainLogic.FusionLightService.ChangeLightEffectByRegistryZoneRgb_synch((int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.RainBow);
                            this.doKbLightbarSync = true;
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.ChangeLightEffectByRegistryZoneRgb_synch((int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.PulseEffect);
                        }
                    }
                    else if (beforeSynchLedIndex == (int)KeyboardDomainLogic.FusionLightService.LightEffect.GroupChange && beforeSynchLightbarLedType == (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.GroupChange)
                    {
                        if (this._ledSpeed == this.beforeSynchLightbarLedSpeed)
                        {
                            KeyboardDomainLogic.FusionLightService.ChangeLightEffectByRegistryZoneRgb_synch((int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.GroupEffect);
                            this.doKbLightbarSync = true;
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.ChangeLightEffectByRegistryZoneRgb_synch((int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Gradual);
                        }
                    }
                    else if (beforeSynchLedIndex == (int)KeyboardDomainLogic.FusionLightService.LightEffect.FadeInChange && beforeSynchLightbarLedType == (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.FadeInChange)
                    {
                        if (this._ledSpeed == this.beforeSynchLightbarLedSpeed)
                        {
                            KeyboardDomainLogic.FusionLightService.ChangeLightEffectByRegistryZoneRgb_synch((int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Diffusion);
                            this.doKbLightbarSync = true;
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.ChangeLightEffectByRegistryZoneRgb_synch((int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Gradual);
                        }
                    }
                    else if (beforeSynchLedIndex == (int)KeyboardDomainLogic.FusionLightService.LightEffect.StaticChange && beforeSynchLightbarLedType == (int)KeyboardDomainLogic.FusionLightService.LightbarPeripheralsEffect.StaticChange)
                    {
                        if (this._ledSpeed == this.beforeSynchLightbarLedSpeed)
                        {
                            KeyboardDomainLogic.FusionLightService.ChangeLightEffectByRegistryZoneRgb_synch((int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.StaticChange);
                            this.doKbLightbarSync = true;
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.ChangeLightEffectByRegistryZoneRgb_synch((int)KeyboardDomainLogic.FusionLightService.LightEffectZoneRgb.Gradual);
                        }
                    }
                    else
                    {
                        #region [ idone ]
                        // No pair matched: the saved keyboard effect is reapplied as stored.
                        KeyboardDomainLogic.FusionLightService.ChangeLightEffectByRegistryZoneRgb();
                        #endregion
                    }

                }

                #region [ For about synch from other keyboard ]
                // The forced sync is finished: the flag is cleared and brightness returns to the
                // reloaded value.
                if (Service.FusionService.isForceAfterSynch)
                {
                    Service.FusionService.isForceAfterSynch = false;
                    // Restore  
                    KeyboardDomainLogic.FusionLightService.UpdateLightBrightness(_ledBrightness);
                }
                #endregion


                KeyboardDomainLogic.RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();

                OnPropertyChange("LedIndex");

                //idone type
                KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals = (KeyboardModel.FusionLightbarPeripheralsEffect)beforeSynchLightbarLedType;
                // The saved lightbar type and color go back into the service before either resend
                // below.
                KeyboardDomainLogic.FusionLightService.myLightbarColor = (KeyboardModel.FusionLightColor)beforeSynchLightbarLedColor;

                // A pending pair sync is consumed here in sync mode with byte 2; otherwise the
                // lightbar is resent after a pause. The type was restored just above, so the
                // captured old type equals the saved one.
                if (this.doKbLightbarSync)
                {
                    this.doKbLightbarSync = false;

                    KeyboardModel.FusionLightbarPeripheralsEffect oldLightbarType = KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
                    KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals = (KeyboardModel.FusionLightbarPeripheralsEffect)this.beforeSynchLightbarLedType;
                    KeyboardDomainLogic.FusionLightService.myLightbarColor = (KeyboardModel.FusionLightColor)beforeSynchLightbarLedColor;

                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)oldLightbarType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)KeyboardDomainLogic.FusionLightService.myLightbarColor, (byte)_ledDirection, (byte)2);
                }
                else
                {
                    doSynchLightbarAfter();
                }
            }
            else
            {
                _ledCustom = beforeSynchLedCustomIndex;
            }
        }

        /// <summary>
        /// Blocks the calling thread for 300 ms, then resends the current lightbar effect by
        /// doLightbar's rules: swap only for PulseChange, refresh byte 0.
        /// </summary>
        private void doSynchLightbarAfter()
        {
            System.Threading.Thread.Sleep((int)300);

            int type = (int)KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
            int color = KeyboardDomainLogic.FusionLightService.GetLightbarColor();

            if (type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.PulseChange)
            {
                if (_ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Left)
                {
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Right, (byte)0);
                }
                else if (_ledDirection == (int)KeyboardDomainLogic.FusionLightService.IoneDirection.Right)
                {
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)KeyboardDomainLogic.FusionLightService.IoneDirection.Left, (byte)0);
                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, (byte)0);
                }
            }
            else
            {

                KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, (byte)0);
            }
        }

        /// <summary>
        /// Forwards a zone color straight to the service without touching any field of this class.
        /// </summary>
        public void setSynchZoneColor(int myZone, int myRed, int myGreen, int myBlue, int myBrightLevel)
        {
            KeyboardDomainLogic.FusionLightService.SetZoneColors(myZone, myRed, myGreen, myBlue, myBrightLevel);
        }

        public void setNewCustomColor(string myRgbNew)
        {
        }

        /// <summary>
        /// Saves the current state into the selected profile. Nothing happens when there is no
        /// current profile id or while the edit-name panel is visible. Keyboard brightness and
        /// direction come from the service and speed from _ledSpeed. The lightbar half comes from
        /// the service, or repeats the field values when the lightbar type is StaticChange, so
        /// keyboard brightness 80 with _ledBrightness 60 gives 80|60.
        /// </summary>
        private void updateProfileXml()
        {           
            string nb = KeyboardDomainLogic.RgbHelper.readCurrentProfileOfRegistry();

            if (nb != string.Empty)
            {
                if (_advancedFormatEditProfile == System.Windows.Visibility.Visible)
                {
                    return;
                }

                string myLightType = KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb().ToString();
                int color = KeyboardDomainLogic.FusionLightService.GetLightColor();

                #region [ lightbar ]
                // The lightbar state is read into the service before its type, color, brightness,
                // speed and direction are taken.
                KeyboardDomainLogic.FusionLightService.GetLightBarEffect_Peripherals();

                int type = (int)KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals;
                int colorbar = KeyboardDomainLogic.FusionLightService.GetLightbarColor();
                int brightbar = KeyboardDomainLogic.FusionLightService.GetLightbarBrightness();
                int speedbar = KeyboardDomainLogic.FusionLightService.GetLightbarSpeed();
                int directionbar = KeyboardDomainLogic.FusionLightService.GetLightbarDirection();
                #endregion

                string type2 = myLightType;
                string color2 = color.ToString();
                // Here the keyboard brightness and direction are read from the service, whereas
                // addNewProfile uses the fields.
                string brightness2 = KeyboardDomainLogic.FusionLightService.GetFusionBrightness().ToString();
                string speed2 = _ledSpeed.ToString();
                string direction2 = KeyboardDomainLogic.FusionLightService.GetLightDirection().ToString();

                if (type == (int)KeyboardModel.FusionLightbarPeripheralsEffect.StaticChange)
                {
                    type2 = type2 + "|" + myLightType;
                    color2 = color2 + "|" + color.ToString();
                    brightness2 = brightness2 + "|" + _ledBrightness.ToString(); 
                    speed2 = speed2 + "|" + _ledSpeed.ToString();
                    direction2 = direction2 + "|" + _ledDirection.ToString();
                }
                else
                {
                    type2 = type2 + "|" + type.ToString();
                    color2 = color2 + "|" + colorbar.ToString();
                    brightness2 = brightness2 + "|" + brightbar.ToString();
                    speed2 = speed2 + "|" + speedbar.ToString();
                    direction2 = direction2 + "|" + directionbar.ToString();
                }

                string myString = string.Empty;
                if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.AllWhiteEffect)
                {
                    myString = KeyboardDomainLogic.Helpers.GetZoneRgbColorsSettingGen2();
                }

                KeyboardDomainLogic.Helpers.saveCurrentProfileLightEffect_KbLightbar_Peripherals(type2, color2, brightness2, speed2, direction2, myString, System.Convert.ToInt32(nb));
            }
        }

        #endregion

        #region [ Behavior ]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Property names are passed as strings, so each must match a property name exactly or
        /// bound controls will not refresh.
        /// </summary>
        public void OnPropertyChange(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }

}
