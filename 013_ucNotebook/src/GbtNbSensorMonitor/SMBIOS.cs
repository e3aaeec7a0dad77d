using System;
using System.Management;

namespace GbtNbSensorMonitor
{
    /// <summary>
    /// The memory of the machine from its SMBIOS tables (WMI MSSmBios_RawSMBiosTables): one
    /// Memory Device structure (type 17) per slot.
    /// </summary>
    public class SMBIOS
    {
        /// <summary>
        /// ramInfo is the installed size, type and speed, e.g. "32 GB DDR5 4800 MHz"; the slot
        /// counts say how many slots hold a module and how many there are.
        /// </summary>
        public void GetRAMInfo(ref string ramInfo, ref ushort usedSlots, ref ushort totalSlots)
        {
            byte[] tables = null;
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\WMI", "SELECT SMBiosData FROM MSSmBios_RawSMBiosTables"))
                {
                    foreach (ManagementObject obj in searcher.Get())
                    {
                        tables = obj["SMBiosData"] as byte[];
                    }
                }
            }
            catch (Exception)
            {
            }
            if (tables != null)
            {
                ParseMemory(tables, ref ramInfo, ref usedSlots, ref totalSlots);
            }
        }

        internal static void ParseMemory(byte[] tables, ref string ramInfo, ref ushort usedSlots, ref ushort totalSlots)
        {
            long totalMb = 0;
            int speed = 0;
            string type = string.Empty;
            int pos = 0;
            while (pos + 4 <= tables.Length && tables[pos] != 127)
            {
                int length = tables[pos + 1];
                if (tables[pos] == 17 && length >= 0x17 && pos + length <= tables.Length)
                {
                    totalSlots++;
                    int size = BitConverter.ToUInt16(tables, pos + 0x0C);
                    long mb = size == 0x7FFF && length >= 0x20 ? BitConverter.ToUInt32(tables, pos + 0x1C)
                        : (size & 0x8000) != 0 ? (size & 0x7FFF) / 1024 : size;
                    if (size != 0 && size != 0xFFFF)
                    {
                        usedSlots++;
                        totalMb += mb;
                        type = MemoryType(tables[pos + 0x12]);
                        speed = Math.Max(speed, (int)BitConverter.ToUInt16(tables, pos + 0x15));
                    }
                }
                // The formatted part is followed by its strings, which end with two zero bytes.
                pos += Math.Max(length, 4);
                while (pos + 1 < tables.Length && (tables[pos] != 0 || tables[pos + 1] != 0))
                {
                    pos++;
                }
                pos += 2;
            }
            ramInfo = (totalMb / 1024) + " GB " + type + (speed > 0 ? " " + speed + " MHz" : string.Empty);
        }

        private static string MemoryType(byte code)
        {
            switch (code)
            {
                case 0x18: return "DDR3";
                case 0x1A: return "DDR4";
                case 0x1D: return "LPDDR3";
                case 0x1E: return "LPDDR4";
                case 0x22: return "DDR5";
                case 0x23: return "LPDDR5";
                default: return "DRAM";
            }
        }
    }
}
