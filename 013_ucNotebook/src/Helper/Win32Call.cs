using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace ucNotebook.Helper
{
    /// <summary>
    /// user32 and kernel32 calls of the pages: raw input, the low-level keyboard hook, the HID
    /// device file, locking the workstation and the messages to the on-screen display window
    /// ("GBOSD").
    /// </summary>
    public static class Win32Call
    {
        public const int WH_KEYBOARD_LL = 13;

        public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        public enum RawInputDeviceInformationCommand : uint
        {
            RIDI_PREPARSEDDATA = 0x20000005,
            RIDI_DEVICENAME = 0x20000007,
            RIDI_DEVICEINFO = 0x2000000B
        }

        [DllImport("user32.dll")]
        public static extern int GetRawInputData(IntPtr hRawInput, Win32Hid.DataCommand uiCommand, IntPtr pData, ref int pcbSize, int cbSizeHeader);

        [DllImport("user32.dll")]
        public static extern int GetRawInputData(IntPtr hRawInput, Win32Hid.DataCommand uiCommand, out Win32Hid.RAWINPUT1 pData, ref int pcbSize, int cbSizeHeader);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern uint GetRawInputDeviceInfo(IntPtr hDevice, RawInputDeviceInformationCommand uiCommand, IntPtr pData, ref uint pcbSize);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool RegisterRawInputDevices(Win32Hid.RawInputDevice[] pRawInputDevices, uint uiNumDevices, uint cbSize);

        [DllImport("user32.dll")]
        public static extern bool LockWorkStation();

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr GetModuleHandle(string lpModuleName);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        /// <summary>
        /// Posts the message to the on-screen display window when it is open.
        /// </summary>
        public static void SendMsgToOSDWnd(uint msg, uint wParam, uint lParam)
        {
            IntPtr osd = FindWindow(null, "GBOSD");
            if (osd != IntPtr.Zero)
            {
                PostMessage(osd, msg, wParam, lParam);
            }
        }
    }
}
