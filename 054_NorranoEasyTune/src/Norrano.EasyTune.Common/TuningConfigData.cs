namespace Norrano.EasyTune.Common
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The group of a tuning setting; a setting is one item of its group (its application id).
    /// The pages name the same group in several ways, so each group has its other names as
    /// members of the same value: the name the panels show it under, the name the apply and the
    /// engine modules split the settings by, and the name the data filter rules test.
    /// </summary>
    public enum TuningConfigDataType
    {
        None = 0,

        /// <summary>CPU core ratios (one item a core; the atom cores are application id 96).</summary>
        CoreFrequency = 1,
        CPU_Ratio = CoreFrequency,
        CPUCbPsmOverride = CoreFrequency,
        TuningConfigFrequency = CoreFrequency,

        /// <summary>The base clock (BCLK).</summary>
        NBFrequency = 2,
        Host_BCLK = NBFrequency,
        IGPUCbPsmOverride = NBFrequency,
        TuningConfigUncoreFrequency = NBFrequency,

        Uncore_Ratio = 3,
        DMIPsmOverride = Uncore_Ratio,

        /// <summary>The memory frequency.</summary>
        MemFrequency = 4,
        FrequencyMemory = MemFrequency,
        MemoryCbCh1SpdOverride = MemFrequency,
        TuningConfigMemoryFrequency = MemFrequency,

        FrequencyMemoryMultiplier = 5,

        /// <summary>The CPU voltages.</summary>
        CorePower = 6,
        Voltage = CorePower,
        AuxVoltage = CorePower,
        CPUCbPVoltageOverride = CorePower,
        TuningConfigVoltage = CorePower,

        TempVRMLevel = 7,
        DMIPVoltageOverride = TempVRMLevel,

        /// <summary>The power protection settings (engine: low temperature voltage droop,
        /// expected Imax current, expected TVRM temperature).</summary>
        IATCurrent = 8,
        ConfigPowerControl = IATCurrent,
        NBPower = 9,
        ConfigVoltageControl = NBPower,
        SOCPower = 10,
        ConfigPowerProtectionSetting = SOCPower,

        VoltageMemory = 11,
        SaVoltageOverride = 12,
        CpuAuxVoltageOverride = 13,
        CpuInputVoltageOverride = 14,
        PowerLimit1 = 15,
        PowerLimit2 = 16,
        CurrentLimit = 17,
        CpuLoadLineCalibration = 18,
        Mode = 19,
        Ratio = 20,
        Bclk = 21,
        FhaeDdr = 22,
        PowerLimit = 23
    }

    /// <summary>
    /// The features that keep a setting in a safe range.
    /// </summary>
    [Flags]
    public enum TuningSafeguardFeatures
    {
        None = 0
    }

    /// <summary>
    /// What the CPU page does with the selected profile when it starts: show the hardware's
    /// settings, or write the profile to the hardware first.
    /// </summary>
    public enum SetupProfilePolicyTypes
    {
        ReadSetting,
        SetupFromProfile
    }

    /// <summary>
    /// The values a setting can take: from BaseValue to MaximumValue in steps of Increment (one
    /// value when Increment is 0). A value stands for value / Precision of its unit.
    /// </summary>
    [Serializable]
    public class TuningValueRange
    {
        public uint BaseValue { get; set; }

        public uint MaximumValue { get; set; }

        public uint Increment { get; set; }

        public uint Precision { get; set; }
    }

    /// <summary>
    /// A tuning setting as the engine reports it: the value set now (ActiveValue), the value
    /// chosen on the page (CurrentValue) and the default, with the values it can take.
    /// </summary>
    [Serializable]
    public class TuningConfigData : ICloneable
    {
        public TuningConfigData()
        {
            ValueRanges = new List<TuningValueRange>();
        }

        public int ApplicationId { get; set; }

        /// <summary>
        /// The application id of the setting this one depends on (a mode setting), 0 for none.
        /// </summary>
        public int ApplicationId4Relative { get; set; }

        public string Title { get; set; }

        public string Unit { get; set; }

        public TuningConfigDataType Type { get; set; }

        public uint CurrentValue { get; set; }

        public uint ActiveValue { get; set; }

        public uint DefaultValue { get; set; }

        public bool IsEditable { get; set; }

        public List<TuningValueRange> ValueRanges { get; set; }

        public virtual object Clone()
        {
            TuningConfigData copy = (TuningConfigData)MemberwiseClone();
            copy.ValueRanges = ValueRanges.ConvertAll(r => new TuningValueRange() { BaseValue = r.BaseValue, MaximumValue = r.MaximumValue, Increment = r.Increment, Precision = r.Precision });
            return copy;
        }
    }

    /// <summary>
    /// A setting to write: its group, item and value.
    /// </summary>
    [Serializable]
    public class SaveTunningConfigData : ICloneable
    {
        public TuningConfigDataType Type { get; set; }

        public int ApplicationId { get; set; }

        public uint CurrentValue { get; set; }

        public bool IsEditable { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// A setting as a profile file keeps it.
    /// </summary>
    public class OverclockProfileData
    {
        public TuningConfigDataType Type { get; set; }

        public int ApplicationId { get; set; }

        public uint CurrentValue { get; set; }
    }
}
