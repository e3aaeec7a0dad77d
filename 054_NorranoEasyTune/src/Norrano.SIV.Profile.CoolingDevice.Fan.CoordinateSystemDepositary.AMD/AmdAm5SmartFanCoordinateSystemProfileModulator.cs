namespace Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary.AMD
{
    /// <summary>
    /// The preset curves for AMD AM5 processors, which run hotter: the processor fan's curves
    /// stand 10 °C higher.
    /// </summary>
    public class AmdAm5SmartFanCoordinateSystemProfileModulator : SmartFanCoordinateSystemProfileModulatorEx
    {
        protected override int ProcessorTemperatureShift
        {
            get { return 10; }
        }
    }
}
