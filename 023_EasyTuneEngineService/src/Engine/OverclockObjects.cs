/*
 * Serves the board's CPU and memory tuning values, boost level, memory timings and platform
 * details. Tuning settings are split by group: the groups in PowerProtection.Groups are served by
 * PowerProtection and all the others by OverclockTweak, and both convert settings through
 * OverclockTweak.ToConfigData. Writes find the target entry in the board's lists and assign its
 * Value directly.
 */
using System.Collections.Generic;
using System.Linq;
using MainboardHardware;
using Norrano.EasyTune.Common;
using Norrano.EasyTune.Common.Overclock.Memory;
using Norrano.EasyTune.Remoting;
using Norrano.EnvironmentControl.Common.Mainboard;


namespace EasyTuneEngineService.Engine
{
	/// <summary>
	/// The CPU and memory tuning values; a value is found by its group (TuningConfigDataType) and id.
	/// </summary>
	internal class OverclockTweak : EngineObject, IOverclockTweak
	{
		public OverclockTweak(Mainboard board) : base(board)
		{
		}

		public bool IsSupported() => Board.Tunings.Count > 0;

		/// <summary>
		/// The power protection groups are not among them: the page reads those from <see cref="PowerProtection"/>.
		/// </summary>
		public List<TuningConfigData> GetSettings() => Board.Tunings.Where(t => !PowerProtection.Groups.Contains((TuningConfigDataType)t.Group)).Select(ToConfigData).ToList();

		public bool SetSettings(List<TuningValue> values)
		{
			// A restart is reported when a setting that needs one actually changes. For example,
			// NeedsRestart with value 100 set to 105 sets the flag, but set to 100 it does not.
			bool restart = false;
			foreach (TuningValue value in values)
			{
				TuningSetting setting = Board.Tunings.Find(t => t.Group == value.Type && t.Id == value.Item);
				restart |= setting.NeedsRestart && setting.Value != value.Value;
				setting.Value = value.Value;
			}
			return restart;
		}

		internal static TuningConfigData ToConfigData(TuningSetting t)
		{
			// Current and active values both come from the setting's one Value, and every setting
			// is marked editable. Its range becomes a single TuningValueRange from Lowest to
			// Highest in steps of Step.
			return new TuningConfigData()
			{
				ApplicationId = t.Id,
				Title = t.Title,
				Unit = t.Unit,
				Type = (TuningConfigDataType)t.Group,
				CurrentValue = t.Value,
				ActiveValue = t.Value,
				DefaultValue = t.Default,
				IsEditable = true,
				ValueRanges = { new TuningValueRange() { BaseValue = t.Lowest, MaximumValue = t.Highest, Increment = t.Step, Precision = t.Precision } }
			};
		}
	}

	internal class OverclockBoost : EngineObject, IOverclockBoost
	{
		public OverclockBoost(Mainboard board) : base(board)
		{
		}

		/// <summary>
		/// A negative boost level stands for no boost support, so -1 makes IsSupported false while
		/// GetLevel still returns -1.
		/// </summary>
		public bool IsSupported() => Board.QuickBoostLevel >= 0;

		public int GetLevel() => Board.QuickBoostLevel;

		public void SetLevel(int level) => Board.QuickBoostLevel = level;
	}

	internal class MemoryTiming : EngineObject, IMemoryTiming
	{
		public MemoryTiming(Mainboard board) : base(board)
		{
		}

		public bool IsSupported() => Board.Timings.Count > 0;

		public List<MemoryTimingConfigData> GetTimings()
		{
			return Board.Timings.Select(t => new MemoryTimingConfigData()
			{
				Register = t.Id,
				Title = t.Title,
				CurrentValue = t.Value,
				MinimumValue = t.Lowest,
				MaximumValue = t.Highest,
				IsEditable = true
			}).ToList();
		}

		public void SetTimings(List<TuningValue> values)
		{
			// Timings are matched by Id alone, without the group that tuning settings also need.
			values.ForEach(v => Board.Timings.Find(t => t.Id == v.Item).Value = v.Value);
		}
	}

	/// <summary>
	/// The power protection groups (PowerProtectionTypes in order): the settings of type
	/// IATCurrent, NBPower and SOCPower.
	/// </summary>
	internal class PowerProtection : EngineObject, IPowerProtection
	{
		internal static readonly TuningConfigDataType[] Groups = { TuningConfigDataType.IATCurrent, TuningConfigDataType.NBPower, TuningConfigDataType.SOCPower };

		public PowerProtection(Mainboard board) : base(board)
		{
		}

		public bool IsSupported() => Board.Tunings.Any(t => Groups.Contains((TuningConfigDataType)t.Group));

		public List<TuningConfigData> GetSettings(int protectionType)
		{
			// protectionType indexes Groups: 0 is IATCurrent, 1 is NBPower and 2 is SOCPower.
			return Board.Tunings.Where(t => t.Group == (int)Groups[protectionType]).Select(OverclockTweak.ToConfigData).ToList();
		}

		public void SetSettings(int protectionType, List<TuningValue> values)
		{
			values.ForEach(v => Board.Tunings.Find(t => t.Group == (int)Groups[protectionType] && t.Id == v.Item).Value = v.Value);
		}
	}

	internal class PlatformInformation : EngineObject, IPlatformInformation
	{
		public PlatformInformation(Mainboard board) : base(board)
		{
		}

		public ProcessorInfo GetProcessorInfo()
		{
			string[] p = Board.Processor;
			// Board.Processor holds the fields at fixed positions, with the name first. Positions
			// 5 and 6 are parsed as core and thread counts, so int.Parse throws unless they hold
			// integer text.
			return new ProcessorInfo() { Name = p[0], CodeName = p[1], Socket = p[2], Technology = p[3], Specification = p[4], CoreCount = int.Parse(p[5]), ThreadCount = int.Parse(p[6]) };
		}

		public MemorySummary GetMemorySummary() => new MemorySummary() { Speed = Board.MemorySpeed };

		public List<MemoryInfo> GetMemoryModules()
		{
			// Each module is a string array whose seven positions map in order to serial number,
			// type, capacity, maximum frequency, manufacturer, date and part number.
			return Board.MemoryModules.Select(m => new MemoryInfo()
			{
				SerialNumber = m[0],
				Type = m[1],
				Capacity = m[2],
				MaxFrequency = m[3],
				Manufacture = m[4],
				Date = m[5],
				PartNumber = m[6]
			}).ToList();
		}
	}
}
