/*
 * Starts the main window and handles its Win32 messages. The constructor reads command-line flags,
 * deals with an already running instance and sets the working directory. Window_Loaded then sets
 * language, overlay, binding, message hook, event handlers, settings, window size and tray mode
 * before starting library loading. HwndSourceHook handles DPI, display, session and custom
 * show/hide messages. It hands USB arrival and removal to a worker thread that returns to the
 * Adapter context, diffs device scans in Check_USB_Change and reloads through Load_Lib. Other
 * listed messages are forwarded to the loaded user controls, and DataComparer matches devices by
 * hardware ID for the diffs.
 */
using ExtLIB_Loader_Lib;
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using static GCC_Main_COMM_Fun.Delegate_Fun_Class;
using static GCC.FD_HID_Button_ucControl;
using static GCC_Main_COMM_Fun.Tool_Fun;

namespace GCC
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {

        private System.Threading.Thread Load_Windows_Thread;

        /// <summary>
        /// Holds the last thread started by Check_WEB_Sync; each new sync replaces it.
        /// </summary>
        private System.Threading.Thread Web_Sync_Thread;

        /// <summary>
        /// Set in Set_Windows_Hook. Its Handle is given to every user control and to
        /// Register_Hotkey, so libraries must be created after the hook is set.
        /// </summary>
        private HwndSource m_HandleSource;

        private RGB_Syn_Object_Class RGB_Sync_Obj;

        /// <summary>
        /// Holds Lib_List (library entries), Class_Map_List (hardware-ID to class mappings) and
        /// Lib_Dll_List (loaded assemblies).
        /// </summary>
        private GCC_Lib_Loader_Class Lib_Obj = new GCC_Lib_Loader_Class();

        /// <summary>
        /// Devices_List keeps the last scan, which Check_USB_Change compares with a fresh one.
        /// </summary>
        private Search_Device_Class Search_Obj = new Search_Device_Class();

        /// <summary>
        /// Rebuilt by Create_Device_List. Its count decides between a device page and the update
        /// page.
        /// </summary>
        private List<Device_Info_Class> Device_List = new List<Device_Info_Class>();

        private List<Button> Fun_But_List = new List<Button>();

        private string Lang_Str = "en-US";

        private bool Ini_RGB_Sync_Flag = false;

        private Nav_Class Page_Nav = new Nav_Class();

        private List<Device_Sync_Info> Sync_Info = new List<Device_Sync_Info>();

        /// <summary>
        /// Class names with no local library, each added once. The list goes to the web sync
        /// thread, and a sync starts only while it is non-empty.
        /// </summary>
        private List<string> Download_Lib_List = new List<string>();
        private Web_Sync_Class Web_Sync_Obj = new Web_Sync_Class();

        private UpdateCenter_Object_Class Update_Center_Obj;

        private List<Device_Capability_Desp> User_Control_Update_List = new List<Device_Capability_Desp>();

        private List<Capability_Keys> All_Cap_List = new List<Capability_Keys>();


        private bool Ini_Update_Flag = false;

        private List<Device_Info_Class> mDevice_List = new List<Device_Info_Class>();

        private GCC_Tray_Class GCC_Tray = new GCC_Tray_Class();

        private Setup_Page Setup_Obj_Page = new Setup_Page();


        private bool Do_Update_Flag = false;

        private bool Boot_Update_Flag = true;

        private bool Update_Page_Flag = false;

        private bool Run_Update_Flag = false;

        /// <summary>
        /// True for a normal run. -u with a working connection, -fu, the update schedule, or a
        /// first start with no device and nothing installed set it false, marking an update run.
        /// Check_Process also reads it to decide how to treat another running instance.
        /// </summary>
        private bool Force_Update_Flag = true;

        private Eula_window E_Window = new Eula_window();

        private Update_Page Up_Page = new Update_Page();

        private bool Ini_Setting_Page = false;

        private Lang Lang_Obj = new Lang();

        /// <summary>
        /// Starts as "Update_List_UpToDate" and becomes "Update_List" for -b, -u or -fu, or when
        /// loading finds that an update is needed.
        /// </summary>
        private string Update_Key = "Update_List_UpToDate";

        private bool Wait_Window_Flag = false;

        private Loading_Page L_Page = new Loading_Page();

        private List<UpdateItemInfo> Update_List = new List<UpdateItemInfo>();

        private List<UpdateItemInfo> Show_Update_List = new List<UpdateItemInfo>();

        private Dictionary<string, string> Ext_Desp = new Dictionary<string, string>();

        private LoadWindow Temp_Window = new LoadWindow();

        private Device_Card_Page Card_page = new Device_Card_Page();

        /// <summary>
        /// Set by -fu; while true, device arrival and removal messages are ignored.
        /// </summary>
        private bool fu_Flag = false;

        private InstructionFirstTimeUseBox Instruction_FirstTimeUseBox;

        private InstructionHomePageBox Instruction_HomePageBox;

        private InstructionUpdateCenterBox Instruction_UpdateCenterBox;

        private InstructionDevicePageBox Instruction_DevicePageBox;

        /// <summary>
        /// Cleared each time Check_WEB_Sync starts a sync.
        /// </summary>
        private bool Get_Web_Sync_OK = false;

        private int Update_User_Control_Count = 0;

        private Screen_info_Class Screen_info;

        /// <summary>
        /// Set by -h; Start_Up_Setting then starts in tray mode 2.
        /// </summary>
        private bool Hidden_FLag;

        private UI_BIND_Class UI_Bind_Obj = new UI_BIND_Class();

        /// <summary>
        /// Lets only one Message_Thread_Fun run deliver its handler list at a time.
        /// </summary>
        private object Message_Lock = new object();

        private Load_UC LUC = new Load_UC();

        /// <summary>
        /// user32 import, called in MainWindow_SourceInitialized with this window's handle and
        /// flags 0, so suspend and resume notifications are sent to this window.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "RegisterSuspendResumeNotification", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr RegisterSuspendResumeNotification(IntPtr hRecipient, int Flags);

        /// <summary>
        /// Get_Boot_Flag must run before Check_Process, because Check_Process branches on the
        /// Force_Update_Flag it sets. The working directory becomes the base folder so relative
        /// paths in the loaders resolve there. SourceInitialized is subscribed here because the
        /// window handle does not exist yet. Any exception is only logged, and construction goes
        /// on.
        /// </summary>
        public MainWindow()
        {

            try
            {
                Get_Boot_Flag();
                Check_Process();
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                Log_Fun.Save_to_Log("MainWindow", "Start WELMELIO");

                InitializeComponent();
                this.SourceInitialized += MainWindow_SourceInitialized;

                Adapter.Initialize();


            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("MainWindow", ex.Message);
            }

        }

        /// <summary>
        /// When Tool_Fun.Check_Program reports a "GCC" process, a normal run sends it 0x9990, which
        /// makes that instance show its window, and then this one exits. An update run sends
        /// 0x9999, which makes the other instance drop its tray icon, then calls Kill_Process and
        /// continues starting. Errors are ignored.
        /// </summary>
        private void Check_Process()
        {
            try
            {
                if (Tool_Fun.Check_Program("GCC"))
                {
                    if (Force_Update_Flag)
                    {
                        Window_Message_Class.Send_to_Process("GCC", 0x00009990, 0, 0);
                        Log_Fun.Save_to_Log("MainWindow", "Show WELMELIO");
                        System.Environment.Exit(0);
                    }
                    else
                    {
                        Window_Message_Class.Send_to_Process("GCC", 0x00009999, 0, 0);
                        Log_Fun.Save_to_Log("MainWindow", "Close WELMELIO");
                        Tool_Fun.Kill_Process("GCC", false);
                    }
                }
            }
            catch (Exception ex)
            {

            }

        }


        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {

            // Needs the native handle, which exists only from SourceInitialized on.
            RegisterSuspendResumeNotification(new WindowInteropHelper(this).Handle, 0);
            Log_Fun.Save_to_Log("MainWindow", "MainWindow_SourceInitialized");

        }


        /// <summary>
        /// Stores the HwndSource, adds HwndSourceHook and registers USB and monitor device
        /// notifications for the window handle. It needs a created handle, which is why
        /// Window_Loaded calls it.
        /// </summary>
        private void Set_Windows_Hook()
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;

            //抓取訊息

            m_HandleSource = HwndSource.FromHwnd(hwnd);
            HwndSource.FromHwnd(hwnd).AddHook(HwndSourceHook);
            UsbNotification.RegisterUsbDeviceNotification(hwnd);
            UsbNotification.RegisterMonitorDeviceNotification(hwnd);
            Log_Fun.Save_to_Log("MainWindow", "Set_Windows_Hook");

        }

        /// <summary>
        /// Sees every message of the window. It always returns IntPtr.Zero and never sets handled,
        /// so WPF still processes every message after this. An exception in any branch is logged.
        /// </summary>
        protected virtual IntPtr HwndSourceHook(IntPtr hwnd, int message, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            string DBCC_NAME = "";
            try
            {
                switch (message)
                {
                    case 0x02E0:
                        // The cast to short keeps the low 16 bits of wParam, for example
                        // 0x00900090 gives 144. The first DPI message creates the screen info
                        // instead of resetting it.
                        int DPI = (short)wParam;
                        if (Screen_info == null)
                            Screen_info = new Screen_info_Class();
                        else
                            Screen_info.Reset_Screen_Info(DPI);
                        Log_Fun.Save_to_Log("Message", "WM_DPICHANGED:" + DPI);
                        break;

                    case UsbNotification.WmDevicechange:
                        //see MSDN for reference to messages and lParam and wParam meaning
                        switch (wParam.ToInt32())
                        {
                            // Event 0x0007 is ignored.
                            case 0x0007:
                                break;
                            case UsbNotification.DbtDevicearrival: //handle coming from a device being added or removed from the system
                            case UsbNotification.DbtDeviceremovecomplete: //handle coming from a device being added or removed from the system
                                // Arrival and removal are handled only once the first-run EULA has
                                // been completed and -fu was not given.
                                if (!E_Window.Check_First_Run() && !fu_Flag)
                                {
                                    switch (Page_Nav.Current_Cap)
                                    {
                                        // The data logging page ignores device changes, and the
                                        // device state page passes them to the controls unchanged.
                                        case Capability_Keys.GCap_IXTELIO_CAPABILITY_DATA_LOGGING_CONTROL:
                                            break;
                                        case Capability_Keys.GCap_IXTELIO_CAPABILITY_DEVICE_STATE:
                                            Send_Windows_Message_To_User_Control(message, wParam, lParam, false);
                                            break;
                                        default:
                                            // While Do_Update_Flag is set, device changes on other
                                            // pages are ignored.
                                            if (!Do_Update_Flag)
                                            {
                                                Usb_Device_Class.DEV_BROADCAST_HDR devInterface = (Usb_Device_Class.DEV_BROADCAST_HDR)Marshal.PtrToStructure(lParam, typeof(Usb_Device_Class.DEV_BROADCAST_HDR));
                                                // Only header type 5 is handled; that is the type
                                                // read here as DEV_BROADCAST_DEVICEINTERFACE to get
                                                // the device name.
                                                if (devInterface.dbch_devicetype == 5)
                                                {
                                                    Usb_Device_Class.DEV_BROADCAST_DEVICEINTERFACE dis = (Usb_Device_Class.DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(lParam, typeof(Usb_Device_Class.DEV_BROADCAST_DEVICEINTERFACE));
                                                    DBCC_NAME = dis.dbcc_name;
                                                    Log_Fun.Save_to_Log("HwndSourceHook", "USB ID:" + DBCC_NAME);
                                                    // The hook returns at once, and the rescan and
                                                    // reload happen in USB_Change_Message with the
                                                    // device name as argument.
                                                    Thread Add_Lib_Thread = new Thread(USB_Change_Message) { IsBackground = true };
                                                    Add_Lib_Thread.Start(DBCC_NAME);

                                                }
                                            }
                                            break;
                                    }



                                }
                                break;
                        }
                        break;
                    case 0x0010:
                        // Close_GCC(false) removes the tray icon and tells the controls to close
                        // without ending the process here.
                        Close_GCC(false);
                        break;
                    // Passes 0x0218 with wParam 4 to every control except the notebook control,
                    // then closes them through Close_GCC(false).
                    case 0x0011:

                        IntPtr ptr = new IntPtr(4);
                        Log_Fun.Save_to_Log("Message", "WM_QUERYENDSESSION:" + ptr.ToInt32());
                        Send_Windows_Message_To_User_Control(0x0218, ptr, lParam, true);
                        Close_GCC(false);
                        break;
                    // These three messages go straight to the RGB sync control and every eligible
                    // user control.
                    case 0X00FF:
                    case 0x0218:
                    case 0x0312:
                        Send_Windows_Message_To_User_Control(message, wParam, lParam);
                        break;
                    case 0x007E:
                        // Forwarded first, then the screen info is rebuilt at the current dpiX and
                        // the window resized. Scale 5 uses the screen value; any other value uses
                        // the saved scale.
                        Send_Windows_Message_To_User_Control(message, wParam, lParam);
                        if (Screen_info == null)
                            Screen_info = new Screen_info_Class();
                        else
                            Screen_info.Reset_Screen_Info(Screen_info.dpiX);
                        if (Setup_Obj_Page.Get_Scale_Flag() == 5)
                            Change_Window_Size(Screen_info.Get_Screen_Value());
                        else
                            Change_Window_Size(Setup_Obj_Page.Setup_info_obj.Scale_Flag);
                        break;
                    // Sent by a second instance starting an update run, through Check_Process;
                    // only the tray icon is removed.
                    case 0x00009999:

                        if (GCC_Tray != null)
                        {

                            GCC_Tray.Show_Try(false);
                            Log_Fun.Save_to_Log("HwndSourceHook", "Kill_Try");
                        }

                        break;
                    // Sent by a second normal start, through Check_Process; brings this window to
                    // the front restored.
                    case 0x00009990:
                        this.Topmost = true;
                        this.Visibility = Visibility.Visible;
                        ShowInTaskbar = true;
                        this.Topmost = false;
                        Set_Windows_Status(WindowState.Normal);
                        Log_Fun.Save_to_Log("HwndSourceHook", "Show_Try");
                        break;
                    case 0x00009991:

                        // Toggles the window: a hidden or minimized window is brought back, a
                        // visible one is hidden with its taskbar entry. The instruction box is
                        // closed either way.
                        if (this.Visibility != Visibility.Visible)
                        {
                            this.Topmost = true;
                            this.Visibility = Visibility.Visible;
                            ShowInTaskbar = true;
                            this.Topmost = false;
                            Set_Windows_Status(WindowState.Normal);
                            Log_Fun.Save_to_Log("HwndSourceHook", "Show_Try");
                        }
                        else if (WindowState == WindowState.Minimized)
                        {
                            this.Topmost = true;
                            this.Visibility = Visibility.Visible;
                            ShowInTaskbar = true;
                            this.Topmost = false;
                            Set_Windows_Status(WindowState.Normal);
                            Log_Fun.Save_to_Log("HwndSourceHook", "Show_Try");

                        }
                        else
                        {
                            this.Visibility = Visibility.Collapsed;
                            ShowInTaskbar = false;
                            Log_Fun.Save_to_Log("HwndSourceHook", "Hidden_WELMELIO");
                        }

                        ShowInstructionBox(false);
                        break;
                    case 0x0002:
                        // This message ends the process at once with code 0.
                        Environment.Exit(0);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("HwndSourceHook", ex.Message);
            }
            return IntPtr.Zero;
        }

        private void USB_Change_Message(object Thread_Args)
        {
            string USB_ID = "";
            try
            {
                USB_ID = (string)Thread_Args;
                // Runs on the Adapter context, holding UsbLock, so callers that take that lock
                // handle device changes one at a time. Only when Check_USB_Change reports a change
                // is RGB sync stopped and Load_Lib(false, ...) called. USB_ID is the interface
                // name from the hook.
                Adapter.Invoke(new System.Threading.SendOrPostCallback(o =>
                {

                    lock (UsbLock)
                    {
                        List<USB_Change_Lib_Class> USB_List = Check_USB_Change(USB_ID);
                        if (USB_List.Count != 0)
                        {
                            Stop_RGB_Sync();
                            Load_Lib(false, USB_List);
                        }
                    }

                }), null);
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("USB_Change_Message_Add", ex.Message);
            }

        }
        /// <summary>
        /// Diffs the last device scan against a new one made after a 500 ms wait. Fewer devices
        /// give the removed ones with status false; more give the added ones with status true. An
        /// equal count yields nothing, unless USB_ID is "CHECK_GV", which takes every current
        /// device with status true. A same-size swap of one device for another is therefore not
        /// seen. Each changed device is mapped to library class names, each listed once, and any
        /// exception returns an empty list.
        /// </summary>
        private List<USB_Change_Lib_Class> Check_USB_Change(string USB_ID)
        {
            List<System_Device_Class> old_Devices_List = new List<System_Device_Class>();
            List<USB_Change_Lib_Class> USB_List = new List<USB_Change_Lib_Class>();
            USB_Change_Lib_Class temp_Class = new USB_Change_Lib_Class();
            bool Do_Flag = true;
            try
            {
                
                if (Search_Obj.Devices_List != null)
                {
                    old_Devices_List = Search_Obj.Devices_List;

                }
                List<System_Device_Class> Change_Device_List = new List<System_Device_Class>();
                Thread.Sleep(500);
                Search_Obj.Search_All_Devices();

                if (old_Devices_List.Count > Search_Obj.Devices_List.Count)
                {
                    // Except uses DataComparer, so devices match by HARDWAREID. For example, old
                    // {A,B,C} and new {A,C} give [B].
                    Change_Device_List = old_Devices_List.Except(Search_Obj.Devices_List, new DataComparer()).ToList();
                    Do_Flag = false;
                    Log_Fun.Save_to_Log("Check_USB_Change", "USB Remove");
                }
                else if (old_Devices_List.Count < Search_Obj.Devices_List.Count)
                {
                    Change_Device_List = Search_Obj.Devices_List.Except(old_Devices_List, new DataComparer()).ToList();
                    Do_Flag = true;
                    Log_Fun.Save_to_Log("Check_USB_Change", "USB ADD");
                }
                else if (USB_ID.CompareTo("CHECK_GV") == 0)
                {
                    Change_Device_List = Search_Obj.Devices_List;
                }

                foreach (System_Device_Class device in Change_Device_List)
                {
                   
                    foreach (Lib_Map_Class Temp_Map_info in Lib_Obj.Class_Map_List)
                    {
                        // A map entry matches when its HW_ID is a substring of the device's
                        // HARDWAREID.
                        if (device.HARDWAREID.IndexOf(Temp_Map_info.HW_ID) != -1)
                        {
                            if (USB_List.FindIndex(X => X.Lib_Class_Name.CompareTo(Temp_Map_info.Class_name) == 0) == -1)
                            {
                                Log_Fun.Save_to_Log("Check_USB_Change", "Find Device:" + Temp_Map_info.HW_ID + "Class_name" + Temp_Map_info.Class_name);
                                temp_Class = new USB_Change_Lib_Class();
                                temp_Class.Lib_Class_Name = Temp_Map_info.Class_name;
                                temp_Class.USB_Status = Do_Flag;
                                USB_List.Add(temp_Class);
                                // Removing a Sidekick monitor also queues removal of the RGB
                                // monitor class.
                                if (Temp_Map_info.Class_name.IndexOf("ucMonitor.Sidekick") != -1 && Do_Flag == false)
                                {
                                    temp_Class = new USB_Change_Lib_Class();
                                    temp_Class.Lib_Class_Name = "GBT_rgbMonitor_UC.ucRGB_Monitor";
                                    temp_Class.USB_Status = Do_Flag;
                                    USB_List.Add(temp_Class);
                                }
                            }

                           
                        }
                    }
                    // When Pathc_Mouse accepts the device, Get_Classname_From_GV_Load supplies a
                    // class name. An empty name is skipped.
                    if (Lib_Obj.Pathc_Mouse(device.CLASS, device.HARDWAREID) == true)
                    {
                        string Ext_Lib_Class_name = Lib_Obj.Get_Classname_From_GV_Load(device.HARDWAREID, Do_Flag);
                        if (Ext_Lib_Class_name.Length != 0 && USB_List.FindIndex(X => X.Lib_Class_Name.CompareTo(Ext_Lib_Class_name) == 0) == -1)
                        {
                            Log_Fun.Save_to_Log("Check_USB_Change", "Find Device:" + device.HARDWAREID + "Class_name" + Ext_Lib_Class_name);
                            temp_Class = new USB_Change_Lib_Class();
                            temp_Class.Lib_Class_Name = Ext_Lib_Class_name;
                            temp_Class.USB_Status = Do_Flag;
                            USB_List.Add(temp_Class);
                        }
                            
                    }

                    // This hardware ID always maps to the RGB monitor class, added once.
                    if (device.HARDWAREID.IndexOf(@"USB\VID_048D&PID_8295") != -1)
                    {
                        if (USB_List.FindIndex(X => X.Lib_Class_Name.CompareTo("GBT_rgbMonitor_UC.ucRGB_Monitor") == 0) == -1)
                        {
                            Log_Fun.Save_to_Log("Check_USB_Change", "Find Device:" + @"USB\VID_048D&PID_8295" + "Class_name" + "GBT_rgbMonitor_UC.ucRGB_Monitor");
                            temp_Class = new USB_Change_Lib_Class();
                            temp_Class.Lib_Class_Name = "GBT_rgbMonitor_UC.ucRGB_Monitor";
                            temp_Class.USB_Status = Do_Flag;
                            USB_List.Add(temp_Class);
                        }
                    }

                }
                



            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Check_USB_Change", ex.Message);
                USB_List = new List<USB_Change_Lib_Class>();
            }

            return USB_List;
        }

        /// <summary>
        /// Delivers a message synchronously on the caller's thread. It goes to the RGB sync control
        /// first, then to every library entry with a handler except LanriNor and entries whose
        /// controller has null lstEventArgs. Check_NB true also skips the notebook control. A
        /// control that throws is logged with its class name and message number, and delivery goes
        /// on to the rest.
        /// </summary>
        private void Send_Windows_Message_To_User_Control(int message, IntPtr wParam, IntPtr lParam, bool Check_NB = false)
        {
            //Send message  each user control_in UI thread

            try
            {
                if (RGB_Sync_Obj != null && RGB_Sync_Obj.RGB_Sync_Control != null && RGB_Sync_Obj.RGB_Sync_Control.ucMessage_handler_fun != null)
                {
                    RGB_Sync_Obj.RGB_Sync_Control.ucMessage_handler_fun(message, wParam, lParam);
                }

                foreach (UserControl_Obj_Class mUserControl_Obj in Lib_Obj.Lib_List)
                {
                    if (mUserControl_Obj.ucMessage_handler_fun != null)
                    {
                        try
                        {
                            if (mUserControl_Obj.Class_Name.CompareTo("LanriNor.LanriNorControl") != 0 && mUserControl_Obj.UI_Controler.lstEventArgs != null)
                            {
                                if (Check_NB == true)
                                {
                                    if (mUserControl_Obj.Class_Name.CompareTo("ucNotebook.NB_Controler") != 0)
                                    {
                                        mUserControl_Obj.ucMessage_handler_fun(message, wParam, lParam);
                                    }
                                }
                                else
                                {
                                    mUserControl_Obj.ucMessage_handler_fun(message, wParam, lParam);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Send_Windows_Message_To_User_Control 1", ex.Message + ":" + mUserControl_Obj.Class_Name + ":" + message);
                        }


                    }

                }


            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Send_Windows_Message_To_User_Control 2", ex.Message);
            }


        }

        /// <summary>
        /// Thread entry taking a Windows_Message_Class. Under Message_Lock it calls each handler in
        /// its list with the same message and parameters, logging each call. One handler's failure
        /// does not stop the others, and an argument of another type is caught and logged.
        /// </summary>
        private void Message_Thread_Fun(object Args)
        {
            try
            {
                lock (Message_Lock)
                {
                    Windows_Message_Class R_Message_Class = (Windows_Message_Class)Args;
                    foreach (Message_handler_delegate mMessage_handler_delegate in R_Message_Class.Message_Fun_List)
                    {
                        try
                        {
                            mMessage_handler_delegate(R_Message_Class.message, R_Message_Class.wParam, R_Message_Class.lParam);
                            Log_Fun.Save_to_Log("Message_Thread_Fun", R_Message_Class.message.ToString());
                        }
                        catch (Exception ex)
                        {
                            Log_Fun.Save_to_Log("Message_Thread_Fun", ex.Message);
                        }
                    }
                  

                }
                
               

            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Send_Windows_Message_To_User_Control", ex.Message);
            }
        }

        private void TitleBar_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Lets the window be dragged by its title bar, since this runs on the left-button
            // press that DragMove requires.
            DragMove();
        }

        /// <summary>
        /// Order matters here. The language comes first because the overlay and tray read Lang_Obj.
        /// The hook comes before loading because libraries receive m_HandleSource.Handle. UI_Event
        /// is subscribed before any sync can report. Settings are read before sizing because the
        /// scale comes from them. Any exception logs and ends the process.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Log_Fun.Save_to_Log("MainWindow", "Window_Loaded");
            try
            {
                Set_UI_Lang();
                Show_Wait_Window(true);
                Set_Bind();
                Set_Windows_Hook();
                Card_page.Card_Event += Card_page_Card_Event; ;
                Web_Sync_Obj.UI_Event += Web_Sync_Obj_UI_Event;

                Setup_Obj_Page.Setting_Event += Setup_Obj_Page_Setting_Event;
                Setup_Obj_Page.Setup_Page_ini(Lang_Obj);
                // The log file is created only when enabled in the settings.
                if (Setup_Obj_Page.Setup_info_obj.Log_Flag)
                    Log_Fun.Create_Log_File();
                if (Screen_info == null)
                    Screen_info = new GCC_Main_COMM_Fun.Screen_info_Class();
                // 5 (Auto, the default when no scale is saved) sizes the window from this window's
                // screen info, as WM_DISPLAYCHANGE does; the setting itself stays Auto.
                if (Setup_Obj_Page.Setup_info_obj.Scale_Flag == 5)
                    Change_Window_Size(Screen_info.Get_Screen_Value());
                else
                    Change_Window_Size(Setup_Obj_Page.Setup_info_obj.Scale_Flag);

                // Argument 1 lets the -h, -b and saved startup settings choose the tray mode.
                Start_Up_Setting(1);
                // The update schedule of the settings decides whether this start is an update run.
                Force_Update_Flag = Get_Start_Run_Flag();
                Start_Load_Lib();
                

            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("MainWindow", "Window_Loaded");
                System.Environment.Exit(0);
            }





        }
        private void Get_Boot_Flag()
        {
            // The first element is the program path itself, which matches none of the flags.
            string[] m_agrs = Environment.GetCommandLineArgs();
            try
            {
                
                // Flags are reset to a normal, visible, non-boot start before the arguments are
                // read.
                Hidden_FLag = false;
                Boot_Update_Flag = true;
                Force_Update_Flag = true;
                foreach (string args in m_agrs)
                {

                    if (args.CompareTo("-b") == 0)
                    {
                        Boot_Update_Flag = false;
                    }
                    else if (Web_Sync_Class.Check_Internet_Connection() && args.CompareTo("-u") == 0)
                    {
                        Force_Update_Flag = false;
                    }
                    else if (args.CompareTo("-fu") == 0)
                    {
                        Force_Update_Flag = false;
                        fu_Flag = true;
                    }
                    else if (args.CompareTo("-h") == 0)
                    {
                        Hidden_FLag = true;
                    }
                }

                // Any of -b, -u or -fu selects "Update_List". For example, "GCC.exe -h" leaves
                // Update_Key at "Update_List_UpToDate" and only sets Hidden_FLag.
                if (Boot_Update_Flag == false)
                {
                    Update_Key = "Update_List";
                }
                else if (Force_Update_Flag == false)
                {
                    Update_Key = "Update_List";

                }
                else
                {
                    Update_Key = "Update_List_UpToDate";

                }

            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Get_Boot_Flag", ex.Message);
            }
        }
        /// <summary>
        /// Returns true for a normal start and false when an update run is due. If an update was
        /// already requested it returns false directly. Otherwise it compares the saved "Start_UP"
        /// time with now; a missing key defaults to now, giving 0 days. No_Update_Flag 0 follows
        /// Boot_Update_Flag, so -b gives false. Values 1 to 4 give false after 1, 7, 30 or 90 days,
        /// and 5 or any other value gives true. For example, with flag 2 and a last start 8 days
        /// ago, 8 ≥ 7 gives false.
        /// </summary>
        private bool Get_Start_Run_Flag()
        {
            bool Run_Flag = true;
            try
            {
                DateTime Current_Time = DateTime.Now;
                DateTime Result_Time = Current_Time;
                if (Force_Update_Flag)
                {
                    if (DateTime.TryParse(Tool_Fun.Get_From_Key("Start_UP", Current_Time.ToString()), out Result_Time))
                    {
                        TimeSpan Diff_Time = Get_Time_Diff(Result_Time, Current_Time);
                        switch (Setup_Obj_Page.Setup_info_obj.No_Update_Flag)
                        {
                            case 0:
                                Run_Flag = Boot_Update_Flag;
                                break;
                            case 1:
                                if (Diff_Time.Days >= 1)
                                    Run_Flag = false;
                                break;
                            case 2:
                                if (Diff_Time.Days >= 7)
                                    Run_Flag = false;
                                break;
                            case 3:
                                if (Diff_Time.Days >= 30)
                                    Run_Flag = false;
                                break;
                            case 4:
                                if (Diff_Time.Days >= 90)
                                    Run_Flag = false;
                                break;
                            case 5:
                                Run_Flag = true;
                                break;

                        }

                    }
                }
                else
                {
                    Run_Flag = Force_Update_Flag;
                }

                // The current time is saved on every start, so the interval counts from the last
                // start, not the last update.
                Tool_Fun.Save_To_Key("Start_UP", Current_Time.ToString());
            }
            catch (Exception ex)
            {
                // Any failure falls back to a normal start.
                Run_Flag = true;
            }

            return Run_Flag;
        }
        /// <summary>
        /// Binds Up_Flag's visibility to UI_Bind_Obj.Show_Update_info; setting that property is how
        /// Load_Lib shows the update marker.
        /// </summary>
        private void Set_Bind()
        {
            try
            {
                System.Windows.Data.Binding myBinding2 = new System.Windows.Data.Binding();
                myBinding2.Source = this.UI_Bind_Obj;
                myBinding2.Path = new PropertyPath("Show_Update_info");
                this.Up_Flag.SetBinding(UIElement.VisibilityProperty, myBinding2);
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Set_Bind", ex.Message);
            }

        }
        private TimeSpan Get_Time_Diff(DateTime T1, DateTime T2)
        {
            TimeSpan timeDiff = new TimeSpan();
            try
            {

                TimeSpan t1 = new TimeSpan(T1.Ticks); // 獲得兩個時間的時間刻度
                TimeSpan t2 = new TimeSpan(T2.Ticks);
                // Duration makes the result non-negative, so argument order does not matter; T1
                // three days before T2 gives 3 days. On an exception the zero TimeSpan is
                // returned.
                timeDiff = t1.Subtract(t2).Duration(); // TimeSpan對象的Subtract方法也可以計算兩個時間的差值

            }
            catch (Exception ex)
            {

            }
            return timeDiff;
        }
        /// <summary>
        /// Chooses the tray start mode. 0 always shows the window. Otherwise -h gives mode 2, a
        /// start without -b gives mode 0, and a -b boot start uses the saved Startup_Flag as the
        /// mode. Restart and cloud settings are applied afterwards in every case.
        /// </summary>
        private void Start_Up_Setting(int First_run_Flag)
        {
            if (First_run_Flag == 0)
            {
                Set_Tray(0);
            }
            else if (Hidden_FLag == true)
            {
                Set_Tray(2);
            }
            else if (this.Boot_Update_Flag == true)
            {
                Set_Tray(0);
            }
            else
            {
                Set_Tray(Convert.ToInt32(this.Setup_Obj_Page.Setup_info_obj.Startup_Flag));
            }
            Setup_Obj_Page.Set_Restart_action();
            Setup_Obj_Page.Set_Cloud_action();
           
        }

        private void Setup_Obj_Page_Setting_Event()
        {

            // Re-applies the saved scale whenever the settings page raises its event.
            Change_Window_Size(Setup_Obj_Page.Setup_info_obj.Scale_Flag);
        }
        /// <summary>
        /// Scale 5 is first replaced by the setup page's screen value. Values 0 to 4 set sizes from
        /// 700×400 upward in steps of 350×200, and 4 drops to 1820×1040 when the logical screen
        /// height is at most 1200. Other values keep the current size. Screen_info must exist;
        /// otherwise the error is logged.
        /// </summary>
        private void Change_Window_Size(int Change_value)
        {
            try
            {
                if (Change_value == 5)
                    Change_value = Setup_Obj_Page.Get_Screen_Value();
                switch (Change_value)
                {
                    case 0:
                        this.Width = 700;
                        this.Height = 400;
                        break;
                    case 1:
                        this.Width = 1050;
                        this.Height = 600;
                        break;
                    case 2:
                        this.Width = 1400;
                        this.Height = 800;
                        break;
                    case 3:
                        this.Width = 1750;
                        this.Height = 1000;
                        break;
                    case 4:
                        this.Width = 2100;
                        this.Height = 1200;
                        if (Screen_info.LogicalScreenHeight <= 1200)
                        {
                            this.Width = 1820;
                            this.Height = 1040;
                        }
                        break;
                }
                // A window taller than the screen is moved to the top-left corner. Otherwise it is
                // centred on the monitor that contains its current top-left point, using the
                // logical screen size. For example, 1400×800 on a 1920×1080 screen at 0,0 gives
                // Left 260 and Top 140.
                if (this.Height> Screen_info.LogicalScreenHeight)
                {
                    this.Left = 0;
                    this.Top = 0;
                }
                else
                {
                    decimal TMP_X = Convert.ToDecimal(this.Left);
                    decimal TMP_Y = Convert.ToDecimal(this.Top);
                    int X = Convert.ToInt32(TMP_X);
                    int Y = Convert.ToInt32(TMP_Y);
                    System.Windows.Forms.Screen Current_Sreen = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point(X, Y));
                    this.Left = Current_Sreen.Bounds.Left + (Screen_info.LogicalScreenWidth - this.Width) / 2;
                    this.Top = Current_Sreen.Bounds.Top + (Screen_info.LogicalScreenHeight - this.Height) / 2;
                }
               
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Change_Window_Size", ex.Message);
            }
        }

    }
    /// <summary>
    /// Treats two devices as equal when their HARDWAREID strings are identical under ordinal,
    /// case-sensitive comparison. The hash is taken from the same field, so it agrees with Equals.
    /// Both methods need a non-null HARDWAREID.
    /// </summary>
    public class DataComparer : IEqualityComparer<System_Device_Class>
    {
        public bool Equals(System_Device_Class x, System_Device_Class y)
        {

            return x.HARDWAREID == y.HARDWAREID;
        }

        public int GetHashCode(System_Device_Class obj)
        {
            return obj.HARDWAREID.GetHashCode();
        }
    }


}
