/*
 * Checks that a monitor command survives a round trip through its ToString text and TryPhase, and
 * that TryPhase refuses blank or truncated text with a null result. It also checks that a monitor
 * model with a picture-mode list survives a JsonFunc serialise and deserialise.
 */
using Monitor_Comm_Lib;
using Xunit;

namespace Suite.Tests
{
    public class MonitorCommLibTests
    {
        [Fact]
        public void Command_round_trips_through_its_wire_text()
        {
            var cmd = new MonitorCmd { Cmd = CMD_Order.Set, Action = CMD_Action.Modify, ItemID = 44, ItemValue = 3, ItemDataOrTemp = "x" };
            string wire = cmd.ToString();
            // The wire text holds the command enum as a number, so Set is expected as the value 2
            // and not as its name.
            Assert.Contains("\"Cmd\":2", wire);

            Assert.True(MonitorCmd.TryPhase(wire, out MonitorCmd back));
            Assert.Equal(CMD_Order.Set, back.Cmd);
            Assert.Equal(CMD_Action.Modify, back.Action);
            Assert.Equal(44, back.ItemID);
            Assert.Equal(3, back.ItemValue);
            Assert.Equal("x", back.ItemDataOrTemp);
        }

        [Fact]
        public void Blank_or_broken_text_is_refused()
        {
            Assert.False(MonitorCmd.TryPhase("  ", out MonitorCmd blank));
            // A failed parse leaves the out value null, so callers must check the return value
            // before using it.
            Assert.Null(blank);
            // Truncated JSON must make TryPhase return false rather than throw.
            Assert.False(MonitorCmd.TryPhase("{\"Cmd\":", out MonitorCmd broken));
        }

        [Fact]
        public void Model_with_its_picture_modes_serialises_and_reads_back()
        {
            var model = new MonitorModel { Type = MonitorType.USB, ModelName = "M27Q" };
            model.PictureModeList.Add(new HotKeyItem { Name = "FPS", Id = 2 });
            var back = JsonFunc.Deserialize<MonitorModel>(JsonFunc.Serialize(model));
            Assert.Equal(MonitorType.USB, back.Type);
            // The nested picture-mode list comes back with its items, not only the top-level
            // fields.
            Assert.Equal("FPS", back.PictureModeList[0].Name);
        }
    }
}
