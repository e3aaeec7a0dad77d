/*
 * Registers a window to receive WM_DEVICECHANGE messages for one device interface class, either
 * USB devices or monitors, by passing a filled interface filter to RegisterDeviceNotification. The
 * window's message handler can then compare the message and its wParam with the public arrival and
 * removal constants. The returned handle is kept in one static field, which
 * UnregisterUsbDeviceNotification releases.
 */
using System;
using System.Runtime.InteropServices;

namespace GCC
{
    public static class UsbNotification
    {
        private static readonly Guid GuidDevinterfaceUSBDevice = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED"); // USB devices
        private static readonly Guid GuidDeviceInterfaceMonitorDevice = new Guid("E6F07B5F-EE97-4a90-B076-33F57BF4EAA7"); // monitor devices
        public const int DbtDevicearrival = 0x8000; // system detected a new device
        public const int DbtDeviceremovecomplete = 0x8004; // device is gone
        public const int WmDevicechange = 0x0219; // device change event
        /// <summary>
        /// Device type for an interface-class filter, which tells Windows to match on ClassGuid.
        /// </summary>
        private const int DbtDevtypDeviceinterface = 5;
        /// <summary>
        /// Holds the handle from whichever Register method ran last; that is the handle
        /// unregistering releases.
        /// </summary>
        private static IntPtr notificationHandle;

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr RegisterDeviceNotification(IntPtr recipient, IntPtr notificationFilter, int flags);

        [DllImport("user32.dll")]
        private static extern bool UnregisterDeviceNotification(IntPtr handle);

        /// <summary>
        /// Mirrors the native device-interface broadcast header; Name stands for the start of the
        /// variable-length name and is left 0 in a filter.
        /// </summary>
        private struct DevBroadcastDeviceinterface
        {
            internal int Size;
            internal int DeviceType;
            internal int Reserved;
            internal Guid ClassGuid;
            internal short Name;
        }

        /// <summary>
        /// Size must equal the marshalled size of the structure, so it is set after the initializer
        /// and before the copy into unmanaged memory; a flags value of 0 means the recipient is a
        /// window handle.
        /// </summary>
        public static void RegisterUsbDeviceNotification(IntPtr windowHandle)
        {
            var devBroadcastDeviceinterface = new DevBroadcastDeviceinterface
            {
                DeviceType = DbtDevtypDeviceinterface,
                Reserved = 0,
                ClassGuid = GuidDevinterfaceUSBDevice,
                Name = 0
            };

            devBroadcastDeviceinterface.Size = Marshal.SizeOf(devBroadcastDeviceinterface);

            IntPtr devBroadcastDeviceInterfaceBuffer = Marshal.AllocHGlobal(devBroadcastDeviceinterface.Size);
            Marshal.StructureToPtr(devBroadcastDeviceinterface, devBroadcastDeviceInterfaceBuffer, true);

            notificationHandle = RegisterDeviceNotification(windowHandle, devBroadcastDeviceInterfaceBuffer, 0);
        }

        /// <summary>
        /// Same steps as the USB registration, but filtered to the monitor interface class.
        /// </summary>
        public static void RegisterMonitorDeviceNotification(IntPtr windowHandle)
        {
            var devBroadcastDeviceinterface = new DevBroadcastDeviceinterface
            {
                DeviceType = DbtDevtypDeviceinterface,
                Reserved = 0,
                ClassGuid = GuidDeviceInterfaceMonitorDevice,
                Name = 0
            };

            devBroadcastDeviceinterface.Size = Marshal.SizeOf(devBroadcastDeviceinterface);

            IntPtr devBroadcastDeviceInterfaceBuffer = Marshal.AllocHGlobal(devBroadcastDeviceinterface.Size);
            Marshal.StructureToPtr(devBroadcastDeviceinterface, devBroadcastDeviceInterfaceBuffer, true);

            notificationHandle = RegisterDeviceNotification(windowHandle, devBroadcastDeviceInterfaceBuffer, 0);
        }

        public static void UnregisterUsbDeviceNotification()
        {
            UnregisterDeviceNotification(notificationHandle);
        }
    }
}
