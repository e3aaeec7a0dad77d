namespace MB.TORDARA.EZTune.Utilities.Fan
{
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

    /// <summary>
    /// The fan mode last set, kept in the fan page's mode file.
    /// </summary>
    public class FanModeConfig
    {
        public FanOperateModes Mode { get; set; }
    }
}
