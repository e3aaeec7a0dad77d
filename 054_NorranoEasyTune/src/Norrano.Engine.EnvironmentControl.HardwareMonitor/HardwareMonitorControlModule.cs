namespace Norrano.Engine.EnvironmentControl.HardwareMonitor
{
    using System;
    using Norrano.Engine.Remoting;
    using Norrano.EnvironmentControl.Common.HardwareMonitor;

    /// <summary>
    /// The board's sensor readings, read from the engine service's <see cref="IHardwareMonitor"/>.
    /// A call throws RemotingException while the service is not running.
    /// </summary>
    public class HardwareMonitorControlModule : IDisposable
    {
        private IHardwareMonitor m_engine;

        public HardwareMonitorControlModule()
        {
            m_engine = EngineRemoting.GetObject<IHardwareMonitor>(EngineRemoting.HardwareMonitorUri);
            SourceType = HardwareMonitorSourceTypes.EZTuneService;
        }

        public HardwareMonitorSourceTypes SourceType { get; private set; }

        public void Initialize(HardwareMonitorSourceTypes newSourceType)
        {
            SourceType = newSourceType;
        }

        /// <summary>
        /// Adds every reading to <paramref name="pDatas"/>, which is emptied first with
        /// <paramref name="bClearOutput"/>; with <paramref name="bRenewInstance"/> the engine
        /// object is looked up again first.
        /// </summary>
        public void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pDatas, bool bClearOutput, bool bRenewInstance)
        {
            if (bRenewInstance || m_engine == null)
            {
                m_engine = EngineRemoting.GetObject<IHardwareMonitor>(EngineRemoting.HardwareMonitorUri);
            }
            if (bClearOutput)
            {
                pDatas.Clear();
            }
            foreach (MonitoredSensor sensor in m_engine.GetMonitoredData())
            {
                pDatas.Add(new HardwareMonitoredData() { DeviceUUID = sensor.DeviceUUID, Title = sensor.Title, Type = (SensorTypes)sensor.Type, Value = sensor.Value });
            }
        }

        /// <summary>
        /// Puts the readings of one sensor type into <paramref name="pDatas"/>.
        /// </summary>
        public void GetCurrentMonitoredData(SensorTypes sensorType, ref HardwareMonitoredDataCollection pDatas)
        {
            HardwareMonitoredDataCollection all = new HardwareMonitoredDataCollection();

            GetCurrentMonitoredData(ref all, true, false);
            pDatas.Clear();
            pDatas.AddRange(all.FindAll(d => d.Type == sensorType));
        }

        public void Dispose()
        {
            m_engine = null;
        }
    }
}
