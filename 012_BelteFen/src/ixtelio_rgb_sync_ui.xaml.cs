/*
 * Shows a panel that drives one lighting pattern across a list of synchronised devices and keeps
 * that choice on disk. The constructor resolves the XML paths, wires the animation callback and
 * loads the saved mode, colour, speed and brightness. Every user or host change updates P_Color or
 * Current_Color and then calls Start_Pattern, which stops the running animation, sets up the
 * argument controls, starts a new Ani_Pattern_Class run and usually saves the setting. Animated
 * colours reach each device through its syncRGB delegate, and music mode instead takes colours
 * from a WebSocket server. Power broadcast messages stop the animation on suspend and restart it
 * once on resume.
 */
using Color_Setting_Usercontrol;
using GBT_Comm_Fun;
using EltaLix;
using static EltaLix.RGBAni;
using GCC_Main_COMM_Fun;
using Pattern_But_Usercontrol;
using Pattern_Args_Usercontrol;
using RgbCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using UIEffect.WPF_Color_wheel;
using ColorBrush = System.Windows.Media.Brush;
using ColorConverter = System.Windows.Media.ColorConverter;
using System.Threading.Tasks;
using System.Xml;
using System.Runtime;

namespace BelteFen {
    /// <summary>
    /// ixtelio_rgb_sync_ui.xaml 的互動邏輯
    /// </summary>
    public partial class RGB_Sync_UI : System.Windows.Controls.UserControl, IGBT_Usercontrol_Interface {

        public List<Device_Capability_Desp> lstEventArgs { get; set; }
        public event GBT_Capability_Event_delegate device_Plug_Event;
        public event GBT_Capability_Event_delegate UI_Event;


        /// <summary>
        /// Created only on the first switch to music mode and kept for the life of the control.
        /// </summary>
        private WebSocketClientManager wsManager;
        /// <summary>
        /// Serialises WebSocket message handling so colours from overlapping messages are not
        /// written to the devices at the same time.
        /// </summary>
        private System.Object Received_Lock = new System.Object();

        private Lang Lang_Lib = new Lang();
        private Ani_Class Ani_Obj = new Ani_Class();
        private RGB_SyncPattern_info_Class P_Color = new RGB_SyncPattern_info_Class();
        /// <summary>
        /// Backing list for the pattern buttons, handed to Pattern_Obj and refilled in place when
        /// the language or keyboard type changes.
        /// </summary>
        private ObservableCollection<Pattern_Info> Sync_But = new ObservableCollection<Pattern_Info>();
        /// <summary>
        /// Ordered device list built by SyncDevice, with a motherboard entry first when one exists;
        /// null until SyncDevice runs, and every device write checks for that.
        /// </summary>
        private List<Device_Sync_Info> SyncDevList;

        /// <summary>
        /// Stored as ARGB with the alpha byte forced to 0xFF by every setter, so the RGB part alone
        /// decides whether the colour counts as black.
        /// </summary>
        private uint Current_Color = 0xFFFF0000;
        /// <summary>
        /// Target colour that pulse and flash animations fade or switch to.
        /// </summary>
        private uint Dark_Color = 0xFF000000;

        /// <summary>
        /// Held by Start_Pattern so that stopping the old animation and starting the new one happen
        /// as one step.
        /// </summary>
        private object lockObj1 = new object();
        /// <summary>
        /// Win32 power broadcast message and the wParam event codes that Message_handler reacts to.
        /// </summary>
        private const int WM_POWERBROADCAST = 0x0218;
        private const int PBT_APMRESUMEAUTOMATIC = 0x0012;
        private const int PBT_APMRESUMESUSPEND = 0x0007;
        private const int PBT_APMSUSPEND = 0x0004;

        /// <summary>
        /// Folder passed to the speed table loader; it switches to the application base directory
        /// when usdata2.xml is not next to the assembly.
        /// </summary>
        private string CurrentPath = "";
        private string szAssemblyPath = "";
        /// <summary>
        /// Full paths of the two settings files; usdata2.xml is read first and rgbcfg.xml is only a
        /// fallback.
        /// </summary>
        private string rgbXml = "";
        private string usdata2Xml = "";

        /// <summary>
        /// Always one of the nine culture names accepted by UICulture, and it decides which string
        /// resource dictionary is merged.
        /// </summary>
        private string sCultureName = "en-US";



