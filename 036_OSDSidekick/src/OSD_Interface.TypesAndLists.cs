using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace OSDSidekick
{
    public partial class OSD_Interface
    {
        /// <summary>
        /// One monitor as the scan found it. A struct: callers copy an entry out of MonitorDev,
        /// edit the copy and store it back.
        /// </summary>
        public struct All_Monitor
        {
            public int via_or_realtek;
            public IntPtr via_dev_handle;
            public IntPtr A3_dev_handle;
            public int realtek_handle;
            public int genesys_handle;
            public IntPtr MS_Handle;
            public Monitor_Handle m_handle;
            public string win_name;
            public string Soc_model;
            public string Soc_ProductID;
            public byte Soc_num;
            public string ModelMapID;
            public string Win_ID_Map_model;
            public string fw_version;
            public int HDIM_USB;
            public int not_sure_flag;
            public int Selected;
            public int update_flag;
            public int Scaler_number;
            public int DDC_Type;
            public int PRISATRO_GBT_flag;
            public int PictureModeType;
            public int current_picture_mode;
            public List<PictureModeEntry> PictureMode_ID;
            public int Quick_SW_Type;
            public List<Qucik_Switch> quick_sw;
            public int HOTKEY_Type;
            public List<HOTKEY> monitor_hotkey;
            public List<DdcCiFeature> monitor_ddc;
            public int KVM_Support_Flag;
            public int KVM_Enable_Flag;
            public ushort KVM_BC;
            public ushort KVMB_Input;
            public ushort KVMC_Input;
            public ANC ANC_Support_Flag;
            public int ANC_ON_OFF;
            public int ANC_MIC_Position;
            public int ANC_NC_LEVEL;
            public int NovaFlash_Part;
            public int NovaFlash_Monitor_Model;
            public int Rflash_srcType;
            public int Rflash_vid;
            public int Rflash_pid;
            public bool Rflash_BootCode;
        }

        /// <summary>
        /// Which back end reaches the monitor (index, as in DdcNative) and its handle there.
        /// </summary>
        public struct Monitor_Handle
        {
            public int index;
            public IntPtr VIA;
            public IntPtr MTK;
            public int Realtek;
            public int Genesys;
            public IntPtr MS;
        }

        /// <summary>
        /// One global hotkey: reg is the id it is registered under, ctrl the modifier flags and
        /// vk_key the virtual key; DDC_ID and DDC_value are the feature and value SetHotKeyFun runs.
        /// The combo ids are the positions of the modifier and key in CTRL_ALL and VK_ALL.
        /// </summary>
        public struct HOTKEY
        {
            public int id;
            public string title;
            public int ctrl;
            public int vk_key;
            public int ctrl_combo_id;
            public int vk_key_combo_id;
            public int reg;
            public byte selected;
            public byte DDC_ID;
            public ushort DDC_value;

            // The table passes true for every entry (each is offered to the user).
            public HOTKEY(int id, string title, int ctrl, int vk_key, int ctrl_combo_id, byte vk_key_combo_id, int reg, bool offered, byte selected, byte DDC_ID, ushort DDC_value)
            {
                this.id = id;
                this.title = title;
                this.ctrl = ctrl;
                this.vk_key = vk_key;
                this.ctrl_combo_id = ctrl_combo_id;
                this.vk_key_combo_id = vk_key_combo_id;
                this.reg = reg;
                this.selected = selected;
                this.DDC_ID = DDC_ID;
                this.DDC_value = DDC_value;
            }
        }

        /// <summary>A modifier choice; value is its RegisterHotKey flags.</summary>
        public struct ControlKey
        {
            public int id;
            public string alpha;
            public int value;
            public ControlKey(int id, string alpha, int value) { this.id = id; this.alpha = alpha; this.value = value; }
        }

        /// <summary>A key choice; value is its virtual-key code.</summary>
        public struct VirtualKey
        {
            public int id;
            public string alpha;
            public int value;
            public VirtualKey(int id, string alpha, int value) { this.id = id; this.alpha = alpha; this.value = value; }
        }

        /// <summary>A hotkey registered with Windows: the window message carries reg.</summary>
        public struct REGKEY
        {
            public int reg;
            public uint vk_key;
            public uint ctrl;
        }

        /// <summary>One record of the web firmware list (version.xml).</summary>
        public struct WebFW
        {
            public string Model;
            public string FW_Ver;
            public string Date;
            public int size;
        }

        public struct ms_data
        {
        }

        /// <summary>One record of all_hwm.xml.</summary>
        public struct HardwareSensor
        {
            public string type;
            public string Title;
            public string Value;
            public string Unit;
        }

        /// <summary>The PC readings the dashboard sends to the monitor.</summary>
        public struct SIV_Array
        {
            public string CPU_temp, CPU_freq, CPU_fan, CPU_usage, GPU_temp, GPU_freq, GPU_fan, GPU_usage, Mouse_DPI;
        }

        /// <summary>One row of hdmi_productid_model.</summary>
        public struct ProductID_Model
        {
            public string product_id;
            public string model;
            public int hdmi_flag;
            public int PRISATRO_GBT_Flag;
            public int KVM;
            public int DDC_TYPE;
            public int HotkeyIndex;
            public int PictureModeType;
            public int quick_switch_type_index;

            public ProductID_Model(string product_id, string model, int hdmi_flag, int PRISATRO_GBT_Flag, int KVM, int DDC_TYPE, int HotkeyIndex, int PictureModeType, int quick_switch_type_index)
            {
                this.product_id = product_id;
                this.model = model;
                this.hdmi_flag = hdmi_flag;
                this.PRISATRO_GBT_Flag = PRISATRO_GBT_Flag;
                this.KVM = KVM;
                this.DDC_TYPE = DDC_TYPE;
                this.HotkeyIndex = HotkeyIndex;
                this.PictureModeType = PictureModeType;
                this.quick_switch_type_index = quick_switch_type_index;
            }
        }

        /// <summary>
        /// One quick-switch choice: id is its position, alpha_id its label in the language table,
        /// command_value what the monitor is sent and reports.
        /// </summary>
        public struct Qucik_Switch
        {
            public int id;
            public string alpha;
            public int alpha_id;
            public int command_value;
            public Qucik_Switch(int id, string alpha, int alpha_id, int command_value)
            {
                this.id = id;
                this.alpha = alpha;
                this.alpha_id = alpha_id;
                this.command_value = command_value;
            }
        }

        /// <summary>
        /// One monitor setting: ItemID is the feature id of SetMonitorFunc, current its value
        /// (starting at the table's default, the last argument).
        /// </summary>
        public struct DdcCiFeature
        {
            public byte ItemID;
            public string title;
            public int current;
            public DdcCiFeature(byte ItemID, string title, ushort step, int max, int min, ushort current)
            {
                this.ItemID = ItemID;
                this.title = title;
                this.current = current;
            }
        }

        /// <summary>One picture mode of a model: its list position, name and mode command.</summary>
        public struct PictureModeEntry
        {
            public int Mode_ID;
            public string Mode_Name;
            public int value;
        }

        /// <summary>
        /// The hotkeys a monitor offers: the non-empty entries of its hotkey_type row (HOTKEY_Type).
        /// </summary>
        public List<HOTKEY> FillHOTKEYList(ref All_Monitor A_MonitorDev)
        {
            List<HOTKEY> list = new List<HOTKEY>();
            for (int j = 0; j < hotkey_type.GetLength(1); j++)
            {
                if (hotkey_type[A_MonitorDev.HOTKEY_Type, j].id != -1)
                    list.Add(hotkey_type[A_MonitorDev.HOTKEY_Type, j]);
            }
            return list;
        }

        /// <summary>
        /// Applies the user's bindings saved in a HOTKEY*.xml file: each &lt;Key id=".." selected=".."
        /// ctrl=".." vk_key=".." ctrl_combo_id=".." vk_key_combo_id=".."/&gt; updates the hotkey with
        /// that id. A missing file leaves the list as it is.
        /// </summary>
        public void LoadHotKeyXML(ref List<HOTKEY> list, string path)
        {
            if (!File.Exists(path))
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            foreach (XmlElement key in doc.GetElementsByTagName("Key"))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].id.ToString() != key.GetAttribute("id"))
                        continue;
                    HOTKEY hotkey = list[i];
                    hotkey.selected = byte.Parse(key.GetAttribute("selected"));
                    hotkey.ctrl = int.Parse(key.GetAttribute("ctrl"));
                    hotkey.vk_key = int.Parse(key.GetAttribute("vk_key"));
                    hotkey.ctrl_combo_id = int.Parse(key.GetAttribute("ctrl_combo_id"));
                    hotkey.vk_key_combo_id = int.Parse(key.GetAttribute("vk_key_combo_id"));
                    list[i] = hotkey;
                }
            }
        }

        /// <summary>
        /// Saves one binding in the hotkey file beside the assembly (where LoadHotKeyXML reads it):
        /// action Delete (3) unbinds hotkey id, any other action binds it to the modifier at combo1
        /// and the key at combo2 of the choice lists.
        /// </summary>
        public void RefreshHOTKEY(string xml, int action, int id, string name, int combo1, int combo2)
        {
            string filepath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string path = filepath.Substring(0, filepath.LastIndexOf('\\') + 1) + xml;
            XmlDocument doc = new XmlDocument();
            if (File.Exists(path))
                doc.Load(path);
            else
                doc.AppendChild(doc.CreateElement("HOTKEY"));
            XmlElement key = null;
            foreach (XmlElement k in doc.GetElementsByTagName("Key"))
            {
                if (k.GetAttribute("id") == id.ToString())
                    key = k;
            }
            if (key == null)
                key = (XmlElement)doc.DocumentElement.AppendChild(doc.CreateElement("Key"));
            bool bind = action != 3 && combo1 >= 0 && combo1 < ctrl_key.Length && combo2 >= 0 && combo2 < vk_key.Length;
            key.SetAttribute("id", id.ToString());
            key.SetAttribute("name", name);
            key.SetAttribute("selected", bind ? "1" : "0");
            key.SetAttribute("ctrl", bind ? ctrl_key[combo1].value.ToString() : "0");
            key.SetAttribute("vk_key", bind ? vk_key[combo2].value.ToString() : "0");
            key.SetAttribute("ctrl_combo_id", bind ? combo1.ToString() : "-1");
            key.SetAttribute("vk_key_combo_id", bind ? combo2.ToString() : "-1");
            doc.Save(path);
        }

        /// <summary>
        /// Registers a hotkey on the host window and remembers it in reg_key, so the host's
        /// WM_HOTKEY (SET 179) finds its keys again. False when Windows refuses it or has no
        /// hotkey service here.
        /// </summary>
        public bool RegisterHotKey_SK(IntPtr hWnd, int reg, uint ctrl, uint vk)
        {
            reg_key.RemoveAll(k => k.reg == reg);
            reg_key.Add(new REGKEY { reg = reg, ctrl = ctrl, vk_key = vk });
            try
            {
                return DdcNative.RegisterHotKey(hWnd, reg, ctrl, vk);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool UnregisterHotKey_SK(IntPtr hWnd, int reg)
        {
            reg_key.RemoveAll(k => k.reg == reg);
            try
            {
                return DdcNative.UnregisterHotKey(hWnd, reg);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the custom-mode colour settings (local dimming, overclock, the three enhances and
        /// the 6-axis hue and saturation) from the monitor into monitor_ddc.
        /// </summary>
        public void Fill6Axi(ref All_Monitor A_MonitorDev)
        {
            DdcNative.Monitor_Handle h = HandleConvert(A_MonitorDev);
            for (int i = 0; i < A_MonitorDev.monitor_ddc.Count; i++)
            {
                DdcCiFeature feature = A_MonitorDev.monitor_ddc[i];
                switch (feature.title)
                {
                    case "Local Dimming": feature.current = DdcNative.GetLocalDimming(h, A_MonitorDev.DDC_Type); break;
                    case "OverClock": feature.current = DdcNative.GetOverClock(h); break;
                    case "Light Enhance": feature.current = DdcNative.GetLightEnhance(h); break;
                    case "Color Enhance": feature.current = DdcNative.GetColorEnhance(h); break;
                    case "Dark Enhance": feature.current = DdcNative.GetDarkEnhance(h); break;
                    case "R Saturation": feature.current = DdcNative.GetRSaturation(h); break;
                    case "R Hue": feature.current = DdcNative.GetRHue(h); break;
                    case "G Saturation": feature.current = DdcNative.GetGSaturation(h); break;
                    case "G Hue": feature.current = DdcNative.GetGHue(h); break;
                    case "B Saturation": feature.current = DdcNative.GetBSaturation(h); break;
                    case "B Hue": feature.current = DdcNative.GetBHue(h); break;
                    case "C Saturation": feature.current = DdcNative.GetCSaturation(h); break;
                    case "C Hue": feature.current = DdcNative.GetCHue(h); break;
                    case "M Saturation": feature.current = DdcNative.GetMSaturation(h); break;
                    case "M Hue": feature.current = DdcNative.GetMHue(h); break;
                    case "Y Saturation": feature.current = DdcNative.GetYSaturation(h); break;
                    case "Y Hue": feature.current = DdcNative.GetYHue(h); break;
                    default: continue;
                }
                A_MonitorDev.monitor_ddc[i] = feature;
            }
        }

        /// <summary>The quick-switch choices of the monitor's layout row (Quick_SW_Type).</summary>
        public List<Qucik_Switch> FillQuickSW(ref All_Monitor A_MonitorDev)
        {
            List<Qucik_Switch> list = new List<Qucik_Switch>();
            for (int j = 0; j < Quick_Switch_Type.GetLength(1); j++)
            {
                if (Quick_Switch_Type[A_MonitorDev.Quick_SW_Type, j].id != -1)
                    list.Add(Quick_Switch_Type[A_MonitorDev.Quick_SW_Type, j]);
            }
            return list;
        }

        /// <summary>
        /// The picture modes of the model's layout (PictureModeType), in the order of its OSD; the
        /// monitor reports the mode in use by that position, which is also the mode command.
        /// </summary>
        public List<PictureModeEntry> FillPicture(ref All_Monitor A_MonitorDev)
        {
            string[] names;
            switch ((picture_mode)A_MonitorDev.PictureModeType)
            {
                case picture_mode.Common_Mode:
                case picture_mode.Common_DCR:
                    names = new[] { "Standard", "Gaming", "Movie", "Reader", "sRGB", "Custom", "ECO" };
                    break;
                case picture_mode.FHD:
                case picture_mode.Common_Mode_EX:
                case (picture_mode)8:
                    names = new[] { "Standard", "FPS", "MOBA", "RPG", "Racing", "Movie", "Reader", "sRGB", "Custom", "ECO" };
                    break;
                case picture_mode.Arcade:
                    names = new[] { "Standard", "Arcade", "FPS", "RTS/RPG", "Movie", "Reader", "sRGB", "Vivid", "Custom 2", "Custom 3" };
                    break;
                case picture_mode.FPS:
                    names = new[] { "Standard", "Seltevia", "FPS", "RTS/RPG", "Movie", "Reader", "sRGB", "Custom 1", "Custom 2", "Custom 3" };
                    break;
                case picture_mode.FPS_LD:
                    names = new[] { "Standard", "Arcade", "FPS", "RTS/RPG", "Movie", "Reader", "sRGB", "Custom 1", "Custom 2", "Custom 3" };
                    break;
                case picture_mode.FPS_LDHigh:
                    names = new[] { "Standard", "FPS", "RTS/RPG", "Movie", "Reader", "sRGB", "Custom 1", "Custom 2", "Custom 3" };
                    break;
                default:
                    names = new[] { "Standard" };
                    break;
            }
            List<PictureModeEntry> list = new List<PictureModeEntry>();
            for (int i = 0; i < names.Length; i++)
                list.Add(new PictureModeEntry { Mode_ID = i, Mode_Name = names[i], value = i });
            return list;
        }

        /// <summary>
        /// The quick-switch choice (its id) whose command the monitor reports; 0 when none matches.
        /// </summary>
        public ushort quick_switch_func2alphID(ref All_Monitor A_MonitorDev, ushort value)
        {
            foreach (Qucik_Switch choice in A_MonitorDev.quick_sw)
            {
                if (choice.command_value == value)
                    return (ushort)choice.id;
            }
            return 0;
        }
    }
}
