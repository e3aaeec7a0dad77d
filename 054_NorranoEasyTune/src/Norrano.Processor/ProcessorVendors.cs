namespace Norrano.Processor
{
    /// <summary>
    /// The maker of the processor. The upper-case and mixed-case spellings are the same member.
    /// </summary>
    public enum ProcessorVendors
    {
        Unknown,
        Intel,
        AMD,
        INTEL = Intel,
        Amd = AMD
    }

    /// <summary>
    /// A PCI device of the chipset.
    /// </summary>
    public enum EZTunePciDeviceTypes
    {
        None,
        LPCController
    }
}
