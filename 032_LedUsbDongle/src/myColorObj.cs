/*
 * Holds one color as three bytes in a calibrated slot order. RGBCalibration gives the array slot
 * for red, green and blue. Set and the brightness constructor write each channel to its slot, and
 * the R, G, B and RGB_Val getters read through the same slots, so they return plain RGB whatever
 * the order. HSLObject keeps one instance and reads its array through GetArray.
 */
using System.Drawing;


namespace LedUsbDongle
{
    /// <summary>
    /// Each field is an array slot from 0 to 2. The three must differ, or channels overwrite one
    /// another; a value above 2 makes writes throw IndexOutOfRangeException.
    /// </summary>
    public struct RGBCalibration
    {
        public byte R;
        public byte G;
        public byte B;

        public RGBCalibration(int cal_r, int cal_g, int cal_b)
        {
            // The casts keep only the low byte, so 258 becomes 2.
            R = (byte)cal_r;
            G = (byte)cal_g;
            B = (byte)cal_b;
        }
    }
    public class myColorObj
    {
        /// <summary>
        /// The default order puts green in slot 0 and red in slot 1. Set(Color.FromArgb(255,128,0))
        /// stores {128,255,0}, while R still returns 255.
        /// </summary>
        int R_Cal = 1;
        int G_Cal = 0;
        int B_Cal = 2;

        byte[] RGB_Array = new byte[3];

        /// <summary>
        /// Factors for brightness levels 0-9; level 9 leaves a channel unchanged.
        /// </summary>
        double[] Bright_Percentage = new double[] { 0.05, 0.1, 0.2, 0.3, 0.4, 0.6, 0.7, 0.8, 0.9, 1.0 };

        public byte R
        {
            get { return RGB_Array[R_Cal]; }
        }

        public byte G
        {
            get { return RGB_Array[G_Cal]; }
        }

        public byte B
        {
            get { return RGB_Array[B_Cal]; }
        }


        public int RGB_Val
        {
            // Packs the channels high to low as 0xRRGGBB, so the slot order does not show. Red
            // 255, green 128 and blue 0 give 0xFF8000.
            get { return (int)RGB_Array[R_Cal] << 16 | (int)RGB_Array[G_Cal] << 8 | (int)RGB_Array[B_Cal]; }
        }

        public myColorObj()
        {

        }

        public myColorObj(byte _R, byte _G, byte _B, int bri_Lv, RGBCalibration _Cal)
        {
            R_Cal = _Cal.R;
            G_Cal = _Cal.G;
            B_Cal = _Cal.B;

            double dTemp = 0;
            // Levels out of range fall back to 9, which is full brightness. Products are
            // truncated: 255 at level 0 gives 12.75, stored as 12.
            if (bri_Lv < 0 || bri_Lv > 9)
            {
                bri_Lv = 9;
            }
            if (_R != 0)
            {
                dTemp = _R * Bright_Percentage[bri_Lv];
                RGB_Array[R_Cal] = (byte)dTemp;
            }
            else
            {
                RGB_Array[R_Cal] = 0;
            }
            if (_G != 0)
            {
                dTemp = _G * Bright_Percentage[bri_Lv];
                RGB_Array[G_Cal] = (byte)dTemp;
            }
            else
            {
                RGB_Array[G_Cal] = 0;
            }
            if (_B != 0)
            {
                dTemp = _B * Bright_Percentage[bri_Lv];
                RGB_Array[B_Cal] = (byte)dTemp;
            }
            else
            {
                RGB_Array[B_Cal] = 0;
            }
        }

        public myColorObj(Color _color, RGBCalibration _Cal)
        {
            R_Cal = _Cal.R;
            G_Cal = _Cal.G;
            B_Cal = _Cal.B;
            Set(_color);
        }

        public myColorObj(RGBCalibration _Cal)
        {
            R_Cal = _Cal.R;
            G_Cal = _Cal.G;
            B_Cal = _Cal.B;
        }

        /// <summary>
        /// Returns the internal array, not a copy, so later Set or SetBrightness calls change what
        /// the caller holds.
        /// </summary>
        public byte[] GetArray()
        {
            return RGB_Array;
        }
        /// <summary>
        /// Scales the stored values, so calls compound: 200 at level 4 becomes 80, and a second
        /// call gives 32. Levels outside 0-9 are ignored.
        /// </summary>
        public void SetBrightness(int bright_level)
        {
            if (bright_level < 0 || bright_level > 9)
            {
                return;
            }

            double dTemp = 0;
            if (RGB_Array[R_Cal] != 0)
            {
                dTemp = RGB_Array[R_Cal] * Bright_Percentage[bright_level];
                RGB_Array[R_Cal] = (byte)dTemp;
            }
            if (RGB_Array[G_Cal] != 0)
            {
                dTemp = RGB_Array[G_Cal] * Bright_Percentage[bright_level];
                RGB_Array[G_Cal] = (byte)dTemp;
            }
            if (RGB_Array[B_Cal] != 0)
            {
                dTemp = RGB_Array[B_Cal] * Bright_Percentage[bright_level];
                RGB_Array[B_Cal] = (byte)dTemp;
            }

        }


        public void Set(Color _color)
        {
            RGB_Array[R_Cal] = _color.R;
            RGB_Array[G_Cal] = _color.G;
            RGB_Array[B_Cal] = _color.B;
        }
    }
}
