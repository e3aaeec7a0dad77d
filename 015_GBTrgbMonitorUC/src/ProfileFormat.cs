namespace GBT_rgbMonitor_UC
{
    /// <summary>One zone's setting in a saved or exported profile (ledMode is a PatternType code).</summary>
    public class ProfileFormat
    {
        public int ledMode { get; set; }
        public int ledColor0 { get; set; }
        public int ledColor1 { get; set; }
        public int ledColor2 { get; set; }
        public int briLv { get; set; }
        public int spLv { get; set; }
    }
}
