/*
 * Holds one entry that LedUsbDongle reads from rgbcfg.xml: its idx attribute and the zone_0 LED
 * settings, which the constructor creates so a new instance already has them.
 */
using RgbCommon;


namespace LedUsbDongle
{
    public class DongleInfo
    {
        public int iMIdx
        {
            get;
            set;
        }

        public int iDevId
        {
            get;
            set;
        }

        public string szDeviceName
        {
            get;
            set;
        }
        
        public LEDParam zone_0
        {
            get;
            set;
        }
        

        public DongleInfo()
        {            
            zone_0 = new LEDParam();
        }
    }
}
