namespace ucNotebook.Helper
{
    /// <summary>
    /// The built-in panel: its name, whether it is the active output, the refresh rates it offers
    /// on mains and on battery, and the rates the user chose for each.
    /// </summary>
    public class PanelInfo
    {
        public string name;
        public bool bActive;
        public int ACFrequency;
        public int DCFrequency;
        public int UserACFeq;
        public int UserDCFeq;
    }

    /// <summary>
    /// What a power-source worker thread is handed: the new source (ComData.linePowerStatus) and
    /// which follow-ups it has to do.
    /// </summary>
    public class SetRefreshParameter
    {
        public int powerSource;
        public bool bBoost2p0;
        public bool bPowerGear;
        public bool bDynamicRate;
    }
}
