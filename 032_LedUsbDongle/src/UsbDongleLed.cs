using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LedUsbDongle.UsbDongleITE8297;
using McuFwUpdate.IT8297;
using RgbCommon;

namespace LedUsbDongle
{
    /// <summary>
    /// One IT8297 USB dongle, reached through GHidApi by its VID/PID and device number. Every
    /// report is 64 bytes (up to the feature length): byte 0 the report id 0xCC, byte 1 the command.
    /// 0x60 reads the info block (IT8297_Info); 0x20 writes the effect of zone 0 (DataFormat_8297
    /// from byte 2); 0x28 applies the zones of byte 2; 0x32 gives the strip to the software (byte 2
    /// bit 0) or back to the firmware; 0x58 writes LED colours of the strip (bytes 2-3 offset, 4
    /// length, data from 5); 0x33 stores the colour order of the strip (CalStrip0 in bytes 2-5:
    /// the byte positions of red, green and blue in bits 16, 8 and 0).
    /// </summary>
    public class UsbDongleLed
    {
        internal const uint ERROR_SUCCESS = 0x00000000;
        internal const uint ERROR_INVALID_OPERATION = 0x000010DD;
        private const byte ReportId = 0xCC;

        // Brightness (percent) and time bases (ms) by level 0..9, slowest first.
        private static readonly byte[] LedBrightness = { 15, 20, 30, 40, 50, 60, 70, 80, 90, 100 };
        private static readonly ushort[] BreathTiming = { 1600, 1400, 1200, 1000, 900, 800, 700, 600, 500, 400 };
        private static readonly ushort[] FlashTiming = { 2400, 2200, 2000, 1800, 1600, 1400, 1200, 1000, 800, 600 };
        private static readonly ushort[,] CycleTiming = { { 2400, 2200 }, { 1100, 900 }, { 1000, 800 }, { 900, 700 },
            { 800, 600 }, { 700, 500 }, { 600, 400 }, { 500, 300 }, { 400, 200 }, { 300, 100 } };

        private readonly ushort m_vid;
        private readonly ushort m_pid;
        private readonly byte m_devNum;
        private readonly byte m_featureLength;
        private readonly bool bConnected;
        private IT8297_Info info;
        private RGBCalibration rgbCal = new RGBCalibration(1, 0, 2);
        private byte[] calAnswer;
        private int spLv = 5;
        private int briLv = 9;
        private int calLeds = 1;
        private int pinDefine = 1;

        public UsbDongleLed(byte devNum, ushort featureLen, string path) : this(devNum, featureLen, path, 0x0414, 0x0001)
        {
        }

        /// <summary>Reads the info block; a dongle that does not answer refuses every command.</summary>
        public UsbDongleLed(byte devNum, ushort featureLen, string path, ushort vid, ushort pid)
        {
            m_vid = vid;
            m_pid = pid;
            m_devNum = devNum;
            m_featureLength = (byte)Math.Min(featureLen, (ushort)64);
            byte[] buf = NewReport(0x60);
            bConnected = InvkGHidApi.ReadDataFromDevice(m_vid, m_pid, m_devNum, buf, 64) > 0;
            if (bConnected)
            {
                GCHandle h = GCHandle.Alloc(buf, GCHandleType.Pinned);
                info = (IT8297_Info)Marshal.PtrToStructure(h.AddrOfPinnedObject(), typeof(IT8297_Info));
                h.Free();
                byte[] cal = { (byte)(info.CalStrip0 >> 16), (byte)(info.CalStrip0 >> 8), (byte)info.CalStrip0 };
                if (IsOrder(cal)) rgbCal = new RGBCalibration(cal[0], cal[1], cal[2]);
            }
            else
            {
                LogFile.wrLog(string.Format("[err_31]: USB dongle {0:X4}:{1:X4} #{2} does not answer.", vid, pid, devNum), false);
            }
            calAnswer = new[] { rgbCal.R, rgbCal.G, rgbCal.B };
        }

        /// <summary>Applies the written effects of the zones in iApplyBit (-1: all).</summary>
        public uint Apply(int iApplyBit)
        {
            byte[] buf = NewReport(0x28);
            buf[2] = (byte)iApplyBit;
            return Send(buf);
        }

