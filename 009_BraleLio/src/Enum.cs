/*
 * Three enumerations with explicit integer values, so each member casts to a fixed number;
 * LED_CTRL_BY keeps two separate ranges, 0 to 2 and 1001 upward.
 */
namespace BraleLio
{
    /// <summary>
    /// No member is 0, so default(ActivePanel), as in an unset field, matches no named value.
    /// </summary>
    internal enum ActivePanel
    {
        MBZones = 1,
        Scenes = 2,
        ARGB20_PH0 = 3,
        ARGB20_PH1= 4,
        ARGB20_PH2 = 5,
        ARGB20_PH3 = 6
    }

    enum LedType
    {
        Unknown = -1,
        MONO_LED = 0,
        A_LED = 1,
        D_LED = 2,
        A_STRIP = 3,
        D_STRIP = 4,
        IO_D_STRIP = 5,
        IT86xx_A_LED = 6,
        IT86xx_MONO_LED = 7
    }

    enum LED_CTRL_BY
    {
        Unknown = 0,
        PCH_IO = 1,
        IT86xx = 2,
        IT8295 = 1001,
        IT8297 = 1002,
        IT8297BX = 1003,
        IT5702 = 1004,
        IT5701 = 1005,
        IT5711 = 1006
    }
}
