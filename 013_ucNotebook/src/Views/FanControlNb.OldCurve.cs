/*
 * Builds the fan-curve drawing for the current fan mode, and maps an integer on a 0–229 scale to a
 * value from 0 to 99. DrawCustomFanLineOld works in one pass. It clears p's points and picks a
 * stroke. It then adds a fixed start point, then one point per curve node read from
 * currentTableViewModel, using as many nodes (MyX/MyY up to MyX15/MyY15) as the mode and the two
 * model flags allow, and closes with a fixed end point at (822, 0). In the same pass it sets the
 * mode label, the opacity of markers image6–image15 and Level_6–Level_15, and, in some modes, the
 * visibility of FixedBox and DynamicBox. It then replaces whatever drawingLines held with p.
 * convertDuty100 does not touch the drawing and keeps no state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Newtonsoft.Json;
using System;
using ucNotebook.Global;
namespace ucNotebook.Views
{
    /// <summary>
    /// FanControlNb.xaml 的工作逻辑
    /// </summary>

    public partial class FanControlNb : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Rebuilds the fan curve polyline for currentMode. The point count and the visible markers
        /// depend on the mode and on the bSeltevia17xVf and bSelteviaX7E9 flags. Markers 1 to 5 are
        /// never changed here; for each case, markers 6 up to the number of points added are shown
        /// and the rest are hidden. The Turbo case with bSeltevia17xVf is the only exception.
        /// </summary>
        private void DrawCustomFanLineOld()
        {
            // p is reused from call to call, so its Points are emptied first. Without this, each
            // redraw would append a whole new curve to the end of the previous one.
            p.Points.Clear();

            // 设置线条样式
            if (currentMode == FanMode.Dynamic)
            {
                // Only Dynamic is drawn in orange. Every other mode is gray, including Fixed,
                // which shares Dynamic's 15-node layout further down. A new brush is created on
                // every call.
                p.Stroke = new SolidColorBrush(Colors.Orange);
            }
            else
            {
                p.Stroke = new SolidColorBrush(Colors.Gray);
            }
            // The thickness is set on every call whatever the mode, so p never keeps a thickness
            // from elsewhere.
            p.StrokeThickness = 2;

            // 添加级别数据点以创建步进图效果
            if (currentMode == FanMode.Turbo)
            {
                // The curve's first point sits at x = 0. Its y depends on the model flags only in
                // Turbo; every other mode uses 586. Because bSeltevia17xVf is tested first, it wins
                // when both flags are set.
                if (bSeltevia17xVf)
                {
                    p.Points.Add(new Point(0, (586)));
                }
                else
                {
                    if (bSelteviaX7E9)
                    {
                        p.Points.Add(new Point(0, (1)));
                    }
                    else
                    {
                        p.Points.Add(new Point(0, (610)));
                    }
                }
            }
            else
            {
                p.Points.Add(new Point(0, (586)));
            }
            // Eco is the only mode whose point count depends on both flags: 9 points with
            // bSeltevia17xVf, 10 with bSelteviaX7E9, otherwise 7.
            if (currentMode == FanMode.Eco)
            {
                // Each mode branch sets txtFanMode from a resource key. FindResource throws if the
                // key cannot be found in the resource lookup, and the as-cast leaves the text null
                // if the resource is not a string.
                txtFanMode.Text = this.FindResource("strFanECO") as string;
                // When both flags are set, Eco takes this 9-node layout, not the 10-node one,
                // because this test is made first.
                if (bSeltevia17xVf)
                {
                    // Each node maps view-model coordinates to canvas coordinates. x is shifted
                    // right by _radius. y is flipped, because WPF's y axis grows downward, and
                    // then shifted up by _radius. Example: with _tableHeight 400, _radius 10, MyX
                    // 50 and MyY 100, the point is (60, 290). A larger MyY gives a smaller y, so
                    // the node is drawn higher.
                    p.Points.Add(new Point(currentTableViewModel.MyX + _radius, _tableHeight - currentTableViewModel.MyY - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX3 + _radius, _tableHeight - currentTableViewModel.MyY3 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX4 + _radius, _tableHeight - currentTableViewModel.MyY4 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX5 + _radius, _tableHeight - currentTableViewModel.MyY5 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX6 + _radius, _tableHeight - currentTableViewModel.MyY6 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX7 + _radius, _tableHeight - currentTableViewModel.MyY7 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX8 + _radius, _tableHeight - currentTableViewModel.MyY8 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX9 + _radius, _tableHeight - currentTableViewModel.MyY9 - _radius));
                    // Markers are hidden through Opacity rather than Visibility. Hidden ones keep
                    // their place in layout and still take part in hit testing.
                    image6.Opacity = 1;
                    image7.Opacity = 1;
                    image8.Opacity = 1;
                    image9.Opacity = 1;
                    image10.Opacity = 0;
                    image11.Opacity = 0;
                    image12.Opacity = 0;
                    image13.Opacity = 0;
                    image14.Opacity = 0;
                    image15.Opacity = 0;
                    Level_6.Opacity = 1;
                    Level_7.Opacity = 1;
                    Level_8.Opacity = 1;
                    Level_9.Opacity = 1;
                    Level_10.Opacity = 0;
                    Level_11.Opacity = 0;
                    Level_12.Opacity = 0;
                    Level_13.Opacity = 0;
                    Level_14.Opacity = 0;
                    Level_15.Opacity = 0;
                }
                else
                {
                    // Checked only when bSeltevia17xVf is false.
                    if (bSelteviaX7E9)
                    {
                        // The nodes are added in index order, and a polyline joins its points in
                        // the order they were added. Reordering these calls would change the shape
                        // of the drawn line, not just the order of the list.
                        p.Points.Add(new Point(currentTableViewModel.MyX + _radius, _tableHeight - currentTableViewModel.MyY - _radius));
                        p.Points.Add(new Point(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
                        p.Points.Add(new Point(currentTableViewModel.MyX3 + _radius, _tableHeight - currentTableViewModel.MyY3 - _radius));
                        p.Points.Add(new Point(currentTableViewModel.MyX4 + _radius, _tableHeight - currentTableViewModel.MyY4 - _radius));
                        p.Points.Add(new Point(currentTableViewModel.MyX5 + _radius, _tableHeight - currentTableViewModel.MyY5 - _radius));
                        p.Points.Add(new Point(currentTableViewModel.MyX6 + _radius, _tableHeight - currentTableViewModel.MyY6 - _radius));
                        p.Points.Add(new Point(currentTableViewModel.MyX7 + _radius, _tableHeight - currentTableViewModel.MyY7 - _radius));
                        p.Points.Add(new Point(currentTableViewModel.MyX8 + _radius, _tableHeight - currentTableViewModel.MyY8 - _radius));
                        p.Points.Add(new Point(currentTableViewModel.MyX9 + _radius, _tableHeight - currentTableViewModel.MyY9 - _radius));
                        p.Points.Add(new Point(currentTableViewModel.MyX10 + _radius, _tableHeight - currentTableViewModel.MyY10 - _radius));
                        image6.Opacity = 1;
                        image7.Opacity = 1;
                        image8.Opacity = 1;
                        image9.Opacity = 1;
                        image10.Opacity = 1;
                        image11.Opacity = 0;
                        image12.Opacity = 0;
                        image13.Opacity = 0;
                        image14.Opacity = 0;
                        image15.Opacity = 0;
                        Level_6.Opacity = 1;
                        Level_7.Opacity = 1;
                        Level_8.Opacity = 1;
                        Level_9.Opacity = 1;
                        Level_10.Opacity = 1;
                        Level_11.Opacity = 0;
                        Level_12.Opacity = 0;
                        Level_13.Opacity = 0;
                        Level_14.Opacity = 0;
                        Level_15.Opacity = 0;
                    }
                    else
                    {
                        // This is the Eco layout with neither flag set: 7 nodes, so p ends up with
                        // 9 points once the start and end points are counted. Markers 8 to 15 are
                        // hidden.
                        p.Points.Add(new Point(currentTableViewModel.MyX + _radius, _tableHeight - currentTableViewModel.MyY - _radius));
                        p.Points.Add(new Point(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
                        p.Points.Add(new Point(currentTableViewModel.MyX3 + _radius, _tableHeight - currentTableViewModel.MyY3 - _radius));
                        p.Points.Add(new Point(currentTableViewModel.MyX4 + _radius, _tableHeight - currentTableViewModel.MyY4 - _radius));
                        p.Points.Add(new Point(currentTableViewModel.MyX5 + _radius, _tableHeight - currentTableViewModel.MyY5 - _radius));
                        p.Points.Add(new Point(currentTableViewModel.MyX6 + _radius, _tableHeight - currentTableViewModel.MyY6 - _radius));
                        p.Points.Add(new Point(currentTableViewModel.MyX7 + _radius, _tableHeight - currentTableViewModel.MyY7 - _radius));
                        image6.Opacity = 1;
                        image7.Opacity = 1;
                        image8.Opacity = 0;
                        image9.Opacity = 0;
                        image10.Opacity = 0;
                        image11.Opacity = 0;
                        image12.Opacity = 0;
                        image13.Opacity = 0;
                        image14.Opacity = 0;
                        image15.Opacity = 0;
                        Level_6.Opacity = 1;
                        Level_7.Opacity = 1;
                        Level_8.Opacity = 0;
                        Level_9.Opacity = 0;
                        Level_10.Opacity = 0;
                        Level_11.Opacity = 0;
                        Level_12.Opacity = 0;
                        Level_13.Opacity = 0;
                        Level_14.Opacity = 0;
                        Level_15.Opacity = 0;
                    }
                }
            }
            else if (currentMode == FanMode.Normal)
            {
                // Normal and Eco leave FixedBox and DynamicBox as they are, so both keep whatever
                // visibility an earlier call gave them. For example, switching from Dynamic to
                // Normal leaves both boxes visible.
                txtFanMode.Text = this.FindResource("strFanNormal") as string;
                // Normal reads 12 nodes, giving p 14 points in total.
                p.Points.Add(new Point(currentTableViewModel.MyX + _radius, _tableHeight - currentTableViewModel.MyY - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX3 + _radius, _tableHeight - currentTableViewModel.MyY3 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX4 + _radius, _tableHeight - currentTableViewModel.MyY4 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX5 + _radius, _tableHeight - currentTableViewModel.MyY5 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX6 + _radius, _tableHeight - currentTableViewModel.MyY6 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX7 + _radius, _tableHeight - currentTableViewModel.MyY7 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX8 + _radius, _tableHeight - currentTableViewModel.MyY8 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX9 + _radius, _tableHeight - currentTableViewModel.MyY9 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX10 + _radius, _tableHeight - currentTableViewModel.MyY10 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX11 + _radius, _tableHeight - currentTableViewModel.MyY11 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX12 + _radius, _tableHeight - currentTableViewModel.MyY12 - _radius));
                // Markers 6 to 12 match the 12 nodes; 13 to 15 are hidden.
                image6.Opacity = 1;
                image7.Opacity = 1;
                image8.Opacity = 1;
                image9.Opacity = 1;
                image10.Opacity = 1;
                image11.Opacity = 1;
                image12.Opacity = 1;
                image13.Opacity = 0;
                image14.Opacity = 0;
                image15.Opacity = 0;
                Level_6.Opacity = 1;
                Level_7.Opacity = 1;
                Level_8.Opacity = 1;
                Level_9.Opacity = 1;
                Level_10.Opacity = 1;
                Level_11.Opacity = 1;
                Level_12.Opacity = 1;
                Level_13.Opacity = 0;
                Level_14.Opacity = 0;
                Level_15.Opacity = 0;
            }
            else if (currentMode == FanMode.Game)
            {
                txtFanMode.Text = this.FindResource("strFanGame") as string;
                // Game and Turbo hide both boxes. Only the Dynamic/Fixed branch makes them
                // visible.
                FixedBox.Visibility = Visibility.Hidden;
                DynamicBox.Visibility = Visibility.Hidden;
                // Game reads all 15 nodes, the most any mode uses, so p ends with 17 points.
                p.Points.Add(new Point(currentTableViewModel.MyX + _radius, _tableHeight - currentTableViewModel.MyY - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX3 + _radius, _tableHeight - currentTableViewModel.MyY3 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX4 + _radius, _tableHeight - currentTableViewModel.MyY4 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX5 + _radius, _tableHeight - currentTableViewModel.MyY5 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX6 + _radius, _tableHeight - currentTableViewModel.MyY6 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX7 + _radius, _tableHeight - currentTableViewModel.MyY7 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX8 + _radius, _tableHeight - currentTableViewModel.MyY8 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX9 + _radius, _tableHeight - currentTableViewModel.MyY9 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX10 + _radius, _tableHeight - currentTableViewModel.MyY10 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX11 + _radius, _tableHeight - currentTableViewModel.MyY11 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX12 + _radius, _tableHeight - currentTableViewModel.MyY12 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX13 + _radius, _tableHeight - currentTableViewModel.MyY13 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX14 + _radius, _tableHeight - currentTableViewModel.MyY14 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX15 + _radius, _tableHeight - currentTableViewModel.MyY15 - _radius));
                // Every marker from 6 to 15 is shown, one for each node.
                image6.Opacity = 1;
                image7.Opacity = 1;
                image8.Opacity = 1;
                image9.Opacity = 1;
                image10.Opacity = 1;
                image11.Opacity = 1;
                image12.Opacity = 1;
                image13.Opacity = 1;
                image14.Opacity = 1;
                image15.Opacity = 1;
                Level_6.Opacity = 1;
                Level_7.Opacity = 1;
                Level_8.Opacity = 1;
                Level_9.Opacity = 1;
                Level_10.Opacity = 1;
                Level_11.Opacity = 1;
                Level_12.Opacity = 1;
                Level_13.Opacity = 1;
                Level_14.Opacity = 1;
                Level_15.Opacity = 1;
            }
            else if (currentMode == FanMode.Turbo)
            {
                // The Turbo start point was already chosen from the flags before this chain of
                // tests, so Turbo is tested twice in this method: once for the start and once
                // here.
                txtFanMode.Text = this.FindResource("strFanTurbo") as string;
                FixedBox.Visibility = Visibility.Hidden;
                DynamicBox.Visibility = Visibility.Hidden;
                // Turbo uses 15 points with bSeltevia17xVf and 14 otherwise. Unlike the start
                // point, this branch does not check bSelteviaX7E9, so that model gets 14 points
                // here.
                if (bSeltevia17xVf)
                {
                    // With bSeltevia17xVf, p ends with 17 points (start, 15 nodes, end). Without
                    // it, p ends with 16.
                    p.Points.Add(new Point(currentTableViewModel.MyX + _radius, _tableHeight - currentTableViewModel.MyY - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX3 + _radius, _tableHeight - currentTableViewModel.MyY3 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX4 + _radius, _tableHeight - currentTableViewModel.MyY4 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX5 + _radius, _tableHeight - currentTableViewModel.MyY5 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX6 + _radius, _tableHeight - currentTableViewModel.MyY6 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX7 + _radius, _tableHeight - currentTableViewModel.MyY7 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX8 + _radius, _tableHeight - currentTableViewModel.MyY8 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX9 + _radius, _tableHeight - currentTableViewModel.MyY9 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX10 + _radius, _tableHeight - currentTableViewModel.MyY10 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX11 + _radius, _tableHeight - currentTableViewModel.MyY11 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX12 + _radius, _tableHeight - currentTableViewModel.MyY12 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX13 + _radius, _tableHeight - currentTableViewModel.MyY13 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX14 + _radius, _tableHeight - currentTableViewModel.MyY14 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX15 + _radius, _tableHeight - currentTableViewModel.MyY15 - _radius));
                }
                else
                {
                    p.Points.Add(new Point(currentTableViewModel.MyX + _radius, _tableHeight - currentTableViewModel.MyY - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX3 + _radius, _tableHeight - currentTableViewModel.MyY3 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX4 + _radius, _tableHeight - currentTableViewModel.MyY4 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX5 + _radius, _tableHeight - currentTableViewModel.MyY5 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX6 + _radius, _tableHeight - currentTableViewModel.MyY6 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX7 + _radius, _tableHeight - currentTableViewModel.MyY7 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX8 + _radius, _tableHeight - currentTableViewModel.MyY8 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX9 + _radius, _tableHeight - currentTableViewModel.MyY9 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX10 + _radius, _tableHeight - currentTableViewModel.MyY10 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX11 + _radius, _tableHeight - currentTableViewModel.MyY11 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX12 + _radius, _tableHeight - currentTableViewModel.MyY12 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX13 + _radius, _tableHeight - currentTableViewModel.MyY13 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX14 + _radius, _tableHeight - currentTableViewModel.MyY14 - _radius));
                }
                // Markers 6 to 14 are shown in both Turbo layouts, so every node up to the 14th
                // has a visible marker.
                image6.Opacity = 1;
                image7.Opacity = 1;
                image8.Opacity = 1;
                image9.Opacity = 1;
                image10.Opacity = 1;
                image11.Opacity = 1;
                image12.Opacity = 1;
                image13.Opacity = 1;
                image14.Opacity = 1;
                // image15 stays hidden in Turbo even when bSeltevia17xVf adds a 15th point.
                image15.Opacity = 0;
                Level_6.Opacity = 1;
                Level_7.Opacity = 1;
                Level_8.Opacity = 1;
                Level_9.Opacity = 1;
                Level_10.Opacity = 1;
                Level_11.Opacity = 1;
                Level_12.Opacity = 1;
                Level_13.Opacity = 1;
                Level_14.Opacity = 1;
                // Level_15 follows bSeltevia17xVf while image15 stays at 0. This is the only place
                // where an image marker and its Level marker end up with different opacity.
                // Everywhere else, imageN and Level_N are set together.
                if (bSeltevia17xVf)
                {
                    Level_15.Opacity = 1;
                }
                else
                {
                    Level_15.Opacity = 0;
                }
            }
            else if (currentMode == FanMode.Dynamic || currentMode == FanMode.Fixed)
            {
                // The mode is tested again only to choose the label text. Dynamic and Fixed share
                // everything else in this branch.
                if (currentMode == FanMode.Dynamic)
                {
                    txtFanMode.Text = this.FindResource("strFanDynamic") as string;
                }
                else if (currentMode == FanMode.Fixed)
                {
                    txtFanMode.Text = this.FindResource("strFanFixed") as string;
                }
                // Only this branch sets the two boxes to Visible, so they show in Dynamic and
                // Fixed and stay shown until Game or Turbo hides them.
                FixedBox.Visibility = Visibility.Visible;
                DynamicBox.Visibility = Visibility.Visible;
                // Dynamic and Fixed read all 15 nodes, like Game, so p ends with 17 points.
                p.Points.Add(new Point(currentTableViewModel.MyX + _radius, _tableHeight - currentTableViewModel.MyY - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX3 + _radius, _tableHeight - currentTableViewModel.MyY3 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX4 + _radius, _tableHeight - currentTableViewModel.MyY4 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX5 + _radius, _tableHeight - currentTableViewModel.MyY5 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX6 + _radius, _tableHeight - currentTableViewModel.MyY6 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX7 + _radius, _tableHeight - currentTableViewModel.MyY7 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX8 + _radius, _tableHeight - currentTableViewModel.MyY8 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX9 + _radius, _tableHeight - currentTableViewModel.MyY9 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX10 + _radius, _tableHeight - currentTableViewModel.MyY10 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX11 + _radius, _tableHeight - currentTableViewModel.MyY11 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX12 + _radius, _tableHeight - currentTableViewModel.MyY12 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX13 + _radius, _tableHeight - currentTableViewModel.MyY13 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX14 + _radius, _tableHeight - currentTableViewModel.MyY14 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX15 + _radius, _tableHeight - currentTableViewModel.MyY15 - _radius));
                // All markers from 6 to 15 are visible here.
                image6.Opacity = 1;
                image7.Opacity = 1;
                image8.Opacity = 1;
                image9.Opacity = 1;
                image10.Opacity = 1;
                image11.Opacity = 1;
                image12.Opacity = 1;
                image13.Opacity = 1;
                image14.Opacity = 1;
                image15.Opacity = 1;
                Level_6.Opacity = 1;
                Level_7.Opacity = 1;
                Level_8.Opacity = 1;
                Level_9.Opacity = 1;
                Level_10.Opacity = 1;
                Level_11.Opacity = 1;
                Level_12.Opacity = 1;
                Level_13.Opacity = 1;
                Level_14.Opacity = 1;
                Level_15.Opacity = 1;
            }
            // Every path ends the curve at (822, 0), so the line always begins at x = 0 and ends
            // at x = 822. If currentMode matches none of the branches, p holds only the start
            // point and this end point, and the label, markers and boxes are left unchanged.
            p.Points.Add(new Point(822, 0));
            // Clearing first removes every earlier child, including p itself from a previous call.
            // The canvas then holds exactly one copy of p after the Add.
            drawingLines.Children.Clear();
            drawingLines.Children.Add(p);
        }

        /// <summary>
        /// Rescales myValue so that 229 maps to 100, then caps the result at 99. It reads and
        /// writes no fields, so it can be called at any time.
        /// </summary>
        int convertDuty100(int myValue)
        {
            int aDuty100 = 50;
            // myValue is cast to float before multiplying, so myValue * 100 cannot overflow int.
            // The float is widened to double for Math.Round, which rounds halves to even. No
            // integer input lands exactly on a half, though, because 200 · myValue is even while
            // 229 times an odd number is odd. Examples: 100 → 43.67 → 44; 229 → 100; 0 → 0. Even
            // int.MaxValue gives about 9.4e8, so Convert.ToInt32 never overflows.
            aDuty100 = System.Convert.ToInt32(System.Math.Round((float)myValue * 100 / 229));
            // Only the upper end is capped. Inputs from 228 up give 99; for example, 228 → 99.56 →
            // 100 → 99. Negative inputs pass through as negative results, such as -10 → -4.
            if (aDuty100 > 99) aDuty100 = 99;
            return aDuty100;
        }
    }
}
