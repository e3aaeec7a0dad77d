/*
 * Drives the driver-matching tables from start to finish. The steps are: fetch newer table files
 * from a local web server, load them, then match the devices reported as present against package
 * lists to build an update list and a full list. Present_Devices decides which hardware IDs and
 * installed versions the scan will find, and With_Server supplies the web server. Read_Tables
 * loads the four CSV tables into a Driver_RAW_Table_Class. Each test reads the tables and sets the
 * vendor before it expects Get_Update_ListS to match anything. The second test also covers a
 * package whose installed version comes from the registry instead of from a device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GBT_Comm_Fun;
using MB_Update_Lib;
using Microsoft.Win32;
using Norrano.DeviceDriver;
using RgbCommon;
using Search_MB_Device_Lib;
using Xunit;

namespace Suite.Tests
{
    // The driver-matching engine that LanriNorControl's Query and QueryLocal call (the WPF control itself can't load
    // here, so its own steps are not run): the shipped tables and package files, 014's present devices, a local server.
    [Collection("SetupAPI devices")]
    public class LanriNorTests
    {
        /// <summary>
        /// The folder of table and package CSV files next to the test assembly. The server test
        /// serves its files and the local test reads them directly.
        /// </summary>
        static readonly string Shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DrvData");

        /// <summary>
        /// Files must name the description, driver, ID-to-driver and PCI tables in that order,
        /// because each index fills one fixed field.
        /// </summary>
        static void Read_Tables(Driver_RAW_Table_Class Table, string Folder, string[] Files)
        {
            Table.DriverDesp_RAW = Driver_Fun.Get_Driver_info(Path.Combine(Folder, Files[0]));
            Table.DriverTable_RAW = Driver_Fun.Get_Driver_info(Path.Combine(Folder, Files[1]));
            Table.IDtoDriver_RAW = Driver_Fun.Get_Driver_info(Path.Combine(Folder, Files[2]));
            Table.PCITable_RAW = Driver_Fun.Get_Driver_info(Path.Combine(Folder, Files[3]));
        }

        // The rows of a shipped platform package table, then those of Package.csv.
        static List<PackageInfo> Packages(string Platform_Csv)
        {
            List<PackageInfo> Result = new List<PackageInfo>();
            foreach (string Csv in new[] { Platform_Csv, "Package.csv" })
                new PackageInfoAssistant { FilePath = Path.Combine(Shipped, Csv) }.Read(ref Result);
            return Result;
        }

        static List<PCI_Device_Info> Scan()
        {
            // Runs a full device search and returns its list, which contains whatever the
            // enclosing Present_Devices has set up.
            Search_MB_Device_Class Search_Obj = Search_MB_Device_Class.CreateInstance(true);
            Search_Obj.Search_All_Devices();
            return Search_Obj.Devices_List;
        }

        [Fact]
        public void Query_refreshes_the_tables_from_the_server_and_lists_the_drivers_of_the_present_devices()
        {
            // Downloaded tables are stored here. Read_Tables reads this copy below, and the
            // finally block deletes it.
            string Disty_Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lib", "LanriNor", "DrvData");
            // Each entry is a hardware ID, optionally followed by | and the installed driver
            // version. The ACPI entry has no version.
            using (new SearchMBDeviceLibTests.Present_Devices(@"PCI\VEN_8086&DEV_7A04&SUBSYS_50011458&REV_11|10.1.18.4",
                                                              @"PCI\VEN_8086&DEV_125C&SUBSYS_E0001458&REV_04|1.1.4.43",
                                                              @"PCI\VEN_8086&DEV_15F3&SUBSYS_E0001458&REV_03|1.1.5.0",
                                                              @"ACPI\VEN_INTC&DEV_1042",
                                                              @"PCI\VEN_1022&DEV_790E&SUBSYS_50011458|1.0.0.0"))
            {
                MBUpdateLibTests.With_Server(Server =>
                {
                    Driver_RAW_Table_Class Table = Driver_RAW_Table_Class.CreateInstance(true);
                    Server.Add("/DrvData/ver.ini", "[DrvData]\r\nVer=24060101\r\n");
                    foreach (string File_Name in Table.DrvDataBaseFiles)
                        Server.Add("/DrvData/" + File_Name, File.ReadAllText(Path.Combine(Shipped, File_Name)).Replace("10.1.19.6", "10.1.20.1"));
                    try
                    {
                        string New_Version = "";
                        // Asking with the same version the server lists returns false, because
                        // there is nothing newer to fetch.
                        Assert.False(Table.Get_Driver_Data_from_Http("24060101", ref New_Version));
                        // An older local version starts the download, returns true and puts the
                        // server's version into New_Version.
                        Assert.True(Table.Get_Driver_Data_from_Http("22090101", ref New_Version));
                        Assert.Equal("24060101", New_Version);
                        // The next round lists a newer version, but one table is missing and
                        // another is cut down to its header. The call returns false, and the
                        // matching below only works if the earlier complete copies stay in place.
                        Server.Add("/DrvData/ver.ini", "[DrvData]\r\nVer=24070101\r\n");
                        Server.Files.Remove("/DrvData/PCITable.csv");
                        Server.Add("/DrvData/DriverTable.csv", "DriverID\r\n");
                        Assert.False(Table.Get_Driver_Data_from_Http(New_Version, ref New_Version));

                        Read_Tables(Table, Disty_Folder, Table.DrvDataBaseFiles);
                        Table.SetCpuVender(PLATFORM.INTEL);
                        List<UpdateItemInfo> Update_List = new List<UpdateItemInfo>(), Full_List = new List<UpdateItemInfo>();
                        // Matching runs only after the downloaded tables are loaded and the vendor
                        // is set.
                        Assert.True(Table.Get_Update_ListS(Scan(), Packages("Package-Intel-700.csv"), ref Update_List, ref Full_List));

                        Assert.Equal(new[] { "Intel Chipset Driver", "Intel(R) Dynamic Tuning Technology" }, Update_List.Select(I => I.Name));
                        Assert.Equal(new[] { "Intel Chipset Driver", "Intel i225 & i226 Network DCH Driver", "Intel(R) Dynamic Tuning Technology" }, Full_List.Select(I => I.Name));
                        UpdateItemInfo Chipset = Update_List[0];
                        // Version is the installed one, NewVersion comes from the served tables,
                        // and Link begins with the local server's address.
                        Assert.Equal(new[] { "10.1.18.4", "10.1.20.1", "5MB", Server.Address + "Drivers/chipset_intel_10.1.20.1.zip" },
                                     new[] { Chipset.Version, Chipset.NewVersion, Chipset.FileSize, Chipset.Link });
                        Assert.Equal("1.1.4.43", Full_List[1].Version);
                        Assert.Equal("Intel chipset device software for the board's platform", Chipset.ItemDescription.Descriptions);
                        Assert.True(Table.CheckXTUSupport());
                        Assert.False(Table.CheckCFSupport());
                    }
                    finally
                    {
                        // Removes the downloaded tables so the next run starts again from the
                        // shipped files.
                        Directory.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lib", "LanriNor"), true);
                    }
                });
            }
        }

        [Fact]
        public void QueryLocal_lists_from_the_shipped_tables_and_a_separate_package_by_its_installed_version()
        {
            // The registry key that the special-package lookup reads an installed version from.
            // The test creates it and always removes it.
            const string RAID_Key = @"SOFTWARE\Norrano\RAID Driver";
            using (new SearchMBDeviceLibTests.Present_Devices(@"PCI\VEN_1022&DEV_790E&SUBSYS_50011458|6.02.07.2300",
                                                              @"PCI\VEN_10EC&DEV_8125&SUBSYS_E0001458&REV_05|10.60.0.0",
                                                              @"PCI\VEN_1022&DEV_43BD&SUBSYS_10621B21"))
            using (RegistryKey Base_Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                Driver_RAW_Table_Class Table = Driver_RAW_Table_Class.CreateInstance(true);
                List<UpdateItemInfo> Update_List = new List<UpdateItemInfo>(), Full_List = new List<UpdateItemInfo>();
                // Before any table is loaded, matching finds nothing and returns false.
                Assert.False(Table.Get_Update_ListS(Scan(), Packages("Package-AMD.csv"), ref Update_List, ref Full_List));

                Read_Tables(Table, Shipped, new[] { "DriverDesp.csv", "DriverTable.csv", "IDtoDriver.csv", "PCITable.csv" });
                // The vendor as QueryLocal works it out of an AMD board's platform id (X670) and hands it to the table.
                MBIdentify Platform = MBIdentify.X670;
                // X670 is at or above X570 and is not TRX50, so PLATFORM.AMD is chosen.
                Table.SetCpuVender(Platform >= MBIdentify.X570 && Platform != MBIdentify.TRX50 ? PLATFORM.AMD : PLATFORM.INTEL);
                List<PCI_Device_Info> Devices = Scan();
                List<PackageInfo> Package_List = Packages("Package-AMD.csv");
                Assert.True(Table.Get_Update_ListS(Devices, Package_List, ref Update_List, ref Full_List));
                // The 790E and 8125 devices both match a driver, but only the 8125 one is listed
                // as an update. The 43BD device adds no entry to either list.
                Assert.Equal(new[] { "Realtek LAN Driver" }, Update_List.Select(I => I.Name));
                Assert.Equal(new[] { "AMD Chipset Driver", "Realtek LAN Driver" }, Full_List.Select(I => I.Name));

                // This check depends on the third device: with only the first two it returns
                // false.
                Assert.True(Table.Check_RAIDXpert_List(Devices));
                Assert.True(Table.Check_RealtekLan_List(Devices));
                Assert.False(Table.Check_RAIDXpert_List(Devices.Take(2).ToList()));
                PackageInfo RAID = Package_List.Single(P => P.DriverID == (int)ExceptionDriverID.RSTe);
                // With no registry value, the item still comes back, but its Version is empty.
                Assert.Equal("", Table.Get_Update_Special_List_By_Registry(RAID.DriverID, RAID, false).Version);
                try
                {
                    using (RegistryKey Key = Base_Key.CreateSubKey(RAID_Key))
                        Key.SetValue("Version", "9.3.2.00190");
                    // Once the version is in the registry, passing false gives null and passing
                    // true gives an item that carries the registry version.
                    Assert.Null(Table.Get_Update_Special_List_By_Registry(RAID.DriverID, RAID, false));
                    UpdateItemInfo Listed = Table.Get_Update_Special_List_By_Registry(RAID.DriverID, RAID, true);
                    Assert.Equal(new[] { "RAID Driver", "9.3.2.00190" }, new[] { Listed.Name, Listed.Version });
                    // The Intel-only tuning utility is not offered on an AMD board.
                    Assert.Null(Table.Get_Update_Special_List_By_Registry((int)ExceptionDriverID.XTU109, RAID, true));
                }
                finally
                {
                    // Passing false means no exception is thrown if the key is already gone.
                    Base_Key.DeleteSubKeyTree(RAID_Key, false);
                }
            }
        }
    }
}
