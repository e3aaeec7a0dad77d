using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using GBT_Comm_Fun;

namespace Update_Center
{
    /// <summary>
    /// The host's update page: shows the update list that the host hands over in SyncUI,
    /// Ext_Desp["Update_List"] (JSON of List&lt;UpdateItemInfo&gt;), or, when that list is empty, the
    /// up-to-date list Ext_Desp["Update_List_Gen2"]. Each entry can be selected; the Update button
    /// runs the selected entries of the update list (Update_Run_Class), whose steps reach the host
    /// through UI_Event. "Fu" marks the host's update run (-u), "Run" there starts the run at once.
    /// </summary>
    public partial class UpdateCenterControl : UserControl, IGBT_Usercontrol_Interface
    {
        public List<Device_Capability_Desp> lstEventArgs { get; set; } = new List<Device_Capability_Desp>();
        public event GBT_Capability_Event_delegate UI_Event;
        public event GBT_Capability_Event_delegate device_Plug_Event;

        private List<UpdateItemInfo> Show_List = new List<UpdateItemInfo>();
        private List<UpdateItemInfo> Update_List = new List<UpdateItemInfo>();
        private bool Update_Run;
        private readonly Update_Run_Class Run_Obj = new Update_Run_Class();

        public UpdateCenterControl()
        {
            InitializeComponent();
            Run_Obj.UI_Event += Event_List => UI_Event?.Invoke(Event_List);
        }

        public void SyncUI(UI_Ini_Device_Args_Class DevInfo)
        {
            Update_List = Get_List(DevInfo.Ext_Desp, "Update_List");
            Show_List = Update_List;
            if (Show_List.Count == 0)
                Show_List = Get_List(DevInfo.Ext_Desp, "Update_List_Gen2");
            Update_List_View.ItemsSource = Show_List;
            Update_Button.IsEnabled = true;
            Update_Run = DevInfo.Ext_Desp?.ContainsKey("Fu") == true;
            if (DevInfo.Ext_Desp?.ContainsKey("Run") == true)
                Update_Button_Click(null, null);
        }

        private void Update_Button_Click(object sender, RoutedEventArgs e)
        {
            // One run at a time; the host shows the page again (SyncUI) after it.
            Update_Button.IsEnabled = false;
            List<UpdateItemInfo> Run_List = Update_List;
            bool Run_Flag = Update_Run;
            new Thread(() => Run_Obj.Run_Update(Run_List, Run_Flag)) { IsBackground = true }.Start();
        }

        private static List<UpdateItemInfo> Get_List(Dictionary<string, string> Ext_Desp, string Key)
        {
            string Json;
            List<UpdateItemInfo> Result = null;
            if (Ext_Desp != null && Ext_Desp.TryGetValue(Key, out Json) && !string.IsNullOrEmpty(Json))
                Result = Json_Fun.From_Json_String(Json, typeof(List<UpdateItemInfo>)) as List<UpdateItemInfo>;
            return Result ?? new List<UpdateItemInfo>();
        }

        public void UICulture(string CurrentUICulture)
        {
        }

        public void SyncRGB(uint uiColor)
        {
        }

        public void SyncDevice(List<Device_Sync_Info> lsDevInfo)
        {
        }

        public bool CheckUSBDeviceOwner(out Device_Capability_Desp devInfo, string devpath)
        {
            devInfo = null;
            return false;
        }

        public void Message_handler(int message, IntPtr wParam, IntPtr lParam)
        {
        }
    }
}
