/*
 * A WPF button control like ucBtnType2 that shows a pattern image and colour rectangle and reports
 * left-button releases through NotifySelectedEvent. Its notifications are tagged 3. It adds a
 * second flag, bHighlight: full opacity requires both selection and highlight, and anything else
 * dims the control to 0.5. SetStatus sets the image and CurMode. The string-typed Zone, RgbType
 * and PinNum properties supply the values packed into each ucBtnSelectedEventArgs. Hover swaps the
 * cursor and border colour.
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
    /// ucBtnType3.xaml 的互動邏輯
    /// </summary>

    public partial class ucBtnType3 : UserControl
    {
        int rgbType = 1;
        public int mZone;
        /// <summary>
        /// Starts true, so until it is turned off only _selected decides the opacity.
        /// </summary>
        bool _highlight = true;

        /// <summary>
        /// Parsed with int.Parse, so null or non-numeric text throws when assigned.
        /// </summary>
        public string Zone
        {
            set { mZone = int.Parse(value); }
            get { return mZone.ToString(); }
        }

        /// <summary>
        /// Turning this off dims the control even while selected. Like bIsSelected, it recomputes
        /// opacity only on an actual change.
        /// </summary>
        public bool bHighlight
        {
            get { return _highlight; }
            set
            {
                if (value != this._highlight)
                {
                    this._highlight = value;
                    UC_Highlight();
                }
            }
        }

        public bool bIsSelected
        {
            get { return _selected; }
            set
            {
                if (value != this._selected)
                {
                    this._selected = value;
                    UC_Highlight();
                }
            }
        }

        private bool _selected = false;

        SolidColorBrush btnSelectedBursh = new SolidColorBrush(Colors.White);
        /// <summary>
        /// A delegate field, not an event, so = replaces existing subscribers while += adds one.
        /// </summary>
        public EventHandler<ucBtnSelectedEventArgs> NotifySelectedEvent;
        bool btnDown = false;

        public string RgbType
        {
            set { rgbType = int.Parse(value); }
            get { return rgbType.ToString(); }
        }

        /// <summary>
        /// Empty or null means pin -1 in the click notification; other text must parse as an int.
        /// </summary>
        public string PinNum { get; set; }

        /// <summary>
        /// Zero until SetStatus runs; the parameterless constructor never calls it.
        /// </summary>
        public int CurMode { get; private set; }

        public int xPos { get; private set; }

        public int yPos { get; private set; }


        public ucBtnType3()
        {
            InitializeComponent();

        }

        /// <summary>
        /// InitializeComponent has to run first so the ImgBtn and rect named in the XAML exist for
        /// SetStatus.
        /// </summary>
        public ucBtnType3(RgbCommon.PatternType _pt, System.Windows.Media.Brush _brush)
        {
            InitializeComponent();
            btnDown = false;
            SetStatus(_pt, _brush);
        }

        /// <summary>
        /// Unlisted pattern types show the static image. Passing no brush leaves rect's current
        /// fill, which is how callers change only the image.
        /// </summary>
        public void SetStatus(RgbCommon.PatternType pt, System.Windows.Media.Brush brush = null)
        {
            CurMode = (int)pt;

            switch (pt)
            {
                case RgbCommon.PatternType.Off:
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_OFF.png"));
                    break;

                case RgbCommon.PatternType.Breath:
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_PULSE.png"));
                    break;

                case RgbCommon.PatternType.Flash:
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_FLASH.png"));
                    break;

                case RgbCommon.PatternType.DFlash:
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_DuoFlash.png"));
                    break;

                case RgbCommon.PatternType.MixColor:
                case RgbCommon.PatternType.Auto:
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_CYCLE.png"));
                    break;

                case RgbCommon.PatternType.Wave:
                case RgbCommon.PatternType.DWave1:
                case RgbCommon.PatternType.SWave:
                case RgbCommon.PatternType.Wave1:
                case RgbCommon.PatternType.Wave2:
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_WAVE.png"));
                    break;

                case RgbCommon.PatternType.Customized:
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_Customized.png"));
                    break;
                case RgbCommon.PatternType.VGAMonitor:
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_Advanced.png"));
                    break;
                default:
                    ImgBtn.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/button_STATIC.png"));
                    break;
            }

            if (brush != null)
                rect.Fill = brush;
        }

        public int GetRgbType()
        {
            return rgbType;
        }

        /// <summary>
        /// Writes Opacity directly, bypassing both _selected and _highlight. A later change to
        /// either property recomputes opacity and overrides this.
        /// </summary>
        public void Selected(bool bSelected)
        {
            if (bSelected)
                this.Opacity = 1;
            else
                this.Opacity = 0.5;
        }

        public void FillRectColor(System.Windows.Media.Brush brush)
        {
            rect.Fill = brush;
        }

        public void SetPosition(int _x, int _y)
        {
            xPos = _x;
            yPos = _y;
        }

        /// <summary>
        /// Both flags true gives 1. Selected but highlight off gives 0.5, as does highlighted but
        /// not selected.
        /// </summary>
        private void UC_Highlight()
        {
            if (_selected && _highlight)
            {
                this.Opacity = 1;
            }
            else
            {
                this.Opacity = 0.5;
            }
        }

        /// <summary>
        /// The local copy keeps the null check and the call on the same delegate instance.
        /// </summary>
        protected virtual void OnUcBtnSelectedNotify(ucBtnSelectedEventArgs e)
        {
            EventHandler<ucBtnSelectedEventArgs> handler = NotifySelectedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Hand;
            rootBodr.BorderBrush = btnSelectedBursh;
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
            rootBodr.BorderBrush = Brushes.Transparent;
        }

        /// <summary>
        /// Handled stops the press from routing to ancestors.
        /// </summary>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btnDown = true;
            e.Handled = true;

        }

        /// <summary>
        /// Trace: Zone "5", RgbType 1, CurMode 2, PinNum "" yields args (3, "5", 1, 2, -1). The tag
        /// 3 lets a shared handler tell this control from ucBtnType2.
        /// </summary>
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            int pin = -1;
            if (!string.IsNullOrEmpty(this.PinNum))
                pin = int.Parse(this.PinNum);

            ucBtnSelectedEventArgs evt = new ucBtnSelectedEventArgs(3, this.Zone, rgbType, this.CurMode, pin);
            OnUcBtnSelectedNotify(evt);
            btnDown = false;
            e.Handled = true;
        }
    }
}
