namespace Norrano.IC.Profile
{
    /// <summary>
    /// The application whose profiles a store keeps; each has its own profile folder.
    /// </summary>
    public enum ICAPPTypes
    {
        ARGB_LED,
        RGBFusion2,
        App_GBT_MonitorRGBLED,
        Performance,
        EasyTune,
        AppCenterAndSystemManagement
    }

    /// <summary>
    /// The format of a setting file written by <see cref="ICFunctionModePreference{T}"/>.
    /// </summary>
    public enum ICDataFormats
    {
        Xml,
        Json
    }

    /// <summary>
    /// Where a profile selection comes from.
    /// </summary>
    public enum ProfileStages
    {
        None,
        Normal,
        Import,
        ImportInternal,
        IndexChanged
    }
}
