/*
 * Checks Search_MB_Device_Class against a device list fed through SETUPAPI_DEVICES, with driver
 * versions written to the 64-bit HKLM registry view. Present_Devices sets both up as a disposable
 * scope. The test then searches and compares, in order, the ids, versions and parsed vendor,
 * device, subsystem and revision numbers of the devices that were kept.
 */
using System;
using System.IO;
using System.Linq;
using MB_Update_Lib;
using Microsoft.Win32;
using Search_MB_Device_Lib;
using Xunit;

namespace Suite.Tests
{
    /// <summary>
    /// xUnit runs the tests of one named collection one at a time, so the process-wide variable and
    /// the class key are not changed by two tests at once.
    /// </summary>
    [Collection("SetupAPI devices")]
    public class SearchMBDeviceLibTests
    {
        internal const string Class_Key = @"SYSTEM\CurrentControlSet\Control\Class\{00000000-0000-4000-8000-000000000014}";

        // Lets the SetupAPI stand-in list these devices ("HARDWAREIDS<TAB>CLASS<TAB>DRIVER") and gives each
        // "ver" its DriverVersion under the driver key; Dispose removes both.
        internal sealed class Present_Devices : IDisposable
        {
            readonly string File_Path = Path.GetTempFileName();
            /// <summary>
            /// Kept so Dispose restores the earlier value instead of clearing it.
            /// </summary>
            readonly string Old_Value = Environment.GetEnvironmentVariable("SETUPAPI_DEVICES");

            public Present_Devices(params string[] Devices)
            {
                string[] Lines = new string[Devices.Length];
                for (int i = 0; i < Devices.Length; i++)
                {
                    string[] Parts = Devices[i].Split('|');
                    Lines[i] = Parts[0] + "\tSystem";
                    if (Parts.Length > 1)
                    {
                        Lines[i] += "\t" + Class_Key.Substring(Class_Key.LastIndexOf('\\') + 1) + "\\" + i.ToString("0000");
                        if (Parts[1].Length > 0)
                            using (RegistryKey Base_Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                            using (RegistryKey Key = Base_Key.CreateSubKey(Class_Key + "\\" + i.ToString("0000")))
                                Key.SetValue("DriverVersion", Parts[1]);
                    }
                }
                File.WriteAllLines(File_Path, Lines);
                Environment.SetEnvironmentVariable("SETUPAPI_DEVICES", File_Path);
            }

            public void Dispose()
            {
                Environment.SetEnvironmentVariable("SETUPAPI_DEVICES", Old_Value);
                File.Delete(File_Path);
                // Deletes the whole class key with every indexed driver key under it; false means
                // no error if it is already gone.
                using (RegistryKey Base_Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                    Base_Key.DeleteSubKeyTree(Class_Key, false);
            }
        }

        [Fact]
        public void Search_lists_the_board_devices_with_their_ids_and_driver_versions()
        {
            using (new Present_Devices(@"PCI\VEN_8086&DEV_7A04&SUBSYS_50011458&REV_11;PCI\VEN_8086&DEV_7A04|10.1.18.4",
                                       @"HDAUDIO\FUNC_01&VEN_10EC&DEV_0897&SUBSYS_1458A194&REV_1003|",
                                       @"ACPI\VEN_INTC&DEV_1042",
                                       @"ACPI\VEN_PNP&DEV_0000",
                                       @"ROOT\LEGACY_BEEP",
                                       @"USB\VID_048D&PID_5711&REV_0001|2.0.0.1",
                                       @"HID\VID_046D&PID_C52B&REV_1201&MI_00"))
            {
                Search_MB_Device_Class Search_Obj = Search_MB_Device_Class.CreateInstance(true);
                Search_Obj.Search_All_Devices();

                // ACPI\VEN_PNP and ROOT\LEGACY_BEEP are dropped, and the PCI entry keeps only its
                // first id, the part before the semicolon.
                Assert.Equal(new[] { @"PCI\VEN_8086&DEV_7A04&SUBSYS_50011458&REV_11", @"HDAUDIO\FUNC_01&VEN_10EC&DEV_0897&SUBSYS_1458A194&REV_1003",
                                     @"ACPI\VEN_INTC&DEV_1042", @"USB\VID_048D&PID_5711&REV_0001", @"HID\VID_046D&PID_C52B&REV_1201&MI_00" },
                             Search_Obj.Devices_List.Select(D => D.Source_ID));
                Assert.Equal(new[] { "10.1.18.4", "0.0.0.0", "0.0.0.0", "2.0.0.1", "0.0.0.0" }, Search_Obj.Devices_List.Select(D => D.PCI_ver));
                // VEN_8086 with DEV_7A04 gives 0x7A048086, with the device id in the high half.
                // ACPI keeps its DEV value alone, and USB and HID keep their VID.
                Assert.Equal(new[] { 0x7A048086, 0x089710EC, 0x1042, 0x048D, 0x046D }, Search_Obj.Devices_List.Select(D => D.DevID));
                // USB and HID put their PID in SubID. A SUBSYS above 0x7FFFFFFF reads back
                // negative, hence the unchecked cast.
                Assert.Equal(new[] { 0x50011458, unchecked((int)0x1458A194), 0, 0x5711, 0xC52B }, Search_Obj.Devices_List.Select(D => D.SubID));
                // Revisions are read as hex: REV_1003 gives 0x1003 and REV_0001 gives 1.
                Assert.Equal(new[] { 0x11, 0x1003, 0, 1, 0x1201 }, Search_Obj.Devices_List.Select(D => D.RevID));
            }
        }
    }
}
