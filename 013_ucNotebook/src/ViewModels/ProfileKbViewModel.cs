/*
 * Backs a keyboard profile selector: it rebuilds ProfileGroup from
 * FusionController._ProfilesMatrix, which Helpers.setupProfileMatrixData fills, so that call comes
 * before each read of the matrix list except in the ID18 handler. While the list is under its
 * limit, it appends one entry with ProfileId "add". It selects the entry whose ProfileId matches
 * the id read from the registry. Choosing an entry through ProfileIndex either starts the add flow
 * (broadcast ID42) or loads and applies that profile's key matrix (broadcast ID43). Messages from
 * FusionEventAggregator and DeleteCommand rebuild the list, move the selection or toggle
 * AdvancedFormatProfile, working through static state on FusionService and FusionController.
 */
using KeyboardDomainLogic;
using Helpers = KeyboardDomainLogic.Helpers;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using ucNotebook.Model;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
    /// <summary>
    /// View model for the profile dropdown; it keeps no profile data of its own beyond ProfileGroup
    /// and passes selection state through the registry and static FusionService fields.
    /// </summary>
    public class ProfileKbViewModel : INotifyPropertyChanged
    {
        #region == Property ==
        /// <summary>
        /// Each real profile is one entry whose ProfileId is a matrix id; at most one extra entry
        /// has ProfileId "add" and sits last, after the real profiles.
        /// </summary>
        private ObservableCollection<ProfileData> _profileGroup = new ObservableCollection<ProfileData>();
        public ObservableCollection<ProfileData> ProfileGroup
        {
            get { return _profileGroup; }
            // Raises the change notice even when the same collection is assigned again; the class
            // itself fills the existing collection in place rather than assigning a new one.
            set
            {
                _profileGroup = value;
                OnPropertyChange("ProfileGroup");
            }
        }

        private int _profileIndex = 0;
        /// <summary>
        /// Position in ProfileGroup of the selected entry, or -1 for none; code in this class
        /// writes the backing field directly and then raises the notice, so those updates do not
        /// run changeProfileType.
        /// </summary>
        public int ProfileIndex
        {
            get { return _profileIndex; }
            set
            {
                // Equal values are ignored, so re-selecting the current entry neither notifies nor
                // reloads the profile.
                if (_profileIndex != value)
                {
                    _profileIndex = value;
                    OnPropertyChange("ProfileIndex");

                    // When isInit is false, the first change only sets it back to true and skips
                    // the profile load; isInit starts as true.
                    if (!isInit)
                    {
                        isInit = true;
                        return;
                    }
                    // Runs after the notice, so bound views already show the new index while the
                    // profile is loaded or the add flow starts.
                    changeProfileType();
                }
            }
        }

        private int _opacity = 100;
        /// <summary>
        /// Opacity value for the profile view; it starts at 100 and raises a notice only when the
        /// value changes.
        /// </summary>
        public int ProfileOpacity
        {
            get { return _opacity; }
            set
            {
                if (_opacity != value)
                {
                    _opacity = value;
                    OnPropertyChange("ProfileOpacity");
                }
            }
        }

        private bool _isDropdownOpen = false;

        /// <summary>
        /// SetDelete closes the dropdown through the backing field plus an explicit notice.
        /// </summary>
        public bool IsDropdownOpen
        {
            get { return _isDropdownOpen; }
            set
            {
                if (_isDropdownOpen != value)
                {
                    _isDropdownOpen = value;
                    OnPropertyChange(nameof(IsDropdownOpen));
                }
            }
        }

        private Visibility _advancedFormatProfile;
        /// <summary>
        /// Set to Collapsed while the add-profile form is in use (the add path in
        /// changeProfileType, message ID48), and back to Visible when that form finishes, is
        /// cancelled, or a delete finishes.
        /// </summary>
        public Visibility AdvancedFormatProfile
        {
            get { return _advancedFormatProfile; }
            set
            {
                if (_advancedFormatProfile != value)
                {
                    _advancedFormatProfile = value;
                    OnPropertyChange("AdvancedFormatProfile");
                }
            }
        }

        /// <summary>
        /// Guard read by the ProfileIndex setter; see the note there.
        /// </summary>
        private bool isInit = true;
        /// <summary>
        /// Profile limit returned by Helpers.setupProfileMatrixData; the handlers test only for 10
        /// and otherwise use a limit of 5.
        /// </summary>
        private int totalProfiles = 5;
        /// <summary>
        /// The command parameter is the ProfileId to delete; "1" is ignored by SetDelete.
        /// </summary>
        public RelayCommand<string> DeleteCommand { get; private set; }

        #endregion

        #region == Function ==
        /// <summary>
        /// Construct
        /// </summary>
        public ProfileKbViewModel()
        {

            // Created before any other work, so a binding to DeleteCommand finds it as soon as the
            // constructor finishes.
            DeleteCommand = new RelayCommand<string>(SetDelete);
            // check setting profile file exist
            if (!File.Exists("ProfileMatrixData.xml"))
            {
                //update gamming mode
                if (FusionController.ExistIteOrIoneKeyboard())
                {
                    // Gaming mode is set for these keyboards, except for the Y710P model.
                    if (FusionController.myYE != FusionController.YEKeyboard.Y710P)
                    {
                        FusionController.SetGammingMode();
                    }
                }

                //not exist. create a new file
                string keyMatrix07Title;
                // Creates the first profile when ProfileMatrixData.xml is absent; the relative
                // path resolves against the process working directory. The returned title is used
                // as the new matrix id, and an empty return skips the block below.
                keyMatrix07Title = KeyboardDomainLogic.Helpers.FindNewAddProfileMatrixXml("Profile 1");
                FusionController.LoadKeyMatrixValue();

                // Without an id the block below is skipped, so no profile is stored and the list
                // can end up holding only the add entry.
                if (keyMatrix07Title != string.Empty)
                {
                    string current_17600_String;
                    // The current key matrix is read after LoadKeyMatrixValue and then saved as
                    // the content of the new "Profile 1".
                    current_17600_String = FusionController.returnCurrentProfileKeyMatrix();
                    FusionController.SetKeyMatrixProfileXml(keyMatrix07Title, current_17600_String, "Profile 1");


                    // Records the new id as the current one, so the registry lookup below selects
                    // this profile.
                    KeyboardDomainLogic.RgbHelper.writeCurrentMatrixId2Registry(keyMatrix07Title);

                    FusionService.editProfileNameKb = "Profile 1";
                }
            }

            // 原本有 Add + 可加
            totalProfiles = Helpers.setupProfileMatrixData();
            // Only the first real profile gets CanSee 0 and the others get 1; the same pattern
            // repeats wherever the list is rebuilt, except in the ID45 handler.
            int Count;
            Count = 0;
            if (FusionController._ProfilesMatrix.Count > 0)
            {
                foreach (HotkeyMacroDateTime HS in FusionController._ProfilesMatrix)
                {
                    if (Count == 0)
                    {
                        _profileGroup.Add(new ProfileData()
                        {
                            Name = HS.Title,
                            ProfileId = HS.Id,
                            CanSee = 0
                        });
                    }
                    else
                    {
                        _profileGroup.Add(new ProfileData()
                        {
                            Name = HS.Title,
                            ProfileId = HS.Id,
                            CanSee = 1
                        });
                    }
                    Count = Count + 1;
                }

            }
            // Comparison with the rebuilds later in the class: the constructor adds the add entry
            // under a fixed limit of 5, whatever totalProfiles returned.
            if (_profileGroup.Count > 0) // 已經有檔案了。
            {
                //Sometime registry broken. read add file id from registry.
                string matrixId = KeyboardDomainLogic.RgbHelper.readCurrentMatrixIdOfRegistry();
                // An empty registry id leaves nothing selected. A non-empty id that matches no
                // entry leaves _profileIndex at its current value, which is 0 at construction.
                if (matrixId == string.Empty)
                {
                    _profileIndex = -1;
                }
                else
                {
                    int index = 0;
                    foreach (ProfileData S in _profileGroup)
                    {
                        if (S.ProfileId == matrixId)
                        {
                            _profileIndex = index;
                            FusionService.editProfileNameKb = S.Name;
                            break;
                        }
                        index = index + 1;
                    }
                }

                // Example: with 3 saved profiles the list becomes 3 profiles plus "Add +", 4
                // entries; with 5 profiles no add entry is appended.
                if (_profileGroup.Count < 5)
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
                // With no profiles at all, the list holds only the add entry, and -1 keeps that
                // entry from being treated as selected.
                _profileGroup.Add(new ProfileData()
                {
                    Name = "Add +",
                    ProfileId = "add",
                    CanSee = 0
                });
                _profileIndex = -1;
            }

            // Add new form finish callback
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;

            // The backing field is set and notified by hand; no ProfileIndex notice is raised
            // here, so bindings read the initial index directly.
            _advancedFormatProfile = Visibility.Visible;
            OnPropertyChange("AdvancedFormatProfile");
        }

        /// <summary>
        /// Handles the application-wide messages; message must be numeric text, because
        /// Convert.ToInt32 throws FormatException on anything else, and modes not listed below are
        /// ignored.
        /// </summary>
        private void OnMessageReceived(string message, string data, string data2)
        {
            int mode;
            mode = Convert.ToInt32(message);
            // ID44: the add-profile form finished. The list is rebuilt and the selection moves to
            // the newest profile.
            if (mode == (int)AppMacroIO.ID44)// create new profile matrix finish
            {
                _advancedFormatProfile = Visibility.Visible;
                OnPropertyChange("AdvancedFormatProfile");
                // The list is cleared before setupProfileMatrixData is called again, so the
                // entries are rebuilt from the refreshed _ProfilesMatrix.
                _profileGroup.Clear(); // Clear old

                Helpers.setupProfileMatrixData();//setup profile matrix data.

                int Count;
                Count = 0;
                if (FusionController._ProfilesMatrix.Count > 0)
                {
                    foreach (HotkeyMacroDateTime HS in FusionController._ProfilesMatrix)
                    {
                        if (Count == 0)
                        {
                            _profileGroup.Add(new ProfileData()
                            {
                                Name = HS.Title,
                                ProfileId = HS.Id,
                                CanSee = 0
                            });
                        }
                        else
                        {
                            _profileGroup.Add(new ProfileData()
                            {
                                Name = HS.Title,
                                ProfileId = HS.Id,
                                CanSee = 1
                            });
                        }
                        Count = Count + 1;
                    }
                }



                bool isMaxPlus;
                isMaxPlus = false;
                // In the ten-profile mode, the add entry takes its label from rgbTitles[16] when
                // rgbTitles has entries, and "Add +" otherwise.
                if (totalProfiles == 10)
                {
                    if (_profileGroup.Count < 10)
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

                        // The new profile is taken to be the last real entry, which sits just
                        // before the add entry; for example, 4 profiles plus add gives Count 5 and
                        // index 3.
                        _profileIndex = _profileGroup.Count - 2;
                    }
                    else
                    {
                        isMaxPlus = true;
                    }

                }
                else
                {
                    if (_profileGroup.Count < 5)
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
                    {
                        isMaxPlus = true;
                    }
                }


                // Repeats the index choice made above. When the list is full with no add entry,
                // the last entry, Count - 1, is the newest profile; for example, 5 profiles give
                // index 4.
                if (isMaxPlus)
                {
                    _profileIndex = _profileGroup.Count - 1;
                }
                else
                {
                    _profileIndex = _profileGroup.Count - 2;
                }
                // A notice alone, without the setter, so the selector shows the new profile
                // without changeProfileType reloading it.
                OnPropertyChange("ProfileIndex");

            }
            else if (mode == (int)AppMacroIO.ID45) // delete form finish
            {
                // ID45: the delete form finished. The list is rebuilt, and in this branch every
                // real entry gets CanSee 1.
                _profileGroup.Clear(); // Clear old
                Helpers.setupProfileMatrixData();

                //list new profile matrix group
                if (FusionController._ProfilesMatrix.Count > 0)
                {
                    foreach (HotkeyMacroDateTime HS in FusionController._ProfilesMatrix)
                    {
                        _profileGroup.Add(new ProfileData()
                        {
                            Name = HS.Title,
                            ProfileId = HS.Id,
                            CanSee = 1
                        });
                    }
                }

                bool isMaxPlus;
                isMaxPlus = false;
                // The limit is 10 when totalProfiles is 10 and 5 otherwise; in this branch the add
                // entry is always labelled "Add +".
                if (_profileGroup.Count < (totalProfiles == 10 ? 10 : 5))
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
                {
                    isMaxPlus = true;
                }

                // This provisional index (last real entry, or the last entry when full) stays only
                // if the registry lookup below finds no match; an empty registry id replaces it
                // with -1.
                if (isMaxPlus)
                {
                    _profileIndex = _profileGroup.Count - 1;
                }
                else
                {
                    _profileIndex = _profileGroup.Count - 2;
                }

                //Sometime registry broken. read delete file id from registry.
                string matrixId;
                matrixId = KeyboardDomainLogic.RgbHelper.readCurrentMatrixIdOfRegistry();
                if (matrixId == string.Empty)
                {
                    _profileIndex = -1;
                }
                else
                {
                    int index = 0;
                    foreach (ProfileData S in _profileGroup)
                    {
                        if (S.ProfileId == matrixId)
                        {
                            _profileIndex = index;
                            FusionService.editProfileNameKb = S.Name;
                            break;
                        }
                        index = index + 1;
                    }
                }

                OnPropertyChange("ProfileIndex");
                _advancedFormatProfile = Visibility.Visible;
                OnPropertyChange("AdvancedFormatProfile");
            }
            else if (mode == (int)AppMacroIO.ID48)
            {
                // ID48 only hides the advanced profile area; the list and selection stay as they
                // are.
                _advancedFormatProfile = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatProfile");
            }
            else if (mode == (int)AppMacroIO.ID49)//profile form cancel
            {
                // ID49: the profile form was cancelled. The list is not rebuilt; the selection
                // returns to the entry matching the registry id, which undoes the move onto the
                // add entry.
                _advancedFormatProfile = Visibility.Visible;
                OnPropertyChange("AdvancedFormatProfile");

                string matrixId;
                // Unlike the other lookups, a match here does not update
                // FusionService.editProfileNameKb.
                matrixId = KeyboardDomainLogic.RgbHelper.readCurrentMatrixIdOfRegistry();
                if (matrixId == string.Empty)
                {
                    _profileIndex = -1;
                }
                else
                {
                    int index = 0;
                    foreach (ProfileData S in _profileGroup)
                    {
                        if (S.ProfileId == matrixId)
                        {
                            _profileIndex = index;
                            break;
                        }
                        index = index + 1;
                    }
                }
                OnPropertyChange("ProfileIndex");
            }
            else if (mode == (int)AppMacroIO.ID18)
            {
                int index;
                index = _profileIndex;

                int count;
                count = 0;
                // The rebuild reads _ProfilesMatrix as it stands, without calling
                // setupProfileMatrixData; lists longer than 10 entries are left untouched.
                if (_profileGroup.Count <= 10)
                {
                    _profileGroup.Clear();
                    if (FusionController._ProfilesMatrix.Count > 0)
                    {
                        foreach (HotkeyMacroDateTime HS in FusionController._ProfilesMatrix)
                        {
                            if (count == 0)
                            {
                                _profileGroup.Add(new ProfileData()
                                {
                                    Name = HS.Title,
                                    ProfileId = HS.Id,
                                    CanSee = 0
                                });
                            }
                            else
                            {
                                _profileGroup.Add(new ProfileData()
                                {
                                    Name = HS.Title,
                                    ProfileId = HS.Id,
                                    CanSee = 1
                                });
                            }
                            count = count + 1;
                        }
                    }

                    // Both limits label the add entry from rgbTitles[16] when rgbTitles has
                    // entries, and "Add +" otherwise.
                    if (_profileGroup.Count > 0)
                    {
                        if (totalProfiles == 10)
                        {
                            if (_profileGroup.Count < 10)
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

                    Console.WriteLine("-------- profile index----", _profileIndex.ToString());
                    _profileIndex = index;
                    OnPropertyChange("ProfileIndex");
                }
            }
        }

        /// <summary>
        /// Acts on the entry at _profileIndex. The add entry starts the add-profile flow; a real
        /// profile is made current in the registry, its matrix is loaded from XML and applied, and
        /// the change is broadcast.
        /// </summary>
        private void changeProfileType()
        {
            Console.WriteLine("Change Matrix Profile Index");
            // -1 means no selection, so nothing is loaded.
            if (_profileIndex <= -1)
                return;

            int count;
            count = 0;
            foreach (ProfileData P in _profileGroup)
            {

                // The loop counts positions by hand so that the entry matches _profileIndex, which
                // is a list position, not an id.
                if (count == _profileIndex)
                {
                    // The add entry is last, so Count is one more than the number of real
                    // profiles. For example, 2 profiles plus add gives Count 3 and the name
                    // "Profile 3". A count above 10 leaves myProfileName unchanged.
                    if (P.ProfileId == "add")
                    {
                        if (_profileGroup.Count == 1)
                        {
                            FusionService.myProfileName = "Profile 1";
                        }
                        else
                        if (_profileGroup.Count == 2)
                        {
                            FusionService.myProfileName = "Profile 2";
                        }
                        else
                        if (_profileGroup.Count == 3)
                        {
                            FusionService.myProfileName = "Profile 3";
                        }
                        else
                        if (_profileGroup.Count == 4)
                        {
                            FusionService.myProfileName = "Profile 4";
                        }
                        else
                        if (_profileGroup.Count == 5)
                        {
                            FusionService.myProfileName = "Profile 5";
                        }
                        else
                        if (_profileGroup.Count == 6)
                        {
                            FusionService.myProfileName = "Profile 6";
                        }
                        else
                        if (_profileGroup.Count == 7)
                        {
                            FusionService.myProfileName = "Profile 7";
                        }
                        else
                        if (_profileGroup.Count == 8)
                        {
                            FusionService.myProfileName = "Profile 8";
                        }
                        else
                        if (_profileGroup.Count == 9)
                        {
                            FusionService.myProfileName = "Profile 9";
                        }
                        else
                        if (_profileGroup.Count == 10)
                        {
                            FusionService.myProfileName = "Profile 10";
                        }

                        // An empty profileChange together with myProfileMode Add tells the
                        // listeners of ID42 that a new profile is being created, not that the
                        // profile changed.
                        FusionService.profileChange = string.Empty;
                        Console.WriteLine("Profile Name : " + FusionService.myProfileName);

                        _advancedFormatProfile = Visibility.Collapsed;
                        OnPropertyChange("AdvancedFormatProfile");
                        FusionService.myProfileMode = ProfileMode.Add;
                        // Broadcast last, after the name, mode and visibility are set, so the
                        // receivers of ID42 read the finished state.
                        FusionEventAggregator.BroadCast(((int)AppMacroIO.ID42).ToString(), null, null);
                    }
                    else
                    {
                        // The registry is written first, so a later lookup of the current matrix
                        // id finds this profile.
                        KeyboardDomainLogic.RgbHelper.writeCurrentMatrixId2Registry(P.ProfileId);
                        // Loads the stored matrix for this id and applies it; SetKeyMatrixValue
                        // comes after UpdateMatrixAll, so the new values are in place before they
                        // are set.
                        KeyboardDomainLogic.FusionController.UpdateMatrixAll(KeyboardDomainLogic.FusionController.LoadProfileMatrixFromXml(P.ProfileId));
                        KeyboardDomainLogic.FusionController.SetKeyMatrixValue();
                        FusionService.editProfileNameKb = P.Name;

                        // "changeUI" is set before the ID43 broadcast, so receivers can tell a
                        // profile switch from a deletion ("changeUI_del").
                        FusionService.profileChange = "changeUI";
                        FusionEventAggregator.BroadCast(((int)AppMacroIO.ID43).ToString(), null, null);
                    }
                    break;
                }

                count = count + 1;
            }
        }

        /// <summary>
        /// Deletes the profile with ProfileId myMsg and rebuilds the list. If the deleted profile
        /// was current, it switches to the id returned by setupProfileMatrixData_GetLastSelected_Id
        /// and applies that profile's matrix.
        /// </summary>
        public void SetDelete(string myMsg)
        {
            Console.WriteLine("Command parameter : "+myMsg);

            string msg;
            msg = string.Empty;
            msg = myMsg;

            // "1" makes this a no-op: nothing is deleted and no notice is raised.
            if (msg == "1")
            {
                return;
            }
            else
            {
                // The XML entry is deleted and _ProfilesMatrix is cleared before
                // setupProfileMatrixData runs, so the reload cannot keep the deleted profile in
                // memory.
                Helpers.DeleteProfileMatrixXml(msg);
                FusionController._ProfilesMatrix.Clear();
                Helpers.setupProfileMatrixData();

                bool isChangeToOther;
                isChangeToOther = false;

                _profileGroup.Clear(); // Clear old


                // The registry comparison must run before the registry is rewritten; only when the
                // deleted id was current is the stored id replaced and the profile reload flagged.
                if (KeyboardDomainLogic.RgbHelper.readCurrentMatrixIdOfRegistry() == msg)
                {
                    //change to other one
                    string lastId = Helpers.setupProfileMatrixData_GetLastSelected_Id();
                    Console.WriteLine("---- last selected id ---" + lastId);
                    KeyboardDomainLogic.RgbHelper.writeCurrentMatrixId2Registry(lastId);

                    isChangeToOther = true;
                }

                // The dropdown is closed before the list is rebuilt; the notice is raised by hand
                // because the backing field is written directly.
                _isDropdownOpen = false;
                OnPropertyChange(nameof(IsDropdownOpen));

                //list new profile matrix group
                if (FusionController._ProfilesMatrix.Count > 0)
                {
                    int count;
                    count = 0;
                    foreach (HotkeyMacroDateTime HS in FusionController._ProfilesMatrix)
                    {
                        if (count == 0)
                        {
                            _profileGroup.Add(new ProfileData()
                            {
                                Name = HS.Title,
                                ProfileId = HS.Id,
                                CanSee = 0
                            });
                        }
                        else
                        {
                            _profileGroup.Add(new ProfileData()
                            {
                                Name = HS.Title,
                                ProfileId = HS.Id,
                                CanSee = 1
                            });
                        }
                        count = count + 1;
                    }
                }


                // Unlike the other handlers, this label test requires more than 16 entries in
                // rgbTitles before it reads rgbTitles[16].
                if (totalProfiles == 10)
                {
                    if (_profileGroup.Count < 10)
                    {
                        _profileGroup.Add(new ProfileData()
                        {
                            Name = FusionService.rgbTitles.Count > 16 ? FusionService.rgbTitles[16] : "Add +",
                            ProfileId = "add",
                            CanSee = 0
                        });
                    }
                }
                else // 5
                {
                    if (_profileGroup.Count < 5)
                    {
                        _profileGroup.Add(new ProfileData()
                        {
                            Name = FusionService.rgbTitles.Count > 16 ? FusionService.rgbTitles[16] : "Add +",
                            ProfileId = "add",
                            CanSee = 0
                        });
                    }
                }

                //Sometime registry broken. read delete file id from registry.
                string matrixId;
                // Reads the id again, after the possible rewrite, so a switched profile is found.
                // If no entry matches, _profileIndex keeps its previous value.
                matrixId = KeyboardDomainLogic.RgbHelper.readCurrentMatrixIdOfRegistry();
                if (matrixId == string.Empty)
                {
                    _profileIndex = -1;
                }
                else
                {
                    int index = 0;
                    foreach (ProfileData S in _profileGroup)
                    {
                        if (S.ProfileId == matrixId)
                        {
                            _profileIndex = index;
                            break;
                        }
                        index = index + 1;
                    }
                }


                // A notice only, so changeProfileType does not run; the reload below is done
                // directly, and only when the current profile was deleted.
                OnPropertyChange("ProfileIndex");

                // "changeUI_del" stays set when the deleted profile was not current; otherwise it
                // is replaced by "changeUI" before the ID43 broadcast.
                FusionService.profileChange = "changeUI_del";
                if (isChangeToOther)
                {
                    // matrixId is the id just written to the registry, so the matrix that is
                    // loaded belongs to the newly selected profile.
                    KeyboardDomainLogic.FusionController.UpdateMatrixAll(KeyboardDomainLogic.FusionController.LoadProfileMatrixFromXml(matrixId));
                    KeyboardDomainLogic.FusionController.SetKeyMatrixValue();
                    FusionService.profileChange = "changeUI";
                    FusionEventAggregator.BroadCast(((int)AppMacroIO.ID43).ToString(), null, null);
                }
            }
        }

        #endregion


        /// <summary>
        /// Bound views subscribe here for the names passed to OnPropertyChange.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called with literal strings or nameof; each name must match a property name exactly, or
        /// bound views are not updated.
        /// </summary>
        public void OnPropertyChange(string propertyName)
        {
            // With no subscribers the notice is skipped, so it can be raised in the constructor
            // before any view binds.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
