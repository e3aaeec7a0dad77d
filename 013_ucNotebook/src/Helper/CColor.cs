/*
 * Finds the notebook's built-in or DisplayPort panel, matches it to a Windows monitor device, and
 * manages that monitor's color settings. It copies per-panel .icm files into the system color
 * directory, attaches and detaches color profiles, reads the current profile, and writes the blue
 * channel of the gamma ramp. Most public methods first call GetPanelID to get the monitor device
 * path. They then walk every adapter and each monitor under it, matching the seven characters at
 * index 12 of that path against the seven at index 8 of the monitor's DeviceID. A match stores the
 * monitor DeviceID in the tcPanelName field and opens a DC on its adapter, and the association
 * calls later in the same method rely on both. SetBlueHue and GetBlueHue encode one number in the
 * blue ramp's step size, so a value written by one is read back by the other.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using static ucNotebook.Helper.CColor;

namespace ucNotebook.Helper
{
    class CColor
    {
        public ulong MAX_PATH = 260;           // Size of Icm Filename Length...
        /// <summary>
        /// Set by the constructor to true when a file named GGG_ plus the seven-character panel id
        /// plus .icc already exists in the system color directory. It is left false when the
        /// constructor takes the CoreX14 branch or finds no panel.
        /// </summary>
        public bool m_bPantone;
        public bool m_bInternal;
        /// <summary>
        /// True when the per-panel folder under the application's color library exists for the
        /// current panel size and panel id. The constructor sets it only on its profile-copying
        /// branch.
        /// </summary>
        public bool m_bIdFolderExist;
        /// <summary>
        /// Holds the DeviceID of the last monitor that matched the panel during an enumeration
        /// loop. It is the device name passed to the Wcs and association calls. Several methods
        /// declare a local with the same name that holds the monitor device path instead, so the
        /// two must not be confused.
        /// </summary>
        public string tcPanelName = "";
        public bool bPantone;
        /// <summary>
        /// SetICM sets this to 1 at its end. No other shown code reads or changes it.
        /// </summary>
        public int clickCount;
        public long ERROR_SUCCESS;
        public int native;
        /// <summary>
        /// Shared output buffer with a capacity of 255 for GetICMProfile. GetICM, DeleteProfile and
        /// SetICM all overwrite it, so its content reflects whichever of them ran last.
        /// </summary>
        public System.Text.StringBuilder lpszFilename = new System.Text.StringBuilder(255);
        public long HKEY_LOCAL_MACHINE = 2147483649L;
        /// <summary>
        /// Used only by SetBlueHue to persist the read-back blue value under
        /// ComHeader.ComData.regPath.
        /// </summary>
        private CReg creg = new CReg();

        public const UInt64 CLASS_MONITOR = 1835955314;
        /// <summary>
        /// These two names alias the flags AttachedToDesktop and MultiDriver. The enumeration loops
        /// OR those same flags together and compare StateFlags for exact equality.
        /// </summary>
        public const CCCDAPI.DisplayDeviceStateFlags DISPLAY_DEVICE_ACTIVE = CCCDAPI.DisplayDeviceStateFlags.AttachedToDesktop;
        public const CCCDAPI.DisplayDeviceStateFlags DISPLAY_DEVICE_ATTACHED = CCCDAPI.DisplayDeviceStateFlags.MultiDriver;

        /// <summary>
        /// dw is the buffer size in characters and is passed by reference. Every caller here passes
        /// 255 (0xFF), which matches the capacity of lpszFilename.
        /// </summary>
        [DllImport("gdi32")]
        public static extern Boolean GetICMProfile(IntPtr hDC, ref UInt64 dw, System.Text.StringBuilder lpStr);

        [DllImport("gdi32")]
        public static extern bool SetICMProfile(IntPtr hDC, string fileName);

        /// <summary>
        /// Reports the size of the default profile name in bytes. SetICM halves it to get a
        /// character count, because the import uses CharSet.Unicode.
        /// </summary>
        [DllImport("Mscms.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        static extern UInt32 WcsGetDefaultColorProfileSize(WCS_PROFILE_MANAGEMENT_SCOPE scope, string deviceName, COLORPROFILETYPE colorProfileType, COLORPROFILESUBTYPE colorProfileSubType, UInt32 dwProfileID, out UInt32 cbProfileName);

        [DllImport("Mscms.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        static extern UInt32 WcsGetDefaultColorProfile(WCS_PROFILE_MANAGEMENT_SCOPE scope, string deviceName, COLORPROFILETYPE colorProfileType, COLORPROFILESUBTYPE colorProfileSubType, UInt32 dwProfileID, UInt32 cbProfileName, System.Text.StringBuilder profileName);
        /// <summary>
        /// SetICM queries only the current-user scope, so a system-wide default profile is not
        /// looked up.
        /// </summary>
        public enum WCS_PROFILE_MANAGEMENT_SCOPE
        {
            WCS_PROFILE_MANAGEMENT_SCOPE_SYSTEM_WIDE = 0,
            WCS_PROFILE_MANAGEMENT_SCOPE_CURRENT_USER = 1,
        }

        public enum COLORPROFILETYPE
        {
            CPT_ICC,
            CPT_DMP,
            CPT_CAMP,
            CPT_GMMP,
        }

        /// <summary>
        /// Of these subtypes, only CPST_RGB_WORKING_SPACE is passed anywhere in this class, by both
        /// Wcs calls in SetICM.
        /// </summary>
        public enum COLORPROFILESUBTYPE
        {
            CPST_PERCEPTUAL,
            CPST_RELATIVE_COLORIMETRIC,
            CPST_SATURATION,
            CPST_ABSOLUTE_COLORIMETRIC,
            CPST_NONE,
            CPST_RGB_WORKING_SPACE,         // sRGB on Windows pre Vista
            CPST_CUSTOM_WORKING_SPACE,      // Adobe RGB on Windows pre Vista
        }

        [DllImport("Shell32.dll")]
        public static extern Boolean SHGetSpecialFolderPath(Int32 hwndOwner, string lpszPath, Int32 csidl, Boolean fCreate);

        [DllImport("Userl32.dll")]
        public static extern Boolean GetDisplayConfigBufferSizes(UInt32 Flags, UInt32 pNumPathArrayElements, UInt32 pNumModeInfoArrayElements);

        [DllImport("Mscms.dll")]
        public static extern Boolean DisassociateColorProfileFromDevice(string pMachineName, string pProfileName, string pDeviceName);

        [DllImport("Mscms.dll")]
        public static extern Boolean AssociateColorProfileWithDevice(string pMachineName, string pProfileName, string pDeviceName);

        [DllImport("Mscms.dll")]
        public static extern Boolean UninstallColorProfile(string pMachineName, string pProfileName, Boolean bDelete);

        [DllImport("Mscms.dll")]
        public static extern Boolean InstallColorProfile(string pMachineName, string pProfileName);

        /// <summary>
        /// The mode values are the ICM_QUERY, ICM_OFF and ICM_ON constants at the end of the class.
        /// </summary>
        [DllImport("Gdi32.dll")]
        public static extern Boolean SetICMMode(IntPtr hDC, Int32 iEnableICM);

        [DllImport("Mscms.dll")]
        public static extern Boolean WcsSetCalibrationManagementState(bool isEnabled);

        /// <summary>
        /// Every call here passes bFailIfExists as true, so a profile already in the destination is
        /// kept and not overwritten.
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern Boolean CopyFile(string lpExistingFileName, string lpNewFileName, Boolean bFailIfExists);

        /// <summary>
        /// Callers pass a display adapter's DeviceName as the device and release the DC with
        /// DeleteDC.
        /// </summary>
        [DllImport("Gdi32.dll")]
        public static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData);

        [DllImport("Kernel32.dll")]
        public static extern UInt64 GetModuleFileName(IntPtr hModule, string lpFilename, UInt64 nSize);

        [DllImport("Shlwapi.dll")]
        public static extern Boolean PathRemoveFileSpec(string pszPath);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteDC(IntPtr hdc);

        [DllImport("User32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("User32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("Mscms.dll")]
        public static extern Boolean WcsSetUsePerUserProfiles(string pDeviceName, UInt64 dwDeviceClass, Boolean usePerUserProfiles);

        /// <summary>
        /// Both calls work on the RAMP struct below: three arrays of 256 16-bit entries, laid out
        /// red, green, blue.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool GetDeviceGammaRamp(IntPtr hDC, ref RAMP lpRamp);

        [DllImport("gdi32.dll")]
        public static extern bool SetDeviceGammaRamp(IntPtr hDC, ref RAMP lpRamp);

        /// <summary>
        /// Calls the callback once for each profile found for the DC. enumICM passes ICMENUMPROCA
        /// as that callback.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int EnumICMProfilesA(IntPtr hDC, ICMCallback icmEnumProc, int lParam);

        /// <summary>
        /// The first argument receives a profile file name. A nonzero return continues the
        /// enumeration.
        /// </summary>
        public delegate int ICMCallback(String Arg1, int Arg2);

        /// <summary>
        /// Returns 1 for every profile and ignores its name, so enumICM walks the whole list
        /// without collecting anything.
        /// </summary>
        public static int ICMENUMPROCA(String Arg1, int Arg2)
        {
            return 1;
        }

        /// <summary>
        /// Fills panel_HWID with the panel id and records whether the panel path is active. Under
        /// the ComHeader settings checked below, it copies the five D*.icm files for this panel
        /// into the system color directory. SetICM later looks up those same file names in that
        /// directory, including the D5800-to-D5500 fallback.
        /// </summary>
        public CColor(ref string panel_HWID)
        {
            string tcPanelName = "";
            bool bInternal = false;

            // GetPanelID appends to tcPanelName, so the local starts empty. The bool result is not
            // checked; an empty name is treated as "no panel".
            bool bSucceeded = GetPanelID(ref tcPanelName, ref bInternal);

            string myPath = "";
            string iccPath = "";

            // With no panel there is no id to build paths from, so only m_bInternal is set.
            // m_bPantone and m_bIdFolderExist keep their default of false.
            if (tcPanelName == string.Empty)
            {
                m_bInternal = bInternal;
                return;
            }

            m_bInternal = bInternal;

            // Takes the seven characters starting at index 12 of the monitor device path. The
            // enumeration loops compare against these same characters, and the GGG_ profile name
            // is built from them.
            panel_HWID = tcPanelName.Substring(0 + 12, 7);

            // The copy branch runs only when SettingValue.Xrite is false, AiNexusValue is null and
            // bAiBoost is true. Any other combination goes to CoreX14.RemoveColor.
            if (!ComHeader.ComData.SettingValue.Xrite && ComHeader.ComData.AiNexusValue == null && ComHeader.ComData.bAiBoost)
            {
                // The folder is chosen by panel size (15, 16 or 17) under StartupPath. If
                // PanelSize is none of these, myPath stays empty.
                if (ComHeader.ComData.PanelSize == ComHeader.ENUM_PANEL.ENUM_TYPE15)
                    myPath = System.Windows.Forms.Application.StartupPath + "\\Lib\\GBT_Notebook\\color\\15\\" + panel_HWID;
                else if (ComHeader.ComData.PanelSize == ComHeader.ENUM_PANEL.ENUM_TYPE16)
                    myPath = System.Windows.Forms.Application.StartupPath + "\\Lib\\GBT_Notebook\\color\\16\\" + panel_HWID;
                else if (ComHeader.ComData.PanelSize == ComHeader.ENUM_PANEL.ENUM_TYPE17)
                    myPath = System.Windows.Forms.Application.StartupPath + "\\Lib\\GBT_Notebook\\color\\17\\" + panel_HWID;

                if (Directory.Exists(myPath))
                    m_bIdFolderExist = true;
                else
                    m_bIdFolderExist = false;


                // Resolves to the system folder plus "\spool\drivers\color". The same directory is
                // rebuilt as bakpath in the methods below.
                iccPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System) + "\\spool\\drivers\\color";

                if (File.Exists(iccPath + "\\GGG_" + panel_HWID + ".icc"))
                    m_bPantone = true;
                else
                    m_bPantone = false;

                // Each of the five color-temperature files is copied only if it exists in the
                // panel folder. Because CopyFile will not overwrite, a copy already in the system
                // directory stays unchanged.
                string filePath = myPath + "\\D5500.icm";
                if (File.Exists(filePath))
                {
                    string newfilePath = iccPath + "\\D5500.icm";
                    CopyFile(filePath, newfilePath, true);
                }

                filePath = myPath + "\\D5800.icm";
                if (File.Exists(filePath))
                {
                    string newfilePath = iccPath + "\\D5800.icm";
                    CopyFile(filePath, newfilePath, true);
                }

                filePath = myPath + "\\D6000.icm";
                if (File.Exists(filePath))
                {
                    string newfilePath = iccPath + "\\D6000.icm";
                    CopyFile(filePath, newfilePath, true);
                }

                filePath = myPath + "\\D6500.icm";

                if (File.Exists(filePath))
                {
                    string newfilePath = iccPath + "\\D6500.icm";
                    CopyFile(filePath, newfilePath, true);
                }

                filePath = myPath + "\\D6800.icm";
                if (File.Exists(filePath))
                {
                    string newfilePath = iccPath + "\\D6800.icm";
                    CopyFile(filePath, newfilePath, true);
                }
            }
            else
            {
                // Reached whenever the condition above fails; no profile files are copied on this
                // branch.
                CoreX14.RemoveColor();
            }
        }
        /// <summary>
        /// Keeps only dPath\dFlag1\dFlag2 among the first two levels of subfolders under dPath. It
        /// deletes every other first-level folder, and every other second-level folder inside
        /// dFlag1, after emptying their files. Directory.Delete is called non-recursively. A file
        /// sitting directly in a first-level folder, or a third level of folders, therefore makes
        /// it throw IOException.
        /// </summary>
        private void ColorProfileSortOut(string dPath, string dFlag1, string dFlag2)
        {
            foreach (string dirPath in Directory.GetDirectories(dPath))
            {
                // The comparison is an exact, case-sensitive string match against dPath + "\" +
                // dFlag1, so the kept folder must be spelled exactly as GetDirectories returns it.
                if (dirPath != dPath + "\\" + dFlag1)
                {
                    foreach (string dirPath2 in Directory.GetDirectories(dirPath))
                    {
                        foreach (string deletePath in Directory.GetFiles(dirPath2))
                            File.Delete(deletePath);

                        Directory.Delete(dirPath2);
                    }
                    Directory.Delete(dirPath);
                }
                else
                {
                    foreach (string dirPath2 in Directory.GetDirectories(dirPath))
                    {
                        if (dirPath2 != dPath + "\\" + dFlag1 + "\\" + dFlag2)
                        {
                            foreach (string deletePath in Directory.GetFiles(dirPath2))
                                File.Delete(deletePath);

                            Directory.Delete(dirPath2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true with the device path of the first target it accepts. That target must be
        /// available and use Internal, embedded DisplayPort or external DisplayPort output. Returns
        /// false if GetDisplayConfigBufferSizes fails or no target qualifies. The path is appended
        /// to pszModelString, so every caller passes an empty string. bAtived is written only when
        /// a target is found.
        /// </summary>
        public bool GetPanelID(ref string pszModelString, ref bool bAtived)
        {
            int pPathInfoArraySize;
            int pModeInfoArraySize;
            uint left;

            CCCDAPI.DisplayConfigTopologyId pTopologyId;
            int numPathArrayElements;
            int numModeInfoArrayElements;
        
            // A return value of 0 is ERROR_SUCCESS. On success the two out values give how many
            // path and mode entries the AllPaths queries need.
            if (CCCDAPI.GetDisplayConfigBufferSizes(CCCDAPI.QueryDisplayFlags.AllPaths, out pPathInfoArraySize, out pModeInfoArraySize) == 0)
            {
                numPathArrayElements = pPathInfoArraySize;
                numModeInfoArrayElements = pModeInfoArraySize;
                
                CCCDAPI.DisplayConfigPathInfo[] pathInfoArray = new CCCDAPI.DisplayConfigPathInfo[pPathInfoArraySize];
                CCCDAPI.DisplayConfigModeInfo[] modeInfoArray = new CCCDAPI.DisplayConfigModeInfo[pModeInfoArraySize];

                CCCDAPI.DisplayConfigPathInfo[] PathInfoArray = new CCCDAPI.DisplayConfigPathInfo[pPathInfoArraySize];
                CCCDAPI.DisplayConfigModeInfo[] ModeInfoArray = new CCCDAPI.DisplayConfigModeInfo[pModeInfoArraySize];
                CCCDAPI.DisplayConfigPathInfo[] pdpi = new CCCDAPI.DisplayConfigPathInfo[pPathInfoArraySize];
                CCCDAPI.DisplayConfigModeInfo[] pmi = new CCCDAPI.DisplayConfigModeInfo[pModeInfoArraySize];

                CCCDAPI.QueryDisplayConfig(CCCDAPI.QueryDisplayFlags.DatabaseCurrent, ref numPathArrayElements, pdpi, ref numModeInfoArrayElements, pmi, out pTopologyId);
                // QueryDisplayConfig takes the counts by reference and rewrites them with the
                // number of entries actually filled in. The loop below therefore uses the count
                // from the last query.
                CCCDAPI.QueryDisplayConfig(CCCDAPI.QueryDisplayFlags.AllPaths, ref pPathInfoArraySize, pathInfoArray, ref pModeInfoArraySize, modeInfoArray, IntPtr.Zero);
                
                // to get the actual struct size, use Marshal.SizeOf<CCCDAPI.xxx>
                int pathSize = Marshal.SizeOf<CCCDAPI.DisplayConfigPathInfo>(default(CCCDAPI.DisplayConfigPathInfo));
                int modeSize = Marshal.SizeOf<CCCDAPI.DisplayConfigModeInfo>(default(CCCDAPI.DisplayConfigModeInfo));

                // These arrays are allocated with element counts multiplied by the struct size,
                // far larger than the counts the query needs. The query fills only the first
                // pPathInfoArraySize entries.
                PathInfoArray = new CCCDAPI.DisplayConfigPathInfo[pPathInfoArraySize * pathSize];
                ModeInfoArray = new CCCDAPI.DisplayConfigModeInfo[pModeInfoArraySize * modeSize];

                CCCDAPI.QueryDisplayConfig(CCCDAPI.QueryDisplayFlags.AllPaths, ref pPathInfoArraySize, PathInfoArray, ref pModeInfoArraySize, ModeInfoArray, IntPtr.Zero);

                // Walks paths in the order the query returned them. The first qualifying target
                // ends the search, so with several internal or DisplayPort targets only the
                // earliest is reported.
                for (left = 0; (long)left < pPathInfoArraySize; left++)
                {
                    if (PathInfoArray[left].targetInfo.targetAvailable != false)
                    {
                        if (PathInfoArray[left].targetInfo.outputTechnology == CCCDAPI.DisplayConfigVideoOutputTechnology.Internal
                        || PathInfoArray[left].targetInfo.outputTechnology == CCCDAPI.DisplayConfigVideoOutputTechnology.DisplayportEmbedded
                        || PathInfoArray[left].targetInfo.outputTechnology == CCCDAPI.DisplayConfigVideoOutputTechnology.DisplayportExternal)
                        {
                            // The request header carries its own struct size, the target's adapter
                            // and id, and the GET_TARGET_NAME type. DisplayConfigGetDeviceInfo
                            // uses these to fill monitorDevicePath in _urt.
                            CCCDAPI.DISPLAYCONFIG_TARGET_DEVICE_NAME targetName = new CCCDAPI.DISPLAYCONFIG_TARGET_DEVICE_NAME();
                            //collect  monitor names
                            targetName.header.size = (uint)Marshal.SizeOf(typeof(CCCDAPI.DISPLAYCONFIG_TARGET_DEVICE_NAME));
                            targetName.header.adapterId = PathInfoArray[left].targetInfo.adapterId;
                            targetName.header.id = PathInfoArray[left].targetInfo.id;
                            targetName.header.type = CCCDAPI.DISPLAYCONFIG_DEVICE_INFO_TYPE.DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME;

                            CCCDAPI.DISPLAYCONFIG_TARGET_DEVICE_NAME _urt = targetName;
                            CCCDAPI.DisplayConfigGetDeviceInfo(ref _urt);
                            CCCDAPI.DISPLAYCONFIG_TARGET_DEVICE_NAME _MAP = new CCCDAPI.DISPLAYCONFIG_TARGET_DEVICE_NAME();

                            _MAP.header.size = (uint)Marshal.SizeOf(typeof(CCCDAPI.DISPLAYCONFIG_TARGET_DEVICE_NAME));
                            _MAP.header.adapterId = PathInfoArray[left].sourceInfo.adapterId;
                            _MAP.header.id = PathInfoArray[left].sourceInfo.id;
                            _MAP.header.type = CCCDAPI.DISPLAYCONFIG_DEVICE_INFO_TYPE.DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME;
                    
                            CCCDAPI.DISPLAYCONFIG_TARGET_DEVICE_NAME targetAdapterName = _MAP;
                            CCCDAPI.DisplayConfigGetDeviceInfo(ref targetAdapterName);

                            // Only the name from the target-based request (_urt) is used. The
                            // request built from sourceInfo into targetAdapterName does not affect
                            // the result.
                            pszModelString = pszModelString + _urt.monitorDevicePath;

                            // bAtived is true only when flags equals exactly 1, the
                            // DISPLAYCONFIG_PATH_ACTIVE bit alone. Any other bit set alongside it
                            // makes it false.
                            if (PathInfoArray[left].flags == 1)
                            {
                                bAtived = true;
                            }
                            else
                            {
                                bAtived = false;
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Appends the file name, without its directory, of the ICM profile currently used by the
        /// panel's adapter DC to ICMProfile. It returns false only when GetPanelID finds no panel.
        /// It still returns true if no monitor matched or GetICMProfile failed; in that case the
        /// appended name comes from whatever lpszFilename holds.
        /// </summary>
        public bool GetICM(ref string ICMProfile)
        {
            string tcPanelName = "";
            bool bInternal = false;
            UInt64 bufSize = 0xFF;
            string path = "";
            bool bDirExist = Directory.Exists(path);
            string bakpath2 = "" + path;
            IntPtr hDC = IntPtr.Zero;
            int i = 0;
            CCCDAPI.DISPLAY_DEVICE lpDisplayDevice;
            lpDisplayDevice = new CCCDAPI.DISPLAY_DEVICE();
            lpDisplayDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpDisplayDevice);
            tcPanelName = "";
            bInternal = false;
            GetPanelID(ref tcPanelName, ref bInternal);
            if (tcPanelName != string.Empty)
            {
                // The outer call with a null device enumerates adapters by index. The inner call,
                // given an adapter's DeviceName, enumerates the monitors on it. Each loop ends
                // when EnumDisplayDevices returns false for the next index.
                while (CCCDAPI.EnumDisplayDevices(null, (uint)i, ref lpDisplayDevice, 0) == true)
                {
                    CCCDAPI.DISPLAY_DEVICE lpStateDevice = new CCCDAPI.DISPLAY_DEVICE();
                    lpStateDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpStateDevice);
                    uint j = 0;

                    while (CCCDAPI.EnumDisplayDevices(lpDisplayDevice.DeviceName, j, ref lpStateDevice, 0) == true)
                    {
                        // The length checks keep both Substring calls in range. Index 12 plus 7
                        // needs at least 19 characters in the panel path, and index 8 plus 7 needs
                        // at least 15 in the DeviceID. The flag test is exact equality, so a
                        // monitor with any additional state bit is skipped.
                        if ((lpStateDevice.StateFlags == (CCCDAPI.DisplayDeviceStateFlags.AttachedToDesktop | CCCDAPI.DisplayDeviceStateFlags.MultiDriver)) && (tcPanelName.Length >= 19) && (lpStateDevice.DeviceID.Length >= 15) && (String.Compare(tcPanelName.Substring(12, 7), lpStateDevice.DeviceID.ToString().Substring(8, 7)) == 0))
                        {
                            // If more than one monitor matches, the last match wins for both
                            // this.tcPanelName and hDC.
                            this.tcPanelName = lpStateDevice.DeviceID;
                            hDC = CreateDC(null, lpDisplayDevice.DeviceName, null, System.IntPtr.Zero);
                        }
                        j++;
                        // cb is written back before the next call because EnumDisplayDevices
                        // requires it to hold the struct size on input.
                        lpStateDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpStateDevice);
                    }
                    i++;
                    lpDisplayDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpDisplayDevice);
                }

                // Fills the shared lpszFilename buffer. The bool result is ignored here.
                GetICMProfile(hDC, ref bufSize, lpszFilename);
                string allname = "";
                allname = "" + lpszFilename;
                string iccName = "";
                // LastIndexOf returns -1 when there is no backslash, which makes iNamePoint 0 and
                // leaves iccName empty. For ...\color\D6500.icm it points just past the last
                // backslash, giving "D6500.icm".
                int iNamePoint = allname.LastIndexOf('\\') + 1;
                if (iNamePoint > 0)
                {
                    iccName = allname.Substring(iNamePoint);
                }
               ICMProfile = ICMProfile + iccName;
               DeleteDC(hDC);
            }
            else
            {
                return false;
            }
            return true;

        }
        /// <summary>
        /// Detaches the 5500K, 5800K, 6000K, 6500K, 6800K, sRGB and panel Pantone profiles from
        /// the panel's monitor, and leaves ICM on.
        /// </summary>
        public void DeleteMyProfile(SMART_COLOR ICM)
        {
            string tcPanelName = "";
            bool bInternal = false;
            string backptah = "";
            string iccPath = " ";
            for (int i = 0; i < 256; i++)
                iccPath += "0";
            string path = "";

            // Same color directory as in the constructor. Here it is only used to build origpath.
            path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
            path = path + "\\spool\\drivers\\color";
            bool bDirExist = Directory.Exists(path);
            string bakpath = "" + path;
            string origpath = "";
            IntPtr hDC = IntPtr.Zero;
            CCCDAPI.DISPLAY_DEVICE lpDisplayDevice;
            lpDisplayDevice = new CCCDAPI.DISPLAY_DEVICE();
            uint i2 = 0;
            lpDisplayDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpDisplayDevice);
            tcPanelName = "";
            bInternal = false;
            // The local tcPanelName receives the monitor device path. The field this.tcPanelName
            // is set from the matching DeviceID inside the loop below.
            GetPanelID(ref tcPanelName, ref bInternal);
            if (tcPanelName == string.Empty)
                return;

            while (CCCDAPI.EnumDisplayDevices(null, i2, ref lpDisplayDevice, 0) == true)
            {
                CCCDAPI.DISPLAY_DEVICE lpStateDevice = new CCCDAPI.DISPLAY_DEVICE();
                lpStateDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpStateDevice);
                uint j = 0;

                while (CCCDAPI.EnumDisplayDevices(lpDisplayDevice.DeviceName, j, ref lpStateDevice, 0) == true)
                {
                    // There is no length check here. If GetPanelID found no panel, the method
                    // has already returned.
                    if ((lpStateDevice.StateFlags == (CCCDAPI.DisplayDeviceStateFlags.AttachedToDesktop | CCCDAPI.DisplayDeviceStateFlags.MultiDriver)) && (String.Compare(tcPanelName.Substring(12, 7), lpStateDevice.DeviceID.ToString().Substring(8, 7)) == 0))
                    {
                        // The DeviceID captured here is the device name for every
                        // DisassociateColorProfileFromDevice call below. If nothing matched, the
                        // field keeps the value from an earlier call.
                        this.tcPanelName = lpStateDevice.DeviceID;
                        hDC = CreateDC(null, lpDisplayDevice.DeviceName, null, System.IntPtr.Zero);
                    }
                    j++;
                    lpStateDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpStateDevice);
                }
                i2++;
                lpDisplayDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpDisplayDevice);
            }
            // Maps each SMART_COLOR to a profile file in the same way SetICM does, including the
            // D5800-to-D5500 fallback. BLUEKILLER and UNKNOWN match no branch and leave both
            // strings empty.
            if (ICM == SMART_COLOR.SMART_COLOR_5800K)
            {
                backptah = "D5800.icm";
                origpath = bakpath + "\\D5800.icm";
                if (!File.Exists(origpath))
                {
                    backptah = "D5500.icm";
                    origpath = bakpath + "\\D5500.icm";
                }
            }
            else if (ICM == SMART_COLOR.SMART_COLOR_6000K)
            {
                backptah = "D6000.icm";
                origpath = bakpath + "\\D6000.icm";
            }
            else if (ICM == SMART_COLOR.SMART_COLOR_6500K)
            {
                backptah = "D6500.icm";
                origpath = bakpath + "\\D6500.icm";
            }
            else if (ICM == SMART_COLOR.SMART_COLOR_6800K)
            {
                backptah = "D6800.icm";
                origpath = bakpath + "\\D6800.icm";
            }
            else if (ICM == SMART_COLOR.SMART_COLOR_NATIVE)
            {
                backptah = "sRGB Color Space Profile.icm";
                origpath = bakpath + "\\sRGB Color Space Profile.icm";
            }
            else if (ICM == SMART_COLOR.SMART_COLOR_PANTONE)
            {
                backptah = "GGG_" + tcPanelName.Substring(12, 7) + ".icc";
                origpath = bakpath + "\\" + backptah;
            }

            // With the constants at the end of the class, this sequence is query, off, then on, so
            // ICM ends up enabled on the panel DC. Return values are ignored.
            SetICMMode(hDC, 3);
            SetICMMode(hDC, 1);
            SetICMMode(hDC, 2);
            WcsSetCalibrationManagementState(true);

            // Every profile this class can attach is detached, whatever value ICM has. Each call
            // passes a bare file name, and a profile that was not associated simply makes its call
            // fail without affecting the rest.
            DisassociateColorProfileFromDevice(null, "D5500.icm", this.tcPanelName);
            DisassociateColorProfileFromDevice(null, "D5800.icm", this.tcPanelName);
            DisassociateColorProfileFromDevice(null, "D6000.icm", this.tcPanelName);
            DisassociateColorProfileFromDevice(null, "D6500.icm", this.tcPanelName);
            DisassociateColorProfileFromDevice(null, "D6800.icm", this.tcPanelName);
            DisassociateColorProfileFromDevice(null, "sRGB Color Space Profile.icm", this.tcPanelName);
            // The panel's own profile name is built from the local panel path, index 12, 7
            // characters, just as in the constructor and SetICM.
            DisassociateColorProfileFromDevice(null, "GGG_" + tcPanelName.Substring(12, 7) + ".icc", this.tcPanelName);
        }
        /// <summary>
        /// Detaches whatever profile GetICMProfile reports for the panel's adapter DC, after
        /// switching ICM on and enabling calibration management. The early return covers the case
        /// where no panel is found. bDelete does not change what it does.
        /// </summary>
        public void DeleteProfile(bool bDelete)
        {
            string tcPanelName = "";
            bool bInternal = false;
            UInt64 bufSize = 0xFF;
            string iccPath = " ";
            for (int i = 0; i < 256; i++)
                iccPath += "0";
            string path = "";

            path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
            path = path + "\\spool\\drivers\\color";
            bool bDirExist = Directory.Exists(path);
            string bakpath = "" + path;
            IntPtr hDC = IntPtr.Zero;
            CCCDAPI.DISPLAY_DEVICE lpDisplayDevice;
            lpDisplayDevice = new CCCDAPI.DISPLAY_DEVICE();
            uint i2 = 0;
            lpDisplayDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpDisplayDevice);
            tcPanelName = "";
            bInternal = false;
            GetPanelID(ref tcPanelName, ref bInternal);
            if (tcPanelName == string.Empty)
                return;

            while (CCCDAPI.EnumDisplayDevices(null, i2, ref lpDisplayDevice, 0) == true)
            {
                CCCDAPI.DISPLAY_DEVICE lpStateDevice = new CCCDAPI.DISPLAY_DEVICE();
                lpStateDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpStateDevice);
                uint j = 0;

                while (CCCDAPI.EnumDisplayDevices(lpDisplayDevice.DeviceName, j, ref lpStateDevice, 0) == true)
                {
                    // As in DeleteMyProfile, the method returns above when tcPanelName is empty.
                    if ((lpStateDevice.StateFlags == (CCCDAPI.DisplayDeviceStateFlags.AttachedToDesktop | CCCDAPI.DisplayDeviceStateFlags.MultiDriver)) && (String.Compare(tcPanelName.Substring(12, 7), lpStateDevice.DeviceID.ToString().Substring(8, 7)) == 0))
                    {
                        this.tcPanelName = lpStateDevice.DeviceID;
                        hDC = CreateDC(null, lpDisplayDevice.DeviceName, null, System.IntPtr.Zero);
                    }
                    j++;
                    lpStateDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpStateDevice);
                }
                i2++;
                lpDisplayDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpDisplayDevice);
            }

            SetICMMode(hDC, 3);
            SetICMMode(hDC, 1);
            SetICMMode(hDC, 2);
            WcsSetCalibrationManagementState(true);
         
            // Overwrites the shared lpszFilename buffer with the full path of the current profile.
            GetICMProfile(hDC, ref bufSize, lpszFilename);

            if (lpszFilename.Length!=0)
            { 
                string PathName = "";
                PathName += lpszFilename?.ToString();
                String _ICC_Name = "";
                if (PathName == "C:\\Windows\\system32\\spool\\drivers\\color\\sRGB Color Space Profile.icm")
                {
                    // Index 40 is the length of "C:\Windows\system32\spool\drivers\color\"
                    // including its trailing backslash. For the sRGB path above, Substring(40)
                    // yields "sRGB Color Space Profile.icm". Both branches cut at the same index.
                    _ICC_Name = PathName.Substring(40);
                }
                else
                {
                    // A path shorter than 40 characters throws ArgumentOutOfRangeException here.
                    _ICC_Name = PathName.Substring(40);
                }
                 // Detaches by that file name from the monitor DeviceID found in the loop above.
                 DisassociateColorProfileFromDevice(null, _ICC_Name, this.tcPanelName);
            }
        }
        /// <summary>
        /// Makes the profile for ICM the panel's profile. It returns early, without changes, when
        /// the current profile already equals that path and bForce is false. Otherwise it cycles
        /// ICM mode and detaches the current-user default RGB working-space profile if one exists.
        /// It then associates the target profile, sets it on the DC and re-reads the current
        /// profile into lpszFilename. bDelete does not change what it does.
        /// </summary>
        public void SetICM(SMART_COLOR ICM, bool bDelete, bool bForce)
        {
            string tcPanelName = "";
            bool bInternal = false;
            string origpath = "";
            ulong bufSize = 0xFF;
            string origfile = "";
            string path = "";
            string iccPath = " ";
            for (int i = 0; i < 256; i++)
                iccPath += "0";
            path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
            path = path + "\\spool\\drivers\\color";
            bool bDirExist = Directory.Exists(path);
            string bakpath = "" + path;
            IntPtr hDC = IntPtr.Zero;
            CCCDAPI.DISPLAY_DEVICE lpDisplayDevice;
            lpDisplayDevice = new CCCDAPI.DISPLAY_DEVICE();
            uint i2 = 0;
            lpDisplayDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpDisplayDevice);
            tcPanelName = "";
            bInternal = false;
            // The local holds the monitor device path. The field tcPanelName, set in the loop
            // below, is the device name passed to the Wcs and association calls.
            GetPanelID(ref tcPanelName, ref bInternal);
            if (tcPanelName == string.Empty)
                return;

            while (CCCDAPI.EnumDisplayDevices(null, i2, ref lpDisplayDevice, 0) == true)
            {
             
                CCCDAPI.DISPLAY_DEVICE lpStateDevice = new CCCDAPI.DISPLAY_DEVICE();
                lpStateDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpStateDevice);
                uint j = 0;

                while (CCCDAPI.EnumDisplayDevices(lpDisplayDevice.DeviceName, j, ref lpStateDevice, 0) == true)
                {
                    if ((lpStateDevice.StateFlags == (CCCDAPI.DisplayDeviceStateFlags.AttachedToDesktop | CCCDAPI.DisplayDeviceStateFlags.MultiDriver)) && (String.Compare(tcPanelName.Substring(12, 7), lpStateDevice.DeviceID.ToString().Substring(8, 7)) == 0))
                    {
                        this.tcPanelName = lpStateDevice.DeviceID;
                        hDC = CreateDC(null, lpDisplayDevice.DeviceName, null, System.IntPtr.Zero);
                    }
                    j++;

                    lpStateDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpStateDevice);
                }
                i2++;
                lpDisplayDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpDisplayDevice);
            }
          

            // 5800K prefers D5800.icm and falls back to D5500.icm when D5800 is missing from the
            // system color directory. BLUEKILLER and UNKNOWN leave origfile and origpath empty.
            if (ICM == SMART_COLOR.SMART_COLOR_5800K)
            {
                origfile = "D5800.icm";
                origpath = bakpath + "\\D5800.icm";
                if (!File.Exists(origpath))
                {
                    origfile = "D5500.icm";
                    origpath = bakpath + "\\D5500.icm";
                }
            }
            else if (ICM == SMART_COLOR.SMART_COLOR_6000K)
            {
                origfile = "D6000.icm";
                origpath = bakpath + "\\D6000.icm";
            }
            else if (ICM == SMART_COLOR.SMART_COLOR_6500K)
            {
                origfile = "D6500.icm";
                origpath = bakpath + "\\D6500.icm";
            }
            else if (ICM == SMART_COLOR.SMART_COLOR_6800K)
            {
                origfile = "D6800.icm";
                origpath = bakpath + "\\D6800.icm";
            }
            else if (ICM == SMART_COLOR.SMART_COLOR_NATIVE)
            {
                origfile = "sRGB Color Space Profile.icm";
                origpath = bakpath + "\\sRGB Color Space Profile.icm";
            }
            else if (ICM == SMART_COLOR.SMART_COLOR_PANTONE)
            {
                origfile = "GGG_" + tcPanelName.Substring(12, 7) + ".icc";
                origpath = bakpath + "\\" + origfile;
            }

            // GetICMProfile returns true when it wrote a path into lpszFilename. Only then is the
            // early-exit test made.
            if (GetICMProfile(hDC, ref bufSize, lpszFilename))
            {
                string PathName = "";
                PathName += lpszFilename?.ToString();
                // This is a whole-string, case-sensitive comparison. For 6500K it matches only
                // when the reported path equals the system color directory plus "\D6500.icm"
                // character for character.
                if (PathName == origpath && !bForce)
                {
                    DeleteDC(hDC);
                    return;
                }
            }
            // Query, off, then on, as in DeleteMyProfile, leaving ICM enabled before profiles are
            // changed.
            SetICMMode(hDC, 3);
            SetICMMode(hDC, 1);
            SetICMMode(hDC, 2);


            UInt32 cbProfileName = 0;
            UInt32 dwProfileID = 5714286;

            // Asks for the byte size of the current user's default ICC RGB working-space profile
            // name for the panel's DeviceID, using dwProfileID as given.
            WcsGetDefaultColorProfileSize(
                WCS_PROFILE_MANAGEMENT_SCOPE.WCS_PROFILE_MANAGEMENT_SCOPE_CURRENT_USER,
                this.tcPanelName,
                COLORPROFILETYPE.CPT_ICC,
                COLORPROFILESUBTYPE.CPST_RGB_WORKING_SPACE,
                dwProfileID,
                out cbProfileName);
            // The size is in bytes of UTF-16 text, so halving gives characters; 56 bytes becomes
            // 28. When the call reports 0, the default-profile step below is skipped.
            int ssize = (int)cbProfileName / 2;
            if (ssize != 0)
            {
                System.Text.StringBuilder cchProfileName = new System.Text.StringBuilder(ssize);
                WcsGetDefaultColorProfile(
                    WCS_PROFILE_MANAGEMENT_SCOPE.WCS_PROFILE_MANAGEMENT_SCOPE_CURRENT_USER,
                    this.tcPanelName,
                    COLORPROFILETYPE.CPT_ICC,
                    COLORPROFILESUBTYPE.CPST_RGB_WORKING_SPACE,
                    dwProfileID,
                    cbProfileName,
                    cchProfileName);

                string defaultProfileFilename = cchProfileName.ToString();
                // The reported default is detached first, so the profile associated next is not
                // added alongside it.
                DisassociateColorProfileFromDevice(null, defaultProfileFilename, this.tcPanelName);
            }

            WcsSetCalibrationManagementState(true);
            bool finded = false;
            // The break needs finded to be true, and nothing sets it. Each of the four passes
            // therefore calls AssociateColorProfileWithDevice with the full origpath and waits 300
            // ms, about 1.2 s in all.
            for (int count = 0; count < 4; count++)//make sure install to panel
            {
                
                AssociateColorProfileWithDevice(null, origpath, this.tcPanelName);
                Thread.Sleep(300);
                if (0 == String.Compare(origfile, iccPath))
                {
                    if (finded)
                        break;
                }
            }
            // Applies the profile to this DC as well as associating it with the device.
            SetICMProfile(hDC, origpath);
            // A new 255-character buffer replaces the shared one before the current profile is
            // read back into it.
            lpszFilename = new System.Text.StringBuilder(255);
            GetICMProfile(hDC, ref bufSize, lpszFilename);
            clickCount = 1;
            DeleteDC(hDC);
        }
        /// <summary>
        /// Holds the last percent passed to SetBlueHue, truncated to a whole number.
        /// </summary>
        public ulong BlueHue;
        /// <summary>
        /// Reads the blue ramp of the panel's adapter and converts it back into the value
        /// SetBlueHue stores. percent is written only when a monitor matches; otherwise the
        /// caller's value is unchanged.
        /// </summary>
        public void GetBlueHue(ref double percent)
        {
            RAMP gammaRamp = new RAMP();
            gammaRamp.Red = new ushort[256];
            gammaRamp.Green = new ushort[256];
            gammaRamp.Blue = new ushort[256];
            string tcPanelName = "";
            bool bInternal = false;
            GetPanelID(ref tcPanelName, ref bInternal);

            CCCDAPI.DISPLAY_DEVICE lpDisplayDevice = new CCCDAPI.DISPLAY_DEVICE();
            ulong i = 0;
            lpDisplayDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpDisplayDevice);
            while (CCCDAPI.EnumDisplayDevices(null, (uint)i, ref lpDisplayDevice, 0) == true)
            {
                CCCDAPI.DISPLAY_DEVICE lpStateDevice = new CCCDAPI.DISPLAY_DEVICE();
                lpStateDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpStateDevice);
                ulong j = 0;
                while (CCCDAPI.EnumDisplayDevices(lpDisplayDevice.DeviceName, (uint)j, ref lpStateDevice, 0) == true)
                {
                    // The length check keeps Substring in range when no panel is found.
                    if ((lpStateDevice.StateFlags == (CCCDAPI.DisplayDeviceStateFlags.AttachedToDesktop | CCCDAPI.DisplayDeviceStateFlags.MultiDriver)) && (tcPanelName.Length >= 19) && (String.Compare(tcPanelName.Substring(12, 7), lpStateDevice.DeviceID.ToString().Substring(8, 7)) == 0))
                    {
                        IntPtr hDC = CreateDC(null, lpDisplayDevice.DeviceName, null, System.IntPtr.Zero);
                        GetDeviceGammaRamp(hDC, ref gammaRamp);
                        // Entry 1 holds exactly one step of the ramp that SetBlueHue writes, which
                        // is 248 - percent.
                        double bValue = gammaRamp.Blue[1];
                        // This inverts SetBlueHue. Writing percent 100 gives entry 1 = 1 * (20 +
                        // 128) = 148, and reading gives 120 - (148 - 128) = 100. A fractional
                        // input such as 99.5 writes 148 and reads back 100.
                        percent = 120 - (int)(bValue - 128);
                        DeleteDC(hDC);
                        // The break leaves only the inner monitor loop. The outer loop keeps
                        // enumerating adapters and can match again.
                        break;
                    }
                    j++;
                    lpStateDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpStateDevice);
                }
                i++;
                lpDisplayDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpDisplayDevice);
            }
        }
        /// <summary>
        /// SetICM and DeleteMyProfile map NATIVE to the sRGB profile, the four temperatures to
        /// D-files and PANTONE to the GGG_ panel .icc. BLUEKILLER and UNKNOWN select no file.
        /// </summary>
        public enum SMART_COLOR
        {
            SMART_COLOR_NATIVE,
            SMART_COLOR_5800K,
            SMART_COLOR_6000K,
            SMART_COLOR_6500K,
            SMART_COLOR_6800K,
            SMART_COLOR_PANTONE,
            SMART_COLOR_BLUEKILLER,
            SMART_COLOR_UNKNOWN = 0xFF
        };
        /// <summary>
        /// Finds the panel's adapter DC in the same way as SetICM, then lets EnumICMProfilesA walk
        /// its profiles. The callback accepts every name and keeps nothing, and the method returns
        /// nothing.
        /// </summary>
        public void enumICM()
        {
            string tcPanelName = "";
            bool bInternal = false;

            string path = "";
            string iccPath = " ";
            for (int i = 0; i < 256; i++)
                iccPath += "0";
            path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
            path = path + "\\spool\\drivers\\color";
            bool bDirExist = Directory.Exists(path);
            string bakpath = "" + path;
            IntPtr hDC = IntPtr.Zero;
            CCCDAPI.DISPLAY_DEVICE lpDisplayDevice;
            lpDisplayDevice = new CCCDAPI.DISPLAY_DEVICE();
            uint i2 = 0;
            lpDisplayDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpDisplayDevice);
            tcPanelName = "";
            bInternal = false;
            GetPanelID(ref tcPanelName, ref bInternal);

            if (tcPanelName == string.Empty)
                return;
            while (CCCDAPI.EnumDisplayDevices(null, i2, ref lpDisplayDevice, 0) == true)
            {
                CCCDAPI.DISPLAY_DEVICE lpStateDevice = new CCCDAPI.DISPLAY_DEVICE();
                lpStateDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpStateDevice);
                uint j = 0;

                while (CCCDAPI.EnumDisplayDevices(lpDisplayDevice.DeviceName, j, ref lpStateDevice, 0) == true)
                {
                    if ((lpStateDevice.StateFlags == (CCCDAPI.DisplayDeviceStateFlags.AttachedToDesktop | CCCDAPI.DisplayDeviceStateFlags.MultiDriver)) && (String.Compare(tcPanelName.Substring(12, 7), lpStateDevice.DeviceID.ToString().Substring(8, 7)) == 0))
                    {
                        this.tcPanelName = lpStateDevice.DeviceID;
                        hDC = CreateDC(null, lpDisplayDevice.DeviceName, null, System.IntPtr.Zero);
                    }
                    j++;

                    lpStateDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpStateDevice);
                }
                i2++;
                lpDisplayDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpDisplayDevice);
            }

            // The delegate stays referenced by this local for the whole synchronous enumeration
            // call.
            ICMCallback icmProfileEnumProc = new ICMCallback(ICMENUMPROCA);
            EnumICMProfilesA(hDC, icmProfileEnumProc, 0);
        }
        /// <summary>
        /// Writes only the blue channel of the panel's gamma ramp as a straight line, entry b = b *
        /// (248 - percent), and keeps the red and green entries returned by GetDeviceGammaRamp.
        /// With bsave true, the value read back through GetBlueHue is stored in the registry rather
        /// than the raw input.
        /// </summary>
        public void SetBlueHue(double percent, bool bsave)
        {
            RAMP gammaRamp = new RAMP();

            string tcPanelName = "";
            bool bInternal = false;
            GetPanelID(ref tcPanelName, ref bInternal);

            CCCDAPI.DISPLAY_DEVICE lpDisplayDevice;
            lpDisplayDevice = new CCCDAPI.DISPLAY_DEVICE();
            ulong i = 0;
            BlueHue = (ulong)percent;
            // The caller's value is passed by value and only the local changes. For inputs 0 to
            // 120, the step below runs from 248 down to 128.
            percent = 120 - percent;
            lpDisplayDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpDisplayDevice);
            while (CCCDAPI.EnumDisplayDevices(null, (uint)i, ref lpDisplayDevice, 0) == true)
            {
                CCCDAPI.DISPLAY_DEVICE lpStateDevice = new CCCDAPI.DISPLAY_DEVICE();
                lpStateDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpStateDevice);
                ulong j = 0;
                while (CCCDAPI.EnumDisplayDevices(lpDisplayDevice.DeviceName, (uint)j, ref lpStateDevice, 0) == true)
                {
                    // The length check keeps Substring in range when no panel is found.
                    if ((lpStateDevice.StateFlags == (CCCDAPI.DisplayDeviceStateFlags.AttachedToDesktop | CCCDAPI.DisplayDeviceStateFlags.MultiDriver)) && (tcPanelName.Length >= 19) && (String.Compare(tcPanelName.Substring(12, 7), lpStateDevice.DeviceID.ToString().Substring(8, 7)) == 0))
                    {
                        IntPtr hDC = CreateDC(null, lpDisplayDevice.DeviceName, null, System.IntPtr.Zero);
                        GetDeviceGammaRamp(hDC, ref gammaRamp);

                        for (int b = 0; b < 256; b++)
                        {
                            // The largest entry is 255 * step. For percent 0 that is 255 * 248 =
                            // 63240, within the ushort limit of 65535. For percent 120 it is 255 *
                            // 128 = 32640.
                            ushort valueB = (ushort)(b * (percent + 128));
                           gammaRamp.Blue[b] = valueB;

                        }
                        // The modified ramp is written back with the same DC it was read from,
                        // then that DC is deleted.
                        SetDeviceGammaRamp(hDC, ref gammaRamp);
                        DeleteDC(hDC);
                        break;
                    }
                    j++;
                    lpStateDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpStateDevice);
                }
                i++;
                lpDisplayDevice.cb = Marshal.SizeOf<CCCDAPI.DISPLAY_DEVICE>(lpDisplayDevice);
            }

            if (true == bsave)
            {
                double check_percent = 0;
                // Reading the ramp back stores the whole number the hardware now holds, so a
                // fractional input is saved in its rounded-down form.
                GetBlueHue(ref check_percent);
                string blueStr = Convert.ToString(check_percent);
                creg.BlueWrite(ComHeader.ComData.regPath, "BlueHue", Convert.ToString(check_percent));
            }
        }
        /// <summary>
        /// Mirrors the Windows topology flags. No method in this class reads it.
        /// </summary>
        private enum DISPLAYCONFIG_TOPOLOGY_ID : uint
        {
            DISPLAYCONFIG_TOPOLOGY_INTERNAL = 0x00000001,
            DISPLAYCONFIG_TOPOLOGY_CLONE = 0x00000002,
            DISPLAYCONFIG_TOPOLOGY_EXTEND = 0x00000004,
            DISPLAYCONFIG_TOPOLOGY_EXTERNAL = 0x00000008,
            DISPLAYCONFIG_TOPOLOGY_FORCE_UINT32 = 0xFFFFFFFF
        }
        /// <summary>
        /// Each array is marshaled inline as 256 UInt16 values, giving the 3 * 256-entry layout the
        /// gamma-ramp calls expect. The arrays must be allocated with 256 elements before use, as
        /// GetBlueHue does.
        /// </summary>
        public struct RAMP
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public UInt16[] Red;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public UInt16[] Green;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public UInt16[] Blue;
        }
        /// <summary>
        /// The methods above pass these values to SetICMMode as the literals 3, 1 and 2.
        /// </summary>
        public const Int32 ICM_ON = 2;
        public const Int32 ICM_OFF = 1;
        public const Int32 ICM_QUERY = 3;
    }
}
