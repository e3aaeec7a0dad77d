/*
 * Edits a fan curve on a drag canvas. Each fan mode gets a table of percent points scaled to an
 * 834 by 586 pixel grid. switchViewMode creates the table once in _rgbs and binds it as the canvas
 * DataContext whenever that mode is picked. DrawCustomFanLine draws the bound table as a polyline,
 * while the mouse handlers keep a dragged point spaced from its neighbours, copy it into items and
 * redraw from items. The L10_Unselected to L16_Unselected handlers run checkPointsRule, which
 * colours a point orange or red. applyClicked stops while any point is red; otherwise it writes
 * items to Helpers.fanTableValues and the registry, then sends the flagged points through
 * GccWmiTool on a BackgroundWorker, raising InnerButtonClick with start and stop around the send.
 * switchViewMode must run for Dynamic before defaultClicked, checkPointsRule or apply can work on
 * the custom table, since that call creates the table and fills items.
 */
using ComHeader;using System;using System.Collections.Generic;using System.Collections.ObjectModel;using System.ComponentModel;using System.Diagnostics;using System.IO;using System.Linq;using System.Security.Principal;using System.Text;using System.Threading;using System.Windows;using System.Windows.Input;using System.Windows.Media;using System.Windows.Media.Imaging;using System.Windows.Shapes;using ucNotebook.Global;using ucNotebook.Service;using ucNotebook.ViewModels;using WPF.JoshSmith.Controls;
namespace ucNotebook.UserControls.FanControl;

/// <summary>
///     UCdragCanvas_X5LX7LVF.xaml 的逻辑互动
/// </summary>
public partial class UCdragCanvas_X5LX7LVF
{
    /// <summary>
    /// Handler type for InnerButtonClick; this class passes it "start" when an apply goes ahead and
    /// "stop" when the send has ended.
    /// </summary>
    public delegate void DoProgressOperation(string x);

    /// <summary>
    /// Holds one FanTableViewModel per mode in creation order, with the index fields below pointing
    /// into it. Entries are added lazily by switchViewMode and reused afterwards, so points dragged
    /// in a mode survive switching away and back.
    /// </summary>
    private readonly IList<FanTableViewModel> _rgbs = new List<FanTableViewModel>();

    /// <summary>
    /// A value of -1 means the mode's table has not been added to _rgbs yet; switchViewMode tests
    /// this before adding one and storing its position here.
    /// </summary>
    private int normalIndex = -1;

    private int gameIndex = -1;

    private int turboIndex_gpu = -1;

    private int turboIndex = -1;

    private int customIndex = -1;

    private int normalIndex_gpu = -1;

    private int gameIndex_gpu = -1;

    /// <summary>
    /// Width in pixels that 100% temperature maps to in convertX and convertXback.
    /// </summary>
    private int _tableWidth = 834;

    /// <summary>
    /// Height in pixels for 100% duty; the draw methods also use it to flip y, because canvas y
    /// grows downward while table heights are measured up from the bottom.
    /// </summary>
    private int _tableHeight = 586;

    //left: 52
    //35: 55
    //45: 60
    //55: 65
    //65: 70
    //75: 75
    //85: 87
    //100: 92

    private Polyline p = new();

    /// <summary>
    /// Pixel offset added to x and subtracted from the flipped y when a table point becomes a
    /// polyline vertex.
    /// </summary>
    private int _radius = 6;

    /// <summary>
    /// Fill given to e1 to e15 in Dynamic mode; checkPointsRule also assigns it to mark a point
    /// that passes its rule.
    /// </summary>
    private SolidColorBrush defaultOrange = new(Color.FromRgb(255, 113, 0));

    /// <summary>
    /// Fill given to e1 to e16 in every mode other than Dynamic.
    /// </summary>
    private SolidColorBrush defaultGray = new(Color.FromRgb(112, 112, 112));

    private int customIndex_old = -1;

    /// <summary>
    /// Raised with "start" when applyClicked proceeds and with "stop" after the send; it is invoked
    /// without a null test, so a subscriber must be attached before applyClicked runs.
    /// </summary>
    public event DoProgressOperation? InnerButtonClick;

    /// <summary>
    /// The table being edited and drawn; switchViewMode sets it together with the canvas
    /// DataContext, and DrawCustomFanLine and the drag handler read and write its fields.
    /// </summary>
    private FanTableViewModel? currentTableViewModel;

    /// <summary>
    /// Nothing in this class assigns this, so it keeps its default 0 and Eco mode shows _rgbs[0],
    /// the table the constructor adds.
    /// </summary>
    private int quietIndex;

    /// <summary>
    /// Mirror of the custom table's 15 points in slot order, as pixel temp and duty.
    /// DrawCustomFanLine2 draws it, checkPointsRule tests it, and WriteToRegistry and the send loop
    /// read it, so it has to stay in step with the bound table.
    /// </summary>
    private ObservableCollection<Item> items;

    /// <summary>
    /// The 1-based number of the point being dragged, parsed from the name in mySelect.Content.
    /// </summary>
    private int dragPointNo;

    private FanTableViewModel? oldTableViewModel;

    /// <summary>
    /// Set by the constructor when the BIOS model name matches one of its patterns; the first table
    /// is created only when this is set.
    /// </summary>
    private bool bAorusX5LX7LVf;

