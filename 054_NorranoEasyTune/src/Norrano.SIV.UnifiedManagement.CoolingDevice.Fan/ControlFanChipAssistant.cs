namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    using System;
    using Norrano.Engine.Remoting;
    using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;

    public class ControlFanChipHardwareInfo
    {
        public int TemperatureInputCount { get; set; }
    }

    /// <summary>
    /// Tells where the fan controls of a board sit: the chip of each (asked of the engine
    /// service's <see cref="IFanControl"/>) and the temperature inputs (from the group number).
    /// </summary>
    public class ControlFanChipAssistant
    {
        private readonly IFanControl m_engine = EngineRemoting.GetObject<IFanControl>(EngineRemoting.FanControlUri);

        private ControlFanChipAssistant(ulong groupNumber)
        {
            MotherboardGroupIdentificationBasicDescription description;

            MotherboardGroupBasicParser.ToDescription(groupNumber, out description);
            HardwareInfo = new ControlFanChipHardwareInfo() { TemperatureInputCount = (description == null) ? 0 : description.TemperatureInputCount };
        }

        public static ControlFanChipAssistant CreateInstance(ulong groupNumber)
        {
            return new ControlFanChipAssistant(groupNumber);
        }

        public ControlFanChipHardwareInfo HardwareInfo { get; private set; }

        /// <summary>
        /// True when the second chip takes the graphics card's temperature; false also when the
        /// service cannot be reached.
        /// </summary>
        public bool ExternapTemperatureInStatus
        {
            get
            {
                try
                {
                    return m_engine.IsExternalTemperatureInputSupported();
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public void GetLocation(int fanControlIndex, out SuperIoChannelLocations pLocation)
        {
            switch (m_engine.GetSuperIoChip(fanControlIndex))
            {
                case 1:
                    pLocation = SuperIoChannelLocations.SuperIO1;
                    break;
                case 2:
                    pLocation = SuperIoChannelLocations.SuperIO2;
                    break;
                default:
                    pLocation = SuperIoChannelLocations.Unknown;
                    break;
            }
        }
    }
}
