/*
 * Shows a modal notice, translated to the given culture, and returns the state of its
 * do-not-show-again check box as the dialog result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BraleLio
{
    /// <summary>
    /// Gen2WarningWnd.xaml 的互動邏輯
    /// </summary>
    public partial class Gen2WarningWnd : Window
    {
        private string m_sCultrue = "";

        public Gen2WarningWnd(string sCultrue)
        {
            InitializeComponent();

            /*
             * add switch language
             */
            m_sCultrue = sCultrue;
            ApplyMultiLanguageResource();
        }

        /// <summary>
        /// en-US keeps the default strings. Other cultures replace the default merged dictionary
        /// with StringResource.&lt;culture&gt;.xaml, and a load failure is only logged.
        /// </summary>
        private void ApplyMultiLanguageResource()
        {
            if (m_sCultrue == "en-US") return; // return - means "use default.xaml" already apply

            try
            {
                var currentResouce = Application.LoadComponent(new Uri("/BraleLio;component/Languages/StringResource." + m_sCultrue + ".xaml", UriKind.Relative)) as ResourceDictionary;
                var toDelete = Resources.MergedDictionaries.Where(item => item.Source.OriginalString.Equals("Languages/StringResource.xaml", StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                if (toDelete != null) Resources.MergedDictionaries.Remove(toDelete);// if use [default.xaml] by en-US
                Resources.MergedDictionaries.Add(currentResouce);
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex484]: ApplyMultiLanguageResource(), " + ex.Message, false);
            }
        }

        /// <summary>
        /// ShowDialog returns true only when the box is checked; with the box clear it returns
        /// false.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            bool bDontShowAgain = (DoNotShowAgainCheckBox.IsChecked == true);
            this.DialogResult = bDontShowAgain;
        }
    }
}
