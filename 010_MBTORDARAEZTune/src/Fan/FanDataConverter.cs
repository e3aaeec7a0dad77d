/*
 * Converts smart fan curve settings into auto fan stop entries, and merges imported fan settings
 * with the current ones. The conversion takes the stop settings from the first data point and the
 * temperature delta of the fan's active mode. The merge matches fans by Title through IndexOf and
 * falls back to a clone of the current entry when the import has no match.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using SIVConfigsDefine = Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;

namespace MB.TORDARA.EZTune.Fan
{
    class FanDataConverter
    {
        /// <summary>
        /// Each source position becomes the entry's Index, and null source entries are skipped, so
        /// Index values can have gaps. destinationValue must already exist; it is appended to, not
        /// cleared.
        /// </summary>
        public static void ToAutoFanStopConfig(List<SIVConfigsDefine.SmartFanDataPointConfig> sourceValue,
                                               ref List<AutoFanStopConfig> destinationValue)
        {
            for (int index = 0; index < sourceValue.Count; index++)
            {
                AutoFanStopConfig config;
                ToAutoFanStopConfig(index, sourceValue[index], out config);
                if (config != null)
                    destinationValue.Add(config);
            }
        }

        /// <summary>
        /// Starts from a disabled entry with MinimumValue 0 and DebounceValue 3, and keeps those
        /// values when the current Mode has no settings or no data points. Otherwise the first
        /// point's X, cast to int, becomes MinimumValue and DeltaTemperature becomes DebounceValue.
        /// The fan counts as enabled only when X is above zero: X = 30 gives MinimumValue 30 and
        /// IsEnabled true, while X = 0 gives IsEnabled false.
        /// </summary>
        public static void ToAutoFanStopConfig(int fanControlIndex, SIVConfigsDefine.SmartFanDataPointConfig sourceValue, out AutoFanStopConfig destinationValue)
        {
            int k = 0;
            int temp = 0;
            destinationValue = null;
            if (sourceValue == null)
                return;

            destinationValue = new AutoFanStopConfig()
            {
                Index = fanControlIndex,
                Title = sourceValue.Title,
                IsEnabled = false
            };
            destinationValue.TemperatureInputConfig.Index = sourceValue.TemperatureInputSelection;
            destinationValue.TemperatureInputConfig.MinimumValue = 0;
            destinationValue.TemperatureInputConfig.DebounceValue = 3;

            k = sourceValue.IndexOfModeSettings(sourceValue.Mode);

            if (k < 0 || sourceValue.ModeSettings[k].DataPoints.Count == 0)
            {
                return;
            }

            temp = (int)sourceValue.ModeSettings[k].DataPoints[0].X;
            destinationValue.TemperatureInputConfig.MinimumValue = temp;
            destinationValue.TemperatureInputConfig.DebounceValue = sourceValue.ModeSettings[k].DeltaTemperature;

            destinationValue.IsEnabled = temp > 0;
        }
        
        /// <summary>
        /// Linear search that returns the first position whose Title equals targetFanTitle under an
        /// invariant-culture, case-sensitive comparison, or -1 when none matches.
        /// </summary>
        public static int IndexOf(string targetFanTitle, 
            List<SIVConfigsDefine.SmartFanDataPointConfig> targetConfigs)
        {
            int result = -1;

            for (int i = 0; i < targetConfigs.Count; i++)
            {
                if (String.Compare(targetFanTitle, targetConfigs[i].Title, StringComparison.InvariantCulture) == 0)
                {
                    result = i;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds destinationConfigs with one entry per user control config, in that order. If the
        /// import has a fan with the same Title, its clone is used but keeps the current
        /// TemperatureInputSelection; otherwise the current config is cloned. The destination is
        /// cleared first and stays empty if either source is null or empty; a null destination
        /// makes the call do nothing.
        /// </summary>
        public static void CopyTo4ImportFromFile(List<SIVConfigsDefine.SmartFanDataPointConfig> sourceUserControlConfigs,
            List<SIVConfigsDefine.SmartFanDataPointConfig> sourceImportConfigs,
            ref List<SIVConfigsDefine.SmartFanDataPointConfig> destinationConfigs)
        {
            int i = 0;
            int k = 0;
            int j = 0;
            int length = 0;
            SIVConfigsDefine.SmartFanDataPointConfig destinationConfig = null;

            if (destinationConfigs == null)
                return;
            if (destinationConfigs.Count > 0)
                destinationConfigs.Clear();

            if (sourceUserControlConfigs == null || sourceUserControlConfigs.Count == 0)
                return;
            if (sourceImportConfigs == null || sourceImportConfigs.Count == 0)
                return;

            length = sourceUserControlConfigs.Count;

            for (i = 0; i < length; i++)
            {
                destinationConfig = null;
                k = 0;
                j = -1;

                // Null or empty titles are not looked up, so j stays -1 and the current config is
                // cloned unchanged.
                if (String.IsNullOrEmpty(sourceUserControlConfigs[i].Title) == false && String.IsNullOrEmpty(sourceUserControlConfigs[i].Title) == false)
                {
                    j = IndexOf(sourceUserControlConfigs[i].Title, sourceImportConfigs);
                }

                k = sourceUserControlConfigs[i].TemperatureInputSelection;

                if (j >= 0)
                {
                    destinationConfig = (SIVConfigsDefine.SmartFanDataPointConfig)sourceImportConfigs[j].Clone();
                    if (destinationConfig.TemperatureInputSelection != k)
                    {
                        destinationConfig.TemperatureInputSelection = k;
                    }
                }
                else
                    destinationConfig = (SIVConfigsDefine.SmartFanDataPointConfig)sourceUserControlConfigs[i].Clone();

                destinationConfigs.Add(destinationConfig);
            }
        }
    }
}
