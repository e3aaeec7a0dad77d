using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ucNotebook.Global;
using KeyboardDomainLogic;
using Helpers = KeyboardDomainLogic.Helpers;
using ucNotebook.Service;
using System.Windows;
using System.Windows.Input;
using Control = System.Windows.Controls.Control;

namespace ucNotebook.ViewModels
{
    /// <summary>
    /// RGB View Model
    /// </summary>
    public class RgbPageViewModel : INotifyPropertyChanged, IRgbViewModel
    {
        /// <summary>
        /// Items bound as the effect list. An item's position in this collection is the value held
        /// in LedIndex, so the order built in the constructor and in setUICulture has to stay in
        /// step with the position switches elsewhere in the class. The initializer leaves an empty
        /// list when no keyboard is found.
        /// </summary>
        private ObservableCollection<Model.LedType> _ledGroup = new ObservableCollection<Model.LedType>();
        bool isInit=true;
        /// <summary>
        /// Front-view callback. It receives the query "ListBoxLostFocus" after the LedIndex setter
        /// applies a change and at the end of most color handlers.
        /// </summary>
        private IGetSetData myFontView;
        /// <summary>
        /// Selected position in LedGroup. The value -1 means no list item is selected, which the
        /// class uses while a custom key layout (LedCustom 1 to 5) is active. changeLedType skips
        /// its device work for -1, and convertLedIndexByUi turns -1 into its default of 1.
        /// </summary>
        int _ledIndex = 0;
        /// <summary>
        /// Color code sent as the color byte to SetLightEffect_100 and to the lightbar tick. It is
        /// refreshed from FusionLightService.GetLightColor in changeLedType and in the brightness
        /// and speed setters, or set by a color handler when both checkboxes are on.
        /// </summary>
        int _ledColor = 1;
        /// <summary>
        /// True once a keyboard controller was found or initialised. changeLedType and
        /// changeLedTypeCustom call FusionController.InitKeyboard again while it is false.
        /// </summary>
        bool isExistKeyboard = false;
        /// <summary>
        /// 0 means no custom layout, and 1 to 5 pick one. On ChipSet.Ite8910 the value maps to
        /// light type 51 + n - 1 (custom 1 → 51, custom 5 → 55); on the other chipset it maps to 18
        /// - n + 1 (custom 1 → 18, custom 5 → 14).
        /// </summary>
        int _ledCustom = 0;
        /// <summary>
        /// Brightness on the page's 0–100 scale. Zone keyboards convert it to the steps 0, 24, 32
        /// and 50 when writing, and back to 0, 30, 67 and 100 when reading. Zone-color writes pass
        /// half of it, so 100 becomes level 50.
        /// </summary>
        private int _ledBrightness;
        private int _ledSpeed;
        /// <summary>
        /// Zero-based direction. On ChipSet.Ite8910 the device value is one higher (page 0 is
        /// stored as 1); on the other chipset the value is passed unchanged.
        /// </summary>
        private int _ledDirection;
        /// <summary>
        /// Two-state rotation direction, 0 or 1. When read back, device direction 1 or 3 becomes 0
        /// and any other value becomes 1. When written on ChipSet.Ite8910, 0 is sent as 1 and 1 as
        /// 2.
        /// </summary>
        private int _ledDirectionClock;
        /// <summary>
        /// Bound to the profile-name text box. OnMessageReceived sets this flag and _isFocusText
        /// true through their fields when an edit request arrives, so the box takes focus with its
        /// text selected.
        /// </summary>
        private bool _isSelectText;
        private bool _isFocusText;
        /// <summary>
        /// Name typed in the profile editor. SetProfileOk reads its Length, so it has to be filled
        /// before the OK command runs, by the edit message, the export message or the binding.
        /// </summary>
        private string _editProfileName;
        /// <summary>
        /// The lightbar and keyboard checkboxes. Their combination decides which LED panels are
        /// shown and where setters send a change: to the keyboard alone, to the lightbar alone
        /// through a broadcast or the timer, or to both with sync type 2.
        /// </summary>
        private bool _isCheckedLightBar = false;
        private bool _isCheckedKeyboard = false;
        /// <summary>
        /// One-shot delay for lightbar writes. The constructor sets a one-second interval and
        /// attaches OnTickLightbar, which stops the timer before writing, so a start leads to a
        /// single delayed lightbar update.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timerLightbar = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Guards the RgbViewModel_InitLightbar broadcast so it goes out only on the first change
        /// of IsCheckedLightBar.
        /// </summary>
        bool isInitLightbar = false;
        /// <summary>
        /// Selection saved by beforeSynch and restored by afterSynch. A value of -1 here means
        /// afterSynch restores the custom layout number held in beforeSynchLedCustomIndex instead.
        /// </summary>
        private int beforeSynchLedIndex = -1;
        private int beforeSynchLedCustomIndex = -1;

        /// <summary>
        /// Backing fields for the AdvancedFormat* visibility properties. Most methods here write
        /// these fields directly and then call OnPropertyChange themselves. A field change
        /// therefore reaches the view only when that notification follows it.
        /// </summary>
        private System.Windows.Visibility _advancedFormatDirection;
        private System.Windows.Visibility _advancedFormatColors;
        private System.Windows.Visibility _advancedFormatSpeed;
        private System.Windows.Visibility _advancedFormatCustomIone;
        private System.Windows.Visibility _advancedFormatDirectionClock;
        private System.Windows.Visibility _advancedFormatCustom;
        private System.Windows.Visibility _advancedFormatColorsAllWhite;
        private System.Windows.Visibility _advancedFormatZoneRgb;
        private System.Windows.Visibility _advancedFormatStaticKb;
        private System.Windows.Visibility _advancedFormatCustomKb;
        private System.Windows.Visibility _advancedFormatProfile;
        private System.Windows.Visibility _advancedFormatBlackColor;
        private System.Windows.Visibility _advancedFormatBrightness;
        /// <summary>
        /// Profile-name editor panel. It is collapsed at construction, shown by the edit message,
        /// and hidden again by OK or Cancel. updateProfileXml does not save while it is visible.
        /// </summary>
        private System.Windows.Visibility _advancedFormatEditProfile;
        private System.Windows.Visibility _advancedFormatColorPicker;
        private System.Windows.Visibility _advancedFormatLed;
        private System.Windows.Visibility _advancedFormatLedLightbar;
        /// <summary>
        /// The VE and VF keyboard pictures are alternatives. The constructor shows exactly one of
        /// them, chosen from the BIOS model name.
        /// </summary>
        private System.Windows.Visibility _advancedFormatKbVE;
        private System.Windows.Visibility _advancedFormatKbVF;
        /// <summary>
        /// Layout pictures for the custom-key editor. On ChipSet.Ite8910 the constructor shows one
        /// of the three, chosen from getVeKeyMatrixType.
        /// </summary>
        private System.Windows.Visibility _advancedFormatCustomKb_uk;
        private System.Windows.Visibility _advancedFormatCustomKb_us;
        private System.Windows.Visibility _advancedFormatCustomKb_jp;
        /// <summary>
        /// Visible when FusionController.ExistLightBar reports a lightbar at construction.
        /// </summary>
        private System.Windows.Visibility _advancedFormatExistLightBar;
        private System.Windows.Visibility _advancedFormatLedLightbarZoneRgb;
        private System.Windows.Visibility _advancedFormatKbVFZoneX5;
        private System.Windows.Visibility _advancedFormatX5LX7LVFLightbar;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="myFront">front view data interface</param>
        public RgbPageViewModel(IGetSetData myFront)
        {
            // With a controller of either kind already there, the keyboard counts as found only if
            // one answers. Otherwise the keyboard is initialised here.
            myFontView = myFront;
            // The controller references are static on FusionController. A view model created after
            // another one therefore reuses the existing controller and only asks whether it still
            // answers.
            if (FusionController.myIteKeyBoard == null && FusionController.myIoneKeyBoard == null)
            {
                if (FusionController.InitKeyboard() == true)
                {
                    isExistKeyboard = true;
                }
            }
            else
            {
                isExistKeyboard = FusionController.ExistIteOrIoneKeyboard();
            }
            if (isExistKeyboard == false)
            {
                Console.WriteLine("---- rgb viewmodel : check keyboard fail ! ----");
            }
            if (isExistKeyboard == true)
            {
                // The effect list depends on the chipset and the keyboard variant. Each list's
                // order is what the device-type switches further down and changeLedType rely on
                // when they turn a list position into an effect.
                if (FusionController.myChipSet == FusionController.ChipSet.Ite8910)
                {
                    // The WE variant offers one static entry. The effect read-back, message
                    // subscription and panel setup further down are all skipped for it.
                    if (FusionController.myYE == FusionController.YEKeyboard.WE)
                    {
                        localAllWhie = true;
                        Console.WriteLine("---- rgb viewmodel : exist keyboard ! 3----");
                        _ledGroup = new ObservableCollection<Model.LedType>()
                        {
                            new Model.LedType { Name="Static",  PictureIcon="../Assets/Rgb/default/button_STATIC.png", PictureIconClick="../Assets/Rgb/click/button_STATIC.png",PictureIconHover="../Assets/Rgb/hover/button_STATIC.png" }
                        };
                    }
                    else if (FusionController.myYE == FusionController.YEKeyboard.XE)
                    {
                        // XE with a lightbar gets eight entries, with the three fixed presets
                        // first. Static therefore sits at position 3 and Custom at 7, and the zone
                        // type switch in the read-back assumes this order.
                        if (KeyboardDomainLogic.FusionController.ExistLightBar() == true)
                        {
                            Console.WriteLine("---- zone rgb --- light var -----");
                            bZoneRgbLightBar = true;
                            _ledGroup = new ObservableCollection<Model.LedType>()
                            {
                                new Model.LedType { Name="Sunset",  PictureIcon="../Assets/Rgb/default/button_merge.png", PictureIconClick="../Assets/Rgb/click/button_merge.png" ,PictureIconHover="../Assets/Rgb/hover/button_merge.png"},
                                new Model.LedType { Name="Sunset 2",  PictureIcon="../Assets/Rgb/default/button_merge.png", PictureIconClick="../Assets/Rgb/click/button_merge.png" ,PictureIconHover="../Assets/Rgb/hover/button_merge.png"},
                                new Model.LedType { Name="Sunset 3",  PictureIcon="../Assets/Rgb/default/button_merge.png", PictureIconClick="../Assets/Rgb/click/button_merge.png" ,PictureIconHover="../Assets/Rgb/hover/button_merge.png"},
                                new Model.LedType { Name="Static",  PictureIcon="../Assets/Rgb/default/button_STATIC.png", PictureIconClick="../Assets/Rgb/click/button_STATIC.png" ,PictureIconHover="../Assets/Rgb/hover/button_STATIC.png"},
                                new Model.LedType { Name="Pulse",  PictureIcon="../Assets/Rgb/default/button_PULSE.png", PictureIconClick="../Assets/Rgb/click/button_PULSE.png" ,PictureIconHover="../Assets/Rgb/hover/button_PULSE.png"},
                                new Model.LedType { Name="Rainbow Wave",  PictureIcon="../Assets/Rgb/default/button_WAVE.png", PictureIconClick="../Assets/Rgb/click/button_WAVE.png" ,PictureIconHover="../Assets/Rgb/hover/button_WAVE.png"},
                                new Model.LedType { Name="Cycle",  PictureIcon="../Assets/Rgb/default/button_CYCLE.png", PictureIconClick="../Assets/Rgb/click/button_CYCLE.png" ,PictureIconHover="../Assets/Rgb/hover/button_CYCLE.png"},
                                new Model.LedType { Name="Custom",  PictureIcon="../Assets/Rgb/default/button_firework.png", PictureIconClick="../Assets/Rgb/click/button_firework.png" ,PictureIconHover="../Assets/Rgb/hover/button_firework.png"}
                            };
                        }
                        else
                        {
                            Console.WriteLine("---- zone rgb only -----");
                            // XE without a lightbar offers only Static. Its brightness is read
                            // from the zone registers instead of from an effect.
                            _ledGroup = new ObservableCollection<Model.LedType>()
                            {
                                new Model.LedType { Name="Static",  PictureIcon="../Assets/Rgb/default/button_STATIC.png", PictureIconClick="../Assets/Rgb/click/button_STATIC.png",PictureIconHover="../Assets/Rgb/hover/button_STATIC.png" }
                            };
                        }
                    }
                    else
                    {
                        // The remaining ChipSet.Ite8910 variants get twelve entries. Positions
                        // 0–11 are what the light-type switch in the read-back produces and what
                        // convertLedIndexByUi turns back into effect values.
                        _ledGroup = new ObservableCollection<Model.LedType>()
                        {
                            new Model.LedType { Name="Static",  PictureIcon="../Assets/Rgb/default/button_STATIC.png", PictureIconClick="../Assets/Rgb/click/button_STATIC.png",PictureIconHover="../Assets/Rgb/hover/button_STATIC.png" },
                            new Model.LedType { Name="Pulse",  PictureIcon="../Assets/Rgb/default/button_PULSE.png", PictureIconClick="../Assets/Rgb/click/button_PULSE.png" ,PictureIconHover="../Assets/Rgb/hover/button_PULSE.png"},
                            new Model.LedType { Name="Rainbow Wave",  PictureIcon="../Assets/Rgb/default/button_WAVE.png", PictureIconClick="../Assets/Rgb/click/button_WAVE.png" ,PictureIconHover="../Assets/Rgb/hover/button_WAVE.png"},
                            new Model.LedType { Name="Reactive",  PictureIcon="../Assets/Rgb/default/button_reactive.png", PictureIconClick="../Assets/Rgb/click/button_reactive-2.png" ,PictureIconHover="../Assets/Rgb/hover/button_bloom.png"},
                            new Model.LedType { Name="Marquee",  PictureIcon="../Assets/Rgb/default/button_marquee.png", PictureIconClick="../Assets/Rgb/click/button_marquee.png" ,PictureIconHover="../Assets/Rgb/hover/button_marquee.png"},
                            new Model.LedType { Name="Circle",  PictureIcon="../Assets/Rgb/default/button_circle.png", PictureIconClick="../Assets/Rgb/click/button_circle.png" ,PictureIconHover="../Assets/Rgb/hover/button_circle.png"},
                            new Model.LedType { Name="Rainbow",  PictureIcon="../Assets/Rgb/default/button_rainbow.png", PictureIconClick="../Assets/Rgb/click/button_rainbow.png" ,PictureIconHover="../Assets/Rgb/hover/button_rainbow.png"},
                            new Model.LedType { Name="Ripple",  PictureIcon="../Assets/Rgb/default/button_ripple.png", PictureIconClick="../Assets/Rgb/click/button_ripple-2.png" ,PictureIconHover="../Assets/Rgb/hover/button_bloom.png"},
                            new Model.LedType { Name="Cycle",  PictureIcon="../Assets/Rgb/default/button_CYCLE.png", PictureIconClick="../Assets/Rgb/click/button_CYCLE.png" ,PictureIconHover="../Assets/Rgb/hover/button_CYCLE.png"},
                            new Model.LedType { Name="Droplet",  PictureIcon="../Assets/Rgb/default/button_droplet.png", PictureIconClick="../Assets/Rgb/click/button_droplet.png" ,PictureIconHover="../Assets/Rgb/hover/DROPLET_BN_02.png"},
                            new Model.LedType { Name="Hedge",  PictureIcon="../Assets/Rgb/default/button_hedge.png", PictureIconClick="../Assets/Rgb/click/button_hedge.png" ,PictureIconHover="../Assets/Rgb/hover/button_hedge.png"},
                            new Model.LedType { Name="Spiral",  PictureIcon="../Assets/Rgb/default/button_spiral.png", PictureIconClick="../Assets/Rgb/click/button_spiral.png" ,PictureIconHover="../Assets/Rgb/hover/button_spiral.png"}
                        };
                    }
                }
                else
                {
                    // The other chipset gets sixteen entries. Here a position equals
                    // (int)FusionLightService.myIoneLightType, because the read-back assigns that
                    // value straight to _ledIndex.
                    _ledGroup = new ObservableCollection<Model.LedType>()
                    {
                        new Model.LedType { Name="Static",  PictureIcon="../Assets/Rgb/default/button_STATIC.png", PictureIconClick="../Assets/Rgb/click/button_STATIC.png",PictureIconHover="../Assets/Rgb/hover/button_STATIC.png" },
                        new Model.LedType { Name="Pulse",  PictureIcon="../Assets/Rgb/default/button_PULSE.png", PictureIconClick="../Assets/Rgb/click/button_PULSE.png" ,PictureIconHover="../Assets/Rgb/hover/button_PULSE.png"},
                        new Model.LedType { Name="Flow",  PictureIcon="../Assets/Rgb/default/button_WAVE.png", PictureIconClick="../Assets/Rgb/click/button_WAVE.png" ,PictureIconHover="../Assets/Rgb/hover/button_WAVE.png"},
                        new Model.LedType { Name="Firework",  PictureIcon="../Assets/Rgb/default/button_firework.png", PictureIconClick="../Assets/Rgb/click/button_firework.png" ,PictureIconHover="../Assets/Rgb/hover/button_firework.png"},
                        new Model.LedType { Name="Ripple",  PictureIcon="../Assets/Rgb/default/button_ripple.png", PictureIconClick="../Assets/Rgb/click/button_ripple-2.png" ,PictureIconHover="../Assets/Rgb/hover/button_ripple.png"},
                        new Model.LedType { Name="Rain",  PictureIcon="../Assets/Rgb/default/button_rain.png", PictureIconClick="../Assets/Rgb/click/button_rain.png" ,PictureIconHover="../Assets/Rgb/hover/button_rain.png"},
                        new Model.LedType { Name="Cycle",  PictureIcon="../Assets/Rgb/default/button_CYCLE.png", PictureIconClick="../Assets/Rgb/click/button_CYCLE.png" ,PictureIconHover="../Assets/Rgb/hover/button_CYCLE.png"},
                        new Model.LedType { Name="Reactive",  PictureIcon="../Assets/Rgb/default/button_reactive.png", PictureIconClick="../Assets/Rgb/click/button_reactive-2.png" ,PictureIconHover="../Assets/Rgb/hover/button_reactive.png"},
                        new Model.LedType { Name="Radial",  PictureIcon="../Assets/Rgb/default/button_radial.png", PictureIconClick="../Assets/Rgb/click/button_radial.png" ,PictureIconHover="../Assets/Rgb/hover/button_radial.png"},
                        new Model.LedType { Name="Spiral",  PictureIcon="../Assets/Rgb/default/button_spiral.png", PictureIconClick="../Assets/Rgb/click/button_spiral.png" ,PictureIconHover="../Assets/Rgb/hover/button_spiral.png"},
                        new Model.LedType { Name="Star",  PictureIcon="../Assets/Rgb/default/button_spiral.png", PictureIconClick="../Assets/Rgb/click/button_spiral.png" ,PictureIconHover="../Assets/Rgb/hover/button_spiral.png"},
                        new Model.LedType { Name="Cross",  PictureIcon="../Assets/Rgb/default/button_cross.png", PictureIconClick="../Assets/Rgb/click/button_cross.png" ,PictureIconHover="../Assets/Rgb/hover/button_cross.png"},
                        new Model.LedType { Name="Helix",  PictureIcon="../Assets/Rgb/default/button_helix.png", PictureIconClick="../Assets/Rgb/click/button_helix.png" ,PictureIconHover="../Assets/Rgb/hover/button_helix.png"},
                        new Model.LedType { Name="Bloom",  PictureIcon="../Assets/Rgb/default/button_bloom.png", PictureIconClick="../Assets/Rgb/click/button_bloom.png" ,PictureIconHover="../Assets/Rgb/hover/button_bloom.png"},
                        new Model.LedType { Name="Merge",  PictureIcon="../Assets/Rgb/default/button_merge.png", PictureIconClick="../Assets/Rgb/click/button_merge.png" ,PictureIconHover="../Assets/Rgb/hover/button_merge.png"},
                        new Model.LedType { Name="Crash",  PictureIcon="../Assets/Rgb/default/button_crash.png", PictureIconClick="../Assets/Rgb/click/button_crash.png" ,PictureIconHover="../Assets/Rgb/hover/button_crash.png"}
                    };
                }
            }

            // The commands are created whether or not a keyboard was found, so every binding has a
            // target. Each one wraps one private handler further down.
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

            // Everything from here to the end of the constructor is skipped for the WE variant.
            // That includes the device read-back, the message subscription, the timer setup and
            // the visibility initialisation.
            if (FusionController.myYE != FusionController.YEKeyboard.WE)
            {
                if (isExistKeyboard == true)
                {
                    if (FusionController.myChipSet == FusionController.ChipSet.Ite8910)
                    {
                        if (FusionController.myYE == FusionController.YEKeyboard.XE)
                        {
                            // XE with a zone lightbar reads the zone effect. XE without a lightbar
                            // reads its color and brightness from the zone registers instead.
                            if (bZoneRgbLightBar == true)
                            {
                                FusionLightService.GetLightEffectZoneRgb();
                                // The zone light type is turned into a list position: device types
                                // 1–4 become positions 3–6, and types 5–7 become the three leading
                                // presets at 0–2. For example, type 5 selects position 0. Types
                                // outside 1–7 leave _ledIndex at 0.
                                int lightType = FusionLightService.GetLightTypeZoneRgb();
                                switch (lightType)
                                {
                                    case 1:
                                        _ledIndex = 3;
                                        break;
                                    case 2:
                                        _ledIndex = 4;
                                        break;
                                    case 3:
                                        _ledIndex = 5;
                                        break;
                                    case 4:
                                        _ledIndex = 6;
                                        break;
                                    case 5:
                                        _ledIndex = 0;
                                        break;
                                    case 6:
                                        _ledIndex = 1;
                                        break;
                                    case 7:
                                        _ledIndex = 2;
                                        break;
                                }
                                // Integer division drops the last digit, so the brightness lands
                                // on a multiple of ten: 57 / 10 * 10 gives 50.
                                _ledBrightness = FusionLightService.GetFusionBrightness() / 10 * 10;
                                _ledSpeed = FusionLightService.GetFusionSpeed();
                            }
                            else
                            {
                                // Zone-only keyboards hide the other-chipset custom panel and
                                // request zone 1's color. The values are read after a 65 ms pause
                                // on the constructing thread. Positions 3, 4 and 5 go to
                                // FusionService's red, green and blue fields.
                                _advancedFormatCustomIone = Visibility.Collapsed;
                                FusionLightService.GetZoneColor(1);
                                System.Threading.Thread.Sleep(65);
                                ucNotebook.Service.FusionService.myZoneRed = FusionLightService.GetZoneRgbValue(3);
                                ucNotebook.Service.FusionService.myZoneGreen = FusionLightService.GetZoneRgbValue(4);
                                ucNotebook.Service.FusionService.myZoneBlue = FusionLightService.GetZoneRgbValue(5);
                                // Position 6 is the zone level, mapped onto the page scale: 0 → 0,
                                // 1–24 → 30, 25–32 → 67, anything higher → 100. This is the
                                // inverse of the LedBrightness setter's mapping, so 24 → 30 → 24
                                // round-trips.
                                int myZoneBrigh = FusionLightService.GetZoneRgbValue(6);
                                if (myZoneBrigh == 0)
                                {
                                    _ledBrightness = 0;
                                }
                                else if (myZoneBrigh <= 24)
                                {
                                    _ledBrightness = 30;
                                }
                                else if (myZoneBrigh <= 32)
                                {
                                    _ledBrightness = 67;
                                }
                                else
                                {
                                    _ledBrightness = 100;
                                }
                            }
                        }
                        else
                        {
                            // Other ChipSet.Ite8910 variants map device light types 1–5 to
                            // positions 0–4, then 11 → 5, 9 → 6, 6 → 7, 8 → 8, 10 → 9, 12 → 10 and
                            // 13 → 11. A type outside this set leaves _ledIndex at 0 unless the
                            // custom check further down overrides it.
                            FusionLightService.GetLightEffect();
                            int lightType = FusionLightService.GetLightType();
                            switch (lightType)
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
                            _ledBrightness = FusionLightService.GetFusionBrightness() / 10 * 10;
                            _ledSpeed = FusionLightService.GetFusionSpeed();
                            // The device direction is one-based, and the page keeps it zero-based,
                            // so device 1 becomes 0.
                            _ledDirection = FusionLightService.GetLightDirection() - 1;
                            // Type 13 is the one ShowHideOptionUi gives a clock-direction control.
                            // Device direction 1 or 3 maps to 0, and any other value maps to 1.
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
                            _advancedFormatCustomIone = Visibility.Collapsed;
                            // Light types from 51 upward are the custom layouts. Type 53 gives
                            // _ledCustom 53 - 51 + 1 = 3 and clears the list selection with -1.
                            // Below 51, _ledCustom is 0.
                            if (FusionLightService.GetLightType() < 51)
                            {
                                _ledCustom = 0;
                            }
                            else
                            {
                                _ledCustom = FusionLightService.GetLightType() - 51 + 1;
                                _ledIndex = -1;
                            }
                        }
                    }
                    else
                    {
                        // Other chipset: the FusionController getter calls run first, and the
                        // FusionLightService.myIone* fields are copied into the page fields
                        // afterwards. The list position is the raw light type value.
                        FusionController.GetIoneProfileInfo();
                        FusionController.GetLightType();
                        _ledIndex = (int)FusionLightService.myIoneLightType;
                        FusionController.GetRGBcolor();
                        FusionController.GetBrightnessValue();
                        FusionController.GetSpeedValue();
                        FusionController.GetDirectionModeValue();
                        _ledBrightness = FusionLightService.myIoneBrightness;
                        _ledSpeed = FusionLightService.myIoneSpeed;
                        _ledDirection = (int)FusionLightService.myIoneDirection;
                        // Only this chipset shows the CustomIone panel; the ChipSet.Ite8910
                        // branches collapse it.
                        _advancedFormatCustomIone = Visibility.Visible;
                        // For Ripple the two-state direction comes from myIoneDirection: Clockwise
                        // gives 0, anything else gives 1.
                        if (FusionLightService.myIoneLightType == KeyboardModel.IoneLightType.Ripple)
                        {
                            if (FusionLightService.myIoneDirection == KeyboardModel.IoneDirection.Clockwise)
                            {
                                _ledDirectionClock = 0;
                            }
                            else
                            {
                                _ledDirectionClock = 1;
                            }
                        }
                    }

                    // Picks the custom-key layout picture from the key matrix type: 0 → us, 1 →
                    // uk, 2 → jp, and any other value falls back to uk.
                    if (FusionController.myChipSet == FusionController.ChipSet.Ite8910)
                    {
                        switch (FusionController.getVeKeyMatrixType())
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
                            default:
                                _advancedFormatCustomKb_us = Visibility.Collapsed;
                                _advancedFormatCustomKb_uk = Visibility.Visible;
                                _advancedFormatCustomKb_jp = Visibility.Collapsed;
                                break;
                        }
                        OnPropertyChange("AdvancedFormatCustomKb_us");
                        OnPropertyChange("AdvancedFormatCustomKb_uk");
                        OnPropertyChange("AdvancedFormatCustomKb_jp");
                    }
                }
                // Sets the option panels for the effect just read, before the message subscription
                // starts.
                ShowHideOptionUi();
                // From here on, messages broadcast through FusionEventAggregator are delivered to
                // OnMessageReceived.
                FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
                // Start state: the keyboard LED panel is visible and the lightbar panel hidden,
                // matching both checkboxes being cleared a few steps later.
                _advancedFormatLed = Visibility.Visible;
                _advancedFormatLedLightbar = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatLed");
                OnPropertyChange("AdvancedFormatLedLightbar");
                if (isExistKeyboard == true)
                {
                    // bRgbLightBar is set for any keyboard that reports a lightbar. On XE with a
                    // lightbar, bRgbLightBar and bZoneRgbLightBar are therefore both true.
                    if (FusionController.ExistLightBar() == true)
                    {
                        bRgbLightBar = true;
                        FusionLightService.GetLightBarEffect();
                        _advancedFormatExistLightBar = Visibility.Visible;
                    }
                    else
                    {
                        _advancedFormatExistLightBar = Visibility.Collapsed;
                    }
                    OnPropertyChange("AdvancedFormatExistLightBar");
                }
                // Both checkboxes start off through their fields, so the setters' broadcasts and
                // panel logic do not run here. The keyboard flag is also copied to
                // FusionService.bIsCheckedZoneRgbKb for other readers.
                _isCheckedKeyboard = false;
                _isCheckedLightBar = false;
                FusionService.bIsCheckedZoneRgbKb = IsCheckedKeyboard;
                // The BIOS model name is lowercased and searched for five two-letter substrings. A
                // match anywhere in the name picks the VE picture; otherwise VF is shown.
                string modelName = ComHeader.ComData.sBiosModelName.ToLower();
                if (modelName.Contains("ye") || modelName.Contains("we") || modelName.Contains("ke") || modelName.Contains("xe") || modelName.Contains("se"))
                {
                    _advancedFormatKbVE = Visibility.Visible;
                    _advancedFormatKbVF = Visibility.Collapsed;
                }
                else
                {
                    _advancedFormatKbVE = Visibility.Collapsed;
                    _advancedFormatKbVF = Visibility.Visible;
                }
                OnPropertyChange("AdvancedFormatKbVE");
                OnPropertyChange("AdvancedFormatKbVF");
                // The tick handler and the one-second interval are set once here. The timer itself
                // is started later, from setters and handlers, once the lightbar checkbox is on.
                _timerLightbar.Tick += OnTickLightbar;
                _timerLightbar.Interval = TimeSpan.FromSeconds(1);
                _advancedFormatLedLightbarZoneRgb = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
                if (bZoneRgbLightBar == true)
                {
                    ShowHideOptionUiZoneRgb();
                }
                _advancedFormatKbVFZoneX5 = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatKbVFZoneX5");
                _advancedFormatX5LX7LVFLightbar = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatX5LX7LVFLightbar");
                _advancedFormatEditProfile = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatEditProfile");
            }
        }

