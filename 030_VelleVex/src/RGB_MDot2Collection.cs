/*
 * Finds every M.2 LED device behind an SMBus channel switch and fans LED commands out to them. The
 * constructor probes each switch channel with a fresh PRISATRO_MDot2SSD, records the channel in
 * smbus_ch for each device found, and resets the switch to 0. SetLedEffect then selects each
 * device's channel and applies the effect. Switch writes take a named mutex so that concurrent
 * writes under that name are serialized.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Invk_SMBusInterfaceSample;
using RgbCommon;

namespace VelleVex
{
    public class RGB_MDot2Collection
    {
        public const uint ERROR_INVALID_OPERATION = 0x10DD;       // Win32 ERROR_INVALID_OPERATION
        public const uint ERROR_SUCCESS = 0x0;                    // Win32 success code

        public string DeviceName { get; private set; }

        private string CurrentPath = "";
        /// <summary>
        /// Same name SmbSwitch uses, so both classes serialize their switch writes on one mutex.
        /// </summary>
        private string NCT5945MutexName = "NCT5945_Mutext";
        private SmbSwitch   smbSwitch = null;
        private List<byte> lstCh = new List<byte>() { 0x1, 0x2, 0x4, 0x8 };
        private List<PRISATRO_MDot2SSD> lstSSD = new List<PRISATRO_MDot2SSD>();
        private MBIdentify m_Mbid = MBIdentify.MBID_Unknown;
        internal const byte NCT5945_SMBus_SlaveAddr = 0xEE;
        internal const byte NCT5945_SMBus_SlaveAddr_New = 0xE8;
        public RGB_MDot2Collection(string _cur_path, PLATFORM _plat, MBIdentify _mbid)
        {
            bool bGo = false;
            CurrentPath = _cur_path;
            LogFile.m_logfile = CurrentPath + "VelleVex_Log.txt";

            DeviceName = "";
            smbSwitch = new SmbSwitch(_plat, _mbid);

            // I2C_Ready() == 1 selects the four-channel scan; otherwise only channels 0x4 and 0x8
            // are scanned, followed by a direct probe.
            bool b3_EC = RgbCommon.InvkSMBCtrl.I2C_Ready() == 1 ? true : false;
            if (lstSSD.Count > 0) lstSSD.Clear();
            // m_Mbid stays MBID_Unknown when _mbid is 0. SetLedEffect later passes it to
            // Write_NCT5945 to pick the switch address.
            if (_mbid != 0) m_Mbid = _mbid;
            if (smbSwitch.bSwExist == true)
            {
                if (b3_EC == true)
                {// i2c
                    List<byte> lst = new List<byte>() { 0x1, 0x2, 0x4, 0x8 };
                    foreach (byte c in lst)
                    {
                        Write_NCT5945(c, _mbid);// 切換到所屬的 I2C channel
                        PRISATRO_MDot2SSD ssd = new PRISATRO_MDot2SSD(CurrentPath, _plat, _mbid);
                        // A fresh object per channel is needed because IdentifyDevice sets
                        // bDevExist and chip_id on the instance.
                        bGo = ssd.IdentifyDevice();
                        if (bGo)
                        {
                            ssd.smbus_ch = c;
                            lstSSD.Add(ssd);
                            LogFile.wrLog(string.Format("[msg_6182]: Found Seltevia M.2 in Ch = 0x{0}", c.ToString("X2")));
                        }
                    }
                    Write_NCT5945(0, _mbid);// 再切-回去
                }
                else 
                {// smbus
                    List<byte> lst = new List<byte>() { 0x4, 0x8 };
                    foreach (byte c in lst)
                    {
                        Write_NCT5945(c, _mbid);// 切換到所屬的 I2C channel
                        PRISATRO_MDot2SSD ssd = new PRISATRO_MDot2SSD(CurrentPath, _plat, _mbid);
                        bGo = ssd.IdentifyDevice();
                        if (bGo)
                        {
                            ssd.smbus_ch = c;
                            lstSSD.Add(ssd);
                        }
                    }
                    Write_NCT5945(0, _mbid);// 再切-回去
                    // With the switch reset to 0, the bus is probed once more directly. A device
                    // found this way keeps smbus_ch 0, so SetLedEffect does not switch for it.
                    PRISATRO_MDot2SSD ssdDirect = new PRISATRO_MDot2SSD(CurrentPath, _plat, _mbid);
                    bGo = ssdDirect.IdentifyDevice();
                    if (bGo) { ssdDirect.smbus_ch = 0; lstSSD.Add(ssdDirect); }
                }
            }
            else
            {
                // Without a switch, only one direct probe is made.
                PRISATRO_MDot2SSD ssd = new PRISATRO_MDot2SSD(_cur_path, _plat, _mbid);
                bGo = ssd.IdentifyDevice(); if (bGo) lstSSD.Add(ssd);
            }
            if (lstSSD.Count > 0) 
            {
                DeviceName = "SELTEVIA RGB M.2 SSD";
            }
        }

        /// <summary>
        /// The mode int is narrowed to a byte before the enum cast, so 258 becomes mode 2. The
        /// result is the last device's status, since the switch status is overwritten. With no
        /// devices it returns 0 after resetting the switch.
        /// </summary>
        public uint SetLedEffect(int mode, int iColor, int speedLv, int BrightnessLv)
        {
            uint u = 0;
            foreach (PRISATRO_MDot2SSD ssd in lstSSD)
            {
                if (ssd.smbus_ch != 0) u = (uint)smbSwitch.SwitchTo(ssd.smbus_ch);
                u = ssd.SetLedEffect((IT8232_LedMode)(byte)mode, iColor, speedLv, BrightnessLv, true);
            }
            Write_NCT5945(0, m_Mbid); // 記得切換回來
            return u;
        }

        /// <summary>
        /// Writes to register 0x00 of the switch at 0xEE on MF_II boards and 0xE8 otherwise, under
        /// the shared mutex. The byte is the switch's default value ORed with ch: default 0x10 with
        /// ch 0x4 gives 0x14, and ch 0 writes the default alone. Exceptions are logged and return
        /// ERROR_INVALID_OPERATION.
        /// </summary>
        private uint Write_NCT5945(byte ch, MBIdentify _mbid)
        {
            uint u = 0;
            byte pDead = 0;
            byte b_addr = NCT5945_SMBus_SlaveAddr_New; // real addr = 0x74
            bool createdNew;
            Mutex mutex = null;
            if (_mbid == MBIdentify.MF_II) b_addr = NCT5945_SMBus_SlaveAddr;

            try
            {
                mutex = new Mutex(true, NCT5945MutexName, out createdNew);
                // When the mutex already exists, the constructor does not grant ownership, so
                // WaitOne blocks until the other holder releases it.
                if (!createdNew) { mutex.WaitOne(); }

                byte data = (byte)(smbSwitch.bSMBReceiveDefVal | ch);
                u = RgbCommon.InvkSMBCtrl.MCU_Rw(b_addr, 0x00, data, ref pDead, 0, 0);
            }
            catch (Exception e)
            {
                u = ERROR_INVALID_OPERATION;
                LogFile.wrLog("[ex746]: Write_NCT5945(), " + e.Message);
            }
            finally
            {
                if (mutex != null) mutex.ReleaseMutex();
            }
            return u;
        }
    }
}
