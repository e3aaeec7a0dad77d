/*
 * Tests MB_RGB_Cap against an LED controller attached through GHidApi.dll's plug and unplug
 * exports. Each test fills the controller's registers, sends JSON commands through
 * Get_SetCapability, then reads the registers back over HID. Board unplugs and replugs the device,
 * so every test starts from the same register image. Page, Reg and Set map a register number to a
 * 64-byte report and change one byte at a time by read-modify-write. Cmd wraps a command as
 * RGB_Command JSON, Send asserts success and returns Ext_Desp, and Zones reads the zone state that
 * init reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using GBT_Comm_Fun;
using MB_RGB_Capability;
using McuFwUpdate.IT8297;
using RgbCommon;
using Xunit;

namespace Suite.Tests
{
    public class MBRGBCapabilityTests
    {
        /// <summary>
        /// Native exports that attach a HID device with the given vendor, product, usage page and
        /// usage plus a 64-byte info report, and detach it again by vendor and product.
        /// </summary>
        [DllImport("GHidApi.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int StandIn_PlugDevice(ushort vid, ushort pid, ushort usagePage, ushort usage, byte[] info);
        [DllImport("GHidApi.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void StandIn_UnplugDevice(ushort vid, ushort pid);

        /// <summary>
        /// Every HID call in these helpers addresses the controller by this vendor and product
        /// pair.
        /// </summary>
        private const ushort Vid = 0x048D, Pid = 0x5702;
        /// <summary>
        /// Two-zone set_adv parameter. Zone 0 is mode 1, colour 16744448 = 0xFF8000, speed 3,
        /// brightness 9; zone 1 is mode 9, colour 255 = 0xFF, speed 1, brightness 5. Zones prints
        /// this as 1 FF8000 3 9|9 FF 1 5.
        /// </summary>
        private const string TwoZones = "[{\"ledMode\":1,\"ledColor0\":16744448,\"spLv\":3,\"briLv\":9},{\"ledMode\":9,\"ledColor0\":255,\"spLv\":1,\"briLv\":5}]";

        // Register reg of the controller: byte 2 + reg % 32 of its report 0x80 + reg / 32.
        private static byte[] Page(int reg)
        {
            var b = new byte[64];
            // Byte 1 names the report to read. For reg 0x17 (23), 23 >> 5 = 0 gives report 0x80,
            // and the value sits at byte 2 + 23 = 25.
            b[1] = (byte)(0x80 + (reg >> 5));
            InvkGHidApi.ReadDataFromDevice(Vid, Pid, 0, b, 64);
            // The read fills the buffer, so bytes 0 and 1 are set again afterwards. This makes the
            // returned buffer a ready write header for the same report, which Set relies on.
            b[0] = 0xCC;
            b[1] = (byte)(0x80 + (reg >> 5));
            return b;
        }

        private static byte Reg(int reg)
        {
            // Each register costs one full report read. For example, reg 0x56E (1390) is report
            // 0x80 + 43 = 0xAB, byte 2 + 14 = 16.
            return Page(reg)[2 + (reg & 31)];
        }

        private static void Set(int reg, params byte[] v)
        {
            // Each byte gets its own read-modify-write of its page, so the other registers on that
            // page keep their values and a run may cross a page boundary. Writing n bytes costs n
            // reads and n writes.
            for (int i = 0; i < v.Length; i++)
            {
                byte[] b = Page(reg + i);
                b[2 + ((reg + i) & 31)] = v[i];
                InvkGHidApi.WriteDataToDevice(Vid, Pid, 0, b, 64);
            }
        }

        // The board's LED controller on USB (048D:5702, a motherboard kind): LED id 0x80000020, board
        // 26, two zones (divisions 5 and 6), MCU type 1005, ARGB 2.0 header 0 holding strips of 10 and
        // 20 LEDs, the keep-LEDs-in-suspend option and its model name.
        private static MB_RGB_Cap Board(int devId = 0x01000001)
        {
            // Unplugging first removes any device an earlier test left with other register values
            // before the new one is plugged in.
            StandIn_UnplugDevice(Vid, Pid);
            // With devId 0 no device is attached at all, and the Theory expects such a cap to be
            // unsupported with flag 0.
            if (devId == 0)
                return new MB_RGB_Cap();
            var info = new byte[64];
            // The info report starts with 0xCC, the same id that Page puts in byte 0 of every
            // write, and byte 1 gives the controller kind.
            info[0] = 0xCC;
            info[1] = (byte)McuOnDevice.Motherboard;
            StandIn_PlugDevice(Vid, Pid, 0xFF89, 0xCC, info);
            // BitConverter uses machine byte order, little-endian on usual hosts. 0x01000001
            // becomes 01 00 00 01 at 0x00-0x03, and init reports Device_ID 16777217.
            Set(0x00, BitConverter.GetBytes(devId));
            // These bytes read little-endian as 0x80000020, the led_id that init reports.
            Set(0x04, 0x20, 0, 0, 0x80);
            // From 0x0C come 26 and 2, then 0xED 0x03. Read little-endian, those two give 0x03ED =
            // 1005, the mcu_type that init reports.
            Set(0x0C, 26, 2, 0xED, 0x03, 0x01, 1);
            // The strip count comes first, then each strip's LED count. The gen2 scan test
            // rewrites this as 3, 10, 20, 5.
            Set(0x20, 2, 10, 20);
            // The 11 ASCII bytes land in 0x60-0x6A, all on report 0x83.
            Set(0x60, Encoding.ASCII.GetBytes("B550 VISION"));
            // Register 0x8D holds 5 and 0x9D holds 6, the mapTo values that init lists for zones 0
            // and 1 in llay_info.
            Set(0x80 + 13, 5);
            Set(0x90 + 13, 6);
            return new MB_RGB_Cap();
        }

        private static string Cmd(string cmd, string param = "")
        {
            // Get_SetCapability parses this JSON. The param is always a string, so lists and
            // objects are passed as their JSON text.
            return Json_Fun.Get_Json_String(new RGB_Command { szCmd = cmd, szParam = param }, typeof(RGB_Command));
        }

        private static Dictionary<string, string> Send(MB_RGB_Cap cap, string cmd, string param = "")
        {
            Device_Capability_Desp d;
            // Send always asserts a true return, so a command expected to fail must call
            // Get_SetCapability directly, as the fault tests do.
            Assert.True(cap.Get_SetCapability(Cmd(cmd, param), out d));
            return d.Ext_Desp;
        }

        // Mode, colour, speed and brightness of each zone, as init reports them.
        private static string Zones(MB_RGB_Cap cap)
        {
            // A full init is run just to read rgb_val, so each Zones call also sends an init
            // command to the device.
            var lst = (List<LEDParam>)Json_Fun.From_Json_String(Send(cap, "init")["rgb_val"], typeof(List<LEDParam>));
            // Colours print in hex without padding, so 255 shows as FF and 65280 as FF00.
            return string.Join("|", lst.Select(p => $"{p.ledMode} {p.ledColor0:X} {p.spLv} {p.briLv}"));
        }

        /// <summary>
        /// Each row gives the controller id written at register 0x00, the expected Support_Flag and
        /// the expected IsSupport result; id 0 means no device.
        /// </summary>
        [Theory]
        [InlineData(0, 0, false)]
        [InlineData(0x01000002, 0x10, true)]
        [InlineData(0x01000004, 0x8000, true)]
        [InlineData(0x01000009, 0, true)]
        public void The_controller_kind_gives_support_and_flag(int devId, int flag, bool supported)
        {
            var cap = Board(devId);
            Assert.Equal(supported, cap.IsSupport());
            Assert.Equal(flag, cap.Support_Flag);
        }

        [Fact]
        public void Init_reports_the_board_its_zones_and_headers()
        {
            var cap = Board();
            Device_Capability_Desp d;
            // The return value of this init is not asserted; only the out descriptor is checked.
            cap.Get_SetCapability(Cmd("init", "0"), out d);
            Assert.Equal("16 16777217 0 B550 VISION", $"{d.Support_Flag} {d.Device_ID} {d.Device_Category_ID} {d.Device_Desp_Name}");
            var e = d.Ext_Desp;
            // led_susp_opt is a comma-terminated list of value#label pairs. msdl_supp_state reads
            // 0 until set_msdl_supp_sta changes it.
            Assert.Equal("B550 VISION|80000020|26|1#on,0#off,|1005|1|0",
                string.Join("|", e["model"], e["led_id"], e["mb_id"], e["led_susp_opt"], e["mcu_type"], e["supp_gen2_strip"], e["msdl_supp_state"]));
            // Before any effect command, both zones report all zeros.
            Assert.Equal("0 0 0 0|0 0 0 0", Zones(cap));
            Assert.Equal("[{\"zIdx\":0,\"mapTo\":5},{\"zIdx\":1,\"mapTo\":6}]", e["llay_info"]);
        }

        [Fact]
        public void Effects_are_kept_by_the_controller_and_read_back()
        {
            var cap = Board();
            // set_adv takes one entry per zone, in zone order.
            Send(cap, "set_adv", TwoZones);
            Assert.Equal("1 FF8000 3 9|9 FF 1 5", Zones(cap));
            // After set_adv, register 0x17 reads 1, while set_adv_ns in the stop test leaves it at
            // 0.
            Assert.Equal(1, Reg(0x17));
            // set_adv2 is expected to change only zone 0's colour to 0xFF00. Its mode 8 is not
            // taken, and zone 1, speeds and brightness all stay.
            Send(cap, "set_adv2", "[{\"ledMode\":8,\"ledColor0\":65280}]");
            Assert.Equal("1 FF00 3 9|9 FF 1 5", Zones(cap));
            // set_wave2 writes WaveType.Wave2 to 0x15, and the sync below is expected to put it
            // back to 0.
            Send(cap, "set_wave2", "");
            Assert.Equal((int)WaveType.Wave2, Reg(0x15));
            // sync takes a six-digit hex colour. It gives every zone mode 0 and that colour, and
            // keeps each zone's speed and brightness.
            Send(cap, "sync", "00FF00");
            Assert.Equal("0 FF00 3 9|0 FF00 1 5", Zones(cap));
            Assert.Equal(0, Reg(0x15));
            // set_esy takes a single object and applies all four of its values to every zone.
            Send(cap, "set_esy", "{\"ledMode\":4,\"ledColor0\":255,\"spLv\":2,\"briLv\":7}");
            Assert.Equal("4 FF 2 7|4 FF 2 7", Zones(cap));
            Send(cap, "set_sw_wave1");
            Assert.Equal((int)WaveType.SWWave, Reg(0x15));

            // The second controller kind takes no set_adv; the call still succeeds.
            cap = Board(0x01000002);
            Send(cap, "set_adv", TwoZones);
            Assert.Equal("0 0 0 0|0 0 0 0", Zones(cap));
        }

        [Fact]
        public void Stop_ends_the_software_effects_and_clear_drops_the_zone_data()
        {
            var cap = Board();
            Send(cap, "set_adv_ns", TwoZones);
            // The _ns variant stores the zones but leaves register 0x17 at 0.
            Assert.Equal(0, Reg(0x17));
            Send(cap, "set_sw_wave1");
            Send(cap, "start_ph0_argb20_eff");
            Send(cap, "start_ph1_argb20_eff");
            // The three start commands are expected to leave 0x16 at 7 (binary 111).
            // ntf_stop_scenes then clears only the lowest bit, giving 6, and stop_all_eff_thd
            // clears the rest.
            Assert.Equal(7, Reg(0x16));
            Send(cap, "ntf_stop_scenes");
            Assert.Equal(6, Reg(0x16));
            Send(cap, "stop_all_eff_thd");
            Assert.Equal(0, Reg(0x16));
            // clear_param empties the zone data the cap holds, so init reports zeros again even
            // though set_adv_ns had set them.
            Send(cap, "clear_param");
            Assert.Equal("0 0 0 0|0 0 0 0", Zones(cap));
        }

        [Fact]
        public void Calibration_keeps_the_colour_order_seen_and_refuses_a_colour_seen_twice()
        {
            var cap = Board();
            // corr_step1's param goes to 0x19, and 0x1A reads 0 afterwards.
            Send(cap, "corr_step1", "3");
            Assert.Equal("3 0", $"{Reg(0x19)} {Reg(0x1A)}");
            // Each color_see answer is stored one lower, in order, at 0x4C, 0x4D and 0x4E. Answers
            // 2, 1, 3 give 1, 0, 2, and 0x19 is back to 0 after the third.
            Send(cap, "color_see", "2");
            Send(cap, "corr_step2");
            Send(cap, "color_see", "1");
            Send(cap, "corr_step3");
            Send(cap, "color_see", "3");
            Assert.Equal("1 0 2 0", $"{Reg(0x4C)} {Reg(0x4D)} {Reg(0x4E)} {Reg(0x19)}");

            // This second run answers 1 twice. The third answer then fails with
            // InvalidOperationException, and 0x44 reads 0.
            Send(cap, "corr_step1", "1");
            Send(cap, "color_see", "1");
            Send(cap, "corr_step2");
            Send(cap, "color_see", "1");
            Send(cap, "corr_step3");
            Device_Capability_Desp d;
            Assert.Throws<InvalidOperationException>(() => cap.Get_SetCapability(Cmd("color_see", "3"), out d));
            Assert.Equal(0, Reg(0x44));
        }

        [Fact]
        public void Power_and_save_options_reach_the_controller()
        {
            var cap = Board();
            // en_save_param lands in 0x14 and set_led_susp_pwr_sta in 0x12.
            Send(cap, "en_save_param", "1");
            Send(cap, "set_led_susp_pwr_sta", "1");
            Assert.Equal("1 1", $"{Reg(0x14)} {Reg(0x12)}");
            // This setting is checked through the msdl_supp_state that the next init reports, not
            // through a register.
            Send(cap, "set_msdl_supp_sta", "1");
            Assert.Equal("1", Send(cap, "init")["msdl_supp_state"]);
        }

        [Fact]
        public void A_gen2_scan_runs_in_five_phases_and_writes_each_header()
        {
            var cap = Board();
            // Header 0's strip info is written to this temp file. Deleting it before the scan
            // means its presence after phase 4 shows that the scan wrote it.
            string info = Path.Combine(Path.GetTempPath(), "ArgbG2Header0Info.json");
            Assert.Equal("1", Send(cap, "get_gen2_init_state")["gen2_init_state"]);
            File.Delete(info);
            // There are now three strips of 10, 20 and 5 LEDs, so the file must report 35 in
            // total.
            Set(0x20, 3, 10, 20, 5);
            Send(cap, "scan_argb20_ph0");
            // Phases 1 to 3 alone leave gen2_init_state at 0 and write no file. Only phase 4 sets
            // the state back to 1 and writes the file.
            for (int ph = 1; ph <= 3; ph++)
                Send(cap, "scan_argb20_ph" + ph);
            Assert.Equal("0", Send(cap, "get_gen2_init_state")["gen2_init_state"]);
            Assert.False(File.Exists(info));
            Send(cap, "scan_argb20_ph4");
            Assert.Equal("1", Send(cap, "get_gen2_init_state")["gen2_init_state"]);
            var strips = (Gen2StripInfo)Json_Fun.From_Json_String(File.ReadAllText(info), typeof(Gen2StripInfo));
            Assert.Equal("35 3 10,20,5", $"{strips.totalLeds} {strips.numStrip} {string.Join(",", strips.LedsOfStrip)}");
            Assert.Equal("{\"SupportFlag\":1,\"Header0IsMatch\":1,\"Header1IsMatch\":0,\"Header2IsMatch\":0,\"Header3IsMatch\":0}",
                Send(cap, "get_digital_header_cfg")["digital_header_cfg"]);
        }

        [Fact]
        public void A_header_zone_set_to_mode_71_takes_the_per_LED_effects_the_page_wrote()
        {
            var cap = Board();
            // Register 0x8E is set to 1 before set_adv. The zone set to mode 71 is then expected
            // to take the per-LED layout from ArgbG2Header1Setting.json.
            Set(0x80 + 14, 1);
            // Thirty LEDs in two groups. LEDs 0-9 are red, with LED 3 overridden to green; LEDs
            // 10-29 are blue with their own mode, speed and brightness.
            var cfg = new ARGB20EffCfg { totalLEDs = 30 };
            cfg.ledGroupInfos.Add(new LedGroupInfo { iLedMode = 1, iLedColor = 0xFF0000, iSpLv = 2, iBriLv = 9,
                lstSectionInfo = { new SectionInfo { start_sn = 0, length = 10 } },
                lstExpColor = { new ExpectColor { iColor = 0x00FF00, lstSN = { 3 } } } });
            cfg.ledGroupInfos.Add(new LedGroupInfo { iLedMode = 4, iLedColor = 0x0000FF, iSpLv = 5, iBriLv = 7,
                lstSectionInfo = { new SectionInfo { start_sn = 10, length = 20 } } });
            string file = Path.Combine(Path.GetTempPath(), "ArgbG2Header1Setting.json");
            File.WriteAllText(file, Json_Fun.Get_Json_String(cfg, typeof(ARGB20EffCfg)));
            // The settings file is deleted right after set_adv, so it has to be read during that
            // call.
            Send(cap, "set_adv", "[{\"ledMode\":71},{\"ledMode\":1,\"ledColor0\":255}]");
            File.Delete(file);
            // Each LED uses six registers from 0x4C0: mode, red, green, blue, speed and
            // brightness, as the expected values show. LED 29 spans 0x56E-0x573.
            Func<int, string> led = sn => string.Join(" ", Enumerable.Range(0x4C0 + 6 * sn, 6).Select(r => Reg(r).ToString("X")));
            Assert.Equal("1 FF 0 0 2 9|1 0 FF 0 2 9|4 0 0 FF 5 7", $"{led(0)}|{led(3)}|{led(29)}");
        }

        [Fact]
        public void Unknown_commands_pass_and_faults_come_back_as_InvalidOperationException()
        {
            var cap = Board();
            // An unknown command still returns true, with Ext_Desp holding none under the key
            // none.
            Assert.Equal("none", Send(cap, "blink")["none"]);
            Device_Capability_Desp d;
            // Bad JSON, a non-hex sync colour, an object where set_adv wants a list, and a missing
            // device all reach the caller as InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => cap.Get_SetCapability("not json", out d));
            Assert.Throws<InvalidOperationException>(() => cap.Get_SetCapability(Cmd("sync", "XYZ"), out d));
            Assert.Throws<InvalidOperationException>(() => cap.Get_SetCapability(Cmd("set_adv", "{}"), out d));
            // The same cap is used after unplugging, so its next device command finds no
            // controller.
            StandIn_UnplugDevice(Vid, Pid);
            Assert.Throws<InvalidOperationException>(() => cap.Get_SetCapability(Cmd("clear_param"), out d));
        }

        [Fact]
        public void The_log_beside_the_library_gets_a_line_per_entry()
        {
            var cap = Board();
            // The log is emptied first, so only lines from this one command are counted.
            File.WriteAllText(LogFile.m_logfile, "");
            Send(cap, "en_save_param", "0");
            string[] lines = File.ReadAllLines(LogFile.m_logfile);
            File.Delete(LogFile.m_logfile);
            // One command writes two lines. The second starts with the library name and a tab, and
            // ends with the value that was passed.
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("MB_RGB_Capability\t", lines[1]);
            Assert.EndsWith("iVal = 0, done.", lines[1]);
        }
    }
}
