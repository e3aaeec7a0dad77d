// Stand-in for Windows Dynamic Lighting (Windows.Devices.Lights.LampArray) and the HID LampArray devices
// behind it. No such device is on this machine. The lamp arrays present are named by the environment
// variable WINRT_LAMP_ARRAYS: entries "id|name|lamps" separated by ';' (name and lamp count may be left out).
// Without it one board lamp array is present (DefaultDevices). Each lamp array keeps the colour of each of
// its lamps, so a colour that is set reads back (GetLampColor).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI;

namespace Windows.Devices.Lights
{
    public sealed class LampArray
    {
        public const string DefaultDevices = @"\\?\HID#VID_048D&PID_5711&MI_01#7&24e611dd&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}|Board LampArray|8";
        private static readonly Dictionary<string, LampArray> known = new Dictionary<string, LampArray>();
        private readonly Color[] lamps;

        private LampArray(string deviceId, string name, int lampCount)
        {
            DeviceId = deviceId;
            Name = name;
            lamps = new Color[lampCount];
        }

        public string DeviceId { get; }
        internal string Name { get; }
        public int LampCount => lamps.Length;
        // A lamp array of this machine is always free for this app to colour.
        public bool IsAvailable => true;
        public event TypedEventHandler<LampArray, object> AvailabilityChanged;

        public static string GetDeviceSelector()
        {
            return "System.Devices.InterfaceClass:=LampArray";
        }

        // The lamp array with this id, or null when no such device is present.
        public static Task<LampArray> FromIdAsync(string deviceId)
        {
            return Task.FromResult(Present().Find(l => l.DeviceId == deviceId));
        }

        public void SetColor(Color desiredColor)
        {
            lock (lamps)
            {
                for (int i = 0; i < lamps.Length; i++)
                    lamps[i] = desiredColor;
            }
        }

        // The colour the lamp shows now (the device state this stand-in keeps).
        public Color GetLampColor(int lampIndex)
        {
            lock (lamps)
                return lamps[lampIndex];
        }

        internal static List<LampArray> Present()
        {
            string spec = Environment.GetEnvironmentVariable("WINRT_LAMP_ARRAYS");
            if (string.IsNullOrEmpty(spec))
                spec = DefaultDevices;
            var list = new List<LampArray>();
            lock (known)
            {
                foreach (string entry in spec.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] f = entry.Split('|');
                    if (!known.TryGetValue(f[0], out LampArray lamp))
                        known[f[0]] = lamp = new LampArray(f[0], f.Length > 1 ? f[1] : f[0], f.Length > 2 ? int.Parse(f[2]) : 1);
                    list.Add(lamp);
                }
            }
            return list;
        }
    }
}
