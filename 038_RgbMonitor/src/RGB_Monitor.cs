/*
 * Controls the RGB lighting of a monitor through a HID device and serves it through IRGBDev. The
 * constructor reads an info report, decodes the firmware version and calibration, and matches the
 * monitor id from EnumDisplayDevices to a layout, a zone count and a DevId. It then loads
 * per-speed timing tables from sp.xml. Each effect call fills one DataFormat_8297 record under
 * lockObj3 and marshals it into a report for one or both divisions, and inner_Apply sends the
 * commit command. Effects the firmware does not draw are built on the host from embedded scenario
 * XML and pushed by two background threads. These threads share one display buffer behind a lock
 * and are restarted by the next inner_Apply.
 */
using System;
using System.Collections.Generic;
using RGBFI;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Drawing;
using System.Threading;
using System.Reflection;
using System.Security.Policy;
using System.Text;
using System.Text.Json;
using RgbCommon;
using McuFwUpdate.IT8297;
using IT8297_Info = LedUsbDongle.UsbDongleITE8297.IT8297_Info;
using WaveObject = LedUsbDongle.WaveObject;
using RGBCalibration = LedUsbDongle.RGBCalibration;

namespace RgbMonitor
{
    /// <summary>
    /// One instance serves the monitor at index hIdx among the matching monitors; the public int
    /// methods report S_OK or E_FAIL, while internal helpers return 0 or ERROR_INVALID_OPERATION.
    /// </summary>
    public class RGB_Monitor : IRGBDev
    {
        /* Result Code */
        private const uint ERROR_SUCCESS = 0x0000;
        /// <summary>
        /// The only failure code the UInt32 helpers return; SUCCEEDED turns any non-zero result
        /// into E_FAIL, so callers cannot tell failure causes apart.
        /// </summary>
        private const uint ERROR_INVALID_OPERATION = 0x10DD;
        /// <summary>
        /// HRESULT values returned by the public int methods through SUCCEEDED.
        /// </summary>
        private const Int32 S_OK = 0;
        /// <summary>
        /// unchecked is needed because 0x80004005 is above Int32.MaxValue as a literal; the cast
        /// keeps the bit pattern as a negative HRESULT.
        /// </summary>
        private const Int32 E_FAIL = unchecked((Int32)0x80004005);
        /* ScreenInfo */
        [DllImport("user32.dll")]
        static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

        /// <summary>
        /// GetDisplayName keeps a monitor only when this flag is set and
        /// DISPLAY_DEVICE_MIRRORING_DRIVER is clear.
        /// </summary>
        private const int DISPLAY_DEVICE_ACTIVE = 0x00000001; //The device is part of the desktop.
        private const int DISPLAY_DEVICE_MIRRORING_DRIVER = 0x00000008; //Represents a pseudo device used to mirror application drawing for remoting or other purposes. An invisible pseudo monitor is associated with this device. For example, NetMeeting? uses it.
        /// <summary>
        /// Sequential ANSI layout with fixed-length inline strings, so the struct matches the block
        /// EnumDisplayDevices fills when the DllImport uses its default ANSI character set; cb must
        /// hold the marshaled size before each call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        struct DISPLAY_DEVICE
        {
            public int cb; //The size of the structure, in bytes. The caller must set this member to sizeof(DISPLAY_DEVICE).
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName; //點測 For display adapters, this is the adapter device name that can be passed to the EnumDisplaySettings or ChangeDisplaySettings function to retrieve or change information about the adapter itself. For monitors, this is the display device name that can be passed to EnumDisplaySettings or ChangeDisplaySettings to retrieve or change information about the monitor's current display setting. Examples are "\\.\Display1" for the first display device or "\\.\Display1\Monitor0" for the first monitor on the second display device.
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString; //For display adapters, this is the friendly name of the adapter, such as "ATI Radeon X1600 Series". For monitors, this is the monitor name that may be supplied by the monitor, such as "Plug and Play Monitor". This value may be an empty string (""), in which case there is no friendly name available for the display device.
            public int StateFlags; //One or more values combined by using the bitwise inclusive OR operation. Supported flags
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID; //For display adapters, this is the identifier for the graphics controller on the motherboard or in the chipset, such as "PCI\VEN_1002&DEV_7145&SUBSYS_04701002&REV_00" for an ATI Radeon X1600 Series. For monitors, this is the plug and play monitor ID, such as "SANP801"
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey; //The first value may be "\Registry\Machine\System\CurrentControlSet\Control\Video" for display adapters and "System\CurrentControlSet\Enum" for monitors. The second part of the string is the driver key of the device. It can be used by a setup program, such as the Display Control Panel application, to open the hardware's registry key so that an installer can install the appropriate software at the correct location in the registry.
            /// <summary>
            /// Fills every field before Marshal.SizeOf(this) runs, because a struct constructor has
            /// to assign all fields before this can be used; the strings are sized to the
            /// marshaling lengths.
            /// </summary>
            public DISPLAY_DEVICE(int flags)
            {
                // A temporary value so that cb is assigned before the struct is measured; the real
                // size replaces it at the end.
                cb = 0;
                StateFlags = flags;
                DeviceName = new string(' ', 32);  // Allocate space
                DeviceString = new string(' ', 128);
                DeviceID = new string(' ', 128);
                DeviceKey = new string(' ', 128);
                cb = Marshal.SizeOf(this);
            }
        }

        /* Monitor Model*/
        enum MonitorModel
        {
            /// <summary>
            /// mModel picks the scenario XML in Init_DLED_Effect, the FX2/FX3 values and the
            /// doubled frame delay; Unknown has no scenario file, so Init_DLED_Effect returns
            /// ERROR_INVALID_OPERATION for it.
            /// </summary>
            Unknown = 0,
            Inch_27,  // 標準版27號顯示器
            Inch_25,  // 標準版25號顯示器
            Curved_27,  // 曲面顯示器
            Inch_32
        };
        /// <summary>
        /// Set from the monitor id in the constructor and left at 0 when no device answered, which
        /// Apply checks first; 0xC2702 also shifts every division index up by one in
        /// AdvnacedSetMode and set_divis_color.
        /// </summary>
        public int DevId { get; private set; }
        public string DeviceName { get; private set; }
        /// <summary>
        /// JSON text read only by Apply in advanced mode, where AdvnacedSetMode turns it into a
        /// list of LEDParam.
        /// </summary>
        public string sInfo { get; set; }
        /// <summary>
        /// When true, SetLedEffect passes every call to GStyleSetLedEffect; GetFwVersion sets it
        /// from the firmware version bytes and the constructor clears it before that check.
        /// </summary>
        public bool bNewCmdForFoSeries { get; set; }
        /// <summary>
        /// One color per zone, appended by InitRGBs; zone mode in Apply writes entry i to division
        /// i as a static color.
        /// </summary>
        public RGBFI.IRGBValCollection RGBs { get; set; }
        /// <summary>
        /// True when the device firmware draws Star Slide through Color Rain itself; those modes
        /// then fill setting_data instead of building frames on the host. Set per model in the
        /// constructor or by GetFwVersion.
        /// </summary>
        private bool bDModeByFw = false;
        //Breathing_Table
        private int[,] PluseTiming = new int[10, 3]{
            {1600,1600,200},
            {1400,1400,200},
            {1200,1200,200},
            {1000,1000,200},
            {900,900,200},
            {800,800,200},
            {700,700,200},
            {600,600,200},
            {500,500,200},
            {400,400,200}};
        //Flash_Table
        private int[,] FlashTiming = new int[10, 3]{
            {100,100,2400},
            {100,100,2200},
            {100,100,2000},
            {100,100,1800},
            {100,100,1600},
            {100,100,1400},
            {100,100,1200},
            {100,100,1000},
            {100,100,800},
            {100,100,600}};
        //DFlash_Table
        private int[,] DFlashTiming = new int[10, 3]{
            {100,100,2600},
            {100,100,2400},
            {100,100,2200},
            {100,100,2000},
            {100,100,1800},
            {100,100,1600},
            {100,100,1400},
            {100,100,1200},
            {100,100,1000},
            {100,100,800}};
        //CycleTiming
        private int[,] CycleTiming = new int[10, 2]{
            {2400,2200},
            {1100,900},
            {1000,800},
            {900,700},
            {800,600},
            {700,500},
            {600,400},
            {500,300},
            {400,200},
            {300,100}};
        //WaveTiming
        private int[] WaveTiming = new int[10]{300,250,205,165,130,100,75,55,40,30};
        //StarSlide
        private int[] StarSlideTiming = new int[10]{230,185,145,110,80,55,35,20,15,10};
        //Meteor
        private int[] MeteorTiming = new int[10]{150,130,110,90,70,50,35,20,15,10};
        //Shaking
        private int[] ShakingTiming = new int[10]{230,185,145,110,80,55,35,20,15,10};
        //Explode
        private int[] ExplodeTiming = new int[10]{1800,1600,1400,1200,1000,800,700,600,500,400};
        //Recover
        private int[] RecoverTiming = new int[10]{230,185,145,110,80,55,35,20,15,10};
        //DoubleMeteor
        private int[] DoubleMeteorTiming = new int[10]{150,130,110,90,70,50,35,20,15,10};
        //ColorStack
        private int[] ColorStackTiming = new int[10]{230,185,145,110,80,55,35,20,15,10};
        //ColorRain
        private int[] ColorRainTiming = new int[10]{140,125,110,95,80,70,60,50,40,30};
        /// <summary>
        /// USB vendor and product ids passed with controlTarget to every InvkGHidApi call.
        /// </summary>
        private ushort m_vid = 0x048D;
        private ushort m_pid = 0x8295;
        private ushort devUp = 0xFF89;
        /// <summary>
        /// First byte of every report written here; the constructor and write_to_mcu use the same
        /// value as the literal 0xCC.
        /// </summary>
        private byte m_reportId = 0xCC;
        /// <summary>
        /// The hIdx given to the constructor; it is passed to every device call and also indexes
        /// the list from GetDisplayName.
        /// </summary>
        private byte controlTarget;
        //Brightness
        private byte[] LedBrightness = { 15, 20, 30, 40, 50, 60, 70, 80, 90, 100 };
        /// <summary>
        /// Report length for every write; the constructor narrows the ushort argument to a byte, so
        /// a value of 256 becomes 0.
        /// </summary>
        private byte FeatureLength;
        /// <summary>
        /// Output report reused by write_to_mcu and cleared on each call: byte 0 the report id,
        /// byte 1 the command 0x20 plus division, and the marshaled setting record from byte 2 on.
        /// </summary>
        private byte[] setting_buf = new byte[64];
        /// <summary>
        /// Row index into the speed tables; it persists between calls because Valid_Speed falls
        /// back to it when a caller passes an out-of-range speed.
        /// </summary>
        private int sp_level = 5; //Default Speed level
        /// <summary>
        /// Filled by ByteArray_To_IT8297_Info from the constructor's read; GetFwVersion reads its
        /// FW_Ver.
        /// </summary>
        private IT8297_Info it8297_info; //與ENE FW溝通用之資訊結構
        /// <summary>
        /// Rebuilt at the start of each effect call and serialized by write_to_mcu; any field a
        /// mode does not set goes out as zero.
        /// </summary>
        private DataFormat_8297 setting_data;
        /// <summary>
        /// Makes the first Enable_DLedStripCtrl call send its report even when the mask would not
        /// change.
        /// </summary>
        private bool bFirstRun = true;        //Only at first run
        /// <summary>
        /// Set only after LoadSpeedValFromXml parsed every table without an exception.
        /// </summary>
        private bool bSpXmlLoaded2 = false;

        /// <summary>
        /// Built as CurrentPath plus the file name with no separator added, so CurrentPath has to
        /// end with one for the file to be found.
        /// </summary>
        private string spXml2 = "";
        private string CurrentPath = "";
        /// <summary>
        /// ASCII product string from the info report with trailing NUL characters removed.
        /// </summary>
        private string m_ProductString = "";

        /// <summary>
        /// Left at 0 when the constructor's read returned data; ERROR_INVALID_OPERATION makes
        /// SetLedEffect, GStyleSetLedEffect and inner_Apply return at once.
        /// </summary>
        private uint uConnected;
        /// <summary>
        /// Firmware version with its four bytes reversed by GetFwVersion.
        /// </summary>
        private uint uFwVer = 0x00000000;
        /// <summary>
        /// LED count of the host-driven strip, set to 30, 11, 46 or 40 by the Configuration
        /// methods; models set up through InitRGBs alone leave it 0.
        /// </summary>
        private uint STRIP0_MAX_LED_COUNT;
        /// <summary>
        /// Held by both effect builders so that setting_data and bSetDigitalMode_0 are never
        /// rebuilt by two callers at once.
        /// </summary>
        private object lockObj3 = new object();
        /// <summary>
        /// Guards strip0_display_buff between the update thread, which writes frames, and the show
        /// thread, which reads them.
        /// </summary>
        private object display_buff_token = new object();

