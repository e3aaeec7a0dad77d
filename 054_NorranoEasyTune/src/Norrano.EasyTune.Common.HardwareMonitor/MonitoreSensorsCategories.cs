namespace Norrano.EasyTune.Common.HardwareMonitor
{
    /// <summary>
    /// The sensor ids (DeviceUUID) of the readings the CPU information panel shows.
    /// </summary>
    public enum MonitoreSensorsCategories
    {
        Vcore = 0x0000,
        CpuClock = 0x0100,
        DimmClock = 0x0103
    }
}
