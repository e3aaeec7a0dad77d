using System.Collections.Generic;
using System.IO;
using System.Linq;
using RgbCommon;
using Xunit;

namespace Suite.Tests
{
    public class RgbCommonTests
    {
        [Fact]
        public void Effect_codes_keep_the_numbers_the_callers_compute_with()
        {
            // 009: wave n is shown as pattern n + 35, the running wave (4) as 4 + 2; scenes and
            // ARGB 2.0 are stored as 70 and 71, the fallback 9 is colour cycle (also 025's 9).
            Assert.Equal((int)PatternType.Wave1, (int)WaveType.Wave1 + 35);
            Assert.Equal((int)PatternType.Wave2, (int)WaveType.Wave2 + 35);
            Assert.Equal((int)PatternType.Wave, (int)eWaveEffect.WAVE_4 + 2);
            Assert.Equal(new[] { 70, 71, 9, 9 }, new[] { (int)PatternType.SCENES, (int)PatternType.ARGB20_FUNCTIONS,
                (int)PatternType.ColorCycle, (int)PatternType.Pattern_ColorCycle });
            // The digital effects lie in the band 009 (12..21) and 015 (above PT_WING_FLICKER2, below 25) reset.
            Assert.All(new[] { PatternType.DIGITAL_A, PatternType.DIGITAL_G }, p => Assert.InRange((int)p, 12, 21));
            Assert.InRange((int)PatternType.PT_WING_CYCLING, (int)PatternType.PT_WING_FLICKER2 + 1, 24);
            // 012's codes animate in 037; 015's codes are read by 038 as its own names.
            Assert.Equal(new[] { PatternType.Pattern_ColorOn, PatternType.Pattern_ColorBreath, PatternType.Pattern_ColorFlash, PatternType.Pattern_ColorCycle },
                new[] { PatternType.STATIC_MODE, PatternType.PULSE_MODE, PatternType.FLASH_MODE, PatternType.COLOR_CYCLE_MODE });
            Assert.Equal(new[] { PatternType.Static, PatternType.DoubleFlash, PatternType.MonitorEffect3, PatternType.ColorRain },
                new[] { PatternType.PT_ON, PatternType.PT_LIGHTNING, PatternType.PT_XMASL_CYCLE, PatternType.PT_WING_CYCLING });
        }

        [Fact]
        public void Board_ids_keep_the_order_the_vendor_rules_read()
        {
            // 002: ids from X570 on are AMD (TRX50 aside), every Intel chipset lies before.
            var intel = new[] { MBIdentify.Z890, MBIdentify.Z790, MBIdentify.Z690_NO_ALDERLAKE, MBIdentify.Z790_NORAMAPID_NONVME };
            Assert.All(intel, id => Assert.True(id < MBIdentify.X570));
            Assert.True(MBIdentify.X670 > MBIdentify.X570 && MBIdentify.TRX50 > MBIdentify.X570);
            // 009 hides its settings page strictly between EMBEDDED_MB_A and AORUS_GAMING_3 and after AMD_TR4.
            Assert.True(MBIdentify.EMBEDDED_MB_A < MBIdentify.AORUS_GAMING_3 && MBIdentify.AORUS_GAMING_3 < MBIdentify.AMD_TR4);
        }

        [Fact]
        public void Scenes_are_saved_per_zone_and_read_back()
        {
            string xml = Path.Combine(Path.GetTempPath(), "rgbcommon_scenes_" + System.Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(xml, "<html><lights wave=\"0\" /></html>");
            var scenes = new SceneObject();
            scenes.InitObj(xml);
            Assert.Null(scenes.GetScenData(2));
            scenes.SetScenData(new List<ScenesData_v2> {
                new ScenesData_v2 { scnMode = (int)PatternType.STATIC, scnColor = 0xFF0000, scnSpLv = 2, scnBriLv = 8, scnTime = 1500 },
                new ScenesData_v2 { scnMode = (int)PatternType.PATTERN_DISABLE } });

            var reread = new SceneObject();
            reread.InitObj(xml);
            List<ScenesData_v2> steps = reread.GetScenData(2);
            Assert.Equal(new[] { "0 16711680 2 8 1500", "8 0 0 0 0" },
                steps.Select(s => $"{s.scnMode} {s.scnColor} {s.scnSpLv} {s.scnBriLv} {s.scnTime}"));
            Assert.Null(reread.GetScenData(0));
            Assert.Contains("<lights wave=\"0\" />", File.ReadAllText(xml));
            File.Delete(xml);
        }
    }
}
