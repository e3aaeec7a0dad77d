/*
 * Interop layouts for the GHidApi.dll calls and for the dongle report that FwUpdate marshals.
 */
using System;
using System.Runtime.InteropServices;

namespace McuFwUpdate.IT8297
{
    /// <summary>
    /// Filled per device by ConnectDevice. It uses the default sequential layout: three 16-bit
    /// lengths, 6 bytes in all.
    /// </summary>
    [Serializable]
    public struct HID_ReportByteLengt
    {
        public ushort FeatureLength;

        public ushort InputReportLength;

        public ushort OutputReportLength;
    }
    /// <summary>
    /// One entry of GetConnectedList's output. The byte-sized device kind after the int is padded,
    /// so each entry takes 8 bytes.
    /// </summary>
    [Serializable]
    public struct Connected_Devices
    {
        public int           devNum;
        public McuOnDevice    device;
    };

    /// <summary>
    /// Explicit offsets map a 64-byte report. Parameter's 32 bytes fill offsets 16 to 47, which is
    /// why CalStrip0 starts at 48.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct LEDBox_IT8297_Info
    {
        [FieldOffset(0)]
        public Byte ReportId;
        [FieldOffset(1)]
        public Byte Product;
        [FieldOffset(2)]
        public Byte DeviceNum;
        [FieldOffset(3)]
        public Byte TotalLED;
        [FieldOffset(4)]
        public UInt32 FW_Ver;
        [FieldOffset(8)]
        public UInt32 Reserve0;
        [FieldOffset(12)]
        public UInt32 Reserve1;
        [FieldOffset(16)]
        public DataFormat_8297 Parameter;
        //-----------------------
        [FieldOffset(48)]
        public UInt32 CalStrip0;
        [FieldOffset(52)]
        public UInt32 CalStrip1;
        [FieldOffset(56)]
        public UInt32 RGBCali;
        [FieldOffset(60)]
        public UInt32 Reserve3;
    }

    /// <summary>
    /// Sequential 32-byte block: two 4-byte values, four bytes, two 4-byte values, four 16-bit
    /// values and four bytes.
    /// </summary>
    public struct DataFormat_8297
    {
        public UInt32 Zone_Sel0;
        public UInt32 Zone_Sel1;
        public Byte Reserve0;
        public Byte Mode_Sel;
        public Byte MaxBrightness;
        public Byte MinBrightness;
        public UInt32 dwColor0;
        public UInt32 dwColor1;
        public UInt16 wTime_base0;
        public UInt16 wTime_base1;
        public UInt16 wTime_base2;
        public UInt16 wTime_base3;
        public Byte CtrlVal0;
        public Byte CtrlVal1;
        public Byte CtrlOem0;
        public Byte CtrlOem1;
    }

    /// <summary>
    /// The aliased names share values with the first six members, so ToString on such a value may
    /// return either name.
    /// </summary>
    public enum McuOnDevice : Byte
    {
        Demo                                = 0x00,
        Motherboard                         = 0x01,
        LEDBox                              = 0x02,
        Monitor                             = 0x03,
        Others                              = 0x04,
        UsbDongle                           = 0x05,
        // the same kinds under the names 032_LedUsbDongle uses
        LM_RSV = Demo, LM_MB = Motherboard, LM_BOX = LEDBox, LM_TV = Monitor, LM_OTHER = Others, LM_USBDONGLE = UsbDongle,

        UnknwonDevices                      = 0x64,
    };


}
