using System;
using System.Collections.Generic;
using Monitor_Comm_Lib;
using OSDSidekick;
using Xunit;

namespace Suite.Tests
{
    // 036: the monitor capability driven as its host does, through Get_SetCapability_wpf, with the
    // monitors of stubs/MonitorHub (named by MONITOR_HUB_DEVICES).
    [Collection("MonitorHub")]
    public class OSDSidekickTests
    {
        private static OsdController Controller(string monitors)
        {
            Environment.SetEnvironmentVariable("MONITOR_HUB_DEVICES", monitors);
            return new OsdController();
        }

        private static string Send(OsdController c, CMD_Order cmd, int id, int value = 0, string data = "", CMD_Action action = CMD_Action.UNKNOWN_ACTION)
        {
            Assert.True(c.Get_SetCapability_wpf(new MonitorCmd { Cmd = cmd, ItemID = id, ItemValue = value, ItemDataOrTemp = data, Action = action }.ToString(), out string reply));
            return reply;
        }

        private static int Item(string allData, int id) => JsonFunc.Deserialize<List<MonitorItem>>(allData).Find(i => i.ItemID == id).ItemValue;

        [Fact]
        public void Detects_monitors_and_sets_and_reads_back_settings()
        {
            var c = Controller("via:M28U:GBT2800:7,rtk:M27Q X:GBT2714:3");
            Assert.True(c.IsSupport());
            Assert.Equal(2, JsonFunc.Deserialize<MonitorItem>(Send(c, CMD_Order.Get, 1)).ItemValue);

            Send(c, CMD_Order.Set, 160, 33);   // brightness
            Send(c, CMD_Order.Set, 45, 2);     // input DP
            string all = Send(c, CMD_Order.Get, 0, 0, "", CMD_Action.Modify);
            Assert.Equal(2, Item(all, 45));
            Console.Error.WriteLine("DBG " + all); Assert.Equal(33, Item(all, 0xa0));
        }
    }
}
