/*
 * Keeps the profile drop-down's entries and selection in step with the stored profiles, the
 * registry's current-profile id and keyboard events. When ProfileData.xml is missing, the
 * constructor first creates "Profile 1" from the keyboard's live lighting. It then fills
 * ProfileGroup from FusionController._Profiles, selects the entry whose id the registry holds, and
 * appends an "add" entry while under the cap. OnMessageReceived rebuilds or reselects on
 * aggregator messages, and SetDelete removes a profile and rebuilds. A changed ProfileIndex runs
 * changeProfileType, while internal code writes _profileIndex directly so that no switch is
 * broadcast.
 */
using ucNotebook.Model;
using ucNotebook.Service;
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using KeyboardDomainLogic;
using Helpers = KeyboardDomainLogic.Helpers;
using KeyboardModel;
using System.IO;

namespace ucNotebook.ViewModels
{
    /// <summary>
    /// All list contents come from static state in FusionController, FusionService and RgbHelper,
    /// so each rebuild reflects whatever those hold at the moment of the call.
    /// </summary>
    public class ProfileViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Real profiles appear in the order of FusionController._Profiles, optionally followed by
        /// one entry whose ProfileId is "add". The first real profile and the add entry get CanSee
        /// 0 and the others 1, except after message 7, where every real profile gets 1.
        /// </summary>
        private ObservableCollection<ProfileData> _profileGroup = new ObservableCollection<ProfileData>();
        private ObservableCollection<ProfileData> _profileGroup2 = new ObservableCollection<ProfileData>(); //for temperory only
        /// <summary>
        /// Position in _profileGroup of the selected entry; -1 means nothing is selected, as when
        /// the registry holds no id or the list holds only the add entry.
        /// </summary>
        private int _profileIndex;
        public ObservableCollection<ProfileData> ProfileGroup
        {
            get { return _profileGroup; }
            set
            {
                // Replacing the collection notifies the view; the rebuilds in this class instead
                // clear and refill the existing instance and rely on the collection's own change
                // events.
                _profileGroup = value;
                OnPropertyChange("ProfileGroup");
            }
        }

        public int ProfileIndex
        {
            get
            {
                return ( _profileIndex );
            }
            set
            {
                // The equality check keeps a re-sent identical index from running
                // changeProfileType again, so only a real change is published and acted on.
                if ( _profileIndex != value )
                {
                    _profileIndex = value;
                    OnPropertyChange("ProfileIndex");
                    if ( isInit == false )
                    {
                        isInit = true;
                    }
                    else
                    {
                        // Acting on the new index here is what makes picking the add entry start a
                        // new profile and picking a real one switch to it.
                        changeProfileType();
                    }
                }
            }
        }
        private bool isInit = true;

        private int _opacity;

        public int ProfileOpacity
        {
            get
            {
                return ( _opacity );
            }
            set
            {
                if ( _opacity != value )
                {
                    _opacity = value;
                    OnPropertyChange("ProfileOpacity");
                }
            }
        }

        /// <summary>
        /// SetDelete sets this to false to close the drop-down after a deletion.
        /// </summary>
        private bool _isDropdownOpen;
        public bool IsDropdownOpen
        {
            get
            {
                return _isDropdownOpen;
            }
            set
            {
                if ( _isDropdownOpen != value )
                {
                    _isDropdownOpen = value;
                    OnPropertyChange("IsDropdownOpen");
                }
            }
        }

        /// <summary>
        /// Set to Visible on messages 5, 6 and 7 and to Collapsed on message 0.
        /// </summary>
        private Visibility _advancedFormatProfile;
        public Visibility AdvancedFormatProfile
        {
            get
            {
                return _advancedFormatProfile;
            }

            set
            {
                if ( _advancedFormatProfile != value )
                {
                    _advancedFormatProfile = value;
                    OnPropertyChange("AdvancedFormatProfile");
                }
            }
        }
        /// <summary>
        /// Chooses the cap: 10 allows up to ten real profiles before the add entry disappears, and
        /// any other value allows five. Only the constructor updates it, from the value returned by
        /// Helpers.setupProfileData.
        /// </summary>
        private int totalProfiles = 10;

