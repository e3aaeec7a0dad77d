namespace MB.TORDARA.EZTune
{
    /// <summary>
    /// The two pages of this library: its name is part of the page's hardware summary file name.
    /// </summary>
    public enum FunctionTypes
    {
        Fan,
        Performance
    }
}
