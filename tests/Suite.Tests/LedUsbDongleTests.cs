/*
 * Exercises the LedUsbDongle library on GHidApi.dll. Each test plugs in a monitor and a dongle
 * that share one vendor and product id, then reads back the 64-byte blocks the dongle keeps per
 * command. The tests cover enumeration that keeps only the dongle, effects written to the device
 * and saved to rgbcfg.xml, the three-step colour-order calibration, refusal when no dongle is
 * present, and the colour helpers. Each test that plugs devices unplugs them in finally.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using McuFwUpdate.IT8297;
using RgbCommon;
using Xunit;
using Dongles = LedUsbDongle.LedUsbDongle;

namespace Suite.Tests
{
    public class LedUsbDongleTests
    {
        // Attach and remove a device on the GHidApi.dll stand-in.
        [DllImport("GHidApi.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int StandIn_PlugDevice(ushort vid, ushort pid, ushort usagePage, ushort usage, byte[] info);
        [DllImport("GHidApi.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void StandIn_UnplugDevice(ushort vid, ushort pid);

        private const ushort Vid = 0x0414, Pid = 0x0001;
        private const string Cfg = "<html><dongles><x idx=\"0\"><y idx=\"0\" mode=\"1\" color0=\"00FF0000\" sp=\"3\" bri=\"9\" /></x></dongles></html>";

        // A monitor (device 0) and a dongle (device 1) with the same ids; returns the dongle library on a folder with rgbcfg.xml.
        private static Dongles Plug(out string dir)
        {
            // Unplugging first clears any devices an earlier test left behind, so the monitor
            // becomes device 0 and the dongle device 1.
            StandIn_UnplugDevice(Vid, Pid);
            foreach (var kind in new[] { McuOnDevice.Monitor, McuOnDevice.UsbDongle })
            {
                var info = new byte[64];
                info[0] = 0xCC;
                // Byte 1 of the info block is the only difference between the two plugged devices.
                info[1] = (byte)kind;
                StandIn_PlugDevice(Vid, Pid, 0xFF89, 0xCC, info);
            }
            // Each test gets a fresh folder so its rgbcfg.xml stays apart; the trailing separator
            // lets file names be joined by plain concatenation.
            dir = Path.Combine(Path.GetTempPath(), "dongle_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + "rgbcfg.xml", Cfg);
            return new Dongles(dir);
        }

        // The block the dongle (device 1) keeps for a command.
        private static byte[] Block(byte cmd)
        {
            var b = new byte[64];
            // Byte 1 selects which kept block is read; the assertions read the data from byte 2
            // on.
            b[1] = cmd;
            InvkGHidApi.ReadDataFromDevice(Vid, Pid, 1, b, 64);
            return b;
        }

        [Fact]
        public void Only_dongles_are_kept_with_their_saved_settings_and_a_rescan_does_not_add_them_twice()
        {
            var d = Plug(out string dir);
            try
            {
                // The scan is run twice, and the second scan of the same devices must still give
                // 1.
                Assert.Equal(1, d.EnumrateDevices());
                Assert.Equal(1, d.EnumrateDevices());
                var z = d.GetDongInfo(0).zone_0;
                // From Cfg, color0 "00FF0000" loads as 0xFF0000, alongside mode 1, sp 3 and bri 9.
                Assert.Equal(new[] { 1, 0xFF0000, 3, 9 }, new[] { z.ledMode, z.ledColor0, z.spLv, z.briLv });
                // With one dongle kept, index 1 throws; with none, GetDongInfo(0) returns null
                // instead, as a later test shows.
                Assert.Throws<ArgumentOutOfRangeException>(() => d.GetDongInfo(1));
            }
            finally { StandIn_UnplugDevice(Vid, Pid); }
        }

        [Fact]
        public void Effects_are_written_applied_and_saved_for_one_dongle()
        {
            var d = Plug(out string dir);
            try
            {
                d.EnumrateDevices();
                // A return of 0 is success; the colour's top byte 0x12 never reaches the device,
                // which reads back 0xFF0000 at offset 14.
                Assert.Equal(0u, d.SetLedEffect((int)PatternType.LPT_BREATH_8297, 0x12FF0000, 3, 9));
                byte[] e = Block(0x20);
                Assert.Equal(new[] { 1u, (uint)LMode_8297.LE_BREATH, 100u, 0xFF0000u, 1000u },
                    new[] { BitConverter.ToUInt32(e, 2), e[11], e[12], BitConverter.ToUInt32(e, 14), BitConverter.ToUInt16(e, 22) });
                // Block 0x28 byte 2 holds 1 after the effect; after Apply(3) it holds 3.
                Assert.Equal(1, Block(0x28)[2]);

                // This five-argument form, given 0, sets the single dongle named in the test; the
                // saved entry writes colour 0x00FF00 as the eight hex digits 0000FF00.
                Assert.Equal(0u, d.SetLedEffect((int)PatternType.LPT_OFF_8297, 0x00FF00, 2, 4, 0));
                Assert.Equal(new byte[] { (byte)LMode_8297.LE_OFF, 0 }, Block(0x20).Skip(11).Take(2));
                Assert.Contains("mode=\"8\" color0=\"0000FF00\" sp=\"2\" bri=\"4\"", File.ReadAllText(dir + "rgbcfg.xml"));
                Assert.Equal(0u, d.Apply(3));
                Assert.Equal(3, Block(0x28)[2]);
            }
            finally { StandIn_UnplugDevice(Vid, Pid); }
        }

        [Fact]
        public void An_effect_for_one_dongle_without_a_saved_entry_is_still_set()
        {
            var d = Plug(out string dir);
            try
            {
                File.Delete(dir + "rgbcfg.xml");
                d.EnumrateDevices();
                // Deleting rgbcfg.xml leaves the dongle with no saved entry, yet the effect still
                // reaches the device.
                Assert.Equal(0u, d.SetLedEffect((int)PatternType.LPT_OFF_8297, 0x00FF00, 2, 4, 0));
                Assert.Equal((byte)LMode_8297.LE_OFF, Block(0x20)[11]);
            }
            finally { StandIn_UnplugDevice(Vid, Pid); }
        }

        [Fact]
        public void Calibration_shows_each_colour_raw_and_stores_the_order_the_user_saw()
        {
            var d = Plug(out string dir);
            try
            {
                d.EnumrateDevices();
                d.RGB_Calibration_Step_1(0);
                // Step 1 turns calibration on (block 0x32 byte 2 is 1), and block 0x58 shows raw
                // 255,0,0 twice, at offsets 5 to 7 and 8 to 10.
                Assert.Equal(1, Block(0x32)[2]);
                Assert.Equal(new byte[] { 15, 255, 0, 0, 255, 0, 0 }, Block(0x58).Skip(4).Take(7));
                d.GetStep1Value(0, 2);                      // red bytes showed blue
                d.RGB_Calibration_Step_2(0);
                Assert.Equal(new byte[] { 0, 128, 0 }, Block(0x58).Skip(5).Take(3));   // Color.Green
                d.GetStep2Value(0, 0);                      // green bytes showed red
                d.RGB_Calibration_Step_3(0);
                d.GetStep3Value(0, 1);
                d.GetStep1Value(5, 1);                      // no such dongle: ignored
                d.Calibration_Finish(0);
                // Finish turns calibration off; the answers 2, 0 and 1 end up as bytes 00 02 01 at
                // offsets 2 to 4, which is the little-endian word 0x010200.
                Assert.Equal(0, Block(0x32)[2]);
                // red goes to byte 1, green to byte 2, blue to byte 0
                Assert.Equal(0x010200u, BitConverter.ToUInt32(Block(0x33), 2));
            }
            finally { StandIn_UnplugDevice(Vid, Pid); }
        }

        [Fact]
        public void Without_a_dongle_effects_are_refused()
        {
            var d = new Dongles(Path.GetTempPath());
            // This library was never enumerated, so it holds no dongle: effects return 0x10DD.
            Assert.Equal(0x10DDu, d.SetLedEffect((int)PatternType.LPT_STATIC_8297, 0xFF, 1, 1));
            Assert.Null(d.GetDongInfo(0));
        }

        [Fact]
        public void Colours_convert_scale_and_run_as_a_wave()
        {
            LedUsbDongle.ColorUtil.RGB2HSL(Color.FromArgb(255, 0, 0), out double h, out double s, out double l);
            // Pure red gives hue 0, full saturation and lightness 0.5; hue 120 at the same
            // saturation and lightness converts back to pure green.
            Assert.Equal(new[] { 0, 1, 0.5 }, new[] { h, s, l });
            Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), LedUsbDongle.ColorUtil.HSL2RGB(120, 1, 0.5).ToArgb());
            // GRB order and level 4 (40 %)
            var c = new LedUsbDongle.myColorObj(200, 100, 0, 4, new LedUsbDongle.RGBCalibration(1, 0, 2));
            // Worked example: 40 % of 200, 100, 0 is 80, 40, 0, and GRB order puts green first,
            // giving 40, 80, 0.
            Assert.Equal(new byte[] { 40, 80, 0 }, c.GetArray());

            var w = new LedUsbDongle.WaveObject();
            // The identity order RGBCalibration(0, 1, 2) keeps bytes where they are, so the
            // frame's first three bytes compare directly against red 255, 0, 0.
            w.Init_Data(9, 0, 0, new LedUsbDongle.RGBCalibration(0, 1, 2));
            byte[] f = (byte[])w.GetWaveData().Clone();
            Assert.Equal(36, f.Length);
            Assert.Equal(new byte[] { 255, 0, 0 }, f.Take(3));
        }
    }
}
