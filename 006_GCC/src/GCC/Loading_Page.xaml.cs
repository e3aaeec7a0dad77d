using System.Windows.Controls;

namespace GCC
{
    /// <summary>
    /// The land page that Show_Land_Page shows while no device has a control page.
    /// </summary>
    public partial class Loading_Page : Page
    {
        public Loading_Page()
        {
            InitializeComponent();
        }
    }
}
