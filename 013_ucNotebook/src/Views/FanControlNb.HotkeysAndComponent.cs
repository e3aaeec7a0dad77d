using ComHeader;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Shapes;
using ucNotebook.Global;
using ucNotebook.Helper;
using ucNotebook.Model;
using ucNotebook.Service;
using ucNotebook.UserControls.FanControl;

namespace ucNotebook.Views
{
    public partial class FanControlNb : UserControl, INotifyPropertyChanged, IComponentConnector
    {
        private void WriteToRegistry()
        {
            int index = 0;
            Item seventhPoint = null;
            foreach (Item point in this.items)
            {
                if (index > 6)
                {
                    if (seventhPoint != null)
                    {
                        int duty = this.convertYback(seventhPoint.duty);
                        int temp = this.convertXback(seventhPoint.temp);
                        double scaledDuty = duty * 229 / 100;
                        if (scaledDuty > 229.0)
                        {
                            scaledDuty = 229.0;
                        }
                        Helpers.fanTableValues[index * 2] = (byte)temp;
                        Helpers.fanTableValues[index * 2 + 1] = (byte)scaledDuty;
                    }
                    else
                    {
                        int duty = this.convertYback(point.duty);
                        int temp = this.convertXback(point.temp);
                        double scaledDuty = duty * 229 / 100;
                        if (scaledDuty > 229.0)
                        {
                            scaledDuty = 229.0;
                        }
                        Helpers.fanTableValues[index * 2] = (byte)temp;
                        Helpers.fanTableValues[index * 2 + 1] = (byte)scaledDuty;
                    }
                }
                else
                {
                    if (index == 6)
                    {
                        seventhPoint = point;
                    }
                    int duty = this.convertYback(point.duty);
                    int temp = this.convertXback(point.temp);
                    double scaledDuty = duty * 229 / 100;
                    if (scaledDuty > 229.0)
                    {
                        scaledDuty = 229.0;
                    }
                    Helpers.fanTableValues[index * 2] = (byte)temp;
                    Helpers.fanTableValues[index * 2 + 1] = (byte)scaledDuty;
                }
                index++;
            }
            Helpers.WriteFanTableRegistry();
        }

        public void runProgessbar()
        {
            if (this.barThread == null)
            {
                this.gridProgress.Visibility = Visibility.Visible;
                this.gridProgress.Opacity = 1.0;
                this.barThread = new Thread(new ThreadStart(this.barThreadMain))
                {
                    Name = "MyGpuThread",
                    IsBackground = true
                };
                this.barThread.Start();
            }
        }

        public void stopProgressbar()
        {
            if (this.barThread != null)
            {
                this.barThread.Abort();
                this.barThread = null;
                base.Dispatcher.Invoke(delegate ()
                {
                    this.gridProgress.Visibility = Visibility.Collapsed;
                    this.gridProgress.Opacity = 0.0;
                    this.barCount = 0;
                });
            }
        }

