/*
 * Provides the GSA1_ACPIMethod accessor that FwUpdate uses for memory reads, SMBus block reads and
 * the BIOS ID string. The constructor looks up the WMI instance and the capability once. The
 * public methods wrap private WMI calls and turn any exception into a false return, leaving their
 * out values at 0 or empty. The private helpers follow the base pattern: skip when the instance or
 * method name is blank, build the object path, invoke, then convert the out-parameter.
 */
using System;
using System.Linq;
using System.Management;


namespace Norrano.WmiAcpi.MCU
{
    /// <summary>
    /// Parameter set for the MEMRead64Bits method: address, start and width are passed unchanged as
    /// its addr, start and width inputs.
    /// </summary>
    public class MemoryAddress
    {
        public MemoryAddress(ulong newAddress, ushort newStart, ushort newWidth)
        {
            this.Address = newAddress;
            this.Start = newStart;
            this.Width = newWidth;
        }
        public UInt64 Address { get; set; }
        public UInt16 Start { get; set; }
        public UInt16 Width { get; set; }
    }

    /// <summary>
    /// IsSupported here gates only the base update helpers; the read methods below do not check it.
    /// </summary>
    public class McuFwUpdateGAS1 : GAS1AcpiMethodBase
    {
        #region Constant Definition

        protected const uint VAL_CAPABILITY_MASK = 0x00010000;

        #endregion

        #region Constructors

        /// <summary>
        /// Order matters: the capability call needs InstanceName, so it is stored before
        /// RetrieveCapability runs. A capability of 0, including one from a failed call, leaves
        /// IsSupported false.
        /// </summary>
        public McuFwUpdateGAS1()
        {
            uint _capability = 0;
            bool _active = false;
            string _instanceName = String.Empty;

            this.RetrieveInstanceName(out _active, out _instanceName);
            this.InstanceName = _instanceName;

            base.RetrieveCapability(out _capability);
            this.Capability = _capability;
            this.IsSupported = ((_capability == 0) ? false : true);
        }

        #endregion

        #region Methods From Windows

        //
        // Read via ACPI BIOS Functions
        // IBAreadEC(offset_data & 0xFFFFFFFF) registry value
        //
        public bool MemReadDword(ulong Address, out uint Data)
        {
            // Returns false only when the WMI call throws; a successful read of 0 still returns
            // true with Data 0. The 64-bit result is cut to its low 32 bits.
            bool ret = true;
            MemoryAddress pGetMemoryAddress;
            ulong pGetResultData = 0 ;

            Data = 0;

            try
            {
                pGetMemoryAddress = new MemoryAddress(Address, 0, 32);
                this.RetrieveDataFromMemory("MEMRead64Bits", pGetMemoryAddress, out pGetResultData);
            }
            catch
            {
                ret = false;
            }

            if (pGetResultData > 0)
            {
                Data = (uint)pGetResultData;
            }

            return ret;
        }

        //
        // Read via ACPI BIOS Functions
        // IBAreadEC(offset_data & 0xFFFF) registry value
        //
        public bool MemReadWord(ulong Address, out UInt16 Data)
        {
            // Keeps the low 16 bits of the result, so 0x12345678 gives 0x5678. The return rule is
            // the same as MemReadDword's.
            bool ret = true;
            MemoryAddress pGetMemoryAddress;
            ulong pGetResultData = 0;
            Data = 0;

            try
            {
                pGetMemoryAddress = new MemoryAddress(Address, 0, 16);
                this.RetrieveDataFromMemory("MEMRead64Bits", pGetMemoryAddress, out pGetResultData);
            }
            catch
            {
                ret = false;
            }

            if (pGetResultData > 0)
            {
                Data = (UInt16)pGetResultData;
            }

            return ret;
        }

        //
        // Read via ACPI BIOS Functions
        // IBAreadEC(ofsset_data & 0x 00000000000000FF) registry value
        //
        public bool MemReadByte(ulong Address, out byte Data)
        {
            // Masks the result to its low byte, so 0x12345678 gives 0x78.
            bool ret = true;
            MemoryAddress pGetMemoryAddress;
            ulong pGetResultData = 0;
            Data = 0;

            try
            {
                pGetMemoryAddress = new MemoryAddress(Address, 0, 32);
                this.RetrieveDataFromMemory("MEMRead64Bits", pGetMemoryAddress, out pGetResultData);
            }
            catch
            {
                ret = false;
            }

            if (pGetResultData > 0)
            {
                Data = (byte)(pGetResultData & 0xFF);
            }

            return ret;
        }

        /// <summary>
        /// Returns false when the WMI call throws or the first four returned bytes form 0. Data and
        /// version are set only on success, with version being the dotted form of those bytes.
        /// </summary>
        public bool SMBBlockRead(byte bus, byte addr, byte cmd, out uint Data, out string version)
        {
            bool ret = true;
            uint pResultData_SMB = 0;
            string pResultData_ver = string.Empty;

            Data = pResultData_SMB;
            version = pResultData_ver;
            Data = 0;

            try
            {
                this.SMBBlockRead_WMI("SMBBlockRead", bus, addr, cmd, out pResultData_SMB, out pResultData_ver);
            }
            catch
            {
                ret = false;
            }

            // A zero result also counts as failure; SMBBlockRead_WMI leaves the version empty in
            // that case.
            if (pResultData_SMB == 0)
            {
                ret = false;
            }
            else
            {
                Data = pResultData_SMB;
                version = pResultData_ver;
            }
            return ret;
        }

