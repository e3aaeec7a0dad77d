// Stand-in for the notebook keyboard's lighting controllers (the ITE and Ione keyboard chips, the light
// bar and the logo) as the Windows HID stack (hid.dll feature, output and input reports) reaches them.
// No such device is on this machine. Each device here keeps in memory what is written to it and answers
// reads from that state, so a written mode, colour, brightness or speed reads back.
// The devices present are named by the environment variable KEYBOARD_HID_DEVICES: entries
// "VVVV:PPPP[:kind]" (hex vendor and product id; kind rgb, zone, white or ione) separated by commas.
// Without it a per-key RGB keyboard 0414:7A44 and its light bar 0414:7A43 are present.
using System;
using System.Collections.Generic;

namespace KeyboardHid
{
    public sealed class HidDevice
    {
        private static readonly Dictionary<int, HidDevice> attached = new Dictionary<int, HidDevice>();
        private static readonly string[] kinds = { "rgb", "zone", "white", "ione" };

        // Feature reports are stored under their command and first byte, blocks under command and index.
        private readonly Dictionary<int, byte[]> features = new Dictionary<int, byte[]>();
        private readonly Dictionary<int, byte[]> blocks = new Dictionary<int, byte[]>();
        private readonly byte kind;

        public ushort VendorId { get; }
        public ushort ProductId { get; }
        public nint Handle { get; }

        private HidDevice(ushort vendorId, ushort productId, byte kind, nint handle)
        {
            VendorId = vendorId;
            ProductId = productId;
            this.kind = kind;
            Handle = handle;
        }

        /// <summary>Returns the attached device with these ids, or null when none is present.</summary>
        public static HidDevice Open(ushort vendorId, ushort productId)
        {
            lock (attached)
            {
                if (attached.Count == 0)
                {
                    string list = Environment.GetEnvironmentVariable("KEYBOARD_HID_DEVICES") ?? "0414:7A44,0414:7A43";
                    foreach (string entry in list.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] part = entry.Trim().Split(':');
                        ushort vid = Convert.ToUInt16(part[0], 16);
                        ushort pid = Convert.ToUInt16(part[1], 16);
                        byte k = (byte)(part.Length > 2 ? Math.Max(0, Array.IndexOf(kinds, part[2].ToLower())) : 0);
                        attached[(vid << 16) | pid] = new HidDevice(vid, pid, k, (nint)(0x100 + attached.Count));
                    }
                }
                attached.TryGetValue((vendorId << 16) | productId, out HidDevice device);
                return device;
            }
        }

        /// <summary>A command below 0x80 stores the report; the same command with 0x80 set reads it back.</summary>
        public bool SetFeature(byte[] report)
        {
            if (report == null || report.Length < 2 || report[0] >= 0x80) return false;
            lock (features) features[(report[0] << 8) | report[1]] = (byte[])report.Clone();
            return true;
        }

        /// <summary>
        /// Fills the report from the stored one of command report[0] - 0x80 and selector report[1].
        /// Command 0x80 answers the firmware version (bytes 2 and 3), 0x81 the kind of keyboard (byte 2).
        /// </summary>
        public bool GetFeature(byte[] report)
        {
            if (report == null || report.Length < 4 || report[0] < 0x80) return false;
            Array.Clear(report, 2, report.Length - 2);
            if (report[0] == 0x80)
            {
                report[2] = 0x12;
                report[3] = 34;
                return true;
            }
            if (report[0] == 0x81)
            {
                report[2] = kind;
                return true;
            }
            lock (features)
            {
                if (features.TryGetValue(((report[0] - 0x80) << 8) | report[1], out byte[] stored))
                {
                    Array.Copy(stored, 2, report, 2, Math.Min(stored.Length, report.Length) - 2);
                }
            }
            return true;
        }

        /// <summary>Output report: data[0] is the block command, data[1] its index, the rest is stored.</summary>
        public bool Write(byte[] data)
        {
            if (data == null || data.Length < 2 || data[0] >= 0x80) return false;
            lock (blocks) blocks[(data[0] << 8) | data[1]] = (byte[])data.Clone();
            return true;
        }

        /// <summary>Input report: data[0] is the block command with 0x80 set; unwritten blocks read as zeros.</summary>
        public bool Read(byte[] data)
        {
            if (data == null || data.Length < 2 || data[0] < 0x80) return false;
            Array.Clear(data, 2, data.Length - 2);
            lock (blocks)
            {
                if (blocks.TryGetValue(((data[0] - 0x80) << 8) | data[1], out byte[] stored))
                {
                    Array.Copy(stored, 2, data, 2, Math.Min(stored.Length, data.Length) - 2);
                }
            }
            return true;
        }
    }
}
