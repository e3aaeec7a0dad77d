/*
 * Keeps the motherboard RGB panel's LED effect state in step between screen, device and saved
 * settings. It paints the zone buttons on uc_main_canvas, reading either lstLedParam or the wave
 * association lists depending on WaveMode. It builds JSON RGB_Command messages and passes them to
 * rgbMB.Get_SetCapability, then mirrors what was applied into the profile manager and the XML
 * configuration. Each lstArea item carries a canvas child index, a button type from 1 to 5, a
 * selection flag and zone/parameter indices, and most methods walk lstArea with the same five-way
 * switch. Zones that share one parameter set are resolved through check_link_to or iParaIdx before
 * lstLedParam is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Controls;

using System.Xml;
using Norrano.IC.Profile;
using RgbCommon;
using MB_RGB_Capability;
using GBT_Comm_Fun;

namespace BraleLio
{
    public partial class ucRGB_Motherboard
    {
        /// <summary>
        /// Resets the pattern controls to defaults for the pattern number given, after marking that
        /// pattern's button as selected. The number is cast straight to PatternType, so a value
        /// outside the handled cases only selects the button and changes no control.
        /// </summary>
        private void LoadDefaultARGB20Setting(int _pattern_)
        {
            // Default color given to the picker by the patterns that take one; Off and the last
            // group below leave the picker untouched.
            uint uColor = 0x00FFFFFF;
            Pattern_Obj.Set_But_Selected(_pattern_);
            RgbCommon.PatternType pattern = (RgbCommon.PatternType)_pattern_;
            switch (pattern)
            {
                // Off disables every custom control and sets no color.
                case PatternType.Off:
                    EnableControl((int)RgbCommon.CtrlSeqType.CtrlNone);
                    break;
                case PatternType.StaticColor:
                    EnableControl((int)RgbCommon.CtrlSeqType.CtrlDir);
                    ColorPickerObj.SetColor(uColor);
                    break;
                case PatternType.Breathe:
                    EnableControl((int)RgbCommon.CtrlSeqType.CtrlSpeed);
                    ColorPickerObj.SetColor(uColor);
                    // Breathe is the only pattern that also resets B_Args, to 4.
                    B_Args.Value = 4;
                    break;
                // These six patterns share the speed-and-brightness control set and receive the
                // default color.
                case PatternType.CandleLight1:
                case PatternType.SpectrumRotationPlus:
                case PatternType.B14_ToBeExtended:
                case PatternType.WaterFall:
                case PatternType.SpectrumWaves:
                case PatternType.RainDrop:
                    EnableControl((int)RgbCommon.CtrlSeqType.CtrlSpBri);
                    ColorPickerObj.SetColor(uColor);
                    break;
                // These patterns enable every control but set no color.
                case PatternType.Rainbow:
                case PatternType.SpectrumRotationPlusB:
                case PatternType.B19:
                case PatternType.ColorCycle:
                case PatternType.B33:
                case PatternType.B34:
                    EnableControl((int)RgbCommon.CtrlSeqType.CtrlAll);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Paints a solid brush for uColor onto every selected zone button. Unselected zones and
        /// button types outside 1 to 5 are left unchanged, and a canvas child that is not the
        /// expected control type is skipped because the as-cast yields null.
        /// </summary>
        private void FillZoneColor(uint uColor)
        {
            System.Windows.Media.Brush SelectedBrush;
            // One brush is built and shared by all selected buttons.
            SelectedBrush = new System.Windows.Media.SolidColorBrush(Color_Setting_Usercontrol.Color_Fun.Int_To_Color(uColor));

            foreach (var item in lstArea)
            {
                if (item.iSelected == 1)
                {
                    UserControl zone_btn;
                    switch (item.iBtnType)
                    {
                        case 1:
                            myUserCtrl.ucBtnType1 btn1;
                        zone_btn = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType1;
                        if ((btn1 = zone_btn as myUserCtrl.ucBtnType1) != null)
                            {
                                btn1.FillRectColor(SelectedBrush);
                            }
                            break;
                        case 2:
                            myUserCtrl.ucBtnType2 btn2;
                        zone_btn = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType2;
                        if ((btn2 = zone_btn as myUserCtrl.ucBtnType2) != null)
                            {
                                btn2.FillRectColor(SelectedBrush);
                            }
                            break;
                        case 3:
                            myUserCtrl.ucBtnType3 btn3;
                        zone_btn = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType3;
                        if ((btn3 = zone_btn as myUserCtrl.ucBtnType3) != null)
                            {
                                btn3.FillRectColor(SelectedBrush);
                            }
                            break;
                        case 4:
                            myUserCtrl.ucBtnType4 btn4;
                        zone_btn = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType4;
                        if ((btn4 = zone_btn as myUserCtrl.ucBtnType4) != null)
                            {
                                btn4.FillRectColor(SelectedBrush);
                            }
                            break;
                        case 5:
                            myUserCtrl.ucBtnType5 btn5;
                        zone_btn = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType5;
                        if ((btn5 = zone_btn as myUserCtrl.ucBtnType5) != null)
                            {
                                btn5.FillRectColor(SelectedBrush);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Repaints every zone button from the current state, then resets the pattern buttons and
        /// disables the custom controls.
        /// </summary>
        private void UpdateUI()
        {
            int mapped_zone;
            int refer_zone;
            System.Windows.Media.Brush bkgBrush = null;
            // In a wave mode the look comes from the wave association lists through AssocWaveZone,
            // which also selects all zones; lstLedParam is not read in that case.
            if (WaveMode != (int)RgbCommon.WaveType.NoWave)
            {
                AssocWaveZone(bSelectAllZone:true);
            }
            else
            {
                foreach (var item in lstArea)
                {
                    // A zone in a linkage group reads its group's parameter entry, and an unlinked
                    // zone (-1) reads its own index. For example, if zone 3 is listed under
                    // iParamIdx 1, the button shows lstLedParam[1].
                    mapped_zone = check_link_to(item.iZone);
                    refer_zone = (mapped_zone == -1) ? item.iZone : mapped_zone;
                    RgbCommon.PatternType patt = (RgbCommon.PatternType)lstLedParam[refer_zone].ledMode;
                    switch (item.iBtnType)
                    {
                        case 1:
                            myUserCtrl.ucBtnType1 btn1;
                            if ((btn1 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType1) != null)
                            {
                                // GetBrush receives the button type together with the pattern and
                                // the first color of the entry chosen above.
                                bkgBrush = GetBrush(item.iBtnType, patt, lstLedParam[refer_zone].ledColor0);
                                btn1.SetStatus(patt, bkgBrush);
                            }
                            break;
                        case 2:
                            myUserCtrl.ucBtnType2 btn2;
                            if ((btn2 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType2) != null)
                            {
                                bkgBrush = GetBrush(item.iBtnType, patt, lstLedParam[refer_zone].ledColor0);
                                btn2.SetStatus(patt, bkgBrush);
                            }
                            break;
                        case 3:
                            myUserCtrl.ucBtnType3 btn3;
                            if ((btn3 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType3) != null)
                            {
                                bkgBrush = GetBrush(item.iBtnType, patt, lstLedParam[refer_zone].ledColor0);
                                btn3.SetStatus(patt, bkgBrush);
                            }
                            break;
                        case 4:
                            myUserCtrl.ucBtnType4 btn4;
                            if ((btn4 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType4) != null)
                            {
                                bkgBrush = GetBrush(item.iBtnType, patt, lstLedParam[refer_zone].ledColor0);
                                btn4.SetStatus(patt, bkgBrush);
                            }
                            break;
                        case 5:
                            myUserCtrl.ucBtnType5 btn5;
                            if ((btn5 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType5) != null)
                            {
                                bkgBrush = GetBrush(item.iBtnType, patt, lstLedParam[refer_zone].ledColor0);
                                btn5.SetStatus(patt, bkgBrush);
                            }
                            break;
                    }
                }
            }
            
            /// <summary>
            /// Always select the 1st button, and initialize controls for custom settings.
            /// </summary>
            LoadPatternBtn(1, -1);
            EnableControl((int)RgbCommon.CtrlSeqType.CtrlNone);
        }

        /// <summary>
        /// Looks up the wave pattern and color for one zone. Wave1 and SWWave read
        /// lstWaveAssocInfo1, Wave2 reads lstWaveAssocInfo2, and any other list id returns false.
        /// An empty list also returns false and leaves _patt and _color unchanged, so callers skip
        /// that button.
        /// </summary>
        private bool GetAssocSetting(int sel_Lst, int _zone, ref int _patt, ref int _color)
        {
            bool bStatus = true;
            int mapped_zone;
            int get_zone;
            switch (sel_Lst)
            {
                case (int)RgbCommon.WaveType.Wave1:
                case (int)RgbCommon.WaveType.SWWave:
                    if (lstWaveAssocInfo1.Count < 1)
                    {
                        return false;
                    }
                    // Linked zones are looked up by their group's parameter index, the same
                    // mapping UpdateUI uses.
                    mapped_zone = check_link_to(_zone);
                    get_zone = (mapped_zone == -1) ? _zone : mapped_zone;
                    WaveAssocInfo w1 = lstWaveAssocInfo1.Find(x => x.iZone == get_zone);
                    _patt = w1.iPattern;
                    _color = w1.iColor;
                    break;
                case (int)RgbCommon.WaveType.Wave2:
                    if (lstWaveAssocInfo2.Count < 1)
                    {
                        return false;
                    }
                    mapped_zone = check_link_to(_zone);
                    get_zone = (mapped_zone == -1) ? _zone : mapped_zone;
                    WaveAssocInfo w2 = lstWaveAssocInfo2.Find(x => x.iZone == get_zone);
                    _patt = w2.iPattern;
                    _color = w2.iColor;
                    break;
                default:
                    bStatus = false;
                    break;
            }
            return bStatus;
        }

        /// <summary>
        /// Returns the iParamIdx of the first linkage group whose zone list contains the zone. It
        /// returns -1 when there are no groups or none holds the zone. Groups are scanned in list
        /// order, so a zone listed in two groups maps to the earlier one.
        /// </summary>
        private int check_link_to(int zone)
        {
            int mapped_zone = -1;
            if (lstZLinkage.Count > 0)
            {
                for (int i = 0; i < lstZLinkage.Count; i++)
                {
                    var item = lstZLinkage[i];
                    if (item.lstLinkageZone.Contains(zone))
                    {
                        mapped_zone = item.iParamIdx;
                        break;
                    }
                }
            }
            return mapped_zone;
        }

        /// <summary>
        /// Paints every zone button with its wave pattern and color, after first disabling the
        /// custom controls, and selects all zones at the end unless told otherwise.
        /// </summary>
        private void AssocWaveZone(bool bSelectAllZone=true)
        {
            // _patt and _color are reused across all buttons. GetAssocSetting overwrites them on
            // each successful lookup, and a failed lookup leaves that button unpainted.
            int _patt = -1;
            int _color = -1;
            int sel_Lst;
            System.Windows.Media.Brush bkgBrush = null;
            EnableControl((int)RgbCommon.CtrlSeqType.CtrlNone);

            /// 
            /// Wave1 mode for gen 1 MB is not correct, 
            /// so temporarily I use wave2 mode instead.
            /// 
            if (MB_Id == RgbCommon.MBIdentify.MB_Gen_1 && uLedId == 0x34000FF && WaveMode == (int)RgbCommon.WaveType.Wave1)
            {
                sel_Lst = (int)RgbCommon.WaveType.Wave2;
            }
            else
            {
                sel_Lst = WaveMode;
            }

            foreach (var item in lstArea)
            {
                switch (item.iBtnType)
                {
                    case 1:
                        myUserCtrl.ucBtnType1 btn1;
                        // The && short-circuits, so the lookup runs only when the canvas child
                        // really is this button type. The zone passed in is the button's own
                        // mZone, not item.iZone.
                        if (((btn1 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType1) != null) &&
                            GetAssocSetting(sel_Lst, btn1.mZone, ref _patt, ref _color))
                        {
                            bkgBrush = GetBrush(item.iBtnType, (RgbCommon.PatternType)_patt, _color);
                            btn1.SetStatus((RgbCommon.PatternType)_patt, bkgBrush);
                        }
                        break;
                    case 2:
                        myUserCtrl.ucBtnType2 btn2;
                        if (((btn2 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType2) != null) &&
                            GetAssocSetting(sel_Lst, btn2.mZone, ref _patt, ref _color))
                        {
                            bkgBrush = GetBrush(item.iBtnType, (RgbCommon.PatternType)_patt, _color);
                            btn2.SetStatus((RgbCommon.PatternType)_patt, bkgBrush);
                        }
                        break;
                    case 3:
                        myUserCtrl.ucBtnType3 btn3;
                        if (((btn3 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType3) != null) &&
                            GetAssocSetting(sel_Lst, btn3.mZone, ref _patt, ref _color))
                        {
                            bkgBrush = GetBrush(item.iBtnType, (RgbCommon.PatternType)_patt, _color);
                            btn3.SetStatus((RgbCommon.PatternType)_patt, bkgBrush);
                        }
                        break;
                    case 4:
                        myUserCtrl.ucBtnType4 btn4;
                        if (((btn4 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType4) != null) &&
                            GetAssocSetting(sel_Lst, btn4.mZone, ref _patt, ref _color))
                        {
                            bkgBrush = GetBrush(item.iBtnType, (RgbCommon.PatternType)_patt, _color);
                            btn4.SetStatus((RgbCommon.PatternType)_patt, bkgBrush);
                        }
                        break;
                    case 5:
                        myUserCtrl.ucBtnType5 btn5;
                        if (((btn5 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType5) != null) &&
                            GetAssocSetting(sel_Lst, btn5.mZone, ref _patt, ref _color))
                        {
                            bkgBrush = GetBrush(item.iBtnType, (RgbCommon.PatternType)_patt, _color);
                            btn5.SetStatus((RgbCommon.PatternType)_patt, bkgBrush);
                        }
                        break;
                }
            }

            // UpdateUI and LoadLedEffect both pass true here.
            if (bSelectAllZone == true)
            {
                SelectAllZone();
            }
        }

        /// <summary>
        /// Repaints zone buttons from lstLedParam. By default selected zones keep their current
        /// look; passing bAllZones repaints them as well.
        /// </summary>
        private void RestorePreState(bool bAllZones = false)
        {
            System.Windows.Media.Brush bkgBrush;
            LEDParam param;
            foreach (var item in lstArea)
            {
                /// <summary>
                /// Avoid to recover the LEDs those were selected.
                /// </summary>
                if ((!bAllZones) && (item.iSelected == 1))
                {
                    continue;
                }

                // Layouts typed "0" or "7" are never repainted here, whatever bAllZones is.
                if ((lstLLayout[item.iZone].szlType == "0") ||
                    (lstLLayout[item.iZone].szlType == "7"))
                {
                    continue;
                }

                // An iParaIdx of -1 means the zone owns its entry; otherwise the shared entry is
                // used. For example, iZone 4 with iParaIdx 2 reads lstLedParam[2].
                int i = (item.iParaIdx==-1) ? item.iZone : item.iParaIdx;
                switch (item.iBtnType)
                {
                    case 1:
                        myUserCtrl.ucBtnType1 btn1;
                        if ((btn1 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType1) != null)
                        {
                            param = lstLedParam[i];
                            // B36 and B37 are turned into ColorCycle and written back to
                            // lstLedParam. Later commands that serialize lstLedParam, such as
                            // SetLedEffect, therefore send ColorCycle for that entry too.
                            if ((param.ledMode == (uint)RgbCommon.PatternType.B36) || (param.ledMode == (uint)RgbCommon.PatternType.B37))
                            {
                                param.ledMode = (int)RgbCommon.PatternType.ColorCycle;
                                lstLedParam[i] = param;
                            }
                            bkgBrush = GetBrush(item.iBtnType, (RgbCommon.PatternType)param.ledMode, param.ledColor0);
                            btn1.SetStatus((RgbCommon.PatternType)param.ledMode, bkgBrush);
                        }
                        break;
                    case 2:
                        myUserCtrl.ucBtnType2 btn2;
                        if ((btn2 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType2) != null)
                        {
                            param = lstLedParam[i];
                            if ((param.ledMode == (uint)RgbCommon.PatternType.B36) || (param.ledMode == (uint)RgbCommon.PatternType.B37))
                            {
                                param.ledMode = (int)RgbCommon.PatternType.ColorCycle;
                                lstLedParam[i] = param;
                            }
                            bkgBrush = GetBrush(item.iBtnType, (RgbCommon.PatternType)param.ledMode, param.ledColor0);
                            btn2.SetStatus((RgbCommon.PatternType)param.ledMode, bkgBrush);
                        }
                        break;
                    case 3:
                        myUserCtrl.ucBtnType3 btn3;
                        if ((btn3 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType3) != null)
                        {
                            param = lstLedParam[i];
                            if ((param.ledMode == (uint)RgbCommon.PatternType.B36) || (param.ledMode == (uint)RgbCommon.PatternType.B37))
                            {
                                param.ledMode = (int)RgbCommon.PatternType.ColorCycle;
                                lstLedParam[i] = param;
                            }
                            bkgBrush = GetBrush(item.iBtnType, (RgbCommon.PatternType)param.ledMode, param.ledColor0);
                            btn3.SetStatus((RgbCommon.PatternType)param.ledMode, bkgBrush);
                        }
                        break;
                    case 4:
                        myUserCtrl.ucBtnType4 btn4;
                        if ((btn4 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType4) != null)
                        {
                            param = lstLedParam[i];
                            if ((param.ledMode == (uint)RgbCommon.PatternType.B36) || (param.ledMode == (uint)RgbCommon.PatternType.B37))
                            {
                                param.ledMode = (int)RgbCommon.PatternType.ColorCycle;
                                lstLedParam[i] = param;
                            }
                            bkgBrush = GetBrush(item.iBtnType, (RgbCommon.PatternType)param.ledMode, param.ledColor0);
                            btn4.SetStatus((RgbCommon.PatternType)param.ledMode, bkgBrush);
                        }
                        break;
                    case 5:
                        myUserCtrl.ucBtnType5 btn5;
                        if ((btn5 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType5) != null)
                        {
                            param = lstLedParam[i];
                            if ((param.ledMode == (uint)RgbCommon.PatternType.B36) || (param.ledMode == (uint)RgbCommon.PatternType.B37))
                            {
                                param.ledMode = (int)RgbCommon.PatternType.ColorCycle;
                                lstLedParam[i] = param;
                            }
                            bkgBrush = GetBrush(item.iBtnType, (RgbCommon.PatternType)param.ledMode, param.ledColor0);
                            btn5.SetStatus((RgbCommon.PatternType)param.ledMode, bkgBrush);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Pushes lstLedParam to the device and then stores it in the profile. The command name
        /// follows WaveMode, with set_adv used for NoWave and any other value. The full parameter
        /// list is serialized as szParam in every mode.
        /// </summary>
        private void SetLedEffect()
        {
            RGB_Command pCommand = new RGB_Command();
            Device_Capability_Desp _devData = new Device_Capability_Desp();
            string szCmd;

            try
            {
                /// Set LED Effect, by G1 or G2.
                if(WaveMode == (int)WaveType.Wave1)
                {
                    pCommand.szCmd = "set_wave1";
                }
                else if (WaveMode == (int)WaveType.Wave2)
                {
                    pCommand.szCmd = "set_wave2";
                }
                else if (WaveMode == (int)WaveType.SWWave)
                {
                    pCommand.szCmd = "set_sw_wave1";
                }
                else
                {
                    pCommand.szCmd = "set_adv";
                }

                // The parameter list is embedded as a JSON string inside szParam, and the whole
                // command is serialized to JSON again before it is sent.
                pCommand.szParam = GBT_Comm_Fun.Json_Fun.Get_Json_String(lstLedParam, typeof(List<LEDParam>));
                szCmd = GBT_Comm_Fun.Json_Fun.Get_Json_String(pCommand, typeof(RGB_Command));
                rgbMB.Get_SetCapability(szCmd, out _devData);

                /// 
                /// profile interface 
                /// 
                UpdateProfile();

            }
            catch (Exception ex)
            {
                // Any exception from serialization, the device call or UpdateProfile ends here and
                // is only logged, so the caller never sees a failure.
                LogFile.wrLog("[ex582]: " + ex.Message);
            }
        }

        /// <summary>
        /// Logs lstLedParam and reloads wave settings unless bLoadFromProf is true. It then resends
        /// the current effect to the device, repaints wave zones when a wave mode is active, and
        /// finally clears the default flag in the XML file.
        /// </summary>
        private void LoadLedEffect(
            bool bLoadFromProf = false)
        {
            RGB_Command pCommand = new RGB_Command();
            Device_Capability_Desp _devData = new Device_Capability_Desp();

            Dump_lstLedParam();

            /// 
            /// Initialize zone and effect settings of Wave1 or Wave2.
            /// Skip initialization of these settings if it's called by command-line mode.
            /// 
            if (!bLoadFromProf)
            {
                // When loading from a profile, the command is built from the WaveMode and lists
                // already in memory.
                ReadWaveSetting();
            }

            // Only the set_adv case carries lstLedParam; the wave commands are sent without
            // assigning szParam.
            switch (WaveMode)
            {
                case (int)RgbCommon.WaveType.Wave1:
                    pCommand.szCmd = "set_wave1";
                    break;
                case (int)RgbCommon.WaveType.Wave2:
                    pCommand.szCmd = "set_wave2";
                    break;
                case (int)RgbCommon.WaveType.SWWave:
                    pCommand.szCmd = "set_sw_wave1";
                    break;
                default:
                    pCommand.szCmd = "set_adv";
                    pCommand.szParam = Json_Fun.Get_Json_String(lstLedParam, typeof(List<LEDParam>));
                    break;
            }
            string szCmd = Json_Fun.Get_Json_String(pCommand, typeof(RGB_Command));

            // There is no try block here, so a failure in serialization or in the device call
            // reaches the caller, unlike in SetLedEffect.
            rgbMB.Get_SetCapability(szCmd, out _devData);

            if (WaveMode != (int)RgbCommon.WaveType.NoWave)
            {
                AssocWaveZone(bSelectAllZone: true);
            }

            // Runs in every mode, after the command has been sent.
            ClearDefaultFlag();
        }

        /// <summary>
        /// Sends stop_all_eff_thd, waits briefly, then resends the current effect. In the non-wave
        /// case it sends set_adv_ns with a filtered copy of lstLedParam instead of set_adv.
        /// </summary>
        private void RestoreAdvLedEffect()
        {
            RGB_Command pCommand = new RGB_Command();
            Device_Capability_Desp _devData = new Device_Capability_Desp();

            SendCmd("stop_all_eff_thd", "", out _devData);

            // The predicate is always false, so this blocks for about 10 ms before the new
            // command; the braces that follow only open a scope.
            SpinWait.SpinUntil(() => false, 10);
            {
                switch (WaveMode)
                {
                    case (int)RgbCommon.WaveType.Wave1:
                        pCommand.szCmd = "set_wave1";
                        break;
                    case (int)RgbCommon.WaveType.Wave2:
                        pCommand.szCmd = "set_wave2";
                        break;
                    case (int)RgbCommon.WaveType.SWWave:
                        pCommand.szCmd = "set_sw_wave1";
                        break;
                    default:
                        // New LEDParam objects are built field by field, so the mode rewrite below
                        // changes only what is sent and never lstLedParam itself. Fields not
                        // copied here keep LEDParam's defaults in the copy.
                        var lstTmp = new List<LEDParam>();
                        foreach (var item in lstLedParam)
                        {
                            LEDParam lp = new LEDParam();
                            lp.ledColor0 = item.ledColor0;
                            lp.ledColor1 = item.ledColor1;
                            lp.ledColor2 = item.ledColor2;
                            lp.ledMode = item.ledMode;
                            lp.ledType = item.ledType;
                            lp.spLv = item.spLv;
                            lp.briLv = item.briLv;
                            lp.devIdx = item.devIdx;
                            lstTmp.Add(lp);
                        }

                        for (int i=0; i< lstTmp.Count; i++)
                        {
                            /// <summary>
                            /// The Effect settings at these indices can't be set again.
                            /// </summary>
                            if ((((lstTmp[i].ledMode > 11) && (lstTmp[i].ledMode < 22)) ||
                                (lstTmp[i].ledMode == 34) ||
                                (lstTmp[i].ledMode == 70) ||
                                (lstTmp[i].ledMode == 71)))
                            {
                                // Modes 12 to 21, 34, 70 and 71 are sent as ColorCycle. For
                                // example, a stored mode 15 goes out as ColorCycle, while 11 or 22
                                // is sent unchanged.
                                lstTmp[i].ledMode = (int)RgbCommon.PatternType.ColorCycle;
                            }
                            // Each entry's final mode is logged, whether or not it was rewritten.
                            LogFile.wrLog(string.Format("[msg_295]: RestoreAdvLedEffect(), lstTmp[{0}].ledMode = {1}", i, lstTmp[i].ledMode));
                        }

                        pCommand.szCmd = "set_adv_ns";
                        pCommand.szParam = Json_Fun.Get_Json_String(lstTmp, typeof(List<LEDParam>));
                        break;
                }

                string szCmd = Json_Fun.Get_Json_String(pCommand, typeof(RGB_Command));
                rgbMB.Get_SetCapability(szCmd, out _devData);
            }

        }

        /// <summary>
        /// Turns parameter saving on or off by sending en_save_param with "1" or "0"; the reply is
        /// not checked.
        /// </summary>
        private void EnableSaveLedParam(bool bEnable = true)
        {
            Device_Capability_Desp _devData;

            string szCmd;
            if (bEnable)
            {
                szCmd = "1";
            }
            else
            {
                szCmd = "0";
            }

            SendCmd("en_save_param", szCmd, out _devData);
        }

        /// <summary>
        /// Gives the pattern name used in log lines. The listed patterns map to their enum name,
        /// ColorCycle and Spectrum both log as "ColorCycle", and every other value, including B33,
        /// B34, B36 and B37, logs as "Unknown".
        /// </summary>
        private string get_led_mode_str(RgbCommon.PatternType _pt)
        {
            switch (_pt)
            {
                case PatternType.Off:
                case PatternType.StaticColor:
                case PatternType.Breathe:
                case PatternType.SpectrumRotationPlusB:
                case PatternType.CandleLight1:
                case PatternType.SpectrumRotationPlus:
                case PatternType.B14_ToBeExtended:
                case PatternType.WaterFall:
                case PatternType.Rainbow:
                case PatternType.B19:
                case PatternType.SpectrumWaves:
                case PatternType.RainDrop:
                case PatternType.CFans_SyncAll_Plus:
                case PatternType.CFans_SyncPart_Plus:
                    return _pt.ToString();
                case PatternType.ColorCycle:
                case PatternType.Spectrum:
                    return "ColorCycle";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Writes one log line per lstLedParam entry with its mode name, first color as eight hex
        /// digits, speed and brightness. For example, a ledColor0 of 0x00FFFFFF logs as 00FFFFFF.
        /// An empty list writes nothing.
        /// </summary>
        private void Dump_lstLedParam()
        {
            if (lstLedParam.Count < 1)
            {
                return;
            }

            for (int i = 0; i < lstLedParam.Count; i++)
            {
                string pattern_name = get_led_mode_str((PatternType)lstLedParam[i].ledMode);
                string sMsg = string.Format("lstLedParm[{0}].ledMode = {1}, color= {2}, spLv= {3}, briLv= {4}",
                    i, pattern_name, lstLedParam[i].ledColor0.ToString("X8"), lstLedParam[i].spLv, lstLedParam[i].briLv);
                LogFile.wrLog("[msg_584]: " + sMsg);
            }
        }

        /// <summary>
        /// Refills the caller's list with the profile index table. A null list is left as is;
        /// otherwise the list is emptied first, so with no profile manager the caller ends up with
        /// an empty list.
        /// </summary>
        private void RetrieveProfileIndexTable(ref List<ICFileInfoIndex> pUserConfiguration)
        {
            if (pUserConfiguration == null)
            {
                return;
            }

            if (pUserConfiguration.Count > 0)
            {
                pUserConfiguration.Clear();
            }

            if (m_profileManager == null)
            {
                return;
            }

            m_profileManager.Read(ref pUserConfiguration);
        }

        /// <summary>
        /// Reads one profile's configuration into pCurrentConfig, which is always a fresh list,
        /// even on failure. A null item or missing manager returns false without calling the
        /// manager.
        /// </summary>
        private bool RetrieveProfileConfig(ICFileInfoIndex sourceItem, out List<ProfileFormat> pCurrentConfig)
        {
            bool bSuccess = false;

            pCurrentConfig = new List<ProfileFormat>();
            if (sourceItem == null)
            {
                return bSuccess;
            }

            /// 
            /// Retrieve Profile by index.
            /// The LED setting will be overwritten by current profile.
            /// 
            if (m_profileManager == null)
            {
                return bSuccess;
            }

            bSuccess = m_profileManager.ReadProfile(sourceItem, ref pCurrentConfig);
            return bSuccess;
        }

        /// <summary>
        /// Adds newConfig under the given index entry through the profile manager. A null config or
        /// missing manager returns false, and newFileInfoIndex is passed on without a check.
        /// </summary>
        private bool UpdateProfileIndexTable(ICFileInfoIndex newFileInfoIndex, List<ProfileFormat> newConfig)
        {
            bool bSuccess = false;

            if (newConfig == null)
            {
                return bSuccess;
            }

            if (m_profileManager == null)
            {
                return bSuccess;
            }

            bSuccess = m_profileManager.Add(newFileInfoIndex, newConfig);
            return bSuccess;
        }

        /// <summary>
        /// Builds one profile entry per lstLedParam item, then stores the result as Configuration
        /// and in the profile manager under ProfileGroupSelection.
        /// </summary>
        private void UpdateProfile()
        {
            /// 
            /// Get lighting parameters from current LEDs.
            /// 
            List<ProfileFormat> newConfig = new List<ProfileFormat>();
            for (int i = 0; i < lstLedParam.Count; i++)
            {
                ProfileFormat newItem = new ProfileFormat();
                // waveMode is always written as 0 here, whatever WaveMode holds.
                newItem.waveMode = 0;
                newItem.ledMode = lstLedParam[i].ledMode;
                newItem.ledColor0 = lstLedParam[i].ledColor0;
                newItem.spLv = lstLedParam[i].spLv;
                newItem.briLv = lstLedParam[i].briLv;
                // Only the first entry carries the four strip configuration strings and four strip
                // effect strings from aRGB20Infos; later entries get empty strings.
                newItem.DPh0_Cfg = (i == 0) ? aRGB20Infos.szStrip0Cfg : "";
                newItem.DPh1_Cfg = (i == 0) ? aRGB20Infos.szStrip1Cfg : "";
                newItem.DPh2_Cfg = (i == 0) ? aRGB20Infos.szStrip2Cfg : "";
                newItem.DPh3_Cfg = (i == 0) ? aRGB20Infos.szStrip3Cfg : "";
                newItem.DPh0_Setting = (i == 0) ? aRGB20Infos.szStrip0EffCfg : "";
                newItem.DPh1_Setting = (i == 0) ? aRGB20Infos.szStrip1EffCfg : "";
                newItem.DPh2_Setting = (i == 0) ? aRGB20Infos.szStrip2EffCfg : "";
                newItem.DPh3_Setting = (i == 0) ? aRGB20Infos.szStrip3EffCfg : "";
                newConfig.Add(newItem);
            }

            /// 
            /// Update Calendar profile base on ProfileGroupSelection.
            /// 
            var sourceItem = ProfileGroupSelection;
            // With no selection, the built list is discarded and neither Configuration nor the
            // profile store changes. Otherwise Configuration gets its own list through ToList
            // before the profile store is updated.
            if (sourceItem == null)
            {
                return;
            }

            /// 
            /// Update Configuration.
            /// 
            Configuration = newConfig.ToList();

            /// 
            /// Update all profiles.
            /// 
            UpdateProfileIndexTable(sourceItem, newConfig);
        }

        /// <summary>
        /// Writes the current WaveMode into the lights element's wave attribute and sets
        /// mb_config's default attribute to "0". It prefers usdata2Xml and falls back to CfgXml;
        /// with neither file present it logs and returns.
        /// </summary>
        private void ClearDefaultFlag()
        {
            string xmlFile = usdata2Xml;
            XmlDocument xmlDoc = new XmlDocument();
            if (!File.Exists(xmlFile))
            {
                if (!File.Exists(CfgXml))
                {
                    LogFile.wrLog(string.Format("[warr_6482]: WriteWaveSetting(), both usdata2Xml.xml and rgbcfg.xml are not found."));
                    return;
                }
                else
                {
                    xmlFile = CfgXml;
                }
            }

            try
            {
                xmlDoc.Load(xmlFile);
                // SelectSingleNode returns null for a missing path, so a file without these
                // elements throws here and the failure is only logged. The file is saved only
                // after both attributes are set.
                xmlDoc.SelectSingleNode("html/lights").Attributes["wave"].Value = WaveMode.ToString();
                xmlDoc.SelectSingleNode("html/mb_config").Attributes["default"].Value = "0";
                xmlDoc.Save(xmlFile);
            }
            catch (Exception ex)
            {
                LogFile.wrLog(string.Format("[ex3579]: WriteWaveSetting(), {0}", ex.Message));
            }
        }

        /// <summary>
        /// Sends clear_param with an empty parameter to the device; exceptions are logged and not
        /// passed on.
        /// </summary>
        private void ClearLedParam()
        {
            RGB_Command pCommand = new RGB_Command();
            Device_Capability_Desp _devData = new Device_Capability_Desp();

            pCommand.szCmd = "clear_param";
            pCommand.szParam = "";

            try
            {
                string szCmd = Json_Fun.Get_Json_String(pCommand, typeof(RGB_Command));
                rgbMB.Get_SetCapability(szCmd, out _devData);
            }
            catch (Exception ex)
            {
                LogFile.wrLog(string.Format("[ex863]: ClearLedParam(), {0}", ex.Message));
            }
        }

        /// <summary>
        /// Returns the whole file text, or an empty string when the file is missing or cannot be
        /// read. Callers cannot tell those cases apart from an empty file.
        /// </summary>
        private string GetTextFromJsonFile(string JsFile)
        {
            string configText = "";
            if (File.Exists(JsFile))
            {
                try
                {
                    configText = File.ReadAllText(JsFile);
                }
                catch (Exception ex)
                {
                    LogFile.wrLog(string.Format("[ex589]: GetTextFromJosnFile(), {0}", ex.Message));
                }
            }
            return configText;
        }

        /// <summary>
        /// Parses sLedSuspOptItem, a comma-terminated list of text#text items, into
        /// dicLedSuspOptItem. Each item is lowercased, then the part after '#' becomes the key and
        /// the part before it the value. For example, "A#5,b#10," adds 5→a and 10→b.
        /// </summary>
        private void GetLedSuspData()
        {
            int sidx = 0, eidx = 0;
            string[] suspOptItems;
            List<string> lstItems = new List<string>();
            if (string.IsNullOrEmpty(sLedSuspOptItem) || string.IsNullOrWhiteSpace(sLedSuspOptItem))
            {
                return ;
            }
            // Only text followed by a comma is collected, so a final item with no trailing comma
            // is not added.
            while ((eidx = sLedSuspOptItem.IndexOf(',', sidx)) != -1)
            {
                string item = sLedSuspOptItem.Substring(sidx, eidx - sidx);
                lstItems.Add(item.ToLower());
                // Moves the search start past the comma; eidx gets the same value but is replaced
                // by the next IndexOf.
                sidx = eidx= eidx + 1;
            }
            suspOptItems = lstItems.ToArray();

            foreach (var item in suspOptItems)
            {
                eidx = item.IndexOf('#');
                string _s = item.Substring(0, eidx);
                // ++eidx steps over the '#', so the key is everything after the first '#' in the
                // item.
                string _dly = item.Substring(++eidx);
                dicLedSuspOptItem.Add(_dly, _s);
            }
        }

        /// <summary>
        /// Repaints all selected zone buttons with the pattern of the zone at zone_selected and a
        /// rainbow gradient from the control's resources. Types 1 and 5 get the vertical brush, and
        /// types 2 to 4 get the horizontal one.
        /// </summary>
        private void SetUcBtnState()
        {
            int zone_idx;
            int patt_idx;

            System.Windows.Media.Brush selected_bkg = null;
            System.Windows.Media.LinearGradientBrush brush_h = (System.Windows.Media.LinearGradientBrush)this.FindResource("rainbow_brush_h");
            System.Windows.Media.LinearGradientBrush brush_v = (System.Windows.Media.LinearGradientBrush)this.FindResource("rainbow_brush_v");

            // zone_selected indexes lstArea, and its iParaIdx, when not -1, redirects to the
            // shared entry. For example, zone_selected 2 with iParaIdx 0 takes its pattern from
            // lstLedParam[0].
            zone_idx = (lstArea[zone_selected].iParaIdx != -1) ? lstArea[zone_selected].iParaIdx : zone_selected;
            // Every selected button gets this one pattern rather than its own stored mode.
            patt_idx = (int)lstLedParam[zone_idx].ledMode;

            foreach (var item in lstArea)
            {
                if (item.iSelected == 1)
                {
                    switch (item.iBtnType)
                    {
                        case 1:
                            myUserCtrl.ucBtnType1 btn1;
                            if ((btn1 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType1) != null)
                            {
                                selected_bkg = brush_v;
                                btn1.SetStatus((RgbCommon.PatternType)patt_idx, selected_bkg);
                            }
                            break;
                        case 2:
                            myUserCtrl.ucBtnType2 btn2;
                            if ((btn2 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType2) != null)
                            {
                                selected_bkg = brush_h;
                                btn2.SetStatus((RgbCommon.PatternType)patt_idx, selected_bkg);
                            }
                            break;
                        case 3:
                            myUserCtrl.ucBtnType3 btn3;
                            if ((btn3 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType3) != null)
                            {
                                selected_bkg = brush_h;
                                btn3.SetStatus((RgbCommon.PatternType)patt_idx, selected_bkg);
                            }
                            break;
                        case 4:
                            myUserCtrl.ucBtnType4 btn4;
                            if ((btn4 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType4) != null)
                            {
                                selected_bkg = brush_h;
                                btn4.SetStatus((RgbCommon.PatternType)patt_idx, selected_bkg);
                            }
                            break;
                        case 5:
                            myUserCtrl.ucBtnType5 btn5;
                            if ((btn5 = uc_main_canvas.Children[item.iColl_idx] as myUserCtrl.ucBtnType5) != null)
                            {
                                selected_bkg = brush_v;
                                btn5.SetStatus((RgbCommon.PatternType)patt_idx, selected_bkg);
                            }
                            break;
                    }
                }
            }
        }
    }
}
