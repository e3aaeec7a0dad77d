/*
 * Keeps the program-wide hardware and settings state in one place: small settings classes for the
 * AI features, and a static ComData class whose fields describe the detected notebook and the
 * features it offers. The notebook details include model, family, manufacturer, panel, keyboard,
 * CPU and GPU. Every ComData member is static, so all code in the process reads and writes one
 * shared copy. Most fields start at a placeholder such as MODEL_UNKNOW, UiGeneration.NULL, false
 * or an empty string, and keep it until something assigns them. AudioSetting, AiNexusValue,
 * RecordPool, Sid and UserName start null, so readers must check for null before use.
 */
using System.Collections.Generic;

namespace ComHeader
{
    // AI GAME BENCH : AI Nexus Manager

    public class AiNexus
    {
        public bool Generator { get; set; }
        public bool Generator_SD { get; set; }
        public bool Generator_SDWebUI { get; set; }

        public bool Audio { get; set; }
        public bool Cam { get; set; }
        /// <summary>
        /// Without this initializer the property would read GEN1, because GEN1 is 0; starting at
        /// NULL lets code tell a gear that was never chosen apart from GEN1.
        /// </summary>
        public ENUM_POWER_GEAR PowerGear { get; set; } = ENUM_POWER_GEAR.NULL;
        /// <summary>
        /// Boost is the only AiNexus flag that starts true.
        /// </summary>
        public bool Boost { get; set; } = true;


    }

    // AI GAME LIGHT Control
    public class AiSetting
    {
        public bool IsOn { get; set; }
        public bool IsEnabled { get; set; }
        public int Mode { get; set; }
        public int KbEffectIdx { get; set; }
        public double KbLightValue { get; set; }
        public int PanelIdx { get; set; }
    }

    // AI AUDIO 
    public class AiAudioSetting
    {
        public bool IsOn { get; set; }
        public int Mode { get; set; }

    }

    /// <summary>
    /// These are plain static fields with no locking, so code that writes them from more than one
    /// thread has to coordinate on its own.
    /// </summary>
    public static class ComData
    {
        public static NbCapability NbCapabilities = new NbCapability();

        /// <summary>
        /// The special model entries sit at 0x7FAA and above, so a value still at this default
        /// never matches a real model number.
        /// </summary>
        public static ENUM_MODEL_NAME ModelName = ENUM_MODEL_NAME.MODEL_UNKNOW;
        public static MANUFACTURE Manufacture = MANUFACTURE.NORRANO;

        public static ENUM_FAMILY Family = ENUM_FAMILY.FAMILY_UNKNOW;
        /// <summary>
        /// Set explicitly because default(UiGeneration) is Gen_E (0), a real generation; NULL
        /// (0x7FFF) marks the generation as not yet known.
        /// </summary>
        public static UiGeneration UiGeneration = UiGeneration.NULL;
        public static string sBiosModelName = string.Empty;
        /// <summary>
        /// The length is fixed at three and every slot is null until filled; UgUpdateAry below
        /// starts the same way.
        /// </summary>
        public static string[] ModelAry = new string[3];
        public static string[] OledAry = new string[] { "SDCA029", "SDC4143", "SDC416B", "SDC415C", "SDC415F", "AUOA19D", "CMNAD01", "SDC41AB" };
        public static string sys_bit = string.Empty;
        public static string regPath = string.Empty;

        public static bool bAiBoost = true;

        //Nvidia Whisper Support
        public static bool WhisperOnOff = false;
        public static bool bNvwhisper = false;
        public static uint WhisperMode = 0;

        public static bool bCpuConfigDown = false;
        public static bool bNvPowerCfg = false;

        public static bool cpulv6 = false;
        public static bool i9Exist = false;
        public static string CpuType = string.Empty;

        public static bool bPantone = false;
        public static bool PDReset = false;
        public static string PanelHwID = string.Empty;

        public static bool bDDR5 = true;
        public static bool bPatchForMBee = false;
        public static bool bDynamicRefreshRate = false;
        public static bool bOnboardRam = false;
        public static uint bEyeOffset5 = 0;
        public static bool bThermalTpp = false;
        public static bool bPatchP6PB115W = false;
        public static bool bS0ixS4Time = false;

        public static bool NewGeneral = false;
        public static int bNewKbPowerSaving = 0;
        public static bool bSSDCooling = false;

        public static bool bPatchHDR = false;
        public static bool bPatchMicArray = false;
        public static ENUM_PANEL PanelSize = ENUM_PANEL.Inch15;

