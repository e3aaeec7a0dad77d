/*
 * Checks how LedControl picks an LED controller from a board's two ids, and where its mode,
 * colour, speed, brightness and strip calls land in that controller's registers and strip buffers.
 * The controller is kept in the static field mncLedObj, and every test reads it back from there.
 * Board therefore clears that field before building each new LedControl. Zone takes a slice of the
 * register array for one zone.
 */
using System.Linq;
using LedIoControl;
using Microsoft.Win32;
using monocled;
using Xunit;

namespace Suite.Tests
{
    public class LedIoControlTests
    {
        // Z390 board (SIV product 4) with LED id: function type 4 (IT8688), pin configuration 5.
        private const uint Z390 = 0x40000000, Z390Led = 0x00450000;

        private static LedControl Board(uint siv, uint led)
        {
            // Writes a processor name only if none is set, so an existing value is left unchanged.
            using (var k = Registry.LocalMachine.CreateSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0"))
                if (k.GetValue("ProcessorNameString") == null) k.SetValue("ProcessorNameString", "Intel(R) Core(TM) i9-9900K CPU");
            LedControl.mncLedObj = null;
            return new LedControl(siv, led);
        }

        private static byte[] Zone(int zone, int offset, int count) =>
            LedControl.mncLedObj.Registers.Skip(zone * 0x20 + offset).Take(count).ToArray();

        [Fact]
        public void The_board_ids_pick_the_IT8688_controller()
        {
            var c = Board(Z390, Z390Led);
            Assert.Equal(LedControl.MBIdentify.I_Z390, c.MB_Id);
            Assert.Equal(4, c.LedVer);
            MncLedCtrl m = LedControl.mncLedObj;
            Assert.Equal(new uint[] { 4, 0, 5 }, new[] { m.uPid, m.uChipId, m.GpioPinConfigType });
            Assert.Equal((int)LedControl.PLATFORM.Intel, m.iManufacter);
        }

        [Fact]
        public void PWM_digital_and_synced_modes_reach_the_zone_registers()
        {
            var c = Board(Z390, Z390Led);
            c.Set_IT86xx_LedMode(1, 1, 0x00FF80);
            // Bytes 4 to 6 hold the colour as R, G, B, so 0x00FF80 becomes 00 FF 80. Mode 1 is
            // stored as 3 in byte 0.
            Assert.Equal(new byte[] { 3, 0, 0, 0, 0x00, 0xFF, 0x80 }, Zone(1, 0, 7));
            // Off changes the mode only; the colour stays.
            c.Set_IT86xx_LedMode(1, 8, 0x123456);
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0x00, 0xFF, 0x80 }, Zone(1, 0, 7));
            c.Set_IT86xx_DigitalLedMode(9, 0);
            Assert.Equal(12, LedControl.mncLedObj.DigitalLedMode);
            c.Set_IT86xx_LedMode_ARGB_PWM_SYNC(0, 4, 0xFF0000);
            // The synced call writes the colour in two places: at bytes 4 to 6 and again at offset
            // 10. It also sets byte 2 to 6.
            Assert.Equal(new byte[] { 0, 0, 6, 0, 0xFF, 0, 0 }, Zone(0, 0, 7));
            Assert.Equal(new byte[] { 0xFF, 0, 0 }, Zone(0, 10, 3));
        }

        [Fact]
        public void ARGB_modes_write_fifo_segment_and_strip_data()
        {
            var c = Board(Z390, Z390Led);
            c.Set_IT86xx_LedMode_ARGB(0, 9, 0xFF0000);
            // ARGB modes store the colour at offset 10 in G, R, B order, so red 0xFF0000 becomes
            // 0, FF, 0. The synced call above stores it as R, G, B.
            Assert.Equal(new byte[] { 0, 0xFF, 0 }, Zone(0, 10, 3));
            c.Set_IT86xx_LedMode_ARGB(1, 13, 0x0000FF);
            // Mode 13 is written to byte 1 of zone 1, and its colour goes to offset 16 instead of
            // 10.
            Assert.Equal(13, Zone(1, 1, 1)[0]);
            Assert.Equal(new byte[] { 0, 0, 0xFF }, Zone(1, 16, 3));
            c.Set_IT86xx_LedMode_ARGB(0, 19, 0);
            byte[] strip = LedControl.mncLedObj.StripFifo[0];
            // Mode 19 builds a 516-byte strip buffer for zone 0 only, and zone 1's buffer stays
            // empty.
            Assert.Equal(516, strip.Length);
            Assert.Equal(new byte[] { 0, 255, 0, 255, 0, 0, 0, 0, 255 }, strip.Take(9));
            Assert.Empty(LedControl.mncLedObj.StripFifo[1]);
        }

        [Fact]
        public void Strips_report_their_leds_and_take_per_led_data()
        {
            var c = Board(Z390, Z390Led);
            LedControl.mncLedObj.StripLedCount[1] = 300;
            byte[] info = new byte[4];
            c.Set_IT86xx_Get_STRIP_INFO(1, ref info);
            // The LED count comes back little-endian: 300 is 0x012C, so the bytes are 44 and 1.
            Assert.Equal(new byte[] { 44, 1, 0, 0 }, info);
            byte[] data = { 1, 2, 3, 4, 5, 6 };
            c.Set_IT86xx_Set_STRIP_FIFO(1, ref data);
            // Zones 1 and 2 are written, and zone 1's buffer must hold exactly the data given.
            // Zone 0 is never written and stays empty.
            c.Set_IT86xx_Set_STRIP_FIFO(2, ref data);
            Assert.Equal(data, LedControl.mncLedObj.StripFifo[1]);
            Assert.Empty(LedControl.mncLedObj.StripFifo[0]);
        }

        [Fact]
        public void Speed_and_brightness_go_with_the_mode_code()
        {
            var c = Board(Z390, Z390Led);
            c.Set_IT86xx_LedSpeedBrightness_ARGB(0, 4, 7);
            c.Set_IT86xx_LedSpeedBrightness_PWM(0, 21, 2);
            c.Set_IT86xx_LedSpeedBrightness_PWM(1, 0, 9);   // static has no speed: nothing sent
            // ARGB speed and brightness land at offsets 22 and 23, where speed 4 becomes 6. PWM
            // speed and brightness land at offsets 24 and 25 as given.
            Assert.Equal(new byte[] { 6, 7, 21, 2 }, Zone(0, 22, 4));
            Assert.Equal(new byte[] { 0, 0 }, Zone(1, 24, 2));
        }

        [Fact]
        public void No_led_id_or_an_unlisted_function_type_sets_up_no_controller()
        {
            // LED id 0 used to end the whole process.
            Assert.Equal(-1, Board(Z390, 0).LedVer);
            // With LED id 0 the constructor returns normally, LedVer is -1 and mncLedObj stays
            // null.
            Assert.Null(LedControl.mncLedObj);
            // B460 (SIV product 6, option 2): only function types 2..5 are IT8688.
            Board(0x60000000, 0x10700000);
            Assert.Null(LedControl.mncLedObj);
            // In 0x10300000 the function-type digit is 3, which is inside 2..5. In 0x10700000
            // above it is 7, so no controller was set up.
            Board(0x60000000, 0x10300000);
            Assert.NotNull(LedControl.mncLedObj);
        }
    }
}
