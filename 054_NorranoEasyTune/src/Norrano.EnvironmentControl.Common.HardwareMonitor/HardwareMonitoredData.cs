namespace Norrano.EnvironmentControl.Common.HardwareMonitor
{
    using System.Collections.Generic;

    /// <summary>
    /// The kind of a sensor. FrequencyGHztypes is another name of SoundMeter (the noise level is
    /// looked up under both).
    /// </summary>
    public enum SensorTypes
    {
        None,
        Temperature,
        Voltage,
        Fan,
        Clock,
        VID,
        SoundMeter,
        NA,
        FrequencyGHztypes = SoundMeter
    }

    /// <summary>
    /// Where the hardware monitor reads from: the engine service as asked, or its cached readings.
    /// </summary>
    public enum HardwareMonitorSourceTypes
    {
        EZTuneService,
        Asynchronous
    }

    /// <summary>
    /// One reading of a sensor.
    /// </summary>
    public class HardwareMonitoredData
    {
        /// <summary>
        /// The id of the sensor: the overclock pages find a reading by its type and id, and the
        /// system alert keys its items on it.
        /// </summary>
        public ushort DeviceUUID { get; set; }

        public string Title { get; set; }

        public SensorTypes Type { get; set; }

        public float Value { get; set; }
    }

    public class HardwareMonitoredDataCollection : List<HardwareMonitoredData>
    {
    }
}
