using System;
using Microsoft.Win32;

namespace KeyboardDomainLogic
{
    /// <summary>
    /// Keeps the lighting choices in the registry (HKCU\SOFTWARE\GCC, as Ai Power Gear reads it): the current profile, key matrix
    /// and effect, and for each effect name the last colour, brightness, speed and direction used with it as
    /// "colour|brightness|speed|direction" on the 0-100 scale of the pages.
    /// </summary>
    public static class RgbHelper
    {
        private const string KeyPath = @"SOFTWARE\GCC";

        public static void writeCurrentData2Registry(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key.SetValue(name, value);
            }
        }

        /// <summary>Returns an empty string when the value was never written.</summary>
        public static string readCurrentDataOfRegistry(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                return Convert.ToString(key?.GetValue(name));
            }
        }

        public static void writeCurrentProfile2Registry(string profileId) { writeCurrentData2Registry("CurrentProfile", profileId); }
        public static string readCurrentProfileOfRegistry() { return readCurrentDataOfRegistry("CurrentProfile"); }
        public static void writeCurrentMatrixId2Registry(string matrixId) { writeCurrentData2Registry("CurrentMatrixId", matrixId); }
        public static string readCurrentMatrixIdOfRegistry() { return readCurrentDataOfRegistry("CurrentMatrixId"); }

        public static string getCurrentLightEffect() { return FusionLightService.myLightType.ToString("g"); }
        public static string getCurrentLightEffectZoneRgb() { return FusionLightService.myLightTypeZoneRgb.ToString("g"); }
        public static string getCurrentLightEffectIone() { return "Ione" + FusionLightService.myIoneLightType.ToString("g"); }

        public static void writeCurrentFusionLightEffectType2Registry() { writeCurrentData2Registry("CurrentLightEffect", getCurrentLightEffect()); }
        public static void writeCurrentFusionLightEffectType2RegistryZoneRgb() { writeCurrentData2Registry("CurrentLightEffect", getCurrentLightEffectZoneRgb()); }
        public static string readCurrentFusionLightEffectTypeOfRegistry() { return readCurrentDataOfRegistry("CurrentLightEffect"); }

        private static string KeyboardSettings()
        {
            return FusionLightService.GetLightColor() + "|" + FusionLightService.GetFusionBrightness() + "|"
                + FusionLightService.GetFusionSpeed() + "|" + FusionLightService.GetLightDirection();
        }

        /// <summary>Saves the keyboard's settings under the name of the current effect.</summary>
        public static void writeFusionLightEffect2Registry() { writeCurrentData2Registry(getCurrentLightEffect(), KeyboardSettings()); }
        public static void writeFusionLightEffect2RegistryZoneRgb() { writeCurrentData2Registry(getCurrentLightEffectZoneRgb(), KeyboardSettings()); }

        /// <summary>Makes the settings saved under an effect name the keyboard's settings; nothing changes when none are saved.</summary>
        public static void readFusionLightEffectOfRegistry(string effectName)
        {
            string[] value = readCurrentDataOfRegistry(effectName).Split('|');
            if (value.Length < 4)
            {
                return;
            }
            FusionLightService.UpdateLightColor(Convert.ToInt32(value[0]));
            FusionLightService.UpdateLightBrightness(Convert.ToInt32(value[1]));
            FusionLightService.UpdateLightSpeed(Convert.ToInt32(value[2]));
            FusionLightService.UpdateLightDirection(value[3]);
        }

        /// <summary>Saves the Ione settings as "red,green,blue|brightness|speed|direction" under the Ione light type.</summary>
        public static void writeFusionLightEffect2RegistryIone()
        {
            writeCurrentData2Registry(getCurrentLightEffectIone(),
                FusionLightService.myRed + "," + FusionLightService.myGreen + "," + FusionLightService.myBlue + "|"
                + FusionLightService.myIoneBrightness + "|" + FusionLightService.myIoneSpeed + "|" + (int)FusionLightService.myIoneDirection);
        }

        public static void readFusionLightEffectOfRegistryIone(string effectName)
        {
            string[] value = readCurrentDataOfRegistry(effectName).Split('|');
            if (value.Length < 4)
            {
                return;
            }
            string[] rgb = value[0].Split(',');
            FusionLightService.myRed = Convert.ToByte(rgb[0]);
            FusionLightService.myGreen = Convert.ToByte(rgb[1]);
            FusionLightService.myBlue = Convert.ToByte(rgb[2]);
            FusionLightService.myIoneBrightness = Convert.ToInt32(value[1]);
            FusionLightService.myIoneSpeed = Convert.ToInt32(value[2]);
            FusionLightService.myIoneDirection = (KeyboardModel.IoneDirection)Convert.ToInt32(value[3]);
        }

        public static void writeFusionLightEffect2RegistryLightbar(string effectName, string settings)
        {
            writeCurrentData2Registry(effectName, settings);
        }

        /// <summary>Returns the light-bar settings saved under a name, or the light bar's current ones when none are saved.</summary>
        public static string readFusionLightEffectOfRegistryLightbar(string effectName)
        {
            string value = readCurrentDataOfRegistry(effectName);
            if (value.Split('|').Length < 4)
            {
                value = FusionLightService.GetLightbarColor() + "|" + FusionLightService.GetLightbarBrightness() + "|"
                    + FusionLightService.GetLightbarSpeed() + "|" + FusionLightService.GetLightbarDirection();
            }
            return value;
        }
    }
}
