namespace MB.TORDARA.EZTune.Overclock
{
    using System.Windows.Controls;

    /// <summary>
    /// The line above the tuning panels that warns of the risk of overclocking.
    /// </summary>
    public partial class OverclockWarningPanel : UserControl
    {
        public OverclockWarningPanel()
        {
            InitializeComponent();
        }
    }
}
