/*
 * Handles the general page's controls, mostly by passing each click, toggle or slider change to a
 * helper that drives the hardware: power mode, volume, radios, MUX, colour, keyboard lighting,
 * OLED care and brightness. A recurring pattern is to detach a control's own handler before
 * changing that control or its device from code, and reattach it afterwards, so the change does
 * not loop back as if the user had made it. Brightness is shared state: acBrightness, dcBrightness
 * and BrightnessNow are updated by the slider, the eye-care ramp and the idle dimming ramp, with
 * power choosing the AC (0) or DC (1) slot. Both ramps detach the slider handler and the
 * brightness monitor while they run and reattach them when the target is reached. Wi-Fi switching
 * runs on a worker thread, and pixel shift runs on a thread-pool timer.
 */
using ComHeader;
using CoreAudioApi;
using GBT_Comm_Fun;
using KeyboardDomainLogic;
using KeyboardModel;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Management;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using ucNotebook.Global;
using ucNotebook.Helper;

namespace ucNotebook.Views
{
    public partial class GeneralVD : UserControl, INotifyPropertyChanged, BrightnessLightType_Interface
    {
        public static List<IntPtr> GetChildWindows(IntPtr parent)
        {
            // The list travels to EnumChildWindows as an IntPtr made from a GCHandle, so the
            // callback can reach the same managed list; the result holds whatever that callback
            // adds.
            List<IntPtr> list = new List<IntPtr>();
            GCHandle value = GCHandle.Alloc(list);
            try
            {
                // Keeping the delegate in a local keeps it alive for the whole native enumeration
                // call.
                Win32Callback method = EnumWindow;
                EnumChildWindows(parent, method, GCHandle.ToIntPtr(value));
                return list;
            }
            finally
            {
                // The finally block frees the handle even when the enumeration throws, so the list
                // is not kept alive by a stray handle.
                if (value.IsAllocated)
                {
                    value.Free();
                }
            }
        }

        public static string GetWinClass(IntPtr hwnd)
        {
            // A zero handle returns null without calling into Win32.
            if (hwnd == IntPtr.Zero)
            {
                return null;
            }
            // The 100-character capacity caps how much of the class name can be returned.
            StringBuilder stringBuilder = new StringBuilder(100);
            // A zero return from GetClassName means failure, and that case also yields null.
            if (GetClassName(hwnd, stringBuilder, stringBuilder.Capacity) != IntPtr.Zero)
            {
                return stringBuilder.ToString();
            }
            return null;
        }

        private void cbPowerPlan_Selected(object sender, SelectionChangedEventArgs e)
        {
            CPOWERAPI.SetPowerMode(cbPowerPlan.SelectedIndex);
            OnPowerplanClick(((ComboBoxItem)cbPowerPlan.SelectedValue).Content.ToString());
            // The registry code does not follow the combo index: index 0 (balanced) stores 0,
            // index 1 (max performance) stores 2, and index 2 (better battery) stores 1, as
            // PowerModeNotify's mapping shows.
            if (RecordPowerMode)
            {
                switch (cbPowerPlan.SelectedIndex)
                {
                    case 0:
                        RegiRdWt.wKey(ComData.regPath, "PREPOWER", 0, RegistryValueKind.DWord);
                        break;
                    case 1:
                        RegiRdWt.wKey(ComData.regPath, "PREPOWER", 2, RegistryValueKind.DWord);
                        break;
                    case 2:
                        RegiRdWt.wKey(ComData.regPath, "PREPOWER", 1, RegistryValueKind.DWord);
                        break;
                }
            }
        }

        public void PowerModeNotify(object sender, EventArgs e)
        {
            // The notification can come off the UI thread, so the combo box is updated through the
            // dispatcher.
            Dispatcher.Invoke(delegate
            {
                try
                {
                    // Detaching first keeps the programmatic selection from calling SetPowerMode
                    // back and rewriting PREPOWER.
                    cbPowerPlan.SelectionChanged -= new SelectionChangedEventHandler(cbPowerPlan_Selected);
                    CPOWERAPI.EFFECTIVE_POWER_MODE effectiveMode = (CPOWERAPI.EFFECTIVE_POWER_MODE)sender;
                    // Any mode other than these three leaves the current selection unchanged.
                    if (effectiveMode == CPOWERAPI.EFFECTIVE_POWER_MODE.EffectivePowerModeBalanced)
                    {
                        cbPowerPlan.SelectedIndex = 0;
                    }
                    else if (effectiveMode == CPOWERAPI.EFFECTIVE_POWER_MODE.EffectivePowerModeMaxPerformance)
                    {
                        cbPowerPlan.SelectedIndex = 1;
                    }
                    else if (effectiveMode == CPOWERAPI.EFFECTIVE_POWER_MODE.EffectivePowerModeBetterBattery)
                    {
                        cbPowerPlan.SelectedIndex = 2;
                    }
                    cbPowerPlan.SelectionChanged += new SelectionChangedEventHandler(cbPowerPlan_Selected);
                }
                catch
                {
                }
            });
        }

