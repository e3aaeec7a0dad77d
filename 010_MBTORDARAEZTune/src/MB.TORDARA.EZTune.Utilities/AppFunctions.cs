namespace MB.TORDARA.EZTune.Utilities
{
    using System;

    /// <summary>
    /// The stand-alone applications that did the work of these pages before.
    /// </summary>
    public enum AppFunctions
    {
        EasyTune,
        SIV
    }

    /// <summary>
    /// The checks a page makes before it sets itself up.
    /// </summary>
    [Flags]
    public enum EZTuneEvaluateRules
    {
        None = 0,
        HideIfLegacyAppExist = 0x1
    }
}
