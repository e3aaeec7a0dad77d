/*
 * Shows a GPU fan curve on an 834 by 586 canvas as level markers joined by a polyline, and changes
 * the data behind them by fan mode. Each mode's points are kept in one FanTableViewModel, built on
 * first use and stored in _rgbs_gpu. Per-mode index fields remember where each table sits, so
 * later switches reuse the same object and any values it holds by then. switchViewMode picks or
 * builds the table, binds it to dragCanvas_gpu and stores it in currentTableViewModel_gpu.
 * DrawCustomFanLine then reads currentTableViewModel_gpu to rebuild p_gpu, so it must follow a
 * switchViewMode call for the same mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ucNotebook.ViewModels;
using UserControl = System.Windows.Controls.UserControl;

namespace ucNotebook.UserControls.FanControl
{
    public partial class UCdragCanvas_gpu : UserControl
    {
        /// <summary>
        /// Table the polyline is drawn from. It is null until the constructor or switchViewMode
        /// assigns one. switchViewMode leaves it unchanged for Fixed and Dynamic, which have no
        /// case of their own.
        /// </summary>
        private FanTableViewModel currentTableViewModel_gpu;
        /// <summary>
        /// Starts at -1 like the other indexes. The constructor sets it when it adds the
        /// Eco table; otherwise the Eco case in switchViewMode adds one.
        /// </summary>
        private int quietIndex_gpu = -1;
        /// <summary>
        /// True for the model names that get the relabelled fan texts and an Eco table built in the
        /// constructor; only the constructor reads it.
        /// </summary>
        private bool bAorus17xVf = false;

        public UCdragCanvas_gpu()
        {
            // Must run first, because txtFan1Fan2, txtFan3Fan4 and dragCanvas_gpu are created from
            // the markup by this call, and the branches below write to them.
            InitializeComponent();

            // Order matters: 'aorus 17' is a substring of both 'aorus 17x' and 'aorus 17h', so the
            // more specific names are tested first. Every branch also needs an 'f' anywhere in the
            // lowercased name. For example, a 17H name with an 'f' takes the second branch and
            // keeps the default labels, while a plain 'aorus 17' name labels the second group 'Fan
            // 3'. A name that matches none leaves bAorus17xVf false.
            if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 17x") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
            {
                bAorus17xVf = true;
                txtFan1Fan2.Text = "Fan 1 & Fan 2";
                txtFan3Fan4.Text = "Fan 3 & Fan 4";
            }
            else if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 17h") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
            {
                // The else-if chain already keeps a 17H name from reaching the broader 'aorus 17'
                // test below; this assignment only keeps the flag false.
                bAorus17xVf = false;
            }
            else if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 17") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
            {
                bAorus17xVf = true;
                txtFan1Fan2.Text = "Fan 1 & Fan 2";
                txtFan3Fan4.Text = "Fan 3";
            }

            // Only the flagged models build their Eco table now; the others get one the first time
            // switchViewMode runs with Eco.
            if (bAorus17xVf)
            {
                // Both sets have ten points, and the first set matches the one the Eco case
                // builds. The coordinates are percentages turned into canvas units by integer
                // division. For example, convertX(55) = 45870 / 100 = 458 and convertY(25) = 14650
                // / 100 = 146.
                if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 17 9") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                {
                    _rgbs_gpu.Add(new FanTableViewModel
                    {
                        MyX = convertX(55), MyY = convertY(0),
                        MyX2 = convertX(58), MyY2 = convertY(25),
                        MyX3 = convertX(61), MyY3 = convertY(30),
                        MyX4 = convertX(64), MyY4 = convertY(35),
                        MyX5 = convertX(67), MyY5 = convertY(40),
                        MyX6 = convertX(71), MyY6 = convertY(45),
                        MyX7 = convertX(75), MyY7 = convertY(49),
                        MyX8 = convertX(86), MyY8 = convertY(54),
                        MyX9 = convertX(90), MyY9 = convertY(79),
                        MyX10 = convertX(92), MyY10 = convertY(99)
                    });
                }
                else
                {
                    _rgbs_gpu.Add(new FanTableViewModel
                    {
                        MyX = convertX(53), MyY = convertY(0),
                        MyX2 = convertX(56), MyY2 = convertY(25),
                        MyX3 = convertX(61), MyY3 = convertY(25),
                        MyX4 = convertX(66), MyY4 = convertY(25),
                        MyX5 = convertX(71), MyY5 = convertY(25),
                        MyX6 = convertX(76), MyY6 = convertY(25),
                        MyX7 = convertX(81), MyY7 = convertY(40),
                        MyX8 = convertX(86), MyY8 = convertY(60),
                        MyX9 = convertX(90), MyY9 = convertY(75),
                        MyX10 = convertX(91), MyY10 = convertY(99)
                    });
                }
                // The list is empty before this, so the count is 1 and the new table sits at index
                // 0. The Eco case then finds quietIndex_gpu set and reuses this table.
                var intLastIndex = _rgbs_gpu.Count();
                dragCanvas_gpu.DataContext = _rgbs_gpu[intLastIndex - 1];
                currentTableViewModel_gpu = _rgbs_gpu[intLastIndex - 1];
                quietIndex_gpu = intLastIndex - 1;
            }
        }

        /// <summary>
        /// Holds every table built so far, in creation order. Field initializers run before the
        /// constructor body, so the list exists when the constructor adds to it even though it is
        /// declared later. Tables are never removed, so recorded indexes stay valid.
        /// </summary>
        readonly IList<FanTableViewModel> _rgbs_gpu = new List<FanTableViewModel>();

        /// <summary>
        /// Maps a percentage from 0 to 100 onto a canvas X, truncating: convertX(97) = 80898 / 100
        /// = 808.
        /// </summary>
        int convertX(int xPos)
        {
            return xPos * _tableWidth / 100;
        }

        /// <summary>
        /// The two subtractions of _tableHeight cancel, so the result is yPos * _tableHeight / 100,
        /// measured upward from the bottom. For example, convertY(99) = 58014 / 100 = 580 and
        /// convertY(0) = 0. DrawCustomFanLine flips this into canvas Y.
        /// </summary>
        int convertY(int yPos)
        {
            return (_tableHeight - ((_tableHeight - yPos * _tableHeight / 100)));
        }

        int normalIndex = -1, gameIndex = -1;
        /// <summary>
        /// Each of these stays -1 until its mode first builds a table. It then holds that table's
        /// position in _rgbs_gpu, and the &lt; 0 test in each case makes the build happen once.
        /// </summary>
        int turboIndex_gpu = -1, normalIndex_gpu = -1, gameIndex_gpu = -1;
        /// <summary>
        /// Canvas size in units. convertX, convertY and DrawCustomFanLine scale or flip against
        /// these values, and DrawCustomFanLine's first point uses 586 directly.
        /// </summary>
        int _tableWidth = 834, _tableHeight = 586;

        /// <summary>
        /// Makes the table for myMode current and sets which of the sixteen markers are visible.
        /// Fixed and Dynamic only change txtCpuGpu and keep the previous table and binding.
        /// </summary>
        public void switchViewMode(Global.FanMode myMode)
        {
            // Resetting all sixteen first undoes collapses made by an earlier mode, so going from
            // Eco to Game shows all sixteen again. If the control itself is hidden, the markers
            // follow it.
            Level_1_gpu.Visibility = this.Visibility;
            Level_2_gpu.Visibility = this.Visibility;
            Level_3_gpu.Visibility = this.Visibility;
            Level_4_gpu.Visibility = this.Visibility;
            Level_5_gpu.Visibility = this.Visibility;
            Level_6_gpu.Visibility = this.Visibility;
            Level_7_gpu.Visibility = this.Visibility;
            Level_8_gpu.Visibility = this.Visibility;
            Level_9_gpu.Visibility = this.Visibility;
            Level_10_gpu.Visibility = this.Visibility;
            Level_11_gpu.Visibility = this.Visibility;
            Level_12_gpu.Visibility = this.Visibility;
            Level_13_gpu.Visibility = this.Visibility;
            Level_14_gpu.Visibility = this.Visibility;
            Level_15_gpu.Visibility = this.Visibility;
            Level_16_gpu.Visibility = this.Visibility;

            // Fixed and Dynamic hide txtCpuGpu and skip the fills. Every other mode shows the text
            // and resets the sixteen e*_gpu fills to defaultGray.
            if (myMode == Global.FanMode.Fixed || myMode == Global.FanMode.Dynamic)
            {
                txtCpuGpu.Opacity = 0;
            }
            else
            {
                txtCpuGpu.Opacity = 1;
                e1_gpu.Fill = (Brush)defaultGray;
                e2_gpu.Fill = (Brush)defaultGray;
                e3_gpu.Fill = (Brush)defaultGray;
                e4_gpu.Fill = (Brush)defaultGray;
                e5_gpu.Fill = (Brush)defaultGray;
                e6_gpu.Fill = (Brush)defaultGray;
                e7_gpu.Fill = (Brush)defaultGray;
                e8_gpu.Fill = (Brush)defaultGray;
                e9_gpu.Fill = (Brush)defaultGray;
                e10_gpu.Fill = (Brush)defaultGray;
                e11_gpu.Fill = (Brush)defaultGray;
                e12_gpu.Fill = (Brush)defaultGray;
                e13_gpu.Fill = (Brush)defaultGray;
                e14_gpu.Fill = (Brush)defaultGray;
                e15_gpu.Fill = (Brush)defaultGray;
                e16_gpu.Fill = (Brush)defaultGray;
            }

            switch (myMode)
            {
                case Global.FanMode.Normal:
                    // Normal uses thirteen points, so markers 14 to 16 are collapsed on the first
                    // visit and on every later one.
                    if (normalIndex_gpu < 0) // init once
                    {
                        // Reading the count before Add gives the index the new table will take.
                        // For example, after the constructor's Eco table, the Normal table lands
                        // at 1.
                        normalIndex_gpu = _rgbs_gpu.Count();
                        if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 17 9") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                        {
                            _rgbs_gpu.Add(new FanTableViewModel
                            {
                                MyX = convertX(53), MyY = convertY(0),
                                MyX2 = convertX(56), MyY2 = convertY(0),
                                MyX3 = convertX(58), MyY3 = convertY(25),
                                MyX4 = convertX(60), MyY4 = convertY(33),
                                MyX5 = convertX(63), MyY5 = convertY(41),
                                MyX6 = convertX(66), MyY6 = convertY(49),
                                MyX7 = convertX(69), MyY7 = convertY(57),
                                MyX8 = convertX(73), MyY8 = convertY(64),
                                MyX9 = convertX(77), MyY9 = convertY(70),
                                MyX10 = convertX(81), MyY10 = convertY(75),
                                MyX11 = convertX(85), MyY11 = convertY(80),
                                MyX12 = convertX(90), MyY12 = convertY(90),
                                MyX13 = convertX(92), MyY13 = convertY(99)
                            });
                        }
                        else
                        {
                            _rgbs_gpu.Add(new FanTableViewModel
                            {
                                MyX = convertX(47), MyY = convertY(0),
                                MyX2 = convertX(50), MyY2 = convertY(25),
                                MyX3 = convertX(54), MyY3 = convertY(30),
                                MyX4 = convertX(58), MyY4 = convertY(30),
                                MyX5 = convertX(62), MyY5 = convertY(30),
                                MyX6 = convertX(66), MyY6 = convertY(35),
                                MyX7 = convertX(70), MyY7 = convertY(35),
                                MyX8 = convertX(74), MyY8 = convertY(35),
                                MyX9 = convertX(78), MyY9 = convertY(40),
                                MyX10 = convertX(82), MyY10 = convertY(40),
                                MyX11 = convertX(86), MyY11 = convertY(47),
                                MyX12 = convertX(90), MyY12 = convertY(90),
                                MyX13 = convertX(91), MyY13 = convertY(99)
                            });
                        }
                        Level_14_gpu.Visibility = Visibility.Collapsed;
                        Level_15_gpu.Visibility = Visibility.Collapsed;
                        Level_16_gpu.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        Level_14_gpu.Visibility = Visibility.Collapsed;
                        Level_15_gpu.Visibility = Visibility.Collapsed;
                        Level_16_gpu.Visibility = Visibility.Collapsed;
                    }
                    // The table is bound and made current on every visit, whether it was just
                    // built or reused.
                    dragCanvas_gpu.DataContext = _rgbs_gpu[normalIndex_gpu];
                    currentTableViewModel_gpu = _rgbs_gpu[normalIndex_gpu];
                    break;

                // Game uses all sixteen points, so nothing is collapsed and every marker keeps the
                // Visibility copied above.
                case Global.FanMode.Game:
                    if (gameIndex_gpu < 0)
                    {
                        gameIndex_gpu = _rgbs_gpu.Count();
                        if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 17 9") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                        {
                            _rgbs_gpu.Add(new FanTableViewModel
                            {
                                MyX = convertX(46), MyY = convertY(0),
                                MyX2 = convertX(49), MyY2 = convertY(25),
                                MyX3 = convertX(53), MyY3 = convertY(30),
                                MyX4 = convertX(56), MyY4 = convertY(37),
                                MyX5 = convertX(59), MyY5 = convertY(44),
                                MyX6 = convertX(62), MyY6 = convertY(51),
                                MyX7 = convertX(65), MyY7 = convertY(58),
                                MyX8 = convertX(68), MyY8 = convertY(65),
                                MyX9 = convertX(71), MyY9 = convertY(71),
                                MyX10 = convertX(74), MyY10 = convertY(77),
                                MyX11 = convertX(77), MyY11 = convertY(83),
                                MyX12 = convertX(80), MyY12 = convertY(88),
                                MyX13 = convertX(82), MyY13 = convertY(93),
                                MyX14 = convertX(84), MyY14 = convertY(97),
                                MyX15 = convertX(89), MyY15 = convertY(98),
                                MyX16 = convertX(91), MyY16 = convertY(99)
                            });
                        }
                        else
                        {
                            _rgbs_gpu.Add(new FanTableViewModel
                            {
                                MyX = convertX(47), MyY = convertY(0),
                                MyX2 = convertX(50), MyY2 = convertY(30),
                                MyX3 = convertX(54), MyY3 = convertY(30),
                                MyX4 = convertX(57), MyY4 = convertY(30),
                                MyX5 = convertX(60), MyY5 = convertY(35),
                                MyX6 = convertX(63), MyY6 = convertY(35),
                                MyX7 = convertX(66), MyY7 = convertY(35),
                                MyX8 = convertX(69), MyY8 = convertY(40),
                                MyX9 = convertX(72), MyY9 = convertY(40),
                                MyX10 = convertX(75), MyY10 = convertY(40),
                                MyX11 = convertX(78), MyY11 = convertY(60),
                                MyX12 = convertX(81), MyY12 = convertY(60),
                                MyX13 = convertX(83), MyY13 = convertY(60),
                                MyX14 = convertX(86), MyY14 = convertY(70),
                                MyX15 = convertX(88), MyY15 = convertY(70),
                                MyX16 = convertX(91), MyY16 = convertY(99)
                            });
                        }
                    }
                    dragCanvas_gpu.DataContext = _rgbs_gpu[gameIndex_gpu];
                    currentTableViewModel_gpu = _rgbs_gpu[gameIndex_gpu];
                    break;

                // Turbo's table sets only two points, from (convertX(0), convertY(99)) = (0, 580)
                // to (convertX(97), convertY(99)) = (808, 580). Its other points keep whatever
                // FanTableViewModel starts with. No markers are collapsed here; DrawCustomFanLine
                // hides 3 to 16 by opacity instead.
                case Global.FanMode.Turbo:
                    if (turboIndex_gpu < 0)
                    {
                        turboIndex_gpu = _rgbs_gpu.Count();
                        _rgbs_gpu.Add(new FanTableViewModel
                        {
                            MyX = convertX(0), MyY = convertY(99),
                            MyX2 = convertX(97), MyY2 = convertY(99)
                        });
                    }
                    dragCanvas_gpu.DataContext = _rgbs_gpu[turboIndex_gpu];
                    currentTableViewModel_gpu = _rgbs_gpu[turboIndex_gpu];
                    break;

                case Global.FanMode.Eco:
                    // Eco uses ten points, so markers 11 to 16 are collapsed before the table is
                    // chosen.
                    Level_11_gpu.Visibility = Visibility.Collapsed;
                    Level_12_gpu.Visibility = Visibility.Collapsed;
                    Level_13_gpu.Visibility = Visibility.Collapsed;
                    Level_14_gpu.Visibility = Visibility.Collapsed;
                    Level_15_gpu.Visibility = Visibility.Collapsed;
                    Level_16_gpu.Visibility = Visibility.Collapsed;

                    // quietIndex_gpu starts at -1, so this adds a table once. When bAorus17xVf
                    // was set, the constructor already recorded the table it added at index 0.
                    if (quietIndex_gpu < 0 || _rgbs_gpu.Count() == 0)
                    {
                        quietIndex_gpu = _rgbs_gpu.Count();
                        _rgbs_gpu.Add(new FanTableViewModel
                        {
                            MyX = convertX(55), MyY = convertY(0),
                            MyX2 = convertX(58), MyY2 = convertY(25),
                            MyX3 = convertX(61), MyY3 = convertY(30),
                            MyX4 = convertX(64), MyY4 = convertY(35),
                            MyX5 = convertX(67), MyY5 = convertY(40),
                            MyX6 = convertX(71), MyY6 = convertY(45),
                            MyX7 = convertX(75), MyY7 = convertY(49),
                            MyX8 = convertX(86), MyY8 = convertY(54),
                            MyX9 = convertX(90), MyY9 = convertY(79),
                            MyX10 = convertX(92), MyY10 = convertY(99)
                        });
                    }
                    // When the constructor built the Eco table this is index 0; otherwise it is
                    // wherever the first Eco visit appended it.
                    dragCanvas_gpu.DataContext = _rgbs_gpu[quietIndex_gpu];
                    currentTableViewModel_gpu = _rgbs_gpu[quietIndex_gpu];
                    break;
            }
        }

        /// <summary>
        /// Rebuilds p_gpu for currentMode from currentTableViewModel_gpu, so switchViewMode must
        /// have selected the matching table first. Eco, Normal, Game and Turbo read 10, 13, 16 and
        /// 2 points. All sixteen markers are reset to opacity 1, then the ones the mode does not
        /// use are hidden. This works alongside the Visibility that switchViewMode sets.
        /// </summary>
        public void DrawCustomFanLine(Global.FanMode currentMode)
        {
            Level_1_gpu.Opacity = 1;
            Level_2_gpu.Opacity = 1;
            Level_3_gpu.Opacity = 1;
            Level_4_gpu.Opacity = 1;
            Level_5_gpu.Opacity = 1;
            Level_6_gpu.Opacity = 1;
            Level_7_gpu.Opacity = 1;
            Level_8_gpu.Opacity = 1;
            Level_9_gpu.Opacity = 1;
            Level_10_gpu.Opacity = 1;
            Level_11_gpu.Opacity = 1;
            Level_12_gpu.Opacity = 1;
            Level_13_gpu.Opacity = 1;
            Level_14_gpu.Opacity = 1;
            Level_15_gpu.Opacity = 1;
            Level_16_gpu.Opacity = 1;

            // p_gpu is one Polyline reused across calls, so its old points are cleared before the
            // new line is built.
            p_gpu.Points.Clear();

            if (currentMode == Global.FanMode.Dynamic)
            {
                p_gpu.Stroke = new SolidColorBrush(Colors.Orange);
            }
            else
            {
                p_gpu.Stroke = new SolidColorBrush(Colors.Gray);
            }

            // Fixed and Dynamic get zero thickness, so although Dynamic's stroke is orange, no
            // line shows for either mode.
            p_gpu.StrokeThickness = 2;
            if (currentMode == Global.FanMode.Fixed || currentMode == Global.FanMode.Dynamic)
            {
                p_gpu.StrokeThickness = 0;
            }

            // Start from origin
            p_gpu.Points.Add(currentMode == Global.FanMode.Turbo ? new System.Windows.Point(0, 586) : new System.Windows.Point(0, 586));

            // Each table point becomes (MyX + _radius, _tableHeight - MyY - _radius), which turns
            // the bottom-up Y into canvas Y. For example, Eco's first point (458, 0) is drawn at
            // (464, 580). Markers 11 to 15 are hidden here; 16 keeps opacity 1 but was collapsed
            // by switchViewMode's Eco case.
            if (currentMode == Global.FanMode.Eco)
            {
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX + _radius, _tableHeight - currentTableViewModel_gpu.MyY - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX2 + _radius, _tableHeight - currentTableViewModel_gpu.MyY2 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX3 + _radius, _tableHeight - currentTableViewModel_gpu.MyY3 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX4 + _radius, _tableHeight - currentTableViewModel_gpu.MyY4 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX5 + _radius, _tableHeight - currentTableViewModel_gpu.MyY5 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX6 + _radius, _tableHeight - currentTableViewModel_gpu.MyY6 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX7 + _radius, _tableHeight - currentTableViewModel_gpu.MyY7 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX8 + _radius, _tableHeight - currentTableViewModel_gpu.MyY8 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX9 + _radius, _tableHeight - currentTableViewModel_gpu.MyY9 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX10 + _radius, _tableHeight - currentTableViewModel_gpu.MyY10 - _radius));

                Level_11_gpu.Opacity = 0;
                Level_12_gpu.Opacity = 0;
                Level_13_gpu.Opacity = 0;
                Level_14_gpu.Opacity = 0;
                Level_15_gpu.Opacity = 0;
            }
            else if (currentMode == Global.FanMode.Normal)
            {
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX + _radius, _tableHeight - currentTableViewModel_gpu.MyY - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX2 + _radius, _tableHeight - currentTableViewModel_gpu.MyY2 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX3 + _radius, _tableHeight - currentTableViewModel_gpu.MyY3 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX4 + _radius, _tableHeight - currentTableViewModel_gpu.MyY4 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX5 + _radius, _tableHeight - currentTableViewModel_gpu.MyY5 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX6 + _radius, _tableHeight - currentTableViewModel_gpu.MyY6 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX7 + _radius, _tableHeight - currentTableViewModel_gpu.MyY7 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX8 + _radius, _tableHeight - currentTableViewModel_gpu.MyY8 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX9 + _radius, _tableHeight - currentTableViewModel_gpu.MyY9 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX10 + _radius, _tableHeight - currentTableViewModel_gpu.MyY10 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX11 + _radius, _tableHeight - currentTableViewModel_gpu.MyY11 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX12 + _radius, _tableHeight - currentTableViewModel_gpu.MyY12 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX13 + _radius, _tableHeight - currentTableViewModel_gpu.MyY13 - _radius));

                // Only 14 and 15 are dimmed here; 16 stays collapsed from switchViewMode's Normal
                // case.
                Level_14_gpu.Opacity = 0;
                Level_15_gpu.Opacity = 0;
            }
            else if (currentMode == Global.FanMode.Game)
            {
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX + _radius, _tableHeight - currentTableViewModel_gpu.MyY - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX2 + _radius, _tableHeight - currentTableViewModel_gpu.MyY2 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX3 + _radius, _tableHeight - currentTableViewModel_gpu.MyY3 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX4 + _radius, _tableHeight - currentTableViewModel_gpu.MyY4 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX5 + _radius, _tableHeight - currentTableViewModel_gpu.MyY5 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX6 + _radius, _tableHeight - currentTableViewModel_gpu.MyY6 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX7 + _radius, _tableHeight - currentTableViewModel_gpu.MyY7 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX8 + _radius, _tableHeight - currentTableViewModel_gpu.MyY8 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX9 + _radius, _tableHeight - currentTableViewModel_gpu.MyY9 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX10 + _radius, _tableHeight - currentTableViewModel_gpu.MyY10 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX11 + _radius, _tableHeight - currentTableViewModel_gpu.MyY11 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX12 + _radius, _tableHeight - currentTableViewModel_gpu.MyY12 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX13 + _radius, _tableHeight - currentTableViewModel_gpu.MyY13 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX14 + _radius, _tableHeight - currentTableViewModel_gpu.MyY14 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX15 + _radius, _tableHeight - currentTableViewModel_gpu.MyY15 - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX16 + _radius, _tableHeight - currentTableViewModel_gpu.MyY16 - _radius));
            }
            else if (currentMode == Global.FanMode.Turbo)
            {
                // With Turbo's table the line runs (0, 586), (6, 0), (814, 0) and then the end
                // point (834, 0), since 586 - 580 - 6 = 0 and 808 + 6 = 814.
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX + _radius, _tableHeight - currentTableViewModel_gpu.MyY - _radius));
                p_gpu.Points.Add(new System.Windows.Point(currentTableViewModel_gpu.MyX2 + _radius, _tableHeight - currentTableViewModel_gpu.MyY2 - _radius));
                Level_3_gpu.Opacity = 0;
                Level_4_gpu.Opacity = 0;
                Level_5_gpu.Opacity = 0;
                Level_6_gpu.Opacity = 0;
                Level_7_gpu.Opacity = 0;
                Level_8_gpu.Opacity = 0;
                Level_9_gpu.Opacity = 0;
                Level_10_gpu.Opacity = 0;
                Level_11_gpu.Opacity = 0;
                Level_12_gpu.Opacity = 0;
                Level_13_gpu.Opacity = 0;
                Level_14_gpu.Opacity = 0;
                Level_15_gpu.Opacity = 0;
                Level_16_gpu.Opacity = 0;
            }
            else if (currentMode == Global.FanMode.Dynamic || currentMode == Global.FanMode.Fixed)
            {
                // No table points are added, so the polyline holds only the start and end points,
                // and every marker is hidden.
                Level_1_gpu.Opacity = 0;
                Level_2_gpu.Opacity = 0;
                Level_3_gpu.Opacity = 0;
                Level_4_gpu.Opacity = 0;
                Level_5_gpu.Opacity = 0;
                Level_6_gpu.Opacity = 0;
                Level_7_gpu.Opacity = 0;
                Level_8_gpu.Opacity = 0;
                Level_9_gpu.Opacity = 0;
                Level_10_gpu.Opacity = 0;
                Level_11_gpu.Opacity = 0;
                Level_12_gpu.Opacity = 0;
                Level_13_gpu.Opacity = 0;
                Level_14_gpu.Opacity = 0;
                Level_15_gpu.Opacity = 0;
                Level_16_gpu.Opacity = 0;
            }

            // End at max fan
            p_gpu.Points.Add(new System.Windows.Point(_tableWidth, 0));

            // Only the drawn modes replace drawingLines_gpu's children with p_gpu. Fixed and
            // Dynamic leave the children as they are, so a p_gpu added by an earlier call stays
            // there with its new two points and zero thickness.
            if (currentMode != Global.FanMode.Dynamic && currentMode != Global.FanMode.Fixed)
            {
                drawingLines_gpu.Children.Clear();
                drawingLines_gpu.Children.Add(p_gpu);
            }
        }

        /// <summary>
        /// Created once and shared by every DrawCustomFanLine call.
        /// </summary>
        private Polyline p_gpu = new Polyline();
        /// <summary>
        /// Offset added to X and subtracted from Y for each table point of the polyline.
        /// </summary>
        private int _radius = 6;
        private SolidColorBrush defaultOrange = new SolidColorBrush(Color.FromRgb((byte)255, (byte)113, (byte)0));
        /// <summary>
        /// Fill given to the sixteen e*_gpu shapes by switchViewMode in every mode except Fixed and
        /// Dynamic.
        /// </summary>
        private SolidColorBrush defaultGray = new SolidColorBrush(Color.FromRgb((byte)0, (byte)255, (byte)0));
    }
}
