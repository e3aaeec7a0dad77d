using KeyboardModel;

namespace KeyboardDomainLogic
{
    public static partial class FusionLightService
    {
        /// <summary>
        /// Takes light-bar settings of a saved profile, on the 0-100 scale of the pages, into the light-bar
        /// fields in device units, as SetLightEffect_LightBar_Peripherals_100 stores them; nothing is sent.
        /// </summary>
        internal static void SetLightbarSettings(int type, bool peripherals, int color, int brightness, int speed, int direction)
        {
            if (peripherals)
            {
                myLightbarTypePeripherals = (FusionLightbarPeripheralsEffect)type;
            }
            else
            {
                myLightbarType = (FusionLightbarEffect)type;
            }
            myLightbarColor = (FusionLightColor)color;
            myLightbarBrightness = (byte)(brightness / 2);
            myLightbarSpeed = (byte)(10 - speed / 10);
            if (myLightbarSpeed == 0)
            {
                myLightbarSpeed = 1;
            }
            myLightbarDirection = (byte)direction;
        }
    }
}
