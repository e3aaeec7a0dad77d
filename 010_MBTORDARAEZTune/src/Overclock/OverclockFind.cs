/*
 * Holds static helpers for lists of TuningConfigData. Some fill a caller-supplied destination list
 * with the voltage or power entries of a source list, chosen by panel type. Others compare the
 * entries read from the board with entries loaded from a file. Every list-filling method clears
 * the destination in place and never replaces it. Entries are paired across lists by
 * IndexOfBuffer, which matches on Type plus ApplicationId. FilterDifferent is the main flow:
 * InnerFilterDifferent finds changed file entries, CheckAnyExist decides whether a second,
 * PowerLimit2-inclusive pass is needed, and IndexOfBuffer can then copy board ActiveValues back
 * onto the results.
 */
using System.Collections.Generic;
using Norrano.EasyTune.Common;

namespace MB.TORDARA.EZTune.Overclock
{
    /// <summary>
    /// 超频查找类
    /// </summary>
    class OverclockFind
    {
        ////////////////////////////////////////////////////////////////////////

        public static void FilterVoltage(OverclockTuningPanelTypes targetPanelSelection, List<TuningConfigData> sourceConfigs, ref List<TuningConfigData> destinationConfigs)
        {
            // A null destination is left alone because there is nowhere to write; every other path
            // starts from an emptied destination. Voltage keeps every Voltage-type entry.
            // PowerAndVoltage keeps only Voltage entries whose title passes CheckShowVoltage.
            // Power leaves the destination empty.
            if (destinationConfigs == null)
            {
                return;
            }

            // Clearing happens before the source is checked, so a null or empty source, or a None
            // panel, still leaves the caller with an empty list rather than stale entries.
            if (destinationConfigs.Count > 0)
            {
                destinationConfigs.Clear();
            }

            if (sourceConfigs == null || sourceConfigs.Count == 0)
            {
                return;
            }

            if (targetPanelSelection == OverclockTuningPanelTypes.None)
            {
                return;
            }

            switch (targetPanelSelection)
            {
                case OverclockTuningPanelTypes.None:
                    break;
                case OverclockTuningPanelTypes.Voltage:
                    // False turns off the title check, so the Voltage panel lists every
                    // Voltage-type entry. The combined panel below passes true and keeps only CPU
                    // Vcore entries.
                    PVFilterVoltage(sourceConfigs, ref destinationConfigs, false);
                    break;
                case OverclockTuningPanelTypes.Power:
                    break;
                case OverclockTuningPanelTypes.PowerAndVoltage:
                    PVFilterVoltage(sourceConfigs, ref destinationConfigs, true);
                    break;
                default:
                    break;
            }
        }

        public static void FilterPower(OverclockTuningPanelTypes targetPanelSelection, List<TuningConfigData> sourceConfigs, ref List<TuningConfigData> destinationConfigs)
        {
            // Power and PowerAndVoltage both yield the same power-related set through
            // PVFilterPower. Voltage, None and unknown panels leave the destination empty after
            // the clear.
            if (destinationConfigs == null)
            {
                return;
            }

            if (destinationConfigs.Count > 0)
            {
                destinationConfigs.Clear();
            }

            if (sourceConfigs == null || sourceConfigs.Count == 0)
            {
                return;
            }

            if (targetPanelSelection == OverclockTuningPanelTypes.None)
            {
                return;
            }

            switch (targetPanelSelection)
            {
                case OverclockTuningPanelTypes.None:
                    break;
                case OverclockTuningPanelTypes.Voltage:
                    break;
                case OverclockTuningPanelTypes.Power:
                    PVFilterPower(sourceConfigs, ref destinationConfigs);
                    break;
                case OverclockTuningPanelTypes.PowerAndVoltage:
                    PVFilterPower(sourceConfigs, ref destinationConfigs);
                    break;
                default:
                    break;
            }
        }

