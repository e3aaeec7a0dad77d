/*
 * Tests the tuning library's hardware gate, per-page summary files, fan curve and auto fan stop
 * conversion, fan and overclock import and export, overclock filtering, black list, alert settings
 * and profiles. Many tests need an identity source, so one static object, s_engine, is published
 * over IPC remoting only while a WithEngine action runs and is disconnected afterwards. Each test
 * sets the identity fields through WithEngine and may change them inside the action to stand for
 * other hardware, since every remote call reads the live fields. Because s_engine is shared, two
 * of these tests running at once would overwrite each other's identity. Files written in the
 * workspace, temp folder or profile store are removed in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using MB.TORDARA.EZTune;
using MB.TORDARA.EZTune.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.OxyPlotGCC.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;
using Norrano.Engine.Remoting;
using MB.TORDARA.EZTune.Overclock;
using MB.TORDARA.EZTune.Overclock.BlackList;
using MB.TORDARA.EZTune.Overclock.Rules;
using Norrano.EasyTune.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.IC.Profile;
using Norrano.SIV.Profile;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert;
using Norrano.SIV.UnifiedManagement.HardwareMonitor.Alert;
using Xunit;

namespace Suite.Tests
{
    public class MBTORDARAEZTuneTests
    {
        /// <summary>
        /// The engine service's identity object, published on the engine's IPC port as the service does.
        /// </summary>
        private class Engine : MarshalByRefObject, ISystemIdentity
        {
            /// <summary>
            /// Returned by GetMotherboardGroupNumber; tests assign it while the object is
            /// published, and the next remote call sees the new value.
            /// </summary>
            public ulong GroupNumber;
            /// <summary>
            /// Handed out as the vendor identifier; WithEngine sets it on entry and a test may swap
            /// it to stand for another processor maker.
            /// </summary>
            public string Vendor;
            /// <summary>
            /// WithEngine resets this to one fixed signature on every entry, so a value set inside
            /// one test never carries into the next.
            /// </summary>
            public uint Signature;

            public ulong GetMotherboardGroupNumber() => GroupNumber;

            /// <summary>
            /// Both results come from the public fields at call time, so a change made mid-test is
            /// seen by the next query.
            /// </summary>
            public void GetProcessorIdentity(out string vendorIdentifier, out uint signature)
            {
                vendorIdentifier = Vendor;
                signature = Signature;
            }

            /// <summary>
            /// Returning null gives the marshalled object an unlimited remoting lease, so it does
            /// not expire during a long run.
            /// </summary>
            public override object InitializeLifetimeService() => null;
        }

        // The port stays open for the whole run: the client keeps its connection to it. Between
        // tests the engine object is withdrawn, as when the service does not serve it.
        private static readonly Engine s_engine = StartEngine();

        /// <summary>
        /// Runs once, from the static field initializer, so the channel is open before any test
        /// publishes an object on it.
        /// </summary>
        private static Engine StartEngine()
        {
            // The engine service opens the port (023); its tests share it.
            EngineChannel.Open();
            return new Engine();
        }

        /// <summary>
        /// Sets all three identity fields, publishes s_engine at the identity URI for the length of
        /// action, and withdraws it in finally even when an assertion throws, so the next test
        /// starts with nothing served.
        /// </summary>
        private static void WithEngine(ulong groupNumber, string vendor, Action action)
        {
            s_engine.GroupNumber = groupNumber;
            s_engine.Vendor = vendor;
            s_engine.Signature = 0x906EA;
            // The same instance is registered again on every call; the Disconnect below undoes
            // this so the URI can be published anew.
            RemotingServices.Marshal(s_engine, EngineRemoting.SystemIdentityUri, typeof(ISystemIdentity));
            try
            {
                action();
            }
            finally
            {
                RemotingServices.Disconnect(s_engine);
            }
        }

        /// <summary>
        /// Each pair of cases differs only in the lowest bit of the group number, and the last case
        /// keeps a passing group number but pairs it with another vendor string, which must also
        /// fail.
        /// </summary>
        [Theory]
        [InlineData(0x90000001UL, "CentaurHauls", true)]
        [InlineData(0x90000000UL, "CentaurHauls", false)]
        [InlineData(0x80000001UL, "GenuineIntel", true)]
        [InlineData(0x80000000UL, "GenuineIntel", false)]
        [InlineData(0x40000001UL, "AuthenticAMD", true)]
        [InlineData(0x40000000UL, "AuthenticAMD", false)]
        [InlineData(0x40000001UL, "GenuineIntel", false)]
        public void HardwareGateFollowsGroupNumberAndCpuVendor(ulong groupNumber, string vendor, bool supported)
        {
            WithEngine(groupNumber, vendor, () => Assert.Equal(supported, CommonIdentifier.IsSupportHardware()));
        }

        [Fact]
        public void SummaryFileIsWrittenOnceAndReportsHardwareChanges()
        {
            // Each function type gets its own identifier and summary file, so the fan and
            // performance pages detect changes independently.
            CommonIdentifier fan = new CommonIdentifier(FunctionTypes.Fan);
            CommonIdentifier performance = new CommonIdentifier(FunctionTypes.Performance);

            // The workspace is the folder holding the library assembly, and the fan page's file
            // sits directly in it.
            Assert.Equal(Path.GetDirectoryName(typeof(CommonIdentifier).Assembly.Location), EZTuneWorkspace.GetDirectory());
            Assert.Equal(Path.Combine(EZTuneWorkspace.GetDirectory(), "mbeztFan.config"), fan.FilePath);
            // The value 7 is not one of the function types this constructor accepts, so it throws
            // instead of picking a file.
            Assert.Throws<NotSupportedException>(() => new CommonIdentifier((FunctionTypes)7));
            // Both files are removed first so the Exists checks below start from a known absence.
            File.Delete(fan.FilePath);
            File.Delete(performance.FilePath);
            try
            {
                // Without the engine the group number reads 0: no change, and nothing is stored.
                Assert.False(CommonIdentifier.IsSupportHardware());
                // With no engine the read group number is 0, so IsChange reports false and nothing
                // is written, which is why Exists stays false.
                Assert.False(fan.IsChange());
                Assert.False(fan.Exists);

                WithEngine(0x91000352, "GenuineIntel", () =>
                {
                    // The first check with an engine writes the summary and reports no change, so
                    // both files now exist.
                    Assert.False(fan.IsChange());
                    Assert.False(performance.IsChange());
                    Assert.True(fan.Exists && performance.Exists);

                    // Another CPU of the same vendor: only the performance page sees it.
                    s_engine.Signature = 0xA0671;
                    // The fan page ignores the processor signature while the performance page
                    // compares it.
                    Assert.False(fan.IsChange());
                    Assert.True(performance.IsChange());
                    // UpdateFileContent stores the current identity, so the same signature no
                    // longer counts as a change.
                    performance.UpdateFileContent();
                    Assert.False(performance.IsChange());

                    // A new group number is what the fan page compares, so this alone makes it
                    // report a change.
                    s_engine.GroupNumber = 0x91000252;
                    Assert.True(fan.IsChange());
                });
            }
            finally
            {
                // Summary files persist in the workspace, so they are deleted here whatever the
                // outcome.
                File.Delete(fan.FilePath);
                File.Delete(performance.FilePath);
            }
        }

        [Fact]
        public void FanCountIsTheSystemFanFieldOfTheGroupNumber()
        {
            // The test expects a fan count of 3 to be read from this group number.
            Assert.Equal(3, EZTuneMotherboardGroupNumberHelper.ToFanCount(0x91000352));
        }
        // ---- Fan page ----

        private static SmartFanDataPointSet Curve(FanConfigMode mode, params double[] xy)
        {
            // Every curve gets DeltaTemperature 3; results converted back must carry the same
            // value to compare equal.
            SmartFanDataPointSet set = new SmartFanDataPointSet() { Mode = mode, DeltaTemperature = 3 };

            // Values come as temperature and PWM pairs, so callers pass an even count; a trailing
            // odd value would make xy[i + 1] out of range.
            for (int i = 0; i < xy.Length; i += 2)
            {
                set.DataPoints.Add(new SmartFanDataPoint(xy[i], xy[i + 1]));
            }
            return set;
        }

        private static SmartFanDataPointConfig FanOf(string title, int temperatureInput, SmartFanDataPointSet curve)
        {
            // The config's Mode is copied from the curve so that this curve is the active one
            // among its mode settings.
            SmartFanDataPointConfig config = new SmartFanDataPointConfig() { Title = title, TemperatureInputSelection = temperatureInput, Mode = curve.Mode };

            config.ModeSettings.Add(curve);
            return config;
        }

        /// <summary>
        /// With six data points the stepping modes are expected to yield eight chart points and the
        /// fixed mode seven.
        /// </summary>
        [Theory]
        [InlineData(FanConfigMode.Slope_Stepping, 8)]
        [InlineData(FanConfigMode.Stair_Stepping, 8)]
        [InlineData(FanConfigMode.Fixed, 7)]
        public void FanCurveRoundTripsThroughTheChartPoints(FanConfigMode mode, int chartPoints)
        {
            // Duties of 20, 40, 60, 80 and 100 % convert to PWM and back without loss.
            SmartFanDataPointSet curve = (mode == FanConfigMode.Fixed)
                ? Curve(mode, 0, 102, 40, 102, 50, 102, 60, 102, 70, 102, 75, 255)
                : Curve(mode, 0, 51, 40, 51, 50, 102, 60, 153, 70, 204, 80, 255);
            List<WorkloadTemperaturePair> pairs = new List<WorkloadTemperaturePair>();
            SmartFanDataPointSet back = new SmartFanDataPointSet();

            // PWM 51 of 255 is 20 % duty and 255 is 100 %, so the last chart pair must show a
            // workload of 100.
            WorkloadTemperaturePairConverter.To(mode, curve, true, ref pairs);
            Assert.Equal(chartPoints, pairs.Count);
            Assert.Equal(100, pairs.Last().Workload);
            WorkloadTemperaturePairConverter.To(mode, pairs, ref back);
            // Set to the value Curve gives, so the comparison holds whether or not the chart pairs
            // carry it.
            back.DeltaTemperature = 3;
            Assert.Equal(curve, back);
        }

        [Fact]
        public void ASingleFanConfigDrawsAFixedCurveThatConvertsBack()
        {
            List<WorkloadTemperaturePair> pairs = new List<WorkloadTemperaturePair>();
            SmartFanDataPointSet back = new SmartFanDataPointSet() { DeltaTemperature = 3 };

            // A start PWM of 102 (40 %) and a start temperature of 60 describe a single fixed
            // step.
            WorkloadTemperaturePairConverter.To(new SmartGuardianFanConfig() { StartPWM = 102, TemperatureLimitValueOfFanStart = 60 }, ref pairs);
            WorkloadTemperaturePairConverter.To(pairs, ref back);
            // The expected curve holds 102 up to 60 degrees and then jumps to 255 at that same
            // temperature.
            Assert.Equal(Curve(FanConfigMode.Fixed, 0, 102, 40, 102, 50, 102, 60, 102, 60, 255), back);
        }

        [Fact]
        public void AutoFanStopStartsAtTheFirstTemperatureOfTheActiveCurve()
        {
            List<AutoFanStopConfig> configs = new List<AutoFanStopConfig>();
            // The first pair sits at 35.7 degrees, above zero, which is what lets this fan stop
            // below it.
            SmartFanDataPointConfig stopping = FanOf("SYS_FAN1", 1, Curve(FanConfigMode.Slope_Stepping, 35.7, 51, 50, 102, 60, 153, 70, 204, 80, 255, 90, 255));

            // A second, Fixed mode setting is added, but the config's Mode stays Slope_Stepping,
            // so the slope curve is the active one.
            stopping.ModeSettings.Add(Curve(FanConfigMode.Fixed, 0, 128, 75, 255));
            // The null entry in the middle is skipped while the later fan keeps its list position,
            // giving indexes 0 and 2.
            FanDataConverter.ToAutoFanStopConfig(new List<SmartFanDataPointConfig>() { FanOf("CPU_FAN", 32, Curve(FanConfigMode.Slope_Stepping, 0, 51, 80, 255)), null, stopping }, ref configs);

            Assert.Equal(new[] { 0, 2 }, configs.Select(c => c.Index));
            // The first fan's curve starts at 0 degrees, so auto stop stays off for it.
            Assert.False(configs[0].IsEnabled);
            Assert.True(configs[1].IsEnabled);
            // The start temperature of 35.7 becomes a minimum of 35, with the fractional part
            // dropped.
            Assert.Equal(35, configs[1].TemperatureInputConfig.MinimumValue);
            // The debounce equals the curve's DeltaTemperature of 3, and the input index matches
            // the fan's temperature input of 1.
            Assert.Equal(3, configs[1].TemperatureInputConfig.DebounceValue);
            Assert.Equal(1, configs[1].TemperatureInputConfig.Index);
        }

        [Theory]
        [InlineData("GenuineIntel", 0x906EAu, SmartFanLevels.Auto)]
        [InlineData("AuthenticAMD", 0x870F10u, SmartFanLevels.Manual)]
        [InlineData("AuthenticAMD", 0xA60F12u, SmartFanLevels.Auto)]
        public void DefaultFanLevelsFollowTheProcessor(string vendor, uint signature, SmartFanLevels cpuLevel)
        {
            // Only the signature distinguishes the two processors of the same vendor, so it is set
            // inside the action after WithEngine's reset.
            WithEngine(0x91000352, vendor, () =>
            {
                s_engine.Signature = signature;
                FanDefaultModeSwitch levels = new FanDefaultModeSwitch();
                Assert.Equal(cpuLevel, levels.CpuLevel);
                // System fans are expected to default to Manual on every processor listed.
                Assert.Equal(SmartFanLevels.Manual, levels.SystemLevel);
            });
        }

        [Fact]
        public void FanCurvesImportOnlyOnThePlatformTheyWereExportedFrom()
        {
            string path = Path.Combine(Path.GetTempPath(), "eztune-fan-export.xml");
            List<SmartFanDataPointConfig> exported = new List<SmartFanDataPointConfig>()
            {
                FanOf("CPU_FAN", 32, Curve(FanConfigMode.Slope_Stepping, 0, 51, 80, 255)),
                FanOf("SYS_FAN1", 1, Curve(FanConfigMode.Stair_Stepping, 30, 102, 80, 255)),
            };
            List<SmartFanDataPointConfig> imported = new List<SmartFanDataPointConfig>();
            List<SmartFanDataPointConfig> merged = new List<SmartFanDataPointConfig>();

            try
            {
                WithEngine(0x91000352, "GenuineIntel", () =>
                {
                    // Export and Import of the same list must give back equal configs while the
                    // identity is unchanged.
                    Assert.True(FanConfigFileManagement.Instance.Export(path, exported));
                    Assert.True(FanConfigFileManagement.Instance.Import(path, ref imported));
                    Assert.Equal(exported, imported);

                    // Curves are taken by fan name; each fan keeps its own temperature input.
                    FanDataConverter.CopyTo4ImportFromFile(new List<SmartFanDataPointConfig>() { FanOf("SYS_FAN1", 2, Curve(FanConfigMode.Slope_Stepping, 0, 0)) }, imported, ref merged);
                    // The fan keeps its own temperature input of 2 while taking the exported
                    // curves for the same name.
                    Assert.Equal(2, merged.Single().TemperatureInputSelection);
                    Assert.Equal(exported[1].ModeSettings, merged.Single().ModeSettings);

                    // A different group number means another platform, so importing the file made
                    // on the first one throws.
                    s_engine.GroupNumber = 0x91000252;
                    Assert.Throws<PlatformNotSupportedException>(() => FanConfigFileManagement.Instance.Import(path, ref imported));
                    File.WriteAllText(path, "not a fan file");
                    // A file that cannot be read as fan settings makes Import return false instead
                    // of throwing.
                    Assert.False(FanConfigFileManagement.Instance.Import(path, ref imported));
                });
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// The engine service's auto fan stop object: it keeps what is written.
        /// </summary>
        private class AutoFanStopEngine : MarshalByRefObject, IAutoFanStop
        {
            /// <summary>
            /// Write replaces this array, so assertions read what the wrapper last sent.
            /// </summary>
            public AutoFanStopSetting[] Settings;
            /// <summary>
            /// Counts Write calls so the test can prove that an unchanged list causes no second
            /// write.
            /// </summary>
            public int Writes;

            public bool IsSupported() => true;

            public AutoFanStopSetting[] Read() => Settings;

            public bool Write(AutoFanStopSetting[] settings)
            {
                Settings = settings;
                Writes++;
                return true;
            }

            public override object InitializeLifetimeService() => null;
        }

        [Fact]
        public void AutoFanStopWrapperWritesChangedSettingsMatchedByFanName()
        {
            // The engine holds the fans in CPU_FAN, SYS_FAN1 order, with auto stop off for both.
            AutoFanStopEngine engine = new AutoFanStopEngine()
            {
                Settings = new[]
                {
                    new AutoFanStopSetting() { Index = 0, Title = "CPU_FAN", TemperatureInput = 32 },
                    new AutoFanStopSetting() { Index = 1, Title = "SYS_FAN1", TemperatureInput = 1 },
                }
            };
            List<AutoFanStopConfig> wanted = new List<AutoFanStopConfig>();

            // The wanted list is in the opposite order, so SYS_FAN1's values can only reach
            // Settings[1] if the wrapper matches by title.
            FanDataConverter.ToAutoFanStopConfig(new List<SmartFanDataPointConfig>()
            {
                FanOf("SYS_FAN1", 2, Curve(FanConfigMode.Slope_Stepping, 40, 51, 80, 255)),
                FanOf("CPU_FAN", 32, Curve(FanConfigMode.Slope_Stepping, 0, 51, 80, 255)),
            }, ref wanted);
            WithEngine(0x91000352, "GenuineIntel", () =>
            {
                // Published at its own URI inside WithEngine and withdrawn by its own finally,
                // separate from the identity object.
                RemotingServices.Marshal(engine, EngineRemoting.AutoFanStopUri, typeof(IAutoFanStop));
                try
                {
                    FanAutoStopWrapper wrapper = new FanAutoStopWrapper();

                    Assert.True(wrapper.Write(wanted));
                    Assert.Equal(1, engine.Writes);
                    // CPU_FAN's curve starts at 0 degrees, so it stays disabled, while SYS_FAN1 is
                    // enabled with a minimum of 40 and its new input of 2.
                    Assert.False(engine.Settings[0].IsEnabled);
                    Assert.True(engine.Settings[1].IsEnabled);
                    Assert.Equal(40, engine.Settings[1].MinimumValue);
                    Assert.Equal(2, engine.Settings[1].TemperatureInput);

                    // Nothing differs now: no second write. A list of another length is refused.
                    Assert.True(wrapper.Write(wanted));
                    Assert.Equal(1, engine.Writes);
                    // One config against two engine settings is refused, and no write happens.
                    Assert.False(wrapper.Write(wanted.Take(1).ToList()));
                }
                finally
                {
                    RemotingServices.Disconnect(engine);
                }
            });
        }

        // ---- Overclock page ----

        private static TuningConfigData Setting(TuningConfigDataType type, int applicationId, uint value = 0)
        {
            // CurrentValue and ActiveValue are equal, so a setting built here does not count as
            // changed unless a test alters it.
            return new TuningConfigData() { Type = type, ApplicationId = applicationId, CurrentValue = value, ActiveValue = value, IsEditable = true };
        }

        [Theory]
        [InlineData("GenuineIntel", "1:64 6:4352 2:1 15:1")]
        [InlineData("AuthenticAMD", "1:2 6:32773 2:1 2:16384 15:1")]
        public void DataFilterKeepsTheSettingsOfTheProcessorsRules(string vendor, string kept)
        {
            // The list mixes types and application ids so each vendor's rules keep a different
            // subset.
            List<TuningConfigData> settings = new List<TuningConfigData>()
            {
                Setting(TuningConfigDataType.CoreFrequency, 2), Setting(TuningConfigDataType.CoreFrequency, 0x03), Setting(TuningConfigDataType.CoreFrequency, 0x40),
                Setting(TuningConfigDataType.CorePower, 4352), Setting(TuningConfigDataType.CorePower, 0x8005),
                Setting(TuningConfigDataType.NBFrequency, 1), Setting(TuningConfigDataType.NBFrequency, 0x4000), Setting(TuningConfigDataType.PowerLimit1, 1),
            };
            List<TuningConfigData> shown = new List<TuningConfigData>();

            WithEngine(0x91000352, vendor, () =>
            {
                // With no extra rules set, only the rules for the processor reported by the engine
                // decide what is kept.
                OverclockDataFilter.Instance.Rules = OverclockDataFilterRules.None;
                OverclockDataConverter.CopyByRule(settings, ref shown);
            });
            // Each kept setting is written as its numeric type, a colon and its application id, in
            // list order.
            Assert.Equal(kept, string.Join(" ", shown.Select(s => (int)s.Type + ":" + s.ApplicationId)));
        }

        [Fact]
        public void AChosenValueIsWrittenToTheModuleOfItsGroup()
        {
            // The raw value 10000 within a base of 9000, a step of 100 and a precision of 100
            // shows as 100.00 MHz, at index (10000 - 9000) / 100 = 10.
            TuningConfigData bclk = Setting(TuningConfigDataType.Host_BCLK, 1, 10000);
            bclk.Unit = "MHz";
            bclk.ValueRanges.Add(new TuningValueRange() { BaseValue = 9000, MaximumValue = 11000, Increment = 100, Precision = 100 });
            // The second setting keeps its value of 1, so it is not reported as changed.
            List<TuningConfigData> settings = new List<TuningConfigData>() { bclk, Setting(TuningConfigDataType.IATCurrent, 5, 1) };
            ControlConfigDataCollection rows = new ControlConfigDataCollection();
            List<SaveTunningConfigData> changed = new List<SaveTunningConfigData>();
            List<SaveTunningConfigData> tweak = new List<SaveTunningConfigData>();
            List<SaveTunningConfigData> protection = new List<SaveTunningConfigData>();

            new TuningConfigDataConverter().ToControlConfigData(ref settings, ref rows);
            Assert.Equal("100.00 MHz", rows[0].Parameters[rows[0].CurrentIndex]);
            // Moving two steps up gives index 12, which is 9000 + 12 × 100 = 10200.
            rows[0].CurrentIndex += 2;
            // Only rows whose chosen value differs from the setting's are emitted, which is why a
            // single entry comes out.
            OverclockDataConverter.BaseToSaveTunningConfigData(settings, rows, ref changed);
            Assert.Equal(10200u, changed.Single().CurrentValue);

            // An IATCurrent change from 1 to 2 is added so the two copies below each have an entry
            // to sort.
            changed.Add(new SaveTunningConfigData() { Type = TuningConfigDataType.IATCurrent, ApplicationId = 5, CurrentValue = 2 });
            OverclockDataConverter.Copy2GenericType(changed, ref tweak);
            OverclockDataConverter.Copy2PowerProtectionType(changed, ref protection);
            // The BCLK entry is expected to come out of the generic copy as NBFrequency, and the
            // IATCurrent entry only out of the power protection copy.
            Assert.Equal(TuningConfigDataType.NBFrequency, tweak.Single().Type);
            Assert.Equal(5, protection.Single().ApplicationId);
        }

        [Fact]
        public void BlackListDisablesTheFunctionsOfMatchingBoardsAndProcessors()
        {
            OverclockDisableFunctions disabled = OverclockDisableFunctions.None;
            List<int> voltages = new List<int>();

            // CreateTestFile writes the black list at GetXmlFilePath, which the finally block
            // deletes.
            OverclockMbBlackListManager.CreateTestFile();
            try
            {
                WithEngine(0x91000352, "GenuineIntel", () =>
                {
                    new OverclockMbBlackListManager().Analyze(new OverclockMbDeviceInfo() { Model = "B760M DS3H", CPUName = "Core i5-13400" }, out disabled);
                    // The first board and processor pair is expected to lose both the BCLK and
                    // ratio functions.
                    Assert.Equal(OverclockDisableFunctions.CPUBclk | OverclockDisableFunctions.CPURatio, disabled);
                    // VOLTVCoreMode maps to three voltage application ids, listed in this order.
                    OverclockMbBlackListHelper.GetVoltageApplicationId(OverclockDisableFunctions.VOLTVCoreMode, ref voltages);
                    Assert.Equal(new[] { 33040, 4352, 4353 }, voltages);
                });
                // A group number with another top byte and another vendor string switch the
                // analysis to the other platform's entries.
                WithEngine(0x41000352, "AuthenticAMD", () =>
                {
                    new OverclockMbBlackListManager().Analyze(new OverclockMbDeviceInfo() { Model = "X670E AORUS", CPUName = "Ryzen 7 7800X3D" }, out disabled);
                    Assert.Equal(OverclockDisableFunctions.CPURatio, disabled);
                    // The same board with a different processor matches no entry, so nothing is
                    // disabled.
                    new OverclockMbBlackListManager().Analyze(new OverclockMbDeviceInfo() { Model = "X670E AORUS", CPUName = "Ryzen 7 7700X" }, out disabled);
                    Assert.Equal(OverclockDisableFunctions.None, disabled);
                });
            }
            finally
            {
                File.Delete(OverclockMbBlackListManager.GetXmlFilePath());
            }
        }

        [Fact]
        public void AlertSettingsAreWrittenForTheAgentAndReadBack()
        {
            string folder = Path.Combine(Path.GetTempPath(), "eztune-mb");
            // A local profile stream kept in the temp folder, which is removed recursively at the
            // end.
            SystemAlertDataConfigSimpleStream stream = new SystemAlertDataConfigSimpleStream(ProfileSaveTypes.Local, folder);
            HardwareMonitoredDataCollection sensors = new HardwareMonitoredDataCollection()
            {
                new HardwareMonitoredData() { DeviceUUID = 0, Title = "CPU Vcore", Type = SensorTypes.Voltage, Value = 1.2f },
                new HardwareMonitoredData() { DeviceUUID = 0x300, Title = "CPU_FAN", Type = SensorTypes.Fan, Value = 1500 },
            };
            // Six alert lists, one per category; the test uses index 1 for voltages and index 2
            // for fans.
            List<SystemAlertDataConfig>[] lists = Enumerable.Range(0, 6).Select(i => new List<SystemAlertDataConfig>()).ToArray();
            // The starting cycle of 3 is overwritten by CreateNew and by the read later, which
            // must give back 5.
            int cycle = 3;

            try
            {
                stream.CreateNew(0x91000352, sensors, ref cycle, ref lists[0], ref lists[1], ref lists[2], ref lists[3], ref lists[4], ref lists[5]);
                // A newly created alert file is not yet enabled.
                Assert.False(ControlSystemAlertFileManagement.IsEnable(folder));

                // The voltage panel: watch the Vcore, with the upper limit at 1.4 V.
                SystemAlertRangeSelectionControlDataConfigCollection rows = new SystemAlertRangeSelectionControlDataConfigCollection();
                SystemAlertConverter.ToControlDataConfig(ref lists[1], ref rows);
                rows[0].DisplayItem = true;
                rows[0].SelectionRange.MaximumValue = 1.4f;
                // After the upper limit is edited the row no longer equals its source config,
                // which marks it as changed.
                Assert.False(SystemAlertControlDataConfig.CompareDataConfig(lists[1][0], rows[0]));
                SystemAlertConverter.ToDataConfig(ref rows, ref lists[1]);
                // Writing with cycle 5 and the edited voltage list is what turns the alert on.
                stream.Write(5, lists[0], lists[1], lists[2], lists[3], lists[4], lists[5]);

                Assert.True(ControlSystemAlertFileManagement.IsEnable(folder));
                Assert.True(stream.Read(ref cycle, ref lists[0], ref lists[1], ref lists[2], ref lists[3], ref lists[4], ref lists[5]));
                Assert.Equal(5, cycle);
                // The 1.4 V limit reads back as 1400, so ranges are stored in thousandths; the
                // lower 1080 comes from CreateNew.
                Assert.Equal(new[] { 1080, 1400 }, new[] { lists[1][0].SelectionRange.LowerValue, lists[1][0].SelectionRange.UpperValue });
                Assert.Equal(300, lists[2].Single().SelectionRange.LowerValue);
                // The stored group number is the one passed to CreateNew.
                Assert.Equal(0x91000352UL, stream.Read().GroupNumber);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CpuProfilesAreKeptAndImportOnlyOnTheirPlatform()
        {
            // The store is bound to the Performance app, and the profile uses key 7 in that app.
            ICFunctionPreference<OverclockProfileData> store = new ICFunctionPreference<OverclockProfileData>(ICAPPTypes.Performance);
            ICFileInfoIndex profile = new ICFileInfoIndex() { KeyIndex = 7, APPIndex = ICAPPTypes.Performance, Description = "OC", IsSelected = true };
            List<OverclockProfileData> saved = new List<OverclockProfileData>()
            {
                new OverclockProfileData() { Type = TuningConfigDataType.CPU_Ratio, ApplicationId = 0x40, CurrentValue = 52 },
                new OverclockProfileData() { Type = TuningConfigDataType.SOCPower, ApplicationId = 6, CurrentValue = 0x80000000u },
            };
            List<OverclockProfileData> read = new List<OverclockProfileData>();
            string path = Path.Combine(Path.GetTempPath(), "eztune-oc-export.xml");
            // Profiles are compared as text of type, id and value, so only those three fields must
            // survive a round trip.
            Func<List<OverclockProfileData>, string> text = l => string.Join(" ", l.Select(d => (int)d.Type + ":" + d.ApplicationId + "=" + d.CurrentValue));

            try
            {
                // The profile is stored before any engine runs, so keeping and reading it does not
                // depend on the platform.
                Assert.True(store.Add(profile, saved));
                Assert.True(store.ReadProfile(profile, ref read));
                Assert.Equal(text(saved), text(read));
                WithEngine(0x91000352, "GenuineIntel", () =>
                {
                    Assert.True(OverclockConfigFileManagement.Instance.Export(path, saved));
                    Assert.True(OverclockConfigFileManagement.Instance.Import(path, ref read));
                    Assert.Equal(text(saved), text(read));
                    // Another vendor means another platform, so importing the file exported on the
                    // first one throws.
                    s_engine.Vendor = "AuthenticAMD";
                    Assert.Throws<PlatformNotSupportedException>(() => OverclockConfigFileManagement.Instance.Import(path, ref read));
                });
            }
            finally
            {
                // Removes the profile from the store, since Add keeps it beyond the test.
                store.RemoveGroup(profile);
                File.Delete(path);
            }
        }
    }
}
