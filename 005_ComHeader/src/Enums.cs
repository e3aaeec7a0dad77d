/*
 * Declares the shared enumerations and two small interop structs that the program uses to describe
 * a notebook and its power state. They cover model, manufacturer, family, UI generation, keyboard
 * vendor and type, panel size, fan duty source, performance modes, factory test codes, and power
 * and battery status. Many enums give one number several names, so converting a value back to text
 * may show any of its aliases. For the same reason, a switch cannot list two aliases of one number
 * as separate cases. Members near 0x7FFF are placeholders that stay clear of real entries. The
 * power structs and enums follow the layouts and numbers of the Windows power-management API.
 */
using System;
using System.Runtime.InteropServices;

namespace ComHeader
{

    /// <summary>
    /// The values run 0 to 4 in order; nothing here maps them onto ENUM_POWER_GEAR or
    /// SystemPerformance.
    /// </summary>
    public enum BoostModes
    {
        PowerSaving=0,
        Balance=1,
        PowerGaming=2,
        Creative=3,
        Meeting=4
    }

    
    /// <summary>
    /// GEN1 through normal take 0 to 4, and NULL sits far above them as the value AiNexus.PowerGear
    /// starts with.
    /// </summary>
    public enum ENUM_POWER_GEAR:int
    {
        GEN1 = 0x0000,
        GEN2 = 0x0001,
        Auto = 0x0002,
        hiai = 0x0003,
        normal = 0x0004,
        NULL = 0x7FA5
    }

    /// <summary>
    /// Model IDs run without gaps from 0x0001 (MODEL_X7YD) to 0x012b (X691FL), one number per name,
    /// so each value converts back to exactly one name. A new model takes the next free number,
    /// 0x012c, and has to stay below the special entries that begin at 0x7FAA.
    /// </summary>
    public enum ENUM_MODEL_NAME : int
    {
        MODEL_X7YD  = 0x0001,
        MODEL_X7GYD = 0x0002,
        MODEL_X7GXD = 0x0003,
        MODEL_X7GKD = 0x0004,
        MODEL_P77YD = 0x0005,
        MODEL_P77XD = 0x0006,
        MODEL_X5PYD = 0x0007,
        MODEL_X5PXD = 0x0008,
        MODEL_X5PKD = 0x0009,
        MODEL_P75YD = 0x000a,
        MODEL_P75XD = 0x000b,
        MODEL_P75KD = 0x000c,
        MODEL_P5MYE = 0x000d,
        MODEL_P5MWE = 0x000e,
        MODEL_P5MXE = 0x000f,
        MODEL_P5MSE = 0x0010,
        MODEL_P5MKE = 0x0011,
        MODEL_X5MYE = 0x0012,
        MODEL_X5MWE = 0x0013,
        MODEL_X5MXE = 0x0014,
        MODEL_X5MSE = 0x0015,
        MODEL_X5MKE = 0x0016,
        MODEL_X5MME = 0x0017,
        MODEL_X5MGE = 0x0018,

        MODEL_P87YE5 = 0x0019,
        MODEL_P87XE5 = 0x001a,
        MODEL_P87KE5 = 0x001b,
        MODEL_P86YE5 = 0x001c,
        MODEL_P86XE5 = 0x001d,
        MODEL_P86KE5 = 0x001e,
        MODEL_X7PYE5 = 0x001f,

        MODEL_X7PXE5 = 0x0020,
        MODEL_X7PKE5 = 0x0021,
        MODEL_X7PYE4 = 0x0022,
        MODEL_X7PXE4 = 0x0023,
        MODEL_X7PKE4 = 0x0024,
        MODEL_X5PYE5 = 0x0025,
        MODEL_X5PWE5 = 0x0026,
        MODEL_X5PXE5 = 0x0027,
        MODEL_X5PSE5 = 0x0028,
        MODEL_X5PKE5 = 0x0029,
        MODEL_X5PYE4 = 0x002a,
        MODEL_X5PWE4 = 0x002b,
        MODEL_X5PXE4 = 0x002c,
        MODEL_X5PSE4 = 0x002d,
        MODEL_X5PKE4 = 0x002e,
        MODEL_P86YE4 = 0x002f,

