namespace RgbMonitor
{
    /// <summary>
    /// One LED colour at a brightness level 0..9 (any other level keeps full brightness). The
    /// strip takes each LED as 3 bytes: R_Cal, G_Cal and B_Cal are the byte positions (0..2) of
    /// red, green and blue, shared by every instance and set from the controller's calibration
    /// (GRB until then).
    /// </summary>
    internal class myColorObj_Old
    {
        public static byte R_Cal = 1;
        public static byte G_Cal = 0;
        public static byte B_Cal = 2;

        private static readonly double[] Bright_Percentage = { 0.05, 0.1, 0.2, 0.3, 0.4, 0.6, 0.7, 0.8, 0.9, 1.0 };

        public byte R { get; private set; }
        public byte G { get; private set; }
        public byte B { get; private set; }

        public myColorObj_Old(byte _R, byte _G, byte _B, int bri_Lv)
        {
            if (bri_Lv < 0 || bri_Lv > 9)
                bri_Lv = 9;
            R = (byte)(_R * Bright_Percentage[bri_Lv]);
            G = (byte)(_G * Bright_Percentage[bri_Lv]);
            B = (byte)(_B * Bright_Percentage[bri_Lv]);
        }

        public byte[] GetArray()
        {
            byte[] ary = new byte[3];
            ary[R_Cal % 3] = R;
            ary[G_Cal % 3] = G;
            ary[B_Cal % 3] = B;
            return ary;
        }
    }
}
