/*
 * Builds BIOS update entries for one motherboard by downloading a version ini from the software
 * server, reading the newest BIOS version listed for the part number, building the zip download
 * URL and asking its size through an HTTP header request. If the ini path fails, two other letter
 * cases of the same path are tried. After a successful ini download, an entry is added to
 * noUpdateItems. A second entry goes to lstUpdateItems only when the file size is non-zero, the
 * part number is not excepted, and the web version is newer or the local version is "T0d".
 * Exceptions are logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using GBT_Comm_Fun;
using HTTP_LIB;
using GCC_Main_COMM_Fun;

using System.Runtime.InteropServices;
using System.Text.RegularExpressions;


namespace MB_Update_Lib
{
    public class Bios_Lib
    {
        /// <summary>
        /// Capacity of the buffer that receives the version string read from the ini.
        /// </summary>
        private const int BufLen = 512;

        /// <summary>
        /// Relative to Tool_Fun.Web_Addr_SW; the fallback attempts request "Ver2.ini" and then
        /// "VER2.ini" under the same folder.
        /// </summary>
        const string m_szWebVerIni = "BIOS/ver2.ini";
        /// <summary>
        /// Resolved against the application base directory, and every download attempt writes to
        /// this same file.
        /// </summary>
        const string m_szLocalBiosIni = @"LIB\Download\BIOS.ini";

        /// <summary>
        /// Part numbers that never get an update offer, even when a newer file exists; matching
        /// ignores case.
        /// </summary>
        List<string> ExceptionMbPartnumber { get; set; }
        public Bios_Lib()
        {
            ExceptionMbPartnumber = new List<string>() { "8ASTP001" };
        }
        /// <summary>
        /// Only the first, successful-download branch uses bInternalServer to pick Web_Addr_SW as
        /// the zip base. Both fallback branches always use Web_Addr_BIOS. The lists are only
        /// appended to, so existing items stay.
        /// </summary>
        public void Get_Bois_Update_ItemS_NewRule(string Model_name, string Part_number, string Version, ref List<UpdateItemInfo> lstUpdateItems, ref List<UpdateItemInfo> noUpdateItems, bool bInternalServer )
        {
            try
            {
                StringBuilder m_szBuff = new StringBuilder(BufLen);
                var iniURL = string.Empty;
                var TAR_File = string.Empty;

                
                var BIOS_File_Url = "";
                var Web_ver = "";//web_version
                string BIOS_File_Time;
                int BIOS_File_Size =0;

                // Example: "B450 AORUS" becomes "b450-aorus", the model segment of the zip file
                // name.
                string sLowerModel = Model_name.Replace(" ", "-").ToLower();

                iniURL = Tool_Fun.Web_Addr_SW + m_szWebVerIni;
                TAR_File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, m_szLocalBiosIni);
                Log_Fun.Save_to_Log("Get_Bois_Update_ItemS_NewRule iniURL = ", iniURL);
                Log_Fun.Save_to_Log("Get_Bois_Update_ItemS_NewRule TarFile = ", TAR_File);
                // A non-zero return is treated as a successful download; zero moves on to the next
                // spelling of the ini path.
                if (HTTP_DL_LIB.Get_File_By_HTTP_Request_2(iniURL, TAR_File) != 0)
                {
                    //get bios ver from config ini
                    Tool_Fun.GetPrivateProfileString(Part_number, "BIOSVer0", "F0", m_szBuff, BufLen, TAR_File);
                    // If the part number section or the BIOSVer0 key is missing, the default "F0"
                    // is used, and the URL is built for version f0.
                    Web_ver = m_szBuff.ToString();
                    
                    // internal server
                    if (bInternalServer)
                    {
                        // Example: model "B450 AORUS", part "8AB01", version "F50" gives a name of
                        // mb_bios_b450-aorus_8ab01_f50.zip.
                        BIOS_File_Url = Tool_Fun.Web_Addr_SW + "/BIOS/mb_bios_" + sLowerModel + "_" + Part_number.ToLower() + "_" + Web_ver.ToLower() + ".zip";
                    }
                    else
                    {
                        BIOS_File_Url = Tool_Fun.Web_Addr_BIOS + "mb_bios_" + sLowerModel + "_" + Part_number.ToLower() + "_" + Web_ver.ToLower() + ".zip";
                        
                    }
                    Log_Fun.Save_to_Log("Get_Bois_Update_ItemS_NewRule BIOS_File_Url = ", BIOS_File_Url);
                    // A size of 0 is taken to mean that no downloadable file was found, and it
                    // blocks the update entry below.
                    HTTP_DL_LIB.Get_File_Header_VIA_HTTP(BIOS_File_Url, out BIOS_File_Size,out BIOS_File_Time);
                    // Recorded whatever the size or version comparison is, so noUpdateItems lists
                    // what the server offers.
                    Set_Bios_Item(Model_name, Version, Web_ver, BIOS_File_Url, BIOS_File_Size, ref noUpdateItems);

                    bool bException = false;
                    foreach (string item in ExceptionMbPartnumber)
                    {
                        // The loop does not stop at a match; it only sets the flag, so duplicates
                        // in the list are harmless.
                        if (string.Equals(item.ToLower(), Part_number.ToLower(), StringComparison.OrdinalIgnoreCase))
                        {
                            bException = true;
                        }
                    }

                    if (BIOS_File_Size != 0 && false == bException)
                    {
                        // Example: web "F50" and local "F41" compare as 50 > 41 and give 1. Equal
                        // versions give -1, so no entry is added. Local "T0d" forces an entry
                        // whatever the web version is.
                        if (CompareBiosVer(Web_ver, Version) > 0 || Version.Equals("T0d"))
                        {
                            Set_Bios_Item(Model_name, Version, Web_ver, BIOS_File_Url, BIOS_File_Size, ref lstUpdateItems);
                        }
                    }                        
                }
                else
                {
                    // Second attempt with a different capitalisation of the ini name, for servers
                    // whose paths are case-sensitive.
                    iniURL = Tool_Fun.Web_Addr_SW + "BIOS/Ver2.ini";
                    if (HTTP_DL_LIB.Get_File_By_HTTP_Request_2(iniURL, TAR_File) != 0)
                    {
                        //get bios ver from config ini
                        Tool_Fun.GetPrivateProfileString(Part_number, "BIOSVer0", "F0", m_szBuff, BufLen, TAR_File);
                        Web_ver = m_szBuff.ToString();
                        BIOS_File_Url = Tool_Fun.Web_Addr_BIOS + "mb_bios_" + sLowerModel + "_" + Part_number.ToLower() + "_" + Web_ver.ToLower() + ".zip";

                        HTTP_DL_LIB.Get_File_Header_VIA_HTTP(BIOS_File_Url, out BIOS_File_Size, out BIOS_File_Time);
                        Set_Bios_Item(Model_name, Version, Web_ver, BIOS_File_Url, BIOS_File_Size, ref noUpdateItems);
                        bool bException = false;
                        foreach (string item in ExceptionMbPartnumber)
                        {
                            if (string.Equals(item.ToLower(), Part_number.ToLower(), StringComparison.OrdinalIgnoreCase))
                            {
                                bException = true;
                            }
                        }

                        if (BIOS_File_Size != 0 && false == bException)
                        {
                            if (CompareBiosVer(Web_ver, Version) > 0 || Version.Equals("T0d"))
                            {
                                Set_Bios_Item(Model_name, Version, Web_ver, BIOS_File_Url, BIOS_File_Size, ref lstUpdateItems);
                            }
                        }
                    }
                    else
                    {                        
                        // Last attempt. If this also fails, neither list gets an entry and nothing
                        // is logged.
                        iniURL = Tool_Fun.Web_Addr_SW + "BIOS/VER2.ini";
                        if (HTTP_DL_LIB.Get_File_By_HTTP_Request_2(iniURL, TAR_File) != 0)
                        {
                            //get bios ver from config ini
                            Tool_Fun.GetPrivateProfileString(Part_number, "BIOSVer0", "F0", m_szBuff, BufLen, TAR_File);
                            Web_ver = m_szBuff.ToString();
                            BIOS_File_Url = Tool_Fun.Web_Addr_BIOS + "mb_bios_" + sLowerModel + "_" + Part_number.ToLower() + "_" + Web_ver.ToLower() + ".zip";

                            HTTP_DL_LIB.Get_File_Header_VIA_HTTP(BIOS_File_Url, out BIOS_File_Size, out BIOS_File_Time);
                            Set_Bios_Item(Model_name, Version, Web_ver, BIOS_File_Url, BIOS_File_Size, ref noUpdateItems);
                            bool bException = false;
                            foreach (string item in ExceptionMbPartnumber)
                            {
                                if (string.Equals(item.ToLower(), Part_number.ToLower(), StringComparison.OrdinalIgnoreCase))
                                {
                                    bException = true;
                                }
                            }

                            if (BIOS_File_Size != 0 && false == bException)
                            {
                                if (CompareBiosVer(Web_ver, Version) > 0 || Version.Equals("T0d"))
                                {
                                    Set_Bios_Item(Model_name, Version, Web_ver, BIOS_File_Url, BIOS_File_Size, ref lstUpdateItems);
                                }
                            }
                        }
                    }
                }
               
            }
            catch (Exception e)
			{
                // Only the message is logged; items already added to either list before the
                // failure stay there.
                Log_Fun.Save_to_Log("Get_Bois_Update_ItemS_NewRule get exception: ", e.Message);
            }
        }
        /// <summary>
        /// Returns 0 when either string is empty or does not start with 'F', so such versions never
        /// pass the "&gt; 0" test. Otherwise the digits are stripped out and compared: "F5a"
        /// becomes 5. A parse that fails or overflows leaves 0.
        /// </summary>
        private int CompareBiosVer(string szWeb, string szLocal)
        {
            int sComepare = 0;
            int iWebVersion =0 , iLocalVersion = 0;

            if (szWeb.Length <= 0 || szLocal.Length <= 0)
                return sComepare;

            if (szWeb[0] != 'F' || szLocal[0] != 'F')
                return sComepare;

            try
            {
                int.TryParse(Regex.Replace(szWeb, "[^0-9]", "") ,out iWebVersion);
                int.TryParse(Regex.Replace(szLocal, "[^0-9]", ""), out iLocalVersion);
            }
            catch (Exception e)
            {
                Log_Fun.Save_to_Log("CompareBiosVer get exception: ", e.Message);
            }
            finally
            {
                // Runs in finally, so a result of 1 or -1 is still set if the regex step throws.
                // Ties and older web versions both give -1.
                sComepare = (iWebVersion > iLocalVersion) ? 1 : -1;
            }

            

            return sComepare;
        }
        /// <summary>
        /// Builds one unselected BIOS entry that needs a restart and appends it to the list passed
        /// in. Version holds the installed version, and NewVersion holds the server version.
        /// </summary>
        void Set_Bios_Item(string Model_name, string Version, string Web_ver, string BIOS_File_Url, int Size, ref List<UpdateItemInfo> lstUpdateItems)
        {

            var item = new UpdateItemInfo();
            item.GroupName = UpdateGroup.Bios;
            item.isSelected = false;
            item.ItemType = UpdateType.BIOSType;
            item.Product = Category_ID_Enum.Mb_Coreware;
            item.RequireRestart = true;
            item.Status = new StatusInfo();

            // A size of 0 is still formatted and stored, because entries for noUpdateItems are
            // built before the size is checked.
            item.FileSize = Tool_Fun.Get_Size_Str(Size);

            item.ItemDescription = new DetailInformation
            {
                Category = UpdateType.BIOSType,
                ProductType = Category_ID_Enum.Mb_Coreware,
                Descriptions = Model_name,
                Version = Version,
                ReleasedDate = "",
                FileSize = item.FileSize
            };

            // Replaces the blank status assigned above, so each entry starts as UnDone with zero
            // progress.
            item.Status = new StatusInfo()
            {
                StatusMsg = SetupStatus.UnDone,
                ProgressValue = 0
            };

            // Example: "B450 AORUS" with installed version "F41" gives the name "B450 AORUS F41";
            // the model keeps its spaces and case here.
            item.Name = Model_name + " " + Version;
            item.Version = Version;
            item.NewVersion = Web_ver;

            item.Link = BIOS_File_Url;

            lstUpdateItems.Add(item);
        }
    }
}
