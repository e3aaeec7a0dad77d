/*
 * Binding source exposing one Visibility, Show_Update_info, which starts collapsed and raises
 * PropertyChanged on every set so that bound elements show or hide update information.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;

using System.Windows;

using System.Windows.Interop;


using System.Windows.Controls.Primitives;

namespace GCC
{
    public class UI_BIND_Class : INotifyPropertyChanged
    {
        private Visibility mVis = Visibility.Collapsed;
        public Visibility Show_Update_info
        {
            set
            {
                mVis = value;
                OnPropertyChanged("Show_Update_info");
            }
            get { return mVis; }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is copied to a local first, so a subscriber leaving between the null check
        /// and the call cannot cause a null call.
        /// </summary>
        void OnPropertyChanged(string info)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
