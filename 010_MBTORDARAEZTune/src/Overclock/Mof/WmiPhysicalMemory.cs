/*
 * Reads every Win32_PhysicalMemory instance once, through a shared instance created on first use.
 * It keeps the results as WmiMemoryDeviceInfo objects, together with the SMBIOS memory type of the
 * first module. The WMI query runs only in the constructor, so for the rest of the process Infos
 * and SMBIOSMemoryType reflect the state at the first access to Instance.
 */
using System;
using System.Collections.Generic;

using System.Management;

namespace MB.TORDARA.EZTune.Overclock.Mof
{
    internal class WmiPhysicalMemory
    {
        #region Constructors

        public WmiPhysicalMemory()
        {
            m_memoryDeviceInfos = new List<WmiMemoryDeviceInfo>();

            // This is the fallback for when the query fails or finds no modules. The finally block
            // replaces it with the first module's type once at least one module has been read.
            SMBIOSMemoryType = 2;

            // Any exception from WMI is swallowed, so a failed query keeps whatever modules were
            // added before the failure, possibly none.
            try
            {
                this.RetrieveWmiInfo(ref m_memoryDeviceInfos);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (m_memoryDeviceInfos.Count > 0)
                {
                    this.SMBIOSMemoryType = m_memoryDeviceInfos[0].SMBIOSMemoryType;
                }
            }
        }

        #endregion

        #region We don't want to read/write data when initializing all instances.

        private static WmiPhysicalMemory m_instance = null;
        /// <summary>
        /// The first access runs the WMI query; every later access returns the same object.
        /// </summary>
        public static WmiPhysicalMemory Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new WmiPhysicalMemory();
                }
                return m_instance;
            }
        }

        public uint SMBIOSMemoryType { get; set; }

        /// <summary>
        /// Returns the internal list itself, so a change made by any caller is seen by every other
        /// user of Instance.
        /// </summary>
        public List<WmiMemoryDeviceInfo> Infos
        {
            get
            {
                return m_memoryDeviceInfos;
            }
        }

        #endregion

        #region Server Functions

        /// <summary>
        /// Clears the list before filling it, so each module appears once per call, in the order
        /// WMI returns them.
        /// </summary>
        private void RetrieveWmiInfo(ref List<WmiMemoryDeviceInfo> pMemoryDeviceInfos)
        {
            ManagementObjectCollection col = null;

            if (pMemoryDeviceInfos == null)
            {
                return;
            }

            if (pMemoryDeviceInfos.Count > 0)
            {
                pMemoryDeviceInfos.Clear();
            }

            ManagementClass disk = new ManagementClass("Win32_PhysicalMemory");
            col = disk.GetInstances();	//Get All Data, similar with GetObjects();

            if (col.Count == 0)
            {
                return;
            }

            foreach (ManagementObject mo in col)
            {
                WmiMemoryDeviceInfo wmiInfo = new WmiMemoryDeviceInfo(mo);

                pMemoryDeviceInfos.Add(wmiInfo);
            }
        }

        #endregion

        #region Class Variables

        private List<WmiMemoryDeviceInfo> m_memoryDeviceInfos = null;

        #endregion
    }
}