        /// <summary>
        /// Set by Set_Digital_LED_Strip and cleared at the start of each effect call; while set,
        /// inner_Apply sends apply value 1 instead of the requested one and restarts the frame
        /// threads.
        /// </summary>
        private bool bSetDigitalMode_0;
        /// <summary>
        /// Strip-control mask sent with command 0x32; bit 0 belongs to strip 0 and a mask of 0 also
        /// stops the frame threads.
        /// </summary>
        private byte strip_ctrl_bit = 0;
        /// <summary>
        /// One frame of 3 bytes per LED, reached only through access_display_buffer.
        /// </summary>
        private byte[] strip0_display_buff = null;
        /// <summary>
        /// Set for the mono Color Stack and Color Rain modes so that rainbow tokens in the scenario
        /// use the foreground color.
        /// </summary>
        private bool bColorToMonoc = false;
        /// <summary>
        /// Precomputed frames of the current scenario in playback order, each STRIP0_MAX_DATA_BYTES
        /// long; the update thread cycles through them.
        /// </summary>
        private List<byte[]> lstDLedScene = new List<byte[]>();
        /// <summary>
        /// Seven colors that scenario tokens 0 to 6 index; rebuilt only for Recover, Color Stack
        /// and Color Rain.
        /// </summary>
        private List<myColorObj_Old> lstRainbow = new List<myColorObj_Old>(7);
        /// <summary>
        /// Whole scenario groups that fit on the strip, with led_remainder the LEDs of one more
        /// group needed to fill it.
        /// </summary>
        private int out_times;
        private int led_remainder;
        /// <summary>
        /// Out_LED sends times1 full 57-byte data reports and then one of iLed2 bytes; both are
        /// recomputed whenever a frame size is set.
        /// </summary>
        private int times1;
        private int iLed2;
        /// <summary>
        /// LEDs described by one content string of the current scenario, read from its
        /// group_led_count attribute.
        /// </summary>
        private int group_led_count;
        /// <summary>
        /// 0 copies each scenario group in order; any other value reverses the LED order inside the
        /// group.
        /// </summary>
        private int iDirection;
        /// <summary>
        /// Three bytes per LED, set in Init_DLED_Effect; CopyWaveData, access_display_buffer and
        /// the show thread all size their copies from it.
        /// </summary>
        private int STRIP0_MAX_DATA_BYTES;
        /// <summary>
        /// Both frame loops run while Thread0 is true and leave after their sleep once ThreadStop
        /// is set; StopFrameThread sets ThreadStop and clears Thread0, and Start_DLED_Effect does
        /// the opposite.
        /// </summary>
        private bool ThreadStop = false;
        private bool Thread0 = false;
        private Thread ShowFrameThd = null;
        private Thread UpdateFrameThd = null;
        /// <summary>
        /// Replaced by every AdvnacedSetMode call with the newly deserialized list.
        /// </summary>
        private List<LEDParam> m_lstAdvSetting = new List<LEDParam>();
        /// <summary>
        /// Source of the embedded scenario XML for Init_DLED_Effect; assigned only when the device
        /// answered in the constructor.
        /// </summary>
        private Assembly _assembly;
        /// <summary>
        /// Inch_27 unless a Configuration method or the gbt3207 case sets another model.
        /// </summary>
        private MonitorModel mModel = MonitorModel.Inch_27;
        /// <summary>
        /// Strip, mode and frame delay for a host-drawn effect; speed is the update thread's sleep
        /// in milliseconds, taken from a timing table rather than a speed level.
        /// </summary>
        private struct ModeParam
        {
            public LED_Strip ledstrip;
            public LMode_8297 mode;
            public int speed;
            public ModeParam(LED_Strip _lstrip, LMode_8297 _m, int _sp)
            {
                ledstrip = _lstrip;
                mode = _m;
                speed = _sp;
            }
        }
        /// <summary>
        /// Last host-drawn effect, kept so inner_Apply can restart the frame threads with it.
        /// </summary>
        private ModeParam paramStrip0;
        /// <summary>
        /// Pattern source for Wave; CopyWaveData asks it for new data on every update tick.
        /// </summary>
        private WaveObject DStrip0_WavObj = new WaveObject();

        /// <summary>
        /// Probes the device with an info read (report 0xCC, command 0x60). If data comes back, it
        /// decodes the info, checks the firmware, and maps the monitor id at index hIdx to a model,
        /// LED count, zone count and DevId. It then loads the speed tables. hIdx must be below the
        /// number of monitors GetDisplayName returns, or the list index throws.
        /// </summary>
        public RGB_Monitor(byte hIdx, ushort featureLen, string _cur_path)
        {
            CurrentPath = _cur_path;
            controlTarget = hIdx;
            FeatureLength = (byte)featureLen;
            this.RGBs = new RGBFI.RGBValCollection();
            bool has_dev;
            byte[] readData = new byte[64];
            Array.Clear(readData, 0, readData.Length);
            readData[0] = 0xCC;
            readData[1] = 0x60;   //Get IT8297_Info
            // The same buffer is decoded as the info record next, so the read must leave the
            // device's reply in readData; any positive return counts as the device being present.
            has_dev = InvkGHidApi.ReadDataFromDevice(m_vid, m_pid, controlTarget, readData, 64) > 0 ? true : false;
            bNewCmdForFoSeries = false;
            if (has_dev)
            {
                // spXml2 starts empty, so at this point the path is always built from CurrentPath.
                if (spXml2 == "")
                {
                    spXml2 = CurrentPath + "sp.xml";
                }
                ByteArray_To_IT8297_Info(readData);
                // Has to follow the info decode because it reads FW_Ver; for matching versions it
                // already writes and applies a blank setting record before the model is known.
                GetFwVersion();
                List<string> testList = new List<string>();
                // Only active, non-mirroring monitors whose id contains gbt are listed, in adapter
                // and then monitor enumeration order.
                testList = GetDisplayName();
                DeviceName = testList[hIdx];
                LogFile.wrLog("[msg_051]: Monitor name is " + DeviceName);
                // Models handled through a Configuration method draw digital effects on the host
                // with their own LED count. The models that set bDModeByFw leave
                // STRIP0_MAX_LED_COUNT at 0 and let the firmware draw. Any unlisted id falls to
                // Configuration4 with DevId 0xC2701.
                switch (DeviceName)
                {
                    case "gbt2400":  //GAMING_FHD_Mobile1
                        Configuration1();
                        DevId = 0xC2400;
                        break;
                    case "gbt2401":  //GAMING_FHD_Mobile2
                        Configuration1();
                        DevId = 0xC2401;
                        break;
                    case "gbt2702":  //GAMING_27_FHD_Mobile1
                        // The only case that gives a curved model a single zone; its DevId is also
                        // the one that moves division indexes up by one, so its one zone is
                        // written to division 1.
                        Configuration2(1);
                        DevId = 0xC2702;
                        break;
                    case "gbt2703":  //GAMING_27_FHD_Mobile2
                        Configuration2(2);
                        DevId = 0xC2703;
                        break;
                    case "gbt2704":  //GAMING_27_FHD_Mobile3+
                        Configuration2(2);
                        DevId = 0xC2704;
                        break;
                    case "gbt2705":
                        Configuration2(2);
                        DevId = 0xC2705;  
                        break;
                    case "gbt3201":
                        Configuration3();
                        DevId = 0xC3201;
                        break;
                    case "gbt3202":
                        Configuration3();
                        DevId = 0xC3202;
                        break;
                    case "gbt3207":
                        // These cases only choose the zone count and let the firmware draw the
                        // digital modes; mModel stays Inch_27 except for this one, which selects
                        // the 32-inch scenario file.
                        bDModeByFw = true;
                        DevId = 0xC3207;
                        mModel = MonitorModel.Inch_32;
                        InitRGBs(2);
                        break;
                    case "gbt3215":
                        bDModeByFw = true;
                        DevId = 0xC3215;
                        InitRGBs(1);
                        break;
                    case "gbt2723":
                        bDModeByFw = true;
                        DevId = 0xC2723;
                        InitRGBs(1);
                        break;
                    case "gbt3214":
                        bDModeByFw = true;
                        DevId = 0xC3214;
                        InitRGBs(1);
                        break;
                    case "gbt2729":
                        bDModeByFw = true;
                        DevId = 0xC2729;
                        InitRGBs(1);
                        break;
                    case "gbt320b":
                        bDModeByFw = true;
                        DevId = 0xC320B;
                        InitRGBs(1);
                        break;
                    default:         //其它型號
                        Configuration4();
                        DevId = 0xC2701;
                        break;

                }

                // Needed later by Init_DLED_Effect; on the no-device branch it stays null.
                _assembly = Assembly.GetExecutingAssembly();
                // A missing or unreadable sp.xml leaves the built-in tables in place; the result
                // is not used here.
                LoadSpeedValFromXml();
            }
            else
                uConnected = ERROR_INVALID_OPERATION;
        }
        
        /// <summary>
        /// Sets a static color on both divisions at brightness index 9 (100 percent) and applies it
        /// at once. Passing 0xFFFFFFFF casts to -1, which leaves the record's color at 0. When
        /// bNewCmdForFoSeries is set the call goes through GStyleSetLedEffect.
        /// </summary>
        public int SetAllLedColor(UInt32 rgb_val)
        {
            UInt32 result = 0;
            result = SetLedEffect(LMode_8297.MODE_STATIC, (int)rgb_val, 0, 9, -1, true);
            return SUCCEEDED(result);
        }

        /// <summary>
        /// 查詢硬體資訊
        /// </summary>
        public void QueryInfo(int Option)
        {
        }
        /// <summary>
        /// Zone mode writes each RGBs entry as a static color on its division, advanced mode runs
        /// the JSON in sInfo, and options 2 and 4 write nothing. All four then send one apply with
        /// value -1. Any other option returns E_FAIL without touching the device. Only the apply's
        /// result is returned, so the result of the zone writes is replaced by it.
        /// </summary>
        public int Apply(int Option)
        {
            UInt32 result = ERROR_INVALID_OPERATION;
            bool bDefaultApply = true;
            // DevId 0 means the constructor found no device, so nothing is written.
            if (DevId == 0)
                return SUCCEEDED(ERROR_INVALID_OPERATION);
            switch (Option)
            {
                case (int)ModeType.Monitor_ZoneMode:
                    for (int i = 0; i < RGBs.Count; i++)
                    {
                        result = set_divis_color(i, RGBs[i].RGBtoUInt32());
                    }
                    break;
                case (int)ModeType.Monitor_AdvancedMode:
                    result = AdvnacedSetMode(sInfo);
                    break;
                case 2:
                    break;
                case 4:
                    break;
                default:
                    bDefaultApply = false;
                    break;
            }
            if (bDefaultApply)
            {
                result = inner_Apply(-1);
            }
            return SUCCEEDED(result);
        }

