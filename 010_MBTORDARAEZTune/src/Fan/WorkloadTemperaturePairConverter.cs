/*
 * Converts fan-curve data between lists of chart points (WorkloadTemperaturePair) and the
 * fan-control types: SmartGuardianFanConfig collections, a single SmartGuardianFanConfig,
 * SmartFanControlConfig and SmartFanDataPointSet. Each method first clears the list held by its
 * ref destination and then writes into it in place, and a null destination makes the call return
 * without doing anything. The point lists share one shape: a leading fan-off point, then the set
 * points, then a trailing (100, 100) that the conversions back leave out again. Because of that
 * shape, the count-based overload can pick the path back from the list length alone, taking 5 to 7
 * points as RPM-fixed and 8 or more as smart. Percentages and PWM values pass through
 * SmartFanDutyCycleConverter on a 255 scale, and are rounded or floored at each step.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.OxyPlotGCC.Fan;
using SmartFanDataPointSet = Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPointSet;
using System.Linq;

namespace MB.TORDARA.EZTune.Fan
{
    public static class WorkloadTemperaturePairConverter
    {
        /// <summary>
        /// Expands the configs into points. With N configs, none of them null, the result has N + 4
        /// points. For example, 2 configs give the default point, (off0, p0), (start0, p0),
        /// (start1, p1), (full1, 100) and (100, 100), where p is the rounded StartPWM percentage of
        /// each config.
        /// </summary>
        public static void To(SmartGuardianFanConfigCollection sourceDatas, ref List<WorkloadTemperaturePair> destinationDatas)
        {
            int keyMinus1 = 0;
            SmartGuardianFanConfig sourceData = null;
            double workLoad = 0;
            double temperature = 0;
            double pwmToPercentage = 0;
            // Clearing comes before the source checks, so every early return below leaves an empty
            // list rather than stale points.
            if (destinationDatas == null)
            {
                return;
            }
            else
            {
                if (destinationDatas.Count > 0)
                {
                    destinationDatas.Clear();
                }
            }

            if (sourceDatas == null)
            {
                return;
            }

            if (sourceDatas.Count == 0)
            {
                return;
            }

            keyMinus1 = sourceDatas.Count - 1;
            // A single config returns here with the list still empty. From two configs on, index 0
            // and keyMinus1 differ, so the first branch and the last branch never both apply to
            // one entry.
            if (keyMinus1 == 0)
            {
                return;
            }
            // first point - Fan off 
            destinationDatas.Add(new WorkloadTemperaturePair());
            // Null entries are skipped and add no point, so the N + 4 count, and the layout the
            // reverse conversion reads, only hold when every entry is non-null.
            for (int key = 0; key < sourceDatas.Count; key++)
            {
                sourceData = null;
                sourceData = sourceDatas[key];
                if (sourceData != null)
                {
                    // 0 ~ 1
                    if (key == 0)
                    {
                        // Here workLoad carries a temperature limit and temperature carries the
                        // StartPWM percentage. Math.Round(x, 0) rounds halves to even, so 50.5
                        // becomes 50 and 51.5 becomes 52.
                        workLoad = (double)sourceData.TemperatureLimitValueOfFanOff;
                        temperature = (double)SmartFanDutyCycleConverter.ToPercetage(255, (float)sourceData.StartPWM);
                        pwmToPercentage = (double)Math.Round(temperature, 0);
                        destinationDatas.Add(new WorkloadTemperaturePair(workLoad, pwmToPercentage));
                        // The start point reuses the same rounded percentage, so the segment from
                        // the fan-off limit to the start limit is flat.
                        workLoad = (double)sourceData.TemperatureLimitValueOfFanStart;
                        pwmToPercentage = (double)Math.Round(temperature, 0);
                        destinationDatas.Add(new WorkloadTemperaturePair(workLoad, pwmToPercentage));
                    }
                    else if (key == keyMinus1)
                    {
                        // Full loading
                        // last second point on start
                        workLoad = (double)sourceData.TemperatureLimitValueOfFanStart;
                        temperature = (double)SmartFanDutyCycleConverter.ToPercetage(255, (float)sourceData.StartPWM);
                        pwmToPercentage = (double)Math.Round(temperature, 0);
                        destinationDatas.Add(new WorkloadTemperaturePair(workLoad, pwmToPercentage));

                        // last last point on full loading
                        workLoad = (double)sourceData.TemperatureLimitValueOfFanFullSpeed;
                        // The full-speed limit is pinned at 100 rather than converted from a PWM
                        // value.
                        temperature = 100;
                        destinationDatas.Add(new WorkloadTemperaturePair(workLoad, temperature));
                    }
                    else
                    {
                        // A middle config contributes only its start point; its fan-off and
                        // full-speed limits are not read.
                        workLoad = (double)sourceData.TemperatureLimitValueOfFanStart;
                        temperature = (double)SmartFanDutyCycleConverter.ToPercetage(255, (float)sourceData.StartPWM);
                        pwmToPercentage = (double)Math.Round(temperature, 0);
                        destinationDatas.Add(new WorkloadTemperaturePair(workLoad, pwmToPercentage));
                    }
                }
            }
            // top
            if (destinationDatas.Count > 1)
            {
                // Count is above 1 whenever at least one config was non-null, since the default
                // point is always added first. With every entry null, only that default point
                // remains and no top is added.
                destinationDatas.Add(new WorkloadTemperaturePair(100, 100));
            }
        }

        /// <summary> Workload(Temperature)-Pwm pairs to SmartGuardianFanConfigCollection </summary>
        public static void To(List<WorkloadTemperaturePair> sourceDatas, ref SmartGuardianFanConfigCollection destinationDatas)
        {
            int keyMinus1 = 0;
            SmartGuardianFanConfig destinationData = null;
            WorkloadTemperaturePair point = null;
            WorkloadTemperaturePair next = null;
            WorkloadTemperaturePair last = null;
            double deltaPwm = 0;
            double deltaPwm2 = 0;
            double deltaWorkload = 0;
            double slope = 0;

            if (destinationDatas == null)
            {
                return;
            }
            else
            {
                if (destinationDatas.Count > 0)
                {
                    destinationDatas.Clear();
                }
            }

            if (sourceDatas == null)
            {
                return;
            }

            // Below five points the method returns with the collection cleared. At exactly five
            // points, only the i = 1 step runs and one config comes out.
            if (sourceDatas.Count < 5)
            {
                return;
            }

            keyMinus1 = sourceDatas.Count - 2;
            if (keyMinus1 == 0)
            {
                return;
            }
            // Index 0 and the last index are never read. Traced for 7 points: keyMinus1 is 5, and
            // i = 1 uses points 1, 2 and 3. The i++ inside plus the loop step then move i to 3, so
            // i = 3 uses points 3 and 4 and i = 4 uses points 4 and 5, giving 3 configs.
            for (int i = 1; i < keyMinus1; i++)
            {
                point = sourceDatas[i];
                if (point == null)
                {
                    // A null point ends the conversion, and configs already added stay in the
                    // collection. In the i = 1 branch the break comes before any Add, so the
                    // collection stays empty.
                    break;
                }
                destinationData = new SmartGuardianFanConfig();
                if (i == 1)
                {
                    next = sourceDatas[i + 1];
                    if (next == null)
                    {
                        break;
                    }
                    last = sourceDatas[i + 2];
                    if (last == null)
                    {
                        break;
                    }
                    // Convert.ToByte throws OverflowException for values outside 0 to 255, so each
                    // converted workload and each rounded temperature must fall in that range.
                    // Math.Round here rounds halves to even, so 44.5 gives 44.
                    destinationData.StartPWM = Convert.ToByte(SmartFanDutyCycleConverter.ToPwm(255.0f, Convert.ToSingle(point.Workload)));
                    destinationData.TemperatureLimitValueOfFanOff = Convert.ToByte(Math.Round(point.Temperature));
                    destinationData.TemperatureLimitValueOfFanStart = Convert.ToByte(Math.Round(next.Temperature));
                    // The first config's full-speed limit comes from point 3, which in the forward
                    // layout is the second config's start point.
                    destinationData.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(Math.Round(last.Temperature));
                    slope = 0.0;
                    // Slope is the PWM change per degree between points 2 and 3, and deltaWorkload
                    // holds their temperature difference. For PWM values 100 and 200 at 40 and 60
                    // degrees it is (200 - 100) / 20 = 5. A gap of zero or less leaves the slope
                    // at 0, so there is no division by zero.
                    deltaPwm = SmartFanDutyCycleConverter.ToPwm(255.0f, Convert.ToSingle(last.Workload));
                    deltaPwm2 = SmartFanDutyCycleConverter.ToPwm(255.0f, Convert.ToSingle(next.Workload));
                    deltaWorkload = (last.Temperature - next.Temperature);
                    if (deltaWorkload > 0)
                    {
                        slope = ((deltaPwm - deltaPwm2) / deltaWorkload);
                    }
                    // Rounded to two places with halves away from zero before narrowing to float,
                    // so 1.125 becomes 1.13.
                    destinationData.Slope = Convert.ToSingle(Math.Round(slope, 2, MidpointRounding.AwayFromZero));
                    // DeltaTemperature and TargetZoneBoundary get the same fixed values on every
                    // config built here and in the SmartFanControlConfig overload.
                    destinationData.DeltaTemperature = 3;
                    destinationData.TargetZoneBoundary = 0;
                    // Index 2 was already used as this step's start point. Skipping it makes the
                    // next iteration start at index 3 and pair it with index 4.
                    i++;
                }
                else
                {
                    next = sourceDatas[i + 1];
                    if (next == null)
                    {
                        break;
                    }
                    destinationData.StartPWM = Convert.ToByte(SmartFanDutyCycleConverter.ToPwm(255.0f, Convert.ToSingle(point.Workload)));
                    // Later configs get no fan-off limit. Each one spans from its own point's
                    // temperature to the next point's temperature, with StartPWM taken from its
                    // own point's workload.
                    destinationData.TemperatureLimitValueOfFanStart = Convert.ToByte(Math.Round(point.Temperature));
                    destinationData.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(Math.Round(next.Temperature));
                    slope = 0.0;
                    deltaPwm = SmartFanDutyCycleConverter.ToPwm(255.0f, Convert.ToSingle(next.Workload));
                    deltaPwm2 = SmartFanDutyCycleConverter.ToPwm(255.0f, Convert.ToSingle(point.Workload));
                    deltaWorkload = (next.Temperature - point.Temperature);
                    if (deltaWorkload > 0)
                    {
                        slope = ((deltaPwm - deltaPwm2) / deltaWorkload);
                    }
                    destinationData.Slope = Convert.ToSingle(Math.Round(slope, 2, MidpointRounding.AwayFromZero));
                    destinationData.DeltaTemperature = 3;
                    destinationData.TargetZoneBoundary = 0;
                }

                destinationDatas.Add(destinationData);
            }
        }

        /// <summary> Workload(Temperature)-Pwm pairs to SmartFanControlConfig </summary>
        public static void To(List<WorkloadTemperaturePair> sourceDatas, ref SmartFanControlConfig destinationDatas)
        {
            // Fills FanConfig from points 1 to 3, as the collection overload does for its first
            // config, except that the full-speed limit comes from point Count - 2. Each later
            // neighbouring pair then becomes an extra vector. Traced for 7 points: key and
            // keyMinus1 are 5. Step i = 1 sets FanConfig from points 1, 2 and 3 with its
            // full-speed limit from point 5. Then i = 3 adds a vector for points 3 to 4, and i = 4
            // adds one for points 4 to 5 with FullLimit 100.
            int key = 0;
            int keyMinus1 = 0;
            WorkloadTemperaturePair point = null;
            WorkloadTemperaturePair next = null;
            WorkloadTemperaturePair last = null;
            WorkloadTemperaturePair extraEnd = null;
            double deltaPwm = 0;
            double deltaPwm2 = 0;
            double deltaWorkload = 0;
            double slope = 0;

            // Only ExtraVectorConfigs is cleared, so FanConfig keeps its previous values whenever
            // the method returns or breaks before the i = 1 step. FanConfig and ExtraVectorConfigs
            // must both be non-null here.
            if (destinationDatas == null)
            {
                return;
            }
            else
            {
                if (destinationDatas.ExtraVectorConfigs.Count > 0)
                {
                    destinationDatas.ExtraVectorConfigs.Clear();
                }
            }

            if (sourceDatas == null)
            {
                return;
            }

            // With exactly five points only FanConfig is written and no vector is added. With six
            // points, one vector for points 3 to 4 is added with FullLimit 100.
            if (sourceDatas.Count < 5)
            {
                return;
            }

            keyMinus1 = sourceDatas.Count - 2;
            if (keyMinus1 == 0)
            {
                return;
            }
            // key equals keyMinus1 and indexes the point just before the (100, 100) top; that
            // point's temperature becomes FanConfig's full-speed limit.
            key = (sourceDatas.Count - 2);
            for (int i = 1; i < keyMinus1; i++)
            {
                point = sourceDatas[i];
                if (point == null)
                {
                    break;
                }

                if (i == 1)
                {
                    next = sourceDatas[i + 1];
                    if (next == null)
                    {
                        break;
                    }
                    last = sourceDatas[i + 2];
                    if (last == null)
                    {
                        break;
                    }
                    extraEnd = sourceDatas[key];
                    // A null at that index stops the loop before any FanConfig field is written.
                    if (extraEnd == null)
                    {
                        break;
                    }
                    destinationDatas.FanConfig.StartPWM = Convert.ToByte(SmartFanDutyCycleConverter.ToPwm(255.0f, Convert.ToSingle(point.Workload)));
                    destinationDatas.FanConfig.TemperatureLimitValueOfFanOff = Convert.ToByte(Math.Round(point.Temperature));
                    destinationDatas.FanConfig.TemperatureLimitValueOfFanStart = Convert.ToByte(Math.Round(next.Temperature));
                    destinationDatas.FanConfig.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(Math.Round(extraEnd.Temperature));
                    slope = 0.0;
                    deltaPwm = SmartFanDutyCycleConverter.ToPwm(255.0f, Convert.ToSingle(last.Workload));
                    deltaPwm2 = SmartFanDutyCycleConverter.ToPwm(255.0f, Convert.ToSingle(next.Workload));
                    deltaWorkload = (last.Temperature - next.Temperature);
                    if (deltaWorkload > 0)
                    {
                        slope = ((deltaPwm - deltaPwm2) / deltaWorkload);
                    }
                    destinationDatas.FanConfig.Slope = Convert.ToSingle(Math.Round(slope, 2, MidpointRounding.AwayFromZero));
                    destinationDatas.FanConfig.DeltaTemperature = 3;
                    destinationDatas.FanConfig.TargetZoneBoundary = 0;
                    i++;
                }
                else
                {
                    next = sourceDatas[i + 1];
                    if (next == null)
                    {
                        break;
                    }
                    slope = 0.0;
                    deltaPwm = SmartFanDutyCycleConverter.ToPwm(255.0f, Convert.ToSingle(next.Workload));
                    deltaPwm2 = SmartFanDutyCycleConverter.ToPwm(255.0f, Convert.ToSingle(point.Workload));
                    deltaWorkload = (next.Temperature - point.Temperature);
                    if (deltaWorkload > 0)
                    {
                        slope = ((deltaPwm - deltaPwm2) / deltaWorkload);
                    }
                    // StartLimit is the point's rounded temperature, and TemperatureInputSelection
                    // and RangeSelection get fixed values. FullLimit is 100 only on the last
                    // vector, at i = keyMinus1 - 1, and 0 on all the others.
                    destinationDatas.ExtraVectorConfigs.Add(new FanExtraVectorConfig
                    {
                        StartLimit = Convert.ToInt32(Math.Round(point.Temperature)),
                        Slope = Convert.ToSingle(Math.Round(slope, 2, MidpointRounding.AwayFromZero)),
                        TemperatureInputSelection = -1,
                        RangeSelection = 0,
                        FullLimit = ((i == (keyMinus1 - 1)) ? 100 : 0),
                    });
                }
            }
        }

        /// <summary>
        /// Builds a stepped curve, in this order: (fan-off limit, 0), (fan-off limit, StartPWM
        /// percentage), and one point per entry from SmartFanControlConfigConverter.GetStartPWMs.
        /// The last of those entry points is then replaced by one at the full-speed limit, followed
        /// by (full-speed limit, 100) and (100, 100).
        /// </summary>
        public static void ToRpmFixedMode(SmartFanControlConfig sourceDatas, Boolean bProcessorFanControl, ref List<WorkloadTemperaturePair> destinationDatas)
        {
            double x_temperature = 0;
            double y_Workload = 0;
            Dictionary<int, int> gapListValues = null;
            if (destinationDatas == null)
            {
                return;
            }
            else
            {
                if (destinationDatas.Count > 0)
                {
                    destinationDatas.Clear();
                }
            }

            if (sourceDatas == null)
            {
                return;
            }

            // first point - Fan off 
            destinationDatas.Add(new WorkloadTemperaturePair((double)sourceDatas.FanConfig.TemperatureLimitValueOfFanOff, 0));
            x_temperature = (double)sourceDatas.FanConfig.TemperatureLimitValueOfFanOff;
            // Percentages are floored and capped at 100, so 66.9 becomes 66 and anything above 100
            // becomes 100.
            y_Workload = Math.Floor(SmartFanDutyCycleConverter.ToPercetage(255, sourceDatas.FanConfig.StartPWM));
            if (y_Workload > 100)
            {
                y_Workload = 100;
            }
            destinationDatas.Add(new WorkloadTemperaturePair(x_temperature, y_Workload));

            gapListValues = new Dictionary<int, int>();
            // The loop below reads dictionary keys as temperatures and values as PWM. When
            // GetStartPWMs adds nothing, the method returns with only the two fan-off points.
            SmartFanControlConfigConverter.GetStartPWMs(sourceDatas, ref gapListValues);
            if (gapListValues.Count == 0)
            {
                return;
            }
            // Entries are added in the dictionary's enumeration order and are not sorted here.
            foreach (KeyValuePair<int, int> data in gapListValues)
            {
                x_temperature = (double)data.Key;
                y_Workload = Math.Floor(SmartFanDutyCycleConverter.ToPercetage(255, data.Value));
                if (y_Workload > 100)
                {
                    y_Workload = 100;
                }
                destinationDatas.Add(new WorkloadTemperaturePair(x_temperature, y_Workload));
            }

            // Worked case: from (off, 0), (off, 30), (45, 50), (60, 70), the point (60, 70) is
            // removed and (full, 50) is added. The last entry's level is therefore dropped, and
            // the previous level runs on to the full-speed limit. With a single entry, that level
            // is the StartPWM percentage.
            destinationDatas.RemoveAt(destinationDatas.Count - 1);
            destinationDatas.Add(new WorkloadTemperaturePair((double)sourceDatas.FanConfig.TemperatureLimitValueOfFanFullSpeed, destinationDatas[destinationDatas.Count - 1].Workload));
            // full speed
            if (destinationDatas.Count > 1)
            {
                destinationDatas.Add(new WorkloadTemperaturePair((double)sourceDatas.FanConfig.TemperatureLimitValueOfFanFullSpeed, 100));
            }
            // top
            if (destinationDatas.Count > 1)
            {
                destinationDatas.Add(new WorkloadTemperaturePair(100, 100));
            }
        }

        /// <summary>
        /// Replaces the list with a fixed eight-point curve that starts at (0, 0) and then holds
        /// 100. Eight points send it down the smart path in the count-based overload.
        /// </summary>
        public static void ToFullSpeed(ref List<WorkloadTemperaturePair> destinationDatas)
        {
            if (destinationDatas == null)
            {
                return;
            }
            else
            {
                if (destinationDatas.Count > 0)
                {
                    destinationDatas.Clear();
                }
            }

            destinationDatas.Add(new WorkloadTemperaturePair(0, 0));
            destinationDatas.Add(new WorkloadTemperaturePair(0, 100));
            destinationDatas.Add(new WorkloadTemperaturePair(20, 100));
            destinationDatas.Add(new WorkloadTemperaturePair(30, 100));
            destinationDatas.Add(new WorkloadTemperaturePair(40, 100));
            destinationDatas.Add(new WorkloadTemperaturePair(50, 100));
            destinationDatas.Add(new WorkloadTemperaturePair(65, 100));
            destinationDatas.Add(new WorkloadTemperaturePair(100, 100));
        }

        /// <summary>
        /// Builds the same points as the SmartFanControlConfig RPM-fixed overload up to the
        /// dictionary entries, but keeps every entry. The curve therefore passes through each
        /// returned level before (full-speed limit, 100) and (100, 100).
        /// </summary>
        public static void ToGeneric(SmartFanControlConfig sourceDatas, ref List<WorkloadTemperaturePair> destinationDatas)
        {
            double x_temperature = 0;
            double y_Workload = 0;
            Dictionary<int, int> gapListValues = null;
            if (destinationDatas == null)
            {
                return;
            }
            else
            {
                if (destinationDatas.Count > 0)
                {
                    destinationDatas.Clear();
                }
            }

            if (sourceDatas == null)
            {
                return;
            }

            // first point - Fan off 
            destinationDatas.Add(new WorkloadTemperaturePair((double)sourceDatas.FanConfig.TemperatureLimitValueOfFanOff, 0));
            x_temperature = (double)sourceDatas.FanConfig.TemperatureLimitValueOfFanOff;
            y_Workload = Math.Floor(SmartFanDutyCycleConverter.ToPercetage(255, sourceDatas.FanConfig.StartPWM));
            if (y_Workload > 100)
            {
                y_Workload = 100;
            }
            destinationDatas.Add(new WorkloadTemperaturePair(x_temperature, y_Workload));

            gapListValues = new Dictionary<int, int>();
            SmartFanControlConfigConverter.GetStartPWMs(sourceDatas, ref gapListValues);
            if (gapListValues.Count == 0)
            {
                // Returning here leaves only the two fan-off points, without the full-speed and
                // top points.
                return;
            }
            foreach (KeyValuePair<int, int> data in gapListValues)
            {
                x_temperature = (double)data.Key;
                y_Workload = Math.Floor(SmartFanDutyCycleConverter.ToPercetage(255, data.Value));
                if (y_Workload > 100)
                {
                    y_Workload = 100;
                }
                destinationDatas.Add(new WorkloadTemperaturePair(x_temperature, y_Workload));
            }

            if (destinationDatas.Count > 1)
            {
                destinationDatas.Add(new WorkloadTemperaturePair((double)sourceDatas.FanConfig.TemperatureLimitValueOfFanFullSpeed, 100));
            }
            // top
            if (destinationDatas.Count > 1)
            {
                destinationDatas.Add(new WorkloadTemperaturePair(100, 100));
            }
        }
        /// <summary>
        /// Builds six points from a single config. They are StartPWM's percentage at 0, 40, 50 and
        /// the start temperature, then a jump to 100 there and (100, 100). Six points send it down
        /// the RPM-fixed path when converted back by point count.
        /// </summary>
        public static void To(SmartGuardianFanConfig sourceData, ref List<WorkloadTemperaturePair> destinationDatas)
        {
            double x_temp = 0;
            double y_Work = 0;

            if (destinationDatas == null)
            {
                return;
            }
            else
            {
                if (destinationDatas.Count > 0)
                {
                    destinationDatas.Clear();
                }
            }

            if (sourceData == null)
            {
                return;
            }

            x_temp = 0.0;
            // The percentage is rounded with ties to even rather than floored, unlike the
            // SmartFanControlConfig overloads.
            y_Work = Math.Round(SmartFanDutyCycleConverter.ToPercetage(255, (float)sourceData.StartPWM), 0);
            destinationDatas.Add(
                new WorkloadTemperaturePair(x_temp, y_Work)
            );

            x_temp = 40.0;
            destinationDatas.Add(
                new WorkloadTemperaturePair(x_temp, y_Work)
            );

            x_temp = 50.0;
            destinationDatas.Add(
                new WorkloadTemperaturePair(x_temp, y_Work)
            );

            // Temperatures stay ascending only when the start limit is at least 50.
            x_temp = (double)sourceData.TemperatureLimitValueOfFanStart;
            destinationDatas.Add(
                   new WorkloadTemperaturePair(x_temp, y_Work)
            );

            // Point 0 has temperature 0, and every later point is above 0 as long as the start
            // limit is non-zero, which the private ToRpmFixedMode requires. That method drops
            // (100, 100) and sets the PWM of (start limit, 100) to 255.
            x_temp = (double)sourceData.TemperatureLimitValueOfFanStart;
            destinationDatas.Add(
                   new WorkloadTemperaturePair(x_temp, 100)
            );
            destinationDatas.Add(
         new WorkloadTemperaturePair(100, 100)
            );
        }

        /// <summary>
        /// Picks the path back by point count alone: 8 or more go to ToSmartMode, 5 to 7 go to
        /// ToRpmFixedMode, and fewer leave DataPoints cleared with Mode unchanged. sourceDatas must
        /// be non-null, as its Count is read without a check. For example, the 8 points of
        /// ToFullSpeed take the smart path and the 6 points of the single-config overload take the
        /// RPM-fixed path.
        /// </summary>
        public static void To(List<WorkloadTemperaturePair> sourceDatas, ref SmartFanDataPointSet destinationDatas)
        {
            int pointCount = 0;

            if (destinationDatas == null)
            {
                return;
            }
            else
            {
                if (destinationDatas.DataPoints.Count > 0)
                {
                    destinationDatas.DataPoints.Clear();
                }
            }

            pointCount = sourceDatas.Count;
            if (pointCount >= 8)
            {
                ToSmartMode(sourceDatas, ref destinationDatas);
            }
            else if (pointCount >= 5 && pointCount < 8)
            {
                ToRpmFixedMode(sourceDatas, ref destinationDatas);
            }
        }

        /// <summary>
        /// Rebuilds chart points from a data point set according to the given mode, adding back the
        /// leading and trailing points that the private converters drop. Each Y is floored as a
        /// percentage on the refZero scale of 255. sourceDatas must be non-null, and an empty set
        /// or an unlisted mode leaves the list cleared.
        /// </summary>
        public static void To(FanConfigMode sourceFanConfigMode, SmartFanDataPointSet sourceDatas, Boolean bProcessorFanControl, ref List<WorkloadTemperaturePair> destinationDatas)
        {
            int pointCount = 0;
            int indexOfEnd = 0;
            double axis_X = 0;
            double axis_Y = 0;
            float refZero = 255;
            float adjustTemperature = 0;

            if (destinationDatas == null)
            {
                return;
            }
            else
            {
                if (destinationDatas.Count > 0)
                {
                    destinationDatas.Clear();
                }
            }

            if (sourceDatas.DataPoints.Count == 0)
            {
                return;
            }
            pointCount = sourceDatas.DataPoints.Count;
            switch (sourceFanConfigMode)
            {
                case FanConfigMode.RPM_FIXED:
                    // Every point but the last takes the first data point's level, so any
                    // differing levels between them are flattened, and the last point is set to
                    // 100. With (100, 100) appended, 5 data points give 6 pairs, undoing the drop
                    // of the last pair in ToRpmFixedMode.
                    indexOfEnd = pointCount - 1;
                    axis_Y = Math.Floor(SmartFanDutyCycleConverter.ToPercetage(refZero, (float)sourceDatas.DataPoints[0].Y));
                    for (int i = 0; i < pointCount; i++)
                    {
                        axis_X = sourceDatas.DataPoints[i].X;
                        if (i != indexOfEnd)
                        {
                            destinationDatas.Add(
                            new WorkloadTemperaturePair(axis_X, axis_Y)
                            );
                        }
                        else
                        {
                            destinationDatas.Add(
                            new WorkloadTemperaturePair(axis_X, 100)
                            );
                        }
                    }
                    // the max
                    destinationDatas.Add(
                            new WorkloadTemperaturePair(100, 100)
                    );
                    break;
                // STAIR_STEP prepends (0, 0) and SMART prepends (first X, 0); both then add every
                // data point and (100, 100). N data points thus give N + 2 pairs, the same count
                // ToSmartMode and ToStairStepMode consume when they drop the first and last pair.
                case FanConfigMode.STAIR_STEP:
                    // the fan off
                    axis_X = 0;
                    axis_Y = 0;
                    destinationDatas.Add(
                            new WorkloadTemperaturePair(axis_X, axis_Y)
                    );
                    // the settings
                    for (int i = 0; i < pointCount; i++)
                    {
                        axis_X = sourceDatas.DataPoints[i].X;
                        adjustTemperature = (float)sourceDatas.DataPoints[i].Y;
                        axis_Y = Math.Floor(SmartFanDutyCycleConverter.ToPercetage(refZero, adjustTemperature));
                        destinationDatas.Add(
                                new WorkloadTemperaturePair(axis_X, axis_Y)
                        );
                    }
                    // the max
                    destinationDatas.Add(
                            new WorkloadTemperaturePair(100, 100)
                    );
                    break;
                case FanConfigMode.SMART:
                    // the fan off
                    axis_X = sourceDatas.DataPoints[0].X;
                    axis_Y = 0;
                    destinationDatas.Add(
                            new WorkloadTemperaturePair(axis_X, axis_Y)
                    );
                    // the settings
                    for (int i = 0; i < pointCount; i++)
                    {
                        axis_X = sourceDatas.DataPoints[i].X;
                        adjustTemperature = (float)sourceDatas.DataPoints[i].Y;
                        axis_Y = Math.Floor(SmartFanDutyCycleConverter.ToPercetage(refZero, adjustTemperature));
                        destinationDatas.Add(
                                new WorkloadTemperaturePair(axis_X, axis_Y)
                        );
                    }
                    // the max
                    destinationDatas.Add(
                            new WorkloadTemperaturePair(100, 100)
                    );
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Dispatches on the mode alone, unlike the count-based overload, so each chosen converter
        /// checks the count itself. sourceDatas must be non-null. Any mode not listed leaves
        /// DataPoints cleared and Mode unchanged.
        /// </summary>
        public static void To(FanConfigMode sourceFanConfigMode, List<WorkloadTemperaturePair> sourceDatas, ref SmartFanDataPointSet destinationDatas)
        {
            int pointCount = 0;
            if (destinationDatas == null)
            {
                return;
            }
            else
            {
                if (destinationDatas.DataPoints.Count > 0)
                {
                    destinationDatas.DataPoints.Clear();
                }
            }

            pointCount = sourceDatas.Count;
            switch (sourceFanConfigMode)
            {
                case FanConfigMode.SMART:
                    ToSmartMode(sourceDatas, ref destinationDatas);
                    break;
                case FanConfigMode.RPM_FIXED:
                    ToRpmFixedMode(sourceDatas, ref destinationDatas);
                    break;
                case FanConfigMode.STAIR_STEP:
                    ToStairStepMode(sourceDatas, ref destinationDatas);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Needs at least 8 pairs and a first pair whose Workload is exactly 0. It then turns every
        /// pair except the first and last into a data point of (temperature, PWM), with PWM 0 for
        /// workloads of 0 or below. Traced for ToFullSpeed's 8 pairs: pairs 1 to 6 become 6 data
        /// points and Mode becomes SMART.
        /// </summary>
        private static void ToSmartMode(List<WorkloadTemperaturePair> sourceDatas, ref SmartFanDataPointSet destinationDatas)
        {
            int keyMinus1 = 0;
            WorkloadTemperaturePair sourceData = null;
            double workLoad = 0;
            double temperature = 0;
            bool bBreakParsing = false;
            if (destinationDatas == null)
            {
                return;
            }
            else
            {
                if (destinationDatas.DataPoints.Count > 0)
                {
                    destinationDatas.DataPoints.Clear();
                }
                // Mode is reset before the source checks, so every early return below leaves an
                // empty set marked OFF.
                destinationDatas.Mode = FanConfigMode.OFF;
            }

            if (sourceDatas == null)
            {
                return;
            }
            if (sourceDatas.Count < 8)
            {
                return;
            }
            // This is an exact comparison on a double, so any non-zero workload on the fan-off
            // pair, however small, rejects the list.
            if (sourceDatas[0].Workload != 0)
            {
                return;
            }
            destinationDatas.Mode = FanConfigMode.OFF;
            keyMinus1 = sourceDatas.Count - 1;
            for (int i = 1; i < keyMinus1; i++)
            {
                workLoad = 0;
                temperature = 0;
                sourceData = sourceDatas[i];
                if (sourceData == null)
                {
                    bBreakParsing = true;
                    break;
                }
                temperature = sourceData.Temperature;
                if (sourceData.Workload > 0)
                {
                    workLoad = SmartFanDutyCycleConverter.ToPwm(255, Convert.ToSingle(sourceData.Workload));
                }
                destinationDatas.DataPoints.Add(new Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperature, workLoad));
            }
            // A null pair discards every point converted so far and leaves Mode OFF.
            if (bBreakParsing)
            {
                destinationDatas.DataPoints.Clear();
                destinationDatas.Mode = FanConfigMode.OFF;
            }
            else
            {
                if (destinationDatas.DataPoints.Count > 0)
                {
                    destinationDatas.Mode = FanConfigMode.SMART;
                }
            }
        }

        /// <summary>
        /// Keeps every pair but the last and needs at least 5. The first pair's temperature must be
        /// exactly 0 and each later one must be above 0. On success it forces the last kept point's
        /// Y to 255 and sets Mode to RPM_FIXED. For the single-config overload's six pairs, the
        /// points at 0, 40, 50 and the start limit keep the StartPWM level, and (start limit, 100)
        /// becomes Y = 255.
        /// </summary>
        private static void ToRpmFixedMode(List<WorkloadTemperaturePair> sourceDatas, ref SmartFanDataPointSet destinationDatas)
        {
            int keyMinus1 = 0;
            int lastKey = -1;
            WorkloadTemperaturePair sourceData = null;
            double workLoad = 0;
            double temperature = 0;
            bool bBreakParsing = false;
            // Unlike the other two converters, Mode is set to OFF only after the count check. A
            // null or short source therefore clears DataPoints but leaves Mode as it was.
            if (destinationDatas == null)
            {
                return;
            }
            else
            {
                if (destinationDatas.DataPoints.Count > 0)
                {
                    destinationDatas.DataPoints.Clear();
                }
            }

            if (sourceDatas == null)
            {
                return;
            }
            if (sourceDatas.Count < 5)
            {
                return;
            }
            destinationDatas.Mode = FanConfigMode.OFF;
            keyMinus1 = sourceDatas.Count - 1;
            for (int i = 0; i < keyMinus1; i++)
            {
                workLoad = 0;
                temperature = 0;
                sourceData = sourceDatas[i];
                if (sourceData == null)
                {
                    // A null pair ends the loop without setting the failure flag, so points
                    // converted so far are kept and, if there are any, marked RPM_FIXED. Only a
                    // temperature that fails the checks discards them.
                    break;
                }
                if (i == 0)
                {
                    if (sourceData.Temperature != 0)
                    {
                        bBreakParsing = true;
                        break;
                    }
                    temperature = sourceData.Temperature;
                    if (sourceData.Workload > 0)
                    {
                        workLoad = SmartFanDutyCycleConverter.ToPwm(255, Convert.ToSingle(sourceData.Workload));
                    }
                }
                else
                {
                    if (sourceData.Temperature <= 0)
                    {
                        bBreakParsing = true;
                        break;
                    }
                    temperature = sourceData.Temperature;
                    if (sourceData.Workload > 0)
                    {
                        workLoad = SmartFanDutyCycleConverter.ToPwm(255, Convert.ToSingle(sourceData.Workload));
                    }
                }

                destinationDatas.DataPoints.Add(new Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperature, workLoad));
            }
            if (bBreakParsing)
            {
                destinationDatas.DataPoints.Clear();
                destinationDatas.Mode = FanConfigMode.OFF;
            }
            else
            {
                if (destinationDatas.DataPoints.Count > 0)
                {
                    lastKey = destinationDatas.DataPoints.Count - 1;
                    // The final point is forced to 255 whatever its workload was, and the reverse
                    // RPM_FIXED case reads it back as 100.
                    destinationDatas.DataPoints[lastKey].Y = 255;
                    destinationDatas.Mode = FanConfigMode.RPM_FIXED;
                }
            }
        }

        /// <summary>
        /// Same checks and conversion as ToSmartMode; the only difference is that Mode is set to
        /// STAIR_STEP on success.
        /// </summary>
        private static void ToStairStepMode(List<WorkloadTemperaturePair> sourceDatas, ref SmartFanDataPointSet destinationDatas)
        {
            int keyMinus1 = 0;
            WorkloadTemperaturePair sourceData = null;
            double workLoad = 0;
            double temperature = 0;
            bool bBreakParsing = false;
            if (destinationDatas == null)
            {
                return;
            }
            else
            {
                if (destinationDatas.DataPoints.Count > 0)
                {
                    destinationDatas.DataPoints.Clear();
                }
                destinationDatas.Mode = FanConfigMode.OFF;
            }

            if (sourceDatas == null)
            {
                return;
            }
            if (sourceDatas.Count < 8)
            {
                return;
            }
            if (sourceDatas[0].Workload != 0)
            {
                return;
            }
            destinationDatas.Mode = FanConfigMode.OFF;
            keyMinus1 = sourceDatas.Count - 1;
            for (int i = 1; i < keyMinus1; i++)
            {
                workLoad = 0;
                temperature = 0;
                sourceData = sourceDatas[i];
                if (sourceData == null)
                {
                    bBreakParsing = true;
                    break;
                }
                temperature = sourceData.Temperature;
                if (sourceData.Workload > 0)
                {
                    workLoad = SmartFanDutyCycleConverter.ToPwm(255, Convert.ToSingle(sourceData.Workload));
                }
                destinationDatas.DataPoints.Add(new Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperature, workLoad));
            }
            if (bBreakParsing)
            {
                destinationDatas.DataPoints.Clear();
                destinationDatas.Mode = FanConfigMode.OFF;
            }
            else
            {
                if (destinationDatas.DataPoints.Count > 0)
                {
                    destinationDatas.Mode = FanConfigMode.STAIR_STEP;
                }
            }
        }
    }
}
