/*
 * Drives the peripherals light-bar effect picker: it exposes a list of fourteen effect buttons and
 * a selected index, and turns a selection into a device call. FusionEventAggregator messages move
 * the selection without touching the device, by writing _ledIndex directly and raising the
 * LedIndex change notification. Only the LedIndex setter and the color message run changeLedType.
 * changeLedType maps the UI index to a FusionLightbarPeripheralsEffect value through
 * convertLedIndexByUi, reads that effect's saved 'color|brightness|speed|direction' string through
 * RgbHelper, and passes it to FusionLightService. It then broadcasts the chosen effect and
 * direction. The IRgbViewModel profile and sync members do nothing here.
 */
using KeyboardDomainLogic;
using ucNotebook.Global;
using ucNotebook.Model;
using ucNotebook.Service;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Threading;

namespace ucNotebook.ViewModels
{
    /// <summary>
    /// Holds the light-bar selection state that the property setters, the aggregator handler and
    /// the one-second timer all share.
    /// </summary>
    public class LightbarViewModel_Peripherals : INotifyPropertyChanged, IRgbViewModel
    {
        /// <summary>
        /// Effect buttons in UI order; a position in this list is the UI index used throughout the
        /// class, from 0 Static to 13 Chase.
        /// </summary>
        private ObservableCollection<LedType> _ledGroup = new ObservableCollection<LedType>();
        /// <summary>
        /// Localized replacement list, built when an effect-change message arrives while rgbTitles
        /// has entries; once assigned, _ledGroup points to this same collection.
        /// </summary>
        private ObservableCollection<LedType> _ledGroup2 = new ObservableCollection<LedType>();

        /// <summary>
        /// The setter raises the notification on every assignment, even when the same collection is
        /// assigned again.
        /// </summary>
        public ObservableCollection<LedType> LedGroup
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

        private int _ledIndex;

