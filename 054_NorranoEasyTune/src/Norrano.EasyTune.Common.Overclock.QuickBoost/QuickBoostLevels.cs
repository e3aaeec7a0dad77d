namespace Norrano.EasyTune.Common.Overclock.QuickBoost
{
    /// <summary>
    /// The preset performance levels of the engine's boost module.
    /// </summary>
    public enum QuickBoostLevels
    {
        None,
        Level1,
        Level2,
        Level4,
        OC,
        UserLevel
    }
}
