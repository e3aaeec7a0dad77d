/*
 * Produces fully saturated colors that walk around the hue circle. Each read converts the current
 * hue and a lightness through ColorUtil.HSL2RGB, then advances the hue by the step and wraps it at
 * 360. Init_Obj must run first. Only the overload taking RGBCalibration creates the myColorObj
 * that GetColorArray needs; without it, GetColorArray returns three zero bytes and does not
 * advance. The two GetColor overloads treat lightness differently in the blue hue range.
 */
using System.Drawing;


namespace LedUsbDongle
{
    public class HSLObject
    {
        private double light2 = 0.5;
        private double step2 = 1;

        private uint bri_lv;
        private double Lightness;
        private double Hue;
        private int iStep;
        private myColorObj cobj;


        /// <summary>
        /// Maps brightness levels 0-9 to factors, and Lightness is half the factor. Level 9 gives
        /// 0.5, the lightness of a pure hue; level 4 gives 0.25.
        /// </summary>
        static double[] Brightness = new double[] {0.1, 0.2, 0.3, 0.4, 0.5, 0.6, 0.7, 0.8, 0.9, 1.0 };

        public void Init_Obj(double start_hue, uint Bri_Lv, int Step, RGBCalibration _rgbCal)
        {
            cobj = new myColorObj(_rgbCal);
            Hue = start_hue;
            // Levels above 9 are clamped to 9; a uint cannot be negative.
            if(Bri_Lv > 9)
            {
                Bri_Lv = 9;
            }

            bri_lv = Bri_Lv;
            Lightness = 0.5 * Brightness[Bri_Lv];
            iStep = Step;

            // Lightness change per read in the blue band of GetColor(bool). For example, Step 5
            // gives 0.05.
            step2 = 0.01 * Step;
        }

        /// <summary>
        /// Leaves cobj as it was, so GetColorArray keeps returning zeros unless the calibration
        /// overload ran earlier.
        /// </summary>
        public void Init_Obj(double start_hue, uint Bri_Lv, int Step)
        {
            Hue = start_hue;
            if (Bri_Lv > 9)
            {
                Bri_Lv = 9;
            }

            bri_lv = Bri_Lv;
            Lightness = 0.5 * Brightness[Bri_Lv];
            iStep = Step;

            step2 = 0.01 * Step;
           
        }
        /// <summary>
        /// A call with no argument binds to this overload rather than to the one with the optional
        /// parameter. For hues above 220 and below 261, lightness is recomputed from the level:
        /// level 2 gives 0.65 × 0.3 = 0.195 instead of 0.15, and level 9 gives 0.55 instead of 0.5.
        /// </summary>
        public Color GetColor()
        {
            double dLight = 0;
            if(Hue > 220 && Hue < 261)
            {
                //藍光症調整.....
                if (bri_lv < 4)
                {
                    dLight = 0.65 * Brightness[bri_lv];
                }
                else if (bri_lv > 3 && bri_lv < 7)
                {
                    dLight = 0.6 * Brightness[bri_lv];
                }
                else if (bri_lv > 6)
                {
                    dLight = 0.55 * Brightness[bri_lv];
                }
            }
            else
            {
                dLight = Lightness;
            }
            
            Color c = ColorUtil.HSL2RGB(Hue, 1.0, dLight);

            // The step is added after conversion, so the returned color belongs to the hue before
            // the step.
            Hue = Hue + iStep;
            // Hue wraps back into the 0-360 range once it reaches or passes 360.
            if (Hue >= 360)
            {
                Hue = Hue % 360;
            }

            return c;
        }
        /// <summary>
        /// With bPatchBlue set, hues 220-240 raise light2 by step2 on each read, hues 241-260 lower
        /// it, and the brightness level is ignored there. Example, Step 5 starting at 220:
        /// lightness goes 0.55, 0.6, 0.65, 0.7, 0.75 through 240, then 0.7 down to 0.55 at 260, and
        /// from 265 on it is Lightness again.
        /// </summary>
        public Color GetColor(bool bPatchBlue = false)
        {
            double dLight = 0;
            if(bPatchBlue && Hue > 219 && Hue < 241)
            {
                // Compound assignment: light2 keeps its value between calls, rising through this
                // band and falling through the next; it is reset to 0.5 outside both.
                dLight = light2 += step2;
            }
            else if(bPatchBlue && Hue > 240 && Hue < 261)
            {
                dLight = light2 -= step2;
            }
            else
            {
                light2 = 0.5;
                dLight = Lightness;
            }
            
            Color c = ColorUtil.HSL2RGB(Hue, 1.0, dLight);

            Hue = Hue + iStep;
            if (Hue >= 360)
            {
                Hue = Hue % 360;
            }

            return c;
        }

        /// <summary>
        /// Uses Lightness with no blue adjustment, and cobj puts the channels in calibrated order.
        /// The returned array is the one inside cobj, which the next call overwrites, so callers
        /// copy it out as WaveObject does.
        /// </summary>
        public byte[] GetColorArray()
        {
            byte[] arrRGB;

            if (cobj != null)
            {                
                Color c = ColorUtil.HSL2RGB(Hue, 1.0, Lightness);
                cobj.Set(c);
                arrRGB = cobj.GetArray();

                Hue = Hue + iStep;
                if (Hue >= 360)
                {
                    Hue = Hue % 360;
                }
            }
            else
            {
                arrRGB = new byte[3];
            }

            return arrRGB;
        }
    }
}
