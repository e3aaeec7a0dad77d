/*
 * Finds LED dongles over HID, drives them, and keeps their last settings in rgbcfg.xml.
 * EnumrateDevices scans two vendor/product pairs and keeps only entries that report themselves as
 * a USB dongle. It wraps each in a UsbDongleLed, then loads the saved entries into lstDInfo; every
 * other public method needs that scan first. Effect, calibration and apply calls go to the dongle
 * at a list index. SetLedEffect on a single dongle also updates lstDInfo and writes the matching
 * XML entry through SaveCfgXml. Calibration runs Step_1, Step_2, Step_3, then Calibration_Finish.
 */
using RgbCommon;
using System;
using System.Collections.Generic;
using LedUsbDongle.UsbDongleITE8297;
using McuFwUpdate.IT8297;
using System.Xml;
using System.Threading;


namespace LedUsbDongle
{
    public class LedUsbDongle
    {
        /// <summary>
        /// Counts only the devices GetMonitorHandle accepted. It is reset and increased together
        /// with lstUsbDongleLed, so the two stay equal.
        /// </summary>
        public int iDevicesCount { get; private set; }

        internal const uint ERROR_SUCCESS = 0x00000000; // 指定的操作成功。
        internal const uint ERROR_INVALID_OPERATION = 0x000010DD; // 指定的操作对此时的文件无效。

        /// <summary>
        /// Holds the device list of the pass in progress. GetMonitorHandle reads it by the same
        /// index as MyReportLength, and the second pass replaces it.
        /// </summary>
        Connected_Devices[] cDevs;

        //AIO: 1044, 1, 65417, 204
        //PC ITE8297: 1044, 41216, 65417, 204
        private ushort m_vid = 0x0414;
        private ushort m_pid = 0x0001;

        private ushort devUp = 0xff89;
        private ushort m_vid2 = 0x0414;
        private ushort m_pid2 = 0xA100;
        private ushort devUp2 = 0xff89;
        /// <summary>
        /// One report ID serves both scan passes.
        /// </summary>
        private byte m_reportId = 0xcc;

        /// <summary>
        /// Stays -1 until SetLedEffect stores a dongle index. SaveCfgXml rewrites only the child of
        /// html/dongles whose idx attribute equals this value.
        /// </summary>
        private int start_idx = -1;

        private string m_strCurrentPath = "";
        /// <summary>
        /// Built by plain concatenation, so strCurrentPath must end with a directory separator;
        /// otherwise the file name is joined onto the last folder name.
        /// </summary>
        private string CfgXml = "";

        List<UsbDongleLed> lstUsbDongleLed = new List<UsbDongleLed>();

        /// <summary>
        /// Filled by ConnectDevice for each device found, with entry i belonging to cDevs[i]. The
        /// second pass overwrites the first pass's entries.
        /// </summary>
        HID_ReportByteLengt[] MyReportLength = new HID_ReportByteLengt[256];

        /// <summary>
        /// Saved settings in file order. SetLedEffect and SaveCfgXml use one index for this list,
        /// for lstUsbDongleLed and for the idx attribute. The file's entries are therefore expected
        /// in enumeration order, with idx 0, 1, 2 and so on.
        /// </summary>
        List<DongleInfo> lstDInfo = new List<DongleInfo>();

        public LedUsbDongle(string strCurrentPath)
        {
            iDevicesCount = 0;
            m_strCurrentPath = strCurrentPath;
            CfgXml = m_strCurrentPath + "rgbcfg.xml";
        }

