/*
 * Turns JSON command strings received through IGBT_UWP_Capability_interface into monitor reads and
 * writes on one OSD_Interface instance. The constructor holds program_lock while it sets default
 * switch flags and the support flag, queries the monitors and HDMI count, and resets the active
 * monitor and crosshair indexes to 0. Get_SetCapability parses each command with
 * MonitorCmd.TryPhase. SET commands are reported through GBT_RecivedCommand_Event and passed to
 * SetMonitorFunc. GET commands fill a Device_Capability_Desp whose "GDATA" entry carries
 * serialized data. IsSupport reports whether the constructor's monitor query returned a nonzero
 * result.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Threading;
using Monitor_Comm_Lib;
using GBT_Comm_Fun;
namespace OSDSidekick
{
    public partial class OsdController : IGBT_UWP_Capability_interface
    {

        /// <summary>
        /// Readonly, so it is set only in the constructor, to 0x400, and exposed through
        /// Support_Flag.
        /// </summary>
        private readonly int sflag;
        /// <summary>
        /// Result of GetMonitorAllInfo from the constructor. IsSupport treats 0 as no supported
        /// monitor.
        /// </summary>
        public int monitor_support;
        public int hdmi_support;
        private int Monitor_Index;
        public int global_timer_cnt;
        public int global_result;
        public int global_audio_sw;
        public Byte dash_on_off;
        public int update_1_only;
        private int wpf_command;

        public Event_Switch event_sw;
        public event GBT_Capability_Event_delegate Capability_Event;
        public event GBT_Capability_Event_delegate UI_Event;
        public event RecivedCommandDelegate GBT_RecivedCommand_Event;
        public event DDC_EventPrototype DDC_Event;
        /// <summary>
        /// Every monitor query and write in this class goes through this instance, including its
        /// MonitorDev array and Monitor_act_Index.
        /// </summary>
        private OSD_Interface DdcInterface = new OSD_Interface();
        private IntPtr Wnd_handle = IntPtr.Zero;
        public DispatcherTimer Update_timer = new DispatcherTimer();
        public int Support_Flag
        {
            get { return sflag; }
        }

        public int lastCrosshair = 1;
        private List<HotKeyItem> Picture_X = new List<HotKeyItem>();
        private List<string> LangArray = new List<string>();

        /// <summary>
        /// All setup runs inside lock(program_lock), so it is serialized with any other code that
        /// locks the same object. The thread waits 200 ms before the language list and switch flags
        /// are set.
        /// </summary>
        public OsdController()
        {
            lock (program_lock)
            {
                Thread.Sleep(200);
                LangArrayFill("EN-US");
                this.event_sw.sRGB_ColorVib = 1;
                this.event_sw.sRGB_FreeSync = 1;
                this.event_sw.sRGB_Not = 1;
                this.event_sw.Standard_Brightness = 1;
                this.event_sw.init_en = 1;
                this.event_sw.Standard_Contrast = 1;
                this.sflag = 0x400;
                this.update_1_only = 0;
                // wpf_command is never assigned before this check, so it still has its default of
                // 0 and the monitor query always runs here.
                if (this.wpf_command == 0)
                {
                    this.monitor_support = DdcInterface.GetMonitorAllInfo();
                    this.hdmi_support = DdcInterface.Get_Hdmi_Count();
                    // Resetting the active index to 0 matters because Get_SetCapability reads
                    // MonitorDev[Monitor_act_Index] when it handles ItemID 45.
                    DdcInterface.Monitor_act_Index = 0;
                    DdcInterface.Crosshair_Index = 0;
                    // Saves the reset crosshair index of 0 through the interface. lastCrosshair
                    // keeps its separate initial value of 1.
                    DdcInterface.SaveCrosshairIndex(DdcInterface.Crosshair_Index);
                    this.wpf_command = 0;
                }
            }

      
        }
        /// <summary>
        /// Relies on the constructor having stored GetMonitorAllInfo's result. Any nonzero value,
        /// including a negative one, returns true.
        /// </summary>
        public bool IsSupport()
        {
            if (this.monitor_support == 0)
                return false;
            
            return true;
        }
        /// <summary>
        /// Stores the handler only while UI_Event has none. Later calls leave the first handler in
        /// place, yet they still return true.
        /// </summary>
        public bool SetNewEventForUpdate(GBT_Capability_Event_delegate newEvent)
        {
            if (UI_Event == null)
                UI_Event = newEvent;
            return true;
        }

       

        #region==> IGBT_UWP_Capability_interface --Function<==
        /// <summary>
        /// Get or Set function for all support monitor function.
        /// </summary>
        /// <param name="Command">A string of json include item id and item value.</param>
        /// <param name="retDesc">Return already found device and set name, id, and extra information.</param>
        public bool Get_SetCapability(string Command, out Device_Capability_Desp retDesc)
        {
            // ret becomes true only on the SET path. A GET leaves it false even when retDesc is
            // filled, and a command that fails to parse returns false with retDesc null.
            bool ret = false;
            retDesc = null;
            //do what ever from UWP command.
            Monitor_Comm_Lib.MonitorCmd Desc;
            if (Monitor_Comm_Lib.MonitorCmd.TryPhase(Command, out Desc))
            {
                if (Desc != null)
                {
                    if (Desc.Cmd == Monitor_Comm_Lib.CMD_Order.SET)
                    {
                        string Message = "Command is Set + Item ID = " + Desc.ItemID + " Item Value = " + Desc.ItemValue + " Command Action = " + Desc.Action.ToString() + "\n";
                        GBT_RecivedCommand_Event?.Invoke(Message);
                        // Only ItemID 44 with value 0 returns data on a SET. GetNewPictureMode
                        // runs before SetMonitorFunc, so it sees the state before the write. Every
                        // other SET returns a null retDesc.
                        if (Desc.ItemID == 44 && Desc.ItemValue == 0)
                        {
                            retDesc = new Device_Capability_Desp
                            {
                                Device_Desp_Name = "GBT Monitor",
                                Device_ID = 11,
                                Ext_Desp = new Dictionary<string, string>
                                                               {
                                    {"GDATA", GetNewPictureMode(Desc.ItemID , Desc.ItemValue) }
                            }
                            };
                        }
                        // Every parsed SET command reaches the monitor, including the 44/0 case
                        // handled above.
                        DdcInterface.SetMonitorFunc(Desc.ItemID, Desc.ItemValue);
                        ret = true;
                    }
                    else if (Desc.Cmd == Monitor_Comm_Lib.CMD_Order.GET)
                    {
                        // The description is created before the switch, so a GET for an ItemID
                        // other than 0 or 45 still returns it, with an empty Ext_Desp.
                        retDesc = new Device_Capability_Desp
                        {
                            Device_Desp_Name = "GBT Monitor",
                            Device_ID = 11,
                            Ext_Desp = new Dictionary<string, string>()
                        };
                        {
                            string Message = "Command is Get + Item ID = " + Desc.ItemID + " Item Value = " + Desc.ItemValue + "\n";
                            GBT_RecivedCommand_Event?.Invoke(Message);
                            switch (Desc.ItemID)
                            {
                                case 0:
                                    // ItemID 0 asks for the whole data set that GetAllData
                                    // returns, stored under the single key "GDATA".
                                    retDesc.Ext_Desp.Add("GDATA", GetAllData());
                                    break;
                                case 45:
                                    // Each list pairs a display name with an input Id. The Id is
                                    // the value that matters, not the position: in G34WQC2KVM, "DP
                                    // 2" has Id 4 but comes before "TYPE C" with Id 3.
                                    List<GBT_Item_Name> KVM2Way = new List<GBT_Item_Name>()
                                    {
                                               new GBT_Item_Name {Name = "HDMI1",     Id=0},
                                               new GBT_Item_Name {Name = "HDMI2",     Id=1},
                                               new GBT_Item_Name {Name = "DP",  Id=2},
                                               new GBT_Item_Name {Name = "TYPE C",     Id=3},
                                    };

                                    List<GBT_Item_Name> KVM1Way = new List<GBT_Item_Name>()
                                    {
                                               new GBT_Item_Name {Name = "HDMI1",     Id=0},
                                               new GBT_Item_Name {Name = "HDMI2",     Id=1},
                                               new GBT_Item_Name {Name = "DP",  Id=2}
                                    };

                                    List<GBT_Item_Name> G34WQC2KVM = new List<GBT_Item_Name>()
                                    {
                                               new GBT_Item_Name {Name = "HDMI1",     Id=0},
                                               new GBT_Item_Name {Name = "HDMI2",     Id=1},
                                               new GBT_Item_Name {Name = "DP",  Id=2},
                                               new GBT_Item_Name {Name = "DP 2",  Id=4},
                                               new GBT_Item_Name {Name = "TYPE C",     Id=3},
                                    };

                                    List<GBT_Item_Name> FO32 = new List<GBT_Item_Name>()
                                    {
                                               new GBT_Item_Name {Name = "HDMI1",     Id=0},
                                               new GBT_Item_Name {Name = "HDMI2",     Id=1},
                                               new GBT_Item_Name {Name = "DP",  Id=2},
                                               new GBT_Item_Name {Name = "Mini DP",  Id=5},
                                               new GBT_Item_Name {Name = "TYPE C",     Id=3},
                                    };
                                    // This list reuses Id 1 for DP, while the other lists give Id
                                    // 1 to HDMI2. An Id's meaning therefore depends on which list
                                    // was chosen.
                                    List<GBT_Item_Name> KVM3Way = new List<GBT_Item_Name>()
                                    {
                                               new GBT_Item_Name {Name = "HDMI1",     Id=0},
                                               new GBT_Item_Name {Name = "DP",  Id=1},
                                    };

                                    List<GBT_Item_Name> supportKVMList = new List<GBT_Item_Name>();
                                    // Model choice: a KVM_Support_Flag of 0 gives the three-entry
                                    // KVM1Way whatever the model. Otherwise Soc_model picks the
                                    // list. For example, "GS24F14" gets KVM3Way (HDMI1=0, DP=1),
                                    // "FO32U2P" or "FO27Q5P" gets FO32, and any unlisted model
                                    // gets KVM2Way.
                                    if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].KVM_Support_Flag == 0)
                                    {
                                        supportKVMList = KVM1Way;
                                    }
                                    else
                                    { 
                                        // The model names are compared as exact, case-sensitive
                                        // strings, so any other spelling falls through to KVM2Way.
                                        if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "G34WQC2")
                                        {
                                            supportKVMList = G34WQC2KVM;
                                        }
                                        else if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FO32U2P" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FO27Q5P")
                                        {
                                            supportKVMList = FO32;
                                        }
                                        else if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "GS24F14")
                                        {
                                            supportKVMList = KVM3Way;
                                        }
                                        else
                                        {
                                            supportKVMList = KVM2Way;
                                        }
                                    }

                                    // The chosen list is serialized into ItemDateOrTemplate, and
                                    // the whole MonitorItem is serialized again into "GDATA". A
                                    // caller has to decode it twice to reach the input names.
                                    MonitorItem monitorItem = new MonitorItem
                                    {
                                        ItemID = 45,
                                        ItemValue = 0,
                                        ItemDateOrTemplate = JsonFunc.Serialize(supportKVMList)
                                    };
                                    retDesc.Ext_Desp.Add("GDATA", Monitor_Comm_Lib.JsonFunc.Serialize(monitorItem));
                                    break;
                            }
                        }
                    }
                }
            }
            return ret;
        }

        #endregion




    }
}
