/*
 * Lets the user edit a custom fan curve with the mouse and writes it to the hardware. While a
 * point is selected, its tag is held in mySelect. Each mouse move then keeps points L1 to L7 a few
 * units from their neighbours on the bound view model, copies the point's position into items, and
 * redraws the orange polyline from the first seven items. Leaving points L12 to L16 recolours them
 * orange or red by neighbour rules, and the fixed-line handlers write a level of 0 to 15 through
 * FanControl. Default rebuilds the table, items and bindings from a preset; Apply saves to the
 * registry, then sends every item over WMI on a BackgroundWorker and clears the bLevel flags at
 * the end.
 */
using GalaSoft.MvvmLight.Messaging;
using GBT_Comm_Fun;
using ucNotebook.Service;
using System;
using System.ComponentModel;
using System.Linq;
using System.Management.Automation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using ucNotebook.Global;
using ucNotebook;
using KeyboardModel;
using System.Media;
using System.Windows.Interop;
using Microsoft.Win32;
using Color_Setting_Usercontrol;
using ucNotebook.Service;
using ucNotebook.Views;
using CPUOC;
using System.Windows.Media.Animation;
using ucNotebook.Helper;

namespace ucNotebook.Views
{
    /// <summary>
    /// FanControlNb.xaml 的互動邏輯
    /// </summary>
    public partial class FanControlNb : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        #region Common Region
        /// <summary>
        /// Runs on every mouse move over the curve surface, but only while the left button is down.
        /// It first pulls the selected point back if it has come too close to a neighbour, then
        /// copies that point's view-model position into items and redraws the line. Which point is
        /// edited comes only from the text in mySelect, set by the Ln_Selected handlers and cleared
        /// by the Ln_Unselected ones, so moving with no point selected changes nothing.
        /// </summary>
        private void drawingSurface_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            Point pos = e.GetPosition(this);
            #region Testing Code
            // For L1 to L7 the edited X and Y must stay more than 5 units inside their neighbours.
            // When a value crosses that margin it is reset to 7 units from the neighbour, 2 units
            // clear of the trigger, so it does not fire again on the next move. Only the first
            // broken bound in each else-if chain is corrected per event, and every correction also
            // calls setPointState(true).
            if (mySelect.Content.ToString() == "L1")
            {
                // L1 has no left neighbour, so only its upper bounds against point 2 are checked.
                // Example: with MyX2 at 300, an MyX of 296 is above 295 and becomes 293.
                if (currentTableViewModel.MyX > currentTableViewModel.MyX2 - 5)
                {
                    currentTableViewModel.MyX = currentTableViewModel.MyX2 - 7;
                    dragCanvas.setPointState(true);
                }
                else if (currentTableViewModel.MyY > currentTableViewModel.MyY2 - 5)
                {
                    currentTableViewModel.MyY = currentTableViewModel.MyY2 - 7;
                    dragCanvas.setPointState(true);
                }
            }

            else if (mySelect.Content.ToString() == "L2")
            {
                // A middle point is checked against both neighbours: X against the lower and upper
                // neighbour, then Y. Example: with MyX at 100 and MyX3 at 200, an MyX2 of 103 is
                // below 105 and is set to 107, while an MyX2 of 197 is above 195 and is set to
                // 193.
                if (currentTableViewModel.MyX2 < currentTableViewModel.MyX + 5)
                {
                    currentTableViewModel.MyX2 = currentTableViewModel.MyX + 7;
                    dragCanvas.setPointState(true);
                }
                else if (currentTableViewModel.MyX2 > currentTableViewModel.MyX3 - 5)
                {
                    currentTableViewModel.MyX2 = currentTableViewModel.MyX3 - 7;

                    dragCanvas.setPointState(true);
                }
                else if (currentTableViewModel.MyY2 > currentTableViewModel.MyY3 - 5)
                {
                    currentTableViewModel.MyY2 = currentTableViewModel.MyY3 - 7;

                    dragCanvas.setPointState(true);
                }

                else if (currentTableViewModel.MyY2 < currentTableViewModel.MyY + 5)
                {
                    currentTableViewModel.MyY2 = currentTableViewModel.MyY + 7;

                    dragCanvas.setPointState(true);
                }
            }

