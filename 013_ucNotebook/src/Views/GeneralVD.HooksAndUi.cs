/*
 * Keeps the general settings view in step with hardware events and loads its starting state. The
 * two Synch methods take values pushed in through the interface and place them in the keyboard
 * controls. They detach each control's change handler during the write, so the value is not sent
 * back to the hardware. WmiHook_wmiEvent branches on the sender's type: a float carries a new
 * panel brightness, and a byte array carries an event code in its first byte; UI work goes through
 * the dispatcher. A low-level keyboard hook posts lock-key states to an OSD window and runs
 * keyboard backlight handling. initUI reads stored choices and hardware state first, and attaches
 * most control handlers only after the starting values are set.
 */
using ComHeader;
using System;
using System.ComponentModel;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ucNotebook.Global;
using ucNotebook.Helper;
using ucNotebook.Service;

namespace ucNotebook.Views
{
    public partial class GeneralVD : UserControl, INotifyPropertyChanged, BrightnessLightType_Interface
    {
        /// <summary>
        /// Implements the interface's brightness callback. Index 100 copies the current
        /// kblightvalue into FusionService.generalBrightness and does not read myVaule; any other
        /// index stores myVaule as the keyboard backlight value.
        /// </summary>
        public void SynchBrightnessUi(int myIndex, int myVaule)
        {
          

            if (myIndex == 100)
            {
                FusionService.generalBrightness = (int)kblightvalue;
            }
           
            else
            {
                // The handler is detached while kblightvalue changes, so backlight_ValueChanged
                // does not echo the pushed value back. If the handler was not attached, the +=
                // adds it, so afterwards it is attached once either way.
                backlight.ValueChanged -= backlight_ValueChanged;
                kblightvalue = myVaule;
                backlight.ValueChanged += backlight_ValueChanged;

                // Record2 gates persistence: only when it is set is the value saved under the
                // current Mode and the visibility reset run. SetSuspend clears Record2, so after
                // it the pushed value reaches the UI without being saved.
                if (Record2)
                {
                    SaveKey(Mode);
                    ResetVisibilityChange(true);
                }
            }
        }

        /// <summary>
        /// Applies a lighting-effect index from the interface with the same detach and re-attach
        /// pattern, and saves it for the current Mode only while Record1 is set.
        /// </summary>
        public void SynchLightTypeUi(int myIndex)
        {
            kbeffect_box.SelectionChanged -= kbeffect_box_SelectionChanged;
            kbeffectidx = myIndex;
            kbeffect_box.SelectionChanged += kbeffect_box_SelectionChanged;

            if (Record1)
            {
                SaveKey(Mode);
                ResetVisibilityChange(true);
            }
        }

