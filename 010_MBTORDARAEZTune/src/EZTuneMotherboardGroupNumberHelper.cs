/*
 * Splits a motherboard group number into its fan fields through MotherboardGroupConverter and
 * returns only the system-fan field as the fan count; the other outputs are discarded.
 */
using Norrano.SystemInformation.Mainboard;

namespace MB.TORDARA.EZTune
{
    class EZTuneMotherboardGroupNumberHelper
    {
        #region Class static method
        public static int ToFanCount(ulong groupNumber)
        {
            int bandwidthType = 0;
            int useFrontFan = 0;
            int useSystemFan = 0;
            int usePcieFan = 0;
            int useCaseFan = 0;
            MotherboardGroupConverter.To(groupNumber, out bandwidthType, out useFrontFan, out useSystemFan, out usePcieFan, out useCaseFan);
            return useSystemFan;
        }
        #endregion
    }
}
