namespace Norrano.EasyTune.Common.Overclock
{
    using System;
    using Norrano.EasyTune.Common;

    /// <summary>
    /// A voltage setting with the safeguards that keep it in range.
    /// </summary>
    [Serializable]
    public class TuningConfigDataEx : TuningConfigData
    {
        public TuningSafeguardFeatures SafeguardFlags { get; set; }
    }

    /// <summary>
    /// The panel row of a <see cref="TuningConfigDataEx"/>.
    /// </summary>
    public class ControlConfigDataEx : ControlConfigData
    {
        public TuningSafeguardFeatures SafeguardFlags { get; set; }
    }

    /// <summary>
    /// The groups of the engine's power protection module.
    /// </summary>
    public enum PowerProtectionTypes
    {
        LowTemperatureVoltageDroop,
        ExpectImaxCurrent,
        ExpectTvrmTemperature
    }
}
