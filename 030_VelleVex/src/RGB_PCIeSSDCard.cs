/*
 * Drives the LED controller of the PCIe SSD card, which sits on switch channel 0x03. The
 * constructor selects that channel before IdentifyDevice, and each SetLedEffect selects it again
 * before applying the effect.
 */
using Invk_SMBusInterfaceSample;
using RgbCommon;

namespace VelleVex
{
    public class RGB_PCIeSSDCard : IT8232
    {
        public string DeviceName { get; private set; }

        private byte smbus_ch = 0x03;

        private SmbSwitch smbSwitch = null;

        public RGB_PCIeSSDCard(string _cur_path, PLATFORM _plat, MBIdentify _mbid)
        {
            LogFile.m_logfile = _cur_path + "VelleVex_Log.txt";

            slaveAddr = (byte)LedDevsUseIT8232.PCIe_SSD;
            m_Platform = _plat;
            m_MBId = _mbid;

            CurrentPath = _cur_path;
            DeviceName = "";
            smbSwitch = new SmbSwitch(m_Platform, m_MBId);

            // The switch status is ignored; identification alone decides DeviceName.
            uResult uRet = smbSwitch.SwitchTo(smbus_ch);
            bool bGo = this.IdentifyDevice();
            if (bGo)
            {
                DeviceName = "SELTEVIA RGB AIC SSD";
            }
        }

        public uint SetLedEffect(int mode, int iColor, int speedLv, int BrightnessLv)
        {
            uint u = 0;

            u = (uint)smbSwitch.SwitchTo(smbus_ch);
            // Returns the effect's status, which overwrites the switch result; the int mode is
            // narrowed to a byte before the enum cast.
            u = SetLedEffect((IT8232_LedMode)(byte)mode, iColor, speedLv, BrightnessLv, true);
            return u;
        }
    }
}
