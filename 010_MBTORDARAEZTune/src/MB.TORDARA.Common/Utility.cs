namespace MB.TORDARA.Common.Utility
{
    /// <summary>
    /// The Windows version whose texts a message uses.
    /// </summary>
    public enum WindowsVersion
    {
        WIN_VER_10 = 10,
        WIN_VER_11 = 11
    }
}
