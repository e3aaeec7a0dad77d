// Stand-in for MahApps.Metro's RangeSlider (MahApps.Metro.Controls): a lower and an upper value
// between Minimum and Maximum, shown as two sliders, with an event when either changes.
namespace MahApps.Metro.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;

    public class RangeParameterChangedEventArgs : RoutedEventArgs
    {
        public RangeParameterChangedEventArgs(double oldValue, double newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public double OldValue { get; private set; }

        public double NewValue { get; private set; }
    }

    /// <summary>
    /// Unlike MahApps, where RangeSlider derives from RangeBase and has one track with two thumbs,
    /// this stub is a UserControl holding two separate Slider controls bound to LowerValue and
    /// UpperValue.
    /// </summary>
    public class RangeSlider : UserControl
    {
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(RangeSlider), new PropertyMetadata(0.0));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(RangeSlider), new PropertyMetadata(100.0));

        /// <summary>
        /// This stub registers no coerce callback, so LowerValue and UpperValue are not kept
        /// between Minimum and Maximum as they are in MahApps.
        /// </summary>
        public static readonly DependencyProperty LowerValueProperty =
            DependencyProperty.Register("LowerValue", typeof(double), typeof(RangeSlider),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RangeSlider)d).OnLowerValueChanged(e)));

        public static readonly DependencyProperty UpperValueProperty =
            DependencyProperty.Register("UpperValue", typeof(double), typeof(RangeSlider),
                new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RangeSlider)d).OnUpperValueChanged(e)));

        public RangeSlider()
        {
            StackPanel sliders = new StackPanel();

            sliders.Children.Add(NewSlider(LowerValueProperty));
            sliders.Children.Add(NewSlider(UpperValueProperty));
            Content = sliders;
        }

        public event EventHandler<RangeParameterChangedEventArgs> LowerValueChanged;

        public event EventHandler<RangeParameterChangedEventArgs> UpperValueChanged;

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double LowerValue
        {
            get { return (double)GetValue(LowerValueProperty); }
            set { SetValue(LowerValueProperty, value); }
        }

        public double UpperValue
        {
            get { return (double)GetValue(UpperValueProperty); }
            set { SetValue(UpperValueProperty, value); }
        }

        private Slider NewSlider(DependencyProperty valueProperty)
        {
            Slider slider = new Slider();

            slider.SetBinding(RangeBase.MinimumProperty, new Binding("Minimum") { Source = this });
            slider.SetBinding(RangeBase.MaximumProperty, new Binding("Maximum") { Source = this });
            slider.SetBinding(RangeBase.ValueProperty, new Binding(valueProperty.Name) { Source = this, Mode = BindingMode.TwoWay });
            return slider;
        }

        /// <summary>
        /// Raised once the change has reached the bindings, so a handler reads the new value from the bound item.
        /// </summary>
        private void Raise(EventHandler<RangeParameterChangedEventArgs> handler, DependencyPropertyChangedEventArgs e)
        {
            // The event is queued on the dispatcher, so it fires after the setter has returned,
            // not during the change as MahApps raises it.
            Dispatcher.BeginInvoke(new Action(() => handler?.Invoke(this, new RangeParameterChangedEventArgs((double)e.OldValue, (double)e.NewValue))));
        }

        private void OnLowerValueChanged(DependencyPropertyChangedEventArgs e)
        {
            if (LowerValue > UpperValue)
            {
                UpperValue = LowerValue;
            }
            Raise(LowerValueChanged, e);
        }

        private void OnUpperValueChanged(DependencyPropertyChangedEventArgs e)
        {
            if (UpperValue < LowerValue)
            {
                LowerValue = UpperValue;
            }
            Raise(UpperValueChanged, e);
        }
    }
}
