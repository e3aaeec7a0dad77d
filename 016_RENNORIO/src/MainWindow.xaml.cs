/*
 * Startup window that decides whether to offer a single update and, if it does, hands the details
 * to a Window1 instance. The constructor collects shared state through CoreFrame's statically
 * imported members. It exits the process unless the required values are present, then picks a
 * language code from the current UI culture. It then runs fromDB, which walks the children of the
 * driver document: the first item that qualifies fills w1's link, save path, message and item name
 * and calls iftrue; if none qualifies, the constructor ends the process. Once shown, a one-second
 * timer ends the process after about half a minute unless btn_ok hands over to w1, and w0_Loaded
 * turns the window into a tool window and docks both windows at the bottom right.
 */
using System;
using System.IO;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Globalization;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Resources;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Microsoft.Win32;
using KeyboardDomainLogic;
using CoreFrame;
using static CoreFrame.Component;
using static CoreFrame.Detect;
using static CoreFrame.Compare;
using System.Windows.Controls;

namespace RENNORIO
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Extended window style bits. [Flags] allows combining them with |, which w0_Loaded uses
        /// to add WS_EX_TOOLWINDOW to the existing style instead of replacing it.
        /// </summary>
        [Flags]
        public enum ExtendedWindowStyles
        {
            WS_EX_TOOLWINDOW = 0x00000080,
        }

        /// <summary>
        /// Index values for GetWindowLong/SetWindowLong. GWL_EXSTYLE (-20) selects the extended
        /// style word, not the basic style word.
        /// </summary>
        public enum GetWindowLongFields
        {
            GWL_EXSTYLE = (-20),
        }
    
        /// <summary>
        /// Reads the current extended style before it is changed. The caller casts the IntPtr
        /// result to int before OR-ing in the new bit.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Pointer-sized entry point, used by the wrapper whenever IntPtr.Size is not 4.
        /// SetLastError = true lets Marshal.GetLastWin32Error report its failure code.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        static extern IntPtr IntSetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        /// <summary>
        /// 32-bit entry point taking an int value, used by the wrapper when IntPtr.Size is 4.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        static extern int IntSetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);


        /// <summary>
        /// Imported so the wrapper can reset the thread's last-error code to 0 before calling
        /// either setter.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetLastError")]
        public static extern void SetLastError(int dwErrorCode);


        /// <summary>
        /// Gives callers one signature for 32-bit and 64-bit processes and turns a real failure
        /// into a Win32Exception. A zero return is not treated as failure on its own, because zero
        /// is also a legitimate previous value; the last-error code decides which case it is.
        /// </summary>
        public static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)

        {

            int error = 0;

            IntPtr result = IntPtr.Zero;

            // Win32 SetWindowLong doesn't clear error on success

            SetLastError(0);

            // IntPtr.Size is 4 only in a 32-bit process. There the value is narrowed to int for
            // SetWindowLong; otherwise the full pointer-sized value goes to SetWindowLongPtr.
            if (IntPtr.Size == 4){
                // use SetWindowLong

                int tempResult = IntSetWindowLong(hWnd, nIndex, IntPtrToInt32(dwNewLong));

                // The error is read immediately after the native call, before any other call can
                // overwrite the thread's last-error value.
                error = Marshal.GetLastWin32Error();

                result = new IntPtr(tempResult);

            }

            else

            {

                // use SetWindowLongPtr

                result = IntSetWindowLongPtr(hWnd, nIndex, dwNewLong);

                error = Marshal.GetLastWin32Error();

            }

            // Throws only when both conditions hold. A zero result with a zero error means the
            // previous value really was zero, and the earlier reset to 0 is what makes these two
            // cases distinguishable.
            if ((result == IntPtr.Zero) && (error != 0))

            {

                throw new System.ComponentModel.Win32Exception(error);

            }

            return result;

        }

        /// <summary>
        /// Narrows by truncation. The unchecked cast keeps the low 32 bits and never throws, so
        /// 0x1_0000_0080 becomes 0x80 and 0xFFFFFFFF becomes -1.
        /// </summary>
        private static int IntPtrToInt32(IntPtr intPtr)

        {

            return unchecked((int)intPtr.ToInt64());

        }

        /// <summary>
        /// Counts timer ticks since formClose started. formClose_Tick ends the process once the
        /// count passes 30.
        /// </summary>
        private int formClose_count = 0;
        /// <summary>
        /// Created by the field initializer, so it already exists when the constructor body calls
        /// language(), which passes the language code to it. fromDB later fills its src_link,
        /// savapath, msg and u_item, and btn_ok shows it.
        /// </summary>
        Window1 w1 = new Window1();
        /// <summary>
        /// One-second timer. It is configured in the constructor but started only by iftrue, so the
        /// countdown runs only while an offer is on screen; btn_ok stops it.
        /// </summary>
        private DispatcherTimer formClose = new DispatcherTimer();
        private string goal = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + @"\update\";
        /// <summary>
        /// Language code set by language(): a digit string from "0" to "8" that both UiModify and
        /// w1.UiModify branch on.
        /// </summary>
        private string Lang;
        /// <summary>
        /// nouse1 and nouse2 only receive out values that this class never reads. Because several
        /// out arguments in one call target nouse2, each write overwrites the previous one.
        /// </summary>
        private bool nouse1;
        private string nouse2;
        /// <summary>
        /// Order matters here. trigger and Folder are assigned before CommonInfo is called, and
        /// language() runs before fromDB, so the texts and CoreFrame.Component.Lang are set before
        /// any item is picked. Environment.Exit is called from inside the constructor whenever the
        /// checks fail or no item is picked, which ends the process before the window is ever
        /// shown.
        /// </summary>
        public MainWindow()
        {
            // Folder receives the same update path that goal holds.
            trigger = 1;
            Folder = goal;
            //始終使用軟體渲染,解決XAML Renterbug
            RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            //關閉連接網路Cache
            WebRequest.DefaultCachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
            CommonInfo();
            InitializeComponent();
            // Continues only when Address and CoreFrame.Component.Name are non-null and OsVer is
            // at least 22000; in every other case the else branch exits the process.
            if (Address != null && CoreFrame.Component.Name != null && OsVer >= 22000)
            {
                // The handler is attached now, but the timer only starts ticking once iftrue runs.
                formClose.Interval = new TimeSpan(0, 0, 1);
                formClose.Tick += formClose_Tick;
                language();
                fromDB();
                // iftrue is the only step in this class that sets w0 to Visible. If it was not
                // reached, no item qualified, and the process exits instead of showing the window.
                if (w0.Visibility != Visibility.Visible)
                {
                    Environment.Exit(System.Environment.ExitCode);
                }
            }
            else
            {
                Environment.Exit(System.Environment.ExitCode);
            }
        }
        /// <summary>
        /// Maps the current UI culture name to a language code by exact, case-sensitive comparison,
        /// so only the eight listed names get their own code. Any other culture, for example en-US,
        /// zh-HK or a neutral zh, gets "2". The code is then stored in CoreFrame.Component.Lang and
        /// passed to w1 before this window's own texts are set.
        /// </summary>
        private void language()
        {
            string a = System.Globalization.CultureInfo.CurrentUICulture.Name;
            if (a.Equals("zh-TW"))
            {
                Lang = "0";
            }
            else if (a.Equals("zh-CN"))
            {
                Lang = "1";
            }
            else if (a.Equals("ja-JP"))
            {
                Lang = "3";
            }
            else if (a.Equals("ru-RU"))
            {
                Lang = "4";
            }
            else if (a.Equals("fr-FR"))
            {
                Lang = "5";
            }
            else if (a.Equals("de-DE"))
            {
                Lang = "6";
            }
            else if (a.Equals("ko-KR"))
            {
                Lang = "7";
            }
            else if (a.Equals("es-ES"))
            {
                Lang = "8";
            }
            else
            {
                // Fallback code. UiModify has no branch for "2", so this code shows the English
                // texts from its final else.
                Lang = "2";
            }
            CoreFrame.Component.Lang = Lang;
            w1.UiModify(Lang);
            UiModify();
        }
        /// <summary>
        /// Sets the three visible texts for the current Lang, then restores the checkbox from the
        /// GNSE value under HKCU\Software\GCC. The whole body sits in a try with an empty catch, so
        /// a registry failure leaves the checkbox in its XAML state instead of stopping startup.
        /// </summary>
        private void UiModify()
        {
            try
            {
                if (Lang == "0")
                {
                    tb1.Text = "您的裝置發現新的更新,更新以獲得更好的體驗";
                    tb2.Text = "今日不再顯示通知";
                    btn_ok.Content = "確定";
                }
                else if (Lang == "1")
                {
                    tb1.Text = "您的装置发现新的更新,更新以获得更好的体验";
                    tb2.Text = "今日不再显示通知.";
                    btn_ok.Content = "确定";
                }
                else if (Lang == "3")
                {
                    tb1.Text = "Anアップデートが利用可能です。より良い体験のためにインストールしてください。";
                    tb2.Text = "今日はこのメッセージを表示しない";
                    btn_ok.Content = "確定";
                }
                else if (Lang == "4")
                {
                    tb1.Text = "Доступно к загрузке обновление для Вашего устройства. Установите его с целью повысить функциональность системы.";
                    tb2.Text = "Не показывать это сообщение сегодня.";
                    btn_ok.Content = "Согласиться";
                }
                else if (Lang == "5")
                {
                    tb1.Text = "Une mise à jour est disponible pour votre appareil, installez-la pour une meilleure expérience.";
                    tb2.Text = "Ne plus afficher ce message aujourd'hui.";
                    btn_ok.Content = "OK";
                }
                else if (Lang == "6")
                {
                    tb1.Text = "Für Ihr Gerät ist ein Update verfügbar. Installieren Sie es für ein besseres Erlebnis.";
                    tb2.Text = "Diese Meldung heute nicht anzeigen.";
                    btn_ok.Content = "OK";
                }
                else if (Lang == "7")
                {
                    tb1.Text = "해당 기기에서 업데이트가 필요합니다. 더 나은 경험을 위해 설치하는 것을 권장합니다.";
                    tb2.Text = "오늘 해당 메세지 보이지 않기";
                    btn_ok.Content = "확인";
                }
                else if (Lang == "8")
                {
                    // Code "8", chosen for es-ES, sets the same English strings as the fallback
                    // branch.
                    tb1.Text = "An Update Is Available For Your Device, Install It For Better Experience.";
                    tb2.Text = "Do Not Show This Message Today.";
                    btn_ok.Content = "OK";
                }
                else
                {
                    tb1.Text = "An Update Is Available For Your Device, Install It For Better Experience.";
                    tb2.Text = "Do Not Show This Message Today.";
                    btn_ok.Content = "OK";
                }
                // The key is opened writable even though it is only read here. A missing key
                // returns null, and the checkbox is then left unchanged.
                var t = Registry.CurrentUser.OpenSubKey("Software\\GCC", true);
                if (t != null)
                {
                    // A missing GNSE value comes back as null, and Convert.ToInt32(null) gives 0,
                    // so the box is unchecked. Any nonzero number, such as the 1 written by
                    // cb1_Click, checks it.
                    var i = Convert.ToInt32(t.GetValue("GNSE"));
                    cb1.IsChecked = i == 0 ? false : true;
                    t.Close();
                }
            }
            catch { }
        }
        /// <summary>
        /// Shared click handler that dispatches on the button's Name. Names other than the two
        /// cases do nothing.
        /// </summary>
        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            switch (btn.Name)
            {
                case "btn_close":
                    // btn_close ends the whole process, not just this window, so w1 is never
                    // shown.
                    Environment.Exit(System.Environment.ExitCode);
                    break;
                // Order: w0 is hidden and made transparent, then the timer is stopped so its tick
                // cannot end the process while w1 is open, then w1 is shown before this window
                // closes.
                case "btn_ok":
                    w0.Visibility = Visibility.Hidden;
                    w0.Opacity = 0;
                    formClose.Stop();
                    w1.Show();
                    Close();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Scans the children of the root driver element of doc in document order and offers the
        /// first item that qualifies. Each qualifying branch fills w1, calls iftrue and returns, so
        /// at most one update is offered per run and earlier elements take priority. Each branch
        /// has the same shape: a statically imported reader fills the item's values and returns
        /// false to skip it, a false uEC skips it, an installed value is read, and a comparison
        /// decides. When MasterTrigger returns false, the process exits without scanning.
        /// </summary>
        private void fromDB()
        {
            // Element names handled by the generic driver path, where the installed value comes
            // from an UpdateGroup entry matched by hardware ID or by name.
            string[] exep = { "chipset", "mei", "intelipf", "intelhid", "sio", "isst", "lan", "tpad", "tbolt", "fprint", "Creader", "intelpmt", "inteldtt", "intelgna", "intelnpu", "agpu" };
            // Element names handled by the software path, where each name has its own version
            // reader in the switch below.
            string[] web = { "dts", "gccv2", "ucNb", "dragon", "xca", "dolbyFunc", "boostDB", "diffusion", "SdModel", "chip_sw", "Sd_Web" };
            // GatherSystemInfo runs before MasterTrigger and before any UpdateGroup lookup inside
            // the loop.
            GatherSystemInfo();
            if (MasterTrigger())
            {
                // XPathSelectElements("/driver") yields the root only when it is named driver, and
                // Elements() returns its direct children, whose names select a branch. With any
                // other root name the loop body never runs, and the constructor then exits.
                foreach (var xe in doc.XPathSelectElements("/driver").Elements())
                {
                    if (exep.Contains(xe.Name.ToString()))
                    {
                        // A false return from Common skips this element. The values that are not
                        // needed go into nouse1 and nouse2.
                        if (Common(xe.Name.ToString(), out var _name, out var ver, out var dl, out var msg, out var uBIOS, out var uEC, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            // A false uEC skips this element, and the loop moves on to the next
                            // child.
                            if (!uEC)
                            {
                                continue;
                            }
                            UpdateObject up;
                            // With both IDs present, the lookup takes the first UpdateGroup entry
                            // whose HWid contains both substrings; otherwise it takes the first
                            // entry whose Name contains _name. Find returns null when nothing
                            // matches, and the element is then passed over.
                            if (_ven != null && _dev != null)
                            {
                                up = UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                            }
                            else
                            {
                                up = UpdateGroup.ToList().Find(f => f.Name.Contains(_name));
                            }
                            if (up != null)
                            {
                                // Compares the matched entry's Drv with ver under the uBIOS and
                                // uEC flags. The value from UpdateGroup comes first and the
                                // reader's value second.
                                if (Common(up.Drv, ver, uBIOS, uEC))
                                {
                                    w1.src_link = dl;
                                    // The saved file name is everything after the last '/'. For a
                                    // link ending in a/b/pkg.zip, LastIndexOf returns the index of
                                    // the final slash, Substring(FileName + 1) yields pkg.zip, and
                                    // savapath becomes goal + "pkg.zip". A link with no '/' gives
                                    // -1, so the whole link is used as the name.
                                    int FileName = w1.src_link.LastIndexOf("/");
                                    w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                                    w1.msg = msg;
                                    w1.u_item = xe.Name.ToString();
                                    // iftrue creates the folder, makes w0 visible and starts the
                                    // countdown. Returning at once leaves w1 holding this item
                                    // only.
                                    iftrue();
                                    return;
                                }
                            }
                        }
                    }
                    else if (web.Contains(xe.Name.ToString()))
                    {
                        // Same Common overload and the same slot positions as the driver path:
                        // thisVer sits where _name was, build where ver was, link and ms follow,
                        // and show and zero take the uBIOS and uEC slots.
                        if (Common(xe.Name.ToString(), out var thisVer, out var build, out var link, out var ms, out var show, out var zero, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            // A false zero skips this element, just as a false uEC does in the
                            // driver path.
                            if (!zero)
                            {
                                continue;
                            }
                            // readV stays null for any name without a case below. wow starts true,
                            // and only chip_sw clears it before calling ReturnFromRegistry.
                            string readV = null;
                            bool wow = true;
                            switch (xe.Name.ToString())
                            {
                                case "dts":
                                    // dts and dolbyFunc both read their installed version through
                                    // UwpV, with thisVer passed in.
                                    UwpV(thisVer, out readV);
                                    break;
                                case "gccv2":
                                    ItselfV(out readV);
                                    break;
                                case "ucNb":
                                    ucNbV(out readV);
                                    break;
                                case "dragon":
                                    DragonV(out readV);
                                    break;
                                case "xca":
                                    XcaV(out readV);
                                    break;
                                case "dolbyFunc":
                                    UwpV(thisVer, out readV);
                                    break;
                                case "boostDB":
                                    BoostDb(ref readV);
                                    break;
                                case "diffusion":
                                    // diffusion, chip_sw and Sd_Web share ReturnFromRegistry.
                                    // thisVer and wow are passed by ref, so the call may change
                                    // them, and chip_sw differs from the other two only in passing
                                    // wow as false.
                                    ReturnFromRegistry(ref wow, ref thisVer, out readV);
                                    break;
                                case "SdModel":
                                    SdModelV(out readV);
                                    break;
                                case "chip_sw":
                                    wow = false;
                                    ReturnFromRegistry(ref wow, ref thisVer, out readV);
                                    break;
                                case "Sd_Web":
                                    ReturnFromRegistry(ref wow, ref thisVer, out readV);
                                    break;
                                default:
                                    break;
                            }
                            // This four-argument comparison takes the read version first, then the
                            // XML build, then the show and zero flags.
                            if (Common(readV, build, show, zero))
                            {
                                w1.src_link = link;
                                int FileName = w1.src_link.LastIndexOf("/");
                                w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                                w1.msg = ms;
                                w1.u_item = xe.Name.ToString();
                                iftrue();
                                return;
                            }
                        }
                    }
                    else if (xe.Name == "audio")
                    {
                        // audio finds its UpdateGroup entry the same way as the driver path but
                        // decides through Common1.
                        if (Common(xe.Name.ToString(), out var _name, out var ver, out var dl, out var msg, out var uBIOS, out var uEC, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            if (!uEC)
                            {
                                continue;
                            }
                            UpdateObject up;
                            if (_ven != null && _dev != null)
                            {
                                up = UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                            }
                            else
                            {
                                up = UpdateGroup.ToList().Find(f => f.Name.Contains(_name));
                            }
                            if (up != null)
                            {
                                // Common1 receives up.Drv and ver as Common does, plus the
                                // reader's _name and the matched entry's Name.
                                if (Common1(up.Drv, ver, _name, up.Name, uBIOS, uEC))
                                {
                                    w1.src_link = dl;
                                    int FileName = w1.src_link.LastIndexOf("/");
                                    w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                                    w1.msg = msg;
                                    w1.u_item = xe.Name.ToString();
                                    iftrue();
                                    return;
                                }
                            }
                        }
                    }
                    else if (xe.Name == "irst")
                    {
                        // irst takes its values from Irst and reads its installed version through
                        // IrstV, which is given the reader's name and drv together with Raid.
                        if (Irst(out var __name, out var ver, out var drv, out var _transMod, out var dl, out var msg, out var uBIOS, out var uEC, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            if (!uEC)
                            {
                                continue;
                            }
                            string readV;
                            // readV from IrstV is then compared against ver, not against drv.
                            IrstV(__name, drv, Raid, out readV);
                            if (Common(readV, ver, uBIOS, uEC))
                            {
                                w1.src_link = dl;
                                int FileName = w1.src_link.LastIndexOf("/");
                                w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                                w1.msg = msg;
                                w1.u_item = xe.Name.ToString();
                                iftrue();
                                return;
                            }
                        }
                    }
                    else if (xe.Name == "igpu")
                    {
                        if (Igpu(out var _name, out var ver, out var dl, out var msg, out var uBIOS, out var uEC, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            if (!uEC)
                            {
                                continue;
                            }
                            UpdateObject up;
                            if (_ven != null && _dev != null)
                            {
                                up = UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                            }
                            else
                            {
                                up = UpdateGroup.ToList().Find(f => f.Name.Contains(_name));
                            }
                            if (up != null)
                            {
                                if (Common(up.Drv, ver, uBIOS, uEC))
                                {
                                    w1.src_link = dl;
                                    int FileName = w1.src_link.LastIndexOf("/");
                                    w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                                    w1.msg = msg;
                                    w1.u_item = xe.Name.ToString();
                                    iftrue();
                                    return;
                                }
                            }
                        }
                    }
                    else if (xe.Name == "ngpu")
                    {
                        // ngpu compares the matched entry's Drv with drv rather than with ver.
                        if (Ngpu(out var ver, out var hid, out var drv, out var dl, out var msg, out var uBIOS, out var uEC, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            if (!uEC)
                            {
                                continue;
                            }
                            UpdateObject up;
                            if (_ven != null && _dev != null)
                            {
                                up = UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                            }
                            else
                            {
                                // Without reader IDs, the device part is built from hid (hid
                                // "1234" gives "DEV_1234"), and the literal VEN_10DE must also
                                // appear in HWid.
                                up = UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains($"DEV_{hid}"));
                            }
                            if (up != null)
                            {
                                if (Common(up.Drv, drv, uBIOS, uEC))
                                {
                                    w1.src_link = dl;
                                    int FileName = w1.src_link.LastIndexOf("/");
                                    w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                                    w1.msg = msg;
                                    w1.u_item = xe.Name.ToString();
                                    iftrue();
                                    return;
                                }
                            }
                        }
                    }
                    else if (xe.Name == "iwifi" || xe.Name == "ibt" || xe.Name == "qwifi" || xe.Name == "qbt")
                    {
                        // The wifi and bluetooth names share ComboCard. Unlike the other driver
                        // branches, a missing entry is skipped with an explicit continue.
                        if (ComboCard(xe.Name.ToString(), out var _name, out var ver, out var dl, out var msg, out var uBIOS, out var uEC, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            if (!uEC)
                            {
                                continue;
                            }
                            UpdateObject up;
                            if (_ven != null && _dev != null)
                            {
                                up = UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                            }
                            else
                            {
                                up = UpdateGroup.ToList().Find(f => f.Name.Contains(_name));
                            }
                            if (up == null)
                            {
                                continue;
                            }
                            else
                            {
                                if (Common(up.Drv, ver, uBIOS, uEC))
                                {
                                    w1.src_link = dl;
                                    int FileName = w1.src_link.LastIndexOf("/");
                                    w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                                    w1.msg = msg;
                                    w1.u_item = xe.Name.ToString();
                                    iftrue();
                                    return;
                                }
                            }
                        }
                    }
                    else if (xe.Name == "cder")
                    {
                        // cder passes ver and _transMod into CreaderV to read the installed value.
                        if (Creader(out var ver, out var drv, out var _transMod, out var ad4, out var dl, out var msg, out var uBIOS, out var uEC, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            if (!uEC)
                            {
                                continue;
                            }
                            // The value read by CreaderV is compared against drv, so ver only
                            // feeds the reader here.
                            CreaderV(ver, _transMod, out var readV);
                            if (Common(readV, drv, uBIOS, uEC))
                            {
                                w1.src_link = dl;
                                int FileName = w1.src_link.LastIndexOf("/");
                                w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                                w1.msg = msg;
                                w1.u_item = xe.Name.ToString();
                                iftrue();
                                return;
                            }
                        }
                    }
                    else if (xe.Name == "fw")
                    {
                        // fw reads the BIOS values through BiosV (two outputs) and the EC value
                        // through EcV.
                        if (FW(out var bios, out var ec, out var kNative, out var dl, out var msg, out var uBIOS, out var uEC, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            if (!uEC)
                            {
                                continue;
                            }
                            // Fw receives the values interleaved, in this order: readV, bios,
                            // readV1, ec, readV2, kNative.
                            BiosV(out var readV, out var readV1);
                            EcV(out var readV2);
                            if (Fw(readV, bios, readV1, ec, readV2, kNative, uBIOS, uEC))
                            {
                                w1.src_link = dl;
                                int FileName = w1.src_link.LastIndexOf("/");
                                w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                                w1.msg = msg;
                                w1.u_item = xe.Name.ToString();
                                iftrue();
                                return;
                            }
                        }
                    }
                    else if (xe.Name == "kbfw")
                    {
                        // kbfw runs its check only when uEC is true. The try with an empty catch
                        // turns any failure while reading into a silent skip of this element; this
                        // covers a null up when no HWid matches, and a null version from the
                        // controller.
                        if (Kbfw(out var ver, out var dl, out var msg, out var uBIOS, out var uEC, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            if (uEC)
                            {
                                string readV = null;
                                try
                                {
                                    if (_ven != null && _dev != null)
                                    {
                                        var up = UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                        // FwHwidRev derives the installed version from the matched
                                        // entry's HWid.
                                        readV = FwHwidRev(up.HWid);
                                    }
                                    else
                                    {
                                        // InitKeyboard is called right before each version query
                                        // on this path.
                                        FusionController.InitKeyboard();
                                        readV = FusionController.GetFusionVersion();
                                        // Normalizes the value to five characters by trimming from
                                        // the front. A 6-character value drops its first character
                                        // and a 7-character value its first two, so "ab12345"
                                        // becomes "12345"; any other length is compared unchanged.
                                        if (readV.Length != 5)
                                        {
                                            if (readV.Length == 6)
                                            {
                                                readV = readV.Substring(1, readV.Length - 1);
                                            }
                                            else if (readV.Length == 7)
                                            {
                                                readV = readV.Substring(2, readV.Length - 2);
                                            }
                                        }
                                    }

                                    // Read value first, XML ver second, as in the other Common
                                    // calls.
                                    if (Common(readV, ver, uBIOS, uEC))
                                    {
                                        w1.src_link = dl;
                                        int FileName = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                                        w1.msg = msg;
                                        w1.u_item = xe.Name.ToString();
                                        iftrue();
                                        return;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (xe.Name == "lbfw")
                    {
                        // lbfw follows the same flow as kbfw, including the empty catch.
                        if (Lbfw(out var ver, out var dl, out var msg, out var uBIOS, out var uEC, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            if (uEC)
                            {
                                string readV = null;
                                try
                                {
                                    if (_ven != null && _dev != null)
                                    {
                                        var up = UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                        readV = FwHwidRev(up.HWid);
                                    }
                                    else
                                    {
                                        FusionController.InitKeyboard();
                                        // Same five-character trimming as kbfw, applied to
                                        // GetLightBarVersion's result.
                                        readV = FusionController.GetLightBarVersion();
                                        if (readV.Length != 5)
                                        {
                                            if (readV.Length == 6)
                                            {
                                                readV = readV.Substring(1, readV.Length - 1);
                                            }
                                            else if (readV.Length == 7)
                                            {
                                                readV = readV.Substring(2, readV.Length - 2);
                                            }
                                        }
                                    }

                                    if (Common(readV, ver, uBIOS, uEC))
                                    {
                                        w1.src_link = dl;
                                        int FileName = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                                        w1.msg = msg;
                                        w1.u_item = xe.Name.ToString();
                                        iftrue();
                                        return;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (xe.Name == "camfw")
                    {
                        // camfw matches its entry like the driver path.
                        if (Common(xe.Name.ToString(), out var _name, out var ver, out var dl, out var msg, out var uBIOS, out var uEC, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            if (!uEC)
                            {
                                continue;
                            }
                            UpdateObject up;
                            if (_ven != null && _dev != null)
                            {
                                up = UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                            }
                            else
                            {
                                up = UpdateGroup.ToList().Find(f => f.Name.Contains(_name));
                            }
                            if (up != null)
                            {
                                // camfw compares HwidRev of the entry's HWid rather than the
                                // entry's Drv.
                                if (Common(HwidRev(up.HWid), ver, uBIOS, uEC))
                                {
                                    w1.src_link = dl;
                                    int FileName = w1.src_link.LastIndexOf("/");
                                    w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                                    w1.msg = msg;
                                    w1.u_item = xe.Name.ToString();
                                    iftrue();
                                    return;
                                }
                            }
                        }
                    }
                    else if (xe.Name == "xpan")
                    {
                        if (Common(xe.Name.ToString(), out nouse2, out nouse2, out var dl, out var msg, out var uBIOS, out var uEC, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            if (!uEC)
                            {
                                continue;
                            }
                            string readV = null;
                            if (XriteGen2)
                            {
                                // XriteGen2 decides which of the two readers supplies readV; the
                                // first output of either is discarded.
                                XrtieGen2Profiles(out _, out readV);
                            }
                            else
                            {
                                XpanV(out _, out readV);
                            }
                            if (readV == "1.0.0.0")
                            {
                                continue;
                            }
                            w1.src_link = dl;
                            int FileName = w1.src_link.LastIndexOf("/");
                            w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                            w1.msg = msg;
                            w1.u_item = xe.Name.ToString();
                            iftrue();
                            return;
                        }
                    }
                    else if (xe.Name == "wimfile")
                    {
                        // wimfile only needs ver from the reader; the other unneeded slots go to
                        // nouse2.
                        if (Common(xe.Name.ToString(), out nouse2, out var ver, out var dl, out var msg, out var uBIOS, out var uEC, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            if (!uEC)
                            {
                                continue;
                            }
                            // wimfile and the pdfw names compare through DateCode instead of
                            // Common.
                            WimfileV(out var readV);
                            if (DateCode(readV, ver, uBIOS, uEC))
                            {
                                w1.src_link = dl;
                                int FileName = w1.src_link.LastIndexOf("/");
                                w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                                w1.msg = msg;
                                w1.u_item = xe.Name.ToString();
                                iftrue();
                                return;
                            }
                        }
                    }
                    else if (xe.Name == "pdfw1" || xe.Name == "pdfw2")
                    {
                        if (Common(xe.Name.ToString(), out nouse2, out var ver, out var dl, out var msg, out var uBIOS, out var uEC, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            if (!uEC)
                            {
                                continue;
                            }
                            // The last character of the element name, "1" or "2", is passed to
                            // PdFwV as its selector.
                            PdFwV(xe.Name.ToString().Substring(xe.Name.ToString().Length - 1,1), out var readV);
                            if (DateCode(readV, ver, uBIOS, uEC))
                            {
                                w1.src_link = dl;
                                int FileName = w1.src_link.LastIndexOf("/");
                                w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                                w1.msg = msg;
                                w1.u_item = xe.Name.ToString();
                                iftrue();
                                return;
                            }
                        }
                    }
                    else if (xe.Name == "bios" || xe.Name == "ec")
                    {
                        // bios and ec share the BiosEc reader, and a false uEC skips both.
                        if (BiosEc(xe.Name.ToString(), out var ver, out var drv, out var dl, out var msg, out var uBIOS, out var uEC, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            if (uEC)
                            {
                                if (xe.Name == "bios")
                                {
                                    // Only the first BiosV output is used here; fw uses both
                                    // outputs.
                                    BiosV(out var readV, out _);
                                    // The comparison takes the element name, then the XML drv,
                                    // then the read value, which is the reverse of the value order
                                    // in the Common calls.
                                    if (BiosEc(xe.Name.ToString(), drv, readV, uBIOS, uEC))
                                    {
                                        w1.src_link = dl;
                                        int FileName = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                                        w1.msg = msg;
                                        w1.u_item = xe.Name.ToString();
                                        iftrue();
                                        return;
                                    }
                                }
                                else if (xe.Name == "ec")
                                {
                                    // ec reads its installed value through EcV, as fw does.
                                    EcV(out var readV);
                                    if (BiosEc(xe.Name.ToString(), drv, readV, uBIOS, uEC))
                                    {
                                        w1.src_link = dl;
                                        int FileName = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(FileName + 1);
                                        w1.msg = msg;
                                        w1.u_item = xe.Name.ToString();
                                        iftrue();
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                Environment.Exit(System.Environment.ExitCode);
            }
        }
        /// <summary>
        /// Runs every second after iftrue. Ticks 1 to 31 raise formClose_count from 0 to 31; the
        /// 32nd tick finds it above 30, stops the timer and exits. That is about 32 seconds after
        /// the offer appears, unless btn_ok stopped the timer first.
        /// </summary>
        private void formClose_Tick(object sender, System.EventArgs e)
        {
            if (formClose_count <= 30)
            {
                this.formClose_count++;
            }
            else
            {
                formClose.Stop();
                Environment.Exit(System.Environment.ExitCode);
            }
        }
        /// <summary>
        /// Runs when w0 loads. It adds the tool-window extended style, then rescales and docks this
        /// window and w1 before raising w0's opacity.
        /// </summary>
        private void w0_Loaded(object sender, RoutedEventArgs e)
        {
            //去除視窗在工作管理員的顯示
            WindowInteropHelper wndHelper = new WindowInteropHelper(this);
            // Reads the current extended style so that the OR below keeps every existing bit and
            // only adds WS_EX_TOOLWINDOW.
            int exStyle = (int)GetWindowLong(wndHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE);

            exStyle |= (int)ExtendedWindowStyles.WS_EX_TOOLWINDOW;
            SetWindowLong(wndHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE, (IntPtr)exStyle);

            PresentationSource ps = PresentationSource.FromVisual(System.Windows.Application.Current.Windows[1]);
            double dpiw = ps.CompositionTarget.TransformToDevice.M11;
            double dpih = ps.CompositionTarget.TransformToDevice.M22;
            // Sizes are treated as laid out for a 3840 by 2160 work area and scaled by the real
            // work area. A layout 600 units wide on a 1920-wide work area becomes 600 * 1920 /
            // 3840 = 300. Width and height scale separately, so the shape follows the screen's
            // proportions.
            double w = System.Windows.SystemParameters.WorkArea.Width;
            double h = System.Windows.SystemParameters.WorkArea.Height;
            w0.Width = w0.Width * w / 3840;
            w0.Height = w0.Height * h / 2160;
            temp.Width = temp.Width * w / 3840;
            temp.Height = temp.Height * h / 2160;
            // Docks the window at the bottom-right of the work area by subtracting the scaled size
            // from the work area's width and height.
            w0.Left = System.Windows.SystemParameters.WorkArea.Width - w0.Width;
            w0.Top = System.Windows.SystemParameters.WorkArea.Height - w0.Height;
            // w1 is scaled and placed the same way now, before btn_ok shows it.
            w1.Width = w1.Width * w / 3840;
            w1.Height = w1.Height * h / 2160;
            w1.temp.Width = w1.temp.Width * w / 3840;
            w1.temp.Height = w1.temp.Height * h / 2160;
            w1.Left = System.Windows.SystemParameters.WorkArea.Width - w1.Width;
            w1.Top = System.Windows.SystemParameters.WorkArea.Height - w1.Height;
            // Opacity is raised only after sizing and placement are done.
            w0.Opacity = 100;
        }
        /// <summary>
        /// Called by fromDB for the picked item. It makes sure the goal folder exists, sets w0 to
        /// Visible, which the constructor checks afterwards, and starts the countdown.
        /// </summary>
        private void iftrue()
        {
            // CreateDirectory would also succeed on an existing folder; the check only skips that
            // call.
            if (!Directory.Exists(goal))
                Directory.CreateDirectory(goal);
            w0.Visibility = Visibility.Visible;
            formClose.Start();
        }
        /// <summary>
        /// Stores the checkbox state as the DWORD GNSE, 1 when checked and 0 otherwise, which
        /// UiModify reads back on the next start. OpenSubKey does not create the key. When the key
        /// is missing, t is null and the exception from SetValue is swallowed by the empty catch,
        /// so nothing is stored.
        /// </summary>
        private void cb1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int value;
                if (cb1.IsChecked == true)
                {
                    value = 1;
                }
                else
                {
                    value = 0;
                }
                var t = Registry.CurrentUser.OpenSubKey("Software\\GCC", true);
                t.SetValue("GNSE", value, RegistryValueKind.DWord);
                t.Close();
            }
            catch { }
        }
    }
}
