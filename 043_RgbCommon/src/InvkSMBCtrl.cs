using System.Runtime.InteropServices;

namespace RgbCommon
{
    /// <summary>
    /// SMBus and I2C access of the LED controllers through the SMBus driver library. Every call
    /// returns 0 on success and 0x10DD (ERROR_INVALID_OPERATION) when the device does not answer.
    /// The SMBus calls take the 8-bit slave address; the "2" calls go through the second host
    /// controller. Read/write flags: I2C_* 1 = write, 0 = read; MCU_Rw/IT8295_Block_RW 0 = write,
    /// 1 = read; SMB_Word_RW 1 = read, 0 = write.
    /// </summary>
    public static class InvkSMBCtrl
    {
        const string Dll = "SMBusCtrl.dll";

        /// <summary>1 when the I2C host controller is there, else 0.</summary>
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int I2C_Ready();

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint I2C_Byte_RW(int channel, byte slaveAddr, byte cmd, byte wData, ref byte rData, byte bWrite);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint I2C_Word_RW(int channel, byte slaveAddr, byte cmd, ushort wData, ref ushort rData, byte bWrite);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint I2C_Block_RW(int channel, byte slaveAddr, byte cmd, ref byte length, [In, Out] byte[] buffer, int bWrite);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint MCU_Rw(byte slaveAddr, byte cmd, byte wData, ref byte rData, int bRead, int reserved);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint MCU_Rw2(byte slaveAddr, byte cmd, byte wData, ref byte rData, int bRead, int reserved);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SMB_Word_RW(byte slaveAddr, byte cmd, int bRead, ushort wData, ref ushort rData);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SMB_Word_RW2(byte slaveAddr, byte cmd, int bRead, ushort wData, ref ushort rData);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint IT8295_Block_RW(byte slaveAddr, byte cmd, ref byte length, [In, Out] byte[] buffer, int bRead, int reserved);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint IT8295_Block_RW2(byte slaveAddr, byte cmd, ref byte length, [In, Out] byte[] buffer, int bRead, int reserved);

        /// <summary>SMBus receive byte: the byte the device holds at cmd (a switch answers its channel).</summary>
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint SMB_ReceiveByte(byte slaveAddr, byte cmd, ref byte rData);
    }
}
