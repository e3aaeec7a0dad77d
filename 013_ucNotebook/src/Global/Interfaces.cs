using System.Collections.Generic;

namespace ucNotebook.Global
{
    /// <summary>
    /// NB_Controler and the RGB page answer a text query with text.
    /// </summary>
    public interface IGetSetData
    {
        string GetData(string myQuery);
    }

    /// <summary>
    /// The General page, handed to the RGB view models, which call back when the keyboard light
    /// type or brightness changes.
    /// </summary>
    public interface BrightnessLightType_Interface
    {
        void SynchLightTypeUi(int myIndex);
        void SynchBrightnessUi(int myIndex, int myVaule);
    }

    /// <summary>
    /// What RgbPage and the light-bar controls call on whichever RGB view model the keyboard needs.
    /// </summary>
    public interface IRgbViewModel
    {
        string GetData(string myData);
        void setUICulture(List<string> titles);
        void SetGeneralUI(BrightnessLightType_Interface myGeneralUI);
        bool ProfileChangeEvent();
        bool EditProfileEvent();
        bool checkProfileEditMode();
        void updateProfileName(string id, string name);
        void addNewProfile(string myTitle);
        bool checkProfileAddMode();
        void AiBoostKeyboardLedControl(int aiBrightness, int aiType);
        void beforeSynch();
        void afterSynch();
        void setSynchZoneColor(int myZone, int myRed, int myGreen, int myBlue, int myBrightLevel);
        void setNewCustomColor(string myRgbNew);
    }

    /// <summary>
    /// The on-screen keyboards of the keyboard tool show the assignment the view model chose.
    /// </summary>
    public interface IKeyboard_Assignment
    {
        void AssignmentModel2Ui(int myIndex, int assignIndex);
    }

    /// <summary>
    /// A view that its view model tells what to show (MacroListBox).
    /// </summary>
    public interface ViewModel_To_Ui_Interface
    {
        void SynchData(string myData);
    }

    /// <summary>
    /// A view that its view model asks and tells (MacroCenterPage).
    /// </summary>
    public interface ViewModel_To_Ui_Plus_Interface
    {
        string SynchData(string myData);
    }
}
