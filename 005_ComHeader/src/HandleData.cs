/*
 * Defines the plain data classes that ComData keeps single instances of. They record which app
 * pages the notebook offers, keyboard traits, fan-duty assignment, General-page toggles and
 * dashboard readings, and there is an event-args type that carries a keyboard brightness. The
 * classes hold values only and do no work. Each property's initializer is its value until
 * something assigns it.
 */
using System;

namespace ComHeader
{
    public class NbCapability
    {
        public bool Dashboard { get; set; }
        public bool FanControl { get; set; }
        public bool Recovery { get; set; }
        public bool Update { get; set; }
        /// <summary>
        /// General is the only capability that starts true; every other page stays off until it is
        /// set.
        /// </summary>
        public bool General { get; set; } = true;
        public bool Macro { get; set; }
        public bool KeyboardTool { get; set; }
        public bool RgbFusion { get; set; }

        public bool AiNexus { get; set; }

    }

    //Keyboard setting

    public class KeyboardSetting
    {
        /// <summary>
        /// Type is a public field rather than a property and starts as KeyboardType.Null. OnlyWhite
        /// and ThreeZoneKb are separate flags, and nothing here keeps them in step with Type.
        /// </summary>
        public KeyboardType Type;
        public bool Macro { get; set; } = true;
        public bool CapsLight { get; set; } = true;
        public bool OnlyWhite { get; set; }
        public bool ThreeZoneKb { get; set; }
    }

    public class FAN_ASSIGN
    {
        public ENUM_FAN_DUTY Fan1Duty { get; set; } = ENUM_FAN_DUTY.Fan1Duty;
        /// <summary>
        /// Fan2Duty also starts at Fan1Duty, so with the default Fan_Number of 2, both fans are
        /// assigned duty source 1 until changed.
        /// </summary>
        public ENUM_FAN_DUTY Fan2Duty { get; set; } = ENUM_FAN_DUTY.Fan1Duty;
        public ENUM_FAN_DUTY Fan3Duty { get; set; }
        public ENUM_FAN_DUTY Fan4Duty { get; set; }
        public int Fan_Number { get; set; } = 2;
    }

    // General Setting
    public class GeneralSetting
    {
        //上排
        public bool EyeCare { get; set; } = true;
        public bool Bluetooth { get; set; } = true;
        public bool Brightness { get; set; } = true;
        public bool ChargeMode { get; set; } = true;
        public bool DisplayOutput { get; set; } = true;

        //下排
        public bool NightLight { get; set; } = true;
        public bool NVCtrlPanel { get; set; } = true;
        public bool OsdSwitch { get; set; } = true;
        public bool PowerMode { get; set; } = true;
        public bool VolumeControl { get; set; } = true;
        public bool Wireless { get; set; } = true;

        //其他选项(设置页)
        public bool KBPowerSave { get; set; } = false;
        /// <summary>
        /// Every option in this group starts false, while both row groups above start true.
        /// </summary>
        public bool AutoPanelRefreshRate { get; set; } = false;
        public bool SystemAnimate { get; set; } = false;
        public bool Calculator { get; set; } = false;
        public bool DolbyFunction { get; set; } = false;
        /// <summary>
        /// The model ships the Dolby Access app, which the General page opens.
        /// </summary>
        public bool DolbyAccess { get; set; } = false;
        public bool DragonTool { get; set; } = false;
        public bool FunctionKeyLock { get; set; } = false;
        public bool MuxSwitch { get; set; } = false;
        public bool OledCare { get; set; } = false;
        public bool HddDisplayLight { get; set; } = false;

        public bool Xrite { get; set; } = false;

        public bool BatteryDisplayLight { get; set; } = false;
        public bool PowerDisplayLight { get; set; } = false;
        public bool TSP { get; set; } = false;

    }

    // dashboard
    public class Dashboard
    {
        #region CPU

        /// <summary>
        /// Each reading is text and starts as "-" until a value is written; the RAM figures below
        /// are doubles instead and start at 0.
        /// </summary>
        public string CpuFrequency { get; set; } = "-";
        public string CpuUtilization { get; set; } = "-";
        public string CpuFanRpm { get; set; } = "-";

        #endregion

        #region GPU

        public string GpuFrequency { get; set; } = "-";
        public string GpuUtilization { get; set; } = "-";
        public string GpuFanRpm { get; set; } = "-";

        #endregion

        #region RAM

        public string RamUtilization { get; set; } = "-";

        // GB
        public double RamTotal { get; set; }
        public double GpuRam { get; set; }
        public double RamUsed { get; set; }

        #endregion

    }

    // Keyboard Event
    public class KeyboardLedEventArgs : EventArgs
    {
        /// <summary>
        /// No range is enforced here; the value is passed through as given.
        /// </summary>
        public double Brightness { get; set; }
    }
}
