namespace ucNotebook.Service
{
    using System;

    /// <summary>
    /// Process-wide message relay with three string arguments. Publishers and subscribers only
    /// share this static field.
    /// </summary>
    public static partial class FusionEventAggregator
    {
        /// <summary>
        /// Public field, so assigning with = instead of += replaces every existing subscriber.
        /// </summary>
        public static Action<string,string,string> OnMessageTransmitted;

        public static void BroadCast(string message, string message2 = null, string message3 = null)
        {
            // Null while nobody has subscribed, and then the broadcast is dropped. Subscribers run
            // synchronously on the caller's thread.
            OnMessageTransmitted?.Invoke(message, message2, message3);
        }
    }
}
