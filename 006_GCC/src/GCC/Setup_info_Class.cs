/*
 * Holds user settings as bindable properties. Each setter stores the value and raises
 * PropertyChanged with the property's name so WPF bindings refresh. Setters do not compare against
 * the old value, so assigning the same value still raises the event. Defaults are reboot, startup
 * and RGB sync on, cloud check off, scale 5 and an empty profile path.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GCC
{
    public class Setup_info_Class : INotifyPropertyChanged
    {
        private bool mCloud_Check = false;
        private bool mLog_Flag;

        /// <summary>
        /// No_Update_Flag and Log_Flag start at their type defaults, 0 and false.
        /// </summary>
        private int mNo_Update_Flag;
        private bool mReboot_Flag = true;
        private bool mRGB_Sync_Flag = true;
        private string mProfile_Path = "";
        private bool mStartup_Flag = true;

        public bool Log_Flag
        {
            get => mLog_Flag;
            set
            {
                mLog_Flag = value;
                // The string passed must match the property name exactly, or bindings will not see
                // the change.
                OnPropertyChanged("Log_Flag");
            }
        }

        public int Scale_Flag
        {
            get => mScale_Flag;
            set
            {
                mScale_Flag = value;
                OnPropertyChanged("Scale_Flag");
            }
        }

        public bool Cloud_Check
        {
            get => mCloud_Check;
            set
            {
                mCloud_Check = value;
                OnPropertyChanged("Cloud_Check");
            }
        }

        public bool Reboot_Flag
        {
            get => mReboot_Flag;
            set
            {
                mReboot_Flag = value;
                OnPropertyChanged("Reboot_Flag");
            }
        }

        public bool Startup_Flag
        {
            get => mStartup_Flag;
            set
            {
                mStartup_Flag = value;
                OnPropertyChanged("Startup_Flag");
            }
        }

        public bool RGB_Sync_Flag
        {
            get => mRGB_Sync_Flag;
            set
            {
                mRGB_Sync_Flag = value;
                OnPropertyChanged("RGB_Sync_Flag");
            }
        }

        public string Profile_Path
        {
            get => mProfile_Path;
            set
            {
                mProfile_Path = value;
                OnPropertyChanged("Profile_Path");
            }
        }

        public int No_Update_Flag
        {
            get => mNo_Update_Flag;
            set
            {
                mNo_Update_Flag = value;
                OnPropertyChanged("No_Update_Flag");
            }
        }

        /// <summary>
        /// This backing field is declared apart from the others but works the same way, starting
        /// Scale_Flag at 5.
        /// </summary>
        private int mScale_Flag = 5;

        public event PropertyChangedEventHandler? PropertyChanged;

        private void OnPropertyChanged(string info)
        {
            // Copying the handler to a local means a subscriber removed on another thread between
            // the null check and the call cannot cause a null reference.
            PropertyChangedEventHandler? handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(info));
        }
    }
}
