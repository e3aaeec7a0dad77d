// Stand-in for monocled.MncLedCtrl, the IT8688 Super-I/O LED controller as the board's I/O driver
// reaches it (used by 031_LedIoControl). No such chip is on this machine: each object keeps the
// controller's registers in memory, so what is written reads back.
// Register file: one 32-byte block per zone (zones 0..7 at 0x20 * zone; zone -1 writes every zone):
//   +0 PWM mode code, +1 ARGB mode code, +2 ARGB+PWM sync mode code,
//   +4..+9 PWM colours 0 and 1 (R, G, B), +10..+15 ARGB FIFO colours 0 and 1, +16..+21 segment colours 0 and 1,
//   +22/+23 ARGB speed-brightness (mode code, value), +24/+25 PWM speed-brightness (mode code, value).
// The digital LED's mode sits apart (DigitalLedMode); the two ARGB strips keep their FIFO data and the
// LED count the strip reports (StripLedCount, as the strips plugged in). A zone outside -1..7 fails
// with 0x10DD and writes nothing.
using System;

namespace monocled
{
    public class MncLedCtrl
    {
        public const int Zones = 8;
        private const uint OK = 0, FAIL = 0x10DD;

        public int iManufacter;
        public uint uPid;
        public uint uChipId;
        public uint GpioPinConfigType;

        public byte[] Registers { get; } = new byte[Zones * 0x20];
        public byte DigitalLedMode { get; private set; }
        public byte[][] StripFifo { get; } = { new byte[0], new byte[0] };
        public int[] StripLedCount { get; } = { 0, 0 };

        public uint SetLedMode_2(int zone, int mode, uint ledId) => Write(zone, 0, (byte)mode);
        public uint SetLedMode_ARGB(int zone, int mode, uint ledId) => Write(zone, 1, (byte)mode);
        public uint SetLedMode_ARGB_PWM_SYNC(int zone, int mode, uint ledId) => Write(zone, 2, (byte)mode);
        public uint SetLedColor(int zone, uint color0, uint color1, uint ledId) => Write(zone, 4, Rgb(color0, color1));
        public uint SetLedColor_ARGB_FIFO(int zone, uint color0, uint color1, uint ledId) => Write(zone, 10, Rgb(color0, color1));
        public uint SetLedColor_ARGB_Segment(int zone, uint color0, uint color1, uint ledId) => Write(zone, 16, Rgb(color0, color1));
        public uint SetLedSpeedBrightness_ARGB(int zone, int mode, byte value, uint ledId) => Write(zone, 22, (byte)mode, value);
        public uint SetLedSpeedBrightness_PWM(int zone, int mode, byte value, uint ledId) => Write(zone, 24, (byte)mode, value);

        public uint SetDigitalLedMode(int mode, uint ledId)
        {
            DigitalLedMode = (byte)mode;
            return OK;
        }

        public uint SetLedColor_ARGB_Strip0_FIFO(ref byte[] data) => SetFifo(0, data);
        public uint SetLedColor_ARGB_Strip1_FIFO(ref byte[] data) => SetFifo(1, data);
        public uint GET_ARGB_STRIP0_COUNT(ref byte[] info) => GetCount(0, ref info);
        public uint GET_ARGB_STRIP1_COUNT(ref byte[] info) => GetCount(1, ref info);

        private uint SetFifo(int strip, byte[] data)
        {
            if (data == null) return FAIL;
            StripFifo[strip] = (byte[])data.Clone();
            return OK;
        }

        // The LED count as a little-endian word at info[0..1].
        private uint GetCount(int strip, ref byte[] info)
        {
            if (info == null || info.Length < 2) info = new byte[2];
            info[0] = (byte)StripLedCount[strip];
            info[1] = (byte)(StripLedCount[strip] >> 8);
            return OK;
        }

        private static byte[] Rgb(uint c0, uint c1) =>
            new[] { (byte)(c0 >> 16), (byte)(c0 >> 8), (byte)c0, (byte)(c1 >> 16), (byte)(c1 >> 8), (byte)c1 };

        private uint Write(int zone, int offset, params byte[] values)
        {
            if (zone < -1 || zone >= Zones) return FAIL;
            for (int z = zone < 0 ? 0 : zone; z <= (zone < 0 ? Zones - 1 : zone); z++)
                Array.Copy(values, 0, Registers, z * 0x20 + offset, values.Length);
            return OK;
        }
    }
}
