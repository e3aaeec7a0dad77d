/*
 * Hosts the speed slider markup and exposes one int dependency property, registered as
 * "PackageFamilyName2", for binding; the constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using ucNotebook.Global;
using System.Windows.Interop;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for GccSliderSpeed.xaml
    /// </summary>
    public partial class GccSliderSpeed : UserControl
    {
        public GccSliderSpeed()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The registered name matches the CLR wrapper below, which lets XAML bindings and styles
        /// find the property.
        /// </summary>
        public static readonly DependencyProperty PackageFamilyNameProperty2 =
          DependencyProperty.Register("PackageFamilyName2", typeof(int), typeof(GccSliderSpeed));

        public int PackageFamilyName2
        {
            get { return (int)GetValue(PackageFamilyNameProperty2); }
            set { SetValue(PackageFamilyNameProperty2, value); }
        }

    }
}
