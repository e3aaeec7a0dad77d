/*
 * Asks whether to switch back to mixed graphics output so an external display can be used. Either
 * button broadcasts LIGHT_CHANGED with "hdmi" before the window closes.
 */
using System;
using System.Windows;
using ucUIElement;
using ucNotebook.Service;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for secondwindowDialog.xaml
    /// </summary>
    public partial class secondwindowDialog : Window
    {
        public secondwindowDialog()
        {
            InitializeComponent();

        }
        private void okClicked(object sender, RoutedEventArgs e)
        {
            // A value of "1" tells listeners the user confirmed.
            FusionEventAggregator.BroadCast(KeyDefine.LIGHT_CHANGED.ToString(), "hdmi", "1");
            this.Close();

        }

        private void closeClicked(object sender, EventArgs e)
        {
            // A value of "2" tells listeners the user cancelled.
            FusionEventAggregator.BroadCast(KeyDefine.LIGHT_CHANGED.ToString(), "hdmi", "2");
            this.Close();

        }

        public void setLanguage(string myCulture)
        {
            // Only zh-TW is translated; other cultures keep the XAML text.
            if (myCulture == "zh-TW")
            {
                myTitle.Text = "切換回顯卡混合輸出模式以啟用外接顯示器?";
                btnYes.Content = "確定";
                btnNo.Content = "取消";
            }
        }
    }
}
