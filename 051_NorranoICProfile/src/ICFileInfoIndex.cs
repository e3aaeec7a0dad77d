namespace Norrano.IC.Profile
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// One entry of a profile index table: the key of a profile file, its application, name,
    /// creation time and whether it is the profile in use. KeyIndex -1 marks the dummy "add" entry
    /// of a list.
    /// </summary>
    public class ICFileInfoIndex : ICloneable, INotifyPropertyChanged
    {
        private string m_description;

        public event PropertyChangedEventHandler PropertyChanged;

        public int KeyIndex { get; set; }

        public ICAPPTypes APPIndex { get; set; }

        /// <summary>
        /// The name of the profile; a change is announced so that lists showing it follow.
        /// </summary>
        public string Description
        {
            get
            {
                return m_description;
            }
            set
            {
                m_description = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Description)));
            }
        }

        public DateTime CreatedTime { get; set; }

        public bool IsSelected { get; set; }

        public bool IsDummy { get; set; }

        public object Clone()
        {
            return new ICFileInfoIndex()
            {
                KeyIndex = this.KeyIndex,
                APPIndex = this.APPIndex,
                Description = this.Description,
                CreatedTime = this.CreatedTime,
                IsSelected = this.IsSelected,
                IsDummy = this.IsDummy
            };
        }

        /// <summary>
        /// The position of the first selected profile (dummy entries are not profiles), or -1.
        /// </summary>
        public static int IndexOfSelection(IList<ICFileInfoIndex> infoIndexTable)
        {
            for (int index = 0; index < infoIndexTable.Count; index++)
            {
                if (infoIndexTable[index] != null && infoIndexTable[index].IsSelected && !infoIndexTable[index].IsDummy)
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// The position of the dummy entry, or -1.
        /// </summary>
        public static int IndexOfDummyKey(IList<ICFileInfoIndex> infoIndexTable)
        {
            for (int index = 0; index < infoIndexTable.Count; index++)
            {
                if (infoIndexTable[index] != null && infoIndexTable[index].IsDummy)
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// The position of the entry with the given key, or -1.
        /// </summary>
        public static int IndexOfPrimaryKey(IList<ICFileInfoIndex> infoIndexTable, int keyIndex)
        {
            for (int index = 0; index < infoIndexTable.Count; index++)
            {
                if (infoIndexTable[index] != null && infoIndexTable[index].KeyIndex == keyIndex)
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// The position of the entry with the key of <paramref name="infoIndex"/>, or -1.
        /// </summary>
        public static int IndexOfPrimaryKey(IList<ICFileInfoIndex> infoIndexTable, ICFileInfoIndex infoIndex)
        {
            return infoIndex == null ? -1 : IndexOfPrimaryKey(infoIndexTable, infoIndex.KeyIndex);
        }

        /// <summary>
        /// The smallest key from 0 up that no entry uses.
        /// </summary>
        public static void GetNewKeyIndex(IList<ICFileInfoIndex> infoIndexTable, out int pNewKeyIndex)
        {
            pNewKeyIndex = 0;
            while (IndexOfPrimaryKey(infoIndexTable, pNewKeyIndex) >= 0)
            {
                pNewKeyIndex++;
            }
        }
    }
}
