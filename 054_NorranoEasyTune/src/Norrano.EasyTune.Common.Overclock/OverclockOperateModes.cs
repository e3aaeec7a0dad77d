namespace Norrano.EasyTune.Common.Overclock
{
    using System;

    /// <summary>
    /// The overclock modes; a set of them is the modes a system supports.
    /// </summary>
    [Flags]
    public enum OverclockOperateModes
    {
        None = 0,
        NormalMode = 0x1,
        QuietMode = 0x2,
        OneClickOCMode = 0x4,
        Quick = 0x8,
        Manual = 0x10
    }
}
