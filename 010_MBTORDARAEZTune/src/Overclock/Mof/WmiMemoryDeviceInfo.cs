/*
 * Wraps one Win32_PhysicalMemory WMI instance as a plain object and converts a list of them into
 * the MemoryInfo records used elsewhere. The ManagementObject constructor fills six properties
 * (Capacity, Manufacturer, PartNumber, SerialNumber, SMBIOSMemoryType and Speed) and leaves the
 * rest at their defaults. To then trims the text fields and runs MemoryTypeToString and
 * CapacityToString to produce display strings. Clone and Equals both list every property, so a new
 * property has to be added to each of them by hand.
 */
using System;
using System.Collections.Generic;

using System.Management;

namespace MB.TORDARA.EZTune.Overclock.Mof
{
    /// <summary>
    /// All Wmi_GetInfo classes are same structure. Modified it when necessary.
    /// </summary>
    /// <remarks>
    /// You MUST convert the "script type" to "real type". For example, "uint16" converts to "C# ushort".
    /// </remarks>
    internal class WmiMemoryDeviceInfo : IEquatable<WmiMemoryDeviceInfo>, ICloneable
    {
        #region Constructors

        /// <summary>
        /// Leaves every property at its default, with strings null; Clone builds its copy on top of
        /// this constructor.
        /// </summary>
        public WmiMemoryDeviceInfo()
        {
        }

