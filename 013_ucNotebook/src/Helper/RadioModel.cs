using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Devices.Radios;

namespace ucNotebook.Helper
{
    /// <summary>
    /// The Wi-Fi and Bluetooth radios of the notebook (Windows.Devices.Radios). The constructor
    /// reports how many radios there are and whether each is on; later changes, by this page or
    /// by Windows, come through wifiEvent and btEvent.
    /// </summary>
    public class RadioModel
    {
        public event ComHeader.wifiChange wifiEvent;
        public event ComHeader.btChange btEvent;

        private readonly Radio wifi;
        private readonly Radio bluetooth;

        public RadioModel(Action<int, bool, bool> updateUi)
        {
            IReadOnlyList<Radio> radios = new List<Radio>();
            try
            {
                if (Radio.RequestAccessAsync().GetAwaiter().GetResult() == RadioAccessStatus.Allowed)
                {
                    radios = Radio.GetRadiosAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception ex)
            {
                Loggin.Save_to_Log("[NB]Radio", ex.Message);
            }
            wifi = radios.FirstOrDefault(r => r.Kind == RadioKind.WiFi);
            bluetooth = radios.FirstOrDefault(r => r.Kind == RadioKind.Bluetooth);
            if (wifi != null)
            {
                wifi.StateChanged += (sender, args) => wifiEvent?.Invoke(sender.State == RadioState.On);
            }
            if (bluetooth != null)
            {
                bluetooth.StateChanged += (sender, args) => btEvent?.Invoke(sender.State == RadioState.On);
            }
            updateUi(radios.Count, wifi?.State == RadioState.On, bluetooth?.State == RadioState.On);
        }

        /// <summary>1 turns the radio on, 0 off.</summary>
        public void SetWiFiRadioState(int state)
        {
            wifi?.SetStateAsync(state == 1 ? RadioState.On : RadioState.Off).Wait();
        }

        public void SetBluetoothRadioState(int state)
        {
            bluetooth?.SetStateAsync(state == 1 ? RadioState.On : RadioState.Off).Wait();
        }
    }
}
