/*
 * Splits a CPUID signature into family and model, then maps the family to a code name and a
 * socket; the model matters only for family 0x19.
 */
namespace Norrano.Processor.Amd
{
    public enum AmdCodeNames
    {
        Unknown,
        Zen
    }

    public enum AmdSocketTypes
    {
        Unknown,
        AM3r2,
        Am4,
        AM5
    }

    /// <summary>
    /// Tells an AMD desktop processor's family and socket from its CPUID signature (leaf 1, EAX).
    /// </summary>
    public static class AmdCPUParser
    {
        public static void ToCodeName(uint cpuSignature, out AmdCodeNames pCodeName, out AmdSocketTypes pSocketType)
        {
            uint family = (cpuSignature >> 8) & 0xF;
            // The model joins bits 4-7 with bits 16-19 as its high nibble, so 0x00A60F12 gives
            // model 0x61.
            uint model = ((cpuSignature >> 4) & 0xF) | ((cpuSignature >> 12) & 0xF0);

            // A base family of 0xF adds bits 20-27, so 0xF + 0xA gives 0x19 for that signature,
            // and model 0x61 selects AM5.
            if (family == 0xF)
            {
                family += (cpuSignature >> 20) & 0xFF;
            }

            // Any family from 0x17 up counts as Zen, even one the switch maps to Unknown.
            pCodeName = family >= 0x17 ? AmdCodeNames.Zen : AmdCodeNames.Unknown;
            switch (family)
            {
                case 0x10:
                case 0x15:
                    pSocketType = AmdSocketTypes.AM3r2;
                    break;
                case 0x17:
                    pSocketType = AmdSocketTypes.Am4;
                    break;
                case 0x19:
                    // Zen 3 (models 0x20-0x5F) on AM4, Zen 4 (0x60 on) on AM5.
                    pSocketType = model >= 0x60 ? AmdSocketTypes.AM5 : AmdSocketTypes.Am4;
                    break;
                case 0x1A:
                    pSocketType = AmdSocketTypes.AM5;
                    break;
                default:
                    pSocketType = AmdSocketTypes.Unknown;
                    break;
            }
        }
    }
}
