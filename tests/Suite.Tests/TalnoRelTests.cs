/*
 * Tests the lighting registry helpers under HKCU Software\Microsoft\Lighting, plus one pipe
 * message to a helper executable. The constructor and Dispose delete that whole subtree, so every
 * test starts and ends with no lighting keys. The named collection runs the tests touching those
 * keys one at a time. Value reads a single value below the lighting root for the assertions.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Win32;
using TalnoRel;
using Xunit;

namespace Suite.Tests
{
    [Collection("Lighting registry")]
    public class TalnoRelTests : IDisposable
    {
        const string Devices = @"Software\Microsoft\Lighting\Devices\";
        const string App = "65d483df-b37e-4fcf-94de-8b795233db63_1mmjbktjj1mkp";

        public TalnoRelTests()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Lighting", false);
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Lighting", false);
        }

        static object Value(string key, string name)
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Lighting\" + key))
                return rk.GetValue(name);
        }

        [Fact]
        public async Task Colour_reaches_the_helper_app_over_its_pipe()
        {
            // A fresh pipe name, also passed on the helper's command line, pairs this test with
            // its own helper process.
            RPC_Fun_Class.UWP_PipeName = "DL_Test_" + Guid.NewGuid().ToString("N");
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IXTELIO_RGB_Sync_UWP.exe");
            // The helper runs under mono with redirected output, which carries the result back to
            // the test.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + RPC_Fun_Class.UWP_PipeName) { UseShellExecute = false, RedirectStandardOutput = true };
            Process helper = Process.Start(info);
            try
            {
                RPC_Fun_Class.Send_Pipe_Thread(new Pipe_Message_Class { Message_Type = 0, Color_Value_R = 16, Color_Value_G = 32, Color_Value_B = 48 });

                var line = helper.StandardOutput.ReadLineAsync();
                // Waits at most ten seconds; if the delay finishes first, Assert.Same fails
                // instead of the test hanging.
                Assert.Same(line, await Task.WhenAny(line, Task.Delay(10000)));
                // The expected line is the first name in LampArray.DefaultDevices followed by the
                // three colour values sent.
                Assert.Equal(Windows.Devices.Lights.LampArray.DefaultDevices.Split('|')[0] + " 16 32 48", await line);
            }
            finally
            {
                // Kills the helper even when an assertion fails.
                helper.Kill();
            }
        }

        // Mono lists registry subkeys in lower case, so the device part here is lower case too.
        [Fact]
        public void Switch_all_writes_the_root_and_the_matching_devices_that_hold_it()
        {
            // The root and both device keys start at 0, so only the root and the matching device
            // should change.
            DynamicLightingFunLibTests.SetValue("", 0);
            DynamicLightingFunLibTests.SetValue(@"\Devices\hid#vid_048d&pid_5711&mi_01", 0);
            DynamicLightingFunLibTests.SetValue(@"\Devices\hid#vid_1234&pid_0001", 0);

            Registry_Tool_Fun.Set_Dynamic_Light_Reg_Status_All("vid_048d&pid_5711", 1, "AmbientLightingEnabled");

            Assert.Equal(1, Value("", "AmbientLightingEnabled"));
            Assert.Equal(1, Registry_Tool_Fun.Get_Dynamic_Light_Reg_Status(@"\\?\hid#vid_048d&pid_5711&mi_01", "AmbientLightingEnabled"));
            Assert.Equal(0, Registry_Tool_Fun.Get_Dynamic_Light_Reg_Status(@"\\?\hid#vid_1234&pid_0001", "AmbientLightingEnabled"));
            // A device key that does not exist reads as 0.
            Assert.Equal(0, Registry_Tool_Fun.Get_Dynamic_Light_Reg_Status(@"\\?\hid#new", "AmbientLightingEnabled"));
        }

        [Fact]
        public void Switch_all_creates_the_value_where_a_device_lacks_it()
        {
            // The device key exists but has no value, so switching all must create the value
            // there.
            Registry.CurrentUser.CreateSubKey(Devices + "hid#vid_048d&pid_5711&mi_01").Dispose();

            Registry_Tool_Fun.Set_Dynamic_Light_Reg_Status_All("vid_048d&pid_5711", 1, "AmbientLightingEnabled");

            Assert.Equal(1, Value("", "AmbientLightingEnabled"));
            Assert.Equal(1, Value(@"Devices\hid#vid_048d&pid_5711&mi_01", "AmbientLightingEnabled"));
        }

        [Fact]
        public void Provider_order_moves_this_app_to_slot_1_and_back_to_slot_2()
        {
            // Globally this app sits in slot 2 behind other_app; under the device it sits in slot
            // 3.
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Lighting\Providers"))
            {
                rk.SetValue("1", "other_app");
                rk.SetValue("2", App);
            }
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(Devices + @"hid#board\Providers"))
            {
                rk.SetValue("1", "other_app");
                rk.SetValue("3", App);
            }

            // With true the app moves to slot 1, and the previous holder of slot 1 takes the app's
            // old slot, both globally and per device.
            Registry_Tool_Fun.Set_DL_Providers_Order(true);
            Assert.Equal(App, Value("Providers", "1"));
            Assert.Equal("other_app", Value("Providers", "2"));
            Assert.Equal(App, Value(@"Devices\hid#board\Providers", "1"));
            Assert.Equal("other_app", Value(@"Devices\hid#board\Providers", "3"));

            // With false the global order swaps back, while the device key keeps the app in slot
            // 1.
            Registry_Tool_Fun.Set_DL_Providers_Order(false);
            Assert.Equal("other_app", Value("Providers", "1"));
            Assert.Equal(App, Value("Providers", "2"));
            Assert.Equal(App, Value(@"Devices\hid#board\Providers", "1"));
        }
    }
}