    /// <summary>
    /// Detects the model from ComData.sBiosModelName and, on a match, seeds _rgbs with one table
    /// and binds it, so _rgbs[0] exists before any mode is picked. items starts empty here and is
    /// filled only by switchViewMode and defaultClicked.
    /// </summary>
    public UCdragCanvas_X5LX7LVF()
    {
        InitializeComponent();

        // Each test lowercases the name again and looks for a listed pattern. Four of the tests
        // also require the letter f anywhere in the name, so any name holding the pattern and that
        // letter matches. Only the flag is set in this chain; the tables follow below.
        if (ComData.sBiosModelName.ToLower().Contains("aorus 17 b") && ComData.sBiosModelName.ToLower().Contains("f"))
        {
            bAorusX5LX7LVf = true;
        }
        else if (ComData.sBiosModelName.ToLower().Contains("aorus 17 9") && ComData.sBiosModelName.ToLower().Contains("f"))
        {
            bAorusX5LX7LVf = true;
        }
        else if (ComData.sBiosModelName.ToLower().Contains("aorus 15 b") && ComData.sBiosModelName.ToLower().Contains("f"))
        {
            bAorusX5LX7LVf = true;
        }
        else if (ComData.sBiosModelName.ToLower().Contains("aorus 15 9") && ComData.sBiosModelName.ToLower().Contains("f"))
        {
            bAorusX5LX7LVf = true;
        }
        else if (ComData.sBiosModelName.ToLower().Contains("aorus 15 sf"))
        {
            bAorusX5LX7LVf = true;
        }

        // Without a match _rgbs stays empty and currentTableViewModel stays null, so nothing is
        // bound until switchViewMode adds a table.
        if (bAorusX5LX7LVf)
        {
            // Names containing 15 get an eight-point table and the rest get ten points; the Eco
            // branch of DrawCustomFanLine draws eight or ten points by the same test.
            if (ComData.sBiosModelName.ToLower().Contains("15"))
            {
                // Percents become pixels here: the first point, 52% at 0% duty, is (433, 0), and
                // the last, 92% at 99%, is (767, 580).
                _rgbs.Add(new FanTableViewModel
                {
                    MyX = convertX(52),
                    MyY = convertY(0),
                    MyX2 = convertX(55),
                    MyY2 = convertY(25),
                    MyX3 = convertX(60),
                    MyY3 = convertY(35),
                    MyX4 = convertX(65),
                    MyY4 = convertY(40),
                    MyX5 = convertX(70),
                    MyY5 = convertY(45),
                    MyX6 = convertX(75),
                    MyY6 = convertY(50),
                    MyX7 = convertX(87),
                    MyY7 = convertY(65),
                    MyX8 = convertX(92),
                    MyY8 = convertY(99)
                });
            }
            else
            {
                _rgbs.Add(new FanTableViewModel
                {
                    MyX = convertX(55),
                    MyY = convertY(0),
                    MyX2 = convertX(58),
                    MyY2 = convertY(25),
                    MyX3 = convertX(61),
                    MyY3 = convertY(30),
                    MyX4 = convertX(64),
                    MyY4 = convertY(35),
                    MyX5 = convertX(67),
                    MyY5 = convertY(39),
                    MyX6 = convertX(71),
                    MyY6 = convertY(43),
                    MyX7 = convertX(75),
                    MyY7 = convertY(47),
                    MyX8 = convertX(86),
                    MyY8 = convertY(52),
                    MyX9 = convertX(90),
                    MyY9 = convertY(77),
                    MyX10 = convertX(92),
                    MyY10 = convertY(99)
                });
            }

            var count = _rgbs.Count();

            // The table just added is the last entry, which is index 0 because _rgbs was empty
            // before it.
            dragCanvas.DataContext = _rgbs[count - 1];
            currentTableViewModel = _rgbs[count - 1];
        }

        // Created after the tables and left empty; the Dynamic branch of switchViewMode fills it
        // on its first visit.
        items = new ObservableCollection<Item>();
    }

    /// <summary>
    /// Scales a temperature percent to a pixel x on the 834-wide grid with truncating integer
    /// division: 40 gives 333, 89 gives 742 and 100 gives 834.
    /// </summary>
    private int convertX(int xPos)
    {
        return (xPos * _tableWidth) / 100;
    }

    /// <summary>
    /// The two subtractions of _tableHeight cancel, so the result is simply yPos × 586 / 100
    /// truncated: 25 gives 146, 99 gives 580 and 0 gives 0. The value is a height up from the
    /// bottom, which the draw methods flip with _tableHeight - y.
    /// </summary>
    private int convertY(int yPos)
    {
        return _tableHeight - (_tableHeight - ((yPos * _tableHeight) / 100));
    }

    private int convertXback(int xPos)
    {
        // Converts pixels back to the nearest percent: 333 gives 40, and 742 gives 89.
        return (int)Math.Round((double)(xPos * 100) / _tableWidth);
    }

    /// <summary>
    /// Turns a bottom-up pixel height back into a duty percent. Because (586 - y) × 100 / 586
    /// truncates toward zero, the result leans upward: 146 gives 100 - 75 = 25, 580 gives 100 - 1 =
    /// 99 and 0 gives 0. Heights above 586 yield more than 100, e.g. 600 gives 102.
    /// </summary>
    private int convertYback(int yPos)
    {
        return 100 - (((_tableHeight - yPos) * 100) / _tableHeight);
    }

    /// <summary>
    /// Used only when loading saved values from Helpers.fanTableValues; it undoes the percent × 229
    /// / 100 scaling that WriteToRegistry and the send loop apply before storing or sending a duty.
    /// </summary>
    private int convertDuty100(int myValue)
    {
        int z = 50;
        // Maps a stored 0..229 duty back to the nearest percent: 57 gives 25, and 226 gives 99.
        z = (int)Math.Round(myValue * 100 / 229.0);
        // A stored 229 maps to 100, which is capped so that loaded points never pass 99%, the
        // highest duty any default table here uses.
        if (z > 99)
        {
            z = 99;
        }
        return z;
    }

    /// <summary>
    /// Chooses and binds the table for a mode, creates it on the mode's first visit, recolours the
    /// point fills and shows or hides the Level controls. A later visit rebinds the same object
    /// from _rgbs, so edits made by dragging are kept.
    /// </summary>
    public void switchViewMode(FanMode myMode)
    {
        // Every Level control is made visible first. The mode branches below then hide the ones
        // their table does not use, so nothing hidden by the previous mode carries over.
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

        // Any fill still red from checkPointsRule is detected by a reference test against the
        // shared Brushes.Red. In that case the custom entry in _rgbs is replaced by a new object
        // holding a fixed ramp from 40% at 25% duty, then 50% at 30%, then 3% steps up to 89% at
        // 99%.
        Boolean isRemoveCustom = false;

        // clear old CustomMode color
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
              e15.Fill == Brushes.Red)
        {
            //set back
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
                MyY15 = convertY(99),
            };
            // The replaced entry is a new object, so the current reference and items are pointed
            // at it. The canvas itself is rebound only when a later branch of this method binds
            // the custom table.
            currentTableViewModel = _rgbs[customIndex];
            isRemoveCustom = true;

            // items is cleared before refilling so it holds exactly the reset table's 15 points in
            // slot order, which checkPointsRule, the drag code and the writers all index by
            // position.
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

