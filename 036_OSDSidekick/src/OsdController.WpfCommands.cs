/*
 * Implements the command entry point that the host UI calls with a text command, turning it into
 * monitor actions and a reply string. The command is parsed into a MonitorCmd. Cmd 2 (set)
 * dispatches on ItemID to write settings, switch monitors, edit hotkeys, draw crosshairs, change
 * language and run firmware updates, while Cmd 1 (get) builds JSON replies about a monitor.
 * Handlers share state on DdcInterface (MonitorDev, Monitor_act_Index, Crosshair_Index,
 * WebFW_Info) and on this controller (Monitor_Index, update_1_only, lastCrosshair,
 * global_audio_sw), so one command's effects change what later commands see. Firmware items 192
 * and 193 must run in that order.
 */
using GBT_Comm_Fun;
using Monitor_Comm_Lib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;

namespace OSDSidekick
{
    public partial class OsdController : IGBT_UWP_Capability_interface
    {
        /// <summary>
        /// Returns true when the command parsed and its branch finished. A throw in the set branch
        /// lands in the outer catch, which gives false and an empty retStr. The get branch has its
        /// own catch, so a throw there still returns true with whatever retStr held, often empty. A
        /// command whose Cmd is neither 1 nor 2 returns false.
        /// </summary>
        public bool Get_SetCapability_wpf(string Command, out string retStr)
        {
            bool IsSucess = false;
            string report_info;
            MonitorCmd Monitorcmd;

            try
            {
                IsSucess = false;
                retStr = string.Empty;

                string current_path = Directory.GetCurrentDirectory();
                // A parse failure or a null result returns false with retStr already empty.
                if (MonitorCmd.TryPhase(Command, out Monitorcmd) == false) return IsSucess;
                if (Monitorcmd == null) return IsSucess;

                // Handle set command
                if ((int)Monitorcmd.Cmd == 2)
                {
                    // Every set command is announced to GBT_RecivedCommand_Event listeners before
                    // it is acted on.
                    report_info = "Command is Set + Item ID = " + Monitorcmd.ItemID.ToString() + " Item Value = " + Monitorcmd.ItemValue.ToString() + " Command Action = " + Monitorcmd.Action.ToString() + "\n";
                    this.GBT_RecivedCommand_Event?.Invoke(report_info);

                    // Change device
                    if (Monitorcmd.ItemID == 1)
                    {
                        // Item 1 selects monitor ItemValue. Change_Select runs only when the
                        // target's HDIM_USB differs from the current monitor's, for example when
                        // moving from a monitor with 0 to one with 1. Between two monitors of the
                        // same kind only the indexes change. An ItemValue outside MonitorDev
                        // throws, and the command returns false.
                        if (DdcInterface.MonitorDev[Monitor_Index].HDIM_USB == 0)
                        {
                            if (DdcInterface.MonitorDev[Monitorcmd.ItemValue].HDIM_USB == 1)
                                DdcInterface.Change_Select(Monitorcmd.ItemValue);
                        }
                        else
                        {
                            if (DdcInterface.MonitorDev[Monitorcmd.ItemValue].HDIM_USB == 0)
                                DdcInterface.Change_Select(Monitorcmd.ItemValue);
                        }

                        // Both indexes are updated together here. Other handlers read one or the
                        // other, and item 177 resets only Monitor_act_Index, so the two can differ
                        // after it.
                        Monitor_Index = Monitorcmd.ItemValue;
                        DdcInterface.Monitor_act_Index = Monitor_Index;
                    }
                    else if (Monitorcmd.ItemID == 44)
                    {
                        // Item 44 writes the value, calls PictureModeChange between fixed 200 ms
                        // pauses, then reads the refreshed state back through GetNewPictureMode
                        // and returns it as the reply.
                        DdcInterface.SetMonitorFunc(Monitorcmd.ItemID, Monitorcmd.ItemValue);

                        System.Threading.Thread.Sleep(200);
                        DdcInterface.PictureModeChange();
                        System.Threading.Thread.Sleep(200);

                        retStr = GetNewPictureMode(Monitorcmd.ItemID, Monitorcmd.ItemValue);
                    }
                    else if (Monitorcmd.ItemID == 14)
                    {
                        // Item 14 writes the value and replies with GetNewPictureMode's text, like
                        // item 44 but without PictureModeChange or the pauses.
                        if ((DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FO48U") || (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FV43U"))
                        {
                            DdcInterface.SetMonitorFunc(Monitorcmd.ItemID, Monitorcmd.ItemValue);
                            retStr = GetNewPictureMode(Monitorcmd.ItemID, Monitorcmd.ItemValue);
                        }
                        else
                        {
                            DdcInterface.SetMonitorFunc(Monitorcmd.ItemID, Monitorcmd.ItemValue);
                            retStr = GetNewPictureMode(Monitorcmd.ItemID, Monitorcmd.ItemValue);
                        }
                    }
                    // APP Link
                    else if (Monitorcmd.ItemID == 195)
                    {
                        // Nothing to do
                    }
                    else if (Monitorcmd.ItemID == 197)
                    {
                        // Item 197 applies the picture mode given in the JSON payload to every
                        // monitor whose base model name equals ModelName.
                        APLinkNotify appLinkInfo = JsonFunc.Deserialize<APLinkNotify>(Monitorcmd.ItemDataOrTemp);

                        for (int i = 0; i < DdcInterface.MonitorDev.Count; i++)
                        {
                            int applink_pm_cmd = appLinkInfo.PictureModeID;
                            string monitor_model = DdcInterface.MonitorDev[i].Soc_model;
                            // The base name is Soc_model cut at its first underscore: "ABC_1"
                            // gives "ABC", and a name without an underscore is kept whole.
                            int _platIndex = monitor_model.IndexOf("_");
                            if (_platIndex != -1)
                                monitor_model = monitor_model.Substring(0, _platIndex);

                            if (monitor_model == appLinkInfo.ModelName)
                            {
                                // Only the active monitor gets PictureModeChange and a
                                // picture-mode reply. Other matches set retStr to empty, so the
                                // reply is whatever the last matching monitor set.
                                if (i == DdcInterface.Monitor_act_Index)
                                {
                                    DdcInterface.APP_Link_SetPicture(i, applink_pm_cmd);
                                    DdcInterface.PictureModeChange();
                                    retStr = GetNewPictureMode(44, applink_pm_cmd);
                                }
                                else
                                {
                                    DdcInterface.APP_Link_SetPicture(i, applink_pm_cmd);
                                    retStr = "";
                                }
                            }
                        }
                    }
                    // Language change
                    else if (Monitorcmd.ItemID == 194)
                    {
                        // Item 194 refills the language text from the upper-cased payload, then
                        // calls PAGE_HOTKEY_FAIL for every monitor.
                        LangArrayFill(Monitorcmd.ItemDataOrTemp.ToUpper());

                        if (DdcInterface.MonitorDev.Count != 0)
                        {
                            for (int i = 0; i < DdcInterface.MonitorDev.Count; i++)
                            {
                                DdcInterface.PAGE_HOTKEY_FAIL(DdcInterface.MonitorDev[i]);
                            }
                        }
                    }
                    // Dashboard update check
                    else if (Monitorcmd.ItemID == 192)
                    {
                        // Item 192 checks for newer firmware for monitor ItemValue and reports
                        // through UI_Event rather than retStr. With no subscriber nothing happens,
                        // not even the list download.
                        if (this.UI_Event != null)
                        {
                            List<Device_Capability_Desp> returndevice = new List<Device_Capability_Desp>();
                            // Re-downloads and re-parses the firmware list, replacing WebFW_Info,
                            // before any comparison is made.
                            DdcInterface.Web_GetInfo();
                            int return_flag = 0;
                            Device_Capability_Desp tempdevice = new Device_Capability_Desp();
                            // Ext_Desp is created here so that every path below can add its JSON
                            // text entries under fixed key names.
                            tempdevice.Ext_Desp = new Dictionary<string, string>();

                            // Update panel item
                            List<UpdateItemInfo> updateinfolist = new List<UpdateItemInfo>();
                            // This first entry describes the installed firmware. It is reported
                            // whether or not a newer version is found.
                            UpdateItemInfo updateinfo = new UpdateItemInfo();
                            updateinfo.isSelected = false;
                            updateinfo.Product = Category_ID_Enum.CATEGORY_GCCMonitor;
                            updateinfo.ItemType = UpdateType.TYPE_FW;
                            updateinfo.GroupName = UpdateGroup.UpdateListGroup;
                            // Only monitors with HDIM_USB 1 are described or compared. For any
                            // other monitor, only the empty Update_List entry further down is
                            // reported.
                            if (DdcInterface.MonitorDev[Monitorcmd.ItemValue].HDIM_USB == 1)
                            {
                                string device_name = " ";
                                string monitor_model = DdcInterface.MonitorDev[Monitorcmd.ItemValue].Soc_model;
                                int _platIndex = monitor_model.IndexOf("_");
                                if (_platIndex != -1)
                                    monitor_model = monitor_model.Substring(0, _platIndex);

                                if (DdcInterface.MonitorDev[Monitorcmd.ItemValue].PRISATRO_GBT_flag == 0)
                                    device_name = "SELTEVIA" + "　" + monitor_model + " Gaming Monitor";
                                else
                                    device_name = "NORRANO" + "　" + monitor_model + " Gaming Monitor";

                                updateinfo.Name = device_name;
                                updateinfo.FileSize = "0";
                                updateinfo.Link = "";

                                string new_dash_fw_ver = "00";
                                if (DdcInterface.MonitorDev[Monitorcmd.ItemValue].fw_version != null)
                                {
                                    // Installed version text becomes two digits for values below
                                    // 10, so "7" gives "07" and a Version of "F07". Values of 10
                                    // and above keep their original text, and 0 is shown as "NA".
                                    // Non-numeric text throws and fails the command.
                                    int value = int.Parse(DdcInterface.MonitorDev[Monitorcmd.ItemValue].fw_version);
                                    if (value < 10)
                                        new_dash_fw_ver = String.Format("{0:D2}", value);
                                    else
                                        new_dash_fw_ver = DdcInterface.MonitorDev[Monitorcmd.ItemValue].fw_version;

                                    if (new_dash_fw_ver == "00")
                                        updateinfo.Version = "NA";
                                    else
                                        updateinfo.Version = "F" + new_dash_fw_ver;

                                    // NewVersion is always "F00" in this entry. The real new
                                    // version appears only in the Update_List entry.
                                    updateinfo.NewVersion = "F00";
                                }
                                else
                                {
                                    updateinfo.Version = "NA";
                                    updateinfo.NewVersion = "F00";
                                }

                                updateinfo.ItemDescription = new DetailInformation()
                                {
                                    ProductType = Category_ID_Enum.CATEGORY_GCCMonitor,
                                    Category = UpdateType.TYPE_FW
                                };
                                updateinfo.Status = new StatusInfo()
                                {
                                    StatusMsg = SetupStatus.SETUP_READY,
                                    ProgressValue = 0
                                };

                                updateinfolist.Add(updateinfo);
                                // The list goes into Ext_Desp as JSON text under
                                // Update_List_UpToDate.
                                string Compare_Latest_VerTest1 = Newtonsoft.Json.JsonConvert.SerializeObject(updateinfolist);
                                updateinfolist = Newtonsoft.Json.JsonConvert.DeserializeObject(Compare_Latest_VerTest1) as List<UpdateItemInfo>;
                                tempdevice.Ext_Desp.Add("Update_List_UpToDate", Compare_Latest_VerTest1);

                                // Get new FW info 
                                for (int jj = 0; jj < DdcInterface.WebFW_Info.Count; jj++)
                                {
                                    // update_1_only stops the search after the first offer and
                                    // blocks offers in later item-192 calls until item 177 sets it
                                    // back to 0. It also keeps the Ext_Desp.Add calls below from
                                    // running twice, which would throw on the repeated keys.
                                    if (update_1_only != 0) break;
                                    if (Monitorcmd.ItemValue >= DdcInterface.MonitorDev.Count) break;

                                    // A listed entry matches only on the full Soc_model,
                                    // underscore suffix included, and only when its version is
                                    // numerically higher. Installed "9" with listed "12"
                                    // qualifies; "12" with "12" does not.
                                    if (((DdcInterface.MonitorDev[Monitorcmd.ItemValue].Soc_model == DdcInterface.WebFW_Info[jj].Model)) &&
                                        (Convert.ToInt32(DdcInterface.MonitorDev[Monitorcmd.ItemValue].fw_version) < Convert.ToInt32(DdcInterface.WebFW_Info[jj].FW_Ver)))
                                    {
                                        // These fields are filled only when an update is found.
                                        // Otherwise tempdevice is reported carrying just its
                                        // Ext_Desp entries.
                                        tempdevice.Support_Flag = 64;
                                        tempdevice.Device_Category_ID = (int)Category_ID_Enum.CATEGORY_GCCMonitor;
                                        tempdevice.Device_ID = Monitorcmd.ItemValue;
                                        tempdevice.Device_Desp_Name = DdcInterface.WebFW_Info[jj].Model;

                                        tempdevice.Ext_Desp.Add("Cap_Update", "Update_List");
                                        List<UpdateItemInfo> updateinfolist2 = new List<UpdateItemInfo>();
                                        UpdateItemInfo updateinfo2 = new UpdateItemInfo();
                                        updateinfo2.isSelected = false;
                                        device_name = " ";
                                        // This name uses the full Soc_model and two spaces before
                                        // the suffix, unlike the name in the up-to-date entry
                                        // above.
                                        if (DdcInterface.MonitorDev[Monitorcmd.ItemValue].PRISATRO_GBT_flag == 0)
                                            device_name = "SELTEVIA" + "　" + DdcInterface.MonitorDev[Monitorcmd.ItemValue].Soc_model + "  Gaming Monitor";
                                        else
                                            device_name = "NORRANO" + "　" + DdcInterface.MonitorDev[Monitorcmd.ItemValue].Soc_model + "  Gaming Monitor";

                                        updateinfo2.Name = device_name;
                                        updateinfo2.ItemType = UpdateType.TYPE_FW;
                                        updateinfo2.Product = Category_ID_Enum.CATEGORY_GCCMonitor;
                                        updateinfo2.Version = "F" + new_dash_fw_ver;

                                        // The listed version is shown as two digits when it is
                                        // between 0 and 99, so "5" gives "F05". Outside that range
                                        // it is shown as "FN/A".
                                        int get_webfw_2bit = int.Parse(DdcInterface.WebFW_Info[jj].FW_Ver);
                                        string webfw2new = "N/A";
                                        if ((get_webfw_2bit >= 0) && (get_webfw_2bit <= 99))
                                        {
                                            if (get_webfw_2bit < 10)
                                                webfw2new = String.Format("{0:D2}", get_webfw_2bit);
                                            else
                                                webfw2new = DdcInterface.WebFW_Info[jj].FW_Ver;
                                        }

                                        updateinfo2.NewVersion = "F" + webfw2new;

                                        // Item 193 later matches its request against
                                        // ItemDescription. Version must equal the raw listed
                                        // FW_Ver and Descriptions must equal the monitor's
                                        // Soc_model, so both stay unformatted here.
                                        DetailInformation myDetail = new DetailInformation
                                        {
                                            Version = DdcInterface.WebFW_Info[jj].FW_Ver,
                                            Category = UpdateType.TYPE_FW,
                                            ProductType = Category_ID_Enum.CATEGORY_GCCMonitor,
                                            ReleasedDate = DdcInterface.WebFW_Info[jj].Date,
                                            FileSize = DdcInterface.WebFW_Info[jj].size.ToString(),
                                            Descriptions = DdcInterface.MonitorDev[Monitorcmd.ItemValue].Soc_model
                                        };

                                        updateinfo2.ItemDescription = myDetail;
                                        updateinfo2.FileSize = DdcInterface.WebFW_Info[jj].size.ToString();
                                        updateinfo2.RequireRestart = false;
                                        StatusInfo myState = new StatusInfo
                                        {
                                            StatusMsg = SetupStatus.SETUP_READY,
                                            ProgressValue = 0
                                        };
                                        updateinfo2.Status = myState;
                                        updateinfo2.GroupName = UpdateGroup.UpdateListGroup;

                                        // The link is FirmwareServer/Model/Model_F{FW_Ver}.exe
                                        // with the unpadded version. Item 193 downloads a
                                        // differently named .bin file instead.
                                        string http_temp = OSD_Interface.FirmwareServer + "/" + DdcInterface.WebFW_Info[jj].Model + "/" + DdcInterface.WebFW_Info[jj].Model + "_F" + DdcInterface.WebFW_Info[jj].FW_Ver + ".exe";

                                        updateinfo2.Link = http_temp;
                                        updateinfolist2.Add(updateinfo2);
                                        return_flag++;

                                        // Update_List holds the offered item as JSON text, next to
                                        // the Cap_Update entry added above.
                                        string Compare_Latest_VerTest = Newtonsoft.Json.JsonConvert.SerializeObject(updateinfolist2);
                                        updateinfolist2 = Newtonsoft.Json.JsonConvert.DeserializeObject(Compare_Latest_VerTest) as List<UpdateItemInfo>;

                                        tempdevice.Ext_Desp.Add("Update_List", Compare_Latest_VerTest);
                                        // Change_Update_Flag marks the monitor so that item 193
                                        // will accept a selected update for it.
                                        DdcInterface.Change_Update_Flag(Monitorcmd.ItemValue, 1);
                                        returndevice.Add(tempdevice);
                                        update_1_only = 1;
                                    }
                                }
                            }

                            // With no offer, an empty Update_List is still added, so returndevice
                            // always holds exactly one device entry when UI_Event fires.
                            if (return_flag == 0)
                            {
                                tempdevice.Ext_Desp.Add("Update_List", "");
                                returndevice.Add(tempdevice);
                            }

                            this.UI_Event?.Invoke(returndevice);
                        }
                    }
                    else if (Monitorcmd.ItemID == 193)
                    {
                        // Item 193 downloads and starts flashing the updates the UI marked as
                        // selected, using the update-list JSON in the payload.
                        List<UpdateItemInfo> get_update_list = new List<UpdateItemInfo>();
                        get_update_list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<UpdateItemInfo>>(Monitorcmd.ItemDataOrTemp);

                        // Get Update List
                        for (int get_list_index = 0; get_list_index < get_update_list.Count; get_list_index++)
                        {
                            UpdateItemInfo list_temp = new UpdateItemInfo();
                            list_temp = get_update_list[get_list_index];

                            // An item is used only if it is firmware of the monitor category and
                            // is selected. Its Descriptions must also equal monitor ItemValue's
                            // Soc_model, and that monitor's update_flag must be 1, as set by item
                            // 192.
                            if ((list_temp.ItemType == UpdateType.TYPE_FW) &&
                                (list_temp.Product == Category_ID_Enum.CATEGORY_GCCMonitor) &&
                                (list_temp.isSelected == true) &&
                                (DdcInterface.MonitorDev[Monitorcmd.ItemValue].Soc_model == list_temp.ItemDescription.Descriptions) &&
                                (DdcInterface.MonitorDev[Monitorcmd.ItemValue].update_flag == 1))
                            {
                                for (int get_mon_index = 0; get_mon_index < DdcInterface.MonitorDev.Count; get_mon_index++)
                                {
                                    // Every monitor of that model is updated when its installed
                                    // version, written as "F" plus two digits, equals the item's
                                    // Version; fw_version "7" matches "F07". Non-numeric
                                    // fw_version throws and fails the command.
                                    if ((DdcInterface.MonitorDev[get_mon_index].Soc_model == list_temp.ItemDescription.Descriptions) &&
                                        ("F" + int.Parse(DdcInterface.MonitorDev[get_mon_index].fw_version).ToString("D2") == list_temp.Version))
                                    {
                                        // The listed entry must match the item's raw version and
                                        // model, which are the values item 192 put into
                                        // ItemDescription.
                                        for (int get_webfw_index = 0; get_webfw_index < DdcInterface.WebFW_Info.Count; get_webfw_index++)
                                        {
                                            if ((DdcInterface.WebFW_Info[get_webfw_index].FW_Ver == list_temp.ItemDescription.Version) &&
                                                (DdcInterface.WebFW_Info[get_webfw_index].Model == list_temp.ItemDescription.Descriptions))
                                            {
                                                string http_server = OSD_Interface.FirmwareServer;
                                                string file_name = "model+ver+date";
                                                // The file name is the model, version and date text
                                                // joined together, with spaces turned into
                                                // underscores. Model "AB 2" with version "12" starts
                                                // it with "AB_212", followed by the date text and
                                                // ".bin".
                                                file_name = DdcInterface.WebFW_Info[get_webfw_index].Model + DdcInterface.WebFW_Info[get_webfw_index].FW_Ver + DdcInterface.WebFW_Info[get_webfw_index].Date + ".bin";
                                                file_name = file_name.Replace(' ', '_');
                                                string update_target = http_server + "/" + file_name;
                                                string result;
                                                // A zero content length skips the item without
                                                // reporting any status.
                                                if (DdcInterface.Check_WEB_Exists(update_target, out result) != 0)
                                                {
                                                    // SETUP_DOING is reported before the download
                                                    // starts, with the monitor index and list index
                                                    // identifying the item.
                                                    this.report_downloading_event(get_mon_index, get_webfw_index, SetupStatus.SETUP_DOING);
                                                    // The file is saved under a relative name, so it
                                                    // lands in the current working directory. A result
                                                    // of 0 is reported as SETUP_FAIL and no worker
                                                    // starts.
                                                    if (HTTP_LIB.HTTP_DL_LIB.Get_File_By_HTTP_Request_2(update_target, file_name) == 0)
                                                        this.report_downloading_event(get_mon_index, get_webfw_index, SetupStatus.SETUP_FAIL);
                                                    else
                                                    {
                                                        Update_args file_args = new Update_args();

                                                        // Flashing runs on a BackgroundWorker, so this
                                                        // command returns before the flashing ends. Progress
                                                        // and the outcome go through During_UpdateProgress
                                                        // and After_UpdateProgress. A model shared by
                                                        // several monitors gets one download and one worker
                                                        // per monitor.
                                                        System.ComponentModel.BackgroundWorker UpadateFile = new System.ComponentModel.BackgroundWorker();
                                                        UpadateFile.WorkerSupportsCancellation = true;
                                                        UpadateFile.WorkerReportsProgress = true;
                                                        UpadateFile.DoWork += new System.ComponentModel.DoWorkEventHandler(UpdateProgress);
                                                        UpadateFile.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(During_UpdateProgress);
                                                        UpadateFile.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(After_UpdateProgress);

                                                        // MapWeb_ID is an index into WebFW_Info, so another
                                                        // item-192 refresh while the worker runs can change
                                                        // the entry it names.
                                                        file_args.update_index = get_mon_index;
                                                        file_args.Update_model = DdcInterface.MonitorDev[get_mon_index].Soc_model;
                                                        file_args.Update_file_name = file_name;
                                                        file_args.MapWeb_ID = get_webfw_index;
                                                        file_args.status = (int)SetupStatus.SETUP_ING;
                                                        UpadateFile.RunWorkerAsync(file_args);

                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Crosshair
                    else if ((Monitorcmd.ItemID == 55) && (Monitorcmd.Action == CMD_Action.Get_DataOrTemp))
                    {
                        // Item 55 with Get_DataOrTemp draws a crosshair from the payload.
                        // ItemValue becomes Crosshair_Index and is saved before DrawCrosshair
                        // sends the bitmap and color.
                        CrossFile _temp = JsonFunc.Deserialize<CrossFile>(Monitorcmd.ItemDataOrTemp);
                        int color = _temp.color;
                        DdcInterface.Crosshair_Index = Monitorcmd.ItemValue;

                        byte[] blockBuffer = new byte[5184];
                        blockBuffer = _temp.bArray;

                        DdcInterface.SaveCrosshairIndex(DdcInterface.Crosshair_Index);

                        DdcInterface.DrawCrosshair(blockBuffer, color, DdcInterface.Crosshair_Index);
                    }
                    // Hotkey
                    else if (Monitorcmd.ItemID == 30600)
                    {
                        // Item 30600 calls PAGE_HOTKEY_FAIL for the active monitor only.
                        DdcInterface.PAGE_HOTKEY_FAIL(DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index]);
                    }
                    // Hotkey
                    else if (Monitorcmd.ItemID == 145)
                    {
                        // Item 145: HOTKEY_Type picks the file RefreshHOTKEY edits. Type 0 uses
                        // HOTKEY.xml, types 1 to 10 use HOTKEY_1.xml to HOTKEY_10.xml, and any
                        // other type skips the refresh. The type is read through Monitor_Index,
                        // but Hotkey2Moniter_Load uses Monitor_act_Index; the two agree only while
                        // item 1 keeps them equal.
                        HotKeyItem hotkeyinfo1 = JsonFunc.Deserialize<HotKeyItem>(Monitorcmd.ItemDataOrTemp);
                        if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 0)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY.xml", (int)Monitorcmd.Action, hotkeyinfo1.Id, hotkeyinfo1.Name, hotkeyinfo1.Combo1Select, hotkeyinfo1.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 10)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_10.xml", (int)Monitorcmd.Action, hotkeyinfo1.Id, hotkeyinfo1.Name, hotkeyinfo1.Combo1Select, hotkeyinfo1.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 1)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_1.xml", (int)Monitorcmd.Action, hotkeyinfo1.Id, hotkeyinfo1.Name, hotkeyinfo1.Combo1Select, hotkeyinfo1.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 2)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_2.xml", (int)Monitorcmd.Action, hotkeyinfo1.Id, hotkeyinfo1.Name, hotkeyinfo1.Combo1Select, hotkeyinfo1.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 3)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_3.xml", (int)Monitorcmd.Action, hotkeyinfo1.Id, hotkeyinfo1.Name, hotkeyinfo1.Combo1Select, hotkeyinfo1.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 4)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_4.xml", (int)Monitorcmd.Action, hotkeyinfo1.Id, hotkeyinfo1.Name, hotkeyinfo1.Combo1Select, hotkeyinfo1.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 5)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_5.xml", (int)Monitorcmd.Action, hotkeyinfo1.Id, hotkeyinfo1.Name, hotkeyinfo1.Combo1Select, hotkeyinfo1.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 6)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_6.xml", (int)Monitorcmd.Action, hotkeyinfo1.Id, hotkeyinfo1.Name, hotkeyinfo1.Combo1Select, hotkeyinfo1.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 7)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_7.xml", (int)Monitorcmd.Action, hotkeyinfo1.Id, hotkeyinfo1.Name, hotkeyinfo1.Combo1Select, hotkeyinfo1.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 8)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_8.xml", (int)Monitorcmd.Action, hotkeyinfo1.Id, hotkeyinfo1.Name, hotkeyinfo1.Combo1Select, hotkeyinfo1.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 9)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_9.xml", (int)Monitorcmd.Action, hotkeyinfo1.Id, hotkeyinfo1.Name, hotkeyinfo1.Combo1Select, hotkeyinfo1.Combo2Select);
                        }

                        // Runs even when no file was refreshed.
                        DdcInterface.Hotkey2Moniter_Load(DdcInterface.Monitor_act_Index);
                    }
                    // Hotkey
                    else if (Monitorcmd.ItemID == 146)
                    {
                        // Item 146 is handled exactly as item 145.
                        HotKeyItem hotkeyinfo2 = JsonFunc.Deserialize<HotKeyItem>(Monitorcmd.ItemDataOrTemp);
                        if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 0)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY.xml", (int)Monitorcmd.Action, hotkeyinfo2.Id, hotkeyinfo2.Name, hotkeyinfo2.Combo1Select, hotkeyinfo2.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 10)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_10.xml", (int)Monitorcmd.Action, hotkeyinfo2.Id, hotkeyinfo2.Name, hotkeyinfo2.Combo1Select, hotkeyinfo2.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 1)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_1.xml", (int)Monitorcmd.Action, hotkeyinfo2.Id, hotkeyinfo2.Name, hotkeyinfo2.Combo1Select, hotkeyinfo2.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 2)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_2.xml", (int)Monitorcmd.Action, hotkeyinfo2.Id, hotkeyinfo2.Name, hotkeyinfo2.Combo1Select, hotkeyinfo2.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 3)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_3.xml", (int)Monitorcmd.Action, hotkeyinfo2.Id, hotkeyinfo2.Name, hotkeyinfo2.Combo1Select, hotkeyinfo2.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 4)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_4.xml", (int)Monitorcmd.Action, hotkeyinfo2.Id, hotkeyinfo2.Name, hotkeyinfo2.Combo1Select, hotkeyinfo2.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 5)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_5.xml", (int)Monitorcmd.Action, hotkeyinfo2.Id, hotkeyinfo2.Name, hotkeyinfo2.Combo1Select, hotkeyinfo2.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 6)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_6.xml", (int)Monitorcmd.Action, hotkeyinfo2.Id, hotkeyinfo2.Name, hotkeyinfo2.Combo1Select, hotkeyinfo2.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 7)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_7.xml", (int)Monitorcmd.Action, hotkeyinfo2.Id, hotkeyinfo2.Name, hotkeyinfo2.Combo1Select, hotkeyinfo2.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 8)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_8.xml", (int)Monitorcmd.Action, hotkeyinfo2.Id, hotkeyinfo2.Name, hotkeyinfo2.Combo1Select, hotkeyinfo2.Combo2Select);
                        }
                        else if (DdcInterface.MonitorDev[Monitor_Index].HOTKEY_Type == 9)
                        {
                            DdcInterface.RefreshHOTKEY("HOTKEY_9.xml", (int)Monitorcmd.Action, hotkeyinfo2.Id, hotkeyinfo2.Name, hotkeyinfo2.Combo1Select, hotkeyinfo2.Combo2Select);
                        }

                        DdcInterface.Hotkey2Moniter_Load(DdcInterface.Monitor_act_Index);
                    }
                    // USB monitor re-detect
                    else if (Monitorcmd.ItemID == 177)
                    {
                        // Item 177 first clears update_1_only, so the next item-192 check can
                        // offer an update again.
                        update_1_only = 0;
                        string cmdvalue = Monitorcmd.ItemDataOrTemp;
                        // Takes the four characters after "VID_" and after "PID_", so
                        // "...VID_abcd&PID_wxyz..." gives "abcd" and "wxyz". A string too short
                        // for that throws and fails the command. The comparisons below go through
                        // ToUpper, so case does not matter.
                        int pos_idVid = cmdvalue.IndexOf("VID_", 0);
                        string vid = cmdvalue.Substring(pos_idVid + 4, 4);

                        pos_idVid = cmdvalue.IndexOf("PID_", 0);
                        string pid = cmdvalue.Substring(pos_idVid + 4, 4);

                        // Stays FAIL unless the pair is one of the listed VID/PID combinations.
                        retStr = "FAIL";

                        if (vid.ToUpper() == "2109")
                        {
                            if ((pid.ToUpper() == "8883") || (pid.ToUpper() == "8886"))
                            {
                                // A listed pair rescans all monitors, resets the active monitor
                                // and the crosshair index to 0, and saves that index before
                                // replying OK.
                                monitor_support = DdcInterface.GetMonitorAllInfo();

                                DdcInterface.Monitor_act_Index = 0;
                                DdcInterface.Crosshair_Index = 0;
                                DdcInterface.SaveCrosshairIndex(DdcInterface.Crosshair_Index);
                                retStr = "OK";
                            }
                        }
                        else if (vid.ToUpper() == "0BDA")
                        {
                            if (pid.ToUpper() == "1100")
                            {
                                monitor_support = DdcInterface.GetMonitorAllInfo();

                                DdcInterface.Monitor_act_Index = 0;
                                DdcInterface.Crosshair_Index = 0;
                                DdcInterface.SaveCrosshairIndex(DdcInterface.Crosshair_Index);
                                retStr = "OK";
                            }
                        }
                    }
                    // Receive window handle
                    else if (Monitorcmd.ItemID == 178)
                    {
                        // The handle arrives as an int in ItemValue and is widened to IntPtr.
                        DdcInterface.Wnd_Handle = new IntPtr(Monitorcmd.ItemValue);
                    }
                    // Apply hotkey
                    else if (Monitorcmd.ItemID == 179)
                    {
                        // Item 179 runs a monitor hotkey. Only hotkey Id 786 is acted on; any
                        // other Id replies with an empty string.
                        byte return_result = 0;
                        HotKeyItem hotkeyinfo = JsonFunc.Deserialize<HotKeyItem>(Monitorcmd.ItemDataOrTemp);
                        retStr = "";
                        // Both keys stay 255 when no reg_key entry matches Combo1Select, so then
                        // only a monitor hotkey stored with 255 and 255 could match.
                        UInt32 VK3 = 255;
                        UInt32 CTRL3 = 255;

                        if (hotkeyinfo.Id == 786)
                        {
                            for (int index = 0; index < DdcInterface.reg_key.Count; index++)
                            {
                                // The first reg_key entry whose reg equals Combo1Select supplies
                                // the virtual key and control value.
                                if (hotkeyinfo.Combo1Select == DdcInterface.reg_key[index].reg)
                                {
                                    VK3 = DdcInterface.reg_key[index].vk_key;
                                    CTRL3 = DdcInterface.reg_key[index].ctrl;
                                    break;
                                }
                            }

                            // Every selected hotkey of the active monitor with the same virtual
                            // key and control value is sent through SetHotKeyFun. The reply comes
                            // from the last one sent.
                            for (int index2 = 0; index2 < DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].monitor_hotkey.Count; index2++)
                            {
                                if (((UInt32)VK3 == DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].monitor_hotkey[index2].vk_key) &&
                                (CTRL3 == DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].monitor_hotkey[index2].ctrl) && (1 == DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].monitor_hotkey[index2].selected))
                                {
                                    // A throw for one hotkey is ignored, and the loop goes on to
                                    // the next.
                                    try
                                    {
                                        return_result = DdcInterface.SetHotKeyFun(DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].monitor_hotkey[index2].DDC_ID, DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].monitor_hotkey[index2].DDC_value);

                                        // For DDC_ID 44, the picture mode is refreshed and the
                                        // reply carries the configured DDC_value. Otherwise the
                                        // reply carries SetHotKeyFun's result.
                                        if (44 == DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].monitor_hotkey[index2].DDC_ID)
                                        {
                                            System.Threading.Thread.Sleep(20);
                                            DdcInterface.PictureModeChange();
                                            System.Threading.Thread.Sleep(200);
                                            GetNewPictureMode(DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].monitor_hotkey[index2].DDC_ID, DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].monitor_hotkey[index2].DDC_value);

                                            System.Threading.Thread.Sleep(20);

                                            HotKeyItem new_HKInfo22 = new HotKeyItem()
                                            {
                                                Id = DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].monitor_hotkey[index2].DDC_ID,
                                                Combo1Select = DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].monitor_hotkey[index2].DDC_value,
                                            };

                                            // The reply JSON puts the DDC_ID in Id and the value
                                            // in Combo1Select.
                                            retStr = JsonFunc.Serialize(new_HKInfo22);
                                        }
                                        else
                                        {
                                            HotKeyItem new_HKInfo22 = new HotKeyItem()
                                            {
                                                Id = DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].monitor_hotkey[index2].DDC_ID,
                                                Combo1Select = return_result,
                                            };

                                            retStr = JsonFunc.Serialize(new_HKInfo22);
                                        }


                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                    else if (Monitorcmd.ItemID == 16)
                    {
                        // Item 16 is refused when any FunctionExtras entry for the active model
                        // has the bit with value 2 set in FunctionCode. Otherwise it is written as
                        // given.
                        int find_error = 0;
                        for (int check_index = 0; check_index < FunctionExtras.Length; check_index++)
                        {
                            if (((FunctionExtras[check_index].FunctionCode & 2) == 2) && (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == FunctionExtras[check_index].model))
                            {
                                find_error = 1;
                                break;
                            }
                        }

                        if (find_error == 0)
                        {
                            DdcInterface.SetMonitorFunc(Monitorcmd.ItemID, Monitorcmd.ItemValue);

                            if ((Monitorcmd.ItemID == 55) && (Monitorcmd.ItemValue != 0))
                                lastCrosshair = (Monitorcmd.ItemValue);
                        }
                    }
                    // Toggle audio
                    else if ((Monitorcmd.ItemID == 19) || (Monitorcmd.ItemID == 17))
                    {
                        // Items 19 and 17 ignore ItemValue and flip global_audio_sw, then write
                        // the new value to both items so they stay in step; 0 becomes 1 for both.
                        // The same FunctionExtras check as for item 16 can block this.
                        int find_error = 0;
                        for (int check_index = 0; check_index < FunctionExtras.Length; check_index++)
                        {
                            if (((FunctionExtras[check_index].FunctionCode & 2) == 2) && (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == FunctionExtras[check_index].model))
                            {
                                find_error = 1;
                                break;
                            }
                        }

                        if (find_error == 0)
                        {
                            // global_audio_sw is controller state, so the toggle alternates across
                            // calls whichever of the two IDs arrives.
                            if (global_audio_sw == 0)
                                global_audio_sw = 1;
                            else
                                global_audio_sw = 0;

                            DdcInterface.SetMonitorFunc(19, global_audio_sw);
                            DdcInterface.SetMonitorFunc(17, global_audio_sw);
                        }
                    }
                    else
                    {
                        // Any other set item is written as given. A nonzero item-55 value is
                        // remembered in lastCrosshair for the get command.
                        DdcInterface.SetMonitorFunc(Monitorcmd.ItemID, Monitorcmd.ItemValue);

                        if ((Monitorcmd.ItemID == 55) && (Monitorcmd.ItemValue != 0))
                            lastCrosshair = (Monitorcmd.ItemValue);
                    }

                    // Reached only when no handler threw.
                    IsSucess = true;
                }
                else if ((int)Monitorcmd.Cmd == 1)
                {
                    report_info = "Command is Get + Item ID = " + Monitorcmd.ItemID.ToString() + " Item Value = " + Monitorcmd.ItemValue.ToString() + "\n";
                    this.GBT_RecivedCommand_Event?.Invoke(report_info);

                    // Exceptions in the get branch are swallowed here, so the method still returns
                    // true with an empty or partial reply. An unknown ItemID, and item 192, also
                    // leave retStr empty.
                    try
                    {
                        switch (Monitorcmd.ItemID)
                        {
                            case 196:
                                {
                                    // Item 196 describes monitor ItemValue: its base model name,
                                    // its picture modes from PictureMode_ID, and its kind from
                                    // HDIM_USB (1 for USB, 0 for HDMI, anything else unknown).
                                    MonitorModel _model = new MonitorModel();
                                    string monitor_model = DdcInterface.MonitorDev[Monitorcmd.ItemValue].Soc_model;

                                    int _platIndex = monitor_model.IndexOf("_");
                                    if (_platIndex != -1)
                                        monitor_model = monitor_model.Substring(0, _platIndex);

                                    _model.ModelName = monitor_model;
                                    _model.PictureModeList.Clear();

                                    // The list is filled in PictureMode_ID order, with each mode's
                                    // name and ID.
                                    for (int i = 0; i < DdcInterface.MonitorDev[Monitorcmd.ItemValue].PictureMode_ID.Count; i++)
                                    {
                                        HotKeyItem _item = new HotKeyItem();
                                        _item.Name = DdcInterface.MonitorDev[Monitorcmd.ItemValue].PictureMode_ID[i].Mode_Name;
                                        _item.Id = DdcInterface.MonitorDev[Monitorcmd.ItemValue].PictureMode_ID[i].Mode_ID;
                                        _model.PictureModeList.Add(_item);
                                    }

                                    _model.Type = MonitorType.MonitorType_Usb;
                                    if (DdcInterface.MonitorDev[Monitorcmd.ItemValue].HDIM_USB == 1)
                                        _model.Type = MonitorType.MonitorType_Usb;
                                    else if (DdcInterface.MonitorDev[Monitorcmd.ItemValue].HDIM_USB == 0)
                                        _model.Type = MonitorType.MonitorType_Hdmi;
                                    else
                                        _model.Type = MonitorType.MonitorType_Unknow;

                                    retStr = JsonFunc.Serialize(_model);
                                }
                                break;
                            // Reload all data
                            case 0:
                                int _monitor_index = DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].m_handle.index;

                                // Item 0 either refreshes the picture mode between 500 ms pauses
                                // or refills DDC data for Monitor_Index, passing the action as an
                                // int. Whichever branch runs, the reply is GetAllData's text.
                                if (Monitorcmd.Action == CMD_Action.Get_DataOrTemp)
                                {
                                    System.Threading.Thread.Sleep(500);
                                    DdcInterface.PictureModeChange();
                                    System.Threading.Thread.Sleep(500);
                                    retStr = GetNewPictureMode(Monitorcmd.ItemID, Monitorcmd.ItemValue);
                                }
                                else
                                    DdcInterface.Monitor_FillDDCBase(Monitor_Index, (int)Monitorcmd.Action);

                                retStr = GetAllData();

                                // When dash_on_off is 1, item 24 is written with 1 after the
                                // reload.
                                if (dash_on_off == 1)
                                    DdcInterface.SetMonitorFunc(24, 1);

                                break;
                            case 1:
                                // Item 1 reports monitor_support, last set by item 177's rescan,
                                // with hdmi_support as the default value.
                                Monitor_Comm_Lib.MonitorItem _value = new Monitor_Comm_Lib.MonitorItem()
                                {
                                    ItemID = 1,
                                    ItemValue = monitor_support,
                                    ItemEnabled = event_sw.init_en,
                                    ItemDefaultValue = hdmi_support
                                };

                                retStr = JsonFunc.Serialize(_value);
                                break;
                            // Source list
                            case 45:
                                {
                                    // Ids are input codes, not positions. TYPE C keeps Id 3
                                    // wherever it appears, while the two-entry list gives DP Id 1
                                    // instead of 2.
                                    List<GBT_Item_Name> source_hdmi = new List<GBT_Item_Name>
                                {
                                    new GBT_Item_Name { Name ="HDMI1", Id = 0},
                                    new GBT_Item_Name {Name ="HDMI2", Id = 1},
                                    new GBT_Item_Name{Name ="DP", Id = 2},
                                    new GBT_Item_Name{Name ="TYPE C", Id = 3}
                                };

                                    List<GBT_Item_Name> source_hdmi2 = new List<GBT_Item_Name>
                                {
                                    new GBT_Item_Name { Name ="HDMI1", Id = 0},
                                    new GBT_Item_Name {Name ="HDMI2", Id = 1},
                                    new GBT_Item_Name{Name ="DP", Id = 2}
                                };

                                    List<GBT_Item_Name> source_hdmi3 = new List<GBT_Item_Name>
                                {
                                    new GBT_Item_Name { Name ="HDMI1", Id = 0},
                                    new GBT_Item_Name {Name ="HDMI2", Id = 1},
                                    new GBT_Item_Name{Name ="DP", Id = 2},
                                    new GBT_Item_Name{Name ="Mini DP", Id = 5},
                                    new GBT_Item_Name{Name ="TYPE C", Id = 3}
                                };

                                    List<GBT_Item_Name> source_hdmi22 = new List<GBT_Item_Name>
                                {
                                    new GBT_Item_Name { Name ="HDMI1", Id = 0},
                                    new GBT_Item_Name {Name ="HDMI2", Id = 1},
                                    new GBT_Item_Name{Name ="DP", Id = 2},
                                    new GBT_Item_Name{Name ="DP 2", Id = 4},
                                    new GBT_Item_Name{Name ="TYPE C", Id = 3}
                                };

                                    List<GBT_Item_Name> source_hdmi33 = new List<GBT_Item_Name>
                                {
                                    new GBT_Item_Name { Name ="HDMI1", Id = 0},
                                    new GBT_Item_Name{Name ="DP", Id = 1},
                                };


                                    List<GBT_Item_Name> source_hdmi4 = new List<GBT_Item_Name> { };

                                    // The source list depends on the model and KVM_Support_Flag.
                                    // One model gets the list with "DP 2", and a KVM flag of 0
                                    // gives HDMI1, HDMI2 and DP. Among KVM models, one gets "Mini
                                    // DP", one gets a two-entry list and the rest get "TYPE C".
                                    // The first model is checked before the flag, so its KVM flag
                                    // never matters.
                                    if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "G34WQC2")
                                    {
                                        source_hdmi4 = source_hdmi22;
                                    }
                                    else if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].KVM_Support_Flag == 0)
                                    {
                                        source_hdmi4 = source_hdmi2;
                                    }
                                    else
                                    {
                                        if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FO32U2P")
                                        {
                                            source_hdmi4 = source_hdmi3;
                                        }
                                        else
                                        {
                                            if ((DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "GS24F14"))
                                            {
                                                source_hdmi4 = source_hdmi33;
                                            }
                                            else
                                            {
                                                source_hdmi4 = source_hdmi;
                                            }
                                        }
                                    }


                                    // ItemValue is always 0 here; the reply carries only the
                                    // option list.
                                    MonitorItem _value_Source = new MonitorItem()
                                    {
                                        ItemID = 45,
                                        ItemValue = 0,
                                        ItemDateOrTemplate = JsonFunc.Serialize(source_hdmi4),
                                        ItemEnabled = event_sw.init_en
                                    };

                                    retStr = JsonFunc.Serialize(_value_Source);
                                }
                                break;
                            case 192:
                                break;
                            case 55:
                                // Item 55 get clamps lastCrosshair: 0 or anything above 4 becomes
                                // 1, so 3 stays 3 and 7 becomes 1, while a negative value passes
                                // unchanged. It then writes and saves that index, so this get
                                // changes the monitor.
                                int _CrosshairTemp;
                                _CrosshairTemp = lastCrosshair;
                                if (_CrosshairTemp == 0)
                                {
                                    _CrosshairTemp = 1;
                                }

                                if (_CrosshairTemp > 4)
                                {
                                    _CrosshairTemp = 1;
                                }
                                DdcInterface.SetMonitorFunc(55, _CrosshairTemp);
                                DdcInterface.SaveCrosshairIndex(_CrosshairTemp);
                                MonitorItem _CrosshairValue = new MonitorItem()
                                {
                                    ItemID = 55,
                                    ItemValue = _CrosshairTemp,
                                    ItemEnabled = event_sw.init_en
                                };

                                retStr = JsonFunc.Serialize(_CrosshairValue);
                                break;
                            // Screen rotation
                            case 132:
                                // Item 132 reads setting 0x84 (132) on every model, but only one
                                // model reports that reading. All other models report 99 with the
                                // same Landscape and Portrait options, and the model check uses
                                // Monitor_Index.
                                int State_result_opENG = DdcInterface.GetMonitorFunc(0x84);

                                List<GBT_Item_Name> source_hdmi3_rotation = new List<GBT_Item_Name>();
                                source_hdmi3_rotation.Clear();
                                source_hdmi3_rotation.Add(new GBT_Item_Name { Name = "Landscape", Id = 0 });
                                source_hdmi3_rotation.Add(new GBT_Item_Name { Name = "Portrait", Id = 1 });

                                if (DdcInterface.MonitorDev[Monitor_Index].Soc_model == "M28U")
                                {
                                    MonitorItem _value_rotation = new MonitorItem()
                                    {
                                        ItemID = 132,
                                        ItemValue = State_result_opENG,
                                        ItemDateOrTemplate = JsonFunc.Serialize(source_hdmi3_rotation),
                                        ItemEnabled = event_sw.init_en
                                    };


                                    retStr = JsonFunc.Serialize(_value_rotation);
                                }
                                else
                                {
                                    MonitorItem _value_rotation = new MonitorItem()
                                    {
                                        ItemID = 132,
                                        ItemValue = 99,
                                        ItemDateOrTemplate = JsonFunc.Serialize(source_hdmi3_rotation),
                                        ItemEnabled = event_sw.init_en
                                    };

                                    retStr = JsonFunc.Serialize(_value_rotation);
                                }

                                break;
                        }
                    }
                    catch
                    {
                    }

                    IsSucess = true;
                }
            }
            catch
            {
                // Any throw in parsing or in the set branch ends here with false and an empty
                // reply.
                IsSucess = false;
                retStr = string.Empty;

                retStr = "";
            }
            string after_path = Directory.GetCurrentDirectory();

            return IsSucess;
        }
    }
}