        /// <summary>
        /// Writes the effect of zone Divisions (-1: zone 0, the dongle's only one). Speed and
        /// brightness -1 (or out of 0..9) keep the levels before; colour -1 is black.
        /// </summary>
        public uint SetLedEffect(LMode_8297 mode, int iColor, int speed, int Brightness, int Divisions, bool bApplyNow)
        {
            if (!bConnected) return ERROR_INVALID_OPERATION;
            if (speed >= 0 && speed <= 9) spLv = speed;
            if (Brightness >= 0 && Brightness <= 9) briLv = Brightness;
            int zone = Divisions < 0 ? 0 : Divisions;
            DataFormat_8297 data = new DataFormat_8297();
            data.Zone_Sel0 = 1u << zone;
            data.Mode_Sel = (byte)mode;
            data.MaxBrightness = LedBrightness[briLv];
            data.dwColor0 = iColor == -1 ? 0 : (uint)iColor & 0xFFFFFF;
            switch (mode)
            {
                case LMode_8297.LE_OFF:
                    data.MaxBrightness = 0;
                    data.dwColor0 = 0;
                    break;
                case LMode_8297.LE_STATIC:
                    break;
                case LMode_8297.LE_BREATH:
                    data.wTime_base0 = data.wTime_base1 = BreathTiming[spLv];
                    data.wTime_base2 = 200;
                    data.CtrlVal1 = 1;
                    break;
                case LMode_8297.LE_MIXER:   // flash
                    data.wTime_base0 = data.wTime_base1 = 100;
                    data.wTime_base2 = FlashTiming[spLv];
                    data.CtrlVal1 = 1;
                    data.CtrlOem0 = 1;
                    break;
                case LMode_8297.LE_COLOR_CYCLE:
                    data.wTime_base0 = CycleTiming[spLv, 0];
                    data.wTime_base1 = CycleTiming[spLv, 1];
                    data.CtrlVal0 = 7;
                    break;
                case LMode_8297.LE_ARGB_Wave:
                case LMode_8297.LE_SPEED_ON_OFF:
                case LMode_8297.LE_STARRY:
                case LMode_8297.LE_DOUBLE_COMET:
                case LMode_8297.LE_2_ARGB_Wave:
                case LMode_8297.LE_BUTTERFLIES:
                case LMode_8297.LE_COLOR_FLOW:
                case LMode_8297.LE_C_COMPOSE:
                case LMode_8297.LE_C_BLINK:
                case LMode_8297.LE_AURA_TurnOn:
                case LMode_8297.LE_AURA_TurnOn_Ani_Displayer:
                case LMode_8297.LE_EQUALIZER:
                    // strip effects the firmware runs: one step time
                    data.wTime_base0 = (ushort)LEDTiming.Mode_A_Timing[spLv];
                    break;
                default:
                    return ERROR_INVALID_OPERATION;
            }
            byte[] buf = NewReport((byte)(0x20 + zone));
            int size = Marshal.SizeOf(typeof(DataFormat_8297));
            IntPtr p = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(data, p, false);
            Marshal.Copy(p, buf, 2, size);
            Marshal.FreeHGlobal(p);
            uint ret = Send(buf);
            if (ret == ERROR_SUCCESS && bApplyNow) ret = Apply(1 << zone);
            return ret;
        }

        /// <summary>Clears the effect of zone 0 (the start of a calibration).</summary>
        public void ClearIT8297Parameter()
        {
            Send(NewReport(0x20));
        }

        /// <summary>How many LEDs CalibrateShowColor lights (1..19, one report).</summary>
        public void SetCalibrationDivis(int iDivis)
        {
            if (iDivis >= 1 && iDivis <= 19) calLeds = iDivis;
        }

        /// <summary>0: the software drives the strip with the bytes as sent; 1: the firmware drives it in the saved order.</summary>
        public void SetStripPinDefine(int iDefine)
        {
            pinDefine = iDefine;
            byte[] buf = NewReport(0x32);
            buf[2] = (byte)(iDefine == 0 ? 1 : 0);
            Send(buf);
        }

        /// <summary>Lights the calibration LEDs in one colour (bytes R, G, B while the pins are undefined).</summary>
        public void CalibrateShowColor(Color color)
        {
            byte[] rgb = pinDefine == 0 ? new[] { color.R, color.G, color.B } : new myColorObj(color, rgbCal).GetArray();
            byte[] buf = NewReport((byte)LEDStrip.Strip_0);
            buf[4] = (byte)(calLeds * 3);
            for (int i = 0; i < calLeds; i++) Array.Copy(rgb, 0, buf, 5 + i * 3, 3);
            Send(buf);
        }

        /// <summary>
        /// Step 1..3 showed red, green, blue at byte position step-1; iVal (0 red, 1 green, 2 blue)
        /// is the colour the user saw, so that colour's byte goes to position step-1.
        /// </summary>
        public void GetCalibrationValue(int step, int iVal)
        {
            if (step >= 1 && step <= 3 && iVal >= 0 && iVal <= 2) calAnswer[iVal] = (byte)(step - 1);
        }

        /// <summary>Stores the colour order found by the calibration; answers naming one colour twice are not stored.</summary>
        public void SaveSetting()
        {
            if (!IsOrder(calAnswer)) return;
            rgbCal = new RGBCalibration(calAnswer[0], calAnswer[1], calAnswer[2]);
            info.CalStrip0 = (uint)(rgbCal.R << 16 | rgbCal.G << 8 | rgbCal.B);
            byte[] buf = NewReport(0x33);
            BitConverter.GetBytes(info.CalStrip0).CopyTo(buf, 2);
            Send(buf);
        }

        private static bool IsOrder(byte[] pos) =>
            pos[0] < 3 && pos[1] < 3 && pos[2] < 3 && pos[0] != pos[1] && pos[1] != pos[2] && pos[0] != pos[2];

        private static byte[] NewReport(byte cmd)
        {
            byte[] buf = new byte[64];
            buf[0] = ReportId;
            buf[1] = cmd;
            return buf;
        }

        private uint Send(byte[] buf)
        {
            if (!bConnected) return ERROR_INVALID_OPERATION;
            return InvkGHidApi.WriteDataToDevice(m_vid, m_pid, m_devNum, buf, m_featureLength) > 0 ? ERROR_SUCCESS : ERROR_INVALID_OPERATION;
        }
    }
}
