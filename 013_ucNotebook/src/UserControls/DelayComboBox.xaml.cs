using System.Windows.Controls;
using ucNotebook.ViewModels;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// The macro page's drop-down of delays between recorded steps.
    /// </summary>
    public partial class DelayComboBox : UserControl
    {
        public DelayViewModel myDelayViewModel { get; set; }

        public DelayComboBox()
        {
            InitializeComponent();
            myDelayViewModel = new DelayViewModel();
            this.DataContext = myDelayViewModel;
        }
    }
}
