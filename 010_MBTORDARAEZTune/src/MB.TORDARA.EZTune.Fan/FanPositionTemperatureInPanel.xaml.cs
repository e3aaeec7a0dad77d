/*
 * Lists the inputs from TemperatureInputs in a list box, each labelled with its sensor name and,
 * where the sensor is found, its current reading. The list's selected value is the input's index
 * (the dictionary key) and is kept in step with SelectedIndex. A pick by the user sets
 * SelectedIndex and raises LocationChanged with the old and new index. The list is filled or
 * updated only by Refresh, and m_bUpdating keeps selection changes made by code from being
 * reported.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace MB.TORDARA.EZTune.Fan
{
    /// <summary>
    /// The temperature inputs the selected fan (FanControlIndex) can follow, by name with their
    /// readings; SelectedIndex is the input followed. LocationChanged is raised when the user
    /// picks another input.
    /// </summary>
    public partial class FanPositionTemperatureInPanel : UserControl
    {
        public static readonly RoutedEvent LocationChangedEvent = EventManager.RegisterRoutedEvent(
            "LocationChanged", RoutingStrategy.Bubble, typeof(TemperatureInputSelectionChangedRoutedEventHandler), typeof(FanPositionTemperatureInPanel));

        public static readonly DependencyProperty FanControlIndexProperty = DependencyProperty.Register("FanControlIndex", typeof(int), typeof(FanPositionTemperatureInPanel),
            new PropertyMetadata(0));

        /// <summary>
        /// The callback only moves the list's selection and raises nothing.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(FanPositionTemperatureInPanel),
            new PropertyMetadata(-1, (o, e) => ((FanPositionTemperatureInPanel)o).ShowSelection()));

        private bool m_bUpdating;

        public FanPositionTemperatureInPanel()
        {
            InitializeComponent();
            // Starts empty, so calling Refresh before the inputs are given shows an empty list.
            TemperatureInputs = new Dictionary<int, string>();
        }

        public event TemperatureInputSelectionChangedRoutedEventHandler LocationChanged
        {
            add { AddHandler(LocationChangedEvent, value); }
            remove { RemoveHandler(LocationChangedEvent, value); }
        }

        public int FanControlIndex
        {
            get { return (int)GetValue(FanControlIndexProperty); }
            set { SetValue(FanControlIndexProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        /// <summary>
        /// The inputs, by index, with the name of the sensor each reads.
        /// </summary>
        public Dictionary<int, string> TemperatureInputs { get; set; }

        /// <summary>
        /// Shows each input with the reading of its sensor (found by name among the temperatures).
        /// </summary>
        public void Refresh(HardwareMonitoredDataCollection newHardwareMonitoredDatas)
        {
            List<KeyValuePair<int, string>> items = new List<KeyValuePair<int, string>>();

            foreach (KeyValuePair<int, string> input in TemperatureInputs)
            {
                // A negative index means no temperature sensor has that name, and the input is
                // then shown by name only.
                int sensorIndex = FindData.IndexOf(SensorTypes.Temperature, input.Value, ref newHardwareMonitoredDatas);

                // Example: an input whose sensor reads 45.3 shows its name, two spaces and 45°C;
                // the unit shown here is always Celsius.
                items.Add(new KeyValuePair<int, string>(input.Key, (sensorIndex < 0) ? input.Value
                    : string.Format("{0}  {1:F0}°C", input.Value, newHardwareMonitoredDatas[sensorIndex].Value)));
            }
            m_bUpdating = true;
            // Replacing the items can change the selection and fire SelectionChanged; the guard
            // keeps that from counting as a pick, and ShowSelection then selects SelectedIndex
            // again.
            TemperatureInListBox.ItemsSource = items;
            m_bUpdating = false;
            ShowSelection();
        }

        private void ShowSelection()
        {
            m_bUpdating = true;
            TemperatureInListBox.SelectedValue = SelectedIndex;
            m_bUpdating = false;
        }

        private void TemperatureInListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int original = SelectedIndex;

            // The value is null when the list is cleared or nothing matches; selecting the index
            // already held is not reported.
            if (m_bUpdating || TemperatureInListBox.SelectedValue == null || (int)TemperatureInListBox.SelectedValue == original)
            {
                return;
            }
            SelectedIndex = (int)TemperatureInListBox.SelectedValue;
            // Raised after SelectedIndex is set, so handlers also find the new input there.
            RaiseEvent(new TemperatureInputSelectionChangedRoutedEventArgs(LocationChangedEvent, original, SelectedIndex));
        }
    }
}