        /// <summary>
        /// A null object yields the same all-default instance as the parameterless constructor.
        /// </summary>
        public WmiMemoryDeviceInfo(ManagementObject mo)
        {
            if (mo == null)
            {
                return;
            }

            // These are scratch values for TryParse. A value that is null or fails to parse leaves
            // its property at 0 instead of throwing.
            ulong ulvalue = 0;
            uint uivalue = 0;

            #region If delete any one of "Win32 Hardware Classes", MUST delete "RetrieveWmiInfo function too

            // WMI values arrive boxed, so each one is turned into text and parsed back into the
            // target numeric type. For example, a Capacity of 8589934592 becomes that ulong.
            if (mo.Properties["Capacity"].Value != null)
            {
                if (ulong.TryParse(mo.Properties["Capacity"].Value.ToString(), out ulvalue))
                {
                    Capacity = ulvalue;
                }
            }

            // Text properties are copied only when a value is present; otherwise the property
            // stays null.
            if (mo.Properties["Manufacturer"].Value != null)
            {
                Manufacturer = mo.Properties["Manufacturer"].Value.ToString();
            }

            if (mo.Properties["PartNumber"].Value != null)
            {
                PartNumber = mo.Properties["PartNumber"].Value.ToString();
            }

            if (mo.Properties["SerialNumber"].Value != null)
            {
                SerialNumber = mo.Properties["SerialNumber"].Value.ToString();
            }

            if (mo.Properties["SMBIOSMemoryType"].Value != null)
            {
                if (uint.TryParse(mo.Properties["SMBIOSMemoryType"].Value.ToString(), out uivalue))
                {
                    // The type read here decides the label that MemoryTypeToString later produces
                    // in To.
                    SMBIOSMemoryType = uivalue;
                }
            }

            if (mo.Properties["Speed"].Value != null)
            {
                if (uint.TryParse(mo.Properties["Speed"].Value.ToString(), out uivalue))
                {
                    Speed = uivalue;
                }
            }

            #endregion
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Rebuilds the destination list in place, clearing it first. A null or empty source
        /// therefore leaves the caller with an empty list, and a null destination is left
        /// untouched. Each source entry produces one MemoryInfo, in the same order.
        /// </summary>
        public static void To(List<WmiMemoryDeviceInfo> sourceData, ref List<Norrano.EnvironmentControl.Common.Mainboard.MemoryInfo> destinationData)
        {
            if (destinationData == null)
            {
                return;
            }

            if (destinationData.Count > 0)
            {
                destinationData.Clear();
            }

            if (sourceData == null || sourceData.Count == 0)
            {
                return;
            }

            foreach (WmiMemoryDeviceInfo tempData in sourceData)
            {
                Norrano.EnvironmentControl.Common.Mainboard.MemoryInfo tempArgs = new Norrano.EnvironmentControl.Common.Mainboard.MemoryInfo();

                // Text fields are trimmed. Date has no counterpart among the values read by this
                // class, so it is set to an empty string.
                tempArgs.Manufacture = tempData.Manufacturer.Trim();
                tempArgs.Date = string.Empty;
                tempArgs.SerialNumber = tempData.SerialNumber.Trim();
                tempArgs.PartNumber = tempData.PartNumber.Trim();
                // Type and Capacity become display strings. Capacity uses the megabyte form, so a
                // module of 8589934592 bytes shows as "8192 MBytes".
                tempArgs.Type = MemoryTypeToString(tempData.SMBIOSMemoryType);
                tempArgs.Capacity = CapacityToString(tempData.Capacity);

                destinationData.Add(tempArgs);
            }
        }

        /// <summary>
        /// Any code without a case keeps the default "DDR", and so do the explicitly listed 0x15,
        /// 0x16, 0x17 and 0x19. Beyond the codes in the list above, 0x1E also maps to "DDR 4", and
        /// 0x22 and 0x23 map to "DDR 5". For example, 0x18 returns "DDR 3" and 0 returns "DDR".
        /// </summary>
        public static string MemoryTypeToString(uint newSMBIOSMemoryType)
        {
            string tempStr = "DDR";

            //      The SMBIOSMemoryType property identifies the type of RAM
            //      that the 32-bit PC computer system expects. This property
            //      can have one of the following integer values:
            //  0x12 = DDR
            //  0x13 = DDR2
            //  0x14 = DDR2 FB-DIMM 
            //  0x18 = DDR3
            //  0x1A = DDR4
            switch (newSMBIOSMemoryType)
            {
                case 0x12:
                    tempStr = "DDR";
                    break;
                case 0x13:
                case 0x14:
                    tempStr = "DDR 2";
                    break;
                case 0x18:
                    tempStr = "DDR 3";
                    break;
                case 0x1A: // 26
                case 0x1E: // 30
                    tempStr = "DDR 4";
                    break;
                case 0x15:
                    break;
                case 0x16:
                    break;
                case 0x17:
                    break;
                case 0x19:
                    break;
                case 0x22:
                case 0x23: // 34, 35 = DDR 5
                    {
                        tempStr = "DDR 5";
                    }
                    break;
            }

            return tempStr;
        }

        /// <summary>
        /// Divides the byte count by 1048576 using integer division, so fractions are dropped:
        /// 8589934592 gives "8192 MBytes" and 1572864 gives "1 MBytes". Zero returns the fixed text
        /// "0 GBytes".
        /// </summary>
        public static string CapacityToString(ulong newCapacity)
        {
            string tempStr = "0 GBytes";
            ulong tempValue = 0;

            if (newCapacity > 0)
            {
                tempValue = newCapacity / (1024 * 1024);
                tempStr = String.Format("{0} MBytes", tempValue);
            }

            return tempStr;
        }

        /// <summary>
        /// Works like CapacityToString but divides by 1073741824 with truncation. For example,
        /// 8589934592 gives "8 GBytes" and 1610612736 gives "1 GBytes".
        /// </summary>
        public static string CapacityToGbString(ulong newCapacity)
        {
            string tempStr = "0 GBytes";
            ulong tempValue = 0;
            // The product is computed as an int and fits, because 1073741824 is below
            // int.MaxValue; only after that is it widened to ulong.
            ulong GbConvertValue = 1024 * 1024 * 1024;

            if (newCapacity > 0)
            {
                tempValue = newCapacity / GbConvertValue;
                tempStr = String.Format("{0} GBytes", tempValue);
            }

            return tempStr;
        }

        #endregion

        #region Properties

        /// <summary>
        /// BankLabel below is private, so it is never set from WMI, yet Clone and Equals still copy
        /// and compare it.
        /// </summary>
        public uint Attributes { get; set; }
        /// <summary>
        /// 字串,32 CIM_MemoryDevice.BankLabel
        /// </summary>
        private string BankLabel { get; set; }
        public ulong Capacity { get; set; }
        public string Caption { get; set; }
        public uint ConfiguredClockSpeed { get; set; }
        public uint ConfiguredVoltage { get; set; }
        public string CreationClassName { get; set; }
        public uint DataWidth { get; set; }
        public string Description { get; set; }
        public string DeviceLocator { get; set; }
        public uint FormFactor { get; set; }
        public bool HotSwappable { get; set; }
        public string InstallDate { get; set; }
        public uint InterleaveDataDepth { get; set; }
        public uint InterleavePosition { get; set; }
        public string Manufacturer { get; set; }
        public uint MaxVoltage { get; set; }
        public uint MemoryType { get; set; }
        public uint MinVoltage { get; set; }
        public string Model { get; set; }
        public string Name { get; set; }
        public string OtherIdentifyingInfo { get; set; }
        public string PartNumber { get; set; }
        public uint PositionInRow { get; set; }
        public bool PoweredOn { get; set; }
        public bool Removable { get; set; }
        public bool Replaceable { get; set; }
        public string SerialNumber { get; set; }
        public string SKU { get; set; }
        public uint SMBIOSMemoryType { get; set; }
        public uint Speed { get; set; }
        public string Status { get; set; }
        public string Tag { get; set; }
        public uint TotalWidth { get; set; }
        public uint TypeDetail { get; set; }
        public string Version { get; set; }
        #endregion

        #region IClonable

        /// <summary>
        /// Copies every property member by member, including the private BankLabel. Every member is
        /// a value type or a string, so the copy shares no list or object with the source.
        /// </summary>
        public object Clone()
        {
            //Clone data.
            return new WmiMemoryDeviceInfo
            {
                Attributes = this.Attributes,
                BankLabel = this.BankLabel,
                Capacity = this.Capacity,
                Caption = this.Caption,
                ConfiguredClockSpeed = this.ConfiguredClockSpeed,
                ConfiguredVoltage = this.ConfiguredVoltage,
                CreationClassName = this.CreationClassName,
                DataWidth = this.DataWidth,
                Description = this.Description,
                DeviceLocator = this.DeviceLocator,
                FormFactor = this.FormFactor,
                HotSwappable = this.HotSwappable,
                InstallDate = this.InstallDate,
                InterleaveDataDepth = this.InterleaveDataDepth,
                InterleavePosition = this.InterleavePosition,
                Manufacturer = this.Manufacturer,
                MaxVoltage = this.MaxVoltage,
                MemoryType = this.MemoryType,
                MinVoltage = this.MinVoltage,
                Model = this.Model,
                Name = this.Name,
                OtherIdentifyingInfo = this.OtherIdentifyingInfo,
                PartNumber = this.PartNumber,
                PositionInRow = this.PositionInRow,
                PoweredOn = this.PoweredOn,
                Removable = this.Removable,
                Replaceable = this.Replaceable,
                SerialNumber = this.SerialNumber,
                SKU = this.SKU,
                SMBIOSMemoryType = this.SMBIOSMemoryType,
                Speed = this.Speed,
                Status = this.Status,
                Tag = this.Tag,
                TotalWidth = this.TotalWidth,
                TypeDetail = this.TypeDetail,
                Version = this.Version
            };
        }
        #endregion

        #region IEquatable

        /// <summary>
        /// Compares the numeric and boolean properties exactly first, then the strings
        /// case-insensitively in the invariant culture, and returns false at the first difference.
        /// String.Compare treats two nulls as equal, so two default instances are equal, while null
        /// and an empty string count as different.
        /// </summary>
        public bool Equals(WmiMemoryDeviceInfo other)
        {
            bool bIsSame = false;

            System.Globalization.CultureInfo objCultureInfo = System.Globalization.CultureInfo.InvariantCulture;

            if (this.Attributes != other.Attributes)
            {
                return bIsSame;
            }
            if (this.Capacity != other.Capacity)
            {
                return bIsSame;
            }
            if (this.ConfiguredClockSpeed != other.ConfiguredClockSpeed)
            {
                return bIsSame;
            }
            if (this.ConfiguredVoltage != other.ConfiguredVoltage)
            {
                return bIsSame;
            }
            if (this.DataWidth != other.DataWidth)
            {
                return bIsSame;
            }
            if (this.FormFactor != other.FormFactor)
            {
                return bIsSame;
            }
            if (this.HotSwappable != other.HotSwappable)
            {
                return bIsSame;
            }
            if (this.InstallDate != other.InstallDate)
            {
                return bIsSame;
            }
            if (this.InterleaveDataDepth != other.InterleaveDataDepth)
            {
                return bIsSame;
            }
            if (this.InterleavePosition != other.InterleavePosition)
            {
                return bIsSame;
            }
            if (this.MaxVoltage != other.MaxVoltage)
            {
                return bIsSame;
            }
            if (this.MemoryType != other.MemoryType)
            {
                return bIsSame;
            }
            if (this.MinVoltage != other.MinVoltage)
            {
                return bIsSame;
            }
            if (this.PositionInRow != other.PositionInRow)
            {
                return bIsSame;
            }
            if (this.PoweredOn != other.PoweredOn)
            {
                return bIsSame;
            }
            if (this.Removable != other.Removable)
            {
                return bIsSame;
            }
            if (this.Replaceable != other.Replaceable)
            {
                return bIsSame;
            }
            if (this.SMBIOSMemoryType != other.SMBIOSMemoryType)
            {
                return bIsSame;
            }
            if (this.Speed != other.Speed)
            {
                return bIsSame;
            }
            if (this.TotalWidth != other.TotalWidth)
            {
                return bIsSame;
            }
            if (this.TypeDetail != other.TypeDetail)
            {
                return bIsSame;
            }

            if (string.Compare(this.BankLabel, other.BankLabel, true, objCultureInfo) != 0)
            {
                return bIsSame;
            }
            if (string.Compare(this.Caption, other.Caption, true, objCultureInfo) != 0)
            {
                return bIsSame;
            }
            if (string.Compare(this.CreationClassName, other.CreationClassName, true, objCultureInfo) != 0)
            {
                return bIsSame;
            }
            if (string.Compare(this.Description, other.Description, true, objCultureInfo) != 0)
            {
                return bIsSame;
            }
            if (string.Compare(this.DeviceLocator, other.DeviceLocator, true, objCultureInfo) != 0)
            {
                return bIsSame;
            }
            if (string.Compare(this.InstallDate, other.InstallDate, true, objCultureInfo) != 0)
            {
                return bIsSame;
            }
            if (string.Compare(this.Manufacturer, other.Manufacturer, true, objCultureInfo) != 0)
            {
                return bIsSame;
            }
            if (string.Compare(this.Model, other.Model, true, objCultureInfo) != 0)
            {
                return bIsSame;
            }
            if (string.Compare(this.Name, other.Name, true, objCultureInfo) != 0)
            {
                return bIsSame;
            }
            if (string.Compare(this.OtherIdentifyingInfo, other.OtherIdentifyingInfo, true, objCultureInfo) != 0)
            {
                return bIsSame;
            }
            if (string.Compare(this.PartNumber, other.PartNumber, true, objCultureInfo) != 0)
            {
                return bIsSame;
            }
            if (string.Compare(this.SerialNumber, other.SerialNumber, true, objCultureInfo) != 0)
            {
                return bIsSame;
            }
            if (string.Compare(this.SKU, other.SKU, true, objCultureInfo) != 0)
            {
                return bIsSame;
            }
            if (string.Compare(this.Status, other.Status, true, objCultureInfo) != 0)
            {
                return bIsSame;
            }
            if (string.Compare(this.Tag, other.Tag, true, objCultureInfo) != 0)
            {
                return bIsSame;
            }
            if (string.Compare(this.Version, other.Version, true, objCultureInfo) != 0)
            {
                return bIsSame;
            }

            bIsSame = true;
            return bIsSame;
        }
        #endregion
    }
}
