/*
 * A WPF control for one LED button. It shows an image picked from a pattern type and a colour
 * rectangle, and reports clicks. SetStatus records the pattern as CurMode and loads the matching
 * packed image. Releasing the left button builds a ucBtnSelectedEventArgs from Zone, rgbType,
 * CurMode and the parsed PinNum, then raises NotifySelectedEvent. Selection shows as opacity: 1.0
 * when selected and 0.5 when not. Hovering swaps the cursor and border brush.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BraleLio.myUserCtrl
{
    /// <summary>
    /// ucBtnType1.xaml 的互動邏輯
    /// </summary>
    public partial class ucBtnType1 : UserControl
    {
        /// <summary>
        /// Starts at 1. RgbType exposes it as a string and GetRgbType as an int.
        /// </summary>
        private int rgbType = 1;
        private bool _selected = false;
        /// <summary>
        /// A public delegate field rather than an event, so subscribers attach with +=. It is
        /// raised from the left-button-up handler.
        /// </summary>
        public EventHandler<ucBtnSelectedEventArgs> NotifySelectedEvent;
        /// <summary>
        /// Set by the press handler and cleared by the release handler after it has notified.
        /// </summary>
        private bool btnDown = false;
        public int mZone = 1;
        SolidColorBrush btnSelectedBursh = new SolidColorBrush(Colors.White);

        /// <summary>
        /// The string form is what goes into the selection event args. The setter uses int.Parse,
        /// so non-numeric text throws FormatException and null throws ArgumentNullException. For
        /// example, "3" stores 3 and reads back as "3".
        /// </summary>
        public string Zone {
            get {
                return mZone.ToString();
            }
            set {
                mZone = int.Parse(value);
            }
        }

        /// <summary>
        /// Parsed only on mouse release. Null or empty yields pin -1 in the event args, and
        /// non-numeric text throws there.
        /// </summary>
        public string PinNum { get; set; }

        /// <summary>
        /// UC_Highlight runs only when the value actually changes, so assigning the current value
        /// does not reapply the opacity.
        /// </summary>
        public bool bIsSelected
        {
            get {
                return _selected;
            }
            set {
                if (_selected != value) {
                    _selected = value;
                    UC_Highlight();
                }
            }
        }

        /// <summary>
        /// Holds the integer value of the pattern last passed to SetStatus. It stays 0 if the
        /// parameterless constructor is used and SetStatus is never called.
        /// </summary>
        public int CurMode { get; private set; }

        public string RgbType
        {
            get {
                return rgbType.ToString();
            }
            set {
                rgbType = int.Parse(value);
            }
        }

        public int xPos { get; private set; }
        public int yPos { get; private set; }

        public ucBtnType1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the image and, when the brush is non-null, the fill in one step.
        /// </summary>
        public ucBtnType1(RgbCommon.PatternType _pt,System.Windows.Media.Brush _brush)
        {
            InitializeComponent();
            btnDown = false;
            SetStatus(_pt, _brush);
        }

        /// <summary>
        /// Each case only swaps the image source. Any pattern not listed falls to the static image,
        /// and a null brush leaves the current fill unchanged. For example, BtnColor_Wave_p1 loads
        /// the wave image.
        /// </summary>
        public void SetStatus(RgbCommon.PatternType pt, System.Windows.Media.Brush brush=null)
        {
            CurMode = (int)pt;

            switch (pt) {
                case RgbCommon.PatternType.BtnColor_Off: // Indicate off mode
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_OFF.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_Pulse: // Indicate pulse mode
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_PULSE.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_Flash: // Indicate flash mode
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_FLASH.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_DuoFlash: // Indicate flash mode
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_DuoFlash.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_Cycling: // Indicate cycle mode
                // Cycling and BlendingPulse share the cycle image.
                case RgbCommon.PatternType.BtnColor_BlendingPulse:
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_CYCLE.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_Wave:
                case RgbCommon.PatternType.BtnColor_Wave_p1:
                // All the wave variants and both _Temp types share the wave image.
                case RgbCommon.PatternType.BtnColor_2Ps2_Temp:
                case RgbCommon.PatternType.BtnColor_3Ps2_Temp:
                case RgbCommon.PatternType.BtnColor_wave_reverse:
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_WAVE.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_CUSTOMIZED:
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_Customized.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_ADVANCED:
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_Advanced.png"));
                    break;

                default:
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_STATIC.png"));
                    break;
            }

            // Skipping a null brush lets callers change only the icon and keep the previous
            // colour.
            if(brush!=null) {
                rect.Fill = brush;
            }
        }

        public int GetRgbType()
        {
            return rgbType;
        }

        /// <summary>
        /// Writes _selected directly and sets the opacity on every call, unlike bIsSelected, which
        /// acts only on a change.
        /// </summary>
        public void Selected(bool bSelected)
        {
            _selected = bSelected;
            if(bSelected) {
                this.Opacity = 1.0;
            }
            else {
                this.Opacity = 0.5;
            }
        }

        public void FillRectColor(Brush brush)
        {
            rect.Fill = brush;
        }

        public void SetPosition(int _x,int _y)
        {
            xPos = _x;
            yPos = _y;
        }

        private void UC_Highlight()
        {
            if(_selected==true) {
                this.Opacity = 1.0;
            }
            else {
                this.Opacity = 0.5;
            }
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            // The hover border uses the white brush created at construction. MouseLeave restores a
            // transparent border.
            this.Cursor = System.Windows.Input.Cursors.Hand;
            rootBodr.BorderBrush = btnSelectedBursh;
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            rootBodr.BorderBrush = System.Windows.Media.Brushes.Transparent;
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btnDown = true;
            // Marking the event handled stops it from bubbling to parent elements.
            e.Handled = true;
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // -1 marks "no pin" when PinNum is unset.
            int iPin = -1;
            if (!string.IsNullOrEmpty(PinNum)) {
                iPin = int.Parse(PinNum);
            }
            // The first argument is the literal 1. Zone goes in as its string form.
            ucBtnSelectedEventArgs arg = new ucBtnSelectedEventArgs(1, Zone, rgbType,CurMode, iPin);
            OnUcBtnSelectedNotify(arg);
            btnDown = false;
            e.Handled = true;
        }

        protected virtual void OnUcBtnSelectedNotify(ucBtnSelectedEventArgs e)
        {
            // The null-conditional call makes raising with no subscribers a no-op.
            NotifySelectedEvent?.Invoke(this, e);
        }
    }
}