        private void sdVol_Changed(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider's 0–100 range becomes the endpoint's 0.0–1.0 scalar; for example 35
            // becomes 0.35.
            float volume = (float)((sender as Slider).Value / 100.0);
            // The volume notification handler is detached while the slider writes, so this change
            // does not come back as an outside volume event.
            audioEpVol.OnVolumeNotification -= new AudioEndpointVolumeNotificationDelegate(AudioEndpointVolume_OnVolumeNotification);
            audioEpVol.MasterVolumeLevelScalar = volume;
            // Reaching zero mutes the endpoint and any level above zero unmutes it, so the mute
            // state follows the slider.
            if (audioEpVol.MasterVolumeLevelScalar == 0f && !audioEpVol.Mute)
            {
                audioEpVol.Mute = true;
            }
            else if (audioEpVol.MasterVolumeLevelScalar > 0f && audioEpVol.Mute)
            {
                audioEpVol.Mute = false;
            }
            audioEpVol.OnVolumeNotification += new AudioEndpointVolumeNotificationDelegate(AudioEndpointVolume_OnVolumeNotification);
        }

        private void tbbtnMute_Click(object sender, RoutedEventArgs e)
        {
            audioEpVol.OnVolumeNotification -= new AudioEndpointVolumeNotificationDelegate(AudioEndpointVolume_OnVolumeNotification);
            // The mapping is inverted: a checked button unmutes and an unchecked one mutes.
            if ((bool)tgbtnMute.IsChecked)
            {
                audioEpVol.Mute = false;
            }
            else
            {
                audioEpVol.Mute = true;
            }
            audioEpVol.OnVolumeNotification += new AudioEndpointVolumeNotificationDelegate(AudioEndpointVolume_OnVolumeNotification);
        }

        private void tgbtnWiFi_Click(object sender, RoutedEventArgs e)
        {
            int funcSelected = 0;
            // A non-null wifiThread means a switch is still running, so further clicks are ignored
            // until it ends.
            if (wifiThread == null)
            {
                // The button is disabled and its Click handler removed until wifi_thread
                // reattaches both on the UI thread.
                wififd_trigger.IsEnabled = false;
                wififd_trigger.Click -= new RoutedEventHandler(tgbtnWiFi_Click);
                wifiThread = new Thread(wifi_thread);
                if (wififd_trigger.IsChecked == true)
                {
                    // Bit 0 of the flag passed to the thread means "turn on"; a click never sets
                    // bit 0x10, so no OSD message is sent for clicks.
                    funcSelected = 1;
                }
                wifiThread.Start(funcSelected);
            }
        }

        public void wifi_thread(object obj)
        {
            // Bit 0 selects on or off and bit 0x10 requests the OSD message; for example the
            // hotkey turning Wi-Fi on passes 0x11.
            int flags = (int)obj;
            if ((flags & 1) == 1)
            {
                rm.SetWiFiRadioState(1);
                if ((flags & 0x10) == 16)
                {
                    Win32Call.SendMsgToOSDWnd(511u, 2080374788u, 1u);
                }
                // The button stays disabled for 5 seconds after turning the radio on and for 1
                // second after turning it off.
                Thread.Sleep(5000);
            }
            else
            {
                rm.SetWiFiRadioState(0);
                if ((flags & 0x10) == 16)
                {
                    Win32Call.SendMsgToOSDWnd(511u, 2080374788u, 0u);
                }
                Thread.Sleep(1000);
            }
            // The worker thread cannot touch the button directly, so re-enabling is marshalled to
            // the UI thread.
            Dispatcher.Invoke(delegate
            {
                wififd_trigger.IsEnabled = true;
                wififd_trigger.Click += new RoutedEventHandler(tgbtnWiFi_Click);
            });
            // Clearing the field last allows the next click or hotkey to start a new thread.
            wifiThread = null;
        }

        public void WiFi_HotKey()
        {
            // The hotkey path always sets 0x10, so the thread also sends the OSD message.
            int flags = 16;
            if (wifiThread == null)
            {
                wififd_trigger.IsEnabled = false;
                wififd_trigger.Click -= new RoutedEventHandler(tgbtnWiFi_Click);
                // No click took place, so the toggle is flipped here and its new state decides the
                // direction.
                wififd_trigger.IsChecked = !wififd_trigger.IsChecked;
                wifiThread = new Thread(wifi_thread);
                if (wififd_trigger.IsChecked == true)
                {
                    flags |= 1;
                }
                wifiThread.Start(flags);
            }
        }

