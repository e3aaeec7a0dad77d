namespace Norrano.EnvironmentControl.Common.Mainboard
{
    using System;

    /// <summary>
    /// What the processor is, as the overclock page's information panels show it.
    /// </summary>
    [Serializable]
    public class ProcessorInfo
    {
        public string Name { get; set; }

        public string CodeName { get; set; }

        public string Socket { get; set; }

        public string Technology { get; set; }

        public string Specification { get; set; }

        public int CoreCount { get; set; }

        public int ThreadCount { get; set; }
    }

    /// <summary>
    /// The memory as a whole: its speed in MHz, which is what the text shows.
    /// </summary>
    [Serializable]
    public class MemorySummary
    {
        public uint Speed { get; set; }

        public override string ToString()
        {
            return Speed.ToString();
        }
    }

    /// <summary>
    /// One memory module (slot), as texts.
    /// </summary>
    [Serializable]
    public class MemoryInfo
    {
        public string SerialNumber { get; set; }

        public string Type { get; set; }

        public string Capacity { get; set; }

        public string MaxFrequency { get; set; }

        public string Manufacture { get; set; }

        public string Date { get; set; }

        public string PartNumber { get; set; }
    }
}
