namespace Norrano.SIV.Profile.CoolingDevice.Fan
{
    /// <summary>
    /// The preset fan curves: Silent, Balance, Auto and Manual (standard), Advanced (quiet) and
    /// Single4Users (full speed).
    /// </summary>
    public enum SmartFanLevels
    {
        Auto,
        Silent,
        Balance,
        Manual,
        Advanced,
        Single4Users
    }
}
