/*
 * Drives one physical disk, opened by its number, through NativeMethods. Identify must run first:
 * it records the address, bus type, model strings, capacity and a feature bitmask, and then counts
 * the Celsius SMART attributes. Every later operation opens and closes its own handle and branches
 * on the bus that Identify found. NVMe drives go through protocol queries and storage I/O
 * controls, and any other bus goes through ATA pass-through commands.
 */
using Norrano.ComputerSystemHardware.Storage.Controllers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Norrano.ComputerSystemHardware.Storage
{
    /// <summary>
    /// The bus a drive sits on (STORAGE_BUS_TYPE).
    /// </summary>
    public enum StorageBusTypes
    {
        /// <summary>
        /// The numbers equal the Windows STORAGE_BUS_TYPE values, so a native bus number lands on
        /// the same member. A value not listed here still converts, just without a name.
        /// </summary>
        Unknown = 0,
        Scsi = 1,
        Ata = 3,
        Usb = 7,
        Sata = 11,
        Nvme = 17,
    }

    /// <summary>
    /// The maker of an NVMe controller, by its PCI vendor id.
    /// </summary>
    public enum ControllerVendors
    {
        /// <summary>
        /// IdentifyNvme keeps only the ids listed here and turns any other id into Unknown. Unknown
        /// in turn skips the vendor log read in ReadSmart.
        /// </summary>
        Unknown = 0,
        SiliconMotion = 0x126F,
        Phison = 0x1987,
    }

    /// <summary>
    /// What a drive tells of itself. FeatureFlag holds <see cref="ControllerFeatures"/> bits.
    /// </summary>
    public class IdentifyDeviceData
    {
        public int PhysicalAddress { get; set; }
        public string FirmwareRevision { get; set; }
        public string ModelNumber { get; set; }
        public string SerialNumber { get; set; }
        public string ConnectInterface { get; set; }
        public int VendorID { get; set; }
        public int ControllerID { get; set; }
        /// <summary>
        /// IdentifyAta or IdentifyNvme fills this field, and
        /// StorageDataConverter.ParseEnableFeature turns its bits into names.
        /// </summary>
        public uint FeatureFlag { get; set; }
        public ulong Capacity { get; set; }
    }

    /// <summary>
    /// One physical drive (\\.\PhysicalDriveN): SATA drives through ATA pass-through, NVMe drives
    /// through the storage protocol query and the firmware and media I/O controls.
    /// </summary>
    public class GenericDiskDrive
    {
        /// <summary>
        /// SecureErase sets this as a temporary user password and then erases the drive with it.
        /// </summary>
        const string ERASE_PASSWORD = "SecureErase";

        public bool IsSupported { get; set; }
        public string Manufacturer { get; set; }
        public StorageBusTypes BusInterface { get; set; }
        public ControllerVendors ControllerVendor { get; set; }
        public int TemperatureSensorCount { get; set; }
        public IdentifyDeviceData IdentifyDeviceData { get; set; } = new IdentifyDeviceData();

        private bool IsNvme { get { return BusInterface == StorageBusTypes.Nvme; } }

        private IntPtr Open()
        {
            // Address N opens \\.\PhysicalDriveN, so address 1 opens \\.\PhysicalDrive1. Callers
            // treat IntPtr.Zero as a failed open.
            return NativeMethods.Open(@"\\.\PhysicalDrive" + IdentifyDeviceData.PhysicalAddress, true);
        }

        /// <summary>
        /// Reads what drive number physicalAddress tells of itself; false when there is no such drive.
        /// Only SATA and NVMe drives that answer identify are supported.
        /// </summary>
        internal bool Identify(int physicalAddress)
        {
            StorageBusTypes bus;
            string model, revision, serial;

            // The address is stored before Open because Open builds the device path from it.
            IdentifyDeviceData.PhysicalAddress = physicalAddress;
            IntPtr handle = Open();
            if (handle == IntPtr.Zero) return false;
            try
            {
                // When the descriptor can't be read, Identify returns false and leaves IsSupported
                // as it was; the finally still closes the handle.
                if (!NativeMethods.QueryDeviceDescriptor(handle, out bus, out model, out revision, out serial)) return false;
                BusInterface = bus;
                IdentifyDeviceData.ModelNumber = model;
                IdentifyDeviceData.FirmwareRevision = revision;
                IdentifyDeviceData.SerialNumber = serial;
                IdentifyDeviceData.Capacity = NativeMethods.GetLength(handle);
                // The manufacturer is the model's first space-separated word, so a model "X 1TB"
                // gives "X"; a model with no space is used whole.
                Manufacturer = model.Split(' ')[0];
                // For a bus other than NVMe, SATA or ATA, IsSupported keeps its old value, yet
                // Identify still returns true.
                if (IsNvme) IsSupported = IdentifyNvme(handle);
                else if (bus == StorageBusTypes.Sata || bus == StorageBusTypes.Ata) IsSupported = IdentifyAta(handle);
            }
            finally
            {
                NativeMethods.Close(handle);
            }

            List<SmartAttribute> attributes = new List<SmartAttribute>();
            // This runs after the identify handle is closed because ReadSmart opens its own
            // handle. A failed SMART read leaves TemperatureSensorCount unchanged.
            if (IsSupported && ReadSmart(ref attributes)) TemperatureSensorCount = attributes.FindAll(a => a.Unit == SmartAttribute.UNIT_CELSIUS).Count;
            return true;
        }

        private bool IdentifyAta(IntPtr handle)
        {
            byte[] identify = new byte[512];
            if (!NativeMethods.AtaCommand(handle, new byte[] { 0, 1, 0, 0, 0, 0xA0, 0xEC }, identify, false, 10)) return false;
            // word(i) reads the little-endian 16-bit word i from byte 2*i, so word(82) comes from
            // bytes 164 and 165.
            Func<int, int> word = i => BitConverter.ToUInt16(identify, 2 * i);

            ControllerFeatures features = ControllerFeatures.None;
            if ((word(82) & 0x0001) != 0) features |= ControllerFeatures.Smart;
            if ((word(82) & 0x0002) != 0) features |= ControllerFeatures.Security;
            if ((word(169) & 0x0001) != 0) features |= ControllerFeatures.Trim;
            if ((word(76) & 0x0100) != 0) features |= ControllerFeatures.Ncq;
            if ((word(83) & 0x0001) != 0) features |= ControllerFeatures.FirmwareDownload;
            IdentifyDeviceData.FeatureFlag = (uint)features;
            // The checks run from the fastest speed down, so bit 3 of word 76 wins over bit 2, and
            // a drive with neither bit set falls back to 1.5 Gb/s.
            IdentifyDeviceData.ConnectInterface = (word(76) & 0x0008) != 0 ? "SATA 6.0 Gb/s" : (word(76) & 0x0004) != 0 ? "SATA 3.0 Gb/s" : "SATA 1.5 Gb/s";
            return true;
        }

        private bool IdentifyNvme(IntPtr handle)
        {
            byte[] identify = NativeMethods.QueryNvme(handle, false, 1, 4096);   // CNS 1: identify controller
            // A failed query returns null, and Identify then leaves the drive unsupported.
            if (identify == null) return false;
            int vendorId = BitConverter.ToUInt16(identify, 0);
            // The version keeps its major number in the top 16 bits and the minor in the next 8,
            // so 0x00010400 is printed as NVMe 1.4.
            uint version = BitConverter.ToUInt32(identify, 80);
            int adminCommands = BitConverter.ToUInt16(identify, 256), nvmCommands = BitConverter.ToUInt16(identify, 520);

            // Smart is set on every NVMe drive whose query succeeds. The other flags come from the
            // admin and NVM command support bits.
            ControllerFeatures features = ControllerFeatures.Smart;
            if ((adminCommands & 0x0001) != 0) features |= ControllerFeatures.Security;
            if ((adminCommands & 0x0002) != 0) features |= ControllerFeatures.FormatNvm;
            if ((adminCommands & 0x0004) != 0) features |= ControllerFeatures.FirmwareDownload;
            if ((nvmCommands & 0x0004) != 0) features |= ControllerFeatures.Trim;
            IdentifyDeviceData.FeatureFlag = (uint)features;
            IdentifyDeviceData.VendorID = vendorId;
            IdentifyDeviceData.ControllerID = BitConverter.ToUInt16(identify, 78);
            IdentifyDeviceData.ConnectInterface = string.Format("NVMe {0}.{1}", version >> 16, (version >> 8) & 0xFF);
            // Enum.IsDefined keeps only the ids listed in ControllerVendors, and any other id maps
            // to Unknown.
            ControllerVendor = Enum.IsDefined(typeof(ControllerVendors), vendorId) ? (ControllerVendors)vendorId : ControllerVendors.Unknown;
            return true;
        }

        /// <summary>
        /// The drive letters of the volumes on this drive ("C:"); the list is cleared first.
        /// </summary>
        public void GetLogicalDrives(ref List<string> letters)
        {
            // The list is cleared first, so a volume that can't be resolved is simply absent
            // rather than left over from an earlier call.
            letters.Clear();
            foreach (string root in NativeMethods.GetLogicalDriveStrings())
            {
                // A root such as C:\ becomes C:, which is opened as \\.\C: to query its extents.
                string letter = root.TrimEnd('\\');
                IntPtr volume = NativeMethods.Open(@"\\.\" + letter, false);
                if (volume == IntPtr.Zero) continue;
                try
                {
                    // The buffer has room for an 8-byte header plus 16 extents of 24 bytes each,
                    // 392 bytes in all. The disk number of extent i sits at offset 8+24*i.
                    byte[] extents = new byte[8 + 24 * 16];                    // VOLUME_DISK_EXTENTS
                    // The continue inside the try still runs the finally, so the volume handle is
                    // closed on this path too.
                    if (!NativeMethods.IoControl(volume, NativeMethods.IOCTL_VOLUME_GET_VOLUME_DISK_EXTENTS, null, extents)) continue;
                    // The count at offset 0 can exceed the 16 extents the buffer holds, so the
                    // loop also stops at 16.
                    for (int i = 0; i < BitConverter.ToInt32(extents, 0) && i < 16; i++)
                    {
                        if (BitConverter.ToInt32(extents, 8 + 24 * i) == IdentifyDeviceData.PhysicalAddress)
                        {
                            letters.Add(letter);
                            // The break adds a volume's letter once, even when several of its
                            // extents lie on this disk.
                            break;
                        }
                    }
                }
                finally
                {
                    NativeMethods.Close(volume);
                }
            }
        }

        /// <summary>
        /// The SMART attributes of a SATA drive, or the health log of an NVMe drive (and the
        /// vendor's SMART log where its controller keeps one); the list is cleared first.
        /// </summary>
        public bool ReadSmart(ref List<SmartAttribute> attributes)
        {
            // The list is cleared before the open, so every failure returns an empty list.
            attributes.Clear();
            IntPtr handle = Open();
            if (handle == IntPtr.Zero) return false;
            try
            {
                // Every bus other than NVMe takes the ATA path, including drives that Identify did
                // not mark as supported.
                if (!IsNvme)
                {
                    byte[] data = new byte[512];
                    if (!NativeMethods.AtaCommand(handle, new byte[] { 0xD0, 1, 0, 0x4F, 0xC2, 0xA0, 0xB0 }, data, false, 10)) return false;
                    SmartAttribute.ParseAtaPage(data, SmartDataTypes.AtaAttribute, attributes);
                    return true;
                }

                byte[] health = NativeMethods.QueryNvme(handle, true, 0x02, 512);
                if (health == null) return false;
                SmartAttribute.ParseNvmeHealth(health, attributes);
                // The vendor log is read only for a known controller vendor. A failed read there
                // is ignored, and the health attributes are still returned with true.
                if (ControllerVendor != ControllerVendors.Unknown)
                {
                    byte[] vendorLog = NativeMethods.QueryNvme(handle, true, 0xC0, 512);
                    // The vendor log is parsed with the ATA page parser and tagged as VendorLog.
                    if (vendorLog != null) SmartAttribute.ParseAtaPage(vendorLog, SmartDataTypes.VendorLog, attributes);
                }
                return true;
            }
            finally
            {
                NativeMethods.Close(handle);
            }
        }

        /// <summary>
        /// Erases every block of the drive: an NVMe block-erase sanitize, or the ATA security erase
        /// (set a user password, prepare, erase the unit with it, which also clears the password).
        /// </summary>
        public bool SecureErase()
        {
            IntPtr handle = Open();
            if (handle == IntPtr.Zero) return false;
            try
            {
                if (IsNvme)
                {
                    byte[] request = new byte[16];                             // STORAGE_REINITIALIZE_MEDIA
                    NativeMethods.Put(request, 0, 16);
                    NativeMethods.Put(request, 4, 16);
                    NativeMethods.Put(request, 8, 3600);                       // TimeoutInSeconds
                    NativeMethods.Put(request, 12, 1);                         // SanitizeMethod: block erase
                    // Only the request buffer is sent, so the result is just whether the I/O
                    // control succeeded.
                    return NativeMethods.IoControl(handle, NativeMethods.IOCTL_STORAGE_REINITIALIZE_MEDIA, request, null);
                }

                byte[] password = new byte[512];
                Encoding.ASCII.GetBytes(ERASE_PASSWORD).CopyTo(password, 2);   // word 0 = 0: user password, normal erase
                // The && chain runs each command only if the one before it succeeded, so a failed
                // password set never reaches the erase. The erase unit step passes 3600 where the
                // other steps pass 10.
                return NativeMethods.AtaCommand(handle, new byte[] { 0, 1, 0, 0, 0, 0xA0, 0xF1 }, password, true, 10)
                    && NativeMethods.AtaCommand(handle, new byte[] { 0, 0, 0, 0, 0, 0xA0, 0xF3 }, null, false, 10)
                    && NativeMethods.AtaCommand(handle, new byte[] { 0, 1, 0, 0, 0, 0xA0, 0xF4 }, password, true, 3600);
            }
            finally
            {
                NativeMethods.Close(handle);
            }
        }

        /// <summary>
        /// Writes and activates a firmware image: NVMe firmware download in 32 KiB pieces and
        /// activate, or ATA DOWNLOAD MICROCODE (download and save) of the whole image.
        /// </summary>
        public bool WriteFirmware(string filePath)
        {
            // The image is read before the drive is opened, so a missing file throws with no
            // handle open.
            byte[] image = File.ReadAllBytes(filePath);
            IntPtr handle = Open();
            if (handle == IntPtr.Zero) return false;
            try
            {
                if (!IsNvme)
                {
                    // ATA takes whole 512-byte blocks. A 1000-byte image gives blocks = 2 and is
                    // zero-padded to 1024 bytes, and the block count is passed as a low and a high
                    // byte.
                    int blocks = (image.Length + 511) / 512;
                    Array.Resize(ref image, blocks * 512);
                    return NativeMethods.AtaCommand(handle, new byte[] { 0x07, (byte)blocks, (byte)(blocks >> 8), 0, 0, 0xA0, 0x92 }, image, true, 120);
                }

                const int piece = 0x8000;
                // With 0x8000-byte pieces, a 70000-byte image is sent at offsets 0, 32768 and
                // 65536, and the last piece is 4464 bytes.
                for (int offset = 0; offset < image.Length; offset += piece)
                {
                    int size = Math.Min(piece, image.Length - offset);
                    byte[] request = new byte[32 + size];                      // STORAGE_HW_FIRMWARE_DOWNLOAD
                    NativeMethods.Put(request, 0, 40);
                    NativeMethods.Put(request, 4, request.Length);
                    // The last-segment bit is added only on the piece that reaches the end of the
                    // image, giving 0x03 there and 0x01 on every earlier piece.
                    NativeMethods.Put(request, 8, 0x01 | (offset + size == image.Length ? 0x02 : 0)); // CONTROLLER, LAST_SEGMENT
                    NativeMethods.Put(request, 16, offset);
                    NativeMethods.Put(request, 24, size);
                    Array.Copy(image, offset, request, 32, size);
                    // A failed piece ends the download before activation is tried.
                    if (!NativeMethods.IoControl(handle, NativeMethods.IOCTL_STORAGE_FIRMWARE_DOWNLOAD, request, null)) return false;
                }

                byte[] activate = new byte[16];                                // STORAGE_HW_FIRMWARE_ACTIVATE, slot 0: the controller's choice
                NativeMethods.Put(activate, 0, 16);
                NativeMethods.Put(activate, 4, 16);
                NativeMethods.Put(activate, 8, 0x01);
                // Activation is reached only after every piece has been accepted.
                return NativeMethods.IoControl(handle, NativeMethods.IOCTL_STORAGE_FIRMWARE_ACTIVATE, activate, null);
            }
            finally
            {
                NativeMethods.Close(handle);
            }
        }
    }
}
