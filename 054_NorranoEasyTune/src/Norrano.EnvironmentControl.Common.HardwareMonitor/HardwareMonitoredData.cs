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
        public string DeviceUUID { get; set; }

        public string Title { get; set; }

        public SensorTypes Type { get; set; }

        public float Value { get; set; }
    }

    public class HardwareMonitoredDataCollection : List<HardwareMonitoredData>
    {
    }
}
