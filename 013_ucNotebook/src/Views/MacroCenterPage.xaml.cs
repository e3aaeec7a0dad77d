/*
 * Code-behind for the macro center page: it builds its view model, limits some text input to
 * digits and, once hosted in a window, registers that window for raw keyboard and mouse input.
 * That setup also attaches a hotkey manager whose presses are forwarded to the view model, and
 * passes the primary screen size in physical pixels to ParserTool. Initialization is deferred:
 * doInit starts a one-second timer, and its single tick runs the registration. UICulture loads the
 * localized strings once, labels the controls, publishes the record-type titles through
 * FusionService and then broadcasts an init event.
 */
using ucNotebook.Global;
using CoreFrame;
using ucNotebook.Models;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using KeyboardDomainLogic;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using HWND = System.IntPtr;
using System.Windows.Threading;
using Color_Setting_Usercontrol;
using ucNotebook.ViewModels;
using KeyboardNotifyAndMessage;
using ucNotebook.Service;
using System.Text.RegularExpressions;

namespace ucNotebook.Views
{
    /// <summary>
    /// MacroCenterPage.xaml 的互動邏輯
    /// </summary>
    public partial class MacroCenterPage : UserControl, ViewModel_To_Ui_Plus_Interface
    {
        private System.Windows.Window parentWindow;
        public MacroCenterPageViewModel myMacroCenterModel { get; set; }
        /// <summary>
        /// One-shot timer: OnTick stops it before doing the work, so each Start leads to a single
        /// registration pass.
        /// </summary>
        private DispatcherTimer _timerInit = new DispatcherTimer();
        List<string> macrocenterTitles = new List<string>();
        /// <summary>
        /// These are the prompt strings returned by SynchData; the English defaults are replaced
        /// with localized text when UICulture runs.
        /// </summary>
        string KeyboardInput = "Please press any key on your keyboard";
        string MouseInput = "Please click any mouse button";

        #region rawinput constant
        const int RIDEV_INPUTSINK = 0x00000100;
        const int RIDEV_NOHOTKEYS = 0x00000200;
        const int RIDEV_APPKEYS = 0x00000400;
        const int WM_INPUT = 0x00FF;
        const int RIM_TYPEMOUSE = 0;
        const int RIM_TYPEKEYBOARD = 1;
        const int RIM_TYPEHID = 2;
        #endregion

        #region rawinput dll

        /// <summary>
        /// Mirrors the Win32 RAWINPUTDEVICE layout; sequential layout keeps the field order, so
        /// Marshal.SizeOf(rids[0]) gives the cbSize value the API expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct RAWINPUTDEVICE
        {
            public ushort usUsagePage;
            public ushort usUsage;
            public int dwFlags;
            public IntPtr hwndTarget;
        }

        [DllImport("User32.dll")]
        static extern bool RegisterRawInputDevices(RAWINPUTDEVICE[] pRawInputDevice, uint uiNumDevices, uint cbSize);

