using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GBT_Comm_Fun;
using McuFwUpdate.IT8297;
using RGBFI;
using RgbCommon;

namespace RgbMotherboard
{
    /// <summary>
    /// Driver of the board's LED controller, the USB HID device 048D:8297 or 048D:5702 (usage page
    /// 0xFF89, report 0xCC) that reports itself as a motherboard, reached through GHidApi.dll
    /// (McuFwUpdate.IT8297.InvkGHidApi). Its registers go 32 to a 64-byte report: register r is
    /// byte 2 + r % 32 of the report with command 0x80 + r / 32. The registers:
    ///   0x00 device id (4 bytes, little-endian; 0 or no answer: no controller)
    ///   0x04 LED id (8 bytes)   0x0C board id (MBIdentify)   0x0D zone count (8 at most)
    ///   0x0E MCU type (2 bytes) 0x10 ARGB 2.0 headers (bit n: header n)
    ///   0x11 keep-LEDs-in-suspend offered (not 0)   0x12 LED power state in suspend
    ///   0x13 MSDL support state 0x14 saving of LED parameters (1 on, 0 off)
    ///   0x15 wave mode (WaveType)   0x16 software effects (bit 0 wave, bit 1 ARGB 2.0 effect timer,
    ///        bit 2 ARGB 2.0 power output)   0x17 save command   0x18 ARGB 2.0 scan phase reached (1..5)
    ///   0x19 strip under calibration   0x1A colour byte it lights (0..2)
    ///   0x20 + 8n header n: strip count, then the LEDs of each strip (7 strips at most)
    ///   0x40 + 4s strip s: colour-byte position of red, green and blue
    ///   0x60 model name (32 bytes ASCII, 0-terminated)
    ///   0x80 + 16z zone z: mode, colour 0..2 (3 bytes each, red first), speed, brightness,
    ///        LED type, division it maps to, device index (of an ARGB 2.0 zone: its header)
    ///   0x100 + 0x3C0h header h: 6 bytes an LED (160 at most): mode, colour (red first), speed,
    ///        brightness; set from the page's %TEMP%\ArgbG2Header&lt;h&gt;Setting.json when its zone
    ///        takes mode 71
    /// </summary>
    public class RGB_Motherboard
    {
        private const ushort Vid = 0x048D, UsagePage = 0xFF89;
        private const byte ReportId = 0xCC, REG_PAGE = 0x80;
        private static readonly ushort[] Pids = { 0x8297, 0x5702 };
        private ushort pid;
        private byte devNum;
        private const int MaxZones = 8;
        private const int REG_LED_ID = 0x04, REG_MB_ID = 0x0C, REG_ZONES = 0x0D, REG_MCU = 0x0E,
            REG_GEN2 = 0x10, REG_SUSP_OPT = 0x11, REG_SUSP_PWR = 0x12, REG_MSDL = 0x13, REG_SAVE_EN = 0x14,
            REG_WAVE = 0x15, REG_EFFECT = 0x16, REG_SAVE = 0x17, REG_SCAN = 0x18, REG_CORR_STRIP = 0x19,
            REG_CORR_POS = 0x1A, REG_HEADER = 0x20, REG_CALIB = 0x40, REG_NAME = 0x60, REG_ZONE = 0x80,
            REG_HEADER_LEDS = 0x100, HEADER_LEDS_SIZE = 0x3C0, MODE_PER_LED = 71;

        private readonly Gen2StripInfo[] gen2 = new Gen2StripInfo[4];
        private readonly int[] colourSeen = new int[3];
        private StripLight corrStrip = StripLight.STRIP_NONE;

        public int DevId { get; private set; }
        public string DeviceName { get; private set; } = "";
        /// <summary>Parameter of the next Apply, and the answer of GET_MSDL_SUPP_STATE.</summary>
        public string sInfo { get; set; } = "";

