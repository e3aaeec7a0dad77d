using Microsoft.Win32;

namespace Norrano.DeviceDriver
{
    /// <summary>
    /// How a package is found: an installer package through the driver tables (hardware ids), any
    /// other by its own rule (ExceptionDriverID) and its installed version in the registry.
    /// </summary>
    public enum PackageTypes
    {
        InstallerPackage,
        SeparatePackage,
    }

    /// <summary>DriverID of the packages that have their own rule.</summary>
    public enum ExceptionDriverID
    {
        RSTe = 105,
        XTU109 = 109,
        Killer = 110,
        AMDGPIO = 111,
        CF114 = 114,
        UNDERVOLT = 120,
        Mini_Liches = 121,
        MBBIOSExtend = 122,
    }

    /// <summary>One row of a package table: a package that the board's platform may get.</summary>
    public class PackageInfo
    {
        public int DriverID { get; set; }
        public string DisplayName { get; set; } = string.Empty;
        public PackageTypes PackageType { get; set; }
        public RegistryView RegistryKeyView { get; set; }
        public string RegistryKeyPath { get; set; } = string.Empty;
        public string RegistryKeyName { get; set; } = string.Empty;
    }
}
