namespace ucNotebook.Service
{
    using nbGlobal = ucNotebook.Global;

    /// <summary>
    /// Plain data holder for one machine's hardware and system snapshot. Hardware parts that can
    /// occur more than once are kept as lists, and other readings are kept as strings.
    /// </summary>
    public class SysInfo2023
    {
        public string uuId { get; set; }
        public string acDc { get; set; }
        public nbGlobal.OS os { get; set; }
        /// <summary>
        /// One entry per network adapter, so a machine with several adapters yields several items.
        /// </summary>
        public System.Collections.Generic.List<nbGlobal.Mac> macAddress { get; set; }
        public System.Collections.Generic.List<nbGlobal.Cpu> cpu { get; set; }
        public System.Collections.Generic.List<nbGlobal.Gpu> gpu { get; set; }
        public System.Collections.Generic.List<nbGlobal.Ram> ram { get; set; }
        public System.Collections.Generic.List<nbGlobal.Hdd> hdd { get; set; }
        public string wifiCard { get; set; }
        public string panelInfo { get; set; }
        public string batteryCycleCount { get; set; }
        public string updateDate { get; set; }
        public string modelName { get; set; }
        public string cultureEnglishName { get; set; }
    }
}
