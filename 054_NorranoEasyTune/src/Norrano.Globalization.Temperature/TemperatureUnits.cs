namespace Norrano.Globalization.Temperature
{
    /// <summary>
    /// A temperature scale. Celcius is another spelling of Celsius.
    /// </summary>
    public enum TemperatureUnits
    {
        Unknown,
        Celsius,
        Fahrenheit,
        Celcius = Celsius
    }
}
