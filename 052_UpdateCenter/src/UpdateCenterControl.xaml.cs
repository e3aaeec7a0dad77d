using System;
using System.Collections.Generic;
using System.Windows.Controls;
using GBT_Comm_Fun;

namespace Update_Center
{
    /// <summary>
    /// The host's update page: shows the update list that the host hands over in SyncUI,
    /// Ext_Desp["Update_List"] (JSON of List&lt;UpdateItemInfo&gt;), or, when that list is empty, the
    /// up-to-date list Ext_Desp["Update_List_Gen2"]. Each entry can be selected.
    /// </summary>
    public partial class UpdateCenterControl : UserControl, IGBT_Usercontrol_Interface
    {
        public List<Device_Capability_Desp> lstEventArgs { get; set; } = new List<Device_Capability_Desp>();
        public event GBT_Capability_Event_delegate UI_Event;
        public event GBT_Capability_Event_delegate device_Plug_Event;

        private List<UpdateItemInfo> Show_List = new List<UpdateItemInfo>();

        public UpdateCenterControl()
        {
            InitializeComponent();
        }

        public void SyncUI(UI_Ini_Device_Args_Class DevInfo)
        {
            Show_List = Get_List(DevInfo.Ext_Desp, "Update_List");
            if (Show_List.Count == 0)
                Show_List = Get_List(DevInfo.Ext_Desp, "Update_List_Gen2");
            Update_List_View.ItemsSource = Show_List;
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
