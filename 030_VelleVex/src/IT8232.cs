/*
 * Drives an LED controller that reports chip id 0x3282 or 0x3202 over SMBus or I2C. IdentifyDevice
 * must succeed first: it sets bDevExist, which SetLedEffect and Apply check before any bus
 * traffic, and it reads the firmware version. SetLedEffect edits the cfg_8232 settings block that
 * is kept between calls. WriteToMCU then turns that block into 32 bytes and block-writes it to
 * command 0x20, and Apply sends command 0x28 when bApply is set. Each bus call picks one of three
 * transports: an I2C channel on MM_2 and MH_L boards, the ...2 SMBus calls on Linux when I2C is
 * not ready, or the plain SMBus calls otherwise.
 */
using System;
using System.Runtime.InteropServices;

using Invk_SMBusInterfaceSample;
using RgbCommon;

namespace VelleVex
{
    public class IT8232
    {
        internal const uint ERROR_SUCCESS = 0x0;                  // Win32 success code
        internal const uint ERROR_INVALID_OPERATION = 0x10DD;     // Win32 ERROR_INVALID_OPERATION

        internal const byte VAL_I2C_READ_FLAG = 0x0;
        internal const byte VAL_I2C_WRITE_FLAG = 0x1;
        /// <summary>
        /// Bus address of the device, set by subclass constructors. WriteToMCU also casts it to
        /// LedDevsUseIT8232 to choose the zone mask, so only the M.2 and PCIe addresses can be
        /// written.
        /// </summary>
        protected byte slaveAddr;

        public bool bDevExist { get; private set; }

        /// <summary>
        /// I2C_3 on MM_2 and MH_L boards once InitialVariables has run. While it is I2C_Unknown,
        /// the bus methods use the SMBus calls even on those boards.
        /// </summary>
        private GB_I2C_Channel m_GB_I2C_Channel { get; set; }
        /// <summary>
        /// Firmware word read from command 0xEB by GetFwVersoin. It stays 0 if that read fails or
        /// the device was never identified.
        /// </summary>
        public int McuFwVer = 0;
        /// <summary>
        /// Maps brightness levels 0–9 to the MaxBrightness byte; for example, level 4 gives 50.
        /// </summary>
        protected byte[] LedBrightness = new byte[] { 15, 20, 30, 40, 50, 60, 70, 80, 90, 100 };
        protected UInt16 chip_id = 0;
        protected string CurrentPath = "";
        protected string spXml = "sp.xml";
        protected PLATFORM m_Platform = PLATFORM.PLATFORM_UNKNOWN;
        protected MBIdentify m_MBId = MBIdentify.MBID_Unknown;
        /// <summary>
        /// Scratch byte passed by ref to the single-byte write calls; the value it returns is not
        /// read.
        /// </summary>
        private byte pNull = 0;
        /// <summary>
        /// Result of I2C_Ready(). On Linux, 0 selects the MCU_Rw2, SMB_Word_RW2 and
        /// IT8295_Block_RW2 variants.
        /// </summary>
        private int iUseI2C = 0;
        /// <summary>
        /// True only while the last explicit mode was DFlash. It makes the Flash case use the
        /// double-flash table, and it is left unchanged when KeepCurrentMode is passed.
        /// </summary>
        private bool bDFlash = false;
        private int spLv = 7;   // the speed level a -1 keeps
        private clsDataFormat8232 cls8232 = new clsDataFormat8232(0, 0x01, 80, 0xFF0000, 0, 0, 0, 0, 0, 0);
        /// <summary>
        /// Settings block that SetLedEffect edits in place and WriteToMCU marshals. Fields a call
        /// does not touch keep their earlier values, which is what KeepCurrentMode and the -1
        /// arguments rely on.
        /// </summary>
        private DataFormat_8232 cfg_8232;
        /// <summary>
        /// bDevExist starts false, so SetLedEffect and Apply return ERROR_INVALID_OPERATION until
        /// IdentifyDevice finds the chip.
        /// </summary>
        public IT8232()
        {
            bDevExist = false;
            iUseI2C = RgbCommon.InvkSMBCtrl.I2C_Ready();
        }

