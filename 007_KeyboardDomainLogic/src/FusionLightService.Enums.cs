namespace KeyboardDomainLogic
{
    public static partial class FusionLightService
    {
        /// <summary>The keyboard's direction bytes, as UpdateLightDirection stores them.</summary>
        public enum IoneDirection
        {
            Down = 2, Left = 3, Right = 4
        }

        /// <summary>Keyboard effect codes of the light-bar models.</summary>
        public enum LightEffect
        {
            StaticChange = 1, BreathingChange, WaveChange, FadeInChange, GradualChange, CyclingEffect, RainBow,
            BreathingSyncChange, BackLightingChange, GroupChange, DropChange, Bonfire
        }

        /// <summary>Zone keyboard effect codes of the light-bar models.</summary>
        public enum LightEffectZoneRgb
        {
            StaticChange = 1, PulseEffect, WaveEffect, FadeInEffect, Gradual, Diffusion, CycleEffect, RainBow,
            GroupEffect, AllWhiteEffect
        }

        /// <summary>Light bar and peripheral effect codes.</summary>
        public enum LightbarPeripheralsEffect
        {
            StaticChange = 1, BreathingChange, PulseChange, Gradual, GradualBackLightingChange, FadeInChange,
            RainbowWaveLight, CyclingLightbarPeripherals, BreathingSyncChange, GroupChange, MutilatingChange,
            PulseLightbarPeripherals, StropescopeLightbarPeripherals, Bonfire
        }

        /// <summary>Brightness on the 0-100 scale of the pages.</summary>
        public enum LightBrightness
        {
            Off = 0, VeryLow10 = 10, VeryLow20 = 20, Low30 = 30, Medium30 = 30, Low40 = 40, Medium50 = 50,
            Medium60 = 60, Medium67 = 67, Medium70 = 70, High80 = 80, High90 = 90, High100 = 100
        }

        /// <summary>Colour codes, as UpdateLightColor takes them.</summary>
        public enum LightColor
        {
            Red = 1, Green, Yellow, Blue, Orange, Purple, White
        }

        /// <summary>Speed on the 0-100 scale of the pages, where higher is faster.</summary>
        public enum LightSpeed
        {
            Fast = 100
        }

        /// <summary>Speed in device units, where lower is faster.</summary>
        public enum IteLightSpeed
        {
            Fast = 1
        }

        /// <summary>Zone indexes, as SetZoneColorsGen2 takes them.</summary>
        public enum ZoneRgb
        {
            Left = 3, Center = 4, Right = 5
        }
    }
}