        MODEL_P86XE4 = 0x0030,
        MODEL_P86KE4 = 0x0031,
        MODEL_X7PYES = 0x0032,
        MODEL_X7PXES = 0x0033,
        MODEL_P4EBGF = 0x0034,
        MODEL_P4EBMF = 0x0035,
        MODEL_P4EBKF = 0x0036,
        MODEL_P4EBSF = 0x0037,
        MODEL_P4EBFF = 0x0038,
        MODEL_X5PASF = 0x0039,
        MODEL_X5PAKF = 0x003a,
        MODEL_X5LBSF = 0x003b,
        MODEL_X5LBKF = 0x003c,
        MODEL_X5LBMF = 0x003d,
        MODEL_P6PBMF = 0x003e,
        MODEL_P6PBKF = 0x003f,

        MODEL_P6PBSF = 0x0040,
        MODEL_X7PAKF = 0x0041,
        MODEL_X7PASF = 0x0042,
        MODEL_X7XAXF = 0x0043,
        MODEL_X7XAZF = 0x0044,
        MODEL_X7LBSF = 0x0045,
        MODEL_X7LBKF = 0x0046,
        MODEL_X7LBMF = 0x0047,
        MODEL_X7PBXF = 0x0048,
        MODEL_X7PBZF = 0x0049,
        MODEL_P4E9GF = 0x004a,
        MODEL_P4E9MF = 0x004b,
        MODEL_X5L9SF = 0x004c,
        MODEL_X5L9KF = 0x004d,
        MODEL_X5L9MF = 0x004e,
        MODEL_X7L9SF = 0x004f,

        MODEL_X7L9KF = 0x0050,
        MODEL_X7L9MF = 0x0051,
        MODEL_X6LBSF = 0x0052,
        MODEL_X6LBKF = 0x0053,
        MODEL_X6LBMF = 0x0054,
        MODEL_X7E9KF = 0x0055,
        MODEL_X7E9MF = 0x0056,
        MODEL_X7E9GF = 0x0057,
        MODEL_X7EBKF = 0x0058,
        MODEL_X7EBMF = 0x0059,
        MODEL_X7EBGF = 0x005a,
        MODEL_X7XAZG = 0x005b,
        MODEL_X7XAXG = 0x005c,
        MODEL_X5PASG = 0x005d,
        MODEL_X5PAKG = 0x005e,
        MODEL_X7LBSG = 0x005f,

        MODEL_X7LBKG = 0x0060,
        MODEL_X5LBSG = 0x0061,
        MODEL_X5LBKG = 0x0062,
        MODEL_X5LBMG = 0x0063,
        MODEL_X6LASG = 0x0064,
        MODEL_X6LAKG = 0x0065,
        MODEL_X6L9SG = 0x0066,
        MODEL_X6L9KG = 0x0067,
        MODEL_X6L2SG = 0x0068,
        MODEL_X6L2KG = 0x0069,
        MODEL_AM6BZH = 0x006a,
        MODEL_AM6BYH = 0x006b,
        MODEL_AM6BXH = 0x006c,

        MODEL_AE6BWH = 0x006d,
        MODEL_AE6BVH = 0x006e,
        MODEL_AE6BTH = 0x006f,
        MODEL_AM8BZH = 0x0070,
        MODEL_AM8BYH = 0x0071,
        MODEL_AM8BXH = 0x0072,
        MODEL_EG6CWH = 0x0073,
        MODEL_EG6CMH = 0x0074,
        MODEL_EG6CVH = 0x0075,
        MODEL_EG6CTH = 0x0076,
        MODEL_EG6DWH = 0x0077,
        MODEL_EG6DMH = 0x0078,
        MODEL_EG6EWH = 0x0079,
        MODEL_EG6EVH = 0x007a,
        MODEL_EG61WH = 0x007b,
        MODEL_EG61VH = 0x007c,
        MODEL_EG61TH = 0x007d,
        MODEL_EG62WH = 0x007e,

        MODEL_GA6CWH = 0x007f,
        MODEL_GA6CMH = 0x0080,
        MODEL_GA6CVH = 0x0081,
        MODEL_GA6CTH = 0x0082,
        MODEL_GA6DWH = 0x0083,
        MODEL_GA6DMH = 0x0084,
        MODEL_GA6DVH = 0x0085,
        MODEL_GA6DTH = 0x0086,
        MODEL_GA63WH = 0x0087,
        MODEL_GA63VH = 0x0088,
        MODEL_GA63TH = 0x0089,
        MODEL_EG6DVH = 0x008a,
        MODEL_EG6DTH = 0x008b,
        MODEL_GA6CXH = 0x008c,
        MODEL_GA6DYH = 0x008d,
        MODEL_GA8CWH = 0x008e,

