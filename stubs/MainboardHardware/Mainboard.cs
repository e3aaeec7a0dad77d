// Stand-in for the board's hardware behind the engine service (023): the board's identity, the
// processor's CPUID. It starts from a state file (MAINBOARD_STATE, else mainboard.state beside
// this library) and keeps every written value in memory.
namespace MainboardHardware
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;

    public class Mainboard
    {
        private readonly Dictionary<string, string> m_state = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The board described by the state file: "key=value" lines, '#' starts a comment.
        /// </summary>
        public static Mainboard Load()
        {
            string path = Environment.GetEnvironmentVariable("MAINBOARD_STATE");
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Path.GetDirectoryName(typeof(Mainboard).Assembly.Location), "mainboard.state");
            }
            return new Mainboard(File.ReadAllLines(path));
        }

        public Mainboard(IEnumerable<string> lines)
        {
            foreach (string line in lines)
            {
                int split = line.IndexOf('=');
                if (split > 0 && !line.StartsWith("#"))
                {
                    m_state[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                }
            }
        }

        public ulong GroupNumber => (ulong)Number("GroupNumber");

        public string ProcessorVendor => Text("ProcessorVendor");

        public uint ProcessorSignature => (uint)Number("ProcessorSignature");

        private string Text(string key) => m_state.TryGetValue(key, out string value) ? value : "";

        /// <summary>
        /// A number of the state: decimal, or hexadecimal with 0x.
        /// </summary>
        private long Number(string key)
        {
            string text = Text(key);
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return long.Parse(text.Substring(2), NumberStyles.HexNumber);
            }
            return text.Length == 0 ? 0 : long.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
