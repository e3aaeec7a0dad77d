/*
 * Code-behind for the update page; it only loads the page's XAML.
 */
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;

namespace GCC
{
    /// <summary>
    /// Update_Page.xaml 的互動邏輯
    /// </summary>
    public partial class Update_Page : Page
    {
        public Update_Page()
        {
            InitializeComponent();
        }
    }
}