        MODEL_GA8CVH = 0x008f,
        MODEL_GA8CTH = 0x0090,
        MODEL_GA8DWH = 0x0091,
        MODEL_GA8DVH = 0x0092,
        MODEL_GA8DTH = 0x0093,
        MODEL_GA83WH = 0x0094,
        MODEL_GA83VH = 0x0095,
        MODEL_GA83TH = 0x0096,
        MODEL_GA6DXH = 0x0097,
        MODEL_AM66ZJ = 0x0098,
        MODEL_AM66YJ = 0x0099,
        MODEL_AM66XJ = 0x009a,
        MODEL_AM67ZJ = 0x009b,
        MODEL_AM67YJ = 0x009c,
        MODEL_AM67XJ = 0x009d,
        MODEL_AM68ZJ = 0x009e,
        MODEL_AM68YJ = 0x009f,

        MODEL_AM68XJ = 0x00a0,
        MODEL_AM86ZJ = 0x00a1,
        MODEL_AM86YJ = 0x00a2,
        MODEL_AM86XJ = 0x00a3,
        MODEL_AM87ZJ = 0x00a4,
        MODEL_AM87YJ = 0x00a5,
        MODEL_AM87XJ = 0x00a6,
        MODEL_AM88ZJ = 0x00a7,
        MODEL_AM88YJ = 0x00a8,
        MODEL_AM88XJ = 0x00a9,

