/*
 * Shows a processor and memory summary card with live CPU clock, CPU voltage and memory clock
 * readings, plus a set of localisable label strings, all held as WPF dependency properties that
 * the XAML binds to or that code writes into named text blocks. Assigning CPUInfo or DDRSummary
 * runs a static change callback that passes the new value to an instance handler. That handler
 * copies fields into the text blocks and shows "N/A" if an exception occurs. Assigning LocaleName
 * likewise fills a translation map and overwrites each label property whose key is present.
 * Callers push sensor samples in through RefreshHardwareMonitor, which writes the three reading
 * properties only with positive values.
 */
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard;
using MB.TORDARA.EZTune.Languages;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;


namespace MB.TORDARA.EZTune.Overclock
{
    /// <summary>
    /// OverclockCpuInfoPanel.xaml 的互動邏輯
    /// </summary>
    public partial class OverclockCpuInfoPanel : UserControl
    {
        #region Fields & Properties
        /// <summary>
        /// Processor information.
        /// </summary>
        public static readonly DependencyProperty CPUInfoProperty = DependencyProperty.Register(
           "CPUInfo",
            typeof(ProcessorInfo),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata(new ProcessorInfo(), new PropertyChangedCallback(OnCPUInfoChanged)));

        /// <summary>
        /// Processor information property.
        /// </summary>
        public ProcessorInfo CPUInfo
        {
            // WPF does not run OnCPUInfoChanged for the registered default instance, so the CPU
            // text blocks keep their XAML content until CPUInfo is first assigned a different
            // value; assigning through this setter is what triggers HandleOnCPUInfoChanged.
            get { return (ProcessorInfo)GetValue(CPUInfoProperty); }
            set { SetValue(CPUInfoProperty, value); }
        }

        /// <summary>
        /// DDR information.
        /// </summary>
        public static readonly DependencyProperty DDRSummaryProperty = DependencyProperty.Register(
           "DDRSummary",
            typeof(MemorySummary),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata(new MemorySummary(), new PropertyChangedCallback(OnDDRSummaryChanged)));

        /// <summary>
        /// DDR information property.
        /// </summary>
        public MemorySummary DDRSummary
        {
            // Same rule as CPUInfo: the default MemorySummary never reaches
            // HandleOnDDRSummaryChanged, so MemoryValueTextBlock only changes after DDRSummary is
            // set to another value.
            get { return (MemorySummary)GetValue(DDRSummaryProperty); }
            set { SetValue(DDRSummaryProperty, value); }
        }

        /// <summary>
        /// CPU current clock property.
        /// </summary>
        public static readonly DependencyProperty CPUFrequencyProperty = DependencyProperty.Register(
           "CPUFrequency",
            typeof(double),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata(0.0));

        /// <summary>
        /// Starts at 0.0 and is written in this class only by RefreshHardwareMonitor, which skips
        /// non-positive samples, so once a positive clock arrives that path never sets it back to
        /// zero.
        /// </summary>
        public double CPUFrequency
        {
            get { return (double)GetValue(CPUFrequencyProperty); }
            set { SetValue(CPUFrequencyProperty, value); }
        }

        /// <summary>
        /// CPU current voltage property.
        /// </summary>
        public static readonly DependencyProperty CPUVoltageProperty = DependencyProperty.Register(
           "CPUVoltage",
            typeof(double),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata(0.0));

        /// <summary>
        /// Holds the last positive voltage reading found by RefreshHardwareMonitor; a missing or
        /// zero sample keeps the previous value rather than clearing it.
        /// </summary>
        public double CPUVoltage
        {
            get { return (double)GetValue(CPUVoltageProperty); }
            set { SetValue(CPUVoltageProperty, value); }
        }

        /// <summary>
        /// DDR current frequency property.
        /// </summary>
        public static readonly DependencyProperty DDRFrequencyProperty = DependencyProperty.Register(
           "DDRFrequency",
            typeof(double),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata(0.0));

        /// <summary>
        /// DDR current frequency property.
        /// </summary>
        public double DDRFrequency
        {
            // Written from the clock sample matched with component code 0x00000103 in
            // RefreshHardwareMonitor, with the same positive-only rule as the CPU readings.
            get { return (double)GetValue(DDRFrequencyProperty); }
            set { SetValue(DDRFrequencyProperty, value); }
        }

