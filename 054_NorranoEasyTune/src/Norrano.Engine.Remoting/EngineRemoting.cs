namespace Norrano.Engine.Remoting
{
    using System;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;

    /// <summary>
    /// Where the engine service (EasyTuneEngineService) publishes its objects: an IPC channel on the
    /// port <see cref="PortName"/>, each object under its own URI. The client side here reaches
    /// them as ipc://EasyTuneEngineService/&lt;uri&gt;.
    /// </summary>
    public static class EngineRemoting
    {
        /// <summary>
        /// The IPC port (named pipe) of the engine service.
        /// </summary>
        public const string PortName = "EasyTuneEngineService";

        /// <summary>
        /// The URI of the <see cref="ISystemIdentity"/> object.
        /// </summary>
        public const string SystemIdentityUri = "SystemIdentity";

        /// <summary>
        /// The URIs of <see cref="IFanControl"/>, <see cref="IAutoFanStop"/>,
        /// <see cref="IHardwareMonitor"/> and <see cref="ISystemInformation"/>.
        /// </summary>
        public const string FanControlUri = "FanControl";
        public const string AutoFanStopUri = "AutoFanStop";
        public const string HardwareMonitorUri = "HardwareMonitor";
        public const string SystemInformationUri = "SystemInformation";

        private const string TXT_CLIENT_CHANNEL_NAME = "EasyTuneEngine client";

        private static readonly object s_lock = new object();

        /// <summary>
        /// A proxy of the engine object published under <paramref name="objectUri"/>. Nothing is
        /// sent yet; a call on it throws RemotingException while the service is not running.
        /// </summary>
        public static T GetObject<T>(string objectUri) where T : class
        {
            lock (s_lock)
            {
                if (ChannelServices.GetChannel(TXT_CLIENT_CHANNEL_NAME) == null)
                {
                    ChannelServices.RegisterChannel(new IpcClientChannel(TXT_CLIENT_CHANNEL_NAME, new BinaryClientFormatterSinkProvider()), false);
                }
            }
            return (T)Activator.GetObject(typeof(T), string.Format("ipc://{0}/{1}", PortName, objectUri));
        }
    }
}
