using System;
using System.IO;
using Norrano.USBPD;
using Xunit;

namespace Suite.Tests
{
    public class NorranoUSBPDTests
    {
        // Puts the ITERHPGenPWR stand-in into the library's ite folder with the given controller state.
        // The ACPI device is found through WMI, which Mono lacks, so it is marked present here.
        private static USBPowerDeliveryUtility PdController(string state)
        {
            string ite = Path.Combine(Path.GetDirectoryName(typeof(USBPowerDeliveryUtility).Assembly.Location), "ite");
            Directory.CreateDirectory(ite);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ITERHPGenPWR.exe"), Path.Combine(ite, "ITERHPGenPWR.exe"), true);
            File.WriteAllText(Path.Combine(ite, "ITERHPGenPWR.state"), state);
            var pd = new USBPowerDeliveryUtility();
            typeof(USBPowerDeliveryUtility).GetProperty("IsSupported").SetValue(pd, true);
            return pd;
        }

        [Fact]
        public void ReadWatt_multiplies_input_voltage_and_current()
        {
            Assert.Equal(30.0, PdController("VIN=20\nCURRENT=1.5").ReadWatt());
        }
    }
}
