/*
 * Publishes one board's engine objects to remote callers over a .NET Remoting IPC channel.
 * OpenChannel registers the server channel with a formatter sink that reads requests through the
 * serialization binder. Publish then wraps the one shared Mainboard in each engine object and
 * marshals it under its contract's URI, and Withdraw disconnects them. Each engine object is a
 * thin adapter over the same Mainboard instance, so a change made through one, such as a fan's
 * temperature input, is seen through the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using EasyTuneEngineService.Security;
using MainboardHardware;
using Norrano.EasyTune.Remoting;
using Norrano.Engine.Remoting;


namespace EasyTuneEngineService.Engine
{
	/// <summary>
	/// The engine objects of one board, each published on the service's channel under the URI its
	/// contract names (Norrano.*.Remoting).
	/// </summary>
	internal class EngineObjects
	{
		/// <summary>
		/// Every object Publish has marshalled, in publishing order, kept so that Withdraw can
		/// disconnect each one.
		/// </summary>
		private readonly List<MarshalByRefObject> m_published = new List<MarshalByRefObject>();
		private readonly Mainboard m_board;

		public EngineObjects(Mainboard board)
		{
			m_board = board;
		}

		/// <summary>
		/// Registers the engine's IPC server channel on <see cref="EngineRemoting.PortName"/>:
		/// Administrators only, requests read through <see cref="SecureSerializationBinder"/>, refusals
		/// written to the service's event log by <see cref="SecurityEventLogger"/>.
		/// </summary>
		public static IChannel OpenChannel(EventLog eventLog)
		{
			var properties = SecureIpcChannelHelper.CreateSecureChannelProperties(EngineRemoting.PortName);
			// Without an event log there is no logger; the formatter sink then skips logging
			// refused types.
			var logger = eventLog == null ? null : new SecurityEventLogger(eventLog, EngineService.TXT_SERVICE_NAME);
			var channel = new IpcServerChannel(properties, new SecureServerFormatterSinkProvider(new SecureSerializationBinder(eventLog), logger));
			ChannelServices.RegisterChannel(channel, false);
			return channel;
		}

		public void Publish()
		{
			// Every object gets the same Mainboard, and Marshal publishes it under a well-known
			// URI typed as its contract interface.
			Publish(new SystemIdentity(m_board), EngineRemoting.SystemIdentityUri, typeof(ISystemIdentity));
			Publish(new SystemInformation(m_board), EngineRemoting.SystemInformationUri, typeof(ISystemInformation));
			Publish(new FanControl(m_board), EngineRemoting.FanControlUri, typeof(IFanControl));
			Publish(new AutoFanStop(m_board), EngineRemoting.AutoFanStopUri, typeof(IAutoFanStop));
			Publish(new HardwareMonitor(m_board), EngineRemoting.HardwareMonitorUri, typeof(IHardwareMonitor));
			Publish(new OverclockTweak(m_board), OverclockRemoting.OverclockTweakUri, typeof(IOverclockTweak));
			Publish(new OverclockBoost(m_board), OverclockRemoting.OverclockBoostUri, typeof(IOverclockBoost));
			Publish(new MemoryTiming(m_board), OverclockRemoting.MemoryTimingUri, typeof(IMemoryTiming));
			Publish(new PowerProtection(m_board), OverclockRemoting.PowerProtectionUri, typeof(IPowerProtection));
			Publish(new PlatformInformation(m_board), OverclockRemoting.PlatformInformationUri, typeof(IPlatformInformation));
		}

		private void Publish(MarshalByRefObject engineObject, string uri, Type contract)
		{
			RemotingServices.Marshal(engineObject, uri, contract);
			m_published.Add(engineObject);
		}

		public void Withdraw()
		{
			// Disconnect ends remote access to each object, and clearing the list afterwards makes
			// a second Withdraw do nothing.
			m_published.ForEach(o => RemotingServices.Disconnect(o));
			m_published.Clear();
		}
	}

	/// <summary>
	/// Base of the engine objects: they live as long as the service publishes them.
	/// </summary>
	internal abstract class EngineObject : MarshalByRefObject
	{
		protected EngineObject(Mainboard board)
		{
			Board = board;
		}

		protected Mainboard Board { get; }

		/// <summary>
		/// A null lease means the remoting runtime never expires a published object, so it stays
		/// reachable until Withdraw disconnects it.
		/// </summary>
		public override object InitializeLifetimeService() => null;
	}

	internal class SystemIdentity : EngineObject, ISystemIdentity
	{
		public SystemIdentity(Mainboard board) : base(board)
		{
		}

		public ulong GetMotherboardGroupNumber() => Board.GroupNumber;

		public void GetProcessorIdentity(out string vendorIdentifier, out uint signature)
		{
			vendorIdentifier = Board.ProcessorVendor;
			signature = Board.ProcessorSignature;
		}
	}
}

namespace EasyTuneEngineService.Engine
{
	internal class SystemInformation : EngineObject, ISystemInformation
	{
		public SystemInformation(Mainboard board) : base(board)
		{
		}

		public void GetMotherboardInfo(out string model, out string biosVersion)
		{
			model = Board.Model;
			biosVersion = Board.BiosVersion;
		}
	}

	/// <summary>
	/// The fan controls of the board's Super I/O chips.
	/// </summary>
	internal class FanControl : EngineObject, IFanControl
	{
		public FanControl(Mainboard board) : base(board)
		{
		}

		public int GetFanControlCount() => Board.Fans.Count;

		public FanCurve GetCurve(int fanIndex)
		{
			var fan = Board.Fans[fanIndex];
			// Pwms carries the fan's Duties, and SetCurve writes the same four fields back in the
			// other direction.
			return new FanCurve() { Mode = fan.CurveMode, DeltaTemperature = fan.DeltaTemperature, Temperatures = fan.Temperatures, Pwms = fan.Duties };
		}

		public void SetCurve(int fanIndex, FanCurve curve)
		{
			var fan = Board.Fans[fanIndex];
			fan.CurveMode = curve.Mode;
			fan.DeltaTemperature = curve.DeltaTemperature;
			fan.Temperatures = curve.Temperatures;
			fan.Duties = curve.Pwms;
		}

		/// <summary>
		/// A temperature input is a position in Board.Temperatures, the same index
		/// GetTemperatureTitle and GetTemperatures use.
		/// </summary>
		public int GetTemperatureInput(int fanIndex) => Board.Fans[fanIndex].TemperatureInput;

		public void SetTemperatureInput(int fanIndex, int temperatureInput) => Board.Fans[fanIndex].TemperatureInput = temperatureInput;

		public string GetFanTitle(int fanIndex) => Board.Fans[fanIndex].Title;

		public string GetTemperatureTitle(int temperatureInput) => Board.Temperatures[temperatureInput].Title;

		/// <summary>
		/// Speeds come back in Board.Fans order, so element i belongs to fan index i.
		/// </summary>
		public float[] GetFanSpeeds() => Board.Fans.Select(f => f.Speed).ToArray();

		public float[] GetTemperatures() => Board.Temperatures.Select(t => t.Value).ToArray();

		public int GetSuperIoChip(int fanIndex) => Board.Fans[fanIndex].Chip;

		/// <summary>
		/// True when at least one fan control is on chip number 2, as GetSuperIoChip reports it;
		/// false with no fans.
		/// </summary>
		public bool IsExternalTemperatureInputSupported() => Board.Fans.Any(f => f.Chip == 2);
	}

	/// <summary>
	/// Auto stop of the fan controls, indexed by fan control.
	/// </summary>
	internal class AutoFanStop : EngineObject, IAutoFanStop
	{
		public AutoFanStop(Mainboard board) : base(board)
		{
		}

		public bool IsSupported() => Board.Fans.Count > 0;

		public AutoFanStopSetting[] Read()
		{
			// Index is the fan's position in Board.Fans, the key Write uses to find it again.
			return Board.Fans.Select(f => new AutoFanStopSetting()
			{
				Index = Board.Fans.IndexOf(f),
				Title = f.Title,
				IsEnabled = f.AutoStopEnabled,
				TemperatureInput = f.TemperatureInput,
				MinimumValue = f.AutoStopTemperature,
				DebounceValue = f.AutoStopDebounce
			}).ToArray();
		}

		public bool Write(AutoFanStopSetting[] settings)
		{
			// Every index is checked before any fan is touched, so one bad entry, such as Index 4
			// with four fans, makes Write return false with no fan changed.
			if (settings.Any(s => s.Index < 0 || s.Index >= Board.Fans.Count))
			{
				return false;
			}
			// Settings apply in array order, so when two entries share an index the later one
			// wins.
			foreach (var setting in settings)
			{
				var fan = Board.Fans[setting.Index];
				fan.AutoStopEnabled = setting.IsEnabled;
				fan.TemperatureInput = setting.TemperatureInput;
				fan.AutoStopTemperature = setting.MinimumValue;
				fan.AutoStopDebounce = setting.DebounceValue;
			}
			return true;
		}
	}

	/// <summary>
	/// The board's readings.
	/// </summary>
	internal class HardwareMonitor : EngineObject, IHardwareMonitor
	{
		public HardwareMonitor(Mainboard board) : base(board)
		{
		}

		public MonitoredSensor[] GetMonitoredData()
		{
			// The sensor id is narrowed to ushort, keeping its low 16 bits: id 70000 becomes 4464.
			// The sensor kind travels as its int value.
			return Board.ReadAll().Select(s => new MonitoredSensor() { DeviceUUID = (ushort)s.Id, Title = s.Title, Type = (int)s.Kind, Value = s.Value }).ToArray();
		}

		public float[] GetGraphicsCardTemperatures() => Board.GraphicsCardTemperatures.ToArray();
	}
}
