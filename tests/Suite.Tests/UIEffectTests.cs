using System.Drawing;
using UIEffect;
using UIEffect.WPF_Color_wheel;
using Xunit;

namespace Suite.Tests
{
    // The rules 037's animations (breath, colour cycle, flash) and 012/025's device values rest on.
    public class UIEffectTests
    {
        [Fact]
        public void Colour_goes_to_hsl_and_back_with_its_alpha()
        {
            var hsl = new HSLColor(Color.FromArgb(0x80, 0x12, 0x34, 0x56));
            Assert.Equal(Color.FromArgb(0x80, 0x12, 0x34, 0x56), hsl.Color);
            Assert.Equal(60, new HSLColor(Color.FromArgb(255, 255, 255, 0)).Hue, 6);
            Assert.Equal(0x80123456u, UI_Gdi.Color_To_Int(hsl.Color));
        }

        [Fact]
        public void Cycle_hue_wraps_at_360_and_breath_lightness_runs_black_to_white()
        {
            var from = new HSLColor(Color.FromArgb(255, 255, 0, 0));
            var ret = from;
            ret.Hue += 120;
            Assert.Equal(Color.FromArgb(255, 0, 255, 0), ret.Color);
            ret.Hue += 240;
            Assert.Equal(360, ret.Hue);
            Assert.Equal(from.Color, ret.Color);
            ret.Hue += 120;
            Assert.Equal(Color.FromArgb(255, 0, 255, 0), ret.Color);
            ret.Lightness = 0;
            Assert.Equal(Color.FromArgb(255, 0, 0, 0), ret.Color);
            ret.Lightness = 1;
            Assert.Equal(Color.FromArgb(255, 255, 255, 255), ret.Color);
            Assert.Equal(0.5, from.Lightness, 6);
        }
    }
}