        /// <summary>
        /// Looks for the controller; a board without one (or without GHidApi.dll) gives DevId 0.
        /// A controller with ARGB 2.0 headers has them scanned at once.
        /// </summary>
        public RGB_Motherboard()
        {
            for (int i = 0; i < 4; i++)
                gen2[i] = new Gen2StripInfo();
            try
            {
                foreach (ushort p in Pids)
                {
                    int n = InvkGHidApi.ConnectDevice(Vid, p, UsagePage, ReportId, new HID_ReportByteLengt[16]);
                    if (pid != 0 || n <= 0)
                        continue;
                    Connected_Devices[] devs = new Connected_Devices[n];
                    InvkGHidApi.GetConnectedList(Vid, p, devs);
                    foreach (Connected_Devices d in devs)
                        if (pid == 0 && d.device == McuOnDevice.Motherboard)
                        {
                            pid = p;
                            devNum = (byte)d.devNum;
                        }
                }
                uint id = 0;
                for (int i = 0; i < 4; i++)
                    id |= (uint)Rd(i) << (8 * i);
                DevId = (int)id;
            }
            catch (Exception)
            {
                DevId = 0;
            }
            if (DevId == 0)
                return;

            StringBuilder name = new StringBuilder();
            for (int i = 0; i < 32 && Rd(REG_NAME + i) != 0; i++)
                name.Append((char)Rd(REG_NAME + i));
            DeviceName = name.ToString();

            if (Gen2StripSupported() == 1)
            {
                Apply(RGB_Command_ID.START_GEN2_DEV_INIT);
                Apply(RGB_Command_ID.START_ARGB20_SCAN);
                Apply(RGB_Command_ID.START_ARGB20_BRIGHTNESS);
                Apply(RGB_Command_ID.START_ARGB20_IDN2CNT);
                Apply(RGB_Command_ID.START_ARGB20_BRIGHTNESS_POST);
            }
        }

        public int GetMbId() { return Rd(REG_MB_ID); }

        public UInt64 GetLedId64()
        {
            UInt64 id = 0;
            for (int i = 0; i < 8; i++)
                id |= (UInt64)Rd(REG_LED_ID + i) << (8 * i);
            return id;
        }

        public int GetMcuType() { return Rd(REG_MCU) | (Rd(REG_MCU + 1) << 8); }

        /// <summary>1 when the board has ARGB 2.0 headers, else 0.</summary>
        public int Gen2StripSupported() { return (Rd(REG_GEN2) & 0x0F) != 0 ? 1 : 0; }

        /// <summary>1 once the last phase of an ARGB 2.0 scan has run, else 0.</summary>
        public int GetGen2ScanState() { return Rd(REG_SCAN) == 5 ? 1 : 0; }

        /// <summary>Gen2StripCfg JSON: the headers there are, and those where the scan found LEDs.</summary>
        public string GetDStripCfg()
        {
            Gen2StripCfg cfg = new Gen2StripCfg();
            cfg.SupportFlag = Rd(REG_GEN2) & 0x0F;
            cfg.Header0IsMatch = gen2[0].totalLeds > 0 ? 1 : 0;
            cfg.Header1IsMatch = gen2[1].totalLeds > 0 ? 1 : 0;
            cfg.Header2IsMatch = gen2[2].totalLeds > 0 ? 1 : 0;
            cfg.Header3IsMatch = gen2[3].totalLeds > 0 ? 1 : 0;
            return Json_Fun.Get_Json_String(cfg, typeof(Gen2StripCfg));
        }

        /// <summary>The LED power states in suspend, "value#name," each (empty when not offered).</summary>
        public string GetLedSuspOptItem() { return Rd(REG_SUSP_OPT) != 0 ? "1#on,0#off," : ""; }

