/*
 * Finds the hottest of a list of temperature readings in a single scan, keeping the index of the
 * largest value seen so far.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor
{
    using System.Collections.Generic;
    using Norrano.HardwareMonitor.Hardware;

    public static class FindSensorData
    {
        /// <summary>
        /// The index of the hottest sensor; -1 for none.
        /// </summary>
        public static int IndexOfMax(List<TemperatureSensorData> sensors)
        {
            int result = -1;

            for (int i = 0; i < sensors.Count; i++)
            {
                // Checking result < 0 takes the first element, the strict > keeps the earliest
                // index on ties, and an empty list returns -1.
                if (result < 0 || sensors[i].Value > sensors[result].Value)
                {
                    result = i;
                }
            }
            return result;
        }
    }
}
