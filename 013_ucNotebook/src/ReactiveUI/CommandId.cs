namespace ucNotebook.ReactiveUI
{
    /// <summary>
    /// Message codes sent as decimal text through FusionEventAggregator.
    /// </summary>
    public static class CommandId
    {
        /// <summary>
        /// The answer of the GPU usage dialogs, which the AI page reads under its code
        /// (Services.MsgEnum.AICenter).
        /// </summary>
        public const int Discrete_GPU_Power_saving_state = (int)ucNotebook.Services.MsgEnum.AICenter;
    }
}
