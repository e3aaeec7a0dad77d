/*
 * Drives an OsdController through its text command interface: each step serializes a MonitorCmd,
 * passes it to Get_SetCapability_wpf, and reads the JSON reply with JsonFunc. Every test builds
 * its own controller right after setting the process-wide device list variable, giving each test
 * its own set of monitors. Set commands change what later Get commands read, and some replies and
 * events (received commands, DDC and UI events) are checked as well. Hotkey bindings added by a
 * test are deleted in a finally block so they do not remain for later tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GBT_Comm_Fun;
using Monitor_Comm_Lib;
using OSDSidekick;
using Xunit;

namespace Suite.Tests
{
    // 036: the monitor capability driven as its host does, through Get_SetCapability_wpf, with the
    // monitors of stubs/MonitorHub (named by MONITOR_HUB_DEVICES; each test names its own monitors).
    public class OSDSidekickTests
    {
        /// <summary>
        /// Entries are separated by commas and fields by colons; an empty string gives a controller
        /// that finds no monitor.
        /// </summary>
        private static OsdController Controller(string monitors)
        {
            Environment.SetEnvironmentVariable("MONITOR_HUB_DEVICES", monitors);
            // The variable is process-wide, so the controller is built right after it is set,
            // before another test can change it.
            return new OsdController();
        }

        /// <summary>
        /// Asserts that the call succeeds, so it suits only commands expected to pass; the failing
        /// cases call Get_SetCapability_wpf directly.
        /// </summary>
        private static string Send(OsdController c, CMD_Order cmd, int id, int value = 0, string data = "", CMD_Action action = CMD_Action.UNKNOWN_ACTION)
        {
            Assert.True(c.Get_SetCapability_wpf(new MonitorCmd { Cmd = cmd, ItemID = id, ItemValue = value, ItemDataOrTemp = data, Action = action }.ToString(), out string reply));
            return reply;
        }

        // GET 0 re-read from the monitor (Modify) or from what the library holds.
        private static List<MonitorItem> All(OsdController c, CMD_Action action = CMD_Action.Modify)
            => JsonFunc.Deserialize<List<MonitorItem>>(Send(c, CMD_Order.Get, 0, 0, "", action));

        /// <summary>
        /// An id missing from the list makes Find return null, and the test stops there with a null
        /// reference error.
        /// </summary>
        private static int Value(List<MonitorItem> items, int id) => items.Find(i => i.ItemID == id).ItemValue;

        [Fact]
        public void Finds_the_monitors_and_keeps_each_ones_settings()
        {
            var c = Controller("rtk:M27Q X:GBT2714:3,via:M28U:GBT2800:7");
            var log = new List<string>();
            c.GBT_RecivedCommand_Event += log.Add;
            Assert.True(c.IsSupport());
            // With two monitors listed, item 1 reads back as 2.
            Assert.Equal(2, JsonFunc.Deserialize<MonitorItem>(Send(c, CMD_Order.Get, 1)).ItemValue);

            Send(c, CMD_Order.Set, 160, 33);
            Send(c, CMD_Order.Set, 45, 2);
            // Setting item 1 switches later commands to the second monitor, where 160 becomes 61
            // without touching the first.
            Send(c, CMD_Order.Set, 1, 1);
            Send(c, CMD_Order.Set, 160, 61);
            Assert.Equal(61, Value(All(c), 160));
            Assert.Equal("M28U", All(c).Find(i => i.ItemID == 56).ItemName);
            // Returning to the first monitor must show its own 33 and 2, proving the values are
            // held per monitor.
            Send(c, CMD_Order.Set, 1, 0);
            var first = All(c);
            Assert.Equal(33, Value(first, 160));
            Assert.Equal(2, Value(first, 45));
            // The received command event logs each set, including the one on the second monitor.
            Assert.Contains("Item ID = 160 Item Value = 61", string.Join("", log));

            c.Get_SetCapability(new MonitorCmd { Cmd = CMD_Order.Get, ItemID = 0 }.ToString(), out Device_Capability_Desp desc);
            // The older overload returns the full item list under the GDATA key of its
            // description.
            Assert.Equal(33, Value(JsonFunc.Deserialize<List<MonitorItem>>(desc.Ext_Desp["GDATA"]), 160));

            // Item 177 announces a device path; a known one answers OK and an unknown one FAIL.
            Assert.Equal("OK", Send(c, CMD_Order.Set, 177, 0, @"USB\VID_0BDA&PID_1100\1"));
            Assert.Equal("FAIL", Send(c, CMD_Order.Set, 177, 0, @"USB\VID_1234&PID_0001\1"));
        }

        [Fact]
        public void Picture_mode_is_set_and_linked_by_model()
        {
            var c = Controller("via:M28U:GBT2800:7");
            var model = JsonFunc.Deserialize<MonitorModel>(Send(c, CMD_Order.Get, 196));
            Assert.Equal(MonitorType.USB, model.Type);
            Assert.Equal(new[] { "Standard", "FPS", "RTS/RPG" }, model.PictureModeList.GetRange(0, 3).ConvertAll(m => m.Name));

            List<MonitorItem> raised = null;
            c.DDC_Event += items => raised = items;
            // A set raises DDC_Event, and the reply is the same item list the event carried.
            string changed = Send(c, CMD_Order.Set, 44, 5);
            Assert.NotNull(raised);
            Assert.Equal(JsonFunc.Serialize(raised), changed);
            // UNKNOWN_ACTION reads what the library holds instead of asking the monitor again.
            Assert.Equal(5, Value(All(c, CMD_Action.UNKNOWN_ACTION), 44));

            // The link binds picture mode 2 to this model; it takes effect when the device is
            // announced again.
            Send(c, CMD_Order.Set, 197, 0, JsonFunc.Serialize(new APLinkNotify { ModelName = "M28U", PictureModeID = 2 }));
            Send(c, CMD_Order.Set, 177, 0, @"USB\VID_2109&PID_8883\1");
            Assert.Equal(2, Value(All(c), 44));
        }

        [Fact]
        public void Split_screen_rotation_inputs_and_crosshair()
        {
            var c = Controller("via:M28U:GBT2800:8");
            // Turning on item 14 answers with items 20 and 21, both now enabled.
            var pip = JsonFunc.Deserialize<List<MonitorItem>>(Send(c, CMD_Order.Set, 14, 1));
            Assert.Equal(new[] { 20, 21 }, pip.ConvertAll(i => i.ItemID));
            Assert.All(pip, i => Assert.Equal(1, i.ItemEnabled));

            Send(c, CMD_Order.Set, 132, 1);
            Assert.Equal(1, JsonFunc.Deserialize<MonitorItem>(Send(c, CMD_Order.Get, 132)).ItemValue);
            // The input list is a JSON array inside the item's template text, with index 3
            // expected to be TYPE C.
            var inputs = JsonFunc.Deserialize<List<GBT_Item_Name>>(JsonFunc.Deserialize<MonitorItem>(Send(c, CMD_Order.Get, 45)).ItemDateOrTemplate);
            Assert.Equal("TYPE C", inputs[3].Name);

            // The crosshair is set with a 5184-byte image under Get_DataOrTemp, then changed to a
            // built-in value with a plain set.
            Send(c, CMD_Order.Set, 55, 4, JsonFunc.Serialize(new CrossFile { color = 1, bArray = new byte[5184] }), CMD_Action.Get_DataOrTemp);
            Assert.Equal(4, Value(All(c), 55));
            Send(c, CMD_Order.Set, 55, 3);
            Assert.Equal(3, Value(All(c), 55));
            Assert.Equal(3, JsonFunc.Deserialize<MonitorItem>(Send(c, CMD_Order.Get, 55)).ItemValue);
        }

        [Fact]
        public void Language_and_a_hotkey_bound_then_pressed()
        {
            var c = Controller("via:M28U:GBT2800:9");
            Send(c, CMD_Order.Set, 194, 0, "de-DE");
            // After the language switch, item 49's template text is expected to hold the German
            // label.
            Assert.Contains("\"An\"", All(c).Find(i => i.ItemID == 49).ItemDateOrTemplate);

            Send(c, CMD_Order.Set, 178, 1234);
            var brighter = new HotKeyItem { Id = 0, Name = "Brightness +", Combo1Select = 1, Combo2Select = 10 };
            // Bound with Add on 145 and removed with Delete on 146 in the finally block.
            Send(c, CMD_Order.Set, 145, 0, JsonFunc.Serialize(brighter), CMD_Action.Add);
            try
            {
                var bound = JsonFunc.Deserialize<List<HotKeyItem>>(All(c).Find(i => i.ItemID == (int)EventID.HOTKEY_AList).ItemDateOrTemplate);
                Assert.Equal(1, bound.Find(k => k.Id == 0).Combo1Select);
                int before = Value(All(c), 160);
                // The press maps to item 160 and raises it by one, and the reply carries the new
                // value in Combo1Select.
                var pressed = JsonFunc.Deserialize<HotKeyItem>(Send(c, CMD_Order.Set, 179, 0, JsonFunc.Serialize(new HotKeyItem { Id = 786, Combo1Select = 8200 })));
                Assert.Equal(160, pressed.Id);
                Assert.Equal(before + 1, pressed.Combo1Select);
                Assert.Equal(before + 1, Value(All(c), 160));
            }
            finally
            {
                Send(c, CMD_Order.Set, 146, 0, JsonFunc.Serialize(brighter), CMD_Action.Delete);
            }
        }

        [Fact]
        public void The_hotkey_page_registers_the_bound_keys_of_a_list_1_monitor()
        {
            var c = Controller("via:FO42U:GBT4200:9");
            var capture = new HotKeyItem { Id = 0, Name = "Capture", Combo1Select = 1, Combo2Select = 10 };
            Send(c, CMD_Order.Set, 145, 0, JsonFunc.Serialize(capture), CMD_Action.Add);
            try
            {
                // Opening the hotkey page registers the bound keys, which is what lets the press
                // below map to item 240.
                Send(c, CMD_Order.Set, 30600);
                string pressed = Send(c, CMD_Order.Set, 179, 0, JsonFunc.Serialize(new HotKeyItem { Id = 786, Combo1Select = 8100 }));
                Assert.NotEqual("", pressed);
                Assert.Equal(240, JsonFunc.Deserialize<HotKeyItem>(pressed).Id);
            }
            finally
            {
                Send(c, CMD_Order.Set, 146, 0, JsonFunc.Serialize(capture), CMD_Action.Delete);
            }
        }

        [Fact]
        public void Dashboard_titles_counter_and_logo_reach_the_monitor()
        {
            var c = Controller("via:M28U:GBT2800:11");
            foreach (int id in new[] { 24, 64, 65, 40 })
                Send(c, CMD_Order.Set, id, 1);
            // Item 24 is turned off again after the loop, so the expected values are 0 for it and
            // 1 for the other three.
            Send(c, CMD_Order.Set, 24, 0);
            Send(c, CMD_Order.Set, 43, 3);   // logo location
            var items = All(c);
            Assert.Equal(new[] { 0, 1, 1, 1, 3 }, new[] { 24, 64, 65, 40, 43 }.Select(id => Value(items, id)));
            Send(c, CMD_Order.Set, 64, 0);
            Assert.Equal(0, Value(All(c), 64));
        }

        [Fact]
        public void Noise_cancelling_microphone_is_switched_and_read_back()
        {
            var c = Controller("via:FI27Q-P:GBT2707:12");
            Send(c, CMD_Order.Set, 133, 0);
            Send(c, CMD_Order.Set, 134, 3);
            Send(c, CMD_Order.Set, 135, 0);
            // Announcing the device again makes the full read report the values held after these
            // sets.
            Send(c, CMD_Order.Set, 177, 0, @"USB\VID_2109&PID_8883\1");
            var items = All(c);
            Assert.Equal(new[] { 1, 3, 0 }, new[] { 133, 134, 135 }.Select(id => Value(items, id)));
        }

        [Fact]
        public void Firmware_update_offers_the_newer_version_and_flashes_it()
        {
            var c = Controller("rtk:M28U:GBT2800:7");
            // Listening on port 0 lets the system pick an unused port, which is read and released
            // for the HTTP server.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            // The list offers version 8 for the model, and the image path joins the model, version
            // and date fields of that entry.
            var files = new Dictionary<string, byte[]>
            {
                ["/version.xml"] = Encoding.UTF8.GetBytes("<list><fw><model>M28U</model><version>8</version><date>20240501</date><size>4</size></fw></list>"),
                ["/fw/M28U820240501.bin"] = new byte[] { 8, 1, 2, 3 },   // the stand-in monitor reports byte 0 as its version
            };
            var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            // Answers each request from the map: 404 when the path is missing, otherwise the
            // length, plus the body for GET.
            Task.Run(() =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext x = server.GetContext();
                    files.TryGetValue(x.Request.Url.AbsolutePath, out byte[] body);
                    x.Response.StatusCode = body == null ? 404 : 200;
                    x.Response.ContentLength64 = body?.Length ?? 0;
                    if (body != null && x.Request.HttpMethod == "GET") x.Response.OutputStream.Write(body, 0, body.Length);
                    x.Response.Close();
                }
            });
            // These static settings send version checks and downloads to the local server.
            OSD_Interface.VersionList = url + "version.xml";
            OSD_Interface.FirmwareServer = url + "fw";
            var events = new List<Dictionary<string, string>>();
            c.UI_Event += list => events.Add(list[0].Ext_Desp);
            try
            {
                // Item 192 checks for updates; the monitor reports 7 and the list 8, so one update
                // from F07 to F08 is offered.
                Send(c, CMD_Order.Set, 192);
                UpdateItemInfo offered = JsonFunc.Deserialize<List<UpdateItemInfo>>(events[0]["Update_List"]).Single();
                Assert.Equal(new[] { "F07", "F08" }, new[] { offered.Version, offered.NewVersion });
                offered.isSelected = true;
                // Item 193 flashes the selected entries.
                Send(c, CMD_Order.Set, 193, 0, JsonFunc.Serialize(new List<UpdateItemInfo> { offered }));
                // Polls up to 100 times with 100 ms pauses, about 10 s, until the progress counter
                // reaches 100.
                for (int i = 0; i < 100 && c.global_timer_cnt != 100; i++) Thread.Sleep(100);
                Send(c, CMD_Order.Set, 177, 0, @"USB\VID_0BDA&PID_1100\1");   // the monitor comes back with the new image
                events.Clear();
                Send(c, CMD_Order.Set, 192);
                // Once the new image is reported, nothing is offered and the up-to-date list shows
                // F08.
                Assert.Equal("", events[0]["Update_List"]);
                Assert.Contains("\"Version\":\"F08\"", events[0]["Update_List_UpToDate"]);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void A_cable_attached_monitor_is_known_by_its_product_id()
        {
            var c = Controller("hdmi:GBT273C");
            Assert.True(c.IsSupport());
            // A cable-attached monitor is found by product id alone, and its quick switch list
            // starts with Ultra Clear.
            var quick = JsonFunc.Deserialize<List<GBT_Item_Name>>(All(c).Find(i => i.ItemID == (int)EventID.QUICK_SW).ItemDateOrTemplate);
            Assert.Equal("Ultra Clear", quick[0].Name);
        }

        [Fact]
        public void Unknown_commands_change_nothing_and_no_monitor_answers_nothing()
        {
            var c = Controller("via:M28U:GBT2800:10");
            int brightness = Value(All(c), 160);
            // An unknown item id is ignored on set and answers an empty reply on get, leaving
            // brightness as it was.
            Send(c, CMD_Order.Set, 9999, 5);
            Assert.Equal("", Send(c, CMD_Order.Get, 9999));
            Assert.Equal(brightness, Value(All(c), 160));
            // Text that is not a complete command makes the call return false.
            Assert.False(c.Get_SetCapability_wpf("{\"Cmd\":", out string _));

            var none = Controller("");
            Assert.False(none.IsSupport());
            // With no monitor, item 1 reads 0, a full read is empty and a set fails with an empty
            // reply.
            Assert.Equal(0, JsonFunc.Deserialize<MonitorItem>(Send(none, CMD_Order.Get, 1)).ItemValue);
            Assert.Equal("", Send(none, CMD_Order.Get, 0));
            Assert.False(none.Get_SetCapability_wpf(new MonitorCmd { Cmd = CMD_Order.Set, ItemID = 160, ItemValue = 50 }.ToString(), out string reply));
            Assert.Equal("", reply);
        }
    }
}
