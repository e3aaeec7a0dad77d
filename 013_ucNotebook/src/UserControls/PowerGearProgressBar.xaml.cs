/*
 * Runs a three-segment busy indicator in a window: a background thread makes bar0, bar1 and bar2
 * opaque one at a time, stepping every 200 ms. runProgessbar shows the grid and starts the thread
 * only if none is running. stopProgressbar waits a second, ends the thread and hides the grid on
 * the UI thread. Both methods check the barThread field as their shared guard, and barCount holds
 * the current step, which is changed only inside Dispatcher calls.
 */
using GalaSoft.MvvmLight.Messaging;
using KeyboardDomainLogic;
using ucNotebook.Global;
using ucNotebook.Service;
using ucNotebook.ViewModels;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// PowerGearProgressBar.xaml 的互動邏輯
    /// </summary>
    public partial class PowerGearProgressBar : Window
    {
        /// <summary>
        /// Non-null from a start until the next stop, so a second runProgessbar call in between
        /// does nothing.
        /// </summary>
        Thread barThread;
        /// <summary>
        /// Step index from 0 to 2; stop resets it to 0 so the next run begins at bar0.
        /// </summary>
        int barCount = 0;
        public PowerGearProgressBar()
        {
            InitializeComponent();
        }

        //run progressbar interval task using thread
        public void runProgessbar() 
        {
            if (barThread == null)
            {
                gridProgress.Visibility = Visibility.Visible;
                gridProgress.Opacity = 1;
                barThread = new Thread(barThreadMain);
                barThread.Name = "MyGpuThread";
                // A background thread does not keep the process alive after the application exits.
                barThread.IsBackground = true;
                barThread.Start();
            }
        }

        //stop progressbar interval task
        public void stopProgressbar() 
        {
            if (barThread != null)
            {
                // The caller blocks for one second here, so the cycle keeps running for about five
                // more 200 ms steps before the thread is ended.
                Thread.Sleep(1000);
                barThread.Abort();
                barThread = null;
                // Invoke hides the grid on the UI thread even when stop is called from another
                // thread.
                this.Dispatcher.Invoke(() =>
                {
                    gridProgress.Visibility = Visibility.Collapsed;
                    gridProgress.Opacity = 0;
                    barCount = 0;
                });
            }
        }

        private void barThreadMain() 
        {
            while (true) 
            {
                // Opacity changes must run on the dispatcher thread. Invoke blocks this loop until
                // each step is applied, and the loop then sleeps 200 ms, so a full three-bar cycle
                // takes about 600 ms.
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        switch (barCount)
                        {
                            case 0:
                                bar0.Opacity = 1;
                                bar1.Opacity = 0;
                                bar2.Opacity = 0;
                                break;

                            case 1:
                                bar0.Opacity = 0;
                                bar1.Opacity = 1;
                                bar2.Opacity = 0;
                                break;

                            case 2:
                                bar0.Opacity = 0;
                                bar1.Opacity = 0;
                                bar2.Opacity = 1;
                                break;
                        }

                        // Trace: 0 to 1 to 2 to 3, which wraps to 0, so the pattern repeats bar0,
                        // bar1, bar2.
                        barCount++;

                        if (barCount > 2)
                        {
                            barCount = 0;
                        }
                    }
                    catch (Exception ex1) 
                    {
                        Console.WriteLine(ex1.ToString());
                    }
                });
                Thread.Sleep(200);
            }
        }

    }
}
