/*
 * Exercises the RGB animation engine: speed tables loaded from XML, the lightness each Ani_Fun
 * step of the breath and flash patterns produces, hue stepping in colour cycle, and Ani_Class
 * delivering colours from its own thread. Ani_Pattern_Class advances one frame per Ani_Fun call
 * and exposes that frame in Return_HSL, which Lightness_Steps samples. The timing tables are
 * static and shared, so the XML test copies them first and restores them at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using EltaLix;
using RgbCommon;
using UIEffect.WPF_Color_wheel;
using Xunit;
using static EltaLix.RGBAni;

namespace Suite.Tests
{
    public class EltaLixTests
    {
        /// <summary>
        /// Calls Ani_Fun count times and records the lightness after each call, rounded to three
        /// places so that float noise cannot break exact comparison.
        /// </summary>
        private static double[] Lightness_Steps(Ani_Pattern_Class ani, int count)
        {
            return Enumerable.Range(0, count).Select(i => { ani.Ani_Fun(); return Math.Round(ani.Return_HSL.Lightness, 3); }).ToArray();
        }

        [Fact]
        public void Speed_tables_load_from_sp_xml_skipping_bad_rows()
        {
            // The tables are static, so they are cloned here and put back in finally; otherwise a
            // load would change the timings other tests see.
            var pulse = (int[,])Ani_Time_Table_Class.PluseTiming.Clone();
            var flash = (int[,])Ani_Time_Table_Class.FlashTiming.Clone();
            var dflash = (int[,])Ani_Time_Table_Class.DFlashTiming.Clone();
            var cycle = (int[])Ani_Time_Table_Class.CycleTiming.Clone();
            try
            {
                // Three levels up from the output folder is the test project, whose Data/EltaLix
                // folder holds the XML files.
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "Data", "EltaLix") + Path.DirectorySeparatorChar;
                // A folder with no file returns 0 and leaves the tables untouched.
                Assert.Equal(0u, Ani_Time_Table_Class.LoadSpeedValFromXml("IT8295", dir + "none" + Path.DirectorySeparatorChar));
                Assert.Equal(pulse, Ani_Time_Table_Class.PluseTiming);

                // A successful load returns 1; the first six pulse entries and the other table
                // cells then hold the values from the file.
                Assert.Equal(1u, Ani_Time_Table_Class.LoadSpeedValFromXml("IT8295", dir));
                Assert.Equal(new[] { 2000, 1900, 1800, 1700, 1200, 1200 }, Ani_Time_Table_Class.PluseTiming.Cast<int>().Take(6));
                Assert.Equal(810, Ani_Time_Table_Class.FlashTiming[0, 2]);
                Assert.Equal(820, Ani_Time_Table_Class.DFlashTiming[0, 2]);
                Assert.Equal(new[] { 1100, 900 }, Ani_Time_Table_Class.CycleTiming.Take(2));
            }
            finally
            {
                Ani_Time_Table_Class.PluseTiming = pulse;
                Ani_Time_Table_Class.FlashTiming = flash;
                Ani_Time_Table_Class.DFlashTiming = dflash;
                Ani_Time_Table_Class.CycleTiming = cycle;
            }
        }

        [Fact]
        public void Breath_and_flash_come_back_to_the_base_colour_every_cycle()
        {
            var breath = new Ani_Pattern_Class { Mode = (int)PatternType.PULSE_MODE, Steps = 2, wtBase0 = 4, wtBase1 = 4 };
            breath.From_Color = 0xFFFF0000;
            breath.To_Color = 0xFF000000;
            // Pure red has lightness 0.5; the frames go 0.25, 0, 0, 0.25, 0.5, 0.5 and then
            // repeat, so every cycle comes back to the base colour.
            Assert.Equal(new[] { 0.25, 0, 0, 0.25, 0.5, 0.5, 0.25, 0, 0, 0.25 }, Lightness_Steps(breath, 10));

            var flash = new Ani_Pattern_Class { Mode = (int)PatternType.FLASH_MODE, Steps = 1, wtBase0 = 1, wtBase1 = 2, wtBase2 = 3 };
            flash.From_Color = 0xFF00FF00;
            flash.To_Color = 0xFF000000;
            // Pure green also has lightness 0.5; the flash goes 0.5, 0, 0 and then starts again.
            Assert.Equal(new[] { 0.5, 0, 0, 0.5, 0 }, Lightness_Steps(flash, 5));
        }

        [Fact]
        public void Breath_from_a_light_colour_brightens_back_to_it()
        {
            var breath = new Ani_Pattern_Class { Mode = (int)PatternType.PULSE_MODE, Steps = 2, wtBase0 = 4, wtBase1 = 4 };
            breath.From_Color = 0xFFFF8080;
            breath.To_Color = 0xFF000000;
            // FF8080 has lightness (255+128)/(2·255) ≈ 0.751, and 0.375 is about half of that;
            // after the dark frames the lightness passes 0.5 on its way back to 0.751.
            Assert.Equal(new[] { 0.375, 0, 0, 0.375, 0.5, 0.751, 0.375 }, Lightness_Steps(breath, 7));
        }

        [Fact]
        public void Color_cycle_turns_the_hue_and_starts_again_at_360()
        {
            var cycle = new Ani_Pattern_Class { Mode = (int)PatternType.COLOR_CYCLE_MODE, Steps = 30, wtBase0 = 1 };
            cycle.From_Color = mColors[0];
            // The first call reports true and moves the hue to 30 with Steps at 30.
            Assert.True(cycle.Ani_Fun());
            Assert.Equal(30.0, cycle.Return_HSL.Hue);
            for (int i = 1; i < 12; i++)
                cycle.Ani_Fun();
            // Twelve calls in all add up to 360 degrees, which wraps to 0 and gives pure red
            // again.
            Assert.Equal(0.0, cycle.Return_HSL.Hue);
            Assert.Equal(0xFFFF0000u, Color_To_ARGBInt(cycle.Return_HSL.Color));
        }

        [Fact]
        public void Ani_Class_reports_a_still_colour_once_on_its_thread()
        {
            var ani = new Ani_Class();
            var got = new System.Collections.Concurrent.BlockingCollection<HSLColor>();
            // Events arrive on the animation thread, so the blocking collection hands them over to
            // the test thread.
            ani.Color_Change += c => got.Add((HSLColor)c);
            var still = new Ani_Pattern_Class { Mode = (int)PatternType.STATIC_MODE };
            still.From_Color = 0xFF123456;
            ani.Start_Ani(still);

            // Waits up to 5 seconds for the first colour; a still pattern reports only once, so no
            // second colour arrives within 300 ms.
            Assert.True(got.TryTake(out HSLColor first, 5000));
            Assert.Equal(0xFF123456u, Color_To_ARGBInt(first.Color));
            Assert.False(got.TryTake(out _, 300));
            ani.Stop_Ani();
        }
    }
}
