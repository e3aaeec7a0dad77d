/*
 * Shows an intro video in a maximized window. The window closes on a left click, when playback
 * ends or fails, or after a dozen mouse moves. The constructor writes the video from an embedded
 * resource to PathFile when no file is there yet, then starts playback. The Closing handler
 * deletes that file on a background thread.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Diagnostics;
using ucNotebook.Service;

namespace ucNotebook.Views
{
    /// <summary>
    /// VideoPlay.xaml 的交互逻辑
    /// </summary>
    public partial class VideoPlay : Window
    {
        /// <summary>
        /// The intro video is written beside the plug-in, under Lib\GBT_Notebook of the host. Closing
        /// the window deletes it, so each run extracts it again.
        /// </summary>
        private string PathFile = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\Lib\\GBT_Notebook\\video.mp4";

        public VideoPlay()
        {
            InitializeComponent();
            try
            {
                // An existing file is reused as is; only a missing one is extracted.
                if (!System.IO.File.Exists(PathFile))
                {
                    Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ucNotebook.Assets.Video.video.mp4");
                    // FileMode.Create overwrites anything at the path. A missing directory throws
                    // here, and a missing resource leaves stream null so CopyTo throws; in both
                    // cases the catch closes the window.
                    FileStream fileStream = new FileStream(PathFile, FileMode.Create);
                    stream.CopyTo(fileStream);
                    fileStream.Close();
                }
                m_e.Source = new Uri(PathFile, UriKind.RelativeOrAbsolute);
                m_e.Play();
            }
            catch
            {
                // Any failure while extracting or starting playback closes the window at once.
                this.Close();
            }
        }

        private void m_e_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_e.Stop();
            this.Close();
        }

        private void m_e_MediaEnded(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
            this.Close();
        }

        private void m_e_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            this.Close();
        }

        private void video_w_Loaded(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Maximized;
        }

        private void video_w_Closing(object sender, CancelEventArgs e)
        {
            // Deleting on a background thread keeps Closing from waiting on the file system. IO
            // and access errors, such as a file still in use, are swallowed, and the file is then
            // left for the next run to reuse.
            new Thread(() =>
            {
                try
                {
                    if (File.Exists(PathFile))
                    {
                        File.Delete(PathFile);
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            })
            {
                IsBackground = true,
                Priority = System.Threading.ThreadPriority.Highest
            }.Start();
        }


        private int count = 0;
        /// <summary>
        /// count starts at 0 and is incremented after the check, so the twelfth MouseMove event,
        /// seeing count 11, is the first to close the window.
        /// </summary>
        private void video_w_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.count > 10)
            {
                this.Close();
            }
            count++;
        }
    }
}
