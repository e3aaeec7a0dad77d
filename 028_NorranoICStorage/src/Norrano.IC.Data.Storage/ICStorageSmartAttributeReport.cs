using Norrano.ComputerSystemHardware.Storage;
using System.Collections.Generic;

namespace Norrano.IC.Data.Storage
{
    /// <summary>
    /// The values decoded from a drive's SMART data.
    /// </summary>
    public enum ICStorageSmartLogTypes
    {
        Temperature,
        PowerOnTime,
        SataEndurance,
        NvmeEndurance,
    }

    /// <summary>
    /// A drive's SMART attributes and the values decoded from them.
    /// </summary>
    public class ICStorageSmartAttributeReport
    {
        public List<ICStorageSmartAttribute> Logs { get; set; } = new List<ICStorageSmartAttribute>();
        public List<ICStorageSmartLog> DecodeLogs { get; set; } = new List<ICStorageSmartLog>();
    }

    public class ICStorageSmartAttribute
    {
        public SmartDataTypes DataType { get; set; }
        public string Name { get; set; }
        public int Identifier { get; set; }
        public int Flag { get; set; }
        public long DecodeValue { get; set; }
        public string Unit { get; set; }
        public ICStorageSmartOriginalValue OriginalValue { get; set; } = new ICStorageSmartOriginalValue();
    }

    public class ICStorageSmartOriginalValue
    {
        public int CurrentValue { get; set; }
        public int WorstValue { get; set; }
        public ulong RawData { get; set; }
    }

    /// <summary>
    /// One decoded value and the identifier of the attribute it comes from.
    /// </summary>
    public class ICStorageSmartLog
    {
        public ICStorageSmartLogTypes LogType { get; set; }
        public float DecodeValue { get; set; }
        public int Identifier { get; set; }
    }
}
