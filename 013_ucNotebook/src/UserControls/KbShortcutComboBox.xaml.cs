/*
 * Gives each shortcut combo box its own new KbShortcutComboBoxViewModel as DataContext, so its
 * markup binds to that instance from construction onward.
 */
using System.Windows.Controls;
using GBT_Comm_Fun;
using ucNotebook.Service;
using ucNotebook.ViewModels;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for KbShortcutComboBox.xaml
    /// </summary>
    public partial class KbShortcutComboBox : UserControl
    {
        public KbShortcutComboBoxViewModel myViewModel { get; set; }
        public KbShortcutComboBox()
        {
            InitializeComponent();

            myViewModel = new KbShortcutComboBoxViewModel();
            this.DataContext = myViewModel;
        }
    }

}
