using System;
using System.Windows;
using System.Windows.Controls;

namespace ucNotebook
{
    /// <summary>
    /// The notebook's page in the host's settings: it restores the AI Boost modes and the AI power
    /// gear to their defaults; NB_Controler does the restoring when the events come.
    /// </summary>
    public partial class nbSetting : Page
    {
        public event EventHandler AiRestoreEvent;
        public event EventHandler AiPowerGearRestoreEvent;
        public string m_Lang = string.Empty;

        public nbSetting()
        {
            InitializeComponent();
            btnAiPowerGearRestore.Visibility = ComHeader.ComData.AiNexusValue != null ? Visibility.Visible : Visibility.Collapsed;
        }

        public void UICulture(string CurrentUICulture)
        {
            ResourceDictionary dict = new ResourceDictionary();
            try
            {
                dict.Source = new Uri("/ucNotebook;component/Langs/" + CurrentUICulture + ".xaml", UriKind.Relative);
            }
            catch
            {
                dict.Source = new Uri("/ucNotebook;component/Langs/en-US.xaml", UriKind.Relative);
            }
            Resources.MergedDictionaries.Clear();
            Resources.MergedDictionaries.Add(dict);
            m_Lang = CurrentUICulture;
            btnAiRestore.Content = FindResource("strSettingAiRestore");
            btnAiPowerGearRestore.Content = FindResource("strSettingAiPowerGearRestore");
        }

        private void btnAiRestore_Click(object sender, RoutedEventArgs e)
        {
            AiRestoreEvent?.Invoke(this, EventArgs.Empty);
        }

        private void btnAiPowerGearRestore_Click(object sender, RoutedEventArgs e)
        {
            AiPowerGearRestoreEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
