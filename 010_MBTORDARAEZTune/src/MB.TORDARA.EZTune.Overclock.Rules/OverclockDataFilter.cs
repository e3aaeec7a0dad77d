namespace MB.TORDARA.EZTune.Overclock.Rules
{
    using System;
    using System.Collections.Generic;
    using MB.TORDARA.EZTune.Overclock.Rules.AMD;
    using MB.TORDARA.EZTune.Overclock.Rules.Intel;
    using Norrano.EasyTune.Common;
    using Norrano.Processor;

    /// <summary>
    /// The rules the settings of a processor follow, parsed from them.
    /// </summary>
    [Flags]
    public enum OverclockDataFilterRules
    {
        None = 0,
        General = 0x1,
        IntelTurboBoost2dot0 = 0x2,
        IntelTurboBoost3dot0 = 0x4
    }

    /// <summary>
    /// Which settings the pages leave out, by the processor's maker (the Intel and AMD filters)
    /// and the rules parsed so far. Nothing is left out before a rule is known or for another maker.
    /// </summary>
    public class OverclockDataFilter
    {
        private OverclockDataFilter()
        {
        }

        public static OverclockDataFilter Instance { get; } = new OverclockDataFilter();

        public OverclockDataFilterRules Rules { get; set; }

        /// <summary>
        /// The rules of the settings: the Intel rules on an Intel processor, General on an AMD one.
        /// </summary>
        public static OverclockDataFilterRules ParseRule(List<TuningConfigData> targetConfigs)
        {
            if (targetConfigs == null || targetConfigs.Count == 0)
            {
                return OverclockDataFilterRules.None;
            }

            switch (Vendor())
            {
                case ProcessorVendors.Intel:
                    return IntelOverclockDataFilter.ParseRule(targetConfigs);

                case ProcessorVendors.AMD:
                    return OverclockDataFilterRules.General;

                default:
                    return OverclockDataFilterRules.None;
            }
        }

        public bool IsIgnoreFrequencyData(TuningConfigData targetData, bool bNoMemoryData)
        {
            switch (Rules == OverclockDataFilterRules.None ? ProcessorVendors.Unknown : Vendor())
            {
                case ProcessorVendors.Intel:
                    return IntelOverclockDataFilter.IsIgnoreFrequencyData(targetData, bNoMemoryData, Rules);

                case ProcessorVendors.AMD:
                    return AmdOverclockDataFilter.IsIgnoreFrequencyData(targetData, bNoMemoryData);

                default:
                    return targetData == null;
            }
        }

        public bool IsIgnorePowerAndVoltageData(TuningConfigData targetData)
        {
            switch (Rules == OverclockDataFilterRules.None ? ProcessorVendors.Unknown : Vendor())
            {
                case ProcessorVendors.Intel:
                    return IntelOverclockDataFilter.IsIgnorePowerAndVoltageData(targetData);

                case ProcessorVendors.AMD:
                    return AmdOverclockDataFilter.IsIgnorePowerAndVoltageData(targetData);

                default:
                    return targetData == null;
            }
        }

        /// <summary>
        /// Both filters keep every memory frequency, so only a missing setting is left out.
        /// </summary>
        public bool IsIgnoreMemoryData(TuningConfigData targetData)
        {
            return targetData == null;
        }

        private static ProcessorVendors Vendor()
        {
            ProcessorVendors vendor;
            uint productId;

            ProcessorInterpretor.GetManuature(out vendor, out productId);
            return vendor;
        }
    }
}
