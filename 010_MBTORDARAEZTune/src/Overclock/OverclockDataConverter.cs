/*
 * Converts and filters overclock tuning data between control-side collections
 * (ControlConfigDataCollection) and raw or saved tuning lists. Every method that fills a ref list,
 * except AddToSource, first returns if that list is null, then clears it, then returns early on
 * null or empty input, so the caller gets either a fresh result or an empty list.
 * BaseToSaveTunningConfigData gets its type set from ToDataType and hands filtered clones to
 * TuningConfigDataConverter. AddToSource and CopyByRule share state through the
 * OverclockDataFilter singleton: AddToSource merges into its Rules and CopyByRule may replace
 * them. The IndexOf helpers do first-match lookups by type and ApplicationId.
 */
using System.Collections.Generic;
using Norrano.EasyTune.Common;
using Norrano.EnvironmentControl.Common;
using Norrano.EasyTune.Common.Overclock;
using Norrano.EasyTune.Common.Overclock.QuickBoost;
using MB.TORDARA.EZTune.Overclock.Rules;

namespace MB.TORDARA.EZTune.Overclock
{
    internal static class OverclockDataConverter
    {
        /// <summary>
        /// Rebuilds destinationData as one ControlConfigDataEx per source item, in source order,
        /// copying the base fields and starting each with SafeguardFlags None. A null destination
        /// is left untouched, and a null or empty source leaves it empty.
        /// </summary>
        public static void BaseToControlConfigDataEx(ControlConfigDataCollection sourceData, ref ControlConfigDataCollection destinationData)
        {
            ControlConfigDataEx newControlConfigDataEx = null;

            if (destinationData == null)
            {
                return;
            }

            if (destinationData.Count > 0)
            {
                destinationData.Clear();
            }

            if (sourceData == null || sourceData.Count == 0)
            {
                return;
            }

            foreach (ControlConfigData itemControlConfigData in sourceData)
            {
                newControlConfigDataEx = new ControlConfigDataEx()
                {
                    Title = itemControlConfigData.Title,
                    Hint = itemControlConfigData.Hint,
                    ApplicationId = itemControlConfigData.ApplicationId,
                    ApplicationId4Relative = itemControlConfigData.ApplicationId4Relative,
                    Type = itemControlConfigData.Type,
                    Parameters = itemControlConfigData.Parameters,
                    CurrentIndex = itemControlConfigData.CurrentIndex,
                    ActiveIndex = itemControlConfigData.ActiveIndex,
                    DefaultIndex = itemControlConfigData.DefaultIndex,
                    IsEditable = itemControlConfigData.IsEditable,
                };

                // Flags start cleared here; the three-argument overload fills them in afterwards
                // from matching tuning data.
                newControlConfigDataEx.SafeguardFlags = TuningSafeguardFeatures.None;

                destinationData.Add(newControlConfigDataEx);
            }
        }

