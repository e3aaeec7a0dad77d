/*
 * Reduces a set of OverclockDisableFunctions flags to the subsets that concern CPU frequency or
 * voltage, and maps voltage flags to the application ids of the tuning items they cover.
 * ParseCPUFrequency and ParseVoltage both pass to Parse, which keeps only the listed flags that
 * the source contains. GetVoltageApplicationId reads the processor vendor to choose between the
 * Intel and AMD id constants defined in the rule filters. The power variants give nothing back:
 * ParsePowerProtection always yields None, and GetPowerApplicationId only empties the list.
 */
using System.Collections.Generic;

using Norrano.Processor;

using MB.TORDARA.EZTune.Overclock.Rules.Intel;
using MB.TORDARA.EZTune.Overclock.Rules.AMD;

namespace MB.TORDARA.EZTune.Overclock.BlackList
{    
    internal class OverclockMbBlackListHelper
    {
        /// <summary>
        /// Keeps only the CPUBclk and CPURatio bits of the source. For example, a source of CPUBclk
        /// | VOLTVCoreMode yields CPUBclk, and a source with neither bit yields None.
        /// </summary>
        public static void ParseCPUFrequency(OverclockDisableFunctions sourceValue,
                                                 out OverclockDisableFunctions destinationValue)
        {
            List<OverclockDisableFunctions> compareValue = null;

            destinationValue = OverclockDisableFunctions.None;

            if (sourceValue == OverclockDisableFunctions.None)
            {
                return;
            }

            compareValue = new List<OverclockDisableFunctions>();
            compareValue.Add(OverclockDisableFunctions.CPUBclk);
            compareValue.Add(OverclockDisableFunctions.CPURatio);

            OverclockMbBlackListHelper.Parse(sourceValue,
                                                compareValue,
                                                out destinationValue);
        }

        /// <summary>
        /// Does the same masking as ParseCPUFrequency, but for the VOLTVCoreMode and VOLTVaxgMode
        /// bits.
        /// </summary>
        public static void ParseVoltage(OverclockDisableFunctions sourceValue,
                                        out OverclockDisableFunctions destinationValue)
        {
            List<OverclockDisableFunctions> compareValue = null;

            destinationValue = OverclockDisableFunctions.None;

            if (sourceValue == OverclockDisableFunctions.None)
            {
                return;
            }

            compareValue = new List<OverclockDisableFunctions>();

            compareValue.Add(OverclockDisableFunctions.VOLTVCoreMode);

            compareValue.Add(OverclockDisableFunctions.VOLTVaxgMode);

            OverclockMbBlackListHelper.Parse(sourceValue,
                                                compareValue,
                                                out destinationValue);
        }

        /// <summary>
        /// Ignores the source and always returns None.
        /// </summary>
        public static void ParsePowerProtection(OverclockDisableFunctions sourceValue,
                                                    out OverclockDisableFunctions destinationValue)
        {
            destinationValue = OverclockDisableFunctions.None;
        }

        /// <summary>
        /// Builds the result by OR-ing in each candidate flag that HasFlag finds in the source, so
        /// the output is the part of the source that appears in the candidate list. A None source,
        /// or a null or empty list, gives None.
        /// </summary>
        public static void Parse(OverclockDisableFunctions sourceValue,
                                    List<OverclockDisableFunctions> compareValue,
                                    out OverclockDisableFunctions destinationValue)
        {
            destinationValue = OverclockDisableFunctions.None;

            if (sourceValue == OverclockDisableFunctions.None)
            {
                return;
            }

            if (compareValue == null || compareValue.Count == 0)
            {
                return;
            }

            foreach (var tempFunction in compareValue)
            {
                if (sourceValue.HasFlag(tempFunction))
                {
                    destinationValue = destinationValue | tempFunction;
                }
            }
        }

        /// <summary>
        /// Fills the caller's list in place, clearing whatever it held first. A null list is left
        /// alone and nothing is reported back. The VCoreMode ids depend on the vendor returned by
        /// ProcessorInterpretor.GetManuature; a vendor other than Intel or AMD adds none of them.
        /// </summary>
        public static void GetVoltageApplicationId(OverclockDisableFunctions sourceValue,
                                                        ref List<int> destinationValue)
        {
            OverclockDisableFunctions compareFlag = OverclockDisableFunctions.None;

            ProcessorVendors tempVendor = ProcessorVendors.Intel;
            uint family = 0;

            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            compareFlag = OverclockDisableFunctions.VOLTVCoreMode;

            if (sourceValue.HasFlag(compareFlag))
            {
                // The vendor is queried only when the VCoreMode bit is set.
                ProcessorInterpretor.GetManuature(out tempVendor, out family);

                switch (tempVendor)
                {
                    case ProcessorVendors.Intel:
                        {
                            destinationValue.Add(IntelOverclockDataFilter.VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE_MODE);
                            destinationValue.Add(IntelOverclockDataFilter.VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE);
                            destinationValue.Add(IntelOverclockDataFilter.VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE_OFFSET);
                        }
                        break;
                    case ProcessorVendors.Amd:
                        {
                            destinationValue.Add(AmdOverclockDataFilter.VAL_APPID_VOLTAGE_CPU_VCORE_MODE);
                            destinationValue.Add(AmdOverclockDataFilter.VAL_APPID_VOLTAGE_CPU_VCORE);
                            destinationValue.Add(AmdOverclockDataFilter.VAL_APPID_VOLTAGE_CPU_VCORE_DVID_OFFSET);
                        }
                        break;
                }
            }

            // This id is added for the VaxgMode bit regardless of vendor, after any VCoreMode ids.
            // With both bits set on an Intel system, the list ends up holding four ids.
            compareFlag = OverclockDisableFunctions.VOLTVaxgMode;
            if (sourceValue.HasFlag(compareFlag))
            {
                destinationValue.Add(0x800A);
            }
        }

        /// <summary>
        /// Only clears the list, so for any source value the caller gets back an empty list.
        /// </summary>
        public static void GetPowerApplicationId(OverclockDisableFunctions sourceValue,
                                                    ref List<int> destinationValue)
        {
            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }
        }
    }
}
