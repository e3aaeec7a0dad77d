using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Xml.Linq;
using CoreAudioApi;
using ComHeader;
using KeyboardDomainLogic;
using Microsoft.Win32;
using ucNotebook.Global;
using ucNotebook.Helper;
using ucNotebook.Service;
using ucNotebook.Services;
using ucNotebook.UserControls;

namespace ucNotebook.Views
{
    /// <summary>
    /// The fields, Win32 calls and methods the other parts of the General page use and hold nowhere
    /// else: the AI Boost 1.0 modes and their per-mode keys, the power-gear timers, the dialogs of the
    /// GPU switch and the Windows night light.
    /// </summary>
    public partial class GeneralVD : UserControl, INotifyPropertyChanged, BrightnessLightType_Interface
    {
        int _Mode;
        bool _boost;
        int _kbeffectidx;
        double _kblightvalue;
        int _panelidx;
        uint _acBrightness;
        uint _dcBrightness;
        bool _IsEyeCare;
        bool _IsEyeOsd;
        bool _IsKbPowerSave;
        bool KBPowerSaveAc;
        bool KBPowerSaveDc;

        uint BrightnessNow;
        uint eyevalue;
        bool eye_adjust;
        int AscValue;
        int ReturnAscValue;
        DispatcherTimer AscAdjust;
        DispatcherTimer AscAdjustBrightness;
        DispatcherTimer DcKbLight;
        System.Threading.Timer PixelShiftTimer;
        bool? preEyeOsd;

        bool executeCHK;
        string nameNow;
        string nameNowCHK;
        bool ColorOff;
        bool PatchForMbVe;
        int pre_cpu;
        int pre_fan;
        string c_xml, g_xml, p_xml, m_xml;
        bool hotkey_flag;
        BackgroundWorker HotkeyWorker;

        AiPowerStage myStage = AiPowerStage.Nothing;
        bool isAiPowerCtlSupport;
        bool initModeIsGpuOnly;
        bool isBalanced2Dds;
        bool isFromEco;
        bool isSaveDataYes;
        bool isCheckInboxInit;
        bool fireUp;
        int guardCount, loadingCount, tryKillCounter, DvCheckCount, secondDisplayCount, barCount;
        static bool running;
        int myProcess;
        Thread barThread;
        Window parentWindow;
        bool initMainWindow;
        PowerGearProgressBar cwDefault;
        RebootDialog2 cwR;

        int m_HookHandle;
        Win32Call.HookProc m_KbdHookProc;
        MMDeviceEnumerator enumerator;
        MMDevice audioep;
        AudioEndpointVolume audioEpVol;
        MMNotificationClient MMNotifyClient;
        IMMNotificationClient IMMNotify;
        RadioModel rm;
        Thread wifiThread;
        ManagementEventWatcher nightlight_watcher;

        /// <summary>
        /// The stages named after the GPU they start from: on is the switch away from a powered GPU.
        /// </summary>
        public static class GpuPowerStage
        {
            public const AiPowerStage on = AiPowerStage.Optimus2Cpu;
        }

        public struct LASTINPUTINFO
        {
            public int cbSize;
            public int dwTime;
        }

