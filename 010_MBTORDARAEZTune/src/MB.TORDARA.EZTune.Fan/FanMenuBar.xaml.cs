/*
 * Shows one radio button per fan mode, hides those that LevelFlags does not include, and keeps
 * Level and the checked button in step in both directions. A user's pick sets Level. Every change
 * of Level, from code or from the user, checks the matching button and raises SelectionChanged.
 * m_bUpdating keeps checks made by code from being treated as picks.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace MB.TORDARA.EZTune.Fan
{
    /// <summary>
    /// The fan page's mode menu: one choice for each mode of LevelFlags (Fixed: Silent,
    /// QuietBySdsControl: Quiet, ManualByEzSpeedControl: Full Speed, Normal: the advanced curves)
    /// and the board's model. Level is the mode chosen, OriginalLevel the one in force;
    /// SelectionChanged (FanSelectionChangedRoutedEventArgs) is raised whenever Level changes.
    /// </summary>
    public partial class FanMenuBar : UserControl
    {
        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectionChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FanMenuBar));

        public static readonly DependencyProperty LevelProperty = DependencyProperty.Register("Level", typeof(FanOperateModes), typeof(FanMenuBar),
            new PropertyMetadata(FanOperateModes.Unknown, (o, e) => ((FanMenuBar)o).OnLevelChanged((FanOperateModes)e.NewValue)));

        public static readonly DependencyProperty LevelFlagsProperty = DependencyProperty.Register("LevelFlags", typeof(FanOperateModes), typeof(FanMenuBar),
            new PropertyMetadata(FanOperateModes.Unknown, (o, e) => ((FanMenuBar)o).ShowLevels()));

        public static readonly DependencyProperty OriginalLevelProperty = DependencyProperty.Register("OriginalLevel", typeof(FanOperateModes), typeof(FanMenuBar),
            new PropertyMetadata(FanOperateModes.Unknown));

        /// <summary>
        /// The model text goes straight into the text block and has no other effect.
        /// </summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register("Model", typeof(string), typeof(FanMenuBar),
            new PropertyMetadata(string.Empty, (o, e) => ((FanMenuBar)o).ModelTextBlock.Text = (string)e.NewValue));

        /// <summary>
        /// Filled after InitializeComponent, so it is null while the XAML loads; ShowLevels and
        /// LevelRadioButton_Checked return early during that time.
        /// </summary>
        private readonly Dictionary<FanOperateModes, RadioButton> m_levelButtons;
        private bool m_bUpdating;

        public FanMenuBar()
        {
            InitializeComponent();
            m_levelButtons = new Dictionary<FanOperateModes, RadioButton>()
            {
                { FanOperateModes.Fixed, SilentRadioButton },
                { FanOperateModes.QuietBySdsControl, QuietRadioButton },
                { FanOperateModes.ManualByEzSpeedControl, FullSpeedRadioButton },
                { FanOperateModes.Normal, AdvancedRadioButton },
            };
            // Applies LevelFlags once the buttons are known, since a value set during loading was
            // skipped.
            ShowLevels();
        }

        public event RoutedEventHandler SelectionChanged
        {
            add { AddHandler(SelectionChangedEvent, value); }
            remove { RemoveHandler(SelectionChangedEvent, value); }
        }

        public FanOperateModes Level
        {
            get { return (FanOperateModes)GetValue(LevelProperty); }
            set { SetValue(LevelProperty, value); }
        }

        public FanOperateModes LevelFlags
        {
            get { return (FanOperateModes)GetValue(LevelFlagsProperty); }
            set { SetValue(LevelFlagsProperty, value); }
        }

        public FanOperateModes OriginalLevel
        {
            get { return (FanOperateModes)GetValue(OriginalLevelProperty); }
            set { SetValue(OriginalLevelProperty, value); }
        }

        public string Model
        {
            get { return (string)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        private void ShowLevels()
        {
            if (m_levelButtons == null)
            {
                return;
            }
            foreach (KeyValuePair<FanOperateModes, RadioButton> levelButton in m_levelButtons)
            {
                // A button is visible only when its mode's flag is set in LevelFlags.
                levelButton.Value.Visibility = LevelFlags.HasFlag(levelButton.Key) && levelButton.Key != FanOperateModes.Unknown ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void OnLevelChanged(FanOperateModes newLevel)
        {
            RadioButton levelButton;

            m_bUpdating = true;
            // A level without a button, such as Unknown, checks nothing but is still reported
            // below.
            if (m_levelButtons.TryGetValue(newLevel, out levelButton))
            {
                levelButton.IsChecked = true;
            }
            m_bUpdating = false;
            // Raised for every change of Level, including changes made by code; setting Level to
            // its current value runs no callback and raises nothing.
            RaiseEvent(new FanSelectionChangedRoutedEventArgs(SelectionChangedEvent, newLevel));
        }

        private void LevelRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bUpdating || m_levelButtons == null)
            {
                return;
            }
            foreach (KeyValuePair<FanOperateModes, RadioButton> levelButton in m_levelButtons)
            {
                // The sender is matched by button instance; setting Level runs OnLevelChanged,
                // which raises SelectionChanged.
                if (levelButton.Value == sender)
                {
                    Level = levelButton.Key;
                }
            }
        }
    }
}
