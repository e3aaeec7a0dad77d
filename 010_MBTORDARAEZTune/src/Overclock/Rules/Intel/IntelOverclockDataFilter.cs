/*
 * Decides which tuning items to drop on Intel processors, with true meaning skip and false meaning
 * keep, and works out which filter rules a set of configs calls for. ParseRule scans the configs
 * to set the Turbo Boost 3.0 and 2.0 flags, and adds General unless every config is a frequency
 * item. The rule-taking frequency filters hand such rules to CheckIgnoreFrequencyData4OC_Cores,
 * which picks the accepted id range. The power and voltage filters keep only voltage items with
 * one of the three internal Vcore ids, which the blacklist helper also reads for the VCoreMode
 * flag.
 */
using System;
using System.Collections.Generic;

using Norrano.EasyTune.Common;
using Norrano.EnvironmentControl.Common;

namespace MB.TORDARA.EZTune.Overclock.Rules.Intel
{
    /// <summary>
    /// Intel use these frequency application id.
    /// </summary>
    internal static class IntelOverclockDataFilter
    {
        public const int VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE_MODE = 33040; // CPU VCCIN (Internal vCORE) MODE
        public const int VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE = 4352;
        public const int VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE_OFFSET = 4353;
        /// <summary>
        /// The Turbo 2.0 filter keeps ids 0x03 through 0x08 plus 0x1C and 0x1D, while the Turbo 3.0
        /// filter keeps every id from 0x40 up.
        /// </summary>
        public const int VAL_APPID_OC_TURBO2_1C = 0x03;
        public const int VAL_APPID_OC_TURBO2_7C = 0x1C;
        public const int VAL_APPID_OC_TURBO2_8C = 0x1D;
        public const int VAL_APPID_OC_TURBO3_1C = 0x40;
        /// <summary>
        /// Uncore frequency items with exactly this id are always ignored; other uncore ids are
        /// kept.
        /// </summary>
        public const int VAL_APPID_OC_UNCORE_RATIO = 0x4000; //16384


        /// <summary>
        /// Returns None for a null or empty list. Otherwise the result is the Turbo flags alone
        /// when at least one flag was found and every config is a frequency item, and the Turbo
        /// flags plus General in every other case. For example, 12 frequency configs that include
        /// id 0x40 give IntelTurboBoost3dot0. The same 12 plus two voltage configs give
        /// IntelTurboBoost3dot0 | General, and configs with neither 0x40 nor 0x03 give None |
        /// General.
        /// </summary>
        public static OverclockDataFilterRules ParseRule(List<TuningConfigData> targetConfigs)
        {
            OverclockDataFilterRules resultRule = OverclockDataFilterRules.None;
            OverclockDataFilterRules tempRule = OverclockDataFilterRules.None;
            int currentConfigCount = 0;
            int pCoreConfigCount = 0;

            if (targetConfigs == null || targetConfigs.Count == 0)
            {
                return resultRule;
            }

            currentConfigCount = targetConfigs.Count;

            //Parse OC_Cores Rule.
            tempRule = IntelOverclockDataFilter.ParseRule4OC_Cores(targetConfigs, out pCoreConfigCount);

            // Comparing the total against the frequency count is what detects a list made up only
            // of frequency items.
            if (tempRule != OverclockDataFilterRules.None &&
                currentConfigCount == pCoreConfigCount)
            {
                resultRule = tempRule;
            }
            else
            {
                resultRule = tempRule | OverclockDataFilterRules.General;
            }

            return resultRule;
        }