        public class audioClass
        {
            public int vol;
            public bool mute;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        static extern bool EnumChildWindows(IntPtr hWndParent, Win32Callback lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern IntPtr GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        static extern bool GetLastInputInfo(out LASTINPUTINFO plii);

        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        #region AI Boost 1.0 modes

        /// <summary>
        /// Buttons of the modes 1 to 6; the battery page has the same names with "DC".
        /// 0 (mains) and 7 (battery) are the default modes and have none.
        /// </summary>
        static readonly string[] AiModeButtons = { "", "BtnCreator", "BtnTurbo", "BtnGaming", "BtnBattery", "BtnMeeting", "BtnSilence" };

        /// <summary>
        /// Record1, 2, 3 and 5 let a change of the keyboard effect, the keyboard light, the panel
        /// colour and the GPU setting be saved into the mode's key.
        /// </summary>
        private void Recordflag(bool record)
        {
            Record1 = Record2 = Record3 = Record5 = record;
        }

        /// <summary>
        /// The key of a mode: {keyboard effect, keyboard light as stored, panel colour, GPU}.
        /// </summary>
        private int[] KeyAry(int mode)
        {
            switch (mode)
            {
                case 0: return Dkey;
                case 1: return Ckey;
                case 2: return Tkey;
                case 3: return Gkey;
                case 4: return Bkey;
                case 5: return Mkey;
                case 6: return Skey;
                case 7: return Dckey;
                default: return null;
            }
        }

        /// <summary>
        /// Shows the mode's key on the page; the change handlers send it on. force also sends the
        /// keyboard light when nothing changed, as after a resume.
        /// </summary>
        private void SetKey(int mode, bool force)
        {
            int[] key = KeyAry(mode);
            if (key == null) return;
            Dispatcher.Invoke(() =>
            {
                kbeffectidx = key[0];
                kblightvalue = RecordConvertValue(key[1]);
                if (!ComData.NbCapabilities.AiNexus && !ComData.SettingValue.Xrite)
                {
                    panelidx = key[2];
                }
                // Gaming keeps its GPU setting in gg_box, the other modes in gpu_box.
                gg_box.Visibility = mode == 3 ? Visibility.Visible : Visibility.Collapsed;
                gpu_box.Visibility = mode == 3 ? Visibility.Collapsed : Visibility.Visible;
                (mode == 3 ? gg_box : gpu_box).SelectedIndex = key[3];
                if (force)
                {
                    KeyboardLed();
                }
            });
        }

        /// <summary>
        /// Stores what the page shows into the mode's key (registry Dkey, Ckey ... as hex fields).
        /// </summary>
        private void SaveKey(int mode)
        {
            int[] key = KeyAry(mode);
            if (key == null) return;
            key[0] = kbeffectidx;
            key[1] = (int)ValueToSetting(kblightvalue);
            key[2] = panelidx;
            key[3] = Math.Max(0, (mode == 3 ? gg_box : gpu_box).SelectedIndex);
            BoostRecord.WriteKey(mode, string.Join("_", key.Select(k => k.ToString("X"))));
        }

        /// <summary>
        /// The running mode's button is the one shown pressed (disabled).
        /// </summary>
        private void BtnUiStatus(int mode)
        {
            Dispatcher.Invoke(() =>
            {
                for (int i = 1; i < AiModeButtons.Length; i++)
                {
                    foreach (string name in new[] { AiModeButtons[i], AiModeButtons[i] + "DC" })
                    {
                        if (FindName(name) is Button button)
                        {
                            button.IsEnabled = i != mode;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// cpu: a CPU level of the model's profile (99 keeps it). gpu: 1 boosts the GPU, 0 does not
        /// (99 keeps it). fan: NORMAL, GAMING, TURBO or QUIET, handed to the fan page; the first start
        /// passes it fourth. plan: the power plan as PREPOWER stores it (0 balanced, 1 saver, 2 high).
        /// </summary>
        private void Execute_func(int cpu, int gpu, string fan, string fan2, int plan)
        {
            if (cpu != 99)
            {
                Boost.SetCpu(cpu, power, DB20);
            }
            if (gpu != 99)
            {
                Boost.SetGpu(gpu, DB20);
            }
            switch (fan == "" ? fan2 : fan)
            {
                case "NORMAL": FanStatusChange(0); break;
                case "GAMING": FanStatusChange(1); break;
                case "QUIET": FanStatusChange(3); break;
                case "TURBO": FanStatusChange(9); break;
            }
            if (ComData.SettingValue.PowerMode)
            {
                Dispatcher.Invoke(() => cbPowerPlan.SelectedIndex = plan == 1 ? 2 : plan == 2 ? 1 : 0);
            }
        }

        /// <summary>
        /// The little eye: boost's quiet mode on battery (4) silences the eye-care OSD, leaving it
        /// (9) or the default mode (10) gives back the user's choice.
        /// </summary>
        private void OsdAdjust(int mode)
        {
            if (!ComData.SettingValue.EyeCare) return;
            Dispatcher.Invoke(() =>
            {
                if (mode == 4)
                {
                    preEyeOsd = preEyeOsd ?? IsEyeOsd;
                    IsEyeOsd = true;
                }
                else if (preEyeOsd != null)
                {
                    IsEyeOsd = preEyeOsd.Value;
                    preEyeOsd = null;
                }
            });
        }

        /// <summary>
        /// A mode button (or, from the AI center, its name): the mode runs by hand, boost goes off.
        /// </summary>
        private void BtnAiClick(object sender, RoutedEventArgs e)
        {
            string name = sender as string ?? ((FrameworkElement)sender).Name;
            int mode = Array.IndexOf(AiModeButtons, name.Replace("DC", ""));
            if (mode < 1) return;
            boost = false;
            DrDB.Dr_DB = null;
            executeCHK = false;
            nameNow = null;
            nameNowCHK = null;
            Mode = mode;
            RegiRdWt.wKey(ComData.regPath, "AiMode", Mode);
            LoadAiFunction();
        }

        /// <summary>
        /// The boost toggle: boost already holds its new state. Off returns to the default mode of
        /// the power source.
        /// </summary>
        private void AiToogle_Click(object sender, RoutedEventArgs e)
        {
            DrDB.Dr_DB = null;
            executeCHK = false;
            nameNow = null;
            nameNowCHK = null;
            if (!boost)
            {
                Mode = power == 0 ? 0 : 7;
            }
            LoadAiFunction();
            RegiRdWt.wKey(ComData.regPath, "AiMode", Mode);
        }

        /// <summary>
        /// Every 3 s while boost is on: the program in front picks the mode. The boost data base
        /// (DrDB) names the program of the process; the model's profile that lists that program
        /// (creator, performance, game or meeting .xml, by name attribute or text) gives the mode,
        /// any other program the default.
        /// </summary>
        private void checkin_Tick(object sender, EventArgs e)
        {
            string name;
            try
            {
                GetWindowThreadProcessId(GetForegroundWindow(), out uint pid);
                name = Process.GetProcessById((int)pid).ProcessName;
            }
            catch
            {
                return;
            }
            if (filterlist.Contains(name) || name == nameNowCHK) return;
            nameNowCHK = name;
            string db = null;
            foreach (string pool in NamePool)
            {
                string entry = pool;
                if (DrDB.ObjectCollect(ref entry).Contains(name))
                {
                    db = pool;
                    break;
                }
            }
            if (executeCHK && db == DrDB.Dr_DB) return;
            executeCHK = true;
            DrDB.Dr_DB = db;
            nameNow = name;
            string[] profiles = { null, c_xml, p_xml, g_xml, null, m_xml };
            int mode = db == null ? 0 : Math.Max(0, Array.FindIndex(profiles, f => f != null && File.Exists(f)
                && XDocument.Load(f).Descendants().Any(x => (string)x.Attribute("name") == db || (!x.HasElements && x.Value.Trim() == db))));
            Recordflag(false);
            Mode = mode;
            SetKey(Mode, false);
            BtnUiStatus(Mode);
            if (Mode == 1) Execute_func(7, 0, "GAMING", "", 0);
            else if (Mode == 2) Execute_func(7, 1, "TURBO", "0", 2);
            else if (Mode == 3) Execute_func(4, 1, "GAMING", "", 0);
            else if (Mode == 5) Execute_func(6, 0, "QUIET", "", 0);
            else Execute_func(4, 0, "NORMAL", "", 2);
            Recordflag(true);
            BoostChange(0);
        }

        /// <summary>
        /// F7, the AI Boost key, turns boost on or off as the toggle does.
        /// </summary>
        private void HotkeyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                boost = !boost;
                AiToogle_Click(this, new RoutedEventArgs());
            });
        }

        private void HotkeyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            hotkey_flag = false;
        }

        /// <summary>
        /// The keyboard's own light keys set the light; the slider and the mode's key follow.
        /// </summary>
        public void KeyBacklightSyncHotkey(int value)
        {
            Dispatcher.Invoke(() => SynchBrightnessUi(0, value));
        }

        /// <summary>
        /// The keyboard's effect key: on shows the keyboard's own effect (Manual), off White.
        /// </summary>
        public void SyncKbEffectWithHhotkey(bool bstatus)
        {
            Dispatcher.Invoke(() =>
            {
                int index = kbeffect_box.Items.IndexOf(bstatus ? kb02 : kb01);
                if (index >= 0)
                {
                    SynchLightTypeUi(index);
                }
            });
        }

        /// <summary>
        /// The keyboard light of the AI modes goes to the RGB page: the effect index as the sender,
        /// the light as its step (or, on white keyboards, its level).
        /// </summary>
        private void KeyboardLed()
        {
            KeyboardLedFunction?.Invoke(kbeffect_box.SelectedIndex, new KeyboardLedEventArgs { Brightness = ValueToSetting(backlight.Value) });
        }

        private void kbeffect_box_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            KeyboardLed();
            if (Record1) SaveKey(Mode);
        }

        private void backlight_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            KeyboardLed();
            if (Record2) SaveKey(Mode);
        }

        /// <summary>
        /// A colour profile is applied at once and kept (COLORPROFILE); OFF applies none.
        /// </summary>
        private void color_box_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (color_box.SelectedIndex < 0) return;
            ColorOff = color_box.SelectedItem == color16;
            if (!ColorOff)
            {
                ColorProfile(color_box.SelectedIndex);
            }
            new CReg().BlueWrite(ComData.regPath, "COLORPROFILE", color_box.SelectedIndex);
            if (Record3) SaveKey(Mode);
        }