        private void tgbtnBT_Click(object sender, RoutedEventArgs e)
        {
            // A checked toggle sends state 1 to the Bluetooth radio and an unchecked one sends 0.
            if (tgbtnBT.IsChecked == true)
            {
                rm.SetBluetoothRadioState(1);
            }
            else
            {
                rm.SetBluetoothRadioState(0);
            }
        }

        private void btnNvControlPanel_Click(object sender, RoutedEventArgs e)
        {
            LaunchNvControlPanel();
        }

        private void btnDisplayOutput_Click(object sender, RoutedEventArgs e)
        {
            SwitchDisplay();
        }

        private void btnDragon_Click(object sender, RoutedEventArgs e)
        {
            // A false return from ExecuteDragon shows the update and AI messages instead.
            if (!ExecuteDragon())
            {
                UpdateCenterMsg.Visibility = Visibility.Visible;
                AiMsg.Visibility = Visibility.Visible;
            }
        }

        private void btnDolbyAccess_Click(object sender, RoutedEventArgs e)
        {
            string packageFullName = "DolbyLaboratories.DolbyAccess";
            string strVer = null;
            // A null version after the lookup means the package was not found, which leads to the
            // messages rather than a launch.
            CoreFrame.Detect.UwpV(packageFullName, out strVer);
            try
            {
                if (strVer != null)
                {
                    // The app is started through the shell's AppsFolder path; any exception from
                    // the launch is swallowed.
                    Process.Start("Shell:AppsFolder\\DolbyLaboratories.DolbyAccess_rz1tebttyb220!App");
                }
                else
                {
                    UpdateCenterMsg.Visibility = Visibility.Visible;
                    AiMsg.Visibility = Visibility.Visible;
                }
            }
            catch
            {
            }
            // This sleep runs on the UI thread and holds it for half a second after every click.
            Thread.Sleep(500);
        }

        private void btnCalculator_Click(object sender, RoutedEventArgs e)
        {
            calculator_function();
        }

        private void btnXRite_Click(object sender, RoutedEventArgs e)
        {
            CoreFrame.Detect.XcaV(out string strVer);
            CoreFrame.Detect.XrtieGen2Profiles(out var success, out var ver);
            if (ver == "1.0.0.0")
            {
                // A non-null version means the assistant was detected; the executable is then
                // started with --withGUI only if the file exists, and launch errors are swallowed.
                if (strVer != null)
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\X-Rite Color Assistant\\XRiteColorAssistant.exe";
                    if (File.Exists(path))
                    {
                        try
                        {
                            Process.Start(path, "--withGUI");
                        }
                        catch
                        {
                        }
                    }
                    return;
                }
                // This is reached when the profiles match but no assistant version was found.
                XcaMsg.Visibility = Visibility.Visible;
                AiMsg.Visibility = Visibility.Visible;
            }
            else
            {
                ColorProfilesMsg.Visibility = Visibility.Visible;
                AiMsg.Visibility = Visibility.Visible;
            }
        }