        // The notebook plug-in's (013) names, from 0x00aa on.
        P563 = 0x00aa,
        P963 = 0x00ab,
        P370 = 0x00ac,
        P170 = 0x00ad,
        P375 = 0x00ae,
        P375v2 = 0x00af,
        N871 = 0x00b0,
        Hybrid = 0x00b1,
        AORUS_15K_SE3 = 0x00b2,
        Scorpio2 = 0x00b3,
        Scorpio2Pro = 0x00b4,
        X16_BKF = 0x00b5,
        X16_BSF = 0x00b6,
        X16_SAF = 0x00b7,
        AERO_5_YE = 0x00b8,
        AERO_5_WE = 0x00b9,
        AERO_5_XE = 0x00ba,
        AERO_5_SE = 0x00bb,
        AERO_5_KE = 0x00bc,
        AORUS_5_YE = 0x00bd,
        AORUS_5_WE = 0x00be,
        AORUS_5_XE = 0x00bf,
        AORUS_5_SE = 0x00c0,
        AORUS_5_KE = 0x00c1,
        AORUS_5_ME = 0x00c2,
        AORUS_5_GE = 0x00c3,
        AERO_17_YE5 = 0x00c4,
        AERO_17_XE5 = 0x00c5,
        AERO_17_KE5 = 0x00c6,
        AERO_16_YE5 = 0x00c7,
        AERO_16_XE5 = 0x00c8,
        AERO_16_KE5 = 0x00c9,
        AERO_16_YE4 = 0x00ca,
        AERO_16_XE4 = 0x00cb,
        AERO_16_KE4 = 0x00cc,
        AORUS_17_YE5 = 0x00cd,
        AORUS_17_XE5 = 0x00ce,
        AORUS_17_KE5 = 0x00cf,
        AORUS_17_YE4 = 0x00d0,
        AORUS_17_XE4 = 0x00d1,
        AORUS_17_KE4 = 0x00d2,
        AORUS_17_YES = 0x00d3,
        AORUS_17_XES = 0x00d4,
        AORUS_15_YE5 = 0x00d5,
        AORUS_15_WE5 = 0x00d6,
        AORUS_15_XE5 = 0x00d7,
        AORUS_15_SE5 = 0x00d8,
        AORUS_15_KE5 = 0x00d9,
        AORUS_15_YE4 = 0x00da,
        AORUS_15_WE4 = 0x00db,
        AORUS_15_XE4 = 0x00dc,
        AORUS_15_SE4 = 0x00dd,
        AORUS_15_KE4 = 0x00de,
        AORUS_17X_AZF = 0x00df,
        AORUS_17X_AXF = 0x00e0,
        AORUS_17X_ASF = 0x00e1,
        AORUS_17X_AKF = 0x00e2,
        AORUS_17H_BXF = 0x00e3,
        AORUS_15X_ASF = 0x00e4,
        AORUS_15X_AKF = 0x00e5,
        AORUS_15_9SF = 0x00e6,
        AORUS_15_BSF = 0x00e7,
        AORUS_15_9KF = 0x00e8,
        AORUS_15_BKF = 0x00e9,
        AORUS_15_9MF = 0x00ea,
        AORUS_15_BMF = 0x00eb,
        AORUS_17_9SF = 0x00ec,
        AORUS_17_BSF = 0x00ed,
        AORUS_17_9KF = 0x00ee,
        AORUS_17_BKF = 0x00ef,
        AORUS_17_9MF = 0x00f0,
        AORUS_17_BMF = 0x00f1,
        AERO_14_OLED_BGF = 0x00f2,
        AERO_14_OLED_9GF = 0x00f3,
        AERO_14_OLED_BMF = 0x00f4,
        AERO_14_OLED_9MF = 0x00f5,
        AERO_14_OLED_BKF = 0x00f6,
        AERO_14_OLED_BSF = 0x00f7,
        AERO_16_OLED_BMF = 0x00f8,
        AERO_16_OLED_BKF = 0x00f9,
        AERO_16_OLED_BSF = 0x00fa,
        AORUS_16_BSF = 0x00fb,
        AORUS_16_BKF = 0x00fc,
        AORUS_16_BMF = 0x00fd,
        AORUS_7_9KF = 0x00fe,
        AORUS_7_BKF = 0x00ff,
        AORUS_7_9MF = 0x0100,
        AORUS_7_BMF = 0x0101,
        AORUS_7_9GF = 0x0102,
        AORUS_7_BGF = 0x0103,
        AORUS_17X_AZG = 0x0104,
        AORUS_17X_AXG = 0x0105,
        AORUS_15X_ASG = 0x0106,
        AORUS_15X_AKG = 0x0107,
        AORUS_17_BSG = 0x0108,
        AORUS_17_BKG = 0x0109,
        AORUS_15_BSG = 0x010a,
        AORUS_15_BKG = 0x010b,
        AORUS_15_BMG = 0x010c,
        AORUS_16X_ASG = 0x010d,
        AORUS_16X_AKG = 0x010e,
        AORUS_16X_9SG = 0x010f,
        AORUS_16X_9KG = 0x0110,
        AORUS_16X_2SG = 0x0111,
        AORUS_16X_2KG = 0x0112,
        S96 = 0x0113,
        S966 = 0x0114,
        ML51_52 = 0x0115,
        VG_SELTEVIA_17_9KF = 0x0116,
        VG_SELTEVIA_17_9KF_RS = 0x0117,
        VG_SELTEVIA_16_9KG = 0x0118,
        VG_SELTEVIA_16_9KG_RS = 0x0119,
        VG_SELTEVIA_16_9KG_A7_P = 0x011a,
        VG_SELTEVIA_16_9KG_A7_S = 0x011b,
        VG_SELTEVIA_16_9KG_A7_P_Vtuber = 0x011c,
        VG_SELTEVIA_16_9KG_A7_S_Vtuber = 0x011d,
        VF_GENERAL = 0x011e,
        VF_A7 = 0x011f,
        X573FL = 0x0120,
        X581FL = 0x0121,
        X582FL = 0x0122,
        X583FL = 0x0123,
        X591FL = 0x0124,
        X592FL = 0x0125,
        X593FL = 0x0126,
        X651FL = 0x0127,
        X663FL = 0x0128,
        X671FL = 0x0129,
        X681FL = 0x012a,
        X691FL = 0x012b,


        /// <summary>
        /// Special entries stay well above the model range, with MODEL_MAX as the highest value.
        /// </summary>
        /// <summary>
        /// The notebook plug-in's answer for a model it does not drive.
        /// </summary>
        ModelnotSupport = 0x7FAA,
        MODEL_COMPUTEX_LUNAR14 = 0x7FAB,
        MODEL_P65XVA = 0x7FAC,
        /// <summary>
        /// This is the value ComData.ModelName holds until a model is detected.
        /// </summary>
        MODEL_UNKNOW = 0x7FAD,
        /// <summary>
        /// A range check such as value &lt; MODEL_MAX also accepts the special entries 0x7FAA to
        /// 0x7FAD, so real models are better bounded by the last model number.
        /// </summary>
        MODEL_MAX = 0x7FAE


    }



    /// <summary>
    /// Default and NORRANO are both 0, which is also what an unassigned MANUFACTURE field holds.
    /// </summary>
    public enum MANUFACTURE : int
    {

