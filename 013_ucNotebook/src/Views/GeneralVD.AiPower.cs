/*
 * Switches the notebook's AI performance mode between AC (power 0) and DC (power 1) and keeps the
 * buttons, registry values, timers and keyboard backlight in step with it. AiPowerStatus handles a
 * change of power source, BoostResume handles a resume from sleep, and LoadAiFunction applies the
 * stored Mode once these have chosen it. Fan buttons and external events leave AI mode through
 * FanResetAiMode or AiBoostAcceptStatusChange. The methods share Mode, boost, power, FirstTime and
 * the checkin timer. They also clear DrDB.Dr_DB, executeCHK, nameNow and nameNowCHK before a mode
 * is applied again, and they wrap SetKey and Execute_func between Recordflag(false) and
 * Recordflag(true).
 */
using System;
using System.IO.Compression;
using System.IO.Ports;
using System.Net.Http;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using GBT_Comm_Fun;
using ucNotebook.Global;
using ucNotebook.Helper;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Automation;
using System.Security.AccessControl;
using System.Security.Principal;
using ComHeader;

namespace ucNotebook.Views
{
    public partial class GeneralVD : UserControl, INotifyPropertyChanged, ucNotebook.Global.BrightnessLightType_Interface
    {
        #region Aiboost 1.0 Function

        /// <summary>
        /// Turns a stored key value into a backlight value. White-only and three-zone keyboards
        /// pass it through unchanged. Other keyboards treat it as an inverted ten-step level, so 3
        /// becomes 100 - 30 = 70. ValueToSetting reverses this.
        /// </summary>
        private double RecordConvertValue(int input)
        {
            double newValue = 0;

            if (ComData.KeyboardValue.OnlyWhite || ComData.KeyboardValue.ThreeZoneKb)
            {
                newValue = input;
            }
            else
            {
                // A step of 0 gives 100 and a step of 10 gives 0.
                newValue = 100 - (input * 10);
            }
            return newValue;
        }

        /// <summary>
        /// Maps a backlight percentage back to a stored setting. White-only and three-zone
        /// keyboards snap to the buckets 100, 67, 30 or 0, so 50 gives 67 and 15 gives 30.
        /// </summary>
        private double ValueToSetting(double input)
        {
            double newValue = 0;

            if (ComData.KeyboardValue.OnlyWhite || ComData.KeyboardValue.ThreeZoneKb) 
            {
                if (input <= 100 && input >= 68)
                {
                    newValue = 100;
                }
                else if (input <= 67 && input >= 31)
                {
                    newValue = 67;
                }
                else if (input <= 30 && input >= 1)
                {
                    newValue = 30;
                }
                else
                {
                    // Zero, negative input and anything above 100 all end up here as 0.
                    newValue = 0;
                }
            }
            else
            {
                // Inverse of RecordConvertValue: 70 gives (100 - 70) / 10 = 3, and 75 gives the
                // fraction 2.5.
                newValue = (100 - input) / 10;
            }

            return newValue;
        }

        public void HKeyLoop()
        {
            // The flag stops a second RunWorkerAsync on the worker. A BackgroundWorker throws if
            // it is started again while it is still busy.
            if (!hotkey_flag)
            {
                hotkey_flag = true;
                HotkeyWorker.RunWorkerAsync();
            }
        }


