/*
 * Looks up the EasyTuneEngineService Windows service by exact, case-sensitive name on every call,
 * then reports or waits on its state. A missing service is reported as not installed and as
 * Stopped, and waiting on it returns at once.
 */
using System.Linq;
using System.ServiceProcess;

namespace MB.TORDARA.EZTune
{
    class EZTuneServiceAssistant
    {
        #region Attribute
        public const string STR_NAME_SERVICE = "EasyTuneEngineService";
        #endregion

        #region Static method
        public static bool IsInstall()
        {
            bool result = false;
            string srvName = STR_NAME_SERVICE;

            var targetService = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == srvName);
            if (targetService == null)
            {
                result = false;
                return result;
            }

            result = true;
            return result;
        }

        public static bool IsRunning()
        {
            bool result = false;
            ServiceControllerStatus status = ServiceControllerStatus.Stopped;

            status = GetStatus();
            // StartPending counts as running, so a service that is still starting already reports
            // true.
            if (status == ServiceControllerStatus.Running || status == ServiceControllerStatus.StartPending)
            {
                result = true;
            }

            return result;
        }

        public static ServiceControllerStatus GetStatus()
        {
            ServiceControllerStatus result = ServiceControllerStatus.Stopped;
            string srvName = STR_NAME_SERVICE;

            var targetService = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == srvName);
            if (targetService == null)
            {
                return result;
            }

            // Refresh ensures Status is read from the service manager now rather than from a
            // cached value.
            targetService.Refresh();
            result = targetService.Status;
            return result;
        }

        public static void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            string srvName = STR_NAME_SERVICE;

            var targetService = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == srvName);
            if (targetService == null)
            {
                return;
            }

            // This overload has no timeout, so it blocks the calling thread until the service
            // reaches desiredStatus, however long that takes.
            targetService.WaitForStatus(desiredStatus);
        }
        #endregion
    }
}
