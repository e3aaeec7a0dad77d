/*
 * Implements the RGB page view-model interface without holding any state: every query returns a
 * fixed value (an empty string or false) and every command returns at once. The one working path
 * is OnPropertyChange, which raises PropertyChanged for a given property name so bound views can
 * refresh.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ucNotebook.Global;

namespace ucNotebook.ViewModels
{
    public class RgbPageViewModel_VF : INotifyPropertyChanged, IRgbViewModel
    {

        #region Fun Ctrl property
        public RgbPageViewModel_VF()
        {
        }


        public string GetData(string myData)
        {
            // Returns an empty string whatever myData holds, null included.
            return string.Empty;
        }

        public void setUICulture(List<string> titles)
        {
        }

        public void SetGeneralUI(BrightnessLightType_Interface myGeneralUI)
        {
        }

        /// <summary>
        /// Reports false, so callers see no profile change handled.
        /// </summary>
        public bool ProfileChangeEvent()
        {
            return false;
        }


        public bool EditProfileEvent()
        {
            return false;
        }

        /// <summary>
        /// Always false, so callers never see edit mode; checkProfileAddMode behaves the same way.
        /// </summary>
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
        #endregion



        #region 全亮控制指令

        public void AiBoostKeyboardLedControl(int aiBrightness, int aiType)
        {
        }

        #endregion


        #region ***** beforeSynch *****
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChange(string propertyName)
        {
            // Checks for subscribers first, since invoking a null event would throw
            // NullReferenceException.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void beforeSynch()
        {

        }

        public void afterSynch()
        {
        }
        #endregion

        #region ***** Synchronize *****

        public void setSynchZoneColor(int myZone, int myRed, int myGreen, int myBlue, int myBrightLevel)
        {
        }


        public void setNewCustomColor(string myRgbNew)
        {

        }
        #endregion
    }
}
