/*
 * Drives page switching in the main window. Menu clicks go through Menu_Select, which rebuilds the
 * side menu, chooses the visible content grid, records the page in Page_Nav and fills Update_Frame
 * or Display_Frame. Capability pages are library user controls from Lib_Obj.Lib_List, matched by
 * device and capability against Device_List, given fresh UI_Ini_Device_Args_Class values and
 * navigated to. Page_Nav's Current_Cap and Current_Device_But hold the shared selection, which
 * button highlighting, RGB paging and card events read and overwrite. RGB sync switches rebuild
 * Sync_Info from each device's isSync flag and hand it to one library.
 */
using GBT_Comm_Fun;
using System;
using System.Collections.Generic;

using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Threading;
using GCC_Main_COMM_Fun;
using System.Security.Principal;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;

using ExtLIB_Loader_Lib;

using System.Collections.Concurrent;


namespace GCC
{
    public partial class MainWindow
    {
        #region Fun_Panel_PreviewMouseWheel
        /// <summary>
        /// Turns the wheel into horizontal paging of the function strip, 530 per notch. A negative
        /// Delta (wheel turned toward the user) moves right, and any other value, a Delta of 0
        /// included, moves left.
        /// </summary>
        private void Fun_scroll_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer Scroll_By_Device_Reset__mouse = (ScrollViewer)sender;   

            if (e.Delta < 0)
            {
                //mouse scroll down
                Scroll_By_Device_Reset__mouse.ScrollToHorizontalOffset(Scroll_By_Device_Reset__mouse.HorizontalOffset + 530);
            }
            else
            {
                //mouse scroll up
                Scroll_By_Device_Reset__mouse.ScrollToHorizontalOffset(Scroll_By_Device_Reset__mouse.HorizontalOffset - 530);
            }

            // Marking the event handled stops the ScrollViewer from also doing its own vertical
            // wheel scrolling afterwards.
            e.Handled = true;
        }
        
        /// <summary>
        /// Pages the function strip by 2650, which is five times the 530 wheel step. Sel 0 goes
        /// forward and any other value goes back. Max is the forward limit: with 12 capabilities it
        /// is 12*530-2650 = 3710. From offset 0, one page lands at 2650 and leaves the arrow
        /// buttons unchanged. The next test, 2650+2650 = 5300 &gt;= 3710, hides Fun_Next_but and
        /// shows Fun_Pre_but.
        /// </summary>
        private void Scroll_Fun_Panel(int Sel)
        {
            int Max = All_Cap_List.Count * 530 - 2650;
            int Step = 2650;

            if (Sel == 0)
            {

                // The arrow buttons are swapped before scrolling, judged on the offset the page
                // will reach rather than the one it is leaving.
                if (Fun_scroll.HorizontalOffset + Step >= Max)
                {
                    Fun_Next_but.Visibility = Visibility.Hidden;
                    Fun_Pre_but.Visibility = Visibility.Visible;

                }

                Fun_scroll.ScrollToHorizontalOffset(Fun_scroll.HorizontalOffset + Step);


            }
            else
            {
                // Reaching offset 0 or below on a backward page restores the forward arrow and
                // hides the back one. For example, from 2650 the test 2650-2650 = 0 triggers it.
                if ((Fun_scroll.HorizontalOffset - Step) <= 0)
                {
                    Fun_Next_but.Visibility = Visibility.Visible;
                    Fun_Pre_but.Visibility = Visibility.Hidden;
                }

                Fun_scroll.ScrollToHorizontalOffset(Fun_scroll.HorizontalOffset - Step);
            }
        }
        #endregion

        #region Show_Cap_UI_2
        /// <summary>
        /// Opens a capability page for the device button described by But_Tag. It first records
        /// Cap_Page and refreshes the device and function button highlights. It then resolves the
        /// library that serves the current capability for that device; -1 means none, and nothing
        /// is shown. RGB is routed to Show_RGB_Page with the device's index in mDevice_List. Every
        /// other capability has its language set, receives the args and is navigated into
        /// Display_Frame. Any exception is logged under FuncBtnClick.
        /// </summary>
        private void Show_Cap_UI_2(Capability_Keys Cap, Device_Capability_Desp But_Tag)
        {
            try
            {
                Page_Nav.Current_Page_Nav = Nav_Class.Page_Nav_enum.Cap_Page;
                // Check_Page_IS_First runs while Current_Page_Nav is still Cap_Page; Patch_UI
                // below may change it to Cap_Page_2 afterwards.
                Check_Page_IS_First();

                Set_Select_Device_But(Page_Nav.Current_Device_But.Device_Category_ID, Page_Nav.Current_Device_But.Device_ID);
                Set_Select_Fun_But();

                // The library is looked up by Page_Nav.Current_Cap, while the page content below
                // is chosen by the Cap argument.
                int LIB_Index = ExtLIB_Loader_Lib.Device_Info_Class.Find_Lib_Index(Page_Nav.Current_Cap, But_Tag, Device_List);

                if (LIB_Index != -1)
                {
                    // Patch_UI receives the button's category ID in its Device_ID parameter and
                    // compares it with 18 to decide whether to hide the side menu.
                    Patch_UI(But_Tag.Device_Category_ID, Cap);

                    UI_Ini_Device_Args_Class UI_Device_Arg = new UI_Ini_Device_Args_Class();

                    // Lib_List is indexed directly with the found value; an index outside the list
                    // throws and is logged by the catch below.
                    UserControl_Obj_Class Sel_Module_Obj = Lib_Obj.Lib_List[LIB_Index];

                    UI_Device_Arg.FunctionPage = Cap;
                    UI_Device_Arg.Device_ID = But_Tag.Device_ID;

                    // A missing Ext_Desp is replaced by an empty dictionary, so the library always
                    // receives a non-null map.
                    if(But_Tag.Ext_Desp != null)
                    {
                        UI_Device_Arg.Ext_Desp = But_Tag.Ext_Desp;
                    }
                    else
                    {
                        UI_Device_Arg.Ext_Desp = new Dictionary<string, string>();
                    }



                    if (Cap == Capability_Keys.Cap_Key_RGB)
                    {
                        Show_RGB_Page(ExtLIB_Loader_Lib.Device_Info_Class.Get_Device_index(Page_Nav.Current_Cap, But_Tag, mDevice_List));
                    }
                    else
                    {
                        // The culture is applied before the device args are pushed and before
                        // navigation.
                        Sel_Module_Obj.UI_Controler.UICulture(Lang_Str);
                        Sel_Module_Obj.ucSyncUI_Fun(UI_Device_Arg);

                        Display_Frame.Navigate(Sel_Module_Obj.UI_Controler);

                        // Sync_But is hidden on non-RGB pages; Set_Sync_All_But makes it visible
                        // again on the RGB path.
                        Sync_But.Visibility = Visibility.Hidden;
                    }
                }

            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("FuncBtnClick", ex.Message);
            }
        }
        #endregion


