/*
 * Code-behind for a spinner user control; it only loads its XAML, and its Loaded handler does
 * nothing.
 */
using System.Windows.Controls;
using System.Windows;
using GCC_Main_COMM_Fun;

namespace GCC
{
    /// <summary>
    /// Spinner.xaml 的互動邏輯
    /// </summary>
    public partial class Spinner : UserControl
    {
        public Spinner()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
