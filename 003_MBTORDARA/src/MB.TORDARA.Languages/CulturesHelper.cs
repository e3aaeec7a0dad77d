namespace MB.TORDARA.Languages
{
    using System;

    /// <summary>
    /// The texts of <see cref="ProfileComboBox"/>.
    /// </summary>
    public class ProfileComboString
    {
        public string Header { get; set; }

        public string Add { get; set; }

        public string Edit { get; set; }

        public string Export { get; set; }

        public string Import { get; set; }
    }

    /// <summary>
    /// The texts of the locales the hosts set; every locale has the English texts.
    /// </summary>
    public static class CulturesHelper
    {
        private static readonly string[] s_localeNames = { "en-US", "de-DE", "es-ES", "fr-FR", "ja-JP", "ko-KR", "ru-RU", "zh-TW", "zh-CN" };

        /// <summary>
        /// The texts of a locale; null for a locale not in the list.
        /// </summary>
        public static void GetText(string localeName, out ProfileComboString comboString)
        {
            comboString = null;
            if (Array.IndexOf(s_localeNames, localeName) < 0)
            {
                return;
            }

            comboString = new ProfileComboString()
            {
                Header = "Profiles",
                Add = "ADD...",
                Edit = "Edit",
                Export = "Export",
                Import = "Import"
            };
        }
    }
}
