/*
 * Reads the vendor dword of the LPC controller through PCI configuration mechanism one, which uses
 * the 0xCF8 address port and the 0xCFC data port, via two port-I/O exports of a native library.
 * ReadDeviceVendorID picks the bus, device and function for the CPU vendor and checks that the
 * function's class code is an ISA bridge. Only after that check does it read offset 0x00. Every
 * failure along the way, including an exception from the native calls, ends with an output of 0.
 */
using System;
using System.Runtime.InteropServices;

using Norrano.Processor;

namespace MB.TORDARA.EZTune
{
    //PCI card.
    class EZTunePciDevices
    {
        #region Attribute
        // Constant of class code.
        const uint VAL_CLASSCODE_ISA_BRIDGE = 0x060100;

        // To send NB PCI data to flag port.
        [DllImport("YccDrvv3.dll", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void gb_outpd(uint Port, uint DataValue);

        // To read NB PCI data from data port.
        [DllImport("YccDrvv3.dll", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern uint gb_inpd(uint Port);
        #endregion

        #region Method
        // pciDeviceVendorID: this value is in low-endian format. ex: 0x1002 = 0x0210
        public void ReadDeviceVendorID(EZTunePciDeviceTypes pciDeviceSelection, out uint pciDeviceVendorID)
        {
            ProcessorVendors cpuVendor = default(ProcessorVendors);
            uint cupProductID = 0;

            uint targetBusNumber = 0;
            uint targetDeviceNumber = 0;
            uint targetFunctionNumber = 0;
            uint classCode = 0;

            pciDeviceVendorID = 0;

            if (pciDeviceSelection == EZTunePciDeviceTypes.None)
            {
                return;
            }

            // Only LPCController is handled; None and every other selection return 0.
            if (pciDeviceSelection == EZTunePciDeviceTypes.LPCController)
            {
                ProcessorInterpretor.GetManuature(out cpuVendor, out cupProductID);
                if (RetrieveLPCControllerFunctionAddress(cpuVendor, out targetBusNumber, out targetDeviceNumber, out targetFunctionNumber) == false)
                {
                    return;
                }

                ReadClassCode(targetBusNumber, targetDeviceNumber, targetFunctionNumber, out classCode);
                if (classCode != VAL_CLASSCODE_ISA_BRIDGE)
                {
                    return;
                }

                // Returns the whole dword at offset 0x00. Under the PCI layout it holds the vendor
                // ID in the low 16 bits and the device ID in the high 16.
                ReadRawValue(targetBusNumber, targetDeviceNumber, targetFunctionNumber, 0x00, out pciDeviceVendorID);
            }
        }
        #endregion

        #region Private method
        /// <summary>
        /// Any vendor other than Intel or AMD returns false, with all outputs left at 0.
        /// </summary>
        private bool RetrieveLPCControllerFunctionAddress(ProcessorVendors cpuVendor, out uint busNumber, out uint deviceNumber, out uint functionNumber)
        {
            bool result = true;

            busNumber = 0;
            deviceNumber = 0;
            functionNumber = 0;

            switch (cpuVendor)
            {
                case ProcessorVendors.Intel:
                    busNumber = 0;
                    deviceNumber = 31;
                    functionNumber = 0;
                    break;
                case ProcessorVendors.AMD:
                    busNumber = 0;
                    deviceNumber = 20;
                    functionNumber = 3;
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        private void ReadClassCode(uint busNumber, uint deviceNumber, uint functionNumber, out uint pClassCode)
        {
            uint vendorID = 0;
            pClassCode = 0;

            ReadRawValue(busNumber, deviceNumber, functionNumber, 0x08, out vendorID);
            if (vendorID <= 0)
            {
                return;
            }

            // Offset 0x08 holds the revision ID in bits 7:0 and the class code in bits 31:8, so
            // shifting right by 8 keeps the class code. For example, 0x06010012 gives 0x060100,
            // the ISA bridge value.
            pClassCode = (vendorID >> 8);
        }

        private void ReadRawValue(uint busNumber, uint deviceNumber, uint functionNumber, uint rawValueOffset, out uint pRawValue)
        {
            uint command = 0;
            uint bus = 0;
            uint device = 0;
            uint function = 0;
            uint index = 0;

            // Bit 31 is the enable bit, which makes the data port return configuration space.
            uint cfgCommand = 0x80000000;
            uint pciValue = 0;

            pRawValue = 0;

            try
            {
                bus = busNumber;
                device = deviceNumber;
                function = functionNumber;
                index = rawValueOffset;
                command = cfgCommand;

                // cfgCommand(31) | (used)r(23:16) | device(15:11) | function(10:8) | index r(7:0)
                command |= bus << 16 | device << 11 | function << 8 | index;

                //device port 0CF8(3320)
                EZTunePciDevices.gb_outpd(0xCF8, command);
                // The data port returns the register selected by the preceding 0xCF8 write, so the
                // two calls must stay in this order with no other port access between them. For
                // example, bus 0, device 31, function 0, offset 0x08 gives 0x8000F808. No field is
                // masked, so device must be below 32, function below 8 and offset below 256.
                pciValue = EZTunePciDevices.gb_inpd(0xCFC);
                // A zero read leaves the output at 0.
                if (pciValue <= 0x0000)
                {
                    return;
                }

                pRawValue = pciValue;
            }
            catch (Exception)
            {
                pRawValue = 0;
            }
        }
        #endregion
    }
}
