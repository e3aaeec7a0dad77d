namespace Norrano.SystemInformation.Mainboard
{
    using System;
    using Norrano.Engine.Remoting;

    /// <summary>
    /// The group number of the motherboard, which the engine service reads from the board. Its top
    /// bits tell the platform, the lower ones the board's fan headers (<see cref="MotherboardGroupConverter"/>).
    /// </summary>
    public class MotherboardGroupNumber
    {
        private static readonly MotherboardGroupNumber s_instance = new MotherboardGroupNumber();

        private MotherboardGroupNumber()
        {
        }

        public static MotherboardGroupNumber Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// The group number; 0 when the board has none or the engine service cannot be reached.
        /// </summary>
        public void GetGroupNumber(out ulong pGroupNumber)
        {
            try
            {
                pGroupNumber = EngineRemoting.GetObject<ISystemIdentity>(EngineRemoting.SystemIdentityUri).GetMotherboardGroupNumber();
            }
            catch (Exception)
            {
                pGroupNumber = 0;
            }
        }
    }
}
