namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using Norrano.EnvironmentControl.Common.HardwareMonitor;
    using Norrano.Maths;
    using Norrano.SIV.Profile;

    /// <summary>
    /// The limits of an alert item, stored as whole numbers: a value stands for value / Precision
    /// of the sensor's unit. MinimumValue and MaximumValue bound the limits.
    /// </summary>
    public class TuningSelectionRange
    {
        public int LowerValue { get; set; }

        public int UpperValue { get; set; }

        public int MinimumValue { get; set; }

        public int MaximumValue { get; set; }

        public int Precision { get; set; }

        public TuningSelectionRange Clone()
        {
            return (TuningSelectionRange)MemberwiseClone();
        }
    }

    /// <summary>
    /// An alert item as the alert file keeps it: the sensor (DeviceUUID, Type), whether it is
    /// watched (DisplayItem) and beeps (EnableAudio), and its limits.
    /// </summary>
    public class SystemAlertDataConfig : ICloneable
    {
        public SystemAlertDataConfig()
        {
            SelectionRange = new TuningSelectionRange();
        }

        public ushort DeviceUUID { get; set; }

        public SensorTypes Type { get; set; }

        public string Title { get; set; }

        public bool DisplayItem { get; set; }

        public bool EnableAudio { get; set; }

        public TuningSelectingRangeTypes SelectingRangeType { get; set; }

        public TuningSelectionRange SelectionRange { get; set; }

        /// <summary>
        /// The index of the item of the sensor; -1 for none.
        /// </summary>
        public static int IndexOf(ushort deviceUUID, ref List<SystemAlertDataConfig> dataConfigs)
        {
            return dataConfigs.FindIndex(c => c.DeviceUUID == deviceUUID);
        }

        public object Clone()
        {
            SystemAlertDataConfig copy = (SystemAlertDataConfig)MemberwiseClone();
            copy.SelectionRange = SelectionRange.Clone();
            return copy;
        }
    }

    /// <summary>
    /// Base of the rows the alert panels show.
    /// </summary>
    public abstract class SystemAlertControlDataConfigBase : INotifyPropertyChanged
    {
        private string m_title;
        private float m_hardwareMonitorValue;
        private bool m_displayItem;
        private bool m_enableAudio;

        public event PropertyChangedEventHandler PropertyChanged;

        public ushort DeviceUUID { get; set; }

        public SensorTypes Type { get; set; }

        public string Title
        {
            get { return m_title; }
            set { m_title = value; OnPropertyChanged(nameof(Title)); }
        }

        public bool DisplayItem
        {
            get { return m_displayItem; }
            set { m_displayItem = value; OnPropertyChanged(nameof(DisplayItem)); }
        }

        public bool EnableAudio
        {
            get { return m_enableAudio; }
            set { m_enableAudio = value; OnPropertyChanged(nameof(EnableAudio)); }
        }

        /// <summary>
        /// The sensor's reading now.
        /// </summary>
        public float HardwareMonitorValue
        {
            get { return m_hardwareMonitorValue; }
            set { m_hardwareMonitorValue = value; OnPropertyChanged(nameof(HardwareMonitorValue)); }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A row with one limit (LimitValue, in the sensor's unit) between Minimum and Maximum: the
    /// lower limit of a fan, the upper limit of a temperature.
    /// </summary>
    public class SystemAlertControlDataConfig : SystemAlertControlDataConfigBase
    {
        private float m_limitValue;

        public float LimitValue
        {
            get { return m_limitValue; }
            set { m_limitValue = value; OnPropertyChanged(nameof(LimitValue)); }
        }

        public float Minimum { get; set; }

        public float Maximum { get; set; }

        /// <summary>
        /// The row holds what the item holds (watched, beep, limits).
        /// </summary>
        public static bool CompareDataConfig(SystemAlertDataConfig config1, SystemAlertControlDataConfig config2)
        {
            return Same(config1, config2) && Stored(config2.LimitValue, config1.SelectionRange.Precision) == SystemAlertConverter.LimitOf(config1);
        }

        public static bool CompareDataConfig(SystemAlertDataConfig config1, SystemAlertRangeSelectionControlDataConfig config2)
        {
            return Same(config1, config2)
                && Stored(config2.SelectionRange.MinimumValue, config1.SelectionRange.Precision) == config1.SelectionRange.LowerValue
                && Stored(config2.SelectionRange.MaximumValue, config1.SelectionRange.Precision) == config1.SelectionRange.UpperValue;
        }

        /// <summary>
        /// A value in its unit as the alert file stores it.
        /// </summary>
        internal static int Stored(float value, int precision)
        {
            return (int)Math.Round(value * (precision == 0 ? 1 : precision));
        }

        private static bool Same(SystemAlertDataConfig config1, SystemAlertControlDataConfigBase config2)
        {
            return config1.DisplayItem == config2.DisplayItem && config1.EnableAudio == config2.EnableAudio;
        }
    }

    /// <summary>
    /// The limits of a range row (a voltage), in the sensor's unit: the lower limit is
    /// MinimumValue, the upper MaximumValue, both between Minimum and Maximum.
    /// </summary>
    public class SystemAlertControlSelectionRange
    {
        public float MinimumValue { get; set; }

        public float MaximumValue { get; set; }

        public float Minimum { get; set; }

        public float Maximum { get; set; }
    }

    public class SystemAlertRangeSelectionControlDataConfig : SystemAlertControlDataConfigBase
    {
        public SystemAlertRangeSelectionControlDataConfig()
        {
            SelectionRange = new SystemAlertControlSelectionRange();
        }

        public SystemAlertControlSelectionRange SelectionRange { get; set; }
    }

    public class SystemAlertControlDataConfigCollection : ObservableCollection<SystemAlertControlDataConfig>
    {
        /// <summary>
        /// The index of the row of the sensor; -1 for none.
        /// </summary>
        public static int IndexOf(ushort deviceUUID, ref SystemAlertControlDataConfigCollection configs)
        {
            for (int i = 0; i < configs.Count; i++)
            {
                if (configs[i].DeviceUUID == deviceUUID)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The index of the row with the title; -1 for none.
        /// </summary>
        public static int IndexOf(string title, ref SystemAlertControlDataConfigCollection configs)
        {
            for (int i = 0; i < configs.Count; i++)
            {
                if (configs[i].Title == title)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    public class SystemAlertRangeSelectionControlDataConfigCollection : ObservableCollection<SystemAlertRangeSelectionControlDataConfig>
    {
    }

    /// <summary>
    /// Turns the items of the alert file into panel rows and back.
    /// </summary>
    public static class SystemAlertConverter
    {
        /// <summary>
        /// The stored limit of a one-limit item: its lower value for Lower, else its upper value.
        /// </summary>
        public static int LimitOf(SystemAlertDataConfig config)
        {
            return config.SelectingRangeType == TuningSelectingRangeTypes.Lower ? config.SelectionRange.LowerValue : config.SelectionRange.UpperValue;
        }

        /// <summary>
        /// The rows of the items; <paramref name="pSystemAlertControlDataConfigs"/> is emptied first.
        /// </summary>
        public static void ToControlDataConfig(ref List<SystemAlertDataConfig> dataConfigs, ref SystemAlertControlDataConfigCollection pSystemAlertControlDataConfigs)
        {
            pSystemAlertControlDataConfigs.Clear();
            foreach (SystemAlertDataConfig config in dataConfigs)
            {
                int precision = config.SelectionRange.Precision;

                pSystemAlertControlDataConfigs.Add(new SystemAlertControlDataConfig()
                {
                    DeviceUUID = config.DeviceUUID,
                    Type = config.Type,
                    Title = config.Title,
                    DisplayItem = config.DisplayItem,
                    EnableAudio = config.EnableAudio,
                    LimitValue = BasicMath.Division(LimitOf(config), precision),
                    Minimum = BasicMath.Division(config.SelectionRange.MinimumValue, precision),
                    Maximum = BasicMath.Division(config.SelectionRange.MaximumValue, precision)
                });
            }
        }

        public static void ToControlDataConfig(ref List<SystemAlertDataConfig> dataConfigs, ref SystemAlertRangeSelectionControlDataConfigCollection pSystemAlertControlDataConfigs)
        {
            pSystemAlertControlDataConfigs.Clear();
            foreach (SystemAlertDataConfig config in dataConfigs)
            {
                TuningSelectionRange range = config.SelectionRange;

                pSystemAlertControlDataConfigs.Add(new SystemAlertRangeSelectionControlDataConfig()
                {
                    DeviceUUID = config.DeviceUUID,
                    Type = config.Type,
                    Title = config.Title,
                    DisplayItem = config.DisplayItem,
                    EnableAudio = config.EnableAudio,
                    SelectionRange = new SystemAlertControlSelectionRange()
                    {
                        MinimumValue = BasicMath.Division(range.LowerValue, range.Precision),
                        MaximumValue = BasicMath.Division(range.UpperValue, range.Precision),
                        Minimum = BasicMath.Division(range.MinimumValue, range.Precision),
                        Maximum = BasicMath.Division(range.MaximumValue, range.Precision)
                    }
                });
            }
        }

        /// <summary>
        /// Writes what the rows hold into the items of the same sensors.
        /// </summary>
        public static void ToDataConfig(ref SystemAlertControlDataConfigCollection pSystemAlertControlDataConfigs, ref List<SystemAlertDataConfig> dataConfigs)
        {
            foreach (SystemAlertControlDataConfig row in pSystemAlertControlDataConfigs)
            {
                int index = SystemAlertDataConfig.IndexOf(row.DeviceUUID, ref dataConfigs);

                if (index >= 0)
                {
                    SystemAlertDataConfig config = dataConfigs[index];
                    int limit = SystemAlertControlDataConfig.Stored(row.LimitValue, config.SelectionRange.Precision);

                    config.DisplayItem = row.DisplayItem;
                    config.EnableAudio = row.EnableAudio;
                    if (config.SelectingRangeType == TuningSelectingRangeTypes.Lower)
                    {
                        config.SelectionRange.LowerValue = limit;
                    }
                    else
                    {
                        config.SelectionRange.UpperValue = limit;
                    }
                }
            }
        }

        public static void ToDataConfig(ref SystemAlertRangeSelectionControlDataConfigCollection pSystemAlertControlDataConfigs, ref List<SystemAlertDataConfig> dataConfigs)
        {
            foreach (SystemAlertRangeSelectionControlDataConfig row in pSystemAlertControlDataConfigs)
            {
                int index = SystemAlertDataConfig.IndexOf(row.DeviceUUID, ref dataConfigs);

                if (index >= 0)
                {
                    SystemAlertDataConfig config = dataConfigs[index];

                    config.DisplayItem = row.DisplayItem;
                    config.EnableAudio = row.EnableAudio;
                    config.SelectionRange.LowerValue = SystemAlertControlDataConfig.Stored(row.SelectionRange.MinimumValue, config.SelectionRange.Precision);
                    config.SelectionRange.UpperValue = SystemAlertControlDataConfig.Stored(row.SelectionRange.MaximumValue, config.SelectionRange.Precision);
                }
            }
        }
    }
}
