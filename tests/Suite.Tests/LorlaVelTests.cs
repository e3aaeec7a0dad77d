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
            Assert.Null(item.ToCommand());
        }
    }
}
