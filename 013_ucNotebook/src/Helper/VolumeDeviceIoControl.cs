using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace ucNotebook.Helper
{
    /// <summary>
    /// The drives of the dashboard through DeviceIoControl: which letters lie on which physical
    /// drive, the model name and health of NVMe drives (storage protocol query: identify
    /// controller, SMART / health log; behind Samsung's own NVMe driver, the same two through its
    /// vendor SCSI pass-through) and of ATA drives (SMART IDENTIFY and READ DATA), and
    /// whether a drive has a seek penalty (a spinning disk). Each call opens the drive by its
    /// device id (\\.\PHYSICALDRIVEn) and gives false when the drive does not answer.
    /// </summary>
    public static class VolumeDeviceIoControl
    {
        private const uint IOCTL_STORAGE_QUERY_PROPERTY = 0x2D1400;
        private const uint IOCTL_STORAGE_GET_DEVICE_NUMBER = 0x2D1080;
        private const uint SMART_RCV_DRIVE_DATA = 0x7C088;
        private const uint IOCTL_SCSI_PASS_THROUGH = 0x4D004;
        private const uint GENERIC_READ_WRITE = 0xC0000000;
        private const int StorageDeviceSeekPenaltyProperty = 7;
        private const int StorageAdapterProtocolSpecificProperty = 49;
        private const int ProtocolTypeNvme = 3;
        private const int NVMeDataTypeIdentify = 1;
        private const int NVMeDataTypeLogPage = 2;
        private const int ProtocolDataOffset = 40;
        private const byte SamsungProtocol = 0xFE;
        private const byte SamsungIdentify = 5;
        private const byte SamsungLogPage = 6;
        private const int SenseSize = 32;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle hDevice, uint ioControlCode, byte[] inBuffer, int inBufferSize, byte[] outBuffer, int outBufferSize, out int bytesReturned, IntPtr overlapped);

        private static SafeFileHandle Open(string device)
        {
            return Win32Call.CreateFile(device, GENERIC_READ_WRITE, (uint)(FileShare.Read | FileShare.Write), IntPtr.Zero, (uint)FileMode.Open, 0, IntPtr.Zero);
        }

        private static byte[] Query(string device, uint code, byte[] input, int outputSize)
        {
            using (SafeFileHandle handle = Open(device))
            {
                return Control(handle, code, input, outputSize);
            }
        }

        private static byte[] Control(SafeFileHandle handle, uint code, byte[] input, int outputSize)
        {
            if (handle.IsInvalid)
            {
                return null;
            }
            byte[] output = new byte[outputSize];
            int returned;
            return DeviceIoControl(handle, code, input, input.Length, output, output.Length, out returned, IntPtr.Zero) ? output : null;
        }

        /// <summary>
        /// letters[n] lists the letters on physical drive n, each followed by a comma ("C:,D:,").
        /// </summary>
        public static void GetDriverLetterList(ref string[] letters)
        {
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                string letter = drive.Name.Substring(0, 2);
                byte[] number = Query(@"\\.\" + letter, IOCTL_STORAGE_GET_DEVICE_NUMBER, new byte[0], 12);
                if (number == null)
                {
                    continue;
                }
                int disk = BitConverter.ToInt32(number, 4);
                if (disk >= 0 && disk < letters.Length)
                {
                    letters[disk] += letter + ",";
                }
            }
        }

        /// <summary>
        /// The NVMe data of the protocol query: identify controller (request 1, 4096 bytes) or a
        /// log page (its number, 512 bytes).
        /// </summary>
        private static byte[] NvmeQuery(string deviceId, int dataType, uint request, int length)
        {
            byte[] input = new byte[8 + ProtocolDataOffset + length];
            BitConverter.GetBytes(StorageAdapterProtocolSpecificProperty).CopyTo(input, 0);
            BitConverter.GetBytes(ProtocolTypeNvme).CopyTo(input, 8);
            BitConverter.GetBytes(dataType).CopyTo(input, 12);
            BitConverter.GetBytes(request).CopyTo(input, 16);
            BitConverter.GetBytes(ProtocolDataOffset).CopyTo(input, 24);
            BitConverter.GetBytes(length).CopyTo(input, 28);
            byte[] output = Query(deviceId, IOCTL_STORAGE_QUERY_PROPERTY, input, input.Length);
            if (output == null)
            {
                return null;
            }
            byte[] data = new byte[length];
            Array.Copy(output, 8 + ProtocolDataOffset, data, 0, length);
            return data;
        }

        public static bool DoIdentifyDeviceNVMeStorageQuery(string deviceId, ref string name)
        {
            return Identified(NvmeQuery(deviceId, NVMeDataTypeIdentify, 1, 4096), ref name);
        }

        /// <summary>
        /// The model name of the identify controller data (bytes 24 to 63).
        /// </summary>
        private static bool Identified(byte[] identify, ref string name)
        {
            if (identify == null)
            {
                return false;
            }
            name = Encoding.ASCII.GetString(identify, 24, 40).Trim(' ', '\0');
            return true;
        }

        /// <summary>
        /// From the SMART / health log: life left (100 less the percentage used), power-on hours,
        /// power cycles and the temperature in °C.
        /// </summary>
        public static bool GetSmartAttributeNVMeStorageQuery(string deviceId, ref byte life, ref ulong powerOnHours, ref ulong powerOnCount, ref ulong temperature)
        {
            return Health(NvmeQuery(deviceId, NVMeDataTypeLogPage, 2, 512), ref life, ref powerOnHours, ref powerOnCount, ref temperature);
        }

        private static bool Health(byte[] log, ref byte life, ref ulong powerOnHours, ref ulong powerOnCount, ref ulong temperature)
        {
            if (log == null)
            {
                return false;
            }
            life = (byte)Math.Max(0, 100 - log[5]);
            temperature = (ulong)Math.Max(0, BitConverter.ToUInt16(log, 1) - 273);
            powerOnCount = BitConverter.ToUInt64(log, 112);
            powerOnHours = BitConverter.ToUInt64(log, 128);
            return true;
        }

        /// <summary>
        /// One command of the Samsung driver's vendor protocol (FEh), on one handle: SECURITY
        /// PROTOCOL OUT (B5h) hands the driver the NVMe command (64 bytes: the CNS or log page
        /// first, then the namespace), SECURITY PROTOCOL IN (A2h) of the same kind reads its data.
        /// </summary>
        private static byte[] SamsungQuery(string deviceId, byte kind, byte[] command, int length)
        {
            using (SafeFileHandle handle = Open(deviceId))
            {
                return ScsiPassThrough(handle, 0xB5, kind, false, command) == null ? null : ScsiPassThrough(handle, 0xA2, kind, true, new byte[length]);
            }
        }

        /// <summary>
        /// SCSI_PASS_THROUGH (56 bytes in a 64-bit process, 44 in a 32-bit one, as its
        /// DataBufferOffset is pointer-sized), the sense bytes, then the data; the data back when
        /// the command ends with a good SCSI status.
        /// </summary>
        private static byte[] ScsiPassThrough(SafeFileHandle handle, byte operation, byte kind, bool dataIn, byte[] data)
        {
            int wide = IntPtr.Size == 8 ? 1 : 0, header = 44 + 12 * wide, cdb = 28 + 8 * wide;
            byte[] input = new byte[header + SenseSize + data.Length];
            BitConverter.GetBytes((ushort)header).CopyTo(input, 0);
            input[6] = 16;
            input[7] = SenseSize;
            input[8] = dataIn ? (byte)1 : (byte)0;
            BitConverter.GetBytes(data.Length).CopyTo(input, 12);
            BitConverter.GetBytes(2).CopyTo(input, 16);
            BitConverter.GetBytes(header + SenseSize).CopyTo(input, 20 + 4 * wide);
            BitConverter.GetBytes(header).CopyTo(input, 24 + 8 * wide);
            input[cdb] = operation;
            input[cdb + 1] = SamsungProtocol;
            input[cdb + 3] = kind;
            input[cdb + 8] = (byte)(data.Length >> 8);
            input[cdb + 9] = (byte)data.Length;
            data.CopyTo(input, header + SenseSize);
            byte[] output = Control(handle, IOCTL_SCSI_PASS_THROUGH, input, input.Length);
            if (output == null || output[2] != 0)
            {
                return null;
            }
            byte[] result = new byte[data.Length];
            Array.Copy(output, header + SenseSize, result, 0, data.Length);
            return result;
        }

        /// <summary>
        /// Identify controller (CNS 1) through Samsung's own NVMe driver.
        /// </summary>
        public static bool DoIdentifyDeviceNVMeSamsung(string deviceId, ref string name)
        {
            byte[] command = new byte[64];
            command[0] = 1;
            return Identified(SamsungQuery(deviceId, SamsungIdentify, command, 4096), ref name);
        }

        /// <summary>
        /// The SMART / health log (02h, of every namespace) through Samsung's own NVMe driver.
        /// </summary>
        public static bool GetSmartAttributeNVMeSamsung(string deviceId, ref byte life, ref ulong powerOnHours, ref ulong powerOnCount, ref ulong temperature)
        {
            byte[] command = { 2, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF };
            Array.Resize(ref command, 64);
            return Health(SamsungQuery(deviceId, SamsungLogPage, command, 512), ref life, ref powerOnHours, ref powerOnCount, ref temperature);
        }

        /// <summary>
        /// A SMART command to the first drive of the controller: SENDCMDINPARAMS in, the 512
        /// data bytes of SENDCMDOUTPARAMS out.
        /// </summary>
        private static byte[] AtaCommand(string deviceId, byte features, byte command)
        {
            byte[] input = new byte[33];
            BitConverter.GetBytes(512).CopyTo(input, 0);
            input[4] = features;
            input[5] = 1;
            input[6] = 1;
            input[7] = command == 0xB0 ? (byte)0x4F : (byte)0;
            input[8] = command == 0xB0 ? (byte)0xC2 : (byte)0;
            input[9] = 0xA0;
            input[10] = command;
            byte[] output = Query(deviceId, SMART_RCV_DRIVE_DATA, input, 16 + 512);
            if (output == null)
            {
                return null;
            }
            byte[] data = new byte[512];
            Array.Copy(output, 16, data, 0, 512);
            return data;
        }

        /// <summary>
        /// The model name from IDENTIFY DEVICE (words 27 to 46, two characters a word).
        /// </summary>
        public static bool DoIdentifyDevicePd(string deviceId, ref string name)
        {
            byte[] identify = AtaCommand(deviceId, 0, 0xEC);
            if (identify == null)
            {
                return false;
            }
            StringBuilder model = new StringBuilder();
            for (int i = 54; i < 94; i += 2)
            {
                model.Append((char)identify[i + 1]).Append((char)identify[i]);
            }
            name = model.ToString().Trim(' ', '\0');
            return true;
        }

        /// <summary>
        /// From the SMART attributes: power cycles (12), power-on hours (9) and the life left
        /// that SSDs report (231 "SSD life left", else 169 "remaining life"), 0 when neither.
        /// </summary>
        public static bool GetSmartAttributePd(string deviceId, string name, ref ulong powerOnCount, ref ulong powerOnHours, ref uint life)
        {
            byte[] data = AtaCommand(deviceId, 0xD0, 0xB0);
            if (data == null)
            {
                return false;
            }
            uint lifeLeft = 0, remaining = 0;
            for (int pos = 2; pos + 12 <= 362; pos += 12)
            {
                byte id = data[pos];
                ulong raw = BitConverter.ToUInt32(data, pos + 5) | ((ulong)BitConverter.ToUInt16(data, pos + 9) << 32);
                switch (id)
                {
                    case 9: powerOnHours = raw; break;
                    case 12: powerOnCount = raw; break;
                    case 231: lifeLeft = data[pos + 3]; break;
                    case 169: remaining = data[pos + 3]; break;
                }
            }
            life = lifeLeft != 0 ? lifeLeft : remaining;
            return true;
        }

        /// <summary>
        /// True when the drive reports no seek penalty, as solid-state drives do.
        /// </summary>
        public static bool isSSDBySeekPenalty(string deviceId)
        {
            byte[] input = new byte[12];
            BitConverter.GetBytes(StorageDeviceSeekPenaltyProperty).CopyTo(input, 0);
            byte[] output = Query(deviceId, IOCTL_STORAGE_QUERY_PROPERTY, input, 12);
            return output != null && output[8] == 0;
        }
    }
}
