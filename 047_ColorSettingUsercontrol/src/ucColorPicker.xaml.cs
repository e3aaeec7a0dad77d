/*
 * Draws the wheel bitmap once, when the control is built, then converts between wheel points and
 * colours through HSL in both directions. A press inside the circle, a drag while the mouse is
 * captured, or a changed hex entry all go through Pick. Pick stores the colour in current, redraws
 * the preview, box and marker, and raises OnColorChange. SetColor, and a hex entry that is
 * rejected or unchanged, only call Show, so no event is raised.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using UIEffect.WPF_Color_wheel;

namespace Color_Setting_Usercontrol
{
    /// <summary>
    /// Colour wheel (hue round the circle, white at the centre, full colour at the rim) with a
    /// preview and a "#RRGGBB" box. A pick by the user raises OnColorChange; SetColor only shows.
    /// </summary>
    public partial class ucColorPicker : UserControl
    {
        /// <summary>
        /// Radius, 80, is both the wheel's radius and its centre coordinate, so wheel points are
        /// measured from (80, 80).
        /// </summary>
        private const int Size = 160;
        private const double Radius = Size / 2.0;

        public event ColorChangeHandler OnColorChange;

        private Color current = Colors.White;

        public ucColorPicker()
        {
            InitializeComponent();
            Wheel_Img.Source = Draw_Wheel();
            Show(current);
        }

        public void SetColor(uint color)
        {
            SetColor(Color_Fun.Int_To_Color(color));
        }

        public void SetColor(Color color)
        {
            // Alpha is dropped so current stays opaque, like the output of Int_To_Color; Apply_Hex
            // relies on this when it compares the two.
            current = Color.FromRgb(color.R, color.G, color.B);
            Show(current);
        }

        /// <summary>
        /// Wheel point to colour: the angle (counter-clockwise from the right) is the hue, the
        /// distance from the centre (0 to 1) takes the lightness from 1 (white) to 0.5 (pure hue).
        /// </summary>
        private static Color Wheel_To_Color(double dx, double dy)
        {
            // r is clamped to 1, so a drag past the rim gives rim colours. For example, dx = 40
            // and dy = 0 give r = 0.5 and lightness 0.75.
            double r = Math.Min(1, Math.Sqrt(dx * dx + dy * dy) / Radius);
            // dy is negated because screen y grows downward, so a point straight above the centre
            // gives hue 90.
            double hue = Math.Atan2(-dy, dx) * 180 / Math.PI;
            System.Drawing.Color c = new HSLColor(hue, 1, 1 - r / 2).Color;
            return Color.FromRgb(c.R, c.G, c.B);
        }

        /// <summary>
        /// The inverse: where a colour sits on the wheel (colours darker than the rim sit on it).
        /// </summary>
        private static Point Color_To_Wheel(Color color)
        {
            HSLColor hsl = new HSLColor(System.Drawing.Color.FromArgb(color.R, color.G, color.B));
            // This inverts lightness = 1 - r / 2. Greys go to the centre, and a lightness below
            // 0.5 is clamped to the rim. For example, lightness 0.75 gives r = 0.5 × 80 = 40.
            double r = hsl.Saturation == 0 ? 0 : Math.Min(1, 2 * (1 - hsl.Lightness)) * Radius;
            double a = hsl.Hue * Math.PI / 180;
            // The y offset is subtracted to undo the negated dy in Wheel_To_Color.
            return new Point(Radius + r * Math.Cos(a), Radius - r * Math.Sin(a));
        }

        private static BitmapSource Draw_Wheel()
        {
            byte[] pixels = new byte[Size * Size * 4];
            for (int y = 0; y < Size; y++)
            {
                for (int x = 0; x < Size; x++)
                {
                    // Adding 0.5 samples each pixel's centre. Pixels outside the circle keep four
                    // zero bytes, which are transparent in Bgra32.
                    double dx = x + 0.5 - Radius, dy = y + 0.5 - Radius;
                    if (dx * dx + dy * dy > Radius * Radius)
                        continue;
                    Color c = Wheel_To_Color(dx, dy);
                    int i = (y * Size + x) * 4;
                    // Bgra32 stores each pixel as blue, green, red, alpha.
                    pixels[i] = c.B;
                    pixels[i + 1] = c.G;
                    pixels[i + 2] = c.R;
                    pixels[i + 3] = 255;
                }
            }
            return BitmapSource.Create(Size, Size, 96, 96, PixelFormats.Bgra32, null, pixels, Size * 4);
        }

        private void Show(Color color)
        {
            Preview_Rect.Fill = new SolidColorBrush(color);
            Hex_Box.Text = string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
            Point p = Color_To_Wheel(color);
            Canvas.SetLeft(Marker, p.X - Marker.Width / 2);
            Canvas.SetTop(Marker, p.Y - Marker.Height / 2);
        }

        private void Pick(Color color)
        {
            current = color;
            Show(color);
            // The mask clears alpha so listeners get 0xRRGGBB; white gives 0xFFFFFF.
            OnColorChange?.Invoke(this, new ColorEvent(Color_Fun.Color_To_Int(color) & 0x00ffffff));
        }

        private void Pick_At(Point p)
        {
            Pick(Wheel_To_Color(p.X - Radius, p.Y - Radius));
        }

        private void Wheel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(Wheel_Grid);
            double dx = p.X - Radius, dy = p.Y - Radius;
            // A press outside the circle is ignored. Once the mouse is captured, moving outside
            // still picks, through the clamp in Wheel_To_Color.
            if (dx * dx + dy * dy > Radius * Radius)
                return;
            Wheel_Grid.CaptureMouse();
            Pick_At(p);
        }

        private void Wheel_MouseMove(object sender, MouseEventArgs e)
        {
            if (Wheel_Grid.IsMouseCaptured)
                Pick_At(e.GetPosition(Wheel_Grid));
        }

        private void Wheel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Wheel_Grid.ReleaseMouseCapture();
        }

        private void Hex_Box_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                Apply_Hex();
        }

        private void Hex_Box_LostFocus(object sender, RoutedEventArgs e)
        {
            Apply_Hex();
        }

        /// <summary>
        /// "#RRGGBB" or "RRGGBB"; anything else puts the current colour back in the box.
        /// </summary>
        private void Apply_Hex()
        {
            string text = Hex_Box.Text.Trim().TrimStart('#');
            uint value;
            if (text.Length == 6 && uint.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                Color color = Color_Fun.Int_To_Color(value);
                // An unchanged colour raises no event. It falls through to Show, which normalises
                // the box text, so "ff0000" becomes "#FF0000".
                if (color != current)
                {
                    Pick(color);
                    return;
                }
            }
            Show(current);
        }
    }
}