        /// <summary>The effect of each zone, as a List&lt;LEDParam&gt; JSON.</summary>
        public string GetLedSetting()
        {
            List<LEDParam> lst = new List<LEDParam>();
            for (int z = 0; z < Zones(); z++)
            {
                int r = REG_ZONE + 16 * z;
                lst.Add(new LEDParam
                {
                    ledMode = Rd(r), ledColor0 = RdColour(r + 1), ledColor1 = RdColour(r + 4), ledColor2 = RdColour(r + 7),
                    spLv = Rd(r + 10), briLv = Rd(r + 11), ledType = Rd(r + 12), devIdx = Rd(r + 14)
                });
            }
            return Json_Fun.Get_Json_String(lst, typeof(List<LEDParam>));
        }

        /// <summary>The division each zone maps to, as a List&lt;LED_LAYOUT&gt; JSON.</summary>
        public string GetLedLayoutInfo()
        {
            List<LED_LAYOUT> lst = new List<LED_LAYOUT>();
            for (int z = 0; z < Zones(); z++)
                lst.Add(new LED_LAYOUT { zIdx = z, mapTo = Rd(REG_ZONE + 16 * z + 13) });
            return Json_Fun.Get_Json_String(lst, typeof(List<LED_LAYOUT>));
        }

        public void Apply(RGB_Command_ID cmd)
        {
            switch (cmd)
            {
                case RGB_Command_ID.COLOR:
                    WriteZones(ParseParams(sInfo), false);
                    Wr(REG_WAVE, (int)WaveType.NoWave);
                    break;
                case RGB_Command_ID.RGB:
                    WriteZones(ParseParams(sInfo), true);
                    break;
                case RGB_Command_ID.WAVE1:
                case RGB_Command_ID.WAVE2:
                    // The wave commands may come without parameters: the zones keep theirs.
                    if (!string.IsNullOrEmpty(sInfo))
                        WriteZones(ParseParams(sInfo), false);
                    Wr(REG_WAVE, (int)(cmd == RGB_Command_ID.WAVE1 ? WaveType.Wave1 : WaveType.Wave2));
                    break;
                case RGB_Command_ID.TRICOLOR_RAINBOW:
                    Wr(REG_WAVE, (int)WaveType.SWWave);
                    Wr(REG_EFFECT, Rd(REG_EFFECT) | 1);
                    break;
                case RGB_Command_ID.CLEAR_LED_DATA_AND_KEY:
                    for (int z = 0; z < Zones(); z++)
                        for (int i = 0; i < 12; i++)
                            Wr(REG_ZONE + 16 * z + i, 0);
                    Wr(REG_WAVE, (int)WaveType.NoWave);
                    break;
                case RGB_Command_ID.STOP_ALL_EFFECT:
                    Wr(REG_EFFECT, Rd(REG_EFFECT) & ~1);
                    break;
                case RGB_Command_ID.STOP_ALL_EFFECT_POWER_CONTROL:
                    Wr(REG_EFFECT, 0);
                    break;
                case RGB_Command_ID.USE_SW_EFFECT_EX_TIMER:
                    Wr(REG_EFFECT, Rd(REG_EFFECT) | 2);
                    break;
                case RGB_Command_ID.START_ARGB20_SW_EFF_PWR_OTPT:
                    Wr(REG_EFFECT, Rd(REG_EFFECT) | 4);
                    break;
                case RGB_Command_ID.GET_MSDL_SUPP_STATE:
                    sInfo = Rd(REG_MSDL).ToString();
                    break;
                case RGB_Command_ID.SET_MSDL_SUPP_STATE:
                    Wr(REG_MSDL, int.Parse(sInfo));
                    break;
                case RGB_Command_ID.SET_LED_SUSP_PWR_STA:
                    Wr(REG_SUSP_PWR, int.Parse(sInfo));
                    break;
                // The ARGB 2.0 scan, phase by phase: init, strip count, scan brightness, LEDs of
                // each strip, brightness back and the result of every header written for the page
                // (%TEMP%\ArgbG2Header<N>Info.json; a header without strips gets an empty one).
                case RGB_Command_ID.START_GEN2_DEV_INIT:
                    for (int n = 0; n < 4; n++)
                        gen2[n] = new Gen2StripInfo();
                    Wr(REG_SCAN, 1);
                    break;
                case RGB_Command_ID.START_ARGB20_SCAN:
                    for (int n = 0; n < 4; n++)
                        if ((Rd(REG_GEN2) & (1 << n)) != 0)
                            gen2[n].numStrip = Math.Min((int)Rd(REG_HEADER + 8 * n), 7);
                    Wr(REG_SCAN, 2);
                    break;
                case RGB_Command_ID.START_ARGB20_BRIGHTNESS:
                    Wr(REG_SCAN, 3);
                    break;
                case RGB_Command_ID.START_ARGB20_IDN2CNT:
                    for (int n = 0; n < 4; n++)
                    {
                        gen2[n].LedsOfStrip = new int[gen2[n].numStrip];
                        for (int s = 0; s < gen2[n].numStrip; s++)
                            gen2[n].LedsOfStrip[s] = Rd(REG_HEADER + 8 * n + 1 + s);
                        gen2[n].totalLeds = 0;
                        foreach (int leds in gen2[n].LedsOfStrip)
                            gen2[n].totalLeds += leds;
                    }
                    Wr(REG_SCAN, 4);
                    break;
                case RGB_Command_ID.START_ARGB20_BRIGHTNESS_POST:
                    for (int n = 0; n < 4; n++)
                        File.WriteAllText(Path.Combine(Path.GetTempPath(), "ArgbG2Header" + n + "Info.json"),
                            Json_Fun.Get_Json_String(gen2[n], typeof(Gen2StripInfo)));
                    Wr(REG_SCAN, 5);
                    break;
            }
        }

