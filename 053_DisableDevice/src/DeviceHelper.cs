using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace DisableDevice
{
    /// <summary>
    /// Switches one present device, named by its setup class and instance id, through SetupAPI's
    /// DIF_PROPERTYCHANGE. Needs administrator rights; a failed change throws Win32Exception.
    /// </summary>
    public static class DeviceHelper
    {
        const uint DIGCF_PRESENT = 0x2;
        const int DIF_PROPERTYCHANGE = 0x12;
        const int DICS_ENABLE = 1, DICS_DISABLE = 2, DICS_START = 4, DICS_STOP = 5;
        const int DICS_FLAG_GLOBAL = 1, DICS_FLAG_CONFIGSPECIFIC = 2;
        static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        [StructLayout(LayoutKind.Sequential)]
        struct SP_DEVINFO_DATA
        {
            public int cbSize;
            public Guid ClassGuid;
            public int DevInst;
            public IntPtr Reserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        struct SP_PROPCHANGE_PARAMS
        {
            public int HeaderSize;
            public int InstallFunction;
            public int StateChange;
            public int Scope;
            public int HwProfile;
        }

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern IntPtr SetupDiGetClassDevs(ref Guid classGuid, IntPtr enumerator, IntPtr hwndParent, uint flags);

        [DllImport("setupapi.dll", SetLastError = true)]
        static extern bool SetupDiEnumDeviceInfo(IntPtr deviceInfoSet, int memberIndex, ref SP_DEVINFO_DATA deviceInfoData);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool SetupDiGetDeviceInstanceId(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData, StringBuilder id, int size, out int requiredSize);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool SetupDiSetClassInstallParams(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData, ref SP_PROPCHANGE_PARAMS classInstallParams, int size);

        [DllImport("setupapi.dll", SetLastError = true)]
        static extern bool SetupDiCallClassInstaller(int installFunction, IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData);

        [DllImport("setupapi.dll", SetLastError = true)]
        static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);

        /// <summary>Enables (true) or disables (false) the device in every hardware profile.</summary>
        public static void SetDeviceEnabled(Guid classGuid, string instanceId, bool enable)
        {
            ChangeState(classGuid, instanceId, enable ? DICS_ENABLE : DICS_DISABLE, DICS_FLAG_GLOBAL);
        }

        /// <summary>Stops (true) or starts again (false) the device in the current hardware profile only.</summary>
        public static void SetDeviceEnabledStop(Guid classGuid, string instanceId, bool stop)
        {
            ChangeState(classGuid, instanceId, stop ? DICS_STOP : DICS_START, DICS_FLAG_CONFIGSPECIFIC);
        }

        static void ChangeState(Guid classGuid, string instanceId, int stateChange, int scope)
        {
            if (classGuid == Guid.Empty)
                throw new ArgumentException("A device setup class is needed.", nameof(classGuid));
            if (string.IsNullOrEmpty(instanceId))
                throw new ArgumentNullException(nameof(instanceId));

            IntPtr set = SetupDiGetClassDevs(ref classGuid, IntPtr.Zero, IntPtr.Zero, DIGCF_PRESENT);
            if (set == INVALID_HANDLE_VALUE)
                throw new Win32Exception();
            try
            {
                var data = new SP_DEVINFO_DATA { cbSize = Marshal.SizeOf(typeof(SP_DEVINFO_DATA)) };
                for (int i = 0; SetupDiEnumDeviceInfo(set, i, ref data); i++)
                {
                    var id = new StringBuilder(512);
                    if (!SetupDiGetDeviceInstanceId(set, ref data, id, id.Capacity, out _)
                        || !string.Equals(id.ToString(), instanceId, StringComparison.OrdinalIgnoreCase))
                        continue;

                    var change = new SP_PROPCHANGE_PARAMS
                    {
                        HeaderSize = 8,
                        InstallFunction = DIF_PROPERTYCHANGE,
                        StateChange = stateChange,
                        Scope = scope,
                        HwProfile = 0
                    };
                    if (!SetupDiSetClassInstallParams(set, ref data, ref change, Marshal.SizeOf(typeof(SP_PROPCHANGE_PARAMS)))
                        || !SetupDiCallClassInstaller(DIF_PROPERTYCHANGE, set, ref data))
                        throw new Win32Exception();
                    return;
                }
                throw new ArgumentException("No present device " + instanceId + " in class " + classGuid.ToString("B") + ".", nameof(instanceId));
            }
            finally
            {
                SetupDiDestroyDeviceInfoList(set);
            }
        }
    }
}