        /// <summary>
        /// Runs the same conversion, then copies SafeguardFlags from each TuningConfigDataEx in
        /// sourceVoltageConfigs onto the control with the same ApplicationId. Plain
        /// TuningConfigData items and ids with no matching control are skipped, so those controls
        /// keep None. sourceVoltageConfigs is enumerated without a null check, so it must be
        /// non-null whenever sourceData has items.
        /// </summary>
        public static void BaseToControlConfigDataEx(List<TuningConfigData> sourceVoltageConfigs,
                                                     ControlConfigDataCollection sourceData,
                                                     ref ControlConfigDataCollection destinationData)
        {
            int indexControlData = 0;

            if (destinationData == null)
            {
                return;
            }

            // This clear is what empties the destination when the early return below is taken,
            // because the nested overload is not reached in that case.
            if (destinationData.Count > 0)
            {
                destinationData.Clear();
            }

            if (sourceData == null || sourceData.Count == 0)
            {
                return;
            }

            // The nested call clears destinationData again and fills it with Ex items, which the
            // loop below then updates in place.
            BaseToControlConfigDataEx(sourceData, ref destinationData);

            foreach (TuningConfigData itemConfig in sourceVoltageConfigs)
            {
                TuningConfigDataEx itemConfigEx = itemConfig as TuningConfigDataEx;

                if (itemConfigEx != null)
                {
                    // The search runs over the list just built, so a match points at an Ex item
                    // created above; -1 means no control has this id.
                    indexControlData = FindData.IndexOf(itemConfigEx.ApplicationId, ref destinationData);

                    if (indexControlData != -1)
                    {
                        // The as cast keeps a non-Ex entry from throwing, although every entry the
                        // first overload creates is an Ex item.
                        ControlConfigDataEx destControlDataEx = destinationData[indexControlData] as ControlConfigDataEx;

                        if (destControlDataEx != null)
                        {
                            destControlDataEx.SafeguardFlags = itemConfigEx.SafeguardFlags;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Produces save records only for controls the user changed. Example: controls {id 5 type A
        /// changed, id 6 type B unchanged, id 0 type A changed} and raw {id 5 type A, id 7 type C}.
        /// lowControlDatas keeps only id 5. lowRawDatas keeps only id 5, because type C is not
        /// among the control types. Both lists then go to the converter.
        /// </summary>
        public static void BaseToSaveTunningConfigData(List<TuningConfigData> sourceRawDatas,
                                                       ControlConfigDataCollection sourceControlDatas,
                                                       ref List<SaveTunningConfigData> destinationDatas)
        {
            TuningConfigDataConverter lowConverter = null;
            List<TuningConfigData> lowRawDatas = null;
            ControlConfigDataCollection lowControlDatas = null;
            List<TuningConfigDataType> lowDataType = null;

            if (destinationDatas == null)
            {
                return;
            }

            if (destinationDatas.Count > 0)
            {
                destinationDatas.Clear();
            }

            if (sourceRawDatas == null || sourceRawDatas.Count == 0)
            {
                return;
            }

            if (sourceControlDatas == null || sourceControlDatas.Count == 0)
            {
                return;
            }

            // This is the set of distinct types present in the control collection; raw data of any
            // other type is dropped below.
            lowDataType = new List<TuningConfigDataType>();

            ToDataType(sourceControlDatas, ref lowDataType);

            if (lowDataType.Count == 0)
            {
                return;
            }

            lowControlDatas = new ControlConfigDataCollection();

            foreach (ControlConfigData itemControlData in sourceControlDatas)
            {
                // ApplicationId 0 is excluded on both sides. Clones are passed on, so the
                // converter works on copies rather than the caller's items.
                if (   itemControlData.ApplicationId != 0
                    && lowDataType.Contains(itemControlData.Type)
                    && itemControlData.IsChanged)
                {
                    lowControlDatas.Add((ControlConfigData)itemControlData.Clone());
                }
            }

            if (lowControlDatas.Count == 0)
            {
                return;
            }

            lowRawDatas = new List<TuningConfigData>();

            foreach (TuningConfigData itemRawData in sourceRawDatas)
            {
                // Raw items are kept whatever their change state; only a nonzero id and a type
                // seen among the controls limit them.
                if (   itemRawData.ApplicationId != 0
                    && lowDataType.Contains(itemRawData.Type))
                {
                    lowRawDatas.Add((TuningConfigData)itemRawData.Clone());
                }
            }

            if (lowRawDatas.Count == 0)
            {
                return;
            }

            lowConverter = new TuningConfigDataConverter();

            // destinationDatas was cleared above, so its final content is whatever the converter
            // adds.
            lowConverter.ToSaveTunningConfigData(ref lowRawDatas, ref lowControlDatas, ref destinationDatas);
        }

        /// <summary>
        /// ORs together the SafeguardFlags of every ControlConfigDataEx in the collection. Plain
        /// ControlConfigData items add nothing, and a null or empty collection yields None.
        /// Example: items with flags X, X|Y and None give X|Y.
        /// </summary>
        public static void ToSafeguardFlags(ControlConfigDataCollection targetData,
                                            out TuningSafeguardFeatures pSafeguardFlags)
        {
            ControlConfigDataEx dataEx = null;

            pSafeguardFlags = TuningSafeguardFeatures.None;

            if (targetData == null || targetData.Count == 0)
            {
                return;
            }

            foreach (ControlConfigData itemData in targetData)
            {
                dataEx = itemData as ControlConfigDataEx;

                if (dataEx != null)
                {
                    // The inequality test only skips a no-op, since ORing in an equal value would
                    // leave the result unchanged.
                    if (pSafeguardFlags != dataEx.SafeguardFlags)
                    {
                        pSafeguardFlags = pSafeguardFlags | dataEx.SafeguardFlags;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the operate mode to a QuickBoost level: QuietMode to Level1, OneClickOCMode to
        /// UserLevel, and NormalMode and every other mode to Level2.
        /// </summary>
        public static QuickBoostLevels ToLibLevel(OverclockOperateModes newOperateMode)
        {
            QuickBoostLevels resultLevel = QuickBoostLevels.Level4;

            switch (newOperateMode)
            {
                case OverclockOperateModes.QuietMode:
                    resultLevel = QuickBoostLevels.Level1;
                    break;

                case OverclockOperateModes.OneClickOCMode:
                    resultLevel = QuickBoostLevels.UserLevel;
                    break;

                case OverclockOperateModes.NormalMode:
                    resultLevel = QuickBoostLevels.Level2;
                    break;

                default:
                    resultLevel = QuickBoostLevels.Level2;
                    break;
            }

            return resultLevel;
        }

        /// <summary>
        /// Collects the distinct Type values of sourceDatas in first-seen order; for types [A, B,
        /// A] the result is [A, B].
        /// </summary>
        public static void ToDataType(ControlConfigDataCollection sourceDatas,
                                      ref List<TuningConfigDataType> destinationDatas)
        {
            if (destinationDatas == null)
            {
                return;
            }

            if (destinationDatas.Count > 0)
            {
                destinationDatas.Clear();
            }

            if (sourceDatas == null || sourceDatas.Count == 0)
            {
                return;
            }

            foreach (ControlConfigData itemData in sourceDatas)
            {
                if (!destinationDatas.Contains(itemData.Type))
                {
                    destinationDatas.Add(itemData.Type);
                }
            }
        }

        /// <summary>
        /// Appends every source item to destinationDatas without clearing it, and widens the shared
        /// OverclockDataFilter rules with the rule parsed from the source. A null destination or an
        /// empty source changes neither the list nor the rules.
        /// </summary>
        public static void AddToSource(List<TuningConfigData> sourceDatas,
                                       ref List<TuningConfigData> destinationDatas)
        {
            OverclockDataFilter lowLibDataFilter = null;
            OverclockDataFilterRules lowLibDataFilterRule = OverclockDataFilterRules.None;

            if (destinationDatas == null)
            {
                return;
            }

            if (sourceDatas == null || sourceDatas.Count == 0)
            {
                return;
            }

            lowLibDataFilter = OverclockDataFilter.Instance;

            lowLibDataFilterRule = OverclockDataFilter.ParseRule(sourceDatas);

            // None means no rule is set yet, so the parsed rule is taken as is. Otherwise it is
            // ORed in unless it is already fully contained, so rules from earlier calls
            // accumulate.
            if (lowLibDataFilter.Rules == OverclockDataFilterRules.None)
            {
                lowLibDataFilter.Rules = lowLibDataFilterRule;
            }
            else
            {
                if (!lowLibDataFilter.Rules.HasFlag(lowLibDataFilterRule))
                {
                    lowLibDataFilter.Rules |= lowLibDataFilterRule;
                }
            }

            // Items are added by reference, so a later change to an item shows in both lists.
            foreach (TuningConfigData itemData in sourceDatas)
            {
                destinationDatas.Add(itemData);
            }
        }

        /// <summary>
        /// Rebuilds destinationDatas from sourceDatas and drops the items the shared filter says to
        /// ignore. Frequency, power/voltage and memory types each go to their own filter check, and
        /// every other type is kept. Items are added by reference, not cloned.
        /// </summary>
        public static void CopyByRule(List<TuningConfigData> sourceDatas,
                                      ref List<TuningConfigData> destinationDatas)
        {
            bool lowResult = false;
            OverclockDataFilter lowLibDataFilter = null;
            OverclockDataFilterRules lowLibDataFilterRule = OverclockDataFilterRules.None;

            if (destinationDatas == null)
            {
                return;
            }

            if (destinationDatas.Count > 0)
            {
                destinationDatas.Clear();
            }

            if (sourceDatas == null || sourceDatas.Count == 0)
            {
                return;
            }

            lowLibDataFilter = OverclockDataFilter.Instance;

            lowLibDataFilterRule = OverclockDataFilter.ParseRule(sourceDatas);

            if (lowLibDataFilter.Rules == OverclockDataFilterRules.None)
            {
                lowLibDataFilter.Rules = lowLibDataFilterRule;
            }
            else
            {
                // Unlike AddToSource, a rule that is not already contained replaces the stored
                // rules outright and discards rules gathered by earlier calls; a contained rule
                // leaves them as they are.
                if (!lowLibDataFilter.Rules.HasFlag(lowLibDataFilterRule))
                {
                    lowLibDataFilter.Rules = lowLibDataFilterRule;
                }
            }

            foreach (TuningConfigData itemData in sourceDatas)
            {
                // Reset for each item so one item's ignore decision never carries over to the
                // next.
                lowResult = false;

                switch (itemData.Type)
                {
                    case TuningConfigDataType.CPUCbPsmOverride:
                    case TuningConfigDataType.IGPUCbPsmOverride:
                    case TuningConfigDataType.DMIPsmOverride:
                        if (lowLibDataFilter.IsIgnoreFrequencyData(itemData, false))
                        {
                            lowResult = true;
                        }
                        break;

                    case TuningConfigDataType.ConfigPowerControl:
                    case TuningConfigDataType.ConfigVoltageControl:
                    case TuningConfigDataType.ConfigPowerProtectionSetting:
                    case TuningConfigDataType.CPUCbPVoltageOverride:
                    case TuningConfigDataType.DMIPVoltageOverride:
                        if (lowLibDataFilter.IsIgnorePowerAndVoltageData(itemData))
                        {
                            lowResult = true;
                        }
                        break;

                    case TuningConfigDataType.MemoryCbCh1SpdOverride:
                        if (lowLibDataFilter.IsIgnoreMemoryData(itemData))
                        {
                            lowResult = true;
                        }
                        break;
                }

                // lowResult is true only when the matching filter check asked for the item to be
                // dropped.
                if (!lowResult)
                {
                    destinationDatas.Add(itemData);
                }
            }
        }

        /// <summary>
        /// Rebuilds destinationDatas with clones of the power-control, voltage-control and
        /// power-protection config items; all other types are dropped.
        /// </summary>
        public static void Copy2PowerProtectionType(List<SaveTunningConfigData> sourceDatas,
                                                               ref List<SaveTunningConfigData> destinationDatas)
        {
            if (destinationDatas == null)
            {
                return;
            }

            if (destinationDatas.Count > 0)
            {
                destinationDatas.Clear();
            }

            if (sourceDatas == null || sourceDatas.Count == 0)
            {
                return;
            }

            foreach (SaveTunningConfigData itemData in sourceDatas)
            {
                switch (itemData.Type)
                {
                    case TuningConfigDataType.ConfigPowerControl:
                    case TuningConfigDataType.ConfigVoltageControl:
                    case TuningConfigDataType.ConfigPowerProtectionSetting:
                        {
                            destinationDatas.Add((SaveTunningConfigData)itemData.Clone());
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds destinationDatas with clones of the items whose Type equals targetType. A
        /// targetType of None yields an empty list even if some items carry None.
        /// </summary>
        public static void Copy2TypeSelection(List<SaveTunningConfigData> sourceDatas,
                                              ref List<SaveTunningConfigData> destinationDatas,
                                              TuningConfigDataType targetType)
        {
            if (destinationDatas == null)
            {
                return;
            }

            if (destinationDatas.Count > 0)
            {
                destinationDatas.Clear();
            }

            if (sourceDatas == null || sourceDatas.Count == 0)
            {
                return;
            }

            if (targetType == TuningConfigDataType.None)
            {
                return;
            }

            foreach (SaveTunningConfigData itemData in sourceDatas)
            {
                if (targetType == itemData.Type)
                {
                    destinationDatas.Add((SaveTunningConfigData)itemData.Clone());
                }
            }
        }

        /// <summary>
        /// Keeps clones of the nine override types (frequency, voltage and memory SPD overrides).
        /// The config-level types that Copy2PowerProtectionType keeps are not included.
        /// </summary>
        public static void Copy2GenericType(List<SaveTunningConfigData> sourceDatas,
                                            ref List<SaveTunningConfigData> destinationDatas)
        {
            if (destinationDatas == null)
            {
                return;
            }

            if (destinationDatas.Count > 0)
            {
                destinationDatas.Clear();
            }

            if (sourceDatas == null || sourceDatas.Count == 0)
            {
                return;
            }

            foreach (SaveTunningConfigData itemData in sourceDatas)
            {
                switch (itemData.Type)
                {
                    case TuningConfigDataType.CPUCbPsmOverride:
                    case TuningConfigDataType.IGPUCbPsmOverride:
                    case TuningConfigDataType.DMIPsmOverride:
                    case TuningConfigDataType.CPUCbPVoltageOverride:
                    case TuningConfigDataType.DMIPVoltageOverride:
                    case TuningConfigDataType.MemoryCbCh1SpdOverride:
                    case TuningConfigDataType.SaVoltageOverride:
                    case TuningConfigDataType.CpuAuxVoltageOverride:
                    case TuningConfigDataType.CpuInputVoltageOverride:
                        {
                            destinationDatas.Add((SaveTunningConfigData)itemData.Clone());
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the index of the first entry matching both type and ApplicationId. It returns -1
        /// when nothing matches, the list is null or empty, or targetType is None. Example: looking
        /// up (A, 3) in [(A,2), (B,3), (A,3), (A,3)] returns 2.
        /// </summary>
        public static int IndexOfSaveTunningConfigData(TuningConfigDataType targetType,
                                                       int targetApplicationId,
                                                       List<SaveTunningConfigData> targetDatas)
        {
            int lowIndex = -1;

            if (targetType == TuningConfigDataType.None)
            {
                return lowIndex;
            }

            if (targetDatas == null || targetDatas.Count == 0)
            {
                return lowIndex;
            }

            for (int intIndex = 0; intIndex < targetDatas.Count; intIndex++)
            {
                if (   targetDatas[intIndex].Type == targetType
                    && targetDatas[intIndex].ApplicationId == targetApplicationId)
                {
                    lowIndex = intIndex;
                    break;
                }
            }

            return lowIndex;
        }

        /// <summary>
        /// Does the same first-match search as IndexOfSaveTunningConfigData over
        /// OverclockProfileData, with the same -1 cases.
        /// </summary>
        public static int IndexOfOverclockProfileData(TuningConfigDataType targetType,
                                                      int targetApplicationId,
                                                      List<OverclockProfileData> targetDatas)
        {
            int lowIndex = -1;

            if (targetType == TuningConfigDataType.None)
            {
                return lowIndex;
            }

            if (targetDatas == null || targetDatas.Count == 0)
            {
                return lowIndex;
            }

            for (int intIndex = 0; intIndex < targetDatas.Count; intIndex++)
            {
                if (targetDatas[intIndex].Type == targetType
                    && targetDatas[intIndex].ApplicationId == targetApplicationId)
                {
                    lowIndex = intIndex;
                    break;
                }
            }

            return lowIndex;
        }
    }
}
