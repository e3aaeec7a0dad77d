/*
 * Describes a packed 64-byte info record holding ids, strip detection, firmware version, a fixed
 * product string, four calibration words and a chip id.
 */
using HidSharp;
using System;
using System.Runtime.InteropServices;

namespace LedUsbDongle.UsbDongleITE8297
{
    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct IT8297_Info
    {
        public byte ReportId;
        public byte Product;
        public byte DeviceNum;
        public byte StripDetect;
        public UInt32 FW_Ver;
        public UInt16 Strip_Ctrl_Length0;
        public UInt16 Reserve0;
        /// <summary>
        /// SizeConst 28 marshals the array inline as exactly 28 bytes, so the fields after it stay
        /// at fixed offsets.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
        public byte[] ProductString;
        public UInt32 CalStrip3;
        public UInt32 CalStrip0;
        public UInt32 CalStrip1;
        public UInt32 CalStrip2;
        public UInt32 ChipId;
        public UInt32 Reserve1;
    }
}
