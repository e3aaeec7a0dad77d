/*
 * Lays out the packed data shapes for this program: a 32-byte record of zone selections, a mode,
 * brightness limits, two colors, four time bases and control bytes, plus byte codes for two
 * strips.
 */
using HidSharp;
using System;
using System.Runtime.InteropServices;

namespace LedUsbDongle
{
    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DataFormat8297
    {
        public UInt32 Zone_Sel0;
        public UInt32 Zone_Sel1;
        public byte   Reserve0;
        public byte   Mode_Sel;
        public byte   MaxBrightness;
        public byte   MinBrightness;
        public UInt32 dwColor0;
        public UInt32 dwColor1;
        public UInt16 wTime_base0;
        public UInt16 wTime_base1;
        public UInt16 wTime_base2;
        public UInt16 wTime_base3;
        public byte   CtrlVal0;
        public byte   CtrlVal1;
        public byte   CtrlOem0;
        public byte   CtrlOem1;
    }

    /// <summary>
    /// Each strip's value is a single byte, 0x58 or 0x59, rather than an index.
    /// </summary>
    public enum LEDStrip : byte
    {
        Strip_0 = 0x58,
        Strip_1 = 0x59
    }
}
