/*
 * Sets up an IT8232 for the M.2 SSD address, with smbus_ch 0 until a collection records the switch
 * channel the device was found on.
 */
using Invk_SMBusInterfaceSample;
using RgbCommon;

namespace VelleVex
{
    internal class PRISATRO_MDot2SSD : IT8232
    {
        public byte smbus_ch { get; set; }

        public PRISATRO_MDot2SSD(string _cur_path, PLATFORM _plat, MBIdentify _mbid)
        {
            slaveAddr = (byte)LedDevsUseIT8232.MDot2_SSD;// 0xCA
            m_Platform = _plat;
            CurrentPath = _cur_path;
            smbus_ch = 0;
            // Turns sp.xml into the path followed by sp.xml.
            spXml = spXml.Insert(0, _cur_path);
            m_MBId = _mbid;

            // Runs last because it reads m_MBId.
            InitialVariables();
        }
    }
}
