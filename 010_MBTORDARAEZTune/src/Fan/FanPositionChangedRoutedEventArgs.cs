using System.Windows;

namespace MB.TORDARA.EZTune.Fan
{
    /// <summary>
    /// This class is used to define a routed event argument of fan position changed.
    /// </summary>
    public class FanPositionChangedRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Both the previous and the new selection are carried, so a handler sees both ends of the
        /// change without keeping its own record of the last selection.
        /// </summary>
        public FanPositionChangedRoutedEventArgs(
            RoutedEvent routedEvent,
            FanPositions originalFanPositions,
            FanPositions newFanPositions)
            : base(routedEvent)
        {
            this.OriginalSelection = originalFanPositions;
            this.NewSelection = newFanPositions;
        }

        /// <summary>
        /// The original fan position.
        /// </summary>
        public FanPositions OriginalSelection { get; set; }

        /// <summary>
        /// The new fan position.
        /// </summary>
        public FanPositions NewSelection { get; set; }
    }
}