        /// <summary>
        /// Reads m_MBId, so it must run after the board id is set; PRISATRO_MDot2SSD calls it last
        /// in its constructor.
        /// </summary>
        public void InitialVariables()
        {
            if (m_MBId == MBIdentify.MM_2 || m_MBId == MBIdentify.MH_L)
                m_GB_I2C_Channel = GB_I2C_Channel.I2C_3;
            else m_GB_I2C_Channel = GB_I2C_Channel.I2C_Unknown;
        }

        /// <summary>
        /// Sends command 0xE1 with data 1, which the log text calls a switch to normal mode, then
        /// waits 10 ms and reads the chip id word from command 0xED. ERROR_INVALID_OPERATION from
        /// the first write ends the probe at once; any other status from that write is overwritten
        /// by the id read.
        /// </summary>
        public virtual bool IdentifyDevice()
        {
            uint uRet = 0;
            bool bIs_I2C_Mode = (m_MBId == MBIdentify.MM_2 || m_MBId == MBIdentify.MH_L) ? true : false;
            if (bIs_I2C_Mode && m_GB_I2C_Channel != GB_I2C_Channel.I2C_Unknown)
            {
                uRet = RgbCommon.InvkSMBCtrl.I2C_Byte_RW((int)m_GB_I2C_Channel, slaveAddr, (byte)0xE1, (byte)0x01, ref pNull, (byte)1);
                if (uRet == ERROR_INVALID_OPERATION) return false;
                // The same 10 ms pause between the 0xE1 write and the id read is used on every
                // transport.
                System.Threading.Thread.Sleep(10);
                uRet = RgbCommon.InvkSMBCtrl.I2C_Word_RW((int)m_GB_I2C_Channel, slaveAddr, (byte)0xED, (ushort)0, ref chip_id, 0);
            }
            else
            {
                if (m_Platform == PLATFORM.PLATFORM_LINUX && iUseI2C == 0)
                {
                    uRet = RgbCommon.InvkSMBCtrl.MCU_Rw2(slaveAddr, 0xE1, (byte)1, ref pNull, 0, 0);
                    if (uRet == ERROR_INVALID_OPERATION) return false;
                    System.Threading.Thread.Sleep(10);
                    uRet = RgbCommon.InvkSMBCtrl.SMB_Word_RW2(slaveAddr, (byte)0xED, 0x1, (ushort)0, ref chip_id);
                }
                else
                {
                    uRet = RgbCommon.InvkSMBCtrl.MCU_Rw(slaveAddr, (byte)0xE1, 0x01, ref pNull, 0, 0);
                    if (uRet == ERROR_INVALID_OPERATION) {
                        LogFile.wrLog(string.Format("[err_390]: IT8232.IdentifyDevice() failed, slaveAddr = 0x{0:X2}, Cmd:0xE1 switch to narmal mode fail", slaveAddr));
                        return false;
                    }
                    System.Threading.Thread.Sleep(10);
                    uRet = RgbCommon.InvkSMBCtrl.SMB_Word_RW(slaveAddr, (byte)0xED, 0x1, (ushort)0, ref chip_id);
                }
            }
            // Success needs a zero status from the id read and one of the two accepted ids. For
            // example, status 0 with chip_id 0x1234 is logged and leaves bDevExist false. The
            // firmware version is read only on success.
            if (uRet == 0 && (chip_id == 0x3282 || chip_id == 0x3202))
            {
                bDevExist = true;
                GetFwVersoin();
            }
            else LogFile.wrLog(string.Format("[warr_400]: slaveAddr = 0x{0:X2}, chip_id = 0x{1:X4}, IT8232.IdentifyDevice() failed.", slaveAddr, chip_id));
            return bDevExist;
        }

