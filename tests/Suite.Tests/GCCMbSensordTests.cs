/*
 * Checks that a SystemAlertMonitor watching a folder picks up the alert configuration file when
 * that file is rewritten, and then reports the readings that break their limits. The test creates
 * the file with SystemAlertDataConfigSimpleStream.CreateNew, which fills the per-sensor lists
 * through its ref arguments. It then opens a monitor on the same folder and rewrites the file with
 * a new cycle and with items switched on. The monitor has to reload the file by itself, and once
 * it has, its Changed counter must stop rising.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GCCMbSensord;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.SIV.Profile;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert;
using Norrano.SIV.UnifiedManagement.HardwareMonitor.Alert;
using Xunit;

namespace Suite.Tests
{
    public class GCCMbSensordTests
    {
        [Fact]
        public void AlertFileIsReadAgainWhenThePageWritesItAndWatchedItemsOutOfRangeAlert()
        {
            string folder = Path.Combine(Path.GetTempPath(), "GCCMbSensordTests");
            var file = new SystemAlertDataConfigSimpleStream(ProfileSaveTypes.Local, folder);
            var readings = new HardwareMonitoredDataCollection
            {
                new HardwareMonitoredData() { Type = SensorTypes.Temperature, Title = "CPU", Value = 95 },
                new HardwareMonitoredData() { Type = SensorTypes.Fan, Title = "CPU_FAN", Value = 200 },
                new HardwareMonitoredData() { Type = SensorTypes.Voltage, Title = "CPU VCORE", Value = 1.25f },
            };
            int cycle = 3;
            List<SystemAlertDataConfig> frequency = null, voltage = new List<SystemAlertDataConfig>(), fan = new List<SystemAlertDataConfig>(),
                temperature = new List<SystemAlertDataConfig>(), power = null, sound = null;
            int changes = 0;

            // CreateNew must leave at least one item in voltage, fan and temperature, because the
            // [0] indexing below throws on an empty list.
            file.CreateNew(0x91000352, readings, ref cycle, ref frequency, ref voltage, ref fan, ref temperature, ref power, ref sound);
            try
            {
                using (var monitor = new SystemAlertMonitor(folder))
                {
                    monitor.Changed += (s, e) => Interlocked.Increment(ref changes);
                    // A newly created file leaves the monitor disabled, so Check returns nothing
                    // even for readings that are out of range.
                    Assert.False(monitor.IsEnable);
                    Assert.Empty(monitor.Check(readings));

                    voltage[0].DisplayItem = fan[0].DisplayItem = temperature[0].DisplayItem = true;
                    file.Write(7, new List<SystemAlertDataConfig>(), voltage, fan, temperature, new List<SystemAlertDataConfig>(), new List<SystemAlertDataConfig>());
                    // The monitor is never told about the write, so this waits up to 5000 ms for
                    // it to reload the file on its own and report cycle 7.
                    Assert.True(SpinWait.SpinUntil(() => monitor.IsEnable && monitor.CycleDetection == 7, 5000));

                    // 1.25 V is within 10 % of its reading; 95 °C is above 90 °C, 200 rpm below 300 rpm.
                    Assert.Equal(new[] { "CPU_FAN", "CPU" }, monitor.Check(readings).Select(n => n.Title));
                    // Gives the events from the write time to finish, then checks that the count
                    // stays the same for 700 ms, so one write must not start a continuing stream
                    // of Changed events.
                    Thread.Sleep(300);
                    int settled = changes;
                    Thread.Sleep(700);
                    Assert.Equal(settled, changes);
                }
            }
            finally
            {
                // Deletes the whole folder, alert file included, even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
