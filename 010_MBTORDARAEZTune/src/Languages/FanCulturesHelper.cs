/*
 * Looks up localized text for the warning dialogs shown when an export or import fails, reading it
 * from the resources visible to the given WPF control. Each method resolves the caption from the
 * same resource key and falls back to the English "Warning" when that lookup yields nothing
 * usable. It then reads the message text from a second key.
 */
#region

using System.Windows.Controls;

#endregion

namespace MB.TORDARA.EZTune.Languages
{
    public static class FanCulturesHelper
    {
        #region 錯誤通知訊息（單一controller支援）

        public static string Caption = "GCC";


        public static void GetErrorExportFailedText(UserControl obj,
            out string caption, out string messageBoxText)
        {
            caption = (string)obj.TryFindResource("PERFORMANCE_TITLE_WARNING");
            // TryFindResource returns null when the key is missing, so this check covers that case
            // as well as a blank string. A resource that is not a string would make the cast above
            // throw instead.
            if (string.IsNullOrEmpty(caption) || string.IsNullOrWhiteSpace(caption))
            {
                caption = "Warning";
            }

            // No fallback is applied here, so the caller receives null when the message key is not
            // found.
            messageBoxText = (string)obj.TryFindResource("ERROR_MESSAGE_EXPORT_FAILED");

        }
        public static void GetErrorImportFailedIncorrectFormatText(UserControl obj,
            out string caption, out string messageBoxText)
        {
            caption = (string)obj.TryFindResource("PERFORMANCE_TITLE_WARNING");
            if (string.IsNullOrEmpty(caption) || string.IsNullOrWhiteSpace(caption))
            {
                caption = "Warning";
            }

            messageBoxText = (string)obj.TryFindResource("ERROR_MESSAGE_IMPORT_FAILED_INCORRECT_FORMAT");

        }

        public static void GetErrorImportFailedIncompatibleText(UserControl obj,
            out string caption, out string messageBoxText)
        {
            caption = (string)obj.TryFindResource("PERFORMANCE_TITLE_WARNING");
            if (string.IsNullOrEmpty(caption) || string.IsNullOrWhiteSpace(caption))
            {
                caption = "Warning";
            }

            messageBoxText = (string)obj.TryFindResource("ERROR_MESSAGE_IMPORT_FAILED_INCORRECT_FORMAT");

        }

        #endregion


    }
}
