/*
 * Switches the notebook's fan mode and keeps the view, the registry and the performance settings
 * in step. Each mode handler follows one path: write the choice to the registry under
 * ComData.regPath, set currentMode, push it out with FanSendStatus, refresh the buttons and fan
 * controller through FanStatusDisplayAndFunction, then apply a performance level. That level goes
 * through Boost.SetGpu, or through Gen2PerformanceSetting when ComData.NbCapabilities.AiNexus is
 * set. The shared fields currentMode, power (0, or 1 for the DC case) and FanCustom drive every
 * branch. PowerTransistion and RollBackFanRecord replay the recorded mode when power changes, and
 * X7LGpu picks the fan-curve table shown on the drag canvas.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using ucNotebook.Global;
using ucNotebook.Helper;
using ucNotebook.Models;
using ucNotebook.ViewModels;
using ComHeader;
using System.Windows.Automation.Peers;
using System.Windows.Automation;

namespace ucNotebook.Views
{
    public partial class FanControlNb : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Binds the drag canvas to the fan-curve table for currentMode, building default CPU and
        /// GPU tables in _rgbs and _rgbs_gpu the first time Normal, Game or Turbo is shown. Eco
        /// reuses the existing entry at quietIndex. Fixed and Dynamic leave the bound table
        /// unchanged and only affect the duty overlay and the GPU view at the end.
        /// </summary>
        private void X7LGpu()
        {
            if (currentMode == FanMode.Normal)
            {
                // A negative index means this mode's table has not been built yet. Once it is set,
                // later calls skip creation and rebind the same entry, so edits made on the canvas
                // stay in that object.
                if (normalIndex < 0)
                {
                    // The index is taken from the count before the Add, so it equals the new
                    // entry's position. For example, with 3 tables already in _rgbs, normalIndex
                    // becomes 3 and the new table lands at _rgbs[3]. The GPU index is derived the
                    // same way from its own list.
                    normalIndex = _rgbs.Count();
                    normalIndex_gpu = _rgbs_gpu.Count();
                    // Normal and Gaming defaults are added only for model names containing
                    // "aorus", in any letter case.
                    if (ComData.sBiosModelName.ToLower().Contains("aorus"))
                    {
                        // Each raw point is passed through convertX/convertY before it is stored.
                        // The Normal CPU curve has twelve points with X rising from 48 to 92, so
                        // the first stored pair is convertX(48), convertY(25).
                        _rgbs.Add(new FanTableViewModel()
                        {
                            // NORMAL Setting for CPU
                            MyX = convertX(48), MyY = convertY(25),
                            MyX2 = convertX(53), MyY2 = convertY(30),
                            MyX3 = convertX(57), MyY3 = convertY(40),
                            MyX4 = convertX(61), MyY4 = convertY(45),
                            MyX5 = convertX(65), MyY5 = convertY(50),
                            MyX6 = convertX(69), MyY6 = convertY(55),
                            MyX7 = convertX(73), MyY7 = convertY(60),
                            MyX8 = convertX(77), MyY8 = convertY(65),
                            MyX9 = convertX(80), MyY9 = convertY(70),
                            MyX10 = convertX(83), MyY10 = convertY(74),
                            MyX11 = convertX(90), MyY11 = convertY(90),
                            MyX12 = convertX(92), MyY12 = convertY(99)
                        });

                        // The GPU curve goes into the parallel list at normalIndex_gpu and keeps
                        // the same twelve-point shape, ending at convertX(91), convertY(99).
                        _rgbs_gpu.Add(new FanTableViewModel()
                        {
                            // NORMAL Setting for GPU
                            MyX = convertX(50), MyY = convertY(25),
                            MyX2 = convertX(54), MyY2 = convertY(30),
                            MyX3 = convertX(58), MyY3 = convertY(30),
                            MyX4 = convertX(62), MyY4 = convertY(30),
                            MyX5 = convertX(66), MyY5 = convertY(35),
                            MyX6 = convertX(70), MyY6 = convertY(35),
                            MyX7 = convertX(74), MyY7 = convertY(35),
                            MyX8 = convertX(78), MyY8 = convertY(40),
                            MyX9 = convertX(82), MyY9 = convertY(40),
                            MyX10 = convertX(86), MyY10 = convertY(47),
                            MyX11 = convertX(90), MyY11 = convertY(90),
                            MyX12 = convertX(91), MyY12 = convertY(99)
                        });
                    }
                }
                // Both the canvas DataContext and currentTableViewModel point at the same object,
                // so edits on the canvas reach the table that code reads through
                // currentTableViewModel.
                this.dragCanvas.DataContext = _rgbs[normalIndex];
                currentTableViewModel = _rgbs[normalIndex];
            }
            else if (currentMode == FanMode.Game)
            {
                if (gameIndex < 0)
                {
                    // Same lazy pattern as Normal. The Game tables use fifteen points (MyX..MyX15)
                    // rather than twelve.
                    gameIndex = _rgbs.Count();
                    gameIndex_gpu = _rgbs_gpu.Count();
                    if (ComData.sBiosModelName.ToLower().Contains("aorus"))
                    {
                        // CPU Game curve: X steps by 3 from 45 to 81, then jumps to 90 and 92,
                        // while Y climbs from 30 to 99.
                        _rgbs.Add(new FanTableViewModel()
                        {
                            // GAMING Setting for CPU
                            MyX = convertX(45), MyY = convertY(30),
                            MyX2 = convertX(48), MyY2 = convertY(35),
                            MyX3 = convertX(51), MyY3 = convertY(40),
                            MyX4 = convertX(54), MyY4 = convertY(45),
                            MyX5 = convertX(57), MyY5 = convertY(50),
                            MyX6 = convertX(60), MyY6 = convertY(55),
                            MyX7 = convertX(63), MyY7 = convertY(60),
                            MyX8 = convertX(66), MyY8 = convertY(65),
                            MyX9 = convertX(69), MyY9 = convertY(70),
                            MyX10 = convertX(72), MyY10 = convertY(75),
                            MyX11 = convertX(75), MyY11 = convertY(80),
                            MyX12 = convertX(78), MyY12 = convertY(83),
                            MyX13 = convertX(81), MyY13 = convertY(85),
                            MyX14 = convertX(90), MyY14 = convertY(90),
                            MyX15 = convertX(92), MyY15 = convertY(99)
                        });

                        // GPU Game curve: Y holds at plateaus (30, 35, 40, 60), then rises through
                        // 70 and 95 to 99 at X 91.
                        _rgbs_gpu.Add(new FanTableViewModel()
                        {
                            // GAMING Setting for GPU
                            MyX = convertX(50), MyY = convertY(30),
                            MyX2 = convertX(54), MyY2 = convertY(30),
                            MyX3 = convertX(57), MyY3 = convertY(30),
                            MyX4 = convertX(60), MyY4 = convertY(35),
                            MyX5 = convertX(63), MyY5 = convertY(35),
                            MyX6 = convertX(66), MyY6 = convertY(35),
                            MyX7 = convertX(69), MyY7 = convertY(40),
                            MyX8 = convertX(72), MyY8 = convertY(40),
                            MyX9 = convertX(75), MyY9 = convertY(40),
                            MyX10 = convertX(78), MyY10 = convertY(60),
                            MyX11 = convertX(81), MyY11 = convertY(60),
                            MyX12 = convertX(83), MyY12 = convertY(60),
                            MyX13 = convertX(86), MyY13 = convertY(70),
                            MyX14 = convertX(90), MyY14 = convertY(95),
                            MyX15 = convertX(91), MyY15 = convertY(99)
                        });
                    }
                }
                this.dragCanvas.DataContext = _rgbs[gameIndex];
                currentTableViewModel = _rgbs[gameIndex];
            }
            else if (currentMode == FanMode.Turbo)
            {
                if (turboIndex < 0)
                {
                    // Unlike Normal and Game, the Turbo defaults are added without the model-name
                    // check, so on any model this entry exists once Turbo is first shown.
                    turboIndex = _rgbs.Count();
                    turboIndex_gpu = _rgbs_gpu.Count();
                    // Fifteen-point CPU Turbo curve. It starts at convertX(50), convertY(30), and
                    // its last two points match the GPU Turbo curve.
                    _rgbs.Add(new FanTableViewModel()
                    {
                        // TURBO Setting for CPU
                        MyX = convertX(50), MyY = convertY(30),
                        MyX2 = convertX(54), MyY2 = convertY(35),
                        MyX3 = convertX(57), MyY3 = convertY(40),
                        MyX4 = convertX(60), MyY4 = convertY(45),
                        MyX5 = convertX(63), MyY5 = convertY(50),
                        MyX6 = convertX(66), MyY6 = convertY(55),
                        MyX7 = convertX(69), MyY7 = convertY(60),
                        MyX8 = convertX(72), MyY8 = convertY(65),
                        MyX9 = convertX(75), MyY9 = convertY(70),
                        MyX10 = convertX(78), MyY10 = convertY(75),
                        MyX11 = convertX(81), MyY11 = convertY(80),
                        MyX12 = convertX(83), MyY12 = convertY(85),
                        MyX13 = convertX(86), MyY13 = convertY(85),
                        MyX14 = convertX(90), MyY14 = convertY(95),
                        MyX15 = convertX(91), MyY15 = convertY(99)
                    });

                    // The GPU Turbo points are identical to the GPU Game points above.
                    _rgbs_gpu.Add(new FanTableViewModel()
                    {
                        // TURBO Setting for GPU
                        MyX = convertX(50), MyY = convertY(30),
                        MyX2 = convertX(54), MyY2 = convertY(30),
                        MyX3 = convertX(57), MyY3 = convertY(30),
                        MyX4 = convertX(60), MyY4 = convertY(35),
                        MyX5 = convertX(63), MyY5 = convertY(35),
                        MyX6 = convertX(66), MyY6 = convertY(35),
                        MyX7 = convertX(69), MyY7 = convertY(40),
                        MyX8 = convertX(72), MyY8 = convertY(40),
                        MyX9 = convertX(75), MyY9 = convertY(40),
                        MyX10 = convertX(78), MyY10 = convertY(60),
                        MyX11 = convertX(81), MyY11 = convertY(60),
                        MyX12 = convertX(83), MyY12 = convertY(60),
                        MyX13 = convertX(86), MyY13 = convertY(70),
                        MyX14 = convertX(90), MyY14 = convertY(95),
                        MyX15 = convertX(91), MyY15 = convertY(99)
                    });
                }
                this.dragCanvas.DataContext = _rgbs[turboIndex];
                currentTableViewModel = _rgbs[turboIndex];
            }
            else if (currentMode == FanMode.Eco)
            {
                // Eco also rebinds rgbGrid, which no other branch here does. It relies on
                // quietIndex already pointing at a valid entry, since no Eco table is created
                // here.
                this.rgbGrid.DataContext = _rgbs[quietIndex];
                this.dragCanvas.DataContext = _rgbs[quietIndex];
                currentTableViewModel = _rgbs[quietIndex];
            }
            // Exactly one of the two duty overlays is visible: fixedDuty in Fixed mode,
            // fixedDutyNot in every other mode.
            if (currentMode == FanMode.Fixed)
            {
                fixedDuty.Opacity = 1;
                fixedDutyNot.Opacity = 0;
            }
            else
            {
                fixedDuty.Opacity = 0;
                fixedDutyNot.Opacity = 1;
            }
            // The GPU sub-view is told the same mode, then redraws its custom fan line for it.
            UcMyGpu.switchViewMode(currentMode);
            UcMyGpu.DrawCustomFanLine(currentMode);
        }
        /// <summary>
        /// Restores the fan mode recorded in the registry for the present power state. If it
        /// differs from currentMode, the method replays it through the matching handler; otherwise
        /// it reapplies the current mode.
        /// </summary>
        private void RollBackFanRecord()
        {
            int iFanModeRecord;
            // This reads the field power, not the parameter of PowerTransistion, so the field must
            // already hold the new state. AC records live under FanMode and DC records under
            // FanModeDC, matching the keys written by EcoFanFunction and btnNormalClicked.
            if (power == 0)
            {
                iFanModeRecord = RegiRdWt.gKeyI(ComData.regPath, "FanMode");
            }
            else
            {
                iFanModeRecord = RegiRdWt.gKeyI(ComData.regPath, "FanModeDC");
                // On DC only Eco and Normal are kept, and any other record falls back to Normal.
                // This keeps the dispatch below away from the Game, Turbo and custom handlers,
                // which under AiNexus with power 1 would only open a tooltip. Other non-zero power
                // values are not remapped.
                if (power == 1
                    && iFanModeRecord != (int)FanModeIndex.FanMode_Eco
                    && iFanModeRecord != (int)FanModeIndex.FanMode_Normail)
                {
                    iFanModeRecord = (int)FanModeIndex.FanMode_Normail;
                }

            }
            FanMode fmCurrentMode;
            // Translates the stored index into a FanMode only so it can be compared with
            // currentMode. Values outside the six known records count as Normal.
            switch (iFanModeRecord)
            {
                case (int)FanModeIndex.FanMode_Normail: //Normail
                    fmCurrentMode = FanMode.Normal;
                    break;
                case (int)FanModeIndex.FanMode_Eco: //Eco
                    fmCurrentMode = FanMode.Eco;
                    break;
                case (int)FanModeIndex.FanMode_Gaming: //Game
                    fmCurrentMode = FanMode.Game;
                    break;
                case (int)FanModeIndex.FanMode_Turbo: //Turbo
                    fmCurrentMode = FanMode.Turbo;
                    break;
                case (int)FanModeIndex.FanMode_CustomDynamic: //Custom Mode
                    fmCurrentMode = FanMode.Dynamic;
                    break;
                case (int)FanModeIndex.FanMode_CustomFixed: //Custom Mode
                    fmCurrentMode = FanMode.Fixed;
                    break;
                default:
                    fmCurrentMode = FanMode.Normal;
                    break;
            }
            // When the modes differ, the whole handler runs, including its registry writes,
            // FanSendStatus and performance call. The early return then skips the reapply below,
            // which that handler has already done.
            if (fmCurrentMode != currentMode) //Check Switch Mode by AC
            {
                // Eco is replayed through EcoFanFunction rather than btnEcoClicked. That skips the
                // EcoL write btnEcoClicked makes on DC.
                switch (iFanModeRecord)
                {
                    case (int)FanModeIndex.FanMode_Normail:
                        btnNormalClicked(this, new RoutedEventArgs());
                        break;
                    case (int)FanModeIndex.FanMode_Eco:
                        EcoFanFunction();
                        break;
                    case (int)FanModeIndex.FanMode_Gaming:
                        btnGameClicked(this, new RoutedEventArgs());
                        break;
                    case (int)FanModeIndex.FanMode_Turbo:
                        btnTurboClicked(this, new RoutedEventArgs());
                        break;
                    case (int)FanModeIndex.FanMode_CustomDynamic:
                        DynamicBox_Click(this, new RoutedEventArgs());
                        break;
                    case (int)FanModeIndex.FanMode_CustomFixed:
                        FixedBox_Click(this, new RoutedEventArgs());
                        break;
                }
                return;
            }
            // Same mode as before: reapply the performance level for the new power state and
            // refresh the buttons, without writing the registry.
            Gen2PerformanceSetting();
            FanStatusDisplayAndFunction();
        }
        /// <summary>
        /// Reacts to a power-state change; it only does anything when AiNexus is set. FirstTag
        /// separates the first call, which adjusts the current mode in place, from later calls,
        /// which restore the mode recorded per power state. FirstTag is cleared at the end, so the
        /// first branch runs once.
        /// </summary>
        public void PowerTransistion(int power)
        {
            if (ComData.NbCapabilities.AiNexus)
            {
                if (!FirstTag)
                {
                    // The parameter power shadows the field of the same name. Here the branches
                    // test the parameter, while the methods called below read the field.
                    if (power == 0)
                    {
                        // Power 0: GPU sensing restarts, and the Game, Turbo and Custom buttons
                        // get back their plain tags, with the button text as the tooltip. The
                        // recorded AC mode is restored afterwards.
                        GpuSensor.Start();
                        this.btnGame.Tag = "gaming";
                        ((btnGame.ToolTip as System.Windows.Controls.ToolTip)).Content =
                            this.btnGame.Content;
                        this.btnTurbo.Tag = "turbo";
                        ((btnTurbo.ToolTip as System.Windows.Controls.ToolTip)).Content =
                            this.btnTurbo.Content;
                        this.btnCustom.Tag = "custom";
                        ((btnCustom.ToolTip as System.Windows.Controls.ToolTip)).Content =
                            this.btnCustom.Content;
                        RollBackFanRecord();
                    }
                    else if (power == 1)
                    {
                        // Power 1: sensing stops and the DC record is restored first. The three
                        // buttons then get DC tags and AcMsg as tooltip. They stay enabled because
                        // WPF sends no mouse or click events to disabled controls, and the click
                        // and hover handlers need those events to open that tooltip.
                        GpuSensor.Stop();
                        RollBackFanRecord();
                        this.btnGame.Tag = "gamingDC";
                        btnGame.IsEnabled = true;
                        ((btnGame.ToolTip as System.Windows.Controls.ToolTip)).Content =
                            this.AcMsg;
                        this.btnTurbo.Tag = "turboDC";
                        btnTurbo.IsEnabled = true;
                        ((btnTurbo.ToolTip as System.Windows.Controls.ToolTip)).Content =
                            this.AcMsg;
                        this.btnCustom.Tag = "customDC";
                        btnCustom.IsEnabled = true;
                        ((btnCustom.ToolTip as System.Windows.Controls.ToolTip)).Content =
                            this.AcMsg;
                    }
                }
                else if (FirstTag)
                {
                    // On the first call with power 0, only the tags and tooltips are reset.
                    // GpuSensor is not started and the registry is not read.
                    if (power == 0)
                    {
                        this.btnGame.Tag = "gaming";
                        ((btnGame.ToolTip as System.Windows.Controls.ToolTip)).Content =
                            this.btnGame.Content;
                        this.btnTurbo.Tag = "turbo";
                        ((btnTurbo.ToolTip as System.Windows.Controls.ToolTip)).Content =
                            this.btnTurbo.Content;
                        this.btnCustom.Tag = "custom";
                        ((btnCustom.ToolTip as System.Windows.Controls.ToolTip)).Content =
                            this.btnCustom.Content;
                    }
                    else if (power == 1)
                    {
                        GpuSensor.Stop();
                        // On the first DC call, any mode other than Normal or Eco is replaced with
                        // Normal. A mode that is already allowed just gets its performance level
                        // and display reapplied.
                        if (currentMode != FanMode.Normal && currentMode != FanMode.Eco)
                        {
                            btnNormalClicked(this, new RoutedEventArgs());
                        }
                        else
                        {
                            Gen2PerformanceSetting();
                            FanStatusDisplayAndFunction();
                        }
                        this.btnGame.Tag = "gamingDC";
                        btnGame.IsEnabled = true;
                        ((btnGame.ToolTip as System.Windows.Controls.ToolTip)).Content =
                            this.AcMsg;
                        this.btnTurbo.Tag = "turboDC";
                        btnTurbo.IsEnabled = true;
                        ((btnTurbo.ToolTip as System.Windows.Controls.ToolTip)).Content =
                            this.AcMsg;
                        this.btnCustom.Tag = "customDC";
                        btnCustom.IsEnabled = true;
                        ((btnCustom.ToolTip as System.Windows.Controls.ToolTip)).Content =
                            this.AcMsg;
                    }
                    // Runs on both first-call branches, so the outside receiver gets the mode even
                    // when nothing changed it.
                    FanSendStatus(currentMode);
                }
                FirstTag = false;
            }
        }

        /// <summary>
        /// Selects Game mode. Under AiNexus on power 1 the click only opens the button's tooltip,
        /// which carries AcMsg there, and returns without touching the registry or currentMode.
        /// </summary>
        private void btnGameClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ComData.NbCapabilities.AiNexus && power == 1)
            {
                ((sender as Control).ToolTip as ToolTip).IsOpen = true;
                return;
            }
            // Always writes the FanMode key, never FanModeDC, because this path cannot run on
            // AiNexus DC.
            creg.BlueWrite(ComData.regPath, "FanMode", (int)FanModeIndex.FanMode_Gaming);
            creg.BlueWrite(ComData.regPath, "FanChange", 1);
            // FanEffectAiStatus(0) is called before the new mode is set, as in every mode handler
            // in this file.
            FanEffectAiStatus(0);
            currentMode = FanMode.Game;
            FanSendStatus(currentMode);
            FanStatusDisplayAndFunction();
            // Without AiNexus, Game and Turbo pass 1 to Boost.SetGpu, while Eco, Normal and both
            // custom modes pass 0. With AiNexus the level comes from Gen2PerformanceSetting
            // instead.
            if (!ComData.NbCapabilities.AiNexus)
            {
                Boost.SetGpu(1, false);
            }
            else if (ComData.NbCapabilities.AiNexus)
            {
                Gen2PerformanceSetting();
            }
        }

        /// <summary>
        /// Eco is never blocked on DC. On power 1 the EcoL value 30 is written as a DWord before
        /// the shared Eco path runs.
        /// </summary>
        private void btnEcoClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (power == 1)
                RegiRdWt.wKey(
                    ComData.regPath,
                    "EcoL",
                    30,
                    RegistryValueKind.DWord
                );
            EcoFanFunction();
        }

        /// <summary>
        /// While the pointer is over the Eco button on power 1, ComData.DcEcoFanClick is true; the
        /// MouseLeave handler clears it again. On power 0 the flag is left as it is.
        /// </summary>
        private void btnEco_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (power == 1)
                ComData.DcEcoFanClick = true;
        }

        private void btnEco_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (power == 1)
                ComData.DcEcoFanClick = false;
        }

        /// <summary>
        /// Shared Eco path for the button and for RollBackFanRecord. FanChange is set to 1 before
        /// the mode record is written.
        /// </summary>
        private void EcoFanFunction()
        {
            creg.BlueWrite(ComData.regPath, "FanChange", 1);
            string FanModeRegKeyString = "FanMode";
            // Under AiNexus the DC choice is recorded under FanModeDC, so AC and DC each keep
            // their own last mode for RollBackFanRecord. Without AiNexus, FanMode is written even
            // on DC.
            if (ComData.NbCapabilities.AiNexus && power == 1)
            {
                FanModeRegKeyString = "FanModeDC";
            }
            creg.BlueWrite(ComData.regPath, FanModeRegKeyString, (int)FanModeIndex.FanMode_Eco);
            FanEffectAiStatus(0);
            currentMode = FanMode.Eco;
            FanSendStatus(currentMode);
            FanStatusDisplayAndFunction();
            if (!ComData.NbCapabilities.AiNexus)
            {
                Boost.SetGpu(0, false);
            }
            else if (ComData.NbCapabilities.AiNexus)
            {
                Gen2PerformanceSetting();
            }
        }

        /// <summary>
        /// Normal is allowed on every power state and uses the same AC/DC key choice as Eco. This
        /// is also the handler PowerTransistion and RollBackFanRecord call when they force a DC
        /// fallback.
        /// </summary>
        private void btnNormalClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            creg.BlueWrite(ComData.regPath, "FanChange", 1);
            string FanModeRegKeyString = "FanMode";
            if (ComData.NbCapabilities.AiNexus && power == 1)
            {
                FanModeRegKeyString = "FanModeDC";
            }
            creg.BlueWrite(
                ComData.regPath,
                FanModeRegKeyString,
                (int)FanModeIndex.FanMode_Normail
            );
            FanEffectAiStatus(0);
            currentMode = FanMode.Normal;
            FanSendStatus(currentMode);
            FanStatusDisplayAndFunction();
            if (!ComData.NbCapabilities.AiNexus)
            {
                Boost.SetGpu(0, false);
            }
            else if (ComData.NbCapabilities.AiNexus)
            {
                Gen2PerformanceSetting();
            }
        }

        /// <summary>
        /// Turbo follows the Game handler step for step: it is blocked with a tooltip on AiNexus
        /// DC, and on other systems it passes 1 to Boost.SetGpu. Here FanChange is written before
        /// FanMode.
        /// </summary>
        private void btnTurboClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ComData.NbCapabilities.AiNexus && power == 1)
            {
                ((sender as Control).ToolTip as ToolTip).IsOpen = true;
                return;
            }
            creg.BlueWrite(ComData.regPath, "FanChange", 1);
            creg.BlueWrite(ComData.regPath, "FanMode", (int)FanModeIndex.FanMode_Turbo);
            FanEffectAiStatus(0);
            currentMode = FanMode.Turbo;
            FanSendStatus(currentMode);
            FanStatusDisplayAndFunction();
            if (!ComData.NbCapabilities.AiNexus)
            {
                Boost.SetGpu(1, false);
            }
            else if (ComData.NbCapabilities.AiNexus)
            {
                Gen2PerformanceSetting();
            }
        }

        /// <summary>
        /// Opens the custom mode last chosen through the check boxes: FanCustom 1 selects Fixed and
        /// 0 selects Dynamic. For any other value the method writes no mode record and leaves
        /// currentMode as it was, but it still sends status and refreshes.
        /// </summary>
        private void btnCustomClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ComData.NbCapabilities.AiNexus && power == 1)
            {
                ((sender as Control).ToolTip as ToolTip).IsOpen = true;
                return;
            }
            creg.BlueWrite(ComData.regPath, "FanChange", 1);
            FanEffectAiStatus(0);
            if (FanCustom == 1)
            {
                creg.BlueWrite(
                    ComData.regPath,
                    "FanMode",
                    (int)FanModeIndex.FanMode_CustomFixed
                );
                currentMode = FanMode.Fixed;
            }
            else if (FanCustom == 0)
            {
                creg.BlueWrite(
                    ComData.regPath,
                    "FanMode",
                    (int)FanModeIndex.FanMode_CustomDynamic
                );
                currentMode = FanMode.Dynamic;
            }
            FanSendStatus(currentMode);
            FanStatusDisplayAndFunction();
            if (!ComData.NbCapabilities.AiNexus)
            {
                Boost.SetGpu(0, false);
            }
            else if (ComData.NbCapabilities.AiNexus)
            {
                Gen2PerformanceSetting();
            }
        }

        /// <summary>
        /// Chooses fixed custom mode. IsFanCustom and FanCustom are both set to 1, so a later
        /// btnCustomClicked and a restart reopen Fixed. No AiNexus DC check is made here.
        /// </summary>
        private void FixedBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            creg.BlueWrite(ComData.regPath, "FanChange", 1);
            FanEffectAiStatus(0);
            creg.BlueWrite(ComData.regPath, "FanMode", (int)FanModeIndex.FanMode_CustomFixed);
            creg.BlueWrite(ComData.regPath, "IsFanCustom", 1);
            FanCustom = 1;
            currentMode = FanMode.Fixed;
            FanSendStatus(currentMode);
            FanStatusDisplayAndFunction();
            if (!ComData.NbCapabilities.AiNexus)
            {
                Boost.SetGpu(0, false);
            }
            else if (ComData.NbCapabilities.AiNexus)
            {
                Gen2PerformanceSetting();
            }
        }

        /// <summary>
        /// Mirror of FixedBox_Click for dynamic custom mode: IsFanCustom and FanCustom are set to
        /// 0, which btnCustomClicked maps back to Dynamic.
        /// </summary>
        private void DynamicBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            creg.BlueWrite(ComData.regPath, "FanChange", 1);
            FanEffectAiStatus(0);
            creg.BlueWrite(ComData.regPath, "FanMode", (int)FanModeIndex.FanMode_CustomDynamic);
            creg.BlueWrite(ComData.regPath, "IsFanCustom", 0);
            FanCustom = 0;
            currentMode = FanMode.Dynamic;
            FanSendStatus(currentMode);
            FanStatusDisplayAndFunction();
            if (!ComData.NbCapabilities.AiNexus)
            {
                Boost.SetGpu(0, false);
            }
            else if (ComData.NbCapabilities.AiNexus)
            {
                Gen2PerformanceSetting();
            }
        }

        /// <summary>
        /// Hides a mode button's tooltip when the pointer leaves, but only on AiNexus DC. That is
        /// the only case where btnFan_MouseEnter or a click opens it.
        /// </summary>
        private void btnFan_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (ComData.NbCapabilities.AiNexus && power == 1)
            {
                ((sender as Control).ToolTip as ToolTip).IsOpen = false;
            }
        }

        /// <summary>
        /// Shows the tooltip on hover in the same case. On DC, PowerTransistion has set its content
        /// to AcMsg.
        /// </summary>
        private void btnFan_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (ComData.NbCapabilities.AiNexus && power == 1)
            {
                ((sender as Control).ToolTip as ToolTip).IsOpen = true;
            }
        }

        /// <summary>
        /// Maps currentMode to a level passed to both Boost.SetCpu2p0 and Boost.SetGpu2p0: Eco 0,
        /// Normal and both custom modes 1, Game 2, Turbo 3. The CPU call also gets GpuActive, and
        /// both get power.
        /// </summary>
        private void Gen2PerformanceSetting()
        {
            switch (currentMode)
            {
                case FanMode.Eco:
                    Boost.SetCpu2p0(0, GpuActive, power);
                    Boost.SetGpu2p0(0, power);
                    break;
                case FanMode.Normal:
                case FanMode.Fixed:
                case FanMode.Dynamic:
                    Boost.SetCpu2p0(1, GpuActive, power);
                    Boost.SetGpu2p0(1, power);
                    break;
                case FanMode.Game:
                    Boost.SetCpu2p0(2, GpuActive, power);
                    Boost.SetGpu2p0(2, power);
                    break;
                case FanMode.Turbo:
                    Boost.SetCpu2p0(3, GpuActive, power);
                    Boost.SetGpu2p0(3, power);
                    break;
            }
        }

        /// <summary>
        /// Updates the mode buttons and tells the fan controller which mode to run. The button for
        /// the current mode is disabled, so it cannot be chosen again, and the others are enabled.
        /// </summary>
        private void FanStatusDisplayAndFunction()
        {
            switch (currentMode)
            {
                // Game, Turbo, Fixed and Dynamic act only without AiNexus or on AC. On AiNexus DC
                // these cases change no button and call no FanControl method, so only the lines
                // after the switch run.
                case FanMode.Game:
                    if (
                        !ComData.NbCapabilities.AiNexus
                        || (ComData.NbCapabilities.AiNexus && power == 0)
                    )
                    {
                        btnGame.IsEnabled = false;
                        btnEco.IsEnabled = true;
                        btnNormal.IsEnabled = true;
                        btnTurbo.IsEnabled = true;
                        btnCustom.IsEnabled = true;
                        FixedBox.IsEnabled = false;
                        DynamicBox.IsEnabled = false;
                        // Set here and again after the switch. The final assignment is the one
                        // that lasts.
                        EcoActiveBox.SelectedIndex = 0;
                        FanControl.SetFanGaming();
                        FanStatusChange((int)FanModeIndex.FanMode_Gaming);
                        currentMode = FanMode.Game;
                    }
                    break;
                case FanMode.Eco:
                    // Eco and Normal are available on every power state, so their own buttons and
                    // the FanControl call are always updated. Only the Game, Turbo and Custom
                    // buttons depend on the AiNexus and power check.
                    btnEco.IsEnabled = false;
                    btnNormal.IsEnabled = true;
                    if (
                        !ComData.NbCapabilities.AiNexus
                        || (ComData.NbCapabilities.AiNexus && power == 0)
                    )
                    {
                        btnGame.IsEnabled = true;
                        btnTurbo.IsEnabled = true;
                        btnCustom.IsEnabled = true;
                        FixedBox.IsEnabled = false;
                        DynamicBox.IsEnabled = false;
                    }
                    // On DC the Eco selector shows index 1, otherwise 0. The same rule is applied
                    // again after the switch for every mode.
                    EcoActiveBox.SelectedIndex = (power == 1) ? 1 : 0;
                    FanControl.SetFanQuiet();
                    FanStatusChange((int)FanModeIndex.FanMode_Eco);
                    currentMode = FanMode.Eco;
                    break;
                case FanMode.Normal:
                    btnEco.IsEnabled = true;
                    btnNormal.IsEnabled = false;
                    if (
                        !ComData.NbCapabilities.AiNexus
                        || (ComData.NbCapabilities.AiNexus && power == 0)
                    )
                    {
                        btnGame.IsEnabled = true;
                        btnTurbo.IsEnabled = true;
                        btnCustom.IsEnabled = true;
                        FixedBox.IsEnabled = false;
                        DynamicBox.IsEnabled = false;
                    }
                    EcoActiveBox.SelectedIndex = 0;
                    // Normal runs FanControl.SetFanNormal and then reports FanMode_Normail through
                    // FanStatusChange. Each case pairs one FanControl call with its matching
                    // FanStatusChange index.
                    FanControl.SetFanNormal();
                    FanStatusChange((int)FanModeIndex.FanMode_Normail);
                    currentMode = FanMode.Normal;
                    break;
                case FanMode.Turbo:
                    if (
                        !ComData.NbCapabilities.AiNexus
                        || (ComData.NbCapabilities.AiNexus && power == 0)
                    )
                    {
                        btnGame.IsEnabled = true;
                        btnEco.IsEnabled = true;
                        btnNormal.IsEnabled = true;
                        btnTurbo.IsEnabled = false;
                        btnCustom.IsEnabled = true;
                        FixedBox.IsEnabled = false;
                        DynamicBox.IsEnabled = false;
                        EcoActiveBox.SelectedIndex = 0;
                        // Turbo runs the fan controller's SetFanMax.
                        FanControl.SetFanMax();
                        FanStatusChange((int)FanModeIndex.FanMode_Turbo);
                        currentMode = FanMode.Turbo;
                    }
                    break;
                case FanMode.Fixed:
                    if (
                        !ComData.NbCapabilities.AiNexus
                        || (ComData.NbCapabilities.AiNexus && power == 0)
                    )
                    {
                        btnGame.IsEnabled = true;
                        btnEco.IsEnabled = true;
                        btnNormal.IsEnabled = true;
                        btnTurbo.IsEnabled = true;
                        // In both custom modes the Custom button is disabled. The active
                        // sub-mode's box is checked and disabled, and the other box is enabled, so
                        // it is the only way to switch between Fixed and Dynamic.
                        btnCustom.IsEnabled = false;
                        FixedBox.IsEnabled = false;
                        FixedBox.IsChecked = true;
                        DynamicBox.IsEnabled = true;
                        DynamicBox.IsChecked = false;
                        EcoActiveBox.SelectedIndex = 0;
                        FanControl.SetFanCustomFixed();
                        FanStatusChange((int)FanModeIndex.FanMode_CustomFixed);
                        currentMode = FanMode.Fixed;
                    }
                    break;
                case FanMode.Dynamic:
                    if (
                        !ComData.NbCapabilities.AiNexus
                        || (ComData.NbCapabilities.AiNexus && power == 0)
                    )
                    {
                        btnGame.IsEnabled = true;
                        btnEco.IsEnabled = true;
                        btnNormal.IsEnabled = true;
                        btnTurbo.IsEnabled = true;
                        btnCustom.IsEnabled = false;
                        FixedBox.IsEnabled = true;
                        FixedBox.IsChecked = false;
                        DynamicBox.IsEnabled = false;
                        DynamicBox.IsChecked = true;
                        EcoActiveBox.SelectedIndex = 0;
                        // Dynamic runs FanControl.SetFanDeep.
                        FanControl.SetFanDeep();
                        FanStatusChange((int)FanModeIndex.FanMode_CustomDynamic);
                        currentMode = FanMode.Dynamic;
                    }
                    break;
            }
            // Final rule for the Eco selector across all modes: 1 only when power is 1 and the
            // mode is Eco, else 0. For example, DC in Normal gives 0 and DC in Eco gives 1.
            EcoActiveBox.SelectedIndex = (power == 1) ? (currentMode == FanMode.Eco ? 1 : 0) : 0;
            // The no-argument switchViewMode is called after every mode change, including the
            // AiNexus DC cases that changed nothing else.
            switchViewMode();
        }
        /// <summary>
        /// Follows a mode change reported from elsewhere, where sender holds the mode number. The
        /// work runs through Dispatcher.Invoke because it touches WPF controls, which only their
        /// owning thread may change. The caller blocks until it finishes.
        /// </summary>
        public void AcceptFanStatusChange(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                // Codes map as 0 Normal, 1 or 8 Game, 2 Fixed, 3 Eco, 4 Dynamic, 9 Turbo. Any
                // other code keeps currentMode, but the display refresh below still runs.
                switch (Convert.ToInt32(sender))
                {
                    case 0:
                        currentMode = FanMode.Normal;
                        break;

                    case 1:
                    case 8:
                        currentMode = FanMode.Game;
                        break;

                    case 2:
                        currentMode = FanMode.Fixed;
                        break;

                    case 3:
                        currentMode = FanMode.Eco;
                        break;

                    case 4:
                        currentMode = FanMode.Dynamic;
                        break;

                    case 9:
                        currentMode = FanMode.Turbo;
                        break;
                }

                // The mode is only mirrored: no registry value is written and FanSendStatus is not
                // called, unlike the button handlers.
                FanStatusDisplayAndFunction();

                // Only AiNexus systems reapply performance here; the Boost.SetGpu path is not
                // taken.
                if (ComData.NbCapabilities.AiNexus)
                {
                    Gen2PerformanceSetting();
                }
            });
        }

        /// <summary>
        /// Picks which curve point to drag from the text of mySelect. An empty label leaves
        /// dragPointNo unchanged.
        /// </summary>
        private void drawingSurface_MouseLeftButtonDown(
            object sender,
            System.Windows.Input.MouseButtonEventArgs e
        )
        {
            if (mySelect.Content.ToString() == string.Empty)
            {
                return;
            }

            int selectNumber = 0;

            // The number comes after the first character: a three-character label uses the next
            // two characters, for example "#12" gives 12, and any other length uses only the
            // second, for example "#7" gives 7.
            if (mySelect.Content.ToString().Length == 3)
            {
                selectNumber = Convert.ToInt32(mySelect.Content.ToString().Substring(1, 2));
            }
            else
            {
                selectNumber = Convert.ToInt32(mySelect.Content.ToString().Substring(1, 1));
            }

            // Only 0 to 14 is accepted, which covers the fifteen points of the largest tables. An
            // out-of-range number keeps the previous dragPointNo.
            if (selectNumber >= 0 && selectNumber < 15)
            {
                dragPointNo = selectNumber;
            }
        }

        /// <summary>
        /// On release, passes false to dragCanvas.setPointState. dragPointNo is left as it is until
        /// the next press.
        /// </summary>
        private void drawingSurface_MouseLeftButtonUp(
            object sender,
            System.Windows.Input.MouseButtonEventArgs e
        )
        {
            dragCanvas.setPointState(false);
        }
    }
}
