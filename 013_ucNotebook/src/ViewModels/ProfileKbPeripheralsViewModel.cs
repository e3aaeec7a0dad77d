/*
 * Backs a keyboard profile dropdown. It keeps an observable list of saved profiles, read from
 * FusionController._ProfilesMatrix after Helpers.setupProfileMatrixData. While fewer than ten
 * profiles exist, the list also ends with an entry whose ProfileId is "add". The current profile's
 * id is kept in the registry through RgbHelper, and each rebuild reads it back to set
 * ProfileIndex. Choosing an entry through the ProfileIndex setter either loads and applies that
 * profile's key matrix or starts add mode, then broadcasts a numeric code through
 * FusionEventAggregator. Codes arriving from the same aggregator rebuild the list, reselect or
 * toggle AdvancedFormatProfile, and DeleteCommand removes a profile and reselects.
 */
using System;
using System.Linq;
using System.ComponentModel;
using ucNotebook.Model;
using System.Collections.ObjectModel;
using System.IO;
using KeyboardDomainLogic;
using Helpers = KeyboardDomainLogic.Helpers;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
    /// <summary>
    /// Implements INotifyPropertyChanged by hand. Internal updates write the backing fields and
    /// call OnPropertyChange themselves, so bound views refresh without running setter logic.
    /// </summary>
    public class ProfileKbPeripheralsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Each rebuild below clears and refills this collection in place rather than replacing it,
        /// so views bound to it stay attached.
        /// </summary>
        private ObservableCollection<ProfileData> _profileGroup
                = new ObservableCollection<ProfileData>();
        public ObservableCollection<ProfileData> ProfileGroup
        {
            get
            {
                return _profileGroup;
            }
            set
            {
                // Assigning a new collection raises the change so bound views switch to it; none
                // of the rebuilds in this class use this setter.
                _profileGroup = value;
                OnPropertyChange("ProfileGroup");
            }
        }
        /// <summary>
        /// -1 means nothing is selected, and changeProfileType ignores it.
        /// </summary>
        private int _profileIndex = 0;
        public int ProfileIndex
        {
            get
            {
                return _profileIndex;
            }
            set
            {
                // Only a real change runs profile switching, so a view writing back the current
                // value does nothing.
                if (_profileIndex != value)
                {
                    _profileIndex = value;
                    OnPropertyChange("ProfileIndex");

                    if (!isInit)
                    {
                        isInit = true;
                        return;
                    }
                    // Runs after the change notification, so listeners see the new index before
                    // the profile is loaded or add mode begins.
                    changeProfileType();
                    
                }
            }
        }
        private int _opacity;
        public int ProfileOpacity
        {
            get
            {
                return _opacity;
            }
            set
            {
                if (_opacity != value)
                {
                    _opacity = value;
                    this.OnPropertyChange("ProfileOpacity");
                }
            }
        }
        private bool _isDropdownOpen;
        public bool IsDropdownOpen
        {
            get { return _isDropdownOpen; }
            set
            {
                if (_isDropdownOpen != value)
                {
                    _isDropdownOpen = value;
                    this.OnPropertyChange("IsDropdownOpen");
                }
            }
        }
        /// <summary>
        /// Collapsed by code 48 and when the add entry is chosen; made Visible again by codes 44,
        /// 45 and 49.
        /// </summary>
        private System.Windows.Visibility _advancedFormatProfile;
        public System.Windows.Visibility AdvancedFormatProfile
        {
            get { return _advancedFormatProfile; }
            set
            {
                if (_advancedFormatProfile != value)
                {
                    _advancedFormatProfile = value;
                    this.OnPropertyChange("AdvancedFormatProfile");
                }
            }
        }
        bool isInit = true;

        public RelayCommand<string> DeleteCommand { get; private set; }
        /// <summary>
        /// Cap on listed profiles: the add entry is appended only while the list holds fewer than
        /// this many.
        /// </summary>
        int totalProfiles = 10;

        /// <summary>
        /// Builds the list and selection before subscribing to messages. The index is written to
        /// the field, so no profile is applied during construction.
        /// </summary>
        public ProfileKbPeripheralsViewModel()
        {
         
            // The command parameter is the id of the profile to delete and is passed straight to
            // SetDelete.
            DeleteCommand = new RelayCommand<string>(new Action<string>(SetDelete));

            #region ---- 1st Time load ----
            int j;
            // With no ProfileMatrixData.xml in the working directory, the current key matrix is
            // captured. When a new id is obtained, it is saved as "Profile 1", written to the
            // registry as the current profile and used as the edited name.
            if (File.Exists("ProfileMatrixData.xml") == false)
            {

                 FusionController.SetGammingMode();



                string iName = Helpers.FindNewAddProfileMatrixXml("Profile 1");
                // Called before returnCurrentProfileKeyMatrix, whose result is what gets saved
                // under the new id.
                FusionController.LoadKeyMatrixValue();
                
                if (iName != string.Empty)
                {
                    string profileData = FusionController.returnCurrentProfileKeyMatrix();
                    FusionController.SetKeyMatrixProfileXml(iName, profileData, "Profile 1");
                    RgbHelper.writeCurrentMatrixId2Registry(iName);
                    FusionService.editProfileNameKb = "Profile 1";
                }
            }

            // Refreshes FusionController._ProfilesMatrix, which the loop below reads.
            Helpers.setupProfileMatrixData();

            j = 0;
            // The first profile gets CanSee 0 and later ones get 1. Every rebuild follows this
            // pattern except code 45, which gives all profiles 1.
            if (FusionController._ProfilesMatrix.Count > 0)
            {
                foreach (HotkeyMacroDateTime asd in FusionController._ProfilesMatrix)
                {
                    if (j == 0)
                    {
                        _profileGroup.Add(new ProfileData()
                        {
                            Name = asd.Title,
                            ProfileId = asd.Id,
                            CanSee = 0
                        });

                    }
                    else
                    {
                        _profileGroup.Add(new ProfileData()
                        {
                            Name = asd.Title,
                            ProfileId = asd.Id,
                            CanSee = 1
                        });
                    }
                    j++;
                }
            }

            if (_profileGroup.Count > 0)
            {
                //
                // Update Profile index
                //

                string id = RgbHelper.readCurrentMatrixIdOfRegistry();
                // An empty registry id leaves nothing selected. An id not found in the list leaves
                // the index at its prior value, which is 0 here.
                if (id == string.Empty)
                {
                    _profileIndex = -1;
                }
                else
                {
                    int n = 0;
                    foreach (ProfileData asd in _profileGroup)
                    {
                        if (asd.ProfileId == id)
                        {
                            _profileIndex = n;
                            FusionService.editProfileNameKb = asd.Name;
                            break;
                        }
                        n++;
                    }
                }
                // Example: 4 profiles give 4 entries plus "Add +" at position 4; with 10 profiles
                // no add entry is shown.
                if (_profileGroup.Count < totalProfiles)
                {
                    _profileGroup.Add(new ProfileData()
                    {
                        Name = "Add +",
                        ProfileId = "add",
                        CanSee = 0
                    });
                }
            }
            else
            {
                // With no profiles at all, the list holds only the add entry and nothing is
                // selected.
                _profileGroup.Add(new ProfileData()
                {
                    Name = "Add +",
                    ProfileId = "add",
                    CanSee = 0
                });
                _profileIndex = -1;
            }
            #endregion

            // The list is complete before the handler is attached, so every incoming code works on
            // an initialized list.
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
            _advancedFormatProfile = System.Windows.Visibility.Visible;
            OnPropertyChange("AdvancedFormatProfile");
        }

        /// <summary>
        /// message carries a numeric code as text. Convert.ToInt32 throws FormatException for
        /// non-numeric text, and a null message becomes 0, which matches no branch. data and data2
        /// are not read.
        /// </summary>
        private void OnMessageReceived(string message, string data, string data2)
        {
            int messageValue = Convert.ToInt32(message);
            // Code 44 reloads the stored profiles, rebuilds the list and selects the last real
            // profile in it.
            if (messageValue == 44)
            {
                _advancedFormatProfile = System.Windows.Visibility.Visible;
                OnPropertyChange("AdvancedFormatProfile");
                //-------------------
                //after saved profile
                //-------------------
                _profileGroup.Clear();
                Helpers.setupProfileMatrixData();
                int j = 0;
                if (FusionController._ProfilesMatrix.Count > 0)
                {
                    foreach (HotkeyMacroDateTime asd in FusionController._ProfilesMatrix)
                    {
                        if (j == 0)
                        {
                            _profileGroup.Add(new ProfileData()
                            {
                                Name = asd.Title,
                                ProfileId = asd.Id,
                                CanSee = 0
                            });

                        }
                        else
                        {
                            _profileGroup.Add(new ProfileData()
                            {
                                Name = asd.Title,
                                ProfileId = asd.Id,
                                CanSee = 1
                            });
                        }
                        j++;
                    }
                }


                // Selects the last profile before the add entry. Example: 3 profiles give 4
                // entries with "Add +", so index 2; 10 profiles leave no add entry, so index 9.
                bool hasReachedNotOne = false;
                if (_profileGroup.Count < totalProfiles)
                {
                    _profileGroup.Add(new ProfileData()
                    {
                        Name = "Add +",
                        ProfileId = "add",
                        CanSee = 0
                    });
                    _profileIndex = _profileGroup.Count - 2;
                }
                else
                { hasReachedNotOne = true; }

                if (hasReachedNotOne)
                {
                    _profileIndex = _profileGroup.Count - 1;
                }
                else
                {
                    _profileIndex = _profileGroup.Count - 2;
                }

                // Raised directly instead of through the setter, so the view's selection moves
                // without changeProfileType loading anything.
                OnPropertyChange("ProfileIndex");
            }
            else if (messageValue == 45)
            {

                // Code 45 reloads and rebuilds the list, then reselects the profile stored in the
                // registry.
                _profileGroup.Clear();
                Helpers.setupProfileMatrixData();

                // The check and the loop both read _ProfilesMatrix.
                if (FusionController._ProfilesMatrix.Count > 0)
                {
                    // Unlike the other rebuilds, every profile here gets CanSee 1.
                    foreach (HotkeyMacroDateTime asd in FusionController._ProfilesMatrix)
                    {
                        _profileGroup.Add(new ProfileData()
                        {
                            Name = asd.Title,
                            ProfileId = asd.Id,
                            CanSee = 1
                        });
                    }
                }

                bool hasReachedNotOne = false;
                // As elsewhere, the add entry is offered only while fewer than totalProfiles
                // entries are listed. The index set in this part is a fallback. The registry lookup
                // below replaces it when the stored id is in the list.
                if (_profileGroup.Count < totalProfiles)
                {
                    _profileGroup.Add(new ProfileData()
                    {
                        Name = "Add +",
                        ProfileId = "add",
                        CanSee = 0
                    });
                    _profileIndex = _profileGroup.Count - 2;
                }
                else
                { hasReachedNotOne = true; }

                if (hasReachedNotOne)
                {
                    _profileIndex = _profileGroup.Count - 1;
                }
                else
                {
                    _profileIndex = _profileGroup.Count - 2;
                }
                //
                // Update Profile index
                //

                string id = RgbHelper.readCurrentMatrixIdOfRegistry();
                // An empty registry id clears the selection even though a fallback was just
                // computed.
                if (id == string.Empty)
                {
                    _profileIndex = -1;
                }
                else
                {
                    int n = 0;
                    foreach (ProfileData asd in _profileGroup)
                    {
                        if (asd.ProfileId == id)
                        {
                            _profileIndex = n;
                            FusionService.editProfileNameKb = asd.Name;
                            break;
                        }
                        n++;
                    }
                }

                OnPropertyChange("ProfileIndex");
                _advancedFormatProfile = System.Windows.Visibility.Visible;
                OnPropertyChange("AdvancedFormatProfile");
            }
            else if (messageValue == 48)
            {
                // Code 48 only hides the advanced panel.
                _advancedFormatProfile = System.Windows.Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatProfile");
            }
            else if (messageValue == 49)
            {
                // Code 49 shows the panel and reselects the registry profile without rebuilding
                // the list or touching editProfileNameKb.
                _advancedFormatProfile = System.Windows.Visibility.Visible;
                OnPropertyChange("AdvancedFormatProfile");
                //
                // Update Profile index
                //

                string id = RgbHelper.readCurrentMatrixIdOfRegistry();
                // If the stored id is not in the list, the previous index stays.
                if (id == string.Empty)
                {
                    _profileIndex = -1;
                }
                else
                {
                    int n = 0;
                    foreach (ProfileData asd in _profileGroup)
                    {
                        if (asd.ProfileId == id)
                        {
                            _profileIndex = n;
                            break;
                        }
                        n++;
                    }
                }
                OnPropertyChange("ProfileIndex");
            }
            else if (messageValue == 18)
            {
                // Code 18 rebuilds the list and relabels the add entry while keeping the current
                // selection. The index is saved first because the rebuild may set it to -1.
                int tempProfileIndex_2 = _profileIndex;

                int j = 0;
                // Rebuilds only while the list holds at most 10 entries. It uses _ProfilesMatrix
                // as it stands, without calling setupProfileMatrixData.
                if (_profileGroup.Count <= 10)
                {
                    _profileGroup.Clear();
                    if (FusionController._ProfilesMatrix.Count > 0)

                    {
                        foreach (HotkeyMacroDateTime asd in FusionController._ProfilesMatrix)

                        {
                            if (j == 0)
                            {
                                _profileGroup.Add(new ProfileData()
                                {
                                    Name = asd.Title,
                                    ProfileId = asd.Id,
                                    CanSee = 0
                                });

                            }
                            else
                            {
                                _profileGroup.Add(new ProfileData()
                                {
                                    Name = asd.Title,
                                    ProfileId = asd.Id,
                                    CanSee = 1
                                });
                            }
                            j++;
                        }
                    }
                    if (_profileGroup.Count > 0)
                    {
                        // With totalProfiles at 10, the add entry appears below 10 profiles; the
                        // other branch would cap it below 5.
                        if (totalProfiles == 10)
                        {
                            if (_profileGroup.Count < totalProfiles)
                            {
                                // The add entry's label is FusionService.rgbTitles at position 16
                                // when that list has any entries, otherwise the fixed "Add +".
                                if (FusionService.rgbTitles.Count > 0)
                                {
                                    _profileGroup.Add(new ProfileData()
                                    {
                                        Name = FusionService.rgbTitles[16],
                                        ProfileId = "add",
                                        CanSee = 0
                                    });
                                }
                                else
                                {
                                    _profileGroup.Add(new ProfileData()
                                    {
                                        Name = "Add +",
                                        ProfileId = "add",
                                        CanSee = 0
                                    });
                                }
                            }

                        }
                        else
                        {
                            if (_profileGroup.Count < 5)
                            {
                                if (FusionService.rgbTitles.Count > 0)
                                {
                                    _profileGroup.Add(new ProfileData()
                                    {
                                        Name = FusionService.rgbTitles[16],
                                        ProfileId = "add",
                                        CanSee = 0
                                    });
                                }
                                else
                                {
                                    _profileGroup.Add(new ProfileData()
                                    {
                                        Name = "Add +",
                                        ProfileId = "add",
                                        CanSee = 0
                                    });
                                }
                            }
                        }

                    }
                    else
                    {
                        if (FusionService.rgbTitles.Count > 0)
                        {
                            _profileGroup.Add(new ProfileData()
                            {
                                Name = FusionService.rgbTitles[16],
                                ProfileId = "add",
                                CanSee = 0
                            });
                            
                        }
                        else
                        {
                            _profileGroup.Add(new ProfileData()
                            {
                                Name = "Add +",
                                ProfileId = "add",
                                CanSee = 0
                            });
                        }
                        _profileIndex = -1;
                    }

                    Console.WriteLine("-------- profile index----" + _profileIndex.ToString());
                    // Restores the index saved on entry, so neither the -1 set for an empty list
                    // nor the value logged above survives.
                    _profileIndex = tempProfileIndex_2;
                    OnPropertyChange("ProfileIndex");
                }
            }
        }


        /// <summary>
        /// Applies the entry at _profileIndex and is reached only through the ProfileIndex setter.
        /// A negative index, or one past the end of the list, does nothing.
        /// </summary>
        private void changeProfileType()
        {
            //
            //Index Changed Event
            //
            Console.WriteLine("Change Matrix Profile Index");
               if (_profileIndex <= -1)

            {
                return;
            }
            int n = 0;
            foreach (ProfileData pd in _profileGroup)
            {
                if (n == _profileIndex)
                {
                    // Choosing the add entry starts creating a new profile instead of loading one.
                    if (pd.ProfileId == "add")
                    {
                        // The suggested name comes from the list count, which includes the add
                        // entry: 3 profiles plus "Add +" give 4, so "Profile 4". Counts outside 1
                        // to 10 leave myProfileName unchanged.
                        if (_profileGroup.Count == 1)
                        {
                            FusionService.myProfileName = "Profile 1";
                        }
                        else if (_profileGroup.Count == 2)
                        {
                            FusionService.myProfileName = "Profile 2";
                        }
                        else if (_profileGroup.Count == 3)
                        {
                            FusionService.myProfileName = "Profile 3";
                        }
                        else if (_profileGroup.Count == 4)
                        {
                            FusionService.myProfileName = "Profile 4";
                        }
                        else if (_profileGroup.Count == 5)
                        {
                            FusionService.myProfileName = "Profile 5";
                        }
                        else if (_profileGroup.Count == 6)
                        {
                            FusionService.myProfileName = "Profile 6";
                        }
                        else if (_profileGroup.Count == 7)
                        {
                            FusionService.myProfileName = "Profile 7";
                        }
                        else if (_profileGroup.Count == 8)
                        {
                            FusionService.myProfileName = "Profile 8";
                        }
                        else if (_profileGroup.Count == 9)
                        {
                            FusionService.myProfileName = "Profile 9";
                        }
                        else if (_profileGroup.Count == 10)
                        {
                            FusionService.myProfileName = "Profile 10";
                        }

                        FusionService.profileChange = string.Empty;
                        Console.WriteLine("Profile Name : " + FusionService.myProfileName);
                        // Hides the advanced panel for the add flow. Code 42 is broadcast only
                        // after the mode is set, so listeners see ProfileMode.Add.
                        _advancedFormatProfile = System.Windows.Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatProfile");
                        FusionService.myProfileMode = ProfileMode.Add;

                        FusionEventAggregator.BroadCast(Convert.ToString(42), null, null);
                        break;
                    }

                    // For an existing profile, the registry is updated first, then the profile's
                    // saved matrix is loaded from XML and applied. profileChange is set to
                    // "changeUI" before code 43 is broadcast.
                    RgbHelper.writeCurrentMatrixId2Registry(pd.ProfileId);
                    FusionController.UpdateMatrixAll(FusionController.LoadProfileMatrixFromXml(pd.ProfileId));
                    FusionController.SetKeyMatrixValue();
                    FusionService.editProfileNameKb = pd.Name;

                    FusionService.profileChange = "changeUI";
                    FusionEventAggregator.BroadCast(Convert.ToString(43), null, null);
                    break;
                }
                n++;
            }
        }

        /// <summary>
        /// myMsg is a profile id, and id "1" is refused. The profile is deleted before
        /// setupProfileMatrixData reloads, so the rebuilt list no longer contains it.
        /// </summary>
        public void SetDelete(string myMsg)
        {
            Console.WriteLine("Command parameter : " + myMsg);
            string profileId = string.Empty;

            profileId = myMsg;


            if (profileId == "1")
            {
                return;
            }

            Helpers.DeleteProfileMatrixXml(profileId);

            Helpers.setupProfileMatrixData();
            _profileGroup.Clear();
            bool hasChanged = false;
            // If the deleted profile was the current one, the registry is pointed at the id from
            // setupProfileMatrixData_GetLastSelected_Id, and that profile's matrix is applied at
            // the end.
            if (RgbHelper.readCurrentMatrixIdOfRegistry() == profileId)
            {
                string last_selected_id = Helpers.setupProfileMatrixData_GetLastSelected_Id();
                Console.WriteLine("---- last selected id ---" + last_selected_id);
                RgbHelper.writeCurrentMatrixId2Registry(last_selected_id);
                hasChanged = true;
            }
            // The dropdown is closed before the list is refilled.
            _isDropdownOpen = false;
            this.OnPropertyChange("IsDropdownOpen");

            if (FusionController._ProfilesMatrix.Count > 0)

            {
                int n = 0;
                foreach (HotkeyMacroDateTime asd in FusionController._ProfilesMatrix)
                {
                    if (n == 0)
                    {
                        _profileGroup.Add(new ProfileData()
                        {
                            Name = asd.Title,
                            ProfileId = asd.Id,
                            CanSee = 0
                        });
                    }
                    else
                    {
                        _profileGroup.Add(new ProfileData()
                        {
                            Name = asd.Title,
                            ProfileId = asd.Id,
                            CanSee = 1
                        });
                    }
                    n++;
                }
            }

            if (_profileGroup.Count < totalProfiles)
            {
                _profileGroup.Add(new ProfileData()
                {
                    Name = "Add +",
                    ProfileId = "add",
                    CanSee = 0
                });
            }

            //
            // Update Profile index
            //

            string id = RgbHelper.readCurrentMatrixIdOfRegistry();
            // If the stored id is not in the list, _profileIndex keeps its value from before the
            // delete.
            if (id == string.Empty)
            {
                _profileIndex = -1;
            }
            else
            {
                int n = 0;
                foreach (ProfileData asd in _profileGroup)
                {
                    if (asd.ProfileId == id)
                    {
                        _profileIndex = n;
                        break;
                    }
                    n++;
                }
            }
            Console.WriteLine("-------- profile index--------" + _profileIndex.ToString());

            OnPropertyChange("ProfileIndex");

            // Stays "changeUI_del" when the current profile was not the one deleted, and no
            // broadcast is sent in that case.
            FusionService.profileChange = "changeUI_del";
            if (hasChanged)
            {
                // id is the registry value read after the update above, so the newly selected
                // profile is the one loaded and applied.
                FusionController.UpdateMatrixAll(FusionController.LoadProfileMatrixFromXml(id));
                FusionController.SetKeyMatrixValue();

                FusionService.profileChange = "changeUI";
                FusionEventAggregator.BroadCast(Convert.ToString(43), null, null);
            }
        }
       #region Property Changed
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Property names are passed as literals, so they must match the property names exactly for
        /// bindings to refresh.
        /// </summary>
        public void OnPropertyChange(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