        public ProfileViewModel()
        {
            // The command passes its string parameter, the id of the profile to delete, to
            // SetDelete.
            DeleteCommand = new RelayCommand<string>(SetDelete);
#region Init profile data at first use
            // File.Exists checks a relative path, so the result depends on the process's current
            // directory. When the file is missing, a first profile named "Profile 1" is written
            // and its id string is returned in newProfile.
            if ( File.Exists("ProfileData.xml") == false )
            {
                string newProfile = Helpers.WriteProfileXml("Profile 1");

                bool isKeyboardConnect = false;
                // A keyboard is initialised only when neither keyboard object exists yet; otherwise
                // one must answer. If none is found, no lighting is saved and the registry is not
                // written.
                if ( FusionController.myIteKeyBoard == null &&
                     FusionController.myIoneKeyBoard == null )
                {
                    if ( FusionController.InitKeyboard() == true )
                    {
                        isKeyboardConnect = true;
                    }
                }
                else
                {
                    isKeyboardConnect = FusionController.ExistIteOrIoneKeyboard();
                }

                if ( isKeyboardConnect == true )
                {
                    // With a light bar, keyboard and light-bar settings are read separately and
                    // saved as paired strings joined by "|", keyboard value first; for example,
                    // effect type "3" and light-bar type 2 give "3|2".
                    if ( FusionController.ExistLightBar() )
                    {
                        // EXT keyboards are refreshed through the zone-RGB reader and report their
                        // effect in myLightTypeZoneRgb; other keyboards use GetLightEffect and
                        // GetLightType. The refresh calls come before the reads below.
                        if ( FusionController.myYE == FusionController.YEKeyboard.EXT )
                        {
                            FusionLightService.GetLightEffectZoneRgb();
                        }
                        else
                        {
                            FusionLightService.GetLightEffect();
                        }

                        string effectType = "1";
                        if ( FusionController.myYE == FusionController.YEKeyboard.EXT )
                        {
                            effectType = ( (int)FusionLightService.myLightTypeZoneRgb ).ToString();
                        }
                        else
                        {
                            effectType = FusionLightService.GetLightType().ToString();
                        }

                        int keyboardColor = FusionLightService.GetLightColor();
                        // Integer division followed by multiplication rounds the brightness down
                        // to a multiple of ten; for example, 47 becomes 40 and 9 becomes 0.
                        int keyboardBrightness = ( FusionLightService.GetFusionBrightness() / 10 ) * 10;
                        int keyboardSpeed = FusionLightService.GetFusionSpeed();
                        int keyboardDirection = FusionLightService.myIteDirection;

                        // The light-bar effect is read before the light-bar getters below.
                        FusionLightService.GetLightBarEffect();

                        int lightBarType = 1;
                        if ( FusionController.myYE == FusionController.YEKeyboard.EXT )
                        {
                            lightBarType = (int)FusionLightService.myLightbarTypeZoneRgb;
                        }
                        else
                        {
                            lightBarType = FusionLightService.GetLightbarType();
                        }

                        int lightBarColor = FusionLightService.GetLightbarColor();
                        int lightBarBrightness = FusionLightService.GetLightbarBrightness();
                        int lightBarSpeed = FusionLightService.GetLightbarSpeed();
                        int lightBarDirection = FusionLightService.GetLightbarDirection();

                        // Zone colours are filled only for an EXT keyboard in CUSTOMER_MODE; every
                        // other case saves an empty string.
                        string zoneColors = string.Empty;
                        if ( FusionController.myYE == FusionController.YEKeyboard.EXT )
                        {
                            if ( FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.CUSTOMER_MODE )
                            {
                                zoneColors = Helpers.GetZoneRgbColorsSettingGen2();
                            }

                        }
                        else
                        {
                            if ( FusionLightService.myLightType == FusionLightEffect.LIGHTEFFECTKB_CUSTOMER_MODE_ONEZONE )
                            {
                            }
                        }

                        // The paired strings, the zone colours and the new profile's numeric id
                        // are saved together. Convert.ToInt32 throws FormatException if the id
                        // returned by WriteProfileXml is not numeric.
                        if ( FusionController.myYE == FusionController.YEKeyboard.EXT )
                        {
                            Helpers.saveCurrentProfileLightEffect_ZoneRgbLightbar(effectType + "|" + lightBarType.ToString(),
                                                keyboardColor.ToString() + "|" + lightBarColor.ToString(),
                                                keyboardBrightness.ToString() + "|" + lightBarBrightness.ToString(),
                                                keyboardSpeed.ToString() + "|" + lightBarSpeed.ToString(),
                                                keyboardDirection.ToString() + "|" + lightBarDirection.ToString(),
                                                zoneColors,
                                                Convert.ToInt32(newProfile));
                        }
                        else
                        {
                            Helpers.saveCurrentProfileLightEffect_ZoneRgbLightbar(effectType + "|" + lightBarType.ToString(),
                                                keyboardColor.ToString() + "|" + lightBarColor.ToString(),
                                                keyboardBrightness.ToString() + "|" + lightBarBrightness.ToString(),
                                                keyboardSpeed.ToString() + "|" + lightBarSpeed.ToString(),
                                                keyboardDirection.ToString() + "|" + lightBarDirection.ToString(),
                                                zoneColors,
                                                Convert.ToInt32(newProfile));
                        }

                        //write registry CurrentProfile = new profile ID
                        RgbHelper.writeCurrentProfile2Registry(newProfile);
                    }
                    else
                    {

                        // Without a light bar only keyboard settings are stored, and an EXT
                        // keyboard skips the effect refresh and saves effect type "1".
                        if ( FusionController.myYE != FusionController.YEKeyboard.EXT )
                        {
                            FusionLightService.GetLightEffect();
                        }

                        string effectType = "1";
                        if ( FusionController.myYE == FusionController.YEKeyboard.EXT )
                        {
                            effectType = "1";
                        }
                        else
                        {
                            effectType = FusionLightService.GetLightType().ToString();
                        }

                        int keyboardColor = FusionLightService.GetLightColor();
                        int keyboardBrightness = ( FusionLightService.GetFusionBrightness() / 10 ) * 10;
                        int keyboardSpeed = FusionLightService.GetFusionSpeed();
                        int keyboardDirection = FusionLightService.myIteDirection;

#pragma warning disable 0219 // variable is assigned but its value is never used
                        string zoneColors = string.Empty;
#pragma warning restore 0219
                        if ( FusionController.myYE == FusionController.YEKeyboard.EXT )
                        {
                            if ( FusionLightService.myLightTypeZoneRgb == FusionLightEffectZoneRgb.CUSTOMER_MODE )
                            {
                            }

                        }
                        else
                        {
                            if ( FusionLightService.myLightType == FusionLightEffect.LIGHTEFFECTKB_CUSTOMER_MODE_ONEZONE )
                            {
                            }
                        }

                        if ( FusionController.myYE == FusionController.YEKeyboard.EXT )
                        {
                            // For EXT keyboards the saver is picked by device identity. The fixed
                            // vendor and product id pair, compared after ToUpper so case does not
                            // matter, uses saveCurrentProfileLightEffectZoneRgb, and any other
                            // device uses the _G1_Brightness variant. Brightness, speed and
                            // direction are cast to byte, which in the default unchecked context
                            // keeps only the low eight bits of values above 255.
                            string productID = FusionController.GetDeviceId();
                            string vendorID = FusionController.GetVendorId();
                            if ( vendorID.ToUpper() == "0414" && productID.ToUpper() == "7A41" )
                            {
                                Helpers.saveCurrentProfileLightEffectZoneRgb(effectType,
                                                    keyboardColor,
                                                    (byte)keyboardBrightness,
                                                    (byte)keyboardSpeed,
                                                    (byte)keyboardDirection,
                                                    Convert.ToInt32(newProfile));
                            }
                            else//G1
                            {
                                Helpers.saveCurrentProfileLightEffectZoneRgb_G1_Brightness(effectType,
                                                    keyboardColor,
                                                    (byte)keyboardBrightness,
                                                    (byte)keyboardSpeed,
                                                    (byte)keyboardDirection,
                                                    Convert.ToInt32(newProfile));
                            }
                        }
                        else
                        {
                            // Other keyboards use the light-bar saver with single, unpaired values
                            // and no zone colours.
                            Helpers.saveCurrentProfileLightEffect_ZoneRgbLightbar(effectType,
                                                keyboardColor.ToString(),
                                                keyboardBrightness.ToString(),
                                                keyboardSpeed.ToString(),
                                                keyboardDirection.ToString(),
                                                string.Empty,
                                                Convert.ToInt32(newProfile));
                        }

                        //write registry CurrentProfile = new profile ID
                        RgbHelper.writeCurrentProfile2Registry(newProfile);
                    }
                }

            }
#endregion


            // Sets up the profile data and returns the cap selector; FusionController._Profiles is
            // read only after this call.
            totalProfiles = Helpers.setupProfileData();

            // The first profile gets CanSee 0 and every later one 1.
            var i = 0;
            if ( FusionController._Profiles.Count > 0 )
            {
                foreach ( var items in FusionController._Profiles )
                {

                    if ( i == 0 )
                        _profileGroup.Add(new ProfileData() { Name = items.Title, ProfileId = items.Id, CanSee = 0 });
                    else
                        _profileGroup.Add(new ProfileData() { Name = items.Title, ProfileId = items.Id, CanSee = 1 });
                    i++;
                }
            }


            if ( _profileGroup.Count > 0 )
            {

                // The selection is the position of the registry's current-profile id. An empty id
                // gives -1, while an id that matches no entry leaves _profileIndex at its previous
                // value, which is 0 for a new instance.
                string idReg = RgbHelper.readCurrentProfileOfRegistry();
                if ( idReg == String.Empty )
                {
                    _profileIndex = -1;
                }
                else
                {
                    int idx = 0;
                    foreach ( var items in _profileGroup )
                    {
                        if ( items.ProfileId == idReg )
                        {
                            _profileIndex = idx;
                            break;
                        }
                        idx++;
                    }
                }


                // The add entry is appended only while the list is below the cap, so it is last.
                // With a cap of 10, three profiles give a list of four entries, and ten profiles
                // leave no add entry. Its name is rgbTitles[16] when rgbTitles has any entries,
                // otherwise "Add +".
                if ( totalProfiles == 10 )
                {
                    if ( _profileGroup.Count < 10 )
                    {
                        if ( FusionService.rgbTitles.Count > 0 )
                        {
                            _profileGroup.Add(new ProfileData { Name = FusionService.rgbTitles[16], ProfileId = "add", CanSee = 0 });
                        }
                        else
                        {
                            _profileGroup.Add(new ProfileData { Name = "Add +", ProfileId = "add", CanSee = 0 });
                        }
                    }
                }
                else
                {
                    if ( _profileGroup.Count < 5 )
                    {
                        if ( FusionService.rgbTitles.Count > 0 )
                        {
                            _profileGroup.Add(new ProfileData { Name = FusionService.rgbTitles[16], ProfileId = "add", CanSee = 0 });
                        }
                        else
                        {
                            _profileGroup.Add(new ProfileData { Name = "Add +", ProfileId = "add", CanSee = 0 });
                        }
                    }
                }

            }
            else
            {

                // With no profiles the list holds only the add entry and nothing is selected.
                if ( FusionService.rgbTitles.Count > 0 )
                {
                    _profileGroup.Add(new ProfileData { Name = FusionService.rgbTitles[16], ProfileId = "add", CanSee = 0 });
                }
                else
                {
                    _profileGroup.Add(new ProfileData { Name = "Add +", ProfileId = "add", CanSee = 0 });
                }

                _profileIndex = -1;
            }

            // From here on, aggregator broadcasts reach OnMessageReceived; this class never
            // removes the handler.
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
            // Opacity starts at 1 and is announced so that a bound view picks it up.
            _opacity = 1;
            OnPropertyChange("ProfileOpacity");


            // Message 5 recomputes this index from the registry id against the current list and
            // restores it.
            indexBeforeCancel = _profileIndex;
        }

