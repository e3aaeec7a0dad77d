/*
 * Chooses the hardware-monitor polling interval. The first load of a user control gets the Quick
 * rule, which polls every second, and later loads get Normal, every three seconds. ToInterval
 * treats Unknown the same as Normal.
 */
using System;

namespace MB.TORDARA.EZTune
{
    enum EZTuneHwMonitorTimeRules
    {
        Unknown,
        Normal,
        Quick,
    }

    class EZTuneHwMonitorTimeManager
    {
        public static EZTuneHwMonitorTimeRules ToRule(bool bFirstLoadUserControl)
        {
            EZTuneHwMonitorTimeRules value = EZTuneHwMonitorTimeRules.Normal;

            if (bFirstLoadUserControl == true)
            {
                value = EZTuneHwMonitorTimeRules.Quick;
            }

            return value;
        }

        public static TimeSpan ToInterval(EZTuneHwMonitorTimeRules timeRule)
        {
            TimeSpan value = TimeSpan.Zero;

            if (timeRule == EZTuneHwMonitorTimeRules.Quick)
            {
                value = TimeSpan.FromSeconds(1);
            }
            else
            {
                value = TimeSpan.FromSeconds(3);
            }

            return value;
        }
    }
}
