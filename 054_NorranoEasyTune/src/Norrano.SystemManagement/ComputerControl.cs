namespace Norrano.SystemManagement
{
    using System.Diagnostics;

    /// <summary>
    /// Restarts Windows (shutdown.exe).
    /// </summary>
    public class ComputerControl
    {
        /// <summary>
        /// Restarts now; with <paramref name="bForce"/> running programs are closed without asking.
        /// </summary>
        public void Reboot(bool bForce)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("shutdown.exe", bForce ? "/r /f /t 0" : "/r /t 0")
            {
                CreateNoWindow = true,
                UseShellExecute = false
            };

            Process.Start(startInfo)?.Dispose();
        }
    }
}
