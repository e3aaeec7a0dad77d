/*
 * Reads, writes and watches the per-user AmbientLightingEnabled DWORD values under
 * Software\Microsoft\Lighting and its Devices subkeys. The static get and set methods act on
 * single device keys located from a device ID string. Start_Reg_Monitor takes a snapshot of the
 * root value and every device value, then starts a background thread that blocks on native
 * registry change notifications. After each notification, Process_Reg_Event re-reads the snapshot
 * and raises Reg_Change_Event when the sequence of values differs. Reg_List is the state shared
 * between the snapshot and the monitor thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Threading;
using GCC_Main_COMM_Fun;
using Microsoft.Win32;

namespace Dynamic_Lighting_Fun_Lib
{ 
    public delegate void Reg_Change_Event_Handler(List<Dynamic_Lighting_REG_Class> Reg_Info);

    /// <summary>
    /// Compares entries by AmbientLightingEnabled_value alone and ignores Reg_Key and is_Root_Key.
    /// So two snapshots with values [1, 0] count as equal even when the keys behind them differ.
    /// </summary>
    public class Dynamic_Lighting_REG_Class_Comparer : IEqualityComparer<Dynamic_Lighting_REG_Class>
    {
        public bool Equals(Dynamic_Lighting_REG_Class x, Dynamic_Lighting_REG_Class y)
        {
            if (ReferenceEquals(x, y)) return true;

            if (x is null || y is null) return false;

            return x.AmbientLightingEnabled_value == y.AmbientLightingEnabled_value;
        }

        public int GetHashCode(Dynamic_Lighting_REG_Class obj)
        {
            return obj == null ? 0 : obj.AmbientLightingEnabled_value.GetHashCode();
        }
    }


    public class Dynamic_Lighting_REG_Class 
    {
        public string Reg_Key { get; set; }
        public int AmbientLightingEnabled_value { get; set; }

       

        public bool is_Root_Key { get;set; }

        /// <summary>
        /// Equality and the hash use only the value, matching the comparer; null or an object of
        /// another type is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Dynamic_Lighting_REG_Class && AmbientLightingEnabled_value == ((Dynamic_Lighting_REG_Class)obj).AmbientLightingEnabled_value;
        }

        public override int GetHashCode()
        {
            return AmbientLightingEnabled_value.GetHashCode();
        }


    }

    public class Registry_Tool_Fun_Class
    {
        public event Reg_Change_Event_Handler Reg_Change_Event;
        private string Base_key = @"Software\Microsoft\Lighting\Devices\";
        private string Value_Name = @"AmbientLightingEnabled";
       
        private string Device_ID_Key = "";
        /// <summary>
        /// Process_Reg_Event replaces this list rather than modifying it, so a list returned
        /// earlier by Start_Reg_Monitor keeps its old contents after a change.
        /// </summary>
        private List<Dynamic_Lighting_REG_Class> Reg_List = new List<Dynamic_Lighting_REG_Class>();
        private Thread Reg_Thread;

        /// <summary>
        /// Removes the \\? prefix from the device ID and appends the rest directly to the Devices
        /// path, so an ID starting with \\?\ yields Software\Microsoft\Lighting\Devices\ followed
        /// by the remainder. The key is read through the 64-bit view of the current-user hive.
        /// Because every exception is swallowed, the result is 0 when the value is absent, when the
        /// key cannot be opened, or when the value is not a DWORD.
        /// </summary>
        public static int Get_Dynamic_Light_Reg_Status(string USB_ID, string Key_name)
        {
            int Result = 0;
            try
            {
                USB_ID = USB_ID.Replace("\\\\?", "");
                string Dev_key = @"Software\Microsoft\Lighting\Devices" + USB_ID;
                RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                RegistryKey sk = rk.OpenSubKey(Dev_key, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);   
                if (sk != null)
                {
                    Result = (int)(sk.GetValue(Key_name, 0));
                }
                sk.Close();
                rk.Close();
            }
            catch (Exception)
            {

            }

            return Result;
        }

        /// <summary>
        /// Finds device keys by substring: every Devices subkey whose name occurs inside USB_ID
        /// gets the value. An ID matching several subkey names updates all of them, and an empty ID
        /// updates none. Failures are logged rather than thrown.
        /// </summary>
        public static void Set_Dynamic_Light_Reg_Status(string USB_ID, int Status_value, string Key_name)
        {
            try
            {
                string sBase_Dev_Key = @"Software\Microsoft\Lighting\Devices";
                RegistryKey Devkey = Registry.CurrentUser.OpenSubKey(sBase_Dev_Key, true);
                if (Devkey != null)
                {
                    string[] ChildKeyNamesstr = Devkey.GetSubKeyNames();
                    foreach (string temp_Item in ChildKeyNamesstr)
                    {
                        if (USB_ID.Contains(temp_Item))
                        {
                            Set_Dynamic_Light_Reg_Status_2("Devices\\" + temp_Item, Status_value, Key_name);
                        }
                    }

                    Devkey.Close();
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Set_Dynamic_Light_Status", ex.Message);
            }
        }

        /// <summary>
        /// Here USB_ID is a path relative to Software\Microsoft\Lighting, such as Devices\ plus a
        /// subkey name; the value is written as a DWORD through the 64-bit view.
        /// </summary>
        private static void Set_Dynamic_Light_Reg_Status_2(string USB_ID, int Status_value, string Key_name)
        {
            try
            {
                // 寫入 Dev key
                string sDevkey = @"Software\Microsoft\Lighting\";
                USB_ID = USB_ID.Replace("\\\\?", "");
                sDevkey += USB_ID;
                RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                RegistryKey sk = rk.OpenSubKey(sDevkey, true);
                // The write is skipped when the value already matches. A missing value does not
                // match, so a key without the value is written as well.
                if ((sk != null) && ((sk.GetValue(Key_name) as int?) != Status_value))
                {
                    sk.SetValue(Key_name, Status_value, RegistryValueKind.DWord);
                }
                sk.Close();
                rk.Close();
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Set_Dynamic_Light_Status", ex.Message);
            }
        }

        /// <summary>
        /// The snapshot is taken before the thread starts because Process_Reg_Event compares each
        /// new enumeration against Reg_List. As a background thread, the monitor does not keep the
        /// process alive. Each call starts another monitor thread.
        /// </summary>
        public List<Dynamic_Lighting_REG_Class> Start_Reg_Monitor()
        {
            try
            {
                Enum_Reg_List(ref Reg_List);
                Reg_Thread = new Thread(new ParameterizedThreadStart(Reg_Monitor_Thread_Fun));
                Reg_Thread.IsBackground = true;
                Reg_Thread.Start(Base_key);
            }
            catch (Exception ex)
            {

            }

            return Reg_List;
        }

        private void Reg_Monitor_Thread_Fun(object Key_Name)
        {
            string Key_Dev_Path = (string)Key_Name;
            Start_monitoring_registry(Key_Dev_Path);
        }

        /// <summary>
        /// Lists the root entry first when Software\Microsoft\Lighting exists, then one entry per
        /// Devices subkey in the order GetSubKeyNames returns. A missing value reads as 0, and a
        /// subkey that cannot be opened is still listed with value 0. Any exception empties the
        /// list, so the caller sees zero entries rather than a partial list.
        /// </summary>
        private void Enum_Reg_List(ref List<Dynamic_Lighting_REG_Class> Arg_List)
        {

            Arg_List.Clear();   
            try
            {
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Lighting\");
                if (rk != null)
                {
                    Dynamic_Lighting_REG_Class New_Item = new Dynamic_Lighting_REG_Class();
                    New_Item.is_Root_Key = true;
                    New_Item.Reg_Key = @"Software\Microsoft\Lighting\";
                    New_Item.AmbientLightingEnabled_value = (int)(rk.GetValue(Value_Name,0));
                    Arg_List.Add(New_Item);
                }
                RegistryKey Devkey = Registry.CurrentUser.OpenSubKey(Base_key);
                if (Devkey != null)
                {
                    string[] ChildKeyNamesstr = Devkey.GetSubKeyNames();
                    foreach (string temp_Item in ChildKeyNamesstr)
                    {
                        Dynamic_Lighting_REG_Class New_Item = new Dynamic_Lighting_REG_Class();
                        New_Item.is_Root_Key = false;
                        New_Item.Reg_Key = Base_key + temp_Item;
                        RegistryKey sk = Devkey.OpenSubKey(temp_Item);
                        if (sk != null)
                        {
                            New_Item.AmbientLightingEnabled_value = (int)(sk.GetValue(Value_Name, 0));
                            sk.Close();
                        }
                        // 添加到List 中 
                        Arg_List.Add(New_Item);
   
                    }
                    Devkey.Close();
                }

            }
            catch (Exception ex)
            {
                Arg_List.Clear();  
            }
        }



        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int RegOpenKeyEx(UIntPtr hKey, string subKey, int options, int sam, out IntPtr phkResult);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int RegNotifyChangeKeyValue(IntPtr hKey, bool bWatchSubtree, int dwNotifyFilter, IntPtr hEvent, bool fAsynchronous);

        private void Start_monitoring_registry(string Key_Name)
        {


            try
            {
                // Together these form the access mask: 0x0010 is KEY_NOTIFY, which
                // RegNotifyChangeKeyValue requires, plus KEY_QUERY_VALUE and READ_CONTROL.
                int subKeyPath = 0x00000010;
                int keyQueryValue = 0x0001;
                int keyRead = 0x00020000;

                IntPtr hKey;
                int sam = keyRead | keyQueryValue | subKeyPath;

                // 0x80000001 is the predefined HKEY_CURRENT_USER handle, so Key_Name is opened in
                // the current-user hive, the same hive Enum_Reg_List reads.
                UIntPtr HkeyLocalMachine = new UIntPtr(0x80000001);


                string subKey = Key_Name;

                // RegOpenKeyEx returns 0 on success; if the key cannot be opened, the thread ends
                // without monitoring.
                if(RegOpenKeyEx(HkeyLocalMachine, subKey, 0, sam, out hKey)== 0)
                {
                    var handle = new AutoResetEvent(false);
                    // An asynchronous RegNotifyChangeKeyValue registration signals the event once,
                    // so it is renewed on every pass, and the AutoResetEvent clears itself when
                    // WaitOne returns. With bWatchSubtree true, a change in any device subkey
                    // signals. The root value under Software\Microsoft\Lighting is re-read only
                    // when something under Devices changes.
                    while (true)
                    {
                        // 開始監聽註冊表
                        int dwFilter = 0x00000001 | 0x00000002 | 0x00000004;  // REG_NOTIFY_CHANGE_NAME | REG_NOTIFY_CHANGE_ATTRIBUTES | REG_NOTIFY_CHANGE_LAST_SET
                        if (RegNotifyChangeKeyValue(hKey, true, dwFilter, handle.SafeWaitHandle.DangerousGetHandle(), true) == 0)
                        {
                            handle.WaitOne();
                            Process_Reg_Event();

                        }
                    }

                }
            }
            catch (Exception ex)
            {
               
            }


        }
        /// <summary>
        /// Runs on the monitor thread, so Reg_Change_Event handlers are invoked there. A change is
        /// reported when the entry count or any value differs in order; for example, a new device
        /// key with value 0 turns [1, 1] into [1, 1, 0] and raises the event. If enumeration fails,
        /// the new list is empty and counts as a change unless the old list was empty too.
        /// </summary>
        private void Process_Reg_Event()
        {
            List<Dynamic_Lighting_REG_Class> Reg_List_Temp = new List<Dynamic_Lighting_REG_Class>();
            Enum_Reg_List(ref Reg_List_Temp);
            if (!Reg_List.SequenceEqual(Reg_List_Temp, new Dynamic_Lighting_REG_Class_Comparer()))  // 差異 
            {
                Reg_List = Reg_List_Temp;
                if (Reg_Change_Event != null)
                    Reg_Change_Event(Reg_List);
            }
        }




    }


}
