/*
 * Builds localized warning texts for the overclock screens from the WPF resources reachable from a
 * given UserControl. The reboot and error getters read single keys with TryFindResource and fall
 * back to English text for the caption and, in the reboot case, for each message line.
 * GetMemoryIntegrityText collects its strings through CulturesHelper into a key-to-text table and
 * picks one of two layouts by how many entries that table holds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace MB.TORDARA.EZTune.Languages
{
    public static class OverclockCulturesHelper
    {
        /// <summary>
        /// Blank or whitespace resources are replaced by built-in English strings, and the two
        /// lines are joined with Environment.NewLine. Each cast to string throws if a key resolves
        /// to a resource that is not a string.
        /// </summary>
        public static void GetMemoryRebootText(UserControl obj, out string caption, out string messageBoxText)
        {
            string sTitle = String.Empty;
            string sMessage = String.Empty;

            messageBoxText = String.Empty;

            caption = (string)obj.TryFindResource("PERFORMANCE_TITLE_WARNING");
            if (String.IsNullOrEmpty(caption) == true || String.IsNullOrWhiteSpace(caption) == true)
            {
                caption = "Warning";
            }


            sTitle = (string)obj.TryFindResource("PERFORMANCE_MESSAGE_RESTART_SYSTEM_AFTER_OC");
            if (String.IsNullOrEmpty(sTitle) == true || String.IsNullOrWhiteSpace(sTitle) == true)
            {
                sTitle = "Applying this OC value requires a system restart, would you like to restart now?";
            }

            sMessage = (string)obj.TryFindResource("PERFORMANCE_MESSAGE_RESTART_SYSTEM_AFTER_OC2");
            if (String.IsNullOrEmpty(sMessage) == true || string.IsNullOrWhiteSpace(sMessage) == true)
            {
                sMessage = "Click Yes to restart now or No to manually restart later.";
            }

            messageBoxText = String.Format("{0}{1}{2}", sTitle, Environment.NewLine, sMessage);

            return;
        }

        /// <summary>
        /// Only the caption has a fallback; messageBoxText is null when the resource is not found.
        /// </summary>
        public static void GetErrorExportFailedText(UserControl obj, out string caption, out string messageBoxText)
        {
            caption = (string)obj.TryFindResource("PERFORMANCE_TITLE_WARNING");
            if (String.IsNullOrEmpty(caption) == true || String.IsNullOrWhiteSpace(caption) == true)
            {
                caption = "Warning";
            }

            messageBoxText = (string)obj.TryFindResource("ERROR_MESSAGE_EXPORT_FAILED");

            return;
        }

        public static void GetErrorImportFailedIncorrectFormatText(UserControl obj, out string caption, out string messageBoxText)
        {
            caption = (string)obj.TryFindResource("PERFORMANCE_TITLE_WARNING");
            if (String.IsNullOrEmpty(caption) == true || String.IsNullOrWhiteSpace(caption) == true)
            {
                caption = "Warning";
            }

            messageBoxText = (string)obj.TryFindResource("ERROR_MESSAGE_IMPORT_FAILED_INCORRECT_FORMAT");

            return;
        }

        public static void GetErrorImportFailedIncompatibleText(UserControl obj, out string caption, out string messageBoxText)
        {
            caption = (string)obj.TryFindResource("PERFORMANCE_TITLE_WARNING");
            if (String.IsNullOrEmpty(caption) == true || String.IsNullOrWhiteSpace(caption) == true)
            {
                caption = "Warning";
            }

            messageBoxText = (string)obj.TryFindResource("ERROR_MESSAGE_IMPORT_FAILED_INCORRECT_FORMAT");

            return;
        }

        /// <summary>
        /// Seven-key layout: Message joins the two memory integrity lines with a space, and a
        /// missing key adds an empty string, so a table lacking both gives a Message of a single
        /// space. LinkUrl and RebootText stay null when absent, and the Yes and No labels are added
        /// only when present.
        /// </summary>
        private static void ToMemoryIntegrityText(Dictionary<string, string> textTable, out MemoryIntegrityText displayComboText)
        {
            string itemID = null;
            string tempString = null;
            string title = String.Empty, message1 = String.Empty;

            displayComboText = null;
            if (textTable == null || textTable.Count == 0)
                return;

            displayComboText = new MemoryIntegrityText();

            itemID = "PERFORMANCE_TITLE_WARNING";
            if (textTable.TryGetValue(itemID, out tempString) == true)
                displayComboText.Title = tempString;

            itemID = "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY";
            if (textTable.TryGetValue(itemID, out tempString) == true)
                title = tempString;

            itemID = "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY1";
            if (textTable.TryGetValue(itemID, out tempString) == true)
                message1 = tempString;

            displayComboText.Message = String.Format("{0} {1}", title, message1);

            itemID = "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY2";
            if (textTable.TryGetValue(itemID, out tempString) == true)
                displayComboText.LinkUrl = tempString;

            itemID = "PERFORMANCE_MESSAGE_RESTART_SYSTEM_AFTER_DISABLE_MEMORY_INTEGRITY";
            if (textTable.TryGetValue(itemID, out tempString) == true)
                displayComboText.RebootText = tempString;

            itemID = "COMMON_YES";
            if (textTable.TryGetValue(itemID, out tempString) == true)
                displayComboText.ButtonTable.Add(MessageBoxResult.Yes, tempString);

            itemID = "COMMON_NO";
            if (textTable.TryGetValue(itemID, out tempString) == true)
                displayComboText.ButtonTable.Add(MessageBoxResult.No, tempString);

            return;
        }

        /// <summary>
        /// Five-key layout: Message is the PERFORMANCE_MESSAGE_MEMORY_INTEGRITY10 text followed by
        /// a line break, or null if that key is missing. No LinkUrl is set, and the reboot prompt
        /// comes from PERFORMANCE_MESSAGE_MEMORY_INTEGRITY11.
        /// </summary>
        private static void ToMemoryIntegrityTextEx(Dictionary<string, string> textTable, out MemoryIntegrityText displayComboText)
        {
            string itemID = null;
            string tempString = null;

            displayComboText = null;
            if (textTable == null || textTable.Count == 0)
                return;

            displayComboText = new MemoryIntegrityText();

            itemID = "PERFORMANCE_TITLE_WARNING";
            if (textTable.TryGetValue(itemID, out tempString) == true)
                displayComboText.Title = tempString;

            itemID = "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY10";
            if (textTable.TryGetValue(itemID, out tempString) == true)
                displayComboText.Message = String.Format("{0}{1}", tempString, Environment.NewLine);

            itemID = "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY11";
            if (textTable.TryGetValue(itemID, out tempString) == true)
                displayComboText.RebootText = tempString;

            itemID = "COMMON_YES";
            if (textTable.TryGetValue(itemID, out tempString) == true)
                displayComboText.ButtonTable.Add(MessageBoxResult.Yes, tempString);

            itemID = "COMMON_NO";
            if (textTable.TryGetValue(itemID, out tempString) == true)
                displayComboText.ButtonTable.Add(MessageBoxResult.No, tempString);

            return;
        }

        /// <summary>
        /// displayComboText stays null unless CulturesHelper puts exactly 7 or 5 entries into the
        /// table; 7 selects the layout with a link and 5 the one without. A table of 6 entries, for
        /// example, yields null.
        /// </summary>
        public static void GetMemoryIntegrityText(UserControl obj, out MemoryIntegrityText displayComboText)
        {
            Dictionary<string, string> textTable = null;
            displayComboText = null;

            textTable = new Dictionary<string, string>();
            CulturesHelper.GetMemoryIntegrityText(obj, ref textTable);

            if (textTable.Count == 7)
            {
                ToMemoryIntegrityText(textTable, out displayComboText);
            }
            else if(textTable.Count == 5)
            {
                ToMemoryIntegrityTextEx(textTable, out displayComboText);
            }
            
        }

        public static string Caption = "GCC";
    }
}
