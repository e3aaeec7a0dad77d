using System;
using System.Collections.Generic;

namespace Norrano.IC.Data.LED.Memory
{
    /// <summary>
    /// The vendor of a LED device.
    /// </summary>
    public enum ICLedDeviceVendors
    {
        Unknown,
    }

    /// <summary>
    /// The type of a LED device.
    /// </summary>
    public enum ICLedDeviceTypes
    {
        Unknown,
    }

    /// <summary>
    /// The lighting modes a LED device supports.
    /// </summary>
    [Flags]
    public enum ICLightingSupportMode
    {
        None = 0,
    }

    /// <summary>
    /// The LED memory information of a device: the LED count of each region.
    /// </summary>
    [Serializable]
    public class ICLedMemoryInfo
    {
        public List<int> LedCount { get; set; } = new List<int>();
    }
}
