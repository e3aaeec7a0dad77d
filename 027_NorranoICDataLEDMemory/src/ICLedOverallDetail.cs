using System;
using System.ComponentModel;
using System.Linq;

namespace Norrano.IC.Data.LED.Memory
{
    /// <summary>
    /// The Overall detail of device.
    /// Including device vendor, type, support mode, led memory whole information
    /// </summary>
    [Serializable]
    public class ICLedOverallDetail : INotifyPropertyChanged, ICloneable, IEquatable<ICLedOverallDetail>
    {
        /// <summary>
        /// Represents the method that handles the PropertyChanged event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The device vendor.
        /// </summary>
        public ICLedDeviceVendors Vendor { get; set; }

        /// <summary>
        /// The device type.
        /// </summary>
        public ICLedDeviceTypes DeviceType { get; set; }

        private ICLightingSupportMode m_supportMode;
        /// <summary>
        /// The device support mode.
        /// </summary>
        public ICLightingSupportMode SupportMode
        {
            get
            {
                return m_supportMode;
            }
            set
            {
                m_supportMode = value;

                // Raised on every assignment, even when the new value equals the old one.
                RaisePropertyChanged("SupportMode");
            }
        }

        /// <summary>
        /// The device memory info.
        /// Including hardware and software memory address, region, pattern, setting... etc
        /// </summary>
        public ICLedMemoryInfo MemoryInfo { get; set; }

        /// <summary>
        /// Initialize instance of <see cref="ICLedOverallDetail"/>
        /// </summary>
        public ICLedOverallDetail()
        {
            Vendor = ICLedDeviceVendors.Unknown;
            DeviceType = ICLedDeviceTypes.Unknown;
            // Assigned through the field so construction raises no PropertyChanged.
            m_supportMode = ICLightingSupportMode.None;
            // Clone and Equals read MemoryInfo.LedCount with no null check, so MemoryInfo starts
            // as a new instance.
            MemoryInfo = new ICLedMemoryInfo();
        }

        /// <summary>
        /// Clone current instance of <see cref="ICLedOverallDetail"/>
        /// </summary>
        /// <returns>The cloned result</returns>
        public virtual object Clone()
        {
            // The new instance has no subscribers yet, so setting SupportMode here raises nothing.
            ICLedOverallDetail tempOverall = new ICLedOverallDetail()
            {
                Vendor = this.Vendor,
                DeviceType = this.DeviceType,
                SupportMode = this.SupportMode,
            };

            /* Clone LED counts*/
            foreach (int count in this.MemoryInfo.LedCount)
            {
                // Counts go into the MemoryInfo the constructor made for the copy, not into this
                // instance's.
                tempOverall.MemoryInfo.LedCount.Add(count);
            }

            return tempOverall;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the other parameter; otherwise, false.</returns>
        public bool Equals(ICLedOverallDetail other)
        {
            bool isResult = false;

            if (other == null)
            {
                return isResult;
            }

            // Casting to object forces a reference comparison, bypassing any overloaded ==
            // operator.
            if ((object)this == (object)other)
            {
                isResult = true;
                return isResult;
            }

            // A derived type never equals a base instance, even with the same values.
            if (this.GetType() != other.GetType())
            {
                return isResult;
            }

            int leftLedCount = this.MemoryInfo.LedCount.Count;
            int rightLedCount = other.MemoryInfo.LedCount.Count;

            isResult = this.Vendor == other.Vendor && this.DeviceType == other.DeviceType && this.SupportMode == other.SupportMode
                       && leftLedCount == rightLedCount && this.MemoryInfo.LedCount.SequenceEqual(other.MemoryInfo.LedCount);
            return isResult;
        }

        /// <summary>
        /// When the update the value of <see cref="ICLedOverallDetail"/>, it will call this function, to update the value.
        /// </summary>
        /// <param name="name">The name of the property that changed.</param>
        protected void RaisePropertyChanged(string name)
        {
            // A null PropertyChanged means nobody has subscribed, and invoking it would throw
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
