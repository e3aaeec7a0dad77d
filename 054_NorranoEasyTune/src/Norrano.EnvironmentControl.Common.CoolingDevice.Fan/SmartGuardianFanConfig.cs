namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A curve in Super I/O terms: the fan is off below TemperatureLimitValueOfFanOff, runs at
    /// StartPWM from TemperatureLimitValueOfFanStart, rises by Slope PWM steps a degree, and runs
    /// at full speed from TemperatureLimitValueOfFanFullSpeed.
    /// </summary>
    public class SmartGuardianFanConfig
    {
        public byte TemperatureLimitValueOfFanOff { get; set; }

        public byte TemperatureLimitValueOfFanStart { get; set; }

        public byte TemperatureLimitValueOfFanFullSpeed { get; set; }

        public byte StartPWM { get; set; }

        public float Slope { get; set; }

        public byte DeltaTemperature { get; set; }

        public byte TargetZoneBoundary { get; set; }
    }

    public class SmartGuardianFanConfigCollection : List<SmartGuardianFanConfig>
    {
    }

    /// <summary>
    /// A further segment of a curve: from StartLimit (°C) the PWM rises by Slope a degree.
    /// </summary>
    public class FanExtraVectorConfig
    {
        public int StartLimit { get; set; }

        public float Slope { get; set; }

        public int TemperatureInputSelection { get; set; }

        public int RangeSelection { get; set; }

        public int FullLimit { get; set; }
    }

    /// <summary>
    /// A curve of several segments: the first in FanConfig, the rest in ExtraVectorConfigs.
    /// </summary>
    public class SmartFanControlConfig
    {
        public SmartFanControlConfig()
        {
            FanConfig = new SmartGuardianFanConfig();
            ExtraVectorConfigs = new List<FanExtraVectorConfig>();
        }

        public SmartGuardianFanConfig FanConfig { get; set; }

        public List<FanExtraVectorConfig> ExtraVectorConfigs { get; set; }
    }

    public static class SmartFanControlConfigConverter
    {
        /// <summary>
        /// The PWM at the start of each segment, by its temperature: StartPWM at the start
        /// temperature, then each further segment's start reached along the slopes before it
        /// (at most 255).
        /// </summary>
        public static void GetStartPWMs(SmartFanControlConfig config, ref Dictionary<int, int> startPwms)
        {
            int temperature = config.FanConfig.TemperatureLimitValueOfFanStart;
            double pwm = config.FanConfig.StartPWM;
            double slope = config.FanConfig.Slope;

            startPwms[temperature] = (int)pwm;
            foreach (FanExtraVectorConfig vector in config.ExtraVectorConfigs)
            {
                pwm = Math.Min(255, pwm + (slope * (vector.StartLimit - temperature)));
                temperature = vector.StartLimit;
                slope = vector.Slope;
                startPwms[temperature] = (int)Math.Round(pwm);
            }
        }
    }

    /// <summary>
    /// Converts between a PWM duty (0 to the chip's full value) and a percentage.
    /// </summary>
    public static class SmartFanDutyCycleConverter
    {
        public static float ToPercetage(float fullPwm, float pwm)
        {
            return (pwm * 100f) / fullPwm;
        }

        /// <summary>
        /// The nearest whole PWM step (halves up): 30 % of 255 is 77.
        /// </summary>
        public static float ToPwm(float fullPwm, float percentage)
        {
            return (float)Math.Round((percentage * fullPwm) / 100f, MidpointRounding.AwayFromZero);
        }
    }
}
