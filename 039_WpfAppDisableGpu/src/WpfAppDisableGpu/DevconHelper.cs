using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace WpfAppDisableGpu
{
    /// <summary>
    /// Lists, disables and enables devices with devcon.exe (found in the working folder or on PATH).
    /// </summary>
    public class DevconHelper
    {
        public class Device
        {
            public string InstanceId { get; set; }
            public string Name { get; set; }
        }

        /// <summary>classFilter is a setup class name such as "Display", or "*" for every class.</summary>
        public async Task<IEnumerable<Device>> GetDevicesAsync(string classFilter)
        {
            var result = await RunAsync("find " + (classFilter == "*" ? "*" : "=" + classFilter));
            // Each device line reads "<instance id> : <name>"; the closing count line has no colon.
            return result.Output
                .Select(line => line.Split(new[] { ": " }, 2, System.StringSplitOptions.None))
                .Where(parts => parts.Length == 2)
                .Select(parts => new Device { InstanceId = parts[0].Trim(), Name = parts[1].Trim() })
                .ToList();
        }

        public Task<bool> DisableAsync(Device device) => ChangeAsync("disable", device);

        public Task<bool> EnableAsync(Device device) => ChangeAsync("enable", device);

        async Task<bool> ChangeAsync(string verb, Device device)
        {
            // "@" makes devcon take the argument as one instance id; exit code 1 means done, restart needed.
            var result = await RunAsync(verb + " \"@" + device.InstanceId + "\"");
            return result.ExitCode == 0 || result.ExitCode == 1;
        }

        static Task<(int ExitCode, List<string> Output)> RunAsync(string arguments)
        {
            return Task.Run(() =>
            {
                var info = new ProcessStartInfo("devcon.exe", arguments)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };
                var lines = new List<string>();
                using (var proc = Process.Start(info))
                {
                    string line;
                    while ((line = proc.StandardOutput.ReadLine()) != null)
                        lines.Add(line);
                    proc.WaitForExit();
                    return (proc.ExitCode, lines);
                }
            });
        }
    }
}
