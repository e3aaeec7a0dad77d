/*
 * Holds the device-type codes and the sequential structs that a WM_DEVICECHANGE lParam maps onto;
 * the device-interface form begins with the same three ints as the header.
 */
using System;
using System.Runtime.InteropServices;

namespace GCC_Main_COMM_Fun
{
    /// <summary>Layouts of the WM_DEVICECHANGE broadcasts.</summary>
    public class Usb_Device_Class
    {
        public enum DBT_DEVTYP { DBT_DEVTYP_OEM = 0, DBT_DEVTYP_VOLUME = 2, DBT_DEVTYP_PORT = 3, DBT_DEVTYP_DEVICEINTERFACE = 5, DBT_DEVTYP_HANDLE = 6 }

        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_HDR
        {
            public int dbch_size;
            public int dbch_devicetype;
            public int dbch_reserved;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            /// <summary>
            /// The name is marshalled inline as a fixed buffer of 255 Unicode characters, not as a
            /// pointer.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
            public string dbcc_name;
        }
    }
}
