namespace Norrano.Engine.Remoting
{
    /// <summary>
    /// The engine object that identifies the machine: the motherboard group number (from the
    /// board) and the processor (from CPUID). The service publishes it under
    /// <see cref="EngineRemoting.SystemIdentityUri"/>.
    /// </summary>
    public interface ISystemIdentity
    {
        /// <summary>
        /// The group number of the motherboard; 0 when the board has none.
        /// </summary>
        ulong GetMotherboardGroupNumber();

        /// <summary>
        /// The CPUID vendor string (such as "GenuineIntel" or "AuthenticAMD") and the processor
        /// signature (CPUID leaf 1, EAX: stepping, model, family and their extensions).
        /// </summary>
        void GetProcessorIdentity(out string vendorIdentifier, out uint signature);
    }
}
