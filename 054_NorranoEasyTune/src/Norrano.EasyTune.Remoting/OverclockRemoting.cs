namespace Norrano.EasyTune.Remoting
{
    using System;
    using System.Collections.Generic;
    using Norrano.EasyTune.Common;
    using Norrano.EasyTune.Common.Overclock.Memory;
    using Norrano.EnvironmentControl.Common.Mainboard;

    /// <summary>
    /// The URIs under which the engine service publishes its overclock objects, on the channel of
    /// Norrano.Engine.Remoting.EngineRemoting (reached with EngineRemoting.GetObject).
    /// </summary>
    public static class OverclockRemoting
    {
        public const string OverclockTweakUri = "OverclockTweak";
        public const string OverclockBoostUri = "OverclockBoost";
        public const string MemoryTimingUri = "MemoryTiming";
        public const string PowerProtectionUri = "PowerProtection";
        public const string PlatformInformationUri = "PlatformInformation";
    }

    /// <summary>
    /// A value to write: the setting's group (TuningConfigDataType as a number; unused for memory
    /// timings), its item (application id, or the timing's register) and the value.
    /// </summary>
    [Serializable]
    public class TuningValue
    {
        public int Type { get; set; }

        public int Item { get; set; }

        public uint Value { get; set; }
    }

    /// <summary>
    /// The CPU tuning settings of the board: ratios (CoreFrequency, the atom cores as item 96), the
    /// base clock (NBFrequency), voltages (CorePower), memory frequency (MemFrequency) and the other
    /// groups of TuningConfigDataType but the power protection ones (<see cref="IPowerProtection"/>).
    /// The data filter keeps, on Intel, the core ratios of the Turbo 3.0 ids (0x40 on) or Turbo 2.0
    /// ids (0x03-0x08, 0x1C, 0x1D) and the voltages 33040, 4352, 4353; on AMD the ratio item 2 and
    /// the voltages 0x8005, 5, 6.
    /// </summary>
    public interface IOverclockTweak
    {
        bool IsSupported();

        /// <summary>
        /// Every setting, with ActiveValue and CurrentValue both the value set now.
        /// </summary>
        List<TuningConfigData> GetSettings();

        /// <summary>
        /// Writes the values; true when they take effect only after a restart.
        /// </summary>
        bool SetSettings(List<TuningValue> values);
    }

    /// <summary>
    /// The preset performance level (QuickBoostLevels as a number).
    /// </summary>
    public interface IOverclockBoost
    {
        bool IsSupported();

        int GetLevel();

        void SetLevel(int level);
    }

    /// <summary>
    /// The memory timings (registers of the memory controller).
    /// </summary>
    public interface IMemoryTiming
    {
        bool IsSupported();

        List<MemoryTimingConfigData> GetTimings();

        void SetTimings(List<TuningValue> values);
    }

    /// <summary>
    /// The power protection settings, one group at a time (PowerProtectionTypes as a number):
    /// low temperature voltage droop (settings of type IATCurrent), expected Imax current
    /// (NBPower), expected TVRM temperature (SOCPower).
    /// </summary>
    public interface IPowerProtection
    {
        bool IsSupported();

        List<TuningConfigData> GetSettings(int protectionType);

        void SetSettings(int protectionType, List<TuningValue> values);
    }

    /// <summary>
    /// What the processor and the memory are.
    /// </summary>
    public interface IPlatformInformation
    {
        ProcessorInfo GetProcessorInfo();

        MemorySummary GetMemorySummary();

        /// <summary>
        /// One entry a memory slot in use.
        /// </summary>
        List<MemoryInfo> GetMemoryModules();
    }
}
