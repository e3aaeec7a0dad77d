namespace Norrano.Engine.Remoting
{
    using System;

    /// <summary>
    /// The engine object that reads the board's sensors. The service publishes it under
    /// <see cref="EngineRemoting.HardwareMonitorUri"/>.
    /// </summary>
    public interface IHardwareMonitor
    {
        /// <summary>
        /// The current reading of every sensor.
        /// </summary>
        MonitoredSensor[] GetMonitoredData();

        /// <summary>
        /// The temperature sensors of the graphics cards in °C; none without a card.
        /// </summary>
        float[] GetGraphicsCardTemperatures();
    }

    /// <summary>
    /// One reading. Type is the value of Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes
    /// (1 temperature °C, 2 voltage V, 3 fan rpm, 4 clock MHz, 5 VID V, 6 sound level dB). The fan
    /// page finds fans and temperature inputs by the names <see cref="IFanControl"/> gives them,
    /// the processor's temperature as "CPU" and a noise meter as "Noise Level".
    /// </summary>
    [Serializable]
    public class MonitoredSensor
    {
        public ushort DeviceUUID { get; set; }

        public string Title { get; set; }

        public int Type { get; set; }

        public float Value { get; set; }
    }
}
