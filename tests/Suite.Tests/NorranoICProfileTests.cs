/*
 * Tests the list helpers on profile index entries and the ARGB_LED profile store. The helpers find
 * the selection, the dummy entry, an entry by key and the first free key. The store's add, copy,
 * rename and remove are checked by reading the table back from disk, and an XML export is checked
 * by reading it back. Every test starts and ends with the profile folder deleted, so stored
 * profiles do not carry over between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Norrano.IC.Profile;
using Xunit;

namespace Suite.Tests
{
    // The profile rules behind 003's ProfileComboBox: its list helpers, and the store that 009, 010
    // and 015 call on the combo box's add, rename, remove, export and import events.
    public class NorranoICProfileTests : IDisposable
    {
        private readonly string m_directory = ICFilePath.ToDirectoryPath(ICAPPTypes.ARGB_LED, false);

        /// <summary>
        /// The constructor calls Dispose so that folders left by an earlier run are removed before
        /// each test, and xUnit calls Dispose again afterwards.
        /// </summary>
        public NorranoICProfileTests() => Dispose();

        public void Dispose()
        {
            if (Directory.Exists(m_directory)) Directory.Delete(m_directory, true);
        }

        /// <summary>
        /// Builds an ARGB_LED entry with the given key, description and selection.
        /// </summary>
        private static ICFileInfoIndex Item(int key, string description, bool selected) =>
            new ICFileInfoIndex { KeyIndex = key, APPIndex = ICAPPTypes.ARGB_LED, Description = description, IsSelected = selected };

        [Fact]
        public void Combo_list_skips_the_selected_dummy_and_new_key_fills_the_first_gap()
        {
            var list = new List<ICFileInfoIndex> { Item(0, "Profile 1", false), Item(2, "Profile 3", true), Item(-1, "ADD...", true) };
            // The ADD... entry with key -1 becomes the dummy. Although it is selected,
            // IndexOfSelection skips it and returns 1.
            list[2].IsDummy = true;
            Assert.Equal(1, ICFileInfoIndex.IndexOfSelection(list));
            Assert.Equal(2, ICFileInfoIndex.IndexOfDummyKey(list));
            // The lookup matches on KeyIndex alone, so a different description still finds
            // position 1.
            Assert.Equal(1, ICFileInfoIndex.IndexOfPrimaryKey(list, Item(2, "other name", false)));
            ICFileInfoIndex.GetNewKeyIndex(list, out int newKey);
            // Keys 0 and 2 are taken, so the first gap is 1.
            Assert.Equal(1, newKey);
            list[1].IsSelected = false;
            // With only the dummy still selected, no selection is found and the result is -1.
            Assert.Equal(-1, ICFileInfoIndex.IndexOfSelection(list));
        }

        [Fact]
        public void Add_copy_rename_and_remove_are_kept_in_the_profile_folder()
        {
            var store = new ICFunctionPreference<int>(ICAPPTypes.ARGB_LED);
            Assert.True(store.Add(Item(0, "Profile 1", true), new List<int> { 7, 8 }));
            Assert.True(store.CopyGroup(Item(0, "Profile 1", false), Item(1, "Profile 2", true)));
            // Copy puts the settings of key 0 under key 1, then the rename changes key 1's
            // description to Evening.
            Assert.True(store.UpdateGroup(Item(1, "Evening", true)));

            var table = new List<ICFileInfoIndex>();
            // A fresh store reads the same table, showing that the state is kept in the folder and
            // not in the store instance.
            new ICFunctionPreference<int>(ICAPPTypes.ARGB_LED).Read(ref table);
            Assert.Equal(new[] { "Profile 1", "Evening" }, table.ConvertAll(i => i.Description));
            Assert.Equal(1, ICFileInfoIndex.IndexOfSelection(table));
            // The store fills in CreatedTime; the entries passed in never set it.
            Assert.NotEqual(default(DateTime), table[1].CreatedTime);
            var settings = new List<int>();
            Assert.True(store.ReadProfile(table[1], ref settings));
            // The copy holds the settings that key 0 was added with.
            Assert.Equal(new[] { 7, 8 }, settings);

            Assert.True(store.RemoveGroup(table[1]));
            // After removal, the test marks key 0 as selected again through UpdateGroup.
            Assert.True(store.UpdateGroup(Item(0, "Profile 1", true)));
            table.Clear();
            store.Read(ref table);
            Assert.Single(table);
            Assert.True(table[0].IsSelected);
            Assert.False(store.ReadProfile(Item(1, "Evening", false), ref settings));
            // The removed profile's settings are no longer readable, and no profile1.xml remains
            // in the folder.
            Assert.False(File.Exists(Path.Combine(m_directory, "profile1.xml")));
        }

        [Fact]
        public void Rename_or_copy_of_a_profile_the_store_lacks_fails()
        {
            var store = new ICFunctionPreference<int>(ICAPPTypes.ARGB_LED);
            // Key 3 was never added, so rename and copy both fail, and the read below shows
            // nothing was written.
            Assert.False(store.UpdateGroup(Item(3, "Profile 4", true)));
            Assert.False(store.CopyGroup(Item(3, "Profile 4", false), Item(4, "Profile 5", true)));
            var table = new List<ICFileInfoIndex>();
            store.Read(ref table);
            Assert.Empty(table);
        }

        [Fact]
        public void Exported_profile_file_imports_the_same_settings()
        {
            // The file lies outside the profile folder, so Dispose does not remove it and the test
            // deletes it itself.
            string path = Path.Combine(Path.GetTempPath(), "FAN-profile-test.xml");
            ICXmlGenerater.SerializeObjectToXML(new List<int> { 1, 2, 3 }, path);
            Assert.Equal(new[] { 1, 2, 3 }, ICXmlGenerater.SerializeObjectFromXML<List<int>>(path));
            File.Delete(path);
        }
    }
}
