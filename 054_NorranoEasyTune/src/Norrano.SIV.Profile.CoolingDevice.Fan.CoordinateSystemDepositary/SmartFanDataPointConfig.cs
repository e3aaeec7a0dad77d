namespace Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary
{
    using System;
    using System.Collections.Generic;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;

    /// <summary>
    /// The settings of one fan control in a fan profile: its name, the temperature input it
    /// follows, the curve kind it runs (Mode) and a curve for each kind (ModeSettings). Two configs
    /// are equal when all of these are.
    /// </summary>
    public class SmartFanDataPointConfig : ICloneable
    {
        public SmartFanDataPointConfig()
        {
            ModeSettings = new List<SmartFanDataPointSet>();
        }

        public string Title { get; set; }

        public FanSpeedControlModes ControlMode { get; set; }

        public int TemperatureInputSelection { get; set; }

        public FanConfigMode Mode { get; set; }

        public List<SmartFanDataPointSet> ModeSettings { get; set; }

        /// <summary>
        /// The index of the curve of the kind; -1 for none.
        /// </summary>
        public int IndexOfModeSettings(FanConfigMode mode)
        {
            return ModeSettings.FindIndex(s => s != null && s.Mode == mode);
        }

        public object Clone()
        {
            SmartFanDataPointConfig copy = new SmartFanDataPointConfig()
            {
                Title = Title,
                ControlMode = ControlMode,
                TemperatureInputSelection = TemperatureInputSelection,
                Mode = Mode
            };

            ModeSettings.ForEach(s => copy.ModeSettings.Add((SmartFanDataPointSet)s.Clone()));
            return copy;
        }

        public override bool Equals(object obj)
        {
            SmartFanDataPointConfig other = obj as SmartFanDataPointConfig;

            if (other == null || other.Title != Title || other.ControlMode != ControlMode || other.TemperatureInputSelection != TemperatureInputSelection
                || other.Mode != Mode || other.ModeSettings.Count != ModeSettings.Count)
            {
                return false;
            }
            for (int i = 0; i < ModeSettings.Count; i++)
            {
                if (!Equals(ModeSettings[i], other.ModeSettings[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            return (Title ?? string.Empty).GetHashCode() ^ (int)Mode;
        }
    }
}