        NORRANO = 0,
        QUANTA = 1,
        CLEVO = 2,
        COMPAL = 3,
        Default = NORRANO
    }

    /// <summary>
    /// SELTEVIA and AORUS both equal FAMILY_AORUS (1), and AERO equals FAMILY_AERO (2), so once a
    /// value is stored these names cannot be told apart. FAMILY_UNKNOW is 0, so an unassigned field
    /// reads as unknown.
    /// </summary>
    public enum ENUM_FAMILY : int
    {

        FAMILY_UNKNOW                   = 0, 
        FAMILY_AORUS                    = 1,           
        FAMILY_AERO                     = 2,
        FAMILY_NORRANO_AERO            = 3,
        FAMILY_NORRANO_GAMING          = 4,
        SELTEVIA                       = FAMILY_AORUS,
        AORUS                          = FAMILY_AORUS,
        AERO                           = FAMILY_AERO
    }

    /// <summary>
    /// The members take 0 to 4 implicitly (Gen_E is 0 and Gen_J is 4, with no Gen_I), so inserting
    /// a member renumbers every later one. A zero-initialized field reads Gen_E, not NULL.
    /// </summary>
    public enum UiGeneration : int
    {
        Gen_E,

        Gen_F,

        Gen_G,

        Gen_H,

        Gen_J,

        NULL = 0x7FFF
    }

    public enum ENUM_KEYBOARD_VENDER : int
    {
        /// <summary>
        /// EC is 0, so an unset vendor reads as EC; KB_ITE and KB_CHICONY reuse 3 and 2.
        /// </summary>
        EC      = 0,  //  Brightness Control in EC
        SUNREX  = 1,
        IONE    = 2,
        ELE     = 3,
        /// <summary>
        /// The notebook plug-in registers an ITE-type keyboard as ELE and an iOne keyboard as
        /// IONE, and decodes their hotkey reports as KB_ITE and KB_CHICONY.
        /// </summary>
        KB_ITE      = ELE,
        KB_CHICONY  = IONE
    }

    /// <summary>
    /// The numbers do not follow screen size: Inch14 is 3 and Inch18 is 4, both above Inch17 at 2,
    /// so &lt; or &gt; on this enum does not order panels by size. Each alias takes the size it is
    /// assigned, and Inch18, VE and IT have no alias.
    /// </summary>
    public enum ENUM_PANEL :int
    {
        Inch15 = 0,
        Inch16 = 1,
        Inch17 = 2,
        Inch14 = 3,
        Inch18 = 4,
        VE = 5,
        IT = 6,
        Panel14 = Inch14, _14inch = Inch14, p14inch = Inch14,
        Panel15 = Inch15, ENU_15 = Inch15, ENUM_TYPE15 = Inch15,
        Panel16 = Inch16, _16inch = Inch16, ENU_16 = Inch16, ENUM_TYPE16 = Inch16, PANEL_16_NORMAL = Inch16,
        Panel17 = Inch17, ENUM_TYPE17 = Inch17
    }

    public enum FUNCTION_FN_F6 : int
    {
        /// <summary>
        /// MonitorOnOff is 0, so an unset field means the panel-off action and equals NotSupport.
        /// </summary>
        MonitorOnOff        = 0,
        LockWorkstation     = 1,
        /// <summary>
        /// Fn+F6 locks the workstation where the model supports it, else it turns the panel off.
        /// </summary>
        Support             = LockWorkstation,
        NotSupport          = MonitorOnOff
    }

    public enum ENUM_FAN_DUTY : int
    {
        /// <summary>
        /// NoFan is 0, so FAN_ASSIGN's Fan3Duty and Fan4Duty, which have no initializer, start as
        /// NoFan; each alias on a line shares that line's FanN number, for example CPU is 1.
        /// </summary>
        NoFan = 0,
        Fan1Duty = 1,
        Fan2Duty = 2,
        Fan3Duty = 3,
        Fan4Duty = 4,
        // The duty source of a fan as the notebook plug-in names it: CPU, GPU, fan 3, fan 4.
        NONE = NoFan,
        Duty1 = Fan1Duty, CPU = Fan1Duty,
        Duty2 = Fan2Duty, GPU = Fan2Duty,
        Duty3 = Fan3Duty, FAN3 = Fan3Duty,
        Duty4 = Fan4Duty, FAN4 = Fan4Duty
    }

