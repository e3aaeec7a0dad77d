/*
 * Shows a yes/no question in the user's language and hands the answer back as the dialog result.
 */
using System;
using System.Linq;
using System.Windows;

namespace BraleLio
{
    /// <summary>
    /// Asks before the calibration window is closed: true (yes) ends calibration, false keeps it.
    /// </summary>
    public partial class WarningWnd : Window
    {
        private string m_sCultrue = "";

        public WarningWnd(string sCultrue)
        {
            InitializeComponent();
            m_sCultrue = sCultrue;
            ApplyMultiLanguageResource();
        }

        private void ApplyMultiLanguageResource()
        {
            // en-US keeps the dictionary already merged from the XAML, so nothing is swapped.
            if (m_sCultrue == "en-US") return;

            try
            {
                // The culture's dictionary replaces the default one, which is found by its source
                // path regardless of case. If loading fails, the error is logged and the default
                // text stays.
                var currentResouce = Application.LoadComponent(new Uri("/BraleLio;component/Languages/StringResource." + m_sCultrue + ".xaml", UriKind.Relative)) as ResourceDictionary;
                var toDelete = Resources.MergedDictionaries.Where(item => item.Source.OriginalString.Equals("Languages/StringResource.xaml", StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                if (toDelete != null) Resources.MergedDictionaries.Remove(toDelete);
                Resources.MergedDictionaries.Add(currentResouce);
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex485]: ApplyMultiLanguageResource(), " + ex.Message, false);
            }
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog, and ShowDialog then
            // returns this value.
            this.DialogResult = true;
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
