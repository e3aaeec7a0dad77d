/*
 * Drives a fan-curve editor. Each fan mode gets a FanTableViewModel whose pixel coordinates are
 * bound to the dots on dragCanvas, and a polyline in drawingLines joins those dots. switchViewMode
 * picks or lazily builds the table for a mode and binds it, and the DrawCustomFanLine methods
 * redraw the line. The mouse and dot handlers keep dragged custom points apart, mirror them into
 * items and colour rule breakers red. applyClicked saves items to Helpers.fanTableValues and the
 * registry, then a BackgroundWorker sends the levels flagged dirty through
 * GccWmiTool.setFanLevel_Wmi and clears the flags.
 */
#pragma warning disable CA1416

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Win32;
using ComHeader;
using ucNotebook.Global;
using ucNotebook.Service;
using ucNotebook.ViewModels;
using WPF.JoshSmith.Controls;

namespace ucNotebook.UserControls.FanControl;

/// <summary>
/// UCdragCanvas_AeroVF.xaml 的互動邏輯
/// </summary>
public partial class UCdragCanvas_AeroVF : UserControl
{
    /// <summary>
    /// Holds one table per mode, appended on first use; each mode's index field records where its
    /// table sits. Entries are never removed, so stored indices stay valid for the life of the
    /// control. The customIndex slot is the only one whose object gets replaced, by switchViewMode
    /// when a dot is red.
    /// </summary>
    private readonly IList<FanTableViewModel> _rgbs = new List<FanTableViewModel>();
    /// <summary>
    /// -1 means the mode's table has not been built yet. switchViewMode sets the index to
    /// _rgbs.Count() just before the Add, so it then points at the entry appended next.
    /// </summary>
    private int normalIndex = -1;
    private int gameIndex = -1;
    private int turboIndex_gpu = -1;
    private int turboIndex = -1;
    private int customIndex = -1;
    private int normalIndex_gpu = -1;
    private int gameIndex_gpu = -1;
    /// <summary>
    /// Eco binds _rgbs[quietIndex]. At its default of 0 that is the first table added, which is the
    /// constructor's 8-point table when the model name matched.
    /// </summary>
    private int quietIndex;
    /// <summary>
    /// Size of the plot area in pixels. convertX and convertY scale percentages onto these, so 100
    /// % across is 834 px and 100 % duty is 586 px. The drawing methods also place literal points
    /// at 586 and 822, which do not follow these fields.
    /// </summary>
    private int _tableWidth = 834;
    private int _tableHeight = 586;
    /// <summary>
    /// The table bound to dragCanvas. The drawing, drag and spacing code all read and write its
    /// MyX/MyY pairs. It is null until a table has been bound, for example when the constructor's
    /// model check matched nothing and no mode has been shown yet.
    /// </summary>
    private FanTableViewModel currentTableViewModel;
    /// <summary>
    /// The single polyline reused by every draw method. Its points are cleared and refilled, and it
    /// is re-added to drawingLines after that panel is cleared.
    /// </summary>
    private Polyline p = new Polyline();
    /// <summary>
    /// Offset in pixels that is added to X and subtracted from the flipped Y when a dot position
    /// becomes a line point. For example, (333, 146) becomes (339, 586 - 146 - 6 = 434).
    /// </summary>
    private int _radius = 6;
    /// <summary>
    /// Dot fills for the editable Dynamic mode and for read-only modes. Red is the third state, set
    /// through checkPointsRule. switchViewMode and applyClicked detect it by comparing Fill by
    /// reference against Brushes.Red, the same object setColor stores.
    /// </summary>
    private SolidColorBrush defaultOrange = new SolidColorBrush(Color.FromRgb(255, 113, 0));
    private SolidColorBrush defaultGray = new SolidColorBrush(Color.FromRgb(112, 112, 112));
    private int customIndex_old = -1;
    /// <summary>
    /// Copies of the custom table's points in dot order, item n-1 for dot Ln. Each is built from a
    /// MyX/MyY pair and read back as temp and duty. The checks, the Dynamic line, the registry
    /// write and the WMI worker all read items rather than the table, so every change to the table
    /// must be mirrored here.
    /// </summary>
    private ObservableCollection<Item> items;
    /// <summary>
    /// Number of the dot being dragged, parsed from the mySelect label: 1 for L1, 12 for L12.
    /// MouseMove uses dragPointNo - 1 as the index into items.
    /// </summary>
    private int dragPointNo;
    /// <summary>
    /// These are dirty flags per dot. They are set when a dot is pressed or released, and all at
    /// once by defaultClicked. The worker sends only flagged levels to the firmware and then clears
    /// all of them. bLevel_1 maps to item 0, and so on up to bLevel_15 for item 14.
    /// </summary>
    private bool bLevel_0;
    private bool bLevel_1;
    private bool bLevel_2;
    private bool bLevel_3;
    private bool bLevel_4;
    private bool bLevel_5;
    private bool bLevel_6;
    private bool bLevel_7;
    private bool bLevel_8;
    private bool bLevel_9;
    private bool bLevel_10;
    private bool bLevel_11;
    private bool bLevel_12;
    private bool bLevel_13;
    private bool bLevel_14;
    private bool bLevel_15;
    private bool bLevel_16;
    private FanTableViewModel oldTableViewModel;

    /// <summary>
    /// Builds the 8-point table that Eco later shows, choosing the curve from the lowercased BIOS
    /// model name, and binds it. If neither branch matches, _rgbs stays empty and nothing is bound.
    /// items is created last and must exist before switchViewMode or any handler runs.
    /// </summary>
    public UCdragCanvas_AeroVF()
    {
        InitializeComponent();
        // Matching is by substring on the lowercased name, so any name holding all three parts
        // counts. The 16 test comes first, so a name containing both 16 and 14 takes this branch.
        if (ComData.sBiosModelName.ToLower().Contains("16") && ComData.sBiosModelName.ToLower().Contains("aero") && ComData.sBiosModelName.ToLower().Contains("f"))
        {
            // Points are given as percent across and percent duty. For example, the first dot (52,
            // 0) lands at (433, 0) px, and (92, 99) lands at (767, 580).
            _rgbs.Add(new FanTableViewModel
            {
                MyX = convertX(52),
                MyY = convertY(0),
                MyX2 = convertX(55),
                MyY2 = convertY(25),
                MyX3 = convertX(60),
                MyY3 = convertY(28),
                MyX4 = convertX(65),
                MyY4 = convertY(31),
                MyX5 = convertX(70),
                MyY5 = convertY(35),
                MyX6 = convertX(75),
                MyY6 = convertY(39),
                MyX7 = convertX(87),
                MyY7 = convertY(47),
                MyX8 = convertX(92),
                MyY8 = convertY(99)
            });
            // The table just added is the last entry. With an empty list it is index 0, the slot
            // quietIndex points at.
            int count = _rgbs.Count();
            dragCanvas.DataContext = _rgbs[count - 1];
            currentTableViewModel = _rgbs[count - 1];
        }else if (ComData.sBiosModelName.ToLower().Contains("14") && ComData.sBiosModelName.ToLower().Contains("aero") && ComData.sBiosModelName.ToLower().Contains("f"))
        {
            _rgbs.Add(new FanTableViewModel
            {
                MyX = convertX(52),
                MyY = convertY(0),
                MyX2 = convertX(55),
                MyY2 = convertY(25),
                MyX3 = convertX(60),
                MyY3 = convertY(31),
                MyX4 = convertX(65),
                MyY4 = convertY(36),
                MyX5 = convertX(70),
                MyY5 = convertY(42),
                MyX6 = convertX(75),
                MyY6 = convertY(49),
                MyX7 = convertX(87),
                MyY7 = convertY(62),
                MyX8 = convertX(92),
                MyY8 = convertY(99)
            });
            int count = _rgbs.Count();
            dragCanvas.DataContext = _rgbs[count - 1];
            currentTableViewModel = _rgbs[count - 1];

        }
        // Created here even when no table was built, since switchViewMode, the handlers and both
        // writers enumerate it.
        items = new ObservableCollection<Item>();
    }

    /// <summary>
    /// Converts percent to pixels across, with integer truncation. For example, 40 gives 40 * 834 /
    /// 100 = 333.6, stored as 333, and 89 gives 742.
    /// </summary>
    private int convertX(int xPos)
    {
        return xPos * _tableWidth / 100;
    }

    /// <summary>
    /// Converts percent to pixels up. The two subtractions cancel, leaving yPos * 586 / 100
    /// truncated. For example, 25 gives 146, 99 gives 580 and 0 gives 0.
    /// </summary>
    private int convertY(int yPos)
    {
        return _tableHeight - (_tableHeight - yPos * _tableHeight / 100);
    }

    /// <summary>
    /// Converts pixels back to the nearest percent, so 40 becomes 333 and 333 comes back as 40.
    /// </summary>
    private int convertXback(int xPos)
    {
        return (int)Math.Round((double)(xPos * 100) / _tableWidth);
    }

    /// <summary>
    /// Converts pixels back to percent duty. The division is done in integers before the
    /// subtraction, so the result is y * 100 / 586 rounded up. For example, 146 gives 100 - 44000 /
    /// 586 = 100 - 75 = 25, and 580 gives 99, undoing convertY for the values this code stores.
    /// </summary>
    private int convertYback(int yPos)
    {
        return 100 - (_tableHeight - yPos) * 100 / _tableHeight;
    }

