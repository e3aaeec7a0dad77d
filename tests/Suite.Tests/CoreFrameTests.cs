/*
 * Tests CoreFrame's version comparisons, its model-code lookup and Component's reading of the
 * update catalogue. Compare.Common is expected to give true only for a newer catalogue version, a
 * non-null installed version, the third argument false and the fourth true. DateCode and BiosEc
 * take their own formats. The last test serves the X7XAZF.xml test file from a local HttpListener
 * and writes a known BIOS product name to the registry. It restores both afterwards.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CoreFrame;
using Microsoft.Win32;
using Xunit;

namespace Suite.Tests
{
    public class CoreFrameTests
    {
        [Fact]
        public void Common_offers_only_a_newer_catalog_version_of_a_live_item()
        {
            // Parts compare as numbers: 4502 is below 5186, and F9 is below F12 even though "F9"
            // sorts after "F12" as text.
            Assert.True(Compare.Common("31.0.101.4502", "31.0.101.5186", false, true));
            Assert.True(Compare.Common("F9", "F12", false, true));
            // 1.2.10 is newer than 1.2.9 by number, so 1.2.9 in the catalogue is not offered.
            Assert.False(Compare.Common("1.2.10", "1.2.9", false, true));
            // 1.0.0 is not taken as newer than 1.0.
            Assert.False(Compare.Common("1.0", "1.0.0", false, true));
            Assert.False(Compare.Common("1.0", "2.0", true, true));
            Assert.False(Compare.Common("1.0", "2.0", false, false));
            Assert.False(Compare.Common(null, "2.0", false, true));
        }

        [Fact]
        public void Dates_and_bios_lines_are_compared_by_their_own_rules()
        {
            // The installed date is MM/dd/yyyy and the catalogue date yyyyMMdd. A null installed
            // date is expected to give true.
            Assert.True(Compare.DateCode("05/15/2023", "20230601", false, true));
            Assert.False(Compare.DateCode("20230601", "2023/06/01", false, true));
            Assert.True(Compare.DateCode(null, "20230601", false, true));
            // FB07 against FB05 is expected true, but FB07 against FA05 false, so the prefix of
            // the two values matters.
            Assert.True(Compare.BiosEc("bios", "FB07", "FB05", false, true));
            Assert.False(Compare.BiosEc("bios", "FB07", "FA05", false, true));
            Assert.True(Compare.Fw("FB05", "FB05", "05/15/2023", "20230601", "1.4", "1.4", false, true));
        }

        [Fact]
        public void Model_code_is_looked_up_by_kind()
        {
            // Both lookup kinds map AORUS 17X AZF to X7XAZF, the catalogue file name the server
            // below answers to. AERO 5 YE has no OC code, and an unknown model gives null.
            Assert.Equal("X7XAZF", ModelProcess.M_Code("Update", "AORUS 17X AZF"));
            Assert.Equal("X7XAZF", ModelProcess.M_Code("OC", "AORUS 17X AZF"));
            Assert.Null(ModelProcess.M_Code("OC", "AERO 5 YE"));
            Assert.Null(ModelProcess.M_Code("Update", "Unknown 99"));
        }

        [Fact]
        public void CommonInfo_loads_the_models_catalog_from_the_server_and_items_read_from_it()
        {
            const string bios = "HARDWARE\\DESCRIPTION\\System\\BIOS";
            string catalog = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "Data", "CoreFrame", "X7XAZF.xml"));
            // HttpListener prefixes need a fixed port, so one is taken from a TcpListener bound to
            // port 0 and released.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Answers a single request: the catalogue for /X7XAZF.xml, or an empty 404 for any
            // other path. CommonInfo must therefore load the catalogue in one request.
            Task.Run(() =>
            {
                HttpListenerContext context = server.GetContext();
                byte[] body = context.Request.Url.AbsolutePath == "/X7XAZF.xml" ? System.Text.Encoding.UTF8.GetBytes(catalog) : new byte[0];
                context.Response.StatusCode = body.Length > 0 ? 200 : 404;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            // CreateSubKey also opens an existing key. The old product name is kept so finally can
            // restore it, or delete the value if there was none.
            RegistryKey key = Registry.LocalMachine.CreateSubKey(bios);
            object model = key.GetValue("SystemProductName");
            try
            {
                key.SetValue("SystemProductName", "AORUS 17X AZF");
                // Component keeps these settings in static members, so they must be set before
                // CommonInfo and they stay set after this test.
                Component.Server = "http://127.0.0.1:" + port + "/";
                Component.trigger = 0;
                Component.Lang = "0";
                Component.CommonInfo();

                Assert.Equal("X7XAZF", Component.Name);
                Assert.True(Component.MasterTrigger());
                // These out values are expected to come from the chipset entry of X7XAZF.xml.
                Assert.True(Component.Common("chipset", out string name, out string ver, out string link, out string msg, out bool skip, out bool isrun, out bool reboot, out string date, out string title, out string desc, out string size, out string ven, out string dev));
                Assert.Equal(new[] { "Intel Chipset", "10.1.19444.8378", "晶片組更新", "3145728", "VEN_8086", "DEV_7A04" }, new[] { name, ver, msg, size, ven, dev });
                Assert.True(isrun && reboot && !skip);
                // The update page passes one variable for the version and the oem version; it gets the version.
                Assert.True(Component.Irst(out name, out ver, out string detect, out ver, out link, out msg, out skip, out isrun, out reboot, out date, out title, out desc, out size));
                Assert.Equal("19.5.2.1049", ver);
                // The added entry stays in the shared Detect.UpdateGroup for ComboCard to match
                // against. finally clears it so later tests do not see it.
                Detect.UpdateGroup.Add(new UpdateObject { HWid = "PCI\\VEN_8086&DEV_272B&SUBSYS_00F48086", Drv = "23.0.0.1", Name = "Wi-Fi 7" });
                Assert.True(Component.ComboCard("iwifi", out name, out ver, out link, out msg, out skip, out isrun, out reboot, out date, out title, out desc, out size, out ven, out dev));
                Assert.Equal("Intel Wi-Fi 7 BE200", name);
                // The catalogue is expected to offer no audio item for this model.
                Assert.False(Component.Common("audio", out name, out ver, out link, out msg, out skip, out isrun, out reboot, out date, out title, out desc, out size, out ven, out dev));
            }
            finally
            {
                Detect.UpdateGroup.Clear();
                if (model == null)
                    key.DeleteValue("SystemProductName", false);
                else
                    key.SetValue("SystemProductName", model);
                key.Close();
                server.Close();
            }
        }
    }
}