        /// <summary>
        /// Index derived from the registry's current-profile id, recomputed on message 5 and used
        /// there to restore the selection.
        /// </summary>
        private int indexBeforeCancel;

        private void OnMessageReceived(String message, String data, String data2)
        {
            // Dispatches on the numeric message id; Convert.ToInt32 throws FormatException for
            // non-numeric text, and data and data2 are not read.
            int newMessage = Convert.ToInt32(message);
   
            //Advanced Mode enable
            if ( newMessage == 5 )
            {
                _advancedFormatProfile = Visibility.Visible;
                OnPropertyChange("AdvancedFormatProfile");

                //recover previous profile
                string idReg = RgbHelper.readCurrentProfileOfRegistry();
                indexBeforeCancel = -1;
                // Searches the list for the registry id; with no match or an empty id the
                // selection becomes -1. Writing the field bypasses changeProfileType, so restoring
                // the selection broadcasts no profile change.
                for ( int idx = 0; idx < _profileGroup.Count; idx++ )
                {
                    if ( _profileGroup[idx].ProfileId == idReg )
                    {
                        indexBeforeCancel = idx;
                        break;
                    }
                }
                _profileIndex = indexBeforeCancel;
                OnPropertyChange("ProfileIndex");


            }

            //Advanced Mode disable
            if ( newMessage == 0 )
            {
                _advancedFormatProfile = Visibility.Collapsed;
                OnPropertyChange("AdvancedFormatProfile");
            }

            if ( newMessage == 6 )//keyboard connect
            {

                System.Console.WriteLine("------------ profile view model --------");

                _advancedFormatProfile = Visibility.Visible;
                OnPropertyChange("AdvancedFormatProfile");

                _profileGroup.Clear();

                // Rebuilds from freshly set-up profile data. The return value of setupProfileData
                // is ignored here, so the cap still uses totalProfiles from the constructor.
                Helpers.setupProfileData();
                var i = 0;
                if ( FusionController._Profiles.Count > 0 )
                {
                    foreach ( var items in FusionController._Profiles )
                    {
                        if ( i == 0 )
                            _profileGroup.Add(new ProfileData() { Name = items.Title, ProfileId = items.Id, CanSee = 0 });
                        else
                            _profileGroup.Add(new ProfileData() { Name = items.Title, ProfileId = items.Id, CanSee = 1 });
                        i++;
                    }
                }

                // bShowCorrect records that the list is full with no add entry. The choice after
                // the branches overrides the assignments inside them: with an add entry, the last
                // real profile at Count-2 is selected, so three profiles plus add give index 2. A
                // full list of ten selects index 9, and no profiles give Count 1 and index -1.
                bool bShowCorrect = false;
                if ( totalProfiles == 10 )
                {
                    if ( _profileGroup.Count < 10 )
                    {
                        if ( FusionService.rgbTitles.Count > 0 )
                        {
                            _profileGroup.Add(new ProfileData { Name = FusionService.rgbTitles[16], ProfileId = "add", CanSee = 0 });
                        }
                        else
                        {
                            _profileGroup.Add(new ProfileData { Name = "Add +", ProfileId = "add", CanSee = 0 });
                        }
                        _profileIndex = _profileGroup.Count - 2;
                    }
                    else
                        bShowCorrect = true;
                }
                else
                {
                    if ( _profileGroup.Count < 5 )
                    {
                        if ( FusionService.rgbTitles.Count > 0 )
                        {
                            _profileGroup.Add(new ProfileData { Name = FusionService.rgbTitles[16], ProfileId = "add", CanSee = 0 });
                        }
                        else
                        {
                            _profileGroup.Add(new ProfileData { Name = "Add +", ProfileId = "add", CanSee = 0 });
                        }
                        _profileIndex = _profileGroup.Count - 2;
                    }
                    else
                        bShowCorrect = true;
                }

                if ( bShowCorrect == true )
                    _profileIndex = _profileGroup.Count - 1;
                else
                    _profileIndex = _profileGroup.Count - 2;

                OnPropertyChange("ProfileIndex");

            }

            // Disconnect rebuilds differently from connect: every real profile gets CanSee 1, the
            // cap is five whatever totalProfiles holds, and the add entry is always named "Add +".
            // The selection comes from the registry id as in the constructor.
            if ( newMessage == 7 )//keyboard disconnect
            {
                _advancedFormatProfile = Visibility.Visible;
                OnPropertyChange("AdvancedFormatProfile");

                _profileGroup.Clear();

                Helpers.setupProfileData();
                if ( FusionController._Profiles.Count > 0 )
                {
                    foreach ( var items in FusionController._Profiles )
                    {
                        _profileGroup.Add(new ProfileData() { Name = items.Title, ProfileId = items.Id, CanSee = 1 });
                    }
                }

                if ( _profileGroup.Count > 0 )
                {
                    string idReg = RgbHelper.readCurrentProfileOfRegistry();
                    if ( idReg == String.Empty )
                    {
                        _profileIndex = -1;
                    }
                    else
                    {
                        int idx = 0;
                        foreach ( var items in _profileGroup )
                        {
                            if ( items.ProfileId == idReg )
                            {
                                _profileIndex = idx;
                                break;
                            }
                            idx++;
                        }
                    }

                    if ( _profileGroup.Count < 5 )
                    {
                        _profileGroup.Add(new ProfileData { Name = "Add +", ProfileId = "add", CanSee = 0 });
                    }
                }
                else
                {
                    _profileGroup.Add(new ProfileData { Name = "Add +", ProfileId = "add", CanSee = 0 });
                    _profileIndex = -1;
                }

                OnPropertyChange("ProfileIndex");
            }

            if ( newMessage == (int)FusionEventMessage.ProfileCloseAllExpander )
            {
                // iIndex saves the selection before the rebuild so it can be put back afterwards,
                // even over the -1 set for an empty list.
                int iIndex = _profileIndex;
                int i = 0;
                // Only a list of at most 10 entries is rebuilt, and the profiles are not set up
                // again, so FusionController._Profiles is used as it stands.
                if ( _profileGroup.Count <= 10 )//no add
                {

                    _profileGroup.Clear();

                    if ( FusionController._Profiles.Count > 0 )
                    {
                        foreach ( var items in FusionController._Profiles )
                        {
                            if ( i == 0 )
                                _profileGroup.Add(new ProfileData() { Name = items.Title, ProfileId = items.Id, CanSee = 0 });
                            else
                                _profileGroup.Add(new ProfileData() { Name = items.Title, ProfileId = items.Id, CanSee = 1 });
                            i++;
                        }

                    }

                    if ( _profileGroup.Count > 0 )
                    {
                        if ( totalProfiles == 10 )
                        {
                            if ( _profileGroup.Count < 10 )
                            {
                                if ( FusionService.rgbTitles.Count > 0 )
                                {
                                    _profileGroup.Add(new ProfileData { Name = FusionService.rgbTitles[16], ProfileId = "add", CanSee = 0 });
                                }
                                else
                                {
                                    _profileGroup.Add(new ProfileData { Name = "Add +", ProfileId = "add", CanSee = 0 });
                                }
                            }
                        }
                        else
                        {
                            if ( _profileGroup.Count < 5 )
                            {
                                if ( FusionService.rgbTitles.Count > 0 )
                                {
                                    _profileGroup.Add(new ProfileData { Name = FusionService.rgbTitles[16], ProfileId = "add", CanSee = 0 });
                                }
                                else
                                {
                                    _profileGroup.Add(new ProfileData { Name = "Add +", ProfileId = "add", CanSee = 0 });
                                }
                            }
                        }

                        
                    }
                    else
                    {

                        if ( FusionService.rgbTitles.Count > 0 )
                        {
                            _profileGroup.Add(new ProfileData { Name = FusionService.rgbTitles[16], ProfileId = "add", CanSee = 0 });
                        }
                        else
                        {
                            _profileGroup.Add(new ProfileData { Name = "Add +", ProfileId = "add", CanSee = 0 });
                        }
                        

                        _profileIndex = -1;
                    }

                    System.Console.WriteLine("-------- profile index----", _profileIndex.ToString());
                    // The saved position is restored by number, not by profile id, and writing the
                    // field bypasses changeProfileType.
                    _profileIndex = iIndex;
                    OnPropertyChange("ProfileIndex");

                }
            }
        }

