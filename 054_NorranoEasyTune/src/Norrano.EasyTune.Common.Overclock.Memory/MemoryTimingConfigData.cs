namespace Norrano.EasyTune.Common.Overclock.Memory
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;

    /// <summary>
    /// A memory timing as the engine reports it: a register of the memory controller, its value
    /// and the values it can take.
    /// </summary>
    [Serializable]
    public class MemoryTimingConfigData : ICloneable
    {
        public int Register { get; set; }

        public string Title { get; set; }

        public uint CurrentValue { get; set; }

        public uint MinimumValue { get; set; }

        public uint MaximumValue { get; set; }

        public bool IsEditable { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// A timing as the panel shows it: the values from MinimumValue on as texts, and the positions
    /// of the set and the chosen value.
    /// </summary>
    public class ControlMemoryTimingConfigData : INotifyPropertyChanged, ICloneable
    {
        private int m_currentIndex;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Register { get; set; }

        public string Title { get; set; }

        public uint MinimumValue { get; set; }

        public List<string> Parameters { get; set; } = new List<string>();

        public int CurrentIndex
        {
            get { return m_currentIndex; }
            set { m_currentIndex = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentIndex))); }
        }

        public int ActiveIndex { get; set; }

        public bool IsEditable { get; set; }

        public bool IsChanged
        {
            get { return CurrentIndex != ActiveIndex; }
        }

        public object Clone()
        {
            ControlMemoryTimingConfigData copy = (ControlMemoryTimingConfigData)MemberwiseClone();
            copy.PropertyChanged = null;
            copy.Parameters = new List<string>(Parameters);
            return copy;
        }
    }

    public class ControlMemoryTimingConfigDataCollection : ObservableCollection<ControlMemoryTimingConfigData>
    {
    }

    public class MemoryTimingConfigDataConverter
    {
        /// <summary>
        /// The panel rows of the timings; <paramref name="destination"/> is emptied first.
        /// </summary>
        public void ToControlConfigDataALL(ref List<MemoryTimingConfigData> source, ref ControlMemoryTimingConfigDataCollection destination)
        {
            destination.Clear();
            foreach (MemoryTimingConfigData timing in source)
            {
                ControlMemoryTimingConfigData row = new ControlMemoryTimingConfigData()
                {
                    Register = timing.Register,
                    Title = timing.Title,
                    MinimumValue = timing.MinimumValue,
                    IsEditable = timing.IsEditable,
                    ActiveIndex = (int)(timing.CurrentValue - timing.MinimumValue),
                    CurrentIndex = (int)(timing.CurrentValue - timing.MinimumValue)
                };

                for (uint value = timing.MinimumValue; value <= timing.MaximumValue; value++)
                {
                    row.Parameters.Add(value.ToString(CultureInfo.InvariantCulture));
                }
                destination.Add(row);
            }
        }

        /// <summary>
        /// The chosen value of each row; <paramref name="destination"/> is emptied first.
        /// </summary>
        public void ToSaveTunningConfigData(ref ControlMemoryTimingConfigDataCollection source, ref List<MemoryTimingConfigData> destination)
        {
            destination.Clear();
            foreach (ControlMemoryTimingConfigData row in source)
            {
                destination.Add(ToConfigData(row));
            }
        }

        /// <summary>
        /// The timings whose chosen value in <paramref name="current"/> differs from the value in
        /// <paramref name="previous"/>, with the chosen value; <paramref name="modified"/> is emptied first.
        /// </summary>
        public void FindDifferent(List<MemoryTimingConfigData> previous, List<ControlMemoryTimingConfigData> current, ref List<MemoryTimingConfigData> modified)
        {
            modified.Clear();
            foreach (ControlMemoryTimingConfigData row in current)
            {
                MemoryTimingConfigData timing = previous.Find(t => t.Register == row.Register);
                MemoryTimingConfigData chosen = ToConfigData(row);

                if (timing != null && timing.CurrentValue != chosen.CurrentValue)
                {
                    chosen.Title = timing.Title;
                    chosen.MaximumValue = timing.MaximumValue;
                    modified.Add(chosen);
                }
            }
        }

        private static MemoryTimingConfigData ToConfigData(ControlMemoryTimingConfigData row)
        {
            return new MemoryTimingConfigData()
            {
                Register = row.Register,
                Title = row.Title,
                MinimumValue = row.MinimumValue,
                MaximumValue = row.MinimumValue + (uint)Math.Max(row.Parameters.Count - 1, 0),
                CurrentValue = row.MinimumValue + (uint)Math.Max(row.CurrentIndex, 0),
                IsEditable = row.IsEditable
            };
        }
    }
}
