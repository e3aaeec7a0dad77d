/*
 * One-way WPF value converter that reports whether a bound OverclockTuningPanelTypes value
 * includes the flag given as the converter parameter. GetParameter turns a float, int or string
 * parameter into that flag's integer value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MB.TORDARA.EZTune.Overclock
{
    class OverclockTuningPanelToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            OverclockTuningPanelTypes lowPanelTypes = OverclockTuningPanelTypes.None;
            OverclockTuningPanelTypes lowTargetPanelType = OverclockTuningPanelTypes.None;

            lowPanelTypes = (OverclockTuningPanelTypes)value;

            lowTargetPanelType = (OverclockTuningPanelTypes)(GetParameter(parameter));

            // HasFlag with None is always true, so a parameter of any other type, for which
            // GetParameter returns 0, yields true. A value that is not this enum throws on the
            // cast.
            return lowPanelTypes.HasFlag(lowTargetPanelType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private int GetParameter(object parameter)
        {
            if (parameter is float)
            {
                return (int)(float)parameter;
            }
            else if (parameter is int)
            {
                return (int)parameter;
            }
            else if (parameter is String)
            {
                // A non-numeric string makes Int32.Parse throw FormatException; float parameters
                // are truncated toward zero.
                return Int32.Parse((String)parameter);
            }

            return 0;
        }
    }
}
