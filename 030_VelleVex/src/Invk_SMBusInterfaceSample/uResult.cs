namespace Invk_SMBusInterfaceSample
{
    /// <summary>Result of an SMBus call (RgbCommon.InvkSMBCtrl returns these codes as uint).</summary>
    public enum uResult : uint
    {
        U_SUCCESS = 0,
        U_INVALID_OPERATION = 0x10DD
    }
}
