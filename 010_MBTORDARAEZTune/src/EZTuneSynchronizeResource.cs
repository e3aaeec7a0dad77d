/*
 * Names a mutex for SMBus access; the Global\ prefix makes it visible across all sessions.
 */
namespace MB.TORDARA.EZTune
{
    class EZTuneSynchronizeResource
    {
        #region Attribute
        public const string TXT_GLOBAL_SMBUS_MUTEX_NAME = @"Global\Access_SMBUS.HTP.Method";
        #endregion
    }
}
