namespace BraleLio
{
    /// <summary>
    /// Profile format
    /// </summary>
    public class ProfileFormat
    {
        /// <summary>
        /// Gets or sets the wave mode.
        /// </summary>
        /// <value>
        /// The wave mode.
        /// </value>
        public int waveMode { get; set; }
        /// <summary>
        /// Gets or sets the led mode.
        /// </summary>
        /// <value>
        /// The led mode.
        /// </value>
        public int ledMode { get; set; }
        /// <summary>
        /// Gets or sets the led color0.
        /// </summary>
        /// <value>
        /// The led color0.
        /// </value>
        public int ledColor0 { get; set; }
        /// <summary>
        /// Gets or sets the led color1.
        /// </summary>
        /// <value>
        /// The led color1.
        /// </value>
        public int ledColor1 { get; set; }
        /// <summary>
        /// Gets or sets the led color2.
        /// </summary>
        /// <value>
        /// The led color2.
        /// </value>
        public int ledColor2 { get; set; }
        /// <summary>
        /// Gets or sets the speed level.
        /// </summary>
        /// <value>
        /// The speed level.
        /// </value>
        public int spLv { get; set; }
        /// <summary>
        /// Gets or sets the bri level.
        /// </summary>
        /// <value>
        /// The bri level.
        /// </value>
        public int briLv { get; set; }
        /// <summary>
        /// Gets or sets the ph0 configuration.
        /// </summary>
        /// <value>
        /// The ph0 configuration.
        /// </value>
        public string DPh0_Cfg { get; set; }
        /// <summary>
        /// Gets or sets the ph1 configuration.
        /// </summary>
        /// <value>
        /// The ph1 configuration.
        /// </value>
        public string DPh1_Cfg { get; set; }
        /// <summary>
        /// Gets or sets the ph2 configuration.
        /// </summary>
        /// <value>
        /// The ph2 configuration.
        /// </value>
        public string DPh2_Cfg { get; set; }
        /// <summary>
        /// Gets or sets the ph3 configuration.
        /// </summary>
        /// <value>
        /// The ph3 configuration.
        /// </value>
        public string DPh3_Cfg { get; set; }
        /// <summary>
        /// Gets or sets the ph0 setting.
        /// </summary>
        /// <value>
        /// The ph0 setting.
        /// </value>
        public string DPh0_Setting { get; set; }
        /// <summary>
        /// Gets or sets the ph1 setting.
        /// </summary>
        /// <value>
        /// The ph1 setting.
        /// </value>
        public string DPh1_Setting { get; set; }
        /// <summary>
        /// Gets or sets the ph2 setting.
        /// </summary>
        /// <value>
        /// The ph2 setting.
        /// </value>
        public string DPh2_Setting { get; set; }
        /// <summary>
        /// Gets or sets the ph3 setting.
        /// </summary>
        /// <value>
        /// The ph3 setting.
        /// </value>
        public string DPh3_Setting { get; set; }
    }
}
