/*
 * Checks the setting items of LorlaVel. A checked toggle fills its command format with 1, and an
 * empty format makes ToCommand return null. A power combo builds no command until both of its
 * indexes are set. Clone gives the copy its own Options list, and Helper serialises an item by its
 * runtime type.
 */
using LorlaVel;
using PelmeZo.Core.Models;
using Xunit;

namespace Suite.Tests
{
    public class LorlaVelTests
    {
        [Fact]
        public void Toggle_item_formats_its_state_and_rejects_a_bad_format()
        {
            var item = new ToggleSettingItem { CommandFormat = "wifi={0}", IsChecked = true };
            Assert.Equal("wifi=1", item.ToCommand());
            item.CommandFormat = "";
            // An empty format leaves nothing to fill, so the expected result is null rather than
            // an empty string.
            Assert.Null(item.ToCommand());
        }

        [Fact]
        public void Power_combo_needs_both_indexes()
        {
            var item = new PowerComboBoxSettingItem { CommandFormat = "pwr={0},{1}", SelectedIndex = 2 };
            // Only SelectedIndex is set so far, so the null result shows that DCSelectedIndex is
            // needed as well.
            Assert.Null(item.ToCommand());
            item.DCSelectedIndex = 1;
            Assert.Equal("pwr=2,1", item.ToCommand());
        }

        [Fact]
        public void Clone_keeps_the_concrete_type_and_its_options()
        {
            var item = new ComboBoxSettingItem { Id = FunctionId.NbFanControl, SelectedIndex = 1 };
            item.Options.Add("Quiet");
            var copy = (ComboBoxSettingItem)item.Clone();
            copy.Options.Add("Turbo");
            Assert.Single(item.Options);
            Assert.Equal(1, copy.SelectedIndex);
        }

        [Fact]
        public void Helper_serialises_the_runtime_type()
        {
            BaseSettingItem item = new SliderSettingItem { Id = FunctionId.PanelBrightness, Value = 70 };
            string json = Helper.SerializeObject(item);
            Assert.Contains("\"Value\":70", json);
        }
    }
}
