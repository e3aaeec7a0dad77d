namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    using System;

    /// <summary>
    /// How a fan curve is run. The chart's names and the profiles' names stand for the same
    /// three curve kinds: a slope (SMART: Slope_Stepping, the Manual profile curve, the Workload
    /// preview), stair steps (STAIR_STEP: Stair_Stepping, the Smart profile curve) and a fixed
    /// speed (RPM_FIXED: Fixed).
    /// </summary>
    public enum FanConfigMode
    {
        Undefined = 0,
        OFF = 1,
        Auto = 2,
        SMART = 3,
        STAIR_STEP = 4,
        RPM_FIXED = 5,
        Slope_Stepping = SMART,
        Manual = SMART,
        Workload = SMART,
        Stair_Stepping = STAIR_STEP,
        Smart = STAIR_STEP,
        Fixed = RPM_FIXED
    }

    /// <summary>
    /// The curve kinds a fan chart offers.
    /// </summary>
    [Flags]
    public enum FanChartOptions
    {
        None = 0,
        Slope = 0x1,
        StairStep = 0x2
    }

    /// <summary>
    /// The fan control of a board: T5_2 (Gen2) runs slope curves, V5_2 (Gen3) slope and stair curves.
    /// </summary>
    public enum FanControlGenerations
    {
        Unknown = 0,
        T5_2 = 2,
        V5_2 = 3,
        Gen2 = T5_2,
        Gen3 = V5_2
    }

    /// <summary>
    /// How a fan header drives its fan.
    /// </summary>
    public enum FanSpeedControlModes
    {
        Pwm
    }

    /// <summary>
    /// What a preset curve is for: the processor's fan (System) or the other fans.
    /// </summary>
    public enum FanUsageTypes
    {
        System,
        Anotherparts
    }

    public static class FanControlPlatformAnalyst
    {
        /// <summary>
        /// The fan control of a board by its group number: platform nibble 9 (the boards that
        /// every processor supports) has V5_2, the older Intel (8) and AMD (4-7) boards T5_2.
        /// </summary>
        public static FanControlGenerations Interpret(ulong groupNumber)
        {
            ulong platform = (groupNumber >> 28) & 0xF;

            if (platform >= 9)
            {
                return FanControlGenerations.V5_2;
            }
            return platform >= 4 ? FanControlGenerations.T5_2 : FanControlGenerations.Unknown;
        }
    }
}
