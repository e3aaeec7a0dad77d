/*
 * Backs a WPF RGB lighting page as the Ione implementation of IRgbViewModel. It exposes a list of
 * sixteen effect buttons, brightness, speed and direction values, eight fixed-color commands and a
 * set of Visibility flags that show or hide option panels. Data moves through static state:
 * FusionController calls and FusionLightService fields such as myIoneLightType, myIoneBrightness
 * and myRed carry each value, and RgbHelper.writeFusionLightEffect2RegistryIone is called after
 * each user change. The constructor loads the current state straight into backing fields, so
 * loading sends nothing back, while a change of LedIndex applies the new effect, reloads its
 * settings and recomputes the visible panels.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using ucNotebook.Global;
using ucNotebook.Model;
using ucNotebook.Service;
using ucNotebook.Views;
using KeyboardDomainLogic;
using KeyboardModel;

namespace ucNotebook.ViewModels
{
    /// <summary>
    /// Change notification goes through OnPropertyChange with hand-written property names, so
    /// renaming a property without renaming its string leaves bindings to it without updates and no
    /// error is reported.
    /// </summary>
    public class RgbPageViewModel_Ione : INotifyPropertyChanged, IRgbViewModel
    {
        /// <summary>
        /// Effect entries for the view's list. LedIndex reaches FusionController only as a plain
        /// number, so the position of an entry, not its Name, decides what is selected, and
        /// reordering entries changes that mapping.
        /// </summary>
        private ObservableCollection<LedType> _ledGroup = new ObservableCollection<LedType>();
        public ObservableCollection<LedType> LedGroup
        {
            get { return _ledGroup; }
            // Replaces the whole collection and notifies. The constructor fills the backing field
            // directly instead.
            set
            {
                _ledGroup = value;
                OnPropertyChange("LedGroup");
            }
        }

        private int _ledIndex;
        public int LedIndex
        {
            set
            {
                // Assigning the current value does nothing, so reselecting the active effect does
                // not reapply it or reload its settings.
                if (_ledIndex != value)
                {
                    _ledIndex = value;
                    OnPropertyChange("LedIndex");
                    // changeLedType reads _ledIndex, so it has to run after the field has been
                    // updated and the view notified.
                    changeLedType();
                }
            }
            get
            {
                return _ledIndex;
            }
        }

        private int _ledBrightness;
        public int LedBrightness
        {
            set
            {
                // Unchanged values return early, so dragging back to the same number causes no
                // controller call and no RgbHelper write.
                if (_ledBrightness != value)
                {
                    _ledBrightness = value;
                    OnPropertyChange("LedBrightness");
                    // The new value goes to FusionController before RgbHelper's write runs. Both
                    // steps happen on every real change, so a slider that changes in many small
                    // steps triggers one pair of calls per step.
                    FusionController.SetNewIoneBrightness(_ledBrightness);
                    RgbHelper.writeFusionLightEffect2RegistryIone();
                }
            }
            get
            {
                return _ledBrightness;
            }
        }

        private int _ledSpeed;
        public int LedSpeed
        {
            set
            {
                // Same pattern as LedBrightness: store, notify, update the controller, then call
                // RgbHelper's write, and only when the value differs.
                if (_ledSpeed != value)
                {
                    _ledSpeed = value;
                    OnPropertyChange("LedSpeed");
                    FusionController.UpdateSpeedValue(_ledSpeed);
                    RgbHelper.writeFusionLightEffect2RegistryIone();
                }
            }
            get
            {
                return _ledSpeed;
            }
        }

        private int _ledDirection;
        public int LedDirection
        {
            set
            {
                if (_ledDirection != value)
                {
                    // Held as an int. The constructor and changeLedType fill it by casting
                    // FusionLightService.myIoneDirection, so the numbers here match that value's
                    // underlying integers.
                    _ledDirection = value;
                    OnPropertyChange("LedDirection");
                    FusionController.setNewDirection(_ledDirection);
                    RgbHelper.writeFusionLightEffect2RegistryIone();
                }
            }
            get
            {
                return _ledDirection;
            }
        }

        /// <summary>
        /// Each Visibility property below follows one pattern: the setter assigns and raises
        /// PropertyChanged only when the value differs, and none of them calls FusionController or
        /// RgbHelper.
        /// </summary>
        private Visibility _advancedFormatKbVE;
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

        /// <summary>
        /// Like most flags in this class, this field is written only by the constructor. Later it
        /// changes only through an outside call to the setter.
        /// </summary>
        private Visibility _advancedFormatKbVF;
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

        private Visibility _advancedFormatCustomKb;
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

        private Visibility _advancedFormatColorPicker;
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

        private Visibility _advancedFormatLedLightbar;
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

        private Visibility _advancedFormatLedLightbarZoneRgb;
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

        private Visibility _advancedFormatKbVFZoneX5;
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

        /// <summary>
        /// ShowHideOptionUi forces this field to Collapsed on every run without going through the
        /// setter, which overrides any value an outside caller has set.
        /// </summary>
        private Visibility _advancedFormatZoneRgb;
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

        /// <summary>
        /// Starts Visible in the constructor. Nothing else in this class changes it.
        /// </summary>
        private Visibility _advancedFormatLed;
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

        private Visibility _advancedFormatEditProfile;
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

        private Visibility _advancedFormatCustom;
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

        /// <summary>
        /// Set by ShowHideOptionUi from the current light type. It is Visible only for types 2, 11,
        /// 13 and 17.
        /// </summary>
        private Visibility _advancedFormatDirection;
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

        /// <summary>
        /// The constructor never assigns this field, so it starts at the enum default,
        /// Visibility.Visible, until ShowHideOptionUi first sets it.
        /// </summary>
        private Visibility _advancedFormatColors;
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

        /// <summary>
        /// ShowHideOptionUi hides speed only for type 0. Types 1 through 17 show it.
        /// </summary>
        private Visibility _advancedFormatSpeed;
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

        /// <summary>
        /// ShowHideOptionUi shows this panel only for types 9 and 15. Types 16 and 17 leave it as
        /// the previous type left it.
        /// </summary>
        private Visibility _advancedFormatDirectionClock;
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

        private Visibility _advancedFormatColorsAllWhite;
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

        private Visibility _advancedFormatX5LX7LVFLightbar;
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
        /// Each command wraps one of the fixed-color methods below and is created once in the
        /// constructor. The private setters keep the view from replacing them.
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
        /// myFront is not used by this constructor. Construction reads the current lighting state
        /// from FusionController but does not write anything back.
        /// </summary>
        public RgbPageViewModel_Ione(IGetSetData myFront)
        {
            // Sixteen entries, indices 0 to 15. Each entry carries three image paths, for the
            // normal, click and hover states of its button.
            _ledGroup = new ObservableCollection<LedType>
            {
                new LedType() { Name = "Static",   PictureIcon ="../Assets/Rgb/default/button_STATIC.png", PictureIconClick="../Assets/Rgb/click/button_STATIC.png", PictureIconHover="../Assets/Rgb/hover/button_STATIC.png" },
                new LedType() { Name = "Pulse",    PictureIcon="../Assets/Rgb/default/button_PULSE.png",  PictureIconClick="../Assets/Rgb/click/button_PULSE.png", PictureIconHover="../Assets/Rgb/hover/button_PULSE.png" },
                new LedType() { Name = "Flow",     PictureIcon="../Assets/Rgb/default/button_WAVE.png",  PictureIconClick="../Assets/Rgb/click/button_WAVE.png", PictureIconHover="../Assets/Rgb/hover/button_WAVE.png" },
                new LedType() { Name = "Firework", PictureIcon="../Assets/Rgb/default/button_firework.png",  PictureIconClick="../Assets/Rgb/click/button_firework.png", PictureIconHover="../Assets/Rgb/hover/button_firework.png" },
                new LedType() { Name = "Ripple",   PictureIcon="../Assets/Rgb/default/button_ripple.png",  PictureIconClick="../Assets/Rgb/click/button_ripple-2.png", PictureIconHover="../Assets/Rgb/hover/button_ripple.png" },
                new LedType() { Name = "Rain",     PictureIcon="../Assets/Rgb/default/button_rain.png",  PictureIconClick="../Assets/Rgb/click/button_rain.png", PictureIconHover="../Assets/Rgb/hover/button_rain.png" },
                new LedType() { Name = "Cycle",    PictureIcon="../Assets/Rgb/default/button_CYCLE.png",  PictureIconClick="../Assets/Rgb/click/button_CYCLE.png", PictureIconHover="../Assets/Rgb/hover/button_CYCLE.png" },
                new LedType() { Name = "Reactive", PictureIcon="../Assets/Rgb/default/button_reactive.png",  PictureIconClick="../Assets/Rgb/click/button_reactive-2.png", PictureIconHover="../Assets/Rgb/hover/button_reactive.png" },
                new LedType() { Name = "Radial",   PictureIcon="../Assets/Rgb/default/button_radial.png",  PictureIconClick="../Assets/Rgb/click/button_radial.png", PictureIconHover="../Assets/Rgb/hover/button_radial.png" },
                new LedType() { Name = "Spiral",   PictureIcon="../Assets/Rgb/default/button_spiral.png",  PictureIconClick="../Assets/Rgb/click/button_spiral.png", PictureIconHover="../Assets/Rgb/hover/button_spiral.png" },
                new LedType() { Name = "Star",     PictureIcon="../Assets/Rgb/default/button_spiral.png",  PictureIconClick="../Assets/Rgb/click/button_spiral.png", PictureIconHover="../Assets/Rgb/hover/button_spiral.png" },
                new LedType() { Name = "Cross",    PictureIcon="../Assets/Rgb/default/button_cross.png",  PictureIconClick="../Assets/Rgb/click/button_cross.png", PictureIconHover="../Assets/Rgb/hover/button_cross.png" },
                new LedType() { Name = "Helix",    PictureIcon="../Assets/Rgb/default/button_helix.png",  PictureIconClick="../Assets/Rgb/click/button_helix.png", PictureIconHover="../Assets/Rgb/hover/button_helix.png" },
                new LedType() { Name = "Bloom",    PictureIcon="../Assets/Rgb/default/button_bloom.png",  PictureIconClick="../Assets/Rgb/click/button_bloom.png", PictureIconHover="../Assets/Rgb/hover/button_bloom.png" },
                new LedType() { Name = "Merge",    PictureIcon="../Assets/Rgb/default/button_merge.png",  PictureIconClick="../Assets/Rgb/click/button_merge.png", PictureIconHover="../Assets/Rgb/hover/button_merge.png" },
                new LedType() { Name = "Crash",    PictureIcon="../Assets/Rgb/default/button_crash.png",  PictureIconClick="../Assets/Rgb/click/button_crash.png", PictureIconHover="../Assets/Rgb/hover/button_crash.png" },
            };

            RedColorCommand = new RelayCommand(SetRedColor);
            GreenColorCommand = new RelayCommand(SetGreenColor);
            BlueColorCommand = new RelayCommand(SetBlueColor);
            OrangeColorCommand = new RelayCommand(SetOrangeColor);
            YellowColorCommand = new RelayCommand(SetYellowColor);
            PurpleColorCommand = new RelayCommand(SetPurpleColor);
            WhiteColorCommand = new RelayCommand(SetWhiteColor);
            BlackColorCommand = new RelayCommand(SetBlackColor);

            // Initial panel layout: KbVE and Led are shown and every other listed flag is
            // collapsed. AdvancedFormatColors is not in this list and keeps its enum default.
            _advancedFormatKbVE = Visibility.Visible;
            _advancedFormatKbVF = Visibility.Collapsed;
            _advancedFormatCustomKb = Visibility.Collapsed;
            _advancedFormatColorPicker = Visibility.Collapsed;
            _advancedFormatLedLightbar = Visibility.Collapsed;
            _advancedFormatLedLightbarZoneRgb = Visibility.Collapsed;
            _advancedFormatKbVFZoneX5 = Visibility.Collapsed;
            _advancedFormatZoneRgb = Visibility.Collapsed;
            _advancedFormatLed = Visibility.Visible;
            _advancedFormatEditProfile = Visibility.Collapsed;
            _advancedFormatCustom = Visibility.Collapsed;
            _advancedFormatDirection = Visibility.Collapsed;
            _advancedFormatSpeed = Visibility.Collapsed;
            _advancedFormatDirectionClock = Visibility.Collapsed;
            _advancedFormatColorsAllWhite = Visibility.Collapsed;
            _advancedFormatX5LX7LVFLightbar = Visibility.Collapsed;

            OnPropertyChange("AdvancedFormatKbVE");
            OnPropertyChange("AdvancedFormatKbVF");
            OnPropertyChange("AdvancedFormatCustomKb");
            OnPropertyChange("AdvancedFormatColorPicker");
            OnPropertyChange("AdvancedFormatLedLightbar");
            OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
            OnPropertyChange("AdvancedFormatKbVFZoneX5");
            OnPropertyChange("AdvancedFormatZoneRgb");
            OnPropertyChange("AdvancedFormatLed");
            OnPropertyChange("AdvancedFormatEditProfile");
            OnPropertyChange("AdvancedFormatCustom");
            OnPropertyChange("AdvancedFormatDirection");
            OnPropertyChange("AdvancedFormatSpeed");
            OnPropertyChange("AdvancedFormatDirectionClock");
            OnPropertyChange("AdvancedFormatColorsAllWhite");
            OnPropertyChange("AdvancedFormatX5LX7LVFLightbar");

            // Each query call comes before the FusionLightService field that is read after it, and
            // the reads rely on that order. For example, GetLightType runs before myIoneLightType
            // is cast into _ledIndex.
            FusionController.GetIoneProfileInfo();
            FusionController.GetLightType();
            // Writing the backing field instead of LedIndex keeps changeLedType from running, so
            // constructing the view model does not reselect the effect on the controller.
            _ledIndex = (int)FusionLightService.myIoneLightType;
            FusionController.GetRGBcolor();
            FusionController.GetBrightnessValue();
            FusionController.GetSpeedValue();
            FusionController.GetDirectionModeValue();
            // Backing fields again, so the setters' FusionController and RgbHelper calls do not
            // fire while the saved values load.
            _ledBrightness = FusionLightService.myIoneBrightness;
            _ledSpeed = FusionLightService.myIoneSpeed;
            _ledDirection = (int)FusionLightService.myIoneDirection;
            // For light types 0 through 18, each case assigns the same number already stored
            // above, and default keeps that value, so _ledIndex ends equal to the cast light type
            // whatever it is; type 7 leaves 7, and type 25 leaves 25.
            switch ((int)FusionLightService.myIoneLightType)
            {
                case 0:
                    _ledIndex = 0;
                    break;
                case 1:
                    _ledIndex = 1;
                    break;
                case 2:
                    _ledIndex = 2;
                    break;
                case 3:
                    _ledIndex = 3;
                    break;
                case 4:
                    _ledIndex = 4;
                    break;
                case 5:
                    _ledIndex = 5;
                    break;
                case 6:
                    _ledIndex = 6;
                    break;
                case 7:
                    _ledIndex = 7;
                    break;
                case 8:
                    _ledIndex = 8;
                    break;
                case 9:
                    _ledIndex = 9;
                    break;
                case 10:
                    _ledIndex = 10;
                    break;
                case 11:
                    _ledIndex = 11;
                    break;
                case 12:
                    _ledIndex = 12;
                    break;
                case 13:
                    _ledIndex = 13;
                    break;
                case 14:
                    _ledIndex = 14;
                    break;
                case 15:
                    _ledIndex = 15;
                    break;
                case 16:
                    _ledIndex = 16;
                    break;
                case 17:
                    _ledIndex = 17;
                    break;
                case 18:
                    _ledIndex = 18;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Applies the effect at _ledIndex and pulls that effect's stored brightness, speed and
        /// direction back into the view. The device-side part is skipped for negative indices and
        /// for the AU6616 chipset, but ShowHideOptionUi runs in every case.
        /// </summary>
        private void changeLedType()
        {
            if (_ledIndex > -1 && FusionController.myChipSet != FusionController.ChipSet.AU6616)
            {
                // The effect is selected from the list index first. RgbHelper then reads the
                // stored settings for the effect that getCurrentLightEffectIone reports, and
                // changeLightEffect_Details is called after that read.
                FusionController.UpdateIoneLightTypeByListView(_ledIndex);
                RgbHelper.readFusionLightEffectOfRegistryIone(RgbHelper.getCurrentLightEffectIone());
                FusionController.changeLightEffect_Details(0, "effectName");
                // The backing fields are assigned and notified by hand because the setters would
                // send each reloaded value straight back to FusionController and call RgbHelper's
                // write three more times.
                _ledBrightness = FusionLightService.myIoneBrightness;
                OnPropertyChange("LedBrightness");
                _ledSpeed = FusionLightService.myIoneSpeed;
                OnPropertyChange("LedSpeed");
                _ledDirection = (int)FusionLightService.myIoneDirection;
                OnPropertyChange("LedDirection");
                // Only the rotation type gets this extra notification. For every other type the
                // three notifications above are all that is raised.
                if (FusionLightService.myIoneLightType == IoneLightType.rotation)
                {
                    OnPropertyChange("LedDirectionClock");
                }
            }
            // Because this call sits outside the guard, the panels are refreshed from
            // myIoneLightType even when no effect was applied, such as with a negative index or on
            // AU6616.
            ShowHideOptionUi();
        }
        /// <summary>
        /// Each color method writes a fixed RGB triple into FusionLightService, then calls
        /// UpdateIoneLightType and changeLightEffect_Details, then calls RgbHelper's write. The
        /// triple is set before the update calls run. The view model keeps no color of its own, so
        /// the shared FusionLightService values are the only copy.
        /// </summary>
        private void SetRedColor()
        {
            FusionLightService.myRed = 255;
            FusionLightService.myGreen = 0;
            FusionLightService.myBlue = 0;
            // The current _ledIndex is passed unchanged, so the effect is reapplied with the same
            // index and only the color differs.
            FusionController.UpdateIoneLightType(_ledIndex);
            FusionController.changeLightEffect_Details(0, "effectName");
            RgbHelper.writeFusionLightEffect2RegistryIone();
        }
        private void SetGreenColor()
        {
            // Pure green, 0/255/0, sent with the same sequence as SetRedColor.
            FusionLightService.myRed = 0;
            FusionLightService.myGreen = 255;
            FusionLightService.myBlue = 0;
            FusionController.UpdateIoneLightType(_ledIndex);
            FusionController.changeLightEffect_Details(0, "effectName");
            RgbHelper.writeFusionLightEffect2RegistryIone();
        }
        private void SetBlueColor()
        {
            // Pure blue, 0/0/255, sent with the same sequence as SetRedColor.
            FusionLightService.myRed = 0;
            FusionLightService.myGreen = 0;
            FusionLightService.myBlue = 255;
            FusionController.UpdateIoneLightType(_ledIndex);
            FusionController.changeLightEffect_Details(0, "effectName");
            RgbHelper.writeFusionLightEffect2RegistryIone();
        }
        private void SetOrangeColor()
        {
            // Orange is full red with green at 66 and no blue.
            FusionLightService.myRed = 255;
            FusionLightService.myGreen = 66;
            FusionLightService.myBlue = 0;
            FusionController.UpdateIoneLightType(_ledIndex);
            FusionController.changeLightEffect_Details(0, "effectName");
            RgbHelper.writeFusionLightEffect2RegistryIone();
        }
        private void SetYellowColor()
        {
            // This yellow is 255/159/0, not full red plus full green.
            FusionLightService.myRed = 255;
            FusionLightService.myGreen = 159;
            FusionLightService.myBlue = 0;
            FusionController.UpdateIoneLightType(_ledIndex);
            FusionController.changeLightEffect_Details(0, "effectName");
            RgbHelper.writeFusionLightEffect2RegistryIone();
        }
        private void SetPurpleColor()
        {
            // Purple is 191/0/255: full blue with red at 191.
            FusionLightService.myRed = 191;
            FusionLightService.myGreen = 0;
            FusionLightService.myBlue = 255;
            FusionController.UpdateIoneLightType(_ledIndex);
            FusionController.changeLightEffect_Details(0, "effectName");
            RgbHelper.writeFusionLightEffect2RegistryIone();
        }
        private void SetWhiteColor()
        {
            // All three channels at 255.
            FusionLightService.myRed = 255;
            FusionLightService.myGreen = 255;
            FusionLightService.myBlue = 255;
            FusionController.UpdateIoneLightType(_ledIndex);
            FusionController.changeLightEffect_Details(0, "effectName");
            RgbHelper.writeFusionLightEffect2RegistryIone();
        }
        private void SetBlackColor()
        {
            // All channels at 0. This passes through the same update and write calls as any other
            // color, with no separate off path in this class.
            FusionLightService.myRed = 0;
            FusionLightService.myGreen = 0;
            FusionLightService.myBlue = 0;
            FusionController.UpdateIoneLightType(_ledIndex);
            FusionController.changeLightEffect_Details(0, "effectName");
            RgbHelper.writeFusionLightEffect2RegistryIone();
        }
        /// <summary>
        /// Picks the option panels from FusionLightService.myIoneLightType, not from _ledIndex, and
        /// then notifies the view. Zone RGB is collapsed first on every run.
        /// </summary>
        private void ShowHideOptionUi()
        {
            _advancedFormatZoneRgb = Visibility.Collapsed;
            // On AU6616 the switch is skipped, so the direction, colors, speed and clock flags
            // keep whatever values they held before.
            if (FusionController.myChipSet != FusionController.ChipSet.AU6616)
            {
                // Types outside 0 to 17 match no case and also leave those four flags unchanged.
                // As an example, type 2 shows direction and speed and hides colors and clock,
                // while type 6 shows only speed.
                switch ((int)FusionLightService.myIoneLightType)
                {
                    case 0:
                        // static
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Collapsed;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 1:
                        // breath
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 2:
                        // wave
                        _advancedFormatDirection = Visibility.Visible;
                        _advancedFormatColors = Visibility.Collapsed;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 3:
                        // firework
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 4:
                        // ripple
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 5:
                        // rain
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 6:
                        // cycle
                        _advancedFormatDirection = Visibility.Collapsed;
                        // Colors are hidden here and for types 2, 14 and 15. Every other handled
                        // type shows them.
                        _advancedFormatColors = Visibility.Collapsed;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 7:
                        // reactive
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 8:
                        // radial
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 9:
                        // spiral
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        // Clock direction is shown only here and for type 15.
                        _advancedFormatDirectionClock = Visibility.Visible;
                        break;
                    case 10:
                        // star
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 11:
                        // cross
                        _advancedFormatDirection = Visibility.Visible;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 12:
                        // helix
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 13:
                        // bloom
                        _advancedFormatDirection = Visibility.Visible;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 14:
                        // Merge
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Collapsed;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 15:
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Collapsed;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Visible;
                        break;
                    // Cases 16 and 17 do not touch _advancedFormatDirectionClock, so it keeps the
                    // previous type's value; going from type 15 to 16 leaves the clock panel
                    // visible.
                    case 16:
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        break;
                    case 17:
                        _advancedFormatDirection = Visibility.Visible;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        break;
                }
            }
            // These notifications are raised on every run, whether or not a value changed, so
            // bound panels re-read their flags each time. The list also includes flags this method
            // does not assign.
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
        /// The IRgbViewModel members from here on have no behavior in this class: GetData returns
        /// an empty string whatever it is given, the Boolean checks return false, and the rest do
        /// nothing.
        /// </summary>
        public String GetData(String myData)
        {
            return String.Empty;
        }
        /// <summary>
        /// titles is ignored, so culture changes sent through this method do not reach this page's
        /// text.
        /// </summary>
        public void setUICulture(List<String> titles)
        {
        }
        public void SetGeneralUI(BrightnessLightType_Interface myGeneralUI)
        {
            // no-op
        }
        /// <summary>
        /// Profile changes are reported as not handled, because this class keeps no profiles.
        /// </summary>
        public Boolean ProfileChangeEvent()
        {
            return false;
        }
        public Boolean EditProfileEvent()
        {
            return false;
        }
        public Boolean checkProfileEditMode()
        {
            return false;
        }
        public void updateProfileName(String id, String name)
        {
            // no-op
        }
        public void addNewProfile(String myTitle)
        {
            // no-op
        }
        /// <summary>
        /// Add mode and edit mode are never reported as active, so callers that branch on these
        /// checks take their not-editing path.
        /// </summary>
        public Boolean checkProfileAddMode()
        {
            return false;
        }
        public void AiBoostKeyboardLedControl(int aiBrightness, int aiType)
        {
            // no-op
        }
        /// <summary>
        /// The synch hooks and setSynchZoneColor ignore their input, so synchronized zone colors do
        /// not reach the device through this class.
        /// </summary>
        public void beforeSynch()
        {
            // no-op
        }
        public void afterSynch()
        {
            // no-op
        }
        public void setSynchZoneColor(int myZone, int myRed, int myGreen, int myBlue, int myBrightLevel)
        {
            // no-op
        }
        /// <summary>
        /// The color string is ignored; only the eight fixed-color commands change the color from
        /// this view model.
        /// </summary>
        public void setNewCustomColor(String myRgbNew)
        {
            // no-op
        }

        /// <summary>
        /// Raised only through OnPropertyChange, which both the setters and the internal methods
        /// use.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name when at least one handler is attached, and
        /// does nothing otherwise. Names are plain strings and are not checked against real
        /// properties.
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