        /// <summary>
        /// Builds setting_data for one mode and, depending on Divisions, writes it and optionally
        /// applies it. -1 turns host strip control off and writes both divisions, while 0 and 1
        /// write that division alone. Any other value, and division 1 with a host-drawn mode unless
        /// the firmware draws it, writes no record; only the host-side frames are set up. Every
        /// mode case ends by jumping to the shared block at MODE_LED_CTRL_OFF, which adds the color
        /// and writes.
        /// </summary>
        public UInt32 SetLedEffect(LMode_8297 mode, int iColor, int speed, int Brightness,
                       int Divisions = -1, bool bApplyNow = false)
        {
            UInt32 result = 0;
            int iAppMethod = 0;
            bool bNotDigital = false;
            bool bSetZoneSel = true;
            LED_Strip datStrip = LED_Strip.Strip_0;
            // This path skips both the connection check and the division handling below;
            // GStyleSetLedEffect does its own check.
            if (bNewCmdForFoSeries)
            {
                result = GStyleSetLedEffect(mode, iColor, speed, Brightness, Divisions, bApplyNow);
                return result;
            }            

            if (uConnected == ERROR_INVALID_OPERATION)
                return ERROR_INVALID_OPERATION;

            lock (lockObj3)
            {
                // Cleared so inner_Apply does not restart frame threads unless this call sets up a
                // host-drawn effect again.
                bSetDigitalMode_0 = false;
                // A fresh record each call, so values of the previous mode never leak into this
                // one.
                setting_data = new DataFormat_8297();
                if (Divisions == -1)
                {
                    // Divisions -1 means every division, so host-side strip output is switched off
                    // before the firmware record is written.
                    Enable_DLedStripCtrl((byte)datStrip, false);
                    bSetDigitalMode_0 = false;
                }
                else
                {
                    switch (Divisions)
                    {
                        case 0:
                            bNotDigital = true;
                            break;
                        case 1://zone1 跟zone0為一顆地土
                            // The range check relies on the enum order from MODE_WAVE to
                            // MODE_COLOR_RAIN_MONO; such a mode on division 1 is handled like any
                            // digital division unless the firmware draws it.
                            if (!bDModeByFw && mode >= LMode_8297.MODE_WAVE && mode <= LMode_8297.MODE_COLOR_RAIN_MONO)
                            {
                                goto default;
                            }
                            bSetDigitalMode_0 = false;
                            Enable_DLedStripCtrl((byte)datStrip, false);
                            bNotDigital = true;
                            break;
                        default:
                            bNotDigital = false;
                            break;
                    }
                }
                // sp_level is kept for later calls too, because Valid_Speed's fallback reads it
                // the next time.
                sp_level = Valid_Speed(speed);
                switch (mode)
                {
                    // Used for Off: mode 1 with black at full brightness; the shared block does
                    // not copy iColor for this mode, so the color stays black.
                    case LMode_8297.MODE_SEQUENTIAL_SELECTIVE:
                        setting_data.Mode_Sel = 0x01;
                        setting_data.dwColor0 = 0x0;
                        setting_data.MaxBrightness = 100;
                        setting_data.wTime_base0 = 0;
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_STATIC:       //靜態
                        // For static, Mode_Sel is the enum value of the mode itself; the same
                        // holds for breath, flash and cycle.
                        setting_data.Mode_Sel = (byte)(mode);
                        setting_data.wTime_base0 = 0;
                        if (Brightness != -1)
                        {
                            // Maps the brightness index to a percentage: 0 gives 15, 9 gives 100,
                            // and anything outside 0 to 9 falls back to index 6, giving 70. With
                            // Brightness -1, MaxBrightness keeps its zero default.
                            Brightness = IsValid_Brightness(Brightness);
                            setting_data.MaxBrightness = LedBrightness[Brightness];
                        }
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_BREATH:
                        UInt16 tBase0, tBase1, tOffset;
                        // Both bases subtract half of column 0; with the built-in row 5 {800, 800,
                        // 200} both come out as 400, and column 2 is not read.
                        tBase0 = (UInt16)(PluseTiming[sp_level, 0] - PluseTiming[sp_level, 0] / 2);
                        tBase1 = (UInt16)(PluseTiming[sp_level, 1] - PluseTiming[sp_level, 0] / 2);
                        // The offset reduces the second base and stretches the third: at sp_level
                        // 5, tOffset is 400 - 220 = 180, so wTime_base1 is 400 - 180 = 220 and
                        // wTime_base2 is 400 + 90 = 490.
                        switch (sp_level)
                        {
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                                tOffset = (UInt16)(tBase0 - 220);
                                break;
                            case 8:
                                tOffset = (UInt16)(tBase0 - 120);
                                break;
                            default:
                                tOffset = (UInt16)(tBase0 - 100);
                                break;
                        }
                        setting_data.Mode_Sel = (byte)(mode);
                        setting_data.wTime_base0 = tBase0;
                        setting_data.wTime_base1 = (UInt16)(tBase1 - tOffset);
                        setting_data.wTime_base2 = (UInt16)(tBase0 + tOffset / 2);
                        setting_data.MaxBrightness = 100;
                        setting_data.MinBrightness = 0;
                        setting_data.CtrlVal0 = 0;
                        setting_data.CtrlVal1 = 1;
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_FLASH:
                        setting_data.Mode_Sel = (byte)(mode);
                        sp_level = Valid_Speed(speed);
                        // The three table columns go straight into the three time bases; with the
                        // built-in table at sp_level 5 they are 100, 100 and 1400.
                        setting_data.wTime_base0 = (UInt16)FlashTiming[sp_level, 0];
                        setting_data.wTime_base1 = (UInt16)FlashTiming[sp_level, 1];
                        setting_data.wTime_base2 = (UInt16)FlashTiming[sp_level, 2];
                        LogFile.wrLog(string.Format("[msg_57]: iDiv = {0}, tBase0 = {1}, tBase1 = {2}, tBase2 = {3}, sp_level = {4}",
                            Divisions, setting_data.wTime_base0, setting_data.wTime_base1, setting_data.wTime_base2, sp_level));
                        if (Brightness != -1)
                        {
                            Brightness = IsValid_Brightness(Brightness);
                            setting_data.MaxBrightness = LedBrightness[Brightness];
                        }
                        setting_data.CtrlVal0 = 0;
                        setting_data.CtrlVal1 = 1;
                        setting_data.CtrlOem0 = 1;
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_DFLASH:
                        // Double flash uses Mode_Sel 3, the DFlash table and CtrlOem0 2, where
                        // Flash uses CtrlOem0 1; at sp_level 5 the built-in bases are 100, 100 and
                        // 1600.
                        setting_data.Mode_Sel = 0x03;
                        setting_data.wTime_base0 = (UInt16)DFlashTiming[sp_level, 0];
                        setting_data.wTime_base1 = (UInt16)DFlashTiming[sp_level, 1];
                        setting_data.wTime_base2 = (UInt16)DFlashTiming[sp_level, 2];
                        LogFile.wrLog(string.Format("[msg_58]: iDiv = {0}, tBase0 = {1}, tBase1 = {2}, tBase2 = {3}, sp_level = {4}",
                            Divisions, setting_data.wTime_base0, setting_data.wTime_base1, setting_data.wTime_base2, sp_level));
                        if (Brightness != -1)
                        {
                            Brightness = IsValid_Brightness(Brightness);
                            setting_data.MaxBrightness = LedBrightness[Brightness];
                        }
                        setting_data.CtrlVal0 = 0;
                        setting_data.CtrlVal1 = 1;
                        setting_data.CtrlOem0 = 2;
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_CYCLE:
                        // Cycle uses two bases, 700 and 500 at sp_level 5 with the built-in table,
                        // and CtrlVal0 7; the color from the caller is still copied in the shared
                        // block.
                        setting_data.Mode_Sel = (byte)(mode);
                        setting_data.wTime_base0 = (UInt16)CycleTiming[sp_level, 0];
                        setting_data.wTime_base1 = (UInt16)CycleTiming[sp_level, 1];
                        if (Brightness != -1)
                        {
                            Brightness = IsValid_Brightness(Brightness);
                            setting_data.MaxBrightness = LedBrightness[Brightness];
                        }
                        setting_data.CtrlVal0 = 7;
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    // Fixed values that do not depend on speed, brightness or color; the shared
                    // block skips iColor for FX1, so dwColor0 keeps 0xFF4000.
                    case LMode_8297.MODE_MONITOR_FX1:
                        setting_data.Mode_Sel = 0x08;
                        setting_data.MaxBrightness = 100;
                        setting_data.dwColor0 = 0xFF4000;
                        setting_data.dwColor1 = 0x0;
                        setting_data.wTime_base0 = 200;
                        setting_data.wTime_base1 = 200;
                        setting_data.wTime_base2 = 10;
                        setting_data.CtrlVal0 = 0;
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_MONITOR_FX2:
                        setting_data.Mode_Sel = 0x09;
                        setting_data.dwColor0 = 0x0;
                        setting_data.wTime_base0 = 400;
                        setting_data.wTime_base1 = 400;
                        // Curved 27-inch models get MaxBrightness 80 and a larger third base (64
                        // here, 80 for FX3); other models get 100 and 16.
                        if (mModel == MonitorModel.Curved_27)
                        {
                            setting_data.MaxBrightness = 80;
                            setting_data.wTime_base2 = 64;
                        }
                        else
                        {
                            setting_data.MaxBrightness = 100;
                            setting_data.wTime_base2 = 16;
                        }
                        setting_data.CtrlVal0 = 7;
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_MONITOR_FX3:
                        // Same record as FX2 apart from the curved model's third base of 80.
                        setting_data.Mode_Sel = 0x09;
                        setting_data.dwColor0 = 0x0;
                        setting_data.wTime_base0 = 400;
                        setting_data.wTime_base1 = 400;
                        if (mModel == MonitorModel.Curved_27)
                        {
                            setting_data.MaxBrightness = 80;
                            setting_data.wTime_base2 = 80;
                        }
                        else
                        {
                            setting_data.MaxBrightness = 100;
                            setting_data.wTime_base2 = 16;
                        }
                        setting_data.CtrlVal0 = 7;
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_SMOOTH_STATIC:
                        // Mode 1 as for Off and static-like, but with a time base of 800 where
                        // MODE_STATIC uses 0.
                        setting_data.Mode_Sel = 0x01;
                        setting_data.wTime_base0 = 800;
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_WAVE:
                        // Wave is always drawn on the host, whatever bDModeByFw says, and
                        // WaveTiming is indexed by the raw speed rather than sp_level, so speed
                        // has to be 0 to 9 here.
                        Set_Digital_LED_Strip(datStrip, mode, Color.Black, Color.Black, Brightness, WaveTiming[speed], 0);
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_STAR_SLIDE:
                        // When the firmware draws it, the record gets Mode_Sel 5, Zone_Sel0
                        // 0x1FFFE and a time base from LEDTiming at sp_level. bSetZoneSel false
                        // keeps write_to_mcu from replacing the record's first byte with the
                        // division bit. Otherwise the host builds the frames, with StarSlideTiming
                        // indexed by the raw speed.
                        if (bDModeByFw)
                        {
                            LogFile.wrLog("[msg_1020]: Set to Monitor_ Mode_A control by FW");
                            bSetZoneSel = false;
                            setting_data.Zone_Sel0 = 0x1FFFE;
                            setting_data.Mode_Sel = 5;
                            setting_data.MaxBrightness = 100;
                            setting_data.wTime_base0 = (UInt16)LEDTiming.Mode_A_Timing[sp_level];
                        }
                        else
                            Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, StarSlideTiming[speed], 0);
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_METEOR:
                        // Firmware Mode_Sel 11 with two LEDTiming bases and fixed third and fourth
                        // bases of 20 and 512; the host branch uses MeteorTiming.
                        if (bDModeByFw)
                        {
                            LogFile.wrLog("[msg_1021]: Set to Monitor_ Mode_B control by FW");
                            bSetZoneSel = false;
                            setting_data.Zone_Sel0 = 0x1FFFE;
                            setting_data.Mode_Sel = 11;
                            setting_data.MaxBrightness = 100;
                            setting_data.wTime_base0 = (UInt16)LEDTiming.Mode_B_Timing[sp_level, 0];
                            setting_data.wTime_base1 = (UInt16)LEDTiming.Mode_B_Timing[sp_level, 1];
                            setting_data.wTime_base2 = 20;
                            setting_data.wTime_base3 = 512;
                        }
                        else
                            Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, MeteorTiming[speed], 0);
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_SHAKING:
                        // Firmware Mode_Sel 12 with two Mode_C_Timing bases and fixed 100 and 100
                        // for the others.
                        if (bDModeByFw)
                        {
                            LogFile.wrLog("[msg_1022]: Set to Monitor_ Mode_C control by FW");
                            bSetZoneSel = false;
                            setting_data.Zone_Sel0 = 0x1FFFE;
                            setting_data.Mode_Sel = 12;
                            setting_data.MaxBrightness = 100;
                            setting_data.wTime_base0 = (UInt16)LEDTiming.Mode_C_Timing[sp_level, 0];
                            setting_data.wTime_base1 = (UInt16)LEDTiming.Mode_C_Timing[sp_level, 1];
                            setting_data.wTime_base2 = 100;
                            setting_data.wTime_base3 = 100;
                        }
                        else
                            Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, ShakingTiming[speed], 0);
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_RECOVER:
                        // Firmware Mode_Sel 13, laid out like Shaking but from Mode_D_Timing; the
                        // host branch also needs the rainbow colors, which Set_Digital_LED_Strip
                        // prepares.
                        if (bDModeByFw)
                        {
                            LogFile.wrLog("[msg_1023]: Set to Monitor_ Mode_D control by FW");
                            bSetZoneSel = false;
                            setting_data.Zone_Sel0 = 0x1FFFE;
                            setting_data.Mode_Sel = 13;
                            setting_data.MaxBrightness = 100;
                            setting_data.wTime_base0 = (UInt16)LEDTiming.Mode_D_Timing[sp_level, 0];
                            setting_data.wTime_base1 = (UInt16)LEDTiming.Mode_D_Timing[sp_level, 1];
                            setting_data.wTime_base2 = 100;
                            setting_data.wTime_base3 = 100;
                        }
                        else
                            Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, RecoverTiming[speed], 0);
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_DOUBLE_METEOR:
                        // Firmware Mode_Sel 14; the second LEDTiming column goes to wTime_base3,
                        // not wTime_base1.
                        if (bDModeByFw)
                        {
                            LogFile.wrLog("[msg_1024]: Set to Monitor_ Mode_E control by FW");
                            bSetZoneSel = false;
                            setting_data.Zone_Sel0 = 0x1FFFE;
                            setting_data.Mode_Sel = 14;
                            setting_data.MaxBrightness = 100;
                            setting_data.wTime_base0 = (UInt16)LEDTiming.Mode_E_Timing[sp_level, 0];
                            setting_data.wTime_base3 = (UInt16)LEDTiming.Mode_E_Timing[sp_level, 1];
                        }
                        else
                            Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, DoubleMeteorTiming[speed], 0);
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_COLOR_STACK:
                        // Firmware Mode_Sel 15 with a single base from Mode_F_Timing.
                        if (bDModeByFw)
                        {
                            LogFile.wrLog("[msg_1025]: Set to Monitor_ Mode_F control by FW");
                            bSetZoneSel = false;
                            setting_data.Zone_Sel0 = 0x1FFFE;
                            setting_data.Mode_Sel = 15;
                            setting_data.MaxBrightness = 100;
                            setting_data.wTime_base0 = (UInt16)LEDTiming.Mode_F_Timing[sp_level];
                        }
                        else
                            Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, ColorStackTiming[speed], 0);
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_COLOR_STACK_MONO:
                        // The mono variants are always drawn on the host, even when bDModeByFw is
                        // set.
                        Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, ColorStackTiming[speed], 0);
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_COLOR_RAIN:
                        // Firmware Mode_Sel 16 with a base from Mode_G_Timing, a fixed second base
                        // of 64 and CtrlVal0 7.
                        if (bDModeByFw)
                        {
                            LogFile.wrLog("[msg_1026]: Set to Monitor_ Mode_G control by FW");
                            bSetZoneSel = false;
                            setting_data.Zone_Sel0 = 0x1FFFE;
                            setting_data.Mode_Sel = 16;
                            setting_data.MaxBrightness = 100;
                            setting_data.wTime_base0 = (UInt16)LEDTiming.Mode_G_Timing[sp_level];
                            setting_data.wTime_base1 = 64;
                            setting_data.CtrlVal0 = 7;
                            setting_data.CtrlVal1 = 1;
                        }
                        else
                            Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, ColorRainTiming[speed], 0);
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    case LMode_8297.MODE_COLOR_RAIN_MONO:
                        Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, ColorRainTiming[speed], 0);
                        goto case LMode_8297.MODE_LED_CTRL_OFF;
                    // Every mode case above jumps here. Called directly with one of these three
                    // modes, the record goes out with Mode_Sel 0.
                    case LMode_8297.MODE_LED_CTRL_OFF:
                    case LMode_8297.MODE_LED_CTRL_ON:
                    case LMode_8297.MODE_LED_CTRL_KEEP:
                        // The color is cut to its low 24 bits, so 0x80FF0000 is stored as
                        // 0xFF0000; -1 keeps the mode's own color.
                        if (iColor != -1 && mode != LMode_8297.MODE_MONITOR_FX1 && mode != LMode_8297.MODE_SEQUENTIAL_SELECTIVE)
                        {
                            setting_data.dwColor0 = (uint)(iColor & 0xFFFFFF);
                        }
                        if (Divisions == -1)
                        {
                            // Sends the same record twice, as command 0x20 with zone byte 1 and as
                            // 0x21 with zone byte 2.
                            result = write_to_mcu(true, -1);
                        }
                        else if (bNotDigital)
                        {
                            // bSetZoneSel is false only after a firmware-drawn digital mode, so
                            // the zone value set in that case is sent unchanged.
                            result = write_to_mcu(bSetZoneSel, Divisions);
                        }
                        if (bApplyNow)
                        {
                            iAppMethod = 3;
                            // Apply value 3, which inner_Apply turns into 1 when a host-drawn
                            // effect was set up; the apply result replaces the write result.
                            result = inner_Apply(iAppMethod);
                        }
                        break;
                    // An unknown mode returns here after Enable_DLedStripCtrl may already have run
                    // for Divisions -1 or 1.
                    default:
                        return ERROR_INVALID_OPERATION;
                }
            }
            return result;
        }

        /// <summary>
        /// Sends command 0x28 with an apply value in byte 2: -1 becomes 3, and any other value
        /// becomes 1 while a host-drawn effect is set up, or else goes out as given. After the
        /// write, whatever it returned, the frame threads are restarted for paramStrip0 when
        /// bSetDigitalMode_0 is set. Returns 0 when the write returned non-zero.
        /// </summary>
        public UInt32 inner_Apply(int iApplyBit)
        {
            byte[] buf = new byte[64];
            if (uConnected == ERROR_INVALID_OPERATION)
                return ERROR_INVALID_OPERATION;
            buf[0] = m_reportId;
            buf[1] = 0x28;
            if (iApplyBit == -1)
            {
                iApplyBit = 3;
            }
            else if (bSetDigitalMode_0)
            {
                iApplyBit = 1;
            }
            buf[2] = (byte)iApplyBit;
            int iRet = InvkGHidApi.WriteDataToDevice(m_vid, m_pid, controlTarget, buf, FeatureLength);
            if (bSetDigitalMode_0)
            {
                // Stopping first replaces the running pair of frame threads rather than adding a
                // second pair that would write the same strip.
                StopFrameThread(paramStrip0.ledstrip);
                Start_DLED_Effect(paramStrip0.ledstrip, paramStrip0.mode, paramStrip0.speed);
            }
            if (iRet == 0)
                return ERROR_INVALID_OPERATION;
            return 0;
        }

        /// <summary>
        /// Used when bNewCmdForFoSeries is set. It always turns host strip control off first and
        /// gives FX1 to FX3 their own records. The record is written once as command 0x21 with zone
        /// fields 0xFFFFFFFE and 0x1FF and the first record byte left as marshaled. Divisions only
        /// appears in the log lines, so every call reaches the same target.
        /// </summary>
        private UInt32 GStyleSetLedEffect(LMode_8297 mode, int iColor, int speed, int Brightness,
                       int Divisions = -1, bool bApplyNow = false)
        {
            UInt32 result = 0;
            int iAppMethod = 0;
            LED_Strip datStrip = LED_Strip.Strip_0;
            if (uConnected == ERROR_INVALID_OPERATION)
                return ERROR_INVALID_OPERATION;

            lock (lockObj3)
            {
                bSetDigitalMode_0 = false;
                setting_data = new DataFormat_8297();
                // Clearing strip control stops any host-drawn frames; a host-drawn mode below
                // switches it back on through Set_Digital_LED_Strip.
                Enable_DLedStripCtrl((byte)datStrip, false);
                sp_level = Valid_Speed(speed);
                switch (mode)
                {
                    case LMode_8297.MODE_SEQUENTIAL_SELECTIVE:
                        setting_data.Mode_Sel = 0x01;
                        setting_data.dwColor0 = 0x0;
                        setting_data.MaxBrightness = 100;
                        setting_data.wTime_base0 = 0;
                        break;
                    case LMode_8297.MODE_STATIC:
                        setting_data.Mode_Sel = (byte)(mode);
                        setting_data.wTime_base0 = 0;
                        if (Brightness != -1)
                        {
                            Brightness = IsValid_Brightness(Brightness);
                            setting_data.MaxBrightness = LedBrightness[Brightness];
                        }
                        break;
                    case LMode_8297.MODE_BREATH:
                        UInt16 tBase0, tBase1, tOffset;
                        tBase0 = (UInt16)(PluseTiming[sp_level, 0] - PluseTiming[sp_level, 0] / 2);
                        tBase1 = (UInt16)(PluseTiming[sp_level, 1] - PluseTiming[sp_level, 0] / 2);
                        switch (sp_level)
                        {
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                                tOffset = (UInt16)(tBase0 - 220);
                                break;
                            case 8:
                                tOffset = (UInt16)(tBase0 - 120);
                                break;
                            default:
                                tOffset = (UInt16)(tBase0 - 100);
                                break;
                        }
                        setting_data.Mode_Sel = (byte)(mode);
                        setting_data.wTime_base0 = tBase0;
                        setting_data.wTime_base1 = (UInt16)(tBase1 - tOffset);
                        setting_data.wTime_base2 = (UInt16)(tBase0 + tOffset / 2);
                        setting_data.MaxBrightness = 100;
                        setting_data.MinBrightness = 0;
                        setting_data.CtrlVal0 = 0;
                        setting_data.CtrlVal1 = 1;
                        break;
                    case LMode_8297.MODE_FLASH:
                        setting_data.Mode_Sel = (byte)(mode);
                        sp_level = Valid_Speed(speed);
                        setting_data.wTime_base0 = (UInt16)FlashTiming[sp_level, 0];
                        setting_data.wTime_base1 = (UInt16)FlashTiming[sp_level, 1];
                        setting_data.wTime_base2 = (UInt16)FlashTiming[sp_level, 2];
                        LogFile.wrLog(string.Format("[msg_57]: iDiv = {0}, tBase0 = {1}, tBase1 = {2}, tBase2 = {3}, sp_level = {4}",
                            Divisions, setting_data.wTime_base0, setting_data.wTime_base1, setting_data.wTime_base2, sp_level));
                        if (Brightness != -1)
                        {
                            Brightness = IsValid_Brightness(Brightness);
                            setting_data.MaxBrightness = LedBrightness[Brightness];
                        }
                        setting_data.CtrlVal0 = 0;
                        setting_data.CtrlVal1 = 1;
                        setting_data.CtrlOem0 = 1;
                        break;
                    case LMode_8297.MODE_DFLASH:
                        setting_data.Mode_Sel = 0x03;
                        setting_data.wTime_base0 = (UInt16)DFlashTiming[sp_level, 0];
                        setting_data.wTime_base1 = (UInt16)DFlashTiming[sp_level, 1];
                        setting_data.wTime_base2 = (UInt16)DFlashTiming[sp_level, 2];
                        LogFile.wrLog(string.Format("[msg_58]: iDiv = {0}, tBase0 = {1}, tBase1 = {2}, tBase2 = {3}, sp_level = {4}",
                            Divisions, setting_data.wTime_base0, setting_data.wTime_base1, setting_data.wTime_base2, sp_level));
                        if (Brightness != -1)
                        {
                            Brightness = IsValid_Brightness(Brightness);
                            setting_data.MaxBrightness = LedBrightness[Brightness];
                        }
                        setting_data.CtrlVal0 = 0;
                        setting_data.CtrlVal1 = 1;
                        setting_data.CtrlOem0 = 2;
                        break;
                    case LMode_8297.MODE_CYCLE:
                        setting_data.Mode_Sel = (byte)(mode);
                        setting_data.wTime_base0 = (UInt16)CycleTiming[sp_level, 0];
                        setting_data.wTime_base1 = (UInt16)CycleTiming[sp_level, 1];
                        if (Brightness != -1)
                        {
                            Brightness = IsValid_Brightness(Brightness);
                            setting_data.MaxBrightness = LedBrightness[Brightness];
                        }
                        setting_data.CtrlVal0 = 7;
                        break;
                    case LMode_8297.MODE_MONITOR_FX1:
                        // FX1 here is Mode_Sel 19 with white and a single base of 48; as in
                        // SetLedEffect, iColor is not copied for FX1.
                        setting_data.Mode_Sel = 19;
                        setting_data.MaxBrightness = 100;
                        setting_data.dwColor0 = 0xFFFFFF;
                        setting_data.dwColor1 = 0x0;
                        setting_data.wTime_base0 = 48;
                        setting_data.wTime_base1 = 0;
                        setting_data.wTime_base2 = 0;
                        setting_data.CtrlVal0 = 0;
                        break;
                    case LMode_8297.MODE_MONITOR_FX2:
                        // FX2 is Mode_Sel 18 with white and four bases; unlike FX1, a caller's
                        // color other than -1 replaces the white in the step after the switch.
                        setting_data.Mode_Sel = 18;
                        setting_data.MaxBrightness = 100;
                        setting_data.dwColor0 = 0xFFFFFF;
                        setting_data.wTime_base0 = 64;
                        setting_data.wTime_base1 = 0;
                        setting_data.wTime_base2 = 384;
                        setting_data.wTime_base3 = 300;
                        setting_data.CtrlVal0 = 0;
                        break;
                    case LMode_8297.MODE_MONITOR_FX3:
                        // FX3 is Mode_Sel 6 with two fixed colors and four bases, the same on
                        // every model.
                        setting_data.Mode_Sel = 6;
                        setting_data.MaxBrightness = 100;
                        setting_data.dwColor0 = 0xE0;
                        setting_data.dwColor1 = 0xF000;
                        setting_data.wTime_base0 = 123;
                        setting_data.wTime_base1 = 1600;
                        setting_data.wTime_base2 = 3200;
                        setting_data.wTime_base3 = 512;
                        setting_data.CtrlVal0 = 7;
                        setting_data.CtrlVal1 = 1;
                        break;
                    case LMode_8297.MODE_SMOOTH_STATIC:
                        // Mode 1 with a base of 800, as in SetLedEffect.
                        setting_data.Mode_Sel = 0x01;
                        setting_data.wTime_base0 = 800;
                        break;
                    case LMode_8297.MODE_WAVE:
                        Set_Digital_LED_Strip(datStrip, mode, Color.Black, Color.Black, Brightness, WaveTiming[speed], 0);
                        break;
                    case LMode_8297.MODE_STAR_SLIDE:
                        if (bDModeByFw)
                        {
                            LogFile.wrLog("[msg_1020]: Set to Monitor_ Mode_A control by FW");
                            setting_data.Zone_Sel0 = 0x1FFFE;
                            setting_data.Mode_Sel = 5;
                            // Unlike SetLedEffect, the firmware-drawn cases here take
                            // MaxBrightness from the brightness index and set CtrlVal1 1; Shaking,
                            // Recover, Color Stack and Color Rain also set CtrlOem0.
                            if (Brightness != -1)
                            {
                                Brightness = IsValid_Brightness(Brightness);
                                setting_data.MaxBrightness = LedBrightness[Brightness];
                            }
                            setting_data.wTime_base0 = (UInt16)LEDTiming.Mode_A_Timing[sp_level];
                            setting_data.CtrlVal1 = 1;
                        }
                        else
                            Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, StarSlideTiming[speed], 0);
                        break;
                    case LMode_8297.MODE_METEOR:
                        if (bDModeByFw)
                        {
                            LogFile.wrLog("[msg_1021]: Set to Monitor_ Mode_B control by FW");
                            setting_data.Zone_Sel0 = 0x1FFFE;
                            setting_data.Mode_Sel = 11;
                            if (Brightness != -1)
                            {
                                Brightness = IsValid_Brightness(Brightness);
                                setting_data.MaxBrightness = LedBrightness[Brightness];
                            }
                            setting_data.wTime_base0 = (UInt16)LEDTiming.Mode_B_Timing[sp_level, 0];
                            setting_data.wTime_base1 = (UInt16)LEDTiming.Mode_B_Timing[sp_level, 1];
                            setting_data.wTime_base2 = 20;
                            setting_data.wTime_base3 = 512;
                            setting_data.CtrlVal1 = 1;
                        }
                        else
                            Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, MeteorTiming[speed], 0);
                        break;
                    case LMode_8297.MODE_SHAKING:
                        if (bDModeByFw)
                        {
                            LogFile.wrLog("[msg_1022]: Set to Monitor_ Mode_C control by FW");
                            setting_data.Zone_Sel0 = 0x1FFFE;
                            setting_data.Mode_Sel = 12;
                            if (Brightness != -1)
                            {
                                Brightness = IsValid_Brightness(Brightness);
                                setting_data.MaxBrightness = LedBrightness[Brightness];
                            }
                            setting_data.wTime_base0 = (UInt16)LEDTiming.Mode_C_Timing[sp_level, 0];
                            setting_data.wTime_base1 = (UInt16)LEDTiming.Mode_C_Timing[sp_level, 1];
                            setting_data.wTime_base2 = 100;
                            setting_data.wTime_base3 = 100;
                            setting_data.CtrlVal1 = 1;
                            setting_data.CtrlOem0 = 1;
                        }
                        else
                            Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, ShakingTiming[speed], 0);
                        break;
                    case LMode_8297.MODE_RECOVER:
                        if (bDModeByFw)
                        {
                            LogFile.wrLog("[msg_1023]: Set to Monitor_ Mode_D control by FW");
                            setting_data.Zone_Sel0 = 0x1FFFE;
                            setting_data.Mode_Sel = 13;
                            if (Brightness != -1)
                            {
                                Brightness = IsValid_Brightness(Brightness);
                                setting_data.MaxBrightness = LedBrightness[Brightness];
                            }
                            setting_data.wTime_base0 = (UInt16)LEDTiming.Mode_D_Timing[sp_level, 0];
                            setting_data.wTime_base1 = (UInt16)LEDTiming.Mode_D_Timing[sp_level, 1];
                            setting_data.wTime_base2 = 100;
                            setting_data.wTime_base3 = 100;
                            setting_data.CtrlVal1 = 1;
                            setting_data.CtrlOem0 = 1;
                        }
                        else
                            Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, RecoverTiming[speed], 0);
                        break;
                    case LMode_8297.MODE_DOUBLE_METEOR:
                        if (bDModeByFw)
                        {
                            LogFile.wrLog("[msg_1024]: Set to Monitor_ Mode_E control by FW");
                            setting_data.Zone_Sel0 = 0x1FFFE;
                            setting_data.Mode_Sel = 14;
                            if (Brightness != -1)
                            {
                                Brightness = IsValid_Brightness(Brightness);
                                setting_data.MaxBrightness = LedBrightness[Brightness];
                            }
                            setting_data.wTime_base0 = (UInt16)LEDTiming.Mode_E_Timing[sp_level, 0];
                            setting_data.wTime_base3 = (UInt16)LEDTiming.Mode_E_Timing[sp_level, 1];
                            setting_data.CtrlVal1 = 1;
                        }
                        else
                            Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, DoubleMeteorTiming[speed], 0);
                        break;
                    case LMode_8297.MODE_COLOR_STACK:
                        if (bDModeByFw)
                        {
                            LogFile.wrLog("[msg_1025]: Set to Monitor_ Mode_F control by FW");
                            setting_data.Zone_Sel0 = 0x1FFFE;
                            setting_data.Mode_Sel = 15;
                            if (Brightness != -1)
                            {
                                Brightness = IsValid_Brightness(Brightness);
                                setting_data.MaxBrightness = LedBrightness[Brightness];
                            }
                            setting_data.wTime_base0 = (UInt16)LEDTiming.Mode_F_Timing[sp_level];
                            setting_data.CtrlVal1 = 1;
                            setting_data.CtrlOem0 = 2;
                        }
                        else
                            Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, ColorStackTiming[speed], 0);
                        break;
                    case LMode_8297.MODE_COLOR_STACK_MONO:
                        Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, ColorStackTiming[speed], 0);
                        break;
                    case LMode_8297.MODE_COLOR_RAIN:
                        if (bDModeByFw)
                        {
                            LogFile.wrLog("[msg_1026]: Set to Monitor_ Mode_G control by FW");
                            setting_data.Zone_Sel0 = 0x1FFFE;
                            setting_data.Mode_Sel = 16;
                            if (Brightness != -1)
                            {
                                Brightness = IsValid_Brightness(Brightness);
                                setting_data.MaxBrightness = LedBrightness[Brightness];
                            }
                            setting_data.wTime_base0 = (UInt16)LEDTiming.Mode_G_Timing[sp_level];
                            setting_data.wTime_base1 = 64;
                            setting_data.CtrlVal0 = 7;
                            setting_data.CtrlVal1 = 1;
                            setting_data.CtrlOem0 = 1;
                        }
                        else
                            Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, ColorRainTiming[speed], 0);
                        break;
                    case LMode_8297.MODE_COLOR_RAIN_MONO:
                        Set_Digital_LED_Strip(datStrip, mode, UIntToColor((uint)iColor), Color.Black, Brightness, ColorRainTiming[speed], 0);
                        break;
                    default:
                        return ERROR_INVALID_OPERATION;
                }
                if (iColor != -1 && mode != LMode_8297.MODE_MONITOR_FX1 && mode != LMode_8297.MODE_SEQUENTIAL_SELECTIVE)
                {
                    setting_data.dwColor0 = (uint)(iColor & 0xFFFFFF);
                }
                // Set after the switch for every mode, so the Zone_Sel0 values written in the
                // firmware-drawn cases are replaced here.
                setting_data.Zone_Sel0 = 0xFFFFFFFE;
                setting_data.Zone_Sel1 = 0x1FF;
                // bChgZoneSel false keeps the zone fields just set; command 0x21 is sent once.
                result = write_to_mcu(false, 1);
                if (bApplyNow)
                {
                    iAppMethod = 3;
                    result = inner_Apply(iAppMethod);
                }
            }
            return result;
        }

        /// <summary>
        /// Maps the UInt32 result codes to HRESULTs: 0 gives S_OK and any other value E_FAIL.
        /// </summary>
        private int SUCCEEDED(UInt32 _u)
        {
            if (_u == 0)
                return S_OK;
            return E_FAIL;
        }

        /// <summary>
        /// Pins the reply so the runtime cannot move it while PtrToStructure reads from its
        /// address, and frees the handle even on failure. Besides the product string, it splits
        /// CalStrip1 into R, G and B calibration bytes stored on myColorObj_Old through its type
        /// name. These values are therefore shared by every object of this class. A CalStrip1 of
        /// 0x00102030 gives R 0x10, G 0x20 and B 0x30. A failure is only logged and leaves
        /// it8297_info as it was.
        /// </summary>
        private void ByteArray_To_IT8297_Info(byte[] ary)
        {
            GCHandle handle = GCHandle.Alloc(ary, GCHandleType.Pinned);
            try
            {
                it8297_info = (IT8297_Info)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(IT8297_Info));
                m_ProductString = Encoding.ASCII.GetString(it8297_info.ProductString).TrimEnd('\0');
                myColorObj_Old.R_Cal = (byte)((it8297_info.CalStrip1 >> 16) & 0xFF);
                myColorObj_Old.G_Cal = (byte)((it8297_info.CalStrip1 >> 8) & 0xFF);
                myColorObj_Old.B_Cal = (byte)(it8297_info.CalStrip1 & 0xFF);
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex257]: Conver to IT8297_Info fail, " + ex.Message);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Takes FW_Ver's bytes in machine order, little-endian on Windows, and checks byte 2 and
        /// byte 0. A match turns on firmware drawing and the alternative command set, then writes
        /// and applies a blank record for division 0. The bytes are then reversed into uFwVer: a
        /// 4-byte FW_Ver of 0x01020304 becomes 0x04030201. Returns false only when an exception was
        /// logged.
        /// </summary>
        private bool GetFwVersion()
        {
            bool bRet = true;
            try
            {
                byte[] verBytes = BitConverter.GetBytes(it8297_info.FW_Ver);
                if (verBytes[2] == 4 || verBytes[0] == 1)
                {
                    bDModeByFw = true;
                    bNewCmdForFoSeries = true;
                    setting_data = new DataFormat_8297();
                    write_to_mcu(true, 0);
                    inner_Apply(3);
                }
                Array.Reverse(verBytes);
                uFwVer = BitConverter.ToUInt32(verBytes, 0);
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex624]: GetFwVersion() fail, " + ex.Message, true);
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Walks each display adapter and each monitor on it, keeping active, non-mirroring ones.
        /// From each DeviceID it drops the first 8 characters and everything from the next
        /// backslash, then lower-cases the rest. It keeps the result only when it contains gbt, so
        /// MONITOR\ABC1234\x gives abc1234, which is not kept. An id without that backslash makes
        /// Remove throw, which ends the walk and returns the names found so far.
        /// </summary>
        private List<string> GetDisplayName()
        {
            List<string> lstName = new List<string>();
            try
            {
                string sDevId;
                DISPLAY_DEVICE adapter = new DISPLAY_DEVICE();
                adapter.cb = Marshal.SizeOf(adapter);
                // EnumDisplayDevices returns false past the last index, which ends the loop; cb is
                // set again before each call because the API reads it as the structure size.
                for (uint iAdapter = 0; EnumDisplayDevices(null, iAdapter, ref adapter, 0); iAdapter++)
                {
                    DISPLAY_DEVICE monitor = new DISPLAY_DEVICE();
                    monitor.cb = Marshal.SizeOf(monitor);
                    uint iMonitor = 0;
                    // Passing an adapter's name lists the monitors attached to that adapter
                    // instead of the adapters.
                    while (EnumDisplayDevices(adapter.DeviceName, iMonitor, ref monitor, 0))
                    {
                        bool bActive = (monitor.StateFlags & DISPLAY_DEVICE_ACTIVE) != 0;
                        bool bMirror = (monitor.StateFlags & DISPLAY_DEVICE_MIRRORING_DRIVER) != 0;
                        if (bActive && !bMirror)
                        {
                            sDevId = monitor.DeviceID;
                            int iPos = 0;
                            // Ids shorter than 8 characters also throw here and end the walk
                            // through the empty catch.
                            sDevId = sDevId.Substring(8);
                            iPos = sDevId.IndexOf("\\");
                            sDevId = sDevId.Remove(iPos, sDevId.Length - iPos);
                            sDevId = sDevId.ToLower();
                            if (sDevId.Contains("gbt"))
                            {
                                lstName.Add(sDevId);
                            }
                        }
                        iMonitor++;
                        monitor.cb = Marshal.SizeOf(monitor);
                    }
                    adapter.cb = Marshal.SizeOf(adapter);
                }
            }
            catch
            {
            }
            return lstName;
        }

        /// <summary>
        /// Overwrites the timing tables row by row from the sp nodes under html/Monitor_IT8295.
        /// Breathing, Flash and DFlash read three attributes, Cycle two, the rest one. A row that
        /// does not parse is skipped without moving idx, so the next good row takes its place, and
        /// missing rows keep the built-in values. A missing attribute or more than 10 good rows
        /// throws, which is logged, returns an error and leaves the tables partly updated.
        /// </summary>
        private UInt32 LoadSpeedValFromXml()
        {
            UInt32 result = 0;
            int idx;
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities named in the file are not fetched.
            xmlDoc.XmlResolver = null;
            if (!File.Exists(spXml2))
            {
                LogFile.wrLog("[warr_173]: sp.xml is not found. Path = " + spXml2);
                return ERROR_INVALID_OPERATION;
            }
            try
            {
                xmlDoc.Load(spXml2);

                string[] tripleNodes = { "Breathing", "Flash", "DFlash" };
                // The jagged arrays hold references to the field arrays themselves, so writes
                // through them change the tables SetLedEffect reads.
                int[][,] tripleTables = { PluseTiming, FlashTiming, DFlashTiming };
                for (int t = 0; t < tripleNodes.Length; t++)
                {
                    idx = 0;
                    foreach (XmlNode node in xmlDoc.SelectNodes("html/Monitor_IT8295/" + tripleNodes[t] + "/sp"))
                    {
                        int val0, val1, val2;
                        bool bOk0 = int.TryParse(node.Attributes["wtBase0"].Value, out val0);
                        bool bOk1 = int.TryParse(node.Attributes["wtBase1"].Value, out val1);
                        bool bOk2 = int.TryParse(node.Attributes["wtBase2"].Value, out val2);
                        // All three values must parse for the row to count; a half-valid row
                        // changes nothing.
                        if (bOk0 && bOk1 && bOk2)
                        {
                            tripleTables[t][idx, 0] = val0;
                            tripleTables[t][idx, 1] = val1;
                            tripleTables[t][idx, 2] = val2;
                            idx++;
                        }
                    }
                }

                idx = 0;
                foreach (XmlNode node in xmlDoc.SelectNodes("html/Monitor_IT8295/Cycle/sp"))
                {
                    int val0, val1;
                    bool bOk0 = int.TryParse(node.Attributes["wtBase0"].Value, out val0);
                    bool bOk1 = int.TryParse(node.Attributes["wtBase1"].Value, out val1);
                    if (bOk0 && bOk1)
                    {
                        CycleTiming[idx, 0] = val0;
                        CycleTiming[idx, 1] = val1;
                        idx++;
                    }
                }

                string[] singleNodes = { "Wave", "StarSlide", "Meteor", "Shaking", "Explode", "Recover", "DoubleMeteor", "ColorStack", "ColorRain" };
                int[][] singleTables = { WaveTiming, StarSlideTiming, MeteorTiming, ShakingTiming, ExplodeTiming, RecoverTiming, DoubleMeteorTiming, ColorStackTiming, ColorRainTiming };
                for (int t = 0; t < singleNodes.Length; t++)
                {
                    idx = 0;
                    foreach (XmlNode node in xmlDoc.SelectNodes("html/Monitor_IT8295/" + singleNodes[t] + "/sp"))
                    {
                        int val0;
                        if (int.TryParse(node.Attributes["wtBase0"].Value, out val0))
                        {
                            singleTables[t][idx] = val0;
                            idx++;
                        }
                    }
                }
                // Reached only when every table parsed without an exception.
                bSpXmlLoaded2 = true;
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex527]: LoadSpeedVal(), " + ex.Message);
                result = ERROR_INVALID_OPERATION;
            }
            return result;
        }

        /// <summary>
        /// Appends _zone red entries without clearing RGBs, so each call adds zones; the
        /// constructor calls it once.
        /// </summary>
        private void InitRGBs(int _zone)
        {
            for (int i = 0; i < _zone; i++)
            {
                RGBs.Add(new RGBFI.RGBVal(255, 0, 0));
            }
        }

        /// <summary>
        /// 25-inch layout: 30 LEDs on the host-driven strip and 2 zones.
        /// </summary>
        private void Configuration1()
        {
            mModel = MonitorModel.Inch_25;
            STRIP0_MAX_LED_COUNT = 30;
            InitRGBs(2);
        }

        /// <summary>
        /// Curved 27-inch layout with 11 LEDs and the zone count the caller picks; this model also
        /// doubles the host frame delay and changes the FX2/FX3 records.
        /// </summary>
        private void Configuration2(int iZone)
        {
            mModel = MonitorModel.Curved_27;
            STRIP0_MAX_LED_COUNT = 11;
            InitRGBs(iZone);
        }

        /// <summary>
        /// 32-inch layout: 46 LEDs and 2 zones.
        /// </summary>
        private void Configuration3()
        {
            mModel = MonitorModel.Inch_32;
            STRIP0_MAX_LED_COUNT = 46;
            InitRGBs(2);
        }

        /// <summary>
        /// Default 27-inch layout, 40 LEDs and 2 zones, used for any monitor id not listed in the
        /// constructor.
        /// </summary>
        private void Configuration4()
        {
            mModel = MonitorModel.Inch_27;
            STRIP0_MAX_LED_COUNT = 40;
            InitRGBs(2);
        }

        /// <summary>
        /// Index into LedBrightness; values outside 0 to 9 fall back to 6, which selects 70
        /// percent.
        /// </summary>
        private int IsValid_Brightness(int bri)
        {
            if (bri < 0 || bri > 9)
                return 6;
            return bri;
        }

        /// <summary>
        /// Accepts 0 to 5 only; any other value returns the current sp_level, so a speed of 7 after
        /// a call that set 3 gives 3 again.
        /// </summary>
        private int Valid_Speed(int _sp)
        {
            if (_sp >= 0 && _sp < 6)
                return _sp;
            return sp_level;
        }

        /// <summary>
        /// Splits a packed ARGB value from the high byte down: 0x00FF8000 gives alpha 0, red 255,
        /// green 128, blue 0; Set_Digital_LED_Strip uses only red, green and blue.
        /// </summary>
        private Color UIntToColor(UInt32 _uColor)
        {
            byte a = (byte)(_uColor >> 24);
            byte r = (byte)(_uColor >> 16);
            byte g = (byte)(_uColor >> 8);
            byte b = (byte)_uColor;
            return Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Parses the JSON as a list of LEDParam and calls SetLedEffect for entry i on division i,
        /// or i + 1 for DevId 0xC2702, without applying. Apply sends the apply afterwards. A parse
        /// error or a JSON null is caught and logged, and the method returns 0 in every case.
        /// </summary>
        private UInt32 AdvnacedSetMode(string jsStr)
        {
            UInt32 result = 0;
            try
            {
                m_lstAdvSetting.Clear();
                m_lstAdvSetting = JsonSerializer.Deserialize<List<LEDParam>>(jsStr);
                for (int i = 0; i < m_lstAdvSetting.Count; i++)
                {
                    int iDivis = i;
                    int iMode = m_lstAdvSetting[i].ledMode;
                    if (DevId == 0xC2702)
                        iDivis++;
                    switch ((PatternType)iMode)
                    {
                        case PatternType.Off:
                            // Off is written as MODE_SEQUENTIAL_SELECTIVE, which always stores
                            // black at full brightness; the speed of 0 also sets sp_level to 0.
                            SetLedEffect(LMode_8297.MODE_SEQUENTIAL_SELECTIVE, 0, 0, 0, iDivis, false);
                            break;
                        case PatternType.Static:
                            // Static ignores speed, but passing 0 still sets sp_level to 0 for
                            // later calls that pass an invalid speed.
                            SetLedEffect(LMode_8297.MODE_STATIC, m_lstAdvSetting[i].ledColor0, 0, m_lstAdvSetting[i].briLv, iDivis, false);
                            break;
                        case PatternType.Breathing:
                            SetLedEffect(LMode_8297.MODE_BREATH, m_lstAdvSetting[i].ledColor0, m_lstAdvSetting[i].spLv, m_lstAdvSetting[i].briLv, iDivis, false);
                            break;
                        case PatternType.Flash:
                            SetLedEffect(LMode_8297.MODE_FLASH, m_lstAdvSetting[i].ledColor0, m_lstAdvSetting[i].spLv, m_lstAdvSetting[i].briLv, iDivis, false);
                            break;
                        case PatternType.DoubleFlash:
                            SetLedEffect(LMode_8297.MODE_DFLASH, m_lstAdvSetting[i].ledColor0, m_lstAdvSetting[i].spLv, m_lstAdvSetting[i].briLv, iDivis, false);
                            break;
                        case PatternType.ColorCycle:
                            // Color -1 keeps the record's color at its zero default, since cycle
                            // takes no single color.
                            SetLedEffect(LMode_8297.MODE_CYCLE, -1, m_lstAdvSetting[i].spLv, m_lstAdvSetting[i].briLv, iDivis, false);
                            break;
                        case PatternType.MonitorEffect1:
                            // All three effects pass -1 for color, speed and brightness, so
                            // sp_level stays as it was and each mode uses its fixed values.
                            SetLedEffect(LMode_8297.MODE_MONITOR_FX1, -1, -1, -1, iDivis, false);
                            break;
                        case PatternType.MonitorEffect2:
                            SetLedEffect(LMode_8297.MODE_MONITOR_FX2, -1, -1, -1, iDivis, false);
                            break;
                        case PatternType.MonitorEffect3:
                            SetLedEffect(LMode_8297.MODE_MONITOR_FX3, -1, -1, -1, iDivis, false);
                            break;
                        case PatternType.StarSlide:
                            SetLedEffect(LMode_8297.MODE_STAR_SLIDE, m_lstAdvSetting[i].ledColor0, m_lstAdvSetting[i].spLv, m_lstAdvSetting[i].briLv, iDivis, false);
                            break;
                        case PatternType.Meteor:
                            SetLedEffect(LMode_8297.MODE_METEOR, m_lstAdvSetting[i].ledColor0, m_lstAdvSetting[i].spLv, m_lstAdvSetting[i].briLv, iDivis, false);
                            break;
                        case PatternType.Shaking:
                            SetLedEffect(LMode_8297.MODE_SHAKING, m_lstAdvSetting[i].ledColor0, m_lstAdvSetting[i].spLv, m_lstAdvSetting[i].briLv, iDivis, false);
                            break;
                        case PatternType.Recover:
                            SetLedEffect(LMode_8297.MODE_RECOVER, m_lstAdvSetting[i].ledColor0, m_lstAdvSetting[i].spLv, m_lstAdvSetting[i].briLv, iDivis, false);
                            break;
                        case PatternType.DoubleMeteor:
                            SetLedEffect(LMode_8297.MODE_DOUBLE_METEOR, m_lstAdvSetting[i].ledColor0, m_lstAdvSetting[i].spLv, m_lstAdvSetting[i].briLv, iDivis, false);
                            break;
                        case PatternType.ColorStack:
                            SetLedEffect(LMode_8297.MODE_COLOR_STACK, m_lstAdvSetting[i].ledColor0, m_lstAdvSetting[i].spLv, m_lstAdvSetting[i].briLv, iDivis, false);
                            break;
                        case PatternType.ColorRain:
                            SetLedEffect(LMode_8297.MODE_COLOR_RAIN, m_lstAdvSetting[i].ledColor0, m_lstAdvSetting[i].spLv, m_lstAdvSetting[i].briLv, iDivis, false);
                            break;
                        // An unknown pattern skips the entry but keeps its division index, so
                        // later entries still reach their own divisions.
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex572]: AdvnacedSetMode(), " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Writes one static color at brightness index 9 without applying. DevId 0xC2702 has a
        /// single zone, and the shift sends that zone 0 to division 1.
        /// </summary>
        private UInt32 set_divis_color(int divis, UInt32 _color)
        {
            if (DevId == 0xC2702)
                divis++;
            return SetLedEffect(LMode_8297.MODE_STATIC, (int)_color, 0, 9, divis, false);
        }

        /// <summary>
        /// Keeps strip_ctrl_bit and the device in step and sends command 0x32 with the new mask
        /// only when it changed, or on the first call. Strip ids above 2 return false. Otherwise
        /// the result is true when nothing was sent or the write returned 1.
        /// </summary>
        private bool Enable_DLedStripCtrl(byte CtrlBit, bool bEnable)
        {
            bool bChanged = false;
            byte[] buf = new byte[64];
            // Callers pass strip 0 either as 0 or as its id LED_Strip.Strip_0 (its HID command byte).
            if (CtrlBit == (byte)LED_Strip.Strip_0)
                CtrlBit = 0;
            if (CtrlBit < 0 || CtrlBit > 2)
                return false;
            // On the first call, enabling sets the mask outright to CtrlBit + 1 (strip 0 gives 1),
            // and disabling clears bits from the initial 0; either way a report is sent.
            if (bFirstRun)
            {
                bChanged = true;
                if (bEnable)
                {
                    strip_ctrl_bit = (byte)(CtrlBit + 1);
                }
                else
                {
                    switch (CtrlBit)
                    {
                        case 0:
                            strip_ctrl_bit &= 0xFE;
                            break;
                        case 1:
                            strip_ctrl_bit &= 0xFD;
                            break;
                        case 2:
                            strip_ctrl_bit &= 0xFC;
                            break;
                    }
                }
                bFirstRun = false;
            }
            else if (bEnable)
            {
                // Enabling sends a report only when the strip's bit was clear, so repeated enables
                // of strip 0 cost no extra writes.
                switch (CtrlBit)
                {
                    case 0:
                        if ((strip_ctrl_bit & 0x01) == 0)
                        {
                            strip_ctrl_bit |= 0x01;
                            bChanged = true;
                        }
                        break;
                    case 1:
                        if ((strip_ctrl_bit & 0x02) == 0)
                        {
                            strip_ctrl_bit |= 0x02;
                            bChanged = true;
                        }
                        break;
                    case 2:
                        if ((strip_ctrl_bit & 0x03) == 0)
                        {
                            strip_ctrl_bit |= 0x03;
                            bChanged = true;
                        }
                        break;
                }
            }
            else
            {
                // Disabling likewise sends only when the bit was set.
                switch (CtrlBit)
                {
                    case 0:
                        if ((strip_ctrl_bit & 0x01) != 0)
                        {
                            strip_ctrl_bit &= 0xFE;
                            bChanged = true;
                        }
                        break;
                    case 1:
                        if ((strip_ctrl_bit & 0x02) != 0)
                        {
                            strip_ctrl_bit &= 0xFD;
                            bChanged = true;
                        }
                        break;
                    case 2:
                        if ((strip_ctrl_bit & 0x03) != 0)
                        {
                            strip_ctrl_bit &= 0xFC;
                            bChanged = true;
                        }
                        break;
                }
            }
            if (bChanged)
            {
                // A mask of 0 means no strip is host-driven, so the frame threads are stopped
                // before the report goes out.
                if (strip_ctrl_bit == 0)
                    StopFrameThread(LED_Strip.Strip_0);
                buf[0] = m_reportId;
                buf[1] = 0x32;
                buf[2] = strip_ctrl_bit;
                return InvkGHidApi.WriteDataToDevice(m_vid, m_pid, controlTarget, buf, FeatureLength) == 1;
            }
            return true;
        }

        /// <summary>
        /// Only strip 0 has frame threads. ThreadStop makes a loop leave after its current sleep,
        /// then both live threads are aborted and dropped. Thread0 is cleared so that
        /// Start_DLED_Effect begins from a clean state.
        /// </summary>
        private void StopFrameThread(LED_Strip strip)
        {
            if (strip == LED_Strip.Strip_0)
            {
                ThreadStop = true;
                if (ShowFrameThd != null && ShowFrameThd.IsAlive)
                {
                    ShowFrameThd.Abort();
                    ShowFrameThd = null;
                }
                if (UpdateFrameThd != null && UpdateFrameThd.IsAlive)
                {
                    UpdateFrameThd.Abort();
                    UpdateFrameThd = null;
                }
                Thread0 = false;
            }
        }

        /// <summary>
        /// Sets up a host-drawn effect on strip 0. It marks bSetDigitalMode_0, enables strip
        /// control, stops the old threads, builds the frames and stores mode and delay in
        /// paramStrip0. The threads are not started here; the next inner_Apply starts them. Speed
        /// is already a delay in milliseconds from a timing table, not a level.
        /// </summary>
        private UInt32 Set_Digital_LED_Strip(LED_Strip strip, LMode_8297 mode, Color fgColor, Color bgColor, int Brightness, int Speed, int Direction)
        {
            UInt32 result = 0;
            myColorObj_Old fgObj = new myColorObj_Old(fgColor.R, fgColor.G, fgColor.B, Brightness);
            myColorObj_Old bgObj = new myColorObj_Old(bgColor.R, bgColor.G, bgColor.B, Brightness);
            if (strip == LED_Strip.Strip_0)
            {
                bSetDigitalMode_0 = true;
                Enable_DLedStripCtrl(0, true);
            }
            StopFrameThread(strip);
            // Every caller in this class passes 0, so scenario groups are laid out in forward
            // order.
            iDirection = Direction;
            switch (mode)
            {
                case LMode_8297.MODE_WAVE:
                case LMode_8297.MODE_STAR_SLIDE:
                case LMode_8297.MODE_METEOR:
                case LMode_8297.MODE_SHAKING:
                case LMode_8297.MODE_DOUBLE_METEOR:
                case LMode_8297.MODE_COLOR_STACK_MONO:
                case LMode_8297.MODE_COLOR_RAIN_MONO:
                    // These modes use only the foreground and background colors, or the foreground
                    // for the mono rainbow scenes.
                    Init_DLED_Effect(strip, mode, Brightness, fgObj, bgObj);
                    SetDStripParam(strip, mode, Speed);
                    break;
                case LMode_8297.MODE_RECOVER:
                case LMode_8297.MODE_COLOR_STACK:
                case LMode_8297.MODE_COLOR_RAIN:
                    // Recover, Color Stack and Color Rain contain rainbow tokens, so the seven
                    // colors are rebuilt at this brightness before the frames are built from them.
                    InitRainbowColorData(Brightness);
                    Init_DLED_Effect(strip, mode, Brightness, fgObj, bgObj);
                    SetDStripParam(strip, mode, Speed);
                    break;
                default:
                    return ERROR_INVALID_OPERATION;
            }
            return result;
        }

        /// <summary>
        /// For Wave it sizes the buffer and copies the first pattern in, so no scenario is read.
        /// For the other modes it reads the scenario for mModel from the embedded XML and turns
        /// each frame's content string into one group of colors. That group is repeated along the
        /// strip, and each finished frame is appended to lstDLedScene. Any strip other than strip 0
        /// returns an error.
        /// </summary>
        private UInt32 Init_DLED_Effect(LED_Strip _strip, LMode_8297 _LMode, int _Brightness, myColorObj_Old fgColor, myColorObj_Old bgColor)
        {
            UInt32 result = 0;
            int iLedCount = 0;
            string sScenePath = "";
            StreamReader resReader;
            XmlReaderSettings settings = new XmlReaderSettings();
            XmlDocument xmlDoc = new XmlDocument();
            List<string> lstContent = new List<string>();
            List<myColorObj_Old> lstGroup = new List<myColorObj_Old>();
            if (_strip == LED_Strip.Strip_0)
            {
                iLedCount = (int)STRIP0_MAX_LED_COUNT;
                // Old frames are dropped so a new scenario does not add to the previous one.
                if (lstDLedScene.Count > 0)
                    lstDLedScene.Clear();
            }
            else
                return ERROR_INVALID_OPERATION;
            // Three bytes per LED: 40 LEDs give 120 bytes.
            STRIP0_MAX_DATA_BYTES = iLedCount * 3;
            bColorToMonoc = false;
            switch (_LMode)
            {
                case LMode_8297.MODE_WAVE:
                    RGBCalibration cal = new RGBCalibration(myColorObj_Old.R_Cal, myColorObj_Old.G_Cal, myColorObj_Old.B_Cal);
                    DStrip0_WavObj.Init_Data(0, _Brightness, 0, cal);
                    strip0_display_buff = new byte[STRIP0_MAX_DATA_BYTES];
                    // A data report carries 57 bytes after its 5-byte header; 120 bytes give
                    // times1 2 and iLed2 6.
                    times1 = STRIP0_MAX_DATA_BYTES / 57;
                    iLed2 = STRIP0_MAX_DATA_BYTES % 57;
                    CopyWaveData(0);
                    // lstDLedScene stays empty for Wave; the update thread regenerates wave data
                    // on each tick instead of reading frames.
                    return result;
                case LMode_8297.MODE_STAR_SLIDE:
                    sScenePath = "scenario/mode_B_star_slide";
                    break;
                case LMode_8297.MODE_METEOR:
                    sScenePath = "scenario/mode_D_meteor";
                    break;
                case LMode_8297.MODE_SHAKING:
                    sScenePath = "scenario/mode_E_shaking";
                    break;
                case LMode_8297.MODE_RECOVER:
                    sScenePath = "scenario/mode_F_recover";
                    break;
                case LMode_8297.MODE_DOUBLE_METEOR:
                    sScenePath = "scenario/mode_G_double_meteor";
                    break;
                case LMode_8297.MODE_COLOR_STACK:
                    sScenePath = "scenario/mode_H_color_stack";
                    break;
                case LMode_8297.MODE_COLOR_STACK_MONO:
                    sScenePath = "scenario/mode_H_color_stack";
                    bColorToMonoc = true;
                    break;
                case LMode_8297.MODE_COLOR_RAIN:
                    sScenePath = "scenario/mode_J_color_rain";
                    break;
                case LMode_8297.MODE_COLOR_RAIN_MONO:
                    sScenePath = "scenario/mode_J_color_rain";
                    bColorToMonoc = true;
                    break;
                default:
                    return ERROR_INVALID_OPERATION;
            }
            try
            {
                switch (mModel)
                {
                    case MonitorModel.Inch_25:
                        // If the resource name does not match an embedded file,
                        // GetManifestResourceStream returns null and the StreamReader constructor
                        // throws, which the catch logs.
                        resReader = new StreamReader(_assembly.GetManifestResourceStream("RgbMonitor.XmlResource.Scenario_PrisatroMonitor25.xml"));
                        break;
                    case MonitorModel.Inch_27:
                        resReader = new StreamReader(_assembly.GetManifestResourceStream("RgbMonitor.XmlResource.Scenario_PrisatroMonitor.xml"));
                        break;
                    case MonitorModel.Curved_27:
                        resReader = new StreamReader(_assembly.GetManifestResourceStream("RgbMonitor.XmlResource.Scenario_PrisatroCurMnt27.xml"));
                        break;
                    case MonitorModel.Inch_32:
                        resReader = new StreamReader(_assembly.GetManifestResourceStream("RgbMonitor.XmlResource.Scenario_PrisatroMonitor32.xml"));
                        break;
                    default:
                        return ERROR_INVALID_OPERATION;
                }
                settings.IgnoreComments = true;
                using (XmlReader reader = XmlReader.Create(resReader, settings))
                {
                    xmlDoc.Load(reader);
                    XmlNode sceneNode = xmlDoc.SelectSingleNode(sScenePath);
                    // The number of LEDs one content string describes; the tiling below repeats
                    // that group along the strip.
                    string sGroupCount = ((XmlElement)sceneNode).GetAttribute("group_led_count");
                    group_led_count = int.Parse(sGroupCount);
                    // Each child element is one frame, played in file order.
                    foreach (XmlElement frame in sceneNode.ChildNodes)
                    {
                        lstContent.Add(frame.GetAttribute("content"));
                    }
                }
            }
            catch (Exception ex)
            {
                result = ERROR_INVALID_OPERATION;
                LogFile.wrLog("[ex542]: Get_LED_Scenario(), " + ex.Message);
            }
            // Guards the divisions below; a group count below 1 returns an error without building
            // frames.
            if (group_led_count < 1)
                return ERROR_INVALID_OPERATION;
            // A 46-LED strip with a 10-LED group gives out_times 4 and led_remainder 6.
            out_times = iLedCount / group_led_count;
            led_remainder = iLedCount % group_led_count;
            strip0_display_buff = new byte[STRIP0_MAX_DATA_BYTES];
            times1 = STRIP0_MAX_DATA_BYTES / 57;
            iLed2 = STRIP0_MAX_DATA_BYTES % 57;
            foreach (string sContent in lstContent)
            {
                int iPos = 0;
                lstGroup.Clear();
                // Each LED takes two characters of the content string, a type and a level, so a
                // group of n LEDs reads 2n characters.
                for (int iLed = 0; iLed < group_led_count; iPos += 2, iLed++)
                {
                    string sToken = sContent.Substring(iPos, 2);
                    char cType = sToken[0];
                    char cLevel = sToken[1];
                    myColorObj_Old baseColor;
                    // Type f takes the foreground color and g the background, while 0 to 6 pick a
                    // rainbow color, or the foreground in mono modes. Any other type skips the LED
                    // and leaves the group shorter.
                    if (cType == 'f')
                        baseColor = fgColor;
                    else if (cType == 'g')
                        baseColor = bgColor;
                    else if (cType >= '0' && cType <= '6')
                        baseColor = bColorToMonoc ? fgColor : lstRainbow[cType - '0'];
                    else
                        continue;
                    // A digit rebuilds the color with that level in place of the caller's
                    // brightness; any other character keeps the base color as it is.
                    if (cLevel >= '0' && cLevel <= '9')
                    {
                        int iLevel = (int)char.GetNumericValue(cLevel);
                        lstGroup.Add(new myColorObj_Old(baseColor.R, baseColor.G, baseColor.B, iLevel));
                    }
                    else
                        lstGroup.Add(baseColor);
                }
                byte[] groupData = new byte[lstGroup.Count * 3];
                // A non-zero direction writes the group's LEDs back to front, so the last LED of
                // the group comes first.
                if (iDirection == 0)
                {
                    for (int i = 0; i < lstGroup.Count; i++)
                    {
                        Array.Copy(lstGroup[i].GetArray(), 0, groupData, i * 3, 3);
                    }
                }
                else
                {
                    int iDst = 0;
                    for (int i = lstGroup.Count - 1; i > -1; i--, iDst++)
                    {
                        Array.Copy(lstGroup[i].GetArray(), 0, groupData, iDst * 3, 3);
                    }
                }
                // The group is repeated out_times times and then cut after led_remainder LEDs,
                // which fills the frame exactly when the group has its full length.
                byte[] frameData = new byte[STRIP0_MAX_DATA_BYTES];
                int iOffset = 0;
                for (int i = 0; i < out_times; i++)
                {
                    Array.Copy(groupData, 0, frameData, iOffset, groupData.Length);
                    iOffset += groupData.Length;
                }
                if (led_remainder != 0)
                {
                    Array.Copy(groupData, 0, frameData, iOffset, led_remainder * 3);
                }
                lstDLedScene.Add(frameData);
            }
            return result;
        }

        /// <summary>
        /// Builds one strip frame from the current wave data and writes it into the shared display
        /// buffer; it runs once at setup and then on every update tick for Wave.
        /// </summary>
        private void CopyWaveData(int sel_strip)
        {
            int iTimes = 0;
            int iRemain = 0;
            int iOffset = 0;
            int iLen = 0;
            byte[] dummy = new byte[8];
            byte[] stripData = new byte[STRIP0_MAX_DATA_BYTES];
            // The wave pattern is tiled in blocks of the 12 LEDs WaveObject gives. Example: 40 LEDs
            // gives iTimes 3 and iRemain 4, so three full blocks are copied, then the first 12 bytes
            // of the next.
            iTimes = (int)STRIP0_MAX_LED_COUNT / 12;
            iRemain = (int)STRIP0_MAX_LED_COUNT % 12;
            byte[] waveData = DStrip0_WavObj.GetWaveData();
            iLen = waveData.Length;
            for (int i = 0; i < iTimes; i++)
            {
                Array.Copy(waveData, 0, stripData, iOffset, iLen);
                iOffset += iLen;
            }
            // On the 11-LED curved model iTimes is 0, so only the first 33 bytes of the pattern
            // are copied.
            Array.Copy(waveData, 0, stripData, iOffset, iRemain * 3);
            // rw 1 writes the frame in; dummy only fills the unused output argument.
            access_display_buffer(LED_Strip.Strip_0, 1, stripData, ref dummy);
        }

        /// <summary>
        /// rw 0 copies the shared frame out to OutData, and any other value copies InData in. Both
        /// copy exactly STRIP0_MAX_DATA_BYTES under display_buff_token, so the reader never sees a
        /// half-written frame. The array on the side being used must be at least that long; the
        /// Strip argument is not read.
        /// </summary>
        private void access_display_buffer(LED_Strip Strip, int rw, byte[] InData, ref byte[] OutData)
        {
            lock (display_buff_token)
            {
                if (rw == 0)
                    Array.Copy(strip0_display_buff, OutData, STRIP0_MAX_DATA_BYTES);
                else
                    Array.Copy(InData, strip0_display_buff, STRIP0_MAX_DATA_BYTES);
            }
        }

        /// <summary>
        /// Sends a frame as a series of reports. Byte 1 is the strip id used as the command and
        /// bytes 2 and 3 the little-endian byte offset. Byte 4 holds the length, followed by up to
        /// 57 data bytes. For 120 bytes that is offsets 0 and 57 with 57 bytes each, then offset
        /// 114 with 6. The last report goes out even when iLed2 is 0.
        /// </summary>
        private void Out_LED(LED_Strip lstrip, byte[] lBuf)
        {
            int iOffset = 0;
            byte[] buf = new byte[64];
            for (int i = 0; i < times1; i++)
            {
                Array.Clear(buf, 0, buf.Length);
                buf[0] = m_reportId;
                buf[1] = (byte)lstrip;
                buf[2] = (byte)(iOffset & 0xFF);
                buf[3] = (byte)((iOffset >> 8) & 0xFF);
                buf[4] = 57;
                Array.Copy(lBuf, iOffset, buf, 5, 57);
                InvkGHidApi.WriteDataToDevice(m_vid, m_pid, controlTarget, buf, FeatureLength);
                iOffset += 57;
            }
            Array.Clear(buf, 0, buf.Length);
            buf[0] = m_reportId;
            buf[1] = (byte)lstrip;
            buf[2] = (byte)(iOffset & 0xFF);
            buf[3] = (byte)((iOffset >> 8) & 0xFF);
            buf[4] = (byte)iLed2;
            Array.Copy(lBuf, iOffset, buf, 5, iLed2);
            InvkGHidApi.WriteDataToDevice(m_vid, m_pid, controlTarget, buf, FeatureLength);
        }

        /// <summary>
        /// Only strip 0 is remembered; inner_Apply uses this to restart the threads with the last
        /// effect.
        /// </summary>
        private void SetDStripParam(LED_Strip _strip, LMode_8297 _LMode, int iSp)
        {
            if (_strip == LED_Strip.Strip_0)
                paramStrip0 = new ModeParam(_strip, _LMode, iSp);
        }

        /// <summary>
        /// Rebuilds the seven colors that scenario tokens 0 to 6 index, all at the same brightness,
        /// in token order.
        /// </summary>
        private void InitRainbowColorData(int _brightness)
        {
            if (lstRainbow.Count > 0)
                lstRainbow.Clear();
            lstRainbow.Add(new myColorObj_Old(255, 0, 0, _brightness));
            lstRainbow.Add(new myColorObj_Old(255, 127, 0, _brightness));
            lstRainbow.Add(new myColorObj_Old(255, 255, 0, _brightness));
            lstRainbow.Add(new myColorObj_Old(0, 255, 0, _brightness));
            lstRainbow.Add(new myColorObj_Old(0, 0, 255, _brightness));
            lstRainbow.Add(new myColorObj_Old(75, 0, 130, _brightness));
            lstRainbow.Add(new myColorObj_Old(148, 0, 211, _brightness));
        }

        /// <summary>
        /// Marshals setting_data into the report after the id and command bytes. With iDivis -1 it
        /// sends the record twice, as command 0x20 with byte 2 set to 1 and as 0x21 with byte 2 set
        /// to 2. Otherwise it sends once as 0x20 plus iDivis, replacing byte 2 with 2 to the power
        /// iDivis only when bChgZoneSel is set. Only the last write's return is checked: anything
        /// but 1 gives ERROR_INVALID_OPERATION.
        /// </summary>
        private UInt32 write_to_mcu(bool bChgZoneSel = true, int iDivis = -1)
        {
            UInt32 result = 0;
            int iRet = 0;
            try
            {
                int size = Marshal.SizeOf(typeof(DataFormat_8297));
                byte[] data = new byte[size];
                IntPtr ptr = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(setting_data, ptr, true);
                Marshal.Copy(ptr, data, 0, size);
                Marshal.FreeHGlobal(ptr);
                Array.Clear(setting_buf, 0, setting_buf.Length);
                setting_buf[0] = 0xCC;
                // The record must fit in the 62 bytes after the header; a larger one makes
                // Array.Copy throw, and the catch returns the error.
                Array.Copy(data, 0, setting_buf, 2, data.Length);
                if (iDivis == -1)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        setting_buf[1] = (byte)(0x20 + i);
                        setting_buf[2] = (byte)(1 << i);
                        iRet = InvkGHidApi.WriteDataToDevice(m_vid, m_pid, controlTarget, setting_buf, FeatureLength);
                    }
                }
                else
                {
                    setting_buf[1] = (byte)(0x20 + iDivis);
                    if (bChgZoneSel)
                        setting_buf[2] = (byte)Math.Pow(2, iDivis);
                    iRet = InvkGHidApi.WriteDataToDevice(m_vid, m_pid, controlTarget, setting_buf, FeatureLength);
                }
                if (iRet != 1)
                    result = ERROR_INVALID_OPERATION;
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex258]: write_to_mcu(), " + ex.Message);
                result = ERROR_INVALID_OPERATION;
            }
            return result;
        }

        /// <summary>
        /// Starts the two background threads for a host-drawn mode on strip 0, both with the same
        /// ModeParam. The mode check relies on enum order, from Wave to Shaking and from Recover to
        /// mono Color Rain; other modes return ERROR_INVALID_OPERATION. Being background threads,
        /// they do not keep the process running.
        /// </summary>
        private UInt32 Start_DLED_Effect(LED_Strip _strip, LMode_8297 _mode, int _Speed)
        {
            UInt32 result = 0;
            if ((_mode >= LMode_8297.MODE_WAVE && _mode <= LMode_8297.MODE_SHAKING) ||
                (_mode >= LMode_8297.MODE_RECOVER && _mode <= LMode_8297.MODE_COLOR_RAIN_MONO))
            {
                if (_strip == LED_Strip.Strip_0)
                {
                    ThreadStop = false;
                    ShowFrameThd = new Thread(new ParameterizedThreadStart(show_frame_thread));
                    ShowFrameThd.IsBackground = true;
                    UpdateFrameThd = new Thread(new ParameterizedThreadStart(udpate_frame_thread));
                    UpdateFrameThd.IsBackground = true;
                    ModeParam param = new ModeParam(_strip, _mode, _Speed);
                    // Thread0 has to be true before the threads start, or both loops would end at
                    // once.
                    Thread0 = true;
                    ShowFrameThd.Start(param);
                    UpdateFrameThd.Start(param);
                }
            }
            else
                return ERROR_INVALID_OPERATION;
            return result;
        }

        /// <summary>
        /// Every 50 ms copies the shared frame out and sends it to the strip, whatever the update
        /// rate; it leaves when Thread0 is cleared or after a sleep once ThreadStop is set.
        /// </summary>
        private void show_frame_thread(object _obj)
        {
            int iLedCount = 0;
            ModeParam param = (ModeParam)_obj;
            byte[] dummy = new byte[8];
            if (param.ledstrip == LED_Strip.Strip_0)
                iLedCount = (int)STRIP0_MAX_LED_COUNT;
            else
                return;
            byte[] frame = new byte[iLedCount * 3];
            while (Thread0)
            {
                access_display_buffer(param.ledstrip, 0, dummy, ref frame);
                Out_LED(param.ledstrip, frame);
                Thread.Sleep(50);
                if (ThreadStop)
                    break;
            }
        }

        /// <summary>
        /// Advances the animation every param.speed milliseconds, doubled on the curved 27-inch
        /// model. Wave pulls a fresh pattern, and other modes copy the next precomputed frame and
        /// wrap to the first after the last. With StarSlideTiming's 55 ms on a curved model, the
        /// frame changes every 110 ms.
        /// </summary>
        private void udpate_frame_thread(object _obj)
        {
            ModeParam param = (ModeParam)_obj;
            int iDelay = param.speed;
            int iScene = 0;
            byte[] dummy = new byte[8];
            if (mModel == MonitorModel.Curved_27)
                iDelay *= 2;
            while (Thread0)
            {
                if (param.mode == LMode_8297.MODE_WAVE)
                {
                    CopyWaveData(0);
                }
                else
                {
                    // For modes other than Wave, Init_DLED_Effect must have produced at least one
                    // frame, since index 0 is read on the first tick.
                    byte[] scene = lstDLedScene[iScene];
                    access_display_buffer(param.ledstrip, 1, scene, ref dummy);
                    // After the last frame the index wraps to 0, so a scenario of 5 frames plays 0
                    // to 4 and starts again.
                    if (iScene < lstDLedScene.Count - 1)
                        iScene++;
                    else
                        iScene = 0;
                }
                Thread.Sleep(iDelay);
                if (ThreadStop)
                    break;
            }
        }

        /// <summary>
        /// Accepts the interface call and returns 0 without writing anything to the device.
        /// </summary>
        public int SetZoneEffect(int iZone, int iPattern, int iColor, int iBriLv, int iSpLv)
        {
            return 0;
        }

        /// <summary>
        /// Does nothing: it neither stops the frame threads nor releases anything held by this
        /// object.
        /// </summary>
        public void Free()
        {
        }
    }
}
