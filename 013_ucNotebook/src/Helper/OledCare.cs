using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using Microsoft.Win32;


namespace ucNotebook.Helper
{
    public class OledCare
    {
        private const int ABM_SETSTATE = 10;

        private const int ABS_AUTOHIDE = 1;

        private const int ABS_ALWAYSONTOP = 2;

        private const int ABM_NEW = 0;
        private const int ABM_REMOVE = 1;
        private const int ABM_GETSTATE = 4;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, IntPtr lpWindowName);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr FindWindowEx(IntPtr parentHandle, IntPtr childAfter, string className, string windowTitle);
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(System.IntPtr hwnd, ref RECT rectangle);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern int EnumWindows(EnumWindowsProc lpEnumFunc, int lParam);

        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
        private struct APPBARDATA
        {
            public int cbSize;

            public IntPtr hwnd;

            public uint uCallbackMessage;

            public uint uEdge;

            public Rectangle rc;

            public int lParam;
        }

        [DllImport("shell32.dll")]
        private static extern int SHAppBarMessage(int msg, ref APPBARDATA pbd);
        public static void SetTaskBarAutoHide(bool val)
        {
            try
            {
                APPBARDATA appBarData = default(APPBARDATA);
                appBarData.cbSize = Marshal.SizeOf(appBarData);
                appBarData.lParam = (val ? ABS_AUTOHIDE : ABS_ALWAYSONTOP);
                SHAppBarMessage(ABM_SETSTATE, ref appBarData);
            }
            catch
            {
            }
        }
        public static void SetTaskBarAutoHideNew(bool val)
        {
            //TaskbarAutoHide
            try
            {
                string ifHide = val ? "3" : "2";
                // Use PowerShell to toggle the taskbar auto-hide property

                string powerShellCommand =
                    $"-command \"&{{$p='HKCU:SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\StuckRects3';" +
                    $"$v=(Get-ItemProperty -Path $p).Settings;" +
                    $"$v[8]={ifHide};" +
                    $"&Set-ItemProperty -Path $p -Name Settings -Value $v;" +
                    $"&Stop-Process -f -ProcessName explorer}}\"";

                InvisibleProcess("powershell", powerShellCommand);
            }
            catch
            {
            }
        }
        public static bool GetTaskBarAutoHide()
        {
            bool val = true;
            try
            {
                APPBARDATA appBarData = default(APPBARDATA);
                appBarData.cbSize = Marshal.SizeOf(appBarData);
                appBarData.hwnd = FindWindow("Shell_traywnd", IntPtr.Zero);
                val = (SHAppBarMessage(ABM_GETSTATE, ref appBarData) == ABS_AUTOHIDE);
            }
            catch
            {
            }
            return val;
        }
        public static void SetDarkMode(bool val)
        {
            try
            {
                InvisibleProcess("taskkill", "/f /im explorer.exe");

                int status = (val ? 0 : 1);
                RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize", true);
                if (registryKey != null)
                {
                    registryKey.SetValue("AppsUseLightTheme", status, RegistryValueKind.DWord);
                    registryKey.SetValue("SystemUsesLightTheme", status, RegistryValueKind.DWord);
                    registryKey.Close();
                }

                InvisibleProcess(Environment.GetEnvironmentVariable("WINDIR") + "\\" + "explorer.exe",null);
            }
            catch
            {
            }

          
        }
        private static void InvisibleProcess(string name, string argu)
        {
            try
            {
                Process process = new Process
                {
                    StartInfo = { 
                        UseShellExecute = false,
                        RedirectStandardOutput = true, 
                        CreateNoWindow = true, 
                        WindowStyle = ProcessWindowStyle.Hidden, 
                        FileName = name, 
                        Arguments = argu }                    
                };
                process.Start();                
                process.WaitForExit();
            }
            catch
            {
            }
        }
        public static bool GetDarkMode()
        {
            bool dark = false;
            try
            {
                try
                {
                    RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize", true);
                    if (registryKey != null)
                    {
                        bool appsLight = false;
                        object value = registryKey.GetValue("AppsUseLightTheme");
                        if (value != null)
                        {
                            appsLight = (Convert.ToInt32(value) != 0);
                        }
                        bool systemLight = false;
                        object value2 = registryKey.GetValue("SystemUsesLightTheme");
                        if (value2 != null)
                        {
                            systemLight = (Convert.ToInt32(value2) != 0);
                        }
                        registryKey.Close();
                        if (!appsLight && !systemLight)
                        {
                            dark = true;
                        }
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
            return dark;
        }

        public static void SetTaskBarTransparency(bool val)
        {
            try
            {
                int value = (val ? 1 : 0);
                RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize", true);
                if (registryKey != null)
                {
                    registryKey.SetValue("EnableTransparency", value, RegistryValueKind.DWord);
                    registryKey.Close();
                }
            }
            catch
            {
            }
        }

        public static bool GetTaskBarTransparency()
        {
            bool enabled = false;
            try
            {
                try
                {
                    RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize", true);
                    if (registryKey != null)
                    {
                        object value = registryKey.GetValue("EnableTransparency");
                        if (value != null)
                        {
                            enabled = (Convert.ToInt32(value) != 0);
                        }
                        registryKey.Close();
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
            return enabled;
        }

        public static void SetListViewLocation(int left, int top)
        {
            try
            {
                IntPtr hwndIcon = FindWindow("Progman", IntPtr.Zero);
                hwndIcon = FindWindowEx(hwndIcon, IntPtr.Zero, "SHELLDLL_DefView", null);           
                hwndIcon = FindWindowEx(hwndIcon, IntPtr.Zero, "SysListView32", "FolderView");

                if (hwndIcon == IntPtr.Zero)
                {// Detect other preview windows loaded Wallpaper Engine:  SHELLDLL_DefView
                    EnumWindows(new EnumWindowsProc((IntPtr hWnd, IntPtr lparam) =>
                    {
                        var hNextWin = FindWindowEx(hWnd, IntPtr.Zero, "SHELLDLL_DefView", null);
                        if (hNextWin != IntPtr.Zero)
                        {
                            hwndIcon = hNextWin;
                            hwndIcon = FindWindowEx(hwndIcon, IntPtr.Zero, "SysListView32", "FolderView");
                            return false;
                        }

                        return true;
                    }), 0);
                }

                RECT Rct = new RECT();

                GetWindowRect(hwndIcon, ref Rct);

                MoveWindow(hwndIcon, left, top, Math.Abs(Rct.Left - Rct.Right), Math.Abs(Rct.Bottom - Rct.Top), true);
                Loggin.Save_to_Log("[NB]Pixelshift", "Do");
            }
            catch
            {

            }
        }
    }
}
