using Microsoft.Win32;

namespace ucNotebook.Helper
{
    /// <summary>
    /// Reads and writes values under HKEY_CURRENT_USER, the same hive RegiRdWt uses, so a value
    /// written by one is read by the other. A missing key or value reads as null; a write creates
    /// the key.
    /// </summary>
    public class CReg
    {
        public object BlueRead(string keyPath, string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
            {
                return key?.GetValue(name);
            }
        }

        public void BlueWrite(string keyPath, string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
            {
                key.SetValue(name, value);
            }
        }
    }
}
