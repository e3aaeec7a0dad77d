/*
 * Holds the backing state, notification events, localization and construction for the general
 * settings user control. The boolean properties each keep a field, and several also save a 0/1
 * DWORD under ComData.regPath. Every setter raises PropertyChanged, so bindings resolved through
 * DataContext = this refresh. UICulture rebuilds the merged resource dictionaries, re-reads each
 * label whose ComData feature flag is set, and then re-announces the selected power plan. The
 * constructor does work only when ComData.NbCapabilities.General is set: it loads the XAML, picks
 * one of two layouts, starts WMI monitoring, installs a keyboard hook and then subscribes to WMI
 * events.
 */
using ComHeader;

using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Navigation;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows.Automation;
using GBT_Comm_Fun;
using Microsoft.Win32;
using ucNotebook.Global;
using ucNotebook.Helper;



namespace ucNotebook.Views
{
    /// <summary>
    /// General.xaml 的互動邏輯
    /// </summary>
    public partial class GeneralVD :  UserControl, INotifyPropertyChanged, BrightnessLightType_Interface
        /* General page UI quantity monitoring. */

    {
        /* UI Monitoring Animation */
        bool _IsPanelRate;
        /// <summary>
        /// Like _IsPanelRate above, each of these fields backs the public property of the same
        /// name. The setters assign the field first, so the getter already returns the new value
        /// while registry writes and PropertyChanged handlers run.
        /// </summary>
        bool _IsOsd;
        bool _IsTaskBarHide;
        bool _IsDarkMode;
        bool _IsTaskBarTransparency;
        bool _IsASC;
        bool _IsShift;
        bool _iGPUstatus;
        bool _nGPUstatus;
        bool _IsAnimate;

        ///////
        public event EventHandler<KeyboardLedEventArgs> KeyboardLedFunction;

        //PowerPlan
        public event EventHandler PowerPlanEvent;

        /// <summary>
        /// Raises PowerPlanEvent with the mode text passed as the sender argument and
        /// EventArgs.Empty, so handlers must cast sender to string to read it. With no subscriber
        /// nothing happens. UICulture calls this with the Content of the item selected in
        /// cbPowerPlan.
        /// </summary>
        private void OnPowerplanClick(String PowerMode)
        {
            if (PowerPlanEvent != null)
                PowerPlanEvent(PowerMode, EventArgs.Empty);
        }

        //FanStatus notify event
        public event EventHandler FanStatusEvent;

        /// <summary>
        /// Follows the same pattern but carries an int: the fan index travels as the boxed sender,
        /// so FanStatusChange(2) delivers sender == (object)2 and EventArgs.Empty.
        /// </summary>
        private void FanStatusChange(int index)
        {
            if (FanStatusEvent != null)
                FanStatusEvent(index, EventArgs.Empty);
        }

        //PageTransfer notify event
        public event EventHandler PageTransferEvent;

        //這是一個事件
        private void PageChange(string val)
        {
            // The page name reaches PageTransferEvent handlers only through the sender parameter.
            if (PageTransferEvent != null)
                //如果PageChange員工表為空，表示事件沒有訂閱通知，這樣不應該去觸發事件
                PageTransferEvent(val, EventArgs.Empty);
        }


        //BoostNotifyEvent
        public event EventHandler BoostNotifyEvent;

        //這是一個事件
        private void BoostChange(int val)
        {
            // ComData.AiStatus.Mode is copied from Mode only when a subscriber exists. With no
            // BoostNotifyEvent handler, the shared status keeps its previous mode and no event
            // fires.
            if (BoostNotifyEvent != null)
            {
                ComData.AiStatus.Mode = Mode;
                BoostNotifyEvent(val, EventArgs.Empty);
            }

        }

        //ResetVisibilityNotifyEvent
        public event EventHandler ResetVisibilityNotifyEvent;

        //這是一個事件
        private void ResetVisibilityChange(bool val)
        {
            // The bool arrives boxed in sender, and nothing is raised when no handler is attached.
            if (ResetVisibilityNotifyEvent != null)
            {
                ResetVisibilityNotifyEvent(val, EventArgs.Empty);
            }

        }

        ///////




        public bool IsPanelRate
        {
            get
            {
                return _IsPanelRate;
            }

            // Every assignment, even of the value already held, writes the registry value
            // PanelRate as DWORD 1 for true or 0 for false, then notifies. For example,
            // IsPanelRate = false stores 0.
            set
            {
                _IsPanelRate = value;
                int _value = _IsPanelRate ? 1 : 0;
                RegiRdWt.wKey(ComData.regPath, "PanelRate", _value, RegistryValueKind.DWord);
                NotifyPropertyChange("IsPanelRate");
            }
        }

        public bool IsOsd
        {
            get
            {
                return _IsOsd;
            }

            // Saves to the OSD registry value with the same 1/0 mapping before notifying bindings.
            set
            {
                _IsOsd = value;
                int _value = _IsOsd ? 1 : 0;
                RegiRdWt.wKey(ComData.regPath, "OSD", _value, RegistryValueKind.DWord);
                NotifyPropertyChange("IsOsd");
            }
        }

        public bool IsTaskBarHide
        {
            get
            {
                return _IsTaskBarHide;
            }

            // Only the field changes and bindings are notified; unlike IsOsd or IsASC, nothing is
            // written to the registry.
            set
            {
                _IsTaskBarHide = value;
                NotifyPropertyChange("IsTaskBarHide");
            }
        }




        public bool IsDarkMode
        {
            get
            {
                return _IsDarkMode;
            }

            // Kept only in memory and announced to bindings, with no registry write.
            set
            {
                _IsDarkMode = value;
                NotifyPropertyChange("IsDarkMode");
            }
        }

        public bool IsTaskBarTransparency
        {
            get
            {
                return _IsTaskBarTransparency;
            }

            set
            {
                _IsTaskBarTransparency = value;
                NotifyPropertyChange("IsTaskBarTransparency");
            }
        }




        public bool IsASC
        {
            get
            {
                return _IsASC;
            }

            // Writes the ASC registry value as a 1/0 DWORD on every assignment.
            set
            {
                _IsASC = value;
                int _value = _IsASC ? 1 : 0;
                RegiRdWt.wKey(ComData.regPath, "ASC", _value, RegistryValueKind.DWord);
                NotifyPropertyChange("IsASC");
            }
        }

        public bool IsShift
        {
            get
            {
                return _IsShift;
            }

            // The registry name differs from the property name: IsShift is stored under
            // PanelShift.
            set
            {
                _IsShift = value;
                int _value = _IsShift ? 1 : 0;
                RegiRdWt.wKey(ComData.regPath, "PanelShift", _value, RegistryValueKind.DWord);
                NotifyPropertyChange("IsShift");
            }
        }




        public bool iGPUstatus
        {
            get
            {
                return _iGPUstatus;
            }

            // Drives the indicator directly rather than through bindings. True shows
            // igpu_status_on, hides igpu_status_off and sets the text to ON; false does the
            // reverse with OFF. Hidden keeps each element's layout slot, so the swap causes no
            // reflow. The named elements exist only after InitializeComponent, so this setter
            // depends on the constructor having loaded the XAML.
            set
            {
                _iGPUstatus = value;
                if (_iGPUstatus)
                {
                    igpu_status_on.Visibility = System.Windows.Visibility.Visible;
                    igpu_status_off.Visibility = System.Windows.Visibility.Hidden;
                    igpu_status_txt.Text = "ON";
                }
                else if (!_iGPUstatus)
                {
                    igpu_status_on.Visibility = System.Windows.Visibility.Hidden;
                    igpu_status_off.Visibility = System.Windows.Visibility.Visible;
                    igpu_status_txt.Text = "OFF";
                }

                NotifyPropertyChange("iGPUstatus");
            }
        }

        public bool nGPUstatus
        {
            get
            {
                return _nGPUstatus;
            }

            // Mirrors iGPUstatus for the ngpu_status_on, ngpu_status_off and ngpu_status_txt
            // elements, with the same ON/OFF text and the same Hidden/Visible swap.
            set
            {
                _nGPUstatus = value;
                if (_nGPUstatus)
                {
                    ngpu_status_on.Visibility = System.Windows.Visibility.Visible;
                    ngpu_status_off.Visibility = System.Windows.Visibility.Hidden;
                    ngpu_status_txt.Text = "ON";
                }
                else if (!_nGPUstatus)
                {
                    ngpu_status_on.Visibility = System.Windows.Visibility.Hidden;
                    ngpu_status_off.Visibility = System.Windows.Visibility.Visible;
                    ngpu_status_txt.Text = "OFF";
                }

                NotifyPropertyChange("nGPUstatus");
            }
        }

        public bool IsAnimate
        {
            get
            {
                return _IsAnimate;
            }

            // Only tracks the value and notifies, with no registry write and no direct UI change.
            set
            {
                _IsAnimate = value;
                NotifyPropertyChange("IsAnimate");
            }
        }


        //Panel switch efffect
        public void colorthread(object cp)
        {
            // The argument arrives as object and is cast with as, so anything other than a
            // ColorParam yields null and the next member access throws NullReferenceException.
            // p.smartcolor is cast to CColor.SMART_COLOR and passed, with the bdelete and bForce
            // flags, to SetICM on ColorClass, which was built from ComData.PanelHwID.
            ColorParam p = cp as ColorParam;//物件p裡面是參數
            CColor.SMART_COLOR sm = (CColor.SMART_COLOR)p.smartcolor;
            ColorClass.SetICM(sm, p.bdelete, p.bForce);
            Convert.ToUInt16(p.bForce);
        }

        //Display UI language setting based on local culture info.

        #region UICulture

        //Initial Timer
        DispatcherTimer _timerPowerUiInit = new DispatcherTimer();

        /// <summary>
        /// Remembers the culture last applied. It starts null, so the first UICulture call always
        /// reloads, and it is stored only after all labels have been set.
        /// </summary>
        private string m_Lang;

        /// <summary>
        /// Reloading happens only when the argument differs from m_Lang; a repeat call with the
        /// same culture skips straight to the power plan notification at the end. Clearing
        /// MergedDictionaries also drops the shared styles, so CommResource re-adds them first and
        /// the language dictionary is appended last. WPF gives later merged dictionaries precedence
        /// for duplicate keys.
        /// </summary>
        public void UICulture(string CurrentUICulture)
        {
            //Compare previous selected culture to current.
            if (m_Lang != CurrentUICulture)
            {
                //Clear the old Dictionary.
                //3 Dynamic Lang Steps:1.Clear.2.Select 3.Combine.

                this.Resources.MergedDictionaries.Clear();

                //Recall this function due to the information will be clear beforehand.
                CommResource();

                //May be Xaml merge File
                ResourceDictionary dict = new ResourceDictionary();
                //Select the correct language depending on the chosen culture.
                if (CurrentUICulture != "en-US")
                {

                    // Setting Source loads the XAML at once, so a culture with no matching Langs
                    // file throws here and the catch retries with en-US. For example,
                    // UICulture("xx-YY") with no such file loads en-US and sets m_Lang to "en-US".
                    // The next "xx-YY" call therefore differs from m_Lang and repeats the failed
                    // load and fallback. If the en-US load inside the catch also fails, that
                    // exception propagates.
                    try
                    {
                        dict.Source = new Uri("/ucNotebook;component/Langs/" + CurrentUICulture + ".xaml", UriKind.Relative);
                        this.Resources.MergedDictionaries.Add(dict);

                    }
                    catch
                    {
                        CurrentUICulture = "en-US";
                        dict.Source = new Uri("/ucNotebook;component/Langs/" + CurrentUICulture + ".xaml", UriKind.Relative);
                        this.Resources.MergedDictionaries.Add(dict);

                    }
                }
                else
                {
                    // The en-US dictionary is loaded without a try, so a failure here goes
                    // straight to the caller.
                    dict.Source = new Uri("/ucNotebook;component/Langs/" + CurrentUICulture + ".xaml", UriKind.Relative);
                    this.Resources.MergedDictionaries.Add(dict);
                }



                // Boost button captions and keyboard, color and GPU labels are set only when
                // bAiBoost is on and AiNexus is off; AiNexus machines get their captions in the
                // block further down. Each AC/DC pair, such as BtnCreator and BtnCreatorDC,
                // receives the same text.
                if (ComData.bAiBoost &&
                    ComData.NbCapabilities.AiNexus == false)
                {


                    BtnCreator.Content = this.FindResource("strAiCreator") as String;
                    BtnCreatorDC.Content = this.FindResource("strAiCreator") as String;

                    BtnGaming.Content = this.FindResource("strAiGaming") as String;
                    BtnGamingDC.Content = this.FindResource("strAiGaming") as String;

                    BtnMeeting.Content = this.FindResource("strAiMeeting") as String;
                    BtnMeetingDC.Content = this.FindResource("strAiMeeting") as String;

                    BtnSilence.Content = this.FindResource("strAiSaving") as String;
                    BtnSilenceDC.Content = this.FindResource("strAiSaving") as String;

                    BtnTurbo.Content = this.FindResource("strAiTurbo") as String;
                    BtnTurboDC.Content = this.FindResource("strAiTurbo") as String;

                    BtnBattery.Content = this.FindResource("strAiBattery") as String;



                    ////Keyboard效能值
                    txtKeyboardEffect.Text = FindResource("strKBEffect") as String;
                    // FindResource throws when a key is absent from every dictionary in scope, so
                    // each key used here must exist in the language file or the shared styles. The
                    // as String cast gives null for a resource of another type.
                    kb01.Content = FindResource("strWhite") as String;
                    kb02.Content = FindResource("strManual") as String;

                    // A white-only keyboard shows strKBBacklight and any other shows
                    // strRGBBacklight. The same OnlyWhite split picks the keyboard power saver
                    // texts below.
                    if (ComData.KeyboardValue.OnlyWhite)
                    {
                        txtKeyboardBacklight.Text = FindResource("strKBBacklight") as String;
                    }
                    else
                        txtKeyboardBacklight.Text = FindResource("strRGBBacklight") as String;

                    txtPanelColor.Text = FindResource("strPantoneColor") as String;
                    //清除顏色
                    color16.Content = FindResource("strOFF") as String;//清除色塊

                    //GPU
                    gpu2.Content = FindResource("strOFF") as String;//清除色塊
                    ggpu1.Content = FindResource("strOFF") as String;//清除色塊
                }

                //設定
                txtSetting.Text = FindResource("strSetting") as String;

                // From here on, each feature block is guarded by its ComData.SettingValue flag.
                // Labels of disabled features keep whatever text they already had, and their
                // resource keys are never looked up, so those keys may be absent without an
                // exception.
                if (ComData.SettingValue.EyeCare)
                {
                    txtDisableOSD.Text = FindResource("strDisableOSD") as String;
                }

                if (ComData.SettingValue.KBPowerSave)
                {
                    if (ComData.KeyboardValue.OnlyWhite)
                    {
                        txtKBPower.Text = FindResource("strKBPowerSaver") as String;
                        // Tag receives the companion tip string, chosen by the same white-only
                        // versus RGB split as Text.
                        txtKBPower.Tag = FindResource("strKBPowerSaverTip") as String;
                    }
                    else
                    {
                        txtKBPower.Text = FindResource("strRGBPowerSaver") as String;
                        txtKBPower.Tag = FindResource("strRGBPowerSaverTip") as String;
                    }
                }

                if (ComData.SettingValue.AutoPanelRefreshRate)
                {
                    txtPanelRate.Text = FindResource("strPanelRate") as String;
                    txtPanelRate.Tag = FindResource("strPanelRateTip") as String;
                }

                if (ComData.SettingValue.Bluetooth)
                {
                    txtBluetooth.Text = FindResource("strBluetooth") as String;
                }

                if (ComData.SettingValue.Brightness)
                {
                    txtBrightness.Text = FindResource("strBrightness") as String;
                }

                if (ComData.SettingValue.Calculator)
                {
                    txtCalculator.Text = FindResource("strCalculator") as String;
                    btnCalculator.Content = FindResource("strOpen") as String;
                }

                if (ComData.SettingValue.ChargeMode)
                {
                    txtChargeMode.Text = FindResource("strChargeMode") as String;
                    txtChargeMode.Tag = FindResource("strHealthCharge") as String;
                    txtCMSandard.Content = FindResource("strStandard") as String;
                    txtCMCustomize.Content = FindResource("strCustomize") as String;
                }

                if (ComData.SettingValue.DisplayOutput)
                {
                    txtSwitchMonitor.Text = FindResource("strSwitchMonitor") as String;
                    btnDisplayOutput.Content = FindResource("strOpen") as String;
                }

                // The DolbyAccess block and the DragonTool block below write the same
                // strMoveUpdateCenter text into UpdateCenterMsg, so either flag alone fills it.
                if (ComData.SettingValue.DolbyAccess)
                {
                    btnDolbyAccess.Content = FindResource("strOpen") as String;
                    UpdateCenterMsg.Text = FindResource("strMoveUpdateCenter") as String;
                }

                if (ComData.SettingValue.DragonTool)
                {
                    btnDragon.Content = FindResource("strOpen") as String;
                    UpdateCenterMsg.Text = FindResource("strMoveUpdateCenter") as String;
                }

                if (ComData.SettingValue.MuxSwitch)
                {
                    txtSwitchMux.Text = FindResource("strMUXSwitchTitle") as String;
                    txtCMiGPU.Content = FindResource("strMUXintel") as String;
                    txtCMdGPU.Content = FindResource("strMUXnv") as String;

                }

                if (ComData.SettingValue.NightLight)
                {
                    txtNightLight.Text = FindResource("strNightLight") as String;
                }

                if (ComData.SettingValue.NVCtrlPanel)
                {
                    txtNVControl.Text = FindResource("strNVControl") as String;
                    btnNvControlPanel.Content = FindResource("strOpen") as String;
                }

                if (ComData.SettingValue.OledCare)
                {
                    btnOledCare.Content = FindResource("strOpen") as String;
                    txtHideTaskBar0.Text = FindResource("strHideTaskBar0") as String;
                    txtHideTaskBar1.Text = FindResource("strHideTaskBar1") as String;
                    txtASC0.Text = FindResource("strASC0") as String;
                    txtASC1.Text = FindResource("strASC1") as String;
                    txtDarkMode0.Text = FindResource("strDarkMode0") as String;
                    txtDarkMode1.Text = FindResource("strDarkMode1") as String;
                    txtTaskBarTransparency0.Text = FindResource("strTaskBarTransparency0") as String;
                    txtTaskBarTransparency1.Text = FindResource("strTaskBarTransparency1") as String;
                    txtPixelRefresh0.Text = FindResource("strPixelRefresh0") as String;
                    txtPixelRefresh1.Text = FindResource("strPixelRefresh1") as String;
                    txtPixelShift0.Text = FindResource("strPixelShift0") as String;
                    txtPixelShift1.Text = FindResource("strPixelShift1") as String;
                    btnOledCareReturn.Content = FindResource("strReturn") as String;
                }

                if (ComData.SettingValue.OsdSwitch)
                {
                    txtSwitchOSD.Text = FindResource("strSwitchOSD") as String;
                }

                if (ComData.SettingValue.PowerMode)
                {
                    txtPowerMode.Text = FindResource("strPowerMode") as String;
                    txtCMBalanced.Content = FindResource("strBalanced") as String;
                    txtCMPerformance.Content = FindResource("strHighPerformance") as String;
                    txtCMPowerSave.Content = FindResource("strPowerSaver") as String;
                }

                if (ComData.SettingValue.SystemAnimate)
                {
                    txtSystemAnimate.Text = FindResource("strSystemAnimate") as String;
                }

                if (ComData.SettingValue.VolumeControl)
                {
                    txtVolume.Text = FindResource("strVolume") as String;
                }

                if (ComData.SettingValue.Wireless)
                {
                    txtWireless.Text = FindResource("strWireless") as String;

                }

                if (ComData.SettingValue.Xrite)
                {
                    XcaMsg.Text = FindResource("strXcaMsg") as String;
                    ColorProfilesMsg.Text = FindResource("strColorProfilesMsg") as String;
                    btnXRite.Content = FindResource("strOpen") as String;
                }

                // This block fills the AiNexus captions. Mode0Text gets strDefault and Mode1Text
                // to Mode6Text get the AI mode names ending in 0. The fan and power gear buttons
                // and their tooltip texts follow.
                if (ComData.NbCapabilities.AiNexus)
                {
                    BtnOpenStableDiffusion.Content = FindResource("strOpen") as String;

                    //Fan Profiles
                    AiBtnEcoFan.Content = FindResource("strFanECO") as String;//立即
                    AiBtnNormalFan.Content = FindResource("strFanNormal") as String;//立即
                    AiBtnPowerFan.Content = FindResource("strFanGame") as String;//立即
                    AiBtnTurboFan.Content = FindResource("strFanTurbo") as String;//立即

                    Mode0Text.Text = FindResource("strDefault") as String;
                    Mode1Text.Text = FindResource("strAiCreator0") as String;
                    Mode2Text.Text = FindResource("strAiTurbo0") as String;
                    Mode3Text.Text = FindResource("strAiGaming0") as String;
                    Mode4Text.Text = FindResource("strAiBattery0") as String;
                    Mode5Text.Text = FindResource("strAiMeeting0") as String;
                    Mode6Text.Text = FindResource("strAiSaving0") as String;
                    /*p17xAiPowerGearUi*/

                    AiBtnPower4.Content = FindResource("strAiPowerAiPowerGear") as String;
                    AiBtnPower2.Content = FindResource("strAiPowerSaving") as String;
                    AiBtnPower3.Content = FindResource("strAiPowerBalanced") as String;
                    AiBtnPower1.Content = FindResource("strAiPowerPerformance") as String;

                    // AcMsg receives the localized AC-only text here, only on AiNexus machines.
                    AcMsg = FindResource("strInsertAcMsg") as String;

                    tipOptimized.Text = FindResource("strAiPowerAiPowerGearTooltip") as String;
                    tipSaving.Text = FindResource("strAiPowerSavingTooltip") as String;
                    tipBalanced.Text = FindResource("strAiPowerBalancedTooltip") as String;
                    tipPerformance.Text = FindResource("strAiPowerPerformanceTooltip") as String;


                }

                // These two are set on every culture change regardless of feature flags, so
                // strAiMsgTitle and strAiMsgOpen must resolve in every language dictionary or in
                // the en-US fallback.
                AiMsgTitle.Text = FindResource("strAiMsgTitle") as String;
                BtnAIMsgOpen.Content = FindResource("strAiMsgOpen") as String;





                // Recorded last, so an exception while assigning labels leaves m_Lang unchanged
                // and the next call with the same culture redoes the whole reload. After this
                // block, OnPowerplanClick runs on every call, even when nothing was reloaded. It
                // passes the Content text of the ComboBoxItem selected in cbPowerPlan, and a null
                // selection makes the .Content access throw.
                m_Lang = CurrentUICulture;

            }

            //As long as func was called, System Power Profile UI needs to update
            OnPowerplanClick(((ComboBoxItem)cbPowerPlan.SelectedValue).Content.ToString());
        }
        /* Xaml-defined formats and UI settings. */
        private void CommResource()
        {

            //Common
            string[] comres = new string[] {
                 "/ucNotebook;component/Styles/UIStyle.xaml",// General
                 "/GCC.CommonResources;component/Themes/Controls.SwitchToggleButton.xaml",
                 "/GCC.CommonResources;component/Themes/Controls.Slider.xaml",            //滑塊控制
                 "/GCC.CommonResources;component/Themes/Controls.ComboBox.xaml"};          // ComboBox


            // Adds the four shared style dictionaries in array order, each as its own merged
            // dictionary. Later entries override earlier ones for duplicate keys, and all of them
            // lose to same-named keys in the language dictionary appended after them.
            foreach (string res in comres)
            {
                ResourceDictionary dict = new ResourceDictionary();
                dict.Source = new Uri(res, UriKind.Relative);
                this.Resources.MergedDictionaries.Add(dict);
            }


        }
        #endregion UICulture

        
        #region Nvidia MUX

        /// <summary>
        /// Every DispatcherTimer field is constructed disabled with no Tick handler. None of them
        /// does anything until an interval and handler are attached and Start is called, and their
        /// ticks then run on the UI thread's dispatcher.
        /// </summary>
        DispatcherTimer _timerReboot = new DispatcherTimer();

        DispatcherTimer _timerWmiCall = new DispatcherTimer();


        DispatcherTimer _timerNvidiaPlatform = new DispatcherTimer();

        DispatcherTimer _timerInitDeepFan = new DispatcherTimer();

        DispatcherTimer _timerDisableGpu = new DispatcherTimer();

        DispatcherTimer _timerEnableGpu = new DispatcherTimer();

        /// <summary>
        /// myMode starts at AiPowerMode.Optimus.
        /// </summary>
        AiPowerMode myMode = AiPowerMode.Optimus;
        /// <summary>
        /// Both names start empty rather than null, so Length checks and comparisons work before
        /// the first assignment without a null test.
        /// </summary>
        private string myNvidiaName = string.Empty;
        private string myNvidiaPath = string.Empty;

        DispatcherTimer _timerEco = new DispatcherTimer();
        DispatcherTimer _timerGuard = new DispatcherTimer();
        DispatcherTimer _timerOptimus_stage1 = new DispatcherTimer();
        DispatcherTimer _timerOptimus_stage2 = new DispatcherTimer();
        DispatcherTimer _timerSecondDisplay = new DispatcherTimer();

        DispatcherTimer _timerNvUsb = new DispatcherTimer();
        DispatcherTimer _timerDds2Optimus = new DispatcherTimer();

        /// <summary>
        /// myBiosMode starts at BiosDisplayMode.MsHybrid.
        /// </summary>
        BiosDisplayMode myBiosMode = BiosDisplayMode.MsHybrid;
        DispatcherTimer _timerEco_AdvancedOptimus = new DispatcherTimer();

        DispatcherTimer _timerOptimus2Dds = new DispatcherTimer();

        DispatcherTimer _timerHdmi = new DispatcherTimer();

        DispatcherTimer _timerSaveData = new DispatcherTimer();

        DispatcherTimer _timerCheckLoading = new DispatcherTimer();

        /// <summary>
        /// myLoading starts at GpuOffLoadingTimer.EcoOptimus.
        /// </summary>
        GpuOffLoadingTimer myLoading = GpuOffLoadingTimer.EcoOptimus;


        DispatcherTimer _timerGuardCheckDeviceManager = new DispatcherTimer();
        DispatcherTimer _timerGpuOnlyMode = new DispatcherTimer();
        DispatcherTimer _timerGpuOnlyMode2 = new DispatcherTimer();
        DispatcherTimer _timerCheckDdsMonitor = new DispatcherTimer();

        DispatcherTimer _timerTryKill5 = new DispatcherTimer();
        DispatcherTimer _timerWriteReg = new DispatcherTimer();




        List<int> listGpuAppId = new List<int>();
        List<string> listGpuAppTitle = new List<string>();
        List<string> listGpuAppPath = new List<string>();

        /// <summary>
        /// Starts at -1, a value no list index can take.
        /// </summary>
        int thisAppNo = -1;

        #endregion Nvidia MUX


        #region Resume Checking

        DispatcherTimer _timerResume = new DispatcherTimer();

        #endregion Resume Checking

        #region Get Monitor Path

        List<string> listMonitorTitle = new List<string>();

        List<string> listMonitorId = new List<string>();

        #endregion Get Monitor Path

        #region Nvidia Audio
        string myNvAudioInf = string.Empty;

        DispatcherTimer _timerNvAudio = new DispatcherTimer();
        DispatcherTimer _timerNvAudioDialog = new DispatcherTimer();

        #endregion Nvidia Audio


        #region Reset

        DispatcherTimer _timerReset = new DispatcherTimer();
        DispatcherTimer _timerResetStep2 = new DispatcherTimer();

        #endregion Reset


        /// <summary>
        /// Starts as an empty string until assigned.
        /// </summary>
        string extractPath = string.Empty;


        /// <summary>
        /// These arrays are per-instance fields, so each GeneralVD gets its own copies and changes
        /// to their contents do not reach other instances.
        /// </summary>
        byte[] byCloud = { 0x43, 0x42, 0x01, 0x00, 0x0a, 0x00, 0x26, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        byte[] byState = { 0x43, 0x42, 0x01, 0x00, 0x0a, 0x02, 0x01, 0x00, 0x2a, 0x06, 0x00, 0x00, 0x00, 0x00, 0x00, 0x2a, 0x2b, 0x0e, 0x13, 0x43, 0x42, 0x01, 0x00, 0xd0, 0x0a, 0x02, 0xc6, 0x14, 0xf5, 0x80, 0xa7, 0x8b, 0xe8, 0xb2, 0xa7, 0xec, 0x01, 0x00, 0x00, 0x00, 0x00 };
        byte[] bySettings = { 0x43, 0x42, 0x01, 0x00, 0x0a, 0x02, 0x01, 0x00, 0x2a, 0x06, 0x00, 0x00, 0x00, 0x00, 0x00, 0x2a, 0x2b, 0x0e, 0x22, 0x43, 0x42, 0x01, 0x00, 0xc2, 0x0a, 0x00, 0xca, 0x14, 0x0e, 0x15, 0x2e, 0x0f, 0x00, 0xca, 0x1e, 0x0e, 0x07, 0x00, 0xca, 0x32, 0x0e, 0x12, 0x2e, 0x2d, 0x00, 0xca, 0x3c, 0x0e, 0x05, 0x2e, 0x11, 0x00, 0x00, 0x00, 0x00, 0x00 };


        /// <summary>
        /// Starts at 100.
        /// </summary>
        double dbBlueHue = 100;
        /// <summary>
        /// Starts as true.
        /// </summary>
        bool _boostenable = true;
        /// <summary>
        /// English default for the AC-only message, present before any culture is applied.
        /// </summary>
        string _AcMsg = "The function is only supported when the system connects into a power outlet.";

        //Boost Check
        DispatcherTimer checkin = new DispatcherTimer();

        //Monitor Wmi Message
        EventWatcherAsync wmiHook = new EventWatcherAsync();



        //MVC Message
        System.Windows.Forms.Timer BrightnessAdjust = new System.Windows.Forms.Timer();
        /// <summary>
        /// There are eight four-element int arrays in all, and each starts all zeros.
        /// </summary>
        int[] Dkey = new int[4];
        int[] Dckey = new int[4];
        int[] Ckey = new int[4];
        int[] Tkey = new int[4];
        int[] Gkey = new int[4];
        int[] Mkey = new int[4];
        int[] Bkey = new int[4];
        int[] Skey = new int[4];
        /// <summary>
        /// FirstTime and the Record flags below all start true.
        /// </summary>
        bool FirstTime = true;
        bool Record1 = true;
        bool Record2 = true;
        bool Record3 = true;
        bool Record5 = true;
        bool RecordPowerMode = true;
        bool DB20 = true;

        //Power Profile
        public int power = CoreX14.GetPower();
        /* Idle program monitoring.
            What programs are exempt from idle-specific action? */
        String[] filterlist = {
            "AiSense","ControlCenter","Idle","regedit","OSDwindow","Taskmgr","GMSG","dtyWork","FusionShortcut","FusionStation","Settings","StartMenu","SystemSettings","AiGaming","AiLaunch","LockApp","ubssrv_oc_only","HomeCloud","scrnsave.scr","UserAccountBroker","AI_widget","設定","FusionStartUp","aimovie","PerfTune","XtuUiLauncher",""
            ,null
            ,"ControlCenter30"
            ,"LedKeyboardSetting"
            ,"FanSpeedSetting"
            ,"CC"
            ,"LMU"
            ,"Nahimic3"
            ,"WMICodeCreator"
            ,"StartMenuExperienceHost"
            ,"OpenWith"
            , "tatui"
            , "glicense"
            , "CloudMatrixControlCenter"
            , "SearchApp"
            , "msiexec"
            , "PickerHost"
            , "rundll32"
            , "uninst"
            , "dllhost"
            , "SecHealthUI"
            , "mmc"
            , "vcredist_x86"
            , "msdt"
            , "msedge"
            , "UtilityCenter"
            , "Azure AI"
            , "NBKernel"
            , "GCC"
        };

        /// <summary>
        /// Untyped ArrayLists, so items come back as object and need a cast on read.
        /// </summary>
        ArrayList MediaMo = new ArrayList();//保存螢幕資訊物件
        ArrayList NamePool = new ArrayList();//保存螢幕名稱

        /// <summary>
        /// Public and starts at 1.
        /// </summary>
        public uint uiShiftTimes = 1;//<如果用户没启动过螢幕微调功能，需初始化为1，否则不执行


        /// <summary>
        /// Passes ComData.PanelHwID by ref, so the CColor constructor works on the shared static
        /// field itself rather than a copy. This initializer, like the other field initializers,
        /// runs before the constructor body.
        /// </summary>
        CColor ColorClass = new CColor(ref ComData.PanelHwID);//實體化，建構子參數Panel Hardware ID
        CWMI cWMI = new CWMI();

        //建構子
        public GeneralVD()
        {
            // Field initializers run before this body, including CoreX14.GetPower(), the CColor
            // and CWMI instances and the EventWatcherAsync, so they run even when General is
            // false. When General is false the body is skipped entirely: InitializeComponent never
            // runs, DataContext stays unset, and no hook or WMI monitoring starts.
            if (ComData.NbCapabilities.General)
            {
                Loggin.Save_to_Log("[NB]Common MSG", "General Initial Start");
                // Must run before everything below, since every named element touched here and in
                // the iGPUstatus and nGPUstatus setters is created by it.
                InitializeComponent();

                if (ComData.NbCapabilities.AiNexus)
                {
                    general_1p0.Visibility = System.Windows.Visibility.Hidden;
                    general_2p0.Visibility = System.Windows.Visibility.Visible;

                    // When patch17xAiPowerGearUi returns false, PowerGear is overwritten with
                    // 32677 cast to ENUM_POWER_GEAR. The check that follows compares the ushort
                    // value with the same number to pick the compact layout.
                    if (!patch17xAiPowerGearUi())
                    {
                        ComData.AiNexusValue.PowerGear = (ENUM_POWER_GEAR)32677;
                    }

                    // Any other PowerGear value gives the tall layout: background nexus_bg0,
                    // height 923, power gear and GPU status borders visible, boost and generator
                    // panels at top 565 and the fan grid at 863. With 32677, the compact layout
                    // uses nexus_bg1 and height 636 and hides those borders. It also moves both
                    // panels to top 191 with height 266, shifts their inner controls, and places
                    // the fan grid at 576.
                    if ((ushort)ComData.AiNexusValue.PowerGear != 32677)
                    {
                        string uriPath = "..\\Assets\\VD\\general\\png\\default\\nexus_bg0.png";

                        // The relative image path is resolved against the control's own base URI
                        // from BaseUriHelper.GetBaseUri, not against the working directory.
                        GridNexus.Background = new ImageBrush(new BitmapImage(new Uri(BaseUriHelper.GetBaseUri(this), uriPath)));
                        GridNexus.Height = 923;

                        border_powergear.Visibility = Visibility.Visible;
                        border_powergear_gpu_status.Visibility = Visibility.Visible;

                        border_aiboost.Margin = new Thickness(192d, 565, 0, 0);
                        border_aigenerator.Margin = new Thickness(569, 565, 0, 0);

                        GridNexusFan.Margin = new Thickness(0, 863, 0, 0);

                    }
                    else if ((ushort)ComData.AiNexusValue.PowerGear == 32677)
                    {
                        string uriPath = "..\\Assets\\VD\\general\\png\\default\\nexus_bg1.png";

                        GridNexus.Background = new ImageBrush(new BitmapImage(new Uri(BaseUriHelper.GetBaseUri(this), uriPath)));

                        GridNexus.Height = 636;

                        border_powergear.Visibility = Visibility.Hidden;
                        border_powergear_gpu_status.Visibility = Visibility.Hidden;

                        border_aiboost.Margin = new Thickness(192d, 191, 0, 0);
                        border_aiboost.Height = 266;
                        BtnAiBoostSetting.Margin = new Thickness(282, 20, 0, 0);
                        AiToogle2p0.Margin = new Thickness(41, 110, 0, 0);
                        AiToogleDC.Margin = new Thickness(41, 110, 0, 0);
                        ai_boost_line.Margin = new Thickness(168.5, 83.5, 0, 0);
                        ai_boost_mode_gp.Margin = new Thickness(194d, 66, 0, 0);

                        border_aigenerator.Margin = new Thickness(569, 191, 0, 0);
                        border_aigenerator.Height = 266;
                        BtnAiCreatorSetting.Margin = new Thickness(282, 20, 0, 0);
                        stable_diffusion_txt.Margin = new Thickness(99, 115, 0, 0);
                        BtnOpenStableDiffusion.Margin = new Thickness(109, 186, 0, 0);

                        GridNexusFan.Margin = new Thickness(0, 576, 0, 0);

                    }

                    // The generator panel is hidden after its margin is set. Hidden keeps its
                    // layout slot, so the remaining panels stay where they are.
                    if (!ComData.AiNexusValue.Generator)
                    {
                        border_aigenerator.Visibility = Visibility.Hidden;
                    }

                }
                else if (!ComData.NbCapabilities.AiNexus)
                {
                    general_1p0.Visibility = System.Windows.Visibility.Visible;
                    general_2p0.Visibility = System.Windows.Visibility.Hidden;
                }

                // BasicIni runs before DataContext is set, so bindings that depend on this control
                // as data context first read the properties after BasicIni has finished.
                BasicIni();
                DataContext = this;
                // Monitoring starts here, but WmiHook_wmiEvent is attached only at the end of the
                // constructor. Events raised in between reach no handler of this class, and if the
                // hook step returns early the handler is never attached.
                wmiHook.WmiFunc();//表單執行直接進行WMI監控「等於自動執行main」
                initUI();

                #region KeyboardHook
                //安裝鍵盤鉤子，如果鉤子沒有關聯起來
                if (m_HookHandle == 0)
                {
                    // The using blocks dispose the Process and ProcessModule objects; only the
                    // module name is passed on, to GetModuleHandle.
                    using (Process curProcess = Process.GetCurrentProcess())
                    using (ProcessModule curModule = curProcess.MainModule)
                    {
                        //鍵盤監控
                        m_KbdHookProc = new Win32Call.HookProc(KeyboardHookProc);
                        // The delegate is kept in the m_KbdHookProc field so the garbage collector
                        // cannot collect it while native code holds the callback. WH_KEYBOARD_LL
                        // with thread id 0 installs a low-level keyboard hook for all keyboard
                        // input, and SetWindowsHookEx returns 0 on failure.
                        m_HookHandle = Win32Call.SetWindowsHookEx(Win32Call.WH_KEYBOARD_LL, m_KbdHookProc, Win32Call.GetModuleHandle(curModule.ModuleName), 0);//將程序和一組當前的窗口管理器或信息和事件流程，安裝掛鉤程式??如果成功鉤上窗口，則回傳鉤子編號，反之0

                        // A 0 handle returns from the constructor at once, so the backlight tick
                        // setting, the WMI event subscription and the end-of-init log are all
                        // skipped. When a handle already existed, the else branch removes that
                        // hook instead and returns if unhooking fails.
                        if (m_HookHandle == 0)
                            return;
                    }
                }
                else
                {
                    //把之前綁定的鉤子程序解除，程序函數 KeyboardHookProc將從監控中去掉。
                    if (Win32Call.UnhookWindowsHookEx(m_HookHandle))
                        m_HookHandle = 0;
                    else
                        return;
                }
                #endregion

                //熱鍵達到3次，按下Fn+F6
                if (ComData.KeyboardValue.OnlyWhite || ComData.KeyboardValue.ThreeZoneKb)
                {
                    // Only white-only or three-zone keyboards with bAiBoost set the backlight
                    // slider's tick spacing to 1; other keyboards keep the XAML value.
                    if (ComData.bAiBoost)
                    {
                        backlight.TickFrequency = 1;

                    }

                }


                // Subscribed last, after the layout, WMI start, UI setup and keyboard hook have
                // all succeeded, so the handler is attached only on a constructor run that reached
                // this point.
                wmiHook.wmiEventHandler += new EventHandler(WmiHook_wmiEvent);
                Loggin.Save_to_Log("[NB]Common MSG", "General Initial End");
            }
        }
    }
}
