/*
 * Converts Celsius to Fahrenheit and names both units' symbols.
 */
namespace Norrano.Globalization.Temperature
{
    public static class TemperatureUnitConverter
    {
        public const string CelsiusUnit = "°C";
        public const string FahrenheitUnit = "°F";

        public static double CelsiusToFahrenheit(double celsius)
        {
            // Example: 40 °C gives 40 × 9 / 5 + 32 = 104 °F.
            return (celsius * 9.0 / 5.0) + 32.0;
        }
    }
}
