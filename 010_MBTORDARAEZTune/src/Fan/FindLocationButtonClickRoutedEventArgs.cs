/*
 * Routed event data that carries a fan control index and the requested FanUserOperationModes value
 * along with the event.
 */
using System;
using System.Windows;

namespace MB.TORDARA.EZTune.Fan
{
    public class FindLocationButtonClickRoutedEventArgs : RoutedEventArgs
    {
        public FindLocationButtonClickRoutedEventArgs(RoutedEvent routedEvent, int newFanControlIndex, FanUserOperationModes newNewUserOperationMode)
            : base(routedEvent)
        {
            Index = newFanControlIndex;
            NewUserOperationMode = newNewUserOperationMode;
        }

        public int Index { get; set; }
        public FanUserOperationModes NewUserOperationMode { get; set; }
    }
}