        /// <summary>Saving of the LED parameters by the controller on (1) or off (0).</summary>
        public void save_led_parameters(int iVal) { Wr(REG_SAVE_EN, iVal); }

        /// <summary>Makes the controller keep the effect it shows (1).</summary>
        public void SaveSetting(int iVal) { Wr(REG_SAVE, iVal); }

        /// <summary>Every zone static in one colour (0xRRGGBB).</summary>
        public void SetAllLedColor(uint color)
        {
            for (int z = 0; z < Zones(); z++)
            {
                Wr(REG_ZONE + 16 * z, (int)PatternType.STATIC);
                WrColour(REG_ZONE + 16 * z + 1, (int)color);
            }
            Wr(REG_WAVE, (int)WaveType.NoWave);
        }

        /// <summary>One LEDParam (JSON) for every zone.</summary>
        public void EasySetRGB(string param)
        {
            LEDParam p = (LEDParam)Json_Fun.From_Json_String(param, typeof(LEDParam));
            if (p == null)
                throw new ArgumentException("not an LED parameter: " + param);
            List<LEDParam> lst = new List<LEDParam>();
            for (int z = 0; z < Zones(); z++)
                lst.Add(p);
            WriteZones(lst, false);
        }

        // Colour calibration: each step lights one colour byte of the strip at full; the user
        // says which colour (1 red, 2 green, 3 blue) shows, and the strip's order is kept.
        public void PrepareCorrection(StripLight strip)
        {
            corrStrip = strip;
            Array.Clear(colourSeen, 0, 3);
            Wr(REG_CORR_STRIP, (int)strip);
        }

        public void CorrectionStep1() { Wr(REG_CORR_POS, 0); }
        public void CorrectionStep2() { Wr(REG_CORR_POS, 1); }
        public void CorrectionStep3() { Wr(REG_CORR_POS, 2); }

        public void WhatColorSee(int step, int color)
        {
            if (step >= 1 && step <= 3)
                colourSeen[step - 1] = color;
        }

        public void CorrectionDone()
        {
            int[] pos = { -1, -1, -1 };
            for (int b = 0; b < 3; b++)
            {
                int c = colourSeen[b] - 1;
                if (c < 0 || c > 2 || pos[c] != -1)
                    throw new InvalidOperationException("red, green and blue must each be seen once");
                pos[c] = b;
            }
            for (int c = 0; c < 3; c++)
                Wr(REG_CALIB + 4 * (int)corrStrip + c, pos[c]);
            Wr(REG_CORR_STRIP, 0);
        }

