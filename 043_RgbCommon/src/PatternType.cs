namespace RgbCommon
{
    /// <summary>
    /// Effect codes. The numbers are the ones the device firmware and the saved settings use,
    /// as the callers compute with them: 0 static, 1 pulse, 3 mix, 4 flash, 6 wave, 8 off,
    /// 9 colour cycle, 11 double flash, 12..21 the digital effects, 33/34 the digital waves,
    /// 36/37 wave 1/2 (wave effect n is pattern n + 35), 45..47 the monitor effects, 70 scenes
    /// (customize) and 71 the ARGB 2.0 per-LED effect. Each caller names them in its own way, so
    /// one code has several names. Names whose code no caller shows get codes from 100 up.
    /// </summary>
    public enum PatternType
    {
        STATIC = 0, StaticColor = 0, PATTERN_STATIC = 0, PAT_STATIC = 0, STATIC_MODE = 0,
        Pattern_ColorOn = 0, PT_ON = 0, Static = 0, LPT_STATIC_8297 = 0,

        PULSE = 1, Breath = 1, Breathe = 1, PATTERN_BREATHING = 1, PAT_BREATHING = 1,
        BtnColor_Pulse = 1, PULSE_MODE = 1, Pattern_ColorBreath = 1, PT_PULSE = 1,
        Breathing = 1, LPT_BREATH_8297 = 1,

        MixColor = 3, BtnColor_Cycling = 3, MIX_MODE = 3,

        FLASH = 4, Flash = 4, BtnColor_Flash = 4, FLASH_MODE = 4, Pattern_ColorFlash = 4,
        PT_FLASH = 4, LPT_FLASH_8297 = 4,

        PATTERN_RANDOM = 5,

        Wave = 6, WAVE_RUNNING = 6, BtnColor_Wave = 6, PATTERN_WAVE = 6, RAINBOW_WAVE = 6,
        LPT_WAVE_8297 = 6,

        OFF = 8, Off = 8, PAT_OFF = 8, BtnColor_Off = 8, PATTERN_DISABLE = 8, LED_OFF = 8,
        PT_OFF = 8, LPT_OFF_8297 = 8,

        CYCLE = 9, Auto = 9, ColorCycle = 9, PAT_COLOR_CYCLE = 9, PATTERN_COLOR_CYCLE = 9,
        BtnColor_BlendingPulse = 9, COLOR_CYCLE_MODE = 9, Pattern_ColorCycle = 9,
        PT_RAINBOW1 = 9, LPT_RAINBOW_8297 = 9,

        DFLASH = 11, DFlash = 11, BtnColor_DuoFlash = 11, DFLASH_MODE = 11,
        Pattern_DoubleColorFlash = 11, PT_LIGHTNING = 11, DoubleFlash = 11,

        DIGITAL_A = 12, PATTERN_DIGITAL_A = 12, PT_WING_BLINK = 12, StarSlide = 12,
        DIGITAL_B = 13, PATTERN_DIGITAL_B = 13, PT_WING_FLICKER = 13, Meteor = 13,
        DIGITAL_C = 14, PT_WING_FLASH = 14, Shaking = 14, B14_ToBeExtended = 14,
        DIGITAL_D = 16, PT_WING_CYCLE = 16, Recover = 16,
        DIGITAL_E = 17, PT_WING_FLICKER2 = 17, DoubleMeteor = 17,
        DIGITAL_F = 18, PT_WING_CYCLE2 = 18, ColorStack = 18,
        DIGITAL_G = 19, PT_WING_CYCLING = 19, ColorRain = 19, B19 = 19,

        Dwave = 33, DWave1 = 33, BtnColor_Wave_p1 = 33, B33 = 33,
        Cycle = 34, SWave = 34, BtnColor_2Ps2_Temp = 34, B34 = 34,
        Wave1 = 36, WAVE_STATIC = 36, BtnColor_3Ps2_Temp = 36, B36 = 36,
        Wave2 = 37, WAVE_BREATHING = 37, BtnColor_wave_reverse = 37, B37 = 37,

        PT_XMASL_ON = 45, MonitorEffect1 = 45,
        PT_XMASL_FLASH = 46, MonitorEffect2 = 46,
        PT_XMASL_CYCLE = 47, MonitorEffect3 = 47,
        VGAMonitor = 49,

        SCENES = 70, PATTERN_SCENES = 70, ARGB20_CUS = 70, Customized = 70, BtnColor_CUSTOMIZED = 70,
        ARGB20_FUNCTIONS = 71, PATTERN_ARGB20 = 71, ARGB20_CUS_ADV = 71, BtnColor_ADVANCED = 71,

        CandleLight1 = 100, SpectrumRotationPlus, WaterFall, SpectrumWaves, RainDrop, Rainbow,
        SpectrumRotationPlusB, Spectrum, CFans_SyncAll_Plus, CFans_SyncPart_Plus,
        BtnColor_Cpu_Temp, CpuFan_Temp_Level, CpuFan_Backflow,
        PAT_F_STATIC, PAT_F_BREATHING, PAT_WAVE_LEFT, PAT_WAVE_RIGHT, PAT_AGILE, PAT_RGBW,
        PAT_CONCERT, PAT_THROTTLING, PAT_CLOCKING, PAT_COLOR_PULSE, PAT_LOOP, PAT_ENERGY_SAV,
        PAT_PEANUT_MUSIC_COLOR, PAT_GAMING_MUSIC_COLOR, PAT_MUSIC_V2_0, PAT_MUSIC_V1_0,
        PATTERN_MARQUEE, PATTERN_RAINBOW, PATTERN_METEOR, PATTERN_COMET, PATTERN_STAR,
        PATTERN_RIPPLE, PATTERN_FLOW,
        MUSIC_MODE, SELTEVIA_MODE,
        PT_BREATH, PT_SPECTRUM, PT_EXT_OFF, PT_XMASL_OFF,
        Neon_8297_4L, Starry_8297_4L, Double_Comet_8297_4L, Double_Arrow_8297_4L,
        Directional_Wave_8297_4L, Mulitple_Colors_Wave_8297_4L, Pat_Fade_12_Color_8298,
        Pat_Blink_12_Color_8298, ENUM_AURA_TurnOn, ENUM_AURA_TurnOn_Ani_Displayer, Pat_Music_8298,

        /// <summary>Same value as EltaLix's Ani_Pattern_Class.Pattern_Sync_Color.</summary>
        Pattern_Sync_Color = 8888
    }
}
