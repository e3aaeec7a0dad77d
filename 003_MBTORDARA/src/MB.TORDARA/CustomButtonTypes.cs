namespace MB.TORDARA
{
    /// <summary>
    /// The command that opened the name editor of <see cref="ProfileComboBox"/> (None: it is closed).
    /// </summary>
    public enum CustomButtonTypes
    {
        None,
        Add,
        Edit,
        Export
    }
}
