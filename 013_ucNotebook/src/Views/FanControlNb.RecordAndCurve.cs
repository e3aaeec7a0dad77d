/*
 * Loads the fan settings stored under ComData.regPath into this control's state and redraws the
 * fan curve for the current mode. GetRecordFromKey reads FanChange, FanMode (or FanModeDC on
 * AiNexus machines when power is nonzero), IsFanCustom and FanFixed, and writes a default for any
 * value that is missing. It then refreshes the status display and either sets the GPU boost or
 * runs the Gen2 performance settings. OnTick is a one-shot timer handler that redraws the curve
 * and then switches the view mode. DrawCustomFanLine rebuilds the polyline p from the coordinates
 * in currentTableViewModel, choosing the points, markers (imageN) and labels (Level_N) from
 * currentMode and the model flags, then puts p back into drawingLines.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using ucNotebook.ViewModels;
using ucNotebook.Helper;
using System.Windows.Threading;
using ucNotebook.Global;
using System.Windows.Media;
using System.Windows.Media.Animation;

using ComHeader;
using Microsoft.Win32;

namespace ucNotebook.Views
{
    public partial class FanControlNb : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Handler for _timer. It stops the timer before doing any work, so the redraw and the view
        /// switch happen once per start until something starts the timer again.
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            //Stop and trigger once
            _timer.Stop();

            DrawCustomFanLine();
            switchViewMode();
        }

        /// <summary>
        /// Loads each fan setting from ComData.regPath and applies it. Each region reads one value:
        /// a missing value gets a default written back so the next read finds it, and a present
        /// value is copied into the matching member. currentMode, FanCustom and FanFixed are all
        /// set before the final steps run, and the GPU boost and FanSendStatus steps at the end
        /// read the currentMode loaded here.
        /// </summary>
        public  void GetRecordFromKey()
        {
           
            #region FanChange
            // A missing FanChange is written as 0 and FanChange keeps its current value. A stored
            // 0 loads as false and any other number loads as true.
            object FanChange_Value = creg.BlueRead(ComHeader.ComData.regPath, "FanChange");
            if (FanChange_Value == null)
            {
                creg.BlueWrite(ComHeader.ComData.regPath, "FanChange", 0);
            }
            else
            {
                FanChange = Convert.ToInt32(FanChange_Value) == 0 ? false : true;
            }
            #endregion
            #region FanMode
            // Without AiNexus, a single FanMode value holds the mode. A missing value is written
            // as 3, which ValueConvertToFanMode maps to Normal, so the stored default and
            // currentMode agree.
            if (!ComData.NbCapabilities.AiNexus)
            {
                object Fan_Mode = creg.BlueRead(ComHeader.ComData.regPath, "FanMode");
                if (Fan_Mode == null)
                {
                    creg.BlueWrite(ComHeader.ComData.regPath, "FanMode", 3);
                    currentMode = FanMode.Normal;
                }
                else
                {
                    ValueConvertToFanMode(Convert.ToInt32(Fan_Mode));
                }
            }
            else if (ComData.NbCapabilities.AiNexus)
            {
                // On AiNexus machines, FanMode and FanModeDC are read only when both exist:
                // FanMode when power is 0, FanModeDC otherwise. If either one is missing, both are
                // rewritten with the defaults 3 and 2. currentMode is then set to the default that
                // matches power, Normal for 0 and Eco otherwise, which is what
                // ValueConvertToFanMode would give for those numbers.
                if (RegiRdWt.KeyExist(ComHeader.ComData.regPath, "FanMode") && RegiRdWt.KeyExist(ComHeader.ComData.regPath, "FanModeDC"))
                {
                    string strFanmode = power == 0 ? "FanMode" : "FanModeDC";
                    int input = RegiRdWt.gKeyI(ComHeader.ComData.regPath, strFanmode);
                    ValueConvertToFanMode(input);
                }
                else
                {
                    RegiRdWt.wKey(ComHeader.ComData.regPath, "FanMode", 3, RegistryValueKind.DWord);
                    RegiRdWt.wKey(ComHeader.ComData.regPath, "FanModeDC", 2, RegistryValueKind.DWord);
                    currentMode = power == 0 ? FanMode.Normal : FanMode.Eco;
                }

            }
            #endregion
            #region IsFanCustom
            // Unlike FanChange, a missing IsFanCustom is seeded with the current FanCustom value
            // rather than a constant. Whatever FanCustom held before this call becomes the stored
            // default.
            object Fan_Custom = creg.BlueRead(ComHeader.ComData.regPath, "IsFanCustom");
            if (Fan_Custom == null)
            {
                creg.BlueWrite(ComHeader.ComData.regPath, "IsFanCustom", FanCustom);
            }
            else
            {
                FanCustom = Convert.ToInt32(Fan_Custom);
            }
            #endregion
            #region FanFixed
            // Uses the same pattern as IsFanCustom. A stored value is narrowed with
            // Convert.ToInt16, which throws OverflowException if the value lies outside the short
            // range.
            object Fan_Fixed = creg.BlueRead(ComHeader.ComData.regPath, "FanFixed");
            if (Fan_Fixed == null)
            {
                creg.BlueWrite(ComHeader.ComData.regPath, "FanFixed", FanFixed);
            }
            else
            {
                FanFixed = Convert.ToInt16(Fan_Fixed);
            }
            #endregion
            // Runs only after all four values are loaded, so it sees the final mode and the custom
            // and fixed settings.
            FanStatusDisplayAndFunction();

            // Without AiNexus, the GPU boost follows the mode: Game and Turbo pass 1, and every
            // other mode passes 0. For example, a stored FanMode of 4 loads Turbo and sends 1,
            // while 2 loads Eco and sends 0.
            if (!ComData.NbCapabilities.AiNexus)
            {
                int gpuBoost = 0;
                if (currentMode == FanMode.Game || currentMode == FanMode.Turbo)
                    gpuBoost = 1;
                Boost.SetGpu(gpuBoost, false);
            }
            else
            {
                // AiNexus machines skip the GPU boost and run Gen2PerformanceSetting instead. The
                // loaded mode is sent through FanSendStatus only while FirstTag is true.
                if (ComData.NbCapabilities.AiNexus)
                    Gen2PerformanceSetting();
                if (FirstTag)
                {
                    FanSendStatus(currentMode);
                }
            }
            
        }
        /// <summary>
        /// Maps a stored mode number to currentMode: 1 Game, 2 Eco, 3 Normal, 4 Turbo, 5 Fixed, 6
        /// Dynamic. Any other number, including 0 or a negative value, matches no case and leaves
        /// currentMode as it was.
        /// </summary>
        private void ValueConvertToFanMode(int input)
        {
            switch (input)
            {
                case 1:
                    currentMode = FanMode.Game;
                    break;
                case 2:
                    currentMode = FanMode.Eco;
                    break;
                case 3:
                    currentMode = FanMode.Normal;
                    break;
                case 4:
                    currentMode = FanMode.Turbo;
                    break;
                case 5:
                    currentMode = FanMode.Fixed;
                    break;
                case 6:
                    currentMode = FanMode.Dynamic;
                    break;
            }
        }
        /// <summary>
        /// Scales a percentage to a pixel position across _tableWidth using integer arithmetic. It
        /// multiplies before dividing so the fraction is not lost early. With a width of 810, 50
        /// gives 405, and 33 gives 267 because the remainder of 267.3 is dropped.
        /// </summary>
        private int convertX(int xPos)
        {
            return (xPos * _tableWidth) / 100;
        }
        /// <summary>
        /// Scales a percentage to a pixel height. The outer and inner subtractions of _tableHeight
        /// cancel, so the result equals (yPos * _tableHeight) / 100. With a height of 600, 25 gives
        /// 150. The value is not inverted for the downward y axis.
        /// </summary>
        private int convertY(int yPos)
        {
            return _tableHeight - (_tableHeight - ((yPos * _tableHeight) / 100));
        }
        /// <summary>
        /// Rebuilds the fan-curve polyline p from scratch for currentMode. Most points use x = MyXn
        /// + _radius and y = _tableHeight - MyYn - _radius, so a larger MyYn plots higher because
        /// WPF's y axis grows downward. Markers and labels 1 to 5 are made visible first. Each mode
        /// branch then decides 6 to 16, and Turbo hides 3 to 5 again.
        /// </summary>
        private void DrawCustomFanLine()
        {
            image.Opacity= image2.Opacity = image3.Opacity = image4.Opacity = image5.Opacity = 1;
            Level_1.Opacity = Level_2.Opacity = Level_3.Opacity = Level_4.Opacity =  Level_5.Opacity = 1;
            // p is reused across calls, so its old points are cleared before any new ones are
            // added.
            p.Points.Clear();

            // Only Dynamic gets an orange stroke. Fixed shares the Dynamic/Fixed branch below but
            // is drawn gray.
            if (currentMode == FanMode.Dynamic)
                p.Stroke = new SolidColorBrush(Colors.Orange);
            else
                p.Stroke = new SolidColorBrush(Colors.Gray);

            p.StrokeThickness = 2;

            // The first point always sits at x 0. Its y depends on the model flag and, for
            // bSelteviaX7E9 and the default model, on whether Turbo is active.
            if (bSeltevia17xVf)
            {
                if (currentMode == FanMode.Turbo)
                {
                    p.Points.Add(new Point(0, 586));
                }
                else
                {
                    p.Points.Add(new Point(0, 586));
                }
            }
            else if (bSelteviaX7E9)
            {
                if (currentMode == FanMode.Turbo)
                {
                    p.Points.Add(new Point(0, 1));
                }
                else
                {
                    p.Points.Add(new Point(0, 586));
                }
            }
            else
            {
                if (currentMode == FanMode.Turbo)
                {
                    p.Points.Add(new Point(0, 610));
                }
                else
                {
                    p.Points.Add(new Point(0, 586));
                }
            }

            // The Eco caption comes from the strFanECO resource. FindResource throws if the key is
            // missing, and the as cast leaves Text null if the resource is not a string.
            if (currentMode == FanMode.Eco)
            {
                txtFanMode.Text = this.FindResource("strFanECO") as string;
                // The first curve point is special-cased: a MyY of 0 puts it exactly on the bottom
                // edge, without the _radius offset. With _tableHeight 600 and _radius 10, MyY 0
                // plots at y 600 and MyY 50 plots at y 540.
                double y_0 = 0;
                if (currentTableViewModel.MyY == 0)
                    y_0 = 0;
                else
                    y_0 = currentTableViewModel.MyY + _radius;


                // The bSeltevia17xVf and bSelteviaX7E9 branches do the same work. Each draws nine
                // fixed points and a tenth only when both MyX10 and MyY10 are nonzero. Markers and
                // labels 6 to 9 are shown, 10 follows its point, and 11 to 16 are hidden.
                if (bSeltevia17xVf)
                {
                    p.Points.Add(new Point(currentTableViewModel.MyX + _radius, _tableHeight - y_0));
                    p.Points.Add(new Point(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX3 + _radius, _tableHeight - currentTableViewModel.MyY3 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX4 + _radius, _tableHeight - currentTableViewModel.MyY4 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX5 + _radius, _tableHeight - currentTableViewModel.MyY5 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX6 + _radius, _tableHeight - currentTableViewModel.MyY6 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX7 + _radius, _tableHeight - currentTableViewModel.MyY7 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX8 + _radius, _tableHeight - currentTableViewModel.MyY8 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX9 + _radius, _tableHeight - currentTableViewModel.MyY9 - _radius));

                    // A point whose X or Y is 0 counts as absent and is left off the curve. The
                    // same test decides image10 and Level_10 below, so the line, marker and label
                    // stay consistent.
                    if (currentTableViewModel.MyX10 != 0 && currentTableViewModel.MyY10 != 0)
                        p.Points.Add(new Point(currentTableViewModel.MyX10 + _radius, _tableHeight - currentTableViewModel.MyY10 - _radius));

                    image6.Opacity =  image7.Opacity = image8.Opacity = image9.Opacity = 1;
                    if (currentTableViewModel.MyX10 != 0 && currentTableViewModel.MyY10 != 0)
                        image10.Opacity = 1;
                    else
                        image10.Opacity = 0;

                    image11.Opacity = image12.Opacity = image13.Opacity = image14.Opacity = image15.Opacity = image16.Opacity = 0;

                    Level_6.Opacity = Level_7.Opacity = Level_8.Opacity = Level_9.Opacity  = 1;
                    if (currentTableViewModel.MyX10 != 0 && currentTableViewModel.MyY10 != 0)
                        Level_10.Opacity  =  1;
                    else
                        Level_10.Opacity = 0;
                    Level_11.Opacity = Level_12.Opacity = Level_13.Opacity = Level_14.Opacity = Level_15.Opacity = Level_16.Opacity = 0;
                }
                else if (bSelteviaX7E9)
                {
                    p.Points.Add(new Point(currentTableViewModel.MyX + _radius, _tableHeight - y_0));
                    p.Points.Add(new Point(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX3 + _radius, _tableHeight - currentTableViewModel.MyY3 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX4 + _radius, _tableHeight - currentTableViewModel.MyY4 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX5 + _radius, _tableHeight - currentTableViewModel.MyY5 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX6 + _radius, _tableHeight - currentTableViewModel.MyY6 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX7 + _radius, _tableHeight - currentTableViewModel.MyY7 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX8 + _radius, _tableHeight - currentTableViewModel.MyY8 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX9 + _radius, _tableHeight - currentTableViewModel.MyY9 - _radius));

                    if (currentTableViewModel.MyX10 != 0 && currentTableViewModel.MyY10 != 0)
                        p.Points.Add(new Point(currentTableViewModel.MyX10 + _radius, _tableHeight - currentTableViewModel.MyY10 - _radius));

                    image6.Opacity = image7.Opacity = image8.Opacity = image9.Opacity = 1;

                    if (currentTableViewModel.MyX10 != 0 && currentTableViewModel.MyY10 != 0)
                        image10.Opacity = 1;
                    else
                        image10.Opacity = 0;

                    image11.Opacity = image12.Opacity = image13.Opacity = image14.Opacity = image15.Opacity = image16.Opacity = 0;

                    Level_6.Opacity = Level_7.Opacity = Level_8.Opacity = Level_9.Opacity = 1;

                    if (currentTableViewModel.MyX10 != 0 && currentTableViewModel.MyY10 != 0)
                        Level_10.Opacity = 1;
                    else
                        Level_10.Opacity = 0;
                    Level_11.Opacity = Level_12.Opacity = Level_13.Opacity = Level_14.Opacity = Level_15.Opacity = Level_16.Opacity = 0;
                }
                else
                {
                    // Other models draw five fixed points and up to three optional ones, 6 to 8.
                    // Each optional point is added only when both of its coordinates are nonzero.
                    p.Points.Add(new Point(currentTableViewModel.MyX + _radius, _tableHeight - y_0));
                    p.Points.Add(new Point(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX3 + _radius, _tableHeight - currentTableViewModel.MyY3 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX4 + _radius, _tableHeight - currentTableViewModel.MyY4 - _radius));
                    p.Points.Add(new Point(currentTableViewModel.MyX5 + _radius, _tableHeight - currentTableViewModel.MyY5 - _radius));

                    if (currentTableViewModel.MyX6 != 0 && currentTableViewModel.MyY6 != 0)
                        p.Points.Add(new Point(currentTableViewModel.MyX6 + _radius, _tableHeight - currentTableViewModel.MyY6 - _radius));
                    if (currentTableViewModel.MyX7 != 0 && currentTableViewModel.MyY7 != 0)
                        p.Points.Add(new Point(currentTableViewModel.MyX7 + _radius, _tableHeight - currentTableViewModel.MyY7 - _radius));
                    if (currentTableViewModel.MyX8 != 0 && currentTableViewModel.MyY8 != 0)
                        p.Points.Add(new Point(currentTableViewModel.MyX8 + _radius, _tableHeight - currentTableViewModel.MyY8 - _radius));

                    // Markers and labels 6 to 8 are set to 1 when their point exists. When it does
                    // not, their opacity is not touched here and keeps whatever an earlier call
                    // left.
                    if (currentTableViewModel.MyX6 != 0 && currentTableViewModel.MyY6 != 0)
                        image6.Opacity = 1;
                    if (currentTableViewModel.MyX7 != 0 && currentTableViewModel.MyY7 != 0)
                        image7.Opacity = 1;
                    if (currentTableViewModel.MyX8 != 0 && currentTableViewModel.MyY8 != 0)
                        image8.Opacity = 1;

                    // On these models in Eco, markers and labels 9 to 16 are hidden.
                    image9.Opacity = image10.Opacity = image11.Opacity = image12.Opacity = image13.Opacity = image14.Opacity = image15.Opacity = image16.Opacity = 0;

                    if (currentTableViewModel.MyX6 != 0 && currentTableViewModel.MyY6 != 0)
                        Level_6.Opacity = 1;
                    if (currentTableViewModel.MyX7 != 0 && currentTableViewModel.MyY7 != 0)
                        Level_7.Opacity = 1;
                    if (currentTableViewModel.MyX8 != 0 && currentTableViewModel.MyY8 != 0)
                        Level_8.Opacity = 1;
                    Level_9.Opacity = Level_10.Opacity = Level_11.Opacity = Level_12.Opacity = Level_13.Opacity = Level_14.Opacity = Level_15.Opacity = Level_16.Opacity = 0;
                }
            }
            else if (currentMode == FanMode.Normal)
            {
                // Normal draws the same way for every model: eleven fixed points, then 12 and 13
                // only when both of their coordinates are nonzero. Markers and labels follow the
                // same rule, and 14 to 16 are hidden.
                double y_0 = 0;
                if (currentTableViewModel.MyY == 0)
                    y_0 = 0;
                else
                    y_0 = currentTableViewModel.MyY + _radius;
                txtFanMode.Text = this.FindResource("strFanNormal") as string;

                p.Points.Add(new Point(currentTableViewModel.MyX + _radius, _tableHeight - y_0));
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
                if (currentTableViewModel.MyX12 != 0 && currentTableViewModel.MyY12 != 0)
                    p.Points.Add(new Point(currentTableViewModel.MyX12 + _radius, _tableHeight - currentTableViewModel.MyY12 - _radius));
                if (currentTableViewModel.MyX13 != 0 && currentTableViewModel.MyY13 != 0)
                    p.Points.Add(new Point(currentTableViewModel.MyX13 + _radius, _tableHeight - currentTableViewModel.MyY13 - _radius));

                image6.Opacity = image7.Opacity = image8.Opacity = image9.Opacity = image10.Opacity = 
                image11.Opacity = 1;

                if (currentTableViewModel.MyX12 != 0 && currentTableViewModel.MyY12 != 0)
                    image12.Opacity = 1;
                else
                    image12.Opacity = 0;
                if (currentTableViewModel.MyX13 != 0 && currentTableViewModel.MyY13 != 0)
                    image13.Opacity = 1;
                else
                    image13.Opacity = 0;

                image14.Opacity = image15.Opacity = image16.Opacity = 0;


                Level_6.Opacity = Level_7.Opacity = Level_8.Opacity = Level_9.Opacity = Level_10.Opacity =
                 Level_11.Opacity = 1;

                if (currentTableViewModel.MyX12 != 0 && currentTableViewModel.MyY12 != 0)
                    Level_12.Opacity = 1;
                else
                    Level_12.Opacity = 0;
                if (currentTableViewModel.MyX13 != 0 && currentTableViewModel.MyY13 != 0)
                    Level_13.Opacity = 1;
                else
                    Level_13.Opacity = 0;
                Level_14.Opacity =  Level_15.Opacity = Level_16.Opacity = 0;
            }
            else if (currentMode == FanMode.Game)
            {
                // Game draws fourteen fixed points, plus 15 and 16 when both of their coordinates
                // are nonzero. It also collapses the Fixed and Dynamic boxes.
                double y_0 = 0;
                if (currentTableViewModel.MyY == 0)
                    y_0 = 0;
                else
                    y_0 = currentTableViewModel.MyY + _radius;
                txtFanMode.Text = this.FindResource("strFanGame") as string;
                FixedBox.Visibility = DynamicBox.Visibility = Visibility.Collapsed;

                p.Points.Add(new Point(currentTableViewModel.MyX + _radius, _tableHeight - y_0));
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
                if (currentTableViewModel.MyX15 != 0 && currentTableViewModel.MyY15 != 0)
                    p.Points.Add(new Point(currentTableViewModel.MyX15 + _radius, _tableHeight - currentTableViewModel.MyY15 - _radius));
                if (currentTableViewModel.MyX16 != 0 && currentTableViewModel.MyY16 != 0)
                    p.Points.Add(new Point(currentTableViewModel.MyX16 + _radius, _tableHeight - currentTableViewModel.MyY16 - _radius));

                image6.Opacity = image7.Opacity = image8.Opacity = image9.Opacity = image10.Opacity = image11.Opacity = image12.Opacity = image13.Opacity = image14.Opacity = 1;
                // Markers 15 and 16, and labels 15 and 16 below, are only ever switched on here.
                // When their point is absent, they keep the opacity they already had.
                if (currentTableViewModel.MyX15 != 0 && currentTableViewModel.MyY15 != 0)
                    image15.Opacity = 1;
                if (currentTableViewModel.MyX16 != 0 && currentTableViewModel.MyY16 != 0)
                    image16.Opacity = 1;

                Level_6.Opacity = Level_7.Opacity = Level_8.Opacity = Level_9.Opacity = Level_10.Opacity = Level_11.Opacity = Level_12.Opacity = 
                Level_13.Opacity = Level_14.Opacity = 1;
                if (currentTableViewModel.MyX15 != 0 && currentTableViewModel.MyY15 != 0)
                    Level_15.Opacity = 1;
                if (currentTableViewModel.MyX16 != 0 && currentTableViewModel.MyY16 != 0)
                    Level_16.Opacity = 1;
            }
            else if (currentMode == FanMode.Turbo)
            {
                txtFanMode.Text = this.FindResource("strFanTurbo") as string;
                // Turbo also collapses the Fixed and Dynamic boxes, like Game.
                FixedBox.Visibility = DynamicBox.Visibility = Visibility.Collapsed;

                // Turbo draws only two points, and markers and labels 3 to 16 are hidden.
                p.Points.Add(new Point(currentTableViewModel.MyX, _tableHeight - currentTableViewModel.MyY - _radius));
                // Unlike the other modes, the Turbo points add no _radius to x, only to y.
                p.Points.Add(new Point(currentTableViewModel.MyX2, _tableHeight - currentTableViewModel.MyY2 - _radius));
                image.Opacity = image2.Opacity = 1;
                image3.Opacity = image4.Opacity = image5.Opacity = image6.Opacity = image7.Opacity = image8.Opacity = image9.Opacity = 
                image10.Opacity = image11.Opacity = image12.Opacity = image13.Opacity = image14.Opacity = image15.Opacity = image16.Opacity = 0;

                Level_1.Opacity = Level_2.Opacity = 1;
                Level_3.Opacity = Level_4.Opacity = Level_5.Opacity = Level_6.Opacity = Level_7.Opacity = Level_8.Opacity = Level_9.Opacity = Level_10.Opacity = Level_11.Opacity = Level_12.Opacity =
                Level_13.Opacity = Level_14.Opacity = Level_15.Opacity = Level_16.Opacity = 0;

                if (bSeltevia17xVf)
                {
                    // Level_15 is hidden by the bulk reset just above and shown again here only
                    // for bSeltevia17xVf, so this must stay after that reset.
                    Level_15.Opacity = 1;
                }
                else
                {
                    Level_15.Opacity = 0;
                }
            }
            else if (currentMode == FanMode.Dynamic || currentMode == FanMode.Fixed)
            {
                // Dynamic and Fixed share the drawing and differ only in the caption and the
                // stroke color chosen above. These are the only modes that make FixedBox and
                // DynamicBox visible; Eco and Normal leave the boxes as they were.
                if (currentMode == FanMode.Dynamic)
                    txtFanMode.Text = this.FindResource("strFanDynamic") as string;
                else if (currentMode == FanMode.Fixed)
                    txtFanMode.Text = this.FindResource("strFanFixed") as string;

                FixedBox.Visibility = DynamicBox.Visibility = Visibility.Visible;
                // Points 1 to 7 are always drawn. The first point uses MyY directly rather than
                // the zero test that the Eco, Normal and Game branches apply.
                p.Points.Add(new Point(currentTableViewModel.MyX + _radius, _tableHeight - currentTableViewModel.MyY - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX3 + _radius, _tableHeight - currentTableViewModel.MyY3 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX4 + _radius, _tableHeight - currentTableViewModel.MyY4 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX5 + _radius, _tableHeight - currentTableViewModel.MyY5 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX6 + _radius, _tableHeight - currentTableViewModel.MyY6 - _radius));
                p.Points.Add(new Point(currentTableViewModel.MyX7 + _radius, _tableHeight - currentTableViewModel.MyY7 - _radius));
                // Points 8 to 15 are added only when that label's Visibility equals this control's
                // own Visibility property. For example, with the control Visible, a Collapsed
                // Level_8 drops point 8 from the line. Point 16 is never drawn in these modes.
                if (Level_8.Visibility == Visibility)
                    p.Points.Add(new Point(currentTableViewModel.MyX8 + _radius, _tableHeight - currentTableViewModel.MyY8 - _radius));
                if (Level_9.Visibility == Visibility)
                    p.Points.Add(new Point(currentTableViewModel.MyX9 + _radius, _tableHeight - currentTableViewModel.MyY9 - _radius));
                if (Level_10.Visibility == Visibility)
                    p.Points.Add(new Point(currentTableViewModel.MyX10 + _radius, _tableHeight - currentTableViewModel.MyY10 - _radius));
                if (Level_11.Visibility == Visibility)
                    p.Points.Add(new Point(currentTableViewModel.MyX11 + _radius, _tableHeight - currentTableViewModel.MyY11 - _radius));
                if (Level_12.Visibility == Visibility)
                    p.Points.Add(new Point(currentTableViewModel.MyX12 + _radius, _tableHeight - currentTableViewModel.MyY12 - _radius));
                if (Level_13.Visibility == Visibility)
                    p.Points.Add(new Point(currentTableViewModel.MyX13 + _radius, _tableHeight - currentTableViewModel.MyY13 - _radius));
                if (Level_14.Visibility == Visibility)
                    p.Points.Add(new Point(currentTableViewModel.MyX14 + _radius, _tableHeight - currentTableViewModel.MyY14 - _radius));
                if (Level_15.Visibility == Visibility)
                    p.Points.Add(new Point(currentTableViewModel.MyX15 + _radius, _tableHeight - currentTableViewModel.MyY15 - _radius));

                // Markers and labels 6 to 15 are shown whether or not their optional points were
                // added to the line.
                image6.Opacity = image7.Opacity = image8.Opacity = image9.Opacity = image10.Opacity = image11.Opacity =
                 image12.Opacity = image13.Opacity = image14.Opacity = image15.Opacity = 1;

                Level_6.Opacity = Level_7.Opacity = Level_8.Opacity = Level_9.Opacity = Level_10.Opacity = Level_11.Opacity = Level_12.Opacity = Level_13.Opacity = Level_14.Opacity = Level_15.Opacity = 1;
            }


            // The closing point at (822, 0) is added for every model except bSeltevia16VF, where
            // only Dynamic gets it.
            if (!bSeltevia16VF)
            {
                p.Points.Add(new Point(822, 0));
            }
            else if (currentMode == FanMode.Dynamic)
            {
                p.Points.Add(new Point(822, 0));
            }

            // p is removed and then added again rather than simply added, because a WPF element
            // can have only one parent and adding it a second time would throw. Clearing also
            // removes any other child left in drawingLines.
            drawingLines.Children.Clear();
            drawingLines.Children.Add(p);
        }
    }
}
