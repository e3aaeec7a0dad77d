using System;
using System.ServiceProcess;


namespace EasyTuneEngineService
{
	static class Program
	{
		/// <summary>
		/// Runs as the Windows service; with /console (or -console) the same work runs in the
		/// foreground until Enter is pressed.
		/// </summary>
		static void Main(string[] args)
		{
			var service = new EngineService();
			if (Array.Exists(args, a => a.Equals("/console", StringComparison.OrdinalIgnoreCase) || a.Equals("-console", StringComparison.OrdinalIgnoreCase)))
			{
				service.RunInForeground(args);
			}
			else
			{
				ServiceBase.Run(service);
			}
		}
	}
}
