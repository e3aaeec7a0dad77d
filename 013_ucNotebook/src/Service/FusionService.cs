using GBT_Comm_Fun;
using nbGlobal = ucNotebook.Global;
using System.Collections.Generic;

namespace ucNotebook.Service
{
    /// <summary>
    /// Static state shared by all views for lighting, keyboard, macro and profile editing. Values
    /// persist until the process exits.
    /// </summary>
    public static partial class FusionService
    {
        public static string myMacroName = string.Empty;
        /// <summary>
        /// Default zone colour is pure red (255, 0, 0) on the left zone.
        /// </summary>
        public static nbGlobal.ZoneRgb myZoneRgbIndex = nbGlobal.ZoneRgb.Left;
        public static int myZoneRed = 255;
        public static int myZoneGreen = 0;
        public static int myZoneBlue = 0;
        public static string myProfileName = string.Empty;
        public static string profileChange = string.Empty;  

        public static string myKeyTag = string.Empty;
        /// <summary>
        /// Profile editors start in Add mode until a caller switches it.
        /// </summary>
        public static ProfileMode myProfileMode = ProfileMode.Add;
        public static List<string> lstCheckedKey = new List<string>();
        public static string profileName = string.Empty;
        public static string myMacroId = string.Empty;
        public static string myMacroDelayTime = string.Empty;
        public static string myHotKey = string.Empty;
        public static bool bRestart = false;

        public static string editProfileName = string.Empty;
        public static string editProfileNameKb = string.Empty;

        public static bool bIsCheckedZoneRgbKb = false;

        public static List<string> rgbTitles = new List<string>();

        /// <summary>
        /// Brightness starts at 100.
        /// </summary>
        public static int generalBrightness = 100;

        public static bool doLightbarSynch = false;
        public static bool isForceAfterSynch = false;

        public static List<string> kbtoolTitles = new List<string>();

        public static List<string> macrocenterTitles = new List<string>();
        /// <summary>
        /// Starts at -1 before any AI power mode is assigned.
        /// </summary>
        public static int myAiPowerMode = -1;

        public static string myNvidiaName = string.Empty;
        public static string myNvidiaPath = string.Empty;

        /// <summary>
        /// Starts as true before anything updates it.
        /// </summary>
        public static bool isGpuPowerOn = true;
        public static bool bIsCheckedZoneRgbLightbar = false;
        public static bool isDogingGpuOff = false;
        public static string myNvAudioPath = string.Empty;
    }
}
