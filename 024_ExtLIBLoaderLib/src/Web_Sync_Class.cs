/*
 * Finds which external libraries have newer builds on the download server and reports the result
 * to the UI. Start_Web_Sync waits for a network connection, fetches the library map and splits it
 * into forced entries, whose class names carry ".FU", and ordinary ones. Create_Update_List then
 * packs them into one Device_Capability_Desp raised through UI_Event. For each requested class,
 * Get_Fource_Update_Info_Json_String downloads that library's ver2.ini, parses it with ReadIni2,
 * checks the installer size with a header request and compares versions with Check_Version. The
 * map lists, the requested class list and both update lists are instance state these steps share
 * without locking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;
using HTTP_LIB;

namespace ExtLIB_Loader_Lib
{
    public class Web_Sync_Class
    {
        /// <summary>
        /// Argument object Start_Web_Sync expects; Lib_List names the classes to check and Fun_Sel
        /// selects the mode (0 at start, 1 when updating the LIB table, per the switch below).
        /// </summary>
        public class Web_Sync_Args_CLass
        {
            public List<string> Lib_List
            {
                get;
                set;
            }

            public int Fun_Sel
            {
                get;
                set;
            }

            public Web_Sync_Args_CLass()
            {
                // Starts non-null so the loop over requested classes sees an empty list rather
                // than failing.
                Lib_List = new List<string>();
            }
        }

        /// <summary>
        /// Values parsed from a library's ver2.ini by ReadIni2; a default instance (Name null)
        /// means the file was missing or incomplete.
        /// </summary>
        public struct VerInfo
        {
            public string Name;
            public string folder;
            public string icon_path;
            public string ver;
            public string Desc;
            public Dictionary<string, string> dicDesc;
            public long size;
            public DateTime dt;
            public int minor;

            public int ApNum;
        }


        /// <summary>
        /// Non-forced map entries, filled by Start_Web_Sync and searched when building the ordinary
        /// update list.
        /// </summary>
        private List<Download_Lib_Map_Class> Map_Obj = new List<Download_Lib_Map_Class>();
        /// <summary>
        /// Forced entries with ".FU" already removed from their class names, e.g. "Foo.FU" is
        /// stored as "Foo".
        /// </summary>
        private List<Download_Lib_Map_Class> Fu_Map_Obj = new List<Download_Lib_Map_Class>();


        private List<String> Lib_Class_List = new List<string>();
        /// <summary>
        /// Entries whose web version is newer than the installed one; Show_Update_List holds every
        /// entry that passed the size check, newer or not. Both are cleared at the start of each
        /// sync.
        /// </summary>
        public List<GBT_Comm_Fun.UpdateItemInfo> Update_List = new List<UpdateItemInfo>();
        public List<GBT_Comm_Fun.UpdateItemInfo> Show_Update_List = new List<UpdateItemInfo>();
        /// <summary>
        /// True only when the map held at least one non-forced entry and no exception occurred.
        /// </summary>
        public bool Web_Sync_OK;
        public event GBT_Capability_Event_delegate UI_Event;


        /// <summary>
        /// Win32 INI reader; copies at most size characters into retVal and writes def there when
        /// the key is absent.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetPrivateProfileString(
           string section,
           string key, string def, StringBuilder retVal,
           int size, string filePath);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetPrivateProfileInt(
           string section,
           string key,
           int def,
           string filePath);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool WritePrivateProfileString(
           string section,
           string key,
           string val,
           string filePath);

        public bool Internet_Check;
        /// <summary>
        /// Probes the address configured under Internet_Check_Addr first and the download server's
        /// GCC/ver2.ini second. It returns false only when both header requests give an empty
        /// second output, or when anything throws.
        /// </summary>
        public static bool Check_Internet_Connection()
        {
            bool Return_Value = true;
            try
            {
                string GVDS_IP = Download_Lib_Class.Get_DL_Server_Addr();
                string FullPath;
                int size;
                HTTP_DL_LIB.Get_File_Header_VIA_HTTP(Tool_Fun.Get_From_Key("Internet_Check_Addr", "https://google.com"), out size, out FullPath);
                if (FullPath.Length == 0)
                {
                    HTTP_DL_LIB.Get_File_Header_VIA_HTTP(GVDS_IP + "GCC/ver2.ini", out size, out FullPath);
                    if (FullPath.Length == 0)
                    {
                        Return_Value = false;
                        Log_Fun.Save_to_Log("Check_Internet_Connection", "No internet Connection");
                    }
                }
            }
            catch (Exception ex)
            {
                Return_Value = false;
                Log_Fun.Save_to_Log("Check_Internet_Connection", ex.Message);
            }
            return Return_Value;
        }

        public void Start_Web_Sync(Object Thread_Args)
        {
            List<GBT_Comm_Fun.Device_Capability_Desp> Output_List = new List<Device_Capability_Desp>();
            Update_List.Clear();
            Show_Update_List.Clear();
            int Fun_Sel = 0;
            try
            {
                //Step 1 Check Internet Connection
                Internet_Check = false;
                // Blocks the calling thread, retrying every 10 seconds, until a probe succeeds;
                // Internet_Check stays false meanwhile so callers can poll it.
                while (! Check_Internet_Connection())
                {
                    System.Threading.Thread.Sleep(10000);
                }
                Internet_Check = true;

                // A wrong argument type throws here, which the catch turns into Web_Sync_OK =
                // false while Fun_Sel is still 0.
                Web_Sync_Class.Web_Sync_Args_CLass Para_list = (Web_Sync_Class.Web_Sync_Args_CLass)Thread_Args;
                Fun_Sel = Para_list.Fun_Sel;
                Lib_Class_List = Para_list.Lib_List;               
                Web_Sync_OK = false;
                Log_Fun.Save_to_Log("[MSG 007]", "Start_Web_Sync:Get lib info from WEB");
                Map_Obj = Download_Lib_Class.Get_Map_File(false);

                // IndexOf finds ".FU" anywhere in the name, not just at the end, and Replace
                // removes every occurrence.
                Fu_Map_Obj = Map_Obj.FindAll(X => (X.Class_name.IndexOf(".FU") != -1));
                //Remove ".FU"
                if (Fu_Map_Obj.Count != 0)
                {
                    Fu_Map_Obj = Fu_Map_Obj.ConvertAll(X => new Download_Lib_Map_Class{ Class_name = X.Class_name.Replace(".FU", ""),LIB=X.LIB});
                }

                //Remove ".FU"
                Map_Obj = Map_Obj.FindAll(X => (X.Class_name.IndexOf(".FU") == -1));
                if (Map_Obj.Count != 0)
                {
                    Web_Sync_OK = true;
                }
            }
            catch (Exception ex)
            {
                Web_Sync_OK = false;
            }
            finally
            {
                // A failed start sync is reported as mode 1, so the UI receives the same shape of
                // result either way. The event fires from finally on every path, success or not.
                switch (Fun_Sel)
                {
                    case 0://For Start
                        if (Web_Sync_OK == false)
                        {
                            Fun_Sel = 1;
                        }
                        break;
                    case 1://For Update LIB Table
                        if (Web_Sync_OK == false)
                        {

                        }
                        break;

                }

                Output_List = Create_Update_List(Fun_Sel);
                // Output_List is null when Create_Update_List threw, and subscribers receive that
                // null.
                UI_Event?.Invoke(Output_List);

            }

        }
        /// <summary>
        /// Builds the single "LIB Update" descriptor. Forced entries win when any of them yields a
        /// newer version (Fource_Flag "1"). Otherwise both update lists are cleared and rebuilt
        /// from the ordinary map (Fource_Flag "0"). The Fun_Sel key carries the mode back to the
        /// UI, forced to 0 when a forced update exists.
        /// </summary>
        private List<Device_Capability_Desp> Create_Update_List(int Fun_Sel)
        {
            List<Device_Capability_Desp> Return_Value = new List<Device_Capability_Desp>();
            Device_Capability_Desp Temp_var = new Device_Capability_Desp();
            try
            {
                Temp_var.Support_Flag = 64;
                Temp_var.Device_Category_ID = -1;
                Temp_var.Device_ID = 0;
                Temp_var.Device_Desp_Name = "LIB Update";
                Temp_var.Ext_Desp = new Dictionary<string, string>();
                if (Fu_Map_Obj.Count != 0)
                {
                    Temp_var.Ext_Desp = Get_Fource_Update_Info_Json_String(true, Fu_Map_Obj);
                    // Update_List was cleared at the start of the sync, so any entry here came
                    // from the forced pass just above.
                    if (Update_List.Count != 0)
                    {
                        Temp_var.Ext_Desp.Add("Fource_Flag", "1");
                        Fun_Sel = 0;
                    }
                    else
                    {
                        // Clearing first keeps forced entries that were up to date out of the
                        // ordinary result, because the next call appends to these lists.
                        Update_List.Clear();
                        Show_Update_List.Clear();
                        Temp_var.Ext_Desp = Get_Fource_Update_Info_Json_String(false, Map_Obj);
                        Temp_var.Ext_Desp.Add("Fource_Flag", "0");
                    }

                }
                else
                {
                    Temp_var.Ext_Desp = Get_Fource_Update_Info_Json_String(false, Map_Obj);
                    Temp_var.Ext_Desp.Add("Fource_Flag", "0");
                }


                Temp_var.Ext_Desp.Add("Fun_Sel", Fun_Sel.ToString());
                Return_Value.Add(Temp_var);
            }
            catch (Exception ex)
            {
                Return_Value = null;
                Log_Fun.Save_to_Log("", ex.Message);
            }
            return Return_Value;
        }

        /// <summary>
        /// For every requested class with a map entry, downloads
        /// &lt;server&gt;GCC/&lt;LIB&gt;/ver2.ini, checks it, and builds an UpdateItemInfo. It
        /// returns JSON for both lists under "Update_List" and "Update_List_UpToDate", using empty
        /// strings when a list is empty or an exception occurred.
        /// </summary>
        private Dictionary<string, string> Get_Fource_Update_Info_Json_String(bool Fource_Flag, List<Download_Lib_Map_Class> Search_Map_Obj)
        {
            Dictionary<string, string> Return_Value = new Dictionary<string, string>();
            try
            {
                string GVDS_IP = Download_Lib_Class.Get_DL_Server_Addr();
                string FileName = "";
                string FullPath = "";
                int HttpCode;
                string szError = string.Empty;
                foreach (string Lib_Class_Name in Lib_Class_List)
                {
                    Log_Fun.Save_to_Log("Get_Update_Info_Json_String() ", Lib_Class_Name);
                    // CompareTo is culture-aware and must return 0, so class names have to match
                    // exactly apart from culture rules; unlisted classes are skipped.
                    Download_Lib_Map_Class Temp_Class = Search_Map_Obj.Find(X => X.Class_name.CompareTo(Lib_Class_Name) == 0);
                    if (Temp_Class != null)
                    {
                        string uri_0 = GVDS_IP + "GCC/" + Temp_Class.LIB + "/ver2.ini";
                        // The downloaded INI is saved per class under the application's
                        // LIB\Download folder, overwriting the copy from any earlier sync.
                        FileName = AppDomain.CurrentDomain.BaseDirectory + "LIB\\Download\\" + Temp_Class.Class_name + "_ver2.ini";
                        int File_Len = (int)HTTP_DL_LIB.Get_File_By_HTTP_Request_2(uri_0, FileName);
                        if (File_Len != 0)
                        {
                            Web_Sync_Class.VerInfo ap_info = ReadIni2(FileName);
                            // Rejects an INI that failed to parse (Name null) or that describes a
                            // different library than the map entry names.
                            if ((ap_info.Name != null) && (ap_info.Name.CompareTo(Temp_Class.LIB) == 0))
                            {
                                FullPath = GVDS_IP + "GCC/" + Temp_Class.LIB + "/" + Temp_Class.LIB + "_" + ap_info.ver + ".exe";
                                HTTP_DL_LIB.Get_File_Header_VIA_HTTP(FullPath, out HttpCode, out szError);

                                // The header request's integer output must be nonzero and equal
                                // the Size from the INI; otherwise the entry is only logged.
                                if ((HttpCode != 0) && (HttpCode == ap_info.size))
                                {
                                    GBT_Comm_Fun.UpdateItemInfo Temp_UpdateItemInfo = new GBT_Comm_Fun.UpdateItemInfo();

                                    Temp_UpdateItemInfo.FileSize = Get_Size_Str((int)ap_info.size);
                                    Temp_UpdateItemInfo.GroupName = GBT_Comm_Fun.UpdateGroup.System;
                                    Temp_UpdateItemInfo.isSelected = true;
                                    Temp_UpdateItemInfo.ItemDescription = new GBT_Comm_Fun.DetailInformation();
                                    Temp_UpdateItemInfo.ItemDescription.Category = GBT_Comm_Fun.UpdateType.Others;
                                    Temp_UpdateItemInfo.ItemDescription.Descriptions = ap_info.dicDesc["eng"];
                                    Temp_UpdateItemInfo.ItemDescription.FileSize = (ap_info.size).ToString();
                                    Temp_UpdateItemInfo.ItemDescription.ProductType = GBT_Comm_Fun.Category_ID_Enum.ALL_Device;
                                    Temp_UpdateItemInfo.ItemDescription.ReleasedDate = (ap_info.dt).ToShortDateString();
                                    Temp_UpdateItemInfo.ItemDescription.Version = ap_info.ver;
                                    Temp_UpdateItemInfo.ItemType = GBT_Comm_Fun.UpdateType.Others;
                                    Temp_UpdateItemInfo.Link = FullPath;
                                    Temp_UpdateItemInfo.Name = ap_info.Desc;
                                    Temp_UpdateItemInfo.NewVersion = ap_info.ver;
                                    Temp_UpdateItemInfo.Product = GBT_Comm_Fun.Category_ID_Enum.ALL_Device;
                                    if (ap_info.Name.CompareTo("GBT_Notebook") == 0)
                                    {
                                        Temp_UpdateItemInfo.RequireRestart = true;
                                    }
                                    else
                                    {
                                        Temp_UpdateItemInfo.RequireRestart = false;
                                    }
                                    // The installed version comes from the loader; Check_Version
                                    // treats "N/A" as not installed.
                                    Temp_UpdateItemInfo.Version = GCC_Lib_Loader_Class.Get_Ext_WIN32_LIB_Current_Version(Temp_Class.LIB);

                                    if (Check_Version(Temp_UpdateItemInfo.NewVersion, Temp_UpdateItemInfo.Version))
                                    {
                                        Update_List.Add(Temp_UpdateItemInfo);
                                    }
                                    // Every entry that passed the size check is shown, even when
                                    // it is not newer.
                                    Show_Update_List.Add(Temp_UpdateItemInfo);
                                    Log_Fun.Save_to_Log("Get_Update_Info_Json_String() OK ", "Installed Lib:" + Temp_Class.LIB + " CurrentVersion:" + Temp_UpdateItemInfo.Version + " WebVersion:" + Temp_UpdateItemInfo.NewVersion);

                                }
                                else
                                {
                                    Log_Fun.Save_to_Log("Get_Update_Info_Json_String() Fail-Size not Correct ", "Installed Lib:" + Temp_Class.LIB + " F_size:" + HttpCode.ToString() + " AP_info.size:" + ap_info.size.ToString() + " AP_info.ver:" + ap_info.ver);
                                }
                            }
                        }
                    }
                }

                //Create Return Json Description
                if (Update_List.Count != 0)
                {
                    Return_Value.Add("Update_List", Json_Fun.Get_Json_String(Update_List, typeof(List<GBT_Comm_Fun.UpdateItemInfo>)));
                }
                else
                {
                    Return_Value.Add("Update_List", "");
                }
                if (Show_Update_List.Count != 0)
                {
                    Return_Value.Add("Update_List_UpToDate", Json_Fun.Get_Json_String(Show_Update_List, typeof(List<GBT_Comm_Fun.UpdateItemInfo>)));
                }
                else
                {
                    Return_Value.Add("Update_List_UpToDate", "");
                }
            }
            catch (Exception ex)
            {
                Return_Value.Clear();
                Return_Value.Add("Update_List", "");
                Return_Value.Add("Update_List_UpToDate", "");
                Log_Fun.Save_to_Log("", ex.Message);
            }

            return Return_Value;
        }

        /// <summary>
        /// Uses integer division and strict thresholds. 1500000 gives "1MB"; exactly 1048576 is not
        /// above the MB limit and gives "1024KB"; 1024 gives "1024Byte".
        /// </summary>
        private string Get_Size_Str(int Size_Byte)
        {
            string Retrun_Value = "";
            if (Size_Byte > (1024 * 1024))
            {
                Retrun_Value = (Size_Byte / (1024 * 1024)).ToString() + "MB";
            }
            else if (Size_Byte > (1024))
            {
                Retrun_Value = (Size_Byte / (1024)).ToString() + "KB";
            }
            else
            {
                Retrun_Value = (Size_Byte).ToString() + "Byte";
            }

            return Retrun_Value;
        }

        /// <summary>
        /// True when NVERSION is newer than CVERSION. Parts are compared numerically as
        /// Major.Minor.Build.Revision, so "1.2.10" vs "1.2.9" becomes (1,2,10,0) vs (1,2,9,0) and
        /// returns true. Equal versions return false.
        /// </summary>
        private bool Check_Version(string NVERSION, string CVERSION)
        {
            bool Return_Value = false;
            try
            {
                string[] sAry = NVERSION.Split('.');
                string[] cAry = CVERSION.Split('.');

                int m;
                int n;

                //Item0 Major
                int N0 = 0;
                int C0 = 0;
                //Item1 Minor
                int N1 = 0;
                int C1 = 0;

                //Item2 Build
                int N2 = 0;
                int C2 = 0;

                //Item3 Revision
                int N3 = 0;
                int C3 = 0;


                //For Web data error format protect
                if (sAry.Length != cAry.Length)
                {
                    if (CVERSION.CompareTo("N/A") == 0)
                    {
                        Return_Value = true;
                    }
                    else
                    {
                        Return_Value = false;
                    }

                }
                else
                {
                    for (int i = 0; i < sAry.Length; i++)
                    {
                        // A part that fails to parse on either side leaves both slots at 0, and
                        // parts beyond the fourth are ignored.
                        if (int.TryParse(sAry[i], out m) && int.TryParse(cAry[i], out n))
                        {

                            switch (i)
                            {
                                case 0:
                                    N0 = m;
                                    C0 = n;
                                    break;
                                case 1:
                                    N1 = m;
                                    C1 = n;
                                    break;
                                case 2:
                                    N2 = m;
                                    C2 = n;
                                    break;
                                case 3:
                                    N3 = m;
                                    C3 = n;
                                    break;
                            }
                        }
                    }
                    // A negative part makes the Version constructor throw, which the catch turns
                    // into false.
                    var Newdate = new Version(N0, N1, N2, N3);
                    var CurrentDate = new Version(C0, C1, C2, C3);
                    if (Newdate.CompareTo(CurrentDate) > 0)
                    {
                        Return_Value = true;
                    }
                }                
            }
            catch (Exception ex)
            {
                Return_Value= false;
            }
            return Return_Value;

        }

        /// <summary>
        /// Reads the [Info] and [Description] sections with the Win32 INI API into a 512-character
        /// buffer reused for every key, so longer values are cut short. A missing file, or a
        /// missing ApName, Ver or ApNum, returns a default VerInfo whose Name is null.
        /// </summary>
        private VerInfo ReadIni2(string fullPath)
        {
            VerInfo verinfo;
            verinfo = new VerInfo();

            StringBuilder stringbuilder0 = new StringBuilder(512);

            if (!File.Exists(fullPath))
            {
                verinfo = new VerInfo();
                return verinfo;
            }

            try
            {
                GetPrivateProfileString("Info", "ApName", "unknown", stringbuilder0, 512, fullPath);
                verinfo.dicDesc = new Dictionary<string, string>();
                verinfo.Name = stringbuilder0.ToString();
                if (verinfo.Name == "unknown")
                {
                    verinfo = new VerInfo();
                    return verinfo;
                }

                GetPrivateProfileString("Info", "Ver", "unknown", stringbuilder0, 512, fullPath);
                verinfo.ver = stringbuilder0.ToString();
                if (verinfo.ver == "unknown")
                {
                    verinfo = new VerInfo();
                    return verinfo;
                }

                verinfo.ApNum = GetPrivateProfileInt("Info", "ApNum", -1, fullPath);
                if (verinfo.ApNum == -1)
                {
                    verinfo = new VerInfo();
                    return verinfo;
                }

                GetPrivateProfileString("Info", "DisplayName", "Examplesoft LIB", stringbuilder0, 512, fullPath);
                verinfo.Desc = stringbuilder0.ToString();

                GetPrivateProfileString("Info", "Size", "0", stringbuilder0, 512, fullPath);
                // TryParse leaves size at 0 when the value is not a number; the caller's size
                // comparison then rejects the entry.
                long.TryParse(stringbuilder0.ToString(), out verinfo.size);

                GetPrivateProfileString("Info", "Date", "0", stringbuilder0, 512, fullPath);

                // An unparseable or absent date falls back to today so ReleasedDate always has a
                // value.
                if (!DateTime.TryParse(stringbuilder0.ToString(), out verinfo.dt))
                {
                    verinfo.dt = DateTime.Today;
                }

                //Add English Description
                GetPrivateProfileString("Description", "eng", "unknown", stringbuilder0, 512, fullPath);
                string Desc = stringbuilder0.ToString();
                verinfo.dicDesc.Add("eng", Desc);
                //Syc to all language;
                GetPrivateProfileString("Description", "ara", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("ara", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "chs", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("chs", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "cht", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("cht", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "fra", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("fra", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "ger", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("ger", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "ind", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("ind", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "ita", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("ita", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "jap", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("jap", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "kor", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("kor", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "per", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("per", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "pol", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("pol", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "por", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("por", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "rus", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("rus", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "spa", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("spa", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "swe", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("swe", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "tha", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("tha", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "tur", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("tur", stringbuilder0.ToString());
                GetPrivateProfileString("Description", "vie", Desc, stringbuilder0, 512, fullPath);
                verinfo.dicDesc.Add("vie", stringbuilder0.ToString());
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("ReadIni2", ex.Message);
                // Any exception yields an empty VerInfo, which the caller rejects through the null
                // Name check.
                verinfo = new VerInfo();
                return verinfo;
            }


            return verinfo;

        }
    }
}
