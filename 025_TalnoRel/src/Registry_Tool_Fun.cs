/*
 * Reads, rewrites and watches lighting registry data under
 * HKEY_CURRENT_USER\Software\Microsoft\Lighting. Set_DL_Providers_Order finds entries whose data
 * equals DL_AP_Name through Enum_DL_Providers_Reg, and Set_Order swaps each into value slot "1" or
 * "2". Other static methods read or write one DWORD in a device key, or in the root key plus the
 * matching device keys. An instance keeps Reg_List, a snapshot of the root and per-device values,
 * and Start_Reg_Monitor starts a thread that waits for native change notifications on the Devices
 * subtree, rebuilds the snapshot and raises Reg_Change_Event when a value differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Threading;
using GCC_Main_COMM_Fun;
namespace TalnoRel
{
    public class Registry_Tool_Fun
    {
        static string DL_AP_Name = "65d483df-b37e-4fcf-94de-8b795233db63_1mmjbktjj1mkp";

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegOpenKeyEx(UIntPtr hKey, string subKey, int options, int sam, out IntPtr phkResult);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegNotifyChangeKeyValue(IntPtr hKey, bool bWatchSubtree, int dwNotifyFilter, IntPtr hEvent, bool fAsynchronous);

        Thread Reg_Thread;

        public event Reg_Change_Event_Handler Reg_Change_Event;

        /// <summary>
        /// Locates one registry value: its key path, its value name and the string data read from
        /// it.
        /// </summary>
        public class Reg_Ap_Class
        {
            public string Key_name { get; set; }
            public string Value_name { get; set; }
            public string AP_name { get; set; }

        }

        /// <summary>
        /// Collects matches from two levels: the given key's own values, and the values of each
        /// subkey's Providers child. The second-level Key_name is plain concatenation, so the path
        /// must end in a backslash: "...\Devices\" with subkey "X" gives
        /// "...\Devices\X\Providers\".
        /// </summary>
        public static List<Reg_Ap_Class> Enum_DL_Providers_Reg(string Set_Reg_Key_path)
        {
            List<Reg_Ap_Class> lstApList = new List<Reg_Ap_Class>();
            try
            {
                Microsoft.Win32.RegistryKey Set_Reg_Key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Set_Reg_Key_path);
                if (Set_Reg_Key != null)
                {
                    foreach (var itemValue in Set_Reg_Key.GetValueNames())
                    {
                        Reg_Ap_Class Ap_Class_Obj = new Reg_Ap_Class();
                        Ap_Class_Obj.Value_name = itemValue;
                        Ap_Class_Obj.Key_name = Set_Reg_Key_path;
                        Ap_Class_Obj.AP_name = Set_Reg_Key.GetValue(itemValue) as string;
                        if (Ap_Class_Obj.AP_name.CompareTo(DL_AP_Name) == 0)
                        {
                            lstApList.Add(Ap_Class_Obj);
                        }
                    }

                    foreach (var itemKey in Set_Reg_Key.GetSubKeyNames())
                    {
                        var vidpid_Key = Set_Reg_Key.OpenSubKey(itemKey + @"\Providers\");
                        if(vidpid_Key != null)
                        {
                            foreach (var itemValue in vidpid_Key.GetValueNames())
                            {
                                Reg_Ap_Class Ap_Class_Obj = new Reg_Ap_Class();
                                Ap_Class_Obj.Value_name = itemValue;
                                Ap_Class_Obj.Key_name = Set_Reg_Key_path + itemKey + @"\Providers\";
                                Ap_Class_Obj.AP_name = vidpid_Key.GetValue(itemValue) as string;
                                if (Ap_Class_Obj.AP_name.CompareTo(DL_AP_Name) == 0)
                                {
                                    lstApList.Add(Ap_Class_Obj);
                                }
                            }
                            vidpid_Key.Close();
                        }
                        
                    }

                    Set_Reg_Key.Close();
                }
            }
            catch (Exception)
            {
                // Any failure discards the matches found so far, so callers get either the full
                // list or an empty one.
                lstApList.Clear();
            }

            return lstApList;
        }

        /// <summary>
        /// Swaps each entry with whatever occupies value name "1" (Order true) or "2" (false) in
        /// the same key. Example: "1"="A" and "5"=DL_AP_Name with Order true become "1"=DL_AP_Name
        /// and "5"="A". Nothing changes when the slot is missing, empty or already holds
        /// DL_AP_Name.
        /// </summary>
        static void Set_Order(ref List<Reg_Ap_Class> Ap_List, bool Order = true)
        {
            try
            {
                string oper_val = "1";
                string mapvalue = "";
                foreach (var item in Ap_List)
                {
                    if(Order == true)
                    {
                        oper_val = "1";
                    }
                    else
                    {
                        oper_val = "2";
                    }
                    Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(item.Key_name, true);
                    if (key != null)
                    {
                        // A missing slot reads as the "" default and is skipped, so this method
                        // never creates the slot value.
                        mapvalue = key.GetValue(oper_val, "") as string;
                        if (mapvalue != "")
                        {
                            if(mapvalue != DL_AP_Name)
                            {
                                key.SetValue(oper_val, item.AP_name);
                                key.SetValue(item.Value_name, mapvalue);
                            }
                            
                        }
                    }
                    key.Close();

                }
            }
            catch (Exception)
            {
               
            }
            
        }

        /// <summary>
        /// Runs the enumerate-then-swap pass on the Providers key and then the Devices key, reading
        /// each list fresh; errors are swallowed.
        /// </summary>
        public static void Set_DL_Providers_Order(bool Order = true)
        {
            try
            {
                string set_Reg_key_path = @"Software\Microsoft\Lighting\Providers\";
                string set_Reg_key_path_2 = @"Software\Microsoft\Lighting\Devices\";
                List<string> lstKeyPath = new List<string>();
                lstKeyPath.Add(set_Reg_key_path);
                lstKeyPath.Add(set_Reg_key_path_2);
                foreach (var setPath in lstKeyPath)
                {
                    List<Reg_Ap_Class> Ap_List = Enum_DL_Providers_Reg(setPath);
                    Set_Order(ref Ap_List, Order);
                }

            }
            catch (Exception)
            {
             }
        }

        
        /// <summary>
        /// Returns the Key_name DWORD under the device key, or 0 when the key or value is missing
        /// or reading fails. "\\?" is removed and the rest is appended with no separator, so
        /// "\\?\HID#A" gives "Software\Microsoft\Lighting\Devices\HID#A".
        /// </summary>
        public static int Get_Dynamic_Light_Reg_Status(string USB_ID, string Key_name)
        {
            int ret_value = 0;
            try
            {
                USB_ID = USB_ID.Replace(@"\\?", "");
                string set_Reg_key_path = @"Software\Microsoft\Lighting\Devices" + USB_ID;
                RegistryKey hkml = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Registry64);
                // OpenSubKey returns null when the key is absent, so a read leaves nothing behind.
                RegistryKey hkml_IXTELIO = hkml.OpenSubKey(set_Reg_key_path);
                if (hkml_IXTELIO != null)
                {
                    // The cast needs a DWORD; data of another type throws, and the method returns
                    // 0.
                    ret_value = (int)hkml_IXTELIO.GetValue(Key_name, 0);
                }
                hkml_IXTELIO?.Close();
                hkml.Close();
            }
            catch (Exception ec)
            {

            }
            return ret_value;
        }

        /// <summary>
        /// Writes the root Lighting key first (an empty USB_ID yields that path), then every
        /// Devices subkey whose name contains USB_ID anywhere. "VHF", for example, matches any
        /// subkey with that text. There is no try here, so a registry failure reaches the caller.
        /// </summary>
        public static void Set_Dynamic_Light_Reg_Status_All(string USB_ID, int Status_value, string Key_name)
        {
            Set_Dynamic_Light_Reg_Status("", Status_value, Key_name);
            //search devices
            var set_Reg_key_path = @"Software\Microsoft\Lighting\Devices";
            Microsoft.Win32.RegistryKey Reg_key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(set_Reg_key_path, true);
            if (Reg_key != null)
            {
                foreach (var item in Reg_key.GetSubKeyNames())
                {
                    if(item.IndexOf(USB_ID) != -1)
                    {
                        Set_Dynamic_Light_Reg_Status(@"Devices\" + item, Status_value, Key_name);
                    }
                }
                Reg_key.Close();
            }
        }
        /// <summary>
        /// The path is "Software\Microsoft\Lighting\" plus USB_ID with "\\?" removed, so "" targets
        /// the root key and "Devices\X" targets a device key; the write goes through the 64-bit
        /// view.
        /// </summary>
        public static void Set_Dynamic_Light_Reg_Status(string USB_ID, int Status_value, string Key_name)
        {
            try
            {
                string set_Reg_key_path = @"Software\Microsoft\Lighting\";
                USB_ID = USB_ID.Replace(@"\\?", "");
                set_Reg_key_path += USB_ID;
                RegistryKey hkml = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Registry64);
                RegistryKey hkml_IXTELIO = hkml.OpenSubKey(set_Reg_key_path, true);
                
                if(hkml_IXTELIO != null)
                {
                    // A missing value reads as null and differs from Status_value, so it is created.
                    int? pri_Value = (int?)hkml_IXTELIO.GetValue(Key_name);
                    // An equal value is not rewritten, so no last-set change notification is
                    // raised for it.
                    if(pri_Value != Status_value)
                    {
                        hkml_IXTELIO.SetValue(Key_name, Status_value, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                }
                hkml_IXTELIO.Close();
                hkml.Close();
            }
            catch (Exception ec)
            {
                Log_Fun.Save_to_Log("Set_Dynamic_Light_Status", ec.Message);
            }
        }

        string Base_key = @"Software\Microsoft\Lighting\Devices\";
        string Value_Name = @"AmbientLightingEnabled";
        string Device_ID_Key = "";
        /// <summary>
        /// Last snapshot: the root entry first, then one entry per Devices subkey.
        /// Process_Reg_Event replaces the list object rather than editing it.
        /// </summary>
        List<Dynamic_Lighting_REG_Class> Reg_List = new List<Dynamic_Lighting_REG_Class>();
        /// <summary>
        /// Fills Reg_List on the caller's thread, then starts the background watcher. The returned
        /// list is the initial snapshot; later changes reach callers only through Reg_Change_Event.
        /// </summary>
        public List<Dynamic_Lighting_REG_Class> Start_Reg_Monitor()
        {
            try
            {
                Enum_Reg_List(ref Reg_List);
                Reg_Thread = new Thread(Reg_Monitor_Thread_Fun);
                Reg_Thread.IsBackground = true;
                Reg_Thread.Start(Base_key);
            }
            catch (Exception ec)
            {
            }
            return Reg_List;
        }

        private void Reg_Monitor_Thread_Fun(object Key_Name)
        {
            string Reg_Key_Name = (string)Key_Name;
            Start_monitoring_registry(Reg_Key_Name);
        }

        /// <summary>
        /// Clears the passed list first, then adds the root entry (is_Root_Key true) and one entry
        /// per Devices subkey in GetSubKeyNames order. A missing value, or a subkey that cannot be
        /// opened, gives 0. Any exception, such as a non-DWORD value failing the cast, leaves the
        /// list empty.
        /// </summary>
        private void Enum_Reg_List(ref List<Dynamic_Lighting_REG_Class> Arg_List)
        {
            Arg_List.Clear();
            try
            {
                RegistryKey DL_root = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Lighting\");
                 
                if(DL_root != null)
                {
                    Dynamic_Lighting_REG_Class obj = new Dynamic_Lighting_REG_Class();
                    obj.is_Root_Key = true;
                    obj.Reg_Key = @"Software\Microsoft\Lighting\";
                    obj.AmbientLightingEnabled_value = (int)DL_root.GetValue(Value_Name, 0);
                    Arg_List.Add(obj);
                }
                RegistryKey DL_Device_KEY = Registry.CurrentUser.OpenSubKey(Base_key);
                if (DL_Device_KEY != null)
                {
                    foreach (var subkey in DL_Device_KEY.GetSubKeyNames())
                    {
                        Dynamic_Lighting_REG_Class obj = new Dynamic_Lighting_REG_Class();
                        obj.is_Root_Key = false;
                        obj.Reg_Key = Base_key + subkey;
                        RegistryKey Base_key_Obj = DL_Device_KEY.OpenSubKey(subkey);
                        if (Base_key_Obj != null)
                        {
                            obj.AmbientLightingEnabled_value = (int)Base_key_Obj.GetValue(Value_Name, 0);
                            Base_key_Obj.Close();
                        }
                        Arg_List.Add(obj);
                    }

                    DL_Device_KEY.Close();
                }
            }
            catch (Exception)
            {
                Arg_List.Clear();
            }
           
        }

        /// <summary>
        /// Opens the key with query and notify access in the 64-bit view, then loops forever. Each
        /// pass registers an asynchronous notification for the whole subtree, blocks on the event
        /// and re-reads. A registration signals only once, so it is renewed on every pass. If the
        /// key cannot be opened, the method returns and nothing is watched.
        /// </summary>
        private void Start_monitoring_registry(string Key_Name)
        {
            IntPtr key;
            const int KEY_QUERY_VALUE = 0x0001;
            const int KEY_NOTIFY = 0x0010;
            const int KEY_WOW64_64KEY = 0x00020000;
            const UInt32 HKEY_CURRENT_USER = 0x80000001;
            string path = Key_Name;

            try
            {
                if (RegOpenKeyEx((UIntPtr)HKEY_CURRENT_USER, path, 0, KEY_QUERY_VALUE | KEY_NOTIFY | KEY_WOW64_64KEY, out key) == 0)
                {
                    var resetEvent = new AutoResetEvent(false);

                    while (true)
                    {
                        const int REG_NOTIFY_CHANGE_NAME = 0x00000001;
                        const int REG_NOTIFY_CHANGE_ATTRIBUTES = 0x00000002;
                        const int REG_NOTIFY_CHANGE_LAST_SET = 0x00000004;
                        // Together these cover subkeys being added or removed, key attribute
                        // changes and value writes anywhere under the key.
                        const int FILTER = REG_NOTIFY_CHANGE_NAME | REG_NOTIFY_CHANGE_ATTRIBUTES | REG_NOTIFY_CHANGE_LAST_SET;

                        if (RegNotifyChangeKeyValue(key, true, FILTER, resetEvent.SafeWaitHandle.DangerousGetHandle(), true) == 0)
                        {
                            resetEvent.WaitOne();
                            Process_Reg_Event();
                        }
                    }
                }
            }
            catch (Exception ec)
            {
            }
        }

        /// <summary>
        /// Compares the fresh snapshot with Reg_List position by position, by
        /// AmbientLightingEnabled_value only. A different count or any differing value raises
        /// Reg_Change_Event on the monitor thread. Because only Devices is watched, the root entry
        /// is re-read only when something under Devices changes.
        /// </summary>
        private void Process_Reg_Event()
        {
            List<Dynamic_Lighting_REG_Class> New_Reg_List = new List<Dynamic_Lighting_REG_Class>();
            Enum_Reg_List(ref New_Reg_List);
            if (!Reg_List.SequenceEqual(New_Reg_List, new Dynamic_Lighting_REG_Class_Comparer()))
            {
                Reg_List = New_Reg_List;
                Reg_Change_Event?.Invoke(Reg_List);
            }
        }
    }
}