        /// <summary>
        /// Runs on each power-source change, and also once at start with FirstTime set, when it
        /// only loads the current mode. On DC with eye care on, eye care is turned off first. With
        /// AI boost, the AC and DC button groups are then swapped, the mode is applied again
        /// through LoadAiFunction, and the brightness for the new source is restored.
        /// </summary>
        public void AiPowerStatus()
        {
            // FirstTime is false here, so this only happens on a real switch to DC and not during
            // the first load.
            if ((ComData.SettingValue.EyeCare) && (power == 1) && FirstTime == false)
            {
                DisableEyeCare();
                Dispatcher.Invoke(() =>
                {
                    if (BrightnessAdjust.Enabled)
                    {
                        IsEyeCare = false;
                        EyeOsd.IsEnabled = false;
                        BrightnessAdjust.Stop();
                        // Once the eye-care brightness timer stops, control goes back to the
                        // normal brightness monitor.
                        EventWatcherAsync.BrightnessMonitor(true);
                    }
                });
            }

            if (ComData.bAiBoost)
            {
                if (ComData.NbCapabilities.AiNexus)
                {
                     Dispatcher.Invoke(() =>
                    {
                        (ToolTipService.GetToolTip(AiToogleDC) as ToolTip).Content = AcMsg;

                        // On DC the AC mode is saved under AiModeAc and Mode is forced to 7. On AC
                        // the saved value is read back into Mode.
                        if (power == 1)
                        {

                            if (!FirstTime)
                            {
                                // This has to come before Mode = 7 below, or the DC default would
                                // be stored as the mode to restore on AC.
                                RegiRdWt.wKey(ComData.regPath, "AiModeAc", Mode);

                                // boost is read before it is cleared below, so the OSD update only
                                // follows a switch that left an active boost.
                                if (boost)
                                {
                                    OsdAdjust(9);
                                }
                            }
                            

                            boost = false;
                            Mode = 7;

                            AiToogle2p0.Visibility = Visibility.Hidden;
                            AiToogleDC.Visibility = Visibility.Visible;
                            AiBtnGroupAC.Visibility = Visibility.Hidden;
                            AiBtnGroupDC.Visibility = Visibility.Visible;

                            BoostEnable = false;
                            AiBtnPowerFan.Tag = "powerfandc";
                            AiBtnPowerFan.IsEnabled = true;
                            (ToolTipService.GetToolTip(AiBtnPowerFan) as ToolTip).Content = AcMsg;
                            AiBtnTurboFan.Tag = "turbofandc";
                            AiBtnTurboFan.IsEnabled = true;
                            (ToolTipService.GetToolTip(AiBtnTurboFan) as ToolTip).Content = AcMsg;
                            // Only the DC branch refreshes the 2.0 status here. Both paths refresh
                            // it again through LoadAiFunction.
                            AiBoostStatusFor2p0(Mode);
                        }
                        else if (power == 0)
                        {
                            AiToogle2p0.Visibility = Visibility.Visible;
                            AiToogleDC.Visibility = Visibility.Hidden;
                            AiBtnGroupAC.Visibility = Visibility.Visible;
                            AiBtnGroupDC.Visibility = Visibility.Hidden;

                            BoostEnable = true;
                            AiBtnPowerFan.Tag = "powerfan";
                            (ToolTipService.GetToolTip(AiBtnPowerFan) as ToolTip).Content = AiBtnPowerFan.Content;
                            AiBtnTurboFan.Tag = "turbofan";
                            (ToolTipService.GetToolTip(AiBtnTurboFan) as ToolTip).Content = AiBtnTurboFan.Content;

                            if (!FirstTime) 
                            { 
                                // Gives back the AC mode saved on the last switch to DC, makes it
                                // the current AiMode, and removes the temporary key so an old
                                // value cannot come back later.
                                Mode = RegiRdWt.gKeyI(ComData.regPath, "AiModeAc");
                                RegiRdWt.wKey(ComData.regPath, "AiMode", Mode);
                                RegiRdWt.Del_Key(ComData.regPath, "AiModeAc");
                            }
                        }
                    });

                }

                // This cached state is cleared before LoadAiFunction runs Execute_func again. The
                // same four resets come before every mode change in this class.
                DrDB.Dr_DB = null;
                executeCHK = false;
                nameNow = null;
                nameNowCHK = null;

                LoadAiFunction();

                if (!FirstTime)
                {
                    // The handler is detached so that setting the slider value in code does not
                    // run bri_slider_ValueChanged and send the brightness out again.
                    bri_slider.ValueChanged -= bri_slider_ValueChanged;
                    CPOWERAPI.SetBrightness(acBrightness, dcBrightness);
                    Dispatcher.Invoke(() =>
                    {
                        // Shows the saved brightness for the new source: acBrightness on AC,
                        // dcBrightness on DC.
                        bri_slider.Value = (power == 0) ? acBrightness : dcBrightness;
                    });
                    bri_slider.ValueChanged += bri_slider_ValueChanged;

                    // Only the newer keyboard power-saving schemes (1 or 2) keep separate AC and
                    // DC flags to pick from.
                    if (ComData.bNewKbPowerSaving == 1 || ComData.bNewKbPowerSaving == 2)
                    {
                        IsKbPowerSave = (power == 0) ? KBPowerSaveAc : KBPowerSaveDc;
                        KbPowerSaver();
                    }
                }
            }
            // Cleared only at the end, so every FirstTime check made above and inside
            // LoadAiFunction still sees the first call.
            FirstTime = false;
        }

