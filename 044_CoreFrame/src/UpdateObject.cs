namespace CoreFrame
{
    /// <summary>
    /// One device of this machine with a driver, as Detect.GatherSystemInfo finds it.
    /// </summary>
    public class UpdateObject
    {
        /// <summary>Hardware ID, e.g. PCI\VEN_8086&amp;DEV_A0E8&amp;SUBSYS_...&amp;REV_20.</summary>
        public string HWid { get; set; }
        /// <summary>Installed driver version.</summary>
        public string Drv { get; set; }
        /// <summary>Device name.</summary>
        public string Name { get; set; }
    }
}