        public static FUNCTION_FN_F6 FnF6 = FUNCTION_FN_F6.MonitorOnOff;
        public static ENUM_KEYBOARD_VENDER Keyboard_Vender = ENUM_KEYBOARD_VENDER.EC;

        public static SoundEffect Sound = SoundEffect.Null;

        /// <summary>
        /// The readonly keyword only fixes the list reference; Add, Remove or Clear still change
        /// the contents that every caller shares.
        /// </summary>
        public static readonly List<ushort> KB_Vid = new List<ushort> { 0x04D9, 0x1044, 0x0414 };
        public static readonly List<ushort> KB_Pid = new List<ushort> { 0x8008 };
        /// <summary>
        /// 0x8008 is in both KB_Pid and KB_Pid1, while none of the three KB_iOnePid values appear
        /// in either list.
        /// </summary>
        public static readonly List<ushort> KB_Pid1 = new List<ushort> { 0x7A38, 0x7A39, 0x7A3A, 0x7A3B, 0x7A3F, 0x7A40, 0x7A41, 0x7A44, 0x7A5A, 0x7A45, 0x8000, 0x8001, 0x8002, 0x8003, 0x8004, 0x8005, 0x8006, 0x8007, 0x8008, 0x8009, 0x8100, 0x8101, 0x8102, 0x8103, 0x8104, 0x8105, 0x8106, 0x8107 };
        public static readonly List<ushort> KB_iOnePid = new List<ushort> { 0x7A3C, 0x7A3D, 0x7A3E };
        /// <summary>
        /// DutyValue and DutyPercent both hold sixteen entries, so any index that is valid in one
        /// is valid in the other; DutyPercent runs from "25" to "100" in steps of 5, and DutyValue
        /// rises at every step.
        /// </summary>
        public static readonly List<byte> DutyValue = new List<byte> { 0x39, 0x44, 0x50, 0x5B, 0x67, 0x72, 0x7d, 0x89, 0x94, 0xA0, 0xAB, 0xB7, 0xC2, 0xCE, 0xD9, 0xE5 };

        public static readonly List<string> DutyPercent = new List<string> { "25", "30", "35", "40", "45", "50", "55", "60", "65", "70", "75", "80", "85", "90", "95", "100" };


        /// <summary>
        /// Each settings object is created once with its own defaults, and replacing a field swaps
        /// the instance for every reader.
        /// </summary>
        public static GeneralSetting SettingValue = new GeneralSetting();
        public static Dashboard DashboardValue = new Dashboard();
 
        public static KeyboardSetting KeyboardValue = new KeyboardSetting();
        public static FAN_ASSIGN fanAssign = new FAN_ASSIGN();

        public static bool IsAuduioRegistered = false;
        public static string KBDevicePath = string.Empty;

        // Ai Status
        public static AiSetting AiStatus = new AiSetting();

        // Ai Audio
        public static AiAudioSetting AudioSetting = null;

        public static bool DcEcoFanClick = false;

        // Ai GameBench
        public static AiNexus AiNexusValue = null;

        public static int bPower = 0;

        public static bool SysPerformance = false;

        public static bool PelmezoSupport = false;

        public static bool NewPantone = false;

        public static bool HdrPatchForBrightnessAdjust = false;

        /// <summary>
        /// Unlike the settings objects above, this list starts null and must be assigned before
        /// anything is added to it.
        /// </summary>
        public static List<PelmeZo.Core.Models.BaseSettingItem> RecordPool = null;
               
        public static bool bHookKeyboard = true;
        public static bool bIsReadyToRoll = true;

        public static string[] UgUpdateAry = new string[3];

        public static bool IsPelmezoIni = false;

        /// <summary>
        /// Sid and UserName start null, not empty, so string calls on them need a null check first.
        /// </summary>
        public static string Sid = null;
        public static string UserName = null;

        public static dGPUinfo dGpuInfo = new dGPUinfo();

        /// <summary>
        /// The power source as the notebook plug-in hands it on: 0 mains, 1 battery, the same
        /// numbers as the ACDC power-setting notification.
        /// </summary>
        public static class linePowerStatus
        {
            /// <summary>
            /// AC 0 and DC 1 carry the same numbers as PoAc and PoDc in SYSTEM_POWER_CONDITION.
            /// </summary>
            public const int AC = 0;
            public const int DC = 1;
        }

    }
    public class dGPUinfo
    {
        public uint degree { get; set; }
        public uint util { get; set; }

    }
}