            else if (mySelect.Content.ToString() == "L3")
            {
                if (currentTableViewModel.MyX3 < currentTableViewModel.MyX2 + 5)
                {
                    currentTableViewModel.MyX3 = currentTableViewModel.MyX2 + 7;

                    dragCanvas.setPointState(true);
                }
                else if (currentTableViewModel.MyX3 > currentTableViewModel.MyX4 - 5)
                {
                    currentTableViewModel.MyX3 = currentTableViewModel.MyX4 - 7;

                    dragCanvas.setPointState(true);
                }

                else if (currentTableViewModel.MyY3 > currentTableViewModel.MyY4 - 5)
                {
                    currentTableViewModel.MyY3 = currentTableViewModel.MyY4 - 7;

                    dragCanvas.setPointState(true);
                }
                else if (currentTableViewModel.MyY3 < currentTableViewModel.MyY2 + 5)
                {
                    currentTableViewModel.MyY3 = currentTableViewModel.MyY2 + 7;

                    dragCanvas.setPointState(true);
                }
            }

            else if (mySelect.Content.ToString() == "L4")
            {
                if (currentTableViewModel.MyX4 < currentTableViewModel.MyX3 + 5)
                {
                    currentTableViewModel.MyX4 = currentTableViewModel.MyX3 + 7;

                    dragCanvas.setPointState(true);
                }
                else if (currentTableViewModel.MyX4 > currentTableViewModel.MyX5 - 5)
                {
                    currentTableViewModel.MyX4 = currentTableViewModel.MyX5 - 7;

                    dragCanvas.setPointState(true);
                }

                else if (currentTableViewModel.MyY4 > currentTableViewModel.MyY5 - 5)
                {
                    currentTableViewModel.MyY4 = currentTableViewModel.MyY5 - 7;

                    dragCanvas.setPointState(true);
                }
                else if (currentTableViewModel.MyY4 < currentTableViewModel.MyY3 + 5)
                {
                    currentTableViewModel.MyY4 = currentTableViewModel.MyY3 + 7;

                    dragCanvas.setPointState(true);
                }
            }

            else if (mySelect.Content.ToString() == "L5")
            {
                if (currentTableViewModel.MyX5 < currentTableViewModel.MyX4 + 5)
                {
                    currentTableViewModel.MyX5 = currentTableViewModel.MyX4 + 7;

                    dragCanvas.setPointState(true);
                }
                else if (currentTableViewModel.MyX5 > currentTableViewModel.MyX6 - 5)
                {
                    currentTableViewModel.MyX5 = currentTableViewModel.MyX6 - 7;

                    dragCanvas.setPointState(true);
                }

                else if (currentTableViewModel.MyY5 > currentTableViewModel.MyY6 - 5)
                {
                    currentTableViewModel.MyY5 = currentTableViewModel.MyY6 - 7;

                    dragCanvas.setPointState(true);
                }
                else if (currentTableViewModel.MyY5 < currentTableViewModel.MyY4 + 5)
                {
                    currentTableViewModel.MyY5 = currentTableViewModel.MyY4 + 7;

                    dragCanvas.setPointState(true);
                }
            }

            else if (mySelect.Content.ToString() == "L6")
            {
                if (currentTableViewModel.MyX6 < currentTableViewModel.MyX5 + 5)
                {
                    currentTableViewModel.MyX6 = currentTableViewModel.MyX5 + 7;

                    dragCanvas.setPointState(true);
                }
                else if (currentTableViewModel.MyX6 > currentTableViewModel.MyX7 - 5)
                {
                    currentTableViewModel.MyX6 = currentTableViewModel.MyX7 - 7;

                    dragCanvas.setPointState(true);
                }

                else if (currentTableViewModel.MyY6 > currentTableViewModel.MyY7 - 5)
                {
                    currentTableViewModel.MyY6 = currentTableViewModel.MyY7 - 7;

                    dragCanvas.setPointState(true);
                }
                else if (currentTableViewModel.MyY6 < currentTableViewModel.MyY5 + 5)
                {
                    currentTableViewModel.MyY6 = currentTableViewModel.MyY5 + 7;

                    dragCanvas.setPointState(true);
                }
            }

