using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Norrano.ComputerSystemHardware.Storage
{
    /// <summary>
    /// The Windows calls of the disk library: drive and volume handles and their I/O controls.
    /// </summary>
    internal static class NativeMethods
    {
        public const uint IOCTL_STORAGE_QUERY_PROPERTY = 0x2D1400;
        public const uint IOCTL_DISK_GET_LENGTH_INFO = 0x7405C;
        public const uint IOCTL_ATA_PASS_THROUGH = 0x4D02C;
        public const uint IOCTL_STORAGE_REINITIALIZE_MEDIA = 0x2D9640;
        public const uint IOCTL_STORAGE_FIRMWARE_DOWNLOAD = 0x2DDC04;
        public const uint IOCTL_STORAGE_FIRMWARE_ACTIVATE = 0x2DDC08;
        public const uint IOCTL_VOLUME_GET_VOLUME_DISK_EXTENTS = 0x560000;

        const uint GENERIC_READ = 0x80000000, GENERIC_WRITE = 0x40000000;
        const uint FILE_SHARE_READ = 1, FILE_SHARE_WRITE = 2, OPEN_EXISTING = 3;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern IntPtr CreateFileW(string fileName, uint access, uint share, IntPtr security, uint creation, uint flags, IntPtr template);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool DeviceIoControl(IntPtr device, uint code, byte[] inBuffer, int inSize, byte[] outBuffer, int outSize, out int returned, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr handle);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern int GetLogicalDriveStringsW(int length, byte[] buffer);

        /// <summary>
        /// A handle to \\.\PhysicalDriveN or \\.\X:, or IntPtr.Zero when there is no such device.
        /// </summary>
        public static IntPtr Open(string devicePath, bool readWrite)
        {
            IntPtr handle = CreateFileW(devicePath, readWrite ? GENERIC_READ | GENERIC_WRITE : 0, FILE_SHARE_READ | FILE_SHARE_WRITE,
                                        IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            return handle == new IntPtr(-1) ? IntPtr.Zero : handle;
        }

        public static void Close(IntPtr handle)
        {
            CloseHandle(handle);
        }

        public static bool IoControl(IntPtr handle, uint code, byte[] input, byte[] output)
        {
            int returned;
            return DeviceIoControl(handle, code, input, input == null ? 0 : input.Length, output, output == null ? 0 : output.Length, out returned, IntPtr.Zero);
        }

        /// <summary>
        /// The roots of the logical drives ("C:\").
        /// </summary>
        public static string[] GetLogicalDriveStrings()
        {
            byte[] buffer = new byte[2 * 256];
            int length = GetLogicalDriveStringsW(256, buffer);
            return Encoding.Unicode.GetString(buffer, 0, 2 * Math.Min(length, 256)).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The STORAGE_DEVICE_DESCRIPTOR of a drive: bus type, product id, revision and serial number.
        /// </summary>
        public static bool QueryDeviceDescriptor(IntPtr handle, out StorageBusTypes bus, out string product, out string revision, out string serial)
        {
            byte[] query = new byte[12];                 // StorageDeviceProperty, PropertyStandardQuery
            byte[] descriptor = new byte[1024];
            bus = StorageBusTypes.Unknown;
            product = revision = serial = string.Empty;
            if (!IoControl(handle, IOCTL_STORAGE_QUERY_PROPERTY, query, descriptor)) return false;

            product = AnsiAt(descriptor, BitConverter.ToInt32(descriptor, 16));
            revision = AnsiAt(descriptor, BitConverter.ToInt32(descriptor, 20));
            serial = AnsiAt(descriptor, BitConverter.ToInt32(descriptor, 24));
            bus = (StorageBusTypes)BitConverter.ToInt32(descriptor, 28);
            return true;
        }

        public static ulong GetLength(IntPtr handle)
        {
            byte[] length = new byte[8];
            return IoControl(handle, IOCTL_DISK_GET_LENGTH_INFO, null, length) ? BitConverter.ToUInt64(length, 0) : 0;
        }

        /// <summary>
        /// An NVMe identify (CNS in requestValue) or log page (page id in requestValue) through the
        /// storage protocol query; null when the drive does not answer.
        /// </summary>
        public static byte[] QueryNvme(IntPtr handle, bool logPage, int requestValue, int length)
        {
            const int specificData = 40;                 // sizeof(STORAGE_PROTOCOL_SPECIFIC_DATA)
            byte[] buffer = new byte[8 + specificData + length];
            Put(buffer, 0, logPage ? 50 : 49);           // StorageDeviceProtocolSpecificProperty / StorageAdapterProtocolSpecificProperty
            Put(buffer, 8, 3);                           // ProtocolTypeNvme
            Put(buffer, 12, logPage ? 2 : 1);            // NVMeDataTypeLogPage / NVMeDataTypeIdentify
            Put(buffer, 16, requestValue);
            Put(buffer, 24, specificData);               // ProtocolDataOffset
            Put(buffer, 28, length);                     // ProtocolDataLength
            if (!IoControl(handle, IOCTL_STORAGE_QUERY_PROPERTY, buffer, buffer)) return null;

            // STORAGE_PROTOCOL_DATA_DESCRIPTOR: the data follows the specific data at its ProtocolDataOffset.
            byte[] data = new byte[length];
            Array.Copy(buffer, 8 + BitConverter.ToInt32(buffer, 24), data, 0, length);
            return data;
        }

        /// <summary>
        /// One ATA command through IOCTL_ATA_PASS_THROUGH. taskFile: features, sector count, LBA
        /// low, mid, high, device, command. False when the call fails or the drive sets ERR.
        /// </summary>
        public static bool AtaCommand(IntPtr handle, byte[] taskFile, byte[] data, bool dataOut, int timeoutSeconds)
        {
            int header = IntPtr.Size == 8 ? 48 : 40;    // sizeof(ATA_PASS_THROUGH_EX)
            int length = data == null ? 0 : data.Length;
            byte[] buffer = new byte[header + length];
            buffer[0] = (byte)header;                                          // Length
            buffer[2] = (byte)(0x01 | (length == 0 ? 0 : dataOut ? 0x04 : 0x02)); // DRDY_REQUIRED, DATA_OUT / DATA_IN
            Put(buffer, 8, length);                                            // DataTransferLength
            Put(buffer, 12, timeoutSeconds);                                   // TimeOutValue
            Put(buffer, IntPtr.Size == 8 ? 24 : 20, header);                   // DataBufferOffset
            Array.Copy(taskFile, 0, buffer, header - 8, taskFile.Length);      // CurrentTaskFile
            if (dataOut && length > 0) Array.Copy(data, 0, buffer, header, length);

            if (!IoControl(handle, IOCTL_ATA_PASS_THROUGH, buffer, buffer)) return false;
            if (!dataOut && length > 0) Array.Copy(buffer, header, data, 0, length);
            return (buffer[header - 2] & 0x01) == 0;                           // status: ERR
        }

        public static void Put(byte[] buffer, int offset, int value)
        {
            BitConverter.GetBytes(value).CopyTo(buffer, offset);
        }

        static string AnsiAt(byte[] buffer, int offset)
        {
            if (offset <= 0 || offset >= buffer.Length) return string.Empty;
            int end = Array.IndexOf(buffer, (byte)0, offset);
            return Encoding.ASCII.GetString(buffer, offset, (end < 0 ? buffer.Length : end) - offset).Trim();
        }
    }
}
