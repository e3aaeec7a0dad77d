using System;
using System.Diagnostics;

namespace OSDSidekick
{
    /// <summary>
    /// Item ids of the settings page. An item that shows a monitor setting carries the feature id
    /// of that setting (the ItemID of its DDCBase entry), so the page sets it back under the same id;
    /// the others have ids of their own (150 to 159, 163 and 164) that no command uses.
    /// </summary>
    public enum EventID
    {
        Dash_Board = 24, Dash_GALLERY_MODE = 25, FN_OSD = 34, E6_FUN_SELECT = 43, PicModeReg = 44, KVM_WKEY = 45,
        APP_VOLUMN = 46, I2_OSD_CLOSE_DELAY = 48, SYS_GUIDE = 49, QUICK_SW = 50, DC_SWITCH = 55, FW_VERSION = 56,
        Dash_USB = 64, Dash_Picture = 65, Dash_Info = 66, Dash_Action = 67, Dash_PriInput = 68, Dash_SecInput = 69,
        Dash_Aspect = 70, Dash_HdrState = 71, Dash_Crosshair = 72, KVM_AutoActiveOpenKVM = 105, PBP_INPUT = 107,
        PBP_PARTNER_INPUT = 108, ACTIVE_NC = 133, ACTIVE_NC_LEVEL = 134, MIC_POSITION = 135,
        KVM_BK = 150, USBC_SPEED_CTRL, USBC_PD_CTRL, USBA_QCHG_CTRL, HighLight_Rate, KVM_SUPPORT, I2_OSD_LOCK_KEY,
        HOTKEY_SETTING, HOTKEY_AList, HOTKEY_BList, LOW_BLUE_MODE = 163, HOTKEY_CList,
    }

    /// <summary>
    /// Positions in a monitor's monitor_ddc list (DDCBase order) of the settings the page shows, and
    /// PicModeReg, the feature id of the picture mode. Settings these monitors do not have point at
    /// entry 33, the "Picture Mode " placeholder that no read changes, so they show 0.
    /// </summary>
    public enum DDC_Select
    {
        Q_Key_Flag = 32, KVM_BOOT_PORT = 33, TYPEC_Port_status = 33, USBC_PD_STATU = 33, USBA_Down_Ck = 33,
        ECO_mode_number_level = 33, AOC_QUE_Key = 33, OSD_LocateX = 33, CtrlKeyReg = 34, DDC_CI_STATUS = 35,
        OSD_Over_Time_2 = 37, UP_Side_Flag = 38, ReStart_CNT_REG = 39, PicModeReg = 44,
    }

    /// <summary>Picture-mode layouts (PictureModeType of hdmi_productid_model); 8 has no name.</summary>
    public enum picture_mode
    {
        Common_Mode = 0, Common_DCR = 1, FHD = 2, Arcade = 3, FPS = 5, FPS_LD = 6, FPS_LDHigh = 7, Common_Mode_EX = 9,
    }

    /// <summary>Noise-cancelling microphone library of a monitor.</summary>
    public enum ANC
    {
        None, IGO, Cmedia,
    }

    public static class MyHelper
    {
        private static PerformanceCounter cpu;

        /// <summary>Processor load of the whole machine in percent, as a number.</summary>
        public static string CurrentCPUusage
        {
            get
            {
                if (cpu == null)
                    cpu = new PerformanceCounter("Processor", "% Processor Time", "_Total");
                return Math.Round(cpu.NextValue()).ToString();
            }
        }
    }
}
