/*
 * Keeps the zone RGB lighting mode in step between a bound button list, FusionLightService and
 * other views that talk through FusionEventAggregator. The UI binds LedGroup, seven mode buttons,
 * and LedIndex. A real change of LedIndex runs changeLedType, which turns the index into an effect
 * type and name, loads that mode's stored settings, writes them to the keyboard or the lightbar,
 * and broadcasts the mode and a synch-logo value. Aggregator messages move the selection the other
 * way, mostly by writing _ledIndex directly and raising the change event with no device write.
 * Three one-second DispatcherTimers act as one-shot delays for follow-up writes and broadcasts,
 * because each tick handler stops its own timer first.
 */
using KeyboardDomainLogic;
using KeyboardModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Threading;
using ucNotebook.Global;
using ucNotebook.Model;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
    public class LightbarZoneRgbViewModel : INotifyPropertyChanged, IRgbViewModel
    {
        /// <summary>
        /// Backs the LedGroup binding. The constructor fills it with English names, and
        /// MSG_SET_LIGHT_MODE replaces it with _ledGroup2 when FusionService.rgbTitles has entries.
        /// </summary>
        private ObservableCollection<LedType> _ledGroup = new ObservableCollection<LedType>();
        private ObservableCollection<LedType> _ledGroup2 = new ObservableCollection<LedType>();

        /// <summary>
        /// Started by changeLedType after a keyboard write. One second later OnTickLightbar sends
        /// the same settings to the lightbar.
        /// </summary>
        private DispatcherTimer _timerLightbar = new DispatcherTimer();
        /// <summary>
        /// Started on MSG_SET_LIGHT_MODE. OnTick then restores LedIndex from myInitLed and
        /// broadcasts the mode.
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer();
        /// <summary>
        /// Started after a lightbar-only write or on MSG_SET_PERSIST_KEY. OnTickKbUnsynch then
        /// writes the keyboard's own stored effect back to it.
        /// </summary>
        private DispatcherTimer _timerKeyboardUnsynch = new DispatcherTimer();

        private int myOldLed = -1;



        /// <summary>
        /// Effect type from the last convertLedIndexByUi call, sent in every device write and
        /// MSG_SET_RGB_MODE broadcast. myTypeName is the matching registry name, and some paths
        /// clear it to empty before broadcasting.
        /// </summary>
        private int myType = 1;
        private string myTypeName = "static";

        public ObservableCollection<LedType> LedGroup
        {
            get
            {
                return _ledGroup;
            }
            set
            {
                // Raises the change even when the same collection is assigned again.
                _ledGroup = value;
                OnPropertyChange("LedGroup");
            }
        }

        private int _ledIndex;
        /// <summary>
        /// Position in LedGroup, 0 to 6. convertLedIndexByUi holds the mapping to effect types.
        /// </summary>
        public int LedIndex
        {
            get
            {
                return _ledIndex;
            }
            set
            {
                // Only a real change writes to the device. Message handlers that should move the
                // UI without a write assign _ledIndex and raise the event themselves.
                if (_ledIndex != value)
                {
                    _ledIndex = value;
                    OnPropertyChange("LedIndex");
                    // Runs before the logo value below is worked out, so the service values read
                    // there are taken after this mode's settings were loaded and written.
                    changeLedType();
                    // The value sent is 0, 1 or 2. Index 5 gives 0 when
                    // FusionService.bIsCheckedZoneRgbKb is set or myLightTypeZoneRgb is WAVE_RGB,
                    // and 2 otherwise. On the unchecked path, changeLedType does not set
                    // myLightTypeZoneRgb, so it holds an earlier value. Index 3 gives 1 only when
                    // GetLightColor returns 7, otherwise 2. Every other index gives 2.
                    int myShowSynchLogo = 0;
                    if (_ledIndex ==5)
                    {
                        if (FusionService.bIsCheckedZoneRgbKb)
                        {
                            myShowSynchLogo = 0;
                        }
                        else
                        {       
                            if(FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.WAVE_RGB)
                            {
                                myShowSynchLogo = 0;
                            }
                            else
                            {
                                myShowSynchLogo = 2;
                            }
                        }
                       
                    }
                    else if(_ledIndex ==3)
                    {
                        if(FusionLightService.GetLightColor() == 7)
                        {
                            myShowSynchLogo = 1;
                        } 
                        else
                        {
                            myShowSynchLogo = 2;
                        }
                    }
                    else
                    {
                        myShowSynchLogo = 2;
                    }
                    // Sent on each real change, after the device write, with no second data
                    // string.
                    FusionEventAggregator.BroadCast(((int)CPUOPFusionDashboardMessages.MSG_SET_SYNCH_LOGO).ToString(), myShowSynchLogo.ToString(), null);

                }
            }
        }

        /// <summary>
        /// _ledColor, _ledBrightness, _ledSpeed and _ledDirection hold the values of the current
        /// write. changeLedType reloads all four from FusionLightService, so the constructor
        /// defaults only last until it first runs.
        /// </summary>
        private int _ledColor;
            

        /// <summary>
        /// Index that OnTick restores, taken from the mapped lightbar type on MSG_SET_LIGHT_MODE.
        /// Its default of 0 passes OnTick's greater-than -1 test.
        /// </summary>
        private int myInitLed;
           

        private int _ledBrightness;
        
         


        private int _ledSpeed;
           

        private int _ledDirection;
       
         

        /// <summary>
        /// Last argument of lightbar writes. Only the constructor assigns it, to 0.
        /// </summary>
        private int _ledSynch;
        
        /// <summary>
        /// Builds the default button list, seeds the settings, subscribes to the aggregator and
        /// wires the three timers. It writes nothing to the device itself.
        /// </summary>
        public LightbarZoneRgbViewModel()
        {
            // Order matters: a button's position is its LedIndex. convertLedIndexByUi treats 0 to
            // 2 as the sunset effects, 3 as static, 4 as breathing, 5 as wave and 6 as sailing.
            _ledGroup = new ObservableCollection<LedType>() {
                    new LedType ()
                    {
                        Name = "RGB",
                        PictureIcon = "../Assets/Rgb/default/button_merge.png",                       
                        PictureIconClick = "../Assets/Rgb/click/button_merge.png",
                        PictureIconHover = "../Assets/Rgb/hover/button_merge.png"
                    },
                    new LedType ()
                    {
                        Name = "RGB Pulse",
                        PictureIcon = "../Assets/Rgb/default/button_comet.png",
                        PictureIconClick = "../Assets/Rgb/click/button_comet.png",
                        PictureIconHover = "../Assets/Rgb/hover/button_comet.png"
                    },
                    new LedType ()
                    {
                        Name = "RGB Wave",
                        PictureIcon = "../Assets/Rgb/default/button_curtain.png",
                        PictureIconClick = "../Assets/Rgb/click/button_curtain.png",
                        PictureIconHover = "../Assets/Rgb/hover/button_curtain.png"
                    },
                    new LedType ()
                    {
                        Name = "Static",
                        PictureIcon = "../Assets/Rgb/default/button_STATIC.png",
                        PictureIconClick = "../Assets/Rgb/click/button_STATIC.png",
                        PictureIconHover = "../Assets/Rgb/hover/button_STATIC.png"
                    },
                     new LedType ()
                    {
                         Name = "Pulse",
                         PictureIcon = "../Assets/Rgb/default/button_PULSE.png",
                        PictureIconClick = "../Assets/Rgb/click/button_PULSE.png",
                        PictureIconHover = "../Assets/Rgb/hover/button_PULSE.png"
                    },
                    new LedType ()
                    {
                         Name = "Rainbow Wave",
                        PictureIcon = "../Assets/Rgb/default/button_WAVE.png",
                        PictureIconClick = "../Assets/Rgb/click/button_WAVE.png",
                        PictureIconHover = "../Assets/Rgb/hover/button_WAVE.png"
                    },
                     new LedType ()
                    {
                         Name = "Cycle",
                        PictureIcon = "../Assets/Rgb/default/button_CYCLE.png" ,
                        PictureIconClick = "../Assets/Rgb/click/button_CYCLE.png",
                        PictureIconHover = "../Assets/Rgb/hover/button_CYCLE.png"
                    },
                    
                };
            _ledColor = 5;
            _ledSpeed = 50;
            _ledBrightness = 100;
            _ledDirection = 1;
            _ledSynch = 0;
            // Subscribes to a static event that nothing in this class unsubscribes from, so every
            // live instance handles every message.
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
            _timerLightbar.Tick += OnTickLightbar;
            // One second for all three timers. Each Start leads to a single tick because each
            // handler stops its timer first.
            _timerLightbar.Interval = TimeSpan.FromSeconds(1);

            _timer.Tick += OnTick;
            _timer.Interval = TimeSpan.FromSeconds(1);
            _timerKeyboardUnsynch.Tick += OnTickKbUnsynch;
            _timerKeyboardUnsynch.Interval = TimeSpan.FromSeconds(1);


        }

        /// <summary>
        /// Runs one second after MSG_SET_LIGHT_MODE. It restores the index without the LedIndex
        /// setter, so bindings update and the mode is broadcast, but nothing is written to the
        /// device.
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            _timer.Stop();     
            if (myInitLed > -1)
            {
                _ledIndex = myInitLed;
            }
            OnPropertyChange("LedIndex");
            // Also sets myTypeName, which the message handler cleared. For example, lightbar type
            // 1 maps to index 3, which gives STATIC_RGB with "static" in the broadcast.
            myType = convertLedIndexByUi();
            FusionEventAggregator.BroadCast(((int)CPUOPFusionDashboardMessages.MSG_SET_RGB_MODE).ToString(), myType.ToString(), myTypeName);
        }

        /// <summary>
        /// Writes the keyboard's stored zone effect back to it, one second after a lightbar-only
        /// write or a MSG_SET_PERSIST_KEY message.
        /// </summary>
        private void OnTickKbUnsynch(object sender, EventArgs e)
        {
            _timerKeyboardUnsynch.Stop();
            FusionLightService.GetLightEffectZoneRgb();
            int type_get = FusionLightService.GetLightTypeZoneRgb();
            // A BLOCK_RGB type ends the tick with no write.
            if (type_get == (int)FusionLightEffectZoneRgb.BLOCK_RGB)
            {
                return;
            }
            int _ledColor_lb = FusionLightService.GetLightColor();
            int _ledBrightness_lb = FusionLightService.GetFusionBrightness();
            int _ledSpeed_lb = FusionLightService.GetFusionSpeed();
            int _ledDirection_lb = FusionLightService.GetLightDirection();
            // Direction goes out as read, without the one that changeLedType subtracts. The last
            // argument is 0, where changeLedType's keyboard write passes 2.
            FusionLightService.SetLightEffect_100((byte)type_get, (byte)_ledSpeed_lb, (byte)_ledBrightness_lb, (byte)_ledColor_lb, (byte)_ledDirection_lb, (byte)0);
        }


        /// <summary>
        /// Dispatches aggregator broadcasts by id. message must be an integer string or
        /// Convert.ToInt32 throws, and a null message reads as 0. Each branch returns, and ids not
        /// listed are ignored. Apart from MSG_SET_RGB_COLOR and MSG_SET_PERSIST_KEY, the branches
        /// only move the selection and raise LedIndex, with no device write.
        /// </summary>
        private void OnMessageReceived(string message, string data, string data2)
        {
            var messageId = Convert.ToInt32(message);
            if (messageId == (int)CPUOPFusionDashboardMessages.MSG_SET_LIGHT_MODE)
            {
                var typeMode = FusionLightService.GetLightbarType();
                // Maps the lightbar type to a button index: 1→3, 2→4, 3→5, 4→6, 5→0, 6→1, 7→2. Any
                // other value leaves _ledIndex as it was.
                switch (typeMode)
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
                
                // Kept so OnTick can restore it a second later.
                myInitLed = _ledIndex;

                // Renames the buttons from FusionService.rgbTitles. Entries 0, 1, 2 and 8 are
                // read, so a non-empty list must hold at least nine. Buttons 0 to 2 reuse entries
                // 0 to 2 with an "RGB " prefix, the same entries that name buttons 3 to 5. Icons
                // match the constructor's.
                if (FusionService.rgbTitles.Count > 0)
                {
                    _ledGroup2  = new ObservableCollection<LedType>() {
                    new LedType ()
                    {
                        Name = "RGB "+FusionService.rgbTitles[0],
                        PictureIcon = "../Assets/Rgb/default/button_merge.png",                       
                        PictureIconClick = "../Assets/Rgb/click/button_merge.png",
                        PictureIconHover = "../Assets/Rgb/hover/button_merge.png"
                    },
                    new LedType ()
                    {
                        Name = "RGB "+FusionService.rgbTitles[1],
                        PictureIcon = "../Assets/Rgb/default/button_comet.png",
                        PictureIconClick = "../Assets/Rgb/click/button_comet.png",
                        PictureIconHover = "../Assets/Rgb/hover/button_comet.png"
                    },
                    new LedType ()
                    {
                        Name = "RGB "+FusionService.rgbTitles[2],
                        PictureIcon = "../Assets/Rgb/default/button_curtain.png",
                        PictureIconClick = "../Assets/Rgb/click/button_curtain.png",
                        PictureIconHover = "../Assets/Rgb/hover/button_curtain.png"
                    },
                    new LedType ()
                    {
                        Name = FusionService.rgbTitles[0],
                        PictureIcon = "../Assets/Rgb/default/button_STATIC.png",
                        PictureIconClick = "../Assets/Rgb/click/button_STATIC.png",
                        PictureIconHover = "../Assets/Rgb/hover/button_STATIC.png"
                    },
                     new LedType ()
                    {
                        Name = FusionService.rgbTitles[1],
                        PictureIcon = "../Assets/Rgb/default/button_PULSE.png",
                        PictureIconClick = "../Assets/Rgb/click/button_PULSE.png",
                        PictureIconHover = "../Assets/Rgb/hover/button_PULSE.png"
                    },
                    new LedType ()
                    {
                        Name = FusionService.rgbTitles[2],
                        PictureIcon = "../Assets/Rgb/default/button_WAVE.png",
                        PictureIconClick = "../Assets/Rgb/click/button_WAVE.png",
                        PictureIconHover = "../Assets/Rgb/hover/button_WAVE.png"
                    },
                     new LedType ()
                    {
                        Name = FusionService.rgbTitles[8],
                        PictureIcon = "../Assets/Rgb/default/button_CYCLE.png" ,
                        PictureIconClick = "../Assets/Rgb/click/button_CYCLE.png",
                        PictureIconHover = "../Assets/Rgb/hover/button_CYCLE.png"
                    },
                };
                    // Assigned through the field, so the change is raised by hand on the next
                    // line.
                    _ledGroup = _ledGroup2;
                    OnPropertyChange("LedGroup");
                }
                // OnTick sets the name again through convertLedIndexByUi before it broadcasts.
                myTypeName = string.Empty;
                _timer.Start();

                return;
            } 
            if(messageId == (int)CPUOPFusionDashboardMessages.MSG_SET_RGB_COLOR)
            {
                // data must parse as an integer. changeLedType then reloads the color from
                // FusionLightService along with the other settings and re-writes the current mode.
                _ledColor = Convert.ToInt32(data); 
                changeLedType();
                return;
            }
            if (messageId == (int)CPUOPFusionDashboardMessages.MSG_SET_PERSIST_KEY)
            {
                // Only schedules the keyboard re-write; see OnTickKbUnsynch.
                _timerKeyboardUnsynch.Start();
                return;
            }
            if (messageId == (int)CPUOPFusionHomeMessages.MSG_SET_LED_MAIN_COLOR)
            {
                var data2Id = FusionLightService.myLightbarTypeZoneRgb;
                int lightId = (int)data2Id;
                lightId = FusionLightService.GetLightTypeZoneRgb();
                // Same 1 to 7 mapping as MSG_SET_LIGHT_MODE, but read from the zone keyboard type.
                // Any other value falls back to index 3 instead of keeping the old index.
                if (  lightId == 1)
                {
                    _ledIndex = 3;
                }
                else if (lightId == 2)
                {
                    _ledIndex = 4;
                }
                else if (lightId == 3)
                {
                    _ledIndex = 5;
                }
                else if (lightId == 4)
                {
                    _ledIndex = 6;
                }
                else if (lightId == 5)
                {
                    _ledIndex = 0;
                }
                else if (lightId == 6)
                {
                    _ledIndex = 1;
                }
                else if (lightId == 7)
                {
                    _ledIndex = 2;
                } else
                {
                    _ledIndex = 3;
                }
                 
                OnPropertyChange("LedIndex");
                return;
            }
                            
             
            if (messageId == (int)CPUOPFusionSettingMessages.MSG_CHECKBOX_ZONERGB_2KB)
            {        
                // Re-reads the lightbar type when this checkbox message arrives. Unknown types
                // keep the current index, and the UI follows with no device write.
                var modeLight3 = FusionLightService.GetLightbarType();
                switch (modeLight3)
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
                OnPropertyChange("LedIndex");
                
                return;
            }

            if (messageId == (int)CPUOPFusionDashboardMessages.MSG_SET_AI_CUSTOM_LIGHT)
            {
                // Index 2 resolves to SUNSET_SAILING_RGB in convertLedIndexByUi. Only the UI is
                // updated.
                _ledIndex = 2;   
                OnPropertyChange("LedIndex");
                return;
            }
        }

        /// <summary>
        /// Applies the selected index to the device and does nothing for a negative index. It
        /// resolves type and name, loads that mode's stored settings by name, and reloads the four
        /// settings from FusionLightService. It then takes one of two write paths chosen by
        /// FusionService.bIsCheckedZoneRgbKb.
        /// </summary>
        private void changeLedType()
        {
            if (_ledIndex > -1)
            {
                myType = convertLedIndexByUi();


                // Must follow convertLedIndexByUi, which sets the name passed here; for example,
                // index 4 loads "breathing".
                RgbHelper.readFusionLightEffectOfRegistry(myTypeName);

                _ledColor = FusionLightService.GetLightColor();
                // One is subtracted before sending. Without overflow checking, a reading of 0
                // becomes -1, and the byte cast sends 255.
                _ledDirection = FusionLightService.GetLightDirection() - 1;
                _ledSpeed = FusionLightService.GetFusionSpeed();
                _ledBrightness = FusionLightService.GetFusionBrightness();

                

                // Checked: write to the keyboard with 2 as last argument and record the type in
                // myLightTypeZoneRgb. OnTickLightbar then copies the same values to the lightbar a
                // second later. myTypeName is kept, so that tick broadcasts the name.
                if (FusionService.bIsCheckedZoneRgbKb)
                {
                    FusionLightService.myLightTypeZoneRgb = (FusionLightEffectZoneRgb)myType;
                    FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)2);
                    _timerLightbar.Start();
                    return;
                }
                else
                {
                    // Unchecked: write the lightbar alone, broadcast the mode at once with an
                    // empty name, and restore the keyboard's own effect a second later.
                    FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)_ledSynch);
                    myTypeName = string.Empty;
                    FusionEventAggregator.BroadCast(((int)CPUOPFusionDashboardMessages.MSG_SET_RGB_MODE).ToString(), myType.ToString(), myTypeName);
                    _timerKeyboardUnsynch.Start();
                    return;
                }

            }
        }


        /// <summary>
        /// Second half of the checked path. It sends whatever the fields hold when the tick fires,
        /// with _ledSynch as last argument.
        /// </summary>
        private void OnTickLightbar(object sender, EventArgs e)
        {

            _timerLightbar.Stop();
            FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)_ledSynch);
            FusionEventAggregator.BroadCast(((int)CPUOPFusionDashboardMessages.MSG_SET_RGB_MODE).ToString(), myType.ToString(), myTypeName);
        }


        /// <summary>
        /// Maps index 0 to 6 to an effect type and sets myTypeName for the registry read and
        /// broadcasts. For example, index 6 returns SAILING with "neon". Any other index returns 1
        /// and leaves myTypeName as it was.
        /// </summary>
        private int convertLedIndexByUi()
        {
            var type = 1;
            switch (_ledIndex)
            {
                case 0:
                    type = (int)FusionLightEffectZoneRgb.SUNSET_RGB;
                    myTypeName = "sunset";
                    break;
                case 1:
                    type = (int)FusionLightEffectZoneRgb.SUNSET_BREATHING_RGB;
                    myTypeName = "sunsetbreathing";
                    break;
                case 2:
                    type = (int)FusionLightEffectZoneRgb.SUNSET_SAILING_RGB;
                    myTypeName = "sunsetneon";
                    break;
                case 3:
                    type = (int)FusionLightEffectZoneRgb.STATIC_RGB;
                    myTypeName = "static";
                    break;
                case 4:
                    type = (int)FusionLightEffectZoneRgb.BREATHING_RGB;
                    myTypeName = "breathing";
                    break;
                case 5:
                    type = (int)FusionLightEffectZoneRgb.WAVE_RGB;
                    myTypeName = "wave";
                    break;
                case 6:
                    type = (int)FusionLightEffectZoneRgb.SAILING;
                    myTypeName = "neon";
                    break;
                 
            }
            return type;
        }


        /// <summary>
        /// From here to the property-change region, every member has no effect: queries return
        /// false or an empty string, and the rest ignore their arguments.
        /// </summary>
        public string GetData(string myData)
        {
            return string.Empty;
        }

        public void setUICulture(List<string> titles)
        {
              
        }
        public void SetGeneralUI(BrightnessLightType_Interface myGeneralUI) { }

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

        public void setNewCustomColor(string myRgbNew) { }
        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Names passed in must match the property names exactly for bindings to refresh. With no
        /// handler attached, nothing happens.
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
