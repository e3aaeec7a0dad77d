/*
 * Builds a sideways-scrolling WPF page of device cards. Ini_Card_Page takes a device list and
 * gives Device_Card_grid one fixed-width column for each pair of devices. It then adds one card
 * per device, two to a column, top then bottom. Each card is a nested 3×3 grid holding a
 * background, a category picture, at most two capability buttons and a divider between them.
 * Clicking a button raises Card_Event with the capability key and device description stored on
 * that button, while the arrow buttons and the mouse wheel scroll the cards horizontally.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GBT_Comm_Fun;
using static GCC_Main_COMM_Fun.Delegate_Fun_Class;
using static GCC_Main_COMM_Fun.Log_Fun;


namespace GCC
{
    /// <summary>
    /// Device_Card_Page.xaml 的互動邏輯
    /// </summary>
    public partial class Device_Card_Page : Page
    {
        /// <summary>
        /// Raised from R_button_Click with the key parsed from the button's Uid and the
        /// Device_Capability_Desp held in its Tag. Nothing is raised when no handler is attached.
        /// </summary>
        public event Card_Page_Event_delegate Card_Event;
        /// <summary>
        /// Ini_Card_Page replaces this list by reference. Get_Card_Grid reads it by position, so a
        /// card's column and row both follow from the item's place in this list.
        /// </summary>
        private List<ExtLIB_Loader_Lib.Device_Info_Class> Device_List = new List<ExtLIB_Loader_Lib.Device_Info_Class>();

        /// <summary>
        /// Used as the outer column width, each card's width and the arrow scroll step, so one
        /// arrow click moves exactly one column of cards.
        /// </summary>
        private int Card_width = 650;
        /// <summary>
        /// With inner rows 1 and 2 fixed at 90 and 50, the star-sized picture row gets 650 - 90 -
        /// 50 = 510.
        /// </summary>
        private int Card_height = 650;
        #region "Public Funciton"
        public Device_Card_Page()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Rebuilds the page from scratch: old cards and columns are cleared before new ones are
        /// added, so a second call with a new list leaves nothing stale. An empty list ends with an
        /// empty grid and no columns.
        /// </summary>
        public void Ini_Card_Page(List<ExtLIB_Loader_Lib.Device_Info_Class> mDevice_List)
        {
            this.Device_List = mDevice_List;
            Device_Card_grid.Children.Clear();
            Set_Device_Card_grid();
            for (int i = 0; i < this.Device_List.Count; i++)
            {
                Device_Card_grid.Children.Add(Get_Card_Grid(i));
            }
        }

        #endregion
        #region "Private Function"
        /// <summary>
        /// Adds one column per started pair of devices, which is Count / 2 rounded up. For 5
        /// devices the loop runs at i = 0, 2 and 4, giving 3 columns. This matches the highest card
        /// column, Get_Col_index(4) = 2. Rows of Device_Card_grid are not changed here.
        /// </summary>
        private void Set_Device_Card_grid()
        {
            Device_Card_grid.ColumnDefinitions.Clear();
            for (int i = 0; i < this.Device_List.Count; i = i + 2)
            {
                ColumnDefinition col_def = new ColumnDefinition();
                col_def.Width = new GridLength(Card_width); // 👈 指定你想要的寬度（像素）
                this.Device_Card_grid.ColumnDefinitions.Add(col_def);
            }
        }
        /// <summary>
        /// Builds the card for Device_List[Index]. Any exception is logged and the partly built
        /// grid is still returned, so Ini_Card_Page adds a child for every index.
        /// </summary>
        private Grid Get_Card_Grid(int Index)
        {
            Grid ret = new Grid();
            List<Capability_Keys> Capability_Keys = new List<Capability_Keys> ();
            try
            {
                ExtLIB_Loader_Lib.Device_Info_Class Info = Device_List[Index];
                // The key list is taken from Device_Cap only when Caps_List has entries. Otherwise
                // it stays empty and the card gets no function buttons.
                if (Info.Caps_List.Count > 0)
                {
                    Capability_Keys = ExtLIB_Loader_Lib.Device_Info_Class.Get_Device_Cap_List(Info.Device_Cap);
                }

                // Two cards share a column and the even index goes on top. For example, index 3
                // lands in column 1, row 1.
                int Col_index = Get_Col_index(Index);
                int Row_index = Get_Row_index(Index);

                Grid.SetColumn(ret, Col_index);
                Grid.SetRow(ret, Row_index);
                ret.Width = Card_width;
                ret.Height = Card_height;
                // Columns 0 and 1 split the star space and column 2 is fixed at 100, so each of
                // the first two is (650 - 100) / 2 = 275 wide. Row 0 holds the picture, row 1 (90)
                // holds the buttons and divider, and row 2 (50) holds only the background.
                ret.ColumnDefinitions.Add(new ColumnDefinition());
                ret.ColumnDefinitions.Add(new ColumnDefinition());
                ret.ColumnDefinitions.Add(new ColumnDefinition());
                ret.RowDefinitions.Add(new RowDefinition());
                ret.RowDefinitions.Add(new RowDefinition());
                ret.RowDefinitions.Add(new RowDefinition());
                ret.ColumnDefinitions[2].Width = new GridLength(100);
                ret.RowDefinitions[1].Height = new GridLength(90);
                ret.RowDefinitions[2].Height = new GridLength(50);

                // Children are added back to front, so the background is drawn first and the
                // divider last, above everything else.
                ret.Children.Add(Get_Card_BG());
                // Device_Category_ID is cast straight to Category_ID_Enum. A value with no
                // matching case gets the default picture in Get_Device_Pic.
                ret.Children.Add(Get_Device_Pic((GBT_Comm_Fun.Category_ID_Enum)Info.Device_Cap.Device_Category_ID));
                int But_Count = 0;
                for (int i = 0; i < Capability_Keys.Count; i++)
                {
                    // Only the first two keys get buttons. But_Count also serves as the inner
                    // column, so the buttons sit in columns 0 and 1, one on each side of the
                    // divider.
                    if (But_Count >= 2)
                        break;
                    ret.Children.Add(Get_Fun_But(Info.Device_Cap,Capability_Keys[i],But_Count));
                    But_Count++;
                }
                
                ret.Children.Add(Get_Card_Div());
            }
            catch (Exception Ex)
            {
                Save_to_Log("Get_Card_Grid", Ex.Message);
            }
            return ret;
        }
        /// <summary>
        /// A 3 × 40 grey vertical bar centred across columns 0 and 1 of row 1. With both columns
        /// 275 wide, its centre is at 275, the line between the two buttons.
        /// </summary>
        private Border Get_Card_Div()
        { 
            Border ret = new Border();
            try
            {
                Grid.SetRow(ret, 1);
                Grid.SetColumn(ret, 0);
                Grid.SetColumnSpan(ret, 2);
                ret.Background = new SolidColorBrush(Color.FromRgb(0xC0, 0xC0, 0xC0)); // 灰色
                ret.Height = 40;
                ret.Width = 3;
                ret.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                ret.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            }
            catch (Exception Ex)
            {
                Save_to_Log("Get_Card_BG", Ex.Message);
            }
            return ret;
        }
        /// <summary>
        /// The background covers the whole card. Its margin pushes it 20 px past the left edge and
        /// stops it 50 px short of the right. If FindResource finds no Card_BG it throws, which is
        /// logged, and the border is returned without a background.
        /// </summary>
        private Border Get_Card_BG()
        {
            Border ret = new Border();
            try
            {
                Grid.SetRow(ret, 0);
                Grid.SetColumn(ret, 0);
                Grid.SetColumnSpan(ret, 3);
                Grid.SetRowSpan(ret, 3);
                ret.Margin = new Thickness(-20, 0, 50, 0);
                ret.Background = (this.FindResource("Card_BG") as ImageBrush);
            }
            catch (Exception Ex)
            {
                Save_to_Log("Get_Card_BG", Ex.Message);
            }
            return ret;
        }
        /// <summary>
        /// Row and column are set before the try, so if the style lookup throws, the button keeps
        /// its place but has no content or Click handler. Col_index is the button's position (0 or
        /// 1) on its card.
        /// </summary>
        private Button Get_Fun_But(GBT_Comm_Fun.Device_Capability_Desp Device_Cap, Capability_Keys Function_ID, int Col_index)
        {
            Button button = new Button();
            Grid.SetRow(button, 1);
            Grid.SetColumn(button, Col_index);
            try
            {
                // 從資源中取得 Style
                Style buttonStyle = this.FindResource("Pic_But_Style_5") as Style;
                button.Style = buttonStyle;


                button.FontSize = 24;
                // Tag and Uid carry what R_button_Click reads back: the device description object
                // and the capability key as a decimal integer string.
                button.Tag = Device_Cap;
                button.Content = ExtLIB_Loader_Lib.Device_Info_Class.Get_Cap_Desp(Function_ID);
                button.Uid = ((int)Function_ID).ToString();
                
                button.Click += R_button_Click;
            }
            catch (Exception Ex)
            {
                Save_to_Log("Get_Fun_But", Ex.Message);
            }
            return button;
        }
        /// <summary>
        /// Only a Uid that parses as an int raises Card_Event. All exceptions are dropped.
        /// </summary>
        private void R_button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int Function_ID = 0;
                Button Sel_but = (Button)sender;
                // A Tag that is not a Device_Capability_Desp throws here, and no event is raised.
                GBT_Comm_Fun.Device_Capability_Desp Device_Cap = (GBT_Comm_Fun.Device_Capability_Desp)Sel_but.Tag;
                if (int.TryParse(Sel_but.Uid, out Function_ID))
                {
                    if (Card_Event != null)
                    {
                        Card_Event((Capability_Keys)Function_ID, Device_Cap);
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        
        /// <summary>
        /// Sets the category picture in row 0, columns 0–1. Some categories share a brush: Mouse,
        /// Mouse_Pads, Keyboard and Mouse_Splice use Card_003, Monitor and Applicance use Card_005,
        /// and AC and Ventilation_fan use Card_012. Any other category falls back to Card_007, the
        /// same picture as Storage.
        /// </summary>
        private Border Get_Device_Pic(GBT_Comm_Fun.Category_ID_Enum Device_ID)
        {
            Border border = new Border();
            Grid.SetRow(border, 0);
            Grid.SetColumn(border, 0);
            Grid.SetColumnSpan(border, 2);
            try
            {
                switch (Device_ID)
                {
                    case GBT_Comm_Fun.Category_ID_Enum.Network_Command_center:
                        border.Background = this.FindResource("Card_001") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Computer:
                        border.Background = this.FindResource("Card_002") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Mouse:
                    case GBT_Comm_Fun.Category_ID_Enum.Mouse_Pads:
                        border.Background = this.FindResource("Card_003") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Keyboard:
                        border.Background = this.FindResource("Card_003") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Mouse_Splice:
                        border.Background = this.FindResource("Card_003") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Switches:
                        border.Background = this.FindResource("Card_004") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Monitor:
                        border.Background = this.FindResource("Card_005") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Applicance:
                        border.Background = this.FindResource("Card_005") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Storage:
                        border.Background = this.FindResource("Card_007") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.AC:
                        border.Background = this.FindResource("Card_012") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Steering_Wheel:
                        border.Background = this.FindResource("Card_006") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Gamepad:
                        border.Background = this.FindResource("Card_008") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Headset_Stand:
                        border.Background = this.FindResource("Card_009") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Desk:
                        border.Background = this.FindResource("Card_015") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Sound_card:
                        border.Background = this.FindResource("Card_010") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Docking:
                        border.Background = this.FindResource("Card_011") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Ventilation_fan:
                        border.Background = this.FindResource("Card_012") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Desktop:
                    case GBT_Comm_Fun.Category_ID_Enum.Laptop:
                    case GBT_Comm_Fun.Category_ID_Enum.Tablet:
                        border.Background = this.FindResource("Card_013") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Desk_Lamp:
                        border.Background = this.FindResource("Card_014") as ImageBrush;
                        break;

                    case GBT_Comm_Fun.Category_ID_Enum.Laptop_Stand:
                        border.Background = this.FindResource("Card_016") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Headset:
                        border.Background = this.FindResource("Card_017") as ImageBrush;
                        break;
                    case GBT_Comm_Fun.Category_ID_Enum.Controller:
                        // The brush returned by FindResource is switched to Uniform stretch in
                        // place before it is assigned.
                        ImageBrush ref_Ctrl = this.FindResource("Card_018") as ImageBrush;
                        ref_Ctrl.Stretch = Stretch.Uniform; // 或 Fill、None、Uniform
                        border.Background = ref_Ctrl;
                        break;
                    default:
                        border.Background = this.FindResource("Card_007") as ImageBrush;
                        break;
                }
            }
            catch (Exception Ex)
            {
                Save_to_Log("Get_Device_Pic", Ex.Message);
            }
            return border;
        }
        #endregion
        /// <summary>
        /// Two indexes per column; indexes past 15 use Index / 2.
        /// </summary>
        private int Get_Col_index(int Index) 
        {
            // Each explicit case equals Index / 2 in integer division (13 / 2 = 6), so every
            // non-negative index gets the same result as the default branch.
            int ret = 0;
            try 
            {
                switch (Index)
                {
                    case 0:
                    case 1:
                        ret = 0;
                        break;
                    case 2:
                    case 3:
                        ret = 1;
                        break;
                    case 4:
                    case 5:
                        ret = 2;
                        break;
                    case 6:
                    case 7:
                        ret = 3;
                        break;
                    case 8:
                    case 9:
                        ret = 4;
                        break;
                    case 10:
                    case 11:
                        ret = 5;
                        break;
                    case 12:
                    case 13:
                        ret = 6;
                        break;
                    case 14:
                    case 15:
                        ret = 7;
                        break;
                    default:
                        ret = Index / 2;
                        break;
                }
            }
            catch (Exception Ex)
            {
                Save_to_Log("Get_Col_index", Ex.Message);
            }
            return ret;
        }
        private int Get_Row_index(int Index) 
        {
            int ret = 0;
            try
            {
                // Even indexes take the top row and odd ones the bottom. Together with
                // Get_Col_index, this fills each column top then bottom.
                if (Index % 2 == 0)
                {
                    ret = 0;
                }
                else
                {
                    ret = 1;
                }
            }
            catch (Exception Ex)
            {
                Save_to_Log("Get_Card_Grid", Ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// The next and previous arrows move the cards by one column.
        /// </summary>
        private void Arrow_button_Click(object sender, RoutedEventArgs e)
        {
            // Any sender other than Fun_Next_but scrolls backwards by one card width.
            int Step = sender == Fun_Next_but ? Card_width : -Card_width;
            Card_scroll.ScrollToHorizontalOffset(Card_scroll.HorizontalOffset + Step);
        }

        /// <summary>
        /// Turns the mouse wheel into horizontal scrolling of 530 px per event. Only the sign of
        /// Delta is used: a negative Delta (wheel down) moves right.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = (ScrollViewer)sender;

            if (e.Delta < 0)
            {
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + 530);
            }
            else
            {
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - 530);
            }
            // Marking the tunnelling event handled stops the ScrollViewer from also doing its own
            // vertical wheel scroll.
            e.Handled = true;
        }
    }
}
