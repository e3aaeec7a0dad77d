using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;


namespace EasyTuneEngineService.Security
{
	/// <summary>
	/// The formatter sink of the service's IPC channel: it reads each request with a binary
	/// formatter that binds types through the given binder (a <see cref="SecureSerializationBinder"/>),
	/// so a refused type never reaches the engine objects; each refusal goes to the audit log
	/// (<see cref="SecurityEventLogger"/>) when one is given.
	/// </summary>
	public class SecureServerFormatterSinkProvider : IServerChannelSinkProvider
	{
		private readonly SerializationBinder _binder;
		private readonly SecurityEventLogger _logger;

		public SecureServerFormatterSinkProvider(SerializationBinder binder, SecurityEventLogger logger)
		{
			_binder = binder;
			_logger = logger;
		}

		public IServerChannelSinkProvider Next { get; set; }

		public IServerChannelSink CreateSink(IChannelReceiver channel)
		{
			return new SecureServerFormatterSink(_binder, _logger, channel, Next.CreateSink(channel));
		}

		public void GetChannelData(IChannelDataStore channelData)
		{
		}
	}

	internal class SecureServerFormatterSink : IServerChannelSink
	{
		private readonly SerializationBinder _binder;
		private readonly SecurityEventLogger _logger;
		private readonly IChannelReceiver _channel;

		public SecureServerFormatterSink(SerializationBinder binder, SecurityEventLogger logger, IChannelReceiver channel, IServerChannelSink next)
		{
			_binder = binder;
			_logger = logger;
			_channel = channel;
			NextChannelSink = next;
		}

		public IServerChannelSink NextChannelSink { get; }

		public IDictionary Properties => null;

		public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg, ITransportHeaders requestHeaders,
			Stream requestStream, out IMessage responseMsg, out ITransportHeaders responseHeaders, out Stream responseStream)
		{
			var formatter = new BinaryFormatter(new RemotingSurrogateSelector(), new StreamingContext(StreamingContextStates.Other))
			{
				Binder = _binder,
				FilterLevel = TypeFilterLevel.Low,
			};
			ServerProcessing processing = ServerProcessing.Complete;

			try
			{
				string url = (string)requestHeaders[CommonTransportKeys.RequestUri];
				if (_channel.Parse(url, out string objectUri) == null)
				{
					objectUri = url;
				}
				// The header handler's result is the URI of the called object.
				requestMsg = (IMessage)formatter.Deserialize(requestStream, headers => objectUri);

				sinkStack.Push(this, null);
				processing = NextChannelSink.ProcessMessage(sinkStack, requestMsg, requestHeaders, null, out responseMsg, out responseHeaders, out responseStream);
				sinkStack.Pop(this);
			}
			catch (Exception ex)
			{
				// A refused type (SerializationException) goes back to the caller as the call's exception.
				if (ex is SerializationException)
				{
					// The binder's message names the refused type.
					_logger?.LogDeserializationBlocked(ex.Message, "refused by the channel's serialization binder");
				}
				responseMsg = new ReturnMessage(ex, requestMsg as IMethodCallMessage);
			}

			if (processing == ServerProcessing.Complete)
			{
				responseHeaders = new TransportHeaders();
				responseStream = new MemoryStream();
				formatter.Serialize(responseStream, responseMsg);
				responseStream.Position = 0;
			}
			else
			{
				responseHeaders = null;
				responseStream = null;
			}
			return processing;
		}

		public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers, Stream stream)
		{
			throw new NotSupportedException();
		}

		public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers)
		{
			return null;
		}
	}
}
