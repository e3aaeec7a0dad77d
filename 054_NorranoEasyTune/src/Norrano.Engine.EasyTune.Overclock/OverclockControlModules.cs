namespace Norrano.Engine.EasyTune.Overclock
{
    using System;
    using System.Collections.Generic;
    using Norrano.EasyTune.Common;
    using Norrano.EasyTune.Common.Overclock;
    using Norrano.EasyTune.Common.Overclock.Memory;
    using Norrano.EasyTune.Remoting;
    using Norrano.Engine.Remoting;

    /// <summary>
    /// The memory timings, through the engine service's <see cref="IMemoryTiming"/>.
    /// </summary>
    public class MemoryTimingControlModule
    {
        private readonly IMemoryTiming m_engine = EngineRemoting.GetObject<IMemoryTiming>(OverclockRemoting.MemoryTimingUri);

        public bool IsSupported
        {
            get
            {
                try
                {
                    return m_engine.IsSupported();
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Puts every timing into <paramref name="pConfigs"/>, which is emptied first.
        /// </summary>
        public void GetConfig(ref List<MemoryTimingConfigData> pConfigs)
        {
            List<MemoryTimingConfigData> timings = m_engine.GetTimings();

            pConfigs.Clear();
            pConfigs.AddRange(timings);
        }

        public void SetConfig(ref List<MemoryTimingConfigData> newConfigs)
        {
            m_engine.SetTimings(newConfigs.ConvertAll(t => new TuningValue() { Item = t.Register, Value = t.CurrentValue }));
        }
    }

    /// <summary>
    /// The power protection settings, through the engine service's <see cref="IPowerProtection"/>.
    /// </summary>
    public class PowerProtectionControlModule
    {
        private readonly IPowerProtection m_engine = EngineRemoting.GetObject<IPowerProtection>(OverclockRemoting.PowerProtectionUri);

        /// <summary>
        /// False also when the service cannot be reached.
        /// </summary>
        public bool IsSupport()
        {
            try
            {
                return m_engine.IsSupported();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Puts the settings of the group into <paramref name="pConfigs"/>, which is emptied first.
        /// </summary>
        public void GetData(PowerProtectionTypes protectionType, ref List<TuningConfigData> pConfigs)
        {
            List<TuningConfigData> settings = m_engine.GetSettings((int)protectionType);

            pConfigs.Clear();
            pConfigs.AddRange(settings);
        }

        public void SetData(PowerProtectionTypes protectionType, ref List<SaveTunningConfigData> newConfigs)
        {
            m_engine.SetSettings((int)protectionType, newConfigs.ConvertAll(c => new TuningValue() { Type = (int)c.Type, Item = c.ApplicationId, Value = c.CurrentValue }));
        }
    }
}