        /// <summary>
        /// The item's Tag names the CColor profile it stands for.
        /// </summary>
        private void ColorProfile(int val)
        {
            if (val < 0 || val >= color_box.Items.Count) return;
            var profile = (CColor.SMART_COLOR)Enum.Parse(typeof(CColor.SMART_COLOR), (string)((ComboBoxItem)color_box.Items[val]).Tag);
            new Thread(colorthread).Start(new ColorParam { smartcolor = (int)profile, bdelete = false, bForce = true });
        }

        /// <summary>
        /// The GPU setting's last item is OFF: it turns NVIDIA Dynamic Boost off, the others give it
        /// back as DB20 says.
        /// </summary>
        private void gpu_box_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GpuSetting(gpu_box);
        }

        private void gg_box_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GpuSetting(gg_box);
        }

        private void GpuSetting(ComboBox box)
        {
            Boost.SetDynamicBoost(DB20 && box.SelectedIndex != box.Items.Count - 1);
            if (Record5) SaveKey(Mode);
        }

        #endregion

        #region Power gear

        /// <summary>
        /// Gives the power-gear timers their handlers, listens to the AI messages and finds the
        /// start mode: GPU only when the BIOS shows the discrete GPU, CPU at start when no NVIDIA
        /// adapter is there, the AI power gear when AutoPowerGear is 1, else Optimus.
        /// </summary>
        private void init_AiPowerControl()
        {
            var timers = new (DispatcherTimer timer, EventHandler tick, int ms)[]
            {
                (_timerEco, OnEco_Tick, 1000), (_timerEco_AdvancedOptimus, OnEco_AdvancedOptimus_Tick, 1000),
                (_timerCheckDdsMonitor, OnCheckDdsMonitor_Tick, 1000), (_timerGuard, OnGuard_Tick, 1000),
                (_timerGuardCheckDeviceManager, OnGuardCheckDeviceManager_Tick, 1000), (_timerCheckLoading, OnCheckLoading_Tick, 1000),
                (_timerTryKill5, OnTryKill5_Tick, 1000), (_timerWriteReg, OnWriteReg_Tick, 1000), (_timerSaveData, OnSaveData_Tick, 500),
                (_timerSecondDisplay, OnSecondDisplay_Tick, 10000), (_timerPowerUiInit, OnPowerUiInit_Tick, 500),
                (_timerOptimus_stage1, OnOptimus_stage1_Tick, 1000), (_timerOptimus_stage2, OnOptimus_stage2_Tick, 3000),
                (_timerEnableGpu, OnEnableGpu_Tick, 1000), (_timerDisableGpu, OnDisableGpu_Tick, 1000), (_timerWmiCall, OnWmiCall_Tick, 1000),
                (_timerNvidiaPlatform, OnNvidiaPlatform_Tick, 1000), (_timerInitDeepFan, OnInitDeepFan_Tick, 30000),
                (_timerGpuOnlyMode, OnGpuOnlyMode_Tick, 1000), (_timerGpuOnlyMode2, OnGpuOnlyMode2_Tick, 1000),
                (_timerDds2Optimus, OnDds2Optimus_Tick, 1000), (_timerOptimus2Dds, OnOptimus2Dds_Tick, 1000),
            };
            foreach (var t in timers)
            {
                t.timer.Tick += t.tick;
                t.timer.Interval = TimeSpan.FromMilliseconds(t.ms);
            }
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;

            try
            {
                uint bios = cWMI.GetWMIData(@"ROOT\WMI", "GB_WMIACPI_Get", "GetPEG2orSG2");
                myBiosMode = bios == 1 ? BiosDisplayMode.Discrete : bios == 2 ? BiosDisplayMode.MsHybrid : BiosDisplayMode.Dynamic;
                getDisplayAdapters();
                FusionService.myNvidiaName = myNvidiaName;
                FusionService.myNvidiaPath = myNvidiaPath;
                AiPowerMode mode = bios == 1 ? AiPowerMode.Gpu
                    : myNvidiaName == string.Empty ? AiPowerMode.CpuInit
                    : RgbHelper.readCurrentDataOfRegistry("AutoPowerGear") == "1" ? AiPowerMode.AdvancedOptimus
                    : AiPowerMode.Optimus;
                FusionService.myAiPowerMode = (int)mode;
            }
            catch (Exception ex)
            {
                Loggin.Save_to_Log("[NB]Power gear", ex.Message);
                FusionService.myAiPowerMode = -9;
            }
            _timerPowerUiInit.Start();
        }

