/*
 * Handles the Apply, Return and Scan buttons and the rubber-band selection for the motherboard
 * zone canvas and four ARGB 2.0 header canvases. Apply runs under LockApply: it sets the chosen
 * zone's LED mode, reads the header canvas's ellipses into LED groups, writes them to that
 * header's settings JSON and pushes the effect. Scan deletes a header's info and settings files,
 * clears its canvas and runs the five-phase board scan on a worker task, then draws the LEDs on
 * the UI thread once the info file appears. Each drag-select method turns a selection border into
 * a Rect, marks every control lying wholly inside it, and sets the pattern buttons from what was
 * picked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using GBT_Comm_Fun;
using Pattern_But_Usercontrol;
using RgbCommon;

namespace BraleLio
{
    public partial class ucRGB_Motherboard : UserControl, IGBT_Usercontrol_Interface, IComponentConnector
    {
        /// <summary>
        /// Dispatches on actPanel: Scenes and the four ARGB 2.0 header panels each store a mode
        /// into the selected zone's LED parameters, then push the effect. Any other panel returns
        /// without writing anything. WaveMode is reset to 0 in every applied branch, which steers
        /// btnReturn_Click onto its per-zone path.
        /// </summary>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            List<LedGroupInfo>  ledGroupInfo = new List<LedGroupInfo>();

            // Holding LockApply keeps the parameter edits, the JSON write, SetLedEffect and
            // WriteWaveSetting from interleaving with other code that takes the same lock.
            lock (this.LockApply)
            {
                if (this.actPanel == ActivePanel.Scenes)
                {
                    this.WaveMode = 0;
                    // A zone whose iParaIdx is -1 owns its own entry in lstLedParam; otherwise it
                    // writes the shared entry. For example, zone_selected 3 with iParaIdx 1 edits
                    // lstLedParam[1], while iParaIdx -1 edits lstLedParam[3].
                    int idx = (this.lstArea[this.zone_selected].iParaIdx == -1) ? this.zone_selected : this.lstArea[this.zone_selected].iParaIdx;
                    this.lstLedParam[idx].ledMode = 70;
                    SetScenes();
                    SetLedEffect();
                }
                else if (this.actPanel == ActivePanel.ARGB20_PH0)
                {
                    // A header with no scanned LEDs leaves its mode, canvas and file untouched.
                    // Control still falls through to WriteWaveSetting below.
                    if (gen2Info_Ph0.totalLeds != 0)
                    {
                        this.WaveMode = 0;
                        int idx = (this.lstArea[this.zone_selected].iParaIdx == -1) ? this.zone_selected : this.lstArea[this.zone_selected].iParaIdx;
                        this.lstLedParam[idx].ledMode = 71;
                        SetUcBtnState();
                        // ledGroupInfo starts empty on each click, so only the groups read from
                        // this canvas now end up in the config.
                        ScanEllipses(canv_argb20_ph0, ref ledGroupInfo);
                        // ToList gives the config its own list object, separate from the local
                        // one. The group entries inside are shared, not cloned.
                        aRGB20EffCfg_PH0.ledGroupInfos = ledGroupInfo.ToList();
                        // This settings file is the one btnScan_Click deletes before rescanning
                        // header 0. It therefore holds only groups applied since the last scan.
                        object_to_jsonfile(aRGB20EffCfg_PH0, typeof(ARGB20EffCfg), jsFiles.ArgbG2Header0Setting);
                        SetLedEffect();
                    }
                }
                else if (this.actPanel == ActivePanel.ARGB20_PH1)
                {
                    // Same steps as header 0, using header 1's LED count, canvas, config object
                    // and settings file.
                    if (gen2Info_Ph1.totalLeds != 0)
                    {
                        this.WaveMode = 0;
                        int idx = (this.lstArea[this.zone_selected].iParaIdx == -1) ? this.zone_selected : this.lstArea[this.zone_selected].iParaIdx;
                        this.lstLedParam[idx].ledMode = 71;
                        SetUcBtnState();
                        ScanEllipses(canv_argb20_ph1, ref ledGroupInfo);
                        aRGB20EffCfg_PH1.ledGroupInfos = ledGroupInfo.ToList();
                        object_to_jsonfile(aRGB20EffCfg_PH1, typeof(ARGB20EffCfg), jsFiles.ArgbG2Header1Setting);
                        SetLedEffect();
                    }
                }
                else if (this.actPanel == ActivePanel.ARGB20_PH2)
                {
                    // Same steps as header 0, for header 2's canvas, config and settings file.
                    if (gen2Info_Ph2.totalLeds != 0)
                    {
                        this.WaveMode = 0;
                        int idx = (this.lstArea[this.zone_selected].iParaIdx == -1) ? this.zone_selected : this.lstArea[this.zone_selected].iParaIdx;
                        this.lstLedParam[idx].ledMode = 71;
                        SetUcBtnState();
                        ScanEllipses(canv_argb20_ph2, ref ledGroupInfo);
                        aRGB20EffCfg_PH2.ledGroupInfos = ledGroupInfo.ToList();
                        object_to_jsonfile(aRGB20EffCfg_PH2, typeof(ARGB20EffCfg), jsFiles.ArgbG2Header2Setting);
                        SetLedEffect();
                    }
                }
                else if (this.actPanel == ActivePanel.ARGB20_PH3)
                {
                    // Same steps as header 0, for header 3's canvas, config and settings file.
                    if (gen2Info_Ph3.totalLeds != 0)
                    {
                        this.WaveMode = 0;
                        int idx = (this.lstArea[this.zone_selected].iParaIdx == -1) ? this.zone_selected : this.lstArea[this.zone_selected].iParaIdx;
                        this.lstLedParam[idx].ledMode = 71;
                        SetUcBtnState();
                        ScanEllipses(canv_argb20_ph3, ref ledGroupInfo);
                        aRGB20EffCfg_PH3.ledGroupInfos = ledGroupInfo.ToList();
                        object_to_jsonfile(aRGB20EffCfg_PH3, typeof(ARGB20EffCfg), jsFiles.ArgbG2Header3Setting);
                        SetLedEffect();
                    }
                }
                else
                {
                    // Leaving the lock block by return releases LockApply. WriteWaveSetting is
                    // skipped for panels other than the five handled above.
                    return;
                }
                // Runs for Scenes and every ARGB 2.0 panel, including a header branch that did
                // nothing because it had zero LEDs.
                WriteWaveSetting();
            }
            return;
        }

        /// <summary>
        /// Goes back to the motherboard zone panel and rebuilds its pattern buttons. It then
        /// selects either the wave button or the selected zone's own mode, and reloads the LED
        /// effect in the background.
        /// </summary>
        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            SwitchPanel(ActivePanel.MBZones);
            LoadPatternBtn(4, -1);
            if (this.WaveMode != 0)
            {
                // Wave buttons sit 35 above the wave number: WaveMode 2 selects button 37.
                this.Pattern_Obj.Set_But_Selected(this.WaveMode + 35);
                AssocWaveZone(false);
                EnableControl(0);
            }
            else
            {
                // check_link_to yields -1 for an unlinked zone. Otherwise it gives the index whose
                // parameters the zone follows, and that index is read instead.
                int idx = check_link_to(this.zone_selected);
                int from_idx = (idx != -1) ? idx : this.zone_selected;
                // Mode 71 is the one Apply stores for ARGB 2.0 headers. If the zone's header pin
                // "0" or "1" has no scanned LEDs, the mode falls back to 9 before the buttons are
                // set.
                if (lstLedParam[from_idx].ledMode == 71)
                {
                    // Only pin numbers "0" and "1" are checked here. A zone on any other pin keeps
                    // mode 71 whatever its LED count.
                    if (lstLLayout[from_idx].szPinNum == "0")
                    {
                        if (this.gen2Info_Ph0.totalLeds < 1)
                        {
                            this.lstLedParam[from_idx].ledMode = 9;
                        }
                    }
                    else if (lstLLayout[from_idx].szPinNum == "1")
                    {
                        if (this.gen2Info_Ph1.totalLeds < 1)
                        {
                            this.lstLedParam[from_idx].ledMode = 9;
                        }
                    }
                }
                // The stored mode number is used directly as a PatternType value and as the button
                // id, so both must share the same numbering.
                EnableControl((PatternType)lstLedParam[from_idx].ledMode);
                Pattern_Obj.Set_But_Selected(lstLedParam[from_idx].ledMode);
            }
            // Only the per-zone path restores the earlier state; a zone with an active wave keeps
            // the wave selection made above.
            if (this.WaveMode == 0)
            {
                RestorePreState(true);
            }

            // LoadLedEffect runs on a pool thread so the click returns at once. The log line marks
            // each call.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                LogFile.wrLog("[msg_434]: LoadLedEffect() is called.");
                LoadLedEffect(false);
            });
            return;
        }

        /// <summary>
        /// One ARGB 2.0 scan: the board scans every header in five phases (scan_argb20_ph0 to
        /// ph4) and writes each header's ArgbG2Header&lt;N&gt;Info.json in the last. False when a
        /// phase fails.
        /// </summary>
        private bool ScanARGB20()
        {
            GBT_Comm_Fun.Device_Capability_Desp sink_info;
            for (int ph = 0; ph <= 4; ph++)
            {
                if (!SendCmd("scan_argb20_ph" + ph, "", out sink_info))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// digiPHeader_Selected 0 to 3 picks the panel, busy flag, info and settings files, "no
        /// Gen2" text block and canvas for one header. Any other value does nothing. Each bScanning
        /// flag keeps a second click from starting an overlapping scan of the same header.
        /// </summary>
        private void btnScan_Click(object sender, RoutedEventArgs e)
        {
            switch (digiPHeader_Selected)
            {
                case 0:
                    // The panel is switched before the busy check, so clicking during a running
                    // scan still shows that header's panel.
                    SwitchPanel(ActivePanel.ARGB20_PH0);
                    if (!bScanning_ARGB20_PH0)
                    {
                        // Set on the UI thread before the task starts and cleared only by the
                        // task, so clicks arriving in between return at the else branch.
                        bScanning_ARGB20_PH0 = true;
                        // Deleting the old info file makes the wait loop below end only when the
                        // new scan writes it. Removing the settings file drops group settings tied
                        // to the previous layout.
                        if (File.Exists(jsFiles.ArgbG2Header0Info))
                        {
                            File.Delete(jsFiles.ArgbG2Header0Info);
                        }
                        if (File.Exists(jsFiles.ArgbG2Header0Setting))
                        {
                            File.Delete(jsFiles.ArgbG2Header0Setting);
                        }
                        this.txblk_NoGen2_1.Visibility = Visibility.Hidden;
                        // Keeps the first four canvas children and removes everything after them,
                        // such as ellipses from an earlier scan. RemoveRange needs the canvas to
                        // hold at least four children.
                        this.canv_argb20_ph0.Children.RemoveRange(4, (this.canv_argb20_ph0.Children.Count - 4));
                        // Shows the busy indicator. The task hides it again on the UI thread once
                        // the LEDs are drawn.
                        ShowSprocketControl1(true);
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            GBT_Comm_Fun.Device_Capability_Desp sink_info;
                            // ScanARGB20 sends all five scan phases regardless of which header was
                            // clicked.
                            bool bScanned = ScanARGB20();

                            // The scan writes the info file in its last phase; a failed scan writes none,
                            // so the wait ends with it.
                            while (bScanned && !File.Exists(jsFiles.ArgbG2Header0Info))
                            {
                                // The condition never becomes true, so SpinUntil simply waits out
                                // its 100 ms timeout. The loop therefore polls for the file about
                                // ten times a second.
                                System.Threading.SpinWait.SpinUntil(() =>
                                {
                                    return false;
                                }, 100);
                                LogFile.wrLog("[msg_4833]: Waiting for jsFiles.ArgbG2Header0Info file.");
                            }
                            // ShowARGB20Leds and the indicator touch WPF elements, so they run
                            // through the Dispatcher on the UI thread. Invoke blocks the task
                            // until both finish.
                            this.Dispatcher.Invoke(() =>
                            {
                                ShowARGB20Leds(0);
                                ShowSprocketControl1(false);
                            });
                            // A plain 500 ms wait that keeps the busy flag set a little longer
                            // after drawing, so clicks within that time are still ignored.
                            System.Threading.SpinWait.SpinUntil(() =>
                            {
                                return false;
                            }, 500);
                            bScanning_ARGB20_PH0 = false;
                        });
                    }
                    else
                    {
                        // A scan of this header is already running. Returning here also skips the
                        // pattern button reload after the switch.
                        return;
                    }
                    break;
                // Header 1: same sequence as case 0, with its own flag, files, text block and
                // canvas.
                case 1:
                    SwitchPanel(ActivePanel.ARGB20_PH1);
                    if (!bScanning_ARGB20_PH1)
                    {
                        bScanning_ARGB20_PH1 = true;
                        if (File.Exists(jsFiles.ArgbG2Header1Info))
                        {
                            File.Delete(jsFiles.ArgbG2Header1Info);
                        }
                        if (File.Exists(jsFiles.ArgbG2Header1Setting))
                        {
                            File.Delete(jsFiles.ArgbG2Header1Setting);
                        }
                        this.txblk_NoGen2_2.Visibility = Visibility.Hidden;
                        this.canv_argb20_ph1.Children.RemoveRange(4, (this.canv_argb20_ph1.Children.Count - 4));
                        ShowSprocketControl1(true);
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            GBT_Comm_Fun.Device_Capability_Desp sink_info;
                            bool bScanned = ScanARGB20();

                            while (bScanned && !File.Exists(jsFiles.ArgbG2Header1Info))
                            {
                                System.Threading.SpinWait.SpinUntil(() =>
                                {
                                    return false;
                                }, 100);
                                LogFile.wrLog("[msg_4834]: Waiting for jsFiles.ArgbG2Header1Info file.");
                            }
                            this.Dispatcher.Invoke(() =>
                            {
                                ShowARGB20Leds(1);
                                ShowSprocketControl1(false);
                            });
                            System.Threading.SpinWait.SpinUntil(() =>
                            {
                                return false;
                            }, 500);
                            bScanning_ARGB20_PH1 = false;
                        });
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Header 2: same sequence as case 0, with its own flag, files, text block and
                // canvas.
                case 2:
                    SwitchPanel(ActivePanel.ARGB20_PH2);
                    if (!bScanning_ARGB20_PH2)
                    {
                        bScanning_ARGB20_PH2 = true;
                        if (File.Exists(jsFiles.ArgbG2Header2Info))
                        {
                            File.Delete(jsFiles.ArgbG2Header2Info);
                        }
                        if (File.Exists(jsFiles.ArgbG2Header2Setting))
                        {
                            File.Delete(jsFiles.ArgbG2Header2Setting);
                        }

                        this.txblk_NoGen2_3.Visibility = Visibility.Hidden;
                        this.canv_argb20_ph2.Children.RemoveRange(4, (this.canv_argb20_ph2.Children.Count - 4));
                        ShowSprocketControl1(true);
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            GBT_Comm_Fun.Device_Capability_Desp sink_info;
                            bool bScanned = ScanARGB20();

                            while (bScanned && !File.Exists(jsFiles.ArgbG2Header2Info))
                            {
                                System.Threading.SpinWait.SpinUntil(() =>
                                {
                                    return false;
                                }, 100);
                                LogFile.wrLog("[msg_4842]: Waiting for jsFiles.ArgbG2Header2Info file.");
                            }
                            this.Dispatcher.Invoke(() =>
                            {
                                ShowARGB20Leds(2);
                                ShowSprocketControl1(false);
                            });
                            System.Threading.SpinWait.SpinUntil(() =>
                            {
                                return false;
                            }, 500);
                            bScanning_ARGB20_PH2 = false;
                        });
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Header 3: same sequence as case 0, with its own flag, files, text block and
                // canvas.
                case 3:
                    SwitchPanel(ActivePanel.ARGB20_PH3);
                    if (!bScanning_ARGB20_PH3)
                    {
                        bScanning_ARGB20_PH3 = true;
                        if (File.Exists(jsFiles.ArgbG2Header3Info))
                        {
                            File.Delete(jsFiles.ArgbG2Header3Info);
                        }
                        if (File.Exists(jsFiles.ArgbG2Header3Setting))
                        {
                            File.Delete(jsFiles.ArgbG2Header3Setting);
                        }

                        this.txblk_NoGen2_4.Visibility = Visibility.Hidden;
                        this.canv_argb20_ph3.Children.RemoveRange(4, (this.canv_argb20_ph3.Children.Count - 4));
                        ShowSprocketControl1(true);
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            GBT_Comm_Fun.Device_Capability_Desp sink_info;
                            bool bScanned = ScanARGB20();

                            while (bScanned && !File.Exists(jsFiles.ArgbG2Header3Info))
                            {
                                System.Threading.SpinWait.SpinUntil(() =>
                                {
                                    return false;
                                }, 100);
                                LogFile.wrLog("[msg_485]: Waiting for jsFiles.ArgbG2Header3Info file.");
                            }
                            this.Dispatcher.Invoke(() =>
                            {
                                ShowARGB20Leds(3);
                                ShowSprocketControl1(false);
                            });
                            System.Threading.SpinWait.SpinUntil(() =>
                            {
                                return false;
                            }, 500);
                            bScanning_ARGB20_PH3 = false;
                        });
                    }
                    else
                    {
                        return;
                    }
                    break;
                default:
                    // An unknown header index switches no panel and starts no scan.
                    return;
            }
            // Runs right after the scan task is started, not after it finishes, so the ARGB 2.0
            // buttons appear while scanning continues.
            LoadPatternBtnForARGB20Func();
            EnableControl(false);
            return;
        }

        /// <summary>
        /// Bounds are inclusive: X must lie in 50..990 and Y in 160..1180. For example, (50, 160)
        /// is inside and (49, 500) is out.
        /// </summary>
        private bool out_of_range(Point _p)
        {
            if (_p.X < 50 || _p.Y <160)
            {
                return true;
            }
            else if (_p.X > 990 || _p.Y > 1180)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A wider box than out_of_range: X in 2..1000 and Y in 100..1180, both inclusive. (2, 100)
        /// is inside; (1, 500) is out.
        /// </summary>
        private bool out_of_range2(Point _p)
        {
            if (_p.X < 2 || _p.Y < 100)
            {
                return true;
            }
            else if (_p.X > 1000 || _p.Y > 1180)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rubber-band selection on the motherboard zone canvas. Every zone is first cleared, then
        /// each zone button wholly inside sel_rect_bod is marked, its area flagged and
        /// zone_sel_count raised by one. Linkage is processed for each flagged area only after all
        /// flags are set.
        /// </summary>
        private void ApplyDragSelectionRect()
        {
            double x, y;
            double Width, Height;
            Rect _dragSelectionRect;

            // The border's canvas position and size form the selection rect, in the same
            // coordinates as the buttons' xPos and yPos.
            x = Canvas.GetLeft(sel_rect_bod);
            y = Canvas.GetTop(sel_rect_bod);
            Width = sel_rect_bod.Width;
            Height = sel_rect_bod.Height;
            _dragSelectionRect = new Rect(x, y, Width, Height);

            for (int i = 0; i < lstArea.Count; i++)
            {
                AreaInfo area = lstArea[i];
                Rect rcUC;
                int uiType = area.iBtnType;
                // Cleared for every area, so an area whose button is skipped or lies outside the
                // rect ends up unselected.
                area.iSelected = 0;

                switch (uiType)
                {
                    case 1:
                        // iColl_idx is the area's index into uc_main_canvas.Children. If that
                        // child is not the expected button type, the cast yields null and the area
                        // stays unselected.
                        myUserCtrl.ucBtnType1 ucBtn1 = uc_main_canvas.Children[area.iColl_idx] as myUserCtrl.ucBtnType1;
                        // Buttons whose RgbType is "0" or "7" can't be picked, and their
                        // bIsSelected is left as it was.
                        if((ucBtn1 != null) && (ucBtn1.RgbType != "0") && (ucBtn1.RgbType != "7"))
                        {
                            rcUC = new Rect(ucBtn1.xPos, ucBtn1.yPos, ucBtn1.Width, ucBtn1.Height);
                            // Rect.Contains(Rect) is true only when the button lies entirely
                            // inside. With the rect at (100,100) sized 200x200, a button at
                            // (150,150) sized 40x40 is picked, but one at (280,150) sized 40x40 is
                            // not.
                            ucBtn1.bIsSelected = _dragSelectionRect.Contains(rcUC);
                            if(ucBtn1.bIsSelected == true)
                            {
                                area.iSelected = 1;
                                zone_sel_count++;
                            }
                        }
                        break;
                    case 2:
                        myUserCtrl.ucBtnType2 ucBtn2 = uc_main_canvas.Children[area.iColl_idx] as myUserCtrl.ucBtnType2;
                        if ((ucBtn2 != null) && (ucBtn2.RgbType != "0") && (ucBtn2.RgbType != "7"))
                        {
                            rcUC = new Rect(ucBtn2.xPos, ucBtn2.yPos, ucBtn2.Width, ucBtn2.Height);
                            ucBtn2.bIsSelected = _dragSelectionRect.Contains(rcUC);
                            if (ucBtn2.bIsSelected == true)
                            {
                                area.iSelected = 1;
                                zone_sel_count++;
                            }
                        }
                        break;
                    case 3:
                        myUserCtrl.ucBtnType3 ucBtn3 = uc_main_canvas.Children[area.iColl_idx] as myUserCtrl.ucBtnType3;
                        if ((ucBtn3 != null) && (ucBtn3.RgbType != "0") && (ucBtn3.RgbType != "7"))
                        {
                            rcUC = new Rect(ucBtn3.xPos, ucBtn3.yPos, ucBtn3.Width, ucBtn3.Height);
                            ucBtn3.bIsSelected = _dragSelectionRect.Contains(rcUC);
                            if (ucBtn3.bIsSelected == true)
                            {
                                area.iSelected = 1;
                                zone_sel_count++;
                            }
                        }
                        break;
                    case 4:
                        // Types 4 and 5 have no RgbType filter; any contained button of these
                        // types is selected.
                        myUserCtrl.ucBtnType4 ucBtn4 = uc_main_canvas.Children[area.iColl_idx] as myUserCtrl.ucBtnType4;
                        if (ucBtn4 != null)
                        {
                            rcUC = new Rect(ucBtn4.xPos, ucBtn4.yPos, ucBtn4.Width, ucBtn4.Height);
                            ucBtn4.bIsSelected = _dragSelectionRect.Contains(rcUC);
                            if (ucBtn4.bIsSelected == true)
                            {
                                area.iSelected = 1;
                                zone_sel_count++;
                            }
                        }
                        break;
                    case 5:
                        myUserCtrl.ucBtnType5 ucBtn5 = uc_main_canvas.Children[area.iColl_idx] as myUserCtrl.ucBtnType5;
                        if (ucBtn5 != null)
                        {
                            rcUC = new Rect(ucBtn5.xPos, ucBtn5.yPos, ucBtn5.Width, ucBtn5.Height);
                            ucBtn5.bIsSelected = _dragSelectionRect.Contains(rcUC);
                            if (ucBtn5.bIsSelected == true)
                            {
                                area.iSelected = 1;
                                zone_sel_count++;
                            }
                        }
                        break;
                }
                // The edited entry is stored back into the list, which is what makes the iSelected
                // change hold when AreaInfo is a value type.
                lstArea[i] = area;
            }
            // A second pass so ProcLinkage sees the complete set of flags, rather than a set still
            // being built.
            for (int i=0; i<lstArea.Count; i++)
            {
                AreaInfo areaInfo = lstArea[i];
                if(areaInfo.iSelected == 1)
                {
                    ProcLinkage(areaInfo.iZone, areaInfo.iParaIdx);
                }
            }
            // Rebuilds the pattern buttons for the selection and resets the controls to their
            // default state.
            LoadPatternBtn(1, -1);
            EnableControl(0);
        }

        /// <summary>
        /// Rubber-band selection of LED ellipses on header 0's canvas, using sel_rect_bod2. It
        /// records the child indices of the contained ellipses and checks whether they all share a
        /// mode and a colour. Those checks decide how the pattern controls are enabled.
        /// </summary>
        private void ApplyDragSelectionRect2()
        {
            bool bAllModeSame = true;
            bool bAllColorSame = true;
            bool bColorAdjustable = true;
            double x, y;
            double Width, Height;
            ARGB20_Setting _setting = new ARGB20_Setting();

            x = Canvas.GetLeft(sel_rect_bod2);
            y = Canvas.GetTop(sel_rect_bod2);
            Width = sel_rect_bod2.Width;
            Height = sel_rect_bod2.Height;
            Rect _dragSelectionRect = new Rect(x, y, Width, Height);

            // lstSelectedEllUCs is shared by all four header canvases, so each drag replaces
            // whatever selection the last one left.
            if (this.lstSelectedEllUCs.Count > 0)
            {
                this.lstSelectedEllUCs.Clear();
            }

            for (int i = 0; i < this.canv_argb20_ph0.Children.Count; i++)
            {
                // Only ucEllipse children can be selected; other canvas children fail the cast and
                // are skipped.
                myUserCtrl.ucEllipse ucEllipse = this.canv_argb20_ph0.Children[i] as myUserCtrl.ucEllipse;
                if (ucEllipse != null)
                {
                    Rect rcUC;
                    rcUC = new Rect(ucEllipse.xPos, ucEllipse.yPos, ucEllipse.Width, ucEllipse.Height);
                    ucEllipse.bIsSelected = _dragSelectionRect.Contains(rcUC);
                    if (ucEllipse.bIsSelected == true)
                    {
                        // The canvas child index is stored, not the ellipse itself, so the list
                        // stays meaningful only while the canvas children are unchanged.
                        this.lstSelectedEllUCs.Add(i);
                        // The first contained ellipse seeds the reference setting that later
                        // ellipses are compared against.
                        if (this.lstSelectedEllUCs.Count == 1)
                        {
                            _setting.Mode = ucEllipse.iMode;
                            // The assignment inside the condition records whether the first
                            // ellipse's mode takes a colour. Only then is its colour copied, so
                            // _setting.Color keeps its default otherwise.
                            if ((bColorAdjustable = ColorAdjustable(_setting.Mode)) == true)
                            {
                                _setting.Color = ucEllipse.iColor;
                            }
                            _setting.SpLv = ucEllipse.iSpeedLv;
                            _setting.BriLv = ucEllipse.iBrightnessLv;
                        }
                        else
                        {
                            // Ellipses with several modes fall into the else branch below and
                            // select button 15.
                            if (bAllModeSame && (_setting.Mode != ucEllipse.iMode))
                            {
                                bAllModeSame = false;
                            }
                            // Colours are compared only when the first ellipse's mode is
                            // colour-adjustable. For three ellipses in mode 1 with colours A, A,
                            // B, the mode stays "same" and the colour becomes "not same".
                            if (bColorAdjustable && bAllColorSame && (_setting.Color != ucEllipse.iColor))
                            {
                                bAllColorSame = false;
                            }
                        }
                    }
                }
            }
            // With nothing inside the rect, the controls keep their previous state.
            if (this.lstSelectedEllUCs.Count > 0)
            {
                if (bAllModeSame == true)
                {
                    // Passes the seeded setting, with speed and brightness taken from the first
                    // ellipse, and whether every colour matched.
                    EnableControl(bAllColorSame, _setting);
                }
                else
                {
                    EnableControl(0);
                    // Mixed modes reset the controls and highlight pattern button 15.
                    this.Pattern_Obj.Set_But_Selected(15);
                }
            }
        }

        /// <summary>
        /// Same selection logic as ApplyDragSelectionRect2, applied to sel_rect_bod3 and header 1's
        /// canvas.
        /// </summary>
        private void ApplyDragSelectionRect3()
        {
            bool bAllModeSame = true;
            bool bAllColorSame = true;
            bool bColorAdjustable = true;
            double x, y;
            double Width, Height;
            ARGB20_Setting _setting = new ARGB20_Setting();

            x = Canvas.GetLeft(sel_rect_bod3);
            y = Canvas.GetTop(sel_rect_bod3);
            Width = sel_rect_bod3.Width;
            Height = sel_rect_bod3.Height;
            Rect _dragSelectionRect = new Rect(x, y, Width, Height);

            // Clears the shared selection, so a drag on header 1 also drops any ellipses picked on
            // another header.
            if (this.lstSelectedEllUCs.Count > 0)
            {
                this.lstSelectedEllUCs.Clear();
            }

            for (int i = 0; i < this.canv_argb20_ph1.Children.Count; i++)
            {
                myUserCtrl.ucEllipse ucEllipse = this.canv_argb20_ph1.Children[i] as myUserCtrl.ucEllipse;
                if (ucEllipse != null)
                {
                    Rect rcUC;
                    rcUC = new Rect(ucEllipse.xPos, ucEllipse.yPos, ucEllipse.Width, ucEllipse.Height);
                    ucEllipse.bIsSelected = _dragSelectionRect.Contains(rcUC);
                    if (ucEllipse.bIsSelected == true)
                    {
                        this.lstSelectedEllUCs.Add(i);
                        if (this.lstSelectedEllUCs.Count == 1)
                        {
                            _setting.Mode = ucEllipse.iMode;
                            if ((bColorAdjustable = ColorAdjustable(_setting.Mode)) == true)
                            {
                                _setting.Color = ucEllipse.iColor;
                            }
                            _setting.SpLv = ucEllipse.iSpeedLv;
                            _setting.BriLv = ucEllipse.iBrightnessLv;
                        }
                        else
                        {
                            if (bAllModeSame && (_setting.Mode != ucEllipse.iMode))
                            {
                                bAllModeSame = false;
                            }
                            if (bColorAdjustable && bAllColorSame && (_setting.Color != ucEllipse.iColor))
                            {
                                bAllColorSame = false;
                            }
                        }
                    }
                }
            }

            if (this.lstSelectedEllUCs.Count > 0)
            {
                if (bAllModeSame == true)
                {
                    EnableControl(bAllColorSame, _setting);
                }
                else
                {
                    EnableControl(0);
                    this.Pattern_Obj.Set_But_Selected(15);
                }
            }
        }

        /// <summary>
        /// Same selection logic as ApplyDragSelectionRect2, applied to sel_rect_bod4 and header 2's
        /// canvas.
        /// </summary>
        private void ApplyDragSelectionRect4()
        {
            bool bAllModeSame = true;
            bool bAllColorSame = true;
            bool bColorAdjustable = true;
            double x, y;
            double Width, Height;
            ARGB20_Setting _setting = new ARGB20_Setting();

            x = Canvas.GetLeft(sel_rect_bod4);
            y = Canvas.GetTop(sel_rect_bod4);
            Width = sel_rect_bod4.Width;
            Height = sel_rect_bod4.Height;
            Rect _dragSelectionRect = new Rect(x, y, Width, Height);

            if (this.lstSelectedEllUCs.Count > 0)
            {
                this.lstSelectedEllUCs.Clear();
            }

            for (int i = 0; i < this.canv_argb20_ph2.Children.Count; i++)
            {
                myUserCtrl.ucEllipse ucEllipse = this.canv_argb20_ph2.Children[i] as myUserCtrl.ucEllipse;
                if (ucEllipse != null)
                {
                    Rect rcUC;
                    rcUC = new Rect(ucEllipse.xPos, ucEllipse.yPos, ucEllipse.Width, ucEllipse.Height);
                    ucEllipse.bIsSelected = _dragSelectionRect.Contains(rcUC);
                    if (ucEllipse.bIsSelected == true)
                    {
                        this.lstSelectedEllUCs.Add(i);
                        if (this.lstSelectedEllUCs.Count == 1)
                        {
                            _setting.Mode = ucEllipse.iMode;
                            if ((bColorAdjustable = ColorAdjustable(_setting.Mode)) == true)
                            {
                                _setting.Color = ucEllipse.iColor;
                            }
                            _setting.SpLv = ucEllipse.iSpeedLv;
                            _setting.BriLv = ucEllipse.iBrightnessLv;
                        }
                        else
                        {
                            if (bAllModeSame && (_setting.Mode != ucEllipse.iMode))
                            {
                                bAllModeSame = false;
                            }
                            if (bColorAdjustable && bAllColorSame && (_setting.Color != ucEllipse.iColor))
                            {
                                bAllColorSame = false;
                            }
                        }
                    }
                }
            }

            if (this.lstSelectedEllUCs.Count > 0)
            {
                if (bAllModeSame == true)
                {
                    EnableControl(bAllColorSame, _setting);
                }
                else
                {
                    EnableControl(0);
                    this.Pattern_Obj.Set_But_Selected(15);
                }
            }
        }

        /// <summary>
        /// Same selection logic as ApplyDragSelectionRect2, applied to sel_rect_bod5 and header 3's
        /// canvas.
        /// </summary>
        private void ApplyDragSelectionRect5()
        {
            bool bAllModeSame = true;
            bool bAllColorSame = true;
            bool bColorAdjustable = true;
            double x, y;
            double Width, Height;
            ARGB20_Setting _setting = new ARGB20_Setting();

            x = Canvas.GetLeft(sel_rect_bod5);
            y = Canvas.GetTop(sel_rect_bod5);
            Width = sel_rect_bod5.Width;
            Height = sel_rect_bod5.Height;
            Rect _dragSelectionRect = new Rect(x, y, Width, Height);

            if (this.lstSelectedEllUCs.Count > 0)
            {
                this.lstSelectedEllUCs.Clear();
            }

            for (int i = 0; i < this.canv_argb20_ph3.Children.Count; i++)
            {
                myUserCtrl.ucEllipse ucEllipse = this.canv_argb20_ph3.Children[i] as myUserCtrl.ucEllipse;
                if (ucEllipse != null)
                {
                    Rect rcUC;
                    rcUC = new Rect(ucEllipse.xPos, ucEllipse.yPos, ucEllipse.Width, ucEllipse.Height);
                    ucEllipse.bIsSelected = _dragSelectionRect.Contains(rcUC);
                    if (ucEllipse.bIsSelected == true)
                    {
                        this.lstSelectedEllUCs.Add(i);
                        if (this.lstSelectedEllUCs.Count == 1)
                        {
                            _setting.Mode = ucEllipse.iMode;
                            if ((bColorAdjustable = ColorAdjustable(_setting.Mode)) == true)
                            {
                                _setting.Color = ucEllipse.iColor;
                            }
                            _setting.SpLv = ucEllipse.iSpeedLv;
                            _setting.BriLv = ucEllipse.iBrightnessLv;
                        }
                        else
                        {
                            if (bAllModeSame && (_setting.Mode != ucEllipse.iMode))
                            {
                                bAllModeSame = false;
                            }
                            if (bColorAdjustable && bAllColorSame && (_setting.Color != ucEllipse.iColor))
                            {
                                bAllColorSame = false;
                            }
                        }
                    }
                }
            }

            if (this.lstSelectedEllUCs.Count > 0)
            {
                if (bAllModeSame == true)
                {
                    EnableControl(bAllColorSame, _setting);
                }
                else
                {
                    EnableControl(0);
                    this.Pattern_Obj.Set_But_Selected(15);
                }
            }
        }

        /// <summary>
        /// Picks a random group number from 1 to 999 that is not yet in lstSkipNum and records it
        /// there. The loop ends only while an unused value in that range remains.
        /// </summary>
        private int AssignGroupSN()
        {
            int sn;

            Random rd = new Random();
            do
            {
                // Random.Next's upper bound is exclusive, so 1000 itself is never drawn.
                sn = rd.Next(1, 1000);
            } while (this.lstSkipNum.Count > 0 && this.lstSkipNum.Contains(sn));

            // Recording the number means later calls skip it, which keeps numbers unique until
            // lstSkipNum is cleared elsewhere.
            this.lstSkipNum.Add(sn);
            return sn;
        }

        /// <summary>
        /// True only for modes 0, 1, 4, 11, 12, 13, 14 and 17; every other mode number gives false.
        /// The drag-select methods use it to decide whether colour is compared and copied.
        /// </summary>
        private bool ColorAdjustable(int mode)
        {
            switch (mode)
            {
                case 0:
                case 1:
                case 4:
                case 11:
                case 12:
                case 13:
                case 14:
                case 17:
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Writes each LED group to the log. Each group gets a header line with its mode name,
        /// colour as eight hex digits, speed and brightness, then one line of sections and one line
        /// per expected colour.
        /// </summary>
        private void DumpGroupInfos(List<LedGroupInfo> ledGroupInfos)
        {
            // An empty list writes nothing, not even the separator.
            if (ledGroupInfos.Count < 1)
            {
                return;
            }

            LogFile.wrLog("##########################################################");
            LogFile.wrLog(string.Format("[msg_589]: ledGroupInfos.Count = {0}", ledGroupInfos.Count));
            foreach (var groupInfo in ledGroupInfos)
            {
                LogFile.wrLog($"##########################################################");
                // The mode is cast to PatternType, so a number without a named value prints as the
                // bare number.
                LogFile.wrLog($"[msg_590]: grp = {groupInfo.iGroup}, mode = {((PatternType)(groupInfo.iLedMode)).ToString()}, color = 0x{groupInfo.iLedColor:X8}, speed = {groupInfo.iSpLv}, brightness = {groupInfo.iBriLv}");
                LogFile.wrLog($"=== [SectionInfo] ===");
                string strSecInfo = "";
                foreach (var sec in groupInfo.lstSectionInfo)
                {
                    // All sections share one line, each ending in '#': sections (0,5) and (10,3)
                    // give "start=0, len=5#start=10, len=3#".
                    strSecInfo += $"start={sec.start_sn}, len={sec.length}#";
                }
                LogFile.wrLog(strSecInfo);

                LogFile.wrLog($"=== [ExpectColor] ===");
                strSecInfo = "";
                foreach (var expColor in groupInfo.lstExpColor)
                {
                    // Reset for each expected colour, so every colour gets its own log line
                    // followed by its comma-separated serial numbers.
                    strSecInfo = $"[msg_592]: color=0x{expColor.iColor:X8}, Sn= ";
                    foreach (var seq in expColor.lstSN)
                    {
                        strSecInfo += $"{seq}, ";
                    }
                    LogFile.wrLog(strSecInfo);
                }
            }
        }
    }
}
