using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;
using HTTP_LIB;
using Microsoft.Win32;
using Norrano.DeviceDriver;
using RgbCommon;

namespace MB_Update_Lib
{
    /// <summary>
    /// The driver database of the board and its matching. The caller reads the tables with
    /// Driver_Fun: IDtoDriver (DevID, SubID, DriverID) gives the driver of a hardware id, DevID
    /// and SubID in hex as the device search reads them, SubID * for any; DriverTable (DriverID,
    /// Version, Platform ALL/INTEL/AMD, Size in bytes, File on the download server, ReleasedDate)
    /// the newest package of each driver; DriverDesp (DriverID, Descriptions) its text; PCITable
    /// (DevID, SubID, Feature) the devices that show a feature: RAIDXpert, RealtekLan, CF, XTU.
    /// </summary>
    public class Driver_RAW_Table_Class
    {
        private readonly bool m_bIsDistyVersion;
        private PLATFORM m_CpuVender = PLATFORM.NONE;
        // The devices of the last Get_Update_ListS, for the checks that take none.
        private List<PCI_Device_Info> m_lstDevices = new List<PCI_Device_Info>();

        /// <summary>Description, driver, ID-to-driver and PCI table, in that order.</summary>
        public string[] DrvDataBaseFiles = { "DriverDesp.csv", "DriverTable.csv", "IDtoDriver.csv", "PCITable.csv" };
        public List<Dictionary<string, string>> DriverDesp_RAW;
        public List<Dictionary<string, string>> DriverTable_RAW;
        public List<Dictionary<string, string>> IDtoDriver_RAW;
        public List<Dictionary<string, string>> PCITable_RAW;

        private Driver_RAW_Table_Class(bool isDistyVersion)
        {
            m_bIsDistyVersion = isDistyVersion;
        }

        /// <summary>The disty build keeps its tables in Lib\LanriNor\DrvData, the others in DrvData.</summary>
        public static Driver_RAW_Table_Class CreateInstance(bool isDistyVersion)
        {
            return new Driver_RAW_Table_Class(isDistyVersion);
        }

        /// <summary>Drivers of the other CPU vendor are not offered.</summary>
        public void SetCpuVender(PLATFORM cpuVender)
        {
            m_CpuVender = cpuVender;
        }

        /// <summary>
        /// Refreshes the tables from the download server: DrvData/ver.ini ([DrvData] Ver) and, when
        /// that version is above szVersion, each of DrvDataBaseFiles from DrvData/. The tables are
        /// replaced only when every file came down; then szNewVersion is the server's version.
        /// </summary>
        public bool Get_Driver_Data_from_Http(string szVersion, ref string szNewVersion)
        {
            string szUrl = Tool_Fun.Web_Addr_SW + "DrvData/";
            string szFolder = m_bIsDistyVersion ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lib", "LanriNor", "DrvData")
                                                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DrvData");
            string szIni = Path.Combine(Directory.CreateDirectory(szFolder).FullName, "ver.ini");
            if (HTTP_DL_LIB.Get_File_By_HTTP_Request_2(szUrl + "ver.ini", szIni) == 0)
                return false;
            StringBuilder sbWebVer = new StringBuilder(64);
            Tool_Fun.GetPrivateProfileString("DrvData", "Ver", "0", sbWebVer, sbWebVer.Capacity, szIni);
            long lWebVer, lLocalVer;
            long.TryParse(sbWebVer.ToString(), out lWebVer);
            long.TryParse(szVersion, out lLocalVer);
            if (lWebVer <= lLocalVer)
                return false;
            foreach (string szFile in DrvDataBaseFiles)
            {
                if (HTTP_DL_LIB.Get_File_By_HTTP_Request_2(szUrl + szFile, Path.Combine(szFolder, szFile + ".new")) == 0)
                {
                    Log_Fun.Save_to_Log("Get_Driver_Data_from_Http", "no " + szUrl + szFile);
                    return false;
                }
            }
            foreach (string szFile in DrvDataBaseFiles)
            {
                File.Copy(Path.Combine(szFolder, szFile + ".new"), Path.Combine(szFolder, szFile), true);
                File.Delete(Path.Combine(szFolder, szFile + ".new"));
            }
            szNewVersion = sbWebVer.ToString();
            return true;
        }

        /// <summary>
        /// For each installer package of the platform whose driver a present device uses: the full
        /// list gets the item, the update list too when the table's version is above the lowest
        /// version installed on those devices. False when the tables are not read.
        /// </summary>
        public bool Get_Update_ListS(List<PCI_Device_Info> lstDevices, List<PackageInfo> lstPackages, ref List<UpdateItemInfo> lstUpdateItems, ref List<UpdateItemInfo> noUpdateItems)
        {
            if (lstDevices == null || lstPackages == null || DriverTable_RAW == null || IDtoDriver_RAW == null)
                return false;
            m_lstDevices = lstDevices;
            foreach (PackageInfo pack in lstPackages)
            {
                Dictionary<string, string> dicDriver = Find_Driver(pack.DriverID);
                if (pack.PackageType != PackageTypes.InstallerPackage || dicDriver == null)
                    continue;
                string szInstalled = null;
                foreach (PCI_Device_Info dev in lstDevices)
                {
                    Dictionary<string, string> dicID = IDtoDriver_RAW.Find(row => Is_Device(row, dev) && Cell(row, "DriverID") == pack.DriverID.ToString());
                    if (dicID != null && (szInstalled == null || Compare_Version(szInstalled, dev.PCI_ver) > 0))
                        szInstalled = dev.PCI_ver;
                }
                if (szInstalled == null)
                    continue;
                UpdateItemInfo item = Set_Driver_Item(pack, dicDriver, szInstalled);
                noUpdateItems.Add(item);
                if (Compare_Version(Cell(dicDriver, "Version"), szInstalled) > 0)
                    lstUpdateItems.Add(item);
            }
            return true;
        }

