using System;
using System.Management;

namespace ucNotebook.Helper
{
    /// <summary>
    /// CPU and GPU performance of the fan and AI modes. The CPU power limits come from the model's
    /// profile in CPUOC; the GPU boost and NVIDIA Dynamic Boost are BIOS switches over WMI
    /// (SetAIBoostStatus, SetNvPowerConfig).
    /// </summary>
    public static class Boost
    {
        /// <summary>
        /// Applies CPU level `level` of the model's OC profile (its node "stage" + level). The
        /// callers pick the level from the power source and Dynamic Boost.
        /// </summary>
        public static void SetCpu(int level, int power, bool dynamicBoost)
        {
            string stage = "stage" + level;
            new CPUOC.CPU().OC(ref stage);
        }

        /// <summary>
        /// AI Boost 2.0: level 0 Eco, 1 Normal, 2 Game, 3 Turbo; gpuActive picks the limits for a
        /// busy dGPU; power 0 mains, 1 battery.
        /// </summary>
        public static void SetCpu2p0(int level, bool gpuActive, int power)
        {
            new CPUOC.CPU().Gen2Oc(level, gpuActive, power);
        }

        /// <summary>
        /// GPU boost on (1) or off (0); dynamicBoost makes NVIDIA Dynamic Boost follow it.
        /// </summary>
        public static void SetGpu(int gpuBoost, bool dynamicBoost)
        {
            new CWMI().SetAIBoost208(gpuBoost == 1);
            if (dynamicBoost)
            {
                SetDynamicBoost(gpuBoost == 1);
            }
        }

        /// <summary>
        /// AI Boost 2.0: the GPU is boosted in Game and Turbo (levels 2 and 3) on mains only.
        /// </summary>
        public static void SetGpu2p0(int level, int power)
        {
            SetGpu(level >= 2 && power == 0 ? 1 : 0, true);
        }

        public static void SetDynamicBoost(bool enable)
        {
            CWMI.SetNvPowerCfg(enable);
        }

        /// <summary>
        /// The Tj gates (°C) of Eco, Normal, Game and Turbo from the model's profile; a model with
        /// no profile has no gates, so all four stay 0 as for a missing entry.
        /// </summary>
        public static int[] GateValue()
        {
            try
            {
                return new CPUOC.CPU().Gate();
            }
            catch (ArgumentNullException)
            {
                return new int[4];
            }
        }

        /// <summary>
        /// Temperature of the dGPU in °C, as the BIOS reports it.
        /// </summary>
        public static uint GetGpuDegree()
        {
            return (uint)Math.Max(0, ucNotebook.Service.GccWmiTool.getGpu1Temperature());
        }

        /// <summary>
        /// The machine's UUID (Win32_ComputerSystemProduct), or an empty string.
        /// </summary>
        public static string getUUID()
        {
            return WmiFirst("SELECT UUID FROM Win32_ComputerSystemProduct", "UUID");
        }

        public static bool i9_exist()
        {
            return WmiFirst("SELECT Name FROM Win32_Processor", "Name").Contains("i9");
        }

        private static string WmiFirst(string query, string property)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                {
                    foreach (ManagementObject obj in searcher.Get())
                    {
                        return obj[property]?.ToString().Trim() ?? string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                Loggin.Save_to_Log("[NB]Boost", ex.Message);
            }
            return string.Empty;
        }
    }
}
