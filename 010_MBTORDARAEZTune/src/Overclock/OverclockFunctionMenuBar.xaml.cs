/*
 * A WPF user control that shows up to four mutually exclusive toggle buttons and keeps them in
 * step with the FunctionValue dependency property. A button click parses the button's Tag as an
 * integer and assigns FunctionValue. The property callback then checks the matching button,
 * unchecks the rest and raises the bubbling SelectionChanged routed event with the old and new
 * values. FunctionFlags sets which buttons are visible. The remaining dependency properties only
 * carry the model text, its visibility and the button captions for binding.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MB.TORDARA.EZTune.Overclock
{
    /// <summary>
    /// 超频选择栏控件
    /// </summary>
    public partial class OverclockFunctionMenuBar : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public OverclockFunctionMenuBar()
        {
            InitializeComponent();

            // IsEnabled is set before the design-mode return, so the control is enabled in the
            // designer as well. Loaded and Unloaded are hooked only at run time, and both handlers
            // are empty.
            this.IsEnabled = true;
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // 控件加载
            this.Loaded += new RoutedEventHandler(OverclockFunctionMenuBar_Loaded);

            // 控件卸载
            this.Unloaded += new RoutedEventHandler(OverclockFunctionMenuBar_Unloaded);
        }

        /// <summary>
        /// 选项变更路由事件
        /// </summary>
        public event RoutedEventHandler SelectionChanged
        {
            add
            {
                // The handlers are stored in WPF's routed-event store through AddHandler, not in a
                // delegate field, so they also receive SelectionChanged from child elements as the
                // event bubbles.
                this.AddHandler(SelectionChangedEvent, value);
            }
            remove
            {
                this.RemoveHandler(SelectionChangedEvent, value);
            }
        }

        /// <summary>
        /// 选项变化路由事件
        /// </summary>
        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(OverclockFunctionMenuBar));

        /// <summary>
        /// 当前选中的功能
        /// </summary>
        public static readonly DependencyProperty FunctionValueProperty = DependencyProperty.Register("FunctionValue", typeof(OverclockFunctionTypes), typeof(OverclockFunctionMenuBar), new PropertyMetadata(OverclockFunctionTypes.Information, OnFunctionValuePropertyChanged));

        /// <summary>
        /// 指示显示哪些功能选项的标志, 可以使用或运算(|), 合并多个选项
        /// </summary>
        public static readonly DependencyProperty FunctionFlagsProperty = DependencyProperty.Register("FunctionFlags", typeof(OverclockFunctionTypes), typeof(OverclockFunctionMenuBar), new PropertyMetadata(OverclockFunctionTypes.Information|OverclockFunctionTypes.CPU|OverclockFunctionTypes.DDR, OnFunctionFlagsPropertyChanged));

        /// <summary>
        /// 当前系统型号
        /// </summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register("Model", typeof(string), typeof(OverclockFunctionMenuBar), new PropertyMetadata("N/A"));

        /// <summary>
        /// 当前系统型号是否可见
        /// </summary>
        public static readonly DependencyProperty ModelVisibilityProperty = DependencyProperty.Register("ModelVisibility", typeof(Visibility), typeof(OverclockFunctionMenuBar), new PropertyMetadata(Visibility.Hidden));

        /// <summary>
        /// “系统信息”文本
        /// </summary>
        public static readonly DependencyProperty SystemInfoToggleButtonContentProperty = DependencyProperty.Register("SystemInfoToggleButtonContent", typeof(string), typeof(OverclockFunctionMenuBar), new PropertyMetadata("System Info"));

        /// <summary>
        /// “处理器自定义”文本
        /// </summary>
        public static readonly DependencyProperty CpuCustomModeToggleButtonContentProperty = DependencyProperty.Register("CpuCustomModeToggleButtonContent", typeof(string), typeof(OverclockFunctionMenuBar), new PropertyMetadata("CPU"));

        /// <summary>
        /// “内存自定义”文本
        /// </summary>
        public static readonly DependencyProperty DdrCustomModeToggleButtonContentProperty = DependencyProperty.Register("DdrCustomModeToggleButtonContent", typeof(string), typeof(OverclockFunctionMenuBar), new PropertyMetadata("DDR"));

        /// <summary>
        /// “系统提示”文本
        /// </summary>
        public static readonly DependencyProperty SystemAlertToggleButtonContentProperty = DependencyProperty.Register("SystemAlertToggleButtonContent", typeof(string), typeof(OverclockFunctionMenuBar), new PropertyMetadata("System Alert"));

        /// <summary>
        /// 当前选中的功能
        /// </summary>
        public OverclockFunctionTypes FunctionValue
        {
            get
            {
                // Setting FunctionValue runs OnFunctionValuePropertyChanged only when the value
                // actually changes, so assigning the current value again raises no
                // SelectionChanged.
                return (OverclockFunctionTypes)GetValue(FunctionValueProperty);
            }
            set
            {
                SetValue(FunctionValueProperty, value);
            }
        }

        /// <summary>
        /// 指示显示哪些功能选项的标志, 可以使用或运算(| )合并多个选项
        /// </summary>
        public OverclockFunctionTypes FunctionFlags
        {
            get
            {
                // Flags can be combined, for example Information|CPU|DDR shows three buttons and
                // hides Alert. A change runs OnFunctionFlagsPropertyChanged.
                return (OverclockFunctionTypes)GetValue(FunctionFlagsProperty);
            }
            set
            {
                SetValue(FunctionFlagsProperty, value);
            }
        }

        /// <summary>
        /// 当前系统型号
        /// </summary>
        public string Model
        {
            get
            {
                return (string)GetValue(ModelProperty);
            }
            set
            {
                SetValue(ModelProperty, value);
            }
        }

        /// <summary>
        /// 当前系统型号是否可见
        /// </summary>
        public Visibility ModelVisibility
        {
            get
            {
                return (Visibility)GetValue(ModelVisibilityProperty);
            }
            set
            {
                SetValue(ModelVisibilityProperty, value);
            }
        }

        /// <summary>
        /// “系统信息”文本
        /// </summary>
        public string SystemInfoToggleButtonContent
        {
            get
            {
                return (string)GetValue(SystemInfoToggleButtonContentProperty);
            }
            set
            {
                SetValue(SystemInfoToggleButtonContentProperty, value);
            }
        }
         
        /// <summary>
        /// “处理器自定义”文本
        /// </summary>
        public string CpuCustomModeToggleButtonContent
        {
            get
            {
                return (string)GetValue(CpuCustomModeToggleButtonContentProperty);
            }
            set
            {
                SetValue(CpuCustomModeToggleButtonContentProperty, value);
            }
        }

        /// <summary>
        /// “内存自定义”文本
        /// </summary>
        public string DdrCustomModeToggleButtonContent
        {
            get
            {
                return (string)GetValue(DdrCustomModeToggleButtonContentProperty);
            }
            set
            {
                SetValue(DdrCustomModeToggleButtonContentProperty, value);
            }
        }

        /// <summary>
        /// “系统提示”文本
        /// </summary>
        public string SystemAlertToggleButtonContent
        {
            get
            {
                return (string)GetValue(SystemAlertToggleButtonContentProperty);
            }
            set
            {
                SetValue(SystemAlertToggleButtonContentProperty, value);
            }
        }

        /// <summary>
        /// 选中功能变更
        /// </summary>
        /// <param name="newValue">新的功能</param>
        /// <param name="oldValue">旧的功能</param>
        internal void OnFunctionValueChanged(OverclockFunctionTypes newValue, OverclockFunctionTypes oldValue)
        {
            // The args are RoutedPropertyChangedEventArgs, so a handler declared as
            // RoutedEventHandler can cast e to read OldValue and NewValue.
            RoutedPropertyChangedEventArgs<OverclockFunctionTypes> args = new RoutedPropertyChangedEventArgs<OverclockFunctionTypes>(oldValue, newValue, OverclockFunctionMenuBar.SelectionChangedEvent);
            this.RaiseEvent(args);
        }
 
        /// <summary>
        /// 选中功能属性值变更函数
        /// </summary>
        /// <param name="newArgs">新值</param>
        /// <param name="oldArgs">旧值</param>
        /// <returns>处理成功->true, 否则->false</returns>
        private bool HandleOnFunctionValuePropertyChanged(OverclockFunctionTypes newArgs, OverclockFunctionTypes oldArgs)
        {
            // Always returns true. FunctionFlags is not consulted, so a value whose button is
            // hidden is still accepted and checked.
            bool bRet = true;

            // Only the four single values count. A combined value such as CPU|DDR, or None, goes
            // to the else branch instead.
            if(newArgs == OverclockFunctionTypes.Information
                || newArgs==OverclockFunctionTypes.CPU
                || newArgs == OverclockFunctionTypes.DDR
                ||newArgs == OverclockFunctionTypes.Alert
                )
            {
                if (!this.IsEnabled)
                {
                    this.IsEnabled = true;
                }

                // Exactly one button ends up checked, which keeps the buttons mutually exclusive
                // whether the change came from a click or from code.
                this.SystemInfoToggleButton.IsChecked = (newArgs == OverclockFunctionTypes.Information);
                this.CpuCustomModeToggleButton.IsChecked = (newArgs == OverclockFunctionTypes.CPU);
                this.DdrCustomModeToggleButton.IsChecked = (newArgs == OverclockFunctionTypes.DDR);
                this.SystemAlertToggleButton.IsChecked = (newArgs == OverclockFunctionTypes.Alert);

                this.OnFunctionValueChanged(newArgs, oldArgs);
            }
            else
            {
                // An unsupported value disables the whole bar, checks no buttons and raises no
                // event. The next supported value enables it again.
                this.IsEnabled = false;
            }

            return bRet;
        }

        /// <summary>
        /// 功能标志值变更函数
        /// </summary>
        /// <param name="newArgs">新值</param>
        /// <returns>处理成功->true, 否则->false</returns>
        private bool HandleOnFunctionFlagsPropertyChanged(OverclockFunctionTypes newArgs)
        {
            // None disables the bar. A later non-None value makes buttons visible again but does
            // not enable the bar; only a supported FunctionValue change does that.
            bool bRet = true;

            if (newArgs==OverclockFunctionTypes.None)
            {
                if (this.IsEnabled)
                {
                    this.IsEnabled = false;
                }
            }

            // Each button is Visible when its flag is set and Collapsed otherwise. For example,
            // Information|Alert shows the first and last buttons and collapses CPU and DDR.
            this.SystemInfoToggleButton.Visibility = newArgs.HasFlag(OverclockFunctionTypes.Information) ? Visibility.Visible : Visibility.Collapsed;
            this.CpuCustomModeToggleButton.Visibility = newArgs.HasFlag(OverclockFunctionTypes.CPU) ? Visibility.Visible : Visibility.Collapsed;
            this.DdrCustomModeToggleButton.Visibility = newArgs.HasFlag(OverclockFunctionTypes.DDR) ? Visibility.Visible : Visibility.Collapsed;
            this.SystemAlertToggleButton.Visibility = newArgs.HasFlag(OverclockFunctionTypes.Alert) ? Visibility.Visible : Visibility.Collapsed;

            return bRet;
        }

        /// <summary>
        /// 控件加载
        /// </summary>
        /// <param name="sender">消息发送者, 即XAML的控件名</param>
        /// <param name="e">路由事件参数</param>
        private void OverclockFunctionMenuBar_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 控件卸载
        /// </summary>
        /// <param name="sender">消息发送者, 即XAML的控件名</param>
        /// <param name="e">路由事件参数</param>
        private void OverclockFunctionMenuBar_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 点击选择超频功能
        /// </summary>
        /// <param name="sender">事件发送者, 即按钮控件名</param>
        /// <param name="e">路由事件参数</param>
        private void FunctionSelectionToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // This is shared by all four buttons; the sender and its Tag identify which function
            // was chosen.
            ToggleButton targetSelectButton = null;
            OverclockFunctionTypes targetValue = OverclockFunctionTypes.None;
            string targetTagValue = string.Empty;
            int parseResult = 0;

            // 可见性
            if (this.Visibility != Visibility.Visible)
            {
                // Clicks are ignored unless the bar itself is Visible; a Hidden or Collapsed bar
                // leaves FunctionValue unchanged.
                return;
            }

            targetSelectButton = sender as ToggleButton;
            if (targetSelectButton==null)
            {
                return;
            }

            // *** 按钮为抬起状态, 将其保持为按下(不允许取消按下)
            if (targetSelectButton.IsChecked == false)
            {
                // A click on the already-checked button has just unchecked it. Re-checking and
                // returning keeps one button pressed and sends no repeat selection.
                targetSelectButton.IsChecked = true;
                return;
            }

            try
            {
                // The Tag must be a string holding the integer value of an OverclockFunctionTypes
                // member. A non-string Tag makes the cast throw, and the catch turns that into no
                // change. Blank or non-numeric text is skipped.
                targetTagValue = (string)targetSelectButton.Tag;
                if (!string.IsNullOrEmpty(targetTagValue) && !string.IsNullOrWhiteSpace(targetTagValue))
                {
                    if(int.TryParse(targetTagValue, out parseResult))
                    {
                        // Any parsed integer is cast, even one outside the enum; the value handler
                        // then treats such a value as unsupported and disables the bar.
                        targetValue = (OverclockFunctionTypes)parseResult;

                        // 超频功能
                        this.FunctionValue = targetValue;
                    }
                }
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        /// <summary>
        /// 当前选中的功能
        /// </summary>
        /// <param name="obj">控件依赖对象</param>
        /// <param name="args">依赖项属性更改事件参数</param>
        private static void OnFunctionValuePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockFunctionMenuBar currentControl = null;
            OverclockFunctionTypes newArgs = OverclockFunctionTypes.None;
            OverclockFunctionTypes oldArgs = OverclockFunctionTypes.None;

            // The callback is static and shared by every instance, so the sender must be cast back
            // to reach this instance's buttons.
            currentControl = obj as OverclockFunctionMenuBar;
            if(currentControl==null)
            {
                return;
            }

            // Any exception from the casts or the handler is swallowed, so a failing update leaves
            // the buttons as they were and does not propagate to the setter.
            try
            {
                // 取值
                newArgs = (OverclockFunctionTypes)args.NewValue;
                oldArgs = (OverclockFunctionTypes)args.OldValue;
                currentControl.HandleOnFunctionValuePropertyChanged(newArgs, oldArgs);
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        /// <summary>
        /// 功能标志发生变化
        /// </summary>
        /// <param name="obj">控件依赖对象</param>
        /// <param name="args">依赖项属性更改事件参数</param>
        private static void OnFunctionFlagsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockFunctionMenuBar currentControl = null;
            OverclockFunctionTypes newArgs = OverclockFunctionTypes.None;
            
            currentControl = obj as OverclockFunctionMenuBar;
            if (currentControl == null)
            {
                return;
            }

            try
            {
                // NewValue is the full flags value just assigned; the old flags are not needed,
                // because every button's visibility is recomputed.
                newArgs = (OverclockFunctionTypes)args.NewValue;
                currentControl.HandleOnFunctionFlagsPropertyChanged(newArgs);
            }
            catch (Exception)
            {
                // do nothing
            }
        }
    }
}
