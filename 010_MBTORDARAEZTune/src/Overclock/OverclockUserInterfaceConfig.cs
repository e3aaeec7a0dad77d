/*
 * Holds user interface preferences for the overclock screens, at present only the warning
 * settings, and builds the path of the preference file in the EZTune workspace directory. Equality
 * and cloning both delegate to WarningConfig.
 */
using System;
using System.IO;

namespace MB.TORDARA.EZTune.Overclock
{
    public class OverclockUserInterfaceConfig : IEquatable<OverclockUserInterfaceConfig>, ICloneable
    {
        public const string TXT_FILE_NAME = "mbeztUIPref.config";

        public OverclockUserInterfaceConfig()
        {
            WarningConfig = new OverclockWarningUserConfig();
        }

        public static string GetFilePath()
        {
            return Path.Combine(EZTuneWorkspace.GetDirectory(), TXT_FILE_NAME);
        }

        public OverclockWarningUserConfig WarningConfig { get; set; }

        /// <summary>
        /// Compares only WarningConfig; a null other throws NullReferenceException.
        /// </summary>
        public bool Equals(OverclockUserInterfaceConfig other)
        {
            var lowResult = false;

            if (!WarningConfig.Equals(other.WarningConfig))
            {
                return lowResult;
            }

            lowResult = true;

            return lowResult;
        }

        /// <summary>
        /// Clones WarningConfig through its own Clone instead of sharing the reference with this
        /// instance.
        /// </summary>
        public object Clone()
        {
            return new OverclockUserInterfaceConfig()
            {
                WarningConfig = (OverclockWarningUserConfig)WarningConfig.Clone()
            };
        }
    }
}
