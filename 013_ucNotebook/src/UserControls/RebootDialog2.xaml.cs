/*
 * Restart notice window that works like RebootDialog, but shows a statement instead of a question.
 * OK makes ShowDialog return true, and close ends the dialog without setting a result.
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
    /// RebootDialog2.xaml 的互動邏輯
    /// </summary>
    public partial class RebootDialog2 : Window
    {

        public RebootDialog2()
        {
            InitializeComponent();
        }

        private void okClicked(object sender, RoutedEventArgs e)
        {

            DialogResult = true;
            
            Close();
        }

        private void closeClicked(object sender, EventArgs e)
        {
            Close();
        }

        public void setLanguage(string myCulture)
        {

            string mydefMsg = "You will need to restart the system for the changes to take effect";


            // Only zh-TW is localized, changing the message and the yes button. Other cultures get
            // the English message and keep the XAML button text.
            if (myCulture == "zh-TW")
            {
                myTitle.Text = "您需要重新啟動系統才能使變更生效。";
                btnYes.Content = "確認";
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
