namespace BraleLio
{
    /// <summary>
    /// ARGB 2.0 setting
    /// </summary>
    internal class ARGB20_Setting
    {
        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        public int Mode { get; set; }
        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        public int Color { get; set; }
        /// <summary>
        /// Gets or sets the sp lv.
        /// </summary>
        public int SpLv { get; set; }
        /// <summary>
        /// Gets or sets the bri lv.
        /// </summary>
        public int BriLv { get; set; }
    }

    /// <summary>
    /// ARGB 2.0 information
    /// </summary>
    internal class ARGB20_Infos
    {
        /// <summary>
        /// Gets or sets the SZ strip0 CFG.
        /// </summary>
        public string szStrip0Cfg { get; set; }
        /// <summary>
        /// Gets or sets the SZ strip1 CFG.
        /// </summary>
        public string szStrip1Cfg { get; set; }
        /// <summary>
        /// Gets or sets the SZ strip2 CFG.
        /// </summary>
        public string szStrip2Cfg { get; set; }
        /// <summary>
        /// Gets or sets the SZ strip3 CFG.
        /// </summary>
        public string szStrip3Cfg { get; set; }
        /// <summary>
        /// Gets or sets the SZ strip0 EFF CFG.
        /// </summary>
        public string szStrip0EffCfg { get; set; }
        /// <summary>
        /// Gets or sets the SZ strip1 EFF CFG.
        /// </summary>
        public string szStrip1EffCfg { get; set; }
        /// <summary>
        /// Gets or sets the SZ strip2 EFF CFG.
        /// </summary>
        public string szStrip2EffCfg { get; set; }
        /// <summary>
        /// Gets or sets the SZ strip3 EFF CFG.
        /// </summary>
        public string szStrip3EffCfg { get; set; }
        
        /// <summary>
        /// default constructor
        /// </summary>
        public ARGB20_Infos() : this("", "", "", "", "", "", "", "") { }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ARGB20_Infos"/> class.
        /// </summary>
        /// <param name="_strip0_cfg">The strip0 CFG.</param>
        /// <param name="_strip1_cfg">The strip1 CFG.</param>
        /// <param name="_strip2_cfg">The strip2 CFG.</param>
        /// <param name="_strip3_cfg">The strip3 CFG.</param>
        /// <param name="_strip0_eff_cfg">The strip0 EFF CFG.</param>
        /// <param name="_strip1_eff_cfg">The strip1 EFF CFG.</param>
        /// <param name="_strip2_eff_cfg">The strip2 EFF CFG.</param>
        /// <param name="_strip3_eff_cfg">The strip3 EFF CFG.</param>
        public ARGB20_Infos(string _strip0_cfg, string _strip1_cfg, string _strip2_cfg, string _strip3_cfg, 
                            string _strip0_eff_cfg, string _strip1_eff_cfg, string _strip2_eff_cfg, string _strip3_eff_cfg)
        {
            // The four strip configurations come first, then the four effect configurations. Every
            // parameter is a string, so a swapped argument still compiles.
            szStrip0Cfg = _strip0_cfg;
            szStrip1Cfg = _strip1_cfg;
            szStrip2Cfg = _strip2_cfg;
            szStrip3Cfg = _strip3_cfg;
            // The parameterless constructor passes empty strings, so a default-built instance has
            // no null fields. Assigning through the properties can still set null.
            szStrip0EffCfg = _strip0_eff_cfg;
            szStrip1EffCfg = _strip1_eff_cfg;
            szStrip2EffCfg = _strip2_eff_cfg;
            szStrip3EffCfg = _strip3_eff_cfg;
        }
    }

}
