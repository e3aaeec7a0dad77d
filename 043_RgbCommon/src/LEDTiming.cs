namespace RgbCommon
{
    /// <summary>
    /// Time bases (ms) of the firmware-driven digital modes A..G (star slide, meteor, shaking,
    /// recover, double meteor, colour stack, colour rain), one row per speed level 0..9 from
    /// slowest to fastest.
    /// </summary>
    public static class LEDTiming
    {
        public static int[] Mode_A_Timing = new int[10] { 230, 185, 145, 110, 80, 55, 35, 20, 15, 10 };

        public static int[,] Mode_B_Timing = new int[10, 2] {
            {280, 1}, {260, 1}, {240, 1}, {220, 2}, {200, 3}, {180, 4}, {35, 6}, {20, 8}, {15, 10}, {10, 11} };

        public static int[,] Mode_C_Timing = new int[10, 2] {
            {230, 230}, {185, 185}, {145, 145}, {110, 110}, {80, 80}, {55, 55}, {35, 35}, {20, 20}, {15, 15}, {10, 10} };

        public static int[,] Mode_D_Timing = new int[10, 2] {
            {230, 230}, {185, 185}, {145, 145}, {110, 110}, {80, 80}, {55, 55}, {35, 35}, {20, 20}, {15, 15}, {10, 10} };

        public static int[,] Mode_E_Timing = new int[10, 2] {
            {150, 2}, {130, 2}, {110, 3}, {90, 3}, {70, 3}, {50, 4}, {35, 10}, {20, 10}, {15, 10}, {10, 11} };

        public static int[] Mode_F_Timing = new int[10] { 230, 185, 145, 110, 80, 55, 35, 20, 15, 10 };

        public static int[] Mode_G_Timing = new int[10] { 140, 125, 110, 95, 80, 70, 60, 50, 40, 30 };
    }
}
