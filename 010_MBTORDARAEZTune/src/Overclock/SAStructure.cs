/*
 * Builds the path of the "mb" folder under the EZTune workspace directory and, by default, creates
 * that folder if it is missing.
 */
namespace MB.TORDARA.EZTune.Overclock
{
    class SAStructure
    {
        public const string TXT_MB_SYS_ALERT_FOLDER_NAME = "mb";

        public static string GetSystemAlertDirectory(bool bCreateDirectoryIfNotExist = true)
        {
            string strSystemAlertDirectory = string.Empty;

            strSystemAlertDirectory = System.IO.Path.Combine(EZTuneWorkspace.GetDirectory(), TXT_MB_SYS_ALERT_FOLDER_NAME);

            if (!System.IO.Directory.Exists(strSystemAlertDirectory))
            {
                if (bCreateDirectoryIfNotExist)
                {
                    System.IO.Directory.CreateDirectory(strSystemAlertDirectory);
                }
            }
            // The path is returned even when the folder does not exist and creation was turned
            // off, so callers passing false must check for it themselves.
            return strSystemAlertDirectory;
        }
    }
}
