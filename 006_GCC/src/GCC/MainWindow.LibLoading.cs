/*
 * Sets up the main window's language, tray icon and window state, and loads the device libraries
 * listed in Lib_Obj, creating each one's user control with a shared event callback and this
 * window's handle. A first start calls Load_Lib(true): it reads the class map, loads every listed
 * library and rebuilds the device list. A USB change calls Load_Lib(false, list), which reloads,
 * replaces or removes single entries and queues classes with no local library for download. After
 * loading, the device count decides between restoring a device page and showing menu 7, and
 * Check_WEB_Sync may start a background web sync. That sync reports back through
 * Web_Sync_Obj_UI_Event. Show_Wait_Window and Close_Wait_Window bracket this work with an overlay.
 */
using GCC_Main_COMM_Fun;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.Windows.Media.Effects;
using System.Windows.Input;
using System.Runtime.Versioning;
using System.Reflection;
using System.Security.Principal;
using System.IO;
using Microsoft.Win32;

using System.Threading;
using System.Windows.Interop;
using ExtLIB_Loader_Lib;
using GBT_Comm_Fun;

namespace GCC
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Reads the system language, loads the "GCC" language resource for it into a new Lang
        /// object and sets the five menu button tooltips from it. The new Lang_Obj replaces the
        /// field's initial instance, so every later Get_Lang call uses this language. Window_Loaded
        /// calls this first because Show_Wait_Window and Set_Tray both read Lang_Obj. A failure is
        /// only logged, which leaves the tooltips unset.
        /// </summary>
        private void Set_UI_Lang()
        {
            try
            {
                Lang_Str = GCC_Main_COMM_Fun.Tool_Fun.Get_System_Lang();                
                Lang_Obj = new GCC_Main_COMM_Fun.Lang();
                Lang_Obj.Set_Lang_File_Resource(Lang_Str, "GCC");

                Fun_Menu_But_0.ToolTip = Lang_Obj.Get_Lang("Home");
                Fun_Menu_But_1.ToolTip = Lang_Obj.Get_Lang("Menu");
                Fun_Menu_But_2.ToolTip = Lang_Obj.Get_Lang("File drop");
                Fun_Menu_But_3.ToolTip = Lang_Obj.Get_Lang("Update center");
                Fun_Menu_But_4.ToolTip = Lang_Obj.Get_Lang("Setting");
            }
            catch (Exception Ex)
            {
                Log_Fun.Save_to_Log("Set_UI_Lang", Ex.Message);
            }
        }
   
       
        private void Set_Tray(int Sel)
        {
            // The tray icon comes from the icon embedded in the GCC assembly, read through a pack
            // URI.
            System.Drawing.Icon Temp_ico = new System.Drawing.Icon(
                                           System.Windows.Application.GetResourceStream(
                                           new System.Uri("pack://application:,,,/GCC;component/Images/00002.ico", UriKind.Absolute)).Stream);
            GCC_Tray.ButClick_Fun += GCC_Tray_ButClick_Fun;
           
            // The tray title is "GCC Ver" followed by the version the loader reports, and the
            // close entry is labelled in the current language.
            GCC_Tray.Create_Tray(Temp_ico, "GCC Ver" + ExtLIB_Loader_Lib.GCC_Lib_Loader_Class.Get_Ext_WIN32_LIB_Current_Version("NORRANO Control Center"), Lang_Obj.Get_Lang("Close GCC"));
            // Sel picks the start state: 0 shows the window normally; 1 hides it from screen and
            // taskbar and minimizes it; 2 does the same and also calls Show_Try(false) on the
            // tray. Any other value leaves the window as it is.
            switch (Sel)
            {
                case 0:
                    this.Visibility = Visibility.Visible;
                    this.ShowInTaskbar = true;                    
                    Set_Windows_Status(WindowState.Normal);
                    break;
                case 1://Min
                    this.Visibility = Visibility.Collapsed;
                    this.ShowInTaskbar = false;
                    Set_Windows_Status(WindowState.Minimized);
                    break;
                case 2://Close
                    this.Visibility = Visibility.Collapsed;
                    this.ShowInTaskbar = false;
                    Set_Windows_Status(WindowState.Minimized);
                    GCC_Tray.Show_Try(false);
                    break;


            }
        }
        /// <summary>
        /// Handles tray menu clicks. But_Sel 0 hides the tray and ends the process through
        /// Close_GCC(true). But_Sel 1 shows the window again: raising Topmost and then lowering it
        /// brings the window in front of others without keeping it on top. The state restore is
        /// deferred through Set_Windows_Status. Exceptions are swallowed, so a failed click does
        /// nothing.
        /// </summary>
        private void GCC_Tray_ButClick_Fun(object Sender, int But_Sel)
        {
            try
            {
                switch (But_Sel)
                {
                    case 0://Close                        
                        Close_GCC(true);
                        break;
                    case 1://Open  
                        this.Topmost = true;
                        this.Visibility = Visibility.Visible;
                        this.ShowInTaskbar = true;
                        Topmost = false;
                        Set_Windows_Status(WindowState.Normal);
                        break;
                }
            }
            catch (Exception) { }
        }    
        /// <summary>
        /// Queues the state change and Activate on the application dispatcher at Background
        /// priority rather than applying them at once. They therefore run after the pending layout
        /// and render work, such as the Visibility change callers set just before. Only the queuing
        /// is inside the try; errors raised later while the action runs are not caught here.
        /// </summary>
        private void Set_Windows_Status(WindowState Set_value)
        {
            try
            {
                System.Action action = () =>
                {
                    this.WindowState = Set_value;
                    this.Activate();
                };
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, action);
            }
            catch (Exception ex) 
            {
                Log_Fun.Save_to_Log("Set_Windows_Status",ex.Message);
            }
        }
        /// <summary>
        /// Removes the tray icon, then sends 0xF060 with zero parameters to the RGB sync control
        /// and every loaded user control, so they close their panels. Only Kill_Process true ends
        /// the process, with exit code 0. The hook calls this with false, so the process is not
        /// ended there.
        /// </summary>
        private void Close_GCC(bool Kill_Process)
        {
            if (GCC_Tray != null)
            {
                GCC_Tray.Show_Try(false);
            }

            //Close Device Penel Info 
            Send_Windows_Message_To_User_Control(0xF060, IntPtr.Zero, IntPtr.Zero, false);
            if (Kill_Process)
            {
                Environment.Exit(0);
            }
        }
        private void Display_Frame_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
         
        }
        //form btn near window's close-button or otherelse
        private void CornerBtnClick(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            try
            {                
                // Buttons are told apart by their XAML Name.
                switch (button.Name)
                {                   
                    // Minimise keeps the window in the taskbar; the instruction box is hidden in
                    // every case except BtnInstruction.
                    case "BtnMinimise":
                        this.Visibility = Visibility.Visible;
                        this.WindowState = WindowState.Minimized;
                        this.ShowInTaskbar = true; 
                        ShowInstructionBox(false);
                        break;
                    // Close only hides the window and its taskbar entry. The process and tray icon
                    // stay, and the window can come back from the tray or through messages 0x9990
                    // and 0x9991.
                    case "BtnClose":
                        //remove window
                        this.Visibility = Visibility.Collapsed;                        
                        this.ShowInTaskbar = false;
                        ShowInstructionBox(false);
                        break;
                    case "BtnInstruction":
                                                
                        // The instruction box opens only while Message_Area_Grid is not visible,
                        // so repeated clicks do not reopen it.
                        if (Message_Area_Grid.Visibility != Visibility.Visible)
                        {
                            ShowInstructionBox();
                                              
                        }

                        break;
                }
            }
            catch (Exception) { }


        }
        /// <summary>
        /// This only loads assemblies and creates no controls. Unless Force_Update_Flag is set,
        /// only the LanriNor assembly is loaded. Create_Lib_Instance must run afterwards,
        /// because it skips entries whose DLL_Assembly is null.
        /// </summary>
        private void Load_Lib_Thread()
        {
            try
            {
                Log_Fun.Save_to_Log("Load_Lib_Thread", "Start");
                // Fills Lib_Obj from the class map and the current device scan before the loop
                // reads Lib_List.
                Ini_Lib_Path();

               
                System.Reflection.Assembly Temp_Assmby;
                string asmName;              
                
                foreach (UserControl_Obj_Class Temp_UserControl_Obj in Lib_Obj.Lib_List)
                {
                    try
                    {
                        Log_Fun.Save_to_Log("Load_Lib_Thread", "Start Load Lib " + Temp_UserControl_Obj.Class_Name);
                        // Force_Update_Flag false marks an update run. In that case only the
                        // LanriNor.LanriNorControl entry gets an assembly, so Create_Lib_Instance
                        // creates just that control.
                        if (Force_Update_Flag == false)
                        {
                            if (Temp_UserControl_Obj.Class_Name.CompareTo("LanriNor.LanriNorControl") == 0)
                            {
                                // The path is the run folder plus the entry's relative LIB_Path.
                                // The loaded assembly is kept on the entry and also added to the
                                // shared Lib_Dll_List.
                                Temp_Assmby = GCC_Lib_Loader_Class.Get_Assembly(Tool_Fun.Get_Current_Run_Path() + "\\" + Temp_UserControl_Obj.LIB_Path);
                                Temp_UserControl_Obj.DLL_Assembly = Temp_Assmby;
                                (Lib_Obj.Lib_Dll_List).Add(Temp_Assmby);
                            }
                        }
                        else
                        {
                            Temp_Assmby = GCC_Lib_Loader_Class.Get_Assembly(Tool_Fun.Get_Current_Run_Path() + "\\" + Temp_UserControl_Obj.LIB_Path);
                            Temp_UserControl_Obj.DLL_Assembly = Temp_Assmby;
                            (Lib_Obj.Lib_Dll_List).Add(Temp_Assmby);
                        }
                        asmName = System.IO.Directory.GetCurrentDirectory();
                        Log_Fun.Save_to_Log("Load_Lib_Thread", "End Load Lib " + Temp_UserControl_Obj.Class_Name);
                    }
                    catch (Exception ex)
                    {
                        Log_Fun.Save_to_Log("GBT SW", ex.Message);
                    }
                }
                Log_Fun.Save_to_Log("Load_Lib_Thread", "End");
            }
            catch (Exception dw)
            {
                Log_Fun.Save_to_Log("GBT SW", dw.Message);
            }

        }
        /// <summary>
        /// Second step after Load_Lib_Thread. For each entry that has an assembly, it asks the
        /// loader for an instance of Class_Name and initializes the user control with the Event_Fun
        /// callback and this window's handle. m_HandleSource must already be set by
        /// Set_Windows_Hook; otherwise reading its Handle throws inside the per-entry try, and that
        /// entry is logged and skipped.
        /// </summary>
        private void Create_Lib_Instance()
        {

            try
            {                
                Log_Fun.Save_to_Log("Create_Lib_Instance", "Start");               
                // May be null when Event_Fun cannot be bound; it is passed on as it is.
                System.Delegate Temp_GCC_Callback = Get_Delegate_Fun();
                for (int i = 0; i < Lib_Obj.Lib_List.Count; i++)
                {
                    try
                    {                        
                        UserControl_Obj_Class Temp_Obj = Lib_Obj.Lib_List[i];
                        Log_Fun.Save_to_Log("Create_Lib_Instance", Temp_Obj.Class_Name);
                        if (Temp_Obj.DLL_Assembly != null)
                        {
                            Temp_Obj.Ini_User_Control(GCC_Lib_Loader_Class.Get_Instance(Temp_Obj.DLL_Assembly, Temp_Obj.Class_Name), Temp_GCC_Callback, m_HandleSource.Handle);                            
                        }
                        Log_Fun.Save_to_Log("Create_Lib_Instance", "End_Create_Lib_Instance");
                    }
                    catch (Exception ex)
                    {
                        Log_Fun.Save_to_Log("GBT SW", ex.Message);
                    }
                }
               
                Log_Fun.Save_to_Log("Create_Lib_Instance", "End");
               
                
            }
            catch (Exception dw)
            {
                Log_Fun.Save_to_Log("GBT SW", dw.Message);
            }
        }
        /// <summary>
        /// Runs the same page decision that ends Load_Lib, without loading anything. With devices:
        /// a first start opens menu 1 and page 0 and calls Check_WEB_Sync(1). A later call either
        /// starts an update when Need_Update is set, or reopens the page that matches
        /// Current_Page_Nav. Without devices: a first start with Check_installed_Outher_Lib
        /// returning 0 calls Check_WEB_Sync(0); every other case shows menu 7 and calls
        /// Check_WEB_Sync(1). Check_WEB_Sync does nothing while Download_Lib_List is empty.
        /// </summary>
        private void Show_Device_Page(bool Ini_flag = true, bool Need_Update = false)
        {
            Log_Fun.Save_to_Log("Show_Device_Page", "Start");
            try
            {

                Create_Device_List();
                if (Device_List.Count != 0)
                {
                    if (Ini_flag == true)
                    {
                        Set_Menu(1);
                        Menu_Select(0);
                        Check_WEB_Sync(1);

                    }
                    else
                    {
                        
                        if (Need_Update == true)
                        {
                            Update_Key = "Update_List";
                            Check_WEB_Sync(1);

                        }
                        else
                        {
                            Set_Menu(1);
                          
                            // Card page maps to menu item 0, both Cap pages to item 1, and any
                            // other page back to item 0.
                            switch (Page_Nav.Current_Page_Nav)
                            {
                                case Nav_Class.Page_Nav_enum.Card_Page:
                                    Menu_Select(0);
                                    break;
                                case Nav_Class.Page_Nav_enum.Cap_Page:
                                case Nav_Class.Page_Nav_enum.Cap_Page_2:
                                    Menu_Select(1);
                                    break;
                                default:
                                    Menu_Select(0);
                                    break;

                            }
                            
                        }
                    }

                


                }
                else
                {
                    if (Ini_flag == true)
                    {
                        if (GCC_Lib_Loader_Class.Check_installed_Outher_Lib() == 0)
                        {

                            // Clearing Force_Update_Flag turns this start into an update run
                            // before the sync is requested in mode 0.
                            Force_Update_Flag = false;
                            Update_Key = "Update_List";
                            Check_WEB_Sync(0);

                        }
                        else
                        {
                            Update_Key = "Update_List";
                            Menu_Select(7);
                            Check_WEB_Sync(1);
                        }

                    }
                    else
                    {
                        Update_Key = "Update_List";
                        Menu_Select(7);
                        Check_WEB_Sync(1);
                    }
                    Log_Fun.Save_to_Log("Show_Device_Page", "No Device:" + Device_List.Count.ToString());

                }
                // The overlay is closed on every path that does not throw.
                Close_Wait_Window();
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("GBT SW", ex.Message);
            }

        }
        /// <summary>
        /// Loads or reloads device libraries, then chooses the page to show. Ini_flag true loads
        /// every entry of the class map and creates the RGB sync and update center objects.
        /// Ini_flag false needs a non-null ReLoad_Class_List from Check_USB_Change and works
        /// through it entry by entry. A null list throws at Count, which the outer catch logs after
        /// closing the overlay. Both modes end by rebuilding Device_List and running the same page
        /// decision as Show_Device_Page. Here the no-device branches of a later call only show menu
        /// 7 and do not request a sync.
        /// </summary>
        public void Load_Lib(bool Ini_flag = true, List<GCC_Main_COMM_Fun.USB_Change_Lib_Class> ReLoad_Class_List = null)
        {

            try
            {
                // Set when an attached device has no library installed. It makes the final step
                // start an update instead of restoring the previous page.
                Boolean Need_Update = false;
                Log_Fun.Save_to_Log("Load_Lib", "Start_Load_Lib ");
                System.Delegate Temp_GCC_Callback = Get_Delegate_Fun();
                int Class_index;
                if (Ini_flag == true)
                {
                    //Get lib from config file
                    Ini_Lib_Path();


                    foreach (UserControl_Obj_Class Temp_UserControl_Obj in Lib_Obj.Lib_List)
                    {


                        try
                        {
                            Log_Fun.Save_to_Log("[MSG 004-1]", "Start Load Lib " + Temp_UserControl_Obj.Class_Name);

                            // The loader gets the class name and relative path. Lib_Dll_List is
                            // passed by ref so the loader can record the assemblies it loads in
                            // the shared list.
                            Temp_UserControl_Obj.Ini_User_Control(GCC_Lib_Loader_Class.Load_Lib(Temp_UserControl_Obj.Class_Name, Temp_UserControl_Obj.LIB_Path, ref Lib_Obj.Lib_Dll_List), Temp_GCC_Callback, m_HandleSource.Handle);                                                       
                            var asmName = System.IO.Directory.GetCurrentDirectory();
                            Log_Fun.Save_to_Log("[MSG 004-2]", "End Load Lib " + Temp_UserControl_Obj.Class_Name);
                        }
                        catch (Exception ex)
                        {
                            Log_Fun.Save_to_Log("GBT SW", ex.Message);
                        }
                    }

                    Log_Fun.Save_to_Log("[MSG 005]", "End Load Lib");
                    // RGB sync and the update center are created only on a full load, after all
                    // libraries exist.
                    Ini_RGB_Sync_Obj();
                    Ini_Update_Center_Obj();
                }
                else
                {
                    //Create Chang Lib List
                    for (Class_index = 0; Class_index < ReLoad_Class_List.Count; Class_index++)
                    {
                        try
                        {
                            // Exact class-name match against the loaded entries; -1 means the
                            // class is not in Lib_List yet.
                            int index = Lib_Obj.Lib_List.FindIndex(X => X.Class_Name.CompareTo(ReLoad_Class_List[Class_index].Lib_Class_Name) == 0);
                            if (index != -1)
                            {
                                //Close Unuse Lib
                                if (ReLoad_Class_List[Class_index].USB_Status == false)
                                {                                    
                                    
                                    // The replacement entry copies only name and path, so a reload
                                    // starts from a fresh object rather than reusing the old
                                    // control.
                                    UserControl_Obj_Class Temp_Lib = new UserControl_Obj_Class();
                                    Temp_Lib.Class_Name = Lib_Obj.Lib_List[index].Class_Name;
                                    Temp_Lib.LIB_Path = Lib_Obj.Lib_List[index].LIB_Path;

                                    // Keyboard, mouse and Sidekick monitor classes can serve
                                    // several devices. Before removing one of them, the code
                                    // checks whether another device of the class is still
                                    // attached.
                                    if (Temp_Lib.Class_Name.IndexOf("ucKeyboard.Kb_Controler") != -1 ||
                                        Temp_Lib.Class_Name.IndexOf("ucMouse.Ms_Controler") != -1 || Temp_Lib.Class_Name.IndexOf("ucMonitor.Sidekick") != -1)
                                    {

                                        // CHECK_GV makes Check_USB_Change map every current device
                                        // when the device count is unchanged. A substring match on
                                        // the class name then means the class is still needed. The
                                        // call also waits 500 ms and rescans.
                                        int CGV_Index = Check_USB_Change("CHECK_GV").FindIndex(X => X.Lib_Class_Name.IndexOf(Temp_Lib.Class_Name) != -1);
                                        if (CGV_Index != -1)
                                        {

                                            Log_Fun.Save_to_Log("[MSG 004-5]", "Start ReLoad Lib " + ReLoad_Class_List[Class_index].Lib_Class_Name);
                                            // Still needed: the class is reloaded into a new entry
                                            // stored at the same index, so list order is kept.
                                            Temp_Lib.Ini_User_Control(GCC_Lib_Loader_Class.Load_Lib(Temp_Lib.Class_Name, Temp_Lib.LIB_Path, ref Lib_Obj.Lib_Dll_List), Temp_GCC_Callback, m_HandleSource.Handle);
                                            Lib_Obj.Lib_List[index] = null;
                                            Lib_Obj.Lib_List[index] = Temp_Lib;
                                            Log_Fun.Save_to_Log("[MSG 004-6]", "End ReLoad Lib " + Temp_Lib.Class_Name);
                                        }
                                        else
                                        {
                                            // Not needed: the control is sent 0xF060 with both
                                            // parameters set to -1 before its entry is removed
                                            // from Lib_List.
                                            Lib_Obj.Lib_List[index].ucMessage_handler_fun(0xF060, new IntPtr(-1), new IntPtr(-1));
                                            Lib_Obj.Lib_List[index] = null;
                                            Lib_Obj.Lib_List.RemoveAt(index);
                                        }
                                    }
                                    else
                                    {
                                        Lib_Obj.Lib_List[index].ucMessage_handler_fun(0xF060, new IntPtr(-1), new IntPtr(-1));
                                        Lib_Obj.Lib_List[index] = null;
                                        Lib_Obj.Lib_List.RemoveAt(index);
                                    }

                                }
                                else
                                {
                                    // For an arrival of a class already listed, only an entry
                                    // without a live controller is reloaded. A control that
                                    // already exists is left untouched, so repeated arrival events
                                    // do nothing.
                                    if (Lib_Obj.Lib_List[index].UI_Controler == null)
                                    {                                            
                                            UserControl_Obj_Class Temp_Lib = new UserControl_Obj_Class();
                                            Temp_Lib.Class_Name = Lib_Obj.Lib_List[index].Class_Name;
                                            Temp_Lib.LIB_Path = Lib_Obj.Lib_List[index].LIB_Path;
                                            Log_Fun.Save_to_Log("[MSG 004-3]", "Start ReLoad Lib " + Temp_Lib.Class_Name);

                                            Temp_Lib.Ini_User_Control(GCC_Lib_Loader_Class.Load_Lib(Temp_Lib.Class_Name, Temp_Lib.LIB_Path, ref Lib_Obj.Lib_Dll_List), Temp_GCC_Callback, m_HandleSource.Handle);
                                            Lib_Obj.Lib_List[index] = null;
                                            Lib_Obj.Lib_List[index] = Temp_Lib;
                                            Log_Fun.Save_to_Log("[MSG 004-4]", "End ReLoad Lib " + Temp_Lib.Class_Name);                                       
                                    }
                                    
                                }                              
                            }
                            else
                            {
                                // The class is not listed. When Get_Lib_Path returns true the
                                // entry is searched for again in Lib_List, and loaded in place if
                                // it is now there.
                                if (Lib_Obj.Get_Lib_Path(ReLoad_Class_List[Class_index].Lib_Class_Name)== true)
                                {
                                    
                                    UserControl_Obj_Class Temp_Lib = Lib_Obj.Lib_List.Find(X => X.Class_Name.CompareTo(ReLoad_Class_List[Class_index].Lib_Class_Name) == 0);
                                    if(Temp_Lib!=null)
                                    {
                                        Log_Fun.Save_to_Log("[MSG 004-5]", "Start ReLoad Lib " + ReLoad_Class_List[Class_index].Lib_Class_Name);
                                        Temp_Lib.Ini_User_Control(GCC_Lib_Loader_Class.Load_Lib(Temp_Lib.Class_Name, Temp_Lib.LIB_Path, ref Lib_Obj.Lib_Dll_List), Temp_GCC_Callback, m_HandleSource.Handle);
                                        Log_Fun.Save_to_Log("[MSG 004-6]", "End ReLoad Lib " + Temp_Lib.Class_Name);
                                    }

                                }
                                else
                                {

                                    //Download From Web
                                    if (ReLoad_Class_List[Class_index].USB_Status == true)
                                    {                                        
                                        if (Download_Lib_List.FindIndex(X => X == ReLoad_Class_List[Class_index].Lib_Class_Name) == -1)
                                        {
                                            Download_Lib_List.Add(ReLoad_Class_List[Class_index].Lib_Class_Name);
                                        }
                                        Log_Fun.Save_to_Log("[MSG 003-2]", "USB_Status:" + ReLoad_Class_List[Class_index].USB_Status.ToString() + " Class_name:" + ReLoad_Class_List[Class_index].Lib_Class_Name);
                                        UI_Bind_Obj.Show_Update_info = Visibility.Visible;
                                        Need_Update = true;
                                        
                                        String info_string = "";
                                        try
                                        {
                                            
                                            // If the language lookup throws, the fixed English
                                            // text below is used instead.
                                            info_string =  Lang_Obj.Get_Lang("Need Run Update");
                                        }
                                        catch (Exception)
                                        {

                                            info_string = "A new device has been found, and components need to be updated!";
                                        }

                                        // The class name is appended in brackets, for example
                                        // "...(ucMouse.Ms_Controler)".
                                        info_string += "(" + ReLoad_Class_List[Class_index].Lib_Class_Name + ")";

                                        Pop_Msg(info_string);
                                    }
                                
                                }
                            }                 
                        }
                        catch(Exception ex)
                        {
                            GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("GBT SW", ex.Message);
                        }
                        
                    }
                }
                // Device_List is rebuilt from the current Lib_List after every load path, so the
                // count tested next reflects the reload.
                Create_Device_List();
                Log_Fun.Save_to_Log("[MSG 009]", "Create_Device_List()");
                if (Device_List.Count != 0)
                {
                    if (Ini_flag == true)
                    {
                        Set_Menu(1);
                        Menu_Select(0);
                        Check_WEB_Sync(1);
                    }
                    else
                    {
                        if (Need_Update==true)
                        {
                            
                            Update_Key = "Update_List";
                            Check_WEB_Sync(1);

                        }
                        else
                        {
                            // No update is needed, so the page that matches the current navigation
                            // state is reopened: Card page gives item 0, either Cap page gives
                            // item 1, and any other page gives item 0.
                            Set_Menu(1);
                            switch (Page_Nav.Current_Page_Nav)
                            {
                                case Nav_Class.Page_Nav_enum.Card_Page:
                                    Menu_Select(0);
                                    break;
                                case Nav_Class.Page_Nav_enum.Cap_Page:
                                case Nav_Class.Page_Nav_enum.Cap_Page_2:
                                    Menu_Select(1);
                                    break;
                                default:
                                    Menu_Select(0);
                                    break;

                            }                            
                        }
                    }

                }
                else
                {
                    if (Ini_flag == true)
                    {
                        // When the loader reports 0 here, an update run in mode 0 is started; any
                        // other value only shows menu 7.
                        if (GCC_Lib_Loader_Class.Check_installed_Outher_Lib() == 0)
                        {

                            Force_Update_Flag = false;
                            Update_Key = "Update_List";
                            Check_WEB_Sync(0);

                        }
                        else
                        {
                            Menu_Select(7);
                        }

                    }
                    else
                    {
                        Menu_Select(7);
                    }
                    Log_Fun.Save_to_Log("[MSG 009]", "No Device:" + Device_List.Count.ToString());

                }
                Close_Wait_Window();
                Log_Fun.Save_to_Log("[MSG 009]", "Load_Lib()");
            }
            catch (Exception Ex)
            {
                // The overlay is closed on failure too, so gridMain is made visible even when
                // loading throws.
                Close_Wait_Window();
                Log_Fun.Save_to_Log("GBT SW", Ex.Message);
            }
        }
        /// <summary>
        /// Empties the device grid, navigates the display frame to the loading page and hides the
        /// sync button.
        /// </summary>
        private void Show_Land_Page()
        {
            S_Device_Grid.Children.Clear();
            Display_Frame.Navigate(L_Page);
            Sync_But.Visibility = Visibility.Collapsed;
        }
        private void Ini_RGB_Sync()
        {

            // Picks the devices with the RGB sync capability out of Device_List, which is passed
            // by ref, into mDevice_List. Sync settings are applied only when at least one such
            // device exists.
            this.mDevice_List = Device_Info_Class.Get_Device_List_From_Cap(GBT_Comm_Fun.Capability_Keys.CAP_KEY_RGB_SYNC, ref Device_List);
            if (mDevice_List.Count != 0)
            {
                Set_Device_RGB_Sync_By_Flag();
                Log_Fun.Save_to_Log("[MSG 009]", "Have RGB Sync Device:" + mDevice_List.Count.ToString());
            }          
        }
        /// <summary>
        /// Fills the wait overlay. IS_Start true uses a Load_UC animation with no progress bar, for
        /// the first start. False uses a 60×60 Spinner and shows the progress bar reset to 0. Both
        /// paths clear the panel before adding the shared Start_text, so that text block is moved
        /// rather than added twice. Both need Lang_Obj loaded.
        /// </summary>
        private void Show_Wait_Window(bool IS_Start = false)
        {
            if(IS_Start)
            {
                LUC = new Load_UC();                
                Wait_Panel.Children.Clear();
                Wait_Panel.Children.Add(LUC);
                Wait_Panel.Children.Add(Start_text);
                Start_text.Text = Lang_Obj.Get_Lang("Please Wait") + "...";
                Wait_Pro.Visibility = Visibility.Collapsed;
                Wait_Message_View.Visibility = Visibility.Visible;
            }
            else
            {
                Spinner Temp = new Spinner();
                Temp.Width = 60;
                Temp.Height = 60;
                Wait_Panel.Children.Clear();
                Start_text.Text = Lang_Obj.Get_Lang("Please Wait") + "...";
                Wait_Panel.Children.Add(Temp);
                Wait_Panel.Children.Add(Start_text);
                Wait_Pro.Visibility = Visibility.Visible;
                Wait_Pro.Value = 0;
                Wait_Message_View.Visibility = Visibility.Visible;
            }           
        }
        private void Set_Start_Text(String Msg)
        {
            // Marshalled through Adapter.Invoke so worker threads can call it. The text changes
            // only while the overlay is visible, so messages arriving after Close_Wait_Window are
            // dropped.
            Adapter.Invoke((obj =>
            {
                if (Wait_Message_View.Visibility== Visibility.Visible)
                {
                    Start_text.Text = Msg;
                }
            }), null);

        }
        /// <summary>
        /// Ends the wait state: shows gridMain, hides the overlay, drops the Load_UC and clears the
        /// panel. A second call just repeats the same assignments.
        /// </summary>
        private void Close_Wait_Window()
        {
            if(gridMain.Visibility != Visibility.Visible)
            {
                gridMain.Visibility = Visibility.Visible;
            }
            Wait_Message_View.Visibility = Visibility.Collapsed;
            LUC = null;
            Wait_Panel.Children.Clear();
        }
        /// <summary>
        /// Thread-style entry that opens a separate LoadWindow, replacing the one held in
        /// Temp_Window. Args must be a boxed bool; any other value throws at the cast before the
        /// try. If showing fails, the in-window overlay is closed as well.
        /// </summary>
        private void Show_Load_Windows(object Args)
        {
            Temp_Window = new LoadWindow();
            Boolean Style = (Boolean)Args ;
            try
            {
                Temp_Window.Set_Style(Style);
                Temp_Window.Set_Mesage(Lang_Obj.Get_Lang("Please Wait"));
                Temp_Window.Show();
            }
            catch (Exception Ex)
            {
                Log_Fun.Save_to_Log("Show_Load_Windows", Ex.Message);

                Close_Wait_Window();
            }
        }      
        private void Ini_Lib_Path()
        {
            try
            {
                Log_Fun.Save_to_Log("[MSG 001]", "Ini_Lib_Path");                
                // A zero result from reading the class map skips the device scan and path lookup,
                // and Lib_List keeps whatever it held.
                if (Lib_Obj.Get_Class_Map_From_File() != 0)
                {
                    Log_Fun.Save_to_Log("[MSG 001]", "Start Search_All_Devices Start");
                    // The device scan runs first and Get_Lib_Path after it, so path lookup follows
                    // the freshest Search_Obj.Devices_List.
                    Search_Obj.Search_All_Devices();
                    Log_Fun.Save_to_Log("[MSG 001]", "Start Search_All_Devices count:"+ Search_Obj.Devices_List.Count.ToString());
                    Get_Lib_Path();
                    Log_Fun.Save_to_Log("[MSG 001]", "Get_Lib_Path");
                }
            }
            catch (Exception Ex)
            {
                Log_Fun.Save_to_Log("Ini_Lib_Path", Ex.Message);
            }
        }
        public void Get_Web_Sync_From_File()
        {
            try
            {
                
                
                // GCCUpdate.txt is read from the application base folder, not the current
                // directory.
                string Temp_path = AppDomain.CurrentDomain.BaseDirectory + "\\GCCUpdate.txt";

                if (File.Exists(Temp_path))
                {
                   string fileString = File.ReadAllText(Temp_path);
                   // The file holds a JSON list of UpdateItemInfo. It replaces Update_List and is
                   // processed with no show list and a true flag. When the file is missing, a web
                   // sync in mode 0 is requested instead.
                   Update_List = ( List<UpdateItemInfo>)Json_Fun.From_Json_String(fileString, typeof(List<UpdateItemInfo>));
                   
                    Get_Update_info_List(Update_List, null, true);
                }
                else
                {
                    Check_WEB_Sync(0);
                }
                
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Get_Web_Sync_From_File", ex.Message);
            }
            

        }

        public void Check_WEB_Sync(int Fun_Sel)
        {
            try
            {

                // Nothing happens while Download_Lib_List is empty, so callers can invoke this
                // freely after a load that queued no downloads.
                if (Download_Lib_List.Count != 0)
                {
                    // The LIB\Download folder under the run path is created before the sync thread
                    // starts.
                    Check_Folder();

                    Log_Fun.Save_to_Log("[MSG 006]", "Check_WEB_Sync:Get MB Update LIB");
                    UserControl_Obj_Class Temp_Obj = Lib_Obj.Lib_List.Find(X => X.Class_Name.CompareTo("LanriNor.LanriNorControl") == 0);

                    // The update run needs the LanriNor control. If its entry exists but has no
                    // controller, the control is loaded and Device_List rebuilt; a failure here is
                    // logged and the sync still starts.
                    if (Temp_Obj != null && Temp_Obj.UI_Controler == null)
                    {
                        try
                        {
                            
                            System.Delegate Temp_GCC_Callback = Get_Delegate_Fun();
                            Temp_Obj.Ini_User_Control(GCC_Lib_Loader_Class.Load_Lib(Temp_Obj.Class_Name, Temp_Obj.LIB_Path, ref Lib_Obj.Lib_Dll_List), Temp_GCC_Callback, m_HandleSource.Handle);
                            Create_Device_List();
                        }
                        catch (Exception ex)
                        {
                            Log_Fun.Save_to_Log("Check_WEB_Sync", ex.Message);
                        }
                    }
                    Log_Fun.Save_to_Log("[MSG 006-1]", "Check_WEB_Sync:Get MB Update LIB Success");
                    if (Fun_Sel == 1)
                    {
                        Get_Web_Sync_OK = false;
                    }
                    else
                    {
                        Get_Web_Sync_OK = false;
                    }
                    

                    // The sync runs on its own background thread, so it does not keep the process
                    // alive at exit. Its result comes back through Web_Sync_Obj.UI_Event, which
                    // Window_Loaded routes to Web_Sync_Obj_UI_Event.
                    Web_Sync_Thread = new Thread(new ParameterizedThreadStart(Web_Sync_Obj.Start_Web_Sync));
                    Web_Sync_Thread.IsBackground = true;

                    ExtLIB_Loader_Lib.Web_Sync_Class.Web_Sync_Args_CLass Args_Temp = new ExtLIB_Loader_Lib.Web_Sync_Class.Web_Sync_Args_CLass();
                    // The argument refers to the same List object as Download_Lib_List, not a
                    // copy.
                    Args_Temp.Lib_List = Download_Lib_List;
                    Args_Temp.Fun_Sel = Fun_Sel;
                    Web_Sync_Thread.Start(Args_Temp);



                }

            }
            catch (Exception Ex)
            {
                Log_Fun.Save_to_Log("Check_WEB_Sync", Ex.Message);
            }

        }
        private void Check_Folder()
        {
            try
            {
                string Download_folder = GCC_Main_COMM_Fun.Tool_Fun.Get_Current_Run_Path() + "\\LIB\\Download";
                if (!System.IO.Directory.Exists(Download_folder))
                {
                    System.IO.Directory.CreateDirectory(Download_folder);
                }
            }
            catch (Exception Ex)
            {
                Log_Fun.Save_to_Log("Cheeck_Folder", Ex.Message);
            }
        }
        /// <summary>
        /// Receives the web sync result. Both update lists are emptied, or created if null, so each
        /// sync replaces the previous contents. The event entries are then scanned for the "LIB
        /// Update" options, and the sync object's lists are copied in. Fource_Flag 1 clears
        /// Force_Update_Flag and hands the lists to Get_Update_info_List. Any other value shows
        /// "Get Update info" and passes Fun_Sel to Get_User_Control_Update_Info.
        /// </summary>
        private void Web_Sync_Obj_UI_Event(List<Device_Capability_Desp> ltEventargs)
        {
            int Fun_Sel = -1,Fource_Flag = -1;
            if(Update_List!=null)
            {
                Update_List.Clear();
            }
            else
            {
                Update_List = new List<UpdateItemInfo>();
            }
            if(Show_Update_List!=null)
            {
                Show_Update_List.Clear();
            }
            else
            {
                Show_Update_List = new List<UpdateItemInfo>();
            }
                
                

            if (ltEventargs != null)
            {
                foreach (Device_Capability_Desp Temp in ltEventargs)
                {
                    // An entry is taken only when its category ID is -1, its name is "LIB Update",
                    // and Support_Flag OR 0x40 equals 0x40, which holds only for Support_Flag 0 or
                    // 0x40.
                    if ((Temp.Support_Flag | 0x40) == 0x40 &&
                        Temp.Device_Category_ID == -1 &&
                        Temp.Device_Desp_Name.CompareTo("LIB Update") == 0)
                    {
                        

                        try
                        {                                                 
                            // A missing key keeps the previous value, -1 at the start or the value
                            // from an earlier matching entry. Text that does not parse as an int
                            // gives -1, so the last matching entry wins.
                            if (Temp.Ext_Desp.ContainsKey("Fun_Sel") && int.TryParse(Temp.Ext_Desp["Fun_Sel"], out Fun_Sel) == false)
                            {
                                Fun_Sel = -1;
                            }

                            if (Temp.Ext_Desp.ContainsKey("Fource_Flag") && int.TryParse(Temp.Ext_Desp["Fource_Flag"], out Fource_Flag) == false)
                            {
                                Fource_Flag = -1;
                            }

                        }
                        catch (Exception)
                        {
                            // An exception while reading options replaces both lists with new
                            // empty ones before the copy below.
                            Update_List = new List<UpdateItemInfo>();
                            Show_Update_List = new List<UpdateItemInfo>();
                        }
                    }
                }
            }
            if(Update_List!=null)
            {
                foreach (UpdateItemInfo T_item in Web_Sync_Obj.Update_List)
                {
                    Update_List.Add(T_item);
                }

            }
            
            if (Show_Update_List != null)
            {
                foreach (UpdateItemInfo T_item in Web_Sync_Obj.Show_Update_List)
                {
                    Show_Update_List.Add(T_item);
                }
            }
            

            if (Fource_Flag == 1)
            {
                Force_Update_Flag = false;
                Get_Update_info_List(Update_List, Show_Update_List, true);
            }
            else
            {
                Set_Start_Text("Get Update info");
                Get_User_Control_Update_Info(Update_List, Show_Update_List, Fun_Sel);
            }
        }
        private Delegate Get_Delegate_Fun()
        {
            try
            {

                // Reflection finds the public instance method Event_Fun and binds it to
                // GBT_Capability_Event_delegate on this window. GetMethod(string) sees only public
                // members, so Event_Fun must stay public. If it is missing or its signature does
                // not fit, CreateDelegate throws and null is returned.
                MethodInfo Temp_args = this.GetType().GetMethod("Event_Fun");
                Delegate callbackDelegate;
                callbackDelegate = Delegate.CreateDelegate(typeof(GBT_Comm_Fun.GBT_Capability_Event_delegate), this, Temp_args);
                return callbackDelegate;
            }
            catch (Exception )
            {

                return null;
            }
           
        }
        private void Set_Monitor_Reg_Fun(Device_Capability_Desp Temp_Cap)
        {          
            // Runs on the Adapter context. It finds the user control for the monitor capability
            // matching Temp_Cap and, if that controller has a public Register_Hotkey method,
            // invokes it with this window's handle as the only argument. Every failure is
            // swallowed.
            Adapter.Invoke(obj =>
            {
                try
                {
                    object[] objs = new object[1];
                    //  Get Handle
                    objs[0] = this.m_HandleSource.Handle;
                    //Find Monitor Lib
                    UserControl_Obj_Class Target_lib = Find_Sel_UserControl(GBT_Comm_Fun.Capability_Keys.CAP_KEY_MONITOR, Temp_Cap);
                    if (Target_lib != null)
                    {
                        IGBT_Usercontrol_Interface Monitor_interface = Target_lib.UI_Controler;

                        if (Monitor_interface != null)
                        {
                            //call REF Hot-Key button ID
                            System.Reflection.MethodInfo mi_end = Monitor_interface.GetType().GetMethod("Register_Hotkey");

                            if (mi_end != null)
                            {

                                mi_end.Invoke(Monitor_interface, objs);


                            }
                        }

                    }
                }
                catch (Exception)
                {


                }
            }, null);
        }
        /// <summary>
        /// Callback handed to every library through Get_Delegate_Fun. Each event list goes to
        /// Process_Event_Fun on a new background thread, so the library's call returns at once.
        /// Events are processed concurrently, with no guaranteed order between them.
        /// </summary>
        public void Event_Fun(List<Device_Capability_Desp> ltEventargs)
        {
            try
            {
                Thread process_Event_Fun = new Thread(new ParameterizedThreadStart(Process_Event_Fun)) { IsBackground = true };
                process_Event_Fun.Start(ltEventargs);
            }
            catch (Exception ex)
            {
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Event_Fun", ex.Message);
            }


        }


    }
}
