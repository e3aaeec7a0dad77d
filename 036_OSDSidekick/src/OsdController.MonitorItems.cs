/*
 * Turns the DDC readings cached for the monitor at Monitor_Index into a list of MonitorItem
 * entries, and keeps the event_sw flags that decide which of those entries are enabled.
 * FillMonitorItems appends entries in a fixed order. Each entry pairs a monitor_ddc current value
 * with a JSON template of GBT_Item_Name label/Id pairs and an ItemEnabled flag. The template and
 * flag are chosen by hard-coded model names and by searching FunctionExtras for an entry whose
 * FunctionCode bit and model match the monitor. Change_Event_Switch resets and then selectively
 * clears the event_sw flags for a picture mode type and value. FillMonitorItems reads those flags,
 * so the state left by the last Change_Event_Switch call shapes the ItemEnabled values of the next
 * fill.
 */
using System.Collections.Generic;
using GBT_Comm_Fun;
using Monitor_Comm_Lib;
using Newtonsoft.Json;

namespace OSDSidekick
{
    public partial class OsdController : IGBT_UWP_Capability_interface
    {
        /// <summary>
        /// Appends to allItem and never clears it, so entries already in the caller's list stay
        /// ahead of the new ones. It reads monitor_ddc slots 0 to 4, 8, 9, 11, 13 to 15, 19 and 20
        /// for every monitor. It reads slot 12 and slots 55 and 57 only when the matching
        /// capability is found, so the cached array must cover at least those indexes. It ends by
        /// handing the same list to Get_6_Axi.
        /// </summary>
        public void FillMonitorItems(ref List<MonitorItem> allItem)
        {
            // One scratch list is reused for every template. Each group clears it before adding
            // labels, so labels from the previous item do not carry into the next serialized
            // template.
            List<GBT_Item_Name> Obj = new List<GBT_Item_Name>();

            Obj.Clear();
            // A two-entry Low/High pair gives the bounds of a numeric item, here Ids 0 and 100.
            Obj.Add(new GBT_Item_Name { Name = "Low", Id = 0 });
            Obj.Add(new GBT_Item_Name { Name = "High", Id = 100 });
            JsonFunc.Serialize(Obj);
            // Item 0xa0 carries monitor_ddc slot 0 and is enabled only while Standard_Brightness
            // is set.
            var item4 = new MonitorItem
            {
                ItemID = 0xa0,
                ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[0].current,
                ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                ItemEnabled = event_sw.Standard_Brightness,
            };
            allItem.Add(item4);

            // The 0..100 template is rebuilt because the 0xa1 item below uses the same bounds
            // whichever branch builds it.
            Obj.Clear();
            Obj.Add(new GBT_Item_Name { Name = "Low", Id = 0 });
            Obj.Add(new GBT_Item_Name { Name = "High", Id = 100 });

            MonitorItem item5,item6, item7,item8,item9;
            // FI27Q-X skips the capability search and always gates 0xa1 on Standard_Contrast.
            if (DdcInterface.MonitorDev[Monitor_Index].Soc_model == "FI27Q-X")
            {
                item6 = new MonitorItem
                {
                    ItemID = 0xa1,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[1].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                    ItemEnabled = event_sw.Standard_Contrast,
                };
                allItem.Add(item6);
            }
            else
            {
                int i;
                // Linear search for the first FunctionExtras entry with bit 0x01 whose model
                // equals the model of the device at Monitor_act_Index, not Monitor_Index. When
                // nothing matches, i ends equal to FunctionExtras.Length.
                for (i = 0; i < FunctionExtras.Length; i++)
                {
                    if (((FunctionExtras[i].FunctionCode & 0x01) == 0x01) && (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == FunctionExtras[i].model))
                    {
                        break;
                    }
                }
                // Example: with three entries and no match, i stops at 3. That is not less than
                // the length, so 0xa1 is gated on sRGB_Not rather than Standard_Contrast.
                if (i >= FunctionExtras.Length)
                {
                    item8 = new MonitorItem
                    {
                        ItemID = 0xa1,
                        ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[1].current,
                        ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                        ItemEnabled = event_sw.sRGB_Not,
                    };
                    allItem.Add(item8);
                }
                else
                {
                    item9 = new MonitorItem
                    {
                        ItemID = 0xa1,
                        ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[1].current,
                        ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                        ItemEnabled = event_sw.Standard_Contrast,
                    };
                    allItem.Add(item9);
                }
            }

            // Item 0xa2 uses a 0..10 range for monitor_ddc slot 2 and is gated on sRGB_Not.
            Obj.Clear();
            Obj.Add(new GBT_Item_Name { Name = "Low", Id = 0 });
            Obj.Add(new GBT_Item_Name { Name = "High", Id = 10 });
            item7 = new MonitorItem
            {
                ItemID = 0xa2,
                ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[2].current,
                ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                ItemEnabled = event_sw.sRGB_Not,
            };
            allItem.Add(item7);

            Obj.Clear();
            // CV27Q uses its own 0..3 range. Other models take their range from the capability
            // search below.
            if (DdcInterface.MonitorDev[Monitor_Index].Soc_model == "CV27Q")
            {
                Obj.Add(new GBT_Item_Name { Name = "Low", Id = 0 });
                Obj.Add(new GBT_Item_Name { Name = "High", Id = 3 });
            }
            else
            {
                int i;
                // Same bit-0x01 search as for 0xa1. Here its result picks the upper bound of item
                // 0x02 instead of the enable flag.
                for (i = 0; i < FunctionExtras.Length; i++)
                {
                    if (((FunctionExtras[i].FunctionCode & 0x01) == 0x01) && (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == FunctionExtras[i].model))
                    {
                        break;
                    }
                }
                // No matching capability gives a 0..20 range. A match gives 0..15.
                if (i >= FunctionExtras.Length)
                {
                    Obj.Add(new GBT_Item_Name { Name = "Low", Id = 0 });
                    Obj.Add(new GBT_Item_Name { Name = "High", Id = 20 });
                }
                else
                {
                    Obj.Add(new GBT_Item_Name { Name = "Low", Id = 0 });
                    Obj.Add(new GBT_Item_Name { Name = "High", Id = 15 });
                }
            }
            // Item 0x02 takes monitor_ddc slot 3 with whichever range the model checks above
            // produced.
            item5 = new MonitorItem
            {
                ItemID = 0x02,
                ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[3].current,
                ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                ItemEnabled = event_sw.sRGB_Not,
            };
            allItem.Add(item5);

            Obj.Clear();
            // Item 0x08 always uses 0..20 for slot 9 and is the only item gated on sRGB_ColorVib.
            Obj.Add(new GBT_Item_Name { Name = "Low", Id = 0 });
            Obj.Add(new GBT_Item_Name { Name = "High", Id = 20 });
            item5 = new MonitorItem
            {
                ItemID = 0x08,
                ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[9].current,
                ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                ItemEnabled = event_sw.sRGB_ColorVib,
            };
            allItem.Add(item5);

            int j;
            // Searches for capability bit 0x200 against the model at Monitor_act_Index. j stays at
            // the length when no entry matches.
            for (j = 0; j < FunctionExtras.Length; j++)
            {
                if (((FunctionExtras[j].FunctionCode & 0x200) == 0x200) && (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == FunctionExtras[j].model))
                {
                    break;
                }
            }
            MonitorItem item13, item14;
            // The sense is inverted compared with most items: without bit 0x200, item 0x0a is
            // enabled (0x01), and with it the item is disabled (0x00). Neither form carries a
            // template.
            if (j >= FunctionExtras.Length)
            {
                item13 = new MonitorItem
                {
                    ItemEnabled = 0x01,
                    ItemID = 0x0a,
                    ItemValue =DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[11].current,
                };
                allItem.Add(item13);
            }
            else
            {
                item14 = new MonitorItem
                {
                    ItemEnabled = 0x00,
                    ItemID = 0x0a,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[11].current,
                };
                allItem.Add(item14);
            }

            Obj.Clear();
            Obj.Add(new GBT_Item_Name { Name = "Low", Id = 0 });
            // FO48U gets a High Id of 0, which collapses the range to 0..0. Every other model gets
            // 0..10.
            if (DdcInterface.MonitorDev[Monitor_Index].Soc_model == "FO48U")
            {
                Obj.Add(new GBT_Item_Name { Name = "High", Id = 0 });
            }
            else
            {
                Obj.Add(new GBT_Item_Name { Name = "High", Id = 10 });
            }
            // Capability bit 0x08 decides whether item 0x0b is real. The template built above is
            // used in both branches.
            for (j = 0; j < FunctionExtras.Length; j++)
            {
                if (((FunctionExtras[j].FunctionCode & 0x08) == 0x08) && (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == FunctionExtras[j].model))
                {
                    break;
                }
            }
            // Found: the item reports monitor_ddc slot 12 and follows sRGB_Not. Not found: value 0
            // and disabled, and slot 12 is never read.
            if (j < FunctionExtras.Length)
            {
                item13 = new MonitorItem
                {
                    ItemID = 0x0b,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[12].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                    ItemEnabled = event_sw.sRGB_Not,
                };
                allItem.Add(item13);
            }
            else
            {
                item14 = new MonitorItem
                {
                    ItemID = 0x0b,
                    ItemValue = 0x00,
                    ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                    ItemEnabled = 0x00,
                };
                allItem.Add(item14);
            }

            Obj.Clear();
            // Item 0x0d uses a 0..4 range for monitor_ddc slot 14.
            Obj.Add(new GBT_Item_Name { Name = "Low", Id = 0 });
            Obj.Add(new GBT_Item_Name { Name = "High", Id = 4 });
            item5 = new MonitorItem
            {
                ItemID = 0x0d,
                ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[14].current,
                ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                ItemEnabled = event_sw.sRGB_Not,
            };
            allItem.Add(item5);

            Obj.Clear();
            // "OFF" with Id 0 always leads the list, so with no matching capability the template
            // holds only that one entry.
            Obj.Add(new GBT_Item_Name { Name = "OFF", Id = 0 });
            // This loop has no break, so every matching bit-0x10 entry appends its own five labels
            // after OFF.
            for (j = 0; j < FunctionExtras.Length; j++)
            {
                if (((FunctionExtras[j].FunctionCode & 0x10) == 0x10) && (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == FunctionExtras[j].model))
                {
                    // The low nibble of ExtraFlags picks the label set. Example: ExtraFlags 0x0312
                    // masks to 0x2, giving labels "1" to "5" with Ids 1 to 5. Any nibble other
                    // than 1 or 2 falls to the numeric 1.8 to 2.6 labels.
                    switch (FunctionExtras[j].ExtraFlags & 0x0f)
                    {
                        case 0x1:
                            Obj.Add(new GBT_Item_Name { Name = "Gamma 1", Id = 1 });
                            Obj.Add(new GBT_Item_Name { Name = "Gamma 2", Id = 2 });
                            Obj.Add(new GBT_Item_Name { Name = "Gamma 3", Id = 3 });
                            Obj.Add(new GBT_Item_Name { Name = "Gamma 4", Id = 4 });
                            Obj.Add(new GBT_Item_Name { Name = "Gamma 5", Id = 5 });
                            break;
                        case 0x2:
                            Obj.Add(new GBT_Item_Name { Name = "1", Id = 1 });
                            Obj.Add(new GBT_Item_Name { Name = "2", Id = 2 });
                            Obj.Add(new GBT_Item_Name { Name = "3", Id = 3 });
                            Obj.Add(new GBT_Item_Name { Name = "4", Id = 4 });
                            Obj.Add(new GBT_Item_Name { Name = "5", Id = 5 });
                            break;
                        default:
                            Obj.Add(new GBT_Item_Name { Name = "1.8", Id = 1 });
                            Obj.Add(new GBT_Item_Name { Name = "2.0", Id = 2 });
                            Obj.Add(new GBT_Item_Name { Name = "2.2", Id = 3 });
                            Obj.Add(new GBT_Item_Name { Name = "2.4", Id = 4 });
                            Obj.Add(new GBT_Item_Name { Name = "2.6", Id = 5 });
                            break;
                    }
                }
            }
            // Item 0x07 carries monitor_ddc slot 8 with whatever label list the loop produced.
            item6 = new MonitorItem
            {
                ItemID = 0x07,
                ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[8].current,
                ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                ItemEnabled = event_sw.sRGB_Not,
            };
            allItem.Add(item6);

            Obj.Clear();
            // Finds the first bit-0x20 entry and builds item 0x09 from its ExtraFlags. The break
            // after the switch means j stays below the length only when an item was added here.
            for (j = 0; j < FunctionExtras.Length; j++)
            {
                if (((FunctionExtras[j].FunctionCode & 0x20) == 0x20) && (DdcInterface.MonitorDev[DdcInterface.Monitor_act_Index].Soc_model == FunctionExtras[j].model))
                {
                    // Bits 4 to 7 of ExtraFlags select the label layout. Example: ExtraFlags
                    // 0x0312 masks to 0x10, giving the two-entry layout.
                    switch (FunctionExtras[j].ExtraFlags & 0xf0)
                    {
                        // The 0x00 case and any value without its own case, such as 0x70, share
                        // the five-label layout with Ids 0 to 4.
                        case 0x00:
                        default:
                            Obj.Add(new GBT_Item_Name { Name = LangArray[33], Id = 0 });
                            Obj.Add(new GBT_Item_Name { Name = LangArray[34], Id = 1 });
                            Obj.Add(new GBT_Item_Name { Name = LangArray[35], Id = 2 });
                            Obj.Add(new GBT_Item_Name { Name = LangArray[36], Id = 3 });
                            Obj.Add(new GBT_Item_Name { Name = LangArray[37], Id = 4 });
                            int n = 0;
                            // Readings outside the label Ids are reported as 0. Example: slot 10
                            // reads 5, which exceeds 4, so ItemValue is 0. A reading of 2 passes
                            // through as 2.
                            if ((DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[10].current > 4) || (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[10].current < 0))
                            {
                                n = 0;
                            }
                            else
                            {
                                n = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[10].current;
                            }
                            item9 = new MonitorItem
                            {
                                ItemID = 0x09,
                                ItemValue = n,
                                ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                                ItemEnabled = event_sw.sRGB_Not,
                            };
                            allItem.Add(item9);
                            break;
                        case 0x10:
                            // Two labels, with LangArray[1] at Id 0 and LangArray[0] at Id 1. Only
                            // readings 0 and 1 pass; anything else becomes 0.
                            Obj.Add(new GBT_Item_Name { Name = LangArray[1], Id = 0 });
                            Obj.Add(new GBT_Item_Name { Name = LangArray[0], Id = 1 });
                            n = 0;
                            if ((DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[10].current >1) || (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[10].current < 0))
                            {
                                n = 0;
                            }
                            else
                            {
                                n = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[10].current;
                            }
                            item9 = new MonitorItem
                            {
                                ItemID = 0x09,
                                ItemValue = n,
                                ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                                ItemEnabled = event_sw.sRGB_Not,
                            };
                            allItem.Add(item9);
                            break;
                        case 0x20:
                            // Three labels with Ids 0 to 2, so a reading of 3 or above, or below
                            // 0, is sent as 0.
                            Obj.Add(new GBT_Item_Name { Name = LangArray[35], Id = 0 });
                            Obj.Add(new GBT_Item_Name { Name = LangArray[36], Id = 1 });
                            Obj.Add(new GBT_Item_Name { Name = LangArray[37], Id = 2 });
                            n = 0;
                            if ((DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[10].current > 2) || (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[10].current < 0))
                            {
                                n = 0;
                            }
                            else
                            {
                                n = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[10].current;
                            }
                            item9 = new MonitorItem
                            {
                                ItemID = 0x09,
                                ItemValue = n,
                                ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                                ItemEnabled = event_sw.sRGB_Not,
                            };
                            allItem.Add(item9);
                            break;
                        // "Auto" is listed first but carries Id 3. The accepted range widens to
                        // 0..3 to include it, so any other reading is reported as 0.
                        case 0x30:
                            Obj.Add(new GBT_Item_Name { Name = "Auto", Id = 3 });
                            Obj.Add(new GBT_Item_Name { Name = LangArray[35], Id = 0 });
                            Obj.Add(new GBT_Item_Name { Name = LangArray[36], Id = 1 });
                            Obj.Add(new GBT_Item_Name { Name = LangArray[37], Id = 2 });
                            n = 0;
                            if ((DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[10].current > 3) || (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[10].current < 0))
                            {
                                n = 0;
                            }
                            else
                            {
                                n = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[10].current;
                            }
                            item9 = new MonitorItem
                            {
                                ItemID = 0x09,
                                ItemValue = n,
                                ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                                ItemEnabled = event_sw.sRGB_Not,
                            };
                            allItem.Add(item9);
                            break;
                        case 0x40:
                            // Same shape as case 0x30, but the Id 3 entry takes its label from
                            // LangArray[34] instead of the fixed text "Auto". The 0..3 range check
                            // is the same.
                            Obj.Add(new GBT_Item_Name { Name = LangArray[34], Id = 3 });
                            Obj.Add(new GBT_Item_Name { Name = LangArray[35], Id = 0 });
                            Obj.Add(new GBT_Item_Name { Name = LangArray[36], Id = 1 });
                            Obj.Add(new GBT_Item_Name { Name = LangArray[37], Id = 2 });
                            n = 0;
                            if ((DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[10].current > 3) || (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[10].current < 0))
                            {
                                n = 0;
                            }
                            else
                            {
                                n = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[10].current;
                            }
                            item9 = new MonitorItem
                            {
                                ItemID = 0x09,
                                ItemValue = n,
                                ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                                ItemEnabled = event_sw.sRGB_Not,
                            };
                            allItem.Add(item9);
                            break;
                        case 0x50:
                            // The two-label template is still sent, but the item is forced to
                            // value 0 and disabled, and slot 10 is not read.
                            Obj.Add(new GBT_Item_Name { Name = LangArray[1], Id = 0 });
                            Obj.Add(new GBT_Item_Name { Name = LangArray[0], Id = 1 });
                            item9 = new MonitorItem
                            {
                                ItemID = 0x09,
                                ItemValue = 0x00,
                                ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                                ItemEnabled = 0x00,
                            };
                            allItem.Add(item9);
                            break;
                        case 0x60:
                            // The only layout that passes slot 10 through without a range check,
                            // so a reading such as 7 is sent as 7 against labels that only have
                            // Ids 0 and 1.
                            Obj.Add(new GBT_Item_Name { Name = LangArray[33], Id = 0 });
                            Obj.Add(new GBT_Item_Name { Name = LangArray[34], Id = 1 });
                            item9 = new MonitorItem
                            {
                                ItemID = 0x09,
                                ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[10].current,
                                ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                                ItemEnabled = event_sw.sRGB_Not,
                            };
                            allItem.Add(item9);
                            break;
                    }
                    // Leaves the search after the first matching entry so that only one 0x09 item
                    // is added.
                    break;
                }
            }
            // Reached only when no bit-0x20 entry matched. Obj is still empty from the clear
            // above, so this disabled item carries an empty list as its template.
            if (j >= FunctionExtras.Length)
            {
                item9 = new MonitorItem
                {
                    ItemID = 0x09,
                    ItemValue = 0x00,
                    ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                    ItemEnabled = 0x00,
                };
                allItem.Add(item9);
            }

            Obj.Clear();
            // Capability bit 0x40 search. Unlike the searches above, it compares against the model
            // at Monitor_Index.
            for (j = 0; j < FunctionExtras.Length; j++)
            {
                if (((FunctionExtras[j].FunctionCode & 0x40) == 0x40) && (DdcInterface.MonitorDev[Monitor_Index].Soc_model == FunctionExtras[j].model))
                {
                    break;
                }
            }
            if (j >= FunctionExtras.Length)
            {
                // Without the capability, three localized labels with Ids 0 to 2 describe item
                // 0x03.
                Obj.Add(new GBT_Item_Name { Name = LangArray[38], Id = 0 });
                Obj.Add(new GBT_Item_Name { Name = LangArray[39], Id = 1 });
                Obj.Add(new GBT_Item_Name { Name = LangArray[40], Id = 2 });
                int n = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[4].current;
                // Readings above 3 are reported as 1. Example: slot 4 reads 7, so ItemValue is 1.
                // A reading of 3 passes unchanged even though no label has Id 3.
                if (n > 3)
                {
                    n = 1;
                }
                item7 = new MonitorItem
                {
                    ItemID = 0x03,
                    ItemValue = n,
                    ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                    ItemEnabled = event_sw.sRGB_Not,
                };
                allItem.Add(item7);
            }
            else
            {
                // With the capability, four fixed labels, Cool to Warm, map to Ids 0 to 3.
                Obj.Add(new GBT_Item_Name { Name = "Cool", Id = 0 });
                Obj.Add(new GBT_Item_Name { Name = "Natural", Id = 1 });
                Obj.Add(new GBT_Item_Name { Name = "Normal", Id = 2 });
                Obj.Add(new GBT_Item_Name { Name = "Warm", Id = 3 });
                int n = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[4].current;
                // Here readings above 4 become 0 instead of 1. Example: 6 becomes 0, while 4
                // passes unchanged.
                if (n > 4)
                {
                    n = 0;
                }
                item7 = new MonitorItem
                {
                    ItemID = 0x03,
                    ItemValue = n,
                    ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                    ItemEnabled = event_sw.sRGB_Not,
                };
                allItem.Add(item7);
            }
            // Bit-0x80 entries can only raise sRGB_FreeSync to 1 and never clear it. The loop has
            // no break, so any matching entry can set it. The raised flag stays set after this
            // method returns until Change_Event_Switch resets the flags.
            for (j = 0; j < FunctionExtras.Length; j++)
            {
                if (((FunctionExtras[j].FunctionCode & 0x80) == 0x80) && (DdcInterface.MonitorDev[Monitor_Index].Soc_model == FunctionExtras[j].model))
                {
                    // Bits 8 to 11 of ExtraFlags choose which slot-55 reading forces the flag on.
                    // Example: ExtraFlags 0x0312 masks to 0x0300, so a reading of 5 sets it.
                    // Values with no case leave the flag alone.
                    switch (FunctionExtras[j].ExtraFlags & 0x0f00)
                    {
                        case 0x0100:
                            if (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[55].current == 6)
                            {
                                event_sw.sRGB_FreeSync = 0x01;
                            }
                            break;
                        case 0x0200:
                            if (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[55].current == 7)
                            {
                                event_sw.sRGB_FreeSync = 0x01;
                            }
                            break;
                        case 0x0300:
                            if (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[55].current == 5)
                            {
                                event_sw.sRGB_FreeSync = 0x01;
                            }
                            break;
                    }
                }
            }
            // Item 0x0c has no template. Its enable flag is whatever sRGB_FreeSync holds after the
            // loop above.
            MonitorItem item11 = new MonitorItem
            {
                ItemID = 0x0c,
                ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[13].current,
                ItemEnabled = event_sw.sRGB_FreeSync,
            };
            allItem.Add(item11);

            Obj.Clear();
            // The localized labels run in descending LangArray order, 18, 17, 16, against
            // ascending Ids 0 to 2.
            Obj.Add(new GBT_Item_Name { Name = LangArray[18], Id = 0 });
            Obj.Add(new GBT_Item_Name { Name = LangArray[17], Id = 1 });
            Obj.Add(new GBT_Item_Name { Name = LangArray[16], Id = 2 });
            // Item 0x14 follows init_en only when monitor_ddc slot 15 reads exactly 1. Any other
            // reading, including 0 or 2, disables it.
            if (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[15].current == 1)
            {
                item13 = new MonitorItem
                {
                    ItemID = 0x14,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[19].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                    ItemEnabled = event_sw.init_en,
                };
                allItem.Add(item13);
            }
            else
            {
                item13 = new MonitorItem
                {
                    ItemID = 0x14,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[19].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                    ItemEnabled = 0x00,
                };
                allItem.Add(item13);
            }

            Obj.Clear();
            // Item 0x15 uses four localized labels, Ids 0 to 3, for slot 20. It is gated by the
            // same slot-15 test as 0x14.
            Obj.Add(new GBT_Item_Name { Name = LangArray[12], Id = 0 });
            Obj.Add(new GBT_Item_Name { Name = LangArray[13], Id = 1 });
            Obj.Add(new GBT_Item_Name { Name = LangArray[14], Id = 2 });
            Obj.Add(new GBT_Item_Name { Name = LangArray[15], Id = 3 });
            if (DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[15].current == 1)
            {
                item13 = new MonitorItem
                {
                    ItemID = 0x15,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[20].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                    ItemEnabled = event_sw.init_en,
                };
                allItem.Add(item13);
            }
            else
            {
                item13 = new MonitorItem
                {
                    ItemID = 0x15,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[20].current,
                    ItemDateOrTemplate = JsonFunc.Serialize(Obj),
                    ItemEnabled = 0x00,
                };
                allItem.Add(item13);
            }

            // Capability bit 0x100, matched against the Monitor_Index model, decides whether item
            // 0x6e is exposed.
            for (j = 0; j < FunctionExtras.Length; j++)
            {
                if (((FunctionExtras[j].FunctionCode & 0x100) == 0x100) && (DdcInterface.MonitorDev[Monitor_Index].Soc_model == FunctionExtras[j].model))
                {
                    break;
                }
            }
            // Without the capability, 0x6e is added as value 0 and disabled rather than left out,
            // so the list always contains it. Slot 57 is read only in the other branch.
            if (j >= FunctionExtras.Length)
            {
                MonitorItem item15 = new MonitorItem
                {
                    ItemID = 0x6e,
                    ItemValue = 0x00,
                    ItemEnabled = 0x00,
                };
                allItem.Add(item15);
            }
            else
            {
                MonitorItem item15 = new MonitorItem
                {
                    ItemID = 0x6e,
                    ItemValue = DdcInterface.MonitorDev[Monitor_Index].monitor_ddc[57].current,
                    ItemEnabled = event_sw.sRGB_Not,
                };
                allItem.Add(item15);
            }

            // Get_6_Axi receives the same list last, so anything it does to the list comes after
            // every item added above.
            Get_6_Axi(ref allItem);
        }

