/*
 * JSON body for the daily usage post; Function is always "GccUsage".
 */
namespace ucNotebook.Helper
{
    public class UsageRecord
    {
        #region to server
        public string Id { get; set; }

        public string Function = "GccUsage";

        public string TimeStamp { get; set; }
        #endregion
    }
}