        /// <summary>
        /// Returns false when the call throws or returns an empty string. A non-empty string is
        /// passed through untruncated.
        /// </summary>
        public bool WmiGetBiosId(out string BiosId)
        {
            bool ret = true;
            string pResultData = string.Empty;
            BiosId = pResultData;

            try
            {
                this.GsaGetFWTagString_WMI("GsaGetFWTagString", out pResultData);
            }
            catch
            {
                ret = false;
            }

            if(pResultData == string.Empty)
            {
                ret = false;
            }
            else
            {
                BiosId = pResultData;
            }
            return ret;
        }

        /// <summary>
        /// Invokes the memory method with addr, start and width inputs and converts its "data"
        /// out-parameter to 64 bits; a null data gives 0.
        /// </summary>
        private void RetrieveDataFromMemory(string methodName, MemoryAddress targetMemoryOffset, out UInt64 pResultData)
        {
            pResultData = 0;
            //
            // Check instance name is valid
            //
            if (String.IsNullOrEmpty(this.InstanceName) | String.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }
            //
            // Check methodName related function name is valid
            //
            if (String.IsNullOrEmpty(methodName) | String.IsNullOrWhiteSpace(methodName))
            {
                return;
            }

            ManagementBaseObject inParams, outParams;
            string objectPath;

            //
            // Reference from WMI content function: GsaSetRGBLedD0 and GsaGetRGBLedD0
            //
            objectPath = String.Format("{0}.InstanceName='{1}'", ManagementPath, this.InstanceName);

            try
            {
                ManagementObject mo = new ManagementObject(WmiNamespace, objectPath, null);
                //
                // Obtain in-parameters for the method
                //
                inParams = mo.GetMethodParameters(methodName);
                //
                // Add the input parameters.
                //
                inParams["addr"] = targetMemoryOffset.Address;
                inParams["start"] = targetMemoryOffset.Start;
                inParams["width"] = targetMemoryOffset.Width;
                //
                // Execute the method and obtain the return values
                //
                outParams = mo.InvokeMethod(methodName, inParams, null);

                pResultData = Convert.ToUInt64(outParams["data"]);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void SMBBlockRead_WMI(string methodName, byte bBus, byte bAddr, byte bCmd, out uint pResultData, out string Version)
        {
            pResultData = 0;

            ManagementBaseObject inParams, outParams;
            string objectPath;

            string pResult = string.Empty;
            string pValue = string.Empty;
            // The out values are set before the guards, so an early return leaves 0 and an empty
            // version.
            Version = pResult;
            //
            // Check instance name is valid
            //
            if (String.IsNullOrEmpty(this.InstanceName) | String.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }
            //
            // Check methodName related function name is valid
            //
            if (String.IsNullOrEmpty(methodName) | String.IsNullOrWhiteSpace(methodName))
            {
                return;
            }
            //
            // Reference from WMI content function: GsaSetRGBLedD0 and GsaGetRGBLedD0
            //
            objectPath = String.Format("{0}.InstanceName='{1}'", ManagementPath, this.InstanceName);

            try
            {
                ManagementObject mo = new ManagementObject(WmiNamespace, objectPath, null);
                //
                // Obtain in-parameters for the method
                //
                inParams = mo.GetMethodParameters(methodName);
                //
                // Add the input parameters.
                //
                inParams["addr"] = bAddr;
                inParams["bus"] = bBus;
                inParams["cmd"] = bCmd;
                //
                // Execute the method and obtain the return values
                //
                outParams = mo.InvokeMethod(methodName, inParams, null);

                ManagementBaseObject o = ((ManagementBaseObject)(outParams["ret"]));
                byte[] value = (byte[])o.GetPropertyValue("Bytes");
                pResultData = BitConverter.ToUInt32(value, 0);
                if (pResultData > 0)
                {
                    byte str = value[0];
                    for (ushort i = 0; i < 4; i++)
                    {
                        str = (byte)(value[i]);
                        pValue = str.ToString();

                        if (i < 3)
                        {
                            pResult += (pValue + '.');
                        }
                        else
                        {
                            pResult += (pValue);
                        }
                    }
                    Version = pResult;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Invokes the tag-string method with its default input parameters and returns Value as
        /// text. A null Value gives an empty string, which WmiGetBiosId treats as failure.
        /// </summary>
        private void GsaGetFWTagString_WMI(string methodName, out string pResultData)
        {
            pResultData = string.Empty;
            //
            // Check instance name is valid
            //
            if (String.IsNullOrEmpty(this.InstanceName) | String.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }
            //
            // Check methodName related function name is valid
            //
            if (String.IsNullOrEmpty(methodName) | String.IsNullOrWhiteSpace(methodName))
            {
                return;
            }

            ManagementBaseObject inParams, outParams;
            string objectPath;

            //
            // Reference from WMI content function: GsaSetRGBLedD0 and GsaGetRGBLedD0
            //
            objectPath = String.Format("{0}.InstanceName='{1}'", ManagementPath, this.InstanceName);

            try
            {
                ManagementObject mo = new ManagementObject(WmiNamespace, objectPath, null);

                inParams = mo.GetMethodParameters(methodName);

                outParams = mo.InvokeMethod(methodName, inParams, null);

                pResultData = Convert.ToString(outParams["Value"]);
            }
            catch
            {
                throw;
            }
        }

        #endregion
    }
}
