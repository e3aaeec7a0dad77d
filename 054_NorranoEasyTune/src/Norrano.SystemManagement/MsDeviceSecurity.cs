namespace Norrano.SystemManagement
{
    using Microsoft.Win32;

    /// <summary>
    /// The Windows Security setting Core Isolation (memory integrity, HVCI), kept in the registry.
    /// </summary>
    public class MsDeviceSecurity
    {
        private const string TXT_KEY_PATH = @"SYSTEM\CurrentControlSet\Control\DeviceGuard\Scenarios\HypervisorEnforcedCodeIntegrity";
        private const string TXT_VALUE_ENABLED = "Enabled";

        public bool IsEnableCoreIsolation()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(TXT_KEY_PATH))
            {
                return key != null && 1 == System.Convert.ToInt32(key.GetValue(TXT_VALUE_ENABLED, 0));
            }
        }

        /// <summary>
        /// Turns memory integrity on or off; Windows applies it at the next start.
        /// </summary>
        public void EnableCoreIsolation(bool bEnable)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(TXT_KEY_PATH))
            {
                key.SetValue(TXT_VALUE_ENABLED, bEnable ? 1 : 0, RegistryValueKind.DWord);
            }
        }
    }
}
