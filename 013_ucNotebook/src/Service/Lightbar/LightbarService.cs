namespace ucNotebook.Service.Lightbar
{
    using KeyboardDomainLogic;

    /// <summary>
    /// The light bar beside the keyboard during colour sync: its state is read once, then each
    /// synced colour is sent to it. The notebook light bar (Nb), the zone light bar and the
    /// peripherals light bar (device 7A5A) take the colour in different commands.
    /// </summary>
    public static class LightbarService
    {
        public static void initLightbar()
        {
            FusionLightService.GetLightBarEffect();
        }

        public static void SetZoneColorsLightBar(int red, int green, int blue)
        {
            FusionLightService.SetZoneColorsLightBar(red, green, blue);
        }

        public static void SetZoneColorsLightBar_Nb(int red, int green, int blue)
        {
            FusionLightService.SetZoneColorsLightBar_Nb(red, green, blue);
        }

        public static void SetZoneColorsLightBar_Peripherals(int red, int green, int blue)
        {
            FusionLightService.SetLightbarCustomColor((byte)red, (byte)green, (byte)blue);
        }
    }
}
