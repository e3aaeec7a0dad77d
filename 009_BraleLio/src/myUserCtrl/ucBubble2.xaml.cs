using System.Windows;
using System.Windows.Controls;

namespace BraleLio.myUserCtrl
{
    /// <summary>
    /// Label bubble of a zone button placed beside it (any other bub_type).
    /// </summary>
    public partial class ucBubble2 : UserControl
    {
        public ucBubble2()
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
