/*
 * Switches the fan-curve panel to currentMode, choosing the path from model flags and the
 * lowercased BIOS model name. Two model families pass the mode to a sub-panel, set only captions,
 * boxes and opacities here, and return early. All other models pick a curve for the mode. Normal
 * and Game come from literal point tables chosen by name, Turbo is a flat line, and Dynamic comes
 * from Service.Helpers.fanTableValues or a default curve. The chosen entry is bound to rgbGrid,
 * dragCanvas and currentTableViewModel before DrawCustomFanLine redraws it, while Fixed turns the
 * stored fixed duty into fixedLineY instead.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ucNotebook.Views
{
    /// <summary>
    /// Interaction logic for FanControlNb.xaml
    /// </summary>
    public partial class FanControlNb : UserControl, INotifyPropertyChanged
    {
        #region Private Method
        /// <summary>
        /// Applies currentMode to the panel. Every control is first reset to one baseline; then,
        /// per model family, the curve for the mode is picked or built, bound and drawn, and the
        /// fixed-speed line is set up. Curves are built on first use and kept in _rgbs, with one
        /// stored index per mode.
        /// </summary>
        private void switchViewMode()
        {
            // Every call starts from the same baseline: all sixteen point markers visible, both
            // curve layers at opacity 1, and the fixed line and mode boxes hidden. The branches
            // below only hide or reveal from here, so a marker hidden for one mode comes back
            // whenever the next mode leaves it alone.
            this.gridBlock.Visibility = Visibility.Visible;
            // gridApply starts hidden. Only the three Dynamic branches below show it again, so
            // every other mode, Fixed included, ends with the apply area out of view.
            this.gridApply.Visibility = Visibility.Hidden;
            // The two sub-panel branches never touch dragCanvas or drawingLines. After this reset,
            // those two layers stay at opacity 1 whenever one of those model families is active,
            // whatever mode was shown before.
            this.dragCanvas.Opacity = 1;
            this.drawingLines.Opacity = 1;
            // Hidden by default. The three Fixed branches are the only places in this method that
            // make dragCanvas2 visible, so any other mode leaves the fixed-speed line out of view.
            this.dragCanvas2.Visibility = Visibility.Hidden;
            // FixedBox and DynamicBox are revealed together, and only by the Fixed and Dynamic
            // branches. The preset modes Normal, Game, Turbo and Eco end with both boxes hidden.
            this.FixedBox.Visibility = Visibility.Hidden;
            this.DynamicBox.Visibility = Visibility.Hidden;
            this.Level_1.Visibility = Visibility.Visible;
            this.Level_2.Visibility = Visibility.Visible;
            this.Level_3.Visibility = Visibility.Visible;
            this.Level_4.Visibility = Visibility.Visible;
            this.Level_5.Visibility = Visibility.Visible;
            this.Level_6.Visibility = Visibility.Visible;
            this.Level_7.Visibility = Visibility.Visible;
            this.Level_8.Visibility = Visibility.Visible;
            this.Level_9.Visibility = Visibility.Visible;
            this.Level_10.Visibility = Visibility.Visible;
            this.Level_11.Visibility = Visibility.Visible;
            this.Level_12.Visibility = Visibility.Visible;
            this.Level_13.Visibility = Visibility.Visible;
            this.Level_14.Visibility = Visibility.Visible;
            this.Level_15.Visibility = Visibility.Visible;
            // After this line no marker is hidden until a branch below decides how many points its
            // curve uses. For example, a curve with 13 points hides Level_14 to Level_16 and
            // leaves the first thirteen on screen.
            this.Level_16.Visibility = Visibility.Visible;

            // These two model families hand the curve to their own sub-panels and return early.
            // Because of that, the fixedDuty opacity pair and the UcMyGpu step at the end of the
            // method never run for them, and the opacity pair is set here instead.
            if (bAero1416Vf)
            {
                // In this branch fixedDuty shows only in Fixed and fixedDutyNot in every other
                // mode. The two opacities are always set as opposites, 1 and 0, so exactly one of
                // the pair is seen.
                if (currentMode == Global.FanMode.Fixed)
                {
                    this.fixedDuty.Opacity = 1;
                    this.fixedDutyNot.Opacity = 0;
                }
                else
                {
                    this.fixedDuty.Opacity = 0;
                    this.fixedDutyNot.Opacity = 1;
                }

                // Fixed and Dynamic share this block. Both set the caption and show the two mode
                // boxes, then split on whether the sub-panel curve or the fixed-speed line is
                // shown.
                if (currentMode == Global.FanMode.Fixed ||
                    currentMode == Global.FanMode.Dynamic)
                {
                    if (currentMode == Global.FanMode.Dynamic)
                    {
                        // FindResource throws when the key is found in no reachable dictionary.
                        // The as cast gives null if the resource is not a string.
                        this.txtFanMode.Text = this.FindResource("strFanDynamic") as string;
                    }
                    else if (currentMode == Global.FanMode.Fixed)
                    {
                        // strFanFixed is looked up the same way as strFanDynamic above. A missing
                        // key throws, and a non-string resource leaves the caption null.
                        this.txtFanMode.Text = this.FindResource("strFanFixed") as string;
                    }

                    // Both boxes are shown in either mode, not only the box that matches
                    // currentMode, so the user sees the two choices side by side.
                    this.FixedBox.Visibility = Visibility.Visible;
                    this.DynamicBox.Visibility = Visibility.Visible;

                    if (currentMode == Global.FanMode.Dynamic)
                    {
                        // gridBlock is hidden in both Dynamic and Fixed. In the preset modes it
                        // keeps the visibility set by the reset at the top.
                        this.gridBlock.Visibility = Visibility.Hidden;
                        this.gridApply.Visibility = Visibility.Visible;
                        // Dynamic on the sub-panel: the curve stays visible and the apply area is
                        // shown.
                        this.UcMyAeroVF.Opacity = 1;
                        this.dragCanvas2.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        // Unlike Dynamic, Fixed hides gridApply as well as gridBlock, so neither
                        // area shows while the fixed-speed line is up.
                        this.gridBlock.Visibility = Visibility.Hidden;
                        this.gridApply.Visibility = Visibility.Hidden;
                        // Fixed on the sub-panel: the curve is faded out and dragCanvas2 carries
                        // the fixed-speed line.
                        this.UcMyAeroVF.Opacity = 0;
                        // dragCanvas2 is made visible only after UcMyAeroVF has been faded to
                        // opacity 0, so the curve and the fixed line are never seen together here.
                        this.dragCanvas2.Visibility = Visibility.Visible;

                        // The stored duty is read again on every switch to Fixed, so a value
                        // changed since the last call is picked up. This method assigns fixedLineY
                        // but does not read it.
                        int fixedDuty = Helper.FanControl.readFanCustomFixed();

                        // Same duty-to-offset rule as the generic branch: 0 maps to 0, 15 maps to
                        // 580, and anything else is 38 per step (duty 3 gives 114).
                        if (fixedDuty == 15)
                        {
                            // 15 is tested first, so it gets 580 rather than the 570 that the
                            // general rule 38 * 15 would give.
                            fixedLineY = 580;
                        }
                        else if (fixedDuty == 0)
                        {
                            fixedLineY = 0;
                        }
                        else
                        {
                            // Any value other than 0 or 15 lands here: duty 7 gives 266 and duty
                            // 10 gives 380. The product is taken as it is, so duty 16 would give
                            // 608.
                            fixedLineY = 38 * fixedDuty;
                        }
                    }


                }
                else
                {
                    // For the preset modes, the sub-panel curve stays visible and only the caption
                    // is changed here.
                    this.UcMyAeroVF.Opacity = 1;
                    // A mode matched by none of the four tests below leaves txtFanMode with
                    // whatever text it had before this call.
                    if (currentMode == Global.FanMode.Eco)
                    {
                        // The key strFanECO is spelled with uppercase ECO, unlike the other keys.
                        // The lookup must match the resource key exactly.
                        this.txtFanMode.Text = this.FindResource("strFanECO") as string;
                    }
                    else if (currentMode == Global.FanMode.Normal)
                    {
                        this.txtFanMode.Text = this.FindResource("strFanNormal") as string;
                    }
                    else if (currentMode == Global.FanMode.Game)
                    {
                        this.txtFanMode.Text = this.FindResource("strFanGame") as string;
                    }
                    else if (currentMode == Global.FanMode.Turbo)
                    {
                        this.txtFanMode.Text = this.FindResource("strFanTurbo") as string;
                    }
                }
                // The sub-panel gets the mode and redraws for every mode, including Fixed, where
                // it sits at opacity 0.
                UcMyAeroVF.switchViewMode(currentMode);
                // This is the sub-panel's own DrawCustomFanLine, which takes the mode, not the
                // parameterless method the generic branch calls on this panel.
                UcMyAeroVF.DrawCustomFanLine(currentMode);
                // The return skips the generic branch and the trailing fixedDuty and UcMyGpu
                // steps, so nothing after this block runs for these models.
                return;
            }
            else if (bSelteviaX5LX7LVf)
            {
                // This branch repeats the structure of the branch above step for step, with
                // UcMyArousX5LX7LVF in place of UcMyAeroVF. It adds only the optional GPU panel at
                // its end.
                if (currentMode == Global.FanMode.Fixed)
                {
                    this.fixedDuty.Opacity = 1;
                    this.fixedDutyNot.Opacity = 0;
                }
                else
                {
                    this.fixedDuty.Opacity = 0;
                    this.fixedDutyNot.Opacity = 1;
                }

                // Fixed and Dynamic share the caption, the mode boxes and the gridBlock hiding,
                // and differ only in which of the curve and the fixed line is seen.
                if (currentMode == Global.FanMode.Fixed ||
                    currentMode == Global.FanMode.Dynamic)
                {
                    if (currentMode == Global.FanMode.Dynamic)
                    {
                        this.txtFanMode.Text = this.FindResource("strFanDynamic") as string;
                    }
                    else if (currentMode == Global.FanMode.Fixed)
                    {
                        this.txtFanMode.Text = this.FindResource("strFanFixed") as string;
                    }

                    // Both boxes are revealed for either of the two modes, as in the branch above.
                    this.FixedBox.Visibility = Visibility.Visible;
                    this.DynamicBox.Visibility = Visibility.Visible;

                    if (currentMode == Global.FanMode.Dynamic)
                    {
                        this.gridBlock.Visibility = Visibility.Hidden;
                        this.gridApply.Visibility = Visibility.Visible;
                        // Dynamic keeps the sub-panel curve fully opaque and the fixed-speed line
                        // hidden, with the apply area shown.
                        this.UcMyArousX5LX7LVF.Opacity = 1;
                        this.dragCanvas2.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.gridBlock.Visibility = Visibility.Hidden;
                        this.gridApply.Visibility = Visibility.Hidden;
                        // Fixed fades the sub-panel curve out before dragCanvas2 shows the
                        // fixed-speed line.
                        this.UcMyArousX5LX7LVF.Opacity = 0;
                        this.dragCanvas2.Visibility = Visibility.Visible;

                        // The fixed duty is reread here on each switch to Fixed, and the same
                        // three-way rule turns it into fixedLineY. For example, duty 4 gives 152.
                        int fixedDuty = Helper.FanControl.readFanCustomFixed();

                        // Same duty-to-offset rule as above: 0 maps to 0, 15 maps to 580, and
                        // anything else is 38 per step.
                        if (fixedDuty == 15)
                        {
                            fixedLineY = 580;
                        }
                        else if (fixedDuty == 0)
                        {
                            fixedLineY = 0;
                        }
                        else
                        {
                            // Values other than 0 and 15 scale by 38: duty 12 gives 456.
                            fixedLineY = 38 * fixedDuty;
                        }
                    }


                }
                else
                {
                    // For the preset modes the sub-panel curve stays visible and only the caption
                    // changes. gridBlock stays as the reset left it.
                    this.UcMyArousX5LX7LVF.Opacity = 1;
                    if (currentMode == Global.FanMode.Eco)
                    {
                        this.txtFanMode.Text = this.FindResource("strFanECO") as string;

                    }
                    else if (currentMode == Global.FanMode.Normal)
                    {
                        this.txtFanMode.Text = this.FindResource("strFanNormal") as string;
                    }
                    else if (currentMode == Global.FanMode.Game)
                    {
                        this.txtFanMode.Text = this.FindResource("strFanGame") as string;
                        
                    }
                    else if (currentMode == Global.FanMode.Turbo)
                    {
                        this.txtFanMode.Text = this.FindResource("strFanTurbo") as string;
                    }
                }

                // The sub-panel is switched and redrawn before the optional GPU panel below.
                UcMyArousX5LX7LVF.switchViewMode(currentMode);
                // The sub-panel is switched before it is redrawn, and both calls receive the same
                // currentMode.
                UcMyArousX5LX7LVF.DrawCustomFanLine(currentMode);

                // Models whose BIOS name contains "17" also get the X7L GPU panel after the main
                // curve is drawn.
                if (ComHeader.ComData.sBiosModelName.ToLower().Contains("17"))
                {
                    // The name is lowercased before Contains, and "17" may appear anywhere in it.
                    // X7LGpu runs after the sub-panel has drawn its curve.
                    X7LGpu();
                }
                // Returning here skips the generic branch and the trailing opacity and UcMyGpu
                // steps, as in the branch above.
                return;
            }
            else
            {
                // Models without a sub-panel reach this branch. It does all binding and drawing on
                // this panel's own grid and canvas.
                if (currentMode == Global.FanMode.Dynamic)
                {
                    // Point fills follow the mode: orange only in Dynamic, gray in every other
                    // mode.
                    e1.Fill = defaultOrange;
                    // All sixteen fills are set, including markers that a curve hides later. A
                    // marker revealed by a later mode already has the fill for the mode in force.
                    e2.Fill = defaultOrange;
                    e3.Fill = defaultOrange;
                    e4.Fill = defaultOrange;
                    e5.Fill = defaultOrange;
                    e6.Fill = defaultOrange;
                    e7.Fill = defaultOrange;
                    e8.Fill = defaultOrange;
                    e9.Fill = defaultOrange;
                    e10.Fill = defaultOrange;
                    e11.Fill = defaultOrange;
                    e12.Fill = defaultOrange;
                    e13.Fill = defaultOrange;
                    e14.Fill = defaultOrange;
                    e15.Fill = defaultOrange;
                    e16.Fill = defaultOrange;
                }
                else
                {
                    // defaultGray covers every mode other than Dynamic, Fixed included, so points
                    // look inactive whenever they cannot be edited.
                    e1.Fill = defaultGray;
                    e2.Fill = defaultGray;
                    e3.Fill = defaultGray;
                    e4.Fill = defaultGray;
                    e5.Fill = defaultGray;
                    e6.Fill = defaultGray;
                    e7.Fill = defaultGray;
                    e8.Fill = defaultGray;
                    e9.Fill = defaultGray;
                    e10.Fill = defaultGray;
                    e11.Fill = defaultGray;
                    e12.Fill = defaultGray;
                    e13.Fill = defaultGray;
                    e14.Fill = defaultGray;
                    e15.Fill = defaultGray;
                    e16.Fill = defaultGray;
                }

                // Normal on these models sets no caption and leaves gridBlock visible from the
                // reset. Only the curve, the markers and the bindings change.
                if (currentMode == Global.FanMode.Normal)
                {
                    // A value below zero marks the Normal curve as not yet built. This method sets
                    // normalIndex once and never resets it, so later Normal switches take the else
                    // branch.
                    if (normalIndex < 0)
                    {
                        // Taken before the Add, so normalIndex is the position of the curve
                        // appended below and later Normal switches reuse it.
                        normalIndex = _rgbs.Count();
                        // normalIndex_gpu is recorded from _rgbs_gpu even on models that append no
                        // GPU curve. On those models it equals the position the next GPU entry
                        // would take.
                        normalIndex_gpu = _rgbs_gpu.Count();

                        // Model checks run on the lowercased BIOS name, so letter case in the name
                        // does not matter. The 17x-with-f test comes first, so a name that also
                        // sets bSelteviaX7E9 or bSeltevia16VF gets the 17x curve.
                        if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus"))
                        {
                            // Contains("f") looks for the letter anywhere in the lowercased name,
                            // not only next to 17x. Both tests must hold for this curve.
                            if (ComHeader.ComData.sBiosModelName.ToLower().Contains("17x") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                            {
                                // Each curve hides the markers past its last point. This one has
                                // 13 points, so Level_14 to Level_16 are hidden.
                                _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(45), MyY = convertY(0), MyX2 = convertX(48), MyY2 = convertY(25), MyX3 = convertX(53), MyY3 = convertY(30), MyX4 = convertX(57), MyY4 = convertY(40), MyX5 = convertX(61), MyY5 = convertY(45), MyX6 = convertX(65), MyY6 = convertY(50), MyX7 = convertX(69), MyY7 = convertY(55), MyX8 = convertX(73), MyY8 = convertY(60), MyX9 = convertX(77), MyY9 = convertY(65), MyX10 = convertX(80), MyY10 = convertY(70), MyX11 = convertX(83), MyY11 = convertY(74), MyX12 = convertX(90), MyY12 = convertY(90), MyX13 = convertX(92), MyY13 = convertY(99) });
                                // Level_14 is the first marker past point 13, so hiding Level_14
                                // to Level_16 leaves exactly this curve's thirteen points on
                                // screen.
                                this.Level_14.Visibility = Visibility.Hidden;
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            else if (bSelteviaX7E9)
                            {
                                // 12 points, so Level_13 to Level_16 are hidden.
                                _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(45), MyY = convertY(0), MyX2 = convertX(56), MyY2 = convertY(25), MyX3 = convertX(58), MyY3 = convertY(29), MyX4 = convertX(61), MyY4 = convertY(34), MyX5 = convertX(65), MyY5 = convertY(42), MyX6 = convertX(69), MyY6 = convertY(45), MyX7 = convertX(73), MyY7 = convertY(48), MyX8 = convertX(76), MyY8 = convertY(55), MyX9 = convertX(79), MyY9 = convertY(64), MyX10 = convertX(81), MyY10 = convertY(70), MyX11 = convertX(90), MyY11 = convertY(90), MyX12 = convertX(92), MyY12 = convertY(99) });
                                // Four hides here against three in most other Normal curves,
                                // because this curve stops at point 12, at temperature 92 and duty
                                // 99.
                                this.Level_13.Visibility = Visibility.Hidden;
                                this.Level_14.Visibility = Visibility.Hidden;
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            else if (bSeltevia16VF)
                            {
                                // _tableWidth is 814 while this curve's points are converted and
                                // is set back to 834 once they are added. The two assignments must
                                // stay on either side of the Add.
                                _tableWidth = 814;
                                // 11 points starting at temperature 0, so Level_12 to Level_16 are
                                // hidden.
                                _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(0), MyY = convertY(25), MyX2 = convertX(50), MyY2 = convertY(27), MyX3 = convertX(55), MyY3 = convertY(29), MyX4 = convertX(59), MyY4 = convertY(31), MyX5 = convertX(63), MyY5 = convertY(33), MyX6 = convertX(67), MyY6 = convertY(35), MyX7 = convertX(71), MyY7 = convertY(37), MyX8 = convertX(75), MyY8 = convertY(40), MyX9 = convertX(80), MyY9 = convertY(44), MyX10 = convertX(83), MyY10 = convertY(48), MyX11 = convertX(88), MyY11 = convertY(56) });
                                // Level_12 is the first marker past point 11, the last point this
                                // curve sets, at temperature 88 and duty 56.
                                this.Level_12.Visibility = Visibility.Hidden;
                                this.Level_13.Visibility = Visibility.Hidden;
                                this.Level_14.Visibility = Visibility.Hidden;
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                                // The Game build uses the same 814 and 834 pair, so 834 is the
                                // width in place for every curve built outside these two brackets.
                                _tableWidth = 834;
                            }
                            else if (ComHeader.ComData.sBiosModelName.ToLower().Contains("17") && ComHeader.ComData.sBiosModelName.ToLower().Contains("g"))
                            {
                                // 13 points, with the last two at duty 99; Level_14 to Level_16
                                // are hidden.
                                _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(54), MyY = convertY(0), MyX2 = convertX(57), MyY2 = convertY(25), MyX3 = convertX(60), MyY3 = convertY(30), MyX4 = convertX(62), MyY4 = convertY(36), MyX5 = convertX(64), MyY5 = convertY(39), MyX6 = convertX(66), MyY6 = convertY(43), MyX7 = convertX(69), MyY7 = convertY(49), MyX8 = convertX(73), MyY8 = convertY(55), MyX9 = convertX(77), MyY9 = convertY(61), MyX10 = convertX(81), MyY10 = convertY(65), MyX11 = convertX(84), MyY11 = convertY(83), MyX12 = convertX(90), MyY12 = convertY(99), MyX13 = convertX(92), MyY13 = convertY(99) });
                                // This test comes after bSeltevia16VF, so a name with 17 and g
                                // that also sets either earlier flag takes the earlier branch. The
                                // "17" test here does not need an x.
                                this.Level_14.Visibility = Visibility.Hidden;
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                // This is the fallback for names with aorus that match no earlier
                                // test: thirteen points from temperature 47 to 92, ending at duty
                                // 99.
                                _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(47), MyY = convertY(0), MyX2 = convertX(50), MyY2 = convertY(27), MyX3 = convertX(55), MyY3 = convertY(29), MyX4 = convertX(59), MyY4 = convertY(31), MyX5 = convertX(63), MyY5 = convertY(33), MyX6 = convertX(67), MyY6 = convertY(35), MyX7 = convertX(71), MyY7 = convertY(37), MyX8 = convertX(75), MyY8 = convertY(40), MyX9 = convertX(80), MyY9 = convertY(44), MyX10 = convertX(83), MyY10 = convertY(48), MyX11 = convertX(86), MyY11 = convertY(53), MyX12 = convertX(89), MyY12 = convertY(78), MyX13 = convertX(92), MyY13 = convertY(99) });
                                this.Level_14.Visibility = Visibility.Hidden;
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            // The 17x-with-f models also get a separate 13-point GPU curve in
                            // _rgbs_gpu, stored alongside the main one.
                            if (ComHeader.ComData.sBiosModelName.ToLower().Contains("17x") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                            {
                                // This GPU curve is appended to _rgbs_gpu at position
                                // normalIndex_gpu, the count taken before it. The three hides that
                                // follow repeat those already done for the main curve of these
                                // models.
                                _rgbs_gpu.Add(new ViewModels.FanTableViewModel() { MyX = convertX(47), MyY = convertY(0), MyX2 = convertX(50), MyY2 = convertY(25), MyX3 = convertX(54), MyY3 = convertY(30), MyX4 = convertX(58), MyY4 = convertY(30), MyX5 = convertX(62), MyY5 = convertY(30), MyX6 = convertX(66), MyY6 = convertY(35), MyX7 = convertX(70), MyY7 = convertY(35), MyX8 = convertX(74), MyY8 = convertY(35), MyX9 = convertX(78), MyY9 = convertY(40), MyX10 = convertX(82), MyY10 = convertY(40), MyX11 = convertX(86), MyY11 = convertY(47), MyX12 = convertX(90), MyY12 = convertY(90), MyX13 = convertX(91), MyY13 = convertY(99) });
                                this.Level_14.Visibility = Visibility.Hidden;
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                        }
                        else if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aero"))
                        {
                            // Names with aero but not aorus get the same thirteen points as the
                            // fallback below, so the two branches build identical curves.
                            _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(47), MyY = convertY(0), MyX2 = convertX(50), MyY2 = convertY(29), MyX3 = convertX(55), MyY3 = convertY(33), MyX4 = convertX(59), MyY4 = convertY(37), MyX5 = convertX(63), MyY5 = convertY(41), MyX6 = convertX(67), MyY6 = convertY(45), MyX7 = convertX(71), MyY7 = convertY(50), MyX8 = convertX(75), MyY8 = convertY(55), MyX9 = convertX(80), MyY9 = convertY(60), MyX10 = convertX(83), MyY10 = convertY(65), MyX11 = convertX(86), MyY11 = convertY(70), MyX12 = convertX(89), MyY12 = convertY(85), MyX13 = convertX(92), MyY13 = convertY(99) });
                            this.Level_14.Visibility = Visibility.Hidden;
                            this.Level_15.Visibility = Visibility.Hidden;
                            this.Level_16.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            // Names with neither aorus nor aero land here. They hide the same
                            // three markers as the aero branch.
                            _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(47), MyY = convertY(0), MyX2 = convertX(50), MyY2 = convertY(29), MyX3 = convertX(55), MyY3 = convertY(33), MyX4 = convertX(59), MyY4 = convertY(37), MyX5 = convertX(63), MyY5 = convertY(41), MyX6 = convertX(67), MyY6 = convertY(45), MyX7 = convertX(71), MyY7 = convertY(50), MyX8 = convertX(75), MyY8 = convertY(55), MyX9 = convertX(80), MyY9 = convertY(60), MyX10 = convertX(83), MyY10 = convertY(65), MyX11 = convertX(86), MyY11 = convertY(70), MyX12 = convertX(89), MyY12 = convertY(85), MyX13 = convertX(92), MyY13 = convertY(99) });
                            this.Level_14.Visibility = Visibility.Hidden;
                            this.Level_15.Visibility = Visibility.Hidden;
                            this.Level_16.Visibility = Visibility.Hidden;
                        }

                        
                    }
                    else
                    {
                        // The curve is already built, so only the markers need hiding again, since
                        // the reset at the top made all sixteen visible. These hides must match
                        // the ones done when the curve was first built, or extra markers show for
                        // a cached curve.
                        if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus"))
                        {
                            // The model tests run again in the same order as in the build path, so
                            // each name hides the same markers it hid when its curve was first
                            // built.
                            if (ComHeader.ComData.sBiosModelName.ToLower().Contains("17x") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                            {
                                this.Level_14.Visibility = Visibility.Hidden;
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            else if (bSelteviaX7E9)
                            {
                                // Four hides, matching the 12-point curve that bSelteviaX7E9
                                // models built.
                                this.Level_13.Visibility = Visibility.Hidden;
                                this.Level_14.Visibility = Visibility.Hidden;
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            else if (bSeltevia16VF)
                            {
                                // Five hides, matching the 11-point curve built for bSeltevia16VF
                                // models.
                                this.Level_12.Visibility = Visibility.Hidden;
                                this.Level_13.Visibility = Visibility.Hidden;
                                this.Level_14.Visibility = Visibility.Hidden;
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                this.Level_14.Visibility = Visibility.Hidden;
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            // This second 17x-with-f test mirrors the GPU block in the build path
                            // and hides the same three markers again, so the visible set does not
                            // change.
                            if (ComHeader.ComData.sBiosModelName.ToLower().Contains("17x") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                            {
                                this.Level_14.Visibility = Visibility.Hidden;
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                        }
                        else if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aero"))
                        {
                            // The aero and fallback families both built 13-point curves, so both
                            // hide the same three markers.
                            this.Level_14.Visibility = Visibility.Hidden;
                            this.Level_15.Visibility = Visibility.Hidden;
                            this.Level_16.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            this.Level_14.Visibility = Visibility.Hidden;
                            this.Level_15.Visibility = Visibility.Hidden;
                            this.Level_16.Visibility = Visibility.Hidden;
                        }
                    }

                    // The grid, the canvas and currentTableViewModel must all refer to the same
                    // entry. DrawCustomFanLine is called only after all three are switched.
                    rgbGrid.DataContext = _rgbs[normalIndex];
                    dragCanvas.DataContext = _rgbs[normalIndex];
                    currentTableViewModel = _rgbs[normalIndex];
                    DrawCustomFanLine();
                    
                }
                else if (currentMode == Global.FanMode.Game)
                {
                    // gameIndex follows the same rule as normalIndex: negative until the Game
                    // curve is appended, then fixed for later switches.
                    if (gameIndex < 0)
                    {
                        // Taken before the Add, so gameIndex is the position of the Game curve
                        // appended below.
                        gameIndex = _rgbs.Count();
                        // Recorded even when no GPU curve is added for Game, as with
                        // normalIndex_gpu.
                        gameIndex_gpu = _rgbs_gpu.Count();

                        if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus"))
                        {
                            // The Game tests run in the same order as the Normal ones, so a model
                            // takes its Game curve from the same family branch as its Normal
                            // curve.
                            if (ComHeader.ComData.sBiosModelName.ToLower().Contains("17x") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                            {
                                // Game curves have 15 points on this model, so only Level_16 is
                                // hidden.
                                _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(45), MyY = convertY(30), MyX2 = convertX(48), MyY2 = convertY(35), MyX3 = convertX(51), MyY3 = convertY(40), MyX4 = convertX(54), MyY4 = convertY(45), MyX5 = convertX(57), MyY5 = convertY(50), MyX6 = convertX(60), MyY6 = convertY(55), MyX7 = convertX(63), MyY7 = convertY(60), MyX8 = convertX(66), MyY8 = convertY(65), MyX9 = convertX(69), MyY9 = convertY(70), MyX10 = convertX(72), MyY10 = convertY(75), MyX11 = convertX(75), MyY11 = convertY(80), MyX12 = convertX(78), MyY12 = convertY(83), MyX13 = convertX(81), MyY13 = convertY(85), MyX14 = convertX(90), MyY14 = convertY(90), MyX15 = convertX(92), MyY15 = convertY(99) });
                                // Level_16 is the only marker past point 15, the last point of
                                // this curve.
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            else if (bSelteviaX7E9)
                            {
                                // 15 points, the first two at duty 0; only Level_16 is hidden.
                                _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(46), MyY = convertY(0), MyX2 = convertX(49), MyY2 = convertY(0), MyX3 = convertX(55), MyY3 = convertY(25), MyX4 = convertX(57), MyY4 = convertY(29), MyX5 = convertX(59), MyY5 = convertY(33), MyX6 = convertX(61), MyY6 = convertY(38), MyX7 = convertX(64), MyY7 = convertY(43), MyX8 = convertX(67), MyY8 = convertY(49), MyX9 = convertX(70), MyY9 = convertY(56), MyX10 = convertX(73), MyY10 = convertY(65), MyX11 = convertX(76), MyY11 = convertY(75), MyX12 = convertX(79), MyY12 = convertY(85), MyX13 = convertX(81), MyY13 = convertY(92), MyX14 = convertX(90), MyY14 = convertY(95), MyX15 = convertX(92), MyY15 = convertY(99) });
                                // The first two points both sit at duty 0, at temperatures 46 and
                                // 49, so the curve stays flat until it rises to 25 at temperature
                                // 55.
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            else if (bSeltevia16VF)
                            {
                                // Same bracket as the Normal curve: _tableWidth is 814 during the
                                // Add and 834 again right after it.
                                _tableWidth = 814;
                                // 14 points starting at temperature 0, so Level_15 and Level_16
                                // are hidden.
                                _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(0), MyY = convertY(25), MyX2 = convertX(50), MyY2 = convertY(29), MyX3 = convertX(53), MyY3 = convertY(33), MyX4 = convertX(56), MyY4 = convertY(37), MyX5 = convertX(59), MyY5 = convertY(41), MyX6 = convertX(62), MyY6 = convertY(45), MyX7 = convertX(65), MyY7 = convertY(50), MyX8 = convertX(68), MyY8 = convertY(55), MyX9 = convertX(71), MyY9 = convertY(60), MyX10 = convertX(74), MyY10 = convertY(65), MyX11 = convertX(77), MyY11 = convertY(70), MyX12 = convertX(80), MyY12 = convertY(75), MyX13 = convertX(83), MyY13 = convertY(80), MyX14 = convertX(89), MyY14 = convertY(85) });
                                // Level_15 and Level_16 are the two markers past point 14, which
                                // sits at temperature 89 and duty 85.
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                                // Restored right after the hides, as in the Normal build, so
                                // curves built later use 834 again.
                                _tableWidth = 834;
                            }
                            else
                            {
                                // This is the default Game curve for the aorus branch: fifteen
                                // points starting at temperature 50 and duty 27 rather than at
                                // duty 0.
                                _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(50), MyY = convertY(27), MyX2 = convertX(53), MyY2 = convertY(29), MyX3 = convertX(56), MyY3 = convertY(31), MyX4 = convertX(59), MyY4 = convertY(33), MyX5 = convertX(62), MyY5 = convertY(35), MyX6 = convertX(65), MyY6 = convertY(37), MyX7 = convertX(68), MyY7 = convertY(40), MyX8 = convertX(71), MyY8 = convertY(44), MyX9 = convertX(74), MyY9 = convertY(48), MyX10 = convertX(77), MyY10 = convertY(52), MyX11 = convertX(80), MyY11 = convertY(56), MyX12 = convertX(83), MyY12 = convertY(60), MyX13 = convertX(86), MyY13 = convertY(64), MyX14 = convertX(89), MyY14 = convertY(78), MyX15 = convertX(92), MyY15 = convertY(99) });
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            // The GPU Game curve is appended to _rgbs_gpu at position
                            // gameIndex_gpu.
                            if (ComHeader.ComData.sBiosModelName.ToLower().Contains("17x") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                            {
                                // 15-point GPU curve for the 17x-with-f models; only Level_16 is
                                // hidden.
                                _rgbs_gpu.Add(new ViewModels.FanTableViewModel() { MyX = convertX(50), MyY = convertY(30), MyX2 = convertX(54), MyY2 = convertY(30), MyX3 = convertX(57), MyY3 = convertY(30), MyX4 = convertX(60), MyY4 = convertY(35), MyX5 = convertX(63), MyY5 = convertY(35), MyX6 = convertX(66), MyY6 = convertY(35), MyX7 = convertX(69), MyY7 = convertY(40), MyX8 = convertX(72), MyY8 = convertY(40), MyX9 = convertX(75), MyY9 = convertY(40), MyX10 = convertX(78), MyY10 = convertY(60), MyX11 = convertX(81), MyY11 = convertY(60), MyX12 = convertX(83), MyY12 = convertY(60), MyX13 = convertX(86), MyY13 = convertY(70), MyX14 = convertX(90), MyY14 = convertY(95), MyX15 = convertX(91), MyY15 = convertY(99) });
                                // This repeats the Level_16 hide already done for the main Game
                                // curve of the same model.
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                        }
                        else if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aero"))
                        {
                            // 16 points, so every marker stays visible for this curve.
                            _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(47), MyY = convertY(0), MyX2 = convertX(50), MyY2 = convertY(29), MyX3 = convertX(53), MyY3 = convertY(33), MyX4 = convertX(56), MyY4 = convertY(37), MyX5 = convertX(59), MyY5 = convertY(41), MyX6 = convertX(62), MyY6 = convertY(45), MyX7 = convertX(65), MyY7 = convertY(50), MyX8 = convertX(68), MyY8 = convertY(55), MyX9 = convertX(71), MyY9 = convertY(60), MyX10 = convertX(74), MyY10 = convertY(65), MyX11 = convertX(77), MyY11 = convertY(70), MyX12 = convertX(80), MyY12 = convertY(73), MyX13 = convertX(83), MyY13 = convertY(76), MyX14 = convertX(86), MyY14 = convertY(80), MyX15 = convertX(89), MyY15 = convertY(85), MyX16 = convertX(92), MyY16 = convertY(99) });
                        }
                        else
                        {
                            // Same sixteen points as the aero Game curve. Neither non-aorus branch
                            // hides a marker, so all sixteen stay visible.
                            _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(47), MyY = convertY(0), MyX2 = convertX(50), MyY2 = convertY(29), MyX3 = convertX(53), MyY3 = convertY(33), MyX4 = convertX(56), MyY4 = convertY(37), MyX5 = convertX(59), MyY5 = convertY(41), MyX6 = convertX(62), MyY6 = convertY(45), MyX7 = convertX(65), MyY7 = convertY(50), MyX8 = convertX(68), MyY8 = convertY(55), MyX9 = convertX(71), MyY9 = convertY(60), MyX10 = convertX(74), MyY10 = convertY(65), MyX11 = convertX(77), MyY11 = convertY(70), MyX12 = convertX(80), MyY12 = convertY(73), MyX13 = convertX(83), MyY13 = convertY(76), MyX14 = convertX(86), MyY14 = convertY(80), MyX15 = convertX(89), MyY15 = convertY(85), MyX16 = convertX(92), MyY16 = convertY(99) });
                        }

                        
                    }
                    else
                    {
                        // Already built: the markers are hidden again to match the point count of
                        // the cached curve. Models outside the Aorus branch use all sixteen and
                        // hide none.
                        if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus"))
                        {
                            // Cached Game path. Each aorus case hides what its build hid, and
                            // names without aorus skip this test and hide nothing, matching their
                            // 16-point curves.
                            if (ComHeader.ComData.sBiosModelName.ToLower().Contains("17x") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                            {
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            else if (bSelteviaX7E9)
                            {
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            else if (bSeltevia16VF)
                            {
                                // Two hides for the 14-point bSeltevia16VF Game curve.
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            // This second test matches the GPU block in the Game build path and
                            // hides only the marker already hidden above.
                            if (ComHeader.ComData.sBiosModelName.ToLower().Contains("17x") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                            {
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                        }
                    }

                    // Same rule as Normal: grid, canvas and currentTableViewModel point at one
                    // entry before the line is redrawn.
                    rgbGrid.DataContext = _rgbs[gameIndex];
                    dragCanvas.DataContext = _rgbs[gameIndex];
                    currentTableViewModel = _rgbs[gameIndex];
                    DrawCustomFanLine();
                }
                else if (currentMode == Global.FanMode.Turbo)
                {
                    // turboIndex follows the same negative-means-unbuilt rule. The Turbo curve
                    // does not depend on the model name.
                    if (turboIndex < 0)
                    {
                        // Taken before the Add, so turboIndex points at the flat line appended
                        // next.
                        turboIndex = _rgbs.Count();
                        // turboIndex_gpu is recorded, but no GPU entry is added for Turbo.
                        turboIndex_gpu = _rgbs_gpu.Count();

                        // Turbo is a flat line at 99 from temperature 0 to 97. It is built once
                        // and reused on later switches.
                        _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(0), MyY = convertY(99), MyX2 = convertX(97), MyY2 = convertY(99) });

                    }

                    // Turbo hides no markers of its own, so marker visibility is whatever the
                    // reset at the top left. Only the first two point pairs of this entry are set.
                    rgbGrid.DataContext = _rgbs[turboIndex];
                    dragCanvas.DataContext = _rgbs[turboIndex];
                    currentTableViewModel = _rgbs[turboIndex];
                    DrawCustomFanLine();
                }
                else if (currentMode == Global.FanMode.Fixed ||
                    currentMode == Global.FanMode.Dynamic)
                {
                    // Fixed and Dynamic share the mode boxes. Both stay visible so the user can
                    // switch between the two.
                    if (currentMode == Global.FanMode.Dynamic)
                    {
                        this.txtFanMode.Text = this.FindResource("strFanDynamic") as string;
                    }
                    else if (currentMode == Global.FanMode.Fixed)
                    {
                        this.txtFanMode.Text = this.FindResource("strFanFixed") as string;
                    }

                    // Both boxes appear in the generic path as well. The preset modes never enter
                    // this block, so they keep both boxes hidden.
                    this.FixedBox.Visibility = Visibility.Visible;
                    this.DynamicBox.Visibility = Visibility.Visible;

                    if (currentMode == Global.FanMode.Dynamic)
                    {
                        // Dynamic unblocks the curve and shows the apply area, since only this
                        // mode edits points.
                        this.gridBlock.Visibility = Visibility.Hidden;
                        this.gridApply.Visibility = Visibility.Visible;
                        // Setting 1 here matches the reset at the top, so Dynamic shows both curve
                        // layers whatever state they were in before.
                        this.dragCanvas.Opacity = 1;
                        this.drawingLines.Opacity = 1;
                        this.dragCanvas2.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        // Fixed ends with both gridBlock and gridApply hidden. Only dragCanvas2
                        // shows the fixed-speed line.
                        this.gridBlock.Visibility = Visibility.Hidden;
                        this.gridApply.Visibility = Visibility.Hidden;
                        // In Fixed mode the curve layers stay in place at opacity 0 while
                        // dragCanvas2 shows the fixed-speed line. The reset at the top restores
                        // opacity 1 for every other mode.
                        this.dragCanvas.Opacity = 0;
                        this.drawingLines.Opacity = 0;
                        this.dragCanvas2.Visibility = Visibility.Visible;

                        // The duty is reread on each switch to Fixed. The result only feeds
                        // fixedLineY, which this method sets but does not read.
                        int fixedDuty = Helper.FanControl.readFanCustomFixed();

                        // The stored fixed duty becomes the Y offset of the fixed-speed line. 0
                        // gives 0, and each step from 1 to 14 adds 38 (duty 5 gives 190, duty 14
                        // gives 532). 15 gives 580, not the 570 the step rule would produce. Any
                        // other value still goes through 38 * duty.
                        if (fixedDuty == 15)
                        {
                            fixedLineY = 580;
                        }
                        else if (fixedDuty == 0)
                        {
                            fixedLineY = 0;
                        }
                        else
                        {
                            // For example, duty 9 gives 342, and duty 1 gives 38.
                            fixedLineY = 38 * fixedDuty;
                        }
                    }

                    // Only Dynamic goes on to build or rebind a curve. In Fixed nothing below
                    // runs: rgbGrid, dragCanvas and currentTableViewModel keep the entry bound by
                    // the previous mode at opacity 0, and DrawCustomFanLine is not called.
                    if (currentMode == Global.FanMode.Dynamic)
                    {
                        if (customIndex < 0)
                        {

                            // Both indices are taken before anything is appended, so each equals
                            // the position of the entry added below. A negative customIndex means
                            // the Dynamic curve has not been built yet. Once it is set, later
                            // switches to Dynamic go to the else branch and reuse the stored
                            // entry.
                            customIndex = _rgbs.Count();
                            customIndex_gpu = _rgbs_gpu.Count();

                            // Three families are checked in turn, bSeltevia17H, then
                            // bSeltevia17xVf, then all others. Each makes the same three-way
                            // choice between a default curve and the stored table.
                            if (bSeltevia17H)
                            {
                                // fanTableValues is read as 15 temperature/duty pairs at indices 0
                                // to 29. A first pair of 0 and 0 counts as an empty table, and the
                                // built-in default curve is used instead.
                                if (Service.Helpers.fanTableValues[0] == 0 && Service.Helpers.fanTableValues[1] == 0)
                                {
                                    // Default curve: six rising points, then points 7 to 15 all
                                    // sit at 89 and 99, so the tail collapses onto one spot. Only
                                    // Level_1 to Level_7 stay visible for it.
                                    _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(40), MyY = convertY(25), MyX2 = convertX(53), MyY2 = convertY(35), MyX3 = convertX(59), MyY3 = convertY(45), MyX4 = convertX(65), MyY4 = convertY(55), MyX5 = convertX(71), MyY5 = convertY(65), MyX6 = convertX(77), MyY6 = convertY(75), MyX7 = convertX(89), MyY7 = convertY(99), MyX8 = convertX(89), MyY8 = convertY(99), MyX9 = convertX(89), MyY9 = convertY(99), MyX10 = convertX(89), MyY10 = convertY(99), MyX11 = convertX(89), MyY11 = convertY(99), MyX12 = convertX(89), MyY12 = convertY(99), MyX13 = convertX(89), MyY13 = convertY(99), MyX14 = convertX(89), MyY14 = convertY(99), MyX15 = convertX(89), MyY15 = convertY(99) });

                                    // This Level_16 hide is repeated by the Level_8 to Level_16
                                    // hides after the if chain, so it does not change the final
                                    // visible set.
                                    this.Level_16.Visibility = Visibility.Hidden;
                                }
                                else if (Service.Helpers.fanTableValues[26] == Service.Helpers.fanTableValues[28] && Service.Helpers.fanTableValues[27] == Service.Helpers.fanTableValues[29])
                                {
                                    // Temperatures go straight into convertX, while every duty
                                    // passes through convertDuty100 before convertY. The default
                                    // curves hand convertY their literal values directly.
                                    _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(Service.Helpers.fanTableValues[0]), MyY = convertY(convertDuty100(Service.Helpers.fanTableValues[1])), MyX2 = convertX(Service.Helpers.fanTableValues[2]), MyY2 = convertY(convertDuty100(Service.Helpers.fanTableValues[3])), MyX3 = convertX(Service.Helpers.fanTableValues[4]), MyY3 = convertY(convertDuty100(Service.Helpers.fanTableValues[5])), MyX4 = convertX(Service.Helpers.fanTableValues[6]), MyY4 = convertY(convertDuty100(Service.Helpers.fanTableValues[7])), MyX5 = convertX(Service.Helpers.fanTableValues[8]), MyY5 = convertY(convertDuty100(Service.Helpers.fanTableValues[9])), MyX6 = convertX(Service.Helpers.fanTableValues[10]), MyY6 = convertY(convertDuty100(Service.Helpers.fanTableValues[11])), MyX7 = convertX(Service.Helpers.fanTableValues[12]), MyY7 = convertY(convertDuty100(Service.Helpers.fanTableValues[13])), MyX8 = convertX(Service.Helpers.fanTableValues[14]), MyY8 = convertY(convertDuty100(Service.Helpers.fanTableValues[15])), MyX9 = convertX(Service.Helpers.fanTableValues[16]), MyY9 = convertY(convertDuty100(Service.Helpers.fanTableValues[17])), MyX10 = convertX(Service.Helpers.fanTableValues[18]), MyY10 = convertY(convertDuty100(Service.Helpers.fanTableValues[19])), MyX11 = convertX(Service.Helpers.fanTableValues[20]), MyY11 = convertY(convertDuty100(Service.Helpers.fanTableValues[21])), MyX12 = convertX(Service.Helpers.fanTableValues[22]), MyY12 = convertY(convertDuty100(Service.Helpers.fanTableValues[23])), MyX13 = convertX(Service.Helpers.fanTableValues[24]), MyY13 = convertY(convertDuty100(Service.Helpers.fanTableValues[25])), MyX14 = convertX(Service.Helpers.fanTableValues[26]), MyY14 = convertY(convertDuty100(Service.Helpers.fanTableValues[27])), MyX15 = convertX(Service.Helpers.fanTableValues[28]), MyY15 = convertY(convertDuty100(Service.Helpers.fanTableValues[29])) });
                                    // Reached only when the stored table is not empty and its 14th
                                    // and 15th pairs are equal, for example indices 26 to 29
                                    // holding 90, 99, 90 and 99. The stored values are used in no
                                    // other case.
                                    this.Level_16.Visibility = Visibility.Hidden;
                                }
                                else
                                {
                                    // Reached when the table is not empty but its last two pairs
                                    // differ, for example index 26 at 88 and index 28 at 90. The
                                    // stored values are then set aside and the same default curve
                                    // as the empty case is added.
                                    _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(40), MyY = convertY(25), MyX2 = convertX(53), MyY2 = convertY(35), MyX3 = convertX(59), MyY3 = convertY(45), MyX4 = convertX(65), MyY4 = convertY(55), MyX5 = convertX(71), MyY5 = convertY(65), MyX6 = convertX(77), MyY6 = convertY(75), MyX7 = convertX(89), MyY7 = convertY(99), MyX8 = convertX(89), MyY8 = convertY(99), MyX9 = convertX(89), MyY9 = convertY(99), MyX10 = convertX(89), MyY10 = convertY(99), MyX11 = convertX(89), MyY11 = convertY(99), MyX12 = convertX(89), MyY12 = convertY(99), MyX13 = convertX(89), MyY13 = convertY(99), MyX14 = convertX(89), MyY14 = convertY(99), MyX15 = convertX(89), MyY15 = convertY(99) });
                                }


                                // Dynamic mode shows seven markers on these models. Level_8 to
                                // Level_16 are hidden whichever of the three curves above was
                                // added.
                                this.Level_8.Visibility = Visibility.Hidden;
                                this.Level_9.Visibility = Visibility.Hidden;
                                this.Level_10.Visibility = Visibility.Hidden;
                                this.Level_11.Visibility = Visibility.Hidden;
                                this.Level_12.Visibility = Visibility.Hidden;
                                this.Level_13.Visibility = Visibility.Hidden;
                                this.Level_14.Visibility = Visibility.Hidden;
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            else if (bSeltevia17xVf)
                            {
                                // This family makes the same three-way choice as bSeltevia17H,
                                // without the extra Level_16 hides inside the branches.
                                if (Service.Helpers.fanTableValues[0] == 0 && Service.Helpers.fanTableValues[1] == 0)
                                {
                                    _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(40), MyY = convertY(25), MyX2 = convertX(53), MyY2 = convertY(35), MyX3 = convertX(59), MyY3 = convertY(45), MyX4 = convertX(65), MyY4 = convertY(55), MyX5 = convertX(71), MyY5 = convertY(65), MyX6 = convertX(77), MyY6 = convertY(75), MyX7 = convertX(89), MyY7 = convertY(99), MyX8 = convertX(89), MyY8 = convertY(99), MyX9 = convertX(89), MyY9 = convertY(99), MyX10 = convertX(89), MyY10 = convertY(99), MyX11 = convertX(89), MyY11 = convertY(99), MyX12 = convertX(89), MyY12 = convertY(99), MyX13 = convertX(89), MyY13 = convertY(99), MyX14 = convertX(89), MyY14 = convertY(99), MyX15 = convertX(89), MyY15 = convertY(99) });
                                }
                                else if (Service.Helpers.fanTableValues[26] == Service.Helpers.fanTableValues[28] && Service.Helpers.fanTableValues[27] == Service.Helpers.fanTableValues[29])
                                {
                                    // This is the stored-table curve, chosen under the same rule
                                    // that the last two pairs must be equal.
                                    _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(Service.Helpers.fanTableValues[0]), MyY = convertY(convertDuty100(Service.Helpers.fanTableValues[1])), MyX2 = convertX(Service.Helpers.fanTableValues[2]), MyY2 = convertY(convertDuty100(Service.Helpers.fanTableValues[3])), MyX3 = convertX(Service.Helpers.fanTableValues[4]), MyY3 = convertY(convertDuty100(Service.Helpers.fanTableValues[5])), MyX4 = convertX(Service.Helpers.fanTableValues[6]), MyY4 = convertY(convertDuty100(Service.Helpers.fanTableValues[7])), MyX5 = convertX(Service.Helpers.fanTableValues[8]), MyY5 = convertY(convertDuty100(Service.Helpers.fanTableValues[9])), MyX6 = convertX(Service.Helpers.fanTableValues[10]), MyY6 = convertY(convertDuty100(Service.Helpers.fanTableValues[11])), MyX7 = convertX(Service.Helpers.fanTableValues[12]), MyY7 = convertY(convertDuty100(Service.Helpers.fanTableValues[13])), MyX8 = convertX(Service.Helpers.fanTableValues[14]), MyY8 = convertY(convertDuty100(Service.Helpers.fanTableValues[15])), MyX9 = convertX(Service.Helpers.fanTableValues[16]), MyY9 = convertY(convertDuty100(Service.Helpers.fanTableValues[17])), MyX10 = convertX(Service.Helpers.fanTableValues[18]), MyY10 = convertY(convertDuty100(Service.Helpers.fanTableValues[19])), MyX11 = convertX(Service.Helpers.fanTableValues[20]), MyY11 = convertY(convertDuty100(Service.Helpers.fanTableValues[21])), MyX12 = convertX(Service.Helpers.fanTableValues[22]), MyY12 = convertY(convertDuty100(Service.Helpers.fanTableValues[23])), MyX13 = convertX(Service.Helpers.fanTableValues[24]), MyY13 = convertY(convertDuty100(Service.Helpers.fanTableValues[25])), MyX14 = convertX(Service.Helpers.fanTableValues[26]), MyY14 = convertY(convertDuty100(Service.Helpers.fanTableValues[27])), MyX15 = convertX(Service.Helpers.fanTableValues[28]), MyY15 = convertY(convertDuty100(Service.Helpers.fanTableValues[29])) });
                                }
                                else
                                {
                                    // This is the default curve for a stored table whose last two
                                    // pairs differ.
                                    _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(40), MyY = convertY(25), MyX2 = convertX(53), MyY2 = convertY(35), MyX3 = convertX(59), MyY3 = convertY(45), MyX4 = convertX(65), MyY4 = convertY(55), MyX5 = convertX(71), MyY5 = convertY(65), MyX6 = convertX(77), MyY6 = convertY(75), MyX7 = convertX(89), MyY7 = convertY(99), MyX8 = convertX(89), MyY8 = convertY(99), MyX9 = convertX(89), MyY9 = convertY(99), MyX10 = convertX(89), MyY10 = convertY(99), MyX11 = convertX(89), MyY11 = convertY(99), MyX12 = convertX(89), MyY12 = convertY(99), MyX13 = convertX(89), MyY13 = convertY(99), MyX14 = convertX(89), MyY14 = convertY(99), MyX15 = convertX(89), MyY15 = convertY(99) });
                                }


                                // The same nine hides as for bSeltevia17H leave Level_1 to Level_7
                                // visible.
                                this.Level_8.Visibility = Visibility.Hidden;
                                this.Level_9.Visibility = Visibility.Hidden;
                                this.Level_10.Visibility = Visibility.Hidden;
                                this.Level_11.Visibility = Visibility.Hidden;
                                this.Level_12.Visibility = Visibility.Hidden;
                                this.Level_13.Visibility = Visibility.Hidden;
                                this.Level_14.Visibility = Visibility.Hidden;
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                // Models with neither flag use the same three tests and the same
                                // curves as the two families above.
                                if (Service.Helpers.fanTableValues[0] == 0 && Service.Helpers.fanTableValues[1] == 0)
                                {
                                    _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(40), MyY = convertY(25), MyX2 = convertX(53), MyY2 = convertY(35), MyX3 = convertX(59), MyY3 = convertY(45), MyX4 = convertX(65), MyY4 = convertY(55), MyX5 = convertX(71), MyY5 = convertY(65), MyX6 = convertX(77), MyY6 = convertY(75), MyX7 = convertX(89), MyY7 = convertY(99), MyX8 = convertX(89), MyY8 = convertY(99), MyX9 = convertX(89), MyY9 = convertY(99), MyX10 = convertX(89), MyY10 = convertY(99), MyX11 = convertX(89), MyY11 = convertY(99), MyX12 = convertX(89), MyY12 = convertY(99), MyX13 = convertX(89), MyY13 = convertY(99), MyX14 = convertX(89), MyY14 = convertY(99), MyX15 = convertX(89), MyY15 = convertY(99) });
                                }
                                else if (Service.Helpers.fanTableValues[26] == Service.Helpers.fanTableValues[28] && Service.Helpers.fanTableValues[27] == Service.Helpers.fanTableValues[29])
                                {
                                    _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(Service.Helpers.fanTableValues[0]), MyY = convertY(convertDuty100(Service.Helpers.fanTableValues[1])), MyX2 = convertX(Service.Helpers.fanTableValues[2]), MyY2 = convertY(convertDuty100(Service.Helpers.fanTableValues[3])), MyX3 = convertX(Service.Helpers.fanTableValues[4]), MyY3 = convertY(convertDuty100(Service.Helpers.fanTableValues[5])), MyX4 = convertX(Service.Helpers.fanTableValues[6]), MyY4 = convertY(convertDuty100(Service.Helpers.fanTableValues[7])), MyX5 = convertX(Service.Helpers.fanTableValues[8]), MyY5 = convertY(convertDuty100(Service.Helpers.fanTableValues[9])), MyX6 = convertX(Service.Helpers.fanTableValues[10]), MyY6 = convertY(convertDuty100(Service.Helpers.fanTableValues[11])), MyX7 = convertX(Service.Helpers.fanTableValues[12]), MyY7 = convertY(convertDuty100(Service.Helpers.fanTableValues[13])), MyX8 = convertX(Service.Helpers.fanTableValues[14]), MyY8 = convertY(convertDuty100(Service.Helpers.fanTableValues[15])), MyX9 = convertX(Service.Helpers.fanTableValues[16]), MyY9 = convertY(convertDuty100(Service.Helpers.fanTableValues[17])), MyX10 = convertX(Service.Helpers.fanTableValues[18]), MyY10 = convertY(convertDuty100(Service.Helpers.fanTableValues[19])), MyX11 = convertX(Service.Helpers.fanTableValues[20]), MyY11 = convertY(convertDuty100(Service.Helpers.fanTableValues[21])), MyX12 = convertX(Service.Helpers.fanTableValues[22]), MyY12 = convertY(convertDuty100(Service.Helpers.fanTableValues[23])), MyX13 = convertX(Service.Helpers.fanTableValues[24]), MyY13 = convertY(convertDuty100(Service.Helpers.fanTableValues[25])), MyX14 = convertX(Service.Helpers.fanTableValues[26]), MyY14 = convertY(convertDuty100(Service.Helpers.fanTableValues[27])), MyX15 = convertX(Service.Helpers.fanTableValues[28]), MyY15 = convertY(convertDuty100(Service.Helpers.fanTableValues[29])) });
                                }
                                else
                                {
                                    _rgbs.Add(new ViewModels.FanTableViewModel() { MyX = convertX(40), MyY = convertY(25), MyX2 = convertX(53), MyY2 = convertY(35), MyX3 = convertX(59), MyY3 = convertY(45), MyX4 = convertX(65), MyY4 = convertY(55), MyX5 = convertX(71), MyY5 = convertY(65), MyX6 = convertX(77), MyY6 = convertY(75), MyX7 = convertX(89), MyY7 = convertY(99), MyX8 = convertX(89), MyY8 = convertY(99), MyX9 = convertX(89), MyY9 = convertY(99), MyX10 = convertX(89), MyY10 = convertY(99), MyX11 = convertX(89), MyY11 = convertY(99), MyX12 = convertX(89), MyY12 = convertY(99), MyX13 = convertX(89), MyY13 = convertY(99), MyX14 = convertX(89), MyY14 = convertY(99), MyX15 = convertX(89), MyY15 = convertY(99) });
                                }


                                // Seven markers are left visible for this family as well.
                                this.Level_8.Visibility = Visibility.Hidden;
                                this.Level_9.Visibility = Visibility.Hidden;
                                this.Level_10.Visibility = Visibility.Hidden;
                                this.Level_11.Visibility = Visibility.Hidden;
                                this.Level_12.Visibility = Visibility.Hidden;
                                this.Level_13.Visibility = Visibility.Hidden;
                                this.Level_14.Visibility = Visibility.Hidden;
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                            }

                            // The new entry is bound before the items list is filled, so the reads
                            // from currentTableViewModel below take the curve just appended.
                            rgbGrid.DataContext = _rgbs[customIndex];
                            dragCanvas.DataContext = _rgbs[customIndex];
                            currentTableViewModel = _rgbs[customIndex];

                            // items receives all 15 points of the new curve, hidden ones included.
                            // This happens only on the first build; later switches to Dynamic add
                            // nothing more.
                            items.Add(new Service.Item(currentTableViewModel.MyX, currentTableViewModel.MyY));
                            items.Add(new Service.Item(currentTableViewModel.MyX2, currentTableViewModel.MyY2));
                            items.Add(new Service.Item(currentTableViewModel.MyX3, currentTableViewModel.MyY3));
                            items.Add(new Service.Item(currentTableViewModel.MyX4, currentTableViewModel.MyY4));
                            items.Add(new Service.Item(currentTableViewModel.MyX5, currentTableViewModel.MyY5));
                            items.Add(new Service.Item(currentTableViewModel.MyX6, currentTableViewModel.MyY6));
                            items.Add(new Service.Item(currentTableViewModel.MyX7, currentTableViewModel.MyY7));
                            items.Add(new Service.Item(currentTableViewModel.MyX8, currentTableViewModel.MyY8));
                            items.Add(new Service.Item(currentTableViewModel.MyX9, currentTableViewModel.MyY9));
                            items.Add(new Service.Item(currentTableViewModel.MyX10, currentTableViewModel.MyY10));
                            items.Add(new Service.Item(currentTableViewModel.MyX11, currentTableViewModel.MyY11));
                            items.Add(new Service.Item(currentTableViewModel.MyX12, currentTableViewModel.MyY12));
                            items.Add(new Service.Item(currentTableViewModel.MyX13, currentTableViewModel.MyY13));
                            items.Add(new Service.Item(currentTableViewModel.MyX14, currentTableViewModel.MyY14));
                            // The 15th point is the last one copied, and point 16 is never set on
                            // a Dynamic curve.
                            items.Add(new Service.Item(currentTableViewModel.MyX15, currentTableViewModel.MyY15));
                        }
                        else if (bSeltevia17H)
                        {
                            // Cached Dynamic path for bSeltevia17H. The table tests here only
                            // decide an extra Level_16 hide, and Level_16 is hidden again after
                            // them, so every case ends with the same seven visible markers.
                            if (Service.Helpers.fanTableValues[0] == 0 && Service.Helpers.fanTableValues[1] == 0)
                            {


                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            else if (Service.Helpers.fanTableValues[26] == Service.Helpers.fanTableValues[28] && Service.Helpers.fanTableValues[27] == Service.Helpers.fanTableValues[29])
                            {


                                this.Level_16.Visibility = Visibility.Hidden;
                            }


                            this.Level_8.Visibility = Visibility.Hidden;
                            this.Level_9.Visibility = Visibility.Hidden;
                            this.Level_10.Visibility = Visibility.Hidden;
                            this.Level_11.Visibility = Visibility.Hidden;
                            this.Level_12.Visibility = Visibility.Hidden;
                            this.Level_13.Visibility = Visibility.Hidden;
                            this.Level_14.Visibility = Visibility.Hidden;
                            this.Level_15.Visibility = Visibility.Hidden;

                            this.Level_16.Visibility = Visibility.Hidden;
                            // The entry built on the first Dynamic switch is bound again.
                            // fanTableValues is not reread on later switches, and items is left as
                            // it is.
                            rgbGrid.DataContext = _rgbs[customIndex];
                            dragCanvas.DataContext = _rgbs[customIndex];
                            currentTableViewModel = _rgbs[customIndex];
                        }
                        else
                        {

                            // The remaining families share one cached path. For bSeltevia17xVf,
                            // Level_8 to Level_16 are hidden directly, with no table tests.
                            if (bSeltevia17xVf)
                            {
                                this.Level_8.Visibility = Visibility.Hidden;
                                this.Level_9.Visibility = Visibility.Hidden;
                                this.Level_10.Visibility = Visibility.Hidden;
                                this.Level_11.Visibility = Visibility.Hidden;
                                this.Level_12.Visibility = Visibility.Hidden;
                                this.Level_13.Visibility = Visibility.Hidden;
                                this.Level_14.Visibility = Visibility.Hidden;
                                this.Level_15.Visibility = Visibility.Hidden;
                                this.Level_16.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                // This test checks only index 0, while the build path checks
                                // indices 0 and 1. Either way Level_16 ends hidden by the line
                                // after the list.
                                if (Service.Helpers.fanTableValues[0] == 0)
                                {
                                    this.Level_16.Visibility = Visibility.Hidden;
                                }

                                else if (Service.Helpers.fanTableValues[26] == Service.Helpers.fanTableValues[28] && Service.Helpers.fanTableValues[27] == Service.Helpers.fanTableValues[29])
                                {
                                    this.Level_16.Visibility = Visibility.Hidden;
                                }


                                this.Level_8.Visibility = Visibility.Hidden;
                                this.Level_9.Visibility = Visibility.Hidden;
                                this.Level_10.Visibility = Visibility.Hidden;
                                this.Level_11.Visibility = Visibility.Hidden;
                                this.Level_12.Visibility = Visibility.Hidden;
                                this.Level_13.Visibility = Visibility.Hidden;
                                this.Level_14.Visibility = Visibility.Hidden;
                                this.Level_15.Visibility = Visibility.Hidden;

                                this.Level_16.Visibility = Visibility.Hidden;
                            }

                            // The same three targets are rebound as in the other paths, so the
                            // grid, the canvas and currentTableViewModel agree before the redraw.
                            rgbGrid.DataContext = _rgbs[customIndex];
                            dragCanvas.DataContext = _rgbs[customIndex];
                            currentTableViewModel = _rgbs[customIndex];
                        }


                        // This call comes after the if chain, so it runs for both a fresh and a
                        // cached Dynamic curve but never for Fixed.
                        DrawCustomFanLine();
                    }
                }
                else if (currentMode == Global.FanMode.Eco)
                {
                    // Eco has no build step here, so quietIndex must already point at an entry in
                    // _rgbs before this mode is shown.
                    rgbGrid.DataContext = _rgbs[quietIndex];
                    dragCanvas.DataContext = _rgbs[quietIndex];
                    currentTableViewModel = _rgbs[quietIndex];

                    // Eco sets no caption on this panel. In the generic branch only Fixed and
                    // Dynamic write txtFanMode, so the preset modes keep the previous text.
                    DrawCustomFanLine();
                }
            }

            // Fixed shows fixedDuty and hides fixedDutyNot; every other mode swaps them. Only
            // models without their own sub-panel reach this point.
            if (currentMode == Global.FanMode.Fixed)
            {
                this.fixedDuty.Opacity = 1;
                this.fixedDutyNot.Opacity = 0;
            }
            else
            {
                this.fixedDuty.Opacity = 0;
                this.fixedDutyNot.Opacity = 1;
            }

            // The 17x VF GPU sub-panel is switched after the main panel so both show the same
            // mode.
            if (bSeltevia17xVf)
            {
                // Passes currentMode unchanged. bSeltevia17xVf is also one of the families tested
                // when the Dynamic curve is built above, so those models update both panels in one
                // call.
                UcMyGpu.switchViewMode(currentMode);
                UcMyGpu.DrawCustomFanLine(currentMode);
            }
        }
        #endregion
  
    }
}