            else if (mySelect.Content.ToString() == "L7")
            {
                // L7 is only held above point 6; no upper bound against point 8 is applied here.
                if (currentTableViewModel.MyX7 < currentTableViewModel.MyX6 + 5)
                {
                    currentTableViewModel.MyX7 = currentTableViewModel.MyX6 + 7;

                    dragCanvas.setPointState(true);
                }

                else if (currentTableViewModel.MyY7 < currentTableViewModel.MyY6 + 5)
                {
                    currentTableViewModel.MyY7 = currentTableViewModel.MyY6 + 7;

                    dragCanvas.setPointState(true);
                }
            }
            #endregion
            // Positions are copied into items for the tags L0 to L15 only; any other tag,
            // including the empty one left by an Unselected handler, skips both the copy and the
            // redraw.
            if (mySelect.Content.ToString() == "L0" || mySelect.Content.ToString() == "L1" ||
                              mySelect.Content.ToString() == "L2" || mySelect.Content.ToString() == "L3" || mySelect.Content.ToString() == "L4" ||
                              mySelect.Content.ToString() == "L5" || mySelect.Content.ToString() == "L6" || mySelect.Content.ToString() == "L7" ||
                              mySelect.Content.ToString() == "L8" || mySelect.Content.ToString() == "L9" || mySelect.Content.ToString() == "L10" ||
                              mySelect.Content.ToString() == "L11" || mySelect.Content.ToString() == "L12" || mySelect.Content.ToString() == "L13" || mySelect.Content.ToString() == "L14" || mySelect.Content.ToString() == "L15")
            {
                // Counts the position in items during the search below, so index 0 is point 1.
                int i = 0;

                // The point number is the text after the L. Example: "L9" has length 2 and yields
                // 9 from Substring(1, 1), and "L12" has length 3 and yields 12 from Substring(1,
                // 2); the "L14" test gives the same 14 the length rule would. For "L0" the number
                // is 0, so no index matches dragPointNo - 1 and items is left as is.
                if ((mySelect.Content.ToString()).Contains("L14"))
                {
                    dragPointNo = 14;
                }

                else if (mySelect.Content.ToString().Length == 3)
                {
                    dragPointNo = Convert.ToInt32(mySelect.Content.ToString().Substring(1, 2));
                }
                else
                {
                    dragPointNo = Convert.ToInt32(mySelect.Content.ToString().Substring(1, 1));
                }
                // The entry at index dragPointNo - 1 is replaced in place with a new Item built
                // from the matching view-model pair, so items keeps its order. Point 1 maps to MyX
                // and MyY, and point n to MyXn and MyYn.
                foreach (Item item in items)
                {
                    if (i == dragPointNo - 1)
                    {
                        items.RemoveAt(i);
                        Item itm = null;

                        switch (dragPointNo)
                        {
                            case 1:
                                itm = new Item(currentTableViewModel.MyX, currentTableViewModel.MyY);
                                break;
                            case 2:
                                itm = new Item(currentTableViewModel.MyX2, currentTableViewModel.MyY2);
                                break;
                            case 3:
                                itm = new Item(currentTableViewModel.MyX3, currentTableViewModel.MyY3);
                                break;
                            case 4:
                                itm = new Item(currentTableViewModel.MyX4, currentTableViewModel.MyY4);
                                break;
                            case 5:
                                itm = new Item(currentTableViewModel.MyX5, currentTableViewModel.MyY5);
                                break;
                            case 6:
                                itm = new Item(currentTableViewModel.MyX6, currentTableViewModel.MyY6);
                                break;
                            case 7:
                                itm = new Item(currentTableViewModel.MyX7, currentTableViewModel.MyY7);
                                break;
                            case 8:
                                itm = new Item(currentTableViewModel.MyX8, currentTableViewModel.MyY8);
                                break;
                            case 9:
                                itm = new Item(currentTableViewModel.MyX9, currentTableViewModel.MyY9);
                                break;
                            case 10:
                                itm = new Item(currentTableViewModel.MyX10, currentTableViewModel.MyY10);
                                break;
                            case 11:
                                itm = new Item(currentTableViewModel.MyX11, currentTableViewModel.MyY11);
                                break;
                            case 12:
                                itm = new Item(currentTableViewModel.MyX12, currentTableViewModel.MyY12);
                                break;
                            case 13:
                                itm = new Item(currentTableViewModel.MyX13, currentTableViewModel.MyY13);
                                break;
                            case 14:
                                itm = new Item(currentTableViewModel.MyX14, currentTableViewModel.MyY14);
                                break;
                            case 15:
                                itm = new Item(currentTableViewModel.MyX15, currentTableViewModel.MyY15);
                                break;
                        }
                        if (itm == null)
                            break;
                        // The loop ends right after the change because items has just been
                        // modified while it is being enumerated; standard .NET collections throw
                        // if enumeration then continues.
                        items.Insert(i, itm);
                        break;
                    }
                    i++;
                }
                // Redraws after every qualifying move, whether or not a point was clamped above.
                DrawCustomFanLine2();
            }
        }



        #region fanduty
        private void drawingSurface_MouseLeftButtonDown2(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }
        private void drawingSurface_MouseLeftButtonUp2(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// Leaving the fixed-duty line writes its position as a level. fixedLineY is divided by 38
        /// with integer division, so 380 gives 10, 580 gives 15, and anything below 38 gives 0. The
        /// status display is refreshed afterwards so it shows the new value.
        /// </summary>
        private void LY_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            FanControl.WriteFanCustomFixed(fixedLineY / 38);
            FanStatusDisplayAndFunction();
        }

        /// <summary>
        /// Wraps the fixedLineYProperty dependency property, so reads and writes go through
        /// GetValue and SetValue and bindings and these handlers see the same value.
        /// </summary>
        public int fixedLineY
        {
            get
            {
                return (int)GetValue(fixedLineYProperty);
            }
            set
            {
                SetValue(fixedLineYProperty, value);
            }
        }
        /// <summary>
        /// While the fixed line is moved, only its two ends are written at once: 0 writes level 0
        /// and 580 writes level 15, which matches 580 / 38 = 15 in LY_Unselected. The stored level
        /// is read first and written only when it differs, so a stream of move events at an end
        /// does not write the same value again.
        /// </summary>
        private void drawingSurface_MouseMove2(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (fixedLineY == 0)
            {

                if (FanControl.readFanCustomFixed() != 0)
                { FanControl.WriteFanCustomFixed(0); FanStatusDisplayAndFunction(); }
            }
            else if (fixedLineY == 580)
            {

                if (FanControl.readFanCustomFixed() != 15)
                { FanControl.WriteFanCustomFixed(15); FanStatusDisplayAndFunction(); }
            }



        }
        #endregion
        /// <summary>
        /// Rebuilds the curve in the reused polyline p. The line starts at (0, 586), adds one
        /// vertex per drawn item, and ends at (822, 0).
        /// </summary>
        private void DrawCustomFanLine2()
        {
            p.Points.Clear();
            p.Stroke = Brushes.Orange;
            p.StrokeThickness = 2;
            p.Points.Add(new Point(0, (586)));
            int i = 0;
            foreach (Item item in items)
            {
                // Turns item values into canvas coordinates: duty counts up from the bottom of the
                // table, and both axes are shifted by _radius. Example: with _tableHeight 600 and
                // _radius 7, an item with temp 100 and duty 200 is plotted at (107, 393).
                int a = _tableHeight - item.duty - _radius;

                p.Points.Add(new Point(item.temp + _radius, a));
                i++;
                // Only the first seven items are drawn. Later items stay in the list and are still
                // sent by the WMI write, but they do not appear on the line.
                if (i > 6)
                {
                    break;
                }
            }

            p.Points.Add(new Point(822, (0)));
            // The children are cleared before p is added again. p is the same element each time,
            // and WPF does not allow an element to be added to a panel that already holds it.
            drawingLines.Children.Clear();
            drawingLines.Children.Add(p);
        }
        #endregion

        /// <summary>
        /// Each Ln_Selected handler stores its tag in mySelect, which drawingSurface_MouseMove
        /// reads to find the dragged point, and calls setPointState(false). The matching
        /// Ln_Unselected handler clears the tag, so later moves change nothing. Both handlers set
        /// the level's bLevel flag to true; the WMI worker sets every flag back to false once it
        /// has written.
        /// </summary>
        private void L0_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L0";
            dragCanvas.setPointState(false);
            bLevel_0 = true;
        }

        private void L0_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            bLevel_0 = true;
        }

        /// <summary>
        /// L1 to L7 also turn on AllowDragging on the canvas, in both their select and unselect
        /// handlers; L0 and L8 to L16 leave it unchanged.
        /// </summary>
        private void L1_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L1";
            dragCanvas.setPointState(false);
            bLevel_1 = true;
            dragCanvas.AllowDragging = true;
        }

        private void L1_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            bLevel_1 = true;
            dragCanvas.AllowDragging = true;
        }

        private void L2_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L2";
            dragCanvas.setPointState(false);
            bLevel_2 = true;
            dragCanvas.AllowDragging = true;
        }

        private void L2_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            bLevel_2 = true;
            dragCanvas.AllowDragging = true;
        }

        private void L3_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L3";
            dragCanvas.setPointState(false);
            bLevel_3 = true;
            dragCanvas.AllowDragging = true;
        }

        private void L3_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            bLevel_3 = true;
            dragCanvas.AllowDragging = true;
        }

        private void L4_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L4";
            dragCanvas.setPointState(false);
            bLevel_4 = true;
            dragCanvas.AllowDragging = true;
        }

        private void L4_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            bLevel_4 = true;
            dragCanvas.AllowDragging = true;
        }

        private void L5_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L5";
            dragCanvas.setPointState(false);
            bLevel_5 = true;
            dragCanvas.AllowDragging = true;
        }

        private void L5_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            bLevel_5 = true;
            dragCanvas.AllowDragging = true;
        }

        private void L6_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L6";
            dragCanvas.setPointState(false);
            bLevel_6 = true;
            dragCanvas.AllowDragging = true;
        }

        private void L6_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            bLevel_6 = true;
            dragCanvas.AllowDragging = true;
        }

        private void L7_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L7";
            dragCanvas.setPointState(false);
            bLevel_7 = true;
            dragCanvas.AllowDragging = true;
        }

        private void L7_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            bLevel_7 = true;
            dragCanvas.AllowDragging = true;
        }

        private void L8_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L8";
            dragCanvas.setPointState(false);
            bLevel_8 = true;
        }

        private void L8_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            bLevel_8 = true;
        }

        private void L9_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L9";
            dragCanvas.setPointState(false);
            bLevel_9 = true;
        }

        private void L9_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            bLevel_9 = true;
        }

        private void L10_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L10";
            dragCanvas.setPointState(false);
            bLevel_10 = true;
        }

        private void L10_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            bLevel_10 = true;
        }

        private void L11_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L11";
            dragCanvas.setPointState(false);
            bLevel_11 = true;
        }

        private void L11_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            bLevel_11 = true;
        }
        private void L12_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L12";
            dragCanvas.setPointState(false);
            bLevel_12 = true;
        }

        /// <summary>
        /// For L12 to L16, leaving a point also checks it against its neighbours and recolours it.
        /// The index passed is the level number minus one, so L12 checks item 11 and L16 checks
        /// item 15.
        /// </summary>
        private void L12_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            checkPointsRule(11);
            bLevel_12 = true;
        }
        private void L13_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L13";
            dragCanvas.setPointState(false);
            bLevel_13 = true;
        }

        private void L13_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            checkPointsRule(12);
            bLevel_13 = true;
        }
        private void L14_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L14";
            dragCanvas.setPointState(false);
            bLevel_14 = true;
        }

        private void L14_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            checkPointsRule(13);
            bLevel_14 = true;
        }
        private void L15_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L15";
            dragCanvas.setPointState(false);
            bLevel_15 = true;
        }

        private void L15_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            checkPointsRule(14);
            bLevel_15 = true;
        }
        private void L16_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "L16";
            dragCanvas.setPointState(false);
            bLevel_16 = true;
        }

        private void L16_Unselected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mySelect.Content = "";
            // When items holds 15 entries, as after defaultClicked, there is no entry at index 15,
            // and checkPointsRule returns without colouring anything.
            checkPointsRule(15);
            bLevel_16 = true;
        }

        // Convert scale
        private int convertXback(int xPos)
        {
            // Turns a canvas X into the nearest percentage of the table width. For example, 300 on
            // a width of 600 gives 50, and 333 on 834 gives 40.
            return (int)Math.Round((double)(xPos * 100) / _tableWidth);
        }

        /// <summary>
        /// Turns a canvas value into a percentage of _tableHeight. Because the truncated quotient
        /// is subtracted from 100, the result rounds up. Example: with a height of 600, 150 gives
        /// 100 - 45000/600 = 100 - 75 = 25, and 100 gives 100 - 50000/600 = 100 - 83 = 17.
        /// </summary>
        private int convertYback(int yPos)
        {
            return (100 - ((_tableHeight - yPos) * 100) / _tableHeight);
        }

        /// <summary>
        /// Colours the ellipse of item i orange when the item obeys the curve rules and red
        /// otherwise. One pass picks up the items just before, at and after i, and stops once it
        /// reaches i + 1. If no item sits at index i, the method returns without colouring.
        /// </summary>
        private void checkPointsRule(int i)
        {
            Item policy0 = null;
            Item policyNext = null;
            Item policyCurrent = null;
            int k = 0;
            foreach (Item item in items)
            {
                if (k == i - 1)
                {
                    policy0 = item;
                }
                else if (k == i)
                {
                    policyCurrent = item;
                }
                else if (k == i + 1)
                {
                    policyNext = item;
                    break;
                }
                k++;
            }

            if (policyCurrent == null)
                return;

            // The first point must be at most 40 percent across, at least 25 percent up, and have
            // a duty no greater than the next point's. Example: with a width of 600, a temp of 246
            // rounds to 41 percent and is red whatever its duty.
            if (i == 0)
            {
                if (convertXback(policyCurrent.temp) > 40)
                {
                    setColor(i, System.Windows.Media.Brushes.Red);
                }
                else if ((convertYback(policyCurrent.duty) >= 25) && (policyCurrent.duty <= policyNext.duty))
                {
                    setColor(i, defaultOrange);
                }
                else
                {
                    setColor(i, System.Windows.Media.Brushes.Red);
                }
            }
            else if (i == 14)
            {
                // The last point, index 14, is compared only with the point before it. Neither its
                // duty nor its temp may be lower than that point's, and its temp must not be past
                // 100 percent of the width.
                if ((policyCurrent.duty >= policy0.duty) && (policyCurrent.temp >= policy0.temp) && convertXback(policyCurrent.temp) <= 100)
                {
                    setColor(i, defaultOrange);
                }
                else
                {
                    setColor(i, System.Windows.Media.Brushes.Red);
                }
            }
            else if (items.Count<Item>() > 11)
            {
                // With more than 11 items, a middle point needs a temp of at least 4 and a duty of
                // at least 25, compared as raw values without percentage conversion. It must also
                // lie between its neighbours: duty within their range, and temp at least 1 unit
                // from each. Example: with neighbours at temp 200 and 260, a temp of 230 passes,
                // but 200 or 260 does not.
                if (policyCurrent.temp < 4)
                {
                    setColor(i, System.Windows.Media.Brushes.Red);
                }
                else if (policyCurrent.duty < 25)
                {
                    setColor(i, System.Windows.Media.Brushes.Red);
                }
                else if ((((policyCurrent.duty >= policy0.duty) && (policyCurrent.duty <= policyNext.duty)) && (policyCurrent.temp >= (policy0.temp + 1))) && (policyCurrent.temp <= (policyNext.temp - 1)))
                {
                    setColor(i, defaultOrange);
                }
                else
                {
                    setColor(i, System.Windows.Media.Brushes.Red);
                }
            }
            else if (policyCurrent.temp < 4)
            {
                // With 11 items or fewer, only the previous point is used. Duty must not fall
                // below its duty, temp must be at least 1 more than its temp, and both raw values
                // must be at most 100.
                setColor(i, System.Windows.Media.Brushes.Red);
            }
            else if (policyCurrent.duty < 25)
            {
                setColor(i, System.Windows.Media.Brushes.Red);
            }
            else if ((((policyCurrent.duty >= policy0.duty) && (policyCurrent.duty <= 100)) && (policyCurrent.temp >= (policy0.temp + 1))) && (policyCurrent.temp <= 100))
            {
                setColor(i, defaultOrange);
            }
            else
            {
                setColor(i, System.Windows.Media.Brushes.Red);
            }
        }

        /// <summary>
        /// Maps an item index to its ellipse, from 0 for e1 to 14 for e15. Any other index changes
        /// nothing, so e16 is never coloured from here.
        /// </summary>
        private void setColor(int i, SolidColorBrush r)
        {
            switch (i)
            {
                case 0:
                    e1.Fill = r;
                    break;

                case 1:
                    e2.Fill = r;
                    break;

                case 2:
                    e3.Fill = r;
                    break;

                case 3:
                    e4.Fill = r;
                    break;

                case 4:
                    e5.Fill = r;
                    break;

                case 5:
                    e6.Fill = r;
                    break;

                case 6:
                    e7.Fill = r;
                    break;

                case 7:
                    e8.Fill = r;
                    break;

                case 8:
                    e9.Fill = r;
                    break;

                case 9:
                    e10.Fill = r;
                    break;

                case 10:
                    e11.Fill = r;
                    break;

                case 11:
                    e12.Fill = r;
                    break;
                case 12:
                    e13.Fill = r;
                    break;
                case 13:
                    e14.Fill = r;
                    break;
                case 14:
                    e15.Fill = r;
                    break;
            }
        }

        /// <summary>
        /// Restores the default curve, in Dynamic mode only. When one of the alternate VF controls
        /// is active, the reset is handed to that control and nothing below runs.
        /// </summary>
        private void defaultClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (currentMode == FanMode.Dynamic)
            {
                if (bAero1416Vf)
                {
                    UcMyAeroVF.defaultClicked();
                    return;
                }
                if (bSelteviaX5LX7LVf) { UcMyArousX5LX7LVF.defaultClicked(); return; }
                // The preset passes seven distinct pairs through convertX and convertY, from (40,
                // 25) up to (89, 99), and points 8 to 15 all repeat (89, 99). All values are
                // written to the custom table at customIndex.
                _rgbs[customIndex].MyX = convertX(40);
                _rgbs[customIndex].MyY = convertY(25);
                _rgbs[customIndex].MyX2 = convertX(53);
                _rgbs[customIndex].MyY2 = convertY(35);
                _rgbs[customIndex].MyX3 = convertX(59);
                _rgbs[customIndex].MyY3 = convertY(45);
                _rgbs[customIndex].MyX4 = convertX(65);
                _rgbs[customIndex].MyY4 = convertY(55);
                _rgbs[customIndex].MyX5 = convertX(71);
                _rgbs[customIndex].MyY5 = convertY(65);
                _rgbs[customIndex].MyX6 = convertX(77);
                _rgbs[customIndex].MyY6 = convertY(75);
                _rgbs[customIndex].MyX7 = convertX(89);
                _rgbs[customIndex].MyY7 = convertY(99);
                _rgbs[customIndex].MyX8 = convertX(89);
                _rgbs[customIndex].MyY8 = convertY(99);
                _rgbs[customIndex].MyX9 = convertX(89);
                _rgbs[customIndex].MyY9 = convertY(99);
                _rgbs[customIndex].MyX10 = convertX(89);
                _rgbs[customIndex].MyY10 = convertY(99);
                _rgbs[customIndex].MyX11 = convertX(89);
                _rgbs[customIndex].MyY11 = convertY(99);
                _rgbs[customIndex].MyX12 = convertX(89);
                _rgbs[customIndex].MyY12 = convertY(99);
                _rgbs[customIndex].MyX13 = convertX(89);
                _rgbs[customIndex].MyY13 = convertY(99);
                _rgbs[customIndex].MyX14 = convertX(89);
                _rgbs[customIndex].MyY14 = convertY(99);
                _rgbs[customIndex].MyX15 = convertX(89);
                _rgbs[customIndex].MyY15 = convertY(99);
                // The data contexts and currentTableViewModel are set to null before being set
                // back to the same object. Assigning an unchanged DataContext raises no change, so
                // clearing it first makes the bound controls pick up the new values.
                rgbGrid.DataContext = null;
                dragCanvas.DataContext = null;
                currentTableViewModel = null;
                rgbGrid.DataContext = _rgbs[customIndex];
                dragCanvas.DataContext = _rgbs[customIndex];
                currentTableViewModel = _rgbs[customIndex];
                // items is rebuilt with all 15 points in order, so the index used by the mouse
                // handler, checkPointsRule and the WMI write is the point number minus one.
                items.Clear();
                items.Add(new Item(currentTableViewModel.MyX, currentTableViewModel.MyY));
                items.Add(new Item(currentTableViewModel.MyX2, currentTableViewModel.MyY2));
                items.Add(new Item(currentTableViewModel.MyX3, currentTableViewModel.MyY3));
                items.Add(new Item(currentTableViewModel.MyX4, currentTableViewModel.MyY4));
                items.Add(new Item(currentTableViewModel.MyX5, currentTableViewModel.MyY5));
                items.Add(new Item(currentTableViewModel.MyX6, currentTableViewModel.MyY6));
                items.Add(new Item(currentTableViewModel.MyX7, currentTableViewModel.MyY7));
                items.Add(new Item(currentTableViewModel.MyX8, currentTableViewModel.MyY8));
                items.Add(new Item(currentTableViewModel.MyX9, currentTableViewModel.MyY9));
                items.Add(new Item(currentTableViewModel.MyX10, currentTableViewModel.MyY10));
                items.Add(new Item(currentTableViewModel.MyX11, currentTableViewModel.MyY11));
                items.Add(new Item(currentTableViewModel.MyX12, currentTableViewModel.MyY12));
                items.Add(new Item(currentTableViewModel.MyX13, currentTableViewModel.MyY13));
                items.Add(new Item(currentTableViewModel.MyX14, currentTableViewModel.MyY14));
                items.Add(new Item(currentTableViewModel.MyX15, currentTableViewModel.MyY15));
                DrawCustomFanLine2();

                // All sixteen point ellipses go back to the normal colour, which clears any red
                // left by checkPointsRule. The Level_8 to Level_16 controls are then hidden.
                e1.Fill = defaultOrange;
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
                Level_8.Visibility = Visibility.Hidden;
                Level_9.Visibility = Visibility.Hidden;
                Level_10.Visibility = Visibility.Hidden;
                Level_11.Visibility = Visibility.Hidden;
                Level_12.Visibility = Visibility.Hidden;
                Level_13.Visibility = Visibility.Hidden;
                Level_14.Visibility = Visibility.Hidden;
                Level_15.Visibility = Visibility.Hidden;
                Level_16.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Applies the curve in Dynamic mode only, or hands the call to the alternate VF control
        /// when one is active. The registry write runs on the UI thread before the worker starts.
        /// The WMI writes, with their pauses, then run on a BackgroundWorker so they do not hold up
        /// the UI thread.
        /// </summary>
        private void applyClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (currentMode == FanMode.Dynamic)
            {
                if (bAero1416Vf) { UcMyAeroVF.applyClicked(); return; }
                if (bSelteviaX5LX7LVf) { UcMyArousX5LX7LVF.applyClicked(); return; }

                Helpers.warningMsg = string.Empty;
                if (Helpers.warningMsg != string.Empty)
                {
                    Helpers.warningMsg = "Please modify " + Helpers.warningMsg;
                    System.Windows.MessageBox.Show(Helpers.warningMsg, "Configuration", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else
                {
                    // The progress bar starts before the registry write, and the worker stops it
                    // once every level has been sent.
                    runProgessbar();
                    WriteToRegistry();
                    //Start Thread to write data
                    BackgroundWorker worker1 = new BackgroundWorker();
                    worker1.DoWork += new DoWorkEventHandler(worker_DoWork_WriteWmi);
                    worker1.WorkerReportsProgress = true;
                    worker1.ProgressChanged += new ProgressChangedEventHandler(backgroundWorker_ProgressChanged_WriteWmi);
                    worker1.RunWorkerCompleted += worker_RunWorkerCompleted_WriteWmi;
                    worker1.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. Each item is sent as one level in list order, starting at
        /// level 0 for the first item. The item's temp is sent as a percentage of the width, and
        /// its duty as a percentage scaled to a range of 0 to 229.
        /// </summary>
        private void worker_DoWork_WriteWmi(object sender, DoWorkEventArgs e)
        {
            int level = 0;
            foreach (Item _item in items)
            {
                int DutyCycle = convertYback(_item.duty);
                int percentage = convertXback(_item.temp);
                // The percentage is scaled with integer arithmetic before it becomes a double, so
                // any fraction is dropped. Example: 50 gives 50 * 229 / 100 = 114, and 100 gives
                // 229. A value of 101 would give 231, so results above 229 are clamped to keep the
                // sent duty no higher than 229.
                double duty = DutyCycle * 0xe5 / 100;
                if (duty > 229.0)
                    duty = 229.0;
                // All three values are cast to byte, so the level, percentage and duty are
                // expected to fit in the range 0 to 255.
                GccWmiTool.setFanLevel_Wmi((byte)level, (byte)percentage, (byte)duty);
                // A 900 ms pause follows every write, so 15 items take about 13.5 seconds in all.
                Thread.Sleep(900);

                level++;
            }
            //Thread is finished
            try
            {
                // Any exception from stopping the progress bar here is written to the console
                // instead of ending the worker. The completed handler calls stopProgressbar again.
                stopProgressbar();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            // Clears every bLevel flag once the write is done, undoing the true values set by the
            // point select and unselect handlers.
            bLevel_0 = bLevel_1 = bLevel_2 = bLevel_3 = bLevel_4 = bLevel_5 = bLevel_6 = bLevel_7 = bLevel_8 =
            bLevel_9 = bLevel_10 = bLevel_11 = bLevel_12 = bLevel_13 = bLevel_14 = bLevel_15 = false;
        }

        /// <summary>
        /// Raised when DoWork finishes. BackgroundWorker raises this event on the thread that
        /// started it when that thread has a synchronization context, as the WPF UI thread does.
        /// </summary>
        private void worker_RunWorkerCompleted_WriteWmi(object sender, RunWorkerCompletedEventArgs e)
        {
            //All load is done. Now Update UI
            stopProgressbar();
        }

        private void backgroundWorker_ProgressChanged_WriteWmi(object sender, ProgressChangedEventArgs e)
        {

        }
    }


}