        /// <summary>
        /// Returns the number of dongles kept across both passes. Devices of other types found
        /// under the same IDs are logged and skipped.
        /// </summary>
        public int EnumrateDevices()
        {
            int nDevice = InvkGHidApi.ConnectDevice(m_vid, m_pid, devUp, m_reportId, MyReportLength);
            iDevicesCount = 0;
            // A new scan starts from no dongles and no saved entries.
            lstUsbDongleLed.Clear();
            lstDInfo.Clear();
            
            if(nDevice > 0)
            {
                cDevs = new Connected_Devices[nDevice];

                InvkGHidApi.GetConnectedList(m_vid, m_pid, cDevs);
                for(int i = 0; i < nDevice; i++)
                {
                    // -1 means the entry is not a USB dongle. Otherwise the device number is
                    // passed to UsbDongleLed as a byte.
                    int h_monitor = GetMonitorHandle(i);
                    if (h_monitor != -1)
                    {
                        UsbDongleLed dongle = new UsbDongleLed((byte)h_monitor, MyReportLength[i].FeatureLength, m_strCurrentPath);
                        lstUsbDongleLed.Add(dongle);
                        iDevicesCount++;
                    }
                    
                }
                
            }
            nDevice = 0;
            // Second pass, for the other vendor/product pair. Its dongles get that pair passed in;
            // the first pass uses the constructor that takes none.
            nDevice = InvkGHidApi.ConnectDevice(m_vid2, m_pid2, devUp2, m_reportId, MyReportLength);

            if(nDevice > 0)
            {
                cDevs = new Connected_Devices[nDevice];
                InvkGHidApi.GetConnectedList(m_vid2, m_pid2, cDevs);

                for (int i = 0; i < nDevice; i++)
                {
                    int h_monitor = GetMonitorHandle(i);
                    if (h_monitor != -1)
                    {
                        UsbDongleLed dongle = new UsbDongleLed((byte)h_monitor, MyReportLength[i].FeatureLength, m_strCurrentPath, m_vid2, m_pid2);
                        
                        lstUsbDongleLed.Add(dongle);
                        iDevicesCount++;
                    }
                }
            }

            // Runs after both passes because it stops reading entries once their number reaches
            // the dongle count.
            ParseCfgXml();

            return iDevicesCount;
        }

        /// <summary>
        /// 使 MCU 根據設定更改 Led 顯示狀態。
        /// </summary>
        /// <returns>0 表示成功，大於0表示失敗</returns>
        public uint Apply(int iApplyBit)
        {
            // Each dongle's code overwrites the previous one, so the result is the last dongle's
            // code. With no dongles, the result is 0.
            uint ret = 0;
            foreach (UsbDongleLed dongle in lstUsbDongleLed)
            {
                ret = dongle.Apply(iApplyBit);
            }
            return ret;
        }

