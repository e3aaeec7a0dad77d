/*
 * Holds LED timing tables and the class form of the IT8232 settings block. Every table has ten
 * rows, one per speed level 0–9. IT8232.SetLedEffect reads only the SSD_ tables, using row = speed
 * level and column = time word index. In those tables no column grows from one row to the next, so
 * higher levels give equal or shorter times.
 */
using System;

namespace VelleVex
{
    internal class LEDTiming
    {
        internal const uint ERROR_SUCCESS = 0x0;                  // Win32 success code
        internal const uint ERROR_INVALID_OPERATION = 0x10DD;     // Win32 ERROR_INVALID_OPERATION
        public static bool bSpXmlLoaded { get; private set; }

        /// <summary>
        /// Stores the path in this class's private spXml, which is separate from IT8232.spXml.
        /// </summary>
        public static void SetSpXmlPath(string xmlFullPath)
        {
            spXml = xmlFullPath;
        }

        public static uint LoadSpeedValFromXml(string szMcuType, bool bReload = false)
        {
            uint uRet = 0;
            return uRet;
        }

        /// <summary>
        /// Two equal columns per row, falling from 1600 at level 0 to 400 at level 9.
        /// </summary>
        public static int[,] PluseTiming = new int[10, 2] { //1, 2, 3, 4, 5, 6, 7, 8, 9, 10
                                                        {1600, 1600}, {1400, 1400}, {1200, 1200}, {1000, 1000}, {900, 900}, {800, 800}, {700, 700}, {600, 600}, {500, 500}, {400, 400}};

        /// <summary>
        /// Rows 0–5 keep 100 and 200 and shorten the third value by 200 per level. Rows 6–9 use a
        /// shorter set; row 6, for example, is 90, 135, 360.
        /// </summary>
        public static int[,] FlashTiming = new int[10, 3] { {100,200,2400}, {100,200,2200}, {100,200,2000}, {100,200,1800}, {100,200,1600}, {100,200,1400}, {90,135,360}, {80,120,320}, {70,105,280}, {60,90,240}};

        /// <summary>
        /// Same as FlashTiming except in rows 0–5, whose third value is 200 longer (2600 against
        /// 2400 at level 0).
        /// </summary>
        public static int[,] DFlashTiming = new int[10, 3] {{100,200,2600}, {100,200,2400}, {100,200,2200}, {100,200,2000}, {100,200,1800}, {100,200,1600}, {90,135,360}, {80,120,320}, {70,105,280}, {60,90,240}};

        public static int[] CycleTiming = new int[10] { 2400, 1100, 1000, 900, 800, 700, 400, 300, 200, 100 };

        public static int[] WaveTiming = new int[10] { 300, 250, 205, 165, 130, 100, 75, 55, 40, 30 };

        public static int[] StarSlideTiming = new int[10] { 230, 185, 145, 110, 80, 55, 35, 20, 15, 10 };

        /// <summary>
        /// The first column falls with level while the second rises, from 1 to 11.
        /// </summary>
        public static int[,] MeteorTiming = new int[10, 2] { {280,1}, {260,1}, {240,1}, {220,2}, {200,3}, {180,4}, {35,6}, {20,8}, {15,10}, {10,11} };

        public static int[] ShakingTiming = new int[10] { 230, 185, 145, 110, 80, 55, 35, 20, 15, 10};

        public static int[] ExplodeTiming = new int[10] { 1800, 1600, 1400, 1200, 1000, 800, 700, 600, 500, 400 };

        public static int[] RecoverTiming = new int[10] { 230, 185, 145, 110, 80, 55, 35, 20, 15, 10};

        public static int[,] DoubleMeteorTiming = new int[10, 2] { {150,2}, {130,2}, {110,3}, {90,3}, {70,3}, {50,4}, {35,10}, {20,10}, {15,10}, {10,11} };

        public static int[] ColorStackTiming = new int[10] { 230, 185, 145, 110, 80, 55, 35, 20, 15, 10 };

        public static int[] ColorRainTiming = new int[10] { 140, 125, 110, 95, 80, 70, 60, 50, 40, 30 };

        public static int[] TriColorTiming = new int[10] { 140, 120, 100, 80, 60, 40, 35, 20, 15, 10 };

        /// <summary>
        /// Same values as PluseTiming.
        /// </summary>
        public static int[,] DDR_PluseTiming = new int[10, 2] { //1, 2, 3, 4, 5, 6, 7, 8, 9, 10
                                                        {1600, 1600}, {1400, 1400}, {1200, 1200}, {1000, 1000}, {900, 900}, {800, 800}, {700, 700}, {600, 600}, {500, 500}, {400, 400}};

        /// <summary>
        /// Same values as FlashTiming.
        /// </summary>
        public static int[,] DDR_FlashTiming = new int[10, 3] { {100, 200,2400}, {100,200,2200}, {100, 200, 2000}, {100, 200, 1800}, {100, 200, 1600}, {100, 200, 1400}, {90, 135,360}, {80,120,320}, {70,105,280}, {60,90,240} };

        /// <summary>
        /// Same values as DFlashTiming.
        /// </summary>
        public static int[,] DDR_DFlashTiming = new int[10, 3] {{100,200,2600}, {100,200,2400}, {100,200,2200}, {100,200,2000}, {100,200,1800}, {100,200,1600},{90,135,360}, {80,120,320}, {70,105,280}, {60,90,240}};

        /// <summary>
        /// Same values as CycleTiming.
        /// </summary>
        public static int[] DDR_CycleTiming = new int[10] { 2400, 1100, 1000, 900, 800, 700, 400, 300, 200, 100 };

