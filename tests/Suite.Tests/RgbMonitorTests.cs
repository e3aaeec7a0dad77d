/*
 * Tests MONT_RGB_Cap against an LED controller that is plugged in through GHidApi.dll's
 * StandIn_PlugDevice export, with a monitor id placed in DISPLAY_MONITORS. Plug sets the display
 * id, unplugs any earlier device and plugs a new one whose 64-byte info block gives its kind and
 * firmware byte. Commands go in as JSON RGB_Command strings. Block then reads back the 64-byte
 * report kept for a command byte, so the test can see what was written. Each test starts with no
 * recorded settings and ends with the device unplugged and the variable cleared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using GBT_Comm_Fun;
using McuFwUpdate.IT8297;
using MONT_RGB_Capability;
using RgbCommon;
using Xunit;

namespace Suite.Tests
{
    public class RgbMonitorTests : IDisposable
    {
        [DllImport("GHidApi.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int StandIn_PlugDevice(ushort vid, ushort pid, ushort usagePage, ushort usage, byte[] info);
        [DllImport("GHidApi.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void StandIn_UnplugDevice(ushort vid, ushort pid);

        /// <summary>
        /// The ids the device is plugged, read, written and unplugged under.
        /// </summary>
        private const ushort Vid = 0x048D, Pid = 0x8295;
        /// <summary>
        /// The folder of the MONT_RGB_Cap assembly, which holds rgbmon.json and sp.xml.
        /// </summary>
        private static readonly string Dir = Path.GetDirectoryName(new Uri(typeof(MONT_RGB_Cap).Assembly.CodeBase).LocalPath);

        /// <summary>
        /// The shape of each entry in the moninfos list that init returns; only the first zone is
        /// read.
        /// </summary>
        public class MonInfo
        {
            public int iType { get; set; }
            public string szDeviceName { get; set; }
            public LEDParam zone_0 { get; set; }
        }

        public RgbMonitorTests()
        {
            // Zone settings recorded by set_adv persist in this file, so it is removed before each
            // test to keep earlier results out of init.
            File.Delete(Path.Combine(Dir, "rgbmon.json"));
        }

        public void Dispose()
        {
            StandIn_UnplugDevice(Vid, Pid);
            Environment.SetEnvironmentVariable("DISPLAY_MONITORS", null);
        }

        // A monitor with the display id, its LED controller of that kind and firmware (byte 0 = 1: the FO series).
        private static MONT_RGB_Cap Plug(string display, McuOnDevice kind = McuOnDevice.Monitor, byte fw0 = 2)
        {
            Environment.SetEnvironmentVariable("DISPLAY_MONITORS", display);
            // Unplugging first lets a test plug again under the same ids with another kind or
            // firmware.
            StandIn_UnplugDevice(Vid, Pid);
            var info = new byte[64];
            info[0] = 0xCC;
            info[1] = (byte)kind;
            info[4] = fw0;
            BitConverter.GetBytes(0x010002).CopyTo(info, 48);   // calibration: red at byte 1, green 0, blue 2
            StandIn_PlugDevice(Vid, Pid, 0xFF89, 0xCC, info);
            return new MONT_RGB_Cap();
        }

        private static bool Send(MONT_RGB_Cap cap, string cmd, string param, out Device_Capability_Desp desc)
        {
            // Returns the call's result, so callers can assert failures as well as successes.
            return cap.Get_SetCapability(Json_Fun.Get_Json_String(new RGB_Command { szCmd = cmd, szParam = param }, typeof(RGB_Command)), out desc);
        }

        private static bool SetAdv(MONT_RGB_Cap cap, string cmd, params LEDParam[] zones)
        {
            return Send(cap, cmd, Json_Fun.Get_Json_String(new List<LEDParam>(zones), typeof(List<LEDParam>)), out _);
        }

        private static LEDParam Zone(PatternType mode, int color = 0xFF0000, int bri = 9, int sp = 2)
        {
            // Settings always target device index 0. The defaults are red, brightness level 9 and
            // speed 2.
            return new LEDParam { devIdx = 0, ledMode = (int)mode, ledColor0 = color, briLv = bri, spLv = sp };
        }

        private static List<MonInfo> Init(MONT_RGB_Cap cap)
        {
            Assert.True(Send(cap, "init", "0", out Device_Capability_Desp desc));
            return (List<MonInfo>)Json_Fun.From_Json_String(desc.Ext_Desp["moninfos"], typeof(List<MonInfo>));
        }

        // The block the controller keeps for a command.
        private static byte[] Block(byte cmd)
        {
            var b = new byte[64];
            b[1] = cmd;
            // The report to read is chosen by the command byte placed at index 1 before the read.
            InvkGHidApi.ReadDataFromDevice(Vid, Pid, 0, b, 64);
            return b;
        }

        // Mode, brightness, colour and first time base of a zone setting report (0x20 + zone).
        private static int[] Setting(int zone)
        {
            var b = Block((byte)(0x20 + zone));
            return new[] { b[11], b[12], BitConverter.ToInt32(b, 14), BitConverter.ToUInt16(b, 22) };
        }

        [Fact]
        public void Init_finds_the_monitor_and_reports_its_zones_as_last_recorded()
        {
            var cap = Plug("GBT2701");
            Assert.True(cap.IsSupport());
            var found = new List<Device_Capability_Desp>();
            cap.Capability_Event += l => found.AddRange(l);
            // Init before any set reports the lower-case device name, type 0 and an always-on red
            // zone 0. It also raises Capability_Event once with that name.
            var mon = Init(cap)[0];
            Assert.Equal(new object[] { "gbt2701", 0, (int)PatternType.PT_ON, 0xFF0000 }, new object[] { mon.szDeviceName, mon.iType, mon.zone_0.ledMode, mon.zone_0.ledColor0 });
            Assert.Equal("gbt2701", Assert.Single(found).Device_Desp_Name);

            Assert.True(SetAdv(cap, "set_adv", Zone(PatternType.PT_PULSE, 0x00FF00), Zone(PatternType.PT_ON)));
            // set_adv_notrecord changes the lights without recording them. After replugging, a
            // fresh capability still reports the pulse recorded by the set_adv before it.
            Assert.True(SetAdv(cap, "set_adv_notrecord", Zone(PatternType.PT_OFF), Zone(PatternType.PT_OFF)));
            mon = Init(Plug("GBT2701"))[0];
            Assert.Equal(new[] { (int)PatternType.PT_PULSE, 0x00FF00 }, new[] { mon.zone_0.ledMode, mon.zone_0.ledColor0 });
            // The second display id reports type 1.
            Assert.Equal(1, Init(Plug("GBT2702"))[0].iType);
        }

        [Fact]
        public void A_controller_without_its_monitor_or_of_another_kind_is_not_supported()
        {
            // No display id, or a controller of LEDBox kind, leaves the capability unsupported.
            // sync_dev with 1 after the comma is refused, while the next test's 0 is accepted.
            Assert.False(Plug(null).IsSupport());
            Assert.False(Plug("GBT2701", McuOnDevice.LEDBox).IsSupport());
            Assert.False(Send(Plug("GBT2701"), "sync_dev", "FF0000,1-", out _));
        }

        [Fact]
        public void Sync_dev_sets_one_static_colour_on_both_zones_and_applies_it()
        {
            Assert.True(Send(Plug("GBT2701"), "sync_dev", "FF8000,0-", out _));
            // static mode, 100 percent, the colour; both zones applied (0x28, bits 1 and 2)
            Assert.Equal(new[] { 1, 100, 0xFF8000, 0 }, Setting(0));
            Assert.Equal(new[] { 1, 100, 0xFF8000, 0 }, Setting(1));
            Assert.Equal(3, Block(0x28)[2]);
        }

        [Fact]
        public void Set_adv_writes_each_zone_effect_with_its_speed_and_brightness()
        {
            var cap = Plug("GBT2701");
            Assert.True(SetAdv(cap, "set_adv", Zone(PatternType.PT_PULSE, 0x00FF00, sp: 2), Zone(PatternType.PT_FLASH, 0x0000FF, bri: 5, sp: 3)));
            // breathing: time base 1200 - 1200 / 2; flash at level 3 from sp.xml, brightness level 5 = 60 percent
            Assert.Equal(new[] { 2, 100, 0x00FF00, 600 }, Setting(0));
            Assert.Equal(new[] { 3, 60, 0x0000FF, 100 }, Setting(1));
            // The flash zone also carries a second time base, 1800, at offset 26 of its report.
            Assert.Equal(1800, BitConverter.ToUInt16(Block(0x21), 26));
            Assert.Equal(3, Block(0x28)[2]);
            // Setting only zone 0 to off writes static mode with colour 0 at full brightness, not
            // a separate off mode.
            Assert.True(SetAdv(cap, "set_adv", Zone(PatternType.PT_OFF)));
            Assert.Equal(new[] { 1, 100, 0, 0 }, Setting(0));
        }

        [Fact]
        public void Speed_tables_come_from_sp_xml_beside_the_library()
        {
            // Rewrites sp.xml beside the library and restores its text in finally, because other
            // tests read speed tables from it.
            string sp = Path.Combine(Dir, "sp.xml"), text = File.ReadAllText(sp);
            try
            {
                // A Cycle table whose wtBase0 is 1234 must appear as zone 0's first time base for
                // a rainbow at speed 0.
                File.WriteAllText(sp, "<html><Monitor_IT8295><Cycle><sp wtBase0=\"1234\" wtBase1=\"99\" /></Cycle></Monitor_IT8295></html>");
                Assert.True(SetAdv(Plug("GBT2701"), "set_adv", Zone(PatternType.PT_RAINBOW1, sp: 0)));
                Assert.Equal(1234, Setting(0)[3]);
            }
            finally
            {
                File.WriteAllText(sp, text);
            }
        }

        [Fact]
        public void Digital_effects_are_played_as_frames_until_a_plain_effect_releases_the_strip()
        {
            var cap = Plug("GBT2701");
            // A write of 0xCC and the strip id clears the strip report. A zero at byte 4
            // afterwards shows that no more frames arrived.
            var clear = new byte[64];
            clear[0] = 0xCC;
            clear[1] = (byte)LED_Strip.Strip_0;
            // the wing (zone 1) runs star slide in software: strip 0 under software control, frame reports of 40 LEDs
            Assert.True(SetAdv(cap, "set_adv", Zone(PatternType.PT_ON), Zone(PatternType.PT_WING_BLINK, 0xFF0000, sp: 0)));
            Assert.Equal(1, Block(0x32)[2]);
            Thread.Sleep(200);
            // After 200 ms, byte 4 of the strip report must hold one of the two values the first
            // frames produce.
            Assert.Contains(Block((byte)LED_Strip.Strip_0)[4], new byte[] { 57, 6 });

            // Plain effects on both zones hand the strip back, so byte 2 of report 0x32 returns to
            // 0. After clearing, the strip report stays at 0 because frames have stopped.
            Assert.True(SetAdv(cap, "set_adv", Zone(PatternType.PT_ON), Zone(PatternType.PT_ON)));
            Assert.Equal(0, Block(0x32)[2]);
            InvkGHidApi.WriteDataToDevice(Vid, Pid, 0, clear, 64);
            Thread.Sleep(200);
            Assert.Equal(0, Block((byte)LED_Strip.Strip_0)[4]);

            // the external sync effect (pattern 19, colour rain) is played in software too; a sync colour ends it
            Assert.True(Send(cap, "sync_dev_ext", "19,0-", out _));
            Assert.Equal(1, Block(0x32)[2]);
            // sync_dev accepts a short hex colour and ends the software effect.
            Assert.True(Send(cap, "sync_dev", "FF,0-", out _));
            Assert.Equal(0, Block(0x32)[2]);
        }

        [Fact]
        public void Fo_series_firmware_runs_digital_effects_itself_on_the_fixed_zone_mask()
        {
            var cap = Plug("GBT3214", fw0: 1);
            // Here the firmware plays the effect itself, so report 0x21 carries mode 11, and byte
            // 1 of strip 0's report stays zero.
            Assert.True(SetAdv(cap, "set_adv", Zone(PatternType.PT_WING_FLICKER, 0x00FF00, sp: 3)));
            var b = Block(0x21);
            // meteor: firmware mode 11, time base of level 3; zones 0xFFFFFFFE / 0x1FF
            Assert.Equal(new[] { 11, 0x00FF00, 220 }, new[] { b[11], BitConverter.ToInt32(b, 14), BitConverter.ToUInt16(b, 22) });
            Assert.Equal(new[] { 0xFFFFFFFEu, 0x1FFu }, new[] { BitConverter.ToUInt32(b, 2), BitConverter.ToUInt32(b, 6) });
            Assert.Equal(0, Block((byte)LED_Strip.Strip_0)[1]);
        }

        [Fact]
        public void Wave_set_as_the_first_digital_effect_is_played_as_frames()
        {
            Plug("GBT2701");
            // Drives RGB_Monitor directly with the library folder as its path; SetLedEffect
            // returns 0 for the wave request.
            var mon = new RgbMonitor.RGB_Monitor(0, 64, Dir + "/");
            Assert.Equal(0u, mon.SetLedEffect(LMode_8297.MODE_WAVE, 0, 2, 9, 1, true));
            Thread.Sleep(200);
            Assert.Contains(Block((byte)LED_Strip.Strip_0)[4], new byte[] { 57, 6 });
            // Ends with a static effect, the plain kind that released the strip in the earlier
            // test.
            mon.SetLedEffect(LMode_8297.MODE_STATIC, 0, 2, 9, -1, true);
        }
    }
}
