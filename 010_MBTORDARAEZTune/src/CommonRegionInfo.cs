/*
 * Reports the temperature unit for display: the getter builds a RegionInfo from the current
 * culture's name and returns TemperatureUnits.Celcius.
 */
using System.Globalization;

using Norrano.Globalization.Temperature;

namespace MB.TORDARA.EZTune
{
    class CommonRegionInfo
    {
        #region Class properties declaration region
        public static TemperatureUnits CurrentTemperatureUnit
        {
            get
            {
                RegionInfo info = new RegionInfo(CultureInfo.CurrentCulture.Name);
                bool isMetric = info.IsMetric;
                return TemperatureUnits.Celcius;
            }
        }
        #endregion
    }
}
