/*
 * Code-behind for a warning balloon shown through an H.NotifyIcon taskbar icon that holds a list
 * of notify objects and closes itself after CloseTimeout. A private DispatcherTimer drives the
 * close. It starts when the control loads, stops when the control unloads or the mouse enters the
 * grid, and restarts when the mouse leaves. On its first tick it closes the balloon through the
 * parent taskbar icon. Changing CloseTimeout retunes that timer through a property-changed
 * callback. The close button closes the balloon and then raises CloseButtonClicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Collections.ObjectModel;

using H.NotifyIcon;
using Norrano.SIV.UnifiedManagement.HardwareMonitor.Alert;

namespace GCCMbSensord.Ballons
{
    /// <summary>
    /// WarningPopupUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class WarningPopupUserControl : UserControl
    {
        /// <summary>
        /// Fires once per start, because the tick handler stops it before closing the balloon.
        /// Loaded and MouseLeave start it again.
        /// </summary>
        private DispatcherTimer m_balloonCloseTimer;

        #region Warning.

        // Warning popup's notify content.
        public ObservableCollection<NotifyObject> NotifyContent
        {
            get { return (ObservableCollection<NotifyObject>)this.GetValue(NotifyContentProperty); }
            set { this.SetValue(NotifyContentProperty, value); }
        }
        /// <summary>
        /// Registered without default metadata, so the constructor gives each instance its own
        /// empty collection instead of leaving it null.
        /// </summary>
        public static readonly DependencyProperty NotifyContentProperty =
            DependencyProperty.Register("NotifyContent", typeof(ObservableCollection<NotifyObject>), typeof(WarningPopupUserControl));

        // Warning popup's notify Report updateTime.
        public TimeSpan ScanInterval
        {
            get { return (TimeSpan)this.GetValue(ScanIntervalProperty); }
            set { this.SetValue(ScanIntervalProperty, value); }
        }
        /// <summary>
        /// Defaults to three seconds, the same as CloseButtonRule's scan interval.
        /// </summary>
        public static readonly DependencyProperty ScanIntervalProperty =
            DependencyProperty.Register("ScanInterval", typeof(TimeSpan), typeof(WarningPopupUserControl), new UIPropertyMetadata(TimeSpan.FromSeconds(3)));

        #endregion

        public WarningPopupUserControl()
        {
            // The timer does not exist yet here, so a CloseTimeout set during InitializeComponent
            // reaches OnCloseTimeoutChanged while the timer is null. The interval assignment below
            // then copies whatever value is current.
            this.InitializeComponent();

            // Init warning's notify content.
            NotifyContent = new ObservableCollection<NotifyObject>();

            // Install handler for balloon closing event.
            TaskbarIcon.AddBalloonClosingHandler(this, OnBalloonClosing);

            // Init Timer.
            m_balloonCloseTimer = new DispatcherTimer();
            m_balloonCloseTimer.Tick += m_balloonCloseTimer_Tick;
            // Takes the four-second default unless CloseTimeout was already set.
            m_balloonCloseTimer.Interval = CloseTimeout;

            // Hooking my UserControl coding stuff.
            this.Loaded += WarningPopupUserControl_Loaded;
            // Loaded and Unloaded pair up so the countdown runs only while the control is in the
            // visual tree.
            this.Unloaded += WarningPopupUserControl_Unloaded;
        }

        #region Warning CloseButton Click.
        public event EventHandler CloseButtonClicked;
        #endregion

        /// <summary>
        /// Set when the taskbar icon starts closing the balloon. From then on, mouse-enter returns
        /// early instead of holding the balloon open.
        /// </summary>
        public bool isClosing { get; set; }

        #region Timeout.
        //Timeout of the balloon.   
        public TimeSpan CloseTimeout
        {
            get { return (TimeSpan)this.GetValue(CloseTimeoutProperty); }
            set { this.SetValue(CloseTimeoutProperty, value); }
        }
        ////dependency property of the balloon's timeout.
        public static readonly DependencyProperty CloseTimeoutProperty =
            DependencyProperty.Register("CloseTimeout", typeof(TimeSpan), typeof(WarningPopupUserControl), new UIPropertyMetadata(TimeSpan.FromSeconds(4), OnCloseTimeoutChanged));

        // Restart the balloon's close timer.
        public void RestartCloseTimer()
        {
            if (m_balloonCloseTimer == null)
                return;

            // A stopped timer stays stopped, whether the mouse is over the balloon or the timer
            // already fired. Only a running countdown is restarted from zero by the Stop/Start
            // pair.
            if(m_balloonCloseTimer.IsEnabled == false)
                return;

            m_balloonCloseTimer.Stop();
            m_balloonCloseTimer.Start();
        }
        private void OnBalloonClosing(object sender, RoutedEventArgs e)
        {
            // Handles the icon's closing event and records isClosing, which disables the hover
            // hold in mainGrid_MouseEnter.
            e.Handled = true;
            isClosing = true;
        }
        private void OnFadeOutCompleted(object sender, EventArgs e)
        {
            Popup pop = null;
            // The control is expected to sit directly in a Popup. A null parent means there is
            // nothing to close.
            pop = (Popup)this.Parent;
            if (pop == null)
                return;
            pop.IsOpen = false;
        }
        #endregion

        #region Control (Loaded / Unloaded / MouseEnter / MouseLeave) event.
        private void WarningPopupUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("WarningPopupUserControl_Loaded enter");
            if (m_balloonCloseTimer != null && m_balloonCloseTimer.IsEnabled == false)
            {
                Console.WriteLine("  start timer");
                m_balloonCloseTimer.Start();
            }
        }
        private void WarningPopupUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("WarningPopupUserControl_Unloaded enter");
            if (m_balloonCloseTimer != null && m_balloonCloseTimer.IsEnabled)
            {
                Console.WriteLine("  stop timer");
                m_balloonCloseTimer.Stop();
            }
        }
        private void mainGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            Console.WriteLine("mainGrid_MouseEnter enter");
            // Once closing has begun, hovering no longer postpones it.
            if (isClosing)
                return;

            // Prevent the balloon dropdown from being closed while the mouse is over it.
            TaskbarIcon icon = TaskbarIcon.GetParentTaskbarIcon(this);
            if (icon == null)
                return;

            // Both countdowns are held. The icon's own balloon timeout is reset, and this
            // control's timer is stopped until MouseLeave.
            icon.ResetBalloonCloseTimer();

            // Stop close timer
            if (m_balloonCloseTimer != null && m_balloonCloseTimer.IsEnabled)
            {
                Console.WriteLine("  stop timer");
                m_balloonCloseTimer.Stop();
            }
        }
        private void mainGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            Console.WriteLine("mainGrid_MouseLeave enter");
            // Start close timer
            if (m_balloonCloseTimer != null && m_balloonCloseTimer.IsEnabled == false)
            {
                Console.WriteLine("  start timer");
                m_balloonCloseTimer.Start();
            }
        }
        #endregion

        #region CloseButton.
        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            // Close balloon.
            TaskbarIcon tic = TaskbarIcon.GetParentTaskbarIcon(this);
            // The balloon close is requested before CloseButtonClicked is raised. The event still
            // fires when no parent icon is found.
            if (tic != null)
                tic.CloseBalloon();

            // Forward Click event.
            OnCloseButtonClicked(this, EventArgs.Empty);
        }
        private void OnCloseButtonClicked(object sender, EventArgs e)
        {
            if (CloseButtonClicked == null)
                return;
            // The control itself is passed as sender, with empty arguments.
            CloseButtonClicked(sender, e);
        }
        #endregion

        private void ChangeCloseTimeout4ControlObjects(TimeSpan newInterval)
        {
            if (m_balloonCloseTimer == null)
                return;
            // The running state is kept. A running timer is stopped, retuned and restarted with a
            // full new interval, while a stopped one just takes the new interval for its next
            // start.
            bool bNeedRestart = m_balloonCloseTimer.IsEnabled;
            if (bNeedRestart)
                m_balloonCloseTimer.Stop();
            m_balloonCloseTimer.Interval = newInterval;
            if (bNeedRestart)
                m_balloonCloseTimer.Start();
        }

        private void m_balloonCloseTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer timer = null;
            timer = sender as DispatcherTimer;
            if (timer == null)
                return;
            // Stopping first makes each start yield a single tick, even when no parent icon is
            // found.
            timer.Stop();
            
            // Close balloon.
            TaskbarIcon icon = TaskbarIcon.GetParentTaskbarIcon(this);
            if (icon == null)
                return;
            icon.CloseBalloon();
        }
        private static void OnCloseTimeoutChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            WarningPopupUserControl control = null;
            TimeSpan newInterval = TimeSpan.Zero;
            control = obj as WarningPopupUserControl;
            if (control == null)
                return;
            try
            {
                // Any failure while casting or applying the new value is written to the console
                // rather than thrown out of the property system.
                newInterval = (TimeSpan)args.NewValue;
                control.ChangeCloseTimeout4ControlObjects(newInterval);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
