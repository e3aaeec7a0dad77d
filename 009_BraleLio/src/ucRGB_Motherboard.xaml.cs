/*
 * Sets up the motherboard RGB page: it asks MB_RGB_Cap whether the board supports RGB, reads
 * model, LED and Gen2-strip values from the capability description's Ext_Desp dictionary, fills
 * the model labels and board picture, then loads the LED layout and the saved or generated
 * profiles. When Gen2 strips are supported, a background task polls the init state and reads the
 * four headers' JSON files from the temp folder into shared fields. The constructor waits for that
 * task before comparing a saved profile against those fields. SyncDevice, called later by the
 * host, waits on the same task's done flag on its first call, then clears and reloads LED effects
 * as the sync bit changes. lstEventArgs hands the host the single descriptor the constructor
 * publishes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using Norrano.IC.Profile;
using GBT_Comm_Fun;
using MB.TORDARA;
using MB_RGB_Capability;
using BraleLio.myUserCtrl;
using Pattern_Args_Usercontrol;
using Pattern_But_Usercontrol;
using RgbCommon;
using static RgbCommon.CommonLib;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Threading;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Color_Setting_Usercontrol;

namespace BraleLio
{
    /// <summary>
    /// Sequential Ansi layout with 4-byte packing; the marshaller copies the array inline as four
    /// unsigned 32-bit values rather than as a pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public class PersistentUIState
    {
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.U4, SizeConst = 4)]
        public int[] digitalHeaderEffect;
    }

    /// <summary>
    /// Sequential pair of an int and a pointer-sized value; on 64-bit the IntPtr aligns to 8, so 4
    /// padding bytes follow Idi and the struct is 16 bytes, against 8 on 32-bit.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IdI_UIP
    {
        public int Idi;
        public IntPtr Uip;
    }

    public partial class ucRGB_Motherboard : System.Windows.Controls.UserControl, IGBT_Usercontrol_Interface
    {
        private List<LightLayoutInfo> lstLLayout = new List<LightLayoutInfo>();

        /// <summary>
        /// Receives exactly one descriptor, added by the constructor only after capability reading
        /// succeeds; on an early return it stays empty.
        /// </summary>
        private List<GBT_Comm_Fun.Device_Capability_Desp> lstDCD = new List<GBT_Comm_Fun.Device_Capability_Desp>();

        private List<AreaInfo> lstArea = new List<AreaInfo>();
        private List<WaveAssocInfo> lstWaveAssocInfo1 = new List<WaveAssocInfo>();
        private List<WaveAssocInfo> lstWaveAssocInfo2 = new List<WaveAssocInfo>();
        private List<ZoneLinkageInfo> lstZLinkage = new List<ZoneLinkageInfo>();

        /// <summary>
        /// Parsed from the hex "led_id" value; zero skips layout loading entirely, bit 0x20 enables
        /// software wave, and bits 24-26 pick the board picture.
        /// </summary>
        private uint uLedId = 0;
        private int defMode = -1;
        private int defColor = -1;
        private int zones_mode = 0;
        private int zones_color = -986896;
        private int zones_spLv = 3;
        private int zones_briLv = 3;
        private int zone_selected = 0;
        private int zone_sel_count = 0;
        private int WaveMode = 0;
        private int strip_cfg = 0;

        /// <summary>
        /// When false the constructor disables the controls and returns before anything else is
        /// read or published.
        /// </summary>
        private bool bRgbSupport = false;
        /// <summary>
        /// Cleared on the first SyncDevice call in every case, since the condition that resets it
        /// is always true while it is set.
        /// </summary>
        private bool bFirstLaunch = true;
        /// <summary>
        /// Last sync state seen by SyncDevice; comparing it with the new state detects a switch on
        /// or off.
        /// </summary>
        private bool bSync = false;
        private bool bCalibBtnDown = false;
        private bool bScanBtnDown = false;
        private bool bSetDefaulRGB = false;
        private bool bEnableGen2WarningWnd = true;
        private bool bEffectLoadedFromCtor = false;
        private bool bTriggerBySetSelectedIndex = false;
        private bool bWave1Supported = false;
        private bool bWave2Supported = false;
        private bool bSwWaveSupported = false;
        private bool bHideMBSettingPage = false;
        private int It86xxUsed = 0;
        private int scn_uc_selected = 0;
        private int digiPHeader_Selected = 0;
        private int iMcuType = 0;
        /// <summary>
        /// Set to 1 only when mcu_type is 1005 and Gen2 strips are supported; otherwise it stays 0.
        /// </summary>
        private int iPhParaFlag = 0;
        private string szAssemblyPath = "";
        private string CfgXml = "";
        private string usdata2Xml = "";
        private string ModelName = "";
        private string sCultureName = "en-US";
        /// <summary>
        /// Raw "led_susp_opt" text; GetLedSuspData is called only when that key was present.
        /// </summary>
        private string sLedSuspOptItem = "";
        /// <summary>
        /// The eight Gen2 header JSON paths are built under this temp folder.
        /// </summary>
        private string SysTmpPath = System.IO.Path.GetTempPath();
        /// <summary>
        /// Windows power-broadcast message and its suspend and automatic-resume event codes.
        /// </summary>
        private const int WM_POWERBROADCAST = 0x0218;
        private const int PBT_APMRESUMEAUTOMATIC = 0x0012;
        private const int PBT_APMSUSPEND = 0x0004;
        /// <summary>
        /// Single-bit masks, bit 7 and bit 8 respectively.
        /// </summary>
        private const uint WAVE1_SUPP = 0x80;
        private const uint WAVE2_SUPP = 0x100;

        private bool isLeftMouseButtonDownOnWindow = false;
        private bool isDraggingSelectionRect = false;
        private System.Windows.Rect Select_Area;
        private System.Windows.Point orgPos;
        private RgbCommon.MBIdentify MB_Id;
        private MB_RGB_Cap rgbMB;
        private Capability_Keys RgbCap;

        private object LockObj1 = new object();
        private object LockObj2 = new object();
        private object LockObj3 = new object();
        private object LockApply = new object();

        private List<int> lstWZone = new List<int>();
        private List<LEDParam> lstLedParam = new List<LEDParam>();
        private List<LEDParam> lstAllRainbowParam = new List<LEDParam>();
        private List<RgbCommon.LED_LAYOUT> lstLLayMapp = new List<LED_LAYOUT>();
        private List<int> lstSelectedEllUCs = new List<int>();
        private List<int> lstSkipNum = new List<int>();

        /// <summary>
        /// ObservableCollection notifies bound WPF controls when items are added or removed.
        /// </summary>
        private ObservableCollection<Pattern_Info> lstPattBtn = new ObservableCollection<Pattern_Info>();

        private ICFunctionPreference<ProfileFormat> m_profileManager = new ICFunctionPreference<ProfileFormat>(ICAPPTypes.ARGB_LED);


        /// <summary>
        /// Backed by a dependency property, so bound controls see each new list; the constructor
        /// always assigns a fresh copy made with ToList.
        /// </summary>
        private List<ProfileFormat> Configuration
        {
            get
            {
                return (List<ProfileFormat>)GetValue(ConfigurationProperty);
            }

            set
            {
                SetValue(ConfigurationProperty, value);
            }
        }

        /// <summary>
        /// Returns null when the combobox has no selection (index -1); otherwise indexes
        /// Configurations with the combobox index, so both must list items in the same order.
        /// </summary>
        private ICFileInfoIndex ProfileGroupSelection
        {
            get
            {
                int selected = this.ucProfCombobox.SelectedIndex;

                if (selected < 0)
                {
                    return null;
                }

                return ucProfCombobox.Configurations[selected];
            }
        }

        private Dictionary<string, string> dicLedSuspOptItem = new Dictionary<string, string>();
        private SceneObject scenObj = new SceneObject();
        private ActivePanel actPanel = ActivePanel.MBZones;

        //Gen2 ARGB LED
        private bool bARGB20Supported = false;
        /// <summary>
        /// One scanning flag per digital header, 0 to 3.
        /// </summary>
        private bool bScanning_ARGB20_PH0 = false;
        private bool bScanning_ARGB20_PH1 = false;
        private bool bScanning_ARGB20_PH2 = false;
        private bool bScanning_ARGB20_PH3 = false;
        /// <summary>
        /// Set by the Gen2 background task once polling ends, whether or not the scan succeeded;
        /// SyncDevice waits on it.
        /// </summary>
        private bool bARGB20ScanDone = false;
        private Gen2StripCfg gen2StripCfg = new Gen2StripCfg();
        /// <summary>
        /// Replaced by the background task when the header's Info JSON file has text; otherwise the
        /// fresh default remains.
        /// </summary>
        private Gen2StripInfo gen2Info_Ph0 = new Gen2StripInfo();
        private Gen2StripInfo gen2Info_Ph1 = new Gen2StripInfo();
        private Gen2StripInfo gen2Info_Ph2 = new Gen2StripInfo();
        private Gen2StripInfo gen2Info_Ph3 = new Gen2StripInfo();
        /// <summary>
        /// Given default mode, colour, speed and brightness values in the constructor only when
        /// Gen2 strips are supported.
        /// </summary>
        private ARGB20_Setting argbSetting = new ARGB20_Setting();
        /// <summary>
        /// Group lists are reset by the background task and then replaced if the header's Setting
        /// JSON holds an object.
        /// </summary>
        private ARGB20EffCfg aRGB20EffCfg_PH0 = new ARGB20EffCfg();
        private ARGB20EffCfg aRGB20EffCfg_PH1 = new ARGB20EffCfg();
        private ARGB20EffCfg aRGB20EffCfg_PH2 = new ARGB20EffCfg();
        private ARGB20EffCfg aRGB20EffCfg_PH3 = new ARGB20EffCfg();
        private ARGB20_Infos aRGB20Infos = new ARGB20_Infos();


        /// <summary>
        /// UI and Profile Config init
        /// </summary>
        public ucRGB_Motherboard()
        {
            // Must run first because the steps below write to named XAML elements such as the
            // labels, picture and calibrate button.
            InitializeComponent();
            // This message is logged before m_logfile is pointed at the assembly folder below, so
            // it goes to whatever log path was already set.
            LogFile.wrLog("[msg_000]: ucRGB_Motherboard ctor is called.");

            System.Reflection.Assembly curAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            this.szAssemblyPath = curAssembly.Location;
            // Keeps the folder with its trailing backslash, e.g. "C:\app\x.dll" becomes "C:\app\";
            // with no backslash, LastIndexOf gives -1 and the result is an empty string, so the
            // file names become relative.
            int nLast = szAssemblyPath.LastIndexOf('\\');
            szAssemblyPath = szAssemblyPath.Substring(0, nLast + 1);
            LogFile.m_logfile = szAssemblyPath + "BraleLio_Log.txt";
            CfgXml = szAssemblyPath + "rgbcfg.xml";
            usdata2Xml = szAssemblyPath + "usdata2.xml";

            //ARGB Gen2 files
            jsFiles.ArgbG2Header0Info = SysTmpPath + "ArgbG2Header0Info.json";
            // Each header 0-3 has an Info file (strip description) and a Setting file (effect
            // config).
            jsFiles.ArgbG2Header1Info = SysTmpPath + "ArgbG2Header1Info.json";
            jsFiles.ArgbG2Header2Info = SysTmpPath + "ArgbG2Header2Info.json";
            jsFiles.ArgbG2Header3Info = SysTmpPath + "ArgbG2Header3Info.json";
            jsFiles.ArgbG2Header0Setting = SysTmpPath + "ArgbG2Header0Setting.json";
            jsFiles.ArgbG2Header1Setting = SysTmpPath + "ArgbG2Header1Setting.json";
            jsFiles.ArgbG2Header2Setting = SysTmpPath + "ArgbG2Header2Setting.json";
            jsFiles.ArgbG2Header3Setting = SysTmpPath + "ArgbG2Header3Setting.json";
            // Falls back to the application base directory without checking that the file exists
            // there either.
            if (!File.Exists(CfgXml))
            {
                CfgXml = AppDomain.CurrentDomain.BaseDirectory + "rgbcfg.xml";
            }

            if (!File.Exists(usdata2Xml))
            {
                usdata2Xml = AppDomain.CurrentDomain.BaseDirectory + "usdata2.xml";
            }

            LogFile.wrLog("[msg_711]: rgbcfg.xml path = " + CfgXml);

            // Scene data comes from usdata2.xml if present, else rgbcfg.xml; the task is never
            // awaited here and runs outside the try below, so scenObj may still be loading after
            // the constructor returns and its exceptions never reach that catch.
            var t = Task<int>.Factory.StartNew(() =>
            {
                String s1 = usdata2Xml;

                if (!File.Exists(usdata2Xml))
                {
                    s1 = CfgXml;
                }

                scenObj.InitObj(s1);

                return 0;
            });

            Device_Capability_Desp Out_lstDCD = new Device_Capability_Desp();
            Device_Capability_Desp dcd = new Device_Capability_Desp();
            rgbMB = new MB_RGB_Cap();
            // Support check and flag are read before the try, so a failure here is not caught by
            // it.
            bRgbSupport = rgbMB.IsSupport();
            RgbCap = (Capability_Keys)(rgbMB.Support_Flag);
            RGB_Command Rcommand = new RGB_Command();
            Rcommand.szCmd = "init";
            Rcommand.szParam = "0";

            try
            {
                // The "init" command is serialized to JSON and passed to Get_SetCapability, which
                // fills dcd with the board's Ext_Desp values.
                String Fun_Data = Json_Fun.Get_Json_String(Rcommand, typeof(RGB_Command));

                if (bRgbSupport == false)
                {
                    EnableControl(false);
                    LogFile.wrLog("[msg_725]: bRgbSupport == false");
                    return;
                }

                String led_id = "", hd_cfg = "";
                rgbMB.Get_SetCapability(Fun_Data, out dcd);

                // If "model" is missing, ModelName becomes null and ToUpper below throws; the
                // catch at the end then logs it and the rest of initialisation is skipped.
                dcd.Ext_Desp.TryGetValue("model", out this.ModelName);

                // ModelName is reassigned to upper case before the next line reads it, so all six
                // labels show the upper-case name.
                this.ModelName = this.txblk_ModName.Text = this.txblk1_ModName.Text = this.txblk2_ModName.Text = this.ModelName.ToUpper();
                this.txblk3_ModName.Text = this.txblk4_ModName.Text = this.txblk5_ModName.Text = this.ModelName;

                if (dcd.Ext_Desp.TryGetValue("led_susp_opt", out this.sLedSuspOptItem))
                {
                    GetLedSuspData();
                }

                if (dcd.Ext_Desp.TryGetValue("led_id", out led_id))
                {
                    // Hex text such as "03000020" gives 0x03000020; text that fails to parse
                    // throws and ends initialisation through the catch.
                    uLedId = uint.Parse(led_id, System.Globalization.NumberStyles.HexNumber);
                    LogFile.wrLog($"[msg_001]: LED ID v4 is 0x{uLedId:X8}");
                }
                // The led_id variable is reused here for the decimal "mb_id" value.
                if (dcd.Ext_Desp.TryGetValue("mb_id", out led_id))
                {
                    this.MB_Id = (RgbCommon.MBIdentify)(int.Parse(led_id));
                }
                if (dcd.Ext_Desp.TryGetValue("supp_gen2_strip", out hd_cfg))
                {
                    // Only "1" enables Gen2; any other integer leaves it false.
                    bARGB20Supported = int.Parse(hd_cfg) == 1 ? true : false;
                }

                if (dcd.Ext_Desp.TryGetValue("mcu_type", out led_id))
                {
                    iMcuType = int.Parse(led_id);
                    if (iMcuType == 1005 && bARGB20Supported)
                    {
                        iPhParaFlag = 1;
                    }
                }

                if (bARGB20Supported)
                {//to autocompletion for ARGB20 general color animation(create/edit scene in the future), in case that user don't make changes for this json
                    argbSetting.Mode = 9; //rainbow
                    argbSetting.Color = 0xFFFFFF;
                    argbSetting.SpLv = 4; //high speed
                    argbSetting.BriLv = 4;//high brightness
                }

                bHideMBSettingPage = CheckHideMBSettingPage();

                // Category 0 is the same category SyncDevice looks for in the host's sync list.
                Out_lstDCD.Device_Category_ID = 0;
                Out_lstDCD.Device_Desp_Name = ModelName;
                Out_lstDCD.Device_ID = 0;
                Out_lstDCD.Support_Flag = rgbMB.Support_Flag;
                Out_lstDCD.Ext_Desp = new Dictionary<string, string>();
                lstDCD.Add(Out_lstDCD);

                // A zero LED id disables the profile combobox, calibrate button and controls
                // instead of loading a layout.
                if (uLedId != 0)
                {
                    if (rgbMB.Support_Flag == 32768)
                    {
                        // Hidden still reserves the button's layout space.
                        btnCalib.Visibility = System.Windows.Visibility.Hidden;
                    }

                    // Tests bit 5; e.g. 0x03000020 & 0x20 = 0x20, so software wave is on.
                    if ((uLedId & 0x00000020) == 0x00000020)
                    {
                        bSwWaveSupported = true;
                    }
                    else
                    {
                        bSwWaveSupported = false;
                    }

                    if (dcd.Ext_Desp.TryGetValue("rgb_val", out led_id))
                    {
                        // If "rgb_val" is absent the list stays empty and the error below is
                        // logged, but loading continues.
                        lstLedParam = (List<LEDParam>)Json_Fun.From_Json_String(led_id, typeof(List<LEDParam>));
                    }

                    //Get initial LED layout
                    if (dcd.Ext_Desp.TryGetValue("llay_info", out led_id))
                    {
                        lstLLayMapp = (List<LED_LAYOUT>)(Json_Fun.From_Json_String(led_id, typeof(List<LED_LAYOUT>)));
                    }

                    if (lstLedParam.Count == 0)
                    {
                        LogFile.wrLog("[**err_001**]: Can't load LED zone layout for this model");
                    }

                    // Takes bits 24-26, giving 0-7; e.g. 0x03000020 & 0x07000000 = 0x03000000,
                    // shifted right by 24 gives 3. Only 0 and 3 replace the picture; other values
                    // keep the XAML default.
                    uint img = (uLedId & 0x07000000) >> 24;

                    if (img == 0)
                    {
                        this.img_ModelPic.Width = 736;
                        this.img_ModelPic.Height = 734;
                        // The pack URI uses the module name up to its first dot, e.g.
                        // "BraleLio.dll" gives "BraleLio".
                        this.img_ModelPic.Source = new BitmapImage(new Uri("pack://application:,,,/" + this.GetType().Assembly.ManifestModule.ScopeName.Split('.')[0] + ";component/Images/" + "MB_Micro_ATX.png"));
                    }
                    else if (img == 3)
                    {
                        this.img_ModelPic.Width = 737;
                        this.img_ModelPic.Height = 683;
                        this.img_ModelPic.Source = new BitmapImage(new Uri("pack://application:,,,/" + this.GetType().Assembly.ManifestModule.ScopeName.Split('.')[0] + ";component/Images/" + "MB_MINI_ITX.png"));
                    }

                    if (LoadLayout())
                    {
                        this.ImplementLayout();
                        Task<int> tL = null;

                        if (bARGB20Supported)
                        {
                            //read led layout
                            tL = Task<int>.Factory.StartNew(() =>
                            {
                                int sts = 0, loop = 20;
                                while ((sts = GetGen2InitState()) != 1 && loop > 0)
                                {
                                    loop--;
                                    SpinWait.SpinUntil(() => { return false; }, 200);
                                }
                                // Set even after a failed scan so that SyncDevice stops waiting.
                                bARGB20ScanDone = true;
                                if (sts == 1) { LogFile.wrLog($"[msg_561]: Init Scan Gen2 Strip OK."); } else { LogFile.wrLog($"[msg_562]: Init Scan Gen2 Strip fail."); }

                                //reset every group list to an empty list
                                aRGB20EffCfg_PH0.ledGroupInfos = new List<LedGroupInfo>();
                                // Emptied first so that a header whose Setting file is empty or
                                // holds "null" ends with no groups.
                                aRGB20EffCfg_PH1.ledGroupInfos = new List<LedGroupInfo>();
                                aRGB20EffCfg_PH2.ledGroupInfos = new List<LedGroupInfo>();
                                aRGB20EffCfg_PH3.ledGroupInfos = new List<LedGroupInfo>();

                                // Writes into the same dcd captured from the constructor; the
                                // digital_header_cfg text is parsed into gen2StripCfg.
                                SendCmd("get_digital_header_cfg", "", out dcd);
                                dcd.Ext_Desp.TryGetValue("digital_header_cfg", out hd_cfg);
                                this.gen2StripCfg = (Gen2StripCfg)Json_Fun.From_Json_String(hd_cfg, typeof(Gen2StripCfg));

                                //device default led effect/count
                                this.aRGB20Infos.szStrip0Cfg = GetTextFromJsonFile(jsFiles.ArgbG2Header0Info);
                                this.aRGB20Infos.szStrip0EffCfg = GetTextFromJsonFile(jsFiles.ArgbG2Header0Setting);
                                if (!string.IsNullOrEmpty(aRGB20Infos.szStrip0Cfg))
                                {
                                    this.gen2Info_Ph0 = (Gen2StripInfo)Json_Fun.From_Json_String(aRGB20Infos.szStrip0Cfg, typeof(Gen2StripInfo));
                                }
                                if (!string.IsNullOrEmpty(aRGB20Infos.szStrip0EffCfg) && aRGB20Infos.szStrip0EffCfg != "null")
                                {
                                    this.aRGB20EffCfg_PH0 = (ARGB20EffCfg)Json_Fun.From_Json_String(aRGB20Infos.szStrip0EffCfg, typeof(ARGB20EffCfg));
                                }
                                this.aRGB20Infos.szStrip1Cfg = GetTextFromJsonFile(jsFiles.ArgbG2Header1Info);
                                this.aRGB20Infos.szStrip1EffCfg = GetTextFromJsonFile(jsFiles.ArgbG2Header1Setting);
                                if (!string.IsNullOrEmpty(aRGB20Infos.szStrip1Cfg))
                                {
                                    this.gen2Info_Ph1 = (Gen2StripInfo)Json_Fun.From_Json_String(aRGB20Infos.szStrip1Cfg, typeof(Gen2StripInfo));
                                }
                                if (!string.IsNullOrEmpty(aRGB20Infos.szStrip1EffCfg) && aRGB20Infos.szStrip1EffCfg != "null")
                                {
                                    this.aRGB20EffCfg_PH1 = (ARGB20EffCfg)Json_Fun.From_Json_String(aRGB20Infos.szStrip1EffCfg, typeof(ARGB20EffCfg));
                                }

                                this.aRGB20Infos.szStrip2Cfg = GetTextFromJsonFile(jsFiles.ArgbG2Header2Info);
                                this.aRGB20Infos.szStrip2EffCfg = GetTextFromJsonFile(jsFiles.ArgbG2Header2Setting);
                                if (!string.IsNullOrEmpty(aRGB20Infos.szStrip2Cfg))
                                {
                                    this.gen2Info_Ph2 = (Gen2StripInfo)Json_Fun.From_Json_String(aRGB20Infos.szStrip2Cfg, typeof(Gen2StripInfo));
                                }
                                if (!string.IsNullOrEmpty(aRGB20Infos.szStrip2EffCfg) && aRGB20Infos.szStrip2EffCfg != "null")
                                {
                                    this.aRGB20EffCfg_PH2 = (ARGB20EffCfg)Json_Fun.From_Json_String(aRGB20Infos.szStrip2EffCfg, typeof(ARGB20EffCfg));
                                }

                                this.aRGB20Infos.szStrip3Cfg = GetTextFromJsonFile(jsFiles.ArgbG2Header3Info);
                                this.aRGB20Infos.szStrip3EffCfg = GetTextFromJsonFile(jsFiles.ArgbG2Header3Setting);
                                if (!string.IsNullOrEmpty(aRGB20Infos.szStrip3Cfg))
                                {
                                    this.gen2Info_Ph3 = (Gen2StripInfo)Json_Fun.From_Json_String(aRGB20Infos.szStrip3Cfg, typeof(Gen2StripInfo));
                                }
                                if (!string.IsNullOrEmpty(aRGB20Infos.szStrip3EffCfg) && aRGB20Infos.szStrip3EffCfg != "null")
                                {
                                    this.aRGB20EffCfg_PH3 = (ARGB20EffCfg)Json_Fun.From_Json_String(aRGB20Infos.szStrip3EffCfg, typeof(ARGB20EffCfg));
                                }

                                return 0;
                            });
                        }

                        InitAllRainbowEffect();
                        List<ICFileInfoIndex> lstFileInfo = new List<ICFileInfoIndex>();
                        // Fills lstFileInfo with the stored profile index; if it is empty, default
                        // profiles are generated, assigned, and the index is read again.
                        RetrieveProfileIndexTable(ref lstFileInfo);

                        if (lstFileInfo.Count == 0)
                        {
                            List<ProfileFormat> _defaultProfiles = null;
                            this.GenerateProfile(out _defaultProfiles);
                            this.Configuration = _defaultProfiles.ToList();
                            RetrieveProfileIndexTable(ref lstFileInfo);
                        }
                        else
                        {
                            List<ProfileFormat> _configs = null;
                            // A negative index means no profile is marked selected, and
                            // Configuration is then left unassigned.
                            int index = ICFileInfoIndex.IndexOfSelection(lstFileInfo);

                            if (index >= 0)
                            {
                                ICFileInfoIndex _item = lstFileInfo[index];
                                this.RetrieveProfileConfig(_item, out _configs);
                                this.Configuration = _configs.ToList();

                                #region parsed json from ProfileFormat Gen2 Strip Config, Setting Config
                                // Waits for the Gen2 task so that the szStrip*Cfg texts are loaded
                                // before the comparisons below.
                                if (_configs != null && _configs.Count > 0)
                                {
                                    if (tL != null)
                                    {
                                        Task.WaitAny(tL);
                                    }
                                    // A profile's saved header setting is applied only when its
                                    // stored strip text exactly equals the one just scanned, i.e.
                                    // the same strip is attached; the setting is then written back
                                    // to the temp Setting file so the file matches memory.
                                    if (!string.IsNullOrEmpty(_configs[0].DPh0_Cfg) && _configs[0].DPh0_Cfg == aRGB20Infos.szStrip0Cfg)
                                    {
                                        if (!string.IsNullOrEmpty(_configs[0].DPh0_Setting) && _configs[0].DPh0_Setting != "null")
                                        {
                                            aRGB20EffCfg_PH0 = (ARGB20EffCfg)Json_Fun.From_Json_String(_configs[0].DPh0_Setting, typeof(ARGB20EffCfg));
                                            object_to_jsonfile(aRGB20EffCfg_PH0, typeof(ARGB20EffCfg), jsFiles.ArgbG2Header0Setting);
                                        }
                                    }

                                    if (!string.IsNullOrEmpty(_configs[0].DPh1_Cfg) && _configs[0].DPh1_Cfg == aRGB20Infos.szStrip1Cfg)
                                    {
                                        if (!string.IsNullOrEmpty(_configs[0].DPh1_Setting) && _configs[0].DPh1_Setting != "null")
                                        {
                                            aRGB20EffCfg_PH1 = (ARGB20EffCfg)Json_Fun.From_Json_String(_configs[0].DPh1_Setting, typeof(ARGB20EffCfg));
                                            object_to_jsonfile(aRGB20EffCfg_PH1, typeof(ARGB20EffCfg), jsFiles.ArgbG2Header1Setting);
                                        }
                                    }

                                    if (!string.IsNullOrEmpty(_configs[0].DPh2_Cfg) && _configs[0].DPh2_Cfg == aRGB20Infos.szStrip2Cfg)
                                    {
                                        if (!string.IsNullOrEmpty(_configs[0].DPh2_Setting) && _configs[0].DPh2_Setting != "null")
                                        {
                                            aRGB20EffCfg_PH2 = (ARGB20EffCfg)Json_Fun.From_Json_String(_configs[0].DPh2_Setting, typeof(ARGB20EffCfg));
                                            object_to_jsonfile(aRGB20EffCfg_PH2, typeof(ARGB20EffCfg), jsFiles.ArgbG2Header2Setting);
                                        }
                                    }

                                    if (!string.IsNullOrEmpty(_configs[0].DPh3_Cfg) && _configs[0].DPh3_Cfg == aRGB20Infos.szStrip3Cfg)
                                    {
                                        if (!string.IsNullOrEmpty(_configs[0].DPh3_Setting) && _configs[0].DPh3_Setting != "null")
                                        {
                                            aRGB20EffCfg_PH3 = (ARGB20EffCfg)Json_Fun.From_Json_String(_configs[0].DPh3_Setting, typeof(ARGB20EffCfg));
                                            object_to_jsonfile(aRGB20EffCfg_PH3, typeof(ARGB20EffCfg), jsFiles.ArgbG2Header3Setting);
                                        }
                                    }
                                }
                                #endregion
                            }
                        }
                        // Runs for both the generated and the retrieved profile index.
                        RefreshProfileInfos(lstFileInfo);

                        // Subscribes ucScen_Clicked on ucCustBox children in order, stopping at
                        // the first child of another type, so later children are not subscribed.
                        for (int l = 0; l < this.stkp_cus.Children.Count; l++)
                        {
                            ucCustBox sender = this.stkp_cus.Children[l] as ucCustBox;

                            if (sender == null)
                            {
                                break;
                            }
                            sender.UcSelectedEvent += ucScen_Clicked;
                        }
                    }
                    else
                    {
                        EnableControl(false);
                        LogFile.wrLog("[**err_002**]: LoadLayout() return false.");
                    }
                }
                else
                {
                    ucProfCombobox.IsEnabled = false;
                    btnCalib.IsEnabled = false;
                    this.EnableControl(false);
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; controls keep whatever state was reached before the
                // exception.
                LogFile.wrLog("[ex522]: ucRGB_Motherboard(), " + ex.Message);
            }
        }

        /// <summary>
        /// Handle events sent from app
        /// </summary>
        public event GBT_Comm_Fun.GBT_Capability_Event_delegate device_Plug_Event;

        public event GBT_Comm_Fun.GBT_Capability_Event_delegate UI_Event;

        /// <summary>
        /// Returns the live list rather than a copy, and the setter replaces it outright.
        /// </summary>
        public List<GBT_Comm_Fun.Device_Capability_Desp> lstEventArgs
        {
            get
            {
                return this.lstDCD;
            }
            set
            {
                lstDCD = value;
            }
        }
        /// <summary>
        /// service:[RGB(MB)]Init
        /// </summary>
        public void SyncUI(GBT_Comm_Fun.UI_Ini_Device_Args_Class DevInfo)
        {
        }
        /// <summary>
        /// service:[RGB(MB)]Sync
        /// </summary>
        public void SyncDevice(List<Device_Sync_Info> lsDevInfo)
        {
            // 25 waits of 100 ms cap the first-call wait at about 2.5 s; if the Gen2 task never
            // started, bARGB20ScanDone stays false and the full wait is spent.
            int loop = 25;
            bool bSync_new = false;

            // Only the first category-0 entry counts; bit 4 of its flag means sync is on, e.g.
            // 0x18 & 0x10 = 16 gives true, 0x08 gives false. With no such entry sync is treated as
            // off.
            foreach (Device_Sync_Info devinfo in lsDevInfo)
            {
                if (devinfo.Device_Category_ID == 0) //RGB(MB)
                {
                    if (((int)devinfo.Support_Flag & (1 << 4)) == 16)
                    {
                        bSync_new = true;
                    }
                    break;
                }
            }

            if (bFirstLaunch)
            {//wait for ARGB20 Gen2 Scan done
                // Blocks the calling thread while waiting; only the first call waits.
                while (!bARGB20ScanDone && loop > 0)
                {
                    SpinWait.SpinUntil(() => { return false; }, 100);
                    loop--;
                }
            }

            // LED parameters are cleared on the first call and whenever sync switches on or off.
            if (bFirstLaunch || bSync != bSync_new)
            {
                ClearLedParam();
            }

            // Effects reload when the first call arrives with sync off, or when sync has just
            // turned off; a first call with sync on clears the parameters and the first-launch
            // flag but loads nothing.
            if (bFirstLaunch || (bSync && bSync_new == false))
            {
                if (bSync_new == false)
                {
                    LogFile.wrLog("[msg_411]: LoadLedEffect() is called.");
                    this.LoadLedEffect(false);
                }
                bFirstLaunch = false;
            }

            // Stored last so that the checks above compare against the previous state.
            if (bSync != bSync_new)
            {
                bSync = bSync_new;
            }

        }
    }
}