        /// <summary>
        /// 通知handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void WmiHook_wmiEvent(object sender, EventArgs e)
        {
            if (sender is float) //亮度改變
            {
                // Dispatcher.Invoke runs the block on the UI thread and blocks the calling thread
                // until it finishes, so the event source waits for the slider update.
                this.Dispatcher.Invoke(() =>
                {
                    // The slider is left alone while the BrightnessAdjust timer is running or
                    // while the pointer is over it, so a drag in progress or a timed adjustment is
                    // not overwritten.
                    if (!BrightnessAdjust.Enabled && !bri_slider.IsMouseOver)
                    {
                        // bri_slider_ValueChanged is detached so that writing the reported level
                        // to the slider does not start a new brightness set.
                        bri_slider.ValueChanged -= bri_slider_ValueChanged;

                        // power picks the profile: 0 updates the AC level, 1 the DC level. Any
                        // other value updates neither, but the eye-care check below still runs.
                        if (power == 0)
                        {
                            // Convert.ToUInt32 rounds the boxed float to the nearest integer, with
                            // ties going to the even number. For example, 42.5 becomes 42 and 43.5
                            // becomes 44.
                            acBrightness = Convert.ToUInt32(sender);
                            bri_slider.Value = acBrightness;
                        }
                        else if (power == 1)
                        {
                            dcBrightness = Convert.ToUInt32(sender);
                            // Each DC event writes EcoL. PreBrightness is overwritten only if it
                            // already exists and DcEcoFanClick is false.
                            RegiRdWt.wKey(ComData.regPath, "EcoL", dcBrightness, Microsoft.Win32.RegistryValueKind.DWord);
                            if (RegiRdWt.KeyExist(ComData.regPath, "PreBrightness"))
                            {
                                if (ComData.DcEcoFanClick == false)
                                {
                                    RegiRdWt.wKey(ComData.regPath, "PreBrightness", dcBrightness, Microsoft.Win32.RegistryValueKind.DWord);
                                }
                            }
                            bri_slider.Value = dcBrightness;

                            // DcEcoFanClick blocks the PreBrightness update for one DC event only,
                            // because it is cleared here after each one.
                            ComData.DcEcoFanClick = false;
                        }
                        // Eye care reacts only when both the feature flag and IsEyeCare are on. A
                        // brightness change that arrives while eye_adjust is false turns eye care
                        // off. eye_adjust is cleared every time, so it covers exactly one event.
                        if (ComData.SettingValue.EyeCare == false || IsEyeCare == false)
                        {
                        }
                        else if ((ComData.SettingValue.EyeCare == true) && (ComData.SettingValue.EyeCare == true) && IsEyeCare)
                        {
                            if (!eye_adjust)
                            {
                                DisableEyeCare();
                            }
                            eye_adjust = false;
                        }
                        // The handler is re-attached inside the same guarded block, so when the
                        // guard skipped the update it was never detached.
                        bri_slider.ValueChanged += bri_slider_ValueChanged;
                    }
                });
            }
            else if (sender is byte[])
            {
                // The first byte is the event code. Code 0xF7 reads indexes 1 to 3, so it needs at
                // least four bytes; codes 0xef and 0xF8 need at least two.
                byte[] wmievent = (byte[])sender;

                if (wmievent[0] == 0xef) //機型有開啟ACPIBL
                {
                    if (wmievent[1] == 0x01) //關閉螢幕
                    {
                        // Only this sub-code of 0xef is handled; other values of the second byte
                        // are ignored.
                        KeyboardResume();
                    }
                }
                else if (wmievent[0] == 0xF7) //眼睛舒緩改變通知
                {
                    // Events with code 0xF7 are dropped entirely when the eye-care feature flag is
                    // off, and inside the block also when IsEyeCare is false.
                    if (ComData.SettingValue.EyeCare == true)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            if (IsEyeCare)
                            {
                                bri_slider.ValueChanged -= bri_slider_ValueChanged;

                                // Brightness monitoring is stopped before the adjustment, and the
                                // slider handler is detached, so the level set by EyeCareAdjust is
                                // not treated as a new slider change.
                                EventWatcherAsync.BrightnessMonitor(false);
                                // Bytes 1 to 3 form a 24-bit little-endian value, with byte 3 most
                                // significant. Bytes 0x10, 0x27, 0x00 at indexes 1, 2 and 3 give
                                // 0x002710, which is 10000. Each byte is widened to int before the
                                // shift, so nothing overflows.
                                ulong tuluxvalue = (ulong)((wmievent[3] << 16) | (wmievent[2] << 8) | (wmievent[1]));

                                EyeCareAdjust(tuluxvalue);
                            }
                        });
                    }
                }
                else if (wmievent[0] == 0xF8) // patch for mbee jRLMn00379
                {
                    this.Dispatcher.Invoke(() => //小彈窗系統通知設定改變
                    {
                        // Only platforms with this patch flag react. Byte 1 selects the state: 0
                        // clears PatchForMbVe and sets dynamic boost from DB20, 1 sets
                        // PatchForMbVe and forces dynamic boost off. Other values do nothing.
                        if (ComData.bPatchForMBee)
                        {
                            if (wmievent[1] == 0x00)
                            {
                                PatchForMbVe = false;

                                Boost.SetDynamicBoost(DB20);

                                //SetCPU CTDP 
                                if (DB20)
                                {
                                    // When DB20 is on, the graphics selector moves without firing
                                    // its handler: gg_box goes to index 0 in Mode 3, and gpu_box
                                    // goes to index 1 in every other mode. When DB20 is off,
                                    // neither box changes.
                                    if (Mode == 3)
                                    {
                                        gg_box.SelectionChanged -= gg_box_SelectionChanged;
                                        gg_box.SelectedIndex = 0;
                                        gg_box.SelectionChanged += gg_box_SelectionChanged;
                                    }
                                    else if (Mode != 3)
                                    {
                                        gpu_box.SelectionChanged -= gpu_box_SelectionChanged;
                                        gpu_box.SelectedIndex = 1;
                                        gpu_box.SelectionChanged += gpu_box_SelectionChanged;
                                    }
                                }
                                // The CPU setting is restored from pre_cpu for the current power
                                // source.
                                Boost.SetCpu(pre_cpu, power, DB20);
                            }
                            else if (wmievent[1] == 0x01)
                            {
                                // In this state each box moves one step further (gg_box to 1,
                                // gpu_box to 2), and the CPU call passes the fixed value 11
                                // instead of pre_cpu.
                                PatchForMbVe = true;
                                Boost.SetDynamicBoost(false);
                                //SetCPU CTDP 
                                if (Mode == 3)
                                {
                                    gg_box.SelectionChanged -= gg_box_SelectionChanged;
                                    gg_box.SelectedIndex = 1;
                                    gg_box.SelectionChanged += gg_box_SelectionChanged;
                                }
                                else if (Mode != 3)
                                {
                                    gpu_box.SelectionChanged -= gpu_box_SelectionChanged;
                                    gpu_box.SelectedIndex = 2;
                                    gpu_box.SelectionChanged += gpu_box_SelectionChanged;
                                }
                                Boost.SetCpu(11, power, DB20);
                            }
                        }
                    });
                }
                else if(wmievent[0] ==0xA1 && ComData.NbCapabilities.AiNexus && (int)ComData.AiNexusValue.PowerGear != 0x7FA5)
                {
                    // Event 0xA1 is handled only on machines with the AiNexus capability and a
                    // PowerGear other than 0x7FA5. The same condition gates init_AiPowerControl at
                    // the end of initUI.
                    this.Dispatcher.Invoke(() =>
                    {
                        externalDisplayPlugIn();
                    });
                  
                }
            }
        }

        /// <summary>
        /// Clears Record2 and zeroes kblightvalue, unless the keyboard is three-zone or
        /// bNewKbPowerSaving is 2. After this, SynchBrightnessUi updates the control without saving
        /// until Record2 is set again.
        /// </summary>
        public void SetSuspend()
        {
            if (ComData.bNewKbPowerSaving != 2 && ComData.KeyboardValue.ThreeZoneKb == false)
            {
                Record2 = false;
                kblightvalue = 0;
                Loggin.Save_to_Log("[NB] SUSPEND", "SET");
            }
        }

        /// <summary>
        /// Low-level keyboard hook callback. Every path ends in CallNextHookEx, so no key is
        /// swallowed. lParam is read as a KBDLLHOOKSTRUCT before the message type is checked.
        /// </summary>
        public int KeyboardHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            KBDLLHOOKSTRUCT kb = (KBDLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(KBDLLHOOKSTRUCT));

            if (wParam.ToInt32() == 0x0101) // This is WM_KEYUP
            {
                // Key-up passes straight on, so each press is handled once, on key-down.
                return Win32Call.CallNextHookEx(m_HookHandle, nCode, wParam, lParam);
            }

            if (wParam.ToInt32() == 0x0100) // This is WM_KEYDOWN
            {
                //Num lock  可以代替 KeyBoard  OSD						CER_OSDCall_DLL.0x33

                if (kb.vkCode == 0x90)
                {
                    // The lock state read on key-down selects the last PostMessage argument: 0
                    // when bstatus is set, 1 when it is clear.
                    KeyStateInfo state2 = KeyboardInfo.GetKeyState(System.Windows.Forms.Keys.NumLock);
                   
                    if (state2.bstatus)
                    {
                        // The OSD window is looked up by its title on every press. If no such
                        // window exists, nothing is posted, and the key is still passed on.
                        IntPtr owner2 = FindWindow(null, "GBOSD");

                        if (owner2 != IntPtr.Zero)
                        {
                            // The low byte of the posted value equals the key's virtual-key code,
                            // here 0x90. The Scroll Lock and Caps Lock branches follow the same
                            // rule with 0x91 and 0x14.
                            Win32Call.PostMessage(owner2, 0xFF, (uint)0x2F000090, 0);
                        }
                    }
                    else
                    {
                        IntPtr owner2 = FindWindow(null, "GBOSD");

                        if (owner2 != IntPtr.Zero)
                        {
                            Win32Call.PostMessage(owner2, 0xFF, (uint)0x2F000090, 1);
                        }
                    }
                }
                //Scroll Lock  可以代替 KeyBoard  OSD		CER_OSDCall_DLL.0x34
                else if (kb.vkCode == 0x91)
                {
                    // Same pattern as Num Lock, with the Scroll Lock state and 0x91 in the posted
                    // value.
                    KeyStateInfo state = KeyboardInfo.GetKeyState(System.Windows.Forms.Keys.Scroll);
                   
                    if (state.bstatus)
                    {
                        IntPtr owner2 = FindWindow(null, "GBOSD");

                        if (owner2 != IntPtr.Zero)
                        {
                            Win32Call.PostMessage(owner2, 0xFF, (uint)0x2F000091, 0);
                        }
                    }
                    else
                    {
                        IntPtr owner2 = FindWindow(null, "GBOSD");

                        if (owner2 != IntPtr.Zero)
                        {
                            Win32Call.PostMessage(owner2, 0xFF, (uint)0x2F000091, 1);
                        }
                    }
                }
                //Caps Lock   可以代替 KeyBoard  OSD						CER_OSDCall_DLL.0x35
                else if (kb.vkCode == 0x14)
                {
                    // Same pattern again, for Caps Lock with 0x14.
                    KeyStateInfo state2 = KeyboardInfo.GetKeyState(System.Windows.Forms.Keys.CapsLock);
                 
                    if (state2.bstatus)
                    {
                        IntPtr owner2 = FindWindow(null, "GBOSD");

                        if (owner2 != IntPtr.Zero)
                        {
                            Win32Call.PostMessage(owner2, 0xFF, (uint)0x2F000014, 0);
                        }
                    }
                    else
                    {
                        IntPtr owner2 = FindWindow(null, "GBOSD");

                        if (owner2 != IntPtr.Zero)
                        {
                            Win32Call.PostMessage(owner2, 0xFF, (uint)0x2F000014, 1);
                        }

                    }
                }

               
                if (kb.vkCode != 0x86)// countine pressed Vk_F23 block for storing brightness will cause delay so if let it be , user will feel cursor laggy. 
                {
                    // Every other key-down, the three lock keys included, runs DcKeyboardBacklight
                    // before the event is passed on. A low-level hook runs on the thread that
                    // installed it, so time spent here holds up input.
                    DcKeyboardBacklight();
                }
                return Win32Call.CallNextHookEx(m_HookHandle, nCode, wParam, lParam);
            }
            // Messages that are neither WM_KEYDOWN nor WM_KEYUP, such as system-key messages, get
            // no handling and are passed on here.
            return Win32Call.CallNextHookEx(m_HookHandle, nCode, wParam, lParam);
        }

        /// <summary>
        /// Callback handed to RadioModel in initUI. All work goes through Dispatcher.Invoke, so it
        /// can be called from a non-UI thread.
        /// </summary>
        public void updateRadioUI(int radios, bool bWiFi, bool bBT)
        {
            this.Dispatcher.Invoke(() =>
            {
                // A radios value of 0 turns both the Bluetooth and Wi-Fi setting flags off and
                // leaves the toggles untouched. Any other value copies bWiFi and bBT onto the
                // toggles.
                if (radios == 0)
                {
                    ComData.SettingValue.Bluetooth = false;
                    ComData.SettingValue.Wireless = false;
                }
                else
                {
                    tgbtnBT.IsChecked = bBT;
                    wififd_trigger.IsChecked = bWiFi;
                }
            });
        }

        /// <summary>
        /// Each feature block runs only when its ComData.SettingValue flag is on. A block reads its
        /// saved choice from the current-user subkey and falls back to a default when the value is
        /// missing, sometimes writing that default back. Most control handlers are attached after
        /// the values are set, so loading does not write to the hardware.
        /// </summary>
        private void initUI()
        {
            Microsoft.Win32.RegistryKey RK = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Default);
            // CreateSubKey opens the subkey with write access and creates it if it does not exist,
            // so the SetValue calls below can store defaults.
            Microsoft.Win32.RegistryKey sk1 = RK.CreateSubKey("Software\\GCC");
          
            // Radio monitoring starts only when both the Wi-Fi and Bluetooth settings are on.
            if(ComHeader.ComData.SettingValue.Wireless == true && ComHeader.ComData.SettingValue.Bluetooth == true )
            {
                rm = new RadioModel(updateRadioUI);
                rm.wifiEvent += WiFiEvent_Handler;
                rm.btEvent += BTEvent_Handler;
            }
            //Charge Alert
            if (ComData.SettingValue.ChargeMode)
            {
                // A missing value means first run: policy 4 and a stop value of 80 are applied,
                // the toggle is checked, and both values are stored, so later runs take the else
                // branch.
                object Result = sk1.GetValue("Charge Mode");
                if (Result == null)
                {
                    cWMI.SetChargePolicy(4);
                    int csvalue = 80;
                    cWMI.SetChargeStop(csvalue);//First Time Set Charging Node = Step 80.                    
                    tgbtnCharge.IsChecked = true;
                    sk1.SetValue("Charge Mode", 4, Microsoft.Win32.RegistryValueKind.DWord);
                    sk1.SetValue("Charge Stop", csvalue, Microsoft.Win32.RegistryValueKind.DWord);
                }
                else
                {
                    // A stored 0 applies policy 0 and unchecks the toggle. Any other stored value
                    // applies policy 4 with stop 80 again; the stored Charge Stop value is not
                    // read back.
                    if (Convert.ToInt32(Result) == 0)
                    {
                        cWMI.SetChargePolicy(0);
                        tgbtnCharge.IsChecked = false;
                    }
                    else
                    {
                        cWMI.SetChargePolicy(4);
                        int csvalue = 80;
                        cWMI.SetChargeStop(csvalue);
                        tgbtnCharge.IsChecked = true;
                    }
                }
            }


            if (ComData.SettingValue.MuxSwitch)
            {
                // GetMuxStatus true maps to index 1 and false to index 0. cbMux_Selected is
                // attached further down, so this assignment does not switch the MUX.
                bool IsDGpu = cWMI.GetMuxStatus();

                if (IsDGpu == true)
                {
                    cbMux.SelectedIndex = 1;
                }
                else
                {
                    cbMux.SelectedIndex = 0;
                }
            }

            //isOSD
            if (ComData.SettingValue.OsdSwitch)
            {
                object Result = sk1.GetValue("OSD");

                // OSD defaults to on when nothing is stored. Otherwise only a stored 1 turns it
                // on.
                if (Result == null)
                {
                    IsOsd = true;
                }
                else
                    IsOsd = (Convert.ToInt32(Result) == 1) ? true : false;
            }

            if (ComData.SettingValue.PowerMode)
            {
                // The power plan handler stays detached for this whole block, so the index
                // assignments below do not run cbPowerPlan_Selected.
                cbPowerPlan.SelectionChanged -= cbPowerPlan_Selected;
                // With no stored PREPOWER, index 0 is stored and applied. On AC, the active
                // overlay scheme is mapped to an index, and PREPOWER stores a different number:
                // saver is index 2 and stores 1, performance is index 1 and stores 2, and balanced
                // is index 0 and stores 0. A scheme that matches none of these changes nothing.
                if (!RegiRdWt.KeyExist(ComData.regPath, "PREPOWER"))
                {
                    RegiRdWt.wKey(ComData.regPath, "PREPOWER", 0, Microsoft.Win32.RegistryValueKind.DWord);


                    cbPowerPlan.SelectedIndex = 0;
                    CPOWERAPI.SetPowerMode(cbPowerPlan.SelectedIndex);
                }
                else if (power == 0)
                {
                    Guid pActualGUID;
                    pActualGUID = new Guid();
                    CPOWERAPI.PowerGetActualOverlayScheme(out pActualGUID);

                    if (pActualGUID == CPOWERAPI.GUID_EFF_Saver)
                    {
                        cbPowerPlan.SelectedIndex = 2;
                        RegiRdWt.wKey(ComData.regPath, "PREPOWER", 1, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                    else if (pActualGUID == CPOWERAPI.GUID_EFF_Performance)
                    {
                        cbPowerPlan.SelectedIndex = 1;
                        RegiRdWt.wKey(ComData.regPath, "PREPOWER", 2, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                    else if (pActualGUID == CPOWERAPI.GUID_EFF_Balanced || pActualGUID == CPOWERAPI.GUID_EFF_Balanced1)
                    {
                        cbPowerPlan.SelectedIndex = 0;
                        RegiRdWt.wKey(ComData.regPath, "PREPOWER", 0, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                }
                else if (power == 1)
                {
                    // On DC the plan is forced to index 2 and applied, with RecordPowerMode
                    // cleared for the duration of the call.
                    RecordPowerMode = false;
                    cbPowerPlan.SelectedIndex = 2;
                    CPOWERAPI.SetPowerMode(cbPowerPlan.SelectedIndex);
                    RecordPowerMode = true;
                }
                cbPowerPlan.SelectionChanged += cbPowerPlan_Selected;
            }

            
          
            if (ComData.SettingValue.VolumeControl == true)
            {
                try
                {
                    // The enumerator and notification client are created only while
                    // ComData.IsAuduioRegistered is false. Once it is true, audioep from that
                    // earlier setup is used.
                    if (ComData.IsAuduioRegistered == false)
                    {
                        enumerator = new CoreAudioApi.MMDeviceEnumerator();
                        MMNotifyClient = new CoreAudioApi.MMNotificationClient(enumerator);
                        audioep = enumerator.GetDefaultAudioEndpoint(CoreAudioApi.EDataFlow.eRender, CoreAudioApi.ERole.eConsole);
                        IMMNotify = MMNotifyClient;
                        enumerator.RegisterEndpointNotificationCallback(IMMNotify);
                    }
                    audioEpVol = audioep.AudioEndpointVolume;

                    // The mute toggle is checked when the endpoint is not muted, so checked means
                    // sound is on. The slider shows the scalar level times 100, rounded: 0.42
                    // shows 42.
                    if (audioEpVol.Mute == true)
                    {
                        tgbtnMute.IsChecked = false;
                        double t = Math.Round(audioEpVol.MasterVolumeLevelScalar * 100);
                        sdVol.ValueChanged -= sdVol_Changed;
                        sdVol.Value = t;
                        sdVol.ValueChanged += sdVol_Changed;
                    }
                    else
                    {
                        tgbtnMute.IsChecked = true;
                        double t = Math.Round(audioEpVol.MasterVolumeLevelScalar * 100);
                        sdVol.ValueChanged -= sdVol_Changed;
                        sdVol.Value = t;
                        sdVol.ValueChanged += sdVol_Changed;
                    }

                    // These subscriptions run on every call of initUI, outside the one-time guard
                    // above.
                    enumerator.OnMMDeviceNotification += Enumerator_OnMMDeviceNotification;
                    audioEpVol.OnVolumeNotification += AudioEndpointVolume_OnVolumeNotification;
                    ComData.IsAuduioRegistered=true;
                }
                catch
                {
                    // Any failure in audio setup logs the error and turns the volume feature flag
                    // off.
                    Loggin.Save_to_Log("[NB]Common MSG", "Audio Sync Error.");
                    ComData.SettingValue.VolumeControl = false;
                }
            }

            // NightLight enable/disable
            tgbtnLowBlueLight.Visibility = System.Windows.Visibility.Collapsed;
            txtLowBlueLight.Visibility = System.Windows.Visibility.Collapsed;

            // The low-blue-light controls are collapsed before the night-light data is refreshed.
            NightLight_UpdateData();

            //Get AC DC Brightness
            if (!RegiRdWt.KeyExist(ComData.regPath, "acL") || !RegiRdWt.KeyExist(ComData.regPath, "dcL"))
            {
                // If either the stored AC or the stored DC level is missing, both come from the
                // system's current values; otherwise the stored acL and dcL are used.
                uint t1 = 0, t2 = 0;
                CPOWERAPI.GatherBrightness(out t1, out t2);

                acBrightness = t1;
                dcBrightness = t2;
            }
            else
            {
                acBrightness = (uint)(RegiRdWt.gKeyI(ComData.regPath, "acL"));
                dcBrightness = (uint)(RegiRdWt.gKeyI(ComData.regPath, "dcL"));
            }

            // 舒緩護眼/舒緩顯示
            if (ComData.SettingValue.EyeCare == true)
            {
                BrightnessAdjust.Tick += new EventHandler(BrightnessAdjust_Tick);
                object IsEye_Care = sk1.GetValue("EyeCare");

                // A stored EyeCare value applies only on AC; with power 1 eye care is off. With
                // nothing stored, it defaults to on for power 0 and off for any other value.
                if (IsEye_Care != null)
                {
                    if (power == 0)
                    {
                        IsEyeCare = (Convert.ToInt32(IsEye_Care) == 1) ? true : false;
                    }
                    else if (power == 1)
                    {
                        IsEyeCare = false;
                    }
                }
                else
                {
                    int fx1;

                    if (power == 0)
                    {
                        fx1 = 1;
                    }
                    else
                    {
                        fx1 = 0;
                    }
                    IsEyeCare = (fx1 == 1) ? true : false;
                }

                object isEyeOsd = sk1.GetValue("EyeOsd");
                if (isEyeOsd != null)
                {
                    IsEyeOsd = (Convert.ToInt32(isEyeOsd) == 1) ? true : false;
                }
                else
                {
                    IsEyeOsd = false;
                }
                // With eye care on, the current light-sensor reading is applied at once, so the
                // starting brightness follows ambient light.
                if (IsEyeCare == true)
                {
                    ulong tlm1 = 0;
                    Lumens.GetLightSensor(out tlm1);
                    EyeCareAdjust(tlm1);
                }
               
            }

            // The slider takes the level for the active power source. This assignment happens
            // before the bri_slider_ValueChanged attachments below.
            bri_slider.Value = power == 0 ? acBrightness : dcBrightness;

            if (ComData.bAiBoost)
            {
                // These handlers are attached only when bAiBoost is set. The Synch methods detach
                // and re-attach them, and would add them if they were missing.
                kbeffect_box.SelectionChanged += kbeffect_box_SelectionChanged;
                backlight.ValueChanged += backlight_ValueChanged;
            }

            //X-rite
            if (ComData.SettingValue.Xrite == false)
            {
                if (ComData.NbCapabilities.AiNexus == false && ComData.bAiBoost)
                {
                    color_box.SelectionChanged += color_box_SelectionChanged;
                }
            }

            if (ComData.SettingValue.EyeCare == true)
            {
                // While eye care is on and its timer is running, the slider handler stays
                // unattached and brightness monitoring is stopped. In every other case the handler
                // is attached.
                if (IsEyeCare && BrightnessAdjust.Enabled)
                {
                    bri_slider.ValueChanged -= bri_slider_ValueChanged;

                    //Stop Monitor For Job (Protect.exe)
                    EventWatcherAsync.BrightnessMonitor(false);
                }
                else
                {
                    bri_slider.ValueChanged += bri_slider_ValueChanged;
                }
            }
            else
            {
                bri_slider.ValueChanged += bri_slider_ValueChanged;
            }

            if (ComData.NbCapabilities.AiNexus == false && ComData.bAiBoost)
            {
                gpu_box.SelectionChanged += gpu_box_SelectionChanged;
                gg_box.SelectionChanged += gg_box_SelectionChanged;

            }

            //MUX 
            if (ComData.SettingValue.MuxSwitch)
            {
                cbMux.SelectionChanged += cbMux_Selected;
            }

            if (ComData.SettingValue.KBPowerSave)
            {
                // bNewKbPowerSaving 0 uses a single KBPowerSave value, defaulting to on. Values 1
                // and 2 keep separate AC and DC values that default to off and on and are written
                // back when missing. power 0 picks the AC value and any other power value picks
                // DC.
                if (ComData.bNewKbPowerSaving == 0)
                {
                    object KBPowerSave = sk1.GetValue("KBPowerSave");
                    if (KBPowerSave == null)
                    {
                        IsKbPowerSave = true;
                    }
                    else
                    {
                        IsKbPowerSave = (Convert.ToInt32(KBPowerSave) == 1) ? true : false;
                    }
                }
                else if (ComData.bNewKbPowerSaving == 1 || ComData.bNewKbPowerSaving == 2)
                {
                    object AC = sk1.GetValue("KBPowerSaveAc");
                    if (AC == null)
                    {
                        KBPowerSaveAc = false;
                        sk1.SetValue("KBPowerSaveAc", 0, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                    else
                    {
                        KBPowerSaveAc = (Convert.ToInt32(AC) == 1) ? true : false;
                    }

                    object Dc = sk1.GetValue("KBPowerSaveDc");
                    if (Dc == null)
                    {
                        KBPowerSaveDc = true;
                        sk1.SetValue("KBPowerSaveDc", 1, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                    else
                    {
                        KBPowerSaveDc = (Convert.ToInt32(Dc) == 1) ? true : false;
                    }

                    IsKbPowerSave = (power == 0) ? KBPowerSaveAc : KBPowerSaveDc;
                }
            }

            if (ComData.SettingValue.AutoPanelRefreshRate)
            {
                // Automatic panel refresh rate defaults to on when nothing is stored.
                object panel_rate = sk1.GetValue("PanelRate");
                if (panel_rate == null)
                {
                    IsPanelRate = true;
                }
                else
                {
                    IsPanelRate = (Convert.ToInt32(panel_rate) == 1) ? true : false;
                }
            }

            if (ComData.SettingValue.OledCare)
            {
                // ASC and PanelShift default to off when missing. A stored pixel-shift on starts
                // PixelShiftTimer immediately, repeating every 180000 ms (three minutes), unless a
                // timer already exists.
                object IsAscAdjust = sk1.GetValue("ASC");
                if (IsAscAdjust == null)
                {
                    IsASC = false;
                }
                else
                {
                    IsASC = (Convert.ToInt32(IsAscAdjust) == 1) ? true : false;
                }
                AscAdjust.IsEnabled = IsASC;
                object IsPixelShift = sk1.GetValue("PanelShift");
                if (IsPixelShift == null)
                {
                    IsShift = false;
                }
                else
                {
                    IsShift = (Convert.ToInt32(IsPixelShift) == 1) ? true : false;
                    if (IsShift && PixelShiftTimer == null)
                    {
                        PixelShiftTimer = new System.Threading.Timer(PixelShift_Timer, null, 0, (180000));
                    }
                }
                // Taskbar auto-hide, dark mode and taskbar transparency are read from the system
                // rather than from the stored settings.
                IsTaskBarHide = OledCare.GetTaskBarAutoHide();
                IsDarkMode = OledCare.GetDarkMode();
                IsTaskBarTransparency = OledCare.GetTaskBarTransparency();
            }
            if (ComData.SettingValue.SystemAnimate)
            {
                IsAnimate = cWMI.GetSystemAnimate();
            }
          RK.Close();
            if (ComData.bAiBoost)
            {
                if (ComData.bCpuConfigDown)
                {
                    // With bCpuConfigDown, the two AI grids are hidden by setting their height to
                    // zero rather than by changing their visibility.
                    AiTurboGrid.Height = 0;
                    AiGamingGrid.Height = 0;
                }
                if (ComData.NbCapabilities.AiNexus)
                {
                    ppab_group.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            
            // Group visibility is settled only after all starting values have loaded.
            GeneralSettingFunctionVisibility();

            // Same AiNexus and PowerGear condition as the 0xA1 event in WmiHook_wmiEvent.
            if (ComData.NbCapabilities.AiNexus && (int)ComData.AiNexusValue.PowerGear != 0x7FA5)
            {
                init_AiPowerControl();
            }
        }
    }
}