        /// <summary>
        /// For Single UI Structure.
        /// </summary>
        /// <param name="targetData"></param>
        /// <param name="bNoMemoryData"></param>
        /// <param name="filterRules"></param>
        /// <returns></returns>
        public static bool IsIgnoreFrequencyData(TuningConfigData targetData,
                                                    bool bNoMemoryData,
                                                    OverclockDataFilterRules filterRules)
        {
            // A null item is ignored. Otherwise the default is to keep the item, and only the
            // frequency and uncore cases can change that.
            bool bIgnore = true;

            if (targetData == null)
            {
                return bIgnore;
            }

            bIgnore = false;

            switch (targetData.Type)
            {
                case TuningConfigDataType.TuningConfigFrequency:
                    {
                        // When filterRules carries no Turbo flag, every frequency item is ignored,
                        // because the check starts from true.
                        bIgnore = IntelOverclockDataFilter.CheckIgnoreFrequencyData4OC_Cores(targetData.ApplicationId, filterRules);
                    }
                    break;
                case TuningConfigDataType.TuningConfigUncoreFrequency:
                    {
                        if (targetData.ApplicationId == IntelOverclockDataFilter.VAL_APPID_OC_UNCORE_RATIO)
                        {
                            bIgnore = true;
                        }
                    }
                    break;
                case TuningConfigDataType.TuningConfigMemoryFrequency:
                    {
                    }
                    break;
            }

            return bIgnore;
        }

        /// <summary>
        /// For Old-Model, All setting items inside one UI.
        /// </summary>
        /// <param name="targetData"></param>
        /// <param name="filterRules"></param>
        /// <returns></returns>
        public static bool IsIgnoreFrequencyData4File(OverclockProfileData targetData,
                                                        OverclockDataFilterRules filterRules)
        {
            // Makes the same decision as IsIgnoreFrequencyData for OverclockProfileData, using the
            // rules the caller passes in.
            bool bIgnore = true;

            if (targetData == null)
            {
                return bIgnore;
            }

            bIgnore = false;

            switch (targetData.Type)
            {
                case TuningConfigDataType.TuningConfigFrequency:
                    {
                        bIgnore = IntelOverclockDataFilter.CheckIgnoreFrequencyData4OC_Cores(targetData.ApplicationId, filterRules);
                    }
                    break;
                case TuningConfigDataType.TuningConfigUncoreFrequency:
                    {
                        if (targetData.ApplicationId == IntelOverclockDataFilter.VAL_APPID_OC_UNCORE_RATIO)
                        {
                            bIgnore = true;
                        }
                    }
                    break;
                case TuningConfigDataType.TuningConfigMemoryFrequency:
                    {
                    }
                    break;
            }

            return bIgnore;
        }

        public static bool IsIgnoreFrequencyData4File(SaveTunningConfigData targetData)
        {
            bool bIgnore = true;

            if (targetData == null)
            {
                return bIgnore;
            }

            bIgnore = false;

            switch (targetData.Type)
            {
                // This overload takes no rules and always applies the Turbo 3.0 test. Ids from
                // 0x40 up are kept, while a Turbo 2.0 id such as 0x05 is ignored.
                case TuningConfigDataType.TuningConfigFrequency:
                    {
                        //1C, 2C ... OC_Cores Turbo 3.0
                        if (targetData.ApplicationId >= VAL_APPID_OC_TURBO3_1C)
                        {
                            bIgnore = false;
                        }
                        else
                        {
                            bIgnore = true;
                        }
                    }
                    break;
                case TuningConfigDataType.TuningConfigUncoreFrequency:
                    {
                        if (targetData.ApplicationId == VAL_APPID_OC_UNCORE_RATIO)
                        {
                            bIgnore = true;
                        }
                    }
                    break;
                case TuningConfigDataType.TuningConfigMemoryFrequency:
                    {
                    }
                    break;
            }

            return bIgnore;
        }

        public static bool IsIgnorePowerAndVoltageData(TuningConfigData targetData)
        {
            bool bIgnore = true;

            if (targetData == null)
            {
                return bIgnore;
            }

            // Anything that is not a voltage item is ignored. A voltage item is kept only when
            // CheckIgnorePowerAndVoltageData accepts its id.
            if (targetData.Type == TuningConfigDataType.TuningConfigVoltage)
            {
                bIgnore = CheckIgnorePowerAndVoltageData(targetData.ApplicationId);
            }

            return bIgnore;
        }

        public static bool IsIgnorePowerAndVoltageData4File(OverclockProfileData targetData)
        {
            bool bIgnore = true;

            if (targetData == null)
            {
                return bIgnore;
            }

            // Applies the same rule to OverclockProfileData.
            if (targetData.Type == TuningConfigDataType.TuningConfigVoltage)
            {
                bIgnore = CheckIgnorePowerAndVoltageData(targetData.ApplicationId);
            }

            return bIgnore;
        }

