using System;
using System.ComponentModel;

namespace Norrano.IC.Data
{
    /// <summary>
    /// The feature an IC library serves.
    /// </summary>
    public enum ICFeatureTypes
    {
        StorageSelection,
    }

    /// <summary>
    /// Names shared by the IC libraries in the replies they give the host.
    /// </summary>
    public static class ICGeneralStringValue
    {
        /// <summary>
        /// Key of the reply's Ext_Desp entry that holds the JSON <see cref="ICAsyncCompletedEventArgs"/>.
        /// </summary>
        public const string EVENT_ARGUMENTS = "EventArguments";
    }

    /// <summary>
    /// How one step of a feature ended: its step id, the feature and the exception, if any.
    /// </summary>
    public class ICAsyncCompletedEventArgs : AsyncCompletedEventArgs
    {
        public int StepId { get; private set; }

        public ICFeatureTypes FeatureSelection { get; private set; }

        public ICAsyncCompletedEventArgs(int stepId, ICFeatureTypes featureSelection, Exception error, object userState)
            : base(error, false, userState)
        {
            StepId = stepId;
            FeatureSelection = featureSelection;
        }
    }
}
