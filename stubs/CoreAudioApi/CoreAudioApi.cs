// Stand-in for CoreAudioApi, the managed wrapper of the Windows Core Audio endpoint API (the
// default output device and its master volume and mute). One render and one capture endpoint live
// in memory: what is set reads back, and a change raises the volume notification as Windows would.
using System;

namespace CoreAudioApi
{
    public enum EDataFlow
    {
        eRender,
        eCapture,
        eAll
    }

    public enum ERole
    {
        eConsole,
        eMultimedia,
        eCommunications
    }

    public class AudioVolumeNotificationData
    {
        public AudioVolumeNotificationData(float masterVolume, bool muted)
        {
            MasterVolume = masterVolume;
            Muted = muted;
        }

        public float MasterVolume { get; }
        public bool Muted { get; }
    }

    public delegate void AudioEndpointVolumeNotificationDelegate(AudioVolumeNotificationData data);

    public delegate void MMDeviceNotificationDelegate();

    public class AudioEndpointVolume
    {
        private float level = 0.5f;
        private bool mute;

        public event AudioEndpointVolumeNotificationDelegate OnVolumeNotification;

        /// <summary>Volume from 0 to 1; values outside are clipped as the endpoint does.</summary>
        public float MasterVolumeLevelScalar
        {
            get { return level; }
            set
            {
                level = Math.Max(0f, Math.Min(1f, value));
                Notify();
            }
        }

        public bool Mute
        {
            get { return mute; }
            set
            {
                mute = value;
                Notify();
            }
        }

        private void Notify()
        {
            OnVolumeNotification?.Invoke(new AudioVolumeNotificationData(level, mute));
        }
    }

    public class MMDevice
    {
        public AudioEndpointVolume AudioEndpointVolume { get; } = new AudioEndpointVolume();
    }

    /// <summary>What Windows tells a registered client about endpoint changes.</summary>
    public interface IMMNotificationClient
    {
        void OnDefaultDeviceChanged(EDataFlow flow, ERole role, string defaultDeviceId);
    }

    public class MMDeviceEnumerator
    {
        private static readonly MMDevice render = new MMDevice();
        private static readonly MMDevice capture = new MMDevice();
        private IMMNotificationClient client;

        /// <summary>Raised when the default endpoint changes.</summary>
        public event MMDeviceNotificationDelegate OnMMDeviceNotification;

        public MMDevice GetDefaultAudioEndpoint(EDataFlow dataFlow, ERole role)
        {
            return dataFlow == EDataFlow.eCapture ? capture : render;
        }

        public void RegisterEndpointNotificationCallback(IMMNotificationClient client)
        {
            this.client = client;
        }

        internal void RaiseDeviceNotification()
        {
            OnMMDeviceNotification?.Invoke();
        }
    }

    /// <summary>Passes a default-device change on to the enumerator's OnMMDeviceNotification.</summary>
    public class MMNotificationClient : IMMNotificationClient
    {
        private readonly MMDeviceEnumerator enumerator;

        public MMNotificationClient(MMDeviceEnumerator enumerator)
        {
            this.enumerator = enumerator;
        }

        public void OnDefaultDeviceChanged(EDataFlow flow, ERole role, string defaultDeviceId)
        {
            if (flow == EDataFlow.eRender && role == ERole.eConsole)
            {
                enumerator.RaiseDeviceNotification();
            }
        }
    }
}
