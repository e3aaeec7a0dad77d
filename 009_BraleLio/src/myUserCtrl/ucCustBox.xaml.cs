/*
 * A WPF control for one custom scene box: a mode icon, a colour area and a period text box
 * (myTxbBox). Setting lMode redraws the icon and colour area through SetMode. Rainbow modes show
 * the "rainbow_brush_h" gradient, and colour writes are ignored while one is active. The period is
 * clamped to 5..60 whenever it is read and whenever the box is deselected. Clicking the box or
 * focusing its text box raises UcSelectedEvent with the box index. Selection shows through opacity
 * and by moving focus into or out of the text box.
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
    /// ucCustBox.xaml 的互動邏輯
    /// </summary>
    public partial class ucCustBox : UserControl
    {
        /// <summary>
        /// A public delegate field raised both on click release and when the text box gains focus.
        /// </summary>
        public EventHandler<ucSceneSelectedEventArgs> UcSelectedEvent;
        /// <summary>
        /// Passed to Int_To_Color as a uint whenever the colour area is repainted outside rainbow
        /// and off modes.
        /// </summary>
        private int _color = 0x00ff0000;
        /// <summary>
        /// _spLv and _briLv are only stored and returned; nothing in this control draws from them.
        /// </summary>
        private int _spLv = 3;
        private int _briLv = 3;
        private int _mode = 0;
        /// <summary>
        /// Defaults to 5, the lower bound used by ChkPeroidValue.
        /// </summary>
        private int _peroid = 5;
        private bool _selected = false;
        private bool btnDown = false;
        /// <summary>
        /// Stays 999 until boxIndex receives a parsable string. This value goes into every
        /// selection event.
        /// </summary>
        private int _boxIdx = 999;
        SolidColorBrush btnSelectedBursh = new SolidColorBrush(Colors.White);

        /// <summary>
        /// The setter calls SetMode even when the value is unchanged, so assigning the same mode
        /// still redraws.
        /// </summary>
        public int lMode {
            get { return _mode; }
            set {
                _mode = value;
                SetMode();
            }
        }

        public int lColor {
            get { return _color; }
            set {
                // While a rainbow mode is active, the write is dropped entirely and _color keeps
                // its old value. Leaving the rainbow mode then shows that older colour.
                if(!IsRainbowColorMode()) {
                    _color = value;
                    SetColor();
                }
            }
        }

        public int lSpLv {
            get { return _spLv; }
            set {
                _spLv = value;
            }
        }

        public int lBriLv {
            get { return _briLv; }
            set {
                _briLv = value;
            }
        }

        /// <summary>
        /// Reading has a side effect: ChkPeroidValue clamps the text box value and writes it back.
        /// For example, a text box holding 3 becomes 5 and the getter returns 5; 75 becomes 60.
        /// </summary>
        public int Peroid {
            get {
                ChkPeroidValue();
                return _peroid;
            }
            set {
                // The setter does not clamp. It pushes the raw value into the text box, and the
                // clamp applies on the next read or on deselection.
                _peroid = value;
                SetPeroid();
            }
        }

        public string boxIndex {
            get {
                return _boxIdx.ToString();
            }
            set {
                // Text that does not parse leaves the previous index in place.
                set_idx(value);
            }
        }

        public bool bIsSelected {
            get {
                return _selected;
            }
            set {
                // UC_Highlight runs only on an actual change, so repeated assignments do not move
                // focus again.
                if(_selected!= value) {
                    _selected = value;
                    UC_Highlight();
                }
            }
        }

        public ucCustBox()
        {
            InitializeComponent();
            // Focusing the text box counts as selecting this box (see txbx_GotFocus).
            myTxbBox.myGotFocusEvent += new EventHandler(txbx_GotFocus);
        }

        /// <summary>
        /// Changes only the icon and the optional fill, not _mode, so IsRainbowColorMode and lMode
        /// are unaffected. Its wave cases differ from SetMode's: here Wave_p1 and wave_reverse get
        /// the wave image, while in SetMode the two _Temp types do.
        /// </summary>
        public void SetStatus(RgbCommon.PatternType pt, Brush brush=null)
        {
            switch (pt) {
                case RgbCommon.PatternType.BtnColor_Off: // Indicate off mode
                    Img_Mode.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_OFF.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_Pulse: // Indicate pulse mode
                    Img_Mode.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_PULSE.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_Flash: // Indicate flash mode
                    Img_Mode.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_FLASH.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_DuoFlash: // Indicate flash mode
                    Img_Mode.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_DuoFlash.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_Cycling: // Indicate cycle mode
                case RgbCommon.PatternType.BtnColor_BlendingPulse:
                    Img_Mode.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_CYCLE.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_Wave:
                case RgbCommon.PatternType.BtnColor_Wave_p1:
                case RgbCommon.PatternType.BtnColor_wave_reverse: // Indicate wave mode
                    Img_Mode.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_WAVE.png"));
                    break;

                default:
                    Img_Mode.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_STATIC.png"));
                    break;
            }

            if(brush!=null) {
                rect_ColorArea.Fill = brush;
            }
        }

        /// <summary>
        /// Paints the given value without storing it in _color, so a later SetMode or lColor write
        /// repaints from _color.
        /// </summary>
        public void SetColor(int _c)
        {
            if(!IsRainbowColorMode()) {
                rect_ColorArea.Fill = new SolidColorBrush(Color_Setting_Usercontrol.Color_Fun.Int_To_Color((uint)_c)); 
            }
        }

        /// <summary>
        /// On deselection the period is clamped before focus leaves the text box, so the box never
        /// ends up showing an out-of-range value.
        /// </summary>
        private void UC_Highlight()
        {
            if(_selected==true) {
                this.Opacity = 1.0;
                myTxbBox.SetFocus();
            } else {
                this.Opacity = 0.5;
                ChkPeroidValue();
                myTxbBox.RemoveFocus();
            }
        }

        private void SetMode()
        {
            // Remembered so the colour area can be painted black after the icon switch.
            bool bOff = false;
            RgbCommon.PatternType pt = (RgbCommon.PatternType)_mode;
            switch (pt) {
                case RgbCommon.PatternType.BtnColor_Off: // Indicate off mode
                    bOff = true;
                    Img_Mode.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_OFF.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_Pulse: // Indicate pulse mode
                    Img_Mode.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_PULSE.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_Flash: // Indicate flash mode
                    Img_Mode.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_FLASH.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_DuoFlash: // Indicate flash mode
                    Img_Mode.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_DuoFlash.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_Cycling: // Indicate cycle mode
                case RgbCommon.PatternType.BtnColor_BlendingPulse:
                    Img_Mode.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_CYCLE.png"));
                    break;

                case RgbCommon.PatternType.BtnColor_Wave:
                case RgbCommon.PatternType.BtnColor_2Ps2_Temp:
                case RgbCommon.PatternType.BtnColor_3Ps2_Temp: // Indicate wave mode
                    Img_Mode.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_WAVE.png"));
                    break;

                default:
                    Img_Mode.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_STATIC.png"));
                    break;
            }

            // Order of precedence: a rainbow mode shows the gradient, then off shows black, and
            // otherwise the stored _color is used. For example, Cycling shows the gradient
            // whatever _color holds.
            if(IsRainbowColorMode()) {
                // FindResource throws if the "rainbow_brush_h" key cannot be resolved from this
                // control's resources.
                rect_ColorArea.Fill = (LinearGradientBrush)this.FindResource("rainbow_brush_h");
                return;
            } else if(bOff) {
                rect_ColorArea.Fill = new SolidColorBrush(Colors.Black);
                return;
            }

            rect_ColorArea.Fill = new SolidColorBrush(Color_Setting_Usercontrol.Color_Fun.Int_To_Color((uint)_color));
        }

        private void SetColor()
        {
            if(!IsRainbowColorMode()) {
                rect_ColorArea.Fill = new SolidColorBrush(Color_Setting_Usercontrol.Color_Fun.Int_To_Color((uint)_color));
            }
        }

        private void SetPeroid()
        {
            // Only the text box is updated here; _peroid is read back from it by ChkPeroidValue.
            myTxbBox.m_Value = _peroid;
        }

        private void set_idx(string sIdx)
        {
            // TryParse overwrites iVal even on failure, but it is only used on success.
            int iVal = 999;
            if(Int32.TryParse(sIdx,out iVal)) {
                _boxIdx = iVal;
            }
        }

        private void ChkPeroidValue()
        {
            // Limits the text box value to 5..60 and writes it back, so the displayed value and
            // _peroid agree.
            if(myTxbBox.m_Value<5) {
                myTxbBox.m_Value = 5;
            }
            else if(myTxbBox.m_Value>60) {
                myTxbBox.m_Value = 60;
            }
            _peroid = myTxbBox.m_Value;
        }

        private bool IsRainbowColorMode()
        {
            // These patterns take the gradient instead of a solid colour. Several of them reach
            // the static-image default in SetMode's switch.
            RgbCommon.PatternType pt = (RgbCommon.PatternType)_mode;
            switch (pt) {
                case RgbCommon.PatternType.BtnColor_Cycling:
                case RgbCommon.PatternType.BtnColor_BlendingPulse:
                case RgbCommon.PatternType.BtnColor_Cpu_Temp:
                case RgbCommon.PatternType.CpuFan_Temp_Level:
                case RgbCommon.PatternType.CpuFan_Backflow:
                case RgbCommon.PatternType.BtnColor_2Ps2_Temp:
                case RgbCommon.PatternType.BtnColor_3Ps2_Temp:
                    return true;
            }

            return false;           
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Hand;
            bodr_Cust.BorderBrush = btnSelectedBursh;
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            bodr_Cust.BorderBrush = System.Windows.Media.Brushes.Transparent;
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btnDown = true;
            e.Handled = true;
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Fires only if the press started on this control, so a release after dragging in from
            // elsewhere is ignored.
            if(btnDown) {
                btnDown = false;
                ucSceneSelectedEventArgs arg = new ucSceneSelectedEventArgs(_boxIdx);
                OnUcSceneSelectedNotify(arg);
            }
            // Handled is set either way so the release does not bubble to parent elements.
            e.Handled = true;
        }

        /// <summary>
        /// Raises the same selection event as a click, without any press check.
        /// </summary>
        private void txbx_GotFocus(object sender, EventArgs e)
        {
            ucSceneSelectedEventArgs arg = new ucSceneSelectedEventArgs(_boxIdx);
            OnUcSceneSelectedNotify(arg);
        }

        protected virtual void OnUcSceneSelectedNotify(ucSceneSelectedEventArgs e)
        {
            UcSelectedEvent?.Invoke(this, e);
        }
    }
}
