/*
 * Converts hardware-layer drive and SMART records into the IC data types that are serialized into
 * responses. Each CopyTo walks its source list in order, converts each item with the matching To
 * overload and adds it to the caller's list. That list is cleared first unless bAppend is true,
 * and it is filled in place, so a list owned by a report object is populated without being
 * reassigned.
 */
using Norrano.ComputerSystemHardware.Storage;
using Norrano.IC.Data.Storage;
using System.Collections.Generic;

namespace Norrano.IC.Storage
{
    internal static class StorageDataConverter
    {
        /// <summary>
        /// A null destination returns silently, but sourceData must not be null because its Count
        /// is read. For example, a destination holding 2 entries and a source of 3 ends with 3
        /// entries, or with 5 when bAppend is true.
        /// </summary>
        public static void CopyTo(List<GenericDiskDrive> sourceData, ref List<ICStorageDiskDriveInfo> destinationData, bool bAppend = false)
        {
            if (null == destinationData) return;

            if (!bAppend && destinationData.Count > 0) destinationData.Clear();
            // An empty source leaves the destination cleared, or unchanged when appending.
            if (sourceData.Count == 0) return;

            for (int i = 0; i < sourceData.Count; i++)
            {
                ICStorageDiskDriveInfo storeageInfo = To(sourceData[i]);
                destinationData.Add(storeageInfo);
            }
        }

        /// <summary>
        /// Follows the same clear-then-append rules as the drive overload above.
        /// </summary>
        public static void CopyTo(List<SmartAttribute> sourceData, ref List<ICStorageSmartAttribute> destinationData, bool bAppend = false)
        {
            if (null == destinationData) return;

            if (!bAppend && destinationData.Count > 0) destinationData.Clear();
            if (sourceData.Count == 0) return;

            for (int i = 0; i < sourceData.Count; i++)
            {
                ICStorageSmartAttribute convertedData = To(sourceData[i]);
                destinationData.Add(convertedData);
            }
        }

        /// <summary>
        /// Copies selected top-level fields in the initializer, then assigns the identify fields
        /// one by one into the new object's own IdentifyDeviceData rather than replacing that
        /// object.
        /// </summary>
        public static ICStorageDiskDriveInfo To(GenericDiskDrive sourceData)
        {
            ICStorageDiskDriveInfo convertedData = new ICStorageDiskDriveInfo()
            {
                IsSupported = sourceData.IsSupported,
                Manufacturer = sourceData.Manufacturer,
                BusInterface = sourceData.BusInterface,

                ControllerVendor = sourceData.ControllerVendor,
                TemperatureSensorCount = sourceData.TemperatureSensorCount

            };

            convertedData.IdentifyDeviceData.PhysicalAddress = sourceData.IdentifyDeviceData.PhysicalAddress;
            convertedData.IdentifyDeviceData.FirmwareRevision = sourceData.IdentifyDeviceData.FirmwareRevision;
            convertedData.IdentifyDeviceData.ModelNumber = sourceData.IdentifyDeviceData.ModelNumber;
            convertedData.IdentifyDeviceData.SerialNumber = sourceData.IdentifyDeviceData.SerialNumber;
            convertedData.IdentifyDeviceData.ConnectInterface = sourceData.IdentifyDeviceData.ConnectInterface;
            convertedData.IdentifyDeviceData.VendorID = sourceData.IdentifyDeviceData.VendorID;
            convertedData.IdentifyDeviceData.ControllerID = sourceData.IdentifyDeviceData.ControllerID;
            convertedData.IdentifyDeviceData.FeatureFlag = sourceData.IdentifyDeviceData.FeatureFlag;
            convertedData.IdentifyDeviceData.Capacity = sourceData.IdentifyDeviceData.Capacity;

            return convertedData;
        }

        public static ICStorageSmartAttribute To(SmartAttribute sourceData)
        {
            ICStorageSmartAttribute convertedData = new ICStorageSmartAttribute()
            {
                DataType = sourceData.DataType,
                Name = sourceData.Name,
                Identifier = sourceData.Identifier,
                Flag = sourceData.Flag,
                DecodeValue = sourceData.DecodeValue,
                Unit = sourceData.Unit
            };

            // Raw values are written field by field into the new object's existing OriginalValue.
            convertedData.OriginalValue.CurrentValue = sourceData.OriginalValue.CurrentValue;
            convertedData.OriginalValue.WorstValue = sourceData.OriginalValue.WorstValue;
            convertedData.OriginalValue.RawData = sourceData.OriginalValue.RawData;

            return convertedData;
        }
    }
}
