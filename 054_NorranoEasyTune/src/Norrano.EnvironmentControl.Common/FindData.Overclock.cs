namespace Norrano.EnvironmentControl.Common
{
    using System.Collections.Generic;
    using Norrano.EasyTune.Common;
    using Norrano.EnvironmentControl.Common.HardwareMonitor;

    public static partial class FindData
    {
        /// <summary>
        /// The index of the first reading of the type from the sensor <paramref name="deviceUUID"/>; -1 for none.
        /// </summary>
        public static int IndexOf(SensorTypes sensorType, int deviceUUID, List<HardwareMonitoredData> datas)
        {
            return datas.FindIndex(d => d.Type == sensorType && d.DeviceUUID == deviceUUID);
        }

        /// <summary>
        /// The index of the first setting with the application id; -1 for none.
        /// </summary>
        public static int IndexOf(int applicationId, ref List<TuningConfigData> configs)
        {
            return configs.FindIndex(c => c.ApplicationId == applicationId);
        }

        public static int IndexOf(int applicationId, ref ControlConfigDataCollection configs)
        {
            for (int i = 0; i < configs.Count; i++)
            {
                if (configs[i].ApplicationId == applicationId)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
