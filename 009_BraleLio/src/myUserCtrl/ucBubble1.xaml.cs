using System.Windows;
using System.Windows.Controls;

namespace BraleLio.myUserCtrl
{
    /// <summary>
    /// Label bubble of a zone button whose layout puts it on top (bub_type "top").
    /// </summary>
    public partial class ucBubble1 : UserControl
    {
        public ucBubble1()
        {
            InitializeComponent();
        }

        /// <summary>Shows the zone's tag with the margins the layout gives around it.</summary>
        public void SetBubbleData(string tag, Thickness margin)
        {
            txblk_Tag.Text = tag;
            txblk_Tag.Margin = margin;
        }
    }
}