    // FactoryAuto
    // GeneralSetting
    public enum FactoryAutoMain : int
    {
        /// <summary>
        /// General 1001 and Fan 1002 sit in a separate range from FactoryAutoSub, which starts at
        /// 2001, so the two enums' values never overlap.
        /// </summary>
        General = 1001,
        Fan = 1002

    }

    public enum FactoryAutoSub : int
    {
        /// <summary>
        /// After each explicit value, the following members count up by one, and SysPerEco simply
        /// continues from FanPower. Inserting a member in the middle shifts every later number and
        /// leaves the trailing value comments out of step.
        /// </summary>
        AiBoostToggle = 2001,
        AiBoostOff, // 2002
        AiBoostOn,  // 2003

        FanNormal = 2011,
        FanTurbo,   // 2012
        FanEco,     // 2013
        FanPower,   // 2014

        SysPerEco,          //  2015
        SysPerBalance,      //  2016
        SysPerPerformance   //  2017
    }

    // AI Switch
    public enum SystemPerformance : int
    {

        /// <summary>
        /// Eco, Balance and Performance line up in order with FactoryAutoSub's SysPerEco to
        /// SysPerPerformance (2015 to 2017), with a fixed offset of 2015 between each pair.
        /// </summary>
        Eco            = 0,
        Balance        = 1,
        Performance    = 2
    }

    /// <summary>
    /// Both delegates receive the new on/off state as a bool and return nothing, so any method with
    /// that shape can be attached.
    /// </summary>
    public delegate void btChange(bool bStatus);

    public delegate void wifiChange(bool bStatus);

    public enum KeyboardType : int
    {
        /// <summary>
        /// Null is 0, so a KeyboardSetting whose Type is never assigned reads as Null.
        /// </summary>
        Null        = 0,
        PerKeyRGB   = 1,
        OnlyWhite   = 2,
        ThreeZoneKb = 3,
        OneZoneRGB  = 4,
        OneZoneWhite = 5,
    }

    public enum SoundEffect : int
    {
        /// <summary>
        /// Null (0) is the value ComData.Sound starts with.
        /// </summary>
        Null = 0,
        Dts = 1,
        DolbyAccess = 2,
        DolbySettings = 3
    }

    // ref: https://learn.microsoft.com/en-us/windows/win32/power/power-management-enumerations

    // not from Native Header
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct POWERBROADCAST_SETTING
    {
        /// <summary>
        /// The layout matches Win32: a 16-byte GUID, a 4-byte DataLength, then the payload. Data
        /// holds only the first payload byte, so marshalling this struct from a notification
        /// pointer yields a single byte. A longer payload starts at offset 20 (16 + 4) and runs for
        /// DataLength bytes.
        /// </summary>
        public Guid PowerSetting;
        public uint DataLength;
        public byte Data;
    }

    // define value
    [Flags]
    public enum SYSTEM_POWER_CONDITION : int
    {
        /// <summary>
        /// The numbers match the Windows SYSTEM_POWER_CONDITION values; ComData.linePowerStatus
        /// uses 0 and 1 the same way.
        /// </summary>
        PoAc                = 0,
        PoDc                = 1,
        PoHot               = 2,
        PoConditionMaximum  = 3
    }

    [Flags]
    public enum PowerLineStatus : byte
    {
        /// <summary>
        /// These byte values follow the Windows AC line status field: 0 off mains, 1 on mains, 255
        /// unknown.
        /// </summary>
        Offline = 0,
        Online  = 1,
        Unknown = 0xFF
    }

    [Flags]
    public enum BatteryChargeStatus : byte
    {
        /// <summary>
        /// Unknown is 0xFF, which has every bit set, so a bit test such as HasFlag(Charging) is
        /// true for Unknown (0xFF &amp; 0x08 = 0x08); check for Unknown before testing single bits.
        /// A value of 0 has no name.
        /// </summary>
        High                = 1,
        Low                 = (1 << 1),
        Critical            = (1 << 2),
        Charging            = (1 << 3),
        NoSystemBattery     = (1 << 7),
        Unknown             = 0xFF
    }

    // not from Native Header
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct DiskInfo 
    {
        /// <summary>
        /// All four members are strings, including size and index, so any numeric comparison needs
        /// a parse first.
        /// </summary>
        public string ModelName         ;
        public string DiskSize          ;
        public string DiskIndex         ;
        public string DiskInterface     ;
    }
}