        public static int[,] DDR_MeteorTiming = new int[10, 3] { {1600,200,300}, {1400,200,300}, {1000,175,175}, {800,150,150}, {200,50,50}, {100,25,25}, {400,100,75}, {200,50,50}, {100,25,25}, {50,10,10} };

        /// <summary>
        /// Same values as SSD_WaveTiming.
        /// </summary>
        public static int[,] DDR_WaveTiming = new int[10, 3] { {1600,100,1500}, {1400,100,1300},{1200,100,1100}, {1000,100,900},{800,100,700}, {600,100,500}, {400,100,300}, {200,50,150}, {100,50,50}, {50,10,40} };
        public static int[,] DDR_RippleTiming = new int[10, 3] { {250,250, 3000}, {220,220,2600}, {200,200,2200}, {175,175,2000}, {175,175,1600}, {150,150,1400}, {125,125,1250}, {100,100,1000}, {75,75,800}, {50,50,600} };

        /// <summary>
        /// Used by the Pulse case. Columns 0 and 1 fall from 1600 to 400, and column 2 is 100 at
        /// every level.
        /// </summary>
        public static int[,] SSD_PluseTiming = new int[10, 3] { //1, 2, 3, 4, 5, 6, 7, 8, 9, 10
                                                        {1600, 1600, 100}, {1400, 1400, 100}, {1200, 1200, 100}, {1000, 1000, 100}, {900, 900, 100}, {800, 800, 100}, {700, 700, 100}, {600, 600, 100}, {500, 500, 100}, {400, 400, 100}};

        /// <summary>
        /// Used by single Flash. The first two columns are fixed at 100, and the third falls by 200
        /// per level, from 2400 down to 600.
        /// </summary>
        public static int[,] SSD_FlashTiming = new int[10, 3] { {100, 100,2400}, {100,100,2200}, {100, 100, 2000}, {100, 100, 1800}, {100, 100, 1600}, {100, 100, 1400}, {100, 100,1200}, {100, 100,1000}, {100, 100,800}, {100, 100,600} };

        /// <summary>
        /// Used by DFlash; it matches SSD_FlashTiming with each third value 200 longer, running
        /// from 2600 down to 800.
        /// </summary>
        public static int[,] SSD_DFlashTiming = new int[10, 3] {{100,100,2600}, {100,100,2400}, {100,100,2200}, {100,100,2000}, {100,100,1800}, {100,100,1600},{100, 100,1400},{100, 100,1200}, {100, 100,1000}, {100, 100,800}};

        /// <summary>
        /// Used by ColorCycle. In each row the second value is 200 less than the first; level 0,
        /// for example, is 2400 and 2200.
        /// </summary>
        public static int[,] SSD_CycleTiming = new int[10, 2] { {2400,2200}, {1100,900}, {1000,800}, {900,700}, {800,600}, {700,500}, {600,400}, {500,300}, {400,200}, {300, 100} };

        /// <summary>
        /// Used by Wave. In each row the first value equals the sum of the other two, for example
        /// 1600 = 100 + 1500 and 50 = 10 + 40.
        /// </summary>
        public static int[,] SSD_WaveTiming = new int[10, 3] { {1600,100,1500}, {1400,100,1300},{1200,100,1100}, {1000,100,900},{800,100,700}, {600,100,500}, {400,100,300}, {200,50,150}, {100,50,50}, {50,10,40} };

        /// <summary>
        /// Written only by SetSpXmlPath.
        /// </summary>
        private static string spXml = "";
    }

    /// <summary>
    /// Its fields total 4+4+1+1+1+1+4+4+2×4+1×4 = 32 bytes, the same length as the buffer
    /// WriteToMCU sends.
    /// </summary>
    internal class clsDataFormat8232
    {
        public uint Zone_Sel0 { get; set; }
        public uint Zone_Sel1 { get; set; }
        public byte Reserve0 { get; set; }
        public byte Mode_Sel { get; set; }
        public byte MaxBrightness { get; set; }
        public byte MinBrightness { get; set; }
        public uint dwColor0 { get; set; }
        public uint dwColor1 { get; set; }
        public UInt16 wTime_base0 { get; set; }
        public UInt16 wTime_base1 { get; set; }
        public UInt16 wTime_base2 { get; set; }
        public UInt16 wTime_base3 { get; set; }
        public byte CtrlVal0 { get; set; }
        public byte CtrlVal1 { get; set; }
        public byte CtrlOem0 { get; set; }
        public byte CtrlOem1 { get; set; }
        public clsDataFormat8232()
        {

        }

        /// <summary>
        /// Zone_Sel1, Reserve0, MinBrightness, dwColor1, wTime_base3 and CtrlOem1 are not taken as
        /// parameters and start at 0.
        /// </summary>
        public clsDataFormat8232(uint zone_sel0, byte mode,byte maxBri, uint uColor,UInt16 uTime0, UInt16 uTime1, UInt16 uTime2, byte cv0, byte cv1, byte oem0)
        {
            Zone_Sel0 = zone_sel0;
            Zone_Sel1 = 0;
            Reserve0 = 0;
            Mode_Sel = mode;
            MaxBrightness = maxBri;
            MinBrightness = 0;
            dwColor0 = uColor;
            dwColor1 = 0;
            wTime_base0 = uTime0;
            wTime_base1 = uTime1;
            wTime_base2 = uTime2;
            wTime_base3 = 0;
            CtrlVal0 = cv0;
            CtrlVal1 = cv1;
            CtrlOem0 = oem0;
            CtrlOem1 = 0;
        }
    }
}
