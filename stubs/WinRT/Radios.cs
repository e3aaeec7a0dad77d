// Stand-in for the Windows Runtime radios (Windows.Devices.Radios): the notebook's Wi-Fi and
// Bluetooth radios, both on at start. A state set reads back and raises StateChanged.
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Devices.Radios
{
    public enum RadioKind
    {
        Other,
        WiFi,
        MobileBroadband,
        Bluetooth,
        FM
    }

    public enum RadioState
    {
        Unknown,
        On,
        Off,
        Disabled
    }

    public enum RadioAccessStatus
    {
        Unspecified,
        Allowed,
        DeniedByUser,
        DeniedBySystem
    }

    public sealed class Radio
    {
        private static readonly List<Radio> radios = new List<Radio>
        {
            new Radio(RadioKind.WiFi, "Wi-Fi"),
            new Radio(RadioKind.Bluetooth, "Bluetooth")
        };

        private Radio(RadioKind kind, string name)
        {
            Kind = kind;
            Name = name;
        }

        public RadioKind Kind { get; }
        public string Name { get; }
        public RadioState State { get; private set; } = RadioState.On;

        public event TypedEventHandler<Radio, object> StateChanged;

        /// <summary>
        /// Always Allowed here; Windows can report a denial.
        /// </summary>
        public static Task<RadioAccessStatus> RequestAccessAsync()
        {
            return Task.FromResult(RadioAccessStatus.Allowed);
        }

        public static Task<IReadOnlyList<Radio>> GetRadiosAsync()
        {
            return Task.FromResult<IReadOnlyList<Radio>>(radios.AsReadOnly());
        }

        /// <summary>
        /// The state changes and StateChanged fires on the caller's thread before the finished task
        /// returns, always Allowed. On Windows the change completes asynchronously and can be
        /// denied.
        /// </summary>
        public Task<RadioAccessStatus> SetStateAsync(RadioState value)
        {
            if (State != value)
            {
                State = value;
                StateChanged?.Invoke(this, null);
            }
            return Task.FromResult(RadioAccessStatus.Allowed);
        }
    }
}