        public static void FilterVoltage(List<TuningConfigData> sourceConfigs, ref List<TuningConfigData> destinationConfigs)
        {
            // Unlike the panel-based overload, this keeps Voltage entries without any title check,
            // but drops the ApplicationIds listed in the switch below.
            if (destinationConfigs == null)
            {
                return;
            }

            if (destinationConfigs.Count > 0)
            {
                destinationConfigs.Clear();
            }

            if (sourceConfigs == null || sourceConfigs.Count == 0)
            {
                return;
            }

            foreach (var targetConfig in sourceConfigs)
            {
                if (targetConfig.Type != TuningConfigDataType.Voltage)
                {
                    continue;
                }

                // Entries with ApplicationId 15, 16 or 24 are skipped by value alone, whatever
                // their title.
                switch (targetConfig.ApplicationId)
                {
                    case 15:
                    case 16:
                    case 24:
                        continue;
                }

                // What is added is the result of Clone, not the source item. The as cast means a
                // Clone result of another type would add null.
                destinationConfigs.Add(targetConfig.Clone() as TuningConfigData);
            }
        }

        public static void FilterPower(List<TuningConfigData> sourceConfigs, ref List<TuningConfigData> destinationConfigs)
        {
            // Keeps entries whose Type is PowerLimit1, PowerLimit2, CurrentLimit or
            // CpuLoadLineCalibration, the same set PVFilterPower selects. All other types are
            // dropped.
            if (destinationConfigs == null)
            {
                return;
            }

            if (destinationConfigs.Count > 0)
            {
                destinationConfigs.Clear();
            }

            if (sourceConfigs == null || sourceConfigs.Count == 0)
            {
                return;
            }

            foreach (var targetConfig in sourceConfigs)
            {
                switch (targetConfig.Type)
                {
                    case TuningConfigDataType.PowerLimit1:
                    case TuningConfigDataType.PowerLimit2:
                    case TuningConfigDataType.CurrentLimit:
                    case TuningConfigDataType.CpuLoadLineCalibration:
                        destinationConfigs.Add(targetConfig.Clone() as TuningConfigData);
                        break;
                }
            }
        }

