/*
 * Backs a WPF settings page. Setup_Page_ini loads preferences from the current user's registry key
 * into Setup_info_obj, fills the localized captions, binds the check boxes and path text to that
 * object, and writes the values straight back. Check-box clicks, the update-schedule and scale
 * combo boxes, and the folder picker each change Setup_info_obj and then call Save_To_Key, so the
 * registry key is the shared store that Get_Scale_Flag also reads directly. Check_Click also keeps
 * two scheduled tasks in line with the reboot and data-collection flags. Set_Current_Lib can
 * append a library's own settings page, and a static helper reports the desktop DPI scale.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Windows.Threading;
using ExtLIB_Loader_Lib;
using Microsoft.Win32;

using GCC_Main_COMM_Fun;

namespace GCC
{
    /// <summary>
    /// Setup_Page.xaml 的互動邏輯
    /// </summary>
    public partial class Setup_Page : Page
    {
        /// <summary>
        /// Descriptor of the library passed to Set_Current_Lib; it is kept after that library's
        /// settings page has been added.
        /// </summary>
        private UserControl_Obj_Class mCurrent_Lib;
        /// <summary>
        /// Index values handed to GetDeviceCaps in Get_DPI_Scale: the logical and the physical
        /// vertical screen resolution.
        /// </summary>
        public enum DeviceCap
        {
            VERTRES = 10,
            DESKTOPVERTRES = 117,
        }

        [DllImport("user32")]
        public static extern int GetSystemMetrics(int nIndex);

        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetDeviceCaps(IntPtr hDC, int nIndex);
        /// <summary>
        /// Holds every preference shown on the page; the bindings in Setup_Page_ini read and write
        /// it, and Get_From_Key and Save_To_Key move it to and from the registry.
        /// </summary>
        public Setup_info_Class Setup_info_obj = new Setup_info_Class();
        private Lang Lang_Obj;
        public List<String> Lib_info_list = new List<String>();

        /// <summary>
        /// Updated by Set_new_Scale_Flag and queried by Get_Screen_Value.
        /// </summary>
        private Screen_info_Class mScreen_info = new Screen_info_Class();
        /// <summary>
        /// Raised after the user picks a new scale in setting_p06, so the host can react to the
        /// change.
        /// </summary>
        public event Delegate_Fun_Class.Setting_Page_Event_delegate Setting_Event; // 宣告事件

        public Setup_Page()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Call order matters here. Get_From_Key must fill Setup_info_obj before the bindings read
        /// it. Set_Lang must add the six setting_p04 items before SelectedIndex is set, or the
        /// index would have no item to select.
        /// </summary>
        public void Setup_Page_ini(Lang mLang_Obj)
        {
            Get_From_Key();
            Lang_Obj = mLang_Obj;
            Set_Lang();

            //display 
            Binding argument01 = new Binding("Reboot_Flag");
            // IsChecked binds two-way by default, so clicking a box writes the new value into
            // Setup_info_obj before Check_Click saves it.
            argument01.Source = Setup_info_obj;
            Reboot_Flag_Check.SetBinding(CheckBox.IsCheckedProperty, argument01);

            Binding argument02 = new Binding("Startup_Flag");
            argument02.Source = Setup_info_obj;
            Startup_Flag_Check.SetBinding(CheckBox.IsCheckedProperty, argument02);

            Binding argument03 = new Binding("RGB_Sync_Flag");
            argument03.Source = Setup_info_obj;
            RGB_Sync_Flag_Check.SetBinding(CheckBox.IsCheckedProperty, argument03);

            Binding argument04 = new Binding("Profile_Path");
            argument04.Source = Setup_info_obj;
            // A TextBlock binding only displays the path; the path itself changes only through
            // Button_Click.
            settingpath.SetBinding(TextBlock.TextProperty, argument04);

            Binding argument06 = new Binding("Cloud_Check");
            argument06.Source = Setup_info_obj;
            Cloud_Check.SetBinding(CheckBox.IsCheckedProperty, argument06);

            // Setting this raises setting_p04_SelectionChanged, but the index equals
            // No_Update_Flag, so nothing is saved.
            setting_p04.SelectedIndex = Setup_info_obj.No_Update_Flag;

            //設定倍增顯示
            setting_p06.SelectionChanged -= Setting_p06_SelectionChanged; //移除功能
            setting_p06.SelectedIndex = Setup_info_obj.Scale_Flag; //指定功能
            setting_p06.SelectionChanged += Setting_p06_SelectionChanged; //指定至此

            Binding argument09 = new Binding("Log_Flag");
            argument09.Source = Setup_info_obj;
            Log_Flag_Check.SetBinding(CheckBox.IsCheckedProperty, argument09);

            //set Cloud visible
            Cloud_Check.Visibility = Check_Show_Cloud();

            //save Key
            Save_To_Key();
        }

        /// <summary>
        /// Stores the chosen scale index, persists it and notifies the host. Save_To_Key logs its
        /// own failures, so the event is still raised when the registry write fails.
        /// </summary>
        private void Setting_p06_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Setup_info_obj.Scale_Flag = setting_p06.SelectedIndex;
                Save_To_Key();
                Setting_Event?.Invoke(); //通知主程式畫面倍增被更動
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Invokes the library's setting-page function on its UI_Controler with no arguments and
        /// casts the result to Page. A non-null page is wrapped in a new Frame, since a WPF Page
        /// can only be hosted by a Frame or Window, and appended to Setting_Panel. A result that is
        /// not a Page throws at the cast and is only logged, and each call appends another Frame.
        /// </summary>
        public void Set_Current_Lib(UserControl_Obj_Class Current_Lib)
        {
            mCurrent_Lib = Current_Lib;

            try
            {
                if(mCurrent_Lib.Get_Setting_Page_Fun != null)
                { 
                    Page return_setting_page = (Page) mCurrent_Lib.Get_Setting_Page_Fun.Invoke(mCurrent_Lib.UI_Controler, null);

                    if(return_setting_page != null)
                    {
                        Frame setting_page_main = new Frame();
                        setting_page_main.Content = return_setting_page;
                        Setting_Panel.Children.Add(setting_page_main);
                    }
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Set_Current_Lib",ex.Message);
            }
        }
        /// <summary>
        /// Fills every caption from Lang_Obj and rebuilds the update-schedule list. Item order
        /// defines the stored No_Update_Flag value, from 0 for "While windows boot" to 5 for "Turn
        /// off".
        /// </summary>
        private void Set_Lang()
        {
            try
            {
                setting_p00.Text = Lang_Obj.Get_Lang("Preference");
                Reboot_Flag_Check.Content = Lang_Obj.Get_Lang("Setting1");
                setting_p02.Text = Lang_Obj.Get_Lang("Setting2");
                Startup_Flag_Check.Content = Lang_Obj.Get_Lang("Setting3");
                RGB_Sync_Flag_Check.Content = Lang_Obj.Get_Lang("Setting4");
                Update_lib.Text = Lang_Obj.Get_Lang("Update Schedule");

                // Detached while the items are rebuilt, because clearing drops the selection, and
                // the handler would otherwise save index -1.
                setting_p04.SelectionChanged -= setting_p04_SelectionChanged;
                setting_p04.Items.Clear();
                ComboBoxItem ComboBox_Item = new ComboBoxItem();
                ComboBox_Item.Content = Lang_Obj.Get_Lang("While windows boot");
                setting_p04.Items.Add(ComboBox_Item);
                ComboBox_Item = new ComboBoxItem();
                ComboBox_Item.Content = Lang_Obj.Get_Lang("Once a day");
                setting_p04.Items.Add(ComboBox_Item);
                ComboBox_Item = new ComboBoxItem();
                ComboBox_Item.Content = Lang_Obj.Get_Lang("Once a week");
                setting_p04.Items.Add(ComboBox_Item);
                ComboBox_Item = new ComboBoxItem();
                ComboBox_Item.Content = Lang_Obj.Get_Lang("Monthly");
                setting_p04.Items.Add(ComboBox_Item);
                ComboBox_Item = new ComboBoxItem();
                ComboBox_Item.Content = Lang_Obj.Get_Lang("Once every 3 months");
                setting_p04.Items.Add(ComboBox_Item);
                ComboBox_Item = new ComboBoxItem();
                ComboBox_Item.Content = Lang_Obj.Get_Lang("Turn off");
                setting_p04.Items.Add(ComboBox_Item);
                setting_p04.SelectionChanged += setting_p04_SelectionChanged;

                setting_p05.Text = Lang_Obj.Get_Lang("Default Profile Path");
                But_Change.Content = Lang_Obj.Get_Lang("Change");

                setting_p10.Text = Lang_Obj.Get_Lang("Privacy Notices");
                setting_p11.Text = Lang_Obj.Get_Lang("strGdprRun3");
                setting_p18.Text = Lang_Obj.Get_Lang("Setting6");
                Cloud_Check.Content = Lang_Obj.Get_Lang("Setting7");
                setting_p13.Text = Lang_Obj.Get_Lang("Norrano Privacy Policy");
                setting_p14.Text = Lang_Obj.Get_Lang("Legal Notices");
                setting_p15.Text = Lang_Obj.Get_Lang("Terms Of Use");
                setting_p16.Text = Lang_Obj.Get_Lang("EULA");
            }
            catch (Exception)
            {

            }
        }

        private void Show_Lib_info()
        {
           
        }

        /// <summary>
        /// 開啟超連結方法
        /// </summary>        
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Hands the link's absolute URI to Process.Start. Setting Handled stops the hosting
            // frame from navigating to the link itself, and any failure to launch is ignored.
            try
            {
                //啟動瀏覽器
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
            catch { }
        }
        /// <summary>
        /// Click handler for the preference check boxes. The bindings have already updated
        /// Setup_info_obj, so this saves it, then aligns the startup and data-collection scheduled
        /// tasks with their flags, and creates the log file when logging is on.
        /// </summary>
        private void Check_Click(object sender, RoutedEventArgs e)
        {
            //save Key
            Save_To_Key();
            //設定開機啟動
            Set_Restart_action();
            //設定雲端資料收集
            Set_Cloud_action();
            //設定log
            if(Setup_info_obj.Log_Flag)
            {
                Log_Fun.Create_Log_File();
            }

        }

        /// <summary>
        /// Adds or removes the scheduled task described as "GCC" to match Reboot_Flag; the task
        /// runs the executable in the application folder with the argument "-b".
        /// </summary>
        public void Set_Restart_action()
        {
            Task_Args_Class Task_Args = new Task_Args_Class();
            Task_Args.Task_Description = "GCC";
            // The path is quoted so that an install folder containing spaces still forms one path.
            Task_Args.Program_Path = "\"" + AppDomain.CurrentDomain.BaseDirectory + "GCC.exe\"";
            Task_Args.Args = "-b";
            if (Setup_info_obj.Reboot_Flag)
            {
                TaskScheduler_Fun.Set_To_Task(Task_Args);
            }
            else
            {
                TaskScheduler_Fun.Remove_Task(Task_Args.Task_Description);
                // Turning the flag off also calls Tool_Fun.Delete_Runonce after removing the task.
                Tool_Fun.Delete_Runonce();
            }
        }
        /// <summary>
        /// Same pattern as Set_Restart_action, using a task named "Cloud" with no arguments; turning it
        /// off only removes the task.
        /// </summary>
        public void Set_Cloud_action()
        {
            Task_Args_Class Task_Args = new Task_Args_Class();
            Task_Args.Task_Description = "Cloud";
            Task_Args.Program_Path = "\"" + AppDomain.CurrentDomain.BaseDirectory + "GbtCloudMatrix.exe\"";
            Task_Args.Args = "";
           
            if (Setup_info_obj.Cloud_Check)
            {
                TaskScheduler_Fun.Set_To_Task(Task_Args);
            }
            else
            {
                TaskScheduler_Fun.Remove_Task(Task_Args.Task_Description);
            }
            
        }
        /// <summary>
        /// Maps the primary display's horizontal DPI to a scale factor in 0.25 steps above 96 DPI:
        /// 96 gives 1.0, 120 gives 1.25, 144 gives 1.5, 168 gives 1.75 and 192 gives 2.0. Any other
        /// DPI gives 1.0, and an exception before the switch returns 0.
        /// </summary>
        public static float Get_DPI_Scale()
        {
            float dpi_scale = 0;
            try
            {
                // 通过Graphics.FromHwnd取得桌面的Graphics对象；
                Graphics desktopGraphics = Graphics.FromHwnd(IntPtr.Zero);
                // The device context is released before DpiX is read from the same Graphics
                // object.
                IntPtr desktopHdc = desktopGraphics.GetHdc();
                // 取得逻辑与实体的屏幕高度
                int LogicalScreenHeight = GetDeviceCaps(desktopHdc, (int)DeviceCap.VERTRES);
                int PhysicalScreenHeight = GetDeviceCaps(desktopHdc, (int)DeviceCap.DESKTOPVERTRES);
                var scale = Math.Round(PhysicalScreenHeight * 1.00 / LogicalScreenHeight, 2);
                desktopGraphics.ReleaseHdc(desktopHdc);
                // 主显示器DPI
                switch ((int)desktopGraphics.DpiX)
                {
                    case 96:
                        dpi_scale = 1.0f;
                        break;
                    case 120:
                        dpi_scale = 1.25f;
                        break;
                    case 144:
                        dpi_scale = 1.5f;
                        break;
                    case 168:
                        dpi_scale = 1.75f;
                        break;
                    case 192:
                        dpi_scale = 2.0f;
                        break;
                    default:
                        dpi_scale = 1.0f;
                        break;
                }


                //释放Graphics资源；
                desktopGraphics.Dispose();


            }
            catch (Exception)
            {

            }
            return dpi_scale;
        }

        /// <summary>
        /// Takes the scale index from the supplied screen info and resets mScreen_info with its
        /// horizontal DPI. It then shows the index in setting_p06 with the handler detached, so
        /// this neither saves to the registry nor raises Setting_Event.
        /// </summary>
        public void Set_new_Scale_Flag(Screen_info_Class Screen_info)
        {
            try
            {
                Setup_info_obj.Scale_Flag = Screen_info.Get_Screen_Value();
                mScreen_info.Reset_Screen_Info(Screen_info.dpiX);

                //設定倍增顯示
                setting_p06.SelectionChanged -= Setting_p06_SelectionChanged; //移除功能
                setting_p06.SelectedIndex = Setup_info_obj.Scale_Flag; //指定功能
                setting_p06.SelectionChanged += Setting_p06_SelectionChanged; //指定至此
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Returns 0 when mScreen_info throws.
        /// </summary>
        public int Get_Screen_Value()
        {
            int Scale_Number = 0;
            try
            {
                Scale_Number = mScreen_info.Get_Screen_Value();
            }
            catch (Exception)
            {

            }
            return Scale_Number;
        }
        /// <summary>
        /// Reads the per-user key in the 64-bit registry view, creating the key when absent.
        /// Missing values fall back to on for the reboot, startup and sync flags, 0 for the update
        /// schedule, the application folder for the profile path, off for data collection and
        /// logging, and 5 for the scale index.
        /// </summary>
        private void Get_From_Key()
        {
            try
            {
                RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                RegistryKey rk = localKey.CreateSubKey("SOFTWARE\\GCC");
                if (rk != null)
                {
                    Setup_info_obj.Reboot_Flag = Convert.ToBoolean(rk.GetValue("SettingPre0", 1));
                    Setup_info_obj.Startup_Flag = Convert.ToBoolean(rk.GetValue("SettingPre1", 1));

                    Setup_info_obj.RGB_Sync_Flag = Convert.ToBoolean(rk.GetValue("SettingPre3", 1));
                    Setup_info_obj.No_Update_Flag = Convert.ToInt32(rk.GetValue("SettingPre4", 0));

                    Setup_info_obj.Profile_Path = (String)rk.GetValue("SettingPath", AppDomain.CurrentDomain.BaseDirectory);
                    // Data collection is stored as the text "true" or "false", unlike the other
                    // flags, so it is read as a string and then parsed.
                    String Check = (String)rk.GetValue("DataCollect", "false");
                    Setup_info_obj.Cloud_Check = Convert.ToBoolean(Check);
                    int Scale = Convert.ToInt32(rk.GetValue("Scale_Flag", 5));
                    Setup_info_obj.Scale_Flag = Scale;
                    Setup_info_obj.Log_Flag = Convert.ToBoolean(rk.GetValue("Log_Flag", 0));
                }
                rk.Close();
                localKey.Close();
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Get_From_Key", ex.Message);
            }
        }

        /// <summary>
        /// Reads the scale index straight from the registry instead of Setup_info_obj, so it does
        /// not depend on Setup_Page_ini having run. It yields 5 when the value is missing or the
        /// read throws.
        /// </summary>
        public int Get_Scale_Flag()
        {
            int Scale = -1;
            try
            {
                RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                RegistryKey rk = localKey.CreateSubKey("SOFTWARE\\GCC");
                if (rk != null)
                {
                   
                    Scale = Convert.ToInt32(rk.GetValue("Scale_Flag", 5));
                }
                rk.Close();
                localKey.Close();
            }
            catch (Exception)
            {
                Scale = 5;
            }
            return Scale;
        }
            /// <summary>
            /// Writes every field of Setup_info_obj to the same key Get_From_Key reads. Flags and
            /// indexes are stored as DWORD values, and data collection as lowercase "true" or
            /// "false" text, the form Get_From_Key parses. Failures are logged, not thrown.
            /// </summary>
            private void Save_To_Key()
        {
            try
            {
                RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                RegistryKey rk = localKey.CreateSubKey("SOFTWARE\\GCC");
                if (rk != null)
                {
                    rk.SetValue("SettingPre0", Setup_info_obj.Reboot_Flag, RegistryValueKind.DWord);
                    rk.SetValue("SettingPre1", Setup_info_obj.Startup_Flag, RegistryValueKind.DWord);

                    rk.SetValue("SettingPre3", Setup_info_obj.RGB_Sync_Flag, RegistryValueKind.DWord);
                    rk.SetValue("SettingPre4", Setup_info_obj.No_Update_Flag, RegistryValueKind.DWord);
                    rk.SetValue("SettingPath", Setup_info_obj.Profile_Path, RegistryValueKind.String);
                    rk.SetValue("DataCollect", Setup_info_obj.Cloud_Check.ToString().ToLower(), RegistryValueKind.String);
                    rk.SetValue("Scale_Flag", Setup_info_obj.Scale_Flag, RegistryValueKind.DWord);
                    rk.SetValue("Log_Flag", Setup_info_obj.Log_Flag, RegistryValueKind.DWord);
                }

                rk.Close();
                localKey.Close();
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Save_To_Key", ex.Message);
            }
        }
        /// <summary>
        /// Lets the user pick a profile folder, starting at the desktop, and saves the choice at
        /// once.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                dialog.RootFolder = Environment.SpecialFolder.Desktop;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Listing the folder runs before the assignment, so a folder that cannot be
                    // read throws into the catch and the old path stays.
                    var aa = Directory.GetFiles(dialog.SelectedPath);
                    Setup_info_obj.Profile_Path = dialog.SelectedPath;
                    Save_To_Key();
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Change path", ex.Message);
            }
        }

        /// <summary>
        /// Saves only when the index really differs, so setting SelectedIndex from the stored value
        /// does not rewrite the key.
        /// </summary>
        private void setting_p04_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (setting_p04.SelectedIndex != Setup_info_obj.No_Update_Flag)
            {
                Setup_info_obj.No_Update_Flag = setting_p04.SelectedIndex;
                Save_To_Key();
            }
        }

        /// <summary>
        /// Shows the data-collection box only when a version value under a vendor key in the
        /// machine-wide 64-bit registry is non-empty. If that key cannot be opened or created, the
        /// box stays collapsed.
        /// </summary>
        private Visibility Check_Show_Cloud()
        {
            Visibility Show_Value = Visibility.Collapsed;
            try
            {
                RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey rk = localKey.CreateSubKey("SOFTWARE\\Norrano\\Control Center");
                if (rk != null)
                {
                    if (((string)rk.GetValue("MBEasyTune Version", "")) != "")
                    {
                        Show_Value = Visibility.Visible;
                    }
                }
                rk.Close();
                localKey.Close();
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Check_Show_Cloud", ex.Message);
                Show_Value = Visibility.Collapsed;
            }
            return Show_Value;
        }
    }
}
