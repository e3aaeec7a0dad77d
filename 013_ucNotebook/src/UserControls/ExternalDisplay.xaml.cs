/*
 * Shows a draggable message window saying that GPU power saving mode does not support external
 * display output, with localised text and a single OK button that closes it with a true result.
 */
using System.Windows;
using System.Windows.Input;
namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for ExternalDisplay.xaml
    /// </summary>
    public partial class ExternalDisplay : Window
    {
        public ExternalDisplay()
        {
            InitializeComponent();


        }
        private void okClicked(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult makes ShowDialog return true; WPF throws if the window was
            // opened with Show instead of ShowDialog.
            DialogResult = true;
            this.Close();
        }
        public void setLanguage(string myCulture)
        {
            string eng = "GPU power saving mode does not support external display output.";
            // Only "zh-TW" changes the title and the button label; any other culture gets the
            // English title and keeps the button content from the markup.
            if(myCulture=="zh-TW")
            {
                myTitle.Text = "GPU省電模式不支援外接顯示輸出。";
                btnYes.Content = "確認";
            }
            else
            {
                myTitle.Text = eng;
            }
        }
        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
