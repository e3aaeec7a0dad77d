/*
 * Holds the page's named elements as fields. IComponentConnector.Connect fills each one from its
 * connection id while InitializeComponent loads the XAML through Application.LoadComponent, so
 * none of them can be used before that call. Many are wired to their handlers at the same moment.
 * Code running on worker threads reaches them only through Dispatcher.Invoke.
 */
using System.Windows.Controls;
using System.Windows.Shapes;
using ucNotebook.UserControls.FanControl;
using WPF.JoshSmith.Controls;

namespace ucNotebook.Views
{
    /// <summary>
    /// The named elements of FanControlNb.xaml. FanControlNb.HotkeysAndComponent.cs holds the page's
    /// generated members (InitializeComponent, Connect), so the markup compiler's own copy is left out
    /// of the build (ucNotebook.csproj) and these fields stand in for the ones it declares.
    /// </summary>
    public partial class FanControlNb
    {
        /// <summary>
        /// InitializeComponent sets this before loading, so a second call loads nothing. Connect's
        /// default case also sets it for any unknown connection id.
        /// </summary>
        private bool _contentLoaded;
        internal FanControlNb MyUserControl;
        internal WrapPanel wrap_game;
        /// <summary>
        /// Its Click runs btnGameClicked, which the hotkey cycle also calls when the current mode
        /// is Dynamic.
        /// </summary>
        internal Button btnGame;
        internal WrapPanel wrap_eco;
        internal Button btnEco;
        internal WrapPanel wrap_normal;
        internal Button btnNormal;
        internal WrapPanel wrap_turbo;
        internal Button btnTurbo;
        internal WrapPanel wrap_custom;
        internal Button btnCustom;
        internal Canvas rgbGrid2;
        internal Canvas rgbGrid;
        internal Ellipse image;
        internal Ellipse image2;
        internal Ellipse image3;
        internal Ellipse image4;
        internal Ellipse image5;
        internal Ellipse image6;
        internal Ellipse image7;
        internal Ellipse image8;
        internal Ellipse image9;
        internal Ellipse image10;
        internal Ellipse image11;
        internal Ellipse image12;
        internal Ellipse image13;
        internal Ellipse image14;
        internal Ellipse image15;
        internal Ellipse image16;
        internal UCdragCanvas_gpu UcMyGpu;
        internal UCdragCanvas_AeroVF UcMyAeroVF;
        internal UCdragCanvas_X5LX7LVF UcMyArousX5LX7LVF;
        internal Canvas drawingLines;
        internal DragCanvas dragCanvas;
        /// <summary>
        /// Level_1 to Level_16 each get L{n}_Selected on MouseDown and L{n}_Unselected on MouseUp,
        /// and e1 to e16 are the ellipses paired with them.
        /// </summary>
        internal Grid Level_1;
        internal Ellipse e1;
        internal Grid Level_2;
        internal Ellipse e2;
        internal Grid Level_3;
        internal Ellipse e3;
        internal Grid Level_4;
        internal Ellipse e4;
        internal Grid Level_5;
        internal Ellipse e5;
        internal Grid Level_6;
        internal Ellipse e6;
        internal Grid Level_7;
        internal Ellipse e7;
        internal Grid Level_8;
        internal Ellipse e8;
        internal Grid Level_9;
        internal Ellipse e9;
        internal Grid Level_10;
        internal Ellipse e10;
        internal Grid Level_11;
        internal Ellipse e11;
        internal Grid Level_12;
        internal Ellipse e12;
        internal Grid Level_13;
        internal Ellipse e13;
        internal Grid Level_14;
        internal Ellipse e14;
        internal Grid Level_15;
        internal Ellipse e15;
        internal Grid Level_16;
        internal Ellipse e16;
        internal DragCanvas dragCanvas2;
        internal Grid fixedLine;
        internal Grid gridBlock;
        /// <summary>
        /// runProgessbar shows this grid and starts the background bar thread. stopProgressbar
        /// aborts that thread, then collapses the grid and resets barCount on the UI thread.
        /// </summary>
        internal Grid gridProgress;
        /// <summary>
        /// barThreadMain lights exactly one of bar0 to bar2 every 200 ms by cycling barCount
        /// through 0, 1 and 2. For example, a count of 2 shows bar2 and then wraps to 0.
        /// </summary>
        internal Ellipse bar0;
        internal Ellipse bar1;
        internal Ellipse bar2;
        internal StackPanel gridApply;
        internal FuncBtn1 btnDefault;
        internal FuncBtn1 btnApply;
        internal Button mySelect;
        internal TextBlock txtFanMode;
        /// <summary>
        /// GpuStatusChange sets index 1 when GpuActive is true. A selection change runs
        /// Gen2PerformanceSetting only when power is 0.
        /// </summary>
        internal ComboBox GpuActiveBox;
        /// <summary>
        /// When power is 1, index 0 turns SetEcoDcExtendBattery off, and index 1 turns it on only
        /// in Eco mode.
        /// </summary>
        internal ComboBox EcoActiveBox;
        internal CheckBox FixedBox;
        internal CheckBox DynamicBox;
        internal TextBlock txtDuty;
        internal TextBlock txtTemperature;
        internal Grid fixedDutyNot;
        internal Grid fixedDuty;
        internal Border gridFanStatus;
        internal TextBlock txtStatus;
        internal TextBlock txtCPUTemperature;
        /// <summary>
        /// TempertureChange shows the larger of the CPU and GPU strings, and a value that does not
        /// parse counts as 0.
        /// </summary>
        internal TextBlock txtTemp;
        internal TextBlock txtFan1Duty;
        internal TextBlock txtFan1;
        internal TextBlock txtFan2Duty;
        internal TextBlock txtFan2;
        internal DockPanel Fan3Group;
        internal TextBlock txtFan3Duty;
        internal TextBlock txtFan3;
        internal DockPanel Fan4Group;
        internal TextBlock txtFan4Duty;
        internal TextBlock txtFan4;
    }
}
