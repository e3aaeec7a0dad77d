/*
 * A user control with no logic beyond loading its XAML markup.
 */
using System.Windows.Controls;

namespace GCC;

public partial class Load_UC : UserControl
{
    public Load_UC()
    {
        InitializeComponent();
    }
}