        /// <summary>
        /// After a resume, sends the current mode to the hardware again, since those settings may
        /// need to be applied again. An active boost on AC restarts from Mode 0 with the checkin
        /// timer running. On DC it is forced to quiet Mode 4. Without boost, the stored Mode is
        /// applied again through the same Execute_func table that LoadAiFunction uses.
        /// </summary>
        public void BoostResume()//SleepRecover
        {
            {
                Helper.Loggin.Save_to_Log("[NB] RESUME", "SET");

                PatchForMbVe = false;//bios6.3 fan patch

                DrDB.Dr_DB = null;
                executeCHK = false;
                nameNow = null;
                nameNowCHK = null;

                // On AC, Mode 4 and Mode 7 have no branch of their own, so only BtnUiStatus and
                // SetKey run for them.
                if (power == 0)
                {
                    if (boost)
                    {
                        Mode = 0;
                        SetKey(Mode, true);
                        BtnUiStatus(Mode);
                        checkin.Start();
                        if (!ComData.NbCapabilities.AiNexus) Execute_func(4, 0, "NORMAL", "", 2);

                    }
                    else if (!boost)
                    {
                        checkin.Stop();
                        BtnUiStatus(Mode);
                        if (Mode == 1) Execute_func(7, 0, "GAMING", "", 0);
                        else if (Mode == 2) Execute_func(7, 1, "TURBO", "0", 2);
                        else if (Mode == 3) Execute_func(4, 1, "GAMING", "", 0);
                        else if (Mode == 5) Execute_func(6, 0, "QUIET", "", 0);
                        else if (Mode == 6) Execute_func(6, 0, "QUIET", "", 1);
                        else if (Mode == 0) Execute_func(4, 0, "NORMAL", "", RegiRdWt.gKeyI(ComData.regPath, "PREPOWER"));//Sleep recover Mode AP
                        // SetKey needs to run while Recordflag is false. The Recordflag(true)
                        // after the if/else then closes the bracket for both AC branches.
                        Recordflag(false);
                        SetKey(Mode, true);
                    }

                    Recordflag(true);
                }
                else if (power == 1)
                {
                    // The checkin timer runs only for boost on AC, so on DC it is always stopped.
                    checkin.Stop();

                    if (boost)
                    {
                        Mode = 4;
                        OsdAdjust(Mode);
                        Execute_func(6, 0, "QUIET", "", 1);//DC AP小眼睛在boost時的行為 先把power mode改quiet
                        BtnUiStatus(Mode);
                        SetKey(Mode, true);//當boost的模式在quiet時，這邊會把boost強制關閉
                    }
                    else if (!boost)
                    {
                        // On DC, Modes 4, 5 and 6 all become the same quiet call, and the normal
                        // mode is 7, not 0.
                        BtnUiStatus(Mode);
                        if (Mode == 1) Execute_func(7, 0, "GAMING", "", 0);//DC AP silence01
                        else if (Mode == 2) Execute_func(7, 1, "TURBO", "0", 2);
                        else if (Mode == 3) Execute_func(4, 1, "GAMING", "", 0);
                        else if (Mode == 4 || Mode == 5 || Mode == 6) Execute_func(6, 0, "QUIET", "", 1);
                        else if (Mode == 7) Execute_func(8, 0, "NORMAL", "", RegiRdWt.gKeyI(ComData.regPath, "PREPOWER"));//3.021之前的AP，正常狀況下，這邊不會出事
                        Recordflag(false);
                        SetKey(Mode, true);//保留原本fan的key
                        Recordflag(true);
                    }
                }
            }
        }

        /// <summary>
        /// sender carries an int status. Only 0, received while boost is active, does anything. It
        /// drops boost, returns to the default mode for the current source (0 on AC, 7 on DC),
        /// applies that mode and saves it as AiMode. The work runs on the UI thread because it
        /// touches the buttons.
        /// </summary>
        public void AiBoostAcceptStatusChange(object sender, EventArgs e)
        {
            //Boost關閉 Mode:0
            Dispatcher.Invoke(() =>
            {
                if (Convert.ToInt32(sender) == 0)
                {
                    if (boost)
                    {
                        boost = false;//壓到fan提示但沒有開boost會在進入吵時出現訊息窗 補上boost=false
                        DrDB.Dr_DB = null;
                        executeCHK = false;
                        nameNow = null;
                        nameNowCHK = null;
                        checkin.Stop();
                        Recordflag(false);
                        if (power == 0)
                        {
                            Mode = 0;
                            Execute_func(4, 0, "NORMAL", "", 0);
                        }
                        else if (power == 1)
                        {
                            Mode = 7;
                            Execute_func(8, 0, "NORMAL", "", 0);
                        }
                        SetKey(Mode, false);
                        BtnUiStatus(Mode);
                        Recordflag(true);
                        RegiRdWt.wKey(ComData.regPath, "AiMode", Mode);
                    }
                }
            });
        }

