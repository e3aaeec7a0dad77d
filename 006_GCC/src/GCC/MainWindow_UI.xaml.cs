/*
 * Builds the main window's device-list buttons and function-bar buttons, and routes their clicks.
 * Create_Device_Button makes one device button per descriptor, taking its tooltip from
 * Get_Tip_string and its three images from the device category. Show_Fun_But lays out one grid
 * column per capability and fills it with a button from Create_Fun_But. Each button keeps its
 * payload in Tag: a device button holds its Device_Capability_Desp, and a function button holds
 * its Capability_Keys value, with the device ID in Uid. A device click stores the chosen device in
 * Page_Nav and redraws the display area for Page_Nav.Current_Cap; a function click stores the
 * capability, then selects the first entry of mDevice_List through the same device path.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Win32;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Interop;

//
using GBT_Comm_Fun;
using ExtLIB_Loader_Lib;
using GCC_Main_COMM_Fun;

namespace GCC
{
    public partial class MainWindow : Window
    {




      

        /// <summary>
        /// Builds one device button for row Index of the device grid, or returns null when any step
        /// inside the try throws, for example FindResource failing on a missing image key. The
        /// caller must check for null before adding the result to a panel. Index serves as the Uid
        /// text, the grid row and the suffix of the registered name, so two buttons built with the
        /// same Index compete for one name.
        /// </summary>
        private System.Windows.Controls.Button Create_Device_Button(Device_Capability_Desp New_Devcie_But, int Index) 
        {
            System.Windows.Controls.Button Device_But = new Button();
            // Device_Category_ID is stored as an int and cast to the enum here. An int with no
            // named member still casts, and it falls to the default branch of Get_Tip_string,
            // which gives an empty tooltip.
            Device_But.ToolTip = Get_Tip_string((Category_ID_Enum)New_Devcie_But.Device_Category_ID);
            Device_But.Width = 134;//初始小尺寸狀態
            // The descriptor rides in Tag so that Device_But_Click can recover it from the sender
            // without a separate lookup.
            Device_But.Tag = New_Devcie_But;
            // Uid holds the row index as text, in the same form as the name suffix built further
            // down.
            Device_But.Uid = Index.ToString();
            Device_But.Style = this.FindResource("Pic_But_Style_2") as Style;
            Device_But.Click += Device_But_Click;
            // The row number equals Index, so the caller's grid needs at least Index + 1 row
            // definitions. A larger index is clamped by WPF to the last row, where the button
            // would share a cell.
            Grid.SetRow(Device_But, Index);
            try
            {
                // Each category sets three brush properties from three resources named with a
                // common prefix ending in Default, Hover and Click. Background takes the Default
                // image, BorderBrush the Hover image and Foreground the Click image. Several
                // categories share one prefix: SSD_One and USB_Hub both use usb_R_01, and the MB
                // images cover the unknown, motherboard, VR and all unlisted categories.
                switch (New_Devcie_But.Device_Category_ID)
                {
                    case (int)Category_ID_Enum.AIOCooler:
                        {
                            Device_But.Background = this.FindResource("AIODefault") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("AIOHover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("AIOClick") as System.Windows.Media.ImageBrush;
                            break;
                        }
                    case (int)Category_ID_Enum.Case:
                        {
                            Device_But.Background = this.FindResource("CaseDefault") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("CaseHover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("CaseClick") as System.Windows.Media.ImageBrush;
                            break;
                        }
                    case (int)Category_ID_Enum.Cooler:
                        {
                            Device_But.Background = this.FindResource("CoolerDefault") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("CoolerHover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("CoolerClick") as System.Windows.Media.ImageBrush;
                            break;
                        }
                    case (int)Category_ID_Enum.Headset:
                        {
                            Device_But.Background = this.FindResource("HeadsetDefault") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("HeadsetHover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("HeadsetClick") as System.Windows.Media.ImageBrush;
                            break;
                        }
                    case (int)Category_ID_Enum.Keyboard:
                        {
                            Device_But.Background = this.FindResource("KBDefault") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("KBHover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("KBClick") as System.Windows.Media.ImageBrush;
                            break;
                        }
                    case (int)Category_ID_Enum.Mouse:
                        {
                            Device_But.Background = this.FindResource("MouseDefault") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("MouseHover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("MouseClick") as System.Windows.Media.ImageBrush;
                            break;
                        }
                    case (int)Category_ID_Enum.Laptop:
                        {
                            Device_But.Background = this.FindResource("NBDefault") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("NBHover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("NBClick") as System.Windows.Media.ImageBrush;
                            break;
                        }
                    case (int)Category_ID_Enum.SSD_One:
                        {
                            Device_But.Background = this.FindResource("usb_R_01Default") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("usb_R_01Hover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("usb_R_01Click") as System.Windows.Media.ImageBrush;
                            break;
                        }
                    case (int)Category_ID_Enum.Xplode_AV1:
                        {
                            Device_But.Background = this.FindResource("AV_1Default") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("AV_1Hover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("AV_1Click") as System.Windows.Media.ImageBrush;
                            break;
                        }
                    case (int)Category_ID_Enum.Xplode_AV2:
                        {
                            Device_But.Background = this.FindResource("AV_2Default") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("AV_2Hover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("AV_2Click") as System.Windows.Media.ImageBrush;
                            break;
                        }
                    case (int)Category_ID_Enum.Corsair:
                        {
                            // Corsair has a single image, so the same brush fills all three slots
                            // and the button looks the same in every state. Stretch.Uniform scales
                            // the image to fit the button while keeping its aspect ratio.
                            ImageBrush CorsairImage = this.FindResource("CorsairDefault") as System.Windows.Media.ImageBrush;
                            CorsairImage.Stretch = System.Windows.Media.Stretch.Uniform;
                            Device_But.Background = CorsairImage;
                            Device_But.BorderBrush = CorsairImage;
                            Device_But.Foreground = CorsairImage;
                            break;
                        }

                    // These six categories, VR below, and the default branch all receive the MB
                    // image set, so any new category without its own case looks like this group.
                    case (int)Category_ID_Enum.Unknown_Devices:
                    case (int)Category_ID_Enum.MotherBoard:
                    case (int)Category_ID_Enum.Speaker:
                    case (int)Category_ID_Enum.Webcam:
                    case (int)Category_ID_Enum.Sound_Card:
                    case (int)Category_ID_Enum.Drivers:
                        {
                            Device_But.Background = this.FindResource("MBDefault") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("MBHover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("MBClick") as System.Windows.Media.ImageBrush;
                            break;
                        }
                    case (int)Category_ID_Enum.SSD_GAMING_ROG:
                        {
                            Device_But.Background = this.FindResource("SSDDefault") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("SSDHover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("SSDClick") as System.Windows.Media.ImageBrush;
                            break;
                        }
                    case (int)Category_ID_Enum.Monitor:
                        {

                            Device_But.Background = this.FindResource("MonitorDefault") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("MonitorHover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("MonitorClick") as System.Windows.Media.ImageBrush;
                            break;
                        }
                    case (int)Category_ID_Enum.MEMORY:
                        {

                            Device_But.Background = this.FindResource("RAMDefault") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("RAMHover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("RAMClick") as System.Windows.Media.ImageBrush;
                            break;
                        }
                    case (int)Category_ID_Enum.PSU:
                        {
                            Device_But.Background = this.FindResource("PSUDefault") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("PSUHover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("PSUClick") as System.Windows.Media.ImageBrush;
                            break;
                        }

                    //升級中心的按鈕給USB_Hub特別的圖形
                    case (int)Category_ID_Enum.USB_Hub:
                        {
                            Device_But.Background = this.FindResource("usb_R_01Default") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("usb_R_01Hover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("usb_R_01Click") as System.Windows.Media.ImageBrush;
                            break;
                        }
                    case (int)Category_ID_Enum.UsbDongle:
                        {
                            Device_But.Background = this.FindResource("usb_dongleDefault") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("usb_dongleHover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("usb_dongleClick") as System.Windows.Media.ImageBrush;
                            break;
                        }
                    // Both graphics-card categories share the VGA image set, although
                    // Get_Tip_string gives them different tooltip text.
                    case (int)Category_ID_Enum.VGA:
                    case (int)Category_ID_Enum.USB_VGA:
                        {
                            Device_But.Background = this.FindResource("VGADefault") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("VGAHover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("VGAClick") as System.Windows.Media.ImageBrush;
                            break;
                        }

                    //新增VR的顯示圖像
                    case (int)Category_ID_Enum.VR:
                        {
                            Device_But.Background = this.FindResource("MBDefault") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("MBHover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("MBClick") as System.Windows.Media.ImageBrush;
                            break;
                        }





                    default:
                        {
                            Device_But.Background = this.FindResource("MBDefault") as System.Windows.Media.ImageBrush;
                            Device_But.BorderBrush = this.FindResource("MBHover") as System.Windows.Media.ImageBrush;
                            Device_But.Foreground = this.FindResource("MBClick") as System.Windows.Media.ImageBrush;
                            break;
                        }
                }
                // The name Device_But_ plus the index lets other code reach this button through
                // FindName. RegisterName throws when a name already exists in the window's
                // namescope, so any element already holding the name is unregistered first.
                // Example: building row 2 a second time moves the Device_But_2 mapping to the new
                // button.
                string Button_Name = "Device_But_" + Index.ToString();
                if (this.FindName(Button_Name) != null)
                {
                    this.UnregisterName(Button_Name);
                }
                this.RegisterName(Button_Name, Device_But);
            }
            catch (Exception)
            {
                // Any failure among the brush lookups or the name registration discards the
                // half-built button, and the method reports null to the caller.
                Device_But = null;
            }
            return Device_But;
        }



        /// <summary>
        /// Maps a category to the English text that Create_Device_Button uses as the device
        /// button's tooltip.
        /// </summary>
        private string Get_Tip_string(Category_ID_Enum Sel)
        {
            string Tip_String = "";

            switch (Sel)
            {
                case Category_ID_Enum.AIOCooler:
                    Tip_String = "AIO Cooler";
                    break;
                case Category_ID_Enum.Case:
                    Tip_String = "Chassis";
                    break;
                case Category_ID_Enum.Cooler:
                    Tip_String = "Cooler";
                    break;
                case Category_ID_Enum.Headset:
                    Tip_String = "Headset";
                    break;
                case Category_ID_Enum.Keyboard:
                    Tip_String = "Keyboard";
                    break;
                case Category_ID_Enum.Mouse:
                    Tip_String = "Mouse";
                    break;
                case Category_ID_Enum.Laptop:
                    Tip_String = "Laptop";
                    break;
                // The two SSD categories, this one and SSD_One below, get the same tooltip text.
                case Category_ID_Enum.SSD_GAMING_ROG:
                    Tip_String = "SSD";
                    break;
                case Category_ID_Enum.SSD_One:
                    Tip_String = "SSD";
                    break;
                case Category_ID_Enum.Monitor:
                    Tip_String = "Monitor";
                    break;
                case Category_ID_Enum.MotherBoard:
                    Tip_String = "Motherboard";
                    break;
                case Category_ID_Enum.MEMORY:
                    Tip_String = "Memory";
                    break;
                case Category_ID_Enum.PSU:
                    Tip_String = "PSU";
                    break;
                case Category_ID_Enum.VGA:
                    Tip_String = "Graphics Card";
                    break;
                case Category_ID_Enum.Speaker:
                case Category_ID_Enum.Webcam:
                case Category_ID_Enum.VR:
                case Category_ID_Enum.UsbDongle:
                case Category_ID_Enum.Sound_Card:
                case Category_ID_Enum.USB_VGA:
                case Category_ID_Enum.Drivers:
                case Category_ID_Enum.USB_Hub:
                    Tip_String = Category_ID_Enum.Webcam.ToString();
                    break;




                // Categories with no case here, such as Unknown_Devices, Corsair and the two
                // Xplode ones, get an empty string.
                default:
                    Tip_String = "";
                    break;
            }
            return Tip_String;
        }





        #region Device_But事件
        //Device按鈕事件
        private void Device_But_Click(object sender, RoutedEventArgs e)
        {

            try
            {

                // Recovers the descriptor that Create_Device_Button stored in Tag. The as-cast
                // yields null if Tag holds some other type, and that null is passed on unchanged.
                // A sender that is not a Button throws InvalidCastException, which the catch below
                // logs.
                Device_Capability_Desp But_sel = ((System.Windows.Controls.Button)sender).Tag as Device_Capability_Desp;
                Device_Click_Fun(But_sel);

            }
            catch (Exception Ex)
            {
                // Failures are logged with a fixed source label and are not rethrown, so no
                // exception escapes this click handler into WPF's event routing.
                Log_Fun.Save_to_Log("IXTELIO SW", Ex.Message);
            }
        }

        /// <summary>
        /// Shows the display area for one device. Page_Nav.Current_Device_But is written before
        /// Show_Cap_UI_2 runs, so any code that reads it during that call sees the new device. The
        /// capability shown is whatever Page_Nav.Current_Cap holds at this moment, which is why
        /// FuncBtnClick sets Current_Cap before calling here.
        /// </summary>
        private void Device_Click_Fun(Device_Capability_Desp But_Tag)
        {
            try
            {
                Page_Nav.Current_Device_But = But_Tag;
                // The display area is made visible while the FD area and the update grid are
                // hidden, so only one of these three panels shows after a device is chosen.
                Display_Area_Grid.Visibility = System.Windows.Visibility.Visible;
                FD_Area_Grid.Visibility = System.Windows.Visibility.Hidden;
                Update_Grid.Visibility = System.Windows.Visibility.Hidden;
                Show_Cap_UI_2(Page_Nav.Current_Cap, But_Tag);
            }
            catch (Exception Ex)
            {
                // Logged the same way as the click handler, so exceptions from Show_Cap_UI_2 stop
                // here and never reach FuncBtnClick.
                Log_Fun.Save_to_Log("IXTELIO SW", Ex.Message);
            }
        }
        #endregion





       

        #region Function按鈕開發

        /// <summary>
        /// Rebuilds the function bar for one device, with one 530-wide column and one button per
        /// capability, in Cap_List order. Device_ID plays no part in the layout; it is handed to
        /// each button and ends up in that button's Uid.
        /// </summary>
        void Show_Fun_But(List<Capability_Keys> Cap_List, int Device_ID)
        {

            ColumnDefinition _Column;
            string ButName = "Fun_But_";
            //先清除所有欄位
            Fun_But_Area_gris.ColumnDefinitions.Clear();
            _Column = new ColumnDefinition();
            _Column.Width = new GridLength(0);
            Fun_But_Area_gris.ColumnDefinitions.Add(_Column);
            Fun_But_Area_gris.Children.Clear();
            // Cap_List must not be null. An empty list leaves only the spacer column and no
            // buttons.
            for (int i = 0; i < Cap_List.Count; i++)
            {

                // A failure for one capability is swallowed, so the remaining capabilities still
                // get their buttons.
                try
                {
                    // The column is added before the button is created. If Create_Fun_But or the
                    // name registration then fails, that column stays empty and later buttons keep
                    // their index-based positions.
                    _Column = new ColumnDefinition();
                    // A 530-wide column around a 432-wide button leaves 98 units of space per
                    // button, which WPF splits evenly on both sides because the button has a fixed
                    // width.
                    _Column.Width = new GridLength(530);
                    Fun_But_Area_gris.ColumnDefinitions.Add(_Column);

                    ButName = "Fun_But_" + i.ToString();

                    Button temp = Create_Fun_But(Cap_List[i], i, Device_ID);
                    // This is the same unregister-then-register step used for device buttons,
                    // because RegisterName throws on a name already in use. The names Fun_But_0,
                    // Fun_But_1 and so on follow the list index.
                    if (this.FindName(ButName) != null)
                    {
                        this.UnregisterName(ButName);
                    }
                    this.RegisterName(ButName, temp);


                    Fun_But_Area_gris.Children.Add(temp);
                }
                catch (Exception)
                { }

            }


            // With more than five capabilities the Next arrow is shown and the Previous arrow
            // hidden, which matches a view starting at the first button. With five or fewer, both
            // arrows keep whatever visibility they had before this call. Example: 7 capabilities
            // span 3710 units, more than five columns' 2650, so Next appears.
            if (Cap_List.Count > 5)
            {
                this.Fun_Next_but.Visibility = System.Windows.Visibility.Visible;
                this.Fun_Pre_but.Visibility = System.Windows.Visibility.Hidden;
            }
        }

       

        //建立華麗的功能按鈕圖示
        private Button Create_Fun_But(Capability_Keys Cap, int Index, int Device_ID)
        {
            // Builds one function button, or returns null if the style or any image lookup inside
            // the try fails.
            Button Function_But_Text = new Button();

            // The GENERAL images are loaded first as a fallback, so a capability with no case in
            // the switch keeps the General icon and gets no caption. Stretch.None draws each image
            // at its own pixel size instead of scaling it to the 432 by 80 button.
            ImageBrush B_Brush = this.FindResource("GENERAL_iconDefault") as System.Windows.Media.ImageBrush;
            B_Brush.Stretch = Stretch.None;
            ImageBrush H_Brush = this.FindResource("GENERAL_iconHover") as System.Windows.Media.ImageBrush;
            H_Brush.Stretch = Stretch.None;
            ImageBrush C_Brush = this.FindResource("GENERAL_iconClick") as System.Windows.Media.ImageBrush;
            C_Brush.Stretch = Stretch.None;
            Function_But_Text.Height = 80;
            Function_But_Text.Width = 432;
            // Tag holds the capability as a boxed enum, which FuncBtnClick unboxes. Uid holds the
            // device ID, not the column index.
            Function_But_Text.Tag = Cap;
            Function_But_Text.Uid = Device_ID.ToString();
            Function_But_Text.Click += FuncBtnClick;
            Function_But_Text.FontSize = 35;
            // The column is offset by one to skip the zero-width spacer column that Show_Fun_But
            // creates first.
            Grid.SetColumn(Function_But_Text, Index + 1);
            try
            {
                Function_But_Text.Style = this.FindResource("Pic_But_Style") as Style;
                // Each case sets the caption and replaces the three fallback brushes with the
                // capability's own Default, Hover and Click images. LCD keeps the GENERAL image
                // set but gets its own caption.
                switch (Cap)
                {
                    case Capability_Keys.DASHBOARD:
                        {
                            Function_But_Text.Content = "Dashboard";
                            B_Brush = this.FindResource("dashboard_iconDefault") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("dashboard_iconHover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("dashboard_iconClick") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                    case Capability_Keys.GENERAL:
                        {
                            Function_But_Text.Content = "General";
                            B_Brush = this.FindResource("GENERAL_iconDefault") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("GENERAL_iconHover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("GENERAL_iconClick") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                    case Capability_Keys.HW_INFO:
                        {
                            Function_But_Text.Content = "HW Info";
                            B_Brush = this.FindResource("HW_INFO_iconDefault") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("HW_INFO_iconHover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("HW_INFO_iconClick") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                    case Capability_Keys.KEYBOARD_TOOL:
                        {
                            Function_But_Text.Content = "Keyboard Tool";
                            B_Brush = this.FindResource("KEYBOARD TOOL_iconDefault") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("KEYBOARD TOOL_iconHover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("KEYBOARD TOOL_iconClick") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                    case Capability_Keys.LCD:
                        {
                            Function_But_Text.Content = "LCD Panel";
                            B_Brush = this.FindResource("GENERAL_iconDefault") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("GENERAL_iconHover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("GENERAL_iconClick") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                    case Capability_Keys.AURA_SYNC:
                        {
                            Function_But_Text.Content = "Macro Center";
                            B_Brush = this.FindResource("MACRO_CENTER_iconDefault") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("MACRO_CENTER_iconHover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("MACRO_CENTER_iconClick") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                    case Capability_Keys.MOUSE_TOOL:
                        {
                            Function_But_Text.Content = "Mouse Tool";
                            B_Brush = this.FindResource("MOUSE TOOL_iconDefault") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("MOUSE TOOL_iconHover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("MOUSE TOOL_iconClick") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                    case Capability_Keys.RECOVERY:
                        {
                            Function_But_Text.Content = "Recovery";
                            B_Brush = this.FindResource("RECOVERY_iconDefault") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("RECOVERY_iconHover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("RECOVERY_iconClick") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                    case Capability_Keys.SIDEKICK:
                        {
                            Function_But_Text.Content = "Sidekick";
                            B_Brush = this.FindResource("sidekick_iconDefault") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("sidekick_iconHover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("sidekick_iconClick") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                    case Capability_Keys.SSD_TOOL:
                        {
                            Function_But_Text.Content = "SSD Tool";
                            B_Brush = this.FindResource("SSD_TOOL_01-BN01Default") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("SSD_TOOL_01-BN01Hover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("SSD_TOOL_01-BN01Click") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                    case Capability_Keys.UPDATE_CENTER:
                        {
                            Function_But_Text.Content = "Update Center";
                            B_Brush = this.FindResource("UPDATE_CENTER_iconDefault") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("UPDATE_CENTER_iconHover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("UPDATE_CENTER_iconClick") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                    case Capability_Keys.COOLER:
                        {
                            Function_But_Text.Content = "Performance";
                            B_Brush = this.FindResource("PERFORMANCE_iconDefault") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("PERFORMANCE_iconHover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("PERFORMANCE_iconClick") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                    case Capability_Keys.RGB:
                        {
                            Function_But_Text.Content = "RGB Fusion";
                            B_Brush = this.FindResource("RGB_FUSION_iconDefault") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("RGB_FUSION_iconHover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("RGB_FUSION_iconClick") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                    case Capability_Keys.AIB:
                        {
                            Function_But_Text.Content = "AmbientLED";
                            B_Brush = this.FindResource("AmbientLED_iconDefault") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("AmbientLED_iconHover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("AmbientLED_iconClick") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                    case Capability_Keys.FAN_CONTROL:
                        {
                            Function_But_Text.Content = "FAN Control";
                            B_Brush = this.FindResource("FAN_CONTROL_iconDefault") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("FAN_CONTROL_iconHover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("FAN_CONTROL_iconClick") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                    case Capability_Keys.AI_NEXUS:
                        {
                            Function_But_Text.Content = "AI Nexus";
                            B_Brush = this.FindResource("AI_iconDefault") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("AI_iconHover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("AI_iconClick") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                    case Capability_Keys.WI_FI:
                        {
                            Function_But_Text.Content = "Wi-Fi Compass";
                            B_Brush = this.FindResource("WIFI_iconDefault") as System.Windows.Media.ImageBrush;
                            B_Brush.Stretch = Stretch.None;
                            H_Brush = this.FindResource("WIFI_iconHover") as System.Windows.Media.ImageBrush;
                            H_Brush.Stretch = Stretch.None;
                            C_Brush = this.FindResource("WIFI_iconClick") as System.Windows.Media.ImageBrush;
                            C_Brush.Stretch = Stretch.None;
                            break;
                        }
                }
                // As with device buttons, Background carries the default image, BorderBrush the
                // hover image and Foreground the click image.
                Function_But_Text.Background = B_Brush as System.Windows.Media.Brush;
                Function_But_Text.BorderBrush = H_Brush as System.Windows.Media.Brush;
                Function_But_Text.Foreground = C_Brush as System.Windows.Media.Brush;
            }
            catch (Exception)
            {
                // Any lookup failure inside the try discards the button, and the method returns
                // null instead of a partly styled one.
                Function_But_Text = null;
            }
            return Function_But_Text;
        }



        #region 

        //Function按鈕事件
        private void FuncBtnClick(object sender, RoutedEventArgs e)
        {
            // Index only receives the parsed Uid, so the parse acts as a guard: a Uid that is not
            // an integer makes the click do nothing.
            int Index = 0;
            try
            {
                if (Int32.TryParse(((Button)sender).Uid, out Index))
                {
                    // The direct cast unboxes the value stored by Create_Fun_But. A Tag of any
                    // other type throws InvalidCastException, which is logged under the
                    // FuncBtnClick label.
                    Capability_Keys Tag_CK = (Capability_Keys)((Button)sender).Tag;
                    // Show_Device_But receives the capability before Page_Nav.Current_Cap is
                    // updated, so during that call Current_Cap still holds the previous
                    // capability. Current_Cap is then set before Device_Click_Fun, which reads it.
                    Show_Device_But(Tag_CK);
                    Page_Nav.Current_Cap = Tag_CK;
                    // Selects the first entry of mDevice_List, as it stands after Show_Device_But
                    // returns, and shows it under the new capability. With an empty list, the
                    // previous device selection and display are left as they were.
                    if (mDevice_List.Count > 0)
                    {
                        Page_Nav.Current_Device_But = mDevice_List[0].Device_Cap;
                        Device_Click_Fun(Page_Nav.Current_Device_But);
                    }
                }
            }
            catch (Exception Ex)
            {
                // Logged with the handler's name as the source label, whereas the device handlers
                // use a fixed label.
                Log_Fun.Save_to_Log("FuncBtnClick", Ex.Message);
            }
        }
        #endregion
        #endregion



    }
}