        /// <summary>
        /// The GPU comes back: the WMI call powers it on (OnWmiCall_Tick), stage 2 then brings the
        /// device and the platform back. From CPU to GPU only, OnWmiCall_Tick reboots instead.
        /// </summary>
        private void OnOptimus_stage1_Tick(object sender, EventArgs e)
        {
            _timerOptimus_stage1.Stop();
            runProgessbar();
            _timerInitDeepFan.Start();
            if (myStage != AiPowerStage.Cpu2GpuOnly)
            {
                myStage = AiPowerStage.Cpu2Optimus;
                _timerOptimus_stage2.Start();
            }
            _timerWmiCall.Start();
        }

        private void OnOptimus_stage2_Tick(object sender, EventArgs e)
        {
            _timerOptimus_stage2.Stop();
            _timerEnableGpu.Start();
            FusionService.isGpuPowerOn = true;
            synchNorranoShortcut("optimus");
            isFromEco = false;
            _timerGuard.Start();
        }

        /// <summary>
        /// The GPU was still busy when an eco path wanted it off: up to 10 more checks, then the path
        /// myLoading names ends as its own immediate branch does.
        /// </summary>
        private void OnCheckLoading_Tick(object sender, EventArgs e)
        {
            _timerCheckLoading.Stop();
            if (!doNvidiaSMI_getProcess_CheckLoading_0() && ++loadingCount < 10)
            {
                _timerCheckLoading.Start();
                return;
            }
            PowerOffClicked();
            string aiCenter = ((int)MsgEnum.AICenter).ToString();
            switch (myLoading)
            {
                case GpuOffLoadingTimer.EcoDds:
                    FusionEventAggregator.BroadCast(aiCenter, "aicenter", "1");
                    RgbHelper.writeCurrentData2Registry("AutoPowerGear", "0");
                    break;
                case GpuOffLoadingTimer.EcoOptimus:
                    isFromEco = true;
                    guardCount = 0;
                    break;
                case GpuOffLoadingTimer.EcoDdsOptimus:
                    FusionEventAggregator.BroadCast(aiCenter, "general", "1");
                    break;
                case GpuOffLoadingTimer.SaveDataDds:
                    if (isSaveDataYes && isBalanced2Dds)
                        isSaveDataYes = false;
                    else
                        FusionEventAggregator.BroadCast(aiCenter, "aicenter", "1");
                    break;
            }
            _timerGuard.Start();
        }

