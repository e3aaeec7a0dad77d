using System.Threading;

namespace GCC_Main_COMM_Fun
{
	/// <summary>
	/// Runs callbacks on the UI thread of the host; the host and the plug-ins it loads share this one
	/// class, so the context the first caller captures serves them all.
	/// </summary>
	public static class Adapter
	{
		public static SynchronizationContext Dispacher { get; private set; }

		public static void Initialize()
		{
			// Only the first call captures the context, so call this from the UI thread; later
			// calls keep the first value.
			if (Dispacher == null)
			{
				Dispacher = SynchronizationContext.Current;
			}
		}

		public static void Invoke(SendOrPostCallback d, object state)
		{
			// Send blocks until the callback finishes on the captured context; Post below returns
			// at once.
			Dispacher.Send(d, state);
		}

		public static void BeginInvoke(SendOrPostCallback d, object state)
		{
			Dispacher.Post(d, state);
		}
	}
}
