/*
 * Defines the numeric codes that the keyboard, zone keyboard, light bar and Ione chip take for
 * colours, effects, directions and profile offsets. Each enum lists its codes once in order and
 * then adds alias names that reuse an existing value, so different spellings parse to the same
 * byte. Aliases add no new values, and converting an aliased value back to a string may give any
 * of the equal names.
 */
namespace KeyboardModel
{
    /// <summary>Colour codes 1-7 as the keyboard takes them.</summary>
    public enum FusionLightColor
    {
        /// <summary>
        /// Green through White count on from Red, giving 2 to 7.
        /// </summary>
        Red = 1, Green, Yellow, Blue, Orange, Purple, White,
        red = Red, green = Green, yellow = Yellow, blue = Blue, orange = Orange, purple = Purple, white = White,
        RED = Red, GREEN = Green, YELLOW = Yellow, BLUE = Blue, ORANGE = Orange, PURPLE = Purple, WHITE = White
    }

    /// <summary>
    /// Keyboard effect codes. Custom effects start at 51, so the effect minus 51 is the device's picture
    /// matrix slot; names that other model families spell differently share the value of the effect they name.
    /// </summary>
    public enum FusionLightEffect
    {
        /// <summary>
        /// Implicit values count on from Static = 1, so Breathing is 2 and Rotate is 13; the
        /// sequence runs to LightBarAwake at 49, which leaves 50 unused before Custom1.
        /// </summary>
        Static = 1, Breathing, Wave, FadeOnKeyPress, Marquee, Ripple, FlashOnKeyPress, Neon, RainbowMarquee,
        RainDrop, CircleMarquee, Hedge, Rotate,
        Sunset, SunsetBreathing, SunsetNeon, DTS, Debug, audioSync, Flash, CPU, GPU, Cycle, AIDynamicLight,
        BACKLIGHT_WAVE, effect_static_left, effect_static_center, effect_static_right, effect_breathing_left,
        effect_breathing_center, effect_breathing_right, effect_wave_middle, effect_wave_left, effect_wave_right,
        GradualSync, PulseEffect, FadeInEffect, ChasingEffect, RainBow, CycleEffect, GroupSync, Drop, Bonfire,
        BreathingSync, comet, curtain, sunsetBreath, sunsetSwirl, LightBarAwake,
        /// <summary>
        /// Custom1 to Custom5 are 51 to 55, which IteKeyBoard.LoadPictureMatrixValue turns into
        /// slots 0 to 4; the names after them continue from 56 up to 66.
        /// </summary>
        Custom1 = 51, Custom2, Custom3, Custom4, Custom5,
        Custom, customIone15Zone, customHorizontalIone15Zone, customCirlceIone24Zone, customIone26Zone,
        customIone48Zone, CustomStatusGreen, CustomStatusOrange, CustomStatusRed, CustomStatusBlue,
        LIGHTEFFECTKB_CUSTOMER_MODE_ONEZONE,

        /// <summary>
        /// Aliases for other spellings; each equals the member it names, e.g. FADE_ON_KEYPRESS is
        /// 4.
        /// </summary>
        STATIC = Static, BREATHING = Breathing, WAVE = Wave, wave = Wave, FADEONKEYPRESS = FadeOnKeyPress,
        FadeOnKeypress = FadeOnKeyPress, FADE_ON_KEYPRESS = FadeOnKeyPress, MARQUEE = Marquee, RIPPLE = Ripple,
        ripple = Ripple, FLASHONKEYPRESS = FlashOnKeyPress, FlashOnKeypress = FlashOnKeyPress,
        FLASH_ON_KEYPRESS = FlashOnKeyPress, NEON = Neon, neon = Neon, effect_neon = Neon,
        RAINBOWMARQUEE = RainbowMarquee, RAINDROP = RainDrop, Raindrop = RainDrop, CIRCLEMARQUEE = CircleMarquee,
        HEDGE = Hedge, ROTATE = Rotate, ROTATING = Rotate, sunset = Sunset, cycle = Cycle,
        CUSTOM1 = Custom1, CUSTOM2 = Custom2, CUSTOM3 = Custom3, CUSTOM4 = Custom4, CUSTOM5 = Custom5,
        CUSTOM_1 = Custom1, CUSTOM_2 = Custom2, CUSTOM_3 = Custom3, CUSTOM_4 = Custom4, CUSTOM_5 = Custom5,
        default1 = Custom1, default2 = Custom2, default3 = Custom3, default4 = Custom4, default5 = Custom5,
        CustomSetting_1 = Custom1, CustomSetting_2 = Custom2, CustomSetting_3 = Custom3, CustomSetting_4 = Custom4,
        CustomSetting_5 = Custom5,
        LightType_IONE_Custom1 = Custom1, LightType_IONE_Custom2 = Custom2, LightType_IONE_Custom3 = Custom3,
        LightType_IONE_Custom4 = Custom4, LightType_IONE_Custom5 = Custom5
    }

