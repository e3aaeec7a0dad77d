// Stand-in for Windows Runtime device enumeration (Windows.Devices.Enumeration): a watcher on the lamp
// array selector reports each lamp array present (see LampArray.cs) when it starts.
using Windows.Devices.Lights;
using Windows.Foundation;

namespace Windows.Devices.Enumeration
{
    public sealed class DeviceInformation
    {
        internal DeviceInformation(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }

        public static DeviceWatcher CreateWatcher(string aqsFilter)
        {
            return new DeviceWatcher(aqsFilter);
        }
    }

    public sealed class DeviceInformationUpdate
    {
        public string Id { get; internal set; }
    }

    public sealed class DeviceWatcher
    {
        private readonly string selector;

        internal DeviceWatcher(string aqsFilter)
        {
            selector = aqsFilter;
        }

        public event TypedEventHandler<DeviceWatcher, DeviceInformation> Added;
        public event TypedEventHandler<DeviceWatcher, DeviceInformationUpdate> Removed;
        public event TypedEventHandler<DeviceWatcher, DeviceInformationUpdate> Updated;

        /// <summary>
        /// Added fires synchronously inside Start, and only for the lamp array selector. The
        /// Windows Runtime watcher raises it asynchronously for any selector.
        /// </summary>
        public void Start()
        {
            if (selector != LampArray.GetDeviceSelector())
                return;
            foreach (LampArray lamp in LampArray.Present())
                Added?.Invoke(this, new DeviceInformation(lamp.DeviceId, lamp.Name));
        }
    }
}
