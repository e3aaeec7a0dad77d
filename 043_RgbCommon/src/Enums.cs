namespace RgbCommon
{
    /// <summary>
    /// Board ids. The order is part of the rules: 002 counts the chipset ids from X570 on as AMD
    /// (TRX50 excepted), and 009 hides its settings page for the LED-controller ids strictly
    /// between EMBEDDED_MB_A and AORUS_GAMING_3 and for every id after AMD_TR4.
    /// </summary>
    public enum MBIdentify
    {
        NONE = 0,
        MBID_Unknown = 0,
        // ids the motherboard LED controller reports ("mb_id")
        MB_Gen_1,
        EMBEDDED_MB_A,
        MAIN_X570, MAIN_AORUS_X570, MAIN_AORUS_X570STD, MAIN_AORUS_X570_3, MAIN_UD_X570,
        RGB_X570_AORUS_XTREME_2,
        MAIN_TRX40, MAIN_AORUS_TRX40_PRO, MAIN_AORUS_TRX40_PRO_WIFI, DIM_AORUS_TRX40,
        MAIN_VISION_TRX40, MAIN_MASTER_TRX40, MAIN_XTREME_TRX40, MAIN_PRO_TRX40,
        MAIN_DESIGNARE_TRX40, RGB_TRX40_AORUS_PRO_WIFI, RGB_TRX40_AORUS_MASTER, RGB_TRX40_AORUS_XTREME,
        AORUS_GAMING_3,
        MAIN_B550_VISION, MAIN_B560_MASTER, MAIN_B560_VISION, MAIN_B560_Z, MAIN_Z590,
        AMD_TR4,
        // boards of the SSD LED library (030)
        MM_2, MH_L, MF_II,
        // chipsets by model name (002): Intel first, AMD from X570 on
        Z890, Z790, Z690, Z690_NOMEM, Z690_WIFI, Z690_NO_ALDERLAKE,
        Z790_NORAMAPID, Z790_NONVME, Z790_NORAMAPID_NONVME,
        X570, TRX50, X670
    }

    /// <summary>CPU vendor (002) or operating system of the SMBus access (030).</summary>
    public enum PLATFORM
    {
        NONE = 0, INTEL = 1, AMD = 2,
        PLATFORM_UNKNOWN = 0, PLATFORM_WINDOWS = 3, PLATFORM_LINUX = 4
    }

    /// <summary>WaveMode of the board page: bit flags, and the codes of set_wave1/2/set_sw_wave1.</summary>
    public enum WaveType { NoWave = 0, Wave1 = 1, Wave2 = 2, SWWave = 4 }

    /// <summary>The same WaveMode seen as an effect: WAVE_4 shows as pattern Wave (4 + 2).</summary>
    public enum eWaveEffect { OFF = 0, WAVE_4 = 4 }

    /// <summary>Control masks for EnableControl(int): bit 0 speed, bit 1 brightness, bit 2 colour.</summary>
    public enum CtrlSeqType { CtrlNone = 0, CtrlSpBri = 3, CtrlSpeed = 5, CtrlDir = 6, CtrlAll = 7 }

    /// <summary>Control masks for EnableControl(int): bit 0 speed, bit 1 brightness, bit 2 colour.</summary>
    public enum PatternEnable
    {
        NONE = 0,
        S_HIDE_RGB = 1,
        RGB_20 = 2,
        ARGB_20_NoColor = 3,
        NO_COLOR_RGB = 3,
        S_HIDE_R_RGB = 5,
        S_R_RGB = 6,
        S_R_LINKSHOW_RGB = 7
    }

    /// <summary>LED kind of a zone; the digital pin header is the D_STRIP kind (4).</summary>
    public enum RgbType { Digital_Pheader = 4 }

    /// <summary>Default effects of a newly found LED, as PatternType codes.</summary>
    public enum ledMode
    {
        MODE_STATIC = PatternType.STATIC,
        MODE_RAINBOW = PatternType.CYCLE,
        MODE_COLORFUL = PatternType.Dwave,
        MODE_COLOR_PULSE = PatternType.PAT_COLOR_PULSE
    }

    public enum ledColor { COLOR_RED = 0xFF0000 }

    public enum brightnessLv { BRI_LV4 = 4 }

    public enum speedLv { SP_LV1 = 1, SP_LV3 = 3 }

    public enum eSpeedLevel { Level4 = 4 }

    public enum eBrightnessLevel { Level4 = 4 }

    /// <summary>Commands of the motherboard LED controller (RgbMotherboard.RGB_Motherboard.Apply).</summary>
    public enum RGB_Command_ID
    {
        CLEAR_LED_DATA_AND_KEY, COLOR, GET_MSDL_SUPP_STATE, RGB, SET_LED_SUSP_PWR_STA,
        SET_MSDL_SUPP_STATE, STOP_ALL_EFFECT, TRICOLOR_RAINBOW, WAVE1, WAVE2, START_GEN2_DEV_INIT,
        START_ARGB20_SCAN, START_ARGB20_BRIGHTNESS, START_ARGB20_IDN2CNT, START_ARGB20_BRIGHTNESS_POST,
        USE_SW_EFFECT_EX_TIMER, START_ARGB20_SW_EFF_PWR_OTPT, STOP_ALL_EFFECT_POWER_CONTROL
    }

    /// <summary>
    /// IT8297 modes, under the monitor's names (038, MODE_*) and the USB dongle's (032, LE_*).
    /// STATIC..CYCLE are the firmware's mode bytes (sent as they are); the other modes are sent
    /// with their own bytes. The monitor's digital modes run from MODE_WAVE to
    /// MODE_COLOR_RAIN_MONO, with one unused code (explode) between SHAKING and RECOVER.
    /// </summary>
    public enum LMode_8297
    {
        MODE_STATIC = 1, MODE_BREATH = 2, MODE_FLASH = 3, MODE_CYCLE = 4,
        MODE_WAVE = 5, MODE_STAR_SLIDE = 6, MODE_METEOR = 7, MODE_SHAKING = 8,
        MODE_RECOVER = 10, MODE_DOUBLE_METEOR = 11, MODE_COLOR_STACK = 12, MODE_COLOR_STACK_MONO = 13,
        MODE_COLOR_RAIN = 14, MODE_COLOR_RAIN_MONO = 15,
        MODE_DFLASH = 16, MODE_MONITOR_FX1 = 17, MODE_MONITOR_FX2 = 18, MODE_MONITOR_FX3 = 19,
        MODE_SMOOTH_STATIC = 20, MODE_SEQUENTIAL_SELECTIVE = 21,
        MODE_LED_CTRL_OFF = 22, MODE_LED_CTRL_ON = 23, MODE_LED_CTRL_KEEP = 24,
        LE_STATIC = MODE_STATIC, LE_BREATH = MODE_BREATH, LE_COLOR_CYCLE = MODE_CYCLE, LE_ARGB_Wave = MODE_WAVE,
        LE_OFF = 25, LE_MIXER, LE_SPEED_ON_OFF, LE_STARRY, LE_DOUBLE_COMET, LE_2_ARGB_Wave, LE_BUTTERFLIES,
        LE_COLOR_FLOW, LE_C_COMPOSE, LE_C_BLINK, LE_AURA_TurnOn, LE_AURA_TurnOn_Ani_Displayer, LE_EQUALIZER
    }

    /// <summary>Digital strip; the value is the command byte of its HID reports.</summary>
    public enum LED_Strip : byte { Strip_0 = 0x58 }

    /// <summary>Apply options of the monitor LEDs.</summary>
    public enum ModeType { Monitor_ZoneMode = 0, Monitor_AdvancedMode = 1 }
}