        /// <summary>
        /// Acts on the entry at _profileIndex: the add entry announces that a new profile should be
        /// created, and any other entry becomes the current profile. A negative index, or one at or
        /// past the end of the list, does nothing.
        /// </summary>
        private void changeProfileType()
        {
            System.Console.WriteLine("Change Profile Index");
            if ( _profileIndex <= -1 )
            {
                //don't action
            }
            else
            {
                int i = 0;
                foreach ( var items in _profileGroup )
                {
                    if ( i == _profileIndex )
                    {
                        if ( items.ProfileId == "add" )
                        {
                            // The new name is "Profile N", where N is the list's Count; because
                            // the add entry is last, N is one more than the number of real
                            // profiles, so three profiles plus add give "Profile 4". For a Count
                            // above 10, myProfileName keeps its previous value.
                            if ( _profileGroup.Count == 1 )
                            {
                                FusionService.myProfileName = "Profile 1";
                            }
                            else if ( _profileGroup.Count == 2 )
                            {
                                FusionService.myProfileName = "Profile 2";
                            }
                            else if ( _profileGroup.Count == 3 )
                            {
                                FusionService.myProfileName = "Profile 3";
                            }
                            else if ( _profileGroup.Count == 4 )
                            {
                                FusionService.myProfileName = "Profile 4";
                            }
                            else if ( _profileGroup.Count == 5 )
                            {
                                FusionService.myProfileName = "Profile 5";
                            }
                            else if ( _profileGroup.Count == 6 )
                            {
                                FusionService.myProfileName = "Profile 6";
                            }
                            else if ( _profileGroup.Count == 7 )
                            {
                                FusionService.myProfileName = "Profile 7";
                            }
                            else if ( _profileGroup.Count == 8 )
                            {
                                FusionService.myProfileName = "Profile 8";
                            }
                            else if ( _profileGroup.Count == 9 )
                            {
                                FusionService.myProfileName = "Profile 9";
                            }
                            else if ( _profileGroup.Count == 10 )
                            {
                                FusionService.myProfileName = "Profile 10";
                            }

                            // profileChange is cleared before ProfileAddProfile is broadcast, so
                            // the shared flag is empty when receivers get the message.
                            FusionService.profileChange = string.Empty;
                            Console.WriteLine("Profile Name : " + FusionService.myProfileName);
                            FusionEventAggregator.BroadCast(((int)FusionEventMessage.ProfileAddProfile).ToString(), null, null);
                        }
                        else
                        {
                            // The chosen id is written to the registry and profileChange set to
                            // "changeUI" before ProfileChangeProfile is broadcast, so both are in
                            // place when the broadcast goes out.
                            RgbHelper.writeCurrentProfile2Registry(items.ProfileId);
                            FusionService.profileChange = "changeUI";
                            FusionEventAggregator.BroadCast(((int)FusionEventMessage.ProfileChangeProfile).ToString(), null, null);
                        }
                        break;
                    }
                    i++;
                }
            }
        }

