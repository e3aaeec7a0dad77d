using System;
using System.Windows;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace MB.TORDARA.EZTune.Fan
{
    /// <summary>
    /// Where a fan sits in the case.
    /// </summary>
    public enum FanPositions
    {
        Unknown,
        Processor,
        Front,
        Rear,
        Top,
        Bottom
    }

    /// <summary>
    /// Normal, or locating a fan in the case (it spins at full speed, the others stop).
    /// </summary>
    public enum FanUserOperationModes
    {
        Normal,
        FindLocationInCase
    }

    /// <summary>
    /// What differs from the stored settings of a fan; Original when nothing does.
    /// </summary>
    [Flags]
    public enum FanConfigChangedTypes
    {
        Original = 0,
        FanChartChanged = 0x1,
        FanAutoStopSwitchChanged = 0x2,
        FanPositionIndexChanged = 0x4,
        TemperatureInIndexChanged = 0x8,
        ProfileImportChanged = 0x10
    }

    public delegate void FanConfigurationChangedRoutedEventHandler(object sender, FanConfigurationChangedRoutedEventArgs e);

    public delegate void FindLocationButtonClickRoutedEventHandler(object sender, FindLocationButtonClickRoutedEventArgs e);

    public delegate void FanConfigChangedRoutedEventHandler(object sender, FanConfigChangedRoutedEventArgs e);

    public delegate void FanConfigModeChangedRoutedEventHandler(object sender, FanConfigModeChangedRoutedEventArgs e);

    public delegate void FanPositionChangedRoutedEventHandler(object sender, FanPositionChangedRoutedEventArgs e);

    public delegate void TemperatureInputSelectionChangedRoutedEventHandler(object sender, TemperatureInputSelectionChangedRoutedEventArgs e);

    /// <summary>
    /// Raised by the fan chart when its curve or temperature interval is edited.
    /// </summary>
    public class FanConfigChangedRoutedEventArgs : RoutedEventArgs
    {
        public FanConfigChangedRoutedEventArgs(RoutedEvent routedEvent)
            : base(routedEvent)
        {
        }
    }

    /// <summary>
    /// Raised by the fan chart when another curve kind is chosen.
    /// </summary>
    public class FanConfigModeChangedRoutedEventArgs : RoutedEventArgs
    {
        public FanConfigModeChangedRoutedEventArgs(RoutedEvent routedEvent, FanConfigMode newMode)
            : base(routedEvent)
        {
            NewMode = newMode;
        }

        public FanConfigMode NewMode { get; set; }
    }
}
