/*
 * Offers static entry points that check the input and forward it to the shared blacklist manager,
 * whose first use loads the blacklist file. A null or blank input returns None without touching
 * the manager. Otherwise the manager's flags are returned through the out parameter.
 */
#region


#endregion

namespace MB.TORDARA.EZTune.Overclock.BlackList
{
    internal class OverclockMbBlackListParsor
    {
        /// <summary>
        /// 檢查主機板等級是否有黑名單
        /// </summary>
        /// <param name="mbModelName">
        /// 不連動HST丟出來的主機板型號
        /// </param>
        /// <param name="disableFunctionFlags">
        /// 如果在黑名單內，會禁用哪些功能。
        /// </param>
        public static void Get(string mbModelName, out OverclockDisableFunctions disableFunctionFlags)
        {
            disableFunctionFlags = OverclockDisableFunctions.None;

            if (string.IsNullOrEmpty(mbModelName) || string.IsNullOrWhiteSpace(mbModelName))
            {
                return;
            }

            // Only motherboard-type entries are checked on this path; no CPU name is involved.
            OverclockMbBlackListManager.Instance.Analyze(mbModelName, out disableFunctionFlags);
        }

        /// <summary>
        /// 檢查主機板等級是否有黑名單
        /// </summary>
        /// <param name="mbDeviceInfo">
        /// 包含主機板型號以及CPU名稱的資訊
        /// </param>
        /// <param name="disableFunctionFlags">
        /// 如果在黑名單內，會禁用哪些功能。
        /// </param>
        public static void Get(OverclockMbDeviceInfo mbDeviceInfo, out OverclockDisableFunctions disableFunctionFlags)
        {
            disableFunctionFlags = OverclockDisableFunctions.None;
            if (mbDeviceInfo == null)
            {
                return;
            }

            // The manager also requires both the model and the CPU name to be non-blank and
            // returns None otherwise.
            OverclockMbBlackListManager.Instance.Analyze(mbDeviceInfo, out disableFunctionFlags);
        }

    }
}