        private void cbMux_Selected(object sender, SelectionChangedEventArgs e)
        {
            // The user must confirm, because a confirmed switch ends in an immediate restart.
            if (System.Windows.Forms.MessageBox.Show(FindResource("strMUXSwitch") as string, FindResource("strMUXSwitchTitle") as string, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                if (cbMux.SelectedIndex == 0)
                {
                    cWMI.SetMuxStatus(false);
                }
                else if (cbMux.SelectedIndex == 1)
                {
                    cWMI.SetMuxStatus(true);
                    // When switching to index 1 on an AiNexus machine whose PowerGear is not
                    // 32677, a true result from doGpuOnlyFromGeneralMainUi returns early and skips
                    // the restart here.
                    if (ComData.NbCapabilities.AiNexus && (int)ComData.AiNexusValue.PowerGear != 32677 && doGpuOnlyFromGeneralMainUi())
                    {
                        return;
                    }
                }
                // This restarts with zero delay so the new MUX state takes effect.
                Process.Start("shutdown.exe", "-r -t 0");
                return;
            }
            // On "No" the selection has already changed, so it is swapped back with the handler
            // detached to avoid a second prompt; only indexes 0 and 1 are handled.
            cbMux.SelectionChanged -= new SelectionChangedEventHandler(cbMux_Selected);
            if (cbMux.SelectedIndex == 0)
            {
                cbMux.SelectedIndex = 1;
            }
            else if (cbMux.SelectedIndex == 1)
            {
                cbMux.SelectedIndex = 0;
            }
            cbMux.SelectionChanged += new SelectionChangedEventHandler(cbMux_Selected);
        }

        private void tgbtnLowBlueLight_Click(object sender, RoutedEventArgs e)
        {
            // CreateSubKey opens the settings key, creating it if it is missing, so the reads
            // below work on a first run.
            RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ComData.regPath, writable: true);
            if (tgbtnLowBlueLight.IsChecked == true)
            {
                // Unless X-Rite colour is active, the current panel index is saved as
                // PreColorProfile and then set to 5, with color_box_SelectionChanged detached so
                // any selection change this causes does not run it.
                if (!ComData.SettingValue.Xrite)
                {
                    registryKey.SetValue("PreColorProfile", panelidx);
                    color_box.SelectionChanged -= new SelectionChangedEventHandler(color_box_SelectionChanged);
                    panelidx = 5;
                    color_box.SelectionChanged += new SelectionChangedEventHandler(color_box_SelectionChanged);
                }
                object blueHue = registryKey.GetValue("BlueHue");
                // On first use there is no stored BlueHue, so dbBlueHue is applied and 100 is
                // stored for later runs.
                if (blueHue == null)
                {
                    ColorClass.SetBlueHue(dbBlueHue, false);
                    registryKey.SetValue("BlueHue", 100);
                }
                else
                {
                    ColorClass.SetBlueHue(Convert.ToDouble((int)blueHue), false);
                }
                registryKey.SetValue("LowBlueLight", 1);
            }
            else
            {
                // Turning off clears the blue hue and restores the saved panel index unless X-Rite
                // colour is active.
                ColorClass.SetBlueHue(0.0, false);
                object preColorProfile = registryKey.GetValue("PreColorProfile");
                if (preColorProfile != null && !ComData.SettingValue.Xrite)
                {
                    panelidx = (int)preColorProfile;
                }
                registryKey.SetValue("LowBlueLight", 0);
            }
            registryKey.Close();
        }

