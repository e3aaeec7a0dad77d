namespace MB.TORDARA.EZTune.Utilities
{
    using System;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// Starts the system-alert agent GCCMbSensord.exe, which sits beside this library.
    /// </summary>
    public static class MbSensordLauncher
    {
        public static string GetFilePath()
        {
            return Path.Combine(EZTuneWorkspace.GetDirectory(), "GCCMbSensord.exe");
        }

        public static bool Exists()
        {
            return File.Exists(GetFilePath());
        }

        /// <summary>
        /// Starts the agent unless it runs already; false when it cannot be started.
        /// </summary>
        public static bool Run()
        {
            return SensordLauncher.Run(GetFilePath());
        }
    }

    /// <summary>
    /// Starts the graphics-card temperature agent GCCGpuSensord.exe, which sits beside this library.
    /// </summary>
    public static class GpuSensordLauncher
    {
        public static string GetFilePath()
        {
            return Path.Combine(EZTuneWorkspace.GetDirectory(), "GCCGpuSensord.exe");
        }

        public static bool Exists()
        {
            return File.Exists(GetFilePath());
        }

        /// <summary>
        /// Starts the agent unless it runs already; false when it cannot be started.
        /// </summary>
        public static bool Run()
        {
            return SensordLauncher.Run(GetFilePath());
        }
    }

    static class SensordLauncher
    {
        public static bool Run(string filePath)
        {
            try
            {
                if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(filePath)).Length > 0)
                {
                    return true;
                }
                return Process.Start(new ProcessStartInfo(filePath) { WorkingDirectory = Path.GetDirectoryName(filePath) }) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