        public RGB_Sync_UI() {
            this.InitializeComponent();

            LogFile.wrLog("[msg_8115]:RGB_Sync_UI Ctor is called.");

            //獲取執行檔的完整路徑
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Cuts the file name off the assembly location and keeps the trailing backslash, e.g.
            // "C:\\App\\BelteFen.dll" becomes "C:\\App\\", so file names can be appended directly.
            szAssemblyPath = assembly.Location;
            int index = szAssemblyPath.LastIndexOf('\\');
            CurrentPath = szAssemblyPath = szAssemblyPath.Substring(0, index + 1);

            // The log file is redirected here before any further logging, so later messages land
            // next to the assembly.
            LogFile.m_logfile = szAssemblyPath + "BelteFen_Log.txt";

            rgbXml = szAssemblyPath + "rgbcfg.xml";
            usdata2Xml = szAssemblyPath + "usdata2.xml";

            // Each settings file falls back to the application base directory on its own; the
            // fallback path is not checked again, and the readers check for it later.
            if (!File.Exists(rgbXml))
                rgbXml = AppDomain.CurrentDomain.BaseDirectory + "rgbcfg.xml";

            if (!File.Exists(usdata2Xml)) {
                LogFile.wrLog("[warr_711]: " + usdata2Xml + " is not found.");
                usdata2Xml = AppDomain.CurrentDomain.BaseDirectory + "usdata2.xml";

                // Only a missing usdata2.xml moves CurrentPath, which the speed table loader below
                // uses.
                CurrentPath = AppDomain.CurrentDomain.BaseDirectory;
            }

            LogFile.wrLog("[msg_525]: usdata2.xml path = " + usdata2Xml);

            Adapter.Initialize();

            // From here on, every colour the animation produces is sent to the devices and shown
            // in the preview.
            Ani_Obj.Color_Change += Ani_Obj_Color_Change;
            P_Color.BG_Brush.Color = Color.FromArgb(0xff, 0xff, 0x00, 0x00);
            // Must run after the path is resolved, because the timing tables it loads are indexed
            // by Speed in Start_Pattern.
            Ani_Time_Table_Class.LoadSpeedValFromXml("IT8295", CurrentPath);

            // The preview shape is bound to P_Color.BG_Brush before the settings are read, so the
            // loaded colour appears at once.
            SELTEVIA_BG.SetBinding(Shape.FillProperty, new Binding("BG_Brush"));
            SELTEVIA_BG.DataContext = P_Color;

            ReadSyncSettingFromXml();
        }

        /// <summary>
        /// Restarts the pattern when the control is shown again with devices present and no
        /// animation running, and saves it; it then reselects the current mode's button.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (SyncDevList != null && SyncDevList.Count > 0 && !Ani_Obj.Ani_flag)
            {
                Start_Pattern(true);
            }

            Pattern_Obj.Set_But_Selected(P_Color.Pattern_Type);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e) {
        }

        /// <summary>
        /// Host entry point: on the gaming page it applies the settings passed in Ext_Desp, and on
        /// any other page it only rebuilds the buttons.
        /// </summary>
        public void SyncUI(UI_Ini_Device_Args_Class DevInfo) {
            if (DevInfo.FunctionPage == Capability_Keys.Gaming_GIMATE_ENABLE)//gaming mode !!
            {
                if (DevInfo.Ext_Desp != null)
                    Process_Gimate_Cmd(DevInfo.Ext_Desp);
            } else {
                Create_Sync_Pattern_But();
            }
        }

