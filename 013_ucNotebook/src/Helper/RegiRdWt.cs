/*
 * Wraps HKEY_CURRENT_USER values in static helpers that each open the given subkey, perform one
 * read, write or delete, and close it again, so no key handle is shared between calls. The readers
 * differ on a missing value: KeyValue gives null and gKeyI gives 0. gKeyStringNull and
 * gKeyStringCheck create the value from the supplied default and return that default.
 */
using Microsoft.Win32;

namespace ucNotebook.Helper
{
    /// <summary>
    /// All members work under HKEY_CURRENT_USER and open the subkey writable. OpenSubKey returns
    /// null when the subkey is missing, which makes KeyExist return false and the other readers
    /// throw NullReferenceException. wKey and Del_Key swallow that failure instead.
    /// </summary>
    public class RegiRdWt
    {
        //检查是否存在Key
        public static bool KeyExist(string KeyPath, string KeyName)
        {
            bool exist = false;
            RegistryKey read = Registry.CurrentUser.OpenSubKey(@KeyPath, true);
            if (read == null)
            {
                return false;
            }
            if (read.GetValue(KeyName) == null)
            {
                exist = false;
            }
            else
            {
                exist = true;
            }
            read.Close();
            return exist;
        }

        public static string KeyValue(string KeyPath, string KeyName)
        {
            string value = null;
            RegistryKey read = Registry.CurrentUser.OpenSubKey(@KeyPath, true);
            // ToString turns a DWORD into its decimal text, so a caller that splits on '_' sees a
            // single field.
            if (read.GetValue(KeyName) != null)
            {
                value = read.GetValue(KeyName).ToString();
            }
            read.Close();
            return value;
        }

        //读取Key值存为String，如果注册表中不存在该Key，新建后返回给定NullValue
        public static void gKeyStringNull(string KeyPath, string KeyName, string NullValue, out string rValue)
        {
            string ReValue;
            RegistryKey read = Registry.CurrentUser.OpenSubKey(@KeyPath, true);
            if (read.GetValue(KeyName) == null)
            {
                // SetValue without a kind stores the string as REG_SZ.
                read.SetValue(KeyName, NullValue);
                ReValue = NullValue;
            }
            else
            {
                ReValue = read.GetValue(KeyName).ToString();
            }
            read.Close();

            rValue = ReValue;
        }

        //读取Key值，如果注册表中不存在该Key，以指定类型新建后返回给定NullValue
        public static void gKeyStringCheck(string KeyPath, string KeyName, object NullValue, RegistryValueKind Kind, out object rValue)
        {
            object ReValue;
            RegistryKey read = Registry.CurrentUser.OpenSubKey(@KeyPath, true);
            if (read.GetValue(KeyName) == null)
            {
                read.SetValue(KeyName, NullValue, Kind);
                ReValue = NullValue;
            }
            else
            {
                // The returned object keeps its registry type, e.g. int for a DWORD and string for
                // REG_SZ. When the value already exists, the caller's cast must match what was
                // stored, not the Kind argument.
                ReValue = read.GetValue(KeyName);
            }
            read.Close();
            rValue = ReValue;
        }

        //读取Key值存为Int
        public static int gKeyI(string KeyPath, string KeyName)
        {
            int ReValue = 0;
            RegistryKey read = Registry.CurrentUser.OpenSubKey(@KeyPath, true);
            // Convert.ToInt32(null) is 0, so a missing value reads as 0. A REG_SZ is parsed as
            // decimal, so "1" works but "A" or "1_0_1_1" throws FormatException.
            ReValue = System.Convert.ToInt32(read.GetValue(KeyName));
            read.Close();
            return ReValue;
        }

        //向指定Key&KeyName写入，如果KeyName不存在建立写入，如果KeyValue存在则覆盖
        // Without a kind the value is stored as a DWORD, as the callers that leave it out pass
        // numbers.
        public static void wKey(string KeyPath, string KeyName, object KeyValue, RegistryValueKind KeyKind = RegistryValueKind.DWord)
        {
            try
            {
                RegistryKey write = Registry.CurrentUser.OpenSubKey(@KeyPath, true);
                // Any exception, such as a missing subkey or a value that cannot be stored as
                // KeyKind, is discarded, so the caller cannot tell that a write failed. Close is
                // skipped when SetValue throws.
                write.SetValue(KeyName, KeyValue, KeyKind);
                write.Close();
            }
            catch
            {

            }
        }

        //建立指定名称的Key
        private void createKey(string KeyPath)
        {
            Registry.CurrentUser.CreateSubKey(@KeyPath, true).Close();
        }

        public static void Del_Key(string KeyPath, string KeyName)
        {
            try
            {
                RegistryKey Write = Registry.CurrentUser.OpenSubKey(@KeyPath, true);
                // A missing value is left alone, so DeleteValue is only called for a value that is
                // present.
                if (Write.GetValue(KeyName) != null)
                {
                    Write.DeleteValue(KeyName);
                }
                Write.Close();
            }
            catch
            {
                
            }
        }
    }
}
