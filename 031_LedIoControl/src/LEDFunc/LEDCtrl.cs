namespace LedIoControl.LEDFunc
{
    /// <summary>Modes of the audio LED, in the order of the board's LED modes.</summary>
    public enum AudioLedMode
    {
        LedOff, LedOn, LedBreath, LedFlash, LedDoubleFlash, LedColorCycle, LedTempo, LedRanDom
    }

    /// <summary>
    /// The audio LED on the chipset's GPIO. It is only switched on or off; the zone's controller
    /// (MncLedCtrl zone 1) gives it its effect.
    /// </summary>
    public class LEDCtrl
    {
        public AudioLedMode AudioLed { get; private set; } = AudioLedMode.LedOff;

        public void SetAudioLed(AudioLedMode mode)
        {
            AudioLed = mode;
        }
    }
}