        #region Private Functions

        /// <summary>
        /// Returns false, meaning keep, only for the three internal Vcore constants; any other
        /// voltage id is ignored.
        /// </summary>
        private static bool CheckIgnorePowerAndVoltageData(int targetApplicationId)
        {
            bool bIgnore = true;

            //Ignore Voltage.
            if (targetApplicationId == VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE_MODE ||
                targetApplicationId == VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE ||
                targetApplicationId == VAL_APPID_VOLTAGE_CPU_INTERNAL_VCORE_OFFSET)
            {
                bIgnore = false;
            }
            else
            {
                bIgnore = true;
            }

            return bIgnore;
        }

        /// <summary>
        /// For Single-UI, "OC_Cores"
        /// </summary>
        /// <param name="targetApplicationID"></param>
        /// <param name="currentFilterRules"></param>
        /// <returns></returns>
        private static bool CheckIgnoreFrequencyData4OC_Cores(int targetApplicationID,
                                                                OverclockDataFilterRules currentFilterRules)
        {
            bool bIgnore = true;

            // Turbo 3.0 is checked first, so when both flags are set the 2.0 ranges are never used
            // and id 0x03 is ignored. With Turbo 2.0 alone, ids 0x05 and 0x1C are kept, while 0x10
            // and 0x40 are ignored.
            if (currentFilterRules.HasFlag(OverclockDataFilterRules.IntelTurboBoost3dot0))
            {
                if (targetApplicationID >= VAL_APPID_OC_TURBO3_1C)
                {
                    bIgnore = false;
                }
                else
                {
                    bIgnore = true;
                }
            }
            else if (currentFilterRules.HasFlag(OverclockDataFilterRules.IntelTurboBoost2dot0))
            {
                // This is the upper bound of the continuous Turbo 2.0 range; 0x1C and 0x1D are
                // accepted separately below.
                int iMaxConfig = 0x08;
                //OC 2C(0x03)..8C(0x08)
                if (targetApplicationID >= VAL_APPID_OC_TURBO2_1C &&
                    targetApplicationID <= iMaxConfig)
                {
                    bIgnore = false;
                }
                else if (targetApplicationID == VAL_APPID_OC_TURBO2_7C ||
                         targetApplicationID == VAL_APPID_OC_TURBO2_8C)
                {
                    bIgnore = false;
                }
                else
                {
                    bIgnore = true;
                }
            }

            return bIgnore;
        }

        
        /// <summary>
        /// Collects the frequency items, then sets each Turbo flag whose id, 0x40 or 0x03, gets a
        /// non-negative index from FindData.IndexOf, so both flags can be set together.
        /// pCoreConfigCount holds the number of frequency items and stays 0 when there are none.
        /// </summary>
        private static OverclockDataFilterRules ParseRule4OC_Cores(List<TuningConfigData> targetConfigs, out int pCoreConfigCount)
        {
            OverclockDataFilterRules resultRule = OverclockDataFilterRules.None;
            List<TuningConfigData> listFrequency = null;
            int tempValue = -1;

            pCoreConfigCount = 0;

            if (targetConfigs == null || targetConfigs.Count == 0)
            {
                return resultRule;
            }

            listFrequency = new List<TuningConfigData>();

            foreach (var tempData in targetConfigs)
            {
                //Filter general processor frequency.
                if (tempData.Type == TuningConfigDataType.TuningConfigFrequency)
                {
                    listFrequency.Add(tempData);
                }
            }

            if (listFrequency.Count == 0)
            {
                return resultRule;
            }

            //Case 1: Turbo 3.0
            tempValue = FindData.IndexOf(VAL_APPID_OC_TURBO3_1C, ref listFrequency);
            if (tempValue >= 0)
            {
                resultRule |= OverclockDataFilterRules.IntelTurboBoost3dot0;
            }

            //Case 2: Turbo 2.0
            tempValue = FindData.IndexOf(VAL_APPID_OC_TURBO2_1C, ref listFrequency);
            if (tempValue >= 0)
            {
                resultRule |= OverclockDataFilterRules.IntelTurboBoost2dot0;
            }

            pCoreConfigCount = listFrequency.Count;

            return resultRule;
        }

        #endregion
    }
}