        private void OnSecondDisplay_Tick(object sender, EventArgs e)
        {
            _timerSecondDisplay.Stop();
            doSecondDisplay();
        }

        /// <summary>
        /// A display plugged in while the dGPU is off lights up only through it: the user is asked
        /// to bring the GPU back (the answer comes as the "hdmi" message).
        /// </summary>
        private void externalDisplayPlugIn()
        {
            if (myMode != AiPowerMode.Cpu && myMode != AiPowerMode.CpuInit) return;
            var dialog = new secondwindowDialog { WindowStartupLocation = WindowStartupLocation.CenterScreen, Topmost = true };
            dialog.setLanguage(m_Lang);
            dialog.ShowDialog();
        }

        /// <summary>
        /// The programs on the GPU; the answer comes back as the "gpuDialog" message.
        /// </summary>
        private void showGpuUsageApps()
        {
            var dialog = new gpuusageDialog { WindowStartupLocation = WindowStartupLocation.CenterScreen, Topmost = true };
            dialog.setLanguage(m_Lang, listGpuAppTitle, 0, 0, listGpuAppPath);
            dialog.ShowDialog();
        }

        /// <summary>
        /// With a DDS monitor the programs on the GPU are only named; the switch is given up.
        /// </summary>
        private void showGpuUsageAppsDds()
        {
            var dialog = new gpuusageDdsDialog { WindowStartupLocation = WindowStartupLocation.CenterScreen, Topmost = true };
            dialog.setLanguage(m_Lang, listGpuAppTitle, 0, 0, listGpuAppPath);
            dialog.ShowDialog();
            FusionEventAggregator.BroadCast(((int)MsgEnum.AICenter).ToString(), "gpuDialog", "no");
        }

