namespace Norrano.EasyTune.Common
{
    using Norrano.EasyTune.Common.Overclock.Memory;

    /// <summary>
    /// Brings new readings into the rows a panel shows, keeping the row objects the list is bound to.
    /// </summary>
    public static class OverclockSyncData
    {
        /// <summary>
        /// For each row of <paramref name="source"/>, the row of <paramref name="destination"/>
        /// with its group and application id gets its values, editability and the chosen
        /// positions (set, default); a row <paramref name="destination"/> lacks is added.
        /// </summary>
        public static void SyncIndex(ControlConfigDataCollection source, ControlConfigDataCollection destination, bool bSyncCurrentIndex, bool bSyncActiveIndex, bool bSyncDefaultIndex)
        {
            foreach (ControlConfigData row in source)
            {
                ControlConfigData target = null;

                foreach (ControlConfigData candidate in destination)
                {
                    if (candidate.Type == row.Type && candidate.ApplicationId == row.ApplicationId)
                    {
                        target = candidate;
                        break;
                    }
                }
                if (target == null)
                {
                    destination.Add((ControlConfigData)row.Clone());
                    continue;
                }
                target.Parameters = row.Parameters;
                target.IsEditable = row.IsEditable;
                if (bSyncActiveIndex)
                {
                    target.ActiveIndex = row.ActiveIndex;
                }
                if (bSyncDefaultIndex)
                {
                    target.DefaultIndex = row.DefaultIndex;
                }
                if (bSyncCurrentIndex)
                {
                    target.CurrentIndex = row.CurrentIndex;
                }
            }
        }

        /// <summary>
        /// The timing rows of <paramref name="destination"/> take the chosen positions of the rows
        /// of <paramref name="source"/> with the same register.
        /// </summary>
        public static void SyncIndex(ControlMemoryTimingConfigDataCollection source, ControlMemoryTimingConfigDataCollection destination)
        {
            foreach (ControlMemoryTimingConfigData row in source)
            {
                foreach (ControlMemoryTimingConfigData target in destination)
                {
                    if (target.Register == row.Register)
                    {
                        target.IsEditable = row.IsEditable;
                        target.CurrentIndex = row.CurrentIndex;
                        break;
                    }
                }
            }
        }
    }
}
