namespace Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary
{
    using System;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;

    /// <summary>
    /// Gives the preset fan curves.
    /// </summary>
    public interface ISmartFanCoordinateSystemProfile
    {
        /// <summary>
        /// The slope curve of a level for the processor's fan (System) or another fan.
        /// </summary>
        void GetProfile(SmartFanLevels level, FanUsageTypes usage, out SmartFanDataPointSet pProfile);

        /// <summary>
        /// The fixed-speed curve.
        /// </summary>
        void GetFixedModeProfile(out SmartFanDataPointSet pProfile);
    }

    /// <summary>
    /// The preset curves of the coordinate-system fan control: six points each, temperature (°C)
    /// and duty (%, kept as PWM 0-255), a slope (Manual) curve with a delta of 3 °C. The first
    /// point stands at 0 °C, so the fans never stop (auto fan stop off).
    /// </summary>
    public class SmartFanCoordinateSystemProfileModulatorEx : ISmartFanCoordinateSystemProfile
    {
        private static readonly int[] s_temperatures = { 0, 40, 50, 60, 70, 80 };

        // Duty (%) at s_temperatures, by level: processor fan first, then the other fans.
        private static readonly int[][] s_processorDuties =
        {
            /* Auto         */ new[] { 30, 35, 45, 60, 80, 100 },
            /* Silent       */ new[] { 20, 20, 25, 35, 55, 100 },
            /* Balance      */ new[] { 25, 30, 40, 55, 75, 100 },
            /* Manual       */ new[] { 30, 35, 45, 60, 80, 100 },
            /* Advanced     */ new[] { 15, 20, 25, 40, 65, 100 },
            /* Single4Users */ new[] { 100, 100, 100, 100, 100, 100 },
        };

        private static readonly int[][] s_otherDuties =
        {
            /* Auto         */ new[] { 30, 35, 40, 50, 70, 100 },
            /* Silent       */ new[] { 20, 20, 25, 30, 45, 100 },
            /* Balance      */ new[] { 25, 30, 35, 45, 65, 100 },
            /* Manual       */ new[] { 30, 35, 40, 50, 70, 100 },
            /* Advanced     */ new[] { 15, 20, 25, 35, 55, 100 },
            /* Single4Users */ new[] { 100, 100, 100, 100, 100, 100 },
        };

        public void GetProfile(SmartFanLevels level, FanUsageTypes usage, out SmartFanDataPointSet pProfile)
        {
            int[] duties = (usage == FanUsageTypes.System ? s_processorDuties : s_otherDuties)[(int)level];
            int shift = (usage == FanUsageTypes.System) ? ProcessorTemperatureShift : 0;

            pProfile = new SmartFanDataPointSet() { Mode = FanConfigMode.Manual, DeltaTemperature = 3 };
            for (int i = 0; i < s_temperatures.Length; i++)
            {
                pProfile.DataPoints.Add(new SmartFanDataPoint((i == 0) ? 0 : Math.Min(100, s_temperatures[i] + shift), SmartFanDutyCycleConverter.ToPwm(255, duties[i])));
            }
        }

        /// <summary>
        /// Half speed up to 75 °C, full speed from there.
        /// </summary>
        public void GetFixedModeProfile(out SmartFanDataPointSet pProfile)
        {
            pProfile = new SmartFanDataPointSet() { Mode = FanConfigMode.Fixed, DeltaTemperature = 3 };
            pProfile.DataPoints.Add(new SmartFanDataPoint(0, 128));
            pProfile.DataPoints.Add(new SmartFanDataPoint(40, 128));
            pProfile.DataPoints.Add(new SmartFanDataPoint(60, 128));
            pProfile.DataPoints.Add(new SmartFanDataPoint(75, 255));
        }

        /// <summary>
        /// How many degrees the processor's curves stand above the table.
        /// </summary>
        protected virtual int ProcessorTemperatureShift
        {
            get { return 0; }
        }
    }
}