        private bool showSaveData()
        {
            var dialog = new SaveDataDialog { WindowStartupLocation = WindowStartupLocation.CenterScreen, Topmost = true };
            dialog.setLanguage(m_Lang);
            return dialog.ShowDialog() == true;
        }

        #endregion

        private void calculator_function()
        {
            CalculatorIconBtn_Click(this, new RoutedEventArgs());
        }

        #region Night light

        const string NightLightKey = @"Software\Microsoft\Windows\CurrentVersion\CloudStore\Store\DefaultAccount\Current\default$windows.data.bluelightreduction.";

        /// <summary>
        /// The time stamp of the night-light blobs: the Unix time as five 7-bit groups, low first.
        /// </summary>
        private byte[] dateToByte()
        {
            long time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            byte[] date = new byte[5];
            for (int i = 0; i < 5; i++, time >>= 7)
            {
                date[i] = (byte)((time & 0x7F) | (i < 4 ? 0x80 : 0));
            }
            return date;
        }

        /// <summary>
        /// The state blob holds 10 00 at byte 23 while the night light is on (its length byte 18 two
        /// more), as NightLight_UpdateData reads it.
        /// </summary>
        private void NightLight_Click(object sender, RoutedEventArgs e)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(NightLightKey + "bluelightreductionstate\\windows.data.bluelightreduction.bluelightreductionstate", true))
            {
                var state = ((byte[])key.GetValue("Data")).ToList();
                bool on = state[23] == 0x10 && state[24] == 0x00;
                if (tgbtnNightLight.IsChecked == true && !on)
                {
                    state.InsertRange(23, new byte[] { 0x10, 0x00 });
                    state[18] += 2;
                }
                else if (tgbtnNightLight.IsChecked != true && on)
                {
                    state.RemoveRange(23, 2);
                    state[18] -= 2;
                }
                byte[] data = state.ToArray();
                Array.Copy(dateToByte(), 0, data, 10, 5);
                key.SetValue("Data", data, RegistryValueKind.Binary);
            }
        }

        /// <summary>
        /// Strength 0 to 100 % is the colour temperature 6500 K down to 1200 K, written where
        /// NightLight_UpdateData reads it (20 bytes before the end of the settings blob).
        /// </summary>
        private void adjustNightLight(double percent, bool write)
        {
            long kelvin = 6500 - (long)(percent * 53);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(NightLightKey + "settings\\windows.data.bluelightreduction.settings", true))
            {
                byte[] data = (byte[])key.GetValue("Data");
                int at = data.Length - 20;
                data[at] = (byte)(0x80 + (kelvin & 0x3F) * 2);
                data[at + 1] = (byte)(kelvin >> 6);
                Array.Copy(dateToByte(), 0, data, 10, 5);
                if (write)
                {
                    key.SetValue("Data", data, RegistryValueKind.Binary);
                }
            }
        }

        #endregion
    }
}
