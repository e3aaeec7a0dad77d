namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    using System;

    /// <summary>
    /// The fan modes of the fan page's menu; a set of them is the modes a board supports.
    /// </summary>
    [Flags]
    public enum FanOperateModes
    {
        Unknown = 0,
        Normal = 0x1,
        Fixed = 0x2,
        QuietBySdsControl = 0x4,
        ManualByEzSpeedControl = 0x8,
        SmartByEzProLiteControl = 0x10
    }
}
