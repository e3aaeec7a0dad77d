/*
 * Handles a pattern choice for the motherboard RGB view and moves lighting data between the
 * on-screen controls, the scene store and saved profiles. PatterntChangHandler is the hub: under
 * LockObj1 it routes the chosen pattern by actPanel, either writing per-zone LED parameters and
 * repainting zone buttons, filling the scene boxes, or tagging the selected ARGB 2.0 ellipses.
 * Scene data goes from scenObj into the stkp_cus boxes through LoadScenes and back through
 * SetScenes, while ScnUcSelected and the SetScnUc setters keep the selected box in step with the
 * pattern, color and slider controls. GenerateProfile and ProfToLstParam convert between
 * lstLedParam plus the ARGB header effect configs and ProfileFormat lists, and the other profile
 * helpers pass index entries to m_profileManager or mirror them into ucProfCombobox. Brightness
 * and speed levels are stored at twice the slider value: the multi-zone path multiplies by 2 and
 * ScnUcSelected divides by 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;

using RgbCommon;
using Pattern_Args_Usercontrol;
using Color_Setting_Usercontrol;
using GBT_Comm_Fun;
using Pattern_But_Usercontrol;
using Microsoft.Win32;
using System.Windows.Shell;
using System.Windows.Threading;
using Norrano.IC.Profile;
using MB.TORDARA;
using System.Net.NetworkInformation;
using System.Linq.Expressions;
using System.Runtime.Hosting;
using MB_RGB_Capability;

namespace BraleLio
{
    /// <summary>
    /// ucRGB_Motherboard.xaml 的互動邏輯
    /// </summary>
    public partial class ucRGB_Motherboard : UserControl, GBT_Comm_Fun.IGBT_Usercontrol_Interface
    {
        /// <summary>
        /// Applies a pattern picked from the pattern buttons; iPatt is a RgbCommon.PatternType
        /// value passed as an int, and what it changes depends on which panel is active.
        /// </summary>
        private void PatterntChangHandler(int iPatt)
        {
            // The whole update runs under LockObj1, so the shared zone, wave and LED parameter
            // state is never changed by two pattern changes at once.
            lock (LockObj1)
            {
                if (actPanel == ActivePanel.MBZones)
                {
                    int index;

                    // Wave patterns only set WaveMode and leave lstLedParam alone, scenes and ARGB
                    // 2.0 switch to another panel, and every other pattern is written into the LED
                    // parameters of the selected zones.
                    switch ((RgbCommon.PatternType)iPatt)
                    {
                        case RgbCommon.PatternType.WAVE_STATIC:
                            // Each wave pattern maps to its own WaveMode value; a non-zero
                            // WaveMode later sends control to AssocWaveZone instead of the button
                            // repaint.
                            WaveMode = 0x01;
                            break;
                        case RgbCommon.PatternType.WAVE_BREATHING:
                            WaveMode = 0x02;
                            break;
                        case RgbCommon.PatternType.WAVE_RUNNING:
                            WaveMode = 0x04;
                            break;
                        case RgbCommon.PatternType.PATTERN_SCENES:
                            // The order matters here: the boxes are filled from the scene store
                            // first, then the panel is shown, its pattern buttons loaded, and box
                            // 0 selected so the controls show that box's settings.
                            LoadScenes();
                            SwitchPanel(ActivePanel.Scenes);
                            LoadPatternBtnForSceneMode();
                            ScnUcSelected(0);
                            break;
                        case RgbCommon.PatternType.PATTERN_ARGB20:
                            // Picks the canvas of the selected digital header; for a value outside
                            // 0 to 3 no panel is switched, but the ARGB 2.0 pattern buttons are
                            // still loaded and controls disabled.
                            switch (digiPHeader_Selected)
                            {
                                case 0:
                                    SwitchPanel(ActivePanel.ARGB20_PH0);
                                    LoadGen2UI(ref canv_argb20_ph0);
                                    break;
                                case 1:
                                    SwitchPanel(ActivePanel.ARGB20_PH1);
                                    LoadGen2UI(ref canv_argb20_ph1);
                                    break;
                                case 2:
                                    SwitchPanel(ActivePanel.ARGB20_PH2);
                                    LoadGen2UI(ref canv_argb20_ph2);
                                    break;
                                case 3:
                                    SwitchPanel(ActivePanel.ARGB20_PH3);
                                    LoadGen2UI(ref canv_argb20_ph3);
                                    break;
                            }
                            LoadPatternBtnForARGB20Func();
                            EnableControl(false);
                            break;
                        default:
                            // A plain pattern clears WaveMode, so the wave association below is
                            // skipped and RestorePreState runs.
                            WaveMode = 0x00;

                            // With zero or one zone selected, only that zone's entry changes; the
                            // area's iParaIdx redirects to a shared parameter slot when it is not
                            // -1, otherwise the zone index itself is used.
                            if (zone_sel_count < 2)
                            {
                                index = ((lstArea[zone_selected].iParaIdx == -1) ? zone_selected : lstArea[zone_selected].iParaIdx);
                                lstLedParam[index].ledMode = (int)iPatt;
                            }
                            else
                            {
                                // For a multi-selection the pattern is remembered in zones_mode
                                // and applied to every area whose iSelected is 1, using iZone as
                                // the fallback index when iParaIdx is -1.
                                zones_mode = iPatt;
                                foreach (AreaInfo ai in lstArea)
                                {
                                    if (ai.iSelected == 1)
                                    {
                                        index = ((ai.iParaIdx != -1) ? ai.iParaIdx : ai.iZone);
                                        lstLedParam[index].ledMode = (int)iPatt;

                                        // Only these four patterns take the shared zones_color;
                                        // other patterns keep each zone's existing ledColor0.
                                        switch ((RgbCommon.PatternType)iPatt)
                                        {
                                            case RgbCommon.PatternType.PATTERN_STATIC:
                                            case RgbCommon.PatternType.PATTERN_BREATHING:
                                            case RgbCommon.PatternType.PATTERN_COLOR_CYCLE:
                                            case RgbCommon.PatternType.PATTERN_MARQUEE:
                                                lstLedParam[index].ledColor0 = zones_color;
                                                break;
                                        }
                                        // Levels are stored doubled, so a slider brightness of 3
                                        // is saved as 6 and a speed of 2 as 4.
                                        lstLedParam[index].briLv = (int)(zones_briLv * 2);
                                        lstLedParam[index].spLv = (int)(zones_spLv * 2);
                                    }
                                }
                            }
                            break;
                    }
                    // Called for every pattern on this panel, including the scene and ARGB 2.0
                    // cases.
                    WriteWaveSetting();

                    // Scenes and ARGB 2.0 are excluded by value because WaveMode is not reset in
                    // those cases and may still hold a wave value from an earlier choice.
                    if (WaveMode != 0 && iPatt != (int)RgbCommon.PatternType.PATTERN_SCENES && iPatt != (int)RgbCommon.PatternType.PATTERN_ARGB20)
                    {
                        AssocWaveZone(true);
                    }
                    else
                    {
                        // Repaints each selected zone button with a brush for the new pattern;
                        // unselected areas keep their current look.
                        foreach (AreaInfo ai in lstArea)
                        {
                            // This index falls back to zone_selected rather than the area's own
                            // zone, so the single-selection color below comes from the selected
                            // zone's parameter slot.
                            index = ((ai.iParaIdx == -1) ? zone_selected : ai.iParaIdx);

                            switch (ai.iBtnType)
                            {
                                case 1:
                                    {
                                        BraleLio.myUserCtrl.ucBtnType1 _obj = this.uc_main_canvas.Children[ai.iColl_idx] as BraleLio.myUserCtrl.ucBtnType1;
                                        if (_obj != null && ai.iSelected == 1)
                                        {
                                            // A multi-selection paints every selected button with
                                            // the shared zones_color; a single selection paints
                                            // with that zone's stored ledColor0.
                                            if (zone_sel_count > 1)
                                            {
                                                var brush = GetBrush(ai.iBtnType, (RgbCommon.PatternType)iPatt, zones_color);
                                                _obj.SetStatus((RgbCommon.PatternType)iPatt, brush);
                                            }
                                            else
                                            {

                                                // For type 1 buttons, when the selected zone's
                                                // layout type is "0" or "7", a fixed color value is
                                                // used instead of the zone's stored color.
                                                if (lstLLayout[zone_selected].szlType == "0" || lstLLayout[zone_selected].szlType == "7")
                                                {
                                                    var brush = GetBrush(ai.iBtnType, (RgbCommon.PatternType)iPatt, 0xA0A0A0);
                                                    _obj.SetStatus((RgbCommon.PatternType)iPatt, brush);
                                                }
                                                else
                                                {
                                                    var brush = GetBrush(ai.iBtnType, (RgbCommon.PatternType)iPatt, lstLedParam[index].ledColor0);
                                                    _obj.SetStatus((RgbCommon.PatternType)iPatt, brush);
                                                }

                                            }
                                        }
                                    }
                                    break;
                                case 2:
                                    {
                                        BraleLio.myUserCtrl.ucBtnType2 _obj = this.uc_main_canvas.Children[ai.iColl_idx] as BraleLio.myUserCtrl.ucBtnType2;
                                        if (_obj != null && ai.iSelected == 1)
                                        {
                                            if (zone_sel_count > 1)
                                            {
                                                var brush = GetBrush(ai.iBtnType, (RgbCommon.PatternType)iPatt, zones_color);
                                                _obj.SetStatus((RgbCommon.PatternType)iPatt, brush);
                                            }
                                            else
                                            {

                                                var brush = GetBrush(ai.iBtnType, (RgbCommon.PatternType)iPatt, lstLedParam[index].ledColor0);
                                                _obj.SetStatus((RgbCommon.PatternType)iPatt, brush);
                                            }
                                        }
                                    }
                                    break;
                                case 3:
                                    {
                                        BraleLio.myUserCtrl.ucBtnType3 _obj = this.uc_main_canvas.Children[ai.iColl_idx] as BraleLio.myUserCtrl.ucBtnType3;
                                        if (_obj != null && ai.iSelected == 1)
                                        {
                                            if (zone_sel_count > 1)
                                            {
                                                var brush = GetBrush(ai.iBtnType, (RgbCommon.PatternType)iPatt, zones_color);
                                                _obj.SetStatus((RgbCommon.PatternType)iPatt, brush);
                                            }
                                            else
                                            {
                                                var brush = GetBrush(ai.iBtnType, (RgbCommon.PatternType)iPatt, lstLedParam[index].ledColor0);
                                                _obj.SetStatus((RgbCommon.PatternType)iPatt, brush);
                                            }
                                        }
                                    }
                                    break;
                                case 4:
                                    {
                                        BraleLio.myUserCtrl.ucBtnType4 _obj = this.uc_main_canvas.Children[ai.iColl_idx] as BraleLio.myUserCtrl.ucBtnType4;
                                        if (_obj != null && ai.iSelected == 1)
                                        {
                                            if (zone_sel_count > 1)
                                            {
                                                var brush = GetBrush(ai.iBtnType, (RgbCommon.PatternType)iPatt, zones_color);
                                                _obj.SetStatus((RgbCommon.PatternType)iPatt, brush);
                                            }
                                            else
                                            {
                                                var brush = GetBrush(ai.iBtnType, (RgbCommon.PatternType)iPatt, lstLedParam[index].ledColor0);
                                                _obj.SetStatus((RgbCommon.PatternType)iPatt, brush);
                                            }
                                        }
                                    }
                                    break;
                                case 5:
                                    {
                                        BraleLio.myUserCtrl.ucBtnType5 _obj = this.uc_main_canvas.Children[ai.iColl_idx] as BraleLio.myUserCtrl.ucBtnType5;
                                        if (_obj != null && ai.iSelected == 1)
                                        {
                                            if (zone_sel_count > 1)
                                            {
                                                var brush = GetBrush(ai.iBtnType, (RgbCommon.PatternType)iPatt, zones_color);
                                                _obj.SetStatus((RgbCommon.PatternType)iPatt, brush);
                                            }
                                            else
                                            {
                                                var brush = GetBrush(ai.iBtnType, (RgbCommon.PatternType)iPatt, lstLedParam[index].ledColor0);
                                                _obj.SetStatus((RgbCommon.PatternType)iPatt, brush);
                                            }
                                        }

                                    }
                                    break;
                            }
                        }
                    }

                    // The ARGB 2.0 case skips the RGB reload and LED effect write because its own
                    // panel handles the effect.
                    if (iPatt != (int)RgbCommon.PatternType.PATTERN_ARGB20)
                    {
                        // -1 stands for a multi-selection; otherwise the selected zone's layout
                        // type string is parsed to an int, so it must hold digits.
                        int iZone = ((zone_sel_count > 1) ? -1 : Int32.Parse(lstLLayout[zone_selected].szlType));
                        LoadRgbSetting(iZone);

                        // RestorePreState runs only for non-wave patterns, after LoadRgbSetting
                        // and before SetLedEffect sends the result.
                        if (WaveMode == 0)
                        {
                            RestorePreState(false);
                        }

                        SetLedEffect();
                    }
                }
                else if (actPanel == ActivePanel.Scenes)
                {
                    // On the scenes panel the pattern goes only to the currently selected scene
                    // box.
                    SetScnUcMode(iPatt);
                }
                else if (actPanel == ActivePanel.ARGB20_PH0)
                {
                    // lstSelectedEllUCs holds child indices into the header's canvas; each
                    // selected ellipse gets the new mode, and children that are not ucEllipse are
                    // skipped.
                    for (int i = 0; i < lstSelectedEllUCs.Count; i++)
                    {
                        int iChildId = lstSelectedEllUCs[i];
                        BraleLio.myUserCtrl.ucEllipse _obj = canv_argb20_ph0.Children[iChildId] as BraleLio.myUserCtrl.ucEllipse;
                        if (_obj != null)
                        {
                            _obj.iMode = iPatt;
                            canv_argb20_ph0.Children[iChildId] = _obj;
                        }
                    }
                    // The header's effect mode is updated once for all selected ellipses, then
                    // LoadDefaultARGB20Setting loads the defaults for that mode.
                    argbSetting.Mode = iPatt;
                    LoadDefaultARGB20Setting(iPatt);
                }
                else if (actPanel == ActivePanel.ARGB20_PH1)
                {
                    for (int i = 0; i < lstSelectedEllUCs.Count; i++)
                    {
                        int iChildId = lstSelectedEllUCs[i];
                        BraleLio.myUserCtrl.ucEllipse _obj = canv_argb20_ph1.Children[iChildId] as BraleLio.myUserCtrl.ucEllipse;
                        if (_obj != null)
                        {
                            _obj.iMode = iPatt;
                            canv_argb20_ph1.Children[iChildId] = _obj;
                        }
                    }
                    argbSetting.Mode = iPatt;
                    LoadDefaultARGB20Setting(iPatt);
                }
                else if (actPanel == ActivePanel.ARGB20_PH2)
                {
                    for (int i = 0; i < lstSelectedEllUCs.Count; i++)
                    {
                        int iChildId = lstSelectedEllUCs[i];
                        BraleLio.myUserCtrl.ucEllipse _obj = canv_argb20_ph2.Children[iChildId] as BraleLio.myUserCtrl.ucEllipse;
                        if (_obj != null)
                        {
                            _obj.iMode = iPatt;
                            canv_argb20_ph2.Children[iChildId] = _obj;
                        }
                    }
                    argbSetting.Mode = iPatt;
                    LoadDefaultARGB20Setting(iPatt);
                }
                else if (actPanel == ActivePanel.ARGB20_PH3)
                {
                    for (int i = 0; i < lstSelectedEllUCs.Count; i++)
                    {
                        int iChildId = lstSelectedEllUCs[i];
                        BraleLio.myUserCtrl.ucEllipse _obj = canv_argb20_ph3.Children[iChildId] as BraleLio.myUserCtrl.ucEllipse;
                        if (_obj != null)
                        {
                            _obj.iMode = iPatt;
                            canv_argb20_ph3.Children[iChildId] = _obj;
                        }
                    }
                    argbSetting.Mode = iPatt;
                    LoadDefaultARGB20Setting(iPatt);
                }
            }
        }

        /// <summary>
        /// Looks up the entry in lstLLayMapp whose zIdx equals _divis and returns its mapTo through
        /// real_divis; the first match wins.
        /// </summary>
        private void GetZoneMapping(int _divis, ref int real_divis)
        {
            // An empty mapping list yields -1; a non-empty list with no match leaves real_divis as
            // the caller set it.
            if (lstLLayMapp.Count == 0)
            {
                real_divis = -1;
                return;
            }

            foreach (RgbCommon.LED_LAYOUT ll in lstLLayMapp)
            {
                if (ll.zIdx == _divis)
                {
                    real_divis = ll.mapTo;
                    break;
                }
            }
        }

        private void LoadScenes()
        {
            int iTmp, iTmp2;
            int divis = -1;

            // A result of -1 from check_link_to means the selected zone itself is used for the
            // mapping lookup.
            iTmp = check_link_to(zone_selected);
            iTmp2 = (iTmp == -1) ? zone_selected : iTmp;

            // divis starts at -1, so both an empty mapping and a missing zone end as -1 before the
            // scene data is fetched.
            GetZoneMapping(iTmp2, ref divis);

            List<ScenesData_v2> lstTmp = scenObj.GetScenData(divis);

            // A null result leaves the scene boxes exactly as they were.
            if (lstTmp == null) return;

            // Entries are matched to boxes by child position, the same order SetScenes writes them
            // in, so lstTmp needs at least as many entries as stkp_cus has children.
            for (int i = 0; i < stkp_cus.Children.Count; i++)
            {
                myUserCtrl.ucCustBox _obj = stkp_cus.Children[i] as myUserCtrl.ucCustBox;
                if (_obj != null)
                {
                    _obj.lMode = lstTmp[i].scnMode;

                    // A disabled entry clears the box color with SetColor(0) instead of copying
                    // the stored color.
                    if (_obj.lMode == (int)RgbCommon.PatternType.PATTERN_DISABLE)
                    {
                        _obj.SetColor(0);
                    }
                    else
                    {
                        _obj.lColor = lstTmp[i].scnColor;
                    }
                    _obj.lSpLv = lstTmp[i].scnSpLv;
                    _obj.lBriLv = lstTmp[i].scnBriLv;

                    _obj.Peroid = lstTmp[i].scnTime;
                }
            }
        }
        /// <summary>
        /// Collects the mode, color, speed, brightness and period of each scene box, in child
        /// order, and hands the list to scenObj; children that are not ucCustBox are skipped.
        /// </summary>
        private void SetScenes()
        {
            List<RgbCommon.ScenesData_v2> lstScn = new List<ScenesData_v2>();

            for (int i = 0; i < stkp_cus.Children.Count; i++)
            {
                myUserCtrl.ucCustBox _obj = stkp_cus.Children[i] as myUserCtrl.ucCustBox;
                if (_obj != null)
                {
                    ScenesData_v2 _sdata = new ScenesData_v2();
                    _sdata.scnMode = _obj.lMode;
                    _sdata.scnColor = _obj.lColor;
                    _sdata.scnSpLv = _obj.lSpLv;
                    _sdata.scnBriLv = _obj.lBriLv;
                    _sdata.scnTime = _obj.Peroid;

                    lstScn.Add(_sdata);
                }
            }
            scenObj.SetScenData(lstScn);
        }

        /// <summary>
        /// Builds one ProfileFormat per lstLedParam entry, in the same order, and registers it
        /// under a fixed profile index entry; pCurrentConfigs is assigned even when the update
        /// returns false.
        /// </summary>
        private bool GenerateProfile(out List<ProfileFormat> pCurrentConfigs)
        {
            ICFileInfoIndex newGroup = null;
            pCurrentConfigs = new List<ProfileFormat>();

            for (int i = 0; i < lstLedParam.Count; i++)
            {
                ProfileFormat config = new ProfileFormat();
                // The saved wave mode is always 0, whatever WaveMode currently holds.
                config.waveMode = 0;

                config.ledMode = lstLedParam[i].ledMode;
                config.ledColor0 = lstLedParam[i].ledColor0;
                config.spLv = lstLedParam[i].spLv;
                config.briLv = lstLedParam[i].briLv;

                // Only the first entry carries the four ARGB header configs and effect settings;
                // every later entry gets empty strings, which ProfToLstParam treats as nothing to
                // restore.
                if (i == 0)
                {
                    config.DPh0_Cfg = aRGB20Infos.szStrip0Cfg;
                    config.DPh1_Cfg = aRGB20Infos.szStrip1Cfg;
                    config.DPh2_Cfg = aRGB20Infos.szStrip2Cfg;
                    config.DPh3_Cfg = aRGB20Infos.szStrip3Cfg;

                    config.DPh0_Setting = aRGB20Infos.szStrip0EffCfg;
                    config.DPh1_Setting = aRGB20Infos.szStrip1EffCfg;
                    config.DPh2_Setting = aRGB20Infos.szStrip2EffCfg;
                    config.DPh3_Setting = aRGB20Infos.szStrip3EffCfg;
                }
                else
                {
                    config.DPh0_Cfg = "";
                    config.DPh1_Cfg = "";
                    config.DPh2_Cfg = "";
                    config.DPh3_Cfg = "";

                    config.DPh0_Setting = "";
                    config.DPh1_Setting = "";
                    config.DPh2_Setting = "";
                    config.DPh3_Setting = "";
                }
                pCurrentConfigs.Add(config);
            }

            // The group always uses key index 0, so the description is "Profile 1"; it is marked
            // selected before being passed on.
            newGroup = new ICFileInfoIndex();
            newGroup.KeyIndex = 0;
            newGroup.APPIndex = ICAPPTypes.RGBFusion2;
            newGroup.Description = String.Format("Profile {0}", newGroup.KeyIndex + 1);
            newGroup.IsSelected = true;

            return UpdateProfileIndexTable(newGroup, pCurrentConfigs);
        }

        /// <summary>
        /// Mirrors profile index entries into ucProfCombobox and selects one; an empty list changes
        /// nothing.
        /// </summary>
        private void RefreshProfileInfos(List<ICFileInfoIndex> newUserConfiguration)
        {
            int oldPos = 0;
            int selectedIndex = 0;
            int addPos = 0;
            if (newUserConfiguration.Count == 0)
            {
                return;
            }

            // When the combobox already has entries, a match by primary key is updated in place
            // and a new entry is inserted before the last one, so with 3 entries a new item lands
            // at position 2 and the old last entry stays last.
            if (ucProfCombobox.Configurations.Count > 0)
            {
                foreach (ICFileInfoIndex item in newUserConfiguration)
                {
                    oldPos = ICFileInfoIndex.IndexOfPrimaryKey(ucProfCombobox.Configurations, item);
                    if (oldPos >= 0)
                    {
                        ucProfCombobox.Configurations[oldPos].KeyIndex = item.KeyIndex;
                        ucProfCombobox.Configurations[oldPos].APPIndex = item.APPIndex;
                        ucProfCombobox.Configurations[oldPos].Description = item.Description;
                        ucProfCombobox.Configurations[oldPos].CreatedTime = item.CreatedTime;
                        ucProfCombobox.Configurations[oldPos].IsSelected = item.IsSelected;
                    }
                    else
                    {
                        addPos = ucProfCombobox.Configurations.Count - 1;
                        ucProfCombobox.Configurations.Insert(addPos, (ICFileInfoIndex)item.Clone());
                    }
                }
            }
            else
            {
                // An empty combobox just receives clones of every entry in the given order.
                foreach (ICFileInfoIndex item in newUserConfiguration)
                {
                    ucProfCombobox.Configurations.Add((ICFileInfoIndex)item.Clone());
                }
            }

            // The selection comes from the IsSelected flags of the given list, falling back to 0
            // when none is set.
            selectedIndex = ICFileInfoIndex.IndexOfSelection(newUserConfiguration);
            if (selectedIndex < 0)
            {
                selectedIndex = 0;
            }
            // The flag is set before SelectedIndex is assigned, so any handler reacting to that
            // assignment sees it set.
            bTriggerBySetSelectedIndex = true;
            ucProfCombobox.SelectedIndex = selectedIndex;

            // The add button is only ever turned on here, once the combobox holds at least one
            // entry.
            if (!ucProfCombobox.IsEnabledAddButton)
            {
                ucProfCombobox.IsEnabledAddButton = ucProfCombobox.Configurations.Count > 0;
            }
        }

        /// <summary>
        /// Returns the manager's result for updating the stored entry.
        /// </summary>
        private bool UpdateDescription4ProfileIndexTable(ICFileInfoIndex targetItem)
        {
            return m_profileManager.UpdateGroup(targetItem);
        }

        /// <summary>
        /// Returns false without calling the manager when either item is null or m_profileManager
        /// is null; otherwise returns the manager's copy result.
        /// </summary>
        private bool CopyProfileIndexTable(ICFileInfoIndex sourceItem, ICFileInfoIndex destinationItem)
        {
            bool bResult = false;
            if (sourceItem == null || destinationItem == null)
            {
                return bResult;
            }
            if (m_profileManager == null)
            {
                return bResult;
            }
            bResult = m_profileManager.CopyGroup(sourceItem, destinationItem);

            return bResult;
        }

        /// <summary>
        /// Restores LED parameters from a profile, copying as many entries as both lists share;
        /// with 5 parameters and 3 profile entries only entries 0 to 2 change.
        /// </summary>
        private void ProfToLstParam(List<ProfileFormat> lstProf)
        {
            for (int i = 0; i < lstLedParam.Count; i++)
            {
                if (i >= lstProf.Count)
                {
                    break;
                }

                // WaveMode is overwritten on each pass, so the value from the last copied entry is
                // the one that remains.
                WaveMode = lstProf[i].waveMode;

                lstLedParam[i].ledMode = lstProf[i].ledMode;
                lstLedParam[i].ledColor0 = lstProf[i].ledColor0;
                lstLedParam[i].spLv = lstProf[i].spLv;
                lstLedParam[i].briLv = lstProf[i].briLv;

                // Header effect settings live only in entry 0, matching what GenerateProfile
                // writes.
                if (i == 0)
                {
                    // A header's saved effect is restored only when its saved config is non-empty
                    // and equals the current strip config and its setting is neither empty nor the
                    // text "null"; then it is parsed from JSON, kept in the field and written back
                    // to that header's JSON file, otherwise the current effect is left alone.
                    if (!string.IsNullOrEmpty(lstProf[i].DPh0_Cfg) && (lstProf[i].DPh0_Cfg == aRGB20Infos.szStrip0Cfg) &&
                        !string.IsNullOrEmpty(lstProf[i].DPh0_Setting) && (lstProf[i].DPh0_Setting != "null"))
                    {
                        aRGB20EffCfg_PH0 = (ARGB20EffCfg)GBT_Comm_Fun.Json_Fun.From_Json_String(lstProf[i].DPh0_Setting, typeof(ARGB20EffCfg));
                        object_to_jsonfile(aRGB20EffCfg_PH0, typeof(ARGB20EffCfg), jsFiles.ArgbG2Header0Setting);
                    }

                    if (!string.IsNullOrEmpty(lstProf[i].DPh1_Cfg) && (lstProf[i].DPh1_Cfg == aRGB20Infos.szStrip1Cfg) &&
                        !string.IsNullOrEmpty(lstProf[i].DPh1_Setting) && (lstProf[i].DPh1_Setting != "null"))
                    {
                        aRGB20EffCfg_PH1 = (ARGB20EffCfg)GBT_Comm_Fun.Json_Fun.From_Json_String(lstProf[i].DPh1_Setting, typeof(ARGB20EffCfg));
                        object_to_jsonfile(aRGB20EffCfg_PH1, typeof(ARGB20EffCfg), jsFiles.ArgbG2Header1Setting);
                    }

                    if (!string.IsNullOrEmpty(lstProf[i].DPh2_Cfg) && (lstProf[i].DPh2_Cfg == aRGB20Infos.szStrip2Cfg) &&
                        !string.IsNullOrEmpty(lstProf[i].DPh2_Setting) && (lstProf[i].DPh2_Setting != "null"))
                    {
                        aRGB20EffCfg_PH2 = (ARGB20EffCfg)GBT_Comm_Fun.Json_Fun.From_Json_String(lstProf[i].DPh2_Setting, typeof(ARGB20EffCfg));
                        object_to_jsonfile(aRGB20EffCfg_PH2, typeof(ARGB20EffCfg), jsFiles.ArgbG2Header2Setting);
                    }

                    if (!string.IsNullOrEmpty(lstProf[i].DPh3_Cfg) && (lstProf[i].DPh3_Cfg == aRGB20Infos.szStrip3Cfg) &&
                        !string.IsNullOrEmpty(lstProf[i].DPh3_Setting) && (lstProf[i].DPh3_Setting != "null"))
                    {
                        aRGB20EffCfg_PH3 = (ARGB20EffCfg)GBT_Comm_Fun.Json_Fun.From_Json_String(lstProf[i].DPh3_Setting, typeof(ARGB20EffCfg));
                        object_to_jsonfile(aRGB20EffCfg_PH3, typeof(ARGB20EffCfg), jsFiles.ArgbG2Header3Setting);
                    }
                }
            }
        }

        /// <summary>
        /// Removes each item through the manager, then marks currentItem selected and stores it;
        /// null or empty input, or a missing manager, returns false.
        /// </summary>
        private bool RemoveProfileIndexTable(ICFileInfoIndex currentItem, IList<ICFileInfoIndex> removeItems)
        {
            bool bResult = false;
            if (currentItem == null || removeItems == null || removeItems.Count == 0)
            {
                return bResult;
            }
            if (m_profileManager == null)
            {
                return bResult;
            }
            // The return values of the individual removals are not collected; only the final
            // update decides the result.
            foreach (ICFileInfoIndex item in removeItems)
            {
                m_profileManager.RemoveGroup(item);
            }
            currentItem.IsSelected = true;
            bResult = m_profileManager.UpdateGroup(currentItem);

            return bResult;
        }

        //  --------   get RGB capability info
        private void GBT_Capability_Event_Handler(Device_Capability_Desp Eventargs)
        {
            bool bSupport = Eventargs.Support_Flag != 0;
            int iIndex = Eventargs.Device_ID;
            int iCategory = Eventargs.Device_Category_ID;
            string szName = Eventargs.Device_Desp_Name;
        }

        //  ---- usercontrol selected
        private void ScnUcSelected(int iSel)
        {
            // Remembers the chosen box index, which SetScnUcMode and the other SetScnUc setters
            // use to find the box they change.
            scn_uc_selected = iSel;

            for (int i = 0; i < stkp_cus.Children.Count; i++)
            {
                myUserCtrl.ucCustBox _obj = stkp_cus.Children[i] as myUserCtrl.ucCustBox;

                if (_obj != null)
                {
                    // boxIndex is a string, so the number is compared as text; only the matching
                    // box is marked selected and all others are cleared.
                    _obj.bIsSelected = (_obj.boxIndex == iSel.ToString()) ? true : false;
                    if (_obj.bIsSelected)
                    {
                        Pattern_Obj.Set_But_Selected(_obj.lMode);
                        uint iColor = (uint)_obj.lColor;
                        // Stored levels are halved back to slider values, so a stored speed of 8
                        // shows as 4.
                        int iSpeedLv = _obj.lSpLv / 2;
                        int iBriLv = _obj.lBriLv / 2;
                        // Each pattern group enables its own control set; patterns not listed
                        // leave the enabled controls as they were.
                        switch ((RgbCommon.PatternType)_obj.lMode)
                        {
                            case RgbCommon.PatternType.PATTERN_STATIC:
                                EnableControl(6);
                                ColorPickerObj.SetColor(iColor);
                                B_Args.Value = iBriLv;
                                break;
                            case RgbCommon.PatternType.PATTERN_BREATHING:
                                EnableControl(5);
                                ColorPickerObj.SetColor(iColor);
                                S_Args.Value = iSpeedLv;
                                // Breathing always shows brightness 4 instead of the box's stored
                                // brightness.
                                B_Args.Value = 4;
                                break;
                            case RgbCommon.PatternType.PATTERN_COLOR_CYCLE:
                            case RgbCommon.PatternType.PATTERN_MARQUEE:
                            case RgbCommon.PatternType.PATTERN_RAINBOW:
                            case RgbCommon.PatternType.PATTERN_METEOR:
                            case RgbCommon.PatternType.PATTERN_COMET:
                            case RgbCommon.PatternType.PATTERN_STAR:
                                EnableControl(7);
                                ColorPickerObj.SetColor(iColor);
                                B_Args.Value = iBriLv;
                                S_Args.Value = iSpeedLv;
                                break;
                            case RgbCommon.PatternType.PATTERN_DISABLE:
                                EnableControl(0);
                                break;
                            case RgbCommon.PatternType.PATTERN_RANDOM:
                            case RgbCommon.PatternType.PATTERN_WAVE:
                            case RgbCommon.PatternType.PATTERN_RIPPLE:
                            case RgbCommon.PatternType.PATTERN_FLOW:
                            case RgbCommon.PatternType.PATTERN_DIGITAL_A:
                            case RgbCommon.PatternType.PATTERN_DIGITAL_B:
                                EnableControl(3);
                                B_Args.Value = iBriLv;
                                S_Args.Value = iSpeedLv;
                                break;
                        }
                    }

                    stkp_cus.Children[i] = _obj;
                }
            }
        }
        /// <summary>
        /// Sets the mode of the selected scene box and enables the controls for that pattern; the
        /// box's color and levels stay as they were.
        /// </summary>
        private void SetScnUcMode(int _m)
        {
            try
            {
                // A child that is not a ucCustBox, or an index outside the children, raises an
                // exception that is caught and logged below.
                myUserCtrl.ucCustBox _obj = stkp_cus.Children[scn_uc_selected] as myUserCtrl.ucCustBox;
                _obj.lMode = _m;
                switch ((RgbCommon.PatternType)_m)
                {
                    case RgbCommon.PatternType.PATTERN_STATIC:
                        EnableControl(6);
                        break;
                    case RgbCommon.PatternType.PATTERN_BREATHING:
                        EnableControl(5);
                        // Breathing sets the brightness slider to 4, as ScnUcSelected does for
                        // this pattern.
                        B_Args.Value = 4;
                        break;
                    case RgbCommon.PatternType.PATTERN_COLOR_CYCLE:
                    case RgbCommon.PatternType.PATTERN_MARQUEE:
                    case RgbCommon.PatternType.PATTERN_RAINBOW:
                    case RgbCommon.PatternType.PATTERN_METEOR:
                    case RgbCommon.PatternType.PATTERN_COMET:
                    case RgbCommon.PatternType.PATTERN_STAR:
                        EnableControl(7);
                        break;
                    case RgbCommon.PatternType.PATTERN_DISABLE:
                        EnableControl(0);
                        break;
                    case RgbCommon.PatternType.PATTERN_RANDOM:
                    case RgbCommon.PatternType.PATTERN_WAVE:
                    case RgbCommon.PatternType.PATTERN_RIPPLE:
                    case RgbCommon.PatternType.PATTERN_FLOW:
                    case RgbCommon.PatternType.PATTERN_DIGITAL_A:
                    case RgbCommon.PatternType.PATTERN_DIGITAL_B:
                        EnableControl(3);
                        break;
                }
            }
            catch (Exception e)
            {
                // Errors are only logged; the caller continues without knowing the mode was not
                // applied.
                LogFile.wrLog("[ex668]: SetScnUcMode(), " + e.Message, false);
            }
        }
        /// <summary>
        /// Stores a color on the selected scene box; failures are logged and not rethrown.
        /// </summary>
        private void SetScnUcColor(int _c)
        {
            try
            {
                myUserCtrl.ucCustBox _obj = stkp_cus.Children[scn_uc_selected] as myUserCtrl.ucCustBox;
                _obj.lColor = _c;
            }
            catch (Exception e)
            {
                LogFile.wrLog("[ex294]: SetScnUcColor(), " + e.Message, false);
            }
        }
        /// <summary>
        /// Stores the given speed level unchanged on the selected scene box; SetScenes saves it as
        /// is.
        /// </summary>
        private void SetScnUcSpLv(int _spLv)
        {
            try
            {
                myUserCtrl.ucCustBox _obj = stkp_cus.Children[scn_uc_selected] as myUserCtrl.ucCustBox;
                _obj.lSpLv = _spLv;
            }
            catch (Exception e)
            {
                LogFile.wrLog("[ex295]: SetScnUcSpLv(), " + e.Message, false);
            }
        }
        /// <summary>
        /// Stores the given brightness level unchanged on the selected scene box; failures are
        /// logged and not rethrown.
        /// </summary>
        private void SetScnUcBriLv(int _briLv)
        {
            try
            {
                myUserCtrl.ucCustBox _obj = stkp_cus.Children[scn_uc_selected] as myUserCtrl.ucCustBox;
                _obj.lBriLv = _briLv;
            }
            catch (Exception e)
            {
                LogFile.wrLog("[ex295]: SetScnUcBriLv(), " + e.Message, false);
            }
        }

        //  ======= For ARGB 2.0 functions ======================
        private bool GetExpColor(int iSn, List<RgbCommon.ExpectColor> expectColors, ref int _iColor)
        {
            // Finds the color whose serial-number list contains iSn; the first match wins, and
            // when none matches the method returns false and leaves _iColor unchanged.
            bool bChk = false;

            foreach (ExpectColor ec in expectColors)
            {
                if (ec.lstSN.Contains(iSn))
                {
                    bChk = true;
                    _iColor = ec.iColor;
                    break;
                }
            }
            return bChk;
        }
    }
}
