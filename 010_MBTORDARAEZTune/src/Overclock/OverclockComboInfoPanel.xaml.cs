/*
 * Shows motherboard, CPU and memory details in three child panels, and keeps the CPU voltage and
 * clock readouts current. The fixed details come in one of two ways. A SystemInfoManagement object
 * can supply them, and its memory module list is then fetched once on a 200 ms dispatcher timer.
 * DisplayInfo can also receive them as ready-made objects. Module lists are checked against the
 * WMI physical memory list, which also serves as the fallback when no list is supplied.
 * RefreshHardwareMonitor takes sensor samples and overwrites a readout only when it finds a
 * matching positive value.
 */
using Norrano.EasyTune.Common;
using Norrano.EasyTune.Common.HardwareMonitor;
using Norrano.EasyTune.Common.Overclock;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.IC.Engine.EnvironmentControl.Mainboard;
using MB.TORDARA.EZTune.Overclock.Mof;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MB.TORDARA.EZTune.Overclock
{
    public partial class OverclockComboInfoPanel : UserControl
    {
        #region  Constructor

        public OverclockComboInfoPanel()
        {
            InitializeComponent();

            // In the designer the Loaded and Unloaded handlers are not attached, so the control
            // renders without reaching any hardware code.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) return;
            Loaded += this.OverclockComboInfoPanel_Loaded;
            Unloaded += this.OverclockComboInfoPanel_Unloaded;
        }

        #endregion

        #region Properties

        public string LocaleName
        {
            get { return (string)GetValue(LocaleNameProperty); }
            set { SetValue(LocaleNameProperty, value); }
        }

        /// <summary>
        /// Defaults to "en-US". No change callback is registered here, so setting it only stores
        /// the value for bindings.
        /// </summary>
        public static readonly DependencyProperty LocaleNameProperty = DependencyProperty.Register("LocaleName", typeof(string), typeof(OverclockComboInfoPanel), new PropertyMetadata("en-US"));

        #endregion

        #region public method

        [Obsolete("Method is obsolete, because reading time too long")]
        /// <summary>
        /// According to main board to show CPU information.
        /// </summary>
        /// <param name="newObject"></param>
        public void InitializeObject(object newObject)
        {
            // Any argument that is not a SystemInfoManagement ends the call with nothing changed.
            // Motherboard, processor and summary data are each set only when the getter yields a
            // non-null object, so a missing part leaves the previous value on screen.
            var newSystemInfoManager = null as SystemInfoManagement;
            var newMotherboardInfo = null as MotherboardInfo;
            var newCpuInfo = null as ProcessorInfo;
            var newMemorySummary = null as MemorySummary;

            newSystemInfoManager = newObject as SystemInfoManagement;
            if (newSystemInfoManager == null) return;

            newSystemInfoManager.GetMotherboardInfo(out newMotherboardInfo);
            if (newMotherboardInfo != null)
            {
                UcOverclockMotherboardInfoPanel.ModelValue = newMotherboardInfo.Model;
                UcOverclockMotherboardInfoPanel.BiosVersionValue = newMotherboardInfo.BiosVersion;
            }

            newSystemInfoManager.GetProcessorInfo(out newCpuInfo);
            if (newCpuInfo != null)
            {
                UcOverclockCpuInfoPanel.CPUInfo = newCpuInfo;
            }

            newSystemInfoManager.GetMemoryInfo(out newMemorySummary);
            if (newMemorySummary != null)
            {
                UcOverclockCpuInfoPanel.DDRSummary = newMemorySummary;
            }
            // The per-module list is not read here. It is deferred to a timer callback, so this
            // method returns before that list is fetched.
            AsyncShowMemoryInfo(newSystemInfoManager);
        }

        /// <summary>
        /// According to deached informations to show.
        /// </summary>
        /// <param name="motherboardInfo"></param>
        /// <param name="cpuInfo"></param>
        /// <param name="memoryBriefInfo"></param>
        /// <param name="memoryInfo"></param>
        public void DisplayInfo(MotherboardInfo motherboardInfo, ProcessorInfo cpuInfo, MemorySummary memoryBriefInfo, List<MemoryInfo> memoryInfo)
        {
            // Each part is optional, and a null argument leaves the matching field as it was. The
            // module list always goes through DisplayMemoryInfoEx, which can replace it with WMI
            // data.
            if (motherboardInfo != null)
            {
                UcOverclockMotherboardInfoPanel.ModelValue = motherboardInfo.Model;
                UcOverclockMotherboardInfoPanel.BiosVersionValue = motherboardInfo.BiosVersion;
            }

            if ((null != cpuInfo))
            {
                UcOverclockCpuInfoPanel.CPUInfo = cpuInfo;
            }

            if ((null != memoryBriefInfo))
            {
                UcOverclockCpuInfoPanel.DDRSummary = memoryBriefInfo;
            }

            DisplayMemoryInfoEx(memoryInfo);
        }

        /// <summary>
        /// According to hardware monitors to show.
        /// </summary>
        /// <param name="newHardwareMonitoredDatas"></param>
        public void RefreshHardwareMonitor(List<HardwareMonitoredData> newHardwareMonitoredDatas)
        {
            var monitoredIndex = 0;

            // A null or empty sample list returns at once and keeps every readout unchanged.
            if (newHardwareMonitoredDatas == null || newHardwareMonitoredDatas.Count == 0)
            {
                return;
            }

            //CPU Voltage 
            monitoredIndex = FindData.IndexOf(SensorTypes.Voltage, (int)MonitoreSensorsCategories.Vcore, newHardwareMonitoredDatas);
            // A negative index means no sensor of this type and category was found. Zero or
            // negative readings are skipped too, so a failed sample does not blank the display.
            if (monitoredIndex >= 0 && newHardwareMonitoredDatas[monitoredIndex].Value > 0.0f)
            {
                UcOverclockCpuInfoPanel.CPUVoltage = newHardwareMonitoredDatas[monitoredIndex].Value;
            }

            //CPU Frequency
            monitoredIndex = FindData.IndexOf(SensorTypes.Clock, (int)MonitoreSensorsCategories.CpuClock, newHardwareMonitoredDatas);
            if (monitoredIndex >= 0 && newHardwareMonitoredDatas[monitoredIndex].Value > 0.0f)
            {
                UcOverclockCpuInfoPanel.CPUFrequency = newHardwareMonitoredDatas[monitoredIndex].Value;
            }

            //DDR Frequency
            monitoredIndex = FindData.IndexOf(SensorTypes.Clock, (int)MonitoreSensorsCategories.DimmClock, newHardwareMonitoredDatas);
            if (monitoredIndex >= 0 && newHardwareMonitoredDatas[monitoredIndex].Value > 0.0f)
            {
                UcOverclockCpuInfoPanel.DDRFrequency = newHardwareMonitoredDatas[monitoredIndex].Value;
            }
        }

        #endregion

        #region Method

        private void DisplayMemoryInfo(List<MemoryInfo> memoryInfo)
        {
            var newVisibility = Visibility.Hidden;

            // A null list ends the method with neither Infos nor visibility touched. A non-empty
            // list is used as given. An empty one is filled from the WMI physical memory data
            // before its count is checked.
            if (memoryInfo != null)
            {
                if (memoryInfo != null && memoryInfo.Count > 0)
                {
                    UcOverclockDdrInfoPanel.Infos = memoryInfo;
                }
                else
                {
                    WmiMemoryDeviceInfo.To(WmiPhysicalMemory.Instance.Infos, ref memoryInfo);
                }

                if (memoryInfo.Count > 0)
                {
                    UcOverclockDdrInfoPanel.Infos = memoryInfo;
                    newVisibility = Visibility.Visible;
                }

                if (UcOverclockDdrInfoPanel.Visibility != newVisibility)
                {
                    UcOverclockDdrInfoPanel.Visibility = newVisibility;
                }
            }
        }

        private void DisplayMemoryInfoEx(List<MemoryInfo> memoryInfo)
        {
            var newVisibility = Visibility.Hidden;
            var memberTypeList = new List<MemoryInfo>();

            memberTypeList = new List<MemoryInfo>();
            // The WMI list is always read first because it is both the fallback and the yardstick
            // for the supplied list.
            WmiMemoryDeviceInfo.To(WmiPhysicalMemory.Instance.Infos, ref memberTypeList);
            if (memoryInfo != null && memoryInfo.Count > 0)
            {
                // A supplied list is used only when its length matches the WMI module count. For
                // example, 4 supplied entries against 2 WMI entries shows the 2 WMI entries
                // instead.
                if (memoryInfo.Count == memberTypeList.Count)
                {
                    UcOverclockDdrInfoPanel.Infos = memoryInfo;
                }
                else
                {
                    UcOverclockDdrInfoPanel.Infos = memberTypeList;
                }
            }
            else
            {
                // With no supplied list and no WMI entries, Infos keeps whatever it held before,
                // and the visibility below is decided from that older content.
                if (memberTypeList.Count > 0)
                {
                    UcOverclockDdrInfoPanel.Infos = memberTypeList;
                }
            }     

            // The panel is shown when the list it now holds has entries and hidden otherwise.
            // Hidden keeps its layout space reserved, unlike Collapsed.
            if (UcOverclockDdrInfoPanel.Infos.Count > 0)
            {
                newVisibility = Visibility.Visible;
            }

            if (UcOverclockDdrInfoPanel.Visibility != newVisibility)
            {
                UcOverclockDdrInfoPanel.Visibility = newVisibility;
            }
        }

        private void OverclockComboInfoPanel_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void OverclockComboInfoPanel_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void AsyncShowMemoryInfo(SystemInfoManagement newSystemInfoManager)
        {
            // A new timer is created on every call, and the manager is captured in the closure.
            // The tick handler stops the timer on its first tick, so each call leads to one
            // delayed memory read on the dispatcher thread.
            var newDelayShowMemoryInfo = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
            newDelayShowMemoryInfo.Tick +=
                (sender, e) => this.DelayShowMemoryInfo_Tick(sender, e, newSystemInfoManager);
            newDelayShowMemoryInfo.Start();
        }

        private void DelayShowMemoryInfo_Tick(object sender, EventArgs e, SystemInfoManagement newSystemInfoManager)
        {
            var theTimer = sender as DispatcherTimer;
            var newMemoryInfos = null as List<MemoryInfo>;
            var newVisibility = Visibility.Hidden;

            newMemoryInfos = null;
            if (theTimer == null) return;
            // Stopping the timer before the read makes this a one-shot callback. Without it the
            // memory list would be re-read every 200 ms.
            theTimer.Stop();

            try
            {
                newMemoryInfos = new List<MemoryInfo>();
                // A null manager leaves the list empty. Any exception from GetMemoryInfo is
                // discarded, and the code continues with the list as it stands.
                if (newSystemInfoManager != null)
                {
                    newSystemInfoManager.GetMemoryInfo(ref newMemoryInfos);
                }
            }
            catch (Exception)
            {
            }

            // A null or empty result falls back to the WMI physical memory list.
            if (newMemoryInfos == null || newMemoryInfos.Count == 0)
            {
                WmiMemoryDeviceInfo.To(WmiPhysicalMemory.Instance.Infos, ref newMemoryInfos);
            }

            // With no entries from either source, the DDR panel is hidden and its previous Infos
            // is left in place.
            if (newMemoryInfos.Count > 0)
            {
                UcOverclockDdrInfoPanel.Infos = newMemoryInfos;
                newVisibility = Visibility.Visible;
            }

            if (UcOverclockDdrInfoPanel.Visibility != newVisibility)
            {
                UcOverclockDdrInfoPanel.Visibility = newVisibility;
            }
        }

        #endregion
    }
}
