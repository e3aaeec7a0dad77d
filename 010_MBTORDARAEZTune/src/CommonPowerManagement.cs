/*
 * Holds the Win32 WM_POWERBROADCAST message code and three of its power event codes, for use when
 * handling window messages.
 */
namespace MB.TORDARA.EZTune
{
    class CommonPowerManagement
    {
        #region Attribute
        public const int WM_POWERBROADCAST = 0x0218;
	    public const int PBT_APMPOWERSTATUSCHANGE = 0x000A;
        public const int PBT_APMRESUMESUSPEND = 0x0007;
        public const int PBT_APMSUSPEND = 0x0004;
        #endregion
    }
}
