/*
 * Detects the SMBus channel switch and selects channels on it. Detection runs only on Windows: a
 * successful receive-byte from the switch address marks the switch present and saves the byte
 * read. SwitchTo fails at once when no switch was found. Otherwise it writes the channel byte to
 * register 0x00 under the named mutex that RGB_MDot2Collection also takes.
 */
using System;
using System.Threading;
using RgbCommon;
using Invk_SMBusInterfaceSample;

namespace VelleVex
{
    internal class SmbSwitch
    {
        private const byte NCT5945_SMBus_SlaveAddr = 0xEE;
        public bool bSwExist { get; private set; }
        private byte SwSlaveAddr = 0xE8;// real addr = 0x74
        private byte defVal = 0;

        /// <summary>
        /// Byte read during detection, and 0 if none was read; RGB_MDot2Collection ORs channel bits
        /// into it.
        /// </summary>
        public byte bSMBReceiveDefVal = 0;
        private string NCT5945MutexName = "NCT5945_Mutext";

        private PLATFORM m_Platform = PLATFORM.PLATFORM_UNKNOWN;
        private MBIdentify m_MBId = MBIdentify.MBID_Unknown;

        public SmbSwitch(PLATFORM _platf, MBIdentify _mbid)
        {
            m_Platform = _platf;
            m_MBId = _mbid;
            bSwExist = false;
            if (m_Platform == PLATFORM.PLATFORM_WINDOWS) 
            {
                if (_mbid == MBIdentify.MF_II)
                    SwSlaveAddr = NCT5945_SMBus_SlaveAddr;
                uResult uRet = (uResult)RgbCommon.InvkSMBCtrl.SMB_ReceiveByte(SwSlaveAddr, 0x0, ref defVal);
                if (uRet == uResult.U_SUCCESS)
                {
                    bSwExist = true;
                    bSMBReceiveDefVal = defVal;
                }
            }
        }

        /// <summary>
        /// Writes ch unchanged, without ORing in bSMBReceiveDefVal. Exceptions are logged and
        /// return U_INVALID_OPERATION.
        /// </summary>
        public uResult SwitchTo(byte ch)
        {
            uResult uRet;
            byte pDead = 0;
            bool createdNew;
            Mutex mutex = null;

            if (bSwExist == false) return uResult.U_INVALID_OPERATION;
            try
            {
                mutex = new Mutex(true, NCT5945MutexName, out createdNew);
                if (!createdNew)
                    mutex.WaitOne();
                uRet = (uResult)RgbCommon.InvkSMBCtrl.MCU_Rw(SwSlaveAddr, 0x0, ch, ref pDead, 0, 0);
            }
            catch (Exception e)
            {
                uRet = uResult.U_INVALID_OPERATION;
                LogFile.wrLog("[ex746]: SwitchTo(), " + e.Message);
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }
            return uRet;
        }
    }
}
