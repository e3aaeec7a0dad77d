using System.Collections.Generic;
using System.ComponentModel;
using GBT_Comm_Fun;

namespace ExtLIB_Loader_Lib
{
    /// <summary>One capability of a device and the position in Lib_List of the plug-in that serves it.</summary>
    public class Device_Cap_info_Class
    {
        public Device_Capability_Desp Cap_Desp { get; set; }
        public int UI_Control_Index { get; set; }
    }

    /// <summary>
    /// One device of the host's list: the plug-ins' entries of one category and device ID joined,
    /// with the union of their capabilities. isSync (bound to the sync switch) and
    /// Force_Change_isSync are kept in the "Sync_info" setting as JSON.
    /// </summary>
    public class Device_Info_Class : INotifyPropertyChanged
    {
        private bool Sync_Flag = true;

        public Device_Capability_Desp Device_Cap { get; set; } = new Device_Capability_Desp();
        public List<Device_Cap_info_Class> Caps_List { get; set; } = new List<Device_Cap_info_Class>();
        public bool Force_Change_isSync { get; set; }

        public bool isSync
        {
            get { return Sync_Flag; }
            set
            {
                Sync_Flag = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("isSync"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private static bool Same_Device(Device_Capability_Desp X, Device_Capability_Desp Y)
        {
            return X.Device_Category_ID == Y.Device_Category_ID && X.Device_ID == Y.Device_ID;
        }

        /// <summary>
        /// Adds a plug-in's entry: to the device of the same category and ID when the list has it,
        /// else as a new device whose isSync comes from its saved record (on when it has none).
        /// </summary>
        public static void Add_Device(ref List<Device_Info_Class> Device_List, Device_Capability_Desp Event_Cap, int Lib_Index, List<Device_Info_Class> Saved_List)
        {
            Device_Cap_info_Class Cap_Info = new Device_Cap_info_Class { Cap_Desp = Event_Cap, UI_Control_Index = Lib_Index };
            Device_Info_Class Device = Device_List.Find(X => Same_Device(X.Device_Cap, Event_Cap));
            if (Device == null)
            {
                Device = new Device_Info_Class();
                // A copy, so that what the host adds to its device does not change the plug-in's entry.
                Device.Device_Cap = new Device_Capability_Desp
                {
                    Support_Flag = Event_Cap.Support_Flag,
                    Device_Category_ID = Event_Cap.Device_Category_ID,
                    Device_ID = Event_Cap.Device_ID,
                    Device_Desp_Name = Event_Cap.Device_Desp_Name,
                    Ext_Desp = Event_Cap.Ext_Desp == null ? null : new Dictionary<string, string>(Event_Cap.Ext_Desp)
                };
                Device_Info_Class Saved = Saved_List?.Find(X => X.Device_Cap != null && Same_Device(X.Device_Cap, Event_Cap));
                if (Saved != null)
                {
                    Device.isSync = Saved.isSync;
                }
                Device_List.Add(Device);
            }
            else
            {
                Device.Device_Cap.Support_Flag |= Event_Cap.Support_Flag;
            }
            Device.Caps_List.Add(Cap_Info);
        }

        /// <summary>The devices that have every bit of Cap.</summary>
        public static List<Device_Info_Class> Get_Device_List_From_Cap(Capability_Keys Cap, ref List<Device_Info_Class> Device_List)
        {
            return Device_List.FindAll(X => (X.Device_Cap.Support_Flag & (long)Cap) == (long)Cap);
        }

        /// <summary>Every capability that some device has, one bit each, lowest first.</summary>
        public static List<Capability_Keys> Get_All_Cap(ref List<Device_Info_Class> Device_List)
        {
            long All_Flag = 0;
            foreach (Device_Info_Class Device in Device_List)
            {
                All_Flag |= Device.Device_Cap.Support_Flag;
            }
            return Get_Device_Cap_List(new Device_Capability_Desp { Support_Flag = All_Flag });
        }

        /// <summary>The capabilities of one device, one bit each, lowest first.</summary>
        public static List<Capability_Keys> Get_Device_Cap_List(Device_Capability_Desp Device_Cap)
        {
            List<Capability_Keys> Cap_List = new List<Capability_Keys>();
            for (int Bit = 0; Bit < 32; Bit++)
            {
                if ((Device_Cap.Support_Flag & (1L << Bit)) != 0)
                {
                    Cap_List.Add((Capability_Keys)(1L << Bit));
                }
            }
            return Cap_List;
        }

        /// <summary>
        /// The Lib_List position of the plug-in that serves Cap for this device: the first of its
        /// capabilities that has every bit of Cap; -1 when none.
        /// </summary>
        public static int Find_Lib_Index(Capability_Keys Cap, Device_Capability_Desp Device_Cap, List<Device_Info_Class> Device_List)
        {
            Device_Info_Class Device = Device_List.Find(X => Same_Device(X.Device_Cap, Device_Cap));
            Device_Cap_info_Class Cap_Info = Device?.Caps_List.Find(X => (X.Cap_Desp.Support_Flag & (long)Cap) == (long)Cap);
            return Cap_Info == null ? -1 : Cap_Info.UI_Control_Index;
        }

        /// <summary>The position of this device in Device_List when it has Cap; -1 when not.</summary>
        public static int Get_Device_index(Capability_Keys Cap, Device_Capability_Desp Device_Cap, List<Device_Info_Class> Device_List)
        {
            return Device_List.FindIndex(X => Same_Device(X.Device_Cap, Device_Cap) && (X.Device_Cap.Support_Flag & (long)Cap) == (long)Cap);
        }

        /// <summary>The label of a capability on the feature buttons.</summary>
        public static object Get_Cap_Desp(Capability_Keys Cap)
        {
            switch (Cap)
            {
                case Capability_Keys.DASHBOARD: return "Dashboard";
                case Capability_Keys.GENERAL: return "General";
                case Capability_Keys.HW_INFO: return "HW Info";
                case Capability_Keys.KEYBOARD_TOOL: return "Keyboard Tool";
                case Capability_Keys.LCD: return "LCD Panel";
                case Capability_Keys.AURA_SYNC: return "Macro Center";
                case Capability_Keys.MOUSE_TOOL: return "Mouse Tool";
                case Capability_Keys.RECOVERY: return "Recovery";
                case Capability_Keys.SIDEKICK: return "Sidekick";
                case Capability_Keys.SSD_TOOL: return "SSD Tool";
                case Capability_Keys.UPDATE_CENTER: return "Update Center";
                case Capability_Keys.COOLER: return "Performance";
                case Capability_Keys.RGB: return "RGB Fusion";
                case Capability_Keys.AIB: return "AmbientLED";
                case Capability_Keys.FAN_CONTROL: return "FAN Control";
                case Capability_Keys.AI_NEXUS: return "AI Nexus";
                case Capability_Keys.WI_FI: return "Wi-Fi Compass";
                default: return Cap.ToString();
            }
        }
    }
}
