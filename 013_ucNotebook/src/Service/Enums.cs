namespace ucNotebook.Service
{
    /// <summary>
    /// What the profile editor is doing with the profile it shows.
    /// </summary>
    public enum ProfileMode
    {
        Add,
        Edit,
        New,
        Import,
        Export
    }

    // Message codes sent as decimal text through FusionEventAggregator (see Global/Enums.cs).

    /// <summary>
    /// Between the keyboard-tool and macro combo boxes and their pages. The keyboard-tool view
    /// models read the selections as 37, 40 and 41 and send 38 when a macro is to be picked.
    /// </summary>
    public enum CmdChecker
    {
        addHotkey = 1200,
        changelanguage,
        changeMacroLanguage,
        addActionItem,
        addDelaytime,
        switchSelection = 37,
        changeMacroList = 38,
        switchMacroSelection = 40,
        switchSCKeySelection = 41
    }

    /// <summary>
    /// Sent by KeyboardTool once the localised key titles are in FusionService.kbtoolTitles; the
    /// combo boxes reload their lists on it, which they read as CmdChecker.changelanguage.
    /// </summary>
    public enum FusionEvent
    {
        FUSION_KEYBOARD_MULTI_LANG_SET = CmdChecker.changelanguage
    }

    public enum DialogType
    {
        Macro_Set = 1300,
        Macro_RefreshSmallTen,
        Macro_Starting,
        Macro_DisableWaving,
        Macro_EnableWaving,
        Macro_Apply,
        Kb_EditPlan,
        Kb_ImportProfile,
        ProfileRename,
        ChooseRGBMode,
        ProfileExport
    }

    /// <summary>
    /// Between the lighting profile list and its editors.
    /// </summary>
    public enum FusionEventMessage
    {
        ProfileChangeProfile = 900,
        ProfileCloseAllExpander,
        ProfileAddProfile
    }

    /// <summary>
    /// CPU and memory load as the dashboard shows them, in percent as text.
    /// </summary>
    public static class GPULOADDATA
    {
        public static string CPULOAD = string.Empty;
        public static string MEMORYLOAD = string.Empty;
    }

    public static partial class FusionService
    {
        public enum ENUM_TAG
        {
            ZONE_RGB_CONFIG = 1400,
            CUSTOMIZE_UPDATE_SET
        }

        public enum FusionServiceFunction
        {
            RgbViewModel_InitLightbar = 1450,
            RgbViewModel_EditProfileName,
            RgbViewModel_ImportProfile,
            RgbViewModel_ImportProfileCancel,
            RgbViewModel_ExportProfile,
            RgbViewModel_ExportProfileLightType,
            RgbViewModel_ProfileUpdateSync,
            RgbViewModel_UpdateEditProfile,
            RgbViewModel_UpdateAddProfile,
            Synchronization_ModeColor,
            Synchronization_LightbarEffectChange,
            Synchronization_GetBrightness,
            ViewModelLoadData_Finish
        }

        public enum RgbMessage
        {
            MSG_SYNC_ENTER_RGB = 1500,
            MSG_SYNC_EXIT_RESTORE_RGB,
            MSG_SYNC_ENTER_SHOW_INFO,
            MSG_SELECT_RGB_TYPE,
            MSG_SET_SPEED,
            MSG_SET_BRIGHTNESS,
            MSG_READ_RESTORE,
            MSG_WRITE_RESTORE,
            MSG_TRANSFER_BACKLIGHT_TYPE,
            MSG_UNZONE_RGB_TO_GENERAL,
            MSG_RGB_TO_GENERAL,
            MSG_UI_TO_LIGHTBAR,
            MSG_SYNC_ENTER_RGB_LIGHTBAR,
            MSG_SYNC_EXIT_RESTORE_LIGHTBAR,
            MSG_SELECT_RGB_TYPE_LIGHTBAR
        }
    }

    public static partial class FusionEventAggregator
    {
        public enum FUSION_EVENTS
        {
            CHANGE_LIGHTBAR_EFFECT_PERIPHERALS = 1600,
            CHANGE_LIGHTBAR_DIR_PERIPHERALS,
            LIGHTBAR_COLOR_PERIPHERALS,
            LIGHTBAR_SYNCH_PERIPHERALS,
            PERIPHERALS_LED,
            RESET_COLOR_PERIPHERALS
        }
    }
}
