using System;
using System.Diagnostics;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.ServiceProcess;
using System.Threading.Tasks;
using EasyTuneEngineService.Engine;
using EasyTuneEngineService.Preferences;
using EasyTuneEngineService.Security;
using Norrano.Engine.Remoting;


namespace EasyTuneEngineService
{
	/// <summary>
	/// The Windows service EasyTuneEngineService: it opens the engine's IPC channel (Administrators
	/// only, requests read through <see cref="SecureSerializationBinder"/>) and publishes the engine
	/// objects on it.
	/// </summary>
	public class EngineService : ServiceBase
	{
		public const string TXT_SERVICE_NAME = "EasyTuneEngineService";

		/// <summary>
		/// How long the engine waits after the service has started when DelayOnStart is set.
		/// </summary>
		private static readonly TimeSpan DelayOnStart = TimeSpan.FromSeconds(30);

		private IChannel m_channel;
		private EngineObjects m_engine;

		public EngineService()
		{
			ServiceName = TXT_SERVICE_NAME;
			CanStop = true;
		}

		/// <summary>
		/// Registers the engine's IPC server channel on <see cref="EngineRemoting.PortName"/>.
		/// </summary>
		public static IChannel OpenChannel(EventLog eventLog)
		{
			var properties = SecureIpcChannelHelper.CreateSecureChannelProperties(EngineRemoting.PortName);
			var channel = new IpcServerChannel(properties, new SecureServerFormatterSinkProvider(new SecureSerializationBinder(eventLog)));
			ChannelServices.RegisterChannel(channel, false);
			return channel;
		}

		protected override void OnStart(string[] args)
		{
			if (new ServicePreferences().IsEnableDelayOnStart())
			{
				Task.Delay(DelayOnStart).ContinueWith(t => StartEngine());
			}
			else
			{
				StartEngine();
			}
		}

		protected override void OnStop()
		{
			m_engine?.Withdraw();
			if (m_channel != null)
			{
				ChannelServices.UnregisterChannel(m_channel);
			}
		}

		private void StartEngine()
		{
			m_channel = OpenChannel(EventLog);
			m_engine = new EngineObjects(MainboardHardware.Mainboard.Load());
			m_engine.Publish();
		}

		internal void RunInForeground(string[] args)
		{
			OnStart(args);
			Console.WriteLine("{0} is running on ipc://{1}; press Enter to stop.", ServiceName, EngineRemoting.PortName);
			Console.ReadLine();
			OnStop();
		}
	}
}