        /// <summary>
        /// Updates cfg_8232 from the arguments and fills the timing words from the SSD_ table row
        /// for the speed level. It writes the block, then calls Apply only when bApply is true.
        /// KeepCurrentMode keeps Mode_Sel, -1 keeps the previous speed or brightness, and ledColor
        /// is always taken.
        /// </summary>
        public uint SetLedEffect(IT8232_LedMode _LMode, Int32 ledColor, Int32 _sp_Lv, Int32 _bri_Lv, bool bApply = false)
        {
            uint uRet = 0;
            if (!bDevExist) return ERROR_INVALID_OPERATION;

            if (_LMode != IT8232_LedMode.KeepCurrentMode)
            {
                bDFlash = false;
                if (_LMode == IT8232_LedMode.DFlash)
                {
                    // DFlash is sent as mode byte 0x03. It is bDFlash, not the byte, that later
                    // selects the double-flash timings.
                    bDFlash = true; cfg_8232.Mode_Sel = (byte)0x03;
                }
                else if (_LMode == IT8232_LedMode.Pulse_ColorCycle) cfg_8232.Mode_Sel = (byte)0x2;
                else cfg_8232.Mode_Sel = (byte)_LMode;
            }
            // Only the low 24 bits are kept: ledColor -1 becomes 0xFFFFFF, and 0x7FFF0000 becomes
            // 0xFF0000.
            cfg_8232.dwColor0 = (uint)(ledColor & 0x00FFFFFF);
            if (_bri_Lv != -1)
            {
                // For example, level 12 clamps to 9 and writes 100.
                if (_bri_Lv > 9) _bri_Lv = 9;
                cfg_8232.MaxBrightness = LedBrightness[_bri_Lv];
            }
            // -1 reuses spLv, so the speed from the last call (7 at first) indexes the timing
            // tables below.
            if (_sp_Lv != -1)
            {
                // An out-of-range speed falls back to level 7.
                if (_sp_Lv < 0 || _sp_Lv > 9) _sp_Lv = 7;
                spLv = _sp_Lv;
            }
            else _sp_Lv = spLv;
            // The switch runs on the stored mode byte, so KeepCurrentMode rebuilds the previous
            // mode's timings at the current speed. A byte that matches no case returns
            // ERROR_INVALID_OPERATION before anything is written.
            switch ((IT8232_LedMode)cfg_8232.Mode_Sel)
            {
                case IT8232_LedMode.Off:
                case IT8232_LedMode.Static:
                    cfg_8232.wTime_base0 = 0;
                    cfg_8232.wTime_base1 = 0;
                    cfg_8232.wTime_base2 = 0;
                    cfg_8232.wTime_base3 = 0;
                    cfg_8232.CtrlVal0 = 0;
                    cfg_8232.CtrlVal1 = 0;
                    break;
                // Example at speed level 3: SSD_PluseTiming[3] = {1000, 1000, 100} fills
                // wTime_base0..2.
                case IT8232_LedMode.Pulse:
                    cfg_8232.MinBrightness = 0;
                    cfg_8232.wTime_base0 = (ushort)LEDTiming.SSD_PluseTiming[_sp_Lv, 0];
                    cfg_8232.wTime_base1 = (ushort)LEDTiming.SSD_PluseTiming[_sp_Lv, 1];
                    cfg_8232.wTime_base2 = (ushort)LEDTiming.SSD_PluseTiming[_sp_Lv, 2];
                    cfg_8232.wTime_base3 = 0;
                    // CtrlVal0 becomes 7 for Pulse_ColorCycle and 0 for plain Pulse. With
                    // KeepCurrentMode it keeps its last value, so a colour-cycling pulse stays
                    // colour-cycling.
                    if (_LMode == IT8232_LedMode.Pulse_ColorCycle) cfg_8232.CtrlVal0 = 7; else if (_LMode != IT8232_LedMode.KeepCurrentMode) cfg_8232.CtrlVal0 = 0;
                    cfg_8232.CtrlVal1 = 0;
                    break;
                case IT8232_LedMode.Flash:
                    // Both variants set CtrlVal1 = 1 and differ only in table and CtrlOem0: 2 for
                    // double flash, 1 for single. For example, single flash at level 9 gives 100,
                    // 100, 600.
                    if (bDFlash)
                    {
                        cfg_8232.wTime_base0 = (ushort)LEDTiming.SSD_DFlashTiming[_sp_Lv, 0];
                        cfg_8232.wTime_base1 = (ushort)LEDTiming.SSD_DFlashTiming[_sp_Lv, 1];
                        cfg_8232.wTime_base2 = (ushort)LEDTiming.SSD_DFlashTiming[_sp_Lv, 2];
                        cfg_8232.wTime_base3 = 0;
                        cfg_8232.CtrlVal0 = 0;
                        cfg_8232.CtrlVal1 = 1;
                        cfg_8232.CtrlOem0 = 2;
                    }
                    else
                    {
                        cfg_8232.wTime_base0 = (ushort)LEDTiming.SSD_FlashTiming[_sp_Lv, 0];
                        cfg_8232.wTime_base1 = (ushort)LEDTiming.SSD_FlashTiming[_sp_Lv, 1];
                        cfg_8232.wTime_base2 = (ushort)LEDTiming.SSD_FlashTiming[_sp_Lv, 2];
                        cfg_8232.wTime_base3 = 0;
                        cfg_8232.CtrlVal0 = 0;
                        cfg_8232.CtrlVal1 = 1;
                        cfg_8232.CtrlOem0 = 1;
                    }
                    break;
                // SSD_CycleTiming has two columns, so only two time words are set; level 0 gives
                // 2400 and 2200. CtrlVal1 is not touched here and keeps its earlier value.
                case IT8232_LedMode.ColorCycle:
                    cfg_8232.wTime_base0 = (ushort)LEDTiming.SSD_CycleTiming[_sp_Lv, 0];
                    cfg_8232.wTime_base1 = (ushort)LEDTiming.SSD_CycleTiming[_sp_Lv, 1];
                    cfg_8232.wTime_base2 = 0;
                    cfg_8232.wTime_base3 = 0;
                    cfg_8232.CtrlVal0 = 7;
                    break;
                case IT8232_LedMode.Wave:
                    cfg_8232.wTime_base0 = (ushort)LEDTiming.SSD_WaveTiming[_sp_Lv, 0];
                    cfg_8232.wTime_base1 = (ushort)LEDTiming.SSD_WaveTiming[_sp_Lv, 1];
                    cfg_8232.wTime_base2 = (ushort)LEDTiming.SSD_WaveTiming[_sp_Lv, 2];
                    cfg_8232.wTime_base3 = 0;
                    cfg_8232.CtrlVal0 = 7;
                    cfg_8232.CtrlVal1 = 0;
                    break;
                default:
                    return ERROR_INVALID_OPERATION;
            }
            // Apply's status replaces the write's, so a failed write followed by a successful
            // Apply returns 0.
            uRet = WriteToMCU();
            if (bApply) uRet = Apply();
            return uRet;
        }

