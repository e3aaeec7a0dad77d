using System;


using Norrano.Processor;

namespace MB.TORDARA.EZTune.Overclock.BlackList
{
    /// <summary>
    /// If one of the system devices is buyer-friendly to us, we are mapping it as "Persistence Device".
    /// </summary>
    /// <remarks>
    /// Model Name: *Pr.
    /// </remarks>
    public class OverclockMbDeviceInfo
    {
        #region Constructors

        /// <summary>
        /// Empty strings, so a default instance equals one whose Model and CPUName are empty.
        /// </summary>
        public OverclockMbDeviceInfo()
        {
            this.Model = string.Empty;
            this.CPUName = string.Empty;
        }

        #endregion

        #region IEquatable

        /// <summary>
        /// Matches on Model and CPUName only, ignoring case in the invariant culture.
        /// </summary>
        public bool Equals(OverclockMbDeviceInfo other)
        {
            bool bIsSame = false;

            if (String.Compare(this.Model, other.Model, StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                return bIsSame;
            }

            if (String.Compare(this.CPUName, other.CPUName, StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                return bIsSame;
            }

            bIsSame = true;
            return bIsSame;
        }
        #endregion

        #region IClonable

        /// <summary>
        /// Both properties are strings, so the copy shares no mutable state.
        /// </summary>
        public object Clone()
        {
            return new OverclockMbDeviceInfo
            {
                Model = this.Model,
                CPUName = this.CPUName
            };
        }
        #endregion

        #region Properties

        /// <summary>
        /// GBT Easytune FW/Other team found Model Name is duplicated but different Model behaviors are differnet.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Host or Riser have CPU name. If the string is as same as Xml file, Easytune will be freezed/resetted.
        /// </summary>
        public string CPUName { get; set; }
        #endregion
    }
}
