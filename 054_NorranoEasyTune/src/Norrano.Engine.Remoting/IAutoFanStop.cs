namespace Norrano.Engine.Remoting
{
    using System;

    /// <summary>
    /// The engine object that stops fans below a temperature (0 dB). The service publishes it
    /// under <see cref="EngineRemoting.AutoFanStopUri"/>.
    /// </summary>
    public interface IAutoFanStop
    {
        bool IsSupported();

        /// <summary>
        /// The setting of each fan control (Index its fan index, Title its
        /// <see cref="IFanControl.GetFanTitle"/>); none without fan control.
        /// </summary>
        AutoFanStopSetting[] Read();

        /// <summary>
        /// Writes the settings (matched by Index); false when the board refuses them.
        /// </summary>
        bool Write(AutoFanStopSetting[] settings);
    }

    /// <summary>
    /// The auto-stop setting of one fan control: the fan stops while its temperature input reads
    /// below MinimumValue (°C), and starts again DebounceValue degrees above it.
    /// </summary>
    [Serializable]
    public class AutoFanStopSetting
    {
        public int Index { get; set; }

        public string Title { get; set; }

        public bool IsEnabled { get; set; }

        public int TemperatureInput { get; set; }

        public int MinimumValue { get; set; }

        public int DebounceValue { get; set; }
    }
}
