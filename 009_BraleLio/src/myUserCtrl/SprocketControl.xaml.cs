using System.Windows.Controls;

namespace BraleLio.myUserCtrl
{
    /// <summary>
    /// Busy spinner shown over the board view while an ARGB 2.0 header is scanned.
    /// </summary>
    public partial class SprocketControl : UserControl
    {
        public SprocketControl()
        {
            InitializeComponent();
        }
    }
}
