using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ComHeader;
using KeyboardDomainLogic;
using ucNotebook.Helper;
using ucNotebook.Service;
using ucNotebook.Services;

namespace ucNotebook.Views
{
    /// <summary>
    /// The AI center tab (AI Nexus): the power gear the General page runs, the boost mode with its
    /// keyboard settings, and the running programs boost knows. It hands the user's choices to the
    /// General page through the events NB_Controler joins, and hears the power gear through the AI
    /// messages (code MsgEnum.AICenter).
    /// </summary>
    public partial class AiCenter : UserControl
    {
        /// <summary>
        /// The numbers of FusionService.myAiPowerMode, as the General page's AiPowerMode.
        /// </summary>
        public enum AiPowerMode
        {
            Cpu,
            Gpu,
            Optimus,
            AdvancedOptimus,
            CpuInit
        }

        public static AiPowerMode myMode = AiPowerMode.Optimus;

        /// <summary>
        /// The running programs boost knows (updateGameList); the eco switch empties it.
        /// </summary>
        public static ObservableCollection<string> _myFiles = new ObservableCollection<string>();

        public string m_Lang;
        public int power = CoreX14.GetPower();

        /// <summary>
        /// True until the first power report after start; that report moves no gear.
        /// </summary>
        public bool FirstTime = true;

        public event EventHandler ReturnBoostToggle;
        public event EventHandler ReturnBoostStatus;
        public event EventHandler BoostControllerEvent;
        public event EventHandler PageTransferEvent;
        public event EventHandler AiModeResetToGeneral;

        static readonly string[] ModeKeys = { "strDefault", "strAiCreator0", "strAiTurbo0", "strAiGaming0", "strAiBattery0", "strAiMeeting0", "strAiSaving0" };
        static readonly string[] GearKeys = { "strAiPowerSaving", "strAiPowerPerformance", "strAiPowerBalanced", "strAiPowerAiPowerGear", "strAiPowerSaving" };

        /// <summary>
        /// Set while the page shows the General page's state, so that showing it sends nothing back.
        /// </summary>
        bool syncing;

        public AiCenter()
        {
            InitializeComponent();
            if (FusionService.myAiPowerMode >= 0)
            {
                myMode = (AiPowerMode)FusionService.myAiPowerMode;
            }
            gameList.ItemsSource = _myFiles;
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
            AcceptBoostStatus(0, EventArgs.Empty);
        }

        public void UICulture(string culture)
        {
            Resources.MergedDictionaries.Clear();
            try
            {
                Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/ucNotebook;component/Langs/" + culture + ".xaml", UriKind.Relative) });
            }
            catch
            {
                culture = "en-US";
                Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/ucNotebook;component/Langs/en-US.xaml", UriKind.Relative) });
            }
            for (int i = 0; i < ModeKeys.Length; i++)
            {
                ((RadioButton)FindName("Mode" + i)).Content = FindResource(ModeKeys[i]);
            }
            txtPowerTitle.Text = FindResource("strAiPowerAiPowerGear") as string;
            txtKbEffect.Text = FindResource("strKBEffect") as string;
            txtKbLight.Text = FindResource("strRGBBacklight") as string;
            kbWhite.Content = FindResource("strWhite");
            kbManual.Content = FindResource("strManual");
            btnReset.Content = FindResource("strAiResetBtnText");
            btnFan.Content = FindResource("strFanTitle");
            m_Lang = culture;
            ShowGear();
        }

        /// <summary>
        /// The host opens the tab on one of its parts (Power, Boost, Creator): only that part shows.
        /// Any other value shows them all.
        /// </summary>
        public void LeftSideStatus(string change)
        {
            var sections = new FrameworkElement[] { sectionPower, sectionBoost, sectionCreator };
            bool known = sections.Any(s => (string)s.Tag == change);
            foreach (FrameworkElement section in sections)
            {
                section.Visibility = !known || (string)section.Tag == change ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The General page changed boost, its mode or the mode's keyboard (ComData.AiStatus).
        /// </summary>
        public void AcceptBoostStatus(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                syncing = true;
                tgBoost.IsChecked = ComData.AiStatus.IsOn;
                tgBoost.IsEnabled = ComData.AiStatus.IsEnabled;
                int mode = ComData.AiStatus.Mode == 7 ? 0 : ComData.AiStatus.Mode;
                if (FindName("Mode" + mode) is RadioButton button)
                {
                    button.IsChecked = true;
                }
                cbKbEffect.SelectedIndex = ComData.AiStatus.KbEffectIdx;
                sdKbLight.Value = ComData.AiStatus.KbLightValue;
                syncing = false;
            });
        }

