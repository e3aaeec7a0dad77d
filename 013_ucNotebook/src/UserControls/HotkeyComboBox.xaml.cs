/*
 * Creates a HotkeyViewModel when constructed and makes it the DataContext, so the control's XAML
 * bindings resolve against that instance.
 */
using System;
using System.Windows.Controls;
using GBT_Comm_Fun;
using ucNotebook.Service;
using ucNotebook.ViewModels;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for HotkeyComboBox.xaml
    /// </summary>
    public partial class HotkeyComboBox : UserControl
    {
        /// <summary>
        /// Assigning a new view model here later does not update DataContext, which keeps the
        /// instance created in the constructor.
        /// </summary>
        public HotkeyViewModel myHotkeyViewModel { get; set; }
        public HotkeyComboBox()
        {
            InitializeComponent();
  
            myHotkeyViewModel = new HotkeyViewModel();
            this.DataContext = myHotkeyViewModel;
        }

        private void ComboBox_SelectionChanged(object sender, EventArgs e)
        {
        }

    }
}
