using Microsoft.Win32;

namespace CoreFrame
{
    public static class Helper
    {
        /// <summary>
        /// Whether this machine has Dolby audio: the Dolby audio driver keeps its settings under
        /// HKLM\SOFTWARE\Dolby. Stores the answer in Component.DolbyAccess.
        /// </summary>
        public static bool DolbyProcess()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Dolby"))
                Component.DolbyAccess = key != null;
            return Component.DolbyAccess;
        }
    }
}
