/*
 * Posts a message to every top-level window of each other running process with the given name,
 * skipping the current process. PostMessage only queues the message and does not wait for it to be
 * handled.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace GCC_Main_COMM_Fun
{
    /// <summary>Posts a message to the top-level windows (shown or hidden) of other processes (user32).</summary>
    public static class Window_Message_Class
    {
        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        public static void Send_to_Process(string Process_Name, int msg, int wParam, int lParam)
        {
            int Self_Id = Process.GetCurrentProcess().Id;
            foreach (Process mProcess in Process.GetProcessesByName(Process_Name))
            {
                if (mProcess.Id == Self_Id)
                    continue;
                // EnumWindows walks all top-level windows once for each matching process, and the
                // callback keeps only windows whose owning process id matches; returning true lets
                // the walk continue.
                EnumWindows((hWnd, Param) =>
                {
                    uint Window_Pid;
                    GetWindowThreadProcessId(hWnd, out Window_Pid);
                    if (Window_Pid == (uint)mProcess.Id)
                        PostMessage(hWnd, msg, new IntPtr(wParam), new IntPtr(lParam));
                    return true;
                }, IntPtr.Zero);
            }
        }
    }
}
