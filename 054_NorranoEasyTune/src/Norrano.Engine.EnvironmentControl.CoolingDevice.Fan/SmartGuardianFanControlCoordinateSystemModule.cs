namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Norrano.Engine.Remoting;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
    using Norrano.EnvironmentControl.Common.HardwareMonitor;
    using Norrano.SystemInformation.Mainboard;

    /// <summary>
    /// What a fan control module drives: how many fan controls, on which board.
    /// </summary>
    public class FanControlHardwareInfo
    {
        public int FanControlCount { get; set; }

        public ulong GroupNumber { get; set; }
    }

    /// <summary>
    /// The fan controls of the board: their curves, temperature inputs, names and readings.
    /// </summary>
    public interface ISmartGuardianFanControlCoordinateSystem
    {
        bool IsSupported { get; }

        FanControlHardwareInfo HardwareInfo { get; }

        void Get(int fanControlIndex, ref SmartFanDataPointSet pCurrentConfig);

        void Set(int fanControlIndex, SmartFanDataPointSet newConfig);

        void GetTemperatureInputSelection(int fanControlIndex, out int pTemperatureInputIndex);

        void SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputIndex);

        void GetSensorTitle(SensorTypes sensorType, int sensorIndex, out string pTitle);

        void GetHardwareMonitorDatas(ref List<float> pFanSpeeds, ref List<float> pTemperatures);
    }

    /// <summary>
    /// The fan controls of a V5_2 board (slope and stair curves), driven by the engine service's
    /// <see cref="IFanControl"/>. Not supported when the service cannot be reached or the board has
    /// no fan control; calls made then throw RemotingException.
    /// </summary>
    public class SmartGuardianFanControlCoordinateSystemModule : ISmartGuardianFanControlCoordinateSystem, IDisposable
    {
        private IFanControl m_engine;

        public SmartGuardianFanControlCoordinateSystemModule()
        {
            ulong groupNumber = 0;

            HardwareInfo = new FanControlHardwareInfo();
            m_engine = EngineRemoting.GetObject<IFanControl>(EngineRemoting.FanControlUri);
            try
            {
                HardwareInfo.FanControlCount = m_engine.GetFanControlCount();
            }
            catch (Exception)
            {
                HardwareInfo.FanControlCount = 0;
            }
            MotherboardGroupNumber.Instance.GetGroupNumber(out groupNumber);
            HardwareInfo.GroupNumber = groupNumber;
        }

        public bool IsSupported
        {
            get { return m_engine != null && HardwareInfo.FanControlCount > 0; }
        }

        public FanControlHardwareInfo HardwareInfo { get; private set; }

        public void Get(int fanControlIndex, ref SmartFanDataPointSet pCurrentConfig)
        {
            FanCurve curve = m_engine.GetCurve(fanControlIndex);

            pCurrentConfig.Mode = (FanConfigMode)curve.Mode;
            pCurrentConfig.DeltaTemperature = curve.DeltaTemperature;
            pCurrentConfig.DataPoints.Clear();
            for (int i = 0; i < curve.Temperatures.Length; i++)
            {
                pCurrentConfig.DataPoints.Add(new SmartFanDataPoint(curve.Temperatures[i], curve.Pwms[i]));
            }
        }

        public void Set(int fanControlIndex, SmartFanDataPointSet newConfig)
        {
            m_engine.SetCurve(fanControlIndex, new FanCurve()
            {
                Mode = (int)newConfig.Mode,
                DeltaTemperature = newConfig.DeltaTemperature,
                Temperatures = newConfig.DataPoints.Select(p => p.X).ToArray(),
                Pwms = newConfig.DataPoints.Select(p => p.Y).ToArray()
            });
        }

        public void GetTemperatureInputSelection(int fanControlIndex, out int pTemperatureInputIndex)
        {
            pTemperatureInputIndex = m_engine.GetTemperatureInput(fanControlIndex);
        }

        public void SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputIndex)
        {
            m_engine.SetTemperatureInput(fanControlIndex, newTemperatureInputIndex);
        }

        /// <summary>
        /// The name of a fan control or a temperature input; empty for other sensors.
        /// </summary>
        public void GetSensorTitle(SensorTypes sensorType, int sensorIndex, out string pTitle)
        {
            switch (sensorType)
            {
                case SensorTypes.Fan:
                    pTitle = m_engine.GetFanTitle(sensorIndex);
                    break;
                case SensorTypes.Temperature:
                    pTitle = m_engine.GetTemperatureTitle(sensorIndex);
                    break;
                default:
                    pTitle = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// The fan speeds by fan control and the temperatures by input.
        /// </summary>
        public void GetHardwareMonitorDatas(ref List<float> pFanSpeeds, ref List<float> pTemperatures)
        {
            pFanSpeeds.Clear();
            pFanSpeeds.AddRange(m_engine.GetFanSpeeds());
            pTemperatures.Clear();
            pTemperatures.AddRange(m_engine.GetTemperatures());
        }

        public void Dispose()
        {
            m_engine = null;
        }
    }

    /// <summary>
    /// The fan controls of a T5_2 board (slope curves); the engine service drives them through the
    /// same <see cref="IFanControl"/>.
    /// </summary>
    public class SmartGuardianFanControlModuleEx : SmartGuardianFanControlCoordinateSystemModule
    {
    }
}
