/*
 * Runs the fan-control, hardware-monitor, IPC and preference code of the engine service against a
 * simulated board built from the Board strings. WithService opens the shared channel and publishes
 * an EngineObjects built on that board. It can also marshal one extra object as "Echo", then runs
 * the test body and withdraws both afterwards. Every test therefore finds the channel open and no
 * objects left over from the test before. The preference test needs no service and works directly
 * on the 64-bit HKLM view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Serialization;
using EasyTuneEngineService.Engine;
using EasyTuneEngineService.Preferences;
using MainboardHardware;
using Microsoft.Win32;
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
using Norrano.Engine.EnvironmentControl.HardwareMonitor;
using Norrano.Engine.Remoting;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Xunit;

namespace Suite.Tests
{
    /// <summary>
    /// The engine's IPC port, opened once per test process by the service's own code (under Mono a
    /// client loses its first call after the port is closed and opened again); the 010 tests publish
    /// their engine objects on it too.
    /// </summary>
    internal static class EngineChannel
    {
        /// <summary>
        /// Because the field is static readonly, the channel is opened once, on first use of the
        /// class, and stays open for the life of the process; Open only hands it back.
        /// </summary>
        private static readonly IChannel s_channel = EngineObjects.OpenChannel(null);

        public static IChannel Open() => s_channel;
    }

    public class EasyTuneEngineServiceTests
    {
        /// <summary>
        /// Each string is a key=value line that Mainboard reads to build the simulated board: three
        /// temperature lines, two fan lines and one sensor line.
        /// </summary>
        private static readonly string[] Board =
        {
            "GroupNumber=0x91300352", "Temperature=System 1,45", "Temperature=PCH,50", "Temperature=CPU,60",
            "Fan=CPU_FAN,1,32,2000,3,1,30:0 80:255", "Fan=SYS_FAN1,1,0,1500,4,2,30:51 40:102 50:204",
            "Sensor=2,0,CPU VCORE,1.2",
        };

        private static void WithService(MarshalByRefObject extra, Action action)
        {
            // Opening the channel first makes sure the port exists before the engine publishes on
            // it.
            EngineChannel.Open();
            var engine = new EngineObjects(new Mainboard(Board));
            engine.Publish();
            if (extra != null)
            {
                // Published under the URI "Echo", the name the test client passes to
                // EngineRemoting.
                RemotingServices.Marshal(extra, "Echo");
            }
            try
            {
                action();
            }
            finally
            {
                // Withdrawing in finally frees the published names even when an assertion fails,
                // so the next test can publish again.
                engine.Withdraw();
                if (extra != null)
                {
                    RemotingServices.Disconnect(extra);
                }
            }
        }

        [Fact]
        public void FanCurveWrittenOverIpcIsReadBackAndDrivesTheFan()
        {
            WithService(null, () =>
            {
                var fans = new SmartGuardianFanControlCoordinateSystemModule();
                var speeds = new List<float>();
                var temperatures = new List<float>();
                var curve = new SmartFanDataPointSet();

                Assert.True(fans.IsSupported);
                // Fan 1 is the second Fan line, whose points form stairs.
                fans.Get(1, ref curve);
                Assert.Equal(FanConfigMode.STAIR_STEP, curve.Mode);
                // 60 °C on the processor's input is 3/5 of the slope; 45 °C holds the 40 °C stair.
                fans.GetHardwareMonitorDatas(ref speeds, ref temperatures);
                // There is one speed per fan, in board order.
                Assert.Equal(new[] { 1200f, 600f }, speeds);

                var fixedSpeed = new SmartFanDataPointSet() { Mode = FanConfigMode.RPM_FIXED, DeltaTemperature = 3, DataPoints = { new SmartFanDataPoint(0, 51) } };
                fans.Set(0, fixedSpeed);
                fans.Get(0, ref curve);
                // A fixed-speed set with one point reads back equal to what was written.
                Assert.Equal(fixedSpeed, curve);

                var readings = new HardwareMonitoredDataCollection();
                new HardwareMonitorControlModule().GetCurrentMonitoredData(ref readings, true, false);
                // FindData.IndexOf locates the first Fan reading and the first Voltage reading;
                // the fan now reports 400 and the voltage reports the 1.2 from the Sensor line.
                Assert.Equal(400f, readings[FindData.IndexOf(SensorTypes.Fan, 0, readings)].Value);
                Assert.Equal(1.2f, readings[FindData.IndexOf(SensorTypes.Voltage, 0, readings)].Value);
            });
        }

        public interface IEcho
        {
            object Echo(object value);
        }

        private class Echo : MarshalByRefObject, IEcho
        {
            /// <summary>
            /// Returns its argument unchanged, so any failure comes from serializing the value
            /// across the channel, not from the method.
            /// </summary>
            object IEcho.Echo(object value) => value;
        }

        [Fact]
        public void ServiceChannelTakesOnlyWhitelistedTypes()
        {
            WithService(new Echo(), () =>
            {
                IEcho echo = EngineRemoting.GetObject<IEcho>("Echo");

                // A FanCurve passes the channel and keeps its field.
                Assert.Equal(7, ((FanCurve)echo.Echo(new FanCurve() { Mode = 7 })).Mode);
                Assert.ThrowsAny<SerializationException>(() => echo.Echo(new FileInfo("x")));
                // A list of a refused type is refused too, so the element type of a generic is
                // checked as well.
                Assert.ThrowsAny<SerializationException>(() => echo.Echo(new List<FileInfo>()));
                Assert.Equal("ok", echo.Echo("ok"));
            });
        }

        [Fact]
        public void DelayOnStartIsKeptOnlyInTheInstalledServiceKey()
        {
            var preferences = new ServicePreferences();
            using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                // Before the service key exists, the call leaves nothing that reads back as
                // enabled.
                preferences.EnableDelayOnStart(true);
                Assert.False(preferences.IsEnableDelayOnStart());
                // Creates the service's key in the 64-bit HKLM view; only after this does the
                // switch take effect both ways.
                hklm.CreateSubKey(preferences.Subkey).Dispose();
                try
                {
                    preferences.EnableDelayOnStart(true);
                    Assert.True(preferences.IsEnableDelayOnStart());
                    preferences.EnableDelayOnStart(false);
                    Assert.False(preferences.IsEnableDelayOnStart());
                }
                finally
                {
                    // Removes the key so that later runs see the service as not installed again.
                    hklm.DeleteSubKeyTree(preferences.Subkey);
                }
            }
        }
    }
}