        /// <summary>
        /// sender is true when the mode's settings differ from its defaults: the reset shows.
        /// </summary>
        public void ReceiveResetVisibilityChange(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() => btnReset.Visibility = Convert.ToBoolean(sender) ? Visibility.Visible : Visibility.Collapsed);
        }

        /// <summary>
        /// The AI power gear (AutoPowerGear 1) follows the power source: mains brings the dGPU
        /// back in the gear, battery asks the General page to turn it off (after the save-data
        /// question).
        /// </summary>
        public void autoPowerGearAcDc(int powerSource)
        {
            power = powerSource;
            if (FirstTime || RgbHelper.readCurrentDataOfRegistry("AutoPowerGear") != "1") return;
            string code = ((int)MsgEnum.AICenter).ToString();
            if (powerSource == ComData.linePowerStatus.AC)
            {
                FusionEventAggregator.BroadCast(code, "hdmi", "1");
                FusionEventAggregator.BroadCast(code, "general", "3");
                myMode = AiPowerMode.AdvancedOptimus;
                ShowGear();
            }
            else
            {
                FusionEventAggregator.BroadCast(code, "gpuDialog", "yes");
            }
        }

        /// <summary>
        /// The running programs that the boost data base (DrDB) lists.
        /// </summary>
        public void updateGameList()
        {
            var known = new System.Collections.Generic.HashSet<string>();
            foreach (string pool in DrDB.PoolIni())
            {
                string entry = pool;
                foreach (object name in DrDB.ObjectCollect(ref entry))
                {
                    known.Add(name.ToString());
                }
            }
            _myFiles.Clear();
            foreach (string name in Process.GetProcesses().Select(p => p.ProcessName).Where(known.Contains).Distinct())
            {
                _myFiles.Add(name);
            }
        }

        public void doResume()
        {
            AcceptBoostStatus(0, EventArgs.Empty);
            ShowGear();
        }

        private void OnMessageReceived(string message, string data, string data2)
        {
            if (!int.TryParse(message, out int code) || code != (int)MsgEnum.AICenter) return;
            if (data == "aicenter" && int.TryParse(data2, out int gear) && gear >= 1 && gear <= 3)
            {
                myMode = gear == 1 ? AiPowerMode.Cpu : gear == 2 ? AiPowerMode.Optimus : AiPowerMode.AdvancedOptimus;
            }
            else if (data == "gpuOnly")
            {
                myMode = data2 == "gpu" ? AiPowerMode.Gpu : data2 == "cpu" ? AiPowerMode.Cpu
                    : data2 == "optimus" ? AiPowerMode.Optimus : data2 == "dds" ? AiPowerMode.AdvancedOptimus : myMode;
            }
            else
            {
                return;
            }
            Dispatcher.Invoke(ShowGear);
        }

        private void ShowGear()
        {
            txtPowerGear.Text = TryFindResource(GearKeys[(int)myMode]) as string ?? myMode.ToString();
        }

        private void tgBoost_Click(object sender, RoutedEventArgs e)
        {
            ReturnBoostToggle?.Invoke(tgBoost.IsChecked == true ? 1 : 0, EventArgs.Empty);
        }

        /// <summary>
        /// A mode by hand: boost goes off; the default is 0 on mains and 7 on battery.
        /// </summary>
        private void Mode_Click(object sender, RoutedEventArgs e)
        {
            int mode = Convert.ToInt32(((FrameworkElement)sender).Tag);
            ComData.AiStatus.IsOn = false;
            ComData.AiStatus.Mode = mode == 0 && power == 1 ? 7 : mode;
            ReturnBoostStatus?.Invoke(ComData.AiStatus.Mode, EventArgs.Empty);
        }

        private void cbKbEffect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (syncing || cbKbEffect.SelectedIndex < 0) return;
            ComData.AiStatus.KbEffectIdx = cbKbEffect.SelectedIndex;
            BoostControllerEvent?.Invoke(0, EventArgs.Empty);
        }

        private void sdKbLight_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (syncing) return;
            ComData.AiStatus.KbLightValue = sdKbLight.Value;
            BoostControllerEvent?.Invoke(2, EventArgs.Empty);
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            AiModeResetToGeneral?.Invoke(this, EventArgs.Empty);
            btnReset.Visibility = Visibility.Collapsed;
        }

        private void btnFan_Click(object sender, RoutedEventArgs e)
        {
            PageTransferEvent?.Invoke("4", EventArgs.Empty);
        }
    }
}
