namespace ucNotebook.Models
{
    /// <summary>
    /// The fan mode codes stored under FanMode and FanModeDC in the registry.
    /// </summary>
    public enum FanModeIndex
    {
        FanMode_Gaming = 1,
        FanMode_Eco = 2,
        FanMode_Normail = 3,
        FanMode_Turbo = 4,
        FanMode_CustomFixed = 5,
        FanMode_CustomDynamic = 6
    }
}
