namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A point of a fan curve: X the temperature (°C), Y the PWM duty (0-255).
    /// </summary>
    public class SmartFanDataPoint
    {
        public SmartFanDataPoint()
        {
        }

        public SmartFanDataPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }

    /// <summary>
    /// A fan curve: its points, its mode and the temperature change (°C) the fan waits for.
    /// Two sets are equal when all of these are.
    /// </summary>
    public class SmartFanDataPointSet : ICloneable
    {
        public SmartFanDataPointSet()
        {
            DataPoints = new List<SmartFanDataPoint>();
        }

        public FanConfigMode Mode { get; set; }

        public int DeltaTemperature { get; set; }

        public List<SmartFanDataPoint> DataPoints { get; set; }

        public object Clone()
        {
            SmartFanDataPointSet copy = new SmartFanDataPointSet() { Mode = Mode, DeltaTemperature = DeltaTemperature };

            DataPoints.ForEach(p => copy.DataPoints.Add(new SmartFanDataPoint(p.X, p.Y)));
            return copy;
        }

        public override bool Equals(object obj)
        {
            SmartFanDataPointSet other = obj as SmartFanDataPointSet;

            if (other == null || other.Mode != Mode || other.DeltaTemperature != DeltaTemperature || other.DataPoints.Count != DataPoints.Count)
            {
                return false;
            }
            for (int i = 0; i < DataPoints.Count; i++)
            {
                if (DataPoints[i].X != other.DataPoints[i].X || DataPoints[i].Y != other.DataPoints[i].Y)
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            return ((int)Mode * 31) + DataPoints.Count;
        }
    }
}
