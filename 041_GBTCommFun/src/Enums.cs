/*
 * Shared enumerations of the host protocol: feature bits and pages, device category numbers,
 * update kinds, groups and states, step ids and capture commands, plus small static classes that
 * give other names to single members. Capability_Keys is a flag set, so one Support_Flag can
 * combine several features, while the other enums hold one value each.
 */
using System;

namespace GBT_Comm_Fun
{
    // Feature bits of Device_Capability_Desp.Support_Flag, and the page ids of
    // UI_Ini_Device_Args_Class.FunctionPage. Members spelled several ways are aliases.
    [Flags]
    public enum Capability_Keys
    {
        /// <summary>
        /// Each feature owns one bit, so combinations add up: RGB with UPDATE_CENTER is 0x10 | 0x40
        /// = 0x50, and (flag &amp; RGB) != 0 tests for RGB.
        /// </summary>
        Cap_Key_None = 0,
        GENERAL = 0x1, General = GENERAL,
        DASHBOARD = 0x2, Dashboard = DASHBOARD,
        COOLER = 0x4,
        FAN_CONTROL = 0x8, FanControl = FAN_CONTROL,
        /// <summary>
        /// Because aliases share a value, ToString on 0x10 may print any of these names, while
        /// parsing any of them gives the same bit.
        /// </summary>
        RGB = 0x10, RGB_Fusion = RGB, Cap_Key_RGB = RGB, CAP_KEY_RGB_SYNC = RGB, Page_LEDSTRIP = RGB,
        RECOVERY = 0x20, Recovery = RECOVERY,
        UPDATE_CENTER = 0x40, Update_Center = UPDATE_CENTER, Update = UPDATE_CENTER, Page_ID_IXTELIO_Update = UPDATE_CENTER,
        KEYBOARD_TOOL = 0x80, Keyboard_Tool = KEYBOARD_TOOL,
        HW_INFO = 0x100,
        AURA_SYNC = 0x200, Macro = AURA_SYNC,
        SIDEKICK = 0x400, CAP_KEY_MONITOR = SIDEKICK,
        SSD_TOOL = 0x800,
        LCD = 0x1000,
        MOUSE_TOOL = 0x2000,
        AIB = 0x4000,
        bNotNecessaryForAll = 0x8000,
        AI_NEXUS = 0x10000, AiNexus = AI_NEXUS,
        WI_FI = 0x20000,
        Cap_Key_RGB_Mixed = 0x40000,
        Cap_Key_NC = 0x80000,
        Cap_Key_Fan = 0x100000,
        Cap_Key_Volume = 0x200000,
        Cap_Key_Profile = 0x400000,
        GCap_IXTELIO_CAPABILITY_DATA_LOGGING_CONTROL = 0x800000,
        GCap_IXTELIO_CAPABILITY_DEVICE_STATE = 0x1000000,
        Gaming_GIMATE_ENABLE = 0x2000000,
    }

    // Device categories (Device_Capability_Desp.Device_Category_ID). Members spelled several ways
    // are aliases.
    public enum Category_ID_Enum
    {
        /// <summary>
        /// ALL_Device is -1, outside the range 0 to 44 that single categories use.
        /// </summary>
        ALL_Device = -1,
        MotherBoard = 0, MB = MotherBoard, Mb_Coreware = MotherBoard,
        VGA = 1,
        Keyboard = 2,
        Mouse = 3,
        Headset = 4,
        Cooler = 5,
        AIOCooler = 6,
        Case = 7,
        MEMORY = 8,
        SSD_One = 9,
        PSU = 10,
        /// <summary>
        /// GBT_CATEGORY_MONITOR_RGB, which the monitor capability reports, has the same value 11 as
        /// Monitor.
        /// </summary>
        Monitor = 11, CATEGORY_GCCMonitor = Monitor, GBT_CATEGORY_MONITOR_RGB = Monitor,
        Speaker = 12,
        Webcam = 13,
        Sound_Card = 14, Sound_card = Sound_Card,
        USB_Hub = 15,
        UsbDongle = 16,
        USB_VGA = 17,
        Laptop = 18, PID_UPDATE = Laptop,
        VR = 19,
        SSD_GAMING_ROG = 20,
        Xplode_AV1 = 21,
        Xplode_AV2 = 22,
        Corsair = 23,
        Drivers = 24,
        Unknown_Devices = 25,
        Storage = 26, HID_STORAGE = Storage,
        Mouse_Pads = 27,
        Mouse_Splice = 28,
        Switches = 29,
        Applicance = 30,
        AC = 31,
        Steering_Wheel = 32,
        Gamepad = 33,
        Headset_Stand = 34,
        Desk = 35,
        Docking = 36,
        Ventilation_fan = 37,
        Desktop = 38,
        Tablet = 39,
        Desk_Lamp = 40,
        Laptop_Stand = 41,
        Controller = 42,
        Computer = 43,
        Network_Command_center = 44,
    }

    /// <summary>
    /// The values are explicit, so their numbers stay fixed if members are added or reordered.
    /// </summary>
    public enum UpdateType
    {
        UT_BIOS = 0, BIOSType = UT_BIOS,
        UT_Driver = 1,
        UT_App = 2,
        FW = 3, TYPE_FW = FW,
        UT_KEYBOARD = 4,
        SeparatePkg = 5,
        Others = 6,
    }

    public enum UpdateGroup
    {
        Bios = 0,
        System = 1, UG_System_Core = System,
        GBT_Plugin = 2, UpdateListGroup = GBT_Plugin,
    }

    public enum SetupStatus
    {
        /// <summary>
        /// Aliases of one status are the same value, so a switch can use only one of them as a case
        /// label.
        /// </summary>
        SETUP_READY = 0, SS_CanInstall = SETUP_READY, UnDone = SETUP_READY,
        SETUP_DOING = 1, SETUP_ING = SETUP_DOING, INPROGRESS = SETUP_DOING,
        COMPLETED = 2,
        SETUP_FAIL = 3,
    }

    // Step ids of UI_Args_Class.UI_ID.
    public enum UI_Ids
    {
        UI_BACKGROUND_100 = 100,
        UI_BACKGROUND_200 = 200,
    }

    /// <summary>
    /// There are no explicit values: members are numbered 0 to 3 in declaration order, so inserting
    /// one shifts those after it.
    /// </summary>
    public enum Capture_Lib_Cmd
    {
        Start_Capture,
        Start_Cycle_Pattern,
        Show_ui,
        Set_Color,
    }

    // Other names that callers use for the members above.
    public static class Support_Flag_Enum { public const Capability_Keys RGB_LED = Capability_Keys.RGB; }
    public static class EnumSupport_Flag { public const Capability_Keys DEVICE_CAP_DLT = Capability_Keys.RGB; }
    public static class Capability_flgs { public const Capability_Keys cap_Update = Capability_Keys.UPDATE_CENTER; }
    /// <summary>
    /// Category_ID.BODY equals Laptop, value 18, which is also PID_UPDATE.
    /// </summary>
    public static class Category_ID { public const Category_ID_Enum BODY = Category_ID_Enum.Laptop; }
    public static class IGBT_Device_Category { public const Category_ID_Enum Motherboard = Category_ID_Enum.MotherBoard; }
    public static class Enum_RGB_Util { }
}
