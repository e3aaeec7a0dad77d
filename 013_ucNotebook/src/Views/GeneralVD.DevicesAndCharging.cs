/*
 * Keeps this settings page in step with the machine: Night Light state in the registry, a keyboard
 * found through HID, audio volume, charge limits stored through WMI, and which feature tiles are
 * shown. NightLight_UpdateData reads or resets the Night Light registry blobs, fills the toggle
 * and slider, and starts a WMI registry watcher. From then on, NightLight_StateChange updates the
 * toggle whenever that value changes. BasicIni and GeneralSettingFunctionVisibility read the
 * shared ComHeader.ComData flags to choose timers, workers, file paths and layout. Callbacks for
 * WMI, audio, Wi-Fi and Bluetooth run off the UI thread, so they update controls through the
 * Dispatcher. Where code sets a slider itself, it detaches the change handler first so the handler
 * does not run.
 */
using CoreAudioApi;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;
using ucNotebook.Helper;
using System.Management;
using System.Linq;
using System.IO;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Windows.Interop;
using System.ServiceProcess;
using WindowsInput;
using CoreFrame;
using System.Resources;
using ucNotebook.Global;
using System.Management.Automation;

namespace ucNotebook.Views
{
    /// <summary>
    /// GeneralVD.xaml (視窗效能設定) 的互動邏輯
    /// </summary>
    public partial class GeneralVD :
        UserControl,
        INotifyPropertyChanged,
        BrightnessLightType_Interface
    {
        #region Night Light slider
        /// <summary>
        /// Does nothing unless the NightLight setting is on. It reads the Data blobs for the state
        /// and settings values under both the Cloud and Current branches. If the Current blobs are
        /// too short to parse, it overwrites all four values with the class-level template arrays,
        /// shows off/0, starts the watcher and returns. Otherwise it works out the slider and
        /// toggle from the Current blobs and starts the watcher. If a key is missing, OpenSubKey
        /// returns null and the next call throws, so the catch below logs it.
        /// </summary>
        public void NightLight_UpdateData()
        {
            if (ComHeader.ComData.SettingValue.NightLight == true)
            {
                try
                {
                    // The key is opened writable because the reset branch writes back to it and to
                    // the other three keys.
                    RegistryKey reg1 = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\CloudStore\Store\DefaultAccount\Cloud\default$windows.data.bluelightreduction.bluelightreductionstate\windows.data.bluelightreduction.bluelightreductionstate", true);
                    object values0 = reg1.GetValue("Data");
                    List<byte> bycloudStore = new List<byte>();
                    // A missing Cloud Data value leaves the list empty instead of throwing.
                    if (values0 != null)
                    {
                        byte[] registyValue = (byte[])values0;
                        foreach (var item in registyValue)
                        {
                            bycloudStore.Add(item);
                        }
                    }
                    RegistryKey reg2 = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\CloudStore\Store\DefaultAccount\Cloud\default$windows.data.bluelightreduction.settings\windows.data.bluelightreduction.settings", true);
                    object cloudsetting = reg2.GetValue("Data");
                    List<byte> bycloudSetting = new List<byte>();
                    if (cloudsetting != null)
                    {
                        byte[] registyValue = (byte[])cloudsetting;
                        foreach (var item in registyValue)
                        {
                            bycloudSetting.Add(item);
                        }
                    }
                    RegistryKey reg = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\CloudStore\Store\DefaultAccount\Current\default$windows.data.bluelightreduction.bluelightreductionstate\windows.data.bluelightreduction.bluelightreductionstate", true);
                    // The Current values are cast without a null check. A missing value makes the
                    // foreach throw, which ends in the log below.
                    byte[] rv0 = (byte[])reg.GetValue("Data");
                    List<byte> bystate = new List<byte>();
                    foreach (var item in rv0)
                    {
                        bystate.Add(item);
                    }
                    RegistryKey reg3 = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\CloudStore\Store\DefaultAccount\Current\default$windows.data.bluelightreduction.settings\windows.data.bluelightreduction.settings", true);
                    byte[] rv1 = (byte[])reg3.GetValue("Data");

                    List<byte> bysettings = new List<byte>();
                    foreach (var item in rv1)
                    {
                        bysettings.Add(item);
                    }
                    // The state must have at least 25 bytes because bystate[23] and bystate[24]
                    // are read further down. An empty settings blob cannot be parsed at all.
                    if (bystate.Count < 25 || bysettings.Count == 0)
                    {
                        // The first five bytes from dateToByte are copied into the templates in
                        // place: offset 7 of byCloud, and offset 10 of byState and bySettings.
                        // Later calls therefore start from arrays that are already stamped.
                        byte[] date5 = dateToByte();
                        Array.Copy(date5, 0, byCloud, 7, 5);
                        Array.Copy(date5, 0, byState, 10, 5);
                        Array.Copy(date5, 0, bySettings, 10, 5);
                        //writing to registry   
                        reg.SetValue("Data", byState);
                        reg3.SetValue("Data", bySettings);
                        //writing to registry 
                        reg1.SetValue("Data", byCloud);
                        // Both Cloud values get the same byCloud buffer.
                        reg2.SetValue("Data", byCloud);

                        reg1.Close();
                        reg2.Close();
                        reg.Close();
                        reg3.Close();

                        tgbtnNightLight.Click -= NightLight_Click;
                        tgbtnNightLight.IsChecked = false;
                        tgbtnNightLight.Click += NightLight_Click;

                        // ValueChanged fires when Value is set in code, so the handler is detached
                        // while the slider is forced to 0.
                        sdNightLight.ValueChanged -= sdNightLight_Changed;
                        sdNightLight.Value = 0;
                        sdNightLight.ValueChanged += sdNightLight_Changed;

                        // WMI RegistryValueChangeEvent only covers HKEY_USERS, so the HKCU path is
                        // built as the current user's SID plus the subkey. Backslashes are doubled
                        // for the WQL string literal: "Software\Microsoft" becomes
                        // "Software\\Microsoft" in the query text.
                        string registryPath = @"Software\Microsoft\Windows\CurrentVersion\CloudStore\Store\DefaultAccount\Current\default$windows.data.bluelightreduction.bluelightreductionstate\windows.data.bluelightreduction.bluelightreductionstate";
                        // 获取当前用户的 SID
                        WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
                        // 监听注册表的特定项
                        var query = new WqlEventQuery(
                            $"SELECT * FROM RegistryValueChangeEvent WHERE Hive='HKEY_USERS' " +
                            $"AND KeyPath='{currentUser.User.Value}\\\\{registryPath.Replace("\\", "\\\\")}' " +
                            $"AND ValueName='{"Data"}'");

                        // The event arrives on a WMI thread, so NightLight_StateChange marshals
                        // its UI work through the Dispatcher.
                        nightlight_watcher = new ManagementEventWatcher(query);
                        nightlight_watcher.EventArrived += new EventArrivedEventHandler(NightLight_StateChange);

                        // NOTE:ucNotebook.exe有幾率無法觸發NightLight注冊表監控修改，因為Windows在菜單中修改夜間模式被卡在某個狀態未復位，因此強行重設一遍夜間模式即可。
                        // 开始监听
                        nightlight_watcher.Start();

                        // Returning skips the parsing below, because the templates were just
                        // written and the controls already show off.
                        return;
                    }
                    else
                    {
                        // The keys can be closed here because every byte needed below has already
                        // been copied into the lists.
                        reg.Close();
                        reg3.Close();
                        reg1.Close();
                        reg2.Close();
                    }

                    bool getnightLight = false;
                    byte[] nightLightColor = new byte[2];
                    // Looks at the first 64 positions for the byte run 0, 207, 40 and keeps the
                    // two bytes that follow the first match.
                    for (int i = 0; i < 64; i++)
                    {
                        string res = string.Format("{0:x2}", i).ToUpper();

                        if (i < bysettings.Count && !getnightLight && i <= bysettings.Count - 2 &&
                            bysettings[i] == 0 && bysettings[i + 1] == 207 && bysettings[i + 2] == 40)
                        {
                            getnightLight = true;
                            nightLightColor[0] = bysettings[i + 3];
                            nightLightColor[1] = bysettings[i + 4];
                        }
                    }

                    //以下解析夜間模式色溫的來源
                    int nSz = bysettings.Count - 20;
                    // Uses the two bytes found 20 and 19 positions before the end of the settings
                    // blob. A blob shorter than 20 bytes throws here and is logged.
                    byte[] b = new byte[2] { bysettings[nSz], bysettings[nSz + 1] };

                    // For a first byte of 0x80 or more, this drops the top bit and the lowest bit,
                    // giving 0 to 63. The second byte is then shifted in above those six bits.
                    // Example: 0x90 and 0x3A give ax0 = (144 - 128) / 2 = 8, then ax = 58 << 6 | 8
                    // = 3720.
                    byte ax0 = (byte)((b[0] - 0x80) / 2);
                    long ax = ((long)(b[1]) << 6) | ax0;

                    sdNightLight.ValueChanged -= sdNightLight_Changed;
                    // This is integer division, so the result is truncated. With ax = 3720: (6500
                    // - 3720) / 53 = 2780 / 53 = 52.
                    sdNightLight.Value = (6500 - ax) / 53;
                    sdNightLight.ValueChanged += sdNightLight_Changed;

                    // The toggle is shown checked only when state bytes 23 and 24 are exactly 0x10
                    // and 0x00. Any other pair shows it unchecked.
                    if (bystate[23] == 0x10 && bystate[24] == 0x00)
                    {
                        tgbtnNightLight.Click -= NightLight_Click;
                        tgbtnNightLight.IsChecked = true;
                        tgbtnNightLight.Click += NightLight_Click;
                    }
                    else
                    {
                        tgbtnNightLight.Click -= NightLight_Click;
                        tgbtnNightLight.IsChecked = false;
                        tgbtnNightLight.Click += NightLight_Click;
                    }
                    // Builds the same watcher query as the reset branch, so both paths end with
                    // one running watcher on the same value.
                    string registryPath1 = @"Software\Microsoft\Windows\CurrentVersion\CloudStore\Store\DefaultAccount\Current\default$windows.data.bluelightreduction.bluelightreductionstate\windows.data.bluelightreduction.bluelightreductionstate";
                    // 获取当前用户的 SID
                    WindowsIdentity currentUser_1 = WindowsIdentity.GetCurrent();
                    // 监听注册表的特定项
                    var query1 = new WqlEventQuery(
                        $"SELECT * FROM RegistryValueChangeEvent WHERE Hive='HKEY_USERS' " +
                        $"AND KeyPath='{currentUser_1.User.Value}\\\\{registryPath1.Replace("\\", "\\\\")}' " +
                        $"AND ValueName='{"Data"}'");

                    nightlight_watcher = new ManagementEventWatcher(query1);
                    nightlight_watcher.EventArrived += NightLight_StateChange;
                    // 开始监听
                    nightlight_watcher.Start();
                }
                catch (Exception e)
                {
                    // Every failure, such as a missing key, a short blob or a WMI error, is only
                    // logged. The controls keep whatever they showed before.
                    Loggin.Save_to_Log("[NB]NightLight MSG", e.Message);
                }
            }
        }
        #endregion

        #region Night Light Event Handler
        /// <summary>
        /// Runs on the WMI watcher thread. It builds the full registry path from the event's Hive
        /// and KeyPath, reads the value again, and uses the same test on bytes 23 and 24 as
        /// NightLight_UpdateData. Dispatcher.Invoke blocks this thread until the toggle has been
        /// updated.
        /// </summary>
        public void NightLight_StateChange(object sender, EventArrivedEventArgs args)
        {
            // NightLight變化事件處理
            ManagementBaseObject nightLightStateEvent = args.NewEvent;
            string Hive = nightLightStateEvent.GetPropertyValue("Hive") as string;
            string KeyPath = nightLightStateEvent.GetPropertyValue("KeyPath") as string;
            string ValueName = nightLightStateEvent.GetPropertyValue("ValueName") as string;
            // Registry.GetValue takes a full path that starts with the root name, here
            // "HKEY_USERS\<SID>\Software\...". It returns null if the key no longer exists.
            object ressult = Registry.GetValue($"{Hive}\\{KeyPath}", ValueName, 1);

            if (ressult != null)
            {
                byte[] nightLightState = (byte[])ressult;
                if (nightLightState[23] == 0x10 && nightLightState[24] == 0x00)
                {
                    Dispatcher.Invoke(() =>
                    {
                        tgbtnNightLight.IsChecked = true;
                    });
                }
                else
                {
                    Dispatcher.Invoke(() =>
                    {
                        tgbtnNightLight.IsChecked = false;
                    });
                }
            }
        }
        #endregion

        #region Basic ini

        /// <summary>
        /// 根據Json黨配置文件開啟顯示與否
        /// </summary>
        private void GeneralSettingFunctionVisibility()
        {
            // Goes through every public property of SettingValue and looks for a XAML element
            // named after it plus "Func". The property's boolean value shows or collapses that
            // element. Properties without a matching element are skipped.
            int wrap_change = 0;
            var properties = ComHeader.ComData.SettingValue.GetType().GetProperties();

            foreach (var item in properties)
            {
                string txt_func = item.Name + "Func";
                bool vValue = Convert.ToBoolean(item.GetValue(ComHeader.ComData.SettingValue, null));
                Grid Func_TG = (Grid)this.FindName(txt_func);

                if (Func_TG != null)
                {
                    Func_TG.Visibility = vValue == true ? Visibility.Visible : Visibility.Collapsed;
                    // wrap_change is checked before it is counted, so every tile, shown or hidden,
                    // gets height 185 until three visible ones have been passed. Example: visible,
                    // hidden, visible, visible all get 185; the fifth tile sees a count of 3 and
                    // keeps its height.
                    if (wrap_change <= 2)
                    {
                        Func_TG.Height = 185;
                    }
                    if (vValue == true)
                    {
                        wrap_change++;
                    }

                }
            }
            // With 12 or fewer visible tiles, the wrap panel is fixed at 1146 wide.
            if (wrap_change <= 12)
            {
                FunctionWrapPanel.Width = 1146;
            }
        }

        /// <summary>
        /// Sets up per-model behavior from the ComData capability flags. It configures timers and
        /// workers but does not start them. It runs the helper executable, builds the profile XML
        /// paths, loads the boost key tables, applies the stored panel color profile, and removes
        /// controls or moves layout for features the model lacks.
        /// </summary>
        private void BasicIni()
        {
            if (ComHeader.ComData.bAiBoost)
            {
                //設定計時器Interval與Re
                checkin.Tick += checkin_Tick;
                // checkin is created outside this method; here it only gets its Tick handler and a
                // 3-second interval.
                checkin.Interval = new TimeSpan(0, 0, 3);

            }

            if (ComHeader.ComData.SettingValue.OledCare)
            {
                AscAdjust = new DispatcherTimer();
                AscAdjust.Interval = new TimeSpan(0, 0, 1);
                AscAdjust.Tick += AscAdjustTick;

                AscAdjustBrightness = new DispatcherTimer();
                // AscAdjustBrightness gets no Interval in this method.
                AscAdjustBrightness.Tick += AscAdjustBrightnessTick;

            }

            // The one-minute keyboard light timer is set up only with dynamic refresh rate, a
            // keyboard that is neither three-zone nor white-only, and bNewKbPowerSaving equal to
            // 0.
            if (ComHeader.ComData.bDynamicRefreshRate
                && !ComHeader.ComData.KeyboardValue.ThreeZoneKb
                && !ComHeader.ComData.KeyboardValue.OnlyWhite && ComHeader.ComData.bNewKbPowerSaving == 0)
            {
                DcKbLight = new DispatcherTimer();
                DcKbLight.Tick += DcKbLight_Tick;
                DcKbLight.Interval = new TimeSpan(0, 1, 0);
            }

            // S4Time is worked out only once. After the value is written, later runs find the key
            // and skip SetS0ixS4Time.
            if (ComHeader.ComData.bS0ixS4Time && !RegiRdWt.KeyExist(ComHeader.ComData.regPath, "S4Time"))
            {
                UInt32 S4Time;
                CPOWERAPI.SetS0ixS4Time(out S4Time);
                RegiRdWt.wKey(ComHeader.ComData.regPath, "S4Time", S4Time, RegistryValueKind.DWord);
            }

            if (ComHeader.ComData.bAiBoost)
            {
                HotkeyWorker = new BackgroundWorker
                {
                    WorkerReportsProgress = true,//设置是否报告进度更新
                    WorkerSupportsCancellation = true//设置是否支持异步取消
                };
                HotkeyWorker.DoWork += HotkeyWorker_DoWork;
                HotkeyWorker.RunWorkerCompleted += HotkeyWorker_RunWorkerCompleted;
            }

            // The base folder is the executable's folder. If ucNotebook.dll sits under
            // Lib\GBT_Notebook, that subfolder becomes the base for the helper and for the XML
            // paths below.
            string FilePath = System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            try
            {
                if (System.IO.File.Exists(FilePath + "\\Lib\\GBT_Notebook\\ucNotebook.dll"))
                {
                    FilePath += "\\Lib\\GBT_Notebook";
                }

                // The helper runs only when a boost folder exists under the base.
                if (System.IO.Directory.Exists(FilePath + "\\boost"))
                {
                    string command = null;
                    // A folder for this BIOS model selects -fileremove; otherwise -reassign is
                    // used. WaitForExit blocks this thread until MinoLin exits, and any failure
                    // is ignored.
                    if (System.IO.Directory.Exists(FilePath + "\\" + ComHeader.ComData.sBiosModelName))
                        command = "-fileremove";
                    else
                        command = "-reassign";
                    System.Diagnostics.Process cmd = System.Diagnostics.Process.Start(FilePath + "\\MinoLin.exe", command);
                    cmd.WaitForExit();
                }
            }
            catch { }

            // Each profile XML sits in a folder named after the BIOS model. For base C:\App and
            // model M this gives C:\App\M\creator.xml.
            c_xml = FilePath + "\\" + ComHeader.ComData.sBiosModelName + "\\creator.xml";
            g_xml = FilePath + "\\" + ComHeader.ComData.sBiosModelName + "\\game.xml";
            p_xml = FilePath + "\\" + ComHeader.ComData.sBiosModelName + "\\performance.xml";
            m_xml = FilePath + "\\" + ComHeader.ComData.sBiosModelName + "\\meeting.xml";

            NamePool = DrDB.PoolIni();
            MediaMo = DrDB.M_extend();


            if (ComHeader.ComData.bAiBoost)
            {
                boost = BoostRecord.BoostKey();
                // A power value of 0 selects the AiMode table; any other value selects AiModeDc.
                Mode = power == 0 ? BoostRecord.AiMode() : BoostRecord.AiModeDc();
                Dkey = BoostRecord.DefaultKeyAry(0);
                Dckey = BoostRecord.DcKeyAry(0);
                Ckey = BoostRecord.CreatorKeyAry(0);
                Tkey = BoostRecord.TurboKeyAry(0);
                Gkey = BoostRecord.GamingKeyAry(0);
                Bkey = BoostRecord.BatteryKeyAry(0);
                Mkey = BoostRecord.MeetingKeyAry(0);
                Skey = BoostRecord.SavingKeyAry(0);
            }

            // Panel color handling applies only when the AiNexus capability is absent. The Xrite
            // branch hides the color controls and moves the GPU controls to fixed margins.
            if (!ComHeader.ComData.NbCapabilities.AiNexus)
            {

                if (!ComHeader.ComData.SettingValue.Xrite)
                {
                    if (!ComHeader.ComData.bPantone)
                    {
                        // Without Pantone, color10 is removed. Every later index therefore shifts
                        // down, which is why the checks below compare with 6 or 5.
                        color_box.Items.Remove(color10);
                    }
                    CReg reg = new CReg();
                    object val = reg.BlueRead(ComHeader.ComData.regPath, "COLORPROFILE");

                    if (val == null) // 表示REG檔中無對應鍵值
                    {
                        // When the registry value is missing, it is written as 0 and panelidx
                        // starts at 0.
                        reg.BlueWrite(ComHeader.ComData.regPath, "COLORPROFILE", 0);
                        panelidx = 0;
                    }
                    else
                    {
                        panelidx = Convert.ToInt32(val);
                    }
                    // Convert.ToInt32 of null is 0, so a missing value applies profile 0. Index 6
                    // with Pantone, or 5 without, sets ColorOff instead of calling ColorProfile.
                    // Example: a non-Pantone model with value 6 still calls ColorProfile(6).
                    if ((ComHeader.ComData.bPantone && Convert.ToInt32(val) != 6) || (!ComHeader.ComData.bPantone && Convert.ToInt32(val) != 5))
                    {
                        ColorProfile(Convert.ToInt32(val));
                    }
                    else
                    {
                        ColorOff = true;
                    }
                }
                else if (ComHeader.ComData.SettingValue.Xrite)
                {
                    txtPanelColor.Visibility = Visibility.Collapsed;
                    color_box.Visibility = Visibility.Collapsed;
                    txtAiGpu.Margin = new Thickness(622.52, 751.08, 0, 0);
                    gpu_box.Margin = new Thickness(622.52, 788.61, 0, 0);
                    gg_box.Margin = new Thickness(622.52, 788.61, 0, 0);
                }
            }
            if (ComHeader.ComData.bAiBoost)
            {
                if (ComHeader.ComData.KeyboardValue.OnlyWhite)
                {
                    // White-only keyboards lose the kb00 and kb02 choices from the effect list.
                    kbeffect_box.Items.Remove(kb00);
                    kbeffect_box.Items.Remove(kb02);
                }
            }
            else if (!ComHeader.ComData.bAiBoost)
            {
                // Without AiBoost the AI panel is collapsed and the general grid moves to the
                // top-left corner.
                GeneralForAi.Visibility = Visibility.Collapsed;
                GeneralGrid.Margin = new Thickness(0, 0, 0, 0);
            }

            // The charge toggle takes this control's own visibility.
            tgbtnCharge.Visibility = this.Visibility;
        }

        #endregion


        //将我们希望程序接收的HID descriptor进行注册，这个过程是固定的。


        //使用如下代码获取HID guid：
        //然后通过GUID获取设备接口的详细信息
        /// <summary>
        /// 獲取鍵盤使用配置
        /// </summary>
        public int initKeyboard(IntPtr iptrHandle)
        {
            // Lists the HID interfaces that are present and opens each one. Their VID/PID is
            // checked against the ComData lists. For the first match, raw input for usage page
            // 0xFF02, usage 1, is registered to iptrHandle. INPUTSINK delivers input even when the
            // window is not in front, and DEVNOTIFY adds arrival and removal messages. The device
            // path and vendor are then stored and KbPowerSaver runs. The method returns 0 whenever
            // it does not throw.
            UInt16 usage_page = 0xFF02;
            UInt16 usage = 0x01;
            // HidD_GetHidGuid overwrites this starting value with the system's HID interface class
            // GUID.
            Guid HidGuid = new Guid("4D1E55B2-F16F-11CF-88CB-001111000030");
            Win32Hid.HidD_GetHidGuid(ref HidGuid);

            IntPtr h_InfoGeneral = SetupDI.SetupDiGetClassDevs(ref HidGuid, IntPtr.Zero, IntPtr.Zero, SetupDI.DiGetClassFlags.Present | SetupDI.DiGetClassFlags.DeviceInterface);
            uint index = 0;
            while (true)
            {
                SetupDI.SP_DEVICE_INTERFACE_DATA iface = new SetupDI.SP_DEVICE_INTERFACE_DATA();
                iface.cbSize = (UInt32)Marshal.SizeOf(iface);

                bool result = SetupDI.SetupDiEnumDeviceInterfaces(
                  h_InfoGeneral, IntPtr.Zero, ref HidGuid, index, ref iface
                );

                // The index is advanced before the check. The loop ends when
                // SetupDiEnumDeviceInterfaces reports that there are no more interfaces.
                ++index;

                if (!result)
                    break;

                SetupDI.SP_DEVINFO_DATA devdata = new SetupDI.SP_DEVINFO_DATA();
                devdata.cbSize = (UInt32)Marshal.SizeOf(devdata);

                SetupDI.SP_DEVICE_INTERFACE_DETAIL_DATA interfaceDetail = new SetupDI.SP_DEVICE_INTERFACE_DETAIL_DATA();


                // SetupAPI expects cbSize to be the size of the fixed part of the detail struct: 8
                // in a 64-bit process, or 4 plus the char size in a 32-bit one.
                interfaceDetail.cbSize = (UInt32)(IntPtr.Size == 8 ? 8 : 4 + Marshal.SystemDefaultCharSize);



                UInt32 required_size;

                if (SetupDI.SetupDiGetDeviceInterfaceDetail(
                  h_InfoGeneral, ref iface, ref interfaceDetail, 256, out required_size, ref devdata
                ))
                {
                    // The Win32 flags are GENERIC_READ | GENERIC_WRITE and FILE_FLAG_OVERLAPPED.
                    // FileMode.Open equals OPEN_EXISTING, so the device is never created, only
                    // opened.
                    Microsoft.Win32.SafeHandles.SafeFileHandle handle = Win32Call.CreateFile(interfaceDetail.DevicePath, 0xC0000000, (uint)(FileShare.Read | FileShare.Write), IntPtr.Zero, (uint)FileMode.Open, 0x40000000, IntPtr.Zero);

                    if (!handle.IsInvalid)
                    {
                        Win32Hid.HIDD_ATTRIBUTES attribs = new Win32Hid.HIDD_ATTRIBUTES();
                        Win32Hid.HidD_GetAttributes(handle, ref attribs);

                        // Matching is tried in order: KB_Vid[0] with KB_Pid, then KB_Vid[1] with
                        // KB_Pid1, then KB_Vid[2], also with KB_Pid1. Only when all three fail is
                        // the device treated as unknown.
                        bool isKnownKb = true;
                        UInt16 vid = ComHeader.ComData.KB_Vid.ElementAt(0);
                        if (vid.CompareTo(attribs.VendorID) != 0 || !ComHeader.ComData.KB_Pid.Contains(attribs.ProductID))
                        {
                            vid = ComHeader.ComData.KB_Vid.ElementAt(1);
                            if (vid.CompareTo(attribs.VendorID) != 0 || !ComHeader.ComData.KB_Pid1.Contains(attribs.ProductID))
                            {   //乐鑫 three zone kb
                                vid = ComHeader.ComData.KB_Vid.ElementAt(2); //ILITEK Semiconductor Corp.
                                if (vid.CompareTo(attribs.VendorID) != 0 || !ComHeader.ComData.KB_Pid1.Contains(attribs.ProductID))
                                {
                                    isKnownKb = false;
                                }
                            }

                        }

                        if (isKnownKb)
                        {
                            IntPtr preparsedata = IntPtr.Zero;

                            if (Win32Hid.HidD_GetPreparsedData(handle, ref preparsedata))
                            {
                                Win32Hid.HIDP_CAPS caps = new Win32Hid.HIDP_CAPS();
                                Win32Hid.HidP_GetCaps(preparsedata, ref caps);

                                // A known keyboard is registered only if its feature report is 9
                                // bytes long. Otherwise the scan goes on to the next interface.
                                if (caps.FeatureReportByteLength == 9)
                                {
                                    Win32Hid.RawInputDevice[] rawInputDevice = new Win32Hid.RawInputDevice[1];
                                    rawInputDevice[0].UsagePage = usage_page;
                                    rawInputDevice[0].Usage = usage;
                                    rawInputDevice[0].Flags = Win32Hid.RawInputDeviceFlags.INPUTSINK | Win32Hid.RawInputDeviceFlags.DEVNOTIFY;
                                    rawInputDevice[0].Target = iptrHandle;

                                    if (!Win32Call.RegisterRawInputDevices(rawInputDevice, (UInt32)rawInputDevice.Length, (UInt32)Marshal.SizeOf(rawInputDevice[0])))
                                    {
                                        // A failed registration throws out of the method, so
                                        // KbPowerSaver is not reached.
                                        throw new ApplicationException("Failed to register raw input device(s).");
                                    }
                                    ComHeader.ComData.KBDevicePath = interfaceDetail.DevicePath;
                                    ComHeader.ComData.Keyboard_Vender = ComHeader.ENUM_KEYBOARD_VENDER.ELE;
                                    handle.Close();
                                    handle.Dispose();
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A device with no match gets a second check: KB_Vid[1] with a
                            // KB_iOnePid product ID is registered as IONE, with no feature-length
                            // check.
                            vid = ComHeader.ComData.KB_Vid.ElementAt(1);
                            if (vid.CompareTo(attribs.VendorID) == 0 && ComHeader.ComData.KB_iOnePid.Contains(attribs.ProductID))
                            {
                                Win32Hid.RawInputDevice[] rawInputDevice = new Win32Hid.RawInputDevice[1];
                                rawInputDevice[0].UsagePage = usage_page;
                                rawInputDevice[0].Usage = usage;
                                rawInputDevice[0].Flags = Win32Hid.RawInputDeviceFlags.INPUTSINK | Win32Hid.RawInputDeviceFlags.DEVNOTIFY;
                                rawInputDevice[0].Target = iptrHandle;

                                if (!Win32Call.RegisterRawInputDevices(rawInputDevice, (UInt32)rawInputDevice.Length, (UInt32)Marshal.SizeOf(rawInputDevice[0])))
                                {
                                    throw new ApplicationException("Failed to register raw input device(s).");
                                }
                                ComHeader.ComData.KBDevicePath = interfaceDetail.DevicePath;
                                ComHeader.ComData.Keyboard_Vender = ComHeader.ENUM_KEYBOARD_VENDER.IONE;
                                handle.Close();
                                handle.Dispose();
                                break;
                            }
                        }

                        // A device that is not used is closed before the next interface is tried.
                        handle.Close();
                        handle.Dispose();
                    }
                }
            }

            // The device info list is freed after the loop, match or not. KbPowerSaver then runs
            // in both cases.
            SetupDI.SetupDiDestroyDeviceInfoList(h_InfoGeneral);
            h_InfoGeneral = IntPtr.Zero;
            KbPowerSaver();
            return 0;
        }

        #region Wi-Fi&&BT Event Handler

        public void WiFiEvent_Handler(bool bstatus)
        {
            // These handlers can be called from any thread. Invoke sets the toggle on the UI
            // thread and waits until it is done.
            this.Dispatcher.Invoke(() =>
            {
                wififd_trigger.IsChecked = bstatus;
            });
        }
        public void BTEvent_Handler(bool bstatus)
        {
            this.Dispatcher.Invoke(() =>
            {
                tgbtnBT.IsChecked = bstatus;
            });
        }
        #endregion


        #region Enumerator && AudioEndpointVolume_OnVolumeNotification
        /// <summary>
        /// When the default audio device changes, this detaches the volume handler from the old
        /// endpoint. It then rebinds to the current default console render endpoint, so volume
        /// notifications follow the new device.
        /// </summary>
        private void Enumerator_OnMMDeviceNotification()
        {
            this.Dispatcher.Invoke(() =>
            {
                if (audioEpVol != null)
                {
                    audioEpVol.OnVolumeNotification -= new AudioEndpointVolumeNotificationDelegate(AudioEndpointVolume_OnVolumeNotification);
                    audioEpVol = null;
                }
                audioep = null;
                audioep = enumerator.GetDefaultAudioEndpoint(EDataFlow.eRender, ERole.eConsole);
                audioEpVol = audioep.AudioEndpointVolume;
                audioEpVol.OnVolumeNotification += new AudioEndpointVolumeNotificationDelegate(AudioEndpointVolume_OnVolumeNotification);
                float vol = audioEpVol.MasterVolumeLevelScalar * 100;
                bool mute = audioEpVol.Mute;
                int upvol = (int)Math.Round(vol);

            });
        }

        //根據此函數 顯示系統聲音
        void AudioEndpointVolume_OnVolumeNotification(AudioVolumeNotificationData data)
        {
            // Called off the UI thread. The 0 to 1 master volume is rounded to a percentage; for
            // example, 0.374 gives 37.
            tgbtnMute.Dispatcher.Invoke(() =>
            {
                audioClass au = new audioClass();
                try
                {
                    Console.WriteLine(string.Format("MasterVolume = {0}", data.MasterVolume.ToString()));
                    //取出當前聲音 

                    int vol = (int)Math.Round(data.MasterVolume * 100);

                    au.vol = vol;
                    au.mute = data.Muted;
                    // The toggle is checked when the sound is not muted.
                    tgbtnMute.IsChecked = !au.mute;
                    // The slider handler is detached so that a volume change coming from the
                    // system does not run sdVol_Changed.
                    sdVol.ValueChanged -= sdVol_Changed;
                    sdVol.Value = au.vol;
                    sdVol.ValueChanged += sdVol_Changed;

                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            });
        }

        #endregion
        #region GMSL Camera
        public static void LaunchNvControlPanel()
        {
            ProcessStartInfo processInfo;

            processInfo = new ProcessStartInfo();

            // %ProgramW6432% expands to the 64-bit Program Files folder, even in a 32-bit process.
            string x = Environment.ExpandEnvironmentVariables("%ProgramW6432%");
            processInfo.UseShellExecute = true;
            processInfo.WorkingDirectory = $@"{x}\NVIDIA Corporation\Control Panel Client";
            processInfo.FileName = $@"{processInfo.WorkingDirectory}\nvcplui.exe";

            if (File.Exists(processInfo.FileName))
            {
                processInfo.Verb = "Open";
                processInfo.Arguments = string.Empty;
                processInfo.WindowStyle = ProcessWindowStyle.Maximized;
                Process.Start(processInfo);
            }
            else
            {
                // When the desktop executable is missing, the packaged app is queried through
                // PowerShell and then launched.
                using (PowerShell ps = PowerShell.Create())
                {
                    ps.AddScript(@"get-appxpackage NVIDIACorp.NVIDIAControlPanel* | select PackageFamilyName");

                    foreach (PSObject result in ps.Invoke())
                    {
                        if (result != null)
                        {
                            // A selected PowerShell object prints as "@{PackageFamilyName=...}".
                            // Taking the text after '=' and trimming '}' leaves the family name.
                            int i = result.ToString().IndexOf('=');
                            string packagename = result.ToString().Substring(i + 1).TrimEnd('}');
                        }
                    }
                }
                using (PowerShell ps = PowerShell.Create())
                {
                    // Launches the packaged app through explorer's shell:AppsFolder using a fixed
                    // app user model ID. Any output goes to the console.
                    ps.AddScript($@"explorer shell:AppsFolder\NVIDIACorp.NVIDIAControlPanel_56jybvy8sckqj!NVIDIACorp.NVIDIAControlPanel");
                    foreach (PSObject psObject in ps.Invoke())
                    {
                        Console.WriteLine(psObject);
                    }
                }
            }
        }
        #endregion
        #region Switch Dispay
        // 调用 Winows 建 Win+P
        public static void SwitchDisplay()
        {
            // Sends a synthetic Win+P key press, which opens the system display projection menu.
            InputSimulator ip = new InputSimulator();
            ip.Keyboard.KeyDown(WindowsInput.Native.VirtualKeyCode.LWIN);
            ip.Keyboard.KeyDown(WindowsInput.Native.VirtualKeyCode.VK_P);
            ip.Keyboard.KeyUp(WindowsInput.Native.VirtualKeyCode.LWIN);
            ip.Keyboard.KeyUp(WindowsInput.Native.VirtualKeyCode.VK_P);
        }
        #endregion
        #region DragonBoard
        private bool ExecuteDragon()
        {
            // Stays false unless the fixed-path executable exists and Process.Start does not
            // throw.
            bool bStatus = false;

            try
            {
                if (File.Exists(@"C:\Program Files (x86)\Realtek\Dragon\Dragon.exe"))
                {
                    Process.Start(@"C:\Program Files (x86)\Realtek\Dragon\Dragon.exe");
                    bStatus = true;
                }
            }
            catch { ;  }
            return bStatus;
        }
        #endregion

        #region ChargeMode
        /// <summary>
        /// Selecting index 1 turns charge limiting on: policy 0x04, the stop value from the slider,
        /// and both values saved under HKCU\Software\GCC. Any other index sets policy 0 and hides
        /// the slider, leaving the saved Charge Stop as it was. Convert.ToInt32 rounds the slider
        /// value, so 79.6 becomes 80.
        /// </summary>
        private void ChargeMode_Change(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ch = sender as ComboBox;
            var reg = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
            // CreateSubKey opens the key for writing, or creates it if it is missing.
            var key = reg.CreateSubKey(@"Software\GCC");
            if (ch.SelectedIndex == 1)
            {
                var WMI = new CWMI();
                WMI.SetChargePolicy(0x04);
                int chargeStopValue = Convert.ToInt32(sdChargeStop.Value);
                WMI.SetChargeStop(chargeStopValue);
                // The slider takes this control's visibility instead of being forced to Visible.
                sdChargeStop.Visibility = this.Visibility;
                key.SetValue("Charge Mode", 4, RegistryValueKind.DWord);
                key.SetValue("Charge Stop", chargeStopValue, RegistryValueKind.DWord);
            }
            else
            {
                sdChargeStop.Visibility = Visibility.Collapsed;
                var WMI = new CWMI();
                WMI.SetChargePolicy(0x00);
                key.SetValue("Charge Mode", 0, RegistryValueKind.DWord);
            }
            key.Close();
            reg.Close();
        }

        /// <summary>
        /// Every ValueChanged sends the rounded value to the firmware call and writes it to the
        /// registry, so dragging the slider writes many times.
        /// </summary>
        private void sdChargeStop_Change(object sender, RoutedPropertyChangedEventArgs<double> e)
        {          
            var reg = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
            var key = reg.CreateSubKey(@"Software\GCC");
            var WMI = new CWMI();
            int chargeStopValue = Convert.ToInt32(sdChargeStop.Value);
            WMI.SetChargeStop(chargeStopValue);
            key.SetValue("Charge Stop", chargeStopValue, RegistryValueKind.DWord);
            key.Close();
            reg.Close();
        }
        /// <summary>
        /// Checking the toggle uses a fixed stop of 80 instead of the slider value. Unchecking sets
        /// policy 0 and leaves the saved Charge Stop unchanged.
        /// </summary>
        private void tgbtnCharge_Click(object sender, RoutedEventArgs e)
        {            
            var reg = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
            var key = reg.CreateSubKey(@"Software\GCC");
            if (tgbtnCharge.IsChecked == true)
            {
                var WMI = new CWMI();
                WMI.SetChargePolicy(0x04);
                int chargeStopValue = 80;
                WMI.SetChargeStop(chargeStopValue);
                key.SetValue("Charge Mode", 4, RegistryValueKind.DWord);
                key.SetValue("Charge Stop", chargeStopValue, RegistryValueKind.DWord);
            }
            else
            {
                var WMI = new CWMI();
                WMI.SetChargePolicy(0x00);
                key.SetValue("Charge Mode", 0, RegistryValueKind.DWord);
            }
            key.Close();
            reg.Close();
        }
        #endregion

        /// <summary>
        /// Callback for window enumeration. pointer must come from GCHandle.ToIntPtr on a
        /// List&lt;IntPtr&gt;, and the caller must keep that handle allocated until enumeration
        /// ends. Each window handle is added to the list, and returning true continues the
        /// enumeration.
        /// </summary>
        private static bool EnumWindow(IntPtr handle, IntPtr pointer)
        {
            GCHandle gch = GCHandle.FromIntPtr(pointer);
            List<IntPtr> list = gch.Target as List<IntPtr>;
            if (list == null)
            {
                throw new InvalidCastException("GCHandle Target could not be cast as List<IntPtr>");
            }
            list.Add(handle);
            return true;
        }
        
    }

}