        private void bri_slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Changes made during the first setup pass are ignored.
            if (!FirstTime)
            {
                // A manual brightness change turns eye care off, so the ambient ramp does not
                // override the user.
                if (ComData.SettingValue.EyeCare && IsEyeCare)
                {
                    DisableEyeCare();
                }
                // Only the slot for the current power source takes the slider value; the other
                // slot is passed through as it was.
                if (power == 0)
                {
                    acBrightness = (uint)bri_slider.Value;
                }
                else if (power == 1)
                {
                    // On DC power the value is also stored as EcoL, and PreBrightness is updated
                    // only if it already exists.
                    dcBrightness = (uint)bri_slider.Value;
                    RegiRdWt.wKey(ComData.regPath, "EcoL", dcBrightness, RegistryValueKind.DWord);
                    if (RegiRdWt.KeyExist(ComData.regPath, "PreBrightness"))
                    {
                        RegiRdWt.wKey(ComData.regPath, "PreBrightness", dcBrightness, RegistryValueKind.DWord);
                    }
                }
                CPOWERAPI.SetBrightness(acBrightness, dcBrightness);
            }
        }

        private void tgbtnEyeCare_Click(object sender, RoutedEventArgs e)
        {
            // When eye care is on, the slider handler and brightness monitor are detached, so the
            // ramp's writes are not treated as manual changes; EyeCareAdjust or the ramp's last
            // tick reattaches them.
            if (IsEyeCare)
            {
                bri_slider.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(bri_slider_ValueChanged);
                EventWatcherAsync.BrightnessMonitor(flag: false);
                ulong lumens = 0uL;
                Lumens.GetLightSensor(out lumens);
                EyeCareAdjust(lumens);
            }
            else if (!IsEyeCare && BrightnessAdjust.Enabled)
            {
                BrightnessAdjust.Stop();
                EventWatcherAsync.BrightnessMonitor(flag: true);
                bri_slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(bri_slider_ValueChanged);
            }
        }

        public void EyeCareAdjust(ulong lumens)
        {
            // The target brightness comes from the light-sensor reading through the curve for the
            // selected colour temperature; any other selection, or active X-Rite colour, uses the
            // 6800K curve.
            if (!ComData.SettingValue.Xrite)
            {
                if (color_box.SelectionBoxItem.ToString() == "6500K")
                {
                    eyevalue = Lumens.Color6500(lumens);
                }
                else if (color_box.SelectionBoxItem.ToString() == "6000K")
                {
                    eyevalue = Lumens.Color6000(lumens);
                }
                else if (color_box.SelectionBoxItem.ToString() == "5800K")
                {
                    eyevalue = Lumens.Color5800(lumens);
                }
                else
                {
                    eyevalue = Lumens.Color6800(lumens);
                }
            }
            else
            {
                eyevalue = Lumens.Color6800(lumens);
            }
            // The current brightness is read back and copied into the active slot, so the ramp
            // starts from the real level.
            CPOWERAPI.GetBrightness(ref BrightnessNow);
            if (power == 0)
            {
                acBrightness = BrightnessNow;
            }
            else if (power == 1)
            {
                dcBrightness = BrightnessNow;
            }
            // A rise spreads over about 5000 ms and a drop over about 3000 ms, one step per tick;
            // for example going from 40 to 50 gives 5000/10 = 500 ms per step, and going from 40
            // to 30 gives 3000/10 = 300 ms.
            if (eyevalue > BrightnessNow)
            {
                BrightnessAdjust.Interval = 5000 / Convert.ToInt32(eyevalue - BrightnessNow);
            }
            else if (eyevalue < BrightnessNow)
            {
                BrightnessAdjust.Interval = 3000 / Convert.ToInt32(BrightnessNow - eyevalue);
            }
            // When a ramp is already running, only the target and interval change. When the target
            // already matches, no ramp starts, and the slider handler and brightness monitor
            // detached by the caller are reattached here.
            if (!BrightnessAdjust.Enabled)
            {
                if (eyevalue != BrightnessNow)
                {
                    eye_adjust = true;
                    BrightnessAdjust.Start();
                }
                else if (eyevalue == BrightnessNow)
                {
                    bri_slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(bri_slider_ValueChanged);
                    EventWatcherAsync.BrightnessMonitor(flag: true);
                }
            }
        }

        /// <summary>
        /// Each tick moves BrightnessNow one step toward eyevalue in the active slot and writes
        /// both slots to the display.
        /// </summary>
        private void BrightnessAdjust_Tick(object sender, EventArgs e)
        {
            if (eyevalue > BrightnessNow)
            {
                if (power == 0)
                {
                    acBrightness = ++BrightnessNow;
                }
                else if (power == 1)
                {
                    dcBrightness = ++BrightnessNow;
                }
            }
            else if (eyevalue < BrightnessNow)
            {
                if (power == 0)
                {
                    acBrightness = --BrightnessNow;
                }
                else if (power == 1)
                {
                    dcBrightness = --BrightnessNow;
                }
            }
            CPOWERAPI.SetBrightness(acBrightness, dcBrightness);
            // The slider is moved to match while its handler is detached, so eye care is not
            // switched off by its own ramp.
            bri_slider.Value = ((power == 0) ? acBrightness : dcBrightness);
            // The OSD message is sent only when IsEyeOsd is false and setup has finished.
            if (!IsEyeOsd && !FirstTime)
            {
                Win32Call.SendMsgToOSDWnd(511u, 2298478596u, 1u);
            }
            // When the target is reached, the tick waits a second, reattaches the slider handler
            // and brightness monitor, and stops the ramp.
            if (BrightnessNow == eyevalue)
            {
                Thread.Sleep(1000);
                bri_slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(bri_slider_ValueChanged);
                EventWatcherAsync.BrightnessMonitor(flag: true);
                BrightnessAdjust.Stop();
            }
        }

        public void EyeCareStatus()
        {
            // Nothing is done unless eye care is a supported setting.
            if (!ComData.SettingValue.EyeCare)
            {
                return;
            }
            string panelid = "";
            bool isSupported = false;
            // The panel check decides whether both eye-care controls are enabled or disabled.
            ColorClass.GetPanelID(ref panelid, ref isSupported);
            if (isSupported)
            {
                EyeOsd.IsEnabled = true;
                tgbtnEyeCare.IsEnabled = true;
            }
            else
            {
                EyeOsd.IsEnabled = false;
                tgbtnEyeCare.IsEnabled = false;
            }
        }

        public void DisableEyeCare()
        {
            if (ComData.SettingValue.EyeCare)
            {
                // The change is marshalled to the UI thread and is skipped while a ramp is still
                // running, so a ramp in progress is not cut off here.
                Dispatcher.Invoke(delegate
                {
                    if (IsEyeCare && !BrightnessAdjust.Enabled)
                    {
                        IsEyeCare = false;
                        EyeOsd.IsEnabled = false;
                    }
                });
            }
        }

        private void tgbtnKBPower_Click(object sender, RoutedEventArgs e)
        {
            KbPowerSaver();
        }

        private void KbPowerSaver()
        {
            // Nothing happens unless bDynamicRefreshRate is set.
            if (!ComData.bDynamicRefreshRate)
            {
                return;
            }
            // White-only keyboards go through FusionController; three-zone keyboards and
            // bNewKbPowerSaving values 1 or 2 send the HID feature report; value 0 drives the
            // DcKbLight timer instead.
            if (ComData.KeyboardValue.OnlyWhite)
            {
                SetKbPowerSaverWhite(IsKbPowerSave);
            }
            else if (ComData.KeyboardValue.ThreeZoneKb)
            {
                // The state sent is the inverse of the flag: IsKbPowerSave false sends 1 and true
                // sends 0.
                if (!IsKbPowerSave)
                {
                    SetKBPowerSaver(1);
                }
                else if (IsKbPowerSave)
                {
                    SetKBPowerSaver(0);
                }
            }
            else if (ComData.bNewKbPowerSaving == 0)
            {
                if (!IsKbPowerSave)
                {
                    DcKbLight.IsEnabled = false;
                    DcKbLight.Stop();
                }
                else if (IsKbPowerSave)
                {
                    // A running timer is stopped before Start, so it starts its interval again
                    // from the beginning.
                    if (DcKbLight.IsEnabled)
                    {
                        DcKbLight.Stop();
                    }
                    DcKbLight.Start();
                }
            }
            else if (ComData.bNewKbPowerSaving == 2 || ComData.bNewKbPowerSaving == 1)
            {
                if (!IsKbPowerSave)
                {
                    SetKBPowerSaver(1);
                }
                else if (IsKbPowerSave)
                {
                    SetKBPowerSaver(0);
                }
            }
        }

        private void SetKBPowerSaver(byte state)
        {
            try
            {
                // The device path in ComData is opened for each call, and the handle is closed
                // once the report has been sent.
                SafeFileHandle safeFileHandle = Win32Call.CreateFile(ComData.KBDevicePath, 3221225472u, 3u, IntPtr.Zero, 3u, 1073741824u, IntPtr.Zero);
                if (safeFileHandle != null)
                {
                    // Byte 1 holds the command value 10, byte 2 the state, and byte 8 a checksum;
                    // only the first 9 bytes are sent.
                    byte[] report = new byte[70];
                    report[1] = 10;
                    report[2] = state;
                    report[8] = 0;
                    for (int i = 1; i <= 7; i++)
                    {
                        // The byte sum wraps modulo 256, and the checksum is 255 minus that sum;
                        // for state 1 the sum is 11 and the checksum 244, and for state 0 it is 10
                        // and 245.
                        report[8] += report[i];
                    }
                    report[8] = (byte)(255 - report[8]);
                    Win32Hid.HidD_SetFeature(safeFileHandle, report, 9u);
                    safeFileHandle.Close();
                    safeFileHandle = null;
                }
            }
            catch
            {
            }
        }

        private void SetKbPowerSaverWhite(bool val)
        {
            try
            {
                // The current mode is read first, so the power switch is written only when it
                // differs: val false asks for mode 2, val true for mode 0. Any exception is
                // swallowed.
                int keyboardMode = FusionController.GetKeyboardMode();
                if (!val)
                {
                    if (keyboardMode != 2)
                    {
                        FusionController.SetPowerSwitchEnableDisable(2);
                    }
                }
                else if (val && keyboardMode != 0)
                {
                    FusionController.SetPowerSwitchEnableDisable(0);
                }
            }
            catch
            {
            }
        }

        private void OledFunction_Click(object sender, RoutedEventArgs e)
        {
            // One handler serves three buttons, and the button's name chooses the action.
            string name = ((Button)sender).Name;
            if (name == "btnOledCare")
            {
                GenralMainPage.Visibility = Visibility.Collapsed;
                GeneralOledCare.Visibility = Visibility.Visible;
            }
            else if (name == "btnOledCareReturn")
            {
                GenralMainPage.Visibility = Visibility.Visible;
                GeneralOledCare.Visibility = Visibility.Collapsed;
            }
            else if (name == "btnPixelRefresh")
            {
                // The pixel-refresh video opens as a modal window at the top-left of the first
                // screen's working area and blocks until closed.
                VideoPlay videoPlay = new VideoPlay();
                System.Drawing.Rectangle workingArea = System.Windows.Forms.Screen.AllScreens[0].WorkingArea;
                videoPlay.WindowState = WindowState.Normal;
                videoPlay.WindowStartupLocation = WindowStartupLocation.Manual;
                videoPlay.Left = workingArea.X;
                videoPlay.Top = workingArea.Y;
                videoPlay.ShowDialog();
            }
        }

        private void ToggleHideTaskBar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The Windows build number chooses the taskbar auto-hide method; builds above
                // 22000 use the newer one.
                RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", writable: true);
                int currentBuild = Convert.ToInt32(registryKey.GetValue("CurrentBuild"));
                registryKey.Close();
                if (currentBuild > 22000)
                {
                    OledCare.SetTaskBarAutoHideNew(IsTaskBarHide);
                }
                else
                {
                    OledCare.SetTaskBarAutoHide(IsTaskBarHide);
                }
            }
            catch
            {
            }
        }

        private void ToggleASC_Click(object sender, RoutedEventArgs e)
        {
            // Tag 0 means no dimming has been completed, so a fresh start has nothing to restore.
            AscAdjust.Tag = 0;
            if (ToggleASC.IsChecked == true)
            {
                // Eye care is turned off first, because both features drive the same brightness.
                if (ComData.SettingValue.EyeCare && IsEyeCare)
                {
                    DisableEyeCare();
                }
                AscAdjust.Start();
            }
            else if (ToggleASC.IsChecked == false)
            {
                AscAdjust.Stop();
            }
        }

        private void ToggleDarkMode_Click(object sender, RoutedEventArgs e)
        {
            OledCare.SetDarkMode(IsDarkMode);
        }

        private void ToggleTaskBarTransparency_Click(object sender, RoutedEventArgs e)
        {
            OledCare.SetTaskBarTransparency(IsTaskBarTransparency);
        }

        private void TogglePixelShift_Click(object sender, RoutedEventArgs e)
        {
            if (IsShift)
            {
                if (PixelShiftTimer == null)
                {
                    // The timer fires at once and then every 180000 ms (3 minutes), on a
                    // thread-pool thread.
                    PixelShiftTimer = new Timer(PixelShift_Timer, null, 0, 180000);
                }
            }
            else if (PixelShiftTimer != null)
            {
                // Turning it off disposes the timer, moves the view back to (0, 0) and resets the
                // counter to 1, so the next run starts at the first offset.
                PixelShiftTimer.Dispose();
                PixelShiftTimer = null;
                OledCare.SetListViewLocation(0, 0);
                uiShiftTimes = 1u;
            }
        }

        private void PixelShift_Timer(object state)
        {
            int idleMs = 0;
            LASTINPUTINFO plii = new LASTINPUTINFO
            {
                cbSize = Marshal.SizeOf(typeof(LASTINPUTINFO)),
                dwTime = 0
            };
            int tickCount = Environment.TickCount;
            if (GetLastInputInfo(out plii))
            {
                // Idle time is the tick count minus the tick of the last input.
                idleMs = tickCount - plii.dwTime;
            }
            int idleSeconds;
            // A non-positive difference is kept in milliseconds; it never exceeds 1800, so no
            // shift happens then.
            if (idleMs > 0)
            {
                idleSeconds = idleMs / 1000;
            }
            else
            {
                idleSeconds = idleMs;
            }
            // Shifting happens only after more than 1800 seconds (30 minutes) idle.
            if (idleSeconds > 1800)
            {
                // The counter is reduced modulo 4 and then increased, so offsets cycle (1,0),
                // (1,1), (0,1), (0,0); starting from 1 after a reset, four idle ticks visit them
                // in that order.
                uiShiftTimes %= 4u;
                if (uiShiftTimes == 1)
                {
                    Loggin.Save_to_Log("[NB]Pixelshift", "Shift 1 Idel Time = " + idleMs);
                    OledCare.SetListViewLocation(1, 0);
                }
                else if (uiShiftTimes == 2)
                {
                    Loggin.Save_to_Log("[NB]Pixelshift", "Shift 2 Idel Time = " + idleMs);
                    OledCare.SetListViewLocation(1, 1);
                }
                else if (uiShiftTimes == 3)
                {
                    Loggin.Save_to_Log("[NB]Pixelshift", "Shift 3 Idel Time = " + idleMs);
                    OledCare.SetListViewLocation(0, 1);
                }
                else
                {
                    Loggin.Save_to_Log("[NB]Pixelshift", "Shift 0 Idel Time = " + idleMs);
                    OledCare.SetListViewLocation(0, 0);
                }
                uiShiftTimes++;
            }
        }

        private void AscAdjustTick(object sender, EventArgs e)
        {
            LASTINPUTINFO plii = new LASTINPUTINFO
            {
                cbSize = Marshal.SizeOf(typeof(LASTINPUTINFO)),
                dwTime = 0
            };
            int tickCount = Environment.TickCount;
            if (GetLastInputInfo(out plii))
            {
                // Idle time is measured in whole seconds from the last input.
                int idleSeconds = (tickCount - plii.dwTime) / 1000;
                // Input within the last second counts as activity; if a dim has completed (Tag 1),
                // brightness goes back to the level saved before dimming.
                if (idleSeconds <= 1)
                {
                    if (Convert.ToInt32(AscAdjust.Tag) == 1)
                    {
                        // A second-stage ramp may still be running while Tag is already 1 from the
                        // first stage, so it is stopped and the listeners reattached before the
                        // restore.
                        if (AscAdjustBrightness.IsEnabled)
                        {
                            AscAdjustBrightness.Stop();
                            bri_slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(bri_slider_ValueChanged);
                            EventWatcherAsync.BrightnessMonitor(flag: true);
                        }
                        // The restore goes through the slider, so its reattached handler writes
                        // the brightness.
                        bri_slider.Value = ReturnAscValue;
                        ReturnAscValue = 0;
                        AscAdjust.Tag = 0;
                    }
                }
                else if (idleSeconds == 300)
                {
                    AscAdjustFunction(5);
                }
                else if (idleSeconds == 600)
                {
                    AscAdjustFunction(10);
                }
            }
        }

        private void AscAdjustFunction(int val)
        {
            // The current brightness is read back into the active slot before dimming starts.
            CPOWERAPI.GetBrightness(ref BrightnessNow);
            if (power == 0)
            {
                acBrightness = BrightnessNow;
            }
            else if (power == 1)
            {
                dcBrightness = BrightnessNow;
            }
            // At zero brightness there is nothing to dim, so Tag is reset and nothing starts.
            if (BrightnessNow != 0)
            {
                bri_slider.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(bri_slider_ValueChanged);
                EventWatcherAsync.BrightnessMonitor(flag: false);
                // Stage 5 saves the current level for the restore and aims at 70% of it; stage 10
                // aims at 50% of the already dimmed level; for example 80 gives 56 and then 28,
                // while 80 stays saved.
                if (val == 5)
                {
                    ReturnAscValue = Convert.ToInt32(BrightnessNow);
                    AscValue = Convert.ToInt32(BrightnessNow * 0.7);
                }
                else if (val == 10)
                {
                    AscValue = Convert.ToInt32(BrightnessNow * 0.5);
                }
                // If rounding leaves the target equal to the current level (brightness 1 gives
                // 0.7, which rounds to 1), the listeners are reattached and no ramp starts.
                if (BrightnessNow == AscValue)
                {
                    bri_slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(bri_slider_ValueChanged);
                    EventWatcherAsync.BrightnessMonitor(flag: true);
                    return;
                }
                // The ramp spreads over about 3000 ms, one step down per tick; for example from 80
                // to 56 gives 3000/24 = 125 ms.
                AscAdjustBrightness.Interval = TimeSpan.FromMilliseconds(3000 / Convert.ToInt32(BrightnessNow - AscValue));
                AscAdjustBrightness.Start();
            }
            else
            {
                AscAdjust.Tag = 0;
            }
        }

        private void AscAdjustBrightnessTick(object sender, EventArgs e)
        {
            // This ramp only lowers brightness, one step per tick, in the active slot.
            if (power == 0)
            {
                acBrightness = --BrightnessNow;
            }
            else if (power == 1)
            {
                dcBrightness = --BrightnessNow;
            }
            CPOWERAPI.SetBrightness(acBrightness, dcBrightness);
            bri_slider.Value = ((power == 0) ? acBrightness : dcBrightness);
            // Reaching the target sets Tag to 1, so the next user input restores the saved level;
            // the tick then waits 500 ms, reattaches the listeners and stops.
            if (BrightnessNow == AscValue)
            {
                AscAdjust.Tag = 1;
                Thread.Sleep(500);
                bri_slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(bri_slider_ValueChanged);
                EventWatcherAsync.BrightnessMonitor(flag: true);
                AscAdjustBrightness.Stop();
            }
        }

        private void tgSystemAnimate_Click(object sender, RoutedEventArgs e)
        {
            cWMI.SetSystemAnimate(IsAnimate);
        }

        private void sdNightLight_Changed(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Slider positions 0 to 4 map to night-light strengths 0, 25, 50, 75 and 100; any
            // other value changes nothing.
            double value = (sender as Slider).Value;
            if (!(value == 0.0))
            {
                if (!(value == 1.0))
                {
                    if (!(value == 2.0))
                    {
                        if (!(value == 3.0))
                        {
                            if (value == 4.0)
                            {
                                adjustNightLight(100.0, true);
                            }
                        }
                        else
                        {
                            adjustNightLight(75.0, true);
                        }
                    }
                    else
                    {
                        adjustNightLight(50.0, true);
                    }
                }
                else
                {
                    adjustNightLight(25.0, true);
                }
            }
            else
            {
                adjustNightLight(0.0, true);
            }
        }
    }
}
