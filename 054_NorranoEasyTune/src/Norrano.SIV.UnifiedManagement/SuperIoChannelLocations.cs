namespace Norrano.SIV.UnifiedManagement
{
    /// <summary>
    /// The Super I/O chip a fan control sits on.
    /// </summary>
    public enum SuperIoChannelLocations
    {
        Unknown,
        SuperIO1,
        SuperIO2
    }
}
