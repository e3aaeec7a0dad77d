namespace Norrano.IC.Engine.EnvironmentControl.Mainboard
{
    using System;
    using System.Collections.Generic;
    using Norrano.EasyTune.Remoting;
    using Norrano.Engine.Remoting;
    using Norrano.EnvironmentControl.Common.HardwareMonitor;
    using Norrano.EnvironmentControl.Common.Mainboard;

    /// <summary>
    /// The processor and memory, as the engine service's <see cref="IPlatformInformation"/> tells
    /// them, and the processor's readings from its <see cref="IHardwareMonitor"/>.
    /// </summary>
    public partial class SystemInfoManagement
    {
        private readonly IPlatformInformation m_platform = EngineRemoting.GetObject<IPlatformInformation>(OverclockRemoting.PlatformInformationUri);

        /// <summary>
        /// Null when the service cannot be reached.
        /// </summary>
        public void GetProcessorInfo(out ProcessorInfo pInfo)
        {
            pInfo = Ask(() => m_platform.GetProcessorInfo());
        }

        public void GetMemoryInfo(out MemorySummary pInfo)
        {
            pInfo = Ask(() => m_platform.GetMemorySummary());
        }

        /// <summary>
        /// Adds the memory modules to <paramref name="pInfos"/>; none when the service cannot be reached.
        /// </summary>
        public void GetMemoryInfo(ref List<MemoryInfo> pInfos)
        {
            pInfos.AddRange(Ask(() => m_platform.GetMemoryModules()) ?? new List<MemoryInfo>());
        }

        /// <summary>
        /// Puts the processor's readings into <paramref name="pDatas"/> (voltages, VID and clocks;
        /// the pages look up the sensors 0x0000 Vcore, 0x0100 CPU clock and 0x0103 memory clock).
        /// Throws RemotingException while the service is not running.
        /// </summary>
        public void GetHardwareMonitor(ref List<HardwareMonitoredData> pDatas)
        {
            IHardwareMonitor monitor = EngineRemoting.GetObject<IHardwareMonitor>(EngineRemoting.HardwareMonitorUri);

            pDatas.Clear();
            foreach (MonitoredSensor sensor in monitor.GetMonitoredData())
            {
                SensorTypes type = (SensorTypes)sensor.Type;

                if (type == SensorTypes.Voltage || type == SensorTypes.VID || type == SensorTypes.Clock)
                {
                    pDatas.Add(new HardwareMonitoredData() { DeviceUUID = sensor.DeviceUUID, Title = sensor.Title, Type = type, Value = sensor.Value });
                }
            }
        }

        private static T Ask<T>(Func<T> question) where T : class
        {
            try
            {
                return question();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
