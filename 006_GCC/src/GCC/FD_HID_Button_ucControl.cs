using System.Windows.Controls;

namespace GCC
{
    /// <summary>
    /// The control of the file-drop page (menu 2), shown in FD_Area_Grid.
    /// </summary>
    public class FD_HID_Button_ucControl : UserControl
    {
    }
}
