/*
 * A small message dialog. Set_Message fills the text, a left-button press anywhere drags the
 * window, and its button closes it with DialogResult true.
 */
using System.Windows;
using System.Windows.Input;

namespace GCC
{
    /// <summary>
    /// Interaction logic for GCC_Desp_msg.xaml
    /// </summary>
    public partial class GCC_Desp_msg : Window
    {
        public GCC_Desp_msg()
        {
            InitializeComponent();
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }
        public void Set_Message(string Msg)
        {
            Desp_info_Text.Text = Msg;
        }
    }
}
