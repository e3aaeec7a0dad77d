using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using MainboardHardware;
using Norrano.Engine.Remoting;


namespace EasyTuneEngineService.Engine
{
	/// <summary>
	/// The engine objects of one board, each published on the service's channel under the URI its
	/// contract names (Norrano.*.Remoting).
	/// </summary>
	internal class EngineObjects
	{
		private readonly List<MarshalByRefObject> m_published = new List<MarshalByRefObject>();
		private readonly Mainboard m_board;

		public EngineObjects(Mainboard board)
		{
			m_board = board;
		}

		public void Publish()
		{
			Publish(new SystemIdentity(m_board), EngineRemoting.SystemIdentityUri, typeof(ISystemIdentity));
		}

		private void Publish(MarshalByRefObject engineObject, string uri, Type contract)
		{
			RemotingServices.Marshal(engineObject, uri, contract);
			m_published.Add(engineObject);
		}

		public void Withdraw()
		{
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