    /// <summary>Effect codes of zone keyboards; 9 (Rotate) is sent as lighting off.</summary>
    public enum FusionLightEffectZoneRgb
    {
        /// <summary>
        /// Rotate jumps to 9, leaving 8 unused, and the members after it count on from 10.
        /// </summary>
        Static = 1, Marquee, Ripple, Neon, FadeOnKeyPress, Breathing, Wave, Rotate = 9,
        Custom, Flash, AllWhiteEffect, curtain, FusionLight_On, comet, Sunset, sunsetbreathing, sunsetneon,
        FusionLight_Comit, FusionLight_Curtain, FusionLight_Pulse, FusionLight_Rainbow, PulseEffect, BLOCK_RGB,
        SUNSET_RGB, SUNSET_BREATHING_RGB, SUNSET_SAILING_RGB, SAILING, CUSTOMER_MODE, SunsetNeon,
        zone_rgb_sunset, zone_rgb_sunset_neon, zone_rgb_sunset_breathing, MystiqueWhatPrismlineGen2,
        SunsetBreathing,

        custom = Custom, zone_rgb_custom = Custom, wave = Wave, neon = Neon, sunset = Sunset,
        FusionLight_Wave = Wave, FusionLight_Static = Static, WAVE_RGB = Wave, zone_rgb_wave = Wave,
        STATIC_RGB = Static, BREATHING_RGB = Breathing, zone_rgb_static = Static, zone_rgb_breathing = Breathing,
        zone_rgb_neon = Neon, Sunset_Breathing = SunsetBreathing, Sunset_Neon = SunsetNeon
    }

    /// <summary>Light bar effect codes; 3 (wave) is the one that takes a direction.</summary>
    public enum FusionLightbarEffect
    {
        /// <summary>
        /// Counts from Static = 1, so wave is 3 and lightbar_sunset_neon is 14.
        /// </summary>
        Static = 1, singleBreathe, wave, staticRainbow, dynamic, pulseRainbow, random, Flash, CPU, normal,
        lightbar_neon, lightbar_sunset, lightbar_sunset_breathing, lightbar_sunset_neon,
        lightbar_static = Static, lightbar_breathing = singleBreathe, lightbar_wave = wave
    }

    public enum FusionLightbarPeripheralsEffect
    {
        /// <summary>
        /// Counts from Static = 1 up to MeteorLightbarPeripherals at 20.
        /// </summary>
        Static = 1, PULSE, WAVE, CYCLE, RGB_STATIC, RGB_PULSE, RGB_WAVE, MARQUEE, DROPLET, HEDGE, SPIRAL, CURTAIN,
        COMET, CHASE, RGB, PulseChange, StaticChange, RainbowWaveLight, CyclingLightbarPeripherals,
        MeteorLightbarPeripherals,
        STATIC = Static
    }

    /// <summary>List order of the keyboard effects on the pages that name them this way.</summary>
    public enum FusionLightEffectList
    {
        /// <summary>
        /// Starts at 0, so these are list positions (_STATIC 0 to _ROTATING 11), not the device
        /// codes of FusionLightEffect.
        /// </summary>
        _STATIC, _BREATHING, _WAVE, _FADEONKEYPRESS, _MARQUEE, _CIRCLEMARQUEE, _RAINBOWMARQUEE, _RIPPLE, _NEON,
        _RAINDROP, _HEDGE, _ROTATING
    }

    /// <summary>Keyboard direction bytes of the moving effects.</summary>
    public enum FusionLightEffectDirection
    {
        /// <summary>
        /// Only these two direction bytes are named; 2 has no member.
        /// </summary>
        BOTTOMTOTOP = 1, LEFTTORIGHT = 3
    }

    public enum FusionLightEffectDirectionClock
    {
        /// <summary>
        /// CLOCK is 0 and COUNTERCLOCK is 1.
        /// </summary>
        CLOCK, COUNTERCLOCK
    }

    /// <summary>Ione light types, the value of profile byte 10.</summary>
    public enum IoneLightType
    {
        /// <summary>
        /// Values run from Neon = 0 to rotation = 13 and index IoneKeyBoard's offset tables; Ripple
        /// aliases myRipple, which is 4.
        /// </summary>
        Neon, myBreath, myWave, myMix, myRipple, myRaindrop, myCaltrop, myWander, myNone, mySpiral, myWayward,
        myDoubleSpark, myConverlleWave, rotation,
        Ripple = myRipple
    }

    /// <summary>Ione direction bytes.</summary>
    public enum IoneDirection
    {
        myAscending, myDescending, mySymertrical, myAsymertrical, Ione_AX5_rtoL, up, Down,
        /// <summary>
        /// The aliases map onto the first two bytes: Left and Clockwise are 0, Right, RIGHT and
        /// Counterclockwise are 1.
        /// </summary>
        Left = myAscending, Right = myDescending, RIGHT = myDescending, Clockwise = myAscending,
        Counterclockwise = myDescending
    }

    public enum IoneMode
    {
        /// <summary>
        /// The only mode; its value is 0.
        /// </summary>
        Single
    }

    /// <summary>Byte offsets in the Ione profile.</summary>
    public enum Ione_ProfileInfo
    {
        /// <summary>
        /// Each value is a byte index into the 128-byte profile, where IoneKeyBoard writes a light
        /// type's direction or mode.
        /// </summary>
        myLightType = 10, myMixMode = 11, myCaltropMode = 13, myBreathStyle = 18, myWaveMode = 23,
        myMixModeExtention = 25, myRippleMode = 30, myRaindropDirection = 35, myWanderDirection = 41,
        myWanderMode = 46, myDoubleSparkDirection = 62
    }
}
