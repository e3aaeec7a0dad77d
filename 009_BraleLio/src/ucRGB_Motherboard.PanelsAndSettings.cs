/*
 * Rebuilds the lighting page of a motherboard RGB control whenever the user changes view, zone or
 * device type. SwitchPanel sets which panel and which buttons are visible. The LoadPatternBtn
 * family fills the shared lstPattBtn list of effect buttons and hands it to Pattern_Obj. The two
 * LoadRgbSetting overloads then mark one button as selected and turn the colour, speed and
 * brightness controls on or off for it. ProcLinkage and ChangeImg keep the zone buttons on
 * uc_main_canvas in step with the current selection. The XML helpers read and write settings,
 * using usdata2Xml when that file exists and CfgXml otherwise, so a read and a later write touch
 * the same file.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using RgbCommon;
using Norrano.IC.Profile;
using BraleLio.myUserCtrl;

using Color_Setting_Usercontrol;
using Pattern_But_Usercontrol;
using Pattern_Args_Usercontrol;
using GBT_Comm_Fun;

namespace BraleLio
{
    /// <summary>
    /// Interaction logic for ucRGB_Motherboard.xaml
    /// </summary>
    public partial class ucRGB_Motherboard : UserControl, IGBT_Usercontrol_Interface
    {
        /// <summary>
        /// switch panel
        /// </summary>
        /// <param name="_panel">process mode</param>
        void SwitchPanel(ActivePanel _panel)
        {
            // actPanel is set before any visibility changes, so other code that reads actPanel
            // sees the new panel even though only some controls are touched below.
            actPanel = _panel;
            switch (_panel)
            {
                case ActivePanel.MBZones:
                    // MBZones is the zone-map view: the custom panel and all four ARGB canvases
                    // are hidden so that only uc_main_canvas with its zone buttons shows. btnScan
                    // keeps whatever visibility LoadPatternBtn last gave it.
                    bodr_cus_panel.Visibility = canv_argb20_ph0.Visibility = canv_argb20_ph1.Visibility = Visibility.Hidden;
                    canv_argb20_ph2.Visibility = canv_argb20_ph3.Visibility = Visibility.Hidden;

                    // Apply and Return are collapsed, not hidden, so they take up no layout space
                    // on the zone map.
                    btnApply.Visibility = btnReturn.Visibility = Visibility.Collapsed;
                    uc_main_canvas.Visibility = Visibility.Visible;
                    btnCalib.Visibility = Visibility.Visible;
                    break;
                case ActivePanel.Scenes:
                    // The scene panel and each ARGB canvas case below follow one pattern: hide
                    // calibration, scan and the zone map, show the editing area, and show Apply
                    // and Return so the user can commit or go back.
                    btnCalib.Visibility = Visibility.Collapsed;
                    btnScan.Visibility = Visibility.Collapsed;
                    uc_main_canvas.Visibility = Visibility.Hidden;
                    bodr_cus_panel.Visibility = Visibility.Visible;
                    btnApply.Visibility = Visibility.Visible;
                    // Apply is always enabled in scene mode, while the ARGB cases below enable it
                    // only when their canvas has content.
                    btnApply.IsEnabled = true;
                    btnReturn.Visibility = Visibility.Visible;
                    break;
                case ActivePanel.ARGB20_PH0:
                    btnCalib.Visibility = Visibility.Collapsed;
                    btnScan.Visibility = Visibility.Collapsed;
                    uc_main_canvas.Visibility = Visibility.Hidden;
                    canv_argb20_ph0.Visibility = Visibility.Visible;
                    btnApply.Visibility = Visibility.Visible;
                    // Apply is enabled only when the canvas holds more than four children. For
                    // example, a canvas with exactly 4 children keeps Apply disabled, and one with
                    // 5 children enables it.
                    btnApply.IsEnabled = (this.canv_argb20_ph0.Children.Count > 4);
                    btnReturn.Visibility = Visibility.Visible;
                    break;
                case ActivePanel.ARGB20_PH1:
                    btnCalib.Visibility = Visibility.Collapsed;
                    btnScan.Visibility = Visibility.Collapsed;
                    uc_main_canvas.Visibility = Visibility.Hidden;
                    canv_argb20_ph1.Visibility = Visibility.Visible;
                    btnApply.Visibility = Visibility.Visible;
                    btnApply.IsEnabled = (this.canv_argb20_ph1.Children.Count > 4);
                    btnReturn.Visibility = Visibility.Visible;
                    break;
                case ActivePanel.ARGB20_PH2:
                    btnCalib.Visibility = Visibility.Collapsed;
                    btnScan.Visibility = Visibility.Collapsed;
                    uc_main_canvas.Visibility = Visibility.Hidden;
                    canv_argb20_ph2.Visibility = Visibility.Visible;
                    btnApply.Visibility = Visibility.Visible;
                    btnApply.IsEnabled = (this.canv_argb20_ph2.Children.Count > 4);
                    btnReturn.Visibility = Visibility.Visible;
                    break;
                case ActivePanel.ARGB20_PH3:
                    btnCalib.Visibility = Visibility.Collapsed;
                    btnScan.Visibility = Visibility.Collapsed;
                    uc_main_canvas.Visibility = Visibility.Hidden;
                    canv_argb20_ph3.Visibility = Visibility.Visible;
                    btnApply.Visibility = Visibility.Visible;
                    btnApply.IsEnabled = (this.canv_argb20_ph3.Children.Count > 4);
                    btnReturn.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// is linkage zones, sync link to
        /// </summary>
        /// <param name="_zone_sel">  zone_selected</param>
        /// <param name="_param_idx"> existed param index</param>
        void ProcLinkage(int _zone_sel, int _param_idx)
        {
            // Each lstZLinkage entry ties one parameter index to a list of zone indexes that are
            // linked together. Only entries whose iParamIdx matches the changed parameter are
            // acted on.
            for (int ll = 0; ll < lstZLinkage.Count; ll++)
            {
                if (lstZLinkage[ll].iParamIdx == _param_idx)//the param be changed
                {
                    // A matching entry with fewer than two zones has nothing to sync. The return
                    // ends the whole method, so lstZLinkage entries after it are not examined.
                    if (lstZLinkage[ll].lstLinkageZone.Count < 2) { return; }//there is no zone as sync list
                    for (int zz = 0; zz < lstZLinkage[ll].lstLinkageZone.Count; zz++)
                    {
                        // li indexes lstArea. The zone the user actually clicked (_zone_sel) is
                        // skipped because it is already selected.
                        int li = lstZLinkage[ll].lstLinkageZone[zz];
                        if (li != _zone_sel)
                        {
                            // AreaInfo is copied out, changed and written back at the end of this
                            // block. lstArea[li] is assigned again so the new iSelected value is
                            // stored in the list.
                            AreaInfo mInfo = lstArea[li];
                            int iBtnType = mInfo.iBtnType;
                            mInfo.iSelected = 1;
                            // iBtnType tells which of the three button classes sits at iColl_idx
                            // in uc_main_canvas. If the child there is not of the expected class,
                            // the as-cast gives null and only iSelected in lstArea is changed.
                            switch (iBtnType)
                            {
                                case 1:
                                    ucBtnType1 newBtn = this.uc_main_canvas.Children[mInfo.iColl_idx] as ucBtnType1;
                                    if (newBtn != null) { newBtn.bIsSelected = true; this.uc_main_canvas.Children[mInfo.iColl_idx] = newBtn; }
                                    break;
                                case 2:
                                    ucBtnType2 newBtn2 = this.uc_main_canvas.Children[mInfo.iColl_idx] as ucBtnType2;
                                    if (newBtn2 != null) { newBtn2.bIsSelected = true; this.uc_main_canvas.Children[mInfo.iColl_idx] = newBtn2; }
                                    break;
                                case 3:
                                    ucBtnType3 newBtn3 = this.uc_main_canvas.Children[mInfo.iColl_idx] as ucBtnType3;
                                    if (newBtn3 != null) { newBtn3.bIsSelected = true; this.uc_main_canvas.Children[mInfo.iColl_idx] = newBtn3; }
                                    break;
                            }
                            lstArea[li] = mInfo;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes the button for zone_selected the only selected zone button and applies pattern _pt
        /// only to that button. Every other zone button is deselected.
        /// </summary>
        void ChangeImg(RgbCommon.PatternType _pt)
        {
            for (int x = 0; x < uc_main_canvas.Children.Count; x++)
            {
                // The three button classes share no common type here, so each child is tried
                // against each class in turn. The continue after a match skips the later casts,
                // and children of any other type are left untouched.
                ucBtnType1 objBu1 = uc_main_canvas.Children[x] as ucBtnType1;
                if (objBu1 != null)
                {
                    // A button counts as selected only when its mZone equals zone_selected.
                    // Because of this, a previous multi-zone selection is reduced to the single
                    // current zone.
                    objBu1.bIsSelected = (objBu1.mZone == zone_selected) ? true : false;
                    if (objBu1.bIsSelected == true)
                    {
                        // SetStatus is passed null as its second argument, and only the selected
                        // button's look is updated for the new pattern.
                        objBu1.SetStatus(_pt, null);
                    }
                    uc_main_canvas.Children[x] = objBu1;
                    continue;
                }
                ucBtnType2 objBu2 = uc_main_canvas.Children[x] as ucBtnType2;
                if (objBu2 != null)
                {
                    objBu2.bIsSelected = (objBu2.mZone == zone_selected) ? true : false;
                    if (objBu2.bIsSelected == true)
                    {
                        objBu2.SetStatus(_pt, null);
                    }
                    uc_main_canvas.Children[x] = objBu2;
                    continue;
                }
                ucBtnType3 objBu3 = uc_main_canvas.Children[x] as ucBtnType3;
                if (objBu3 != null)
                {
                    objBu3.bIsSelected = (objBu3.mZone == zone_selected) ? true : false;
                    if (objBu3.bIsSelected == true)
                    {
                        objBu3.SetStatus(_pt, null);
                    }
                    uc_main_canvas.Children[x] = objBu3;
                    continue;
                }
            }
        }
        /// <summary>
        /// Returns the integer mode attribute of html/sync_setting/param from CfgXml. It returns 0
        /// when the file is missing, and also when loading or parsing fails.
        /// </summary>
        int ReadSyncSettingFromXml()
        {
            XmlDocument XmlDoc = new XmlDocument();
            int retVal = 0;
            if (!File.Exists(CfgXml))
            {
                LogFile.wrLog("[warr_6451]: ReadSyncSettingFromXml(), rgbcfg.xml is not found.");
                return 0;
            }
            try
            {
                XmlDoc.Load(CfgXml);
                XmlNode aa = XmlDoc.SelectSingleNode("html/sync_setting/param");
                // If the node is absent, aa is null and XmlElem is null. GetAttribute then throws
                // and the catch below logs the error and leaves retVal at 0. An empty or
                // non-numeric mode attribute ends the same way through int.Parse.
                XmlElement XmlElem = (XmlElement)aa;
                retVal = int.Parse(XmlElem.GetAttribute("mode"));
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex817]: ReadSyncSettingFromXml(), " + ex.Message);
            }
            return retVal;
        }
        /// <summary>
        /// Returns true for board ids that fall strictly between the two enum members in the first
        /// test, or that lie above the member in the second test. The result therefore depends on
        /// the numeric order of the MBIdentify members.
        /// </summary>
        bool CheckHideMBSettingPage()
        {
            if (((MB_Id < MBIdentify.AORUS_GAMING_3) && (MB_Id > MBIdentify.EMBEDDED_MB_A)) 
                || (MB_Id > MBIdentify.AMD_TR4)
                )
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Loads WaveMode from the wave attribute of html/lights. It prefers usdata2Xml and falls
        /// back to CfgXml.
        /// </summary>
        void ReadWaveSetting()
        {
            string sFile = usdata2Xml;
            if (!File.Exists(sFile))
            {
                sFile = CfgXml;
            }
            // This check runs again on the fallback path. WaveMode is reset to 0 only when neither
            // file exists.
            if (!File.Exists(sFile))
            {
                LogFile.wrLog("[warr_6481]: ReadWaveSetting(), usdata2.xml is not found.");
                WaveMode = 0;
                return;
            }
            // When bSetDefaulRGB is set, WaveMode keeps its current value and no file is read.
            if (bSetDefaulRGB == true) { return; }   // default mode, need not to read setting

            XmlReaderSettings xSetting = new XmlReaderSettings();
            // Comments are skipped so that SelectSingleNode sees only element nodes. This method
            // has no try/catch, so a missing html/lights node or a non-numeric wave value throws
            // to the caller.
            xSetting.IgnoreComments = true;
            using (XmlReader xr = XmlReader.Create(sFile, xSetting))
            {
                XmlDocument XmlDoc = new XmlDocument();
                XmlDoc.Load(xr);
                string wave = ((XmlElement)XmlDoc.SelectSingleNode("html/lights")).GetAttribute("wave");
                // An empty wave attribute leaves WaveMode unchanged instead of parsing it. For
                // example, wave="3" sets WaveMode to 3, while wave="" keeps the old value.
                if (wave != "") { WaveMode = int.Parse(wave); }
            }
        }
        /// <summary>
        /// Writes WaveMode back to html/lights@wave, choosing the same file that ReadWaveSetting
        /// prefers, so the next read returns this value.
        /// </summary>
        void WriteWaveSetting()
        {
            string sFile = usdata2Xml;
            XmlDocument XmlDoc = new XmlDocument();
            if (!File.Exists(sFile))
            {
                if (!File.Exists(CfgXml))
                {
                    LogFile.wrLog("[warr_6482]: WriteWaveSetting(), both usdata2Xml.xml and rgbcfg.xml are not found.");
                    return;
                }
                sFile = CfgXml;
            }
            try
            {
                XmlDoc.Load(sFile);
                // The wave attribute must already exist. If it does not, Attributes["wave"] is
                // null and the exception is caught and logged, so nothing is saved. Save runs only
                // after the value has been set.
                XmlDoc.SelectSingleNode("html/lights").Attributes["wave"].Value = this.WaveMode.ToString();
                XmlDoc.Save(sFile);
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex3579]: WriteWaveSetting(), " + ex.Message);
            }
        }

        /// <summary>
        /// A general form of WriteWaveSetting: sets the attribute AttrName on the node at XPath
        /// sNode and saves the file. When neither XML file exists it only logs and returns.
        /// </summary>
        void SetXmlAttrVal(string sNode, string AttrName, string sVal)
        {
            string sFile = usdata2Xml;
            XmlDocument XmlDoc = new XmlDocument();
            if (!File.Exists(sFile))
            {
                if (!File.Exists(CfgXml))
                {
                    LogFile.wrLog("[warr_1392]: SetXmlAttrVal(), both usdata2Xml.xml and rgbcfg.xml are not found.");
                    return;
                }
                sFile = CfgXml;
            }
            try
            {
                XmlDoc.Load(sFile);
                // A missing node or attribute throws inside the try, so the error is logged and
                // the file is not rewritten.
                XmlDoc.SelectSingleNode(sNode).Attributes[AttrName].Value = sVal;
                XmlDoc.Save(sFile);
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex579]: SetXmlAttrVal(), " + ex.Message);
            }
        }

        /// <summary>
        /// Counterpart of SetXmlAttrVal that uses the same file preference. It returns "1" only
        /// when neither file exists. Otherwise a missing node or attribute throws to the caller,
        /// because there is no try/catch here.
        /// </summary>
        string GetXmlAttrVal(string sNode, string AttrName)
        {
            string sVal = "1";//default value
            string sFile = usdata2Xml;
            XmlReaderSettings xSetting = new XmlReaderSettings();
            if (!File.Exists(sFile))
            {
                if (!File.Exists(CfgXml))
                {
                    LogFile.wrLog("[warr_1452]: GetXmlAttrVal(), both usdata2Xml.xml and rgbcfg.xml are not found.");
                    return sVal;
                }
                sFile = CfgXml;
            }
            xSetting.IgnoreComments = true;
            using (XmlReader xr = XmlReader.Create(sFile, xSetting))
            {
                XmlDocument XmlDoc = new XmlDocument();
                XmlDoc.Load(xr);
                sVal = XmlDoc.SelectSingleNode(sNode).Attributes[AttrName].Value;
            }
            return sVal;
        }

        /// <summary>
        /// Fills the two ref arguments from the bval and cval attributes of html/mb_led_susp_sta.
        /// If no file is found, both arguments keep the values the caller passed in.
        /// </summary>
        void GetLedSuspSetting(ref int _bVal, ref int _cVal)
        {
            XmlReaderSettings xSetting = new XmlReaderSettings();
            // This gives the same preference as the other helpers in one expression. The existence
            // check below only has to fail when CfgXml is also missing.
            string sFile = File.Exists(usdata2Xml) ? usdata2Xml : CfgXml;
            if (!File.Exists(sFile)) { LogFile.wrLog("[warr_6121]: GetLedSuspSetting(), xml file is not found. Path = " + sFile); return; }
            xSetting.IgnoreComments = true;
            using (XmlReader xr = XmlReader.Create(sFile, xSetting))
            {
                XmlDocument XmlDoc = new XmlDocument();
                XmlDoc.Load(xr);
                XmlNode mbsusp_node = XmlDoc.SelectSingleNode("html/mb_led_susp_sta");
                string a = mbsusp_node.Attributes["bval"].Value;
                // _bVal is assigned before cval is read. If cval is missing or not numeric, the
                // exception leaves _bVal updated and _cVal unchanged.
                _bVal = int.Parse(a);
                a = mbsusp_node.Attributes["cval"].Value;
                _cVal = int.Parse(a);
            }
        }

        /// <summary>
        /// Chooses the brush used to paint a zone button for a pattern. OFF gives black,
        /// single-colour patterns give a solid brush from _color, and every other pattern gives a
        /// gradient resource.
        /// </summary>
        Brush GetBrush(int btnTyp, RgbCommon.PatternType _pt, int _color)
        {
            switch (_pt)
            {
                case RgbCommon.PatternType.OFF:
                    return new SolidColorBrush(Colors.Black);
                case RgbCommon.PatternType.STATIC:
                case RgbCommon.PatternType.PULSE:
                case RgbCommon.PatternType.FLASH:
                case RgbCommon.PatternType.DFLASH:
                case RgbCommon.PatternType.DIGITAL_A:
                case RgbCommon.PatternType.DIGITAL_B:
                case RgbCommon.PatternType.DIGITAL_C:
                case RgbCommon.PatternType.DIGITAL_E:
                    // _color is a packed integer colour that Color_Fun.Int_To_Color turns into a
                    // WPF Color. The cast to uint keeps the bit pattern when the int is negative.
                    return new SolidColorBrush(Color_Fun.Int_To_Color((uint)_color));
                case RgbCommon.PatternType.Wave2:
                    // Button types 1 and 5 get the vertical gradient and all other types the
                    // horizontal one. Presumably this makes the gradient follow the button's
                    // shape, but the code only shows the choice by type. FindResource throws if
                    // the key is not defined in a reachable resource dictionary.
                    if (btnTyp == 1 || btnTyp == 5) { return (LinearGradientBrush)this.FindResource("lgradientbrush_v"); }
                    return (LinearGradientBrush)this.FindResource("lgradientbrush_h");
                default:
                    // Any pattern not listed above, including CYCLE, the wave variants and the
                    // other DIGITAL types, falls here and shows a rainbow gradient, vertical or
                    // horizontal by the same button-type rule.
                    if (btnTyp == 1 || btnTyp == 5) { return (LinearGradientBrush)this.FindResource("rainbow_brush_v"); }
                    return (LinearGradientBrush)this.FindResource("rainbow_brush_h");
            }
        }

        /// <summary>
        /// Rebuilds lstPattBtn for device type rgbType. The order in which entries are added is the
        /// order the buttons appear, and OFF is always added last. The same list instance is
        /// cleared, refilled and then assigned to Pattern_Obj.
        /// </summary>
        void LoadPatternBtn(int rgbType, int pinNum = -1)
        {


            bool IsEnableAdvanced = false;
            // pinNum -1 keeps the previously selected header, so a caller can refresh the list
            // without changing digiPHeader_Selected.
            if (pinNum != -1) { digiPHeader_Selected = pinNum; }
            if (this.lstPattBtn.Count != 0) { this.lstPattBtn.Clear(); }
            Pattern_Info p_info;
            // For rgbType 4 the customize entries come before the standard patterns. When
            // bARGB20Supported is false, the scan button's visibility is not changed here.
            if (rgbType == 4)//LLC_ADDR_RGB2
            {
                if (bARGB20Supported)//separated by IXTELIO, not API
                {
                    btnScan.Visibility = Visibility.Visible;
                    // ADVANCED is offered only when the selected header has reported LEDs. For
                    // example, header 2 with gen2Info_Ph2.totalLeds = 30 adds ADVANCED, while 0
                    // LEDs or a header index outside 0–3 does not.
                    switch (digiPHeader_Selected)
                    {
                        case 0:
                            if (gen2Info_Ph0.totalLeds > 0)
                            { IsEnableAdvanced = true; }
                            break;
                        case 1:
                            if (gen2Info_Ph1.totalLeds > 0)
                            { IsEnableAdvanced = true; }
                            break;
                        case 2:
                            if (gen2Info_Ph2.totalLeds > 0)
                            { IsEnableAdvanced = true; }
                            break;
                        case 3:
                            if (gen2Info_Ph3.totalLeds > 0)
                            { IsEnableAdvanced = true; }
                            break;
                    }
                    if (IsEnableAdvanced)
                    {
                        p_info = new Pattern_Info();
                        p_info.PatternType = (int)RgbCommon.PatternType.ARGB20_CUS_ADV;
                        p_info.PatternName = "ADVANCED";
                        this.lstPattBtn.Add(p_info);
                    }
                }
                // CUSTOMIZE is added for every rgbType 4 device, whether or not ARGB 2.0 is
                // supported.
                p_info = new Pattern_Info();
                p_info.PatternType = (int)RgbCommon.PatternType.ARGB20_CUS;
                p_info.PatternName = "CUSTOMIZE";
                this.lstPattBtn.Add(p_info);//add Customize button

            }//endof if RGB_HEADER
            else
            {
                btnScan.Visibility = Visibility.Hidden;
            }//end of if RGB 2.0
            // STATIC, PULSE, FLASH and DFLASH are common to every device type.
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.STATIC;
            p_info.PatternName = "STATIC";
            this.lstPattBtn.Add(p_info);
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.PULSE;
            p_info.PatternName = "PULSE";
            this.lstPattBtn.Add(p_info);
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.FLASH;
            p_info.PatternName = "FLASH";
            this.lstPattBtn.Add(p_info);
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.DFLASH;
            p_info.PatternName = "DFLASH";
            this.lstPattBtn.Add(p_info);
            // CYCLE is left out only for types 0 and 7. For example, rgbType 0 with no wave flags
            // set ends up with STATIC, PULSE, FLASH, DFLASH and OFF, which is five buttons.
            switch (rgbType)
            {
                case 0://RGB
                case 7://Generic_RGB
                    break;
                default://motherboard RGB
                    p_info = new Pattern_Info();
                    p_info.PatternType = (int)RgbCommon.PatternType.CYCLE;
                    p_info.PatternName = "CYCLE";
                    this.lstPattBtn.Add(p_info);
                    break;
            }
            //--------------------------------------
            if (bSwWaveSupported)
            {
                p_info = new Pattern_Info();
                p_info.PatternType = (int)RgbCommon.PatternType.Wave;
                p_info.PatternName = "WAVE";
                this.lstPattBtn.Add(p_info);
            }
            if (bWave1Supported)
            {
                p_info = new Pattern_Info();
                p_info.PatternType = (int)RgbCommon.PatternType.Wave1;
                p_info.PatternName = "WAVE1";
                this.lstPattBtn.Add(p_info);
            }
            if (bWave2Supported)
            {
                p_info = new Pattern_Info();
                p_info.PatternType = (int)RgbCommon.PatternType.Wave2;
                p_info.PatternName = "WAVE2";
                this.lstPattBtn.Add(p_info);
            }
            //--------------------------------------
            if (rgbType == 5)//LLC_ADDR_RGB
            {
                // For rgbType 5 the PatternType.Cycle value is shown with the label WAVE. The
                // label and the enum name differ, so code that looks up buttons must use the type
                // value, not the name.
                p_info = new Pattern_Info();
                p_info.PatternType = (int)RgbCommon.PatternType.Cycle;
                p_info.PatternName = "WAVE";
                this.lstPattBtn.Add(p_info);
            }
            if (rgbType == 4)//LLC_ADDR_RGB2
            {
                p_info = new Pattern_Info();
                p_info.PatternType = (int)RgbCommon.PatternType.Dwave;
                p_info.PatternName = "DWave";
                this.lstPattBtn.Add(p_info);
                p_info = new Pattern_Info();
                p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_A;
                p_info.PatternName = "DigitalA";
                this.lstPattBtn.Add(p_info);
                p_info = new Pattern_Info();
                p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_B;
                p_info.PatternName = "DigitalB";
                this.lstPattBtn.Add(p_info);
                p_info = new Pattern_Info();
                p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_C;
                p_info.PatternName = "DigitalC";
                this.lstPattBtn.Add(p_info);
                p_info = new Pattern_Info();
                p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_D;
                p_info.PatternName = "DigitalD";
                this.lstPattBtn.Add(p_info);
                p_info = new Pattern_Info();
                p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_E;
                p_info.PatternName = "DigitalE";
                this.lstPattBtn.Add(p_info);
                p_info = new Pattern_Info();
                p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_F;
                p_info.PatternName = "DigitalF";
                this.lstPattBtn.Add(p_info);
                p_info = new Pattern_Info();
                p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_G;
                p_info.PatternName = "DigitalG";
                this.lstPattBtn.Add(p_info);
            }
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.OFF;
            p_info.PatternName = "OFF";
            this.lstPattBtn.Add(p_info);
            // Pattern_Obj receives the same list object, not a copy. Later calls that clear
            // lstPattBtn change what Pattern_Obj holds until they assign it again.
            this.Pattern_Obj.Pattern_List_Property = lstPattBtn;
        }
        /// <summary>
        /// Fixed list for scene mode with 14 buttons: the four common patterns, CYCLE, DWave,
        /// DIGITAL A–G, and OFF at the end. Unlike LoadPatternBtn, it ignores device type and the
        /// wave flags.
        /// </summary>
        void LoadPatternBtnForSceneMode()
        {
            if (this.lstPattBtn.Count != 0) { this.lstPattBtn.Clear(); }
            Pattern_Info p_info;
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.STATIC;
            p_info.PatternName = "STATIC";
            this.lstPattBtn.Add(p_info);
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.PULSE;
            p_info.PatternName = "PULSE";
            this.lstPattBtn.Add(p_info);
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.FLASH;
            p_info.PatternName = "FLASH";
            this.lstPattBtn.Add(p_info);
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.DFLASH;
            p_info.PatternName = "DFLASH";
            this.lstPattBtn.Add(p_info);
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.CYCLE;
            p_info.PatternName = "CYCLE";
            this.lstPattBtn.Add(p_info);
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.Dwave;
            p_info.PatternName = "DWave";
            this.lstPattBtn.Add(p_info);
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_A;
            p_info.PatternName = "DigitalA";
            this.lstPattBtn.Add(p_info);
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_B;
            p_info.PatternName = "DigitalB";
            this.lstPattBtn.Add(p_info);
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_C;
            p_info.PatternName = "DigitalC";
            this.lstPattBtn.Add(p_info);
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_D;
            p_info.PatternName = "DigitalD";
            this.lstPattBtn.Add(p_info);
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_E;
            p_info.PatternName = "DigitalE";
            this.lstPattBtn.Add(p_info);
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_F;
            p_info.PatternName = "DigitalF";
            this.lstPattBtn.Add(p_info);
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_G;
            p_info.PatternName = "DigitalG";
            this.lstPattBtn.Add(p_info);

            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.OFF;
            p_info.PatternName = "OFF";
            this.lstPattBtn.Add(p_info);
            this.Pattern_Obj.Pattern_List_Property = lstPattBtn;
        }

        /// <summary>
        /// Fixed list of 13 buttons for the ARGB 2.0 function panels. Here OFF comes first instead
        /// of last, and DIGITAL_E is not included. Code that picks a button by position must take
        /// this ordering into account.
        /// </summary>
        void LoadPatternBtnForARGB20Func()
        {
            if (this.lstPattBtn.Count != 0) { this.lstPattBtn.Clear(); }
            Pattern_Info p_info;

            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.OFF;
            p_info.PatternName = "OFF";
            this.lstPattBtn.Add(p_info);

            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.STATIC;
            p_info.PatternName = "STATIC";
            this.lstPattBtn.Add(p_info);

            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.PULSE;
            p_info.PatternName = "PULSE";
            this.lstPattBtn.Add(p_info);

            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.FLASH;
            p_info.PatternName = "FLASH";
            this.lstPattBtn.Add(p_info);

            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.DFLASH;
            p_info.PatternName = "DFLASH";
            this.lstPattBtn.Add(p_info);

            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.CYCLE;
            p_info.PatternName = "CYCLE";
            this.lstPattBtn.Add(p_info);

            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.Dwave;
            p_info.PatternName = "DWave";
            this.lstPattBtn.Add(p_info);

            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_A;
            p_info.PatternName = "DigitalA";
            this.lstPattBtn.Add(p_info);

            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_B;
            p_info.PatternName = "DigitalB";
            this.lstPattBtn.Add(p_info);

            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_C;
            p_info.PatternName = "DigitalC";
            this.lstPattBtn.Add(p_info);

            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_D;
            p_info.PatternName = "DigitalD";
            this.lstPattBtn.Add(p_info);
            
            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_F;
            p_info.PatternName = "DigitalF";
            this.lstPattBtn.Add(p_info);

            p_info = new Pattern_Info();
            p_info.PatternType = (int)RgbCommon.PatternType.DIGITAL_G;
            p_info.PatternName = "DigitalG";
            this.lstPattBtn.Add(p_info);

            this.Pattern_Obj.Pattern_List_Property = lstPattBtn;
        }
        /// <summary>
        /// Load RGB setting
        /// </summary>
        /// <param name="rgbType"></param>
        void LoadRgbSetting(int rgbType)
        {
            // The mode, colour and levels come from the first matching source: an active wave
            // effect, then the shared values of a multi-zone selection, then the zone this zone
            // links to, then the zone's own settings. The defaults of Level4 and colour 0 remain
            // only on the wave path.
            int mode;
            int spLv = (int)eSpeedLevel.Level4;
            int briLv = (int)eBrightnessLevel.Level4;
            int linkTo = -1;
            uint color = 0;
            if (WaveMode != (int)eWaveEffect.OFF)
            {
                // While a wave effect is active, mode is WaveMode plus an offset (2 for WAVE_4, 35
                // otherwise). That sum is then used as a pattern-type value for Set_But_Selected
                // and the switch below.
                if ((eWaveEffect)WaveMode == eWaveEffect.WAVE_4)
                {
                    mode = WaveMode + 2;
                }
                else
                {
                    mode = WaveMode + 35;
                }
  
            }
            else if (zone_sel_count > 1)
            {
                // With more than one zone selected, the zones_* fields supply shared values. These
                // are used as they are, without the halving applied to single-zone levels below.
                mode = zones_mode;
                color = (uint)zones_color;
                spLv = zones_spLv;
                briLv = zones_briLv;
            }
            else
            {

                // A non-empty szLinkTo holds the index of another zone as text. That zone's
                // parameters are shown instead, so a linked zone displays its target's settings.
                // int.Parse throws if the text is not numeric.
                if (lstLLayout[zone_selected].szLinkTo != "")
                {//show its target value, read-only mode
                    linkTo = int.Parse(lstLLayout[zone_selected].szLinkTo);
                    mode = lstLedParam[linkTo].ledMode;
                    color = (uint)lstLedParam[linkTo].ledColor0;
                    // Stored levels are halved with integer division to fit the UI scale. For
                    // example, a stored spLv of 8 shows as 4, and 7 shows as 3.
                    spLv = lstLedParam[linkTo].spLv / 2;
                    briLv = lstLedParam[linkTo].briLv / 2;
                }
                else
                {
                    mode = lstLedParam[zone_selected].ledMode;
                    color = (uint)lstLedParam[zone_selected].ledColor0;
                    spLv = lstLedParam[zone_selected].spLv / 2;
                    briLv = lstLedParam[zone_selected].briLv / 2;
                }
            }
            // The matching button is selected before the controls are set up. A mode value with no
            // case in the switch still gets its button selected but leaves the controls as they
            // were.
            Pattern_Obj.Set_But_Selected(mode);
            switch ((RgbCommon.PatternType)mode)
            {
                case RgbCommon.PatternType.Wave:
                case RgbCommon.PatternType.OFF:
                case RgbCommon.PatternType.Wave1:
                case RgbCommon.PatternType.Wave2:
                    EnableControl((int)RgbCommon.PatternEnable.NONE);
                    break;
                case RgbCommon.PatternType.STATIC:
                    // The rgbType checks run in order: 7 disables every control, 6 uses the ARGB
                    // 2.0 layout without colour, and 0 shows only brightness. Any other type also
                    // shows the colour picker with the stored colour.
                    if (rgbType == 7) { EnableControl((int)RgbCommon.PatternEnable.NONE); }
                    else if (rgbType == 6) { EnableControl((int)RgbCommon.PatternEnable.ARGB_20_NoColor); }
                    else if (rgbType == 0) //motherboard room
                    {
                        EnableControl((int)RgbCommon.PatternEnable.RGB_20);
                        B_Args.Value = briLv;
                    }
                    else
                    {
                        EnableControl((int)RgbCommon.PatternEnable.S_R_RGB);
                        ColorPickerObj.SetColor(color);
                        B_Args.Value = briLv;
                    }
                    break;
                case RgbCommon.PatternType.PULSE:
                    if (rgbType == 7) { EnableControl((int)RgbCommon.PatternEnable.NONE); }
                    else if (rgbType == 6) { EnableControl((int)RgbCommon.PatternEnable.ARGB_20_NoColor); }
                    else if (rgbType == 0) //motherboard room
                    {
                        EnableControl((int)RgbCommon.PatternEnable.S_HIDE_RGB);
                        S_Args.Value = spLv;
                        // In both pulse branches brightness is set to Level4 instead of the stored
                        // briLv. Only speed is taken from the source.
                        B_Args.Value = (int)eBrightnessLevel.Level4;
                    }
                    else
                    {
                        EnableControl((int)RgbCommon.PatternEnable.S_HIDE_R_RGB);
                        ColorPickerObj.SetColor(color);
                        S_Args.Value = spLv;
                        B_Args.Value = (int)eBrightnessLevel.Level4;
                    }
                    break;
                case RgbCommon.PatternType.FLASH:
                case RgbCommon.PatternType.DFLASH:
                case RgbCommon.PatternType.DIGITAL_A:
                case RgbCommon.PatternType.DIGITAL_B:
                case RgbCommon.PatternType.DIGITAL_C:
                case RgbCommon.PatternType.DIGITAL_E:
                    if (rgbType == 7) { EnableControl((int)RgbCommon.PatternEnable.NONE); } //argb 2.0 customize
                    else if (rgbType == 6) { EnableControl((int)RgbCommon.PatternEnable.ARGB_20_NoColor); }
                    else if (rgbType == 0) //motherboard room
                    {
                        EnableControl((int)RgbCommon.PatternEnable.NO_COLOR_RGB);
                        B_Args.Value = briLv;
                        S_Args.Value = spLv;
                    }
                    else
                    {
                        EnableControl((int)RgbCommon.PatternEnable.S_R_LINKSHOW_RGB);
                        ColorPickerObj.SetColor(color);
                        B_Args.Value = briLv;
                        S_Args.Value = spLv;
                    }
                    break;
                case RgbCommon.PatternType.CYCLE:
                case RgbCommon.PatternType.DIGITAL_D:
                case RgbCommon.PatternType.DIGITAL_F:
                case RgbCommon.PatternType.DIGITAL_G:
                case RgbCommon.PatternType.Cycle:
                case RgbCommon.PatternType.Dwave:
                    // Multi-colour effects never show the colour picker. rgbType 6 disables every
                    // control, and all other types show only speed and brightness.
                    if (rgbType == 6) { EnableControl((int)RgbCommon.PatternEnable.NONE); }
                    else
                    {
                        EnableControl((int)RgbCommon.PatternEnable.NO_COLOR_RGB);
                        B_Args.Value = briLv; 
                        S_Args.Value = spLv;
                    }
                    
                    break;
            }
        }
        /// <summary>
        /// Event-driven overload that uses the mode, colour and levels carried in args as they are,
        /// without halving them and without any rgbType branch. Its pattern-to-control mapping
        /// matches the default device path of LoadRgbSetting(int).
        /// </summary>
        void LoadRgbSetting(ucEllipSelectedEventArgs args)
        {
            Pattern_Obj.Set_But_Selected(args.argMode);
            switch ((RgbCommon.PatternType)args.argMode)
            {
                case RgbCommon.PatternType.Wave:
                case RgbCommon.PatternType.OFF:
                case RgbCommon.PatternType.Wave1:
                case RgbCommon.PatternType.Wave2:
                    EnableControl((int)RgbCommon.PatternEnable.NONE);
                    break;
                case RgbCommon.PatternType.STATIC:
                    EnableControl((int)RgbCommon.PatternEnable.S_R_RGB);
                    ColorPickerObj.SetColor((uint)args.argColor);
                    this.B_Args.Value = args.argBriLv;
                    break;
                case RgbCommon.PatternType.PULSE:
                    EnableControl((int)RgbCommon.PatternEnable.S_HIDE_R_RGB);
                    ColorPickerObj.SetColor((uint)args.argColor);
                    this.S_Args.Value = args.argSpLv;
                    // As in the int overload, pulse always resets brightness to Level4.
                    // args.argBriLv is not used for this pattern.
                    B_Args.Value = (int)eBrightnessLevel.Level4;
                    break;
                case RgbCommon.PatternType.FLASH:
                case RgbCommon.PatternType.DFLASH:
                case RgbCommon.PatternType.DIGITAL_A:
                case RgbCommon.PatternType.DIGITAL_B:
                case RgbCommon.PatternType.DIGITAL_C:
                case RgbCommon.PatternType.DIGITAL_E:
                    EnableControl((int)RgbCommon.PatternEnable.S_R_LINKSHOW_RGB);
                    ColorPickerObj.SetColor((uint)args.argColor);
                    this.B_Args.Value = args.argBriLv;
                    this.S_Args.Value = args.argSpLv;
                    break;
                case RgbCommon.PatternType.CYCLE:
                case RgbCommon.PatternType.DIGITAL_D:
                case RgbCommon.PatternType.DIGITAL_F:
                case RgbCommon.PatternType.DIGITAL_G:
                case RgbCommon.PatternType.Cycle:
                case RgbCommon.PatternType.Dwave:
                    EnableControl((int)RgbCommon.PatternEnable.NO_COLOR_RGB);
                    this.B_Args.Value = args.argBriLv;
                    this.S_Args.Value = args.argSpLv;
                    break;
            }
        }


    }//endof class
}