        #region Patch UI
        /// <summary>
        /// Chooses the side-menu visibility for a capability page. The page is recorded as
        /// Cap_Page_2 and Menu_Grid is hidden only when Device_ID is 18 and Cap is one of the four
        /// listed keys. Every other combination shows Menu_Grid and leaves Current_Page_Nav
        /// unchanged. Exceptions are swallowed without logging.
        /// </summary>
        private void Patch_UI(int Device_ID, Capability_Keys Cap)
        {
            try
            {
                if (Device_ID == 18)
                {
                    switch (Cap)
                    {
                        case Capability_Keys.Cap_Key_RGB_Mixed:
                        case Capability_Keys.Cap_Key_NC:
                        case Capability_Keys.Cap_Key_Fan:
                        case Capability_Keys.Cap_Key_Volume:

                            Page_Nav.Current_Page_Nav = Nav_Class.Page_Nav_enum.Cap_Page_2;
                            Menu_Grid.Visibility = Visibility.Hidden;

                            break;

                        default:
                            Menu_Grid.Visibility = Visibility.Visible;
                            break;

                    }
                }
                else
                {
                    Menu_Grid.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion


        #region Show_Cap_UI
        /// <summary>
        /// Shows the page for Cap on the device at Device_Index in Device_List and marks the
        /// matching function button. Each bit test is true only when Cap sets no bit outside the
        /// compared key, so a Cap of 0 also passes the first one. A synced device on an RGB key
        /// gets the shared RGB sync control, and a profile key shows nothing. Otherwise the library
        /// found by Find_Sel_UserControl is synced with fresh args and navigated to. On any
        /// exception, such as an index outside Device_List, the error is logged and Display_Frame
        /// is emptied.
        /// </summary>
        private void Show_Cap_UI(Capability_Keys Cap, int Device_Index)
        {
            try
            {

                Page_Nav.Current_Cap = Cap;
                Set_Select_Fun_But();


                if (Device_List[Device_Index].isSync && (((int)Cap | (int)Capability_Keys.Cap_Key_RGB) == (int)Capability_Keys.Cap_Key_RGB)) 
                {
                    Display_Frame.Navigate(RGB_Sync_Obj.RGB_Sync_Control.UI_Controler);
                }
                else if (((int)Cap | (int)Capability_Keys.Cap_Key_Profile) == (int)Capability_Keys.Cap_Key_Profile)
                {
                }
                else
                {
                    UI_Ini_Device_Args_Class UI_Device_Arg = new UI_Ini_Device_Args_Class();

                    var Sel_Module_Obj = Find_Sel_UserControl((Capability_Keys)Cap, Device_List[Device_Index].Device_Cap);

                    if (Sel_Module_Obj != null)
                    {
                        UI_Device_Arg.FunctionPage = Cap;
                        UI_Device_Arg.Device_ID = Device_List[Device_Index].Device_Cap.Device_ID;
                        // Unlike Show_Cap_UI_2, no Ext_Desp is taken from the device here; an
                        // empty dictionary is always sent.
                        UI_Device_Arg.Ext_Desp = new Dictionary<string, string>();
                        Sel_Module_Obj.ucSyncUI_Fun(UI_Device_Arg);
                        Display_Frame.Navigate(Sel_Module_Obj.UI_Controler);

                    }

                }

            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Show_Cap_UI", ex.Message);
                Display_Frame.Content = null;
            }
        }
        #endregion
        #region Find_Sel_UserControl
        /// <summary>
        /// Finds the library control for a capability on one device. It takes the first Device_List
        /// entry with the same category and device ID, then the first of its Caps_List entries
        /// whose Support_Flag contains every bit of Cap. That entry's UI_Control_Index indexes
        /// Lib_Obj.Lib_List. Returns null when nothing matches or when the lookup throws, for
        /// example on an index outside Lib_List. A Cap of 0 matches the device's first entry.
        /// </summary>
        private UserControl_Obj_Class Find_Sel_UserControl(Capability_Keys Cap, Device_Capability_Desp Device_Cap_Desp)
        {
            try
            {
                foreach (var Device_Info in Device_List)
                {
                    if ((Device_Info.Device_Cap.Device_Category_ID == Device_Cap_Desp.Device_Category_ID) &&
                        (Device_Info.Device_Cap.Device_ID == Device_Cap_Desp.Device_ID))
                    {
                        foreach (var Cap_Info in Device_Info.Caps_List)
                        {
                            // All bits of Cap must be present in Support_Flag. For example, a
                            // Support_Flag of 6 matches a Cap of 2 or 4 but not 1.
                            if ((Cap_Info.Cap_Desp.Support_Flag & (int)Cap) == (int)Cap)
                            {
                                return Lib_Obj.Lib_List[Cap_Info.UI_Control_Index];
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Find_Sel_UserControl", ex.Message);
            }

            return null;
        }
        #endregion

        #region Show_Fun_Page
        /// <summary>
        /// Resets the capability page to its defaults. The first entry of All_Cap_List becomes
        /// Current_Cap, the device buttons are rebuilt for it, and the first device in mDevice_List
        /// is made current and clicked. With no capabilities, Current_Cap becomes Cap_Key_None and
        /// the device selection is left as it was. With no devices, only the buttons are drawn.
        /// Exceptions are swallowed.
        /// </summary>
        private void Show_Fun_Page()
        {
            try
            {
                if (All_Cap_List.Count > 0)
                {
                    Page_Nav.Current_Cap = All_Cap_List[0];


                    Show_Device_But(Page_Nav.Current_Cap);
                    if (mDevice_List.Count > 0)
                    {
                        Page_Nav.Current_Device_But = mDevice_List[0].Device_Cap;
                        Device_Click_Fun(Page_Nav.Current_Device_But);
                    }
                }
                else
                {
                    Page_Nav.Current_Cap = Capability_Keys.Cap_Key_None;
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
        #region SetUI_To_Current_Device
        /// <summary>
        /// Re-shows whatever Page_Nav holds as the current selection. Menu_Select(1) disables
        /// Fun_Menu_But_1, so while that button is still enabled the capability page is taken as
        /// not open and Menu_Select(0) runs instead.
        /// </summary>
        private void SetUI_To_Current_Device()
        {
            try
            {
                if (Fun_Menu_But_1.IsEnabled)
                {
                    Menu_Select(0);
                }
                else
                {
                    // Without a current capability, the defaults from Show_Fun_Page are used.
                    // Otherwise the device buttons are redrawn for the stored capability and the
                    // stored device is clicked again.
                    if (Page_Nav.Current_Cap == Capability_Keys.Cap_Key_None)
                    {
                        Show_Fun_Page();
                    }
                    else
                    {
                        Show_Device_But(Page_Nav.Current_Cap);
                        Device_Click_Fun(Page_Nav.Current_Device_But);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region Find_Fun_But_Cap
        /// <summary>
        /// Reads the capability stored in the Tag of the button registered as
        /// Fun_But_&lt;index&gt;. GENERAL is returned when no such button exists, or when the Tag
        /// cannot be unboxed as Capability_Keys, because the cast exception is swallowed.
        /// </summary>
        private Capability_Keys Find_Fun_But_Cap(int But_Index)
        {
            Capability_Keys Result = Capability_Keys.GENERAL;

            try
            {
                if (FindName(("Fun_But_" + But_Index.ToString())) is Button ibut)
                {
                    Result = (Capability_Keys)ibut.Tag;
                }
            }
            catch (Exception ex)
            {

            }

            return Result;
        }
        #endregion
        #region Set_Select_Fun_But
        /// <summary>
        /// Marks the function button of Page_Nav.Current_Cap as selected by disabling it and
        /// re-enables the others, walking Fun_But_0 up to index All_Cap_List.Count - 1. An error on
        /// a single button is ignored, so the loop continues.
        /// </summary>
        private void Set_Select_Fun_But()
        {
            for(int i=0;i< All_Cap_List.Count;i++)
            {

                try
                {
                    if (FindName(("Fun_But_" + i.ToString())) is Button ibut)
                    {
                        if ((Capability_Keys)ibut.Tag == Page_Nav.Current_Cap)
                        {

                            // A selected button at index 6 or higher pages the strip forward once,
                            // by 2650, through Scroll_Fun_Panel(0), counted from the offset the
                            // strip has at that moment.
                            if (i > 5)
                                Scroll_Fun_Panel(0);
                            ibut.IsEnabled = false;
                        }else
                        {
                            ibut.IsEnabled = true;
                        }

                    }
                }
                catch (Exception ex)
                {

                }

            }

        }
        #endregion
        #region Set_Select_Device_But
        /// <summary>
        /// Disables the device button whose Device_Capability_Desp Tag matches both the category
        /// and the device ID, and enables every other Device_But_&lt;i&gt; for i below
        /// mDevice_List.Count. A Tag of another type throws on the cast and is skipped by the empty
        /// catch.
        /// </summary>
        private void Set_Select_Device_But(int Device_Category_ID, int Device_ID)
        {
            for (int i = 0; i < mDevice_List.Count; i++)
            {

                try
                {
                    if (FindName(("Device_But_" + i.ToString())) is Button ibut )
                    {
                        if (((Device_Capability_Desp)ibut.Tag).Device_Category_ID == Device_Category_ID &&
                            ((Device_Capability_Desp)ibut.Tag).Device_ID == Device_ID)
                        {
                            ibut.IsEnabled = false;
                        }
                        else
                        {
                            ibut.IsEnabled = true;
                        }
                    }
                }
                catch (Exception ex)
                {

                }

            }

        }
        #endregion


        #region Set_Menu
        /// <summary>
        /// Rebuilds Menu_But_Grid from scratch. Sel 0 keeps only Fun_Menu_But_3 in row 1, with
        /// Up_Flag over it, and hides Fun_Menu_But_4, so buttons 0 to 2 are out of the grid. Sel 1
        /// places buttons 0 to 3 in rows 1 to 4, with Up_Flag sharing row 4, and shows button 4.
        /// Any other value leaves the grid empty.
        /// </summary>
        private void Set_Menu(int Sel)
        {
            // Clearing first is needed because adding an element that already has a parent throws,
            // so each call re-adds every button it wants.
            Menu_But_Grid.Children.Clear();

            switch (Sel)
            {
                case 0:

                    Fun_Menu_But_3.Visibility = Visibility.Visible;
                    Grid.SetRow(Fun_Menu_But_3, 1);
                    Menu_But_Grid.Children.Add(Fun_Menu_But_3);

                    Grid.SetRow(Up_Flag, 1);
                    Menu_But_Grid.Children.Add(Up_Flag);
                    Fun_Menu_But_4.Visibility = Visibility.Hidden;

                    break;
                case 1:
                    Fun_Menu_But_0.Visibility = Visibility.Visible;
                    Grid.SetRow(Fun_Menu_But_0, 1);
                    Menu_But_Grid.Children.Add(Fun_Menu_But_0);

                    Fun_Menu_But_1.Visibility = Visibility.Visible;
                    Grid.SetRow(Fun_Menu_But_1, 2);
                    Menu_But_Grid.Children.Add(Fun_Menu_But_1);

                    Fun_Menu_But_2.Visibility = Visibility.Visible;
                    Grid.SetRow(Fun_Menu_But_2, 3);
                    Menu_But_Grid.Children.Add(Fun_Menu_But_2);

                    Fun_Menu_But_3.Visibility = Visibility.Visible;
                    Grid.SetRow(Fun_Menu_But_3, 4);
                    Menu_But_Grid.Children.Add(Fun_Menu_But_3);

                    Grid.SetRow(Up_Flag, 4);
                    Menu_But_Grid.Children.Add(Up_Flag);
                    Fun_Menu_But_4.Visibility = Visibility.Visible;


                    break;
            }
        }

        #endregion
        #region Fun_Menu_But_Click
        /// <summary>
        /// Each menu button carries its Menu_Select case number in Uid; a Uid that is not an
        /// integer is ignored.
        /// </summary>
        private void Fun_Menu_But_Click(object sender, RoutedEventArgs e)
        {
            int Uid2 = 0;
            if (int.TryParse(((Button)sender).Uid, out Uid2))
            {
                Menu_Select(Uid2);
            }
        }
        #endregion



        #region Menu_Select
        /// <summary>
        /// Central page switch. Cases 0, 1, 2 and 4 and the main-page default each rebuild the
        /// menu, clear Update_Page_Flag and pick which of Display_Area_Grid, FD_Area_Grid and
        /// Update_Grid is visible. They also disable the chosen page's button and store the page in
        /// Page_Nav; all but the file-drop case then load content. Case 3 switches only once the
        /// web sync is done, and cases 5 and 6 just page the function strip. Exceptions are logged
        /// under Menu_Select.
        /// </summary>
        private void Menu_Select(int Uid)
        {

            try
            {
                switch (Uid)
                {
                    // The all-devices view lives in Update_Grid and is filled by Show_Card_Page
                    // through Update_Frame; it is recorded as Card_Page.
                    case 0:
                        // All device grid
                        Set_Menu(1);

                        Update_Page_Flag = false;

                        Display_Area_Grid.Visibility = Visibility.Hidden;
                        FD_Area_Grid.Visibility = Visibility.Hidden;
                        Update_Grid.Visibility = Visibility.Visible;

                        Fun_Menu_But_0.IsEnabled = false;
                        Fun_Menu_But_1.IsEnabled = true;
                        Fun_Menu_But_2.IsEnabled = true;
                        Fun_Menu_But_3.IsEnabled = true;
                        Fun_Menu_But_4.IsEnabled = true;

                        Page_Nav.Current_Page_Nav = Nav_Class.Page_Nav_enum.Card_Page;

                        Check_Page_IS_First();

                        Show_Card_Page();
                        break;

                    case 1:
                        // Single Device Capbility

                        Set_Menu(1);

                        Update_Page_Flag = false;

                        Display_Area_Grid.Visibility = Visibility.Visible;
                        FD_Area_Grid.Visibility = Visibility.Hidden;
                        Update_Grid.Visibility = Visibility.Hidden;

                        Fun_Menu_But_0.IsEnabled = true;
                        Fun_Menu_But_1.IsEnabled = false;
                        Fun_Menu_But_2.IsEnabled = true;
                        Fun_Menu_But_3.IsEnabled = true;
                        Fun_Menu_But_4.IsEnabled = true;

                        Page_Nav.Current_Page_Nav = Nav_Class.Page_Nav_enum.Cap_Page;

                        Check_Page_IS_First();

                        // Show_Fun_Page runs last, after Current_Page_Nav is set, and selects the
                        // first capability and the first device.
                        Show_Fun_Page();
                        break;

                    case 2:
                        // File Drop
                        Set_Menu(1);

                        Update_Page_Flag = false;

                        Display_Area_Grid.Visibility = Visibility.Hidden;
                        FD_Area_Grid.Visibility = Visibility.Visible;
                        Update_Grid.Visibility = Visibility.Hidden;


                        Fun_Menu_But_0.IsEnabled = true;
                        Fun_Menu_But_1.IsEnabled = true;
                        Fun_Menu_But_2.IsEnabled = false;
                        Fun_Menu_But_3.IsEnabled = true;
                        Fun_Menu_But_4.IsEnabled = true;

                        Page_Nav.Current_Page_Nav = Nav_Class.Page_Nav_enum.File_Drop_Page;

                        Check_Page_IS_First();


                        
                        break;

                    // The update page opens only with internet access. When the web sync result is
                    // ready, the page is shown directly, with argument 1 when Update_List is empty
                    // and 0 otherwise. If not, a wait window opens and Wait_Update_Thread_Fun
                    // polls in the background, then calls this case again.
                    case 3:
                        // Update page
                        if (Web_Sync_Obj.Internet_Check)
                        {
                            if (Get_Web_Sync_OK)
                            {
                                Set_Menu(1);

                                Display_Area_Grid.Visibility = Visibility.Hidden;
                                FD_Area_Grid.Visibility = Visibility.Hidden;
                                Update_Grid.Visibility = Visibility.Visible;
                                Update_Frame.Content = null;

                                Fun_Menu_But_0.IsEnabled = true;
                                Fun_Menu_But_1.IsEnabled = true;
                                Fun_Menu_But_2.IsEnabled = true;
                                Fun_Menu_But_3.IsEnabled = false;
                                Fun_Menu_But_4.IsEnabled = true;

                                Page_Nav.Current_Page_Nav = Nav_Class.Page_Nav_enum.Update_Page;

                                Check_Page_IS_First();

                                if (Update_List.Count == 0)
                                    Show_Update_Page(1);
                                else
                                    Show_Update_Page(0);
                            }
                            else
                            {
                                Show_Wait_Window(false);
                                // IsBackground lets the process exit without waiting for this
                                // polling thread.
                                new Thread(Wait_Update_Thread_Fun)
                                {
                                    IsBackground = true
                                }.Start();
                            }
                        }
                        else
                        {
                            Show_No_Internet_Message();
                        }

                        break;
                    case 4:
                        // Setting page
                        Set_Menu(1);
                        Update_Page_Flag = false;

                        Display_Area_Grid.Visibility = Visibility.Hidden;
                        FD_Area_Grid.Visibility = Visibility.Hidden;
                        Update_Grid.Visibility = Visibility.Visible;

                        Fun_Menu_But_0.IsEnabled = true;
                        Fun_Menu_But_1.IsEnabled = true;
                        Fun_Menu_But_2.IsEnabled = true;
                        Fun_Menu_But_3.IsEnabled = true;
                        Fun_Menu_But_4.IsEnabled = false;

                        Page_Nav.Current_Page_Nav = Nav_Class.Page_Nav_enum.Setting_Page;

                        Show_Setting_Page();
                        break;
                    case 5:
                        // Fun panel move left
                        Scroll_Fun_Panel(0);
                        break;
                    case 6:
                        // Fun panel move right
                        Scroll_Fun_Panel(1);
                        break;
                    case 7:
                    default:
                        // move to the main page
                        Set_Menu(0);
                        Update_Page_Flag = false;

                        Display_Area_Grid.Visibility = Visibility.Visible;
                        FD_Area_Grid.Visibility = Visibility.Hidden;
                        Update_Grid.Visibility = Visibility.Hidden;

                        Fun_Menu_But_0.IsEnabled = true;
                        Fun_Menu_But_1.IsEnabled = true;
                        Fun_Menu_But_2.IsEnabled = true;
                        Fun_Menu_But_3.IsEnabled = true;
                        Fun_Menu_But_4.IsEnabled = true;

                        Page_Nav.Current_Page_Nav = Nav_Class.Page_Nav_enum.Card_Page;

                        Show_Land_Page();
                        break;
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Menu_Select", ex.Message);
            }

        }
        #endregion


        #region Settign Page
        /// <summary>
        /// Shows the settings page in Update_Frame. On the first call, it hands two libraries,
        /// found by class name, to Setup_Obj_Page. Ini_Setting_Page is then set whatever the two
        /// lookups returned, so later calls skip them. The page is re-initialised with Lang_Obj on
        /// every call before navigation.
        /// </summary>
        private void Show_Setting_Page()
        {
            try
            {

                if (!Ini_Setting_Page)
                {
                    Get_Setting_Page_Lib("BraleLio.ucRGB_Motherboard");
                    Get_Setting_Page_Lib("ucNotebook.NB_Controler");

                    Ini_Setting_Page = true;
                }

                Setup_Obj_Page.Setup_Page_ini(Lang_Obj);

                Update_Frame.Navigate(Setup_Obj_Page);
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Show_Setting_Page", ex.Message);
            }
        }
        #endregion
        #region Get_Setting_Page_Lib
        /// <summary>
        /// Looks up the first Lib_Obj.Lib_List entry whose Class_Name contains Lib_Class_name,
        /// applies the current language to its control and registers it with Setup_Obj_Page.
        /// Returns true only when an entry with a non-null UI_Controler was found and registered
        /// without an exception.
        /// </summary>
        private bool Get_Setting_Page_Lib(String Lib_Class_name)
        {
            bool Result = false;
            UserControl_Obj_Class MyObj = null;

            try
            {
                // IndexOf finds the name anywhere in Class_Name, so a partial name matches and the
                // first hit in list order wins.
                MyObj = Lib_Obj.Lib_List.Find(X => X.Class_Name.IndexOf(Lib_Class_name) != -1);

                if (MyObj != null && MyObj.UI_Controler != null)
                {

                    MyObj.UI_Controler.UICulture(Lang_Str);

                    Setup_Obj_Page.Set_Current_Lib(MyObj);

                    Result = true;
                }
            }
            catch (Exception ex)
            {
                MyObj = null;
            }

            return Result;
        }
        #endregion

        #region Wait_Update_Thread_Fun
        /// <summary>
        /// Runs on a background thread while the update page waits for the web sync. Each round
        /// checks Get_Web_Sync_OK, sleeps one second and pushes the round count to the progress
        /// bar. At round 30, about 30 seconds, it calls Check_WEB_Sync(0) and gives up. Either way,
        /// the final UI work goes through Adapter.Invoke. It closes the wait window, then shows the
        /// error message or re-enters Menu_Select(3) with Get_Web_Sync_OK now true. Exceptions are
        /// swallowed.
        /// </summary>
        private void Wait_Update_Thread_Fun()
        {
            try
            {
                bool Is_Timeout = false;
                int Time_Out = 30;
                int Count = 0;

                while (!Get_Web_Sync_OK)
                {
                    Count++;

                    Thread.Sleep(1000);
                    Set_Wait_Pro(Count);


                    // The limit is tested after the sleep and the progress update, so the bar
                    // shows 30 before the timeout path is taken.
                    if (Count >= Time_Out)
                    {
                        Check_WEB_Sync(0);
                        Is_Timeout = true;
                        break;
                    }
                }

                Adapter.Invoke(new SendOrPostCallback(obj =>
                {
                    Close_Wait_Window();

                    if (Is_Timeout)
                    {
                        Show_Update_CheckERROR_Message();
                    }
                    else
                    {
                        Menu_Select(3);
                    }
                }), null);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Posts a progress value to Wait_Pro through Adapter.Invoke; a value above the bar's
        /// Maximum is replaced by 30, the same figure as the poll limit.
        /// </summary>
        private void Set_Wait_Pro(int Value)
        {
            Adapter.Invoke(new SendOrPostCallback(obj =>
            {
                if (Value <= Wait_Pro.Maximum)
                {
                    Wait_Pro.Value = Value;
                }
                else
                {
                    Wait_Pro.Value = 30;
                }
            }), null);
        }
        #endregion


        #region Show_Update
        private void Show_Update()
        {
            Get_Update_info_List(Update_List, Show_Update_List, true);
        }
        #endregion

        #region Pop_Msg
        /// <summary>
        /// Sets the dialog text to Msg, shows it with ShowDialog and returns the boolean read from
        /// the result's Value.
        /// </summary>
        private bool Pop_Msg(String Msg)
        {
            bool Result = false;
            GCC_Desp_msg dMsg = new GCC_Desp_msg();

            dMsg.Set_Message(Msg);

            Result = dMsg.ShowDialog().Value;



            return Result;
        }
        #endregion

        #region Show_Card_Page
        
        /// <summary>
        /// Re-initialises the card page from Device_List before navigating, so the cards reflect
        /// the device list at the time of the call.
        /// </summary>
        private void Show_Card_Page()
        {
            Card_page.Ini_Card_Page(Device_List);

            Update_Frame.Navigate(Card_page);
        }
        /// <summary>
        /// Handles a card click. A profile query opens the update page. Any other query first opens
        /// the capability page, whose Show_Fun_Page resets Current_Cap and Current_Device_But to
        /// the first entries. Only after that are they overwritten with the clicked card's values
        /// and the UI re-shown. Reversing this order would let the reset replace the card's
        /// selection.
        /// </summary>
        private void Card_page_Card_Event(Capability_Keys Query_Cap, Device_Capability_Desp Device_Cap)
        {
            if (Query_Cap == Capability_Keys.Cap_Key_Profile)
            {
                Menu_Select(3);
            }
            else
            {
                Menu_Select(1);

                Page_Nav.Current_Device_But = Device_Cap;
                Page_Nav.Current_Cap = Query_Cap;

                SetUI_To_Current_Device();

            }


        }
        #endregion

        #region Create_Device_Sync_Button
        /// <summary>
        /// Builds the per-device RGB sync switch. Uid carries the device index and Tag the library
        /// index, and RGB_Sync_Tog_But_Checked parses both back. The switch's grid row equals the
        /// device index.
        /// </summary>
        private ToggleButton Create_Device_Sync_Button(int Lib_index,int Device_Index)
        {
            ToggleButton Result = new ToggleButton();
            Result.Uid = Device_Index.ToString();
            Result.Tag = Lib_index;
            Result.Style = FindResource("GbtSwitchToggleButtonStyle") as Style;
            Result.Margin = new Thickness(100, 140, 0, 0);
            Grid.SetRow(Result,Device_Index);


            Result.Click += RGB_Sync_Tog_But_Checked;

            // IsChecked binds two-way by default, so toggling writes isSync on
            // mDevice_List[Device_Index], and the list already holds the new state when the Click
            // handler runs.
            Binding Ext_IsEnabled_binding_2 = new Binding("isSync");
            Ext_IsEnabled_binding_2.Source = mDevice_List[Device_Index];
            Result.SetBinding(ToggleButton.IsCheckedProperty, Ext_IsEnabled_binding_2);

            String Btn_Name = "RGB_Sync_But_" + Device_Index.ToString();
            // RegisterName throws when the name already exists in the scope, so an earlier button
            // with this name is unregistered first; this lets the switches be recreated under the
            // same names.
            if (FindName(Btn_Name) != null)
                UnregisterName(Btn_Name);

            RegisterName(Btn_Name, Result);

            return Result;
        }
        #endregion


        #region RGB_Sync_Tog_But_Checked
        /// <summary>
        /// After a switch is toggled, rebuilds the sync group with the toggled row's library as the
        /// receiver. It then refreshes the SYNC ALL/SYNC OFF label and shows the RGB page for that
        /// device. A Uid or Tag that does not parse as an integer makes the click do nothing.
        /// </summary>
        private void RGB_Sync_Tog_But_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                ToggleButton Tog_But = (ToggleButton)sender;
                int Device_index = -1, Lib_Index= -1;


                if (int.TryParse(Tog_But.Uid, out Device_index) &&
                    int.TryParse(Tog_But.Tag.ToString(), out Lib_Index))
                {
                    Set_Device_RGB_Sync_By_Flag_2(Device_index, Lib_Index);
                    Set_Sync_All_But();

                    Show_RGB_Page(Device_index);
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("RGB_Sync_Tog_But_Checked", ex.Message);
            }
        }
        #endregion

        #region Ini_RGB_Sync_Obj
        /// <summary>
        /// Creates the shared RGB sync control once. The library is loaded by its class name and
        /// path, with Lib_Obj.Lib_Dll_List passed by ref, and initialised with the delegate from
        /// Get_Delegate_Fun and the window handle. Ini_RGB_Sync_Flag is set on success and cleared
        /// on an exception; Show_RGB_Page reads it to decide whether to call this again. The
        /// closing log line is written on every call.
        /// </summary>
        private void Ini_RGB_Sync_Obj()
        {
            try
            {
                if(RGB_Sync_Obj == null)
                {
                    Delegate _GDF = Get_Delegate_Fun();

                    RGB_Sync_Obj = new RGB_Syn_Object_Class();
                    RGB_Sync_Obj.RGB_Sync_Control.Ini_User_Control(
                           ExtLIB_Loader_Lib.GCC_Lib_Loader_Class.Load_Lib(RGB_Sync_Obj.RGB_Sync_Control.Class_Name, RGB_Sync_Obj.RGB_Sync_Control.LIB_Path, ref Lib_Obj.Lib_Dll_List), _GDF, m_HandleSource.Handle);

                    if (RGB_Sync_Obj.RGB_Sync_Control.UI_Controler != null)
                    {
                        RGB_Sync_Obj.RGB_Sync_Control.UI_Controler.UICulture(Lang_Str);
                    }

                    Ini_RGB_Sync_Flag = true;
                }
            }
            catch (Exception ex)
            {
                Ini_RGB_Sync_Flag = false;
                Log_Fun.Save_to_Log("Show_RGB_Sync_Page", ex.Message);
            }

            Log_Fun.Save_to_Log("[MSG 009]", "Ini_RGB_Sync_Obj");
        }
        #endregion
        #region Show_RGB_Page
        /// <summary>
        /// Shows the RGB page for the device at Sel_Index in mDevice_List, creating the sync
        /// control first if the flag says it is not ready. Nothing is shown unless Sel_Index is not
        /// -1, that device matches Page_Nav.Current_Device_But and Current_Cap is RGB. A synced
        /// device shows the shared sync control. Otherwise, the device's own RGB library is used
        /// when Find_Lib_Index finds one.
        /// </summary>
        private void Show_RGB_Page(int Sel_Index)
        {
            try
            {
                // LIB_index starts at 0 but is always replaced by the lookup before it is read.
                int LIB_index = 0;

                if (!Ini_RGB_Sync_Flag)
                    Ini_RGB_Sync_Obj();

                if (Sel_Index != -1 &&
                    mDevice_List[Sel_Index].Device_Cap.Device_Category_ID == Page_Nav.Current_Device_But.Device_Category_ID &&
                    mDevice_List[Sel_Index].Device_Cap.Device_ID == Page_Nav.Current_Device_But.Device_ID)
                {
                    LIB_index = ExtLIB_Loader_Lib.Device_Info_Class.Find_Lib_Index(Capability_Keys.Cap_Key_RGB, mDevice_List[Sel_Index].Device_Cap, Device_List);

                    if (Page_Nav.Current_Cap == Capability_Keys.Cap_Key_RGB)
                    {
                        if (mDevice_List[Sel_Index].isSync)
                        {
                            if (RGB_Sync_Obj.RGB_Sync_Control.UI_Controler != null)
                            {
                                RGB_Sync_Obj.RGB_Sync_Control.UI_Controler.UICulture(Lang_Str);
                                Display_Frame.Navigate(RGB_Sync_Obj.RGB_Sync_Control.UI_Controler);
                            }

                        }
                        else
                        {
                            if (LIB_index != -1)
                            {


                                // Category 0 with a device ID of 1000 or more goes to
                                // Path_RGB_Page instead of the generic library page. For example,
                                // category 0 with ID 1002 takes this branch, but ID 999 does not.
                                if ( (mDevice_List[Sel_Index].Device_Cap.Device_Category_ID == 0) && 
                                     (mDevice_List[Sel_Index].Device_Cap.Device_ID >= 1000))
                                {
                                    Path_RGB_Page(Sel_Index);
                                }
                                else
                                {
                                    UI_Ini_Device_Args_Class UI_Device_Arg = new UI_Ini_Device_Args_Class();

                                    UI_Device_Arg.FunctionPage = Capability_Keys.Cap_Key_RGB;
                                    UI_Device_Arg.Device_ID = mDevice_List[Sel_Index].Device_Cap.Device_ID;
                                    UI_Device_Arg.Ext_Desp = new Dictionary<string, string>();

                                    Lib_Obj.Lib_List[LIB_index].UI_Controler.UICulture(Lang_Str);

                                    Lib_Obj.Lib_List[LIB_index].ucSyncUI_Fun(UI_Device_Arg);

                                    Display_Frame.Navigate(Lib_Obj.Lib_List[LIB_index].UI_Controler);
                                }
                            }
                        }
                    }
                }
                        

            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Show_RGB_Sync_Page", ex.Message);
            }
        }
        #endregion

        #region Sync_But_Click
        /// <summary>
        /// Flips the button between its two labels and applies the new state to all devices. A
        /// label of SYNC ALL becomes SYNC OFF and turns sync on; any other label becomes SYNC ALL
        /// and turns sync off. The label compared is the one shown before the click.
        /// </summary>
        private void Sync_But_Click(object sender, RoutedEventArgs e)
        {
            String Btn_Content = ((Button)sender).Content.ToString();

            bool Flag = true;

            if(Btn_Content == "SYNC ALL")
            {
                ((Button)sender).Content = "SYNC OFF";
                Flag = true;
            }
            else
            {
                ((Button)sender).Content = "SYNC ALL";
                Flag = false;
            }


            Set_All_Device_RGB_Sync_Status(Flag);
        }
        #endregion

        #region Set_Sync_All_But
        /// <summary>
        /// Sets the label from the device flags: SYNC ALL while any device in mDevice_List is not
        /// synced, and SYNC OFF when all are. An empty list also gives SYNC OFF, since FindIndex
        /// then returns -1. The button is made visible in both cases.
        /// </summary>
        private void Set_Sync_All_But()
        {
            try
            {
                if (mDevice_List.FindIndex(X => X.isSync == false) != -1)
                {
                    Sync_But.Content = "SYNC ALL";
                }
                else
                {
                    Sync_But.Content = "SYNC OFF";
                }

                if (Sync_But.Visibility != Visibility.Visible)
                {
                    Sync_But.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Set_Sync_All_But", ex.Message);
            }
        }
        #endregion


        #region Set_Device_RGB_Sync_By_Flag
        /// <summary>
        /// Rebuilds the RGB sync group and hands it to the library at Sel_Lib_index. Running sync
        /// is stopped and every sync border hidden. Then each device with isSync set and an RGB
        /// library gets a Device_Sync_Info appended to Sync_Info, and its border is shown. A synced
        /// device without an RGB library is left out and keeps its border hidden.
        /// Set_Sync_info_To_Device_2 runs after the library has received the list. Exceptions,
        /// including an out-of-range Sel_Lib_index, are logged.
        /// </summary>
        private void Set_Device_RGB_Sync_By_Flag_2(int Sel_Device_index,int Sel_Lib_index)
        {
            try
            {
                Stop_RGB_Sync();

                for (int i = 0; i < mDevice_List.Count; i++)
                {
                    var DL = mDevice_List[i];

                    Set_Sync_Border_Status(i, Visibility.Collapsed);

                    if (DL.isSync)
                    {
                        int LIB_index = ExtLIB_Loader_Lib.Device_Info_Class.Find_Lib_Index(Capability_Keys.Cap_Key_RGB, DL.Device_Cap, Device_List);
                        if (LIB_index != -1)
                        {
                            GBT_Comm_Fun.Device_Sync_Info D_S_Info = new GBT_Comm_Fun.Device_Sync_Info();
                            D_S_Info.Device_Category_ID = (GBT_Comm_Fun.Category_ID_Enum)DL.Device_Cap.Device_Category_ID;
                            D_S_Info.Device_ID = DL.Device_Cap.Device_ID;
                            D_S_Info.Support_Flag = Capability_Keys.Cap_Key_RGB;
                            // Each entry carries the device library's own ucSyncRGB, so whoever
                            // reads Sync_Info can reach every member through its own library.
                            D_S_Info.syncRGB = Lib_Obj.Lib_List[LIB_index].ucSyncRGB;

                            Sync_Info.Add(D_S_Info);
                            Set_Sync_Border_Status(i, Visibility.Visible);
                        }
                    }
                    
                }

                // Only the library of the toggled row is called, and it receives the full list.
                Lib_Obj.Lib_List[Sel_Lib_index].ucSyncDevice_Fun(Sync_Info);

                Set_Sync_info_To_Device_2();
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Set_Device_RGB_Sync_By_Flag_2", ex.Message);
            }
        }
        /// <summary>
        /// Performs the same rebuild as Set_Device_RGB_Sync_By_Flag_2 but without a receiving
        /// library, ending with Set_Sync_info_To_Device. With a single device, a set isSync is
        /// cleared, Force_Change_isSync records that, and no entry is added. There is no try block
        /// here, so exceptions reach the caller.
        /// </summary>
        private void Set_Device_RGB_Sync_By_Flag()
        {
            Stop_RGB_Sync();


            for (int i = 0; i < mDevice_List.Count; i++)
            {
                var DL = mDevice_List[i];

                Set_Sync_Border_Status(i, Visibility.Collapsed);

                if (mDevice_List.Count == 1)
                {
                    if (DL.isSync)
                    {
                        DL.isSync = false;
                        DL.Force_Change_isSync = true;

                        Log_Fun.Save_to_Log("Force_Change_isSync:", DL.Force_Change_isSync.ToString());
                    }
                }
                else
                {
                    if (DL.isSync)
                    {
                        int LIB_index = ExtLIB_Loader_Lib.Device_Info_Class.Find_Lib_Index(Capability_Keys.Cap_Key_RGB, DL.Device_Cap, Device_List);
                        if (LIB_index != -1)
                        {
                            GBT_Comm_Fun.Device_Sync_Info D_S_Info = new GBT_Comm_Fun.Device_Sync_Info();
                            D_S_Info.Device_Category_ID = (GBT_Comm_Fun.Category_ID_Enum)DL.Device_Cap.Device_Category_ID;
                            D_S_Info.Device_ID = DL.Device_Cap.Device_ID;
                            D_S_Info.Support_Flag = Capability_Keys.Cap_Key_RGB;
                            D_S_Info.syncRGB = Lib_Obj.Lib_List[LIB_index].ucSyncRGB;

                            Sync_Info.Add(D_S_Info);
                            Set_Sync_Border_Status(i, Visibility.Visible);
                        }
                    }
                   
                }
            }

            Set_Sync_info_To_Device();
        }
        #endregion

        #region Set_Sync_Border_Status
        /// <summary>
        /// Shows or hides the border registered as Device_Sync_border_&lt;Index&gt;. A missing
        /// name, or a named element that is not a Border, is ignored.
        /// </summary>
        private void Set_Sync_Border_Status(int Index, Visibility Vis)
        {
            try
            {
                if (FindName(("Device_Sync_border_" + Index.ToString())) is Border IBorder)
                {
                    IBorder.Visibility = Vis;
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Set_Sync_Border_Status", ex.Message);
            }
        }
        #endregion

    }
}
