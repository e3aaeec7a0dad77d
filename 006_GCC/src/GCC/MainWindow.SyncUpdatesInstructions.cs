/*
 * Keeps lighting sync across devices, gathers update information from the loaded device libraries,
 * and shows the instruction overlays for the main window. Turning sync on or off rebuilds the
 * shared Sync_Info list, saves each device's sync state as JSON under the "Sync_info" key, then
 * sends the list to every RGB library and to the sync control. The update flow queries each Update
 * Center library, waits while Do_Update_Flag is set, merges the returned JSON lists into
 * Update_List and Ext_Desp, and picks which update page to show from Boot_Update_Flag and
 * Force_Update_Flag. The instruction boxes share Message_Area_Grid: each is created on show and
 * removed, unsubscribed and dropped on hide.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Threading;
using GCC_Main_COMM_Fun;
using GBT_Comm_Fun;
using ExtLIB_Loader_Lib;
using System.Windows.Navigation;
using Newtonsoft.Json;

namespace GCC
{
    public partial class MainWindow : Window
    {
        #region RGB Sync

        /// <summary>
        /// Turns lighting sync on or off for every device in mDevice_List. Both paths end in
        /// Set_Sync_info_To_Device, which saves the state and sends Sync_Info to the libraries.
        /// Only devices that have an RGB library get an entry in Sync_Info.
        /// </summary>
        private void Set_All_Device_RGB_Sync_Status(bool Status)
        {
            if (Status)
            {
                // Clears Sync_Info and tells the sync control about the empty list, so the loop
                // below builds the list from scratch.
                Stop_RGB_Sync();
                for (int i = 0; i < mDevice_List.Count; i++)
                {
                    Device_Info_Class temp_info = mDevice_List[i];
                    // Every device is marked and gets its sync border, even one with no RGB
                    // library; such a device just gets no Sync_Info entry.
                    temp_info.isSync = Status;
                    Device_Sync_Info Temp_sync_info = new Device_Sync_Info();
                    Temp_sync_info.Device_Category_ID = (Category_ID_Enum)temp_info.Device_Cap.Device_Category_ID;
                    Temp_sync_info.Device_ID = temp_info.Device_Cap.Device_ID;
                    Temp_sync_info.Support_Flag = Capability_Keys.RGB;
                    Set_Sync_Border_Status(i, Visibility.Visible);
                    // Gives the position in Lib_Obj.Lib_List of the RGB library for this device,
                    // or -1 if it has none.
                    int iIndex = Device_Info_Class.Find_Lib_Index(Capability_Keys.RGB, temp_info.Device_Cap, Device_List);
                    if (iIndex != -1)
                    {
                        Temp_sync_info.syncRGB = Lib_Obj.Lib_List[iIndex].ucSyncRGB;
                        // Skips a device already in the list with the same category and ID, so
                        // each pair appears at most once.
                        if (Sync_Info.FindIndex(new Predicate<Device_Sync_Info>((Device_Sync_Info X) => X.Device_Category_ID == Temp_sync_info.Device_Category_ID && X.Device_ID == Temp_sync_info.Device_ID)) == -1)
                        {
                            Sync_Info.Add(Temp_sync_info);
                        }
                    }
                }

                Set_Sync_info_To_Device();
                // Shows the shared sync control only when the RGB page is open; on other pages the
                // current view stays as it is.
                if (Page_Nav.Current_Cap == Capability_Keys.RGB)
                {
                    Display_Frame.Navigate(RGB_Sync_Obj.RGB_Sync_Control.UI_Controler);
                }
            }
            else
            {
                // Turning sync off clears every device's flag and sends an empty Sync_Info, so
                // each library leaves sync mode.
                foreach (Device_Info_Class temp_info in mDevice_List)
                {
                    temp_info.isSync = Status;
                }
                Sync_Info.Clear();
                Set_Sync_info_To_Device();
                // Reads mDevice_List[0], so the list must hold at least one device. After sync
                // ends, the view moves to the first device's own RGB page, if that device has an
                // RGB library.
                int iIndex = Device_Info_Class.Find_Lib_Index(Capability_Keys.RGB, mDevice_List[0].Device_Cap, Device_List);
                if (iIndex != -1)
                {
                    Page_Nav.Current_Device_But = mDevice_List[0].Device_Cap;
                    Page_Nav.Current_Cap = Capability_Keys.RGB;
                    SetUI_To_Current_Device();
                    Display_Frame.Navigate(Lib_Obj.Lib_List[iIndex].UI_Controler);
                }


            }
        }
        /// <summary>
        /// Empties Sync_Info and sends the empty list to the sync control. The null checks let this
        /// run before the sync control has been loaded; any other failure is logged, not thrown.
        /// </summary>
        private void Stop_RGB_Sync()
        {
            try
            {
                Sync_Info.Clear();
                if (this.RGB_Sync_Obj != null && this.RGB_Sync_Obj.RGB_Sync_Control != null && this.RGB_Sync_Obj.RGB_Sync_Control.ucSyncDevice_Fun != null)
                {
                    this.RGB_Sync_Obj.RGB_Sync_Control.ucSyncDevice_Fun(Sync_Info);
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Stop_RGB_Sync", ex.Message);
            }
        }
        /// <summary>
        /// Saves the sync state and sends Sync_Info to the shared sync control only. Unlike
        /// Set_Sync_info_To_Device, it does not send the list to each device library.
        /// </summary>
        private void Set_Sync_info_To_Device_2()
        {
            try
            {
                Save_Sync_info(mDevice_List);
                if (this.RGB_Sync_Obj.RGB_Sync_Control.UI_Controler != null)
                {
                    this.RGB_Sync_Obj.RGB_Sync_Control.ucSyncDevice_Fun(Sync_Info);
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Set_Sync_info_To_Device", ex.Message);
            }
        }
        /// <summary>
        /// Saves the sync state first, then sends the whole Sync_Info list to each device that has
        /// an RGB library, then to the shared sync control.
        /// </summary>
        private void Set_Sync_info_To_Device()
        {
            try
            {
                Save_Sync_info(mDevice_List);
                foreach (Device_Info_Class temp_info in mDevice_List)
                {
                    // Each library gets the full list, not just its own entry.
                    int iIndex = Device_Info_Class.Find_Lib_Index(Capability_Keys.RGB, temp_info.Device_Cap, Device_List);
                    if (iIndex != -1)
                    {
                        Lib_Obj.Lib_List[iIndex].ucSyncDevice_Fun(Sync_Info);
                    }
                }
                // A null RGB_Sync_Obj or control throws here. The catch logs it, and the library
                // calls above have already run by then.
                if (this.RGB_Sync_Obj.RGB_Sync_Control.UI_Controler != null)
                {
                    this.RGB_Sync_Obj.RGB_Sync_Control.ucSyncDevice_Fun(Sync_Info);
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Set_Sync_info_To_Device", ex.Message);
            }
        }
        /// <summary>
        /// Merges the live devices' sync flags into the list stored under the "Sync_info" key.
        /// Example: stored [A isSync=false], live [A isSync=true, B isSync=false with
        /// Force_Change_isSync]. A is updated to true and B is added as a copy with isSync=true, so
        /// [A true, B true] is saved.
        /// </summary>
        private void Save_Sync_info(List<Device_Info_Class> RGB_Device_List)
        {
            try
            {
                List<Device_Info_Class> SaveDevice_info = Get_Sync_info();
                List<Device_Info_Class> Add_List = new List<Device_Info_Class>();

                foreach (Device_Info_Class Temp_info in RGB_Device_List)
                {
                    // Matches a stored device to a live one by category ID plus device ID.
                    Device_Info_Class Defaultcolor_value = SaveDevice_info.Find(new Predicate<Device_Info_Class>((Device_Info_Class X) => { return X.Device_Cap.Device_Category_ID == Temp_info.Device_Cap.Device_Category_ID && X.Device_Cap.Device_ID == Temp_info.Device_Cap.Device_ID; }));
                    if (Defaultcolor_value == null)
                    {
                        // A new device with Force_Change_isSync is stored as a fresh copy with
                        // isSync forced to true, whatever its live flag is.
                        if (Temp_info.Force_Change_isSync)
                        {
                            Defaultcolor_value = new Device_Info_Class();
                            Defaultcolor_value.Device_Cap = Temp_info.Device_Cap;
                            Defaultcolor_value.isSync = true;
                            Defaultcolor_value.Caps_List = Temp_info.Caps_List;
                            Defaultcolor_value.Force_Change_isSync = Temp_info.Force_Change_isSync;
                            Add_List.Add(Defaultcolor_value);
                            Log_Fun.Save_to_Log("Force_Change_isSync:", Defaultcolor_value.Force_Change_isSync.ToString());
                        }
                        else
                        {
                            // A new device without the force flag is stored as the live object
                            // itself, with its current isSync.
                            Add_List.Add(Temp_info);
                        }
                    }
                    else
                    {
                        // With more than one device, the stored flag always follows the live flag.
                        if (RGB_Device_List.Count > 1)
                        {
                            if (Defaultcolor_value.isSync != Temp_info.isSync)
                            {
                                Defaultcolor_value.isSync = Temp_info.isSync;
                            }
                        }
                        else
                        {
                            // With a single device, a forced device keeps its stored flag, so the
                            // live value does not override it.
                            if (Defaultcolor_value.isSync != Temp_info.isSync)
                            {
                                if (!Temp_info.Force_Change_isSync)
                                {
                                    Defaultcolor_value.isSync = Temp_info.isSync;
                                }
                            }
                            Log_Fun.Save_to_Log("Force_Change_isSync:", Defaultcolor_value.Force_Change_isSync.ToString());
                        }
                    }
                }
                if (Add_List != null)
                {
                    // New devices go after the existing ones. The whole list is written back, so
                    // stored entries for devices not present now are kept.
                    SaveDevice_info.AddRange(Add_List);
                    string Sync_Info_Json = Json_Fun.Get_Json_String(SaveDevice_info, typeof(List<Device_Info_Class>));
                    Tool_Fun.Save_To_Key("Sync_info", Sync_Info_Json);
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Save_Sync_info Fail", ex.Message);

            }
        }
        /// <summary>
        /// Loads the stored device sync list. Missing, empty or unreadable JSON gives an empty
        /// list, and a read error is logged, so callers never get null.
        /// </summary>
        private List<Device_Info_Class> Get_Sync_info()
        {
            List<Device_Info_Class> Result_Value = null;
            try
            {
                string Sync_Info_Json = Tool_Fun.Get_From_Key("Sync_info", "");
                Result_Value = Json_Fun.From_Json_String(Sync_Info_Json, typeof(List<Device_Info_Class>)) as List<Device_Info_Class>;
                if (Result_Value == null)
                {
                    Result_Value = new List<Device_Info_Class>();
                }
            }
            catch (Exception ex)
            {                
                Result_Value = new List<Device_Info_Class>();
                Log_Fun.Save_to_Log("Get_Sync_info Fail", ex.Message);
            }
            return Result_Value;
        }
        #endregion

        #region Update Center
        /// <summary>
        /// Loads the Update Center library and sets up its control once; later calls do nothing
        /// while Update_Center_Obj is set.
        /// </summary>
        private void Ini_Update_Center_Obj()
        {
            try
            {
                if (Update_Center_Obj == null)
                {
                    // Set before loading so that Show_Update_Page does not start a second set-up.
                    // The catch resets it to false, so the next Show_Update_Page call tries again.
                    Ini_Update_Flag = true;
                    Delegate temp_Delegate = Get_Delegate_Fun();
                    Update_Center_Obj = new UpdateCenter_Object_Class();
                    // Load_Lib adds the loaded assembly to Lib_Obj.Lib_Dll_List through the ref
                    // argument. The control gets the window's delegate and the native window
                    // handle from m_HandleSource.
                    Update_Center_Obj.Update_Center_Control.Ini_User_Control(GCC_Lib_Loader_Class.Load_Lib(Update_Center_Obj.Update_Center_Control.Class_Name,
                                                                                    Update_Center_Obj.Update_Center_Control.LIB_Path,
                                                                                    ref this.Lib_Obj.Lib_Dll_List),
                                                                                    temp_Delegate,
                                                                                    this.m_HandleSource.Handle);
                    if (Update_Center_Obj.Update_Center_Control.UI_Controler != null)
                    {
                        // Applies the current language string to the update UI as soon as it
                        // exists.
                        Update_Center_Obj.Update_Center_Control.UI_Controler.UICulture(Lang_Str);
                    }

                }
            }
            catch (Exception ex)
            {
                Ini_Update_Flag = false;
                Log_Fun.Save_to_Log("Ini_Update_Center_Obj", ex.Message);
            }
            // This log line is written whether set-up succeeded, failed or was skipped.
            Log_Fun.Save_to_Log("[MSG 009]", "Ini_Update_Center_Obj");
        }
        /// <summary>
        /// Swaps the main area for the update grid and loads the Update Center control. Show_Sel is
        /// passed to the control as Device_ID; Get_Update_info_List passes 0 or 1.
        /// </summary>
        private void Show_Update_Page(int Show_Sel)
        {
            try
            {

                if (!Ini_Update_Flag)
                {
                    Ini_Update_Center_Obj();
                }
                Display_Area_Grid.Visibility = Visibility.Hidden;
                FD_Area_Grid.Visibility = Visibility.Hidden;
                Update_Grid.Visibility = Visibility.Visible;
                // Clearing this flag also ends the polling loop in Get_User_Control_Update_Info if
                // that loop is still waiting.
                Do_Update_Flag = false;
                UI_Ini_Device_Args_Class Ini_Device_Obj = new UI_Ini_Device_Args_Class();
                // The control gets the Ext_Desp dictionary that Get_Update_info_List filled with
                // the update lists and the "Fu"/"Run" markers.
                Ini_Device_Obj.Ext_Desp = Ext_Desp;
                Ini_Device_Obj.Device_ID = Show_Sel;
                Tool_Fun.Reset_Current_Dir();
                // If the library did not provide a UI, the grids are still switched but the frame
                // is left unchanged.
                if (Update_Center_Obj.Update_Center_Control.UI_Controler != null)
                {
                    Update_Page_Flag = true;
                    Update_Center_Obj.Update_Center_Control.UI_Controler.SyncUI(Ini_Device_Obj);
                    Update_Frame.Content = null;
                    Update_Frame.Navigate(Update_Center_Obj.Update_Center_Control.UI_Controler);
                }

            }
            catch (Exception ex)
            {
                Close_Wait_Window();
                Log_Fun.Save_to_Log("Show_RGB_Sync_Page", ex.Message);
            }
        }
        /// <summary>
        /// Asks each Update Center library for its update information, waits for the answers, then
        /// builds the lists and shows the update page or starts library loading. It blocks the
        /// calling thread with Thread.Sleep and marshals UI work through Adapter.Invoke.
        /// </summary>
        private void Get_User_Control_Update_Info(List<UpdateItemInfo> Update_List, List<UpdateItemInfo> Show_Update_List, int Fun_Sel)
        {
            try
            {
                bool Is_Do_Update = false;
                // Counts 100 ms polls: 300 × 100 ms gives a wait of about 30 seconds.
                int WaitTimeSec = 300;

                Update_User_Control_Count = Device_Info_Class.Get_Device_List_From_Cap(Capability_Keys.Update_Center, ref this.Device_List).Count;
                // Emptied so Get_Update_info_List reads only entries gathered after this round of
                // queries.
                User_Control_Update_List.Clear();
                // One argument object is reused for every library; Ext_Desp is replaced on each
                // pass so each query carries only the "Cap_Update" = "Query" entry.
                UI_Ini_Device_Args_Class Ini_Device_Obj = new UI_Ini_Device_Args_Class();

                for (int i = 0; i < Device_List.Count; i++)
                {
                    try
                    {
                        int iIndex = Device_Info_Class.Find_Lib_Index(Capability_Keys.Update_Center, Device_List[i].Device_Cap, Device_List);
                        if (iIndex != -1)
                        {
                            // The wait below runs only if at least one library was queried while
                            // no update was already under way.
                            if (!Do_Update_Flag)
                            {
                                Is_Do_Update = true;
                            }

                            Log_Fun.Save_to_Log("[MSG 008]", "Get_User_Control_Update_Info:Get lib " + Lib_Obj.Lib_List[iIndex].Class_Name + " Update info");
                            Ini_Device_Obj.Device_ID = Device_List[i].Device_Cap.Device_ID;
                            Ini_Device_Obj.FunctionPage = Capability_Keys.Update_Center;
                            Ini_Device_Obj.Ext_Desp = new Dictionary<string, string>();
                            Ini_Device_Obj.Ext_Desp.Add("Cap_Update", "Query");
                            Set_Start_Text("Get " + Lib_Obj.Lib_List[iIndex].Class_Name + "Update information...");
                            // Sends the query through the library's SyncUI call. A throw here is
                            // caught per device, so the remaining libraries are still asked.
                            Lib_Obj.Lib_List[iIndex].ucSyncUI_Fun(Ini_Device_Obj);

                            Log_Fun.Save_to_Log("[MSG 008-1]", "Get_User_Control_Update_Info:Get lib " + Lib_Obj.Lib_List[iIndex].Class_Name + " Update info OK");
                            Thread.Sleep(100);
                        }
                    }
                    catch (Exception)
                    {
                        Log_Fun.Save_to_Log("[MSG 008-3]", "Get_User_Control_Update_Info:Get lib ucSyncUI_Fun Fail");
                        Set_Start_Text("Get Update information fail...");
                    }
                }
                // Sets the wait flag; other code clears it when the answers are in, or
                // Show_Update_Page clears it.
                Do_Update_Flag = Is_Do_Update;
                while (Do_Update_Flag)
                {
                    Thread.Sleep(100);
                    WaitTimeSec--;
                    // After about 30 seconds the loop stops and the flow goes on with whatever
                    // answers have arrived.
                    if (WaitTimeSec <= 0)
                    {
                        Do_Update_Flag = true;
                        Log_Fun.Save_to_Log("[MSG 008-2]", "Get_User_Control_Update_Info:Get lib Update info Timeout");
                        Set_Start_Text("Get Update information Timeout...");

                        break;
                    }
                }
                // With Force_Update_Flag set, the lists are built without opening a page and only
                // the update indicator is refreshed.
                if (Force_Update_Flag)
                {
                    Get_Update_info_List(Update_List, Show_Update_List, false);
                    this.UI_Bind_Obj.Show_Update_info = Get_Update_Flag(Update_List);
                }
                else
                {
                    // An empty Update_List here sets Force_Update_Flag and goes straight on to
                    // Start_Load_Lib.
                    if (Update_List.Count == 0)
                    {
                        Force_Update_Flag = true;
                        Start_Load_Lib();
                    }
                    else
                    {
                        Get_Update_info_List(Update_List, Show_Update_List, true);
                    }
                }
                // Set on both the normal path and the error path, so code that waits on it is
                // always released.
                Get_Web_Sync_OK = true;
            }
            catch (Exception ex)
            {
                Get_Web_Sync_OK = true;
                Log_Fun.Save_to_Log("Get_User_Control_Update_Info", ex.Message);
                // Closes the wait window on the UI context after a failure.
                Adapter.Invoke(new SendOrPostCallback(
                 (object obj) =>
                 {
                     Close_Wait_Window();
                 }), null);
            }

        }
        /// <summary>
        /// Returns a new UpdateItemInfo with default values.
        /// </summary>
        private UpdateItemInfo Add_Debug_Update_info()
        {
            UpdateItemInfo temp_info = new UpdateItemInfo();
            return temp_info;
        }
        /// <summary>
        /// Merges the "Update_List" and "Update_List_Up-to-date" JSON from every entry in
        /// User_Control_Update_List, saves the results into Ext_Desp, then picks the page to show.
        /// Update_List grows across all entries, so items from earlier libraries stay in front.
        /// </summary>
        private void Get_Update_info_List(List<UpdateItemInfo> Update_List, List<UpdateItemInfo> Show_Update_List, bool Show_page)
        {
            try
            {
                // A list created here belongs to this call only; the caller's reference stays
                // null.
                if (Update_List == null)
                {
                    Update_List = new List<UpdateItemInfo>();
                }
                if (Show_Update_List == null)
                {
                    Show_Update_List = new List<UpdateItemInfo>();

                }
                foreach (Device_Capability_Desp temp_cap in User_Control_Update_List)
                {
                    if (temp_cap.Ext_Desp != null)
                    {
                        try
                        {
                            List<UpdateItemInfo> Temp_info_List = new List<UpdateItemInfo>();

                            // The dictionary indexer throws if the key is missing. The inner catch
                            // then skips the rest of this entry, and other entries still go ahead.
                            string Temp_Str = temp_cap.Ext_Desp["Update_List"];
                            if (Temp_Str.Length > 0)
                            {
                                // Tries Json_Fun first and falls back to Newtonsoft when that
                                // gives null.
                                Temp_info_List = Json_Fun.From_Json_String(Temp_Str, typeof(List<UpdateItemInfo>)) as List<UpdateItemInfo>;
                                if (Temp_info_List == null)
                                {
                                    Temp_info_List = JsonConvert.DeserializeObject<List<UpdateItemInfo>>(Temp_Str);

                                }
                                foreach (UpdateItemInfo Temp_item in Temp_info_List)
                                {
                                    // Items with a null FileSize are dropped.
                                    if (Temp_item.FileSize != null)
                                    {
                                        // This one named item is put at the front of the list
                                        // instead of the end.
                                        if (Temp_item.Name.CompareTo("Norton Internet Security(NIS)") == 0)
                                        {
                                            Update_List.Insert(0, Temp_item);
                                        }
                                        else
                                        {
                                            Update_List.Add(Temp_item);
                                        }
                                    }
                                }
                            }

                            try
                            {
                                int List_1_Index = -1;
                                int List_2_Index = -1;
                                // When both of these named items are present, the first one is
                                // removed. Each FindIndex returns only the first match, so at most
                                // one item is removed per pass.
                                List_1_Index = Update_List.FindIndex(new Predicate<UpdateItemInfo>((UpdateItemInfo X) => X.Name.CompareTo("Realtek Dragon") == 0));
                                List_2_Index = Update_List.FindIndex(new Predicate<UpdateItemInfo>((UpdateItemInfo X) => X.Name.CompareTo("cFosSpeed") == 0));

                                if (List_2_Index != -1 && List_1_Index != -1)
                                {
                                    Update_List.RemoveAt(List_1_Index);
                                }
                            }
                            catch (Exception)
                            {

                            }


                            // Up-to-date items feed Show_Update_List, which goes to the page as
                            // "Update_List_Gen2".
                            Temp_Str = temp_cap.Ext_Desp["Update_List_UpToDate"];
                            if (Temp_Str.Length > 0)
                            {
                                Temp_info_List = Json_Fun.From_Json_String(Temp_Str, typeof(List<UpdateItemInfo>)) as List<UpdateItemInfo>;
                                if (Temp_info_List == null)
                                {
                                    Temp_info_List = JsonConvert.DeserializeObject<List<UpdateItemInfo>>(Temp_Str);

                                }
                                foreach (UpdateItemInfo Temp_item in Temp_info_List)
                                {
                                    if (Temp_item.FileSize != null)
                                    {
                                        Show_Update_List.Add(Temp_item);

                                    }
                                }
                            }

                        }
                        catch (Exception) { }
                    }
                }
                // Ext_Desp is rebuilt from scratch each time so old lists or markers do not carry
                // over to the update page.
                Ext_Desp.Clear();
                Ext_Desp.Add("Update_List", Json_Fun.Get_Json_String(Update_List, typeof(List<UpdateItemInfo>)));
                Ext_Desp.Add("Update_List_Gen2", Json_Fun.Get_Json_String(Show_Update_List, typeof(List<UpdateItemInfo>)));
                // "Fu" is added when fu_Flag is set or no forced update is running. "Run" is added
                // on top of it when Check_installed_Outher_Lib returns non-zero.
                if (fu_Flag || !Force_Update_Flag)
                {
                    Ext_Desp.Add("Fu", "Fu");

                    if (GCC_Lib_Loader_Class.Check_installed_Outher_Lib() != 0)
                    {
                        Ext_Desp.Add("Run", "Run");
                    }
                }
                Log_Fun.Save_to_Log("[MSG 008-2]", "Get_Update_info_List:Create Update list OK");
                if (Show_page)
                {
                    // The page choice runs on the UI context. With items: a boot-time forced
                    // update sets Boot_Update_Flag, refreshes the indicator and opens page 1.
                    // Otherwise a non-forced update opens page 0 and a forced one opens page 1.
                    Adapter.Invoke(new SendOrPostCallback(
                 (object obj) =>
                 {
                     if (Update_List.Count > 0)
                     {
                         if (!Boot_Update_Flag)
                         {
                             if (!Force_Update_Flag)
                             {
                                 Show_Update_Page(0);
                             }
                             else
                             {
                                 Boot_Update_Flag = true;
                                 Force_Update_Flag = true;
                                 UI_Bind_Obj.Show_Update_info = Get_Update_Flag(Update_List);
                                 Show_Update_Page(1);
                             }
                         }
                         else
                         {
                             if (!Force_Update_Flag)
                             {
                                 Show_Update_Page(0);
                             }
                             else
                             {
                                 Show_Update_Page(1);
                             }
                         }
                     }
                     else
                     {
                         // With no items, page 1 opens only when both flags are already set;
                         // otherwise both flags are set and no page opens.
                         if (!Boot_Update_Flag || !Force_Update_Flag)
                         {
                             Boot_Update_Flag = true;
                             Force_Update_Flag = true;
                         }
                         else
                         {
                             Show_Update_Page(1);
                         }
                     }
                 }), null);
                }
                else
                {
                    // When no page is shown, the update-state flags are reset to their done state.
                    Do_Update_Flag = false;
                    fu_Flag = false;
                    Boot_Update_Flag = true;
                    Force_Update_Flag = true;
                }
            }
            catch (Exception ex)
            {

                Log_Fun.Save_to_Log("Get_Update_info_List", ex.Message);
            }

        }
        /// <summary>
        /// Decides whether the update indicator shows, using the list stored in GCCUpdate.txt next
        /// to the executable. Example: if an item named in the new list is stored with
        /// isSelected=true, the result is Visible. If no new item is found in the file, the result
        /// is Visible only when every new item has isSelected set. Any error gives Collapsed.
        /// </summary>
        private Visibility Get_Update_Flag(List<UpdateItemInfo> Update_List)
        {
            Visibility Result_Value = Visibility.Collapsed;
            try
            {


                bool is_New = false;
                int Temp_index = 0;
                if (Update_List != null && Update_List.Count > 0)
                {
                    List<UpdateItemInfo> Old_info = new List<UpdateItemInfo>();
                    // The base directory normally ends in a separator already, so the path holds a
                    // double backslash, which Windows accepts.
                    string file_Path = AppDomain.CurrentDomain.BaseDirectory + @"\GCCUpdate.txt";
                    if (File.Exists(file_Path))
                    {
                        string Old_Json = File.ReadAllText(file_Path);
                        Old_info = (List<UpdateItemInfo>)(Json_Fun.From_Json_String(Old_Json, typeof(List<UpdateItemInfo>)));
                        foreach (var Temp_info in Update_List)
                        {
                            Temp_index = Old_info.FindIndex(new Predicate<UpdateItemInfo>((UpdateItemInfo X) => X.Name.CompareTo(Temp_info.Name) == 0));
                            if (Temp_index != -1)
                            {
                                // Records that at least one new item appears in the stored list;
                                // the fallback check below then does not run.
                                is_New = true;
                                if (Old_info[Temp_index].isSelected)
                                {
                                    Result_Value = Visibility.Visible;
                                    break;
                                }
                            }
                        }
                    }
                    if (!is_New)
                    {
                        // FindIndex returns -1 when no item is unselected, meaning every item is
                        // selected.
                        if (Update_List.FindIndex(new Predicate<UpdateItemInfo>((UpdateItemInfo X) => X.isSelected == false)) == -1)
                        {
                            Result_Value = Visibility.Visible;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Get_Update_Flag", ex.Message);
            }
            return Result_Value;
        }


        #endregion

        #region Instruction
        /// <summary>
        /// Returns true and shows the first-time box only on the first visit to one of these pages.
        /// Each page's enum name is its own key, stored as 1 after that first visit, so later
        /// visits return false.
        /// </summary>
        private bool Check_Page_IS_First()
        {
            bool Result_Value = false;
            switch (Page_Nav.Current_Page_Nav)
            {
                case Nav_Class.Page_Nav_enum.Card_Page:
                case Nav_Class.Page_Nav_enum.Cap_Page:
                case Nav_Class.Page_Nav_enum.Update_Page:
                case Nav_Class.Page_Nav_enum.Update_Page_2:
                case Nav_Class.Page_Nav_enum.Cap_Page_2:
                    string Tempstr = Page_Nav.Current_Page_Nav.ToString();
                    if (Tool_Fun.Get_From_Key(Tempstr, 0) == 0)
                    {
                        Result_Value = true;
                        Tool_Fun.Save_To_Key(Tempstr, 1);
                        ShowInstructionFirstTimeUseBox();
                    }
                    break;
            }
            return Result_Value;
        }

        #region Show Instruction Box
        /// <summary>
        /// Hides the first-time box first. That leaves Message_Area_Grid Hidden or Collapsed, never
        /// Visible, so the flag computed next is always true and the current page's box is shown.
        /// </summary>
        private void ShowInstructionBox()
        {
            bool Temp_Flag = false;
            ShowInstructionFirstTimeUseBox(false);
            Temp_Flag = Message_Area_Grid.Visibility != Visibility.Visible;
            ShowInstructionBox(Temp_Flag);
        }
        private void ShowInstructionBox(bool bShowBox)
        {
            // Pages with no instruction box, such as file drop and settings, fall through and show
            // nothing.
            if (Page_Nav == null) return;
            switch (this.Page_Nav.Current_Page_Nav)
            {
                case Nav_Class.Page_Nav_enum.Cap_Page:
                case Nav_Class.Page_Nav_enum.Cap_Page_2:
                    this.ShowInstructionDevicePageBox(bShowBox, Page_Nav);
                    break;
                case Nav_Class.Page_Nav_enum.Card_Page:
                    this.ShowInstructionHomePageBox(bShowBox);
                    break;
                case Nav_Class.Page_Nav_enum.Update_Page:
                case Nav_Class.Page_Nav_enum.Update_Page_2:
                    this.ShowInstructionUpdateCenterBox(bShowBox, Page_Nav);
                    break;
                case Nav_Class.Page_Nav_enum.File_Drop_Page:
                case Nav_Class.Page_Nav_enum.Setting_Page:
                default:
                    break;
            }

        }
        #region Instruction Home Page Box
        /// <summary>
        /// Shows or hides the home page box. A box already in Message_Area_Grid must not be added
        /// again, since a WPF element can have only one parent.
        /// </summary>
        private void ShowInstructionHomePageBox(bool bShowBox)
        {
            if (bShowBox)
            {
                if (this.Instruction_HomePageBox == null)
                {
                    this.Instruction_HomePageBox = new InstructionHomePageBox();
                    // The language reader is set only when the box is created, unlike the other
                    // boxes, which set it on every show.
                    this.Instruction_HomePageBox.LanguageReader = Lang_Obj;
                    this.Instruction_HomePageBox.CloseButtonClick += Instruction_HomePageBox_CloseButtonClick;
                }
                Message_Area_Grid.Children.Add(this.Instruction_HomePageBox);
                if (this.Message_Area_Grid.Visibility != Visibility.Visible)
                {
                    Message_Area_Grid.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (this.Message_Area_Grid.Visibility != Visibility.Collapsed)
                {
                    // Hiding uses Hidden, not Collapsed, so the grid keeps its layout space; a
                    // grid that is already Collapsed stays Collapsed.
                    Message_Area_Grid.Visibility = Visibility.Hidden;
                }
                if (this.Instruction_HomePageBox != null)
                {
                    Message_Area_Grid.Children.Remove(this.Instruction_HomePageBox);
                    // Unsubscribes before dropping the reference so a discarded box cannot call
                    // this window again; the next show builds a new box.
                    this.Instruction_HomePageBox.CloseButtonClick -= Instruction_HomePageBox_CloseButtonClick;
                    this.Instruction_HomePageBox = null;
                }
            }
        }

        /// <summary>
        /// The box's close button goes through the same hide path as a toggle.
        /// </summary>
        private void Instruction_HomePageBox_CloseButtonClick(object sender, RoutedEventArgs e)
        {
            ShowInstructionHomePageBox(false);
        }
        #endregion

        #region Instruction UpdateCenter Box
        /// <summary>
        /// Toggles the update-center box: it shows when the message grid is not Visible and hides
        /// otherwise.
        /// </summary>
        private void ShowInstructionUpdateCenterBox()
        {
            bool Temp_Flag = false;
            Temp_Flag = Message_Area_Grid.Visibility != Visibility.Visible;
            ShowInstructionUpdateCenterBox(Temp_Flag, Page_Nav);
        }

        private void ShowInstructionUpdateCenterBox(bool bShowBox, Nav_Class navigationStatus)
        {
            if (bShowBox)
            {
                if (this.Instruction_UpdateCenterBox == null)
                {
                    this.Instruction_UpdateCenterBox = new InstructionUpdateCenterBox();
                    this.Instruction_UpdateCenterBox.CloseButtonClick += Instruction_UpdateCenterBox_CloseButtonClick;
                }
                // Language and navigation state are refreshed on every show so the box matches the
                // current page.
                this.Instruction_UpdateCenterBox.LanguageReader = Lang_Obj;
                this.Instruction_UpdateCenterBox.NavigationStatus = navigationStatus;


                Message_Area_Grid.Children.Add(this.Instruction_UpdateCenterBox);
                if (this.Message_Area_Grid.Visibility != Visibility.Visible)
                {
                    Message_Area_Grid.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Hiding any box hides the whole shared message grid, so other boxes in it are
                // hidden too.
                if (this.Message_Area_Grid.Visibility != Visibility.Collapsed)
                {
                    Message_Area_Grid.Visibility = Visibility.Hidden;
                }
                if (this.Instruction_UpdateCenterBox != null)
                {
                    // Removes the box and unsubscribes its close handler before dropping the
                    // reference.
                    Message_Area_Grid.Children.Remove(this.Instruction_UpdateCenterBox);
                    this.Instruction_UpdateCenterBox.CloseButtonClick -= Instruction_UpdateCenterBox_CloseButtonClick;
                    this.Instruction_UpdateCenterBox = null;
                }
            }
        }

        /// <summary>
        /// Closes the update-center box through the same hide path.
        /// </summary>
        private void Instruction_UpdateCenterBox_CloseButtonClick(object sender, RoutedEventArgs e)
        {
            ShowInstructionUpdateCenterBox(false, Page_Nav);
        }
        #endregion

        #region Instruction Device Page Box
        /// <summary>
        /// Toggles the device-page box from the message grid's current visibility.
        /// </summary>
        private void ShowInstructionDevicePageBox()
        {
            bool Temp_Flag = false;
            Temp_Flag = Message_Area_Grid.Visibility != Visibility.Visible;
            ShowInstructionDevicePageBox(Temp_Flag, Page_Nav);
        }

        private void ShowInstructionDevicePageBox(bool bShowBox, Nav_Class navigationStatus)
        {
            if (bShowBox)
            {
                if (this.Instruction_DevicePageBox == null)
                {
                    this.Instruction_DevicePageBox = new InstructionDevicePageBox();
                    this.Instruction_DevicePageBox.CloseButtonClick += Instruction_DevicePageBox_CloseButtonClick;
                }
                this.Instruction_DevicePageBox.LanguageReader = Lang_Obj;
                // NavigationStatus is taken from the Page_Nav field at the time of showing.
                this.Instruction_DevicePageBox.NavigationStatus = Page_Nav;


                // Same rule as the other boxes: the element must not already be a child of the
                // grid.
                Message_Area_Grid.Children.Add(this.Instruction_DevicePageBox);
                if (this.Message_Area_Grid.Visibility != Visibility.Visible)
                {
                    Message_Area_Grid.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (this.Message_Area_Grid.Visibility != Visibility.Collapsed)
                {
                    // Hiding sets the shared grid to Hidden unless it is already Collapsed.
                    Message_Area_Grid.Visibility = Visibility.Hidden;
                }
                if (this.Instruction_DevicePageBox != null)
                {
                    // Removes the box and unsubscribes its close handler before dropping the
                    // reference.
                    Message_Area_Grid.Children.Remove(this.Instruction_DevicePageBox);
                    this.Instruction_DevicePageBox.CloseButtonClick -= Instruction_DevicePageBox_CloseButtonClick;
                    this.Instruction_DevicePageBox = null;
                }
            }
        }

        /// <summary>
        /// Closes the device-page box through the same hide path.
        /// </summary>
        private void Instruction_DevicePageBox_CloseButtonClick(object sender, RoutedEventArgs e)
        {
            ShowInstructionDevicePageBox(false, Page_Nav);
        }
        #endregion

        /// <summary>
        /// Toggles the first-time box: it shows when the grid is not Visible and hides otherwise.
        /// Check_Page_IS_First calls this on a page's first visit.
        /// </summary>
        private void ShowInstructionFirstTimeUseBox()
        {
            bool Temp_Flag = false;
            Temp_Flag = Message_Area_Grid.Visibility != Visibility.Visible;
            ShowInstructionFirstTimeUseBox(Temp_Flag);
        }

        private void ShowInstructionFirstTimeUseBox(bool bShowBox)
        {
            if (bShowBox)
            {
                if (this.Instruction_FirstTimeUseBox == null)
                {
                    this.Instruction_FirstTimeUseBox = new InstructionFirstTimeUseBox();
                    this.Instruction_FirstTimeUseBox.CloseButtonClick += Instruction_FirstTimeUseBox_CloseButtonClick;
                }
                // Language and navigation state are refreshed on every show.
                this.Instruction_FirstTimeUseBox.LanguageReader = Lang_Obj;
                this.Instruction_FirstTimeUseBox.NavigationStatus = Page_Nav;


                Message_Area_Grid.Children.Add(this.Instruction_FirstTimeUseBox);
                if (this.Message_Area_Grid.Visibility != Visibility.Visible)
                {
                    Message_Area_Grid.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (this.Message_Area_Grid.Visibility != Visibility.Collapsed)
                {
                    // Hiding sets the shared grid to Hidden unless it is already Collapsed.
                    Message_Area_Grid.Visibility = Visibility.Hidden;
                }
                if (this.Instruction_FirstTimeUseBox != null)
                {
                    // Removing, unsubscribing and nulling the box lets ShowInstructionBox call the
                    // hide path even when no box exists.
                    Message_Area_Grid.Children.Remove(this.Instruction_FirstTimeUseBox);
                    this.Instruction_FirstTimeUseBox.CloseButtonClick -= Instruction_FirstTimeUseBox_CloseButtonClick;
                    this.Instruction_FirstTimeUseBox = null;
                }
            }
        }

        private void Instruction_FirstTimeUseBox_CloseButtonClick(object sender, RoutedEventArgs e)
        {
            // Closes the first-time box through the same hide path.
            ShowInstructionFirstTimeUseBox(false);
        }
        #endregion

        #endregion

        /// <summary>
        /// Cancels back and forward journal navigation in Display_Frame, so its content changes
        /// only through explicit Navigate calls in code.
        /// </summary>
        private void Display_Frame_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            if (e.NavigationMode == NavigationMode.Forward || e.NavigationMode == NavigationMode.Back)
            {
                e.Cancel = true;
            }
        }
    }

}
