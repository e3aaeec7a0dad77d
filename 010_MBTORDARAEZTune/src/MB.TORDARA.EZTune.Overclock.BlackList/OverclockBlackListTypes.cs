namespace MB.TORDARA.EZTune.Overclock.BlackList
{
    using System;

    /// <summary>
    /// What a black list entry's keywords are matched against (the numbers are those of etoc.xbl).
    /// </summary>
    public enum OverclockCheckDeviceTypes
    {
        None = 0,
        Motherboard = 1,
        CPU = 2
    }

    /// <summary>
    /// The tuning functions a black list entry disables.
    /// </summary>
    [Flags]
    public enum OverclockDisableFunctions
    {
        None = 0,
        CPUBclk = 0x1,
        CPURatio = 0x2,
        DDRRatio = 0x4,
        DDRTiming = 0x8,
        VOLTVCoreMode = 0x10,
        VOLTVaxgMode = 0x20
    }
}
