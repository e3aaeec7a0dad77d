/*
 * Wraps the engine service's auto fan stop object. The constructor fetches it and asks once
 * whether fans can be stopped. Read turns each engine setting into a panel config, and Write turns
 * configs back into settings and sends them as one array. Both support flags are set only in the
 * constructor.
 */
namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Norrano.Engine.Remoting;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;

    /// <summary>
    /// The auto fan stop (0 dB) settings, kept by the engine service's <see cref="IAutoFanStop"/>.
    /// </summary>
    public class AutoFanStopManagementModule
    {
        private readonly IAutoFanStop m_engine;

        /// <summary>
        /// Asks the engine once whether the board can stop fans.
        /// </summary>
        public AutoFanStopManagementModule()
        {
            m_engine = EngineRemoting.GetObject<IAutoFanStop>(EngineRemoting.AutoFanStopUri);
            try
            {
                // IsSupported is assigned before IsEngineSupported, so the engine flag becomes
                // true only after the call has returned. If the call throws, IsSupported keeps its
                // default false.
                IsSupported = m_engine.IsSupported();
                IsEngineSupported = true;
            }
            catch (Exception)
            {
                IsEngineSupported = false;
            }
        }

        /// <summary>
        /// Whether the engine service answered.
        /// </summary>
        public bool IsEngineSupported { get; private set; }

        public bool IsSupported { get; private set; }

        /// <summary>
        /// Adds the board's settings to <paramref name="pConfigs"/>.
        /// </summary>
        public void Read(ref List<AutoFanStopConfig> pConfigs)
        {
            // The list is not emptied first, so reading twice into the same list adds each setting
            // again. Exceptions from the engine are not caught here, unlike in the constructor.
            foreach (AutoFanStopSetting setting in m_engine.Read())
            {
                AutoFanStopConfig config = new AutoFanStopConfig() { Index = setting.Index, Title = setting.Title, IsEnabled = setting.IsEnabled };

                // The engine's flat fields TemperatureInput, MinimumValue and DebounceValue go
                // into the nested temperature input config. Write maps them back the same way.
                config.TemperatureInputConfig.Index = setting.TemperatureInput;
                config.TemperatureInputConfig.MinimumValue = setting.MinimumValue;
                config.TemperatureInputConfig.DebounceValue = setting.DebounceValue;
                pConfigs.Add(config);
            }
        }

        public bool Write(List<AutoFanStopConfig> newConfigs)
        {
            // ToArray builds every setting before the engine call, and the engine's answer is
            // returned as it is.
            return m_engine.Write(newConfigs.Select(c => new AutoFanStopSetting()
            {
                Index = c.Index,
                Title = c.Title,
                IsEnabled = c.IsEnabled,
                TemperatureInput = c.TemperatureInputConfig.Index,
                MinimumValue = c.TemperatureInputConfig.MinimumValue,
                DebounceValue = c.TemperatureInputConfig.DebounceValue
            }).ToArray());
        }
    }
}