        #endregion
        /// <summary>
        /// 初始化巨集中心頁面 (用於 userControl 的建構函數中)
        /// </summary>
        public MacroCenterPage()
        {
            InitializeComponent();
            // The view model is given this page as its UI-side interface before the page assigns
            // it as the DataContext.
            this.myMacroCenterModel = new MacroCenterPageViewModel(this);
            this.DataContext = myMacroCenterModel;
            _timerInit.Tick += new EventHandler(OnTick);
            _timerInit.Interval = TimeSpan.FromMilliseconds(1000);
        }

     
        /// <summary>
        /// Marks the routed CanExecute query as handled without setting CanExecute, so the query
        /// stops routing here and CanExecute keeps its default of false.
        /// </summary>
        void CommandBinding_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
        }
        void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any non-digit character; setting Handled to true rejects that
            // text, so typing 7 is accepted while typing a or - is blocked.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);//是否可輸入。正則表示式：除了0~9之外，其他都不可輸入
        }
        public bool isInit = false;
        bool isInitCulture = false;
        /// <summary>
        /// Reports readiness by whether doInitKeyboardRecording has found a hosting window; isInit
        /// only records that doInit was called.
        /// </summary>
        public bool getInit()
        {
            if(parentWindow == null) return false;
            return true;
        }
        public void doInit()
        {
            isInit = true;
            _timerInit.Start();
        }
        void OnTick(object sender, EventArgs e)
        {
            _timerInit.Stop();
            doInitKeyboardRecording();
        }

        private void testClicked(object sender, RoutedEventArgs e)
        {       
           doInitKeyboardRecording();
        }

        /// <summary>
        /// Walks up the visual tree recursively and returns the first Window ancestor. It returns
        /// null when the root is reached without one, e.g. before the control is placed in a
        /// window.
        /// </summary>
        public static Window FindParentWindow(DependencyObject child)
        {
            var parent = VisualTreeHelper.GetParent(child);

            //CHeck if this is the end of the tree
            if (parent == null) return null;

            var parentWindow = parent as Window;
            if (parentWindow != null)
            {
                return parentWindow;
            }
            else
            {
                //use recursion to proceed with next level
                return FindParentWindow(parent);
            }
        }
        private void doInitKeyboardRecording()
        {
            // parentWindow is stored so getInit can report success; if no window is found yet,
            // nothing is registered and a later call can retry.
            parentWindow = FindParentWindow(this) as System.Windows.Window;
            if (parentWindow == null) return;
            var helper = new WindowInteropHelper(parentWindow);


            // HID usage page 0x01 is Generic Desktop, where usage 0x02 is the mouse and 0x06 the
            // keyboard. RIDEV_INPUTSINK lets the window receive this input even when it is not in
            // the foreground.
            RAWINPUTDEVICE[] rids = new RAWINPUTDEVICE[2];

            rids[1].usUsagePage = 0x01;
            rids[1].usUsage = 0x06;
            rids[1].dwFlags = RIDEV_INPUTSINK;
            rids[1].hwndTarget = helper.Handle;

            rids[0].usUsagePage = 0x01;
            rids[0].usUsage = 0x02;
            rids[0].dwFlags = RIDEV_INPUTSINK;
            rids[0].hwndTarget = helper.Handle;
            // A zero handle means the window has no native handle yet. Registration is then
            // skipped, but the hotkey manager and the screen-size setup below still run.
            if (helper.Handle != IntPtr.Zero)
            {
                RegisterRawInputDevices(rids, (uint)rids.Length, (uint)Marshal.SizeOf(rids[0]));
            }
            MyHotKeyManagerWpf = new HotKeyManagerWpf(parentWindow);
            MyHotKeyManagerWpf.LocalHotKeyPressed += MyHotKeyManager_LocalHotKeyPressed;


            // 取得系統DPI
            var dpiXYscale = PresentationSource.FromVisual(parentWindow).CompositionTarget.TransformToDevice;
            // TransformToDevice holds the scale from device-independent units to pixels for the
            // window's display; M11 and M22 are the horizontal and vertical factors.
            var dpiX = dpiXYscale.M11;
            var dpiY = dpiXYscale.M22;

            // Converts the primary screen size to physical pixels. For example, 1536 x 864 at a
            // scale of 1.25 gives 1920 x 1080, truncated to integers for ParserTool.
            var realWidth = SystemParameters.PrimaryScreenWidth * dpiX;
            var realHeight = SystemParameters.PrimaryScreenHeight * dpiY;
            ParserTool.initRealXy((Int32)realWidth, (Int32)realHeight);
        }

        internal HotKeyManagerWpf MyHotKeyManagerWpf = null;

        /// <summary>
        /// Forwards hotkey presses from the window-level manager to the view model.
        /// </summary>
        private void MyHotKeyManager_LocalHotKeyPressed(object sender, EventArgs e)
        {
            myMacroCenterModel.MyHotKeyManager_LocalHotKeyPressed();
        }

        private void PreviewMouseUpHandler(object sender, MouseButtonEventArgs e)
        {
        }

        #region PublicMethod==wpfView

        /// <summary>
        /// Returns the keyboard prompt only for "0"; any other value, including null, yields the
        /// mouse prompt.
        /// </summary>
        public string SynchData(string myData) 
        {
            string myResult = string.Empty;
            if (myData == "0")
            {
                return KeyboardInput;
            }
            else
            {
                return MouseInput;
            }
        }
        public void UICulture(string CurrentUICulture)
        {
            // Only the first call takes effect; later calls with another culture are ignored, so
            // the page keeps its initial language.
            if (isInitCulture) return;
            isInitCulture = true;

            this.Resources.MergedDictionaries.Clear();
            ResourceDictionary tempRd1 = new ResourceDictionary();
            // If the culture's dictionary cannot be loaded, the en-US dictionary is used instead.
            try
            {
                tempRd1.Source = (new System.Uri("/ucNotebook;component/Langs/MacroCenter/" + CurrentUICulture + ".xaml", System.UriKind.Relative));
            }
            catch (Exception e1)
            {
                tempRd1.Source = (new System.Uri("/ucNotebook;component/Langs/MacroCenter/" + "en-US" + ".xaml", System.UriKind.Relative));
            }
            
            this.Resources.MergedDictionaries.Add(tempRd1);

            // FindResource throws when a key is absent, so every key used here must exist in each
            // language file that can be loaded.
            FuncBtnNew.FuncText = this.FindResource("strNewMacro") as string;
            FuncBtnImport.FuncText = this.FindResource("strImportMacro") as string;
            tbMacroName.Text = this.FindResource("strMacroName") as string;
            tbExeMode.Text = this.FindResource("strExecuteMode") as string;
            FuncBtnOneTime.FuncText =  this.FindResource("strOneTime") as string;
            FuncBtnToggle.FuncText = this.FindResource("strToggle") as string;
            FuncBtnHolding.FuncText = this.FindResource("strRepeatWhileHolding") as string;
            tbDelayTime.Text = this.FindResource("strDelayTime") as string;
            btnAuto.FuncText = this.FindResource("strAutoSelect") as string;
            btnFixed.FuncText = this.FindResource("strFixed") as string;
            tbMs.Text = this.FindResource("strSmMillisecond") as string;
            tbSelectRecord.Text = this.FindResource("strSelectRecord") as string;
            btnKeyboard.FuncText = this.FindResource("strKeyboard") as string;
            btnKeyboardOn.FuncText = this.FindResource("strKeyboard") as string;
            btnMouse.FuncText = this.FindResource("strMouse") as string;
            btnMouseOn.FuncText = this.FindResource("strMouse") as string;
            btnPos.FuncText = this.FindResource("strMouseLocation") as string;
            btnPosOn.FuncText = this.FindResource("strMouseLocation") as string;
            btnRecord.FuncText = this.FindResource("strStart") as string;
            myClearAll.FuncText = this.FindResource("strClearAll") as string;
            
            tbRecordHotkey.Text = this.FindResource("strRecordHotkey") as string;
            tbAddAction.Text = this.FindResource("strAddAction") as string;
            txtAM.Text = this.FindResource("strAddMacro") as string;

            tbAddDelay.Text = this.FindResource("strAddDelayMs") as string;
            btnRecording1.Text = this.FindResource("strStop") as string;
            gccMacroList.UIculture(this.FindResource("strSelectMacro") as string);
           
            btnApply.FuncText = this.FindResource("strApply") as string;

            KeyboardInput = this.FindResource("strKeyboardInput")as string;
            MouseInput = this.FindResource("strMouseInput") as string;

            // The list is filled in keyboard, mouse, mouse-location order. It is published before
            // the broadcast so handlers of the init event can read it.
            macrocenterTitles.Add(this.FindResource("strKeyboard") as string);
            macrocenterTitles.Add(this.FindResource("strMouse") as string);
            macrocenterTitles.Add(this.FindResource("strMouseLocation") as string);
            Service.FusionService.macrocenterTitles = macrocenterTitles;
            Service.FusionEventAggregator.BroadCast(
                ConstantType.MacroCenterProgramInitContentEvent.ToString(), null, null);
        }
       
        /// <summary>
        /// Passes the shared data object through to the view model.
        /// </summary>
        public void setNbMain(IGetSetData o) {
           myMacroCenterModel.setNbMain(o);
        }
        #endregion
    }
}
