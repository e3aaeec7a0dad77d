namespace Norrano.EnvironmentControl.Common
{
    using System;
    using Norrano.EnvironmentControl.Common.HardwareMonitor;

    /// <summary>
    /// The device a temperature input belongs to.
    /// </summary>
    public enum ProductDeviceTypes
    {
        None,
        Motherboard,
        Graphics
    }

    public static partial class FindData
    {
        /// <summary>
        /// The index of the first reading of the type with the title (case ignored); -1 for none.
        /// </summary>
        public static int IndexOf(SensorTypes sensorType, string title, ref HardwareMonitoredDataCollection datas)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                if (datas[i].Type == sensorType && string.Equals(datas[i].Title, title, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
