/*
 * Drives a keyboard key-assignment panel by exposing Visibility flags for the macro and shortcut
 * pickers, the profile-name editor and the keyboard-layout variants, and by relaying commands to
 * an IKeyboard_Assignment and to FusionController. On HID chipsets the constructor picks which
 * layout to show from the system language, the controller's matrix type and the hardware model.
 * Numeric message codes from FusionEventAggregator record the selected function, macro and
 * shortcut indices and drive profile add, delete, query and edit. The Apply command later reads
 * those indices to choose the assignment it pushes. Assignments and profile changes are saved to
 * the profile XML under the matrix id read from the registry.
 */
using ComHeader;
using KeyboardDomainLogic;
using System;
using System.ComponentModel;
using System.Windows;
using ucNotebook.Global;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{

    /// <summary>
    /// Implements INotifyPropertyChanged by hand, so every visibility change must be followed by
    /// OnPropertyChange with the exact property name, or the bound view keeps showing the old
    /// state.
    /// </summary>
    public class KeyboardToolPeripheralsViewModel:INotifyPropertyChanged
    {
        /// <summary>
        /// Must be assigned by the owner before any command runs or message 42, 43 or 60 arrives,
        /// because those paths call it without a null check.
        /// </summary>
        public IKeyboard_Assignment myKeyAssignment;

        /// <summary>
        /// Selected function type: 0 macro, 1 shortcut, 2 macro from recording. Message 37 sets it
        /// and SetNewAssignment reads it.
        /// </summary>
        int _functionIndex;
        /// <summary>
        /// Set by message 40. It is sent as the item index for both plain macros and recorded
        /// macros.
        /// </summary>
        int _macroIndex;
        /// <summary>
        /// Set by message 41 and used only when the function type is 1.
        /// </summary>
        int _shortcutIndex;

        /// <summary>
        /// Name typed in the profile editor. SetProfileOk uses it for both renames and new profiles
        /// and does nothing while it is empty.
        /// </summary>
        string _editProfileName;
        /// <summary>
        /// IsSelectText and IsFocusText are both set to true by message 48 so the view can focus
        /// the name box and select its text.
        /// </summary>
        bool  _isSelectText;
        bool _isFocusText;
        /// <summary>
        /// Unlike the other properties, this setter raises PropertyChanged even when the value is
        /// unchanged.
        /// </summary>
        public string EditProfileName
        {
            get { return _editProfileName; }
            set
            {
                _editProfileName = value;
                OnPropertyChange("EditProfileName");
            }
        }
        public bool IsSelectText
        {
            get { return _isSelectText; }
            set
            {
                if (_isSelectText != value)
                {
                    _isSelectText = value;
                    OnPropertyChange("IsSelectText");
                }
            }
        }
        public bool IsFocusText
        {
            get { return _isFocusText; }
            set
            {
                if (_isFocusText != value)
                {
                    _isFocusText = value;
                    OnPropertyChange("IsFocusText");
                }
            }
        }
        #region
        /// <summary>
        /// A value of 3 also shows the US layout. The value is set only on HID chipsets; otherwise
        /// it stays 0 and GetKeyboardFormat returns 0.
        /// </summary>
        int _myKbFormat;         //0: us 1: uk 2: jp
        /// <summary>
        /// A picker is visible only for its own function type: the macro picker for type 2 and the
        /// shortcut picker for type 1. Type 0 hides both.
        /// </summary>
        Visibility _advancedFormatCbMacro;
        Visibility _advancedFormatCbShortcut;
        Visibility _advancedFormatEditProfile;

        /// <summary>
        /// Layout flags that the constructor never assigns keep default(Visibility), which is
        /// Visible. On non-HID chipsets that applies to every layout flag.
        /// </summary>
        Visibility _advancedFormatCustomKb_uk;
        Visibility _advancedFormatCustomKb_us;
        Visibility _advancedFormatCustomKb_jp;
        Visibility _advancedFormatCustomKb_us65;
        Visibility _advancedFormatCustomKb_jp65;
        Visibility _advancedFormatCustomKb_uk65;
        Visibility _advancedFormatCustomKb_us65copilot;
        Visibility _advancedFormatCustomKb_uk65copilot;
        Visibility _advancedFormatCustomKb_ukcopilot;
        Visibility _advancedFormatCustomKb_uscopilot;


        /// <summary>
        /// Like the other Visibility properties below, the setter notifies only when the value
        /// actually changes, so setting the same value twice causes no rebinding.
        /// </summary>
        public Visibility AdvancedFormatCbMacro
        {
            get { return _advancedFormatCbMacro; }
            set
            {
                if (_advancedFormatCbMacro != value)
                {
                    _advancedFormatCbMacro = value;
                    OnPropertyChange("AdvancedFormatCbMacro");

                }
            }
        }
        public Visibility AdvancedFormatCbShortcut
        {
            get { return _advancedFormatCbShortcut; }
            set
            {
                if (_advancedFormatCbShortcut != value)
                {
                    _advancedFormatCbShortcut = value;
                    OnPropertyChange("AdvancedFormatCbShortcut");

                }
            }
        }
        public Visibility AdvancedFormatEditProfile
        {
            get { return _advancedFormatEditProfile; }
            set
            {
                if (_advancedFormatEditProfile != value)
                {
                    _advancedFormatEditProfile = value;
                    OnPropertyChange("AdvancedFormatEditProfile");

                }
            }
        }

        public Visibility AdvancedFormatCustomKb_uk
        {
            get { return _advancedFormatCustomKb_uk; }
            set
            {
                if (_advancedFormatCustomKb_uk != value)
                {
                    _advancedFormatCustomKb_uk = value;
                    OnPropertyChange("AdvancedFormatCustomKb_uk");
                }
            }
        }
        public Visibility AdvancedFormatCustomKb_us
        {
            get { return _advancedFormatCustomKb_us; }
            set
            {
                if (_advancedFormatCustomKb_us != value)
                {
                    _advancedFormatCustomKb_us = value;
                    OnPropertyChange("AdvancedFormatCustomKb_us");
                }
            }
        }
        public Visibility AdvancedFormatCustomKb_jp
        {
            get { return _advancedFormatCustomKb_jp; }
            set
            {
                if (_advancedFormatCustomKb_jp != value)
                {
                    _advancedFormatCustomKb_jp = value;
                    OnPropertyChange("AdvancedFormatCustomKb_jp");
                }
            }
        }

        public Visibility AdvancedFormatCustomKb_us65
        {
            get { return _advancedFormatCustomKb_us65; }
            set
            {
                if (_advancedFormatCustomKb_us65 != value)
                {
                    _advancedFormatCustomKb_us65 = value;
                    OnPropertyChange("AdvancedFormatCustomKb_us65");
                }
            }
        }

        public Visibility AdvancedFormatCustomKb_uk65
        {
            get { return _advancedFormatCustomKb_uk65; }
            set
            {
                if (_advancedFormatCustomKb_uk65 != value)
                {
                    _advancedFormatCustomKb_uk65 = value;
                    OnPropertyChange("AdvancedFormatCustomKb_uk65");
                }
            }
        }

        public Visibility AdvancedFormatCustomKb_jp65
        {
            get { return _advancedFormatCustomKb_jp65; }
            set
            {
                if (_advancedFormatCustomKb_jp65 != value)
                {
                    _advancedFormatCustomKb_jp65 = value;
                    OnPropertyChange("AdvancedFormatCustomKb_jp65");
                }
            }
        }

        public Visibility AdvancedFormatCustomKb_us65copilot
        {
            get { return _advancedFormatCustomKb_us65copilot; }
            set
            {
                if (_advancedFormatCustomKb_us65copilot != value)
                {
                    _advancedFormatCustomKb_us65copilot = value;
                    OnPropertyChange("AdvancedFormatCustomKb_us65copilot");
                }
            }
        }

        public Visibility AdvancedFormatCustomKb_uk65copilot
        {
            get { return _advancedFormatCustomKb_uk65copilot; }
            set
            {
                if (_advancedFormatCustomKb_uk65copilot != value)
                {
                    _advancedFormatCustomKb_uk65copilot = value;
                    OnPropertyChange("AdvancedFormatCustomKb_uk65copilot");
                }
            }
        }
        public Visibility AdvancedFormatCustomKb_ukcopilot
        {
            get { return _advancedFormatCustomKb_ukcopilot; }
            set
            {
                if (_advancedFormatCustomKb_ukcopilot != value)
                {
                    _advancedFormatCustomKb_ukcopilot = value;
                    OnPropertyChange("AdvancedFormatCustomKb_ukcopilot");
                }
            }
        }
        public Visibility AdvancedFormatCustomKb_uscopilot
        {
            get { return _advancedFormatCustomKb_uscopilot; }
            set
            {
                if (_advancedFormatCustomKb_uscopilot != value)
                {
                    _advancedFormatCustomKb_uscopilot = value;
                    OnPropertyChange("AdvancedFormatCustomKb_uscopilot");
                }
            }
        }



        /// <summary>
        /// Each command is wired in the constructor to a private handler below.
        /// </summary>
        public RelayCommand OnApplyCommand { get; private set; }
        public RelayCommand OnClearAssignmentCommand { get; private set; }
        public RelayCommand ProfileOkCommand { get; private set; }
        public RelayCommand ProfileCancelCommand { get; private set; }
        public RelayCommand OnDefaultCommand { get; private set; }

        /// <summary>
        /// The command wiring and the event subscription happen for every instance. The layout
        /// choice below runs only once, here, so a layout change at runtime is not reflected.
        /// </summary>
        public KeyboardToolPeripheralsViewModel() 
        {
            OnApplyCommand = new RelayCommand(SetNewAssignment, null);
            OnClearAssignmentCommand = new RelayCommand(SetClearAssignment, null);
            ProfileOkCommand = new RelayCommand(SetProfileOk, null);
            ProfileCancelCommand = new RelayCommand(SetProfileCancel, null);
            OnDefaultCommand = new RelayCommand(SetDefaultMatrix, null);

            // FusionEventAggregator is accessed statically, so this instance receives messages
            // broadcast by any other part of the program.
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;

            // Assigns the fields directly and then raises the change. At construction no handler
            // can be attached yet, so the view reads these initial values when it binds.
            _advancedFormatCbMacro = Visibility.Collapsed;
            _advancedFormatCbShortcut = Visibility.Collapsed;
            _advancedFormatEditProfile = Visibility.Collapsed;

            OnPropertyChange("AdvancedFormatCbMacro");
            OnPropertyChange("AdvancedFormatCbShortcut");
            OnPropertyChange("AdvancedFormatEditProfile");

            _functionIndex = 0;
            _macroIndex = 0;
            _shortcutIndex = 0;

            // Layout visibility is computed only for the HID chipset. On any other chipset every
            // layout flag keeps its default value.
            if (FusionController.myChipSet == FusionController.ChipSet.HID)
            {
                // The language tag also picks the 65 variant further down, so it is read once
                // here.
                string sysLang = Service.Helpers.Get_System_Lang();

                // A Japanese system forces the JP layout and sets FusionController.isJP, ignoring
                // whatever matrix type the controller reports.
                if (sysLang == "ja-JP")
                {
                    _myKbFormat = 2;
                    FusionController.isJP = true;
                }
                else
                    _myKbFormat = FusionController.getVeKeyMatrixType();

                // Example: on an en-US system the controller returns 1, so only the UK layout is
                // shown. A value outside 0 to 3 leaves all three flags unassigned.
                switch (_myKbFormat)
                {

                    case 0:
                        {
                            _advancedFormatCustomKb_us = Visibility.Visible;
                            _advancedFormatCustomKb_uk = Visibility.Collapsed;
                            _advancedFormatCustomKb_jp = Visibility.Collapsed;
                        }
                        break;
                    case 1:
                        {
                            _advancedFormatCustomKb_us = Visibility.Collapsed;
                            _advancedFormatCustomKb_uk = Visibility.Visible;
                            _advancedFormatCustomKb_jp = Visibility.Collapsed;
                        }
                        break;
                    case 2:
                        {
                            _advancedFormatCustomKb_us = Visibility.Collapsed;
                            _advancedFormatCustomKb_uk = Visibility.Collapsed;
                            _advancedFormatCustomKb_jp = Visibility.Visible;
                        }
                        break;
                    // Type 3 shows the same US layout as type 0.
                    case 3:
                        {
                            _advancedFormatCustomKb_us = Visibility.Visible;
                            _advancedFormatCustomKb_uk = Visibility.Collapsed;
                            _advancedFormatCustomKb_jp = Visibility.Collapsed;
                        }
                        break;
                }


                // Resets every 65 and copilot variant to Collapsed. Only the 65 branch below can
                // turn one of them back on; the copilot variants stay collapsed here.
                _advancedFormatCustomKb_us65 = Visibility.Collapsed;
                _advancedFormatCustomKb_jp65 = Visibility.Collapsed;
                _advancedFormatCustomKb_uk65 = Visibility.Collapsed;
                _advancedFormatCustomKb_us65copilot = Visibility.Collapsed;
                _advancedFormatCustomKb_uk65copilot = Visibility.Collapsed;
                _advancedFormatCustomKb_uscopilot = Visibility.Collapsed;
                _advancedFormatCustomKb_ukcopilot = Visibility.Collapsed;

                // On the HID_65 model with a light bar and a 14-inch panel, the generic layout is
                // hidden and the 65 variant is chosen from the language tag alone. Example: en-GB
                // shows UK65 even if the controller reported type 0.
                if ((FusionController.myChipSet == FusionController.ChipSet.HID) && (FusionController.myYE == FusionController.YEKeyboard.HID_65) && (FusionController.ExistLightBar() == true) && (ComData.PanelSize == ENUM_PANEL.p14inch))
                {
                    _advancedFormatCustomKb_us = Visibility.Collapsed;
                    _advancedFormatCustomKb_uk = Visibility.Collapsed;
                    _advancedFormatCustomKb_jp = Visibility.Collapsed;

                    if (sysLang == "ja-JP")
                    {
                        _advancedFormatCustomKb_jp65 = Visibility.Visible;
                    }
                    else if (sysLang == "en-GB")
                    {
                        _advancedFormatCustomKb_uk65 = Visibility.Visible;
                    }
                    else
                    {
                        _advancedFormatCustomKb_us65 = Visibility.Visible;
                    }
                }

                // Notifies every layout property at once because the fields above were assigned
                // directly, bypassing the setters.
                OnPropertyChange("AdvancedFormatCustomKb_us");
                OnPropertyChange("AdvancedFormatCustomKb_uk");
                OnPropertyChange("AdvancedFormatCustomKb_jp");
                OnPropertyChange("AdvancedFormatCustomKb_us65");
                OnPropertyChange("AdvancedFormatCustomKb_jp65");
                OnPropertyChange("AdvancedFromatCustomKb_uk65");
                OnPropertyChange("AdvancedFormatCustomKb_us65copilot");
                OnPropertyChange("AdvancedFormatCustomKb_uk65copilot");
                OnPropertyChange("AdvancedFormatCustomKb_uscopilot");
                OnPropertyChange("AdvancedFormatCustomKb_ukcopilot");
            }
        }
         
        /// <summary>
        /// Handles broadcast messages whose first argument is a numeric code. Each branch converts
        /// that argument with Convert.ToInt32, so non-numeric text throws FormatException. Codes
        /// not listed here are ignored.
        /// </summary>
        private void OnMessageReceived(string message, string message2, string message3)
        {
            if (Convert.ToInt32(message) == 37)//function
            {
                int temp = Convert.ToInt32(message2);

                // A value outside 0 to 2 leaves both pickers as they were. It is still stored in
                // _functionIndex, and SetNewAssignment then does nothing.
                switch (temp)
                {
                    //macro
                    case 0:
                        _advancedFormatCbMacro = Visibility.Collapsed;
                        _advancedFormatCbShortcut = Visibility.Collapsed;
                        break;
                    //shortcut
                    case 1:
                        _advancedFormatCbMacro = Visibility.Collapsed;
                        _advancedFormatCbShortcut = Visibility.Visible;
                        break;
                    //record
                    case 2:
                        _advancedFormatCbMacro = Visibility.Visible;
                        _advancedFormatCbShortcut = Visibility.Collapsed;
                        break;
                }

                OnPropertyChange("AdvancedFormatCbMacro");
                OnPropertyChange("AdvancedFormatCbShortcut");

                // Choosing "record" broadcasts code 38 right after the macro picker is shown.
                if (Convert.ToInt32(message2) == 2)//record
                {
                    temp = 38;
                    FusionEventAggregator.BroadCast(temp.ToString(), null, null);
                }

                // Stored last, so Apply uses the type that was just selected.
                _functionIndex = Convert.ToInt32(message2);
            }
            else if (Convert.ToInt32(message) == 40)//macro combo
            {
                _macroIndex = Convert.ToInt32(message2);
            }
            else if (Convert.ToInt32(message) == 41)//shortcut combo
            {
                _shortcutIndex = Convert.ToInt32(message2);
            }
            else if (Convert.ToInt32(message) == 42)//new profile
            {
                // A new profile takes its name from FusionService.myProfileName and forces Add
                // mode, then runs the same path as the OK button. SetProfileOk writes the new
                // matrix id to the registry first, so the date update that follows targets the new
                // profile.
                _editProfileName = FusionService.myProfileName;
                FusionService.myProfileMode = ProfileMode.Add;
                SetProfileOk();

                FusionController.UpdateKeyMatrixProfileSelectedDateXml(RgbHelper.readCurrentMatrixIdOfRegistry());
            }
            else if (Convert.ToInt32(message) == 43)//delete profile
            {
                // After a deletion the UI is reloaded from the model with the profile-change code
                // -100, and the profile that is now current in the registry gets its selected date
                // stamped.
                if (FusionService.profileChange == "changeUI_del")
                {
                    myKeyAssignment.AssignmentModel2Ui(-100, 46);//-100: profile column change
                    FusionController.UpdateKeyMatrixProfileSelectedDateXml(RgbHelper.readCurrentMatrixIdOfRegistry());
                }
                else
                {
                    myKeyAssignment.AssignmentModel2Ui(-100, 46);//-100: profile column change
                    FusionController.UpdateKeyMatrixProfileSelectedDateXml(RgbHelper.readCurrentMatrixIdOfRegistry());
                }
            }
            else if (Convert.ToInt32(message) == 60)//query profile
            {
                // A query only refreshes the UI from the model; nothing is saved.
                myKeyAssignment.AssignmentModel2Ui(-100, 46);//-100: profile column change
            }
            else if (Convert.ToInt32(message) == 48)//edit profile
            {
                // Opens the editor prefilled with FusionService.editProfileNameKb. Focus and
                // selection are raised after the text so the view selects the new name.
                _advancedFormatEditProfile = Visibility.Visible;
                OnPropertyChange("AdvancedFormatEditProfile");
                Console.WriteLine("----- profile name ---" + FusionService.editProfileName);
                _editProfileName = FusionService.editProfileNameKb;
                OnPropertyChange("EditProfileName");

                _isFocusText = true;
                OnPropertyChange("IsFocusText");
                _isSelectText = true;
                OnPropertyChange("IsSelectText");

            }

        }

        /// <summary>
        /// Confirms the profile editor. Edit mode renames the current matrix; Add mode creates a
        /// new profile from the default key matrix. An empty name leaves the editor open and
        /// changes nothing.
        /// </summary>
        private void SetProfileOk()
        {
            if (_editProfileName.Length > 0)
            {
                if (FusionService.myProfileMode == ProfileMode.Edit)
                {
                    // Example: matrix id "abc" with the name "Work" broadcasts code 45 with the
                    // context "abc|Work", so listeners can split the id from the name at the bar.
                    string myMatrixId = RgbHelper.readCurrentMatrixIdOfRegistry();
                    KeyboardDomainLogic.Helpers.UpdateProfileMatrixName(myMatrixId, _editProfileName);

                    string context = myMatrixId + "|" + _editProfileName;

                    int tmpCmd = 45;
                    FusionEventAggregator.BroadCast(tmpCmd.ToString(), context, null);

                    _advancedFormatEditProfile = Visibility.Collapsed;
                    OnPropertyChange("AdvancedFormatEditProfile");

                }
                else if (FusionService.myProfileMode == ProfileMode.Add)
                {
                    // A new profile starts from the default matrix: the controller is restored
                    // first, and the UI is reset with -200 before the buffer is read back.
                    FusionController.restoreDefaultKeyMatrix();
                    
                    myKeyAssignment.AssignmentModel2Ui(-200, -200);//-200: just reset

                    string newMatrixId = KeyboardDomainLogic.Helpers.FindNewAddProfileMatrixXml("test");
                    // If no free matrix id is found, nothing is saved or broadcast, but the editor
                    // is still closed below.
                    if (newMatrixId != string.Empty)
                    {
                        // Saves the freshly restored buffer under the new id and makes that id
                        // current in the registry. editProfileNameKb is updated so a later edit
                        // (code 48) shows this name.
                        string keybuf = FusionController.returnCurrentProfileKeyMatrix();
                        FusionController.SetKeyMatrixProfileXml(newMatrixId, keybuf, _editProfileName);
                        RgbHelper.writeCurrentMatrixId2Registry(newMatrixId);
                        FusionService.editProfileNameKb = _editProfileName;

                        int tmpCmd = 44;
                        FusionEventAggregator.BroadCast(tmpCmd.ToString(), _editProfileName, null);
                    }
                }
                // Runs for every mode once the name is non-empty, so the editor closes even when
                // the mode is neither Edit nor Add.
                _advancedFormatEditProfile = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatEditProfile");
            }
        }

        /// <summary>
        /// Closes the editor without saving and broadcasts code 49 so other views can react to the
        /// cancel.
        /// </summary>
        private void SetProfileCancel()
        {
            _advancedFormatEditProfile = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatEditProfile");
            int tmpCmd = 49;
            FusionEventAggregator.BroadCast(tmpCmd.ToString(), null, null);
        }

        /// <summary>
        /// Sets the picker visibility from the stored _functionIndex, using the same mapping as the
        /// code 37 branch of OnMessageReceived.
        /// </summary>
        private void changeFunctionType()
        {
            if (_functionIndex == 0)//macro
            {
                _advancedFormatCbMacro = Visibility.Collapsed;
                _advancedFormatCbShortcut = Visibility.Collapsed;
            }
            else if (_functionIndex == 1)//shortcut
            {
                _advancedFormatCbMacro = Visibility.Collapsed;
                _advancedFormatCbShortcut = Visibility.Visible;
            }
            else if (_functionIndex == 2)//macro from recording
            {
                _advancedFormatCbMacro = Visibility.Visible;
                _advancedFormatCbShortcut = Visibility.Collapsed;
            }

            OnPropertyChange("AdvancedFormatCbMacro");
            OnPropertyChange("AdvancedFormatCbShortcut");
        }

        /// <summary>
        /// Maps the function type to the first argument of AssignmentModel2Ui: macro 0, shortcut 2,
        /// recorded macro 1. The recorded-macro type (2) is therefore sent as 1 together with the
        /// macro index. The result is then saved to the current profile.
        /// </summary>
        private void SetNewAssignment()
        {
            if (_functionIndex == 0)//macro
            {
                myKeyAssignment.AssignmentModel2Ui(0, _macroIndex);

            }
            else if (_functionIndex == 1)//shortcut
            {
                myKeyAssignment.AssignmentModel2Ui(2, _shortcutIndex);
            }
            else if (_functionIndex == 2)//macro recording
            {
                myKeyAssignment.AssignmentModel2Ui(1, _macroIndex);
            }

            updateCurrentKeyMatrixXml();


        }

        /// <summary>
        /// Returns 0 to 3 as set by the constructor, or 0 on non-HID chipsets.
        /// </summary>
        public int GetKeyboardFormat()
        {
            return _myKbFormat;
        }
        /// <summary>
        /// Restores the default matrix and refreshes the UI with code 3. Unlike SetDefaultMatrix,
        /// it does not write the profile XML.
        /// </summary>
        private void SetClearAssignment()//restore to default
        {
            FusionController.restoreDefaultKeyMatrix();
            myKeyAssignment.AssignmentModel2Ui(3, -1);
        }

        /// <summary>
        /// Same as SetClearAssignment, but it also saves the restored matrix to the current
        /// profile.
        /// </summary>
        private void SetDefaultMatrix() 
        {
            FusionController.restoreDefaultKeyMatrix();
            myKeyAssignment.AssignmentModel2Ui(3, -1);
            updateCurrentKeyMatrixXml();
        }

        /// <summary>
        /// Saves the controller's current key matrix under the registry's current matrix id,
        /// passing an empty string as the third argument. With no current id, nothing is saved.
        /// </summary>
        private void updateCurrentKeyMatrixXml()
        {
            string nowMatrixId = RgbHelper.readCurrentMatrixIdOfRegistry();
            if (nowMatrixId == string.Empty)
                return;
            string keybuf = FusionController.returnCurrentProfileKeyMatrix();
            FusionController.UpdateKeyMatrixProfileXml(nowMatrixId, keybuf, string.Empty);
        }

        #endregion
        #region
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. The name must match a property
        /// exactly, or the view ignores the notification.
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
