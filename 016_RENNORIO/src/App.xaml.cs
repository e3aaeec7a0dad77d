/*
 * Keeps the WPF application to a single running instance by means of a named global mutex. Startup
 * continues only if this process owns the mutex; otherwise it shuts down. On exit the mutex is
 * released and closed.
 */
using System;
using System.Threading;
using System.Windows;

namespace RENNORIO {

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application {
        private const string m_mutextName = "Global\\RENNORIO.exe";
        private System.Threading.Mutex m_appMutex;
        private bool m_mutexOwned;

        protected override void OnStartup(StartupEventArgs e) {
            bool newMutex = true;
            // Ownership is granted only when this call creates the mutex, and the out value
            // reports whether that happened.
            m_appMutex = new System.Threading.Mutex(newMutex, m_mutextName, out bool mutexOwned);
            m_mutexOwned = mutexOwned;

            if (!mutexOwned) {
                try {
                    System.Windows.Application.Current.Shutdown();
                } catch (AbandonedMutexException) { }
            } else {
                try {
                    base.OnStartup(e);
                } catch (Exception) {
                    Current.Shutdown();
                }
            }
        }

        protected override void OnExit(ExitEventArgs e) {
            base.OnExit(e);
            if (m_appMutex != null) {
                if (m_mutexOwned) {
                    // The flag is checked first because ReleaseMutex throws when the calling
                    // thread does not own the mutex.
                    m_appMutex.ReleaseMutex();
                    m_mutexOwned = false;
                }
                m_appMutex.Close();
                m_appMutex = null;
            }
        }
    }
}
