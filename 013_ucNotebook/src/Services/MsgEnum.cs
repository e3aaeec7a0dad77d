namespace ucNotebook.Services
{
    /// <summary>
    /// Message codes of the AI pages, sent as decimal text through FusionEventAggregator.
    /// </summary>
    public enum MsgEnum
    {
        AICenter = 1100
    }
}
