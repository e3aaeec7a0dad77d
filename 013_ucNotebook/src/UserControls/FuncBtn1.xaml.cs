/*
 * Declares a Button subtype whose look is left to a style keyed by its own type, while it carries
 * three image slots and a caption as dependency properties so markup can bind and style them. Each
 * property starts as null. The accessors only read and write the property store.
 */
using System.Windows;
using System.Windows.Media;

namespace ucNotebook.UserControls
{
    public class FuncBtn1 : System.Windows.Controls.Button
    {

        //Image DependencyProperty
        public static readonly DependencyProperty ImageDefaultProperty = DependencyProperty.Register(
            "FuncImageDefault", //Property Name
            typeof(ImageSource), //Property Type
            typeof(FuncBtn1), //Parent-Type
            new System.Windows.UIPropertyMetadata(null));

        /// <summary>
        /// The registered name "FuncImageDefault" matches this wrapper's name, which XAML and
        /// bindings rely on. WPF can set the value through SetValue without calling this setter, so
        /// logic added to these accessors would be skipped.
        /// </summary>
        [System.ComponentModel.Description("The image displayed by the button")]
        [System.ComponentModel.Category("Common Properties")]
        public ImageSource FuncImageDefault
        {
            get
            {
                return (ImageSource)GetValue(ImageDefaultProperty);
            }
            set
            {
                SetValue(ImageDefaultProperty, value);
            }
        }

        //Image DependencyProperty
        public static readonly DependencyProperty ImageHoverProperty = DependencyProperty.Register(
            "FuncImageHover", //Property Name
            typeof(ImageSource), //Property Type
            typeof(FuncBtn1), //Parent-Type
            new System.Windows.UIPropertyMetadata(null));

        public ImageSource FuncImageHover
        {
            get
            {
                return (ImageSource)GetValue(ImageHoverProperty);
            }
            set
            {
                SetValue(ImageHoverProperty, value);
            }
        }



        /// <summary>
        /// Like the other image slots, this holds null until markup or code assigns an ImageSource.
        /// </summary>
        public static readonly DependencyProperty ImageClickProperty = DependencyProperty.Register(
            "FuncImageClick", //Property Name
            typeof(ImageSource), //Property Type
            typeof(FuncBtn1), //Parent-Type
            new System.Windows.UIPropertyMetadata(null));

        public ImageSource FuncImageClick
        {
            get
            {
                return (ImageSource)GetValue(ImageClickProperty);
            }
            set
            {
                SetValue(ImageClickProperty, value);
            }
        }


        //Text DependencyProperty
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "FuncText", //Property Name
            typeof(string), //Property Type
            typeof(FuncBtn1), //Parent-Type
            new System.Windows.UIPropertyMetadata(null));

        /// <summary>
        /// The caption stays null until it is set, so a template showing it shows nothing by
        /// default.
        /// </summary>
        [System.ComponentModel.Description("The text displayed by the button.")]
        [System.ComponentModel.Category("Common Properties")]
        public string FuncText
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        static FuncBtn1()
        {
            // Without this override, WPF would apply the plain Button style. With it, WPF resolves
            // the default style by the FuncBtn1 type key, and the template using the images and
            // text comes from that style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FuncBtn1), new FrameworkPropertyMetadata(typeof(FuncBtn1)));
        }

    }
}
