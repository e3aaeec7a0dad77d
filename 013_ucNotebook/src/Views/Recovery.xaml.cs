/*
 * Builds a recovery USB drive from a WPF page. It lists removable disks through CWMI, works out
 * how many gigabytes the recovery image needs, and runs a command script against the chosen disk.
 * The constructor starts checkOS on a background thread, which takes the size from a registry
 * cache or computes it from the backup image size plus the size dism reports for the first .wim
 * under the Recovery folder, then enables the panels. The Create button compares the local image
 * against a remote driver list; it then either downloads, hash-checks and runs a newer package
 * through Download and CreateBackupMedia, or goes straight to the confirmation grid. Start picks a
 * script from the OS build and volume label and runs it on a worker thread while its output
 * streams into the status box, and the static size fields, m_factoryOS, lstUSBDiskInfo and
 * CMD_process are shared by all these paths.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows.Media;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Net;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using ucNotebook.Helper;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Management;
using System.Linq;
using Microsoft.Win32;
using CoreFrame;

namespace ucNotebook.Views
{
    /// <summary>
    /// UI layout of the Recovery page.
    /// Handles user interaction and events.
    /// </summary>
    public partial class Recovery : UserControl
    {
        #region "Kernel32 function"

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern int FindFirstVolume(System.Text.StringBuilder lpszVolumeName, int cchBufferLength);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool FindNextVolume(int hFindVolume, System.Text.StringBuilder lpszVolumeName, int cchBufferLength);

        public const int FIND_FIRST_EX_CASE_SENSITIVE = 0x00000001;
        public const int FIND_FIRST_EX_LARGE_FETCH = 0x00000002;

        /// <summary>
        /// Mirrors the native info-level enum by position, so member order must not change;
        /// IterateFolder passes FindExInfoBasic, with which the system does not fill the short name
        /// in cAlternateFileName.
        /// </summary>
        public enum FINDEX_INFO_LEVELS
        {
            FindExInfoStandard,
            FindExInfoBasic
        }

        /// <summary>
        /// Mirrors the native search-operation enum by position, so member order must not change;
        /// only FindExSearchNameMatch is passed in this page.
        /// </summary>
        public enum FINDEX_SEARCH_OPS
        {
            FindExSearchNameMatch,
            FindExSearchLimitToDirectories,
            FindExSearchLimitToDevices
        }

        /// <summary>
        /// Bit tested in WIN32_FIND_DATA.dwFileAttributes by IterateFolder to decide whether to
        /// descend into an entry.
        /// </summary>
        public const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;

        /// <summary>
        /// Returns INVALID_HANDLE_VALUE, which reads as -1 through ToInt64, when nothing matches or
        /// the folder is missing; any other handle must later be passed to FindClose.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr FindFirstFileEx(
           string lpFileName,
           FINDEX_INFO_LEVELS fInfoLevelId,
           out WIN32_FIND_DATA lpFindFileData,
           FINDEX_SEARCH_OPS fSearchOp,
           IntPtr lpSearchFilter,
           int dwAdditionalFlags);

        /// <summary>
        /// Releases a search handle from FindFirstFileEx; IterateFolder calls it on each return
        /// path that had a valid handle, including the early returns on a match.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool FindClose(IntPtr hFindFile);

        /// <summary>
        /// CharSet.Auto resolves to the wide-character entry point on Windows, so this fills the
        /// same Unicode struct layout as the explicitly Unicode FindFirstFileEx.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static extern bool FindNextFile(IntPtr hFindFile, out WIN32_FIND_DATA lpFindFileData);

        /// <summary>
        /// Field order and sizes follow the native WIN32_FIND_DATA so the marshaller can copy it by
        /// position; CharSet.Auto makes the two inline name strings wide characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct WIN32_FIND_DATA
        {
            public uint dwFileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
            public uint nFileSizeHigh;
            public uint nFileSizeLow;
            public uint dwReserved0;
            public uint dwReserved1;
            /// <summary>
            /// 260 characters is the fixed inline buffer for a single file name, not a full path;
            /// the 14 below holds the short name.
            /// </summary>
            [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string cFileName;
            [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 14)]
            public string cAlternateFileName;
        }

        #endregion "Kernel32 function"

        #region "Variable"
        /// <summary>
        /// Static, so every Recovery instance shares it; combo items are added in the same order as
        /// this list, which is why RemoveableDeviceComboBox.SelectedIndex is used directly as an
        /// index into it.
        /// </summary>
        public static List<ComHeader.DiskInfo> lstUSBDiskInfo = new List<ComHeader.DiskInfo>();
        /// <summary>
        /// Set while a script process runs; usbChange reads it to leave the Create button and
        /// status text alone during a backup, and resets it when the disk disappears.
        /// </summary>
        public bool m_bInBackup;
        /// <summary>
        /// Holds the script thread started by btnStart_Click; the constructor starts checkOS on a
        /// local variable of the same name, so that thread is never stored here.
        /// </summary>
        private Thread _t;
        /// <summary>
        /// The running script process, or null; usbChange sets this to null before killing the
        /// process so the waiting script method can tell a forced stop from a normal exit.
        /// </summary>
        private Process CMD_process;
        /// <summary>
        /// Expected SHA-256 hex string copied from the driver list in btnCreate_Click just before
        /// the Download thread starts; Download compares the finished file against it.
        /// </summary>
        private string m_wimSha256;

        #endregion

        #region "Define Page"

        /// <summary>
        /// Holds the full text of the chosen combo item, such as 2:ModelName:14.5GB;
        /// CreateRestorePEWIN1064 splits it on ':' and passes only the first field, the disk index,
        /// to its script.
        /// </summary>
        public string DeviceComboBoxSelectUindex = ""; //獨立執行的所選的USB Index的變數

        #endregion

        /// <summary>
        /// Reloads all resource dictionaries for a culture, rewrites every localized text and
        /// status message, then rebuilds the disk list. If the language dictionary cannot be
        /// loaded, en-US is loaded instead, and that fallback culture is what gets stored in
        /// m_Lang.
        /// </summary>
        public void UICulture(string CurrentUICulture)
        {
            #region Multi-Language            
            // Clearing first keeps repeated culture switches from stacking dictionaries; the style
            // dictionaries go in before the language one, and the last merged dictionary wins when
            // keys repeat.
            Resources.MergedDictionaries.Clear();
            CommResource();
            ResourceDictionary dict = new ResourceDictionary();
            // Setting Source to a pack URI with no matching resource throws, which the catch turns
            // into the en-US dictionary; CurrentUICulture is rewritten so the checks below and
            // m_Lang see the culture actually loaded.
            if (CurrentUICulture != "en-US")
            {
                try
                {
                    dict.Source = new Uri("/ucNotebook;component/Langs/" + CurrentUICulture + ".xaml", UriKind.Relative);
                    Resources.MergedDictionaries.Add(dict);
                }
                catch
                {
                    // Reached when the culture's dictionary is missing; the same dictionary object
                    // is retried with the en-US source.
                    CurrentUICulture = "en-US";
                    dict.Source = new Uri("/ucNotebook;component/Langs/" + CurrentUICulture + ".xaml", UriKind.Relative);
                    Resources.MergedDictionaries.Add(dict);
                }
            }
            else
            {
                CurrentUICulture = "en-US";
                dict.Source = new Uri("/ucNotebook;component/Langs/" + CurrentUICulture + ".xaml", UriKind.Relative);
                Resources.MergedDictionaries.Add(dict);
            }
            // Only de-DE moves the three text blocks; other cultures keep whatever margins the
            // blocks currently have.
            if (CurrentUICulture == "de-DE")
            {
                txtRecovery1.Margin = new Thickness(260, 110, 0, 0);
                txtRecovery2.Margin = new Thickness(260, 239, 0, 0);
                txtRecovery3.Margin = new Thickness(260, 503, 0, 0);
            }
            txtRecovery1.Text = (string)FindResource("strRecovery1");
            // Every occurrence of the characters 32 in the resource text is replaced with the
            // current size; with the default recovertImgSize of 29, the text shows 29 in that
            // place.
            string Recovery2 = ((string)FindResource("strRecovery2")).Replace("32", recovertImgSize.ToString());
            txtRecovery2.Text = Recovery2;
            txtRecovery3.Text = (string)FindResource("strRecovery3");
            txtRecovery4.Text = (string)FindResource("strRecovery4");
            CreateBtn.Content = (string)FindResource("strRecoveryCreate");
            RefreshDriveBtn.Content = (string)FindResource("strRecoveryRefresh");
            txtGo.Text = (string)FindResource("strRecoveryReady");
            txtWarning.Text = (string)FindResource("strRecoveryErase");
            CancelBtn.Content = (string)FindResource("strCancel");
            StartBtn.Content = (string)FindResource("strConfirm");
            // dpUSB is enabled only once checkOS has finished, so before that the status box is
            // left as it is.
            if (dpUSB.IsEnabled)
            {
                // zh-TW takes the first line of the localized txtRecovery2 text as the message,
                // paints it red, and stores it in errOS for later calls; other cultures show errOS
                // as it stands.
                if (!m_factoryOS) // 非factory Recovery OS, 变更提示讯息 
                {
                    if (CurrentUICulture == "zh-TW")
                    {
                        errOS = txtRecovery2.Text.Split(new Char[] { '\n' })[0];
                        txtbStatus.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0x00, 0x00));
                        txtbStatus.Text = errOS;
                    }
                    else
                        txtbStatus.Text = errOS;
                }
                else
                {
                    string RecoveryRemind = ((string)FindResource("strRecoveryRemind")).Replace("32", recovertImgSize.ToString());
                    txtbStatus.Text = RecoveryRemind;
                }
            }
            // This runs before m_Lang is updated, so its own zh-TW check still sees the previous
            // culture; the status texts it sets also replace the one set just above.
            UpdateDiskComboList();
            m_Lang = CurrentUICulture;
            #endregion
        }

        /// <summary>
        /// Adds the shared style dictionaries in a fixed order; UICulture calls it right after
        /// clearing, so the language dictionary ends up last.
        /// </summary>
        private void CommResource()
        {
           string[] ResourceName = {
                "/ucNotebook;component/Styles/UIStyle.xaml",
                "/GCC.CommonResources;component/Themes/Controls.Button.xaml",
            };
            foreach (string ResourceU in ResourceName)
            {
                ResourceDictionary dict = new ResourceDictionary();
                dict.Source = new Uri(ResourceU, UriKind.Relative);
                Resources.MergedDictionaries.Add(dict);
            }
        }

        /// <summary>
        /// Set by checkOS from the result of Get_Backup_Img_Size; while it is false, every refresh
        /// path disables Create and shows errOS.
        /// </summary>
        private static bool m_factoryOS = false;
        /// <summary>
        /// Required size in gigabytes, compared with each disk's DiskSize and substituted into
        /// texts; 29 is used until checkOS reads the cache or computes a value.
        /// </summary>
        private static double recovertImgSize = 29;
        /// <summary>
        /// Both sizes are in bytes, since the size formula divides their sum by 1024 cubed;
        /// BackImgSize is filled by checkOS and BootImgSize is parsed from dism output.
        /// </summary>
        private static double BackImgSize = 0;
        private static double BootImgSize = 0;
        /// <summary>
        /// Culture last applied by UICulture, read by the zh-TW checks in the refresh paths and in
        /// checkOS.
        /// </summary>
        public string m_Lang = string.Empty;
        /// <summary>
        /// Message used whenever m_factoryOS is false; the zh-TW branches overwrite it with the
        /// first line of txtRecovery2.
        /// </summary>
        string errOS = "Please Be Noted! This feature only works with NORRANO factory OS.";

        /// <summary>
        /// When the capability flag is off, InitializeComponent is skipped and every named control
        /// stays null, so no other member of this page can be used on that instance.
        /// </summary>
        public Recovery()
        {
            if (ComHeader.ComData.NbCapabilities.Recovery)
            {
                Loggin.Save_to_Log("[NB]Common MSG", "Recovery Initial Start.");
                InitializeComponent();

                //disable gui until variable set
                dpUSB.IsEnabled = false;
                dpCreate.IsEnabled = false;

                //use thread for checkOS to speed up page init
                Thread _t = new Thread(checkOS);
                _t.Start(this);

                Loggin.Save_to_Log("[NB]Common MSG", "Recovery Initial End.");
            }
        }
        #region Event

        /// <summary>
        /// Only re-reads the disks; the required size is not recomputed here.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            UpdateDiskComboList();
        }

        /// <summary>
        /// Update the display of removable disk ComboBox.
        /// </summary>
        /// 
        public void UpdateDiskComboList()
        {
            // Rebuilds the disk list and the combo from CWMI, sets Create from the first disk's
            // size, and finally forces Create off when m_factoryOS is false. It touches controls
            // directly, so it must run on the UI thread.
            txtbStatus.Clear();
            lstUSBDiskInfo.Clear();
            CWMI getCWMI = new CWMI();
            // CWMI fills the shared list by reference, and its order becomes the combo order.
            getCWMI.Get_USB_Disk_Info(ref lstUSBDiskInfo);
            RemoveableDeviceComboBox.Items.Clear();
            if (lstUSBDiskInfo.Count != 0)
            {
                foreach (ComHeader.DiskInfo devicename in lstUSBDiskInfo)
                {
                    // Item text is index:model:sizeGB, e.g. disk 2 with DiskSize 14.5 gives
                    // 2:Model:14.5GB; usbChange later reads the size back by splitting on ':' and
                    // dropping the last two characters.
                    RemoveableDeviceComboBox.Items.Add(devicename.DiskIndex.ToString() + ":" + devicename.ModelName + ":" + devicename.DiskSize + "GB");
                }
                // Only the first disk is checked because SelectedIndex is set to 0 below; with
                // DiskSize 14.5 and a required 29, Create is disabled and the reminder shown,
                // while 58 would enable it.
                if (Convert.ToDouble(lstUSBDiskInfo[0].DiskSize) >= recovertImgSize)
                {
                    CreateBtn.IsEnabled = true;
                }
                else //USB容量不足時，按鍵disable且不允許掛載訊息顯示
                {
                    string RecoveryRemind = ((string)FindResource("strRecoveryRemind")).Replace("32", recovertImgSize.ToString());
                    txtbStatus.Text = RecoveryRemind;
                    CreateBtn.IsEnabled = false;
                }
            }
            else
            {
                // With no disks, the combo holds one placeholder item, so index 0 below does not
                // point into the empty list; cbUSB_SelectChang checks the list count before
                // indexing.
                string strNoUSBDisk = (string)FindResource("strNoUSBDisk");
                RemoveableDeviceComboBox.Items.Clear();
                RemoveableDeviceComboBox.Items.Add(strNoUSBDisk);
                string RecoveryRemind = ((string)FindResource("strRecoveryRemind")).Replace("32", recovertImgSize.ToString());
                txtbStatus.Text = RecoveryRemind;
                CreateBtn.IsEnabled = false;
            }
            RemoveableDeviceComboBox.SelectedIndex = 0;
            // Applied last, so on a non-factory image Create is always off, whatever disk size was
            // found.
            if (!m_factoryOS) // 非factory Recovery OS, 变更提示讯息 
            {
                CreateBtn.IsEnabled = false;
                if (m_Lang == "zh-TW")
                {
                    errOS = txtRecovery2.Text.Split(new Char[] { '\n' })[0];
                    txtbStatus.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0x00, 0x00));
                    txtbStatus.Text = errOS;
                }
                else
                    txtbStatus.Text = errOS;
            }
        }

        /// <summary>
        /// Downloads a package, checks its hash, empties the Recovery folder, runs the package and
        /// then recomputes the size through CreateBackupMedia. The whole body is marshalled onto
        /// the UI thread by Dispatcher.Invoke, so the caller's worker thread only waits; the inner
        /// txtbStatus.Dispatcher.Invoke calls run inline because they are already on that thread.
        /// </summary>
        private void Download(string URL, string filename)
        {
            this.Dispatcher.Invoke(() =>
            {
                string strDownload;
                float percent = 0f;
                try
                {
                    // A failed request or an error status throws from GetResponse and ends in the
                    // catch below.
                    HttpWebRequest Myrq = (HttpWebRequest)HttpWebRequest.Create(URL);
                    HttpWebResponse myrp = (HttpWebResponse)Myrq.GetResponse();
                    long totalBytes = myrp.ContentLength;
                    string tempFile = Component.Folder + "\\" + filename;
                    Stream st = myrp.GetResponseStream();
                    // FileMode.Create truncates any earlier file of the same name in
                    // Component.Folder.
                    Stream so = new FileStream(Component.Folder + "\\" + filename, FileMode.Create);
                    long totalDownloadedByte = 0;
                    byte[] by = new byte[1024];
                    int osize = st.Read(by, 0, (int)by.Length);
                    txtbStatus.Dispatcher.Invoke(() =>
                    {
                        string strStartDownload, strTotalSize, strBytes;
                        strStartDownload = (string)FindResource("strStartDownload");
                        strTotalSize = (string)FindResource("strTotalSize");
                        strBytes = (string)FindResource("strBytes");
                        txtbStatus.Text = strStartDownload + " " + filename + strTotalSize + " = " + osize.ToString() + strBytes + Environment.NewLine;
                    });
                    strDownload = (string)FindResource("strDownload");
                    // Each pass writes the chunk already read and then reads the next, so the loop
                    // ends when Read returns 0 at the end of the stream.
                    while (osize > 0)
                    {
                        totalDownloadedByte = osize + totalDownloadedByte;
                        so.Write(by, 0, osize);
                        osize = st.Read(by, 0, (int)by.Length);
                        // Percent counts the bytes written so far against ContentLength; e.g. 1024
                        // of 4096 gives 25, which Convert.ToInt32 shows as 25%.
                        percent = (float)totalDownloadedByte / (float)totalBytes * 100;
                        if (totalBytes != totalDownloadedByte)
                        {
                            txtbStatus.Dispatcher.Invoke(() =>
                            {
                                txtbStatus.Text = strDownload + " " + filename + " " + Convert.ToInt32(percent).ToString() + "%";
                            });
                        }
                        else if (totalBytes == totalDownloadedByte)
                        {
                            // When the written count equals ContentLength exactly, the display is
                            // pinned to 100%.
                            percent = 100;
                            txtbStatus.Dispatcher.Invoke(() =>
                            {
                                txtbStatus.Text = strDownload + " " + filename + " " + Convert.ToInt32(percent).ToString() + "%";
                            });
                        }

                        // Pumps the window message queue so the status text repaints while this
                        // loop holds the UI thread.
                        System.Windows.Forms.Application.DoEvents();
                    }

                    // The file stream must be closed before hashing so every written byte is
                    // flushed and the file can be opened for reading.
                    so.Close();
                    st.Close();
                    Myrq.Abort();
                    myrp.Close();

                    // A missing or empty expected hash also fails this check. The file is deleted
                    // and the throw reaches the catch below, which reports the failure.
                    if (!FileMatchesSha256(tempFile, m_wimSha256))
                    {
                        File.Delete(tempFile);
                        throw new InvalidDataException("Downloaded file does not match the expected SHA-256 hash.");
                    }

                    #region 備份前刪除舊檔
                    // This is the same folder that IterateFolder and CreateRestorePEWIN1064 use;
                    // only its files are deleted, not its subfolders, so the package starts with
                    // no loose files left from before.
                    string folderPath = System.IO.Directory.GetCurrentDirectory() + "\\Lib\\GBT_Notebook\\Recovery";
                    if (Directory.Exists(folderPath))
                    {
                        string[] deleteFilsPath = Directory.GetFiles(folderPath);
                        if (deleteFilsPath.Length > 0)
                        {
                            foreach (string path in deleteFilsPath)
                            {
                                File.Delete(path);
                            }
                        }
                    }
                    else // 如果資料夾沒有自動建立 (如: 建立 RecoveryImage 分割區時的 Copy, 或是 End User 刪除這個資料夾)
                    {
                        // Created when absent so the package and the later .wim search have a
                        // folder to work in.
                        Directory.CreateDirectory(folderPath);
                    }
                    #endregion
                    // Runs the downloaded file and waits for that process to end before the
                    // package is deleted.
                    Process.Start(tempFile).WaitForExit();
                    File.Delete(tempFile);
                    // Re-reads the image size from the newly placed .wim and shows the
                    // confirmation grid if the selected disk is large enough.
                    CreateBackupMedia();
                }
                catch
                {
                    // Any failure in the download, hash check, install or size step is reported in
                    // the status box.
                    txtbStatus.Text = (string)FindResource("strWIMFail");
                }
            });
        }

        /// <summary>
        /// Hashes the whole file and compares the result with the expected hex string, ignoring
        /// case and surrounding whitespace. A null or empty expected value returns false before the
        /// file is opened.
        /// </summary>
        private static bool FileMatchesSha256(string path, string expected)
        {
            if (string.IsNullOrEmpty(expected))
                return false;
            using (SHA256 sha = SHA256.Create())
            using (FileStream fs = File.OpenRead(path))
            {
                // BitConverter gives uppercase byte pairs joined by dashes, such as 9F-86-D0, so
                // removing the dashes yields 9F86D0.
                string actual = BitConverter.ToString(sha.ComputeHash(fs)).Replace("-", "");
                return string.Equals(actual, expected.Trim(), StringComparison.OrdinalIgnoreCase);
            }
        }

        #region 

        /// <summary>
        /// Recomputes the required size from the backup size and the first .wim that dism reads,
        /// caches it in the registry and updates the text, then checks the selected disk. Nothing
        /// happens when Detect.WimfileV finds no local image. It touches controls, so it must run
        /// on the UI thread, as it does inside Download.
        /// </summary>
        private void CreateBackupMedia()
        {
            string strWimPath = null;
            string strLocation = null;

            Detect.WimfileV(out strWimPath);

            if (strWimPath != null)
            {
                int appAdditionalFlags = 0;
                string chkfolder = System.IO.Directory.GetCurrentDirectory() + "\\Lib\\GBT_Notebook\\Recovery";
                // Depth-first search that returns the first path containing .wim, or an empty
                // string, for which File.Exists is false and the dism step is skipped.
                string earlyWim = IterateFolder(FINDEX_INFO_LEVELS.FindExInfoBasic, appAdditionalFlags, chkfolder);
                
                if(File.Exists(earlyWim))
                {
                    Process procss = new Process
                    {
                        StartInfo =
                            {   FileName = "dism.exe",
                            UseShellExecute = false,
                            CreateNoWindow = true,
                            RedirectStandardOutput = true,
                                Arguments = "/Get-ImageInfo /imagefile:" + "\"" + earlyWim + "\""
                            }
                    };

                    procss.Start();

                    // Output is read to the end before WaitForExit so the child cannot stall on a
                    // full redirected pipe.
                    string output = procss.StandardOutput.ReadToEnd();
                    procss.WaitForExit();
                    procss.Close();
                    // Same parse as in checkOS. A token that does not parse throws here, and
                    // because this runs inside Download's try, that is reported as a failure.
                    foreach (string reSultS in output.Split(new[] { " " }, StringSplitOptions.None))
                    {
                        if(reSultS.Contains(","))
                        {
                            BootImgSize = double.Parse(reSultS);
                            if(BootImgSize > 0 )
                            {
                                // Adds 500 MiB to the two byte sizes and converts the total to
                                // GiB, then adds 0.005 before rounding to two places. E.g. back 20
                                // GiB and boot 5 GiB give 25.48828125; adding 0.005 gives
                                // 25.49328125, which rounds to 25.49. A raw 25.483 would become
                                // 25.49 instead of 25.48.
                                recovertImgSize = Math.Round(( BackImgSize + BootImgSize + (500 * Math.Pow(1024, 2) ))/Math.Pow(1024,3) + 0.005,2); 
                                RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ComHeader.ComData.regPath, true);
                                key.SetValue("RecoverySize", recovertImgSize);
                                key.Close();
                                // Only txtRecovery2 is refreshed here; the status box keeps its
                                // text until the disk check below.
                                string Recovery2 = ((string)FindResource("strRecovery2")).Replace("32", recovertImgSize.ToString());
                                txtRecovery2.Text = Recovery2;
                                break;
                            }
                        }
                    }

                }
                string DiskName = string.Empty;
                if (lstUSBDiskInfo.Count > 0)
                {
                    // The combo index is used directly as a list index, which relies on both being
                    // built in the same order.
                    ComHeader.DiskInfo diskInfo = lstUSBDiskInfo.ElementAt(RemoveableDeviceComboBox.SelectedIndex);
                    if (Convert.ToDouble(diskInfo.DiskSize) >= recovertImgSize)
                    {
                        // gridGo holds the confirmation with Cancel and Start; it appears only
                        // when the selected disk meets the newly computed size.
                        gridGo.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        string RecoveryRemind = ((string)FindResource("strRecoveryRemind")).Replace("32", recovertImgSize.ToString());
                        txtbStatus.Text = RecoveryRemind;
                    }
                }
                else
                {
                    string RecoveryRemind = ((string)FindResource("strRecoveryRemind")).Replace("32", recovertImgSize.ToString());
                    txtbStatus.Text = RecoveryRemind;
                }
            }
        }

        #endregion

        /// <summary>
        /// Reads the local image version and loads the driver list. For a wimfile entry that
        /// Compare.DateCode says needs an update, it stores the entry's hash, starts Download on a
        /// new thread and returns at once. Otherwise, when a local image exists, the selected disk
        /// is checked and the confirmation grid shown. strWIMFail appears only when no local image
        /// was found.
        /// </summary>
        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            string strval = null;
            string strDownloadLink = null;
            string strGetDatecode, typestring;
            string strGetFilename, strSize, zipfilename, hashValue, sha256value;
            bool getvalue = false;
            bool need = false;
            bool isUtf8 = false;
            // strval stays null when no local image is found; that null decides below whether a
            // failure message is shown and whether the local path is taken.
            Detect.WimfileV(out strval);
            // Fills Component.doc, which is null when the driver list could not be obtained.
            Component.CommonInfo();

            if (Component.doc != null)
            {
                try
                {
                    foreach (var target in Component.doc.XPathSelectElements("/driver").Elements())
                    {
                        if (target.Name == "wimfile")
                        {


                            // Of the many outputs, only strDownloadLink, strGetDatecode, isUtf8,
                            // need and sha256value are read below.
                            if (Component.Common("wimfile", out typestring, out strGetDatecode, out strDownloadLink, out strGetFilename, out isUtf8, out need, out getvalue, out strSize, out zipfilename, out hashValue, out sha256value, out strGetFilename, out strGetFilename))
                            {
                                if (Compare.DateCode(strval, strGetDatecode, isUtf8, need))
                                {
                                    // Set before the thread starts so Download sees the hash for
                                    // this package.
                                    m_wimSha256 = sha256value;
                                    // The file name is the part after the last '/', e.g.
                                    // a/b/pkg.exe gives pkg.exe; with no '/', LastIndexOf returns
                                    // -1 and the whole link is used.
                                    Thread down = new Thread(() => this.Download(strDownloadLink, strDownloadLink.Substring(strDownloadLink.LastIndexOf("/") + 1)));
                                    down.Start();
                                    return;
                                }
                                else
                                {
                                    // When DateCode reports no update needed, no message is shown
                                    // unless the local image is missing.
                                    if (strval == null)
                                    {
                                        string strWIMFail = (string)FindResource("strWIMFail");
                                        txtbStatus.Text = strWIMFail;
                                    }
                                }
                            }
                        }

                    }
                }
                catch (Exception excepton)
                {
                    Console.WriteLine(excepton.Message);
                    if (strval == null)
                    {
                        string strWIMFail = (string)FindResource("strWIMFail");
                        txtbStatus.Text = strWIMFail;
                    }
                }
            }
            else
            {
                if (strval == null)
                {
                    string strWIMFail = (string)FindResource("strWIMFail");
                    txtbStatus.Text = strWIMFail;
                }
            }
            // Reached when no download started; an existing local image lets the user go straight
            // to confirmation.
            if (strval != null)
            {
                string getString = string.Empty;
                ComHeader.DiskInfo diskInfo = lstUSBDiskInfo.ElementAt(RemoveableDeviceComboBox.SelectedIndex);
                if (lstUSBDiskInfo.Count > 0)
                {
                    if (Convert.ToDouble(diskInfo.DiskSize) >= recovertImgSize)
                    {
                        gridGo.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        string RecoveryRemind = ((string)FindResource("strRecoveryRemind")).Replace("32", recovertImgSize.ToString());
                        txtbStatus.Text = RecoveryRemind;
                    }
                }
                else
                {
                    string RecoveryRemind = ((string)FindResource("strRecoveryRemind")).Replace("32", recovertImgSize.ToString());
                    txtbStatus.Text = RecoveryRemind;
                }
            }
        }

        /// <summary>
        /// Get the index of selected removable disk and 
        /// pass to the script to create recovery media.
        /// </summary>
        private void CreateRestorePEWIN1064()
        {
            // Runs on the thread started by btnStart_Click, so every control change goes through a
            // dispatcher. The script is taken from the Recovery folder and receives the disk index
            // and that folder path as arguments, and this thread blocks until the script ends.
            string path_ = System.IO.Directory.GetCurrentDirectory() + "\\Lib\\GBT_Notebook\\Recovery";
            // DeviceComboBoxSelectUindex must be set before this starts; its first ':' field is
            // the disk index, e.g. 2 from 2:Model:14.5GB.
            string[] seleArray = DeviceComboBoxSelectUindex.Split(':');
            m_bInBackup = true;
            CreateBtn.Dispatcher.Invoke(() => { CreateBtn.IsEnabled = false; });
            RemoveableDeviceComboBox.Dispatcher.Invoke(() => { RemoveableDeviceComboBox.IsEnabled = false; });
            RefreshDriveBtn.Dispatcher.Invoke(() => { RefreshDriveBtn.IsEnabled = false; });
            CMD_process = new Process();
            CMD_process.StartInfo.FileName = path_ + "\\CreateRestorePEW1064.cmd";
            CMD_process.StartInfo.Arguments = seleArray[0] + " " + path_;
            // Raised once per output line on a background thread, so text is appended through the
            // dispatcher; the final call, with null Data, adds an empty line.
            CMD_process.OutputDataReceived += new DataReceivedEventHandler((sender, e) =>
            {
                txtbStatus.Dispatcher.Invoke(() =>
                {
                    StringBuilder strbld = new StringBuilder();
                    strbld.Append(e.Data);
                    txtbStatus.AppendText(strbld.ToString() + Environment.NewLine);
                    txtbStatus.ScrollToEnd();

                });

            });
            CMD_process.StartInfo.CreateNoWindow = true;
            CMD_process.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
            CMD_process.StartInfo.RedirectStandardOutput = true;
            CMD_process.EnableRaisingEvents = true;
            CMD_process.StartInfo.Verb = "runas";
            CMD_process.StartInfo.UseShellExecute = false;
            CMD_process.Start();
            // Asynchronous reading can only start after Start, and it requires
            // RedirectStandardOutput, which is set above.
            CMD_process.BeginOutputReadLine();
            // Returns when the script ends, or when usbChange kills it after nulling the field.
            CMD_process.WaitForExit();
            // A null field means usbChange stopped the script because the disk went away, so the
            // reminder replaces the completion message and Create is not re-enabled.
            if (CMD_process != null)
            {
                CMD_process.CancelOutputRead();
                m_bInBackup = false;
                txtbStatus.Dispatcher.Invoke(() =>
                {
                    txtbStatus.AppendText("Backup Completely!!" + Environment.NewLine);
                });
                CreateBtn.Dispatcher.Invoke(() => { CreateBtn.IsEnabled = true; });
            }
            else//2016-11-20 防呆
            {
                txtbStatus.Dispatcher.Invoke(() =>
                {
                    string RecoveryRemind = ((string)FindResource("strRecoveryRemind")).Replace("32", recovertImgSize.ToString());
                    txtbStatus.Text = RecoveryRemind;
                });
            }
            // Both branches give the combo and the refresh button back to the user.
            RemoveableDeviceComboBox.Dispatcher.Invoke(() => { RemoveableDeviceComboBox.IsEnabled = true; });
            RefreshDriveBtn.Dispatcher.Invoke(() => { RefreshDriveBtn.IsEnabled = true; });
        }

        /// <summary>
        /// Same sequence as CreateRestorePEWIN1064, except that the script is found by bare name
        /// relative to the working directory and the working directory is passed as the path. Each
        /// output line also clears the box first, so only the latest line stays visible.
        /// </summary>
        private void CreateRestorePEWIN864()
        {
            string path_ = System.IO.Directory.GetCurrentDirectory();
            string[] seleArray = DeviceComboBoxSelectUindex.Split(':');
            m_bInBackup = true;
            CreateBtn.Dispatcher.Invoke(() => { CreateBtn.IsEnabled = false; });
            RemoveableDeviceComboBox.Dispatcher.Invoke(() => { RemoveableDeviceComboBox.IsEnabled = false; });
            RefreshDriveBtn.Dispatcher.Invoke(() => { RefreshDriveBtn.IsEnabled = false; });
            CMD_process = new Process();
            CMD_process.StartInfo.FileName = "CreateRestorePEW864.cmd";
            CMD_process.StartInfo.Arguments = seleArray[0] + " " + path_;
            CMD_process.OutputDataReceived += new DataReceivedEventHandler((sender, e) =>
            {
                txtbStatus.Dispatcher.Invoke(() =>
                {
                    txtbStatus.Clear();
                    StringBuilder strbld = new StringBuilder();
                    strbld.Append(e.Data);
                    txtbStatus.AppendText(strbld.ToString() + Environment.NewLine);
                    txtbStatus.ScrollToEnd();

                });

            });
            CMD_process.StartInfo.CreateNoWindow = true;
            CMD_process.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
            CMD_process.StartInfo.RedirectStandardOutput = true;
            CMD_process.EnableRaisingEvents = true;
            CMD_process.StartInfo.Verb = "runas";
            CMD_process.StartInfo.UseShellExecute = false;
            CMD_process.Start();
            CMD_process.BeginOutputReadLine();
            CMD_process.WaitForExit();
            if (CMD_process != null)
            {
                CMD_process.CancelOutputRead();
                txtbStatus.Dispatcher.Invoke(() =>
                {
                    txtbStatus.AppendText("Backup Completely!!" + Environment.NewLine);
                });
                m_bInBackup = false;
                CreateBtn.Dispatcher.Invoke(() => { CreateBtn.IsEnabled = true; });
            }
            else//2016-11-20 防呆
            {
                txtbStatus.Dispatcher.Invoke(() =>
                {
                    string RecoveryRemind = ((string)FindResource("strRecoveryRemind")).Replace("32", recovertImgSize.ToString());
                    txtbStatus.Text = RecoveryRemind;
                });
            }
            RemoveableDeviceComboBox.Dispatcher.Invoke(() => { RemoveableDeviceComboBox.IsEnabled = true; });
            RefreshDriveBtn.Dispatcher.Invoke(() => { RefreshDriveBtn.IsEnabled = true; });
        }


        /// <summary>
        /// Same as CreateRestorePEWIN864 apart from the script name and the order in which
        /// m_bInBackup is reset and the completion line is written.
        /// </summary>
        private void CreateRestorePEWIN8164()
        {
            string path_ = System.IO.Directory.GetCurrentDirectory();
            string[] seleArray = DeviceComboBoxSelectUindex.Split(':');
            m_bInBackup = true;
            CreateBtn.Dispatcher.Invoke(() => { CreateBtn.IsEnabled = false; });
            RemoveableDeviceComboBox.Dispatcher.Invoke(() => { RemoveableDeviceComboBox.IsEnabled = false; });
            RefreshDriveBtn.Dispatcher.Invoke(() => { RefreshDriveBtn.IsEnabled = false; });
            CMD_process = new Process();
            CMD_process.StartInfo.FileName = "CreateRestorePEW8164.cmd";
            CMD_process.StartInfo.Arguments = seleArray[0] + " " + path_;
            CMD_process.OutputDataReceived += new DataReceivedEventHandler((sender, e) =>
            {
                txtbStatus.Dispatcher.Invoke(() =>
                {
                    txtbStatus.Clear();
                    StringBuilder strbld = new StringBuilder();
                    strbld.Append(e.Data);
                    txtbStatus.AppendText(strbld.ToString() + Environment.NewLine);
                    txtbStatus.ScrollToEnd();

                });

            });
            CMD_process.StartInfo.CreateNoWindow = true;
            CMD_process.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
            CMD_process.StartInfo.RedirectStandardOutput = true;
            CMD_process.EnableRaisingEvents = true;
            CMD_process.StartInfo.Verb = "runas";
            CMD_process.StartInfo.UseShellExecute = false;
            CMD_process.Start();
            CMD_process.BeginOutputReadLine();
            CMD_process.WaitForExit();
            if (CMD_process != null)
            {
                CMD_process.CancelOutputRead();
                m_bInBackup = false;
                txtbStatus.Dispatcher.Invoke(() =>
                {
                    txtbStatus.AppendText("Backup Completely!!" + Environment.NewLine);
                });
                CreateBtn.Dispatcher.Invoke(() => { CreateBtn.IsEnabled = true; });
            }
            else//2016-11-20 防呆
            {
                txtbStatus.Dispatcher.Invoke(() =>
                {
                    string RecoveryRemind = ((string)FindResource("strRecoveryRemind")).Replace("32", recovertImgSize.ToString());
                    txtbStatus.Text = RecoveryRemind;
                });
            }
            RemoveableDeviceComboBox.Dispatcher.Invoke(() => { RemoveableDeviceComboBox.IsEnabled = true; });
            RefreshDriveBtn.Dispatcher.Invoke(() => { RefreshDriveBtn.IsEnabled = true; });
        }

        /// <summary>
        /// Started by btnStart_Click on builds below 9200. The disk index comes from the combo's
        /// current item, read through its dispatcher, rather than from DeviceComboBoxSelectUindex.
        /// Create is not disabled at the start but is re-enabled after a normal finish.
        /// </summary>
        private void CreateRestorePE()
        {
            string path_ = System.IO.Directory.GetCurrentDirectory();
            // SelectedItem must be non-null here, which btnStart_Click checks before starting this
            // thread.
            string[] seleArray = RemoveableDeviceComboBox.Dispatcher.Invoke(() => RemoveableDeviceComboBox.SelectedItem.ToString()).Split(':');
            m_bInBackup = true;
            RemoveableDeviceComboBox.Dispatcher.Invoke(() => { RemoveableDeviceComboBox.IsEnabled = false; });
            RefreshDriveBtn.Dispatcher.Invoke(() => { RefreshDriveBtn.IsEnabled = false; });
            CMD_process = new Process();
            CMD_process.StartInfo.FileName = "CreateRestorePE.cmd";
            CMD_process.StartInfo.Arguments = seleArray[0] + " " + path_;
            CMD_process.OutputDataReceived += new DataReceivedEventHandler((sender, e) =>
            {
                txtbStatus.Dispatcher.Invoke(() =>
                {
                    txtbStatus.Clear();
                    StringBuilder strbld = new StringBuilder();
                    strbld.Append(e.Data);
                    txtbStatus.AppendText(strbld.ToString() + Environment.NewLine);
                    txtbStatus.ScrollToEnd();

                });

            });
            CMD_process.StartInfo.CreateNoWindow = true;
            CMD_process.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
            CMD_process.StartInfo.RedirectStandardOutput = true;
            CMD_process.EnableRaisingEvents = true;
            CMD_process.StartInfo.Verb = "runas";
            CMD_process.StartInfo.UseShellExecute = false;
            CMD_process.Start();
            CMD_process.BeginOutputReadLine();
            CMD_process.WaitForExit();
            if (CMD_process != null)
            {
                CMD_process.CancelOutputRead();
                m_bInBackup = false;
                txtbStatus.Dispatcher.Invoke(() =>
                {
                    txtbStatus.AppendText("Backup Completely!!" + Environment.NewLine);
                });
                CreateBtn.Dispatcher.Invoke(() => { CreateBtn.IsEnabled = true; });
            }
            else//2016-11-20防呆
            {
                txtbStatus.Dispatcher.Invoke(() =>
                {
                    string RecoveryRemind = ((string)FindResource("strRecoveryRemind")).Replace("32", recovertImgSize.ToString());
                    txtbStatus.Text = RecoveryRemind;
                });
            }
            RemoveableDeviceComboBox.Dispatcher.Invoke(() => { RemoveableDeviceComboBox.IsEnabled = true; });
            RefreshDriveBtn.Dispatcher.Invoke(() => { RefreshDriveBtn.IsEnabled = true; });
        }

        /// <summary>
        /// Enables Create only when the selected disk's DiskSize reaches recovertImgSize, and
        /// otherwise shows the reminder. The guard skips the placeholder-only case and the -1 index
        /// seen while the items are cleared.
        /// </summary>
        private void cbUSB_SelectChang(object sender, SelectionChangedEventArgs e)
        {
            string getString = string.Empty;
            if (lstUSBDiskInfo.Count != 0 && RemoveableDeviceComboBox.SelectedIndex != -1)
            {
                ComHeader.DiskInfo diskInfo = lstUSBDiskInfo.ElementAt(RemoveableDeviceComboBox.SelectedIndex);
                if (lstUSBDiskInfo.Count > 0)
                {
                    if (Convert.ToDouble(diskInfo.DiskSize) < recovertImgSize)
                    {
                        CreateBtn.IsEnabled = false;
                        string RecoveryRemind = ((string)FindResource("strRecoveryRemind")).Replace("32", recovertImgSize.ToString());
                        txtbStatus.Text = RecoveryRemind;
                    }
                    else//2016-11-21 當讀12345,67的隨身碟時，防呆可以顯示訊息
                    {
                        CreateBtn.IsEnabled = true;
                        txtbStatus.Text = "";
                    }
                }
            }
        }

        /// <summary>
        /// Called when there's removable device changed.
        /// </summary>
        public void usbChange()
        {
            // Rebuilds the disk list after a device change, keeping the previous choice when an
            // identical item text reappears. The handler is detached during the rebuild so
            // clearing and reselecting do not run cbUSB_SelectChang. When no disk remains, a
            // running script is stopped, the confirmation is hidden and the drive letter of a
            // fixed RecoveryImage volume is removed.
            this.Dispatcher.Invoke(() =>
            {
                // Runs inside Dispatcher.Invoke, so this pause blocks the UI thread for a second
                // before the disks are re-read.
                Thread.Sleep(1000);
                bool isDiskLetterCombox = false;
                // Read before the items are cleared; a later match needs the same index, model and
                // size text, e.g. 2:Model:14.5GB.
                string COM_LastSel = RemoveableDeviceComboBox.SelectedItem.ToString();
                lstUSBDiskInfo.Clear();
                CWMI getCWMI = new CWMI();
                getCWMI.Get_USB_Disk_Info(ref lstUSBDiskInfo);
                RemoveableDeviceComboBox.SelectionChanged -= new SelectionChangedEventHandler(cbUSB_SelectChang);
                RemoveableDeviceComboBox.Items.Clear();
                if (lstUSBDiskInfo.Count != 0)
                {
                    foreach (ComHeader.DiskInfo devicename in lstUSBDiskInfo)
                    {
                        RemoveableDeviceComboBox.Items.Add(devicename.DiskIndex.ToString() + ":" + devicename.ModelName + ":" + devicename.DiskSize + "GB");

                        double dblUSBSize = 0;
                        double.TryParse(devicename.DiskSize, out dblUSBSize);
                        // 與之前離開時選擇的硬碟型號、硬碟大小相同，自動選擇之前選擇的硬碟
                        if (RemoveableDeviceComboBox.Items.GetItemAt(RemoveableDeviceComboBox.Items.Count - 1).ToString() == COM_LastSel)
                        {
                            // Selects the re-added item at once, so when several items match, the
                            // last one wins.
                            RemoveableDeviceComboBox.SelectedIndex = RemoveableDeviceComboBox.Items.Count - 1;
                            isDiskLetterCombox = true;
                        }
                    }
                    // Falls back to the first disk when the old choice is gone.
                    if (!isDiskLetterCombox)
                        RemoveableDeviceComboBox.SelectedIndex = 0;//要是放外面，那麼掛載時lsitValue->0，這時的備份會造成失敗
                    if (!m_bInBackup)//在備份中使用者不會更動到combox的值
                    {
                        COM_LastSel = RemoveableDeviceComboBox.SelectedItem.ToString();
                        string[] seleArray = COM_LastSel.Split(':');
                        // seleArray[2] is the size field, e.g. 14.5GB; removing its last two
                        // characters gives 14.5, which is compared with recovertImgSize.
                        if (Convert.ToDouble(seleArray[2].Substring(0, seleArray[2].Length - 2)) < recovertImgSize) //USB容量不足時，按鍵disable且不允許掛載訊息顯示
                        {
                            CreateBtn.IsEnabled = false;
                            string RecoveryRemind = ((string)FindResource("strRecoveryRemind")).Replace("32", recovertImgSize.ToString());
                            txtbStatus.Text = RecoveryRemind;
                        }
                        else//2016-11-21 當讀12345,67的隨身碟時，防呆可以顯示訊息
                        {
                            CreateBtn.IsEnabled = true;
                            txtbStatus.Text = "";
                        }

                    }
                }
                else
                {
                    string strNoUSBDisk = (string)FindResource("strNoUSBDisk");
                    RemoveableDeviceComboBox.Items.Add(strNoUSBDisk);
                    RemoveableDeviceComboBox.SelectedIndex = 0;
                    CreateBtn.IsEnabled = false;
                    // 進入熱插拔狀態需請 cmd.exe 退出以免讓 DISMDiskABRD 誤認 USB 插入碟被鎖死例外
                    if (CMD_process != null)
                    {
                        // The field is cleared before Kill so the script thread, on waking from
                        // WaitForExit, sees null and takes its reminder branch.
                        Process proc = CMD_process;
                        CMD_process = null;
                        proc.CancelOutputRead();
                        proc.Kill();
                        proc.WaitForExit();
                        proc.Close();
                    }
                    // Reset here because the killed script's thread skips its own reset when the
                    // field is null.
                    m_bInBackup = false;
                    string RecoveryRemind = ((string)FindResource("strRecoveryRemind")).Replace("32", recovertImgSize.ToString());
                    txtbStatus.Text = RecoveryRemind;
                    // Hides a confirmation that would point at a disk no longer present.
                    gridGo.Visibility = System.Windows.Visibility.Hidden;
                    // Remove RecoveryImage DriveLetter to prevent from intercept next stepwhen stepping back to BIOS Update
                    foreach (DriveInfo drv in DriveInfo.GetDrives())
                    {
                        if (drv.DriveType == DriveType.Fixed && drv.VolumeLabel == "RecoveryImage")
                        {
                            // Passes only the drive letter, e.g. R from R:\.
                            HideDrvLetter(drv.Name.Substring(0, 1));
                        }
                    }
                }
                // Reattached only after the rebuild, so the handler responds only to later
                // selection changes.
                RemoveableDeviceComboBox.SelectionChanged += new SelectionChangedEventHandler(cbUSB_SelectChang);
                // Runs last, so a non-factory image always ends with Create disabled and errOS
                // shown, overriding the size result above.
                if (!m_factoryOS) // 非factory Recovery OS, 变更提示讯息 
                {
                    CreateBtn.IsEnabled = false;
                    if (m_Lang == "zh-TW")
                    {
                        errOS = txtRecovery2.Text.Split(new Char[] { '\n' })[0];
                        txtbStatus.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0x00, 0x00));
                        txtbStatus.Text = errOS;
                    }
                    else
                        txtbStatus.Text = errOS;
                }
            });
        }

        /// <summary>
        /// Called when Recovery is removeablly changed to hide the drive letter.
        /// </summary>
        private void HideDrvLetter(string drvLetter)
        {
            // Probes partitions of disk 0, starting at 3, with diskpart scripts written to a temp
            // file; each partition whose details contain RecoveryIma has the given letter removed.
            // The loop stops at the first partition above 5 without that text, so with no match it
            // checks 3, 4, 5 and 6 and stops after 6.
            string strCmd = string.Empty;
            try
            {
                int partitionNum = 3;
                // The same temp file is rewritten for each script and deleted after each run.
                string appDataPath = Path.GetTempPath() + @"\dpScript.txt";
                while (true)
                {
                    if (File.Exists(appDataPath))
                    {
                        File.Delete(appDataPath);
                    }
                    File.AppendAllText(appDataPath,
                    string.Format("select disk=0\nselect part={0}\ndetail part\nEXIT",
                    partitionNum));

                    int ExitCode = 0;

                    // Runs diskpart through cmd /C and returns its full console output for the
                    // text check below.
                    string partInfo = ExecuteCmdCommand("DiskPart.exe /s \"" + appDataPath + "\"", ref ExitCode);
                    File.Delete(appDataPath);
                    // A plain substring test on the detail output, so it matches any partition
                    // whose details contain those characters.
                    if (partInfo.Contains("RecoveryIma"))
                    {
                        char[] delimiterChars = { ' ' };
                        string[] partInfoArr = partInfo.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                        // Remove Drive Letter.
                        strCmd = string.Empty;
                        if (File.Exists(appDataPath))
                        {
                            File.Delete(appDataPath);
                        }
                        File.AppendAllText(appDataPath,
                        string.Format("select disk=0\nselect part={0}\nREMOVE LETTER={1}\nEXIT",
                        partitionNum, drvLetter));
                        ExecuteCmdCommand("DiskPart.exe /s \"" + appDataPath + "\"", ref ExitCode);
                        File.Delete(appDataPath);
                    }
                    else
                    {
                        // Partitions that match keep the loop going past 6, so consecutive matches
                        // extend the probe.
                        if (partitionNum > 5)
                        {
                            break;
                        }
                    }
                    partitionNum++;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The command fuction that core can start some script.
        /// </summary>
        /// <param name="Command">material</param>
        private static string ExecuteCmdCommand(string Command, ref int ExitCode)
        {
            // Runs a command line through cmd.exe /C with output redirected, returns everything it
            // wrote to standard output, and passes the process exit code back through ExitCode.
            ProcessStartInfo pInfo;
            Process p = new Process();
            string result = string.Empty;
            pInfo = new ProcessStartInfo("cmd.exe", "/C " + Command);
            pInfo.CreateNoWindow = true;
            pInfo.WindowStyle = ProcessWindowStyle.Normal;
            pInfo.UseShellExecute = false;
            pInfo.RedirectStandardOutput = true;
            pInfo.RedirectStandardInput = true;
            p.StartInfo = pInfo;
            p = Process.Start(pInfo);
            result = p.StandardOutput.ReadToEnd();
            ExitCode = p.ExitCode;
            p.StandardInput.WriteLine("exit");
            p.WaitForExit();
            p.Close();
            return result;
        }

        /// <summary>
        /// Hides the confirmation without starting anything.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            gridGo.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Chooses and starts the script thread after confirmation. Builds below 9200 run
        /// CreateRestorePE for the singleOS or dualOS labels, while later builds run
        /// CreateRestorePEWIN1064 only for singleOS. Any other label starts nothing, and no thread
        /// starts without a selected item.
        /// </summary>
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            gridGo.Visibility = System.Windows.Visibility.Hidden;
            CWMI cwmi = new CWMI();
            string volLabel = cwmi.UpdateVolLabel();
            // Int32.Parse expects a purely numeric build string from CWMI.
            if (Int32.Parse(cwmi.OSBuildNumber()) < 9200)
            {
                if (volLabel == "singleOS")
                {
                    if (RemoveableDeviceComboBox.SelectedItem != null)
                    {
                        string path_ = System.IO.Directory.GetCurrentDirectory();
                        string[] seleArray = RemoveableDeviceComboBox.SelectedItem.ToString().Split(':');
                        _t = new Thread(CreateRestorePE);
                        _t.Start();
                    }
                }
                else if (volLabel == "dualOS")
                {
                    if (RemoveableDeviceComboBox.SelectedItem != null)
                    {
                        string path_ = System.IO.Directory.GetCurrentDirectory();
                        string[] seleArray = RemoveableDeviceComboBox.SelectedItem.ToString().Split(':');
                        _t = new Thread(CreateRestorePE);
                        _t.Start();
                    }
                }
            }
            else
            {
                if (volLabel == "singleOS")
                {

                    if (RemoveableDeviceComboBox.SelectedItem != null)
                    {
                        // Stored before the thread starts because CreateRestorePEWIN1064 reads
                        // this field instead of the combo.
                        DeviceComboBoxSelectUindex = RemoveableDeviceComboBox.SelectedItem.ToString();
                        string path_ = System.IO.Directory.GetCurrentDirectory();
                        string[] seleArray = DeviceComboBoxSelectUindex.Split(':');

                        _t = new Thread(CreateRestorePEWIN1064);
                        _t.Start();
                    }
                }
            }
        }
        #endregion

        /// <summary> 
        /// Trough this method we use FindFirstFileEx to search any folder in our system
        /// and for every success found a recursive call assure us a continue scan or 
        /// folders
        /// </summary> 
        /// <param name="findInfoLevel">Level of data to return</param> 
        /// <param name="additionalFlags">Additional flags for the search</param> 
        /// <param name="folder">The folder that will be search recursively.The method 
        /// use \\*.* pattern to tell the system that need to get any folder that this 
        /// folder(paramter) has.</param> 
        static string IterateFolder(FINDEX_INFO_LEVELS findInfoLevel, int additionalFlags, string folder)
        {
            WIN32_FIND_DATA findData;
            // The pattern *.* lists every entry of the folder, and entries are visited in the
            // order the system returns them, descending into each subfolder before moving on.
            IntPtr hFindFile = FindFirstFileEx((folder + @"\*.*"), findInfoLevel, out findData, FINDEX_SEARCH_OPS.FindExSearchNameMatch, IntPtr.Zero, additionalFlags);

            // -1 is INVALID_HANDLE_VALUE; a missing or unreadable folder falls through to the
            // empty result.
            if (hFindFile.ToInt64() != -1)
            {
                do
                {
                    // The . and .. entries are skipped so the search never recurses into the same
                    // folder or its parent.
                    if (findData.cFileName != "." && findData.cFileName != "..")
                    {
                        string strSubFolder = folder + "\\" + findData.cFileName;
                        Console.WriteLine("Found file {0}, & Attribute is {1}", strSubFolder, findData.dwFileAttributes);

                        // Tests the whole path, so a folder or file name that merely contains
                        // .wim, such as image.wim.old, is also returned.
                        if (strSubFolder.Contains(".wim"))
                        {
                            FindClose(hFindFile);
                            return strSubFolder;
                        }

                        //Determine if folder
                        //Find first file will always get "." and ".." 
                        //as first two directories.
                        if ((findData.dwFileAttributes & FILE_ATTRIBUTE_DIRECTORY) > 0)
                        {
                            //Build up our file path using the passed in 
                            //  [folder] and the folder we just found.
                            //Search recursively in nested folders if any
                            string hit = IterateFolder(findInfoLevel, additionalFlags, strSubFolder);
                            // Recursive calls return an empty string when nothing matches, so
                            // Contains is never called on null here.
                            if (hit.Contains(".wim"))
                            {
                                FindClose(hFindFile);
                                return hit;
                            }

                        }
                    }
                }
                while (FindNextFile(hFindFile, out findData));

                FindClose(hFindFile);
            }
            // An empty result rather than null lets callers pass it straight to File.Exists.
            return string.Empty;
        }

        /// <summary>
        /// Runs once on the constructor's background thread. It hides a ready R:\ drive labelled
        /// RecoveryImage, asks CWMI for the backup size and factory flag, then either uses the
        /// cached RecoverySize or computes the size from dism output. Controls are touched only
        /// through rc.Dispatcher.
        /// </summary>
        private void checkOS(object obj)
        {
            try
            {
                #region load volume
                DriveInfo[] driveInfo = DriveInfo.GetDrives();
                for (int i = 0; i < driveInfo.Count(); i++)
                {
                    // Only a ready drive mounted exactly at R:\ with that label is passed to
                    // hidRCDrive.
                    if (driveInfo[i].IsReady && driveInfo[i].VolumeLabel == "RecoveryImage" && driveInfo[i].Name == @"R:\")
                    {
                        ucNotebook.Helper.CWMI hiddenRC = new Helper.CWMI();
                        hiddenRC.hidRCDrive(driveInfo[i].Name);
                    }
                }
                #endregion load volume

                ucNotebook.Helper.CWMI getCWMI = new CWMI();
                // The return value decides m_factoryOS, and BackImgSize is filled by reference;
                // both are static, so later instances see them too.
                m_factoryOS = getCWMI.Get_Backup_Img_Size(ref BackImgSize);
                Recovery rc = obj as Recovery;
                // CreateSubKey opens the key if it already exists, so this one handle both reads
                // the cache and writes it below.
                RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ComHeader.ComData.regPath, true);
                object recovSize = key.GetValue("RecoverySize");
                if (recovSize != null)
                {
                    // A cached value ends the method early; the texts keep what UICulture set, and
                    // only the panels are enabled.
                    recovertImgSize = Math.Round(Convert.ToDouble(recovSize.ToString()), 2);
                    key.Close();
                    rc.Dispatcher.Invoke(() =>
                    {
                        rc.dpUSB.IsEnabled = true;
                        rc.dpCreate.IsEnabled = true;
                    });
                    return;
                }
                int appAdditionalFlags = 0;
                string chkfolder = System.IO.Directory.GetCurrentDirectory() + "\\Lib\\GBT_Notebook\\Recovery";
                string earlyWim = IterateFolder(FINDEX_INFO_LEVELS.FindExInfoBasic, appAdditionalFlags, chkfolder);
                // Without a .wim, BootImgSize keeps its previous value, 0 on a first run, and the
                // size comes from the backup size and the fixed 500 MiB alone.
                if (File.Exists(earlyWim))
                {
                    Process procss = new Process
                    {
                        StartInfo =
                                {   FileName = "dism.exe",
                                UseShellExecute = false,
                                CreateNoWindow = true,
                                RedirectStandardOutput = true,
                                    Arguments = "/Get-ImageInfo /imagefile:"+"\""+earlyWim+ "\""
                                }
                    };
                    procss.Start();

                    string output = procss.StandardOutput.ReadToEnd();
                    procss.WaitForExit();
                    procss.Close();
                    // Same token parse as in CreateBackupMedia, but a parse failure here ends in
                    // the trace-only catch.
                    foreach (string reSultS in output.Split(new[] { " " }, StringSplitOptions.None))
                    {
                        if(reSultS.Contains(","))
                        {
                            
                            BootImgSize = double.Parse(reSultS);
                            if (BootImgSize > 0)
                            {
                                break;
                            }
                        }
                    }

                }
                if (m_factoryOS)
                {
                    // Same formula as in CreateBackupMedia; the size is computed and cached only
                    // for a factory image.
                    recovertImgSize = Math.Round((BackImgSize + BootImgSize + (500 * Math.Pow(1024, 2)))/Math.Pow(1024,3) + 0.005,2); 
                    key.SetValue("RecoverySize", recovertImgSize);
                }
                else if (key.GetValue("RecoverySize") != null)
                {
                    // Removes a stale cache so that value is not reused on a later load.
                    key.DeleteValue("RecoverySize");
                }
                key.Close();

                // The UI thread enables the panels and writes the computed size into the texts.
                rc.Dispatcher.Invoke(() =>
                {
                    rc.dpUSB.IsEnabled = true;
                    rc.dpCreate.IsEnabled = true;
                    string Recovery2 = ((string)FindResource("strRecovery2")).Replace("32", recovertImgSize.ToString());
                    rc.txtRecovery2.Text = Recovery2;
                    // Same message choice as in UICulture, using the culture stored in rc.m_Lang.
                    if (!m_factoryOS) // 非factory Recovery OS, 变更提示讯息 
                    {
                        if (rc.m_Lang == "zh-TW")
                        {
                            errOS = rc.txtRecovery2.Text.Split(new Char[] { '\n' })[0];
                            rc.txtbStatus.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0x00, 0x00));
                            rc.txtbStatus.Text = errOS;
                        }
                        else
                            rc.txtbStatus.Text = errOS;
                    }
                    else
                    {
                        string RecoveryRemind = ((string)FindResource("strRecoveryRemind")).Replace("32", recovertImgSize.ToString());
                        rc.txtbStatus.Text = RecoveryRemind;
                    }
                });
            }
            catch (Exception ex)
            {
                // After any failure, both panels stay disabled because the enabling call is never
                // reached.
                Trace.WriteLine(ex.Message);
            }
        }
    }
}
