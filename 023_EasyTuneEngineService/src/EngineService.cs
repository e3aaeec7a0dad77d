using System;
using System.Runtime.Remoting.Channels;
using System.ServiceProcess;
using System.Threading.Tasks;
using EasyTuneEngineService.Engine;
using EasyTuneEngineService.Preferences;
using Norrano.Engine.Remoting;


namespace EasyTuneEngineService
{
	/// <summary>
	/// The Windows service EasyTuneEngineService: it opens the engine's IPC channel (Administrators
	/// only, requests read through Security.SecureSerializationBinder) and publishes the engine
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
			m_channel = EngineObjects.OpenChannel(EventLog);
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
