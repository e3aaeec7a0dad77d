/*
 * Drives the lightbar zone RGB effect picker: it holds seven effect tiles and the selected tile
 * index, and turns a selection into a hardware write through FusionLightService. Setting LedIndex
 * maps the index to an effect code and a registry name (convertLedIndexByUi), reloads the saved
 * color, speed, brightness and direction, and writes them to the lightbar, or to the keyboard
 * first when the all-on flag is set. It then broadcasts the new status and a keyboard unsynch mode
 * on FusionEventAggregator. Incoming aggregator messages set _ledIndex directly from the service's
 * current state and raise LedIndex, which skips the setter and so writes no hardware. Three
 * one-second DispatcherTimers defer follow-up writes and broadcasts, and they share myType and
 * myTypeName with the rest of the class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Windows;
using System.Windows.Threading;

using KeyboardDomainLogic;
using KeyboardModel;
using System.Collections.ObjectModel;
using ucNotebook.Model;
using ucNotebook.Service;
using ucNotebook.Global;

namespace ucNotebook.ViewModels
{
    /// <summary>
    /// Most IRgbViewModel members further down are empty or return a fixed value; the real work is
    /// in the LedIndex setter, changeLedType and OnMessageReceived.
    /// </summary>
    public class LightbarZoneRgb_Vg_ViewModel : INotifyPropertyChanged, ucNotebook.Global.IRgbViewModel
    {
        /// <summary>
        /// The tile list bound by the view; its order defines the index values 0 to 6 that
        /// convertLedIndexByUi and the message handlers map to and from effect codes.
        /// </summary>
        public ObservableCollection<LedType> LedGroup
        {
            get { return _ledGroup; }
            // Raises a change on every assignment, even when the same collection is set again.
            set
            {
                _ledGroup = value;
                OnPropertyChange("LedGroup");
            }
        }

        /// <summary>
        /// Selected tile index; only a real change writes hardware and broadcasts, so setting the
        /// same value again does nothing.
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
                    // Runs before the unsynch mode is chosen, so GetLightColor below reads the
                    // service state after changeLedType has loaded the stored effect.
                    changeLedType();

                    // Worked cases: index 5 with the all-on flag set gives 0; index 3 with color 7
                    // gives 1; index 3 with any other color gives 2; index 4 always gives 2.
                    int unsynchMode = 0;
                    if (_ledIndex == 5)//rgb wave
                    {
                        if (FusionService.bIsCheckedZoneRgbKb)//all on
                            unsynchMode = 0;
                        else if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.FusionLight_Wave)
                        {//keyboard on
                            unsynchMode = 0;
                        }
                        else
                        {//lightbar off
                            unsynchMode = 2;
                        }
                    }
                    else if (_ledIndex == 3)//rgb statc
                    {
                        if (FusionLightService.GetLightColor() == 7)//7:random
                            unsynchMode = 1;//do not control kb
                        else
                        {
                            unsynchMode = 2;//vg off
                        }
                    }
                    else//others
                        unsynchMode = 2;//vg off
                    // The message type and mode are sent as strings, and the receiver must parse
                    // them back to ints.
                    FusionEventAggregator.BroadCast(((int)EventMessageType.SetKbUnsynch).ToString(), unsynchMode.ToString(), null);
                }
            }
        }

        /// <summary>
        /// Replaced wholesale by _ledGroup2 when localized titles are available, so the view must
        /// rebind through the LedGroup change event.
        /// </summary>
        private ObservableCollection<LedType> _ledGroup = new ObservableCollection<LedType>();
        private ObservableCollection<LedType> _ledGroup2 = new ObservableCollection<LedType>();

        /// <summary>
        /// Each timer acts as a one-shot delay: its Tick handler stops the timer before doing its
        /// work.
        /// </summary>
        private DispatcherTimer _timerLightbar = new DispatcherTimer();
        private DispatcherTimer _timer = new DispatcherTimer();
        private DispatcherTimer _timerKeyboardUnsynch = new DispatcherTimer();
        /// <summary>
        /// Backing field that the message handlers write directly to update the view without
        /// triggering a hardware write.
        /// </summary>
        private int _ledIndex;
        private int _ledColor;
        private int _ledBrightness;
        private int _ledSpeed;
        /// <summary>
        /// Holds the service direction minus one after changeLedType runs, and that shifted value
        /// is what gets written.
        /// </summary>
        private int _ledDirection;
        /// <summary>
        /// Passed as the sync argument of the lightbar write in changeLedType; nothing in this
        /// class changes it after the constructor.
        /// </summary>
        private int _ledSynch;

        /// <summary>
        /// Index captured when a GetLightbarStatus query is answered; OnTick restores it a second
        /// later.
        /// </summary>
        private int myInitLed;
        private int myOldLed = -1;
        /// <summary>
        /// Effect code and registry name of the last mapped index; changeLedType and the timer
        /// ticks broadcast them, and myTypeName is cleared after some broadcasts.
        /// </summary>
        private int myType = (int)FusionLightEffectZoneRgb.FusionLight_On;
        private string myTypeName = "static";


        /// <summary>
        /// Subscribes to the aggregator and wires the three timers; no hardware is touched until a
        /// message arrives or LedIndex changes.
        /// </summary>
        public LightbarZoneRgb_Vg_ViewModel()
        {
            _ledGroup = new ObservableCollection<LedType>
            {
                new LedType { Name = "RGB", PictureIcon = "../Assets/Rgb/default/button_merge.png", PictureIconClick = "../Assets/Rgb/click/button_merge.png", PictureIconHover = "../Assets/Rgb/hover/button_merge.png" },
                new LedType { Name = "RGB Pulse", PictureIcon = "../Assets/Rgb/default/button_comet.png", PictureIconClick = "../Assets/Rgb/click/button_comet.png", PictureIconHover = "../Assets/Rgb/hover/button_comet.png" },
                new LedType { Name = "RGB Wave", PictureIcon = "../Assets/Rgb/default/button_curtain.png", PictureIconClick = "../Assets/Rgb/click/button_curtain.png", PictureIconHover = "../Assets/Rgb/hover/button_curtain.png" },
                new LedType { Name = "Static", PictureIcon = "../Assets/Rgb/default/button_STATIC.png", PictureIconClick = "../Assets/Rgb/click/button_STATIC.png", PictureIconHover = "../Assets/Rgb/hover/button_STATIC.png" },
                new LedType { Name = "Pulse", PictureIcon = "../Assets/Rgb/default/button_PULSE.png", PictureIconClick = "../Assets/Rgb/click/button_PULSE.png", PictureIconHover = "../Assets/Rgb/hover/button_PULSE.png" },
                new LedType { Name = "Rainbow Wave", PictureIcon = "../Assets/Rgb/default/button_WAVE.png", PictureIconClick = "../Assets/Rgb/click/button_rainbow.png", PictureIconHover = "../Assets/Rgb/hover/button_WAVE.png" },
                new LedType { Name = "Cycle", PictureIcon = "../Assets/Rgb/default/button_CYCLE.png", PictureIconClick = "../Assets/Rgb/click/button_CYCLE.png", PictureIconHover = "../Assets/Rgb/hover/button_CYCLE.png" }
            };

            // These defaults only last until changeLedType reloads all four values from
            // FusionLightService.
            _ledColor = 5;
            _ledSpeed = 50;
            _ledBrightness = 100;
            _ledDirection = 1; //1:right, 2;left;
            _ledSynch = 0;    //0:no Sync , 1 :Sync, 2:no set
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
            _timerLightbar.Tick += OnTickLightbar;
            _timerLightbar.Interval = TimeSpan.FromSeconds(1);
            _timer.Tick += OnTick;
            _timer.Interval = TimeSpan.FromSeconds(1);
            _timerKeyboardUnsynch.Tick += OnTickKbUnsynch;
            _timerKeyboardUnsynch.Interval = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Fires one second after a GetLightbarStatus message. It restores the captured index,
        /// refreshes the view, and re-derives myType and myTypeName, which replaces the empty name
        /// set in the handler. It then publishes SetLightbarStatus.
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            _timer.Stop();
            // myInitLed starts at 0 and is only set from _ledIndex, so this check keeps a negative
            // index from being restored.
            if (myInitLed > -1)
            {
                _ledIndex = myInitLed;
            }
            OnPropertyChange("LedIndex");

            // Called for its side effect on myTypeName as well as for the returned code.
            myType = convertLedIndexByUi();
            FusionEventAggregator.BroadCast(((int)EventMessageType.SetLightbarStatus).ToString(), myType.ToString(), myTypeName);
        }

        //不需要改变键盘灯效
        private void OnTickKbUnsynch(object sender, EventArgs e)
        {
            // Stopping first keeps this a single delayed run per SetLightbarUnsynch message.
            _timerKeyboardUnsynch.Stop();

            int type = FusionLightService.GetLightEffectZoneRgb();
            int iLightTypeZoneRgb = FusionLightService.GetLightTypeZoneRgb();

            // Type code 9 skips the rewrite entirely.
            if (iLightTypeZoneRgb == 9)
                return;

            int color = FusionLightService.GetLightColor();
            int brightness = FusionLightService.GetFusionBrightness();
            int frequence = FusionLightService.GetFusionSpeed();
            int direction = FusionLightService.GetLightDirection();
            // Re-applies the keyboard's own current effect with sync argument 0, so the keyboard
            // keeps its settings while the lightbar runs separately.
            FusionLightService.SetLightEffect_100((byte)iLightTypeZoneRgb, (byte)frequence, (byte)brightness, (byte)color, (byte)direction, 0);
        }

        /// <summary>
        /// Message, data and data2 come from the aggregator as strings. The message is parsed with
        /// Convert.ToInt32, so a non-numeric message throws FormatException. Each matched branch
        /// returns, and unmatched types are ignored.
        /// </summary>
        private void OnMessageReceived(string message, string data, string data2)
        {
            int messageType = Convert.ToInt32(message);
            if (messageType == (int)EventMessageType.GetLightbarStatus)
            {
                // When the lightbar reports the sync type, the keyboard's effect type decides the
                // tile instead.
                int type = FusionLightService.GetLightbarTypeZoneRgb();
                if (type == (int)KbLightType.FusionLightbarSync100)
                {//如果同步
                    type = FusionLightService.GetLightTypeZoneRgb();
                }
                // Example: FusionLight_Wave selects tile 5. An unlisted type leaves _ledIndex
                // unchanged, unlike the UpdateVgUi branch, which falls back to 3.
                switch (type)
                {
                    case (int)FusionLightEffectZoneRgb.FusionLight_On:
                        _ledIndex = 3;
                        break;
                    case (int)FusionLightEffectZoneRgb.FusionLight_Comit:
                        _ledIndex = 4;
                        break;
                    case (int)FusionLightEffectZoneRgb.FusionLight_Wave:
                        _ledIndex = 5;
                        break;
                    case (int)FusionLightEffectZoneRgb.FusionLight_Curtain:
                        _ledIndex = 6;
                        break;
                    case (int)FusionLightEffectZoneRgb.FusionLight_Static:
                        _ledIndex = 0;
                        break;
                    case (int)FusionLightEffectZoneRgb.FusionLight_Pulse:
                        _ledIndex = 1;
                        break;
                    case (int)FusionLightEffectZoneRgb.FusionLight_Rainbow:
                        _ledIndex = 2;
                        break;
                }

                // Saved so OnTick can restore this index after the one-second delay.
                myInitLed = _ledIndex;

                //vg 风格和键盘一致
                if (FusionService.rgbTitles.Count > 0)
                {
                    // Tile names come from the localized keyboard titles indexed by
                    // KbLightTitleIndex, and tiles 1 and 4 both use the breathing title. The icon
                    // paths match the constructor's list, so only the names change.
                    _ledGroup2 = new ObservableCollection<LedType>
                    {
                        new LedType { Name = "RGB", PictureIcon = "../Assets/Rgb/default/button_merge.png", PictureIconClick = "../Assets/Rgb/click/button_merge.png", PictureIconHover = "../Assets/Rgb/hover/button_merge.png" },
                        new LedType { Name = "RGB " + FusionService.rgbTitles[(int)KbLightTitleIndex.lighting_breathing], PictureIcon = "../Assets/Rgb/default/button_comet.png", PictureIconClick = "../Assets/Rgb/click/button_comet.png", PictureIconHover = "../Assets/Rgb/hover/button_comet.png" },
                        new LedType { Name = FusionService.rgbTitles[(int)KbLightTitleIndex.rgbZone_wave], PictureIcon = "../Assets/Rgb/default/button_curtain.png", PictureIconClick = "../Assets/Rgb/click/button_curtain.png", PictureIconHover = "../Assets/Rgb/hover/button_curtain.png" },
                        new LedType { Name = FusionService.rgbTitles[(int)KbLightTitleIndex.Standard_static], PictureIcon = "../Assets/Rgb/default/button_STATIC.png", PictureIconClick = "../Assets/Rgb/click/button_STATIC.png", PictureIconHover = "../Assets/Rgb/hover/button_STATIC.png" },
                        new LedType { Name = FusionService.rgbTitles[(int)KbLightTitleIndex.lighting_breathing], PictureIcon = "../Assets/Rgb/default/button_PULSE.png", PictureIconClick = "../Assets/Rgb/click/button_PULSE.png", PictureIconHover = "../Assets/Rgb/hover/button_PULSE.png" },
                        new LedType { Name  = FusionService.rgbTitles[(int)KbLightTitleIndex.lighting_rainbow], PictureIcon = "../Assets/Rgb/default/button_WAVE.png", PictureIconClick = "../Assets/Rgb/click/button_rainbow.png", PictureIconHover = "../Assets/Rgb/hover/button_WAVE.png" },
                        new LedType { Name  = FusionService.rgbTitles[(int)KbLightTitleIndex.lighting_cycle], PictureIcon = "../Assets/Rgb/default/button_CYCLE.png", PictureIconClick = "../Assets/Rgb/click/button_CYCLE.png", PictureIconHover = "../Assets/Rgb/hover/button_CYCLE.png" }
                    };
                    _ledGroup = _ledGroup2;
                    OnPropertyChange("LedGroup");
                }

                
                // Cleared so nothing uses a stale name before OnTick re-derives it and publishes
                // the status.
                myTypeName = string.Empty;
                _timer.Start();
                return;
            }
            if (messageType == (int)EventMessageType.GetCurrentProfileName)
            {
                // The profile message carries a number that is stored as the color, but
                // changeLedType reloads _ledColor from FusionLightService whenever _ledIndex is
                // non-negative.
                _ledColor = Convert.ToInt32(data);
                changeLedType();
                return;
            }
            if (messageType == (int)EventMessageType.SetLightbarUnsynch)
            {
                // The keyboard rewrite is deferred by one second through OnTickKbUnsynch rather
                // than done inline.
                _timerKeyboardUnsynch.Start();
                return;
            }
            if(messageType== (int)EventMessageType.UpdateVgUi)
            {
                int type = (int)FusionLightService.myLightbarTypeZoneRgb;
                // The tile is chosen from the keyboard's current effect type; any unlisted type
                // falls back to tile 3.
                type = FusionLightService.GetLightTypeZoneRgb();
                if (type == (int)FusionLightEffectZoneRgb.FusionLight_On)
                {//3颜色
                    _ledIndex = 3;
                }
                else if (type == (int)FusionLightEffectZoneRgb.FusionLight_Comit)
                {
                    _ledIndex = 4;
                }
                else if (type == (int)FusionLightEffectZoneRgb.FusionLight_Wave)
                {
                    _ledIndex = 5;
                }
                else if(type == (int)FusionLightEffectZoneRgb.FusionLight_Curtain)
                {
                    _ledIndex = 6;
                }
                else if (type == (int)FusionLightEffectZoneRgb.FusionLight_Static)
                {
                    _ledIndex = 0;
                }
                else if (type == (int)FusionLightEffectZoneRgb.FusionLight_Pulse)
                {
                    _ledIndex = 1;
                }
                else if (type == (int)FusionLightEffectZoneRgb.FusionLight_Rainbow)
                {
                    _ledIndex = 2;
                }
                else
                    _ledIndex = 3;
                // Only the view is notified; no hardware write or unsynch broadcast happens on
                // this path.
                OnPropertyChange("LedIndex");
                return;
            }
            if (messageType == (int)EventMessageType.ResetRgb)
            {
                // Reads the lightbar's own stored type; an unlisted value keeps the current tile.
                int light_type = FusionLightService.GetLightbarType();
                switch (light_type)
                {
                    case (int)FusionLightEffectZoneRgb.FusionLight_On:
                        _ledIndex = 3;
                        break;
                    case (int)FusionLightEffectZoneRgb.FusionLight_Comit:
                        _ledIndex = 4;
                        break;
                    case (int)FusionLightEffectZoneRgb.FusionLight_Wave:
                        _ledIndex = 5;
                        break;
                    case (int)FusionLightEffectZoneRgb.FusionLight_Curtain:
                        _ledIndex = 6;
                        break;
                    case (int)FusionLightEffectZoneRgb.FusionLight_Static:
                        _ledIndex = 0;
                        break;
                    case (int)FusionLightEffectZoneRgb.FusionLight_Pulse:
                        _ledIndex = 1;
                        break;
                    case (int)FusionLightEffectZoneRgb.FusionLight_Rainbow:
                        _ledIndex = 2;
                        break;
                }
                OnPropertyChange("LedIndex");
                return;
            }
            if(messageType == (int)EventMessageType.UpdateLightbarZonergbLightLedSpeedOrBrightNess)
            {//风格同键盘
                // Forces the tile to index 2, which convertLedIndexByUi maps to
                // FusionLight_Rainbow.
                _ledIndex = 2;
                OnPropertyChange("LedIndex");
                return;
            }
        }
    
        /// <summary>
        /// Applies the current tile to hardware and does nothing for a negative index. It reloads
        /// the stored settings for the tile's registry name, then takes one of two paths. With the
        /// all-on flag set, it writes the keyboard and defers the lightbar write to OnTickLightbar.
        /// Otherwise it writes the lightbar directly and broadcasts the status.
        /// </summary>
        private void changeLedType()
        {
            if (_ledIndex > -1)
            {
                // Also sets myTypeName, which the registry read on the next line depends on.
                myType = convertLedIndexByUi();

                
                //判断是否是静态的话,若是static,则取灯效保存的颜色,否则,默认改保存的数据(最后选中红色)
                RgbHelper.readFusionLightEffectOfRegistry(myTypeName);
             
                
                 _ledColor = FusionLightService.GetLightColor();
                // Example: a stored direction of 1 becomes 0 here and is written as 0.
                _ledDirection = FusionLightService.GetLightDirection() - 1; 
                _ledSpeed = FusionLightService.GetFusionSpeed();
                _ledBrightness = FusionLightService.GetFusionBrightness();

                // The keyboard effect is written first with sync argument 2, and the service's
                // keyboard type is updated to match. The lightbar write and the status broadcast
                // follow one second later in OnTickLightbar.
                if (FusionService.bIsCheckedZoneRgbKb)
                {
                        FusionLightService.myLightTypeZoneRgb = (FusionLightEffectZoneRgb)myType;
                        FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);
                        _timerLightbar.Start();
                    return;
                }

                FusionLightService.GetLightBarEffect();

                // In the sync lightbar mode, the keyboard is re-sent its own effect before the
                // lightbar changes.
                if (FusionLightService.GetLightbarTypeZoneRgb() == (int)KbLightType.FusionLightbarSync100)
                {//2023新灯效,灯条和键盘可同步或不同步,fusion 改动
                    doKbUnsynch();
                }

                    System.Console.WriteLine("------------lightbar :" + _ledBrightness.ToString());
                    // Each value is truncated to a byte, so a speed or brightness above 255 would
                    // wrap around.
                    FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)_ledSynch);
                

                // myTypeName is cleared after the broadcast, so a later status broadcast sends an
                // empty name unless convertLedIndexByUi runs again first.
                FusionEventAggregator.BroadCast(((int)EventMessageType.SetLightbarStatus).ToString(), myType.ToString(), myTypeName);
                myTypeName = string.Empty;
            }
        }

        //不更改灯效
        private void doKbUnsynch()
        {
            int type = FusionLightService.GetLightEffectZoneRgb();
            int iLightTypeZoneRgb = FusionLightService.GetLightTypeZoneRgb();

            if (iLightTypeZoneRgb == 9)
                return;

            int color = FusionLightService.GetLightColor();
            int brightness = FusionLightService.GetFusionBrightness();
            int frequence = FusionLightService.GetFusionSpeed();
            int direction = FusionLightService.GetLightDirection();
            FusionLightService.SetLightEffect_100((byte)iLightTypeZoneRgb, (byte)frequence, (byte)brightness, (byte)color, (byte)direction, 0);
        }

        /// <summary>
        /// Completes the all-on path of changeLedType one second later by sending the same values
        /// to the lightbar with sync argument 2, then publishing the status. myTypeName is not
        /// cleared here.
        /// </summary>
        private void OnTickLightbar(object sender, EventArgs e)
        {
            _timerLightbar.Stop();
            FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, 2);
            FusionEventAggregator.BroadCast(((int)EventMessageType.SetLightbarStatus).ToString(), myType.ToString(), myTypeName);
        }

        /// <summary>
        /// Maps a tile index to an effect code and sets the matching registry name in myTypeName.
        /// For example, index 4 gives FusionLight_Comit and "breathing". An index outside 0 to 6
        /// returns FusionLight_On and leaves myTypeName unchanged.
        /// </summary>
        private int convertLedIndexByUi()
        {
            int type = (int)KeyboardModel.FusionLightEffectZoneRgb.FusionLight_On;
            switch (_ledIndex)
            {
                case 0:
                    type = (int)FusionLightEffectZoneRgb.FusionLight_Static;
                    myTypeName = "sunset";
                    break;
                case 1:
                    type = (int)FusionLightEffectZoneRgb.FusionLight_Pulse;
                    myTypeName = "sunsetbreathing";
                    break;
                case 2:
                    type = (int)FusionLightEffectZoneRgb.FusionLight_Rainbow;
                    myTypeName = "sunsetneon";
                    break;
                case 3:
                    type = (int)FusionLightEffectZoneRgb.FusionLight_On;
                    myTypeName = "static";
                    break;
                case 4:
                    type = (int)FusionLightEffectZoneRgb.FusionLight_Comit;
                    myTypeName = "breathing";
                    break;
                case 5:
                    type = (int)FusionLightEffectZoneRgb.FusionLight_Wave;
                    myTypeName = "wave";
                    break;
                case 6:
                    type = (int)FusionLightEffectZoneRgb.FusionLight_Curtain;
                    myTypeName = "neon";
                    break;
            }
            return type;
        }

        /// <summary>
        /// From here to OnPropertyChange, the interface members have no effect; query methods
        /// return an empty string or false.
        /// </summary>
        public string GetData(string myData)
        {
            return string.Empty;
        }

        public void setUICulture(List<string> titles)
        {
        }

        public void SetGeneralUI(ucNotebook.Global.BrightnessLightType_Interface myGeneralUI)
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

        public bool checkProfileAddMode() {
            return false;
        }

        public void AiBoostKeyboardLedControl(int aiBrightness, int aiType) {
        }

        public void beforeSynch() {
        }

        public void afterSynch() {
        }

        public void setSynchZoneColor(int myZone, int myRed, int myGreen, int myBlue, int myBrightLevel) {
        }

        public void setNewCustomColor(string myRgbNew) {
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name only when at least one handler is attached.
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
