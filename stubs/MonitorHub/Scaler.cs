// Stand-in for the monitor back ends of 036_OSDSidekick: the USB hub libraries VIA_HUB (VIA, MTK and
// RTK-controlled scalers behind a 2109:8883/8886/8884 hub), RTK_HUB (Realtek 0BDA:1100), Gen_HUB (Genesys)
// and HDMI_LIB (DDC/CI through a Windows monitor handle). No monitor is on this machine: each monitor here
// keeps in memory every setting written to it (its VCP values, picture mode, crosshair rows, firmware image)
// and answers reads from that state, so a written value reads back.
// The monitors present are named by the environment variable MONITOR_HUB_DEVICES: entries
// "bus:model[:product id[:firmware version]]" separated by commas, bus via, mtk, rtkctl, rtk, genesys or hdmi
// (for hdmi the model is the name Windows reports, e.g. hdmi:GBT2724). Without it no monitor is present.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace MonitorHub
{
    // What the four back ends share: the handle, the value snapshot and the setting commands.
    public class Scaler
    {
        public struct Monitor_Handle
        {
            public int index;
            public IntPtr VIA;
            public IntPtr MTK;
            public int Realtek;
            public int Genesys;
            public IntPtr MS_Handle;
        }

        // Same sequential layout as the caller's UI_Value (it is copied byte for byte).
        public struct UI_Value
        {
            public ushort CurrentRefreshOn, CurrentCounter_OnOff, CurrentGameTimer_On, CurrentSelteviaLocation, CurrentAudioInput, CurrentBlackEQ, CurrentBrightness;
            public ushort CurrentAimstabilizer, CurrentColorVibrance, CurrentColorTemperature, CurrentContrast, CurrentCounter_UP_Dwon, CurrentCounter_value, CurrentCrosshair;
            public ushort CurrentDASHLocation, CurrentDyacOn, CurrentFreeSync, CurrentFirmwareVer, CurrentGamma, CurrentGameTimer, CurrentInput;
            public ushort CurrentLEDIndicator, CurrentLowBlueLight, CurrentSuperResolution, CurrentOverDriver, CurrentOSDDisplayTime, CurrentPIP_PBP_ON_OFF, CurrentPBPSouce;
            public ushort CurrentPBPDisplaySW, CurrentPBPAudioSW, CurrentPIPSize, CurrentPIPLocation, CurrentQuickSWUp, CurrentQuickSWDown, CurrentQuickSWRight;
            public ushort CurrentQuickSWLeft, CurrentSharpness, CurrentTrans, CurrentDASHOn, CurrentNC_Level, CurrentENC_Mode, CurrentDSP_Mode;
            public ushort CurrentMouseDPI, CurrentCPUTemp, CurrentCPUFreq, CurrentCPUFan, CurrentCPUUsage, CurrentGPUTemp, CurrentGPUFreq;
            public ushort CurrentGPUFan, CurrentGPUUsage, CurrentFPS, CurrentLocalDimming, CurrentOverClock, CurrentLightEnhance, CurrentColorEnhance;
            public ushort CurrentDarkEnhance, CurrentRSaturation, CurrentRHue, CurrentGSaturation, CurrentGHue, CurrentBSaturation, CurrentBHue;
            public ushort CurrentCSaturation, CurrentCHue, CurrentMSaturation, CurrentMHue, CurrentYSaturation, CurrentYHue, CurrentPivot;
        }

        protected sealed class Monitor
        {
            public string Bus, Model, ProductId;
            public IntPtr Handle;
            public Dictionary<string, int> Values = new Dictionary<string, int>();
            public Dictionary<int, byte[]> CrosshairRows = new Dictionary<int, byte[]>();
            public byte[] Firmware;
        }

        private static readonly Dictionary<string, Monitor> known = new Dictionary<string, Monitor>();
        // The settings a picture reset puts back; a monitor starts with these.
        private static readonly string[] pictureKeys = { "Brightness", "Contrast", "Sharpness", "BlackEQ", "ColorTemperature", "R", "G", "B", "Gamma",
            "ColorVibrance", "OverDriver", "Aimstabilizer", "LowBlueLight", "SuperResolution", "LocalDimming", "LightEnhance", "ColorEnhance", "DarkEnhance",
            "RSaturation", "RHue", "GSaturation", "GHue", "BSaturation", "BHue", "CSaturation", "CHue", "MSaturation", "MHue", "YSaturation", "YHue" };
        private static readonly int[] factory = { 80, 50, 5, 10, 1, 128, 128, 128, 3, 10, 1, 0, 0, 0, 0, 0, 0, 0, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50 };

        // The monitors on one bus, in the order the variable names them.
        protected static List<Monitor> Attached(string bus)
        {
            var list = new List<Monitor>();
            string spec = Environment.GetEnvironmentVariable("MONITOR_HUB_DEVICES") ?? "";
            int n = 0;
            lock (known)
                foreach (string entry in spec.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] p = entry.Trim().Split(':');
                    n++;
                    if (p.Length < 2 || !p[0].Equals(bus, StringComparison.OrdinalIgnoreCase)) continue;
                    string key = n + entry.Trim();
                    if (!known.TryGetValue(key, out Monitor m))
                    {
                        // The handle is 0x1000 plus the entry's position among all entries, not
                        // one the operating system gave out, so passing it to the Windows monitor
                        // functions would not reach a display; only this stub's Find accepts it.
                        m = new Monitor { Bus = bus, Model = p[1], ProductId = p.Length > 2 ? p[2] : "", Handle = new IntPtr(0x1000 + n) };
                        m.Values["FirmwareVer"] = p.Length > 3 ? int.Parse(p[3]) : 1;
                        m.Values["DDCVer"] = 2;
                        for (int i = 0; i < pictureKeys.Length; i++) m.Values[pictureKeys[i]] = factory[i];
                        known[key] = m;
                    }
                    list.Add(m);
                }
            return list;
        }

        // The hub index picks how the handle names the monitor: 1 Realtek and 2 Genesys by position,
        // the others by the pointer the enumeration handed out.
        protected static Monitor Find(Monitor_Handle h)
        {
            if (h.index == 1 || h.index == 2)
            {
                List<Monitor> bus = Attached(h.index == 1 ? "rtk" : "genesys");
                int i = h.index == 1 ? h.Realtek : h.Genesys;
                return i >= 0 && i < bus.Count ? bus[i] : null;
            }
            foreach (string b in new[] { "via", "mtk", "rtkctl", "hdmi" })
                foreach (Monitor m in Attached(b))
                    if (m.Handle != IntPtr.Zero && (m.Handle == h.VIA || m.Handle == h.MTK || m.Handle == h.MS_Handle)) return m;
            return null;
        }

        // The monitors on the display cable as Windows names them, with their handles.
        public static List<KeyValuePair<string, IntPtr>> Displays()
        {
            var list = new List<KeyValuePair<string, IntPtr>>();
            foreach (Monitor m in Attached("hdmi")) list.Add(new KeyValuePair<string, IntPtr>(m.Model, m.Handle));
            return list;
        }

        /// <summary>
        /// Reads are answered only from memory, so a change made with the monitor's own buttons
        /// never shows here, unlike a real read over DDC/CI or the hub, which asks the monitor
        /// itself.
        /// </summary>
        protected static ushort Get(Monitor_Handle h, string key)
        {
            Monitor m = Find(h);
            lock (known) return m != null && m.Values.TryGetValue(key, out int v) ? (ushort)v : (ushort)0;
        }

        protected static void Set(Monitor_Handle h, string key, int value)
        {
            Monitor m = Find(h);
            if (m != null) lock (known) m.Values[key] = value;
        }

        protected static void WriteName(Monitor_Handle h, byte[] str, bool productId)
        {
            Monitor m = Find(h);
            if (m == null) return;
            byte[] name = Encoding.ASCII.GetBytes(productId ? m.ProductId : m.Model);
            Array.Clear(str, 0, str.Length);
            Array.Copy(name, str, Math.Min(name.Length, str.Length - 1));
        }

        // Flashing keeps the image the monitor was given, which then reports the version in its first byte;
        // 0 is success, -1 a missing file or monitor.
        protected static int Flash(Monitor m, string file)
        {
            if (m == null || !File.Exists(file)) return -1;
            m.Firmware = File.ReadAllBytes(file);
            if (m.Firmware.Length > 0) lock (known) m.Values["FirmwareVer"] = m.Firmware[0];
            return 0;
        }

        public static UI_Value AssignValues(Monitor_Handle h)
        {
            object snapshot = new UI_Value();
            foreach (var f in typeof(UI_Value).GetFields())
                f.SetValue(snapshot, Get(h, f.Name.Substring("Current".Length)));
            return (UI_Value)snapshot;
        }

        public static UI_Value AssignValues5051(Monitor_Handle h) => AssignValues(h);

        public static void Picture_Reset(Monitor_Handle h)
        {
            for (int i = 0; i < pictureKeys.Length; i++) Set(h, pictureKeys[i], factory[i]);
        }

        // Resets the picture settings when x is the picture mode in use (the settings kept are those of that mode).
        public static void SetPictureSingleReset(Monitor_Handle h, byte x)
        {
            if (Get(h, "PictureMode") == x) Picture_Reset(h);
        }

        public static void SetGamingTimer(Monitor_Handle h, byte min, byte sec) => Set(h, "GameTimer", min * 100 + sec);
        public static void SetMouse_DPI(Monitor_Handle h, int x) => Set(h, "Mouse_DPI", x);

        // One 27-byte row (216 dots) of a crosshair image; style_number is the image slot, y the row.
        public static void preview_crosshair(Monitor_Handle h, byte style_number, byte y, IntPtr little_pic, int color_index, int tm_i)
        {
            Monitor m = Find(h);
            if (m == null) return;
            byte[] row = new byte[27];
            Marshal.Copy(little_pic, row, 0, row.Length);
            lock (known)
            {
                m.CrosshairRows[style_number * 256 + y] = row;
                m.Values["CrosshairColor"] = color_index;
            }
        }

        public static ushort GetAIM(Monitor_Handle h, int type = 0) => Get(h, "Aimstabilizer");
        public static ushort GetSelteviaLocation(Monitor_Handle h, int type = 0) => Get(h, "SelteviaLocation");
        public static ushort GetBHue(Monitor_Handle h, int type = 0) => Get(h, "BHue");
        public static ushort GetBSaturation(Monitor_Handle h, int type = 0) => Get(h, "BSaturation");
        public static ushort GetBlackEQ(Monitor_Handle h, int type = 0) => Get(h, "BlackEQ");
        public static ushort GetBrightness(Monitor_Handle h, int type = 0) => Get(h, "Brightness");
        public static ushort GetCHue(Monitor_Handle h, int type = 0) => Get(h, "CHue");
        public static ushort GetCSaturation(Monitor_Handle h, int type = 0) => Get(h, "CSaturation");
        public static ushort GetColorEnhance(Monitor_Handle h, int type = 0) => Get(h, "ColorEnhance");
        public static ushort GetColorTemperature(Monitor_Handle h, int type = 0) => Get(h, "ColorTemperature");
        public static ushort GetColorVibrance(Monitor_Handle h, int type = 0) => Get(h, "ColorVibrance");
        public static ushort GetContrast(Monitor_Handle h, int type = 0) => Get(h, "Contrast");
        public static ushort GetCounter_OnOff(Monitor_Handle h, int type = 0) => Get(h, "Counter_OnOff");
        public static ushort GetCounter_value(Monitor_Handle h, int type = 0) => Get(h, "Counter_value");
        public static ushort GetCrosshair(Monitor_Handle h, int type = 0) => Get(h, "Crosshair");
        public static ushort GetDASHOn(Monitor_Handle h, int type = 0) => Get(h, "DASHOn");
        public static ushort GetDarkEnhance(Monitor_Handle h, int type = 0) => Get(h, "DarkEnhance");
        public static ushort GetEagleEye(Monitor_Handle h, int type = 0) => Get(h, "EagleEye");
        public static ushort GetFirmwareVer(Monitor_Handle h, int type = 0) => Get(h, "FirmwareVer");
        public static ushort GetFreeSync(Monitor_Handle h, int type = 0) => Get(h, "FreeSync");
        public static ushort GetGHue(Monitor_Handle h, int type = 0) => Get(h, "GHue");
        public static ushort GetGSaturation(Monitor_Handle h, int type = 0) => Get(h, "GSaturation");
        public static ushort GetGameTimer(Monitor_Handle h, int type = 0) => Get(h, "GameTimer");
        public static ushort GetGameTimerPauseContinue(Monitor_Handle h, int type = 0) => Get(h, "GameTimerPauseContinue");
        public static ushort GetGamma(Monitor_Handle h, int type = 0) => Get(h, "Gamma");
        public static ushort GetInput(Monitor_Handle h, int type = 0) => Get(h, "Input");
        public static ushort GetKVMB_Input(Monitor_Handle h, int type = 0) => Get(h, "KVMB_Input");
        public static ushort GetKVMC_Input(Monitor_Handle h, int type = 0) => Get(h, "KVMC_Input");
        public static ushort GetKVM_BC(Monitor_Handle h, int type = 0) => Get(h, "KVM_BC");
        public static ushort GetLEDIndicator(Monitor_Handle h, int type = 0) => Get(h, "LEDIndicator");
        public static ushort GetLightEnhance(Monitor_Handle h, int type = 0) => Get(h, "LightEnhance");
        public static ushort GetLocalDimming(Monitor_Handle h, int type = 0) => Get(h, "LocalDimming");
        public static ushort GetLowBlueLight(Monitor_Handle h, int type = 0) => Get(h, "LowBlueLight");
        public static ushort GetMHue(Monitor_Handle h, int type = 0) => Get(h, "MHue");
        public static ushort GetMSaturation(Monitor_Handle h, int type = 0) => Get(h, "MSaturation");
        public static ushort GetMouseDPITitle(Monitor_Handle h, int type = 0) => Get(h, "MouseDPI");
        public static ushort GetNightVision(Monitor_Handle h, int type = 0) => Get(h, "NightVision");
        public static ushort GetOSDDisplayTime(Monitor_Handle h, int type = 0) => Get(h, "OSDDisplayTime");
        public static ushort GetOverClock(Monitor_Handle h, int type = 0) => Get(h, "OverClock");
        public static ushort GetOverDrive(Monitor_Handle h, int type = 0) => Get(h, "OverDriver");
        public static ushort GetPictureMode(Monitor_Handle h, int type = 0) => Get(h, "PictureMode");
        public static ushort GetQuickSWDown(Monitor_Handle h, int type = 0) => Get(h, "QuickSWDown");
        public static ushort GetQuickSWLeft(Monitor_Handle h, int type = 0) => Get(h, "QuickSWLeft");
        public static ushort GetQuickSWRight(Monitor_Handle h, int type = 0) => Get(h, "QuickSWRight");
        public static ushort GetQuickSWUp(Monitor_Handle h, int type = 0) => Get(h, "QuickSWUp");
        public static ushort GetRHue(Monitor_Handle h, int type = 0) => Get(h, "RHue");
        public static ushort GetRSaturation(Monitor_Handle h, int type = 0) => Get(h, "RSaturation");
        public static ushort GetRefreshOn(Monitor_Handle h, int type = 0) => Get(h, "RefreshOn");
        public static ushort GetRotate(Monitor_Handle h, int type = 0) => Get(h, "Pivot");
        public static ushort GetSharpness(Monitor_Handle h, int type = 0) => Get(h, "Sharpness");
        public static ushort GetSuperResolution(Monitor_Handle h, int type = 0) => Get(h, "SuperResolution");
        public static ushort GetTimer_UP_DOWN(Monitor_Handle h, int type = 0) => Get(h, "GameTimer_On");
        public static ushort GetTrans(Monitor_Handle h, int type = 0) => Get(h, "Trans");
        public static ushort GetYHue(Monitor_Handle h, int type = 0) => Get(h, "YHue");
        public static ushort GetYSaturation(Monitor_Handle h, int type = 0) => Get(h, "YSaturation");
        public static void SetAudioInput(Monitor_Handle h, byte x) => Set(h, "AudioInput", x);
        public static void SetB(Monitor_Handle h, byte x) => Set(h, "B", x);
        public static void SetBHue(Monitor_Handle h, byte x) => Set(h, "BHue", x);
        public static void SetBSaturation(Monitor_Handle h, byte x) => Set(h, "BSaturation", x);
        public static void SetBlackEQ(Monitor_Handle h, byte x) => Set(h, "BlackEQ", x);
        public static void SetBrightness(Monitor_Handle h, byte x) => Set(h, "Brightness", x);
        public static void SetCHue(Monitor_Handle h, byte x) => Set(h, "CHue", x);
        public static void SetCSaturation(Monitor_Handle h, byte x) => Set(h, "CSaturation", x);
        public static void SetColorEnhance(Monitor_Handle h, byte x) => Set(h, "ColorEnhance", x);
        public static void SetColorTemperature(Monitor_Handle h, byte x) => Set(h, "ColorTemperature", x);
        public static void SetColorVibrance(Monitor_Handle h, byte x) => Set(h, "ColorVibrance", x);
        public static void SetContrast(Monitor_Handle h, byte x) => Set(h, "Contrast", x);
        public static void SetCounter_value(Monitor_Handle h, byte x) => Set(h, "Counter_value", x);
        public static void SetDarkEnhance(Monitor_Handle h, byte x) => Set(h, "DarkEnhance", x);
        public static void SetG(Monitor_Handle h, byte x) => Set(h, "G", x);
        public static void SetGHue(Monitor_Handle h, byte x) => Set(h, "GHue", x);
        public static void SetGSaturation(Monitor_Handle h, byte x) => Set(h, "GSaturation", x);
        public static void SetGamma(Monitor_Handle h, byte x) => Set(h, "Gamma", x);
        public static void SetKVMB_Input(Monitor_Handle h, byte x) => Set(h, "KVMB_Input", x);
        public static void SetKVMC_Input(Monitor_Handle h, byte x) => Set(h, "KVMC_Input", x);
        public static void SetLEDIndicator(Monitor_Handle h, byte x) => Set(h, "LEDIndicator", x);
        public static void SetLightEnhance(Monitor_Handle h, byte x) => Set(h, "LightEnhance", x);
        public static void SetLocalDimming(Monitor_Handle h, byte x) => Set(h, "LocalDimming", x);
        public static void SetLowBlueLight(Monitor_Handle h, byte x) => Set(h, "LowBlueLight", x);
        public static void SetMHue(Monitor_Handle h, byte x) => Set(h, "MHue", x);
        public static void SetMSaturation(Monitor_Handle h, byte x) => Set(h, "MSaturation", x);
        public static void SetNumber(Monitor_Handle h, byte x) => Set(h, "Number", x);
        public static void SetOSDDisplayTime(Monitor_Handle h, byte x) => Set(h, "OSDDisplayTime", x);
        public static void SetOverClock(Monitor_Handle h, byte x) => Set(h, "OverClock", x);
        public static void SetOverDrive(Monitor_Handle h, byte x) => Set(h, "OverDriver", x);
        public static void SetPBPDisplaySW(Monitor_Handle h, byte x) => Set(h, "PBPDisplaySW", x);
        public static void SetPBPSouce(Monitor_Handle h, byte x) => Set(h, "PBPSouce", x);
        public static void SetPIPLocation(Monitor_Handle h, byte x) => Set(h, "PIPLocation", x);
        public static void SetPIPSize(Monitor_Handle h, byte x) => Set(h, "PIPSize", x);
        public static void SetQuickSWDown(Monitor_Handle h, byte x) => Set(h, "QuickSWDown", x);
        public static void SetQuickSWLeft(Monitor_Handle h, byte x) => Set(h, "QuickSWLeft", x);
        public static void SetQuickSWRight(Monitor_Handle h, byte x) => Set(h, "QuickSWRight", x);
        public static void SetQuickSWUp(Monitor_Handle h, byte x) => Set(h, "QuickSWUp", x);
        public static void SetR(Monitor_Handle h, byte x) => Set(h, "R", x);
        public static void SetRHue(Monitor_Handle h, byte x) => Set(h, "RHue", x);
        public static void SetRSaturation(Monitor_Handle h, byte x) => Set(h, "RSaturation", x);
        public static void SetRotate(Monitor_Handle h, byte x) => Set(h, "Pivot", x);
        public static void SetSharpness(Monitor_Handle h, byte x) => Set(h, "Sharpness", x);
        public static void SetSuperResolution(Monitor_Handle h, byte x) => Set(h, "SuperResolution", x);
        public static void SetTrans(Monitor_Handle h, byte x) => Set(h, "Trans", x);
        public static void SetYHue(Monitor_Handle h, byte x) => Set(h, "YHue", x);
        public static void SetYSaturation(Monitor_Handle h, byte x) => Set(h, "YSaturation", x);
        public static void SetCPU_Fan(Monitor_Handle h, double x) => Set(h, "CPU_Fan", (int)x);
        public static void SetCPU_Freq(Monitor_Handle h, double x) => Set(h, "CPU_Freq", (int)x);
        public static void SetCPU_Temp(Monitor_Handle h, double x) => Set(h, "CPU_Temp", (int)x);
        public static void SetCPU_Usage(Monitor_Handle h, double x) => Set(h, "CPU_Usage", (int)x);
        public static void SetGPU_Fan(Monitor_Handle h, double x) => Set(h, "GPU_Fan", (int)x);
        public static void SetGPU_Freq(Monitor_Handle h, double x) => Set(h, "GPU_Freq", (int)x);
        public static void SetGPU_Temp(Monitor_Handle h, double x) => Set(h, "GPU_Temp", (int)x);
        public static void SetGPU_Usage(Monitor_Handle h, double x) => Set(h, "GPU_Usage", (int)x);
        public static void SetAIMOFF(Monitor_Handle h) => Set(h, "Aimstabilizer", 0);
        public static void SetAIMON(Monitor_Handle h) => Set(h, "Aimstabilizer", 1);
        public static void SetSELTEVIA_PRISATRO(Monitor_Handle h) => Set(h, "PictureMode", 1);
        public static void SetSelteviaLocationLeftBottom(Monitor_Handle h) => Set(h, "SelteviaLocation", 2);
        public static void SetSelteviaLocationLeftCenter(Monitor_Handle h) => Set(h, "SelteviaLocation", 1);
        public static void SetSelteviaLocationLeftTop(Monitor_Handle h) => Set(h, "SelteviaLocation", 0);
        public static void SetSelteviaLocationRightBottom(Monitor_Handle h) => Set(h, "SelteviaLocation", 5);
        public static void SetSelteviaLocationRightCenter(Monitor_Handle h) => Set(h, "SelteviaLocation", 4);
        public static void SetSelteviaLocationRightTop(Monitor_Handle h) => Set(h, "SelteviaLocation", 3);
        public static void SetCPUFanTitleOFF(Monitor_Handle h) => Set(h, "CPUFan", 0);
        public static void SetCPUFanTitleON(Monitor_Handle h) => Set(h, "CPUFan", 1);
        public static void SetCPUFreqTitleOFF(Monitor_Handle h) => Set(h, "CPUFreq", 0);
        public static void SetCPUFreqTitleON(Monitor_Handle h) => Set(h, "CPUFreq", 1);
        public static void SetCPUTempTitleOFF(Monitor_Handle h) => Set(h, "CPUTemp", 0);
        public static void SetCPUTempTitleON(Monitor_Handle h) => Set(h, "CPUTemp", 1);
        public static void SetCPUUsageTitleOFF(Monitor_Handle h) => Set(h, "CPUUsage", 0);
        public static void SetCPUUsageTitleON(Monitor_Handle h) => Set(h, "CPUUsage", 1);
        public static void SetCounterOFF(Monitor_Handle h) => Set(h, "Counter_OnOff", 0);
        public static void SetCounterON(Monitor_Handle h) => Set(h, "Counter_OnOff", 1);
        public static void SetCrosshair1ON(Monitor_Handle h, int type = 0) => Set(h, "Crosshair", 1);
        public static void SetCrosshair2ON(Monitor_Handle h, int type = 0) => Set(h, "Crosshair", 2);
        public static void SetCrosshair3ON(Monitor_Handle h, int type = 0) => Set(h, "Crosshair", 3);
        public static void SetCrosshair4ON(Monitor_Handle h, int type = 0) => Set(h, "Crosshair", 4);
        public static void SetCrosshairOFF(Monitor_Handle h, int type = 0) => Set(h, "Crosshair", 0);
        public static void SetCustom1_GBT(Monitor_Handle h) => Set(h, "PictureMode", 7);
        public static void SetCustom1_PRISATRO(Monitor_Handle h) => Set(h, "PictureMode", 7);
        public static void SetCustom2_GBT(Monitor_Handle h) => Set(h, "PictureMode", 8);
        public static void SetCustom2_PRISATRO(Monitor_Handle h) => Set(h, "PictureMode", 8);
        public static void SetCustom3_GBT(Monitor_Handle h) => Set(h, "PictureMode", 9);
        public static void SetCustom3_PRISATRO(Monitor_Handle h) => Set(h, "PictureMode", 9);
        public static void SetDASHLocationDOWN(Monitor_Handle h) => Set(h, "DASHLocation", 1);
        public static void SetDASHLocationUP(Monitor_Handle h) => Set(h, "DASHLocation", 0);
        public static void SetDASHOFF(Monitor_Handle h) => Set(h, "DASHOn", 0);
        public static void SetDASHON(Monitor_Handle h) => Set(h, "DASHOn", 1);
        public static void SetEagleEyeOFF(Monitor_Handle h) => Set(h, "EagleEye", 0);
        public static void SetEagleEyeON(Monitor_Handle h) => Set(h, "EagleEye", 1);
        public static void SetFPS_GBT(Monitor_Handle h) => Set(h, "PictureMode", 2);
        public static void SetFPS_PRISATRO(Monitor_Handle h) => Set(h, "PictureMode", 2);
        public static void SetFreeSyncOFF(Monitor_Handle h, int type = 0) => Set(h, "FreeSync", 0);
        public static void SetFreeSyncON(Monitor_Handle h, int type = 0) => Set(h, "FreeSync", 1);
        public static void SetGPUFanTitleOFF(Monitor_Handle h) => Set(h, "GPUFan", 0);
        public static void SetGPUFanTitleON(Monitor_Handle h) => Set(h, "GPUFan", 1);
        public static void SetGPUFreqTitleOFF(Monitor_Handle h) => Set(h, "GPUFreq", 0);
        public static void SetGPUFreqTitleON(Monitor_Handle h) => Set(h, "GPUFreq", 1);
        public static void SetGPUTempTitleOFF(Monitor_Handle h) => Set(h, "GPUTemp", 0);
        public static void SetGPUTempTitleON(Monitor_Handle h) => Set(h, "GPUTemp", 1);
        public static void SetGPUUsageTitleOFF(Monitor_Handle h) => Set(h, "GPUUsage", 0);
        public static void SetGPUUsageTitleON(Monitor_Handle h) => Set(h, "GPUUsage", 1);
        public static void SetGamingTimerContinue(Monitor_Handle h) => Set(h, "GameTimerPauseContinue", 1);
        public static void SetGamingTimerDOWN(Monitor_Handle h) => Set(h, "GameTimer_On", 2);
        public static void SetGamingTimerOFF(Monitor_Handle h) => Set(h, "GameTimer_On", 0);
        public static void SetGamingTimerPause(Monitor_Handle h) => Set(h, "GameTimerPauseContinue", 0);
        public static void SetGamingTimerUP(Monitor_Handle h) => Set(h, "GameTimer_On", 1);
        public static void SetInput_DP(Monitor_Handle h) => Set(h, "Input", 2);
        public static void SetInput_HDMI1(Monitor_Handle h) => Set(h, "Input", 0);
        public static void SetInput_HDMI2(Monitor_Handle h) => Set(h, "Input", 1);
        public static void SetInput_TYPEC(Monitor_Handle h) => Set(h, "Input", 3);
        public static void SetKVMB_Input_DP(Monitor_Handle h) => Set(h, "KVMB_Input", 2);
        public static void SetKVMB_Input_HDMI1(Monitor_Handle h) => Set(h, "KVMB_Input", 0);
        public static void SetKVMB_Input_HDMI2(Monitor_Handle h) => Set(h, "KVMB_Input", 1);
        public static void SetKVMB_Input_TYPEC(Monitor_Handle h) => Set(h, "KVMB_Input", 3);
        public static void SetKVMC_Input_DP(Monitor_Handle h) => Set(h, "KVMC_Input", 2);
        public static void SetKVMC_Input_HDMI1(Monitor_Handle h) => Set(h, "KVMC_Input", 0);
        public static void SetKVMC_Input_HDMI2(Monitor_Handle h) => Set(h, "KVMC_Input", 1);
        public static void SetKVMC_Input_TYPEC(Monitor_Handle h) => Set(h, "KVMC_Input", 3);
        public static void SetKVM_B(Monitor_Handle h) => Set(h, "KVM_BC", 0);
        public static void SetKVM_C(Monitor_Handle h) => Set(h, "KVM_BC", 1);
        public static void SetMouseDPITitleOFF(Monitor_Handle h) => Set(h, "MouseDPI", 0);
        public static void SetMouseDPITitleON(Monitor_Handle h) => Set(h, "MouseDPI", 1);
        public static void SetMovie_GBT(Monitor_Handle h) => Set(h, "PictureMode", 4);
        public static void SetMovie_PRISATRO(Monitor_Handle h) => Set(h, "PictureMode", 4);
        public static void SetNightVisionOFF(Monitor_Handle h) => Set(h, "NightVision", 0);
        public static void SetNightVisionON(Monitor_Handle h) => Set(h, "NightVision", 1);
        public static void SetPBPAudioSWMain(Monitor_Handle h) => Set(h, "PBPAudioSW", 1);
        public static void SetPBPAudioSWSub(Monitor_Handle h) => Set(h, "PBPAudioSW", 0);
        public static void SetPBPAudioSW_M(Monitor_Handle h) => Set(h, "PBPAudioSW", 1);
        public static void SetPBPAudioSW_S(Monitor_Handle h) => Set(h, "PBPAudioSW", 0);
        public static void SetPIP_PBP2PBP(Monitor_Handle h) => Set(h, "PIP_PBP_ON_OFF", 2);
        public static void SetPIP_PBP2PIP(Monitor_Handle h) => Set(h, "PIP_PBP_ON_OFF", 1);
        public static void SetPIP_PBPOFF(Monitor_Handle h) => Set(h, "PIP_PBP_ON_OFF", 0);
        public static void SetRTS_GBT(Monitor_Handle h) => Set(h, "PictureMode", 3);
        public static void SetRTS_PRISATRO(Monitor_Handle h) => Set(h, "PictureMode", 3);
        public static void SetReader_GBT(Monitor_Handle h) => Set(h, "PictureMode", 5);
        public static void SetReader_PRISATRO(Monitor_Handle h) => Set(h, "PictureMode", 5);
        public static void SetRefreshOFF(Monitor_Handle h, int type = 0) => Set(h, "RefreshOn", 0);
        public static void SetRefreshON(Monitor_Handle h, int type = 0) => Set(h, "RefreshOn", 1);
        public static void SetStandard_GBT(Monitor_Handle h) => Set(h, "PictureMode", 0);
        public static void SetStandard_PRISATRO(Monitor_Handle h) => Set(h, "PictureMode", 0);
        public static void SetsRGB_GBT(Monitor_Handle h) => Set(h, "PictureMode", 6);
        public static void SetsRGB_PRISATRO(Monitor_Handle h) => Set(h, "PictureMode", 6);
    }
}
