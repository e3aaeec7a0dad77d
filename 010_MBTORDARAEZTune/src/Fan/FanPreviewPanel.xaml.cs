/*
 * Shows a fan-curve preview: a SmartFanDataPointSet configuration is turned into
 * workload/temperature pairs for the line plot model, and each new temperature input is shown as
 * text and also fed to that model so its workload at that temperature appears as the duty readout.
 * Dependency properties carry values, labels and visibility flags in from bindings, but only
 * TemperatureInValue and Configuration have change callbacks, and those callbacks drive all the
 * readout updates. After a configuration change, TemperatureInValue is moved up and down by one so
 * its callback runs again against the new curve. The file also holds two routed event argument
 * types and a helper that looks for "CPU" in text.
 */
using Norrano.EasyTune.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.Globalization.Temperature;
using Norrano.OxyPlotGCC.Fan;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace MB.TORDARA.EZTune.Fan
{
    /// <summary>
    /// Interaction logic for FanPreviewPanel.xaml
    /// </summary>
    public partial class FanPreviewPanel : UserControl
    {
        /// <summary>
        /// Has no change callback, so setting it only stores the value; the CLR wrapper below has a
        /// private setter, but the registered property can still be set through SetValue or a
        /// binding.
        /// </summary>
        public static readonly DependencyProperty FanControlIndexProperty =
            DependencyProperty.Register("FanControlIndex",
                typeof(int), typeof(FanPreviewPanel),
                new PropertyMetadata(0,
                    null));
        
        /// <summary>
        /// Defaults to 2 and, like FanControlIndex, has no callback and a private CLR setter.
        /// </summary>
        public static readonly DependencyProperty TemperatureInIndexProperty =
            DependencyProperty.Register("TemperatureInIndex",
                typeof(int), typeof(FanPreviewPanel),
                new PropertyMetadata(2,
                    null));

        /// <summary>
        /// The main input of the panel, read as degrees Celsius; every change runs
        /// OnTemperatureInValueChanged, which refreshes both the temperature and duty readouts.
        /// </summary>
        public static readonly DependencyProperty TemperatureInValueProperty =
            DependencyProperty.Register("TemperatureInValue",
                typeof(float), typeof(FanPreviewPanel),
                new PropertyMetadata(0f,
                    OnTemperatureInValueChanged));

        public static readonly DependencyProperty TemperatureUnitProperty =
            DependencyProperty.Register("TemperatureUnit",
                typeof(TemperatureUnits), typeof(FanPreviewPanel),
                new PropertyMetadata(TemperatureUnits.Celsius, null));
        
        /// <summary>
        /// Stored only; nothing in this class reads it or reacts to changes.
        /// </summary>
        public static readonly DependencyProperty FanSpeedValueProperty =
            DependencyProperty.Register("FanSpeedValue",
                typeof(float), typeof(FanPreviewPanel),
                new PropertyMetadata(0f,
                    null));

        /// <summary>
        /// The default instance in metadata is shared by every panel that never sets this property,
        /// and WPF does not run OnConfigurationChanged for a default value, so the plot is only
        /// built once a configuration is actually assigned.
        /// </summary>
        public static readonly DependencyProperty ConfigurationProperty =
            DependencyProperty.Register("Configuration",
                typeof(SmartFanDataPointSet), typeof(FanPreviewPanel),
                new PropertyMetadata(new SmartFanDataPointSet(),
                    OnConfigurationChanged));

        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header",
                typeof(string), typeof(FanPreviewPanel),
                new PropertyMetadata("STATUS", null));

        public static readonly DependencyProperty TemperatureTitleProperty =
            DependencyProperty.Register("TemperatureTitle",
                typeof(string), typeof(FanPreviewPanel),
                new PropertyMetadata("CPU Temperature", null));

        public static readonly DependencyProperty FanDutyCycleTitleProperty =
            DependencyProperty.Register("FanDutyCycleTitle",
                typeof(string), typeof(FanPreviewPanel),
                new PropertyMetadata("Fan Duty Cycle", null));

        public static readonly DependencyProperty TemperatureAxisTitleProperty =
            DependencyProperty.Register("TemperatureAxisTitle",
                typeof(string), typeof(FanPreviewPanel),
                new PropertyMetadata("Temperature", null));

        public static readonly DependencyProperty WorkloadAxisTitleProperty =
            DependencyProperty.Register("WorkloadAxisTitle",
                typeof(string), typeof(FanPreviewPanel),
                new PropertyMetadata("Workload", null));

        public static readonly DependencyProperty NoiseLevelTitleProperty =
            DependencyProperty.Register("NoiseLevelTitle",
                typeof(string), typeof(FanPreviewPanel),
                new PropertyMetadata("Noise Level", null));

        public static readonly DependencyProperty NoiseLevelValueProperty =
            DependencyProperty.Register("NoiseLevelValue",
                typeof(float), typeof(FanPreviewPanel),
                new PropertyMetadata(0f,
                    null));

        public static readonly DependencyProperty NoiseLevelVisibilityProperty =
            DependencyProperty.Register("NoiseLevelVisibility",
                typeof(Visibility), typeof(FanPreviewPanel),
                new PropertyMetadata(Visibility.Collapsed, null));
        
        /// <summary>
        /// As with Configuration, this default collection instance is shared by all panels that
        /// keep the default.
        /// </summary>
        public static readonly DependencyProperty FanSpeedValueTableProperty =
            DependencyProperty.Register("FanSpeedValueTable",
                typeof(HardwareMonitoredDataCollection), typeof(FanPreviewPanel),
                new PropertyMetadata(new HardwareMonitoredDataCollection(),
                null));

        public static readonly DependencyProperty FanSpeedValueTableVisibilityProperty =
            DependencyProperty.Register("FanSpeedValueTableVisibility",
                typeof(Visibility), typeof(FanPreviewPanel),
                new PropertyMetadata(Visibility.Visible,
                    null));

        public int FanControlIndex
        {
            get
            {
                return (int)this.GetValue(FanControlIndexProperty);
            }

            private set
            {
                this.SetValue(FanControlIndexProperty, value);
            }
        }

        public int TemperatureInIndex
        {
            get
            {
                return (int)this.GetValue(TemperatureInIndexProperty);
            }

            private set
            {
                this.SetValue(TemperatureInIndexProperty, value);
            }
        }

        public float TemperatureInValue
        {
            get
            {
                return (float)this.GetValue(TemperatureInValueProperty);
            }

            set
            {
                this.SetValue(TemperatureInValueProperty, value);
            }
        }

        public Norrano.Globalization.Temperature.TemperatureUnits TemperatureUnit
        {
            get
            {
                return (Norrano.Globalization.Temperature.TemperatureUnits)this.GetValue(TemperatureUnitProperty);
            }

            set
            {
                this.SetValue(TemperatureUnitProperty, value);
            }
        }

        public float FanSpeedValue
        {
            get
            {
                return (float)this.GetValue(FanSpeedValueProperty);
            }

            set
            {
                this.SetValue(FanSpeedValueProperty, value);
            }
        }
        
        public SmartFanDataPointSet Configuration
        {
            get
            {
                return (SmartFanDataPointSet)this.GetValue(ConfigurationProperty);
            }

            set
            {
                this.SetValue(ConfigurationProperty, value);
            }
        }

        public String Header
        {
            get
            {
                return (String)this.GetValue(HeaderProperty);
            }

            set
            {
                this.SetValue(HeaderProperty, value);
            }
        }

        public String TemperatureTitle
        {
            get
            {
                return (String)this.GetValue(TemperatureTitleProperty);
            }

            set
            {
                this.SetValue(TemperatureTitleProperty, value);
            }
        }

        public String FanDutyCycleTitle
        {
            get
            {
                return (String)this.GetValue(FanDutyCycleTitleProperty);
            }

            set
            {
                this.SetValue(FanDutyCycleTitleProperty, value);
            }
        }

        public String TemperatureAxisTitle
        {
            get
            {
                return (String)this.GetValue(TemperatureAxisTitleProperty);
            }

            set
            {
                this.SetValue(TemperatureAxisTitleProperty, value);
            }
        }

        public String WorkloadAxisTitle
        {
            get
            {
                return (String)this.GetValue(WorkloadAxisTitleProperty);
            }

            set
            {
                this.SetValue(WorkloadAxisTitleProperty, value);
            }
        }

        public String NoiseLevelTitle
        {
            get
            {
                return (String)this.GetValue(NoiseLevelTitleProperty);
            }

            set
            {
                this.SetValue(NoiseLevelTitleProperty, value);
            }
        }

        public float NoiseLevelValue
        {
            get
            {
                return (float)this.GetValue(NoiseLevelValueProperty);
            }

            set
            {
                this.SetValue(NoiseLevelValueProperty, value);
            }
        }

        public Visibility NoiseLevelVisibility
        {
            get
            {
                return (Visibility)this.GetValue(NoiseLevelVisibilityProperty);
            }

            set
            {
                this.SetValue(NoiseLevelVisibilityProperty, value);
            }
        }
        
        public HardwareMonitoredDataCollection FanSpeedValueTable
        {
            get
            {
                return (HardwareMonitoredDataCollection)this.GetValue(FanSpeedValueTableProperty);
            }

            set
            {
                this.SetValue(FanSpeedValueTableProperty, value);
            }
        }

        public Visibility FanSpeedValueTableVisibility
        {
            get
            {
                return (Visibility)this.GetValue(FanSpeedValueTableVisibilityProperty);
            }

            set
            {
                this.SetValue(FanSpeedValueTableVisibilityProperty, value);
            }
        }

        /// <summary>
        /// InitializeComponent has to run first so the named plot model and text elements exist
        /// before any property callback touches them.
        /// </summary>
        public FanPreviewPanel()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(this.FanPreviewPanel_Loaded);
            this.Unloaded += new RoutedEventHandler(this.FanPreviewPanel_Unloaded);
        }

        /// <summary>
        /// Forces a refresh without a real new reading: the +1 step fires the change callback with
        /// the value plus one, and the -1 step fires it again with the original value, so the
        /// readouts end on the current temperature; updateData is not read here.
        /// </summary>
        public void InvalidatePlot(bool updateData = true)
        {
            this.TemperatureInValue += 1;
            this.TemperatureInValue -= 1;
        }
        
        /// <summary>
        /// Updates the temperature text and then the duty text for one temperature, the same
        /// sequence that HandleOnTemperatureInValueChanged performs.
        /// </summary>
        private void ShowHardwareMonitor(double temperatureValue)
        {
            ShowTemperatureValue(temperatureValue);
            ShowFanPwmValue(temperatureValue);
        }

        /// <summary>
        /// Sets the temperature on the plot model, then reads back the WorkloadValue the model
        /// reports and shows it with no decimals, so 42.6 becomes "43". Unlike
        /// ShowTemperatureValue, it does not check the model for null.
        /// </summary>
        private void ShowFanPwmValue(double temperatureValue)
        {
            UcFanLinePlotModel.TemperatureValue = temperatureValue;

            DutyValueTextBox.Text = string.Format("{0:F0}", UcFanLinePlotModel.WorkloadValue);
        }

        /// <summary>
        /// Input is taken as Celsius and shown in the unit the plot model reports, with Celsius
        /// used when the model is null. Fahrenheit is shown with two decimals, so 50 becomes
        /// "122.00"; Celsius is shown whole, so 49.6 becomes "50". The number uses the current
        /// culture's formatting; the en-US culture is used only for the unit comparison.
        /// </summary>
        private void ShowTemperatureValue(double temperatureValue)
        {
            TemperatureUnits dataSourceTemperatureUnit = TemperatureUnits.Celsius;
            CultureInfo intl = new CultureInfo("en-US");
            double targetTemperatureValue = 0;
            string targetTemperatureUnit = String.Empty;
            string targetTemperatureFormat = String.Empty;

            if (UcFanLinePlotModel != null)
            {
                dataSourceTemperatureUnit = UcFanLinePlotModel.TemperatureUnit;
            }

            // The first test adds nothing beyond the second, so only Fahrenheit takes this branch
            // and every other unit falls through to Celsius.
            if (dataSourceTemperatureUnit != TemperatureUnits.Celsius &&
                dataSourceTemperatureUnit == TemperatureUnits.Fahrenheit)
            {
                targetTemperatureValue = TemperatureUnitConverter.CelsiusToFahrenheit(temperatureValue);
                targetTemperatureUnit = TemperatureUnitConverter.FahrenheitUnit;
                targetTemperatureFormat = "{0:F2}";
            }
            else
            {
                targetTemperatureValue = temperatureValue;
                targetTemperatureUnit = TemperatureUnitConverter.CelsiusUnit;
                targetTemperatureFormat = "{0:F0}";
            }

            TemperatureValueTextBox.Text = string.Format(targetTemperatureFormat, targetTemperatureValue);

            // The unit label is written only when it differs from the current text, ignoring case,
            // so repeated readings leave an unchanged label alone.
            if (String.Compare(TemperatureUnitTextBlock.Text, targetTemperatureUnit, true, intl) != 0)
            {
                TemperatureUnitTextBlock.Text = targetTemperatureUnit;
            }
        }

        /// <summary>
        /// Widens the float to double and updates the temperature text before the duty text; both
        /// run on every change, including each step of the +1/-1 refresh.
        /// </summary>
        private void HandleOnTemperatureInValueChanged(float newTemperatureInValue)
        {
            double currentTemperatureValue = 0;

            currentTemperatureValue = newTemperatureInValue;
            ShowTemperatureValue(currentTemperatureValue);
            ShowFanPwmValue(currentTemperatureValue);
        }

        /// <summary>
        /// Rebuilds the plot curve from a new configuration and then refreshes the readouts; a null
        /// configuration returns at once and leaves the previous curve in place.
        /// </summary>
        private void HandleOnConfigurationChanged(SmartFanDataPointSet newEventArgs)
        {
            List<WorkloadTemperaturePair> workloadTemperaturePairs = null;
            FanConfigMode ucFanConfigMode = FanConfigMode.Workload;

            if (newEventArgs == null)
            {
                return;
            }

            // A fresh list is handed to the converter by ref, which fills it from the
            // configuration using the workload mode chosen above.
            workloadTemperaturePairs = new List<WorkloadTemperaturePair>();

            WorkloadTemperaturePairConverter.To(ucFanConfigMode, newEventArgs, true, ref workloadTemperaturePairs);
            // The curve has to be set up before the nudges below, so that the refreshed readouts
            // are computed against the new points rather than the old ones.
            UcFanLinePlotModel.Setup(workloadTemperaturePairs, 1.0, true);

            // Moving the model's temperature up and back by one makes it take the value again
            // after Setup, then the panel's own TemperatureInValue is nudged so its callback
            // rewrites the temperature and duty texts.
            UcFanLinePlotModel.TemperatureValue += 1;
            UcFanLinePlotModel.TemperatureValue -= 1;
            
            this.TemperatureInValue += 1;
            this.TemperatureInValue -= 1;
        }
        
        private void FanPreviewPanel_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void FanPreviewPanel_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The static callback WPF calls for TemperatureInValue; it returns quietly if the owner is
        /// not a FanPreviewPanel.
        /// </summary>
        private static void OnTemperatureInValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanPreviewPanel ucFanPreviewPanel = null;
            float newTemperatureInValue = 0;

            ucFanPreviewPanel = obj as FanPreviewPanel;
            if (ucFanPreviewPanel == null)
            {
                return;
            }

            // Any exception from the cast or the handler is swallowed, so the new property value
            // stays stored while the text boxes keep whatever they showed before the failure.
            try
            {
                newTemperatureInValue = (float)args.NewValue;
                ucFanPreviewPanel.HandleOnTemperatureInValueChanged(newTemperatureInValue);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The static callback for Configuration, with the same owner check and exception handling
        /// as the temperature callback; a null new value is passed through and stopped in
        /// HandleOnConfigurationChanged.
        /// </summary>
        private static void OnConfigurationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanPreviewPanel ucFanPreviewPanel = null;
            SmartFanDataPointSet newEventArgs = null;

            ucFanPreviewPanel = obj as FanPreviewPanel;
            if (ucFanPreviewPanel == null)
            {
                return;
            }

            try
            {
                newEventArgs = (SmartFanDataPointSet)args.NewValue;

                ucFanPreviewPanel.HandleOnConfigurationChanged(newEventArgs);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Carries the newly selected fan operate mode in a routed event; NewSelection stays writable,
    /// so handlers further along the route can change it.
    /// </summary>
    public class FanSelectionChangedRoutedEventArgs : RoutedEventArgs
    {
        public FanSelectionChangedRoutedEventArgs(RoutedEvent routedEvent, FanOperateModes newDiskDriveSelection)
            : base(routedEvent)
        {
            this.NewSelection = newDiskDriveSelection;
        }

        public FanOperateModes NewSelection { get; set; }
    }
    
    /// <summary>
    /// Text tests for "CPU" that ignore case under the invariant culture; a null argument throws,
    /// because IndexOf is called on it directly.
    /// </summary>
    internal static class FanTextConverter
    {
        public const string TXT_CPU = "CPU";

        /// <summary>
        /// True when "CPU" appears anywhere, so both "Cpu Fan" and "SYS_CPU2" match.
        /// </summary>
        public static bool IsCPU(string targetText)
        {
            return (targetText.IndexOf(TXT_CPU, StringComparison.InvariantCultureIgnoreCase) >= 0);
        }

        /// <summary>
        /// True only when "CPU" is at the very start, so "CPU Fan" matches but "SYS_CPU2" does not,
        /// because its first match is at position 4.
        /// </summary>
        public static bool IsCPUByIndexOf(string targetText)
        {
            return (IndexOfCPU(targetText) == 0);
        }

        /// <summary>
        /// Returns the position of the first case-insensitive match, or -1 when the text has none.
        /// </summary>
        public static int IndexOfCPU(string targetText)
        {
            return targetText.IndexOf(TXT_CPU, StringComparison.InvariantCultureIgnoreCase);
        }
    }

    /// <summary>
    /// Carries both the old and new temperature input positions in a routed event, so a handler can
    /// compare them or restore the earlier one.
    /// </summary>
    public class TemperatureInputSelectionChangedRoutedEventArgs : RoutedEventArgs
    {
        public TemperatureInputSelectionChangedRoutedEventArgs(RoutedEvent routedEvent, int OriginalTemperatureInPosition, int NewTemperatureInPosition)
            : base(routedEvent)
        {
            this.OriginalPosition = OriginalTemperatureInPosition;
            this.NewPosition = NewTemperatureInPosition;
        }

        public int OriginalPosition { get; set; }

        public int NewPosition { get; set; }
    }
}
