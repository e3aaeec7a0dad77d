using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.SIV.Profile;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert;
using Norrano.SIV.UnifiedManagement.HardwareMonitor.Alert;

namespace GCCMbSensord
{
    /// <summary>
    /// The alert file that the overclock page writes into the folder (SystemAlertConfig.xml): read
    /// at the start and again whenever it changes, and the check of the sensors' readings against
    /// its watched items.
    /// </summary>
    internal class SystemAlertMonitor : IDisposable
    {
        private readonly SystemAlertDataConfigSimpleStream m_file;
        private readonly MonitorConfigFileChange m_watcher;

        public SystemAlertMonitor(string folder)
        {
            m_file = new SystemAlertDataConfigSimpleStream(ProfileSaveTypes.Local, folder);
            Profile = m_file.Read();
            m_watcher = new MonitorConfigFileChange(folder, SystemAlertDataConfigSimpleStream.TXT_FILE_NAME);
            m_watcher.FileChanged += (sender, e) =>
            {
                // A file caught half written is read at its next change; until then the last one stands.
                Profile = m_file.Read() ?? Profile;
                Changed?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>
        /// Raised on a pool thread once the changed file has been read.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// The file's content; null while there is none.
        /// </summary>
        public SystemAlertProfile Profile { get; private set; }

        /// <summary>
        /// Whether any item is watched; the agent has nothing to do otherwise.
        /// </summary>
        public bool IsEnable => Profile != null && Profile.AllItems().Any(i => i.DisplayItem);

        /// <summary>
        /// Seconds between two readings of the sensors.
        /// </summary>
        public int CycleDetection => Profile == null || Profile.CycleDetection <= 0 ? 3 : Profile.CycleDetection;

        /// <summary>
        /// One line for each watched item whose sensor reads below its lower or above its upper limit.
        /// </summary>
        public List<NotifyObject> Check(List<HardwareMonitoredData> readings)
        {
            var alerts = new List<NotifyObject>();
            foreach (SystemAlertDataConfig item in Profile?.AllItems().Where(i => i.DisplayItem) ?? Enumerable.Empty<SystemAlertDataConfig>())
            {
                int index = FindData.IndexOf(item.Type, item.DeviceUUID, readings);
                if (index < 0)
                {
                    continue;
                }
                TuningSelectionRange range = item.SelectionRange;
                float precision = range.Precision == 0 ? 1 : range.Precision;
                float value = readings[index].Value;
                if (item.SelectingRangeType.HasFlag(TuningSelectingRangeTypes.Lower) && value * precision < range.LowerValue)
                {
                    alerts.Add(new NotifyObject() { Title = item.Title, Message = $"{value} < {range.LowerValue / precision}", EnableAudio = item.EnableAudio });
                }
                else if (item.SelectingRangeType.HasFlag(TuningSelectingRangeTypes.Upper) && value * precision > range.UpperValue)
                {
                    alerts.Add(new NotifyObject() { Title = item.Title, Message = $"{value} > {range.UpperValue / precision}", EnableAudio = item.EnableAudio });
                }
            }
            return alerts;
        }

        public void Dispose()
        {
            m_watcher.Dispose();
        }
    }
}
