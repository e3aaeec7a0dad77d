/*
 * Decides which overclock tuning panels to show from the processor vendor. ReadFlags is the public
 * entry: Intel and AMD processors both get the Status, Frequency, Power, Voltage and Memory
 * panels, and any other vendor gets None. The private helpers read the LPC controller's PCI
 * device/vendor ID. When that ID is in m_intelBlackTable, which the constructor leaves empty, they
 * cut the Intel panel set down to Status and Memory.
 */
using System.Collections.Generic;
using Norrano.Processor;

namespace MB.TORDARA.EZTune.Overclock
{
    internal class OverclockTuningPanelManager
    {
        /// <summary>
        /// Holds the IDs that limit an Intel platform to the Status and Memory panels. While it has
        /// no entries, ToFlags4IntelPlatform returns the full five-panel set.
        /// </summary>
        private List<uint> m_intelBlackTable = null;

        public OverclockTuningPanelManager()
        {
            m_intelBlackTable = new List<uint>();
        }

        public void ReadFlags(out OverclockTuningPanelTypes pPanelFlags)
        {
            ProcessorVendors processorVendor = ProcessorVendors.Unknown;
            uint ingFamily = 0;

            pPanelFlags = OverclockTuningPanelTypes.None;

            // The family value is read along with the vendor, but only the vendor decides the
            // flags below.
            ProcessorInterpretor.GetManuature(out processorVendor, out ingFamily);

            switch (processorVendor)
            {
                case ProcessorVendors.INTEL:
                    pPanelFlags = (OverclockTuningPanelTypes.Status
                                   | OverclockTuningPanelTypes.Frequency
                                   | OverclockTuningPanelTypes.Power
                                   | OverclockTuningPanelTypes.Voltage
                                   | OverclockTuningPanelTypes.Memory);
                    break;

                case ProcessorVendors.AMD:
                    pPanelFlags = (OverclockTuningPanelTypes.Status
                                   | OverclockTuningPanelTypes.Frequency
                                   | OverclockTuningPanelTypes.Power
                                   | OverclockTuningPanelTypes.Voltage
                                   | OverclockTuningPanelTypes.Memory);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Reads the PCI ID of the LPC controller through EZTunePciDevices, in the form
        /// ToFlags4IntelPlatform expects as its input.
        /// </summary>
        private void ReadDeviceVendorID(out uint pDeviceVendorID)
        {
            EZTunePciDevices lowPciDevices = null;

            pDeviceVendorID = 0;

            lowPciDevices = new EZTunePciDevices();

            lowPciDevices.ReadDeviceVendorID(EZTunePciDeviceTypes.LPCController, out pDeviceVendorID);
        }

        /// <summary>
        /// Searches the table linearly. An exact ID match cuts the panels to Status and Memory,
        /// while a null, empty or non-matching table keeps all five.
        /// </summary>
        private OverclockTuningPanelTypes ToFlags4IntelPlatform(uint pciDeviceVendorID)
        {
            OverclockTuningPanelTypes lowFlags = OverclockTuningPanelTypes.Status
                                                 | OverclockTuningPanelTypes.Frequency
                                                 | OverclockTuningPanelTypes.Power
                                                 | OverclockTuningPanelTypes.Voltage
                                                 | OverclockTuningPanelTypes.Memory;
            bool lowIsExisted = false;

            if (m_intelBlackTable == null)
            {
                return lowFlags;
            }

            if (m_intelBlackTable.Count == 0)
            {
                return lowFlags;
            }

            for (int intIndex = 0; intIndex < m_intelBlackTable.Count; intIndex++)
            {
                if (pciDeviceVendorID == m_intelBlackTable[intIndex])
                {
                    lowIsExisted = true;
                    break;
                }
            }

            if (lowIsExisted)
            {
                lowFlags = OverclockTuningPanelTypes.Status
                           | OverclockTuningPanelTypes.Memory;
            }

            return lowFlags;
        }
    }
}
