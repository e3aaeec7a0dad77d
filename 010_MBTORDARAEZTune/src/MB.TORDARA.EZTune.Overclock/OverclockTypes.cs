namespace MB.TORDARA.EZTune.Overclock
{
    using System;
    using System.Windows;

    /// <summary>
    /// The tabs of the overclock page; the menu bar's toggle buttons carry these values as tags.
    /// </summary>
    [Flags]
    public enum OverclockFunctionTypes
    {
        None = 0,
        Information = 0x1,
        CPU = 0x2,
        DDR = 0x4,
        Alert = 0x8
    }

    /// <summary>
    /// What changed on a panel since the last apply.
    /// </summary>
    [Flags]
    public enum OverclockConfigChangedTypes
    {
        Original = 0,
        FrequencyChanged = 0x1,
        PowerChanged = 0x2,
        VoltageChanged = 0x4,
        MemoryChanged = 0x8,
        MemoryTimingChanged = 0x10,
        SAVoltageChanged = 0x20,
        SATemperatureChanged = 0x40,
        SAFanChanged = 0x80,
        ProfileIndexNoItemSelected = 0x100
    }

    /// <summary>
    /// The tuning panels (what a panel shows, and which panels a page uses).
    /// </summary>
    [Flags]
    public enum OverclockTuningPanelTypes
    {
        None = 0,
        Status = 0x1,
        Frequency = 0x2,
        Power = 0x4,
        Voltage = 0x8,
        PowerAndVoltage = Power | Voltage,
        Memory = 0x10,
        MemoryTiming = 0x20,
        VoltageAlert = 0x40,
        TemperatureAlert = 0x80,
        FanAlert = 0x100
    }

    /// <summary>
    /// How the CPU ratio is set: one ratio for all cores, or a ratio a core.
    /// </summary>
    public enum CPURatioSetupModes
    {
        Unknown,
        AllCores,
        PerCore
    }

    /// <summary>
    /// The overclock warning: not shown yet this session, shown and closed, or never to be shown.
    /// </summary>
    public enum OverclockWarningStages
    {
        Normal,
        Closed,
        NeverShowAgain
    }

    /// <summary>
    /// The user's choice about the overclock warning, kept in the user-interface file.
    /// </summary>
    public class OverclockWarningUserConfig : IEquatable<OverclockWarningUserConfig>, ICloneable
    {
        public bool NeverShowAgain { get; set; }

        public bool Equals(OverclockWarningUserConfig other)
        {
            return other != null && NeverShowAgain == other.NeverShowAgain;
        }

        public object Clone()
        {
            return new OverclockWarningUserConfig() { NeverShowAgain = NeverShowAgain };
        }
    }

    public delegate void OverclockConfigurationChangedRoutedEventHandler(object sender, OverclockConfigurationChangedRoutedEventArgs e);

    /// <summary>
    /// A panel's configuration changed: what changed, and the command that changed it (None for an edit).
    /// </summary>
    public class OverclockConfigurationChangedRoutedEventArgs : RoutedEventArgs
    {
        public OverclockConfigurationChangedRoutedEventArgs(RoutedEvent routedEvent, OverclockConfigChangedTypes changeType, CommandButtonTypes buttonType)
            : base(routedEvent)
        {
            ChangeType = changeType;
            ButtonType = buttonType;
        }

        public OverclockConfigChangedTypes ChangeType { get; private set; }

        public CommandButtonTypes ButtonType { get; private set; }
    }
}
