namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber
{
    public class MotherboardGroupIdentificationBasicDescription
    {
        public int TemperatureInputCount { get; set; }
    }

    /// <summary>
    /// Reads the basic fields of a motherboard group number: bits 20-23 hold how many temperature
    /// inputs the board's fan controls can follow (the lower fields are read by
    /// Norrano.SystemInformation.Mainboard.MotherboardGroupConverter).
    /// </summary>
    public static class MotherboardGroupBasicParser
    {
        public static void ToDescription(ulong groupNumber, out MotherboardGroupIdentificationBasicDescription description)
        {
            description = null;
            if (groupNumber == 0)
            {
                return;
            }
            description = new MotherboardGroupIdentificationBasicDescription() { TemperatureInputCount = (int)((groupNumber >> 20) & 0xF) };
        }
    }
}
