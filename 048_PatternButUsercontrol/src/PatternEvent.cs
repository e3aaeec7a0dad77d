using System;

namespace Pattern_But_Usercontrol
{
    public delegate void PatternChangeHandler(object sender, PatternEvent e);

    /// <summary>
    /// The pattern number of the button that was clicked.
    /// </summary>
    public class PatternEvent : EventArgs
    {
        public PatternEvent(int pattern_Type)
        {
            Pattern_Type = pattern_Type;
        }

        public int Pattern_Type { get; private set; }
    }
}
