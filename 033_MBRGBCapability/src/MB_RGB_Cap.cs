/*
 * Exposes a motherboard RGB controller as a capability that a host drives with JSON command
 * strings. The constructor finds the assembly's folder and points LogFile at a log file there. It
 * then creates the RGB_Motherboard and, when that object reports a nonzero DevId, reads the board
 * and LED ids and picks a support flag from the DevId. Get_SetCapability parses each command into
 * an RGB_Command and dispatches on szCmd. Many cases store szParam in the motherboard's sInfo
 * before calling Apply, and results come back as strings in Ext_Desp. The correction commands
 * share iCorrStep, so color_see acts on whichever corr_step ran last.
 */
using System;
using System.Collections.Generic;

using GBT_Comm_Fun;
using System.Reflection;
using RgbMotherboard;
using RGBFI;
using RgbCommon;

namespace MB_RGB_Capability
{
    public class MB_RGB_Cap : IGBT_UWP_Capability_interface
    {
        //Capability flag 
        public int Support_Flag { get; }

        /// <summary>
        /// Directory that holds this assembly, without a trailing separator.
        /// </summary>
        private string CurrentPath = "";

        /// <summary>
        /// Last correction step run (1–3), or 0 before any; color_see passes it to WhatColorSee.
        /// </summary>
        int iCorrStep;
        /// <summary>
        /// Set only when DevId is nonzero; the init command reports it in hex.
        /// </summary>
        UInt64 uLedId;
        MBIdentify MB_Id;
        RGB_Motherboard rgbMB;
        List<Device_Capability_Desp> lstEventArgs = new List<Device_Capability_Desp>();

        public event GBT_Capability_Event_delegate Capability_Event;