        public static bool IsAnyChange(TuningConfigDataType targetType, List<TuningConfigData> targetConfigs)
        {
            // 是否任意变更(只判断数值, 不判断可用性)
            bool ret = false;

            // Returns true as soon as one entry of targetType has CurrentValue differing from
            // ActiveValue. targetConfigs must be non-null, because it is enumerated without a
            // check. A None type or an empty list gives false.
            if (targetType == TuningConfigDataType.None)
            {
                return ret;
            }

            foreach (var config in targetConfigs)
            {
                if (config.Type == targetType && config.CurrentValue != config.ActiveValue)
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        public static bool IsAnyTrueByDictionary(Dictionary<TuningConfigDataType, bool> targetStatusDictionary)
        {
            // 是否任意一个为 true
            bool ret = false;

            // A null or empty dictionary gives false. Otherwise the result is true once any value
            // is true; the keys play no part.
            if (targetStatusDictionary == null || targetStatusDictionary.Count == 0)
            {
                return ret;
            }

            foreach (var statusItem in targetStatusDictionary)
            {
                if (statusItem.Value)
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        public static void FilterDifferent(List<TuningConfigData> mbConfigs, List<TuningConfigData> fileConfigs, ref List<TuningConfigData> differentConfigs, bool bSyncHardware2FileConfigs)
        {
            // PowerLimit2 is the one type that, once any difference in it is found, makes the
            // second pass include every matched PowerLimit2 entry. targetIndex stays -1 until
            // IndexOfBuffer finds a match.
            List<TuningConfigData> filterConfigs = null;
            TuningConfigDataType ignoreType = TuningConfigDataType.PowerLimit2;
            int targetIndex = -1;

            if (differentConfigs == null)
            {
                return;
            }

            if (differentConfigs.Count > 0)
            {
                differentConfigs.Clear();
            }

            if (mbConfigs == null || mbConfigs.Count == 0)
            {
                return;
            }

            if (fileConfigs == null || fileConfigs.Count == 0)
            {
                return;
            }

            filterConfigs = new List<TuningConfigData>();
            // The first pass collects file entries whose ActiveValue differs from the matching
            // board entry. For example, board PL1=100 and PL2=200 against file PL1=100 and PL2=250
            // yields only the file PL2 entry.
            InnerFilterDifferent(mbConfigs, fileConfigs, ref filterConfigs);
            if (filterConfigs.Count == 0)
            {
                return;
            }

            // With no PowerLimit2 among the differences, the first-pass result is used as is.
            // Otherwise the second pass runs, which also adds every matched PowerLimit2 file entry
            // even when its value equals the board's.
            if (!CheckAnyExist(ignoreType, filterConfigs))
            {
                foreach (var config in filterConfigs)
                {
                    differentConfigs.Add(config);
                }
            }
            else
            {
                InnerFilterDifferent(mbConfigs, fileConfigs, ignoreType, ref differentConfigs);
            }

            // The items in differentConfigs are the same objects held in fileConfigs, so
            // overwriting ActiveValue here also changes fileConfigs. After this step each result
            // whose board match exists reports the board's ActiveValue, and the file's value is
            // lost.
            if (bSyncHardware2FileConfigs)
            {
                foreach (var config in differentConfigs)
                {
                    targetIndex = IndexOfBuffer(config.Type, config.ApplicationId, mbConfigs);
                    if (targetIndex != -1)
                    {
                        if (config.ActiveValue != mbConfigs[targetIndex].ActiveValue)
                        {
                            config.ActiveValue = mbConfigs[targetIndex].ActiveValue;
                        }
                    }
                }
            }
        }


        ////////////////////////////////////////////////////////////////////////

        private static void PVFilterPower(List<TuningConfigData> sourceConfigs, ref List<TuningConfigData> destinationConfigs)
        {
            // Selects the same four power-related types as the public FilterPower list overload.
            if (destinationConfigs == null)
            {
                return;
            }

            if (destinationConfigs.Count > 0)
            {
                destinationConfigs.Clear();
            }

            if (sourceConfigs == null || sourceConfigs.Count == 0)
            {
                return;
            }

            foreach (var targetConfig in sourceConfigs)
            {
                switch (targetConfig.Type)
                {
                    case TuningConfigDataType.PowerLimit1:
                    case TuningConfigDataType.PowerLimit2:
                    case TuningConfigDataType.CurrentLimit:
                    case TuningConfigDataType.CpuLoadLineCalibration:
                        destinationConfigs.Add(targetConfig.Clone() as TuningConfigData);
                        break;
                }
            }
        }

        private static void PVFilterVoltage(List<TuningConfigData> sourceConfigs, ref List<TuningConfigData> destinationConfigs, bool bCheckShowVoltage = true)
        {
            bool bShow = false;
            if (destinationConfigs == null)
            {
                return;
            }

            if (destinationConfigs.Count > 0)
            {
                destinationConfigs.Clear();
            }

            if (sourceConfigs == null || sourceConfigs.Count == 0)
            {
                return;
            }

            foreach (var targetConfig in sourceConfigs)
            {
                if (targetConfig.Type != TuningConfigDataType.Voltage)
                {
                    continue;
                }

                // When the check is off, bShow is forced true, so only the Voltage-type test above
                // filters.
                if (bCheckShowVoltage)
                {
                    bShow = CheckShowVoltage(targetConfig);
                }
                else
                {
                    bShow = true;
                }

                if (!bShow)
                {
                    continue;
                }

                destinationConfigs.Add(targetConfig.Clone() as TuningConfigData);
            }
        }

        private static bool CheckShowVoltage(TuningConfigData targetConfig)
        {
            bool bRet = false;
            string targetTitle = string.Empty;

            // Passes only with a positive ApplicationId and a non-blank title containing both
            // "vcore" and "cpu", ignoring case. "CPU Vcore" passes; "Vcore" or "CPU VCCSA" fails.
            if (targetConfig.ApplicationId <= 0)
            {
                return bRet;
            }

            if (string.IsNullOrEmpty(targetConfig.Title) || string.IsNullOrWhiteSpace(targetConfig.Title))
            {
                return bRet;
            }

            targetTitle = targetConfig.Title;
            if (targetTitle.IndexOf("vcore", System.StringComparison.InvariantCultureIgnoreCase) == -1)
            {
                return bRet;
            }

            if (targetTitle.IndexOf("cpu", System.StringComparison.InvariantCultureIgnoreCase) == -1)
            {
                return bRet;
            }

            bRet = true;

            return bRet;
        }

        private static bool CheckAnyExist(TuningConfigDataType targetType, List<TuningConfigData> targetConfigs)
        {
            bool bRet = false;

            // True as soon as any entry has targetType. A None type, null list or empty list gives
            // false.
            if (targetType == TuningConfigDataType.None)
            {
                return bRet;
            }

            if (targetConfigs == null || targetConfigs.Count == 0)
            {
                return bRet;
            }

            foreach (var config in targetConfigs)
            {
                if (config.Type == targetType)
                {
                    bRet = true;
                    break;
                }
            }

            return bRet;
        }

        private static void InnerFilterDifferent(List<TuningConfigData> mbConfigs, List<TuningConfigData> fileConfigs, ref List<TuningConfigData> differentConfigs)
        {
            int targetIndex = -1;

            if (differentConfigs == null)
            {
                return;
            }

            if (differentConfigs.Count > 0)
            {
                differentConfigs.Clear();
            }

            if (mbConfigs == null || mbConfigs.Count == 0)
            {
                return;
            }

            if (fileConfigs == null || fileConfigs.Count == 0)
            {
                return;
            }

            foreach (var config in mbConfigs)
            {
                // Mode entries with ApplicationId 9 or 10 are never compared, so they can never
                // appear as differences.
                if (config.Type == TuningConfigDataType.Mode
                    && (config.ApplicationId == 9 || config.ApplicationId == 10)
                )
                {
                    continue;
                }

                // Board entries with ApplicationId 0 or less never match, because IndexOfBuffer
                // rejects them.
                targetIndex = IndexOfBuffer(config.Type, config.ApplicationId, fileConfigs);
                if (targetIndex!=-1)
                {
                    if (config.ActiveValue != fileConfigs[targetIndex].ActiveValue)
                    {
                        // The file entry itself is added, not a clone, and it carries the file's
                        // value.
                        differentConfigs.Add(fileConfigs[targetIndex]);
                    }
                }
            }
        }

        private static void InnerFilterDifferent(List<TuningConfigData> mbConfigs, List<TuningConfigData> fileConfigs, TuningConfigDataType ignoreType, ref List<TuningConfigData> differentConfigs)
        {
            int targetIndex = -1;

            if (differentConfigs == null)
            {
                return;
            }

            if (differentConfigs.Count > 0)
            {
                differentConfigs.Clear();
            }

            if (mbConfigs == null || mbConfigs.Count==0)
            {
                return;
            }

            if (fileConfigs==null || fileConfigs.Count == 0)
            {
                return;
            }

            foreach (var config in mbConfigs)
            {
                if (config.Type == TuningConfigDataType.Mode 
                    && (config.ApplicationId == 9 || config.ApplicationId == 10)
                )
                {
                    continue;
                }

                targetIndex = IndexOfBuffer(config.Type, config.ApplicationId, fileConfigs);
                if (targetIndex != -1)
                {
                    // Entries of ignoreType are added whenever a file match exists, even with
                    // equal values. Other types are added only when their ActiveValue differs.
                    if (config.Type == ignoreType || config.ActiveValue != fileConfigs[targetIndex].ActiveValue)
                    {
                        differentConfigs.Add(fileConfigs[targetIndex]);
                    }
                }
            }
        }

        private static int IndexOfBuffer(TuningConfigDataType targetType, int targetApplicationId, List<TuningConfigData> buffer)
        {
            int ret = -1;
            int total = 0;

            // Returns the index of the first entry matching both Type and ApplicationId, or -1. A
            // None type, an ApplicationId of 0 or less, or a null or empty buffer gives -1 without
            // searching. A later duplicate is never seen.
            if (targetType == TuningConfigDataType.None)
            {
                return ret;
            }

            if (targetApplicationId <= 0)
            {
                return ret;
            }
          
            if (buffer == null || buffer.Count == 0)
            {
                return ret;
            }

            total = buffer.Count;
            for (int i = 0; i < total; i++)
            {
                if (buffer[i].Type == targetType && buffer[i].ApplicationId == targetApplicationId)
                {
                    ret = i;
                    break;
                }
            }

            return ret;
        }
    }
}
