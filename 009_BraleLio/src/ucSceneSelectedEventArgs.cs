namespace BraleLio
{
    using System;
    /// <summary>
    /// Scene selected event arguments.
    /// </summary>
    public class ucSceneSelectedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the IDX of the scen.
        /// </summary>
        /// <value>
        /// The scen IDX.
        /// </value>
        public int ScenIdx { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ucSceneSelectedEventArgs"/> class.
        /// </summary>
        /// <param name="sIdx">IDX of the scen.</param>
        public ucSceneSelectedEventArgs(int sIdx)
        {
            // The index is stored as given, with no range check. Receivers must validate it
            // against their own scene list.
            ScenIdx = sIdx;
        }
    }
}
