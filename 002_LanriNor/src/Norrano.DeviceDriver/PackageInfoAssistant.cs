using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace Norrano.DeviceDriver
{
    /// <summary>
    /// Reads a package table (DriverID, DisplayName, PackageType, RegistryKeyView,
    /// RegistryKeyPath, RegistryKeyName). FilePath starts at DrvData\Package.csv beside this
    /// assembly (where it was loaded from, not a shadow copy).
    /// </summary>
    public class PackageInfoAssistant
    {
        public string FilePath { get; set; } = Path.Combine(Path.GetDirectoryName(new Uri(typeof(PackageInfoAssistant).Assembly.CodeBase).LocalPath), "DrvData") + "\\Package.csv";

        /// <summary>Adds the rows of FilePath to the list; a missing file adds none.</summary>
        public void Read(ref List<PackageInfo> lstPackages)
        {
            if (!File.Exists(FilePath))
                return;
            foreach (Dictionary<string, string> dicRow in Driver_Fun.Get_Driver_info(FilePath))
            {
                RegistryView view = RegistryView.Default;
                if (dicRow["RegistryKeyView"].Length > 0)
                    view = (RegistryView)Enum.Parse(typeof(RegistryView), dicRow["RegistryKeyView"]);
                lstPackages.Add(new PackageInfo
                {
                    DriverID = int.Parse(dicRow["DriverID"]),
                    DisplayName = dicRow["DisplayName"],
                    PackageType = (PackageTypes)Enum.Parse(typeof(PackageTypes), dicRow["PackageType"]),
                    RegistryKeyView = view,
                    RegistryKeyPath = dicRow["RegistryKeyPath"],
                    RegistryKeyName = dicRow["RegistryKeyName"],
                });
            }
        }
    }
}
