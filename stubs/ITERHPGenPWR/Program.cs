// Stand-in for ITERHPGenPWR.exe, the USB-PD controller tool that 029_NorranoUSBPD runs from its
// "ite" folder. The controller at SMBus slave 0x4E is a state file beside this program,
// ITERHPGenPWR.state, with lines "VIN=<volts>" and "CURRENT=<amperes>" (no file: no adapter, 0 V 0 A).
// Usage: ITERHPGenPWR <slave> <size> /CURRENT|/VIN
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace ITERHPGenPWR
{
    internal static class Program
    {
        private const int PdSlave = 0x4E;

        private static int Main(string[] args)
        {
            if (args.Length < 3 || (args[2] != "/CURRENT" && args[2] != "/VIN"))
            {
                Console.WriteLine("Usage: ITERHPGenPWR <slave> <size> /CURRENT|/VIN");
                return 2;
            }
            int slave;
            if (!int.TryParse(args[0].Replace("0x", ""), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out slave) || slave != PdSlave)
            {
                Console.WriteLine("No device at slave " + args[0]);
                return 1;
            }
            string statePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ITERHPGenPWR.state");
            var state = new Dictionary<string, double>();
            if (File.Exists(statePath))
            {
                foreach (string line in File.ReadAllLines(statePath))
                {
                    string[] kv = line.Split('=');
                    double v;
                    if (kv.Length == 2 && double.TryParse(kv[1], NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                        state[kv[0].Trim()] = v;
                }
            }
            string key = args[2].Substring(1);
            double value;
            state.TryGetValue(key, out value);
            Console.WriteLine("Slave 0x{0:X2}", slave);
            Console.WriteLine(value.ToString("0.000", CultureInfo.InvariantCulture) + (key == "VIN" ? " V" : " A"));
            return 0;
        }
    }
}
