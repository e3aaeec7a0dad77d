using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Norrano.Globalization.Temperature;

namespace Norrano.OxyPlotGCC.Fan
{
    /// <summary>
    /// A read-only fan chart: the curve (temperature to duty) and a marker at the current
    /// temperature, with the duty the curve gives there (WorkloadValue).
    /// </summary>
    public partial class FanLinePlotModel : UserControl
    {
        public static readonly DependencyProperty TemperatureValueProperty =
            DependencyProperty.Register("TemperatureValue", typeof(double), typeof(FanLinePlotModel),
                new PropertyMetadata(0.0, (o, e) => ((FanLinePlotModel)o).Draw()));

        public static readonly DependencyProperty TemperatureUnitProperty =
            DependencyProperty.Register("TemperatureUnit", typeof(TemperatureUnits), typeof(FanLinePlotModel),
                new PropertyMetadata(TemperatureUnits.Celsius, (o, e) => ((FanLinePlotModel)o).Draw()));

        private List<WorkloadTemperaturePair> m_pairs = new List<WorkloadTemperaturePair>();

        public FanLinePlotModel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The temperature (°C) the marker stands at.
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

        /// <summary>
        /// The duty (%) of the curve at TemperatureValue.
        /// </summary>
        public double WorkloadValue
        {
            get { return FanCurveDrawing.WorkloadAt(m_pairs, TemperatureValue); }
        }

        /// <summary>
        /// Shows a curve; the interval and the original flag only matter to editable charts.
        /// </summary>
        public void Setup(List<WorkloadTemperaturePair> newPairs, double deltaTemperatureInterval, bool bChangeOriginalValue)
        {
            m_pairs = new List<WorkloadTemperaturePair>(newPairs);
            Draw();
        }

        private void ChartCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Draw();
        }

        private void Draw()
        {
            Size area = new Size(ChartCanvas.ActualWidth, ChartCanvas.ActualHeight);
            Point marker = FanCurveDrawing.ToChart(TemperatureValue, WorkloadValue, area);
            double shown = (TemperatureUnit == TemperatureUnits.Fahrenheit) ? TemperatureUnitConverter.CelsiusToFahrenheit(TemperatureValue) : TemperatureValue;

            CurveLine.Points = FanCurveDrawing.ToLine(m_pairs, false, area);
            MarkerLine.X1 = MarkerLine.X2 = marker.X;
            MarkerLine.Y1 = 0;
            MarkerLine.Y2 = area.Height;
            MarkerTextBlock.Text = string.Format("{0:F0}{1} {2:F0}%", shown,
                (TemperatureUnit == TemperatureUnits.Fahrenheit) ? TemperatureUnitConverter.FahrenheitUnit : TemperatureUnitConverter.CelsiusUnit, WorkloadValue);
            Canvas.SetLeft(MarkerTextBlock, marker.X + 2);
        }
    }
}
