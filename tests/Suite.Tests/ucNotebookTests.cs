/*
 * Exercises the notebook plug-in's helpers that read and write the registry, its drive queries,
 * embedded program lists, catalog update check and macro storage, each against state the test
 * builds and tears down itself. The constructor points ComData.regPath at a fresh HKCU key so that
 * BoostRecord and RegiRdWt work in isolation, and Dispose removes that key from both hives. Any
 * test that modifies shared machine keys, the environment or the working directory saves the prior
 * state first and restores it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GBT_Comm_Fun;
using Microsoft.Win32;
using ucNotebook.Helper;
using Xunit;

namespace Suite.Tests
{
    /// <summary>
    /// The notebook plug-in's registry state (HKCU, Mono's file-backed registry), each test under
    /// its own key as ComData.regPath.
    /// </summary>
    public class ucNotebookTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps every test under its own key, even when tests run
        /// side by side.
        /// </summary>
        private readonly string path = "SOFTWARE\\GCC_Test_" + Guid.NewGuid().ToString("N");

        public ucNotebookTests()
        {
            Registry.CurrentUser.CreateSubKey(path).Close();
            // This is set before any test body runs, so BoostRecord reads and writes only under
            // the test key.
            ComHeader.ComData.regPath = path;
        }

        public void Dispose()
        {
            // Passing false means no exception is thrown for a tree that was never created, which
            // is common for HKLM here.
            Registry.CurrentUser.DeleteSubKeyTree(path, false);
            Registry.LocalMachine.DeleteSubKeyTree(path, false);
        }

        [Fact]
        public void RegiRdWt_writes_without_a_kind_and_reads_back()
        {
            // Calling wKey without a value kind still stores 4 so that gKeyI reads it back as an
            // integer.
            RegiRdWt.wKey(path, "FanMode", 4);
            RegiRdWt.wKey(path, "DataCollect", "true", RegistryValueKind.String);
            Assert.Equal(4, RegiRdWt.gKeyI(path, "FanMode"));
            Assert.Equal("true", RegiRdWt.KeyValue(path, "DataCollect"));
            Assert.False(RegiRdWt.KeyExist(path + "\\Missing", "Boost"));

            string value;
            // When the value is missing, the default "0" is returned and also written, which is
            // why KeyExist turns true immediately afterwards.
            RegiRdWt.gKeyStringNull(path, "COLORPROFILE", "0", out value);
            Assert.Equal("0", value);
            Assert.True(RegiRdWt.KeyExist(path, "COLORPROFILE"));
            RegiRdWt.Del_Key(path, "COLORPROFILE");
            Assert.False(RegiRdWt.KeyExist(path, "COLORPROFILE"));
        }

        [Fact]
        public void Mode_record_is_built_from_the_keyboard_and_rebuilt_when_malformed()
        {
            ComHeader.ComData.KeyboardValue.OnlyWhite = true;
            ComHeader.ComData.bPantone = false;
            // The record is kept as hex fields joined by underscores, so 100 is written as 64 and
            // the default record becomes "0_64_1_1" under Dkey.
            Assert.Equal(new[] { 0, 100, 1, 1 }, BoostRecord.DefaultKeyAry(0));
            Assert.Equal("0_64_1_1", RegiRdWt.KeyValue(path, "Dkey"));
            BoostRecord.WriteKey(0, "1001");
            // "1001" contains no underscores, so it is treated as malformed and the defaults come
            // back.
            Assert.Equal(new[] { 0, 100, 1, 1 }, BoostRecord.DefaultKeyAry(0));

            BoostRecord.WriteKey(7, "1_1E_0_1");
            // Writing to slot 7 lands under Dckey, and 1E is read back as 30.
            Assert.Equal(new[] { 1, 30, 0, 1 }, BoostRecord.DcKeyAry(0));

            BoostRecord.WriteKey(7, "1__0_1");
            // If a field is empty, the record is rebuilt: the 30 is kept, the other fields go back
            // to defaults, and the repaired string is written back.
            Assert.Equal(new[] { 0, 30, 1, 1 }, BoostRecord.DcKeyAry(0));
            Assert.Equal("0_1E_1_1", RegiRdWt.KeyValue(path, "Dckey"));
        }

        [Fact]
        public void Ai_mode_defaults_and_the_dc_marker()
        {
            // On a fresh key, Boost reads as off and is written as 0, and auto-enable reads as on.
            Assert.False(BoostRecord.BoostKey());
            Assert.Equal(0, RegiRdWt.gKeyI(path, "Boost"));
            Assert.True(BoostRecord.AutoEnableKey());

            // The dc marker is 7, while AiMode starts at 0 until a value is written.
            Assert.Equal(7, BoostRecord.AiModeDc());
            Assert.Equal(0, BoostRecord.AiMode());
            Assert.Equal(0, RegiRdWt.gKeyI(path, "AiMode"));
            RegiRdWt.wKey(path, "AiMode", 3);
            Assert.Equal(3, BoostRecord.AiMode());
        }

        [Fact]
        public void Power_gear_reads_the_nvidia_mux_values_and_sets_the_automatic_mode()
        {
            const string driver = "SYSTEM\\CurrentControlSet\\Services\\nvlddmkm", ace = driver + "\\Global\\NvHybrid\\Persistence\\ACE";
            // The test stops early if the driver key already exists, so the finally block only
            // ever removes a tree this test created.
            if (Registry.LocalMachine.OpenSubKey(driver) != null) return; // a real NVIDIA driver's settings stay untouched
            try
            {
                // -1 is what comes back for a value that does not exist yet.
                Assert.Equal(-1, ucNotebook.Service.Helpers.ReadRegistryAdvancedOptimus("InternalMuxIsAutomaticMode"));
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ace))
                    key.SetValue("InternalMuxState", 2, RegistryValueKind.DWord);
                Assert.Equal(2, ucNotebook.Service.Helpers.ReadRegistryAdvancedOptimus("InternalMuxState"));
                // The write sets InternalMuxIsAutomaticMode to 1.
                Assert.True(ucNotebook.Service.Helpers.WriteRegistryAdvancedOptimus());
                Assert.Equal(1, ucNotebook.Service.Helpers.ReadRegistryAdvancedOptimus("InternalMuxIsAutomaticMode"));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(driver, false);
            }
        }

        [Fact]
        public void Oled_care_reads_dark_mode_and_transparency_from_the_theme_settings()
        {
            const string themes = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize";
            string[] names = { "AppsUseLightTheme", "SystemUsesLightTheme", "EnableTransparency" };
            bool existed = Registry.CurrentUser.OpenSubKey(themes) != null;
            // Registry.GetValue returns null for a missing value or key, and that null tells the
            // finally block to delete the value rather than restore it.
            object[] saved = names.Select(n => Registry.GetValue("HKEY_CURRENT_USER\\" + themes, n, null)).ToArray();
            Action<string, int> set = (name, value) => { using (RegistryKey key = Registry.CurrentUser.CreateSubKey(themes)) key.SetValue(name, value, RegistryValueKind.DWord); };
            try
            {
                set("AppsUseLightTheme", 0);
                set("SystemUsesLightTheme", 1);
                // Dark mode requires both light-theme values to be 0, so a system value of 1 alone
                // is enough to make this false.
                Assert.False(OledCare.GetDarkMode());
                set("SystemUsesLightTheme", 0);
                Assert.True(OledCare.GetDarkMode());

                OledCare.SetTaskBarTransparency(true);
                Assert.True(OledCare.GetTaskBarTransparency());
                OledCare.SetTaskBarTransparency(false);
                Assert.False(OledCare.GetTaskBarTransparency());
            }
            finally
            {
                // If the Personalize key did not exist beforehand, the whole key is removed;
                // otherwise each value is restored or deleted one by one.
                if (!existed) Registry.CurrentUser.DeleteSubKeyTree(themes, false);
                else using (RegistryKey key = Registry.CurrentUser.CreateSubKey(themes))
                    for (int i = 0; i < names.Length; i++)
                        if (saved[i] == null) key.DeleteValue(names[i], false); else key.SetValue(names[i], saved[i]);
            }
        }

        [Fact]
        public void Custom_fan_table_is_kept_in_the_registry_and_read_back()
        {
            // On a fresh key there is no table yet, so the read reports false.
            Assert.False(ucNotebook.Service.Helpers.ReadFanTableRegistry());
            for (int i = 0; i < 30; i++)
                ucNotebook.Service.Helpers.fanTableValues[i] = (byte)(i % 2 == 0 ? 40 + i : 229 - i);
            ucNotebook.Service.Helpers.WriteFanTableRegistry();
            byte[] written = (byte[])ucNotebook.Service.Helpers.fanTableValues.Clone();
            // Zeroing the live array means the matching values afterwards can only come from the
            // registry read.
            Array.Clear(ucNotebook.Service.Helpers.fanTableValues, 0, 30);

            Assert.True(ucNotebook.Service.Helpers.ReadFanTableRegistry());
            Assert.Equal(written, ucNotebook.Service.Helpers.fanTableValues);
        }

        [Fact]
        public void Samsung_driver_nvme_drive_gives_its_name_and_health_over_the_vendor_pass_through()
        {
            // A drive of the kernel32 stand-in (stubs/native/kernel32disk.c) behind the vendor's driver, which
            // answers its own pass-through only, as the Dashboard finds it (WMI's device id).
            string state = Path.Combine(Path.GetTempPath(), "ucNotebookDrives_" + Guid.NewGuid().ToString("N"));
            // The expected values follow from the NVMe health log: 318 kelvin gives 45, a used
            // share of 4 gives 96 life, 731 power cycles and 5120 power-on hours.
            File.WriteAllText(state, "drive=0\nbus=nvme\ndriver=samsung\nmodel=NVME SSD 512G\ncapacity=512110190592\n"
                + "health=1 2 318\nhealth=5 1 4\nhealth=112 8 731\nhealth=128 8 5120\n");
            string saved = Environment.GetEnvironmentVariable("DISKDRIVE_STATE");
            Environment.SetEnvironmentVariable("DISKDRIVE_STATE", state);
            try
            {
                string name = "";
                byte life = 0;
                ulong hours = 0, cycles = 0, temperature = 0;
                // The drive answers only its vendor pass-through, so the generic storage query
                // fails while the vendor identify call succeeds.
                Assert.False(VolumeDeviceIoControl.DoIdentifyDeviceNVMeStorageQuery(@"\\.\PHYSICALDRIVE0", ref name));
                Assert.True(VolumeDeviceIoControl.DoIdentifyDeviceNVMeSamsung(@"\\.\PHYSICALDRIVE0", ref name));
                Assert.Equal("NVME SSD 512G", name);
                Assert.True(VolumeDeviceIoControl.GetSmartAttributeNVMeSamsung(@"\\.\PHYSICALDRIVE0", ref life, ref hours, ref cycles, ref temperature));
                Assert.Equal(new ulong[] { 96, 5120, 731, 45 }, new ulong[] { life, hours, cycles, temperature });
                // Only drive 0 exists in the state file, so drive 1 is not found.
                Assert.False(VolumeDeviceIoControl.DoIdentifyDeviceNVMeSamsung(@"\\.\PHYSICALDRIVE1", ref name));
            }
            finally
            {
                // Restoring the saved value, even when it is null, puts DISKDRIVE_STATE back for
                // tests that run afterward.
                Environment.SetEnvironmentVariable("DISKDRIVE_STATE", saved);
                File.Delete(state);
            }
        }

        [Fact]
        public void Program_lists_come_from_the_embedded_databases()
        {
            Assert.Contains("3DMark11", DrDB.PoolIni().Cast<string>());
            string name = "3DMarkICFDemo";
            // Because name is passed by ref, the call may rewrite it; a lookup on an exact program
            // name yields just that entry.
            Assert.Equal(new[] { "3DMarkICFDemo" }, DrDB.ObjectCollect(ref name).Cast<string>());
            name = "none";
            Assert.Empty(DrDB.ObjectCollect(ref name));
            Assert.NotEmpty(DrDB.M_extend());
        }

        [Fact]
        public void Update_list_holds_the_catalog_items_that_are_newer_than_the_machine()
        {
            const string bios = "HARDWARE\\DESCRIPTION\\System\\BIOS", nt = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion";
            string folder = Path.Combine(Path.GetTempPath(), "ucNotebookTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "X7XAZF.xml"), "<driver>"
                + "<bios ver=\"FB07\" target=\"FB07\" title=\"BIOS\" size=\"2048\" isrun=\"1\" reboot=\"1\" />"
                + "<ec ver=\"1.5\" target=\"1.5\" title=\"EC\" size=\"1024\" isrun=\"1\" />"
                + "<chipset name=\"Intel Chipset\" ver=\"10.1\" title=\"Chipset\" size=\"1\" isrun=\"1\" /></driver>");
            // The machine's BIOS and build values are saved before being overwritten, because they
            // are shared HKLM state.
            RegistryKey biosKey = Registry.LocalMachine.CreateSubKey(bios), ntKey = Registry.LocalMachine.CreateSubKey(nt);
            var saved = new[] { "SystemProductName", "BIOSVersion", "ECFirmwareMajorRelease", "ECFirmwareMinorRelease" }.ToDictionary(v => v, v => biosKey.GetValue(v));
            object build = ntKey.GetValue("CurrentBuildNumber");
            string server = CoreFrame.Component.Server;
            try
            {
                biosKey.SetValue("SystemProductName", "AORUS 17X AZF");
                // The installed BIOS FB05 is older than the catalog's FB07, so BIOS appears in the
                // newer list.
                biosKey.SetValue("BIOSVersion", "FB05");
                biosKey.SetValue("ECFirmwareMajorRelease", 1, RegistryValueKind.DWord);
                // An EC of major 1 and minor 5 matches the catalog's 1.5, so EC appears only in
                // the full list.
                biosKey.SetValue("ECFirmwareMinorRelease", 5, RegistryValueKind.DWord);
                ntKey.SetValue("CurrentBuildNumber", "22631");
                // Server is a path prefix, so the catalog XML is read from the temporary folder
                // and not fetched remotely.
                CoreFrame.Component.Server = folder + Path.DirectorySeparatorChar;
                List<Device_Capability_Desp> result = null;
                var update = new DriversUpdate();
                // The event hands the device list over as sender, and the test captures it for the
                // assertions that follow.
                update.ResultReturnEvent += (sender, e) => result = (List<Device_Capability_Desp>)sender;

                // Wait blocks until the event has already fired, so result has been set before it
                // is read.
                update.SendUpdateList().Wait();

                Dictionary<string, string> ext = Assert.Single(result).Ext_Desp;
                string newer = ext["Update_List"], all = ext["Update_List_UpToDate"];
                Assert.Contains("\"Name\":\"BIOS\"", newer);
                Assert.Contains("\"NewVersion\":\"FB07\"", newer);
                Assert.DoesNotContain("\"Name\":\"EC\"", newer);
                Assert.Contains("\"Name\":\"EC\"", all);
            }
            finally
            {
                foreach (var v in saved)
                    if (v.Value == null) biosKey.DeleteValue(v.Key, false); else biosKey.SetValue(v.Key, v.Value);
                if (build == null) ntKey.DeleteValue("CurrentBuildNumber", false); else ntKey.SetValue("CurrentBuildNumber", build);
                biosKey.Close();
                ntKey.Close();
                CoreFrame.Component.Server = server;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void Macro_page_saves_its_steps_to_MacroDB_and_loads_them_back_to_edit()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ucNotebookMacro_" + Guid.NewGuid().ToString("N"));
            string cwd = Directory.GetCurrentDirectory();
            Directory.CreateDirectory(folder);
            // The current directory is changed so that the macro database files are written to and
            // read from the temporary folder.
            Directory.SetCurrentDirectory(folder);
            try
            {
                var page = new ucNotebook.ViewModels.MacroCenterPageViewModel(null) { MacroName = "Copy" };
                // Each BroadCast goes out as the command's enum number in string form, the same
                // way the page receives commands.
                ucNotebook.Service.FusionEventAggregator.BroadCast(((int)ucNotebook.Service.CmdChecker.addHotkey).ToString(), "1");
                var delay = new ucNotebook.ViewModels.DelayViewModel { DelayIndex = 1 };
                delay.DropDownCloseCommand.Execute(null);
                // A 3000 ms delay is stored as two steps, 0xFF and 0x2D, which is 255 and 45 in
                // units of 10 ms; the 250 ms step is 0x19, or 25.
                ucNotebook.Service.FusionService.myMacroDelayTime = "3000";
                ucNotebook.Service.FusionEventAggregator.BroadCast(((int)ucNotebook.Service.CmdChecker.addDelaytime).ToString());
                page.ModeCommand.Execute("4");
                page.ApplyCommand.Execute(null);

                // Ctrl down, C down, C up, Ctrl up, 250 ms, then 3 s as 2.55 s and 0.45 s.
                Assert.Equal("000101E001068106" + "81E0" + "0019" + "00FF" + "002D", KeyboardDomainLogic.Helpers.LoadMacroDetailsFromXml(1));
                Assert.Equal("4", KeyboardDomainLogic.Helpers.LoadModeFromXml(1));
                KeyboardDomainLogic.ParserTool.ClearMacros();
                // The macro list is cleared and reloaded from disk, so the title check reads what
                // was actually saved.
                KeyboardDomainLogic.ParserTool.PopulateMacros();
                Assert.Equal("Copy", Assert.Single(KeyboardDomainLogic.FusionMacroService._Macros).Title);

                ucNotebook.Service.FusionService.myMacroId = "1";
                ucNotebook.Service.FusionService.myMacroName = "Copy";
                var editor = new ucNotebook.ViewModels.MacroCenterPageViewModel(null);
                // With myMacroId and myMacroName set, Macro_Apply makes the new editor load macro
                // 1's mode and steps for editing.
                ucNotebook.Service.FusionEventAggregator.BroadCast(((int)ucNotebook.Service.DialogType.Macro_Apply).ToString());
                Assert.Equal("4", editor.MacroMode);
                Assert.Equal(new[] { "Left Ctrl", "C", "C", "Left Ctrl", "250 ms", "2550 ms", "450 ms" }, editor.MacroDetails.Select(d => d.Text));
                editor.MacroName = "Copy twice";
                editor.ApplyCommand.Execute(null);
                KeyboardDomainLogic.ParserTool.ClearMacros();
                KeyboardDomainLogic.ParserTool.PopulateMacros();
                // Applying under a new name still leaves one macro, so the edit replaced macro 1
                // rather than adding a second one.
                Assert.Equal("Copy twice", Assert.Single(KeyboardDomainLogic.FusionMacroService._Macros).Title);
            }
            finally
            {
                // The working directory is restored before the folder is deleted, since the folder
                // cannot be removed while it is still current.
                Directory.SetCurrentDirectory(cwd);
                Directory.Delete(folder, true);
            }
        }
    }
}