        /// <summary>
        /// Get/Set Select Text property
        /// </summary>
        public bool IsSelectText
        {
            get
            {
                return _isSelectText;
            }
            set
            {
                // Notifies only on a real change, so repeated identical writes from the view raise
                // no events.
                if (_isSelectText != value)
                {
                    _isSelectText = value;
                    OnPropertyChange("IsSelectText");
                }
            }
        }

        /// <summary>
        /// Get/Set Check Lightbar 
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
                    // The first change in either direction sends RgbViewModel_InitLightbar;
                    // isInitLightbar keeps later toggles from sending it again.
                    if (isInitLightbar == false)
                    {
                        isInitLightbar = true;
                        FusionEventAggregator.BroadCast(((int)Service.FusionService.FusionServiceFunction.RgbViewModel_InitLightbar).ToString(), null, null);
                    }
                    // When the box is checked and a zone lightbar exists, the zone lightbar panel
                    // replaces the LED panel whatever the keyboard checkbox says. Otherwise the
                    // keyboard checkbox chooses between the keyboard LED panel and the lightbar
                    // panel. The custom panel is collapsed in every checked case.
                    if (_isCheckedLightBar)
                    {
                        Console.WriteLine("--- LightBar is check : true");
                        if (bZoneRgbLightBar == true)
                        {
                            if (_isCheckedKeyboard == true)
                            {
                                _advancedFormatLedLightbarZoneRgb = Visibility.Visible;
                                _advancedFormatLed = Visibility.Collapsed;
                                _advancedFormatCustom = Visibility.Collapsed;
                            }
                            else
                            {
                                _advancedFormatLedLightbarZoneRgb = Visibility.Visible;
                                _advancedFormatLed = Visibility.Collapsed;
                                _advancedFormatCustom = Visibility.Collapsed;
                            }
                        }
                        else
                        {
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
                            }
                        }


                    }
                    else
                    {
                        // Unchecked: the LED panel comes back. With a zone lightbar the custom
                        // panel stays hidden, while a plain lightbar shows the custom panel again.
                        Console.WriteLine("--- LightBar is check : flase");
                        if (bZoneRgbLightBar == true)
                        {
                            _advancedFormatLedLightbarZoneRgb = Visibility.Collapsed;
                            _advancedFormatCustom = Visibility.Collapsed;
                        }
                        else
                        {
                            _advancedFormatLedLightbar = Visibility.Collapsed;
                            _advancedFormatCustom = Visibility.Visible;
                        }
                        _advancedFormatLed = Visibility.Visible;
                    }
                    // All five names are announced because the fields were written directly and
                    // any of them may have changed.
                    OnPropertyChange("IsCheckedLightBar");
                    OnPropertyChange("AdvancedFormatLed");
                    OnPropertyChange("AdvancedFormatLedLightbar");
                    OnPropertyChange("AdvancedFormatCustom");
                    OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");
                }
            }
        }

        /// <summary>
        /// Get/Set Check Keyboard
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
                    // Copied to FusionService so other components can read the keyboard checkbox
                    // state.
                    FusionService.bIsCheckedZoneRgbKb=_isCheckedKeyboard;
                    OnPropertyChange("IsCheckedKeyboard");
                    
                    // Of the four combinations, the LED panel is hidden when the lightbar is
                    // checked without the keyboard, and also when both are checked on a zone
                    // lightbar. The plain lightbar panel shows only when the lightbar is checked
                    // without the keyboard. Custom is collapsed in all four.
                    if (_isCheckedLightBar == true && _isCheckedKeyboard == true)
                    {
                        if (bZoneRgbLightBar == true)
                        {
                            _advancedFormatLedLightbarZoneRgb = Visibility.Visible;
                            _advancedFormatLed = Visibility.Collapsed;
                        }
                        else
                        {
                            _advancedFormatLedLightbar = Visibility.Collapsed;
                            _advancedFormatLed = Visibility.Visible;
                        }
                        
                        _advancedFormatCustom = Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");
                    }
                    else if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
                    {
                        if (bZoneRgbLightBar == true)
                        {
                            _advancedFormatLedLightbarZoneRgb = Visibility.Visible;
                        }
                        else
                        {
                            _advancedFormatLedLightbar = Visibility.Visible;
                        }
                        _advancedFormatLed = Visibility.Collapsed;
                        _advancedFormatCustom = Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");
                    }
                    else if (_isCheckedLightBar == false && _isCheckedKeyboard == false)
                    {
                        if (bZoneRgbLightBar == true)
                        {
                            _advancedFormatLedLightbarZoneRgb = Visibility.Collapsed;
                        }
                        else
                        {
                            _advancedFormatLedLightbar = Visibility.Collapsed;
                        }
                        _advancedFormatLed = Visibility.Visible;
                        _advancedFormatCustom = Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");
                    }
                    else if (_isCheckedLightBar == false && _isCheckedKeyboard == true)
                    {
                        if (bZoneRgbLightBar == true)
                        {
                            _advancedFormatLedLightbarZoneRgb = Visibility.Collapsed;
                        }
                        else
                        {
                            _advancedFormatLedLightbar = Visibility.Collapsed;
                        }
                        _advancedFormatLed = Visibility.Visible;
                        _advancedFormatCustom = Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatLed");
                        OnPropertyChange("AdvancedFormatLedLightbar");
                        OnPropertyChange("AdvancedFormatCustom");
                    }
                    // Announced once after the branches, because every branch may touch the zone
                    // lightbar panel.
                    OnPropertyChange("AdvancedFormatLedLightbarZoneRgb");

                }
            }
        }

        /// <summary>
        /// Set Edit Profile Name
        /// </summary>
        public string EditProfileName
        {
            get
            {
                return _editProfileName;
            }
            set
            {
                // There is no equality check here, so every assignment raises the notification,
                // even with unchanged text.
                _editProfileName = value;
                OnPropertyChange("EditProfileName");
            }
        }

        /// <summary>
        /// Get/Set Focus Text
        /// </summary>
        public bool IsFocusText
        {
            get
            {
                return _isFocusText;
            }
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
        /// Get/Set LedGroup
        /// </summary>
        public ObservableCollection<Model.LedType> LedGroup
        {
            get
            {
                return this._ledGroup;
            }
            set
            {
                // Replacing the collection notifies the view. setUICulture writes the field
                // directly and announces LedGroup itself.
                this._ledGroup = value;
                this.OnPropertyChange("LedGroup");
            }
        }


        /// <summary>
        /// Get/Set Selected LedGroup Index
        /// </summary>
        public int LedIndex
        {
            get
            {
                return this._ledIndex;
            }
            set
            {
                // Only a real change reaches the device; selecting the same item again does
                // nothing.
                if (this._ledIndex != value)
                {
                    this._ledIndex = value;
                    this.OnPropertyChange("LedIndex");

                    // changeLedType reads _ledIndex, so the field has to be assigned before the
                    // call. It applies the effect and reloads speed, brightness and direction for
                    // it.
                    changeLedType();
                    // Picking a list item leaves custom layout mode. The field is cleared directly
                    // so that the LedCustom setter's device work does not run.
                    _ledCustom = 0;
                    OnPropertyChange("LedCustom");
                    // Works out the value sent to SynchLightTypeUi. Position 2 gives 0. Position 0
                    // gives 1 when GetLightColor returns 7 (the code SetWhiteColor sends, which
                    // also reports 1) and 2 for any other color. Every other position gives 2.
                    int newType = 0;
                    if (_ledIndex == 2)
                    {
                        newType = 0;
                    }
                    else if (_ledIndex == 0)
                    {
                        if (KeyboardDomainLogic.FusionLightService.GetLightColor() == 7)
                        {
                            newType = 1;
                        }
                        else
                        {
                            newType = 2;
                        }

                    }
                    else
                    {
                        newType = 2;
                    }
                    // The general UI may not be attached yet; SetGeneralUI attaches it.
                    if (myBrightGeneral != null)
                    {
                        myBrightGeneral.SynchLightTypeUi(newType);
                        myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                    }
                    // Tells the front view that the list selection has been handled.
                    myFontView.GetData("ListBoxLostFocus");
                }
            }
        }

        /// <summary>
        /// Get/Set Led Custom
        /// </summary>
        public int LedCustom
        {
            get
            {
                return this._ledCustom;
            }
            set
            {
                if (this._ledCustom != value)
                {
                    this._ledCustom = value;
                    this.OnPropertyChange("LedCustom");
                    // Only values above 0 change the device; writing 0 just records it and
                    // announces it.
                    if (_ledCustom > 0)
                    {
                        // The list selection is cleared through the field, not the LedIndex
                        // setter. The setter would reset _ledCustom to 0 and apply a list effect
                        // instead.
                        _ledIndex = -1;
                        OnPropertyChange("LedIndex");
                        changeLedTypeCustom();
                        // There is no null check here, so SetGeneralUI has to have run before a
                        // custom layout is chosen. Custom layouts report type 2 to the general UI,
                        // like most list effects.
                        myBrightGeneral.SynchLightTypeUi(2);
                        myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);
                    }
                }
            }
        }

        /// <summary>
        /// Get/Set Led Brightness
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
                    // ChipSet.Ite8910 pushes the value through FusionLightService; the other
                    // chipset goes through FusionController in the final else.
                    if (FusionController.myChipSet == FusionController.ChipSet.Ite8910)
                    {
                        if (FusionController.myYE == FusionController.YEKeyboard.XE)
                        {
                            // Page scale to zone steps: 0 → 0, 1–30 → 24, 31–67 → 32, 68 and up →
                            // 50. For example, 45 becomes 32. Only the zone-only path further down
                            // uses this value.
                            int newBrightness = 0;
                            if (_ledBrightness == 0)
                            {
                                newBrightness = 0;
                            }
                            else if (_ledBrightness <= 30)
                            {
                                newBrightness = 24;
                            }
                            else if (_ledBrightness <= 67)
                            {
                                newBrightness = 32;
                            }
                            else
                            {
                                newBrightness = 50;
                            }
                            if (bZoneRgbLightBar == true)
                            {
                                // XE with a zone lightbar writes the keyboard unless the lightbar
                                // alone is checked.
                                if (_isCheckedKeyboard == true || _isCheckedLightBar == false)
                                {
                                    KeyboardDomainLogic.FusionLightService.UpdateLightBrightness(_ledBrightness);
                                    // The current zone effect is resent with the new brightness.
                                    // The sync type is 2 when both checkboxes are on and 0
                                    // otherwise.
                                    int oldType = (int)KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb;
                                    int synchType = 0;
                                    if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
                                    {
                                        synchType = 2;
                                    }

                                    // The Custom zone effect is rewritten as fixed red, green and
                                    // blue in zones 3, 4 and 5 at half the page brightness (80
                                    // gives 40). FusionService's zone color fields are set to pure
                                    // green.
                                    if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.Custom)
                                    {
                                        FusionService.myZoneRed = 0;
                                        FusionService.myZoneGreen = 255;
                                        FusionService.myZoneBlue = 0;
                                        KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.red;
                                        KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.green;
                                        KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.blue;

                                        KeyboardDomainLogic.FusionLightService.SetZoneColorsGen2(3, _ledBrightness / 2);
                                        KeyboardDomainLogic.FusionLightService.SetZoneColorsGen2(4, _ledBrightness / 2);
                                        KeyboardDomainLogic.FusionLightService.SetZoneColorsGen2(5, _ledBrightness / 2);
                                    }
                                    else
                                    {
                                        // Brightness on the 0–100 scale fits the byte cast without
                                        // wrapping; the other values are cast the same way.
                                        KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)oldType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)synchType);
                                    }
                                }
                                // With the lightbar checked, the timer mirrors the change to the
                                // lightbar a second later.
                                if (_isCheckedLightBar == true)
                                {
                                    _timerLightbar.Start();
                                }
                            }
                            else
                            {
                                // Zone-only XE reads the selected zone's color back after the 65
                                // ms pause and writes it again with the new zone step, so only
                                // that zone's brightness changes.
                                FusionLightService.GetZoneColor((int)ucNotebook.Service.FusionService.myZoneRgbIndex);
                                System.Threading.Thread.Sleep(65);
                                ucNotebook.Service.FusionService.myZoneRed = FusionLightService.GetZoneRgbValue(3);
                                ucNotebook.Service.FusionService.myZoneGreen = FusionLightService.GetZoneRgbValue(4);
                                ucNotebook.Service.FusionService.myZoneBlue = FusionLightService.GetZoneRgbValue(5);
                                FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex, ucNotebook.Service.FusionService.myZoneRed, ucNotebook.Service.FusionService.myZoneGreen, ucNotebook.Service.FusionService.myZoneBlue, newBrightness);
                            }
                        }
                        else if (bRgbLightBar == true || bZoneRgbLightBar == true)
                        {
                            // Plain keyboards with a lightbar follow the same rule: the keyboard
                            // is left alone when only the lightbar is checked. Otherwise the
                            // change is applied and then saved to the registry.
                            if (_isCheckedKeyboard == true || _isCheckedLightBar == false)
                            {
                                FusionLightService.UpdateLightBrightness(_ledBrightness);
                                FusionLightService.UpdateLightEffect();
                                RgbHelper.writeFusionLightEffect2Registry();
                            }
                        }
                        else
                        {
                            // Without a lightbar the change is applied and saved unconditionally.
                            FusionLightService.UpdateLightBrightness(_ledBrightness);
                            FusionLightService.UpdateLightEffect();
                            RgbHelper.writeFusionLightEffect2Registry();
                        }
                        // Runs on every ChipSet.Ite8910 path, XE included, so SetGeneralUI has to
                        // have run before any brightness change.
                        myBrightGeneral.SynchBrightnessUi(0, _ledBrightness);

                        // With both boxes checked, the lightbar follows in sync mode 2 with the
                        // keyboard's current color.
                        if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
                        {
                            _ledSynch = 2;
                            _ledColor = FusionLightService.GetLightColor();
                            _timerLightbar.Start();
                        }

                        // With only the lightbar checked, the lightbar gets the change on its own
                        // with sync mode 0.
                        if (_isCheckedKeyboard == false && _isCheckedLightBar == true)
                        {
                            _ledSynch = 0;
                            _ledColor = FusionLightService.GetLightColor();
                            _timerLightbar.Start();
                        }
                    }
                    else
                    {
                        // Other chipset: FusionController applies the value, and the other-chipset
                        // registry writer stores it.
                        FusionController.SetNewIoneBrightness(_ledBrightness);
                        RgbHelper.writeFusionLightEffect2RegistryIone();
                    }
                }
            }
        }


        /// <summary>
        /// Get/Set LedSpeed Property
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
                    if (FusionController.myChipSet == FusionController.ChipSet.Ite8910)
                    {
                        // On XE only the zone-lightbar case sends the speed; zone-only keyboards
                        // just record the value and announce it.
                        if (FusionController.myYE == FusionController.YEKeyboard.XE)
                        {
                            if (bZoneRgbLightBar == true)
                            {
                                // As with brightness, the keyboard is skipped when only the
                                // lightbar is checked. A Custom zone effect is not resent for a
                                // speed change.
                                if (_isCheckedKeyboard == true || _isCheckedLightBar == false)
                                {
                                    KeyboardDomainLogic.FusionLightService.UpdateLightSpeed(_ledSpeed);
                                    int oldType = (int)KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb;
                                    int synchType = 0;
                                    if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
                                    {
                                        synchType = 2;
                                    }

                                    if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb != KeyboardModel.FusionLightEffectZoneRgb.Custom)
                                    {
                                        KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)oldType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)synchType);
                                    }
                                }
                                if (_isCheckedLightBar == true)
                                {
                                    _timerLightbar.Start();
                                }
                            }

                        }
                        else
                        {
                            // Other ChipSet.Ite8910 variants use the same keyboard/lightbar rule
                            // as the brightness setter. They then set the sync mode and color the
                            // lightbar timer will send.
                            if (bRgbLightBar == true || bZoneRgbLightBar == true)
                            {
                                if (_isCheckedKeyboard == true || _isCheckedLightBar == false)
                                {
                                    FusionLightService.UpdateLightSpeed(_ledSpeed);
                                    FusionLightService.UpdateLightEffect();
                                    RgbHelper.writeFusionLightEffect2Registry();
                                }
                            }
                            else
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

                            if (_isCheckedKeyboard == false && _isCheckedLightBar == true)
                            {
                                _ledSynch = 0;
                                _ledColor = FusionLightService.GetLightColor();
                                _timerLightbar.Start();
                            }
                        }
                    }
                    else
                    {
                        // Other chipset: FusionController applies the speed, and the other-chipset
                        // registry writer stores it.
                        FusionController.UpdateSpeedValue(_ledSpeed);
                        RgbHelper.writeFusionLightEffect2RegistryIone();
                    }
                }
            }
        }

        /// <summary>
        /// Get/Set Led LedDirection Property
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
                    // ChipSet.Ite8910 stores the direction one-based, so page value 0 becomes 1
                    // and 1 becomes 2. The other chipset receives the zero-based value unchanged.
                    if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.Ite8910)
                    {
                        KeyboardDomainLogic.FusionLightService.myIteDirection = (byte)(this._ledDirection + 1);
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffect();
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
        /// Get/Set Led LedDirectionClock Property
        /// </summary>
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
                    if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.Ite8910)
                    {
                        // Writing uses 1 for page value 0 and 2 for 1. When changeLedType reads
                        // the value back, it also treats a device value of 3 as 0.
                        if (_ledDirectionClock == 0)
                        {
                            KeyboardDomainLogic.FusionLightService.myIteDirection = 1;
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.myIteDirection = 2;
                        }
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffect();
                        RgbHelper.writeFusionLightEffect2Registry();
                    }
                    else
                    {
                        // The other chipset encodes the two states as direction values 4 and 5
                        // passed to setNewDirection.
                        if (_ledDirectionClock == 0)
                        {
                            KeyboardDomainLogic.FusionController.setNewDirection(4);
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionController.setNewDirection(5);
                        }
                        RgbHelper.writeFusionLightEffect2RegistryIone();
                    }
                }
            }
        }

        /// <summary>
        /// Show/Hide Direction
        /// </summary>
        public System.Windows.Visibility AdvancedFormatDirection
        {
            // Set per light type by ShowHideOptionUi and ShowHideOptionUi_Lightbar. It is visible
            // for the types that take a direction, such as type 3 (wave) on ChipSet.Ite8910.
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

        /// <summary>
        /// Show/Hide Led
        /// </summary>
        public System.Windows.Visibility AdvancedFormatLed
        {
            // Keyboard LED panel. It is shown at construction and toggled by the two checkbox
            // setters.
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
        /// <summary>
        /// Show/Hide Led
        /// </summary>
        public System.Windows.Visibility AdvancedFormatLedLightbar
        {
            // Lightbar panel for keyboards without a zone lightbar. It is visible only when the
            // lightbar is checked and the keyboard is not.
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

        /// <summary>
        /// Show/Hide DirectionClock
        /// </summary>
        public System.Windows.Visibility AdvancedFormatDirectionClock
        {
            // Visible for type 13 (rotate) on ChipSet.Ite8910, for types 9 and 15 on the other
            // chipset, and for type 13 in the lightbar switch.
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

        /// <summary>
        /// Show/Hide Colors
        /// </summary>
        public System.Windows.Visibility AdvancedFormatColors
        {
            // Preset color buttons. They are hidden for custom layouts and for multicolor effects
            // such as wave, neon, raindrop and rainbow marquee.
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

        /// <summary>
        /// Show/Hide Speed
        /// </summary>
        public System.Windows.Visibility AdvancedFormatSpeed
        {
            // Speed slider. It is collapsed for static and keypress effects and for custom
            // layouts.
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

        /// <summary>
        /// Show/Hide CustomIone
        /// </summary>
        public System.Windows.Visibility AdvancedFormatCustomIone
        {
            // Made visible only by the constructor's other-chipset branch. It is collapsed on
            // ChipSet.Ite8910 and whenever a zone lightbar exists.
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

        /// <summary>
        /// Show/Hide Custom
        /// </summary>
        public System.Windows.Visibility AdvancedFormatCustom
        {
            // Custom-layout selector. It is shown for ChipSet.Ite8910 variants other than WE and
            // XE and when the plain lightbar checkbox is cleared; the other checkbox cases hide
            // it.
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

        /// <summary>
        /// Show/Hide ColorsAllWhite
        /// </summary>
        public System.Windows.Visibility AdvancedFormatColorsAllWhite
        {
            // White-only color buttons, shown only for the WE variant.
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

        /// <summary>
        /// Show/Hide - ZoneRgb 
        /// </summary>
        public System.Windows.Visibility AdvancedFormatZoneRgb
        {
            // Zone selector. ShowHideOptionUi collapses it first; for XE it stays visible for zone
            // type 1 and unlisted types. With a zone lightbar it shows only at list position 7 and
            // above.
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

        /// <summary>
        /// Show/Hide StaticKb
        /// </summary>
        public System.Windows.Visibility AdvancedFormatStaticKb
        {
            // Static keyboard picture, the counterpart of AdvancedFormatCustomKb. It is hidden
            // while a custom layout is active.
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

        /// <summary>
        /// Show/Hide CustomKb
        /// </summary>
        public System.Windows.Visibility AdvancedFormatCustomKb
        {
            // Custom-key editor picture, shown for light types 51 and up when the custom number is
            // 1–5.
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

        /// <summary>
        /// Show/Hide Profile
        /// </summary>
        public System.Windows.Visibility AdvancedFormatProfile
        {
            // Profile controls. They are collapsed for WE and visible for XE and the other
            // ChipSet.Ite8910 variants.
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

        /// <summary>
        /// Show/Hide EditProfile 
        /// </summary>
        public System.Windows.Visibility AdvancedFormatEditProfile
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

        /// <summary>
        /// Show/Hide BlackColor
        /// </summary>
        public System.Windows.Visibility AdvancedFormatBlackColor
        {
            // Black color button, offered only with a custom layout.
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

        /// <summary>
        /// Show/Hide Brightness
        /// </summary>
        public System.Windows.Visibility AdvancedFormatBrightness
        {
            // Brightness slider. It is collapsed for custom layouts and made visible again for
            // other effects on ChipSet.Ite8910 variants other than WE and XE.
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

        /// <summary>
        /// Show/Hide ColorPicker
        /// </summary>
        public System.Windows.Visibility AdvancedFormatColorPicker
        {
            // Free color picker, shown only with custom layouts, the mode in which
            // setNewCustomColor applies a picked value to the checked keys.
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

        /// <summary>
        /// Show/Hide KbVE
        /// </summary>
        public System.Windows.Visibility AdvancedFormatKbVE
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

        /// <summary>
        /// Show/Hide KbVF
        /// </summary>
        public System.Windows.Visibility AdvancedFormatKbVF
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

        /// <summary>
        /// Show/Hide CustomKb_uk
        /// </summary>
        public System.Windows.Visibility AdvancedFormatCustomKb_uk
        {
            get
            {
                return this._advancedFormatCustomKb_uk;
            }
            set
            {
                if (this._advancedFormatCustomKb_uk != value)
                {
                    this._advancedFormatCustomKb_uk = value;
                    this.OnPropertyChange("AdvancedFormatCustomKb_uk");
                }
            }
        }

        /// <summary>
        /// Show / Hide CustomKb_us
        /// </summary>
        public System.Windows.Visibility AdvancedFormatCustomKb_us
        {
            get
            {
                return this._advancedFormatCustomKb_us;
            }
            set
            {
                if (this._advancedFormatCustomKb_us != value)
                {
                    this._advancedFormatCustomKb_us = value;
                    this.OnPropertyChange("AdvancedFormatCustomKb_us");
                }
            }
        }

        /// <summary>
        /// Show / Hide CustomKb_jp
        /// </summary>
        public System.Windows.Visibility AdvancedFormatCustomKb_jp
        {
            get
            {
                return this._advancedFormatCustomKb_jp;
            }
            set
            {
                if (this._advancedFormatCustomKb_jp != value)
                {
                    this._advancedFormatCustomKb_jp = value;
                    this.OnPropertyChange("AdvancedFormatCustomKb_jp");
                }
            }
        }

        /// <summary>
        /// Show / Hide ExistLightBar
        /// </summary>
        public System.Windows.Visibility AdvancedFormatExistLightBar
        {
            get
            {
                return this._advancedFormatExistLightBar;
            }
            set
            {
                if (this._advancedFormatExistLightBar != value)
                {
                    this._advancedFormatExistLightBar = value;
                    this.OnPropertyChange("AdvancedFormatExistLightBar");
                }
            }
        }

        /// <summary>
        /// Show / Hide LedLightbarZoneRgb
        /// </summary>
        public System.Windows.Visibility AdvancedFormatLedLightbarZoneRgb
        {
            // Zone lightbar panel, shown when the lightbar is checked on a keyboard with a zone
            // lightbar.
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

        /// <summary>
        /// Show / Hide KbVFZoneX5
        /// </summary>
        public System.Windows.Visibility AdvancedFormatKbVFZoneX5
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

        /// <summary>
        /// Show / Hide X5LX7LVFLightbar
        /// </summary>
        public System.Windows.Visibility AdvancedFormatX5LX7LVFLightbar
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

        /// <summary>
        /// Set Led Type
        /// </summary>

        private void changeLedType()
        {
            // Retries InitKeyboard while no keyboard is known, so this path can still reach the
            // device after a failed first attempt.
            if (isExistKeyboard == false)
            {
                if (FusionController.InitKeyboard() == true)
                {
                    isExistKeyboard = true;
                }
            }
            
            // -1 (custom layout or cleared selection) skips the effect change. The panel refresh
            // and color reload after this block still run.
            if (this._ledIndex > -1)
            {
                if (FusionController.myChipSet == FusionController.ChipSet.Ite8910)
                {
                    // Default registry name, replaced by the name of the current effect below.
                    string lightEffectString = "static";
                    // The service's effect is first set from the list position, using the zone
                    // variant when a zone lightbar exists. The current effect's name from
                    // RgbHelper then selects which saved settings readFusionLightEffectOfRegistry
                    // loads.
                    if (bZoneRgbLightBar == true)
                    {
                        FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
                        lightEffectString = RgbHelper.getCurrentLightEffectZoneRgb();
                    }
                    else
                    {
                        FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffect(_ledIndex);
                        lightEffectString = RgbHelper.getCurrentLightEffect();
                    }
                    RgbHelper.readFusionLightEffectOfRegistry(lightEffectString);

                    // Copies the loaded settings into the fields and announces each one: direction
                    // converted from one-based to zero-based, speed, and brightness without the
                    // constructor's rounding to tens.
                    _ledDirection = KeyboardDomainLogic.FusionLightService.GetLightDirection() - 1;
                    OnPropertyChange("LedDirection");

                    _ledSpeed = KeyboardDomainLogic.FusionLightService.GetFusionSpeed();
                    OnPropertyChange("LedSpeed");

                    _ledBrightness = KeyboardDomainLogic.FusionLightService.GetFusionBrightness();
                    OnPropertyChange("LedBrightness");
                    // Device direction 1 or 3 gives clock value 0 and anything else gives 1;
                    // direction 2, for example, gives 1. The clock field is refreshed for every
                    // effect, not just rotate.
                    if (KeyboardDomainLogic.FusionLightService.GetLightDirection() == 1 || KeyboardDomainLogic.FusionLightService.GetLightDirection() == 3)
                    {
                        _ledDirectionClock = 0;
                        OnPropertyChange("LedDirectionClock");
                    }
                    else
                    {
                        _ledDirectionClock = 1;
                        OnPropertyChange("LedDirectionClock");
                    }
                    
                    //reset ui
                    if (bZoneRgbLightBar == true)
                    {
                        // Applies the loaded effect and saves its type. A Custom zone effect also
                        // resets zones 3–5 to fixed red, green and blue at level 50, with
                        // FusionService's zone color fields set to pure green.
                        KeyboardDomainLogic.FusionLightService.ChangeLightEffectByRegistryZoneRgb();
                        RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();
                        if (KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb == KeyboardModel.FusionLightEffectZoneRgb.Custom)
                        {
                            FusionService.myZoneRed = 0;
                            FusionService.myZoneGreen = 255;
                            FusionService.myZoneBlue = 0;
                            KeyboardDomainLogic.FusionLightService.SetZoneColorsGen2(3, 50);
                            KeyboardDomainLogic.FusionLightService.SetZoneColorsGen2(4, 50);
                            KeyboardDomainLogic.FusionLightService.SetZoneColorsGen2(5, 50);
                        }
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.ChangeLightEffectByRegistry();
                        RgbHelper.writeCurrentFusionLightEffectType2Registry();
                    }

                }
                else
                {
                    // Other chipset: the list position is the light type. Its saved settings are
                    // loaded before changeLightEffect_Details applies them, and then copied into
                    // the page fields.
                    FusionController.UpdateIoneLightTypeByListView(_ledIndex);
                    RgbHelper.readFusionLightEffectOfRegistryIone(RgbHelper.getCurrentLightEffectIone());
                    FusionController.changeLightEffect_Details(0, "effectName");
                    _ledBrightness = KeyboardDomainLogic.FusionLightService.myIoneBrightness;
                    OnPropertyChange("LedBrightness");
                    _ledSpeed = KeyboardDomainLogic.FusionLightService.myIoneSpeed;
                    OnPropertyChange("LedSpeed");
                    _ledDirection = (int)KeyboardDomainLogic.FusionLightService.myIoneDirection;
                    OnPropertyChange("LedDirection");

                    // Ripple also refreshes the two-state direction: Clockwise gives 0, anything
                    // else gives 1.
                    if (KeyboardDomainLogic.FusionLightService.myIoneLightType == KeyboardModel.IoneLightType.Ripple)
                    {
                        if (KeyboardDomainLogic.FusionLightService.myIoneDirection == KeyboardModel.IoneDirection.Clockwise)
                        {
                            _ledDirectionClock = 0;
                        }
                        else // Counterclockwise
                        {
                            _ledDirectionClock = 1;
                        }
                        OnPropertyChange("LedDirectionClock");
                    }
                }

            }
            // Runs whether or not the effect changed, so the panels follow the current light type.
            ShowHideOptionUi();
            // The service's current color becomes the lightbar color, and the sync mode returns to
            // 0 before the lightbar check.
            int oldColor = KeyboardDomainLogic.FusionLightService.GetLightColor();
            _ledColor = oldColor;
            _ledSynch = 0;
            // Plain lightbar with both checkboxes on: effect values 5, 11 and 9 switch to sync
            // mode 2 and force direction 1, and value 12 switches to sync mode 2 alone. The timer
            // then sends the new effect to the lightbar.
            if (bZoneRgbLightBar == false)
            {
                if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
                {
                    int newIndex = convertLedIndexByUi();
                    if (newIndex == 5 || newIndex == 11 || newIndex == 9)
                    {
                        _ledSynch = 2;
                        _ledDirection = 1;
                    }
                    if (newIndex == 12)
                    {
                        _ledSynch = 2;
                    }

                    Console.WriteLine("---- my type ----" + newIndex.ToString());
                    _timerLightbar.Start();
                }
            }

            
        }

        /// <summary>
        /// Convert DefaultAnimation Led Index By Ui
        /// </summary>
        /// <returns></returns>
        private int convertLedIndexByUi()
        {
            // Positions 0–11 map to FusionLightEffect values in list order. Any other position,
            // including -1, returns the default 1. OnTickLightbar sends the result as the lightbar
            // effect type, and changeLedType tests it for sync mode.
            int newIndex = 1;
            switch (_ledIndex)
            {
                case 0:
                    newIndex = (int)KeyboardModel.FusionLightEffect.Static;
                    break;
                case 1:
                    newIndex = (int)KeyboardModel.FusionLightEffect.Breathing;
                    break;
                case 2:
                    newIndex = (int)KeyboardModel.FusionLightEffect.Wave;
                    break;
                case 3:
                    newIndex = (int)KeyboardModel.FusionLightEffect.FlashOnKeypress;
                    break;
                case 4:
                    newIndex = (int)KeyboardModel.FusionLightEffect.Marquee;
                    break;
                case 5:
                    newIndex = (int)KeyboardModel.FusionLightEffect.CircleMarquee;
                    break;
                case 6:
                    newIndex = (int)KeyboardModel.FusionLightEffect.RainbowMarquee;
                    break;
                case 7:
                    newIndex = (int)KeyboardModel.FusionLightEffect.Ripple;
                    break;
                case 8:
                    newIndex = (int)KeyboardModel.FusionLightEffect.Neon;
                    break;
                case 9:
                    newIndex = (int)KeyboardModel.FusionLightEffect.Raindrop;
                    break;
                case 10:
                    newIndex = (int)KeyboardModel.FusionLightEffect.Hedge;
                    break;
                case 11:
                    newIndex = (int)KeyboardModel.FusionLightEffect.Rotate;
                    break;
            }

            return newIndex;
        }

        /// <summary>
        /// Set Led Type Custom
        /// </summary>
        private void changeLedTypeCustom()
        {
            // Retries InitKeyboard while no keyboard is known, as changeLedType does.
            if (isExistKeyboard == false)
            {
                if (FusionController.InitKeyboard() == true)
                {
                    isExistKeyboard = true;
                }
            }
            if (FusionController.myChipSet == FusionController.ChipSet.Ite8910)
            {
                // Custom n becomes light type 51 + n - 1, so custom 2 gives 52. The key matrix for
                // that type is loaded, its saved registry settings read and the type saved; the
                // brightness is then reloaded before the effect is applied.
                FusionLightService.UpdateLightType(51 + _ledCustom - 1);
                FusionLightService.LoadPictureMatrixValue((KeyboardModel.FusionLightEffect)FusionLightService.GetLightType());

                string lightEffectString = RgbHelper.getCurrentLightEffect();
                RgbHelper.readFusionLightEffectOfRegistry(lightEffectString);

                RgbHelper.writeCurrentFusionLightEffectType2Registry();

                _ledBrightness = KeyboardDomainLogic.FusionLightService.GetFusionBrightness();
                OnPropertyChange("LedBrightness");
                KeyboardDomainLogic.FusionLightService.UpdateLightEffect();
            }
            else
            {
                // The other chipset numbers custom layouts downward from 18: custom 1 → 18, custom
                // 3 → 16.
                FusionController.UpdateIoneLightType(18 - _ledCustom + 1);
                FusionController.changeLightEffect_Details(0, "effectName");
            }
            // Refreshes the panels so the custom-key editor, black button and color picker appear.
            ShowHideOptionUi();
        }

        /// <summary>
        /// Rgb Profile Check Kb PowerSwitch Function
        /// </summary>
        private void CheckAndSetKbPowerSwitch()
        {
            // Aligns the keyboard mode with the WMI power-switch setting. Switch 0 wants mode 2
            // and switch 1 wants mode 0. The mode is written only when it differs, and any other
            // switch value leaves it alone.
            int PowerSwitch = GccWmiTool.GetKbPowerSwitch();
            Console.WriteLine("----- kb Power Switch -----" + PowerSwitch.ToString());
            int KeyboardMode = KeyboardDomainLogic.FusionController.GetKeyboardMode();
            Console.WriteLine("---- my keyboard mode -----" + KeyboardMode.ToString());
            if (PowerSwitch == 0)//default
            {
                if (KeyboardMode != 2)
                {
                    FusionController.SetPowerSwitchEnableDisable(2);
                }
            }
            else if (PowerSwitch == 1)//enable
            {
                if (KeyboardMode != 0)
                {
                    FusionController.SetPowerSwitchEnableDisable(0);
                }

            }


        }

        #region "Led Function"

        /// <summary>
        /// Set AllKey Single Color 
        /// </summary>
        /// <param name="r">red</param>
        /// <param name="g">green</param>
        /// <param name="b">blue</param>
        private void SetCustomSingleColor(byte r, byte g, byte b)
        {
            // For each checked key tag, a linear search over keyTitlesTag finds its slot, and
            // keyMatrixIndexValues at the same position gives the matrix index. Callers load the
            // key matrix before this method and send it with SetPictureMatrix2Device afterwards.
            foreach (string myTag in ucNotebook.Service.FusionService.lstCheckedKey)
            {
                for (int myi = 0; myi < KeyboardDomainLogic.FusionController.keyTitlesTag.Length; myi++)
                {
                    if (KeyboardDomainLogic.FusionController.keyTitlesTag[myi] == myTag)
                    {
                        KeyboardDomainLogic.FusionController.MatrixIndex = KeyboardDomainLogic.FusionController.keyMatrixIndexValues[myi];
                        break;
                    }
                }
                // The tags 333 and 444 are ScrollLock and PrtSc, which don't support color change
                if (myTag != "333" && myTag != "444")
                {
                    KeyboardDomainLogic.FusionLightService.modifySingleBtnColor(KeyboardDomainLogic.FusionController.MatrixIndex, r, g, b);
                }
            }


        }

        /// <summary>
        /// Set Red Color Theme
        /// </summary>
        private void SetRedColor()
        {
            if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.Ite8910)
            {
                // XE sends the color straight to the selected zone at half the page brightness
                // (100 → 50, 67 → 33). With a zone lightbar, the zone number is shifted by 2, and
                // the named color is also stored for that zone and saved to the registry.
                if (FusionController.myYE == FusionController.YEKeyboard.XE)
                {
                    FusionService.myZoneRed = 255;
                    FusionService.myZoneGreen = 0;
                    FusionService.myZoneBlue = 0;
                    if (bZoneRgbLightBar == true)
                    {
                        KeyboardDomainLogic.FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex + 2, 255, 0, 0, (_ledBrightness / 2));
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex, 255, 0, 0, (_ledBrightness / 2));
                    }
                    if (bZoneRgbLightBar == true)
                    {
                        if (ucNotebook.Service.FusionService.myZoneRgbIndex == ZoneRgb.Left)
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.red;
                        }
                        else if (ucNotebook.Service.FusionService.myZoneRgbIndex == ZoneRgb.Center)
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.red;
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.red;
                        }
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                    }
                }
                else
                {
                    // With the lightbar checked alone, the color is broadcast for the lightbar and
                    // the method returns, leaving the keyboard and the front view untouched.
                    if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
                    {
                        FusionEventAggregator.BroadCast(((int)Service.FusionService.FusionServiceFunction.Synchronization_ModeColor).ToString(), ((int)KeyboardModel.FusionLightColor.red).ToString(), null);
                        return;
                    }
                    else if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
                    {
                        _ledColor = (int)KeyboardModel.FusionLightColor.red;
                        _ledSynch = 0;
                        _timerLightbar.Start();
                    }

                    // Custom layouts (type 51 and up) need at least one checked key. The chosen
                    // keys get pure red, and the matrix goes to slot type - 51, so type 53 goes to
                    // slot 2. With no keys checked, the method returns before the front-view call.
                    if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
                    {
                        //custom model
                        if (ucNotebook.Service.FusionService.lstCheckedKey.Count < 1)
                        {
                            return;
                        }
                        int myType = KeyboardDomainLogic.FusionLightService.GetLightType();
                        KeyboardDomainLogic.FusionLightService.LoadPictureMatrixValue((KeyboardModel.FusionLightEffect)myType);
                        SetCustomSingleColor(255, 0, 0);
                        KeyboardDomainLogic.FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
                    }
                    else
                    {
                        // Preset effects take color code 1. The effect is reapplied and saved, and
                        // the static effect (position 0) reports type 2 to the general UI, which
                        // needs SetGeneralUI to have run.
                        KeyboardDomainLogic.FusionLightService.UpdateLightColor(1);
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffect();
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                        if (_ledIndex == 0)
                        {
                            myBrightGeneral.SynchLightTypeUi(2);
                        }
                    }
                }
            }
            else
            {
                // Other chipset: the RGB goes into the service fields, and the current list
                // position is reapplied as the light type so the effect picks the color up.
                KeyboardDomainLogic.FusionLightService.myRed = 255;
                KeyboardDomainLogic.FusionLightService.myGreen = 0;
                KeyboardDomainLogic.FusionLightService.myBlue = 0;
                KeyboardDomainLogic.FusionController.UpdateIoneLightType(_ledIndex);
                FusionController.changeLightEffect_Details(0, "effectName");
                RgbHelper.writeFusionLightEffect2RegistryIone();

            }
            // Reached by every path that did not return early.
            myFontView.GetData("ListBoxLostFocus");
        }

        /// <summary>
        /// Set Green Color Theme
        /// </summary>
        private void SetGreenColor()
        {
            // Same flow as SetRedColor with green: zones get (0, 255, 0), preset effects color
            // code 2, custom keys (0, 255, 0) and the other chipset (0, 255, 0).
            if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.Ite8910)
            {
                if (FusionController.myYE == FusionController.YEKeyboard.XE)
                {
                    FusionService.myZoneRed = 0;
                    FusionService.myZoneGreen = 255;
                    FusionService.myZoneBlue = 0;
                    if (bZoneRgbLightBar == true)
                    {
                        // Example: with a zone lightbar and page brightness 60, (0, 255, 0) is
                        // written at level 30 to the shifted zone number.
                        KeyboardDomainLogic.FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex + 2, 0, 255, 0, (_ledBrightness / 2));
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex, 0, 255, 0, (_ledBrightness / 2));
                    }


                    if (bZoneRgbLightBar == true)
                    {
                        if (ucNotebook.Service.FusionService.myZoneRgbIndex == ZoneRgb.Left)
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.green;
                        }
                        else if (ucNotebook.Service.FusionService.myZoneRgbIndex == ZoneRgb.Center)
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.green;
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.green;
                        }
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                    }

                }
                else
                {
                    // Lightbar alone: green is broadcast for the lightbar and the keyboard keeps
                    // its color.
                    if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
                    {
                        FusionEventAggregator.BroadCast(((int)Service.FusionService.FusionServiceFunction.Synchronization_ModeColor).ToString(), ((int)KeyboardModel.FusionLightColor.green).ToString(), null);
                        return;
                    }
                    else if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
                    {
                        _ledColor = (int)KeyboardModel.FusionLightColor.green;
                        _ledSynch = 0;
                        _timerLightbar.Start();
                    }
                    if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
                    {
                        //custom model
                        if (ucNotebook.Service.FusionService.lstCheckedKey.Count < 1)
                        {
                            return;
                        }
                        int myType = KeyboardDomainLogic.FusionLightService.GetLightType();
                        KeyboardDomainLogic.FusionLightService.LoadPictureMatrixValue((KeyboardModel.FusionLightEffect)myType);
                        SetCustomSingleColor(0, (byte)255, 0);
                        KeyboardDomainLogic.FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightColor(2);
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffect();
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                        if (_ledIndex == 0)
                        {
                            myBrightGeneral.SynchLightTypeUi(2);
                        }

                    }
                }
            }
            else
            {
                KeyboardDomainLogic.FusionLightService.myRed = 0;
                KeyboardDomainLogic.FusionLightService.myGreen = 255;
                KeyboardDomainLogic.FusionLightService.myBlue = 0;
                KeyboardDomainLogic.FusionController.UpdateIoneLightType(_ledIndex);
                FusionController.changeLightEffect_Details(0, "effectName");
                RgbHelper.writeFusionLightEffect2RegistryIone();

            }
            myFontView.GetData("ListBoxLostFocus");
        }

        /// <summary>
        /// Set Blue Color Theme
        /// </summary>
        private void SetBlueColor()
        {
            // Same flow with blue: zones get (0, 0, 255), preset effects color code 4, custom keys
            // (0, 0, 255) and the other chipset (0, 0, 255).
            if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.Ite8910)
            {
                if (FusionController.myYE == FusionController.YEKeyboard.XE)
                {
                    FusionService.myZoneRed = 0;
                    FusionService.myZoneGreen = 0;
                    FusionService.myZoneBlue = 255;
                    if (bZoneRgbLightBar == true)
                    {
                        KeyboardDomainLogic.FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex + 2, 0, 0, 255, (_ledBrightness / 2));
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex, 0, 0, 255, (_ledBrightness / 2));
                    }


                    if (bZoneRgbLightBar == true)
                    {
                        if (ucNotebook.Service.FusionService.myZoneRgbIndex == ZoneRgb.Left)
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.blue;
                        }
                        else if (ucNotebook.Service.FusionService.myZoneRgbIndex == ZoneRgb.Center)
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.blue;
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.blue;
                        }
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                    }

                }
                else
                {
                    if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
                    {
                        FusionEventAggregator.BroadCast(((int)Service.FusionService.FusionServiceFunction.Synchronization_ModeColor).ToString(), ((int)KeyboardModel.FusionLightColor.blue).ToString(), null);
                        return;
                    }
                    else if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
                    {
                        _ledColor = (int)KeyboardModel.FusionLightColor.blue;
                        _ledSynch = 0;
                        _timerLightbar.Start();
                    }
                    // For a custom layout, type 55 sends the edited matrix to slot 55 - 51 = 4.
                    if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
                    {
                        //custom model
                        if (ucNotebook.Service.FusionService.lstCheckedKey.Count < 1)
                        {
                            return;
                        }
                        int myType = KeyboardDomainLogic.FusionLightService.GetLightType();
                        KeyboardDomainLogic.FusionLightService.LoadPictureMatrixValue((KeyboardModel.FusionLightEffect)myType);
                        SetCustomSingleColor(0, 0, (byte)255);
                        KeyboardDomainLogic.FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightColor(4);
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffect();
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                        if (_ledIndex == 0)
                        {
                            myBrightGeneral.SynchLightTypeUi(2);
                        }

                    }
                }
            }
            else
            {
                KeyboardDomainLogic.FusionLightService.myRed = 0;
                KeyboardDomainLogic.FusionLightService.myGreen = 0;
                KeyboardDomainLogic.FusionLightService.myBlue = 255;
                KeyboardDomainLogic.FusionController.UpdateIoneLightType(_ledIndex);
                FusionController.changeLightEffect_Details(0, "effectName");
                RgbHelper.writeFusionLightEffect2RegistryIone();

            }
            myFontView.GetData("ListBoxLostFocus");
        }

        /// <summary>
        /// Set Orange Color Theme
        /// </summary>
        private void SetOrangeColor()
        {
            // Orange uses different values per path: zones get (255, 165, 0), preset effects color
            // code 5, custom keys (255, 255, 0) and the other chipset (255, 66, 0).
            if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.Ite8910)
            {
                if (FusionController.myYE == FusionController.YEKeyboard.XE)
                {
                    FusionService.myZoneRed = 255;
                    FusionService.myZoneGreen = 165;
                    FusionService.myZoneBlue = 0;
                    if (bZoneRgbLightBar == true)
                    {
                        KeyboardDomainLogic.FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex + 2, 255, 165, 0, (_ledBrightness / 2));
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex, 255, 165, 0, (_ledBrightness / 2));
                    }


                    if (bZoneRgbLightBar == true)
                    {
                        if (ucNotebook.Service.FusionService.myZoneRgbIndex == ZoneRgb.Left)
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.orange;
                        }
                        else if (ucNotebook.Service.FusionService.myZoneRgbIndex == ZoneRgb.Center)
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.orange;
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.orange;
                        }
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                    }

                }
                else
                {
                    // Lightbar alone: orange is broadcast for the lightbar and the method ends
                    // before the front-view call.
                    if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
                    {
                        FusionEventAggregator.BroadCast(((int)Service.FusionService.FusionServiceFunction.Synchronization_ModeColor).ToString(), ((int)KeyboardModel.FusionLightColor.orange).ToString(), null);
                        return;
                    }
                    else if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
                    {
                        _ledColor = (int)KeyboardModel.FusionLightColor.orange;
                        _ledSynch = 0;
                        _timerLightbar.Start();
                    }
                    if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
                    {
                        //custom model
                        if (ucNotebook.Service.FusionService.lstCheckedKey.Count < 1)
                        {
                            return;
                        }
                        int myType = KeyboardDomainLogic.FusionLightService.GetLightType();
                        KeyboardDomainLogic.FusionLightService.LoadPictureMatrixValue((KeyboardModel.FusionLightEffect)myType);
                        SetCustomSingleColor(255, 255, 0);
                        KeyboardDomainLogic.FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightColor(5);
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffect();
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                        if (_ledIndex == 0)
                        {
                            myBrightGeneral.SynchLightTypeUi(2);
                        }

                    }
                }
            }
            else
            {
                KeyboardDomainLogic.FusionLightService.myRed = 255;
                KeyboardDomainLogic.FusionLightService.myGreen = 66;
                KeyboardDomainLogic.FusionLightService.myBlue = 0;
                KeyboardDomainLogic.FusionController.UpdateIoneLightType(_ledIndex);
                FusionController.changeLightEffect_Details(0, "effectName");
                RgbHelper.writeFusionLightEffect2RegistryIone();

            }
            myFontView.GetData("ListBoxLostFocus");
        }

        /// <summary>
        /// Set Yellow Color Theme
        /// </summary>
        private void SetYellowColor()
        {
            // Yellow per path: zones get (255, 255, 0), preset effects color code 3, custom keys
            // (83, 255, 0) and the other chipset (255, 159, 0).
            if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.Ite8910)
            {
                if (FusionController.myYE == FusionController.YEKeyboard.XE)
                {
                    FusionService.myZoneRed = 255;
                    FusionService.myZoneGreen = 255;
                    FusionService.myZoneBlue = 0;
                    if (bZoneRgbLightBar == true)
                    {
                        KeyboardDomainLogic.FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex + 2, 255, 255, 0, (_ledBrightness / 2));
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex, 255, 255, 0, (_ledBrightness / 2));
                    }


                    if (bZoneRgbLightBar == true)
                    {
                        if (ucNotebook.Service.FusionService.myZoneRgbIndex == ZoneRgb.Left)
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.yellow;
                        }
                        else if (ucNotebook.Service.FusionService.myZoneRgbIndex == ZoneRgb.Center)
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.yellow;
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.yellow;
                        }
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                    }

                }
                else
                {
                    // With both boxes checked, the lightbar timer is started before the keyboard
                    // write, so the lightbar picks up yellow a second later.
                    if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
                    {
                        FusionEventAggregator.BroadCast(((int)Service.FusionService.FusionServiceFunction.Synchronization_ModeColor).ToString(), ((int)KeyboardModel.FusionLightColor.yellow).ToString(), null);
                        return;
                    }
                    else if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
                    {
                        _ledColor = (int)KeyboardModel.FusionLightColor.yellow;
                        _ledSynch = 0;
                        _timerLightbar.Start();
                    }
                    if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
                    {
                        //custom model
                        if (ucNotebook.Service.FusionService.lstCheckedKey.Count < 1)
                        {
                            return;
                        }
                        int myType = KeyboardDomainLogic.FusionLightService.GetLightType();
                        KeyboardDomainLogic.FusionLightService.LoadPictureMatrixValue((KeyboardModel.FusionLightEffect)myType);
                        SetCustomSingleColor(83, 255, 0);
                        KeyboardDomainLogic.FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightColor(3);
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffect();
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                        if (_ledIndex == 0)
                        {
                            myBrightGeneral.SynchLightTypeUi(2);
                        }

                    }
                }
            }
            else
            {
                KeyboardDomainLogic.FusionLightService.myRed = 255;
                KeyboardDomainLogic.FusionLightService.myGreen = 159;
                KeyboardDomainLogic.FusionLightService.myBlue = 0;
                KeyboardDomainLogic.FusionController.UpdateIoneLightType(_ledIndex);
                FusionController.changeLightEffect_Details(0, "effectName");
                RgbHelper.writeFusionLightEffect2RegistryIone();

            }
            myFontView.GetData("ListBoxLostFocus");
        }

        /// <summary>
        /// Set Purple Color Theme
        /// </summary>
        private void SetPurpleColor()
        {
            // Purple per path: zones get (128, 0, 128), preset effects color code 6, custom keys
            // (64, 0, 255) and the other chipset (191, 0, 255).
            if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.Ite8910)
            {
                if (FusionController.myYE == FusionController.YEKeyboard.XE)
                {
                    FusionService.myZoneRed = 128;
                    FusionService.myZoneGreen = 0;
                    FusionService.myZoneBlue = 128;
                    if (bZoneRgbLightBar == true)
                    {
                        // With a zone lightbar and page brightness 67, (128, 0, 128) goes out at
                        // level 33.
                        KeyboardDomainLogic.FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex + 2, 128, 0, 128, (_ledBrightness / 2));
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex, 128, 0, 128, (_ledBrightness / 2));
                    }


                    if (bZoneRgbLightBar == true)
                    {
                        if (ucNotebook.Service.FusionService.myZoneRgbIndex == ZoneRgb.Left)
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.purple;
                        }
                        else if (ucNotebook.Service.FusionService.myZoneRgbIndex == ZoneRgb.Center)
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.purple;
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.purple;
                        }
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                    }

                }
                else
                {
                    if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
                    {
                        FusionEventAggregator.BroadCast(((int)Service.FusionService.FusionServiceFunction.Synchronization_ModeColor).ToString(), ((int)KeyboardModel.FusionLightColor.purple).ToString(), null);
                        return;
                    }
                    else if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
                    {
                        _ledColor = (int)KeyboardModel.FusionLightColor.purple;
                        _ledSynch = 0;
                        _timerLightbar.Start();
                    }
                    if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
                    {
                        //custom model
                        if (ucNotebook.Service.FusionService.lstCheckedKey.Count < 1)
                        {
                            return;
                        }
                        int myType = KeyboardDomainLogic.FusionLightService.GetLightType();
                        KeyboardDomainLogic.FusionLightService.LoadPictureMatrixValue((KeyboardModel.FusionLightEffect)myType);
                        SetCustomSingleColor(64, 0, (byte)255);
                        KeyboardDomainLogic.FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightColor(6);
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffect();
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                        if (_ledIndex == 0)
                        {
                            myBrightGeneral.SynchLightTypeUi(2);
                        }

                    }
                }
            }
            else
            {
                KeyboardDomainLogic.FusionLightService.myRed = 191;
                KeyboardDomainLogic.FusionLightService.myGreen = 0;
                KeyboardDomainLogic.FusionLightService.myBlue = 255;
                KeyboardDomainLogic.FusionController.UpdateIoneLightType(_ledIndex);
                FusionController.changeLightEffect_Details(0, "effectName");
                RgbHelper.writeFusionLightEffect2RegistryIone();

            }
            myFontView.GetData("ListBoxLostFocus");
        }

        /// <summary>
        /// Set White Color Theme
        /// </summary>
        private void SetWhiteColor()
        {
            // White per path: zones get (255, 255, 255), preset effects color code 7, custom keys
            // (34, 238, 85) and the other chipset (255, 255, 255).
            if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.Ite8910)
            {
                if (FusionController.myYE == FusionController.YEKeyboard.XE)
                {
                    FusionService.myZoneRed = 255;
                    FusionService.myZoneGreen = 255;
                    FusionService.myZoneBlue = 255;
                    if (bZoneRgbLightBar == true)
                    {
                        KeyboardDomainLogic.FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex + 2, 255, 255, 255, (_ledBrightness / 2));
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex, 255, 255, 255, (_ledBrightness / 2));
                    }


                    if (bZoneRgbLightBar == true)
                    {
                        if (ucNotebook.Service.FusionService.myZoneRgbIndex == ZoneRgb.Left)
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneLeft = KeyboardModel.FusionLightColor.white;
                        }
                        else if (ucNotebook.Service.FusionService.myZoneRgbIndex == ZoneRgb.Center)
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneCenter = KeyboardModel.FusionLightColor.white;
                        }
                        else
                        {
                            KeyboardDomainLogic.FusionLightService.myZoneRight = KeyboardModel.FusionLightColor.white;
                        }
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                    }

                }
                else
                {
                    if (_isCheckedLightBar == true && _isCheckedKeyboard == false)
                    {
                        FusionEventAggregator.BroadCast(((int)Service.FusionService.FusionServiceFunction.Synchronization_ModeColor).ToString(), ((int)KeyboardModel.FusionLightColor.white).ToString(), null);
                        return;
                    }
                    else if (_isCheckedKeyboard == true && _isCheckedLightBar == true)
                    {
                        _ledColor = (int)KeyboardModel.FusionLightColor.white;
                        _ledSynch = 0;
                        _timerLightbar.Start();
                    }
                    if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
                    {
                        //custom model
                        if (ucNotebook.Service.FusionService.lstCheckedKey.Count < 1)
                        {
                            return;
                        }
                        int myType = KeyboardDomainLogic.FusionLightService.GetLightType();
                        KeyboardDomainLogic.FusionLightService.LoadPictureMatrixValue((KeyboardModel.FusionLightEffect)myType);
                        // Custom keys get (34, 238, 85) for white, the same values
                        // setNewCustomColor uses when pure white is picked.
                        SetCustomSingleColor((byte)(34), (byte)(238), (byte)(85));
                        KeyboardDomainLogic.FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightColor(7);
                        KeyboardDomainLogic.FusionLightService.UpdateLightEffect();
                        KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2Registry();
                        // Unlike the other colors, white on the static effect reports type 1 to
                        // the general UI. This is the value the LedIndex setter reports when the
                        // color code is 7.
                        if (_ledIndex == 0)
                        {
                            myBrightGeneral.SynchLightTypeUi(1);
                        }

                    }
                }
            }
            else
            {
                KeyboardDomainLogic.FusionLightService.myRed = 255;
                KeyboardDomainLogic.FusionLightService.myGreen = 255;
                KeyboardDomainLogic.FusionLightService.myBlue = 255;
                KeyboardDomainLogic.FusionController.UpdateIoneLightType(_ledIndex);
                FusionController.changeLightEffect_Details(0, "effectName");
                RgbHelper.writeFusionLightEffect2RegistryIone();

            }
            myFontView.GetData("ListBoxLostFocus");
        }

        /// <summary>
        /// Set Zone Black Color
        /// </summary>
        private void SetBlackColor()
        {
            // Black has no lightbar handling and no front-view call. On ChipSet.Ite8910 variants
            // other than XE, it acts only on custom layouts.
            if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.Ite8910)
            {
                if (FusionController.myYE == FusionController.YEKeyboard.XE)
                {
                    FusionService.myZoneRed = 0;
                    FusionService.myZoneGreen = 0;
                    FusionService.myZoneBlue = 0;

                    KeyboardDomainLogic.FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex, 255, 255, 255, (_ledBrightness / 2));
                }
                else
                {
                    // Preset effects are left unchanged; only the checked keys of a custom layout
                    // are turned off with (0, 0, 0).
                    if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
                    {
                        //custom model
                        if (ucNotebook.Service.FusionService.lstCheckedKey.Count < 1)
                        {
                            return;
                        }
                        int myType = KeyboardDomainLogic.FusionLightService.GetLightType();
                        KeyboardDomainLogic.FusionLightService.LoadPictureMatrixValue((KeyboardModel.FusionLightEffect)myType);
                        SetCustomSingleColor(0, 0, 0);
                        KeyboardDomainLogic.FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
                    }
                }
            }
            else
            {
                KeyboardDomainLogic.FusionLightService.myRed = 255;
                KeyboardDomainLogic.FusionLightService.myGreen = 255;
                KeyboardDomainLogic.FusionLightService.myBlue = 255;
                KeyboardDomainLogic.FusionController.UpdateIoneLightType(_ledIndex);
                FusionController.changeLightEffect_Details(0, "effectName");
                RgbHelper.writeFusionLightEffect2RegistryIone();

            }
        }
        #endregion

        #region "Profile Function"

        /// <summary>
        /// Add Profile(Edit Mode Ok Command)
        /// </summary>
        /// <param name="myTitle">title</param>
        public void addNewProfile(string myTitle)
        {
            // WriteProfileXml creates the profile entry and returns its id as text.
            // Convert.ToInt32 needs that id to be numeric and throws FormatException otherwise.
            string sId = Helpers.WriteProfileXml(myTitle);
            string myType = "3";
            // XE saves type "1" through the zone helper; other variants save the current light
            // type number.
            if (FusionController.myYE == FusionController.YEKeyboard.XE)
            {
                myType = "1";
            }
            else
            {
                myType = FusionLightService.GetLightType().ToString();
            }

            int myColor = KeyboardDomainLogic.FusionLightService.GetLightColor();
            if (FusionController.myYE == FusionController.YEKeyboard.XE)
            {
                KeyboardDomainLogic.Helpers.saveCurrentProfileLightEffectZoneRgb_G1_Brightness(myType, myColor, (byte)_ledBrightness, (byte)_ledSpeed, (byte)_ledDirection, Convert.ToInt32(sId));
            }
            else
            {
                KeyboardDomainLogic.Helpers.saveCurrentProfileLightEffect(myType, myColor, (byte)_ledBrightness, (byte)_ledSpeed, (byte)_ledDirection, Convert.ToInt32(sId));
            }
            // The new profile becomes the current one in the registry, which updateProfileXml and
            // the reset command read later.
            KeyboardDomainLogic.RgbHelper.writeCurrentProfile2Registry(sId);
        }

        /// <summary>
        /// Update Profile Name By EditMode
        /// </summary>
        /// <param name="id">profile id</param>
        /// <param name="name">profile name</param>
        public void updateProfileName(string id, string name)
        {
            // Delegates the rename to Helpers with the profile id and the new name.
            KeyboardDomainLogic.Helpers.UpdateProfileName(id, name);
        }

        /// <summary>
        /// Get/Set Profile Effect
        /// </summary>
        /// <param name="myType">Profile effect type</param>
        /// <param name="myBrightness">Brightness</param>
        public void UpdateProfileEffect(int myType, int myBrightness)
        {
            // Only fields and notifications change here; nothing is written to the device. Callers
            // load the profile's effect into FusionLightService before calling.
            _ledIndex = myType;
            _ledBrightness = myBrightness;
            OnPropertyChange("LedIndex");
            OnPropertyChange("LedBrightness");
            // Device direction 0 would give -1, so the value is clamped to 0.
            _ledDirection = KeyboardDomainLogic.FusionLightService.GetLightDirection() - 1;
            if (_ledDirection < 0)
            {
                _ledDirection = 0;
            }
            OnPropertyChange("LedDirection");
            // -1 means a custom layout, and Custom1–Custom5 give 1–5; any other light type leaves
            // _ledCustom as it was. A list position resets it to 0.
            if (myType == -1)
            {
                if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom1)
                {
                    _ledCustom = 1;
                }
                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom2)
                {
                    _ledCustom = 2;
                }
                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom3)
                {
                    _ledCustom = 3;
                }
                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom4)
                {
                    _ledCustom = 4;
                }
                else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom5)
                {
                    _ledCustom = 5;
                }
                OnPropertyChange("LedCustom");
            }
            else
            {
                _ledCustom = 0;
                OnPropertyChange("LedCustom");
            }
            ShowHideOptionUi();
        }



        private void updateProfileXml()
        {
            // Saves the current effect into the profile the registry names as current. Nothing is
            // saved when no profile is stored or while the name editor is open.
            string xmlProfileCurrent = KeyboardDomainLogic.RgbHelper.readCurrentProfileOfRegistry();
            if (xmlProfileCurrent != string.Empty)
            {
                string myType = "3";
                // XE saves type "1" with the zone helper; other variants save the live light type
                // number.
                if (FusionController.myYE == FusionController.YEKeyboard.XE)
                {
                    myType = "1";
                }
                else
                {
                    myType = FusionLightService.GetLightType().ToString();
                }

                int myColor = KeyboardDomainLogic.FusionLightService.GetLightColor();
                if (_advancedFormatEditProfile != System.Windows.Visibility.Visible)
                {
                    if (FusionController.myYE == FusionController.YEKeyboard.XE)
                    {
                        KeyboardDomainLogic.Helpers.saveCurrentProfileLightEffectZoneRgb_G1_Brightness(myType, myColor, (byte)_ledBrightness, (byte)_ledSpeed, (byte)_ledDirection, Convert.ToInt32(xmlProfileCurrent));
                    }
                    else
                    {
                        KeyboardDomainLogic.Helpers.saveCurrentProfileLightEffect(myType, myColor, (byte)_ledBrightness, (byte)_ledSpeed, (byte)_ledDirection, Convert.ToInt32(xmlProfileCurrent));
                    }
                }
            }
        }

        /// <summary>
        /// Check Profile Edit Mode
        /// </summary>
        /// <returns>true when editing a profile</returns>
        public bool checkProfileEditMode()
        {
            // Reads the shared FusionService profile mode; checkProfileAddMode does the same for
            // Add.
            if (ucNotebook.Service.FusionService.myProfileMode == ucNotebook.Service.ProfileMode.Edit)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check Profile Add Mode
        /// </summary>
        /// <returns>true when adding a profile</returns>
        public bool checkProfileAddMode()
        {
            if (ucNotebook.Service.FusionService.myProfileMode == ucNotebook.Service.ProfileMode.Add)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region "AI Synch"

        /// <summary>
        /// Update Ai Effect
        /// </summary>
        /// <param name="myType">Led type</param>
        /// <param name="myBrightness">Brightness</param>
        public void UpdateAiEffect(int myType, int myBrightness)
        {
            // The fields are set without notifications until the end. _ledCustom is cleared
            // because the AI effect replaces any custom layout.
            _ledIndex = myType;
            _ledBrightness = myBrightness;
            _ledCustom = 0;
            if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.Ite8910)
            {
                // Zone keyboards step the brightness as the LedBrightness setter does (50 → 32).
                // Type 0 lights all three zones white, type 2 lights zones 1–3 red, green and
                // blue, and other types write nothing.
                if (KeyboardDomainLogic.FusionController.isZoneRgb)
                {
                    int newBrightness = 0;
                    if (_ledBrightness == 0)
                    {
                        newBrightness = 0;
                    }
                    else if (_ledBrightness <= 30)
                    {
                        newBrightness = 24;
                    }
                    else if (_ledBrightness <= 67)
                    {
                        newBrightness = 32;
                    }
                    else
                    {
                        newBrightness = 50;
                    }
                    if (myType == 0)
                    {//color white
                        KeyboardDomainLogic.FusionLightService.SetZoneColors(1, 0xff, 0xff, 0xff, newBrightness);
                        KeyboardDomainLogic.FusionLightService.SetZoneColors(2, 0xff, 0xff, 0xff, newBrightness);
                        KeyboardDomainLogic.FusionLightService.SetZoneColors(3, 0xff, 0xff, 0xff, newBrightness);
                    }
                    else if (myType == 2)
                    {
                        KeyboardDomainLogic.FusionLightService.SetZoneColors(1, 0xff, 0x00, 0x00, newBrightness);
                        KeyboardDomainLogic.FusionLightService.SetZoneColors(2, 0x00, 0xff, 0x00, newBrightness);
                        KeyboardDomainLogic.FusionLightService.SetZoneColors(3, 0x00, 0x00, 0xff, newBrightness);
                    }
                }
                else if (KeyboardDomainLogic.FusionController.myYE == FusionController.YEKeyboard.WE)
                {
                    // The WE variant uses its own steps (0 → 0, 1–30 → 48, 31–67 → 64, higher →
                    // 100) and is forced to effect 0. For example, 50 becomes 64.
                    int newBrightness = 0;
                    if (_ledBrightness == 0)
                    {
                        newBrightness = 0;
                    }
                    else if (_ledBrightness <= 30)
                    {
                        newBrightness = 48;
                    }
                    else if (_ledBrightness <= 67)
                    {
                        newBrightness = 64;
                    }
                    else
                    {
                        newBrightness = 100;
                    }
                    FusionLightService.UpdateLightBrightness(newBrightness);
                    FusionLightService.SetLightEffect(0);
                }
                else
                {
                    // Other variants apply the page brightness and the list position directly.
                    FusionLightService.UpdateLightBrightness(_ledBrightness);
                    FusionLightService.SetLightEffect(_ledIndex);
                }
            }
            else
            {
                FusionController.UpdateIoneLightType(_ledIndex);
                FusionController.changeLightEffect_Details(0, "effectName");
            }
            // Announced after the device write; the registry then records the resulting effect
            // type.
            OnPropertyChange("LedIndex");
            OnPropertyChange("LedCustom");
            OnPropertyChange("LedBrightness");
            ShowHideOptionUi();
            RgbHelper.writeCurrentFusionLightEffectType2Registry();
        }

        /// <summary>
        /// Update gen2 - Zone Ai Effect
        /// </summary>
        /// <param name="myType">Led type</param>
        /// <param name="myBrightness">Brightness</param>
        public void UpdateAiEffectZoneGen2(int myType, int myBrightness)
        {
            // AI type 0 becomes list position 3 and type 2 becomes position 5; in the XE lightbar
            // list those are the Static and Rainbow Wave entries. Other types are used as
            // positions directly.
            if (myType == 0)//AI K0
            {
                _ledIndex = 3;
            }
            else if (myType == 2)//AI K2
            {
                _ledIndex = 5;
            }
            else
            {
                _ledIndex = myType;
            }

            // The service is pointed at the position's effect first, then the brightness is
            // applied and the effect set. Position 3 sends effect 0, position 5 sends 2, and
            // anything else sends its own number.
            KeyboardDomainLogic.FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(_ledIndex);
            _ledBrightness = myBrightness;
            _ledCustom = 0;

            KeyboardDomainLogic.FusionLightService.UpdateLightBrightness(_ledBrightness);
            if (_ledIndex == 3)
            {
                KeyboardDomainLogic.FusionLightService.SetLightEffect(0);
            }
            else if (_ledIndex == 5)
            {
                KeyboardDomainLogic.FusionLightService.SetLightEffect(2);
            }
            else
            {
                KeyboardDomainLogic.FusionLightService.SetLightEffect(_ledIndex);
            }

            OnPropertyChange("LedIndex");
            OnPropertyChange("LedCustom");
            OnPropertyChange("LedBrightness");
            ShowHideOptionUi();
            RgbHelper.writeCurrentFusionLightEffectType2Registry();
        }

        /// <summary>
        /// Update Effect Synchronization Chasser
        /// </summary>
        /// <param name="myType">led type</param>
        /// <param name="myBrightness">brightness</param>
        public void UpdateEffectSynchAllWave(int myType, int myBrightness)
        {
            // Works like UpdateAiEffect, but without the notifications, panel refresh or registry
            // write at the end, so the fields change without the view being told.
            _ledIndex = myType;
            _ledBrightness = myBrightness;
            _ledCustom = 0;
            if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.Ite8910)
            {
                if (KeyboardDomainLogic.FusionController.isZoneRgb)
                {
                    int newBrightness = 0;
                    if (_ledBrightness == 0)
                    {
                        newBrightness = 0;
                    }
                    else if (_ledBrightness <= 30)
                    {
                        newBrightness = 24;
                    }
                    else if (_ledBrightness <= 67)
                    {
                        newBrightness = 32;
                    }
                    else
                    {
                        newBrightness = 50;
                    }
                    // Zone keyboards with a lightbar ignore myType and apply one fixed effect
                    // through SetLightEffect_100. Without a lightbar, the zones are lit as
                    // UpdateAiEffect lights them.
                    if (KeyboardDomainLogic.FusionController.ExistLightBar() == true)
                    {
                        KeyboardDomainLogic.FusionLightService.UpdateLightBrightness(_ledBrightness);
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_100(3, 50, 100, 1, 1, 0);
                    }
                    else
                    {
                        if (myType == 0)
                        {//color white
                            KeyboardDomainLogic.FusionLightService.SetZoneColors(1, 0xff, 0xff, 0xff, newBrightness);
                            KeyboardDomainLogic.FusionLightService.SetZoneColors(2, 0xff, 0xff, 0xff, newBrightness);
                            KeyboardDomainLogic.FusionLightService.SetZoneColors(3, 0xff, 0xff, 0xff, newBrightness);
                        }
                        else if (myType == 2)
                        {
                            KeyboardDomainLogic.FusionLightService.SetZoneColors(1, 0xff, 0x00, 0x00, newBrightness);
                            KeyboardDomainLogic.FusionLightService.SetZoneColors(2, 0x00, 0xff, 0x00, newBrightness);
                            KeyboardDomainLogic.FusionLightService.SetZoneColors(3, 0x00, 0x00, 0xff, newBrightness);
                        }
                    }


                }
                else
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightBrightness(_ledBrightness);
                    KeyboardDomainLogic.FusionLightService.SetLightEffect(_ledIndex);
                }
            }
            else
            {
                FusionController.UpdateIoneLightType(_ledIndex);
                FusionController.changeLightEffect_Details(0, "effectName");
            }
        }

        /// <summary>
        /// Keyboard Led Control By AI Boost
        /// </summary>
        /// <param name="aiBrightness">ai brightness level, -1 resets to wave</param>
        /// <param name="aiType">ai effect type</param>
        public void AiBoostKeyboardLedControl(int aiBrightness, int aiType)
        {
            // -1 restores list position 2 at full brightness through UpdateEffectSynchAllWave and
            // returns.
            if (aiBrightness == -1)
            {
                UpdateEffectSynchAllWave(2, 100);
                return;
            }
            int newBrightness = 100;
            Console.WriteLine("------- my YE --------", ((int)FusionController.myYE).ToString());
            // Maps the level to a brightness. Levels 1–9 give 100 - 10 × level (3 → 70) and 10
            // gives 0. Level 0 gives 0 on XE and WE but 100 elsewhere. 30, 67 and 100 pass
            // through, and any other level keeps the default 100.
            switch (aiBrightness)
            {
                case 0:
                    if (FusionController.myYE == FusionController.YEKeyboard.XE || FusionController.myYE == FusionController.YEKeyboard.WE)
                    {
                        newBrightness = 0;
                    }
                    else
                    {
                        newBrightness = 100;
                    }
                    break;
                case 1:
                    newBrightness = 90;
                    break;
                case 2:
                    newBrightness = 80;
                    break;
                case 3:
                    newBrightness = 70;
                    break;
                case 4:
                    newBrightness = 60;
                    break;
                case 5:
                    newBrightness = 50;
                    break;
                case 6:
                    newBrightness = 40;
                    break;
                case 7:
                    newBrightness = 30;
                    break;
                case 8:
                    newBrightness = 20;
                    break;
                case 9:
                    newBrightness = 10;
                    break;
                case 10:
                    newBrightness = 0;
                    break;
                case 30:
                    newBrightness = 30;
                    break;
                case 67:
                    newBrightness = 67;
                    break;
                case 100:
                    newBrightness = 100;
                    break;
            }

            string modelName = ComHeader.ComData.sBiosModelName;
            // For this fixed list of BIOS model names, levels other than 0 and 100 are flattened
            // to 50 (level 3: 70 → 50) and effect 0 is applied; nothing after this block runs.
            if (modelName == "AERO 5 YE" || modelName == "AERO 5 WE" || modelName == "AERO 5 XE" || modelName == "AERO 5 SE" || modelName == "AERO 5 KE" || modelName == "AERO 17 YE5" || modelName == "AERO 17 XE5" || modelName == "AERO 17 KE5")
            {
                if (aiBrightness != 0 && aiBrightness != 100)
                {
                    newBrightness = 50;
                }
                FusionLightService.UpdateLightBrightness(newBrightness);
                FusionLightService.SetLightEffect(0);
                return;
            }

            int newType = 0;
            // aiType chooses the effect. 0 gives list position 2 with the default direction, 1
            // gives position 0 with color code 7 and white RGB, and 2 gives the position saved in
            // the registry with color code 5 and RGB (255, 66, 0). Other values keep position 0
            // and the current color.
            switch (aiType)
            {
                case 0:
                    newType = 2;
                    FusionLightService.myIoneDirection = default(KeyboardModel.IoneDirection);
                    break;
                case 1:
                    newType = 0;
                    FusionLightService.UpdateLightColor(7);
                    FusionLightService.myRed = 255;
                    FusionLightService.myGreen = 255;
                    FusionLightService.myBlue = 255;
                    break;
                case 2:
                    newType = GetCurrentLedTypeFromRegistry();
                    FusionLightService.UpdateLightColor(5);
                    FusionLightService.myRed = 255;
                    FusionLightService.myGreen = 66;
                    FusionLightService.myBlue = 0;
                    break;
            }

            string deviceId = FusionController.GetDeviceId();
            string vendorId = FusionController.GetVendorId();
            // Two device/vendor id pairs take their own routes: the first goes to
            // UpdateAiEffectZoneGen2, and the second writes zone colors in the next block.
            if (deviceId.ToUpper() == "7A41" && vendorId == "0414")
            {
                UpdateAiEffectZoneGen2(newType, newBrightness);
                return;
            }
            if (deviceId.ToUpper() == "7A41" && vendorId == "1044")
            {
                _ledBrightness = newBrightness;
                // Zone step from the new brightness, as elsewhere: 70 → 50, 30 → 24, 0 → 0.
                int zoneBrightness = 0;
                if (_ledBrightness == 0)
                {
                    zoneBrightness = 0;
                }
                else if (_ledBrightness <= 30)
                {
                    zoneBrightness = 24;
                }
                else if (_ledBrightness <= 67)
                {
                    zoneBrightness = 32;
                }
                else
                {
                    zoneBrightness = 50;
                }
                // aiType 0 lights the zones red, green and blue, and 1 lights them all white. Type
                // 2 keeps each zone's current color and only changes its level.
                if (aiType == 0)
                {
                    FusionLightService.SetZoneColors(1, 0xff, 0x00, 0x00, zoneBrightness);
                    FusionLightService.SetZoneColors(2, 0x00, 0xff, 0x00, zoneBrightness);
                    FusionLightService.SetZoneColors(3, 0x00, 0x00, 0xff, zoneBrightness);
                }
                else if (aiType == 1)
                {
                    FusionLightService.SetZoneColors(1, 0xff, 0xff, 0xff, zoneBrightness);
                    FusionLightService.SetZoneColors(2, 0xff, 0xff, 0xff, zoneBrightness);
                    FusionLightService.SetZoneColors(3, 0xff, 0xff, 0xff, zoneBrightness);
                }
                else if (aiType == 2)
                {
                    // Each zone is read back after a 65 ms pause and rewritten with the new step,
                    // so this loop blocks for about 200 ms.
                    for (int zone = 1; zone <= 3; zone++)
                    {
                        FusionLightService.GetZoneColor(zone);
                        System.Threading.Thread.Sleep(65);
                        ucNotebook.Service.FusionService.myZoneRed = FusionLightService.GetZoneRgbValue(3);
                        ucNotebook.Service.FusionService.myZoneGreen = FusionLightService.GetZoneRgbValue(4);
                        ucNotebook.Service.FusionService.myZoneBlue = FusionLightService.GetZoneRgbValue(5);
                        FusionLightService.SetZoneColors(zone, ucNotebook.Service.FusionService.myZoneRed, ucNotebook.Service.FusionService.myZoneGreen, ucNotebook.Service.FusionService.myZoneBlue, zoneBrightness);
                    }
                    // The loop leaves zone 3's color in FusionService's fields, so the selected
                    // zone is read again to put its own color back there.
                    FusionLightService.GetZoneColor((int)ucNotebook.Service.FusionService.myZoneRgbIndex);
                    System.Threading.Thread.Sleep(65);
                    ucNotebook.Service.FusionService.myZoneRed = FusionLightService.GetZoneRgbValue(3);
                    ucNotebook.Service.FusionService.myZoneGreen = FusionLightService.GetZoneRgbValue(4);
                    ucNotebook.Service.FusionService.myZoneBlue = FusionLightService.GetZoneRgbValue(5);
                }
                // Only brightness is announced; this route does not change the list selection.
                OnPropertyChange("LedBrightness");
                return;
            }
            // Every other device goes through UpdateAiEffect with the chosen position and
            // brightness.
            UpdateAiEffect(newType, newBrightness);
        }


        /// <summary>
        /// Check Led Function By ListView Loaded
        /// </summary>
        /// <param name="titles">Effect Name Lists</param>
        public void setUICulture(List<string> titles)
        {
            Console.WriteLine("-------- set ui culutre ---------");
            // Runs once per instance. The flag is set before the empty-list check, so an empty
            // first call also blocks later calls.
            if (uiCultureInit == false)
            {
                uiCultureInit = true;
            }
            else
            {
                return;
            }
            
            if (titles.Count < 1)
            {
                return;
            }

            // The selection is parked at -1 and announced before the list is cleared, so the view
            // holds no selection while the list is rebuilt; the old value is restored afterwards.
            int oldTypes = _ledIndex;
            _ledIndex = -1;
            OnPropertyChange("LedIndex");
            _ledGroup.Clear();

            // For WE the method returns after clearing: the list stays empty, LedIndex stays -1
            // and no finish broadcast is sent.
            if (FusionController.myYE == FusionController.YEKeyboard.WE)
            {
                return;
            }
            else if (FusionController.myYE == FusionController.YEKeyboard.XE)
            {
                if (KeyboardDomainLogic.FusionController.ExistLightBar() == true)
                {
                    Console.WriteLine("---- zone rgb --- light var -----");
                    // Localized names fill positions 3–6 from titles 0, 1, 2 and 8; the three
                    // presets and Custom keep their fixed names.
                    _ledGroup = new ObservableCollection<Model.LedType>()
                    {
                        new Model.LedType { Name="Sunset",  PictureIcon="../Assets/Rgb/default/button_merge.png", PictureIconClick="../Assets/Rgb/click/button_merge.png" ,PictureIconHover="../Assets/Rgb/hover/button_merge.png"},
                        new Model.LedType { Name="Sunset 2",  PictureIcon="../Assets/Rgb/default/button_merge.png", PictureIconClick="../Assets/Rgb/click/button_merge.png" ,PictureIconHover="../Assets/Rgb/hover/button_merge.png"},
                        new Model.LedType { Name="Sunset 3",  PictureIcon="../Assets/Rgb/default/button_merge.png", PictureIconClick="../Assets/Rgb/click/button_merge.png" ,PictureIconHover="../Assets/Rgb/hover/button_merge.png"},
                        new Model.LedType { Name=titles[0],  PictureIcon="../Assets/Rgb/default/button_STATIC.png", PictureIconClick="../Assets/Rgb/click/button_STATIC.png",PictureIconHover="../Assets/Rgb/hover/button_STATIC.png" },
                        new Model.LedType { Name=titles[1],  PictureIcon="../Assets/Rgb/default/button_PULSE.png", PictureIconClick="../Assets/Rgb/click/button_PULSE.png" ,PictureIconHover="../Assets/Rgb/hover/button_PULSE.png"},
                        new Model.LedType { Name=titles[2],  PictureIcon="../Assets/Rgb/default/button_WAVE.png", PictureIconClick="../Assets/Rgb/click/button_WAVE.png"  ,PictureIconHover="../Assets/Rgb/hover/button_WAVE.png"},
                        new Model.LedType { Name=titles[8],  PictureIcon="../Assets/Rgb/default/button_CYCLE.png", PictureIconClick="../Assets/Rgb/click/button_CYCLE.png",PictureIconHover="../Assets/Rgb/hover/button_CYCLE.png" },
                        new Model.LedType { Name="Custom",  PictureIcon="../Assets/Rgb/default/button_firework.png", PictureIconClick="../Assets/Rgb/click/button_firework.png" ,PictureIconHover="../Assets/Rgb/hover/button_firework.png"}
                    };
                }
                else
                {
                    Console.WriteLine("---- zone rgb only -----");
                    _ledGroup = new ObservableCollection<Model.LedType>()
                    {
                        new Model.LedType { Name=titles[0],  PictureIcon="../Assets/Rgb/default/button_STATIC.png", PictureIconClick="../Assets/Rgb/click/button_STATIC.png",PictureIconHover="../Assets/Rgb/hover/button_STATIC.png" }
                    };
                }
                
            }
            else
            {
                // titles must hold at least 12 names here, and at least 9 or 1 in the XE branches;
                // fewer throws ArgumentOutOfRangeException. The order must match the constructor's
                // list, because the index maps elsewhere depend on it.
                _ledGroup = new ObservableCollection<Model.LedType>()
                {
                    new Model.LedType { Name=titles[0],  PictureIcon="../Assets/Rgb/default/button_STATIC.png", PictureIconClick="../Assets/Rgb/click/button_STATIC.png",PictureIconHover="../Assets/Rgb/hover/button_STATIC.png" },
                    new Model.LedType { Name=titles[1],  PictureIcon="../Assets/Rgb/default/button_PULSE.png", PictureIconClick="../Assets/Rgb/click/button_PULSE.png" ,PictureIconHover="../Assets/Rgb/hover/button_PULSE.png"},
                    new Model.LedType { Name=titles[2],  PictureIcon="../Assets/Rgb/default/button_WAVE.png", PictureIconClick="../Assets/Rgb/click/button_WAVE.png"  ,PictureIconHover="../Assets/Rgb/hover/button_WAVE.png"},
                    new Model.LedType { Name=titles[3],  PictureIcon="../Assets/Rgb/default/button_reactive.png", PictureIconClick="../Assets/Rgb/click/button_reactive-2.png"  ,PictureIconHover="../Assets/Rgb/hover/button_bloom.png"},
                    new Model.LedType { Name=titles[4],  PictureIcon="../Assets/Rgb/default/button_marquee.png", PictureIconClick="../Assets/Rgb/click/button_marquee.png"  ,PictureIconHover="../Assets/Rgb/hover/button_marquee.png"},
                    new Model.LedType { Name=titles[5],  PictureIcon="../Assets/Rgb/default/button_circle.png", PictureIconClick="../Assets/Rgb/click/button_circle.png" ,PictureIconHover="../Assets/Rgb/hover/button_circle.png"},
                    new Model.LedType { Name=titles[6],  PictureIcon="../Assets/Rgb/default/button_rainbow.png", PictureIconClick="../Assets/Rgb/click/button_rainbow.png"  ,PictureIconHover="../Assets/Rgb/hover/button_rainbow.png"},
                    new Model.LedType { Name=titles[7],  PictureIcon="../Assets/Rgb/default/button_ripple.png", PictureIconClick="../Assets/Rgb/click/button_ripple-2.png",PictureIconHover="../Assets/Rgb/hover/button_bloom.png" },
                    new Model.LedType { Name=titles[8],  PictureIcon="../Assets/Rgb/default/button_CYCLE.png", PictureIconClick="../Assets/Rgb/click/button_CYCLE.png",PictureIconHover="../Assets/Rgb/hover/button_CYCLE.png" },
                    new Model.LedType { Name=titles[9],  PictureIcon="../Assets/Rgb/default/button_droplet.png", PictureIconClick="../Assets/Rgb/click/button_droplet.png"  ,PictureIconHover="../Assets/Rgb/hover/DROPLET_BN_02.png"},
                    new Model.LedType { Name=titles[10],  PictureIcon="../Assets/Rgb/default/button_hedge.png", PictureIconClick="../Assets/Rgb/click/button_hedge.png"  ,PictureIconHover="../Assets/Rgb/hover/button_hedge.png"},
                    new Model.LedType { Name=titles[11],  PictureIcon="../Assets/Rgb/default/button_spiral.png", PictureIconClick="../Assets/Rgb/click/button_spiral.png" ,PictureIconHover="../Assets/Rgb/hover/button_spiral.png"},
                };
            }
            // The field was replaced directly, so the new list and the restored selection are
            // announced here.
            OnPropertyChange("LedGroup");
            _ledIndex = oldTypes;
            OnPropertyChange("LedIndex");

            // Tells listeners that the localized list is in place.
            FusionEventAggregator.BroadCast(((int)Service.FusionService.FusionServiceFunction.ViewModelLoadData_Finish).ToString(), null, null);
        }
        public bool checkZoneOrAllWhiteKb()
        {
            // True only for ChipSet.Ite8910 with the WE or XE variant, the two variants with their
            // own zone or all-white handling elsewhere in the class.
            if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.Ite8910)
            {
                if (FusionController.myYE == FusionController.YEKeyboard.WE || FusionController.myYE == FusionController.YEKeyboard.XE)
                {
                    return true;

                }
            }
            return false;
        }
        /// <summary>
        /// Set by the first setUICulture call and never cleared.
        /// </summary>
        bool uiCultureInit = false;
        #endregion

        public bool ProfileChangeEvent()
        {
            bool returnFlag = false;
            // Switches the shared profile mode to Add. If a profile change is pending, it loads
            // the current registry profile (XE through the zone loader) and maps its light type to
            // a list position. Returns true only when a change was pending.
            ucNotebook.Service.FusionService.myProfileMode = ucNotebook.Service.ProfileMode.Add;
            if (ucNotebook.Service.FusionService.profileChange != string.Empty)
            {
                string oldProfileString = KeyboardDomainLogic.RgbHelper.readCurrentProfileOfRegistry();
                if (oldProfileString != string.Empty)
                {
                    if (FusionController.myYE == FusionController.YEKeyboard.XE)
                    {
                        Helpers.LoadProfileLightEffectZoneRgb(Convert.ToInt32(oldProfileString));
                    }
                    else
                    {
                        Helpers.LoadProfileLightEffect(Convert.ToInt32(oldProfileString));
                    }
                }
                // Starts from the raw light type and replaces it with the list position for known
                // effects; custom layouts give -1. An unknown type keeps its raw number, and Wave,
                // for example, gives 2.
                int _ledSelectZoneIndex = FusionLightService.GetLightType();
                if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Static)
                {
                    _ledSelectZoneIndex = 0;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Breathing)
                {
                    _ledSelectZoneIndex = 1;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Wave)
                {
                    _ledSelectZoneIndex = 2;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.FadeOnKeypress)
                {
                    _ledSelectZoneIndex = 3;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Marquee)
                {
                    _ledSelectZoneIndex = 4;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.CircleMarquee)
                {
                    _ledSelectZoneIndex = 5;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.RainbowMarquee)
                {
                    _ledSelectZoneIndex = 6;
                }

                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Ripple)
                {
                    _ledSelectZoneIndex = 7;
                }

                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Neon)
                {
                    _ledSelectZoneIndex = 8;
                }

                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Raindrop)
                {
                    _ledSelectZoneIndex = 9;
                }

                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Hedge)
                {
                    _ledSelectZoneIndex = 10;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Rotate)
                {
                    _ledSelectZoneIndex = 11;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom1)
                {
                    _ledSelectZoneIndex = -1;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom2)
                {
                    _ledSelectZoneIndex = -1;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom3)
                {
                    _ledSelectZoneIndex = -1;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom4)
                {
                    _ledSelectZoneIndex = -1;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom5)
                {
                    _ledSelectZoneIndex = -1;
                }
                // Brightness is passed as 100 here rather than read from the loaded profile.
                UpdateProfileEffect(_ledSelectZoneIndex, 100);
                returnFlag = true;
            }

            return returnFlag;
        }
        /// <summary>
        /// Edit profile Event
        /// </summary>
        /// <returns></returns>
        public bool EditProfileEvent()
        {
            bool returnFlag = false;
            // Dispatches on the shared profile mode. Import loads a profile file into the device
            // state, Export writes the current state to one, and other modes return false.
            if (ucNotebook.Service.FusionService.myProfileMode == ucNotebook.Service.ProfileMode.Import)
            {
                if (FusionController.myYE == FusionController.YEKeyboard.XE)
                {
                    // XE import: after loading, the selected zone's color is read back and its
                    // level doubled onto the page scale (25 → 50). The method then returns true at
                    // once.
                    Helpers.ImportProfileLightEffectZoneRgb(ucNotebook.Service.FusionService.profileName);

                    FusionLightService.GetZoneColor((int)ucNotebook.Service.FusionService.myZoneRgbIndex);
                    System.Threading.Thread.Sleep(65);
                    ucNotebook.Service.FusionService.myZoneRed = FusionLightService.GetZoneRgbValue(3);
                    ucNotebook.Service.FusionService.myZoneGreen = FusionLightService.GetZoneRgbValue(4);
                    ucNotebook.Service.FusionService.myZoneBlue = FusionLightService.GetZoneRgbValue(5);
                    int myZoneBrigh = FusionLightService.GetZoneRgbValue(6);
                    _ledBrightness = myZoneBrigh*2;
                    OnPropertyChange("LedBrightness");
                    return true;
                }
                else
                {
                    // Other imports map the loaded light type to a list position, as
                    // ProfileChangeEvent does, and take the loaded brightness.
                    Helpers.ImportProfileLightEffect(ucNotebook.Service.FusionService.profileName);
                    int _ledSelectZoneIndex = FusionLightService.GetLightType();
                    if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Static)
                    {
                        _ledSelectZoneIndex = 0;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Breathing)
                    {
                        _ledSelectZoneIndex = 1;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Wave)
                    {
                        _ledSelectZoneIndex = 2;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.FadeOnKeypress)
                    {
                        _ledSelectZoneIndex = 3;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Marquee)
                    {
                        _ledSelectZoneIndex = 4;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.CircleMarquee)
                    {
                        _ledSelectZoneIndex = 5;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.RainbowMarquee)
                    {
                        _ledSelectZoneIndex = 6;
                    }

                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Ripple)
                    {
                        _ledSelectZoneIndex = 7;
                    }

                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Neon)
                    {
                        _ledSelectZoneIndex = 8;
                    }

                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Raindrop)
                    {
                        _ledSelectZoneIndex = 9;
                    }

                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Hedge)
                    {
                        _ledSelectZoneIndex = 10;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Rotate)
                    {
                        _ledSelectZoneIndex = 11;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom1)
                    {
                        _ledSelectZoneIndex = -1;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom2)
                    {
                        _ledSelectZoneIndex = -1;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom3)
                    {
                        _ledSelectZoneIndex = -1;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom4)
                    {
                        _ledSelectZoneIndex = -1;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom5)
                    {
                        _ledSelectZoneIndex = -1;
                    }
                    int _ledSelectBrightness = FusionLightService.GetFusionBrightness();
                    UpdateProfileEffect(_ledSelectZoneIndex, _ledSelectBrightness);
                    returnFlag = true;
                }


            }
            else if (ucNotebook.Service.FusionService.myProfileMode == ucNotebook.Service.ProfileMode.Export)
            {
                // The effect name comes from the enum's general format, so a value with no enum
                // name exports as its number.
                string myType = ((KeyboardModel.FusionLightEffect)FusionLightService.GetLightType()).ToString("g");//label
                int myColor = KeyboardDomainLogic.FusionLightService.GetLightColor();
                int mySpeed = KeyboardDomainLogic.FusionLightService.GetFusionSpeed();
                int myBrightness = KeyboardDomainLogic.FusionLightService.GetFusionBrightness();
                int myDirection = KeyboardDomainLogic.FusionLightService.GetLightDirection();
                if (FusionController.myYE == FusionController.YEKeyboard.XE)
                {
                    // XE export reads all three zones, each after a 65 ms pause, and builds
                    // "r,g,b|r,g,b|r,g,b|L|C|R" with each level doubled, so zones at 25 end in
                    // "|50|50|50". FusionService's color fields end up holding zone 3's color.
                    FusionLightService.GetZoneColor(1);
                    System.Threading.Thread.Sleep(65);
                    ucNotebook.Service.FusionService.myZoneRed = FusionLightService.GetZoneRgbValue(3);
                    ucNotebook.Service.FusionService.myZoneGreen = FusionLightService.GetZoneRgbValue(4);
                    ucNotebook.Service.FusionService.myZoneBlue = FusionLightService.GetZoneRgbValue(5);
                    int myBrightLeft = FusionLightService.GetZoneRgbValue(6);
                    string myZoneLeft = ucNotebook.Service.FusionService.myZoneRed + "," + ucNotebook.Service.FusionService.myZoneGreen + "," + ucNotebook.Service.FusionService.myZoneBlue;

                    FusionLightService.GetZoneColor(2);
                    System.Threading.Thread.Sleep(65);
                    ucNotebook.Service.FusionService.myZoneRed = FusionLightService.GetZoneRgbValue(3);
                    ucNotebook.Service.FusionService.myZoneGreen = FusionLightService.GetZoneRgbValue(4);
                    ucNotebook.Service.FusionService.myZoneBlue = FusionLightService.GetZoneRgbValue(5);
                    int myBrightCenter = FusionLightService.GetZoneRgbValue(6);
                    string myZoneCenter = ucNotebook.Service.FusionService.myZoneRed + "," + ucNotebook.Service.FusionService.myZoneGreen + "," + ucNotebook.Service.FusionService.myZoneBlue;

                    FusionLightService.GetZoneColor(3);
                    System.Threading.Thread.Sleep(65);
                    ucNotebook.Service.FusionService.myZoneRed = FusionLightService.GetZoneRgbValue(3);
                    ucNotebook.Service.FusionService.myZoneGreen = FusionLightService.GetZoneRgbValue(4);
                    ucNotebook.Service.FusionService.myZoneBlue = FusionLightService.GetZoneRgbValue(5);
                    int myBrightRight = FusionLightService.GetZoneRgbValue(6);
                    string myZoneRight = ucNotebook.Service.FusionService.myZoneRed + "," + ucNotebook.Service.FusionService.myZoneGreen + "," + ucNotebook.Service.FusionService.myZoneBlue;
                    string myZone = myZoneLeft + "|" + myZoneCenter + "|" + myZoneRight + "|" + (myBrightLeft * 2).ToString() + "|" + (myBrightCenter * 2).ToString() + "|" + (myBrightRight * 2).ToString();
                    KeyboardDomainLogic.Helpers.ExportProfileXml(ucNotebook.Service.FusionService.profileName, myType, myColor, (byte)myBrightness, (byte)mySpeed, (byte)myDirection, myZone);
                }
                else
                {
                    // Custom layouts export their key matrix as a string; other effects export an
                    // empty extra field.
                    string custom5 = string.Empty;
                    if (myType.ToLower().Contains("custom"))
                    {
                        KeyboardDomainLogic.FusionLightService.LoadPictureMatrixValue((KeyboardModel.FusionLightEffect)KeyboardDomainLogic.FusionLightService.GetLightType());
                        custom5 = KeyboardDomainLogic.FusionLightService.GetPictureMatrixString();
                    }
                    KeyboardDomainLogic.Helpers.ExportProfileXml(ucNotebook.Service.FusionService.profileName, myType, myColor, (byte)myBrightness, (byte)mySpeed, (byte)myDirection, custom5);
                }

                returnFlag = true;
            }
            return returnFlag;
        }

        /// <summary>
        /// Show/Hide keyboard Option UI
        /// </summary>
        private void ShowHideOptionUi()
        {
            // The zone panel starts collapsed on every call; only the XE branch can show it again.
            _advancedFormatZoneRgb = Visibility.Collapsed;
            if (FusionController.myChipSet == FusionController.ChipSet.Ite8910)
            {
                // WE gets a fixed all-white layout, announced here. The return skips the shared
                // announcements at the end.
                if (FusionController.myYE == FusionController.YEKeyboard.WE)
                {
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Collapsed;
                    _advancedFormatSpeed = Visibility.Collapsed;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    _advancedFormatCustom = Visibility.Collapsed;
                    _advancedFormatColorsAllWhite = Visibility.Visible;
                    _advancedFormatStaticKb = Visibility.Visible;
                    _advancedFormatCustomKb = Visibility.Collapsed;
                    _advancedFormatProfile = Visibility.Collapsed;
                    _advancedFormatColorPicker = Visibility.Collapsed;

                    OnPropertyChange("AdvancedFormatDirection");
                    OnPropertyChange("AdvancedFormatColors");
                    OnPropertyChange("AdvancedFormatSpeed");
                    OnPropertyChange("AdvancedFormatDirectionClock");
                    OnPropertyChange("AdvancedFormatCustom");
                    OnPropertyChange("AdvancedFormatColorsAllWhite");
                    OnPropertyChange("AdvancedFormatStaticKb");
                    OnPropertyChange("AdvancedFormatCustomKb");
                    OnPropertyChange("AdvancedFormatProfile");
                    OnPropertyChange("AdvancedFormatColorPicker");
                    return;
                }
                else if (FusionController.myYE == FusionController.YEKeyboard.XE)
                {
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
                    int _ledSelectZoneIndex = FusionLightService.GetLightTypeZoneRgb();
                    switch (_ledSelectZoneIndex)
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
                            _advancedFormatDirection = Visibility.Visible;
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
                    OnPropertyChange("AdvancedFormatEditProfile");
                    // With a zone lightbar, the custom panels are hidden and the zone panel shows
                    // only for list position 7 (Custom) and above.
                    if (bZoneRgbLightBar == true)
                    {
                        _advancedFormatCustom = Visibility.Collapsed;
                        _advancedFormatCustomIone = Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatCustom");
                        OnPropertyChange("AdvancedFormatCustomIone");
                        if (_ledIndex < 7)
                        {
                            _advancedFormatZoneRgb = Visibility.Collapsed;
                        }
                        else
                        {
                            _advancedFormatZoneRgb = Visibility.Visible;
                        }
                        OnPropertyChange("AdvancedFormatZoneRgb");
                    }
                    // Returns before the shared announcements, which this branch has already made
                    // itself.
                    return;
                }
                else
                {
                    // Other ChipSet.Ite8910 variants: the per-type switch sets the four main
                    // controls. Types it does not list, such as 51 and up, keep their previous
                    // values until the custom block.
                    _advancedFormatCustom = Visibility.Visible;
                    _advancedFormatColorsAllWhite = Visibility.Collapsed;
                    _advancedFormatProfile = Visibility.Visible;
                    int _ledSelectZoneIndex = FusionLightService.GetLightType();
                    switch (_ledSelectZoneIndex)
                    {
                        case 1://static
                            _advancedFormatDirection = Visibility.Collapsed;
                            _advancedFormatColors = Visibility.Visible;
                            _advancedFormatSpeed = Visibility.Collapsed;
                            _advancedFormatDirectionClock = Visibility.Collapsed;
                            break;
                        case 2://breathing
                            _advancedFormatDirection = Visibility.Collapsed;
                            _advancedFormatColors = Visibility.Visible;
                            _advancedFormatSpeed = Visibility.Visible;
                            _advancedFormatDirectionClock = Visibility.Collapsed;
                            break;
                        case 3://wave
                            _advancedFormatDirection = Visibility.Visible;
                            _advancedFormatColors = Visibility.Collapsed;
                            _advancedFormatSpeed = Visibility.Visible;
                            _advancedFormatDirectionClock = Visibility.Collapsed;
                            break;
                        case 4://fade on keypress
                        case 7://flash on keypress
                            _advancedFormatDirection = Visibility.Collapsed;
                            _advancedFormatColors = Visibility.Visible;
                            _advancedFormatSpeed = Visibility.Collapsed;
                            _advancedFormatDirectionClock = Visibility.Collapsed;
                            break;
                        case 5://marquee
                        case 11://circle marquee
                            _advancedFormatDirection = Visibility.Collapsed;
                            _advancedFormatColors = Visibility.Visible;
                            _advancedFormatSpeed = Visibility.Visible;
                            _advancedFormatDirectionClock = Visibility.Collapsed;
                            break;
                        case 9://rainbow marquee
                            _advancedFormatDirection = Visibility.Collapsed;
                            _advancedFormatColors = Visibility.Collapsed;
                            _advancedFormatSpeed = Visibility.Visible;
                            _advancedFormatDirectionClock = Visibility.Collapsed;
                            break;
                        case 6://ripple
                            _advancedFormatDirection = Visibility.Collapsed;
                            _advancedFormatColors = Visibility.Visible;
                            _advancedFormatSpeed = Visibility.Visible;
                            _advancedFormatDirectionClock = Visibility.Collapsed;
                            break;
                        case 8://neon
                            _advancedFormatDirection = Visibility.Collapsed;
                            _advancedFormatColors = Visibility.Collapsed;
                            _advancedFormatSpeed = Visibility.Visible;
                            _advancedFormatDirectionClock = Visibility.Collapsed;
                            break;
                        case 10://raindrop
                            _advancedFormatDirection = Visibility.Collapsed;
                            _advancedFormatColors = Visibility.Collapsed;
                            _advancedFormatSpeed = Visibility.Visible;
                            _advancedFormatDirectionClock = Visibility.Collapsed;
                            break;
                        case 13://rotate
                            _advancedFormatDirection = Visibility.Collapsed;
                            _advancedFormatColors = Visibility.Visible;
                            _advancedFormatSpeed = Visibility.Visible;
                            _advancedFormatDirectionClock = Visibility.Visible;
                            break;
                        case 12://hedge
                            _advancedFormatDirection = Visibility.Collapsed;
                            _advancedFormatColors = Visibility.Visible;
                            _advancedFormatSpeed = Visibility.Visible;
                            _advancedFormatDirectionClock = Visibility.Collapsed;
                            break;
                    }
                    //custom
                    if (FusionLightService.GetLightType() >= 51)
                    {
                        int myCustomIndex = _ledCustom;
                        switch (myCustomIndex)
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
                    }
                    else
                    {
                        _advancedFormatStaticKb = Visibility.Visible;
                        _advancedFormatCustomKb = Visibility.Collapsed;
                        _advancedFormatBlackColor = Visibility.Collapsed;
                        _advancedFormatColorPicker = Visibility.Collapsed;
                        _advancedFormatBrightness = Visibility.Visible;
                    }
                    // Brightness is announced only in this branch, since only this branch changes
                    // it.
                    OnPropertyChange("AdvancedFormatBrightness");
                }

            }
            else
            {
                // Other chipset: the controls follow (int)myIoneLightType, from 0 to 17.
                int _ledSelectZoneIndex = (int)FusionLightService.myIoneLightType;
                switch (_ledSelectZoneIndex)
                {
                    case 0:
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Collapsed;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 1:
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 2:
                        _advancedFormatDirection = Visibility.Visible;
                        _advancedFormatColors = Visibility.Collapsed;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 3:
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 4:
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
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
                        _advancedFormatColors = Visibility.Collapsed;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 7:
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 8:
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 9:
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Visible;
                        break;
                    case 10:
                        _advancedFormatDirection = Visibility.Collapsed;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 11:
                        _advancedFormatDirection = Visibility.Visible;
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
                    case 13:
                        _advancedFormatDirection = Visibility.Visible;
                        _advancedFormatColors = Visibility.Visible;
                        _advancedFormatSpeed = Visibility.Visible;
                        _advancedFormatDirectionClock = Visibility.Collapsed;
                        break;
                    case 14:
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
            // Shared announcements for the branches that did not return early.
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
        /// Show/Hide Option UI by Zone Rgb
        /// </summary>
        private void ShowHideOptionUiZoneRgb()
        {
        }

        /// <summary>
        /// Show/Hide LightBarUi By Lightbar Type
        /// </summary>
        /// <param name="mLightbarType">lightbar type</param>
        private void ShowHideOptionUi_Lightbar(int mLightbarType)
        {
            // Sets the four main controls for a lightbar effect type received in a message. The
            // type numbers mostly follow the keyboard switch in ShowHideOptionUi, plus 64, 65 and
            // 67, which only this switch handles. Unlisted types keep the previous state.
            switch (mLightbarType)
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
                    _advancedFormatDirectionClock = Visibility.Visible;
                    break;
                case 12:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 64:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 65:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
                case 67:
                    _advancedFormatDirection = Visibility.Collapsed;
                    _advancedFormatColors = Visibility.Visible;
                    _advancedFormatSpeed = Visibility.Visible;
                    _advancedFormatDirectionClock = Visibility.Collapsed;
                    break;
            }
            OnPropertyChange("AdvancedFormatDirection");
            OnPropertyChange("AdvancedFormatColors");
            OnPropertyChange("AdvancedFormatSpeed");
            OnPropertyChange("AdvancedFormatDirectionClock");
        }
        bool localAllWhie = false;
        /// <summary>
        /// Set at construction when an XE keyboard has a lightbar. It selects the zone variants of
        /// the effect, brightness, color and timer handling throughout the class.
        /// </summary>
        bool bZoneRgbLightBar = false;
        /// <summary>
        /// Set at construction when any keyboard reports a lightbar. It makes the setters leave the
        /// keyboard alone while only the lightbar is checked.
        /// </summary>
        bool bRgbLightBar = false;

        /// <summary>
        /// Update Color Synch Lightbar Theme
        /// </summary>
        private int _ledSynch = 0;

        /// <summary>
        /// Get Current Led Type From Registry
        /// </summary>
        /// <returns>current led type</returns>
        private int GetCurrentLedTypeFromRegistry()
        {
            // Reads the saved effect name in upper case and accepts spaced or unspaced spellings,
            // so "Rainbow Marquee" and "RAINBOWMARQUEE" both give 6. It also sets
            // FusionLightService.myLightType as a side effect. Fade and flash both return 3 and
            // custom layouts return 0. An unknown name returns 0 and leaves myLightType as it was.
            var currentLightType = 0;
            string registeryLightType = RgbHelper.readCurrentFusionLightEffectTypeOfRegistry().ToUpper();
            if (registeryLightType == "STATIC")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.Static;
                currentLightType = 0;
            }
            else if (registeryLightType == "BREATHING")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.Breathing;
                currentLightType = 1;
            }
            else if (registeryLightType == "WAVE")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.Wave;
                currentLightType = 2;
            }
            else if (registeryLightType == "FADE ON KEYPRESS" || registeryLightType == "FADEONKEYPRESS")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.FadeOnKeypress;
                currentLightType = 3;
            }
            else if (registeryLightType == "MARQUEE")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.Marquee;
                currentLightType = 4;
            }
            else if (registeryLightType == "RIPPLE")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.Ripple;
                currentLightType = 7;
            }
            else if (registeryLightType == "FLASH ON KEYPRESS" || registeryLightType == "FLASHONKEYPRESS")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.FlashOnKeypress;
                currentLightType = 3;
            }
            else if (registeryLightType == "NEON")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.Neon;
                currentLightType = 8;
            }
            else if (registeryLightType == "RAINBOW MARQUEE" || registeryLightType == "RAINBOWMARQUEE")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.RainbowMarquee;
                currentLightType = 6;
            }
            else if (registeryLightType == "RAINDROP")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.Raindrop;
                currentLightType = 9;
            }
            else if (registeryLightType == "CIRCLE MARQUEE" || registeryLightType == "CIRCLEMARQUEE")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.CircleMarquee;
                currentLightType = 5;
            }
            else if (registeryLightType == "HEDGE")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.Hedge;
                currentLightType = 10;
            }
            else if (registeryLightType == "ROTATE")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.Rotate;
                currentLightType = 11;
            }
            else if (registeryLightType == "CUSTOM 1" || registeryLightType == "CUSTOM1")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.Custom1;
                currentLightType = 0;
            }
            else if (registeryLightType == "CUSTOM 2" || registeryLightType == "CUSTOM2")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.Custom2;
                currentLightType = 0;
            }
            else if (registeryLightType == "CUSTOM 3" || registeryLightType == "CUSTOM3")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.Custom3;
                currentLightType = 0;
            }
            else if (registeryLightType == "CUSTOM 4" || registeryLightType == "CUSTOM4")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.Custom4;
                currentLightType = 0;
            }
            else if (registeryLightType == "CUSTOM 5" || registeryLightType == "CUSTOM5")
            {
                KeyboardDomainLogic.FusionLightService.myLightType = KeyboardModel.FusionLightEffect.Custom5;
                currentLightType = 0;
            }
            return currentLightType;
        }

        #region "Dynamic LED AI"

        /// <summary>
        /// Backup Before Synch Lightbar
        /// </summary>
        public void beforeSynch()
        {//write current ui effect type into registry
            // Saves the current effect to the registry, then remembers the list position, or -1
            // together with the custom number.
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
            // XE also snapshots each zone's color and level and the selected zone, reading each
            // zone after a 65 ms pause.
            if (FusionController.myYE == FusionController.YEKeyboard.XE)
            {
                oldZoneIndex = (int)ucNotebook.Service.FusionService.myZoneRgbIndex;

                FusionLightService.GetZoneColor(1);
                System.Threading.Thread.Sleep(65);
                zoneLeft_R = FusionLightService.GetZoneRgbValue(3);
                zoneLeft_G = FusionLightService.GetZoneRgbValue(4);
                zoneLeft_B = FusionLightService.GetZoneRgbValue(5);
                zoneLeft_Brightness = FusionLightService.GetZoneRgbValue(6);

                FusionLightService.GetZoneColor(2);
                System.Threading.Thread.Sleep(65);
                zoneCenter_R = FusionLightService.GetZoneRgbValue(3);
                zoneCenter_G = FusionLightService.GetZoneRgbValue(4);
                zoneCenter_B = FusionLightService.GetZoneRgbValue(5);
                zoneCenter_Brightness = FusionLightService.GetZoneRgbValue(6);

                FusionLightService.GetZoneColor(3);
                System.Threading.Thread.Sleep(65);
                zoneRight_R = FusionLightService.GetZoneRgbValue(3);
                zoneRight_G = FusionLightService.GetZoneRgbValue(4);
                zoneRight_B = FusionLightService.GetZoneRgbValue(5);
                zoneRight_Brightness = FusionLightService.GetZoneRgbValue(6);

            }

        }
        /// <summary>
        /// Defaults used if afterSynch restores before any snapshot: left red, center green and
        /// right blue, each at level 50, with zone 1 selected.
        /// </summary>
        int zoneLeft_R = 255;
        int zoneLeft_G = 0;
        int zoneLeft_B = 0;
        int zoneLeft_Brightness = 50;
        int zoneCenter_R = 0;
        int zoneCenter_G = 255;
        int zoneCenter_B = 0;
        int zoneCenter_Brightness = 50;
        int zoneRight_R = 0;
        int zoneRight_G = 0;
        int zoneRight_B = 255;
        int zoneRight_Brightness = 50;
        int oldZoneIndex = 1;

        /// <summary>
        /// Restore Synch After Lightbar
        /// </summary>
        public void afterSynch()
        {
            // XE with a zone lightbar resets to the left zone in red at half the page brightness
            // instead of using the snapshot. XE without a lightbar writes the three saved zones
            // back and restores the selected zone.
            if (FusionController.myYE == FusionController.YEKeyboard.XE)
            {
                if (bZoneRgbLightBar == true)
                {
                    FusionService.myZoneRed = 0xff;
                    FusionService.myZoneGreen = 0;
                    FusionService.myZoneBlue = 0;
                    ucNotebook.Service.FusionService.myZoneRgbIndex = ZoneRgb.Left;
                    FusionLightService.SetZoneColors((int)ucNotebook.Service.FusionService.myZoneRgbIndex + 2, 255, 0, 0, _ledBrightness / 2);
                }
                else
                {
                    FusionLightService.SetZoneColors(1, zoneLeft_R, zoneLeft_G, zoneLeft_B, zoneLeft_Brightness);
                    FusionLightService.SetZoneColors(2, zoneCenter_R, zoneCenter_G, zoneCenter_B, zoneCenter_Brightness);
                    FusionLightService.SetZoneColors(3, zoneRight_R, zoneRight_G, zoneRight_B, zoneRight_Brightness);
                    ucNotebook.Service.FusionService.myZoneRgbIndex = (ZoneRgb)oldZoneIndex;
                }

            }
            else
            {
                // Other variants reapply the saved list position through changeLedType. Otherwise
                // they reapply the saved custom number through changeLedTypeCustom, set through
                // the field without a LedCustom notification.
                if (beforeSynchLedIndex > -1)
                {
                    _ledIndex = beforeSynchLedIndex;
                    changeLedType();
                    OnPropertyChange("LedIndex");
                }
                else
                {
                    _ledCustom = beforeSynchLedCustomIndex;
                    changeLedTypeCustom();
                }
            }

        }

        /// <summary>
        /// Set Synch Zone Color
        /// </summary>
        /// <param name="myZone"></param>
        /// <param name="myRed"></param>
        /// <param name="myGreen"></param>
        /// <param name="myBlue"></param>
        /// <param name="myBrightLevel"></param>
        public void setSynchZoneColor(int myZone, int myRed, int myGreen, int myBlue, int myBrightLevel)
        {
            // Passes the zone number, RGB and level straight to the service with no conversion, so
            // callers supply the device's level scale, not the page's.
            KeyboardDomainLogic.FusionLightService.SetZoneColors(myZone, myRed, myGreen, myBlue, myBrightLevel);

        }

        /// <summary>
        /// Set Modify New Custom Color
        /// </summary>
        /// <param name="myRgbNew"></param>
        public void setNewCustomColor(string myRgbNew)
        {
            // Only custom layouts with checked keys react. Characters 2–7 of the text are read as
            // three hex pairs, so "FF336699" gives red 51, green 102 and blue 153. Shorter text
            // throws ArgumentOutOfRangeException, and non-hex digits throw FormatException.
            if (KeyboardDomainLogic.FusionLightService.GetLightType() >= 51)
            {
                //custom model
                if (ucNotebook.Service.FusionService.lstCheckedKey.Count < 1)
                {
                    return;
                }
                int myType = KeyboardDomainLogic.FusionLightService.GetLightType();
                KeyboardDomainLogic.FusionLightService.LoadPictureMatrixValue((KeyboardModel.FusionLightEffect)myType);
                mx1 = myRgbNew.Substring(2, 2);
                int xHi = Convert.ToInt32(mx1, 16);
                xHiRgb = xHi;
                mx2 = myRgbNew.Substring(4, 2);
                int xHi2 = Convert.ToInt32(mx2, 16);
                xHi2Rgb = xHi2;
                mx3 = myRgbNew.Substring(6, 2);
                int xHi3 = Convert.ToInt32(mx3, 16);
                xHi3Rgb = xHi3;
                // Pure white is replaced by (34, 238, 85), the same values SetWhiteColor sends for
                // custom keys.
                if (xHiRgb == 255 && xHi2Rgb == 255 && xHi3Rgb == 255)
                {
                    SetCustomSingleColor((byte)(34), (byte)(238), (byte)(85));
                }
                else
                {
                    SetCustomSingleColor((byte)xHiRgb, (byte)xHi2Rgb, (byte)xHi3Rgb);
                }
                // The edited matrix goes to slot type - 51, so type 52 goes to slot 1.
                KeyboardDomainLogic.FusionLightService.SetPictureMatrix2Device((byte)((byte)myType - 51));
            }
        }
        /// <summary>
        /// RGB KeyColor Single
        /// </summary>
        private string mx1 = string.Empty;
        private string mx2 = string.Empty;
        private string mx3 = string.Empty;
        /// <summary>
        /// RGB KeyColor Single remind red rgb
        /// </summary>
        private int xHiRgbNow = -1;
        private int xHi2RgbNow = -1;
        private int xHi3RgbNow = -1;
        /// <summary>
        /// RGB KeyColor Single Set
        /// </summary>
        private int xHiRgb = -1;
        /// <summary>
        /// Together with xHiRgb, these hold the last parsed green and blue values; all three are -1
        /// until setNewCustomColor first parses a color.
        /// </summary>
        private int xHi2Rgb = -1;
        private int xHi3Rgb = -1;
        #endregion


        #region "Interface"

        /// <summary>
        /// Set General Ui Interface
        /// </summary>
        /// <param name="myGeneralUI">Ui Interface</param>
        public void SetGeneralUI(BrightnessLightType_Interface myGeneralUI)
        {
            // Has to run before LedCustom, LedBrightness or a color handler calls into the general
            // UI; the LedIndex setter is the only caller that checks for null.
            myBrightGeneral = myGeneralUI;
        }

        /// <summary>
        /// Null until SetGeneralUI runs.
        /// </summary>
        public BrightnessLightType_Interface myBrightGeneral;

        #endregion

        #region "Lightbar Timer Tick"

        /// <summary>
        /// Timer Tick Function
        /// </summary>
        /// <param name="sender">intptr</param>
        /// <param name="e">event</param>
        private void OnTickLightbar(object sender, EventArgs e)
        {
            // Stopping first turns each Start into a single delayed write.
            _timerLightbar.Stop();
            // With a zone lightbar, the lightbar keeps its own effect type and color and takes the
            // keyboard's speed, brightness and direction with sync 0.
            if (bZoneRgbLightBar == true)
            {
                KeyboardModel.FusionLightbarEffect temp = KeyboardDomainLogic.FusionLightService.myLightbarType;
                int temp2 = KeyboardDomainLogic.FusionLightService.GetLightbarColor();
                KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_100((byte)temp, (byte)_ledSpeed, (byte)_ledBrightness, (byte)temp2, (byte)_ledDirection, 0);
            }
            else
            {
                // Otherwise the keyboard's effect value from convertLedIndexByUi is sent together
                // with _ledColor and _ledSynch, so the lightbar mirrors the keyboard.
                KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_100((byte)convertLedIndexByUi(), (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)_ledSynch);

            }

        }

        #endregion

        #region "Message Event From MsgListControl"

        /// <summary>
        /// Event For Messages
        /// </summary>
        /// <param name="message">msg index</param>
        /// <param name="data">sound data</param>
        /// <param name="data2"></param>
        private void OnMessageReceived(string message, string data, string data2)
        {
            // Messages carry a FusionServiceFunction number as text. Convert.ToInt32 throws on
            // non-numeric text, and unmatched numbers are ignored.
            int myNewMsg = Convert.ToInt32(message);
            if (myNewMsg == ((int)Service.FusionService.FusionServiceFunction.RgbViewModel_EditProfileName))
            {
                // An empty name leaves the editor closed.
                if (ucNotebook.Service.FusionService.editProfileName.Length < 1)
                {
                    return;
                }
                // Opens the name editor with the name filled in, focused and selected, writing the
                // fields directly and announcing each one.
                _advancedFormatEditProfile = Visibility.Visible;
                OnPropertyChange("AdvancedFormatEditProfile");
                Console.WriteLine("----- profile name ---" + ucNotebook.Service.FusionService.editProfileName);
                _editProfileName = ucNotebook.Service.FusionService.editProfileName;
                OnPropertyChange("EditProfileName");
                _isFocusText = true;
                OnPropertyChange("IsFocusText");
                _isSelectText = true;
                OnPropertyChange("IsSelectText");
            }
            else if (myNewMsg == ((int)Service.FusionService.FusionServiceFunction.RgbViewModel_ImportProfile))
            {
                // Import and export messages both land in EditProfileEvent, which decides by the
                // shared profile mode, not by the message.
                EditProfileEvent();
            }
            else if (myNewMsg == ((int)Service.FusionService.FusionServiceFunction.RgbViewModel_ExportProfile))
            {
                EditProfileEvent();
            }
            else if (myNewMsg == ((int)Service.FusionService.FusionServiceFunction.RgbViewModel_ExportProfileLightType))
            {
                // Takes the name from FusionService and forces Add mode, so SetProfileOk creates a
                // new profile when the name is not empty. The profile the registry then names as
                // current is marked as selected.
                _editProfileName = ucNotebook.Service.FusionService.myProfileName;
                ucNotebook.Service.FusionService.myProfileMode = ucNotebook.Service.ProfileMode.Add;
                SetProfileOk();
                KeyboardDomainLogic.FusionController.UpdateProfileSelectedDateXml(KeyboardDomainLogic.RgbHelper.readCurrentProfileOfRegistry());
            }
            else if (myNewMsg == ((int)Service.FusionService.FusionServiceFunction.RgbViewModel_ProfileUpdateSync))
            {
                // Reloads the current profile like SetResetProfile, but only when a profile change
                // is pending; for non-XE variants the light type mapping feeds
                // UpdateProfileEffect.
                ucNotebook.Service.FusionService.myProfileMode = ucNotebook.Service.ProfileMode.Add;
                if (ucNotebook.Service.FusionService.profileChange != string.Empty)
                {
                    string oldProfileString = KeyboardDomainLogic.RgbHelper.readCurrentProfileOfRegistry();
                    if (oldProfileString != string.Empty)
                    {
                        if (FusionController.myYE == FusionController.YEKeyboard.XE)
                        {

                            // XE: after loading, the selected zone's level is doubled onto the
                            // page scale (25 → 50), the profile is stamped, and the method
                            // returns.
                            Helpers.LoadProfileLightEffectZoneRgb_Gen1_Brightness(Convert.ToInt32(oldProfileString));
                            FusionLightService.GetZoneColor((int)ucNotebook.Service.FusionService.myZoneRgbIndex);
                            System.Threading.Thread.Sleep(65);
                            ucNotebook.Service.FusionService.myZoneRed = FusionLightService.GetZoneRgbValue(3);
                            ucNotebook.Service.FusionService.myZoneGreen = FusionLightService.GetZoneRgbValue(4);
                            ucNotebook.Service.FusionService.myZoneBlue = FusionLightService.GetZoneRgbValue(5);
                            int myZoneBrigh = FusionLightService.GetZoneRgbValue(6);
                            _ledBrightness = myZoneBrigh * 2;
                            OnPropertyChange("LedBrightness");
                            KeyboardDomainLogic.FusionController.UpdateProfileSelectedDateXml(oldProfileString);
                            return;
                        }
                        else
                        {
                            Helpers.LoadProfileLightEffect(Convert.ToInt32(oldProfileString));
                        }
                    }
                    int _ledSelectZoneIndex = FusionLightService.GetLightType();
                    if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Static)
                    {
                        _ledSelectZoneIndex = 0;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Breathing)
                    {
                        _ledSelectZoneIndex = 1;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Wave)
                    {
                        _ledSelectZoneIndex = 2;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.FadeOnKeypress)
                    {
                        _ledSelectZoneIndex = 3;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Marquee)
                    {
                        _ledSelectZoneIndex = 4;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.CircleMarquee)
                    {
                        _ledSelectZoneIndex = 5;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.RainbowMarquee)
                    {
                        _ledSelectZoneIndex = 6;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Ripple)
                    {
                        _ledSelectZoneIndex = 7;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Neon)
                    {
                        _ledSelectZoneIndex = 8;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Raindrop)
                    {
                        _ledSelectZoneIndex = 9;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Hedge)
                    {
                        _ledSelectZoneIndex = 10;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Rotate)
                    {
                        _ledSelectZoneIndex = 11;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom1)
                    {
                        _ledSelectZoneIndex = -1;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom2)
                    {
                        _ledSelectZoneIndex = -1;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom3)
                    {
                        _ledSelectZoneIndex = -1;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom4)
                    {
                        _ledSelectZoneIndex = -1;
                    }
                    else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom5)
                    {
                        _ledSelectZoneIndex = -1;
                    }
                    int _ledSelectBrightness = FusionLightService.GetFusionBrightness();
                    UpdateProfileEffect(_ledSelectZoneIndex, _ledSelectBrightness);
                    KeyboardDomainLogic.FusionController.UpdateProfileSelectedDateXml(oldProfileString);

                }
            }
            else if (myNewMsg == ((int)Service.FusionService.FusionServiceFunction.Synchronization_LightbarEffectChange))
            {
                // With a zone lightbar, the panels are recomputed and speed and brightness
                // reloaded. Otherwise data carries the lightbar effect type as a number.
                if (bZoneRgbLightBar == true)
                {
                    ShowHideOptionUi();
                    _ledSpeed = FusionLightService.GetFusionSpeed();
                    OnPropertyChange("LedSpeed");

                    _ledBrightness = FusionLightService.GetFusionBrightness();
                    OnPropertyChange("LedBrightness");
                }
                else
                {
                    ShowHideOptionUi_Lightbar(Convert.ToInt32(data));
                }

            }
            else if (myNewMsg == ((int)Service.FusionService.FusionServiceFunction.Synchronization_GetBrightness))
            {
                // Reads the selected zone and maps its level onto the page scale as the
                // constructor does: 0 → 0, 1–24 → 30, 25–32 → 67, higher → 100.
                FusionLightService.GetZoneColor((int)ucNotebook.Service.FusionService.myZoneRgbIndex);
                System.Threading.Thread.Sleep(65);
                ucNotebook.Service.FusionService.myZoneRed = FusionLightService.GetZoneRgbValue(3);
                ucNotebook.Service.FusionService.myZoneGreen = FusionLightService.GetZoneRgbValue(4);
                ucNotebook.Service.FusionService.myZoneBlue = FusionLightService.GetZoneRgbValue(5);

                int myZoneBrigh = FusionLightService.GetZoneRgbValue(6);
                if (myZoneBrigh == 0)
                {
                    _ledBrightness = 0;

                }
                else if (myZoneBrigh <= 24)
                {
                    _ledBrightness = 30;
                }
                else if (myZoneBrigh <= 32)
                {
                    _ledBrightness = 67;
                }
                else
                {
                    _ledBrightness = 100;
                }
                OnPropertyChange("LedBrightness");
            }
        }

        /// <summary>
        /// Set EditProfile By Ok Command
        /// </summary>
        private void SetProfileOk()
        {
            // An empty name does nothing, and the editor stays open.
            if (_editProfileName.Length > 0)
            {
                if (ucNotebook.Service.FusionService.myProfileMode == ucNotebook.Service.ProfileMode.Edit)
                {
                    // Edit mode renames the current registry profile and broadcasts "id|name", for
                    // example "3|Work".
                    string oldStr = KeyboardDomainLogic.RgbHelper.readCurrentProfileOfRegistry();
                    updateProfileName(oldStr, _editProfileName);
                    string xx = oldStr + "|" + _editProfileName;
                    FusionEventAggregator.BroadCast(((int)Service.FusionService.FusionServiceFunction.RgbViewModel_UpdateEditProfile).ToString(), xx, null);
                    _advancedFormatEditProfile = Visibility.Collapsed;
                    OnPropertyChange("AdvancedFormatEditProfile");
                }
                else if (ucNotebook.Service.FusionService.myProfileMode == ucNotebook.Service.ProfileMode.Add)
                {//from import event
                    // Add mode resets the device to the default effect first, so the new profile
                    // is saved with that effect, then creates the profile and announces it.
                    changeLedType_ProfileNewDefault();
                    addNewProfile(_editProfileName);
                    ucNotebook.Service.FusionService.editProfileName = _editProfileName;
                    _advancedFormatEditProfile = Visibility.Collapsed;
                    OnPropertyChange("AdvancedFormatEditProfile");
                    FusionEventAggregator.BroadCast(((int)Service.FusionService.FusionServiceFunction.RgbViewModel_UpdateAddProfile).ToString(), _editProfileName, null);
                }
            }
        }

        /// <summary>
        /// Reload LightEffect Of Registry
        /// </summary>
        private void changeLedType_ProfileNewDefault()
        {
            // XE sets zones 1–3 to red, green and blue at level 50 (page 100 halved), with a 100
            // ms pause after each write.
            if (FusionController.myYE == FusionController.YEKeyboard.XE)
            {
                _ledBrightness = 100;
                FusionLightService.SetZoneColors(1, 0xff, 0x00, 0x00, _ledBrightness / 2);
                System.Threading.Thread.Sleep(100);
                FusionLightService.SetZoneColors(2, 0x00, 0xff, 0x00, _ledBrightness / 2);
                System.Threading.Thread.Sleep(100);
                FusionLightService.SetZoneColors(3, 0x00, 0x00, 0xff, _ledBrightness / 2);
                System.Threading.Thread.Sleep(100);
                OnPropertyChange("LedBrightness");
            }
            else
            {
                // Other variants use list position 2 at speed and brightness 100 with direction 0.
                // Effect 3 is sent with the direction one-based, as 1.
                _ledIndex = 2;
                OnPropertyChange("LedIndex");
                _ledSpeed = 100;
                _ledBrightness = 100;
                _ledDirection = 0;
                FusionLightService.UpdateLightEffectByListViewIndexWithoutSetEffect(_ledIndex);
                FusionLightService.SetLightEffect_100(3, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)(_ledDirection + 1), 0);
                _ledCustom = 0;
                OnPropertyChange("LedDirection");
                OnPropertyChange("LedSpeed");
                OnPropertyChange("LedBrightness");
                OnPropertyChange("LedCustom");
                RgbHelper.writeCurrentFusionLightEffectType2RegistryZoneRgb();
                ShowHideOptionUi();
            }


        }

        /// <summary>
        /// Set EditProfile By Cancel Command
        /// </summary>
        private void SetProfileCancel()
        {
            // Closes the name editor and tells listeners that the import was cancelled.
            _advancedFormatEditProfile = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatEditProfile");
            FusionEventAggregator.BroadCast(((int)Service.FusionService.FusionServiceFunction.RgbViewModel_ImportProfileCancel).ToString(), null, null);
        }

        /// <summary>
        /// Saves the current effect into the selected profile through updateProfileXml.
        /// </summary>
        private void SetApplyProfile()
        {//UpdateProfile
            updateProfileXml();
        }

        /// <summary>
        /// Set Default Profile
        /// </summary>
        private void SetDefaultProfile()
        {
            // Applies the default effect without saving a profile.
            changeLedType_ProfileNewDefault();
        }

        /// <summary>
        /// Set Reset Profile
        /// </summary>
        private void SetResetProfile()
        {
            // Reloads the current registry profile. XE reads the selected zone, doubles its level
            // (25 → 50), stamps the profile and returns.
            string xmlProfileCurrent = KeyboardDomainLogic.RgbHelper.readCurrentProfileOfRegistry();
            if (xmlProfileCurrent != string.Empty)
            {
                if (FusionController.myYE == FusionController.YEKeyboard.XE)
                {
                    KeyboardDomainLogic.Helpers.LoadProfileLightEffectZoneRgb_Gen1_Brightness(Convert.ToInt32(xmlProfileCurrent));

                    FusionLightService.GetZoneColor((int)ucNotebook.Service.FusionService.myZoneRgbIndex);
                    System.Threading.Thread.Sleep(65);
                    ucNotebook.Service.FusionService.myZoneRed = FusionLightService.GetZoneRgbValue(3);
                    ucNotebook.Service.FusionService.myZoneGreen = FusionLightService.GetZoneRgbValue(4);
                    ucNotebook.Service.FusionService.myZoneBlue = FusionLightService.GetZoneRgbValue(5);
                    int myZoneBrigh = FusionLightService.GetZoneRgbValue(6);
                    _ledBrightness = myZoneBrigh * 2;
                    OnPropertyChange("LedBrightness");
                    KeyboardDomainLogic.FusionController.UpdateProfileSelectedDateXml(xmlProfileCurrent);
                    return;
                }
                else
                {
                    KeyboardDomainLogic.Helpers.LoadProfileLightEffect(Convert.ToInt32(xmlProfileCurrent));
                }
            }
            // For other variants, and when no profile is stored, the service's current light type
            // is mapped to a list position as in ProfileChangeEvent.
            int _ledSelectZoneIndex = FusionLightService.GetLightType();
            if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Static)
            {
                _ledSelectZoneIndex = 0;
            }
            else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Breathing)
            {
                _ledSelectZoneIndex = 1;
            }
            else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Wave)
            {
                _ledSelectZoneIndex = 2;
            }
            else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.FadeOnKeypress)
            {
                _ledSelectZoneIndex = 3;
            }
            else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Marquee)
            {
                _ledSelectZoneIndex = 4;
            }
            else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.CircleMarquee)
            {
                _ledSelectZoneIndex = 5;
            }
            else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.RainbowMarquee)
            {
                _ledSelectZoneIndex = 6;
            }
            else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Ripple)
            {
                _ledSelectZoneIndex = 7;
            }
            else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Neon)
            {
                _ledSelectZoneIndex = 8;
            }
            else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Raindrop)
            {
                _ledSelectZoneIndex = 9;
            }
            else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Hedge)
            {
                _ledSelectZoneIndex = 10;
            }
            else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Rotate)
            {
                _ledSelectZoneIndex = 11;
            }
            else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom1)
            {
                _ledSelectZoneIndex = -1;
            }
            else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom2)
            {
                _ledSelectZoneIndex = -1;
            }
            else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom3)
            {
                _ledSelectZoneIndex = -1;
            }
            else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom4)
            {
                _ledSelectZoneIndex = -1;
            }
            else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom5)
            {
                _ledSelectZoneIndex = -1;
            }
            // A custom layout sets _ledCustom to 1–5 and clears the list selection; otherwise the
            // position is taken and _ledCustom cleared. Brightness and speed come from the
            // service, and the result is saved.
            if (_ledSelectZoneIndex < 0)
            {
                if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom1)
                {
                    _ledCustom = 1;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom2)
                {
                    _ledCustom = 2;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom3)
                {
                    _ledCustom = 3;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom4)
                {
                    _ledCustom = 4;
                }
                else if (FusionLightService.myLightType == KeyboardModel.FusionLightEffect.Custom5)
                {
                    _ledCustom = 5;
                }
                OnPropertyChange("LedCustom");
                _ledIndex = -1;
            }
            else
            {
                _ledCustom = 0;
                OnPropertyChange("LedCustom");
                _ledIndex = _ledSelectZoneIndex;
            }
            _ledBrightness = FusionLightService.GetFusionBrightness();
            _ledSpeed = FusionLightService.GetFusionSpeed();
            OnPropertyChange("LedIndex");
            OnPropertyChange("LedBrightness");
            OnPropertyChange("LedSpeed");
            ShowHideOptionUi();
            RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
        }

        #endregion

        #region "Animation Event For Command"
        /// <summary>
        /// Red Color
        /// </summary>
        public RelayCommand RedColorCommand { get; private set; }
        /// <summary>
        /// Green Color
        /// </summary>
        public RelayCommand GreenColorCommand { get; private set; }
        /// <summary>
        /// Blue Color
        /// </summary>
        public RelayCommand BlueColorCommand { get; private set; }
        /// <summary>
        /// Orange Color
        /// </summary>
        public RelayCommand OrangeColorCommand { get; private set; }
        /// <summary>
        /// Yellow Color
        /// </summary>
        public RelayCommand YellowColorCommand { get; private set; }
        /// <summary>
        /// Purple Color
        /// </summary>
        public RelayCommand PurpleColorCommand { get; private set; }
        /// <summary>
        /// White Color
        /// </summary>
        public RelayCommand WhiteColorCommand { get; private set; }
        /// <summary>
        /// Black Color
        /// </summary>
        public RelayCommand BlackColorCommand { get; private set; }
        /// <summary>
        /// Profile Ok
        /// </summary>
        public RelayCommand ProfileOkCommand { get; private set; }
        /// <summary>
        /// Profile Cancel
        /// </summary>
        public RelayCommand ProfileCancelCommand { get; private set; }
        /// <summary>
        /// Apply Profile
        /// </summary>
        public RelayCommand ApplyProfileCommand { get; private set; }
        /// <summary>
        /// Default Profile
        /// </summary>
        public RelayCommand DefaultProfileCommand { get; private set; }
        /// <summary>
        /// Reset Profile
        /// </summary>
        public RelayCommand ResetProfileCommand { get; private set; }
        #endregion

        #region "IRgbViewModel"
        /// <summary>
        /// Options Interface
        /// </summary>
        /// <param name="myQuery">Query script</param>
        /// <returns>script</returns>
        public string GetData(string myQuery)
        {
            return "test";
        }
        #endregion

        #region "Notify Change Property"

        /// <summary>
        /// Property Change
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public, so callers outside the class can raise a change for any property name. The null
        /// check skips the call when nobody listens.
        /// </summary>
        public void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
