namespace ucNotebook.Services
{
    /// <summary>
    /// Message codes of the AI pages, sent as decimal text through FusionEventAggregator. The
    /// General page sends AICenter as its ReportCommandId 20.
    /// </summary>
    public enum MsgEnum
    {
        AICenter = 20
    }
}
