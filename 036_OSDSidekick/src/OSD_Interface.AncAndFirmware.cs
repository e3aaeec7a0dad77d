/*
 * Holds per-monitor device lists and handles, and carries out ANC control and firmware work for a
 * selected monitor. Each ANC method picks a DdcNative call set by the monitor's ANC_Support_Flag
 * and does nothing, or returns 0, for any other flag. Firmware updating runs in two steps that
 * must agree: ModelMapFlash fills an All_Monitor's flash fields from its model string, and
 * UpdateMonitorFW later picks a flash routine by the same string and passes those fields on.
 * Web_GetInfo downloads and parses the firmware list into WebFW_Info, which the command handler
 * reads by index, and Check_WEB_Exists probes the size of a download link.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using HTTP_LIB;

namespace OSDSidekick
{
    public partial class OSD_Interface
    {
        public List<ControlKey> CTRL_ALL = new List<ControlKey>();
        public List<VirtualKey> VK_ALL = new List<VirtualKey>();
        List<HOTKEY> hotkeylist = new List<HOTKEY>();
        List<HOTKEY> hotkeylist1 = new List<HOTKEY>();
        List<HOTKEY> hotkeylist2 = new List<HOTKEY>();
        List<HOTKEY> hotkeylist3 = new List<HOTKEY>();
        List<HOTKEY> hotkeylist4 = new List<HOTKEY>();
        List<HOTKEY> hotkeylist5 = new List<HOTKEY>();
        List<HOTKEY> hotkeylist6 = new List<HOTKEY>();
        List<HOTKEY> hotkeylist7 = new List<HOTKEY>();
        List<HOTKEY> hotkeylist8 = new List<HOTKEY>();
        List<HOTKEY> hotkeylist9 = new List<HOTKEY>();
        List<HOTKEY> hotkeylist10 = new List<HOTKEY>();
        /// <summary>
        /// Filled only by Web_GetInfo, which clears it first. Callers keep indexes into this list,
        /// so a refresh can make an index held from before name a different entry or none at all.
        /// </summary>
        public List<WebFW> WebFW_Info = new List<WebFW>();
        /// <summary>Where the firmware list and the firmware files are served; the host may point them elsewhere.</summary>
        public static string VersionList = "http://driverupdate.monitorvendor.example/base3/GCCDB/monitor/version.xml";
        /// <summary>
        /// Callers build links as FirmwareServer + "/" + name, so this value carries no trailing
        /// slash.
        /// </summary>
        public static string FirmwareServer = "http://firmware-updates.example/monitor";
        List<ms_data> ms_dev = new List<ms_data>();
        List<IntPtr> via_dev = new List<IntPtr>();
        List<IntPtr> mtk_dev = new List<IntPtr>();
        /// <summary>
        /// The command handler indexes this list with its active-monitor indexes, so reordering or
        /// rebuilding it changes which monitor a stored index names.
        /// </summary>
        public List<All_Monitor> MonitorDev = new List<All_Monitor>();
        public List<REGKEY> reg_key = new List<REGKEY>();
        List<HardwareSensor> hw_siv = new List<HardwareSensor>();

        /// <summary>
        /// Sets the flash parameters that UpdateMonitorFW reads later. One group of models gets
        /// NovaFlash_Part and NovaFlash_Monitor_Model. The other groups get Rflash_srcType,
        /// Rflash_vid, Rflash_pid and Rflash_BootCode, and only the source type (4, 2 or 5) differs
        /// between those groups. Matching is exact and case-sensitive, and a model string not
        /// listed leaves a_monitor unchanged.
        /// </summary>
        public void ModelMapFlash(string Model, ref All_Monitor a_monitor)
        {
            switch (Model)
            {
                case "G32QC":
                case "M27Q":
                case "G24F":
                case "G24F 2":
                case "G32QC A":
                case "G32QC A_1":
                    {
                        a_monitor.NovaFlash_Part = 5;
                        a_monitor.NovaFlash_Monitor_Model = 0;
                        break;
                    }
                case "FI25F":
                case "G27FC A":
                case "G27FC V2":
                    {
                        a_monitor.NovaFlash_Part = 7;
                        a_monitor.NovaFlash_Monitor_Model = 0;
                        break;
                    }
                case "M27F":
                case "G27F":
                case "G27F 2":
                    {
                        a_monitor.NovaFlash_Part = 5;
                        a_monitor.NovaFlash_Monitor_Model = 1;
                        break;
                    }
                case "G27Q":
                    {
                        a_monitor.NovaFlash_Part = 5;
                        a_monitor.NovaFlash_Monitor_Model = 2;
                        break;
                    }
                case "M27Q_1":
                case "M32Q":
                case "M32QC":
                case "G32QC A_2":
                case "M27QA":
                    {
                        a_monitor.Rflash_srcType = 4;
                        a_monitor.Rflash_vid = 3034;
                        a_monitor.Rflash_pid = 4352;
                        a_monitor.Rflash_BootCode = false;
                        break;
                    }
                case "M28U":
                case "M27Q X":
                case "M27Q X_1":
                case "M34WQ":
                case "M32U":
                case "M32U_1":
                case "M32UC":
                case "FI27Q-X":
                case "FI32Q":
                case "FI32U":
                case "FI32Q X":
                case "FV43U":
                case "FO48U":
                case "M27U":
                case "M27UA":
                case "FO42U":
                case "CO49DQ":
                    {
                        a_monitor.Rflash_srcType = 2;
                        a_monitor.Rflash_vid = 3034;
                        a_monitor.Rflash_pid = 4352;
                        a_monitor.Rflash_BootCode = false;
                        break;
                    }
                case "MO34WQC":
                case "MO34WQC2":
                case "FO32U":
                case "FO32U2":
                case "FO32U2P":
                case "FO27Q3":
                case "FO27Q2":
                case "M32UP":
                    {
                        // Two models in this group are flashed by MTKFlash in UpdateMonitorFW,
                        // which reads none of these fields.
                        a_monitor.Rflash_srcType = 5;
                        a_monitor.Rflash_vid = 3034;
                        a_monitor.Rflash_pid = 4352;
                        a_monitor.Rflash_BootCode = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Linear search of hdmi_productid_model for the first entry whose model equals Model
        /// exactly. Returns an empty string when none matches.
        /// </summary>
        public string ModelMapID(string Model)
        {
            for (int i = 0; i < hdmi_productid_model.Length; i++)
            {
                if (Model == hdmi_productid_model[i].model) return hdmi_productid_model[i].product_id;
            }

            return "";
        }



        /// <summary>
        /// Reports 1 only when the device reads back exactly 1: register 0x0C for the Cmedia flag,
        /// or the IGO on/off query for the IGO flag. Any other reading, and any other flag, gives
        /// 0.
        /// </summary>
        public int ANC_Check_ON(All_Monitor A_MonitorDev) //for CMD\IGO
        {
            if (A_MonitorDev.ANC_Support_Flag == ANC.Cmedia)
            {

                if (1 == DdcNative.dllexp_GetRegValue(0x0C))
                    return 1;
                else
                    return 0;
            }

            if (A_MonitorDev.ANC_Support_Flag == ANC.IGO)
            {
                if (DdcNative.IGO_ANC_OnOff_Get() == 1)
                    return 1;
                else
                    return 0;
            }

            return 0;
        }

        public static void ANC_Set_ON(All_Monitor A_MonitorDev)
        {
            if (A_MonitorDev.ANC_Support_Flag == ANC.Cmedia)
            {
                // Writes 1, the value ANC_Check_ON treats as on. ANC_Set_OFF writes 3 to the same
                // register, so ANC_Check_ON reports 0 afterwards.
                DdcNative.dllexp_SetRegValue(0x0C, 1);
            }

            if (A_MonitorDev.ANC_Support_Flag == ANC.IGO)
            {
                DdcNative.IGO_ANC_OnOff(1);
            }
        }
        public static void ANC_Set_OFF(All_Monitor A_MonitorDev)
        {
            if (A_MonitorDev.ANC_Support_Flag == ANC.Cmedia)
            {
                DdcNative.dllexp_SetRegValue(0x0C, 3);
            }

            if (A_MonitorDev.ANC_Support_Flag == ANC.IGO)
            {
                DdcNative.IGO_ANC_OnOff(0);
            }
        }

        /// <summary>
        /// For the Cmedia flag, x indexes NC_LEVEL_VALUE after Convert.ToUInt16, which throws
        /// OverflowException for a negative x. For IGO, the UL_TX_EN setting is set to 1 before the
        /// level is written, so ANC_Get_NC_Level afterwards reads the internal level.
        /// </summary>
        public static void ANC_Set_NC_Level(All_Monitor A_MonitorDev, int x)
        {
            if (A_MonitorDev.ANC_Support_Flag == ANC.Cmedia)
            {
                UInt16 k = Convert.ToUInt16(x);
                DdcNative.dllexp_SetRegValue(0x0B, NC_LEVEL_VALUE[k]);
            }

            if (A_MonitorDev.ANC_Support_Flag == ANC.IGO)
            {
                DdcNative.IGO_UL_TX_EN_Set(1);
                DdcNative.IGO_LEVEL_INT(x);
            }
        }

        public static int ANC_Get_NC_Level(All_Monitor A_MonitorDev)
        {
            if (A_MonitorDev.ANC_Support_Flag == ANC.Cmedia)
            {
                int tmp = (int)DdcNative.dllexp_GetRegValue(0x0B);
                // Maps the four raw register values back to levels 1 to 4. Any other raw value
                // reads as level 0.
                switch (tmp)
                {
                    case 10362:
                        return 1;
                    case 1835:
                        return 2;
                    case 1036:
                        return 3;
                    case 983:
                        return 4;
                    default:
                        return 0;
                }
            }

            if (A_MonitorDev.ANC_Support_Flag == ANC.IGO)
            {
                // The UL_TX_EN reading chooses which level to read: 1 reads the internal level, 2
                // reads the external level, and anything else leaves the result at 0.
                int flg = (int)DdcNative.IGO_UL_TX_EN_Get();
                int ret_level = 0x00;
                if (flg == 1)
                    ret_level = DdcNative.IGO_LEVEL_INT_Get();
                else if (flg == 2)
                    ret_level = DdcNative.IGO_LEVEL_EXT_Get();

                return ret_level;
            }

            return 0;
        }

        /// <summary>
        /// The caller's position numbering is mirrored before writing. 0 and 2 swap and every other
        /// value passes unchanged, so 0 is sent as 2 and 1 is sent as 1.
        /// </summary>
        public static void ANC_Set_MIC_POS(All_Monitor A_MonitorDev, int x)
        {
            int Display_mode = x;
            switch (x)
            {
                case 0:
                    Display_mode = 2;
                    break;
                case 2:
                    Display_mode = 0;
                    break;
            }
            if (A_MonitorDev.ANC_Support_Flag == ANC.Cmedia)
            {
                DdcNative.dllexp_SetRegValue(0x0A, (UInt16)(Display_mode));
            }

            if (A_MonitorDev.ANC_Support_Flag == ANC.IGO)
            {
                DdcNative.IGO_VOICE_STR(Display_mode);
            }
        }

        public static int ANC_Get_MIC_POS(All_Monitor A_MonitorDev)
        {
            int Display_string = 0;
            if (A_MonitorDev.ANC_Support_Flag == ANC.Cmedia)
            {
                Display_string = (int)DdcNative.dllexp_GetRegValue(0x0A);
            }

            if (A_MonitorDev.ANC_Support_Flag == ANC.IGO)
            {
                Display_string = DdcNative.IGO_VOICE_STR_Get();
            }
            // Undoes the swap made by ANC_Set_MIC_POS for 0, 1 and 2 and leaves other values
            // unchanged. With neither flag, the starting 0 is swapped, so the method returns 2.
            switch (Display_string)
            {
                case 0:
                    Display_string = 2;
                    break;
                case 1:
                    Display_string = 1;
                    break;
                case 2:
                    Display_string = 0;
                    break;
            }
            return Display_string;
        }


        /// <summary>
        /// Copies the stored handle fields one by one into a new native handle object. MS is
        /// carried over as MS_Handle.
        /// </summary>
        public DdcNative.Monitor_Handle HandleConvert(All_Monitor A_MonitorDev)
        {
            DdcNative.Monitor_Handle tmp = new DdcNative.Monitor_Handle
            {
                index = A_MonitorDev.m_handle.index,
                VIA = A_MonitorDev.m_handle.VIA,
                Realtek = A_MonitorDev.m_handle.Realtek,
                Genesys = A_MonitorDev.m_handle.Genesys,
                MTK = A_MonitorDev.m_handle.MTK,
                MS_Handle = A_MonitorDev.m_handle.MS,
            };

            return tmp;
        }



        /// <summary>
        /// Builds one WebFW from the node's children, matching their names case-insensitively to
        /// model, version, date and size and ignoring any others. Fields with no matching child
        /// keep their defaults, and a non-numeric size makes Convert.ToInt32 throw. One entry is
        /// appended per call, even when nothing matched.
        /// </summary>
        private void DisplayWebFWNodes_Sub(XmlNode node)
        {
            WebFW webfw = new WebFW();
            foreach (XmlNode childnode in node.ChildNodes)
            {
                switch (childnode.Name.ToLower())
                {
                    case ("model"):
                        webfw.Model = childnode.InnerText;
                        break;
                    case ("version"):
                        webfw.FW_Ver = childnode.InnerText;
                        break;
                    case ("date"):
                        webfw.Date = childnode.InnerText;
                        break;
                    case ("size"):
                        webfw.size = Convert.ToInt32(childnode.InnerText);
                        break;
                }
            }
            WebFW_Info.Add(webfw);
        }


        /// <summary>
        /// Logs the node to the console, then treats each direct child as one firmware record.
        /// Deeper levels are not walked, so the file must be laid out as root, then records, then
        /// fields.
        /// </summary>
        private void DisplayWebFWNodes(XmlNode node)
        {

            if (node.NodeType == XmlNodeType.Text)
            {
                Console.WriteLine("Type = [" + node.NodeType.ToString() + "] Value = " + node.Value);
            }
            else
            {
                Console.WriteLine("Type = [" + node.NodeType.ToString() + "] Name = " + node.Name);
            }

            //write each attribute's name and value
            if (node.Attributes != null && (node.Attributes.Count > 0))
            {
                foreach (XmlAttribute attr in node.Attributes)
                {
                    Console.WriteLine("Attribute Name = " + attr.Name + "; Attribute Value = " + attr.Value);
                }
            }

            //process each sub node
            foreach (XmlNode node1 in node.ChildNodes)
            {
                DisplayWebFWNodes_Sub(node1);
            }

        }

        public void Web_GetInfo()
        {
            // Keeps the assembly's folder including its final backslash; for example,
            // C:\App\tool.exe gives C:\App\. With no backslash, LastIndexOf returns -1 and the
            // path becomes empty, so the file lands in the current directory.
            string binpath = Assembly.GetExecutingAssembly().Location;
            int x = binpath.LastIndexOf('\\');
            binpath = binpath.Substring(0, x + 1);

            // Cleared before the download, so a failed download leaves WebFW_Info empty rather
            // than stale.
            WebFW_Info.Clear();
            // A return of 0 is treated as a failed download, and parsing is skipped.
            if (HTTP_DL_LIB.Get_File_By_HTTP_Request_2(
                     VersionList, binpath + "version.xml") == 0)
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            // A null XmlResolver keeps the loader from fetching external DTDs or entities that the
            // downloaded file refers to.
            doc.XmlResolver = null;
            doc.Load(Path.Combine(binpath, "version.xml"));


            //receive xml file root element
            XmlNode root = doc.DocumentElement;
            DisplayWebFWNodes(root);

        }

        /// <summary>
        /// Returns the content length from a header request for URL and puts the header text in
        /// mFHeader. Callers treat 0 as the file being absent.
        /// </summary>
        public int Check_WEB_Exists(string URL, out string mFHeader)
        {
            string result = null;
            int contentLen = 0;
            HTTP_DL_LIB.Get_File_Header_VIA_HTTP(URL, out contentLen, out result);
            mFHeader = result;
            return contentLen;

        }



        /// <summary>
        /// Returns 99 for a model in no case; otherwise it returns the flash routine's result. The
        /// chosen file is first copied over FW.BIN in the current working directory, which every
        /// routine here reads, and the one-second pause follows that copy. ModelMapFlash must have
        /// run first for the NovaFlash and Realtek cases, since they read the fields it sets.
        /// </summary>
        public int UpdateMonitorFW(All_Monitor A_MonitorDev, string model, string fw_name)
        {
            int res = 99;
            string Source = fw_name;
            string Target = "FW.BIN";

            DdcNative.Monitor_Handle dd = HandleConvert(A_MonitorDev);


            File.Copy(Source, Target, true);

            System.Threading.Thread.Sleep(1000);
            switch (model)
            {
                case "M27QA":
                    {
                        res = DdcNative.VIA_RTK_fnNewFlashBIOS(A_MonitorDev.A3_dev_handle, A_MonitorDev.Rflash_srcType, A_MonitorDev.realtek_handle, (UInt16)A_MonitorDev.Rflash_vid, (UInt16)A_MonitorDev.Rflash_pid, A_MonitorDev.Rflash_BootCode, "FW.BIN");
                        break;
                    }
                case "M27F A":
                case "M27Q P":
                    {
                        // The MTK cases differ only in the size they pass: 2048 × 1024 = 2,097,152
                        // bytes here, and 3072 × 1024 = 3,145,728 bytes for the next pair.
                        res = DdcNative.MTKFlash(A_MonitorDev.A3_dev_handle, "FW.BIN", 2048 * 1024);
                        break;

                    }
                case "MO34WQC":
                case "MO34WQC2":
                    {
                        res = DdcNative.MTKFlash(A_MonitorDev.A3_dev_handle, "FW.BIN", 3072 * 1024);
                        break;

                    }
                case "G32QC A":
                case "G32QC A_1":
                case "M27Q":
                case "G32QC":
                case "FI25F":
                case "M27F":
                case "G27F":
                case "G27Q":
                case "G27F 2":
                case "G24F":
                case "G24F 2":
                case "G27FC A":
                case "G27FC V2":
                    {
                        res = DdcNative.VIA_NovaFlash(A_MonitorDev.via_dev_handle, "FW.BIN", A_MonitorDev.NovaFlash_Part, A_MonitorDev.NovaFlash_Monitor_Model);
                        break;
                    }
                case "M27Q_1":
                case "M32Q":
                case "M32QC":
                case "G32QC A_2":
                case "M28U":
                case "M27Q X":
                case "M27Q X_1":
                case "M34WQ":
                case "M32U":
                case "M32U_1":
                case "M32UC":
                case "FI27Q-X":
                case "FI32Q":
                case "FI32U":
                case "FI32Q X":
                case "FV43U":
                case "FO48U":
                case "M27U":
                case "M27UA":
                case "FO42U":
                case "CO49DQ":
                case "FO32U":
                case "FO32U2":
                case "FO32U2P":
                case "FO27Q3":
                case "FO27Q2":
                case "M32UP":
                    {
                        res = (int)DdcNative.RTK_fnNewFlashBIOS(A_MonitorDev.Rflash_srcType, A_MonitorDev.realtek_handle, (UInt16)A_MonitorDev.Rflash_vid, (UInt16)A_MonitorDev.Rflash_pid, A_MonitorDev.Rflash_BootCode, "FW.BIN");
                        break;
                    }
            }

            return res;
        }


    }//partial
}//OSDSidekick