        public uint SetLedEffect(string jsStr)
        {
            uint uRet = 0;

            return uRet;
        }

        /// <summary>
        /// Sends command 0x28 with data 1 over the active transport and returns its status.
        /// cfg_8232 is not written here.
        /// </summary>
        public uint Apply()
        {
            uint uRet = 0;
            bool bIs_I2C_Mode = (m_MBId == MBIdentify.MM_2 || m_MBId == MBIdentify.MH_L) ? true : false;
            if (!bDevExist) return ERROR_INVALID_OPERATION;
            if (bIs_I2C_Mode && m_GB_I2C_Channel != GB_I2C_Channel.I2C_Unknown)
            {
                uRet = RgbCommon.InvkSMBCtrl.I2C_Byte_RW((int)m_GB_I2C_Channel, slaveAddr, (byte)0x28, (byte)0x1, ref pNull, 1);
            }
            else
            {
                if (m_Platform == PLATFORM.PLATFORM_LINUX && iUseI2C == 0)
                    uRet = RgbCommon.InvkSMBCtrl.MCU_Rw2(slaveAddr, 0x28, 0x01, ref pNull, 0, 0);
                else uRet = RgbCommon.InvkSMBCtrl.MCU_Rw(slaveAddr, 0x28, 0x01, ref pNull, 0, 0);
            }
            return uRet;
        }

        /// <summary>
        /// Off mode with colour 0 at speed and brightness level 0 (brightness 15), applied at once.
        /// It returns ERROR_INVALID_OPERATION if the device was never identified.
        /// </summary>
        public uint TurnOff()
        {
            uint uRet = 0;
            uRet = SetLedEffect(IT8232_LedMode.Off, 0, 0, 0, true);
            return uRet;
        }

