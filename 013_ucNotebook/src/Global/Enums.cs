/*
 * Declares the number codes the notebook pages share: fan modes and keyboard zones stored or sent
 * as numbers, and message codes passed between view models as text. Most message sets give a value
 * only to their first member and let the rest count up by one, so the order of members fixes each
 * code. The sets' ranges, 100 to 1012, do not overlap as they stand. MyFunValue and RgbStaticClass
 * hold their codes inside static classes.
 */
namespace ucNotebook.Global
{
    /// <summary>
    /// Fan modes of the fan page. The numbers are the codes stored under FanMode in the registry.
    /// </summary>
    public enum FanMode
    {
        /// <summary>
        /// No mode is 0, which is the default of an unset FanMode, so a default or cast 0 matches
        /// none of the named modes.
        /// </summary>
        Game = 1,
        Eco = 2,
        Normal = 3,
        Turbo = 4,
        Fixed = 5,
        Dynamic = 6
    }

    /// <summary>
    /// Keyboard zones as FusionLightService numbers them (1 to 3).
    /// </summary>
    public enum ZoneRgb
    {
        Left = 1,
        Center = 2,
        Right = 3,
        Customize = 4
    }

    /// <summary>
    /// Uses ZoneRgb's numbers for the three zones but has no Customize, so a zone converts between
    /// the two enums by its number.
    /// </summary>
    public enum ZoneRgbColor
    {
        Left = 1,
        Center = 2,
        Right = 3
    }

    /// <summary>
    /// The AI lighting type the General page sends: 0 wave, 1 static white, 2 the saved effect.
    /// </summary>
    public enum AiTypeValue
    {
        FLASH = 0,
        NORMAL = 1,
        QUIET = 2
    }

    /// <summary>
    /// Indexes into FusionService.rgbTitles, in the order RgbPage fills it.
    /// </summary>
    public enum KbLightTitleIndex
    {
        /// <summary>
        /// The values are fixed positions with gaps, not a count, so each one must keep matching
        /// where its title is placed.
        /// </summary>
        lighting_breathing = 1,
        lighting_rainbow = 2,
        lighting_cycle = 8,
        Standard_static = 22,
        rgbZone_wave = 23
    }

    public enum KbLightType
    {
        FusionLightbarSync100 = 100
    }

    // Message codes sent as decimal text through FusionEventAggregator. Every view model that
    // listens gets every broadcast, so each set keeps its own range of numbers.

    public enum MessageUi
    {
        /// <summary>
        /// Only the first code is given, so the rest follow as 101 to 114. A member inserted above
        /// Lightbar_LightType_Change shifts every later code, and any sender or handler still using
        /// the old number would then act on the wrong message.
        /// </summary>
        Set_Light_Bar_Color_Change = 100,
        Lightbar_Effect_Change,
        Set_Light_Bar_Effect,
        Save_Profile_Done,
        Save_Profile_01,
        Save_Profile_02,
        Save_Profile_03,
        Save_Profile_04,
        Change_Profile_Set_Effect,
        SynchLightbar,
        Set_Profile_Name,
        Close_Profile,
        Ui_Culture_Changed,
        Set_Keyboard_Lightbar_Effect_Change,
        Lightbar_LightType_Change
    }

    public enum ReceivedEvent
    {
        /// <summary>
        /// Codes run from 200 to 217 in order. For example, ProfileChange is 210 and
        /// ListViewRefreshUi is 217.
        /// </summary>
        ListViewColorPick = 200,
        ProfileChangeLoad,
        CheckBoxLightBarKeyboard,
        ListViewNotebookLightBarBrightness,
        ListViewNotebookLightBarSpeed,
        NoebookLightBarInit,
        ListViewEditProfileName,
        ListBoxParseLightBar,
        ListViewEditProfileParseUi,
        ListViewProfileOk,
        ProfileChange,
        ListViewSynchToKb,
        KeyBoardType,
        ListViewProfileChangeText,
        ListBoxProfileChange,
        ListViewProfileChangeLoad,
        ListViewProfileChangeRestore,
        ListViewRefreshUi
    }

    public enum MessengeEvent
    {
        /// <summary>
        /// Codes run from 300 to 315. ProfileChange here is 305, not the 210 of
        /// ReceivedEvent.ProfileChange.
        /// </summary>
        UpdateProfielTypeGenTheme_Return = 300,
        UpdateLightbarBrightness,
        InitLightbarStatus,
        SwitchLightbarUi,
        EditProfile,
        ProfileChange,
        ImportExport,
        ProfileFromMainPage,
        ProfileFromTray,
        ProfileKbLightbar,
        MainUiInitGetControl,
        UpdateProfileName,
        UpdateProfileName_Add,
        UpdateProfielTypeGenTheme_NewProfile,
        CancelEditProfileName,
        SetKbLightbarStatus
    }