        /// <summary>
        /// Recomputes the five event_sw flags that FillMonitorItems uses as ItemEnabled values. The
        /// rules depend on the monitor's PictureModeType and the given Value. Every call starts
        /// from all flags set, so the result depends only on the current arguments and monitor, not
        /// on earlier calls. init_en is never touched here.
        /// </summary>
        public void Change_Event_Switch(int vcp_id, int Value)
        {
            // Resets every flag to enabled first. The cases below only clear flags, apart from
            // setting a few back to 1, and any PictureModeType without a case, such as 4 or 9,
            // keeps everything enabled.
            event_sw.sRGB_Not = 0x01;
            event_sw.sRGB_FreeSync = 0x01;
            event_sw.sRGB_ColorVib = 0x01;
            event_sw.Standard_Brightness = 0x01;
            event_sw.Standard_Contrast = 0x01;
            // PictureModeType is cast to int so its numeric value selects the rule table.
            switch ((int)DdcInterface.MonitorDev[Monitor_Index].PictureModeType)
            {
                // Type 0: only Value 4 changes anything, clearing sRGB_Not and sRGB_ColorVib and
                // leaving brightness enabled.
                case 0x00:
                    if (Value == 4)
                    {
                        event_sw.sRGB_Not = 0x00;
                        event_sw.sRGB_ColorVib = 0x00;
                        event_sw.Standard_Brightness = 0x01;
                    }
                    break;
                // Type 1 follows the same rule as type 0, but for Value 5.
                case 0x01:
                    if (Value == 5)
                    {
                        event_sw.sRGB_Not = 0x00;
                        event_sw.sRGB_ColorVib = 0x00;
                        event_sw.Standard_Brightness = 0x01;
                    }
                    break;
                // Type 2: Value 7 clears sRGB_Not and sRGB_ColorVib. Value 9 clears both Standard
                // flags. Example: Value 9 leaves items 0xa0 and, on FI27Q-X, 0xa1 disabled on the
                // next fill.
                case 0x02:
                    switch (Value)
                    {
                        case 4:
                            event_sw.sRGB_Not = 0x01;
                            event_sw.sRGB_FreeSync = 0x01;
                            break;
                        case 7:
                            event_sw.sRGB_Not = 0x00;
                            event_sw.sRGB_ColorVib = 0x00;
                            event_sw.Standard_Brightness = 0x01;
                            break;
                        case 9:
                            event_sw.Standard_Brightness = 0x00;
                            event_sw.Standard_Contrast = 0x00;
                            break;
                    }
                    break;
                // Type 3 clears a single flag: brightness for Value 0, sRGB_Not for Value 6.
                case 0x03:
                    switch (Value)
                    {
                        case 0:
                            event_sw.Standard_Brightness = 0x00;
                            break;
                        case 6:
                            event_sw.sRGB_Not = 0x00;
                            break;
                    }
                    break;
                // Type 5 clears contrast only on FI27Q-X with Value 6. On that model item 0xa1 is
                // gated on Standard_Contrast.
                case 0x05:
                    if (Value == 6)
                    {
                        if (DdcInterface.MonitorDev[Monitor_Index].Soc_model == "FI27Q-X")
                        {
                            event_sw.Standard_Contrast = 0x00;
                        }
                    }
                    break;
                // Type 6: Value 0 clears brightness only on FV43U. Value 6 clears sRGB_Not and
                // sRGB_ColorVib for any model.
                case 0x06:
                    switch (Value)
                    {
                        case 0:
                            if (DdcInterface.MonitorDev[Monitor_Index].Soc_model == "FV43U")
                            {
                                event_sw.Standard_Brightness = 0x00;
                            }
                            break;
                        case 6:
                            event_sw.sRGB_Not = 0x00;
                            event_sw.sRGB_ColorVib = 0x00;
                            event_sw.Standard_Brightness = 0x01;
                            break;
                    }
                    break;
                // Type 7 matches type 1, using Value 5.
                case 0x07:
                    if (Value == 5)
                    {
                        event_sw.sRGB_Not = 0x00;
                        event_sw.sRGB_ColorVib = 0x00;
                        event_sw.Standard_Brightness = 0x01;
                    }
                    break;
                // Type 8 is type 2 without the Value 9 rule, so only Value 7 clears anything.
                case 0x08:
                    switch (Value)
                    {
                        case 4:
                            event_sw.sRGB_Not = 0x01;
                            event_sw.sRGB_FreeSync = 0x01;
                            break;
                        case 7:
                            event_sw.sRGB_Not = 0x00;
                            event_sw.sRGB_ColorVib = 0x00;
                            event_sw.Standard_Brightness = 0x01;
                            break;
                    }
                    break;
                // Type 0x0a extends the type 2 rules: Value 7 also clears Standard_Contrast, and
                // Value 9 clears both Standard flags.
                case 0x0a:
                    switch (Value)
                    {
                        case 4:
                            event_sw.sRGB_Not = 0x01;
                            event_sw.sRGB_FreeSync = 0x01;
                            break;
                        case 7:
                            event_sw.sRGB_Not = 0x00;
                            event_sw.sRGB_ColorVib = 0x00;
                            event_sw.Standard_Brightness = 0x01;
                            event_sw.Standard_Contrast = 0x00;
                            break;
                        case 9:
                            event_sw.Standard_Brightness = 0x00;
                            event_sw.Standard_Contrast = 0x00;
                            break;
                    }
                    break;
            }
        }
    }
}
