using System;
using System.Windows.Media;

namespace Color_Setting_Usercontrol
{
    /// <summary>
    /// Converts between packed colour values and WPF colours.
    /// </summary>
    public static class Color_Fun
    {
        /// <summary>
        /// 0xRRGGBB (any alpha byte is ignored) to an opaque colour.
        /// </summary>
        public static Color Int_To_Color(uint value)
        {
            return Color.FromRgb((byte)(value >> 16), (byte)(value >> 8), (byte)value);
        }

        /// <summary>
        /// A colour to 0xAARRGGBB.
        /// </summary>
        public static uint Color_To_Int(Color color)
        {
            return ((uint)color.A << 24) | ((uint)color.R << 16) | ((uint)color.G << 8) | color.B;
        }
    }
}