    public enum IportChange
    {
        /// <summary>
        /// Codes run from 400 to 416, and profileChange is 412. The same word names a different
        /// code in each set, so a handler must compare against the set its sender used.
        /// </summary>
        replaceCurrentRegistry = 400,
        SyntchFromlightbarToKb,
        changeKbIndexToLightbarIndex,
        kbBrightness,
        synchColorToZoneRgb,
        editProfile,
        profileImport,
        profileExport,
        profileDefaultInit,
        profilePowerSaving,
        syntchFromKbtoZoneRgbLightbar,
        UpdateGenralUi,
        profileChange,
        profileAdd,
        profileNewDefault,
        changeStatus,
        otherUipdate
    }

    /// <summary>
    /// Constants rather than an enum: the view model sends them with ToString(), which must give
    /// the number its handler parses.
    /// </summary>
    public static class MyFunValue
    {
        /// <summary>
        /// These are explicit values from 500 to 514, each one more than the last. A new constant
        /// would take 515, which keeps it below 600.
        /// </summary>
        public const int MY_ACTION_STATIC_COLOR_LIGHTBAR = 500;
        public const int FunLightBar = 501;
        public const int FunZoneRgb = 502;
        public const int ProfileDone = 503;
        public const int ProfileFocus = 504;
        public const int ProfileImport = 505;
        public const int ProfileExport = 506;
        public const int ProfileNew = 507;
        public const int ProfileAdd = 508;
        public const int MY_ACTION_LIGHTBAR_TYPE = 509;
        public const int MAIN_2_BRIGHT_TYPE = 510;
        public const int ProfileReset = 511;
        public const int ProfileChange = 512;
        public const int ProfileCancel = 513;
        public const int AITitleRefresh = 514;
    }

    public enum MessageType
    {
        /// <summary>
        /// Codes run from 600 to 609.
        /// </summary>
        MsgType_GetLightbarTypeOption = 600,
        MsgType_EditModeForProfile,
        MsgType_EditModeForProfileOk,
        MsgType_EditModeForProfileSwitch,
        MsgType_ProfileNewName,
        MsgType_ProfileAdd,
        MsgType_LightbarTypeOption,
        MsgType_EditModeForProfileRename,
        MsgType_ProfileNewNameOk,
        MsgType_EditModeForProfileCancel
    }

    public enum EventMessageType
    {
        /// <summary>
        /// Codes run from 700 to 707.
        /// </summary>
        SetLightbarStatus = 700,
        SetKbUnsynch,
        GetLightbarStatus,
        GetCurrentProfileName,
        SetLightbarUnsynch,
        UpdateVgUi,
        ResetRgb,
        UpdateLightbarZonergbLightLedSpeedOrBrightNess
    }

    public enum CPUOPFusionDashboardMessages
    {
        /// <summary>
        /// Codes run from 800 to 806. That leaves 807 to 849 free before the Home set's 850.
        /// </summary>
        MSG_SET_RGB_MODE = 800,
        MSG_SET_SYNCH_LOGO,
        MSG_SET_LIGHT_MODE,
        MSG_SET_RGB_COLOR,
        MSG_SET_PERSIST_KEY,
        MSG_SET_AI_CUSTOM_LIGHT,
        TEST_LIGHT
    }

    public enum CPUOPFusionHomeMessages
    {
        MSG_SET_LED_MAIN_COLOR = 850
    }

    public enum CPUOPFusionSettingMessages
    {
        MSG_CHECKBOX_ZONERGB_2KB = 870
    }

    public static class RgbStaticClass
    {
        public enum FusionEventAction
        {
            /// <summary>
            /// Codes run from 1000 to 1012. The enum is nested, so callers name it
            /// RgbStaticClass.FusionEventAction.
            /// </summary>
            ExistLightbar = 1000,
            LightbarOnly,
            ReadReg,
            UpdateLightbar,
            UpdateProfile,
            AddProfile,
            DefaultProfile,
            ImportProfile,
            appTitleAdvanced,
            appTitleEditProfile,
            windowFocus,
            windowFocusAdd,
            windowFocusImport
        }
    }
}