        public bool Check_RAIDXpert_List(List<PCI_Device_Info> lstDevices)
        {
            return Has_Feature(lstDevices, "RAIDXpert");
        }

        public bool Check_RealtekLan_List(List<PCI_Device_Info> lstDevices)
        {
            return Has_Feature(lstDevices, "RealtekLan");
        }

        public bool CheckCFSupport()
        {
            return Has_Feature(m_lstDevices, "CF");
        }

        public bool CheckXTUSupport()
        {
            return Has_Feature(m_lstDevices, "XTU");
        }

        /// <summary>
        /// The item of a separate package, its installed version read from the registry (HKLM, the
        /// package's view, path and value; "" when not installed). For the update list
        /// (bUpToDate false) only when the table's version is above it; null without a table row.
        /// </summary>
        public UpdateItemInfo Get_Update_Special_List_By_Registry(int nDriverID, PackageInfo pack, bool bUpToDate)
        {
            Dictionary<string, string> dicDriver = Find_Driver(nDriverID);
            if (dicDriver == null)
                return null;
            string szInstalled = string.Empty;
            using (RegistryKey rkBase = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, pack.RegistryKeyView))
            using (RegistryKey rkPack = pack.RegistryKeyPath.Length > 0 ? rkBase.OpenSubKey(pack.RegistryKeyPath) : null)
                szInstalled = Convert.ToString(rkPack?.GetValue(pack.RegistryKeyName)) ?? string.Empty;
            if (!bUpToDate && Compare_Version(Cell(dicDriver, "Version"), szInstalled) <= 0)
                return null;
            return Set_Driver_Item(pack, dicDriver, szInstalled);
        }

        private Dictionary<string, string> Find_Driver(int nDriverID)
        {
            return DriverTable_RAW?.Find(row => Cell(row, "DriverID") == nDriverID.ToString() &&
                                                (Cell(row, "Platform") == "ALL" || Cell(row, "Platform") == m_CpuVender.ToString()));
        }

        private bool Has_Feature(List<PCI_Device_Info> lstDevices, string szFeature)
        {
            if (lstDevices == null || PCITable_RAW == null)
                return false;
            return lstDevices.Exists(dev => PCITable_RAW.Exists(row => Cell(row, "Feature") == szFeature && Is_Device(row, dev)));
        }

        private static bool Is_Device(Dictionary<string, string> dicRow, PCI_Device_Info dev)
        {
            int nDevID, nSubID;
            string szSubID = Cell(dicRow, "SubID");
            return int.TryParse(Cell(dicRow, "DevID"), System.Globalization.NumberStyles.HexNumber, null, out nDevID) && nDevID == dev.DevID &&
                   (szSubID == "*" || (int.TryParse(szSubID, System.Globalization.NumberStyles.HexNumber, null, out nSubID) && nSubID == dev.SubID));
        }

        private UpdateItemInfo Set_Driver_Item(PackageInfo pack, Dictionary<string, string> dicDriver, string szInstalled)
        {
            int nSize;
            int.TryParse(Cell(dicDriver, "Size"), out nSize);
            Dictionary<string, string> dicDesp = DriverDesp_RAW?.Find(row => Cell(row, "DriverID") == Cell(dicDriver, "DriverID"));
            UpdateItemInfo item = new UpdateItemInfo
            {
                Name = pack.DisplayName,
                Version = szInstalled,
                NewVersion = Cell(dicDriver, "Version"),
                Link = Tool_Fun.Web_Addr_SW + Cell(dicDriver, "File"),
                FileSize = Tool_Fun.Get_Size_Str(nSize),
                GroupName = UpdateGroup.System,
                ItemType = UpdateType.UT_Driver,
                Product = Category_ID_Enum.Mb_Coreware,
                RequireRestart = true,
                Status = new StatusInfo { StatusMsg = SetupStatus.UnDone, ProgressValue = 0 },
            };
            item.ItemDescription = new DetailInformation
            {
                Category = UpdateType.UT_Driver,
                ProductType = Category_ID_Enum.Mb_Coreware,
                Descriptions = dicDesp == null ? string.Empty : Cell(dicDesp, "Descriptions"),
                Version = szInstalled,
                ReleasedDate = Cell(dicDriver, "ReleasedDate"),
                FileSize = item.FileSize,
            };
            return item;
        }

        private static string Cell(Dictionary<string, string> dicRow, string szColumn)
        {
            string szValue;
            return dicRow.TryGetValue(szColumn, out szValue) ? szValue : string.Empty;
        }

        /// <summary>Dotted versions, part by part as numbers: 1 when szWeb is higher, -1 lower, 0 equal.</summary>
        private static int Compare_Version(string szWeb, string szLocal)
        {
            string[] szWebParts = szWeb.Split('.'), szLocalParts = szLocal.Split('.');
            for (int i = 0; i < Math.Max(szWebParts.Length, szLocalParts.Length); i++)
            {
                long lWeb = 0, lLocal = 0;
                if (i < szWebParts.Length)
                    long.TryParse(szWebParts[i], out lWeb);
                if (i < szLocalParts.Length)
                    long.TryParse(szLocalParts[i], out lLocal);
                if (lWeb != lLocal)
                    return lWeb > lLocal ? 1 : -1;
            }
            return 0;
        }
    }
}
