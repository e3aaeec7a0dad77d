/*
 * Holds the four hardware identifiers that CommonIdentifier stores and compares to detect a
 * hardware change. Equals compares all four fields, and Clone returns a new instance with the same
 * values.
 */
using System;
using System.Windows;

namespace MB.TORDARA.EZTune
{
    /// <summary>
	/// Overall define for configuration file.
	/// Under this structure, the appropriate file data can be obtained in the application through easy access.
	/// ex: HardwareSummary: hardware summary
	/// </summary>
    #region Hardware summary of configuration file.
    public class HardwareSummary : IEquatable<HardwareSummary>, ICloneable
    {
        public HardwareSummary()
        {
            CPUVendorID = 0;
            CPUNumber = 0;
            SIVNumber = 0;
            EZVNumber = 0;
        }

        public ulong CPUVendorID { set; get; }
        public ulong CPUNumber { set; get; }
        public ulong SIVNumber { set; get; }
        public ulong EZVNumber { set; get; }

        #region Relational Operator(compare)
        //comparison operator override function
        public bool Equals(HardwareSummary other)
        {
            // other must be non-null, because it is read without a check. Only this typed overload
            // compares by value; == and Equals(object) on this class still use reference identity.
            bool result = false;

            if (this.CPUVendorID != other.CPUVendorID)
                return result;

            if (this.CPUNumber != other.CPUNumber)
                return result;

            if (this.SIVNumber != other.SIVNumber)
                return result;

            if (this.EZVNumber != other.EZVNumber)
                return result;

            result = true;
            return result;
        }
        #endregion

        #region ICloneable interface
        public object Clone()
        {
            // Every field is a ulong, so the copy shares no state with the original.
            return new HardwareSummary()
            {
                CPUVendorID = this.CPUVendorID,
                SIVNumber = this.SIVNumber,
                CPUNumber = this.CPUNumber,
                EZVNumber = this.EZVNumber,
            };
        }
        #endregion
    }
    #endregion
}
