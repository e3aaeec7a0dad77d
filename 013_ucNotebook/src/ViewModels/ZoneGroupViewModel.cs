/*
 * Drives three zone buttons so the chosen zone's button is disabled and the other two are enabled,
 * like a radio group. Each command writes the zone into the shared FusionService.myZoneRgbIndex
 * and sets the three flags. It then raises change notifications and broadcasts ZONE_RGB_CONFIG
 * through the event aggregator. The left zone starts selected.
 */
using System;
using System.ComponentModel;
using ucNotebook.Service;
using ucNotebook.Global;

namespace ucNotebook.ViewModels
{
    public class ZoneGroupViewModel : INotifyPropertyChanged
    {
        private Boolean _leftEnabled;
        public Boolean LeftEnabled
        {
            get => _leftEnabled;
            set
            {
                if (_leftEnabled != value)
                {
                    _leftEnabled = value;
                    OnPropertyChange(nameof(LeftEnabled));
                }
            }
        }
        private Boolean _centerEnabled;
        public Boolean CenterEnabled
        {
            get => _centerEnabled;
            set
            {
                if (_centerEnabled != value)
                {
                    _centerEnabled = value;
                    OnPropertyChange(nameof(CenterEnabled));
                }
            }
        }
        private Boolean _rightEnabled;
        public Boolean RightEnabled
        {
            get => _rightEnabled;
            set
            {
                if (_rightEnabled != value)
                {
                    _rightEnabled = value;
                    OnPropertyChange(nameof(RightEnabled));
                }
            }
        }
        public RelayCommand LeftCommand { get; private set; }
        public RelayCommand CenterCommand { get; private set; }
        public RelayCommand RightCommand { get; private set; }

        /// <summary>
        /// The starting flags match leftZone, but the constructor neither writes myZoneRgbIndex nor
        /// broadcasts, so the shared zone keeps whatever value it already held.
        /// </summary>
        public ZoneGroupViewModel()
        {
            _leftEnabled = false;
            _centerEnabled = true;
            _rightEnabled = true;
            LeftCommand = new RelayCommand(leftZone);
            CenterCommand = new RelayCommand(centerZone);
            RightCommand = new RelayCommand(rightZone);
            OnPropertyChange(nameof(LeftEnabled));
            OnPropertyChange(nameof(CenterEnabled));
            OnPropertyChange(nameof(RightEnabled));
        }

        void leftZone()
        {
            // The broadcast carries only the tag and null data, so the new zone is stored first,
            // where other FusionService users can read it.
            FusionService.myZoneRgbIndex = ZoneRgb.Left;
            _leftEnabled = false;
            _centerEnabled = true;
            _rightEnabled = true;
            changeZoneColor();
        }

        /// <summary>
        /// Example: pressing center after left gives Left=true, Center=false and Right=true, so
        /// only the center button becomes unclickable until another zone is chosen.
        /// </summary>
        void centerZone()
        {
            FusionService.myZoneRgbIndex = ZoneRgb.Center;
            _leftEnabled = true;
            _centerEnabled = false;
            _rightEnabled = true;
            changeZoneColor();
        }

        void rightZone()
        {
            FusionService.myZoneRgbIndex = ZoneRgb.Right;
            _leftEnabled = true;
            _centerEnabled = true;
            _rightEnabled = false;
            changeZoneColor();
        }

        /// <summary>
        /// All three properties are notified, whichever ones changed, because the commands write
        /// the backing fields directly and skip the setters' own notifications.
        /// </summary>
        void changeZoneColor()
        {
            OnPropertyChange(nameof(LeftEnabled));
            OnPropertyChange(nameof(CenterEnabled));
            OnPropertyChange(nameof(RightEnabled));

            // The tag is sent as the enum's integer in decimal text, matching receivers that turn
            // it back with Convert.ToInt32.
            FusionEventAggregator.BroadCast(((int)FusionService.ENUM_TAG.ZONE_RGB_CONFIG).ToString(), null, null);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event synchronously on the caller's thread and does nothing when no handler
        /// is attached.
        /// </summary>
        public void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
