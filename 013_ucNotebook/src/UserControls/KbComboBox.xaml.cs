/*
 * Gives each combo box its own new KbComboBoxViewModel as DataContext, so the markup's bindings
 * read from that view model.
 */
using System.Windows.Controls;
using GBT_Comm_Fun;
using ucNotebook.Service;
using ucNotebook.ViewModels;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for KbComboBox.xaml
    /// </summary>
    public partial class KbComboBox : UserControl
    {
        public KbComboBoxViewModel myViewModel { get; set; }
        public KbComboBox()
        {
            InitializeComponent();

            myViewModel = new KbComboBoxViewModel();
            this.DataContext = myViewModel;
        }
    }
}