        private int Zones() { return Math.Min((int)Rd(REG_ZONES), MaxZones); }

        private static List<LEDParam> ParseParams(string json)
        {
            List<LEDParam> lst = (List<LEDParam>)Json_Fun.From_Json_String(json, typeof(List<LEDParam>));
            if (lst == null)
                throw new ArgumentException("not a list of LED parameters: " + json);
            return lst;
        }

        private void WriteZones(List<LEDParam> lst, bool bColoursOnly)
        {
            for (int z = 0; z < Math.Min(lst.Count, Zones()); z++)
            {
                int r = REG_ZONE + 16 * z;
                WrColour(r + 1, lst[z].ledColor0);
                WrColour(r + 4, lst[z].ledColor1);
                WrColour(r + 7, lst[z].ledColor2);
                if (bColoursOnly)
                    continue;
                Wr(r, lst[z].ledMode);
                Wr(r + 10, lst[z].spLv);
                Wr(r + 11, lst[z].briLv);
                if (lst[z].ledMode == MODE_PER_LED)
                    LoadHeaderLeds(Rd(r + 14));
            }
        }

        /// <summary>
        /// The per-LED effects the page wrote for ARGB 2.0 header h into its LED registers: each
        /// group's mode, speed and brightness on the LEDs of its sections, in the group's colour or
        /// the one listed for the LED. Without the file the LEDs keep theirs.
        /// </summary>
        private void LoadHeaderLeds(int h)
        {
            string file = Path.Combine(Path.GetTempPath(), "ArgbG2Header" + h + "Setting.json");
            if (!File.Exists(file))
                return;
            ARGB20EffCfg cfg = (ARGB20EffCfg)Json_Fun.From_Json_String(File.ReadAllText(file), typeof(ARGB20EffCfg));
            foreach (LedGroupInfo g in cfg.ledGroupInfos)
                foreach (SectionInfo sec in g.lstSectionInfo)
                    for (int sn = sec.start_sn; sn < Math.Min(sec.start_sn + sec.length, HEADER_LEDS_SIZE / 6); sn++)
                    {
                        int r = REG_HEADER_LEDS + HEADER_LEDS_SIZE * h + 6 * sn;
                        ExpectColor own = g.lstExpColor.Find(e => e.lstSN.Contains(sn));
                        Wr(r, g.iLedMode);
                        WrColour(r + 1, own != null ? own.iColor : g.iLedColor);
                        Wr(r + 4, g.iSpLv);
                        Wr(r + 5, g.iBriLv);
                    }
        }

        private int RdColour(int reg) { return (Rd(reg) << 16) | (Rd(reg + 1) << 8) | Rd(reg + 2); }

        private void WrColour(int reg, int color)
        {
            Wr(reg, color >> 16);
            Wr(reg + 1, color >> 8);
            Wr(reg + 2, color);
        }

        /// <summary>The report that holds register reg.</summary>
        private byte[] Page(int reg)
        {
            byte[] buf = new byte[64];
            buf[1] = (byte)(REG_PAGE + (reg >> 5));
            if (pid == 0 || InvkGHidApi.ReadDataFromDevice(Vid, pid, devNum, buf, 64) <= 0)
                throw new IOException("the LED controller does not answer");
            buf[0] = ReportId;
            buf[1] = (byte)(REG_PAGE + (reg >> 5));
            return buf;
        }

        private byte Rd(int reg) { return Page(reg)[2 + (reg & 31)]; }

        private void Wr(int reg, int val)
        {
            byte[] buf = Page(reg);
            buf[2 + (reg & 31)] = (byte)val;
            if (InvkGHidApi.WriteDataToDevice(Vid, pid, devNum, buf, 64) <= 0)
                throw new IOException("the LED controller does not answer");
        }
    }
}
