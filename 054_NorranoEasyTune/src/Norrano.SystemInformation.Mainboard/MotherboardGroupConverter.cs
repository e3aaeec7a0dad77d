namespace Norrano.SystemInformation.Mainboard
{
    /// <summary>
    /// Reads the fields of a motherboard group number. The top nibble is the platform; below it,
    /// a nibble each from the low end: case fans (bits 0-3), PCIe fans (4-7), system fans (8-11),
    /// front fans (12-15) and the bandwidth type (16-19).
    /// </summary>
    public static class MotherboardGroupConverter
    {
        public static void To(ulong groupNumber, out int pBandwidthType, out int pUseFrontFan, out int pUseSystemFan, out int pUsePcieFan, out int pUseCaseFan)
        {
            pUseCaseFan = (int)(groupNumber & 0xF);
            pUsePcieFan = (int)((groupNumber >> 4) & 0xF);
            pUseSystemFan = (int)((groupNumber >> 8) & 0xF);
            pUseFrontFan = (int)((groupNumber >> 12) & 0xF);
            pBandwidthType = (int)((groupNumber >> 16) & 0xF);
        }
    }
}
