/*
 * Decides which tuning items to drop on AMD processors. Each IsIgnore method returns true when the
 * item should be skipped and false when it should be kept, and a null item is always skipped.
 * Frequency items are kept only for the CPU ratio id, while memory, uncore and any other item
 * types pass the frequency filters. The power and voltage filters keep only voltage items whose id
 * is one of the three Vcore constants. The blacklist helper also reads these Vcore constants when
 * it maps the VCoreMode flag to application ids.
 */
using System;

using Norrano.EasyTune.Common;

using MB.TORDARA.EZTune.Overclock.Rules;

namespace MB.TORDARA.EZTune.Overclock.Rules.AMD
{
    internal static class AmdOverclockDataFilter
    {
        /// <summary>
        /// This is the only frequency id the AMD frequency filters keep; every other
        /// TuningConfigFrequency id is ignored.
        /// </summary>
        public const int VAL_APPID_FREQUENCY_CPU_RATIO = 0x02;
        // For Vcore Mode
        public const int VAL_APPID_VOLTAGE_CPU_VCORE_MODE = 0x8005;
        public const int VAL_APPID_VOLTAGE_CPU_VCORE = 0x05; // CPU Vcore(V)
        public const int VAL_APPID_VOLTAGE_CPU_VCORE_DVID_OFFSET = 0x06; // CPU Vcore DVID offset(V)


        #region Public Functions

        #region Single UI

        /// <summary>
        /// For Single-UI
        /// </summary>
        /// <param name="targetData"></param>
        /// <param name="bNoMemoryData"></param>
        /// <returns></returns>
        public static bool IsIgnoreFrequencyData(TuningConfigData targetData,
                                                    bool bNoMemoryData = false)
        {
            // Starts as true so that a null item is ignored. For any other item it becomes false,
            // and only the frequency case can turn it back to true. For example, a frequency item
            // with id 0x02 is kept and one with id 0x03 is ignored.
            bool bIgnore = true;

            if (targetData == null)
            {
                return bIgnore;
            }

            bIgnore = false;

            // The memory and uncore frequency cases leave the item kept, as does any type not
            // listed here.
            switch (targetData.Type)
            {
                case TuningConfigDataType.TuningConfigFrequency:
                    {
                        //Keep the ratio only, ignore the others.
                        if (targetData.ApplicationId == AmdOverclockDataFilter.VAL_APPID_FREQUENCY_CPU_RATIO)
                        {
                            bIgnore = false;
                        }
                        else
                        {
                            bIgnore = true;
                        }
                    }
                    break;
                case TuningConfigDataType.TuningConfigMemoryFrequency:
                    {
                    }
                    break;
                case TuningConfigDataType.TuningConfigUncoreFrequency:
                    {
                    }
                    break;
            }

            return bIgnore;
        }

        /// <summary>
        /// For Parsing Processor Profile only.
        /// </summary>
        /// <param name="targetData"></param>
        /// <returns></returns>
        public static bool IsIgnoreFrequencyData4File(OverclockProfileData targetData)
        {
            // Makes the same decision as IsIgnoreFrequencyData, applied to OverclockProfileData.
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
                        //Keep the ratio only, ignore the others.
                        if (targetData.ApplicationId == AmdOverclockDataFilter.VAL_APPID_FREQUENCY_CPU_RATIO)
                        {
                            bIgnore = false;
                        }
                        else
                        {
                            bIgnore = true;
                        }
                    }
                    break;
                case TuningConfigDataType.TuningConfigMemoryFrequency:
                    {
                    }
                    break;
                case TuningConfigDataType.TuningConfigUncoreFrequency:
                    {
                    }
                    break;
            }

            return bIgnore;
        }

        /// <summary>
        /// For Processor Profile only.
        /// </summary>
        /// <param name="targetData"></param>
        /// <returns></returns>
        public static bool IsIgnoreFrequencyData4File(SaveTunningConfigData targetData)
        {
            // Makes the same decision again, this time for SaveTunningConfigData.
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
                        //Keep the ratio only, ignore the others.
                        if (targetData.ApplicationId == AmdOverclockDataFilter.VAL_APPID_FREQUENCY_CPU_RATIO)
                        {
                            bIgnore = false;
                        }
                        else
                        {
                            bIgnore = true;
                        }
                    }
                    break;
                case TuningConfigDataType.TuningConfigMemoryFrequency:
                    {
                    }
                    break;
                case TuningConfigDataType.TuningConfigUncoreFrequency:
                    {
                    }
                    break;
            }

            return bIgnore;
        }

        /// <summary>
        /// Unlike the frequency filters, this ignores anything that is not a voltage item. A
        /// voltage item is kept only when CheckIgnorePowerAndVoltageData accepts its id.
        /// </summary>
        public static bool IsIgnorePowerAndVoltageData(TuningConfigData targetData)
        {
            bool bIgnore = true;

            if (targetData == null)
            {
                return bIgnore;
            }

            if (targetData.Type == TuningConfigDataType.TuningConfigVoltage)
            {
                bIgnore = CheckIgnorePowerAndVoltageData(targetData.ApplicationId);
            }

            return bIgnore;
        }

        /// <summary>
        /// Applies the same rule as IsIgnorePowerAndVoltageData to OverclockProfileData.
        /// </summary>
        public static bool IsIgnorePowerAndVoltageData4File(OverclockProfileData targetData)
        {
            bool bIgnore = true;

            if (targetData == null)
            {
                return bIgnore;
            }

            if (targetData.Type == TuningConfigDataType.TuningConfigVoltage)
            {
                bIgnore = CheckIgnorePowerAndVoltageData(targetData.ApplicationId);
            }

            return bIgnore;
        }

        #endregion

        #endregion

        #region Private Functions

        /// <summary>
        /// Returns false, meaning keep, only for 0x8005, 0x05 and 0x06. For example, a voltage item
        /// with id 0x07 is ignored.
        /// </summary>
        private static bool CheckIgnorePowerAndVoltageData(int targetApplicationId)
        {
            bool bIgnore = true;

            //Ignore Voltage.
            if (targetApplicationId == AmdOverclockDataFilter.VAL_APPID_VOLTAGE_CPU_VCORE_MODE ||
                targetApplicationId == AmdOverclockDataFilter.VAL_APPID_VOLTAGE_CPU_VCORE ||
                targetApplicationId == AmdOverclockDataFilter.VAL_APPID_VOLTAGE_CPU_VCORE_DVID_OFFSET)
            {
                bIgnore = false;
            }
            else
            {
                bIgnore = true;
            }

            return bIgnore;
        }

        #endregion
    }
}
