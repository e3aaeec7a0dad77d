/*
 * Runs the update page's run step headlessly against a local HTTP server and checks the sequence
 * of UI keys it raises, along with the files left in the download folder. Items are built as the
 * web check would build them, then passed through a JSON round trip the way the host hands them
 * over. Run subscribes to UI_Event and records one "category key" string per event. Each test
 * removes any installer it downloaded, so later runs start from an empty folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GBT_Comm_Fun;
using Update_Center;
using Xunit;

namespace Suite.Tests
{
    // The run step of the update page (052); the page itself is a WPF control, its run is not.
    public class UpdateCenterTests
    {
        static readonly string Download_Dir = AppDomain.CurrentDomain.BaseDirectory + "LIB/Download"; // where 024 and the page download
        // A managed program that ends at once stands in for a package's installer (Mono runs it).
        static readonly byte[] Installer = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CheckGccProcess.exe"));

        public UpdateCenterTests()
        {
            // The run writes downloads into this folder and does not create it, so every test
            // instance makes sure it exists first.
            Directory.CreateDirectory(Download_Dir); // as the host does before its web check
        }

        // The items as the web check (024) makes them, handed over as the host does, as JSON.
        static List<UpdateItemInfo> Hand_Over(params UpdateItemInfo[] Items)
        {
            // The list is serialized and parsed back so that the run receives the same objects the
            // host would deserialize, not the instances built here.
            return (List<UpdateItemInfo>)Json_Fun.From_Json_String(Json_Fun.Get_Json_String(Items.ToList(), typeof(List<UpdateItemInfo>)), typeof(List<UpdateItemInfo>));
        }

        static UpdateItemInfo Item(string Link, int Size, bool Selected)
        {
            // FileSize holds the expected byte count as text; the run compares the download
            // against it, so passing Installer.Length + 1 makes an otherwise good download count
            // as the wrong size.
            return new UpdateItemInfo { Link = Link, isSelected = Selected, ItemDescription = new DetailInformation { FileSize = Size.ToString() } };
        }

        static List<string> Run(List<UpdateItemInfo> Update_List, bool Update_Run = true)
        {
            List<string> Keys = new List<string>();
            Update_Run_Class Run_Obj = new Update_Run_Class();
            // Assert.Single fails the test unless every event carries exactly one item with
            // exactly one Ext_Desp entry; for example, a category -1 item with key MSG_SHOW is
            // recorded as "-1 MSG_SHOW".
            Run_Obj.UI_Event += List => Keys.Add(Assert.Single(List).Device_Category_ID + " " + Assert.Single(List[0].Ext_Desp).Key);
            Run_Obj.Run_Update(Update_List, Update_Run);
            return Keys;
        }

        [Fact]
        public void Selected_LIB_package_is_downloaded_and_installed_and_the_host_reloads_its_libraries()
        {
            using (Local_Http_Server Server = new Local_Http_Server())
            {
                Server.Files["/GCC/TEST_LIB/TEST_LIB_1.0.0.2.exe"] = Installer;
                Server.Files["/GCC/TEST_OFF/TEST_OFF_1.0.0.2.exe"] = Installer;
                List<string> Keys = Run(Hand_Over(Item(Server.Address + "GCC/TEST_LIB/TEST_LIB_1.0.0.2.exe", Installer.Length, true),
                                                  Item(Server.Address + "GCC/TEST_OFF/TEST_OFF_1.0.0.2.exe", Installer.Length, false)));

                // Setting up the update, showing and then hiding the message, and finally
                // LIBUPDATE tells the host to reload its libraries once the selected installer has
                // run.
                Assert.Equal(new[] { "-1 SETUPDATE", "-1 MSG_SHOW", "-1 MSG_OFF", "-1 LIBUPDATE" }, Keys);
                Assert.Equal(Installer, File.ReadAllBytes(Path.Combine(Download_Dir, "TEST_LIB_1.0.0.2.exe")));
                // TEST_OFF is served but not selected, so it is never downloaded.
                Assert.False(File.Exists(Path.Combine(Download_Dir, "TEST_OFF_1.0.0.2.exe")));
                File.Delete(Path.Combine(Download_Dir, "TEST_LIB_1.0.0.2.exe"));
            }
        }

        [Fact]
        public void Selected_updates_of_a_run_without_u_are_handed_over_to_a_u_run()
        {
            // No server is running, so a run with Update_Run false is expected to pass the
            // selection on through PAGE_NAV and do nothing else.
            Assert.Equal(new[] { "-1 PAGE_NAV" }, Run(Hand_Over(Item("http://localhost/GCC/TEST_LIB/TEST_LIB_1.0.0.2.exe", Installer.Length, true)), false));
        }

        [Fact]
        public void Download_of_another_size_or_a_file_that_does_not_run_installs_nothing()
        {
            using (Local_Http_Server Server = new Local_Http_Server())
            {
                Server.Files["/GCC/TEST_LIB/TEST_LIB_1.0.0.2.exe"] = Installer;
                Server.Files["/GCC/TEST_BAD/TEST_BAD_1.0.0.2.exe"] = new byte[100];
                List<UpdateItemInfo> Update_List = Hand_Over(Item(Server.Address + "GCC/TEST_LIB/TEST_LIB_1.0.0.2.exe", Installer.Length + 1, true),
                                                             Item(Server.Address + "GCC/TEST_BAD/TEST_BAD_1.0.0.2.exe", 100, true));
                // Neither item is installed: the first has a size mismatch and the second is 100
                // zero bytes that will not execute. The run still raises the message keys but
                // finishes with NO_UPDATE.
                Assert.Equal(new[] { "-1 SETUPDATE", "-1 MSG_SHOW", "-1 MSG_OFF", "-1 NO_UPDATE" }, Run(Update_List));

                Update_List.ForEach(X => X.isSelected = false);
                // When nothing is selected, the run skips setup and the message keys entirely and
                // raises only NO_UPDATE.
                Assert.Equal(new[] { "-1 NO_UPDATE" }, Run(Update_List));
                // File.Delete does not throw for a missing file, so this cleanup works whether or
                // not each download was left behind.
                File.Delete(Path.Combine(Download_Dir, "TEST_LIB_1.0.0.2.exe"));
                File.Delete(Path.Combine(Download_Dir, "TEST_BAD_1.0.0.2.exe"));
            }
        }
    }
}
