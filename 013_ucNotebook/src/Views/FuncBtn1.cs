/*
 * Extends a WPF button with three image slots and a text value, stored as dependency properties so
 * that a style or template can bind to them by name; the control adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ucNotebook.Views
{
    public class FuncBtn1 : Button
    {
        /// <summary>
        /// The registered names match the CLR wrappers below, not these field names, so XAML and
        /// bindings use names such as FuncImageDefault. Each value is null until set.
        /// </summary>
        public static readonly DependencyProperty ImageDefaultProperty = DependencyProperty.Register("FuncImageDefault", typeof(ImageSource), typeof(FuncBtn1), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ImageHoverProperty = DependencyProperty.Register("FuncImageHover", typeof(ImageSource), typeof(FuncBtn1), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ImageClickProperty = DependencyProperty.Register("FuncImageClick", typeof(ImageSource), typeof(FuncBtn1), new UIPropertyMetadata(null));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("FuncText", typeof(string), typeof(FuncBtn1), new UIPropertyMetadata(null));

        static FuncBtn1()
        {
            // Makes WPF look up a default style keyed by the FuncBtn1 type instead of reusing
            // Button's, so the button's look comes from that style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FuncBtn1), new FrameworkPropertyMetadata(typeof(FuncBtn1)));
        }

        [System.ComponentModel.Description("The image displayed by the button"), System.ComponentModel.Category("Common Properties")]
        public ImageSource FuncImageDefault
        {
            // XAML and bindings call GetValue and SetValue directly, so extra logic added to these
            // wrappers would be skipped.
            get { return (ImageSource)GetValue(ImageDefaultProperty); }
            set { SetValue(ImageDefaultProperty, value); }
        }

        public ImageSource FuncImageHover
        {
            get { return (ImageSource)GetValue(ImageHoverProperty); }
            set { SetValue(ImageHoverProperty, value); }
        }

        public ImageSource FuncImageClick
        {
            get { return (ImageSource)GetValue(ImageClickProperty); }
            set { SetValue(ImageClickProperty, value); }
        }

        [System.ComponentModel.Description("The text displayed by the button."), System.ComponentModel.Category("Common Properties")]
        public string FuncText
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
