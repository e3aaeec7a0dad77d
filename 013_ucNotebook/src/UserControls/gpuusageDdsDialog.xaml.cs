/*
 * Shows a draggable window that lists the applications using the GPU, each with its file icon and
 * name, and recommends closing them. setLanguage must be called before the window is displayed. It
 * localises the text and sets the height, turns each path into a list row through getFileIcons,
 * and binds the static _myFiles to statusBoard. OK closes with a true DialogResult, and the close
 * handler only closes.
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
    /// Interaction logic for gpuusageDdsDialog.xaml
    /// </summary>
    public partial class gpuusageDdsDialog : Window
    {
        /// <summary>
        /// This collection is static, so every instance of this dialog shows the same list. Each
        /// setLanguage call clears it, which replaces the rows in any open instance too.
        /// </summary>
        public static ObservableCollection<myFile> _myFiles = new ObservableCollection<myFile>();
        private int mySourceUi = 0;
        public gpuusageDdsDialog()
        {
            InitializeComponent();


        }
        private void okClicked(object sender, RoutedEventArgs e)
        {
            
            DialogResult = true;
            this.Close();
        }
        private void closeClicked(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// A positive myHeight overrides the window height and rounds the border to a 35 radius.
        /// Zero or a negative value keeps the height and corners from the markup.
        /// </summary>
        public void setLanguage(string myCulture, List<string> ss, int myHeight, int mySource, List<string> paths)
        {
            mySourceUi = mySource;
            _myFiles.Clear();
            String eng = "The following applications are using the GPU. It is recommended that you terminate these applications.";
            // Only "zh-TW" gets a translated title and button label. "zh-CN" and every other
            // culture get the English sentence.
            if (myCulture == "zh-TW")
            {
                myTitle.Text = "下列應用程式正在使用gpu。建議您終止這些應用程式。";
                btnYes.Content = "取消";
            }
            else if(myCulture=="zh-CN")
            {
                myTitle.Text = "The following applications are using the GPU. It is recommended that you terminate these applications.";
            }
            else
            {
                myTitle.Text = eng;
            }
            if(myHeight>0)
            {
                this.Height = myHeight;
                myBorder.CornerRadius = new CornerRadius(35);
            }
            StringBuilder s1 = new StringBuilder();
            // The paths list must not be null, or the loop throws. Paths that do not exist, or
            // whose names contain "gcc", add no row.
            foreach (string sp in paths)
            {
                getFileIcons(sp);
            }


            statusBoard.ItemsSource = _myFiles;
        }

        /// <summary>
        /// Builds one row from an existing file: it takes the icon associated with the file and a
        /// short name. The name is the text after the last backslash up to the first dot. For
        /// example, "C:\Apps\my.tool.exe" gives "my.tool.exe" and then "my".
        /// </summary>
        private void getFileIcons(string myFilePath)
        {
            System.Drawing.Icon ico = null;
            ImageSource source = null;
            string AppBtnTag = $"{myFilePath}";

            if (File.Exists(AppBtnTag))
            {
                ico = System.Drawing.Icon.ExtractAssociatedIcon(AppBtnTag);
                // The GDI icon is disposed once it has been converted into a WPF ImageSource.
                using (ico)
                {
                    source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(ico.Handle, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                }

                // Only a backslash counts as a separator. A path using forward slashes keeps its
                // full text before the dot is cut.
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

                // The check ignores case, so a name such as "GccHelper" is also left out of the
                // list.
                if (!sChild.ToLower().Contains("gcc"))
                    _myFiles.Add(new myFile(sChild, source));

            }
        }
        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            DragMove();
        }
    }
}
