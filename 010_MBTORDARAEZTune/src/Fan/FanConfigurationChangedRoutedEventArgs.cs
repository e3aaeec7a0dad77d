/*
 * Routed event arguments pairing a fan configuration change type with a command button type, both
 * set by the constructor.
 */
using System.Windows;

namespace MB.TORDARA.EZTune.Fan
{
    public class FanConfigurationChangedRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Both properties keep public setters, so handlers can overwrite them after construction.
        /// </summary>
        public FanConfigurationChangedRoutedEventArgs(
            RoutedEvent routedEvent,
            FanConfigChangedTypes newChangeType,
            CommandButtonTypes newCommandButtonType)
            : base(routedEvent)
        {
            this.ButtonType = newCommandButtonType;
            this.ChangeType = newChangeType;

        }

        public CommandButtonTypes ButtonType { get; set; }

        public FanConfigChangedTypes ChangeType { get; set; }
    }
}
