/*
 * Builds the messages this controller sends to two listeners: monitor setting items through
 * DDC_Event, and firmware update status through UI_Event. GetNewPictureMode turns a VCP change
 * into a list of MonitorItem entries, raises it and returns it as JSON. A firmware update runs in
 * UpdateProgress, which starts Update_timer so that report_event sends a progress report every 7
 * seconds. The shared counter global_timer_cnt is raised by each tick and capped at 90. Once
 * After_UpdateProgress sets the counter to 100, the next tick stops the timer and reports
 * COMPLETED. The language methods fill LangArray, and its entries label the picture-mode options.
 */
using System;
using System.Threading;
using System.ServiceProcess;
using System.Management;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Monitor_Comm_Lib;
using System.Windows.Threading;
using GBT_Comm_Fun;
using HDMI_LIB;
using Newtonsoft.Json;

namespace OSDSidekick
{
    public partial class OsdController : IGBT_UWP_Capability_interface
    {
        /// <summary>
        /// Value is used only for vcp_id 44. Any other id besides 14 leaves the list empty, but
        /// that empty list is still raised through DDC_Event and serialized.
        /// </summary>
        private string GetNewPictureMode(int vcp_id, int Value)
        {
            List<MonitorItem> item = new List<MonitorItem>();
            switch (vcp_id)
            {
                case 14:
                    List<GBT_Item_Name> item_name;
                    item_name = new List<GBT_Item_Name>();
                    // The labels are read from LangArray at indexes 18, 17 and 16, in reverse
                    // order, for Ids 0 to 2. So LangArrayFill must have run first, and LangArray
                    // must hold at least 19 entries or this line throws.
                    item_name.Add(new GBT_Item_Name() { Name = LangArray[18], Id = 0 });
                    item_name.Add(new GBT_Item_Name() { Name = LangArray[17], Id = 1 });
                    item_name.Add(new GBT_Item_Name() { Name = LangArray[16], Id = 2 });
                    // monitor_ddc[15].current decides whether both option items take
                    // event_sw.init_en or 0. In both cases the item is still sent, carrying its
                    // current value from monitor_ddc[19].
                    if (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[15].current == 1)
                    {
                        item.Add(new MonitorItem() { ItemID = 20, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[19].current, ItemDateOrTemplate = JsonFunc.Serialize(item_name), ItemEnabled = event_sw.init_en });
                    }
                    else
                    {
                        item.Add(new MonitorItem() { ItemID = 20, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[19].current, ItemDateOrTemplate = JsonFunc.Serialize(item_name), ItemEnabled = 0 });
                    }

                    // The same list is reused here. The first template was already serialized into
                    // a string above, so clearing the list does not change item 20's options.
                    item_name.Clear();
                    item_name.Add(new GBT_Item_Name() { Name = LangArray[12], Id = 0 });
                    item_name.Add(new GBT_Item_Name() { Name = LangArray[13], Id = 1 });
                    item_name.Add(new GBT_Item_Name() { Name = LangArray[14], Id = 2 });
                    item_name.Add(new GBT_Item_Name() { Name = LangArray[15], Id = 3 });
                    if (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[15].current == 1)
                    {
                        // Item 21 gets four options, from LangArray[12] to LangArray[15], and
                        // takes its value from monitor_ddc[20].
                        item.Add(new MonitorItem() { ItemID = 21, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[20].current, ItemDateOrTemplate = JsonFunc.Serialize(item_name), ItemEnabled = event_sw.init_en });
                    }
                    else
                    {
                        item.Add(new MonitorItem() { ItemID = 21, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[20].current, ItemDateOrTemplate = JsonFunc.Serialize(item_name), ItemEnabled = 0 });
                    }

                    // Only these two Soc_model strings add item 105, which carries the KVM enable
                    // flag and KVM_BC cast to int.
                    if (DdcInterface.MonitorDev[Monitor_Index].Soc_model == "FO48U" || DdcInterface.MonitorDev[Monitor_Index].Soc_model == "FV43U")
                    {
                        MonitorItem FO48U_bc_item = new MonitorItem() { ItemID = 105, ItemEnabled = DdcInterface.MonitorDev[Monitor_Index].KVM_Enable_Flag, ItemValue = (int)DdcInterface.MonitorDev[Monitor_Index].KVM_BC };
                        item.Add(FO48U_bc_item);
                    }
                    break;
                case 44:
                    // The event switch for id 44 is changed before FillMonitorItems fills the list
                    // by ref. This order lets the filled items reflect the new switch state.
                    Change_Event_Switch(44, Value);
                    FillMonitorItems(ref item);
                    break;
                default:
                    break;
            }
            // Exceptions thrown by DDC_Event subscribers are swallowed, so the serialized list is
            // still returned to the caller.
            try
            {
                if (item != null)
                {
                    DDC_Event?.Invoke(item);
                }
            }
            catch { }
            return JsonFunc.Serialize(item);
        }

