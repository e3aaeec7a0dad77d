namespace ucNotebook
{
    /// <summary>
    /// The tabs of NB_Controler.xaml, by their index in tab_Main.
    /// </summary>
    public enum TABPage
    {
        General = 0,
        Performance = 1,
        FanControl = 2,
        RGBFusion = 3,
        Recovery = 4,
        KeyboardTool = 5,
        Macro = 6,
        AiCenter = 7
    }
}