        /// <summary>
        /// Copies brightness, speed, mode and colour from the parsed command into the current state
        /// and restarts the pattern with saving. The colour gets full alpha, e.g. 0x00FF8000
        /// becomes 0xFFFF8000. Parse failures are logged and the current state is left as it was.
        /// </summary>
        private void Process_Gimate_Cmd(Dictionary<string, string> cmd) {
            try {
                Gimate_Sync_Args gargs = new Gimate_Sync_Args(cmd);
                if (gargs != null) {
                    P_Color.Brighiness = gargs.iSyncBriLv;
                    P_Color.Speed = gargs.iSyncSpeedLv;
                    P_Color.Pattern_Type = gargs.iSyncRgbMode;
                    Current_Color = (uint)(gargs.iSyncRgbColor | 0xff000000);
                    Start_Pattern();
                }
            } catch (Exception ex) {
                LogFile.wrLog("[ex_984]: Process_Gimate_Cmd(), " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the device list and restarts the pattern without saving. When a motherboard
        /// entry is present, the first one moves to the front and the others keep their order, e.g.
        /// [GPU, MB, KB] becomes [MB, GPU, KB]. Only that first MB entry is kept.
        /// </summary>
        public void SyncDevice(List<Device_Sync_Info> lstDevInfo) {
            bool bFound = false;
            string msg = "[msg_984]: SyncDevice() is called, SyncDevList = ";

            // The old animation stops before the list is replaced, so it cannot write to a
            // half-built list.
            if (Ani_Obj.Ani_flag) {
                Ani_Obj.Stop_Ani();
            }
            SyncDevList = new List<Device_Sync_Info>();

            //put MB in first position.
            for (int i = 0; i < lstDevInfo.Count; i++) {
                if (lstDevInfo[i].Device_Category_ID == Category_ID_Enum.MB) {
                    SyncDevList.Add(lstDevInfo[i]);
                    bFound = true;
                    break;
                }
            }

            if (bFound == true) {
                for (int i = 0; i < lstDevInfo.Count; i++) {
                    if (lstDevInfo[i].Device_Category_ID != Category_ID_Enum.MB)
                        SyncDevList.Add(lstDevInfo[i]);
                }
            } else {
                // With no motherboard, the caller's own list is used as it is rather than copied.
                SyncDevList = lstDevInfo;
            }

            foreach (Device_Sync_Info data in SyncDevList) {
                msg += (data.Device_Category_ID.ToString() + ", ");
            }

            LogFile.wrLog(msg);

            // An empty list leaves the animation stopped and nothing is started.
            if (SyncDevList.Count != 0) {
                Start_Pattern(false);
            }
        }

        /// <summary>
        /// Sends one colour to every listed device in order. When there are no devices it stops the
        /// animation, which ends the callbacks that called it. A failing device is logged and
        /// skipped, so the rest still get the colour.
        /// </summary>
        private void Set_to_Device(UInt32 Color) {
            if (SyncDevList == null || SyncDevList.Count == 0) {
                Ani_Obj.Stop_Ani();
                return;
            }

            foreach (Device_Sync_Info data in SyncDevList) {
                try {
                    data.syncRGB.Invoke(Color);
                } catch (Exception ex) {
                    LogFile.wrLog(string.Format("[ex558]: Category_ID_Enum = {0}, {1}", data.Device_Category_ID.ToString(), ex.Message));
                }
            }
        }

        /// <summary>
        /// Sends the rainbow wave value to every device once; each device's failure is logged
        /// separately. Start_Pattern calls this on a worker task.
        /// </summary>
        private void SetAllRainbow() {
            if (SyncDevList == null || SyncDevList.Count == 0) {
                return;
            }

            {
                // Fixed value sent as it is, unlike animated colours, which are masked to 24 bits.
                uint uiColor = 0x45000000;

                foreach (Device_Sync_Info data in SyncDevList) {
                    try {
                        data.syncRGB.Invoke(uiColor);
                    } catch (Exception ex) {
                        LogFile.wrLog(string.Format("[ex895]: Category_ID_Enum = {0}, {1}", data.Device_Category_ID.ToString(), ex.Message));
                    }
                }
            }
        }

        public void SyncRGB(uint uiColor) {
        }


        /// <summary>
        /// Always reports that no USB device is handled here and returns an empty description.
        /// </summary>
        public bool CheckUSBDeviceOwner(out Device_Capability_Desp devInfo, string devpath) {
            devInfo = new Device_Capability_Desp();
            return false;
        }
        /// <summary>
        /// Unsupported culture names fall back to en-US. The pattern control gets its language
        /// before the buttons are rebuilt, and the two slider controls and the merged string
        /// dictionary then follow the same culture.
        /// </summary>
        public void UICulture(string CurrentUICulture) {
            LogFile.wrLog("[msg_982]: UICulture(), CurrentUICulture = " + CurrentUICulture);
            switch (CurrentUICulture) {
                case "zh-TW":
                case "ru-RU":
                case "fr-FR":
                case "es-ES":
                case "ko-KR":
                case "ja-JP":
                case "de-DE":
                case "zh-CN":
                    sCultureName = CurrentUICulture;
                    break;
                default:
                    sCultureName = "en-US";
                    break;
            }

            Pattern_Obj.Set_Lang(sCultureName);
            Create_Sync_Pattern_But();
            B_Args.LocaleName = S_Args.LocaleName = sCultureName;

            ApplyMultiLanguageResource();
        }

        /// <summary>
        /// Loads mode, colour, speed and brightness from the sync_setting param node of
        /// usdata2.xml, or of rgbcfg.xml when the first is missing. Values are applied one at a
        /// time, so a missing node or a bad attribute stops at that point, keeps the values already
        /// read and only logs.
        /// </summary>
        private void ReadSyncSettingFromXml() {
            string retVal;
            string xmlFile = usdata2Xml;
            XmlDocument doc = new XmlDocument();

            if (!File.Exists(xmlFile)) {
                if (!File.Exists(rgbXml)) {
                    LogFile.wrLog("[warr_6481]: ReadSyncSettingFromXml(), both usdata2.xml and rgbcfg.xml are not found.");
                    return;
                } else {
                    xmlFile = rgbXml;
                }
            }

            try {
                doc.Load(xmlFile);
                XmlElement htmlEle = (XmlElement)doc.SelectSingleNode("/html/sync_setting/param");

                retVal = htmlEle.GetAttribute("mode");
                P_Color.Pattern_Type = int.Parse(retVal);
                Pattern_Obj.Set_But_Selected(P_Color.Pattern_Type);

                retVal = htmlEle.GetAttribute("color");
                // The colour attribute is read as hex, matching the X8 format written by
                // SaveSyncSettingToXml, e.g. "FFFF0000".
                Current_Color = Convert.ToUInt32(retVal, 16);
                P_Color.BG_Brush.Color = Color_Fun.Int_To_Color(Current_Color);
                Color_Area_Control.SetColor(Current_Color);

                retVal = htmlEle.GetAttribute("sp");
                P_Color.Speed = int.Parse(retVal);
                // Sliders show half the stored value with integer division, e.g. a stored speed of
                // 7 shows as 3.
                S_Args.Value = P_Color.Speed / 2;

                retVal = htmlEle.GetAttribute("bri");
                P_Color.Brighiness = int.Parse(retVal);

                // Pulse and rainbow wave show fixed slider values instead of the stored ones; the
                // stored Brighiness and Speed are still kept in P_Color.
                switch (P_Color.Pattern_Type) {
                    case (byte)PatternType.PULSE_MODE:
                        B_Args.Value = 5;
                        break;
                    case (byte)PatternType.RAINBOW_WAVE:
                        B_Args.Value = 5;
                        S_Args.Value = 4;
                        break;
                    default:
                        B_Args.Value = P_Color.Brighiness / 2;
                        break;
                }

            } catch (Exception ex) {
                LogFile.wrLog("[ex817]: ReadSyncSettingFromXml(), " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the current mode and, unless the mode is rainbow wave, the speed and brightness
        /// into the param node. The colour is left out for LED off, so the last real colour
        /// survives turning the lights off. The file is loaded from the same fallback as the reader
        /// but always saved to the usdata2.xml path, which creates that file when only rgbcfg.xml
        /// existed.
        /// </summary>
        private void SaveSyncSettingToXml() {
            string xmlFile = usdata2Xml;
            XmlDocument doc = new XmlDocument();

            if (!File.Exists(xmlFile)) {
                if (!File.Exists(rgbXml)) {
                    LogFile.wrLog("[warr_6482]: WriteWaveSetting(), both usdata2.xml and rgbcfg.xml are not found.");
                    return;
                } else {
                    xmlFile = rgbXml;
                }
            }

            try {
                doc.Load(xmlFile);
                XmlNode htmlEle = doc.SelectSingleNode("/html/sync_setting/param");

                // The attributes must already exist in the file, since indexing a missing one
                // gives null and the write fails into the catch below.
                htmlEle.Attributes["mode"].Value = P_Color.Pattern_Type.ToString();

                switch (P_Color.Pattern_Type) {
                    case (byte)PatternType.RAINBOW_WAVE:
                        break;

                    default:
                        if (P_Color.Pattern_Type != (byte)PatternType.LED_OFF)
                            htmlEle.Attributes["color"].Value = P_Color.Color_rgbValue.ToString("X8");
                        htmlEle.Attributes["sp"].Value = P_Color.Speed.ToString();
                        htmlEle.Attributes["bri"].Value = P_Color.Brighiness.ToString();

                        break;
                }

                doc.Save(usdata2Xml);

            } catch (Exception ex) {
                LogFile.wrLog("[ex3579]: SaveSyncSettingToXml(), " + ex.Message);
            }
        }

        /// <summary>
        /// Merges the string dictionary for the current culture, e.g. zh-TW loads
        /// "/BelteFen;component/Lang/StringResource.zh-TW.xaml". WPF looks up merged dictionaries
        /// from the last one added, so the newest dictionary wins for keys that repeat. A load
        /// failure is logged and the resources stay unchanged.
        /// </summary>
        private void ApplyMultiLanguageResource() {
            // en-US loads the base dictionary again, so it takes precedence over any localized one.
            string sSuffix = (sCultureName == "en-US") ? "" : "." + sCultureName;

            try {

                var retDictionary = Application.LoadComponent(
                            new Uri("/BelteFen;component/Lang/StringResource" + sSuffix + ".xaml",
                                UriKind.Relative)) as ResourceDictionary;

                // The base dictionary is matched by its Source string and removed if present. The
                // requested one is then appended.
                var w = Resources.MergedDictionaries
                    .Where(item => item.Source != null && item.Source.OriginalString.Equals("Lang/StringResource.xaml", StringComparison.CurrentCultureIgnoreCase))
                    .FirstOrDefault();

                // Only an entry whose Source matches the base path is removed; dictionaries
                // appended by earlier calls stay merged under the new one.
                if (w != null) {
                    Resources.MergedDictionaries.Remove(w);
                }

                Resources.MergedDictionaries.Add(retDictionary);

            } catch (Exception ex) {
                LogFile.wrLog("[ex482]: ApplyMultiLanguageResource(), " + ex.Message);
            }
        }

        /// <summary>
        /// Refills the button list in place with the full set of modes, whose names are fixed
        /// English strings, then hands it to the pattern control and reselects the current mode.
        /// </summary>
        private void Create_Sync_Pattern_But() {
            if (Sync_But.Count > 0) {
                Sync_But.Clear();
            }

            Pattern_Info A = new Pattern_Info();
            A.PatternType = (byte)PatternType.SELTEVIA_MODE;
            A.PatternName = "SELTEVIA";

            A = new Pattern_Info();
            A.PatternType = (byte)PatternType.STATIC_MODE;
            A.PatternName = "STATIC";
            Sync_But.Add(A);

            A = new Pattern_Info();
            A.PatternType = (byte)PatternType.PULSE_MODE;
            A.PatternName = "PULSE";
            Sync_But.Add(A);

            A = new Pattern_Info();
            A.PatternType = (byte)PatternType.FLASH_MODE;
            A.PatternName = "FLASH";
            Sync_But.Add(A);

            A = new Pattern_Info();
            A.PatternType = (byte)PatternType.DFLASH_MODE;
            A.PatternName = "DFLASH";
            Sync_But.Add(A);

            A = new Pattern_Info();
            A.PatternType = (byte)PatternType.COLOR_CYCLE_MODE;
            A.PatternName = "CYCLE";
            Sync_But.Add(A);

            A = new Pattern_Info();
            A.PatternType = (byte)PatternType.RAINBOW_WAVE;
            A.PatternName = "RAINBOW WAVE";
            Sync_But.Add(A);

            A = new Pattern_Info();
            A.PatternType = (byte)PatternType.LED_OFF;
            A.PatternName = "OFF";
            Sync_But.Add(A);

            // Setting the list before Set_But_Selected lets the selection find the new buttons.
            Pattern_Obj.Pattern_List_Property = Sync_But;
            Pattern_Obj.Set_But_Selected(P_Color.Pattern_Type);
        }

        /// <summary>
        /// Animation callback: the alpha byte is stripped before the colour goes to the devices,
        /// e.g. 0xFF102030 is sent as 0x00102030. The preview brush is then set through
        /// Adapter.Invoke, not directly in this callback.
        /// </summary>
        private void Ani_Obj_Color_Change(object Color_value) {
            HSLColor Temp = (HSLColor)Color_value;
            UInt32 rgbColor;

            var Set_Color = Color.FromArgb(Temp.Color.A, Temp.Color.R, Temp.Color.G, Temp.Color.B);
            rgbColor = Color_Fun.Color_To_Int(Set_Color) & 0x00ffffff;
            Set_to_Device(rgbColor);

            Adapter.Invoke((_) => {
                P_Color.BG_Brush.Color = Set_Color;
            }, null);
        }

        /// <summary>
        /// Packs a colour as ARGB when Flag is 0 and as plain RGB otherwise, e.g. (A=255, R=16,
        /// G=32, B=48) gives 0xFF102030 or 0x00102030.
        /// </summary>
        private UInt32 Get_Color_value(int Flag, HSLColor mBG_Brush) {
            UInt32 Temp = 0;
            if (Flag == 0) {
                Temp = (UInt32)((mBG_Brush.Color.A << 24) |
                                    (mBG_Brush.Color.R << 16) |
                                    (mBG_Brush.Color.G << 8) | (mBG_Brush.Color.B << 0));
            } else {
                Temp = (UInt32)((mBG_Brush.Color.R << 16) | (mBG_Brush.Color.G << 8) | (mBG_Brush.Color.B << 0));
            }

            return Temp;
        }

        /// <summary>
        /// A colour picked in the colour area gets full alpha and restarts the current mode with
        /// saving.
        /// </summary>
        private void UserControl1_OnColorChange(object sender, ColorEvent e) {
            UInt32 Value = e.Color_Value;

            Current_Color = (Value | 0xff000000);
            Start_Pattern(true);
        }

        /// <summary>
        /// The mode is stored before the slider values are set, so Start_Pattern below reads the
        /// new mode. Pulse and rainbow wave get fixed slider values; other modes show half the
        /// stored brightness and speed.
        /// </summary>
        private void UserControl1_OnPatternChange(object sender, PatternEvent e) {
            P_Color.Pattern_Type = e.Pattern_Type;

            switch (e.Pattern_Type) {
                case (byte)PatternType.PULSE_MODE:
                    B_Args.Value = 5;
                    break;
                case (byte)PatternType.RAINBOW_WAVE:
                    B_Args.Value = 5;
                    S_Args.Value = 4;
                    break;
                case (byte)PatternType.MUSIC_MODE:
                    // Starts connecting to the music server without waiting for it; Start_Pattern
                    // then runs at once and does not start an animation for this mode.
                    Ini_Music_Mode();
                    break;
                default:
                    B_Args.Value = P_Color.Brighiness / 2;
                    S_Args.Value = P_Color.Speed / 2;
                    break;
            }
            Start_Pattern(true);
        }

        /// <summary>
        /// Shows the second preview shape only for modes without a colour animation. A disabled
        /// colour area is dimmed to half opacity, and the brightness and speed sliders are hidden,
        /// not just disabled.
        /// </summary>
        private void Set_Pattern_ArgsStstus(Visibility BG_Vis, bool Color_Enabled, bool Bri_Enabled, bool Sp_Enabled) {
            if (BG_Vis == Visibility.Visible) {
                if (SELTEVIA_BG_2.Visibility == Visibility.Collapsed)
                    SELTEVIA_BG_2.Visibility = Visibility.Visible;
            } else {
                if (SELTEVIA_BG_2.Visibility == Visibility.Visible)
                    SELTEVIA_BG_2.Visibility = Visibility.Collapsed;
            }

            if (Color_Enabled == true) {
                Color_Area_Control.IsEnabled = true;
                Color_Area_Control.Opacity = 1;
            } else {
                Color_Area_Control.IsEnabled = false;
                Color_Area_Control.Opacity = 0.5;
            }

            B_Args.Visibility = Bri_Enabled ? Visibility.Visible : Visibility.Collapsed;
            S_Args.Visibility = Sp_Enabled ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// Runs synchronously on the control's dispatcher under lockObj1, so calls from host
        /// threads and UI events take turns. Each call stops the current animation, resets the
        /// preview to black and builds a fresh animation description from P_Color and
        /// Current_Color. bSaveSetting is false for device and resume restarts, and bResume is
        /// passed on to the animation.
        /// </summary>
        private void Start_Pattern(bool bSaveSetting = true, bool bResume = false) {
            LogFile.wrLog("[msg_148]: Start_Pattern() is called.");

            Dispatcher.Invoke(() => {
                try {
                    lock (lockObj1) {
                        Ani_Obj.Stop_Ani();

                        P_Color.BG_Brush.Color = RGBAni.Int_To_MColor(0);
                        Ani_Pattern_Class Ani = new Ani_Pattern_Class();
                        Ani.bFromResume = bResume;

                        switch (P_Color.Pattern_Type) {
                            // These modes start no local animation; only the controls and the
                            // preview change.
                            case (int)PatternType.MUSIC_MODE:
                            case (int)PatternType.MIX_MODE:
                            case (int)PatternType.SELTEVIA_MODE:
                                Set_Pattern_ArgsStstus(Visibility.Visible, false, false, false);
                                break;

                            case (int)PatternType.LED_OFF:
                                Set_Pattern_ArgsStstus(Visibility.Collapsed, false, false, false);
                                P_Color.BG_Brush.Color = RGBAni.Int_To_MColor(0x000000);
                                Ani.Mode = P_Color.Pattern_Type;
                                Ani.From_Color = 0x000000;
                                Ani_Obj.Start_Ani(Ani);
                                break;

                            case (int)PatternType.STATIC_MODE:
                                Set_Pattern_ArgsStstus(Visibility.Collapsed, true, true, false);
                                P_Color.BG_Brush.Color = RGBAni.Int_To_MColor(Current_Color);
                                Ani.Mode = P_Color.Pattern_Type;

                                // A colour whose RGB part is zero, e.g. 0xFF000000, is passed as
                                // plain 0 whatever its alpha.
                                if ((Current_Color & 0x00ffffff) == 0) {
                                    Ani.From_Color = 0x000000;
                                } else {
                                    Ani.From_Color = P_Color.Color_ArgbValue;
                                }
                                Ani_Obj.Start_Ani(Ani);
                                break;

                            case (int)PatternType.PULSE_MODE:
                                Set_Pattern_ArgsStstus(Visibility.Collapsed, true, false, true);
                                P_Color.BG_Brush.Color = RGBAni.Int_To_MColor(Current_Color);
                                Ani.Mode = P_Color.Pattern_Type;
                                if ((Current_Color & 0x00ffffff) == 0) {
                                    Ani.From_Color = 0x000000;
                                } else {
                                    // Pulse takes the RGB form of the colour, while static and
                                    // flash take the ARGB form.
                                    Ani.From_Color = P_Color.Color_rgbValue;
                                }

                                Ani.To_Color = Dark_Color;

                                // Fewer steps for faster settings, e.g. speed 4 gives 25 steps and
                                // speed 8 gives 10.
                                if (P_Color.Speed < 3) {
                                    Ani.Steps = 50;
                                } else if (P_Color.Speed < 7) {
                                    Ani.Steps = 25;
                                } else {
                                    Ani.Steps = 10;
                                }

                                // Speed is used directly as the row of the timing tables, so it
                                // must stay inside the rows loaded at construction.
                                Ani.wtBase0 = Ani_Time_Table_Class.PluseTiming[P_Color.Speed, 0];
                                Ani.wtBase1 = Ani_Time_Table_Class.PluseTiming[P_Color.Speed, 1];
                                LogFile.wrLog(string.Format("[msg_945]: Pulse Mode, wtBase= {0}, wtBase1= {1}", Ani.wtBase0, Ani.wtBase1));
                                Ani_Obj.Start_Ani(Ani);
                                break;

                            case (int)PatternType.COLOR_CYCLE_MODE:
                                Set_Pattern_ArgsStstus(Visibility.Collapsed, false, true, true);
                                P_Color.BG_Brush.Color = RGBAni.Int_To_MColor(RGBAni.mColors[0]);
                                Ani.Mode = P_Color.Pattern_Type;
                                Ani.From_Color = P_Color.Color_ArgbValue;
                                Ani.wtBase0 = Ani_Time_Table_Class.CycleTiming[P_Color.Speed];
                                LogFile.wrLog(string.Format("[msg_946]: ColorCycle Mode, wtBase= {0}", Ani.wtBase0));

                                // Speeds from the slider are even, and 0, 2, 4 and 6 map to 1, 2,
                                // 3 and 5 steps; any other value, including an odd one read from
                                // XML, gets 6.
                                switch (P_Color.Speed) {
                                    case 0:
                                        Ani.Steps = 1;
                                        break;
                                    case 2:
                                        Ani.Steps = 2;
                                        break;
                                    case 4:
                                        Ani.Steps = 3;
                                        break;
                                    case 6:
                                        Ani.Steps = 5;
                                        break;
                                    default:
                                        Ani.Steps = 6;
                                        break;
                                }
                                Ani_Obj.Start_Ani(Ani);
                                break;

                            case (int)PatternType.FLASH_MODE:
                                Set_Pattern_ArgsStstus(Visibility.Collapsed, true, true, true);
                                P_Color.BG_Brush.Color = RGBAni.Int_To_MColor(Current_Color);
                                Ani.Mode = P_Color.Pattern_Type;

                                if ((Current_Color & 0x00ffffff) == 0) {
                                    Ani.From_Color = 0x000000;
                                } else {
                                    Ani.From_Color = P_Color.Color_ArgbValue;
                                }

                                Ani.To_Color = Dark_Color;
                                Ani.Steps = 1;
                                Ani.wtBase0 = Ani_Time_Table_Class.FlashTiming[P_Color.Speed, 0];
                                Ani.wtBase1 = Ani_Time_Table_Class.FlashTiming[P_Color.Speed, 1];
                                Ani.wtBase2 = Ani_Time_Table_Class.FlashTiming[P_Color.Speed, 2];
                                Ani_Obj.Start_Ani(Ani);
                                break;

                            case (int)PatternType.DFLASH_MODE:
                                Set_Pattern_ArgsStstus(Visibility.Collapsed, true, true, true);
                                P_Color.BG_Brush.Color = RGBAni.Int_To_MColor(Current_Color);
                                // A double flash runs as flash mode with two steps and its own
                                // timing table.
                                Ani.Mode = (int)PatternType.FLASH_MODE;

                                if ((Current_Color & 0x00ffffff) == 0) {
                                    Ani.From_Color = 0x000000;
                                } else {
                                    Ani.From_Color = P_Color.Color_ArgbValue;
                                }
                                Ani.To_Color = Dark_Color;
                                Ani.Steps = 2;
                                Ani.wtBase0 = Ani_Time_Table_Class.DFlashTiming[P_Color.Speed, 0];
                                Ani.wtBase1 = Ani_Time_Table_Class.DFlashTiming[P_Color.Speed, 1];
                                Ani.wtBase2 = Ani_Time_Table_Class.DFlashTiming[P_Color.Speed, 2];
                                Ani_Obj.Start_Ani(Ani);
                                break;

                            case (int)PatternType.RAINBOW_WAVE:
                                Set_Pattern_ArgsStstus(Visibility.Visible, false, false, false);
                                // The devices are written on a worker task so the dispatcher call
                                // does not wait on device writes.
                                Task.Factory.StartNew(() => {
                                    SetAllRainbow();
                                });
                                break;

                            default:
                                // For an unknown mode the animation stops and the method returns
                                // before saving, so an unknown mode never reaches the file.
                                Ani_Obj.Stop_Ani();
                                return;
                        }

                        if (bSaveSetting)
                            SaveSyncSettingToXml();
                    }
                } catch (Exception ex) {
                    LogFile.wrLog("[ex684]: Start_Pattern(), " + ex.Message);
                }
            });
        }

        /// <summary>
        /// The sender's Uid picks brightness or speed. The new value is cut to an int and then
        /// doubled, e.g. 3.7 becomes 6. Another valid Uid returns without restarting; a Uid that
        /// does not parse still restarts the pattern.
        /// </summary>
        private void B_Args_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            int iVal = (int)e.NewValue * 2;
            int iAgrs = -1;

            if (int.TryParse((sender as Pattern_Args).Uid, out iAgrs)) {
                switch (iAgrs) {
                    case (int)ARGS_CAD.Brightness:
                        P_Color.Brighiness = iVal;
                        break;
                    case (int)ARGS_CAD.Speed:
                        P_Color.Speed = iVal;
                        break;
                    default:
                        return;
                }
            }
            Start_Pattern(true);
        }

        /// <summary>
        /// Switches to zh-CN, rebuilds the buttons and selects pattern value 9.
        /// </summary>
        private void But_Click(object sender, RoutedEventArgs e) {
            UICulture("zh-CN");
            Create_Sync_Pattern_But();
            Pattern_Obj.Set_But_Selected(9);
        }

        private Stopwatch _watch = new Stopwatch();
        /// <summary>
        /// Counts restarts since the last suspend; it limits the restart to one per resume.
        /// </summary>
        private int iResume = 0;

        /// <summary>
        /// Host-forwarded window messages. On suspend the animation stops and the counter resets.
        /// On automatic resume the pattern restarts once, marked as a resume and without saving;
        /// further resume messages do nothing until the next suspend.
        /// </summary>
        public void Message_handler(int message, IntPtr wParam, IntPtr lParam) {
            if (message == WM_POWERBROADCAST) {
                var iValue = wParam.ToInt32();

                switch (iValue) {
                    case PBT_APMSUSPEND:
                        LogFile.wrLog("[msg_732]: Enter to suspend.");
                        iResume = 0;

                        if (Ani_Obj != null)
                            Ani_Obj.Stop_Ani();
                        break;

                    case PBT_APMRESUMEAUTOMATIC:
                        LogFile.wrLog("[msg_733]: Resume from suspend.");
                        if (iResume == 0) {
                            Start_Pattern(false, true);
                            iResume += 1;
                        }
                        break;
                }
            }
        }

        public System.Windows.Controls.Page Get_Setting_Page() { return null; }

        /// <summary>
        /// For an all-white keyboard, swaps in the white colour area, forces opaque white and
        /// builds the smaller button set; otherwise it restores the colour area and the full set.
        /// Neither branch restarts the pattern.
        /// </summary>
        public void ModifyUI(bool isAllWhiteKb) {
            if (isAllWhiteKb == true) {
                Color_Area_Control.Visibility = Visibility.Collapsed;
                Color_Area_Control_AllWhite.Visibility = Visibility.Visible;

                Current_Color = 0xffffffff;
                P_Color.BG_Brush.Color = Color.FromArgb(0xff, 0xff, 0xff, 0xff);
                Create_Sync_Pattern_But_AllWhite();
            } else {
                Color_Area_Control.Visibility = Visibility.Visible;
                Color_Area_Control_AllWhite.Visibility = Visibility.Collapsed;

                Create_Sync_Pattern_But();
            }
        }

        /// <summary>
        /// Builds a four-mode button set with names from Lang_Lib. Unlike Create_Sync_Pattern_But,
        /// it does not reselect the current mode afterwards.
        /// </summary>
        private void Create_Sync_Pattern_But_AllWhite() {
            if (Sync_But == null) {
                Sync_But = new ObservableCollection<Pattern_Info>();
            } else {
                Sync_But.Clear();
            }

            Pattern_Info A = new Pattern_Info();
            A.PatternType = (byte)PatternType.STATIC_MODE;
            A.PatternName = Lang_Lib.Get_Lang("STILL");
            Sync_But.Add(A);

            A = new Pattern_Info();
            A.PatternType = (byte)PatternType.PULSE_MODE;
            A.PatternName = Lang_Lib.Get_Lang("PULSE");
            Sync_But.Add(A);

            A = new Pattern_Info();
            A.PatternType = (byte)PatternType.FLASH_MODE;
            A.PatternName = Lang_Lib.Get_Lang("FLASH");
            Sync_But.Add(A);

            A = new Pattern_Info();
            A.PatternType = (byte)PatternType.DFLASH_MODE;
            A.PatternName = Lang_Lib.Get_Lang("DFLASH");
            Sync_But.Add(A);

            Pattern_Obj.Pattern_List_Property = Sync_But;
        }

        /// <summary>
        /// Only the first call creates the manager, reads the port setting from the given registry
        /// path and value name, and connects. After connecting it starts capture, waits 100 ms and
        /// then starts the cycle pattern. Later calls do nothing, even if the connection has
        /// dropped.
        /// </summary>
        private async void Ini_Music_Mode() {
            if (wsManager == null) {
                wsManager = new WebSocketClientManager(@"\SOFTWARE\GCC", "MUSIC_WEBSOCKET_PORT");
                wsManager.MessageReceived += WsManager_MessageReceived;
                if (!wsManager.IsConnected) {
                    await wsManager.ConnectAsync();
                    Send_Cmd_To_Server(Capture_Lib_Cmd.Start_Capture);
                    await Task.Delay(100);
                    Send_Cmd_To_Server(Capture_Lib_Cmd.Start_Cycle_Pattern);
                }
            }
        }

        /// <summary>
        /// Sends one capture command as JSON with fixed peak settings. When there is no connection
        /// the command is dropped without an error.
        /// </summary>
        private async void Send_Cmd_To_Server(Capture_Lib_Cmd cmd) {
            Capture_Lib_Args Args = new Capture_Lib_Args();
            Args.Cmd = cmd;
            Args.CAP_RAW_Data.Sel_Peaks_Index = 1;
            Args.CAP_RAW_Data.peakThreshold = 0.7;

            var str = Json_Fun.Get_Json_String(Args, typeof(Capture_Lib_Args));

            if (wsManager != null && wsManager.IsConnected) {
                await wsManager.SendMessageAsync(str);
            }
        }

        /// <summary>
        /// Only Set_Color messages with RGB data change anything. Each entry's bytes 4, 5 and 6 are
        /// read as R, G and B, e.g. 0x10, 0x20, 0x30 give 0x102030. Entries are sent to all devices
        /// one after another, so the last entry's colour is the one left showing.
        /// </summary>
        private void WsManager_MessageReceived(object sender, string message) {
            lock (Received_Lock) {
                Capture_Lib_Args Args = Json_Fun.From_Json_String(message, typeof(Capture_Lib_Args)) as Capture_Lib_Args;
                if (Args != null) {
                    if (Args.RGB_RAW_Datas != null) {
                        switch (Args.Cmd) {
                            case Capture_Lib_Cmd.Show_ui:
                                break;
                            case Capture_Lib_Cmd.Set_Color: //All Device set rGB
                                foreach (Music_RGB_RAW_Data Led_RAW in Args.RGB_RAW_Datas) {
                                    int R = Led_RAW.RAW_Data[4];
                                    int G = Led_RAW.RAW_Data[5];
                                    int B = Led_RAW.RAW_Data[6];
                                    uint rgb = (uint)((R << 16) | (G << 8) | (B << 0));

                                    Set_to_Device(rgb);

                                }
                                break;
                        }
                    }
                }
            }

        }
    }


}
