namespace MB.TORDARA.EZTune.Utilities.Performance
{
    using Norrano.EasyTune.Common.Overclock;

    /// <summary>
    /// The overclock mode last set, kept in the overclock page's mode file.
    /// </summary>
    public class OverclockModeConfig
    {
        public OverclockOperateModes Mode { get; set; }
    }
}
