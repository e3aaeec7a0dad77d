/*
 * Backs a profile drop-down. It builds a bindable list of saved profiles, followed by one "add"
 * entry while there is room, and keeps the selected index in step with the current profile id that
 * RgbHelper stores in the registry. The list is rebuilt from the static
 * FusionController._Profiles: in the constructor, on deletion, and when FusionEventAggregator
 * delivers numeric codes from other views. Choosing an entry through ProfileIndex does one of two
 * things. For a real profile it records that profile as current and broadcasts code 4. For the add
 * entry it prepares a new profile name and broadcasts code 3.
 */
using KeyboardDomainLogic;
using Helpers = KeyboardDomainLogic.Helpers;
using KeyboardModel;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using ucNotebook.Model;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
  public class ProfilePeripheralsViewModel : INotifyPropertyChanged
  {
    /// <summary>
    /// Bound list. Real profiles come first, in _Profiles order; the first gets CanSee 0 and each
    /// later one gets 1. A trailing entry with ProfileId "add" follows when the cap in
    /// totalProfiles leaves room. With n profiles, the real entries sit at indices 0 to n-1 and the
    /// add entry, if present, at n.
    /// </summary>
    private ObservableCollection<ProfileData> _profileGroup = new ObservableCollection<ProfileData>();
    private ObservableCollection<ProfileData> _profileGroup2 = new ObservableCollection<ProfileData>();
    /// <summary>
    /// While true, setting ProfileIndex to a new value runs changeProfileType. Code in this class
    /// writes _profileIndex directly when it must move the selection without acting on it.
    /// </summary>
    private bool isInit = true;
    private int _profileIndex;
    private int _opacity;
    /// <summary>
    /// Profile cap taken from Helpers.setupProfileData in the constructor. Exactly 10 allows the
    /// add entry below 10 profiles; any other value allows it below 5. Later refreshes call
    /// setupProfileData again but keep this value.
    /// </summary>
    private int totalProfiles = 10;
    private Visibility _advancedFormatProfile;
    private bool _isDropdownOpen;
    /// <summary>
    /// Index restored by message code 5; -1 when the registry holds no current profile.
    /// </summary>
    private int indexBeforeCancel;

    public ObservableCollection<ProfileData> ProfileGroup
    {
      get => this._profileGroup;
      set
      {
        this._profileGroup = value;
        this.OnPropertyChange(nameof (ProfileGroup));
      }
    }

    /// <summary>
    /// Bound selection; -1 means nothing is selected. Only a changed value goes further, and with
    /// isInit true it then acts on the chosen entry through changeProfileType.
    /// </summary>
    public int ProfileIndex
    {
      get => this._profileIndex;
      set
      {
        if (this._profileIndex == value)
          return;
        this._profileIndex = value;
        this.OnPropertyChange(nameof (ProfileIndex));
        if (this.isInit)
        {
          this.changeProfileType();
        }
        else
        {
          this.isInit = true;
          return;
        }
      }
    }

    public int ProfileOpacity
    {
      get => this._opacity;
      set
      {
        if (this._opacity == value)
          return;
        this._opacity = value;
        this.OnPropertyChange(nameof (ProfileOpacity));
      }
    }

    public bool IsDropdownOpen
    {
      get => this._isDropdownOpen;
      set
      {
        if (this._isDropdownOpen == value)
          return;
        this._isDropdownOpen = value;
        this.OnPropertyChange(nameof (IsDropdownOpen));
      }
    }

    public Visibility AdvancedFormatProfile
    {
      get => this._advancedFormatProfile;
      set
      {
        if (this._advancedFormatProfile == value)
          return;
        this._advancedFormatProfile = value;
        this.OnPropertyChange(nameof (AdvancedFormatProfile));
      }
    }

    /// <summary>
    /// Passes its string parameter, a profile id, to SetDelete.
    /// </summary>
    public RelayCommand<string> DeleteCommand { get; private set; }

    public ProfilePeripheralsViewModel()
    {
      this.DeleteCommand = new RelayCommand<string>(new Action<string>(this.SetDelete), null);
      // The relative path is resolved against the process working directory. With no profile file,
      // a first profile named "Profile 1" is written, and its id is kept for the lighting snapshot
      // and the registry.
      if (!File.Exists("ProfileData.xml"))
      {
        string profileId = Helpers.WriteProfileXml("Profile 1");
        bool keyboardReady = false;
        // InitKeyboard is tried only when neither keyboard object exists yet; otherwise a keyboard
        // must answer. If none does, the new profile has no saved lighting and the registry keeps
        // its previous current profile.
        if (FusionController.myIteKeyBoard == null && FusionController.myIoneKeyBoard == null)
        {
          if (FusionController.InitKeyboard())
            keyboardReady = true;
        }
        else
          keyboardReady = FusionController.ExistIteOrIoneKeyboard();
        if (keyboardReady)
        {
          FusionLightService.GetLightEffectZoneRgb();
          string light_type = ((int) FusionLightService.myLightTypeZoneRgb).ToString();
          int lightColor = FusionLightService.GetLightColor();
          // Integer division rounds the brightness down to a multiple of ten, e.g. 47 / 10 * 10 =
          // 40.
          int brightness = FusionLightService.GetFusionBrightness() / 10 * 10;
          int speed = FusionLightService.GetFusionSpeed();
          int lightbarDirection = FusionLightService.GetLightbarDirection();
          FusionLightService.GetLightBarEffect_Peripherals();
          int lightbarType_peripherals = FusionLightService.GetLightbarType_Peripherals();
          int lightbarColor = FusionLightService.GetLightbarColor();
          int lightbarBrightness = FusionLightService.GetLightbarBrightness();
          int lightbarSpeed = FusionLightService.GetLightbarSpeed();
          int lightbarDirection1 = FusionLightService.GetLightbarDirection();
          // Per-zone colours are saved only for the MystiqueWhatPrismlineGen2 effect; every other
          // effect stores an empty string.
          string zoneRgbColorsSetting = string.Empty;
          if (FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.MystiqueWhatPrismlineGen2)
            zoneRgbColorsSetting = Helpers.GetZoneRgbColorsSettingGen2();
          // Each setting is saved as a "zone|lightbar" pair under the new profile's numeric id,
          // e.g. brightness 40 and lightbar brightness 3 become "40|3". Convert.ToInt32 throws if
          // the id is not numeric.
          Helpers.saveCurrentProfileLightEffect_ZoneRgbLightbar(light_type + "|" + lightbarType_peripherals.ToString(), lightColor.ToString() + "|" + lightbarColor.ToString(), brightness.ToString() + "|" + lightbarBrightness.ToString(), speed.ToString() + "|" + lightbarSpeed.ToString(), lightbarDirection.ToString() + "|" + lightbarDirection1.ToString(), zoneRgbColorsSetting, Convert.ToInt32(profileId));
          // Marks the new profile as current only when its lighting was saved.
          RgbHelper.writeCurrentProfile2Registry(profileId);
        }
      }
      // Loads profile data into FusionController._Profiles and returns the cap; everything below
      // reads that static list.
      this.totalProfiles = Helpers.setupProfileData();
      int position = 0;
      if (FusionController._Profiles.Count > 0)
      {
        // Only the first profile gets CanSee 0; the add entry also uses 0.
        foreach (HotkeyMacroDateTime profile in FusionController._Profiles)
        {
          if (position == 0)
          {
            this._profileGroup.Add(new ProfileData()
            {
              Name = profile.Title,
              ProfileId = profile.Id,
              CanSee = 0
            });
          }
          else
          {
            this._profileGroup.Add(new ProfileData()
            {
              Name = profile.Title,
              ProfileId = profile.Id,
              CanSee = 1
            });
          }
          ++position;
        }
      }
      if (this._profileGroup.Count > 0)
      {
        // Selects the registry's current profile by id. An empty value gives -1. An id not in the
        // list leaves _profileIndex at 0, the field default at this point.
        string profileOfRegistry = RgbHelper.readCurrentProfileOfRegistry();
        if (profileOfRegistry == string.Empty)
        {
          this._profileIndex = -1;
        }
        else
        {
          int index = 0;
          foreach (ProfileData profileData in this._profileGroup)
          {
            if (profileData.ProfileId == profileOfRegistry)
            {
              this._profileIndex = index;
              break;
            }
            ++index;
          }
        }
        Console.WriteLine("--- total profiles ----" + this.totalProfiles.ToString());
        // Appends the add entry only while below the cap. Example: cap 10 with 3 profiles gives 4
        // entries, with add at index 3; cap 5 with 5 profiles gives no add entry.
        if (this.totalProfiles == 10)
        {
          if (this._profileGroup.Count < 10)
          {
            // When titles are loaded, rgbTitles[16] supplies the add entry's label; otherwise the
            // literal "Add +" is used.
            if (FusionService.rgbTitles.Count > 0)
              this._profileGroup.Add(new ProfileData()
              {
                Name = FusionService.rgbTitles[16],
                ProfileId = "add",
                CanSee = 0
              });
            else
              this._profileGroup.Add(new ProfileData()
              {
                Name = "Add +",
                ProfileId = "add",
                CanSee = 0
              });
          }
        }
        else if (this._profileGroup.Count < 5)
        {
          if (FusionService.rgbTitles.Count > 0)
            this._profileGroup.Add(new ProfileData()
            {
              Name = FusionService.rgbTitles[16],
              ProfileId = "add",
              CanSee = 0
            });
          else
            this._profileGroup.Add(new ProfileData()
            {
              Name = "Add +",
              ProfileId = "add",
              CanSee = 0
            });
        }
      }
      else
      {
        // With no profiles the list holds only the add entry and nothing is selected.
        if (FusionService.rgbTitles.Count > 0)
          this._profileGroup.Add(new ProfileData()
          {
            Name = FusionService.rgbTitles[16],
            ProfileId = "add",
            CanSee = 0
          });
        else
          this._profileGroup.Add(new ProfileData()
          {
            Name = "Add +",
            ProfileId = "add",
            CanSee = 0
          });
        this._profileIndex = -1;
      }
      // The lambda captures this instance, so the static aggregator keeps a reference to it.
      FusionEventAggregator.OnMessageTransmitted += (message, data, data2) => this.OnMessageReceived(message, data, data2);
      // Fields are set directly, so construction raises no ProfileIndex notification and runs no
      // changeProfileType; only ProfileOpacity is announced.
      this._opacity = 1;
      this.OnPropertyChange("ProfileOpacity");
      // Recorded after the registry lookup. Code 5 keeps it when the stored id is not listed.
      this.indexBeforeCancel = this._profileIndex;
    }

    /// <summary>
    /// Handles numeric message codes. Code 5 restores the selection, 0 hides the advanced area, and
    /// 6, 7 and 18 rebuild the list; any other code is ignored. Convert.ToInt32 returns 0 for a
    /// null message, so null acts as code 0, and it throws FormatException for non-numeric text.
    /// Every path writes _profileIndex directly, so none triggers changeProfileType.
    /// </summary>
    private void OnMessageReceived(string message, string data, string data2)
    {
      int code = Convert.ToInt32(message);
      if (code == 5)
      {
        // Shows the advanced area and reselects the registry profile by scanning the list as it
        // stands now.
        this._advancedFormatProfile = Visibility.Visible;
        this.OnPropertyChange("AdvancedFormatProfile");
        // Code 5 returns to the profile currently stored in the registry, located by id in the
        // rebuilt list.
        string currentProfileId = RgbHelper.readCurrentProfileOfRegistry();
        if (currentProfileId == string.Empty)
        {
          this.indexBeforeCancel = -1;
        }
        else
        {
          int index = 0;
          foreach (ProfileData profileData in this._profileGroup)
          {
            if (profileData.ProfileId == currentProfileId)
            {
              this.indexBeforeCancel = index;
              break;
            }
            ++index;
          }
        }
        // Raised without going through the setter, so the view moves to the profile while no
        // registry write or broadcast happens.
        this._profileIndex = this.indexBeforeCancel;
        this.OnPropertyChange(nameof (ProfileIndex));
      }
      else if (code == 0)
      {
        // Code 0 only hides the advanced area; the list and selection are untouched.
        this._advancedFormatProfile = Visibility.Collapsed;
        this.OnPropertyChange("AdvancedFormatProfile");
      }
      else if (code == 6)
      {
        Console.WriteLine("------------ profile view model --------");
        this._advancedFormatProfile = Visibility.Visible;
        this.OnPropertyChange("AdvancedFormatProfile");
        // Code 6 rebuilds from freshly loaded profile data and selects the last real profile.
        // setupProfileData's return is ignored, so totalProfiles keeps its constructor value.
        this._profileGroup.Clear();
        Helpers.setupProfileData();
        int position = 0;
        if (FusionController._Profiles.Count > 0)
        {
          foreach (HotkeyMacroDateTime profile in FusionController._Profiles)
          {
            if (position == 0)
            {
              this._profileGroup.Add(new ProfileData()
              {
                Name = profile.Title,
                ProfileId = profile.Id,
                CanSee = 0
              });
            }
            else
            {
              this._profileGroup.Add(new ProfileData()
              {
                Name = profile.Title,
                ProfileId = profile.Id,
                CanSee = 1
              });
            }
            ++position;
          }
        }
        bool listFull = false;
        if (this.totalProfiles == 10)
        {
          if (this._profileGroup.Count < 10)
          {
            if (FusionService.rgbTitles.Count > 0)
              this._profileGroup.Add(new ProfileData()
              {
                Name = FusionService.rgbTitles[16],
                ProfileId = "add",
                CanSee = 0
              });
            else
              this._profileGroup.Add(new ProfileData()
              {
                Name = "Add +",
                ProfileId = "add",
                CanSee = 0
              });
            this._profileIndex = this._profileGroup.Count - 2;
          }
          else
            listFull = true;
        }
        else if (this._profileGroup.Count < 5)
        {
          if (FusionService.rgbTitles.Count > 0)
            this._profileGroup.Add(new ProfileData()
            {
              Name = FusionService.rgbTitles[16],
              ProfileId = "add",
              CanSee = 0
            });
          else
            this._profileGroup.Add(new ProfileData()
            {
              Name = "Add +",
              ProfileId = "add",
              CanSee = 0
            });
          this._profileIndex = this._profileGroup.Count - 2;
        }
        else
          listFull = true;
        // This choice overrides the assignments above. With the add entry present, the last
        // profile is at Count - 2; without it, at Count - 1. Example: cap 10 and 4 profiles give 5
        // entries and index 3; 10 profiles give 10 entries and index 9. With no profiles the list
        // holds only the add entry and the index becomes -1.
        if (listFull)
          this._profileIndex = this._profileGroup.Count - 1;
        else
          this._profileIndex = this._profileGroup.Count - 2;
        this.OnPropertyChange(nameof (ProfileIndex));
      }
      else if (code == 7)
      {
        this._advancedFormatProfile = Visibility.Visible;
        this.OnPropertyChange("AdvancedFormatProfile");
        // Code 7 rebuilds from freshly loaded data and reselects the registry profile by id, as
        // the constructor does. If the id is not listed, _profileIndex keeps its value from before
        // the rebuild.
        this._profileGroup.Clear();
        Helpers.setupProfileData();
        int position = 0;
        if (FusionController._Profiles.Count > 0)
        {
          foreach (HotkeyMacroDateTime profile in FusionController._Profiles)
          {
            if (position == 0)
            {
              this._profileGroup.Add(new ProfileData()
              {
                Name = profile.Title,
                ProfileId = profile.Id,
                CanSee = 0
              });
            }
            else
            {
              this._profileGroup.Add(new ProfileData()
              {
                Name = profile.Title,
                ProfileId = profile.Id,
                CanSee = 1
              });
            }
            ++position;
          }
        }
        if (this._profileGroup.Count > 0)
        {
          string profileOfRegistry = RgbHelper.readCurrentProfileOfRegistry();
          if (profileOfRegistry == string.Empty)
          {
            this._profileIndex = -1;
          }
          else
          {
            int index = 0;
            foreach (ProfileData profileData in this._profileGroup)
            {
              if (profileData.ProfileId == profileOfRegistry)
              {
                this._profileIndex = index;
                break;
              }
              ++index;
            }
          }
          if (this.totalProfiles == 10)
          {
            if (this._profileGroup.Count < 10)
            {
              if (FusionService.rgbTitles.Count > 0)
                this._profileGroup.Add(new ProfileData()
                {
                  Name = FusionService.rgbTitles[16],
                  ProfileId = "add",
                  CanSee = 0
                });
              else
                this._profileGroup.Add(new ProfileData()
                {
                  Name = "Add +",
                  ProfileId = "add",
                  CanSee = 0
                });
            }
          }
          else if (this._profileGroup.Count < 5)
          {
            if (FusionService.rgbTitles.Count > 0)
              this._profileGroup.Add(new ProfileData()
              {
                Name = FusionService.rgbTitles[16],
                ProfileId = "add",
                CanSee = 0
              });
            else
              this._profileGroup.Add(new ProfileData()
              {
                Name = "Add +",
                ProfileId = "add",
                CanSee = 0
              });
          }
        }
        else
        {
          // In this branch the empty-list add entry always uses the literal "Add +" label, not
          // rgbTitles[16].
          this._profileGroup.Add(new ProfileData()
          {
            Name = "Add +",
            ProfileId = "add",
            CanSee = 0
          });
          this._profileIndex = -1;
        }
        this.OnPropertyChange(nameof (ProfileIndex));
      }
      else
      {
        // Only code 18 continues past this point.
        if (code != 18)
          return;
        // Code 18 relabels from the current _Profiles without reloading data. Nothing happens when
        // the list holds more than 10 entries.
        int profileIndex = this._profileIndex;
        int position = 0;
        if (this._profileGroup.Count <= 10)
        {
          this._profileGroup.Clear();
          if (FusionController._Profiles.Count > 0)
          {
            foreach (HotkeyMacroDateTime profile in FusionController._Profiles)
            {
              if (position == 0)
              {
                this._profileGroup.Add(new ProfileData()
                {
                  Name = profile.Title,
                  ProfileId = profile.Id,
                  CanSee = 0
                });
              }
              else
              {
                this._profileGroup.Add(new ProfileData()
                {
                  Name = profile.Title,
                  ProfileId = profile.Id,
                  CanSee = 1
                });
              }
              ++position;
            }
          }
          if (this._profileGroup.Count > 0)
          {
            if (this.totalProfiles == 10)
            {
              if (this._profileGroup.Count < 10)
              {
                if (FusionService.rgbTitles.Count > 0)
                  this._profileGroup.Add(new ProfileData()
                  {
                    Name = FusionService.rgbTitles[16],
                    ProfileId = "add",
                    CanSee = 0
                  });
                else
                  this._profileGroup.Add(new ProfileData()
                  {
                    Name = "Add +",
                    ProfileId = "add",
                    CanSee = 0
                  });
              }
            }
            else if (this._profileGroup.Count < 5)
            {
              if (FusionService.rgbTitles.Count > 0)
                this._profileGroup.Add(new ProfileData()
                {
                  Name = FusionService.rgbTitles[16],
                  ProfileId = "add",
                  CanSee = 0
                });
              else
                this._profileGroup.Add(new ProfileData()
                {
                  Name = "Add +",
                  ProfileId = "add",
                  CanSee = 0
                });
            }
          }
          else
          {
            if (FusionService.rgbTitles.Count > 0)
              this._profileGroup.Add(new ProfileData()
              {
                Name = FusionService.rgbTitles[16],
                ProfileId = "add",
                CanSee = 0
              });
            else
              this._profileGroup.Add(new ProfileData()
              {
                Name = "Add +",
                ProfileId = "add",
                CanSee = 0
              });
            this._profileIndex = -1;
          }
          Console.WriteLine("-------- profile index----", this._profileIndex.ToString());
          // The saved index overwrites whatever the rebuild chose, including -1, so the selection
          // is kept by position rather than by profile id.
          this._profileIndex = profileIndex;
          this.OnPropertyChange(nameof (ProfileIndex));
        }
      }
    }

    /// <summary>
    /// Acts on the entry at _profileIndex; negative indices and indices past the end do nothing.
    /// For a real profile it stores the id as current in the registry, sets profileChange to
    /// "changeUI" and broadcasts code 4.
    /// </summary>
    private void changeProfileType()
    {
      Console.WriteLine("Change Profile Index");
      if (this._profileIndex <= -1)
        return;
      int index = 0;
      foreach (ProfileData profileData in this._profileGroup)
      {
        if (index == this._profileIndex)
        {
          if (profileData.ProfileId == "add")
          {
            // The new name uses the list count, which includes the add entry, so it is one past
            // the number of existing profiles: 3 profiles plus add give "Profile 4". A count
            // outside 1 to 10 leaves myProfileName unchanged.
            if (this._profileGroup.Count == 1)
              FusionService.myProfileName = "Profile 1";
            else if (this._profileGroup.Count == 2)
              FusionService.myProfileName = "Profile 2";
            else if (this._profileGroup.Count == 3)
              FusionService.myProfileName = "Profile 3";
            else if (this._profileGroup.Count == 4)
              FusionService.myProfileName = "Profile 4";
            else if (this._profileGroup.Count == 5)
              FusionService.myProfileName = "Profile 5";
            else if (this._profileGroup.Count == 6)
              FusionService.myProfileName = "Profile 6";
            else if (this._profileGroup.Count == 7)
              FusionService.myProfileName = "Profile 7";
            else if (this._profileGroup.Count == 8)
              FusionService.myProfileName = "Profile 8";
            else if (this._profileGroup.Count == 9)
              FusionService.myProfileName = "Profile 9";
            else if (this._profileGroup.Count == 10)
              FusionService.myProfileName = "Profile 10";
            // profileChange is cleared and the advanced area hidden before code 3 is broadcast, so
            // receivers already see this state.
            FusionService.profileChange = string.Empty;
            Console.WriteLine("Profile Name : " + FusionService.myProfileName);
            this._advancedFormatProfile = Visibility.Collapsed;
            this.OnPropertyChange("AdvancedFormatProfile");
            FusionEventAggregator.BroadCast(3.ToString(), null, null);
            break;
          }
          RgbHelper.writeCurrentProfile2Registry(profileData.ProfileId);
          FusionService.profileChange = "changeUI";
          FusionEventAggregator.BroadCast(4.ToString(), null, null);
          break;
        }
        ++index;
      }
    }

    /// <summary>
    /// Deletes the profile with the given id, rebuilds the list and reselects the registry profile;
    /// the parameter "1" returns without changes. Code 4 is broadcast in every other case, with
    /// profileChange set to "changeUI" when the current profile was deleted and empty otherwise.
    /// </summary>
    public void SetDelete(string myMsg)
    {
      Console.WriteLine("Command parameter : " + myMsg);
      if (myMsg == "1")
        return;
      string profileId = myMsg;
      Helpers.DeleteProfileXml(profileId);
      // Reloads profile data after the deletion and before the list is rebuilt from _Profiles; the
      // returned cap is ignored.
      Helpers.setupProfileData();
      this._profileGroup.Clear();
      bool currentDeleted = false;
      // The registry is moved to the replacement id before the rebuild, so the lookup below
      // selects that profile.
      if (RgbHelper.readCurrentProfileOfRegistry() == profileId)
      {
        RgbHelper.writeCurrentProfile2Registry(Helpers.setupProfileData_GetLastSelected_Id());
        currentDeleted = true;
      }
      // Closes the drop-down through the field plus an explicit notification.
      this._isDropdownOpen = false;
      this.OnPropertyChange("IsDropdownOpen");
      int position = 0;
      if (FusionController._Profiles.Count > 0)
      {
        foreach (HotkeyMacroDateTime profile in FusionController._Profiles)
        {
          if (position == 0)
          {
            this._profileGroup.Add(new ProfileData()
            {
              Name = profile.Title,
              ProfileId = profile.Id,
              CanSee = 0
            });
          }
          else
          {
            this._profileGroup.Add(new ProfileData()
            {
              Name = profile.Title,
              ProfileId = profile.Id,
              CanSee = 1
            });
          }
          ++position;
        }
      }
      if (this._profileGroup.Count > 0)
      {
        string profileOfRegistry = RgbHelper.readCurrentProfileOfRegistry();
        // If the registry id is not found, _profileIndex keeps its value from before the deletion.
        if (profileOfRegistry == string.Empty)
        {
          this._profileIndex = -1;
        }
        else
        {
          int index = 0;
          foreach (ProfileData profileData in this._profileGroup)
          {
            if (profileData.ProfileId == profileOfRegistry)
            {
              this._profileIndex = index;
              break;
            }
            ++index;
          }
        }
        if (this.totalProfiles == 10)
        {
          if (this._profileGroup.Count < 10)
          {
            if (FusionService.rgbTitles.Count > 0)
              this._profileGroup.Add(new ProfileData()
              {
                Name = FusionService.rgbTitles[16],
                ProfileId = "add",
                CanSee = 0
              });
            else
              this._profileGroup.Add(new ProfileData()
              {
                Name = "Add +",
                ProfileId = "add",
                CanSee = 0
              });
          }
        }
        else if (this._profileGroup.Count < 5)
        {
          if (FusionService.rgbTitles.Count > 0)
            this._profileGroup.Add(new ProfileData()
            {
              Name = FusionService.rgbTitles[16],
              ProfileId = "add",
              CanSee = 0
            });
          else
            this._profileGroup.Add(new ProfileData()
            {
              Name = "Add +",
              ProfileId = "add",
              CanSee = 0
            });
        }
      }
      else
      {
        if (FusionService.rgbTitles.Count > 0)
          this._profileGroup.Add(new ProfileData()
          {
            Name = FusionService.rgbTitles[16],
            ProfileId = "add",
            CanSee = 0
          });
        else
          this._profileGroup.Add(new ProfileData()
          {
            Name = "Add +",
            ProfileId = "add",
            CanSee = 0
          });
        this._profileIndex = -1;
      }
      Console.WriteLine("-------- profile index----", this._profileIndex.ToString());
      this.OnPropertyChange(nameof (ProfileIndex));
      if (currentDeleted)
        FusionService.profileChange = "changeUI";
      else
        FusionService.profileChange = string.Empty;
      FusionEventAggregator.BroadCast(4.ToString(), null, null);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises PropertyChanged for the given name and does nothing while no handler is attached.
    /// Callers pass nameof or literal names, which must match the bound property names.
    /// </summary>
    public void OnPropertyChange(string propertyName)
    {
      if (this.PropertyChanged == null)
        return;
      this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
