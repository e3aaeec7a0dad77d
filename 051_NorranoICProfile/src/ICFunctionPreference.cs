namespace Norrano.IC.Profile
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// The profiles of one application: each profile's settings (a list of T) in its own file
    /// "profile&lt;key&gt;.xml", and the index table of all of them in "index.xml", in the folder
    /// <see cref="ICFilePath.ToDirectoryPath"/> gives. At most one entry of the table is selected.
    /// </summary>
    /// <typeparam name="T">One setting of a profile.</typeparam>
    public class ICFunctionPreference<T>
    {
        private readonly string m_directoryPath;

        public ICFunctionPreference(ICAPPTypes appType)
        {
            m_directoryPath = ICFilePath.ToDirectoryPath(appType, false);
        }

        /// <summary>
        /// Adds the entries of the index table to <paramref name="pUserConfiguration"/>.
        /// </summary>
        public void Read(ref List<ICFileInfoIndex> pUserConfiguration)
        {
            if (pUserConfiguration == null)
            {
                return;
            }
            pUserConfiguration.AddRange(this.ReadIndexTable());
        }

        /// <summary>
        /// Reads the settings of a profile into <paramref name="pConfigs"/>; false when there are none.
        /// </summary>
        public bool ReadProfile(ICFileInfoIndex sourceItem, ref List<T> pConfigs)
        {
            if (sourceItem == null || !File.Exists(this.ToProfilePath(sourceItem)))
            {
                return false;
            }

            try
            {
                List<T> configs = ICXmlGenerater.SerializeObjectFromXML<List<T>>(this.ToProfilePath(sourceItem));
                if (pConfigs == null)
                {
                    pConfigs = new List<T>();
                }
                pConfigs.Clear();
                pConfigs.AddRange(configs);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the settings of a profile and puts its entry into the index table.
        /// </summary>
        public bool Add(ICFileInfoIndex newItem, List<T> newConfigs)
        {
            if (newItem == null || newConfigs == null)
            {
                return false;
            }
            return this.Save(newItem, () => ICXmlGenerater.SerializeObjectToXML(newConfigs, this.ToProfilePath(newItem)));
        }

        /// <summary>
        /// Makes <paramref name="destinationItem"/> a new profile with the settings of <paramref name="sourceItem"/>.
        /// </summary>
        public bool CopyGroup(ICFileInfoIndex sourceItem, ICFileInfoIndex destinationItem)
        {
            if (sourceItem == null || destinationItem == null || !File.Exists(this.ToProfilePath(sourceItem)))
            {
                return false;
            }
            return this.Save(destinationItem, () => File.Copy(this.ToProfilePath(sourceItem), this.ToProfilePath(destinationItem), true));
        }

        /// <summary>
        /// Writes the name and selection of a profile that the table holds.
        /// </summary>
        public bool UpdateGroup(ICFileInfoIndex targetItem)
        {
            if (targetItem == null)
            {
                return false;
            }
            return this.Save(targetItem, null);
        }

        /// <summary>
        /// Removes a profile: its entry and its settings file.
        /// </summary>
        public bool RemoveGroup(ICFileInfoIndex targetItem)
        {
            List<ICFileInfoIndex> indexTable = this.ReadIndexTable();
            int index = ICFileInfoIndex.IndexOfPrimaryKey(indexTable, targetItem);

            if (index < 0)
            {
                return false;
            }

            indexTable.RemoveAt(index);
            File.Delete(this.ToProfilePath(targetItem));
            ICXmlGenerater.SerializeObjectToXML(indexTable, this.ToIndexPath());
            return true;
        }

        /// <summary>
        /// Runs <paramref name="writeSettings"/> (none: the profile must be in the table already),
        /// then stores the entry: a new key gets the time of creation, a known key keeps it; a
        /// selected entry unselects the others.
        /// </summary>
        private bool Save(ICFileInfoIndex item, Action writeSettings)
        {
            try
            {
                List<ICFileInfoIndex> indexTable = this.ReadIndexTable();
                int index = ICFileInfoIndex.IndexOfPrimaryKey(indexTable, item);
                ICFileInfoIndex entry = (ICFileInfoIndex)item.Clone();

                if (writeSettings == null && index < 0)
                {
                    return false;
                }

                Directory.CreateDirectory(m_directoryPath);
                writeSettings?.Invoke();

                if (index < 0)
                {
                    entry.CreatedTime = DateTime.Now;
                    indexTable.Add(entry);
                }
                else
                {
                    entry.CreatedTime = indexTable[index].CreatedTime;
                    indexTable[index] = entry;
                }

                foreach (ICFileInfoIndex other in indexTable)
                {
                    other.IsSelected = entry.IsSelected ? other == entry : other.IsSelected;
                }

                ICXmlGenerater.SerializeObjectToXML(indexTable, this.ToIndexPath());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private List<ICFileInfoIndex> ReadIndexTable()
        {
            if (!File.Exists(this.ToIndexPath()))
            {
                return new List<ICFileInfoIndex>();
            }
            return ICXmlGenerater.SerializeObjectFromXML<List<ICFileInfoIndex>>(this.ToIndexPath());
        }

        private string ToIndexPath()
        {
            return Path.Combine(m_directoryPath, "index.xml");
        }

        private string ToProfilePath(ICFileInfoIndex item)
        {
            return Path.Combine(m_directoryPath, string.Format("profile{0}.xml", item.KeyIndex));
        }
    }
}
