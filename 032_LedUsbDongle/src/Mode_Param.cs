/*
 * Bundles an LED strip, an 8297 effect mode and a speed into one value.
 */
using LedUsbDongle.UsbDongleITE8297;
using RgbCommon;

namespace LedUsbDongle
{
    public struct Mode_Param
    {
        public LEDStrip ledstrip;
        public LMode_8297 mode;
        public int speed;

        public Mode_Param(LEDStrip _lstrip, LMode_8297 _m, int _sp)
        {
            ledstrip = _lstrip;
            mode = _m;
            speed = _sp;
        }
    }
}
