using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace GbtNbSensorMonitor
{
    /// <summary>
    /// The latest sensor readings as the dashboard shows them (°C and %, as text).
    /// </summary>
    public static class GlobalData
    {
        public static string CpuTemperature = "0";
        public static string GpuTemperature = "0";
        public static string GpuLoad = "0";
    }

    /// <summary>
    /// Settings of the sensor library, from an appSettings file (key/value pairs); a missing
    /// file leaves them empty.
    /// </summary>
    public class PersistentSettings
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void Load(string fileName)
        {
            values.Clear();
            if (!File.Exists(fileName))
            {
                return;
            }
            foreach (XElement add in XDocument.Load(fileName).Descendants("add"))
            {
                values[(string)add.Attribute("key") ?? string.Empty] = (string)add.Attribute("value");
            }
        }
    }

    /// <summary>
    /// The kernel driver through which the library reads CPU registers (YccDrvv3.dll, which
    /// 001_CPUOC uses too).
    /// </summary>
    public class GbtNbSensorMonitorToolbox
    {
        [DllImport("YccDrvv3.dll", CallingConvention = CallingConvention.StdCall)]
        internal static extern uint ReadMSR(uint idx, out ulong data);

        private static bool open;

        public bool IsOpcodeOpen()
        {
            return open;
        }

        public void OpenOpcode()
        {
            try
            {
                ulong value;
                open = ReadMSR(CPUGroup2.IA32_PACKAGE_THERM_STATUS, out value) != 0;
            }
            catch (Exception)
            {
                open = false;
            }
        }
    }

    /// <summary>
    /// The CPU sensors of an AMD processor. They are read over WMI by the pages, so the group only
    /// keeps the settings.
    /// </summary>
    public class CPUGroup
    {
        private readonly PersistentSettings settings;

        public CPUGroup(PersistentSettings settings)
        {
            this.settings = settings;
        }
    }

    /// <summary>
    /// The package temperature of an Intel processor: its Tj max (MSR_TEMPERATURE_TARGET bits
    /// 16-23) less the distance the package reports (IA32_PACKAGE_THERM_STATUS bits 16-22).
    /// </summary>
    public class CPUGroup2
    {
        internal const uint IA32_PACKAGE_THERM_STATUS = 0x1B1;
        private const uint MSR_TEMPERATURE_TARGET = 0x1A2;
        private readonly PersistentSettings settings;

        public CPUGroup2(PersistentSettings settings)
        {
            this.settings = settings;
        }

        public void getData()
        {
            ulong target, status;
            if (GbtNbSensorMonitorToolbox.ReadMSR(MSR_TEMPERATURE_TARGET, out target) == 0
                || GbtNbSensorMonitorToolbox.ReadMSR(IA32_PACKAGE_THERM_STATUS, out status) == 0)
            {
                return;
            }
            int tjMax = (int)((target >> 16) & 0xFF);
            int distance = (int)((status >> 16) & 0x7F);
            GlobalData.CpuTemperature = Math.Max(0, tjMax - distance).ToString();
        }
    }

    /// <summary>
    /// Temperature and load of the NVIDIA GPU, from the driver's nvidia-smi.
    /// </summary>
    public class NvidiaGroup
    {
        private const string NvidiaSmi = @"C:\Windows\System32\nvidia-smi.exe";
        private readonly PersistentSettings settings;

        public NvidiaGroup(PersistentSettings settings)
        {
            this.settings = settings;
        }

        public void gpuTest()
        {
            ProcessStartInfo info = new ProcessStartInfo(NvidiaSmi, "--query-gpu=temperature.gpu,utilization.gpu --format=csv,noheader,nounits")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            try
            {
                using (Process smi = Process.Start(info))
                {
                    string[] values = smi.StandardOutput.ReadLine()?.Split(',');
                    smi.WaitForExit();
                    if (values != null && values.Length == 2)
                    {
                        GlobalData.GpuTemperature = values[0].Trim();
                        GlobalData.GpuLoad = values[1].Trim();
                    }
                }
            }
            catch (Exception)
            {
                // No NVIDIA driver: the readings stay as they were.
            }
        }
    }
}
