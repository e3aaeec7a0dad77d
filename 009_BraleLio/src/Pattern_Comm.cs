/*
 * Groups integer pattern codes as public constants of a static class, so callers pass and compare
 * them as plain ints instead of an enum type. The values form one unique set: 0 through 66 plus a
 * single outlier, 611. The declaration order does not follow the numbers. Nothing here checks or
 * converts them; any mapping to other pattern types lies with the code that reads them.
 */
using System.Security.Cryptography;

namespace BraleLio
{
    /// <summary>
    /// Because these are const, each value is copied into referencing code at compile time, so
    /// changing a number here takes effect elsewhere only after that code is rebuilt.
    /// </summary>
    public static class Pattern_Comm
    {
        /// <summary>
        /// Values 0 to 29 run in order without gaps, one per name.
        /// </summary>
        public const int PatternType_Still = 0;
        public const int PatternType_Breath = 1;
        public const int PatternType_Beat = 2;
        public const int PatternType_MixColor = 3;
        public const int PatternType_Flash = 4;
        public const int PatternType_Random = 5;
        public const int PatternType_Wave = 6;
        public const int PatternType_Scenes = 7;
        public const int PatternType_Off = 8;
        public const int PatternType_Auto = 9;
        public const int PatternType_Other = 10;
        public const int PatternType_DFlash = 11;
        public const int PatternType_Digital_Star = 12;
        public const int PatternType_Digital_Mettor = 13;
        public const int PatternType_Digital_Shaking = 14;
        public const int PatternType_Digital_Explode = 15;
        public const int PatternType_Digital_Recover = 16;
        public const int PatternType_Digital_DMeteor = 17;
        public const int PatternType_Digital_ColorStack = 18;
        public const int PatternType_Digital_ColorRain = 19;
        public const int PatternType_Digital_ColorStack_Set = 20;
        public const int PatternType_Digital_ColorRain_Set = 21;
        public const int PatternType_Demo = 22;
        public const int PatternType_Default = 23;
        public const int PatternType_DDR1 = 24;
        public const int PatternType_DDR2 = 25;
        public const int PatternType_DDR3 = 26;
        public const int PatternType_DDR4 = 27;
        public const int PatternType_DDR5 = 28;
        public const int PatternType_DDR6 = 29;

        /// <summary>
        /// 30 to 49 continue the sequence without gaps.
        /// </summary>
        public const int PatternType_Keyboard1 = 30;
        public const int PatternType_Keyboard2 = 31;
        public const int PatternType_Game = 32;
        public const int PatternType_DWave1 = 33;
        public const int PatternType_SWave = 34;
        public const int PatternType_MCURandom = 35;
        public const int PatternType_Wave1 = 36;
        public const int PatternType_Wave2 = 37;
        public const int PatternType_VGA_GRADIENT = 38;
        public const int PatternType_VGA_COLOR_SHIFT = 39;
        public const int PatternType_VGA_CLAWS = 40;
        public const int PatternType_VGA_RAINBOW_LOOP = 41;
        public const int PatternType_VGA_THREE_COLOR_CYCLING = 42;
        public const int PatternType_VGA_WAVE = 43;
        public const int PatternType_VGA_COOL_CYCLE = 44;
        public const int PatternType_Monitor_0 = 45;
        public const int PatternType_Monitor_1 = 46;
        public const int PatternType_Monitor_2 = 47;
        public const int PatternType_VGA_RADIATE = 48;
        public const int PatternType_VGA_Monitor = 49;

        /// <summary>
        /// 50 to 60 run in order; 66 is declared at the end of this group even though 61 to 65 come
        /// after it.
        /// </summary>
        public const int PatternType_TriColor = 50;
        public const int PatternType_Gradient = 51;
        public const int PatternType_ColorShift = 52;
        public const int PatternType_3_Wave = 53;
        public const int PatternType_7_Wave = 54;
        public const int PatternType_PACMAN = 55;
        public const int PatternType_SPIN = 56;
        public const int PatternType_SWITCH = 57;
        public const int PatternType_DAZZLE = 58;
        public const int PatternType_2ColorCycle = 59;
        public const int PatternType_7ColorCycle = 60;
        /// <summary>
        /// Out of numeric order: 61 to 65 follow below, so sorting by declaration position does not
        /// sort by value.
        /// </summary>
        public const int PatternType_3ColorCycle = 66;

        /// <summary>
        /// 61 to 65 fill the gap left before 66, so together with the groups above, every integer
        /// from 0 to 66 is used once.
        /// </summary>
        public const int PatternType_LEGO = 61;
        /// <summary>
        /// 611 is the only value outside 0 to 66, so a range check or a table sized by the largest
        /// sequential value would not include it.
        /// </summary>
        public const int PatternType_LEGO_2 = 611;
        public const int PatternType_AORURA = 62;
        public const int PatternType_TEMPA = 63;
        public const int PatternType_TEMPB = 64;
        public const int PatternType_COUNTER_CLOCK_WISE = 65;
    }
}
