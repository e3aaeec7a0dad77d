/*
 * Drives the AI section of the notebook view. Handlers copy values from the shared
 * ComHeader.ComData.AiStatus into this control's fields, show the panel for the current mode and
 * replay that mode's button handler. A separate method sets which fan buttons are enabled. Every
 * handler that touches the UI runs through the Dispatcher and does nothing unless the AiNexus
 * capability flag is set. A fan helper switches to fan mode 3 while storing the registry FANMODE
 * value, and later restores a mode mapped from that stored value.
 */
using CPUOC;
using System;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ucNotebook.Global;
using ucNotebook.Helper;
using UIColors = System.Windows.Media.Colors;
using ucNotebook.Models;
using Windows;
using Color_Setting_Usercontrol;
using Microsoft.Win32;

namespace ucNotebook.Views
{
    /// <summary>
    /// GeneralVD.xaml 的互動邏輯
    /// </summary>
    public partial class GeneralVD : UserControl, INotifyPropertyChanged, BrightnessLightType_Interface
    {
        /*AI area*/
        private void AiCenterFanUIStatus(object value)
        {
            // Dispatcher.Invoke runs the body synchronously on the control's UI thread, so the
            // Button changes are allowed whichever thread calls this method.
            Dispatcher.Invoke(new Action(() =>
            {
                if (ComHeader.ComData.NbCapabilities.AiNexus)
                {
                    // An int code is mapped to a button name here, and a string is used as the
                    // name directly. Ints outside 0–3 end up matching no button, so every listed
                    // button stays enabled. For example, 4 gives "OtherFan" and 7 leaves tag null.
                    string tag = null;
                    if (value is int)
                    {
                        switch ((int)value)
                        {
                            case 0:
                                tag = "AiBtnPowerFan";
                                break;
                            case 1:
                                tag = "AiBtnEcoFan";
                                break;
                            case 2:
                                tag = "AiBtnNormalFan";
                                break;
                            case 3:
                                tag = "AiBtnTurboFan";
                                break;
                            case 4:
                                tag = "OtherFan";
                                break;
                        }
                    }
                    else if (value is string)
                    {
                        tag = Convert.ToString(value);
                    }
                    // The power field decides which buttons are managed. Power 0 covers all four
                    // fan buttons, power 1 only Eco and Normal, and any other value changes no
                    // button.
                    if (power == 0)
                    {
                        var Arr = new[] { "AiBtnEcoFan", "AiBtnNormalFan", "AiBtnPowerFan","AiBtnTurboFan" };
                        foreach (var val in Arr)
                        {
                            ((Button)this.FindName(val)).IsEnabled =(val == tag) ? false : true;
                        }
                    }
                    else if (power == 1)
                    {
                        var Arr = new[] { "AiBtnEcoFan", "AiBtnNormalFan" };
                        foreach (var val in Arr)
                        {
                            ((Button)this.FindName(val)).IsEnabled = (val == tag) ? false : true;
                        }
                    }
                }
            }));
        }

        private void BtnOpenStableDiffusion_Click(object sender, RoutedEventArgs e)
        {
            bool fileVaild;
            // When ExecuteDiffusion returns false, both message elements are made visible. When it
            // returns true, the UI is left unchanged.
            fileVaild = Helper.CoreX14.ExecuteDiffusion();
            if (!fileVaild)
            {
                UpdateCenterMsg.Visibility = Visibility.Visible;
                AiMsg.Visibility = Visibility.Visible;
            }
        }

