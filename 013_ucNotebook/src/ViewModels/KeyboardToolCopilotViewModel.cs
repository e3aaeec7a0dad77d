/*
 * Drives a keyboard key-assignment panel. Visibility properties tell a bound view which keyboard
 * layout image and which macro or shortcut combo box to show, and commands apply, clear or reset
 * key assignments and confirm or cancel a profile-name edit. The constructor picks the starting
 * layout from the chipset, system language, panel size and light-bar presence. Numbered messages
 * from FusionEventAggregator update the selected indexes that SetNewAssignment later reads.
 * Key-matrix changes reach the UI through myKeyAssignment and are saved through FusionController
 * profile XML helpers.
 */
using KeyboardDomainLogic;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using ucNotebook.Service;
using ucNotebook.Global;
using System.ComponentModel;
using ComHeader;

namespace ucNotebook.ViewModels
{
    public class KeyboardToolCopilotViewModel : INotifyPropertyChanged
    {

        /// <summary>
        /// Not assigned anywhere in this class, so the creator must set it before any command, or
        /// before messages 42, 43 or 60 arrive; each of those calls AssignmentModel2Ui on it.
        /// </summary>
        public IKeyboard_Assignment myKeyAssignment;

        /// <summary>
        /// Function type from message 37, expected to be 0, 1 or 2. It picks the AssignmentModel2Ui
        /// call in SetNewAssignment and which combo box is visible.
        /// </summary>
        private int _functionIndex;
        /// <summary>
        /// Set by message 40. SetNewAssignment uses it for function types 0 and 2.
        /// </summary>
        private int _macroIndex;
        /// <summary>
        /// Set by message 41. SetNewAssignment uses it only for function type 1.
        /// </summary>
        private int _shortcutIndex;
        /// <summary>
        /// Filled from FusionService by messages 42 and 48, or by the view through EditProfileName.
        /// It must not be null when SetProfileOk runs, because that method reads Length without a
        /// null check.
        /// </summary>
        private string _editProfileName;

        /// <summary>
        /// Message 48 writes this field and IsFocusText directly and raises notification even when
        /// the value was already true. The public setters skip notification when the value is
        /// unchanged.
        /// </summary>
        private bool _isSelectText = false;
        private bool _isFocusText = false;

        /// <summary>
        /// Layout code returned by GetKeyboardFormat. It is 2 for a ja-JP system, otherwise
        /// FusionController.getVeKeyMatrixType(). It stays 0 when the chipset is not Nuvoton or
        /// myYE is Unused.
        /// </summary>
        private int _myKbFormat;

        /// <summary>
        /// Unlike the other properties, this setter notifies even when the value is unchanged.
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

        /// <summary>
        /// Visible only for function type 2, as set by message 37 or changeFunctionType.
        /// </summary>
        private Visibility _advancedFormatCbMacro;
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

        /// <summary>
        /// Visible only for function type 1.
        /// </summary>
        private Visibility _advancedFormatCbShortcut;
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

        /// <summary>
        /// Shows the profile-name editor. Message 48 opens it. SetProfileOk with a non-empty name
        /// closes it, and so does SetProfileCancel.
        /// </summary>
        private Visibility _advancedFormatEditProfile;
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

        /// <summary>
        /// Each AdvancedFormatCustomKb_* field not assigned by the constructor keeps
        /// Visibility.Visible, because Visible is that enum's zero value. When myYE is Unused or
        /// the chipset is not Nuvoton, every layout property starts visible.
        /// </summary>
        private Visibility _advancedFormatCustomKb_uk;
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

        private Visibility _advancedFormatCustomKb_us;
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

        private Visibility _advancedFormatCustomKb_jp;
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

        private Visibility _advancedFormatCustomKb_us65;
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

        private Visibility _advancedFormatCustomKb_uk65;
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

        private Visibility _advancedFormatCustomKb_jp65;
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

        private Visibility _advancedFormatCustomKb_us65copilot;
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

        private Visibility _advancedFormatCustomKb_uk65copilot;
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

        private Visibility _advancedFormatCustomKb_ukcopilot;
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

        private Visibility _advancedFormatCustomKb_uscopilot;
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
        /// Each command wraps a parameterless private method of this class.
        /// </summary>
        public RelayCommand OnApplyCommand { get; private set; }
        public RelayCommand OnClearAssignmentCommand { get; private set; }
        public RelayCommand ProfileOkCommand { get; private set; }
        public RelayCommand ProfileCancelCommand { get; private set; }

