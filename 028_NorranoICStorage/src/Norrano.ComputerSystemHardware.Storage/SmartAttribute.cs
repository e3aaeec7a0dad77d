using System;
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.Storage
{
    /// <summary>
    /// Where a SMART attribute comes from.
    /// </summary>
    public enum SmartDataTypes
    {
        AtaAttribute,
        NvmeHealthLog,
        VendorLog,
    }

    public class SmartOriginalValue
    {
        public int CurrentValue { get; set; }
        public int WorstValue { get; set; }
        public ulong RawData { get; set; }
    }

    /// <summary>
    /// One SMART attribute. Identifier is the ATA attribute id, or the byte offset of the field in
    /// the NVMe health log; DecodeValue is the raw data in Unit.
    /// </summary>
    public class SmartAttribute
    {
        public const string UNIT_CELSIUS = "°C";

        public SmartDataTypes DataType { get; set; }
        public string Name { get; set; }
        public int Identifier { get; set; }
        public int Flag { get; set; }
        public long DecodeValue { get; set; }
        public string Unit { get; set; }
        public SmartOriginalValue OriginalValue { get; set; } = new SmartOriginalValue();

        // Id, name, unit, and the bits of the raw data that hold the value.
        static readonly (int Id, string Name, string Unit, ulong Mask)[] AtaAttributes =
        {
            (5, "Reallocated sector count", "", 0xFFFFFFFFFFFF),
            (9, "Power-on hours", "h", 0xFFFFFFFF),
            (12, "Power cycle count", "", 0xFFFFFFFFFFFF),
            (173, "Average erase count", "", 0xFFFFFFFF),
            (194, "Temperature", UNIT_CELSIUS, 0xFF),
            (231, "SSD life left", "%", 0xFFFFFFFFFFFF),
        };

        // Offset, size, name, unit of the NVMe health log fields; temperatures are in kelvin.
        static readonly (int Offset, int Size, string Name, string Unit)[] NvmeFields =
        {
            (0, 1, "Critical warning", ""),
            (1, 2, "Composite temperature", UNIT_CELSIUS),
            (3, 1, "Available spare", "%"),
            (4, 1, "Available spare threshold", "%"),
            (5, 1, "Percentage used", "%"),
            (32, 8, "Data units read", "512000 B"),
            (48, 8, "Data units written", "512000 B"),
            (112, 8, "Power cycles", ""),
            (128, 8, "Power-on hours", "h"),
            (144, 8, "Unsafe shutdowns", ""),
            (160, 8, "Media and data integrity errors", ""),
        };

        /// <summary>
        /// The attributes of a SMART data page (a revision word, then 30 entries of 12 bytes).
        /// </summary>
        internal static void ParseAtaPage(byte[] page, SmartDataTypes dataType, List<SmartAttribute> attributes)
        {
            for (int entry = 2; entry + 12 <= 2 + 30 * 12; entry += 12)
            {
                if (page[entry] == 0) continue;
                ulong raw = 0;
                for (int b = 5; b >= 0; b--) raw = (raw << 8) | page[entry + 5 + b];
                var known = Array.Find(AtaAttributes, a => a.Id == page[entry]);
                if (known.Name == null) known = (page[entry], "Vendor specific", "", 0xFFFFFFFFFFFF);
                SmartAttribute attribute = new SmartAttribute()
                {
                    DataType = dataType,
                    Identifier = page[entry],
                    Flag = BitConverter.ToUInt16(page, entry + 1),
                    Name = known.Name,
                    Unit = known.Unit,
                    DecodeValue = (long)(raw & known.Mask),
                };
                attribute.OriginalValue.CurrentValue = page[entry + 3];
                attribute.OriginalValue.WorstValue = page[entry + 4];
                attribute.OriginalValue.RawData = raw;
                attributes.Add(attribute);
            }
        }

        /// <summary>
        /// The fields of the NVMe SMART / health information log, and its temperature sensors that report.
        /// </summary>
        internal static void ParseNvmeHealth(byte[] log, List<SmartAttribute> attributes)
        {
            var fields = new List<(int Offset, int Size, string Name, string Unit)>(NvmeFields);
            for (int sensor = 0; sensor < 8; sensor++)
            {
                if (BitConverter.ToUInt16(log, 200 + 2 * sensor) != 0) fields.Add((200 + 2 * sensor, 2, "Temperature sensor " + (sensor + 1), UNIT_CELSIUS));
            }

            foreach (var field in fields)
            {
                ulong raw = 0;
                for (int b = field.Size - 1; b >= 0; b--) raw = (raw << 8) | log[field.Offset + b];
                SmartAttribute attribute = new SmartAttribute()
                {
                    DataType = SmartDataTypes.NvmeHealthLog,
                    Identifier = field.Offset,
                    Name = field.Name,
                    Unit = field.Unit,
                    DecodeValue = field.Unit == UNIT_CELSIUS ? (long)raw - 273 : (long)raw,
                };
                attribute.OriginalValue.RawData = raw;
                attributes.Add(attribute);
            }
        }
    }

    /// <summary>
    /// Finds the values the storage tool shows among a drive's SMART attributes; each gives the
    /// attribute's index in the list.
    /// </summary>
    public static class SmartAttributeConverter
    {
        const int ATA_POWER_ON_HOURS = 9, ATA_AVERAGE_ERASE_COUNT = 173, ATA_TEMPERATURE = 194, ATA_SSD_LIFE_LEFT = 231;
        const int NVME_COMPOSITE_TEMPERATURE = 1, NVME_POWER_ON_HOURS = 128;

        public static bool ParseTemperature(StorageBusTypes bus, List<SmartAttribute> attributes, out int index, out float temperature)
        {
            index = bus == StorageBusTypes.Nvme ? IndexOf(attributes, SmartDataTypes.NvmeHealthLog, NVME_COMPOSITE_TEMPERATURE)
                                                : IndexOf(attributes, SmartDataTypes.AtaAttribute, ATA_TEMPERATURE);
            temperature = index < 0 ? 0 : attributes[index].DecodeValue;
            return index >= 0;
        }

        public static bool ParsePowerOnTime(StorageBusTypes bus, List<SmartAttribute> attributes, out int index, out int hours)
        {
            index = bus == StorageBusTypes.Nvme ? IndexOf(attributes, SmartDataTypes.NvmeHealthLog, NVME_POWER_ON_HOURS)
                                                : IndexOf(attributes, SmartDataTypes.AtaAttribute, ATA_POWER_ON_HOURS);
            hours = index < 0 ? 0 : (int)attributes[index].DecodeValue;
            return index >= 0;
        }

        /// <summary>
        /// The share of a SATA drive's rated life that is used, from its "SSD life left" attribute.
        /// </summary>
        public static bool ParseEndurance(GenericDiskDrive drive, List<SmartAttribute> attributes, out int index, out float percentageUsed)
        {
            index = drive.BusInterface == StorageBusTypes.Nvme ? -1 : IndexOf(attributes, SmartDataTypes.AtaAttribute, ATA_SSD_LIFE_LEFT);
            percentageUsed = index < 0 ? 0 : 100 - attributes[index].OriginalValue.CurrentValue;
            return index >= 0;
        }

        /// <summary>
        /// The average erase count of an NVMe drive, from the vendor log of a known controller.
        /// </summary>
        public static bool ParseAverageEraseCount(ControllerVendors controllerVendor, StorageBusTypes bus, List<SmartAttribute> attributes, out int index, out int eraseCount)
        {
            index = bus != StorageBusTypes.Nvme || controllerVendor == ControllerVendors.Unknown ? -1 : IndexOf(attributes, SmartDataTypes.VendorLog, ATA_AVERAGE_ERASE_COUNT);
            eraseCount = index < 0 ? 0 : (int)attributes[index].DecodeValue;
            return index >= 0;
        }

        static int IndexOf(List<SmartAttribute> attributes, SmartDataTypes dataType, int identifier)
        {
            return attributes.FindIndex(a => a.DataType == dataType && a.Identifier == identifier);
        }
    }

    /// <summary>
    /// Finds the physical drives of this machine.
    /// </summary>
    public class DiskDriveManagement
    {
        internal const int MAX_DRIVES = 32;

        /// <summary>
        /// Adds every drive \\.\PhysicalDrive0 .. 31 that answers to the list.
        /// </summary>
        public void Find(ref List<GenericDiskDrive> drives)
        {
            for (int number = 0; number < MAX_DRIVES; number++)
            {
                GenericDiskDrive drive = new GenericDiskDrive();
                if (drive.Identify(number)) drives.Add(drive);
            }
        }
    }
}
