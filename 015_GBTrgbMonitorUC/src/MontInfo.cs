using RgbCommon;

namespace GBT_rgbMonitor_UC
{
    /// <summary>
    /// One monitor as MONT_RGB_Cap's "init" reports it: its index (the devIdx of its zones), its
    /// layout (iType 0: logo and wings, two zones; 1: one zone), its display name and the setting
    /// of each zone.
    /// </summary>
    public class MontInfo
    {
        public int iMIdx { get; set; }
        public int iType { get; set; }
        public string szDeviceName { get; set; }
        public LEDParam zone_0 { get; set; } = new LEDParam();
        public LEDParam zone_1 { get; set; } = new LEDParam();
    }
}