        private void AiBoostStatusFor2p0(int value)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (ComHeader.ComData.NbCapabilities.AiNexus)
                {
                    // Mode 7 has no panel of its own and reuses the Mode0 panel.
                    if (value == 7)
                    {
                        //7 = Default, 0 = NormoalUI-Default
                        value = 0;
                    }
                    var Arr = new[] { "Mode0", "Mode1", "Mode2", "Mode3", "Mode4", "Mode5", "Mode6" };
                    var tag = "Mode" + value.ToString();
                    foreach (var val in Arr)
                    {
                        WrapPanel a = (WrapPanel)this.FindName(val);
                        // Only the panel whose name equals "Mode"+value is shown, and all others
                        // are collapsed. For example, 3 shows Mode3. A value outside 0–7 has no
                        // matching panel, so every panel is collapsed.
                        a.Visibility = (tag == a.Name) ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }));
        }

        public void ReceiveBoostChange(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (ComHeader.ComData.NbCapabilities.AiNexus)
                {
                    // The three fields are copied from the shared AiStatus before the panel and
                    // button handlers run, so those handlers see the new state.
                    boost = ComHeader.ComData.AiStatus.IsOn;
                    BoostEnable = ComHeader.ComData.AiStatus.IsEnabled;
                    Mode = ComHeader.ComData.AiStatus.Mode;
                    AiBoostStatusFor2p0(Mode);
                    // Each mode is replayed by calling its button handler with the button name as
                    // the sender string. Modes 0 and 7 both go to LoadDefalutMode, with true for 0
                    // and false for 7. Other values only update the fields and the panel.
                    switch (Mode)
                    {
                        case 0:
                            LoadDefalutMode(true);
                            break;
                        case 1:
                            BtnAiClick("BtnCreator", new RoutedEventArgs());
                            break;
                        case 2:
                            BtnAiClick("BtnTurbo", new RoutedEventArgs());
                            break;
                        case 3:
                            BtnAiClick("BtnGaming", new RoutedEventArgs());
                            break;
                        case 4:
                            BtnAiClick("BtnBattery", new RoutedEventArgs());
                            break;
                        case 5:
                            BtnAiClick("BtnMeeting", new RoutedEventArgs());
                            break;
                        case 6:
                            BtnAiClick("BtnSilence", new RoutedEventArgs());
                            break;
                        case 7:
                            LoadDefalutMode(false);
                            break;
                    }
                }
            }));
        }

        public void ReceiveBoostToggleChange(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (ComHeader.ComData.NbCapabilities.AiNexus)
                {
                    // The sender carries the toggle state as a number, where 1 means on and
                    // anything else means off. The state is stored before AiToogle_Click runs so
                    // that the handler reads it.
                    boost = Convert.ToInt32(sender) == 1;

                    AiToogle_Click(this, new RoutedEventArgs());
                }
            }));
        }

        public void ReceiveBoostControllerValueChange(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (ComHeader.ComData.NbCapabilities.AiNexus)
                {
                    // Sender 0 refreshes the keyboard effect index and sender 2 refreshes the
                    // keyboard light value. Any other code is ignored.
                    if (Convert.ToInt32(sender) == 0)
                    {
                        kbeffectidx = ComHeader.ComData.AiStatus.KbEffectIdx;
                    }
                    else if (Convert.ToInt32(sender) == 2)
                    {
                        kblightvalue = ComHeader.ComData.AiStatus.KbLightValue;
                    }
                }
            }));
        }

        public void ReceiveModeReset(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (ComHeader.ComData.NbCapabilities.AiNexus)
                {
                    ResetAiModeRegistry();
                }
            }));
        }

        private void ResetAiModeRegistry()
        {
            // The key array is chosen from the shared AiStatus.Mode, following the mapping in the
            // comment below. Only the array for that mode is reloaded with argument 1, and a value
            // outside 0–7 reloads none.
            switch (ComHeader.ComData.AiStatus.Mode)
            {
                //0: default, 1: creator, 2: turbo, 3: gaming, 4: battery, 5: meeting, 6: saving, 7: dc
                case 0:
                    Dkey = BoostRecord.DefaultKeyAry(1);
                    break;
                case 1:
                    Ckey = BoostRecord.CreatorKeyAry(1);
                    break;
                case 2:
                    Tkey = BoostRecord.TurboKeyAry(1);
                    break;
                case 3:
                    Gkey = BoostRecord.GamingKeyAry(1);
                    break;
                case 4:
                    Bkey = BoostRecord.BatteryKeyAry(1);
                    break;
                case 5:
                    Mkey = BoostRecord.MeetingKeyAry(1);
                    break;
                case 6:
                    Skey = BoostRecord.SavingKeyAry(1);
                    break;
                case 7:
                    Dckey = BoostRecord.DcKeyAry(1);
                    break;
            }
            // SetKey receives the control's Mode field, not AiStatus.Mode. The two match only if
            // ReceiveBoostChange has already copied the latest status.
            SetKey(Mode, false);
        }

        /*AI EEPatch*/
        /*FanMode*/
        private void GetPreFanForEePatch(bool val)
        {
            if (val)
            {
                // Fan mode 3 is applied first, and the FANMODE value is then read from the
                // registry into pre_fan for a later restore.
                FanStatusChange(3);
                pre_fan = RegiRdWt.gKeyI(ComHeader.ComData.regPath, "FANMODE");
            }
            else if (!val)
            {
                // A stored FANMODE value that matches no case falls back to mode 0.
                int mode = 0;
                // Registry values are translated into FanStatusChange codes: 1→1, 2→3, 3→0, 4→9,
                // 5→2 and 6→4. For example, a stored 5 restores with FanStatusChange(2).
                switch (pre_fan)
                {
                    case 1:
                        mode = 1;
                        break;
                    case 2:
                        mode = 3;
                        break;
                    case 3:
                        mode = 0;
                        break;
                    case 4:
                        mode = 9;
                        break;
                    case 5:
                        mode = 2;
                        break;
                    case 6:
                        mode = 4;
                        break;
                }
                FanStatusChange(mode);
            }
        }

        private void SetKillerOptimal(Boolean bStatus)
        {
        }

    }
}
