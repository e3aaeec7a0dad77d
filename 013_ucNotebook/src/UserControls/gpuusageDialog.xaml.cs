/*
 * Asks the user to confirm switching the discrete GPU into power-saving mode and lists, with
 * icons, the applications that use it. setLanguage must run before the window is shown. It records
 * which screen opened the dialog, localises the text, sets the height and fills the shared static
 * list. Yes and No each broadcast the answer through FusionEventAggregator under the
 * Discrete_GPU_Power_saving_state command id, tagged by source, and then close the window. The
 * file also defines myFile, the name and icon pair that each list row binds to.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Text;
using System.IO;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for gpuusageDialog.xaml
    /// </summary>
    public partial class gpuusageDialog : Window
    {
        /// <summary>
        /// This collection is static and shared by every instance of this dialog; it is separate
        /// from the list in gpuusageDdsDialog. setLanguage clears it on each call.
        /// </summary>
        public static ObservableCollection<myFile> _myFiles = new ObservableCollection<myFile>();
        /// <summary>
        /// The source selects the broadcast tag: 0 gives "gpuDialog", 1 gives "gpuDialogcenter",
        /// and any other value, negatives included, gives "gpuDialogcenterauto". It stays 0 until
        /// setLanguage sets it.
        /// </summary>
        private int mySourceUi = 0;
        public gpuusageDialog()
        {
            InitializeComponent();


        }
        private void okClicked(object sender, RoutedEventArgs e)
        {
            
            // The answer is carried only by the broadcast. DialogResult is never set, so a
            // ShowDialog caller gets false from either button.
            if(mySourceUi == 0)
                Service.FusionEventAggregator.BroadCast(ReactiveUI.CommandId.Discrete_GPU_Power_saving_state.ToString(), "gpuDialog", "yes");
            else if(mySourceUi==1)
                Service.FusionEventAggregator.BroadCast(ReactiveUI.CommandId.Discrete_GPU_Power_saving_state.ToString(), "gpuDialogcenter", "yes");
            else
                Service.FusionEventAggregator.BroadCast(ReactiveUI.CommandId.Discrete_GPU_Power_saving_state.ToString(), "gpuDialogcenterauto", "yes");
            this.Close();
        }
        private void closeClicked(object sender, EventArgs e)
        {
            // This broadcasts the same tag as OK but with "no", so listeners tell the two answers
            // apart only by that last argument.
            if (mySourceUi == 0)
                Service.FusionEventAggregator.BroadCast(ReactiveUI.CommandId.Discrete_GPU_Power_saving_state.ToString(), "gpuDialog", "no");
            else if(mySourceUi == 1)
                Service.FusionEventAggregator.BroadCast(ReactiveUI.CommandId.Discrete_GPU_Power_saving_state.ToString(), "gpuDialogcenter", "no");
            else
                Service.FusionEventAggregator.BroadCast(ReactiveUI.CommandId.Discrete_GPU_Power_saving_state.ToString(), "gpuDialogcenterauto", "no");
            this.Close();
        }
        /// <summary>
        /// A positive myHeight overrides the window height and rounds the border corners; zero or
        /// less keeps the markup values. paths must not be null.
        /// </summary>
        public void setLanguage(string myCulture, List<string> ss, int myHeight, int mySource, List<string> paths)
        {
            mySourceUi = mySource;
            _myFiles.Clear();
            String eng = "The following applications use discrete GPU. After entering power-saving status, GCC will automatically terminate these applications and turn off the discrete GPU. Please save all data before terminating these programs. Click the \"Yes\" button to turn off the discrete GPU.";
            // Both "zh-TW" and "zh-CN" translate the title and both buttons. Any other culture
            // gets the English text and keeps the button labels from the markup.
            if (myCulture == "zh-TW")
            {
                myTitle.Text = "下列應用程式正在使用獨立GPU,  進入省電狀態後, 它們將被停止. GCC將會主動終止這些應用程式並關閉獨立GPU, 請使用者在終止這些程序之前先儲存所有資料. 點選“是”按鈕關閉獨立 GPU。";
                btnYes.Content = "確認(關閉獨立顯卡)";
                btnNo.Content = "取消(不關閉獨立顯卡)";
            }
            else if (myCulture == "zh-CN")
            {
                myTitle.Text = "下列应用程式正在使用独立GPU,进入省电状态后,GCC将会主动终止这些应用程式并关闭独立GPU,请在终止这些程序之前先储存所有资料。点选“是”按钮关闭独立GPU。";
                btnYes.Content = "确认(关闭独立显卡)";
                btnNo.Content = "取消(不关闭独立显卡)";
            }
            else
            {
                myTitle.Text = eng;
            }
            if (myHeight > 0)
            {
                this.Height = myHeight;
                myBorder.CornerRadius = new CornerRadius(35);
            }
            StringBuilder s1 = new StringBuilder();
            foreach (string sp in paths)
            {
                getFileIcons(sp);
            }
            

            statusBoard.ItemsSource = _myFiles;
        }

        /// <summary>
        /// Adds a row only for a file that exists. The row pairs the file's associated icon,
        /// converted to a WPF image, with its name cut after the last backslash and before the
        /// first dot. For example, "D:\Games\run.x64.exe" gives "run".
        /// </summary>
        private void getFileIcons(string myFilePath)
        {
            System.Drawing.Icon ico = null;
            ImageSource source = null;
            string AppBtnTag = $"{myFilePath}";

            if (File.Exists(AppBtnTag))
            {
                ico = System.Drawing.Icon.ExtractAssociatedIcon(AppBtnTag);
                // Disposing the GDI icon after the conversion releases its handle once the WPF
                // image has been created from it.
                using (ico)
                {
                    source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(ico.Handle, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                }

                int iPos = AppBtnTag.LastIndexOf("\\");
                string sChild = AppBtnTag;
                if (iPos > -1)
                {
                    int len = AppBtnTag.Length;
                    sChild = AppBtnTag.Substring(iPos + 1, len - iPos - 1);
                    if (sChild.Length < 1)
                    {
                        sChild = AppBtnTag;
                    }

                    int jPos = sChild.IndexOf(".");
                    if (jPos > -1)
                    {
                        int len1 = sChild.Length;
                        sChild = sChild.Substring(0, jPos);
                    }

                }

                // Names are compared in lower case, so any application whose short name contains
                // "gcc" in any letter case is never listed.
                if (!sChild.ToLower().Contains("gcc"))
                    _myFiles.Add(new myFile(sChild, source));

            }
        }
        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            DragMove();
        }
    }
    /// <summary>
    /// Holds one list row, a display name and an icon. It raises no change notifications, so
    /// editing Title or Image after the row is added does not refresh the list.
    /// </summary>
    public class myFile
    {
        public myFile(string title, ImageSource image)
        {
            Title = title;
            Image = image;
        }

        public string Title { get; set; }
        public ImageSource Image { get; set; }
    }
}
