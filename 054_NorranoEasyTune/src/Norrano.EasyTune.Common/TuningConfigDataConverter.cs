namespace Norrano.EasyTune.Common
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Turns settings into what the panels show, what is written and what a profile keeps, and back.
    /// Settings are matched on their group and application id.
    /// </summary>
    public class TuningConfigDataConverter
    {
        /// <summary>
        /// Every value the setting can take, in order.
        /// </summary>
        public static List<uint> ToValues(TuningConfigData config)
        {
            return config.ValueRanges.SelectMany(ToValues).ToList();
        }

        private static IEnumerable<uint> ToValues(TuningValueRange range)
        {
            for (ulong value = range.BaseValue; value <= range.MaximumValue; value += range.Increment)
            {
                yield return (uint)value;
                if (range.Increment == 0)
                {
                    yield break;
                }
            }
        }

        /// <summary>
        /// A value as text: value / Precision with as many decimals as Precision has zeros, then the unit.
        /// </summary>
        public static string ToText(uint value, uint precision, string unit)
        {
            int decimals = precision > 1 ? (int)System.Math.Round(System.Math.Log10(precision)) : 0;
            string text = (value / (double)System.Math.Max(precision, 1u)).ToString("F" + decimals, CultureInfo.InvariantCulture);

            return string.IsNullOrWhiteSpace(unit) ? text : text + " " + unit;
        }

        public void ToControlConfigData(ref TuningConfigData source, ref ControlConfigData destination)
        {
            List<uint> values = ToValues(source);

            destination.ApplicationId = source.ApplicationId;
            destination.ApplicationId4Relative = source.ApplicationId4Relative;
            destination.Title = source.Title;
            destination.Hint = source.Unit;
            destination.Type = source.Type;
            destination.Parameters = new List<string>();
            foreach (TuningValueRange range in source.ValueRanges)
            {
                foreach (uint value in ToValues(range))
                {
                    destination.Parameters.Add(ToText(value, range.Precision, source.Unit));
                }
            }
            destination.ActiveIndex = values.IndexOf(source.ActiveValue);
            destination.DefaultIndex = values.IndexOf(source.DefaultValue);
            destination.CurrentIndex = values.IndexOf(source.CurrentValue);
            destination.IsEditable = source.IsEditable;
        }

        /// <summary>
        /// The panel rows of the settings; <paramref name="destination"/> is emptied first.
        /// </summary>
        public void ToControlConfigData(ref List<TuningConfigData> source, ref ControlConfigDataCollection destination)
        {
            destination.Clear();
            foreach (TuningConfigData config in source)
            {
                TuningConfigData item = config;
                ControlConfigData row = new ControlConfigData();

                ToControlConfigData(ref item, ref row);
                destination.Add(row);
            }
        }

        /// <summary>
        /// The settings to write: the value at each row's chosen position, of the setting the row
        /// shows. Rows whose setting or position is unknown are left out.
        /// </summary>
        public void ToSaveTunningConfigData(ref List<TuningConfigData> source, ref ControlConfigDataCollection rows, ref List<SaveTunningConfigData> destination)
        {
            destination.Clear();
            foreach (ControlConfigData row in rows)
            {
                TuningConfigData config = Find(source, row.Type, row.ApplicationId);
                List<uint> values = config == null ? new List<uint>() : ToValues(config);

                if (row.CurrentIndex >= 0 && row.CurrentIndex < values.Count)
                {
                    destination.Add(new SaveTunningConfigData() { Type = row.Type, ApplicationId = row.ApplicationId, CurrentValue = values[row.CurrentIndex], IsEditable = row.IsEditable });
                }
            }
        }

        /// <summary>
        /// The chosen values of the settings; unless told to ignore it, a setting that cannot be
        /// edited or whose chosen value is the one set is left out.
        /// </summary>
        public void ToSaveTunningConfigData(ref List<TuningConfigData> source, ref List<SaveTunningConfigData> destination, bool bIgnoreIsEditable, bool bIgnoreCompareActiveAndCurrentIndex)
        {
            destination.Clear();
            foreach (TuningConfigData config in source)
            {
                if ((bIgnoreIsEditable || config.IsEditable) && (bIgnoreCompareActiveAndCurrentIndex || config.CurrentValue != config.ActiveValue))
                {
                    destination.Add(new SaveTunningConfigData() { Type = config.Type, ApplicationId = config.ApplicationId, CurrentValue = config.CurrentValue, IsEditable = config.IsEditable });
                }
            }
        }

        public void ToSaveTunningConfigData(ref List<OverclockProfileData> source, ref List<SaveTunningConfigData> destination)
        {
            destination.Clear();
            foreach (OverclockProfileData data in source)
            {
                destination.Add(new SaveTunningConfigData() { Type = data.Type, ApplicationId = data.ApplicationId, CurrentValue = data.CurrentValue, IsEditable = true });
            }
        }

        public void ToProfileData(ref List<SaveTunningConfigData> source, ref List<OverclockProfileData> destination)
        {
            destination.Clear();
            foreach (SaveTunningConfigData data in source)
            {
                destination.Add(new OverclockProfileData() { Type = data.Type, ApplicationId = data.ApplicationId, CurrentValue = data.CurrentValue });
            }
        }

        /// <summary>
        /// Puts the profile's values into the settings as the chosen values, and with
        /// <paramref name="bSyncActiveValue"/> as the set values too.
        /// </summary>
        public void ToConfigData(ref List<OverclockProfileData> source, ref List<TuningConfigData> destination, bool bSyncActiveValue)
        {
            foreach (OverclockProfileData data in source)
            {
                TuningConfigData config = Find(destination, data.Type, data.ApplicationId);

                if (config != null)
                {
                    config.CurrentValue = data.CurrentValue;
                    if (bSyncActiveValue)
                    {
                        config.ActiveValue = data.CurrentValue;
                    }
                }
            }
        }

        private static TuningConfigData Find(List<TuningConfigData> configs, TuningConfigDataType type, int applicationId)
        {
            return configs.Find(c => c.Type == type && c.ApplicationId == applicationId);
        }
    }
}
