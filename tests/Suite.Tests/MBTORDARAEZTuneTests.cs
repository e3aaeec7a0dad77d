using System;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using MB.TORDARA.EZTune;
using Norrano.Engine.Remoting;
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
            public ulong GroupNumber;
            public string Vendor;
            public uint Signature;

            public ulong GetMotherboardGroupNumber() => GroupNumber;

            public void GetProcessorIdentity(out string vendorIdentifier, out uint signature)
            {
                vendorIdentifier = Vendor;
                signature = Signature;
            }

            public override object InitializeLifetimeService() => null;
        }

        // The port stays open for the whole run: the client keeps its connection to it. Between
        // tests the engine object is withdrawn, as when the service does not serve it.
        private static readonly Engine s_engine = StartEngine();

        private static Engine StartEngine()
        {
            ChannelServices.RegisterChannel(new IpcServerChannel("EZTune test engine", EngineRemoting.PortName), false);
            return new Engine();
        }

        private static void WithEngine(ulong groupNumber, string vendor, Action action)
        {
            s_engine.GroupNumber = groupNumber;
            s_engine.Vendor = vendor;
            s_engine.Signature = 0x906EA;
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
            CommonIdentifier fan = new CommonIdentifier(FunctionTypes.Fan);
            CommonIdentifier performance = new CommonIdentifier(FunctionTypes.Performance);

            Assert.Equal(Path.GetDirectoryName(typeof(CommonIdentifier).Assembly.Location), EZTuneWorkspace.GetDirectory());
            Assert.Equal(Path.Combine(EZTuneWorkspace.GetDirectory(), "mbeztFan.config"), fan.FilePath);
            Assert.Throws<NotSupportedException>(() => new CommonIdentifier((FunctionTypes)7));
            File.Delete(fan.FilePath);
            File.Delete(performance.FilePath);
            try
            {
                // Without the engine the group number reads 0: no change, and nothing is stored.
                Assert.False(CommonIdentifier.IsSupportHardware());
                Assert.False(fan.IsChange());
                Assert.False(fan.Exists);

                WithEngine(0x91000352, "GenuineIntel", () =>
                {
                    Assert.False(fan.IsChange());
                    Assert.False(performance.IsChange());
                    Assert.True(fan.Exists && performance.Exists);

                    // Another CPU of the same vendor: only the performance page sees it.
                    s_engine.Signature = 0xA0671;
                    Assert.False(fan.IsChange());
                    Assert.True(performance.IsChange());
                    performance.UpdateFileContent();
                    Assert.False(performance.IsChange());

                    s_engine.GroupNumber = 0x91000252;
                    Assert.True(fan.IsChange());
                });
            }
            finally
            {
                File.Delete(fan.FilePath);
                File.Delete(performance.FilePath);
            }
        }

        [Fact]
        public void FanCountIsTheSystemFanFieldOfTheGroupNumber()
        {
            Assert.Equal(3, EZTuneMotherboardGroupNumberHelper.ToFanCount(0x91000352));
        }
    }
}
