/*
 * Drives four lighting effects (Static, Pulse, Rainbow Wave and Cycle) for the zone-RGB keyboard
 * and for the light bar and peripherals, all from one selectable list. A new LedIndex from the UI
 * runs changeLedType. changeLedType maps the index to an effect code and name, reloads that
 * effect's stored color, direction, speed and brightness through the registry helper, and writes
 * them to the hardware through FusionLightService. The FusionService.bIsCheckedZoneRgbKb flag
 * decides whether the keyboard and the light bar are written together or only the light bar is
 * written. Messages from FusionEventAggregator move the selection or rewrite speed, brightness and
 * color, and after a restore a one-second timer re-raises the selection. The IRgbViewModel
 * profile, sync and color members at the end have no behaviour in this class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using ucNotebook.Global;
using ucNotebook.Model;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
    /// <summary>
    /// Implements INotifyPropertyChanged by hand through OnPropertyChange. Selection and cached
    /// values live in instance fields, while effect state is read from and written to the static
    /// KeyboardDomainLogic.FusionLightService.
    /// </summary>
    public class LedZoneRgbKbNbLightbarViewModel : System.ComponentModel.INotifyPropertyChanged, IRgbViewModel
    {
        /// <summary>
        /// Items bound as the effect list. Their order is the index order that convertLedIndexByUi
        /// maps to codes (0 Static through 3 Cycle).
        /// </summary>
        private ObservableCollection<LedType> _ledGroup = new ObservableCollection<LedType>();
        /// <summary>
        /// Holds the localized list built on restore. It is then assigned to _ledGroup, so
        /// afterwards both fields name the same collection.
        /// </summary>
        private ObservableCollection<LedType> _ledGroup2 = new ObservableCollection<LedType>();
        public ObservableCollection<LedType> LedGroup
        {
            get { return _ledGroup; }
            set
            {
                // Raises LedGroup even when the same collection is assigned again.
                _ledGroup = value;
                OnPropertyChange("LedGroup");
            }
        }

        private int _ledIndex;
        public int LedIndex
        {
            get { return _ledIndex; }
            set
            {
                // Only a real change runs changeLedType, so assigning the current index again
                // writes nothing to the hardware. The message handlers below set _ledIndex
                // directly, which moves the selection without a hardware write.
                if (_ledIndex != value)
                {
                    _ledIndex = value;
                    OnPropertyChange("LedIndex");
                    changeLedType();
                }
            }
        }

        /// <summary>
        /// Cached effect values that are passed to SetLightEffect_* through (byte) casts. Values
        /// outside 0–255 wrap, so 300 would be sent as 44.
        /// </summary>
        private int _ledColor = 5;

        private int _ledSpeed = 50;
        private int _ledBrightness = 100;
        private int _ledDirection = 0x01;//0x01 left to right ,0x02 right to left
        /// <summary>
        /// Sync value used on writes to the light bar alone. The paths that write the keyboard and
        /// light bar together pass 0x02 instead.
        /// </summary>
        private int _ledSynch = 0x00;
        /// <summary>
        /// Each timer handler stops its own timer first, so one Start gives a single tick after the
        /// interval.
        /// </summary>
        private DispatcherTimer _timerLightbar = new DispatcherTimer();
        private DispatcherTimer _timer = new DispatcherTimer();
        private DispatcherTimer _timerKeyboardUnsynch = new DispatcherTimer();
        /// <summary>
        /// Selection captured on restore and reapplied by OnTick. It starts at 0.
        /// </summary>
        private int myInitLed;
        private int myOldLed = -1;
        /// <summary>
        /// Effect code and name last produced by convertLedIndexByUi. myTypeName selects the
        /// registry entry that changeLedType reads.
        /// </summary>
        private int myType = 0x01;
        private string myTypeName = "static";
        public LedZoneRgbKbNbLightbarViewModel()
        {
            _ledGroup = new ObservableCollection<LedType>
            {
                new LedType { Name = "Static", PictureIcon = "../Assets/Rgb/default/button_STATIC.png", PictureIconClick = "../Assets/Rgb/click/button_STATIC.png", PictureIconHover = "../Assets/Rgb/hover/button_STATIC.png" },
                new LedType { Name = "Pulse", PictureIcon = "../Assets/Rgb/default/button_PULSE.png", PictureIconClick = "../Assets/Rgb/click/button_PULSE.png", PictureIconHover = "../Assets/Rgb/hover/button_PULSE.png" },
                new LedType { Name = "Rainbow Wave", PictureIcon = "../Assets/Rgb/default/button_WAVE.png", PictureIconClick = "../Assets/Rgb/click/button_WAVE.png", PictureIconHover = "../Assets/Rgb/hover/button_WAVE.png" },
                new LedType { Name = "Cycle", PictureIcon = "../Assets/Rgb/default/button_CYCLE.png", PictureIconClick = "../Assets/Rgb/click/button_CYCLE.png", PictureIconHover = "../Assets/Rgb/hover/button_CYCLE.png" },
            };


            // Every aggregator message comes to OnMessageReceived, which dispatches on the numeric
            // message id.
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
            _timerLightbar.Tick += OnTickLightbar;
            // The light-bar timer waits 300 ms. The restore timer and the keyboard timer below
            // wait one second.
            _timerLightbar.Interval = new TimeSpan(0, 0, 0, 0, 300);
            _timer.Tick += OnTick;
            _timer.Interval = new TimeSpan(0, 0, 0, 1, 0);

            _timerKeyboardUnsynch.Tick += OnTickKbUnsynch;
            _timerKeyboardUnsynch.Interval = new TimeSpan(0, 0, 0, 1, 0);
        }

        private void OnTick(object sender, EventArgs e)
        {
            // Sets the field and then raises LedIndex, so the bound list moves to myInitLed
            // without running changeLedType. Any index set between the restore message and this
            // tick is overwritten.
            _timer.Stop();
            if (myInitLed > -1)
            {
                _ledIndex = myInitLed;
            }
            OnPropertyChange("LedIndex");

        }

        private void OnTickKbUnsynch(object sender, EventArgs e)
        {
            // Reads each value back from FusionLightService and reapplies the current keyboard
            // zone effect with sync 0x00. The result of GetLightEffectZoneRgb is discarded.
            _timerKeyboardUnsynch.Stop();
            _ = KeyboardDomainLogic.FusionLightService.GetLightEffectZoneRgb();
            int type = KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb();
            if (type == 9)
            { // we don't need off
                return;
            }
            int color = KeyboardDomainLogic.FusionLightService.GetLightColor();
            int brightness = KeyboardDomainLogic.FusionLightService.GetFusionBrightness();
            int speed = KeyboardDomainLogic.FusionLightService.GetFusionSpeed();
            int direction = KeyboardDomainLogic.FusionLightService.GetLightDirection();
            KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)type, (byte)speed, (byte)brightness, (byte)color, (byte)direction , (byte)0x00);
        }
        private void OnMessageReceived(string message, string data, string data2)
        {
            // message is the numeric id as a string, and Convert.ToInt32 throws FormatException on
            // non-numeric text. Each branch below compares the id with one RgbMessage value.
            int msg = Convert.ToInt32(message);
            if (msg == (int)FusionService.RgbMessage.MSG_SYNC_EXIT_RESTORE_RGB)
            {
                // Maps zone effect codes 1–4 to list indexes 0–3. Any other code, such as 7,
                // selects index 0.
                switch (KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb())
                    {
                    case 1:  //0x01
                        _ledIndex = 0;
                        break;
                    case 2:  // 0x02
                        _ledIndex = 1;
                        break;
                    case 3: // 0x03
                        _ledIndex = 2;
                        break;
                    case 4:  // 0x04
                        _ledIndex = 3;
                        break;
                    default:
                        _ledIndex = 0;
                        break;
                }
                // Remembered so that OnTick can reapply this index one second later.
                myInitLed = _ledIndex;
          
                // Only Count > 0 is checked, but indexes 0, 1, 2 and 8 are read. rgbTitles
                // therefore needs at least nine entries, or this throws
                // ArgumentOutOfRangeException.
                if (FusionService.rgbTitles.Count > 0)
                {
                    _ledGroup2 = new ObservableCollection<LedType>
                    {
                        new LedType { Name = FusionService.rgbTitles[0], PictureIcon = "../Assets/Rgb/default/button_STATIC.png", PictureIconClick = "../Assets/Rgb/click/button_STATIC.png", PictureIconHover = "../Assets/Rgb/hover/button_STATIC.png" },
                        new LedType { Name = FusionService.rgbTitles[1], PictureIcon = "../Assets/Rgb/default/button_PULSE.png", PictureIconClick = "../Assets/Rgb/click/button_PULSE.png", PictureIconHover = "../Assets/Rgb/hover/button_PULSE.png" },
                        new LedType { Name = FusionService.rgbTitles[2], PictureIcon = "../Assets/Rgb/default/button_WAVE.png", PictureIconClick = "../Assets/Rgb/click/button_WAVE.png", PictureIconHover = "../Assets/Rgb/hover/button_WAVE.png" },
                        new LedType { Name = FusionService.rgbTitles[8], PictureIcon = "../Assets/Rgb/default/button_CYCLE.png", PictureIconClick = "../Assets/Rgb/click/button_CYCLE.png", PictureIconHover = "../Assets/Rgb/hover/button_CYCLE.png" },
                    };
                    // Assigns the field and raises LedGroup by hand, which has the same effect as
                    // the property setter.
                    _ledGroup = _ledGroup2;
                    OnPropertyChange("LedGroup");
                }


                // One second later OnTick writes myInitLed back into _ledIndex and re-raises
                // LedIndex.
                _timer.Start();
            }
            else if (msg == (int)FusionService.RgbMessage.MSG_SYNC_ENTER_RGB)
				{
                // Parses the color from data and reapplies the current effect through
                // changeLedType.
                _ledColor = Convert.ToInt32(data);
				changeLedType();
			}
			else if (msg == (int)FusionService.RgbMessage.MSG_SELECT_RGB_TYPE)
            {
                // A negative index means nothing is selected, so nothing is sent.
                if (_ledIndex > -1)
                {
                    myType = convertLedIndexByUi();
                    _ledColor = Convert.ToInt32(data);
                    // Direction comes from the service's myIteDirection, not from the message.
                    _ledDirection = KeyboardDomainLogic.FusionLightService.myIteDirection;
                    // data2 carries "brightness|speed", so "80|30" sets brightness 80 and speed
                    // 30. Without a '|' both keep their previous values. data2 must not be null,
                    // or IndexOf throws.
                    if (data2.IndexOf("|") > -1)
					{
						string[] values = data2.Split('|');
                        _ledBrightness = Convert.ToInt32(values[0]);
                        _ledSpeed = Convert.ToInt32(values[1]);
                    }
                    // The same values go to the keyboard and to the light bar and peripherals,
                    // both with sync 0x02.
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)0x02);
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)0x02);
                }
            }
            else if (msg == (int)FusionService.RgbMessage.MSG_SET_SPEED)
            {
                if (_ledIndex > -1)
                {
                    KeyboardDomainLogic.FusionLightService.UpdateLightSpeed(_ledSpeed);
                    int type;
					// The effect code comes from the current selection, and the color is read back
					// from the service rather than taken from _ledColor.
					type = convertLedIndexByUi();
					int synch = 0x00;
					int color = KeyboardDomainLogic.FusionLightService.GetLightColor();
					synch = 0x02;
					// data2 is the direction flag and data is the speed. A flag of 0 sends
					// direction 0x01 and any other value sends 0x02, so "1" gives 0x02.
					_ledDirection = Convert.ToInt32(data2);
					_ledSpeed = Convert.ToInt32(data);
					if (_ledDirection == 0)
					{
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, 0x01, (byte)synch);
						KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, 0x01, 0x02);
					}
					else
					{
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, 0x02, (byte)synch);
                        KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, 0x02, 0x02);
                    }
					// Persists the effect settings to the registry after both hardware writes.
					KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
				}
			}
			else if (msg == (int)FusionService.RgbMessage.MSG_SET_BRIGHTNESS)
			{
                if (_ledIndex > -1)
				{
                    KeyboardDomainLogic.FusionLightService.UpdateLightBrightness(_ledBrightness);
                    int type;
					type = convertLedIndexByUi();
                    // Color is read back from the service and direction comes from myIteDirection.
                    int color = KeyboardDomainLogic.FusionLightService.GetLightColor();
                    _ledDirection = KeyboardDomainLogic.FusionLightService.myIteDirection;
					// Here data is the brightness and data2 is the speed, the reverse of
					// MSG_SET_SPEED.
					_ledSpeed = Convert.ToInt32(data2);
					_ledBrightness = Convert.ToInt32(data);
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, 0x02);
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)type, (byte)_ledSpeed, (byte)_ledBrightness, (byte)color, (byte)_ledDirection, 0x02);
					KeyboardDomainLogic.RgbHelper.writeFusionLightEffect2RegistryZoneRgb();
                }
			}
			//kb enter setting will reset to info
			else if (msg == (int)FusionService.RgbMessage.MSG_SYNC_ENTER_SHOW_INFO)
			{
				// Uses the same code-to-index mapping as the restore branch, but only raises the
				// LedIndex notification: there is no hardware write and no timer.
				int type = KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb(); // zone rgb active?
				if (type == 1)
				{  //0x01
					_ledIndex = 0;
				}
				else if (type == 2)
				{ // 0x02
					_ledIndex = 1;
				}
				else if (type == 3)
				{ // 0x03
					_ledIndex = 2;
				}
                else if (type == 0x04)
                { // 0x04
                    _ledIndex = 3;
                }
                else
                {
					_ledIndex = 0;
				}
				OnPropertyChange("LedIndex");
			}
			else if (msg == (int)FusionService.RgbMessage.MSG_READ_RESTORE)
			{
				// Forces the fourth entry (Cycle in the default list) without a hardware write.
				_ledIndex = 3;
				OnPropertyChange("LedIndex");
			}
			else if (msg == (int)FusionService.RgbMessage.MSG_WRITE_RESTORE)
			{
				// Uses the same mapping as MSG_SYNC_ENTER_SHOW_INFO and likewise only notifies the
				// view.
				int type = KeyboardDomainLogic.FusionLightService.GetLightTypeZoneRgb();
				if (type == 1)
				{  //0x01
					_ledIndex = 0;
				}
				else if (type == 2)
				{ // 0x02
					_ledIndex = 1;
				}
				else if (type == 3)
				{ // 0x03
					_ledIndex = 2;
				}
                else if (type == 0x04)
                { // 0x04
                    _ledIndex = 3;
                }
                else
                {
					_ledIndex = 0;
				}
				OnPropertyChange("LedIndex");
			}
		}
        private void changeLedType()
        {
            // Does nothing for a negative index.
            if (_ledIndex > -1)
            {
                // Must run before the registry read, because convertLedIndexByUi also sets
                // myTypeName. That name selects the registry entry that
                // readFusionLightEffectOfRegistry loads into FusionLightService.
                myType = convertLedIndexByUi();
                KeyboardDomainLogic.RgbHelper.readFusionLightEffectOfRegistry(myTypeName);
                // The Get* calls that follow therefore return the stored values of the newly
                // chosen effect.
                _ledColor = KeyboardDomainLogic.FusionLightService.GetLightColor();
                int direction = KeyboardDomainLogic.FusionLightService.GetLightDirection();
                // 0 and 1 are kept as they are. Any value above 0x01, such as 0x02, is stored as
                // 0.
                if (direction > 0x01)
                {
                    _ledDirection = 0;
                }
                else
                {
                    _ledDirection = direction;
                }
                _ledSpeed = KeyboardDomainLogic.FusionLightService.GetFusionSpeed();
                _ledBrightness = KeyboardDomainLogic.FusionLightService.GetFusionBrightness();
               
                // With zone RGB checked, both the keyboard and the light bar and peripherals are
                // written. Otherwise only the light bar is written.
                if (FusionService.bIsCheckedZoneRgbKb)
                {
                    // Records the chosen zone effect in the service before the writes.
                    KeyboardDomainLogic.FusionLightService.myLightTypeZoneRgb = (KeyboardModel.FusionLightEffectZoneRgb)myType;
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)0x02);
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)0x02);
                    // Broadcasts the one-based position with the effect name, so index 2 sends
                    // "3".
                    FusionEventAggregator.BroadCast(((int)FusionService.RgbMessage.MSG_TRANSFER_BACKLIGHT_TYPE).ToString(), (_ledIndex + 1).ToString(), myTypeName);
                }
                else
                {
                    // The light-bar-only write uses the cached _ledSynch, which is 0x00.
                    KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)_ledSynch);
                    // Cleared before broadcasting, so MSG_UNZONE_RGB_TO_GENERAL carries an empty
                    // name. The next convertLedIndexByUi call for an index from 0 to 3 sets the
                    // name again.
                    myTypeName = string.Empty;
                    FusionEventAggregator.BroadCast(((int)FusionService.RgbMessage.MSG_UNZONE_RGB_TO_GENERAL).ToString(), myType.ToString(), myTypeName);
                }
            }
        }

        private void OnTickLightbar(object sender, EventArgs e)
        {
            // Writes the cached values once to the light bar and peripherals. The general view is
            // told only when zone RGB is off.
            _timerLightbar.Stop();
            KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_Peripherals_100((byte)myType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)_ledSynch);
            if (!FusionService.bIsCheckedZoneRgbKb)
            {
                FusionEventAggregator.BroadCast(((int)FusionService.RgbMessage.MSG_UNZONE_RGB_TO_GENERAL).ToString(), myType.ToString(), myTypeName);
            }
        }
        /// <summary>
        /// Maps a list index to an effect code and sets myTypeName as a side effect: 0 gives static
        /// 0x01, 1 gives breathing 0x02, 2 gives wave 0x03 and 3 gives neon 0x04. Any other index
        /// returns 0x01 and leaves myTypeName unchanged.
        /// </summary>
        private int convertLedIndexByUi()
        {
            int realType = 0x01;
				switch (_ledIndex)
				{
					case 0:  //Static
						realType = 0x01;
						myTypeName = "static";
						break;
					case 1: // breathing
						realType = 0x02;
						myTypeName = "breathing";
						break;
					case 2: // wave
						realType = 0x03;
						myTypeName = "wave";
						break;
					case 3: // hurricane
						realType = 0x04;
						myTypeName = "neon";
						break;

				}

            return realType;
        }
        private int convertLedIndexByUi_7A5a()
        {
            int realType = 0x01;
            switch (_ledIndex)
            {
                case 0:  //Sunset
                    realType = 0x05;
                    myTypeName = "sunset";
                    break;
                case 1: // Sunset breathing
                    realType = 0x06;
                    myTypeName = "sunsetbreathing";
                    break;
                case 2: // Sunset neon
                    realType = 0x07;
                    myTypeName = "sunsetneon";
                    break;
                case 3: //Static  
                    realType = 0x01;
                    myTypeName = "static";
                    break;
                case 4: // breathing
                    realType = 0x02;
                    myTypeName = "breathing";
                    break;
                case 5: // wave
                    realType = 0x03;
                    myTypeName = "wave";
                    break;
                case 6: // hurricane
                    realType = 0x04;
                    myTypeName = "neon";
                    break;

            }


            switch (_ledIndex)
            {
                case 0:
                    realType = 0x01;
                    break;
                case 1:
                    realType = 0x02;
                    break;
                case 2:
                    realType = 0x03;
                    break;
                case 3:
                    realType = 0x07;
                    break;
                case 4:
                    realType = 0x05;
                    break;
                case 5:
                    realType = 0x0B;
                    break;
                case 6:
                    realType = 0x09;
                    break;
                case 7:
                    realType = 0x06;
                    break;
                case 8:
                    realType = 0x08;
                    break;
                case 9:
                    realType = 0x0A;
                    break;
                case 10:
                    realType = 0x0C;
                    break;
                case 11:
                    realType = 0x0D;
                    break;

            }
            return realType;
        }
        /// <summary>
        /// IRgbViewModel member with no behaviour here. It always returns an empty string.
        /// </summary>
        public string GetData(string myData)
        {
            return string.Empty;
        }
        /// <summary>
        /// Empty here. The list is relabelled from FusionService.rgbTitles in the restore branch
        /// instead.
        /// </summary>
        public void setUICulture(List<string> titles)
        {
        }

        public void SetGeneralUI(BrightnessLightType_Interface myGeneralUI)
        {
        }

        //interacting with profile UI.
        public bool ProfileChangeEvent()
        {
            // The profile members return false or do nothing in this view model.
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
		/// <summary>
		/// The AI boost, sync hooks, zone color and custom color members are all empty here.
		/// </summary>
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

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name. With no subscribers, nothing happens.
        /// </summary>
        public void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
