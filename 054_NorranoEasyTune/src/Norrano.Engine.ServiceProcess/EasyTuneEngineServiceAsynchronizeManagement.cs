namespace Norrano.Engine.ServiceProcess
{
    using System;
    using System.ServiceProcess;
    using System.Threading;

    /// <summary>
    /// Starts and stops the Windows service EasyTuneEngineService without blocking the caller, and
    /// watches its state once a second: Running and Stopped are raised (on a pool thread) when the
    /// service comes to that state.
    /// </summary>
    public class EasyTuneEngineServiceAsynchronizeManagement : IDisposable
    {
        public const string TXT_SERVICE_NAME = "EasyTuneEngineService";

        private readonly object m_lock = new object();
        private Timer m_watch;
        private ServiceControllerStatus m_lastStatus;

        public EasyTuneEngineServiceAsynchronizeManagement()
        {
            m_lastStatus = Status;
            m_watch = new Timer(Watch, null, 1000, 1000);
        }

        public event EventHandler Running;

        public event EventHandler Stopped;

        /// <summary>
        /// The service's state; Stopped when it is not installed or cannot be asked.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                try
                {
                    using (ServiceController service = new ServiceController(TXT_SERVICE_NAME))
                    {
                        return service.Status;
                    }
                }
                catch (Exception)
                {
                    return ServiceControllerStatus.Stopped;
                }
            }
        }

        /// <summary>
        /// Asks the service to start and gives it <paramref name="timeoutMinutes"/> to run; Running
        /// is raised when it does.
        /// </summary>
        public void Start(double timeoutMinutes)
        {
            ThreadPool.QueueUserWorkItem(state => Change(s => s.Start(), ServiceControllerStatus.Running, timeoutMinutes));
        }

        public void Stop()
        {
            ThreadPool.QueueUserWorkItem(state => Change(s => s.Stop(), ServiceControllerStatus.Stopped, 1));
        }

        public void Dispose()
        {
            lock (m_lock)
            {
                if (m_watch != null)
                {
                    m_watch.Dispose();
                    m_watch = null;
                }
            }
        }

        private void Change(Action<ServiceController> request, ServiceControllerStatus target, double timeoutMinutes)
        {
            try
            {
                using (ServiceController service = new ServiceController(TXT_SERVICE_NAME))
                {
                    if (service.Status != target)
                    {
                        request(service);
                    }
                    service.WaitForStatus(target, TimeSpan.FromMinutes(timeoutMinutes));
                }
            }
            catch (Exception)
            {
            }
            Watch(null);
        }

        private void Watch(object state)
        {
            ServiceControllerStatus status = Status;
            ServiceControllerStatus last;

            lock (m_lock)
            {
                if (m_watch == null)
                {
                    return;
                }
                last = m_lastStatus;
                m_lastStatus = status;
            }
            if (status == last)
            {
                return;
            }
            if (status == ServiceControllerStatus.Running)
            {
                Running?.Invoke(this, EventArgs.Empty);
            }
            else if (status == ServiceControllerStatus.Stopped)
            {
                Stopped?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
