namespace Norrano.EasyTune.Common.Overclock.Voltage.Rules
{
    using Norrano.EasyTune.Common;

    /// <summary>
    /// A voltage that depends on a mode setting (its ApplicationId4Relative) can be edited only
    /// while that mode is not at its first choice (Auto).
    /// </summary>
    public static class VoltageEditableRule
    {
        public static void Change(int modeApplicationId, string newParameter, ref ControlConfigDataCollection voltageConfigs)
        {
            ControlConfigData mode = null;

            foreach (ControlConfigData config in voltageConfigs)
            {
                if (config.ApplicationId == modeApplicationId)
                {
                    mode = config;
                }
            }
            if (mode == null)
            {
                return;
            }

            foreach (ControlConfigData config in voltageConfigs)
            {
                if (config.ApplicationId4Relative == modeApplicationId && config.ApplicationId != modeApplicationId)
                {
                    config.IsEditable = mode.IsEditable && mode.Parameters.IndexOf(newParameter) > 0;
                }
            }
        }
    }
}
