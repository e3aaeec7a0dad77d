/*
 * Code-behind for a keyboard zone view. The constructor builds the layout defined in its XAML, and
 * the checkbox and canvas mouse handlers named in that markup take no action in this code.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Management;

using ucNotebook.Model;
using ucNotebook.Service;
using System.Windows.Threading;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// UCKeyboardZoneRgbUS_X7.xaml 的交互逻辑
    /// </summary>
    public partial class UCKeyboardZoneRgbUS_X7 : UserControl
    {
        public UCKeyboardZoneRgbUS_X7()
        {
            // This must run before any element named in the markup is used.
            InitializeComponent();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void MainCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void MainCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void MainCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            
        }
    }
}
