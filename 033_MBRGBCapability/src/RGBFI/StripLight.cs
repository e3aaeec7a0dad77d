namespace RGBFI
{
    /// <summary>
    /// The LED strip headers of the board, numbered as the calibration window sends them
    /// (corr_step1): RGB headers C1..C3 and digital headers D1..D4.
    /// </summary>
    public enum StripLight
    {
        STRIP_NONE = 0,
        STRIP_C1 = 1,
        STRIP_C2 = 2,
        STRIP_D1 = 3,
        STRIP_D2 = 4,
        STRIP_C3 = 5,
        STRIP_D3 = 6,
        STRIP_D4 = 7
    }
}
