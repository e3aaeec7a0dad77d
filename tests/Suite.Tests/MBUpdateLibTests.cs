using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;
using MB_Update_Lib;
using Microsoft.Win32;
using Xunit;

namespace Suite.Tests
{
    public class MBUpdateLibTests
    {
        // The update server of the tests: the setting Web_Addr_SW points at it while the test runs.
        internal static void With_Server(Action<Local_Http_Server> Test)
        {
            using (Local_Http_Server Server = new Local_Http_Server())
            {
                Tool_Fun.Save_To_Key("Web_Addr_SW", Server.Address);
                try
                {
                    Test(Server);
                }
                finally
                {
                    using (RegistryKey Key = Registry.CurrentUser.OpenSubKey(Tool_Fun.Key_Path, true))
                        Key.DeleteValue("Web_Addr_SW", false);
                }
            }
        }

        static List<UpdateItemInfo>[] Bios_Lists(string Model, string Part, string Version)
        {
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LIB", "Download")); // where Bios_Lib keeps the list
            List<UpdateItemInfo> Update_List = new List<UpdateItemInfo>(), Full_List = new List<UpdateItemInfo>();
            new Bios_Lib().Get_Bois_Update_ItemS_NewRule(Model, Part, Version, ref Update_List, ref Full_List, false);
            return new[] { Update_List, Full_List };
        }

        [Fact]
        public void Newer_BIOS_on_the_server_is_offered_and_every_listed_one_goes_to_the_full_list()
        {
            With_Server(Server =>
            {
                Server.Add("/BIOS/ver2.ini", "[B760MDS3H]\r\nBIOSVer0=F12\r\n[8ASTP001]\r\nBIOSVer0=F12\r\n[NOFILE]\r\nBIOSVer0=F12\r\n");
                Server.Files["/BIOS/mb_bios_b760m-ds3h_b760mds3h_f12.zip"] = new byte[3000];
                Server.Files["/BIOS/mb_bios_b760m-ds3h_8astp001_f12.zip"] = new byte[3000];

                List<UpdateItemInfo>[] Lists = Bios_Lists("B760M DS3H", "B760MDS3H", "F10");
                UpdateItemInfo Item = Assert.Single(Lists[0]);
                Assert.Equal(Item.Link, Assert.Single(Lists[1]).Link);
                Assert.Equal(new[] { "B760M DS3H F10", "F10", "F12", "2KB", Server.Address + "BIOS/mb_bios_b760m-ds3h_b760mds3h_f12.zip" },
                             new[] { Item.Name, Item.Version, Item.NewVersion, Item.FileSize, Item.Link });
                Assert.Equal(UpdateGroup.Bios, Item.GroupName);
                Assert.Single(Bios_Lists("B760M DS3H", "B760MDS3H", "T0d")[0]);

                // Same version, an excepted part number, no file on the server: listed, not offered.
                foreach (string[] Board in new[] { new[] { "B760MDS3H", "F12" }, new[] { "8ASTP001", "F10" }, new[] { "NOFILE", "F10" } })
                {
                    Lists = Bios_Lists("B760M DS3H", Board[0], Board[1]);
                    Assert.Empty(Lists[0]);
                    Assert.Equal("F12", Assert.Single(Lists[1]).NewVersion);
                }
            });
        }

        [Fact]
        public void List_named_Ver2_ini_is_read_when_ver2_ini_is_missing()
        {
            With_Server(Server =>
            {
                Server.Add("/BIOS/Ver2.ini", "[B760MDS3H]\r\nBIOSVer0=F13\r\n");
                Server.Files["/BIOS/mb_bios_b760m-ds3h_b760mds3h_f13.zip"] = new byte[10];
                Assert.Equal("F13", Assert.Single(Bios_Lists("B760M DS3H", "B760MDS3H", "F9")[0]).NewVersion);
                Server.Files.Clear();
                Assert.Empty(Bios_Lists("B760M DS3H", "B760MDS3H", "F9")[1]);
            });
        }
    }
}