        /// <summary>
        /// Fully resets AI boost when fan control takes over. It clears the FanChange and Boost
        /// registry flags, reloads every per-mode key array from BoostRecord with argument 1, and
        /// applies the default normal mode for the source. It then calls BoostChange(1); the other
        /// reset paths here pass 0.
        /// </summary>
        public void RestoreAiBoost()//Disable fan control -> Turn off AI fan > turn on FC
        {
            ColorOff = false;//fan oc issue
            RegiRdWt.wKey(ComData.regPath, "FanChange", 0);
            RegiRdWt.wKey(ComData.regPath, "Boost", 0);
            boost = false;
            // 0 is the normal mode on AC and 7 is the normal mode on DC, the same pairing used
            // throughout this class.
            Mode = power == 0 ? 0 : 7;
            DrDB.Dr_DB = null;
            executeCHK = false;
            nameNow = null;
            nameNowCHK = null;
            Recordflag(false);
            checkin.Stop();

            Dkey = BoostRecord.DefaultKeyAry(1);
            Dckey = BoostRecord.DcKeyAry(1);
            Ckey = BoostRecord.CreatorKeyAry(1);
            Tkey = BoostRecord.TurboKeyAry(1);
            Gkey = BoostRecord.GamingKeyAry(1);
            Bkey = BoostRecord.BatteryKeyAry(1);
            Mkey = BoostRecord.MeetingKeyAry(1);
            Skey = BoostRecord.SavingKeyAry(1);

            SetKey(Mode, false);
            BtnUiStatus(Mode);
            if (power == 0)
            {
                Execute_func(4, 0, "NORMAL", "", 0);

            }
            else if (power == 1)
            {
                Execute_func(8, 0, "NORMAL", "", 0);
            }
            BoostChange(1);
            RegiRdWt.wKey(ComData.regPath, "AiMode", Mode);
            AiBoostStatusFor2p0(Mode);
            Recordflag(true);
        }



