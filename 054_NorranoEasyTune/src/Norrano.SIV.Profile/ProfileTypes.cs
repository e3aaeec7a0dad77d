namespace Norrano.SIV.Profile
{
    using System;

    /// <summary>
    /// Where a profile is kept.
    /// </summary>
    public enum ProfileSaveTypes
    {
        Local
    }

    /// <summary>
    /// Which ends of a range are limits: an alert is raised below Lower and above Upper.
    /// </summary>
    [Flags]
    public enum TuningSelectingRangeTypes
    {
        None = 0,
        Lower = 0x1,
        Upper = 0x2
    }
}
