/*
 * Edits a fan curve on a canvas. The slope/stair points and the fixed-speed points live in
 * separate lists, each with a deep-copied original, and ShownPairs picks by Mode which list Draw
 * and dragging work on. Setup fills the lists, and optionally the originals too; Get hands out
 * copies, and IsChanged compares everything against the originals. Most dependency properties
 * redraw on change. A drag runs as a press on a handle, then moves that rewrite the point in
 * place, then a release that raises Changed once. m_bUpdating is set while code pushes values into
 * the radio buttons and the slider, so their handlers don't report those values as edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.Globalization.Temperature;
using Norrano.OxyPlotGCC.Fan;

namespace MB.TORDARA.EZTune.Fan
{
    /// <summary>
    /// The fan curve editor of the advanced fan page: a slope or stair curve (one set of points
    /// for both, the kinds that Options offers) and the fixed-speed curve, kept as it was set up
    /// and shown while Mode is Fixed; points are dragged on the chart, whose first and last points
    /// stay put. It keeps the values it was set up with (the originals), so
    /// IsChanged tells whether anything was edited since. Changed and ModeChanged are raised only
    /// for the user's edits.
    /// </summary>
    public partial class FanGroupPlotModel : UserControl
    {
        public static readonly RoutedEvent ChangedEvent = EventManager.RegisterRoutedEvent(
            "Changed", RoutingStrategy.Bubble, typeof(FanConfigChangedRoutedEventHandler), typeof(FanGroupPlotModel));

        public static readonly RoutedEvent ModeChangedEvent = EventManager.RegisterRoutedEvent(
            "ModeChanged", RoutingStrategy.Bubble, typeof(FanConfigModeChangedRoutedEventHandler), typeof(FanGroupPlotModel));

        /// <summary>
        /// Register infers each property's type from its default value, so the literal must match
        /// the getter's cast: 0 makes FanSpeed an int, 0f makes SoundLevel a float, and 3.0 makes
        /// the interval a double.
        /// </summary>
        public static readonly DependencyProperty ModeProperty = Register("Mode", FanConfigMode.Slope_Stepping, (c, e) => c.ShowMode());
        public static readonly DependencyProperty OriginalModeProperty = Register("OriginalMode", FanConfigMode.Slope_Stepping, null);
        public static readonly DependencyProperty AutoFanStopStatusProperty = Register("AutoFanStopStatus", false, (c, e) => c.ApplyAutoFanStop((bool)e.NewValue));
        public static readonly DependencyProperty AutoFanStopOriginalStatusProperty = Register("AutoFanStopOriginalStatus", false, null);
        public static readonly DependencyProperty DeltaTemperatureIntervalProperty = Register("DeltaTemperatureInterval", 3.0, (c, e) => c.ShowDeltaTemperature());
        /// <summary>
        /// Options and Mode both go through ShowMode, so changing either one refreshes the radio
        /// buttons and the curve.
        /// </summary>
        public static readonly DependencyProperty OptionsProperty = Register("Options", FanChartOptions.Slope | FanChartOptions.StairStep, (c, e) => c.ShowMode());
        public static readonly DependencyProperty TemperatureValueProperty = Register("TemperatureValue", 0.0, (c, e) => c.Draw());
        public static readonly DependencyProperty TemperatureUnitProperty = Register("TemperatureUnit", TemperatureUnits.Celsius, (c, e) => c.Draw());
        public static readonly DependencyProperty FanSpeedProperty = Register("FanSpeed", 0, (c, e) => c.Draw());
        public static readonly DependencyProperty SoundLevelProperty = Register("SoundLevel", 0f, (c, e) => c.Draw());
        public static readonly DependencyProperty SoundLevelVisibilityProperty = Register("SoundLevelVisibility", Visibility.Collapsed, (c, e) => c.Draw());

        /// <summary>
        /// Upper bound for the stop temperature chosen when auto stop is switched on without a
        /// usable original; see ApplyAutoFanStop.
        /// </summary>
        private const double VAL_DEFAULT_STOP_TEMPERATURE = 30;

        /// <summary>
        /// The slope/stair points, changed in place while dragging; Copy keeps these instances
        /// apart from callers' lists and from the originals.
        /// </summary>
        private List<WorkloadTemperaturePair> m_smartPairs = new List<WorkloadTemperaturePair>();
        private List<WorkloadTemperaturePair> m_fixedPairs = new List<WorkloadTemperaturePair>();
        /// <summary>
        /// Snapshots that IsChanged compares against and that Setup(true) restores from.
        /// </summary>
        private List<WorkloadTemperaturePair> m_originalSmartPairs = new List<WorkloadTemperaturePair>();
        private List<WorkloadTemperaturePair> m_originalFixedPairs = new List<WorkloadTemperaturePair>();
        private double m_originalDeltaTemperature = 3.0;
        /// <summary>
        /// True while code sets controls itself; the slider and radio handlers return early so
        /// those sets are not taken as the user's edits.
        /// </summary>
        private bool m_bUpdating;
        /// <summary>
        /// Index in ShownPairs of the handle being dragged, or -1 when no drag is in progress; the
        /// handles built by Draw carry the same index in Tag.
        /// </summary>
        private int m_dragIndex = -1;

        public FanGroupPlotModel()
        {
            // Guarded so the Checked and ValueChanged handlers ignore any values the XAML sets
            // while it loads.
            m_bUpdating = true;
            InitializeComponent();
            m_bUpdating = false;
            // Pushes the initial Mode, Options and interval into the controls and draws, because
            // default values fire no change callbacks.
            ShowMode();
            ShowDeltaTemperature();
        }

        public event FanConfigChangedRoutedEventHandler Changed
        {
            add { AddHandler(ChangedEvent, value); }
            remove { RemoveHandler(ChangedEvent, value); }
        }

        public event FanConfigModeChangedRoutedEventHandler ModeChanged
        {
            add { AddHandler(ModeChangedEvent, value); }
            remove { RemoveHandler(ModeChangedEvent, value); }
        }

        public FanConfigMode Mode
        {
            get { return (FanConfigMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        public FanConfigMode OriginalMode
        {
            get { return (FanConfigMode)GetValue(OriginalModeProperty); }
            set { SetValue(OriginalModeProperty, value); }
        }

        /// <summary>
        /// Whether the fan stops below the curve's first temperature; switching it moves the
        /// first point of the slope/stair curve off 0 °C or back to it.
        /// </summary>
        public bool AutoFanStopStatus
        {
            get { return (bool)GetValue(AutoFanStopStatusProperty); }
            set { SetValue(AutoFanStopStatusProperty, value); }
        }

        public bool AutoFanStopOriginalStatus
        {
            get { return (bool)GetValue(AutoFanStopOriginalStatusProperty); }
            set { SetValue(AutoFanStopOriginalStatusProperty, value); }
        }

        public double DeltaTemperatureInterval
        {
            get { return (double)GetValue(DeltaTemperatureIntervalProperty); }
            set { SetValue(DeltaTemperatureIntervalProperty, value); }
        }

        /// <summary>
        /// The curve kinds offered besides the fixed speed.
        /// </summary>
        public FanChartOptions Options
        {
            get { return (FanChartOptions)GetValue(OptionsProperty); }
            set { SetValue(OptionsProperty, value); }
        }

        /// <summary>
        /// The temperature (°C) the fan follows now, marked on the chart.
        /// </summary>
        public double TemperatureValue
        {
            get { return (double)GetValue(TemperatureValueProperty); }
            set { SetValue(TemperatureValueProperty, value); }
        }

        public TemperatureUnits TemperatureUnit
        {
            get { return (TemperatureUnits)GetValue(TemperatureUnitProperty); }
            set { SetValue(TemperatureUnitProperty, value); }
        }

        public int FanSpeed
        {
            get { return (int)GetValue(FanSpeedProperty); }
            set { SetValue(FanSpeedProperty, value); }
        }

        public float SoundLevel
        {
            get { return (float)GetValue(SoundLevelProperty); }
            set { SetValue(SoundLevelProperty, value); }
        }

        public Visibility SoundLevelVisibility
        {
            get { return (Visibility)GetValue(SoundLevelVisibilityProperty); }
            set { SetValue(SoundLevelVisibilityProperty, value); }
        }

        /// <summary>
        /// Shows a slope/stair curve; with <paramref name="bChangeOriginalValue"/> it (and the
        /// interval) becomes the original too.
        /// </summary>
        public void Setup(List<WorkloadTemperaturePair> newPairs, double deltaTemperatureInterval, bool bChangeOriginalValue)
        {
            // Copied, so later drags do not touch the caller's list or the original.
            m_smartPairs = Copy(newPairs);
            if (bChangeOriginalValue)
            {
                m_originalSmartPairs = Copy(newPairs);
                m_originalDeltaTemperature = deltaTemperatureInterval;
            }
            // Goes through ShowDeltaTemperature, which moves the slider under m_bUpdating, so no
            // Changed is raised for it.
            DeltaTemperatureInterval = deltaTemperatureInterval;
            Draw();
        }

        /// <summary>
        /// Shows the curve of a kind: the fixed-speed curve for Fixed, else the slope/stair curve.
        /// </summary>
        public void Setup(FanConfigMode configMode, List<WorkloadTemperaturePair> newPairs, double deltaTemperatureInterval, bool bChangeOriginalValue)
        {
            if (configMode != FanConfigMode.Fixed)
            {
                Setup(newPairs, deltaTemperatureInterval, bChangeOriginalValue);
                return;
            }
            // The interval is not used for the fixed curve.
            m_fixedPairs = Copy(newPairs);
            if (bChangeOriginalValue)
            {
                m_originalFixedPairs = Copy(newPairs);
            }
            Draw();
        }

        /// <summary>
        /// True: back to the original curves and interval. False: what is shown becomes the
        /// original (after it was applied).
        /// </summary>
        public void Setup(bool bSynchronizeWithOriginalDataPoints)
        {
            if (bSynchronizeWithOriginalDataPoints)
            {
                // Restoring leaves Mode and AutoFanStopStatus as they are; the else branch below
                // also commits those two.
                m_smartPairs = Copy(m_originalSmartPairs);
                m_fixedPairs = Copy(m_originalFixedPairs);
                DeltaTemperatureInterval = m_originalDeltaTemperature;
            }
            else
            {
                m_originalSmartPairs = Copy(m_smartPairs);
                m_originalFixedPairs = Copy(m_fixedPairs);
                m_originalDeltaTemperature = DeltaTemperatureInterval;
                OriginalMode = Mode;
                AutoFanStopOriginalStatus = AutoFanStopStatus;
            }
            Draw();
        }

        /// <summary>
        /// The kind shown and its curve.
        /// </summary>
        public void Get(out FanConfigMode pCurrentMode, ref List<WorkloadTemperaturePair> pCurrentPairs)
        {
            pCurrentMode = Mode;
            Get(Mode, ref pCurrentPairs);
        }

        public void Get(FanConfigMode configMode, ref List<WorkloadTemperaturePair> pCurrentPairs)
        {
            // The caller's list object is kept and refilled with copies, so changing it afterwards
            // does not touch the curve held here.
            pCurrentPairs.Clear();
            pCurrentPairs.AddRange(Copy(configMode == FanConfigMode.Fixed ? m_fixedPairs : m_smartPairs));
        }

        /// <summary>
        /// Whether the kind, the auto stop, the interval or a curve differs from the originals.
        /// </summary>
        public bool IsChanged()
        {
            // The comparisons are exact: a point dragged away and back to the same whole degree
            // and percent counts as unchanged.
            return Mode != OriginalMode || AutoFanStopStatus != AutoFanStopOriginalStatus
                || DeltaTemperatureInterval != m_originalDeltaTemperature
                || !Same(m_smartPairs, m_originalSmartPairs) || !Same(m_fixedPairs, m_originalFixedPairs);
        }

        /// <summary>
        /// Registers a property of type T owned by this control; the callback gets the control
        /// already cast, and a null callback means the property has no reaction to changes.
        /// </summary>
        private static DependencyProperty Register<T>(string name, T defaultValue, Action<FanGroupPlotModel, DependencyPropertyChangedEventArgs> changed)
        {
            return DependencyProperty.Register(name, typeof(T), typeof(FanGroupPlotModel), new PropertyMetadata(defaultValue,
                (o, e) => { if (changed != null) changed((FanGroupPlotModel)o, e); }));
        }

        private static List<WorkloadTemperaturePair> Copy(IEnumerable<WorkloadTemperaturePair> pairs)
        {
            // New pair objects with the same temperature and workload, so no two lists ever share
            // instances.
            return pairs.Select(p => new WorkloadTemperaturePair(p.Temperature, p.Workload)).ToList();
        }

        private static bool Same(List<WorkloadTemperaturePair> a, List<WorkloadTemperaturePair> b)
        {
            // Pairs are compared index by index, so the same points in another order count as
            // different.
            return a.Count == b.Count && !a.Where((p, i) => p.Temperature != b[i].Temperature || p.Workload != b[i].Workload).Any();
        }

        private List<WorkloadTemperaturePair> ShownPairs
        {
            // Every mode other than Fixed edits the one slope/stair list.
            get { return Mode == FanConfigMode.Fixed ? m_fixedPairs : m_smartPairs; }
        }

        /// <summary>
        /// On: the first point moves to the original stop temperature, or 30 °C (below the next
        /// point); off: back to 0 °C. A slope curve's fan-off point goes along.
        /// </summary>
        private void ApplyAutoFanStop(bool bEnable)
        {
            double stopTemperature = 0;

            // Needs at least four points, because index 2 is read below; with fewer points the
            // switch leaves the curve untouched.
            if (m_smartPairs.Count < 4)
            {
                return;
            }
            if (bEnable)
            {
                // Example: with no usable original and a third point at 45 °C, the stop is Min(30,
                // 44) = 30; with that point at 25 °C it is 24, and the Max keeps it at least 1.
                // The original second point is used only when both curves have the same number of
                // points and that point is above 0.
                stopTemperature = (m_originalSmartPairs.Count == m_smartPairs.Count && m_originalSmartPairs[1].Temperature > 0)
                    ? m_originalSmartPairs[1].Temperature
                    : Math.Max(1, Math.Min(VAL_DEFAULT_STOP_TEMPERATURE, m_smartPairs[2].Temperature - 1));
            }
            // A point 0 at a temperature other than point 1's stays where it is.
            if (m_smartPairs[0].Temperature == m_smartPairs[1].Temperature)
            {
                m_smartPairs[0].Temperature = stopTemperature;
            }
            m_smartPairs[1].Temperature = stopTemperature;
            // No Changed event is raised here; IsChanged still sees the switch through
            // AutoFanStopStatus.
            Draw();
        }

        private void ShowMode()
        {
            m_bUpdating = true;
            SlopeRadioButton.Visibility = Options.HasFlag(FanChartOptions.Slope) ? Visibility.Visible : Visibility.Collapsed;
            StairRadioButton.Visibility = Options.HasFlag(FanChartOptions.StairStep) ? Visibility.Visible : Visibility.Collapsed;
            // In Fixed mode neither button is checked; the guard keeps these sets from raising
            // ModeChanged.
            SlopeRadioButton.IsChecked = Mode == FanConfigMode.Slope_Stepping;
            StairRadioButton.IsChecked = Mode == FanConfigMode.Stair_Stepping;
            m_bUpdating = false;
            Draw();
        }

        private void ShowDeltaTemperature()
        {
            m_bUpdating = true;
            // Without the guard, setting the slider would reach
            // DeltaTemperatureSlider_ValueChanged and report a user edit.
            DeltaTemperatureSlider.Value = DeltaTemperatureInterval;
            m_bUpdating = false;
        }

        private void Draw()
        {
            // Before layout the canvas size is zero; ChartCanvas_SizeChanged redraws once the size
            // is known.
            Size area = new Size(ChartCanvas.ActualWidth, ChartCanvas.ActualHeight);
            List<WorkloadTemperaturePair> pairs = ShownPairs;
            bool bFahrenheit = TemperatureUnit == TemperatureUnits.Fahrenheit;

            // The same points are drawn as a stair line in Stair mode and as a plain line
            // otherwise.
            CurveLine.Points = FanCurveDrawing.ToLine(pairs, Mode == FanConfigMode.Stair_Stepping, area);
            // All old handles go first because every redraw builds new ones with fresh indexes;
            // ToList takes a snapshot so the children can be removed inside the loop.
            foreach (Ellipse old in ChartCanvas.Children.OfType<Ellipse>().ToList())
            {
                ChartCanvas.Children.Remove(old);
            }
            // There is no handle for the first and last points, which is what keeps them from
            // being dragged.
            for (int i = 1; i < pairs.Count - 1; i++)
            {
                Point at = FanCurveDrawing.ToChart(pairs[i].Temperature, pairs[i].Workload, area);
                // Tag holds the point's index for Handle_MouseLeftButtonDown; the offsets of 5
                // below centre the 10-pixel circle on the point.
                Ellipse handle = new Ellipse() { Width = 10, Height = 10, Fill = Brushes.SteelBlue, Tag = i, Cursor = Cursors.Hand };

                handle.MouseLeftButtonDown += Handle_MouseLeftButtonDown;
                Canvas.SetLeft(handle, at.X - 5);
                Canvas.SetTop(handle, at.Y - 5);
                ChartCanvas.Children.Add(handle);
            }

            // TemperatureValue is held in Celsius and placed as such; only the text below converts
            // it for Fahrenheit.
            MarkerLine.X1 = MarkerLine.X2 = FanCurveDrawing.ToChart(TemperatureValue, 0, area).X;
            MarkerLine.Y1 = 0;
            MarkerLine.Y2 = area.Height;
            // F0 rounds to whole numbers: 45.6 with Celsius selected shows as 46, then the Celsius
            // unit, then the rpm.
            MonitorTextBlock.Text = string.Format("{0:F0}{1}  {2} rpm",
                bFahrenheit ? TemperatureUnitConverter.CelsiusToFahrenheit(TemperatureValue) : TemperatureValue,
                bFahrenheit ? TemperatureUnitConverter.FahrenheitUnit : TemperatureUnitConverter.CelsiusUnit, FanSpeed);
            SoundLevelTextBlock.Visibility = SoundLevelVisibility;
            SoundLevelTextBlock.Text = string.Format("{0:F0} dB", SoundLevel);
        }

        private void RaiseChanged()
        {
            RaiseEvent(new FanConfigChangedRoutedEventArgs(ChangedEvent));
        }

        private void ChartCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Draw();
        }

        private void Handle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_dragIndex = (int)((Ellipse)sender).Tag;
            // The canvas captures the mouse, not the handle, because Draw replaces the handles on
            // every move; with the capture the canvas keeps getting moves and the release even
            // outside its bounds.
            ChartCanvas.CaptureMouse();
            // Handled stops the press from bubbling further up.
            e.Handled = true;
        }

        /// <summary>
        /// A dragged point stays between its neighbours' temperatures, on whole degrees and
        /// percents. A slope curve's fan-off point follows its first point.
        /// </summary>
        private void ChartCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            List<WorkloadTemperaturePair> pairs = ShownPairs;
            Point at = e.GetPosition(ChartCanvas);
            double temperature;
            double workload;

            // Fixed curves are not dragged; a move with no drag in progress (index -1) is ignored,
            // and so is an unsized canvas, which would otherwise be divided by zero.
            if (Mode == FanConfigMode.Fixed || m_dragIndex < 1 || m_dragIndex >= pairs.Count - 1 || ChartCanvas.ActualWidth <= 0 || ChartCanvas.ActualHeight <= 0)
            {
                return;
            }

            // The canvas spans 0 to 100 on both axes, with y growing downwards: on a 400 by 200
            // canvas, x = 132 gives 33 °C and y = 50 gives 100 − 25 = 75 %.
            temperature = Math.Round(at.X * 100.0 / ChartCanvas.ActualWidth);
            workload = Math.Round(100.0 - (at.Y * 100.0 / ChartCanvas.ActualHeight));
            // Clamping to the neighbours' temperatures keeps the points in temperature order; a
            // point may reach a neighbour but never pass it.
            temperature = Math.Max(pairs[m_dragIndex - 1].Temperature, Math.Min(pairs[m_dragIndex + 1].Temperature, temperature));
            workload = Math.Max(0, Math.Min(100, workload));

            // The equal-temperature test is what marks point 0 as the fan-off step; once the two
            // temperatures differ, point 0 stays put.
            if (m_dragIndex == 1 && Mode == FanConfigMode.Slope_Stepping && pairs[0].Temperature == pairs[1].Temperature)
            {
                pairs[0].Temperature = temperature;
            }
            // The point is changed in place in the shown list; Changed is raised only on release.
            pairs[m_dragIndex].Temperature = temperature;
            pairs[m_dragIndex].Workload = workload;
            Draw();
        }

        private void ChartCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release with no drag in progress, such as a click on empty canvas, raises nothing.
            if (m_dragIndex < 0)
            {
                return;
            }
            m_dragIndex = -1;
            ChartCanvas.ReleaseMouseCapture();
            // One Changed per drag, after the last move.
            RaiseChanged();
        }

        private void ModeRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Any sender other than the stair button is taken as the slope button.
            FanConfigMode newMode = (sender == StairRadioButton) ? FanConfigMode.Stair_Stepping : FanConfigMode.Slope_Stepping;

            // Checks made by ShowMode and a click on the mode already shown are not reported.
            if (m_bUpdating || Mode == newMode)
            {
                return;
            }
            // Setting Mode runs ShowMode, which redraws the curve as the new kind.
            Mode = newMode;
            RaiseEvent(new FanConfigModeChangedRoutedEventArgs(ModeChangedEvent, newMode));
        }

        /// <summary>
        /// Full speed at every temperature, as a slope curve.
        /// </summary>
        private void FullSpeedButton_Click(object sender, RoutedEventArgs e)
        {
            List<WorkloadTemperaturePair> fullSpeed = new List<WorkloadTemperaturePair>();

            // The converter fills the new list, and that list object becomes the slope curve
            // without a copy, since nothing else holds it.
            WorkloadTemperaturePairConverter.ToFullSpeed(ref fullSpeed);
            m_smartPairs = fullSpeed;
            // The full-speed curve is a slope curve, so the control leaves Fixed for it to be
            // shown and dragged.
            if (Mode == FanConfigMode.Fixed)
            {
                Mode = FanConfigMode.Slope_Stepping;
                RaiseEvent(new FanConfigModeChangedRoutedEventArgs(ModeChangedEvent, Mode));
            }
            Draw();
            // Reported as the user's edit, the same way a drag is.
            RaiseChanged();
        }

        private void DeltaTemperatureSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Slider moves made by ShowDeltaTemperature are skipped.
            if (m_bUpdating)
            {
                return;
            }
            // Setting the property calls ShowDeltaTemperature, which writes the same value back
            // under the guard, so this handler does not run again as an edit.
            DeltaTemperatureInterval = e.NewValue;
            RaiseChanged();
        }
    }
}
