/*
 * Names six consecutive ports, 19770 to 19775, giving each of MB, Monitor and RAM a Win32 and a
 * UWP port.
 */
namespace ConnectLib
{
	public enum Multicast_Port
    {
        MB_Port_Win32 = 19770,
        MB_Port_UWP = 19771,

        Monitor_Port_Win32 = 19772,
        Monitor_Port_UWP = 19773,

        RAM_Port_Win32 = 19774,
        RAM_Port_UWP = 19775
    }
}
