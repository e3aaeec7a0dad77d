/*
 * A header control that shows a strip number and an LED count; SetText writes both, appending "
 * PCS" to the count.
 */
using System.Windows;
using System.Windows.Controls;

namespace BraleLio.myUserCtrl
{
    /// <summary>
    /// ucTitle1.xaml 的互動邏輯
    /// </summary>
    public partial class ucTitle1 : UserControl
    {
        public ucTitle1()
        {
            InitializeComponent();
        }

        public void SetText(string snStrip,string nLeds)
        {
            txblk_Num.Text = snStrip;
            txblk_nLEDs.Text = nLeds + " PCS";
        }
    }
}