        public RelayCommand<string> DeleteCommand { get; private set; }


        //delete profile
        public void SetDelete(string myMsg)
        {
            // Deletes the profile whose id is myMsg, then rebuilds the list and selection the same
            // way the constructor does.
            System.Console.WriteLine("Command parameter : " + myMsg);
            string deleteProfileID = String.Empty;
            deleteProfileID = myMsg;
            // Id "1" is refused, so that profile is never deleted through this method.
            if ( deleteProfileID == "1" ) return;

            // The XML entry is removed and the profile data set up again before the list is
            // cleared and rebuilt from FusionController._Profiles.
            Helpers.DeleteProfileXml(deleteProfileID);
            Helpers.setupProfileData();

            _profileGroup.Clear();

            bool isCurrentProfile = false;

            // When the deleted profile was current, the registry is pointed at the id from
            // setupProfileData_GetLastSelected_Id, and isCurrentProfile makes the broadcast below
            // request a UI change.
            if ( RgbHelper.readCurrentProfileOfRegistry() == deleteProfileID )
            {
                RgbHelper.writeCurrentProfile2Registry(Helpers.setupProfileData_GetLastSelected_Id());
                isCurrentProfile = true;
            }

            //close drop down when delete profile
            _isDropdownOpen = false;
            OnPropertyChange("IsDropdownOpen");


            var i = 0;
            if ( FusionController._Profiles.Count > 0 )
            {
                foreach ( var items in FusionController._Profiles )
                {
                    if ( i == 0 )
                        _profileGroup.Add(new ProfileData() { Name = items.Title, ProfileId = items.Id, CanSee = 0 });
                    else
                        _profileGroup.Add(new ProfileData() { Name = items.Title, ProfileId = items.Id, CanSee = 1 });
                    i++;
                }
            }

            // The rebuild from here matches the constructor, including the cap from totalProfiles.
            // The registry lookup sees the replacement id when the current profile was deleted.
            if ( _profileGroup.Count > 0 )
            {

                string idReg = RgbHelper.readCurrentProfileOfRegistry();
                if ( idReg == String.Empty )
                {
                    _profileIndex = -1;
                }
                else
                {
                    int idx = 0;
                    foreach ( var items in _profileGroup )
                    {
                        if ( items.ProfileId == idReg )
                        {
                            _profileIndex = idx;
                            break;
                        }
                        idx++;
                    }
                }


                if ( totalProfiles == 10 )
                {
                    if ( _profileGroup.Count < 10 )
                    {
                        if ( FusionService.rgbTitles.Count > 0 )
                        {
                            _profileGroup.Add(new ProfileData { Name = FusionService.rgbTitles[16], ProfileId = "add", CanSee = 0 });
                        }
                        else
                        {
                            _profileGroup.Add(new ProfileData { Name = "Add +", ProfileId = "add", CanSee = 0 });
                        }
                    }
                }
                else
                {
                    if ( _profileGroup.Count < 5 )
                    {
                        if ( FusionService.rgbTitles.Count > 0 )
                        {
                            _profileGroup.Add(new ProfileData { Name = FusionService.rgbTitles[16], ProfileId = "add", CanSee = 0 });
                        }
                        else
                        {
                            _profileGroup.Add(new ProfileData { Name = "Add +", ProfileId = "add", CanSee = 0 });
                        }
                    }
                }
            }
            else
            {
                if ( FusionService.rgbTitles.Count > 0 )
                {
                    _profileGroup.Add(new ProfileData { Name = FusionService.rgbTitles[16], ProfileId = "add", CanSee = 0 });
                }
                else
                {
                    _profileGroup.Add(new ProfileData { Name = "Add +", ProfileId = "add", CanSee = 0 });
                }

                _profileIndex = -1;
            }

            System.Console.WriteLine("-------- profile index----", _profileIndex.ToString());

            OnPropertyChange("ProfileIndex");

            // ProfileChangeProfile is broadcast after every delete that gets past the id "1"
            // check; profileChange is "changeUI" only when the deleted profile was the current
            // one.
            if ( isCurrentProfile )
            {
                FusionService.profileChange = "changeUI";
            }
            else
            {
                FusionService.profileChange = string.Empty;
            }
            FusionEventAggregator.BroadCast(((int)FusionEventMessage.ProfileChangeProfile).ToString(), null, null);

        }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; the name passed has to match a
        /// property name for bindings to refresh.
        /// </summary>
        public void OnPropertyChange(string propertyName)
        {
            if ( PropertyChanged != null )
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
