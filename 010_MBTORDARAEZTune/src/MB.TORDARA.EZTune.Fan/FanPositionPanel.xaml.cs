/*
 * Builds one radio button for each position the enum defines except Unknown, and keeps the checked
 * button in step with Location. A pick sets Location and raises LocationChanged with the old and
 * new positions, while checks made by ShowLocation are ignored through m_bUpdating.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MB.TORDARA.EZTune.Fan
{
    /// <summary>
    /// Where the selected fan sits in the case, one choice a place. LocationChanged is raised when
    /// the user picks another place.
    /// </summary>
    public partial class FanPositionPanel : UserControl
    {
        public static readonly RoutedEvent LocationChangedEvent = EventManager.RegisterRoutedEvent(
            "LocationChanged", RoutingStrategy.Bubble, typeof(FanPositionChangedRoutedEventHandler), typeof(FanPositionPanel));

        public static readonly DependencyProperty LocationProperty = DependencyProperty.Register("Location", typeof(FanPositions), typeof(FanPositionPanel),
            new PropertyMetadata(FanPositions.Unknown, (o, e) => ((FanPositionPanel)o).ShowLocation()));

        private bool m_bUpdating;

        public FanPositionPanel()
        {
            InitializeComponent();
            foreach (FanPositions position in Enum.GetValues(typeof(FanPositions)).Cast<FanPositions>().Where(p => p != FanPositions.Unknown))
            {
                // Labelled with the enum name and tagged with the value; the shared group name
                // makes the choices exclusive.
                RadioButton choice = new RadioButton() { Content = position.ToString(), Tag = position, GroupName = "FanPosition" };

                choice.Checked += Choice_Checked;
                PositionStackPanel.Children.Add(choice);
            }
        }

        public event FanPositionChangedRoutedEventHandler LocationChanged
        {
            add { AddHandler(LocationChangedEvent, value); }
            remove { RemoveHandler(LocationChangedEvent, value); }
        }

        public FanPositions Location
        {
            get { return (FanPositions)GetValue(LocationProperty); }
            set { SetValue(LocationProperty, value); }
        }

        private void ShowLocation()
        {
            m_bUpdating = true;
            foreach (RadioButton choice in PositionStackPanel.Children.OfType<RadioButton>())
            {
                // Compared with the boxed tag; with Location at Unknown, no choice is checked.
                choice.IsChecked = Location.Equals(choice.Tag);
            }
            m_bUpdating = false;
        }

        private void Choice_Checked(object sender, RoutedEventArgs e)
        {
            // Read before Location is set, so the event carries the previous position.
            FanPositions original = Location;
            FanPositions chosen = (FanPositions)((RadioButton)sender).Tag;

            if (m_bUpdating || chosen == original)
            {
                return;
            }
            // This runs ShowLocation, which checks the same choice again under the guard.
            Location = chosen;
            RaiseEvent(new FanPositionChangedRoutedEventArgs(LocationChangedEvent, original, chosen));
        }
    }
}
