/*
 * Drives a keyboard key-assignment view: it exposes Visibility flags that show or hide the macro
 * and shortcut pickers, the profile-name editor and one keyboard-layout picture per layout, plus
 * relay commands for apply, clear, default and profile OK or cancel. The constructor picks the
 * layout picture from the chip set, OS language, input language, region and panel size. Unless
 * myYE is YEKb, it also subscribes to FusionEventAggregator. Incoming numeric message codes update
 * the stored function, macro and shortcut indices, the editor state and the profile files. Apply,
 * default and profile saving pass those indices to myKeyAssignment.AssignmentModel2Ui, then write
 * the resulting key matrix into the profile XML whose id is kept in the registry.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using ucNotebook.Global;
using ucNotebook.Service;
using System.Windows.Input;
using ucNotebook.Model;
using System.Security.Principal;
using Microsoft.Win32;

using ComHeader;

using KeyboardDomainLogic;
using ucNotebook.Views;
using static ucNotebook.ViewModels.KeyboardToolViewModel;

namespace ucNotebook.ViewModels
{
    public class  KeyboardToolViewModel : INotifyPropertyChanged
    {
        
        /// <summary>
        /// Every AssignmentModel2Ui call made here goes through this field. Nothing in this class
        /// assigns it, so the apply, clear and default commands, profile saving in Add mode and
        /// message codes 43 and 60 all rely on it having been set from outside first.
        /// </summary>
        public IKeyboard_Assignment myKeyAssignment;
        /// <summary>
        /// Function type chosen through message code 37. The values 0, 1 and 2 decide which picker
        /// is visible and which AssignmentModel2Ui arguments SetNewAssignment sends; any other
        /// value is stored but matches no branch.
        /// </summary>
        private int _functionIndex = 0;
        /// <summary>
        /// Macro index from message code 40; SetNewAssignment passes it when the function type is 0
        /// or 2.
        /// </summary>
        private int _macroIndex = 0;
        /// <summary>
        /// Shortcut index from message code 41; it is used only when the function type is 1.
        /// </summary>
        private int _shortcutIndex = 0;
        /// <summary>
        /// Name shown in the profile editor; SetProfileOk saves it and does nothing while it is
        /// empty.
        /// </summary>
        private string _editProfileName;
        private bool _isSelectText;
        private bool _isFocusText;
        /// <summary>
        /// Layout code set only on the NUVO path: 2 when the OS language is ja-JP, otherwise the
        /// value from getVeKeyMatrixType; it stays 0 when that path does not run.
        /// </summary>
        private int _myKbFormat;
        /// <summary>
        /// Visibility defaults to Visible. Any of these flags the constructor leaves untouched
        /// therefore starts out shown: all of them when myYE is YEKb, and the layout flags when the
        /// chip set is not NUVO.
        /// </summary>
        private Visibility _advancedFormatCbMacro;
        private Visibility _advancedFormatCbShortcut;
        private Visibility _advancedFormatEditProfile;
        private Visibility _advancedFormatCustomKb_uk;
        private Visibility _advancedFormatCustomKb_us;
        private Visibility _advancedFormatCustomKb_jp;
        private Visibility _advancedFormatCustomKb_us65;
        private Visibility _advancedFormatCustomKb_jp65;
        private Visibility _advancedFormatCustomKb_uk65;
        private Visibility _advancedFormatCustomKb_us65copilot;
        private Visibility _advancedFormatCustomKb_uk65copilot;
        private Visibility _advancedFormatCustomKb_ukcopilot;
        private Visibility _advancedFormatCustomKb_uscopilot;

        public event PropertyChangedEventHandler PropertyChanged;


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

        /// <summary>
        /// The setter notifies only on a real change; message code 48 writes the field directly, so
        /// that notification is raised even when the flag is already true.
        /// </summary>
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
        /// The visibility properties below share one pattern: the setter stores and notifies only
        /// when the value differs. The constructor and the message handler write the backing fields
        /// directly and call OnPropertyChange themselves.
        /// </summary>
        public  Visibility AdvancedFormatCbMacro
        {
            get { return this._advancedFormatCbMacro; }
            set
            {
                if(_advancedFormatCbMacro != value)
                {
                    _advancedFormatCbMacro = value;
                    OnPropertyChange("AdvancedFormatCbMacro");
                }
            }
        }

        public Visibility AdvancedFormatCbShortcut
        {
            get { return this._advancedFormatCbShortcut; }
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
            get { return this._advancedFormatEditProfile; }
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
        /// The constructor decides which of these layout flags are Visible. No code in this class
        /// sets any of the four copilot variants to Visible, so only their setters can show them.
        /// </summary>
        public Visibility AdvancedFormatCustomKb_uk
        {
            get { return this._advancedFormatCustomKb_uk; }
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
            get { return this._advancedFormatCustomKb_us; }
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
            get { return this._advancedFormatCustomKb_jp; }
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
            get { return this._advancedFormatCustomKb_us65; }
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
            get { return this._advancedFormatCustomKb_uk65; }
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
            get { return this._advancedFormatCustomKb_jp65; }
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
            get { return this._advancedFormatCustomKb_us65copilot; }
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
            get { return this._advancedFormatCustomKb_uk65copilot; }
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
            get { return this._advancedFormatCustomKb_ukcopilot; }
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
            get { return this._advancedFormatCustomKb_uscopilot; }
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
        /// Each command is created once in the constructor; the private setters keep bindings
        /// pointing at the same instance.
        /// </summary>
        public RelayCommand OnApplyCommand
        {
            get;
            private set;
        }
        public RelayCommand OnClearAssignmentCommand
        {
            get;
            private set;
        }

        public RelayCommand ProfileOkCommand
        {
            get;
            private set;
        }
        public RelayCommand ProfileCancelCommand
        {
            get;
            private set;
        }

        public RelayCommand OnDefaultCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Commands are wired first, so they exist even when myYE is YEKb and the rest of the
        /// setup, including the message subscription, is skipped.
        /// </summary>
        public KeyboardToolViewModel()
        {
            
            OnApplyCommand = new RelayCommand(SetNewAssignment);
            OnClearAssignmentCommand = new RelayCommand(SetClearAssignment);

            ProfileOkCommand = new RelayCommand(SetProfileOk);
            ProfileCancelCommand = new RelayCommand(SetProfileCancel);
            OnDefaultCommand = new RelayCommand(SetDefaultMatrix);

            if (KeyboardDomainLogic.FusionController.myYE != KeyboardDomainLogic.FusionController.YEKeyboard.YEKb)
            {
                // Only this branch subscribes. With a YEKb keyboard, the index, editor and profile
                // messages never reach this instance.
                FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
                _advancedFormatCbMacro = Visibility.Collapsed;
                _advancedFormatCbShortcut = Visibility.Collapsed;
                _advancedFormatEditProfile = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatCbMacro");
                OnPropertyChange("AdvancedFormatCbShortcut");
                OnPropertyChange("AdvancedFormatEditProfile");

                _functionIndex = 0;
                _macroIndex = 0;
                _shortcutIndex = 0;

                // Layout detection runs only for the NUVO chip set. For any other chip set,
                // _myKbFormat remains 0 and the layout flags keep their default.
                if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.NUVO)
                {

                    string osLanguage = ucNotebook.Service.Helpers.Get_System_Lang();

                    // A Japanese OS forces layout 2 and sets FusionController.isJP;
                    // getVeKeyMatrixType is not called in that case.
                    if (osLanguage == "ja-JP")
                    {
                        _myKbFormat = 2;
                        KeyboardDomainLogic.FusionController.isJP = true;
                    }
                    else
                    {
                        _myKbFormat = KeyboardDomainLogic.FusionController.getVeKeyMatrixType();
                    }

                    // Codes 0 and 3 both show the US picture, 1 shows UK and 2 shows JP; any other
                    // code leaves all three flags at their default Visible. Example: a ja-JP OS
                    // gives 2, so only the JP flag is Visible.
                    switch (_myKbFormat)
                    {
                        case 0:
                            _advancedFormatCustomKb_us = Visibility.Visible;
                            _advancedFormatCustomKb_uk = Visibility.Collapsed;
                            _advancedFormatCustomKb_jp = Visibility.Collapsed;
                            break;
                        case 1:
                            _advancedFormatCustomKb_us = Visibility.Collapsed;
                            _advancedFormatCustomKb_uk = Visibility.Visible;
                            _advancedFormatCustomKb_jp = Visibility.Collapsed;
                            break;
                        case 2:
                            _advancedFormatCustomKb_us = Visibility.Collapsed;
                            _advancedFormatCustomKb_uk = Visibility.Collapsed;
                            _advancedFormatCustomKb_jp = Visibility.Visible;
                            break;
                        case 3:
                            _advancedFormatCustomKb_us = Visibility.Visible;
                            _advancedFormatCustomKb_uk = Visibility.Collapsed;
                            _advancedFormatCustomKb_jp = Visibility.Collapsed;
                            break;
                    }

                    // The 65 and copilot variants start collapsed; only the light-bar branch below
                    // may turn one of the 65 variants on.
                    _advancedFormatCustomKb_us65 = Visibility.Collapsed;
                    _advancedFormatCustomKb_jp65 = Visibility.Collapsed;
                    _advancedFormatCustomKb_uk65 = Visibility.Collapsed;
                    _advancedFormatCustomKb_us65copilot = Visibility.Collapsed;
                    _advancedFormatCustomKb_uk65copilot = Visibility.Collapsed;
                    _advancedFormatCustomKb_uscopilot = Visibility.Collapsed;
                    _advancedFormatCustomKb_ukcopilot = Visibility.Collapsed;

                    // Applies only to the C_YEKb keyboard with a light bar present; otherwise the
                    // choice from the switch above stands.
                    if (FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.NUVO && FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.C_YEKb && FusionController.ExistLightBar())
                    {

                        // On VE or IT panels, all full-size pictures are hidden and one 65 picture
                        // is chosen. A ja-JP OS language gives JP65. An en-GB OS language, an
                        // en-GB input language or a region named United Kingdom gives UK65.
                        // Everything else falls back to US65.
                        if (ComData.PanelSize == ENUM_PANEL.VE || ComData.PanelSize == ENUM_PANEL.IT)
                        {
                            _advancedFormatCustomKb_us = Visibility.Collapsed;
                            _advancedFormatCustomKb_uk = Visibility.Collapsed;
                            _advancedFormatCustomKb_jp = Visibility.Collapsed;
                            if (osLanguage == "ja-JP")
                            {
                                _advancedFormatCustomKb_jp65 = Visibility.Visible;
                            }
                            else if (osLanguage == "en-GB")
                            {
                                _advancedFormatCustomKb_uk65 = Visibility.Visible;
                            }
                            else if (InputLanguageManager.Current.CurrentInputLanguage.ToString() == "en-GB")
                            {
                                _advancedFormatCustomKb_uk65 = Visibility.Visible;
                            }
                            else if (System.Globalization.RegionInfo.CurrentRegion.DisplayName.ToLower() == "united kingdom")
                            {
                                _advancedFormatCustomKb_uk65 = Visibility.Visible;
                            }
                            else
                            {
                                _advancedFormatCustomKb_us65 = Visibility.Visible;
                            }
                        }
                        else
                        {
                            // Other panels keep the full-size pictures and switch to UK only when
                            // one of the same three en-GB checks matches. If none match, the
                            // switch result is kept. For example, format 0 under a United Kingdom
                            // region ends with only UK Visible.
                            bool isGB = false;
                            if (osLanguage == "en-GB")
                            {
                                isGB = true;
                            }
                            else if (InputLanguageManager.Current.CurrentInputLanguage.ToString() == "en-GB")
                            {
                                isGB = true;
                            }
                            else if (System.Globalization.RegionInfo.CurrentRegion.DisplayName.ToLower() == "united kingdom")
                            {
                                isGB = true;
                            }


                            if (isGB)
                            {
                                _advancedFormatCustomKb_us = Visibility.Collapsed;
                                _advancedFormatCustomKb_uk = Visibility.Visible;
                                _advancedFormatCustomKb_jp = Visibility.Collapsed;
                            }
                        }
                    }

                    // Raised only after all flags are final, so each binding reads the settled
                    // value rather than an intermediate one.
                    OnPropertyChange("AdvancedFormatCustomKb_us");
                    OnPropertyChange("AdvancedFormatCustomKb_uk");
                    OnPropertyChange("AdvancedFormatCustomKb_jp");
                    OnPropertyChange("AdvancedFormatCustomKb_us65");
                    OnPropertyChange("AdvancedFormatCustomKb_jp65");
                    OnPropertyChange("AdvancedFormatCustomKb_uk65");

                    OnPropertyChange("AdvancedFormatCustomKb_us65copilot");
                    OnPropertyChange("AdvancedFormatCustomKb_uk65copilot");
                    OnPropertyChange("AdvancedFormatCustomKb_uscopilot");
                    OnPropertyChange("AdvancedFormatCustomKb_ukcopilot");
                }
            }
        }

        /// <summary>
        /// Dispatches on the numeric code in message; message2 carries the payload for codes 37, 40
        /// and 41, and message3 is not read. Both strings go through Convert.ToInt32, so a null
        /// message reads as 0 and lands in the final else, while non-numeric text throws
        /// FormatException.
        /// </summary>
        void OnMessageReceived(string message, string message2, string message3)
        {
            // Code 37 selects the function type: 0 hides both pickers, 1 shows the shortcut picker
            // and 2 shows the macro picker. Other values leave both flags as they were but are
            // still notified and stored.
            if(Convert.ToInt32(message) == 37)
            {
                int i = Convert.ToInt32(message2);
                switch (i)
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

                

                //if protocol change UI item, need to update and reset command index for equlity switch (case)
                if (Convert.ToInt32(message2) == 2) //user chose cstm
                {
                    // Choosing type 2 rebroadcasts code 38 with no payload before the new index is
                    // stored.
                    i = 38;
                    ucNotebook.Service.FusionEventAggregator.BroadCast(i.ToString(), null, null);              
                }


                // Stored last, so SetNewAssignment sees the new type only after the visibility
                // update and any code 38 broadcast.
                _functionIndex = Convert.ToInt32(message2);
            }           
            else if (Convert.ToInt32(message) == 40)
            {
                _macroIndex = Convert.ToInt32(message2);
            }
            else if (Convert.ToInt32(message) == 41)
            {
                _shortcutIndex = Convert.ToInt32(message2);
            }
            else if (Convert.ToInt32(message) == 42)
            {
                // Code 42 adds a profile without the editor. The name comes from
                // FusionService.myProfileName, and Add mode is forced before SetProfileOk runs.
                _editProfileName = ucNotebook.Service.FusionService.myProfileName;
                ucNotebook.Service.FusionService.myProfileMode = ucNotebook.Service.ProfileMode.Add;
                SetProfileOk();
                // The registry id is read only after SetProfileOk, which in Add mode writes the
                // new file name there, so the selected-date update lands on the new profile. If no
                // new file was found, the id still names the previous profile.
                KeyboardDomainLogic.FusionController.UpdateKeyMatrixProfileSelectedDateXml(KeyboardDomainLogic.RgbHelper.readCurrentMatrixIdOfRegistry());
            }
            else if (Convert.ToInt32(message) == 43)
            {
                // Code 43 reloads the UI through AssignmentModel2Ui(-100, 46) and stamps the
                // selected date on the current profile.
                if (ucNotebook.Service.FusionService.profileChange != "changeUI_del")//delete do not need restore to default
                {
                    myKeyAssignment.AssignmentModel2Ui(-100, 46);
                    KeyboardDomainLogic.FusionController.UpdateKeyMatrixProfileSelectedDateXml(KeyboardDomainLogic.RgbHelper.readCurrentMatrixIdOfRegistry());
                }
            }
            else if (Convert.ToInt32(message) == 60)
            {
                // Code 60 performs the same UI reload as code 43 but leaves the profile XML
                // untouched.
                myKeyAssignment.AssignmentModel2Ui(-100, 46);
                
            }
            else if (Convert.ToInt32(message) == 48)
            {
                // Code 48 opens the editor pre-filled with FusionService.editProfileNameKb. The
                // focus and select flags are written directly, so their notifications fire even if
                // they are already true.
                _advancedFormatEditProfile = Visibility.Visible;
                OnPropertyChange("AdvancedFormatEditProfile");
                Console.WriteLine("----- profile name ---" + ucNotebook.Service.FusionService.editProfileName);

                _editProfileName = ucNotebook.Service.FusionService.editProfileNameKb;

                OnPropertyChange("EditProfileName");
                _isFocusText = true;
                OnPropertyChange("IsFocusText");
                _isSelectText = true;
                OnPropertyChange("IsSelectText");
            }
            else
            {
                // Any other code is parsed and otherwise ignored.
                int i = 0;
                i = Convert.ToInt32(message);
            }
            
        }

        /// <summary>
        /// Does nothing while the editor name is empty, which leaves the editor open. Edit mode
        /// renames the profile whose id is in the registry, then broadcasts code 45 with "id|name";
        /// for example, id P1 and name Work give "P1|Work".
        /// </summary>
        void SetProfileOk()
        {
            if (_editProfileName.Length > 0)
            {
                if (ucNotebook.Service.FusionService.myProfileMode == ucNotebook.Service.ProfileMode.Edit)
                {
                    string fileName = KeyboardDomainLogic.RgbHelper.readCurrentMatrixIdOfRegistry();
                    KeyboardDomainLogic.Helpers.UpdateProfileMatrixName(fileName, EditProfileName);
                    string strredraw = fileName + "|" + EditProfileName;
                    ucNotebook.Service.FusionEventAggregator.BroadCast(45.ToString(), strredraw, null);
                    _advancedFormatEditProfile = Visibility.Collapsed;
                    OnPropertyChange("AdvancedFormatEditProfile");
                }
                else if (ucNotebook.Service.FusionService.myProfileMode == ucNotebook.Service.ProfileMode.Add)
                {
                    // Add mode resets the key matrix to defaults and refreshes the UI first. The
                    // buffer saved into the new file is therefore the default matrix, not the
                    // previous profile's.
                    KeyboardDomainLogic.FusionController.restoreDefaultKeyMatrix();
                    myKeyAssignment.AssignmentModel2Ui(-200, -200);
                    string fileName = KeyboardDomainLogic.Helpers.FindNewAddProfileMatrixXml("test");
                    // When FindNewAddProfileMatrixXml returns an empty string, nothing is saved or
                    // broadcast, but the editor still closes below.
                    if(fileName != string.Empty)
                    {
                        string buffer = KeyboardDomainLogic.FusionController.returnCurrentProfileKeyMatrix();
                        KeyboardDomainLogic.FusionController.SetKeyMatrixProfileXml(fileName, buffer, _editProfileName);
                        // The new id goes into the registry, so later updateCurrentKeyMatrixXml
                        // calls and the code 42 date update target this profile; code 44 then
                        // announces the name.
                        KeyboardDomainLogic.RgbHelper.writeCurrentMatrixId2Registry(fileName);
                        ucNotebook.Service.FusionService.editProfileNameKb = _editProfileName;
                        ucNotebook.Service.FusionEventAggregator.BroadCast(44.ToString(), _editProfileName, null);
                    }
                }
                // Reached in every ProfileMode, so the editor closes whenever the name is
                // non-empty.
                _advancedFormatEditProfile = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatEditProfile");
            }
           
        }

        /// <summary>
        /// Closes the editor without saving and broadcasts code 49 with no payload.
        /// </summary>
        void SetProfileCancel()
        {
            _advancedFormatEditProfile = Visibility.Collapsed;
            OnPropertyChange("AdvancedFormatEditProfile");            
            ucNotebook.Service.FusionEventAggregator.BroadCast(49.ToString(), null, null);
        }

        /// <summary>
        /// Same visibility mapping as code 37, but driven by the stored _functionIndex. Values
        /// outside 0 to 2 keep the current flags yet still notify.
        /// </summary>
        void changeFunctionType()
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



        /// <summary>
        /// Resets the matrix and UI the same way SetClearAssignment does, then also writes the
        /// result into the current profile XML.
        /// </summary>
        void SetDefaultMatrix()
        {
            KeyboardDomainLogic.FusionController.restoreDefaultKeyMatrix();
            myKeyAssignment.AssignmentModel2Ui(3,-1);
            updateCurrentKeyMatrixXml();
        }

        /// <summary>
        /// Saves the live key matrix into the profile named by the registry id, passing an empty
        /// name. When no id is stored, nothing is written.
        /// </summary>
        void updateCurrentKeyMatrixXml()
        {
            string fileName = KeyboardDomainLogic.RgbHelper.readCurrentMatrixIdOfRegistry();
            if (fileName == string.Empty)
                return;
            string buffer = KeyboardDomainLogic.FusionController.returnCurrentProfileKeyMatrix();
            KeyboardDomainLogic.FusionController.UpdateKeyMatrixProfileXml(fileName, buffer,string.Empty);
        }
        
        /// <summary>
        /// Maps the function type to AssignmentModel2Ui arguments: 0 sends (0, macro index), 1
        /// sends (2, shortcut index) and 2 sends (1, macro index). Example: type 1 with shortcut
        /// index 4 calls AssignmentModel2Ui(2, 4). Any other type skips the call, yet the matrix is
        /// still written to the profile.
        /// </summary>
        void SetNewAssignment()
        {
            if (_functionIndex == 0) // default
            {
                myKeyAssignment.AssignmentModel2Ui(0, _macroIndex);
            }
            else if (_functionIndex == 1)//preset shortcut
            {
                myKeyAssignment.AssignmentModel2Ui(2, _shortcutIndex);
            }
            else if (_functionIndex == 2)//customized shorcut
            {
                myKeyAssignment.AssignmentModel2Ui(1, _macroIndex);
            }
            updateCurrentKeyMatrixXml();
        }

        /// <summary>
        /// Returns the layout code worked out in the constructor: 2 for a ja-JP OS on NUVO,
        /// otherwise the value from getVeKeyMatrixType on NUVO, and 0 when that path did not run.
        /// </summary>
        public int GetKeyboardFormat()
        {
            return _myKbFormat;
        }
        


        /// <summary>
        /// Same reset as SetDefaultMatrix, but the profile XML is not rewritten here, so the
        /// cleared matrix is not saved to the profile.
        /// </summary>
        void SetClearAssignment()
        {
            KeyboardDomainLogic.FusionController.restoreDefaultKeyMatrix();
            myKeyAssignment.AssignmentModel2Ui(3, -1);
        }

        /// <summary>
        /// Public, so other code can raise notifications for this instance; with no subscribers it
        /// does nothing.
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
