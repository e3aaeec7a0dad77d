/*
 * Wraps the slider mySlider and exposes an int dependency property for binding. Each of two public
 * methods reconfigures the slider's ticks: one sets an even spacing, and the other replaces it
 * with fixed stops on a 0 to 100 range.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ucNotebook.Global;
using System.Windows.Interop;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for GccSlider.xaml
    /// </summary>
    public partial class GccSlider : UserControl
    {
        public GccSlider()
        {
            InitializeComponent();
        }
       
        public void resetTipFrequency()
        {
            // Only the spacing between ticks changes here; range and snapping keep whatever values
            // they already have.
            this.mySlider.TickFrequency = 1 ;
        }

        public void resetTipFrequencyNew(int myValue)
        {
            // With snapping on and an explicit Ticks list, the thumb can rest only on 0, 30, 67 or
            // 100. For example, a drag released at 50 moves to 67, which is 17 away, rather than
            // to 30, which is 20 away.
            mySlider.IsSnapToTickEnabled = true;
            
                mySlider.Minimum = 0;
                mySlider.Maximum = 100;
                mySlider.Ticks = new DoubleCollection() { 0, 30, 67, 100 };
            
        }

        public static readonly DependencyProperty PackageFamilyNameProperty =
            DependencyProperty.Register("PackageFamilyName", typeof(int), typeof(GccSlider));

        public int PackageFamilyName
        {
            get { return (int)GetValue(PackageFamilyNameProperty); }
            set { SetValue(PackageFamilyNameProperty, value); }
        }

    }
}
