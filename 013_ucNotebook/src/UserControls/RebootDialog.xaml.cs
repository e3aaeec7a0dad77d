/*
 * Modal restart confirmation window. OK sets DialogResult to true and closes, while the close
 * handler closes without setting a result. setLanguage fills in the message and button text for
 * the given culture, and dragging with the left mouse button moves the window.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using KeyboardDomainLogic;
using System.Windows.Input;
using System.Windows.Controls;


namespace ucNotebook.UserControls
{
    /// <summary>
    /// RebootDialog.xaml 的互動邏輯
    /// </summary>
    public partial class RebootDialog : Window
    {

        public RebootDialog()
        {
            InitializeComponent();
        }

        private void okClicked(object sender, RoutedEventArgs e)
        {

            // Setting DialogResult is allowed only when the window was opened with ShowDialog,
            // which then returns true.
            DialogResult = true;
            
            Close();
        }

        private void closeClicked(object sender, EventArgs e)
        {
            Close();
        }

        public void setLanguage(string myCulture)
        {

            string mydefMsg = "You will need to restart the system for the changes to take effect. Restart now?";


            // zh-TW sets the message and both buttons. ko-KR sets only the message and keeps the
            // XAML button text. Any other culture, including null, gets the English message.
            if (myCulture == "zh-TW")
            {
                myTitle.Text = "您需要重新啟動系統才能使變更生效。現在重啟？";
                btnYes.Content = "確認";
                btnNo.Content = "取消";
            }
            else if (myCulture == "ko-KR")
            {
                myTitle.Text = "시스템 변경 사항을 적용하려면 시스템을 다시 시작해야 합니다. 지금 다시 시작하시겠습니까?";

            }
            else
            {
                myTitle.Text = mydefMsg;
            }


        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
