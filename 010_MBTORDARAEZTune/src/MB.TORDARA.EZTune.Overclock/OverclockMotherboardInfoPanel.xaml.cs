/*
 * Holds the board's model and BIOS version as two string dependency properties for the panel's
 * markup to show; each reads "N/A" until a value is set or bound.
 */
namespace MB.TORDARA.EZTune.Overclock
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The board's model and BIOS version on the information tab.
    /// </summary>
    public partial class OverclockMotherboardInfoPanel : UserControl
    {
        public static readonly DependencyProperty ModelValueProperty =
            DependencyProperty.Register("ModelValue", typeof(string), typeof(OverclockMotherboardInfoPanel), new PropertyMetadata("N/A"));

        public static readonly DependencyProperty BiosVersionValueProperty =
            DependencyProperty.Register("BiosVersionValue", typeof(string), typeof(OverclockMotherboardInfoPanel), new PropertyMetadata("N/A"));

        public OverclockMotherboardInfoPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue; WPF bindings and styles set the
        /// dependency property directly, so logic added here would not run for them.
        /// </summary>
        public string ModelValue
        {
            get { return (string)GetValue(ModelValueProperty); }
            set { SetValue(ModelValueProperty, value); }
        }

        public string BiosVersionValue
        {
            get { return (string)GetValue(BiosVersionValueProperty); }
            set { SetValue(BiosVersionValueProperty, value); }
        }
    }
}
