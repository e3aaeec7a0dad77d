/*
 * Drives the dynamic-lighting library against lamp arrays described in the WINRT_LAMP_ARRAYS
 * environment variable and against the Lighting key under HKCU. xunit builds a fresh instance for
 * every test, so the constructor and Dispose reset that variable and clear the key tree around
 * each one. SetValue seeds the AmbientLightingEnabled switches that the code reads. The tests
 * cover finding the board's lamp array, colouring lamps, writing the switch to matching keys, and
 * the snapshot the registry monitor starts from.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dynamic_Lighting_Fun_Lib;
using GBT_Comm_Fun;
using Microsoft.Win32;
using Windows.Devices.Lights;
using Xunit;

namespace Suite.Tests
{
    // 022 and 025 share HKCU\Software\Microsoft\Lighting, so their tests do not run side by side.
    [CollectionDefinition("Lighting registry")]
    public class LightingRegistryCollection { }

    [Collection("Lighting registry")]
    public class DynamicLightingFunLibTests : IDisposable
    {
        internal const string Board = @"\\?\HID#VID_048D&PID_5711&MI_01#7&24e611dd&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}";
        const string Other = @"\\?\HID#VID_1234&PID_0001#1&2&0#{4d1e55b2-f16f-11cf-88cb-001111000030}";

        public DynamicLightingFunLibTests()
        {
            // Each entry is id|name|lamp count, and entries are split by ';', so the board has
            // four lamps and the other array has two.
            Environment.SetEnvironmentVariable("WINRT_LAMP_ARRAYS", Board + "|Board lamps|4;" + Other + "|Other lamps|2");
            // Passing false lets the delete pass quietly when the tree is absent, so the first
            // test of a run starts from the same empty state as the rest.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Lighting", false);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WINRT_LAMP_ARRAYS", null);
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Lighting", false);
        }

        internal static void SetValue(string key, int value)
        {
            // The key is appended to the Lighting path, so an empty string writes the root switch
            // and a string that starts with a backslash names a subkey; the value is written as a
            // DWORD.
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Lighting" + key))
                rk.SetValue("AmbientLightingEnabled", value, RegistryValueKind.DWord);
        }

        [Fact]
        public void Board_lamp_array_is_found_and_its_switch_read()
        {
            var mb = new MB_Dynamic_Lighying_Fun_Class();
            var seen = new List<Device_Capability_Desp>();
            mb.mUI_Event = list => seen.AddRange(list);
            // Dropping the \\?\ prefix turns the device path into a Devices\HID#... subkey, whose
            // switch the board reports.
            SetValue(@"\Devices" + Board.Replace(@"\\?", ""), 1);

            mb.Get_Device_Info();

            // Two arrays are listed but only one description arrives, so the other array is not
            // taken for the board.
            Device_Capability_Desp dev = Assert.Single(seen);
            Assert.Equal("Board lamps", dev.Device_Desp_Name);
            Assert.Equal(1000, dev.Device_ID);
            // The full device path, prefix included, is carried in Ext_Desp under Device_ID.
            Assert.Equal(Board, dev.Ext_Desp["Device_ID"]);
            Assert.Equal((long)EnumSupport_Flag.DEVICE_CAP_DLT, dev.Support_Flag);
            Assert.True(mb.is_MB_Support_DL);
            // Reads back the 1 seeded into the board's key above.
            Assert.Equal(1, mb.Get_MB_Dynamic_Lighting_Status());
        }

        [Fact]
        public async Task Colour_goes_to_every_listed_lamp_and_the_list_to_json()
        {
            var devices = new Dynamic_Lighting_Device_Class();
            Assert.True(devices.Get_Device_List());

            devices.Set_To_All_Device(16, 32, 48);

            LampArray board = await LampArray.FromIdAsync(Board);
            // Lamp 3 is the last of the board's four lamps; its colour comes back with alpha 255
            // and the three channels given.
            Assert.Equal(new byte[] { 255, 16, 32, 48 }, new[] { board.GetLampColor(3).A, board.GetLampColor(3).R, board.GetLampColor(3).G, board.GetLampColor(3).B });
            // The other array's lamp keeps red at 0, so only arrays held in the device list are
            // coloured, and the JSON names only the board.
            Assert.Equal(0, (await LampArray.FromIdAsync(Other)).GetLampColor(1).R);
            string json = devices.Get_All_Device_Cap_Json();
            Assert.Contains("Board lamps", json);
            Assert.DoesNotContain("Other lamps", json);
        }

        // Mono lists registry subkeys in lower case, so the device id here is lower case too.
        [Fact]
        public void Switch_is_written_only_to_matching_keys()
        {
            const string id = @"\\?\hid#vid_048d&pid_5702#1&0#{4d1e55b2-f16f-11cf-88cb-001111000030}";
            // This key sits directly under Lighting, not under Devices.
            SetValue(id.Replace(@"\\?", ""), 1);
            SetValue(@"\Devices\hid#vid_1234&pid_0001", 1);
            // The key is created with no value, so the 0 read from it afterwards can only come
            // from the write below.
            Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Lighting\Devices\hid#vid_048d").Close();

            Registry_Tool_Fun_Class.Set_Dynamic_Light_Reg_Status(id, 0, "AmbientLightingEnabled");

            Assert.Equal(0, Registry_Tool_Fun_Class.Get_Dynamic_Light_Reg_Status(id, "AmbientLightingEnabled"));
            // The hid#vid_1234 key differs from the id after hid#vid_ and keeps its 1.
            Assert.Equal(1, Registry_Tool_Fun_Class.Get_Dynamic_Light_Reg_Status(@"\hid#vid_1234&pid_0001", "AmbientLightingEnabled"));
            Assert.Equal(0, Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Lighting\Devices\hid#vid_048d").GetValue("AmbientLightingEnabled"));
            // A key that does not exist reads as 0.
            Assert.Equal(0, Registry_Tool_Fun_Class.Get_Dynamic_Light_Reg_Status(@"\hid#missing", "AmbientLightingEnabled"));
        }

        [Fact]
        public void Registry_monitor_starts_from_the_root_switch_and_each_device()
        {
            SetValue("", 1);
            SetValue(@"\Devices\hid#a", 0);
            SetValue(@"\Devices\hid#b", 1);

            // The root switch comes first with is_Root_Key set, then one entry per subkey of
            // Devices with its full key path, three entries here.
            List<Dynamic_Lighting_REG_Class> snapshot = new Registry_Tool_Fun_Class().Start_Reg_Monitor();

            Assert.True(snapshot[0].is_Root_Key);
            Assert.Equal(1, snapshot[0].AmbientLightingEnabled_value);
            Assert.Equal(3, snapshot.Count);
            Assert.Equal(1, snapshot.Find(r => r.Reg_Key == @"Software\Microsoft\Lighting\Devices\hid#b").AmbientLightingEnabled_value);
            Assert.Equal(0, snapshot.Find(r => r.Reg_Key == @"Software\Microsoft\Lighting\Devices\hid#a").AmbientLightingEnabled_value);
        }
    }
}
