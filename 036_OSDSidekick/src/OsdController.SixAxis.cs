/*
 * Adds the monitor's six-axis settings to a caller's item list, but only when the active monitor's
 * model supports them. Get_6_Axi scans FunctionExtras for an entry that has bit value 1024 set in
 * FunctionCode and whose model equals the Soc_model of the monitor at
 * DdcInterface.Monitor_act_Index. On a match it appends twelve MonitorItem entries. Each entry
 * takes its value from the current field of one monitor_ddc slot of the monitor at Monitor_Index.
 * Every entry shares the same serialized Low/High template and the enabled flag from
 * event_sw.init_en.
 */
using GBT_Comm_Fun;
using Monitor_Comm_Lib;
using System.Collections.Generic;
using System.ServiceProcess;


namespace OSDSidekick
{
    public unsafe partial class OsdController : IGBT_UWP_Capability_interface
    {
        /// <summary>
        /// The list is passed by ref and is only appended to, so the caller's existing entries are
        /// kept. If no FunctionExtras entry matches, allItem comes back unchanged.
        /// </summary>
        public void Get_6_Axi(ref List<MonitorItem> allItem)
        { 
            List<GBT_Item_Name> list = new List<GBT_Item_Name>();

            // i is declared outside the loop because its final value tells the code after the loop
            // whether a match was found.
            int i;
            for(i = 0;i< FunctionExtras.Length;i++)
            {
                // This is a bit test: a FunctionCode of 1025 passes, while 1023 fails because bit
                // value 1024 is clear. The model comparison runs only for entries that pass.
                if ((FunctionExtras[i].FunctionCode & 1024ul) == 1024ul)
                {
                    if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == FunctionExtras[i].model) break;
                }
            }
            // i stays below FunctionExtras.Length only when the loop exited through break. An
            // empty FunctionExtras array leaves i at 0, which equals Length, so nothing is added.
            if (i < FunctionExtras.Length)
            {
                list.Clear();
                // These two pairs, Low with Id 0 and High with Id 100, are the template attached
                // to every item below.
                list.Add(new GBT_Item_Name()
                {
                    Name = "Low",
                    Id = 0
                });
                list.Add(new GBT_Item_Name()
                {

                    Name = "High",
                    Id = 100
                });
                // Each ItemID is the monitor_ddc index plus 53, so ID 115 reads slot 62 and ID 126
                // reads slot 73. The model check above used Monitor_act_Index, but the values here
                // are read through Monitor_Index.
                allItem.Add(new MonitorItem()
                {
                    ItemID = 115,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[62].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(list),// Min ~ Max
                    ItemEnabled = event_sw.init_en
                });
                allItem.Add(new MonitorItem()
                {
                    ItemID = 116,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[63].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(list),// Min ~ Max
                    ItemEnabled = event_sw.init_en
                });
                allItem.Add(new MonitorItem()
                {
                    ItemID = 117,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[64].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(list),// Min ~ Max
                    ItemEnabled = event_sw.init_en
                });
                allItem.Add(new MonitorItem()
                {
                    ItemID = 118,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[65].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(list),// Min ~ Max
                    ItemEnabled = event_sw.init_en
                });
                allItem.Add(new MonitorItem()
                {
                    ItemID = 119,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[66].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(list),// Min ~ Max
                    ItemEnabled = event_sw.init_en
                });
                allItem.Add(new MonitorItem()
                {
                    ItemID = 120,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[67].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(list),// Min ~ Max
                    ItemEnabled = event_sw.init_en
                });
                allItem.Add(new MonitorItem()
                {
                    ItemID = 121,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[68].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(list),// Min ~ Max
                    ItemEnabled = event_sw.init_en
                });
                allItem.Add(new MonitorItem()
                {
                    ItemID = 122,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[69].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(list),// Min ~ Max
                    ItemEnabled = event_sw.init_en
                });
                allItem.Add(new MonitorItem()
                {
                    ItemID = 123,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[70].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(list),// Min ~ Max
                    ItemEnabled = event_sw.init_en
                });
                allItem.Add(new MonitorItem()
                {
                    ItemID = 124,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[71].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(list),// Min ~ Max
                    ItemEnabled = event_sw.init_en
                });
                allItem.Add(new MonitorItem()
                {
                    ItemID = 125,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[72].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(list),// Min ~ Max
                    ItemEnabled = event_sw.init_en
                });
                // This last item, ID 126 with slot 73, ends the consecutive run of twelve.
                // monitor_ddc must therefore hold at least 74 entries, or indexing slot 73 would
                // throw.
                allItem.Add(new MonitorItem()
                {
                    ItemID = 126,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[73].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(list),// Min ~ Max
                    ItemEnabled = event_sw.init_en
                });

            }
        }

    }

    
}