        private void barThreadMain()
        {
            bool flag = false;
            while (!flag)
            {
                base.Dispatcher.Invoke(delegate ()
                {
                    try
                    {
                        string a = this.barCount.ToString();
                        if (a == "0")
                        {
                            this.bar0.Opacity = 1.0;
                            this.bar1.Opacity = 0.0;
                            this.bar2.Opacity = 0.0;
                        }
                        else
                        {
                            if (a == "1")
                            {
                                this.bar0.Opacity = 0.0;
                                this.bar1.Opacity = 1.0;
                                this.bar2.Opacity = 0.0;
                            }
                            else
                            {
                                if (a == "2")
                                {
                                    this.bar0.Opacity = 0.0;
                                    this.bar1.Opacity = 0.0;
                                    this.bar2.Opacity = 1.0;
                                }
                            }
                        }
                        this.barCount++;
                        if (this.barCount > 2)
                        {
                            this.barCount = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                    }
                });
                Thread.Sleep(200);
            }
        }

        public void TempertureChange(object sender, EventArgs e)
        {
            base.Dispatcher.Invoke(delegate ()
            {
                var array = (string[])sender;
                int cpuTemp;
                int gpuTemp = 0;
                int.TryParse(array[0], out cpuTemp);
                int.TryParse(array[1], out gpuTemp);
                if (cpuTemp >= gpuTemp)
                {
                    this.txtTemp.Text = array[0];
                }
                else
                {
                    this.txtTemp.Text = array[1];
                }
            });
        }

        public void Handle_Hokey_event()
        {
            Thread thread = new Thread(new ParameterizedThreadStart(this.Handle_Hokey_event));
            thread.Start();
            this.lstHotKeyThread.Add(thread);
        }

        public void Handle_Hokey_event(object obData)
        {
            bool flag = false;
            while (!flag)
            {
                for (int i = 0; i < this.lstHotKeyThread.Count; i++)
                {
                    if (Thread.CurrentThread == this.lstHotKeyThread[i])
                    {
                        if (i == 0)
                        {
                            flag = true;
                            break;
                        }
                        Thread.Sleep(300);
                    }
                }
            }
            if (this.power == 0 || (!ComHeader.ComData.NbCapabilities.AiNexus && this.power == 1))
            {
                base.Dispatcher.Invoke(delegate ()
                {
                    if (this.currentMode == FanMode.Dynamic)
                    {
                        this.btnGameClicked(this, new RoutedEventArgs());
                        Win32Call.SendMsgToOSDWnd(511U, 2214592516U, 2U);
                    }
                    else
                    {
                        if (this.currentMode == FanMode.Game)
                        {
                            this.EcoFanFunction();
                            Win32Call.SendMsgToOSDWnd(511U, 2214592516U, 0U);
                        }
                        else
                        {
                            if (this.currentMode == FanMode.Eco)
                            {
                                this.btnNormalClicked(this, new RoutedEventArgs());
                                Win32Call.SendMsgToOSDWnd(511U, 2214592516U, 1U);
                            }
                            else
                            {
                                if (this.currentMode == FanMode.Normal)
                                {
                                    this.btnTurboClicked(this, new RoutedEventArgs());
                                    Win32Call.SendMsgToOSDWnd(511U, 2214592516U, 5U);
                                }
                                else
                                {
                                    if (this.currentMode == FanMode.Turbo)
                                    {
                                        this.FixedBox_Click(this, new RoutedEventArgs());
                                        Win32Call.SendMsgToOSDWnd(511U, 2214592516U, 3U);
                                    }
                                    else
                                    {
                                        if (this.currentMode == FanMode.Fixed)
                                        {
                                            this.DynamicBox_Click(this, new RoutedEventArgs());
                                            Win32Call.SendMsgToOSDWnd(511U, 2214592516U, 4U);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    this.lstHotKeyThread.RemoveAt(0);
                });
            }
            else
            {
                if (ComHeader.ComData.NbCapabilities.AiNexus && this.power == 1)
                {
                    base.Dispatcher.Invoke(delegate ()
                    {
                        if (this.currentMode == FanMode.Normal)
                        {
                            this.EcoFanFunction();
                            Win32Call.SendMsgToOSDWnd(511U, 2214592516U, 0U);
                        }
                        else
                        {
                            if (this.currentMode == FanMode.Eco || this.currentMode == FanMode.Game || this.currentMode == FanMode.Turbo || this.currentMode == FanMode.Dynamic || this.currentMode == FanMode.Fixed)
                            {
                                this.btnNormalClicked(this, new RoutedEventArgs());
                                Win32Call.SendMsgToOSDWnd(511U, 2214592516U, 1U);
                            }
                        }
                        this.lstHotKeyThread.RemoveAt(0);
                    });
                }
            }
        }

        public void GpuStatusChange(object sender, EventArgs e)
        {
            base.Dispatcher.Invoke(delegate ()
            {
                if (ComHeader.ComData.NbCapabilities.AiNexus)
                {
                    uint gpuDegree = Boost.GetGpuDegree();
                    this.GpuActive = this.FanModeGate(this.GpuActive, gpuDegree);
                    this.GpuActiveBox.SelectedIndex = ((!this.GpuActive) ? 0 : 1);
                }
            });
        }

        public void DisabledAllResource()
        {
            if (this.GpuSensor != null)
            {
                this.GpuSensor.Stop();
                this.GpuSensor = null;
            }
            if (this._timer != null)
            {
                this._timer.Stop();
                this._timer = null;
            }
            if (this._Fantimer != null)
            {
                this._Fantimer.Stop();
                this._Fantimer = null;
            }
            if (this._timerInitDeepFan != null)
            {
                this._timerInitDeepFan.Stop();
                this._timerInitDeepFan = null;
            }
        }

        private bool FanModeGate(bool pre_acitve, uint val)
        {
            bool result = pre_acitve;
            int modeIndex = 0;
            int gpuDegree = Convert.ToInt32(val);
            switch (this.currentMode)
            {
                case FanMode.Eco:
                    modeIndex = 0;
                    break;
                case FanMode.Normal:
                case FanMode.Dynamic:
                case FanMode.Fixed:
                    modeIndex = 1;
                    break;
                case FanMode.Game:
                    modeIndex = 2;
                    break;
                case FanMode.Turbo:
                    modeIndex = 3;
                    break;
            }
            if (!pre_acitve)
            {
                if (gpuDegree >= this.PowerGate[modeIndex])
                {
                    result = true;
                }
            }
            else
            {
                if (pre_acitve)
                {
                    if (gpuDegree == 0)
                    {
                        result = false;
                    }
                    else
                    {
                        if (gpuDegree != 0 && gpuDegree < this.PowerGate[modeIndex])
                        {
                            result = false;
                        }
                    }
                }
            }
            return result;
        }

        private void GpuActiveBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.power == 0)
            {
                this.Gen2PerformanceSetting();
            }
        }

        private void EcoActiveBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.power == 1)
            {
                if (this.EcoActiveBox.SelectedIndex == 0)
                {
                    CPOWERAPI.SetEcoDcExtendBattery(false);
                }
                else
                {
                    if (this.EcoActiveBox.SelectedIndex == 1 && this.power == 1 && this.currentMode == FanMode.Eco)
                    {
                        CPOWERAPI.SetEcoDcExtendBattery(true);
                    }
                }
            }
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            bool contentLoaded = this._contentLoaded;
            if (!contentLoaded)
            {
                this._contentLoaded = true;
                Uri resourceLocator = new Uri("/ucNotebook;component/views/fancontrolnb.xaml", UriKind.Relative);
                Application.LoadComponent(this, resourceLocator);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        internal Delegate _CreateDelegate(Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.MyUserControl = (FanControlNb)target;
                    break;
                case 2:
                    this.wrap_game = (WrapPanel)target;
                    break;
                case 3:
                    this.btnGame = (Button)target;
                    this.btnGame.Click += this.btnGameClicked;
                    this.btnGame.MouseLeave += this.btnFan_MouseLeave;
                    this.btnGame.MouseEnter += this.btnFan_MouseEnter;
                    break;
                case 4:
                    this.wrap_eco = (WrapPanel)target;
                    break;
                case 5:
                    this.btnEco = (Button)target;
                    this.btnEco.Click += this.btnEcoClicked;
                    this.btnEco.MouseEnter += this.btnEco_MouseEnter;
                    this.btnEco.MouseLeave += this.btnEco_MouseLeave;
                    break;
                case 6:
                    this.wrap_normal = (WrapPanel)target;
                    break;
                case 7:
                    this.btnNormal = (Button)target;
                    this.btnNormal.Click += this.btnNormalClicked;
                    break;
                case 8:
                    this.wrap_turbo = (WrapPanel)target;
                    break;
                case 9:
                    this.btnTurbo = (Button)target;
                    this.btnTurbo.Click += this.btnTurboClicked;
                    this.btnTurbo.MouseLeave += this.btnFan_MouseLeave;
                    this.btnTurbo.MouseEnter += this.btnFan_MouseEnter;
                    break;
                case 10:
                    this.wrap_custom = (WrapPanel)target;
                    break;
                case 11:
                    this.btnCustom = (Button)target;
                    this.btnCustom.Click += this.btnCustomClicked;
                    this.btnCustom.MouseLeave += this.btnFan_MouseLeave;
                    this.btnCustom.MouseEnter += this.btnFan_MouseEnter;
                    break;
                case 12:
                    this.rgbGrid2 = (Canvas)target;
                    break;
                case 13:
                    this.rgbGrid = (Canvas)target;
                    break;
                case 14:
                    this.image = (Ellipse)target;
                    break;
                case 15:
                    this.image2 = (Ellipse)target;
                    break;
                case 16:
                    this.image3 = (Ellipse)target;
                    break;
                case 17:
                    this.image4 = (Ellipse)target;
                    break;
                case 18:
                    this.image5 = (Ellipse)target;
                    break;
                case 19:
                    this.image6 = (Ellipse)target;
                    break;
                case 20:
                    this.image7 = (Ellipse)target;
                    break;
                case 21:
                    this.image8 = (Ellipse)target;
                    break;
                case 22:
                    this.image9 = (Ellipse)target;
                    break;
                case 23:
                    this.image10 = (Ellipse)target;
                    break;
                case 24:
                    this.image11 = (Ellipse)target;
                    break;
                case 25:
                    this.image12 = (Ellipse)target;
                    break;
                case 26:
                    this.image13 = (Ellipse)target;
                    break;
                case 27:
                    this.image14 = (Ellipse)target;
                    break;
                case 28:
                    this.image15 = (Ellipse)target;
                    break;
                case 29:
                    this.image16 = (Ellipse)target;
                    break;
                case 30:
                    this.UcMyGpu = (UCdragCanvas_gpu)target;
                    break;
                case 31:
                    this.UcMyAeroVF = (UCdragCanvas_AeroVF)target;
                    break;
                case 32:
                    this.UcMyArousX5LX7LVF = (UCdragCanvas_X5LX7LVF)target;
                    break;
                case 33:
                    this.drawingLines = (Canvas)target;
                    break;
                case 34:
                    this.dragCanvas = (WPF.JoshSmith.Controls.DragCanvas)target;
                    break;
                case 35:
                    this.Level_1 = (Grid)target;
                    this.Level_1.MouseDown += this.L1_Selected;
                    this.Level_1.MouseUp += this.L1_Unselected;
                    break;
                case 36:
                    this.e1 = (Ellipse)target;
                    break;
                case 37:
                    this.Level_2 = (Grid)target;
                    this.Level_2.MouseDown += this.L2_Selected;
                    this.Level_2.MouseUp += this.L2_Unselected;
                    break;
                case 38:
                    this.e2 = (Ellipse)target;
                    break;
                case 39:
                    this.Level_3 = (Grid)target;
                    this.Level_3.MouseDown += this.L3_Selected;
                    this.Level_3.MouseUp += this.L3_Unselected;
                    break;
                case 40:
                    this.e3 = (Ellipse)target;
                    break;
                case 41:
                    this.Level_4 = (Grid)target;
                    this.Level_4.MouseDown += this.L4_Selected;
                    this.Level_4.MouseUp += this.L4_Unselected;
                    break;
                case 42:
                    this.e4 = (Ellipse)target;
                    break;
                case 43:
                    this.Level_5 = (Grid)target;
                    this.Level_5.MouseDown += this.L5_Selected;
                    this.Level_5.MouseUp += this.L5_Unselected;
                    break;
                case 44:
                    this.e5 = (Ellipse)target;
                    break;
                case 45:
                    this.Level_6 = (Grid)target;
                    this.Level_6.MouseDown += this.L6_Selected;
                    this.Level_6.MouseUp += this.L6_Unselected;
                    break;
                case 46:
                    this.e6 = (Ellipse)target;
                    break;
                case 47:
                    this.Level_7 = (Grid)target;
                    this.Level_7.MouseDown += this.L7_Selected;
                    this.Level_7.MouseUp += this.L7_Unselected;
                    break;
                case 48:
                    this.e7 = (Ellipse)target;
                    break;
                case 49:
                    this.Level_8 = (Grid)target;
                    this.Level_8.MouseDown += this.L8_Selected;
                    this.Level_8.MouseUp += this.L8_Unselected;
                    break;
                case 50:
                    this.e8 = (Ellipse)target;
                    break;
                case 51:
                    this.Level_9 = (Grid)target;
                    this.Level_9.MouseDown += this.L9_Selected;
                    this.Level_9.MouseUp += this.L9_Unselected;
                    break;
                case 52:
                    this.e9 = (Ellipse)target;
                    break;
                case 53:
                    this.Level_10 = (Grid)target;
                    this.Level_10.MouseDown += this.L10_Selected;
                    this.Level_10.MouseUp += this.L10_Unselected;
                    break;
                case 54:
                    this.e10 = (Ellipse)target;
                    break;
                case 55:
                    this.Level_11 = (Grid)target;
                    this.Level_11.MouseDown += this.L11_Selected;
                    this.Level_11.MouseUp += this.L11_Unselected;
                    break;
                case 56:
                    this.e11 = (Ellipse)target;
                    break;
                case 57:
                    this.Level_12 = (Grid)target;
                    this.Level_12.MouseDown += this.L12_Selected;
                    this.Level_12.MouseUp += this.L12_Unselected;
                    break;
                case 58:
                    this.e12 = (Ellipse)target;
                    break;
                case 59:
                    this.Level_13 = (Grid)target;
                    this.Level_13.MouseDown += this.L13_Selected;
                    this.Level_13.MouseUp += this.L13_Unselected;
                    break;
                case 60:
                    this.e13 = (Ellipse)target;
                    break;
                case 61:
                    this.Level_14 = (Grid)target;
                    this.Level_14.MouseDown += this.L14_Selected;
                    this.Level_14.MouseUp += this.L14_Unselected;
                    break;
                case 62:
                    this.e14 = (Ellipse)target;
                    break;
                case 63:
                    this.Level_15 = (Grid)target;
                    this.Level_15.MouseDown += this.L15_Selected;
                    this.Level_15.MouseUp += this.L15_Unselected;
                    break;
                case 64:
                    this.e15 = (Ellipse)target;
                    break;
                case 65:
                    this.Level_16 = (Grid)target;
                    this.Level_16.MouseDown += this.L16_Selected;
                    this.Level_16.MouseUp += this.L16_Unselected;
                    break;
                case 66:
                    this.e16 = (Ellipse)target;
                    break;
                case 67:
                    this.dragCanvas2 = (WPF.JoshSmith.Controls.DragCanvas)target;
                    break;
                case 68:
                    this.fixedLine = (Grid)target;
                    this.fixedLine.MouseUp += this.LY_Unselected;
                    break;
                case 69:
                    this.gridBlock = (Grid)target;
                    break;
                case 70:
                    this.gridProgress = (Grid)target;
                    break;
                case 71:
                    this.bar0 = (Ellipse)target;
                    break;
                case 72:
                    this.bar1 = (Ellipse)target;
                    break;
                case 73:
                    this.bar2 = (Ellipse)target;
                    break;
                case 74:
                    this.gridApply = (StackPanel)target;
                    break;
                case 75:
                    this.btnDefault = (FuncBtn1)target;
                    break;
                case 76:
                    this.btnApply = (FuncBtn1)target;
                    break;
                case 77:
                    this.mySelect = (Button)target;
                    break;
                case 78:
                    this.txtFanMode = (TextBlock)target;
                    break;
                case 79:
                    this.GpuActiveBox = (ComboBox)target;
                    this.GpuActiveBox.SelectionChanged += this.GpuActiveBox_SelectionChanged;
                    break;
                case 80:
                    this.EcoActiveBox = (ComboBox)target;
                    this.EcoActiveBox.SelectionChanged += this.EcoActiveBox_SelectionChanged;
                    break;
                case 81:
                    this.FixedBox = (CheckBox)target;
                    this.FixedBox.Click += this.FixedBox_Click;
                    break;
                case 82:
                    this.DynamicBox = (CheckBox)target;
                    this.DynamicBox.Click += this.DynamicBox_Click;
                    break;
                case 83:
                    this.txtDuty = (TextBlock)target;
                    break;
                case 84:
                    this.txtTemperature = (TextBlock)target;
                    break;
                case 85:
                    this.fixedDutyNot = (Grid)target;
                    break;
                case 86:
                    this.fixedDuty = (Grid)target;
                    break;
                case 87:
                    this.gridFanStatus = (Border)target;
                    break;
                case 88:
                    this.txtStatus = (TextBlock)target;
                    break;
                case 89:
                    this.txtCPUTemperature = (TextBlock)target;
                    break;
                case 90:
                    this.txtTemp = (TextBlock)target;
                    break;
                case 91:
                    this.txtFan1Duty = (TextBlock)target;
                    break;
                case 92:
                    this.txtFan1 = (TextBlock)target;
                    break;
                case 93:
                    this.txtFan2Duty = (TextBlock)target;
                    break;
                case 94:
                    this.txtFan2 = (TextBlock)target;
                    break;
                case 95:
                    this.Fan3Group = (DockPanel)target;
                    break;
                case 96:
                    this.txtFan3Duty = (TextBlock)target;
                    break;
                case 97:
                    this.txtFan3 = (TextBlock)target;
                    break;
                case 98:
                    this.Fan4Group = (DockPanel)target;
                    break;
                case 99:
                    this.txtFan4Duty = (TextBlock)target;
                    break;
                case 100:
                    this.txtFan4 = (TextBlock)target;
                    break;
                default:
                    this._contentLoaded = true;
                    break;
            }
        }

        public static readonly DependencyProperty fixedLineYProperty = DependencyProperty.Register("fixedLineY", typeof(int), typeof(FanControlNb), new PropertyMetadata(0));
    }
}
