namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The temperature side of an auto-stop setting: the input followed, the temperature (°C)
    /// below which the fan stops and the degrees above it at which it starts again.
    /// </summary>
    public class AutoFanStopTemperatureInputConfig
    {
        public int Index { get; set; }

        public int MinimumValue { get; set; }

        public int DebounceValue { get; set; }
    }

    /// <summary>
    /// The auto-stop (0 dB) setting of one fan control.
    /// </summary>
    public class AutoFanStopConfig : ICloneable
    {
        public AutoFanStopConfig()
        {
            TemperatureInputConfig = new AutoFanStopTemperatureInputConfig();
        }

        public int Index { get; set; }

        public string Title { get; set; }

        public bool IsEnabled { get; set; }

        public AutoFanStopTemperatureInputConfig TemperatureInputConfig { get; set; }

        public object Clone()
        {
            return new AutoFanStopConfig()
            {
                Index = Index,
                Title = Title,
                IsEnabled = IsEnabled,
                TemperatureInputConfig = new AutoFanStopTemperatureInputConfig()
                {
                    Index = TemperatureInputConfig.Index,
                    MinimumValue = TemperatureInputConfig.MinimumValue,
                    DebounceValue = TemperatureInputConfig.DebounceValue
                }
            };
        }
    }

    public static class AutoFanStopConfigFinder
    {
        /// <summary>
        /// The index of the setting of the fan with the title; -1 for none.
        /// </summary>
        public static int IndexOf(List<AutoFanStopConfig> configs, string title)
        {
            return configs.FindIndex(c => string.Equals(c.Title, title, StringComparison.Ordinal));
        }
    }
}
