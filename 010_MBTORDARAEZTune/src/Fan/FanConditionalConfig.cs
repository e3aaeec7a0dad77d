/*
 * Fan configuration keyed by CPU vendor and SIV number, holding SmartFanDataPointConfig entries in
 * the base class's Configurations list. Clone copies both keys into a new object and adds a Clone
 * of each entry, so the copy gets its own entry objects.
 */
using System;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;

namespace MB.TORDARA.EZTune.Fan
{
    public class FanConditionalConfig : ConditionalConfigBase<SmartFanDataPointConfig>, IEquatable<FanConditionalConfig>, ICloneable
    {
        public FanConditionalConfig()
            :base()
        {

        }

        public object Clone()
        {
            FanConditionalConfig dest = new FanConditionalConfig()
            {
                CPUVendorID = CPUVendorID,
                SIVNumber = SIVNumber
            };

            foreach (SmartFanDataPointConfig cc in Configurations)
            {
                dest.Configurations.Add((SmartFanDataPointConfig)cc.Clone());
            }

            return dest;
        }

        /// <summary>
        /// Compares vendor and SIV number first, then defers to Configurations.Equals, so list
        /// equality follows whatever that type's Equals does. A null other throws, because its
        /// members are read directly.
        /// </summary>
        public bool Equals(FanConditionalConfig other)
        {
            bool e = false;

            if (CPUVendorID != other.CPUVendorID)
                return e;

            if (SIVNumber != other.SIVNumber)
                return e;

            if (Configurations.Equals(other.Configurations) == false)
                return e;

            e = true;
            return e;
        }
    }
}