        public MB_RGB_Cap()
        {
            // Stays 0 when DevId is 0 or is not one of the values listed in the switch below.
            Support_Flag = 0;
            Assembly objAssembly = Assembly.GetExecutingAssembly();

            CurrentPath = objAssembly.Location;
            // Cuts the path at the last separator, so "C:\app\lib.dll" becomes "C:\app".
            int iPos = CurrentPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            CurrentPath = CurrentPath.Substring(0, iPos);

            // LogFile writes here only if this file already exists in that folder.
            LogFile.m_logfile = CurrentPath + "\\MB_RGB_Capability_Log.txt";

            rgbMB = new RGB_Motherboard();

            if (rgbMB.DevId != 0)
            {
                MB_Id = (MBIdentify)rgbMB.GetMbId();
                uLedId = rgbMB.GetLedId64();

                // 0x01000001 and 0x01000002 give flag 0x10; 0x01000003 to 0x01000005 give 0x8000.
                switch (rgbMB.DevId)
                {
                    case 0x01000001:
                    case 0x01000002:
                        Support_Flag = 0x10;
                        break;
                    case 0x01000003:
                    case 0x01000004:
                    case 0x01000005:
                        Support_Flag = 0x8000;
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the same DevId test as the constructor: 0 means no supported board was found.
        /// </summary>
        public bool IsSupport()
        {
            if (rgbMB.DevId != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the command is handled; any exception raised inside is rethrown as an
        /// InvalidOperationException that carries only the original message.
        /// </summary>
        public bool Get_SetCapability(string Command, out Device_Capability_Desp retDesc)
        {
            bool bPass = true;
            string sRgbVal = "";

            // retDesc always comes back with an empty dictionary, even for commands that add no
            // entries.
            retDesc = new Device_Capability_Desp();
            retDesc.Ext_Desp = new Dictionary<string, string>();

            try
            {

                // szCmd selects the case below, and szParam carries its argument as a string.
                RGB_Command InCMD = (RGB_Command)GBT_Comm_Fun.Json_Fun.From_Json_String(Command, typeof(RGB_Command));

                switch (InCMD.szCmd)
                {
                    case "clear_param":
                        rgbMB.Apply(RgbCommon.RGB_Command_ID.CLEAR_LED_DATA_AND_KEY);
                        break;

                    case "corr_step1":
                        // szParam must be a decimal integer; it is cast to StripLight to pick the
                        // strip to correct.
                        int iLedIdx = int.Parse(InCMD.szParam);
                        rgbMB.PrepareCorrection((StripLight)iLedIdx);
                        rgbMB.CorrectionStep1();
                        iCorrStep = 1;
                        break;

                    case "corr_step2":
                        rgbMB.CorrectionStep2();
                        iCorrStep = 2;
                        break;

                    case "corr_step3":
                        rgbMB.CorrectionStep3();
                        iCorrStep = 3;
                        break;

                    case "color_see":
                        int iVal = int.Parse(InCMD.szParam);
                        rgbMB.WhatColorSee(iCorrStep, iVal);

                        // Only the answer to step 3 finishes the correction; answers after steps 1
                        // and 2 are just passed on.
                        if (iCorrStep == 3)
                        {
                            rgbMB.CorrectionDone();
                        }
                        break;

                    case "en_save_param":
                        // Both log calls go only to the file, because bShowMsg defaults to false.
                        LogFile.wrLog("[msg_529]: Receive 'en_save_para' cmd");
                        int iVal2 = int.Parse(InCMD.szParam);
                        rgbMB.save_led_parameters(iVal2);
                        LogFile.wrLog(string.Format("[msg_530]: Receive 'en_save_para' cmd, iVal = {0}, done.", iVal2));
                        break;

                    case "get_gen2_init_state":
                        retDesc.Ext_Desp.Add("gen2_init_state", rgbMB.GetGen2ScanState().ToString());
                        break;

                    case "get_digital_header_cfg":
                        retDesc.Ext_Desp.Add("digital_header_cfg", rgbMB.GetDStripCfg());
                        break;

                    case "init":
                        // On a board with DevId 0, this reports flag 0 along with the default
                        // led_id and mb_id.
                        retDesc.Support_Flag = this.Support_Flag;
                        retDesc.Device_ID = rgbMB.DevId;
                        retDesc.Device_Category_ID = 0;
                        retDesc.Device_Desp_Name = rgbMB.DeviceName;

                        retDesc.Ext_Desp.Add("model", rgbMB.DeviceName);
                        // Formatted as uppercase hex without a prefix, so 255 becomes "FF".
                        retDesc.Ext_Desp.Add("led_id", uLedId.ToString("X"));
                        // The enum's numeric value is written in decimal.
                        retDesc.Ext_Desp.Add("mb_id", ((int)MB_Id).ToString());
                        retDesc.Ext_Desp.Add("led_susp_opt", rgbMB.GetLedSuspOptItem());
                        retDesc.Ext_Desp.Add("mcu_type", rgbMB.GetMcuType().ToString());
                       
                        sRgbVal = rgbMB.GetLedSetting();
                        retDesc.Ext_Desp.Add("rgb_val", sRgbVal);

                        sRgbVal = rgbMB.GetLedLayoutInfo();
                        retDesc.Ext_Desp.Add("llay_info", sRgbVal);
                        retDesc.Ext_Desp.Add("supp_gen2_strip", rgbMB.Gen2StripSupported().ToString());
                        // The msdl_supp_state value is read from sInfo only after this Apply call,
                        // so the two lines must stay in this order.
                        rgbMB.Apply(RgbCommon.RGB_Command_ID.GET_MSDL_SUPP_STATE);
                        retDesc.Ext_Desp.Add("msdl_supp_state", rgbMB.sInfo);
                        break;

                    case "ntf_stop_scenes":
                        rgbMB.Apply(RgbCommon.RGB_Command_ID.STOP_ALL_EFFECT);
                        break;

                    case "set_adv":
                        // On DevId 0x01000002 this command does nothing. On other boards it
                        // applies COLOR, then SaveSetting(1) runs; set_adv_ns does the same
                        // without saving.
                        if (rgbMB.DevId != (0x01000002))
                        {
                            rgbMB.sInfo = InCMD.szParam;
                            rgbMB.Apply(RgbCommon.RGB_Command_ID.COLOR);
                            rgbMB.SaveSetting(1);
                        }
                        break;

                    case "set_adv_ns":
                        if (rgbMB.DevId != (0x01000002))
                        {
                            rgbMB.sInfo = InCMD.szParam;
                            rgbMB.Apply(RgbCommon.RGB_Command_ID.COLOR);
                        }
                        break;

                    case "set_adv2":
                        // Skipped on two DevIds; on other boards the parameter is applied through
                        // the RGB command id.
                        if (rgbMB.DevId != (0x01000002) && rgbMB.DevId != (0x01000003))
                        {
                            rgbMB.sInfo = InCMD.szParam;
                            rgbMB.Apply(RgbCommon.RGB_Command_ID.RGB);
                        }
                        break;

                    // Same as set_adv_ns, but with no DevId check.
                    case "set_all_rainbow":
                        rgbMB.sInfo = InCMD.szParam;
                        rgbMB.Apply(RgbCommon.RGB_Command_ID.COLOR);
                        break;

                    case "set_esy":
                        rgbMB.EasySetRGB(InCMD.szParam);
                        break;

                    case "set_msdl_supp_sta":
                        rgbMB.sInfo = InCMD.szParam;
                        rgbMB.Apply(RgbCommon.RGB_Command_ID.SET_MSDL_SUPP_STATE);
                        break;

                    case "set_wave1":
                        // Both wave commands apply szParam and then call SaveSetting(1), as
                        // set_adv does.
                        rgbMB.sInfo = InCMD.szParam;
                        rgbMB.Apply(RgbCommon.RGB_Command_ID.WAVE1);
                        rgbMB.SaveSetting(1);
                        break;

                    case "set_wave2":
                        rgbMB.sInfo = InCMD.szParam;
                        rgbMB.Apply(RgbCommon.RGB_Command_ID.WAVE2);
                        rgbMB.SaveSetting(1);
                        break;

                    case "set_sw_wave1":
                        rgbMB.Apply(RgbCommon.RGB_Command_ID.TRICOLOR_RAINBOW);
                        break;

                    case "set_led_susp_pwr_sta":
                        rgbMB.sInfo = InCMD.szParam;
                        rgbMB.Apply(RgbCommon.RGB_Command_ID.SET_LED_SUSP_PWR_STA);
                        break;

                    // Each scan phase is a separate command, so the host chooses which phases run
                    // and in what order.
                    case "scan_argb20_ph0":
                        rgbMB.Apply(RGB_Command_ID.START_GEN2_DEV_INIT);
                        break;

                    case "scan_argb20_ph1":
                        rgbMB.Apply(RGB_Command_ID.START_ARGB20_SCAN);
                        break;

                    case "scan_argb20_ph2":
                        rgbMB.Apply(RGB_Command_ID.START_ARGB20_BRIGHTNESS);
                        break;

                    case "scan_argb20_ph3":
                        rgbMB.Apply(RGB_Command_ID.START_ARGB20_IDN2CNT);
                        break;

                    case "scan_argb20_ph4":
                        rgbMB.Apply(RGB_Command_ID.START_ARGB20_BRIGHTNESS_POST);
                        break;

                    case "start_ph0_argb20_eff":
                        rgbMB.Apply(RGB_Command_ID.USE_SW_EFFECT_EX_TIMER);
                        break;

                    case "start_ph1_argb20_eff":
                        rgbMB.Apply(RGB_Command_ID.START_ARGB20_SW_EFF_PWR_OTPT);
                        break;

                    case "stop_all_eff_thd":
                        rgbMB.Apply(RGB_Command_ID.STOP_ALL_EFFECT_POWER_CONTROL);
                        break;

                    case "sync":
                        // szParam is parsed as hex, so "FF0000" gives 16711680 for every LED.
                        UInt32 uVal = Convert.ToUInt32(InCMD.szParam, 16);
                        rgbMB.SetAllLedColor(uVal);
                        break;

                    default:
                        // Unknown commands still return true, marked with a single "none" entry.
                        retDesc.Ext_Desp.Add("none", "none");
                        break;
                }
            }
            catch (Exception ex)
            {
                bPass = false;
                // The out descriptor gets a "none" entry before the exception is rethrown, which
                // drops the original exception type and stack trace.
                retDesc.Ext_Desp.Add("none", "none");
                throw new InvalidOperationException(ex.Message);
            }
            return bPass;
        }


        /// <summary>
        /// Raises Capability_Event with the list only when at least one handler is subscribed.
        /// </summary>
        private void Notify_Capability_Event(List<Device_Capability_Desp> _lstDCD)
        {
            if (Capability_Event != null)
                Capability_Event(_lstDCD);
        }

    }

}