        /// <summary>
        /// Applies Mode to the hardware and UI. The UI-touching steps run through Dispatcher.Invoke
        /// because callers include the power and resume paths. With boost on, the mode becomes 0 on
        /// AC, with the checkin timer, or 4 on DC. With boost off, the normal modes 0 and 7 are
        /// first corrected to the current source, so a Mode 0 carried over to DC becomes 7. Each
        /// case then writes its fan settings. Most cases write FanChange 0 before and 1 after, but
        /// case 4 does the reverse.
        /// </summary>
        private void LoadAiFunction()
        {
            if (boost == true)
            {
                // Recordflag(false) stays in force from here until after both SetKey and
                // Execute_func have run.
                Recordflag(false);
                if (power == 0)
                {
                    Mode = 0;
                    Dispatcher.Invoke(() =>
                    {
                        SetKey(Mode, false);
                        BtnUiStatus(Mode);
                    });
                    Execute_func(4, 0, "NORMAL", "", 2);//會設定pcu auto mode跟fan auto mode
                    checkin.Start();
                }
                else if (power == 1)
                {
                    Mode = 4;
                    checkin.Stop();
                    OsdAdjust(Mode);//boost quiet有寫小眼睛 osd checking to notebook
                    Execute_func(6, 0, "QUIET", "", 1);
                    Dispatcher.Invoke(() =>
                    {
                        BtnUiStatus(Mode);
                        SetKey(Mode, false);
                    });
                }
                Recordflag(true);
            }
            else if (boost == false)
            {
                checkin.Stop();

                // Because of this correction, case 0 below is reached only on AC and case 7 only
                // on DC.
                if (Mode == 0 || Mode == 7)
                {
                    Mode = (power == 1) ? 7 : 0;
                    if (!FirstTime) { RegiRdWt.wKey(ComData.regPath, "AiMode", Mode); }//不會在第一次開機
                    Dispatcher.Invoke(() =>
                    {
                        DcKeyboardBacklight();
                    });
                }

                // The FanMode values written are 1 for Modes 1 and 3, 4 for Mode 2, and 2 for the
                // quiet Modes 4 to 6.
                switch (Mode)
                {
                    case 0:
                        Dispatcher.Invoke(() =>
                        {
                            BtnUiStatus(Mode);
                            Recordflag(false);
                            SetKey(Mode, false);
                            if (!ComData.NbCapabilities.AiNexus)
                            {
                                // pre_cpu is 3 or 4 on AC, depending on DB20, and 8 on DC.
                                if (power == 0) pre_cpu = DB20 ? 3 : 4;
                                else if (power == 1) pre_cpu = 8;
                                if (!FirstTime)
                                {
                                    Execute_func(pre_cpu, 0, "", "", RegiRdWt.gKeyI(ComData.regPath, "PREPOWER"));//為了防止boost UI Day6的關係
                                }
                                else if (FirstTime)//為了防止boost UI Day6的關係
                                {
                                    // On the first load, Boost.SetCpu sets the CPU value directly
                                    // instead of going through Execute_func.
                                    Boost.SetCpu(pre_cpu, power, DB20);
                                }
                            }
                            else if (ComData.NbCapabilities.AiNexus && !FirstTime)
                            {
                                // AiNexus machines use the 99, 99 call instead of a pre_cpu value,
                                // and make no call at all on the first load.
                                Execute_func(99, 99, "", "", RegiRdWt.gKeyI(ComData.regPath, "PREPOWER"));
                            }


                            Recordflag(true);
                        });
                        break;
                    case 1:
                        RegiRdWt.wKey(ComData.regPath, "FanChange", 0);
                        Dispatcher.Invoke(() =>
                        {
                            BtnUiStatus(Mode);
                            Recordflag(false);
                            SetKey(Mode, false);
                            Execute_func(7, 0, "GAMING", "", RegiRdWt.gKeyI(ComData.regPath, "PREPOWER"));
                            RegiRdWt.wKey(ComData.regPath, "FanMode", 1);
                            Recordflag(true);
                        });
                        RegiRdWt.wKey(ComData.regPath, "FanChange", 1);
                        break;
                    case 2:
                        RegiRdWt.wKey(ComData.regPath, "FanChange", 0);
                        Dispatcher.Invoke(() =>
                        {
                            BtnUiStatus(Mode);
                            Recordflag(false);
                            SetKey(Mode, false);
                            Execute_func(7, 1, "TURBO", "0", RegiRdWt.gKeyI(ComData.regPath, "PREPOWER"));
                            RegiRdWt.wKey(ComData.regPath, "FanMode", 4);
                            Recordflag(true);
                        });
                        // Of all the cases, only Mode 2 also stores itself as AiMode here.
                        RegiRdWt.wKey(ComData.regPath, "AiMode", Mode);
                        RegiRdWt.wKey(ComData.regPath, "FanChange", 1);
                        break;
                    case 3:
                        RegiRdWt.wKey(ComData.regPath, "FanChange", 0);
                        Dispatcher.Invoke(() =>
                        {
                            BtnUiStatus(Mode);
                            Recordflag(false);
                            SetKey(Mode, false);
                            Execute_func(4, 1, "GAMING", "", RegiRdWt.gKeyI(ComData.regPath, "PREPOWER"));
                            RegiRdWt.wKey(ComData.regPath, "FanMode", 1);
                            Recordflag(true);
                        });
                        RegiRdWt.wKey(ComData.regPath, "FanChange", 1);
                        break;
                    case 4:
                        // Mode 4 is the DC quiet mode. On AC nothing is applied, but
                        // AiBoostStatusFor2p0 and BoostChange still run after the switch.
                        if (power != 1)
                        {
                            break;
                        }

                        RegiRdWt.wKey(ComData.regPath, "FanChange", 1);
                        Dispatcher.Invoke(() =>
                        {
                            BtnUiStatus(Mode);
                            Recordflag(false);
                            SetKey(Mode, false);
                            Execute_func(6, 0, "QUIET", "", RegiRdWt.gKeyI(ComData.regPath, "PREPOWER"));

                            RegiRdWt.wKey(ComData.regPath, "FanMode", 2);
                            Recordflag(true);
                        });
                        RegiRdWt.wKey(ComData.regPath, "FanChange", 0);
                        break;
                    case 5:
                        RegiRdWt.wKey(ComData.regPath, "FanChange", 0);
                        Dispatcher.Invoke(() =>
                        {
                            BtnUiStatus(Mode);
                            Recordflag(false);
                            SetKey(Mode, false);
                            Execute_func(6, 0, "QUIET", "", RegiRdWt.gKeyI(ComData.regPath, "PREPOWER"));
                            RegiRdWt.wKey(ComData.regPath, "FanMode", 2);
                            Recordflag(true);
                        });
                        RegiRdWt.wKey(ComData.regPath, "FanChange", 1);
                        break;
                    case 6:
                        // Mode 6 is the AC quiet mode and is skipped on DC, in the same way Mode 4
                        // is skipped on AC.
                        if (power != 0)
                        {
                            break;
                        }

                        RegiRdWt.wKey(ComData.regPath, "FanChange", 0);
                        Dispatcher.Invoke(() =>
                        {
                            BtnUiStatus(Mode);
                            Recordflag(false);
                            SetKey(Mode, false);
                            Execute_func(6, 0, "QUIET", "", RegiRdWt.gKeyI(ComData.regPath, "PREPOWER"));
                            RegiRdWt.wKey(ComData.regPath, "FanMode", 2);
                            Recordflag(true);
                        });
                        RegiRdWt.wKey(ComData.regPath, "FanChange", 1);
                        break;
                    case 7:
                        RegiRdWt.wKey(ComData.regPath, "FanChange", 0);
                        Dispatcher.Invoke(() =>
                        {
                            BtnUiStatus(Mode);
                            Recordflag(false);
                            SetKey(Mode, false);
                            // Because of the correction above, power is always 1 here, so pre_cpu
                            // ends up as 8.
                            if (power == 0) pre_cpu = DB20 ? 3 : 4;
                            else if (power == 1) pre_cpu = 8;
                            if (!FirstTime)
                            {
                                // RecordPowerMode is false only around this call on later runs.
                                // The first-load call below leaves it unchanged.
                                RecordPowerMode = false;//dialog 訊息用的記錄所
                                Execute_func(pre_cpu, 0, "", "", 1);//OEM 壓到fan吵但沒開啟boost DC AP以前也都是這樣做
                                RecordPowerMode = true;
                            }
                            else if (FirstTime)//為了防止boost UI Day6的關係
                            {
                                Execute_func(pre_cpu, 0, "", "", 1);//pre cpu 因為第一次進來load Aiboost時 pre cpu還沒得到數值
                            }
                            Recordflag(true);
                        });
                        RegiRdWt.wKey(ComData.regPath, "FanChange", 1);
                        break;
                    default:
                        break;
                }
            }
            // Both branches end here, including the cases that stop early with break.
            AiBoostStatusFor2p0(Mode);
            //Account for eco fan
            BoostChange(0);
        }