        #region Send message to Event Window
        /// <summary>
        /// Sends a single status report without the timer. j indexes MonitorDev and i indexes
        /// WebFW_Info. Progress is 100 for COMPLETED and 50 for any other status.
        /// </summary>
        public void report_downloading_event(int j, int i, GBT_Comm_Fun.SetupStatus st)
        {

            List<Device_Capability_Desp> Send_list = new List<Device_Capability_Desp>();
            Device_Capability_Desp Send_item = new Device_Capability_Desp();

            Send_item.Support_Flag = (int)(Capability_flgs.cap_Update);
            Send_item.Device_Category_ID = 11; // monitor
            Send_item.Device_ID = 1;// Default 1
            Send_item.Device_Desp_Name = DdcInterface.MonitorDev[j].Soc_model;
            Send_item.Ext_Desp = new Dictionary<string, string>();
            // The listener reads three Ext_Desp keys: "Cap_Update", "Update_List" and
            // "Update_List_UpToDate".
            Send_item.Ext_Desp.Add("Cap_Update", "Update_Status");

            List<UpdateItemInfo> listUpdateItem = new List<UpdateItemInfo>();

            UpdateItemInfo item = new UpdateItemInfo();
            item.isSelected = false;
            item.Name = DdcInterface.MonitorDev[j].Soc_model;
            item.ItemType = UpdateType.FW;
            item.Product = Category_ID_Enum.Monitor;
            item.Version = DdcInterface.MonitorDev[j].fw_version;
            // Version holds the firmware on the monitor, and NewVersion holds the web entry at
            // index i.
            item.NewVersion = DdcInterface.WebFW_Info[i].FW_Ver;

            DetailInformation item_Description = new DetailInformation();
            item_Description.Version = DdcInterface.WebFW_Info[i].FW_Ver;
            item_Description.Category = UpdateType.FW;
            item_Description.ProductType = Category_ID_Enum.Monitor;
            item_Description.ReleasedDate = DdcInterface.WebFW_Info[i].Date;
            item_Description.FileSize = DdcInterface.WebFW_Info[i].size.ToString();
            item_Description.Descriptions = DdcInterface.MonitorDev[j].Soc_model;

            item.ItemDescription = item_Description;
            item.FileSize = DdcInterface.WebFW_Info[i].size.ToString();
            item.RequireRestart = false;
            StatusInfo status_information = new StatusInfo();
            status_information.StatusMsg = st;
            if (st == SetupStatus.COMPLETED)
            {
                status_information.ProgressValue = 100;
            }
            else
            {
                status_information.ProgressValue = 50;
            }
            item.Status = status_information;
            item.GroupName = UpdateGroup.GBT_Plugin;
            listUpdateItem.Add(item);

            // The update list goes into Ext_Desp as a JSON string made by Newtonsoft, so the
            // listener must parse it a second time.
            string listUpdateItemStr = Newtonsoft.Json.JsonConvert.SerializeObject(listUpdateItem);
            Send_item.Ext_Desp.Add("Update_List", listUpdateItemStr);

            List<UpdateItemInfo> listUpdateItem_two = new List<UpdateItemInfo>();
            UpdateItemInfo item2 = new UpdateItemInfo() { isSelected = false, Product = Category_ID_Enum.Monitor, ItemType = UpdateType.FW, GroupName = UpdateGroup.GBT_Plugin };
            item2.ItemDescription = new DetailInformation() { Category = UpdateType.FW, ProductType = Category_ID_Enum.Monitor };
            item2.Status = new StatusInfo() { StatusMsg = st, ProgressValue = global_timer_cnt };

            string listUpdateItemStr_2 = Newtonsoft.Json.JsonConvert.SerializeObject(listUpdateItem_two);
            Send_item.Ext_Desp.Add("Update_List_UpToDate", listUpdateItemStr_2);

            if (Send_item != null)
                Send_list.Add(Send_item);
            else
                Send_list.Add(Send_item);


            if (Send_list != null)
                UI_Event?.Invoke(Send_list);
        }
        /// <summary>
        /// Tick handler for Update_timer. It reads its device index and web firmware index from
        /// Update_timer.Tag, which UpdateProgress sets before starting the timer.
        /// </summary>
        void report_event(object sneder, EventArgs e)
        {
            Update_args args;
            args = (Update_args)Update_timer.Tag;

            List<Device_Capability_Desp> Send_list = new List<Device_Capability_Desp>();
            int update_index = args.update_index;
            int MapWeb_idx = args.MapWeb_ID;
            SetupStatus ldst_status = SetupStatus.INPROGRESS;

            // An index past the end of the device list ends the tick without sending any report.
            if (update_index >= DdcInterface.MonitorDev.Count) { return; }

            // Ticks alone never reach 100, because the count is capped at 90. The value 100
            // appears only after After_UpdateProgress sets it.
            if (global_timer_cnt == 100)
            {
                global_timer_cnt = 0;
                Update_timer.Stop();
                // The handler must be detached, because UpdateProgress attaches it again on each
                // run. Without this, a later update would call report_event twice per tick.
                Update_timer.Tick -= new EventHandler(report_event);

                // Clears the device's update flag before the completion report is built.
                DdcInterface.Change_Update_Flag(update_index, 0);
                ldst_status = SetupStatus.COMPLETED;
            }
            else
            {
                global_timer_cnt += 1;
                // Example: a count of 89 becomes 90, and a count of 90 becomes 91 and is clamped
                // back to 90. The shown progress therefore waits at 90 until the update finishes.
                // At 7 seconds per tick, this cap is reached after about 630 seconds.
                if (global_timer_cnt > 90)
                {
                    global_timer_cnt = 90;
                }
            }

            Device_Capability_Desp Send_item = new Device_Capability_Desp();

            Send_item.Support_Flag = (int)(Capability_flgs.cap_Update);
            Send_item.Device_Category_ID = 11; // monitor
            Send_item.Device_ID = 1;// Default 1
            Send_item.Device_Desp_Name = DdcInterface.MonitorDev[update_index].Soc_model;
            Send_item.Ext_Desp = new Dictionary<string, string>();
            Send_item.Ext_Desp.Add("Cap_Update", "Update_Status");

            List<UpdateItemInfo> listUpdateItem = new List<UpdateItemInfo>();

            UpdateItemInfo item = new UpdateItemInfo();
            item.isSelected = false;
            item.Name = DdcInterface.MonitorDev[update_index].Soc_model;
            item.ItemType = UpdateType.FW;
            item.Product = Category_ID_Enum.Monitor;
            item.Version = DdcInterface.MonitorDev[update_index].fw_version;
            item.NewVersion = DdcInterface.WebFW_Info[MapWeb_idx].FW_Ver;

            DetailInformation item_Description = new DetailInformation();
            item_Description.Version = DdcInterface.WebFW_Info[MapWeb_idx].FW_Ver;
            item_Description.Category = UpdateType.FW;
            item_Description.ProductType = Category_ID_Enum.Monitor;
            item_Description.ReleasedDate = DdcInterface.WebFW_Info[MapWeb_idx].Date;
            item_Description.FileSize = DdcInterface.WebFW_Info[MapWeb_idx].size.ToString();
            item_Description.Descriptions = DdcInterface.MonitorDev[update_index].Soc_model;

            item.ItemDescription = item_Description;
            item.FileSize = DdcInterface.WebFW_Info[MapWeb_idx].size.ToString();
            item.RequireRestart = false;
            StatusInfo status_information = new StatusInfo();
            status_information.StatusMsg = ldst_status;
            // For in-progress ticks, the reported progress is the tick count itself, from 1 up to
            // 90.
            status_information.ProgressValue = global_timer_cnt;
            item.Status = status_information;
            item.GroupName = UpdateGroup.GBT_Plugin;
            listUpdateItem.Add(item);

            string listUpdateItemStr = Newtonsoft.Json.JsonConvert.SerializeObject(listUpdateItem);
            Send_item.Ext_Desp.Add("Update_List", listUpdateItemStr);

            List<UpdateItemInfo> listUpdateItem_two = new List<UpdateItemInfo>();
            UpdateItemInfo item2 = new UpdateItemInfo() { isSelected = false, Product = Category_ID_Enum.Monitor, ItemType = UpdateType.FW, GroupName = UpdateGroup.GBT_Plugin };
            item2.ItemDescription = new DetailInformation() { Category = UpdateType.FW, ProductType = Category_ID_Enum.Monitor };
            item2.Status = new StatusInfo() { StatusMsg = ldst_status, ProgressValue = global_timer_cnt };

            string listUpdateItemStr_2 = Newtonsoft.Json.JsonConvert.SerializeObject(listUpdateItem_two);
            Send_item.Ext_Desp.Add("Update_List_UpToDate", listUpdateItemStr_2);

            if (Send_item != null)
                Send_list.Add(Send_item);

            if (Send_list != null)
                UI_Event?.Invoke(Send_list);
        }
        #endregion

