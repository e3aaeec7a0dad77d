/*
 * Draws one clickable zone button that shows the current lighting pattern as an icon over a
 * coloured rectangle and tells a listener when it is clicked. Callers set mZone, RgbType and
 * PinNum, call SetStatus to record the mode and icon, and set bIsSelected to highlight or dim the
 * button. On release, the click reports these values through NotifySelectedEvent. SetPosition only
 * stores coordinates for callers to read.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BraleLio.myUserCtrl
{
    /// <summary>
    /// Zone button of type 5, as the layout's btn_type="5" draws it; a click reports
    /// ucBtnSelectedEventArgs with button type 5, like ucBtnType1..3 do for theirs.
    /// </summary>
    public partial class ucBtnType5 : UserControl
    {
        /// <summary>
        /// Parsed from RgbType; it starts at 1 and is sent with every click report.
        /// </summary>
        private int rgbType = 1;
        private bool _selected = false;
        public int mZone;
        public EventHandler<ucBtnSelectedEventArgs> NotifySelectedEvent;

        public string RgbType
        {
            // Text that is not an integer makes int.Parse throw.
            set { rgbType = int.Parse(value); }
            get { return rgbType.ToString(); }
        }

        public string PinNum { get; set; }

        public int CurMode { get; private set; }

        public int xPos { get; private set; }

        public int yPos { get; private set; }

        /// <summary>Selected buttons show at full opacity, the others at half.</summary>
        public bool bIsSelected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                this.Opacity = value ? 1 : 0.5;
            }
        }

        public ucBtnType5()
        {
            InitializeComponent();
        }

        /// <summary>Shows the pattern's icon; a null brush keeps the current fill.</summary>
        public void SetStatus(RgbCommon.PatternType pt, Brush brush = null)
        {
            // The mode is recorded first, so a later click reports it even when the brush is null
            // and the fill is kept.
            CurMode = (int)pt;
            string icon;
            switch (pt)
            {
                case RgbCommon.PatternType.Off: icon = "button_OFF"; break;
                case RgbCommon.PatternType.Breath: icon = "button_PULSE"; break;
                case RgbCommon.PatternType.Flash: icon = "button_FLASH"; break;
                case RgbCommon.PatternType.DFlash: icon = "button_DuoFlash"; break;
                // Mix colour and auto both show the cycle icon, all wave variants show one icon,
                // and unlisted patterns show the static icon.
                case RgbCommon.PatternType.MixColor:
                case RgbCommon.PatternType.Auto: icon = "button_CYCLE"; break;
                case RgbCommon.PatternType.Wave:
                case RgbCommon.PatternType.DWave1:
                case RgbCommon.PatternType.SWave:
                case RgbCommon.PatternType.Wave1:
                case RgbCommon.PatternType.Wave2: icon = "button_WAVE"; break;
                case RgbCommon.PatternType.Customized: icon = "button_Customized"; break;
                case RgbCommon.PatternType.ARGB20_FUNCTIONS: icon = "button_Advanced"; break;
                default: icon = "button_STATIC"; break;
            }
            // The icon is a pack URI into the application's Images/click folder, named after the
            // pattern.
            ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/" + icon + ".png"));
            if (brush != null)
                rect.Fill = brush;
        }

        public void FillRectColor(Brush brush)
        {
            rect.Fill = brush;
        }

        public void SetPosition(int _x, int _y)
        {
            xPos = _x;
            yPos = _y;
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
            // The white border marks hover only and is cleared on leave, independent of the
            // selection opacity.
            rootBodr.BorderBrush = Brushes.White;
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
            rootBodr.BorderBrush = Brushes.Transparent;
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Handling the press keeps it from bubbling to parent elements; the report waits for
            // the release.
            e.Handled = true;
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // An empty or unset PinNum goes out as -1; any other value must parse as an integer,
            // or int.Parse throws.
            int pin = string.IsNullOrEmpty(PinNum) ? -1 : int.Parse(PinNum);
            NotifySelectedEvent?.Invoke(this, new ucBtnSelectedEventArgs(5, mZone.ToString(), rgbType, CurMode, pin));
            // The release is marked handled whether or not a listener is attached.
            e.Handled = true;
        }
    }
}
