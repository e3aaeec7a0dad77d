/*
 * Tests the VelleVex M.2 and add-in-card RGB drivers against the SMBusCtrl.dll stub exports. Each
 * test builds a bus by adding devices and seeding their chip id and firmware registers through
 * InvkSMBCtrl. It then constructs a device collection and calls SetLedEffect or TurnOff. Finally
 * it reads the 32-byte effect block back and compares it as a decoded string. The stub keeps its
 * bus between calls, so every test begins with SMBStub_Reset.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using RgbCommon;
using VelleVex;
using Xunit;

namespace Suite.Tests
{
    public class VelleVexTests
    {
        // The SMBusCtrl.dll stand-in: put a device on a bus (-1 = SMBus, 0..15 = I2C channel) or behind a
        // channel bit of the SMBus switch at sw, clear the bus.
        [DllImport("SMBusCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SMBStub_AddDevice(int bus, byte addr);
        [DllImport("SMBusCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SMBStub_AddBehindSwitch(byte sw, byte ch, byte addr);
        [DllImport("SMBusCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SMBStub_Reset();

        /// <summary>
        /// Bus addresses of the M.2 controller, the card controller and the SMBus switch, whose
        /// register 0 selects which channel is reachable.
        /// </summary>
        private const byte MDot2 = 0xCA, Card = 0xCC, Switch = 0xE8;
        /// <summary>
        /// Temp directory handed to every constructor.
        /// </summary>
        private static readonly string Dir = Path.GetTempPath();

        // An IT8232 on the SMBus (or on I2C channel ch) answering chip id 0x3282 and firmware 0x0105.
        private static void AddIT8232(byte addr, int ch = -1)
        {
            // Receives the stub's reply, which is never checked.
            ushort w = 0;
            SMBStub_AddDevice(ch, addr);
            // On an I2C channel only the chip id is seeded, not the firmware version.
            if (ch < 0)
            {
                InvkSMBCtrl.SMB_Word_RW(addr, 0xED, 0, 0x3282, ref w);
                InvkSMBCtrl.SMB_Word_RW(addr, 0xEB, 0, 0x0105, ref w);
            }
            else InvkSMBCtrl.I2C_Word_RW(ch, addr, 0xED, 0x3282, ref w, 1);
        }

        // The 32-byte effect block at register 0x20: zone mask, mode, brightness, colour, time bases 0..2, CtrlOem0.
        private static string Effect(byte addr, int ch = -1)
        {
            byte len = 32;
            var b = new byte[32];
            if (ch < 0) InvkSMBCtrl.IT8295_Block_RW(addr, 0x20, ref len, b, 1, 0);
            else InvkSMBCtrl.I2C_Block_RW(ch, addr, 0x20, ref len, b, 0);
            // X6 pads the colour to at least six digits, so any top byte the driver stored would
            // show as extra digits; "FF8800" from 0x12FF8800 shows the top byte was dropped.
            return $"{BitConverter.ToUInt32(b, 0):X} {b[9]} {b[10]} {BitConverter.ToUInt32(b, 12):X6} " +
                   $"{BitConverter.ToUInt16(b, 20)} {BitConverter.ToUInt16(b, 22)} {BitConverter.ToUInt16(b, 24)} {b[30]}";
        }

        private static byte Reg(byte addr, byte reg)
        {
            byte v = 0;
            // A fifth argument of 1 reads one byte, while the tests pass 0 to write the switch
            // register.
            InvkSMBCtrl.MCU_Rw(addr, reg, 0, ref v, 1, 0);
            return v;
        }

        [Fact]
        public void M2_drives_are_found_and_lit_and_a_kept_speed_reuses_the_last_level()
        {
            // The stub's bus outlives each test, so it is cleared first.
            SMBStub_Reset();
            AddIT8232(MDot2);
            var ssd = new RGB_MDot2Collection(Dir, PLATFORM.PLATFORM_WINDOWS, MBIdentify.MBID_Unknown);
            Assert.Equal("SELTEVIA RGB M.2 SSD", ssd.DeviceName);

            // Pulse at speed 3 and brightness 9 gives brightness 100 and time bases 1000/1000/100,
            // after which register 0x28 reads 1.
            Assert.Equal(0u, ssd.SetLedEffect((int)IT8232_LedMode.Pulse, 0x12FF8800, 3, 9));
            Assert.Equal("7 2 100 FF8800 1000 1000 100 0", Effect(MDot2));
            Assert.Equal(1, Reg(MDot2, 0x28));
            // -1 keeps speed level 3 (and the brightness) for the wave tables.
            Assert.Equal(0u, ssd.SetLedEffect((int)IT8232_LedMode.Wave, 0x0000FF, -1, -1));
            // At the kept level 3 the wave table yields 1000/100/900, and brightness stays 100.
            Assert.Equal("7 6 100 0000FF 1000 100 900 0", Effect(MDot2));
        }

        [Fact]
        public void Drives_on_I2C_boards_are_reached_on_channel_3()
        {
            SMBStub_Reset();
            AddIT8232(MDot2, 3);
            // With MBIdentify.MM_2 the drive is found on I2C channel 3; brightness 0 maps to 15
            // and a static effect zeroes all time bases.
            var ssd = new RGB_MDot2Collection(Dir, PLATFORM.PLATFORM_WINDOWS, MBIdentify.MM_2);
            Assert.Equal("SELTEVIA RGB M.2 SSD", ssd.DeviceName);
            Assert.Equal(0u, ssd.SetLedEffect((int)IT8232_LedMode.Static, 0x00FF00, 2, 0));
            Assert.Equal("7 1 15 00FF00 0 0 0 0", Effect(MDot2, 3));
        }

        [Fact]
        public void A_drive_behind_switch_channel_4_is_listed_once_on_that_channel_and_lit_there()
        {
            SMBStub_Reset();
            SMBStub_AddDevice(-1, Switch);
            SMBStub_AddBehindSwitch(Switch, 0x4, MDot2);
            byte b = 0;
            ushort w = 0;
            // Channel 4 is opened only to seed the chip id behind the switch, then closed again,
            // so the driver's scan has to open it itself.
            InvkSMBCtrl.MCU_Rw(Switch, 0, 0x4, ref b, 0, 0);
            InvkSMBCtrl.SMB_Word_RW(MDot2, 0xED, 0, 0x3282, ref w);
            InvkSMBCtrl.MCU_Rw(Switch, 0, 0, ref b, 0, 0);

            var ssd = new RGB_MDot2Collection(Dir, PLATFORM.PLATFORM_WINDOWS, MBIdentify.MBID_Unknown);
            // lstSSD is private, so reflection checks that exactly one drive was found and that
            // its smbus_ch is 4.
            var listed = (IEnumerable)typeof(RGB_MDot2Collection).GetField("lstSSD", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ssd);
            Assert.Equal(new object[] { (byte)4 }, listed.Cast<object>().Select(d => d.GetType().GetProperty("smbus_ch").GetValue(d)));

            Assert.Equal(0u, ssd.SetLedEffect((int)IT8232_LedMode.Static, 0x00FF00, 2, 0));
            // The driver leaves the switch at 0 after writing, so the test reopens channel 4
            // before reading the block back.
            Assert.Equal(0, Reg(Switch, 0));
            InvkSMBCtrl.MCU_Rw(Switch, 0, 0x4, ref b, 0, 0);
            Assert.Equal("7 1 15 00FF00 0 0 0 0", Effect(MDot2));
        }

        [Fact]
        public void The_card_is_reached_behind_switch_channel_3_and_turns_off()
        {
            SMBStub_Reset();
            SMBStub_AddDevice(-1, Switch);
            // The card sits directly on the SMBus, so it answers whatever the switch holds; the
            // test only checks that the driver selects 3.
            AddIT8232(Card);
            var card = new RGB_PCIeSSDCard(Dir, PLATFORM.PLATFORM_WINDOWS, MBIdentify.MBID_Unknown);
            Assert.Equal("SELTEVIA RGB AIC SSD", card.DeviceName);
            Assert.Equal(0x0105, card.McuFwVer);

            byte b = 0;
            // The switch is cleared so that the 3 read afterwards must come from the driver.
            InvkSMBCtrl.MCU_Rw(Switch, 0, 0, ref b, 0, 0);
            Assert.Equal(0u, card.SetLedEffect((int)IT8232_LedMode.DFlash, 0xFF0000, 0, 5));
            Assert.Equal(3, Reg(Switch, 0));
            // DFlash at speed 0 and brightness 5 gives brightness 60, time bases 100/100/2600 and
            // CtrlOem0 2; the card's zone mask is 0x7FF against 0x7 on the M.2.
            Assert.Equal("7FF 3 60 FF0000 100 100 2600 2", Effect(Card));

            Assert.Equal(0u, card.TurnOff());
            // TurnOff zeroes the mode, colour and time bases, sets brightness 15 and leaves
            // CtrlOem0 at 2.
            Assert.Equal("7FF 0 15 000000 0 0 0 2", Effect(Card));
            Assert.Equal(1, Reg(Card, 0x28));
        }

        [Fact]
        public void A_kept_mode_after_the_colour_cycling_pulse_keeps_CtrlVal0_7()
        {
            SMBStub_Reset();
            AddIT8232(Card);
            var card = new RGB_PCIeSSDCard(Dir, PLATFORM.PLATFORM_WINDOWS, MBIdentify.MBID_Unknown);
            Assert.Equal(0u, card.SetLedEffect((int)IT8232_LedMode.Pulse_ColorCycle, 0xFF0000, 3, 9));
            // The mode stays 2 from the colour-cycling pulse, while the new colour and speed 5
            // (800/800/100) are taken.
            Assert.Equal(0u, card.SetLedEffect((int)IT8232_LedMode.KeepCurrentMode, 0x00FF00, 5, 9));
            byte len = 32;
            var b = new byte[32];
            // A raw read is needed because Effect does not decode byte 28, which holds CtrlVal0.
            InvkSMBCtrl.IT8295_Block_RW(Card, 0x20, ref len, b, 1, 0);
            Assert.Equal("7FF 2 100 00FF00 800 800 100 0", Effect(Card));
            Assert.Equal(7, b[28]);
        }

        [Fact]
        public void Without_a_known_controller_nothing_is_found_or_written()
        {
            SMBStub_Reset();
            // An empty bus leaves the device name empty.
            Assert.Equal("", new RGB_MDot2Collection(Dir, PLATFORM.PLATFORM_LINUX, MBIdentify.MBID_Unknown).DeviceName);
            // A device with another chip id is not taken for an IT8232.
            SMBStub_AddDevice(-1, Card);
            var card = new RGB_PCIeSSDCard(Dir, PLATFORM.PLATFORM_WINDOWS, MBIdentify.MBID_Unknown);
            Assert.Equal("", card.DeviceName);
            // SetLedEffect returns 0x10DD when no controller was found, and the same code refuses
            // the unsupported mode below.
            Assert.Equal(0x10DDu, card.SetLedEffect((int)IT8232_LedMode.Static, 0xFF, 1, 1));
            // A mode the controller has no table for is refused.
            AddIT8232(Card);
            card = new RGB_PCIeSSDCard(Dir, PLATFORM.PLATFORM_WINDOWS, MBIdentify.MBID_Unknown);
            Assert.Equal(0x10DDu, card.SetLedEffect((int)IT8232_LedMode.Meteor, 0xFF, 1, 1));
        }
    }
}