        /// <summary>
        /// Only a value different from the current one runs changeLedType, so assigning the current
        /// index again sends nothing to the device.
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
                    // changeLedType reads _ledIndex, so it has to run after the field has been
                    // updated.
                    changeLedType();

                }
            }
        }

        /// <summary>
        /// Brightness, speed and direction are overwritten from the saved effect string on every
        /// changeLedType call, and color in some branches; _ledSynch is sent as the synch byte of
        /// each device call and nothing in this class sets it to anything but 0.
        /// </summary>
        private int _ledColor=0, _ledBrightness = 0, _ledSpeed = 0, _ledDirection, _ledSynch = 0;
        /// <summary>
        /// Index chosen by the last effect-change message; OnTick applies it again. It defaults to
        /// 0.
        /// </summary>
        private int myInitLed;

        /// <summary>
        /// Overwritten with the current peripheral effect name each time convertLedIndexByUi runs.
        /// </summary>
        private string myTypeName = "static";

        /// <summary>
        /// Delays the LedIndex notification after an effect-change message; see OnTick.
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer();

        /// <summary>
        /// Builds the default effect list, sets the starting values and subscribes to the
        /// aggregator, then configures the timer without starting it.
        /// </summary>
        public LightbarViewModel_Peripherals()
        {
            _ledGroup = new ObservableCollection<LedType>() {
                new LedType(){ Name="Static",PictureIcon="../Assets/Rgb/default/button_STATIC.png",PictureIconClick="../Assets/Rgb/click/button_STATIC.png",PictureIconHover="../Assets/Rgb/hover/button_STATIC.png"},
                new LedType(){ Name="Pulse",PictureIcon="../Assets/Rgb/default/button_PULSE.png",PictureIconClick="../Assets/Rgb/click/button_PULSE.png",PictureIconHover="../Assets/Rgb/hover/button_PULSE.png"},
                new LedType(){ Name="Wave",PictureIcon="../Assets/Rgb/default/button_WAVE.png",PictureIconClick="../Assets/Rgb/click/button_WAVE.png",PictureIconHover="../Assets/Rgb/hover/button_WAVE.png"},
                new LedType(){ Name="Cycle",PictureIcon="../Assets/Rgb/default/button_CYCLE.png",PictureIconClick="../Assets/Rgb/click/button_CYCLE.png",PictureIconHover="../Assets/Rgb/hover/button_CYCLE.png"},
                new LedType(){ Name="RGB",PictureIcon="../Assets/Rgb/default/button_merge.png",PictureIconClick="../Assets/Rgb/click/button_merge.png",PictureIconHover="../Assets/Rgb/hover/button_merge.png"},
                new LedType(){ Name="RGB Pulse",PictureIcon="../Assets/Rgb/default/button_comet.png",PictureIconClick="../Assets/Rgb/click/button_comet.png",PictureIconHover="../Assets/Rgb/hover/button_comet.png"},
                new LedType(){ Name="RGB Wave",PictureIcon="../Assets/Rgb/default/button_curtain.png",PictureIconClick="../Assets/Rgb/click/button_curtain.png",PictureIconHover="../Assets/Rgb/hover/button_curtain.png"},
                new LedType(){ Name="Marquee",PictureIcon="../Assets/Rgb/default/button_marquee.png",PictureIconClick="../Assets/Rgb/click/button_marquee.png",PictureIconHover="../Assets/Rgb/hover/button_marquee.png"},
                new LedType(){ Name="Droplet",PictureIcon="../Assets/Rgb/default/button_droplet.png",PictureIconClick="../Assets/Rgb/click/button_droplet.png",PictureIconHover="../Assets/Rgb/hover/DROPLET_BN_02.png"},
                new LedType(){ Name="Hedge",PictureIcon="../Assets/Rgb/default/button_hedge.png",PictureIconClick="../Assets/Rgb/click/button_hedge.png",PictureIconHover="../Assets/Rgb/hover/button_hedge.png"},
                new LedType(){ Name="Spiral",PictureIcon="../Assets/Rgb/default/button_spiral.png",PictureIconClick="../Assets/Rgb/click/button_spiral.png",PictureIconHover="../Assets/Rgb/hover/button_spiral.png"},
                new LedType(){ Name="Curtain",PictureIcon="../Assets/Rgb/default/button_curtain.png",PictureIconClick="../Assets/Rgb/click/button_curtain.png",PictureIconHover="../Assets/Rgb/hover/button_curtain.png"},
                new LedType(){ Name="Comet",PictureIcon="../Assets/Rgb/default/button_comet.png",PictureIconClick="../Assets/Rgb/click/button_comet.png",PictureIconHover="../Assets/Rgb/hover/button_comet.png"},
                new LedType(){ Name="Chase",PictureIcon="../Assets/Rgb/default/button_chase.png",PictureIconClick="../Assets/Rgb/click/button_chase.png",PictureIconHover="../Assets/Rgb/hover/button_chase.png"},
            };

            // Starting values: color 5, speed 50, brightness 100, direction 1 and synch 0. They
            // are only used until the first changeLedType call reads the saved values.
            _ledColor = 5;
            _ledSpeed = 50;
            _ledBrightness = 100;
            _ledDirection = 1;
            _ledSynch = 0;

            // The handler receives every broadcast and filters on the numeric message code.
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;

            _timer.Tick += OnTick;//當計時器到時間後執行
            // The timer is started only by the CHANGE_LIGHTBAR_EFFECT_PERIPHERALS message.
            _timer.Interval = TimeSpan.FromSeconds(1.00);//1秒
        }

        /// <summary>
        /// Runs once, one second after an effect-change message, and publishes the index that
        /// message chose.
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot, so each Start produces exactly one tick.
            _timer.Stop();

            // myInitLed comes from a switch that yields 0 to 13, so the index is normally restored
            // here. Writing the field skips the setter, so no device call happens.
            if (myInitLed > -1)
            {
                _ledIndex = myInitLed;
            }
            OnPropertyChange("LedIndex");
        }

        /// <summary>
        /// 接收panel 按下events
        /// </summary>
        private void OnMessageReceived(string message, string data, string data2)
        {
            // Convert.ToInt32 throws FormatException on a non-numeric string and returns 0 for
            // null, so the message code must be an integer string.
            int myMessage = Convert.ToInt32(message);

            if (myMessage == (int)FusionEventAggregator.FUSION_EVENTS.CHANGE_LIGHTBAR_EFFECT_PERIPHERALS)
            {
                // The current peripheral effect comes from FusionLightService. The generic RGB
                // value is replaced by the zone-specific type that GetLightTypeZoneRgb returns.
                int myType = (int)FusionLightService.myLightbarTypePeripherals;
                if (myType == (int)KeyboardModel.FusionLightbarPeripheralsEffect.RGB)
                {
                    myType = FusionLightService.GetLightTypeZoneRgb();
                }
                Console.WriteLine("----- init light bar -----" + myType.ToString());
                // Maps the effect enum to the UI index, for example WAVE to 2 and CHASE to 13. Any
                // value not listed falls back to 0 (Static).
                switch (myType)
                {
                    case (int)KeyboardModel.FusionLightbarPeripheralsEffect.STATIC:
                        _ledIndex = 0;
                        break;
                    case (int)KeyboardModel.FusionLightbarPeripheralsEffect.PULSE:
                        _ledIndex = 1;
                        break;
                    case (int)KeyboardModel.FusionLightbarPeripheralsEffect.WAVE:
                        _ledIndex = 2;
                        break;
                    case (int)KeyboardModel.FusionLightbarPeripheralsEffect.CYCLE:
                        _ledIndex = 3;
                        break;
                    case (int)KeyboardModel.FusionLightbarPeripheralsEffect.RGB_STATIC:
                        _ledIndex = 4;
                        break;
                    case (int)KeyboardModel.FusionLightbarPeripheralsEffect.RGB_PULSE:
                        _ledIndex = 5;
                        break;
                    case (int)KeyboardModel.FusionLightbarPeripheralsEffect.RGB_WAVE:
                        _ledIndex = 6;
                        break;
                    case (int)KeyboardModel.FusionLightbarPeripheralsEffect.MARQUEE:
                        _ledIndex = 7;
                        break;
                    case (int)KeyboardModel.FusionLightbarPeripheralsEffect.DROPLET:
                        _ledIndex = 8;
                        break;
                    case (int)KeyboardModel.FusionLightbarPeripheralsEffect.HEDGE:
                        _ledIndex = 9;
                        break;
                    case (int)KeyboardModel.FusionLightbarPeripheralsEffect.SPIRAL:
                        _ledIndex = 10;
                        break;
                    case (int)KeyboardModel.FusionLightbarPeripheralsEffect.CURTAIN:
                        _ledIndex = 11;
                        break;
                    case (int)KeyboardModel.FusionLightbarPeripheralsEffect.COMET:
                        _ledIndex = 12;
                        break;
                    case (int)KeyboardModel.FusionLightbarPeripheralsEffect.CHASE:
                        _ledIndex = 13;
                        break;
                    default:
                        _ledIndex = 0;
                        break;

                }
                // Remembered so that OnTick can apply the same index a second later.
                myInitLed = _ledIndex;
                // The titles list is rebuilt only when rgbTitles has entries; otherwise the
                // previous button list is kept.
                if (FusionService.rgbTitles.Count > 0)
                {
                    // The entries keep the icons and order of the default list. Their names come
                    // from rgbTitles positions 0, 1, 2, 8, then 0, 1 and 2 with an "RGB " prefix,
                    // then 4, 9, 10, 11, 13, 14 and 15.
                    _ledGroup2 = new ObservableCollection<LedType>() {
                new LedType(){ Name=FusionService.rgbTitles[0],PictureIcon="../Assets/Rgb/default/button_STATIC.png",PictureIconClick="../Assets/Rgb/click/button_STATIC.png",PictureIconHover="../Assets/Rgb/hover/button_STATIC.png"},
                new LedType(){ Name=FusionService. rgbTitles[1],PictureIcon="../Assets/Rgb/default/button_PULSE.png",PictureIconClick="../Assets/Rgb/click/button_PULSE.png",PictureIconHover="../Assets/Rgb/hover/button_PULSE.png"},
                new LedType(){ Name=FusionService.rgbTitles[2],PictureIcon="../Assets/Rgb/default/button_WAVE.png",PictureIconClick="../Assets/Rgb/click/button_WAVE.png",PictureIconHover="../Assets/Rgb/hover/button_WAVE.png"},
                new LedType(){ Name=FusionService.rgbTitles[8],PictureIcon="../Assets/Rgb/default/button_CYCLE.png",PictureIconClick="../Assets/Rgb/click/button_CYCLE.png",PictureIconHover="../Assets/Rgb/hover/button_CYCLE.png"},
                new LedType(){ Name="RGB "+FusionService.rgbTitles[0],PictureIcon="../Assets/Rgb/default/button_merge.png",PictureIconClick="../Assets/Rgb/click/button_merge.png",PictureIconHover="../Assets/Rgb/hover/button_merge.png"},
                new LedType(){ Name="RGB "+ FusionService.rgbTitles[1] ,PictureIcon="../Assets/Rgb/default/button_comet.png",PictureIconClick="../Assets/Rgb/click/button_comet.png",PictureIconHover="../Assets/Rgb/hover/button_comet.png"},
                new LedType(){ Name="RGB "+ FusionService.rgbTitles[2] ,PictureIcon="../Assets/Rgb/default/button_curtain.png",PictureIconClick="../Assets/Rgb/click/button_curtain.png",PictureIconHover="../Assets/Rgb/hover/button_curtain.png"},
                new LedType(){ Name=FusionService.rgbTitles[4],PictureIcon="../Assets/Rgb/default/button_marquee.png",PictureIconClick="../Assets/Rgb/click/button_marquee.png",PictureIconHover="../Assets/Rgb/hover/button_marquee.png"},
                new LedType(){ Name=FusionService.rgbTitles[9],PictureIcon="../Assets/Rgb/default/button_droplet.png",PictureIconClick="../Assets/Rgb/click/button_droplet.png",PictureIconHover="../Assets/Rgb/hover/DROPLET_BN_02.png"},
                new LedType(){ Name=FusionService.rgbTitles[10],PictureIcon="../Assets/Rgb/default/button_hedge.png",PictureIconClick="../Assets/Rgb/click/button_hedge.png",PictureIconHover="../Assets/Rgb/hover/button_hedge.png"},
                new LedType(){ Name=FusionService.rgbTitles[11],PictureIcon="../Assets/Rgb/default/button_spiral.png",PictureIconClick="../Assets/Rgb/click/button_spiral.png",PictureIconHover="../Assets/Rgb/hover/button_spiral.png"},
                new LedType(){ Name=FusionService.rgbTitles[13],PictureIcon="../Assets/Rgb/default/button_curtain.png",PictureIconClick="../Assets/Rgb/click/button_curtain.png",PictureIconHover="../Assets/Rgb/hover/button_curtain.png"},
                new LedType(){ Name=FusionService.rgbTitles[14],PictureIcon="../Assets/Rgb/default/button_comet.png",PictureIconClick="../Assets/Rgb/click/button_comet.png",PictureIconHover="../Assets/Rgb/hover/button_comet.png"},
                new LedType(){ Name=FusionService.rgbTitles[15],PictureIcon="../Assets/Rgb/default/button_chase.png",PictureIconClick="../Assets/Rgb/click/button_chase.png",PictureIconHover="../Assets/Rgb/hover/button_chase.png"},
            };
                    // Replacing the list is announced at once, while the index notification waits
                    // for the timer tick.
                    _ledGroup=_ledGroup2;
                    OnPropertyChange("LedGroup");
                }
                // Starting the timer again while it is already running resets its one-second wait,
                // so quick repeated messages produce a single tick.
                _timer.Start();
            }
            else if (myMessage == (int)FusionEventAggregator.FUSION_EVENTS.LIGHTBAR_COLOR_PERIPHERALS)
            {
                // Stores the color and applies it. The Wave, Curtain, Comet and Chase branches
                // send this color; every other branch replaces it with the saved color from the
                // registry.
                _ledColor =Convert.ToInt32(data);
                changeLedType();

            }else if (myMessage == (int)FusionEventAggregator.FUSION_EVENTS.PERIPHERALS_LED)
            {

                // Item positions 1 to 4 select UI indexes 0 to 3 (Static through Cycle). Any other
                // value leaves the index as it is, but the notification below is still raised.
                int localIndex = Convert.ToInt32(data);
                switch (localIndex)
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

                }
                OnPropertyChange("LedIndex");

            }
            else if (myMessage == (int)FusionEventAggregator.FUSION_EVENTS.LIGHTBAR_SYNCH_PERIPHERALS)
            {
                // Maps the raw effect number to the UI index: 1 to 13 become 0 to 12, 14 and 15
                // become 0 (Static), and 16 becomes 13 (Chase). Other numbers leave the index
                // unchanged.
                switch ((int)KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals)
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
                    case 13:
                        _ledIndex = 12;
                        break;
                    case 14:
                        _ledIndex = 0;
                        break;
                    case 15:
                        _ledIndex = 0;
                        break;
                    case 16:
                        _ledIndex = 13;
                        break;

                }
                OnPropertyChange("LedIndex");
            }
            else if (myMessage == (int)FusionEventAggregator.FUSION_EVENTS.RESET_COLOR_PERIPHERALS)
            {
                // Selects index 2, the Wave entry, for the view only. Writing the field skips the
                // setter, so nothing is sent to the device.
                _ledIndex = 2;
                OnPropertyChange("LedIndex");
            }
        }

        /// <summary>
        /// Sends the selected effect to the device using the saved parameters for that effect, then
        /// broadcasts the effect key and direction.
        /// </summary>
        private void changeLedType()
        {
            // A negative index, such as -1, sends nothing and broadcasts nothing.
            if (_ledIndex > -1)
            {
                // Converts the UI index to the effect value sent as the first byte, for example
                // index 2 becomes WAVE.
                int _ledTypeKey = convertLedIndexByUi();
                Console.WriteLine("--- light bar type ---" + _ledTypeKey.ToString());

                Console.WriteLine(_ledIndex.ToString());
                // Wave reads the "lightbarWave" string for brightness, speed and direction and
                // keeps the current _ledColor. The string needs at least four '|'-separated
                // integer fields, or the indexing or conversion throws.
                if (_ledIndex == 2)
                {
                    string[] myDataWave = RgbHelper.readFusionLightEffectOfRegistryLightbar("lightbarWave").Split('|');

                    _ledDirection = Convert.ToInt32(myDataWave[3]);
                    _ledBrightness = Convert.ToInt32(myDataWave[1]);
                    _ledSpeed = Convert.ToInt32(myDataWave[2]);
                    // Directions 0 and 1 are swapped on the way to the device and any other value
                    // is passed through. For example, a saved 0 sends 1, a saved 1 sends 0, and a
                    // saved 2 sends 2.
                    if (_ledDirection == 0)
                    {
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)_ledTypeKey,
                          (byte)_ledSpeed,
                          (byte)_ledBrightness,
                          (byte)_ledColor,
                          (byte)1,
                          (byte)_ledSynch);
                    }
                    else if (_ledDirection == 1)
                    {
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)_ledTypeKey,
                          (byte)_ledSpeed,
                          (byte)_ledBrightness,
                          (byte)_ledColor,
                          (byte)0,
                          (byte)_ledSynch);
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)_ledTypeKey,
                          (byte)_ledSpeed,
                          (byte)_ledBrightness,
                          (byte)_ledColor,
                          (byte)_ledDirection,
                          (byte)_ledSynch);
                    }
                    

                }
                else if (_ledIndex == 11 || _ledIndex == 12 || _ledIndex == 13)
                {
                    // Curtain (11), Comet (12) and Chase (13) each read their own registry entry.
                    // They use the same field layout and the same direction handling as Wave.
                    string myEffectLightbar = string.Empty;
                    if (_ledIndex == 11)
                    {
                        myEffectLightbar = RgbHelper.readFusionLightEffectOfRegistryLightbar("lightbarCurtain");
                    }
                    else if (_ledIndex == 12)
                    {
                        myEffectLightbar = RgbHelper.readFusionLightEffectOfRegistryLightbar("lightbarComet");
                    }
                    else
                    {
                        myEffectLightbar = RgbHelper.readFusionLightEffectOfRegistryLightbar("lightbarChase");
                    }
                    // Field 0 (color) is ignored here, so the color from the last color message is
                    // sent.
                    string[] myData = myEffectLightbar.Split('|');

                    _ledBrightness = Convert.ToInt32(myData[1]);
                    _ledSpeed = Convert.ToInt32(myData[2]);
                    _ledDirection = Convert.ToInt32(myData[3]);

                    Console.WriteLine("light bar led" + _ledTypeKey.ToString() + "|" + _ledDirection.ToString() + _ledBrightness.ToString());
                    // The same swap as Wave applies: saved 0 is sent as 1, saved 1 is sent as 0,
                    // and other values pass through.
                    if (_ledDirection == 0)
                    {
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)_ledTypeKey,
                          (byte)_ledSpeed,
                          (byte)_ledBrightness,
                          (byte)_ledColor,
                          (byte)1,
                          (byte)_ledSynch);
                    }
                    else if (_ledDirection == 1)
                    {
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)_ledTypeKey,
                          (byte)_ledSpeed,
                          (byte)_ledBrightness,
                          (byte)_ledColor,
                          (byte)0,
                          (byte)_ledSynch);
                    }
                    else
                    {
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)_ledTypeKey,
                          (byte)_ledSpeed,
                          (byte)_ledBrightness,
                          (byte)_ledColor,
                          (byte)_ledDirection,
                          (byte)_ledSynch);
                    }
                    
                }
                else
                {
                    // Every other effect builds its registry key from the enum name. For example,
                    // index 0 gives STATIC and the key "lightbarSTATIC".
                    int _key = convertLedIndexByUi();
                    string myTypeLightbar = "lightbar" + ((KeyboardModel.FusionLightbarPeripheralsEffect)(_key)).ToString("g");
                    Console.WriteLine("-------- myTypeLightbar ------" + myTypeLightbar);
                    string myLedDataString = RgbHelper.readFusionLightEffectOfRegistryLightbar(myTypeLightbar);
                    Console.WriteLine("-------- my data ------" + myLedDataString);
                    // Fields are color, brightness, speed and direction. Here all four come from
                    // the saved string, and the direction is sent without swapping.
                    string[] myData = myLedDataString.Split('|');
                    _ledDirection = Convert.ToInt32(myData[3]);
                    _ledBrightness = Convert.ToInt32(myData[1]);
                    _ledSpeed = Convert.ToInt32(myData[2]);
                    _ledColor = Convert.ToInt32(myData[0]);
                    // Each (byte) cast keeps only the low 8 bits, so the parameters are meant to
                    // stay between 0 and 255.
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)_ledTypeKey,
                      (byte)_ledSpeed,
                      (byte)_ledBrightness,
                      (byte)_ledColor,
                      (byte)_ledDirection,
                      (byte)_ledSynch);
                }
                // Broadcasts the direction as it was saved, before any swap. For example, a Wave
                // saved with direction 0 sends 1 to the device but broadcasts "0".
                FusionEventAggregator.BroadCast(((int)FusionEventAggregator.FUSION_EVENTS.CHANGE_LIGHTBAR_DIR_PERIPHERALS).ToString(), _ledTypeKey.ToString(), _ledDirection.ToString());
            }
        }

        /// <summary>
        /// Reverses the mapping in the effect-change switch and returns the effect value for the
        /// current UI index. Any index outside 0 to 13 returns STATIC.
        /// </summary>
        private int convertLedIndexByUi()
        {
            int localLed = (int)KeyboardModel.FusionLightbarPeripheralsEffect.STATIC;
            switch (_ledIndex)
            {
                case 0:
                    localLed = (int)KeyboardModel.FusionLightbarPeripheralsEffect.STATIC;
                    break;
                case 1:
                    localLed = (int)KeyboardModel.FusionLightbarPeripheralsEffect.PULSE;
                    break;
                case 2:
                    localLed = (int)KeyboardModel.FusionLightbarPeripheralsEffect.WAVE;
                    break;
                case 3:
                    localLed = (int)KeyboardModel.FusionLightbarPeripheralsEffect.CYCLE;
                    break;
                case 4:
                    localLed = (int)KeyboardModel.FusionLightbarPeripheralsEffect.RGB_STATIC;
                    break;
                case 5:
                    localLed = (int)KeyboardModel.FusionLightbarPeripheralsEffect.RGB_PULSE;
                    break;
                case 6:
                    localLed = (int)KeyboardModel.FusionLightbarPeripheralsEffect.RGB_WAVE;
                    break;
                case 7:
                    localLed = (int)KeyboardModel.FusionLightbarPeripheralsEffect.MARQUEE;
                    break;
                case 8:
                    localLed = (int)KeyboardModel.FusionLightbarPeripheralsEffect.DROPLET;
                    break;
                case 9:
                    localLed = (int)KeyboardModel.FusionLightbarPeripheralsEffect.HEDGE;
                    break;
                case 10:
                    localLed = (int)KeyboardModel.FusionLightbarPeripheralsEffect.SPIRAL;
                    break;
                case 11:
                    localLed = (int)KeyboardModel.FusionLightbarPeripheralsEffect.CURTAIN;
                    break;
                case 12:
                    localLed = (int)KeyboardModel.FusionLightbarPeripheralsEffect.COMET;
                    break;
                case 13:
                    localLed = (int)KeyboardModel.FusionLightbarPeripheralsEffect.CHASE;
                    break;
                default:
                    localLed = (int)KeyboardModel.FusionLightbarPeripheralsEffect.STATIC;
                    break;
            }
            // A side effect on every call. The name stored here comes from the service's current
            // peripheral effect, not from the index converted above.
            myTypeName = KeyboardDomainLogic.FusionLightService.myLightbarTypePeripherals.ToString("g");

            return localLed;
        }

        /// <summary>
        /// This and the IRgbViewModel members that follow have empty bodies: the methods that
        /// return a value give an empty string or false, and the others do nothing.
        /// </summary>
        public string GetData(string myData)
        {
            return string.Empty;
        }

        public void setUICulture(List<string> titles)
        {

        }

        public void SetGeneralUI(BrightnessLightType_Interface myGeneralUI)
        {

        }

        public bool ProfileChangeEvent()
        {
            return false;
        }

        public bool EditProfileEvent()
        {
            return false;
        }

        public bool checkProfileEditMode()
        {
            return false;
        }

        public void updateProfileName(string id, string name)
        {
        }

        public void addNewProfile(string myTitle)
        {

        }

        public bool checkProfileAddMode()
        {
            return false;
        }

        public void AiBoostKeyboardLedControl(int aiBrightness, int aiType)
        {

        }

        public void beforeSynch()
        {

        }

        public void afterSynch()
        {

        }

        public void setSynchZoneColor(int myZone, int myRed, int myGreen, int myBlue, int myBrightLevel)
        {
        }

        public void setNewCustomColor(string myRgbNew)
        {
            
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name. The string must match the property name
        /// exactly, or bindings to that property are not refreshed.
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
