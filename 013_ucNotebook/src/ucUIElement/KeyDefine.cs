namespace ucUIElement
{
    /// <summary>
    /// Message codes sent as decimal text through FusionEventAggregator.
    /// </summary>
    public static class KeyDefine
    {
        /// <summary>
        /// A display or lighting change the AI page handles; it listens for it under its own code
        /// (MsgEnum.AICenter).
        /// </summary>
        public const int LIGHT_CHANGED = (int)ucNotebook.Services.MsgEnum.AICenter;
    }
}
