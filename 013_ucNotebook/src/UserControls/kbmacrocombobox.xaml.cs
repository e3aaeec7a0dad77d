/*
 * Creates a new KbMacroComboBoxViewModel for each macro combo box and sets it as DataContext, so
 * the control's XAML bindings resolve against that instance.
 */
using System.Windows.Controls;
using GBT_Comm_Fun;
using ucNotebook.Service;
using ucNotebook.ViewModels;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for KbMacroComboBox.xaml
    /// </summary>
    public partial class KbMacroComboBox : UserControl
    {
        public KbMacroComboBoxViewModel myViewModel { get; set; }
        public KbMacroComboBox()
        {
            InitializeComponent();

            myViewModel = new KbMacroComboBoxViewModel();
            this.DataContext = myViewModel;
        }
    }
}
