namespace Norrano.HardwareMonitor.Hardware
{
    using System;
    using Norrano.EnvironmentControl.Common.HardwareMonitor;

    /// <summary>
    /// One temperature sensor's reading (°C).
    /// </summary>
    public class TemperatureSensorData
    {
        public string Title { get; set; }

        public float Value { get; set; }
    }

    public static class TemperatureSensorDataConverter
    {
        /// <summary>
        /// The reading as hardware monitor data of device <paramref name="deviceIndex"/>, read at
        /// <paramref name="readTime"/>.
        /// </summary>
        public static void To(DateTime readTime, int deviceIndex, TemperatureSensorData source, ref HardwareMonitoredData destination)
        {
            destination.Type = SensorTypes.Temperature;
            destination.Title = source.Title;
            destination.Value = source.Value;
            destination.DeviceUUID = (ushort)deviceIndex;
        }
    }
}
