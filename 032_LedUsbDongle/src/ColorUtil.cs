/*
 * Converts colors between RGB and HSL, with hue in degrees from 0 up to 360 and saturation and
 * lightness from 0 to 1. HSLObject feeds hue and lightness into HSL2RGB. HSL2RGB calls QqhToRgb
 * once per channel, with hues 120 degrees apart.
 */
using System;
using System.Drawing;


namespace LedUsbDongle
{
    public static class ColorUtil
    {
        /// <summary>
        /// Channels are scaled to 0-1; v and m are the largest and smallest of them, and chroma is
        /// their gap. Example, pure blue (0,0,255): v=1, m=0, chroma=1, l=0.5, s=1, and because
        /// blue is the maximum, h = (4 + 1 - 1) × 60 = 240.
        /// </summary>
        public static void RGB2HSL(Color _rgb, out double _h, out double _s, out double _l)
        {            
            double r = (double)_rgb.R / 255;
            double g = (double)_rgb.G / 255;
            double b = (double)_rgb.B / 255;
            
            double v = r;
            
            if (v < g) v = g;
            if (v < b) v = b;
            
            double m = r;
            
            if (m > g) m = g;
            if (m > b) m = b;
            
            double chroma = v - m;
            _l = (v + m) / 2;            

            // Grey input has no hue. Returning here also keeps a zero chroma out of the divisions
            // below.
            if (Math.Abs(chroma) < 0.00001)
            {
                _s = 0;
                _h = 0;
                return;
            }
            if (_l < 0.5)   _s = chroma / (v + m);
            else            _s = chroma / (2 - v - m);
            
            double dr = (v - r) / chroma;
            double dg = (v - g) / chroma;
            double db = (v - b) / chroma;
            
            //===============================================
            //計算 _hue

            if (r == v)     _h = db - dg;
            else if (g == v)    _h = 2.0 + dr - db;
            else            _h = 4.0 + dg - dr;
            _h = _h * 60.0;

            // Red as the maximum with blue above green gives a negative value. For example,
            // (255,0,128) gives about -30, which is shifted to about 330.
            if (_h < 0)     _h += 360.0;
        }
        
        /// <summary>
        /// Traced for red: hue 0, saturation 1, lightness 0.5 give tLight 1 and M1 0. Red uses hue
        /// 120 and gets 1, green uses hue 0 and gets 0, blue uses -120, wrapped to 240, and gets 0,
        /// so the result is (255,0,0). Channels are truncated, not rounded.
        /// </summary>
        public static Color HSL2RGB(double _Hue, double _Sat, double _Light)
        {
            double _tLight;
            
            if (_Light <= 0.5)     _tLight = _Light * (1 + _Sat);
            else                    _tLight = (_Light + _Sat) - (_Light * _Sat);
            
            double M1 = 2 * _Light - _tLight;
            
            double _QqhTr;
            double _QqhTg;
            double _QqhTb;
            if (_Sat == 0)
            {
                _QqhTr = _Light;
                _QqhTg = _Light;
                _QqhTb = _Light;
            }
            else
            {
                _QqhTr = QqhToRgb(M1, _tLight, _Hue + 120);
                _QqhTg = QqhToRgb(M1, _tLight, _Hue);
                _QqhTb = QqhToRgb(M1, _tLight, _Hue - 120);
            }
            int nR = (int)(_QqhTr * 255);
            int nG = (int)(_QqhTg * 255);
            int nB = (int)(_QqhTb * 255);
            
            return Color.FromArgb(nR, nG, nB);
        }
        /// <summary>
        /// Ramps from q1 up to q2 over the first 60 degrees, holds q2 until 180, ramps back down
        /// until 240, then stays at q1. Only one 360 shift is applied, so hue must lie between -360
        /// and 720.
        /// </summary>
        private static double QqhToRgb(double q1, double q2, double hue)
        {
            if (hue > 360)      hue = hue - 360;
            else if (hue < 0)   hue = hue + 360;
            
            if (hue < 60)       return q1 + (((q2 - q1) * hue) / 60);
            if (hue < 180)      return q2;
            if (hue < 240)      return q1 + (((q2 - q1) * (240 - hue)) / 60);
            
            return q1;
        }
    }
}
