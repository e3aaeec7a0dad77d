/*
 * Drives the light bar's own list of nine effects, from Static to Chase. Choosing an entry through
 * LedIndex maps the index to a light-bar effect code and writes it through
 * FusionLightService.SetLightEffect_LightBar_100 with the cached color, speed, brightness,
 * direction and sync. The setter then broadcasts the code, followed by a status value derived from
 * the index and the keyboard state. Aggregator messages move the selection to match a code read
 * from the hardware or sent with the message, or they set the color and rewrite the effect. After
 * a restore, a one-second timer reapplies the restored selection.
 */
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
    /// <summary>
    /// Touches only the light bar. The index-to-code mapping lives in convertLedIndexByUi, and its
    /// inverse is in OnMessageReceived.
    /// </summary>
    public class LightbarListBoxViewModel : INotifyPropertyChanged, IRgbViewModel
    {
        /// <summary>
        /// Nine entries in index order 0–8, matching convertLedIndexByUi.
        /// </summary>
        private ObservableCollection<LedType> _ledGroup = new ObservableCollection<LedType>();
        private ObservableCollection<LedType> _ledGroup2 = new ObservableCollection<LedType>();
        public ObservableCollection<LedType> LedGroup
        {
            get { return _ledGroup; }
            set
            {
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
                // Only a real change writes the light bar and broadcasts. The message handlers set
                // _ledIndex directly, which avoids both.
                if (_ledIndex != value)
                {
                    _ledIndex = value;
                    OnPropertyChange("LedIndex");
                    // The hardware write and the MSG_UI_TO_LIGHTBAR broadcast happen before the
                    // status below is worked out.
                    changeLedType();
                    int status = 0;
                    // Status for MSG_RGB_TO_GENERAL: index 2 gives 0 when zone RGB is checked or
                    // the keyboard effect is BACKLIGHT_WAVE, and 2 otherwise. Index 1 gives 1 when
                    // the service color is 0x07, and 2 otherwise. Every other index gives 2.
                    if (_ledIndex == 2)
                    {
                       if (FusionService.bIsCheckedZoneRgbKb)
                        {
                            status = 0;
                        }
                        else if (KeyboardDomainLogic.FusionLightService.myLightType == KeyboardModel.FusionLightEffect.BACKLIGHT_WAVE)
                        {
                            status = 0;
                        }
                        else {
                            status = 2;
                        }
                    }else if (_ledIndex == 1)
                    {
                        if (KeyboardDomainLogic.FusionLightService.GetLightColor() == 0x07) {
                            status = 1;
                        }
                        else {
                            status = 2;
                        }
                    }
                    else {
                        status = 2;
                    }
                    FusionEventAggregator.BroadCast(((int)FusionService.RgbMessage.MSG_RGB_TO_GENERAL).ToString(), status.ToString(), null);
                }
            }
        }

        /// <summary>
        /// Only _ledColor is changed by messages in this class. Speed 50, brightness 100, direction
        /// 0x01 and sync 0x00 are always sent as initialised here.
        /// </summary>
        private int _ledColor = 5;
        private int _ledSpeed = 50;
        private int _ledBrightness = 100;
        private int _ledDirection = 0x01;//0x01 left to right ,0x02 right to left
        private int _ledSynch = 0x00;
        private DispatcherTimer _timer = new DispatcherTimer();
        /// <summary>
        /// Restored index saved for OnTick. It starts at 0.
        /// </summary>
        private int myInitLed;
        
        public LightbarListBoxViewModel()
        {
            _ledGroup = new ObservableCollection<LedType>
            {
                new LedType { Name = "Static", PictureIcon = "../Assets/Rgb/default/button_STATIC.png", PictureIconClick = "../Assets/Rgb/click/button_STATIC.png", PictureIconHover = "../Assets/Rgb/hover/button_STATIC.png" },
                new LedType { Name = "Pulse", PictureIcon = "../Assets/Rgb/default/button_PULSE.png", PictureIconClick = "../Assets/Rgb/click/button_PULSE.png", PictureIconHover = "../Assets/Rgb/hover/button_PULSE.png" },
                new LedType { Name = "Wave", PictureIcon = "../Assets/Rgb/default/button_WAVE.png", PictureIconClick = "../Assets/Rgb/click/button_WAVE.png", PictureIconHover = "../Assets/Rgb/hover/button_WAVE.png" },
                new LedType { Name = "Cycle", PictureIcon = "../Assets/Rgb/default/button_CYCLE.png", PictureIconClick = "../Assets/Rgb/click/button_CYCLE.png", PictureIconHover = "../Assets/Rgb/hover/button_CYCLE.png" },
                new LedType { Name = "Droplet", PictureIcon = "../Assets/Rgb/default/button_droplet.png", PictureIconClick = "../Assets/Rgb/click/button_droplet.png", PictureIconHover = "../Assets/Rgb/hover/DROPLET_BN_02.png" },
               new LedType { Name = "Spiral", PictureIcon = "../Assets/Rgb/default/button_spiral.png", PictureIconClick = "../Assets/Rgb/click/button_spiral.png", PictureIconHover = "../Assets/Rgb/hover/button_spiral.png" },
               new LedType { Name = "Curtain", PictureIcon = "../Assets/Rgb/default/button_curtain.png", PictureIconClick = "../Assets/Rgb/click/button_curtain.png", PictureIconHover = "../Assets/Rgb/hover/button_curtain.png" },
               new LedType { Name = "Comet", PictureIcon = "../Assets/Rgb/default/button_comet.png", PictureIconClick = "../Assets/Rgb/click/button_comet.png", PictureIconHover = "../Assets/Rgb/hover/button_comet.png" },
               new LedType { Name = "Chase", PictureIcon = "../Assets/Rgb/default/button_chase.png", PictureIconClick = "../Assets/Rgb/click/button_chase.png", PictureIconHover = "../Assets/Rgb/hover/button_chase.png" },
            };

            // Every aggregator message reaches OnMessageReceived.
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
            _timer.Tick += OnTick;
            _timer.Interval = new TimeSpan(0, 0, 0, 1, 0);

        }
        private void OnTick(object sender, EventArgs e)
        {
            _timer.Stop();
            // Writes the restored index without running changeLedType, then re-raises LedIndex so
            // the bound list follows.
            _ledIndex = myInitLed;
            OnPropertyChange("LedIndex");

        }

        private void OnMessageReceived(string message, string data, string data2)
        {
            // The message id arrives as a numeric string, and Convert.ToInt32 throws
            // FormatException on any other text.
            int msg = Convert.ToInt32(message);
            if (msg == (int)FusionService.RgbMessage.MSG_SYNC_EXIT_RESTORE_LIGHTBAR)
            {
				// Maps the light-bar code to an index: 0x01 to 0, 0x02 to 1, 0x03 to 2, 0x08 to 3,
				// 0x0A to 4, 0x0D to 5, 0x40 to 6, 0x41 to 7 and 0x43 to 8. An unknown code leaves
				// _ledIndex as it was.
				int type = KeyboardDomainLogic.FusionLightService.GetLightbarType();
				switch (type)
				{
					case 0x01: //0x01
						_ledIndex = 0;
						break;
					case 0x02:  // 0x02
						_ledIndex = 1;
						break;
					case 0x03: // 0x03
						_ledIndex = 2;
						break;
					case 0x08:  // 0x08
						_ledIndex = 3;
						break;
					case 0x0A:  // 0x0A
						_ledIndex = 4;
						break;
					case 0x0D: // 0x0D
						_ledIndex = 5;
						break;
					case 0x40:  // 0x40
						_ledIndex = 6;
						break;
					case 0x41: // 0x41
						_ledIndex = 7;
						break;
					case 0x43:  // 0x43
						_ledIndex = 8;
						break;

					default:
						break;
				}
                myInitLed = _ledIndex;
                // rgbTitles is read up to index 15, so once Count is above 0 it needs at least
                // sixteen entries.
                if (FusionService.rgbTitles.Count > 0)
                {
					_ledGroup2 = new ObservableCollection<LedType>
					{
						new LedType { Name = FusionService.rgbTitles[0], PictureIcon = "../Assets/Rgb/default/button_STATIC.png", PictureIconClick = "../Assets/Rgb/click/button_STATIC.png", PictureIconHover = "../Assets/Rgb/hover/button_STATIC.png" },
						new LedType { Name = FusionService.rgbTitles[1], PictureIcon = "../Assets/Rgb/default/button_PULSE.png", PictureIconClick = "../Assets/Rgb/click/button_PULSE.png", PictureIconHover = "../Assets/Rgb/hover/button_PULSE.png" },
						new LedType { Name = FusionService.rgbTitles[2], PictureIcon = "../Assets/Rgb/default/button_WAVE.png", PictureIconClick = "../Assets/Rgb/click/button_rainbow.png", PictureIconHover = "../Assets/Rgb/default/button_WAVE.png" },
						new LedType { Name = FusionService.rgbTitles[8], PictureIcon = "../Assets/Rgb/default/button_CYCLE.png", PictureIconClick = "../Assets/Rgb/click/button_CYCLE.png", PictureIconHover = "../Assets/Rgb/hover/button_CYCLE.png" },
						new LedType { Name = FusionService.rgbTitles[9], PictureIcon = "../Assets/Rgb/default/button_droplet.png", PictureIconClick = "../Assets/Rgb/click/button_droplet.png", PictureIconHover = "../Assets/Rgb/hover/DROPLET_BN_02.png" },
						   new LedType { Name = FusionService.rgbTitles[11], PictureIcon = "../Assets/Rgb/default/button_spiral.png", PictureIconClick = "../Assets/Rgb/click/button_spiral.png", PictureIconHover = "../Assets/Rgb/hover/button_spiral.png" },
						   new LedType { Name = FusionService.rgbTitles[13], PictureIcon = "../Assets/Rgb/default/button_curtain.png", PictureIconClick = "../Assets/Rgb/click/button_curtain.png", PictureIconHover = "../Assets/Rgb/hover/button_curtain.png" },
						   new LedType { Name = FusionService.rgbTitles[14], PictureIcon = "../Assets/Rgb/default/button_comet.png", PictureIconClick = "../Assets/Rgb/click/button_comet.png", PictureIconHover = "../Assets/Rgb/hover/button_comet.png" },
						   new LedType { Name = FusionService.rgbTitles[15], PictureIcon = "../Assets/Rgb/default/button_chase.png", PictureIconClick = "../Assets/Rgb/click/button_chase.png", PictureIconHover = "../Assets/Rgb/hover/button_chase.png" }
					};
					// Replaces the bound list with the localized one and notifies the view.
					_ledGroup = _ledGroup2;
					OnPropertyChange("LedGroup");
                }


                // One second later, OnTick writes myInitLed back and re-raises LedIndex.
                _timer.Start();
	
            }
			else if (msg == (int)FusionService.RgbMessage.MSG_SYNC_ENTER_RGB_LIGHTBAR)
			{
                // data is the color as an integer string. changeLedType then sends it to the light
                // bar with the current effect code.
                _ledColor = Convert.ToInt32(data);
                changeLedType();
			}
			else if (msg == (int)FusionService.RgbMessage.MSG_SELECT_RGB_TYPE_LIGHTBAR)
            {
				// data is a light-bar effect code. Unlike in the restore branch, an unknown code
				// selects index 0. Only the LedIndex notification is raised, so no hardware write
				// or broadcast follows.
				int type = Convert.ToInt32(data);
				switch (type)
				{
					case 0x01: //0x01
						_ledIndex = 0;
						break;
					case 0x02:  // 0x02
						_ledIndex = 1;
						break;
					case 0x03: // 0x03
						_ledIndex = 2;
						break;
					case 0x08:  // 0x08
						_ledIndex = 3;
						break;
					    case 0x0A:  // 0x0A
						_ledIndex = 4;
						break;
					case 0x0D: // 0x0D
						_ledIndex = 5;
						break;
					case 0x40:  // 0x40
						_ledIndex = 6;
						break;
					case 0x41: // 0x41
						_ledIndex = 7;
						break;
					case 0x43:  // 0x43
						_ledIndex = 8;
						break;

					default:
                        _ledIndex = 0;
                        break;
				}
				OnPropertyChange("LedIndex");
			}
		}
        private void changeLedType()
        {
            // Does nothing for a negative index.
            if (_ledIndex > -1)
            {
				int realType = convertLedIndexByUi();
                // Console trace of the effect code being sent.
                System.Console.WriteLine("--- light bar type ---" + realType.ToString());
                // Index 5, for example, sends code 0x0D with color _ledColor (5 until a message
                // changes it), speed 50, brightness 100, direction 0x01 and sync 0x00.
                KeyboardDomainLogic.FusionLightService.SetLightEffect_LightBar_100((byte)realType, (byte)_ledSpeed, (byte)_ledBrightness, (byte)_ledColor, (byte)_ledDirection, (byte)_ledSynch);
                // Tells listeners which effect code was just written.
                FusionEventAggregator.BroadCast(((int)FusionService.RgbMessage.MSG_UI_TO_LIGHTBAR).ToString(), realType.ToString(), null);
            }
        }

        /// <summary>
        /// Inverse of the code-to-index mapping in OnMessageReceived, so code 0x0D maps to index 5
        /// and back to 0x0D. Any index outside 0–8 falls back to 0x01.
        /// </summary>
        private int convertLedIndexByUi()
        {
			int realType;
			switch (_ledIndex)
			{
				case 0:  //Static
					realType = 0x01;
					break;
				case 1: // breathing
					realType = 0x02;
					break;
				case 2: // wave
					realType = 0x03;
					break;

				case 3: //  0x08
					realType = 0x08;
					break;
				  case 4: // 0x0A
					realType = 0x0A;
					break;
				case 5: // 0x0D
					realType = 0x0D;
					break;
				case 6: // 0x40
					realType = 0x40;
					break;
				case 7: // 0x41
					realType = 0x41;
					break;
				case 8: // 0x43
					realType = 0x43;
					break;
				default:
					realType = 0x01;
					break;
			}

			return realType;
        }
        /// <summary>
        /// No behaviour here. It always returns an empty string.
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

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name. Without subscribers, it does nothing.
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
