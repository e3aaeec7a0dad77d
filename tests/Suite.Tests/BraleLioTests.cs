using System.IO;
using Xunit;

namespace Suite.Tests
{
    // The motherboard RGB page is a WPF control; its log is the one class that runs here.
    public class BraleLioTests
    {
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
