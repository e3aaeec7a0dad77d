// Stand-in for the board's hardware behind the engine service (023): its identity and the
// processor's CPUID, the Super I/O fan controls (curves, temperature inputs, auto stop, the fans'
// speed that follows them), the board's sensors and the graphics cards' thermistors, the CPU and
// memory tuning values, the memory timings, the preset performance level, the processor and the
// memory modules. It starts
// from a state file (MAINBOARD_STATE, else mainboard.state beside this library) and keeps every
// written value in memory.
namespace MainboardHardware
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    public class Mainboard
    {
        private readonly Dictionary<string, string> m_values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The board described by the state file.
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

        /// <summary>
        /// "key=value" lines ('#' starts a comment); the keys Temperature, Fan, Sensor,
        /// GraphicsCardTemperature, Tuning, Timing and Memory may stand several times, one item each.
        /// </summary>
        public Mainboard(IEnumerable<string> lines)
        {
            foreach (string line in lines.Where(l => l.Contains("=") && !l.StartsWith("#")))
            {
                string key = line.Substring(0, line.IndexOf('=')).Trim();
                string[] fields = line.Substring(line.IndexOf('=') + 1).Split(',').Select(f => f.Trim()).ToArray();
                switch (key)
                {
                    case "Temperature":
                        Temperatures.Add(new Sensor(SensorKind.Temperature, Temperatures.Count, fields[0], Number(fields[1])));
                        break;
                    case "Sensor":
                        Sensors.Add(new Sensor((SensorKind)Number(fields[0]), (int)Number(fields[1]), fields[2], Number(fields[3])));
                        break;
                    case "Tuning":
                        Tunings.Add(new TuningSetting(fields));
                        break;
                    case "Timing":
                        Timings.Add(new TuningSetting(new[] { "0", fields[0], fields[1], "", fields[2], fields[3], fields[4], "1", "1", "0" }));
                        break;
                    case "Memory":
                        MemoryModules.Add(fields);
                        break;
                    case "Processor":
                        Processor = fields;
                        break;
                    case "GraphicsCardTemperature":
                        GraphicsCardTemperatures.Add((float)Number(fields[0]));
                        break;
                    case "Fan":
                        Fans.Add(new FanControl(this, fields));
                        break;
                    default:
                        m_values[key] = fields[0];
                        break;
                }
            }
        }

        public ulong GroupNumber => (ulong)Number(Value("GroupNumber"));

        public string ProcessorVendor => Value("ProcessorVendor");

        public uint ProcessorSignature => (uint)Number(Value("ProcessorSignature"));

        public string Model => Value("Model");

        public string BiosVersion => Value("BiosVersion");

        /// <summary>
        /// The temperature inputs of the Super I/O chips, by input number.
        /// </summary>
        public List<Sensor> Temperatures { get; } = new List<Sensor>();

        public List<FanControl> Fans { get; } = new List<FanControl>();

        /// <summary>
        /// The board's other sensors (voltages, clocks ...).
        /// </summary>
        public List<Sensor> Sensors { get; } = new List<Sensor>();

        public List<float> GraphicsCardTemperatures { get; } = new List<float>();

        /// <summary>
        /// The CPU and memory tuning settings (ratios, clocks, voltages, power limits ...).
        /// </summary>
        public List<TuningSetting> Tunings { get; } = new List<TuningSetting>();

        /// <summary>
        /// The memory controller's timing registers (Id the register).
        /// </summary>
        public List<TuningSetting> Timings { get; } = new List<TuningSetting>();

        /// <summary>
        /// The preset performance level; -1 when the board has none.
        /// </summary>
        public int QuickBoostLevel
        {
            get { return m_values.ContainsKey("QuickBoostLevel") ? (int)Number(Value("QuickBoostLevel")) : -1; }
            set { m_values["QuickBoostLevel"] = value.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// name, code name, socket, technology, specification, cores, threads.
        /// </summary>
        public string[] Processor { get; private set; } = new string[0];

        /// <summary>
        /// One a slot in use: serial number, type, capacity, maximum frequency, maker, date, part number.
        /// </summary>
        public List<string[]> MemoryModules { get; } = new List<string[]>();

        public uint MemorySpeed => (uint)Number(Value("MemorySpeed"));

        /// <summary>
        /// The reading of a fan's temperature input: a board input by number (input 2 is the
        /// processor's), 8 the external input (the graphics card's temperature), 32 the processor's.
        /// </summary>
        public float TemperatureAt(int input)
        {
            return input == 8 ? GraphicsCardTemperatures.FirstOrDefault() : Temperatures[input == 32 ? 2 : input].Value;
        }

        /// <summary>
        /// Every reading: the temperature inputs, the fans' speed, then the other sensors.
        /// </summary>
        public List<Sensor> ReadAll()
        {
            var all = new List<Sensor>(Temperatures);
            all.AddRange(Fans.Select((f, i) => new Sensor(SensorKind.Fan, i, f.Title, f.Speed)));
            all.AddRange(Sensors);
            return all;
        }

        private string Value(string key) => m_values.TryGetValue(key, out string value) ? value : "";

        /// <summary>
        /// A number of the state: decimal, or hexadecimal with 0x.
        /// </summary>
        internal static double Number(string text)
        {
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return ulong.Parse(text.Substring(2), NumberStyles.HexNumber);
            }
            return text.Length == 0 ? 0 : double.Parse(text, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The kinds of reading, numbered as the engine's contract numbers them.
    /// </summary>
    public enum SensorKind
    {
        Temperature = 1,
        Voltage = 2,
        Fan = 3,
        Clock = 4,
        Vid = 5,
        SoundLevel = 6,
    }

    public class Sensor
    {
        public Sensor(SensorKind kind, int id, string title, double value)
        {
            Kind = kind;
            Id = id;
            Title = title;
            Value = (float)value;
        }

        public SensorKind Kind { get; }

        /// <summary>
        /// The sensor's id: a temperature input's or a fan's number, else as the state gives it.
        /// </summary>
        public int Id { get; }

        public string Title { get; }

        public float Value { get; set; }
    }

    /// <summary>
    /// One fan header of a Super I/O chip. The chip sets the fan's duty from the curve at the
    /// temperature of its input; the fan turns at that share of its full speed, or stands while
    /// auto stop holds it.
    /// </summary>
    public class FanControl
    {
        private readonly Mainboard m_board;

        /// <summary>
        /// title, chip, temperature input, full speed (rpm), curve mode, delta temperature, the
        /// curve's points as "temperature:duty" separated by spaces.
        /// </summary>
        internal FanControl(Mainboard board, string[] fields)
        {
            m_board = board;
            Title = fields[0];
            Chip = (int)Mainboard.Number(fields[1]);
            TemperatureInput = (int)Mainboard.Number(fields[2]);
            FullSpeed = Mainboard.Number(fields[3]);
            CurveMode = (int)Mainboard.Number(fields[4]);
            DeltaTemperature = (int)Mainboard.Number(fields[5]);
            var points = fields[6].Split(' ').Select(p => p.Split(':')).ToArray();
            Temperatures = points.Select(p => Mainboard.Number(p[0])).ToArray();
            Duties = points.Select(p => Mainboard.Number(p[1])).ToArray();
        }

        public string Title { get; }

        public int Chip { get; }

        public double FullSpeed { get; }

        public int TemperatureInput { get; set; }

        public int CurveMode { get; set; }

        public int DeltaTemperature { get; set; }

        public double[] Temperatures { get; set; }

        /// <summary>
        /// The duty (0-255) at each of the curve's temperatures.
        /// </summary>
        public double[] Duties { get; set; }

        public bool AutoStopEnabled { get; set; }

        public int AutoStopTemperature { get; set; } = 40;

        public int AutoStopDebounce { get; set; } = 5;

        /// <summary>
        /// The duty now: fixed mode (5) holds the first point's duty, stair steps (4) the duty of
        /// the last point reached, a slope (3) the line between the points around the temperature.
        /// </summary>
        public double Duty
        {
            get
            {
                double t = m_board.TemperatureAt(TemperatureInput);
                int reached = Array.FindLastIndex(Temperatures, x => x <= t);
                if (CurveMode == 5 || reached < 0)
                {
                    return Duties[0];
                }
                if (CurveMode == 4 || reached == Temperatures.Length - 1)
                {
                    return Duties[reached];
                }
                double share = (t - Temperatures[reached]) / (Temperatures[reached + 1] - Temperatures[reached]);
                return Duties[reached] + share * (Duties[reached + 1] - Duties[reached]);
            }
        }

        public float Speed
        {
            get
            {
                bool stopped = AutoStopEnabled && m_board.TemperatureAt(TemperatureInput) < AutoStopTemperature;
                return stopped ? 0 : (float)Math.Round(FullSpeed * Duty / 255);
            }
        }
    }

    /// <summary>
    /// A tuning value of the processor or the memory, kept as the whole number the registers take.
    /// </summary>
    public class TuningSetting
    {
        /// <summary>
        /// group, id, title, unit, default, lowest, highest, step, precision, restart (1 when a
        /// written value takes effect only after a restart).
        /// </summary>
        internal TuningSetting(string[] fields)
        {
            Group = (int)Mainboard.Number(fields[0]);
            Id = (int)Mainboard.Number(fields[1]);
            Title = fields[2];
            Unit = fields[3];
            Value = Default = (uint)Mainboard.Number(fields[4]);
            Lowest = (uint)Mainboard.Number(fields[5]);
            Highest = (uint)Mainboard.Number(fields[6]);
            Step = (uint)Mainboard.Number(fields[7]);
            Precision = (uint)Mainboard.Number(fields[8]);
            NeedsRestart = fields[9] == "1";
        }

        public int Group { get; }

        public int Id { get; }

        public string Title { get; }

        public string Unit { get; }

        public uint Default { get; }

        public uint Value { get; set; }

        public uint Lowest { get; }

        public uint Highest { get; }

        public uint Step { get; }

        public uint Precision { get; }

        public bool NeedsRestart { get; }
    }
}