        /// <summary>
        /// Divisions -1 sends the effect to every dongle and saves nothing. Any other value picks
        /// one dongle by list index, and an index past the end makes the List indexer throw. Device
        /// calls always pass true as their last argument; bApplyNow only decides whether to save.
        /// Example: SetLedEffect(mode, 0x00FF00, 2, 5, 1) with two file entries updates dongle 1,
        /// sets start_idx to 1, and rewrites the entry whose idx is 1.
        /// </summary>
        public uint SetLedEffect(int mode, int iColor, int speed, int Brightness, int Divisions = -1, bool bApplyNow = false)
        {
            uint ret = 0;
            if (iDevicesCount < 1)
            {
                // Returned before any list access, so calls made before a successful scan do
                // nothing.
                return ERROR_INVALID_OPERATION;
            }
            
            if(Divisions == -1)
            {
                foreach (UsbDongleLed dongle in lstUsbDongleLed)
                {
                    ret = dongle.SetLedEffect(TransferMode(mode), iColor, speed, Brightness, -1, true);
                }
            }
            else
            {
                // The off mode sends color -1 in place of the caller's color.
                if(mode == (ushort)PatternType.LPT_OFF_8297)
                {
                    ret = lstUsbDongleLed[Divisions].SetLedEffect(TransferMode(mode), -1, speed, Brightness, -1, true);
                }
                else
                {
                    ret = lstUsbDongleLed[Divisions].SetLedEffect(TransferMode(mode), iColor, speed, Brightness, -1, true);
                }

                // Settings are stored and written to the file only when bApplyNow is false and
                // rgbcfg.xml gave this dongle an entry in lstDInfo.
                if (!bApplyNow && Divisions < lstDInfo.Count)
                {
                    start_idx = Divisions;

                    lstDInfo[Divisions].zone_0.ledMode = mode;
                    lstDInfo[Divisions].zone_0.ledColor0 = iColor;
                    lstDInfo[Divisions].zone_0.spLv = speed;
                    lstDInfo[Divisions].zone_0.briLv = Brightness;

                    SaveCfgXml();
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns null when rgbcfg.xml supplied no entries. Otherwise Index must be below the
        /// entry count, or the List indexer throws.
        /// </summary>
        public DongleInfo GetDongInfo(int Index)
        {
            if (lstDInfo.Count == 0)
            {
                return null;
            }

            return lstDInfo[Index];
        }

        //==========================================
        //Calibration
        //=====================================
        public void GetStep1Value(int iNum, int iVal)
        {
            // Keeps iNum within the dongles found. The three GetStep methods differ only in the
            // step number they forward.
            if (iDevicesCount < 1 || iNum >= iDevicesCount)
            {
                return;
            }

            lstUsbDongleLed[iNum].GetCalibrationValue(1, iVal);
        }

        public void GetStep2Value(int iNum, int iVal)
        {
            if (iDevicesCount < 1 || iNum >= iDevicesCount)
            {
                return;
            }

            lstUsbDongleLed[iNum].GetCalibrationValue(2, iVal);
        }

        public void GetStep3Value(int iNum, int iVal)
        {
            if (iDevicesCount < 1 || iNum >= iDevicesCount)
            {
                return;
            }

            lstUsbDongleLed[iNum].GetCalibrationValue(3, iVal);
        }

        public void RGB_Calibration_Step_1(int iNum)
        {
            //reset Parameter
            lstUsbDongleLed[iNum].ClearIT8297Parameter();
            // Clears the parameters and sets a static effect with color 0 before changing the
            // divisions and pin definition and showing red. Unlike the GetStep methods, the
            // calibration methods do not check iNum.
            lstUsbDongleLed[iNum].SetLedEffect(LMode_8297.LE_STATIC, 0, -1, -1, -1, true);

            lstUsbDongleLed[iNum].SetCalibrationDivis(5);
            lstUsbDongleLed[iNum].SetStripPinDefine(0);

            lstUsbDongleLed[iNum].CalibrateShowColor(System.Drawing.Color.Red);
        }
        public void RGB_Calibration_Step_2(int iNum)
        {
            // Only shows green, relying on Step_1 having prepared the dongle.
            lstUsbDongleLed[iNum].CalibrateShowColor(System.Drawing.Color.Green);
        }
        public void RGB_Calibration_Step_3(int iNum)
        {
            lstUsbDongleLed[iNum].CalibrateShowColor(System.Drawing.Color.Blue);
        }
        public void Calibration_Finish(int iNum)
        {
            // Sets the pin definition back to 1 after Step_1 set it to 0, then has the dongle save
            // its settings.
            lstUsbDongleLed[iNum].SetStripPinDefine(1);
            lstUsbDongleLed[iNum].SaveSetting();
        }

        private int GetMonitorHandle(int idx)
        {
            string msg = "";
            // Logs each entry with its device type before the type check, including entries that
            // are then rejected.
            switch (cDevs[idx].device)
            {
                case McuOnDevice.LM_RSV:
                    msg = string.Format("[msg_744]: idx = {0}, device = Demo.", idx);
                    break;
                case McuOnDevice.LM_MB:
                    msg = string.Format("[msg_744]: idx = {0}, device = Motherboard.", idx);
                    break;
                case McuOnDevice.LM_BOX:
                    msg = string.Format("[msg_744]: idx = {0}, device = LEDBox.", idx);
                    break;
                case McuOnDevice.LM_TV:
                    msg = string.Format("[msg_744]: idx = {0}, device = Monitor.", idx);
                    break;
                case McuOnDevice.LM_OTHER:
                    msg = string.Format("[msg_744]: idx = {0}, device = Others.", idx);
                    break;
                case McuOnDevice.LM_USBDONGLE:
                    msg = string.Format("[msg_744]: idx = {0}, device = UsbDongle.", idx);
                    break;
                default:
                    msg = string.Format("[msg_744]: idx = {0}, device = Unknown IT8295 device.", idx);
                    break;
            }
            LogFile.wrLog(msg);

            // Only USB dongles yield their device number; -1 tells the scan loops to skip the
            // entry.
            if (cDevs[idx].device == McuOnDevice.LM_USBDONGLE) return cDevs[idx].devNum;
            else return -1;
        }

        private void ParseCfgXml()
        {
            int iCount = 0;
            

            XmlDocument xml = new XmlDocument();
            // Without the file, lstDInfo stays empty, so SetLedEffect never saves and GetDongInfo
            // returns null.
            if (!System.IO.File.Exists(CfgXml))
            {
                LogFile.wrLog("[warr_6621]: rgbcfg.xml is not found. Path = " + CfgXml);
                return;
            }

            try
            {
                xml.Load(CfgXml);

                // Expects html/dongles, whose children each carry an idx attribute and contain
                // elements with idx, mode, color0, sp and bri attributes. If html/dongles is
                // missing, SelectSingleNode returns null and the resulting exception reaches the
                // outer catch.
                foreach (XmlNode node2 in xml.SelectSingleNode("html/dongles").ChildNodes)
                {
                    DongleInfo dongle = new DongleInfo();
                    dongle.zone_0 = new LEDParam();

                    // A bad entry, such as one with a non-numeric attribute or a non-element
                    // child, is logged and skipped without being added or counted. Later entries
                    // then move down one place in lstDInfo.
                    try
                    {
                        string strName;
                        XmlElement xe2 = (XmlElement)node2;
                        strName = xe2.GetAttribute("idx");
                        dongle.iMIdx = int.Parse(strName);


                        foreach (XmlNode node3 in node2.ChildNodes)
                        {
                            XmlElement xe3 = (XmlElement)node3;
                            strName = xe3.GetAttribute("idx");
                            int iDevIdx = int.Parse(strName);

                            strName = xe3.GetAttribute("mode");
                            int iMode = int.Parse(strName);

                            strName = xe3.GetAttribute("color0");
                            // color0 is read as hex without a 0x prefix. For example, 00FF0000
                            // gives 0xFF0000, and FFFFFFFF gives -1.
                            int iColor = int.Parse(strName, System.Globalization.NumberStyles.HexNumber);

                            strName = xe3.GetAttribute("sp");
                            int iSpeed = int.Parse(strName);

                            strName = xe3.GetAttribute("bri");
                            int iBri = int.Parse(strName);


                            // Each child overwrites zone_0, so when an entry has several children
                            // the last one's values remain.
                            dongle.zone_0.ledMode = iMode;
                            dongle.zone_0.ledColor0 = iColor;
                            dongle.zone_0.spLv = iSpeed;
                            dongle.zone_0.briLv = iBri;
                        }

                        lstDInfo.Add(dongle);

                        iCount++;
                        // Stops once one entry per dongle is stored. With no dongles, iCount is
                        // already 1 at the first check and never equals 0, so every entry is read.
                        if (iCount == lstUsbDongleLed.Count)
                        {
                            break;
                        }
                    }
                    catch(Exception ex)
                    {
                        LogFile.wrLog(string.Format("[ex546]: ParseCfgXml(), {0}", ex.Message));
                    }
                }
            }
            catch(Exception ex)
            {
                LogFile.wrLog(string.Format("[ex146]: GetSpecialCaseInfo(), {0}", ex.Message));
            }
        }

        private void SaveCfgXml()
        {
            XmlDocument xml = new XmlDocument();
            XmlNodeList root_list;
            string strName;

            // When the file is missing, nothing is written or logged.
            if (!System.IO.File.Exists(CfgXml))
            {               
                return;
            }

            try
            {
                xml.Load(CfgXml);

                root_list = xml.SelectSingleNode("html/dongles").ChildNodes;

                // The outer loop repeats the same search once per dongle, and each pass writes the
                // same four values.
                for (int i = 0; i < lstUsbDongleLed.Count; i++)
                {
                    foreach (XmlNode node2 in root_list)
                    {
                        XmlElement xe2 = (XmlElement)node2;
                        strName = xe2.GetAttribute("idx");
                        int iIndex = int.Parse(strName);
                        if (iIndex == start_idx)
                        {
                            foreach (XmlNode node3 in node2.ChildNodes)
                            {
                                XmlElement xe3 = (XmlElement)node3;
                                strName = xe3.GetAttribute("idx");
                                int iDevIdx = int.Parse(strName);

                                // Only the child with idx 0 is written, using
                                // lstDInfo[start_idx].zone_0.
                                if (iDevIdx == 0)
                                {
                                    // If an attribute is missing, the indexer returns null and the
                                    // assignment throws. The catch is then reached before the
                                    // save.
                                    XmlAttribute modeAtr = node3.Attributes["mode"];
                                    int iTemp = lstDInfo[start_idx].zone_0.ledMode;
                                    modeAtr.Value = iTemp.ToString();

                                    XmlAttribute colorAtr = node3.Attributes["color0"];
                                    iTemp = lstDInfo[start_idx].zone_0.ledColor0;
                                    // X8 writes eight hex digits: 0xFF0000 becomes 00FF0000, which
                                    // ParseCfgXml reads back with HexNumber.
                                    colorAtr.Value = iTemp.ToString("X8");

                                    XmlAttribute spAtr = node3.Attributes["sp"];
                                    iTemp = lstDInfo[start_idx].zone_0.spLv;
                                    spAtr.Value = iTemp.ToString();

                                    XmlAttribute briAtr = node3.Attributes["bri"];
                                    iTemp = lstDInfo[start_idx].zone_0.briLv;
                                    briAtr.Value = iTemp.ToString();
                                }
                            }
                        }
                    }
                }

                // Saved once, after all edits; an exception before this point leaves the file
                // unchanged.
                xml.Save(CfgXml);
            }
            catch(Exception ex)
            {
                // Passes bShowMsg as false, so only the log file receives this message.
                LogFile.wrLog(string.Format("[ex5789]: SaveCfgXml(), {0}", ex.Message),false);
            }
        }

        private LMode_8297 TransferMode(int mode)
        {
            // Translates the caller's PatternType number into a dongle mode. Any value not listed,
            // including numbers outside PatternType, falls back to LE_STATIC.
            switch ((PatternType)mode)
            {
                case PatternType.LPT_OFF_8297:
                    return LMode_8297.LE_OFF;
                    
                case PatternType.LPT_STATIC_8297:
                    return LMode_8297.LE_STATIC;
                case PatternType.LPT_BREATH_8297:
                    return LMode_8297.LE_BREATH;
                case PatternType.LPT_WAVE_8297:
                    return LMode_8297.LE_ARGB_Wave;
                case PatternType.LPT_FLASH_8297:
                    return LMode_8297.LE_MIXER;
                case PatternType.LPT_RAINBOW_8297:
                    return LMode_8297.LE_COLOR_CYCLE;


                case PatternType.Neon_8297_4L:
                    return LMode_8297.LE_SPEED_ON_OFF;

                case PatternType.Starry_8297_4L:
                    return LMode_8297.LE_STARRY;

                case PatternType.Double_Comet_8297_4L:
                    return LMode_8297.LE_DOUBLE_COMET;

                case PatternType.Double_Arrow_8297_4L:
                    return LMode_8297.LE_2_ARGB_Wave;
                case PatternType.Directional_Wave_8297_4L:
                    return LMode_8297.LE_BUTTERFLIES;
                case PatternType.Mulitple_Colors_Wave_8297_4L:
                    return LMode_8297.LE_COLOR_FLOW;

                case PatternType.Pat_Fade_12_Color_8298:
                    return LMode_8297.LE_C_COMPOSE;

                case PatternType.Pat_Blink_12_Color_8298:
                    return LMode_8297.LE_C_BLINK;

                case PatternType.ENUM_AURA_TurnOn:
                    return LMode_8297.LE_AURA_TurnOn;

                case PatternType.ENUM_AURA_TurnOn_Ani_Displayer:
                    return LMode_8297.LE_AURA_TurnOn_Ani_Displayer;
                case PatternType.Pat_Music_8298:
                    return LMode_8297.LE_EQUALIZER;

                default:    return LMode_8297.LE_STATIC;
            }
        }
    }
}
