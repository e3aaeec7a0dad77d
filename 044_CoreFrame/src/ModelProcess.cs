using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;

namespace CoreFrame
{
    /// <summary>
    /// The machine's model name and the model codes that name the per-model files (update
    /// catalog, CPU profile). The codes come from the embedded ModelCode.xml.
    /// </summary>
    public static class ModelProcess
    {
        private static XDocument codes;

        /// <summary>
        /// The code of the given kind ("Update", "OC") for a model name, or null when the model
        /// is not listed or has no code of that kind.
        /// </summary>
        public static string M_Code(string kind, string biosModelName)
        {
            if (codes == null)
            {
                using (var stream = typeof(ModelProcess).Assembly.GetManifestResourceStream("CoreFrame.ModelCode.xml"))
                    codes = XDocument.Load(stream);
            }
            string name = biosModelName?.Trim();
            XElement model = codes.Root.Elements("model").FirstOrDefault(m => string.Equals((string)m.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));
            return (string)model?.Attribute(kind);
        }

        /// <summary>
        /// The product name the BIOS reports (SMBIOS system product), e.g. "AORUS 17X AZF"; null
        /// when Windows does not record it.
        /// </summary>
        public static string GetModel()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\BIOS"))
                return (key?.GetValue("SystemProductName") as string)?.Trim();
        }
    }
}
