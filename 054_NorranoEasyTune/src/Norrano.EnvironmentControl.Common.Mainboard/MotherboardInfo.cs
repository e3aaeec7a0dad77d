/*
 * Holds a board's model and BIOS version as plain strings.
 */
namespace Norrano.EnvironmentControl.Common.Mainboard
{
    public class MotherboardInfo
    {
        public string Model { get; set; }

        public string BiosVersion { get; set; }
    }
}
