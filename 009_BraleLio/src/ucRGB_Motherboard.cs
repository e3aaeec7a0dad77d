/*
 * Sends lighting commands to the motherboard LED controller and loads that controller's LED layout
 * from an XML configuration file. The host calls the interface methods in the first region for
 * color sync, device matching, language changes, power and window messages, and the settings page.
 * Most device commands go through SendCmd, which wraps a command name and a parameter string in an
 * RGB_Command, serializes it to JSON and passes it to rgbMB.Get_SetCapability; the fan-event
 * branch of Message_handler builds the same JSON inline. LoadLayout reads CfgXml, matching the
 * board by MB_Id and the LED entry by uLedId, and fills lstLLayout, lstZLinkage, strip_cfg and the
 * two wave association lists; UserControl_Loaded reads lstLLayout[0]. UICulture sets sCultureName,
 * which ApplyMultiLanguageResource and Get_Setting_Page then use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Xml;
using System.Globalization;
using RgbCommon;
using Pattern_But_Usercontrol;
using Pattern_Args_Usercontrol;
using Color_Setting_Usercontrol;
using Norrano.IC.Profile;
using GBT_Comm_Fun;
using MB.TORDARA;
using MB_RGB_Capability;






namespace BraleLio
{
    /// <summary>
    /// ucRGB_Motherboard.xaml 的互動邏輯
    /// </summary>
    public partial class ucRGB_Motherboard : UserControl, IGBT_Usercontrol_Interface
    {
        #region Region_Implement the IGBT_Usercontrol_Interface.
        /// <summary>
        /// Sync============================
        /// </summary>
        /// <param name="uiColor"></param>
        public void SyncRGB(uint uiColor)
        {
            // The three guards return silently when there is no device object, RGB is not
            // supported, or the capability equals the not-necessary-for-all value, so the caller
            // gets no sign that nothing was sent.
            if (rgbMB == null)
                return;

            if (bRgbSupport == false)
                return;

            if (RgbCap == GBT_Comm_Fun.Capability_Keys.bNotNecessaryForAll)
                return;

            Device_Capability_Desp devInfo;
            string SyncParam = "";
            #region SyncValidParam
            // The top byte picks the branch. For example, 0x45FF0000 shifted right by 24 gives
            // 0x45 and takes the wave path, while 0x00FF0000 gives 0 and sends the color itself
            // with "sync".
            if ((uiColor & 0xFF000000) >> 24 == 0x45)
            {
                // Software wave is preferred over wave1, and the rainbow fallback runs only when
                // neither is supported. The first two send the serialized lstLedParam; the
                // fallback sends lstAllRainbowParam instead.
                if (bSwWaveSupported)
                {
                    SyncParam = GBT_Comm_Fun.Json_Fun.Get_Json_String(lstLedParam, typeof(List<RgbCommon.LEDParam>));
                    SendCmd("set_sw_wave1", SyncParam, out devInfo);
                }
                else if (bWave1Supported)
                {
                    SyncParam = GBT_Comm_Fun.Json_Fun.Get_Json_String(lstLedParam, typeof(List<RgbCommon.LEDParam>));
                    SendCmd("set_wave1", SyncParam, out devInfo);
                }
                else
                {
                    // LockObj2 keeps the stop, the wait and the rainbow start together, so no
                    // other code that takes the same lock can send its commands between them.
                    lock (LockObj2)
                    {
                        SendCmd("stop_all_eff_thd", "", out devInfo);
                        // The predicate is always false, so SpinUntil returns only after its full
                        // 20 ms timeout, which makes this a fixed delay rather than a wait on a
                        // condition.
                        SpinWait.SpinUntil((() => (false)), 20);        // wait for stop thread
                        SyncParam = GBT_Comm_Fun.Json_Fun.Get_Json_String(lstAllRainbowParam, typeof(List<RgbCommon.LEDParam>));
                        SendCmd("set_all_rainbow", SyncParam, out devInfo);
                    }
                }
            }
            else
            {
                // LockObj3 makes plain color syncs run one at a time, so two callers cannot send
                // their sync commands concurrently.
                lock (LockObj3)
                {
                    // "X" formats as uppercase hex with no padding, so 0x00FF8000 becomes "FF8000"
                    // and a zero top byte drops out. The SendCmd result is not checked here, so a
                    // failure shows only in the log.
                    SyncParam = uiColor.ToString("X");
                    SendCmd("sync", SyncParam, out devInfo);
                }
            }
            #endregion
        }

        /// <summary>
        /// check device owner
        /// </summary>
        /// <param name="devInfo"></param>
        /// <param name="devpath"></param>
        /// <returns></returns>
        public bool CheckUSBDeviceOwner(out Device_Capability_Desp devInfo, string devpath)
        {
            // devInfo is always set to a new, unfilled instance whatever the path is; only the
            // return value carries the answer.
            devInfo = new Device_Capability_Desp();

            // Lowercasing first makes the match ignore case, so an uppercase hardware path also
            // matches. A null devpath throws here.
            devpath = devpath.ToLower();
            // This is a plain substring search, so either of the two ID fragments anywhere in the
            // path counts as a match.
            if (devpath.IndexOf("vid_048d&pid_8297") != -1 ||
                devpath.IndexOf("vid_048d&pid_5702") != -1)
            {
                return true;
            }

            return false;
        }

        public void UICulture(string CurrentUICulture)
        {
            // The pattern object gets the raw culture name before the switch below normalizes it.
            Pattern_Obj.Set_Lang(CurrentUICulture);

            // Regional variants collapse to one supported culture: "de-CH" and "de-AT" both become
            // "de-DE", and "zh-HK" becomes "zh-TW". Each listed case also sets the profile
            // combobox locale to the same value.
            switch (CurrentUICulture)
            {
                case "de-AT":
                case "de-BE":
                case "de-DE":
                case "de-IT":
                case "de-LI":
                case "de-LU":
                case "de-CH":
                    this.sCultureName = this.ucProfCombobox.LocaleName = "de-DE";
                    break;

                case "es-ES":
                    this.sCultureName = this.ucProfCombobox.LocaleName = "es-ES";
                    break;

                case "fr-FR":
                    this.sCultureName = this.ucProfCombobox.LocaleName = "fr-FR";
                    break;

                case "ja-JP":
                    this.sCultureName = this.ucProfCombobox.LocaleName = "ja-JP";
                    break;

                case "ko-KR":
                    this.sCultureName = this.ucProfCombobox.LocaleName = "ko-KR";
                    break;

                case "ru-RU":
                    this.sCultureName = this.ucProfCombobox.LocaleName = "ru-RU";
                    break;

                case "zh-HK":
                case "zh-MO":
                case "zh-SG":
                case "zh-TW":
                case "zh-CHT":
                    this.sCultureName = this.ucProfCombobox.LocaleName = "zh-TW";
                    break;

                case "zh-CN":
                    this.sCultureName = this.ucProfCombobox.LocaleName = "zh-CN";
                    break;

                // Any unlisted culture falls back to "en-US" for this control but leaves
                // ucProfCombobox.LocaleName at whatever value it held before.
                default:
                    this.sCultureName = "en-US";
                    break;
            }

            // This must come after the switch so that the resources are loaded for the new
            // sCultureName.
            this.ApplyMultiLanguageResource();
        }

        public void Message_handler(int message, IntPtr wParam, IntPtr lParam)
        {
            // Both values start at 99. If GetLedSuspSetting leaves them untouched, they compare
            // equal and the fan-event branch below sends nothing.
            int iLedSuspState = 99;
            int iEnableSysLedClr = 99;
            GetLedSuspSetting(ref iEnableSysLedClr, ref iLedSuspState);

            Device_Capability_Desp devInfo;
            // Only the power broadcast (suspend or automatic resume) and message 0xF050 are acted
            // on; any other message does nothing beyond the setting read above.
            if (message == WM_POWERBROADCAST)
            {
                if (wParam.ToInt32() == 0x04)                           //PBT_APMSUSPEND
                {
                    LogFile.wrLog("[msg_873]: receive enter suspend event.", false);
                    // On suspend, the advanced effect is restored before parameter saving is
                    // switched on, which is the reverse of the order used on resume.
                    RestoreAdvLedEffect();
                    EnableSaveLedParam(true);
                }
                else if (wParam.ToInt32() == 0x12)                      //PBT_APMRESUMEAUTOMATIC
                {
                    LogFile.wrLog("[msg_883]: receive resume from suspend event.", false);
                    // On resume, saving is switched off and the parameters are cleared first. The
                    // effect is reloaded only when bSync is false.
                    EnableSaveLedParam(false);
                    ClearLedParam();
                    if (!bSync)
                    {
                        LogFile.wrLog("[msg_432]: LoadLedEffect() is called.", false);
                        LoadLedEffect(false);
                    }
                }
            }
            else if (message == 0xF050)                     // fan callback event
            {
                this.RestoreAdvLedEffect();     // for LED control reset feature.
                this.EnableSaveLedParam(true);
                // The suspend power state is sent only when the settings page is not hidden and
                // the two values read at the top differ; with 99 on both sides nothing is sent.
                if (bHideMBSettingPage == false && iEnableSysLedClr != iLedSuspState)
                {
                    // This command is built and serialized here rather than through SendCmd. Its
                    // own try logs a failure under a separate tag, and the handler returns
                    // normally.
                    RGB_Command RGB_CMD = new RGB_Command();
                    RGB_CMD.szCmd = "set_led_susp_pwr_sta";
                    RGB_CMD.szParam = iLedSuspState.ToString();
                    try
                    {
                        string param = GBT_Comm_Fun.Json_Fun.Get_Json_String(RGB_CMD, typeof(RGB_Command));
                        rgbMB.Get_SetCapability(param, out devInfo);
                        LogFile.wrLog(string.Format("[msg_951]: Message_handler(), set_led_susp_pwr_sta cmd sended. iLedSuspState = {0}", iLedSuspState), false);
                    }
                    catch (Exception ex)
                    {
                        LogFile.wrLog("[ex563]: Message_handler(), " + ex.Message, false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the settings page is hidden, so callers must handle a missing page.
        /// Otherwise it prefers the user data file usdata2Xml and falls back to CfgXml when that
        /// file does not exist.
        /// </summary>
        public Page Get_Setting_Page()
        {
            string path = this.usdata2Xml;

            if (this.bHideMBSettingPage == true)
                return null;

            if (File.Exists(this.usdata2Xml) == false)
                path = this.CfgXml;

            // The page receives the normalized culture from UICulture, so the page's language
            // follows the last UICulture call.
            return new MBSettingPage(this.sCultureName, path, this.dicLedSuspOptItem);
        }
        #endregion

        #region Region_Implement the UserControl Evnet.

        /// <summary>
        /// Chooses what to show from actPanel. With an empty lstArea, every panel type just gets
        /// its controls disabled.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LogFile.wrLog("[msg485]: UserControl_Loaded() is called.", false);
            int temp = 0;

            if (this.lstArea.Count > 0)
            {
                switch (this.actPanel)
                {
                    // The case order does not matter in C#, so any unlisted panel value lands here
                    // and does nothing.
                    default:
                        break;
                    // Zone mode selects area 0 and parses lstLLayout[0].szlType as an integer,
                    // which then selects the pattern buttons and RGB settings. A non-numeric type
                    // makes int.Parse throw out of this handler.
                    case ActivePanel.MBZones:
                        this.ZoneSelected(0); // select first area button by default			
                        temp = int.Parse(this.lstLLayout[0].szlType);
                        this.LoadPatternBtn(temp, -1);
                        this.LoadRgbSetting(temp);
                        break;
                    case ActivePanel.Scenes:
                        this.LoadPatternBtnForSceneMode(); // load all patterns for scene mode
                        break;

                    case ActivePanel.ARGB20_PH0:
                    case ActivePanel.ARGB20_PH1:
                    case ActivePanel.ARGB20_PH2:
                    case ActivePanel.ARGB20_PH3:

                        // The inner switch only chooses which of the four canvases is passed by
                        // reference to LoadGen2UI; the steps after it are shared by all four
                        // ARGB20 panels.
                        switch (this.actPanel)
                        {
                            case ActivePanel.ARGB20_PH0:
                                this.LoadGen2UI(ref this.canv_argb20_ph0);
                                break;
                            case ActivePanel.ARGB20_PH1:
                                this.LoadGen2UI(ref this.canv_argb20_ph1);
                                break;
                            case ActivePanel.ARGB20_PH2:
                                this.LoadGen2UI(ref this.canv_argb20_ph2);
                                break;
                            case ActivePanel.ARGB20_PH3:
                                this.LoadGen2UI(ref this.canv_argb20_ph3);
                                break;
                        }

                        // Once the patterns are loaded, the controls are disabled, which is the
                        // same state used when no area exists.
                        this.LoadPatternBtnForARGB20Func();
                        this.EnableControl(false);
                        break;
                }
            }
            else
            {
                this.EnableControl(false);
            }

            return;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            LogFile.wrLog("[msg486]: UserControl_Unloaded() is called.", false);
            return;
        }
        #endregion

        #region Region_Send Command
        /// <summary>
        /// SendCmd============================
        /// </summary>
        //we need to encode a structure into a  string 
        private bool SendCmd(string _cmd, string _param, out Device_Capability_Desp _dcd)
        {
            // ret stays true whenever Get_SetCapability returns without throwing. Its outcome is
            // not inspected, so true means only that the call completed.
            bool ret = true;
            RGB_Command RGB_CMD = new RGB_Command();
            RGB_CMD.szCmd = _cmd;
            RGB_CMD.szParam = _param;
            try
            {
                // The command name and parameter travel as one JSON string of an RGB_Command, for
                // example szCmd "sync" with szParam "FF8000".
                string param = GBT_Comm_Fun.Json_Fun.Get_Json_String(RGB_CMD, typeof(RGB_Command));
                rgbMB.Get_SetCapability(param, out _dcd);
            }
            catch (Exception ex)
            {
                // On any exception the out value is null, so callers that read _dcd should check
                // the return value first.
                _dcd = null;
                ret = false;
                LogFile.wrLog("[ex569]: SendCmd() fail, Cmd:" + _cmd + " ," + ex.Message, false);
            }
            return ret;
        }
        #endregion

        #region Region_Multiple Language

        private void ApplyMultiLanguageResource()
        {
            // en-US loads the default dictionary again, so it takes precedence over a translated one.
            string sSuffix = (sCultureName == "en-US") ? "" : "." + this.sCultureName;

            try
            {
                // For ja-JP the path becomes
                // "/BraleLio;component/Languages/StringResource.ja-JP.xaml"; for en-US it is the
                // default file without a suffix.
                ResourceDictionary resItem = Application.LoadComponent(new Uri("/BraleLio;component/Languages/StringResource" + sSuffix + ".xaml", UriKind.Relative)) as ResourceDictionary;
                // The default dictionary is removed before the loaded one is added, so the
                // loaded strings supply the shared keys.
                ResourceDictionary exItem = this.Resources.MergedDictionaries.Where(item => item.Source != null && item.Source.OriginalString.Equals("Languages/StringResource.xaml", StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                // Only a merged dictionary whose Source matches the default path, ignoring case,
                // is removed. If none is found, the new dictionary is simply added.
                if (exItem != null)
                    this.Resources.MergedDictionaries.Remove(exItem);

                this.Resources.MergedDictionaries.Add(resItem);
            }
            catch (Exception ex)
            {
                // When the culture's resource file cannot be loaded, the error is logged before
                // any dictionary is removed, so the control keeps its previous strings.
                LogFile.wrLog("[ex482]: ApplyMultiLanguageResource(), " + ex.Message, false);
            }
        }
        #endregion

        #region Region_Wave Assoc
        /// <summary>
        /// Appends to one of the two wave association lists without clearing it first: select_Lst 1
        /// fills lstWaveAssocInfo1, and any other value fills lstWaveAssocInfo2.
        /// </summary>
        private void GetWaveAssocInfo(XmlDocument xDoc, int assoc_id, int select_Lst)
        {
            // Get wave_assoc
            try
            {
                // This expects html/mb_config/wave_assoc to exist. When it is absent,
                // SelectSingleNode yields null, the ChildNodes access throws, and the catch below
                // only logs it.
                XmlNodeList xnl_wave_assoc = xDoc.SelectSingleNode("html/mb_config/wave_assoc").ChildNodes;
                foreach (XmlNode node in xnl_wave_assoc)
                {
                    XmlElement xe = (XmlElement)node;
                    int temp = int.Parse(xe.GetAttribute("id"));
                    // Only the first entry with a matching id is used, because the return after
                    // its children ends the search. No match leaves both lists unchanged.
                    if (temp == assoc_id)
                    {
                        foreach (XmlNode xn in node.ChildNodes)
                        {
                            XmlElement xePara = (XmlElement)xn;
                            int num = int.Parse(xePara.GetAttribute("num"));
                            int patt = int.Parse(xePara.GetAttribute("patt"));
                            // clr is read as hex with no "0x" prefix, so "FF0000" becomes
                            // 16711680; num and patt are read as decimal.
                            int clr = int.Parse(xePara.GetAttribute("clr"), System.Globalization.NumberStyles.HexNumber);
                            switch (select_Lst)
                            {
                                case 1:
                                    this.lstWaveAssocInfo1.Add(new WaveAssocInfo(num, patt, clr));
                                    break;
                                default:
                                    this.lstWaveAssocInfo2.Add(new WaveAssocInfo(num, patt, clr));
                                    break;
                            }
                        }

                        return;
                    }
                }// Get wave_assoc

            }
            catch (Exception ex)
            {
                // A parse error stops the scan, but any entries added before it stay in the list.
                LogFile.wrLog("[ex834]: GetWaveAssocInfo(), " + ex.Message, false);
            }
        }

        /// <summary>
        /// Returns true only when the file exists, the board and LED entries lead to a layout, and
        /// no node on the way failed to parse.
        /// </summary>
        private bool LoadLayout()
        {
            bool bOk = true;
            bool bFound = false;

            int temp = 0;
            string szID;
            string sTemp;

            // A missing file returns false before CheckDefaultFlag runs, so that check is skipped
            // in this case.
            if (File.Exists(this.CfgXml) == false)
            {
                LogFile.wrLog("[warr_6621]: LoadLayout(), rgbcfg.xml is not found. Path = " + this.CfgXml, false);
                return false;
            }

            this.CheckDefaultFlag();

            XmlReaderSettings setting = new XmlReaderSettings();
            setting.IgnoreComments = true;

            using (XmlReader reader = XmlReader.Create(this.CfgXml, setting))
            {
                // This try has only a finally, so a malformed file or a missing mb_config/mb_list
                // node throws out of LoadLayout to its caller. Only errors inside the loops are
                // caught and turned into bOk = false.
                try
                {

                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(reader);
                    XmlElement root = (XmlElement)xmlDoc.SelectSingleNode("html/mb_config");

                    // Get MB_ID
                    XmlNodeList xnl_mb_list = xmlDoc.SelectSingleNode("html/mb_config/mb_list").ChildNodes;                  
                    // These counters give unpinned strips their bits in sequence. They are
                    // declared outside the loops, so the count runs across every node of the
                    // matched layout.
                    int dvCount = 0;
                    int drCount = 0;
                    foreach (XmlNode node in xnl_mb_list)
                    {
                        try
                        {
                            XmlElement xe = (XmlElement)node;
                            szID = xe.GetAttribute("id");                           //find the MB ID
                            // Board ids are compared as decimal integers, so "07" matches 7; the
                            // LED ids below are hex.
                            if (int.Parse(szID) == (int)MB_Id)
                            {
                                foreach (XmlNode xn in node.ChildNodes)
                                {
                                    try
                                    {
                                        XmlElement xe2 = (XmlElement)xn;
                                        szID = xe2.GetAttribute("lid");                 //find the LED id
                                        // lid is parsed as hex, so "1A" equals 26 before it is
                                        // compared with uLedId.
                                        UInt32 xled_id = UInt32.Parse(szID, System.Globalization.NumberStyles.HexNumber);

                                        if (xled_id == this.uLedId)
                                        {
                                            string layout_type = xe2.GetAttribute("layout_type");
                                            // The wave support flags are set only once the LED
                                            // entry is found; when no LED matches, they keep their
                                            // earlier values.
                                            this.bWave1Supported = ModeSupport(WAVE1_SUPP);
                                            this.bWave2Supported = ModeSupport(WAVE2_SUPP);

                                            #region zone settings
                                            // GetAttribute returns an empty string for a missing
                                            // attribute, so an absent wave_zone, wave1_assoc or
                                            // wave2_assoc leaves the related data untouched.
                                            sTemp = xe2.GetAttribute("wave_zone");
                                            if (sTemp != "")
                                            {
                                                GetWZones(sTemp);
                                            }
                                            sTemp = xe2.GetAttribute("wave1_assoc");
                                            if (sTemp != "")
                                            {
                                                temp = int.Parse(sTemp);
                                                // The id found in wave1_assoc fills list 1, and the
                                                // id in wave2_assoc fills list 2.
                                                GetWaveAssocInfo(xmlDoc, temp, 1);
                                            }
                                            sTemp = xe2.GetAttribute("wave2_assoc");
                                            if (sTemp != "")
                                            {
                                                temp = int.Parse(sTemp);
                                                GetWaveAssocInfo(xmlDoc, temp, 2);
                                            }
                                            #endregion

                                            #region default mode&color
                                            sTemp = xe2.GetAttribute("def_mode");
                                            // An empty value or "na" keeps the existing defMode or
                                            // defColor, so only a number overrides it. def_color
                                            // is parsed as decimal here, unlike the hex clr
                                            // values.
                                            if (sTemp != "" && sTemp != "na")
                                            {
                                                this.defMode = int.Parse(sTemp);
                                            }
                                            sTemp = xe2.GetAttribute("def_color");
                                            if (sTemp != "" && sTemp != "na")
                                            {
                                                this.defColor = int.Parse(sTemp);
                                            }
                                            #endregion

                                            #region It813xx/It863xx setting
                                            sTemp = xe2.GetAttribute("uio");
                                            if (sTemp != "")
                                            {
                                                // A non-numeric uio throws and is caught by the
                                                // LED-level catch. That skips this entry's layout
                                                // and lets the scan go on to later LED entries.
                                                this.It86xxUsed = int.Parse(sTemp);
                                            }
                                            #endregion

                                            // With the default flag set, defMode 36 selects
                                            // WaveMode 1 and 37 selects WaveMode 2; any other mode
                                            // leaves WaveMode as it was.
                                            if (bSetDefaulRGB)
                                            {
                                                if (defMode == 36)
                                                    WaveMode = 1;
                                                else if (defMode == 37)
                                                    WaveMode = 2;
                                            }
                                            // The layout is found by plain string comparison of
                                            // its id with layout_type, so "01" does not match "1".
                                            foreach (XmlNode node1 in xmlDoc.SelectSingleNode("html/mb_config/layout").ChildNodes)
                                            {
                                                try
                                                {
                                                    XmlElement xe_lay = (XmlElement)node1;
                                                    szID = xe_lay.GetAttribute("id");
                                                    if (szID == layout_type)                                    //find the layout type
                                                    {
                                                        foreach (XmlNode nd in node1.ChildNodes)
                                                        {
                                                            try
                                                            {
                                                                XmlElement xeNd = (XmlElement)nd;
                                                                string num = xeNd.GetAttribute("num");
                                                                string btn_type = xeNd.GetAttribute("btn_type");
                                                                string ltype = xeNd.GetAttribute("ltype");
                                                                string pin_num = xeNd.GetAttribute("pin_num");

                                                                string ph_para = xeNd.GetAttribute("ph_para");
                                                                string linkto = xeNd.GetAttribute("linkto");

                                                                string size = xeNd.GetAttribute("size");
                                                                string x = xeNd.GetAttribute("l");
                                                                string y = xeNd.GetAttribute("t");
                                                                string tag = xeNd.GetAttribute("tag");

                                                                // The bubble and margin attributes are read only for
                                                                // tagged nodes; untagged nodes pass empty strings to
                                                                // LightLayoutInfo.
                                                                string bub_type = "";
                                                                string bub_x = "";
                                                                string bub_y = "";
                                                                string marg_top = "";
                                                                string marg_side = "";

                                                                if (tag != "")
                                                                {
                                                                    bub_type = xeNd.GetAttribute("bub_type");
                                                                    bub_x = xeNd.GetAttribute("bleft");
                                                                    bub_y = xeNd.GetAttribute("btop");
                                                                    marg_top = xeNd.GetAttribute("marg_top");
                                                                    marg_side = xeNd.GetAttribute("marg_side");
                                                                }

                                                                // strip_cfg collects strip bits. ltype "3" uses
                                                                // 0x01, 0x02 and 0x10, ltype "4" uses 0x04, 0x08,
                                                                // 0x20 and 0x40, and any other type changes nothing.
                                                                if (ltype == "3") //argb
                                                                {
                                                                    if (pin_num != "")
                                                                    {
                                                                        // A pinned strip sets its bit with OR, so a repeated
                                                                        // pin sets it only once. Pins "0", "1" and "2" give
                                                                        // 0x01, 0x02 and 0x10, and any other pin is ignored.
                                                                        switch (pin_num)
                                                                        {
                                                                            case "0":
                                                                                if ((this.strip_cfg & 0x01) == 0)
                                                                                    this.strip_cfg |= 0x01;

                                                                                break;
                                                                            case "1":
                                                                                if ((this.strip_cfg & 0x02) == 0)
                                                                                    this.strip_cfg |= 0x02;

                                                                                break;
                                                                            case "2":
                                                                                if ((this.strip_cfg & 0x10) == 0)
                                                                                    this.strip_cfg |= 0x10;

                                                                                break;
                                                                            default:
                                                                                break;
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // Unpinned ltype "3" nodes take the next slot in
                                                                        // sequence: the first three add 0x01, 0x02 and 0x10,
                                                                        // giving 0x13 when starting from zero. A fourth or
                                                                        // later node adds nothing.
                                                                        if (dvCount == 0)
                                                                        {
                                                                            this.strip_cfg += 0x01;
                                                                            dvCount++;
                                                                        }
                                                                        else if (dvCount == 1)
                                                                        {
                                                                            this.strip_cfg += 0x02;
                                                                            dvCount++;
                                                                        }
                                                                        else if (dvCount == 2)
                                                                        {
                                                                            this.strip_cfg += 0x10;
                                                                            dvCount++;
                                                                        }
                                                                    }
                                                                }
                                                                else if (ltype == "4")
                                                                {
                                                                    if (pin_num != "")
                                                                    {
                                                                        switch (pin_num)
                                                                        {
                                                                            case "0":
                                                                                this.strip_cfg |= 0x04;
                                                                                // Only pin "0" of ltype "4" reads ph_para, which
                                                                                // sets iPhParaFlag when present.
                                                                                if (ph_para != "")
                                                                                {
                                                                                    this.iPhParaFlag = int.Parse(ph_para);
                                                                                }
                                                                                break;
                                                                            case "1":
                                                                                this.strip_cfg |= 0x08;
                                                                                break;
                                                                            case "2":
                                                                                this.strip_cfg |= 0x20;
                                                                                break;
                                                                            case "3":
                                                                                this.strip_cfg |= 0x40;
                                                                                break;
                                                                            default:
                                                                                break;
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // Unpinned ltype "4" nodes add 0x04 and then 0x08;
                                                                        // from the third one on, nothing is added.
                                                                        if (drCount == 0)
                                                                        {
                                                                            this.strip_cfg += 0x04;
                                                                            drCount++;
                                                                        }
                                                                        else if (drCount == 1)
                                                                        {
                                                                            this.strip_cfg += 0x08;
                                                                            drCount++;
                                                                        }
                                                                    }
                                                                } // RGB

                                                                // Nodes that share a linkto value are grouped into
                                                                // one ZoneLinkageInfo whose iParamIdx is that value.
                                                                // For example, nums 1 and 2 with linkto 0 and num 3
                                                                // with linkto 1 give {0: [1, 2]} and {1: [3]}.
                                                                if (linkto != "") //link
                                                                {
                                                                    temp = int.Parse(linkto);
                                                                    if (this.lstZLinkage.Count == 0)
                                                                    {
                                                                        ZoneLinkageInfo zoneL = new ZoneLinkageInfo();
                                                                        zoneL.lstLinkageZone = new List<int>();
                                                                        zoneL.iParamIdx = temp;
                                                                        zoneL.lstLinkageZone.Add(int.Parse(num));
                                                                        this.lstZLinkage.Add(zoneL);
                                                                    }
                                                                    else
                                                                    {
                                                                        bool findOut_zn = false;
                                                                        
                                                                        // The search does not stop at the first hit, but a
                                                                        // group is created only when no match exists, so
                                                                        // each linkto value has at most one entry.
                                                                        for (int i = 0; i < this.lstZLinkage.Count; i++)
                                                                        {
                                                                            if (temp == this.lstZLinkage[i].iParamIdx)
                                                                            {
                                                                                findOut_zn = true;
                                                                                this.lstZLinkage[i].lstLinkageZone.Add(int.Parse(num));
                                                                            }
                                                                        }

                                                                        if (findOut_zn == false)
                                                                        {
                                                                            ZoneLinkageInfo zoneL = new ZoneLinkageInfo();
                                                                            zoneL.lstLinkageZone = new List<int>();
                                                                            zoneL.iParamIdx = temp;
                                                                            zoneL.lstLinkageZone.Add(int.Parse(num));
                                                                            this.lstZLinkage.Add(zoneL);
                                                                        }
                                                                    }
                                                                } //link

                                                                // The entry is added after the strip bits and
                                                                // linkage are handled. If num or linkto fails to
                                                                // parse, this node's entry is skipped while any
                                                                // strip bits it already set remain.
                                                                this.lstLLayout.Add(new LightLayoutInfo(num, btn_type, ltype, linkto, pin_num, size, x, y, tag, bub_type, bub_x, bub_y, marg_top, marg_side));
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                // Each node has its own catch, so one bad node makes
                                                                // the result false but the rest of the layout is
                                                                // still read.
                                                                LogFile.wrLog("[ex561]: LoadLayout(), " + ex.Message, false);
                                                                bOk = false;
                                                            }
                                                        }
                                                        // Only the first layout with a matching id is read.
                                                        // bFound records that a layout was reached even if
                                                        // some of its nodes failed.
                                                        bFound = true;
                                                        break;

                                                    }//find the layout type

                                                }
                                                catch (Exception ex)
                                                {
                                                    LogFile.wrLog("[ex658]: LoadLayout(), " + ex.Message, false);
                                                    bOk = false;
                                                }

                                            }


                                            // The scan stops at the first matching LED entry, so
                                            // later entries with the same lid are ignored.
                                            break;
                                        } //find the LED id
                                    }
                                    catch (Exception ex)
                                    {
                                        LogFile.wrLog("[ex474]: LoadLayout(), " + ex.Message, false);
                                        bOk = false;
                                    }

                                }// Get MB_ID 
                                // The board list is left after the first matching MB id, whether
                                // or not an LED matched inside it.
                                break;
                            }                   //find the MB ID
                        }
                        catch (Exception ex)
                        {
                            LogFile.wrLog("[ex763]: LoadLayout(), " + ex.Message, false);
                            bOk = false;
                        }

                    }

                    // With no matching board, LED entry or layout, bFound stays false and the
                    // result is false even though no exception was logged.
                    if (bFound == false)
                    {
                        bOk = false;
                    }
                }
                finally//Close xmlReaderObject
                {
                    if (reader != null)
                        reader.Close();
                }
            }
            return bOk;
        }
        #endregion
    }
}