        #endregion 

        #region xceleratoe-app method

        /// <summary>
        /// Only reacts to BtnAIMsgOpen. If any of the three linked message panels is showing, it
        /// moves to page "3" first. It then hides all five message elements.
        /// </summary>
        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            if (((Button)sender).Name == "BtnAIMsgOpen")
            {
                if (XcaMsg.Visibility == Visibility.Visible || ColorProfilesMsg.Visibility == Visibility.Visible || UpdateCenterMsg.Visibility == Visibility.Visible)
                {
                    PageChange("3");
                }
                AiMsgTxt.Visibility = Visibility.Hidden;
                XcaMsg.Visibility = Visibility.Hidden;
                ColorProfilesMsg.Visibility = Visibility.Hidden;
                AiMsg.Visibility = Visibility.Hidden;
                UpdateCenterMsg.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Makes the normal mode the current one and turns off an active boost. true selects Mode 0
        /// with the 99, 99 call, and also saves FanMode 1 and AiMode. false selects Mode 7 with the
        /// pre_cpu call and writes neither key. Both write FanChange 0 before and 1 after.
        /// </summary>
        private void LoadDefalutMode(bool value)
        {
            Dispatcher.Invoke(() =>
            {
                if (value)
                {
                    RegiRdWt.wKey(ComData.regPath, "FanChange", 0);
                    Mode = 0;
                    OsdAdjust(10);
                    if (boost)
                    {
                        boost = false;
                        checkin.Stop();
                    }
                    Recordflag(false);
                    SetKey(Mode, false);
                    if (!FirstTime)
                    {
                        // On the first load the mode is chosen and keyed, but no power call is
                        // made in this branch.
                        Execute_func(99, 99, "NORMAL", "", RegiRdWt.gKeyI(ComData.regPath, "PREPOWER"));
                    }
                    RegiRdWt.wKey(ComData.regPath, "FanMode", 1);
                    Recordflag(true);
                    RegiRdWt.wKey(ComData.regPath, "AiMode", Mode);
                    RegiRdWt.wKey(ComData.regPath, "FanChange", 1);

                }
                else if (!value)
                {
                    RegiRdWt.wKey(ComData.regPath, "FanChange", 0);
                    Mode = 7;
                    OsdAdjust(10);
                    if (boost)
                    {
                        boost = false;
                        checkin.Stop();
                    }
                    Recordflag(false);
                    SetKey(Mode, false);
                    if (power == 0) pre_cpu = DB20 ? 3 : 4;
                    else if (power == 1) pre_cpu = 8;
                    if (!FirstTime)
                    {
                        RecordPowerMode = false;
                        Execute_func(pre_cpu, 0, "NORMAL", "", 1);//為了防止boost UI Day6的關係
                        RecordPowerMode = true;
                    }
                    else if (FirstTime)//為了防止boost UI Day6的關係
                    {
                        Execute_func(pre_cpu, 0, "", "NORMAL", 1);//pre cpu 因為第一次進來loadaiboost時 pre cpu還沒得到數值
                    }
                    Recordflag(true);
                    RegiRdWt.wKey(ComData.regPath, "FanChange", 1);
                }
            });
        }

        #endregion

        #region Dynamic refresh rate

        /// <summary>
        /// Holds the backlight value for one countdown when it is switched on. This happens only
        /// with dynamic refresh rate and keyboard power saving on, under the older scheme
        /// (bNewKbPowerSaving 0), and not on white-only or three-zone keyboards.
        /// </summary>
        private void DcKeyboardBacklight()
        {
            if (ComData.bDynamicRefreshRate && IsKbPowerSave && ComData.bNewKbPowerSaving == 0 && !ComData.KeyboardValue.OnlyWhite && !ComData.KeyboardValue.ThreeZoneKb)
            {
                Recordflag(false);
                // Element 1 of the AC key array (Dkey) or the DC key array (Dckey) is converted,
                // so a stored 3 gives 70.
                kblightvalue = (power == 0) ? RecordConvertValue(Dkey[1]) : RecordConvertValue(Dckey[1]);
                // The timer is stopped first so that each call starts a new countdown.
                if (DcKbLight.IsEnabled) DcKbLight.Stop();//備援 RedStone 2
                DcKbLight.Start();
                Recordflag(true);
            }
        }

        /// <summary>
        /// A one-shot tick: it clears the backlight value and stops the timer, so the value set by
        /// DcKeyboardBacklight lasts a single interval.
        /// </summary>
        private void DcKbLight_Tick(object sender, EventArgs e)
        {
            Recordflag(false);
            kblightvalue = 0;
            DcKbLight.Stop();
            Recordflag(true);
        }

        #endregion

        //------------------------------------------------------------------------------------------------
        // extra method

        public void DisabledAllResource()
        {
            // Stops each timer and drops it, then saves the AC and DC brightness. Afterwards
            // checkin is null, and FanResetAiMode, LoadAiFunction and the other callers of
            // checkin.Stop() use it without a null check.
            if (checkin != null)
            {
                checkin.Stop();
                checkin = null;
            }
            if (AscAdjust != null)
            {
                AscAdjust.Stop();
                AscAdjust = null;
            }
            if (AscAdjustBrightness != null)
            {
                AscAdjustBrightness.Stop();
                AscAdjustBrightness = null;
            }
            if (DcKbLight != null)
            {
                DcKbLight.Stop();
                DcKbLight = null;

            }
            if (BrightnessAdjust != null)
            {
                BrightnessAdjust.Stop();
                BrightnessAdjust = null;
            }

            CPOWERAPI.RecordBrightnessValue(acBrightness, dcBrightness);

        }
        /// <summary>
        /// sender carries an int fan status. Values of 10 or more only update the fan buttons,
        /// after 10 is taken off, so 13 shows status 3. Values below 10 first drop AI mode and,
        /// without AiNexus, apply normal power, so 3 resets and then shows status 3.
        /// </summary>
        public void GeneralFanControl(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                int value = Convert.ToInt32(sender);
                if (value >= 10) 
                { 
                    value -= 10; 
                }
                else
                {
                    FanResetAiMode();
                    if (!ComData.NbCapabilities.AiNexus) Execute_func(4, 0, "NORMAL", "", 0);
                }
                AiCenterFanUIStatus(value);
            });
        }

