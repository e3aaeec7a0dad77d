/*
 * Keeps the list of disk drives found by a DiskDriveManagement scan and finds a drive in it by
 * physical address. Find clears the shared list, hands it to the scanner by reference and returns
 * how many entries the list holds afterwards. IndexOf, and callers reading Items, then work on
 * that same list until the next Find.
 */
using Norrano.ComputerSystemHardware.Storage;
using System.Collections.Generic;

namespace Norrano.IC.Storage
{
    internal class ICDiskDriveCoordination
    {
        private DiskDriveManagement m_diskDriveManager;
        private List<GenericDiskDrive> m_diskDriveTable;

        public ICDiskDriveCoordination()
        {
            m_diskDriveManager = new DiskDriveManagement();
            m_diskDriveTable = new List<GenericDiskDrive>();
        }

        public List<GenericDiskDrive> Items
        {
            get
            {
                return m_diskDriveTable;
            }
            set
            {
                m_diskDriveTable = value;
            }
        }

        /// <summary>
        /// Returns 0 when the scanner object is missing or the scan leaves the list empty;
        /// otherwise it returns the list's count.
        /// </summary>
        public int Find()
        {
            int detectCount = 0;
            List<GenericDiskDrive> tempDatas = null;

            if (m_diskDriveManager == null) return detectCount;

            // Clearing first keeps drives from an earlier scan from being counted again.
            if (m_diskDriveTable.Count > 0) m_diskDriveTable.Clear();
            tempDatas = this.m_diskDriveTable;
            m_diskDriveManager.Find(ref tempDatas);

            if (tempDatas.Count == 0) return detectCount;

            detectCount = tempDatas.Count;

            return detectCount;
        }

        public int IndexOf(int targetPhysicalAddress)
        {
            int foundIndex = -1;
            int tempTargetPhysicalAddress = -1;
            int tempCount = 0;

            if (Items == null || Items.Count == 0) return foundIndex;
            // A negative target returns -1 without scanning.
            if (targetPhysicalAddress < 0) return foundIndex;

            tempCount = Items.Count;
            tempTargetPhysicalAddress = targetPhysicalAddress;

            // A linear scan that returns the first match. With addresses 0, 2, 1 and a target of 1
            // the result is index 2; a target not in the list leaves -1.
            for (int i = 0; i < tempCount; i++)
            {
                if (tempTargetPhysicalAddress == Items[i].IdentifyDeviceData.PhysicalAddress)
                {
                    foundIndex = i;
                    break;
                }
            }

            return foundIndex;
        }
    }
}