        /// <summary>
        /// Reads the firmware word from command 0xEB. A nonzero status is logged and leaves
        /// McuFwVer unchanged.
        /// </summary>
        private void GetFwVersoin()
        {
            byte length = 0x4;
            byte[] buffer = new byte[length];
            UInt16 uV = 0;
            uint uResult = 0;
            bool bIs_I2C_Mode = (m_MBId == MBIdentify.MM_2 || m_MBId == MBIdentify.MH_L) ? true : false;
            if (bIs_I2C_Mode && m_GB_I2C_Channel != GB_I2C_Channel.I2C_Unknown)
            {
                uResult = RgbCommon.InvkSMBCtrl.I2C_Word_RW((int)m_GB_I2C_Channel, slaveAddr, 0xEB, (ushort)0, ref uV, (byte)0);
            }
            else
            {
                if (m_Platform == PLATFORM.PLATFORM_LINUX && iUseI2C == 0) uResult = RgbCommon.InvkSMBCtrl.SMB_Word_RW2(slaveAddr, (byte)0xEB, 0x1, (ushort)0, ref uV);
                else uResult = RgbCommon.InvkSMBCtrl.SMB_Word_RW(slaveAddr, (byte)0xEB, 0x1, (ushort)0, ref uV);
            }
            if (uResult != 0)
            {
                LogFile.wrLog("[err_152]: IT8232.GetFwVersoin() fail.");
            }
            else McuFwVer = (int)uV;
        }

        /// <summary>
        /// Sets the zone mask from the device address: 0x07 for the M.2 SSD and 0x07FF for the PCIe
        /// card. It then copies cfg_8232 into a 32-byte array through unmanaged memory and
        /// block-writes it to command 0x20. Any other address returns ERROR_INVALID_OPERATION
        /// without writing.
        /// </summary>
        private uint WriteToMCU()
        {
            byte length = 32;
            byte[] buffer = new byte[length];
            uint uRet = 0;
            bool bIs_I2C_Mode = (m_MBId == MBIdentify.MM_2 || m_MBId == MBIdentify.MH_L) ? true : false;
            switch ((LedDevsUseIT8232)slaveAddr)
            {
                case LedDevsUseIT8232.MDot2_SSD:
                    cfg_8232.Zone_Sel0 = 0x07;
                    break;
                case LedDevsUseIT8232.PCIe_SSD:
                    cfg_8232.Zone_Sel0 = 0x07FF;
                    break;
                default:
                    return ERROR_INVALID_OPERATION;
            }
            // StructureToPtr lays the struct out in its marshalled form; only the first 32 bytes
            // are copied back and sent.
            IntPtr pBuffer = Marshal.AllocHGlobal(length);
            Marshal.StructureToPtr(cfg_8232, pBuffer, true);
            Marshal.Copy(pBuffer, buffer, 0, length);
            Marshal.FreeHGlobal(pBuffer);
            if (bIs_I2C_Mode && m_GB_I2C_Channel != GB_I2C_Channel.I2C_Unknown)
            {
                uRet = RgbCommon.InvkSMBCtrl.I2C_Block_RW((int)m_GB_I2C_Channel, slaveAddr, 0x20, ref length, buffer, 1);
            }
            else
            {
                if ((m_Platform == PLATFORM.PLATFORM_LINUX) && iUseI2C == 0)
                    uRet = RgbCommon.InvkSMBCtrl.IT8295_Block_RW2(slaveAddr, 0x20, ref length, buffer, 0, 0);
                else uRet = RgbCommon.InvkSMBCtrl.IT8295_Block_RW(slaveAddr, 0x20, ref length, buffer, 0, 0);
            }
            return uRet;
        }

        private void ClassToStructure(clsDataFormat8232 cData)
        {
            cfg_8232.Zone_Sel0 = cData.Zone_Sel0;
            cfg_8232.Zone_Sel1 = cData.Zone_Sel1;
            cfg_8232.Mode_Sel = cData.Mode_Sel;
            cfg_8232.MaxBrightness = cData.MaxBrightness;
            cfg_8232.dwColor0 = cData.dwColor0;
            cfg_8232.dwColor1 = cData.dwColor1;
            cfg_8232.wTime_base0 = cData.wTime_base0;
            cfg_8232.wTime_base1 = cData.wTime_base1;
            cfg_8232.wTime_base2 = cData.wTime_base2;
            cfg_8232.wTime_base3 = cData.wTime_base3;
            cfg_8232.CtrlVal0 = cData.CtrlVal0;
            cfg_8232.CtrlVal1 = cData.CtrlVal1;
            cfg_8232.CtrlOem0 = cData.CtrlOem0;
        }
    }
}
