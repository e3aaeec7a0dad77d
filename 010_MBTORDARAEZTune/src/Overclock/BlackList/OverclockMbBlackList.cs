/*
 * Holds a blacklist of OverclockDisableItem rules, with one list for Intel platforms and one for
 * AMD platforms. Each rule pairs a device type and a keyword list with a set of
 * OverclockDisableFunctions flags. Both classes provide value equality and deep copies. The
 * list-level Equals and Clone walk each platform list and hand off to the item-level Equals and
 * Clone, so changing what an item compares or copies also changes how a whole blacklist behaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;

namespace MB.TORDARA.EZTune.Overclock.BlackList
{
    public class OverclockMbBlackList : IEquatable<OverclockMbBlackList>, ICloneable
    {
        /// <summary>
        /// Both lists start empty rather than null, and Equals and Clone depend on this because
        /// they read Count and enumerate the lists without null checks.
        /// </summary>
        public OverclockMbBlackList()
        {
            IntelPlatform = new List<OverclockDisableItem>();
            AmdPlatform = new List<OverclockDisableItem>();
        }

        public List<OverclockDisableItem> IntelPlatform { get; set; }

        public List<OverclockDisableItem> AmdPlatform { get; set; }



        /// <summary>
        /// Two blacklists are equal only when both platform lists have the same length and match
        /// item by item in order. SequenceEqual uses OverclockDisableItem's IEquatable Equals, so
        /// the same items in a different order compare unequal.
        /// </summary>
        public bool Equals(OverclockMbBlackList other)
        {
            bool bIsSame = false;

            if (this.IntelPlatform.Count != other.IntelPlatform.Count)
            {
                return bIsSame;
            }

            if (this.AmdPlatform.Count != other.AmdPlatform.Count)
            {
                return bIsSame;
            }

            if (!this.IntelPlatform.SequenceEqual(other.IntelPlatform))
            {
                return bIsSame;
            }

            if (!this.AmdPlatform.SequenceEqual(other.AmdPlatform))
            {
                return bIsSame;
            }

            bIsSame = true;
            return bIsSame;
        }


        #region IClonable

        /// <summary>
        /// Makes a deep copy: the clone gets its own lists and a cloned copy of every item, so
        /// editing the clone's items or keyword lists leaves this instance untouched.
        /// </summary>
        public object Clone()
        {
            OverclockMbBlackList objCloneValue = new OverclockMbBlackList();

            foreach (OverclockDisableItem tempItem in this.IntelPlatform)
            {
                objCloneValue.IntelPlatform.Add((OverclockDisableItem)tempItem.Clone());
            }

            foreach (OverclockDisableItem tempItem in this.AmdPlatform)
            {
                objCloneValue.AmdPlatform.Add((OverclockDisableItem)tempItem.Clone());
            }

            return objCloneValue;
        }
        #endregion
    }


    /// <summary>
    /// OverclockDisableItem
    /// </summary>
    public class OverclockDisableItem : IEquatable<OverclockDisableItem>, ICloneable
    {
        #region Constructors

        public OverclockDisableItem()
        {
            this.DeviceType = OverclockCheckDeviceTypes.None;
            this.Keywords = new List<string>();
            this.Flags = OverclockDisableFunctions.None;
        }

        #endregion

        #region Properties

        public OverclockCheckDeviceTypes DeviceType { get; set; }

        public List<string> Keywords { get; set; }

        public OverclockDisableFunctions Flags { get; set; }

        #endregion

        #region IEquatable

        /// <summary>
        /// Equality rests on Flags and on the keyword lists only; DeviceType is not part of the
        /// test. Keywords are compared position by position with invariant-culture,
        /// case-insensitive matching. For example, ["Z390", "Pro"] matches ["z390", "PRO"] but not
        /// ["Pro", "Z390"].
        /// </summary>
        public bool Equals(OverclockDisableItem other)
        {
            bool bIsSame = false;

            if (this.Flags != other.Flags)
            {
                return bIsSame;
            }

            if (this.Keywords.Count != other.Keywords.Count)
            {
                return bIsSame;
            }

            bIsSame = true;
            for (int i = 0; i < this.Keywords.Count; i++)
            {
                if (String.Compare(this.Keywords[i], other.Keywords[i], StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    bIsSame = false;
                    break;
                }
            }

            return bIsSame;
        }
        #endregion

        #region IClonable

        public object Clone()
        {
            OverclockDisableItem cloneItem = new OverclockDisableItem();

            cloneItem.DeviceType = this.DeviceType;
            cloneItem.Flags = this.Flags;

            // Keywords are copied into the clone's own list, so the two instances never share a
            // List object.
            foreach (string tempKeyword in this.Keywords)
            {
                cloneItem.Keywords.Add(tempKeyword);
            }

            return cloneItem;
        }
        #endregion
    }
}
