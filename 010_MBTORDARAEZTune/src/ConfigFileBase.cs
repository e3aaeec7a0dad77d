/*
 * Static helpers that read the raw hardware identifiers the summary files are built from: the CPU
 * vendor and product, the motherboard group number, and a voltage value fixed at 0.
 */
using Norrano.Processor;
using Norrano.SystemInformation.Mainboard;

namespace MB.TORDARA.EZTune
{
    class ConfigFileBase
    {
        #region Protected method
        protected static void RetrieveCPUParameter(out ulong processorVendorID, out ulong processorProductID)
        {
            ProcessorVendors cpuVendor = default(ProcessorVendors);
            uint cpuProductID = 0;

            processorVendorID = 0;
            processorProductID = 0;

            ProcessorInterpretor.GetManuature(out cpuVendor, out cpuProductID);
            // Only Intel maps to 0x8086; AMD and any unrecognised vendor all map to 0x1002.
            processorVendorID = (ulong)((cpuVendor == ProcessorVendors.Intel) ? 0x8086 : 0x1002);
            processorProductID = (ulong)cpuProductID;
        }

        protected static void RetrieveSIVParameter(out ulong sivID)
        {
            sivID = 0;
            MotherboardGroupNumber.Instance.GetGroupNumber(out sivID);
        }

        protected static void RetrieveEasyVoltageParameter(out ulong easyVoltageID)
        {
            // Because we don't implement this value for any application phase, so keep it as zero.
            easyVoltageID = 0;
        }
        #endregion
    }
}
