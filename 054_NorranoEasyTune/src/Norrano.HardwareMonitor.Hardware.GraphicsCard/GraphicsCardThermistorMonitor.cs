namespace Norrano.HardwareMonitor.Hardware.GraphicsCard
{
    using System;
    using System.Collections.Generic;
    using System.Management;
    using Norrano.Engine.Remoting;

    /// <summary>
    /// The graphics cards' temperature sensors, read by the engine service
    /// (<see cref="IHardwareMonitor.GetGraphicsCardTemperatures"/>).
    /// </summary>
    public class GraphicsCardThermistorMonitor
    {
        private readonly IHardwareMonitor m_engine = EngineRemoting.GetObject<IHardwareMonitor>(EngineRemoting.HardwareMonitorUri);

        /// <summary>
        /// Puts one entry a sensor into <paramref name="pSensors"/>, titled "GPU n".
        /// </summary>
        public void Read(ref List<TemperatureSensorData> pSensors)
        {
            float[] temperatures = m_engine.GetGraphicsCardTemperatures();

            pSensors.Clear();
            for (int i = 0; i < temperatures.Length; i++)
            {
                pSensors.Add(new TemperatureSensorData() { Title = "GPU " + i, Value = temperatures[i] });
            }
        }
    }

    /// <summary>
    /// Asks Windows (WMI Win32_VideoController) whether a display adapter is installed.
    /// </summary>
    public class WmiVideoControllerCheck
    {
        /// <summary>
        /// False also when WMI cannot be asked.
        /// </summary>
        public bool IsAnyExist()
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Name FROM Win32_VideoController"))
                using (ManagementObjectCollection controllers = searcher.Get())
                {
                    return controllers.Count > 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
