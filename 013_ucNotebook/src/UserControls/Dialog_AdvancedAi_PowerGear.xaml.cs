/*
 * Shows a borderless-style confirmation window asking the user to agree to replacing the audio
 * driver. setLanguage fills in the question and button captions for a culture. okClicked closes
 * with DialogResult true, and closeClicked closes without setting it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ucNotebook.Service;
using static System.Windows.Forms.LinkLabel;

namespace ucNotebook.UserControls
{
    public partial class AskNvAudioDialog : Window
    {
        public AskNvAudioDialog()
        {
            InitializeComponent();

 
        }


        private void okClicked(object sender, RoutedEventArgs e)
        {
            // In WPF, setting DialogResult is only allowed when the window was opened with
            // ShowDialog, and it makes ShowDialog return true to the caller.
            DialogResult = true;
            this.Close();
        }

        private void closeClicked(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Only the exact strings "zh-TW" and "zh-CN" get translated text and buttons; any other
        /// culture, including null, gets the English question and keeps the XAML button captions.
        /// </summary>
        public void setLanguage(string myCulture)
        {

            string strTitle = "In order to use Ai Power Gear features, you will need to uninstall Nvidia hd audio which will be replaced with microsoft audio. Do you Agree?";
      

            if (myCulture == "zh-TW")
            {
                myTitle.Text = "為了使用 Ai Power Gear 功能，您需要卸載 Nvidia hd 音頻，該音頻將替換為 microsoft 音頻。同意？";
                btnYes.Content = "確認";
                btnNo.Content = "取消";
            }
            else if (myCulture == "zh-CN")
            {
                myTitle.Text = "为了使用 Ai Power Gear 功能，您需要卸载 Nvidia hd 音频，该音频将替换为 microsoft 音频。同意？";
                btnYes.Content = "确认";
                btnNo.Content = "取消";
            }
            else
            {
                myTitle.Text = strTitle;
            }
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //Allow user to move window
            DragMove();
        }

    }

}
