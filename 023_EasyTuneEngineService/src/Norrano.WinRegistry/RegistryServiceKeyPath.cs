namespace Norrano.WinRegistry
{
    /// <summary>
    /// The registry key of a Windows service, under HKEY_LOCAL_MACHINE.
    /// </summary>
    public static class RegistryServiceKeyPath
    {
        public static void Get(string productName, out string subkey)
        {
            subkey = @"SYSTEM\CurrentControlSet\Services\" + productName;
        }
    }
}