        public RelayCommand OnDefaultCommand { get; private set; }

        public KeyboardToolCopilotViewModel()
        {
            OnApplyCommand = new RelayCommand(SetNewAssignment);
            OnClearAssignmentCommand = new RelayCommand(SetClearAssignment);
            ProfileOkCommand = new RelayCommand(SetProfileOk);
            ProfileCancelCommand = new RelayCommand(SetProfileCancel);
            OnDefaultCommand = new RelayCommand(SetDefaultMatrix);

            // With an Unused keyboard nothing is subscribed and no field is set, so the indexes
            // stay 0 and the visibilities keep their defaults.
            if (FusionController.myYE != FusionController.YEKeyboard.Unused)
            {
                // Nothing in this class unsubscribes, so this view model stays reachable from the
                // aggregator's event for as long as the aggregator lives.
                FusionEventAggregator.OnMessageTransmitted += new System.Action<string, string, string>(OnMessageReceived);

                _advancedFormatCbMacro = Visibility.Collapsed;
                _advancedFormatCbShortcut = Visibility.Collapsed;
                _advancedFormatEditProfile = Visibility.Collapsed;

                OnPropertyChange("AdvancedFormatCbMacro");
                OnPropertyChange("AdvancedFormatCbShortcut");
                OnPropertyChange("AdvancedFormatEditProfile");

                _functionIndex = 0;
                _macroIndex = 0;
                _shortcutIndex = 0;

                // Only Nuvoton chipsets choose a layout. Every other chipset leaves all layout
                // properties at their default.
                if (FusionController.myChipSet == FusionController.ChipSet.Nuvoton)
                {
                    string sysLang = ucNotebook.Service.Helpers.Get_System_Lang();
                     // A Japanese system language overrides the hardware matrix type, forcing
                     // format 2 and setting the shared FusionController.isJP flag.
                     if (sysLang == "ja-JP")
                    {
                        _myKbFormat = 2;
                        FusionController.isJP = true;
                    }
                    else
                    {
                        _myKbFormat = FusionController.getVeKeyMatrixType();
                    }
                    Console.WriteLine("-----keyboard tool--- 0" + _myKbFormat.ToString());
                    _advancedFormatCustomKb_uscopilot = Visibility.Collapsed;
                    _advancedFormatCustomKb_ukcopilot = Visibility.Collapsed;

                    // Formats 0 and 3 both show the US copilot layout, 1 shows UK copilot and 2
                    // shows JP. Any other value leaves JP at its default Visible and both copilot
                    // layouts collapsed by the lines above.
                    switch (_myKbFormat)
                    {
                        case 0:
                            _advancedFormatCustomKb_uscopilot = Visibility.Visible;
                            _advancedFormatCustomKb_ukcopilot = Visibility.Collapsed;
                            _advancedFormatCustomKb_jp = Visibility.Collapsed;
                            break;
                        case 1:
                            _advancedFormatCustomKb_uscopilot = Visibility.Collapsed;
                            _advancedFormatCustomKb_ukcopilot = Visibility.Visible;
                            _advancedFormatCustomKb_jp = Visibility.Collapsed;
                            break;
                        case 2:
                            _advancedFormatCustomKb_uscopilot = Visibility.Collapsed;
                            _advancedFormatCustomKb_ukcopilot = Visibility.Collapsed;
                            _advancedFormatCustomKb_jp = Visibility.Visible;
                            break;
                        case 3:
                            _advancedFormatCustomKb_uscopilot = Visibility.Visible;
                            _advancedFormatCustomKb_ukcopilot = Visibility.Collapsed;
                            _advancedFormatCustomKb_jp = Visibility.Collapsed;
                            break;
                        default:
                            break;
                    }

                    // Everything the switch did not touch is collapsed before the light-bar
                    // override. A layout is then visible only if the switch or the override turns
                    // it on; the exception is JP on an unknown format, which keeps its default.
                    _advancedFormatCustomKb_us65 = Visibility.Collapsed;
                    _advancedFormatCustomKb_jp65 = Visibility.Collapsed;
                    _advancedFormatCustomKb_uk65 = Visibility.Collapsed;
                    _advancedFormatCustomKb_us65copilot = Visibility.Collapsed;
                    _advancedFormatCustomKb_uk65copilot = Visibility.Collapsed;
                    _advancedFormatCustomKb_us = Visibility.Collapsed;
                    _advancedFormatCustomKb_uk = Visibility.Collapsed;
                    // The override runs only for a Type4 keyboard with a light bar. It can replace
                    // the switch's choice entirely.
                    if (FusionController.myChipSet == FusionController.ChipSet.Nuvoton && FusionController.myYE == FusionController.YEKeyboard.Type4 && FusionController.ExistLightBar())
                    {
                        // 15- and 16-inch panels use the 65 layouts. The checks run in order and
                        // the first match wins: ja-JP gives jp65; then en-GB by system language,
                        // by current input language, or by a region display name of "united
                        // kingdom" gives uk65copilot; anything else gives us65copilot.
                        if (ComData.PanelSize == ENUM_PANEL.ENU_15 || ComData.PanelSize == ENUM_PANEL.ENU_16)
                        {

                            _advancedFormatCustomKb_uscopilot = Visibility.Collapsed;
                            _advancedFormatCustomKb_ukcopilot = Visibility.Collapsed;
                            _advancedFormatCustomKb_jp = Visibility.Collapsed;
                            if (sysLang == "ja-JP")
                            {
                                _advancedFormatCustomKb_jp65 = Visibility.Visible;
                            }
                            else if (sysLang == "en-GB")
                            {
                                _advancedFormatCustomKb_uk65copilot = Visibility.Visible;
                            }
                            else if (System.Windows.Input.InputLanguageManager.Current.CurrentInputLanguage.ToString() == "en-GB")
                            {
                                _advancedFormatCustomKb_uk65copilot = Visibility.Visible;
                            }
                            else if (System.Globalization.RegionInfo.CurrentRegion.DisplayName.ToLower() == "united kingdom")
                            {
                                _advancedFormatCustomKb_uk65copilot = Visibility.Visible;
                            }
                            else
                            {
                                _advancedFormatCustomKb_us65copilot = Visibility.Visible;
                            }
                        }
                        else
                        {
                            // Other panel sizes have no Japanese branch. For example, on a ja-JP
                            // system with a 14-inch panel, the switch first shows JP (format 2),
                            // then the else branch below collapses JP and shows US copilot.
                            Console.WriteLine("-----keyboard tool--- 1");
                            // isUSKeyboard becomes true on any of the three en-GB/UK checks, and
                            // true selects the ukcopilot layout.
                            bool isUSKeyboard = false;
                            if (sysLang== "en-GB")
                            {
                                isUSKeyboard = true;
                            }
                            else if (System.Windows.Input.InputLanguageManager.Current.CurrentInputLanguage.ToString() == "en-GB")
                            {
                                isUSKeyboard = true;
                            }
                            else if (System.Globalization.RegionInfo.CurrentRegion.DisplayName.ToLower() == "united kingdom")
                            {
                                isUSKeyboard = true;
                            }

                            if (isUSKeyboard)
                            {
                                _advancedFormatCustomKb_ukcopilot = Visibility.Visible;
                                _advancedFormatCustomKb_uscopilot = Visibility.Collapsed; ;
                                _advancedFormatCustomKb_us = Visibility.Collapsed;
                                _advancedFormatCustomKb_uk = Visibility.Collapsed;
                                _advancedFormatCustomKb_jp = Visibility.Collapsed;
                            }
                            else
                            {
                                _advancedFormatCustomKb_uscopilot = Visibility.Visible;
                                _advancedFormatCustomKb_ukcopilot = Visibility.Collapsed; ;
                                _advancedFormatCustomKb_us = Visibility.Collapsed;
                                _advancedFormatCustomKb_jp = Visibility.Collapsed;
                            }
                        }
                    }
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
        }

        /// <summary>
        /// Every message code arrives as a string in message and is converted with Convert.ToInt32.
        /// A null code converts to 0 and matches no branch, while non-numeric text throws
        /// FormatException. At most one branch runs per call.
        /// </summary>
        private void OnMessageReceived(string message, string message2, string message3)
        {
            // Code 37 selects the function type from message2. Values other than 0, 1 or 2 leave
            // both combo boxes as they were but are still stored in _functionIndex.
            if ((Convert.ToInt32(message) == 37))
            {
                int num;
                num = Convert.ToInt32(message2);
                switch (num)
                {
                    case 0:
                        _advancedFormatCbMacro = Visibility.Collapsed;
                        _advancedFormatCbShortcut = Visibility.Collapsed;
                        break;
                    case 1:
                        _advancedFormatCbMacro = Visibility.Collapsed;
                        _advancedFormatCbShortcut = Visibility.Visible;
                        break;
                    case 2:
                        _advancedFormatCbMacro = Visibility.Visible;
                        _advancedFormatCbShortcut = Visibility.Collapsed;
                        break;
                }
                OnPropertyChange("AdvancedFormatCbMacro");
                OnPropertyChange("AdvancedFormatCbShortcut");

                // Choosing the macro type (2) broadcasts code 38 before the index is stored.
                if (Convert.ToInt32(message2) == 2)
                {
                    num = 38;
                    FusionEventAggregator.BroadCast(num.ToString(), null, null);
                }
                _functionIndex = Convert.ToInt32(message2);

                return;
            }

            if (Convert.ToInt32(message) == 40)
            {
                _macroIndex = Convert.ToInt32(message2);
                return;
            }

            if (Convert.ToInt32(message) == 41)
            {
                _shortcutIndex = Convert.ToInt32(message2);
                return;
            }

            // Code 42 adds a profile. It takes the name from FusionService.myProfileName, switches
            // the mode to Add and runs SetProfileOk. It then records the selected date for the
            // registry's current matrix id, which is the new id if SetProfileOk created one.
            if ((Convert.ToInt32(message) == 42)) //add profile name
            {
                _editProfileName = FusionService.myProfileName;
                FusionService.myProfileMode = ProfileMode.Add;
                SetProfileOk();
                FusionController.UpdateKeyMatrixProfileSelectedDateXml(RgbHelper.readCurrentMatrixIdOfRegistry());
                return;
            }
            else if ((Convert.ToInt32(message) == 43))
            {
                // Code 43 refreshes the UI with AssignmentModel2Ui(-100, 46) and records the
                // selected date, unless profileChange is "changeUI_del"; in that case it does
                // nothing.
                if (FusionService.profileChange != "changeUI_del")
                {
                    myKeyAssignment.AssignmentModel2Ui(-100, 46);
                    FusionController.UpdateKeyMatrixProfileSelectedDateXml(RgbHelper.readCurrentMatrixIdOfRegistry());
                }
                return;
            }
            else if ((Convert.ToInt32(message) == 60))
            {
                // Code 60 does the same UI refresh as code 43, but without the profileChange check
                // or the date update.
                myKeyAssignment.AssignmentModel2Ui(-100, 46);
                return;
            }
            else if ((Convert.ToInt32(message) == 48)) //edit profile name
            {
                _advancedFormatEditProfile = Visibility.Visible;
                OnPropertyChange("AdvancedFormatEditProfile");

                Console.WriteLine("----- profile name ---" + FusionService.editProfileName);
                _editProfileName = FusionService.editProfileNameKb;
                OnPropertyChange("EditProfileName");
                _isFocusText = true;
                OnPropertyChange("IsFocusText");
                _isSelectText = true;
                OnPropertyChange("IsSelectText");
                return;
            }
        }

        /// <summary>
        /// Does nothing for an empty name, so the editor stays open. In Edit mode it renames the
        /// registry's current matrix and broadcasts 45 as "id|name"; for example, id 7 and name
        /// Work give "7|Work". In Add mode it resets the matrix to default, creates a profile entry
        /// and makes it current. In any other mode it only closes the editor.
        /// </summary>
        private void SetProfileOk()
        {
            if (_editProfileName.Length != 0)
            {
                if (FusionService.myProfileMode == ProfileMode.Edit)
                {
                    string matrixid = RgbHelper.readCurrentMatrixIdOfRegistry();
                    KeyboardDomainLogic.Helpers.UpdateProfileMatrixName(matrixid, _editProfileName);
                    string tmpmessagename = matrixid + "|" + _editProfileName;
                    FusionEventAggregator.BroadCast("45", tmpmessagename, null);
                    _advancedFormatEditProfile = Visibility.Collapsed;
                    OnPropertyChange("AdvancedFormatEditProfile");
                }
                else if (FusionService.myProfileMode == ProfileMode.Add)
                {
                    // A new profile starts from the default matrix. The UI is refreshed with
                    // (-200, -200) before the matrix is read back for saving.
                    FusionController.restoreDefaultKeyMatrix();
                    myKeyAssignment.AssignmentModel2Ui(-200, -200);
                    string newmatrixid = KeyboardDomainLogic.Helpers.FindNewAddProfileMatrixXml("test");
                    // An empty id means no new profile slot was found. Nothing is saved or
                    // broadcast, but the editor still closes below.
                    if (newmatrixid != string.Empty)
                    {
                        string keymatrix = FusionController.returnCurrentProfileKeyMatrix();
                        FusionController.SetKeyMatrixProfileXml(newmatrixid, keymatrix, _editProfileName);
                        // Writing the id to the registry makes the new profile current, so later
                        // updateCurrentKeyMatrixXml calls and the code-42 date update target it.
                        RgbHelper.writeCurrentMatrixId2Registry(newmatrixid);
                        FusionService.editProfileNameKb = _editProfileName;
                        FusionEventAggregator.BroadCast("44", _editProfileName, null);
                    }
                }
                _advancedFormatEditProfile = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatEditProfile");
            }
        }

        /// <summary>
        /// Closes the editor without saving and broadcasts code 49.
        /// </summary>
        private void SetProfileCancel()
        {
            _advancedFormatEditProfile = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatEditProfile");
            FusionEventAggregator.BroadCast("49", null, null);
        }

        /// <summary>
        /// Maps _functionIndex to combo-box visibility the same way message 37 does. Out-of-range
        /// indexes leave both fields unchanged, yet notification is still raised.
        /// </summary>
        private void changeFunctionType()
        {
            if (_functionIndex == 0)
            {
                _advancedFormatCbMacro = Visibility.Collapsed;
                _advancedFormatCbShortcut = Visibility.Collapsed;
            }
            else if (_functionIndex == 1)
            {
                _advancedFormatCbMacro = Visibility.Collapsed;
                _advancedFormatCbShortcut = Visibility.Visible;
            }
            else if (_functionIndex == 2)
            {
                _advancedFormatCbMacro = Visibility.Visible;
                _advancedFormatCbShortcut = Visibility.Collapsed;
            }

            OnPropertyChange("AdvancedFormatCbMacro");
            OnPropertyChange("AdvancedFormatCbShortcut");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A null PropertyChanged means no view is bound, so the call does nothing. This is the
        /// case for the notifications raised inside the constructor.
        /// </summary>
        public void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Restores the default matrix, pushes it to the UI with (3, -1) and saves it into the
        /// current profile.
        /// </summary>
        private void SetDefaultMatrix()
        {
            FusionController.restoreDefaultKeyMatrix();
            myKeyAssignment.AssignmentModel2Ui(3, -1);
            updateCurrentKeyMatrixXml();
        }

        /// <summary>
        /// An empty registry id means no profile is current, so nothing is written. Otherwise the
        /// live key matrix overwrites that profile's stored matrix, with string.Empty as the third
        /// argument.
        /// </summary>
        private void updateCurrentKeyMatrixXml()
        {
            string currentMatrixId = RgbHelper.readCurrentMatrixIdOfRegistry();
            if (currentMatrixId == string.Empty)
            {
                return;
            }

            string keymatrix = FusionController.returnCurrentProfileKeyMatrix();
            FusionController.UpdateKeyMatrixProfileXml(currentMatrixId, keymatrix, string.Empty);
        }

        /// <summary>
        /// Maps the function type to an assignment kind: type 0 sends (0, _macroIndex), type 1
        /// sends (2, _shortcutIndex) and type 2 sends (1, _macroIndex). An index outside 0 to 2
        /// makes no assignment but still saves the current matrix.
        /// </summary>
        private void SetNewAssignment()
        {
            if (_functionIndex == 0)
            {
                myKeyAssignment.AssignmentModel2Ui(0, _macroIndex);
            }
            else if (_functionIndex == 1)
            {
                myKeyAssignment.AssignmentModel2Ui(2, _shortcutIndex);
            }
            else if (_functionIndex == 2)
            {
                myKeyAssignment.AssignmentModel2Ui(1, _macroIndex);
            }
            updateCurrentKeyMatrixXml();
        }

        public int GetKeyboardFormat()
        {
            return _myKbFormat;
        }

        /// <summary>
        /// Same reset and UI refresh as SetDefaultMatrix, but the stored profile XML is not
        /// updated.
        /// </summary>
        private void SetClearAssignment()
        {
            FusionController.restoreDefaultKeyMatrix();
            myKeyAssignment.AssignmentModel2Ui(3, -1);
        }
    }
}
