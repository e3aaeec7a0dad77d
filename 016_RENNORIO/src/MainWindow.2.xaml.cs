/*
 * Checks at startup whether an update applies to this machine and, if it does, shows a corner
 * notice offering it; in every other case the process exits. The constructor first checks platform
 * values from Component and sets the UI language. fromDB then walks the item elements of
 * Component.doc in order. For each item it asks Component for the settings, reads what is
 * installed through Detect and lets a Compare method decide. The first item that qualifies copies
 * its link, target path, message and name into w1 and calls iftrue, which makes w0 visible and
 * starts formClose; the constructor reads that visibility to decide whether to keep running. After
 * that, btn_ok hands off to w1, btn_close exits, or formClose exits after roughly 32 one-second
 * ticks, while cb1 mirrors a per-user registry value read in UiModify and written in cb1_Click.
 */
using CoreFrame;
using KeyboardDomainLogic;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;
using System.Diagnostics;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Net;
using System.ComponentModel;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Security.Cryptography;
using Component = CoreFrame.Component;

namespace RENNORIO
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Order matters here. The field initializers for w1, goal and sid have already run. The
        /// process-wide settings are applied before InitializeComponent builds the XAML, and the
        /// update scan runs only after the guard passes. Every path that finds nothing to offer
        /// ends in Environment.Exit instead of returning, so a constructed window either shows a
        /// notice or the process is gone.
        /// </summary>
        public MainWindow()
        {
            // Component.Folder receives goal, the same prefix that is later joined to the file
            // name of the winning download.
            Component.trigger = 1;
            Component.Folder = goal;
            // Forces software rendering for every WPF window in the process, set here before
            // InitializeComponent creates any visuals.
            RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
            // Sets the default policy for every WebRequest made afterwards in this process to
            // neither read from nor store in the cache, so such requests go to the server and not
            // to a local copy.
            WebRequest.DefaultCachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
            // Runs ahead of the guard below, which reads Component.Address, Component.Name and
            // Component.OsVer.
            Component.CommonInfo(false);

            InitializeComponent();

            // Startup guard: both Component values must be non-null and OsVer must be at least
            // 22000. Otherwise the else branch exits at once without scanning; for example, an
            // OsVer of 19045 fails and the process ends.
            if (Component.Address != null && Component.Name != null && Component.OsVer >= 22000)
            {
                // The countdown is configured and wired before fromDB because fromDB may call
                // iftrue, which starts this timer. With the handler already attached, each
                // one-second tick is counted from the first.
                formClose.Interval = TimeSpan.FromSeconds(1);
                formClose.Tick += new EventHandler(formClose_Tick);
                // language must come before fromDB: it sets Component.Lang and fills in the texts
                // of both this window and w1.
                language();
                // fromDB either finds an applicable update and makes w0 visible through iftrue, or
                // leaves w0 hidden; when Component.MasterTrigger fails, fromDB exits the process
                // itself.
                fromDB();
                // When GetModel returns null, the title keeps its XAML text and w1.M_name is left
                // unset.
                string model = ModelProcess.GetModel();
                if (model != null)
                {
                    w1.M_name = model;
                    // The title switch looks only at the final space-separated token. For example,
                    // "Aa Bb 15H" splits into three tokens; the last is "15H", whose last
                    // character is H, so appTitle becomes GiMATE. A single-token model never
                    // changes the title, because Length must be greater than 1.
                    string[] split_msg = model.Split(' ');
                    if (split_msg.Length > 1)
                    {
                        string split_msg_end = split_msg[split_msg.Length - 1];
                        if (split_msg_end.Substring(split_msg_end.Length - 1, 1) == "H")
                            appTitle.Text = "GiMATE";
                    }
                }
                // Only iftrue makes w0 visible, so a hidden w0 here means no item qualified. The
                // process exits instead of leaving an invisible window running.
                if (w0.Visibility != Visibility.Visible)
                    Environment.Exit(Environment.ExitCode);
            }
            else
                Environment.Exit(Environment.ExitCode);
        }
        /// <summary>
        /// w1 is created together with this window so that language, fromDB and w0_Loaded can set
        /// its texts, download fields and size before it is shown; ButtonClick shows it.
        /// </summary>
        private Window1 w1 = new Window1();
        /// <summary>
        /// Countdown that ends the process if the notice is left unanswered. iftrue starts it, and
        /// ButtonClick stops it before handing off to w1.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer formClose = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Counts ticks since formClose started. It is never reset, so it counts from zero only on
        /// the first start.
        /// </summary>
        private int formClose_count = 0;
        private string goal = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\update\\";
        /// <summary>
        /// Used as the first subkey under HKEY_USERS when opening the GCC key; read once at
        /// construction and reused by both UiModify and cb1_Click.
        /// </summary>
        private string sid = Detect.GetSid();
        /// <summary>
        /// Only the setter is split into two entry points; the getter calls GetWindowLong directly,
        /// and w0_Loaded uses it just to read the extended style word.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);
        /// <summary>
        /// The setter is imported twice because SetWindowLongPtr is exported only by 64-bit user32
        /// while SetWindowLong exists in both; the wrapper below picks one by pointer size.
        /// SetLastError = true lets Marshal.GetLastWin32Error report the error from the call.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        static extern IntPtr IntSetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
        [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        static extern int IntSetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Declares only the one extended style used here; [Flags] allows it to be OR-ed into an
        /// existing style word.
        /// </summary>
        [Flags]
        public enum ExtendedWindowStyles
        {
            WS_EX_TOOLWINDOW = 0x00000080,
        }

        /// <summary>
        /// Index passed to GetWindowLong and SetWindowLong to select the extended window style
        /// word.
        /// </summary>
        public enum GetWindowLongFields
        {
            GWL_EXSTYLE = (-20),
        }

        /// <summary>
        /// Imported so the wrapper can clear the thread's last-error value before the call.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern void SetLastError(int dwErrorCode);
        /// <summary>
        /// Sets a window value at either pointer size and returns the previous value. A zero result
        /// is ambiguous, because the previous value may really have been zero. So the last error is
        /// cleared first, and a Win32Exception is thrown only when the result is zero and the error
        /// is non-zero.
        /// </summary>
        public static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            int error = 0;
            IntPtr result = IntPtr.Zero;
            // Without this reset, an error left over from an earlier call could turn a legitimate
            // zero result into an exception.
            SetLastError(0);
            // IntPtr.Size is 4 in a 32-bit process. There the value is narrowed to int and sent
            // through SetWindowLong, and the int result is widened back to IntPtr.
            if (IntPtr.Size == 4)
            {
                int tempResult = IntSetWindowLong(hWnd, nIndex, IntPtrToInt32(dwNewLong));
                error = Marshal.GetLastWin32Error();
                result = new IntPtr(tempResult);
            }
            else
            {
                // In a 64-bit process the full pointer-sized value goes through SetWindowLongPtr
                // unchanged.
                result = IntSetWindowLongPtr(hWnd, nIndex, dwNewLong);
                error = Marshal.GetLastWin32Error();
            }
            if ((result == IntPtr.Zero) && (error != 0))
                throw new Win32Exception(error);
            return result;
        }

        /// <summary>
        /// Narrows an IntPtr to its low 32 bits without overflow checking. For example,
        /// 0x1_0000_0080 becomes 0x80; values already in int range, negatives included, pass
        /// through unchanged.
        /// </summary>
        private static int IntPtrToInt32(IntPtr intPtr)
        {
            return unchecked((int)intPtr.ToInt64());
        }
        /// <summary>
        /// Language code chosen by language from the UI culture: one of "0" to "8", with "2" as the
        /// fallback. UiModify and w1.UiModify choose their texts by it.
        /// </summary>
        string Lang;
        bool nouse1;
        string nouse2;
        /// <summary>
        /// Matches the exact culture name, so the region matters. zh-TW maps to "0", but zh-HK or
        /// fr-CA fall through to "2", as does any culture not listed. The chosen code goes to
        /// Component.Lang and to the text setup of both windows.
        /// </summary>
        private void language()
        {
            // CurrentUICulture, not CurrentCulture, decides the code, so the display language
            // setting counts rather than the formatting locale.
            string cc = System.Globalization.CultureInfo.CurrentUICulture.Name;
            if (cc.Equals("zh-TW"))
                Lang = "0";
            else if (cc.Equals("zh-CN"))
                Lang = "1";
            else if (cc.Equals("ja-JP"))
                Lang = "3";
            else if (cc.Equals("ru-RU"))
                Lang = "4";
            else if (cc.Equals("fr-FR"))
                Lang = "5";
            else if (cc.Equals("de-DE"))
                Lang = "6";
            else if (cc.Equals("ko-KR"))
                Lang = "7";
            else if (cc.Equals("es-ES"))
                Lang = "8";
            else
                Lang = "2";
            Component.Lang = Lang;
            w1.UiModify(Lang);
            UiModify();
        }
        /// <summary>
        /// Sets this window's three texts for the current Lang code, then loads cb1 from the
        /// registry. Both parts sit inside one try, so a failure in either leaves the remaining
        /// controls at their XAML defaults without stopping startup.
        /// </summary>
        private void UiModify()
        {
            try
            {
                // Codes not named in any branch, including the "2" fallback, take the final else
                // branch.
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

                // Opens the per-user key for writing. A missing key yields null and leaves cb1 as
                // it is.
                RegistryKey reg = Registry.Users.OpenSubKey(sid + "\\Software\\GCC", true);
                if (reg != null)
                {
                    // Convert.ToInt32 turns a missing value (null) into 0, so an absent GNSE reads
                    // as unchecked, and any non-zero value checks the box. A value that can't be
                    // converted throws, and the catch swallows it.
                    int value = Convert.ToInt32(reg.GetValue("GNSE"));
                    cb1.IsChecked = (value == 0) ? false : true;
                    reg.Close();
                }
            }
            catch { }
        }
        /// <summary>
        /// Shared click handler that dispatches on the button's XAML name: btn_close ends the
        /// process, btn_ok hands off to w1, and any other sender does nothing.
        /// </summary>
        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            switch (button.Name)
            {
                case "btn_close":
                    Environment.Exit(Environment.ExitCode);
                    return;
                case "btn_ok":
                    break;
                default:
                    return;
            }
            // w0 is hidden and made fully transparent before w1 is shown, so it is no longer drawn
            // when w1 appears.
            w0.Visibility = Visibility.Hidden;
            w0.Opacity = 0;
            // Stopping the countdown first matters: left running, formClose_Tick would call
            // Environment.Exit while w1 is open.
            formClose.Stop();
            // w1 already holds the link, target path, message and item name set by fromDB, along
            // with the size and position set in w0_Loaded.
            w1.Show();
            Close();
        }

        /// <summary>
        /// Scans the manifest for the first item that needs updating. Each child of the root driver
        /// element in Component.doc is routed by its element name to a branch. Each branch asks
        /// Component for that item's settings, reads what is installed through Detect and lets a
        /// Compare method decide. Items whose Component call returns false, or whose isrun is
        /// false, are skipped; exceptions thrown inside a branch's try are swallowed and the scan
        /// moves on. The first positive decision fills w1, calls iftrue and leaves the loop, so
        /// manifest order sets priority.
        /// </summary>
        private void fromDB()
        {
            // Items handled by the generic device path. Each is found in Detect.UpdateGroup by
            // vendor and device strings or by name, and its driver version is judged by
            // Compare.Common.
            var list = new string[28] { "chipset", "mei", "intelipf", "intelhid", "sio", "isst", "lan", "tpad", "tbolt", "fprint", "Creader", "intelpmt", "inteldtt", "intelgna", "intelnpu", "aGpio", "aI2c", "aInterface", "aMpep", "aPmf", "aPpm", "aPsp", "aSfh", "aUmdf", "aDrtm", "aGpu", "aNpu", "intelppm" };
            // Items whose installed value comes from a per-item Detect call rather than a device
            // lookup; the switch below picks the call.
            var list2 = new string[11] { "dts", "gccv2", "ucNb", "dragon", "xca", "dolbyFunc", "boostDB", "diffusion", "SdModel", "chip_sw", "Sd_Web" };
            // Runs before the scan; the device branches that follow all search Detect.UpdateGroup.
            Detect.GatherSystemInfo();
            // When MasterTrigger fails, the process exits instead of scanning.
            if (Component.MasterTrigger())
            {
                // XPathSelectElements("/driver") matches the root only when it is named driver,
                // and its children are visited in document order. A manifest with any other root
                // yields no items, and the constructor then exits because w0 stays hidden.
                foreach (var item in Component.doc.XPathSelectElements("/driver").Elements())
                {
                    // Name lookups are case-sensitive. An element spelled differently from the
                    // arrays falls through to the later name checks and, if it matches none of
                    // them, is ignored.
                    if (list.Contains(item.Name.ToString()))
                    {
                        // This Component.Common call sits outside the try, so an exception from it
                        // is not caught by the branch. It fills _name, savapath, src_link, msg,
                        // forcedskip and isrun, plus _ven and _dev, which may be null.
                        if (Component.Common(item.Name.ToString(), out var _name, out var savapath, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            // isrun is the per-item switch; when it is false the item is skipped
                            // without any detection.
                            if (isrun)
                            {
                                try
                                {
                                    UpdateObject UpdateObj = null;
                                    // With both vendor and device strings, the match is by
                                    // substrings of the hardware ID; if either is missing, the
                                    // match falls back to a substring of the device name.
                                    // List.Find returns the first match or null.
                                    if (_ven != null && _dev != null)
                                    {
                                        // These two items also require "PCI" in the hardware ID,
                                        // which rules out any entry whose ID lacks that text even
                                        // if vendor and device match.
                                        if (item.Name.ToString() == "intelnpu" || item.Name.ToString() == "aNpu")
                                        {
                                            UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev) && f.HWid.Contains("PCI"));
                                        }
                                        else
                                        {
                                            UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                        }
                                    }
                                    else
                                    {
                                        // The lookup takes the first device whose Name contains
                                        // _name.
                                        UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.Name.Contains(_name));
                                    }
                                    // UpdateObj is checked first so Compare.Common never sees a
                                    // missing device. The item qualifies only when Compare.Common
                                    // returns true for the installed driver version, the
                                    // configured savapath and the two flags.
                                    if (UpdateObj != null && Compare.Common(UpdateObj.Drv, savapath, forcedskip, isrun))
                                    {
                                        // These four w1 fields carry the winning item over to w1;
                                        // every branch fills them the same way.
                                        w1.src_link = src_link;
                                        // The local file name is everything after the last slash
                                        // of the link, placed under goal. For example, a link
                                        // ending in "/files/pkg.exe" gives goal + "pkg.exe". A
                                        // link with no slash gives LastIndexOf -1, so Substring(0)
                                        // keeps the whole link. The local savapath variable is
                                        // separate and is not what w1 receives.
                                        int pFrom = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                        w1.msg = msg;
                                        w1.u_item = item.Name.ToString();
                                        // iftrue makes w0 visible and starts the countdown; the
                                        // constructor later reads that visibility as the sign that
                                        // an update was found.
                                        iftrue();
                                        // break leaves the foreach, not just this branch, so only
                                        // the first qualifying item in manifest order is offered.
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (list2.Contains(item.Name.ToString()))
                    {
                        // The same Component.Common call, but no vendor or device values are kept,
                        // because these items are not looked up by hardware ID.
                        if (Component.Common(item.Name.ToString(), out var _name, out var savapath, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            if (isrun)
                            {
                                try
                                {
                                    // package stays null if no case matches the item name, and it
                                    // is passed to Compare.Common either way.
                                    string package = null;
                                    // uwp is passed by ref only in the registry-based cases.
                                    // chip_sw clears it first, while diffusion and Sd_Web keep it
                                    // true. _name is also passed by ref there, so the call can
                                    // change it.
                                    bool uwp = true;
                                    switch (item.Name.ToString())
                                    {
                                        case "dts":
                                            // Both this case and dolbyFunc read the installed
                                            // value through Detect.UwpV using the configured
                                            // _name.
                                            Detect.UwpV(_name, out package);
                                            break;
                                        case "gccv2":
                                            Detect.ItselfV(out package);
                                            break;
                                        case "ucNb":
                                            Detect.ucNbV(out package);
                                            break;
                                        case "dragon":
                                            Detect.DragonV(out package);
                                            break;
                                        case "xca":
                                            Detect.XcaV(out package);
                                            break;
                                        case "dolbyFunc":
                                            Detect.UwpV(_name, out package);
                                            break;
                                        case "boostDB":
                                            Detect.BoostDb(out package, out nouse1);
                                            break;
                                        case "diffusion":
                                            Detect.ReturnFromRegistry(ref uwp, ref _name, out package);
                                            break;
                                        case "SdModel":
                                            Detect.SdModelV(out package);
                                            break;
                                        case "chip_sw":
                                            uwp = false;
                                            Detect.ReturnFromRegistry(ref uwp, ref _name, out package);
                                            break;
                                        case "Sd_Web":
                                            Detect.ReturnFromRegistry(ref uwp, ref _name, out package);
                                            break;
                                        default:
                                            break;
                                    }
                                    // Unlike the device branches, there is no null check: the
                                    // detected package value goes straight to Compare.Common.
                                    if (Compare.Common(package, savapath, forcedskip, isrun))
                                    {
                                        w1.src_link = src_link;
                                        int pFrom = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                        w1.msg = msg;
                                        w1.u_item = item.Name.ToString();
                                        iftrue();
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (item.Name == "audio")
                    {
                        // A separate branch with the same settings call and device lookup as the
                        // generic list, but a different comparison.
                        if (Component.Common(item.Name.ToString(), out var _name, out var savapath, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            if (isrun)
                            {
                                try
                                {
                                    UpdateObject UpdateObj = null;
                                    if (_ven != null && _dev != null)
                                    {
                                        UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                    }
                                    else
                                    {
                                        UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.Name.Contains(_name));
                                    }
                                    // Compare.Common1 also receives the configured _name and the
                                    // matched device's Name, so the decision can depend on which
                                    // device was found, not only on its version.
                                    if (UpdateObj != null && Compare.Common1(UpdateObj.Drv, savapath, _name, UpdateObj.Name, forcedskip, isrun))
                                    {
                                        w1.src_link = src_link;
                                        int pFrom = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                        w1.msg = msg;
                                        w1.u_item = item.Name.ToString();
                                        iftrue();
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (item.Name == "irst")
                    {
                        // Component.Irst supplies gname, model and oem alongside the usual fields;
                        // only gname and model feed detection here.
                        if (Component.Irst(out var gname, out var savapath, out var model, out var oem, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            if (isrun)
                            {
                                try
                                {
                                    // The installed version comes from Detect.IrstV using gname,
                                    // model and Component.Raid, and it is compared without any
                                    // device lookup.
                                    Detect.IrstV(gname, model, Component.Raid, out var version_D);
                                    if (Compare.Common(version_D, savapath, forcedskip, isrun))
                                    {
                                        w1.src_link = src_link;
                                        int pFrom = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                        w1.msg = msg;
                                        w1.u_item = item.Name.ToString();
                                        iftrue();
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (item.Name == "igpu")
                    {
                        // Settings come from Component.Igpu; matching and comparison follow the
                        // generic device path.
                        if (Component.Igpu(out var _name, out var savapath, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            if (isrun)
                            {
                                try
                                {
                                    UpdateObject UpdateObj = null;
                                    if (_ven != null && _dev != null)
                                    {
                                        UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                    }
                                    else
                                    {
                                        UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.Name.Contains(_name));
                                    }
                                    if (UpdateObj != null && Compare.Common(UpdateObj.Drv, savapath, forcedskip, isrun))
                                    {
                                        w1.src_link = src_link;
                                        int pFrom = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                        w1.msg = msg;
                                        w1.u_item = item.Name.ToString();
                                        iftrue();
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (item.Name == "ngpu")
                    {
                        // Component.Ngpu also returns hwid, which is used only when the vendor or
                        // device string is missing.
                        if (Component.Ngpu(out var _name, out var hwid, out var savapath, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            if (isrun)
                            {
                                try
                                {
                                    UpdateObject UpdateObj = null;
                                    if (_ven != null && _dev != null)
                                    {
                                        UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                    }
                                    else
                                    {
                                        // Fallback match on a fixed vendor string plus "DEV_"
                                        // joined to hwid. For example, hwid "ABCD" matches a
                                        // hardware ID that contains DEV_ABCD together with the
                                        // fixed vendor text.
                                        UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains($"DEV_{hwid}"));
                                    }
                                    if (UpdateObj != null && Compare.Common(UpdateObj.Drv, savapath, forcedskip, isrun))
                                    {
                                        w1.src_link = src_link;
                                        int pFrom = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                        w1.msg = msg;
                                        w1.u_item = item.Name.ToString();
                                        iftrue();
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (item.Name == "iwifi" || item.Name == "ibt" || item.Name == "qwifi" || item.Name == "qbt" || item.Name == "rwifi" || item.Name == "rbt")
                    {
                        // Six item names share this branch, with settings from
                        // Component.ComboCard.
                        if (Component.ComboCard(item.Name.ToString(), out var _name, out var savapath, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            if (isrun)
                            {
                                try
                                {
                                    UpdateObject UpdateObj = null;
                                    if (_ven != null && _dev != null)
                                    {
                                        UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                    }
                                    else
                                    {
                                        UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.Name.Contains(_name));
                                    }
                                    // An absent combo card skips only this item, like every other item.
                                    if (UpdateObj != null)
                                    {
                                        if (Compare.Common(UpdateObj.Drv, savapath, forcedskip, isrun))
                                        {
                                            w1.src_link = src_link;
                                            int pFrom = w1.src_link.LastIndexOf("/");
                                            w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                            w1.msg = msg;
                                            w1.u_item = item.Name.ToString();
                                            iftrue();
                                            break;
                                        }
                                    }
                                    else
                                        continue;
                                }
                                catch { }
                            }
                        }
                    }
                    else if (item.Name == "cder")
                    {
                        // Component.Creader returns version_C, path and root together with
                        // savapath; the installed version is compared with version_C, not with
                        // savapath.
                        if (Component.Creader(out var savapath, out var version_C, out var path, out var root, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            if (isrun)
                            {
                                try
                                {
                                    // savapath and path tell Detect.CreaderV what to read;
                                    // version_C then takes savapath's usual place as
                                    // Compare.Common's second argument.
                                    Detect.CreaderV(savapath, path, out var version_D);
                                    if (Compare.Common(version_D, version_C, forcedskip, isrun))
                                    {
                                        w1.src_link = src_link;
                                        int pFrom = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                        w1.msg = msg;
                                        w1.u_item = item.Name.ToString();
                                        iftrue();
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (item.Name == "fw")
                    {
                        // Component.FW supplies configured bios and ec values, and this branch
                        // reads the installed values of both to judge them together.
                        if (Component.FW(out var bios, out var savapath, out var ec, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            if (isrun)
                            {
                                try
                                {
                                    // The second output of BiosV is kept here and passed to
                                    // Compare.Fw as b_date.
                                    Detect.BiosV(out var b_name, out var b_date);
                                    Detect.EcV(out var e_name);
                                    // Compare.Fw receives the installed name, configured bios,
                                    // installed date, savapath, installed EC name and configured
                                    // ec, in that order; argument order matters.
                                    if (Compare.Fw(b_name, bios, b_date, savapath, e_name, ec, forcedskip, isrun))
                                    {
                                        w1.src_link = src_link;
                                        int pFrom = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                        w1.msg = msg;
                                        w1.u_item = item.Name.ToString();
                                        iftrue();
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (item.Name == "kbfw")
                    {
                        // The version source is chosen in priority order: the
                        // Component.vH_kbhwid_issue flag first, then vendor and device strings,
                        // otherwise the controller read through FusionController. ishwid records
                        // whether a version was obtained, and Compare runs only when it was.
                        if (Component.Kbfw(out var savapath, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            if (isrun)
                            {
                                string version_D = null;
                                bool ishwid = false;
                                try
                                {
                                    if (Component.vH_kbhwid_issue)
                                    {
                                        // Under this flag the device string is ignored: the first
                                        // entry that contains the vendor string and either "8102"
                                        // or "8104" is taken.
                                        UpdateObject UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && (f.HWid.Contains("8102") || f.HWid.Contains("8104")));

                                        if (UpdateObj != null)
                                        {
                                            // The version is derived from the matched hardware ID
                                            // by Detect.FwHwidRev, not from the driver.
                                            version_D = Detect.FwHwidRev(UpdateObj.HWid);
                                            ishwid = true;
                                        }
                                    }
                                    else if (_ven != null && _dev != null)
                                    {
                                        // Without the flag, the normal vendor-and-device match
                                        // applies.
                                        UpdateObject UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));

                                        if (UpdateObj != null)
                                        {
                                            version_D = Detect.FwHwidRev(UpdateObj.HWid);
                                            ishwid = true;
                                        }
                                    }
                                    else
                                    {
                                        // With no hardware ID to match, the version is read after
                                        // InitKeyboard, and ishwid is set even though no device
                                        // lookup took place.
                                        FusionController.InitKeyboard();
                                        version_D = FusionController.GetFusionVersion();
                                        // Normalises the version to five characters by dropping
                                        // leading ones. For example, a 7-character "0012345"
                                        // becomes "12345", and a 6-character "A12345" becomes
                                        // "12345". Five characters stay as they are, and any other
                                        // length passes through unchanged. A null result throws
                                        // here, and the catch skips the item.
                                        if (version_D.Length != 5)
                                        {
                                            if (version_D.Length == 6)
                                                version_D = version_D.Substring(1, version_D.Length - 1);
                                            else if (version_D.Length == 7)
                                                version_D = version_D.Substring(2, version_D.Length - 2);
                                        }

                                        ishwid = true;
                                    }
                                    // When no device matched, ishwid stays false and version_D
                                    // stays null, so the item is skipped without calling Compare.
                                    if (ishwid && Compare.Common(version_D, savapath, forcedskip, isrun))
                                    {
                                        w1.src_link = src_link;
                                        int pFrom = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                        w1.msg = msg;
                                        w1.u_item = item.Name.ToString();
                                        iftrue();
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (item.Name == "lbfw")
                    {
                        // Follows the kbfw pattern without the flag path, reading
                        // GetLightBarVersion when vendor and device strings are absent.
                        if (Component.Lbfw(out var savapath, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            if (isrun)
                            {
                                string version_D = null;
                                bool ishwid = false;
                                try
                                {
                                    if (_ven != null && _dev != null)
                                    {
                                        UpdateObject UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));

                                        if (UpdateObj != null)
                                        {
                                            version_D = Detect.FwHwidRev(UpdateObj.HWid);
                                            ishwid = true;
                                        }
                                    }
                                    else
                                    {
                                        // The same five-character normalisation as kbfw follows.
                                        FusionController.InitKeyboard();
                                        version_D = FusionController.GetLightBarVersion();
                                        if (version_D.Length != 5)
                                        {
                                            if (version_D.Length == 6)
                                                version_D = version_D.Substring(1, version_D.Length - 1);
                                            else if (version_D.Length == 7)
                                                version_D = version_D.Substring(2, version_D.Length - 2);
                                        }

                                        ishwid = true;
                                    }

                                    if (ishwid && Compare.Common(version_D, savapath, forcedskip, isrun))
                                    {
                                        w1.src_link = src_link;
                                        int pFrom = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                        w1.msg = msg;
                                        w1.u_item = item.Name.ToString();
                                        iftrue();
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (item.Name == "camfw")
                    {
                        // Looked up like a generic device, but the value compared is the one
                        // Detect.HwidRev derives from the hardware ID, not the driver version.
                        if (Component.Common(item.Name.ToString(), out var _name, out var savapath, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            if (isrun)
                            {
                                try
                                {
                                    UpdateObject UpdateObj = null;
                                    if (_ven != null && _dev != null)
                                    {
                                        UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                    }
                                    else
                                    {
                                        UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.Name.Contains(_name));
                                    }
                                    if (UpdateObj != null && Compare.Common(Detect.HwidRev(UpdateObj.HWid), savapath, forcedskip, isrun))
                                    {
                                        w1.src_link = src_link;
                                        int pFrom = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                        w1.msg = msg;
                                        w1.u_item = item.Name.ToString();
                                        iftrue();
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (item.Name == "lanfw")
                    {
                        // There is no version comparison here: the item is offered purely on a
                        // match of the machine name and a fixed part of the hardware ID.
                        if (Component.Common(item.Name.ToString(), out var _name, out var savapath, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out var _ven, out var _dev))
                        {
                            if (isrun)
                            {
                                try
                                {
                                    UpdateObject UpdateObj = null;
                                    if (_ven != null && _dev != null)
                                    {
                                        UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains(_ven) && f.HWid.Contains(_dev));
                                    }
                                    else
                                    {
                                        UpdateObj = Detect.UpdateGroup.ToList().Find(f => f.Name.Contains(_name));
                                    }
                                    // Split('&')[2] is the third segment of the hardware ID, and
                                    // Substring(7, 4) takes its characters at positions 7 to 10.
                                    // For example, "PCI\VEN_AAAA&DEV_BBBB&SUBSYS_9205CCCC&REV_01"
                                    // gives "SUBSYS_9205CCCC", then "9205", which matches. Fewer
                                    // than three segments, or a segment shorter than 11
                                    // characters, throws, and the catch skips the item.
                                    if (UpdateObj != null && Component.Name == "AM8BVH" && UpdateObj.HWid.Split('&')[2].Substring(7, 4) == "9205")
                                    {
                                        w1.src_link = src_link;
                                        int pFrom = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                        w1.msg = msg;
                                        w1.u_item = item.Name.ToString();
                                        iftrue();
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (item.Name == "xpan")
                    {
                        // Only src_link, msg and the flags are kept from Component.Common; the
                        // other outputs are written into nouse1 and nouse2 and never read in this
                        // branch.
                        if (Component.Common(item.Name.ToString(), out nouse2, out nouse2, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            if (isrun)
                            {
                                try
                                {
                                    string version_D = null;
                                    // Component.XriteGen2 decides which Detect call reports
                                    // version_D.
                                    if (Component.XriteGen2)
                                        Detect.XrtieGen2Profiles(out nouse1, out version_D);
                                    else
                                    {
                                        Detect.XpanV(out nouse1, out version_D);
                                    }

                                    if (version_D != "1.0.0.0")
                                    {
                                        w1.src_link = src_link;
                                        int pFrom = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                        w1.msg = msg;
                                        w1.u_item = item.Name.ToString();
                                        iftrue();
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (item.Name == "wimfile")
                    {
                        // Component.Common supplies savapath, which is then used in a date-based
                        // comparison.
                        if (Component.Common(item.Name.ToString(), out nouse2, out var savapath, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            if (isrun)
                            {
                                try
                                {
                                    // The value from Detect.WimfileV is judged against savapath by
                                    // Compare.DateCode rather than by a version comparison.
                                    Detect.WimfileV(out string version_D);
                                    if (Compare.DateCode(version_D, savapath, forcedskip, isrun))
                                    {
                                        w1.src_link = src_link;
                                        int pFrom = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                        w1.msg = msg;
                                        w1.u_item = item.Name.ToString();
                                        iftrue();
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (item.Name == "pdfw1" || item.Name == "pdfw2")
                    {
                        if (Component.Common(item.Name.ToString(), out nouse2, out var savapath, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            if (isrun)
                            {
                                try
                                {
                                    // The last character of the item name is passed as the
                                    // selector; for example, "pdfw2" passes "2".
                                    Detect.PdFwV(item.Name.ToString().Substring(item.Name.ToString().Length - 1, 1), out string version_D);
                                    if (Compare.DateCode(version_D, savapath, forcedskip, isrun))
                                    {
                                        w1.src_link = src_link;
                                        int pFrom = w1.src_link.LastIndexOf("/");
                                        w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                        w1.msg = msg;
                                        w1.u_item = item.Name.ToString();
                                        iftrue();
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else if (item.Name == "bios" || item.Name == "ec")
                    {
                        // bios and ec share Component.BiosEc. Compare.BiosEc compares the
                        // configured version_C with the installed value and also receives the item
                        // name.
                        if (Component.BiosEc(item.Name.ToString(), out var savapath, out var version_C, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            if (isrun)
                            {
                                if (item.Name.ToString() == "bios")
                                {
                                    try
                                    {
                                        // The second output of BiosV is discarded here, whereas
                                        // the fw branch passes it on as the date.
                                        Detect.BiosV(out var version_D, out _);
                                        if (Compare.BiosEc(item.Name.ToString(), version_C, version_D, forcedskip, isrun))
                                        {
                                            w1.src_link = src_link;
                                            int pFrom = w1.src_link.LastIndexOf("/");
                                            w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                            w1.msg = msg;
                                            w1.u_item = item.Name.ToString();
                                            iftrue();
                                            break;
                                        }
                                    }
                                    catch { continue; }
                                }
                                else if (item.Name.ToString() == "ec")
                                {
                                    try
                                    {
                                        Detect.EcV(out string version_D);
                                        if (Compare.BiosEc(item.Name.ToString(), version_C, version_D, forcedskip, isrun))
                                        {
                                            w1.src_link = src_link;
                                            int pFrom = w1.src_link.LastIndexOf("/");
                                            w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                            w1.msg = msg;
                                            w1.u_item = item.Name.ToString();
                                            iftrue();
                                            break;
                                        }
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                    else if (item.Name == "ssdfw")
                    {

                        // Component.Ssdfw supplies model and current_fw. model is passed by ref,
                        // so Detect.SsdV may rewrite it.
                        if (Component.Ssdfw(out var model, out var current_fw, out var src_link, out var msg, out var forcedskip, out var isrun, out nouse1, out nouse2, out nouse2, out nouse2, out nouse2))
                        {
                            if (isrun)
                            {
                                try
                                {
                                    // SsdV may report several installed versions. The initial list
                                    // is replaced by the out argument, and an empty result skips
                                    // the item.
                                    List<string> version_D_list = new List<string>();
                                    Detect.SsdV(ref model, out version_D_list);
                                    if (version_D_list.Count != 0)
                                    {
                                        // Compare.Ssd is tried against each reported version in
                                        // order, and the first true result is enough to offer the
                                        // item.
                                        foreach (string version_ in version_D_list)
                                        {
                                            if (Compare.Ssd(version_, current_fw, forcedskip, isrun))
                                            {
                                                w1.src_link = src_link;
                                                int pFrom = w1.src_link.LastIndexOf("/");
                                                w1.savapath = goal + w1.src_link.Substring(pFrom + 1);
                                                w1.msg = msg;
                                                w1.u_item = item.Name.ToString();
                                                iftrue();
                                                break;
                                            }
                                        }
                                        // The offer is made: end the outer scan too, so no later item overwrites it.
                                        if (w0.Visibility == Visibility.Visible)
                                            break;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
            }
            else
                Environment.Exit(Environment.ExitCode);
        }

        /// <summary>
        /// Counts one-second ticks after iftrue starts the timer. Ticks 1 to 31 raise the count
        /// from 0 to 31; on tick 32 the count exceeds 30 and the process exits, about 32 seconds
        /// after the notice appeared.
        /// </summary>
        private void formClose_Tick(object sender, EventArgs e)
        {
            if (formClose_count <= 30)
                formClose_count++;
            else
            {
                formClose.Stop();
                Environment.Exit(Environment.ExitCode);
            }
        }

        /// <summary>
        /// Runs when w0 finishes loading. It marks w0 as a tool window, scales w0, w1 and their
        /// temp elements from a 3840×2160 design size to the current work area, and docks both to
        /// the bottom-right corner.
        /// </summary>
        private void w0_Loaded(object sender, RoutedEventArgs e)
        {
            WindowInteropHelper wndHelper = new WindowInteropHelper(w0);
            // The current extended style is read and OR-ed with the new flag so existing bits
            // survive. WS_EX_TOOLWINDOW keeps the window off the taskbar and out of the Alt+Tab
            // list.
            int exStyle = (int)GetWindowLong(wndHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE);
            exStyle |= (int)ExtendedWindowStyles.WS_EX_TOOLWINDOW;
            SetWindowLong(wndHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE, (IntPtr)exStyle);

            // Indexing Windows[1] requires at least two open application windows at this point;
            // otherwise it throws.
            PresentationSource source = PresentationSource.FromVisual(Application.Current.Windows[1]);
            double dpiX = source.CompositionTarget.TransformToDevice.M11;
            double dpiY = source.CompositionTarget.TransformToDevice.M22;
            double srw = SystemParameters.WorkArea.Width;
            double srh = SystemParameters.WorkArea.Height;
            // Each size is scaled by the work area over the reference size. For example, a
            // 1920×1040 work area turns a width of 800 into 800×1920/3840 = 400, and a height of
            // 400 into 400×1040/2160 ≈ 192.6. Sizes are scaled in place, so running this a second
            // time would shrink them again.
            w0.Width = (w0.Width * srw) / 3840;
            w0.Height = (w0.Height * srh) / 2160;
            temp.Width = (temp.Width * srw) / 3840;
            temp.Height = (temp.Height * srh) / 2160;
            // Left and Top put the window's right and bottom edges at the work area's width and
            // height, using the size already scaled.
            w0.Left = SystemParameters.WorkArea.Width - w0.Width;
            w0.Top = SystemParameters.WorkArea.Height - w0.Height;
            // w1 is sized and placed here as well, before it is shown, so it appears in the same
            // corner after btn_ok.
            w1.Width = (w1.Width * srw) / 3840;
            w1.Height = (w1.Height * srh) / 2160;
            w1.temp.Width = (w1.temp.Width * srw) / 3840;
            w1.temp.Height = (w1.temp.Height * srh) / 2160;
            w1.Left = SystemParameters.WorkArea.Width - w1.Width;
            w1.Top = SystemParameters.WorkArea.Height - w1.Height;
            // Opacity is set last, once sizing and placement are done.
            w0.Opacity = 100;
        }

        /// <summary>
        /// Called for the first qualifying item. It makes sure goal exists, then shows w0 and
        /// starts the countdown; the constructor relies on w0 becoming visible only here.
        /// </summary>
        private void iftrue()
        {
            // Creating the folder now means the target path handed to w1 already has an existing
            // parent directory.
            if (!Directory.Exists(goal))
                Directory.CreateDirectory(goal);
            w0.Visibility = Visibility.Visible;
            formClose.Start();
        }
        /// <summary>
        /// Saves cb1's state to GNSE in the per-user key as a DWORD, 1 when checked and 0
        /// otherwise; UiModify reads this value on the next start.
        /// </summary>
        private void cb1_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            try
            {
                // IsChecked is a nullable bool, so an indeterminate (null) state stores 0, the
                // same as unchecked.
                int value = cb.IsChecked == true ? 1 : 0;
                RegistryKey reg = Registry.Users.OpenSubKey(sid + "\\Software\\GCC", true);
                // If the key does not exist, OpenSubKey returns null, this call throws, and the
                // catch leaves the registry untouched; the key is never created here.
                reg.SetValue("GNSE", value, RegistryValueKind.DWord);
                reg.Close();
            }
            catch { }
        }
    }


}
