namespace BraleLio
{
    /// <summary>
    /// LEDparameter of F2
    /// </summary>
    public class LEDParamF2
    {
        /// <summary>
        /// Gets or sets the led mode.
        /// </summary>
        public int ledMode { get; set; }
        /// <summary>
        /// Gets or sets the led color0.
        /// </summary>
        public int ledColor0 { get; set; }
        /// <summary>
        /// Gets or sets the led color1.
        /// </summary>
        public int ledColor1 { get; set; }
        /// <summary>
        /// Gets or sets the led color2.
        /// </summary>
        public int ledColor2 { get; set; }
        /// <summary>
        /// Gets or sets the speed level.
        /// </summary>
        public int spLv { get; set; }
        /// <summary>
        /// Gets or sets the brightness level.
        /// </summary>
        public int briLv { get; set; }
    }
}
