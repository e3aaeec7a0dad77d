using System.Windows.Media;

namespace BelteFen
{
    /// <summary>
    /// Settings of the sync page: pattern, speed and brightness as stored in the XML, and the
    /// preview brush whose colour is the one the pattern shows.
    /// </summary>
    public class RGB_SyncPattern_info_Class
    {
        public SolidColorBrush BG_Brush { get; set; } = new SolidColorBrush();
        public int Pattern_Type { get; set; }
        public int Speed { get; set; }
        public int Brighiness { get; set; }

        /// <summary>Preview colour as 0xAARRGGBB.</summary>
        public uint Color_ArgbValue
        {
            get { return ((uint)BG_Brush.Color.A << 24) | Color_rgbValue; }
        }

        /// <summary>Preview colour as 0xRRGGBB.</summary>
        public uint Color_rgbValue
        {
            get { return ((uint)BG_Brush.Color.R << 16) | ((uint)BG_Brush.Color.G << 8) | BG_Brush.Color.B; }
        }
    }
}
