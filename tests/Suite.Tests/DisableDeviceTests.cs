/*
 * Checks DeviceHelper.SetDeviceEnabled against a device list written to a temporary file: an audio
 * function under the media class and a display adapter. The adapter is disabled and enabled again,
 * and the state column of its line must follow each call. Asking for the adapter under the media
 * class must be refused. The old SETUPAPI_DEVICES value is restored and the file deleted even when
 * an assertion fails.
 */
using System;
using System.IO;
using DisableDevice;
using Xunit;

namespace Suite.Tests
{
    // The classes that set SETUPAPI_DEVICES, the SetupAPI stand-in's device file, run one after the other.
    [Collection("SetupAPI devices")]
    public class DisableDeviceTests
    {
        static readonly Guid Display = new Guid("{4d36e968-e325-11ce-bfc1-08002be10318}");
        static readonly Guid Media = new Guid("{4d36e96c-e325-11ce-bfc1-08002be10318}");
        const string Gpu = @"PCI\VEN_10DE&DEV_27E0&SUBSYS_95001458&REV_A1\4&2021F5B&0&0008";

        [Fact]
        public void A_device_is_switched_off_and_on_again_and_an_absent_one_is_refused()
        {
            string devices = Path.GetTempFileName();
            // On the adapter line, index 3 holds the class GUID and index 4 the instance id. Index
            // 5 exists only once a state has been written, and state reads it.
            File.WriteAllText(devices, "HDAUDIO\\FUNC_01&VEN_10DE&DEV_00A5\tMEDIA\t\t{4d36e96c-e325-11ce-bfc1-08002be10318}\n"
                + "PCI\\VEN_10DE&DEV_27E0&SUBSYS_95001458&REV_A1;PCI\\VEN_10DE&DEV_27E0\tDisplay\t{4d36e968-e325-11ce-bfc1-08002be10318}\\0001\t"
                + Display.ToString("B") + "\t" + Gpu + "\n");
            string old = Environment.GetEnvironmentVariable("SETUPAPI_DEVICES");
            Environment.SetEnvironmentVariable("SETUPAPI_DEVICES", devices);
            try
            {
                Func<string> state = () => File.ReadAllLines(devices)[1].Split('\t')[5];
                // A lowercased instance id must still find the adapter, so the match ignores case.
                DeviceHelper.SetDeviceEnabled(Display, Gpu.ToLowerInvariant(), false);
                Assert.Equal("disabled", state());
                DeviceHelper.SetDeviceEnabled(Display, Gpu, true);
                Assert.Equal("enabled", state());
                // The adapter is listed only under the display class, so the same id under Media
                // is refused with an ArgumentException for instanceId.
                Assert.Throws<ArgumentException>("instanceId", () => DeviceHelper.SetDeviceEnabled(Media, Gpu, false));
            }
            finally
            {
                Environment.SetEnvironmentVariable("SETUPAPI_DEVICES", old);
                File.Delete(devices);
            }
        }
    }
}