    /// <summary>
    /// Maps a stored duty in the 0..229 range to a percent for display. The division is done in
    /// floating point and then rounded. Example: 57 * 100 / 229 = 24.9, which rounds to 25, and
    /// 229 gives 100, which is then capped at 99.
    /// </summary>
    private int convertDuty100(int myValue)
    {
        int myDuty = 50;
        myDuty = (int)Math.Round(myValue * 100 / 229.0);
        if (myDuty > 99)
        {
            myDuty = 99;
        }

        return myDuty;
    }

    public delegate void DoProgressOperation(string x);

    /// <summary>
    /// Raised with "start" in applyClicked before the saves, and with "stop" when the WMI worker
    /// ends. The handler receives only that string.
    /// </summary>
    public event DoProgressOperation InnerButtonClick;

    /// <summary>
    /// Shows the table for a mode. It builds the table on first use at the end of _rgbs, binds it
    /// to dragCanvas and currentTableViewModel, and sets dot visibility and colour. It adds no
    /// polyline points; the line is redrawn by the DrawCustomFanLine methods. items is rebuilt only
    /// when the custom table is first built or is replaced after a red dot.
    /// </summary>
    public void switchViewMode(FanMode myMode)
    {
        bool bShowCustom = false;
        // Every level is made visible first; the mode branches below hide the ones that mode has
        // no point for.
        Level_1.Visibility = Visibility.Visible;
        Level_2.Visibility = Visibility.Visible;
        Level_3.Visibility = Visibility.Visible;
        Level_4.Visibility = Visibility.Visible;
        Level_5.Visibility = Visibility.Visible;
        Level_6.Visibility = Visibility.Visible;
        Level_7.Visibility = Visibility.Visible;
        Level_8.Visibility = Visibility.Visible;
        Level_9.Visibility = Visibility.Visible;
        Level_10.Visibility = Visibility.Visible;
        Level_11.Visibility = Visibility.Visible;
        Level_12.Visibility = Visibility.Visible;
        Level_13.Visibility = Visibility.Visible;
        Level_14.Visibility = Visibility.Visible;
        Level_15.Visibility = Visibility.Visible;
        Level_16.Visibility = Visibility.Visible;
        // A red dot makes the custom table be replaced with the 15-point ramp before the dots are
        // repainted below. This check has to come first, since the repaint erases the red state.
        // In this class red is set only through checkPointsRule, which returns early unless
        // customIndex is valid, so the index can be used here.
        if (e1.Fill == Brushes.Red ||
            e2.Fill == Brushes.Red ||
            e3.Fill == Brushes.Red ||
            e4.Fill == Brushes.Red ||
            e5.Fill == Brushes.Red ||
            e6.Fill == Brushes.Red ||
            e7.Fill == Brushes.Red ||
            e8.Fill == Brushes.Red ||
            e9.Fill == Brushes.Red ||
            e10.Fill == Brushes.Red ||
            e11.Fill == Brushes.Red ||
            e12.Fill == Brushes.Red ||
            e13.Fill == Brushes.Red ||
            e14.Fill == Brushes.Red ||
            e15.Fill == Brushes.Red
           )
        {
            // A new object replaces the slot, so the old custom table no longer receives edits.
            // currentTableViewModel moves to the new table, and items is cleared and refilled from
            // all 15 points so the mirror matches. dragCanvas is rebound to it by the Dynamic
            // branch below.
            _rgbs[customIndex] = new FanTableViewModel
            {
                MyX = convertX(40),
                MyY = convertY(25),
                MyX2 = convertX(50),
                MyY2 = convertY(30),
                MyX3 = convertX(53),
                MyY3 = convertY(35),
                MyX4 = convertX(56),
                MyY4 = convertY(40),
                MyX5 = convertX(59),
                MyY5 = convertY(45),
                MyX6 = convertX(62),
                MyY6 = convertY(50),
                MyX7 = convertX(65),
                MyY7 = convertY(55),
                MyX8 = convertX(68),
                MyY8 = convertY(60),
                MyX9 = convertX(71),
                MyY9 = convertY(65),
                MyX10 = convertX(74),
                MyY10 = convertY(70),
                MyX11 = convertX(77),
                MyY11 = convertY(75),
                MyX12 = convertX(80),
                MyY12 = convertY(80),
                MyX13 = convertX(83),
                MyY13 = convertY(85),
                MyX14 = convertX(86),
                MyY14 = convertY(90),
                MyX15 = convertX(89),
                MyY15 = convertY(99)
            };
            currentTableViewModel = _rgbs[customIndex];
            bShowCustom = true;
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
        }
            // Dynamic gets orange dots and every other mode gets gray ones; only the gray path
            // also repaints e16.
            if (myMode == FanMode.Dynamic)
        {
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
        }
        else
        {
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

        if (myMode == FanMode.Normal)
        {
            if (normalIndex < 0)
            {
                // Reserving the index as the current count before Add makes it point at the table
                // about to be appended. For example, with Eco's table at 0, Normal gets 1.
                normalIndex = _rgbs.Count();
                // Both Normal curves have 13 points, so dots 14 to 16 are hidden. The 14 test is a
                // plain substring check on the model name.
                if (ComData.sBiosModelName.ToLower().Contains("14"))
                {
                    _rgbs.Add(new FanTableViewModel
                    {
                        MyX = convertX(50),
                        MyY = convertY(0),
                        MyX2 = convertX(53),
                        MyY2 = convertY(29),
                        MyX3 = convertX(56),
                        MyY3 = convertY(32),
                        MyX4 = convertX(59),
                        MyY4 = convertY(35),
                        MyX5 = convertX(63),
                        MyY5 = convertY(38),
                        MyX6 = convertX(67),
                        MyY6 = convertY(42),
                        MyX7 = convertX(71),
                        MyY7 = convertY(46),
                        MyX8 = convertX(75),
                        MyY8 = convertY(51),
                        MyX9 = convertX(80),
                        MyY9 = convertY(56),
                        MyX10 = convertX(83),
                        MyY10 = convertY(62),
                        MyX11 = convertX(86),
                        MyY11 = convertY(65),
                        MyX12 = convertX(89),
                        MyY12 = convertY(97),
                        MyX13 = convertX(92),
                        MyY13 = convertY(99)
                    });
                    Level_14.Visibility = Visibility.Hidden;
                    Level_15.Visibility = Visibility.Hidden;
                    Level_16.Visibility = Visibility.Hidden;
                }
                else
                {
                    _rgbs.Add(new FanTableViewModel
                    {
                        MyX = convertX(47),
                        MyY = convertY(0),
                        MyX2 = convertX(50),
                        MyY2 = convertY(27),
                        MyX3 = convertX(55),
                        MyY3 = convertY(28),
                        MyX4 = convertX(59),
                        MyY4 = convertY(31),
                        MyX5 = convertX(63),
                        MyY5 = convertY(33),
                        MyX6 = convertX(67),
                        MyY6 = convertY(36),
                        MyX7 = convertX(71),
                        MyY7 = convertY(38),
                        MyX8 = convertX(75),
                        MyY8 = convertY(41),
                        MyX9 = convertX(79),
                        MyY9 = convertY(44),
                        MyX10 = convertX(82),
                        MyY10 = convertY(47),
                        MyX11 = convertX(85),
                        MyY11 = convertY(51),
                        MyX12 = convertX(90),
                        MyY12 = convertY(78),
                        MyX13 = convertX(92),
                        MyY13 = convertY(99)
                    });
                    Level_14.Visibility = Visibility.Hidden;
                    Level_15.Visibility = Visibility.Hidden;
                    Level_16.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // On later visits the table already exists and only the visibility is set again;
                // both branches hide the same three dots.
                if (ComData.sBiosModelName.ToLower().Contains("14"))
                {
                    Level_14.Visibility = Visibility.Hidden;
                    Level_15.Visibility = Visibility.Hidden;
                    Level_16.Visibility = Visibility.Hidden;
                }
                else
                {
                    Level_14.Visibility = Visibility.Hidden;
                    Level_15.Visibility = Visibility.Hidden;
                    Level_16.Visibility = Visibility.Hidden;
                }
            }

            // Binding the canvas and currentTableViewModel to the same object keeps the drag
            // handlers editing what the dots show.
            dragCanvas.DataContext = _rgbs[normalIndex];
            currentTableViewModel = _rgbs[normalIndex];
        }
        else if (myMode == FanMode.Game)
        {
            // Game tables fill all 16 points, so this branch hides no dot.
            if (gameIndex < 0)
            {
                gameIndex = _rgbs.Count();
                if (ComData.sBiosModelName.ToLower().Contains("14"))
                {
                    _rgbs.Add(new FanTableViewModel
                    {
                        MyX = convertX(47),
                        MyY = convertY(0),
                        MyX2 = convertX(50),
                        MyY2 = convertY(28),
                        MyX3 = convertX(53),
                        MyY3 = convertY(32),
                        MyX4 = convertX(56),
                        MyY4 = convertY(34),
                        MyX5 = convertX(59),
                        MyY5 = convertY(36),
                        MyX6 = convertX(62),
                        MyY6 = convertY(39),
                        MyX7 = convertX(65),
                        MyY7 = convertY(43),
                        MyX8 = convertX(68),
                        MyY8 = convertY(45),
                        MyX9 = convertX(71),
                        MyY9 = convertY(49),
                        MyX10 = convertX(74),
                        MyY10 = convertY(53),
                        MyX11 = convertX(77),
                        MyY11 = convertY(58),
                        MyX12 = convertX(80),
                        MyY12 = convertY(63),
                        MyX13 = convertX(83),
                        MyY13 = convertY(69),
                        MyX14 = convertX(86),
                        MyY14 = convertY(77),
                        MyX15 = convertX(89),
                        MyY15 = convertY(97),
                        MyX16 = convertX(92),
                        MyY16 = convertY(99)
                    });
                }
                else
                {
                    _rgbs.Add(new FanTableViewModel
                    {
                        MyX = convertX(46),
                        MyY = convertY(0),
                        MyX2 = convertX(49),
                        MyY2 = convertY(26),
                        MyX3 = convertX(52),
                        MyY3 = convertY(28),
                        MyX4 = convertX(55),
                        MyY4 = convertY(30),
                        MyX5 = convertX(58),
                        MyY5 = convertY(32),
                        MyX6 = convertX(61),
                        MyY6 = convertY(35),
                        MyX7 = convertX(64),
                        MyY7 = convertY(37),
                        MyX8 = convertX(67),
                        MyY8 = convertY(39),
                        MyX9 = convertX(70),
                        MyY9 = convertY(42),
                        MyX10 = convertX(73),
                        MyY10 = convertY(44),
                        MyX11 = convertX(76),
                        MyY11 = convertY(47),
                        MyX12 = convertX(79),
                        MyY12 = convertY(51),
                        MyX13 = convertX(81),
                        MyY13 = convertY(55),
                        MyX14 = convertX(84),
                        MyY14 = convertY(60),
                        MyX15 = convertX(90),
                        MyY15 = convertY(78),
                        MyX16 = convertX(92),
                        MyY16 = convertY(99)
                    });
                }
            }

            dragCanvas.DataContext = _rgbs[gameIndex];
            currentTableViewModel = _rgbs[gameIndex];
        }
        else if (myMode == FanMode.Turbo)
        {
            if (turboIndex < 0)
            {
                turboIndex = _rgbs.Count();
                // Turbo is a flat line at 99 % duty from 0 to 97 % across, which is (0, 580) to
                // (808, 580) px.
                _rgbs.Add(new FanTableViewModel
                {
                    MyX = convertX(0),
                    MyY = convertY(99),
                    MyX2 = convertX(97),
                    MyY2 = convertY(99)
                });
            }

            dragCanvas.DataContext = _rgbs[turboIndex];
            currentTableViewModel = _rgbs[turboIndex];
        }
        else if (myMode == FanMode.Fixed || myMode == FanMode.Dynamic)
        {
            // Only Dynamic is handled inside this branch. For Fixed the method ends here with the
            // earlier binding still in place, all levels visible and gray dots.
            if (myMode == FanMode.Dynamic)
            {
                if (customIndex < 0)
                {
                    customIndex = _rgbs.Count();
                    // Zero in both of the first two bytes is treated as no saved table, and the
                    // default curve is used. It has seven points from (40, 25) to (89, 99) %, with
                    // points 8 to 15 parked on point 7.
                    if (Helpers.fanTableValues[0] == 0 && Helpers.fanTableValues[1] == 0)
                    {
                        _rgbs.Add(new FanTableViewModel
                        {
                            MyX = convertX(40),
                            MyY = convertY(25),
                            MyX2 = convertX(53),
                            MyY2 = convertY(35),
                            MyX3 = convertX(59),
                            MyY3 = convertY(45),
                            MyX4 = convertX(65),
                            MyY4 = convertY(55),
                            MyX5 = convertX(71),
                            MyY5 = convertY(65),
                            MyX6 = convertX(77),
                            MyY6 = convertY(75),
                            MyX7 = convertX(89),
                            MyY7 = convertY(99),
                            MyX8 = convertX(89),
                            MyY8 = convertY(99),
                            MyX9 = convertX(89),
                            MyY9 = convertY(99),
                            MyX10 = convertX(89),
                            MyY10 = convertY(99),
                            MyX11 = convertX(89),
                            MyY11 = convertY(99),
                            MyX12 = convertX(89),
                            MyY12 = convertY(99),
                            MyX13 = convertX(89),
                            MyY13 = convertY(99),
                            MyX14 = convertX(89),
                            MyY14 = convertY(99),
                            MyX15 = convertX(89),
                            MyY15 = convertY(99)
                        });
                    }
                    else if (Helpers.fanTableValues[26] == Helpers.fanTableValues[28] && Helpers.fanTableValues[27] == Helpers.fanTableValues[29])
                    {
                        // A stored table is loaded only when its last two pairs match.
                        // WriteToRegistry fills slots 8 to 15 with copies of point 7, so a table
                        // saved from this control passes the test. Even bytes are percent across;
                        // odd bytes are 0..229 duty. For example, 57 becomes 25 % through
                        // convertDuty100 and then 146 px.
                        _rgbs.Add(new FanTableViewModel
                        {
                            MyX = convertX(Helpers.fanTableValues[0]),
                            MyY = convertY(convertDuty100(Helpers.fanTableValues[1])),
                            MyX2 = convertX(Helpers.fanTableValues[2]),
                            MyY2 = convertY(convertDuty100(Helpers.fanTableValues[3])),
                            MyX3 = convertX(Helpers.fanTableValues[4]),
                            MyY3 = convertY(convertDuty100(Helpers.fanTableValues[5])),
                            MyX4 = convertX(Helpers.fanTableValues[6]),
                            MyY4 = convertY(convertDuty100(Helpers.fanTableValues[7])),
                            MyX5 = convertX(Helpers.fanTableValues[8]),
                            MyY5 = convertY(convertDuty100(Helpers.fanTableValues[9])),
                            MyX6 = convertX(Helpers.fanTableValues[10]),
                            MyY6 = convertY(convertDuty100(Helpers.fanTableValues[11])),
                            MyX7 = convertX(Helpers.fanTableValues[12]),
                            MyY7 = convertY(convertDuty100(Helpers.fanTableValues[13])),
                            MyX8 = convertX(Helpers.fanTableValues[14]),
                            MyY8 = convertY(convertDuty100(Helpers.fanTableValues[15])),
                            MyX9 = convertX(Helpers.fanTableValues[16]),
                            MyY9 = convertY(convertDuty100(Helpers.fanTableValues[17])),
                            MyX10 = convertX(Helpers.fanTableValues[18]),
                            MyY10 = convertY(convertDuty100(Helpers.fanTableValues[19])),
                            MyX11 = convertX(Helpers.fanTableValues[20]),
                            MyY11 = convertY(convertDuty100(Helpers.fanTableValues[21])),
                            MyX12 = convertX(Helpers.fanTableValues[22]),
                            MyY12 = convertY(convertDuty100(Helpers.fanTableValues[23])),
                            MyX13 = convertX(Helpers.fanTableValues[24]),
                            MyY13 = convertY(convertDuty100(Helpers.fanTableValues[25])),
                            MyX14 = convertX(Helpers.fanTableValues[26]),
                            MyY14 = convertY(convertDuty100(Helpers.fanTableValues[27])),
                            MyX15 = convertX(Helpers.fanTableValues[28]),
                            MyY15 = convertY(convertDuty100(Helpers.fanTableValues[29]))
                        });
                    }
                    else
                    {
                        // Any other stored content falls back to the same default as the empty
                        // case.
                        _rgbs.Add(new FanTableViewModel
                        {
                            MyX = convertX(40),
                            MyY = convertY(25),
                            MyX2 = convertX(53),
                            MyY2 = convertY(35),
                            MyX3 = convertX(59),
                            MyY3 = convertY(45),
                            MyX4 = convertX(65),
                            MyY4 = convertY(55),
                            MyX5 = convertX(71),
                            MyY5 = convertY(65),
                            MyX6 = convertX(77),
                            MyY6 = convertY(75),
                            MyX7 = convertX(89),
                            MyY7 = convertY(99),
                            MyX8 = convertX(89),
                            MyY8 = convertY(99),
                            MyX9 = convertX(89),
                            MyY9 = convertY(99),
                            MyX10 = convertX(89),
                            MyY10 = convertY(99),
                            MyX11 = convertX(89),
                            MyY11 = convertY(99),
                            MyX12 = convertX(89),
                            MyY12 = convertY(99),
                            MyX13 = convertX(89),
                            MyY13 = convertY(99),
                            MyX14 = convertX(89),
                            MyY14 = convertY(99),
                            MyX15 = convertX(89),
                            MyY15 = convertY(99)
                        });
                    }

                    // Dynamic edits only seven dots, so dots 8 to 16 are hidden, although the
                    // table and items keep 15 points.
                    Level_8.Visibility = Visibility.Hidden;
                    Level_9.Visibility = Visibility.Hidden;
                    Level_10.Visibility = Visibility.Hidden;
                    Level_11.Visibility = Visibility.Hidden;
                    Level_12.Visibility = Visibility.Hidden;
                    Level_13.Visibility = Visibility.Hidden;
                    Level_14.Visibility = Visibility.Hidden;
                    Level_15.Visibility = Visibility.Hidden;
                    Level_16.Visibility = Visibility.Hidden;
                    dragCanvas.DataContext = _rgbs[customIndex];
                    currentTableViewModel = _rgbs[customIndex];

                    // Appends all 15 points without clearing. On this first build nothing in this
                    // class has filled items yet, since every other filler needs customIndex
                    // already set.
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
                    oldTableViewModel = new FanTableViewModel
                    {
                        MyX = convertX(40),
                        MyY = convertY(25),
                        MyX2 = convertX(50),
                        MyY2 = convertY(30),
                        MyX3 = convertX(53),
                        MyY3 = convertY(35),
                        MyX4 = convertX(56),
                        MyY4 = convertY(40),
                        MyX5 = convertX(59),
                        MyY5 = convertY(45),
                        MyX6 = convertX(62),
                        MyY6 = convertY(50),
                        MyX7 = convertX(65),
                        MyY7 = convertY(55),
                        MyX8 = convertX(68),
                        MyY8 = convertY(60),
                        MyX9 = convertX(71),
                        MyY9 = convertY(65),
                        MyX10 = convertX(74),
                        MyY10 = convertY(70),
                        MyX11 = convertX(77),
                        MyY11 = convertY(75),
                        MyX12 = convertX(80),
                        MyY12 = convertY(80),
                        MyX13 = convertX(83),
                        MyY13 = convertY(85),
                        MyX14 = convertX(86),
                        MyY14 = convertY(90),
                        MyX15 = convertX(89),
                        MyY15 = convertY(99)
                    };
                    // Returning here skips the visibility and binding code below, which this
                    // first-build path has already done.
                    return;
                }
                // Later visits reuse the table and items as they are, so earlier edits and dot
                // colours survive a mode switch.
                Level_8.Visibility = Visibility.Hidden;
                Level_9.Visibility = Visibility.Hidden;
                Level_10.Visibility = Visibility.Hidden;
                Level_11.Visibility = Visibility.Hidden;
                Level_12.Visibility = Visibility.Hidden;
                Level_13.Visibility = Visibility.Hidden;
                Level_14.Visibility = Visibility.Hidden;
                Level_15.Visibility = Visibility.Hidden;
                Level_16.Visibility = Visibility.Hidden;
                dragCanvas.DataContext = _rgbs[customIndex];
                currentTableViewModel = _rgbs[customIndex];
                return;
            }
        }
        else if (myMode == FanMode.Eco)
        {
            // No table is built for Eco here, so _rgbs must already hold an entry at quietIndex.
            // The constructor adds it when the model name matches.
            dragCanvas.DataContext = _rgbs[quietIndex];
            currentTableViewModel = _rgbs[quietIndex];
        }
    }

    /// <summary>
    /// Rebuilds the polyline from currentTableViewModel for the given mode. It resets every level's
    /// opacity, starts at the bottom-left corner, adds as many dot positions as the mode uses and
    /// ends at the top right. The point counts assume the bound table belongs to this mode: Eco 8,
    /// Normal 13, Game 16, Turbo 2, Dynamic and Fixed 7.
    /// </summary>
    public void DrawCustomFanLine(FanMode currentMode)
    {
        Level_1.Opacity = 1.0;
        Level_2.Opacity = 1.0;
        Level_3.Opacity = 1.0;
        Level_4.Opacity = 1.0;
        Level_5.Opacity = 1.0;
        Level_6.Opacity = 1.0;
        Level_7.Opacity = 1.0;
        Level_8.Opacity = 1.0;
        Level_9.Opacity = 1.0;
        Level_10.Opacity = 1.0;
        Level_11.Opacity = 1.0;
        Level_12.Opacity = 1.0;
        Level_13.Opacity = 1.0;
        Level_14.Opacity = 1.0;
        Level_15.Opacity = 1.0;
        Level_16.Opacity = 1.0;
        p.Points.Clear();
        // Orange marks the editable Dynamic curve; every other mode gets a gray line.
        if (currentMode == FanMode.Dynamic)
        {
            p.Stroke = new SolidColorBrush(Colors.Orange);
        }
        else
        {
            p.Stroke = new SolidColorBrush(Colors.Gray);
        }

        p.StrokeThickness = 2.0;
        // Both branches add the same start point, (0, 586), which is 0 % across and 0 % duty.
        if (currentMode == FanMode.Turbo)
        {
            p.Points.Add(new Point(0.0, 586.0));
        }
        else
        {
            p.Points.Add(new Point(0.0, 586.0));
        }

        if (currentMode == FanMode.Eco)
        {
            // Each dot becomes (MyX + 6, 586 - MyY - 6). X is shifted by the radius, and Y is
            // flipped because canvas Y grows downward while MyY counts up from the bottom.
            p.Points.Add(new Point(currentTableViewModel.MyX + (double)_radius,
                _tableHeight - currentTableViewModel.MyY - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX2 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY2 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX3 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY3 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX4 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY4 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX5 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY5 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX6 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY6 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX7 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY7 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX8 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY8 - (double)_radius));
            // Levels past the mode's point count get opacity 0. They are not collapsed, so they
            // stay in layout and WPF still hit-tests them.
            Level_9.Opacity = 0.0;
            Level_10.Opacity = 0.0;
            Level_11.Opacity = 0.0;
            Level_12.Opacity = 0.0;
            Level_13.Opacity = 0.0;
            Level_14.Opacity = 0.0;
            Level_15.Opacity = 0.0;
            Level_16.Opacity = 0.0;
        }
        else if (currentMode == FanMode.Normal)
        {
            p.Points.Add(new Point(currentTableViewModel.MyX + (double)_radius,
                _tableHeight - currentTableViewModel.MyY - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX2 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY2 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX3 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY3 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX4 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY4 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX5 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY5 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX6 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY6 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX7 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY7 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX8 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY8 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX9 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY9 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX10 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY10 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX11 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY11 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX12 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY12 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX13 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY13 - (double)_radius));
            Level_14.Opacity = 0.0;
            Level_15.Opacity = 0.0;
            Level_16.Opacity = 0.0;
        }
        else if (currentMode == FanMode.Game)
        {
            p.Points.Add(new Point(currentTableViewModel.MyX + (double)_radius,
                _tableHeight - currentTableViewModel.MyY - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX2 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY2 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX3 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY3 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX4 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY4 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX5 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY5 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX6 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY6 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX7 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY7 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX8 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY8 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX9 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY9 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX10 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY10 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX11 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY11 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX12 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY12 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX13 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY13 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX14 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY14 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX15 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY15 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX16 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY16 - (double)_radius));
        }
        else if (currentMode == FanMode.Turbo)
        {
            // Turbo draws its two points, and every dot after the second is made transparent.
            p.Points.Add(new Point(currentTableViewModel.MyX + (double)_radius,
                _tableHeight - currentTableViewModel.MyY - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX2 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY2 - (double)_radius));
            Level_1.Opacity = 1.0;
            Level_2.Opacity = 2.0;
            Level_3.Opacity = 0.0;
            Level_4.Opacity = 0.0;
            Level_5.Opacity = 0.0;
            Level_6.Opacity = 0.0;
            Level_7.Opacity = 0.0;
            Level_8.Opacity = 0.0;
            Level_9.Opacity = 0.0;
            Level_10.Opacity = 0.0;
            Level_11.Opacity = 0.0;
            Level_12.Opacity = 0.0;
            Level_13.Opacity = 0.0;
            Level_14.Opacity = 0.0;
            Level_15.Opacity = 0.0;
            Level_16.Opacity = 0.0;
        }
        else if (currentMode == FanMode.Dynamic || currentMode == FanMode.Fixed)
        {
            // Dynamic and Fixed draw only the first seven points, the dots the custom editor
            // shows.
            p.Points.Add(new Point(currentTableViewModel.MyX + (double)_radius,
                _tableHeight - currentTableViewModel.MyY - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX2 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY2 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX3 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY3 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX4 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY4 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX5 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY5 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX6 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY6 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX7 + (double)_radius,
                _tableHeight - currentTableViewModel.MyY7 - (double)_radius));
            Level_6.Opacity = 1.0;
            Level_7.Opacity = 1.0;
            Level_8.Opacity = 1.0;
            Level_9.Opacity = 1.0;
            Level_10.Opacity = 1.0;
            Level_11.Opacity = 1.0;
            Level_12.Opacity = 1.0;
            Level_13.Opacity = 1.0;
            Level_14.Opacity = 1.0;
            Level_15.Opacity = 1.0;
        }

        // Every curve ends at the top-right point (822, 0).
        p.Points.Add(new Point(822.0, 0.0));
        // The panel is cleared before p is added again, because WPF throws when an element that is
        // already a child of the panel is added a second time.
        drawingLines.Children.Clear();
        drawingLines.Children.Add(p);
    }

    /// <summary>
    /// Same routine as DrawCustomFanLine, with other point counts: Eco 8, Normal 13, Game 15, Turbo
    /// 14, Dynamic and Fixed 7. Only levels 1 to 5 are reset at the top. Levels 6 to 15 are set per
    /// mode, and Level_16 is never touched here, so it keeps whatever opacity it had.
    /// </summary>
    public void DrawCustomFanLineVF(FanMode currentMode)
    {
        Level_1.Opacity = 1.0;
        Level_2.Opacity = 1.0;
        Level_3.Opacity = 1.0;
        Level_4.Opacity = 1.0;
        Level_5.Opacity = 1.0;
        p.Points.Clear();
        if (currentMode == FanMode.Dynamic)
        {
            p.Stroke = new SolidColorBrush(Colors.Orange);
        }
        else
        {
            p.Stroke = new SolidColorBrush(Colors.Gray);
        }

        p.StrokeThickness = 2.0;
        if (currentMode == FanMode.Turbo)
        {
            p.Points.Add(new Point(0.0, 586.0));
        }
        else
        {
            p.Points.Add(new Point(0.0, 586.0));
        }

        if (currentMode == FanMode.Eco)
        {
            p.Points.Add(new Point(currentTableViewModel.MyX + (double)_radius, _tableHeight - currentTableViewModel.MyY - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX2 + (double)_radius, _tableHeight - currentTableViewModel.MyY2 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX3 + (double)_radius, _tableHeight - currentTableViewModel.MyY3 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX4 + (double)_radius, _tableHeight - currentTableViewModel.MyY4 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX5 + (double)_radius, _tableHeight - currentTableViewModel.MyY5 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX6 + (double)_radius, _tableHeight - currentTableViewModel.MyY6 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX7 + (double)_radius, _tableHeight - currentTableViewModel.MyY7 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX8 + (double)_radius, _tableHeight - currentTableViewModel.MyY8 - (double)_radius));
            Level_6.Opacity = 1.0;
            Level_7.Opacity = 1.0;
            Level_8.Opacity = 1.0;
            Level_9.Opacity = 0.0;
            Level_10.Opacity = 0.0;
            Level_11.Opacity = 0.0;
            Level_12.Opacity = 0.0;
            Level_13.Opacity = 0.0;
            Level_14.Opacity = 0.0;
            Level_15.Opacity = 0.0;
        }
        else if (currentMode == FanMode.Normal)
        {
            p.Points.Add(new Point(currentTableViewModel.MyX + (double)_radius, _tableHeight - currentTableViewModel.MyY - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX2 + (double)_radius, _tableHeight - currentTableViewModel.MyY2 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX3 + (double)_radius, _tableHeight - currentTableViewModel.MyY3 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX4 + (double)_radius, _tableHeight - currentTableViewModel.MyY4 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX5 + (double)_radius, _tableHeight - currentTableViewModel.MyY5 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX6 + (double)_radius, _tableHeight - currentTableViewModel.MyY6 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX7 + (double)_radius, _tableHeight - currentTableViewModel.MyY7 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX8 + (double)_radius, _tableHeight - currentTableViewModel.MyY8 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX9 + (double)_radius, _tableHeight - currentTableViewModel.MyY9 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX10 + (double)_radius, _tableHeight - currentTableViewModel.MyY10 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX11 + (double)_radius, _tableHeight - currentTableViewModel.MyY11 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX12 + (double)_radius, _tableHeight - currentTableViewModel.MyY12 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX13 + (double)_radius, _tableHeight - currentTableViewModel.MyY13 - (double)_radius));
            Level_6.Opacity = 1.0;
            Level_7.Opacity = 1.0;
            Level_8.Opacity = 1.0;
            Level_9.Opacity = 1.0;
            Level_10.Opacity = 1.0;
            Level_11.Opacity = 1.0;
            Level_12.Opacity = 1.0;
            Level_13.Opacity = 1.0;
            Level_14.Opacity = 0.0;
            Level_15.Opacity = 0.0;
        }
        else if (currentMode == FanMode.Game)
        {
            p.Points.Add(new Point(currentTableViewModel.MyX + (double)_radius, _tableHeight - currentTableViewModel.MyY - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX2 + (double)_radius, _tableHeight - currentTableViewModel.MyY2 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX3 + (double)_radius, _tableHeight - currentTableViewModel.MyY3 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX4 + (double)_radius, _tableHeight - currentTableViewModel.MyY4 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX5 + (double)_radius, _tableHeight - currentTableViewModel.MyY5 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX6 + (double)_radius, _tableHeight - currentTableViewModel.MyY6 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX7 + (double)_radius, _tableHeight - currentTableViewModel.MyY7 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX8 + (double)_radius, _tableHeight - currentTableViewModel.MyY8 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX9 + (double)_radius, _tableHeight - currentTableViewModel.MyY9 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX10 + (double)_radius, _tableHeight - currentTableViewModel.MyY10 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX11 + (double)_radius, _tableHeight - currentTableViewModel.MyY11 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX12 + (double)_radius, _tableHeight - currentTableViewModel.MyY12 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX13 + (double)_radius, _tableHeight - currentTableViewModel.MyY13 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX14 + (double)_radius, _tableHeight - currentTableViewModel.MyY14 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX15 + (double)_radius, _tableHeight - currentTableViewModel.MyY15 - (double)_radius));
            Level_6.Opacity = 1.0;
            Level_7.Opacity = 1.0;
            Level_8.Opacity = 1.0;
            Level_9.Opacity = 1.0;
            Level_10.Opacity = 1.0;
            Level_11.Opacity = 1.0;
            Level_12.Opacity = 1.0;
            Level_13.Opacity = 1.0;
            Level_14.Opacity = 1.0;
            Level_15.Opacity = 1.0;
        }
        else if (currentMode == FanMode.Turbo)
        {
            p.Points.Add(new Point(currentTableViewModel.MyX + (double)_radius, _tableHeight - currentTableViewModel.MyY - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX2 + (double)_radius, _tableHeight - currentTableViewModel.MyY2 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX3 + (double)_radius, _tableHeight - currentTableViewModel.MyY3 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX4 + (double)_radius, _tableHeight - currentTableViewModel.MyY4 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX5 + (double)_radius, _tableHeight - currentTableViewModel.MyY5 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX6 + (double)_radius, _tableHeight - currentTableViewModel.MyY6 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX7 + (double)_radius, _tableHeight - currentTableViewModel.MyY7 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX8 + (double)_radius, _tableHeight - currentTableViewModel.MyY8 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX9 + (double)_radius, _tableHeight - currentTableViewModel.MyY9 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX10 + (double)_radius, _tableHeight - currentTableViewModel.MyY10 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX11 + (double)_radius, _tableHeight - currentTableViewModel.MyY11 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX12 + (double)_radius, _tableHeight - currentTableViewModel.MyY12 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX13 + (double)_radius, _tableHeight - currentTableViewModel.MyY13 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX14 + (double)_radius, _tableHeight - currentTableViewModel.MyY14 - (double)_radius));
            Level_6.Opacity = 1.0;
            Level_7.Opacity = 1.0;
            Level_8.Opacity = 1.0;
            Level_9.Opacity = 1.0;
            Level_10.Opacity = 1.0;
            Level_11.Opacity = 1.0;
            Level_12.Opacity = 1.0;
            Level_13.Opacity = 1.0;
            Level_14.Opacity = 1.0;
        }
        else if (currentMode == FanMode.Dynamic || currentMode == FanMode.Fixed)
        {
            p.Points.Add(new Point(currentTableViewModel.MyX + (double)_radius, _tableHeight - currentTableViewModel.MyY - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX2 + (double)_radius, _tableHeight - currentTableViewModel.MyY2 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX3 + (double)_radius, _tableHeight - currentTableViewModel.MyY3 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX4 + (double)_radius, _tableHeight - currentTableViewModel.MyY4 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX5 + (double)_radius, _tableHeight - currentTableViewModel.MyY5 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX6 + (double)_radius, _tableHeight - currentTableViewModel.MyY6 - (double)_radius));
            p.Points.Add(new Point(currentTableViewModel.MyX7 + (double)_radius, _tableHeight - currentTableViewModel.MyY7 - (double)_radius));
            Level_6.Opacity = 1.0;
            Level_7.Opacity = 1.0;
            Level_8.Opacity = 1.0;
            Level_9.Opacity = 1.0;
            Level_10.Opacity = 1.0;
            Level_11.Opacity = 1.0;
            Level_12.Opacity = 1.0;
            Level_13.Opacity = 1.0;
            Level_14.Opacity = 1.0;
            Level_15.Opacity = 1.0;
        }

        p.Points.Add(new Point(822.0, 0.0));
        drawingLines.Children.Clear();
        drawingLines.Children.Add(p);
    }

    /// <summary>
    /// Draws the orange line from every point in items and ends at (834, 0) through _tableWidth. It
    /// takes no mode, since items mirrors only the custom table.
    /// </summary>
    void DrawCustomFanLine2_1()
    {
        p.Points.Clear();
        p.Stroke = Brushes.Orange;
        p.StrokeThickness = 2.0;
        p.Points.Add(new Point(0.0, 586.0));
        foreach (Item myItem in items)
        {
            // Uses the same flip as the table-based draws. For example, duty 146 px gives 586 -
            // 146 - 6 = 434.
            int myYPos = _tableHeight - myItem.duty - _radius;

            p.Points.Add(new Point((double)myItem.temp + _radius, (double)myYPos));
        }

        p.Points.Add(new Point(_tableWidth, 0.0));
        drawingLines.Children.Clear();
        drawingLines.Children.Add(p);
    }

    /// <summary>
    /// Draws the Dynamic line from items after a drag or reset. It stops after the seventh point to
    /// match the seven visible dots, so points 8 to 15, which sit on point 7 in the default table,
    /// are left off.
    /// </summary>
    void DrawCustomFanLine2()
    {
        p.Points.Clear();
        p.Stroke = Brushes.Orange;
        p.StrokeThickness = 2.0;
        p.Points.Add(new Point(0.0, 586.0));
        int i = 0;
        foreach (Item myItem in items)
        {
            int myYPos = _tableHeight - myItem.duty - _radius;

            p.Points.Add(new Point((double)myItem.temp + _radius, (double)myYPos));
            i++;
            // i counts the points already added, so the loop stops once seven are in: after the
            // seventh, i is 7 and the check passes.
            if (i > 6)
                break;
        }

        p.Points.Add(new Point(822.0, 0.0));
        drawingLines.Children.Clear();
        drawingLines.Children.Add(p);
    }


    /// <summary>
    /// Records which dot a press started on by parsing the mySelect label that the Ln_Selected
    /// handlers set. An empty label means no dot is selected, so the press is ignored.
    /// </summary>
    private void drawingSurface_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (mySelect.Content.ToString() == string.Empty)
        {
            return;
        }

        int no = 0;
        // Three-character labels such as L12 take two digits, and shorter ones such as L3 take
        // one.
        if (mySelect.Content.ToString().Length == 3)
        {
            no = Convert.ToInt32(mySelect.Content.ToString().Substring(1, 2));
        }
        else
        {
            no = Convert.ToInt32(mySelect.Content.ToString().Substring(1, 1));
        }

        // Numbers outside 0..14, such as 15 or 16, leave dragPointNo unchanged. MouseMove parses
        // the label again on each move anyway.
        if (no >= 0 && no < 15)
        {
            dragPointNo = no;
        }
    }

    /// <summary>
    /// Clears the canvas point state at the end of any press, as the Ln_Selected handlers do at its
    /// start.
    /// </summary>
    private void drawingSurface_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        dragCanvas.setPointState(false);
    }