        /// <summary>
        /// Header text message.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
           "Header",
            typeof(string),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata("Status"));

        /// <summary>
        /// Header text message property.
        /// </summary>
        public string Header
        {
            // Defaults to "Status" and is replaced only when the translation map contains
            // PERFORMANCE_TITLE_STATUS.
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// CPU text message.
        /// </summary>
        public static readonly DependencyProperty CPUTitleProperty = DependencyProperty.Register(
           "CPUTitle",
            typeof(string),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata("CPU"));

        /// <summary>
        /// CPU text message property.
        /// </summary>
        public string CPUTitle
        {
            get { return (string)GetValue(CPUTitleProperty); }
            set { SetValue(CPUTitleProperty, value); }
        }

        /// <summary>
        /// CPU Core Clock text property.
        /// </summary>
        public static readonly DependencyProperty CPUClockTitleProperty = DependencyProperty.Register(
           "CPUClockTitle",
            typeof(string),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata("CPU CORE CLOCK"));

        /// <summary>
        /// CPU Core Clock text property.
        /// </summary>
        public string CPUClockTitle
        {
            get { return (string)GetValue(CPUClockTitleProperty); }
            set { SetValue(CPUClockTitleProperty, value); }
        }

        /// <summary>
        /// CPU Core Voltage text property.
        /// </summary>
        public static readonly DependencyProperty CPUVoltageTitleProperty = DependencyProperty.Register(
           "CPUVoltageTitle",
            typeof(string),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata("CPU CORE VOLTAGE"));

        /// <summary>
        /// CPU Core Voltage text property.
        /// </summary>
        public string CPUVoltageTitle
        {
            get { return (string)GetValue(CPUVoltageTitleProperty); }
            set { SetValue(CPUVoltageTitleProperty, value); }
        }

        /// <summary>
        /// Memory text message.
        /// </summary>
        public static readonly DependencyProperty MemoryTitleProperty = DependencyProperty.Register(
           "MemoryTitle",
            typeof(string),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata("MEMORY"));

        /// <summary>
        /// Memory text message property.
        /// </summary>
        public string MemoryTitle
        {
            // Driven by the key PERFORMANCE_CATEGORY_MEMORY, a CATEGORY key unlike the TITLE keys
            // used by the other labels, so a translation table must provide that exact key for
            // this label to change.
            get { return (string)GetValue(MemoryTitleProperty); }
            set { SetValue(MemoryTitleProperty, value); }
        }

        /// <summary>
        /// CPU Core Name text message.
        /// </summary>
        public static readonly DependencyProperty CPUCoreNameTitleProperty = DependencyProperty.Register(
           "CPUCoreNameTitle",
            typeof(string),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata("Core Name"));

        /// <summary>
        /// CPU Core Name text message property.
        /// </summary>
        public string CPUCoreNameTitle
        {
            // Driven by the key PERFORMANCE_TITLE_CPU_CODENAME; the value beside it comes from
            // ProcessorInfo.CodeName through CPUCodeNameValueTextBlock.
            get { return (string)GetValue(CPUCoreNameTitleProperty); }
            set { SetValue(CPUCoreNameTitleProperty, value); }
        }

        /// <summary>
        /// CPU Socket text message.
        /// </summary>
        public static readonly DependencyProperty CPUSocketTitleProperty = DependencyProperty.Register(
           "CPUSocketTitle",
            typeof(string),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata("Socket"));

        /// <summary>
        /// CPU Socket text message property.
        /// </summary>
        public string CPUSocketTitle
        {
            get { return (string)GetValue(CPUSocketTitleProperty); }
            set { SetValue(CPUSocketTitleProperty, value); }
        }

        /// <summary>
        /// CPU Technology text message.
        /// </summary>
        public static readonly DependencyProperty CPUTechnologyTitleProperty = DependencyProperty.Register(
           "CPUTechnologyTitle",
            typeof(string),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata("Technology"));

        /// <summary>
        /// CPU Technology text message property.
        /// </summary>
        public string CPUTechnologyTitle
        {
            get { return (string)GetValue(CPUTechnologyTitleProperty); }
            set { SetValue(CPUTechnologyTitleProperty, value); }
        }

        /// <summary>
        /// CPU Specification text message.
        /// </summary>
        public static readonly DependencyProperty CPUSpecificationTitleProperty = DependencyProperty.Register(
           "CPUSpecificationTitle",
            typeof(string),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata("Specification"));

        /// <summary>
        /// CPU Specification text message property.
        /// </summary>
        public string CPUSpecificationTitle
        {
            get { return (string)GetValue(CPUSpecificationTitleProperty); }
            set { SetValue(CPUSpecificationTitleProperty, value); }
        }

        /// <summary>
        /// CPU Core Count text message.
        /// </summary>
        public static readonly DependencyProperty CPUCoreCountTitleProperty = DependencyProperty.Register(
           "CPUCoreCountTitle",
            typeof(string),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata("Core Count"));

        /// <summary>
        /// CPU Core Count text message property.
        /// </summary>
        public string CPUCoreCountTitle
        {
            get { return (string)GetValue(CPUCoreCountTitleProperty); }
            set { SetValue(CPUCoreCountTitleProperty, value); }
        }

        /// <summary>
        /// CPU Thread Count text message.
        /// </summary>
        public static readonly DependencyProperty CPUThreadCountTitleProperty = DependencyProperty.Register(
           "CPUThreadCountTitle",
            typeof(string),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata("Thread Count"));

        /// <summary>
        /// CPU Thread Count text message property.
        /// </summary>
        public string CPUThreadCountTitle
        {
            get { return (string)GetValue(CPUThreadCountTitleProperty); }
            set { SetValue(CPUThreadCountTitleProperty, value); }
        }


        /// <summary>
        /// Visibility of CPU detail information.
        /// </summary>
        public static readonly DependencyProperty BriefSummaryVisibilityProperty = DependencyProperty.Register(
           "BriefSummaryVisibility",
            typeof(Visibility),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// CPU detail information visibility property.
        /// </summary>
        public Visibility BriefSummaryVisibility
        {
            // Defaults to Visible and no code in this class changes it, so only a caller or
            // binding can hide the brief summary.
            get { return (Visibility)GetValue(BriefSummaryVisibilityProperty); }
            set { SetValue(BriefSummaryVisibilityProperty, value); }
        }

        /// <summary>
        /// Language information.
        /// </summary>
        public static readonly DependencyProperty LocaleNameProperty = DependencyProperty.Register(
           "LocaleName",
            typeof(string),
            typeof(OverclockCpuInfoPanel),
            new PropertyMetadata("en-US", new PropertyChangedCallback(OnLocaleNameChanged)));

        /// <summary>
        /// Language information property.
        /// </summary>
        public string LocaleName
        {
            // The change callback does not run for the "en-US" default, so a new panel keeps the
            // built-in English labels until LocaleName is assigned a value different from that
            // default.
            get { return (string)GetValue(LocaleNameProperty); }
            set { SetValue(LocaleNameProperty, value); }
        }

        /// <summary>
        /// Raised only through NotifyPropertyChanged; the dependency properties here notify their
        /// bindings through the WPF property system instead of this event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        public OverclockCpuInfoPanel()
        {
            // InitializeComponent must run before anything else because it creates the named text
            // blocks that the change callbacks write to.
            this.InitializeComponent();

            // In the designer the constructor returns before hooking Loaded and Unloaded, so
            // design-time rendering uses only the XAML and default property values.
            if (DesignerProperties.GetIsInDesignMode( this ) == true)
                return;

            Loaded   += OverclockCpuInfoPanel_Loaded;
            Unloaded += OverclockCpuInfoPanel_Unloaded;
        }

        /// <summary>
        /// Refresh hardware monitoring information.
        /// </summary>
        public void RefreshHardwareMonitor(List<HardwareMonitoredData> newHardwareMonitoredDatas)
        {
            int sensorIndex   = 0;
            int componentType = 0;

            // A null or empty list returns at once, leaving all three readings unchanged.
            if (newHardwareMonitoredDatas == null || newHardwareMonitoredDatas.Count == 0) return;

            //CPU Voltage pin
            sensorIndex = FindData.IndexOf(SensorTypes.Voltage, 0x00000000, newHardwareMonitoredDatas);
            // A negative index means no voltage entry with component code 0x00000000 was found;
            // readings of 0.0 or below are ignored too, so a sample of 1.25 sets CPUVoltage to
            // 1.25 and a later 0.0 sample leaves it at 1.25.
            if (sensorIndex >= 0 && newHardwareMonitoredDatas[sensorIndex].Value > 0.0)
            CPUVoltage = newHardwareMonitoredDatas[sensorIndex].Value;


            // componentType is reused for both clock lookups; the 0x00000100 match feeds
            // CPUFrequency and the 0x00000103 match feeds DDRFrequency, each looked up on its own
            // so a missing entry for one does not block the other.
            componentType = 0x00000100;
            sensorIndex = FindData.IndexOf(SensorTypes.Clock, componentType, newHardwareMonitoredDatas);
            if (sensorIndex >= 0 && newHardwareMonitoredDatas[sensorIndex].Value > 0.0)
            CPUFrequency = newHardwareMonitoredDatas[sensorIndex].Value;
            
            componentType = 0x00000103;
            sensorIndex = FindData.IndexOf(SensorTypes.Clock, componentType, newHardwareMonitoredDatas);
            if (sensorIndex >= 0 && newHardwareMonitoredDatas[sensorIndex].Value > 0.0)
            DDRFrequency = newHardwareMonitoredDatas[sensorIndex].Value;
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The null check skips raising when no handler is subscribed; the CallerMemberName
            // default fills propertyName with the calling member's name when no argument is
            // passed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Show processor information.
        /// </summary>
        private bool HandleOnCPUInfoChanged(ProcessorInfo newProcessorInfo)
        {
            bool isSuccessful = true;

            // The fields are copied in order inside one try, so a failure part way keeps whatever
            // was already written.
            try
            {
                // If newProcessorInfo is null, reading Name throws here; the catch then sets only
                // CPUValueTextBlock to "N/A" and every other value block keeps its previous
                // processor text or XAML content.
                CPUValueTextBlock.Text = newProcessorInfo.Name;
                CPUCodeNameValueTextBlock.Text = newProcessorInfo.CodeName;
                CPUSocketValueTextBlock.Text = newProcessorInfo.Socket;
                CPUTechnologyValueTextBlock.Text = newProcessorInfo.Technology;
                CPUSpecificationValueTextBlock.Text = newProcessorInfo.Specification;
                // Counts are integers turned into text with ToString, so a processor with 8 cores
                // and 16 threads shows "8" and "16".
                CPUCoreCountValueTextBlock.Text = newProcessorInfo.CoreCount.ToString();
                CPUThreadCountValueTextBlock.Text = newProcessorInfo.ThreadCount.ToString();
            }
            catch (Exception)
            {
                CPUValueTextBlock.Text = "N/A";
                isSuccessful = false;
            }

            // True only when every text block was filled without an exception; false after the
            // "N/A" fallback.
            return isSuccessful;
        }

        /// <summary>
        /// Show DDR information.
        /// </summary>
        private bool HandleOnDDRSummaryChanged(MemorySummary newArgs)
        {
            bool isSuccessful = true;

            try
            {
                // The whole memory line is whatever MemorySummary.ToString returns; a null summary
                // throws here and the catch shows "N/A" instead.
                MemoryValueTextBlock.Text = newArgs.ToString();
            }
            catch (Exception)
            {
                MemoryValueTextBlock.Text = "N/A";
                isSuccessful = false;
            }

            return isSuccessful;
        }

        /// <summary>
        /// Update language properties.
        /// </summary>
        private void HandleOnLocaleNameChangedChanged(string newLocaleName)
        {
            Dictionary<string, string> translationMap = null;
            string key = string.Empty;
            string value = string.Empty;

            // Names that are null, empty or whitespace only return before the map is built, so
            // every label keeps its current text.
            if (string.IsNullOrEmpty(newLocaleName) || string.IsNullOrWhiteSpace(newLocaleName))
                return;
            
            // A fresh map is passed by ref to CulturesHelper.GetPerformanceInfoText together with
            // this panel; the helper supplies the texts, and this method only reads keys from
            // whatever it leaves in the map.
            translationMap = new Dictionary<string, string>();
            CulturesHelper.GetPerformanceInfoText(this, ref translationMap);

            // An empty map means there is nothing to apply, so the labels stay in their current
            // language.
            if (translationMap.Count == 0)
                return;

            //Header
            key = "PERFORMANCE_TITLE_STATUS";
            // Each key is applied on its own: a missing key leaves that label at its previous
            // text, so a map holding only PERFORMANCE_TITLE_CPU changes CPUTitle alone and the
            // other labels can end up in a different language.
            if (translationMap.TryGetValue(key, out value))
                this.Header = value;
            //CPU
            key = "PERFORMANCE_TITLE_CPU";
            if (translationMap.TryGetValue(key, out value))
                this.CPUTitle = value;
            key = "PERFORMANCE_TITLE_CPU_CLOCK";
            if (translationMap.TryGetValue(key, out value))
                this.CPUClockTitle = value;
            key = "PERFORMANCE_TITLE_CPU_VOLTAGE";
            if (translationMap.TryGetValue(key, out value))
                this.CPUVoltageTitle = value;
            //Memory
            key = "PERFORMANCE_CATEGORY_MEMORY";
            if (translationMap.TryGetValue(key, out value))
                this.MemoryTitle = value;
            //CPU
            key = "PERFORMANCE_TITLE_CPU_CODENAME";
            if (translationMap.TryGetValue(key, out value))
                this.CPUCoreNameTitle = value;
            key = "PERFORMANCE_TITLE_CPU_SOCKET";
            if (translationMap.TryGetValue(key, out value))
                this.CPUSocketTitle = value;
            key = "PERFORMANCE_TITLE_CPU_TECHNOLOGY";
            if (translationMap.TryGetValue(key, out value))
                this.CPUTechnologyTitle = value;
            key = "PERFORMANCE_TITLE_CPU_SPECIFICATION";
            if (translationMap.TryGetValue(key, out value))
                this.CPUSpecificationTitle = value;
            key = "PERFORMANCE_TITLE_CPU_CORE_COUNT";
            if (translationMap.TryGetValue(key, out value))
                this.CPUCoreCountTitle = value;
            key = "PERFORMANCE_TITLE_CPU_THREAD_COUNT";
            if (translationMap.TryGetValue(key, out value))
                this.CPUThreadCountTitle = value;
        }

        //進入
        private void OverclockCpuInfoPanel_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        //離開
        private void OverclockCpuInfoPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            
        }

        // Dependency Property Callbacks
        private static void OnCPUInfoChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockCpuInfoPanel info = null;
            ProcessorInfo newProcessorInfo = null;

            // obj is the object whose property changed; the as-cast and null check return early
            // for anything that is not an OverclockCpuInfoPanel.
            info = (obj as OverclockCpuInfoPanel);
            if (info == null) return;
            // NewValue is cast as is, null included; a null value reaches the handler and ends in
            // its "N/A" fallback.
            newProcessorInfo = (ProcessorInfo)args.NewValue;            
            info.HandleOnCPUInfoChanged(newProcessorInfo);
        }

        // Dependency Property Callbacks
        private static void OnDDRSummaryChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockCpuInfoPanel info = null;
            MemorySummary memories = null;

            info = (obj as OverclockCpuInfoPanel);
            if (info == null) return;
            // A null MemorySummary passes through here unchanged and is turned into "N/A" by
            // HandleOnDDRSummaryChanged.
            memories = (MemorySummary)args.NewValue; 
            info.HandleOnDDRSummaryChanged(memories);
        }

        private static void OnLocaleNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockCpuInfoPanel info = null;
            string newLocaleName = string.Empty;

            info = (obj as OverclockCpuInfoPanel);

            if (info == null) return;

            // Any exception from the handler or the translation helper is swallowed, so a failing
            // lookup leaves the labels partly updated while LocaleName itself already holds the
            // new value.
            try
            {
                newLocaleName = (string)args.NewValue;
                info.HandleOnLocaleNameChangedChanged(newLocaleName);
            }
            catch (Exception)
            {
                ;
            }
        }
    }
}
