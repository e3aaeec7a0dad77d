// Stand-in for the vendor's cloud usage service (CloudMatrix). The consent is the host's
// "DataCollect" setting under HKCU\SOFTWARE\GCC; the query sends nothing and only notes when it
// was asked.
using System;
using Microsoft.Win32;

namespace CrossSolution
{
    public static class CloudMatrixService
    {
        private const string KeyPath = "SOFTWARE\\GCC";

        /// <summary>
        /// 1 when the user agreed to send usage data, else 0.
        /// </summary>
        public static int read_DataSend_registry()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                return string.Equals(key?.GetValue("DataCollect") as string, "true", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
            }
        }

        public static void query_cloudmatrix_interval2023(bool upload)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key.SetValue("CloudMatrixQuery", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }
        }
    }
}
