using System;
using DisableDevice;
using Xunit;

namespace Suite.Tests
{
    public class DisableDeviceTests
    {
        static readonly Guid Platform = new Guid("{62f9c741-b25a-46ce-b54c-9bccce08b6f2}");

        [Fact]
        public void A_device_switch_needs_a_class_and_an_instance_id()
        {
            Assert.Throws<ArgumentException>("classGuid", () => DeviceHelper.SetDeviceEnabled(Guid.Empty, @"ACPI\NVDA0820\NPCF", true));
            Assert.Throws<ArgumentNullException>("instanceId", () => DeviceHelper.SetDeviceEnabled(Platform, "", false));
            Assert.Throws<ArgumentNullException>("instanceId", () => DeviceHelper.SetDeviceEnabledStop(Platform, null, true));
        }
    }
}
