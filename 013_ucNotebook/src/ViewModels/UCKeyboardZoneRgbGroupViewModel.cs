/*
 * Chooses which of two keyboard layouts to show from the panel size read at construction. On a
 * PANEL_16_NORMAL panel the x7 variant is visible and the plain one collapsed; on any other panel
 * it is the reverse. Each setter raises a change notification only when the value actually
 * differs.
 */
using System.ComponentModel;
using System.Windows;

namespace ucNotebook.ViewModels
{
    public class UCKeyboardZoneRgbGroupViewModel : INotifyPropertyChanged
    {
        private Visibility _advancedFormatCustomKb_us;
        public Visibility AdvancedFormatCustomKb_us
        {
            get => _advancedFormatCustomKb_us;
            set
            {
                if (_advancedFormatCustomKb_us != value)
                {
                    _advancedFormatCustomKb_us = value;
                    OnPropertyChange(nameof(AdvancedFormatCustomKb_us));
                }
            }
        }
        private Visibility _advancedFormatCustomKb_us_x7;
        public Visibility AdvancedFormatCustomKb_us_x7
        {
            get => _advancedFormatCustomKb_us_x7;
            set
            {
                if (_advancedFormatCustomKb_us_x7 != value)
                {
                    _advancedFormatCustomKb_us_x7 = value;
                    OnPropertyChange(nameof(AdvancedFormatCustomKb_us_x7));
                }
            }
        }
        public UCKeyboardZoneRgbGroupViewModel()
        {
            // Panel size is read once here; a later change to ComData.PanelSize does not update
            // these values.
            if (ComHeader.ComData.PanelSize == ComHeader.ENUM_PANEL.PANEL_16_NORMAL)
            {
                _advancedFormatCustomKb_us = System.Windows.Visibility.Collapsed;
                _advancedFormatCustomKb_us_x7 = System.Windows.Visibility.Visible;
            }
            else
            {
                _advancedFormatCustomKb_us = System.Windows.Visibility.Visible;
                _advancedFormatCustomKb_us_x7 = System.Windows.Visibility.Collapsed;
            }
            // Fields are set directly, bypassing the setters. No handler can be attached before
            // the constructor returns, so these events reach no one, and bindings pick up the
            // values when the view model becomes a DataContext.
            OnPropertyChange(nameof(AdvancedFormatCustomKb_us));
            OnPropertyChange(nameof(AdvancedFormatCustomKb_us_x7));
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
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
