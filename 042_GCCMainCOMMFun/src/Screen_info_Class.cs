using System;
using System.Drawing;
using System.Windows.Forms;

namespace GCC_Main_COMM_Fun
{
    /// <summary>
    /// The primary screen in logical (96 dpi) units and the window size that suits it:
    /// size n (0..4) is (n+2) times 350 by 200.
    /// </summary>
    public class Screen_info_Class
    {
        public int dpiX;
        public double LogicalScreenWidth;
        public double LogicalScreenHeight;

        public Screen_info_Class()
        {
            using (Graphics Desktop_Graphics = Graphics.FromHwnd(IntPtr.Zero))
                Reset_Screen_Info((int)Desktop_Graphics.DpiX);
        }

        public void Reset_Screen_Info(int dpi)
        {
            dpiX = dpi > 0 ? dpi : 96;
            Rectangle Bounds = Screen.PrimaryScreen.Bounds;
            LogicalScreenWidth = Bounds.Width * 96.0 / dpiX;
            LogicalScreenHeight = Bounds.Height * 96.0 / dpiX;
        }

        /// <summary>The largest window size (0..4) that fits the screen, 0 when none does.</summary>
        public int Get_Screen_Value()
        {
            int Factor = (int)Math.Min(LogicalScreenWidth / 350, LogicalScreenHeight / 200);
            return Math.Max(0, Math.Min(4, Factor - 2));
        }
    }
}
