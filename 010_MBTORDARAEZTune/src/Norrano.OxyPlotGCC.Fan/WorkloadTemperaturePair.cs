using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Norrano.OxyPlotGCC.Fan
{
    /// <summary>
    /// A point of a fan chart: the temperature (°C, x) and the fan's duty (%, y).
    /// </summary>
    public class WorkloadTemperaturePair
    {
        public WorkloadTemperaturePair()
        {
        }

        public WorkloadTemperaturePair(double temperature, double workload)
        {
            Temperature = temperature;
            Workload = workload;
        }

        public double Temperature { get; set; }

        public double Workload { get; set; }
    }

    /// <summary>
    /// Draws fan curves on a chart of 0-100 °C by 0-100 %.
    /// </summary>
    internal static class FanCurveDrawing
    {
        /// <summary>
        /// The chart position of a point on an area of the size.
        /// </summary>
        public static Point ToChart(double temperature, double workload, Size area)
        {
            return new Point(temperature * area.Width / 100.0, area.Height - (workload * area.Height / 100.0));
        }

        /// <summary>
        /// The line of the curve; as stair steps the duty holds until the next point's temperature.
        /// </summary>
        public static PointCollection ToLine(IList<WorkloadTemperaturePair> pairs, bool bStairStep, Size area)
        {
            PointCollection line = new PointCollection();

            for (int i = 0; i < pairs.Count; i++)
            {
                if (bStairStep && i > 0)
                {
                    line.Add(ToChart(pairs[i].Temperature, pairs[i - 1].Workload, area));
                }
                line.Add(ToChart(pairs[i].Temperature, pairs[i].Workload, area));
            }
            return line;
        }

        /// <summary>
        /// The duty of the curve at a temperature, between its points in a straight line.
        /// </summary>
        public static double WorkloadAt(IList<WorkloadTemperaturePair> pairs, double temperature)
        {
            if (pairs.Count == 0)
            {
                return 0;
            }
            for (int i = pairs.Count - 1; i >= 0; i--)
            {
                if (pairs[i].Temperature <= temperature)
                {
                    if (i == pairs.Count - 1 || pairs[i + 1].Temperature == pairs[i].Temperature)
                    {
                        return pairs[i].Workload;
                    }
                    return pairs[i].Workload + ((pairs[i + 1].Workload - pairs[i].Workload) * (temperature - pairs[i].Temperature) / (pairs[i + 1].Temperature - pairs[i].Temperature));
                }
            }
            return pairs[0].Workload;
        }
    }
}
