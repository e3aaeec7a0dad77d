namespace Norrano.WinRegistry
{
    using Microsoft.Win32;

    /// <summary>
    /// Reads and writes values of one subkey of a registry hive (64-bit view).
    /// </summary>
    public class RegistryKeyHandle
    {
        private static RegistryKey OpenSubkey(RegistryHive hive, string subkey, bool writable)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
            {
                return baseKey.OpenSubKey(subkey, writable);
            }
        }

        public bool IsSubkeyExist(RegistryHive hive, string subkey)
        {
            using (RegistryKey key = OpenSubkey(hive, subkey, false))
            {
                return key != null;
            }
        }

        public bool IsValueNameExist(RegistryHive hive, string subkey, string valueName)
        {
            using (RegistryKey key = OpenSubkey(hive, subkey, false))
            {
                return key != null && key.GetValue(valueName) != null;
            }
        }

        /// <summary>
        /// Reads a DWORD value; 0 when the subkey or the value is missing.
        /// </summary>
        public void ReadDwordValue(RegistryHive hive, string subkey, string valueName, out uint value)
        {
            using (RegistryKey key = OpenSubkey(hive, subkey, false))
            {
                value = unchecked((uint)(int)(key?.GetValue(valueName, 0) ?? 0));
            }
        }

        /// <summary>
        /// Writes a DWORD value into an existing subkey.
        /// </summary>
        public void WriteDwordValue(RegistryHive hive, string subkey, string valueName, uint value)
        {
            using (RegistryKey key = OpenSubkey(hive, subkey, true))
            {
                key.SetValue(valueName, unchecked((int)value), RegistryValueKind.DWord);
            }
        }
    }
}
