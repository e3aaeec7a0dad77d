using System;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using GCCMbSensord.Ballons;
using Norrano.Engine.EnvironmentControl.HardwareMonitor;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace GCCMbSensord
{
    /// <summary>
    /// The alert agent, a tray icon only: every cycle it reads the board's sensors from the engine
    /// service and shows the watched items of the alert file (in the folder "mb" beside the exe)
    /// that are out of their range in a balloon; closed balloons space the next ones out
    /// (<see cref="CloseButtonRule"/>). It ends when the file watches nothing any more.
    /// </summary>
    public partial class MainWindow : Window
    {
        private const string TXT_SYSTEM_ALERT_FOLDER_NAME = "mb";

        private readonly CloseButtonRule m_closeButtonRule = new CloseButtonRule();
        private readonly DispatcherTimer m_scanTimer = new DispatcherTimer();
        private SystemAlertMonitor m_alertMonitor;
        private HardwareMonitorControlModule m_hardwareMonitor;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Hide();
            m_alertMonitor = new SystemAlertMonitor(Path.Combine(Directory.GetCurrentDirectory(), TXT_SYSTEM_ALERT_FOLDER_NAME));
            m_alertMonitor.Changed += (s, a) => Dispatcher.BeginInvoke(new Action(ApplyConfiguration));
            m_scanTimer.Tick += ScanTimer_Tick;
            ApplyConfiguration();
        }

        private void ApplyConfiguration()
        {
            if (!m_alertMonitor.IsEnable)
            {
                Close();
                return;
            }
            m_closeButtonRule.ScanInterval = TimeSpan.FromSeconds(m_alertMonitor.CycleDetection);
            m_scanTimer.Interval = m_closeButtonRule.ScanInterval;
            m_scanTimer.Start();
        }

        private void ScanTimer_Tick(object sender, EventArgs e)
        {
            var readings = new HardwareMonitoredDataCollection();
            try
            {
                m_hardwareMonitor = m_hardwareMonitor ?? new HardwareMonitorControlModule();
                m_hardwareMonitor.GetCurrentMonitoredData(ref readings, true, false);
            }
            catch (Exception)
            {
                // The engine service is not running now: asked again at the next cycle.
                return;
            }

            var alerts = m_alertMonitor.Check(readings);
            if (alerts.Count == 0)
            {
                m_closeButtonRule.Try2Reset();
                return;
            }
            if (TrayIcon.CustomBalloon?.IsOpen == true && TrayIcon.CustomBalloon.Child is WarningPopupUserControl shown && !shown.isClosing)
            {
                shown.NotifyContent.Clear();
                alerts.ForEach(shown.NotifyContent.Add);
                shown.RestartCloseTimer();
                return;
            }
            if (!m_closeButtonRule.IsAllow4ShowCustomBalloon())
            {
                return;
            }

            var balloon = new WarningPopupUserControl();
            alerts.ForEach(balloon.NotifyContent.Add);
            balloon.CloseButtonClicked += (s, a) =>
            {
                m_closeButtonRule.CloseButtonClickCount += 1;
                m_closeButtonRule.Renew4ResetCount();
            };
            TrayIcon.ShowCustomBalloon(balloon, PopupAnimation.None, null);
            if (alerts.Any(a => a.EnableAudio))
            {
                SystemSounds.Exclamation.Play();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            m_scanTimer.Stop();
            m_alertMonitor?.Dispose();
            TrayIcon.Dispose();
        }
    }
}
