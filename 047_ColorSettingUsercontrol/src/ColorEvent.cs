/*
 * Carries a picked colour to event handlers: the delegate gets the sender and a ColorEvent whose
 * value cannot change after construction.
 */
using System;

namespace Color_Setting_Usercontrol
{
    public delegate void ColorChangeHandler(object sender, ColorEvent e);

    /// <summary>
    /// The colour picked, as 0xRRGGBB.
    /// </summary>
    public class ColorEvent : EventArgs
    {
        public ColorEvent(uint color_Value)
        {
            Color_Value = color_Value;
        }

        public uint Color_Value { get; private set; }
    }
}
