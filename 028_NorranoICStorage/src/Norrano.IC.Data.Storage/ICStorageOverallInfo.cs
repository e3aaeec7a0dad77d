/*
 * Plain data records for a storage-information reply. One overall object holds a list of per-drive
 * records, and each drive record carries bus and controller details, identify data with a nested
 * list of controller feature names, and a list of drive letters. Every list and nested record is
 * created along with its owner, so a new record never has a null collection or sub-object. Its
 * strings start out null.
 */
using Norrano.ComputerSystemHardware.Storage;
using System.Collections.Generic;

namespace Norrano.IC.Data.Storage
{
    /// <summary>
    /// The drives of this machine, as the information request returns them.
    /// </summary>
    public class ICStorageOverallInfo
    {
        public List<ICStorageDiskDriveInfo> Infos { get; set; } = new List<ICStorageDiskDriveInfo>();
    }

    /// <summary>
    /// One drive: what it is, its identify data, its controller's features and its drive letters.
    /// </summary>
    public class ICStorageDiskDriveInfo
    {
        public bool IsSupported { get; set; }
        public string Manufacturer { get; set; }
        public StorageBusTypes BusInterface { get; set; }
        public ControllerVendors ControllerVendor { get; set; }
        public int TemperatureSensorCount { get; set; }
        public ICStorageIdentifyDeviceData IdentifyDeviceData { get; set; } = new ICStorageIdentifyDeviceData();
        public ICStorageDriveLetter DriveLetter { get; set; } = new ICStorageDriveLetter();
    }

    /// <summary>
    /// Identify data of one drive. ControllerFunction starts as an empty record, so feature names
    /// can be added without a null check.
    /// </summary>
    public class ICStorageIdentifyDeviceData
    {
        public int PhysicalAddress { get; set; }
        public string FirmwareRevision { get; set; }
        public string ModelNumber { get; set; }
        public string SerialNumber { get; set; }
        public string ConnectInterface { get; set; }
        public int VendorID { get; set; }
        public int ControllerID { get; set; }
        public uint FeatureFlag { get; set; }
        public ulong Capacity { get; set; }
        public ICStorageControllerFunction ControllerFunction { get; set; } = new ICStorageControllerFunction();
    }

    public class ICStorageControllerFunction
    {
        public List<string> SupportFeatures { get; set; } = new List<string>();
    }

    public class ICStorageDriveLetter
    {
        /// <summary>
        /// A drive can have any number of letters, including none, in which case the list stays
        /// empty.
        /// </summary>
        public List<string> Drive { get; set; } = new List<string>();
    }
}
