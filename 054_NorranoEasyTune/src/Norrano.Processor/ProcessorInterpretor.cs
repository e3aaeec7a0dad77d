namespace Norrano.Processor
{
    using System;
    using Norrano.Engine.Remoting;

    /// <summary>
    /// Tells the processor's maker and product from the CPUID data that the engine service reads.
    /// </summary>
    public static class ProcessorInterpretor
    {
        /// <summary>
        /// The maker and the product ID (the CPUID signature) of the processor. Both stay Unknown
        /// and 0 when the engine service cannot be reached.
        /// </summary>
        public static void GetManuature(out ProcessorVendors pVendor, out uint pProductID)
        {
            string vendorIdentifier = null;

            pVendor = ProcessorVendors.Unknown;
            pProductID = 0;

            try
            {
                EngineRemoting.GetObject<ISystemIdentity>(EngineRemoting.SystemIdentityUri).GetProcessorIdentity(out vendorIdentifier, out pProductID);
            }
            catch (Exception)
            {
                pProductID = 0;
                return;
            }

            switch (vendorIdentifier)
            {
                case "GenuineIntel":
                    pVendor = ProcessorVendors.Intel;
                    break;
                case "AuthenticAMD":
                    pVendor = ProcessorVendors.AMD;
                    break;
            }
        }
    }
}