        //Set Single Colors
        if (myMode == FanMode.Dynamic)
        {
            // Both colour branches overwrite every red fill, so the red test above only ever sees
            // red left over from before this call.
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
            // Modes other than Dynamic also grey e16, which the Dynamic branch leaves as it was.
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
                // The index is taken before Add, so it equals the position the new table lands in;
                // with only the constructor's table present, normalIndex becomes 1.
                normalIndex = _rgbs.Count();

                // Both model variants fill 13 slots and differ only in positions; Level_14 to
                // Level_16 are hidden because the table has no points for them.
                if (ComData.sBiosModelName.ToLower().Contains("15"))
                {
                    _rgbs.Add(new FanTableViewModel
                    {
                        MyX = convertX(52),
                        MyY = convertY(0),
                        MyX2 = convertX(55),
                        MyY2 = convertY(35),
                        MyX3 = convertX(59),
                        MyY3 = convertY(45),
                        MyX4 = convertX(63),
                        MyY4 = convertY(55),
                        MyX5 = convertX(67),
                        MyY5 = convertY(60),
                        MyX6 = convertX(71),
                        MyY6 = convertY(65),
                        MyX7 = convertX(75),
                        MyY7 = convertY(70),
                        MyX8 = convertX(79),
                        MyY8 = convertY(75),
                        MyX9 = convertX(83),
                        MyY9 = convertY(80),
                        MyX10 = convertX(86),
                        MyY10 = convertY(85),
                        MyX11 = convertX(89),
                        MyY11 = convertY(90),
                        MyX12 = convertX(92),
                        MyY12 = convertY(99),
                        MyX13 = convertX(92),
                        MyY13 = convertY(99)
                    });
                    Level_14.Visibility = Visibility.Hidden;
                    Level_15.Visibility = Visibility.Hidden;
                    Level_16.Visibility = Visibility.Hidden;
                }
                else
                {//17"
                    _rgbs.Add(new FanTableViewModel
                    {
                        MyX = convertX(53),
                        MyY = convertY(0),
                        MyX2 = convertX(56),
                        MyY2 = convertY(25),
                        MyX3 = convertX(58),
                        MyY3 = convertY(30),
                        MyX4 = convertX(60),
                        MyY4 = convertY(35),
                        MyX5 = convertX(63),
                        MyY5 = convertY(40),
                        MyX6 = convertX(66),
                        MyY6 = convertY(46),
                        MyX7 = convertX(69),
                        MyY7 = convertY(52),
                        MyX8 = convertX(73),
                        MyY8 = convertY(58),
                        MyX9 = convertX(77),
                        MyY9 = convertY(64),
                        MyX10 = convertX(81),
                        MyY10 = convertY(69),
                        MyX11 = convertX(85),
                        MyY11 = convertY(72),
                        MyX12 = convertX(90),
                        MyY12 = convertY(87),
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
                // On later visits the table already exists, so only the hiding is repeated, since
                // the reset at the top of this method made every level visible again.
                if (ComData.sBiosModelName.ToLower().Contains("15"))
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
            // Binding the canvas and setting currentTableViewModel together keeps the drag handler
            // and DrawCustomFanLine working on the same object.
            dragCanvas.DataContext = _rgbs[normalIndex];
            currentTableViewModel = _rgbs[normalIndex];
        }
        else if (myMode == FanMode.Game)
        {
            // Game tables fill all 16 slots, so no Level control is hidden in this branch.
            if (gameIndex < 0)
            {
                gameIndex = _rgbs.Count();

                if (ComData.sBiosModelName.ToLower().Contains("15"))
                {
                    // For names with 15, slots 14 to 16 all repeat 86% at 99% duty, i.e. (717,
                    // 580), so those points share one spot.
                    _rgbs.Add(new FanTableViewModel
                    {
                        MyX = convertX(47),
                        MyY = convertY(0),
                        MyX2 = convertX(50),
                        MyY2 = convertY(35),
                        MyX3 = convertX(53),
                        MyY3 = convertY(45),
                        MyX4 = convertX(56),
                        MyY4 = convertY(50),
                        MyX5 = convertX(59),
                        MyY5 = convertY(55),
                        MyX6 = convertX(62),
                        MyY6 = convertY(60),
                        MyX7 = convertX(65),
                        MyY7 = convertY(65),
                        MyX8 = convertX(68),
                        MyY8 = convertY(70),
                        MyX9 = convertX(71),
                        MyY9 = convertY(75),
                        MyX10 = convertX(74),
                        MyY10 = convertY(80),
                        MyX11 = convertX(77),
                        MyY11 = convertY(80),
                        MyX12 = convertX(80),
                        MyY12 = convertY(90),
                        MyX13 = convertX(83),
                        MyY13 = convertY(95),
                        MyX14 = convertX(86),
                        MyY14 = convertY(99),
                        MyX15 = convertX(86),
                        MyY15 = convertY(99),
                        MyX16 = convertX(86),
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
                        MyY2 = convertY(25),
                        MyX3 = convertX(53),
                        MyY3 = convertY(30),
                        MyX4 = convertX(56),
                        MyY4 = convertY(37),
                        MyX5 = convertX(59),
                        MyY5 = convertY(44),
                        MyX6 = convertX(62),
                        MyY6 = convertY(51),
                        MyX7 = convertX(65),
                        MyY7 = convertY(58),
                        MyX8 = convertX(68),
                        MyY8 = convertY(65),
                        MyX9 = convertX(71),
                        MyY9 = convertY(71),
                        MyX10 = convertX(74),
                        MyY10 = convertY(77),
                        MyX11 = convertX(77),
                        MyY11 = convertY(83),
                        MyX12 = convertX(80),
                        MyY12 = convertY(88),
                        MyX13 = convertX(82),
                        MyY13 = convertY(93),
                        MyX14 = convertX(85),
                        MyY14 = convertY(98),
                        MyX15 = convertX(90),
                        MyY15 = convertY(99),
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
            // Turbo has two points at 99% duty, at 0% and 97%, giving (0, 580) and (808, 580): a
            // flat run near the top of the grid.
            if (turboIndex < 0)
            {
                turboIndex = _rgbs.Count();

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
            // Only the Dynamic case runs code inside this branch.
            if (myMode == FanMode.Dynamic)
            {

                // The custom table is built once; customIndex stays -1 until this runs, and
                // checkPointsRule and defaultClicked both index _rgbs with it.
                if (customIndex < 0)
                {
                    customIndex = _rgbs.Count();

                    // A zero first pair in Helpers.fanTableValues is taken to mean nothing was
                    // saved, and the default curve is used: 40% at 25% duty rising to 89% at 99%,
                    // with slots 7 to 15 all at that top point.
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
                    else
                    {

                        // Saved values are loaded only when the pair at 26 and 27 matches the pair
                        // at 28 and 29. WriteToRegistry produces this by copying slot 6 into every
                        // later slot, and any other content falls back to the default curve.
                        if (Helpers.fanTableValues[26] == Helpers.fanTableValues[28] && Helpers.fanTableValues[27] == Helpers.fanTableValues[29])
                        {
                            // Each stored pair is a temperature percent followed by a scaled duty:
                            // a saved (89, 226) becomes convertX(89) = 742 and
                            // convertY(convertDuty100(226)) = convertY(99) = 580.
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
                            // Same default curve as the nothing-saved case above.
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
                    }


                    // Level_8 to Level_16 are hidden for the custom table, which leaves seven
                    // levels visible, the same count DrawCustomFanLine2 draws from items.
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


                    // items is filled from the new table without clearing, in slot order, so index
                    // n in items is slot n and pairs with bLevel_(n+1) in the send loop.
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
                        MyY15 = convertY(99),
                    };
                }
                else
                {
                    // Later visits reuse the stored table, with any dragged points kept, and only
                    // repeat the hiding and binding.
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
                }
            }
        }
        else if (myMode == FanMode.Eco)
        {
            // Eco only rebinds an existing entry and creates no table of its own.
            dragCanvas.DataContext = _rgbs[quietIndex];
            currentTableViewModel = _rgbs[quietIndex];
        }
    }

    /// <summary>
    /// Rebuilds the shared Polyline p from currentTableViewModel for the given mode and puts it on
    /// drawingLines as that panel's only child. The number of points drawn per mode matches how
    /// many slots that mode's table fills, and the Level controls of unused slots are faded to
    /// opacity 0. switchViewMode must already have bound the table for the same mode.
    /// </summary>
    public void DrawCustomFanLine(FanMode currentMode)
    {
        // Opacity is reset to 1 on all 16 levels so those faded by the previous mode reappear;
        // each branch then fades its own unused ones.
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

        // p is reused across calls, so its old vertices must be removed before new ones are added.
        p.Points.Clear();

        if (currentMode == FanMode.Dynamic)
        {
            p.Stroke = new SolidColorBrush(Colors.Orange);
        }
        else
        {
            p.Stroke = new SolidColorBrush(Colors.Gray);
        }
        p.StrokeThickness = 2;
        // The line starts at the bottom-left corner, y 586; for Turbo the start is placed 24
        // pixels lower, at 610.
        if (currentMode == FanMode.Turbo)
        {
            p.Points.Add(new(0, 586 + 24));
        }
        else
        {
            p.Points.Add(new(0, 586));
        }

        if (currentMode == FanMode.Eco)
        {
            // Each vertex is shifted right by _radius and, because canvas y grows downward,
            // flipped with _tableHeight - MyY and raised by _radius: MyX 433 with MyY 0 gives
            // (439, 580).
            p.Points.Add(new(currentTableViewModel.MyX + _radius, _tableHeight - currentTableViewModel.MyY - _radius));
            p.Points.Add(new(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX3 + _radius, _tableHeight - currentTableViewModel.MyY3 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX4 + _radius, _tableHeight - currentTableViewModel.MyY4 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX5 + _radius, _tableHeight - currentTableViewModel.MyY5 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX6 + _radius, _tableHeight - currentTableViewModel.MyY6 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX7 + _radius, _tableHeight - currentTableViewModel.MyY7 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX8 + _radius, _tableHeight - currentTableViewModel.MyY8 - _radius));
            // Names with 15 have an eight-point Eco table, so levels 9 and 10 are faded instead of
            // drawn; other names draw ten points.
            if (ComData.sBiosModelName.ToLower().Contains("15"))
            {
                Level_9.Opacity = 0;
                Level_10.Opacity = 0;
            }
            else
            {
                p.Points.Add(new(currentTableViewModel.MyX9 + _radius, _tableHeight - currentTableViewModel.MyY9 - _radius));
                p.Points.Add(new(currentTableViewModel.MyX10 + _radius, _tableHeight - currentTableViewModel.MyY10 - _radius));
            }
            // Eco tables use no slot past 10, so Level_11 to Level_16 are faded for both variants.
            Level_11.Opacity = 0;
            Level_12.Opacity = 0;
            Level_13.Opacity = 0;
            Level_14.Opacity = 0;
            Level_15.Opacity = 0;
            Level_16.Opacity = 0;
        }
        else if (currentMode == FanMode.Normal)
        {
            p.Points.Add(new(currentTableViewModel.MyX + _radius, _tableHeight - currentTableViewModel.MyY - _radius));
            p.Points.Add(new(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX3 + _radius, _tableHeight - currentTableViewModel.MyY3 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX4 + _radius, _tableHeight - currentTableViewModel.MyY4 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX5 + _radius, _tableHeight - currentTableViewModel.MyY5 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX6 + _radius, _tableHeight - currentTableViewModel.MyY6 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX7 + _radius, _tableHeight - currentTableViewModel.MyY7 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX8 + _radius, _tableHeight - currentTableViewModel.MyY8 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX9 + _radius, _tableHeight - currentTableViewModel.MyY9 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX10 + _radius, _tableHeight - currentTableViewModel.MyY10 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX11 + _radius, _tableHeight - currentTableViewModel.MyY11 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX12 + _radius, _tableHeight - currentTableViewModel.MyY12 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX13 + _radius, _tableHeight - currentTableViewModel.MyY13 - _radius));
            // Thirteen points are drawn, so Level_14 to Level_16 are faded, matching the
            // Visibility hiding done for Normal in switchViewMode.
            Level_14.Opacity = 0;
            Level_15.Opacity = 0;
            Level_16.Opacity = 0;
        }
        else if (currentMode == FanMode.Game)
        {
            // Game draws all 16 slots and fades nothing.
            p.Points.Add(new(currentTableViewModel.MyX + _radius, _tableHeight - currentTableViewModel.MyY - _radius));
            p.Points.Add(new(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX3 + _radius, _tableHeight - currentTableViewModel.MyY3 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX4 + _radius, _tableHeight - currentTableViewModel.MyY4 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX5 + _radius, _tableHeight - currentTableViewModel.MyY5 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX6 + _radius, _tableHeight - currentTableViewModel.MyY6 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX7 + _radius, _tableHeight - currentTableViewModel.MyY7 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX8 + _radius, _tableHeight - currentTableViewModel.MyY8 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX9 + _radius, _tableHeight - currentTableViewModel.MyY9 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX10 + _radius, _tableHeight - currentTableViewModel.MyY10 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX11 + _radius, _tableHeight - currentTableViewModel.MyY11 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX12 + _radius, _tableHeight - currentTableViewModel.MyY12 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX13 + _radius, _tableHeight - currentTableViewModel.MyY13 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX14 + _radius, _tableHeight - currentTableViewModel.MyY14 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX15 + _radius, _tableHeight - currentTableViewModel.MyY15 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX16 + _radius, _tableHeight - currentTableViewModel.MyY16 - _radius));
        }
        else if (currentMode == FanMode.Turbo)
        {
            // Only two vertices come from the table, so Level_3 to Level_16 are faded.
            p.Points.Add(new(currentTableViewModel.MyX + _radius, _tableHeight - currentTableViewModel.MyY - _radius));
            p.Points.Add(new(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
            Level_3.Opacity = 0;
            Level_4.Opacity = 0;
            Level_5.Opacity = 0;
            Level_6.Opacity = 0;
            Level_7.Opacity = 0;
            Level_8.Opacity = 0;
            Level_9.Opacity = 0;
            Level_10.Opacity = 0;
            Level_11.Opacity = 0;
            Level_12.Opacity = 0;
            Level_13.Opacity = 0;
            Level_14.Opacity = 0;
            Level_15.Opacity = 0;
            Level_16.Opacity = 0;
        }
        else if (currentMode == FanMode.Dynamic || currentMode == FanMode.Fixed)
        {
            // Fifteen points from the custom table are drawn here, unlike DrawCustomFanLine2,
            // which draws at most seven from items.
            p.Points.Add(new(currentTableViewModel.MyX + _radius, _tableHeight - currentTableViewModel.MyY - _radius));
            p.Points.Add(new(currentTableViewModel.MyX2 + _radius, _tableHeight - currentTableViewModel.MyY2 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX3 + _radius, _tableHeight - currentTableViewModel.MyY3 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX4 + _radius, _tableHeight - currentTableViewModel.MyY4 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX5 + _radius, _tableHeight - currentTableViewModel.MyY5 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX6 + _radius, _tableHeight - currentTableViewModel.MyY6 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX7 + _radius, _tableHeight - currentTableViewModel.MyY7 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX8 + _radius, _tableHeight - currentTableViewModel.MyY8 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX9 + _radius, _tableHeight - currentTableViewModel.MyY9 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX10 + _radius, _tableHeight - currentTableViewModel.MyY10 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX11 + _radius, _tableHeight - currentTableViewModel.MyY11 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX12 + _radius, _tableHeight - currentTableViewModel.MyY12 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX13 + _radius, _tableHeight - currentTableViewModel.MyY13 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX14 + _radius, _tableHeight - currentTableViewModel.MyY14 - _radius));
            p.Points.Add(new(currentTableViewModel.MyX15 + _radius, _tableHeight - currentTableViewModel.MyY15 - _radius));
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
        // Every curve, whatever the mode, ends at (820, 0) at the top of the grid.
        p.Points.Add(new(820, 0));
        // Clearing comes first because p may still be the child of drawingLines from the last
        // call, and WPF refuses to add an element that already has a parent.
        drawingLines.Children.Clear();
        drawingLines.Children.Add(p);
    }

    /// <summary>
    /// Redraws p from items rather than from the bound table, which is how drags become visible:
    /// the drag code writes the moved point into items and then calls this. It draws in orange
    /// whatever the mode, between the fixed end points (0, 586) and (820, 0).
    /// </summary>
    private void DrawCustomFanLine2()
    {
        p.Points.Clear();
        p.Stroke = Brushes.Orange;
        p.StrokeThickness = 2;
        p.Points.Add(new(0, 586));
        // i counts drawn items and the break after the seventh ends the loop, so slots 8 to 15 of
        // a 15-item list are not drawn; with an empty items only the two end points remain.
        int i = 0;
        foreach (var item in items)
        {
            // Same flip and _radius shift as DrawCustomFanLine: an item with temp 333 and duty 146
            // is drawn at (339, 434).
            int y = _tableHeight - item.duty - _radius;
            p.Points.Add(new(item.temp + _radius, y));
            i++;
            if (i > 6) break;
        }
        p.Points.Add(new(820, 0));
        drawingLines.Children.Clear();
        drawingLines.Children.Add(p);
    }

    /// <summary>
    /// Reads the selected point's name from mySelect.Content, set by the Ln_Selected handlers, and
    /// records its number in dragPointNo; an empty selection returns before any parsing and leaves
    /// dragPointNo as it was.
    /// </summary>
    private void drawingSurface_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (mySelect.Content.ToString() == string.Empty)
        {
            return;
        }

        int i;
        // Names are L followed by one or two digits: "L12" has length 3 and yields Substring(1, 2)
        // = "12", while "L5" yields Substring(1, 1) = "5".
        if (mySelect.Content.ToString().Length == 3)
            i = Convert.ToInt32(mySelect.Content.ToString().Substring(1, 2));
        else
            i = Convert.ToInt32(mySelect.Content.ToString().Substring(1, 1));
        // Only 0 to 14 are stored, so L15 and L16 leave dragPointNo unchanged here; MouseMove
        // parses the name again on its own.
        if (i >= 0 && i < 15)
        {
            dragPointNo = i;
        }
    }

    /// <summary>
    /// Releasing the button passes false to dragCanvas.setPointState, the same value every
    /// Ln_Selected handler passes.
    /// </summary>
    private void drawingSurface_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        dragCanvas.setPointState(false);
    }

    /// <summary>
    /// While the left button is held, keeps the selected point apart from its neighbours in the
    /// bound table, then copies that point into items and redraws. Each else-if chain applies at
    /// most one correction per mouse-move event, so a point too close in both x and y needs more
    /// than one move to be fixed.
    /// </summary>
    private void drawingSurface_MouseMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton != MouseButtonState.Pressed)
        {
            return;
        }

        // L1 has no lower neighbour, so it is checked only against L2, for both x and y.
        if (mySelect.Content.ToString() == "L1")
        {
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
            // The spacing rule: a point within 5 pixels of a neighbour is set 7 pixels from it.
            // With MyX = 333 and MyX2 = 336, 336 < 338, so MyX2 becomes 340, and
            // setPointState(true) is called whenever such a correction happens.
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
            // L7 is checked only against L6, on its lower side; no later point has a spacing rule
            // in this chain.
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

        // must move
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
            mySelect.Content.ToString() == "L15")
        {
            // For any selected name from L0 to L15 the point is copied from the bound table into
            // items at its position, so items follows every drag even when no spacing rule fired.
            int count = 0;

            // L14 is set to 14 directly; the parsing in the else branch yields the same number.
            if (mySelect.Content.ToString().Contains("L14"))
            {
                dragPointNo = 14;
            }
            else
            {
                if (mySelect.Content.ToString().Length == 3)
                    dragPointNo = Convert.ToInt32(mySelect.Content.ToString().Substring(1, 2));
                else
                    dragPointNo = Convert.ToInt32(mySelect.Content.ToString().Substring(1, 1));
            }

            foreach (Item item in items)
            {
                // items is zero-based while names start at L1, so Ln replaces items[n - 1]; L0
                // gives -1, which no count matches, so nothing is replaced for it.
                if (count == (dragPointNo - 1))
                {

                    // Removing and then inserting at the same index puts a fresh Item in place, so
                    // listeners on the ObservableCollection see a removal followed by an add.
                    items.RemoveAt(count);

                    // it stays null for a number outside 1 to 15, and the loop then ends with the
                    // old item removed.
                    Item it = null;
                    //newItem for added
                    switch (dragPointNo)
                    {
                        case 1:
                            it = new Item(currentTableViewModel.MyX, currentTableViewModel.MyY);
                            break;
                        case 2:
                            it = new Item(currentTableViewModel.MyX2, currentTableViewModel.MyY2);
                            break;
                        case 3:
                            it = new Item(currentTableViewModel.MyX3, currentTableViewModel.MyY3);
                            break;
                        case 4:
                            it = new Item(currentTableViewModel.MyX4, currentTableViewModel.MyY4);
                            break;
                        case 5:
                            it = new Item(currentTableViewModel.MyX5, currentTableViewModel.MyY5);
                            break;
                        case 6:
                            it = new Item(currentTableViewModel.MyX6, currentTableViewModel.MyY6);
                            break;
                        case 7:
                            it = new Item(currentTableViewModel.MyX7, currentTableViewModel.MyY7);
                            break;
                        case 8:
                            it = new Item(currentTableViewModel.MyX8, currentTableViewModel.MyY8);
                            break;
                        case 9:
                            it = new Item(currentTableViewModel.MyX9, currentTableViewModel.MyY9);
                            break;
                        case 10:
                            it = new Item(currentTableViewModel.MyX10, currentTableViewModel.MyY10);
                            break;
                        case 11:
                            it = new Item(currentTableViewModel.MyX11, currentTableViewModel.MyY11);
                            break;
                        case 12:
                            it = new Item(currentTableViewModel.MyX12, currentTableViewModel.MyY12);
                            break;
                        case 13:
                            it = new Item(currentTableViewModel.MyX13, currentTableViewModel.MyY13);
                            break;
                        case 14:
                            it = new Item(currentTableViewModel.MyX14, currentTableViewModel.MyY14);
                            break;
                        case 15:
                            it = new Item(currentTableViewModel.MyX15, currentTableViewModel.MyY15);
                            break;
                    }

                    if (it == null) break;
                    // The break right after Insert is needed: moving on in a foreach over an
                    // ObservableCollection after changing it throws InvalidOperationException.
                    items.Insert(count, it);

                    break;
                }
                count += 1;
            }
            // The redraw runs even when nothing was replaced, e.g. for L0 or an empty items.
            DrawCustomFanLine2();
        }
    }

    /// <summary>
    /// Checks point i (zero-based, so Ln passes n - 1) against its neighbours in items. It sets the
    /// point's fill through setColor to defaultOrange when the point passes and to Brushes.Red when
    /// it fails, and applyClicked later refuses to send while any fill is red. Positions are pixels
    /// taken from items and are turned back into percents only where convertXback or convertYback
    /// is called.
    /// </summary>
    private void checkPointsRule(int i)
    {
        // Only points of the shown custom table, which items mirrors, are checked, and only
        // those items holds.
        if (customIndex < 0 || currentTableViewModel != _rgbs[customIndex] || i >= items.Count())
        {
            return;
        }

        // item3 is the previous item, item5 the checked one and item4 the next one, and the loop
        // stops once the next one is found; at i = 0 item3 stays null and at i = 14 item4 stays
        // null, which is why those two ends have their own cases.
        Item item3 = null;
        Item item4 = null;
        Item item5 = null;
        int count = 0;
        foreach (Item item in items)
        {
            if (count == i - 1)
            {
                item3 = item;
            }
            else if (count == i)
            {
                item5 = item;
            }
            else if (count == i + 1)
            {
                item4 = item;
                break;
            }
            count = count + 1;
        }
        if (i == 0)
        {
            // The first point fails when its temperature percent is above 40: temp 333 gives
            // convertXback 40 and passes, while 342 gives 41 and fails.
            if (convertXback(item5.temp) > 40)
            {
                setColor(i, Brushes.Red);
                return;
            }
            // It then needs a duty of at least 25% and no higher than the next point's duty in
            // pixels: duty 146 gives convertYback 25 and passes if item4.duty is 146 or more.
            if (convertYback(item5.duty) >= 25 && item5.duty <= item4.duty)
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
            // The last point must not sit below or left of the previous one, and its temperature
            // must round to at most 100%, which holds up to temp 838 because convertXback rounds.
            if (item5.duty >= item3.duty && item5.temp >= item3.temp && convertXback(item5.temp) <= 100)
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
            // With more than 11 items a middle point must lie between both neighbours; with fewer
            // it is bounded only by the previous neighbour and a limit of 100 pixels. items filled
            // by switchViewMode or defaultClicked holds 15 entries, so the first branch is the one
            // reached after those calls.
            if (items.Count() > 11)
            {
                // These two limits compare raw pixels without converting back: a temp below 4 or a
                // duty below 25 pixels fails before any neighbour is looked at.
                if (item5.temp < 4)
                {
                    setColor(i, Brushes.Red);
                    return;
                }
                if (item5.duty < 25)
                {
                    setColor(i, Brushes.Red);
                    return;
                }
                // Duty must lie between the two neighbours, with equality allowed, and temp must
                // be at least one pixel from each: with neighbours at temps 333 and 335, only 334
                // passes.
                if (item5.duty >= item3.duty && item5.duty <= item4.duty && item5.temp >= item3.temp + 1 && item5.temp <= item4.temp - 1)
                {
                    setColor(i, defaultOrange);
                    return;
                }
                setColor(i, Brushes.Red);
                return;
            }
            else
            {
                if (item5.temp < 4)
                {
                    setColor(i, Brushes.Red);
                    return;
                }
                if (item5.duty < 25)
                {
                    setColor(i, Brushes.Red);
                    return;
                }
                if (item5.duty >= item3.duty && item5.duty <= 100 && item5.temp >= item3.temp + 1 && item5.temp <= 100)
                {
                    setColor(i, defaultOrange);
                    return;
                }
                setColor(i, Brushes.Red);
                return;
            }
        }
    }

    /// <summary>
    /// Maps a zero-based point index to its fill, 0 to e1 up to 14 to e15; any other index changes
    /// nothing.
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
    /// For L0 the name is accepted by MouseMove, but L0 maps to no slot in items, so no item is
    /// replaced while it is selected.
    /// </summary>
    private void L0_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L0";
        dragCanvas.setPointState(false);
        bLevel_0 = true;
    }

    /// <summary>
    /// Clearing the name makes MouseLeftButtonDown return early and MouseMove match no point until
    /// another point is selected.
    /// </summary>
    private void L0_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        bLevel_0 = true;
    }

    /// <summary>
    /// Selecting Ln publishes its name in mySelect.Content, where MouseLeftButtonDown, MouseMove
    /// and the copy into items read it; it also passes false to setPointState and turns dragging on
    /// for the canvas.
    /// </summary>
    private void L1_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L1";
        dragCanvas.setPointState(false);
        bLevel_1 = true;
        dragCanvas.AllowDragging = true;
    }

    /// <summary>
    /// Because the flag is also set on release, a point that was only clicked, not moved, is still
    /// resent on the next apply; L1 to L9 run no rule check when released.
    /// </summary>
    private void L1_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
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

    private void L8_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L8";
        dragCanvas.setPointState(false);
        bLevel_8 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L8_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        bLevel_8 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L9_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L9";
        dragCanvas.setPointState(false);
        bLevel_9 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L9_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        bLevel_9 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L10_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L10";
        dragCanvas.setPointState(false);
        bLevel_10 = true;
        dragCanvas.AllowDragging = true;
    }

    /// <summary>
    /// From L10 on, releasing a point also runs checkPointsRule for index n - 1, here 9, which
    /// colours e10.
    /// </summary>
    private void L10_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(9);
        bLevel_10 = true;
        dragCanvas.AllowDragging = true;
    }

    private void L11_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L11";
        dragCanvas.setPointState(false);
        bLevel_11 = true;
        dragCanvas.AllowDragging = true;
    }

