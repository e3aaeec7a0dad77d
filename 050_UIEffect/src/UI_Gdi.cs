using System;
using System.Drawing;

namespace UIEffect
{
    /// <summary>
    /// Colour helpers on System.Drawing colours.
    /// </summary>
    public static class UI_Gdi
    {
        /// <summary>
        /// Packs a colour as 0xAARRGGBB; callers mask with 0xffffff for the 24-bit device value.
        /// </summary>
        public static uint Color_To_Int(Color color)
        {
            return ((uint)color.A << 24) | ((uint)color.R << 16) | ((uint)color.G << 8) | color.B;
        }
    }
}
