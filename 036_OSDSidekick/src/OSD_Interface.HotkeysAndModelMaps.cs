/*
 * Resolves a monitor's model into a hotkey list, a snapshot of its DDC/CI settings and several
 * per-model values, all through the shared hdmi_productid_model table. Hotkey2Monitor scans every
 * table row whose model equals Soc_model. It picks a HOTKEY_Type from the row's HotkeyIndex, and
 * for some indexes also from HDIM_USB, then fills the matching class-level hotkeylist field from
 * FillHOTKEYList and a HOTKEY*.xml file in the executable's folder, and returns that list.
 * PAGE_HOTKEY_FAIL takes the same path and also registers the selected hotkeys with Wnd_Handle.
 * FillDDCBase calls Hotkey2Monitor first, takes one AssignValues snapshot through DdcNative, and
 * rebuilds monitor_ddc from DDCBase entry by entry, matching on title. The small lookups at the
 * end return a field of the first matching row, or a fixed default when no row matches.
 */
using System;
using System.Collections.Generic;

namespace OSDSidekick
{
    public partial class OSD_Interface
    {

        /// <summary>
        /// Works like Hotkey2Monitor, but also registers every hotkey whose selected flag is 1 with
        /// Wnd_Handle. It runs once for each table row whose model matches Soc_model.
        /// </summary>
        public void PAGE_HOTKEY_FAIL(All_Monitor A_MonitorDev)//test
        {
            // Builds the running assembly's folder with its trailing backslash. For
            // C:\App\Tool.exe, LastIndexOf finds the last backslash and Substring(0, index + 1)
            // keeps "C:\App\", so a file name can be appended directly. With no backslash, index
            // is -1 and the prefix is empty, so the file names below become relative paths.
            string filepath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            int index = filepath.LastIndexOf('\\');
            filepath = filepath.Substring(0, index + 1);
            //-----
            for (int i = 0; i < hdmi_productid_model.Length; i++)
            {
                // The comparison is an ordinal, case-sensitive string match. The loop has no
                // break, so every matching row runs its case in turn. With several matching rows,
                // a list is loaded and its hotkeys are registered once per row, and the last row
                // decides HOTKEY_Type.
                if (hdmi_productid_model[i].model == A_MonitorDev.Soc_model)
                {
                    // HotkeyIndex 0, 1, 2, 3, 8 and 10 map to the type with the same number. Index
                    // 4 maps to 1 or 4, 5 maps to 5 or 6, 7 maps to 7 or 8, and 9 maps to 1 or 9,
                    // depending on whether HDIM_USB is 1 or 0. Type n reads HOTKEY_n.xml, except
                    // type 0, which reads HOTKEY.xml. An index with no case label, such as 6, does
                    // nothing.
                    switch (hdmi_productid_model[i].HotkeyIndex)
                    {
                        case 0: //sf G27Q/M27Q/FO27Q2
                            // HOTKEY_Type is set before FillHOTKEYList, so the device passed by
                            // ref already carries the new type. A_MonitorDev is a plain parameter
                            // of this method, so whether the caller sees this change depends on
                            // All_Monitor being a class or a struct.
                            A_MonitorDev.HOTKEY_Type = 0;
                            // The shared list field is replaced by FillHOTKEYList's result and
                            // then handed by ref to LoadHotKeyXML along with the full XML path.
                            // Every monitor that resolves to the same type uses this same field.
                            hotkeylist = FillHOTKEYList(ref A_MonitorDev);
                            LoadHotKeyXML(ref hotkeylist, filepath + "HOTKEY.xml");
                            for (var j = 0; j < hotkeylist.Count; j++)
                            {
                                // Only entries whose selected value is exactly 1 are registered.
                                // ctrl and vk_key are cast to uint for RegisterHotKey_SK, while
                                // reg is passed unchanged. An empty list registers nothing.
                                if (hotkeylist[j].selected == 1)
                                {
                                    RegisterHotKey_SK(Wnd_Handle, hotkeylist[j].reg, (uint)hotkeylist[j].ctrl, (uint)hotkeylist[j].vk_key);
                                }
                            }
                            break;
                        // Index 1 has no HDIM_USB check and always loads type 1 from HOTKEY_1.xml
                        // into hotkeylist1.
                        case 1:
                            A_MonitorDev.HOTKEY_Type = 1;
                            hotkeylist1 = FillHOTKEYList(ref A_MonitorDev);
                            LoadHotKeyXML(ref hotkeylist1, filepath + "HOTKEY_1.xml");
                            for (var j = 0; j < hotkeylist1.Count; j++)
                            {
                                if (hotkeylist1[j].selected == 1)
                                {
                                    RegisterHotKey_SK(Wnd_Handle, hotkeylist1[j].reg, (uint)hotkeylist1[j].ctrl, (uint)hotkeylist1[j].vk_key);
                                }
                            }
                            break;
                        case 4:
                            // When HDIM_USB is neither 1 nor 0, neither branch runs: no list is
                            // loaded, nothing is registered and HOTKEY_Type keeps its earlier
                            // value. Cases 5, 7 and 9 behave the same way.
                            if (A_MonitorDev.HDIM_USB == 1)//G27F 2_1; M27Q P; G24F 2_1
                            {
                                // Index 4 with HDIM_USB 1 reuses type 1, including hotkeylist1 and
                                // HOTKEY_1.xml, so it refills the same field that case 1 fills.
                                A_MonitorDev.HOTKEY_Type = 1;
                                hotkeylist1 = FillHOTKEYList(ref A_MonitorDev);
                                LoadHotKeyXML(ref hotkeylist1, filepath + "HOTKEY_1.xml");
                                for (var j = 0; j < hotkeylist1.Count; j++)
                                {
                                    if (hotkeylist1[j].selected == 1)
                                    {
                                        RegisterHotKey_SK(Wnd_Handle, hotkeylist1[j].reg, (uint)hotkeylist1[j].ctrl, (uint)hotkeylist1[j].vk_key);
                                    }
                                }
                            }
                            else if (A_MonitorDev.HDIM_USB == 0)//G27F 2; M27Q X; G24F 2
                            {
                                // With HDIM_USB 0, index 4 gets its own type 4, list field and
                                // HOTKEY_4.xml.
                                A_MonitorDev.HOTKEY_Type = 4;
                                hotkeylist4 = FillHOTKEYList(ref A_MonitorDev);
                                LoadHotKeyXML(ref hotkeylist4, filepath + "HOTKEY_4.xml");
                                for (var j = 0; j < hotkeylist4.Count; j++)
                                {
                                    if (hotkeylist4[j].selected == 1)
                                    {
                                        RegisterHotKey_SK(Wnd_Handle, hotkeylist4[j].reg, (uint)hotkeylist4[j].ctrl, (uint)hotkeylist4[j].vk_key);
                                    }
                                }
                            }
                            break;
                        // Index 2 ignores HDIM_USB and always loads type 2.
                        case 2: //FO27Q3
                            A_MonitorDev.HOTKEY_Type = 2;
                            hotkeylist2 = FillHOTKEYList(ref A_MonitorDev);
                            LoadHotKeyXML(ref hotkeylist2, filepath + "HOTKEY_2.xml");
                            for (var j = 0; j < hotkeylist2.Count; j++)
                            {
                                if (hotkeylist2[j].selected == 1)
                                {
                                    RegisterHotKey_SK(Wnd_Handle, hotkeylist2[j].reg, (uint)hotkeylist2[j].ctrl, (uint)hotkeylist2[j].vk_key);
                                }
                            }
                            break;
                        // Index 3 also ignores HDIM_USB and always loads type 3 from HOTKEY_3.xml.
                        case 3: //G27Q, M27Q, FO27Q2
                            A_MonitorDev.HOTKEY_Type = 3;
                            hotkeylist3 = FillHOTKEYList(ref A_MonitorDev);
                            LoadHotKeyXML(ref hotkeylist3, filepath + "HOTKEY_3.xml");
                            for (var j = 0; j < hotkeylist3.Count; j++)
                            {
                                if (hotkeylist3[j].selected == 1)
                                {
                                    RegisterHotKey_SK(Wnd_Handle, hotkeylist3[j].reg, (uint)hotkeylist3[j].ctrl, (uint)hotkeylist3[j].vk_key);
                                }
                            }
                            break;
                        case 5: //2021.05.07 MAG342/342CPL/343CUP/274F/242/244
                            if (A_MonitorDev.HDIM_USB == 1) //MAP342CPL/343CUP/274F/ 242/244 2.1 version base
                            {
                                // Index 5 with HDIM_USB 1 keeps its own number as the type and
                                // loads HOTKEY_5.xml.
                                A_MonitorDev.HOTKEY_Type = 5;
                                hotkeylist5 = FillHOTKEYList(ref A_MonitorDev);
                                LoadHotKeyXML(ref hotkeylist5, filepath + "HOTKEY_5.xml");
                                for (var j = 0; j < hotkeylist5.Count; j++)
                                {
                                    if (hotkeylist5[j].selected == 1)
                                    {
                                        RegisterHotKey_SK(Wnd_Handle, hotkeylist5[j].reg, (uint)hotkeylist5[j].ctrl, (uint)hotkeylist5[j].vk_key);
                                    }
                                }
                            }
                            else if (A_MonitorDev.HDIM_USB == 0) //MAP342CPL ver 2 base
                            {
                                // With HDIM_USB 0, index 5 moves to type 6, which no HotkeyIndex
                                // reaches directly. Type 6 uses hotkeylist6 and HOTKEY_6.xml.
                                A_MonitorDev.HOTKEY_Type = 6;
                                hotkeylist6 = FillHOTKEYList(ref A_MonitorDev);
                                LoadHotKeyXML(ref hotkeylist6, filepath + "HOTKEY_6.xml");
                                for (var j = 0; j < hotkeylist6.Count; j++)
                                {
                                    if (hotkeylist6[j].selected == 1)
                                    {
                                        RegisterHotKey_SK(Wnd_Handle, hotkeylist6[j].reg, (uint)hotkeylist6[j].ctrl, (uint)hotkeylist6[j].vk_key);
                                    }
                                }
                            }
                            break;
                        case 7: //2021.05.07 MAG342QR     2022.11.10 Change for MO27Q28
                            if (A_MonitorDev.HDIM_USB == 1)
                            {
                                // Index 7 with HDIM_USB 1 loads type 7 from HOTKEY_7.xml.
                                A_MonitorDev.HOTKEY_Type = 7;
                                hotkeylist7 = FillHOTKEYList(ref A_MonitorDev);
                                LoadHotKeyXML(ref hotkeylist7, filepath + "HOTKEY_7.xml");
                                for (var j = 0; j < hotkeylist7.Count; j++)
                                {
                                    if (hotkeylist7[j].selected == 1)
                                    {
                                        RegisterHotKey_SK(Wnd_Handle, hotkeylist7[j].reg, (uint)hotkeylist7[j].ctrl, (uint)hotkeylist7[j].vk_key);
                                    }
                                }
                            }
                            else if (A_MonitorDev.HDIM_USB == 0)
                            {
                                // With HDIM_USB 0, index 7 lands on type 8, the same list field
                                // and file that case 8 loads.
                                A_MonitorDev.HOTKEY_Type = 8;
                                hotkeylist8 = FillHOTKEYList(ref A_MonitorDev);
                                LoadHotKeyXML(ref hotkeylist8, filepath + "HOTKEY_8.xml");
                                for (var j = 0; j < hotkeylist8.Count; j++)
                                {
                                    if (hotkeylist8[j].selected == 1)
                                    {
                                        RegisterHotKey_SK(Wnd_Handle, hotkeylist8[j].reg, (uint)hotkeylist8[j].ctrl, (uint)hotkeylist8[j].vk_key);
                                    }
                                }
                            }
                            break;
                        case 8: //2022.11.10 Add for MO27Q28
                            // Index 8 has no HDIM_USB check, so it always uses type 8, whatever
                            // the USB value.
                            A_MonitorDev.HOTKEY_Type = 8;//reference as MAG342QR
                            hotkeylist8 = FillHOTKEYList(ref A_MonitorDev);
                            LoadHotKeyXML(ref hotkeylist8, filepath + "HOTKEY_8.xml");
                            for (var j = 0; j < hotkeylist8.Count; j++)
                            {
                                if (hotkeylist8[j].selected == 1)
                                {
                                    RegisterHotKey_SK(Wnd_Handle, hotkeylist8[j].reg, (uint)hotkeylist8[j].ctrl, (uint)hotkeylist8[j].vk_key);
                                }
                            }
                            break;
                        //2023.09.04 Change Index 9 is MAG274QRF, Index 1 is MAG342CP/343CUP/274F/242/244
                        case 9:
                            if (A_MonitorDev.HDIM_USB == 1) {
                                // Index 9 with HDIM_USB 1 goes to type 1 and HOTKEY_1.xml, as
                                // index 4 does, and refills hotkeylist1.
                                A_MonitorDev.HOTKEY_Type = 1;
                                hotkeylist1 = FillHOTKEYList(ref A_MonitorDev);
                                LoadHotKeyXML(ref hotkeylist1, filepath + "HOTKEY_1.xml");
                                for (var j = 0; j < hotkeylist1.Count; j++) {
                                    if (hotkeylist1[j].selected == 1) {
                                        RegisterHotKey_SK(Wnd_Handle, hotkeylist1[j].reg, (uint)hotkeylist1[j].ctrl, (uint)hotkeylist1[j].vk_key);
                                    }
                                }//end for loop
                            }
                            else if (A_MonitorDev.HDIM_USB == 0) { //MAP342CPL ver 2 base
                                // With HDIM_USB 0, index 9 uses its own type 9 and HOTKEY_9.xml.
                                A_MonitorDev.HOTKEY_Type = 9;
                                hotkeylist9 = FillHOTKEYList(ref A_MonitorDev);
                                LoadHotKeyXML(ref hotkeylist9, filepath + "HOTKEY_9.xml");
                                for (var j = 0; j < hotkeylist9.Count; j++)
                                {
                                    if (hotkeylist9[j].selected == 1)
                                    {
                                        RegisterHotKey_SK(Wnd_Handle, hotkeylist9[j].reg, (uint)hotkeylist9[j].ctrl, (uint)hotkeylist9[j].vk_key);
                                    }
                                }//end for loop
                            }   
                            break;
                        //2023.09.04 Add LS32A800UN, Advice 10 for LS32A800UNN
                        case 10:
                            // Index 10 takes type 10 for every HDIM_USB value.
                            A_MonitorDev.HOTKEY_Type = 10;
                            hotkeylist10 = FillHOTKEYList(ref A_MonitorDev);
                            LoadHotKeyXML(ref hotkeylist10, filepath + "HOTKEY_10.xml");
                            for (var j = 0; j < hotkeylist10.Count; j++)
                            {
                                if (hotkeylist10[j].selected == 1)
                                {
                                    RegisterHotKey_SK(Wnd_Handle, hotkeylist10[j].reg, (uint)hotkeylist10[j].ctrl, (uint)hotkeylist10[j].vk_key);
                                }
                            }//end for loop
                            break;
                    }//end switch
                }//end if
            }//end for hdmi_productid_model



        }
        //2022.06.02 Modify NAT-19, resolve 242/244 , 342QR/CPL/CUP problem
        public void Hotkey2Moniter_Load(int index)
        {
            // Works on a local copy of the entry and passes it by ref, so the HOTKEY_Type and
            // monitor_hotkey set by Hotkey2Monitor land in that local. Writing it back keeps
            // MonitorDev[index] current whether All_Monitor is a class or a struct. An index
            // outside MonitorDev throws before any work is done.
            All_Monitor A_MonitorDev = MonitorDev[index];
            // Hotkey2Monitor has already set monitor_hotkey on the local, so this assignment
            // stores the same list reference again.
            A_MonitorDev.monitor_hotkey = Hotkey2Monitor(ref A_MonitorDev);
            // The result is written back at the index it was read from.
            MonitorDev[index] = A_MonitorDev;
        }
        //Change input parameter for Hotkey2Moniter_Load()
        public List<HOTKEY> Hotkey2Monitor(ref All_Monitor A_MonitorDev)
        {
            //----- Grab the current directory path
            string filepath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // The same folder derivation as in PAGE_HOTKEY_FAIL: the path up to and including the
            // last backslash, or an empty string when there is none.
            int index = filepath.LastIndexOf('\\');
            filepath = filepath.Substring(0, index + 1);        //Native path
            //--------------------
            for (var i = 0; i < hdmi_productid_model.Length; i++)
            {
                // Unlike the lookups further down, this scan does not stop at the first match.
                // Each matching row reloads its list, and the last one sets HOTKEY_Type. If no row
                // matches, HOTKEY_Type keeps whatever value the device had on entry.
                if (hdmi_productid_model[i].model == A_MonitorDev.Soc_model)
                {
                    // Uses the same HotkeyIndex-to-type and file mapping as PAGE_HOTKEY_FAIL, but
                    // only loads lists and registers no hotkey. Indexes without a case label
                    // change nothing.
                    switch (hdmi_productid_model[i].HotkeyIndex)
                    { 
                        //fill up HOTKEY
                        case 0:
                            A_MonitorDev.HOTKEY_Type = 0;
                            hotkeylist = FillHOTKEYList(ref A_MonitorDev);
                            LoadHotKeyXML(ref hotkeylist, filepath + "HOTKEY.xml");
                            break;
                        case 1:
                            A_MonitorDev.HOTKEY_Type = 1;
                            hotkeylist1 = FillHOTKEYList(ref A_MonitorDev);
                            LoadHotKeyXML(ref hotkeylist1, filepath + "HOTKEY_1.xml");
                            break;
                        case 2:
                            A_MonitorDev.HOTKEY_Type = 2;
                            hotkeylist2 = FillHOTKEYList(ref A_MonitorDev);
                            LoadHotKeyXML(ref hotkeylist2, filepath + "HOTKEY_2.xml");
                            break;
                        case 3:  //2021.05.07 
                            A_MonitorDev.HOTKEY_Type = 3;
                            hotkeylist3 = FillHOTKEYList(ref A_MonitorDev);
                            LoadHotKeyXML(ref hotkeylist3, filepath + "HOTKEY_3.xml");
                            break;
                        case 4:
                            // As in PAGE_HOTKEY_FAIL, an HDIM_USB value other than 1 or 0 loads
                            // nothing and leaves HOTKEY_Type as it was. Cases 5, 7 and 9 work the
                            // same way.
                            if (A_MonitorDev.HDIM_USB == 1)//G27F 2_1; M27Q P; G24F 2_1
                            {
                                A_MonitorDev.HOTKEY_Type = 1;
                                hotkeylist1 = FillHOTKEYList(ref A_MonitorDev);
                                LoadHotKeyXML(ref hotkeylist1, filepath + "HOTKEY_1.xml");
                            }
                            else if (A_MonitorDev.HDIM_USB == 0)//G27F 2; M27Q X; G24F 2
                            {
                                A_MonitorDev.HOTKEY_Type = 4;
                                hotkeylist4 = FillHOTKEYList(ref A_MonitorDev);
                                LoadHotKeyXML(ref hotkeylist4, filepath + "HOTKEY_4.xml");
                            }
                            break;
                        case 5:  //2021.05.07 
                            if (A_MonitorDev.HDIM_USB == 1) //MAP342CPL/343CUP/274F/ 242/244 2.1 version base
                            {
                                A_MonitorDev.HOTKEY_Type = 5;
                                hotkeylist5 = FillHOTKEYList(ref A_MonitorDev);
                                LoadHotKeyXML(ref hotkeylist5, filepath + "HOTKEY_5.xml");
                            }
                            else if (A_MonitorDev.HDIM_USB == 0) //MAP342CPL ver 2 base
                            {
                                A_MonitorDev.HOTKEY_Type = 6;
                                hotkeylist6 = FillHOTKEYList(ref A_MonitorDev);
                                LoadHotKeyXML(ref hotkeylist6, filepath + "HOTKEY_6.xml");
                            }
                            break;
                        case 7: //2021.05.07 MAG342QR   2022.11.10 Change for MO27Q28
                            if (A_MonitorDev.HDIM_USB == 1)
                            {
                                A_MonitorDev.HOTKEY_Type = 7;
                                hotkeylist7 = FillHOTKEYList(ref A_MonitorDev);
                                LoadHotKeyXML(ref hotkeylist7, filepath + "HOTKEY_7.xml");
                            }
                            else if (A_MonitorDev.HDIM_USB == 0)
                            {
                                A_MonitorDev.HOTKEY_Type = 8;
                                hotkeylist8 = FillHOTKEYList(ref A_MonitorDev);
                                LoadHotKeyXML(ref hotkeylist8, filepath + "HOTKEY_8.xml");
                            }
                            break;
                        case 8: //2022.11.10 Add for MO27Q28
                            // Type 8 is reached both from here and from index 7 with HDIM_USB 0,
                            // so both fill hotkeylist8.
                            A_MonitorDev.HOTKEY_Type = 8;//2022.11.10 reference as MAG342QR
                            hotkeylist8 = FillHOTKEYList(ref A_MonitorDev);
                            LoadHotKeyXML(ref hotkeylist8, filepath + "HOTKEY_8.xml");
                            break;
                        //2023.09.04 Change Index 9 is MAG274QRF, Index 1 is MAG342CP/343CUP/274F/242/244
                        case 9:
                            // Index 9 with HDIM_USB 1 shares type 1 and hotkeylist1 with indexes 1
                            // and 4.
                            if (A_MonitorDev.HDIM_USB == 1)
                            {
                                A_MonitorDev.HOTKEY_Type = 1;
                                hotkeylist1 = FillHOTKEYList(ref A_MonitorDev);
                                LoadHotKeyXML(ref hotkeylist1, filepath + "HOTKEY_1.xml");
                            }
                            else if (A_MonitorDev.HDIM_USB == 0)
                            {
                                A_MonitorDev.HOTKEY_Type = 9;
                                hotkeylist9 = FillHOTKEYList(ref A_MonitorDev);
                                LoadHotKeyXML(ref hotkeylist9, filepath + "HOTKEY_9.xml");
                            }
                            break;
                        //2023.09.04 Add LS32A800UN, Advice 10 for LS32A800UNN
                        case 10:
                            A_MonitorDev.HOTKEY_Type = 10;
                            hotkeylist10 = FillHOTKEYList(ref A_MonitorDev);
                            LoadHotKeyXML(ref hotkeylist10, filepath + "HOTKEY_10.xml");
                            break;
                        
                    }
                }
            }//2022.06.02 END
            // Picks the shared list field named by the final HOTKEY_Type. For example, index 5
            // with HDIM_USB 0 gives type 6 and returns hotkeylist6. A type outside 0 to 10 leaves
            // monitor_hotkey as it was. If no row matched, the list returned is whatever the field
            // for the old type holds from an earlier fill.
            switch (A_MonitorDev.HOTKEY_Type)
            {
                case 0:
                    A_MonitorDev.monitor_hotkey = hotkeylist;
                    break;
                case 1:
                    A_MonitorDev.monitor_hotkey = hotkeylist1;
                    break;
                case 2:
                    A_MonitorDev.monitor_hotkey = hotkeylist2;
                    break;
                case 3:
                    A_MonitorDev.monitor_hotkey = hotkeylist3;
                    break;
                case 4:
                    A_MonitorDev.monitor_hotkey = hotkeylist4;
                    break;
                case 5:
                    A_MonitorDev.monitor_hotkey = hotkeylist5;
                    break;
                case 6:
                    A_MonitorDev.monitor_hotkey = hotkeylist6;
                    break;
                case 7:
                    A_MonitorDev.monitor_hotkey = hotkeylist7;
                    break;
                case 8:
                    A_MonitorDev.monitor_hotkey = hotkeylist8;
                    break;
                case 9:
                    A_MonitorDev.monitor_hotkey = hotkeylist9;
                    break;
                case 10:
                    A_MonitorDev.monitor_hotkey = hotkeylist10;
                    break;
            }
            // Returns the same reference just stored in monitor_hotkey, so callers can read either
            // one.
            return A_MonitorDev.monitor_hotkey;
        }
        /// <summary>
        /// Rebuilds monitor_ddc from DDCBase using live monitor values. DDCBase must hold at least
        /// 56 entries, because entry 55 of the rebuilt list is read at the end.
        /// </summary>
        public void FillDDCBase(ref All_Monitor A_MonitorDev)
        {
            // Runs first so that HOTKEY_Type and monitor_hotkey are current on the device passed
            // by ref. The returned list is not used here.
            Hotkey2Monitor(ref A_MonitorDev);//2022.06.02 Modify
            // len is fixed before the loop, and i starts at 0 outside the for header, so the loop
            // visits each DDCBase entry exactly once.
            int len = DDCBase.Length;
            int i = 0;
            DdcNative.UI_Value UIValue = new DdcNative.UI_Value();
            //2023.03.22 Quick Switch
            DdcNative.Monitor_Handle hMonitor = HandleConvert(A_MonitorDev);
            // A half-second pause comes before the AssignValues read, and most title cases in the
            // loop take their value from the UIValue snapshot that read returns.
            System.Threading.Thread.Sleep(500);
            // A single snapshot, selected by DDC_Type, supplies most of the title cases, so the
            // monitor is not queried again for each of those entries.
            UIValue = DdcNative.AssignValues(hMonitor,A_MonitorDev.DDC_Type);
            // The three KVM values are read only when KVM_Support_Flag is exactly 1. Otherwise
            // those fields keep their previous values.
            if (A_MonitorDev.KVM_Support_Flag == 1)
            {
                A_MonitorDev.KVM_BC = DdcNative.GetKVM_BC(hMonitor);
                A_MonitorDev.KVMB_Input = DdcNative.GetKVMB_Input(hMonitor);
                A_MonitorDev.KVMC_Input = DdcNative.GetKVMC_Input(hMonitor);
            }
            // For these two models only, KVM_Enable_Flag becomes 1 when the PIP/PBP reading is 0
            // and 0 for any other reading. All other models keep their current KVM_Enable_Flag.
            if (A_MonitorDev.Soc_model == "FV43U" || A_MonitorDev.Soc_model == "FO48U")
            {
                if (UIValue.CurrentPIP_PBP_ON_OFF != 0)
                {
                    A_MonitorDev.KVM_Enable_Flag = 0;
                }
                else
                {
                    A_MonitorDev.KVM_Enable_Flag = 1;
                }
            }
            List<DdcCiFeature> monitorHotkeyDDC = new List<DdcCiFeature>();
            DdcCiFeature monitorHotkeyDDC_one = new DdcCiFeature();
            // The entries are compared by exact title text, spacing included. Examples are the
            // double space in "Game Timer  O/U/D" and the trailing space in "Seltevia Location ". Any
            // entry whose title matches none of the checks is added with the current value it
            // already had in DDCBase.
            for (; i < len; i++)
            {
                // One entry is added per DDCBase entry, in the same order, so a position in
                // monitor_ddc refers to the same feature as that position in DDCBase.
                monitorHotkeyDDC_one = DDCBase[i];
                if (monitorHotkeyDDC_one.title == "Game Timer P/C")
                {
                    // This title is read from the monitor directly instead of from the snapshot,
                    // and the read is followed by a 200 ms pause. Each entry with this title
                    // therefore adds one device read and one delay.
                    monitorHotkeyDDC_one.current = DdcNative.GetGameTimerPauseContinue(hMonitor);
                    System.Threading.Thread.Sleep(200);
                }
                if (monitorHotkeyDDC_one.title == "Rotate")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentPivot;
                }
                if (monitorHotkeyDDC_one.title == "Refresh")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentRefreshOn;
                }
                if (monitorHotkeyDDC_one.title == "Counter ON/OFF")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentCounter_OnOff;
                }
                if (monitorHotkeyDDC_one.title == "Game Timer  O/U/D")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentGameTimer_On;
                }
                if (monitorHotkeyDDC_one.title == "Seltevia Location ")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentSelteviaLocation;
                }
                if (monitorHotkeyDDC_one.title == "Audio")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentAudioInput;
                }
                if (monitorHotkeyDDC_one.title == "Black Equalize")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentBlackEQ;
                }
                if (monitorHotkeyDDC_one.title == "Brightness")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentBrightness;
                }
                if (monitorHotkeyDDC_one.title == "Aimstabilizer")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentAimstabilizer;
                }
                if (monitorHotkeyDDC_one.title == "Color Vibrance")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentColorVibrance;
                }
                if (monitorHotkeyDDC_one.title == "Color Temperature")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentColorTemperature;
                }
                if (monitorHotkeyDDC_one.title == "Contrast")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentContrast;
                }
                if (monitorHotkeyDDC_one.title == "Counter Get")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentCounter_value;
                }
                if (monitorHotkeyDDC_one.title == "Crosshair Index")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentCrosshair;
                    // The crosshair value is also kept in current_crosshair_index, so it is
                    // available outside monitor_ddc.
                    current_crosshair_index = monitorHotkeyDDC_one.current;
                }
                if (monitorHotkeyDDC_one.title == "Dashboard Location")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentDASHLocation;
                }
                if (monitorHotkeyDDC_one.title == "Free Sync")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentFreeSync;
                }
                if (monitorHotkeyDDC_one.title == "FirmwareVer")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentFirmwareVer;
                    // fw_version is set to "0" and then at once replaced by the text form of the
                    // firmware reading; a reading of 12 ends up as "12".
                    A_MonitorDev.fw_version = "0";
                    A_MonitorDev.fw_version = UIValue.CurrentFirmwareVer.ToString();
                }
                if (monitorHotkeyDDC_one.title == "Gamma")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentGamma;
                    // For the three listed models, the stored gamma is one above the device
                    // reading; for example, a reading of 2 is stored as 3. Other models store the
                    // reading as is.
                    if (A_MonitorDev.Soc_model== "G27F 2_1" || A_MonitorDev.Soc_model == "M27Q P" || A_MonitorDev.Soc_model == "G24F 2_1")
                    {
                        monitorHotkeyDDC_one.current += 1;
                    }
                }
                if (monitorHotkeyDDC_one.title == "Mouse DPI Title")
                {
                    // Any nonzero reading is stored as 1 and zero stays 0, so this entry holds an
                    // on/off flag rather than the reading; for example, 800 becomes 1. The same
                    // flag is also copied into mouse_dpi_title.
                    if (UIValue.CurrentMouseDPI != 0)
                    {
                        monitorHotkeyDDC_one.current = 1;
                    }
                    else
                    {
                        monitorHotkeyDDC_one.current = UIValue.CurrentMouseDPI;
                    }
                    mouse_dpi_title = monitorHotkeyDDC_one.current; //2021.01.19 modify
                }
                if (monitorHotkeyDDC_one.title == "CPU Temp Title")
                {
                    // The same nonzero-to-1 rule as the mouse entry. The CPU Freq, Fan and Usage
                    // titles and the four GPU titles use it as well; for example, a reading of 65
                    // is stored as 1.
                    if (UIValue.CurrentCPUTemp != 0)
                    {
                        monitorHotkeyDDC_one.current = 1;
                    }
                    else
                    {
                        monitorHotkeyDDC_one.current = UIValue.CurrentCPUTemp;
                    }
                }
                if (monitorHotkeyDDC_one.title == "CPU Freq Title")
                {
                    if (UIValue.CurrentCPUFreq != 0)
                    {
                        monitorHotkeyDDC_one.current = 1;
                    }
                    else
                    {
                        monitorHotkeyDDC_one.current = UIValue.CurrentCPUFreq;
                    }
                }
                if (monitorHotkeyDDC_one.title == "CPU Fan Title")
                {
                    if (UIValue.CurrentCPUFan != 0)
                    {
                        monitorHotkeyDDC_one.current = 1;
                    }
                    else
                    {
                        monitorHotkeyDDC_one.current = UIValue.CurrentCPUFan;
                    }
                }
                if (monitorHotkeyDDC_one.title == "CPU Usage Title")
                {
                    if (UIValue.CurrentCPUUsage != 0)
                    {
                        monitorHotkeyDDC_one.current = 1;
                    }
                    else
                    {
                        monitorHotkeyDDC_one.current = UIValue.CurrentCPUUsage;
                    }
                }
                if (monitorHotkeyDDC_one.title == "Game Timer Get")	//2021.03.19 CurrentGameTimer
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentGameTimer;
                }
                if (monitorHotkeyDDC_one.title == "Input")	//2019.04.25 Add
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentInput;
                }
                if (monitorHotkeyDDC_one.title == "LED Indicator")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentLEDIndicator;
                }
                if (monitorHotkeyDDC_one.title == "Low Blue Light")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentLowBlueLight;
                }
                if (monitorHotkeyDDC_one.title == "SuperResolution")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentSuperResolution;
                }
                if (monitorHotkeyDDC_one.title == "Overdrive")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentOverDriver;
                }
                if (monitorHotkeyDDC_one.title == "Display Time")
                {
                    // For handle index 0 or 3, readings from 5 to 30 in steps of 5 become
                    // positions 0 to 5, that is value / 5 - 1; for example, 20 becomes 3. Any
                    // other reading, such as 7, hits default and keeps the entry's value from
                    // DDCBase. For every other handle index, the raw reading is stored.
                    if ((hMonitor.index == 0) || (hMonitor.index == 3))
                    {
                        switch (UIValue.CurrentOSDDisplayTime)
                        {
                            case 5:
                                monitorHotkeyDDC_one.current = 0;
                                break;
                            case 10:
                                monitorHotkeyDDC_one.current = 1;
                                break;
                            case 15:
                                monitorHotkeyDDC_one.current = 2;
                                break;
                            case 20:
                                monitorHotkeyDDC_one.current = 3;
                                break;
                            case 25:
                                monitorHotkeyDDC_one.current = 4;
                                break;
                            case 30:
                                monitorHotkeyDDC_one.current = 5;
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        monitorHotkeyDDC_one.current = UIValue.CurrentOSDDisplayTime;
                    }
                }
                if (monitorHotkeyDDC_one.title == "PIP/PBP MODE")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentPIP_PBP_ON_OFF;
                }
                if (monitorHotkeyDDC_one.title == "PIP/PBP Source")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentPBPSouce;
                }
                if (monitorHotkeyDDC_one.title == "PIP Size")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentPIPSize;
                }
                if (monitorHotkeyDDC_one.title == "PIP Location")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentPIPLocation;
                }
                if (monitorHotkeyDDC_one.title == "Quick Up")
                {
                    // Each of the four quick-switch readings is translated by
                    // quick_switch_func2alphID for this device before it is stored.
                    monitorHotkeyDDC_one.current = quick_switch_func2alphID(ref A_MonitorDev, UIValue.CurrentQuickSWUp);
                }
                if (monitorHotkeyDDC_one.title == "Quick Down")
                {
                    monitorHotkeyDDC_one.current = quick_switch_func2alphID(ref A_MonitorDev, UIValue.CurrentQuickSWDown);
                }
                if (monitorHotkeyDDC_one.title == "Quick Right")
                {
                    monitorHotkeyDDC_one.current = quick_switch_func2alphID(ref A_MonitorDev, UIValue.CurrentQuickSWRight);
                }
                if (monitorHotkeyDDC_one.title == "Quick Left")
                {
                    monitorHotkeyDDC_one.current = quick_switch_func2alphID(ref A_MonitorDev, UIValue.CurrentQuickSWLeft);
                }
                if (monitorHotkeyDDC_one.title == "Sharpness")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentSharpness;
                }
                if (monitorHotkeyDDC_one.title == "OSD Transparency")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentTrans;
                }
                if (monitorHotkeyDDC_one.title == "Dashboard ON/OFF")
                {
                    monitorHotkeyDDC_one.current = UIValue.CurrentDASHOn;
                }

                if (monitorHotkeyDDC_one.title == "GPU Temp Title")
                {
                    if (UIValue.CurrentGPUTemp != 0)
                    {
                        monitorHotkeyDDC_one.current = 1;
                    }
                    else
                    {
                        monitorHotkeyDDC_one.current = UIValue.CurrentGPUTemp;
                    }
                }
                if (monitorHotkeyDDC_one.title == "GPU Freq Title")
                {
                    if (UIValue.CurrentGPUFreq != 0)
                    {
                        monitorHotkeyDDC_one.current = 1;
                    }
                    else
                    {
                        monitorHotkeyDDC_one.current = UIValue.CurrentGPUFreq;
                    }
                }
                if (monitorHotkeyDDC_one.title == "GPU Fan Title")
                {
                    if (UIValue.CurrentGPUFan != 0)
                    {
                        monitorHotkeyDDC_one.current = 1;
                    }
                    else
                    {
                        monitorHotkeyDDC_one.current = UIValue.CurrentGPUFan;
                    }
                }
                if (monitorHotkeyDDC_one.title == "GPU Usage Title")
                {
                    if (UIValue.CurrentGPUUsage != 0)
                    {
                        monitorHotkeyDDC_one.current = 1;
                    }
                    else
                    {
                        monitorHotkeyDDC_one.current = UIValue.CurrentGPUUsage;
                    }
                    // fix models do not have GPU USAGE OSD
                    if (A_MonitorDev.Soc_model == "CO49DQ" || A_MonitorDev.Soc_model == "MO34WQC" || A_MonitorDev.Soc_model == "MO34WQC2" || A_MonitorDev.Soc_model == "FO32U2" || A_MonitorDev.Soc_model == "FO32U2P" || A_MonitorDev.Soc_model == "FO32U" || A_MonitorDev.Soc_model == "M32UP"
                        || A_MonitorDev.Soc_model == "FO27Q3" || A_MonitorDev.Soc_model == "FO27Q2"
                        )
                    {
                        monitorHotkeyDDC_one.current = 1;
                    }
                }
                //2020/12/11 Modify for 32U2, Dragon 3.0, Dragon & FH57,LD OSD
                if (monitorHotkeyDDC_one.title == "Local Dimming")
                {
                    // The titles from Local Dimming through Y Hue are always reset to 0 instead of
                    // being read from the monitor.
                    monitorHotkeyDDC_one.current = 0;
                }
                if (monitorHotkeyDDC_one.title == "OverClock")
                {
                    monitorHotkeyDDC_one.current = 0;
                }
                if (monitorHotkeyDDC_one.title == "Light Enhance")
                {
                    monitorHotkeyDDC_one.current = 0;
                }
                if (monitorHotkeyDDC_one.title == "Color Enhance")
                {
                    monitorHotkeyDDC_one.current = 0;
                }
                if (monitorHotkeyDDC_one.title == "Dark Enhance")
                {
                    monitorHotkeyDDC_one.current = 0;
                }
                if (monitorHotkeyDDC_one.title == "R Saturation")
                {
                    monitorHotkeyDDC_one.current = 0;
                }
                if (monitorHotkeyDDC_one.title == "R Hue")
                {
                    monitorHotkeyDDC_one.current = 0;
                }
                if (monitorHotkeyDDC_one.title == "G Saturation")
                {
                    monitorHotkeyDDC_one.current = 0;
                }
                if (monitorHotkeyDDC_one.title == "G Hue")
                {
                    monitorHotkeyDDC_one.current = 0;
                }
                if (monitorHotkeyDDC_one.title == "B Saturation")
                {
                    monitorHotkeyDDC_one.current = 0;
                }
                if (monitorHotkeyDDC_one.title == "B Hue")
                {
                    monitorHotkeyDDC_one.current = 0;
                }
                if (monitorHotkeyDDC_one.title == "C Saturation")
                {
                    monitorHotkeyDDC_one.current = 0;
                }
                if (monitorHotkeyDDC_one.title == "C Hue")
                {
                    monitorHotkeyDDC_one.current = 0;
                }
                if (monitorHotkeyDDC_one.title == "M Saturation")
                {
                    monitorHotkeyDDC_one.current = 0;
                }
                if (monitorHotkeyDDC_one.title == "M Hue")
                {
                    monitorHotkeyDDC_one.current = 0;
                }
                if (monitorHotkeyDDC_one.title == "Y Saturation")
                {
                    monitorHotkeyDDC_one.current = 0;
                }
                if (monitorHotkeyDDC_one.title == "Y Hue")
                {
                    monitorHotkeyDDC_one.current = 0;
                }
                //2020/12/30-Add new to take the info that records the current picture mode 
                if (monitorHotkeyDDC_one.title == "Current Picture")
                {
                    // Taken from the device record's current_picture_mode, not from the DDC
                    // snapshot, so it reflects whatever that field held before this call.
                    monitorHotkeyDDC_one.current = A_MonitorDev.current_picture_mode;
                }
                // The entry is added only after all title checks have run on it. The checks are
                // separate ifs, and the titles are distinct, so at most one of them changes the
                // entry.
                monitorHotkeyDDC.Add(monitorHotkeyDDC_one);
            }
            // The device's monitor_ddc is replaced as a whole by the new list, in DDCBase order.
            A_MonitorDev.monitor_ddc = monitorHotkeyDDC;
            //2024.5.16 6 axis color Flag add
            switch (A_MonitorDev.PictureModeType)
            {
                // Fill6Axi runs only when entry 55's current equals the value for this
                // PictureModeType: 5 for type 0, 8 for types 2 and 8, 6 for type 7, and 7 for any
                // other type. For example, type 7 with entry 55 at 6 calls Fill6Axi, but at 7 it
                // does not. Indexing 55 throws if the list has fewer than 56 entries.
                case 0:
                    if (A_MonitorDev.monitor_ddc[55].current == 5) Fill6Axi(ref A_MonitorDev);
                    break; //  FO27Q3 ,default!
                case 2: //  FO27Q2
                    if (A_MonitorDev.monitor_ddc[55].current == 8) Fill6Axi(ref A_MonitorDev);
                    break; //OSD = 3 bank;base=4
                case 7: //  MO27Q28
                    if (A_MonitorDev.monitor_ddc[55].current == 6) Fill6Axi(ref A_MonitorDev);
                    break; //OSD = 4 bank;base=5
                case 8: //2022.11.10 Add MO27Q28, OSD is 3 bank, for display special cartoon
                    if (A_MonitorDev.monitor_ddc[55].current == 8) Fill6Axi(ref A_MonitorDev);
                    break; //OSD = 3 bank;base=5
                default://normal
                    if (A_MonitorDev.monitor_ddc[55].current == 7) Fill6Axi(ref A_MonitorDev);
                    break; //OSD = 4 bank;base=5
            }
        }


        //create new function to convert their index
        public int ModelMapPrisatroG(string Model)
        {
            // Returns the PRISATRO_GBT_Flag of the first row whose model equals Model, using an
            // ordinal, case-sensitive match. Later rows with the same model are never reached.
            for (var i = 0; i < hdmi_productid_model.Length; i++)
            {
                if (hdmi_productid_model[i].model == Model)
                {
                    return hdmi_productid_model[i].PRISATRO_GBT_Flag;
                }
            }
            // A model missing from the table yields 1, whereas the other lookups here default to
            // 0.
            return 1;
        }

        /// <summary>
        /// The same first-match scan, but keyed on product_id instead of model, for callers that
        /// know only the product ID.
        /// </summary>
        public int DDC_Type_HDMI(string ProductID)
        {
            for (var i = 0; i < hdmi_productid_model.Length; i++)
            {
                if (hdmi_productid_model[i].product_id == ProductID)
                {
                    return hdmi_productid_model[i].DDC_TYPE;
                }
            }
            return 0;   //0:DDC control -not support   
        }

        /// <summary>
        /// The model-keyed twin of DDC_Type_HDMI. Both return the first matching row's DDC_TYPE and
        /// fall back to 0.
        /// </summary>
        public int DDC_Type(string Model)
        {
            for (var i = 0; i < hdmi_productid_model.Length; i++)
            {
                if (hdmi_productid_model[i].model == Model)
                {
                    return hdmi_productid_model[i].DDC_TYPE;
                }
            }
            return 0;   //0:DDC control -not support   
        }

        /// <summary>
        /// Returns the first matching row's PictureModeType. Unknown models give 0, and in
        /// FillDDCBase's final switch a PictureModeType of 0 has its own threshold of 5 rather than
        /// the default of 7.
        /// </summary>
        public int PictureModeType(string Model)
        {
            for (var i = 0; i < hdmi_productid_model.Length; i++)
            {
                if (hdmi_productid_model[i].model == Model)
                {
                    return hdmi_productid_model[i].PictureModeType;
                }
            }
            return 0;   //0: 4 Current picture
        }


        /// <summary>
        /// Looks up quick_switch_type_index by product ID, with the first match winning and 0 when
        /// nothing matches.
        /// </summary>
        public int QuickSWType_HDMI(string ProductID)
        {
            for (var i = 0; i < hdmi_productid_model.Length; i++)
            {
                if (hdmi_productid_model[i].product_id == ProductID)
                {
                    return hdmi_productid_model[i].quick_switch_type_index;
                }
            }
            return 0;   //0:DDC control -not support   
        }

        /// <summary>
        /// The model-keyed form of QuickSWType_HDMI, with the same first-match rule and the same
        /// default of 0.
        /// </summary>
        public int QuickSWType(string Model)
        {
            for (var i = 0; i < hdmi_productid_model.Length; i++)
            {
                if (hdmi_productid_model[i].model == Model)
                {
                    return hdmi_productid_model[i].quick_switch_type_index;
                }
            }
            return 0;   //0:DDC control -not support   
        }

        //0:not support, 1: support
        public int KVMSupport(string Model)
        {
            // Returns the first matching row's KVM value exactly as stored in the table, and 0
            // when no row matches.
            for (var i = 0; i < hdmi_productid_model.Length; i++)
            {
                if (hdmi_productid_model[i].model == Model)
                {
                    return hdmi_productid_model[i].KVM;
                }
            }
            return 0;
        }

    }
}
