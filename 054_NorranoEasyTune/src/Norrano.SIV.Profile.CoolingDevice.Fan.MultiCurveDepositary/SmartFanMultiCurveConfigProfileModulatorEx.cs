namespace Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary
{
    using Norrano.EnvironmentControl.Common;
    using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;

    /// <summary>
    /// The preset curves of the T5_2 (multi-curve) fan control: the same table.
    /// </summary>
    public class SmartFanMultiCurveConfigProfileModulatorEx : SmartFanCoordinateSystemProfileModulatorEx
    {
    }

    /// <summary>
    /// The temperature inputs a fan can follow: the board's sensors by index, the external input
    /// 8 (the graphics card's temperature) and 32 (the processor).
    /// </summary>
    public static class SmartFanMultiCurveConfigConverter
    {
        public const int VAL_EXTERNAL_TEMPERATURE_INPUT = 8;
        public const int VAL_PROCESSOR_TEMPERATURE_INPUT = 32;

        public static ProductDeviceTypes ToProductDeviceType(int temperatureInputSelection)
        {
            switch (temperatureInputSelection)
            {
                case VAL_EXTERNAL_TEMPERATURE_INPUT:
                    return ProductDeviceTypes.Graphics;
                case VAL_PROCESSOR_TEMPERATURE_INPUT:
                    return ProductDeviceTypes.None;
                default:
                    return temperatureInputSelection >= 0 ? ProductDeviceTypes.Motherboard : ProductDeviceTypes.None;
            }
        }

        /// <summary>
        /// The input of a device's sensor: the graphics card's is the external input, a board
        /// sensor's its index, anything else the processor's input.
        /// </summary>
        public static int ToTemperatureInputSelection(ProductDeviceTypes deviceType, int deviceSensorIndex)
        {
            switch (deviceType)
            {
                case ProductDeviceTypes.Graphics:
                    return VAL_EXTERNAL_TEMPERATURE_INPUT + deviceSensorIndex;
                case ProductDeviceTypes.Motherboard:
                    return deviceSensorIndex;
                default:
                    return VAL_PROCESSOR_TEMPERATURE_INPUT;
            }
        }
    }
}
