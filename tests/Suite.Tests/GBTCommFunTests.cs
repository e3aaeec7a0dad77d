/*
 * Sends the shared data types of GBT_Comm_Fun through Json_Fun and back: an update-list item with
 * its nested description and status, and a device description with flags and Ext_Desp. Text that
 * is not JSON gives null without throwing.
 */
using System.Collections.Generic;
using GBT_Comm_Fun;
using Xunit;

namespace Suite.Tests
{
    public class GBTCommFunTests
    {
        // The update lists that plug-ins send in Ext_Desp["Update_List"] and the host keeps in GCCUpdate.txt.
        [Fact]
        public void Update_list_reads_back_from_its_json()
        {
            var item = new UpdateItemInfo
            {
                Name = "BIOS", Version = "F1", NewVersion = "F2", isSelected = true, RequireRestart = true,
                ItemType = UpdateType.BIOSType, GroupName = UpdateGroup.Bios, Product = Category_ID_Enum.Mb_Coreware,
                ItemDescription = new DetailInformation { Category = UpdateType.UT_BIOS, ReleasedDate = "2024/01/02" },
                Status = new StatusInfo { StatusMsg = SetupStatus.UnDone, ProgressValue = 50 },
            };
            // Get_Json_String and From_Json_String both take the declared type, here the list
            // type.
            string json = Json_Fun.Get_Json_String(new List<UpdateItemInfo> { item }, typeof(List<UpdateItemInfo>));
            var back = (List<UpdateItemInfo>)Json_Fun.From_Json_String(json, typeof(List<UpdateItemInfo>));

            var r = Assert.Single(back);
            Assert.Equal(("BIOS", "F1", "F2", true, true), (r.Name, r.Version, r.NewVersion, r.isSelected, r.RequireRestart));
            // Enum members compare by their underlying value, so the members named here must hold
            // the same values as those set above for the tuple to match.
            Assert.Equal((UpdateType.UT_BIOS, UpdateGroup.Bios, Category_ID_Enum.MotherBoard), (r.ItemType, r.GroupName, r.Product));
            Assert.Equal(("2024/01/02", SetupStatus.SETUP_READY, 50), (r.ItemDescription.ReleasedDate, r.Status.StatusMsg, r.Status.ProgressValue));
        }

        // The host reads the device lists of the plug-ins; it tests the update page as flag 64 and RGB as 16.
        [Fact]
        public void Device_list_keeps_flags_and_extra_values()
        {
            var dev = new Device_Capability_Desp { Device_Category_ID = -1, Device_ID = 3, Device_Desp_Name = "LIB Update",
                Support_Flag = (long)(Capability_Keys.Page_ID_IXTELIO_Update | Capability_Keys.Cap_Key_RGB) };
            dev.Ext_Desp.Add("Fun_Sel", "1");
            string json = Json_Fun.Get_Json_String(new List<Device_Capability_Desp> { dev }, typeof(List<Device_Capability_Desp>));
            var r = Assert.Single((List<Device_Capability_Desp>)Json_Fun.From_Json_String(json, typeof(List<Device_Capability_Desp>)));

            // The update page's 64 ORed with RGB's 16 makes 80, which is written as a plain
            // number.
            Assert.Contains("\"Support_Flag\":80", json);
            Assert.Equal((-1, 3, "LIB Update", "1"), (r.Device_Category_ID, r.Device_ID, r.Device_Desp_Name, r.Ext_Desp["Fun_Sel"]));
            // The 80 read back equals UPDATE_CENTER | RGB, the same bits under other names.
            Assert.Equal(Capability_Keys.UPDATE_CENTER | Capability_Keys.RGB, (Capability_Keys)r.Support_Flag);
        }

        // The host falls back to another reader when Json_Fun gives null for text it cannot read.
        [Fact]
        public void Unreadable_text_gives_null()
        {
            Assert.Null(Json_Fun.From_Json_String("not json", typeof(List<UpdateItemInfo>)));
        }
    }
}
