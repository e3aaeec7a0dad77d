namespace Norrano.IC.Engine.Overclock
{
    using System;
    using System.Collections.Generic;
    using Norrano.EasyTune.Common;
    using Norrano.EasyTune.Common.Overclock.QuickBoost;
    using Norrano.EasyTune.Remoting;
    using Norrano.Engine.Remoting;

    /// <summary>
    /// The CPU tuning settings, through the engine service's <see cref="IOverclockTweak"/>. Get and
    /// Set throw RemotingException while the service is not running.
    /// </summary>
    public class OverclockAdvancedTweak
    {
        private readonly IOverclockTweak m_engine = EngineRemoting.GetObject<IOverclockTweak>(OverclockRemoting.OverclockTweakUri);

        /// <summary>
        /// False also when the service cannot be reached.
        /// </summary>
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
        /// Puts every setting into <paramref name="pConfigs"/>, which is emptied first.
        /// </summary>
        public void Get(ref List<TuningConfigData> pConfigs)
        {
            List<TuningConfigData> settings = m_engine.GetSettings();

            pConfigs.Clear();
            pConfigs.AddRange(settings);
        }

        public void Set(List<SaveTunningConfigData> newConfigs, out bool pbRebootSystem)
        {
            pbRebootSystem = m_engine.SetSettings(ToValues(newConfigs));
        }

        internal static List<TuningValue> ToValues(List<SaveTunningConfigData> configs)
        {
            return configs.ConvertAll(c => new TuningValue() { Type = (int)c.Type, Item = c.ApplicationId, Value = c.CurrentValue });
        }
    }

    /// <summary>
    /// The preset performance level, through the engine service's <see cref="IOverclockBoost"/>.
    /// </summary>
    public class OverclockBoostTweak
    {
        private readonly IOverclockBoost m_engine = EngineRemoting.GetObject<IOverclockBoost>(OverclockRemoting.OverclockBoostUri);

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

        public QuickBoostLevels CurrentLevel
        {
            get { return (QuickBoostLevels)m_engine.GetLevel(); }
        }

        public void SetLevel(QuickBoostLevels newLevel)
        {
            m_engine.SetLevel((int)newLevel);
        }
    }
}
