/*
 * Shows a modal warning that GCC will terminate the listed applications and turn off the discrete
 * GPU, and reports the user's choice through DialogResult. The caller should call setLanguage
 * before showing the dialog so the title and button text match the culture. The window can be
 * moved by dragging it with the left mouse button.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ucUIElement;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for SaveDataDialog.xaml
    /// </summary>
    public partial class SaveDataDialog : Window
    {
        public SaveDataDialog()
        {
            InitializeComponent();
            
        }
        private void okClicked(object sender, RoutedEventArgs e)
        {
            // After ShowDialog, the caller gets true only from this path; closeClicked leaves
            // DialogResult unset, so ShowDialog returns false.
            this.DialogResult = true;
            this.Close();
        }

        private void closeClicked(object sender, EventArgs e)
        {
            this.Close();
        }

        public void setLanguage(string myCulture)
        {
            // The culture must match exactly and is case-sensitive; any other value, including
            // null, falls through to English.
            if (myCulture == "zh-TW")
            {
                myTitle.Text = "GCC將會主動終止這些應用程式並關閉獨立GPU, 請使用者在終止這些程序之前先儲存所有資料. " +
                                "點選“是”按鈕關閉獨立 GPU。";
                btnYes.Content = "確認";
                btnNo.Content = "取消";
            }
            else if (myCulture == "zh-CN")
            {
                myTitle.Text = "GCC将会主动终止这些应用程式并关闭独立GPU。请在终止这些程序之前先储存所有资料。" +
                                "点选“是”按钮关闭独立GPU。";
                btnYes.Content = "确认";
                btnNo.Content = "取消";
            }
            else if (myCulture == "ko-KR")
            {
                myTitle.Text = "GCC가 응용 프로그램을 자동 종료하고 별도의 GPU를 비활성화합니다.프로그램들을 종료하기 전에 모든 데이터를 저장해 주세요." +
                                "“예”를 클릭하면 별도의 GPU가 종료됩니다. ";
                // Only the Yes label is translated here, so btnNo keeps its XAML text.
                btnYes.Content = "예";
            }
            else
            {
                // Only the title changes here; both buttons keep their XAML labels.
                myTitle.Text = "GCC will automatically terminate these applications and turn off the discrete GPU. Please save all data before terminating these programs. " +
                                "Click the \"Yes\" button to turn off the discrete GPU.";
            }
        }
        
        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
