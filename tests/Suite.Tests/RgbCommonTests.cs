/*
 * Round-trips lighting scenes through SceneObject's XML file. A temp file is seeded with an
 * unrelated lights element, two steps are saved, and a second SceneObject re-reads them from disk.
 * The steps come back under index 2, index 0 stays null, and the original element survives the
 * write.
 */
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
        public void Scenes_are_saved_per_zone_and_read_back()
        {
            string xml = Path.Combine(Path.GetTempPath(), "rgbcommon_scenes_" + System.Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(xml, "<html><lights wave=\"0\" /></html>");
            var scenes = new SceneObject();
            scenes.InitObj(xml);
            Assert.Null(scenes.GetScenData(2));
            // SetScenData takes no index, yet the steps read back under index 2.
            scenes.SetScenData(new List<ScenesData_v2> {
                new ScenesData_v2 { scnMode = (int)PatternType.STATIC, scnColor = 0xFF0000, scnSpLv = 2, scnBriLv = 8, scnTime = 1500 },
                new ScenesData_v2 { scnMode = (int)PatternType.PATTERN_DISABLE } });

            var reread = new SceneObject();
            reread.InitObj(xml);
            List<ScenesData_v2> steps = reread.GetScenData(2);
            // Each step is compared as mode, colour, speed, brightness and time. 16711680 is
            // 0xFF0000 in decimal, and the disabled step reads mode 8 with zeros.
            Assert.Equal(new[] { "0 16711680 2 8 1500", "8 0 0 0 0" },
                steps.Select(s => $"{s.scnMode} {s.scnColor} {s.scnSpLv} {s.scnBriLv} {s.scnTime}"));
            Assert.Null(reread.GetScenData(0));
            Assert.Contains("<lights wave=\"0\" />", File.ReadAllText(xml));
            File.Delete(xml);
        }
    }
}
