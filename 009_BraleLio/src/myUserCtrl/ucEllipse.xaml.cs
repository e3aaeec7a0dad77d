/*
 * A WPF control that draws one LED as an ellipse with a mode label, holds its mode, colour, speed
 * and brightness, and reports them on click. A colour of 0 and the off mode both hide the ellipse.
 * Listed modes fill it with the "rainbow_brush_h" gradient cached at construction, and other modes
 * use a solid colour. Releasing the mouse after a press raises NotifySelectedEvent with a
 * ucEllipSelectedEventArgs snapshot that includes the group and serial number. Selection toggles
 * the Img2 overlay.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BraleLio.myUserCtrl
{
    /// <summary>
    /// ucEllipse.xaml 的互動邏輯
    /// </summary>
    public partial class ucEllipse : UserControl
    {
        private int _color = 0;
        /// <summary>
        /// Starts as off. Because iMode's setter skips unchanged values, assigning off first does
        /// nothing.
        /// </summary>
        private int _mode = (int)RgbCommon.PatternType.BtnColor_Off;
        private int _sp_Lv = 4;
        private int _bri_Lv = 4;
        private bool _selected = false;

        public EventHandler<ucEllipSelectedEventArgs> NotifySelectedEvent;
        private bool btnDown = false;
        /// <summary>
        /// Set when the last mode change applied the gradient. The next non-rainbow mode then
        /// replaces the colour with white rather than restoring the old one.
        /// </summary>
        private bool bRainbowColor = false;  // Rainbow color is the setting for specific mode

        private LinearGradientBrush rainbow_brush; 

        public int iGroup { get; set; }

        public int iSn { get; set; }

        public int xPos { get; set; }
        public int yPos { get; set; }

        /// <summary>
        /// Runs FillRainbowColor and updates the label, but only on a change.
        /// </summary>
        public int iMode {
            get {
                return _mode;
            }
            set {
                if(_mode!= value) {
                    _mode = value;
                    FillRainbowColor();
                    txblk_Mode.Text = _mode.ToString();
                }
            }
        }

        /// <summary>
        /// Only a changed value is repainted. Setting 0 hides the ellipse.
        /// </summary>
        public int iColor {
            get {
                return _color;
            }
            set {
                if(_color!= value) {
                    _color = value;
                    SetColor(_color);
                }
            }
        }

        /// <summary>
        /// iSpeedLv and iBrightnessLv are only stored here and passed along in the selection args.
        /// </summary>
        public int iSpeedLv {
            get {
                return _sp_Lv;
            }
            set {
                if(value!=_sp_Lv) {
                    _sp_Lv = value;
                }
            }
        }

        public int iBrightnessLv {
            get {
                return _bri_Lv;
            }
            set {
                if (value != _bri_Lv) {
                    _bri_Lv = value;
                }
            }
        }
 
        public bool bIsSelected {
            get {
                return _selected;
            }
            set {
                if(_selected!=value) {
                    _selected = value;
                    UC_Highlight();
                }
            }
        }

        public ucEllipse()
        {
            InitializeComponent();

            iGroup = 0;
            iSpeedLv = 4;
            iBrightnessLv = 4;
            txblk_Mode.Text = _mode.ToString();
            // Cached once. FindResource throws if the key cannot be resolved.
            rainbow_brush = (LinearGradientBrush)this.FindResource("rainbow_brush_h");
        }

        private void UC_Highlight()
        {
            if(_selected==true) {
                this.Img2.Visibility = Visibility.Visible;
            }
            else {
                // Hidden rather than Collapsed keeps the overlay's layout space.
                this.Img2.Visibility = Visibility.Hidden;
            }
        }

        private void SetColor(int _c)
        {
            // Returns without touching Fill, so the last brush reappears if the ellipse is later
            // made visible by a mode change.
            if(_c==0) {
                this.ellip.Visibility = Visibility.Hidden;
                return;
            }
            else {
                bool bRainbowMode = false;
                // Cycling is not in this list, so it gets a solid fill here.
                switch ((RgbCommon.PatternType)_mode) {
                    case RgbCommon.PatternType.BtnColor_BlendingPulse:
                    case RgbCommon.PatternType.BtnColor_Cpu_Temp:
                    case RgbCommon.PatternType.CpuFan_Temp_Level:
                    case RgbCommon.PatternType.CpuFan_Backflow:
                    case RgbCommon.PatternType.BtnColor_3Ps2_Temp:
                        bRainbowMode = true;
                        break;
                }

                // In a gradient mode the fill is left as the gradient and only visibility is
                // restored.
                if (!bRainbowMode) {
                    SolidColorBrush _brs = new SolidColorBrush(Color_Setting_Usercontrol.Color_Fun.Int_To_Color((uint)_c));
                    this.ellip.Fill = _brs;
                }
                if (ellip.Visibility == Visibility.Hidden)
                    this.ellip.Visibility = Visibility.Visible;
            }
        }

        private void FillRainbowColor()
        {           
            switch ((RgbCommon.PatternType)_mode) {
                // Hides without clearing _color, so switching to a solid mode later redraws that
                // colour through SetColor.
                case RgbCommon.PatternType.BtnColor_Off:
                    this.ellip.Visibility = Visibility.Hidden;
                    bRainbowColor = false;
                    return;              
                case RgbCommon.PatternType.BtnColor_BlendingPulse:
                case RgbCommon.PatternType.BtnColor_Cpu_Temp:
                case RgbCommon.PatternType.CpuFan_Temp_Level:
                case RgbCommon.PatternType.CpuFan_Backflow:
                case RgbCommon.PatternType.BtnColor_3Ps2_Temp:
                    bRainbowColor = true;
                    this.ellip.Fill = rainbow_brush;
                    if(ellip.Visibility==Visibility.Hidden)
                        ellip.Visibility = Visibility.Visible;
                    break;
                default:
                    if(_mode!=(int)RgbCommon.PatternType.BtnColor_Off) {
                        // Example: leaving BlendingPulse for a mode in this branch while _color is
                        // 0x123456 overwrites _color with 0x00ffffff and paints white. A nonzero
                        // colour with no preceding gradient mode is repainted unchanged.
                        if(_color==0||bRainbowColor) {
                            _color = 0x00ffffff;
                            ellip.Fill = new SolidColorBrush(Colors.White);
                            if (ellip.Visibility == Visibility.Hidden) {
                                this.ellip.Visibility = Visibility.Visible;
                            }
                        }
                        else {
                            SetColor(_color);
                        }
                    }

                    bRainbowColor = false;
                    break;
            }
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Unlike the release handler's counterpart in the other controls, this handler does
            // not mark the event handled, so it still bubbles.
            btnDown = true;
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if(btnDown) {
                // Values are captured at release time, after any mode-driven colour reset.
                ucEllipSelectedEventArgs arg = new ucEllipSelectedEventArgs(iGroup, iSn, _mode, _color, _sp_Lv,_bri_Lv);
                OnUcEllipseSelectedNotify(arg);
                btnDown = false;
            }
        }

        protected virtual void OnUcEllipseSelectedNotify(ucEllipSelectedEventArgs e)
        {
            NotifySelectedEvent?.Invoke(this, e);
        }
    }

    /// <summary>
    /// Read-only outside its constructor, so a handler sees a fixed snapshot of the LED's state at
    /// the click.
    /// </summary>
    public class ucEllipSelectedEventArgs :EventArgs
    {
        public int argGroup { get; private set; }
        public int argSn { get; private set; }
        public int argMode { get; private set; }
        public int argColor { get; private set; }

        public int argSpLv { get; private set; }
        public int argBriLv { get; private set; }

        public ucEllipSelectedEventArgs(int _grp,int _sn,int _mode, int _color, int _spLv,int _briLv)
        {
            argGroup = _grp;
            argSn = _sn;
            argMode = _mode;
            argColor = _color;
            argSpLv = _spLv;
            argBriLv = _briLv;
        }
    }
}
