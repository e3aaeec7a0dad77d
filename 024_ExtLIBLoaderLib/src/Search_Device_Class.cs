/*
 * Lists the devices attached to this machine through SetupAPI and keeps each one's first hardware
 * ID and setup class, skipping devices that report no hardware ID. Search_All_Devices opens one
 * device information set, walks it by index, and reads two registry properties per device through
 * Get_Property. It then frees the set and only afterwards swaps the finished list into
 * Devices_List.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ExtLIB_Loader_Lib
{
    /// <summary>One present device: its first (most specific) hardware ID and its setup class.</summary>
    public class System_Device_Class
    {
        public string HARDWAREID { get; set; } = "";
        public string CLASS { get; set; } = "";
    }

    /// <summary>The present devices of this machine, read through SetupAPI.</summary>
    public class Search_Device_Class
    {
        /// <summary>
        /// DIGCF_PRESENT and DIGCF_ALLCLASSES are ORed together when the set is opened, so the set
        /// spans every setup class but holds only the devices attached now.
        /// </summary>
        private const uint DIGCF_PRESENT = 0x2;
        private const uint DIGCF_ALLCLASSES = 0x4;
        private const uint SPDRP_HARDWAREID = 0x1;
        private const uint SPDRP_CLASS = 0x7;

        /// <summary>
        /// Sequential layout keeps the fields in the order SetupAPI reads them. The marshalled
        /// size, which cbSize must carry, changes with the 4- or 8-byte IntPtr of the process.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SP_DEVINFO_DATA
        {
            public uint cbSize;
            public Guid ClassGuid;
            public uint DevInst;
            public IntPtr Reserved;
        }

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr SetupDiGetClassDevs(IntPtr ClassGuid, IntPtr Enumerator, IntPtr hwndParent, uint Flags);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiEnumDeviceInfo(IntPtr DeviceInfoSet, uint MemberIndex, ref SP_DEVINFO_DATA DeviceInfoData);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetupDiGetDeviceRegistryProperty(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, uint Property,
                                                                    out uint PropertyRegDataType, IntPtr PropertyBuffer, uint PropertyBufferSize, out uint RequiredSize);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);

        /// <summary>A new list at each search, so a list kept from before stays as it was.</summary>
        public List<System_Device_Class> Devices_List { get; set; } = new List<System_Device_Class>();

        /// <summary>Lists every present device that has a hardware ID.</summary>
        public void Search_All_Devices()
        {
            List<System_Device_Class> Found_List = new List<System_Device_Class>();
            IntPtr Device_Set = SetupDiGetClassDevs(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, DIGCF_PRESENT | DIGCF_ALLCLASSES);
            // A failed open returns INVALID_HANDLE_VALUE (-1), not zero; the walk is then skipped
            // and Devices_List becomes an empty list.
            if (Device_Set != new IntPtr(-1))
            {
                try
                {
                    SP_DEVINFO_DATA Device_Info = new SP_DEVINFO_DATA();
                    // SetupAPI rejects the struct unless cbSize is set before the first call; the
                    // same struct is then refilled for each index.
                    Device_Info.cbSize = (uint)Marshal.SizeOf(Device_Info);
                    // The loop ends at the first index for which SetupDiEnumDeviceInfo returns
                    // false, which includes stepping past the last device.
                    for (uint i = 0; SetupDiEnumDeviceInfo(Device_Set, i, ref Device_Info); i++)
                    {
                        string Hardware_ID = Get_Property(Device_Set, ref Device_Info, SPDRP_HARDWAREID);
                        // CLASS may still come back as "" when only the class property can't be
                        // read.
                        if (Hardware_ID.Length != 0)
                        {
                            Found_List.Add(new System_Device_Class { HARDWAREID = Hardware_ID, CLASS = Get_Property(Device_Set, ref Device_Info, SPDRP_CLASS) });
                        }
                    }
                }
                finally
                {
                    // The finally frees the set even when a property read throws.
                    SetupDiDestroyDeviceInfoList(Device_Set);
                }
            }
            // Assigned only after the walk, so readers of Devices_List never see a half-filled
            // list.
            Devices_List = Found_List;
        }

        // A multi-string property gives its first string; "" when the device has none.
        private static string Get_Property(IntPtr Device_Set, ref SP_DEVINFO_DATA Device_Info, uint Property)
        {
            const int Buffer_Size = 2048;
            // The unmanaged buffer is handed to SetupAPI and released in the finally on every
            // return path.
            IntPtr Buffer = Marshal.AllocHGlobal(Buffer_Size);
            try
            {
                uint Reg_Type, Required_Size;
                if (!SetupDiGetDeviceRegistryProperty(Device_Set, ref Device_Info, Property, out Reg_Type, Buffer, Buffer_Size, out Required_Size))
                {
                    // Any failure, including a device that lacks the property, yields "", which
                    // Search_All_Devices reads as no hardware ID.
                    return "";
                }
                // PtrToStringAuto stops at the first null character, so of a multi-string such as
                // A\0B\0\0 only A is returned.
                return Marshal.PtrToStringAuto(Buffer) ?? "";
            }
            finally
            {
                Marshal.FreeHGlobal(Buffer);
            }
        }
    }
}