    /// <summary>
    /// The release handlers of L11 to L16 leave AllowDragging as it is.
    /// </summary>
    private void L11_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(10);
        bLevel_11 = true;
    }

    /// <summary>
    /// The selection handlers of L12 to L16 do not set AllowDragging; it keeps whatever value an
    /// earlier handler left.
    /// </summary>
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

    private void L16_Selected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "L16";
        dragCanvas.setPointState(false);
        bLevel_16 = true;
    }

    /// <summary>
    /// items is filled with exactly 15 entries wherever it is filled, so checkPointsRule(15) stops
    /// at its guard.
    /// </summary>
    private void L16_Unselected(object sender, MouseButtonEventArgs e)
    {
        mySelect.Content = "";
        checkPointsRule(15);
        bLevel_16 = true;
    }

    /// <summary>
    /// Resets the custom table in place to the default curve that the Dynamic branch uses on first
    /// load. It then rebinds, rebuilds items, redraws and colours every point orange, and marks
    /// every point dirty so that the next apply sends them all to the firmware.
    /// </summary>
    public void defaultClicked()
    {
        // Slots 7 to 15 all land on (742, 580). customIndex must already be set by a first Dynamic
        // visit to switchViewMode, or the index here is -1.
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
        // Setting DataContext to null and then back to the same object makes WPF re-evaluate the
        // bindings; assigning the same object again would raise no change, and the in-place edits
        // above would not be picked up.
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
        bLevel_1 = bLevel_2 = bLevel_3 = bLevel_4 = bLevel_5 = bLevel_6 = bLevel_7 = bLevel_8 = bLevel_9 = bLevel_10 = bLevel_11 = bLevel_12 = bLevel_13 = bLevel_14 = bLevel_15 = true;

        // DrawCustomFanLine2 draws only the first seven items, which covers the default curve
        // because slots 8 to 15 repeat slot 7.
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
    /// Refuses to apply while any point fill is red and lists those points in a warning box.
    /// Otherwise it announces start, saves the table through WriteToRegistry and hands the device
    /// send to a BackgroundWorker, so the UI thread is not blocked during the long send.
    /// </summary>
    public void applyClicked()
    {
        // The == tests compare Brush references, which match because setColor assigns the shared
        // Brushes.Red instance itself; a fill that only looks red would not match. Before the
        // prefix is added the list reads like "point 3 point 7 ".
        Helpers.warningMsg = string.Empty;
        if (e1.Fill == Brushes.Red) Helpers.warningMsg += "point 1 ";
        if (e2.Fill == Brushes.Red) Helpers.warningMsg += "point 2 ";
        if (e3.Fill == Brushes.Red) Helpers.warningMsg += "point 3 ";
        if (e4.Fill == Brushes.Red) Helpers.warningMsg += "point 4 ";
        if (e5.Fill == Brushes.Red) Helpers.warningMsg += "point 5 ";
        if (e6.Fill == Brushes.Red) Helpers.warningMsg += "point 6 ";
        if (e7.Fill == Brushes.Red) Helpers.warningMsg += "point 7 ";
        if (e8.Fill == Brushes.Red) Helpers.warningMsg += "point 8 ";
        if (e9.Fill == Brushes.Red) Helpers.warningMsg += "point 9 ";
        if (e10.Fill == Brushes.Red) Helpers.warningMsg += "point 10 ";
        if (e11.Fill == Brushes.Red) Helpers.warningMsg += "point 11 ";
        if (e12.Fill == Brushes.Red) Helpers.warningMsg += "point 12 ";
        if (e13.Fill == Brushes.Red) Helpers.warningMsg += "point 13 ";
        if (e14.Fill == Brushes.Red) Helpers.warningMsg += "point 14 ";
        if (e15.Fill == Brushes.Red) Helpers.warningMsg += "point 15 ";

        if (Helpers.warningMsg != string.Empty)
        {
            Helpers.warningMsg = "Please modify " + Helpers.warningMsg;
            MessageBox.Show(Helpers.warningMsg, "Configuration", MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }

        // InnerButtonClick receives "start" here and "stop" once sending has finished.
        InnerButtonClick("start");
        
        // The registry write runs synchronously on the calling thread before the worker starts, so
        // the saved table reflects items as they are at this moment.
        WriteToRegistry();
        // A new worker is created on each apply; DoWork runs on a thread-pool thread, and
        // RunWorkerCompleted is delivered back to the thread that called RunWorkerAsync when that
        // thread has a synchronization context, as the WPF UI thread does.
        BackgroundWorker _bgWorker = new BackgroundWorker();
        _bgWorker.DoWork += worker_DoWork_WriteWmi;
        _bgWorker.WorkerReportsProgress = true;
        _bgWorker.ProgressChanged += backgroundWorker_ProgressChanged_WriteWmi;
        _bgWorker.RunWorkerCompleted += worker_RunWorkerCompleted_WriteWmi;
        _bgWorker.RunWorkerAsync();
    }

    /// <summary>
    /// Walks items in slot order and, for each slot whose flag is set, sends its temperature
    /// percent and scaled duty. It then raises "stop" and clears the flags, so a slot is resent
    /// only after its point is pressed or released again.
    /// </summary>
    private void worker_DoWork_WriteWmi(object? sender, DoWorkEventArgs e)
    {
        int count = 0;
        foreach (Item item in items)
        {
            // Pixels go back to percents: an item at temp 742 and duty 580 gives x = 89 and y =
            // 99.
            int y = convertYback(item.duty);
            int x = convertXback(item.temp);

            // y × 229 / 100 is integer division done before the conversion to double, so it
            // truncates: 99 gives 226 and 25 gives 57.
            double z = (y * 229) / 100;

            // Only a y above 100 can pass 229, e.g. a height past 586 pixels that convertYback
            // turns into 102, giving 233, which is capped here.
            if ((z) > 229)
            {
                z = 229;

            }

            bool bOK = false;
            switch (count)
            {
                case 0:
                    if (bLevel_1)
                    {
                        bOK = true;
                    }
                    break;
                case 1:
                    if (bLevel_2)
                    {
                        bOK = true;
                    }
                    break;
                case 2:
                    if (bLevel_3)
                    {
                        bOK = true;
                    }
                    break;
                case 3:
                    if (bLevel_4)
                    {
                        bOK = true;
                    }
                    break;
                case 4:
                    if (bLevel_5)
                    {
                        bOK = true;
                    }
                    break;
                case 5:
                    if (bLevel_6)
                    {
                        bOK = true;
                    }
                    break;
                case 6:
                    if (bLevel_7)
                    {
                        bOK = true;
                    }
                    break;
                case 7:
                    if (bLevel_8)
                    {
                        bOK = true;
                    }
                    break;
                case 8:
                    if (bLevel_9)
                    {
                        bOK = true;
                    }
                    break;
                case 9:
                    if (bLevel_10)
                    {
                        bOK = true;
                    }
                    break;
                case 10:
                    if (bLevel_11)
                    {
                        bOK = true;
                    }
                    break;
                case 11:
                    if (bLevel_12)
                    {
                        bOK = true;
                    }
                    break;
                case 12:
                    if (bLevel_13)
                    {
                        bOK = true;
                    }
                    break;
                case 13:
                    if (bLevel_14)
                    {
                        bOK = true;
                    }
                    break;
                case 14:
                    if (bLevel_15)
                    {
                        bOK = true;
                    }
                    break;
            }


            // Only points flagged since the last apply are sent, and slot n is paired
            // with bLevel_(n+1). Each send is followed by a 900 ms pause and each skipped slot by
            // 100 ms, so sending all 15 takes at least 13.5 s.
            if (bOK)
            {
                // Slot, temperature percent and scaled duty are each cast to byte for the call;
                // the duty is at most 229 after the cap above.
                GccWmiTool.setFanLevel_Wmi((byte)count, (byte)x, (byte)z);

                Thread.Sleep(900);
            }
            else
            {
                Thread.Sleep(100);
            }
            count++;
        }

        // The "stop" notification on the worker thread is wrapped so that an exception from a
        // handler does not end the work before the flags below are cleared.
        try
        {
            InnerButtonClick("stop");
        }
        catch { }

        // With the flags cleared, a later apply with no new presses sends nothing, though it still
        // rewrites the registry and raises start and stop.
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
    /// Raises "stop" a second time once the worker has finished, this time on the thread
    /// RunWorkerCompleted is delivered to.
    /// </summary>
    private void worker_RunWorkerCompleted_WriteWmi(object? sender, RunWorkerCompletedEventArgs e)
    {
        InnerButtonClick("stop");


    }

    private void backgroundWorker_ProgressChanged_WriteWmi(object? sender, ProgressChangedEventArgs e)
    {
    }

    /// <summary>
    /// bLevel_n is set when point Ln is pressed or released, or by defaultClicked, and cleared
    /// after a send. The send loop sends slot n-1 only while bLevel_n is set.
    /// </summary>
    private Boolean bLevel_0 = false;
    private Boolean bLevel_1 = false;
    private Boolean bLevel_2 = false;
    private Boolean bLevel_3 = false;
    private Boolean bLevel_4 = false;
    private Boolean bLevel_5 = false;
    private Boolean bLevel_6 = false;
    private Boolean bLevel_7 = false;
    private Boolean bLevel_8 = false;
    private Boolean bLevel_9 = false;
    private Boolean bLevel_10 = false;
    private Boolean bLevel_11 = false;
    private Boolean bLevel_12 = false;
    private Boolean bLevel_13 = false;
    private Boolean bLevel_14 = false;
    private Boolean bLevel_15 = false;
    private Boolean bLevel_16 = false;


    /// <summary>
    /// Copies items into Helpers.fanTableValues as byte pairs of temperature percent and scaled
    /// duty at indexes 2n and 2n + 1, then persists them with Helpers.WriteFanTableRegistry. Slots
    /// 0 to 6 are written from their own items, and every later slot gets slot 6's values, so the
    /// stored curve is flat after the seventh point.
    /// </summary>
    private void WriteToRegistry()
    {
        //Fan regulate values.
        int count = 0;
        Item itemRecord = null;
        foreach (Item item in items)
        {


            // From slot 7 on, itemRecord already holds slot 6, saved when the else branch ran, so
            // its values are written in place of the item's own.
            if (count > 6)
            {
                if (itemRecord != null)
                {
                    int y = convertYback(itemRecord.duty);
                    int x = convertXback(itemRecord.temp);

                    //1/9/2024:bug 73028: 結論- fan duty99%(229) 時,L7 所對應速度(5650)、其他速度值(5740)
                    double z = (y * 229) / 100;
                    if ((z) > 229)
                    {
                        z = 229;
                    }

                    Helpers.fanTableValues[count * 2] = (byte)x;
                    Helpers.fanTableValues[count * 2 + 1] = (byte)z;
                }
                else
                {
                    int y = convertYback(item.duty);
                    int x = convertXback(item.temp);

                    //1/9/2024:bug 73028: 結論- fan duty99%(229) 時,L7 所對應速度(5650)、其他速度值(5740)
                    double z = (y * 229) / 100;
                    if ((z) > 229)
                    {
                        z = 229;
                    }

                    Helpers.fanTableValues[count * 2] = (byte)x;
                    Helpers.fanTableValues[count * 2 + 1] = (byte)z;
                }
            }
            else
            {
                // Slot 6 is remembered here for the later slots and is then written like any other
                // early slot.
                if (count == 6)
                {
                    itemRecord = item;
                }

                // For slot 0 of the default curve, temp 333 and duty 146 give x = 40, y = 25 and z
                // = 57, stored at indexes 0 and 1.
                int y = convertYback(item.duty);
                int x = convertXback(item.temp);
                //1/9/2024:bug 73028: 結論- fan duty99%(229) 時,L7 所對應速度(5650)、其他速度值(5740)
                double z = (y * 229) / 100;
                if ((z) > 229)
                {
                    z = 229;
                }


                // The byte casts hold these values because x is a percent and z is capped at 229.
                Helpers.fanTableValues[count * 2] = (byte)x;
                Helpers.fanTableValues[count * 2 + 1] = (byte)z;
            }
            count++;
        }
        // The table is persisted only after all 15 slots are filled, so the pairs at 26 and 27 and
        // at 28 and 29 match, and switchViewMode accepts them on its next first visit to Dynamic.
        Helpers.WriteFanTableRegistry();

    }
}
