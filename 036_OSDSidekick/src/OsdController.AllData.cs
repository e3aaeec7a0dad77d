/*
 * Builds one JSON snapshot of a monitor's OSD settings, plus the option lists a client needs to
 * show them. GetAllData reads cached register values and flags from DdcInterface.MonitorDev and
 * appends one MonitorItem per setting. Each item carries the current value, an enabled flag and,
 * for choice settings, a serialized list of labels. Which labels are offered, and whether an item
 * is enabled, depends on the model string, the KVM flag and FunctionExtras capability bits. Along
 * the way it also has side effects: it may reset the picture mode on the monitor, it rebuilds
 * Picture_X, it sets dash_on_off, and it unregisters or registers system hotkeys.
 */
using GBT_Comm_Fun;
using Monitor_Comm_Lib;
using System;
using System.Collections.Generic;
using System.Threading;

namespace OSDSidekick
{
    public partial class OsdController : IGBT_UWP_Capability_interface
    {
        /// <summary>
        /// Returns the whole item list as one JSON string. Items are appended in a fixed order, and
        /// each block reuses the scratch list list_2A, so each block must serialize list_2A before
        /// the next block clears it. Model checks read the device at
        /// DdcInterface.Monitor_act_Index, while most values come from Monitor_Index. Any exception
        /// from a lookup or a parse escapes without a partial result.
        /// </summary>
        private string GetAllData()
        {
            // Collects every MonitorItem in the order the blocks below run. It is passed by ref to
            // Get_6_Axi and FillMonitorItems, and JsonFunc.Serialize turns the final list into the
            // return value.
            List<MonitorItem> monitor_items = new List<MonitorItem>();



            // Default input-source choices for the KVM key item. Ids are fixed source codes rather
            // than list positions, which is why other variants below skip values (for example Id 5
            // and Id 4).
            List<GBT_Item_Name> list_0A = new List<GBT_Item_Name>()
            {
            new GBT_Item_Name{Name="HDMI1", Id=0}
            , new GBT_Item_Name{Name="HDMI2", Id=1}
            , new GBT_Item_Name{Name="DP", Id=2}
            , new GBT_Item_Name{Name="TYPE C", Id=3}
            };
            // Three-input variant without the fourth source. It is chosen whenever the active
            // device reports KVM_Support_Flag == 0, whatever its model.
            List<GBT_Item_Name> list_0A_FO32 = new List<GBT_Item_Name>()
            {
            new GBT_Item_Name{Name="HDMI1", Id=0}
            , new GBT_Item_Name{Name="HDMI2", Id=1}
            , new GBT_Item_Name{Name="DP", Id=2}
            };

            // Variant that inserts an extra source with Id 5 ahead of Id 3. Display order and Id
            // order therefore differ, and consumers must match by Id, not by index.
            List<GBT_Item_Name> list_0A_MINI = new List<GBT_Item_Name>()
            {
            new GBT_Item_Name{Name="HDMI1", Id=0}
            , new GBT_Item_Name{Name="HDMI2", Id=1}
            , new GBT_Item_Name{Name="DP", Id=2}
            , new GBT_Item_Name{Name="Mini DP", Id=5}
            , new GBT_Item_Name{Name="TYPE C", Id=3}
            };


            // Variant with a second DP-type source at Id 4, listed before Id 3.
            List<GBT_Item_Name> list_0A_GB = new List<GBT_Item_Name>()
            {
            new GBT_Item_Name{Name="HDMI1", Id=0}
            , new GBT_Item_Name{Name="HDMI2", Id=1}
            , new GBT_Item_Name{Name="DP", Id=2}
            , new GBT_Item_Name{Name="DP 2", Id=4}
            , new GBT_Item_Name{Name="TYPE C", Id=3}
            };

            // Two-input variant. Here the DP entry takes Id 1, so Id 1 means a different source
            // than in the other lists.
            List<GBT_Item_Name> list_0B_GB = new List<GBT_Item_Name>()
            {
            new GBT_Item_Name{Name="HDMI1", Id=0}
            , new GBT_Item_Name{Name="DP", Id=1}

            };

            // list_2A is a second reference to the same list object as list_0A, not a copy. The
            // list_2A.Clear() calls below also empty list_0A. That is harmless only because
            // list_rt has already been serialized by then.
            List<GBT_Item_Name> list_2A = list_0A;

            // Holds the input list chosen for the KVM key item. The chain below picks the first
            // matching rule, and the KVM flag test comes before any model test.
            List<GBT_Item_Name> list_rt;

            // Order matters. A device with KVM_Support_Flag == 0 gets the three-input list even if
            // its model string would match a later branch. Any model not named falls through to
            // list_0A.
            if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].KVM_Support_Flag == 0)
                list_rt = list_0A_FO32;
            else if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "G34WQC2")
                list_rt = list_0A_GB;
            else if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FO32U2P" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FO27Q5P")
                list_rt = list_0A_MINI;
            else if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "GS24F14")
                list_rt = list_0B_GB;
            else
                list_rt = list_0A;

            // The value comes from the CtrlKeyReg register of the Monitor_Index device. The list
            // comes from the active device, so the two can describe different devices if the
            // indices differ.
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.KVM_WKEY, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.CtrlKeyReg].current, ItemDateOrTemplate = JsonFunc.Serialize(list_rt), ItemEnabled = event_sw.init_en });

            //-------- check KVM
            if (DdcInterface.MonitorDev[Monitor_Index].Soc_model == "AD27QD" || DdcInterface.MonitorDev[Monitor_Index].Soc_model == "KD25F")
            {
                // Rebuilds list_2A in place (which also rewrites list_0A through the shared
                // reference) as a three-way choice with Ids 0 to 2.
                list_2A.Clear();
                list_2A.Add(new GBT_Item_Name { Name = "HDMI/DP", Id = 0 });
                list_2A.Add(new GBT_Item_Name { Name = "USB Codec", Id = 1 });
                list_2A.Add(new GBT_Item_Name { Name = "Auto Detect", Id = 2 });

                // The default of 2 is always overwritten by the next line, so the effective value
                // is the register reading clamped below.
                int val_tmp = 2;
                val_tmp = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.KVM_BOOT_PORT].current;
                // Clamps readings above the last list Id so the value always names an entry. For
                // example, 5 becomes 2, while 0, 1 and 2 pass through unchanged. Negative readings
                // are not clamped.
                if (val_tmp > 2)
                    val_tmp = 2;
                // Only the two model strings tested above get this item at all, so the item is
                // missing from the output for every other model.
                monitor_items.Add(new MonitorItem { ItemID = (int)EventID.KVM_BK, ItemValue = val_tmp, ItemDateOrTemplate = JsonFunc.Serialize(list_2A), ItemEnabled = event_sw.init_en });
            }

            //------- System Guide
            if (DdcInterface.MonitorDev[Monitor_Index].Soc_model == "M27Q")
            {
                // Both branches build the same three localized labels from LangArray[0..2] and
                // read UP_Side_Flag. They differ only in ItemEnabled, which is forced to 0 for the
                // model tested above and follows event_sw.init_en otherwise.
                list_2A.Clear();
                list_2A.Add(new GBT_Item_Name { Name = LangArray[0], Id = 0 });
                list_2A.Add(new GBT_Item_Name { Name = LangArray[1], Id = 1 });
                list_2A.Add(new GBT_Item_Name { Name = LangArray[2], Id = 2 });
                monitor_items.Add(new MonitorItem { ItemID = (int)EventID.SYS_GUIDE, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.UP_Side_Flag].current, ItemDateOrTemplate = JsonFunc.Serialize(list_2A), ItemEnabled = 0 });

            }
            else
            {
                // Same list and value as the branch above, but enabled according to
                // event_sw.init_en.
                list_2A.Clear();
                list_2A.Add(new GBT_Item_Name { Name = LangArray[0], Id = 0 });
                list_2A.Add(new GBT_Item_Name { Name = LangArray[1], Id = 1 });
                list_2A.Add(new GBT_Item_Name { Name = LangArray[2], Id = 2 });
                monitor_items.Add(new MonitorItem { ItemID = (int)EventID.SYS_GUIDE, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.UP_Side_Flag].current, ItemDateOrTemplate = JsonFunc.Serialize(list_2A), ItemEnabled = event_sw.init_en });

            }

            //-------- Quick Switch
            list_2A.Clear();
            // Builds one label per quick_sw entry, keeping each entry's own id as the Id. The list
            // can be empty if quick_sw has no entries, and then an empty JSON array is sent.
            for (int i = 0; i < DdcInterface.MonitorDev[Monitor_Index].quick_sw.Count; i++)
            {
                int alpha_tmp = DdcInterface.MonitorDev[Monitor_Index].quick_sw[i].alpha_id;
                int id_tmp = DdcInterface.MonitorDev[Monitor_Index].quick_sw[i].id;
                // An alpha_id of -1 means the entry carries its own literal text in alpha. Any
                // other value is used as an index into LangArray, so it must be a valid
                // localized-string index, or the lookup throws.
                if (alpha_tmp == -1)
                    list_2A.Add(new GBT_Item_Name { Name = DdcInterface.MonitorDev[Monitor_Index].quick_sw[i].alpha, Id = id_tmp });
                else
                    list_2A.Add(new GBT_Item_Name { Name = LangArray[alpha_tmp], Id = id_tmp });
            }
            // The value for this choice list is read from the ReStart_CNT_REG register.
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.QUICK_SW, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.ReStart_CNT_REG].current, ItemDateOrTemplate = JsonFunc.Serialize(list_2A), ItemEnabled = event_sw.init_en });
            //-------- 

            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.USBC_SPEED_CTRL, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.TYPEC_Port_status].current, ItemEnabled = event_sw.init_en });

            // This item and the next have no ItemDateOrTemplate. They carry only a raw register
            // value and an enabled flag.
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.USBC_PD_CTRL, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.USBC_PD_STATU].current, ItemEnabled = event_sw.init_en });
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.USBA_QCHG_CTRL, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.USBA_Down_Ck].current, ItemEnabled = event_sw.init_en });

            // Linear search for a FunctionExtras entry whose model equals the active device's
            // model and whose FunctionCode has bit 2048 set. After the loop, ai is the match's
            // index, or FunctionExtras.Length if there is none.
            list_2A.Clear();
            int ai = 0;
            for (ai = 0; ai < FunctionExtras.Length; ai++)
            {
                if ((FunctionExtras[ai].FunctionCode & 2048UL) == 2048UL && DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == FunctionExtras[ai].model)
                    break;
            }
            // Only the label of entry Id 0 depends on the search. "10%" is used when the bit is
            // found for this model, and "0%" otherwise.
            if (ai >= FunctionExtras.Length)
                list_2A.Add(new GBT_Item_Name { Name = "0%", Id = 0 });
            else
                list_2A.Add(new GBT_Item_Name { Name = "10%", Id = 0 });
            // Adds Ids 1 to 4 as multiples of 20: i = 1 gives "20%" and i = 4 gives "80%". With no
            // match, the full list reads 0%, 20%, 40%, 60%, 80%.
            for (int i = 1; i < 5; i++)
                list_2A.Add(new GBT_Item_Name { Name = (20 * i) + "%", Id = i });
            // The value comes from ECO_mode_number_level, which is expected to match one of Ids 0
            // to 4.
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.LOW_BLUE_MODE, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.ECO_mode_number_level].current, ItemDateOrTemplate = JsonFunc.Serialize(list_2A), ItemEnabled = event_sw.init_en });

            // Six timeout labels with Ids 0 to 5, computed as 5 × (1 + i) seconds: Id 0 is "5
            // Sec." and Id 5 is "30 Sec.". A register value of 2 therefore selects "15 Sec.".
            list_2A.Clear();
            for (int i = 0; i < 6; i++)
                list_2A.Add(new GBT_Item_Name { Name = (5 * (1 + i)) + " Sec.", Id = i });
            // Reads OSD_Over_Time_2 as the index into the six delay labels.
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.I2_OSD_CLOSE_DELAY, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.OSD_Over_Time_2].current, ItemDateOrTemplate = JsonFunc.Serialize(list_2A), ItemEnabled = event_sw.init_en });

            // Same search pattern as above, but for bit 2 of FunctionCode. A match for the active
            // model disables the next item, and no match leaves it following event_sw.init_en.
            for (ai = 0; ai < FunctionExtras.Length; ai++)
            {
                if ((FunctionExtras[ai].FunctionCode & 2UL) == 2UL && DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == FunctionExtras[ai].model)
                    break;
            }
            // Both branches serialize list_2A, which at this point still holds the six delay
            // labels built above, because it has not been cleared since.
            if (ai >= FunctionExtras.Length)
            {
                // No capability match: enabled per event_sw.init_en.
                monitor_items.Add(new MonitorItem { ItemID = (int)EventID.HighLight_Rate, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.AOC_QUE_Key].current, ItemDateOrTemplate = JsonFunc.Serialize(list_2A), ItemEnabled = event_sw.init_en });

            }
            else
            {
                // Capability bit present for this model: the same item is sent with ItemEnabled
                // forced to 0.
                monitor_items.Add(new MonitorItem { ItemID = (int)EventID.HighLight_Rate, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.AOC_QUE_Key].current, ItemDateOrTemplate = JsonFunc.Serialize(list_2A), ItemEnabled = 0 });
            }

            //--------Volume + DDCCI
            list_2A.Clear();

            // The volume/DDC-CI item has its own input-list variants. They mirror the KVM ones but
            // differ in detail, such as the variant with Id 5 having no Id 3 entry.
            List<GBT_Item_Name> list_1A = new List<GBT_Item_Name>()
            {
            new GBT_Item_Name{Name="HDMI1", Id=0}
            , new GBT_Item_Name{Name="HDMI2", Id=1}
            , new GBT_Item_Name{Name="DP", Id=2}
            , new GBT_Item_Name{Name="TYPE C", Id=3}
            };

            List<GBT_Item_Name> list_1A_3 = new List<GBT_Item_Name>()
            {
            new GBT_Item_Name{Name="HDMI1", Id=0}
            , new GBT_Item_Name{Name="HDMI2", Id=1}
            , new GBT_Item_Name{Name="DP", Id=2}
            };

            List<GBT_Item_Name> list_1A_MINI = new List<GBT_Item_Name>()
            {
            new GBT_Item_Name{Name="HDMI1", Id=0}
            , new GBT_Item_Name{Name="HDMI2", Id=1}
            , new GBT_Item_Name{Name="DP", Id=2}
            , new GBT_Item_Name{Name="Mini DP", Id=5}
            };

            // Variant with the Id 4 source appended after DP and no Id 3 entry.
            List<GBT_Item_Name> list_1A_DP2 = new List<GBT_Item_Name>()
            {
            new GBT_Item_Name{Name="HDMI1", Id=0}
            , new GBT_Item_Name{Name="HDMI2", Id=1}
            , new GBT_Item_Name{Name="DP", Id=2}
            , new GBT_Item_Name{Name="DP 2", Id=4}
            };

            List<GBT_Item_Name> list_1B = new List<GBT_Item_Name>()
            {
            new GBT_Item_Name{Name="HDMI1", Id=0}
            , new GBT_Item_Name{Name="DP", Id=1}

            };

            // The empty list created here is always replaced by one of the branches below.
            List<GBT_Item_Name> list_Ex = new List<GBT_Item_Name>();
            // Same selection order as for the KVM key: the KVM flag first, then model strings,
            // then list_1A as the fallback. Only one model string maps to the Id 5 variant here,
            // where the KVM key check accepted two.
            if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].KVM_Support_Flag == 0)
                list_Ex = list_1A_3;
            else if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "G34WQC2")
                list_Ex = list_1A_DP2;
            else if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FO32U2P")
                list_Ex = list_1A_MINI;
            else if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "GS24F14")
                list_Ex = list_1B;
            else
                list_Ex = list_1A;
            // list_2A now aliases the chosen list_1A* list. The Clear() in the noise-cancelling
            // block below empties that list after it has been serialized.
            list_2A = list_Ex;

            // For the model strings listed here, the item is still sent with the current
            // DDC_CI_STATUS value but ItemEnabled is forced to 0.
            if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "G27F 2" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "G27F 2_1" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "G24F 2" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "G24F 2_1" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "M27F")
            {
                monitor_items.Add(new MonitorItem { ItemID = (int)EventID.APP_VOLUMN, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.DDC_CI_STATUS].current, ItemDateOrTemplate = JsonFunc.Serialize(list_2A), ItemEnabled = 0 });
            }
            else
            {
                monitor_items.Add(new MonitorItem { ItemID = (int)EventID.APP_VOLUMN, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.DDC_CI_STATUS].current, ItemDateOrTemplate = JsonFunc.Serialize(list_2A), ItemEnabled = event_sw.init_en });

            }

            //------- Noise cancelling
            if (DdcInterface.MonitorDev[Monitor_Index].PRISATRO_GBT_flag == 0)
            {
                // With PRISATRO_GBT_flag == 0, noise-cancel on/off is enabled only for this fixed
                // set of model strings. The same set is tested twice more below to add the level
                // and mic items, so editing the set means changing all three conditions alike.
                if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI27Q" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "AD27QD" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI27Q-P" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI27Q-X" ||
                    DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "CV27F" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "CVI27Q" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI25F" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "KD25" ||
                    DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI32Q" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI32Q X" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI32U")
                    monitor_items.Add(new MonitorItem { ItemID = (int)EventID.ACTIVE_NC, ItemValue = DdcInterface.MonitorDev[Monitor_Index].ANC_ON_OFF, ItemEnabled = event_sw.init_en });
                else
                    monitor_items.Add(new MonitorItem { ItemID = (int)EventID.ACTIVE_NC, ItemValue = DdcInterface.MonitorDev[Monitor_Index].ANC_ON_OFF, ItemEnabled = 0 });

                // The level item exists only for the listed models. For others, the output has no
                // ACTIVE_NC_LEVEL entry at all, rather than a disabled one.
                if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI27Q" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "AD27QD" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI27Q-P" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI27Q-X" ||
                    DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "CV27F" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "CVI27Q" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI25F" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "KD25" ||
                    DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI32Q" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI32Q X" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI32U")
                {
                    // Five localized levels from LangArray[19..23] with Ids 0 to 4, and
                    // ANC_NC_LEVEL as the current value.
                    list_2A.Clear();
                    list_2A.Add(new GBT_Item_Name { Name = LangArray[19], Id = 0 });
                    list_2A.Add(new GBT_Item_Name { Name = LangArray[20], Id = 1 });
                    list_2A.Add(new GBT_Item_Name { Name = LangArray[21], Id = 2 });
                    list_2A.Add(new GBT_Item_Name { Name = LangArray[22], Id = 3 });
                    list_2A.Add(new GBT_Item_Name { Name = LangArray[23], Id = 4 });
                    monitor_items.Add(new MonitorItem { ItemID = (int)EventID.ACTIVE_NC_LEVEL, ItemValue = DdcInterface.MonitorDev[Monitor_Index].ANC_NC_LEVEL, ItemDateOrTemplate = JsonFunc.Serialize(list_2A), ItemEnabled = event_sw.init_en });
                }
                // The mic position item is added for the same model set, with a plain value and no
                // option list.
                if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI27Q" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "AD27QD" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI27Q-P" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI27Q-X" ||
                    DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "CV27F" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "CVI27Q" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI25F" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "KD25" ||
                    DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI32Q" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI32Q X" || DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FI32U")
                    monitor_items.Add(new MonitorItem { ItemID = (int)EventID.MIC_POSITION, ItemValue = DdcInterface.MonitorDev[Monitor_Index].ANC_MIC_Position, ItemEnabled = event_sw.init_en });
            }
            else
            {
                // With PRISATRO_GBT_flag not 0, only the on/off item is sent, always disabled, and
                // the level and mic items are omitted.
                monitor_items.Add(new MonitorItem { ItemID = (int)EventID.ACTIVE_NC, ItemValue = DdcInterface.MonitorDev[Monitor_Index].ANC_ON_OFF, ItemEnabled = 0 });
            }
            //--------
            //Main Version
            string _model_name = DdcInterface.MonitorDev[Monitor_Index].Soc_model;
            // Cuts the model string at its first underscore to give the display name. For example,
            // "X_1" becomes "X", and a name with no underscore is kept whole.
            int _isplit = _model_name.IndexOf("_");
            int _sub_id = 0;
            if (_isplit != -1)
                _model_name = _model_name.Substring(0, _isplit);

            // int.Parse throws a FormatException if fw_version is not a plain integer string, or
            // an OverflowException if it is too large, which ends GetAllData with no output.
            int _AOC6 = int.Parse(DdcInterface.MonitorDev[Monitor_Index].fw_version);

            // The firmware item carries the trimmed model name. Its ItemValue is _sub_id, which
            // stays 0 on every path here.
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.FW_VERSION, ItemName = _model_name, ItemValue = _sub_id, ItemEnabled = event_sw.init_en });

            // KVM_SUPPORT is added only when the flag equals exactly 1, so any other value leaves
            // the item out.
            if (DdcInterface.MonitorDev[Monitor_Index].KVM_Support_Flag == 1)
            {
                monitor_items.Add(new MonitorItem { ItemID = (int)EventID.KVM_SUPPORT, ItemEnabled = event_sw.init_en, ItemValue = DdcInterface.MonitorDev[Monitor_Index].KVM_Support_Flag });
            }

            //---------2F AutoActiveOpenKVM
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.KVM_AutoActiveOpenKVM, ItemEnabled = DdcInterface.MonitorDev[Monitor_Index].KVM_Enable_Flag, ItemValue = (int)DdcInterface.MonitorDev[Monitor_Index].KVM_BC });

            //--------E7 PIP
            list_2A.Clear();

            // Default PBP source list. Its labels contain a space ("HDMI 1") unlike the other
            // lists, while the Ids are the same 0 to 3.
            list_2A.Add(new GBT_Item_Name { Name = "HDMI 1", Id = 0 });
            list_2A.Add(new GBT_Item_Name { Name = "HDMI 2", Id = 1 });
            list_2A.Add(new GBT_Item_Name { Name = "DP", Id = 2 });
            list_2A.Add(new GBT_Item_Name { Name = "TYPE C", Id = 3 });

            // Five-entry PBP variants. One adds the Id 5 source after TYPE C, and the other adds
            // the Id 4 source.
            List<GBT_Item_Name> list_E7_MINI = new List<GBT_Item_Name>()
            {
            new GBT_Item_Name{Name="HDMI1", Id=0}
            , new GBT_Item_Name{Name="HDMI2", Id=1}
            , new GBT_Item_Name{Name="DP", Id=2}
            , new GBT_Item_Name{Name="TYPE C", Id=3}
            , new GBT_Item_Name{Name="Mini DP", Id=5}
            };

            List<GBT_Item_Name> list_E7 = new List<GBT_Item_Name>()
            {
            new GBT_Item_Name{Name="HDMI1", Id=0}
            , new GBT_Item_Name{Name="HDMI2", Id=1}
            , new GBT_Item_Name{Name="DP", Id=2}
            , new GBT_Item_Name{Name="TYPE C", Id=3}
            , new GBT_Item_Name{Name="DP 2", Id=4}
            };

            // The list is chosen by the active device's model, with any model not named getting
            // the four-entry default. The value comes from KVMB_Input on the Monitor_Index device.
            if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FO32U2P")
                monitor_items.Add(new MonitorItem { ItemID = (int)EventID.PBP_INPUT, ItemEnabled = event_sw.init_en, ItemValue = (int)DdcInterface.MonitorDev[Monitor_Index].KVMB_Input, ItemDateOrTemplate = JsonFunc.Serialize(list_E7_MINI) });
            else if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "G34WQC2")
                monitor_items.Add(new MonitorItem { ItemID = (int)EventID.PBP_INPUT, ItemEnabled = event_sw.init_en, ItemValue = (int)DdcInterface.MonitorDev[Monitor_Index].KVMB_Input, ItemDateOrTemplate = JsonFunc.Serialize(list_E7) });
            else
                monitor_items.Add(new MonitorItem { ItemID = (int)EventID.PBP_INPUT, ItemEnabled = event_sw.init_en, ItemValue = (int)DdcInterface.MonitorDev[Monitor_Index].KVMB_Input, ItemDateOrTemplate = JsonFunc.Serialize(list_2A) });

            //--------PBP partner input
            list_2A.Clear();

            // Rebuilds the same four default labels, because list_2A is cleared before each use.
            list_2A.Add(new GBT_Item_Name { Name = "HDMI 1", Id = 0 });
            list_2A.Add(new GBT_Item_Name { Name = "HDMI 2", Id = 1 });
            list_2A.Add(new GBT_Item_Name { Name = "DP", Id = 2 });
            list_2A.Add(new GBT_Item_Name { Name = "TYPE C", Id = 3 });

            // The partner-input item uses the Id 5 variant for one model only. The Id 4 variant is
            // not offered here, so that model gets the default four entries.
            if (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == "FO32U2P")
                monitor_items.Add(new MonitorItem { ItemID = (int)EventID.PBP_PARTNER_INPUT, ItemEnabled = event_sw.init_en, ItemValue = (int)DdcInterface.MonitorDev[Monitor_Index].KVMC_Input, ItemDateOrTemplate = JsonFunc.Serialize(list_E7_MINI) });
            else
                monitor_items.Add(new MonitorItem { ItemID = (int)EventID.PBP_PARTNER_INPUT, ItemEnabled = event_sw.init_en, ItemValue = (int)DdcInterface.MonitorDev[Monitor_Index].KVMC_Input, ItemDateOrTemplate = JsonFunc.Serialize(list_2A) });
            
            //---------Dashboard

            if (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[22].current == 1)
                dash_on_off = 1;
            else
                dash_on_off = 0;

            // Register 22 is read twice: first to set the shared field dash_on_off to exactly 0 or
            // 1 (any value other than 1 gives 0), and then here, unchanged, as the item value.
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.Dash_Board, ItemEnabled = event_sw.init_en, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[22].current });

            //-----------GalleryMode

            list_2A.Clear();

            // Two localized gallery-mode labels from LangArray[74] and LangArray[75]. The value
            // comes from register 23.
            list_2A.Add(new GBT_Item_Name { Name = LangArray[74], Id = 0 });
            list_2A.Add(new GBT_Item_Name { Name = LangArray[75], Id = 1 });

            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.Dash_GALLERY_MODE, ItemEnabled = event_sw.init_en, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[23].current, ItemDateOrTemplate = JsonFunc.Serialize(list_2A) });

            // Registers 46 to 54 map one-to-one, in order, to the dashboard items that follow, and
            // none of them carries an option list.
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.Dash_USB, ItemEnabled = event_sw.init_en, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[46].current });
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.Dash_Picture, ItemEnabled = event_sw.init_en, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[47].current });
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.Dash_Info, ItemEnabled = event_sw.init_en, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[48].current });
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.Dash_Action, ItemEnabled = event_sw.init_en, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[49].current });
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.Dash_PriInput, ItemEnabled = event_sw.init_en, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[50].current });
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.Dash_SecInput, ItemEnabled = event_sw.init_en, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[51].current });
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.Dash_Aspect, ItemEnabled = event_sw.init_en, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[52].current });
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.Dash_HdrState, ItemEnabled = event_sw.init_en, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[53].current });
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.Dash_Crosshair, ItemEnabled = event_sw.init_en, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[54].current });

            // The value for FN_OSD is the raw reading of register 24.
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.FN_OSD, ItemEnabled = event_sw.init_en, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[24].current });

            // Capability search for bit 4 of FunctionCode. A match for the active model forces the
            // item with numeric ItemID 40 to be disabled.
            for (ai = 0; ai < FunctionExtras.Length; ai++)
            {
                if ((FunctionExtras[ai].FunctionCode & 4UL) == 4UL && DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == FunctionExtras[ai].model)
                    break;
            }
            // ItemIDs 40 and 35 are raw numbers rather than EventID members, so renumbering
            // EventID does not affect them.
            if (ai >= FunctionExtras.Length)
                monitor_items.Add(new MonitorItem { ItemID = 40, ItemEnabled = event_sw.init_en, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[29].current });
            else
                monitor_items.Add(new MonitorItem { ItemID = 40, ItemEnabled = 0, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[29].current });

            // The value for ItemID 35 is read from register 25.
            monitor_items.Add(new MonitorItem { ItemID = 35, ItemEnabled = event_sw.init_en, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[25].current });

            list_2A.Clear();
            // Six localized labels, LangArray[68..73], with Ids 0 to 5, used as the E6
            // function-select choices.
            list_2A.Add(new GBT_Item_Name { Name = LangArray[68], Id = 0 });
            list_2A.Add(new GBT_Item_Name { Name = LangArray[69], Id = 1 });
            list_2A.Add(new GBT_Item_Name { Name = LangArray[70], Id = 2 });
            list_2A.Add(new GBT_Item_Name { Name = LangArray[71], Id = 3 });
            list_2A.Add(new GBT_Item_Name { Name = LangArray[72], Id = 4 });
            list_2A.Add(new GBT_Item_Name { Name = LangArray[73], Id = 5 });
            //


            int _val_e6_tmp = 0;
            // The low nibble of Q_Key_Flag is used only when the high byte is set.
            int _val_e6 = (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.Q_Key_Flag].current & 0x000F);

            // If bits 8 to 15 are zero, the raw register value is the choice Id. Otherwise the low
            // nibble is shifted by 3. For example, 0x0004 gives 4, while 0x0102 has high byte 1
            // and low nibble 2, giving 5. Bits above 15 are not looked at.
            if (((DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.Q_Key_Flag].current & 0xff00) >> 8) == 0)
                _val_e6_tmp = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.Q_Key_Flag].current;
            else
                _val_e6_tmp = (_val_e6 + 3);
            // The value is serialized together with the six labels built above.
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.E6_FUN_SELECT, ItemValue = _val_e6_tmp, ItemEnabled = event_sw.init_en, ItemDateOrTemplate = JsonFunc.Serialize(list_2A) });
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.I2_OSD_LOCK_KEY, ItemEnabled = event_sw.init_en, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[(int)DDC_Select.OSD_LocateX].current });

            #region 6-Axi-Color
            // Get_6_Axi appends its own items to monitor_items through the ref parameter, so their
            // position in the output falls between the E6/lock items and the preset block.
            Get_6_Axi(ref monitor_items);
            #endregion

            //
            list_2A.Clear();
            // Starts as the raw register 55 reading. The preset branches below may overwrite it
            // with 0 after resetting the monitor, and the final value is both reported and passed
            // to Change_Event_Switch.
            int _HDRValue = -1;
            _HDRValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[55].current;

            #region preset mode
            // Preset list for the picture-mode item. Entry Id 0 is always LangArray[24], and the
            // rest depend on PictureModeType. Combo1Select is set to 1 or 0 on a few entries, and
            // -1 everywhere else.
            List<HotKeyItem> list_0F = new List<HotKeyItem>();
            list_0F.Add(new HotKeyItem { Name = LangArray[24], Id = 0, Combo1Select = -1, Combo2Select = -1 });

            // Branches are tested in order, and one of them checks Soc_model instead of
            // PictureModeType. That model gets its list only if its PictureModeType did not match
            // one of the three type checks before it. If no branch matches, the list holds just
            // the Id 0 entry.
            if (DdcInterface.MonitorDev[Monitor_Index].PictureModeType == (int)picture_mode.Common_Mode || DdcInterface.MonitorDev[Monitor_Index].PictureModeType == (int)picture_mode.Common_DCR)
            {
                list_0F.Add(new HotKeyItem { Name = "Gaming", Id = 1, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[27], Id = 2, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[28], Id = 3, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[29], Id = 4, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[83], Id = 5, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[82], Id = 6, Combo1Select = -1, Combo2Select = -1 });
                // This list has Ids 0 to 6, so a reading of 7 or more names no entry. For example,
                // a value of 8 makes the code wait, write 0 to PicModeReg and report 0 in place of
                // 8.
                if (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[55].current > 6)
                {
                    // Waits 300 ms on the calling thread before the DDC write, so GetAllData
                    // blocks for at least that long whenever a reset happens.
                    Thread.Sleep(300);
                    DdcInterface.SetMonitorFunc((int)DDC_Select.PicModeReg, 0x0000);
                    _HDRValue = 0x0000;
                }
            }
            else if (DdcInterface.MonitorDev[Monitor_Index].PictureModeType == (int)picture_mode.FHD)
            {
                // Ten entries, Ids 0 to 9, for this type. Ids 7 and 8 carry Combo1Select values 1
                // and 0.
                list_0F.Add(new HotKeyItem { Name = LangArray[25], Id = 1, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[79], Id = 2, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[80], Id = 3, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[81], Id = 4, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[27], Id = 5, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[28], Id = 6, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[29], Id = 7, Combo1Select = 1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[88], Id = 8, Combo1Select = 0, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[82], Id = 9, Combo1Select = -1, Combo2Select = -1 });

            }
            else if (DdcInterface.MonitorDev[Monitor_Index].PictureModeType == (int)picture_mode.Arcade)
            {
                list_0F.Add(new HotKeyItem { Name = "Arcade", Id = 1, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[25], Id = 2, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[26], Id = 3, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[27], Id = 4, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[28], Id = 5, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[29], Id = 6, Combo1Select = 1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = "Vivid", Id = 7, Combo1Select = 0, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[31], Id = 8, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[32], Id = 9, Combo1Select = -1, Combo2Select = -1 });
            }
            else if (DdcInterface.MonitorDev[Monitor_Index].Soc_model == "FI25F")
            {
                // Ids run 0 to 9 here, so the reset test below uses > 9.
                list_0F.Add(new HotKeyItem { Name = "Seltevia", Id = 1, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[25], Id = 2, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[26], Id = 3, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[27], Id = 4, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[28], Id = 5, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[29], Id = 6, Combo1Select = 1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[30], Id = 7, Combo1Select = 0, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[31], Id = 8, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[32], Id = 9, Combo1Select = -1, Combo2Select = -1 });
                // A reading above the last Id (9) is reset to 0 on the monitor and in the reported
                // value, in the same way as the first branch.
                if (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[55].current > 9)
                {
                    Thread.Sleep(300);
                    DdcInterface.SetMonitorFunc((int)DDC_Select.PicModeReg, 0x0000);
                    _HDRValue = 0x0000;
                }
            }
            else if (DdcInterface.MonitorDev[Monitor_Index].PictureModeType == (int)picture_mode.FPS)
            {
                list_0F.Add(new HotKeyItem { Name = "Seltevia", Id = 1, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[25], Id = 2, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[26], Id = 3, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[27], Id = 4, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[28], Id = 5, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[29], Id = 6, Combo1Select = 1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[30], Id = 7, Combo1Select = 0, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[31], Id = 8, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[32], Id = 9, Combo1Select = -1, Combo2Select = -1 });
                if (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[55].current > 9)
                {
                    Thread.Sleep(300);
                    DdcInterface.SetMonitorFunc((int)DDC_Select.PicModeReg, 0x0000);
                    _HDRValue = 0x0000;
                }
            }
            else if (DdcInterface.MonitorDev[Monitor_Index].PictureModeType == (int)picture_mode.FPS_LD)
            {
                list_0F.Add(new HotKeyItem { Name = "Arcade", Id = 1, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[25], Id = 2, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[26], Id = 3, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[27], Id = 4, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[28], Id = 5, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[29], Id = 6, Combo1Select = 1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[30], Id = 7, Combo1Select = 0, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[31], Id = 8, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[32], Id = 9, Combo1Select = -1, Combo2Select = -1 });
                if (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[55].current > 9)
                {
                    Thread.Sleep(300);
                    DdcInterface.SetMonitorFunc((int)DDC_Select.PicModeReg, 0x0000);
                    _HDRValue = 0x0000;
                }
            }
            else if (DdcInterface.MonitorDev[Monitor_Index].PictureModeType == (int)picture_mode.FPS_LDHigh)
            {
                list_0F.Add(new HotKeyItem { Name = LangArray[25], Id = 1, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[26], Id = 2, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[27], Id = 3, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[28], Id = 4, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[29], Id = 5, Combo1Select = 1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[30], Id = 6, Combo1Select = 0, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[31], Id = 7, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[32], Id = 8, Combo1Select = -1, Combo2Select = -1 });
                // This list stops at Id 8, so the test is >= 9 rather than > 9. A value of 9 is
                // reset to 0 here, but in the branches above it would be kept.
                if (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[55].current >= 9)
                {
                    Thread.Sleep(300);
                    DdcInterface.SetMonitorFunc((int)DDC_Select.PicModeReg, 0x0000);
                    _HDRValue = 0x0000;
                }
            }
            else if (DdcInterface.MonitorDev[Monitor_Index].PictureModeType == 8)
            {
                // The type compared as the literal 8 gets the same ten entries as the FHD branch
                // and the Common_Mode_EX branch below.
                list_0F.Add(new HotKeyItem { Name = LangArray[25], Id = 1, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[79], Id = 2, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[80], Id = 3, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[81], Id = 4, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[27], Id = 5, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[28], Id = 6, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[29], Id = 7, Combo1Select = 1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[88], Id = 8, Combo1Select = 0, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[82], Id = 9, Combo1Select = -1, Combo2Select = -1 });
            }
            else if (DdcInterface.MonitorDev[Monitor_Index].PictureModeType == (int)picture_mode.Common_Mode_EX)
            {
                list_0F.Add(new HotKeyItem { Name = LangArray[25], Id = 1, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[79], Id = 2, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[80], Id = 3, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[81], Id = 4, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[27], Id = 5, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[28], Id = 6, Combo1Select = -1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[29], Id = 7, Combo1Select = 1, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[88], Id = 8, Combo1Select = 0, Combo2Select = -1 });
                list_0F.Add(new HotKeyItem { Name = LangArray[82], Id = 9, Combo1Select = -1, Combo2Select = -1 });
            }
            #endregion preset mode
            //
            Picture_X.Clear();
            // Picture_X is cleared first so repeated calls do not pile up entries. Each entry is
            // rebuilt as a new HotKeyItem, so later changes to Picture_X objects leave the objects
            // serialized from list_0F untouched.
            for (int i = 0; i < list_0F.Count; i++)
            {
                HotKeyItem _list_2A = new HotKeyItem();
                _list_2A.Name = list_0F[i].Name;
                _list_2A.Combo1Select = list_0F[i].Combo1Select;
                _list_2A.Combo2Select = list_0F[i].Combo2Select;
                _list_2A.Id = list_0F[i].Id;
                Picture_X.Add(_list_2A);
            }

            // The value is _HDRValue, which is 0 if a reset happened above and the raw register 55
            // reading otherwise.
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.PicModeReg, ItemEnabled = event_sw.init_en, ItemValue = _HDRValue, ItemDateOrTemplate = JsonFunc.Serialize(list_0F) });
            // Reports the same final picture mode value to Change_Event_Switch, so it sees the
            // value after any reset.
            Change_Event_Switch((int)DDC_Select.PicModeReg, _HDRValue);

            //
            FillMonitorItems(ref monitor_items);

            //--------Rotation
            list_2A.Clear();
            // Two fixed orientation labels with Ids 0 and 1.
            list_2A.Add(new GBT_Item_Name { Name = "Landscape", Id = 0 });
            list_2A.Add(new GBT_Item_Name { Name = "Portrait", Id = 1 });
            // Only the model string tested here reports register 74. Every other model reports the
            // fixed value 99, which matches neither Id, with the same two-entry list.
            if (DdcInterface.MonitorDev[Monitor_Index].Soc_model == "M28U")
                monitor_items.Add(new MonitorItem { ItemID = 132, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[74].current, ItemDateOrTemplate = JsonFunc.Serialize(list_2A), ItemEnabled = event_sw.init_en });
            else
                monitor_items.Add(new MonitorItem { ItemID = 132, ItemValue = 99, ItemDateOrTemplate = JsonFunc.Serialize(list_2A), ItemEnabled = event_sw.init_en });

            //--------MONITOR OSD HOT-KEY
            list_2A.Clear();
            // Builds one label per monitor_hotkey entry, with Id equal to the entry's position i
            // rather than its own id.
            for (int i = 0; i < DdcInterface.MonitorDev[Monitor_Index].monitor_hotkey.Count; i++)
            {
                int _is_found = 0;
                
                // Compares the title with each English entry and uses the LangArray string at the
                // same index. The loop does not break, so if a title appears twice in English, two
                // labels with the same Id are added.
                for (int j = 0; j < English.Length; j++)
                {
                    if (DdcInterface.MonitorDev[Monitor_Index].monitor_hotkey[i].title == English[j])
                    {
                        list_2A.Add(new GBT_Item_Name { Name = LangArray[j], Id = i });
                        _is_found = 1;
                    }
                }

                // Titles with no English match are shown as their raw text, so every hotkey gets
                // at least one label.
                if (_is_found == 0)
                    list_2A.Add(new GBT_Item_Name { Name = DdcInterface.MonitorDev[Monitor_Index].monitor_hotkey[i].title, Id = i });
            }


            
            // Unregisters every hotkey not marked selected (selected == 0) under its reg id before
            // the selected ones are registered below.
            for (int i = 0; i < DdcInterface.MonitorDev[Monitor_Index].monitor_hotkey.Count; i++)
            {
                if (DdcInterface.MonitorDev[Monitor_Index].monitor_hotkey[i].selected == 0)
                {
                    DdcInterface.UnregisterHotKey_SK(DdcInterface.Wnd_Handle, DdcInterface.MonitorDev[Monitor_Index].monitor_hotkey[i].reg);

                }
            }

            // The setting item's value is fixed at 0. The labels list every known hotkey, not only
            // the selected ones.
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.HOTKEY_SETTING, ItemValue = 0, ItemDateOrTemplate = JsonFunc.Serialize(list_2A), ItemEnabled = event_sw.init_en });
            List<HotKeyItem> _Type1 = new List<HotKeyItem>();
            
            string _Title = "";

            // For each hotkey with selected == 1, builds a HotKeyItem and registers the key.
            // Entries with any other selected value are neither registered here nor unregistered
            // above.
            for (int i = 0; i < DdcInterface.MonitorDev[Monitor_Index].monitor_hotkey.Count; i++)
            {

                if (DdcInterface.MonitorDev[Monitor_Index].monitor_hotkey[i].selected == 1)
                {
                    _Title = DdcInterface.MonitorDev[Monitor_Index].monitor_hotkey[i].title;

                    // Unlike the label loop above, this one stops at the first English match, so
                    // each selected hotkey gets exactly one name.
                    for (int j = 0; j < English.Length; j++)
                    {
                        if (DdcInterface.MonitorDev[Monitor_Index].monitor_hotkey[i].title == English[j])
                        {
                            _Title = LangArray[j];
                            break;
                        }
                    }

                    // The client item uses the hotkey's own id (not its list position) and the two
                    // combo ids that say which modifier and which key are chosen.
                    _Type1.Add(new HotKeyItem() { Id = DdcInterface.MonitorDev[Monitor_Index].monitor_hotkey[i].id, 
                                                  Name = _Title, 
                                                  Combo1Select = DdcInterface.MonitorDev[Monitor_Index].monitor_hotkey[i].ctrl_combo_id,
                                                  Combo2Select = DdcInterface.MonitorDev[Monitor_Index].monitor_hotkey[i].vk_key_combo_id});

                    // Registers the system hotkey on the stored window handle, using the reg id,
                    // the ctrl value cast to uint as the modifier, and vk_key as the key.
                    DdcInterface.RegisterHotKey_SK(DdcInterface.Wnd_Handle, DdcInterface.MonitorDev[Monitor_Index].monitor_hotkey[i].reg, (uint)DdcInterface.MonitorDev[Monitor_Index].monitor_hotkey[i].ctrl, (uint)DdcInterface.MonitorDev[Monitor_Index].monitor_hotkey[i].vk_key);
                }
            }


            // Serializes the selected hotkeys. The same _Type1 list is reused as the template of
            // DC_SWITCH below.
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.HOTKEY_AList, ItemValue = 0, ItemDateOrTemplate = JsonFunc.Serialize(_Type1), ItemEnabled = event_sw.init_en });
                 
            list_2A.Clear();
            // Lists every modifier choice from CTRL_ALL, keeping each one's own id, so
            // Combo1Select values index into this list by Id.
            for (int i = 0; i < DdcInterface.CTRL_ALL.Count; i++)
                list_2A.Add(new GBT_Item_Name { Name = DdcInterface.CTRL_ALL[i].alpha, Id = DdcInterface.CTRL_ALL[i].id });
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.HOTKEY_BList, ItemValue = 0, ItemDateOrTemplate = JsonFunc.Serialize(list_2A), ItemEnabled = event_sw.init_en });

            list_2A.Clear();
            // Lists every key choice from VK_ALL in the same way, for matching Combo2Select
            // values.
            for (int i = 0; i < DdcInterface.VK_ALL.Count; i++)
                list_2A.Add(new GBT_Item_Name { Name = DdcInterface.VK_ALL[i].alpha, Id = DdcInterface.VK_ALL[i].id });
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.HOTKEY_CList, ItemValue = 0, ItemDateOrTemplate = JsonFunc.Serialize(list_2A), ItemEnabled = event_sw.init_en });
            // The DC_SWITCH value comes from register 44, and its template is the selected-hotkey
            // list built above.
            monitor_items.Add(new MonitorItem { ItemID = (int)EventID.DC_SWITCH, ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[44].current, ItemDateOrTemplate = JsonFunc.Serialize(_Type1), ItemEnabled = event_sw.init_en });

            // Serializes every item appended above, including those from Get_6_Axi and
            // FillMonitorItems, in append order.
            return JsonFunc.Serialize(monitor_items);
        }
    }
}
