/*
 * Tests the plug-in loader and the host's device bookkeeping. The first test builds a fake device
 * list through SETUPAPI_DEVICES and a Class_Map.txt next to the executable, and copies this
 * assembly under Lib/TEST_LIB as a plug-in. It then follows a device from search, through the
 * class map and library lookup, to loading ExtLIB_Test_Plugin and passing a SyncUI call back to
 * the host's event. The second test checks how Device_Info_Class merges and indexes capabilities.
 * The third runs Web_Sync_Class against a local HTTP server and registry version values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ExtLIB_Loader_Lib;
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;
using Microsoft.Win32;
using Xunit;

namespace Suite.Tests
{
    // A plug-in as the host loads it; the loader's rules need no WPF element.
    public class ExtLIB_Test_Plugin : IGBT_Usercontrol_Interface
    {
        public List<Device_Capability_Desp> lstEventArgs { get; set; } = new List<Device_Capability_Desp>();
        public event GBT_Capability_Event_delegate UI_Event;
        public event GBT_Capability_Event_delegate device_Plug_Event;
        public IntPtr Hotkey_Window;
        /// <summary>
        /// Records a device with the given ID and raises UI_Event with the whole list, which lets
        /// the test see that the loader wired its handler.
        /// </summary>
        public void SyncUI(UI_Ini_Device_Args_Class DevInfo)
        {
            lstEventArgs.Add(new Device_Capability_Desp { Device_ID = DevInfo.Device_ID });
            UI_Event?.Invoke(lstEventArgs);
        }
        public void SyncRGB(uint uiColor) { }
        public void SyncDevice(List<Device_Sync_Info> lsDevInfo) { }
        public bool CheckUSBDeviceOwner(out Device_Capability_Desp devInfo, string devpath) { devInfo = null; return false; }
        public void UICulture(string CurrentUICulture) { }
        public void Message_handler(int message, IntPtr wParam, IntPtr lParam) { }
        /// <summary>
        /// Keeps the window handle in a public field that the test reads by reflection.
        /// </summary>
        public void Register_Hotkey(IntPtr hwnd) { Hotkey_Window = hwnd; }
        public object Get_Setting_Page() { return null; }
    }

    /// <summary>
    /// Tests in one xunit collection run one after another; this matters because SETUPAPI_DEVICES
    /// is an environment variable shared by the whole process.
    /// </summary>
    [Collection("SetupAPI devices")]
    public class ExtLIBLoaderLibTests
    {
        static readonly string Run_Path = Tool_Fun.Get_Current_Run_Path();

        [Fact]
        public void Present_device_in_the_class_map_gets_its_plug_in_loaded_and_wired()
        {
            string Devices_File = Path.GetTempFileName();
            // Each line holds hardware IDs joined by ';', then a tab, then the device class; the
            // search keeps the first ID of a line as HARDWAREID.
            File.WriteAllText(Devices_File, "USB\\VID_1044&PID_7A39&REV_0100;USB\\VID_1044&PID_7A39\tUSB\nHID\\VID_0414&PID_1234&MI_01\tMouse\n");
            Environment.SetEnvironmentVariable("SETUPAPI_DEVICES", Devices_File);
            // Class_Map entries map a hardware ID to the plug-in class to load; GV_Load entries
            // map an ID prefix to a class name.
            File.WriteAllText(Path.Combine(Run_Path, "Class_Map.txt"),
                "[Class_Map]\r\nUSB\\VID_1044&PID_7A39=Suite.Tests.ExtLIB_Test_Plugin\r\n[GV_Load]\r\nHID\\VID_0414=ucMouse.Ms_Controler\r\n");
            Directory.CreateDirectory(Path.Combine(Run_Path, "Lib", "TEST_LIB"));
            // Overwrites any copy from an earlier run, so the library under Lib holds the current
            // test class.
            File.Copy(typeof(ExtLIB_Test_Plugin).Assembly.Location, Path.Combine(Run_Path, "Lib", "TEST_LIB", "Suite.Tests.dll"), true);
            try
            {
                Search_Device_Class Search_Obj = new Search_Device_Class();
                Search_Obj.Search_All_Devices();
                Assert.Equal(2, Search_Obj.Devices_List.Count);
                Assert.Equal("USB\\VID_1044&PID_7A39&REV_0100", Search_Obj.Devices_List[0].HARDWAREID);
                Assert.Equal("Mouse", Search_Obj.Devices_List[1].CLASS);

                GCC_Lib_Loader_Class Lib_Obj = new GCC_Lib_Loader_Class();
                // Only the Class_Map section counts toward the returned 1; the GV_Load entry does
                // not.
                Assert.Equal(1, Lib_Obj.Get_Class_Map_From_File());
                // A map entry matches when its ID is found inside the device's hardware ID, here
                // the same ID without the REV_0100 part.
                Assert.NotEqual(-1, Search_Obj.Devices_List[0].HARDWAREID.IndexOf(Lib_Obj.Class_Map_List[0].HW_ID));
                Assert.True(Lib_Obj.Get_Lib_Path(Lib_Obj.Class_Map_List[0].Class_name));
                // A second lookup of the same class still succeeds, and Lib_List below holds a
                // single entry, so repeated lookups add no duplicates.
                Assert.True(Lib_Obj.Get_Lib_Path(Lib_Obj.Class_Map_List[0].Class_name));
                Assert.False(Lib_Obj.Pathc_Mouse(Search_Obj.Devices_List[0].CLASS, Search_Obj.Devices_List[0].HARDWAREID));
                // Only the device whose class is Mouse is taken by Pathc_Mouse.
                Assert.True(Lib_Obj.Pathc_Mouse(Search_Obj.Devices_List[1].CLASS, Search_Obj.Devices_List[1].HARDWAREID));
                // The GV_Load entry is found from the device's full hardware ID, which starts with
                // the listed prefix.
                Assert.Equal("ucMouse.Ms_Controler", Lib_Obj.Get_Classname_From_GV_Load(Search_Obj.Devices_List[1].HARDWAREID, true));
                // No library under Lib holds that class, so the lookup fails.
                Assert.False(Lib_Obj.Get_Lib_Path("ucMouse.Ms_Controler"));

                UserControl_Obj_Class Plugin = Assert.Single(Lib_Obj.Lib_List);
                // The library path is kept relative to the run folder, with backslashes.
                Assert.Equal("Lib\\TEST_LIB\\Suite.Tests.dll", Plugin.LIB_Path);
                List<Device_Capability_Desp> Received = null;
                GBT_Capability_Event_delegate Event_Fun = List => Received = List;
                // Load_Lib creates the instance and records the loaded library in Lib_Dll_List;
                // Ini_User_Control then connects the event handler and the window handle.
                Plugin.Ini_User_Control(GCC_Lib_Loader_Class.Load_Lib(Plugin.Class_Name, Plugin.LIB_Path, ref Lib_Obj.Lib_Dll_List), Event_Fun, new IntPtr(0x1234));
                Assert.Single(Lib_Obj.Lib_Dll_List);
                Assert.True(Plugin.Ini_Success);
                Assert.NotNull(Plugin.Get_Setting_Page_Fun);
                Assert.Equal(new IntPtr(0x1234), Plugin.UI_Controler.GetType().GetField("Hotkey_Window").GetValue(Plugin.UI_Controler));
                // The call reaches the plug-in's SyncUI, whose UI_Event reaches Event_Fun, so
                // Received holds the one device.
                Plugin.ucSyncUI_Fun(new UI_Ini_Device_Args_Class { Device_ID = 7 });
                Assert.Equal(7, Assert.Single(Received).Device_ID);
            }
            finally
            {
                File.Delete(Path.Combine(Run_Path, "Class_Map.txt"));
                File.Delete(Devices_File);
            }
        }

        [Fact]
        public void Device_list_joins_entries_of_one_device_and_finds_the_plug_in_of_each_capability()
        {
            Device_Capability_Desp MB_RGB = new Device_Capability_Desp { Device_Category_ID = 0, Device_ID = 1, Support_Flag = 0x11 };
            Device_Capability_Desp MB_Fan = new Device_Capability_Desp { Device_Category_ID = 0, Device_ID = 1, Support_Flag = 0x8 };
            Device_Capability_Desp Keyboard = new Device_Capability_Desp { Device_Category_ID = 2, Device_ID = 1, Support_Flag = 0x10 };
            List<Device_Info_Class> Saved = new List<Device_Info_Class> { new Device_Info_Class { Device_Cap = Keyboard, isSync = false } };
            // Sends the saved list through JSON and back, as the host keeps it, so Add_Device
            // compares against deserialized copies rather than the same objects.
            Saved = (List<Device_Info_Class>)Json_Fun.From_Json_String(Json_Fun.Get_Json_String(Saved, typeof(List<Device_Info_Class>)), typeof(List<Device_Info_Class>));

            List<Device_Info_Class> Device_List = new List<Device_Info_Class>();
            // The third argument is the index of the library that reports the capability;
            // Find_Lib_Index returns it later.
            Device_Info_Class.Add_Device(ref Device_List, MB_RGB, 0, Saved);
            Device_Info_Class.Add_Device(ref Device_List, MB_Fan, 1, Saved);
            Device_Info_Class.Add_Device(ref Device_List, Keyboard, 1, Saved);

            // The two board entries share category 0 and ID 1 and are merged; the keyboard stays
            // separate.
            Assert.Equal(2, Device_List.Count);
            // Flags 0x11 and 0x8 are ORed into 0x19 on the list's entry while MB_RGB keeps 0x11,
            // so the list holds its own object.
            Assert.Equal(0x19, Device_List[0].Device_Cap.Support_Flag);
            Assert.Equal(0x11, MB_RGB.Support_Flag);
            // The board is not in Saved and comes out marked synced; the keyboard takes isSync
            // false from its saved entry.
            Assert.True(Device_List[0].isSync);
            Assert.False(Device_List[1].isSync);
            // Each capability of all entries appears once, in this order.
            Assert.Equal(new List<Capability_Keys> { Capability_Keys.GENERAL, Capability_Keys.FAN_CONTROL, Capability_Keys.RGB }, Device_Info_Class.Get_All_Cap(ref Device_List));
            // The board's fan control came from the library added with index 1 and its RGB from
            // index 0; the keyboard has no fan flag and gets -1.
            Assert.Equal(1, Device_Info_Class.Find_Lib_Index(Capability_Keys.FAN_CONTROL, MB_RGB, Device_List));
            Assert.Equal(0, Device_Info_Class.Find_Lib_Index(Capability_Keys.RGB, MB_Fan, Device_List));
            Assert.Equal(-1, Device_Info_Class.Find_Lib_Index(Capability_Keys.FAN_CONTROL, Keyboard, Device_List));
            List<Device_Info_Class> RGB_List = Device_Info_Class.Get_Device_List_From_Cap(Capability_Keys.RGB, ref Device_List);
            // Both entries carry the 0x10 bit, so both belong to the RGB list.
            Assert.Equal(2, RGB_List.Count);
            // Get_Device_index gives the position inside the list passed in, so the keyboard is 1
            // in RGB_List; a capability the device lacks gives -1.
            Assert.Equal(1, Device_Info_Class.Get_Device_index(Capability_Keys.RGB, Keyboard, RGB_List));
            Assert.Equal(-1, Device_Info_Class.Get_Device_index(Capability_Keys.FAN_CONTROL, Keyboard, Device_List));
        }

        [Fact]
        public void Web_sync_offers_the_libraries_that_are_newer_and_whose_file_has_the_listed_size()
        {
            using (Local_Http_Server Server = new Local_Http_Server())
            using (RegistryKey Base_Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (RegistryKey LIB_Key = Base_Key.CreateSubKey("SOFTWARE\\Norrano\\Control Center"))
            {
                Server.Add("/GCC/ver2.ini", "[Info]\r\nApName=GCC\r\n");
                Server.Add("/GCC/Lib_Map.txt", "Test.New_UI=TEST_NEW\r\nTest.Same_UI=TEST_SAME\r\nTest.Bad_UI=TEST_BAD\r\n");
                // Each row gives the library name, its version on the server, the size listed in
                // its ver2.ini, and the real byte length of its installer.
                foreach (string[] Lib in new[] { new[] { "TEST_NEW", "1.0.0.2", "2048", "2048" }, new[] { "TEST_SAME", "2.1.0.0", "10", "10" }, new[] { "TEST_BAD", "3.0.0.0", "99", "10" } })
                {
                    Server.Add("/GCC/" + Lib[0] + "/ver2.ini", "[Info]\r\nApName=" + Lib[0] + "\r\nVer=" + Lib[1] + "\r\nApNum=1\r\nDisplayName=" + Lib[0] + " LIB\r\nSize=" + Lib[2] + "\r\n[Description]\r\neng=Plug-in\r\n");
                    Server.Files["/GCC/" + Lib[0] + "/" + Lib[0] + "_" + Lib[1] + ".exe"] = new byte[int.Parse(Lib[3])];
                }
                // Installed versions are read from "<name> Version" values; TEST_BAD has no such
                // value.
                LIB_Key.SetValue("TEST_NEW Version", "1.0.0.1");
                LIB_Key.SetValue("TEST_SAME Version", "2.1.0.0");
                // Points both the download server and the internet check at the local server.
                Tool_Fun.Save_To_Key("DL_Server", Server.Address);
                Tool_Fun.Save_To_Key("Internet_Check_Addr", Server.Address);
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "LIB/Download"); // where Web_Sync_Class writes
                try
                {
                    Web_Sync_Class Web_Sync_Obj = new Web_Sync_Class();
                    List<Device_Capability_Desp> Result = null;
                    Web_Sync_Obj.UI_Event += List => Result = List;
                    Web_Sync_Class.Web_Sync_Args_CLass Args = new Web_Sync_Class.Web_Sync_Args_CLass { Fun_Sel = 1 };
                    Args.Lib_List.AddRange(new[] { "Test.New_UI", "Test.Same_UI", "Test.Bad_UI" });
                    Web_Sync_Obj.Start_Web_Sync(Args);

                    Assert.True(Web_Sync_Obj.Internet_Check && Web_Sync_Obj.Web_Sync_OK);
                    UpdateItemInfo Item = Assert.Single(Web_Sync_Obj.Update_List);
                    // 2048 bytes are shown as 2KB.
                    Assert.Equal(new[] { "TEST_NEW LIB", "1.0.0.1", "1.0.0.2", "2KB" }, new[] { Item.Name, Item.Version, Item.NewVersion, Item.FileSize });
                    Assert.Equal(2, Web_Sync_Obj.Show_Update_List.Count);
                    Dictionary<string, string> Ext_Desp = Assert.Single(Result).Ext_Desp;
                    // Fun_Sel echoes the 1 set in Args.
                    Assert.Equal(new[] { "1", "0" }, new[] { Ext_Desp["Fun_Sel"], Ext_Desp["Fource_Flag"] });
                    // The installer file is named <library>_<version>.exe.
                    Assert.Contains("TEST_NEW_1.0.0.2.exe", Ext_Desp["Update_List"]);
                }
                finally
                {
                    // Removes the values the test added, so other runs see no installed versions.
                    LIB_Key.DeleteValue("TEST_NEW Version");
                    LIB_Key.DeleteValue("TEST_SAME Version");
                    using (RegistryKey GCC_Key = Registry.CurrentUser.OpenSubKey(Tool_Fun.Key_Path, true))
                    {
                        GCC_Key.DeleteValue("DL_Server");
                        GCC_Key.DeleteValue("Internet_Check_Addr");
                    }
                }
            }
        }
    }
}