    /// <summary>
    /// While the left button is down, keeps a dragged dot at least 5 px from its neighbours by
    /// snapping it 7 px away, then copies the dragged point into items and redraws the seven-point
    /// line. The checks are chained with else-if, so at most one correction runs per move, and each
    /// snap calls setPointState(true).
    /// </summary>
    private void drawingSurface_MouseMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton != MouseButtonState.Pressed)
        {
            return;
        }

        // The comparisons use the bound table's neighbouring MyX/MyY pairs, so they act on
        // whichever table is shown. In Dynamic that is the custom one.
        if (mySelect.Content.ToString() == "L1")
        {
            // L1 has only an upper neighbour. For example, with MyX2 at 442, dragging MyX to 440
            // exceeds 437, so MyX snaps to 435.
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
            // Middle dots are bounded on both sides in X and Y. The four checks run in order, and
            // only the first one that fires applies.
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
            // L7 is the last editable dot, so only its lower neighbour is checked.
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

        // Only dot labels go on to the mirror update; any other mySelect content ends the handler
        // here.
        if (mySelect.Content.ToString() == "L0" ||
            mySelect.Content.ToString() == "L1" ||
            mySelect.Content.ToString() == "L2" ||
            mySelect.Content.ToString() == "L3" ||
            mySelect.Content.ToString() == "L4" ||
            mySelect.Content.ToString() == "L5" ||
            mySelect.Content.ToString() == "L6" ||
            mySelect.Content.ToString() == "L7" ||
            mySelect.Content.ToString() == "L8" ||
            mySelect.Content.ToString() == "L9" ||
            mySelect.Content.ToString() == "L10" ||
            mySelect.Content.ToString() == "L11" ||
            mySelect.Content.ToString() == "L12" ||
            mySelect.Content.ToString() == "L13" ||
            mySelect.Content.ToString() == "L14" ||
            mySelect.Content.ToString() == "L15"
           )
        {
            int i = 0;
            // L14 is matched separately, although the generic parse below would also give 14.
            if (mySelect.Content.ToString().Contains("L14"))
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

            Console.WriteLine("------ x -------: " + currentTableViewModel.MyX2);
            // Finds items[dragPointNo - 1] and replaces it with a fresh Item built from that
            // point's current table values. L0 gives -1, which no position matches, so items is
            // left as it is.
            foreach (Item myItem in items)
            {
                if (i == dragPointNo - 1)
                {
                    // Removing and inserting inside the foreach is followed at once by break. The
                    // enumerator is therefore never advanced over the changed collection, which
                    // ObservableCollection would reject with an exception.
                    items.RemoveAt(i);
                    Item newItem = null;
                    switch (dragPointNo)
                    {
                        case 1:
                            newItem = new Item(currentTableViewModel.MyX, currentTableViewModel.MyY);
                            break;
                        case 2:
                            newItem = new Item(currentTableViewModel.MyX2, currentTableViewModel.MyY2);
                            break;
                        case 3:
                            newItem = new Item(currentTableViewModel.MyX3, currentTableViewModel.MyY3);
                            break;
                        case 4:
                            newItem = new Item(currentTableViewModel.MyX4, currentTableViewModel.MyY4);
                            break;
                        case 5:
                            newItem = new Item(currentTableViewModel.MyX5, currentTableViewModel.MyY5);
                            break;
                        case 6:
                            newItem = new Item(currentTableViewModel.MyX6, currentTableViewModel.MyY6);
                            break;
                        case 7:
                            newItem = new Item(currentTableViewModel.MyX7, currentTableViewModel.MyY7);
                            break;
                        case 8:
                            newItem = new Item(currentTableViewModel.MyX8, currentTableViewModel.MyY8);
                            break;
                        case 9:
                            newItem = new Item(currentTableViewModel.MyX9, currentTableViewModel.MyY9);
                            break;
                        case 10:
                            newItem = new Item(currentTableViewModel.MyX10, currentTableViewModel.MyY10);
                            break;
                        case 11:
                            newItem = new Item(currentTableViewModel.MyX11, currentTableViewModel.MyY11);
                            break;
                        case 12:
                            newItem = new Item(currentTableViewModel.MyX12, currentTableViewModel.MyY12);
                            break;
                        case 13:
                            newItem = new Item(currentTableViewModel.MyX13, currentTableViewModel.MyY13);
                            break;
                        case 14:
                            newItem = new Item(currentTableViewModel.MyX14, currentTableViewModel.MyY14);
                            break;
                        case 15:
                            newItem = new Item(currentTableViewModel.MyX15, currentTableViewModel.MyY15);
                            break;
                    }

                    if (newItem == null)
                    {
                        break;
                    }

                    items.Insert(i, newItem);
                    break;
                }

                i++;
            }

            // Redraws from items, so the line follows the mirror rather than reading the table
            // directly.
            DrawCustomFanLine2();
        }
    }

    /// <summary>
    /// Colours dot i red or orange by its position relative to its neighbours in items. Indices 1
    /// to 13 need both neighbours, 0 needs the next one and 14 needs the previous one.
    /// </summary>
    private void checkPointsRule(int i)
    {
        // Only points of the shown custom table, which items mirrors, are checked.
        if (customIndex < 0 || currentTableViewModel != _rgbs[customIndex])
        {
            return;
        }
        Item before = null;
        Item next = null;
        Item current = null;
        int j = 0;
        // A single pass collects the items at i - 1, i and i + 1 and stops after the next one. At
        // i = 0 before stays null and at i = 14 next stays null, which the branches below account
        // for.
        foreach (Item item in items)
        {
            if (j == i - 1)
            {
                before = item;
            }
            else if (j == i)
            {
                current = item;
            }
            else if (j == i + 1)
            {
                next = item;
                break;
            }

            j++;
        }

        // The first point must sit at or below 40 % across, with at least 25 % duty, and must not
        // be higher than point 2. Example: pixel 333 reads back as 40 and passes, while 342 reads
        // back as 41 and turns red.
        if (i == 0)
        {
            if (convertXback(current.temp) > 40)
            {
                setColor(i, Brushes.Red);
            }
            else if (convertYback(current.duty) >= 25 && current.duty <= next.duty)
            {
                setColor(i, defaultOrange);
            }
            else
            {
                setColor(i, Brushes.Red);
            }
        }
        else if (i == 14)
        {
            // The last point must be at least as high and as far right as the one before it, and
            // no more than 100 % across. For example, pixel 834 reads back as 100 and passes.
            if (current.duty >= before.duty && current.temp >= before.temp && convertXback(current.temp) <= 100)
            {
                setColor(i, defaultOrange);
            }
            else
            {
                setColor(i, Brushes.Red);
            }
        }
        else
        {
            // With the full mirror of 15 points, each inner dot must lie between both neighbours
            // in duty and strictly between them across. The bounds 4 and 25 are pixels: 25 px of
            // duty reads back as only 5 % through convertYback.
            if (items.Count() > 11)
            {
                if (current.temp < 4)
                {
                    setColor(i, Brushes.Red);
                }
                else if (current.duty < 25)
                {
                    setColor(i, Brushes.Red);
                }
                else if ((current.duty >= before.duty && current.duty <= next.duty) &&
                         (current.temp >= before.temp + 1 && current.temp <= next.temp - 1))
                {
                    setColor(i, defaultOrange);
                }
                else
                {
                    setColor(i, Brushes.Red);
                }
            }
            else
            {
                // With 11 or fewer items only the previous neighbour is compared, and the upper
                // bounds are 100 px on both axes.
                if (current.temp < 4)
                {
                    setColor(i, Brushes.Red);
                }
                else if (current.duty < 25)
                {
                    setColor(i, Brushes.Red);
                }
                else if ((current.duty >= before.duty && current.duty <= 100) &&
                         (current.temp >= before.temp + 1 && current.temp <= 100))
                {
                    setColor(i, defaultOrange);
                }
                else
                {
                    setColor(i, Brushes.Red);
                }
            }
        }
    }

    /// <summary>
    /// Maps a zero-based point index to its dot, 0 to e1 up to 14 to e15. Any other index changes
    /// nothing, so e16 cannot be coloured from here.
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
            default:
                break;
        }
    }

    /// <summary>
    /// Each selection handler puts its dot's label in mySelect for the mouse handlers, clears the
    /// canvas point state and flags the level dirty.
    /// </summary>
    private void L0_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L0";
        dragCanvas.setPointState(false);
        bLevel_0 = true;
    }

    /// <summary>
    /// Releasing a dot empties the label, so MouseLeftButtonDown ignores presses until the next
    /// selection.
    /// </summary>
    private void L0_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        bLevel_0 = true;
    }

    /// <summary>
    /// L1 to L7 also turn dragging on, matching the seven dots Dynamic shows.
    /// </summary>
    private void L1_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L1";
        dragCanvas.setPointState(false);
        bLevel_1 = true;
        dragCanvas.AllowDragging = true;
    }

    /// <summary>
    /// Each release handler checks the released dot by its zero-based index (L1 is 0) and flags it
    /// dirty even if the check turns it red. applyClicked still sends a red point.
    /// </summary>
    private void L1_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(0);
        bLevel_1 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L2_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L2";
        dragCanvas.setPointState(false);
        bLevel_2 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L2_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(1);
        bLevel_2 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L3_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L3";
        dragCanvas.setPointState(false);
        bLevel_3 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L3_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(2);
        bLevel_3 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L4_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L4";
        dragCanvas.setPointState(false);
        bLevel_4 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L4_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(3);
        bLevel_4 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L5_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L5";
        dragCanvas.setPointState(false);
        bLevel_5 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L5_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(4);
        bLevel_5 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L6_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L6";
        dragCanvas.setPointState(false);
        bLevel_6 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L6_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(5);
        bLevel_6 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L7_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L7";
        dragCanvas.setPointState(false);
        bLevel_7 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L7_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        bLevel_7 = true;
        dragCanvas.AllowDragging = true;
    }

    /// <summary>
    /// From L8 on, the handlers do not touch AllowDragging; these dots are hidden while Dynamic is
    /// shown.
    /// </summary>
    private void L8_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L8";
        dragCanvas.setPointState(false);
        bLevel_8 = true;
    }

    private void L8_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(7);
        bLevel_8 = true;
    }

    private void L9_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L9";
        dragCanvas.setPointState(false);
        bLevel_9 = true;
    }

    private void L9_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(8);
        bLevel_9 = true;
    }

    private void L10_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L10";
        dragCanvas.setPointState(false);
        bLevel_10 = true;
    }

    private void L10_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(9);
        bLevel_10 = true;
    }

    private void L11_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L11";
        dragCanvas.setPointState(false);
        bLevel_11 = true;
    }

    private void L11_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(10);
        bLevel_11 = true;
    }

    private void L12_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L12";
        dragCanvas.setPointState(false);
        bLevel_12 = true;
    }

    private void L12_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(11);
        bLevel_12 = true;
    }

    private void L13_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L13";
        dragCanvas.setPointState(false);
        bLevel_13 = true;
    }

    private void L13_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(12);
        bLevel_13 = true;
    }

    private void L14_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L14";
        dragCanvas.setPointState(false);
        bLevel_14 = true;
    }

    private void L14_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(13);
        bLevel_14 = true;
    }

    private void L15_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L15";
        dragCanvas.setPointState(false);
        bLevel_15 = true;
    }

    private void L15_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(14);
        bLevel_15 = true;
    }

    /// <summary>
    /// The label L16 is not in MouseMove's label list, so dragging this dot does not update items.
    /// </summary>
    private void L16_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L16";
        dragCanvas.setPointState(false);
        bLevel_16 = true;
    }

    private void L16_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(14);
        bLevel_16 = true;
    }

    /// <summary>
    /// Resets the custom table to the 7-point default, the same one used on first load. It indexes
    /// _rgbs with customIndex, so Dynamic must have been shown at least once. Every dirty flag is
    /// set, so the next apply sends all points to the firmware as well as to the registry.
    /// </summary>
    public void defaultClicked()
    {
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
        // Setting DataContext to null and back makes the bindings read the new values, since
        // assigning the same object again is not a change.
        dragCanvas.DataContext = null;
        currentTableViewModel = null;
        dragCanvas.DataContext = _rgbs[customIndex];
        currentTableViewModel = _rgbs[customIndex];
        // items is rebuilt from all 15 points so the mirror matches the reset table.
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
        // Only the flags the worker reads are set; bLevel_0 and bLevel_16 keep their values.
        bLevel_1 = bLevel_2 = bLevel_3 = bLevel_4 = bLevel_5 = bLevel_6 = bLevel_7 = bLevel_8 = bLevel_9 = bLevel_10 = bLevel_11 = bLevel_12 = bLevel_13 = bLevel_14 = bLevel_15 = true;
        // The line is drawn from the rebuilt items, and every dot returns to orange, dropping any
        // red left by earlier checks.
        DrawCustomFanLine2();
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
        // Dots 8 to 15 are hidden again for the seven-point editor; Level_16 is left as it is.
        Level_8.Visibility = Visibility.Hidden;
        Level_9.Visibility = Visibility.Hidden;
        Level_10.Visibility = Visibility.Hidden;
        Level_11.Visibility = Visibility.Hidden;
        Level_12.Visibility = Visibility.Hidden;
        Level_13.Visibility = Visibility.Hidden;
        Level_14.Visibility = Visibility.Hidden;
        Level_15.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Resets the custom table to the evenly stepped 15-point ramp, the one switchViewMode uses
    /// after a red dot, then rebuilds items and the seven-point line. Unlike defaultClicked it sets
    /// no dirty flags and does not change visibility, so a later apply sends only levels flagged by
    /// dot clicks. It also needs customIndex to be set.
    /// </summary>
    public void defaultClicked_1()
    {
        _rgbs[customIndex].MyX = convertX(40);
        _rgbs[customIndex].MyY = convertY(25);
        _rgbs[customIndex].MyX2 = convertX(50);
        _rgbs[customIndex].MyY2 = convertY(30);
        _rgbs[customIndex].MyX3 = convertX(53);
        _rgbs[customIndex].MyY3 = convertY(35);
        _rgbs[customIndex].MyX4 = convertX(56);
        _rgbs[customIndex].MyY4 = convertY(40);
        _rgbs[customIndex].MyX5 = convertX(59);
        _rgbs[customIndex].MyY5 = convertY(45);
        _rgbs[customIndex].MyX6 = convertX(62);
        _rgbs[customIndex].MyY6 = convertY(50);
        _rgbs[customIndex].MyX7 = convertX(65);
        _rgbs[customIndex].MyY7 = convertY(55);
        _rgbs[customIndex].MyX8 = convertX(68);
        _rgbs[customIndex].MyY8 = convertY(60);
        _rgbs[customIndex].MyX9 = convertX(71);
        _rgbs[customIndex].MyY9 = convertY(65);
        _rgbs[customIndex].MyX10 = convertX(74);
        _rgbs[customIndex].MyY10 = convertY(70);
        _rgbs[customIndex].MyX11 = convertX(77);
        _rgbs[customIndex].MyY11 = convertY(75);
        _rgbs[customIndex].MyX12 = convertX(80);
        _rgbs[customIndex].MyY12 = convertY(80);
        _rgbs[customIndex].MyX13 = convertX(83);
        _rgbs[customIndex].MyY13 = convertY(85);
        _rgbs[customIndex].MyX14 = convertX(86);
        _rgbs[customIndex].MyY14 = convertY(90);
        _rgbs[customIndex].MyX15 = convertX(89);
        _rgbs[customIndex].MyY15 = convertY(99);
        dragCanvas.DataContext = null;
        currentTableViewModel = null;
        dragCanvas.DataContext = _rgbs[customIndex];
        currentTableViewModel = _rgbs[customIndex];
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
    }

    /// <summary>
    /// Lists red dots in Helpers.warningMsg, raises "start", writes the table to the registry on
    /// the calling thread and then starts a worker for the WMI writes. Red dots are only reported;
    /// the writes go ahead regardless. For example, red e2 and e5 give "point 2 point 5 " with a
    /// trailing space.
    /// </summary>
    public void applyClicked()
    {
        // Cleared first, so the message lists only the dots found red in this call.
        Helpers.warningMsg = string.Empty;
        if (e1.Fill == Brushes.Red)
        {
            Helpers.warningMsg += "point 1 ";
        }

        if (e2.Fill == Brushes.Red)
        {
            Helpers.warningMsg += "point 2 ";
        }

        if (e3.Fill == Brushes.Red)
        {
            Helpers.warningMsg += "point 3 ";
        }

        if (e4.Fill == Brushes.Red)
        {
            Helpers.warningMsg += "point 4 ";
        }

        if (e5.Fill == Brushes.Red)
        {
            Helpers.warningMsg += "point 5 ";
        }

        if (e6.Fill == Brushes.Red)
        {
            Helpers.warningMsg += "point 6 ";
        }

        if (e7.Fill == Brushes.Red)
        {
            Helpers.warningMsg += "point 7 ";
        }

        if (e8.Fill == Brushes.Red)
        {
            Helpers.warningMsg += "point 8 ";
        }

        if (e9.Fill == Brushes.Red)
        {
            Helpers.warningMsg += "point 9 ";
        }

        if (e10.Fill == Brushes.Red)
        {
            Helpers.warningMsg += "point 10 ";
        }

        if (e11.Fill == Brushes.Red)
        {
            Helpers.warningMsg += "point 11 ";
        }

        if (e12.Fill == Brushes.Red)
        {
            Helpers.warningMsg += "point 12 ";
        }

        if (e13.Fill == Brushes.Red)
        {
            Helpers.warningMsg += "point 13 ";
        }

        if (e14.Fill == Brushes.Red)
        {
            Helpers.warningMsg += "point 14 ";
        }

        if (e15.Fill == Brushes.Red)
        {
            Helpers.warningMsg += "point 15 ";
        }

        InnerButtonClick("start");
        // The registry write finishes before the worker starts, so Helpers.fanTableValues already
        // holds the new table while the WMI writes run.
        WriteToRegistry();

        // A new worker is created per call and wired to the DoWork, progress and completion
        // handlers before it starts.
        BackgroundWorker workerWmi = new BackgroundWorker();
        workerWmi.DoWork += new DoWorkEventHandler(worker_DoWork_WriteWmi);
        workerWmi.WorkerReportsProgress = true;
        workerWmi.ProgressChanged += backgroundWorker_ProgressChanged_WriteWmi;
        workerWmi.RunWorkerCompleted +=
            new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted_WriteWmi);
        workerWmi.RunWorkerAsync();
    }

    /// <summary>
    /// Runs on the worker thread. It walks items in order, converts each point to percent across
    /// and 0..229 duty, and sends only dirty levels, with the item index as the level. Each send is
    /// followed by a 900 ms pause and each skip by 100 ms, so 15 dirty points take about 13.5 s. It
    /// then raises "stop" and clears the flags.
    /// </summary>
    private void worker_DoWork_WriteWmi(object sender, DoWorkEventArgs e)
    {
        int i = 0;
        foreach (Item myItem in items)
        {
            // Pixels become percents, and duty is then rescaled to 0..229. Example: Y 146 gives 25
            // % and 25 * 229 / 100 = 57. X 333 gives 40.
            int myDuty1 = convertYback(myItem.duty);
            int temp = convertXback(myItem.temp);
            // The division is done in integers before the result becomes a double, so 99 % gives
            // 22671 / 100 = 226, not 226.71. The cap at 229 applies only to percents above 100.
            double myDuty100 = myDuty1 * 229 / 100;
            if (myDuty100 > 229)
            {
                myDuty100 = 229;
            }

            // Item i is governed by bLevel_(i + 1). Levels not flagged since the last apply are
            // skipped.
            bool bLevelOn_Dirty = false;
            switch (i)
            {
                case 0:
                    if (bLevel_1)
                    {
                        bLevelOn_Dirty = true;
                    }

                    break;
                case 1:
                    if (bLevel_2)
                    {
                        bLevelOn_Dirty = true;
                    }

                    break;
                case 2:
                    if (bLevel_3)
                    {
                        bLevelOn_Dirty = true;
                    }

                    break;
                case 3:
                    if (bLevel_4)
                    {
                        bLevelOn_Dirty = true;
                    }

                    break;
                case 4:
                    if (bLevel_5)
                    {
                        bLevelOn_Dirty = true;
                    }

                    break;
                case 5:
                    if (bLevel_6)
                    {
                        bLevelOn_Dirty = true;
                    }

                    break;
                case 6:
                    if (bLevel_7)
                    {
                        bLevelOn_Dirty = true;
                    }

                    break;
                case 7:
                    if (bLevel_8)
                    {
                        bLevelOn_Dirty = true;
                    }

                    break;
                case 8:
                    if (bLevel_9)
                    {
                        bLevelOn_Dirty = true;
                    }

                    break;
                case 9:
                    if (bLevel_10)
                    {
                        bLevelOn_Dirty = true;
                    }

                    break;
                case 10:
                    if (bLevel_11)
                    {
                        bLevelOn_Dirty = true;
                    }

                    break;
                case 11:
                    if (bLevel_12)
                    {
                        bLevelOn_Dirty = true;
                    }

                    break;
                case 12:
                    if (bLevel_13)
                    {
                        bLevelOn_Dirty = true;
                    }

                    break;
                case 13:
                    if (bLevel_14)
                    {
                        bLevelOn_Dirty = true;
                    }

                    break;
                case 14:
                    if (bLevel_15)
                    {
                        bLevelOn_Dirty = true;
                    }

                    break;
            }

            // Unlike WriteToRegistry, points 8 to 15 are sent with their own positions rather than
            // copies of point 7.
            if (bLevelOn_Dirty)
            {
                GccWmiTool.setFanLevel_Wmi((byte)i, (byte)temp, (byte)myDuty100);
                System.Threading.Thread.Sleep(900);
            }
            else
            {
                System.Threading.Thread.Sleep(100);
            }

            i++;
        }

        // "stop" is raised from the worker thread, and any exception from its handlers is
        // discarded. The completion handler raises "stop" again afterwards.
        try
        {
            InnerButtonClick("stop");
        }
        catch (Exception)
        {
        }

        // Flags are cleared after the sends, so the next apply sends only points touched since
        // this one.
        bLevel_0 = false;
        bLevel_1 = false;
        bLevel_2 = false;
        bLevel_3 = false;
        bLevel_4 = false;
        bLevel_5 = false;
        bLevel_6 = false;
        bLevel_7 = false;
        bLevel_8 = false;
        bLevel_9 = false;
        bLevel_10 = false;
        bLevel_11 = false;
        bLevel_12 = false;
        bLevel_13 = false;
        bLevel_14 = false;
        bLevel_15 = false;
    }

    /// <summary>
    /// BackgroundWorker raises this on the thread that started it, here the UI thread from
    /// applyClicked. Handlers therefore get a second "stop" there after the one from DoWork.
    /// </summary>
    private void worker_RunWorkerCompleted_WriteWmi(object sender, RunWorkerCompletedEventArgs e)
    {
        InnerButtonClick("stop");
    }

    private void backgroundWorker_ProgressChanged_WriteWmi(object sender, ProgressChangedEventArgs e)
    {
    }

    /// <summary>
    /// Stores items into Helpers.fanTableValues as pairs, percent across at 2i and 0..229 duty at
    /// 2i + 1, then calls Helpers.WriteFanTableRegistry. Points 1 to 7 are stored as they are, and
    /// slots 8 to 15 get copies of point 7, the shape the Dynamic load test on the last two pairs
    /// expects. For example, point 7 at (742, 580) px is stored as 89 and 226.
    /// </summary>
    private void WriteToRegistry()
    {
        int i = 0;
        Item lastItem = null;
        foreach (Item item in items)
        {
            // lastItem is set when i is 6, before any later i, so each slot above 6 takes the copy
            // branch.
            if (i > 6)
            {
                if (lastItem != null)
                {
                    int duty = convertYback(lastItem.duty);
                    int temp = convertXback(lastItem.temp);
                    double duty100 = duty * 229 / 100;
                    if (duty100 > 229)
                    {
                        duty100 = 229;
                    }

                    // For i from 7 to 14 these indices cover bytes 14 to 29; each pair repeats
                    // point 7.
                    Helpers.fanTableValues[i * 2] = (byte)temp;
                    Helpers.fanTableValues[i * 2 + 1] = (byte)duty100;
                }
                else
                {
                    int duty = convertYback(item.duty);
                    int temp = convertXback(item.temp);
                    double duty100 = duty * 229 / 100;
                    if (duty100 > 229)
                    {
                        duty100 = 229;
                    }

                    Helpers.fanTableValues[i * 2] = (byte)temp;
                    Helpers.fanTableValues[i * 2 + 1] = (byte)duty100;
                }
            }
            else
            {
                // Point 7 is remembered here, then stored like the six before it.
                if (i == 6)
                {
                    lastItem = item;
                }

                int duty = convertYback(item.duty);
                int temp = convertXback(item.temp);
                double duty100 = duty * 229 / 100;
                if (duty100 > 229)
                {
                    duty100 = 229;
                }

                Helpers.fanTableValues[i * 2] = (byte)temp;
                Helpers.fanTableValues[i * 2 + 1] = (byte)duty100;
            }

            i++;
        }

        // The registry write runs only after every slot has been filled, so it always gets a
        // complete table.
        Helpers.WriteFanTableRegistry();
    }
}
