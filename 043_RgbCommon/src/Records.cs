using System.Collections.Generic;

namespace RgbCommon
{
    /// <summary>A command to an RGB capability, sent as JSON.</summary>
    public class RGB_Command
    {
        public string szCmd { get; set; } = "";
        public string szParam { get; set; } = "";
    }

    /// <summary>Effect of one LED zone (ledMode is a PatternType code); sent and stored as JSON.</summary>
    public class LEDParam
    {
        public int ledMode { get; set; }
        public int ledColor0 { get; set; }
        public int ledColor1 { get; set; }
        public int ledColor2 { get; set; }
        public int spLv { get; set; }
        public int briLv { get; set; }
        public int ledType { get; set; }
        public int devIdx { get; set; }
    }

    /// <summary>Maps a zone index to the division the controller uses for it.</summary>
    public class LED_LAYOUT
    {
        public int zIdx { get; set; }
        public int mapTo { get; set; }
    }

    /// <summary>One step of a scene.</summary>
    public class ScenesData_v2
    {
        public int scnMode { get; set; }
        public int scnColor { get; set; }
        public int scnSpLv { get; set; }
        public int scnBriLv { get; set; }
        public int scnTime { get; set; }
    }

    /// <summary>Which ARGB 2.0 headers the board supports (bit n of SupportFlag is header n) and found matched.</summary>
    public class Gen2StripCfg
    {
        public int SupportFlag { get; set; }
        public int Header0IsMatch { get; set; }
        public int Header1IsMatch { get; set; }
        public int Header2IsMatch { get; set; }
        public int Header3IsMatch { get; set; }
    }

    /// <summary>Result of an ARGB 2.0 header scan: the strips on it and their LED counts.</summary>
    public class Gen2StripInfo
    {
        public int totalLeds { get; set; }
        public int numStrip { get; set; }
        public int[] LedsOfStrip { get; set; } = new int[0];
    }

    /// <summary>Per-LED effects of one ARGB 2.0 header.</summary>
    public class ARGB20EffCfg
    {
        public List<LedGroupInfo> ledGroupInfos { get; set; } = new List<LedGroupInfo>();
        public int totalLEDs { get; set; }
    }

    /// <summary>LEDs sharing one effect: their runs of serial numbers and their colours.</summary>
    public class LedGroupInfo
    {
        public int iGroup { get; set; }
        public int iLedMode { get; set; }
        public int iLedColor { get; set; }
        public int iSpLv { get; set; }
        public int iBriLv { get; set; }
        public List<SectionInfo> lstSectionInfo { get; set; } = new List<SectionInfo>();
        public List<ExpectColor> lstExpColor { get; set; } = new List<ExpectColor>();
    }

    /// <summary>A run of LEDs from serial number start_sn.</summary>
    public class SectionInfo
    {
        public int start_sn { get; set; }
        public int length { get; set; }
    }

    /// <summary>The LEDs (by serial number) that show iColor.</summary>
    public class ExpectColor
    {
        public int iColor { get; set; }
        public List<int> lstSN { get; set; } = new List<int>();
    }

    /// <summary>Imported by the board page (using static); holds nothing it calls.</summary>
    public static class CommonLib
    {
    }

    /// <summary>Aliased by the board page (schemaCfg); holds nothing it calls.</summary>
    public class schemaCfgJson
    {
    }
}
