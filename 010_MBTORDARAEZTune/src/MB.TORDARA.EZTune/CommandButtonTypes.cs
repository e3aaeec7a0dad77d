namespace MB.TORDARA.EZTune
{
    /// <summary>
    /// The command that changed a panel's configuration.
    /// </summary>
    public enum CommandButtonTypes
    {
        None,
        Apply,
        Apply4SyncCurrentValue,
        Default,
        Reset,
        Export,
        ExportInternal,
        Import,
        ImportInternal
    }
}
