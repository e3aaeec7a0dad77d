/*
 * Builds the motherboard's driver and BIOS update list and hands it to subscribers through
 * UI_Event. SyncUI starts a query on a background thread. The query reads board identity from WMI,
 * maps the model name to a platform and CPU vendor, and loads the package CSVs, the raw driver
 * tables and the PCI device scan. Driver_RAW_Table_Class then splits the items into updates and
 * up-to-date items; exception packages, reordering and, in the disty build, BIOS items are merged
 * in, and both lists go out as JSON inside one Device_Capability_Desp. Board info, device scan,
 * table object and platform IDs live in fields reused across queries, and most failures publish
 * the empty entry from GetFakeDevInfo instead.
 */
using GBT_Comm_Fun;
using MB_Update_Lib;
using RgbCommon;
using Search_MB_Device_Lib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using GCC_Main_COMM_Fun;
using Microsoft.Win32;
using Norrano.DeviceDriver;
using System.Management;
using System.Linq;

namespace LanriNor
{
    public partial class LanriNorControl : UserControl, IGBT_Usercontrol_Interface, IComponentConnector
    {
        /// <summary>
        /// PCI devices found by the hardware scan. Get_Device_List fills this once and later
        /// queries reuse it; it goes back to null only when the scan throws, so the next query
        /// scans again.
        /// </summary>
        List<PCI_Device_Info> Pci_Info_Object = null; 
        /// <summary>
        /// Created on first need by Check_DrvData_From_Http or a Get_Driver_Data method, then
        /// reused. It holds the four raw tables and does the device-to-driver matching; any load
        /// failure sets it back to null.
        /// </summary>
        Driver_RAW_Table_Class RAW_Table_Info = null;
        /// <summary>
        /// Created on the first disty query that has board info and reused by every later one.
        /// </summary>
        Bios_Lib Bios_Update_Info = null;
        /// <summary>
        /// Replaced on every query by Get_Bdr_Info_fromWMI and set to null when the WMI read fails.
        /// Its ModelName drives platform detection and becomes Device_Desp_Name in the result.
        /// </summary>
        MB_BDR_Info_Class BDR_INFO_Obj = null;
        /// <summary>
        /// Names matched case-insensitively against UpdateItemInfo.Name by SortListByI225Lan; a
        /// matching item is moved to the end of its list.
        /// </summary>
        List<string> LAN_I225_Special = new List<string>() { "Intel i225 & i226 Network DCH Driver", "Intel i225 & i226 DCH Driver" };
        /// <summary>
        /// Static, so every instance shares it. It is set on each query from the platform ID and
        /// read by GetExcptionAppInfo and by RAW_Table_Info.SetCpuVender.
        /// </summary>
        static RgbCommon.PLATFORM m_CpuVendor;
        /// <summary>
        /// Assigned only when board info was read, so it keeps its previous value when BDR_INFO_Obj
        /// comes back null.
        /// </summary>
        static RgbCommon.MBIdentify m_MbPlatformID;
        /// <summary>
        /// Names matched by SortListBySpecialCase; a matching item is moved to the end of the lists
        /// before the exception packages are appended.
        /// </summary>
        List<string> SortbySpecial = new List<string>() { "Intel(R) Dynamic Tuning Technology" };
        /// <summary>
        /// Subkey opened under HKEY_LOCAL_MACHINE in the 64-bit registry view by the disty build;
        /// REG_MIDETIX_PATH plays the same role for the other build.
        /// </summary>
        private const string REG_GCC_PATH= @"SOFTWARE\Norrano\Control Center";
        private const string REG_MIDETIX_PATH = @"SOFTWARE\MideTix";
        /// <summary>
        /// Value names: REG_KEY_DRVDATAVER stores the driver table version sent to the HTTP check,
        /// and REG_KEY_THTTP holds the server address compared by CheckRegInternalServer.
        /// </summary>
        private const string REG_KEY_DRVDATAVER = "DrvDataVer";
        private const string REG_KEY_THTTP = "tHttp";
        /// <summary>
        /// Chosen per query before any registry access: the disty build uses the GCC path and the
        /// other build the MideTix path.
        /// </summary>
        private static string m_szRegeditPath { get; set; }
        /// <summary>
        /// Set true by the constructor and cleared by Get_PackageInfo when an Intel-side board
        /// falls through to the 800-series CSV. Only a new instance sets it back to true. While it
        /// is false, GetExcptionAppInfo skips the Killer package.
        /// </summary>
        private static bool m_bIsShowDragonFlag { get; set; }
        /// <summary>
        /// Capabilities this control advertises; Ini_MB_Update fills it with a single update-page
        /// entry.
        /// </summary>
        public List<Device_Capability_Desp> lstEventArgs { get; set; }
        public event GBT_Capability_Event_delegate device_Plug_Event;
        /// <summary>
        /// Carries every query result. It is raised from the query's worker thread, so handlers
        /// that touch WPF elements must go through the Dispatcher.
        /// </summary>
        public event GBT_Capability_Event_delegate UI_Event;
        /// <summary>
        /// InitializeComponent and Ini_MB_Update run first. The static vendor and platform fields
        /// are then reset, which affects every instance because they are shared.
        /// </summary>
        public LanriNorControl()
        {
            InitializeComponent();
            Ini_MB_Update();
            m_CpuVendor = 0;
            m_MbPlatformID =0;
            m_bIsShowDragonFlag = true;
    }
        /// <summary>
        /// Always returns false with an empty descriptor, so this control never claims a USB
        /// device.
        /// </summary>
        public bool CheckUSBDeviceOwner(out Device_Capability_Desp devInfo, string devpath)
        {
            devInfo = new Device_Capability_Desp();
            return false;
        }
        public void SyncDevice(List<Device_Sync_Info> lsDevInfo)
        {

        }
        public void SyncRGB(uint uiColor)
        {

        }
        /// <summary>
        /// SyncUI to UpdateItem in the List
        /// </summary>
        /// <param name="DevInfo"></param>
        public void SyncUI(UI_Ini_Device_Args_Class DevInfo)
        {
            // Only requests for the update page are handled; requests for any other FunctionPage
            // are ignored.
            if (DevInfo.FunctionPage== Capability_Keys.Page_ID_IXTELIO_Update)
            {
                // Ext_Desp must contain Cap_Update. Query runs the disty build, QueryCKD runs the
                // other build and QueryLocal runs the offline scan. Each starts its own background
                // thread so the caller's thread is not blocked, and a background thread does not
                // keep the process alive on exit.
                if (DevInfo.Ext_Desp["Cap_Update"] == "Query")
                {
                    new Thread((new ParameterizedThreadStart(o =>
                    {
                        gettingAllUpdatesList();

                    })))
                    { IsBackground = true }.Start();
                }
                else if(DevInfo.Ext_Desp["Cap_Update"] == "QueryCKD")
                {
                    new Thread((new ParameterizedThreadStart(o =>
                    {
                        gettingAllUpdatesList(false);
                    })))
                    { IsBackground = true }.Start();

                }
                
                else if (DevInfo.Ext_Desp["Cap_Update"] == "QueryLocal")
                {
                    new Thread((new ParameterizedThreadStart(o =>
                    {
                        gettingAllUpdatesList4Local();
                    })))
                    { IsBackground = true }.Start();
                }
                else if(DevInfo.Ext_Desp["Cap_Update"] == "Ext")
                {
                    // Ext carries a list already built as JSON under Update_List; it is parsed
                    // here and no query is started.
                    var lstExtUpdateLists = Json_Fun.From_Json_String(DevInfo.Ext_Desp["Update_List"], typeof(List<UpdateItemInfo>));

                }
            }
        }
        /// <summary>
        /// Returns null; this control provides no settings page.
        /// </summary>
        public Page Get_Setting_Page()
        {
            var settingPage = new Page();
            return null;
        }
        protected void OnUIEvent(List<Device_Capability_Desp> newDeviceCapabilityDescriptions)
        {
            // The null-conditional call allows zero subscribers. Handlers run on the calling
            // thread, which for query results is the worker thread.
            UI_Event?.Invoke(newDeviceCapabilityDescriptions);
        }
        /// <summary>
        /// Advertises one capability entry (category 0, device 0) with the update-page flag. A
        /// failure is only logged and leaves lstEventArgs in whatever state it reached.
        /// </summary>
        private void Ini_MB_Update()
        {
            try
            {
                lstEventArgs = new List<Device_Capability_Desp>();
                Device_Capability_Desp dev_Event = new Device_Capability_Desp();
                dev_Event.Device_Category_ID = 0;
                dev_Event.Device_ID = 0;
                dev_Event.Ext_Desp = new Dictionary<string, string>();
                dev_Event.Support_Flag = (long)Capability_Keys.Page_ID_IXTELIO_Update;
                lstEventArgs.Add(dev_Event);
            }
            catch(Exception ex)
            {
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Ini_MB_Update", ex.Message);
            }
        }
        /// <summary>
        /// The real result is published through OnUIEvent, and every exit returns the same constant
        /// string. isDistyVersion picks the registry path, the HTTP table instance, the DrvData
        /// folder, the stricter null checks, the larger exception-package set, BIOS items and
        /// Device_ID.
        /// </summary>
        private string gettingAllUpdatesList(bool isDistyVersion = true)
        {
            string updateJson = string.Empty;

            updateJson = "driverlist";
            List<Device_Capability_Desp> newDeviceCapabilityDescriptions = new List<Device_Capability_Desp>();
            Device_Capability_Desp newCapabilityDescription = new Device_Capability_Desp();
            //initial empty type declaration to make sure that the string not as null  
            List<UpdateItemInfo> UpdateItems_List = new List<UpdateItemInfo>();
            List<UpdateItemInfo> noUpdateItems = new List<UpdateItemInfo>();
            List<PackageInfo> packageInfo = new List<PackageInfo>();
            // The path must be set before Check_DrvData_From_Http, because that method reads and
            // writes the stored version under m_szRegeditPath.
            if (isDistyVersion)
            {
                m_szRegeditPath = REG_GCC_PATH;
            }
            else
            {
                m_szRegeditPath = REG_MIDETIX_PATH;
            }
            string listJson;
            try
            {
                
                // Refreshes the driver tables over HTTP first. Its failures are logged inside the
                // call and the query continues with the local files.
                Check_DrvData_From_Http(isDistyVersion);
               
                Get_Bdr_Info_fromWMI();
                if (BDR_INFO_Obj!=null)
                {
                     // GetMbPlatformId throws NotSupportedException for an unrecognised model; the
                     // catch below turns that into the empty entry.
                     m_MbPlatformID = GetMbPlatformId(BDR_INFO_Obj.ModelName);
                }
                
                // Reached when no board info was read and the stored ID is still NONE. Unlike the
                // other failure exits, this return raises no UI_Event.
                if (m_MbPlatformID == RgbCommon.MBIdentify.NONE)
                {
                    Log_Fun.Save_to_Log("gettingALLUpdatesList", "Motherboard PlatformID is Unknown.");
                    return updateJson;

                }
                // IDs from X570 onward in enum order count as AMD, except TRX50; every other ID
                // counts as INTEL. The vendor then selects the package CSV and the exception
                // rules.
                if ((int)m_MbPlatformID >= (int)RgbCommon.MBIdentify.X570 && m_MbPlatformID != RgbCommon.MBIdentify.TRX50)
                {
                    m_CpuVendor = RgbCommon.PLATFORM.AMD;
                }
                else 
                {
                    m_CpuVendor = RgbCommon.PLATFORM.INTEL;
                }
                
                // The vendor is handed to the table object before Get_Update_ListS does its
                // matching.
                RAW_Table_Info.SetCpuVender(m_CpuVendor);
                //1. Get table info
                
                Get_PackageInfo(m_CpuVendor, m_MbPlatformID, ref packageInfo);
              
                //2. Opend device list 
                Get_Device_List(isDistyVersion);
                //3. Table List
                Get_Driver_Data(isDistyVersion);
                // The non-disty build needs only the device list and packages, so BDR_INFO_Obj may
                // be null there and the model name then goes out empty. Only a null device list
                // fails this check; an empty list from a scan that found nothing passes.
                if (!isDistyVersion)
                {
                    if (Pci_Info_Object == null)
                    {
                        Log_Fun.Save_to_Log("gettingALLUpdatesList", "Pci_Info_Object or BDR_INFO_Obj is EMPTY.");
                        GetFakeDevInfo();
                        return updateJson;
                    }
                    else if (packageInfo == null || packageInfo.Count == 0)
                    {
                        Log_Fun.Save_to_Log("gettingALLUpdatesList", "packageInfo is EMPTY.");
                        GetFakeDevInfo();
                        return updateJson;
                    }

                }
                else
                {
                    // The disty build also requires board info, because the BIOS lookup and the
                    // MBBIOSExtend exception case read BDR_INFO_Obj.
                    if (Pci_Info_Object == null || BDR_INFO_Obj == null)
                    {
                        Log_Fun.Save_to_Log("gettingALLUpdatesList", "Pci_Info_Object or BDR_INFO_Obj is EMPTY.");
                        GetFakeDevInfo();
                        return updateJson;
                    }
                    else if (packageInfo == null || packageInfo.Count == 0)
                    {
                        Log_Fun.Save_to_Log("gettingALLUpdatesList", "packageInfo is EMPTY.");
                        GetFakeDevInfo();
                        return updateJson;
                    }
                }
                

                
                // Fills UpdateItems_List and noUpdateItems from the scanned devices and package
                // rows; a false result publishes the empty entry.
                if (!RAW_Table_Info.Get_Update_ListS(Pci_Info_Object, packageInfo, ref UpdateItems_List, ref noUpdateItems))
                {
                    GetFakeDevInfo();
                    return updateJson;
                }
                
                //Moving Intel Dynamic Tuning to the bottom of the list table
                SortListBySpecialCase(ref UpdateItems_List, ref noUpdateItems);

                //5. Exception Table
                GetExcptionAppInfo(packageInfo, Pci_Info_Object, ref UpdateItems_List, ref noUpdateItems, isDistyVersion);
                // This runs after the exception packages are appended, so the LAN item ends up
                // behind them. The special-case sort above ran before the append, so its item
                // stays ahead of those packages.
                SortListByI225Lan(ref UpdateItems_List, ref noUpdateItems);

                // BIOS items are added only in the disty build and only when board info was read.
                if (BDR_INFO_Obj != null & isDistyVersion)
                {
                    //Change BIOS and Ite-FW the sameway
                    if (Bios_Update_Info == null)
                    {
                        Bios_Update_Info = new Bios_Lib();
                    }
                    // A registry value matching a fixed address switches the BIOS lookup to the
                    // internal server.
                    bool bIsInternalServer = CheckRegInternalServer();
                    Bios_Update_Info.Get_Bois_Update_ItemS_NewRule(BDR_INFO_Obj.ModelName, BDR_INFO_Obj.BiosPartNumber, BDR_INFO_Obj.BiosVersion, ref UpdateItems_List, ref noUpdateItems, bIsInternalServer);

                }


            }
            catch (Exception ex)
            {
                // Any exception, including an unknown model, ends in the empty entry and the
                // constant return value.
                Log_Fun.Save_to_Log("MBUpdate gettingALLUpdatesList exception",ex.Message);
                GetFakeDevInfo();
                return updateJson;
            }

            

            // A successful result is one motherboard entry whose Ext_Desp holds Cap_Update,
            // Update_List (items to install) and Update_List_UpToDate (items already current),
            // each list serialized to JSON.
            newCapabilityDescription.Support_Flag = (long)Capability_Keys.Page_ID_IXTELIO_Update;
            newCapabilityDescription.Device_Category_ID = (byte)IGBT_Device_Category.Motherboard;
            if (isDistyVersion)
            {
                // Device_ID tells subscribers which build produced the list: 1 for disty, 0
                // otherwise.
                newCapabilityDescription.Device_ID = 1;
            }
            else
            {
                newCapabilityDescription.Device_ID = 0;
            }
            if (BDR_INFO_Obj == null)
            {
                newCapabilityDescription.Device_Desp_Name = "";
            }
            else
            {
                newCapabilityDescription.Device_Desp_Name = BDR_INFO_Obj.ModelName;
            }
            newCapabilityDescription.Ext_Desp = new Dictionary<string, string>();
            newCapabilityDescription.Ext_Desp.Add("Cap_Update", "Update_List");

            //Driver List(updates list), string to json encoding
            listJson = Json_Fun.Get_Json_String(UpdateItems_List, typeof(List<UpdateItemInfo>));

            newCapabilityDescription.Ext_Desp.Add("Update_List", listJson);
            listJson = string.Empty;
            listJson = Json_Fun.Get_Json_String(noUpdateItems, typeof(List<UpdateItemInfo>));
            newCapabilityDescription.Ext_Desp.Add("Update_List_UpToDate", listJson);

            newDeviceCapabilityDescriptions.Add(newCapabilityDescription);
            OnUIEvent(newDeviceCapabilityDescriptions);

            return updateJson;
        }
        /// <summary>
        /// Works offline: no HTTP refresh and no BIOS items; the hardware is scanned only when no
        /// earlier query did. It requires a DriverInstall folder next to the application.
        /// </summary>
        private string gettingAllUpdatesList4Local()
        {
            // Returns the same constant string as the online query; the lists reach subscribers
            // through OnUIEvent in the same payload shape.
            string updateJson = string.Empty;
            updateJson = "driverlist";
            List<Device_Capability_Desp> newDeviceCapabilityDescriptions = new List<Device_Capability_Desp>();
            Device_Capability_Desp newCapabilityDescription = new Device_Capability_Desp();
            //initial empty type declaration to make sure that the string not as null  
            List<UpdateItemInfo> UpdateItems_List = new List<UpdateItemInfo>();
            List<UpdateItemInfo> noUpdateItems = new List<UpdateItemInfo>();
            List<PackageInfo> packageInfo = new List<PackageInfo>();
            string listJson;
            try
            {
                // Without the DriverInstall folder next to the executable nothing is scanned; the
                // empty entry is published and then the miss is logged.
                if (!Directory.Exists(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DriverInstall")))
                {
                    GetFakeDevInfo();
                    Log_Fun.Save_to_Log("gettingAllUpdatesList4Local", "DriverInstall folder is NOT exists.");
                    return updateJson;
                }
               
                // Board identity and platform detection work as in the online query, and an
                // unrecognised model throws into the catch below.
                Get_Bdr_Info_fromWMI();
                if (BDR_INFO_Obj != null)
                {
                    m_MbPlatformID = GetMbPlatformId(BDR_INFO_Obj.ModelName);
                }

                if (m_MbPlatformID == RgbCommon.MBIdentify.NONE)
                {
                    Log_Fun.Save_to_Log("gettingAllUpdatesList4Local", "Motherboard PlatformID is Unknown.");
                    return updateJson;

                }
                if ((int)m_MbPlatformID >= (int)RgbCommon.MBIdentify.X570 && m_MbPlatformID != RgbCommon.MBIdentify.TRX50)
                {
                    m_CpuVendor = RgbCommon.PLATFORM.AMD;
                }
                else
                {
                    m_CpuVendor = RgbCommon.PLATFORM.INTEL;
                }

                // The CSV choice depends on the vendor just derived, so this call must follow the
                // platform detection.
                Get_PackageInfo(m_CpuVendor, m_MbPlatformID, ref packageInfo);
                //2. Opend device list 
                Get_Device_List_4Local();
                //3. Table List
                Get_Driver_Data_4Local();
                // Called after the table loader because this path has no HTTP step, and
                // RAW_Table_Info may only exist once Get_Driver_Data_4Local has created it.
                RAW_Table_Info.SetCpuVender(m_CpuVendor);

                // Pci_Info_Object is kept from an earlier query, or filled by the scan above.
                if (Pci_Info_Object == null || BDR_INFO_Obj == null)
                {
                    Log_Fun.Save_to_Log("gettingAllUpdatesList4Local", "Pci_Info_Object or BDR_INFO_Obj is EMPTY.");
                    GetFakeDevInfo();
                    return updateJson;
                }
                else if (packageInfo == null || packageInfo.Count == 0)
                {
                    Log_Fun.Save_to_Log("gettingAllUpdatesList4Local", "packageInfo is EMPTY.");
                    GetFakeDevInfo();
                    return updateJson;
                }

                // Same split into pending and current items as the online query, but with no
                // reordering and no BIOS items.
                if (!RAW_Table_Info.Get_Update_ListS(Pci_Info_Object, packageInfo, ref UpdateItems_List, ref noUpdateItems))
                {
                    GetFakeDevInfo();
                    return updateJson;
                }
                //5. Exception Table
                GetExcptionAppInfoS4Local(packageInfo, Pci_Info_Object, ref UpdateItems_List, ref noUpdateItems);

            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("MBUpdate gettingAllUpdatesList4Local exception", ex.Message);
                GetFakeDevInfo();
                return updateJson;
            }


  
            // The offline result always uses Device_ID 0 but otherwise has the same keys as the
            // online result.
            newCapabilityDescription.Support_Flag = (long)Capability_Keys.Page_ID_IXTELIO_Update;
            newCapabilityDescription.Device_Category_ID = (byte)IGBT_Device_Category.Motherboard;
            newCapabilityDescription.Device_ID = 0;
            if (BDR_INFO_Obj == null)
            {
                newCapabilityDescription.Device_Desp_Name = "";
            }
            else
            {
                newCapabilityDescription.Device_Desp_Name = BDR_INFO_Obj.ModelName;
            }
            newCapabilityDescription.Ext_Desp = new Dictionary<string, string>();
            newCapabilityDescription.Ext_Desp.Add("Cap_Update", "Update_List");

            //Driver List(updates list), string to json encoding
            listJson = Json_Fun.Get_Json_String(UpdateItems_List, typeof(List<UpdateItemInfo>));

            newCapabilityDescription.Ext_Desp.Add("Update_List", listJson);
            listJson = string.Empty;
            listJson = Json_Fun.Get_Json_String(noUpdateItems, typeof(List<UpdateItemInfo>));
            newCapabilityDescription.Ext_Desp.Add("Update_List_UpToDate", listJson);

            newDeviceCapabilityDescriptions.Add(newCapabilityDescription);
            OnUIEvent(newDeviceCapabilityDescriptions);
            return updateJson;
        }
        /// <summary>
        /// Publishes a motherboard entry with the same keys as a real result but with empty strings
        /// in place of the JSON lists and an empty name. Subscribers see this on most failures.
        /// </summary>
        private void GetFakeDevInfo()
        {
            Device_Capability_Desp newDevice_Info = new Device_Capability_Desp();
            List<Device_Capability_Desp> newLists = new List<Device_Capability_Desp>();
           
            newDevice_Info.Support_Flag = (long)Capability_Keys.Page_ID_IXTELIO_Update;
            newDevice_Info.Device_Category_ID = (byte)IGBT_Device_Category.Motherboard;
            newDevice_Info.Device_ID = 0;
            newDevice_Info.Device_Desp_Name = "";
            newDevice_Info.Ext_Desp = new Dictionary<string, string>();
            newDevice_Info.Ext_Desp.Add("Cap_Update", "Update_List");
            string temp = "";

            newDevice_Info.Ext_Desp.Add("Update_List", temp);
            newDevice_Info.Ext_Desp.Add("Update_List_UpToDate", temp);
            newLists.Add(newDevice_Info);
            OnUIEvent(newLists);
        }
        /// <summary>
        /// Reads the stored table version from the 64-bit HKEY_LOCAL_MACHINE view. CreateSubKey
        /// creates the key if it is missing, so a first run yields an absent value. An absent value
        /// and an exception (for example, denied access) both give an empty string.
        /// </summary>
        private string Get_DrvDataVer_From_Registry()
        {
            string strDataVersion = string.Empty;

            try
            {
                var value = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(m_szRegeditPath).GetValue(REG_KEY_DRVDATAVER);

                strDataVersion = value?.ToString();
                if (string.IsNullOrEmpty(strDataVersion))
                {
                    strDataVersion = string.Empty;
                }


            }
            catch (Exception ex)
            {
                strDataVersion = string.Empty;
                Log_Fun.Save_to_Log("Get_DrvData_From_Registry get exception: ", ex.Message);
            }
            return strDataVersion;
        }

        /// <summary>
        /// Writes the version under m_szRegeditPath and returns true only when SetValue completes;
        /// an exception is logged and gives false.
        /// </summary>
        private bool Set_DrvDataVer_to_Registry(string szVersion)
        {
            bool bResult = false;
            // A null or empty version returns false without touching the registry.
            if(string.IsNullOrEmpty(szVersion))
            {
                return bResult;
            }

            try
            {
                var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(m_szRegeditPath);
                key.SetValue(REG_KEY_DRVDATAVER, szVersion);
                bResult = true;



            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Set_DrvData_From_Registry get exception: ", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Sends the stored version to the table object's HTTP check and, when that check succeeds
        /// with a newer version string, stores it back for the next run.
        /// </summary>
        private void Check_DrvData_From_Http(bool isDistyVersion)
        {
            string strDataVersion = string.Empty;
            string strLastDataVersion = string.Empty;
            strDataVersion = Get_DrvDataVer_From_Registry();
            if (string.IsNullOrEmpty(strDataVersion))
            {
                // A fixed default version is sent when none is stored or the read failed.
                strDataVersion = "22090101";
            }
            
            try
            {
                if (RAW_Table_Info == null)
                {
                    RAW_Table_Info = Driver_RAW_Table_Class.CreateInstance(isDistyVersion);
                }
                
                // The registry is updated only when the fetch returns true and reports a non-empty
                // latest version; otherwise the old value stays.
                if(RAW_Table_Info.Get_Driver_Data_from_Http(strDataVersion, ref strLastDataVersion) )
                {
                    if(!string.IsNullOrEmpty(strLastDataVersion))
                    {
                        Set_DrvDataVer_to_Registry(strLastDataVersion);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // A failure drops the table object so the next loader creates a fresh one.
                RAW_Table_Info = null;
                Log_Fun.Save_to_Log("Get_Driver_Data get exception: ", ex.Message);
            }
        }
        /// <summary>
        /// Loads the four raw tables from the build's DrvData folder into RAW_Table_Info, creating
        /// the object first if needed.
        /// </summary>
        private void Get_Driver_Data(bool isDistyVersion)
        {
            string drvData_Path = string.Empty; 
            string DriverDesp_RAW_String = string.Empty;
            // The disty build reads from Lib\LanriNor\DrvData and the other build from DrvData.
            // Both paths end in a separator, so plain concatenation with the file name works.
            if (!isDistyVersion)
            {
                drvData_Path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DrvData\\");

            }
            else
            {
                drvData_Path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lib\\LanriNor\\DrvData\\");

            }
            try
            {
                if (RAW_Table_Info == null)
                {
                    RAW_Table_Info = Driver_RAW_Table_Class.CreateInstance(isDistyVersion);
                }
                // DrvDataBaseFiles must list at least four names in this order. Fewer names throw
                // IndexOutOfRangeException, which the catch turns into a null RAW_Table_Info.
                RAW_Table_Info.DriverDesp_RAW = Driver_Fun.Get_Driver_info(drvData_Path + RAW_Table_Info.DrvDataBaseFiles[0]);
                RAW_Table_Info.DriverTable_RAW = Driver_Fun.Get_Driver_info(drvData_Path + RAW_Table_Info.DrvDataBaseFiles[1]);
                RAW_Table_Info.IDtoDriver_RAW = Driver_Fun.Get_Driver_info(drvData_Path + RAW_Table_Info.DrvDataBaseFiles[2]);
                RAW_Table_Info.PCITable_RAW = Driver_Fun.Get_Driver_info(drvData_Path + RAW_Table_Info.DrvDataBaseFiles[3]);
                
            }
            catch (Exception ex)
            {
                RAW_Table_Info = null;
                Log_Fun.Save_to_Log("Get_Driver_Data get exception: ", ex.Message);
            }
            

        }
        /// <summary>
        /// Offline variant: it always reads the DrvData folder with fixed CSV file names.
        /// </summary>
        private void Get_Driver_Data_4Local()
        {
            string drvData_Path = string.Empty;
            string DriverDesp_RAW_String = string.Empty;
            drvData_Path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DrvData\\");
            
            try
            {
                if (RAW_Table_Info == null)
                {
                    // A missing object is created with the disty flag set to true; an object left
                    // by an earlier query is reused as it is.
                    RAW_Table_Info = Driver_RAW_Table_Class.CreateInstance(true);
                }
                RAW_Table_Info.DriverDesp_RAW = Driver_Fun.Get_Driver_info(drvData_Path + "DriverDesp.csv");
                RAW_Table_Info.DriverTable_RAW = Driver_Fun.Get_Driver_info(drvData_Path + "DriverTable.csv");
                RAW_Table_Info.IDtoDriver_RAW = Driver_Fun.Get_Driver_info(drvData_Path + "IDtoDriver.csv");
                RAW_Table_Info.PCITable_RAW = Driver_Fun.Get_Driver_info(drvData_Path + "PCITable.csv");

            }
            catch (Exception ex)
            {
                RAW_Table_Info = null;
                Log_Fun.Save_to_Log("Get_Driver_Data get exception: ", ex.Message);
            }


        }

        /// <summary>
        /// Maps a model name to one of four platform IDs by substring match. Groups are tested in
        /// order and the first hit wins; for example, a name containing B760 gives Z790. Every
        /// AMD-side name, including TRX50, maps to X670. A null name throws from IndexOf.
        /// </summary>
        public static RgbCommon.MBIdentify GetMbPlatformId(string szMbModelName)
        {
            RgbCommon.MBIdentify mbID = RgbCommon.MBIdentify.NONE;

            if (szMbModelName.IndexOf("Z890") >= 0 ||
                szMbModelName.IndexOf("B860") >= 0)
            {
                mbID = RgbCommon.MBIdentify.Z890;
            }
            else
            if (szMbModelName.IndexOf("Z790") >= 0 ||
                szMbModelName.IndexOf("B760") >= 0)
            {
                mbID = RgbCommon.MBIdentify.Z790;
            }
            else
            if (szMbModelName.IndexOf("Z690") >= 0 ||
                szMbModelName.IndexOf("B660") >= 0 ||
                szMbModelName.IndexOf("H610") >= 0)
            {
                mbID = RgbCommon.MBIdentify.Z690;
            }
            else
            if (szMbModelName.IndexOf("X670") >= 0 ||
                szMbModelName.IndexOf("B650") >= 0 ||
                szMbModelName.IndexOf("A620") >= 0 ||
                szMbModelName.IndexOf("X570") >= 0 ||
                szMbModelName.IndexOf("B550") >= 0 ||
                szMbModelName.IndexOf("TRX50") >= 0 ||
                szMbModelName.IndexOf("X870") >= 0 ||
                szMbModelName.IndexOf("B850") >= 0 ||
                szMbModelName.IndexOf("APM-A520") >= 0)
            {
                mbID = RgbCommon.MBIdentify.X670;
            }

            // A name matching no group throws instead of returning NONE.
            if(mbID == RgbCommon.MBIdentify.NONE)
            {
                throw new System.NotSupportedException();
            }
            return mbID;
        }
        /// <summary>
        /// Scans PCI devices only when no earlier query has already filled Pci_Info_Object.
        /// </summary>
        private void Get_Device_List(bool bIsDistyVersion)
        {
            try
            {
                // The search object is created on every call, even when the cached list means no
                // scan runs.
                Search_MB_Device_Class Device_List = Search_MB_Device_Class.CreateInstance(true);
                if (Pci_Info_Object == null)
                {
                    // The list is created before the scan, so a scan that finds nothing leaves an
                    // empty list, not null, and later queries do not scan again.
                    Pci_Info_Object = new List<PCI_Device_Info>();
                    Device_List.Search_All_Devices();
                    if (Device_List.Devices_List.Count > 0)
                    {
                        foreach (var Dev_Item in Device_List.Devices_List)
                        {
                            Pci_Info_Object.Add(Dev_Item);
                        }


                    }
                }


            }
            catch (Exception ex)
            {
                // Dropping the list after an exception makes the next query scan again.
                Pci_Info_Object = null;
                Log_Fun.Save_to_Log("Get_Device_List get exception: ", ex.Message);
            }


        }
        /// <summary>
        /// The offline query uses the same cached scan as the online one.
        /// </summary>
        private void Get_Device_List_4Local()
        {
            Get_Device_List(false);
        }
        /// <summary>
        /// Reads BIOS part number, BIOS version and model name through three WMI methods on one
        /// ACPI instance under root\WMI, each taking no input and returning its text in the Value
        /// field.
        /// </summary>
        private void Get_Bdr_Info_fromWMI()
        {
            try
            {
                // A new object is built on every call, so BDR_INFO_Obj always reflects the latest
                // read.
                BDR_INFO_Obj = new MB_BDR_Info_Class();

                var wmi = new ManagementObject(@"root\WMI", @"GSA1_ACPIMethod.InstanceName='ACPI\PNP0C14\GSADEV0_0'", null);

                var valueObj = wmi.InvokeMethod("GsaGetFWTagString", null, null);
                // Convert.ToString turns a null Value into an empty string.
                BDR_INFO_Obj.BiosPartNumber = Convert.ToString(valueObj["Value"]);

                valueObj = wmi.InvokeMethod("GsaGetFWVerString", null, null);
                BDR_INFO_Obj.BiosVersion = Convert.ToString(valueObj["Value"]);

                valueObj = wmi.InvokeMethod("GsaGetFWPrjString", null, null);
                BDR_INFO_Obj.ModelName = Convert.ToString(valueObj["Value"]);

                Log_Fun.Save_to_Log("Get_Bdr_Info_fromWMI ", BDR_INFO_Obj.BiosPartNumber    + " : " + BDR_INFO_Obj.BiosVersion   + " : "    + BDR_INFO_Obj.ModelName);

            }
            catch (Exception ex)
            {
                // Any WMI failure leaves BDR_INFO_Obj null, and callers then skip platform
                // detection.
                BDR_INFO_Obj = null;
                Log_Fun.Save_to_Log("Get_Bdr_Info et exception:", ex.Message);
            }


        }
        /// <summary>
        /// Returns true only when the tHttp registry value under m_szRegeditPath equals a fixed
        /// server address, ignoring case. A missing value and an exception both give false.
        /// </summary>
        private bool CheckRegInternalServer()
        {
            bool bResult = false;
            string szValue = string.Empty;
            string szInternalServer = @"https://mb.download.example/FileList/Swhttp/LiveUpdate4_Backup/";
            try
            {
                var value = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(m_szRegeditPath).GetValue(REG_KEY_THTTP);
                szValue = value?.ToString();
                if (szValue == null) 
                {
                    return bResult; 
                }
                if (string.Equals(szValue.ToLower(), szInternalServer.ToLower(), StringComparison.OrdinalIgnoreCase))
                {
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                szValue = string.Empty;
                Log_Fun.Save_to_Log("CheckRegTestServer get exception: ", ex.Message);
            }
            return bResult;
        }
        /// <summary>
        /// Builds the package list from a vendor- or chipset-specific CSV followed by the shared
        /// Package.csv, both in the directory of PackageInfoAssistant's default FilePath. On an
        /// exception packageInfo becomes null, which callers treat like an empty list.
        /// </summary>
        private void Get_PackageInfo(RgbCommon.PLATFORM cpuPlatform, RgbCommon.MBIdentify mbPlatformID,  ref List<PackageInfo> packageInfo)
        {
            PackageInfoAssistant csvReader = new PackageInfoAssistant();
            List<PackageInfo> packageInfo_byCpu = new List<PackageInfo>();
            try
            {
                string szCsvName = string.Empty;
                string szPath = string.Empty;
                string szLocalPath = string.Empty;
                szLocalPath = csvReader.FilePath;
                int idx = szLocalPath.LastIndexOf("\\");
                //Get path
                szPath = szLocalPath.Substring(0, idx);
                // PLATFORM.AMD always reads Package-AMD.csv. Otherwise the Z690 family reads the
                // 600 file, the Z790 family the 700 file, and any other ID, such as Z890, the 800
                // file.
                if(cpuPlatform == RgbCommon.PLATFORM.AMD)
                {
                    szCsvName = "Package-AMD.csv";
                }
                else
                {

                    if (mbPlatformID == RgbCommon.MBIdentify.Z690 ||
                         mbPlatformID == RgbCommon.MBIdentify.Z690_NOMEM ||
                         mbPlatformID == RgbCommon.MBIdentify.Z690_WIFI ||
                         mbPlatformID == RgbCommon.MBIdentify.Z690_NO_ALDERLAKE)
                    {
                        szCsvName = "Package-Intel-600.csv";
                    }
                    else
                    if (mbPlatformID == RgbCommon.MBIdentify.Z790 ||
                        mbPlatformID == RgbCommon.MBIdentify.Z790_NORAMAPID ||
                         mbPlatformID == RgbCommon.MBIdentify.Z790_NONVME ||
                         mbPlatformID == RgbCommon.MBIdentify.Z790_NORAMAPID_NONVME)
                    {
                        szCsvName = "Package-Intel-700.csv";
                    }
                    else
                    {
                        szCsvName = "Package-Intel-800.csv";
                        // This side effect hides the Killer package in GetExcptionAppInfo for the
                        // rest of this instance's life.
                        m_bIsShowDragonFlag = false;
                    }
                   
                }

                
                csvReader.FilePath = System.IO.Path.Combine(szPath, szCsvName);
                // A missing file is only logged; Read still runs on that path.
                if (!File.Exists(csvReader.FilePath))
                {
                    Log_Fun.Save_to_Log("Package info is NOT Exist, the path:", csvReader.FilePath);

                }
                csvReader.Read(ref packageInfo_byCpu);
                // Replaces the caller's list with copies of the rows that carry only these six
                // fields; every other PackageInfo property keeps its default.
                packageInfo = packageInfo_byCpu.Select
                   (s => new PackageInfo()
                   {
                       DriverID = s.DriverID,
                       DisplayName = s.DisplayName,
                       PackageType = s.PackageType,
                       RegistryKeyView = s.RegistryKeyView,
                       RegistryKeyPath = s.RegistryKeyPath,
                       RegistryKeyName = s.RegistryKeyName,
                       
                   }).ToList();
                // A fresh list keeps the shared rows from being read into the platform rows a
                // second time.
                packageInfo_byCpu = new List<PackageInfo>();

                szCsvName = "Package.csv";
                csvReader.FilePath = System.IO.Path.Combine(szPath, szCsvName);
                if (!File.Exists(csvReader.FilePath))
                {
                    Log_Fun.Save_to_Log("Package info is NOT Exist, the path:", csvReader.FilePath);

                }
                csvReader.Read(ref packageInfo_byCpu);

                // Shared rows are appended after the platform-specific rows, so the combined list
                // keeps that order.
                foreach (var it in packageInfo_byCpu)
                {
                    packageInfo.Add(it);
                }
            }
            catch (Exception ex)
            {
                packageInfo = null;
                Log_Fun.Save_to_Log("Get_PackageInfo", ex.Message);
            }

        }
        /// <summary>
        /// Adds separately packaged items whose presence is detected through the registry rather
        /// than through PCI matching. Each package's DriverID, read as an ExceptionDriverID,
        /// decides whether it is checked, and the disty build recognises more IDs.
        /// </summary>
        private void GetExcptionAppInfo(List<PackageInfo> packageInfos, List<PCI_Device_Info> HW_Devices, ref List<UpdateItemInfo> lstUpdateItems, ref List<UpdateItemInfo> noUpdateItems, bool isDistyFlag = true)
        {
            bool bIsNeedCheck = false;
            UpdateItemInfo newUpdateInfos = new UpdateItemInfo();
            RgbCommon.PLATFORM cpuvender = RgbCommon.PLATFORM.NONE;
            string iteDevPath = string.Empty;

            IteDevFw iteDevFw = new IteDevFw(isDistyFlag);

            // A null package list adds nothing.
            if (packageInfos == null)
            {
                return;

            }
            cpuvender = m_CpuVendor;
            foreach (var pack_item in packageInfos)
            {
                bIsNeedCheck = false;
                iteDevPath = string.Empty;
                // Installer packages are skipped; only the other package types can be exception
                // items.
                if (pack_item.PackageType == PackageTypes.InstallerPackage)
                {
                    continue;
                }
                // The non-disty build checks only RSTe, when a matching RAID device is present,
                // and XTU109, on Intel boards that the table object reports as supported.
                if (!isDistyFlag)
                {
                    switch ((ExceptionDriverID)pack_item.DriverID)
                    {
                        case ExceptionDriverID.RSTe:
                            bIsNeedCheck = RAW_Table_Info.Check_RAIDXpert_List(HW_Devices);
                            break;
                        case ExceptionDriverID.XTU109:
                            if (cpuvender == RgbCommon.PLATFORM.INTEL)
                            {
                                if (RAW_Table_Info.CheckXTUSupport())
                                {
                                    bIsNeedCheck = true;
                                }
                            }
                            break;
  
                        default:
                            bIsNeedCheck = false;
                            break;
                    }
                }
                else
                {
                     switch((ExceptionDriverID)pack_item.DriverID)
                     {
                         // These two IDs are always looked up in the disty build.
                         case ExceptionDriverID.UNDERVOLT:
                         case ExceptionDriverID.Mini_Liches:
                            bIsNeedCheck = true;
                             break;
                        case ExceptionDriverID.RSTe:
                            bIsNeedCheck = RAW_Table_Info.Check_RAIDXpert_List(HW_Devices);
                             break;
                        case ExceptionDriverID.Killer:
                            // Killer is checked only while m_bIsShowDragonFlag holds, and then
                            // only when a matching LAN device is present.
                            if (m_bIsShowDragonFlag)
                            {
                                bIsNeedCheck = RAW_Table_Info.Check_RealtekLan_List(HW_Devices);
                            }
                            break;
                        case ExceptionDriverID.CF114:
                            if (RAW_Table_Info.CheckCFSupport())
                            {
                                bIsNeedCheck = true;
                            }
                            break;
                        case ExceptionDriverID.AMDGPIO:
                            if (cpuvender == RgbCommon.PLATFORM.AMD)
                            {
                                bIsNeedCheck = true;
                            }
                            break;
                        case ExceptionDriverID.XTU109:
                            if (cpuvender == RgbCommon.PLATFORM.INTEL)
                            {
                                if (RAW_Table_Info.CheckXTUSupport())
                                {
                                    bIsNeedCheck = true;
                                }
                            }
                            break;
                        //mobo bios extension
                        case ExceptionDriverID.MBBIOSExtend:
                            // BDR_INFO_Obj is non-null here, because the disty query returned
                            // early when it was null.
                            bIsNeedCheck = CheckMBPartNumber(BDR_INFO_Obj.BiosPartNumber);
                            break;

                        default:
                            bIsNeedCheck = false;
                            break;
                    }
                }
                


                if (bIsNeedCheck)
                {
                    // Each checked package is looked up twice: the false call feeds the pending
                    // list and the true call feeds the up-to-date list. A null result is not
                    // added, so a package can land in one list, both lists or neither.
                    newUpdateInfos = RAW_Table_Info.Get_Update_Special_List_By_Registry(pack_item.DriverID, pack_item, false);
                    if (newUpdateInfos != null)
                    {
                        newUpdateInfos.ItemType = UpdateType.SeparatePkg;
                        // UNDERVOLT goes to the front of each list; every other exception item is
                        // appended at the end.
                        if (pack_item.DriverID == (int)ExceptionDriverID.UNDERVOLT)
                        {
                            lstUpdateItems.Insert(0, newUpdateInfos);
                        }
                        else
                        {
                            lstUpdateItems.Add(newUpdateInfos);
                        }


                    }
                    newUpdateInfos = RAW_Table_Info.Get_Update_Special_List_By_Registry(pack_item.DriverID, pack_item, true);
                    if (newUpdateInfos != null)
                    {
                        newUpdateInfos.ItemType = UpdateType.SeparatePkg;
                        if (pack_item.DriverID == (int)ExceptionDriverID.UNDERVOLT)
                        {
                            noUpdateItems.Insert(0, newUpdateInfos);
                        }
                        else
                        {
                            noUpdateItems.Add(newUpdateInfos);
                        }

                    }


                }

            }

            
        }
        /// <summary>
        /// Check MB BIOS Extension case
        /// </summary>
        /// <param name="partnumber"></param>
        private bool CheckMBPartNumber(string partnumber)
        {
            // True only for one fixed BIOS part number, compared ignoring case.
            bool bResult = false;
            if (string.Equals(partnumber.ToUpper(), "8ARPT711", StringComparison.OrdinalIgnoreCase))
            {
                bResult = true;
            }
            return bResult;
        }
        /// <summary>
        /// For each name in SortbySpecial, moves the first matching item to the end of
        /// lstUpdateItems and then searches noUpdateItems for the same name. The loop stops once a
        /// name has been moved in both lists; otherwise it tries the next name. For example, [A, X,
        /// B] with X matching becomes [A, B, X].
        /// </summary>
        private void SortListBySpecialCase(ref List<UpdateItemInfo> lstUpdateItems, ref List<UpdateItemInfo> noUpdateItems)
        {
            bool bIsNeedSort = false;
            int nIndex = 0;
            // An empty update list returns at once, even if noUpdateItems holds a matching name.
            if(lstUpdateItems.Count == 0)
            {
                return;
            }
            foreach (var szSpecialName in SortbySpecial)
            {
                foreach (var item in lstUpdateItems)
                {
                    if (string.Equals(szSpecialName.ToUpper(), item.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        // RemoveAt followed by Add moves the item to the end. The break right
                        // after is required, because advancing a List enumerator after the list
                        // changes throws InvalidOperationException.
                        var cloneItem = lstUpdateItems[nIndex];
                        lstUpdateItems.RemoveAt(nIndex);
                        lstUpdateItems.Add(cloneItem);
                        bIsNeedSort = true;
                    }
                    if (bIsNeedSort)
                    {
                        break;
                    }
                    nIndex++;
                }
                // noUpdateItems is searched only when the name was found in lstUpdateItems.
                if (bIsNeedSort)
                {
                    bIsNeedSort = false;
                    nIndex = 0;
                    foreach (var item in noUpdateItems)
                    {
                        if (string.Equals(szSpecialName.ToUpper(), item.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            var cloneItem = noUpdateItems[nIndex];
                            noUpdateItems.RemoveAt(nIndex);
                            noUpdateItems.Add(cloneItem);
                            bIsNeedSort = true;
                        }
                        if (bIsNeedSort)
                        {
                            break;
                        }
                        nIndex++;
                    }
                }
                // The sort stops only after a name was moved in both lists; otherwise the index is
                // reset and the next name is tried.
                if (bIsNeedSort)
                {
                    break;
                }
                nIndex = 0;

            }
        }
        /// <summary>
        /// Intel I-225 Lan special handling
        /// </summary>
        /// <param name="lstUpdateItems"></param>
        /// <param name="noUpdateItems"></param>
        private void SortListByI225Lan(ref List<UpdateItemInfo> lstUpdateItems, ref List<UpdateItemInfo> noUpdateItems)
        {
            // Same move-to-end pattern as SortListBySpecialCase, applied to LAN_I225_Special. If
            // the first name is moved in both lists, the second name is never checked; if it is
            // found only in lstUpdateItems, the second name is tried as well.
            bool bIsNeedSort = false;
            int nIndex = 0;
            if (lstUpdateItems.Count == 0)
            {
                return;
            }
            foreach (var szSpecialName in LAN_I225_Special)
            {
                foreach (var item in lstUpdateItems)
                {
                    if (string.Equals(szSpecialName.ToUpper(), item.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        var cloneItem = lstUpdateItems[nIndex];
                        lstUpdateItems.RemoveAt(nIndex);
                        lstUpdateItems.Add(cloneItem);
                        bIsNeedSort = true;
                    }
                    if (bIsNeedSort)
                    {
                        break;
                    }
                    nIndex++;
                }
                if (bIsNeedSort)
                {
                    bIsNeedSort = false;
                    nIndex = 0;
                    foreach (var item in noUpdateItems)
                    {
                        if (string.Equals(szSpecialName.ToUpper(), item.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            var cloneItem = noUpdateItems[nIndex];
                            noUpdateItems.RemoveAt(nIndex);
                            noUpdateItems.Add(cloneItem);
                            bIsNeedSort = true;
                        }
                        if (bIsNeedSort)
                        {
                            break;
                        }
                        nIndex++;
                    }
                }
                if (bIsNeedSort)
                {
                    break;
                }
                nIndex = 0;
               
            }
        }
        /// <summary>
        /// Offline counterpart of GetExcptionAppInfo. It recognises only RSTe and XTU109 and uses
        /// the same two registry lookups and list placement.
        /// </summary>
        private void GetExcptionAppInfoS4Local(List<PackageInfo> packageInfos, List<PCI_Device_Info> HW_Devices, ref List<UpdateItemInfo> lstUpdateItems, ref List<UpdateItemInfo> noUpdateItems)
        {
          
            bool bIsNeedCheck = false;
            UpdateItemInfo newUpdateInfos = new UpdateItemInfo();
            RgbCommon.PLATFORM cpuvender = RgbCommon.PLATFORM.NONE;
            string iteDevPath = string.Empty;

            IteDevFw iteDevFw = new IteDevFw(false);

            // A null package list adds nothing.
            if (packageInfos == null)
            {
                return;

            }
            cpuvender = m_CpuVendor;
            
            foreach (var pack_item in packageInfos)
            {
                bIsNeedCheck = false;
                iteDevPath = string.Empty;
                // Installer packages are skipped here as well.
                if (pack_item.PackageType == PackageTypes.InstallerPackage)
                {
                    continue;
                }
                
                
                switch ((ExceptionDriverID)pack_item.DriverID)
                {
                    case ExceptionDriverID.RSTe:
                        bIsNeedCheck = RAW_Table_Info.Check_RAIDXpert_List(HW_Devices);
                        break;
                    case ExceptionDriverID.XTU109:
                        if (cpuvender == RgbCommon.PLATFORM.INTEL)
                        {
                            if (RAW_Table_Info.CheckXTUSupport())
                            {
                                bIsNeedCheck = true;
                            }
                        }
                        break;
  
                    default:
                        bIsNeedCheck = false;
                        break;
                }


                if (bIsNeedCheck)
                {
                    // The false lookup feeds the pending list and the true lookup feeds the
                    // up-to-date list; null results are dropped.
                    newUpdateInfos = RAW_Table_Info.Get_Update_Special_List_By_Registry(pack_item.DriverID, pack_item, false);
                    if (newUpdateInfos != null)
                    {
                        newUpdateInfos.ItemType = UpdateType.SeparatePkg;
                        if (pack_item.DriverID == (int)ExceptionDriverID.UNDERVOLT)
                        {
                            lstUpdateItems.Insert(0, newUpdateInfos);
                        }
                        else
                        {
                            lstUpdateItems.Add(newUpdateInfos);
                        }


                    }
                    newUpdateInfos = RAW_Table_Info.Get_Update_Special_List_By_Registry(pack_item.DriverID, pack_item, true);
                    if (newUpdateInfos != null)
                    {
                        newUpdateInfos.ItemType = UpdateType.SeparatePkg;
                        if (pack_item.DriverID == (int)ExceptionDriverID.UNDERVOLT)
                        {
                            noUpdateItems.Insert(0, newUpdateInfos);
                        }
                        else
                        {
                            noUpdateItems.Add(newUpdateInfos);
                        }

                    }


                }

            }
        }
        /// <summary>
        /// Turns a button press into a SyncUI request chosen by the button's Uid.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {

            int buttonCtrlID = 0;


            // The sender is cast to Button, so other senders throw; a Uid that is not an integer
            // does nothing.
            if (int.TryParse(((Button)(sender)).Uid, out buttonCtrlID))
            {
                switch (buttonCtrlID)
                {
                    // Uid 0 starts the online disty query exactly as an external "Query" request
                    // would.
                    case 0:
                        UI_Ini_Device_Args_Class Device_Info = new UI_Ini_Device_Args_Class();
                        Device_Info.FunctionPage = Capability_Keys.Page_ID_IXTELIO_Update;
                        Device_Info.Ext_Desp = new Dictionary<string, string>();
                        Device_Info.Ext_Desp.Add("Cap_Update", "Query");
                        SyncUI(Device_Info);
                        break;
                }
            }

        }
        public void UICulture(string CurrentUICulture)
        {

        }
        public void Message_handler(int message, IntPtr wParam, IntPtr lParam)
        {

        }
    }
}