        #region Ai center event

        /// <summary>
        /// Opens the settings page for the pressed button. Button names not listed here are
        /// ignored.
        /// </summary>
        private void AiCenterSettingClicked(object sender, RoutedEventArgs e)
        {
            string senderName = ((Button)sender).Name;
            switch (senderName)
            {
                case "BtnAiPowerSetting":
                    PageChange("Power");
                    break;

                case "BtnAiBoostSetting":
                    PageChange("Boost");
                    break;

                case "BtnAiCreatorSetting":
                    PageChange("Creator");
                    break;

                case "BtnFanControlSetting":
                    PageChange("4");
                    break;
            }
        }

        /// <summary>
        /// Each fan button writes its code to the registry and then drops AI mode. Eco and normal
        /// write to FanMode on AC or FanModeDC on DC, with values 2 and 3. Power and turbo fan act
        /// only on AC, writing FanMode 1 and 4. On DC they only open the tooltip that AiPowerStatus
        /// filled with AcMsg.
        /// </summary>
        private void AiCenterFanClicked(object sender, RoutedEventArgs e)
        {
            Button senderName = (Button)sender;
            bool isFanValueChanged = false;

            string powerMode = power == 0
                ? "FanMode"
                : "FanModeDC";
            switch (senderName.Name)
            {
                case "AiBtnEcoFan":
                    if (power == 1) 
                    {
                        // Only Eco fan on DC also writes EcoL 30.
                        RegiRdWt.wKey(ComData.regPath, "EcoL", 30);
                    }

                    FanStatusChange(3);
                    RegiRdWt.wKey(ComData.regPath, "FanChange", 1);
                    RegiRdWt.wKey(ComData.regPath, powerMode, 2);//compareValue,check cycle
                    isFanValueChanged = true;
                    break;
                case "AiBtnNormalFan":
                    FanStatusChange(0);
                    RegiRdWt.wKey(ComData.regPath, "FanChange", 1);
                    RegiRdWt.wKey(ComData.regPath, powerMode, 3);
                    isFanValueChanged = true;
                    break;
                case "AiBtnPowerFan":
                    if (power == 0) 
                    {
                        FanStatusChange(1);
                        RegiRdWt.wKey(ComData.regPath, "FanChange", 1);
                        RegiRdWt.wKey(ComData.regPath, "FanMode", 1);
                        isFanValueChanged = true;
                    }
                    else if (power == 1)
                    {
                        ((ToolTip)((FrameworkElement)sender).ToolTip).IsOpen = true;//做在xaml
                    }
                    break;
                case "AiBtnTurboFan":
                    if (power == 0) 
                    {
                        FanStatusChange(9);
                        RegiRdWt.wKey(ComData.regPath, "FanChange", 1);
                        RegiRdWt.wKey(ComData.regPath, "FanMode", 4);
                        isFanValueChanged = true;
                    } 
                    else if (power == 1)
                    {
                        ((ToolTip)((FrameworkElement)sender).ToolTip).IsOpen = true;
                    }
                    break;
            }
            // A press on DC power or turbo changes nothing, so AI mode is kept.
            if (isFanValueChanged)
            {
                FanResetAiMode();
                AiCenterFanUIStatus(senderName.Name);
            }
        }

