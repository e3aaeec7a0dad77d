namespace Norrano.Engine.Remoting
{
    using System;

    /// <summary>
    /// The engine object that drives the board's fan controls (the fan headers of its Super I/O
    /// chips). The service publishes it under <see cref="EngineRemoting.FanControlUri"/>; the fan
    /// page reaches it through Norrano.Engine.EnvironmentControl.CoolingDevice.Fan.
    /// A fan follows a temperature input: a board input 0..n-1 (n is bits 20-23 of the board's
    /// group number), 8 the external input (the graphics card's) or 32 the processor's. A fan
    /// whose name holds "CPU" gets the processor fan's preset curves.
    /// </summary>
    public interface IFanControl
    {
        /// <summary>
        /// How many fan controls the board has; 0 when it has no fan control.
        /// </summary>
        int GetFanControlCount();

        /// <summary>
        /// The curve that fan control <paramref name="fanIndex"/> runs now.
        /// </summary>
        FanCurve GetCurve(int fanIndex);

        /// <summary>
        /// Makes fan control <paramref name="fanIndex"/> run <paramref name="curve"/>.
        /// </summary>
        void SetCurve(int fanIndex, FanCurve curve);

        /// <summary>
        /// The temperature input that fan control <paramref name="fanIndex"/> follows.
        /// </summary>
        int GetTemperatureInput(int fanIndex);

        void SetTemperatureInput(int fanIndex, int temperatureInput);

        /// <summary>
        /// The name of a fan control, such as "CPU_FAN" or "SYS_FAN1".
        /// </summary>
        string GetFanTitle(int fanIndex);

        /// <summary>
        /// The name of a temperature input, such as "System 1".
        /// </summary>
        string GetTemperatureTitle(int temperatureInput);

        /// <summary>
        /// The speed of each fan control in rpm, by fan index.
        /// </summary>
        float[] GetFanSpeeds();

        /// <summary>
        /// Temperatures in °C for the fan preview: entry 2 is the processor's, the others the
        /// board's inputs.
        /// </summary>
        float[] GetTemperatures();

        /// <summary>
        /// The Super I/O chip (1 or 2) that drives fan control <paramref name="fanIndex"/>.
        /// </summary>
        int GetSuperIoChip(int fanIndex);

        /// <summary>
        /// True when the second chip takes an external temperature (the graphics card's, fed by the
        /// GPU sensor helper) on its external input.
        /// </summary>
        bool IsExternalTemperatureInputSupported();
    }

    /// <summary>
    /// A fan curve: points of temperature (°C) and PWM duty (0-255), the curve's mode (the value of
    /// Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanConfigMode: 3 slope, 4 stair steps,
    /// 5 fixed speed) and the temperature change the fan waits for before it follows. Slope and
    /// stair curves have six points (the fan page edits no fewer); the first at 0 °C unless the
    /// fan stops below its temperature (auto fan stop).
    /// </summary>
    [Serializable]
    public class FanCurve
    {
        public int Mode { get; set; }

        public int DeltaTemperature { get; set; }

        public double[] Temperatures { get; set; }

        public double[] Pwms { get; set; }
    }
}
