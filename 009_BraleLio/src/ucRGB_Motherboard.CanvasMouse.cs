/*
 * Turns mouse presses, drags and releases on the motherboard canvas and on four ARGB canvases (PH0
 * to PH3) into rubber-band selections, and rebuilds LED group descriptions from the ellipse
 * controls placed on a canvas. A left press inside the visible canvas records the start point and
 * a zero-size rectangle. Mouse moves turn the press into a drag once the pointer travels farther
 * than DragThreshold, then resize that rectangle. Release applies the drag and copies the
 * rectangle into Select_Area. The fields orgPos, isLeftMouseButtonDownOnWindow,
 * isDraggingSelectionRect and Select_Area carry state between the three handlers, and each handler
 * serves only the first visible canvas in the order main, PH0, PH1, PH2, PH3. The remaining
 * helpers build default effect parameters per light layout, test capability bits and model names,
 * and query the board's gen2 init state.
 */
using Norrano.IC.Profile;
using BraleLio.myUserCtrl;
using MB_RGB_Capability;
using RgbCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Pattern_Args_Usercontrol;
using GBT_Comm_Fun;
using MB.TORDARA;
using Pattern_But_Usercontrol;



namespace BraleLio
{
    /// <summary>
    /// ucRGB_Motherboard.xaml 的互動邏輯
    /// </summary>
    public partial class ucRGB_Motherboard : UserControl
    {
        /// <summary>
        /// Walks the ucEllipse children of canv in child order and folds them into one LedGroupInfo
        /// per LED mode. A run of consecutive ellipses with the same mode becomes one SectionInfo
        /// (start_sn plus length). Ellipses whose colour differs from the group's base colour are
        /// listed per colour in lstExpColor. new_ledgInfo is the group being filled; it is written
        /// into ledGroupInfos when the mode changes and once more after the loop.
        /// </summary>
        private void ScanEllipses(Canvas canv, ref List<LedGroupInfo> ledGroupInfos)
        {
            LedGroupInfo new_ledgInfo = null;
            int i = -1;

            // The output list is emptied first, so each call rebuilds the groups from scratch
            // instead of merging with an earlier scan.
            if (ledGroupInfos.Count > 0)
            {
                ledGroupInfos.Clear();
            }

            if (lstSkipNum.Count > 0)
            {
                lstSkipNum.Clear();
            }
            // Children before index 3 are never examined, and children that are not ucEllipse are
            // ignored, so group and section layout follows the order of ellipses in the Children
            // collection.
            for (int page = 3; page < canv.Children.Count; page++)
            {
                bool reset_group = false;
                var ucElement = canv.Children[page] as ucEllipse;
                if(ucElement != null)
                {
                    if(i == -1)
                    {
                        i = page;
                    }
                    // An ellipse with iSn 0 always opens a fresh group. The else branch reads
                    // new_ledgInfo, so the code relies on the first ellipse scanned having iSn 0.
                    if (ucElement.iSn == 0)
                    {
                        new_ledgInfo = new LedGroupInfo();
                        // Every newly created group takes a serial number from AssignGroupSN,
                        // including groups opened later in the scan for a mode that has no group
                        // yet.
                        new_ledgInfo.iGroup = AssignGroupSN();
                        new_ledgInfo.iLedMode = ucElement.iMode;                        
                        new_ledgInfo.iSpLv = ucElement.iSpeedLv;
                        new_ledgInfo.iBriLv = ucElement.iBrightnessLv;
                        // For the colour-pulse mode the base colour is not copied, so iLedColor
                        // keeps its default and later colour comparisons for that group are made
                        // against that default.
                        if (ucElement.iMode != (int)ledMode.MODE_COLOR_PULSE)
                        {
                            new_ledgInfo.iLedColor = ucElement.iColor;
                        }
                        new_ledgInfo.lstSectionInfo = new List<SectionInfo>();
                        new_ledgInfo.lstExpColor = new List<ExpectColor>();

                        // Each group starts with one section of length 1 at this ellipse's serial
                        // number. For example, ellipse 0 alone gives the section {start_sn 0,
                        // length 1}.
                        SectionInfo si = new SectionInfo();
                        si.start_sn = ucElement.iSn;
                        si.length = 1;
                        new_ledgInfo.lstSectionInfo.Add(si);
                    }
                    else
                    {
                        // Same mode as the group being filled means the ellipse continues the
                        // current run. Only the group's mode is compared; speed, brightness and
                        // colour may differ without breaking the run.
                        if (ucElement.iMode == new_ledgInfo.iLedMode)
                        {
                            bool bExist = false;
                            // The length counts ellipses in child order, not serial-number gaps.
                            // Modes A,A give {start_sn 0, length 2}.
                            new_ledgInfo.lstSectionInfo[new_ledgInfo.lstSectionInfo.Count - 1].length++;
                            // Per-ellipse colour exceptions are kept only for modes where
                            // ColorAdjustable is true. An ellipse matching the base colour adds
                            // nothing here.
                            if (ColorAdjustable(ucElement.iMode))
                            {
                                if (ucElement.iColor != new_ledgInfo.iLedColor)
                                {
                                    int j;
                                    // Linear search for an existing bucket of this colour. On a
                                    // match the loop breaks with j pointing at that bucket, which
                                    // is then used directly.
                                    for (j = 0; j < new_ledgInfo.lstExpColor.Count; j++)
                                    {
                                        if (new_ledgInfo.lstExpColor[j].iColor == ucElement.iColor)
                                        {
                                            bExist = true;
                                            break;
                                        }
                                    }
                                    if (bExist)
                                    {
                                        new_ledgInfo.lstExpColor[j].lstSN.Add(ucElement.iSn);
                                    }
                                    else
                                    {
                                        ExpectColor ec = new ExpectColor();
                                        ec.iColor = ucElement.iColor;
                                        ec.lstSN = new List<int>();
                                        ec.lstSN.Add(ucElement.iSn);
                                        new_ledgInfo.lstExpColor.Add(ec);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The mode changed, so the finished group is stored. It replaces any
                            // entry with the same mode, otherwise it is appended; this keeps at
                            // most one entry per mode in ledGroupInfos.
                            reset_group = false;
                            for (int k = 0; k < ledGroupInfos.Count; k++)
                            {
                                if (new_ledgInfo.iLedMode == ledGroupInfos[k].iLedMode)
                                {
                                    ledGroupInfos[k] = new_ledgInfo;
                                    reset_group = true;
                                    break;
                                }
                            }

                            if (!reset_group)
                            {
                                ledGroupInfos.Add(new_ledgInfo);
                            }

                            // Looks for an existing group of the incoming ellipse's mode. If one
                            // is found, the loop ends with j holding its index.
                            reset_group = false;
                            int j;
                            for (j = 0; j < ledGroupInfos.Count; j++)
                            {
                                if (ledGroupInfos[j].iLedMode == ucElement.iMode)
                                {
                                    reset_group = true;
                                    break;
                                }
                            }
                            // Returning to a mode seen earlier reuses that group and opens a new
                            // section for it. Modes A,A,B,B,A,A end as A {0,2},{4,2} and B {2,2}.
                            if (reset_group)
                            {
                                bool bExist = false;
                                new_ledgInfo = ledGroupInfos[j];
                                SectionInfo si = new SectionInfo();
                                si.start_sn = ucElement.iSn;
                                si.length = 1;
                                new_ledgInfo.lstSectionInfo.Add(si);
                                // Same colour-bucket handling as in the same-mode branch, but
                                // against the reused group's base colour.
                                if (ColorAdjustable(ucElement.iMode))
                                {
                                    if (ucElement.iColor != new_ledgInfo.iLedColor)
                                    {
                                        int k;
                                        for (k = 0; k < new_ledgInfo.lstExpColor.Count; k++)
                                        {
                                            if (new_ledgInfo.lstExpColor[k].iColor == ucElement.iColor)
                                            {
                                                bExist = true;
                                                break;
                                            }
                                        }
                                        if (bExist)
                                        {
                                            new_ledgInfo.lstExpColor[k].lstSN.Add(ucElement.iSn);
                                        }
                                        else
                                        {
                                            ExpectColor ec = new ExpectColor();
                                            ec.iColor = ucElement.iColor;
                                            ec.lstSN = new List<int>();
                                            ec.lstSN.Add(ucElement.iSn);
                                            new_ledgInfo.lstExpColor.Add(ec);
                                        }
                                    }
                                }

                                // new_ledgInfo was taken from ledGroupInfos[j], so this store puts
                                // the same object back at its slot.
                                ledGroupInfos[j] = new_ledgInfo;
                            }
                            else
                            {
                                // A mode with no group yet gets a new one. It stays only in
                                // new_ledgInfo until the next mode change or the final store after
                                // the loop adds it to the list.
                                new_ledgInfo = new LedGroupInfo();
                                new_ledgInfo.iGroup = AssignGroupSN();
                                new_ledgInfo.iLedMode = ucElement.iMode;
                                new_ledgInfo.iLedColor = ucElement.iColor;
                                new_ledgInfo.iSpLv = ucElement.iSpeedLv;
                                new_ledgInfo.iBriLv = ucElement.iBrightnessLv ;
                                if (ucElement.iMode != (int)ledMode.MODE_COLOR_PULSE)
                                {
                                    new_ledgInfo.iLedColor = ucElement.iColor;
                                }
                                new_ledgInfo.lstSectionInfo = new List<SectionInfo>();
                                new_ledgInfo.lstExpColor = new List<ExpectColor>();
                                SectionInfo si = new SectionInfo();
                                si.start_sn = ucElement.iSn;
                                si.length = 1;
                                new_ledgInfo.lstSectionInfo.Add(si);
                            }
                        }
                    }
                }
            }

            // Stores the last group still being filled, with the same replace-or-append rule used
            // on a mode change, because the loop only stores a group when the mode changes.
            bool bFound = false;
            for (int k = 0; k < ledGroupInfos.Count; k++)
            {
                if (new_ledgInfo.iLedMode == ledGroupInfos[k].iLedMode)
                {
                    ledGroupInfos[k] = new_ledgInfo;
                    bFound = true;
                    break;
                }
            }

            if (!bFound)
            {
                ledGroupInfos.Add(new_ledgInfo);
            }
        }

        /// <summary>
        /// Marks every selectable zone in lstArea as selected. It then refreshes the pattern
        /// buttons and control state through LoadPatternBtn(1, -1) and EnableControl(0).
        /// </summary>
        private void SelectAllZone()
        {
            // The count is set to the full number of areas before filtering, so it stays at
            // lstArea.Count even when some areas end up unselected.
            this.zone_sel_count = this.lstArea.Count;
            for (var loop = 0; loop < this.lstArea.Count; loop++)
            {
                AreaInfo info = this.lstArea[loop];
                // Each area is first reset to unselected; only the cases below set it back to 1.
                info.iSelected = 0;
                // iBtnType chooses which button control class sits at iColl_idx in
                // uc_main_canvas.Children. Any value outside 1 to 5 leaves the area unselected.
                switch (info.iBtnType)
                {
                    case 1:
                        var btntype1 =  this.uc_main_canvas.Children[info.iColl_idx] as ucBtnType1;
                        // For button types 1 to 3, a control whose RgbType is "0" or "7", or that
                        // is not of the expected class, is left unselected.
                        if (btntype1 != null && btntype1.RgbType != "0" && btntype1.RgbType != "7")
                        {
                            (this.uc_main_canvas.Children[info.iColl_idx] as ucBtnType1).bIsSelected = true;
                            info.iSelected = 1;
                        }
                        break;
                    case 2:
                        var btntype2 = this.uc_main_canvas.Children[info.iColl_idx] as ucBtnType2;
                        if (btntype2 != null && btntype2.RgbType != "0" && btntype2.RgbType != "7")
                        {
                            (this.uc_main_canvas.Children[info.iColl_idx] as ucBtnType2).bIsSelected = true;
                            info.iSelected = 1;
                        }
                        break;
                    case 3:
                        var btntype3 = this.uc_main_canvas.Children[info.iColl_idx] as ucBtnType3;
                        if (btntype3 != null && btntype3.RgbType != "0" && btntype3.RgbType != "7")
                        {
                            (this.uc_main_canvas.Children[info.iColl_idx] as ucBtnType3).bIsSelected = true;
                            info.iSelected = 1;
                        }
                        break;
                    // Types 4 and 5 are selected without any RgbType check.
                    case 4:
                        (this.uc_main_canvas.Children[info.iColl_idx] as ucBtnType4).bIsSelected = true;
                        info.iSelected = 1;
                        break;
                    case 5:
                        (this.uc_main_canvas.Children[info.iColl_idx] as ucBtnType5).bIsSelected = true;
                        info.iSelected = 1;
                        break;
                    default:
                        break;
                }
                // The edited entry is stored back into lstArea. If AreaInfo is a value type, the
                // change to iSelected reaches the list only through this store.
                this.lstArea[loop] = info;
            }
            // Runs once after all areas are processed, not per area.
            this.LoadPatternBtn(1, -1);
            this.EnableControl(0);
        }

        #region Select Area
        /// <summary>
        /// Starts a possible rubber-band selection on whichever canvas is visible, checked in the
        /// order main, PH0, PH1, PH2, PH3. The press point is kept in orgPos for the move and
        /// release handlers.
        /// </summary>
        private void root_canv_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            #region motherboard
            if (this.uc_main_canvas.Visibility == Visibility.Visible)
            {
                // On the motherboard canvas no selection starts when It86xxUsed is 1, when uLedId
                // is 0 (no capability bits), or while bodr_cus_panel is shown. The event is left
                // unhandled in these cases.
                if(It86xxUsed == 1 || this.uLedId == 0 || this.bodr_cus_panel.Visibility == Visibility.Visible)
                {
                    return;
                }
                orgPos = e.GetPosition(uc_main_canvas);
                // Presses outside the area accepted by out_of_range neither set the press flag nor
                // mark the event handled. Inside it, zone_sel_count is cleared because the release
                // handler treats 0 as "select everything".
                if (!out_of_range(orgPos))
                {
                    isLeftMouseButtonDownOnWindow = true;
                    zone_sel_count = 0; // clear prev selected button
                    // The rectangle is anchored at the press point with zero size; the move
                    // handler grows it from here.
                    Canvas.SetLeft(sel_rect_bod, orgPos.X);
                    Canvas.SetTop(sel_rect_bod, orgPos.Y);
                    sel_rect_bod.Width = 0;
                    sel_rect_bod.Height = 0;
                    e.Handled = true;
                }
            }
            #endregion
            #region PH0
            else if (this.canv_argb20_ph0.Visibility == Visibility.Visible)
            {
                // The PH canvases use out_of_range2 and their own rectangles (sel_rect_bod2 to
                // sel_rect_bod5). They have no guard conditions and do not reset zone_sel_count.
                orgPos = e.GetPosition(canv_argb20_ph0);
                if (!out_of_range2(orgPos))
                {
                    isLeftMouseButtonDownOnWindow = true;
                    Canvas.SetLeft(sel_rect_bod2, orgPos.X);
                    Canvas.SetTop(sel_rect_bod2, orgPos.Y);
                    sel_rect_bod2.Width = 0;
                    sel_rect_bod2.Height = 0;
                    e.Handled = true;
                }
            }
            #endregion
            #region PH1
            else if (this.canv_argb20_ph1.Visibility == Visibility.Visible)
            {
                orgPos = e.GetPosition(canv_argb20_ph1);
                if (!out_of_range2(orgPos))
                {
                    isLeftMouseButtonDownOnWindow = true;
                    Canvas.SetLeft(sel_rect_bod3, orgPos.X);
                    Canvas.SetTop(sel_rect_bod3, orgPos.Y);
                    sel_rect_bod3.Width = 0;
                    sel_rect_bod3.Height = 0;
                    e.Handled = true;
                }
            }
            #endregion
            #region PH2
            else if (this.canv_argb20_ph2.Visibility == Visibility.Visible)
            {
                orgPos = e.GetPosition(canv_argb20_ph2);
                if (!out_of_range2(orgPos))
                {
                    isLeftMouseButtonDownOnWindow = true;
                    Canvas.SetLeft(sel_rect_bod4, orgPos.X);
                    Canvas.SetTop(sel_rect_bod4, orgPos.Y);
                    sel_rect_bod4.Width = 0;
                    sel_rect_bod4.Height = 0;
                    e.Handled = true;
                }
            }
            #endregion
            #region PH3
            else if (this.canv_argb20_ph3.Visibility == Visibility.Visible)
            {
                orgPos = e.GetPosition(canv_argb20_ph3);
                if (!out_of_range2(orgPos))
                {
                isLeftMouseButtonDownOnWindow = true;
                Canvas.SetLeft(sel_rect_bod5, orgPos.X);
                Canvas.SetTop(sel_rect_bod5, orgPos.Y);
                sel_rect_bod5.Width = 0;
                sel_rect_bod5.Height = 0;
                e.Handled = true;
                }
            }
            #endregion

        }

        /// <summary>
        /// Ends a press on the visible canvas. A drag is applied with the ApplyDragSelectionRect
        /// method that belongs to that canvas, and the rectangle's last bounds are copied into
        /// Select_Area before it collapses to zero size.
        /// </summary>
        private void root_canv_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            #region motherboard
            if (this.uc_main_canvas.Visibility == Visibility.Visible)
            {
                // After a drag both blocks run: the drag is applied first, then the press block
                // below snapshots and collapses the rectangle.
                if (isDraggingSelectionRect)
                {
                    isDraggingSelectionRect = false;
                    ApplyDragSelectionRect();
                    e.Handled = true;
                }

                if (isLeftMouseButtonDownOnWindow)
                {
                    // Select_Area keeps the rectangle's final bounds after the visible rectangle
                    // itself is collapsed on the next line.
                    Select_Area.X = Canvas.GetLeft(sel_rect_bod);
                    Select_Area.Y = Canvas.GetTop(sel_rect_bod);
                    Select_Area.Width = sel_rect_bod.Width;
                    Select_Area.Height = sel_rect_bod.Height;
                    sel_rect_bod.Width = sel_rect_bod.Height = 0;
                    isLeftMouseButtonDownOnWindow = false;

                    // If even a simple click is performed on the Canvas,
                    // meaning the selection Rectangle has no height and no width, select all element
                    if (zone_sel_count == 0)
                    {
                        // zone_sel_count was zeroed on mouse-down, so select-all runs unless
                        // something between press and release raised it above 0.
                        SelectAllZone();
                    }
                    e.Handled = true;
                }
            }
            #endregion
            #region PH0
            else if (this.canv_argb20_ph0.Visibility == Visibility.Visible)
            {
                // The PH branches follow the same release sequence but have no select-all fallback
                // for a plain click.
                if (isDraggingSelectionRect)
                {
                    isDraggingSelectionRect = false;
                    ApplyDragSelectionRect2();
                    e.Handled = true;
                }

                if (isLeftMouseButtonDownOnWindow)
                {
                    Select_Area.X = Canvas.GetLeft(sel_rect_bod2);
                    Select_Area.Y = Canvas.GetTop(sel_rect_bod2);
                    Select_Area.Width = sel_rect_bod2.Width;
                    Select_Area.Height = sel_rect_bod2.Height;
                    sel_rect_bod2.Width = sel_rect_bod2.Height = 0;
                    isLeftMouseButtonDownOnWindow = false;
                    e.Handled = true;
                }
            }
            #endregion
            #region PH1
            else if (this.canv_argb20_ph1.Visibility == Visibility.Visible)
            {
                if (isDraggingSelectionRect)
                {
                    isDraggingSelectionRect = false;
                    ApplyDragSelectionRect3();
                    e.Handled = true;
                }

                if (isLeftMouseButtonDownOnWindow)
                {
                    Select_Area.X = Canvas.GetLeft(sel_rect_bod3);
                    Select_Area.Y = Canvas.GetTop(sel_rect_bod3);
                    Select_Area.Width = sel_rect_bod3.Width;
                    Select_Area.Height = sel_rect_bod3.Height;
                    sel_rect_bod3.Width = sel_rect_bod3.Height = 0;
                    isLeftMouseButtonDownOnWindow = false;
                    e.Handled = true;
                }
            }
            #endregion
            #region PH2
            else if (this.canv_argb20_ph2.Visibility == Visibility.Visible)
            {
                if (isDraggingSelectionRect)
                {
                    isDraggingSelectionRect = false;
                    ApplyDragSelectionRect4();
                    e.Handled = true;
                }

                if (isLeftMouseButtonDownOnWindow)
                {
                    Select_Area.X = Canvas.GetLeft(sel_rect_bod4);
                    Select_Area.Y = Canvas.GetTop(sel_rect_bod4);
                    Select_Area.Width = sel_rect_bod4.Width;
                    Select_Area.Height = sel_rect_bod4.Height;
                    sel_rect_bod4.Width = sel_rect_bod4.Height = 0;
                    isLeftMouseButtonDownOnWindow = false;
                    e.Handled = true;
                }
            }
            #endregion
            #region PH3
            else if (this.canv_argb20_ph3.Visibility == Visibility.Visible)
            {
                if (isDraggingSelectionRect)
                {
                    isDraggingSelectionRect = false;
                    ApplyDragSelectionRect5();
                    e.Handled = true;
                }

                if (isLeftMouseButtonDownOnWindow)
                {
                    Select_Area.X = Canvas.GetLeft(sel_rect_bod5);
                    Select_Area.Y = Canvas.GetTop(sel_rect_bod5);
                    Select_Area.Width = sel_rect_bod5.Width;
                    Select_Area.Height = sel_rect_bod5.Height;
                    sel_rect_bod5.Width = sel_rect_bod5.Height = 0;
                    isLeftMouseButtonDownOnWindow = false;
                    e.Handled = true;
                }
            }
            #endregion
        }
        /// <summary>
        /// Drives the rubber band. Once the press flag is set and the pointer has moved farther
        /// than DragThreshold from orgPos, the drag flag is raised. While the button stays down,
        /// later moves resize the rectangle and mirror its bounds into Select_Area.
        /// </summary>
        private void root_canv_MouseMove(object sender, MouseEventArgs e)
        {
            #region motherboard
            if (this.uc_main_canvas.Visibility == Visibility.Visible)
            {
                Point currentPosition = e.GetPosition(uc_main_canvas);

                if (e.LeftButton == MouseButtonState.Pressed && isDraggingSelectionRect)
                {
                    // When the pointer leaves the allowed area, the current bounds are saved and
                    // the rectangle collapses. The drag flag stays set, so moving back inside
                    // grows it again from orgPos.
                    if (out_of_range(currentPosition))
                    {
                        Select_Area.X = Canvas.GetLeft(sel_rect_bod);
                        Select_Area.Y = Canvas.GetTop(sel_rect_bod);
                        Select_Area.Width = sel_rect_bod.Width;
                        Select_Area.Height = sel_rect_bod.Height;
                        sel_rect_bod.Width = sel_rect_bod.Height = 0;
                    }
                    else
                    {
                        // Size is the absolute distance from the press point. Press (100,80) and
                        // pointer (60,120) give width 40 and height 40.
                        sel_rect_bod.Height = Math.Abs(currentPosition.Y - orgPos.Y);
                        sel_rect_bod.Width = Math.Abs(currentPosition.X - orgPos.X);

                        // A zero width or height skips repositioning and leaves Select_Area
                        // unchanged on this move.
                        if (sel_rect_bod.Height > 0 && sel_rect_bod.Width > 0)
                        {
                            // When the pointer is left of or above the press point, the
                            // rectangle's left or top edge moves to the pointer. In the example,
                            // left becomes 60 and top stays 80, covering x 60 to 100 and y 80 to
                            // 120.
                            if (currentPosition.X < orgPos.X)
                            {
                                Canvas.SetLeft(sel_rect_bod, currentPosition.X);
                            }
                            if (currentPosition.Y < orgPos.Y)
                            {
                                Canvas.SetTop(sel_rect_bod, currentPosition.Y);
                            }
                            Select_Area.X = Canvas.GetLeft(sel_rect_bod);
                            Select_Area.Y = Canvas.GetTop(sel_rect_bod);
                            Select_Area.Width = sel_rect_bod.Width;
                            Select_Area.Height = sel_rect_bod.Height;
                        }

                    }
                    e.Handled = true;
                    return;
                }
                else if(isDraggingSelectionRect && e.LeftButton != MouseButtonState.Pressed)
                {
                    isDraggingSelectionRect = false;
                    isLeftMouseButtonDownOnWindow = false;
                    Select_Area.X = Canvas.GetLeft(sel_rect_bod);
                    Select_Area.Y = Canvas.GetTop(sel_rect_bod);
                    Select_Area.Width = sel_rect_bod.Width;
                    Select_Area.Height = sel_rect_bod.Height;
                    sel_rect_bod.Width = sel_rect_bod.Height = 0;
                    e.Handled = true;
                    return;
                }

                // Until the pointer moves more than DragThreshold from the press point, the
                // gesture stays a click. For a click, the release handler sees zone_sel_count 0
                // and selects all zones.
                if (isLeftMouseButtonDownOnWindow)
                {
                    Vector v = currentPosition - orgPos;
                    if (Math.Abs(v.Length) > DragThreshold)
                    {
                        isDraggingSelectionRect = true;
                    }
                    e.Handled = true;
                    return;
                }
            }
            #endregion
            #region PH0
            else if (this.canv_argb20_ph0.Visibility == Visibility.Visible)
            {
                // PH0 to PH3 repeat the drag logic with out_of_range2 and their own rectangles.
                // They have no branch for a drag flag left set after the button was released, so
                // that state is cleared only by the mouse-up handler.
                Point currentPosition = e.GetPosition(canv_argb20_ph0);

                if (e.LeftButton == MouseButtonState.Pressed && isDraggingSelectionRect)
                {
                    if (out_of_range2(currentPosition))
                    {
                        Select_Area.X = Canvas.GetLeft(sel_rect_bod2);
                        Select_Area.Y = Canvas.GetTop(sel_rect_bod2);
                        Select_Area.Width = sel_rect_bod2.Width;
                        Select_Area.Height = sel_rect_bod2.Height;
                        sel_rect_bod2.Width = sel_rect_bod2.Height = 0;
                    }
                    else
                    {
                        sel_rect_bod2.Height = Math.Abs(currentPosition.Y - orgPos.Y);
                        sel_rect_bod2.Width = Math.Abs(currentPosition.X - orgPos.X);

                        if (sel_rect_bod2.Height > 0 && sel_rect_bod2.Width > 0)
                        {
                            if (currentPosition.X < orgPos.X)
                            {
                                Canvas.SetLeft(sel_rect_bod2, currentPosition.X);
                            }
                            if (currentPosition.Y < orgPos.Y)
                            {
                                Canvas.SetTop(sel_rect_bod2, currentPosition.Y);
                            }
                            Select_Area.X = Canvas.GetLeft(sel_rect_bod2);
                            Select_Area.Y = Canvas.GetTop(sel_rect_bod2);
                            Select_Area.Width = sel_rect_bod2.Width;
                            Select_Area.Height = sel_rect_bod2.Height;
                        }

                    }
                    e.Handled = true;
                    return;
                }

                if (isLeftMouseButtonDownOnWindow)
                {
                    Vector v = currentPosition - orgPos;

                    if (Math.Abs(v.Length) > DragThreshold)
                    {
                        isDraggingSelectionRect = true;
                    }
                    e.Handled = true;
                    return;
                    
                }
            }
            #endregion
            #region PH1
            else if (this.canv_argb20_ph1.Visibility == Visibility.Visible)
            {
                Point currentPosition = e.GetPosition(canv_argb20_ph1);

                if (e.LeftButton == MouseButtonState.Pressed && isDraggingSelectionRect)
                {
                    if (out_of_range2(currentPosition))
                    {
                        Select_Area.X = Canvas.GetLeft(sel_rect_bod3);
                        Select_Area.Y = Canvas.GetTop(sel_rect_bod3);
                        Select_Area.Width = sel_rect_bod3.Width;
                        Select_Area.Height = sel_rect_bod3.Height;
                        sel_rect_bod3.Width = sel_rect_bod3.Height = 0;
                    }
                    else
                    {
                        sel_rect_bod3.Height = Math.Abs(currentPosition.Y - orgPos.Y);
                        sel_rect_bod3.Width = Math.Abs(currentPosition.X - orgPos.X);

                        if (sel_rect_bod3.Height > 0 && sel_rect_bod3.Width > 0)
                        {
                            if (currentPosition.X < orgPos.X)
                            {
                                Canvas.SetLeft(sel_rect_bod3, currentPosition.X);
                            }
                            if (currentPosition.Y < orgPos.Y)
                            {
                                Canvas.SetTop(sel_rect_bod3, currentPosition.Y);
                            }
                            Select_Area.X = Canvas.GetLeft(sel_rect_bod3);
                            Select_Area.Y = Canvas.GetTop(sel_rect_bod3);
                            Select_Area.Width = sel_rect_bod3.Width;
                            Select_Area.Height = sel_rect_bod3.Height;
                        }

                    }
                    e.Handled = true;
                    return;
                }

                if (isLeftMouseButtonDownOnWindow)
                {
                    Vector v = currentPosition - orgPos;

                    if (Math.Abs(v.Length) > DragThreshold)
                    {
                        isDraggingSelectionRect = true;
                    }
                    e.Handled = true;
                    return;
                }
            }
            #endregion
            #region PH2
            else if (this.canv_argb20_ph2.Visibility == Visibility.Visible)
            {
                Point currentPosition = e.GetPosition(canv_argb20_ph2);

                if (e.LeftButton == MouseButtonState.Pressed && isDraggingSelectionRect)
                {
                    if (out_of_range2(currentPosition))
                    {
                        Select_Area.X = Canvas.GetLeft(sel_rect_bod4);
                        Select_Area.Y = Canvas.GetTop(sel_rect_bod4);
                        Select_Area.Width = sel_rect_bod4.Width;
                        Select_Area.Height = sel_rect_bod4.Height;
                        sel_rect_bod4.Width = sel_rect_bod4.Height = 0;
                    }
                    else
                    {
                        sel_rect_bod4.Height = Math.Abs(currentPosition.Y - orgPos.Y);
                        sel_rect_bod4.Width = Math.Abs(currentPosition.X - orgPos.X);

                        if (sel_rect_bod4.Height > 0 && sel_rect_bod4.Width > 0)
                        {
                            if (currentPosition.X < orgPos.X)
                            {
                                Canvas.SetLeft(sel_rect_bod4, currentPosition.X);
                            }
                            if (currentPosition.Y < orgPos.Y)
                            {
                                Canvas.SetTop(sel_rect_bod4, currentPosition.Y);
                            }
                            Select_Area.X = Canvas.GetLeft(sel_rect_bod4);
                            Select_Area.Y = Canvas.GetTop(sel_rect_bod4);
                            Select_Area.Width = sel_rect_bod4.Width;
                            Select_Area.Height = sel_rect_bod4.Height;
                        }

                    }
                    e.Handled = true;
                    return;
                }

                if (isLeftMouseButtonDownOnWindow)
                {
                    Vector v = currentPosition - orgPos;

                    if (Math.Abs(v.Length) > DragThreshold)
                    {
                        isDraggingSelectionRect = true;
                    }
                    e.Handled = true;
                    return;
                }
            }
            #endregion
            #region PH3
            else if (this.canv_argb20_ph3.Visibility == Visibility.Visible)
            {
                Point currentPosition = e.GetPosition(canv_argb20_ph3);
                if (e.LeftButton == MouseButtonState.Pressed && isDraggingSelectionRect)
                {
                    if (out_of_range2(currentPosition))
                    {
                        Select_Area.X = Canvas.GetLeft(sel_rect_bod5);
                        Select_Area.Y = Canvas.GetTop(sel_rect_bod5);
                        Select_Area.Width = sel_rect_bod5.Width;
                        Select_Area.Height = sel_rect_bod5.Height;
                        sel_rect_bod5.Width = sel_rect_bod5.Height = 0;
                    }
                    else
                    {
                        sel_rect_bod5.Height = Math.Abs(currentPosition.Y - orgPos.Y);
                        sel_rect_bod5.Width = Math.Abs(currentPosition.X - orgPos.X);

                        if (sel_rect_bod5.Height > 0 && sel_rect_bod5.Width > 0)
                        {
                            if (currentPosition.X < orgPos.X)
                            {
                                Canvas.SetLeft(sel_rect_bod5, currentPosition.X);
                            }
                            if (currentPosition.Y < orgPos.Y)
                            {
                                Canvas.SetTop(sel_rect_bod5, currentPosition.Y);
                            }
                            Select_Area.X = Canvas.GetLeft(sel_rect_bod5);
                            Select_Area.Y = Canvas.GetTop(sel_rect_bod5);
                            Select_Area.Width = sel_rect_bod5.Width;
                            Select_Area.Height = sel_rect_bod5.Height;
                        }

                    }
                    e.Handled = true;
                    return;
                }

                if (isLeftMouseButtonDownOnWindow)
                {
                    Vector v = currentPosition - orgPos;

                    if (Math.Abs(v.Length) > DragThreshold)
                    {
                        isDraggingSelectionRect = true;
                    }
                    e.Handled = true;
                    return;
                }
            }
            #endregion
        }
        #endregion Select Area

        /// <summary>
        /// Returns true only for iCase 0 when ModelName occurs inside one of the listed model
        /// strings. Any other iCase returns false.
        /// </summary>
        private bool match_case(int iCase)
        {
            bool bmatch = false;
            switch (iCase)
            {
                case 0:
                    List<string> lstModelCase0 = new List<string>(new string[] { "B650M C-Y1", "A620M C" });
                    //To check if new gen2 products into matching case or not.
                    foreach (string strModel in lstModelCase0)
                    {
                        // The test is whether the list entry contains ModelName, not equality. A
                        // ModelName of "A620M" matches the entry "A620M C".
                        if (strModel.Contains(ModelName))
                        {
                            bmatch = true;
                            break;
                        }
                    }
                    break;
            }
            return bmatch;
        }

        /// <summary>
        /// True when uLedId shares at least one set bit with bitmask. With uLedId 0x6, bitmask 0x4
        /// gives true and 0x8 gives false. For an unsigned value, "&lt;= 0" is the same as "== 0".
        /// </summary>
        private bool ModeSupport(UInt32 bitmask)
        {
            if((this.uLedId & bitmask) <= 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds one default LEDParam per light layout whose type is recognised and appends it to
        /// lstAllRainbowParam. The list is not cleared, so each call appends a further set.
        /// </summary>
        private void InitAllRainbowEffect()
        {
            foreach (LightLayoutInfo info in lstLLayout)
            {
                LEDParam param = new LEDParam();
                int type = -1;
                // TryParse sets the out value to 0 on failure, so it is reset to -1 to avoid
                // casting a failed parse to whatever LedType member 0 is.
                if (!Int32.TryParse(info.szlType, out type))
                {
                    type = -1;
                }
                switch ((LedType)type)
                {
                    // Mono LEDs get static red at brightness level 4 with speed 0.
                    case LedType.MONO_LED:
                    case LedType.IT86xx_MONO_LED:
                        param.ledMode = (int)ledMode.MODE_STATIC;
                        param.ledColor0 = (int)ledColor.COLOR_RED;
						param.briLv = (int)brightnessLv.BRI_LV4;
                        param.spLv = 0;
                        break;
                    // Addressable LEDs and A-strips get rainbow at brightness level 4 and speed
                    // level 1.
                    case LedType.A_LED:
                    case LedType.A_STRIP:
                    case LedType.IT86xx_A_LED:
                        param.ledMode = (int)ledMode.MODE_RAINBOW;
						param.briLv = (int)brightnessLv.BRI_LV4;
                        param.spLv = (int)speedLv.SP_LV1;
                        break;
                    // D-strips get the colourful mode at brightness level 4 and speed level 3.
                    case LedType.D_STRIP:
                        param.ledMode = (int)ledMode.MODE_COLORFUL;
						param.briLv = (int)brightnessLv.BRI_LV4;
                        param.spLv = (int)speedLv.SP_LV3;
                        break;
                    // Unrecognised or unparsable types add nothing. lstAllRainbowParam can
                    // therefore be shorter than lstLLayout, and its indexes need not line up with
                    // the layouts.
                    default:
                        continue;
                }
                lstAllRainbowParam.Add(param);
            }

        }

        private void canv_argb20_ph0_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Sends the get_gen2_init_state command with parameter "0" as JSON through
        /// rgbMB.Get_SetCapability and reads the reply's extended description. Returns the parsed
        /// "gen2_init_state" value, or -1 when that key is absent.
        /// </summary>
        private int GetGen2InitState()
        {
            Device_Capability_Desp mb_ext_desp;
            string szVal = "";
            RGB_Command Cmd = new RGB_Command();
            Cmd.szCmd = "get_gen2_init_state";
            Cmd.szParam = "0";
            string szJson = Json_Fun.Get_Json_String(Cmd, typeof(RGB_Command));
            this.rgbMB.Get_SetCapability(szJson, out mb_ext_desp);
            // Int32.Parse throws FormatException for a value that is present but not an integer;
            // only a missing key yields -1.
            if(mb_ext_desp.Ext_Desp.TryGetValue("gen2_init_state", out szVal))
            {
                return Int32.Parse(szVal);
            }
            return -1;
        }
    }
}
