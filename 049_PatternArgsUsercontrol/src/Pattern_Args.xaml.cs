using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace Pattern_Args_Usercontrol
{
    /// <summary>
    /// A captioned slider for one effect parameter (levels 0 to 4). ValueChanged is the inner
    /// slider's event, so a handler on this control gets it with this control as sender, also
    /// when Value is set from code.
    /// </summary>
    public partial class Pattern_Args : UserControl
    {
        public static readonly RoutedEvent ValueChangedEvent = RangeBase.ValueChangedEvent.AddOwner(typeof(Pattern_Args));

        public event RoutedPropertyChangedEventHandler<double> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private string locale_Name;

        public Pattern_Args()
        {
            InitializeComponent();
        }

        public double Value
        {
            get { return Args_Slider.Value; }
            set { Args_Slider.Value = value; }
        }

        /// <summary>
        /// Culture name such as "zh-CN" for the caption and value text.
        /// </summary>
        public string LocaleName
        {
            get { return locale_Name; }
            set
            {
                locale_Name = value;
                Language = XmlLanguage.GetLanguage(value);
            }
        }

        /// <summary>
        /// The caption is the ARGS_CAD that the Uid holds; without one, an S_ name is the speed.
        /// </summary>
        private void Pattern_Args_Loaded(object sender, RoutedEventArgs e)
        {
            ARGS_CAD cad;
            if (!Enum.TryParse(Uid, out cad))
                cad = Name.StartsWith("S", StringComparison.Ordinal) ? ARGS_CAD.Speed : ARGS_CAD.Brightness;
            Caption_Txt.Text = cad.ToString();
        }
    }
}
