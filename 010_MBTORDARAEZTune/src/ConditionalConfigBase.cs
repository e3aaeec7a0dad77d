/*
 * Generic container that pairs a list of T configurations with a CPU vendor ID and an SIV number.
 * A new instance has both keys at 0 and an empty, non-null list.
 */
using System.Collections.Generic;

namespace MB.TORDARA.EZTune
{
    #region Generic template: Conditional config
    // Conditional configuration pattern for EasyTune series applications
    public class ConditionalConfigBase<T>
    {
        public ConditionalConfigBase()
        {
            this.CPUVendorID = 0;
            this.SIVNumber = 0;
            this.Configurations = new List<T>();
        }

        public uint CPUVendorID { get; set; }
        public ulong SIVNumber { get; set; }
        public List<T> Configurations { get; set; }
    }
    #endregion
}
