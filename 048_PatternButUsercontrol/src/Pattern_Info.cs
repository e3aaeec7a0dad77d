using System;

namespace Pattern_But_Usercontrol
{
    /// <summary>
    /// One effect button: its caption and the pattern number it stands for.
    /// </summary>
    public class Pattern_Info
    {
        public string PatternName { get; set; }
        public int PatternType { get; set; }
    }
}
