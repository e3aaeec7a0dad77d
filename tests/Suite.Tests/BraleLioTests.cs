using System;
using System.IO;
using System.Xml;
using Xunit;

namespace Suite.Tests
{
    // The motherboard RGB page is a WPF control; its log and its settings files are what runs here.
    public class BraleLioTests
    {
        // The host lays each plug-in's output folder out as Lib\<LIB>; the RGB sync page (012) and the
        // board page (009) each find their own usdata2.xml there, holding the nodes its code reads.
        [Fact]
        public void Each_RGB_page_has_its_own_settings_with_the_nodes_it_reads()
        {
            string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../..");
            var sync = new XmlDocument();
            sync.Load(Path.Combine(root, "012_BelteFen/bin/Debug/net48/usdata2.xml"));
            var board = new XmlDocument();
            board.Load(Path.Combine(root, "009_BraleLio/bin/Debug/net48/usdata2.xml"));
            foreach (string node in new[] { "@mode", "@color", "@sp", "@bri" })
                Assert.NotNull(sync.SelectSingleNode("html/sync_setting/param/" + node));
            foreach (string node in new[] { "mb_config/@default", "mb_config/wave_assoc", "gen2_warning_wnd/@enable", "lights/@wave", "mb_led_susp_sta/@bval", "mb_led_susp_sta/@cval" })
                Assert.NotNull(board.SelectSingleNode("html/" + node));
        }

        [Fact]
        public void The_log_is_appended_to_an_existing_file_only()
        {
            string f = Path.Combine(Path.GetTempPath(), "BraleLio_Log.txt");
            File.Delete(f);
            BraleLio.LogFile.m_logfile = f;
            BraleLio.LogFile.wrLog("first");
            Assert.False(File.Exists(f));
            File.WriteAllText(f, "");
            BraleLio.LogFile.wrLog("second");
            string text = File.ReadAllText(f);
            File.Delete(f);
            Assert.StartsWith("BraleLio\t", text);
            Assert.EndsWith(" - second", text.TrimEnd());
        }
    }
}