        #region Update Progress
        /// <summary>
        /// Runs as the DoWork step of a background worker. The counter is reset and the Tag is set
        /// before the handler is attached and the timer started, so the first tick already sees the
        /// arguments. UpdateMonitorFW blocks until it finishes, and its result is kept in
        /// global_result.
        /// </summary>
        public void UpdateProgress(object sender, DoWorkEventArgs e)
        {
            Update_args args = (Update_args)e.Argument;

            global_timer_cnt = 0;
            Update_timer.Tag = args;
            Update_timer.Tick += new EventHandler(report_event);
            Update_timer.Interval = TimeSpan.FromSeconds(7);
            Update_timer.Start();
            global_result = DdcInterface.UpdateMonitorFW(DdcInterface.MonitorDev[args.update_index], args.Update_model, args.Update_file_name);
        }

        public void During_UpdateProgress(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Setting 100 is the signal report_event waits for to stop the timer and report COMPLETED.
        /// </summary>
        public void After_UpdateProgress(object sender, RunWorkerCompletedEventArgs e)
        {
            global_timer_cnt = 100;
        }
        #endregion

        #region Language
        /// <summary>
        /// The length of TraditionalChinese sets how many entries are copied. Each language array
        /// must be at least that long or indexing throws; any extra entries are ignored.
        /// </summary>
        public void LangFill(string[] ary_lang)
        {
            // LangArray is emptied first, so a second call replaces the labels instead of adding
            // to them.
            LangArray.Clear();
            for (int i = 0; i < TraditionalChinese.Length; i++)
            {
                LangArray.Add(ary_lang[i]);
            }
        }

        /// <summary>
        /// The two Chinese tags are matched in full, ignoring case. Any other tag is matched on its
        /// first two letters only. For example, "ja-JP" becomes "JA" and loads Japanese, while
        /// "zh-HK" becomes "ZH", matches no case and falls back to English. A null tag throws at
        /// ToUpper, and a tag shorter than two characters throws at Substring.
        /// </summary>
        public void LangArrayFill(string lang)
        {
            if (lang.ToUpper() == "ZH-TW")
            {
                LangFill(TraditionalChinese);
            }
            else if (lang.ToUpper() == "ZH-CN")
            {
                LangFill(SimplifiedChinese);
            }
            else
            {
                switch (lang.Substring(0, 2).ToUpper())
                {
                    case "JA":
                        LangFill(Japanese);
                        break;
                    case "DE":
                        // The array named Gemem is the one loaded for tags that begin with "DE".
                        LangFill(Gemem);
                        break;
                    case "KO":
                        LangFill(Korean);
                        break;
                    case "RU":
                        LangFill(Russian);
                        break;
                    case "ES":
                        LangFill(Spanish);
                        break;
                    case "FR":
                        LangFill(French);
                        break;
                    default:
                        LangFill(English);
                        break;
                }
            }
        }
        #endregion
    }
}
