namespace Norrano.SIV.UnifiedManagement.HardwareMonitor.Alert
{
    /// <summary>
    /// One line of the warning balloon: a sensor whose reading is outside its alert range.
    /// </summary>
    public class NotifyObject
    {
        public string Title { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Whether the alert beeps.
        /// </summary>
        public bool EnableAudio { get; set; }

        public override string ToString()
        {
            return string.Format("{0}: {1}", Title, Message);
        }
    }
}
