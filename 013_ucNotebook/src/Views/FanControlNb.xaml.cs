/*
 * A WPF user control that shows a fan curve, live fan duty readings and the CPU temperature, and
 * reports fan-mode changes through its events. The constructor matches the BIOS model name against
 * substrings to pick a default curve or an alternate panel, and binds that curve to the grid and
 * drag canvas. It then starts timers: an optional GPU sensor poll every 2 s, a duty poll every 3
 * s, and a one-shot 1 s timer that writes the stored fan table to the hardware over WMI on a
 * worker thread. UICulture reloads the resource dictionaries and relabels the controls. On its
 * first call it can clear FirstTag, which switches the codes FanSendStatus sends from 10–14 to
 * 0–4.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using System.Threading.Tasks;
using ucNotebook.Helper;
using System.Windows.Threading;
using ucNotebook.Global;
using ucNotebook.ViewModels;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using ucNotebook.Service;
using System.Linq;
using System.Windows.Automation.Peers;
using System.Threading;
using System.ComponentModel;

namespace ucNotebook.Views
{
    /// <summary>
    /// FanControlNb.xaml 的互動邏輯
    /// </summary>
    public partial class FanControlNb : UserControl, INotifyPropertyChanged
    {
        #region "Declaration"

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property. The null check skips the call when no
        /// binding has subscribed yet.
        /// </summary>
        protected void NotifyPropertyChange(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Curve model currently bound to rgbGrid and dragCanvas; the constructor sets it only on
        /// the path that binds a curve.
        /// </summary>
        private ucNotebook.ViewModels.FanTableViewModel currentTableViewModel;
        /// <summary>
        /// Holds the default curve built in the constructor. On every path that binds a curve,
        /// exactly one entry is added, so the last entry is the one bound.
        /// </summary>
        private readonly IList<FanTableViewModel> _rgbs = new List<FanTableViewModel>();
        private readonly IList<FanTableViewModel> _rgbs_gpu = new List<FanTableViewModel>();
        /// <summary>
        /// Default drawing sizes for the curve table; the constructor swaps _tableWidth to 814
        /// around one curve and then restores it.
        /// </summary>
        private int _radius = 6;
        private int _tableWidth = 834;
        private int _tableHeight = 586;
        private int quietIndex;
        private bool GpuActive = false;
        private bool FanChange = false;

        private int normalIndex = -1;
        private int normalIndex_gpu = -1;
        private int gameIndex = -1;
        private int gameIndex_gpu = -1;
        private int customIndex = -1;
        private int customIndex_gpu = -1;
        private int turboIndex = -1;
        private int turboIndex_gpu = -1;


        FanMode currentMode = FanMode.Normal;

        bool FirstTag = true;
        private bool bLevel_0 = false;
        private bool bLevel_1 = false;
        private bool bLevel_2 = false;
        private bool bLevel_3 = false;
        private bool bLevel_4 = false;
        private bool bLevel_5 = false;
        private bool bLevel_6 = false;
        private bool bLevel_7 = false;
        private bool bLevel_8 = false;
        private bool bLevel_9 = false;
        private bool bLevel_10 = false;
        private bool bLevel_11 = false;
        private bool bLevel_12 = false;
        private bool bLevel_13 = false;
        private bool bLevel_14 = false;
        private bool bLevel_15 = false;
        private bool bLevel_16 = false;
        /// <summary>
        /// Field initializers run before the constructor body, so power and PowerGate are read even
        /// when the constructor returns early for lack of fan-control support.
        /// </summary>
        public int power = CoreX14.GetPower();
        public int[] PowerGate = Boost.GateValue();
        


        private CReg creg = new CReg();
        private int FanCustom = 1;
        private int FanFixed = 10;
        private DispatcherTimer GpuSensor = new DispatcherTimer();

        private DispatcherTimer _timer = new DispatcherTimer();
        private Polyline p = new Polyline();
        private Polyline p_gpu = new Polyline();

        #region Widgets
        private int dragPointNo;
        /// <summary>
        /// Fallback message text. With AiNexus, UICulture replaces it with the localized resource
        /// through the AcMsg setter.
        /// </summary>
        private string _AcMsg = "The function is only supported when the system connects into a power outlet.";
        #endregion
        private ObservableCollection<Item> items;

        /// <summary>
        /// Bound from XAML through DataContext = this. The setter raises PropertyChanged so bound
        /// text refreshes on change.
        /// </summary>
        public string AcMsg
        {
            get { return _AcMsg; }
            set
            {
                _AcMsg = value;
                NotifyPropertyChange("AcMsg");
            }
        }

        private SolidColorBrush defaultOrange = new SolidColorBrush(Color.FromRgb(255, 113, 0));
        private SolidColorBrush defaultGray = new SolidColorBrush(Color.FromRgb(112, 112, 112));
        private System.Threading.Thread barThread;
        private int barCount = 0;

        private DispatcherTimer _timerInitDeepFan = new DispatcherTimer();
        private List<System.Threading.Thread> lstHotKeyThread = new List<System.Threading.Thread>();


        private DispatcherTimer _Fantimer = new DispatcherTimer();
        bool bSeltevia17xVf = false;
        bool bAero1416Vf = false;
        bool bSelteviaX5LX7LVf = false;
        bool bSelteviaX7E9 = false;
        bool bSeltevia17H = false;
        bool bSeltevia16VF = false;
        bool bSeltevia15xVf = false;

        public event EventHandler FanStatusNotify;
        /// <summary>
        /// Raises FanStatusNotify with the index boxed as the sender and empty event args, so
        /// handlers must read the value from the sender.
        /// </summary>
        private void FanStatusChange(int index)
        {
            if (FanStatusNotify != null)
            {
                FanStatusNotify(index, EventArgs.Empty);
            }
        }
        public event EventHandler TurnOffAiBoost;
        /// <summary>
        /// Raises TurnOffAiBoost with the index passed as the sender, in the same way as
        /// FanStatusChange.
        /// </summary>
        private void FanEffectAiStatus(int index)
        {
            if (TurnOffAiBoost != null)
            {
                TurnOffAiBoost(index, EventArgs.Empty);
            }
        }
        public event EventHandler NotifyGeneralFan;
        /// <summary>
        /// Maps a fan mode to a numeric code and sends it as the sender of NotifyGeneralFan. While
        /// FirstTag is true the code is offset by 10. For example, Eco gives 11 before the first
        /// UICulture call clears FirstTag, and 1 after it.
        /// </summary>
        private void FanSendStatus(FanMode fan_mode)
        {
            if (NotifyGeneralFan != null)
            {
                int tmpMode = 0;
                switch (fan_mode)
                {
                    case FanMode.Eco:
                        tmpMode = (FirstTag == false) ? 1 : 11;
                        break;
                    case FanMode.Game:
                        tmpMode = (FirstTag == false) ? 0 : 10;
                        break;
                    case FanMode.Normal:
                        tmpMode = (FirstTag == false) ? 2 : 12;
                        break;
                    case FanMode.Turbo:
                        tmpMode = (FirstTag == false) ? 3 : 13;
                        break;
                    // Dynamic and Fixed share one code, so handlers cannot tell them apart from
                    // this event.
                    case FanMode.Dynamic:
                    case FanMode.Fixed:
                        tmpMode = (FirstTag == false) ? 4 : 14;
                        break;
                    // Any other mode leaves tmpMode at 0, the same code Game sends once FirstTag
                    // is false.
                    default:
                        break;
                }
                object Index = tmpMode;
                NotifyGeneralFan(Index, EventArgs.Empty);
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Builds the view for the detected model. Without the FanControl capability it returns
        /// before InitializeComponent, so the control has no XAML content, no curve and no running
        /// timers.
        /// </summary>
        public FanControlNb()
        {
            if (!ComHeader.ComData.NbCapabilities.FanControl)
                return;

            Loggin.Save_to_Log("[NB]Common MSG", "FanControl Initial Start");
            InitializeComponent();
            // The control is its own data context for AcMsg; rgbGrid and dragCanvas get the curve
            // model as their own context further down.
            this.DataContext = this;

            if (ComHeader.ComData.Family == ComHeader.ENUM_FAMILY.SELTEVIA)
            {
                // Order matters: "aorus 17" also matches "17x" and "17h" names, so the longer
                // names are tested first. Contains("f") accepts an "f" anywhere in the lowercased
                // name.
                if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 17x") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                {
                    bSeltevia17xVf = true;
                }
                else if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 15x") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                {
                    bSeltevia15xVf = true;
                }
                else if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 17h") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                {
                    bSeltevia17xVf = false;
                    bSeltevia17H = true;
                }
                else if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 17") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                {
                    bSeltevia17xVf = true;
                }
                // This chain is separate from the one above, so a name such as "aorus 17 b...f"
                // sets both bSeltevia17xVf and bSelteviaX5LX7LVf.
                if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 17 b") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                {
                    bSelteviaX5LX7LVf = true;
                }
                else if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 17 9") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                {
                    bSelteviaX5LX7LVf = true;
                }
                else if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 15 b") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                {
                    bSelteviaX5LX7LVf = true;
                }
                else if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 15 9") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                {
                    bSelteviaX5LX7LVf = true;
                }
                else if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 15 sf"))
                {
                    bSelteviaX5LX7LVf = true;
                }
                else if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 7 9") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                {
                    bSelteviaX7E9 = true;
                }
                else if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 7 b") && ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                {
                    bSelteviaX7E9 = true;
                }
                else if ((ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.X16_BKF) || (ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.X16_BSF) || (ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.X16_SAF))
                {
                    bSeltevia16VF = true;
                }

                // The 17x flag takes precedence here. If the separate chain above also set
                // bSelteviaX5LX7LVf, this curve is still added, but the alternate panel is shown
                // later instead of binding it.
                if (bSeltevia17xVf)
                {
                    _rgbs.Add(new FanTableViewModel
                    {
                        MyX = convertX(55),
                        MyY = convertY(0),
                        MyX2 = convertX(59),
                        MyY2 = convertY(25),
                        MyX3 = convertX(62),
                        MyY3 = convertY(29),
                        MyX4 = convertX(65),
                        MyY4 = convertY(33),
                        MyX5 = convertX(68),
                        MyY5 = convertY(37),
                        MyX6 = convertX(71),
                        MyY6 = convertY(41),
                        MyX7 = convertX(74),
                        MyY7 = convertY(45),
                        MyX8 = convertX(77),
                        MyY8 = convertY(50),
                        MyX9 = convertX(87),
                        MyY9 = convertY(60),
                        MyX10 = convertX(92),
                        MyY10 = convertY(99),
                    });
                    // Only this branch shows UcMyGpu.
                    UcMyGpu.Visibility = Visibility.Visible;
                }
                else if (!bSelteviaX5LX7LVf)
                {
                    // Reached only when neither the 17x nor the X5LX7L flag is set. It picks a
                    // curve for the X7E9 flag, then the 16VF flag, and otherwise uses the same
                    // points as the 17x curve.
                    if (bSelteviaX7E9)
                    {
                        _rgbs.Add(new FanTableViewModel
                        {
                            MyX = convertX(56),
                            MyY = convertY(0),
                            MyX2 = convertX(59),
                            MyY2 = convertY(25),
                            MyX3 = convertX(62),
                            MyY3 = convertY(25),
                            MyX4 = convertX(65),
                            MyY4 = convertY(28),
                            MyX5 = convertX(68),
                            MyY5 = convertY(31),
                            MyX6 = convertX(71),
                            MyY6 = convertY(34),
                            MyX7 = convertX(74),
                            MyY7 = convertY(37),
                            MyX8 = convertX(77),
                            MyY8 = convertY(40),
                            MyX9 = convertX(87),
                            MyY9 = convertY(50),
                            MyX10 = convertX(92),
                            MyY10 = convertY(99),
                        });
                    }
                    else if (bSeltevia16VF)
                    {
                        // _tableWidth is 814 only while this curve's points are converted and goes
                        // back to 834 right after, so later code sees the default width.
                        _tableWidth = 814;
                        _rgbs.Add(new FanTableViewModel
                        {
                            MyX = convertX(48),
                            MyY = convertY(0),
                            MyX2 = convertX(55),
                            MyY2 = convertY(27),
                            MyX3 = convertX(60),
                            MyY3 = convertY(31),
                            MyX4 = convertX(65),
                            MyY4 = convertY(34),
                            MyX5 = convertX(70),
                            MyY5 = convertY(39),
                            MyX6 = convertX(75),
                            MyY6 = convertY(45),
                        });
                        _tableWidth = 834;
                    }
                    else
                    {
                        _rgbs.Add(new FanTableViewModel
                        {
                            MyX = convertX(55),
                            MyY = convertY(0),
                            MyX2 = convertX(59),
                            MyY2 = convertY(25),
                            MyX3 = convertX(62),
                            MyY3 = convertY(29),
                            MyX4 = convertX(65),
                            MyY4 = convertY(33),
                            MyX5 = convertX(68),
                            MyY5 = convertY(37),
                            MyX6 = convertX(71),
                            MyY6 = convertY(41),
                            MyX7 = convertX(74),
                            MyY7 = convertY(45),
                            MyX8 = convertX(77),
                            MyY8 = convertY(50),
                            MyX9 = convertX(87),
                            MyY9 = convertY(60),
                            MyX10 = convertX(92),
                            MyY10 = convertY(99),
                        });
                    }
                }

            }
            else if (ComHeader.ComData.Family == ComHeader.ENUM_FAMILY.AERO)
            {

                // A name containing "16" and an "f" anywhere hides the drag canvas and shows
                // UcMyAeroVF instead. The "14" branch below does the same, so the order of the two
                // tests changes nothing.
                if (ComHeader.ComData.sBiosModelName.ToLower().Contains("16") &&
                    ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                {
                    bAero1416Vf = true;
                    dragCanvas.Visibility = Visibility.Collapsed;
                    UcMyAeroVF.Visibility = Visibility.Visible;
                    UcMyAeroVF.InnerButtonClick += startStopProgress;
                }
                else if (ComHeader.ComData.sBiosModelName.ToLower().Contains("14") &&
                    ComHeader.ComData.sBiosModelName.ToLower().Contains("f"))
                {
                    bAero1416Vf = true;
                    dragCanvas.Visibility = Visibility.Collapsed;
                    UcMyAeroVF.Visibility = Visibility.Visible;
                    UcMyAeroVF.InnerButtonClick += startStopProgress;
                }
                else
                {
                    // Other names in this family get an eight-point curve from convertX/convertY.
                    _rgbs.Add(new FanTableViewModel
                    {
                        MyX = convertX(51),
                        MyY = convertY(0),
                        MyX2 = convertX(55),
                        MyY2 = convertY(25),
                        MyX3 = convertX(60),
                        MyY3 = convertY(31),
                        MyX4 = convertX(65),
                        MyY4 = convertY(37),
                        MyX5 = convertX(70),
                        MyY5 = convertY(43),
                        MyX6 = convertX(75),
                        MyY6 = convertY(50),
                        MyX7 = convertX(87),
                        MyY7 = convertY(61),
                        MyX8 = convertX(92),
                        MyY8 = convertY(99)
                    });
                }
            }
            else
            {
                // Families other than the two tested above all get this eight-point default curve.
                _rgbs.Add(new FanTableViewModel
                {
                    MyX = convertX(46),
                    MyY = convertY(0),
                    MyX2 = convertX(50),
                    MyY2 = convertY(25),
                    MyX3 = convertX(60),
                    MyY3 = convertY(31),
                    MyX4 = convertX(65),
                    MyY4 = convertY(37),
                    MyX5 = convertX(70),
                    MyY5 = convertY(43),
                    MyX6 = convertX(75),
                    MyY6 = convertY(50),
                    MyX7 = convertX(87),
                    MyY7 = convertY(61),
                    MyX8 = convertX(92),
                    MyY8 = convertY(99)
                });
            }

            // With the alternate panels (bAero1416Vf or bSelteviaX5LX7LVf) no curve is bound, and
            // currentTableViewModel stays null.
            if (!bAero1416Vf)
            {
                if (bSelteviaX5LX7LVf)
                {
                    dragCanvas.Visibility = Visibility.Collapsed;
                    UcMyArousX5LX7LVF.Visibility = Visibility.Visible;
                    UcMyArousX5LX7LVF.InnerButtonClick += startStopProgress;
                }
                else
                {
                    // bind selected one 
                    var MyCount = _rgbs.Count();
                    // Exactly one curve was added on this path, so MyCount - 1 is 0. The grid,
                    // canvas and currentTableViewModel all share that single instance.
                    rgbGrid.DataContext = _rgbs[MyCount - 1];
                    dragCanvas.DataContext = _rgbs[MyCount - 1];
                    currentTableViewModel = _rgbs[MyCount - 1];
                }
            }

            bool bSeltevia5FV = false;
            // Computed for every family, not only the first branch. A name with the given
            // substring and an "e" anywhere qualifies, and this flag only affects the deep-fan
            // timer start below.
            if (ComHeader.ComData.sBiosModelName.ToLower().Contains("aorus 5") && ComHeader.ComData.sBiosModelName.ToLower().Contains("e"))
            {
                bSeltevia5FV = true;
            }

            items = new ObservableCollection<Item>();

            // The registry result decides whether the stored fan table is written at startup.
            // DoWorkAsync later reads Helpers.fanTableValues.
            bool Fan_state = Helpers.ReadFanTableRegistry();
            GetRecordFromKey();

            // The GPU status poll runs only with the AiNexus capability, every 2 seconds, through
            // GpuStatusChange.
            if (ComHeader.ComData.NbCapabilities.AiNexus)
            {
                GpuSensor.Interval = TimeSpan.FromSeconds(2);
                GpuSensor.Tick += GpuStatusChange;
                GpuSensor.Start();
            }

            // Duty readings refresh every 3 seconds. The first update comes after one interval, so
            // the fan text boxes keep their XAML content until then.
            _Fantimer.Tick += _Fantimer_Tick;
            _Fantimer.Interval = TimeSpan.FromSeconds(3);
            _Fantimer.Start();

            // Two fans hide groups 3 and 4 and shrink the status grid to 428; three fans hide
            // group 4 at height 506. Any other count keeps every group and the XAML height.
            if (ComHeader.ComData.fanAssign.Fan_Number == 2)
            {
                gridFanStatus.Height = 428;
                Fan3Group.Visibility = System.Windows.Visibility.Collapsed;
                Fan4Group.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (ComHeader.ComData.fanAssign.Fan_Number == 3)
            {
                gridFanStatus.Height = 506;
                Fan4Group.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Configured here but started only when the registry read succeeded and one of the
            // listed model flags is set. The tick handler stops it, so it fires once.
            _timerInitDeepFan.Tick += OnInitDeepFan_Tick;
            _timerInitDeepFan.Interval = System.TimeSpan.FromSeconds(1);

            if (Fan_state)
            {
                if ((bSeltevia17xVf || bSeltevia15xVf || bAero1416Vf || bSeltevia17H || bSelteviaX5LX7LVf || bSeltevia5FV) && (Fan_state == true))
                {
                    _timerInitDeepFan.Start();
                }
            }

            // The temperature is read once at construction; nothing in this class updates txtTemp
            // afterwards.
            txtTemp.Text = ucNotebook.Service.GccWmiTool.getCpuTemperature().ToString();
            Loggin.Save_to_Log("[NB]Common MSG", "FanControl Initial End");
        }
        #endregion

        /// <summary>
        /// Stops the timer first so the write runs only once. DoWorkAsync is not awaited, so the
        /// tick returns at once while the writes continue on the thread pool.
        /// </summary>
        private void OnInitDeepFan_Tick(object sender, EventArgs e)
        {
            _timerInitDeepFan.Stop();
            DoWorkAsync();
        }

        /// <summary>
        /// Writes 15 fan-table levels (0 to 14) over WMI. Level n uses bytes 2n (temperature) and
        /// 2n+1 (duty); for example, level 3 reads indices 6 and 7. Helpers.fanTableValues
        /// therefore needs at least 30 bytes.
        /// </summary>
        private async Task DoWorkAsync()
        {
            await Task.Run(() =>
            {
                try
                {
                    byte level = 0;
                    while (level < 15)
                    {
                        byte temperature = Helpers.fanTableValues[level * 2];
                        byte duty = Helpers.fanTableValues[level * 2 + 1];
                        GccWmiTool.setFanLevel_Wmi(level, temperature, duty);
                        level++;
                        // A 50 ms pause between writes spaces the 15 WMI calls over about 750 ms.
                        // The whole loop runs off the UI thread, so the pause does not block the
                        // UI.
                        Thread.Sleep(50);
                    }
                }
                catch
                {
                }
            });
        }

        /// <summary>
        /// Callback for the alternate panels' InnerButtonClick. Exactly "start" runs the progress
        /// bar; any other string stops it.
        /// </summary>
        private void startStopProgress(string myAction)
        {
            if (myAction == "start")
            {
                runProgessbar();
                return;
            }
            stopProgressbar();
        }

        /// <summary>
        /// Reads the raw duty for the given source through a new CWMI instance, then scales it by
        /// 100/229 with integer division. For example, 229 gives 100, 115 gives 50 (11500/229 =
        /// 50.2) and 255 gives 111. A NONE source leaves the byte unread but still scales it.
        /// </summary>
        private void GetFanDuty(ComHeader.ENUM_FAN_DUTY fanDuty, ref byte duty)
        {
            CWMI wmi = new CWMI();
            switch (fanDuty)
            {
                case ComHeader.ENUM_FAN_DUTY.CPU:
                    wmi.getCPUFanDuty(ref duty);
                    break;
                case ComHeader.ENUM_FAN_DUTY.GPU:
                    wmi.getGPUFanDuty(ref duty);
                    break;
                case ComHeader.ENUM_FAN_DUTY.FAN3:
                    wmi.getFan3Duty(ref duty);
                    break;
                case ComHeader.ENUM_FAN_DUTY.FAN4:
                    wmi.getFan4Duty(ref duty);
                    break;
            }
            duty = (byte)(duty * 100 / 229);
        }

        /// <summary>
        /// Polls fan duties every 3 seconds and writes them to the fan text boxes. When a fan
        /// shares its source with an earlier fan, the earlier reading is reused instead of making
        /// another WMI call. Any exception is swallowed, so a failed read leaves the previous text
        /// in place.
        /// </summary>
        private void _Fantimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // 255 marks a slot that was not read this tick; slots are filled only for fans
                // whose source is not NONE.
                byte[] duties = new byte[] { 255, 255, 255, 255 };
                // The three X16 model names switch fans 3 and 4 to values derived from fans 1 and
                // 2 instead of their own readings.
                bool bX16 = (ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.X16_BKF) || (ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.X16_BSF) || (ComHeader.ComData.ModelName == ComHeader.ENUM_MODEL_NAME.X16_SAF);

                if (ComHeader.ComData.fanAssign.Fan1Duty != ComHeader.ENUM_FAN_DUTY.NONE)
                {
                    GetFanDuty(ComHeader.ComData.fanAssign.Fan1Duty, ref duties[0]);
                    txtFan1.Text = duties[0].ToString();
                }

                if (ComHeader.ComData.fanAssign.Fan2Duty != ComHeader.ENUM_FAN_DUTY.NONE)
                {
                    if (ComHeader.ComData.fanAssign.Fan2Duty == ComHeader.ComData.fanAssign.Fan1Duty)
                        duties[1] = duties[0];
                    else
                        GetFanDuty(ComHeader.ComData.fanAssign.Fan2Duty, ref duties[1]);
                    txtFan2.Text = duties[1].ToString();
                }

                if (ComHeader.ComData.fanAssign.Fan3Duty != ComHeader.ENUM_FAN_DUTY.NONE)
                {
                    if (bX16)
                    {
                        // X16 shows fan 3 as 80% of fan 1, rounded by Convert.ToInt32. For
                        // example, 53 gives 42.4, shown as 42. If fan 1 was not read, 255 gives
                        // 204.
                        double fan3 = duties[0] * 0.8;
                        txtFan3.Text = Convert.ToInt32(fan3).ToString();
                    }
                    else
                    {
                        // Sources are compared against fans 1 and 2 in order, so the first fan
                        // with the same source provides the value.
                        if (ComHeader.ComData.fanAssign.Fan3Duty == ComHeader.ComData.fanAssign.Fan1Duty)
                            duties[2] = duties[0];
                        else if (ComHeader.ComData.fanAssign.Fan3Duty == ComHeader.ComData.fanAssign.Fan2Duty)
                            duties[2] = duties[1];
                        else
                            GetFanDuty(ComHeader.ComData.fanAssign.Fan3Duty, ref duties[2]);
                        txtFan3.Text = duties[2].ToString();
                    }
                }

                if (ComHeader.ComData.fanAssign.Fan4Duty != ComHeader.ENUM_FAN_DUTY.NONE)
                {
                    if (bX16)
                    {
                        // Same derivation as fan 3, but from fan 2's duty. For example, 60 gives
                        // 48.
                        double fan4 = duties[1] * 0.8;
                        txtFan4.Text = Convert.ToInt32(fan4).ToString();
                    }
                    else
                    {
                        // Checks fans 1, 2 and 3 in that order for a shared source before making a
                        // fresh WMI read.
                        if (ComHeader.ComData.fanAssign.Fan4Duty == ComHeader.ComData.fanAssign.Fan1Duty)
                            duties[3] = duties[0];
                        else if (ComHeader.ComData.fanAssign.Fan4Duty == ComHeader.ComData.fanAssign.Fan2Duty)
                            duties[3] = duties[1];
                        else if (ComHeader.ComData.fanAssign.Fan4Duty == ComHeader.ComData.fanAssign.Fan3Duty)
                            duties[3] = duties[2];
                        else
                            GetFanDuty(ComHeader.ComData.fanAssign.Fan4Duty, ref duties[3]);
                        txtFan4.Text = duties[3].ToString();
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Rebuilds the merged dictionaries in a fixed order: the base UI style, then an optional
        /// culture style, then the language strings. Later dictionaries win on duplicate keys. It
        /// then refreshes every label, records the culture used in m_Lang, and on its first run can
        /// clear FirstTag.
        /// </summary>
        public void UICulture(string CurrentUICulture)
        {

            // In case we switch language later add language resource again
            Resources.MergedDictionaries.Clear();

            // Preload UI style
            ResourceDictionary uiDict = new ResourceDictionary();
            // Clearing first keeps repeated calls from stacking a second copy of each dictionary.
            uiDict.Source = new Uri("/ucNotebook;component/Styles/UIStyle.xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(uiDict);

            // Preload UI Language Style
            ResourceDictionary uiDict1 = new ResourceDictionary();
            // en-US has no separate style file; other cultures try UIStyle_<culture>.xaml.
            if (CurrentUICulture != "en-US")
            {
                try
                {
                    uiDict1.Source = new Uri("/ucNotebook;component/Styles/UIStyle_" + CurrentUICulture + ".xaml", UriKind.Relative);
                    this.Resources.MergedDictionaries.Add(uiDict1);
                }
                catch
                {
                    // If the culture style fails to load, the culture falls back to en-US, so the
                    // language dictionary and m_Lang below both use en-US.
                    CurrentUICulture = "en-US";
                }

            }

            // Preload Lang Resource
            ResourceDictionary langDict = new ResourceDictionary();
            langDict.Source = new Uri("/ucNotebook;component/Langs/" + CurrentUICulture + ".xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(langDict);

            // FindResource throws when a key is missing, so each language file must define every
            // key used here.
            btnGame.Content = this.FindResource("strFanGame") as String;
            btnEco.Content = this.FindResource("strFanECO") as String;
            btnNormal.Content = this.FindResource("strFanNormal") as String;
            btnTurbo.Content = this.FindResource("strFanTurbo") as String;
            btnCustom.Content = this.FindResource("strFanCustom1") as String;

            // Runs once: tooltips copy the button captions, and FirstTag is cleared. With AiNexus
            // this block never runs, FirstTag stays true, and FanSendStatus keeps sending the
            // offset codes 10–14.
            if (FirstTag && !ComHeader.ComData.NbCapabilities.AiNexus)
            {
                (ToolTipService.GetToolTip(btnGame) as ToolTip).Content = btnGame.Content;
                (ToolTipService.GetToolTip(btnTurbo) as ToolTip).Content = btnTurbo.Content;
                (ToolTipService.GetToolTip(btnCustom) as ToolTip).Content = btnCustom.Content;
                FirstTag = false;
            }

            // The mode caption follows currentMode; an unlisted mode leaves the previous text
            // unchanged.
            if (currentMode == FanMode.Game)
            {
                txtFanMode.Text = this.FindResource("strFanGame") as String;
            }
            else if (currentMode == FanMode.Eco)
            {
                txtFanMode.Text = this.FindResource("strFanECO") as String;
            }
            else if (currentMode == FanMode.Normal)
            {
                txtFanMode.Text = this.FindResource("strFanNormal") as String;
            }
            else if (currentMode == FanMode.Turbo)
            {
                txtFanMode.Text = this.FindResource("strFanTurbo") as String;
            }
            else if (currentMode == FanMode.Dynamic)
            {
                txtFanMode.Text = this.FindResource("strFanDynamic") as String;
            }
            else if (currentMode == FanMode.Fixed)
            {
                txtFanMode.Text = this.FindResource("strFanFixed") as String;
            }

            txtDuty.Text = this.FindResource("strDuty") as String;
            txtTemperature.Text = this.FindResource("strTemperature") as String;
            txtStatus.Text = this.FindResource("strFanStatus") as String;
            txtCPUTemperature.Text = this.FindResource("strTemperature1") as String;
            txtFan1Duty.Text = this.FindResource("strFan1Duty") as String;
            txtFan2Duty.Text = this.FindResource("strFan2Duty") as String;
            // Labels for fans 3 and 4 are set only when that many fans exist, which matches the
            // groups the constructor left visible.
            if (ComHeader.ComData.fanAssign.Fan_Number >= 3)
                txtFan3Duty.Text = this.FindResource("strFan3Duty") as String;
            if (ComHeader.ComData.fanAssign.Fan_Number >= 4)
                txtFan4Duty.Text = this.FindResource("strFan4Duty") as String;
            FixedBox.Content = this.FindResource("strFanFixed") as String;
            DynamicBox.Content = this.FindResource("strFanDynamic") as String;

            btnDefault.FuncText = this.FindResource("strDefault") as String;
            btnApply.FuncText = this.FindResource("strApply") as String;

            // Replaces the default English message through the AcMsg setter so bound text
            // refreshes; without AiNexus the default text stays.
            if (ComHeader.ComData.NbCapabilities.AiNexus)
            {
                AcMsg = this.FindResource("strInsertAcMsg") as String;
            }

            // Stores the culture actually loaded, after any fallback to en-US.
            m_Lang = CurrentUICulture;
        }
        public string m_Lang;
    }
}
