using System.Collections.Generic;
using ComHeader;
using PelmeZo.Core.Models;
using Xunit;

namespace Suite.Tests
{
    public class ComHeaderTests
    {
        [Fact]
        public void Duty_table_pairs_each_value_with_its_percent()
        {
            Assert.Equal(ComData.DutyValue.Count, ComData.DutyPercent.Count);
            Assert.Equal("25", ComData.DutyPercent[ComData.DutyValue.IndexOf(0x39)]);
            Assert.Equal("100", ComData.DutyPercent[ComData.DutyValue.IndexOf(0xE5)]);
        }

        [Fact]
        public void Record_pool_holds_setting_items_that_make_their_commands()
        {
            ComData.RecordPool = new List<BaseSettingItem>
            {
                new SliderSettingItem { Id = FunctionId.PanelBrightness, CommandFormat = "bri={0}", Value = 40 },
                new ComboBoxSettingItem { Id = FunctionId.ChargeMode, CommandFormat = "chg={0}" }
            };
            Assert.Equal("bri=40", ComData.RecordPool[0].ToCommand());
            Assert.Null(ComData.RecordPool[1].ToCommand());
        }
    }
}