        /// <summary>
        /// Any manual fan choice ends AI boost. Mode goes back to the normal mode for the source (0
        /// on AC, 7 on DC), is keyed and saved as AiMode, and the 2.0 status and BoostChange(0) are
        /// refreshed. checkin must still be set at this point.
        /// </summary>
        private void FanResetAiMode()
        {
            boost = false;
            DrDB.Dr_DB = null;
            executeCHK = false;
            nameNow = null;
            nameNowCHK = null;
            checkin.Stop();
            Recordflag(false);
            Mode = power == 0 ? 0 : 7;
            SetKey(Mode, false);
            BtnUiStatus(Mode);
            Recordflag(true);
            RegiRdWt.wKey(ComData.regPath, "AiMode", Mode);
            AiBoostStatusFor2p0(Mode);
            BoostChange(0);
        }

        #endregion

        #region DC AP tooltip Event
        //toolTip Event
        private void AiToogleDC_Click(object sender, RoutedEventArgs e)
        {
            ((ToolTip)((FrameworkElement)sender).ToolTip).IsOpen = true;
        }

        /// <summary>
        /// The DC toggle opens its tooltip on hover as well as on click.
        /// </summary>
        private void AiToogleDC_MouseEnter(object sender, MouseEventArgs e)
        {
            ((ToolTip)((FrameworkElement)sender).ToolTip).IsOpen = true;
        }

        private void AiToogleDC_MouseLeave(object sender, MouseEventArgs e)
        {
            ((ToolTip)((FrameworkElement)sender).ToolTip).IsOpen = false;
        }

        /// <summary>
        /// Fan tooltips are handled here only on DC, where AiPowerStatus sets them to AcMsg. On AC
        /// they keep the button text.
        /// </summary>
        private void AiBtnFan_MouseLeave(object sender, MouseEventArgs e)
        {
            if (power == 1)
            {
                ((ToolTip)((FrameworkElement)sender).ToolTip).IsOpen = false;
            }
        }

        private void AiBtnFan_MouseEnter(object sender, MouseEventArgs e)
        {
            if (power == 1)
            {
                ((ToolTip)((FrameworkElement)sender).ToolTip).IsOpen = true;
            }
        }

        /// <summary>
        /// While the pointer is over the Eco fan button on DC, ComData.DcEcoFanClick is true.
        /// Leaving the button clears it.
        /// </summary>
        private void AiBtnEcoFan_MouseEnter(object sender, MouseEventArgs e)
        {
            if (power == 1)
            {
                ComData.DcEcoFanClick = true;
            }
        }

        private void AiBtnEcoFan_MouseLeave(object sender, MouseEventArgs e)
        {
            if(power == 1)
            {
                ComData.DcEcoFanClick = false;
            }                
        }
        #endregion
    }
}
